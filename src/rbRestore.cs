/*
 * Maintains the schema of a backup catalog database and builds the file lists used for restores.
 * It works against either an Access file through OLE DB or SQL Server through SqlClient, and each
 * call picks the path by reading Manager.DBType. InitiateConnection builds _ConnString and opens a
 * long-lived connection held in oleDB or sqlConn. Most other helpers instead open a fresh
 * connection from _ConnString for each statement, so _ConnString must be set before they run. The
 * add_* methods and CreateLongPaths256 probe Catalog and add missing columns or tables, logging or
 * swallowing errors so one failed step does not stop the rest. RestoreQuery and RestoreQuery_SQL
 * drop and recreate a chain of saved queries or views, optionally mark and count rows for a
 * restore-all run, and return a reader over the final filtered, ordered selection.
 */
using System;
using System.Data;
using System.Threading;
using System.Text.RegularExpressions;




using System.Data.OleDb;
using System.Data.SqlClient;

using System.Runtime.InteropServices;



namespace garleRix
{
    /// <summary>
    /// Each instance carries its own connection string and open connection, so helpers called on
    /// the same instance share _ConnString and _DBPath. The DataTable fields and
    /// strFleName/strFName are static and therefore shared by every instance in the process.
    /// </summary>
    public class rbRestore
    {
        //  Common Variables
        //  *******************
        private SqlConnection sqlConn;
        /// <summary>
        /// Long-lived Access connection opened by InitiateConnection. RestoreQuery runs every
        /// statement on it and returns a reader bound to it, so it must exist before RestoreQuery
        /// runs. Calling InitiateConnection again closes this connection before replacing it, which
        /// also ends any reader still open on it.
        /// </summary>
        private OleDbConnection oleDB;
        /// <summary>
        /// Connection string shared by every helper, each of which opens its own connection from
        /// it. InitiateConnection rebuilds it on every call for SQL Server but only fills it when
        /// null for Access. getConnection and the ConnectionString setter can also supply it.
        /// </summary>
        private string _ConnString;
        /// <summary>
        /// Starts as DB_ACCESS and no member of this class assigns it, so every intDBType test in
        /// RestoreQuery takes its Access branch, independent of Manager.DBType.
        /// </summary>
        private int intDBType = (int)Manager.DB_TYPE.DB_ACCESS;
        /// <summary>
        /// Copies of the SQL Server settings read from Manager in InitiateConnection. They are used
        /// only to assemble _ConnString.
        /// </summary>
        private string sDBDatabase = null;
        private string sDBServer = null;
        private string sDBUser = null;
        private string sDBPass = null;
        private long lngFileIndexCatID = 0;
        /// <summary>
        /// Path of the Access database file. For Access, InitiateConnection copies Manager.DBPath
        /// into it, and a fixed default under Program Files is used when it is still null at the
        /// point the Jet string is built.
        /// </summary>
        public string _DBPath = null;

        //  Path Variables
        private string _sPatchRefPath = null;
        private string _sRefPath = null;

        //  [Patch] Variables
        private bool bResumeRestore = false;
        private string _sRoot = null;
        private string _sTemp = null;

        //  [Restore] Variables
        private bool bLocalRestore = false;
        private int intFleCNT = 0;
        private bool bLoadCustom = false;

        //  INI file related code
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, string lpReturnString, int nSize, string lpFilename);

        /// <summary>
        /// Both INI imports bind the Unicode (W) entry points by exact name, so the marshaller does
        /// not probe for other spellings. SetLastError lets a caller read the Win32 error code with
        /// Marshal.GetLastWin32Error after a zero return.
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "WritePrivateProfileStringW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFilename);

        //  Misc Variables
        private static bool bDevLog = false;

        //  Query Variables
        private static DataTable dsLongPaths = new DataTable();
        private static DataTable dsVMs = new DataTable();
        private static DataTable dsLPaths256 = new DataTable();
        private static DataTable dsTempPath = new DataTable();

        private static string strFleName = "";
        private static string strFName;

        private string sMsg1;
        private string sMsg2 = "";

        public delegate void IdleDelegate();

        /// <summary>
        /// Adds the DependentFolder, DependentSN, ProcessStage and Delete columns to Catalog when
        /// DependentFolder is missing. Only DependentFolder is probed, so a table that already has
        /// it but lacks any of the other three is left unchanged. GetDetails supplies the column
        /// list from a one-row read. Each add goes through the five-argument AddFieldsWithDefault,
        /// which logs its own errors, so a failing ALTER does not stop the next one.
        /// </summary>
        private void UpdateColumns()
        {
            DataTable dTableDetail = new DataTable();
            string sResult = "";
            int iSuccess = 0;

            // Everything, including a failure inside GetDetails, ends in the single log line
            // below; nothing is rethrown to the caller.
            try
            {
                Manager.WriteLog("CALLING UpdateColumns()...");

                // ** -------------------- DependentFolder START -------------------- **//
                dTableDetail = GetDetails("Catalog");
                // A null table skips the whole upgrade without logging.
                if (dTableDetail != null)
                {
                    Manager.WriteLog("step 1");
                    // CheckColumnExists answers null when the column is absent and an empty string
                    // when it is present. The test below therefore compares against null rather
                    // than checking for text.
                    sResult = CheckColumnExists(dTableDetail, "DependentFolder");
                    iSuccess = 0;

                    // The four ALTER statements run back to back, each on its own connection. A
                    // later add still runs if an earlier one fails, and only the log records which
                    // ones failed.
                    if (sResult == null) // column not found so create it
                    {
                        Manager.WriteLog("step 2");
                        // An empty Value leaves the DEFAULT clause off, so the Access form becomes
                        // ALTER TABLE [Catalog] ADD COLUMN [DependentFolder] Text(255).
                        iSuccess = AddFieldsWithDefault("Catalog", "DependentFolder", "Text(255)", "Varchar(255)", "");
                        iSuccess = AddFieldsWithDefault("Catalog", "DependentSN", "Text(255)", "Varchar(255)", "");
                        iSuccess = AddFieldsWithDefault("Catalog", "ProcessStage", "Text(1)", "Varchar(1)", "");
                        // AddFieldsWithDefault brackets the field name itself, which keeps the
                        // reserved word DELETE usable as a column name here.
                        iSuccess = AddFieldsWithDefault("Catalog", "Delete", "YesNo", "bit", "");
                        Manager.WriteLog("step 3");
                    }
                }
                // ** -------------------- DependentFolder END -------------------- **//
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(UpdateColumns) - " + excp.Message);
            }
        }

        /// <summary>
        /// Returns the first table of a SELECT Top 1 * on the named table, used for its column
        /// list. A DataAdapter Fill adds the result's columns even when the table holds no rows.
        /// The method first calls InitiateConnection, which reopens the long-lived connection, and
        /// then runs the query on a separate connection from _ConnString. The table name is
        /// bracketed but not escaped, so it must not contain a closing bracket.
        /// </summary>
        private DataTable GetDetails(string TableName)
        {
            // Building _ConnString here means GetDetails can be the first call made on a new
            // instance.
            InitiateConnection();

            string sSQL = "";
            DataSet dsDetail = new DataSet();

            OleDbCommand aCommand;
            OleDbDataAdapter aDataAdapter;


            try
            {
                // Top 1 keeps the read small, because only the schema of the result matters to
                // callers.
                sSQL = "Select Top 1 * From [" + TableName + "]";
                Manager.WriteLog("CALLING GetDetails()...");

                // The branch follows Manager.DBType. With any other value, neither branch runs and
                // the DataSet stays empty.
                if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                {
                    // CHECK IF PATCH COLUMNS ARE AVAILABLE
                    try
                    {
                        // The using block disposes the connection even when Fill throws. The
                        // explicit Close below only runs on success.
                        using (OleDbConnection cmdConnection = new OleDbConnection(_ConnString))
                        {
                            aCommand = new OleDbCommand(sSQL, cmdConnection);
                            cmdConnection.Open();
                            aDataAdapter = new OleDbDataAdapter();
                            aDataAdapter.SelectCommand = aCommand;

                            // Fill creates Table 0 in dsDetail with one column for each column of
                            // the named table.
                            aDataAdapter.Fill(dsDetail);
                            cmdConnection.Close();
                            aCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Excp(GetDetails) - " + excp.Message);
                    }
                }
                else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                {
                    // CHECK IF PATCH COLUMNS ARE AVAILABLE
                    try
                    {

                        using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                        {
                            SqlCommand aSQLCommand = new SqlCommand(sSQL, cmdConnection);
                            // A CommandTimeout of 0 makes SqlCommand wait without any limit. Every
                            // SqlCommand in this class sets it the same way.
                            aSQLCommand.CommandTimeout = 0;
                            cmdConnection.Open();
                            SqlDataAdapter aSQLDataAdapter = new SqlDataAdapter();
                            aSQLDataAdapter.SelectCommand = aSQLCommand;

                            aSQLDataAdapter.Fill(dsDetail);
                            cmdConnection.Close();
                            aSQLCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Excp(GetDetails) - " + excp.Message);
                    }
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(GetDetails) - " + excp.Message);
            }

            return dsDetail.Tables[0];
        }

        /// <summary>
        /// Scans dTable's columns for an exact, case-sensitive name match (string ==). Returns an
        /// empty string when the column is found. Returns null when it is not found, or when dTable
        /// is null, because the NullReferenceException is caught. Example: columns {ID, Filename}
        /// with colName "filename" gives null.
        /// </summary>
        private string CheckColumnExists(DataTable dTable, string colName)
        {
            String sResult = "";
            int iFound = 0;

            try
            {
                if (dTable.Rows.Count >= 0)
                {
                    foreach (DataColumn dCol in dTable.Columns)
                    {
                        // The loop keeps going after a match. iFound only records that at least
                        // one column matched.
                        if (dCol.ColumnName == colName)
                        {
                            sResult = "";
                            iFound = 1;
                        }
                    }
                }
                if (iFound == 0)
                    sResult = null;
            }
            catch (Exception)
            {
                sResult = null;
            }

            return sResult;
        }

        /// <summary>
        /// Adds one column with the ALTER TABLE ... ADD COLUMN form, bracketing both table and
        /// field. It builds MDBType text for Access and SQLType text for SQL Server, and appends
        /// DEFAULT Value only when Value is non-empty. Value is inserted as raw SQL, so a text
        /// default must carry its own quotes. It calls InitiateConnection first. It returns 0 on
        /// every path, so callers learn of failures only from the log.
        /// </summary>
        private int AddFieldsWithDefault(string TableName, string FieldName, string MDBType, string SQLType, string Value)
        {
            int iRetval = 0;
            InitiateConnection();

            string strSQL = "";
            string strSQLMDB = "";
            OleDbConnection objConn;
            OleDbCommand objCommand;

            try
            {
                // Example: ("Catalog", "X", "Text(10)", "Varchar(10)", "0") gives ALTER TABLE
                // [Catalog] ADD COLUMN [X] Varchar(10) DEFAULT 0 here, and the same statement with
                // Text(10) below.
                strSQL = "ALTER TABLE [" + TableName + "] ADD COLUMN [" + FieldName + "] " + SQLType + (Value == "" ? "" : " DEFAULT " + Value);
                strSQLMDB = "ALTER TABLE [" + TableName + "] ADD COLUMN [" + FieldName + "] " + MDBType + (Value == "" ? "" : " DEFAULT " + Value);

                Manager.WriteLog("CALLING AddFieldsWithDefault() - " + strSQL);
                // Only one of the two statements is executed, chosen by Manager.DBType. Errors
                // inside each branch are logged there and do not reach the outer catch.
                if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                {
                    try
                    {
                        // The using block disposes the connection even if ExecuteNonQuery throws.
                        // Close and the null assignment are reached only on success.
                        using (objConn = new OleDbConnection(_ConnString))
                        {
                            objCommand = new OleDbCommand(strSQLMDB, objConn);
                            objConn.Open();
                            objCommand.ExecuteNonQuery();
                            objConn.Close();
                            objCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Excp(AddFieldsWithDefault) - " + excp.Message);
                    }
                }
                else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                {
                    try
                    {
                        using (SqlConnection objSQLConn = new SqlConnection(_ConnString))
                        {
                            SqlCommand objSQLCommand = new SqlCommand(strSQL, objSQLConn);
                            objSQLCommand.CommandTimeout = 0;
                            objSQLConn.Open();
                            objSQLCommand.ExecuteNonQuery();
                            objSQLConn.Close();
                            objSQLCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Excp(AddFieldsWithDefault) - " + excp.Message);
                    }
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(AddFieldsWithDefault) - " + excp.Message);
                iRetval = 0;
            }

            return iRetval;
        }

        /// <summary>
        /// Builds _ConnString from the Manager settings and opens the instance's long-lived
        /// connection for the current Manager.DBType, closing any previous one. SQL Server strings
        /// are rebuilt on every call. An Access string is built only while _ConnString is still
        /// null, so a string set earlier through ConnectionString, or by a previous call, is kept.
        /// Every failure is logged and swallowed, which can leave oleDB or sqlConn unopened.
        /// </summary>
        public void InitiateConnection()
        {

            try
            {
                Manager.DevLog = "True";

                Manager.WriteLog("CALLING InitiateConnection(Ctrl)...");
                try
                {
                    Manager.WriteLog("DBType - " + Manager.DBType.ToString());
                    // Reading the Manager settings has its own try, so a failure there is logged
                    // and the method still goes on to build a default Access string and open a
                    // connection.
                    if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                    {
                        // Only the path is captured for Access. The Jet connection string itself
                        // is assembled further down, once _ConnString is known to be null.
                        _DBPath = Manager.DBPath.ToString();
                    }
                    else
                    {
                        Manager.WriteLog("DBServer - " + Manager.DBServer.ToString());
                        Manager.WriteLog("DBName - " + Manager.DBName.ToString());

                        sDBServer = Manager.DBServer.ToString();
                        sDBDatabase = Manager.DBName.ToString();
                        sDBUser = Manager.DBUser.ToString();
                        sDBPass = Manager.DBPass.ToString();

                        // This first assignment is always replaced by one of the two below.
                        // Connect Timeout=0 makes SqlClient wait without limit when opening, and
                        // MultipleActiveResultSets lets several readers share one connection.
                        _ConnString = "Data Source=" + sDBServer + ";Initial Catalog=" + sDBDatabase + ";Integrated Security=SSPI;MultipleActiveResultSets=true;Connect Timeout=0;";
                        // A null or empty user name selects Windows integrated security (SSPI).
                        // Otherwise SQL login credentials are embedded, for example User
                        // ID=u1;Password=p1; for user u1.
                        if (sDBUser == null || sDBUser == "")
                            _ConnString = "Data Source=" + sDBServer + ";Initial Catalog=" + sDBDatabase + ";Integrated Security=SSPI;MultipleActiveResultSets=true;Connect Timeout=0;";
                        else
                            _ConnString = "Data Source=" + sDBServer + ";Initial Catalog=" + sDBDatabase + ";User ID=" + sDBUser + ";Password=" + sDBPass + ";MultipleActiveResultSets=true;Connect Timeout=0;";
                    }
                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error in InitiateConnection() - " + excp.Message);
                }
                Manager.WriteLog("DBPath - " + Manager.DBPath.ToString());

                // For SQL Server the string is already set by the branch above, so this default
                // path only fills in an Access string that nobody has supplied yet.
                if (_ConnString == null)
                {
                    // Fallback Access database location, used when neither Manager nor a caller
                    // has supplied a path.
                    if (_DBPath == null) _DBPath = "C:\\Program Files\\Remote Backup\\backup.mdb";
                    // Jet 4.0 OLE DB provider string opening the .mdb at _DBPath as the Admin
                    // user. It is written only when intDBType is Access, which is its fixed value.
                    if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS) _ConnString = "Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Data Source=" + _DBPath;
                }
                // The regex masks each Password=value segment up to the next semicolon, ignoring
                // case, before logging. For example, Password=p1; is logged as Password=****;.
                Manager.WriteLog("InitiateConnection() _ConnString - " + Regex.Replace(_ConnString.ToString(), "Password=[^;]*", "Password=****", RegexOptions.IgnoreCase));

                // The long-lived connection follows Manager.DBType, so only one of oleDB and
                // sqlConn is refreshed per call.
                if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                {
                    // Closing the old connection before replacing the field keeps at most one
                    // long-lived connection of each type open per instance.
                    if (oleDB != null) oleDB.Close();
                    oleDB = new OleDbConnection(_ConnString);
                    oleDB.Open();
                    Manager.WriteLog("oleDB opened.");
                }
                else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                {
                    if (sqlConn != null) sqlConn.Close();
                    sqlConn = new SqlConnection(_ConnString);
                    sqlConn.Open();
                    Manager.WriteLog("sqlConn opened.");
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Error in InitiateConnection() - " + excp.Message);
            }
        }

        /// <summary>
        /// Returns a newly opened OleDbConnection from _ConnString. When no string is set yet, it
        /// first builds the default Jet string from _DBPath. The caller owns the returned
        /// connection and must dispose it. It always creates an OLE DB connection, whatever
        /// Manager.DBType says, so it only serves Access strings.
        /// </summary>
        OleDbConnection getConnection()
        {
            OleDbConnection conn;
            try
            {
                // Shares the default-path rule with InitiateConnection, and also stores the built
                // string in _ConnString for later calls.
                if (_ConnString == null)
                {
                    if (_DBPath == null) _DBPath = "C:\\Program Files\\Remote Backup\\backup.mdb";
                    _ConnString = "Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Data Source=" + _DBPath;
                }

                conn = new OleDbConnection(_ConnString);

                conn.Open();

                return conn;
            }
            catch (Exception exc)
            {
                Manager.WriteLog("Error in establishing connection to the database " + exc.Message);
                // Any failure to build or open the connection is logged and turned into a null
                // return, so callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// Exposes _DBPath. For Access, InitiateConnection replaces it with Manager.DBPath, so a
        /// value set here is kept only for getConnection or until InitiateConnection runs.
        /// </summary>
        public string DBPath
        {
            get { return _DBPath; }
            set { _DBPath = value; }
        }

        /// <summary>
        /// Setting a string before InitiateConnection keeps it for Access, because the Jet string
        /// is built only when _ConnString is null. For SQL Server, InitiateConnection rebuilds and
        /// overwrites it.
        /// </summary>
        public string ConnectionString
        {
            get { return _ConnString; }
            set { _ConnString = value; }
        }

        /// <summary>
        /// Adds an integer FileIndex column to Catalog when a one-row read shows it is missing,
        /// then writes '0' into every existing row. RestoreQuery's file-name masks slice OrigName
        /// at FileIndex + 2, so filled rows give them a number to work with. get_Data uses
        /// _ConnString as it stands and does not call InitiateConnection, so the connection string
        /// must already be set.
        /// </summary>
        public void add_FileIndex()
        {
            DataTable dt = new DataTable();
            string result = "";
            string strSQL;

            try
            {
                // Only the column list of the result matters, and Fill supplies it even when
                // Catalog has no rows.
                strSQL = "SELECT Top 1 * FROM [Catalog]";

                // A failure inside get_Data propagates here and is caught by the outer handler,
                // which skips the add and logs the error.
                dt = get_Data(strSQL);
                if (dt != null)
                {
                    result = CheckColumnExists(dt, "FileIndex");

                    // Once the column exists, later calls stop at this probe and neither add nor
                    // refill, so the method can be called at every start-up.
                    if (result == null) // column not found so create it
                    {
                        // The four-argument overload uses ADD without the COLUMN keyword and does
                        // not bracket the field name.
                        AddFieldsWithDefault("Catalog", "FileIndex", "Number", "Int");
                        try
                        { UpdateFieldsWithDefault("Catalog", "FileIndex", "0"); }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Excp(add_FileIndex) - " + excp.Message);
                        }
                        Manager.WriteLog("Column FileIndex added successfully to Catalog table.");
                    }
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(add_FileIndex) - " + excp.Message);
            }
        }

        /// <summary>
        /// Adds a text FileVersion column (nvarchar(50) on SQL Server) to Catalog when missing,
        /// then sets every existing row to the value given to UpdateFieldsWithDefault. It follows
        /// the same probe, add and fill sequence as add_FileIndex, with the same precondition that
        /// _ConnString is already set.
        /// </summary>
        public void add_FileVersion()
        {
            DataTable dt = new DataTable();
            string result = "";
            string strSQL;

            try
            {
                strSQL = "SELECT Top 1 * FROM [Catalog]";

                dt = get_Data(strSQL);
                if (dt != null)
                {
                    result = CheckColumnExists(dt, "FileVersion");

                    if (result == null) // column not found so create it
                    {
                        // A failure here is only logged inside AddFieldsWithDefault, so the fill
                        // below still runs and the success message is still written.
                        AddFieldsWithDefault("Catalog", "FileVersion", "Text", "nvarchar(50)");
                        try
                        { UpdateFieldsWithDefault("Catalog", "FileVersion", ""); }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Excp(add_FileVersion) - " + excp.Message);
                        }
                        Manager.WriteLog("Column FileVersion added successfully to Catalog table.");
                    }
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(add_FileVersion) - " + excp.Message);
            }
        }

        /// <summary>
        /// Adds a one-character ProcessStage text column when missing and fills existing rows from
        /// UpdateFieldsWithDefault. UpdateColumns can create the same column through the
        /// five-argument overload, and when it already has, this probe finds it and skips the add.
        /// </summary>
        public void add_ProcessStage()
        {
            DataTable dt = new DataTable();
            string result = "";
            string strSQL;

            try
            {
                strSQL = "SELECT Top 1 * FROM [Catalog]";

                dt = get_Data(strSQL);
                if (dt != null)
                {
                    result = CheckColumnExists(dt, "ProcessStage");

                    if (result == null) // column not found so create it
                    {
                        // On SQL Server the column is Varchar(1), so any later value must be a
                        // single character.
                        AddFieldsWithDefault("Catalog", "ProcessStage", "Text", "Varchar(1)");
                        try
                        { UpdateFieldsWithDefault("Catalog", "ProcessStage", ""); }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Excp(add_ProcessStage) - " + excp.Message);
                        }
                        Manager.WriteLog("Column ProcessStage added successfully to Catalog table.");
                    }
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(add_ProcessStage) - " + excp.Message);
            }
        }

        /// <summary>
        /// Adds a Delete flag column (Yes/No for Access, Bit for SQL Server) to Catalog when
        /// missing. The probe uses the bare name, because CheckColumnExists compares against
        /// DataColumn.ColumnName. UpdateFieldsWithDefault also gets the bare name, because it adds
        /// its own brackets.
        /// </summary>
        public void add_Delete()
        {
            DataTable dt = new DataTable();
            string result = "";
            string strSQL;

            try
            {
                strSQL = "SELECT Top 1 * FROM [Catalog]";

                dt = get_Data(strSQL);
                if (dt != null)
                {
                    result = CheckColumnExists(dt, "Delete");

                    if (result == null) // column not found so create it
                    {
                        // The name is passed already bracketed because this overload inserts
                        // FieldName raw and DELETE is a reserved word, so the statement reads
                        // ALTER TABLE [Catalog] ADD [Delete] Bit.
                        AddFieldsWithDefault("Catalog", "[Delete]", "Yes/No", "Bit");
                        try
                        { UpdateFieldsWithDefault("Catalog", "Delete", ""); }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Excp(add_Delete) - " + excp.Message);
                        }
                        Manager.WriteLog("Column Delete added successfully to Catalog table.");
                    }
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(add_Delete) - " + excp.Message);
            }
        }

        /// <summary>
        /// Adds a text BackupLocation column when missing and writes the same fixed value into
        /// every existing row. RestoreQuery reads single characters of this column by position (1
        /// Server, 2 Local, 3 Cloud, '1' meaning selected), so the stored text is a row of
        /// per-location flag characters. On Access, CreateLongPaths256 adds a column of the same
        /// name, and whichever runs second finds it already there.
        /// </summary>
        public void add_BackupLocation()
        {
            DataTable dt = new DataTable();
            string result = "";
            string strSQL;

            try
            {
                strSQL = "SELECT Top 1 * FROM [Catalog]";

                dt = get_Data(strSQL);
                if (dt != null)
                {
                    result = CheckColumnExists(dt, "BackupLocation");

                    if (result == null) // column not found so create it
                    {
                        // nvarchar(50) leaves room for up to fifty flag characters, well beyond
                        // the three positions the restore filters read.
                        AddFieldsWithDefault("Catalog", "BackupLocation", "Text", "nvarchar(50)");
                        try
                        { UpdateFieldsWithDefault("Catalog", "BackupLocation", "1000"); }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Excp(add_BackupLocation) - " + excp.Message);
                        }
                        Manager.WriteLog("Column BackupLocation added successfully to Catalog table.");
                    }
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(add_BackupLocation) - " + excp.Message);
            }
        }

        /// <summary>
        /// Adds a one-character PartialPurge text column to Catalog when missing and fills existing
        /// rows from UpdateFieldsWithDefault. On Access, CreateLongPaths256 adds the same column as
        /// TEXT(1).
        /// </summary>
        public void add_PartialPurge()
        {
            DataTable dt = new DataTable();
            string result = "";
            string strSQL;

            try
            {
                strSQL = "SELECT Top 1 * FROM [Catalog]";

                dt = get_Data(strSQL);
                if (dt != null)
                {
                    result = CheckColumnExists(dt, "PartialPurge");

                    if (result == null) // column not found so create it
                    {
                        AddFieldsWithDefault("Catalog", "PartialPurge", "Text", "nvarchar(1)");
                        try
                        { UpdateFieldsWithDefault("Catalog", "PartialPurge", ""); }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Excp(add_PartialPurge) - " + excp.Message);
                        }
                        Manager.WriteLog("Column PartialPurge added successfully to Catalog table.");
                    }
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(add_FileVersion) - " + excp.Message);
            }
        }

        /// <summary>
        /// Runs one non-query statement on a connection opened just for it and discards the
        /// affected-row count; set_Data does the same but returns the count. sQuery is executed
        /// exactly as given, so callers must build and escape it. Every error is logged and
        /// swallowed, so the caller cannot tell success from failure.
        /// </summary>
        public void Update_Data(string sQuery)
        {
            Manager.WriteLog("CALLING Update_Data()...");
            try
            {
                try
                {
                    // The full statement is logged before it runs, so every value embedded in it
                    // also appears in the log.
                    Manager.WriteLog("QUERY - " + sQuery);

                    if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                    {
                        try
                        {
                            // The connection comes from _ConnString, not from oleDB or sqlConn, so
                            // this works whether or not the long-lived connection is open.
                            using (OleDbConnection cmdConnection = new OleDbConnection(_ConnString))
                            {
                                OleDbCommand cmdCommand = new OleDbCommand(sQuery, cmdConnection);
                                cmdConnection.Open();
                                cmdCommand.ExecuteNonQuery();
                                cmdConnection.Close();
                                cmdCommand = null;
                            }
                        }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Error in Update_Data() - " + excp.Message);
                        }
                    }
                    else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                    {
                        try
                        {
                            using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                            {
                                SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                                cmdCommand.CommandTimeout = 0;
                                cmdConnection.Open();
                                cmdCommand.ExecuteNonQuery();
                                cmdConnection.Close();
                                cmdCommand = null;
                            }
                        }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Error in Update_Data() - " + excp.Message);
                        }
                    }
                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error in Update_Data() - " + excp.Message);
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Fills a DataSet from sQuery on a fresh connection and returns its first table. When the
        /// query fails, the error is logged and the DataSet has no table, so the Tables[0] access
        /// below throws IndexOutOfRangeException to the caller instead of returning a value. A
        /// successful query that returns no rows still yields a table with columns.
        /// </summary>
        public DataTable get_Data(string sQuery)
        {
            Manager.WriteLog("CALLING get_Data()...");
            DataSet myDataSet = new DataSet();
            DataTable myDataTable = new DataTable();
            try
            {

                try
                {
                    Manager.WriteLog("QUERY - " + sQuery);

                    if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                    {
                        try
                        {
                            using (OleDbConnection cmdConnection = new OleDbConnection(_ConnString))
                            {
                                OleDbCommand cmdCommand = new OleDbCommand(sQuery, cmdConnection);
                                cmdConnection.Open();
                                OleDbDataAdapter objDataAdapter = new OleDbDataAdapter();
                                objDataAdapter.SelectCommand = cmdCommand;
                                // Fill opens the connection itself when needed, but it is already
                                // open here, and Fill leaves a connection in the state it found
                                // it.
                                objDataAdapter.Fill(myDataSet);
                                cmdConnection.Close();
                                objDataAdapter = null;
                                cmdCommand = null;
                            }
                        }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Error in get_Data() - " + excp.Message);
                        }
                    }
                    else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                    {
                        try
                        {
                            using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                            {
                                SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                                cmdCommand.CommandTimeout = 0;
                                cmdConnection.Open();
                                SqlDataAdapter objSQLDataAdapter = new SqlDataAdapter();
                                objSQLDataAdapter.SelectCommand = cmdCommand;
                                objSQLDataAdapter.Fill(myDataSet);
                                cmdConnection.Close();
                                objSQLDataAdapter = null;
                                cmdCommand = null;
                            }
                        }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Error in get_Data() - " + excp.Message);
                        }
                    }
                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error in get_Data() - " + excp.Message);
                }
            }
            finally
            {
            }

            // Only the first result set is returned. A batch of several SELECTs loses every table
            // after the first.
            return myDataSet.Tables[0];
        }

        /// <summary>
        /// Runs sQuery as a non-query and returns the count from ExecuteNonQuery, mapping -1 to 1.
        /// The providers report -1 for statements such as DDL that report no affected rows. So 0
        /// means either no row changed or the call failed, and a positive value means the statement
        /// ran. Example: an UPDATE touching 3 rows returns 3, and a CREATE TABLE returns 1.
        /// </summary>
        private int set_Data(string sQuery)
        {
            Manager.WriteLog("CALLING set_Data()...");
            int iRetval = 0;

            try
            {
                try
                {
                    Manager.WriteLog("QUERY - " + sQuery);

                    if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                    {
                        try
                        {
                            using (OleDbConnection cmdConnection = new OleDbConnection(_ConnString))
                            {
                                OleDbCommand cmdCommand = new OleDbCommand(sQuery, cmdConnection);
                                cmdConnection.Open();
                                iRetval = cmdCommand.ExecuteNonQuery();
                                cmdConnection.Close();
                                cmdCommand = null;
                            }
                        }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Error in set_Data() - " + excp.Message);
                        }
                    }
                    else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                    {
                        try
                        {
                            using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                            {
                                SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                                cmdCommand.CommandTimeout = 0;
                                cmdConnection.Open();
                                iRetval = cmdCommand.ExecuteNonQuery();
                                cmdConnection.Close();
                                cmdCommand = null;
                            }
                        }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Error in set_Data() - " + excp.Message);
                        }
                    }
                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error in set_Data() - " + excp.Message);
                }
            }
            finally
            {
            }

            // After this mapping, the result is never negative.
            if (iRetval == -1) iRetval = 1;

            return iRetval;
        }

        /// <summary>
        /// Adds one column with the shorter ALTER TABLE [T] ADD F type form. The table is
        /// bracketed, but FieldName is inserted raw, so a reserved or spaced name must arrive
        /// bracketed, as add_Delete does. Unlike the five-argument overload, it does not call
        /// InitiateConnection, and it returns the ExecuteNonQuery count, which stays 0 when the
        /// inner call fails.
        /// </summary>
        private int AddFieldsWithDefault(string TableName, string FieldName, string MDBType, string SQLType)
        {
            int iRetval = 0;
            string strSQL = "";
            string strSQLMDB = "";

            OleDbConnection objConn;
            OleDbCommand objCommand;

            try
            {
                // Example: ("Catalog", "FileIndex", "Number", "Int") sets strSQL to ALTER TABLE
                // [Catalog] ADD FileIndex Int and strSQLMDB to ALTER TABLE [Catalog] ADD FileIndex
                // Number.
                strSQL = "ALTER TABLE [" + TableName + "] ADD " + FieldName + " " + SQLType;
                strSQLMDB = "ALTER TABLE [" + TableName + "] ADD " + FieldName + " " + MDBType;

                if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                {
                    try
                    {
                        using (objConn = new OleDbConnection(_ConnString))
                        {
                            objCommand = new OleDbCommand(strSQL, objConn);
                            objConn.Open();
                            iRetval = objCommand.ExecuteNonQuery();
                            objConn.Close();

                            objCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Excp(AddFieldsWithDefault) - " + excp.Message);
                    }
                }
                else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                {
                    try
                    {
                        using (SqlConnection objSQLConn = new SqlConnection(_ConnString))
                        {
                            SqlCommand objSQLCommand = new SqlCommand(strSQL, objSQLConn);
                            objSQLCommand.CommandTimeout = 0;
                            objSQLConn.Open();
                            iRetval = objSQLCommand.ExecuteNonQuery();
                            objSQLConn.Close();

                            objSQLCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Excp(AddFieldsWithDefault) - " + excp.Message);
                    }
                }
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Excp(AddFieldsWithDefault) - " + excp.Message);
                if (excp.Message == "")
                {
                    iRetval = 0;
                }
                else
                {
                    iRetval = 1;
                }
            }

            return iRetval;
        }

        /// <summary>
        /// Writes Value into FieldName on every row of TableName, since there is no WHERE clause.
        /// The value is always sent as a quoted text literal. Returns the affected-row count, or 0
        /// on failure. Example: ("Catalog", "FileIndex", "0") runs UPDATE [Catalog] SET [FileIndex]
        /// = '0', leaving the engine to convert the text for a numeric column. Value is not
        /// quote-escaped, so it must not contain an apostrophe.
        /// </summary>
        private int UpdateFieldsWithDefault(string TableName, string FieldName, string Value)
        {
            int iRetval = 0;
            string strSQL = "";

            OleDbConnection objConn;
            OleDbCommand objCommand;

            try
            {
                // Bracketing TableName and FieldName here is why callers pass bare names such as
                // Delete to this method.
                strSQL = "UPDATE [" + TableName + "] SET [" + FieldName + "] = '" + Value + "'";

                if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                {
                    try
                    {
                        using (objConn = new OleDbConnection(_ConnString))
                        {
                            objCommand = new OleDbCommand(strSQL, objConn);
                            objConn.Open();
                            iRetval = objCommand.ExecuteNonQuery();
                            objConn.Close();

                            objCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Excp(UpdateFieldsWithDefault) - " + excp.Message);
                    }
                    finally
                    {
                    }
                }
                else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                {
                    try
                    {
                        using (SqlConnection objSQLConn = new SqlConnection(_ConnString))
                        {
                            SqlCommand objSQLCommand = new SqlCommand(strSQL, objSQLConn);
                            objSQLCommand.CommandTimeout = 0;
                            objSQLConn.Open();
                            iRetval = objSQLCommand.ExecuteNonQuery();
                            objSQLConn.Close();

                            objSQLCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Excp(UpdateFieldsWithDefault) - " + excp.Message);
                    }
                    finally
                    { 
                    }
                }
            }
            catch (Exception excp)
            {
            }

            return iRetval;
        }

        /// <summary>
        /// On Access, creates the LongPaths256 table, adds LPathID and then PartialPurge and
        /// BackupLocation to Catalog, and adds BackupLocation and Purge to Schedule. Each statement
        /// has its own try with an empty catch, so a step that fails, for example because the table
        /// or column already exists, does not stop the later ones. The method can therefore run
        /// again on a database that is already up to date. Only the statement texts are logged.
        /// </summary>
        public void CreateLongPaths256()
        {
            string sQuery = "";
            Manager.WriteLog("calling CreateLongPaths256()...");

            OleDbConnection objConn;
            OleDbCommand objCommand;

            try
            {

                // InitiateConnection runs only when no connection string is set yet, and it also
                // opens the long-lived connection as a side effect.
                if (string.IsNullOrEmpty(_ConnString)) InitiateConnection();

                if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                {
                    // LongPaths256 holds full source and destination paths, each split into folder
                    // and file, in MEMO (Access long-text) columns so long paths are not cut at
                    // 255 characters. Catalog rows point at it through LPathID, and the
                    // FullCatalog query joins on that to rebuild OrigName.
                    try
                    {
                        // create table
                        sQuery = "CREATE TABLE [LongPaths256]([LPathID] AUTOINCREMENT NOT NULL PRIMARY KEY ,[SourceFolder] MEMO NOT NULL ,[SourceFile] MEMO NOT NULL ,[DestFolder] MEMO NOT NULL ,[DestFile] MEMO NOT NULL)";
                        Manager.WriteLog("QUERY(1) - " + sQuery);
                        using (objConn = new OleDbConnection(_ConnString))
                        {
                            objCommand = new OleDbCommand(sQuery, objConn);
                            objConn.Open();
                            objCommand.ExecuteNonQuery();
                            objConn.Close();
                            objCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    // LONG is the Access 32-bit integer type, matching the AUTOINCREMENT key of
                    // LongPaths256 that this column refers to.
                    try
                    {
                        // add LPathID column to Catalog
                        sQuery = "ALTER TABLE [Catalog] ADD COLUMN [LPathID] LONG";
                        Manager.WriteLog("QUERY(2) - " + sQuery);
                        using (objConn = new OleDbConnection(_ConnString))
                        {
                            objCommand = new OleDbCommand(sQuery, objConn);
                            objConn.Open();
                            objCommand.ExecuteNonQuery();
                            objConn.Close();
                            objCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    // Schedule gets its own BackupLocation text column, sized like the one later
                    // added to Catalog in this method.
                    try
                    {
                        // add BackupLocation column to Schedule
                        sQuery = "ALTER TABLE [Schedule] ADD COLUMN [BackupLocation] TEXT(255)";
                        Manager.WriteLog("QUERY(3) - " + sQuery);
                        using (objConn = new OleDbConnection(_ConnString))
                        {
                            objCommand = new OleDbCommand(sQuery, objConn);
                            objConn.Open();
                            objCommand.ExecuteNonQuery();
                            objConn.Close();
                            objCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    try
                    {
                        // add Purge column to Schedule
                        sQuery = "ALTER TABLE [Schedule] ADD COLUMN [Purge] TEXT(100)";
                        Manager.WriteLog("QUERY(4) - " + sQuery);
                        using (objConn = new OleDbConnection(_ConnString))
                        {
                            objCommand = new OleDbCommand(sQuery, objConn);
                            objConn.Open();
                            objCommand.ExecuteNonQuery();
                            objConn.Close();
                            objCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    try
                    {
                        // add PartialPurge column to Catalog
                        sQuery = "ALTER TABLE [Catalog] ADD COLUMN [PartialPurge] TEXT(1)";
                        Manager.WriteLog("QUERY(5) - " + sQuery);
                        using (objConn = new OleDbConnection(_ConnString))
                        {
                            objCommand = new OleDbCommand(sQuery, objConn);
                            objConn.Open();
                            objCommand.ExecuteNonQuery();
                            objConn.Close();
                            objCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    try
                    {
                        // add BackupLocation column to Catalog
                        sQuery = "ALTER TABLE [Catalog] ADD COLUMN [BackupLocation] TEXT(255)";
                        Manager.WriteLog("QUERY(6) - " + sQuery);
                        using (objConn = new OleDbConnection(_ConnString))
                        {
                            objCommand = new OleDbCommand(sQuery, objConn);
                            objConn.Open();
                            objCommand.ExecuteNonQuery();
                            objConn.Close();
                            objCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }
                }
                else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                {
                    try
                    {
                        // create table
                        sQuery = "CREATE TABLE [LongPaths256]([LPathID] AUTOINCREMENT NOT NULL PRIMARY KEY ,[SourceFolder] MEMO NOT NULL ,[SourceFile] MEMO NOT NULL ,[DestFolder] MEMO NOT NULL ,[DestFile] MEMO NOT NULL)";
                        Manager.WriteLog("QUERY(1) - " + sQuery);
                        using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                        {
                            SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                            cmdCommand.CommandTimeout = 0;
                            cmdConnection.Open();
                            cmdConnection.Close();
                            cmdCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    try
                    {
                        // add LPathID column to Catalog
                        sQuery = "ALTER TABLE [Catalog] ADD COLUMN [LPathID] LONG";
                        Manager.WriteLog("QUERY(2) - " + sQuery);
                        using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                        {
                            SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                            cmdCommand.CommandTimeout = 0;
                            cmdConnection.Open();
                            cmdConnection.Close();
                            cmdCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    try
                    {
                        // add BackupLocation column to Schedule
                        sQuery = "ALTER TABLE [Schedule] ADD COLUMN [BackupLocation] TEXT(255)";
                        Manager.WriteLog("QUERY(3) - " + sQuery);
                        using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                        {
                            SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                            cmdCommand.CommandTimeout = 0;
                            cmdConnection.Open();
                            cmdConnection.Close();
                            cmdCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    try
                    {
                        // add Purge column to Schedule
                        sQuery = "ALTER TABLE [Schedule] ADD COLUMN [Purge] TEXT(100)";
                        Manager.WriteLog("QUERY(4) - " + sQuery);
                        using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                        {
                            SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                            cmdCommand.CommandTimeout = 0;
                            cmdConnection.Open();
                            cmdConnection.Close();
                            cmdCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    try
                    {
                        // add PartialPurge column to Catalog
                        sQuery = "ALTER TABLE [Catalog] ADD COLUMN [PartialPurge] TEXT(1)";
                        Manager.WriteLog("QUERY(5) - " + sQuery);
                        using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                        {
                            SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                            cmdCommand.CommandTimeout = 0;
                            cmdConnection.Open();
                            cmdConnection.Close();
                            cmdCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }

                    try
                    {
                        // add BackupLocation column to Catalog
                        sQuery = "ALTER TABLE [Catalog] ADD COLUMN [BackupLocation] TEXT(255)";
                        Manager.WriteLog("QUERY(6) - " + sQuery);
                        using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                        {
                            SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                            cmdCommand.CommandTimeout = 0;
                            cmdConnection.Open();
                            cmdConnection.Close();
                            cmdCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }
                }

            }
            catch (Exception excp)
            {
            }
        }

        /// <summary>
        /// Drops the named view or saved query with DROP VIEW on a fresh connection. Every error is
        /// swallowed silently and not even logged. Callers therefore drop unconditionally before
        /// recreating, and dropping an object that does not exist is not an error. The name is
        /// concatenated raw and must be a plain identifier.
        /// </summary>
        private void DeleteQuery(string sQuery)
        {

            try
            {
                Manager.WriteLog("CALLING DeleteQuery()...");
                // Example: "FullCatalog" becomes DROP VIEW FullCatalog, which is logged on the
                // next line and then run.
                sQuery = "DROP VIEW " + sQuery;
                Manager.WriteLog("QUERY - " + sQuery);

                if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)
                {
                    try
                    {
                        using (OleDbConnection cmdConnection = new OleDbConnection(_ConnString))
                        {
                            OleDbCommand cmdCommand = new OleDbCommand(sQuery, cmdConnection);
                            cmdConnection.Open();
                            cmdCommand.ExecuteNonQuery();
                            cmdConnection.Close();
                            cmdCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }
                }
                else if (Manager.DBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                {
                    SqlCommand myCommand = new SqlCommand();

                    try
                    {
                        using (SqlConnection cmdConnection = new SqlConnection(_ConnString))
                        {
                            SqlCommand cmdCommand = new SqlCommand(sQuery, cmdConnection);
                            cmdCommand.CommandTimeout = 0;
                            cmdConnection.Open();
                            cmdCommand.ExecuteNonQuery();
                            cmdConnection.Close();
                            cmdCommand = null;
                        }
                    }
                    catch (Exception excp)
                    {
                    }
                }
            }
            catch (Exception excp)
            {
            }
        }

        /// <summary>
        /// Access form of the restore selection. It works on oleDB, the connection opened by
        /// InitiateConnection. It rebuilds saved queries in order: FullCatalog, FullCatalogBySet,
        /// qryGetLatestBySet and qryGetLatest, then FullCatalogLatest for all sets, or a
        /// set-filtered FullCatalogBySet plus FullCatalogLatestBySet for one set. It applies mask,
        /// set, status, date and location filters, marks and counts rows for a restore-all run, and
        /// returns a reader over the chosen query, or null on failure. The caller must close the
        /// reader before oleDB is reused or reopened.
        /// </summary>
        public OleDbDataReader RestoreQuery(long lngSetID, bool bLatestOnly, string sMask, DateTime dtFrom, DateTime dtTo, bool bAllSets, bool bAllDate, string sDateSearch, string sBackupLocation)
        {
            Manager.WriteLog("CALLING RestoreQuery()...");

            int iDX;
            string sSQL = null;
            string sSQLExt = null;
            string sSQLSet = null;
            string sViewName = null;
            string sSQLFilter = null;
            string sSQLOrMasks = null;
            string sSQLNewMask = null;
            string sNewSQL = null;

            OleDbCommand myCommand = new OleDbCommand();
            OleDbDataReader myReader = null;
            string dtSQL = null;
            String dtWhr = " WHERE";
            String sMaskItem = null;
            string[] sMaskNames;

            // en-US formatting writes dates as M/d/yyyy h:mm:ss tt, so the #-delimited Access
            // literals below are month-first on any machine culture.
            System.Globalization.CultureInfo cultureProvider = new System.Globalization.CultureInfo("en-US");


            // Later batches of a restore-all run skip every DROP and CREATE and reuse the saved
            // queries left by the Batch 1 call. Batch 1 must therefore run first in a restore-all
            // sequence, with the same filters.
            if (Manager.IsRestoreAll && Manager.SelectedBatch != "Batch 1")
            {
            }
            else
            {
                // myCommand is bound to oleDB, and every CREATE PROC and the final SELECT run on
                // it. Each step opens it first if it is not already open.
                myCommand.Connection = oleDB;

                try
                {
                    // Dropping first lets the CREATE PROC below succeed. DeleteQuery ignores the
                    // error when FullCatalog does not exist yet.
                    DeleteQuery("FullCatalog");
                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error - " + excp.Message);
                }

                try
                {
                    //** -------------------- FullCatalog BEGIN -------------------- **//
                    sSQL = "SELECT [Catalog].ID, [Catalog].DateStamp, [Catalog].SetNameID, [Catalog].Extension, [Catalog].[File], [Catalog].[Restore], [Catalog].[Delete], [Catalog].Status, [Catalog].Attributes, [Catalog].Filename, [Catalog].StoreMethod, [Catalog].StoreName, [Catalog].LongPathID, [Catalog].OrigSize, [Catalog].PrepSize, [Catalog].TrfResult, [Catalog].PrepResult, [Catalog].Patch, [Catalog].FullPFolder, IIf(IsNull(LongPaths256.[SourceFolder]+''+LongPaths256.[SourceFile]),[Filename],LongPaths256.[SourceFolder]+''+LongPaths256.[SourceFile]) AS OrigName, SetNames.Name AS SetName, [Catalog].SubFolder, [Catalog].EncryptMethod, [Catalog].Plugin, [Catalog].ModifiedDate, [Catalog].PatchName, [Catalog].DependentFolder, [Catalog].BackupLocation, [Catalog].LPathID, [Catalog].FileIndex, LongPaths256.[SourceFolder] AS [SourceFolder], LongPaths256.[SourceFile] AS [SourceFile] FROM SetNames INNER JOIN (LongPaths256 RIGHT JOIN [Catalog] ON LongPaths256.LPathID = [Catalog].LPathID) ON SetNames.ID = [Catalog].SetNameID";
                    // CREATE PROC stores FullCatalog as a saved query that later statements read
                    // like a table. OrigName is LongPaths256's SourceFolder joined to SourceFile
                    // when the right join found a row, otherwise Catalog.Filename. In Access, +
                    // with a Null operand yields Null, so IsNull catches the unmatched case.
                    myCommand.CommandText = "CREATE PROC FullCatalog AS " + sSQL;

                    Manager.WriteLog("QUERY 0 - " + myCommand.CommandText);
                    if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                    myCommand.ExecuteNonQuery();
                    //** -------------------- FullCatalog END -------------------- **//
                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error - " + excp.Message);
                }
            }

            // A mask of "-1" skips every filter and query rebuild below. It returns the rows
            // already marked Restore = -1 (the Access True value) with Status 2, which is the set
            // that the restore-all marking pass writes.
            if (sMask == "-1")
            {
                try
                {
                    //** -------------------- Latest Selected Files START -------------------- **//
                    myCommand.Connection = oleDB;

                    // FullCatalog was rebuilt just above unless this is a later restore-all batch,
                    // in which case the Batch 1 definition is read.
                    myCommand.CommandText = "SELECT * FROM FullCatalog WHERE Restore=-1 AND [Status] = 2";
                    Manager.WriteLog("QUERY 1 - " + myCommand.CommandText);
                    if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                    myReader = myCommand.ExecuteReader();
                    //** -------------------- Latest Selected Files END -------------------- **//
                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error - " + excp.Message);
                }
            }
            else
            {
                myCommand.Connection = oleDB;

                if (Manager.IsRestoreAll && Manager.SelectedBatch != "Batch 1")
                {
                }
                else
                {
                    try
                    {
                        // Both aggregate queries are dropped before FullCatalogBySet is rebuilt,
                        // because they read it, and FullCatalog, by name.
                        DeleteQuery("qryGetLatestBySet");
                        DeleteQuery("qryGetLatest");
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Error - " + excp.Message);
                    }
                }

                try
                {
                    // sViewName tracks which saved query the final SELECT reads from. It is
                    // reassigned below depending on bLatestOnly and lngSetID.
                    sViewName = "FullCatalogBySet";
                    /******************** ALL sets option */
                    /******************** 2nd querry for latest files in the db */

                    if (Manager.IsRestoreAll && Manager.SelectedBatch != "Batch 1")
                    {
                    }
                    else
                    {
                        DeleteQuery(sViewName);

                        try
                        {
                            //** -------------------- FullCatalogBySet START -------------------- **//
                            sSQL = "SELECT FullCatalog.ID, FullCatalog.DateStamp, FullCatalog.SetNameID, FullCatalog.Extension, FullCatalog.[File], FullCatalog.[Restore], FullCatalog.Status, FullCatalog.Attributes, FullCatalog.Filename, FullCatalog.StoreMethod, FullCatalog.StoreName, FullCatalog.LPathID, FullCatalog.OrigSize, FullCatalog.PrepSize, FullCatalog.TrfResult, FullCatalog.PrepResult, FullCatalog.Patch, FullCatalog.FullPFolder, FullCatalog.OrigName, SetNames.Name AS SetName, FullCatalog.SubFolder, FullCatalog.EncryptMethod, FullCatalog.Plugin, FullCatalog.ModifiedDate, FullCatalog.PatchName, FullCatalog.DependentFolder, FullCatalog.BackupLocation , FullCatalog.[Delete], FullCatalog.FileIndex, FullCatalog.[SourceFolder] AS [SourceFolder], FullCatalog.[SourceFile] AS [SourceFile] ";
                            sSQL += "FROM SetNames INNER JOIN FullCatalog ON SetNames.ID = FullCatalog.SetNameID ";
                            // This first FullCatalogBySet has no WHERE clause. The set-selected
                            // branch below drops it and redefines it with a set filter.
                            myCommand.CommandText = "CREATE PROC FullCatalogBySet AS " + sSQL;
                            Manager.WriteLog("QUERY 2 - " + myCommand.CommandText);
                            if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                            myCommand.ExecuteNonQuery();
                            //** -------------------- FullCatalogBySet END -------------------- **//
                        }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Error - " + excp.Message);
                        }

                        try
                        {
                            //** -------------------- qryGetLatestBySet START -------------------- **//
                            myCommand.CommandText = "CREATE PROC qryGetLatestBySet AS SELECT FullCatalogBySet.OrigName AS OrigName, Max(FullCatalogBySet.DateStamp) AS DateStamp, Max(FullCatalogBySet.ID) AS ID From FullCatalogBySet GROUP BY FullCatalogBySet.OrigName;";
                            Manager.WriteLog("QUERY 3 - " + myCommand.CommandText);
                            if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                            myCommand.ExecuteNonQuery();
                            //** -------------------- qryGetLatestBySet END -------------------- **//

                        }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Error - " + excp.Message);
                        }
                    }

                    /******************** ALL Files and ALL sets option */

                    /******************* qryGetLatest - Start */
                    sSQL = "CREATE PROC qryGetLatest AS SELECT FullCatalog.OrigName AS OrigName, Max(FullCatalog.DateStamp) AS DateStamp, Max(FullCatalog.ID) AS ID FROM FullCatalog ";

                    // The date bounds go into qryGetLatest's WHERE. dtWhr holds " WHERE" until the
                    // first condition is written and " AND" afterwards, so the conditions chain in
                    // any combination of date search and location.
                    if (!bAllDate)
                    {
                        // Before Date keeps rows stamped at or before dtFrom and writes no lower
                        // bound.
                        if (sDateSearch == "Before Date")
                        {
                            // intDBType is always DB_ACCESS, so the #-delimited Access form is the
                            // one written here and in the date branches below.
                            if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                            {
                                sSQL = sSQL + dtWhr + " FullCatalog.DateStamp <= #" + dtFrom.ToString(cultureProvider) + "# ";
                            }
                            else if (intDBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                            {
                                sSQL = sSQL + dtWhr + " FullCatalog.DateStamp <= '" + dtFrom.ToString(cultureProvider) + "' ";
                            }
                            dtWhr = " AND";
                        }
                        else
                        {
                            // DateTime.ToString never returns null, so this lower bound is added
                            // for every search type except Before Date, including types with no
                            // upper bound.
                            if (dtFrom.ToString() != null)
                            {
                                if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                                {
                                    sSQL = sSQL + dtWhr + " FullCatalog.DateStamp >= #" + dtFrom.ToString(cultureProvider) + "# ";
                                }
                                else if (intDBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                                {
                                    sSQL = sSQL + dtWhr + " FullCatalog.DateStamp >= '" + dtFrom.ToString(cultureProvider) + "' ";
                                }
                                dtWhr = " AND";
                            }
                            // Between Dates adds dtTo as the upper bound, giving dtFrom <=
                            // DateStamp <= dtTo with both ends inclusive.
                            if (sDateSearch == "Between Dates")
                            {
                                if (dtTo.ToString() != null)
                                {
                                    if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                                    {
                                        sSQL = sSQL + dtWhr + " FullCatalog.DateStamp <= #" + dtTo.ToString(cultureProvider) + "# ";
                                    }
                                    else if (intDBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                                    {
                                        sSQL = sSQL + dtWhr + " FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                    }
                                }
                            }
                            else if (sDateSearch == "On Date")
                            {
                                // On Date uses a one-day window from dtFrom. dtFrom at midnight
                                // gives dtFrom <= DateStamp <= the next midnight, so a row stamped
                                // exactly at the next midnight is included too.
                                dtTo = dtFrom.AddDays(1);
                                if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                                {
                                    sSQL = sSQL + dtWhr + " FullCatalog.DateStamp <= #" + dtTo.ToString(cultureProvider) + "# ";
                                }
                                else if (intDBType == (int)Manager.DB_TYPE.DB_SQLSERVER)
                                {
                                    sSQL = sSQL + dtWhr + " FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                }
                                dtWhr = " AND";
                            }
                        }
                    }

                    // BackupLocation is read as a row of per-location flag characters:
                    // Mid(...,1,1) is Server, 2 is Local and 3 is Cloud, and '1' selects the row.
                    // Example: a value whose second character is '1' passes the Local filter.
                    // Other sBackupLocation values add no condition, but dtWhr still switches to
                    // AND.
                    if (sBackupLocation != null)
                    {
                        if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                        {
                            if (sBackupLocation == "Local")
                            {
                                // Mid is 1-based, so position 2 is the second character of the
                                // stored flags.
                                sSQL = sSQL + dtWhr + " Mid(FullCatalog.BackupLocation,2,1)='1' ";
                            }
                            else if (sBackupLocation == "Cloud")
                            {
                                sSQL = sSQL + dtWhr + " Mid(FullCatalog.BackupLocation,3,1)='1' ";
                            }
                            else if (sBackupLocation == "Server")
                            {
                                sSQL = sSQL + dtWhr + " Mid(FullCatalog.BackupLocation,1,1)='1' ";
                            }
                        }
                        dtWhr = " AND";
                    }

                    // Grouping by OrigName gives one row per original path. Its ID is the largest
                    // ID among that path's versions inside the date and location window.
                    sSQL = sSQL + " GROUP BY FullCatalog.OrigName";

                    // qryGetLatest is redefined only for non-batch calls and restore-all Batch 1.
                    // Later batches keep the Batch 1 definition even if the date arguments differ.
                    if (Manager.IsRestoreAll && Manager.SelectedBatch != "Batch 1")
                    {
                    }
                    else
                    {
                        try
                        {
                            myCommand.CommandText = sSQL;
                            Manager.WriteLog("QUERY 4 - " + myCommand.CommandText);
                            if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                            myCommand.ExecuteNonQuery();
                            //** -------------------- qryGetLatest END -------------------- **//

                        }
                        catch (Exception excp)
                        {
                            Manager.WriteLog("Error - " + excp.Message);
                        }
                    }

                    /******************* qryGetLatest - End */

                    /******************** ALL Files ONLY option */
                    if (bLatestOnly)
                    {
                        // All Sets
                        if (lngSetID == 0)
                        {
                            /******************** 2nd querry for latest files in the db */
                            sViewName = "FullCatalogLatest";
                            // Later restore-all batches keep the previous FullCatalogLatest, so
                            // the CREATE further down is also skipped for them.
                            if (Manager.IsRestoreAll && Manager.SelectedBatch != "Batch 1")
                            {
                            }
                            else
                            {
                                DeleteQuery(sViewName);
                            }

                            // Joining FullCatalog to qryGetLatest on ID leaves one catalog row per
                            // OrigName: the highest-ID version inside the window, kept only when
                            // its Status is 2. First() just carries that single row's columns
                            // through the GROUP BY.
                            if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                            {
                                sSQL = "SELECT FullCatalog.OrigName AS OrigName, Max(FullCatalog.DateStamp) AS DateStamp, ";
                                sSQL += "First(FullCatalog.ID) AS ID, First(FullCatalog.SetNameID) AS SetNameID, First(FullCatalog.Extension) AS Extension, ";
                                sSQL += "First(FullCatalog.File) AS File, First(FullCatalog.Restore) AS Restore, First(FullCatalog.OrigSize) AS OrigSize, First(FullCatalog.Status) AS Status, ";
                                sSQL += "First(FullCatalog.PrepSize) AS PrepSize, First(FullCatalog.Attributes) AS Attributes, First(FullCatalog.Filename) AS Filename, ";
                                sSQL += "First(FullCatalog.StoreMethod) AS StoreMethod, First(FullCatalog.StoreName) AS StoreName, ";
                                sSQL += "First(FullCatalog.LPathID) AS LPathID, First(FullCatalog.SetName) AS SetName, First(FullCatalog.SubFolder) AS SubFolder, First(FullCatalog.FullPFolder) AS FullPFolder, ";
                                sSQL += "First(FullCatalog.Plugin) AS Plugin, First(FullCatalog.PatchName) AS PatchName, First(FullCatalog.DependentFolder) as DependentFolder, First(FullCatalog.Patch) AS Patch, First(FullCatalog.EncryptMethod) AS EncryptMethod ";
                                sSQL += ", First(FullCatalog.[Delete]) AS [Delete], First(FullCatalog.[FileIndex]) AS [FileIndex], ";
                                sSQL += "First(FullCatalog.[SourceFolder]) AS [SourceFolder], First(FullCatalog.[SourceFile]) AS [SourceFile] ";
                                sSQL += "FROM FullCatalog INNER JOIN qryGetLatest ON ";
                                sSQL += "qryGetLatest.ID = FullCatalog.ID WHERE FullCatalog.Status = 2 ";
                            }

                            // These repeat the qryGetLatest date and location filters against the
                            // selected row's own DateStamp and BackupLocation. Each one starts
                            // with AND because the Status condition already opened the WHERE.
                            if (!bAllDate)
                            {
                                if (sDateSearch == "Before Date")
                                {
                                    sSQL = sSQL + "AND FullCatalog.DateStamp <= #" + dtFrom.ToString(cultureProvider) + "# ";
                                }
                                else
                                {
                                    if (dtFrom.ToString() != null)
                                    {
                                        sSQL = sSQL + "AND FullCatalog.DateStamp >= #" + dtFrom.ToString(cultureProvider) + "# ";
                                    }
                                    if (sDateSearch == "Between Dates")
                                    {
                                        if (dtTo.ToString() != null)
                                        {
                                            sSQL = sSQL + "AND FullCatalog.DateStamp <= #" + dtTo.ToString(cultureProvider) + "# ";
                                        }
                                    }
                                    else if (sDateSearch == "On Date")
                                    {
                                        dtTo = dtFrom.AddDays(1);
                                        sSQL = sSQL + "AND FullCatalog.DateStamp <= #" + dtTo.ToString(cultureProvider) + "# ";
                                    }
                                }

                                // BackupLocation - Start
                                if (sBackupLocation != null)
                                {
                                    if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                                    {
                                        if (sBackupLocation == "Local")
                                        {
                                            sSQL += "AND Mid(FullCatalog.BackupLocation,2,1)='1' ";
                                        }
                                        else if (sBackupLocation == "Cloud")
                                        {
                                            sSQL += "AND Mid(FullCatalog.BackupLocation,3,1)='1' ";
                                        }
                                        else if (sBackupLocation == "Server")
                                        {
                                            sSQL += "AND Mid(FullCatalog.BackupLocation,1,1)='1' ";
                                        }
                                    }
                                }
                                // BackupLocation - End
                            }
                            else
                            {
                                // BackupLocation - Start
                                if (sBackupLocation != null)
                                {
                                    if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                                    {
                                        if (sBackupLocation == "Local")
                                        {
                                            sSQL += "AND Mid(FullCatalog.BackupLocation,2,1)='1' ";
                                        }
                                        else if (sBackupLocation == "Cloud")
                                        {
                                            sSQL += "AND Mid(FullCatalog.BackupLocation,3,1)='1' ";
                                        }
                                        else if (sBackupLocation == "Server")
                                        {
                                            sSQL += "AND Mid(FullCatalog.BackupLocation,1,1)='1' ";
                                        }
                                    }
                                }
                                // BackupLocation - End
                            }
                            // Newest ID first within the saved query. The final SELECT sets its
                            // own ORDER BY.
                            sSQL += "GROUP BY FullCatalog.OrigName ORDER BY First(FullCatalog.ID) DESC, First(FullCatalog.DateStamp) DESC;";


                            if (Manager.IsRestoreAll && Manager.SelectedBatch != "Batch 1")
                            {
                            }
                            else
                            {
                                // The final SELECT later reads this saved query through the name
                                // held in sViewName.
                                myCommand.CommandText = "CREATE PROC " + sViewName + " AS " + sSQL;
                                Manager.WriteLog("QUERY 5 - " + myCommand.CommandText);
                                if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                                try
                                {
                                    myCommand.ExecuteNonQuery();
                                    //** -------------------- FullCatalogLatest END -------------------- **//

                                }
                                catch (Exception excp)
                                {
                                    Manager.WriteLog("Error - " + excp.Message);
                                }
                            }

                        }
                        else 	// Sets Selected

                        {
                            /******************** 1st querry for latest files in the db */
                            sViewName = "FullCatalogBySet";
                            if (Manager.IsRestoreAll && Manager.SelectedBatch != "Batch 1")
                            {
                            }
                            else
                            {
                                DeleteQuery(sViewName);
                            }

                            //** -------------------- FullCatalogBySet START -------------------- **//
                            sSQL = "SELECT FullCatalog.ID, FullCatalog.DateStamp, FullCatalog.SetNameID, FullCatalog.Extension, FullCatalog.[File], FullCatalog.[Restore], FullCatalog.Status, FullCatalog.Attributes, FullCatalog.Filename, FullCatalog.StoreMethod, FullCatalog.StoreName, FullCatalog.LPathID, FullCatalog.OrigSize, FullCatalog.PrepSize, FullCatalog.TrfResult, FullCatalog.PrepResult, FullCatalog.Patch, FullCatalog.FullPFolder, FullCatalog.OrigName, SetNames.Name AS SetName, FullCatalog.SubFolder, FullCatalog.EncryptMethod, FullCatalog.Plugin, FullCatalog.ModifiedDate, FullCatalog.PatchName, FullCatalog.DependentFolder, FullCatalog.BackupLocation , FullCatalog.[Delete] AS [Delete], FullCatalog.FileIndex, FullCatalog.[SourceFolder], FullCatalog.[SourceFile] FROM SetNames INNER JOIN FullCatalog ON SetNames.ID = FullCatalog.SetNameID;";

                            // The set-specific definition is made by cutting the template at its
                            // closing semicolon and appending a WHERE. sSQLExt is still null here,
                            // so the SetNameID condition is the one used. Example: lngSetID 7 ends
                            // the text with WHERE FullCatalog.SetNameID = 7.
                            iDX = sSQL.IndexOf(";");
                            if (iDX == 0) iDX = sSQL.Length;
                            if (sSQLExt != null)
                                sSQL = sSQL.Substring(0, iDX) + " WHERE FullCatalog.Extension " + sSQLExt;
                            else
                                sSQL = sSQL.Substring(0, iDX) + " WHERE FullCatalog.SetNameID = " + lngSetID;

                            // Date conditions here start with AND because the WHERE above is
                            // always present.
                            if (!bAllDate)
                            {
                                if (sDateSearch == "Before Date")
                                {
                                    sSQL = sSQL + " AND FullCatalog.DateStamp <= #" + dtFrom.ToString(cultureProvider) + "# ";
                                }
                                else
                                {
                                    if (dtFrom.ToString() != null)
                                    {
                                        sSQL = sSQL + " AND FullCatalog.DateStamp >= #" + dtFrom.ToString(cultureProvider) + "# ";
                                    }
                                    if (sDateSearch == "Between Dates")
                                    {
                                        if (dtTo.ToString() != null)
                                        {
                                            sSQL = sSQL + " AND FullCatalog.DateStamp <= #" + dtTo.ToString(cultureProvider) + "# ";
                                        }
                                    }
                                    else if (sDateSearch == "On Date")
                                    {
                                        dtTo = dtFrom.AddDays(1);
                                        sSQL = sSQL + " AND FullCatalog.DateStamp <= #" + dtTo.ToString(cultureProvider) + "# ";
                                    }
                                }

                            }
                            // BackupLocation - Start
                            if (sBackupLocation != null)
                            {
                                if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                                {
                                    if (sBackupLocation == "Local")
                                    {
                                        sSQL += "AND Mid(FullCatalog.BackupLocation,2,1)='1' ";
                                    }
                                    else if (sBackupLocation == "Cloud")
                                    {
                                        sSQL += "AND Mid(FullCatalog.BackupLocation,3,1)='1' ";
                                    }
                                    else if (sBackupLocation == "Server")
                                    {
                                        sSQL += "AND Mid(FullCatalog.BackupLocation,1,1)='1' ";
                                    }
                                }
                            }
                            // BackupLocation - End
                            if (Manager.IsRestoreAll && Manager.SelectedBatch != "Batch 1")
                            {
                            }
                            else
                            {
                                // FullCatalogBySet is redefined before FullCatalogLatestBySet is
                                // built, because the later query and qryGetLatestBySet both read
                                // it by name.
                                myCommand.CommandText = "CREATE PROC " + sViewName + " AS " + sSQL;
                                Manager.WriteLog("QUERY 6 - " + myCommand.CommandText);
                                if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                                try
                                {
                                    myCommand.ExecuteNonQuery();
                                    //** -------------------- FullCatalogBySet END -------------------- **//

                                }
                                catch (Exception excp)
                                {
                                    Manager.WriteLog("Error - " + excp.Message);
                                }
                            }

                            //*** Create FullCatalogBySet END ***

                            // Create/Recreate FullCatalogLatestBySet
                            /******************** 2nd querry for latest files in the db */
                            sViewName = "FullCatalogLatestBySet";

                            // qryGetLatestBySet reads FullCatalogBySet by name, so it now sees
                            // only the chosen set. The join therefore gives, per OrigName in that
                            // set, the newest-ID row, kept only when its Status is 2.
                            if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                            {
                                sSQL = "SELECT FullCatalogBySet.OrigName AS OrigName, Max(FullCatalogBySet.DateStamp) AS DateStamp, ";
                                sSQL += "First(FullCatalogBySet.ID) AS ID, First(FullCatalogBySet.SetNameID) AS SetNameID, ";
                                sSQL += "First(FullCatalogBySet.Extension) AS Extension, First(FullCatalogBySet.OrigSize) AS OrigSize, First(FullCatalogBySet.File) AS File, ";
                                sSQL += "First(FullCatalogBySet.PrepSize) AS PrepSize, First(FullCatalogBySet.Restore) AS Restore, First(FullCatalogBySet.Status) AS Status, ";
                                sSQL += "First(FullCatalogBySet.Attributes) AS Attributes, First(FullCatalogBySet.Filename) AS Filename, ";
                                sSQL += "First(FullCatalogBySet.StoreMethod) AS StoreMethod, First(FullCatalogBySet.StoreName) AS StoreName, ";
                                sSQL += "First(FullCatalogBySet.LPathID) AS LPathID, First(FullCatalogBySet.SetName) AS SetName, First(FullCatalogBySet.FullPFolder) AS FullPFolder, ";
                                sSQL += "First(FullCatalogBySet.Plugin) AS Plugin, First(FullCatalogBySet.PatchName) AS PatchName, First(FullCatalogBySet.DependentFolder) as DependentFolder, First(FullCatalogBySet.Patch) AS Patch, First(FullCatalogBySet.SubFolder) AS SubFolder, First(FullCatalogBySet.EncryptMethod) AS EncryptMethod ";
                                sSQL += ", First(FullCatalogBySet.[Delete]) AS [Delete], First(FullCatalogBySet.[FileIndex]) AS [FileIndex], ";
                                sSQL += "First(FullCatalogBySet.[SourceFolder]) As [SourceFolder], First(FullCatalogBySet.[SourceFile]) As [SourceFile] ";
                                sSQL += "From FullCatalogBySet INNER JOIN qryGetLatestBySet ON FullCatalogBySet.ID = qryGetLatestBySet.ID WHERE FullCatalogBySet.Status = 2 ";

                            }
                            // latest files for all dates
                            sSQL += "GROUP BY FullCatalogBySet.OrigName ORDER BY First(FullCatalogBySet.DateStamp) DESC;";

                            //*** Create FullCatalogLatestBySet ***

                            /*******************/
                            sViewName = "FullCatalogLatestBySet";
                            if (Manager.IsRestoreAll && Manager.SelectedBatch != "Batch 1")
                            {
                            }
                            else
                            {
                                DeleteQuery(sViewName);

                                myCommand.CommandText = "CREATE PROC " + sViewName + " AS " + sSQL;
                                Manager.WriteLog("QUERY 7 - " + myCommand.CommandText);
                                if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                                try
                                {
                                    myCommand.ExecuteNonQuery();
                                    //** -------------------- FullCatalogLatestBySet END -------------------- **//

                                }
                                catch (Exception excp)
                                {
                                    Manager.WriteLog("Error - " + excp.Message);
                                }
                            }
                        }

                    }
                    else   // All Files
                    {
                        // Without bLatestOnly, the final query reads FullCatalog directly. The
                        // date and location conditions are kept in dtSQL, each starting with AND,
                        // and appended after the final WHERE.
                        sViewName = "FullCatalog";
                        if (!bAllDate)
                        {
                            if (sDateSearch == "Before Date")
                            {
                                dtSQL = " AND FullCatalog.DateStamp <= #" + dtFrom.ToString(cultureProvider) + "# ";
                            }
                            else
                            {
                                if (dtFrom.ToString() != null)
                                {
                                    dtSQL = " AND FullCatalog.DateStamp >= #" + dtFrom.ToString(cultureProvider) + "# ";
                                }
                                if (sDateSearch == "Between Dates")
                                {
                                    if (dtTo.ToString() != null)
                                    {
                                        dtSQL = dtSQL + " AND FullCatalog.DateStamp <= #" + dtTo.ToString(cultureProvider) + "# ";
                                    }
                                }
                                else if (sDateSearch == "On Date")
                                {
                                    dtTo = dtFrom.AddDays(1);
                                    dtSQL = dtSQL + " AND FullCatalog.DateStamp <= #" + dtTo.ToString(cultureProvider) + "# ";
                                }
                            }
                        }
                        // BackupLocation - Start
                        if (sBackupLocation != null)
                        {
                            if (intDBType == (int)Manager.DB_TYPE.DB_ACCESS)
                            {
                                if (sBackupLocation == "Local")
                                {
                                    // dtSQL can still be null here when bAllDate is set. C#
                                    // concatenation treats null as empty, so += then yields just
                                    // this condition.
                                    dtSQL += " And Mid(FullCatalog.BackupLocation,2,1)='1' ";
                                }
                                else if (sBackupLocation == "Cloud")
                                {
                                    dtSQL += " And Mid(FullCatalog.BackupLocation,3,1)='1' ";
                                }
                                else if (sBackupLocation == "Server")
                                {
                                    dtSQL += " And Mid(FullCatalog.BackupLocation,1,1)='1' ";
                                }
                            }
                            dtWhr = " AND";
                        }
                        // BackupLocation - End
                    }

                    // A non-zero lngSetID restricts the final query to that set; 0 means all sets.
                    // The condition is qualified with the view chosen above, for example
                    // (FullCatalogLatestBySet.SetNameID = 7).
                    if (lngSetID != 0)
                        sSQLSet = "(" + sViewName + ".SetNameID = " + lngSetID + ")";
                    else
                        sSQLSet = null;

                    if (sSQLExt != null) sSQLExt = "(" + sViewName + ".Extension " + sSQLExt + ")";

                    /***** maskname *****/
                    sMaskNames = sMask.Split(new char[] { ';' });

                    // Each ';'-separated mask becomes one LIKE group, and the groups are joined
                    // with OR.
                    for (iDX = 0; iDX < sMaskNames.Length; iDX++)
                    {
                        sSQLNewMask = "";
                        sMaskItem = sMaskNames[iDX];

                        // Doubling apostrophes keeps a mask such as it's inside the quoted LIKE
                        // literal.
                        sMaskItem = sMaskItem.Replace("'", "''");

                        // Empty entries, "*.*" and "*" add no condition, so a list made only of
                        // these selects every file.
                        if (sMaskItem == "" || sMaskItem == "*.*" || sMaskItem == "*")
                        {
                        }
                        else
                        {
                            // Masks containing * have it mapped to %, the wildcard these LIKE
                            // patterns use.
                            if (sMaskItem.IndexOf('*') >= 0)
                            {
                                sSQLNewMask = sMaskItem.Trim().Replace("*", "%");

                                if (sSQLOrMasks != null) sSQLOrMasks = sSQLOrMasks + " OR ";
                                // A mask with no dot is treated as a fragment of the path. It is
                                // wrapped in % and matched against OrigName, SourceFolder and
                                // SourceFile. Example: tmp* becomes tmp%, then %tmp%.
                                if (!sSQLNewMask.Contains("."))
                                {
                                    if (!sSQLNewMask.StartsWith("%")) sSQLNewMask = "%" + sSQLNewMask;
                                    if (!sSQLNewMask.EndsWith("%")) sSQLNewMask = sSQLNewMask + "%";

                                    sSQLOrMasks = sSQLOrMasks + " ((" + sViewName + ".OrigName Like '" + sSQLNewMask + "') " +
                                                         " OR (" + sViewName + ".[SourceFolder] Like '" + sSQLNewMask + "') " +
                                                         " OR (" + sViewName + ".[SourceFile] Like '" + sSQLNewMask + "')) ";
                                }
                                else
                                {
                                    // A dotted mask that already holds % is used as is. Example:
                                    // *.doc becomes %.doc and is matched against the name part and
                                    // against SourceFile.
                                    if (!sSQLNewMask.Contains("%"))
                                    {
                                        sSQLNewMask = "%" + sSQLNewMask;
                                        sSQLNewMask = sSQLNewMask.Replace(".", "%.");
                                    }

                                    // MID(OrigName, FileIndex + 2) drops everything up to the
                                    // separator position stored in FileIndex, so the pattern is
                                    // tested on the file name rather than the whole path.
                                    sSQLOrMasks = sSQLOrMasks + " (((MID(" + sViewName + ".OrigName, " + sViewName + ".FileIndex + 2)) Like '" + sSQLNewMask + "') " +
                                                     " OR (" + sViewName + ".[SourceFile] Like '" + sSQLNewMask + "')) ";
                                }

                            }
                            else
                            {
                                // Without *, the mask is still matched loosely: a plain word such
                                // as report becomes %report%.
                                if (string.IsNullOrEmpty(sSQLNewMask)) sSQLNewMask = sMaskItem.Trim();
                                if (sSQLOrMasks != null) sSQLOrMasks = sSQLOrMasks + " OR ";
                                if (!sSQLNewMask.Contains("."))
                                {
                                    if (!sSQLNewMask.StartsWith("%")) sSQLNewMask = "%" + sSQLNewMask;
                                    if (!sSQLNewMask.EndsWith("%")) sSQLNewMask = sSQLNewMask + "%";

                                    sSQLOrMasks = sSQLOrMasks + " ((" + sViewName + ".OrigName Like '" + sSQLNewMask + "') " +
                                                         " OR (" + sViewName + ".[SourceFolder] Like '" + sSQLNewMask + "') " +
                                                         " OR (" + sViewName + ".[SourceFile] Like '" + sSQLNewMask + "')) ";
                                }
                                else
                                {
                                    // A dotted mask without % gets % in front and before each dot.
                                    // Example: a.txt becomes %a.txt, then %a%.txt, which also
                                    // matches a_old.txt.
                                    if (!sSQLNewMask.Contains("%"))
                                    {
                                        sSQLNewMask = "%" + sSQLNewMask;
                                        sSQLNewMask = sSQLNewMask.Replace(".", "%.");
                                    }

                                    sSQLOrMasks = sSQLOrMasks + " (((MID(" + sViewName + ".OrigName, " + sViewName + ".FileIndex + 2)) Like '" + sSQLNewMask + "') " +
                                                     " OR (" + sViewName + ".[SourceFile] Like '" + sSQLNewMask + "')) ";
                                }
                            }
                        }
                    }
                    // Wrapping the OR list in parentheses keeps it from mixing with the conditions
                    // that are ANDed onto it.
                    if (sSQLOrMasks != null) sSQLOrMasks = "(" + sSQLOrMasks + ")";

                    // Status 2 and a non-null Filename are required by both the marking pass and
                    // the final selection.
                    sSQLFilter = "(" + sViewName + ".Status = 2) AND (" + sViewName + ".Filename IS NOT NULL)";

                    // Update Stats in Catalog - Start
                    if (Manager.IsRestoreAll && !Manager.IsResumeRestoreAll)
                    {
                        // Only Batch 1 of a fresh restore-all run marks rows; a resumed run keeps
                        // the existing marks. Replace("Batch ", "") turns "Batch 1" into "1".
                        if (Manager.SelectedBatch.Replace("Batch ", "") == "1")
                        {
                            sNewSQL = "";

                            if (lngSetID == 0)
                            {
                                // Marks every matching Catalog row with Restore = -1, the Access
                                // True value. It uses the same view and filters as the final
                                // query, which for restore-all also requires that mark.
                                sNewSQL = "Update [Catalog] Set [Restore] = -1 Where [ID] In (SELECT ";
                                sNewSQL = sNewSQL + sViewName + ".[ID] from " + sViewName;
                                if (sSQLOrMasks == null)
                                    sNewSQL = sNewSQL + " WHERE " + sSQLFilter;
                                else
                                    sNewSQL = sNewSQL + " WHERE (" + sSQLOrMasks + " AND " + sSQLFilter + ")";
                                if (dtSQL != null) sNewSQL += dtSQL;
                                sNewSQL += ")";
                            }
                            else
                            {
                                // For one set, the subquery's WHERE opens with the set condition,
                                // and the other parts are ANDed after it.
                                sNewSQL = "Update [Catalog] Set [Restore] = -1 Where [ID] In (SELECT ";
                                sNewSQL = sNewSQL + sViewName + ".[ID] from " + sViewName + " WHERE (";
                                if (sSQLSet != null) sNewSQL += sSQLSet;
                                if (sSQLExt != null) sNewSQL = sNewSQL + " AND " + sSQLExt;
                                if (sSQLOrMasks != null) sNewSQL = sNewSQL + " AND " + sSQLOrMasks;
                                sNewSQL = sNewSQL + " AND " + sSQLFilter;
                                if (dtSQL != null) sNewSQL += dtSQL;
                                sNewSQL += "))";
                            }

                            if (!string.IsNullOrEmpty(sNewSQL))
                            {
                                if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                                try
                                {
                                    myCommand.CommandText = sNewSQL;
                                    myCommand.ExecuteNonQuery();
                                }
                                catch (Exception excp)
                                {
                                    Manager.WriteLog("Error - " + excp.Message);
                                }
                            }
                            Manager.WriteLog("sNewSQL - " + sNewSQL);

                        }
                    }

                    if (Manager.IsRestoreAll)
                    {
                        // After marking, Batch 1 stores the marked count and total OrigSize in
                        // Manager.raFilesSelected and raBytesSelected, after a two-second pause.
                        // Any failure here is swallowed and leaves the previous values.
                        if (Manager.SelectedBatch.Replace("Batch ", "") == "1")
                        {
                            sNewSQL = "";

                            Thread.Sleep(2000);
                            try
                            {
                                // When nothing is marked, Sum returns null: no bytes are selected.
                                sNewSQL = "Select count(*) As CNT, Sum(OrigSize) As [OrigSize] from [Catalog] Where [Restore] = -1";
                                DataTable dt = new DataTable();
                                dt = get_Data(sNewSQL);
                                if (dt != null)
                                {
                                    if (dt.Rows.Count > 0)
                                    {
                                        Manager.raBytesSelected = dt.Rows[0]["OrigSize"] == DBNull.Value ? 0 : Convert.ToInt64(dt.Rows[0]["OrigSize"].ToString());
                                        // CNT comes from count(*), so it is never null, unlike the
                                        // Sum handled on the line above.
                                        Manager.raFilesSelected = Convert.ToInt64(dt.Rows[0]["CNT"].ToString());

                                        Manager.WriteLog("Manager.raFilesSelected : " + Manager.raFilesSelected.ToString());
                                        Manager.WriteLog("Manager.raBytesSelected : " + Manager.raBytesSelected.ToString());
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    /******************** 3rd querry for finla recordset - latest only or all files */

                    //*** Create/Recreate Final Query Mask - Start ***
                    if (lngSetID == 0)
                    {
                        // The final statement starts as SELECT. For batch runs, TOP n is added,
                        // with n read from the BatchSize key in the Login section of the INI file
                        // at Manager.iniConfigDBpath. An empty value adds no TOP.
                        sNewSQL = "SELECT ";

                        if (Manager.IsBatch)
                        {
                            IniFile objIniFile = new IniFile(Manager.iniConfigDBpath);
                            string strBatchSize = "";
                            strBatchSize = objIniFile.IniReadValue("Login", "BatchSize");
                            if (!string.IsNullOrEmpty(strBatchSize))
                            {
                                sNewSQL = sNewSQL + "TOP " + strBatchSize + " ";
                            }
                        }

                        sNewSQL = sNewSQL + sViewName + ".* from " + sViewName;
                        // A mask list made only of "", "*.*" or "*" entries skips the mask
                        // clause. Any other mask is ANDed with the filter.
                        if (sSQLOrMasks == null)
                            sNewSQL = sNewSQL + " WHERE " + sSQLFilter;
                        else
                            sNewSQL = sNewSQL + " WHERE (" + sSQLOrMasks + " AND " + sSQLFilter + ")";
                        if (dtSQL != null) sNewSQL += dtSQL;
                    }
                    else
                    {
                        sNewSQL = "SELECT ";

                        if (Manager.IsBatch)
                        {
                            IniFile objIniFile = new IniFile(Manager.iniConfigDBpath);
                            string strBatchSize = "";
                            strBatchSize = objIniFile.IniReadValue("Login", "BatchSize");
                            if (!string.IsNullOrEmpty(strBatchSize))
                            {
                                sNewSQL = sNewSQL + "TOP " + strBatchSize + " ";
                            }
                        }

                        // For one set, the WHERE opens with sSQLSet, which is never null here
                        // because lngSetID is non-zero, and every other part is ANDed after it.
                        sNewSQL = sNewSQL + sViewName + ".* from " + sViewName + " WHERE (";
                        if (sSQLSet != null) sNewSQL += sSQLSet;
                        if (sSQLExt != null) sNewSQL = sNewSQL + " AND " + sSQLExt;
                        if (sSQLOrMasks != null) sNewSQL = sNewSQL + " AND " + sSQLOrMasks;
                        sNewSQL = sNewSQL + " AND " + sSQLFilter;
                        if (dtSQL != null) sNewSQL += dtSQL;
                        sNewSQL += ") ";
                    }
                    // Batch paging applies only when a batch is selected. Without one, no ORDER BY
                    // is added on this path.
                    if (Manager.IsBatch)
                    {
                        if (!string.IsNullOrEmpty(Manager.SelectedBatch))
                        {
                            IniFile objIniFile = new IniFile(Manager.iniConfigDBpath);
                            string strBatchSize = "";
                            strBatchSize = objIniFile.IniReadValue("Login", "BatchSize");

                            double dblBatchWhere = 0;
                            // Batch 1 needs no ID cutoff; it takes the first TOP n rows in
                            // descending ID order.
                            if (Manager.SelectedBatch.Replace("Batch ", "") == "1")
                            {
                                dblBatchWhere = 0;
                            }
                            else
                            {
                                string sBatchSQL;
                                sBatchSQL = sNewSQL;
                                // Later batches drop TOP n so the scan sees every matching row in
                                // ID DESC order. The loop stops at row n × (k − 1) and keeps that
                                // row's ID as the cutoff. Example: BatchSize 100 and Batch 3 stop
                                // at row 200, and ID < that ID with TOP 100 gives rows 201 to 300.
                                // With fewer rows, the last row's ID becomes the cutoff.
                                sBatchSQL = sBatchSQL.Replace("TOP " + strBatchSize, "");
                                sBatchSQL = sBatchSQL + " ORDER BY " + sViewName + ".ID DESC";
                                DataTable dtBatchRows = new DataTable();
                                dtBatchRows = get_Data(sBatchSQL);
                                if (dtBatchRows != null)
                                {
                                    if (dtBatchRows.Rows.Count > 0)
                                    {
                                        double dblRowNo = 0;
                                        for (int i = 0; i < dtBatchRows.Rows.Count; i++)
                                        {
                                            dblRowNo += 1;
                                            dblBatchWhere = Convert.ToInt64(dtBatchRows.Rows[i]["ID"].ToString());
                                            // Example for this test: "Batch 4" with BatchSize 50
                                            // gives 50 × 3 = 150 as the stopping row.
                                            if (dblRowNo == Convert.ToInt64(strBatchSize) * (Convert.ToInt64(Manager.SelectedBatch.Replace("Batch ", "")) - 1))
                                            {
                                                dblRowNo = 0;
                                                break;
                                            }
                                        }
                                    }
                                }
                                dtBatchRows = null;
                            }

                            if (Manager.IsRestoreAll)
                            {
                                // Restore-all batches also require the mark written by the Batch 1
                                // call.
                                sNewSQL = sNewSQL + " AND " + sViewName + ".[Restore] = -1";
                            }

                            // A zero cutoff, from Batch 1 or from an empty scan, leaves out the ID
                            // condition.
                            if (dblBatchWhere > 0)
                            {
                                if (!string.IsNullOrEmpty(strBatchSize))
                                {
                                    sNewSQL = sNewSQL + " AND (" + sViewName + ".ID < " + dblBatchWhere.ToString() + ")";
                                }
                            }
                            // This ID DESC order must match the scan above, so that each batch
                            // starts exactly where the previous one ended.
                            sNewSQL = sNewSQL + " ORDER BY " + sViewName + ".ID DESC";
                        }
                    }
                    else
                    {
                        // Non-batch restore-all runs keep only marked rows.
                        if (Manager.IsRestoreAll)
                        {
                            sNewSQL = sNewSQL + " AND " + sViewName + ".[Restore] = -1";
                        }

                        // Restore-all orders by ID DESC like the batch path; ordinary queries
                        // order by OrigName.
                        if (Manager.IsRestoreAll)
                            sNewSQL = sNewSQL + " ORDER BY " + sViewName + ".ID DESC";
                        else
                            sNewSQL = sNewSQL + " ORDER BY " + sViewName + ".OrigName ";
                    }
                    myCommand.CommandText = sNewSQL;
                    //** -------------------- Create/Recreate Final Query Mask - End -------------------- **//

                    // Get Data back to front-end
                    Manager.WriteLog("QUERY 8 - " + myCommand.CommandText);
                    // The reader is returned open on oleDB, and the caller must close it.
                    if (myCommand.Connection.State != ConnectionState.Open) myCommand.Connection.Open();
                    try
                    { myReader = myCommand.ExecuteReader(); }
                    catch (Exception excp)
                    {
                        myReader = null;
                        Manager.WriteLog("Error - " + excp.Message);
                    }

                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error in RestoreQuery() - " + excp.Message);
                }
            }

            // Null when the final ExecuteReader failed, or when an exception escaped earlier in
            // the main branch before the reader was made.
            return myReader;
        }

        /// <summary>
        /// SQL Server form of RestoreQuery, built from views instead of saved queries. Every DDL
        /// statement and the marking update run on their own connection from _ConnString, not on
        /// sqlConn. FullCatalog is altered rather than created, so that view must already exist.
        /// Unlike RestoreQuery, there is no restore-all batch check before the drops, so every call
        /// rebuilds the views. These views carry no SourceFolder or SourceFile, so masks match
        /// OrigName only.
        /// </summary>
        public SqlDataReader RestoreQuery_SQL(long lngSetID, bool bLatestOnly, string sMask, DateTime dtFrom, DateTime dtTo, bool bAllSets, bool bAllDate, string sDateSearch, string sBackupLocation)
        {
            Manager.WriteLog("CALLING RestoreQuery_SQL()...");

            int iDX;
            string sSQL = null;
            string sSQLExt = null;
            string sSQLSet = null;
            string sViewName = null;
            string sSQLFilter = null;
            string sSQLOrMasks = null;
            string sSQLNewMask = null;
            string sNewSQL = null;

            SqlDataReader myReader = null;
            string dtSQL = null;
            String dtWhr = " WHERE";
            string[] sMaskNames;
            string sMaskItem = null;
            int iValue = 0;

            // en-US text is M/d/yyyy h:mm:ss tt inside quotes, so the server must read the quoted
            // dates month-first.
            System.Globalization.CultureInfo cultureProvider = new System.Globalization.CultureInfo("en-US");

            string sQuery;

            SqlConnection sqlconn;
            SqlCommand sqlcmd;


            // OrigName takes the long path from LongPaths256 only when the row is linked (LPathID
            // > 0) and that row's Extension and SetNameID also match; otherwise it uses Filename.
            // The C# literal '\\' puts a single backslash between folder and file in the SQL.
            try
            {
                //** -------------------- View FullCatalog START -------------------- **//
                sQuery = "ALTER VIEW FullCatalog AS SELECT Catalog.[ID], Catalog.DateStamp, Catalog.SetNameID, Catalog.Extension, Catalog.[File], Catalog.[Restore], Catalog.[Status], Catalog.Attributes, Catalog.[Filename], Catalog.StoreMethod, Catalog.StoreName, Catalog.LongPathID, Catalog.OrigSize, Catalog.PrepSize, Catalog.TrfResult, Catalog.PrepResult, Catalog.Patch, Catalog.FullPFolder, '' AS LongPath, CASE WHEN Catalog.LPathID > 0 AND Catalog.Extension = L.Extension AND Catalog.SetNameID = L.SetNameID THEN (L.SourceFolder + '\\' + L.SourceFile) ELSE Catalog.Filename END AS OrigName, Catalog.SubFolder, Catalog.EncryptMethod, Catalog.Plugin, Catalog.ModifiedDate, Catalog.PatchName, Catalog.DependentFolder, Catalog.BackupLocation, Catalog.LPathID, Catalog.[Delete], Catalog.[FileIndex], SetNames.[Name] AS SetName FROM SetNames INNER JOIN (LongPaths256 L RIGHT JOIN [Catalog] ON L.LPathID = Catalog.LPathID) ON SetNames.ID = Catalog.SetNameID ";
                Manager.WriteLog("Query - " + sQuery);

                // A failure here, for example when FullCatalog does not yet exist, is logged and
                // the method goes on using whatever FullCatalog definition is present.
                using (sqlconn = new SqlConnection(_ConnString))
                {
                    sqlcmd = new SqlCommand(sQuery, sqlconn);
                    sqlconn.Open();
                    sqlcmd.CommandTimeout = 0;
                    sqlcmd.ExecuteNonQuery();
                    sqlconn.Close();
                    sqlcmd = null;
                }
                //** -------------------- View FullCatalog END -------------------- **//
            }
            catch (Exception excp)
            {
                Manager.WriteLog("Error in QUERY 1 - " + excp.Message);
            }

            // "-1" returns rows already marked with Status 2 without rebuilding any view. A bit
            // column stores the marking pass's -1 as 1, which is why this test uses 1.
            if (sMask == "-1")
            {
                // The returned reader owns this connection through
                // CommandBehavior.CloseConnection, so closing the reader closes it.
                sSQL = "SELECT * FROM [FullCatalog]  WHERE [Restore]=1  AND [Status]=2";
                Manager.WriteLog("QUERY 1 - " + sSQL);
                try
                {
                    sqlconn = new SqlConnection(_ConnString);
                    sqlcmd = new SqlCommand(sSQL, sqlconn);
                    sqlconn.Open();
                    sqlcmd.CommandTimeout = 0;
                    // The connection stays open for the returned reader, which closes it.
                    myReader = sqlcmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error in QUERY 1 - " + excp.Message);
                }
            }
            else
            {
                /******************** Common DataView's */

                try
                {
                    // Both aggregate views are dropped before FullCatalogBySet, because they read
                    // it and FullCatalog by name.
                    DeleteQuery("qryGetLatestBySet");
                    DeleteQuery("qryGetLatest");
                }
                catch (Exception excp)
                {
                }

                try
                {
                    // sViewName names the view the final SELECT reads. It is reassigned below
                    // depending on bLatestOnly and lngSetID.
                    sViewName = "FullCatalogBySet";
                    /******************** ALL sets option */
                    /******************** 2nd querry for latest files in the db */

                    DeleteQuery(sViewName);

                    try
                    {
                        //** -------------------- FullCatalogBySet START -------------------- **//
                        sSQL = "SELECT FullCatalog.ID, FullCatalog.DateStamp, FullCatalog.SetNameID, FullCatalog.Extension, FullCatalog.[File], FullCatalog.[Restore], FullCatalog.Status, FullCatalog.Attributes, FullCatalog.Filename, FullCatalog.StoreMethod, FullCatalog.StoreName, FullCatalog.LPathID, FullCatalog.OrigSize, FullCatalog.PrepSize, FullCatalog.TrfResult, FullCatalog.PrepResult, FullCatalog.Patch, FullCatalog.FullPFolder, FullCatalog.OrigName, SetNames.Name AS SetName, FullCatalog.SubFolder, FullCatalog.EncryptMethod, FullCatalog.Plugin, FullCatalog.ModifiedDate, FullCatalog.PatchName, FullCatalog.DependentFolder, FullCatalog.BackupLocation , FullCatalog.[Delete], FullCatalog.FileIndex ";
                        sSQL += "FROM SetNames INNER JOIN FullCatalog ON SetNames.ID = FullCatalog.SetNameID ";
                        Manager.WriteLog("QUERY 2 - CREATE VIEW  FullCatalogBySet AS " + sSQL);
                        using (sqlconn = new SqlConnection(_ConnString))
                        {
                            sqlcmd = new SqlCommand("CREATE VIEW  FullCatalogBySet AS " + sSQL, sqlconn);
                            sqlconn.Open();
                            sqlcmd.CommandTimeout = 0;
                            sqlcmd.ExecuteNonQuery();
                            sqlconn.Close();
                            sqlcmd = null;
                        }
                        //** -------------------- FullCatalogBySet END -------------------- **//
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Error in QUERY 2 - " + excp.Message);
                    }

                    try
                    {
                        //** -------------------- qryGetLatestBySet START -------------------- **//
                        sSQL = "CREATE VIEW qryGetLatestBySet AS SELECT FullCatalogBySet.OrigName AS OrigName, Max(FullCatalogBySet.DateStamp) AS DateStamp, Max(FullCatalogBySet.[ID]) AS [ID] From FullCatalogBySet GROUP BY FullCatalogBySet.OrigName";
                        Manager.WriteLog("QUERY 3 - " + sSQL);
                        using (sqlconn = new SqlConnection(_ConnString))
                        {
                            sqlcmd = new SqlCommand(sSQL, sqlconn);
                            sqlconn.Open();
                            sqlcmd.CommandTimeout = 0;
                            sqlcmd.ExecuteNonQuery();
                            sqlconn.Close();
                            sqlcmd = null;
                        }
                        //** -------------------- qryGetLatestBySet END -------------------- **//
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Error in QUERY 3 - " + excp.Message);
                    }

                    /******************** ALL Files and ALL sets option */

                    try
                    {
                        /******************* qryGetLatest - Start */
                        sSQL = "CREATE VIEW qryGetLatest AS SELECT FullCatalog.OrigName AS OrigName, Max(FullCatalog.DateStamp) AS DateStamp, Max(FullCatalog.ID) AS ID FROM FullCatalog ";

                        // dtWhr switches to AND after each written condition. The Between Dates
                        // bound follows a lower bound that already switched it, so the location
                        // condition below still chains with AND.
                        if (!bAllDate)
                        {
                            if (sDateSearch == "Before Date")
                            {
                                sSQL = sSQL + dtWhr + " FullCatalog.DateStamp <= '" + dtFrom.ToString(cultureProvider) + "' ";
                                dtWhr = " AND";
                            }
                            else
                            {
                                if (dtFrom.ToString() != null)
                                {
                                    sSQL = sSQL + dtWhr + " FullCatalog.DateStamp >= '" + dtFrom.ToString(cultureProvider) + "' ";
                                    dtWhr = " AND";
                                }
                                if (sDateSearch == "Between Dates")
                                {
                                    if (dtTo.ToString() != null)
                                    {
                                        sSQL = sSQL + dtWhr + " FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                    }
                                }
                                else if (sDateSearch == "On Date")
                                {
                                    // One-day window: dtFrom at midnight gives an upper bound at
                                    // the next midnight, inclusive.
                                    dtTo = dtFrom.AddDays(1);
                                    sSQL = sSQL + dtWhr + " FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                    dtWhr = " AND";
                                }
                            }
                        }

                        // SUBSTRING is 1-based like Access Mid: position 1 is Server, 2 is Local
                        // and 3 is Cloud, and '1' selects the row.
                        if (sBackupLocation != null)
                        {
                            if (sBackupLocation == "Local")
                            {
                                sSQL = sSQL + dtWhr + " Substring(FullCatalog.BackupLocation,2,1)='1' ";
                            }
                            else if (sBackupLocation == "Cloud")
                            {
                                sSQL = sSQL + dtWhr + " Substring(FullCatalog.BackupLocation,3,1)='1' ";
                            }
                            else if (sBackupLocation == "Server")
                            {
                                sSQL = sSQL + dtWhr + " Substring(FullCatalog.BackupLocation,1,1)='1' ";
                            }
                            dtWhr = " AND";
                        }

                        sSQL = sSQL + " GROUP BY FullCatalog.OrigName";
                        Manager.WriteLog("QUERY 4 - " + sSQL);
                        using (sqlconn = new SqlConnection(_ConnString))
                        {
                            sqlcmd = new SqlCommand(sSQL, sqlconn);
                            sqlconn.Open();
                            sqlcmd.CommandTimeout = 0;
                            sqlcmd.ExecuteNonQuery();
                            sqlconn.Close();
                            sqlcmd = null;
                        }
                        //** -------------------- qryGetLatest END -------------------- **//

                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Error in QUERY 4 - " + excp.Message);
                    }


                    /******************* qryGetLatest - End *************/

                    /******************** ALL Files ONLY option */
                    if (bLatestOnly)
                    {
                        Manager.WriteLog("Loading Most Recent files...");
                        // All Sets
                        if (lngSetID == 0)
                        {
                            Manager.WriteLog("Filter by SetID - " + lngSetID);

                            try
                            {
                                /******************** 2nd querry for latest files in the db */
                                sViewName = "FullCatalogLatest";

                                DeleteQuery(sViewName);
                                // Joining on qryGetLatest.ID leaves one row per OrigName, the
                                // newest-ID version, kept only when its Status is 2. Min and Max
                                // only carry that row's values through the GROUP BY, which SQL
                                // Server requires for columns that are not grouped. Restore is
                                // grouped rather than aggregated because Min and Max do not accept
                                // a bit operand.
                                sSQL = "SELECT FullCatalog.OrigName AS OrigName, Max(FullCatalog.DateStamp) AS DateStamp, ";
                                sSQL += "Max(FullCatalog.ID) AS ID, Min(FullCatalog.SetNameID) AS SetNameID, Min(FullCatalog.Extension) AS Extension, ";
                                sSQL += "Min(FullCatalog.[File]) AS [File], FullCatalog.[Restore] AS [Restore], Min(FullCatalog.OrigSize) AS OrigSize, Min(FullCatalog.Status) AS Status, ";
                                sSQL += "Min(FullCatalog.PrepSize) AS PrepSize, Min(FullCatalog.Attributes) AS Attributes, Min(FullCatalog.Filename) AS Filename, ";
                                sSQL += "Min(FullCatalog.StoreMethod) AS StoreMethod, Min(FullCatalog.StoreName) AS StoreName, ";
                                sSQL += "Min(FullCatalog.LPathID) AS LPathID, Min(FullCatalog.SetName) AS SetName, Min(FullCatalog.SubFolder) AS SubFolder, Min(FullCatalog.FullPFolder) AS FullPFolder, ";
                                sSQL += "Min(FullCatalog.Plugin) AS Plugin, Min(FullCatalog.PatchName) AS PatchName, Min(FullCatalog.DependentFolder) as DependentFolder, Min(FullCatalog.Patch) AS Patch, Min(FullCatalog.EncryptMethod) AS EncryptMethod ";
                                sSQL += ", Max(FullCatalog.FileIndex) AS FileIndex ";
                                sSQL += "FROM FullCatalog INNER JOIN qryGetLatest ON ";
                                sSQL += "qryGetLatest.ID = FullCatalog.ID WHERE FullCatalog.Status = 2 ";

                                if (!bAllDate)
                                {
                                    if (sDateSearch == "Before Date")
                                    {
                                        sSQL = sSQL + "AND FullCatalog.DateStamp <= '" + dtFrom.ToString(cultureProvider) + "' ";
                                    }
                                    else
                                    {
                                        if (dtFrom.ToString() != null)
                                        {
                                            sSQL = sSQL + "AND FullCatalog.DateStamp >= '" + dtFrom.ToString(cultureProvider) + "' ";
                                        }
                                        if (sDateSearch == "Between Dates")
                                        {
                                            if (dtTo.ToString() != null)
                                            {
                                                sSQL = sSQL + "AND FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                            }
                                        }
                                        else if (sDateSearch == "On Date")
                                        {
                                            dtTo = dtFrom.AddDays(1);
                                            sSQL = sSQL + "AND FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                        }
                                    }

                                    // BackupLocation - Start
                                    if (sBackupLocation != null)
                                    {
                                        if (sBackupLocation == "Local")
                                        {
                                            sSQL += "AND Substring(FullCatalog.BackupLocation,2,1)='1' ";
                                        }
                                        else if (sBackupLocation == "Cloud")
                                        {
                                            sSQL += "AND Substring(FullCatalog.BackupLocation,3,1)='1' ";
                                        }
                                        else if (sBackupLocation == "Server")
                                        {
                                            sSQL += "AND Substring(FullCatalog.BackupLocation,1,1)='1' ";
                                        }
                                    }
                                    // BackupLocation - End
                                }
                                else
                                {
                                    // BackupLocation - Start
                                    if (sBackupLocation != null)
                                    {
                                        if (sBackupLocation == "Local")
                                        {
                                            sSQL += "AND Substring(FullCatalog.BackupLocation,2,1)='1' ";
                                        }
                                        else if (sBackupLocation == "Cloud")
                                        {
                                            sSQL += "AND Substring(FullCatalog.BackupLocation,3,1)='1' ";
                                        }
                                        else if (sBackupLocation == "Server")
                                        {
                                            sSQL += "AND Substring(FullCatalog.BackupLocation,1,1)='1' ";
                                        }
                                    }
                                    // BackupLocation - End
                                }
                                // latest files for all dates
                                sSQL = sSQL + "GROUP BY FullCatalog.OrigName, FullCatalog.[Restore]";
                                Manager.WriteLog("QUERY 5 - CREATE VIEW " + sViewName + " AS " + sSQL);
                                using (sqlconn = new SqlConnection(_ConnString))
                                {
                                    sqlcmd = new SqlCommand("CREATE VIEW " + sViewName + " AS " + sSQL, sqlconn);
                                    sqlconn.Open();
                                    sqlcmd.CommandTimeout = 0;
                                    sqlcmd.ExecuteNonQuery();
                                    sqlconn.Close();
                                    sqlcmd = null;
                                }
                            }
                            catch (Exception excp)
                            {
                                Manager.WriteLog("Error in QUERY 5 - " + excp.Message);
                            }
                        }
                        else 	// Sets Selected

                        {
                            /******************** 1st querry for latest files in the db */
                            sViewName = "FullCatalogBySet";
                            // The set-selected branch replaces the unfiltered FullCatalogBySet
                            // made above with one limited to lngSetID.
                            DeleteQuery(sViewName);

                            //** -------------------- FullCatalogBySet START -------------------- **//
                            sSQL = "SELECT FullCatalog.ID, FullCatalog.DateStamp, FullCatalog.SetNameID, FullCatalog.Extension, FullCatalog.[File], FullCatalog.[Restore], FullCatalog.Status, FullCatalog.Attributes, FullCatalog.Filename, FullCatalog.StoreMethod, FullCatalog.StoreName, FullCatalog.LPathID, FullCatalog.OrigSize, FullCatalog.PrepSize, FullCatalog.TrfResult, FullCatalog.PrepResult, FullCatalog.Patch, FullCatalog.FullPFolder, FullCatalog.OrigName, SetNames.Name AS SetName, FullCatalog.SubFolder, FullCatalog.EncryptMethod, FullCatalog.Plugin, FullCatalog.ModifiedDate, FullCatalog.PatchName, FullCatalog.DependentFolder, FullCatalog.BackupLocation , FullCatalog.FileIndex FROM SetNames INNER JOIN FullCatalog ON SetNames.ID = FullCatalog.SetNameID;";

                            // As in RestoreQuery, the template is cut at its semicolon and a WHERE
                            // is appended. sSQLExt is null here, so the result ends in WHERE
                            // FullCatalog.SetNameID = lngSetID.
                            iDX = sSQL.IndexOf(";");
                            if (iDX == 0) iDX = sSQL.Length;
                            if (sSQLExt != null)
                                sSQL = sSQL.Substring(0, iDX) + " WHERE FullCatalog.Extension " + sSQLExt;
                            else
                                sSQL = sSQL.Substring(0, iDX) + " WHERE FullCatalog.SetNameID = " + lngSetID;

                            // Date conditions start with AND because the set WHERE above always
                            // exists.
                            if (!bAllDate)
                            {
                                if (sDateSearch == "Before Date")
                                {
                                    sSQL = sSQL + " AND FullCatalog.DateStamp <= '" + dtFrom.ToString(cultureProvider) + "' ";
                                }
                                else
                                {
                                    if (dtFrom.ToString() != null)
                                    {
                                        sSQL = sSQL + " AND FullCatalog.DateStamp >= '" + dtFrom.ToString(cultureProvider) + "' ";
                                    }
                                    if (sDateSearch == "Between Dates")
                                    {
                                        if (dtTo.ToString() != null)
                                        {
                                            sSQL = sSQL + " AND FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                        }
                                    }
                                    else if (sDateSearch == "On Date")
                                    {
                                        dtTo = dtFrom.AddDays(1);
                                        sSQL = sSQL + " AND FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                    }
                                }
                            }

                            // BackupLocation - Start
                            if (sBackupLocation != null)
                            {
                                // iValue is still 0 at this point because the mask loop below has
                                // not run yet.
                                if (iValue == 0)
                                {
                                    if (sBackupLocation == "Local")
                                    {
                                        sSQL += "AND Substring(FullCatalog.BackupLocation,2,1)='1' ";
                                    }
                                    else if (sBackupLocation == "Cloud")
                                    {
                                        sSQL += "AND Substring(FullCatalog.BackupLocation,3,1)='1' ";
                                    }
                                    else if (sBackupLocation == "Server")
                                    {
                                        sSQL += "AND Substring(FullCatalog.BackupLocation,1,1)='1' ";
                                    }
                                }
                                else if (iValue == 1)
                                {
                                    if (sBackupLocation == "Local")
                                    {
                                        sSQL += "AND Substring(FullCatalog.BackupLocation,2,1)='1' ";
                                    }
                                    else if (sBackupLocation == "Cloud")
                                    {
                                        sSQL += "AND Substring(FullCatalog.BackupLocation,3,1)='1' ";
                                    }
                                    else if (sBackupLocation == "Server")
                                    {
                                        sSQL += "AND Substring(FullCatalog.BackupLocation,1,1)='1' ";
                                    }
                                }
                            }
                            // BackupLocation - End

                            //*** Create FullCatalogBySet ***
                            try
                            {
                                Manager.WriteLog("QUERY 6 - CREATE VIEW " + sViewName + " AS " + sSQL);
                                using (sqlconn = new SqlConnection(_ConnString))
                                {
                                    sqlcmd = new SqlCommand("CREATE VIEW " + sViewName + " AS " + sSQL, sqlconn);
                                    sqlconn.Open();
                                    sqlcmd.CommandTimeout = 0;
                                    sqlcmd.ExecuteNonQuery();
                                    sqlconn.Close();
                                    sqlcmd = null;
                                }
                                //** -------------------- FullCatalogBySet END -------------------- **//
                            }
                            catch (Exception excp)
                            {
                                Manager.WriteLog("Error in QUERY 6 - " + excp.Message);
                            }

                            // Create/Recreate FullCatalogLatestBySet
                            /******************** 2nd querry for latest files in the db */
                            sViewName = "FullCatalogLatestBySet";
                            // Within the set, keeps the rows with Status 2 whose ID is the largest
                            // for their OrigName. A path whose newest version has another status
                            // drops out rather than falling back to an older version.
                            DeleteQuery(sViewName);
                            sSQL = "SELECT FullCatalogBySet.OrigName, FullCatalogBySet.DateStamp, FullCatalogBySet.ID, FullCatalogBySet.SetNameID, FullCatalogBySet.Extension, FullCatalogBySet.OrigSize, FullCatalogBySet.[File], FullCatalogBySet.PrepSize, FullCatalogBySet.[Restore], FullCatalogBySet.[Status], FullCatalogBySet.Attributes, FullCatalogBySet.[Filename], FullCatalogBySet.StoreMethod, FullCatalogBySet.StoreName, FullCatalogBySet.LPathID, FullCatalogBySet.SetName, FullCatalogBySet.FullPFolder, FullCatalogBySet.Plugin, FullCatalogBySet.PatchName, FullCatalogBySet.DependentFolder, FullCatalogBySet.Patch, FullCatalogBySet.SubFolder, FullCatalogBySet.EncryptMethod, FullCatalogBySet.FileIndex FROM FullCatalogBySet WHERE FullCatalogBySet.[Status] = 2 AND FullCatalogBySet.[ID] IN (SELECT Max([ID]) FROM FullCatalogBySet GROUP BY OrigName) ";

                            //*** Create FullCatalogLatestBySet ***

                            /*******************/
                            sViewName = "FullCatalogLatestBySet";
                            try
                            {
                                Manager.WriteLog("QUERY 7 - CREATE VIEW " + sViewName + " AS " + sSQL);
                                using (sqlconn = new SqlConnection(_ConnString))
                                {
                                    sqlcmd = new SqlCommand("CREATE VIEW " + sViewName + " AS " + sSQL, sqlconn);
                                    sqlconn.Open();
                                    sqlcmd.CommandTimeout = 0;
                                    sqlcmd.ExecuteNonQuery();
                                    sqlconn.Close();
                                    sqlcmd = null;
                                }
                                //** -------------------- FullCatalogLatestBySet END -------------------- **//
                            }
                            catch (Exception excp)
                            {
                                Manager.WriteLog("Error in QUERY 7 - " + excp.Message);
                            }
                        }

                    }
                    else   // All Files
                    {
                        // Without bLatestOnly, the final query reads FullCatalog, and date and
                        // location conditions collect in dtSQL, each starting with AND.
                        sViewName = "FullCatalog";
                        if (!bAllDate)
                        {
                            if (sDateSearch == "Before Date")
                            {
                                dtSQL = " AND FullCatalog.DateStamp <= '" + dtFrom.ToString(cultureProvider) + "' ";
                            }
                            else
                            {
                                if (dtFrom.ToString() != null)
                                {
                                    dtSQL = " AND FullCatalog.DateStamp >= '" + dtFrom.ToString(cultureProvider) + "' ";
                                }
                                if (sDateSearch == "Between Dates")
                                {
                                    if (dtTo.ToString() != null)
                                    {
                                        dtSQL = dtSQL + " AND FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                    }
                                }
                                else if (sDateSearch == "On Date")
                                {
                                    dtTo = dtFrom.AddDays(1);
                                    dtSQL = dtSQL + " AND FullCatalog.DateStamp <= '" + dtTo.ToString(cultureProvider) + "' ";
                                }
                            }
                        }

                        // BackupLocation - Start
                        if (sBackupLocation != null)
                        {
                            if (sBackupLocation == "Local")
                            {
                                // dtSQL may still be null when bAllDate is set; += then yields
                                // just this condition.
                                dtSQL += " And Substring(FullCatalog.BackupLocation,2,1)='1' ";
                            }
                            else if (sBackupLocation == "Cloud")
                            {
                                dtSQL += " And Substring(FullCatalog.BackupLocation,3,1)='1' ";
                            }
                            else if (sBackupLocation == "Server")
                            {
                                dtSQL += " And Substring(FullCatalog.BackupLocation,1,1)='1' ";
                            }
                            dtWhr = " AND";
                        }
                        // BackupLocation - End
                    }
                    // A non-zero lngSetID adds a set condition qualified with the chosen view; 0
                    // means all sets.
                    if (lngSetID != 0)
                        sSQLSet = "(" + sViewName + ".SetNameID = " + lngSetID + ")";
                    else
                        sSQLSet = null;

                    if (sSQLExt != null) sSQLExt = "(" + sViewName + ".Extension " + sSQLExt + ")";

                    //*** maskname       ***
                    sMaskNames = sMask.Split(new char[] { ';' });

                    // The mask loop reuses iValue as its counter, so after the loop iValue equals
                    // the number of mask entries.
                    for (iValue = 0; iValue < sMaskNames.Length; iValue++)
                    {
                        sSQLNewMask = "";
                        sMaskItem = sMaskNames[iValue];
                        // Doubling apostrophes keeps masks such as it's inside the quoted
                        // literals.
                        sMaskItem = sMaskItem.Replace("'", "''");

                        if (sMaskItem == "" || sMaskItem == "*.*" || sMaskItem == "*")
                        {
                        }
                        else
                        {
                            if (sMaskItem.IndexOf('*') >= 0)
                            {
                                sSQLNewMask = sMaskItem.Trim().Replace("*", "%");

                                if (sSQLOrMasks != null) sSQLOrMasks = sSQLOrMasks + " OR ";

                                if (!sSQLNewMask.Contains("."))
                                {
                                    if (!sSQLNewMask.StartsWith("%")) sSQLNewMask = "%" + sSQLNewMask;
                                    if (!sSQLNewMask.EndsWith("%")) sSQLNewMask = sSQLNewMask + "%";

                                    // An undotted * mask matches OrigName only here. Example: tmp*
                                    // becomes OrigName Like '%tmp%'.
                                    sSQLOrMasks = sSQLOrMasks + " (" + sViewName + ".OrigName Like '" + sSQLNewMask +
                                        "')";
                                }
                                else
                                {
                                    if (!sSQLNewMask.Contains("%"))
                                    {
                                        sSQLNewMask = "%" + sSQLNewMask;
                                        sSQLNewMask = sSQLNewMask.Replace(".", "%.");
                                    }
                                    // SUBSTRING from FileIndex + 2 for len(OrigName) − FileIndex
                                    // characters takes the text after the separator. Example: if
                                    // FileIndex holds the 0-based index of the last backslash,
                                    // C:\data\a.txt has FileIndex 7, so the slice starts at
                                    // 1-based position 9 and yields a.txt.
                                    sSQLOrMasks = sSQLOrMasks + " ((SUBSTRING(" + sViewName + ".OrigName, " + sViewName +
                                        ".FileIndex + 2, len(" + sViewName + ".OrigName) - " + sViewName +
                                        ".FileIndex)) Like '" + sSQLNewMask + "') ";
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(sSQLNewMask)) sSQLNewMask = sMaskItem.Trim();

                                if (sSQLOrMasks != null) sSQLOrMasks = sSQLOrMasks + " OR ";
                                if (!sSQLNewMask.Contains("."))
                                {
                                    if (!sSQLNewMask.StartsWith("%")) sSQLNewMask = "%" + sSQLNewMask;
                                    if (!sSQLNewMask.EndsWith("%")) sSQLNewMask = sSQLNewMask + "%";

                                    // The pattern here is built from the quote-escaped sMaskItem, not
                                    // from sSQLNewMask.
                                    sSQLOrMasks = sSQLOrMasks + " (" + sViewName + ".OrigName Like '%" + sMaskItem + "%')";
                                }
                                else
                                {
                                    if (!sSQLNewMask.Contains("%"))
                                    {
                                        sSQLNewMask = "%" + sSQLNewMask;
                                        sSQLNewMask = sSQLNewMask.Replace(".", "%.");
                                    }

                                    // The same file-name slice as the * branch, used for dotted
                                    // masks without *. Example: a.txt becomes %a%.txt here.
                                    sSQLOrMasks = sSQLOrMasks + " ((SUBSTRING(" + sViewName + ".OrigName, " + sViewName +
                                        ".FileIndex + 2, len(" + sViewName + ".OrigName) - " + sViewName +
                                        ".FileIndex)) Like '" + sSQLNewMask + "') ";
                                }
                            }
                        }
                    }

                    if (sSQLOrMasks != null) sSQLOrMasks = "(" + sSQLOrMasks + ")";

                    // Status 2 and a non-null Filename are required by both the marking pass and
                    // the final selection.
                    sSQLFilter = "(" + sViewName + ".Status = 2) AND (" + sViewName + ".Filename IS NOT NULL)";

                    // Update Stats in Catalog
                    if (Manager.IsRestoreAll && !Manager.IsResumeRestoreAll)
                    {
                        // Only Batch 1 of a fresh restore-all run writes marks; resumed runs keep
                        // the existing ones.
                        if (Manager.SelectedBatch.Replace("Batch ", "") == "1")
                        {
                            sNewSQL = "";

                            if (lngSetID == 0)
                            {
                                // Writes -1 into the bit column, which SQL Server stores as 1.
                                // That matches the Restore = 1 tests used when counting and
                                // selecting.
                                sNewSQL = "Update [Catalog] Set [Restore] = -1 Where [ID] In (SELECT ";
                                sNewSQL = sNewSQL + sViewName + ".[ID] from " + sViewName;
                                if (sSQLOrMasks == null)
                                    sNewSQL = sNewSQL + " WHERE " + sSQLFilter;
                                else
                                    sNewSQL = sNewSQL + " WHERE (" + sSQLOrMasks + " AND " + sSQLFilter + ")";
                                if (dtSQL != null) sNewSQL += dtSQL;
                                sNewSQL += ")";
                            }
                            else
                            {
                                sNewSQL = "Update [Catalog] Set [Restore] = -1 Where [ID] In (SELECT ";
                                sNewSQL = sNewSQL + sViewName + ".[ID] from " + sViewName + " WHERE (";
                                if (sSQLSet != null) sNewSQL += sSQLSet;
                                if (sSQLExt != null) sNewSQL = sNewSQL + " AND " + sSQLExt;
                                if (sSQLOrMasks != null) sNewSQL = sNewSQL + " AND " + sSQLOrMasks;
                                sNewSQL = sNewSQL + " AND " + sSQLFilter;
                                if (dtSQL != null) sNewSQL += dtSQL;
                                sNewSQL += "))";
                            }

                            if (!string.IsNullOrEmpty(sNewSQL))
                            {
                                try
                                {
                                    sqlconn = new SqlConnection(_ConnString);
                                    sqlcmd = new SqlCommand(sNewSQL, sqlconn);
                                    sqlconn.Open();
                                    sqlcmd.CommandTimeout = 0;
                                    sqlcmd.ExecuteNonQuery();
                                    sqlconn.Close();
                                    sqlcmd = null;
                                }
                                catch (Exception excp)
                                {
                                    Manager.WriteLog("Error - " + excp.Message);
                                }
                            }
                            Manager.WriteLog("sNewSQL - " + sNewSQL);
                        }
                    }

                    if (Manager.IsRestoreAll)
                    {
                        // After marking, Batch 1 records the marked file count and byte total in
                        // Manager, after a two-second pause. Failures are swallowed and leave the
                        // previous values.
                        if (Manager.SelectedBatch.Replace("Batch ", "") == "1")
                        {
                            sNewSQL = "";

                            Thread.Sleep(2000);
                            try
                            {
                                // Sum is null when nothing is marked, and the code below maps that
                                // case to 0 bytes.
                                sNewSQL = "Select count(*) As CNT, Sum(OrigSize) As [OrigSize] from [Catalog] Where [Restore] = 1";
                                DataTable dt = new DataTable();
                                dt = get_Data(sNewSQL);
                                if (dt != null)
                                {
                                    if (dt.Rows.Count > 0)
                                    {
                                        Manager.raBytesSelected = dt.Rows[0]["OrigSize"] == DBNull.Value ? 0 : Convert.ToInt64(dt.Rows[0]["OrigSize"].ToString());
                                        Manager.raFilesSelected = Convert.ToInt64(dt.Rows[0]["CNT"].ToString());

                                        Manager.WriteLog("Manager.raFilesSelected : " + Manager.raFilesSelected.ToString());
                                        Manager.WriteLog("Manager.raBytesSelected : " + Manager.raBytesSelected.ToString());
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    /******************** 3rd querry for finla recordset - latest only or all files */


                    //*** Create/Recreate Final Query Mask - Start ***
                    if (lngSetID == 0)
                    {
                        // The final SELECT takes TOP n from the INI BatchSize for batch runs, then
                        // applies the masks, filter and date conditions built above.
                        sNewSQL = "SELECT ";

                        if (Manager.IsBatch)
                        {
                            IniFile objIniFile = new IniFile(Manager.iniConfigDBpath);
                            string strBatchSize = "";
                            strBatchSize = objIniFile.IniReadValue("Login", "BatchSize");
                            if (!string.IsNullOrEmpty(strBatchSize))
                            {
                                sNewSQL = sNewSQL + "TOP " + strBatchSize + " ";
                            }
                        }

                        sNewSQL = sNewSQL + sViewName + ".* from " + sViewName;
                        if (sSQLOrMasks == null)
                            sNewSQL = sNewSQL + " WHERE " + sSQLFilter;
                        else
                            sNewSQL = sNewSQL + " WHERE (" + sSQLOrMasks + " AND " + sSQLFilter + ")";
                        if (dtSQL != null) sNewSQL += dtSQL;
                    }
                    else
                    {
                        sNewSQL = "SELECT ";

                        if (Manager.IsBatch)
                        {
                            IniFile objIniFile = new IniFile(Manager.iniConfigDBpath);
                            string strBatchSize = "";
                            strBatchSize = objIniFile.IniReadValue("Login", "BatchSize");
                            if (!string.IsNullOrEmpty(strBatchSize))
                            {
                                sNewSQL = sNewSQL + "TOP " + strBatchSize + " ";
                            }
                        }
                        sNewSQL = sNewSQL + sViewName + ".* from " + sViewName + " WHERE (";
                        if (sSQLSet != null) sNewSQL += sSQLSet;
                        if (sSQLExt != null) sNewSQL = sNewSQL + " AND " + sSQLExt;
                        if (sSQLOrMasks != null) sNewSQL = sNewSQL + " AND " + sSQLOrMasks;
                        sNewSQL = sNewSQL + " AND " + sSQLFilter;
                        if (dtSQL != null) sNewSQL += dtSQL;

                        sNewSQL += ") ";
                    }

                    // Later batches page with the same descending-ID scan and cutoff as
                    // RestoreQuery. Example: BatchSize 100 and Batch 2 stop at row 100 and keep
                    // IDs below it.
                    if (Manager.IsBatch)
                    {
                        if (!string.IsNullOrEmpty(Manager.SelectedBatch))
                        {
                            IniFile objIniFile = new IniFile(Manager.iniConfigDBpath);
                            string strBatchSize = "";
                            strBatchSize = objIniFile.IniReadValue("Login", "BatchSize");

                            double dblBatchWhere = 0;
                            if (Manager.SelectedBatch.Replace("Batch ", "") == "1")
                            {
                                dblBatchWhere = 0;
                            }
                            else
                            {
                                string sBatchSQL;
                                sBatchSQL = sNewSQL;
                                // TOP n is removed from the scan copy so the count runs over every
                                // matching row.
                                sBatchSQL = sBatchSQL.Replace("TOP " + strBatchSize, "");
                                sBatchSQL = sBatchSQL + " ORDER BY " + sViewName + ".ID DESC";
                                DataTable dtBatchRows = new DataTable();
                                dtBatchRows = get_Data(sBatchSQL);
                                if (dtBatchRows != null)
                                {
                                    if (dtBatchRows.Rows.Count > 0)
                                    {
                                        double dblRowNo = 0;
                                        for (int i = 0; i < dtBatchRows.Rows.Count; i++)
                                        {
                                            dblRowNo += 1;
                                            dblBatchWhere = Convert.ToInt64(dtBatchRows.Rows[i]["ID"].ToString());
                                            if (dblRowNo == Convert.ToInt64(strBatchSize) * (Convert.ToInt64(Manager.SelectedBatch.Replace("Batch ", "")) - 1))
                                            {
                                                dblRowNo = 0;
                                                break;
                                            }
                                        }
                                    }
                                }
                                dtBatchRows = null;
                            }
                            if (Manager.IsRestoreAll)
                            {
                                // Restore-all batches require Restore = 1, the value the marking
                                // pass stored.
                                sNewSQL = sNewSQL + " AND " + sViewName + ".[Restore] = 1";
                            }
                            if (dblBatchWhere > 0)
                            {
                                if (!string.IsNullOrEmpty(strBatchSize))
                                {
                                    sNewSQL = sNewSQL + " AND (" + sViewName + ".ID < " + dblBatchWhere.ToString() + ")";
                                }
                            }
                            sNewSQL = sNewSQL + " ORDER BY " + sViewName + ".ID DESC";
                        }
                    }
                    else
                    {
                        if (Manager.IsRestoreAll)
                        {
                            // Non-batch restore-all runs keep only marked rows and order by ID
                            // DESC; other queries order by OrigName.
                            sNewSQL = sNewSQL + " AND " + sViewName + ".[Restore] = 1";
                        }
                        if (Manager.IsRestoreAll)
                            sNewSQL = sNewSQL + " ORDER BY " + sViewName + ".ID DESC";
                        else
                            sNewSQL = sNewSQL + " ORDER BY " + sViewName + ".OrigName ";
                    }
                    try
                    {

                        Manager.WriteLog("QUERY 8 - " + sNewSQL);
                        // This connection stays open for the returned reader.
                        // CommandBehavior.CloseConnection closes it when the reader is closed.
                        sqlconn = new SqlConnection(_ConnString);
                        sqlcmd = new SqlCommand(sNewSQL, sqlconn);
                        sqlcmd.CommandTimeout = 0;
                        sqlconn.Open();
                        // The caller must close the returned reader, because that is the only
                        // point where this connection is released.
                        myReader = sqlcmd.ExecuteReader(CommandBehavior.CloseConnection);
                    }
                    catch (Exception excp)
                    {
                        Manager.WriteLog("Error in QUERY 8 - " + excp.Message);
                    }
                }
                catch (Exception excp)
                {
                    Manager.WriteLog("Error in RestoreQuery_SQL() - " + excp.Message);
                }
            }

            // Null when any step up to the final ExecuteReader failed.
            return myReader;
        }

    }

}
