// Opening the page, listing past scans, Customize View, selecting and closing.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using gfiappframeworkex;
using LandetroAppFramework.UI;
using Xunit;

namespace SchedScan.Tests
{
    [Collection("console")]
    public class PageTests
    {
        /// <summary>
        /// Shared with MonitorTests; tests here reset only what they need themselves.
        /// </summary>
        private readonly ConsoleFixture console;

        public PageTests(ConsoleFixture console)
        {
            this.console = console;
        }

        /// <summary>
        /// Texts of the link controls in the ActionsList of the named navigation panel, in their
        /// order.
        /// </summary>
        private string[] LinkTexts(string panel)
        {
            return console.Ui(() => console.Field<ActionsNavigationPanel>(panel).ActionsList.Cast<Control>().Select(c => c.Text).ToArray());
        }

        /// <summary>
        /// Session numbers of the list's rows, top to bottom.
        /// </summary>
        private int[] Sessions()
        {
            return console.Ui(() => console.List.Items.Cast<ListViewItem>().Select(i => ((SchedScanOperations.TScanObject)i.Tag).scanSession).ToArray());
        }

        /// <summary>
        /// Writes NumberOfOldScansToLoad and then types Refresh, which reloads the list with that
        /// setting.
        /// </summary>
        private void Reload(string setting)
        {
            console.Setting(setting);
            console.Type("Refresh");
        }

        [Fact]
        public void ConsoleShowsHeaderPanelsAndColumnsAndLogs()
        {
            Assert.True(console.Ui(() => console.Page.Visible));
            PageHeaderEx header = console.Field<PageHeaderEx>("pageHeaderScans");
            Assert.Equal("Scheduled Scans Operations", header.Title);
            Assert.Equal(48, header.ImageMain.Width);
            Assert.Equal(new[] { "Stop selected scans", "View remediation", "View scan results" }, LinkTexts("navActions"));
            Assert.Equal(new[] { "Customize view", "New scheduled scan" }, LinkTexts("navCommonTasks"));
            Assert.Equal(2, LinkTexts("navHelp").Length);
            Assert.Equal(new[] { "Target", "Profile", "Start time", "Status", "Remaining time", "Errors", "Auto-remediation" },
                console.Ui(() => console.List.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToArray()));
            // Three images: index 1 marks completed rows and index 2 marks stopped or unfinished
            // ones.
            Assert.Equal(3, console.Ui(() => console.List.SmallImageList.Images.Count));
            Assert.Contains("SchedScan..ctor: Constructor finished...", console.Log);

            // Setting the logging up as the page's constructor does holds after the source was cleared.
            Type log = typeof(SchedScanOperations.SchedScan).Assembly.GetType("NorveRio.LANDETROLog");
            log.GetProperty("Source").SetValue(null, null);
            log.GetMethod("InitializeLogging").Invoke(null, new object[] { SchedScanOperations.Commons.MODULE_NAME, "dashboard" });
            // Only log text written after this mark counts as coming from the new logging setup.
            int mark = console.Log.Length;
            console.Type("Refresh");
            Assert.Contains("\"OperationsScans\",\"SchedScan.LoadOldScansFromDb: Loading old scans from db\"", console.Log.Substring(mark));
        }

        [Fact]
        public void ListFollowsNumberOfOldScansToLoad()
        {
            console.ClearScans();
            console.AddScan(11, "newest", 1);
            console.AddScan(12, "middle", 3);
            console.AddScan(13, "oldest", 10);
            // A scan that is not scheduled never shows in the list.
            console.AddScan(14, "not scheduled", 0.5, scheduled: 0);

            // 0 lists every scheduled scan, newest first; 2 keeps the two newest; -5 keeps scans
            // from the last five days, so the scans from 1 and 3 days ago stay and the one from 10
            // days ago goes.
            Reload("0");
            Assert.Equal(new[] { 11, 12, 13 }, Sessions());
            Reload("2");
            Assert.Equal(new[] { 11, 12 }, Sessions());
            Reload("-5");
            Assert.Equal(new[] { 11, 12 }, Sessions());
        }

        [Fact]
        public void RowsShowStatusErrorsAndAutoRemediation()
        {
            console.ClearScans();
            console.AddScan(21, "ended", 1, ended: 1, errors: 2, cache: new[] { "Cache_NDE_1", "Cache_NDE_2", "Cache_Other" }, autoremediation: 1);
            console.AddScan(22, "unfinished", 2, ended: 0);
            Reload("0");

            // The start-time column (index 2) is skipped because it depends on the clock; 4 errors
            // is more than the two Errors rows, so cache rows add errors as well.
            Assert.Equal(new[] { "ended", "Full Scan", "Completed", "N/A", "4 errors", "Yes (no action taken)" }, console.Row(0).Where((t, i) => i != 2).ToArray());
            // A scan without ScansEnded shows as Incomplete.
            Assert.Equal(new[] { "unfinished", "Full Scan", "Incomplete", "N/A", "0 errors", "No" }, console.Row(1).Where((t, i) => i != 2).ToArray());
            Assert.Equal(new[] { 1, 2 }, console.Ui(() => console.List.Items.Cast<ListViewItem>().Select(i => i.ImageIndex).ToArray()));
            // Only a non-zero error count is drawn blue and underlined, which needs
            // UseItemStyleForSubItems off.
            Assert.Equal(new[] { true, false }, console.Ui(() => console.List.Items.Cast<ListViewItem>().Select(i => i.SubItems[5].ForeColor == System.Drawing.Color.Blue).ToArray()));
            Assert.True(console.Ui(() => console.List.Items[0].SubItems[5].Font.Underline && !console.List.Items[0].UseItemStyleForSubItems));
        }

        [Fact]
        public void NonNumberSettingLeavesListEmptyAndLogsTheError()
        {
            console.ClearScans();
            console.AddScan(31, "any", 1);
            Reload("0");
            Assert.Equal(1, console.RowCount);

            // A setting that is not a number leaves the list empty and logs the exception.
            Reload("many");
            Assert.Equal(0, console.RowCount);
            Assert.Contains("SchedScan.LoadOldScansFromDb: Exception caught", console.Log);
        }

        [Fact]
        public void FromFrameworkReloadsOnlyWhenTheTextHoldsRefresh()
        {
            console.ClearScans();
            Reload("0");
            console.AddScan(41, "added later", 1);

            // Text from the framework without Refresh leaves the list as it is; with "Refresh all"
            // the list reloads.
            console.Type("\"from framework\" Update");
            Assert.Equal(0, console.RowCount);
            console.Type("\"from framework\" \"Refresh all\"");
            Assert.Equal(new[] { 41 }, Sessions());
        }

        [Fact]
        public void CustomizeViewShowsSavedChoiceAndOkSavesReloadsAndRequestsLinks()
        {
            console.ClearScans();
            console.AddScan(51, "a", 1);
            console.AddScan(52, "b", 2);
            // -30 is saved as "earlier than 30 days", which the dialog must show.
            Reload("-30");
            // Only console output written after this mark is searched for the request.
            int mark = console.Output.Length;

            // The click is posted, so the modal dialog can be answered from this thread.
            console.Click("commonTaskCustomizeView");
            console.Answer(f => f is SchedScanOperations.CustomizeView, dialog =>
            {
                Assert.True(ConsoleFixture.Get<RadioButton>(dialog, "rbEarlier").Checked);
                Assert.Equal(30, ConsoleFixture.Get<NumericUpDown>(dialog, "numericEarlier").Value);
                ConsoleFixture.Get<RadioButton>(dialog, "rbOnlyLastX").Checked = true;
                ConsoleFixture.Get<NumericUpDown>(dialog, "numericLast").Value = 1;
                ConsoleFixture.Get<Button>(dialog, "btnOk").PerformClick();
            });

            // OK saves the choice, reloads the list and sends the ReqLinks request on the
            // console's output.
            console.WaitFor(() => console.Output.Substring(mark).Contains("request idOperationsScans idOperationsDeploys ReqLinks"), "ReqLinks");
            Assert.Equal("NumberOfOldScansToLoad=1", File.ReadAllText(Path.Combine(console.Data, "schedscan.config")).Trim());
            Assert.Equal(new[] { 51 }, Sessions());
        }

        [Fact]
        public void CustomizeViewCancelChangesNothing()
        {
            console.ClearScans();
            console.AddScan(61, "a", 1);
            Reload("0");
            int mark = console.Output.Length;

            // ClickMenu raises the menu's Opening first, as showing the menu does, and then clicks
            // the item.
            console.ClickMenu("mniCustomizeViewDlg");
            console.Answer(f => f is SchedScanOperations.CustomizeView, dialog =>
            {
                Assert.True(ConsoleFixture.Get<RadioButton>(dialog, "rbAll").Checked);
                ConsoleFixture.Get<RadioButton>(dialog, "rbOnlyLastX").Checked = true;
                ConsoleFixture.Get<Button>(dialog, "btnCancel").PerformClick();
            });

            // Cancel is posted inside the answer, so the test waits for the dialog to close before
            // checking.
            console.WaitFor(() => console.Ui(() => !Application.OpenForms.OfType<SchedScanOperations.CustomizeView>().Any()), "the dialog to close");
            Assert.Equal("NumberOfOldScansToLoad=0", File.ReadAllText(Path.Combine(console.Data, "schedscan.config")).Trim());
            Assert.DoesNotContain("ReqLinks", console.Output.Substring(mark));
        }

        [Fact]
        public void FirstSelectWakesRemediationsOnceAndClearsStatusBar()
        {
            // WAKEUP was sent when the fixture first opened the page, so it is in the output from
            // the start.
            Assert.Contains("request idOperationsScans idOperationsDeploys WAKEUP", console.Output);
            int mark = console.Output.Length;
            // A later select does not send WAKEUP again.
            console.Ui(() => console.Page.OnSelect());
            Assert.DoesNotContain("WAKEUP", console.Output.Substring(mark));
            Assert.Equal("", console.Ui(() => console.Form.StatusText));
        }

        [Fact]
        public void ClosingTheConsoleStopsTheMonitorThread()
        {
            // A second console, so closing it leaves the shared one running.
            ManagementConsole.ConsoleForm second = ConsoleFixture.Open();
            SchedScanOperations.SchedScan page = (SchedScanOperations.SchedScan)second.Framework.Pages[0];
            second.Invoke((MethodInvoker)(() => ConsoleFixture.CallOn(page, "StartSSMonThread")));
            Thread thread = ConsoleFixture.Get<Thread>(page, "ssMonThread");
            Assert.True(thread.IsAlive);

            second.Invoke((MethodInvoker)second.Close);
            // Checked right after Close returns with no wait, so the monitor thread must have
            // ended during closing.
            Assert.False(thread.IsAlive);
        }
    }
}
