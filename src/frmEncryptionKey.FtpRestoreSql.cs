/*
 * Restores a SQL database from a backup catalog kept on an FTP server. The steps run in order: log
 * in, find the newest backup folder, download the catalog to the temp folder, decrypt it,
 * decompress it, and pass the result to objMan's restore calls. When the catalog is a patch, a
 * session info file names a base catalog, which is downloaded and unpacked the same way. The
 * restore then gets both files and falls back to a base-only restore. Progress, status text, log
 * lines and message boxes report each stage through state shared with the rest of the form:
 * frmMyServer, rbManager, the FTP settings fields and the progress bar. The return value is the
 * restored file's path, or the string "Error".
 */
using System;
using System.IO;
using System.Windows.Forms;



namespace garleRix
{
    public partial class frmEncryptionKey : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs the whole restore synchronously on the calling thread. Success returns the
        /// decompressed base file's path for a patch catalog, or the decompressed catalog's path
        /// otherwise. Every failure branch, a thrown exception, or a path that never sets a result
        /// returns "Error". Message boxes and ShowDisplay(true) report most failures to the user
        /// before returning.
        /// </summary>
        public string DoDisaster_SQL(string sTemPath, string sRootFolder, string sEncrypKey, bool chkTextKey, int cmbMethodIndex, string FTPTimeout, bool bForcePassie, string FTPUrl, string Port, string Username, string Password, string AccGroup, string DBServer, string DBDatabase, string DBUser, string DBPass, string SQLdataFile, string strOrgKey)
        {
            // sFileName starts empty and is filled by reference by the latest-folder lookups.
            // After the download it is turned into the full local path of the catalog.
            string sFileName = null,  strBaseMDB = null, latestfolder = null, sDecryptedFile = null, sDecompressedFile = null;
            // sTempPath is where the decrypt and decompress steps write their output. The
            // downloads instead build their paths from frmMyServer.txtTempLocation.Text.
            string sTempPath = "";
            bool bRestored = false;
            bool bOKToRun = false;
            string Rtn = null;
            // Set when the base catalog of a patch downloads. The steps after it read strBaseMDB
            // and File.Exists, not this flag.
            bool bBaseDownloaded = false;
            // Holds the combo index first and later the decryption level actually used. The base
            // catalog decrypt reuses that level.
            int EncryptionIndex = 0;
            string sDecryptedBaseSQLFile = null;
            string sDecompressedBaseSQLFile = null;
            string sBaseMDFPath = null;
            string sBaseMDFFile = null;
            string SQLBackupPath = null;
            bool bDecrypted = false;
            // bPatch chooses between the two-file restore and the single-file restore once
            // decompression succeeds.
            bool bPatch = false;
            // bCopy has two jobs. First it flags that the trial decrypt loop already ran. Then it
            // holds each DecompressFileDR result.
            bool bCopy = false;
            bool bLogin = false;
            // The level passed to DecryptFile on each pass of the trial loop; it is not always
            // equal to the combo index being tried.
            int encryptionLevelTry = 0;
            bool bDownloaded = false;
            frmEncryptionKey fre = new frmEncryptionKey();
            // The values passed to IncrementProgress below rise from 10 to 100 against this
            // maximum.
            ProgressMax = 100;
            // Shown only while the blocking restore call runs, hidden after it, and disposed at
            // the end whatever the outcome.
            frmStatus statusBox = new frmStatus();
            // Counts retries of the folder lookup, so the loop below makes at most two passes.
            int iOverrideRootRetry = 0;

            // Writing the parameter into the text box makes the download paths built from that box
            // and the output paths built from sTempPath point at the same folder.
            frmMyServer.txtTempLocation.Text = sTemPath;
            sTempPath = frmMyServer.txtTempLocation.Text;

            try
            {
                sTempPath = sTemPath;
                // Index 0 makes the decrypt step below try each decryption level in turn instead
                // of using one chosen level.
                frmMyServer.cmbMethod.SelectedIndex = 0;
                rbManager.WriteLog("Calling DoDisaster_SQL()...", 0);
                // A fresh client object goes into the shared ftpClient field before any login
                // attempt, so the login below starts on a new connection object.
                ftpClient = new Dart.PowerTCP.Ftp.Ftp();
                // The connection settings are stored in form fields. The DoLogin_DR and DlFile
                // calls below carry no server or credential arguments.
                strFTPURL = FTPUrl;
                strFTPPort = Port;
                sUsername = Username;
                sPassword = Password;
                sAccount = AccGroup;

                // In DR mode each status line gets a RECOVER prefix. The same pattern repeats for
                // most status messages below.
                if (Manager.sCommArg == "DR")
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg104", "Contacting Server ..."));
                else
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg104", "Contacting Server ..."));
                // Login is tried up to five times and stops at the first success. bOKToRun comes from
                // the last attempt made.
                bLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                if (bLogin == false)
                {
                    bLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                    if (bLogin == false)
                    {
                        bLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                        if (bLogin == false)
                        {
                            bLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                            if (bLogin == false)
                            {
                                bLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                            }
                        }
                    }
                }
                // The progress bar advances after the login attempts whether they succeeded or
                // not.
                IncrementProgress(10);
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("Login - " + bLogin.ToString(), 0);
                }
                if (bLogin == true)
                {
                    // A successful login whose permission flag came back false goes to the
                    // not-authorized branch. That branch also logs out.
                    if (bOKToRun == true)
                    {
                        #region
                        //Check INI path
                        if (rbManager.strOverrideRoot == null || rbManager.strOverrideRoot == "")
                        {
                            // With no override root set, the folder read from the INI file becomes
                            // the override root. The loop below then tries it first through
                            // GetServerLatestFolderDRNew.
                            latestfolder = GetServerLatestFolderfromINI(ref sFileName, latestfolder);
                            rbManager.strOverrideRoot = latestfolder;
                        }
                        // Example: the INI names folder A and GetServerLatestFolderDRNew returns
                        // empty for it. The override is cleared, the counter goes to 1, and the
                        // second pass asks GetServerLatestFolderDR. If that pass also returns
                        // empty, the counter stops the loop.
                        while (true)
                        {
                            if (rbManager.strOverrideRoot == null || rbManager.strOverrideRoot == "")
                            {
                                // With no override root, the server is asked for its latest folder
                                // directly. sFileName is set by reference here as well.
                                latestfolder = GetServerLatestFolderDR(ref sFileName);
                            }
                            else
                            {
                                latestfolder = rbManager.strOverrideRoot;
                                latestfolder = GetServerLatestFolderDRNew(ref sFileName, latestfolder);
                            }
                            if (!string.IsNullOrEmpty(latestfolder)) break;
                            // The second empty result ends the loop with latestfolder still empty,
                            // which leads to the "Unable to get latest folder" branch.
                            if (iOverrideRootRetry != 0) break;
                            // Clearing the shared override root sends the next pass to
                            // GetServerLatestFolderDR. It also leaves the override cleared for
                            // later runs.
                            rbManager.strOverrideRoot = "";
                            iOverrideRootRetry += 1;
                        }
                        IncrementProgress(20);
                        #endregion
                        // An empty folder name skips the whole download and restore section.
                        if (!string.IsNullOrEmpty(latestfolder))
                        {
                            #region
                            rbManager.WriteLog("strLatestMDF - " + sFileName, 0);
                            rbManager.WriteLog("Calling DoDisaster_SQL()..." + sTempPath, 0);
                            rbManager.WriteLog("strTempPath - " + sTempPath, 0);
                            rbManager.WriteLog("strLatestFolder - " + latestfolder, 0);
                            rbManager.WriteLog("Step 1 - " + bCancelled.ToString(), 0);
                            rbManager.WriteLog("Downloading Latest Catalog", 0);
                            // The catalog file named by the lookup is copied from the latest
                            // folder into the temp location under the same name.
                            bDownloaded = DlFile(Path.Combine(frmMyServer.txtTempLocation.Text, sFileName), sFileName, latestfolder);
                            rbManager.WriteLog("Downloading Latest Catalog - rtn - " + bDownloaded.ToString(), 0);
                            if (Manager.sCommArg == "DR")
                                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg105", "Decompress/Decrypt Catalog"));
                            else
                                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg105", "Decompress/Decrypt Catalog"));
                            // A failed catalog download has no else branch, so the result stays
                            // null here and becomes "Error" at the end of the method.
                            if ((bDownloaded) == true)
                            {
                                IncrementProgress(30);
                                // From here on sFileName is the local path. The patch check, the
                                // decrypt and the delete after decryption all use it.
                                sFileName = Path.Combine(frmMyServer.txtTempLocation.Text, sFileName);
                                rbManager.WriteLog("Step 3 - Latest MDF : " + sFileName, 0);
                                // Only a patch catalog needs the session info file and a base
                                // catalog. A non-patch catalog restores on its own.
                                if (isPatch(sFileName) == true)
                                {
                                    bPatch = true;
                                    #region patch
                                    if (Manager.sCommArg == "DR")
                                        setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg106", "Retrieving Patch Catalog Information..."));
                                    else
                                        setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg106", "Retrieving Patch Catalog Information..."));
                                    rbManager.WriteLog("Downloading Session File...", 0);
                                    // The session info file sits in the same server folder as the
                                    // patch catalog and is downloaded into the temp location.
                                    bDownloaded = DlFile(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"), "%session$info.ini", latestfolder);
                                    rbManager.WriteLog("Downloading Session Info - rtn - " + bDownloaded.ToString(), 0);
                                    if ((bDownloaded) == true)
                                    {
                                        rbManager.WriteLog("Calling ReadBaseInfo()...", 0);
                                        // ReadBaseInfo returns the base catalog's location as
                                        // folder and file name separated by a slash.
                                        strBaseMDB = ReadBaseInfo(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));
                                        rbManager.WriteLog("strBaseMDF : " + strBaseMDB.ToString(), 0);
                                        // The local copy of the session file is removed right
                                        // after reading, so a later run downloads a fresh one.
                                        if (File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"))) File.Delete(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));
                                        // Example: "folderB/base.mdf" splits into path "folderB"
                                        // and file "base.mdf". The file is then downloaded from
                                        // that server folder.
                                        string[] sLine = strBaseMDB.Split('/');
                                        if (sLine.Length > 0)
                                        {
                                            sBaseMDFPath = sLine[0];
                                            sBaseMDFFile = sLine[1];
                                        }
                                        rbManager.WriteLog("Downloading Patch Catalog...", 0);
                                        // The base catalog is fetched from the folder named in the
                                        // session file, which may differ from latestfolder.
                                        bDownloaded = DlFile(Path.Combine(frmMyServer.txtTempLocation.Text, sBaseMDFFile), sBaseMDFFile, sBaseMDFPath);
                                        // bBaseDownloaded records only that the base catalog
                                        // download succeeded.
                                        if ((bDownloaded) == true)
                                            bBaseDownloaded = true;

                                        // strBaseMDB becomes the expected local path whether or
                                        // not the download worked. The File.Exists check further
                                        // on is what reacts to a missing base file.
                                        strBaseMDB = Path.Combine(frmMyServer.txtTempLocation.Text, sBaseMDFFile);
                                    }
                                    #endregion
                                }

                                // The decrypted catalog always goes to dec1backup.mdf in the temp
                                // folder and becomes the input of the decompress step.
                                sDecryptedFile = Path.Combine(sTempPath, "dec1backup.mdf");
                                IncrementProgress(40);

                                if (Manager.bsDRLog)
                                {
                                    rbManager.WriteLog("Step 4 - Decrypted File" + sDecryptedFile, 0);
                                }
                                // The index read here is the one set at the start of the method
                                // unless something in between changed the selection.
                                EncryptionIndex = frmMyServer.cmbMethod.SelectedIndex;
                                rbManager.WriteLog("Decrypting Catalog...", 0);
                                rbManager.WriteLog("Step 5 - " + EncryptionIndex.ToString(), 0);
                                if ((EncryptionIndex == 0))
                                {
                                    // Example with four combo items: i=1 tries level 0, i=2 tries
                                    // level 2, i=3 tries level 3. The first level that decrypts
                                    // stops the loop.
                                    for (int i = 1; (i < frmMyServer.cmbMethod.Items.Count); i++)
                                    {
                                        if ((i == 1))
                                        {
                                            encryptionLevelTry = 0;
                                        }
                                        else
                                        {
                                            encryptionLevelTry = i;
                                        }

                                        // During the trial passes the sixth argument is true,
                                        // while the single decrypt and the base decrypt below pass
                                        // false.
                                        bDecrypted = rbManager.DecryptFile(sFileName, sDecryptedFile, sEncrypKey, encryptionLevelTry, chkTextKey, true, strOrgKey);

                                        if ((bDecrypted == true))
                                        {
                                            rbManager.WriteLog("Decryption successful", 0);
                                            // On success the combo shows the index that worked,
                                            // and EncryptionIndex keeps the level for decrypting
                                            // the base catalog later.
                                            frmMyServer.cmbMethod.SelectedIndex = i;
                                            EncryptionIndex = encryptionLevelTry;
                                            break;
                                        }
                                    }
                                    // bCopy is set so the single decrypt below is skipped.
                                    // bDecrypted holds the result of the last attempt, so it stays
                                    // false when no method worked.
                                    bCopy = true;
                                }
                                else if (EncryptionIndex == 1)
                                    EncryptionIndex = 0;

                                // When a method was chosen rather than detected, combo index 1
                                // maps to level 0 as in the trial loop. Higher indices pass
                                // through as their own level.
                                if ((bCopy == false))
                                {
                                    bDecrypted = rbManager.DecryptFile(sFileName, sDecryptedFile, sEncrypKey, EncryptionIndex, chkTextKey, false, strOrgKey);
                                    rbManager.WriteLog("Decryption successful.", 0);
                                }

                                IncrementProgress(50);
                                rbManager.WriteLog("Step 6 - " + bDecrypted.ToString(), 0);
                                // From here a false result goes to the "enter the correct
                                // Encryption Key and Method" branch.
                                if (bDecrypted == true)
                                {
                                    #region Decompressed file

                                    // The encrypted download is deleted only after a successful
                                    // decrypt, so a failed key leaves it in the temp folder.
                                    if (File.Exists(sFileName)) File.Delete(sFileName);
                                    sDecompressedFile = Path.Combine(sTempPath, "rbbackup.baksql");
                                    // Any rbbackup.baksql left from an earlier run is removed
                                    // before decompressing into that path.
                                    if (File.Exists(sDecompressedFile)) File.Delete(sDecompressedFile);
                                    rbManager.WriteLog("Decompressing Catalog...", 0);
                                    if (Manager.bsDRLog)
                                    {
                                        rbManager.WriteLog("Patch : strDecryptedFile : " + sDecryptedFile, 0);

                                    }
                                    // The patch or single catalog is decompressed with false as
                                    // the last argument, while the base catalog below uses true.
                                    bCopy = DecompressFileDR(sDecryptedFile, sDecompressedFile, sEncrypKey, chkTextKey, false);
                                    IncrementProgress(60);
                                    if (bCopy == true)
                                    {
                                        if (bPatch)
                                        {
                                            // The file named by strDecompFile is renamed to
                                            // rbbackup-patch.rbsql. The base catalog then
                                            // decompresses into rbbackup.baksql, the same path
                                            // used at the start of this step.
                                            sDecompressedFile = File_Rename(strDecompFile, Path.Combine(sTempPath, "rbbackup-patch.rbsql"));
                                            if (Manager.bsDRLog)
                                            {
                                                rbManager.WriteLog("Patch DecompressedFile : " + sDecompressedFile, 0);
                                                rbManager.WriteLog("Patch --> strDecompFile : " + strDecompFile, 0);
                                            }



                                            // If the session file could not be downloaded,
                                            // strBaseMDB is still null here and sUnZipFile is used
                                            // as the base catalog path instead.
                                            if (strBaseMDB == null)
                                                strBaseMDB = sUnZipFile;


                                            if (!string.IsNullOrEmpty(sDecompressedFile))
                                            {
                                                if (Manager.sCommArg == "DR")
                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg107", "Patch Catalog: ") + sDecompressedFile);
                                                else
                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg107", "Patch Catalog: ") + sDecompressedFile);
                                            }



                                            // A base catalog missing from disk goes to the "Base
                                            // Catalog File not found" branch.
                                            if (File.Exists(strBaseMDB))
                                            {
                                                if (Manager.sCommArg == "DR")
                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg108", "Retrieving Base Catalog Information..."));
                                                else
                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg108", "Retrieving Base Catalog Information..."));
                                                rbManager.WriteLog("Decrypting Base Catalog...", 0);

                                                // The base is decrypted into dec2backup.mdf, a
                                                // separate file from the dec1backup.mdf output of
                                                // the patch.
                                                sDecryptedBaseSQLFile = Path.Combine(sTempPath, "dec2backup.mdf");

                                                // The base uses the level found or chosen for the
                                                // patch catalog. Both files must therefore share one
                                                // key and method.
                                                if (rbManager.DecryptFile(strBaseMDB, sDecryptedBaseSQLFile, sEncrypKey, EncryptionIndex, chkTextKey, false, strOrgKey))
                                                {
                                                    // As with the patch, the encrypted base is removed
                                                    // only after it decrypts.
                                                    if (File.Exists(strBaseMDB)) File.Delete(strBaseMDB);
                                                    rbManager.WriteLog("Decrypting base file successful.", 0);
                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg97", "Decrypting base file successful."));

                                                    sDecompressedBaseSQLFile = Path.Combine(sTempPath, "rbbackup.baksql");
                                                    rbManager.WriteLog("Decompressing Base Catalog...", 0);
                                                    // A leftover file at rbbackup.baksql is removed,
                                                    // because the base is decompressed into that same
                                                    // path.
                                                    if (File.Exists(sDecompressedBaseSQLFile)) File.Delete(sDecompressedBaseSQLFile);
                                                    bCopy = DecompressFileDR(sDecryptedBaseSQLFile, sDecompressedBaseSQLFile, sEncrypKey, chkTextKey, true);
                                                    IncrementProgress(70);
                                                    if (bCopy == true)
                                                    {
                                                        // After the rename, the base and patch files have
                                                        // distinct names: rbbackup-base.rbsql and
                                                        // rbbackup-patch.rbsql.
                                                        sDecompressedBaseSQLFile = File_Rename(sDecompressedBaseSQLFile, Path.Combine(sTempPath, "rbbackup-base.rbsql"));
                                                        if (Manager.bsDRLog)
                                                        {
                                                            rbManager.WriteLog("strBaseDecompressedFile" + sDecompressedBaseSQLFile, 0);
                                                        }

                                                        if (Manager.sCommArg == "DR")
                                                            setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg109", "Base Catalog: ") + sDecompressedBaseSQLFile);
                                                        else
                                                            setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg109", "Base Catalog: ") + sDecompressedBaseSQLFile);
                                                        // Whatever remains at rbbackup.baksql after the
                                                        // rename is deleted, so only the two renamed files
                                                        // are left for the restore.
                                                        SQLBackupPath = Path.Combine(sTempPath, "rbbackup.baksql");
                                                        if (File.Exists(SQLBackupPath)) File.Delete(SQLBackupPath);

                                                        #region

                                                        if (bCopy == true)
                                                        {
                                                            string strServer = null, strDatabase = null, strUserName = null, strPassword = null;
                                                            strDatabase = DBDatabase;
                                                            strServer = DBServer;
                                                            strUserName = DBUser;
                                                            strPassword = DBPass;
                                                            bRestored = false;
                                                            // Application.DoEvents pumps pending window
                                                            // messages, so the status form and this form repaint
                                                            // before the blocking restore call.
                                                            statusBox.Show();
                                                            this.Refresh();
                                                            Application.DoEvents();
                                                            // The first attempt restores the base catalog with
                                                            // the patch applied.
                                                            bRestored = objMan.RestoreDatabase(sDecompressedBaseSQLFile, sDecompressedFile, strServer, strDatabase, strUserName, strPassword, SQLdataFile);

                                                            // The fallback restores from the base alone. The
                                                            // user is told the patch could not be applied only
                                                            // when this fallback succeeds.
                                                            if (!bRestored)
                                                            {
                                                                bRestored = objMan.RestoreDatabaseBase(sDecompressedBaseSQLFile, sDecompressedFile, strServer, strDatabase, strUserName, strPassword, SQLdataFile);

                                                                if (bRestored) MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg62", "Unable to apply Patch Catalog."), getcultureText(rbManager.langfile, "DR", "sMsg63", "The Database restored successfully with Base catalog!"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                            }

                                                            statusBox.Hide();

                                                            if (bRestored == true)
                                                            {
                                                                if (Manager.sCommArg == "DR")
                                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg110", "RECOVERY COMPLETED SUCCESSFULLY"));
                                                                else
                                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg111", "COMPLETED SUCCESSFULLY"));
                                                                IncrementProgress(95);
                                                                // For a patch restore, the caller receives the base
                                                                // file's path, not the patch's.
                                                                Rtn = sDecompressedBaseSQLFile;
                                                                if (Manager.sCommArg == "DR")
                                                                {
                                                                    // The registry is written only after a successful
                                                                    // restore in DR mode.
                                                                    WriteRegistry();
                                                                }
                                                            }
                                                            else
                                                            {
                                                                Rtn = "Error";
                                                                rbManager.WriteLog("Error in integrating catalog file, delete files in your temp path and try again...", 0);
                                                                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg100", "Error in integrating catalog file, delete files in your temp path and try again."));
                                                                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg31", "Error in integrating catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg32", "BitBackup"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                                ShowDisplay(true);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            Rtn = "Error";
                                                            rbManager.WriteLog("Error in integrating catalog file, delete files in your temp path and try again....", 0);
                                                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg31", "Error in integrating catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg32", "BitBackup"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                            ShowDisplay(true);


                                                        }
                                                        #endregion
                                                    }
                                                    else
                                                    {
                                                        Rtn = "Error";
                                                        rbManager.WriteLog("Error in decompressing base catalog file, delete files in your temp path and try again", 0);
                                                        setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg101", "Error in decompressing base catalog file, delete files in your temp path and try again."));
                                                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg33", "Error in decompressing base catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                        ShowDisplay(true);
                                                    }
                                                }
                                                else
                                                {
                                                    // fre is a separate form instance created at the
                                                    // start, and ShowDisplay is also called on this form
                                                    // two lines later. This branch sets no result, so
                                                    // the method returns "Error" through the null check
                                                    // at the end.
                                                    fre.ShowDisplay(true);
                                                    rbManager.WriteLog("Error in decrypting base catalog file, Please enter the correct Encryption Key and Method", 0);
                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg102", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method."));
                                                    MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg35", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                    ShowDisplay(true);

                                                }
                                            }
                                            else
                                            {
                                                Rtn = "Error";
                                                rbManager.WriteLog("Base catalog file doesn't exists", 0);
                                                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg37", "Base Catalog File not found"), getcultureText(rbManager.langfile, "DR", "sMsg38", "File Not Found"), MessageBoxButtons.OK, MessageBoxIcon.Hand);

                                                ShowDisplay(true);
                                            }
                                        }

                                        else
                                        {
                                            // The single-catalog path passes an empty string as
                                            // the second file to both restore calls.
                                            string strServer = null, strDatabase = null, strUserName = null, strPassword = null;
                                            strDatabase = DBDatabase;
                                            strServer = DBServer;
                                            strUserName = DBUser;
                                            strPassword = DBPass;
                                            IncrementProgress(70);
                                            bRestored = false;
                                            statusBox.Show();
                                            this.Refresh();
                                            Application.DoEvents();
                                            // The same two-step order as the patch path: a full
                                            // restore first, then the base-only restore if that
                                            // fails.
                                            bRestored = objMan.RestoreDatabase(sDecompressedFile, "", strServer, strDatabase, strUserName, strPassword, SQLdataFile);

                                            if (!bRestored)
                                            {
                                                bRestored = objMan.RestoreDatabaseBase(sDecompressedFile, "", strServer, strDatabase, strUserName, strPassword, SQLdataFile);

                                                if (bRestored) MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg62", "Unable to apply Patch Catalog."), getcultureText(rbManager.langfile, "DR", "sMsg63", "The Database restored successfully with Base catalog!"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                            }

                                            statusBox.Hide();
                                            if (bRestored == true)
                                            {
                                                // For a non-patch catalog the result is the path of
                                                // the decompressed file that was restored.
                                                Rtn = sDecompressedFile;
                                                IncrementProgress(95);
                                                if (Manager.sCommArg == "DR")
                                                {
                                                    WriteRegistry();
                                                }
                                            }
                                            else
                                            {
                                                // Instead of a message box, the failure is shown in
                                                // lblReason, together with a manual restore hint
                                                // that names the temp location.
                                                lblReason.Visible = true;
                                                Rtn = "Error";
                                                rbManager.WriteLog("Unable to restore database.", 0);
                                                lblReason.Text = getcultureText(rbManager.langfile, "DR", "sMsg122", "Unable to restore database.") + System.Environment.NewLine + getcultureText(rbManager.langfile, "DR", "sMsg123", "Please try a manual restore using the database file") + " 'rbbackup.bak' " + getcultureText(rbManager.langfile, "DR", "sMsg124", "from the temp location") + " (" + frmMyServer.txtTempLocation.Text + ")";

                                                ShowDisplay(true);

                                            }
                                        }
                                    }
                                    else
                                    {
                                        Rtn = "Error";
                                        rbManager.WriteLog("Error in decompressing catalog file, delete files in your temp path and try again", 0);
                                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg39", "Error in decompressing catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                        ShowDisplay(true);
                                    }
                                    #endregion
                                }
                                else
                                {
                                    Rtn = "Error";
                                    rbManager.WriteLog("Error in decrypting catalog file, Please enter the correct Encryption Key and Method", 0);
                                    MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg40", "Error in decrypting catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    ShowDisplay(true);
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            // Unlike most failure branches, this one does not call
                            // ShowDisplay(true).
                            Rtn = "Error";
                            rbManager.WriteLog("Unable to get latest folder", 0);
                            setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg103", "Unable to get latest folder."));
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg65", "Unable to get latest folder."), getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg103", "Unable to get latest folder."));
                        }
                    }
                    else
                    {
                        // Reached when login succeeded but bOKToRun came back false. It is the
                        // only branch that calls Logout.
                        Rtn = "Error";
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg41", "The server is not authrorized to run the Restore Agent, Please contact your provider."), getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        rbManager.WriteLog("The server is not authrorized to run the Restore Agent, Please contact your provider.", 0);
                        rbManager.WriteLog("Logging out...", 0);
                        Logout();
                    }
                }
                else
                {
                    // The flag only picks the wording of the message: try another key file, or
                    // check the server address and port.
                    if (bWebRestoreInitialStage)
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg43", "Connection to Server could not be Established, Please try a different key file."), getcultureText(rbManager.langfile, "DR", "sMsg44", "No Connection"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg45", "Connection to Server could not be Established, Please check the Server Address and Port by clicking on the Advanced button."), getcultureText(rbManager.langfile, "DR", "sMsg44", "No Connection"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    ShowDisplay(true);
                    Rtn = "Error";
                }

            }
            catch (Exception ex)
            {
                // Any exception thrown by the steps above ends the restore with "Error", the
                // exception's message shown to the user, and the display shown again.
                Rtn = "Error";
                rbManager.WriteLog("Error in DoDisaster_SQL() - " + ex.Message, 0);
                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg1", "Error: ") + ex.Message, getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                ShowDisplay(true);
            }
            // The status form goes away whatever the outcome, also when the restore threw.
            statusBox.Dispose();
            // Progress is driven to its maximum on success and on failure alike.
            IncrementProgress(100);

            // A null result remains when the catalog download failed or when the base catalog
            // failed to decrypt. Both cases return "Error".
            if (Rtn == null)
            {
                Rtn = "Error";
            }
            return Rtn;
        }
    }
}
