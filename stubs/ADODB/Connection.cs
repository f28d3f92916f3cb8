// Stand-in for the ADO (ADODB) Connection with the SQL Server OLE DB provider (SQLOLEDB), handing
// on to System.Data.SqlClient: the OLE DB connection string (Data Source/Server, Initial
// Catalog/Database, User ID/Uid, Password/Pwd, Integrated Security/Trusted_Connection) is read
// as an SqlConnection string without its Provider; a server that does not answer fails the Open
// after ADO's default ConnectionTimeout of 15 seconds.
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace ADODB
{
    public interface Connection
    {
        string Provider { get; set; }
        string ConnectionString { get; set; }
        CursorLocationEnum CursorLocation { get; set; }
        int CommandTimeout { get; set; }
        int State { get; }
        void Open(string ConnectionString, string UserID, string Password, int Options);
        void Close();
    }

    public class ConnectionClass : Connection
    {
        private const int CONNECTION_TIMEOUT = 15;
        internal SqlConnection SqlConn;

        public ConnectionClass()
        {
            Provider = "SQLOLEDB";
            CursorLocation = CursorLocationEnum.adUseServer;
            CommandTimeout = 30;
        }

        public string Provider { get; set; }
        public string ConnectionString { get; set; }
        public CursorLocationEnum CursorLocation { get; set; }
        public int CommandTimeout { get; set; }

        public int State
        {
            get { return (int)(SqlConn == null ? ObjectStateEnum.adStateClosed : ObjectStateEnum.adStateOpen); }
        }

        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            if (!string.IsNullOrEmpty(ConnectionString))
                this.ConnectionString = ConnectionString;

            DbConnectionStringBuilder csb = new DbConnectionStringBuilder();
            csb.ConnectionString = this.ConnectionString;
            object oProvider;
            if (csb.TryGetValue("Provider", out oProvider))
                Provider = Convert.ToString(oProvider);
            if (!Provider.StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Provider cannot be found. It may not be properly installed.");
            csb.Remove("Provider");

            SqlConnectionStringBuilder sqb = new SqlConnectionStringBuilder();
            sqb.ConnectTimeout = CONNECTION_TIMEOUT;
            foreach (string strKey in csb.Keys)
                sqb[strKey] = csb[strKey];
            if (!string.IsNullOrEmpty(UserID))
                sqb.UserID = UserID;
            if (!string.IsNullOrEmpty(Password))
                sqb.Password = Password;

            SqlConnection conn = new SqlConnection(sqb.ConnectionString);
            conn.Open();
            SqlConn = conn;
        }

        public void Close()
        {
            if (SqlConn != null)
            {
                SqlConn.Dispose();
                SqlConn = null;
            }
        }
    }
}
