// Runs the console stand-in with the page on its own UI thread, as the console starts it, over a
// fresh data folder; the requests the page sends are read from the console's standard output.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LandetroAppFramework;
using ManagementConsole;
using Mono.Data.Sqlite;
using SchedScanOperations;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SchedScan.Tests
{
    [CollectionDefinition("console")]
    public class ConsoleCollection : ICollectionFixture<ConsoleFixture>
    {
    }

    public class ConsoleFixture : IDisposable
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(ConsoleForm).Assembly.Location);
        public readonly string Data = Path.Combine(Path.GetTempPath(), "schedscan-tests-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter output = new StringWriter();
        public ConsoleForm Form;

        public ConsoleFixture()
        {
            Environment.SetEnvironmentVariable("SCHEDSCAN_DATA", Data);
            Console.SetOut(TextWriter.Synchronized(output));
            Form = Open();
        }

        /// <summary>
        /// Starts a console on a new UI thread and waits until it has shown its page.
        /// </summary>
        public static ConsoleForm Open()
        {
            ConsoleForm form = null;
            Exception failure = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(delegate()
            {
                try
                {
                    form = new ConsoleForm(Path.Combine(Bin, "SchedScanOperations.dll"));
                    form.Shown += delegate { shown.Set(); };
                    Application.Run(form);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    shown.Set();
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.WaitOne(30000), "the console did not show its page");
            Assert.Null(failure);
            return form;
        }

        public SchedScanOperations.SchedScan Page
        {
            get { return (SchedScanOperations.SchedScan)Form.Framework.Pages[0]; }
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        public T Ui<T>(Func<T> func)
        {
            return (T)Form.Invoke(func);
        }

        public void Ui(Action action)
        {
            Form.Invoke(action);
        }

        /// <summary>
        /// A private member of the page, as the page's own code sees it.
        /// </summary>
        public T Field<T>(string name)
        {
            return Get<T>(Page, name);
        }

        public object Call(string method, params object[] args)
        {
            return Ui(() => CallOn(Page, method, args));
        }

        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Calls a non-public method of the owner, as its own code or the toolkit does.
        /// </summary>
        public static object CallOn(object owner, string method, params object[] args)
        {
            return owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        public ListView List
        {
            get { return Field<ListView>("listViewAllScans"); }
        }

        public string[] Row(int index)
        {
            return Ui(() => List.Items[index].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray());
        }

        public int RowCount
        {
            get { return Ui(() => List.Items.Count); }
        }

        public int IndexOfSession(int session)
        {
            return Ui(() => List.Items.Cast<ListViewItem>().Select(i => ((TScanObject)i.Tag).scanSession).ToList().IndexOf(session));
        }

        /// <summary>
        /// Types one request on the console's input, as another module sends it.
        /// </summary>
        public void Type(string line)
        {
            Ui(() => Form.Deliver(line));
        }

        /// <summary>
        /// Clicks an action link of the page.
        /// </summary>
        public void Click(string linkName)
        {
            LinkLabel link = Field<LinkLabel>(linkName);
            Post(() => CallOn(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0])));
        }

        /// <summary>
        /// Clicks a menu item of the page.
        /// </summary>
        public void ClickMenu(string itemName)
        {
            ToolStripMenuItem item = Field<ToolStripMenuItem>(itemName);
            Ui(() => OpenMenu((ContextMenuStrip)item.Owner));
            Post(() => item.PerformClick());
        }

        /// <summary>
        /// Raises the menu's Opening, as showing it does.
        /// </summary>
        public static void OpenMenu(ContextMenuStrip menu)
        {
            CallOn(menu, "OnOpening", new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// Runs the action on the UI thread without waiting for a dialog that it opens.
        /// </summary>
        public void Post(Action action)
        {
            Form.BeginInvoke(action);
            Ui(() => 0);
        }

        /// <summary>
        /// Presses the mouse on a cell of the scan list.
        /// </summary>
        public void ClickCell(int row, int column)
        {
            Ui(() =>
            {
                System.Drawing.Rectangle bounds = List.Items[row].SubItems[column].Bounds;
                CallOn(List, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 5, bounds.Y + bounds.Height / 2, 0));
            });
        }

        public void Select(params int[] rows)
        {
            Ui(() =>
            {
                List.SelectedIndices.Clear();
                foreach (int row in rows)
                {
                    List.SelectedIndices.Add(row);
                }
            });
        }

        /// <summary>
        /// Waits for the modal form of the given type, and lets the action answer it on the UI thread.
        /// </summary>
        public void Answer(Func<Form, bool> isDialog, Action<Form> answer)
        {
            Form dialog = null;
            WaitFor(() => (dialog = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(isDialog))) != null, "the dialog to open");
            Ui(() => answer(dialog));
        }

        public void AnswerMessageBox(string button)
        {
            Answer(f => f.GetType().Name.Contains("MessageBox"), f => Descendants(f).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick());
        }

        public static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                {
                    yield return grandChild;
                }
            }
        }

        public void WaitFor(Func<bool> condition, string what, int milliseconds = 30000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < milliseconds, "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        public string Log
        {
            get
            {
                string path = Path.Combine(Data, "lanss_v9_dashboard.csv");
                return File.Exists(path) ? File.ReadAllText(path) : "";
            }
        }

        public void Setting(string value)
        {
            File.WriteAllText(Path.Combine(Data, "schedscan.config"), "NumberOfOldScansToLoad=" + value + "\n");
        }

        public SqliteConnection Database()
        {
            return StatisticsUI.GenericDbConnection.Open(new CRMIMODULELib.DbConfigClass().GetConnectionString(""));
        }

        /// <summary>
        /// Empties the scan tables.
        /// </summary>
        public void ClearScans()
        {
            using (SqliteConnection db = Database())
            using (SqliteCommand command = db.CreateCommand())
            {
                command.CommandText = "DELETE FROM Errors; DELETE FROM Scan; DELETE FROM Cache; DELETE FROM Scans;";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds a past scan with its errors and cache rows, created the given days ago.
        /// </summary>
        public void AddScan(int session, string target, double daysAgo, int ended = 1, int errors = 0, string[] cache = null, int scheduled = 1, int autoremediation = 0)
        {
            using (SqliteConnection db = Database())
            {
                long scansId = Insert(db, "INSERT INTO Scans (Session, ScanTarget, Profile, CreatedOn, ScansEnded, ScheduledScan, AutoremediationEnabled_MissingPatches, " +
                    "AutoremediationEnabled_MissingServicePacks, AutoremediationEnabled_UninstallApplications) VALUES (@a, @b, 'Full Scan', @c, @d, @e, @f, 0, 0)",
                    session, target, DateTime.Now.AddDays(-daysAgo).ToOADate() + 2415018.5, ended, scheduled, autoremediation);
                long scanId = Insert(db, "INSERT INTO Scan (ScansID) VALUES (@a)", scansId);
                for (int i = 0; i < errors; i++)
                {
                    Insert(db, "INSERT INTO Errors (ScanID) VALUES (@a)", scanId);
                }
                foreach (string name in cache ?? new string[0])
                {
                    Insert(db, "INSERT INTO Cache (ScansID, Name) VALUES (@a, @b)", scansId, name);
                }
            }
        }

        private static long Insert(SqliteConnection db, string sql, params object[] values)
        {
            using (SqliteCommand command = db.CreateCommand())
            {
                command.CommandText = sql + "; SELECT last_insert_rowid();";
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@" + (char)('a' + i), values[i]);
                }
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Runs the scan engine stand-in beside the console.
        /// </summary>
        public Process StartEngine()
        {
            return Run("lnsscomm", "", null, Data);
        }

        /// <summary>
        /// Runs a program of bin/, an assembly under Mono; a temporary folder of its own keeps its pipes apart.
        /// </summary>
        public static Process Run(string program, string arguments, string temporaryFolder, string dataFolder)
        {
            string path = Path.Combine(Bin, program);
            ProcessStartInfo info = program.EndsWith(".exe") ? new ProcessStartInfo("mono", "\"" + path + "\" " + arguments) : new ProcessStartInfo(path, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.RedirectStandardInput = true;
            if (temporaryFolder != null)
            {
                info.EnvironmentVariables["TMPDIR"] = temporaryFolder;
            }
            info.EnvironmentVariables["SCHEDSCAN_DATA"] = dataFolder;
            return Process.Start(info);
        }

        /// <summary>
        /// Types a scan into the engine and reads the session number that it prints, past the lines of
        /// other sessions.
        /// </summary>
        public static int Scan(Process engine, string scan)
        {
            engine.StandardInput.WriteLine(scan);
            string[] words;
            do
            {
                words = Line(engine.StandardOutput).Split(' ');
            } while (words.Length != 2);
            return int.Parse(words[1]);
        }

        public static string Line(StreamReader reader)
        {
            System.Threading.Tasks.Task<string> line = reader.ReadLineAsync();
            Assert.True(line.Wait(30000), "timed out waiting for the engine");
            return line.Result;
        }

        public static void End(Process process)
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        public void Dispose()
        {
            Ui(() => Form.Close());
        }
    }
}
