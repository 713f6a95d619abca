// Requests typed on the console as other modules send them, and the links and menus that follow.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SchedScanOperations;
using Xunit;

namespace SchedScan.Tests
{
    /// <summary>
    /// Tests that type requests on the console the way other modules send them, then check the scan
    /// list cells, the action links, the context menu and the text the page sends back out. The
    /// constructor resets the shared fixture to exactly three scan sessions (701, 702, 703) before
    /// each test, so every test starts from the same rows. Sent captures only the output appended
    /// while an action runs, and Enabled and the menu checks read control state through Ui.
    /// </summary>
    [Collection("console")]
    public class RequestTests
    {
        /// <summary>
        /// Shared by every test in the "console" collection, so any state a test leaves behind must
        /// be cleared by the constructor.
        /// </summary>
        private readonly ConsoleFixture console;

        public RequestTests(ConsoleFixture console)
        {
            this.console = console;
            // Cleared first so the list holds exactly these three sessions; the tests address rows
            // 0 to 2 and expect no others.
            console.ClearScans();
            console.AddScan(701, "with remediation", 1, autoremediation: 1);
            console.AddScan(702, "without errors", 2);
            console.AddScan(703, "with errors", 3, errors: 2);
            console.Setting("0");
            console.Type("Refresh");
        }

        /// <summary>
        /// What the page sends to other modules while the action runs.
        /// </summary>
        private string Sent(Action action)
        {
            // The output length before the action marks where the new text starts, so earlier
            // output is left out of the result.
            int mark = console.Output.Length;
            action();
            // A no-op round trip through Ui, so that Output is only read after that call has
            // returned.
            console.Ui(() => 0);
            return console.Output.Substring(mark);
        }

        private bool Enabled(string name)
        {
            return console.Ui(() => console.Field<LinkLabel>(name).Enabled);
        }

        [Fact]
        public void RemediationLinkTurnsTheCellIntoALinkToTheRemediation()
        {
            int row = console.IndexOfSession(701);
            // A remediation ID of 7 turns column 6 into a blue, underlined link. Clicking the
            // cell, the action link or the menu item must each send the same select-remediation
            // request carrying that ID.
            console.Type("remediationlink 701 7");
            Assert.Equal("Yes (view remediation)", console.Row(row)[6]);
            Assert.Equal(Color.Blue, console.Ui(() => console.List.Items[row].SubItems[6].ForeColor));
            Assert.True(console.Ui(() => console.List.Items[row].SubItems[6].Font.Underline));

            const string request = "request idOperationsScans idOperationsDeploys selectremediation 7";
            Assert.Contains(request, Sent(() => console.ClickCell(row, 6)));
            console.Select(row);
            Assert.True(Enabled("actionViewRemediation"));
            Assert.Contains(request, Sent(() => console.Click("actionViewRemediation")));
            Assert.Contains(request, Sent(() => console.ClickMenu("mniViewRemediation")));
        }

        [Fact]
        public void RemediationLinkWithoutRemediationOrForUnknownScan()
        {
            int row = console.IndexOfSession(702);
            // A remediation ID of 0 gives plain text with no link colour.
            console.Type("remediationlink 702 0");
            Assert.Equal("Yes (no action taken)", console.Row(row)[6]);
            Assert.NotEqual(Color.Blue, console.Ui(() => console.List.Items[row].SubItems[6].ForeColor));

            // Snapshot of all three rows; the unknown session 999 must leave every row unchanged
            // and only write the not-found line to the log.
            string[][] before = Enumerable.Range(0, 3).Select(console.Row).ToArray();
            console.Type("remediationlink 999 5");
            Assert.Equal(before, Enumerable.Range(0, 3).Select(console.Row).ToArray());
            Assert.Contains("Scan session ID 999 sent remediation 5 not found", console.Log);
        }

        [Fact]
        public void SelectScanSelectsThatRowAlone()
        {
            // All three rows are selected first to show that selectscan replaces the selection
            // rather than adding to it.
            console.Select(0, 1, 2);
            console.Type("selectscan 703");
            Assert.Equal(new[] { console.IndexOfSession(703) }, console.Ui(() => console.List.SelectedIndices.Cast<int>().ToArray()));
        }

        [Fact]
        public void ViewScanResultsSendsTheSessionToTheScanner()
        {
            int row = console.IndexOfSession(703);
            // Session 703 was added with errors: 2, which is why column 5 reads "2 errors" and can
            // be clicked to open the results.
            Assert.Equal("2 errors", console.Row(row)[5]);
            const string request = "idSecurityScanner LoadSpecificScanFromDB True <module name=\"idSyslog\"";
            const string session = "<param name=\"SessionID\" ID=\"1\" value=\"703\" type=\"2\"/>";
            string sent = Sent(() => console.ClickCell(row, 5));
            Assert.Contains(request, sent);
            Assert.Contains(session, sent);

            console.Select(row);
            Assert.Contains(session, Sent(() => console.Click("actionViewScanResults")));
            Assert.Contains(session, Sent(() => console.ClickMenu("mniViewScanResults")));
            // With two rows selected there is no single session to load, so the scanner request
            // must not be sent.
            console.Select(0, 1);
            Assert.DoesNotContain("LoadSpecificScanFromDB", Sent(() => console.Click("actionViewScanResults")));
        }

        [Fact]
        public void NewScheduledScanAndDeploymentSendTheModuleXml()
        {
            // {0} is the target module and {1} the action id. The common task and the custom
            // deployment item send 0, while both menu items send 2.
            const string xml = "<module name=\"OperationsScans\" ID=\"1\"><call caller=\"OperationsScans\" module=\"{0}\" run_in_background=\"0\" method=\"Select\" broadcast=\"0\"></call><action id=\"{1}\"></action></module>";
            Assert.Contains("request idOperationsScans ScheduleScanUI NOT_USED " + string.Format(xml, "ScheduleScanUI", 0), Sent(() => console.Click("commonTaskNewScheduledScan")));
            Assert.Contains(string.Format(xml, "ScheduleScanUI", 2), Sent(() => console.ClickMenu("newScheduledScanToolStripMenuItem")));
            Assert.Contains(string.Format(xml, "ScheduleScanUI", 2), Sent(() => console.ClickMenu("mniNewScheduledScan")));
            Assert.Contains("request idOperationsScans custompatchesui NOT_USED " + string.Format(xml, "custompatchesui", 0), Sent(() => console.ClickMenu("mniNewCustomSoftwareDeployment")));
        }

        [Fact]
        public void HelpLinksLaunchTheirTopics()
        {
            // Trim drops surrounding whitespace; exact equality means the help request is all that
            // was sent.
            Assert.Equal("help 4100", Sent(() => console.Click("helpScheduledScans")).Trim());
            Assert.Equal("help 4101", Sent(() => console.Click("helpMonitorScheduledOperations")).Trim());
        }

        [Fact]
        public void ActionLinksAndMenuFollowTheSelection()
        {
            // Order is stop, view remediation, view scan results.
            Func<bool[]> links = () => new[] { Enabled("actionStopSelected"), Enabled("actionViewRemediation"), Enabled("actionViewScanResults") };
            Func<bool[]> menu = () => console.Ui(() =>
            {
                // The context menu is opened before its items are read, so their state matches
                // what the menu shows when it opens.
                ConsoleFixture.OpenMenu(console.Field<ContextMenuStrip>("contextMenuScans"));
                return new[] { "mniStopSelectedScans", "mniViewRemediation", "mniViewScanResults" }.Select(n => console.Field<ToolStripMenuItem>(n).Enabled).ToArray();
            });

            console.Select(0);
            // Select with no rows clears the selection, so no action applies.
            console.Select();
            Assert.Equal(new[] { false, false, false }, links());
            Assert.Equal(links(), menu());
            // Session 702 has no remediation link, so only view scan results is enabled.
            console.Select(console.IndexOfSession(702));
            Assert.Equal(new[] { false, false, true }, links());

            // Status text of "Running (1/3)" makes row 2 count as running, so stop becomes enabled
            // while the other two actions turn off.
            console.Ui(() => console.List.Items[2].SubItems[3].Text = "Running (1/3)");
            console.Select(2);
            Assert.Equal(new[] { true, false, false }, links());
            Assert.Equal(links(), menu());
            console.Select(1, 2);
            Assert.Equal(new[] { true, false, false }, links());
            // Neither row 0 nor row 1 was marked running, so every action stays disabled.
            console.Select(0, 1);
            Assert.Equal(new[] { false, false, false }, links());
        }
    }
}
