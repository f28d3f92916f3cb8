// Stand-in for System.Data.OleDb.OleDbCommand on the Jet stand-in (see OleDbConnection.cs): runs
// the Jet SQL text on the SQLite database of its connection. [Bracketed] names, -1/0 for Yes/No
// and the code's UPDATE/SELECT/ALTER TABLE statements are plain SQLite; two Jet forms it sends are
// rewritten: "SELECT TOP n ..." becomes "SELECT ... LIMIT n", and the column type AUTOINCREMENT
// becomes INTEGER (an SQLite INTEGER PRIMARY KEY numbers its rows itself). Jet's stored-query
// language (CREATE PROC, IIf/IsNull, First, Mid, #dates#) is not translated.
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand
    {
        public OleDbCommand()
        {
        }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public string CommandText { get; set; }

        public OleDbConnection Connection { get; set; }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = CreateSqliteCommand())
                return cmd.ExecuteNonQuery();
        }

        public OleDbDataReader ExecuteReader()
        {
            // The query runs (and fails as it would); its rows are not kept, as nothing reads them.
            using (SqliteCommand cmd = CreateSqliteCommand())
                cmd.ExecuteReader().Dispose();
            return new OleDbDataReader();
        }

        internal SqliteCommand CreateSqliteCommand()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open and available Connection.");
            return new SqliteCommand(JetToSqlite(CommandText), Connection.SqliteConn);
        }

        internal static string JetToSqlite(string strSQL)
        {
            Match m = Regex.Match(strSQL, @"^\s*SELECT\s+TOP\s+(\d+)\s+(.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (m.Success)
                strSQL = "SELECT " + m.Groups[2].Value + " LIMIT " + m.Groups[1].Value;
            return Regex.Replace(strSQL, @"(?<!\bKEY\s+)\bAUTOINCREMENT\b", "INTEGER", RegexOptions.IgnoreCase);
        }
    }
}
