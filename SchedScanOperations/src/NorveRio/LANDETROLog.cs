using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;


namespace NorveRio
{
    /// <summary>
    /// Static wrapper over the native logger: every entry opens a log handle, writes, and closes it
    /// again, so settings changed later apply to the next entry.
    /// </summary>
    internal class LANDETROLog
    {
        #region constant definitions

        //* Output Types
        private const int GFILOG_OUTPUT_NTEVENTS = 0x00000001;	// Output to NT Event Logs
        private const int GFILOG_OUTPUT_CSVFILE = 0x00000002;	// Output to CSV file (in standard formats)
        private const int GFILOG_OUTPUT_USERDEFINED =
            0x00000004;	// Output to user defined location (according to user message format)

        //* Callback Entry Types
        private const uint GFILOG_TYPE_ERROR = 0x00000000;
        private const uint GFILOG_TYPE_WARNING = 0x00000001;
        private const uint GFILOG_TYPE_INFORMATION = 0x00000002;

        // 
        //* Callback Entry Levels 
        //   Normal messages are independent of the version level of this dll
        //                                               ie GFILOG_LEVEL_0
        //   Lower messages will output depending on what level of output the
        //   user has defined, ie present on all three versions of the dll,
        //   the message will only be outputed if the user is at the same or 
        //   higher level of this dll compiled
        //                                                ie GFILOG_LEVEL_1 
        //   In certain circumstances the output should be filtered based on 
        //   the level the output was produced at but not the loaded dll.
        //   ie "Verbose" output should HAVE to be defined in a build.  However
        //   no output should occur if the Application sets "Errors Only"
        //                                          i.e. GFILOG_LEVEL_2 for a
        //                                          verbose message, will not 
        //                                              output in error only mode
        //
        private const int GFILOG_LEVEL_0 = 0x00000000;
        private const int GFILOG_LEVEL_1 = 0x00000001;
        private const int GFILOG_LEVEL_2 = 0x00000002;
        private const int GFILOG_LEVEL_3 = 0x00000003;
        /// <summary>
        /// All bits set, the unsigned form of -1.
        /// </summary>
        private const uint GFILOG_LEVEL_REFRESH = 0xFFFFFFFF;	//(-1) Set the LOG Callback entry level

        //* Locking Modes
        private const int GFILOG_LOCK_NONE = 0x00000000;	// 0: No locking performed
        private const int GFILOG_LOCK_THREAD_SAFE =
            0x00000001;	// 1: Locking is done on a per thread basis using a mutex
        private const int GFILOG_LOCK_PROCESS_SAFE =
            0x00000002;	// 2: Locking is performed between processes on the local system using a mutex
        private const int GFILOG_LOCK_NETWORK_SAFE =
            0x00000003;	// 3: Locking is performed between processes on the network using lock files in shared folder

        //* Structured Request Strings for start_ex_a function
        private const string RequestWithReg = "%Source; %Locking; %CSV Log Name; %Product Registry;  %Output Type; %CSV Limit;";
        private const string RequestWithDir = "%Source; %Locking; %CSV Log Name; %Product Directory; %Output Type; %CSV Limit;";
        private const string RequestSimple = "%Source; %Locking; %CSV Log Name; %Output Type; %CSV Limit;";

        #endregion

        #region private data
        private static string m_strSource = null;
        private static readonly object m_objSettingsLock = new object();
        private static int m_nLocking = GFILOG_LOCK_PROCESS_SAFE;
        private static string m_strLogFile = null;
        private static string m_strRegistryKey = null;
        private static int m_nOutputType = GFILOG_OUTPUT_CSVFILE;
        /// <summary>
        /// CSV size limit handed to the native library: 5242880 bytes is 5 MiB.
        /// </summary>
        private static int m_nLogFileLimit = 5242880;
        #endregion

        #region member access functions

        public static string Source
        {
            get { return m_strSource; }
            set { m_strSource = value; }
        }

        #endregion

        #region static methods

        /// <summary>
        /// Runs once before first use and derives the source name and log file name from branding
        /// strings, with fixed fallbacks when branding yields nothing.
        /// </summary>
        static LANDETROLog()
        {
            string strAssemblyName = System.Reflection.Assembly.GetCallingAssembly().GetName().ToString();
            // GetName().ToString() returns "Name, Version=..., ..."; keeping the text before the
            // first comma leaves only the simple assembly name.
            strAssemblyName = strAssemblyName.Substring(0, strAssemblyName.IndexOf(","));
            m_strSource = strAssemblyName;

            //* This format string will produce:
            //*        lanss_v90_Reporter.csv
            //* use filter "LANSS v9.0 Reporter.csv"
            //
            string strBrandingID = LoadBrandingString(PRODUCTNAME_EXTRASHORT);
            string strBrandingMajorVer = LoadBrandingString(PRODUCTNAME_MAJORVER);
            string strBrandingMinorVer, strBrandingRegKey;
            if (0 != strBrandingID.Length && 0 != strBrandingMajorVer.Length)
            {
                strBrandingMinorVer = LoadBrandingString(PRODUCTNAME_MINORVER);
                // Compares by value, since both operands are strings. A minor version other than
                // "0" is appended straight after the major, e.g. major "9" and minor "1" give
                // "v91".
                if ("0" != strBrandingMinorVer)
                {
                    strBrandingMajorVer += strBrandingMinorVer;
                }
                m_strLogFile = strBrandingID + "_v" + strBrandingMajorVer + "_" + strAssemblyName + ".csv";
                // Lower-cased so the same name is produced whatever the case of the branding
                // strings.
                m_strLogFile = m_strLogFile.ToLower();
            }
            else { m_strLogFile = "lanss_v9_" + strAssemblyName + ".csv"; }

            strBrandingRegKey = LoadBrandingString(PRODUCT_REGISTRY_KEY);
            if (0 != strBrandingRegKey.Length)
            {
                m_strRegistryKey = System.String.Concat(@"HKLM\", strBrandingRegKey);
            }
            else { m_strRegistryKey = @"HKLM\Software\LANDETRO\LNSS9"; }
        }

        public static void InitializeLogging(string Source, string LogFile)
        {
            // Locks on an object of its own, which no new Source can swap or clear.
            lock (m_objSettingsLock)
            {
                // Null or empty arguments keep the current value, so either part can be set alone.
                if (null != Source && 0 < Source.Length)
                {
                    m_strSource = Source;
                }
                if (null != LogFile && 0 < LogFile.Length)
                {
                    string strBrandingID = LoadBrandingString(PRODUCTNAME_EXTRASHORT);
                    string strBrandingMajorVer = LoadBrandingString(PRODUCTNAME_MAJORVER);
                    string strBrandingMinorVer;
                    if (0 != strBrandingID.Length && 0 != strBrandingMajorVer.Length)
                    {
                        strBrandingMinorVer = LoadBrandingString(PRODUCTNAME_MINORVER);
                        if ("0" != strBrandingMinorVer)
                        {
                            strBrandingMajorVer += strBrandingMinorVer;
                        }
                        // Uses the same naming rule as the static constructor, with the caller's
                        // log name in place of the assembly name.
                        m_strLogFile = strBrandingID + "_v" + strBrandingMajorVer + "_" + LogFile + ".csv";
                    }
                    else { m_strLogFile = "lanss_v9_" + LogFile + ".csv"; }
                    m_strLogFile = m_strLogFile.ToLower();
                }
            }
        }

        public static void LogInfo(string Message, params object[] Params)
        {
            // The message goes through String.Format, so literal braces in it must be doubled or
            // Format throws.
            LogEntry(GFILOG_TYPE_INFORMATION, String.Format(Message, Params));
        }

        public static void LogWarning(string Message, params object[] Params)
        {
            LogEntry(GFILOG_TYPE_WARNING, String.Format(Message, Params));
        }

        public static void LogError(string Message, params object[] Params)
        {
            LogEntry(GFILOG_TYPE_ERROR, String.Format(Message, Params));
        }

        private static void LogEntry(uint p_nLogLevel, string p_strMessage)
        {
            //* No logging if the log values are not set
            if (null != m_strSource && null != m_strLogFile)
            {
                UIntPtr log = UIntPtr.Zero;
                string strSource = m_strSource;
                if (gfilog_start_ex_w(ref log,
                                      RequestWithReg,
                                      strSource,
                                      m_nLocking,
                                      m_strLogFile,
                                      m_strRegistryKey,
                                      m_nOutputType,
                                      m_nLogFileLimit))
                {
                    try
                    {
                        //**************************************
                        //* its initialized we can now log things
                        //**************************************

                        //* Buffer the to add the method name to the front of the message
                        MethodBase method = new StackFrame(2).GetMethod();
                        string strMessage = method.ReflectedType?.Name + "." + method.Name + ": " +
                                            p_strMessage;
                        gfilog_AddLogEntry(log.ToUInt32(), p_nLogLevel, strSource, strMessage);

                        //* On errors, print a call stack listing
                        if (GFILOG_TYPE_ERROR == p_nLogLevel)
                        {
                            gfilog_log_w(log.ToUInt32(), GFILOG_LEVEL_2, 0, IntPtr.Zero, 0,
                                        "CALL STACK LISTING :", "");
                            // The same two-frame skip keeps the logger's own frames out of the
                            // listing.
                            StackTrace stackTrace = new StackTrace(2);
                            StackFrame[] stackFrames = stackTrace.GetFrames();


                            foreach (StackFrame frame in stackFrames)
                            {
                                string strStackCallMessage = frame.GetMethod().ReflectedType?.Name +
                                                             "." + frame.GetMethod().Name;

                                gfilog_log_w(log.ToUInt32(), GFILOG_LEVEL_2,
                                            0, IntPtr.Zero, 0, strStackCallMessage, "");
                            }

                            gfilog_log_w(log.ToUInt32(), GFILOG_LEVEL_2, 0, IntPtr.Zero, 0,
                                        "CALL STACK LISTING END.", "");

                        }
                    }
                    finally
                    {
                        //*********************************
                        //* We are done logging, close log
                        //*********************************
                        gfilog_stop(log.ToUInt32());
                    }
                }
            }
        }

        /// <summary>
        /// LoadBrandingString
        /// Loads a string from the LNSS branding DLL from the associated id
        /// </summary>
        /// <param name="StringID">Id to the branding string to return</param>
        /// <returns>The branding string if found, otherwise an empty string</returns>
        private static string LoadBrandingString(int StringID)
        {
            IntPtr BUFFER = IntPtr.Zero;
            try
            {
                // 2048 bytes hold the 1024 UTF-16 characters passed as the maximum, so both sizes
                // must change together.
                BUFFER = Marshal.AllocHGlobal(2048);
                LoadBrandingString(StringID, BUFFER, 1024);
                // Reads up to the first null character, so the native call must terminate the
                // string within the buffer.
                return Marshal.PtrToStringUni(BUFFER);
            }
            catch (Exception)
            {
                // Any failure, including a missing branding DLL, gives an empty string, which
                // callers treat as "no branding".
                return "";
            }
            finally
            {
                Marshal.FreeHGlobal(BUFFER);
            }
        }
        #endregion

        private const int PRODUCTNAME_EXTRASHORT = 6;
        private const int PRODUCTNAME_MAJORVER = 8;
        private const int PRODUCTNAME_MINORVER = 9;
        private const int PRODUCT_REGISTRY_KEY = 23;

        [DllImport("landetro_log.dll", SetLastError = true, ExactSpelling = true,
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern bool gfilog_start_ex_w(ref System.UIntPtr phndl, string pstrRequest, string pstrSource,
                                             int iLocking, string pstrFilename, string pstrRegKey,
                                             int iOutputType, int iLimit);

        [DllImport("landetro_log.dll", EntryPoint = "gfilog_stop",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern void gfilog_stop(uint hndl);

        [DllImport("landetro_log.dll", SetLastError = true, ExactSpelling = true,
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern bool gfilog_log_w(uint phndl, uint iLogLevel, uint errLastError, IntPtr Hexp,
                                        uint exitCode, string pstrMessage, string pstrAddCsvData);

        [DllImport("landetro_log.dll", EntryPoint = "gfilog_AddLogEntry",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern bool gfilog_AddLogEntry(uint phndl, uint EntryType, System.String strSource, System.String strMessage);

        /// <summary>
        /// Declared StdCall, unlike the logging imports, which are Cdecl; a wrong convention here
        /// corrupts the stack.
        /// </summary>
        [DllImport("apistrings.dll", EntryPoint = "LoadBrandingString",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        static extern int LoadBrandingString(int StringID,
                                             System.IntPtr BUFFER,
                                             int BUFFERMAX);
    }
}
