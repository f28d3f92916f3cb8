/*
 * Finds the newest catalog backup, either in a local folder tree or through the DR.ini file on the
 * FTP server, and fills the form from an override INI file. It also decrypts and pads keys, writes
 * database settings to the registry, locates the SQL Server data folder and instance list, and
 * logs in to the FTP server, failing over across the configured addresses. The folder scanners
 * return the chosen folder and pass the chosen file back through a ref argument; on failure they
 * log instead of throwing. Login relies on shared fields: CurrentServer keeps the split address
 * list and a failover index, and DoLogin resets that index before each attempt. Progress is shown
 * through setDisplayText.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Win32;

namespace garleRix
{
    public partial class frmEncryptionKey : System.Windows.Forms.Form
    {
        /// <summary>
        /// Gets the Latest Catalog Database from  the Given Path
        /// </summary>
        /// <param name="strPath">String containing Path of MDF/MDB File</param>
        /// <param name="strLatestMDB">String containing Latest MDF/MDB File</param> 
        /// <returns>String containing the Latest Catalog Folder</returns>
        string GetLatestFolderSQL(string strPath, ref string strLatestMDB)
        {
            DirectoryInfo mdiFolder;
            DirectoryInfo[] lstFolders;
            FileInfo[] lstFiles;
            // Starting from DateTime.MinValue means the first matching file always wins its
            // comparison.
            DateTime dtmMaxDate = System.DateTime.MinValue;
            // Stays null unless a matching file is found, and the caller can test the return value
            // for that; strLatestMDB is then left exactly as passed in.
            string strLatestFolder = null;
            try
            {
                mdiFolder = new DirectoryInfo(strPath);
                if ((mdiFolder.Exists))
                {
                    lstFolders = mdiFolder.GetDirectories();
                    if ((lstFolders.Length > 0))
                    {
                        rbManager.WriteLog("Scanning Root Folder...");
                        foreach (DirectoryInfo fold in lstFolders) {
                            // Only files directly in the subfolder are matched, and the pattern
                            // ends in that subfolder's own name. For example, folder 'A7' matches
                            // 'backup!mdf1.A7' but not a file ending in another folder's name.
                            lstFiles = fold.GetFiles("backup!mdf*." + fold.Name, System.IO.SearchOption.TopDirectoryOnly);
                            foreach (FileInfo fle in lstFiles) {
                                // A strict greater-than keeps the first file seen when two share a
                                // write time. The single winner across all subfolders sets both
                                // the returned folder and strLatestMDB, so the two always come
                                // from the same pick.
                                if (fle.LastWriteTime > dtmMaxDate) {
                                    dtmMaxDate = fle.LastWriteTime;
                                    strLatestFolder = fold.FullName;
                                    strLatestMDB = fle.FullName;
                                }
                            }
                        }
                        // Reached when subfolders exist but none of them holds a matching file.
                        if (strLatestFolder == null)
                            rbManager.WriteLog("Selected Folder doesn't have any Catalog File, Please select a different folder");
                    }
                    else
                        rbManager.WriteLog("User Root Folder doesn't have any data in it, Please select a different folder");
                }
                else
                    rbManager.WriteLog("User Root Folder doesn't exist, Please select a different folder");
            }
            catch (Exception ex)
            {
                // An error such as denied access to one subfolder is logged, and whatever had been
                // chosen before it is still returned (null if nothing yet).
                rbManager.WriteLog("Error in retrieving latest folder, Error: " + ex.Message);
            }
            return strLatestFolder;
        }

        /// <summary>
        /// Gets the Latest Catalog Database from  the Given Path
        /// </summary>
        /// <param name="strPath">String containing Path of MDF/MDB File</param>
        /// <param name="strLatestMDB">String containing Latest MDF/MDB File</param>
        /// <param name="strLatestFold">String containing Path of Folder</param>
        /// <returns>String</returns>
        string GetLatestFolderSQLNew(string strPath, ref string strLatestMDB, string strLatestFold)
        {
            DirectoryInfo mdiFolder;
            DirectoryInfo[] lstFolders;
            FileInfo[] lstFiles;
            DateTime dtmMaxDate = System.DateTime.MinValue;
            string strLatestFolder = null;
            DirectoryInfo fold;
            try
            {
                mdiFolder = new DirectoryInfo(strPath);
                if ((mdiFolder.Exists))
                {
                    lstFolders = mdiFolder.GetDirectories();
                    if ((lstFolders.Length > 0))
                    {
                        rbManager.WriteLog("Scanning Root Folder...");
                        // The root must still have at least one subfolder, but only the named
                        // subfolder strLatestFold is searched. Its path is strLatestFold appended
                        // to rbManager.AppendBS(strPath).
                        fold = new DirectoryInfo(rbManager.AppendBS(strPath) + strLatestFold);
                        // If that subfolder does not exist, GetFiles throws
                        // DirectoryNotFoundException. The catch logs it and the method returns
                        // null.
                        lstFiles = fold.GetFiles("backup!mdf*." + fold.Name, System.IO.SearchOption.TopDirectoryOnly);
                        
                        // Same newest-file rule as GetLatestFolderSQL, limited to the one folder.
                        foreach (FileInfo fle in lstFiles) {
                            if (fle.LastWriteTime > dtmMaxDate) {
                                dtmMaxDate = fle.LastWriteTime;
                                strLatestFolder = fold.FullName;
                                strLatestMDB = fle.FullName;
                            }
                        }
                        if (strLatestFolder == null)
                            rbManager.WriteLog("Selected Folder doesn't have any Catalog File, Please select a different folder");
                    }
                    else
                        rbManager.WriteLog("User Root Folder doesn't have any data in it, Please select a different folder");
                }
                else
                    rbManager.WriteLog("User Root Folder doesn't exist, Please select a different folder");
            }
            catch (Exception ex)
            {
                rbManager.WriteLog("Error in retrieving latest folder, Error: " + ex.Message);
            }
            return strLatestFolder;
        }
        /// <summary>
        /// Gets the Latest Folder from Server INI File
        /// </summary>
        /// <param name="strLatestMDB">String containing Latest MDF/MDB File</param>
        /// <param name="strLatestFold">String containing Path of Folder</param>
        /// <returns>String</returns>
        public string GetServerLatestFolderfromINI(ref string strLatestMDB, string strLatestFold)
        {
            // There are three outcomes. Null means nothing was determined: an exception, a cancel,
            // or a DR.ini with no SubFolder value. An empty string means DR.ini is absent on the
            // server or never arrived locally. Otherwise the trimmed SubFolder value is returned.
            string retval = null;
            rbManager.WriteLog("Searching for latest catalog on Server(DR)...");
            bool bRetVal;
            try
            {
                // Only the status text differs between the DR command-line mode and other runs;
                // the lookup itself is the same.
                if (Manager.sCommArg == "DR")
                {
                    setDisplayText(getcultureText(rbManager.langfile,"DR", "sMsg114", "Reading Latest folder from DR.ini ..."));
                }
                else
                {
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg115", "Identifying DR.ini ..."));
                }
                rbManager.WriteLog("Downloading DR.ini File...");
                bRetVal = false; long fsz = 0;
                // A failed size query counts as a zero size. So an unreachable or missing DR.ini
                // takes the empty-string path rather than the catch.
                try { fsz = ftpClient.GetSize("DR.ini"); } catch (Exception) { fsz = 0; }
                if (fsz > 0)
                {
                    // The file is downloaded into the temp folder taken from the server settings
                    // form. Its boolean result is only logged; the existence of the local file
                    // decides what happens next.
                    bRetVal = DlFile(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"), "DR.ini","");
                    rbManager.WriteLog("Downloading DR.ini - rtn - " + bRetVal.ToString());
                    System.Threading.Thread.Sleep(1000);
                    rbManager.WriteLog("Reading Latest Folder from DR.ini File...");
                    // Checked after a one-second pause; if the download left no local copy the
                    // result is the empty string.
                    if ((File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"))))
                    {
                        IniFile myIni = new IniFile(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"));
                        string tmpData = myIni.IniReadValue("DR", "SubFolder");
                        // An empty SubFolder leaves retval null, which the end of the method
                        // reports as no catalog found.
                        if (tmpData != "")
                        {
                            retval = tmpData.Trim();
                        }
                    }
                    else
                    {
                        retval = "";
                    }
                }
                else
                {
                    retval = "";
                }
                
                // A cancel returns null at once, before the local DR.ini copy is removed.
                if (bCancelled)
                    return null;
                if ((File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"))))
                {
                    File.Delete(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"));
                }
            }
            catch (Exception ex)
            {
                rbManager.WriteLog("Error in searching for latest folder in DR.ini, Error: " + ex.Message);
            }
            // An empty string is not null, so an absent DR.ini still shows the retrieving text.
            // Only null clears the status line.
            if (retval == null) {
                rbManager.WriteLog("No Catalog found on the Server");
                setDisplayText("");
            }
            else {
                if (Manager.sCommArg == "DR") { 
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg116", "Retrieving DR.ini from Server ..."));
                }       
                else
                {
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg116", "Retrieving DR.ini from Server ..."));
                }      
            }
            return retval;
        }
        /// <summary>
        /// Reads the Override DR INI File
        /// </summary>
        /// <param name="inipath">String containing Path of Ini File</param>
        /// <returns>Boolean if the file was read</returns>
        public bool ReadOverrideDR(string inipath)
        {
            try
            {
                IniFile myIni = new IniFile(inipath);
                string tmpData = myIni.IniReadValue("Override", "ServerURL");
                // ServerURL and ServerPort replace the text boxes only when present; otherwise the
                // form keeps what it already held.
                if (tmpData != "")
                {
                    txtFTPURL.Text = tmpData.Trim();
                }
                tmpData = myIni.IniReadValue("Override", "ServerPort");
                if (tmpData != "")
                {
                    txtFTPPort.Text = tmpData.Trim();
                }
                // OverrideSet is assigned on every successful read, including when its trimmed
                // value is empty.
                rbManager.strOverrideRoot = myIni.IniReadValue("Override", "OverrideSet").Trim();
                // True means only that no exception occurred, not that any override key was
                // present.
                return true;
            }
            catch (Exception e)
            {
                rbManager.WriteLog("Error in reading OverrideDR.INI(). Err : " + e.Message);
                return false;
            }
        }
        /// <summary>
        /// Gets the Latest Folder for the Catalog Database
        /// </summary>
        /// <param name="strPath">String containing Path of MDF/MDB File</param>
        /// <param name="strLatestMDB">String containing Latest MDF/MDB File</param>
        /// <returns>String</returns>
        public string GetLatestFolder_Access(string strPath, ref string strLatestMDB)
        {
            DirectoryInfo mdiFolder;
            DirectoryInfo[] lstFolders;
            FileInfo[] lstFiles;
            DateTime dtmMaxDate = System.DateTime.MinValue;
            string strLatestFolder = null;
            try
            {
                mdiFolder = new DirectoryInfo(strPath);
                if ((mdiFolder.Exists))
                {
                    lstFolders = mdiFolder.GetDirectories();
                    if ((lstFolders.Length > 0))
                    {
                        rbManager.WriteLog("Scanning Root Folder...");
                        foreach (DirectoryInfo fold in lstFolders) {
                            // Same newest-file scan as GetLatestFolderSQL, but matching
                            // 'backup!mdb*.' plus the folder name. For example, folder 'A7'
                            // matches 'backup!mdb1.A7'.
                            lstFiles = fold.GetFiles("backup!mdb*." + fold.Name, System.IO.SearchOption.TopDirectoryOnly);
                            foreach (FileInfo fle in lstFiles) {
                                if (fle.LastWriteTime > dtmMaxDate) {
                                    dtmMaxDate = fle.LastWriteTime;
                                    strLatestFolder = fold.FullName;
                                    strLatestMDB = fle.FullName;
                                }
                            }
                        }
                        // Reached when no subfolder holds a matching file; strLatestMDB is left
                        // unchanged.
                        if (strLatestFolder == null)
                            rbManager.WriteLog("Selected Folder doesn't have any Catalog File, Please select a different folder");
                    }
                    else
                        rbManager.WriteLog("User Root Folder doesn't have any data in it, Please select a different folder");
                }
                else
                    rbManager.WriteLog("User Root Folder doesn't exist, Please select a different folder");
            }
            catch (Exception ex)
            {
                rbManager.WriteLog("Error in retrieving latest folder, Error: " + ex.Message);
            }
            return strLatestFolder;
        }
        /// <summary>
        /// Gets the Latest Folder for the Catalog Database
        /// </summary>
        /// <param name="strPath">String containing Path of MDF/MDB File</param>
        /// <param name="strLatestMDB">String containing Latest MDF/MDB File</param>
        /// <param name="strLatestFold">String containing Folder Path</param>
        /// <returns>String</returns>
        public string GetLatestFolder_AccessNew(string strPath, ref string strLatestMDB, string strLatestFold)
        {
            DirectoryInfo mdiFolder;
            DirectoryInfo[] lstFolders;
            FileInfo[] lstFiles;
            DateTime dtmMaxDate = System.DateTime.MinValue;
            string strLatestFolder = null;
            DirectoryInfo fold;
            try
            {
                mdiFolder = new DirectoryInfo(strPath);
                if ((mdiFolder.Exists))
                {
                    lstFolders = mdiFolder.GetDirectories();
                    if ((lstFolders.Length > 0))
                    {
                        rbManager.WriteLog("Scanning Root Folder...");
                        // Only the named subfolder under strPath is searched, after the root is
                        // checked to have subfolders. A missing subfolder throws into the catch
                        // and the method returns null.
                        fold = new DirectoryInfo(rbManager.AppendBS(strPath) + strLatestFold);
                        lstFiles = fold.GetFiles("backup!mdb*." + fold.Name, System.IO.SearchOption.TopDirectoryOnly);
                        // The newest matching file by write time wins, with ties kept by first
                        // seen.
                        foreach (FileInfo fle in lstFiles) {
                            if (fle.LastWriteTime > dtmMaxDate) {
                                dtmMaxDate = fle.LastWriteTime;
                                strLatestFolder = fold.FullName;
                                strLatestMDB = fle.FullName;
                            }
                        }
                        if (strLatestFolder == null)
                            rbManager.WriteLog("Selected Folder doesn't have any Catalog File, Please select a different folder");
                    }
                    else
                        rbManager.WriteLog("User Root Folder doesn't have any data in it, Please select a different folder");
                }
                else
                    rbManager.WriteLog("User Root Folder doesn't exist, Please select a different folder");
            }
            catch (Exception ex)
            {
                rbManager.WriteLog("Error in retrieving latest folder, Error: " + ex.Message);
            }
            return strLatestFolder;
        }
        /// <summary>
        /// Calls the Decryption of the Key
        /// </summary>
        /// <param name="strInput">String containing encrypted key</param>
        /// <param name="strKey">String containing Key</param>
        /// <returns>Decrypted Key</returns>
        public string DxStringEncrypt(string strInput, string strKey)
        {
            // Returns the decrypted string on success
            //    or empty string on fail

            RBSysLibNet82.cCryptoSys ccryptoSys = new RBSysLibNet82.cCryptoSys();
            ccryptoSys = null;
            ccryptoSys = new RBSysLibNet82.cCryptoSys();

            rbManager.WriteLog("Calling DxStringEncrypt()...");

            string sRet = null;
            try
            {
                // Only the lengths of input, key and result are logged, never their contents, and
                // only when DR logging is on.
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("strInput length : " + (strInput == null ? 0 : strInput.Length));
                    rbManager.WriteLog("strKey length : " + (strKey == null ? 0 : strKey.Length));
                }
                // The result comes from DxxDecrypt and is passed back as returned. The
                // empty-string result is produced here only when an exception is thrown.
                sRet = ccryptoSys.DxxDecrypt(strInput, strKey);
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("strRet length : " + (sRet == null ? 0 : sRet.Length));
                }
                ccryptoSys = null;
            }
            catch (Exception ex)
            {
                sRet = "";
                rbManager.WriteLog("Error in DxStringEncrypt() - " + ex.Message);
            }

            return sRet;
        }
        /// <summary>
        /// Adds Padding to Encrypted Key
        /// </summary>
        /// <param name="strKey">String containing Key</param>
        /// <param name="intType">Integer containing Type of Cryptography Services</param>
        /// <returns>Padded Encrypted Key</returns>
        public static string CheckandAddKeyLength(string strKey, int intType)
        {
            // Zero means no target length, which is what any type code not listed below gets.
            int intLength = 0;
            string sReturn = strKey;

            try
            {
                // Type codes map to key lengths: 0 and 2 give 8, 5 gives 16, 3 and 6 give 24, and
                // 7 gives 32. Any other code leaves the key untouched.
                switch (intType)
                {
                    case 0:
                        intLength = 8;
                        break;
                    case 2:
                        intLength = 8;
                        break;
                    case 3:
                        intLength = 24;
                        break;
                    case 5:
                        intLength = 16;
                        break;
                    case 6:
                        intLength = 24;
                        break;
                    case 7:
                        intLength = 32;
                        break;
                }

                // Appends the one-character literal until the target length is reached; a longer
                // key is neither cut nor changed. For example, a 10-character key with type 5 gets
                // 6 characters appended to reach 16, and a 20-character key with type 0 stays at
                // 20.
                if (intLength > 0)
                    for (; sReturn.Length < intLength; sReturn += Convert.ToChar("Û"))
                    { }
            }
            catch (Exception ex)
            {
                // A null key with a listed type throws on Length and is logged here. The null is
                // then returned as is.
                rbManager.WriteLog("Error in CheckandAddKeyLength()..." + ex.Message);
            }

            return sReturn;
        }
        /// <summary>
        /// Writes Required keys used in Remote Backup to Registry
        /// </summary>
        private void WriteRegistry()
        {
            try
            {
                //Call the Write for Registry
                rbManager.WriteLog("CALLING WriteRegistry() . . . - ");
                // Writes five string values under the HKLM Settings key: DBType fixed at '1', then
                // database name, server (the instance combo's text), user and password from the
                // form. Each write goes through the overload, which catches its own errors, so one
                // failed value does not stop the next.
                WriteRegistry(Registry.LocalMachine, "SOFTWARE\\FennoVik, Inc.\\Remote Backup\\Settings", "DBType", "1");
                WriteRegistry(Registry.LocalMachine, "SOFTWARE\\FennoVik, Inc.\\Remote Backup\\Settings", "DBName", txtSQLDatabase.Text);
                WriteRegistry(Registry.LocalMachine, "SOFTWARE\\FennoVik, Inc.\\Remote Backup\\Settings", "DBServer", cmbListofInstances.Text);
                WriteRegistry(Registry.LocalMachine, "SOFTWARE\\FennoVik, Inc.\\Remote Backup\\Settings", "DBUser", txtSQLUsername.Text);
                WriteRegistry(Registry.LocalMachine, "SOFTWARE\\FennoVik, Inc.\\Remote Backup\\Settings", "DBPass", txtSQLPassword.Text);
                rbManager.WriteLog("WriteRegistry() end . . . - ");
            }
            catch (Exception e)
            {
                rbManager.WriteLog("Error in WriteRegistry() - " + e.Message);
            }
        }
        /// <summary>
        /// Writes Required key used in Remote Backup to Registry
        /// </summary>
        /// <param name="node">String containing RegKey</param>
        /// <param name="nodepath">String containing Registry Path</param>
        /// <param name="keyname">String containing Registry Key</param>
        /// <param name="nodevalue">String containing Return Value</param>
        public void WriteRegistry(RegistryKey node, string nodepath, string keyname, string nodevalue)
        {
            try
            {
                // OpenSubKey with write access returns null when the key does not exist, so a
                // missing key is not created. The null then throws on SetValue and is logged.
                // Lacking rights to write under HKLM ends in the same catch.
                using (RegistryKey nodekey = node.OpenSubKey(nodepath, true))
                    nodekey.SetValue(keyname, nodevalue);
            }
            catch (Exception e)
            {
                rbManager.WriteLog("Error in WriteRegistry() - " + e.Message);
            }
        }
        /// <summary>
        /// Gets the Datafile Path of the SQL database
        /// </summary>
        /// <param name="InstanceName">String containing SQL Instance Name</param>
        /// <param name="sDBServer">String containing SQL Server</param>
        /// <returns>String</returns>
        public string GetDataFilePath(string InstanceName, string sDBServer)
        {
            if (Manager.bsDRLog)
            {
                // Traces the inputs only when DR logging is on.
                rbManager.WriteLog("Calling GetDataFilePath()...");
                rbManager.WriteLog("GetDataFilePath(). --> InstanceName : " + InstanceName);
                rbManager.WriteLog("GetDataFilePath(). --> sDBServer : " + sDBServer);
            }
            string sSQLOrgPath = "";
            string sInstanceValue = "";
            
            try
            {
                try
                {
                    // First maps the instance name to the instance's registry folder name, stored
                    // as the value named InstanceName under Instance Names\SQL. The lookup falls
                    // back in order: native path, Wow6432Node path, then the RegistryUtility 32
                    // reader on the Wow6432Node key and the 64 reader on the native key. Any
                    // exception here is ignored and leaves sInstanceValue empty.
                    sInstanceValue = Disaster.ReadRegistry(Registry.LocalMachine, @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL", InstanceName);
                    if (sInstanceValue == "")
                        sInstanceValue = Disaster.ReadRegistry(Registry.LocalMachine, @"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\Instance Names\SQL", InstanceName);
                    if (sInstanceValue == "") {
                        Microsoft.Win32.RegistryKey rootkey = Microsoft.Win32.Registry.LocalMachine;
                        Microsoft.Win32.RegistryKey nodekey = rootkey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL");
                        Microsoft.Win32.RegistryKey nodekey64 = rootkey.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\Instance Names\SQL");

                        sInstanceValue = RegistryUtility.GetRegKey32(nodekey64, InstanceName);
                        if (sInstanceValue == "")
                            sInstanceValue = RegistryUtility.GetRegKey64(nodekey, InstanceName);
                    }
                }
                catch (Exception) { }
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("GetDataFilePath(). --> sInstanceValue : " + sInstanceValue);
                }
                try
                {
                    // With the instance folder known, the BackupDirectory value under its
                    // MSSQLServer key is tried first, with the same four-step fallback. An empty
                    // sInstanceValue makes these paths point at no instance, so they usually come
                    // back empty.
                    sSQLOrgPath = Disaster.ReadRegistry(Registry.LocalMachine, @"SOFTWARE\Microsoft\Microsoft SQL Server\" + sInstanceValue + @"\MSSQLServer", "BackupDirectory");
                    if (sSQLOrgPath == "")
                        sSQLOrgPath = Disaster.ReadRegistry(Registry.LocalMachine, @"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\" + sInstanceValue + @"\MSSQLServer", "BackupDirectory");
                    if (sSQLOrgPath == "")
                    {
                        Microsoft.Win32.RegistryKey rootkey = Microsoft.Win32.Registry.LocalMachine;
                        Microsoft.Win32.RegistryKey nodekey = rootkey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\" + sInstanceValue + @"\MSSQLServer");
                        Microsoft.Win32.RegistryKey nodekey64 = rootkey.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\" + sInstanceValue + @"\MSSQLServer");

                        sSQLOrgPath = RegistryUtility.GetRegKey32(nodekey64, "BackupDirectory");
                        if (sSQLOrgPath == "")
                            sSQLOrgPath = RegistryUtility.GetRegKey64(nodekey, "BackupDirectory");
                    }
                }
                catch (Exception) { }
                // Setup\SQLPath is read only when no backup directory was found, and it is used
                // without trimming.
                if (sSQLOrgPath == "")
                {
                    try
                    {
                        sSQLOrgPath = Disaster.ReadRegistry(Registry.LocalMachine, @"SOFTWARE\Microsoft\Microsoft SQL Server\" + sInstanceValue + @"\Setup", "SQLPath");
                        if (sSQLOrgPath == "")
                            sSQLOrgPath = Disaster.ReadRegistry(Registry.LocalMachine, @"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\" + sInstanceValue + @"\Setup", "SQLPath");
                        if (sSQLOrgPath == "")
                        {
                            Microsoft.Win32.RegistryKey rootkey = Microsoft.Win32.Registry.LocalMachine;
                            Microsoft.Win32.RegistryKey nodekey = rootkey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\" + sInstanceValue + @"\Setup");
                            Microsoft.Win32.RegistryKey nodekey64 = rootkey.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\" + sInstanceValue + @"\Setup");

                            sSQLOrgPath = RegistryUtility.GetRegKey32(nodekey64, "SQLPath");
                            if (sSQLOrgPath == "")
                                sSQLOrgPath = RegistryUtility.GetRegKey64(nodekey, "SQLPath");
                        }
                    }
                    catch (Exception) { }
                }
                else
                {
                    // The backup directory is turned into its parent. A trailing backslash is
                    // added and every '\Backup\' is removed: 'D:\SQL\MSSQL\Backup' becomes
                    // 'D:\SQL\MSSQL\Backup\' and then 'D:\SQL\MSSQL'.
                    sSQLOrgPath += "\\";
                    sSQLOrgPath = sSQLOrgPath.Replace("\\Backup\\", "");
                }

                // Either registry result gets '\DATA' appended, so 'D:\SQL\MSSQL' gives
                // 'D:\SQL\MSSQL\DATA'.
                if (sSQLOrgPath != "")
                {
                    sSQLOrgPath += "\\DATA";
                }
                else
                {
                    // With nothing found in the registry, the server itself is asked over Windows
                    // authentication. In master, the sys.database_files row with type 0 is the
                    // data file, and stripping '\master.mdf' from its physical path leaves its
                    // folder.
                    SqlConnection con = new SqlConnection("Data Source=" + sDBServer + ";Initial Catalog=master;Integrated Security=SSPI;");
                    try
                    {
                        SqlCommand com = new SqlCommand();
                        com.Connection = con;
                        com.CommandText = "select physical_name from sys.database_files where type = 0";
                        con.Open();
                        // ExecuteScalar returns the first row's value. If opening, querying or
                        // casting fails, the connection is closed and the path stays empty.
                        string master = (string)com.ExecuteScalar();
                        sSQLOrgPath = master.Replace(@"\master.mdf", "");
                        con.Close();
                    }
                    catch (Exception) { con.Close(); }
                }
            
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("GetDataFilePath(). --> sSQLOrgPath : " + sSQLOrgPath);
                }
                // An empty string means every source failed. Callers get no exception from this
                // method, since the outer catch also returns the path found so far.
                return sSQLOrgPath;
            }
            catch (Exception ex)
            {
                rbManager.WriteLog("Excp(GetDataFilePath()). Ex : " + ex.Message);
                return sSQLOrgPath;
            }
        }
        /// <summary>
        /// Gets Instance of the SQL service
        /// </summary>
        public void GetInstances()
        {
            if (Manager.bsDRLog)
            {
                rbManager.WriteLog("Calling GetInstances()...");
            }

            try
            {
                // All the work is in processValueNames, which fills cmbListofInstances; this
                // wrapper adds logging and a catch.
                processValueNames();
            }
            catch (Exception ex)
            {
                rbManager.WriteLog("Excp(GetInstances()). Ex : " + ex.Message);
            }
        }
        /// <summary>
        /// Gets the Name of the Value Registry Key
        /// </summary>
        private void processValueNames()
        {
            try
            {
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("Calling processValueNames()...");
                }

                // The local machine name forms the display text. The default instance
                // 'MSSQLSERVER' shows as the machine name alone and a named instance as
                // 'MACHINE\NAME', while the Data column keeps the raw instance name.
                string sSName = System.Environment.MachineName;
                System.Data.DataTable dt = new System.Data.DataTable();
                dt.Columns.Add("Data", typeof(System.String));
                dt.Columns.Add("Value", typeof(System.String));
                string[] valuenames;
                try
                {
                    // Reads value names from the native instance key first, then from the
                    // Wow6432Node key. Rows from both are appended in that order, and a failure in
                    // either read is ignored so the other can still add rows.
                    valuenames = RegistryUtility.GetValueNames64(RegistryConst.HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL");
                    if (valuenames != null && valuenames.Length > 0)
                    {
                        foreach (string valuename in valuenames)
                        {
                            if (valuename == "MSSQLSERVER")
                                dt.Rows.Add(valuename, sSName);
                            else
                                dt.Rows.Add(valuename, sSName + @"\" + valuename);
                            if (Manager.bsDRLog)
                            {
                                rbManager.WriteLog("processValueNames(). --> valuename : " + valuename);
                            }
                        }
                    }
                }
                catch (Exception) { }
                
                try
                {
                    valuenames = RegistryUtility.GetValueNames32(RegistryConst.HKEY_LOCAL_MACHINE, @"SOFTWARE\Wow6432Node\Microsoft\Microsoft SQL Server\Instance Names\SQL");
                    if (valuenames != null && valuenames.Length > 0)
                    {
                        foreach (string valuename in valuenames)
                        {
                            if (valuename == "MSSQLSERVER")
                                dt.Rows.Add(valuename, sSName);
                            else
                                dt.Rows.Add(valuename, sSName + @"\" + valuename);
                            if (Manager.bsDRLog)
                            {
                                rbManager.WriteLog("processValueNames(). --> valuename : " + valuename);
                            }
                        }
                    }
                }
                catch (Exception) { }
                

                // The combo is rebound only when at least one instance was found; otherwise its
                // previous items stay. ValueMember and DisplayMember are set before DataSource, so
                // the binding uses them from the start.
                if (dt != null && dt.Rows.Count > 0)
                {
                    cmbListofInstances.ValueMember = "Data";
                    cmbListofInstances.DisplayMember = "Value";
                    cmbListofInstances.DataSource = dt;
                }
            }
            catch (Exception ex)
            {
                rbManager.WriteLog("Excp(processValueNames()). Ex : " + ex.Message);
            }

        }
        /// <summary>
        /// Clears the Fields
        /// </summary>
        private void ClearValues()
        {
            // Clears the FTP connection fields and re-enables the user, password and format
            // controls.
            txtFTPURL.Text = "";
            txtFTPPort.Text = "";
            txtFTPUser.Text = "";
            txtFTPPassword.Text = "";
            txtFTPAccountGroup.Text = "";
            txtFTPUser.Enabled = true;
            txtFTPPassword.Enabled = true;
            rbAsciiFormat.Enabled = true;
            rbHexFormat.Enabled = true;
            // Both key entry areas return to ASCII entry: txtKey and txtEncryptionKey become
            // visible and editable, while txtEKey and txtEnKey are hidden.
            rbAsciiFormat.Checked = true;
            txtKey.Visible = true;
            txtEKey.Visible = false;
            txtKey.Enabled = true;
            rbAscii.Enabled = true;
            rbHex.Enabled = true;
            rbAscii.Checked = true;
            txtEncryptionKey.Visible = true;
            txtEnKey.Visible = false;
            txtEncryptionKey.Enabled = true;
            // Key texts are wiped only in manual mode; otherwise the current key values stay in
            // their boxes.
            if (rdManualBtn.Checked)
            {
                txtKey.Text = "";
                txtEncryptionKey.Text = "";
            }
        }

        /// <summary>
        /// Returns the program folder used for restore logs. It takes the ProgramFolder setting,
        /// else the utility DBPath with '\Client' removed, else a default under Program Files, and
        /// creates the folder when missing.
        /// </summary>
        public string getRestoreLogPath()
        {
            string sProgramFolder = "";
            try
            {
                sProgramFolder = GetRegKeyValue(RBS_SERVER_SETTINGS, "ProgramFolder", "");
                if (string.IsNullOrEmpty(sProgramFolder))
                {
                    sProgramFolder = GetRegKeyValue(RBS_SERVER_UTILITY, "DBPath", "");
                    if (!string.IsNullOrEmpty(sProgramFolder))
                    {
                        // For example, 'D:\RBS\Client' becomes 'D:\RBS'. A path not ending in
                        // 'Client' is used unchanged.
                        if (sProgramFolder.EndsWith("Client"))
                        {
                            sProgramFolder = sProgramFolder.Replace("\\Client", "");
                        }
                    }
                }
                if (string.IsNullOrEmpty(sProgramFolder))
                {
                    // The default is under 'Program Files (x86)' when that folder exists, else
                    // under 'Program Files'.
                    if (System.IO.Directory.Exists(@"C:\Program Files (x86)"))
                        sProgramFolder = @"C:\Program Files (x86)\RBS Server";
                    else
                        sProgramFolder = @"C:\Program Files\RBS Server";
                }
                // Creates the folder if it is absent. Any error, including a failed create, is
                // swallowed and the path chosen so far is still returned.
                if (!(System.IO.Directory.Exists(sProgramFolder)))
                    System.IO.Directory.CreateDirectory(sProgramFolder);
            }
            catch (Exception)
            {
            }
            return sProgramFolder;
        }
        /// <summary>
        /// Reads Key from HKLM\SOFTWARE\Path, then from the Wow6432Node copy if that gave nothing.
        /// ReadRegistry substitutes sDefault for an empty result, so the second path is reached
        /// only when sDefault is itself empty, as in both calls in getRestoreLogPath.
        /// </summary>
        private string GetRegKeyValue(string Path, string Key, string sDefault)
        {
            string sReturn = "";
            try
            {
                sReturn = ReadRegistry(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\" + Path, Key, sDefault);
                if (sReturn == "" || sReturn == null)
                    sReturn = ReadRegistry(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Wow6432Node\" + Path, Key, sDefault);
            }
            catch (Exception)
            {
                sReturn = "";
            }
            return sReturn;
        }
        /// <summary>
        /// Returns the value as a string, or sDefault when the key or value is missing or empty. A
        /// missing subkey makes OpenSubKey return null; the next call then throws, and the catch
        /// turns that into the default.
        /// </summary>
        private static string ReadRegistry(Microsoft.Win32.RegistryKey node, string nodepath, string keyname, string sDefault)
        {
            string retval = "";
            try
            {
                Microsoft.Win32.RegistryKey nodekey = node.OpenSubKey(nodepath);
                retval = Convert.ToString(nodekey.GetValue(keyname));

            }
            catch { retval = ""; }
            if (string.IsNullOrEmpty(retval))
                retval = sDefault;
            return retval;
        }
        /// <summary>
        /// Walks the ';'-separated address list in strFTPURL using the shared fields mIPArray,
        /// miFailsafeIX and miFailsafeCount. With the index at 0 and bFailsafe false, it splits the
        /// list and returns the first entry. With bFailsafe true, it advances and returns the next
        /// entry, or null once past the end, when the index is set to 1. Any other call returns the
        /// current entry again. Example: 'a;b;c' gives 'a', then on failover 'b', 'c', then null.
        /// </summary>
        private string CurrentServer(bool bFailsafe)
        {
            string sRetVal = null;
            // A null or empty strFTPURL returns null without touching the failover fields.
            if (strFTPURL != null && strFTPURL != "")
            {
                if ((miFailsafeIX == 0 && !bFailsafe))
                {
                    mIPArray = strFTPURL.Split(new char[] { ';' });
                    miFailsafeCount = mIPArray.Length;

                    // A string with no ';' after its first character is used whole. The count is
                    // then 1, so the first failover call already returns null.
                    if (strFTPURL.IndexOf(";") > 0)
                        sRetVal = mIPArray.GetValue(miFailsafeIX).ToString();
                    else
                        sRetVal = strFTPURL;
                }
                else if (bFailsafe)
                {
                    // The count comes from the last split; bFailsafe calls never re-split.
                    miFailsafeIX += 1;
                    if (miFailsafeIX >= miFailsafeCount)
                    {
                        // we are done
                        miFailsafeIX = 1;
                        sRetVal = null;
                    }
                    else
                    {
                        sRetVal = mIPArray.GetValue(miFailsafeIX).ToString();
                    }
                }
                else
                    sRetVal = mIPArray.GetValue(miFailsafeIX).ToString();

            }

            return sRetVal;
        }
        //---------------------
        /// <summary>
        /// Sets the FTP Parameters
        /// </summary>
        public void SetFTPParameters()
        {
            //---------------TIMEOUT---------------
            gFTPTimeout = Convert.ToInt32(ReadString("Server", "Timeout", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini")));
            //---------------TIMEOUT---------------			
            gbForcePassive = Convert.ToBoolean(ReadString("Server", "UsePassive", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini")));
        }
        //---------------------
        /// <summary>
        /// Logs in to the FTP Server
        /// </summary>
        /// <param name="bPrompt">Boolean to show prompt</param>
        /// <param name="bOKToRun">Out Boolean to return if the function runs</param>
        /// <returns>Boolean if login was successful or</returns>
        public bool DoLogin(bool bPrompt, ref bool bOKToRun)
        {
            string strFTPIP = null;
            string strFTPIPPort = null;
            string[] arrFTPIP;
            bool LoginPassed = false;

            try
            {
                // Resetting the index makes CurrentServer(false) re-split strFTPURL and start from
                // the first address. SetFTPParameters then reads Timeout and UsePassive from
                // ServerConfig.ini in the program folder, and values Convert cannot parse throw
                // into this method's catch.
                miFailsafeIX = 0;
                //----------TIMEOUT----------
                SetFTPParameters();
                // An existing client is reused, so settings already on it carry over. Passive is
                // only ever switched on here, never off.
                if (ftpClient == null)
                {
                    ftpClient = new Dart.PowerTCP.Ftp.Ftp();
                }
                if (gbForcePassive)
                    ftpClient.Passive = true;
                ftpClient.Timeout = gFTPTimeout;
                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg117", "Connecting to server...")); 
                string sAdd = CurrentServer(false);
                // The loop exits on success, a 530 reply, Cancel or No in a prompt, an exception,
                // or, with bPrompt false, when no failover address is left to try.
                while (!LoginPassed)
                {
                    if ((sAdd != null && sAdd != ""))
                    {
                        // An address written as 'host:port' supplies its own port, so 'srv:2121'
                        // gives host 'srv' and port 2121. Without a colon, the form's strFTPPort
                        // is used.
                        if ((sAdd.IndexOf(":") > 0))
                        {
                            arrFTPIP = sAdd.Split(new char[] { ':' });
                            if (arrFTPIP.Length > 0)
                            {
                                strFTPIP = arrFTPIP.GetValue(0).ToString();
                                strFTPIPPort = arrFTPIP.GetValue(1).ToString();
                            }
                        }
                        else
                        {
                            strFTPIP = sAdd;
                            strFTPIPPort = strFTPPort;
                        }
                    }
                    else
                    {
                        strFTPIP = sAdd;
                        strFTPIPPort = strFTPPort;
                    }
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg117", "Connecting to server...") + strFTPIP); 
                    if (Manager.bsDRLog)
                    {
                        rbManager.WriteLog("Connecting to Server, Address: " + strFTPIP + " ,Port: " + strFTPIPPort);
                    }
                    // A port that is not a number throws here and ends the attempt in the catch.
                    // On failure, the reason is read from sFTPError.
                    LoginPassed = ConnectToServer(strFTPIP, Convert.ToInt32(strFTPIPPort), ref bOKToRun);
                    rbManager.WriteLog("Connected to server, Result: " + LoginPassed);

                    if ((LoginPassed == false))
                    {
                        // The failover index moves on before the reply is checked. The next
                        // address, or null when none is left, decides which branch follows.
                        string saRet = CurrentServer(true);
                        // A reply starting with 530, the FTP code for not logged in, stops the
                        // loop without trying another address, since the same account would be
                        // used again.
                        if (sFTPError.Substring(0, 3) == "530")
                        {
                            if (bPrompt)
                            {
                                MessageBox.Show(sFTPError, getcultureText(rbManager.langfile, "DR", "sMsg72", "Connection Failed"));
                            }
                            else
                            {
                                setDisplayText(sFTPError);
                            }

                            break;
                        }
                        else if (saRet != null)
                        {
                            string msg = getcultureText(rbManager.langfile, "DR", "sMsg67", "Failed to establish connection to the server, Error:") + ' ' + sFTPError + '\n';
                            msg += getcultureText(rbManager.langfile, "DR", "sMsg68", "Would you like to connect to the next configured server?") + " \n\n";
                            msg += getcultureText(rbManager.langfile, "DR", "sMsg69", "Select Yes to connect to the next configured server,") + " \n";
                            msg += getcultureText(rbManager.langfile, "DR", "sMsg70", "Select No to try the connection again to the current server") + '\n';
                            msg += getcultureText(rbManager.langfile, "DR", "sMsg71", "Select Cancel to stop connecting to the server");
                                                
                            if (bPrompt)
                            {
                                DialogResult dlgResult = MessageBox.Show(msg, getcultureText(rbManager.langfile, "DR", "sMsg72", "Connection Failed"), MessageBoxButtons.YesNoCancel);
                                if (dlgResult == DialogResult.Yes)
                                    sAdd = saRet;
                                else if (dlgResult == DialogResult.Cancel)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                setDisplayText(sFTPError);
                                sAdd = saRet;
                            }

                        }
                        else
                        {
                            // With no address left, a prompt lets the user retry the current
                            // server. Without a prompt, the loop stops.
                            string msg = getcultureText(rbManager.langfile, "DR", "sMsg67", "Failed to establish connection to the server, Error:") + ' ' + sFTPError + '\n';
                            msg += getcultureText(rbManager.langfile, "DR", "sMsg73", "Would you like to try the connection again?") + " \n";

                            if (bPrompt)
                            {
                                if (MessageBox.Show(msg, getcultureText(rbManager.langfile, "DR", "sMsg72", "Connection Failed"), MessageBoxButtons.YesNo) == DialogResult.No)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                setDisplayText(sFTPError);
                                break;
                            }
                        }


                    }
                }

            }
            catch (Exception ex)
            {
                rbManager.WriteLog("DoLogin() - " + ex.Message);
            }

            // The final status is set from LoginPassed even after an exception, so the form always
            // ends with a connected or failed message.
            if (LoginPassed)
            {
                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg118", "Connected to server"));
            }
            else
            {
                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg119", "Failed to connect to server"));
            }
            return LoginPassed;
        }
        
    }
}
