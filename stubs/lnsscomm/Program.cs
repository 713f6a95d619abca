// Stand-in for the scan engine (lnsscomm). It runs simulated scheduled scans (no network traffic),
// each a session of its own and all at the same time: it adds each session to the database, tells
// the console page through the page's named pipe, reports progress, errors and the session's end to
// every monitor that SSMonitor registers (wire format at the top of
// SSMonitor/src/NativeInterop/NativeMonitor.cs), and stops a session at a monitor's stop request.
// It serves the monitors for as long as it runs.
//
//   mono lnsscomm.exe [SCAN]      then one SCAN a line on standard input, where SCAN is
//   TARGET [--machines N] [--profile NAME] [--fail I[:COUNT]]... [--pace MS] [--wait MS] [--autoremediation]
//
// Machine I (1..N) named by --fail reports COUNT errors (default 1); COUNT 0 reports a network
// discovery error (IP "N/A"). --pace is the time per machine, --wait the time spent waiting first.
// Quotes group words. The engine ends at the end of its input, once its scans are done.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using LsapiDotnet;
using Mono.Data.Sqlite;

namespace lnsscomm
{
    public static class Program
    {
        private const int ID_SCAN_INFO_STATUS = 0;
        private const int ID_SCAN_INFO_SESSION_ENDED = 122;
        private const int ID_INFO_ERRORS = 166;

        private static readonly List<BinaryWriter> monitors = new List<BinaryWriter>();
        private static readonly Dictionary<int, Scan> scans = new Dictionary<int, Scan>();
        private static string prefix;

        public static int Main(string[] args)
        {
            prefix = BrandingLsapi.LoadBrandingString(6) + "_" + BrandingLsapi.LoadBrandingString(8) + "." + BrandingLsapi.LoadBrandingString(9);
            // The first instance is made on this thread: Mono can deadlock when two threads first
            // initialise its culture data at once.
            string channelName = prefix + "_ssmonitor";
            NamedPipeServerStream channel = NewChannel(channelName);
            Thread server = new Thread(delegate() { Serve(channel, channelName); });
            server.IsBackground = true;
            server.Start();
            // Creates the database, if new, before scans write to it at once.
            OpenDatabase().Dispose();

            List<Thread> running = new List<Thread>();
            for (string[] words = args; words != null; words = ReadWords())
            {
                if (words.Length == 0)
                {
                    continue;
                }
                Scan scan;
                try
                {
                    scan = new Scan(words);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    continue;
                }
                running.Add(new Thread(scan.Run));
                running[running.Count - 1].Start();
            }
            running.ForEach(thread => thread.Join());
            // Leaves the monitors time to read the last report.
            Thread.Sleep(1500);
            return 0;
        }

        /// <summary>
        /// The words of the next line of standard input, or null at its end.
        /// </summary>
        private static string[] ReadWords()
        {
            string line = Console.ReadLine();
            return line == null ? null : Regex.Matches(line, "\"[^\"]*\"|\\S+").Cast<Match>().Select(word => word.Value.Trim('"')).ToArray();
        }

        private class Scan
        {
            private readonly string target;
            private readonly string profile = "Full Scan";
            private readonly int machines = 3, pace = 1000, wait = 3000, autoremediation = 0;
            private readonly Dictionary<int, int> failing = new Dictionary<int, int>();
            private int session;
            public volatile bool StopRequested;

            public Scan(string[] args)
            {
                target = args[0];
                for (int i = 1; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--machines": machines = int.Parse(args[++i]); break;
                        case "--profile": profile = args[++i]; break;
                        case "--pace": pace = int.Parse(args[++i]); break;
                        case "--wait": wait = int.Parse(args[++i]); break;
                        case "--autoremediation": autoremediation = 1; break;
                        case "--fail":
                            string[] fail = args[++i].Split(':');
                            failing[int.Parse(fail[0])] = fail.Length > 1 ? int.Parse(fail[1]) : 1;
                            break;
                        default: throw new ArgumentException("unknown option " + args[i]);
                    }
                }
            }

            public void Run()
            {
                long scansId = AddSession(target, profile, autoremediation, out session);
                lock (scans) scans[session] = this;
                Console.WriteLine("session {0}", session);
                NotifyPage(prefix + "_monitor_ss", session);

                for (int waited = 0; waited < wait && !StopRequested; waited += 250)
                {
                    Report(session, ID_SCAN_INFO_STATUS, 0, machines, -2, "");
                    Sleep(250);
                }
                int done = 0;
                Report(session, ID_SCAN_INFO_STATUS, 0, Progress(done, machines), machines * pace / 1000, "");
                for (; done < machines && !StopRequested; )
                {
                    Sleep(pace);
                    if (StopRequested)
                    {
                        break;
                    }
                    done++;
                    int count;
                    if (failing.TryGetValue(done, out count))
                    {
                        Report(session, ID_INFO_ERRORS, count, Progress(done, machines), 0, count == 0 ? "N/A" : "127.0.0." + done);
                    }
                    Report(session, ID_SCAN_INFO_STATUS, 0, Progress(done, machines), (machines - done) * pace / 1000, "");
                }
                Report(session, ID_SCAN_INFO_SESSION_ENDED, 0, Progress(done, machines), 0, "");
                WriteResults(scansId, done, machines, failing);
                lock (scans) scans.Remove(session);
                Console.WriteLine(StopRequested ? "session {0} stopped {1}/{2}" : "session {0} completed {1}/{2}", session, done, machines);
            }

            private void Sleep(int milliseconds)
            {
                for (int slept = 0; slept < milliseconds && !StopRequested; slept += 50)
                {
                    Thread.Sleep(50);
                }
            }
        }

        private static int Progress(int done, int total)
        {
            return done * 65536 + total;
        }

        private static SqliteConnection OpenDatabase()
        {
            return StatisticsUI.GenericDbConnection.Open(new CRMIMODULELib.DbConfigClass().GetConnectionString(""));
        }

        private static long AddSession(string target, string profile, int autoremediation, out int session)
        {
            using (SqliteConnection db = OpenDatabase())
            using (SqliteCommand command = db.CreateCommand())
            {
                command.CommandText = "INSERT INTO Scans (Session, ScanTarget, Profile, CreatedOn, ScansEnded, ScheduledScan, " +
                    "AutoremediationEnabled_MissingPatches, AutoremediationEnabled_MissingServicePacks, AutoremediationEnabled_UninstallApplications) " +
                    "SELECT IFNULL(MAX(Session), 0) + 1, @target, @profile, @createdOn, 0, 1, @ar, @ar, @ar FROM Scans; " +
                    "SELECT ScansID, Session FROM Scans WHERE ScansID = last_insert_rowid();";
                command.Parameters.AddWithValue("@target", target);
                command.Parameters.AddWithValue("@profile", profile);
                command.Parameters.AddWithValue("@createdOn", DateTime.Now.ToOADate() + 2415018.5);
                command.Parameters.AddWithValue("@ar", autoremediation);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    reader.Read();
                    session = Convert.ToInt32(reader[1]);
                    return Convert.ToInt64(reader[0]);
                }
            }
        }

        /// <summary>
        /// A Scan row for each machine scanned, its Errors rows, and a Cache_NDE_ row for each network
        /// discovery error. A completed scan is marked ended.
        /// </summary>
        private static void WriteResults(long scansId, int done, int machines, Dictionary<int, int> failing)
        {
            using (SqliteConnection db = OpenDatabase())
            {
                for (int machine = 1; machine <= done; machine++)
                {
                    int count;
                    failing.TryGetValue(machine, out count);
                    Execute(db, "INSERT INTO Scan (ScansID) VALUES (@id)", scansId);
                    for (int error = 0; error < count; error++)
                    {
                        Execute(db, "INSERT INTO Errors (ScanID) VALUES (last_insert_rowid())", 0);
                    }
                    if (failing.ContainsKey(machine) && count == 0)
                    {
                        Execute(db, "INSERT INTO Cache (ScansID, Name) VALUES (@id, 'Cache_NDE_" + machine + "')", scansId);
                    }
                }
                if (done == machines)
                {
                    Execute(db, "UPDATE Scans SET ScansEnded = 1 WHERE ScansID = @id", scansId);
                }
            }
        }

        private static void Execute(SqliteConnection db, string sql, long id)
        {
            using (SqliteCommand command = db.CreateCommand())
            {
                command.CommandText = sql;
                command.Parameters.AddWithValue("@id", id);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes the session to the page's pipe and reads back its echo.
        /// </summary>
        private static void NotifyPage(string pipeName, int session)
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    pipe.Connect(3000);
                    pipe.Write(BitConverter.GetBytes(session), 0, 4);
                    byte[] echo = new byte[4];
                    pipe.Read(echo, 0, 4);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("No console page is listening on {0}: {1}", pipeName, ex.Message);
            }
        }

        private static NamedPipeServerStream NewChannel(string channelName)
        {
            return new NamedPipeServerStream(channelName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        private static void Serve(NamedPipeServerStream pipe, string channelName)
        {
            while (true)
            {
                pipe.WaitForConnection();
                Thread listener = new Thread(Listen);
                listener.IsBackground = true;
                listener.Start(pipe);
                pipe = NewChannel(channelName);
            }
        }

        private static void Listen(object pipe)
        {
            BinaryReader reader = new BinaryReader((Stream)pipe);
            BinaryWriter writer = new BinaryWriter((Stream)pipe);
            try
            {
                while (true)
                {
                    int command = reader.ReadInt32(), value = reader.ReadInt32();
                    if (command == 1)
                    {
                        lock (monitors) monitors.Add(writer);
                    }
                    else if (command == 2)
                    {
                        Scan scan;
                        lock (scans) scans.TryGetValue(value, out scan);
                        if (scan != null)
                        {
                            Console.WriteLine("stop requested for session {0}", value);
                            scan.StopRequested = true;
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            lock (monitors) monitors.Remove(writer);
        }

        private static void Report(int session, int idInfo, int count, int progressOverall, int estimatedTime, string ip)
        {
            lock (monitors)
            {
                foreach (BinaryWriter writer in monitors.ToArray())
                {
                    try
                    {
                        writer.Write(session);
                        writer.Write(idInfo);
                        writer.Write(count);
                        writer.Write(0);
                        writer.Write(progressOverall);
                        writer.Write(0);
                        writer.Write(estimatedTime);
                        writer.Write(0);
                        writer.Write(0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write(ip);
                        writer.Write("");
                        writer.Write("");
                        writer.Flush();
                    }
                    catch (IOException)
                    {
                        monitors.Remove(writer);
                    }
                }
            }
        }
    }
}
