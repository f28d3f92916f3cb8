/*
 * Reads the database type and client SQL Server version from DR.ini and %session$info.ini, taken
 * from a local folder or over FTP, and shows the result on the encryption-key form. The same form
 * also updates its progress label and bar, switches its input panels for local and web restores,
 * and applies binary patches to base files. Helpers here test whether a database connection opens,
 * log zip errors and decrypt hex strings. DR.ini and %session$info.ini are staged in
 * frmMyServer.txtTempLocation and deleted there once read, so each run reads fresh copies.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Data.OleDb;
using System.Text.RegularExpressions;

namespace garleRix
{
    /// <summary>
    /// Summary description for frmEncryptionKey.
    /// </summary>
    public partial class frmEncryptionKey : System.Windows.Forms.Form
    {
        #region "Database type from DR.ini"
        /// <summary>
        /// Fills in the database section of the form from DR.ini: true reads from the local folder
        /// in sInstallerTrigger, false downloads over FTP with the form's FTP fields. Only a DBType
        /// of "1" changes the UI: rbSQL is checked and the SQL info and version labels appear;
        /// other values leave the form as it was. Errors from the web branch reach the outer catch
        /// and are logged, and the local branch swallows its own.
        /// </summary>
        private void Get_DBType_DR(bool bLocal)
        {
            string sLocalFolder = "";
            long lFileSize = 0;

            try
            {
                if (bLocal == true)  //  local(TAPE)
                {
                    // The local source is the folder held in sInstallerTrigger; both ini files are
                    // copied from it into the temp location before being read.
                    sLocalFolder = sInstallerTrigger;

                    lFileSize = 0;
                    try
                    {
                        if (File.Exists(Manager.AppendBS(sLocalFolder) + "DR.ini") == true)	//	Copy DR.ini
                        {
                            try
                            {
                                // A failed copy is ignored here; the File.Exists check below then
                                // decides whether there is anything to read.
                                File.Copy(Manager.AppendBS(sLocalFolder) + "DR.ini", Manager.AppendBS(frmMyServer.txtTempLocation.Text) + "DR.ini", true); //Copy from DR1 folder to TempDR
                            }
                            catch (Exception ex)
                            {
                                ex.ToString();	//igonore
                            }

                            if (File.Exists(Manager.AppendBS(frmMyServer.txtTempLocation.Text) + "DR.ini") == true)
                            {
                                IniFile objDRIni = new IniFile(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"));
                                string sDBType = objDRIni.IniReadValue("DR", "DBType");
                                string sSubFolder = objDRIni.IniReadValue("DR", "SubFolder");

                                // An empty or missing DBType key leaves the radio buttons and
                                // labels unchanged, and so does any value other than "1".
                                if (sDBType != "")
                                {
                                    if (sDBType == "1")
                                    {
                                        rbSQL.Checked = true;

                                        lblSQLInfo.Visible = true;
                                        lblClientSQLVersion.Visible = true;

                                        lblClientSQLVersion.Text = "";
                                        // With the "DR" command argument the hint compares the new
                                        // client machine with the old one; otherwise it compares
                                        // the RBS Server with the client machine.
                                        if (Manager.sCommArg == "DR")
                                        {
                                            lblSQLInfo.Text = getcultureText(rbManager.langfile, "DR", "sMsg126", "The version of the MS SQL installed in the new Client machine should be greater than or equal to that of the old machine.");
                                        }
                                        else
                                        {
                                            lblSQLInfo.Text = getcultureText(rbManager.langfile, "DR", "sMsg127", "The version of the MS SQL installed in the RBS Server should be greater than or equal to that of the client machine.");
                                        }

                                        // Without a SubFolder entry no session info is read and
                                        // lblClientSQLVersion stays visible but empty.
                                        if (sSubFolder == "" || sSubFolder == null)
                                        {
                                        }
                                        else
                                        {
                                            // %session$info.ini is looked for inside the SubFolder
                                            // named in DR.ini, under the same local folder, and
                                            // copied into the temp location.
                                            if (File.Exists(Manager.AppendBS(sLocalFolder) + Manager.AppendBS(sSubFolder) + "%session$info.ini") == true) //	Copy %session$info.ini
                                            {
                                                try
                                                {
                                                    File.Copy(Manager.AppendBS(sLocalFolder) + Manager.AppendBS(sSubFolder) + "%session$info.ini", Manager.AppendBS(frmMyServer.txtTempLocation.Text) + "%session$info.ini", true); //Copy from DR1 folder to TempDR
                                                }
                                                catch (Exception ex)
                                                {
                                                    ex.ToString();	//igonore
                                                }

                                                // Waits one second after the copy before the file is
                                                // opened and read.
                                                Thread.Sleep(1000);

                                                //Reading SQL Version
                                                rbManager.WriteLog("Reading SQLVersion from %session$info.ini File...", 0);

                                                if (File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini")) == true)
                                                {
                                                    IniFile objSessionInfo = new IniFile(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));
                                                    string ssqlversion = objSessionInfo.IniReadValue("Session", "SQLVersion");
                                                    rbManager.WriteLog("SQLVersion : " + ssqlversion, 0);

                                                    if (Manager.sCommArg == "DR")
                                                    {
                                                        // The "SQL Server " prefix is stripped from the
                                                        // SQLVersion value, so only the text after it is
                                                        // shown after the localized caption.
                                                        lblClientSQLVersion.Text = getcultureText(rbManager.langfile, "DR", "sMsg128", "Old Client SQL Version") + " : " + ssqlversion.Replace("SQL Server ", "");
                                                    }
                                                    else
                                                    {
                                                        lblClientSQLVersion.Text = getcultureText(rbManager.langfile, "DR", "sMsg129", "Client SQL Version") + " : " + ssqlversion.Replace("SQL Server ", "");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The staged copies are removed even when nothing was read, so a later
                        // call never picks up a stale DR.ini or session file.
                        if (File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"))) //Delete after use
                        {
                            File.Delete(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"));
                        }

                        if (File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini")))
                        {
                            File.Delete(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                }
                else //Web
                {
                    // Timeout and UsePassive come from ServerConfig.ini in the application folder;
                    // a value that Convert cannot parse throws and ends the method in the outer
                    // catch.
                    gFTPTimeout = Convert.ToInt32(ReadString("Server", "Timeout", (Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"))));
                    gbForcePassive = Convert.ToBoolean(ReadString("Server", "UsePassive", (Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"))));

                    // A new FTP client replaces any earlier one, and GetSize and DlFile below use
                    // it.
                    ftpClient = new Dart.PowerTCP.Ftp.Ftp();

                    // The URL, port, user, password and account group are copied from the text
                    // boxes into the form's fields before the login attempts.
                    strFTPURL = txtFTPURL.Text;
                    strFTPPort = txtFTPPort.Text;

                    sUsername = txtFTPUser.Text;
                    sPassword = txtFTPPassword.Text;
                    sAccount = txtFTPAccountGroup.Text;

                    bool bOKToRun = false;
                    bool bFTPLogin = false;

                    int iFTPTimeout = gFTPTimeout;
                    bool bFTPPassive = gbForcePassive;

                    //.. Retry for 5 times

                    bFTPLogin = DoLogin_DR(true, ref bOKToRun, iFTPTimeout.ToString(), bFTPPassive);
                    // Login is tried up to five times in a row with the same timeout and passive
                    // setting, stopping at the first success; after five failures nothing more is
                    // done.
                    if (!bFTPLogin)
                    {
                        bFTPLogin = DoLogin_DR(true, ref bOKToRun, iFTPTimeout.ToString(), bFTPPassive);//FTP
                        if (!bFTPLogin)
                        {
                            bFTPLogin = DoLogin_DR(true, ref bOKToRun, iFTPTimeout.ToString(), bFTPPassive);
                            if (!bFTPLogin)
                            {
                                bFTPLogin = DoLogin_DR(true, ref bOKToRun, iFTPTimeout.ToString(), bFTPPassive);
                                if (!bFTPLogin)
                                {
                                    bFTPLogin = DoLogin_DR(true, ref bOKToRun, iFTPTimeout.ToString(), bFTPPassive);
                                }
                            }
                        }
                    }

                    // Everything below, including the clean-up of the temp files, runs only after
                    // a successful login.
                    if (bFTPLogin)
                    {
                        lFileSize = 0;
                        try
                        {
                            // A GetSize failure counts as size 0, so a missing or unreadable
                            // DR.ini is skipped instead of aborting the method.
                            lFileSize = ftpClient.GetSize("DR.ini");
                        }
                        catch (Exception ex)
                        {
                            ex.ToString();
                            lFileSize = 0;
                        }

                        if (lFileSize > 0)	//Download DR.ini
                        {
                            // An empty subfolder argument fetches DR.ini from the FTP directory
                            // itself; bFTPLogin is reused here to hold the download result for the
                            // log.
                            bFTPLogin = DlFile(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"), "DR.ini", "");
                            rbManager.WriteLog("Downloading DR.ini - rtn - " + bFTPLogin, 0);

                            Thread.Sleep(1000);

                            //Reading DBType & SubFolder
                            rbManager.WriteLog("Reading DBType & Latest Folder from DR.ini File...", 0);

                            // The existence check, not the DlFile return value, decides whether
                            // DR.ini is parsed.
                            if (File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini")))
                            {
                                IniFile objDRIni = new IniFile(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"));
                                string sDBType = objDRIni.IniReadValue("DR", "DBType");
                                string sSubFolder = objDRIni.IniReadValue("DR", "SubFolder");

                                if (sDBType != "")
                                {
                                    if (sDBType == "1")
                                    {
                                        rbSQL.Checked = true;

                                        lblSQLInfo.Visible = true;
                                        lblClientSQLVersion.Visible = true;

                                        lblClientSQLVersion.Text = "";
                                        if (Manager.sCommArg == "DR")
                                        {
                                            lblSQLInfo.Text = getcultureText(rbManager.langfile, "DR", "sMsg126", "The version of the MS SQL installed in the new Client machine should be greater than or equal to that of the old machine.");
                                        }
                                        else
                                        {
                                            lblSQLInfo.Text = getcultureText(rbManager.langfile, "DR", "sMsg127", "The version of the MS SQL installed in the RBS Server should be greater than or equal to that of the client machine.");
                                        }
                                        // With no SubFolder in DR.ini the session file is not
                                        // fetched and the version label stays empty.
                                        if (sSubFolder == "" || sSubFolder == null)
                                        {

                                        }
                                        else
                                        {
                                            try
                                            {
                                                // The session file's size is queried under
                                                // sFTPDirectory joined with the SubFolder from
                                                // DR.ini; a failure again counts as 0 and skips the
                                                // download.
                                                lFileSize = ftpClient.GetSize(Manager.AppendFS(sFTPDirectory, sSubFolder) + "%session$info.ini");
                                            }
                                            catch (Exception ex)
                                            {
                                                ex.ToString();
                                                lFileSize = 0;
                                            }

                                            if (lFileSize > 0)	//Download %session$info.ini
                                            {
                                                // Passing sSubFolder makes DlFile fetch
                                                // %session$info.ini from that subfolder into the
                                                // temp location.
                                                bFTPLogin = DlFile(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"), "%session$info.ini", sSubFolder);
                                                rbManager.WriteLog("Downloading %session$info.ini - rtn - " + bFTPLogin, 0);

                                                Thread.Sleep(1000);

                                                //Reading SQL Version
                                                rbManager.WriteLog("Reading SQLVersion from %session$info.ini File...", 0);

                                                if (File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini")) == true)
                                                {
                                                    IniFile objSessionInfo = new IniFile(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));
                                                    string ssqlversion = objSessionInfo.IniReadValue("Session", "SQLVersion");
                                                    rbManager.WriteLog("SQLVersion : " + ssqlversion, 0);

                                                    if (Manager.sCommArg == "DR")
                                                    {
                                                        lblClientSQLVersion.Text = getcultureText(rbManager.langfile, "DR", "sMsg128", "Old Client SQL Version") + " : " + ssqlversion.Replace("SQL Server ", "");
                                                    }
                                                    else
                                                    {
                                                        lblClientSQLVersion.Text = getcultureText(rbManager.langfile, "DR", "sMsg129", "Client SQL Version") + " : " + ssqlversion.Replace("SQL Server ", "");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Same clean-up as the local branch: both staged files are deleted whether
                        // or not they were parsed.
                        if (File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"))) //Delete after use
                        {
                            File.Delete(Path.Combine(frmMyServer.txtTempLocation.Text, "DR.ini"));
                        }

                        if (File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini")))
                        {
                            File.Delete(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a bad ServerConfig.ini value, ends up here and is only
                // logged, so the caller never sees a failure.
                rbManager.WriteLog("Excp(Get_DBType_DR) => Ex : " + ex.Message, 0);
            }
        }
        #endregion "Database type from DR.ini"

        #region "Public method to display message"
        /// <summary>
        /// Stores the message in strDisplayText and shows it in lblProgress; the Refresh calls
        /// repaint the label, the bar and the form at once, so the text appears even while long
        /// work holds the UI thread.
        /// </summary>
        public void setDisplayText(string strText)
        {
            strDisplayText = strText;
            lblProgress.Text = strText;
            lblProgress.Refresh();
            prgDisaster.Refresh();
            this.Refresh();
        }

        #region "Increment of progress Bar"
        /// <summary>
        /// Adds intIncrement to the bar's value and clamps at ProgressMax.
        /// </summary>
        public void IncrementProgress(int intIncrement)
        {
            try
            {
                // For example, value 90 plus 15 with a maximum of 100 gives 105, which is clamped
                // to 100; a result below the bar's minimum makes the Value setter throw, and the
                // empty catch drops that update.
                int intCurrentVal = prgDisaster.Value + intIncrement;

                if (intCurrentVal < ProgressMax)
                    prgDisaster.Value = intCurrentVal;
                else
                    prgDisaster.Value = ProgressMax;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same clamped addition as IncrementProgress, kept as a separate entry point for DR
        /// callers.
        /// </summary>
        public void IncrementProgressForDR(int intIncrement)
        {
            try
            {
                int intCurrentVal = prgDisaster.Value + intIncrement;

                if (intCurrentVal < ProgressMax)
                    prgDisaster.Value = intCurrentVal;
                else
                    prgDisaster.Value = ProgressMax;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Sets the bar to an absolute value; anything at or above ProgressMax becomes ProgressMax,
        /// and a value the bar rejects is ignored by the catch.
        /// </summary>
        public void SetProgressValue(int intValue)
        {
            try
            {
                if (intValue < ProgressMax)
                    prgDisaster.Value = intValue;
                else
                    prgDisaster.Value = ProgressMax;
            }
            catch (Exception)
            {
                // just ignore for finally settings   
            }
        }

        /// <summary>
        /// ProgressMax reads and writes prgDisaster.Maximum directly, so the clamping above always
        /// uses the bar's current maximum.
        /// </summary>
        public int ProgressMax
        {
            get
            {
                return prgDisaster.Maximum;
            }
            set
            {
                prgDisaster.Maximum = value;
            }
        }

        #endregion "Public method to display message"

        /// <summary>
        /// true shows the input panels and enables the key and method controls; false hides them,
        /// shows the progress group and sets bStarted. bLocalRestore chooses between the local and
        /// the web set of controls.
        /// </summary>
        public void ShowDisplay(bool bInputPanel)
        {
            this.Cursor = Cursors.Arrow;
            if (bLocalRestore == true)
            {
                grpProgress.Visible = !(bInputPanel);
                // bLocalStep1 marks the first local step; otherwise the call comes from the web
                // flow's second step.
                if (bLocalStep1 == true)
                {
                    // After a failed local step 2 the input group and Back button return, and the
                    // failure flag is cleared so the next call takes the first-attempt path.
                    if (bLocalFailureStep2 == true)
                    //	It is a case that local restore has been failed and trying again.
                    {
                        grpInput.Visible = bInputPanel;
                        btnBack.Visible = bInputPanel;
                        bLocalFailureStep2 = false;
                    }
                    else
                    //	First attempt of local call.
                    {
                        // On a first local attempt the web input group is shown and
                        // bWebRestoreInitialStage is set, so later non-local calls also show
                        // grpWebInput.
                        grpWebInput.Visible = bInputPanel;
                        bWebRestoreInitialStage = true;
                    }
                }
                else
                {
                    // It is from Web, step 2
                    grpInput.Visible = bInputPanel;
                    btnBack.Visible = bInputPanel;
                    bLocalFailureStep2 = false;
                }
                // grpInput is set again after the branches, so in local mode it always ends up
                // matching bInputPanel whichever branch ran.
                grpInput.Visible = bInputPanel;
                btnNext.Visible = bInputPanel;
                bStarted = !(bInputPanel);
                chkText.Enabled = bInputPanel;
                txtEncryptionKey.Enabled = bInputPanel;
                frmMyServer.cmbMethod.Enabled = bInputPanel;
            }
            else
            {
                // Web restore: grpWebInput is shown while in the initial stage; after that
                // grpRestore and the Back button are shown instead.
                grpProgress.Visible = !(bInputPanel);
                if (bWebRestoreInitialStage == true)
                {
                    grpWebInput.Visible = bInputPanel;
                }
                else
                {
                    grpRestore.Visible = bInputPanel;
                    btnBack.Visible = bInputPanel;
                }
                btnNext.Visible = bInputPanel;
                bStarted = !(bInputPanel);
                chkAscii.Enabled = bInputPanel;
                txtKey.Enabled = bInputPanel;
                frmMyServer.cmbMethod.Enabled = bInputPanel;
                txtFTPUser.Enabled = bInputPanel;
                txtFTPPassword.Enabled = bInputPanel;
            }
        }

        #region "Is Patch File or Not"
        /// <summary>
        /// Reads the letter right after the first '(' in the name: "P" means a patch file, and any
        /// other letter, including "B", means not a patch.
        /// </summary>
        private bool isPatch(string strFile)
        {
            int x;
            int y; // substring begin and end index

            bool bPatch = false;
            string myformat = "P";

            // For example, "Data(P).bkp" gives x = 4 and the letter "P", so the result is true;
            // "Data(B).bkp" gives false.
            x = strFile.IndexOf('(');
            y = strFile.IndexOf(')');

            // x must be above 0, so a name with no '(' or with '(' as its first character returns
            // false.
            if (x > 0)
            {
                myformat = strFile.Substring(x + 1, 1);
                if (myformat == "P") bPatch = true;
                else if (myformat == "B") bPatch = false;
            }
            return bPatch;
        }
        #endregion "Is Patch File or Not"

        #region "Apply Patch for Bitbackup"
        /// <summary>
        /// Applies strPatch to strSource to produce strDest and returns true only when the patch
        /// routine's status is accepted and strDest exists with a length above zero. On success the
        /// patch and source files are deleted, leaving only the rebuilt file.
        /// </summary>
        public bool ApplyBitbackup(string strSource, string strPatch, string strDest)
        {
            long lCheck = 0;
            long lPatchVal;
            bool bApplied = false;

            try
            {
                // Detailed logging happens only when Manager.DevLog is "TRUE" or "SREST", compared
                // without regard to case.
                if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST") rbManager.WriteLog("Calling ApplyBitbackup()...", 3);

                if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                {
                    rbManager.WriteLog("strSource - " + strSource, 3);
                    rbManager.WriteLog("strPatch - " + strPatch, 3);
                    rbManager.WriteLog("strDest - " + strDest, 3);
                }

                // The patch routine is called with thread mode 0; its outcome is then read from
                // PwaGetRunningStatus, not from the value PwaApplyPatch returns.
                PwaEnableThreadMode(0);
                lCheck = PwaApplyPatch(strPatch, strSource, strDest);
                lPatchVal = PwaGetRunningStatus();

                // This exact status value is compared as text and treated like a finished patch;
                // it has to be tested before the general check for negative statuses below.
                if (lPatchVal.ToString() == "-4294901761")
                {
                    FileInfo fi = new FileInfo(strDest);
                    if (fi.Exists)
                    {
                        if (fi.Length > 0)
                        {
                            bApplied = true;
                            // Removing the patch and the old base file happens only after strDest
                            // is confirmed non-empty, so a failed rebuild never loses its inputs.
                            if (File.Exists(strPatch)) File.Delete(strPatch);
                            if (File.Exists(strSource)) File.Delete(strSource);
                        }
                    }
                }
                else if (lPatchVal < 0)
                {
                    // Any other negative status is a failure: it is logged in developer mode and
                    // false is returned without touching any file.
                    if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST") rbManager.WriteLog("Error on Applying Patch: couldn't apply patch, ERROR CODE: " + lPatchVal.ToString() + " Filename: " + strSource, 3);
                    return false;
                }
                else if (lPatchVal >= 100)
                {
                    // A status of 100 or more counts as finished, subject to the same non-empty
                    // check on strDest; statuses from 0 to 99 fall through and return false.
                    FileInfo fi = new FileInfo(strDest);
                    if (fi.Exists)
                    {
                        if (fi.Length > 0)
                        {
                            bApplied = true;
                            if (File.Exists(strPatch)) File.Delete(strPatch);
                            if (File.Exists(strSource)) File.Delete(strSource);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST") rbManager.WriteLog("Error in applying Patch to the Base File, File: " + strSource + " Error: " + ex.Message, 3);//Base Exception Handling
                return false;
            }
            // on success
            return bApplied;
        }
        #endregion "Apply Patch for Bitbackup"

        #region "Xceed Zip Methods"

        /// <summary>
        /// The zip event's UserData is converted to a boolean flag but nothing else is done with
        /// it.
        /// </summary>
        private void zEvents_ByteProgression(object source, Xceed.FileSystem.ByteProgressionEventArgs e)
        {
            string sUserData = e.UserData.ToString();
            if (sUserData != "" && sUserData != null)
            {
                bool bBaseExists = Convert.ToBoolean(e.UserData);
            }
        }

        private void zEvents_ItemProgression(object source, Xceed.FileSystem.ItemProgressionEventArgs e)
        {
            bool bBaseExists = Convert.ToBoolean(e.UserData);
        }

        /// <summary>
        /// UserData says whether the item being decompressed is a base file, which only changes the
        /// wording of the logged error.
        /// </summary>
        private void zEvents_ItemException(object source, Xceed.FileSystem.ItemExceptionEventArgs e)
        {
            bool bBaseExists = Convert.ToBoolean(e.UserData);
            if (bBaseExists)
            {
                rbManager.WriteLog("Error in Decompressing Base File, Error Info: " + e.Exception.Message, 0);
            }
            else
            {
                rbManager.WriteLog("Error in Decompressing File, Error Info: " + e.Exception.Message, 0);
            }
        }
        #endregion "Xceed Zip Methods"

        #region "SQL Server Restore Methods"
        /// <summary>
        /// Builds an OLE DB connection string from Manager's settings and returns true only if a
        /// connection with it opens; every error, including a failed open, gives false.
        /// </summary>
        private bool CheckDBConnection()
        {
            bool bConnectionSuccess = false;
            string strDSN = "";

            try
            {
                // Access databases use the Jet 4.0 provider on the file at Manager.DBPath as the
                // Admin user.
                if (Manager.DBType == (int)Manager.DB_TYPE.DB_ACCESS)//access
                {
                    strDSN = "Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Data Source=" + Manager.DBPath;
                }
                else
                {
                    // A null or empty DBUser selects Windows authentication (SSPI); otherwise
                    // DBUser and DBPass are put into the connection string.
                    if (Manager.DBUser == null || Manager.DBUser == "")
                    {
                        strDSN = "Provider=SQLOLEDB;Data Source=" + Manager.DBServer + ";Initial Catalog=" + Manager.DBName + ";Integrated Security=SSPI;";
                    }
                    else
                    {
                        strDSN = "Provider=SQLOLEDB;Data Source=" + Manager.DBServer + ";Initial Catalog=" + Manager.DBName
                                + ";User ID=" + Manager.DBUser + ";Password=" + Manager.DBPass + ";";
                    }
                }
            }
            catch
            {
                bConnectionSuccess = false;
            }

            // The connection is opened only to test it and closed straight away; the using block
            // disposes it even when Open throws.
            try
            {
                using (var _cn = new OleDbConnection(strDSN))
                {
                    _cn.Open();
                    bConnectionSuccess = true;
                    _cn.Close();
                }
            }
            catch
            {
                bConnectionSuccess = false;
            }

            return bConnectionSuccess;
        }
        #endregion "SQL Server Restore Methods"

        #region "Decrypt Bitkey"

        /// <summary>
        /// Returns an empty string unless the input is a non-empty run of hex digits; only then is
        /// it passed by ref to the DESBytes class's DecryptBYTES, whose result is returned.
        /// </summary>
        public static string DecryptString(string s)
        {
            string buffer = string.Empty;
            if (IsStringInHex(s))
            {
                DESBytes.clsDESBytesClass objBytes = new DESBytes.clsDESBytesClass();
                buffer = objBytes.DecryptBYTES(ref s);
            }
            return buffer;
        }

        /// <summary>
        /// True only when the whole string is one or more hex digits in either case, so "0A1f"
        /// passes while "", "0x1F" and "12 34" fail.
        /// </summary>
        public static bool IsStringInHex(string input)
        {
            // \A and \Z anchor the match to the whole input, with \Z also allowing one trailing
            // newline; a null input makes Regex.IsMatch throw ArgumentNullException.
            return Regex.IsMatch(input, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        #endregion
    }
}
