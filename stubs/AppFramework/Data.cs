// Stand-ins for the scanner's config server (CRMIMODULELib), its database access (StatisticsUI,
// over a SQLite file through Mono.Data.Sqlite) and its branding strings (LsapiDotnet). They keep
// their files in one data folder: $SCHEDSCAN_DATA, or data/ beside the assemblies.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace LandetroAppFramework
{
    public static class StubData
    {
        public static readonly string AssemblyFolder = Path.GetDirectoryName(typeof(StubData).Assembly.Location);

        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("SCHEDSCAN_DATA");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(AssemblyFolder, "data");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// The file in the data folder, or else the default shipped beside the assemblies.
        /// </summary>
        public static string Find(string name)
        {
            string path = Path.Combine(Folder, name);
            return File.Exists(path) ? path : Path.Combine(AssemblyFolder, name);
        }

        public static Dictionary<string, string> ReadPairs(string name)
        {
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            string path = Find(name);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        pairs[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            return pairs;
        }
    }
}

namespace LsapiDotnet
{
    public class BrandingLsapi
    {
        public static string LoadBrandingString(int id)
        {
            string value;
            return LandetroAppFramework.StubData.ReadPairs("branding.txt").TryGetValue(id.ToString(), out value) ? value : "";
        }
    }
}

namespace CRMIMODULELib
{
    public interface IScheduleScanConfig
    {
        string GetProperty(string name);
        void SetProperty(string name, string value);
        void SaveUpdates();
    }

    /// <summary>
    /// Scheduled-scan settings, kept as name=value lines in schedscan.config.
    /// </summary>
    public class ScheduleScanConfig : IScheduleScanConfig
    {
        private const string FileName = "schedscan.config";
        private readonly Dictionary<string, string> values = LandetroAppFramework.StubData.ReadPairs(FileName);

        public string GetProperty(string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : "";
        }

        public void SetProperty(string name, string value)
        {
            values[name] = value;
        }

        public void SaveUpdates()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(Path.Combine(LandetroAppFramework.StubData.Folder, FileName), lines);
        }
    }

    public class ScheduleScanConfigClass : ScheduleScanConfig
    {
    }

    public interface DbConfig
    {
        string GetConnectionString(string key);
    }

    public class DbConfigClass : DbConfig
    {
        public string GetConnectionString(string key)
        {
            return "Data Source=" + Path.Combine(LandetroAppFramework.StubData.Folder, "scans.db") + ";DateTimeFormat=JulianDay";
        }
    }
}

namespace StatisticsUI
{
    /// <summary>
    /// The scanner's database: a SQLite file that gets the schema of ScheduledScans.sql when new.
    /// Dates are Julian day numbers, so that a date less a number is that many days earlier.
    /// </summary>
    public class GenericDbConnection
    {
        private readonly string connectionString;
        private SqliteConnection connection;

        public GenericDbConnection() : this(new CRMIMODULELib.DbConfigClass().GetConnectionString(""))
        {
        }

        public GenericDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public static SqliteConnection Open(string connectionString)
        {
            bool isNew = !File.Exists(new SqliteConnectionStringBuilder(connectionString).DataSource);
            SqliteConnection connection = new SqliteConnection(connectionString);
            connection.Open();
            if (isNew)
            {
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = File.ReadAllText(Path.Combine(LandetroAppFramework.StubData.AssemblyFolder, "ScheduledScans.sql"));
                    command.ExecuteNonQuery();
                }
            }
            return connection;
        }

        /// <summary>
        /// Maps what SQLite lacks: SELECT TOP n becomes LIMIT n, Now() and GetDate() the current date.
        /// </summary>
        public static string Map(string query)
        {
            query = Regex.Replace(query, @"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", "SELECT $2 LIMIT $1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return Regex.Replace(query, @"\b(Now|GetDate)\(\)", "julianday('now','localtime')", RegexOptions.IgnoreCase);
        }

        public void Connect()
        {
            connection = Open(connectionString);
        }

        public DataSet GetDataSet(string query)
        {
            DataSet dataSet = new DataSet();
            Fill(query, dataSet.Tables.Add());
            return dataSet;
        }

        public DataSet GetDataSet(string accessQuery, string sqlQuery)
        {
            return GetDataSet(accessQuery);
        }

        public void Fill(string query, DataTable table)
        {
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(Map(query), connection))
            {
                adapter.Fill(table);
            }
        }

        /// <summary>
        /// Closing a connection that is closed, or was never opened, does nothing.
        /// </summary>
        public void Close()
        {
            if (connection != null)
            {
                connection.Close();
            }
        }
    }
}
