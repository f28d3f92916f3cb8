// Stand-in for the ADO (ADODB) Command, handing on to System.Data.SqlClient: runs CommandText on
// its ActiveConnection, the values of the Parameters array standing for the "?" marks in order.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace ADODB
{
    public class Command
    {
        public Command()
        {
            CommandTimeout = 30;
        }

        public Connection ActiveConnection { get; set; }
        public string CommandText { get; set; }
        public int CommandTimeout { get; set; }

        public Recordset Execute(out object RecordsAffected, ref object Parameters, int Options)
        {
            ConnectionClass conn = (ConnectionClass)ActiveConnection;
            if (conn == null || conn.SqlConn == null)
                throw new InvalidOperationException("Operation is not allowed when the object is closed.");

            object[] aValues = Parameters as object[] ?? new object[0];
            int i = 0;
            string strSQL = Regex.Replace(CommandText, @"\?", m => "@p" + i++);
            using (SqlCommand cmd = new SqlCommand(strSQL, conn.SqlConn))
            {
                cmd.CommandTimeout = CommandTimeout;
                for (int j = 0; j < aValues.Length; j++)
                    cmd.Parameters.AddWithValue("@p" + j, aValues[j] ?? DBNull.Value);

                if ((Options & (int)ExecuteOptionEnum.adExecuteNoRecords) != 0)
                {
                    RecordsAffected = cmd.ExecuteNonQuery();
                    return null;
                }
                // All rows are loaded before returning, whatever the connection's CursorLocation;
                // ADO's default server-side cursor instead fetches rows as they are read.
                DataTable dt = new DataTable();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    dt.Load(reader);
                    RecordsAffected = reader.RecordsAffected;
                }
                return new Recordset(dt);
            }
        }
    }
}
