// Stand-in for System.Data.OleDb.OleDbConnection with the Microsoft Jet 4.0 OLE DB provider (an
// Access .mdb file), which this machine lacks (Mono's own OleDb only throws). A
// "Provider=Microsoft.Jet.OLEDB.4.0;...;Data Source=<file>" connection opens <file> as an SQLite
// database through Mono.Data.Sqlite; a missing file or one that is no database fails on Open as
// with Jet, and any other provider fails to open as on a machine that does not have it.
using System.Data.Common;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : IDisposable
    {
        private const string JET_PROVIDER = "Microsoft.Jet.OLEDB.4.0";
        private readonly string _ConnString;
        internal SqliteConnection SqliteConn;

        public OleDbConnection(string connectionString)
        {
            _ConnString = connectionString;
        }

        public ConnectionState State
        {
            get { return SqliteConn == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        public void Open()
        {
            if (string.IsNullOrEmpty(_ConnString))
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");

            DbConnectionStringBuilder csb = new DbConnectionStringBuilder();
            csb.ConnectionString = _ConnString;
            object oProvider, oFile;
            string strProvider = csb.TryGetValue("Provider", out oProvider) ? Convert.ToString(oProvider) : "";
            if (!string.Equals(strProvider, JET_PROVIDER, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("The '" + strProvider + "' provider is not registered on the local machine.");

            string strFile = csb.TryGetValue("Data Source", out oFile) ? Convert.ToString(oFile) : "";
            if (!File.Exists(strFile))
                throw new FileNotFoundException("Could not find file '" + strFile + "'.", strFile);

            // Jet checks the file format on Open: here the header every SQLite database starts with.
            byte[] abHead = new byte[16];
            using (FileStream fs = File.OpenRead(strFile))
                fs.Read(abHead, 0, abHead.Length);
            if (Encoding.ASCII.GetString(abHead) != "SQLite format 3\0")
                throw new InvalidOperationException("Unrecognized database format '" + strFile + "'.");

            SqliteConnectionStringBuilder sqb = new SqliteConnectionStringBuilder();
            sqb.DataSource = strFile;
            sqb.FailIfMissing = true;
            SqliteConnection conn = new SqliteConnection(sqb.ConnectionString);
            conn.Open();
            SqliteConn = conn;
        }

        public void Close()
        {
            if (SqliteConn != null)
            {
                SqliteConn.Dispose();
                SqliteConn = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
