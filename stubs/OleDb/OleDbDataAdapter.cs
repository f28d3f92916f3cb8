// Stand-in for System.Data.OleDb.OleDbDataAdapter on the Jet stand-in (see OleDbConnection.cs):
// fills a DataSet or DataTable with the rows of its SelectCommand, through Mono.Data.Sqlite's
// adapter.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataSet dataSet)
        {
            using (SqliteCommand cmd = SelectCommand.CreateSqliteCommand())
            using (SqliteDataAdapter da = new SqliteDataAdapter(cmd))
                return da.Fill(dataSet);
        }

        public int Fill(DataTable dataTable)
        {
            using (SqliteCommand cmd = SelectCommand.CreateSqliteCommand())
            using (SqliteDataAdapter da = new SqliteDataAdapter(cmd))
                return da.Fill(dataTable);
        }
    }
}
