// Stand-in for System.Data.OleDb, which Mono does not implement: the connection and adapter that
// GetScanData uses, over the same SQLite database as StatisticsUI.GenericDbConnection.
using StatisticsUI;

namespace System.Data.OleDb
{
    internal class OleDbConnection
    {
        internal GenericDbConnection Database;

        public string ConnectionString { get; set; }

        public void Open()
        {
            Database = new GenericDbConnection(ConnectionString);
            Database.Connect();
        }

        public void Close()
        {
            if (Database != null)
            {
                Database.Close();
            }
        }
    }

    internal class OleDbDataAdapter
    {
        private readonly string query;
        private readonly OleDbConnection connection;

        public OleDbDataAdapter(string query, OleDbConnection connection)
        {
            this.query = query;
            this.connection = connection;
        }

        public int Fill(DataTable table)
        {
            connection.Database.Fill(query, table);
            return table.Rows.Count;
        }
    }
}
