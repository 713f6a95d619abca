// Live monitoring with the scan engine stand-in, stopping scans, and the rules they rest on.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SchedScanOperations;
using Xunit;

namespace SchedScan.Tests
{
    [Collection("console")]
    public class MonitorTests
    {
        /// <summary>
        /// One console shared by every test of the collection, so whatever a test leaves in its
        /// list or database is still there for the next test unless this constructor resets it.
        /// </summary>
        private readonly ConsoleFixture console;

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test: it
        /// empties the scan tables, writes NumberOfOldScansToLoad=0 and types Refresh, so the list
        /// is reloaded from the emptied database.
        /// </summary>
        public MonitorTests(ConsoleFixture console)
        {
            this.console = console;
            console.ClearScans();
            console.Setting("0");
            console.Type("Refresh");
        }

        /// <summary>
        /// Reads the Status column (sub-item 3) of the session's row on the UI thread, or null when
        /// the session has no row; IndexOfSession invokes again from inside, which runs at once
        /// because the call is already on the form's thread.
        /// </summary>
        private string Status(int session)
        {
            return console.Ui(() =>
            {
                int index = console.IndexOfSession(session);
                return index < 0 ? null : console.List.Items[index].SubItems[3].Text;
            });
        }

        /// <summary>
        /// Builds the message the monitor would deliver and passes it to the page's private
        /// OperateMessage on the UI thread; progress packs done into the high 16 bits and total
        /// into the low 16, so done 1 of total 4 gives 65540.
        /// </summary>
        private void Operate(int infoId, int session, int done, int total, int count = 0, string ip = "", bool waiting = false)
        {
            TScanMsg message = new TScanMsg();
            message.infoID = infoId;
            message.scanSession = session;
            message.progress = done * 65536 + total;
            message.count = count;
            message.wstrIP = ip;
            message.waiting = waiting;
            console.Call("OperateMessage", message);
        }

        /// <summary>
        /// infoID values that OperateMessage acts on; the names are this test's own.
        /// </summary>
        private const int STATUS = 0, ENDED = 122, ERRORS = 166;

        [Fact]
        public void EngineReportsBecomeALiveRowUntilCompleted()
        {
            // Four machines with two --fail options; the live row must reach "3 errors" before it
            // shows Completed.
            WithEngine(WatchLiveRow, "lab-pcs --machines 4 --fail 2:2 --fail 3:0 --pace 800 --wait 2500");
        }

        /// <summary>
        /// Runs the engine beside the console, types the scans into it a second apart, and lets the
        /// check watch their sessions.
        /// </summary>
        private void WithEngine(Action<Process, int[]> check, params string[] scans)
        {
            // The engine runs with the fixture's data folder, so the console's page hears its
            // reports.
            using (Process engine = console.StartEngine())
            {
                try
                {
                    int[] sessions = new int[scans.Length];
                    for (int i = 0; i < scans.Length; i++)
                    {
                        // The first scan is typed at once and each later one a second after the
                        // one before, so their start times differ and WatchTwoRows can expect the
                        // later session at the top.
                        Thread.Sleep(i == 0 ? 0 : 1000);
                        sessions[i] = ConsoleFixture.Scan(engine, scans[i]);
                    }
                    // The checks below wait for the engine to exit once its scans end, which they
                    // expect only after its input is closed.
                    engine.StandardInput.Close();
                    check(engine, sessions);
                }
                finally
                {
                    // Kills the engine if it is still running, also after a failed check, so no
                    // engine outlives its test.
                    ConsoleFixture.End(engine);
                }
            }
        }

        private void WatchLiveRow(Process engine, int[] sessions)
        {
            int session = sessions[0];
            console.WaitFor(() => Status(session) == "Waiting", "Waiting");
            // A new live row is put at the top of the list.
            Assert.Equal(0, console.IndexOfSession(session));
            string[] row = console.Row(0);
            Assert.Equal("lab-pcs", row[0]);
            Assert.Equal("Full Scan", row[1]);
            Assert.NotEqual("", row[2]);
            Assert.Equal("No", row[6]);
            // x is the count of finished machines and 4 is the --machines value.
            console.WaitFor(() => (Status(session) ?? "").StartsWith("Running ("), "Running (x/4)");
            Assert.EndsWith("/4)", Status(session));
            Assert.EndsWith("seconds", console.Row(0)[4]);
            console.WaitFor(() => console.Row(0)[5] == "3 errors", "3 errors");
            // A non-zero error count is drawn blue, like the past rows in PageTests.
            Assert.Equal(System.Drawing.Color.Blue, console.Ui(() => console.List.Items[0].SubItems[5].ForeColor));
            console.WaitFor(() => Status(session) == "Completed", "Completed");
            // Image 1 marks a completed scan; image 2 marks a stopped or unfinished one.
            Assert.Equal(1, console.Ui(() => console.List.Items[0].ImageIndex));
            Assert.Equal("N/A", console.Row(0)[4]);
            // Once no scan is running, the monitor thread ends by itself.
            console.WaitFor(() => !console.Field<Thread>("ssMonThread").IsAlive, "the monitor thread to stop");
            Assert.True(engine.WaitForExit(10000));
        }

        [Fact]
        public void TwoScansAtOnceGoLiveEachWithItsOwnErrorsUntilTheLastEnds()
        {
            WithEngine(WatchTwoRows, "first --machines 3 --fail 1:2 --pace 700 --wait 500", "second --machines 3 --fail 2:3 --fail 3:0 --pace 1500 --wait 500");
        }

        private void WatchTwoRows(Process engine, int[] sessions)
        {
            console.WaitFor(() => sessions.All(session => (Status(session) ?? "").StartsWith("Running (")), "both rows running");
            // Rows are newest first, so the second session typed sits at index 0 and the first at
            // index 1.
            Assert.Equal(new[] { 1, 0 }, sessions.Select(console.IndexOfSession));
            console.WaitFor(() => Status(sessions[0]) == "Completed", "the first to complete");
            Assert.StartsWith("Running (", Status(sessions[1]));
            // The monitor thread stays alive while any scan is still running.
            Assert.True(console.Field<Thread>("ssMonThread").IsAlive);
            console.WaitFor(() => Status(sessions[1]) == "Completed", "the second to complete");
            // Each row counts only the errors of its own session.
            Assert.Equal("2 errors", console.Row(console.IndexOfSession(sessions[0]))[5]);
            Assert.Equal("4 errors", console.Row(console.IndexOfSession(sessions[1]))[5]);
            console.WaitFor(() => !console.Field<Thread>("ssMonThread").IsAlive, "the monitor thread to stop");
            Assert.True(engine.WaitForExit(10000));
        }

        [Fact]
        public void EngineRunningWhenThePageOpensKeepsTheMonitorForTheFirstMinute()
        {
            // A temporary folder and a data folder of its own keep this engine, its pipes and its
            // log apart from the fixture's console.
            string temporary = Directory.CreateDirectory(Path.Combine(console.Data, "forced-tmp")).FullName;
            string data = Directory.CreateDirectory(Path.Combine(console.Data, "forced-data")).FullName;
            string log = Path.Combine(data, "lanss_v9_dashboard.csv");
            Func<string> read = () => File.Exists(log) ? File.ReadAllText(log) : "";
            Process engine = ConsoleFixture.Run("lnsscomm", "", temporary, data);
            int before = ConsoleFixture.Scan(engine, "forced --machines 2 --pace 500 --wait 5000");
            // No page is listening yet, so the engine reports that on its standard error.
            Assert.StartsWith("No console page is listening", ConsoleFixture.Line(engine.StandardError));
            // A separate console process is started only after the scan is running, so its page
            // must register with a running engine.
            Process host = ConsoleFixture.Run("ManagementConsole.exe", "", temporary, data);
            try
            {
                console.WaitFor(() => read().Contains("Forced registration is required") && read().Contains("SSMonitor registred."), "the forced registration");
                int typed = ConsoleFixture.Scan(engine, "typed --machines 2 --pace 500 --wait 500");
                engine.StandardInput.Close();
                console.WaitFor(() => read().Contains("with session ID " + before + " completed!"), "the first scan to complete");
                console.WaitFor(() => read().Contains("with session ID " + typed + " completed!"), "the typed scan to complete");
                Assert.True(engine.WaitForExit(10000));
                // After the scans end, the test waits 1.5 s and checks that the monitor neither
                // ran out of scans nor stopped.
                Thread.Sleep(1500);
                Assert.DoesNotContain("No scans left", read());
                Assert.DoesNotContain("Stopping SSMonThred", read());
            }
            finally
            {
                ConsoleFixture.End(engine);
                ConsoleFixture.End(host);
            }
        }

        [Fact]
        public void StopSelectedScansEndStoppedInTheEngineAndTheList()
        {
            // Thirty machines at this pace keep both scans running long enough to be stopped.
            WithEngine(StopRows, "stop-me --machines 30 --pace 400 --wait 500", "stop-me-too --machines 30 --pace 400 --wait 500");
        }

        private void StopRows(Process engine, int[] sessions)
        {
            console.WaitFor(() => sessions.All(session => (Status(session) ?? "").StartsWith("Running")), "Running");
            console.Select(sessions.Select(console.IndexOfSession).ToArray());
            Assert.True(console.Ui(() => console.Field<LinkLabel>("actionStopSelected").Enabled));

            // Click posts the link click, so the confirming message box it opens does not block
            // this thread.
            console.Click("actionStopSelected");
            console.AnswerMessageBox("Yes");

            console.WaitFor(() => sessions.All(session => Status(session) == "Stopped"), "both Stopped");
            Assert.True(engine.WaitForExit(10000));
            // Read only after exit, so the whole output of the engine is there.
            string output = engine.StandardOutput.ReadToEnd();
            foreach (int session in sessions)
            {
                Assert.Contains("stop requested for session " + session, output);
                Assert.Equal(2, console.Ui(() => console.List.Items[console.IndexOfSession(session)].ImageIndex));
            }
            // After 1.5 s the rows must still read Stopped.
            Thread.Sleep(1500);
            Assert.All(sessions, session => Assert.Equal("Stopped", Status(session)));
        }

        [Fact]
        public void StoppingStaysUntilEndedAndStoppedNeverChanges()
        {
            // Session 901 exists in the database, created now.
            console.AddScan(901, "rules", 0);
            Operate(STATUS, 901, 1, 4);
            Assert.Equal("Running (1/4)", Status(901));
            Operate(STATUS, 901, 0, 4, waiting: true);
            Assert.Equal("Waiting", Status(901));
            // Writes Stopping straight into the status cell, so the following reports can be
            // checked against it.
            console.Ui(() => console.List.Items[0].SubItems[3].Text = "Stopping");

            // A plain status report leaves Stopping as it is; only the end report turns it into
            // Stopped.
            Operate(STATUS, 901, 2, 4);
            Assert.Equal("Stopping", Status(901));
            Operate(ENDED, 901, 4, 4);
            Assert.Equal("Stopped", Status(901));
            // Once a row is Stopped, neither status nor end reports change it.
            Operate(STATUS, 901, 3, 4);
            Operate(ENDED, 901, 4, 4);
            Assert.Equal("Stopped", Status(901));
        }

        [Fact]
        public void ErrorsGrowByCountOrByOneForNetworkDiscovery()
        {
            // A count of 2 adds two errors; the progress 0/3 still sets "Running (0/3)".
            Operate(ERRORS, 902, 0, 3, count: 2, ip: "127.0.0.1");
            Assert.Equal("2 errors", console.Row(0)[5]);
            Assert.Equal("Running (0/3)", Status(902));
            // With count 0, the IP "N/A" adds one error; any other IP with count 0 adds none.
            Operate(ERRORS, 902, 0, 3, count: 0, ip: "N/A");
            Assert.Equal("3 errors", console.Row(0)[5]);
            Operate(ERRORS, 902, 0, 3, count: 0, ip: "127.0.0.2");
            Assert.Equal("3 errors", console.Row(0)[5]);
            // Ends the session, so its row does not stay Running.
            Operate(ENDED, 902, 3, 3);
        }

        [Fact]
        public void RemainingTimeIsRoundedUpAndWrittenInWords()
        {
            // Rounds the seconds with the page's RoundEstimatedTime, then words them with
            // GetTimeString; rounding is upward, so 61 gives 2 minutes, 1201 gives 30 minutes and
            // 3601 gives 1 hour 30 minutes, while a negative estimate gives N/A.
            Func<int, string> text = seconds => (string)console.Call("GetTimeString", new TimeSpan(0, 0, (int)console.Call("RoundEstimatedTime", seconds)));
            Assert.Equal("N/A", text(-2));
            Assert.Equal("50 seconds", text(45));
            Assert.Equal("1 minute", text(60));
            Assert.Equal("2 minutes", text(61));
            Assert.Equal("30 minutes", text(1201));
            Assert.Equal("1 hour", text(3600));
            Assert.Equal("1 hour 30 minutes", text(3601));
            Assert.Equal("2 hours", text(7200));
            Assert.Equal("2 hours 30 minutes", text(7201));
            Assert.Equal("4 hours", text(10801));
        }

        [Fact]
        public void NewSessionKeepsTheListAtItsCap()
        {
            // Session s is created s/100 days ago, so session 1 is the newest and session 200 the
            // oldest, and the list is exactly at its cap.
            for (int session = 1; session <= SchedScanOperations.SchedScan.MAX_SCAN_LIST_ITEMS; session++)
            {
                console.AddScan(session, "old " + session, session / 100.0);
            }
            console.Type("Refresh");
            Assert.Equal(200, console.RowCount);
            Assert.Equal(199, console.IndexOfSession(200));

            // A new live session must push the oldest row, session 200, out of the full list,
            // while session 199 keeps index 199 because every row above it moves down by one.
            console.AddScan(5000, "new", 0);
            Operate(STATUS, 5000, 1, 2);

            Assert.Equal(200, console.RowCount);
            Assert.Equal(0, console.IndexOfSession(5000));
            Assert.Equal(-1, console.IndexOfSession(200));
            Assert.Equal(199, console.IndexOfSession(199));
            Operate(ENDED, 5000, 2, 2);
        }
    }
}
