/*
 * Shows scheduled security scans in a list view and keeps their rows current from two live
 * sources. At construction the list is filled from the database, a background worker starts
 * listening on a named pipe, and a check for a running process may open a one-minute
 * forced-registration window. Session numbers read from the pipe are added to listActiveSS in the
 * worker's ProgressChanged handler; when that list grows to one entry, an STA monitor thread
 * registers SSMonCallback, which turns monitor updates into TScanMsg entries in ssMonQueue under
 * lockQueue. A one-second UI timer drains that queue through OperateMessage, which inserts or
 * updates rows, while stop requests travel the other way through scansToStop for the monitor
 * thread to forward. The monitor thread stops when the last active session ends outside the forced
 * window, when that window closes with no active sessions, or when the page closes.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Runtime.InteropServices;
using NorveRio;

using CRMIMODULELib;

using LandetroAppFramework;
using LandetroAppFramework.UI;
using LsapiDotnet;
namespace SchedScanOperations
{
    [PagePart]
    public class SchedScan : PageControl
{
    #region Constants

    /// <summary>
    /// Info ID that marks the end of a session; SSMonCallback queues only this ID,
    /// ID_SCAN_INFO_STATUS and ID_INFO_ERRORS, and OperateMessage branches on them.
    /// </summary>
    public static readonly int ID_SCAN_INFO_SESSION_ENDED = 122;
    /// <summary>
    /// Plain status updates use info ID 0 and go through the running/waiting branch of
    /// OperateMessage.
    /// </summary>
    public static readonly int ID_SCAN_INFO_STATUS = 0;
    /// <summary>
    /// Messages with this ID only change the errors column, never the status column.
    /// </summary>
    public static readonly int ID_INFO_ERRORS = 166;
    /// <summary>
    /// Row cap checked only when OperateMessage adds a row for a status message; LoadOldScansFromDb
    /// and the error branch add rows without checking it.
    /// </summary>
    public static readonly int MAX_SCAN_LIST_ITEMS = 200;
    /// <summary>
    /// Key passed to DbConfig.GetConnectionString in GetScanData to obtain the OLE DB connection
    /// string.
    /// </summary>
    private static readonly string CONNECTION_KEY = "7C5B7940-3BC4-4888-A8E4-F948A163BD20";
    /// <summary>
    /// {0} is filled with the session number by String.Format in GetScanData and sits inside single
    /// quotes in the WHERE clause.
    /// </summary>
    private static readonly string QUERY_GetScansDetails = "SELECT [SESSION], [SCANTARGET], [PROFILE], [CREATEDON], [AutoremediationEnabled_MissingPatches], [AutoremediationEnabled_MissingServicePacks], [AutoremediationEnabled_UninstallApplications] FROM [SCANS] WHERE [SESSION] = '{0}'";
    /// <summary>
    /// Scheduled scans only, newest first, with ErrorCount counting Errors rows reached through
    /// Scan; the outer joins keep scans that have no Scan or Errors rows, and those get a count of
    /// 0. Used when the configured number to load is 0.
    /// </summary>
    private static readonly string QUERY_LoadAllScans = "SELECT [Scans].[ScansID], [Scans].[Session], [Scans].[ScanTarget], " +
                                                        "[Scans].[Profile], [Scans].[CreatedOn], [Scans].[ScansEnded], " +
                                                        "[Scans].[AutoremediationEnabled_MissingPatches], [Scans].[AutoremediationEnabled_MissingServicePacks], " +
                                                        "[Scans].[AutoremediationEnabled_UninstallApplications], Count([Errors].[ErrorID]) AS [ErrorCount]" +
                                                        "FROM ([Scans] LEFT OUTER JOIN [Scan] ON [Scans].[ScansID] = [Scan].[ScansID])" +
                                                        "LEFT OUTER JOIN [Errors] ON [Scan].[ScanID] = [Errors].[ScanID] WHERE [Scans].[ScheduledScan] = 1 GROUP BY " +
                                                        "[Scans].[ScansID], [Scans].[Session], [Scans].[ScanTarget], [Scans].[Profile], " +
                                                        "[Scans].[CreatedOn], [Scans].[ScansEnded], [Scans].[AutoremediationEnabled_MissingPatches], " +
                                                        "[Scans].[AutoremediationEnabled_MissingServicePacks], [Scans].[AutoremediationEnabled_UninstallApplications] ORDER BY [Scans].[CreatedOn] DESC";
    /// <summary>
    /// Same result shape as QUERY_LoadAllScans, limited by TOP {0} to the configured positive
    /// count; 50 gives the 50 newest scheduled scans.
    /// </summary>
    private static readonly string QUERY_LoadLastXScans = "SELECT TOP {0} [Scans].[ScansID], [Scans].[Session], [Scans].[ScanTarget], [Scans].[Profile], [Scans].[CreatedOn], [Scans].[ScansEnded]," +
                                                            "[Scans].[AutoremediationEnabled_MissingPatches], [Scans].[AutoremediationEnabled_MissingServicePacks], [Scans].[AutoremediationEnabled_UninstallApplications], " +
                                                            "Count([Errors].[ErrorID]) AS [ErrorCount]" +
                                                            "FROM ([Scans] LEFT OUTER JOIN [Scan] ON [Scans].[ScansID] = [Scan].[ScansID])" +
                                                            "LEFT OUTER JOIN [Errors] ON [Scan].[ScanID] = [Errors].[ScanID] WHERE [Scans].[ScheduledScan] = 1 GROUP BY " +
                                                            "[Scans].[ScansID], [Scans].[Session], [Scans].[ScanTarget], [Scans].[Profile], " +
                                                            "[Scans].[CreatedOn], [Scans].[ScansEnded], [Scans].[AutoremediationEnabled_MissingPatches], " +
                                                            "[Scans].[AutoremediationEnabled_MissingServicePacks], [Scans].[AutoremediationEnabled_UninstallApplications] ORDER BY [Scans].[CreatedOn] DESC";
    /// <summary>
    /// Access form of the day-window query: Now()-{0} subtracts whole days from the current
    /// date-time, so {0} = 7 keeps scans created in the last seven days.
    /// </summary>
    private static readonly string QUERY_LoadEalierThanXDaysScansAccess = "SELECT [Scans].[ScansID], [Scans].[Session], [Scans].[ScanTarget], [Scans].[Profile], [Scans].[CreatedOn], [Scans].[ScansEnded], " +
                                                            "[Scans].[AutoremediationEnabled_MissingPatches], [Scans].[AutoremediationEnabled_MissingServicePacks], [Scans].[AutoremediationEnabled_UninstallApplications], " +
                                                            "Count([Errors].[ErrorID]) AS [ErrorCount]" +
                                                            "FROM ([Scans] LEFT OUTER JOIN [Scan] ON [Scans].[ScansID] = [Scan].[ScansID])" +
                                                            "LEFT OUTER JOIN [Errors] ON [Scan].[ScanID] = [Errors].[ScanID] WHERE [Scans].[ScheduledScan] = 1 AND [Scans].[CreatedOn] > Now()-{0} GROUP BY " +
                                                            "[Scans].[ScansID], [Scans].[Session], [Scans].[ScanTarget], [Scans].[Profile], " +
                                                            "[Scans].[CreatedOn], [Scans].[ScansEnded], [Scans].[AutoremediationEnabled_MissingPatches], " +
                                                            "[Scans].[AutoremediationEnabled_MissingServicePacks], [Scans].[AutoremediationEnabled_UninstallApplications] ORDER BY [Scans].[CreatedOn] DESC";
    /// <summary>
    /// SQL Server form of the same window, using GetDate() in place of Now(); LoadOldScansFromDb
    /// formats both and hands both to GetDataSet.
    /// </summary>
    private static readonly string QUERY_LoadEalierThanXDaysScansSql = "SELECT [Scans].[ScansID], [Scans].[Session], [Scans].[ScanTarget], " +
                                                        "[Scans].[Profile], [Scans].[CreatedOn], [Scans].[ScansEnded], " +
                                                        "[Scans].[AutoremediationEnabled_MissingPatches], [Scans].[AutoremediationEnabled_MissingServicePacks], " +
                                                        "[Scans].[AutoremediationEnabled_UninstallApplications], Count([Errors].[ErrorID]) AS [ErrorCount] " +
                                                        "FROM ([Scans] LEFT OUTER JOIN [Scan] ON [Scans].[ScansID] = [Scan].[ScansID])" +
                                                        "LEFT OUTER JOIN [Errors] ON [Scan].[ScanID] = [Errors].[ScanID] WHERE [Scans].[ScheduledScan] = 1 AND [Scans].[CreatedOn] > GetDate()-{0} GROUP BY " +
                                                        "[Scans].[ScansID], [Scans].[Session], [Scans].[ScanTarget], [Scans].[Profile], " +
                                                        "[Scans].[CreatedOn], [Scans].[ScansEnded], [Scans].[AutoremediationEnabled_MissingPatches], " +
                                                        "[Scans].[AutoremediationEnabled_MissingServicePacks], [Scans].[AutoremediationEnabled_UninstallApplications] ORDER BY [Scans].[CreatedOn] DESC";
    /// <summary>
    /// {0} is the numeric ScansID; GetCacheErrorCount counts the returned names that carry a given
    /// prefix.
    /// </summary>
    private static readonly string QUERY_LoadCacheNames = "SELECT [Cache].[Name] FROM [Cache] WHERE [Cache].ScansID={0}";

    #endregion

    #region Private Members

    /// <summary>
    /// Holds the components created with it (both timers, the image list and both context menus) so
    /// Dispose can release them together.
    /// </summary>
    IContainer components = null;


    /// <summary>
    /// Guards ssMonQueue, which SSMonCallback fills as monitor callbacks arrive and
    /// timerCheckSSQueue_Tick drains on the UI thread.
    /// </summary>
    object lockQueue = new object();

    /// <summary>
    /// Pending monitor messages in arrival order; cleared only after every entry has gone through
    /// OperateMessage.
    /// </summary>
    List<TScanMsg> ssMonQueue = new List<TScanMsg>();
    /// <summary>
    /// Set by StopSSMonThread and reset by StartSSMonThread; the monitor loop reads it every 500
    /// ms, so a stop is normally seen within about half a second.
    /// </summary>
    volatile bool stopSSMonThread = false;
    /// <summary>
    /// Raised by StopSelectedScans when it queued at least one session; the monitor loop clears it
    /// after forwarding scansToStop.
    /// </summary>
    volatile bool stopScansRequested = false;
    /// <summary>
    /// Session numbers waiting to be passed to SSMonitor.StopScan; read and written only under
    /// lockScansToStop.
    /// </summary>
    List<int> scansToStop = new List<int>();
    object lockScansToStop = new object();
    /// <summary>
    /// The STA thread running ExecuteSSMonintor; a new one is created only when this is null or the
    /// previous thread has finished.
    /// </summary>
    System.Threading.Thread ssMonThread = null;
    /// <summary>
    /// Sequence number stamped on each queued message for log lines; it only grows, starting at 1
    /// for the first message.
    /// </summary>
    volatile int msgCounter = 0;
    /// <summary>
    /// Sessions seen through the pipe or in monitor messages and not yet ended; growing to one
    /// entry starts the monitor thread, reaching zero lets it stop.
    /// </summary>
    List<int> listActiveSS = new List<int>();
    /// <summary>
    /// True during the one-minute window opened by CheckIfForcedRegistrationIsNeeded; while set, an
    /// ended last session does not stop the monitor thread.
    /// </summary>
    bool forcedRegistrationPeriod = false;
    /// <summary>
    /// Cleared after the first successful OnSelect so the wake-up request is sent once per
    /// instance.
    /// </summary>
    bool remediationNeedsWakingUp = true;
    /// <summary>
    /// Monitor instance created by RegisterSSMonintor on the monitor thread and set back to null by
    /// UnregisterSSMonitor.
    /// </summary>
    SSMonitorNS.SSMonitor ssm = null;

    #endregion

    #region Controls

    private System.Windows.Forms.Panel panelPlaceHolder2;
    private LandetroAppFramework.UI.ActionsNavigationPanel navActions;
    private LandetroAppFramework.UI.ActionLinkLabel actionStopSelected;
    private LandetroAppFramework.UI.ActionsNavigationPanel navCommonTasks;
    private LandetroAppFramework.UI.ActionLinkLabel commonTaskNewScheduledScan;
    private System.Windows.Forms.ImageList imageListMain;
    private System.Windows.Forms.Panel panelContentMain;
    /// <summary>
    /// Runs the named-pipe listen loop; its ProgressChanged values are session numbers, not
    /// percentages.
    /// </summary>
    private System.ComponentModel.BackgroundWorker backgroundScheduleScanPipeThread;
    /// <summary>
    /// Columns by sub-item index: 0 target, 1 profile, 2 created on, 3 status, 4 remaining time, 5
    /// errors (its Tag holds the int count), 6 remediation. A blue fore color on a sub-item marks
    /// it as a clickable link throughout the class.
    /// </summary>
    private System.Windows.Forms.ListView listViewAllScans;
    private System.Windows.Forms.ColumnHeader columnHeaderTarget;
    private System.Windows.Forms.ColumnHeader columnHeaderProfile;
    private System.Windows.Forms.ColumnHeader columnHeaderStartTime;
    private System.Windows.Forms.ColumnHeader columnHeaderStatus;
    private gfiappframeworkex.PageHeaderEx pageHeaderScans;
    private System.Windows.Forms.ColumnHeader columnHeaderRemainingTime;
    private System.Windows.Forms.ColumnHeader columnHeaderRemediation;
    private LandetroAppFramework.UI.ActionLinkLabel actionViewRemediation;
    /// <summary>
    /// 60-second timer whose Tick disables it again, so it fires once and ends the
    /// forced-registration window.
    /// </summary>
    private System.Windows.Forms.Timer timerForcedRegistration;
    private System.Windows.Forms.ColumnHeader columnHeaderErrors;
    private LandetroAppFramework.UI.ActionLinkLabel actionViewScanResults;
    private System.Windows.Forms.ContextMenuStrip contextMenuScans;
    private System.Windows.Forms.ToolStripMenuItem mniStopSelectedScans;
    private System.Windows.Forms.ToolStripMenuItem mniViewRemediation;
    private System.Windows.Forms.ToolStripMenuItem mniViewScanResults;
    private System.Windows.Forms.ToolStripMenuItem mniCustomizeView;
    private LandetroAppFramework.UI.ActionLinkLabel commonTaskCustomizeView;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem newScheduledScanToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem newCustomSoftwareDeploymentToolStripMenuItem;
    private LandetroAppFramework.UI_Controls.ActionsNavigationPanelEx navHelp;
    private LandetroAppFramework.UI.ActionLinkLabel helpScheduledScans;
    private LandetroAppFramework.UI.ActionLinkLabel helpMonitorScheduledOperations;
    private System.Windows.Forms.ContextMenuStrip contextMenuNode;
    private System.Windows.Forms.ToolStripMenuItem mniNewScheduledScan;
    private System.Windows.Forms.ToolStripMenuItem mniNewCustomSoftwareDeployment;
    private System.Windows.Forms.ToolStripMenuItem mniCustomizeViewDlg;
    /// <summary>
    /// One-second timer, enabled with the monitor thread and disabled when it stops, that drains
    /// ssMonQueue on the UI thread.
    /// </summary>
    private System.Windows.Forms.Timer timerCheckSSQueue;

    #endregion

    #region Interop Defines
    // Named pipes
    private const int INVALID_HANDLE_VALUE = -1;
    /// <summary>
    /// Win32 error from ConnectNamedPipe when a client connected before the call was made; the pipe
    /// is still connected in that case.
    /// </summary>
    const UInt32 ERROR_PIPE_CONNECTED = 0x217;

    /// <summary>
    /// Win32 named-pipe and file calls used by the pipe worker; SetLastError = true lets
    /// Marshal.GetLastWin32Error report why a call failed.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    static extern IntPtr CreateNamedPipe(string lpName, UInt32 dwOpenMode, UInt32 dwPipeMode, UInt32 nMaxInstances, UInt32 nOutBufferSize, UInt32 nInBufferSize, UInt32 nDefaultTimeOut, IntPtr lpSecurityAttributes);
    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool ConnectNamedPipe(IntPtr hHandle, IntPtr lpOverlapped);
    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool DisconnectNamedPipe(IntPtr hHandle);
    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool CloseHandle(IntPtr handle);
    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool ReadFile(IntPtr handle, byte[] buffer, UInt32 toRead, ref UInt32 read, IntPtr lpOverLapped);
    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool WriteFile(IntPtr handle, byte[] buffer, UInt32 count, ref UInt32 written, IntPtr lpOverlapped);
    [DllImport("kernel32.dll")]
    static extern void SetLastError(uint dwErrCode);

    #endregion

    #region Constructors

    /// <summary>
    /// Default Constructor
    /// </summary>
    public SchedScan()
    {
        // Logging is initialised before InitializeComponent so every later step of construction
        // can log.
        LANDETROLog.InitializeLogging(Commons.MODULE_NAME, "dashboard");
        LANDETROLog.LogInfo("First log");
        InitializeComponent();
        LANDETROLog.LogInfo("Second log");

        // Forces creation of the control and its visible children before rows are added and the
        // worker starts.
        CreateControl();

        // The page itself shows the node menu; the list view got contextMenuScans in
        // InitializeComponent.
        ContextMenuStrip = contextMenuNode;

        // The sorter is installed before rows exist; OperateMessage calls Sort after inserting a
        // new row, which relies on it.
        listViewAllScans.ListViewItemSorter = new ListSorter(2);
        LoadOldScansFromDb();

        // Starts the pipe listener on a worker thread; it keeps serving clients until cancellation
        // is requested between connections.
        backgroundScheduleScanPipeThread.RunWorkerAsync();

        // Runs last, so a forced window and its monitor thread start only after the list is loaded
        // and the pipe listener is running.
        CheckIfForcedRegistrationIsNeeded();

        LANDETROLog.LogInfo("Constructor finished...");
    }

    #endregion

    #region Overriden LANDETRO methods

    /// <summary>
    /// Dispatches requests from other modules by method name. Arguments are unboxed with direct int
    /// casts, so items that are not boxed ints throw and the catch only logs, leaving the request
    /// ignored. Every path returns null.
    /// </summary>
    public override object OnRequest(string senderId, string method, params object[] list)
    {
        try
        {
            LANDETROLog.LogInfo("Request received from: {0} with method: {1}", senderId, method);
            // A remediation link needs both the session and the remediation id; id 0 turns the
            // cell into the no-action text instead of a link.
            if (method == Commons.IDS_REQM_RemediationLink && list.Length > 1)
            {
                int sessionID = (int)list[0];
                int remediationId = (int)list[1];
                
                EnableAutoRemediationLink(sessionID, remediationId);
            }
            else if (method == Commons.IDS_REQM_SelectScan && list.Length > 0)
            {
                int sessionID = (int)list[0];
                SelectScan(sessionID);
            }
            else if(method == "Refresh")
            {
                LoadOldScansFromDb();
            }
            else if (method == "from framework" && list.Length > 0 && list[0] is string)
            {
                string refreshString = list[0] as string;
                if (refreshString.Contains("Refresh"))
                {
                    LoadOldScansFromDb();
                }
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }

        return null;
    }

    public override void OnSelect()
    {
        try
        {
            // If SendRequest throws, the flag is not cleared and the next selection tries the
            // wake-up again.
            if (remediationNeedsWakingUp)
            {
                LANDETROLog.LogInfo("Waking up remediations module...");

                Framework.SendRequest(Commons.MODULE_ID, Commons.IDS_DeploymentsID, Commons.IDS_REQM_WakeUp, false, null);
                
                LANDETROLog.LogInfo("Wake up call sent");

                remediationNeedsWakingUp = false;
            }

            // Resets the framework status bar to empty text every time the page is selected.
            Framework.SetStatusBar("", -1, false);
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
        
        // The base handler runs even if the wake-up or status bar call failed.
        base.OnSelect();
    }

    /// <summary>
    /// Called when the parent tree is closed.
    /// </summary>
    public override void OnClose()
    {
        try
        {
            LANDETROLog.LogInfo("On close event received");
            // Stopping the thread also disables the queue timer and, on the thread's way out,
            // unregisters the monitor.
            StopSSMonThread();
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
        
        base.OnClose();
    }

    #endregion

    #region SchedScan Methods

    /// <summary>
    /// Checks if lnsscomm.exe is started. If it is, forced registration of ss
    /// is required.
    /// </summary>
    private void CheckIfForcedRegistrationIsNeeded()
    {
        try
        {
            // Every process name is tested for a substring match; each match enables the 60-second
            // timer and calls StartSSMonThread, and matches after the first only log that the
            // thread already runs.
            Process[] listOfProc = Process.GetProcesses();
            for (int procIndex = 0; procIndex < listOfProc.Length; procIndex++)
            {
                Process pr = listOfProc[procIndex];
                if (pr.ProcessName.Contains("lnsscomm"))
                {
                    LANDETROLog.LogInfo("Lnsscomm.exe process exists. Forced registration is required.");
                    this.timerForcedRegistration.Enabled = true;
                    this.forcedRegistrationPeriod = true;
                    StartSSMonThread();
                }
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void StartSSMonThread()
    {
        try
        {
            LANDETROLog.LogInfo("Starting SSMonThread...");

            // A finished thread is replaced, so monitoring can restart after StopSSMonThread. The
            // flag is reset before the new thread starts so its loop does not exit at once.
            if ((ssMonThread == null) || (!ssMonThread.IsAlive))
            {
                this.stopSSMonThread = false;
                this.ssMonThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.ExecuteSSMonintor));
                // The thread is a single-threaded apartment; ExecuteSSMonintor creates the monitor
                // on it and pumps its messages with Application.DoEvents.
                this.ssMonThread.SetApartmentState(System.Threading.ApartmentState.STA);
                this.ssMonThread.Start();
                // Enabling the queue timer with the thread means queued messages are processed
                // once per second while monitoring runs.
                this.timerCheckSSQueue.Enabled = true;

                LANDETROLog.LogInfo("SSMonThread started");
            }
            else
            {
                LANDETROLog.LogError("SSMonThread already started");
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void StopSSMonThread()
    {
        try
        {
            LANDETROLog.LogInfo("Stopping SSMonThred....");

            // The queue timer is disabled first, even when no thread is running, so no further
            // queued messages are processed until a later start.
            this.timerCheckSSQueue.Enabled = false;

            if ((ssMonThread != null) && (ssMonThread.IsAlive))
            {
                // The loop checks the flag every 500 ms, so the 5-second Join normally suffices;
                // if the thread is still alive, it gets one more second and is then aborted.
                this.stopSSMonThread = true;
                this.ssMonThread.Join(5000);
                if (this.ssMonThread.IsAlive)
                {
                    LANDETROLog.LogError("SSMonThread did not stop when signaled. Aborting...");
                    System.Threading.Thread.Sleep(1000);
                    this.ssMonThread.Abort();
                }
                else
                {
                    LANDETROLog.LogInfo("SSMonThred stopped.");
                }
            }
            else
            {
                LANDETROLog.LogWarning("SSMonThred is already stopped or doesn't exists.");
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void SelectScan(int scanSession)
    {
        try
        {
            LANDETROLog.LogInfo("A request was made to select scan: {0}", scanSession);
            // Only the first row whose TScanObject carries the session is selected; when none
            // matches nothing changes.
            foreach (ListViewItem li in listViewAllScans.Items)
            {
                if (((TScanObject)li.Tag).scanSession == scanSession)
                {
                    LANDETROLog.LogInfo("Scan found at position {0}", li.Index);
                    panelPageContent.Focus();
                    listViewAllScans.Focus();
                    listViewAllScans.Items[li.Index].Selected = true;
                    // Clearing before adding leaves the found row as the only selected index,
                    // which is then scrolled into view.
                    listViewAllScans.SelectedIndices.Clear();
                    listViewAllScans.SelectedIndices.Add(li.Index);
                    listViewAllScans.EnsureVisible(li.Index);
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void EnableAutoRemediationLink(int scanSession, int remediationId)
    {
        try
        {
            // Stays -1 when no row holds the session; the request is then only logged.
            int index = -1;
            foreach (ListViewItem li in listViewAllScans.Items)
            {
                if (((TScanObject)li.Tag).scanSession == scanSession)
                {
                    index = li.Index;
                    break;
                }
            }

            LANDETROLog.LogInfo("An autoremediation link ({0}) was sent for scan {1} found at position {2}", remediationId, scanSession, index);

            if (index != -1)
            {
                ListViewItem li = this.listViewAllScans.Items[index];
                // Id 0 means no remediation: the cell shows the no-action text with its old style,
                // so it does not become a link.
                if (remediationId == 0)
                {
                    li.SubItems[6].Text = Properties.Resources.IDS_YesNoAction;

                    LANDETROLog.LogInfo("An autoremediation text changed to no action");
                }
                else
                {
                    li.SubItems[6].Text = Properties.Resources.IDS_YesLink;
                    // The underline font is derived from the errors cell's font; the blue color is
                    // what MouseDown, MouseMove and UpdateActionLinksState treat as a link.
                    Font font = new Font(li.SubItems[5].Font, FontStyle.Underline);
                    li.SubItems[6].Font = font;
                    li.SubItems[6].ForeColor = Color.Blue;

                    // The updated object is stored back into Tag so the remediation id is
                    // available when the link or the action is used.
                    TScanObject tso = (TScanObject)li.Tag;
                    tso.associatedRemediationID = remediationId;
                    li.Tag = tso;
                    LANDETROLog.LogInfo("An autoremediation link enabled");
                }
            }
            else
            {
                LANDETROLog.LogInfo("Scan session ID {0} sent remediation {1} not found", scanSession, remediationId);
            }
        }	
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void LoadOldScansFromDb()
    {
        StatisticsUI.GenericDbConnection dbConnection = null;
        try
        {
            LANDETROLog.LogInfo("Loading old scans from db");

            // Every row is cleared first, so in-progress states and remediation links set since
            // the last load are gone; rows come back with the completed or incomplete status
            // stored in the database.
            listViewAllScans.Items.Clear();

            dbConnection = new StatisticsUI.GenericDbConnection();
            dbConnection.Connect();

            CRMIMODULELib.ScheduleScanConfig configData = new CRMIMODULELib.ScheduleScanConfig();
            // 0 loads every scheduled scan, N > 0 loads the N newest, and N < 0 loads those
            // created in the last |N| days; -30 formats 30 into both day-window queries.
            int numberOfScansToLoad = Convert.ToInt32(configData.GetProperty("NumberOfOldScansToLoad"));
            string queryAccess = QUERY_LoadAllScans;
            string querySql = queryAccess;
            if (numberOfScansToLoad == 0)
            {
                queryAccess = QUERY_LoadAllScans;
                querySql = queryAccess;
            }
            else if (numberOfScansToLoad > 0)
            {
                queryAccess = String.Format(QUERY_LoadLastXScans, numberOfScansToLoad);
                querySql = queryAccess;
            }
            else
            {
                queryAccess = String.Format(QUERY_LoadEalierThanXDaysScansAccess, Math.Abs(numberOfScansToLoad));
                querySql = String.Format(QUERY_LoadEalierThanXDaysScansSql, Math.Abs(numberOfScansToLoad));
            }

            // Both dialect strings are passed; they differ only in the day-window case.
            DataSet dsDescriptions = dbConnection.GetDataSet(queryAccess, querySql);
            // Closed as soon as the data is read; the finally block closes it again when an
            // exception cut the method short.
            dbConnection.Close();

            DataTable dt = dsDescriptions.Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                ListViewItem item = new ListViewItem(dr["SCANTARGET"].ToString());
                item.UseItemStyleForSubItems = false;
                item.SubItems.Add(dr["PROFILE"].ToString());
                item.SubItems.Add(dr["CREATEDON"].ToString());
                // ScansEnded is compared as text, so only a value rendering as "1" counts as
                // completed; anything else, NULL included, shows as incomplete.
                if (dr["ScansEnded"].ToString() == "1")
                {
                    item.SubItems.Add(Properties.Resources.IDS_Completed);
                    item.ImageIndex = (int)IconIndices.ScansStatus_Completed;
                }
                else
                {
                    item.SubItems.Add(Properties.Resources.IDS_Incomplete);
                    item.ImageIndex = (int)IconIndices.ScansStatus_Failed;
                }

                // Loaded rows have no remaining time.
                item.SubItems.Add(Properties.Resources.IDS_NA);

                int errorCount = 0;
                // A NULL count renders as an empty string and is taken as zero.
                if (dr["ErrorCount"].ToString() != "")
                {
                    errorCount = Convert.ToInt32(dr["ErrorCount"].ToString());
                }
                else
                {
                    errorCount = 0;
                }

                string scansId = dr["ScansID"].ToString();
                // Each cache entry with the counted prefix adds one; 3 Errors rows and 2 such
                // cache rows show 5.
                errorCount += GetCacheErrorCount(scansId);

                item.SubItems.Add(string.Format(Properties.Resources.IDS_Errors,errorCount));

                // Only rows with at least one error get the blue underline that makes the errors
                // cell clickable.
                if (errorCount > 0)
                {
                    Font font = new Font(listViewAllScans.Font, FontStyle.Underline);
                    item.SubItems[5].Font = font;
                    item.SubItems[5].ForeColor = Color.Blue;
                }
                // The count is kept in Tag so OperateMessage can add to it without parsing the
                // cell text.
                item.SubItems[5].Tag = errorCount;

                // Any of the three autoremediation flags equal to "1" shows the no-action text; a
                // link replaces it only if EnableAutoRemediationLink is later called for the
                // session.
                if (dr["AutoremediationEnabled_MissingPatches"].ToString() == "1" ||
                    dr["AutoremediationEnabled_MissingServicePacks"].ToString() == "1" ||
                    dr["AutoremediationEnabled_UninstallApplications"].ToString() == "1")
                {
                    item.SubItems.Add(Properties.Resources.IDS_YesNoAction);
                }
                else
                {
                    item.SubItems.Add(Properties.Resources.IDS_No);
                }

                TScanObject tso = new TScanObject();
                // SESSION must parse as an int; otherwise the exception ends the load in the
                // catch, keeping the rows already added.
                tso.scanSession = Convert.ToInt32(dr["SESSION"].ToString());

                item.Tag = tso;

                listViewAllScans.Items.Add(item);

                LANDETROLog.LogInfo("Loaded scan with ID: {0}", tso.scanSession);
            }
            LANDETROLog.LogInfo("Loaded {0} scans.", dt.Rows.Count);
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
        finally
        {
            if (dbConnection != null)
                dbConnection.Close();
        }
    }

    private int GetCacheErrorCount(string scansId)
    {
        // Called once per loaded row, each call opening and closing its own connection.
        int errorCount = 0;
        StatisticsUI.GenericDbConnection dbConnection = null;
        try
        {
            // An empty ScansID, as a NULL renders, returns 0 without querying.
            if (scansId == "")
                return errorCount;

            // A non-numeric id throws into the catch and the method returns 0.
            int scanId = Convert.ToInt32(scansId);

            dbConnection = new StatisticsUI.GenericDbConnection();
            dbConnection.Connect();

            DataSet dsDescriptions = dbConnection.GetDataSet(String.Format(QUERY_LoadCacheNames,scanId));
            dbConnection.Close();

            int cacheErrorCount = 0;
            DataTable dt = dsDescriptions.Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                // Names starting with the prefix add one each; other cache names are ignored.
                if (dr["Name"].ToString().StartsWith("Cache_NDE_"))
                {
                    cacheErrorCount++;
                }
            }
            // Assigned only after all rows are counted, so any exception returns 0 rather than a
            // partial count.
            errorCount = cacheErrorCount;
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
        finally
        {
            if (dbConnection != null)
                dbConnection.Close();
        }

        return errorCount;
    }

    /// <summary>
    /// Waits for messages from lnsscomm sent via named pipe
    /// </summary>
    /// <param name="sender">Caller</param>
    /// <param name="e">Event args</param>
    private void backgroundScheduleScanPipeThread_DoWork(object sender, DoWorkEventArgs e)
    {
        try
        {
            LANDETROLog.LogInfo(">> Starting Scheduled Scan Pipe Thread");

            // The pipe name joins three branding strings with a fixed suffix; a client has to open
            // this exact name to reach the loop below.
            String strPipeName = @"\\.\pipe\" + LsapiDotnet.BrandingLsapi.LoadBrandingString(6) + "_" +
                                 LsapiDotnet.BrandingLsapi.LoadBrandingString(8) + "." +
                                 LsapiDotnet.BrandingLsapi.LoadBrandingString(9) + "_" + 
                                 "monitor_ss";

            LANDETROLog.LogInfo("Creating {0} named pipe...", strPipeName);

            // One instance is allowed, so one client is served at a time; the buffer sizes of 1
            // are only advisory to the system, and 500 is the default wait in milliseconds for
            // clients calling WaitNamedPipe.
            IntPtr hHandle = CreateNamedPipe(strPipeName,
                                            3, // PIPE_ACCESS_DUPLEX
                                            6, // PIPE_TYPE_MESSAGE | PIPE_READMODE_MESSAGE
                                            1,
                                            1,
                                            1,
                                            500,
                                            IntPtr.Zero);

            // On failure the worker returns at once, and since it is started only in the
            // constructor, no pipe notifications arrive for this instance.
            if (hHandle == new IntPtr(INVALID_HANDLE_VALUE))
            {
                LANDETROLog.LogError("Failed to create named pipe: {0}. Last Error: {1}", strPipeName, Marshal.GetLastWin32Error());

                return;
            }
            else
            {
                LANDETROLog.LogInfo("Pipe created");
            }

            // Cancellation is checked only between connections, because ConnectNamedPipe blocks
            // until a client arrives.
            while (!backgroundScheduleScanPipeThread.CancellationPending)
            {
                bool bConnected = false;
                if (ConnectNamedPipe(hHandle, IntPtr.Zero))
                    bConnected = true;
                else
                {
                    // ERROR_PIPE_CONNECTED means a client connected between creation or the last
                    // disconnect and this call; it is treated as connected.
                    if (Marshal.GetLastWin32Error() == ERROR_PIPE_CONNECTED)
                        bConnected = true;
                    else
                        bConnected = false;
                }


                if (bConnected)
                {
                    LANDETROLog.LogInfo("Connected");

                    // Each message is read as exactly one TScanPipeBuffer-sized block.
                    uint nDataSize = (uint)Marshal.SizeOf(typeof(TScanPipeBuffer));

                    LANDETROLog.LogInfo("Size of struct: {0}", nDataSize);

                    byte[] bData = new byte[nDataSize];
                    uint nRead = 0;

                    if (ReadFile(hHandle, bData, nDataSize, ref nRead, IntPtr.Zero))
                    {
                        LANDETROLog.LogInfo("Read file. Number of read bytes from file: {0}", nRead);

                        // The array is pinned so PtrToStructure can read it at a fixed address;
                        // the pin is released after the reply is written.
                        GCHandle handle = GCHandle.Alloc(bData, GCHandleType.Pinned);

                        TScanPipeBuffer buffer = (TScanPipeBuffer)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(TScanPipeBuffer));

                        LANDETROLog.LogInfo("Scan session recevied throu pipe: {0}", buffer.nScanPendingNotification);

                        // The session number travels as the progress value to ProgressChanged.
                        this.backgroundScheduleScanPipeThread.ReportProgress(buffer.nScanPendingNotification);

                        // The received bytes are written back unchanged as the reply; the result
                        // of the write is not checked.
                        WriteFile(hHandle, bData, nDataSize, ref nRead, IntPtr.Zero);

                        handle.Free();
                    }
                    else
                    {
                        LANDETROLog.LogError("Failed to read from pipe. Last Error: {0}", Marshal.GetLastWin32Error());
                    }
                }

                // Disconnecting after every attempt, read or not, frees the single instance for
                // the next client.
                DisconnectNamedPipe(hHandle);
            }

            CloseHandle(hHandle);
            LANDETROLog.LogInfo("Pipe listen loop ended!");
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void backgroundScheduleScanPipeThread_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
    {
        try
        {
            // Comparing counts before and after means the monitor thread starts only when this
            // session took the list from zero to one entry; a repeated or second session leaves it
            // alone.
            int count = listActiveSS.Count;

            this.UpdateActiveScanSessionsList(e.ProgressPercentage);

            if ((count != listActiveSS.Count) && (listActiveSS.Count == 1))
            {
                LANDETROLog.LogInfo("First scans session added. Trying to start SSmonitor thread...");
                StartSSMonThread();
            }

        }
        catch(Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
  
    }

    private void SSMonCallback(TSSMonUIData uiData)
    {
        LANDETROLog.LogInfo("SSMonCallback - Begin");
        try
        {
            LANDETROLog.LogInfo("Monitor Callback called. Intems in list: {0}", listViewAllScans.Items.Count);

            string strIP = uiData.wstrIP;
            // Messages for session 0 are logged and dropped.
            if (uiData.nScanSession == 0)
            {
                LANDETROLog.LogWarning("ScanSessionID: 0, IP: {0}, ThID: {1}, IdInfo: {2}", strIP, uiData.wstrThreadID, uiData.nIDInfo);
                return;
            }

            // Messages with any other info ID are dropped without being queued.
            if ((uiData.nIDInfo == ID_SCAN_INFO_SESSION_ENDED) ||
                (uiData.nIDInfo == ID_SCAN_INFO_STATUS) ||
                (uiData.nIDInfo == ID_INFO_ERRORS))
            {
                TScanMsg scanMsg = new TScanMsg();

                scanMsg.infoID = uiData.nIDInfo;
                scanMsg.count = uiData.nInfoCount;
                scanMsg.progress = uiData.nProgressOverall;
                // -2 as the estimate marks a waiting scan; RoundEstimatedTime turns it, like any
                // value up to 0, into zero seconds.
                if (uiData.nEstimatedTime == -2)
                {
                    scanMsg.waiting = true;
                }
                else {
                    scanMsg.waiting = false;
                }

                scanMsg.remainingTime = new TimeSpan(0, 0, RoundEstimatedTime(uiData.nEstimatedTime));
                
                scanMsg.scanSession = uiData.nScanSession;
                scanMsg.wstrIP = strIP;

                // Incremented outside the lock; the value only labels log lines.
                msgCounter++;
                scanMsg.index = msgCounter;

                LANDETROLog.LogInfo("SSMonCallback - Adding status {0} (ID info type: {1}, ETA: {2}) to quque...", msgCounter, scanMsg.infoID, scanMsg.remainingTime);
                int listSize = 0;

                // Only the Add and the count run under the lock, so the UI timer is blocked only
                // briefly by a callback.
                lock (lockQueue)
                {
                    this.ssMonQueue.Add(scanMsg);
                    listSize = ssMonQueue.Count;
                }
                LANDETROLog.LogInfo("SSMonCallback - Added new status message to queue. Messages in queue {0}", listSize);
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex);
        }

        LANDETROLog.LogInfo("SSMonCallback - End");
    }

    private void RegisterSSMonintor()
    {
        try
        {
            LANDETROLog.LogInfo("Registering SSMonitor....");

            // A leftover instance is only logged and then replaced.
            if (ssm != null)
            {
                LANDETROLog.LogError("It shouldn't get here! Monitor registration was requested again before the previous instance was terminated");
            }

            ssm = new SSMonitorNS.SSMonitor();
            // The callback is assigned to a static field, so the last registration determines
            // which page receives monitor updates.
            SSMonitorNS.SSMonitor.ssMonitorCallback = new CallbackUIData(this.SSMonCallback);
            // Runs on the monitor thread via ExecuteSSMonintor, so the monitor starts on that STA
            // thread.
            ssm.StartSSMonitor();

            LANDETROLog.LogInfo("SSMonitor registred.");
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    /// <summary>
    /// Unregister ssmonintor
    /// </summary>
    private void UnregisterSSMonitor()
    {
        LANDETROLog.LogInfo("Unregistering SS monitor");
        try
        {
            // Safe to call twice: with no instance it logs and returns.
            if (ssm == null)
            {
                LANDETROLog.LogInfo("SS monitor doesn't exist. Exiting...");
                return;
            }
            // ssm becomes null only after StopSSMonitor and a 500 ms pause complete; if the stop
            // throws, ssm stays set and the next registration logs the leftover.
            ssm.StopSSMonitor();
            System.Threading.Thread.Sleep(500);
            ssm = null;
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex);
        }
    }

    private void GetScanData(int p_nScanSession, out string wstrTarget, out string wstrProfile, out string wstrCreatedOn, out string wstrAutoRemediation)
    {
        // Outputs start empty, so a missing row or a database error yields a row with blank
        // target, profile and date and an empty remediation cell.
        wstrTarget = "";
        wstrProfile = "";
        wstrCreatedOn = "";
        wstrAutoRemediation = "";
        OleDbConnection dbConnection = null;
        try
        {
            CRMIMODULELib.DbConfig databaseConfig = new CRMIMODULELib.DbConfigClass();
            // The connection string is fetched by CONNECTION_KEY on each call; this path uses OLE
            // DB directly rather than GenericDbConnection.
            string strConnectionString = databaseConfig.GetConnectionString(CONNECTION_KEY);

            dbConnection = new OleDbConnection();
            dbConnection.ConnectionString = strConnectionString;
            dbConnection.Open();
            string strQuery = String.Format(QUERY_GetScansDetails, p_nScanSession);

            OleDbDataAdapter dataAdapter = new OleDbDataAdapter(strQuery, dbConnection);

            DataTable dt = new DataTable();
            dataAdapter.Fill(dt);
            dbConnection.Close();

            // Only the first row is read; with no rows the empty defaults stay.
            if (dt.Rows.Count == 0)
            {
                LANDETROLog.LogError("Unable to locate the scan session in the database!");
                return;
            }

            wstrTarget = dt.Rows[0]["SCANTARGET"].ToString();
            wstrProfile = dt.Rows[0]["PROFILE"].ToString();
            wstrCreatedOn = dt.Rows[0]["CREATEDON"].ToString();
            // Remediation reads No only when all three flags are "0"; any other value, NULL
            // included, gives the pending text.
            if (dt.Rows[0]["AutoremediationEnabled_MissingPatches"].ToString() == "0" &&
                dt.Rows[0]["AutoremediationEnabled_MissingServicePacks"].ToString() == "0" &&
                dt.Rows[0]["AutoremediationEnabled_UninstallApplications"].ToString() == "0")
            {
                wstrAutoRemediation = Properties.Resources.IDS_No;
            }
            else
            {
                wstrAutoRemediation = Properties.Resources.IDS_YesPending;
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex);
        }
        finally
        {
            if (dbConnection != null)
                dbConnection.Close();
        }
    }

    /// <summary>
    /// Operates the monitor messages.
    /// </summary>
    /// <param name="p_scanMsg">The scan message.</param>
    private void OperateMessage(TScanMsg p_scanMsg)
    {
        try
        {
            LANDETROLog.LogInfo("OperateMessage - Begin");
            LANDETROLog.LogInfo("OperateMessage - Operating on message {0}", p_scanMsg.index);

            // Every message, an ended one included, first records its session as active; for an
            // ended message RemoveActiveScanSessionFromList then takes it out again.
            this.UpdateActiveScanSessionsList(p_scanMsg.scanSession);

            // Index of the first row for this session, or -1 when none exists.
            int position = -1;
            foreach(ListViewItem li in listViewAllScans.Items)
            {
                if (((TScanObject)li.Tag).scanSession == p_scanMsg.scanSession)
                {
                    position = li.Index;
                    break;
                }
            }

            LANDETROLog.LogInfo("OperateMessage - Called with params: Scan session: {0}, Scan info ID: {1}, Scan progress: {2}, IP: {3}, ETA: {4}", p_scanMsg.scanSession, p_scanMsg.infoID, p_scanMsg.progress, p_scanMsg.wstrIP, p_scanMsg.remainingTime);
            // Computed once for every branch; the ended branch replaces it with N/A.
            string strRemainingTime = this.GetTimeString(p_scanMsg.remainingTime);

            // Error messages touch only the errors column and return before the status logic; a
            // row is created for an unknown session so the count has a place to go.
            if (p_scanMsg.infoID == ID_INFO_ERRORS)
            {
                if (position == -1)
                {
                    // Shows the HiWord and LoWord results of the progress value; HiWord 3 and
                    // LoWord 10 give "Running (3/10)" in the running text's format.
                    string strStatus = String.Format("{0} ({1}/{2})", Properties.Resources.IDS_Running, Commons.HiWord(p_scanMsg.progress), Commons.LoWord(p_scanMsg.progress));
                    if (p_scanMsg.waiting)
                    {
                        strStatus = Properties.Resources.IDS_Waiting;
                        LANDETROLog.LogInfo("OperateMessage - Waiting status set");
                    }

                    string strTarget;
                    string strProfile;
                    string strCreatedOn;
                    string strAutoRemediation;

                    GetScanData(p_scanMsg.scanSession, out strTarget, out strProfile, out strCreatedOn, out strAutoRemediation);

                    LANDETROLog.LogInfo("OperateMessage - New scheduled scan {0} with session ID {1} received...", strTarget, p_scanMsg.scanSession);
                    ListViewItem li = new ListViewItem(strTarget);
                    li.UseItemStyleForSubItems = false;
                    li.SubItems.Add(strProfile);
                    li.SubItems.Add(strCreatedOn);
                    li.SubItems.Add(strStatus);
                    li.SubItems.Add(strRemainingTime);

                    li.SubItems.Add(string.Format(Properties.Resources.IDS_Errors, "0"));
                    li.SubItems[5].Tag = 0;
                    li.SubItems.Add(strAutoRemediation);

                    li.ImageIndex = (int)IconIndices.ScansStatus_InPorgess;

                    TScanObject tso = new TScanObject();
                    tso.scanSession = p_scanMsg.scanSession;

                    li.Tag = tso;

                    // Placed at the top without the MAX_SCAN_LIST_ITEMS trim or the Sort used on
                    // the status path.
                    listViewAllScans.Items.Insert(0, li);
                    position = 0;
                }

                ListViewItem li1 = listViewAllScans.Items[position];

                int errorCount = (int)li1.SubItems[5].Tag;
                
                // A positive count is added as is; a zero or negative count with IP "N/A" adds
                // one; otherwise the count stays the same, but the cell is still restyled below.
                if (p_scanMsg.count > 0)
                {
                    errorCount += p_scanMsg.count;
                }
                else if (p_scanMsg.wstrIP == "N/A") 
                {
                    LANDETROLog.LogInfo("OperateMessage - Network Discovery error reported  for scan {0}",  p_scanMsg.scanSession);
                    errorCount++;
                }

                LANDETROLog.LogInfo("OperateMessage - Update error count for scan {0} to value {1}", p_scanMsg.scanSession, errorCount);
                li1.SubItems[5].Tag = errorCount;
                li1.SubItems[5].Text = string.Format(Properties.Resources.IDS_Errors, errorCount);

                // The errors cell becomes a blue underlined link even when its count is still 0.
                Font font = new Font(listViewAllScans.Font, FontStyle.Underline);
                li1.SubItems[5].Font = font;
                li1.SubItems[5].ForeColor = Color.Blue;

                listViewAllScans.Update();

                return;
            }

            string strStatus1;
            if (p_scanMsg.infoID == ID_SCAN_INFO_SESSION_ENDED)
            {
                LANDETROLog.LogInfo("OperateMessage - Scan ended message...");

                // The session leaves the active list even when no row exists for it.
                RemoveActiveScanSessionFromList(p_scanMsg.scanSession);

                if (position == -1)
                {
                    LANDETROLog.LogWarning("OperateMessage - Scan ended received as the first messaged for a scan. Do nothing");
                    return;
                }

                // Differing halves mean the scan ended before reaching its total and show Stopped;
                // equal halves, such as 10 and 10, show Completed.
                if (Commons.HiWord(p_scanMsg.progress) != Commons.LoWord(p_scanMsg.progress))
                {
                    LANDETROLog.LogInfo("OperateMessage - Scan cancelled");
                    strStatus1 = Properties.Resources.IDS_Stopped;
                }
                else
                {
                    LANDETROLog.LogInfo("OperateMessage - Scan Completed");
                    strStatus1 = Properties.Resources.IDS_Completed;
                }

                strRemainingTime = Properties.Resources.IDS_NA;
                // While the forced window is open the monitor keeps running with no active
                // sessions; timerForcedRegistration_Tick applies the same check when the window
                // closes.
                if (!forcedRegistrationPeriod &&
                    (listActiveSS.Count == 0))
                {
                    LANDETROLog.LogInfo("OperateMessage - No scans left, calling ssmonitor unregistration");
                    this.StopSSMonThread();
                }
            }
            else
            {
                // Non-ended messages show the running text with both progress halves, replaced by
                // the waiting text when the estimate was -2.
                strStatus1 = string.Format("{0} ({1}/{2})", Properties.Resources.IDS_Running, Commons.HiWord(p_scanMsg.progress), Commons.LoWord(p_scanMsg.progress));
                LANDETROLog.LogInfo("OperateMessage - Scan progress change message received:{0} ...", strStatus1);
                if (p_scanMsg.waiting)
                {
                    strStatus1 = Properties.Resources.IDS_Waiting;
                    LANDETROLog.LogInfo("OperateMessage - Waiting status set");
                }
            }

            if (position == -1)
            {
                // Keeps the list at no more than MAX_SCAN_LIST_ITEMS rows. The last rows are removed
                // until one place is left for the new row, which is inserted at index 0, so with the
                // default of 200 the count ends at 200.
                while (listViewAllScans.Items.Count >= MAX_SCAN_LIST_ITEMS)
                {
                    LANDETROLog.LogWarning("OperateMessage - The maximum number of scans have been reached, removing scan at position {0}...", listViewAllScans.Items.Count - 1);

                    listViewAllScans.Items.RemoveAt(listViewAllScans.Items.Count - 1);
                }
                

                string strTarget;
                string strProfile;
                string strCreatedOn;
                string strAutoRemediation;
                // Target, profile, creation time and remediation come from the database; status
                // and remaining time come from the message.
                GetScanData(p_scanMsg.scanSession, out strTarget, out strProfile, out strCreatedOn,out strAutoRemediation);

                LANDETROLog.LogInfo("OperateMessage - New scheduled scan {0} with session ID {1} received...", strTarget, p_scanMsg.scanSession);
                ListViewItem li1 = new ListViewItem(strTarget);
                li1.UseItemStyleForSubItems = false;
                li1.SubItems.Add(strProfile);
                li1.SubItems.Add(strCreatedOn);
                li1.SubItems.Add(strStatus1);
                li1.SubItems.Add(strRemainingTime);
                
                li1.SubItems.Add(string.Format(Properties.Resources.IDS_Errors, "0"));
                li1.SubItems[5].Tag = 0;
                li1.SubItems.Add(strAutoRemediation);
                // New rows get the in-progress icon even when their status is the waiting text.
                li1.ImageIndex = (int)IconIndices.ScansStatus_InPorgess;

                TScanObject tso = new TScanObject();
                tso.scanSession = p_scanMsg.scanSession;

                li1.Tag = tso;

                listViewAllScans.Items.Insert(0, li1);
                // The number of rows holding this session is only logged; duplicates stay in the
                // list.
                int count = 0;
                foreach (ListViewItem li in listViewAllScans.Items)
                {
                    if (((TScanObject)li.Tag).scanSession == p_scanMsg.scanSession)
                    {
                        count++;
                    }
                }

                if (count > 1)
                {
                    LANDETROLog.LogWarning("OperateMessage - Scan session: {0} is duplicated in the list {1} times", p_scanMsg.scanSession, count);
                    
                }
                // Re-sorts with the sorter installed in the constructor after the insert at index
                // 0.
                listViewAllScans.Sort();
            }
            else
            {
                ListViewItem li1 = listViewAllScans.Items[position];

                // Remaining time is refreshed on every message, even when the guard below rejects
                // the status change.
                li1.SubItems[4].Text = strRemainingTime;

                // The status changes only if it differs, the row is not already Stopped, and
                // either the row is not Stopping or the new status is Stopped or Completed. So
                // after a stop request progress messages no longer overwrite Stopping, and a
                // Stopped row never changes.
                if (((li1.SubItems[3].Text != strStatus1) && (li1.SubItems[3].Text != Properties.Resources.IDS_Stopped)) &&
                    ((li1.SubItems[3].Text != Properties.Resources.IDS_Stopping) ||
                     (strStatus1 == Properties.Resources.IDS_Stopped) || (strStatus1 == Properties.Resources.IDS_Completed)))
                {
                    LANDETROLog.LogInfo("OperateMessage - Updating status for scan {0} with session ID {1}", li1.Text, ((TScanObject)li1.Tag).scanSession);
                    // On an accepted change, any remediation text other than No becomes the
                    // pending text.
                    if (li1.SubItems[6].Text != Properties.Resources.IDS_No)
                    {
                        li1.SubItems[6].Text = Properties.Resources.IDS_YesPending;
                    }

                    // A row in Stopping ends as Stopped even when the scan reports Completed, and
                    // its remediation shows the no-action text.
                    if (li1.SubItems[3].Text == Properties.Resources.IDS_Stopping)
                    {
                        strStatus1 = Properties.Resources.IDS_Stopped;
                        if (li1.SubItems[6].Text != Properties.Resources.IDS_No)
                        {
                            li1.SubItems[6].Text = Properties.Resources.IDS_YesNoAction;
                        }
                    }

                    li1.SubItems[3].Text = strStatus1;

                    if (strStatus1 == Properties.Resources.IDS_Completed)
                    {
                        LANDETROLog.LogInfo("OperateMessage - Scheduled scan {0} with session ID {1} completed!", li1.Text, ((TScanObject)li1.Tag).scanSession);
                        li1.ImageIndex = (int)IconIndices.ScansStatus_Completed;
                    }
                    else if (strStatus1 == Properties.Resources.IDS_Stopped)
                    {
                        LANDETROLog.LogInfo("OperateMessage - Scheduled scan {0} with session ID {1} was stopped by user!", li1.Text, ((TScanObject)li1.Tag).scanSession);
                        li1.ImageIndex = (int)IconIndices.ScansStatus_Failed;
                    }
                    else
                    {
                        li1.ImageIndex = (int)IconIndices.ScansStatus_InPorgess;
                    }
                }
            }

            // Redraws the list and recomputes the action links, since the selected row's status
            // may have changed.
            listViewAllScans.Update();

            this.UpdateActionLinksState();

            LANDETROLog.LogInfo("OperateMessage - End");
        }
        catch (Exception ex)
        {
             LANDETROLog.LogError("OperateMessage - Exception caught: {0}", ex);
        }
    }

    private void UpdateActiveScanSessionsList(int receivedScanSession)
    {
        try
        {
            // found stays true while the session is unseen and turns false on a match, so only new
            // sessions are added and a session appears at most once.
            bool found = true;
            foreach (int scanSession in listActiveSS)
            {
                if (scanSession == receivedScanSession)
                {
                    found = false;
                    break;
                }
            }
            if (found)
            {
                LANDETROLog.LogInfo("We've detected a new scan session in lnsscom notifications: {0}", receivedScanSession);
                listActiveSS.Add(receivedScanSession);
                LANDETROLog.LogInfo("Active scans: {0}", listActiveSS.Count);
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    /// <summary>
    /// Gets a scan session ID and removes from the active scans list
    /// </summary>
    /// <param name="scanSessionToRemove">Id to remove</param>
    private void RemoveActiveScanSessionFromList(int scanSessionToRemove)
    {
        try
        {
            // List.Remove takes out the first occurrence only; a missing session is logged as a
            // warning and the count is unchanged.
            if (listActiveSS.Remove(scanSessionToRemove))
            {
                LANDETROLog.LogInfo("Removed scan {0} from active scans list", scanSessionToRemove);
            }
            else
            {
                LANDETROLog.LogWarning("We've received a request to remove scans session {0} which could not be found in the list", scanSessionToRemove);
            }

            LANDETROLog.LogInfo("Active scans: {0}", listActiveSS.Count);
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    /// <summary>
    /// Sends a module message to another module
    /// </summary>
    /// <param name="modCommID">Module ID</param>
    /// <param name="actionID">Action ID</param>
    private void ModuleComm(string modCommID, int actionID)
    {
        // Defaults the method to "Select".
        ModuleComm(modCommID, actionID, "Select");
    }

    /// <summary>
    /// Sends a module message to another module
    /// </summary>
    /// <param name="modCommID">Module ID</param>
    /// <param name="actionID">Action ID</param>
    /// <param name="xmlMethod">Method name</param>
    private void ModuleComm(string modCommID, int actionID, string xmlMethod)
    {
        // The envelope from Commons.MOD_COMM_XML carries this module's name, the target, the
        // action id and the method; SendRequest gets fixed method text and the XML as payload.
        string xmlString = string.Format(Commons.MOD_COMM_XML, Commons.MODULE_NAME, modCommID, actionID, xmlMethod);

        Framework.SendRequest(Commons.MODULE_ID, modCommID, "NOT_USED", true, xmlString);
    }

    private void ViewScanResultsDetails()
    {
        try
        {
            // Needs exactly one selected row; otherwise it does nothing.
            if (listViewAllScans.SelectedIndices.Count != 1)
                return;

            int sessionID = ((TScanObject)(listViewAllScans.SelectedItems[0].Tag)).scanSession;
            this.ViewScanResultsForScanSession(sessionID);
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void ViewScanResultsForScanSession(int sessionID)
    {
        try
        {
            // Placeholders: {0} this page's ID as caller and module name, {1} the target module,
            // {2} the method and {3} the session number; the param type attribute is fixed at 2.
            String strXML = "<module name=\"{0}\" ID=\"1\"><call caller=\"{0}\" module=\"{1}\" run_in_background=\"0\" method=\"{2}\" broadcast=\"0\"><params><param name=\"SessionID\" ID=\"1\" value=\"{3}\" type=\"2\"/></params></call></module>";
            strXML = String.Format(strXML, ID, "SecurityScannerUI", "LoadSpecificScanFromDB", sessionID);

            LANDETROLog.LogInfo("Load scan results for ss. Sending request \"{0}\" to module \"{1}\"", strXML, "idSecurityScanner");
            Framework.SendRequest(ID, "idSecurityScanner", "LoadSpecificScanFromDB", true, true, strXML);
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void UpdateActionLinksState()
    {
        try
        {
            // With nothing selected all three actions are disabled.
            if (listViewAllScans.SelectedIndices.Count == 0)
            {
                actionStopSelected.Enabled = false;
                actionViewRemediation.Enabled = false;
                actionViewScanResults.Enabled = false;
            }
            else
            {
                if (listViewAllScans.SelectedIndices.Count >= 1)
                {
                    // The stop action is decided first by the first selected row: disabled for the
                    // scheduled, completed, stopped or incomplete text, enabled for any other
                    // status.
                    string status = listViewAllScans.SelectedItems[0].SubItems[3].Text;
                    if( (status == Properties.Resources.IDS_Scheduled) ||
                        (status == Properties.Resources.IDS_Completed) ||
                        (status == Properties.Resources.IDS_Stopped) ||
                        (status == Properties.Resources.IDS_Incomplete))
                    {
                        this.actionStopSelected.Enabled = false;
                    }
                    else
                    {
                        this.actionStopSelected.Enabled = true;
                    }

                    // With several rows selected and the first not stoppable, the others are
                    // checked and any other status re-enables stop; the row at list index 0 is
                    // skipped in this pass.
                    if(listViewAllScans.SelectedIndices.Count > 1)
                    {
                        if (this.actionStopSelected.Enabled == false)
                        {
                            foreach (ListViewItem item in listViewAllScans.SelectedItems)
                            {
                                if (item.Index != 0)
                                {
                                    status = item.SubItems[3].Text;
                                    if ((status != Properties.Resources.IDS_Scheduled) &&
                                        (status != Properties.Resources.IDS_Completed) &&
                                        (status != Properties.Resources.IDS_Stopped) &&
                                        (status != Properties.Resources.IDS_Incomplete))
                                    {
                                        this.actionStopSelected.Enabled = true;
                                        break;   
                                    }
                                }
                            }
                        }
                    }
                    // Viewing remediation needs a single selection whose remediation cell is blue,
                    // which only EnableAutoRemediationLink sets.
                    if ((listViewAllScans.SelectedIndices.Count == 1) &&
                        (listViewAllScans.SelectedItems[0].SubItems[6].ForeColor == Color.Blue))
                    {
                        this.actionViewRemediation.Enabled = true;
                    }
                    else
                    {
                        this.actionViewRemediation.Enabled = false;
                    }

                    // Scan results are offered for one selected row whose status contains neither
                    // the running nor the waiting text.
                    if ((listViewAllScans.SelectedIndices.Count == 1) &&
                        !listViewAllScans.SelectedItems[0].SubItems[3].Text.Contains(Properties.Resources.IDS_Running) &&
                        !listViewAllScans.SelectedItems[0].SubItems[3].Text.Contains(Properties.Resources.IDS_Waiting))
                    {
                        this.actionViewScanResults.Enabled = true;
                    }
                    else
                    {
                        this.actionViewScanResults.Enabled = false;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void StopSelectedScans()
    {
        try
        {
            // Nothing changes unless the user confirms.
            DialogResult result = CommonUtils.MsgBox.Show(Properties.Resources.IDS_Msg_StopScan, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result != DialogResult.Yes)
            {
                return;
            }

            // Holding the lock keeps the monitor loop from reading scansToStop while sessions are
            // added.
            lock (this.lockScansToStop)
            {
                bool stopRequested = false;
                foreach (ListViewItem li in listViewAllScans.SelectedItems)
                {
                    string status = li.SubItems[3].Text;
                    // StartsWith matches the running text with its progress suffix, such as
                    // "Running (3/10)", as well as the waiting text.
                    if (status.StartsWith(Properties.Resources.IDS_Running) || status.StartsWith(Properties.Resources.IDS_Waiting))
                    {
                        LANDETROLog.LogInfo("Trying to stop selected scan....");
                        // A stop is queued only while the monitor thread runs; otherwise the row
                        // keeps its status and the error is logged.
                        if ((ssMonThread != null) && (ssMonThread.IsAlive))
                        {
                            TScanObject tso = (TScanObject)li.Tag;
                            LANDETROLog.LogInfo("Signaling stop scan {0}.", tso.scanSession);
                            this.scansToStop.Add(tso.scanSession);
                            // Showing Stopping makes OperateMessage ignore later progress messages
                            // for this row until the session ends.
                            li.SubItems[3].Text = Properties.Resources.IDS_Stopping;
                            stopRequested = true;
                        }
                        else
                        {
                            LANDETROLog.LogError("ssMonThread is not alive or it doesn't exists. Unable to stop scan");
                        }
                    }
                }
                // Set from this call alone: true only when at least one session was queued now.
                this.stopScansRequested = stopRequested;
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    /// <summary>
    /// Rounds an estimate in seconds up to a step that grows with its size: 10 s below a minute, 1
    /// min below 5 min, 5 min below 20 min, 10 min below an hour, 30 min below three hours, whole
    /// hours beyond. Examples: 45 → 50, 125 → 180, 301 → 600, 1250 → 1800, 4000 → 5400, 11000 →
    /// 14400. Zero and negative values, the -2 waiting marker included, give 0; exact multiples
    /// stay unchanged.
    /// </summary>
    private int RoundEstimatedTime(int nEstimatedTime)
    {
        int roundedEstimatedTime = nEstimatedTime;
        try
        {
            if (nEstimatedTime <= 0)
            {
                return 0;
            }
            else if (nEstimatedTime < 60)
            {
                int mod = nEstimatedTime % 10;
                if (mod > 0)
                {
                    roundedEstimatedTime = nEstimatedTime + (10 - mod);
                }
            }
            else if ((nEstimatedTime >= 60) && (nEstimatedTime < 300))
            {
                int mod = nEstimatedTime % 60;
                if (mod > 0)
                {
                    roundedEstimatedTime = nEstimatedTime + (60 - mod);
                }
            }
            else if ((nEstimatedTime >= 300) && (nEstimatedTime < 1200))
            {
                int mod = nEstimatedTime % 300;
                if (mod > 0)
                {
                    roundedEstimatedTime = nEstimatedTime + (300 - mod);
                }
            }
            else if ((nEstimatedTime >= 1200) && (nEstimatedTime < 3600))
            {
                int mod = nEstimatedTime % 600;
                if (mod > 0)
                {
                    roundedEstimatedTime = nEstimatedTime + (600 - mod);
                }
            }
            else if ((nEstimatedTime >= 3600) && (nEstimatedTime < 10800))
            {
                int mod = nEstimatedTime % 1800;
                if (mod > 0)
                {
                    roundedEstimatedTime = nEstimatedTime + (1800 - mod);
                }
            }
            else if (nEstimatedTime >= 10800)
            {
                int mod = nEstimatedTime % 3600;
                if (mod > 0)
                {
                    roundedEstimatedTime = nEstimatedTime + (3600 - mod);
                }
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }


        return roundedEstimatedTime;
    }

    private string GetTimeString(TimeSpan ts)
    {
        string strTs;

        strTs = Properties.Resources.IDS_NA;
        try
        {
            // A zero span, as rounding gives for zero, negative or waiting estimates, shows the
            // N/A text.
            if( ts.TotalMilliseconds == 0)
                return strTs;

            // Uses the Hours, Minutes and Seconds components: above 3 hours only hours show (14400
            // s gives 4); 2 or 3 hours add minutes unless they are 0; exactly 1 hour uses the
            // single-hour texts, so 5400 s gives the one-hour text with 30 minutes; below an hour
            // minutes show, and below a minute seconds, such as 50.
            if (ts.Hours > 3)
            {
                strTs = string.Format(Properties.Resources.IDS_Hours, ts.Hours);
            }
            else if (ts.Hours >= 1)
            {
                if (ts.Hours != 1)
                {
                    if (ts.Minutes != 0)
                    {
                        strTs = string.Format(Properties.Resources.IDS_HoursMinutes, ts.Hours, ts.Minutes);
                    }
                    else
                    {
                        strTs = string.Format(Properties.Resources.IDS_Hours, ts.Hours);
                    }
                }
                else
                {
                    if (ts.Minutes != 0)
                    {
                        strTs = string.Format(Properties.Resources.IDS_HourMinutes, ts.Minutes);
                    }
                    else
                    {
                        strTs = Properties.Resources.IDS_1Hour;
                    }
                }
            }
            else if (ts.Minutes >= 1)
            {
                if (ts.Minutes != 1)
                {
                    strTs = string.Format(Properties.Resources.IDS_Minutes, ts.Minutes);
                }
                else
                {
                    strTs = Properties.Resources.IDS_1Minute;
                }
            }
            else
            {
                strTs = string.Format(Properties.Resources.IDS_Seconds, ts.Seconds);
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
        return strTs;
    }

    private void GoToRemediation(int remediationId)
    {
        try
        {
            LANDETROLog.LogInfo("Go to remediation {0} requested", remediationId);

            // Asks the deployments module, the same one woken in OnSelect, to select the given
            // remediation id.
            Framework.SendRequest(Commons.MODULE_ID, Commons.IDS_DeploymentsID, Commons.IDS_REQM_SelectRemediation, true, remediationId);
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void ShowCustomizeViewDialog()
    {
        try
        {
            CustomizeView form = new CustomizeView();

            DialogResult result = form.ShowDialog();
            // Only OK reloads: the list is rebuilt from the database with the new settings, and
            // because reloaded rows carry no remediation links, the deployments module is asked
            // for links again.
            if (result == DialogResult.OK)
            {
                LoadOldScansFromDb();
                Framework.SendRequest(Commons.MODULE_ID, Commons.IDS_DeploymentsID, Commons.IDS_REQM_RequestLinks, false, null);
            }

        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }


    #endregion 

    #region Event Handlers

    private void commonTaskNewScheduledScan_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Sends action 0 to the scheduled scan module; the context menu item for the same target
        // sends action 2.
        ModuleComm("ScheduleScanUI", 0);
    }

    private void listViewAllScans_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.UpdateActionLinksState();
    }

    private void actionStopSelected_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        this.StopSelectedScans();
    }

    private void listViewAllScans_MouseDown(object sender, MouseEventArgs e)
    {

        try
        {
            // Negative coordinates are ignored before hit testing.
            if ((e.X < 0) || (e.Y < 0))
                return;

            ListViewHitTestInfo info = this.listViewAllScans.HitTest(e.X, e.Y);
            if ((info.Item != null) && (info.SubItem != null))
            {
                // Only blue cells react. The error suffix is the errors resource with its first
                // four characters removed; a blue cell not ending with it is treated as the
                // remediation link, one ending with it as the errors link.
                if (info.SubItem.ForeColor == Color.Blue)
                {
                    string strErrorCount = Properties.Resources.IDS_Errors.Remove(0,4);
                    if (info.SubItem.Text.EndsWith(strErrorCount) == false &&
                        ((TScanObject)info.Item.Tag).associatedRemediationID != 0)
                    {
                        LANDETROLog.LogInfo("View remediation details link was clicked for {0}", info.Item.Index);
                        GoToRemediation(((TScanObject)info.Item.Tag).associatedRemediationID);
                    }
                    else if (info.SubItem.Text.EndsWith(strErrorCount) == true)
                    {
                        int scanSession = ((TScanObject)info.Item.Tag).scanSession;
                        // Session 0 never opens scan results.
                        if (scanSession != 0)
                        {
                            ViewScanResultsForScanSession(scanSession);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void listViewAllScans_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        try
        {
            if ((e.X < 0) || (e.Y < 0))
                return;
            ListViewHitTestInfo info = this.listViewAllScans.HitTest(e.X, e.Y);
            // The hand cursor appears over any blue cell, matching the cells MouseDown reacts to.
            if ((info.Item != null) && (info.SubItem != null) && (info.SubItem.ForeColor == Color.Blue))
            {
                this.listViewAllScans.Cursor = System.Windows.Forms.Cursors.Hand;
            }
            else
            {
                if (this.listViewAllScans.Cursor != Cursors.Default)
                {
                    this.listViewAllScans.Cursor = Cursors.Default;
                }
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void actionGoToRemediation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            // The action is enabled only for a single selection whose remediation cell is blue;
            // the stored remediation id is checked again here before navigating.
            if ((listViewAllScans.SelectedItems[0].SubItems[6].ForeColor == Color.Blue) && (((TScanObject)listViewAllScans.SelectedItems[0].Tag).associatedRemediationID != 0))
            {
                GoToRemediation(((TScanObject)listViewAllScans.SelectedItems[0].Tag).associatedRemediationID);
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void timerForcedRegistration_Tick(object sender, EventArgs e)
    {
        // Fires once because the handler disables its timer, so the forced window lasts one 60000
        // ms interval.
        LANDETROLog.LogInfo("One minute passed. We are no more in the forced registration period");
        this.forcedRegistrationPeriod = false;
        this.timerForcedRegistration.Enabled = false;

        // Same stop condition as in OperateMessage, applied now that the window is closed.
        if (!this.forcedRegistrationPeriod && (listActiveSS.Count==0))
        {
            LANDETROLog.LogInfo("No scans left, calling ssmonitor unregistration");
            this.StopSSMonThread();
        }
    }

    private void commonTaskNewCustomSoftwareDeployment_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        ModuleComm("custompatchesui", 0);
    }

    private void listViewAllScans_ContextMenuStripChanged(object sender, EventArgs e)
    {

    }

    private void newScheduledScanToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Sends action 2 to the scheduled scan module; the node menu's new-scan item is wired to
        // this handler too.
        ModuleComm("ScheduleScanUI", 2);
    }

    private void newCustomSoftwareDeploymentToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ModuleComm("custompatchesui", 0);
    }

    private void mniStopSelectedScans_Click(object sender, EventArgs e)
    {
        this.StopSelectedScans();
    }

    private void mniViewRemediation_Click(object sender, EventArgs e)
    {
        try
        {
            // Same checks as the action link: a blue remediation cell and a non-zero stored id
            // before navigating.
            if ((listViewAllScans.SelectedItems[0].SubItems[6].ForeColor == Color.Blue) && (((TScanObject)listViewAllScans.SelectedItems[0].Tag).associatedRemediationID != 0))
            {
                GoToRemediation(((TScanObject)listViewAllScans.SelectedItems[0].Tag).associatedRemediationID);
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }
    }

    private void commonTaskCustomizeView_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        ShowCustomizeViewDialog();
    }

    private void mniCustomizeView_Click(object sender, EventArgs e)
    {
        ShowCustomizeViewDialog();
    }

    private void listViewAllScans_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
    {
        // Owner drawing is on, but every sub-item and header falls back to default drawing.
        e.DrawDefault = true;
    }

    private void listViewAllScans_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
    {
        e.DrawDefault = true;
    }

    private void actionViewScanResults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        this.ViewScanResultsDetails();
    }

    private void contextMenuScans_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The context menu items take the enabled state UpdateActionLinksState computed for the
        // matching action links.
        mniStopSelectedScans.Enabled = actionStopSelected.Enabled;
        mniViewRemediation.Enabled = actionViewRemediation.Enabled;
        mniViewScanResults.Enabled = actionViewScanResults.Enabled;
    }

    private void mniViewScanResults_Click(object sender, EventArgs e)
    {
        this.ViewScanResultsDetails();
    }

    private void helpScheduledScans_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        Utils.HelpLauncher.Launch(this, Properties.Resources.IDS_HelpTopicID_1);
    }

    private void helpMonitorScheduledOperations_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        Utils.HelpLauncher.Launch(this, Properties.Resources.IDS_HelpTopicID_0);
    }

    /// <summary>
    /// Executes the SS monintor.
    /// </summary>
    private void ExecuteSSMonintor()
    {
        try
        {
            LANDETROLog.LogInfo("SSMonThread started");
            // Registration runs on this thread and the loop keeps the thread alive, so the monitor
            // lives on the thread that created it.
            RegisterSSMonintor();
            while (!stopSSMonThread)
            {
                // The volatile flag is read outside the lock; the list itself is forwarded and
                // cleared under lockScansToStop.
                if (stopScansRequested)
                {
                    lock (this.lockScansToStop)
                    {
                        foreach (int scanSession in scansToStop)
                        {
                            LANDETROLog.LogInfo("Stopping scan {0}", scanSession);
                            // Each queued session is sent to the monitor only while it exists;
                            // with no monitor the session is logged and still cleared from the
                            // list.
                            if (ssm != null)
                            {
                                ssm.StopScan(scanSession);
                                LANDETROLog.LogInfo("Stop scan request sent.");
                            }
                            else
                            {
                                LANDETROLog.LogError("ssm object is null!");
                            }
                        }
                        scansToStop.Clear();
                        stopScansRequested = false;
                    }
                }

                // Each pass sleeps 500 ms and then pumps this thread's window messages with
                // Application.DoEvents.
                System.Threading.Thread.Sleep(500);
                Application.DoEvents();
            }
            LANDETROLog.LogInfo("Stop request received for ssMonThread");
            // Unregistration runs after the loop exits, on the same thread that registered.
            UnregisterSSMonitor();
            LANDETROLog.LogInfo("SSMonThread ended");
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception caught: {0}", ex.Message);
        }

    }
    private void timerCheckSSQueue_Tick(object sender, EventArgs e)
    {
        // The lock is held while the whole batch is processed, so SSMonCallback waits until it is
        // done; messages are handled in arrival order and then all removed.
        lock (lockQueue)
        {
            if (ssMonQueue.Count > 0)
            {
                LANDETROLog.LogInfo("Thick timer event handler. Messages in queue before processing {0}", ssMonQueue.Count);

                foreach (TScanMsg scanMsg in ssMonQueue)
                {
                    OperateMessage(scanMsg);
                }
                ssMonQueue.Clear();

                LANDETROLog.LogInfo("Thick timer event handler. Messages in queue after processing {0}", ssMonQueue.Count);
            }
        }
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Disposes the components container, which holds both timers, the image list and both context
    /// menus, then the base page.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-built layout: seven list columns in sub-item order, the scans context menu on the
    /// list, the 1000 ms queue timer, the 60000 ms registration timer, and a pipe worker that
    /// reports progress and supports cancellation. The ID set here is the caller ID used by
    /// ViewScanResultsForScanSession.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchedScan));
        this.timerCheckSSQueue = new System.Windows.Forms.Timer(this.components);
        this.imageListMain = new System.Windows.Forms.ImageList(this.components);
        this.panelPlaceHolder2 = new System.Windows.Forms.Panel();
        this.navActions = new LandetroAppFramework.UI.ActionsNavigationPanel();
        this.actionStopSelected = new LandetroAppFramework.UI.ActionLinkLabel();
        this.actionViewRemediation = new LandetroAppFramework.UI.ActionLinkLabel();
        this.actionViewScanResults = new LandetroAppFramework.UI.ActionLinkLabel();
        this.navCommonTasks = new LandetroAppFramework.UI.ActionsNavigationPanel();
        this.commonTaskCustomizeView = new LandetroAppFramework.UI.ActionLinkLabel();
        this.commonTaskNewScheduledScan = new LandetroAppFramework.UI.ActionLinkLabel();
        this.panelContentMain = new System.Windows.Forms.Panel();
        this.listViewAllScans = new System.Windows.Forms.ListView();
        this.columnHeaderTarget = new System.Windows.Forms.ColumnHeader();
        this.columnHeaderProfile = new System.Windows.Forms.ColumnHeader();
        this.columnHeaderStartTime = new System.Windows.Forms.ColumnHeader();
        this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
        this.columnHeaderRemainingTime = new System.Windows.Forms.ColumnHeader();
        this.columnHeaderErrors = new System.Windows.Forms.ColumnHeader();
        this.columnHeaderRemediation = new System.Windows.Forms.ColumnHeader();
        this.contextMenuScans = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.mniStopSelectedScans = new System.Windows.Forms.ToolStripMenuItem();
        this.mniViewRemediation = new System.Windows.Forms.ToolStripMenuItem();
        this.mniViewScanResults = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.newScheduledScanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.newCustomSoftwareDeploymentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.mniCustomizeView = new System.Windows.Forms.ToolStripMenuItem();
        this.backgroundScheduleScanPipeThread = new System.ComponentModel.BackgroundWorker();
        this.pageHeaderScans = new gfiappframeworkex.PageHeaderEx();
        this.timerForcedRegistration = new System.Windows.Forms.Timer(this.components);
        this.navHelp = new LandetroAppFramework.UI_Controls.ActionsNavigationPanelEx();
        this.helpMonitorScheduledOperations = new LandetroAppFramework.UI.ActionLinkLabel();
        this.helpScheduledScans = new LandetroAppFramework.UI.ActionLinkLabel();
        this.contextMenuNode = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.mniNewScheduledScan = new System.Windows.Forms.ToolStripMenuItem();
        this.mniNewCustomSoftwareDeployment = new System.Windows.Forms.ToolStripMenuItem();
        this.mniCustomizeViewDlg = new System.Windows.Forms.ToolStripMenuItem();
        this.navigationControl.SuspendLayout();
        this.panelPageContent.SuspendLayout();
        this.panelContentMain.SuspendLayout();
        this.contextMenuScans.SuspendLayout();
        this.contextMenuNode.SuspendLayout();
        this.SuspendLayout();
        // 
        // navigationControl
        // 
        this.navigationControl.Controls.Add(this.navCommonTasks);
        this.navigationControl.Controls.Add(this.panelPlaceHolder2);
        this.navigationControl.Controls.Add(this.navActions);
        this.navigationControl.Controls.Add(this.navHelp);
        resources.ApplyResources(this.navigationControl, "navigationControl");
        this.navigationControl.Controls.SetChildIndex(this.navHelp, 0);
        this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
        this.navigationControl.Controls.SetChildIndex(this.navActions, 0);
        this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder2, 0);
        this.navigationControl.Controls.SetChildIndex(this.navCommonTasks, 0);
        // 
        // panelPageContent
        // 
        this.panelPageContent.Controls.Add(this.panelContentMain);
        this.panelPageContent.Controls.Add(this.pageHeaderScans);
        resources.ApplyResources(this.panelPageContent, "panelPageContent");
        // 
        // panelPlaceHolder
        // 
        resources.ApplyResources(this.panelPlaceHolder, "panelPlaceHolder");
        // 
        // splitter
        // 
        resources.ApplyResources(this.splitter, "splitter");
        // 
        // timerCheckSSQueue
        // 
        this.timerCheckSSQueue.Interval = 1000;
        this.timerCheckSSQueue.Tick += new System.EventHandler(this.timerCheckSSQueue_Tick);
        // 
        // imageListMain
        // 
        this.imageListMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMain.ImageStream")));
        this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
        this.imageListMain.Images.SetKeyName(0, "8_16x16_16m.ico");
        this.imageListMain.Images.SetKeyName(1, "27_16x16_16m.ico");
        this.imageListMain.Images.SetKeyName(2, "stopped_ss_16x16.ico");
        // 
        // panelPlaceHolder2
        // 
        resources.ApplyResources(this.panelPlaceHolder2, "panelPlaceHolder2");
        this.panelPlaceHolder2.Name = "panelPlaceHolder2";
        // 
        // navActions
        // 
        this.navActions.ActionsList.Add(this.actionStopSelected);
        this.navActions.ActionsList.Add(this.actionViewRemediation);
        this.navActions.ActionsList.Add(this.actionViewScanResults);
        this.navActions.BackColor = System.Drawing.SystemColors.Window;
        resources.ApplyResources(this.navActions, "navActions");
        this.navActions.Name = "navActions";
        // 
        // actionStopSelected
        // 
        resources.ApplyResources(this.actionStopSelected, "actionStopSelected");
        this.actionStopSelected.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.actionStopSelected.LinkColor = System.Drawing.Color.RoyalBlue;
        this.actionStopSelected.Name = "actionStopSelected";
        this.actionStopSelected.StartsGroup = false;
        this.actionStopSelected.TabStop = true;
        this.actionStopSelected.VisitedLinkColor = System.Drawing.Color.RoyalBlue;
        this.actionStopSelected.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionStopSelected_LinkClicked);
        // 
        // actionViewRemediation
        // 
        resources.ApplyResources(this.actionViewRemediation, "actionViewRemediation");
        this.actionViewRemediation.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.actionViewRemediation.LinkColor = System.Drawing.Color.RoyalBlue;
        this.actionViewRemediation.Name = "actionViewRemediation";
        this.actionViewRemediation.StartsGroup = false;
        this.actionViewRemediation.TabStop = true;
        this.actionViewRemediation.VisitedLinkColor = System.Drawing.Color.RoyalBlue;
        this.actionViewRemediation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionGoToRemediation_LinkClicked);
        // 
        // actionViewScanResults
        // 
        resources.ApplyResources(this.actionViewScanResults, "actionViewScanResults");
        this.actionViewScanResults.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.actionViewScanResults.LinkColor = System.Drawing.Color.RoyalBlue;
        this.actionViewScanResults.Name = "actionViewScanResults";
        this.actionViewScanResults.StartsGroup = false;
        this.actionViewScanResults.TabStop = true;
        this.actionViewScanResults.VisitedLinkColor = System.Drawing.Color.RoyalBlue;
        this.actionViewScanResults.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionViewScanResults_LinkClicked);
        // 
        // navCommonTasks
        // 
        this.navCommonTasks.ActionsList.Add(this.commonTaskCustomizeView);
        this.navCommonTasks.ActionsList.Add(this.commonTaskNewScheduledScan);
        this.navCommonTasks.BackColor = System.Drawing.SystemColors.Window;
        resources.ApplyResources(this.navCommonTasks, "navCommonTasks");
        this.navCommonTasks.Name = "navCommonTasks";
        // 
        // commonTaskCustomizeView
        // 
        resources.ApplyResources(this.commonTaskCustomizeView, "commonTaskCustomizeView");
        this.commonTaskCustomizeView.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.commonTaskCustomizeView.LinkColor = System.Drawing.Color.RoyalBlue;
        this.commonTaskCustomizeView.Name = "commonTaskCustomizeView";
        this.commonTaskCustomizeView.StartsGroup = false;
        this.commonTaskCustomizeView.TabStop = true;
        this.commonTaskCustomizeView.VisitedLinkColor = System.Drawing.Color.RoyalBlue;
        this.commonTaskCustomizeView.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.commonTaskCustomizeView_LinkClicked);
        // 
        // commonTaskNewScheduledScan
        // 
        resources.ApplyResources(this.commonTaskNewScheduledScan, "commonTaskNewScheduledScan");
        this.commonTaskNewScheduledScan.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.commonTaskNewScheduledScan.LinkColor = System.Drawing.Color.RoyalBlue;
        this.commonTaskNewScheduledScan.Name = "commonTaskNewScheduledScan";
        this.commonTaskNewScheduledScan.StartsGroup = false;
        this.commonTaskNewScheduledScan.TabStop = true;
        this.commonTaskNewScheduledScan.VisitedLinkColor = System.Drawing.Color.RoyalBlue;
        this.commonTaskNewScheduledScan.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.commonTaskNewScheduledScan_LinkClicked);
        // 
        // panelContentMain
        // 
        this.panelContentMain.Controls.Add(this.listViewAllScans);
        resources.ApplyResources(this.panelContentMain, "panelContentMain");
        this.panelContentMain.Name = "panelContentMain";
        // 
        // listViewAllScans
        // 
        resources.ApplyResources(this.listViewAllScans, "listViewAllScans");
        this.listViewAllScans.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderTarget,
            this.columnHeaderProfile,
            this.columnHeaderStartTime,
            this.columnHeaderStatus,
            this.columnHeaderRemainingTime,
            this.columnHeaderErrors,
            this.columnHeaderRemediation});
        this.listViewAllScans.ContextMenuStrip = this.contextMenuScans;
        this.listViewAllScans.FullRowSelect = true;
        this.listViewAllScans.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.listViewAllScans.Name = "listViewAllScans";
        this.listViewAllScans.OwnerDraw = true;
        this.listViewAllScans.ShowGroups = false;
        this.listViewAllScans.SmallImageList = this.imageListMain;
        this.listViewAllScans.UseCompatibleStateImageBehavior = false;
        this.listViewAllScans.View = System.Windows.Forms.View.Details;
        this.listViewAllScans.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewAllScans_DrawColumnHeader);
        this.listViewAllScans.ContextMenuStripChanged += new System.EventHandler(this.listViewAllScans_ContextMenuStripChanged);
        this.listViewAllScans.SelectedIndexChanged += new System.EventHandler(this.listViewAllScans_SelectedIndexChanged);
        this.listViewAllScans.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewAllScans_MouseMove);
        this.listViewAllScans.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewAllScans_MouseDown);
        this.listViewAllScans.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewAllScans_DrawSubItem);
        // 
        // columnHeaderTarget
        // 
        resources.ApplyResources(this.columnHeaderTarget, "columnHeaderTarget");
        // 
        // columnHeaderProfile
        // 
        resources.ApplyResources(this.columnHeaderProfile, "columnHeaderProfile");
        // 
        // columnHeaderStartTime
        // 
        resources.ApplyResources(this.columnHeaderStartTime, "columnHeaderStartTime");
        // 
        // columnHeaderStatus
        // 
        resources.ApplyResources(this.columnHeaderStatus, "columnHeaderStatus");
        // 
        // columnHeaderRemainingTime
        // 
        resources.ApplyResources(this.columnHeaderRemainingTime, "columnHeaderRemainingTime");
        // 
        // columnHeaderErrors
        // 
        resources.ApplyResources(this.columnHeaderErrors, "columnHeaderErrors");
        // 
        // columnHeaderRemediation
        // 
        resources.ApplyResources(this.columnHeaderRemediation, "columnHeaderRemediation");
        // 
        // contextMenuScans
        // 
        this.contextMenuScans.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniStopSelectedScans,
            this.mniViewRemediation,
            this.mniViewScanResults,
            this.toolStripSeparator1,
            this.newScheduledScanToolStripMenuItem,
            this.newCustomSoftwareDeploymentToolStripMenuItem,
            this.mniCustomizeView});
        this.contextMenuScans.Name = "contextMenuScans";
        resources.ApplyResources(this.contextMenuScans, "contextMenuScans");
        this.contextMenuScans.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuScans_Opening);
        // 
        // mniStopSelectedScans
        // 
        this.mniStopSelectedScans.Name = "mniStopSelectedScans";
        resources.ApplyResources(this.mniStopSelectedScans, "mniStopSelectedScans");
        this.mniStopSelectedScans.Click += new System.EventHandler(this.mniStopSelectedScans_Click);
        // 
        // mniViewRemediation
        // 
        this.mniViewRemediation.Name = "mniViewRemediation";
        resources.ApplyResources(this.mniViewRemediation, "mniViewRemediation");
        this.mniViewRemediation.Click += new System.EventHandler(this.mniViewRemediation_Click);
        // 
        // mniViewScanResults
        // 
        this.mniViewScanResults.Name = "mniViewScanResults";
        resources.ApplyResources(this.mniViewScanResults, "mniViewScanResults");
        this.mniViewScanResults.Click += new System.EventHandler(this.mniViewScanResults_Click);
        // 
        // toolStripSeparator1
        // 
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
        // 
        // newScheduledScanToolStripMenuItem
        // 
        this.newScheduledScanToolStripMenuItem.Name = "newScheduledScanToolStripMenuItem";
        resources.ApplyResources(this.newScheduledScanToolStripMenuItem, "newScheduledScanToolStripMenuItem");
        this.newScheduledScanToolStripMenuItem.Click += new System.EventHandler(this.newScheduledScanToolStripMenuItem_Click);
        // 
        // newCustomSoftwareDeploymentToolStripMenuItem
        // 
        this.newCustomSoftwareDeploymentToolStripMenuItem.Name = "newCustomSoftwareDeploymentToolStripMenuItem";
        resources.ApplyResources(this.newCustomSoftwareDeploymentToolStripMenuItem, "newCustomSoftwareDeploymentToolStripMenuItem");
        this.newCustomSoftwareDeploymentToolStripMenuItem.Click += new System.EventHandler(this.newCustomSoftwareDeploymentToolStripMenuItem_Click);
        // 
        // mniCustomizeView
        // 
        this.mniCustomizeView.Name = "mniCustomizeView";
        resources.ApplyResources(this.mniCustomizeView, "mniCustomizeView");
        this.mniCustomizeView.Click += new System.EventHandler(this.mniCustomizeView_Click);
        // 
        // backgroundScheduleScanPipeThread
        // 
        this.backgroundScheduleScanPipeThread.WorkerReportsProgress = true;
        this.backgroundScheduleScanPipeThread.WorkerSupportsCancellation = true;
        this.backgroundScheduleScanPipeThread.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundScheduleScanPipeThread_DoWork);
        this.backgroundScheduleScanPipeThread.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundScheduleScanPipeThread_ProgressChanged);
        // 
        // pageHeaderScans
        // 
        this.pageHeaderScans.BackColor = System.Drawing.Color.White;
        resources.ApplyResources(this.pageHeaderScans, "pageHeaderScans");
        this.pageHeaderScans.DescriptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
        this.pageHeaderScans.ImageMain = Properties.Resources.ScheduledSecurityScans48x48;
        this.pageHeaderScans.MinimumSize = new System.Drawing.Size(100, 50);
        this.pageHeaderScans.Name = "pageHeaderScans";
        this.pageHeaderScans.TitleColor = System.Drawing.SystemColors.ControlText;
        this.pageHeaderScans.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 14F);
        // 
        // timerForcedRegistration
        // 
        this.timerForcedRegistration.Interval = 60000;
        this.timerForcedRegistration.Tick += new System.EventHandler(this.timerForcedRegistration_Tick);
        // 
        // navHelp
        // 
        this.navHelp.ActionsList.Add(this.helpMonitorScheduledOperations);
        this.navHelp.ActionsList.Add(this.helpScheduledScans);
        this.navHelp.BackColor = System.Drawing.SystemColors.Window;
        resources.ApplyResources(this.navHelp, "navHelp");
        this.navHelp.Image = ((System.Drawing.Image)(resources.GetObject("navHelp.Image")));
        this.navHelp.Name = "navHelp";
        // 
        // helpMonitorScheduledOperations
        // 
        resources.ApplyResources(this.helpMonitorScheduledOperations, "helpMonitorScheduledOperations");
        this.helpMonitorScheduledOperations.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.helpMonitorScheduledOperations.LinkColor = System.Drawing.Color.RoyalBlue;
        this.helpMonitorScheduledOperations.Name = "helpMonitorScheduledOperations";
        this.helpMonitorScheduledOperations.StartsGroup = false;
        this.helpMonitorScheduledOperations.TabStop = true;
        this.helpMonitorScheduledOperations.VisitedLinkColor = System.Drawing.Color.RoyalBlue;
        this.helpMonitorScheduledOperations.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpMonitorScheduledOperations_LinkClicked);
        // 
        // helpScheduledScans
        // 
        resources.ApplyResources(this.helpScheduledScans, "helpScheduledScans");
        this.helpScheduledScans.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        this.helpScheduledScans.LinkColor = System.Drawing.Color.RoyalBlue;
        this.helpScheduledScans.Name = "helpScheduledScans";
        this.helpScheduledScans.StartsGroup = false;
        this.helpScheduledScans.TabStop = true;
        this.helpScheduledScans.VisitedLinkColor = System.Drawing.Color.RoyalBlue;
        this.helpScheduledScans.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpScheduledScans_LinkClicked);
        // 
        // contextMenuNode
        // 
        this.contextMenuNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniNewScheduledScan,
            this.mniNewCustomSoftwareDeployment,
            this.mniCustomizeViewDlg});
        this.contextMenuNode.Name = "contextMenuNode";
        resources.ApplyResources(this.contextMenuNode, "contextMenuNode");
        // 
        // mniNewScheduledScan
        // 
        this.mniNewScheduledScan.Name = "mniNewScheduledScan";
        resources.ApplyResources(this.mniNewScheduledScan, "mniNewScheduledScan");
        this.mniNewScheduledScan.Click += new System.EventHandler(this.newScheduledScanToolStripMenuItem_Click);
        // 
        // mniNewCustomSoftwareDeployment
        // 
        this.mniNewCustomSoftwareDeployment.Name = "mniNewCustomSoftwareDeployment";
        resources.ApplyResources(this.mniNewCustomSoftwareDeployment, "mniNewCustomSoftwareDeployment");
        this.mniNewCustomSoftwareDeployment.Click += new System.EventHandler(this.newCustomSoftwareDeploymentToolStripMenuItem_Click);
        // 
        // mniCustomizeViewDlg
        // 
        this.mniCustomizeViewDlg.Name = "mniCustomizeViewDlg";
        resources.ApplyResources(this.mniCustomizeViewDlg, "mniCustomizeViewDlg");
        this.mniCustomizeViewDlg.Click += new System.EventHandler(this.mniCustomizeView_Click);
        // 
        // SchedScan
        // 
        this.Caption = "Scheduled Scans Operations";
        this.ID = "idSyslog";
        this.Name = "SchedScan";
        resources.ApplyResources(this, "$this");
        this.Controls.SetChildIndex(this.navigationControl, 0);
        this.Controls.SetChildIndex(this.splitter, 0);
        this.Controls.SetChildIndex(this.panelPageContent, 0);
        this.navigationControl.ResumeLayout(false);
        this.panelPageContent.ResumeLayout(false);
        this.panelContentMain.ResumeLayout(false);
        this.contextMenuScans.ResumeLayout(false);
        this.contextMenuNode.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
}
}
