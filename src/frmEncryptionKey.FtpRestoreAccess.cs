/*
 * Restores a backup catalog from an FTP server into a local temp folder and returns the path of
 * the usable file, or the text "Error". DoDisaster_Access drives the whole run: it logs in through
 * DoLogin_DR and finds the newest catalog folder, using GetServerLatestFolderForAccess to scan the
 * server listing when no override root is set. It then downloads the catalog, decrypts it (trying
 * each method when none is chosen) and decompresses it. When the catalog is a patch, the base
 * catalog named in a session info file is fetched, decrypted with the same method and
 * decompressed, and ApplyBitbackup merges it with the patch. State passes through form fields such
 * as ftpClient, the server settings, bCancelled and rbManager.strOverrideRoot, and each stage
 * updates the form's progress and status text.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace garleRix
{
    public partial class frmEncryptionKey : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs the restore from login to finished catalog. A plain catalog returns its
        /// decompressed backup.mdb in the temp path, and a patch returns the merged backup.mdb.
        /// Every failure returns the literal "Error", so callers must test for that text and not
        /// for null. Most failed stages also show a message box and call ShowDisplay(true).
        /// cmbMethodIndex is reassigned from the combo selection before any read, so the value
        /// passed in is not used as given.
        /// </summary>
        public string DoDisaster_Access(
            string sTemPath,
            string sRootFolder,
            string sEncrypKey,
            bool chkTextKey,
            int cmbMethodIndex,
            string FTPTimeout,
            bool bForcePassie,
            string FTPUrl,
            string Port,
            string Username,
            string Password,
            string AccGroup,
            string strOrgKey
        ) {
            bool bBaseDownloaded = false;
            // bDecStatus is reused for each stage's result in turn (download, decrypt, decompress,
            // merge), so each test reads only the stage just before it.
            bool bDecStatus = false;
            bool bPatch = false;
            int encryptionLevelTry = 0;
            bool bMethodTried = false;

            string strLatestFolder = null;
            string strBaseMDB = null;
            string strLatestMDB = null;
            string strDecryptedFile = null;
            // strDecompressFile first names backup.mdb, and for a patch it then names the renamed
            // backup-patch.mdb.
            string strDecompressFile = null;
            string strBaseDecryptedFile = null;
            string strBaseDecompressedFile = null;
            string strMergedMDB;
            string strBaseFolder = null;
            string strBaseFile = null;
            string strTempPath = "";
            // strreturn stays null until a stage sets it; a null left at the end becomes "Error",
            // which covers branches such as a failed download that set nothing.
            string strreturn = null;
            bool bIsFtpLogin = false;
            bool bOKToRun = false;
            int ix;
            // The progress values passed below rise from 10 to 100 across the stages against this
            // maximum.
            this.ProgressMax = 100;
            // Counts retries of the folder search loop below; one retry is allowed.
            int iOverrideRootRetry = 0;
            // The temp path goes into the server form's text box because the download and
            // session-file paths are built from frmMyServer.txtTempLocation.Text, while the
            // decrypt and decompress paths use strTempPath. Both start from sTemPath here.
            frmMyServer.txtTempLocation.Text = sTemPath;
            strTempPath = frmMyServer.txtTempLocation.Text;
            try
            {
                strTempPath = sTemPath;
                // Index 0 is the value that makes the decryption step try every method, so each
                // run starts that way unless the selection changes in between.
                frmMyServer.cmbMethod.SelectedIndex = 0;
                rbManager.WriteLog("Calling DoDisaster_Access()...");
                // A new client object is created on each call, and DoLogin_DR connects through
                // this ftpClient field, so it must exist before login.
                ftpClient = new Dart.PowerTCP.Ftp.Ftp();
                // These fields carry the connection settings to the helpers. DoLogin_DR falls back
                // to strFTPPort when a server entry has no port of its own.
                this.strFTPURL = FTPUrl;
                this.strFTPPort = Port;
                this.sUsername = Username;
                this.sPassword = Password;
                this.sAccount = AccGroup;
                // In DR mode the status text is prefixed with the localised RECOVER label; the
                // same pattern repeats for the later status lines.
                if (Manager.sCommArg == "DR")
                {
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg104", "Contacting Server ..."));
                }
                else
                {
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg104", "Contacting Server ..."));
                }
                // Login is tried up to five times in a row. Each DoLogin_DR call is made with
                // bPrompt true, so it gives up after its first failed connect, and these nested
                // calls are the only retries. The ref flag bOKToRun keeps the value from the
                // last attempt.
                bIsFtpLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                if (bIsFtpLogin == false)
                {
                    bIsFtpLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                    if (bIsFtpLogin == false)
                    {
                        bIsFtpLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                        if (bIsFtpLogin == false)
                        {
                            bIsFtpLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                            if (bIsFtpLogin == false)
                            {
                                bIsFtpLogin = DoLogin_DR(true, ref bOKToRun, FTPTimeout, bForcePassie);
                            }
                        }
                    }
                }
                IncrementProgress(10);
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("Login - " + bIsFtpLogin.ToString());
                }
                // A successful connection and bOKToRun are separate results. ConnectToServer can
                // connect yet leave bOKToRun false, which leads to the not-authorised message and
                // a logout.
                if (bIsFtpLogin == true)
                {
                    if (bOKToRun)
                    {
                            // When no override root is set, the folder named in the INI becomes
                            // the override, so the loop below looks there first. If that lookup
                            // also yields an empty value, both passes of the loop scan the whole
                            // server.
                            if (string.IsNullOrEmpty(rbManager.strOverrideRoot))
                            {
                                strLatestFolder = this.GetServerLatestFolderfromINI(ref strLatestMDB, strLatestFolder);
                                rbManager.strOverrideRoot = strLatestFolder;
                            }

                            // This loop runs at most twice. The first pass uses the override root.
                            // If that finds nothing, the override is cleared and the second pass
                            // scans every folder on the server. iOverrideRootRetry stops the loop
                            // after that one retry, even if the scan also finds nothing.
                            while (true)
                            {
                                if ((rbManager.strOverrideRoot == null || rbManager.strOverrideRoot == ""))
                                {
                                    // DoEvents keeps the form responsive before the blocking
                                    // server scan.
                                    Application.DoEvents();
                                    strLatestFolder = GetServerLatestFolderForAccess(ref strLatestMDB);
                                }
                                else
                                {
                                    Application.DoEvents();
                                    strLatestFolder = rbManager.strOverrideRoot;
                                    // The override folder name is passed in and replaced by the
                                    // folder that call returns.
                                    strLatestFolder = this.GetServerLatestFolderForAccessNew(ref strLatestMDB, strLatestFolder);
                                }
                                if (!string.IsNullOrEmpty(strLatestFolder))
                                {
                                    break;
                                }
                                if (iOverrideRootRetry != 0)
                                {
                                    break;
                                }
                                rbManager.strOverrideRoot = "";
                                iOverrideRootRetry += 1;
                            }
                            IncrementProgress(20);
                            if (strLatestFolder != null)
                            {
                                rbManager.WriteLog("strLatestMDB - " + strLatestMDB);
                                // The server-supplied name is checked before Path.Combine joins it
                                // to the temp folder. A name with a folder part or a rooted path
                                // throws, and the outer catch turns that into "Error" before any
                                // download.
                                EnsurePlainFileName(strLatestMDB);
                                rbManager.WriteLog("Calling DoDisaster_Access()..." + strTempPath);
                                rbManager.WriteLog("strTempPath - " + strTempPath);
                                rbManager.WriteLog("strLatestFolder - " + strLatestFolder);
                                rbManager.WriteLog("Step 1 - " + bCancelled.ToString());
                                rbManager.WriteLog("Downloading Latest Catalog");
                                // The download is saved under the server file name in the temp
                                // location. The Path.Combine after the download rebuilds the same
                                // full path, so both must keep using the same folder.
                                bDecStatus = DlFile(Path.Combine(frmMyServer.txtTempLocation.Text, strLatestMDB), strLatestMDB, strLatestFolder);
                                rbManager.WriteLog("Downloading Latest Catalog - rtn - " + bDecStatus.ToString());
                                if (Manager.sCommArg == "DR")
                                {
                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg105", "Decompress/Decrypt Catalog"));
                                }
                                else
                                {
                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg105", "Decompress/Decrypt Catalog"));
                                }
                                // A failed download skips every later stage with no message box,
                                // and strreturn, still null, becomes "Error" at the end.
                                if (bDecStatus)
                                {
                                    IncrementProgress(30);
                                    // From here strLatestMDB holds the local path of the encrypted
                                    // download; it is deleted once decryption succeeds.
                                    strLatestMDB = Path.Combine(frmMyServer.txtTempLocation.Text, strLatestMDB);
                                    rbManager.WriteLog("Step 3 - Latest MDB : " + strLatestMDB);
                                    // When isPatch reports the download as a patch, the base
                                    // catalog it builds on is fetched too, and bPatch later routes
                                    // the decompressed file into the merge path.
                                    if (isPatch(strLatestMDB))
                                    {
                                        bPatch = true;
                                        if (Manager.sCommArg == "DR")
                                        {
                                            setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg106", "Retrieving Patch Catalog Information..."));
                                        }
                                        else
                                        {
                                            setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg106", "Retrieving Patch Catalog Information..."));
                                        }
                                        rbManager.WriteLog("Downloading Session File...");
                                        // The session info file is fetched from the same server
                                        // folder as the patch, read for the base catalog's
                                        // location, then deleted from temp.
                                        bDecStatus = DlFile(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"), "%session$info.ini", strLatestFolder);
                                        rbManager.WriteLog("Downloading Session Info - rtn - " + bDecStatus.ToString());
                                        if (bDecStatus)
                                        {
                                            rbManager.WriteLog("Calling ReadBaseInfo()...");
                                            strBaseMDB = ReadBaseInfo(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));
                                            if (Manager.bsDRLog)
                                            {
                                                rbManager.WriteLog("strBaseMDB : " + strBaseMDB.ToString());
                                            }
                                            if (File.Exists(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini")))
                                                File.Delete(Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));
                                            // The base location is split on '/': "F1/base.mdb"
                                            // gives folder F1 and file base.mdb. A value with no
                                            // '/' has one part, so reading strParts[1] throws and
                                            // the outer catch returns "Error"; parts after the
                                            // second are ignored.
                                            string[] strParts = strBaseMDB.Split('/');
                                            if (strParts.Length > 0)
                                            {
                                                strBaseFolder = strParts[0];
                                                strBaseFile = strParts[1];
                                            }
                                            EnsurePlainFileName(strBaseFile);
                                            rbManager.WriteLog("Downloading Base Catalog...");
                                            bDecStatus = DlFile(Path.Combine(frmMyServer.txtTempLocation.Text, strBaseFile), strBaseFile, strBaseFolder);
                                            if (bDecStatus)
                                                bBaseDownloaded = true;
                                            // strBaseMDB is set to the expected local path even
                                            // when the base download failed; the File.Exists test
                                            // further below catches that case.
                                            strBaseMDB = Path.Combine(frmMyServer.txtTempLocation.Text, strBaseFile);
                                        }
                                    }
                                    // The decrypted latest catalog goes to dec1backup.mdb and the
                                    // base to dec2backup.mdb, so the two decryptions never write
                                    // the same file.
                                    strDecryptedFile = Path.Combine(strTempPath, "dec1backup.mdb");
                                    IncrementProgress(40);
                                    if (Manager.bsDRLog)
                                    {
                                        rbManager.WriteLog("Step 4 - Decrypted File" + strDecryptedFile);
                                    }
                                    ix = frmMyServer.cmbMethod.SelectedIndex;
                                    rbManager.WriteLog("Decrypting Catalog...");
                                    rbManager.WriteLog("Step 5 - " + ix.ToString());
                                    // bDecStatus still holds the download result, so it is reset
                                    // here. If the combo has fewer than two items, the detection
                                    // loop never runs and the status stays false, which ends in
                                    // the decryption error.
                                    bDecStatus = false;
                                    if (ix == 0)
                                    {
                                        // The combo index maps to the level passed to DecryptFile:
                                        // index 1 is level 0 and any higher index is used as is.
                                        // With four items the loop tries levels 0, 2 and 3 and
                                        // stops at the first success.
                                        for (int i = 1; i <= frmMyServer.cmbMethod.Items.Count - 1; i++)
                                        {
                                            if (i == 1)
                                            {
                                                encryptionLevelTry = 0;
                                            }
                                            else
                                            {
                                                encryptionLevelTry = i;
                                            }
                                            // The sixth argument is true only in this detection
                                            // loop; the single decryption and the base decryption
                                            // pass false.
                                            bDecStatus = rbManager.DecryptFile(strLatestMDB, strDecryptedFile, sEncrypKey, encryptionLevelTry, chkTextKey, true, strOrgKey);
                                            if (bDecStatus)
                                            {
                                                rbManager.WriteLog("Decryption successful");
                                                // The successful index is written back to the combo
                                                // and the level to cmbMethodIndex. The base catalog
                                                // decryption reuses that level, so both files are
                                                // read with the same method.
                                                frmMyServer.cmbMethod.SelectedIndex = i;
                                                cmbMethodIndex = encryptionLevelTry;
                                                break;
                                            }
                                        }
                                        // Setting bMethodTried skips the single decryption below. After
                                        // detection, bDecStatus holds the result of the last
                                        // attempt, so it is false only when every method failed.
                                        bMethodTried = true;
                                    }
                                    else if (ix == 1)
                                    {
                                        // Index 1 maps to level 0, the same mapping the detection
                                        // loop uses.
                                        cmbMethodIndex = 0;
                                    }
                                    else
                                    {
                                        cmbMethodIndex = ix;
                                    }
                                    if (!bMethodTried)
                                    {
                                        // A chosen method is tried once here, with no fallback to
                                        // the other methods.
                                        bDecStatus = rbManager.DecryptFile(strLatestMDB, strDecryptedFile, sEncrypKey, cmbMethodIndex, chkTextKey, false, strOrgKey);
                                        rbManager.WriteLog("Decryption successful.");
                                    }
                                    IncrementProgress(50);
                                    if (Manager.bsDRLog)
                                    {
                                        rbManager.WriteLog("Step 6 - Decryption : " + bDecStatus.ToString());
                                    }
                                    if (bDecStatus)
                                    {
                                        // The encrypted download is removed only after a
                                        // successful decryption, so a wrong key leaves it in temp.
                                        if (File.Exists(strLatestMDB)) File.Delete(strLatestMDB);
                                        strDecompressFile = Path.Combine(strTempPath, "backup.mdb");
                                        // A stale backup.mdb from an earlier run is deleted before
                                        // decompression writes to that name.
                                        if (File.Exists(strDecompressFile)) File.Delete(strDecompressFile);
                                        rbManager.WriteLog("Decompressing Catalog...");
                                        if (Manager.bsDRLog)
                                        {
                                            rbManager.WriteLog("Patch : strDecryptedFile : " + strDecryptedFile);
                                        }
                                        // The last argument is false for the latest catalog and
                                        // true for the base catalog further below. These two calls
                                        // must keep those values.
                                        bDecStatus = DecompressFileDR(strDecryptedFile, strDecompressFile, sEncrypKey, chkTextKey, false);
                                        IncrementProgress(60);
                                        if (bDecStatus)
                                        {

                                            if (bPatch)
                                            {
                                                // The patch is moved away from backup.mdb because
                                                // the base catalog is decompressed into that same
                                                // name further below. Without the rename, the base
                                                // would overwrite the patch.
                                                strDecompressFile = File_Rename(strDecompFile, Path.Combine(strTempPath, "backup-patch.mdb"));
                                                if (Manager.bsDRLog)
                                                {
                                                    rbManager.WriteLog("Patch : strDecompressedFile : " + strDecompressFile.ToString());
                                                    rbManager.WriteLog("Patch : strDecompFile : " + strDecompFile.ToString());
                                                }
                                                // If the session info download failed, strBaseMDB is
                                                // still null and the field sUnZipFile is used as the
                                                // base path instead.
                                                if (strBaseMDB == null) strBaseMDB = sUnZipFile;
                                                if (!string.IsNullOrEmpty(strDecompressFile))
                                                {
                                                    if (Manager.sCommArg == "DR")
                                                    {
                                                        setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg107", "Patch Catalog: ") + strDecompressFile);
                                                    }
                                                    else
                                                    {
                                                        setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg107", "Patch Catalog: ") + strDecompressFile);
                                                    }
                                                }
                                                // A missing base file ends the patch path with a
                                                // message. strreturn stays null and becomes "Error"
                                                // at the end; File.Exists also returns false for a
                                                // null path.
                                                if (File.Exists(strBaseMDB))
                                                {
                                                    if (Manager.sCommArg == "DR")
                                                    {
                                                        setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg108", "Retrieving Base Catalog Information..."));
                                                    }
                                                    else
                                                    {
                                                        setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg108", "Retrieving Base Catalog Information..."));
                                                    }
                                                    rbManager.WriteLog("Decrypting Base Catalog...");
                                                    strBaseDecryptedFile = Path.Combine(strTempPath, "dec2backup.mdb");
                                                    // The base is decrypted with cmbMethodIndex, the
                                                    // level that worked for the patch, and has no
                                                    // detection of its own, so a base written with
                                                    // another level fails here.
                                                    if (rbManager.DecryptFile(strBaseMDB, strBaseDecryptedFile, sEncrypKey, cmbMethodIndex, chkTextKey, false, strOrgKey))
                                                    {
                                                        // The encrypted base is removed only once it has
                                                        // been decrypted.
                                                        if (File.Exists(strBaseMDB)) File.Delete(strBaseMDB);
                                                        rbManager.WriteLog("Decrypting base file successful.");
                                                        setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg97", "Decrypting base file successful."));
                                                        strBaseDecompressedFile = Path.Combine(strTempPath, "backup.mdb");
                                                        rbManager.WriteLog("Decompressing Base Catalog...");
                                                        // backup.mdb is free at this point because the patch
                                                        // was renamed away. Any leftover file is deleted
                                                        // before the base is decompressed into it.
                                                        if (File.Exists(strBaseDecompressedFile)) File.Delete(strBaseDecompressedFile);
                                                        bDecStatus = DecompressFileDR(strBaseDecryptedFile, strBaseDecompressedFile, sEncrypKey, chkTextKey, true);
                                                        IncrementProgress(70);
                                                        if (bDecStatus)
                                                        {
                                                            // The base moves to backup-base.mdb so that
                                                            // backup.mdb can receive the merge output.
                                                            // File_Rename's return value is the base path from
                                                            // here on.
                                                            strBaseDecompressedFile = File_Rename(strBaseDecompressedFile, Path.Combine(strTempPath, "backup-base.mdb"));
                                                            strMergedMDB = Path.Combine(strTempPath, "backup.mdb");
                                                            // Clears any file still at the merge target before
                                                            // ApplyBitbackup writes there.
                                                            if (File.Exists(strMergedMDB)) File.Delete(strMergedMDB);
                                                            rbManager.WriteLog("Applying BitBackup...");
                                                            if (Manager.sCommArg == "DR")
                                                            {
                                                                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg109", "Base Catalog: ") + strBaseDecompressedFile);
                                                            }
                                                            else
                                                            {
                                                                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg109", "Base Catalog: ") + strBaseDecompressedFile);
                                                            }
                                                            if (Manager.bsDRLog)
                                                            {
                                                                rbManager.WriteLog("strBaseDecompressedFile : " + strBaseDecompressedFile.ToString());
                                                                rbManager.WriteLog("strDecompressedFile : " + strDecompressFile.ToString());
                                                            }
                                                            // The merge combines the base file and the patch
                                                            // file into strMergedMDB. Only that merged file is
                                                            // returned as the restored catalog.
                                                            bDecStatus = ApplyBitbackup(strBaseDecompressedFile, strDecompressFile, strMergedMDB);
                                                            if (bDecStatus)
                                                            {
                                                                if (Manager.sCommArg == "DR")
                                                                {
                                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg110", "RECOVERY COMPLETED SUCCESSFULLY"));
                                                                }
                                                                else
                                                                {
                                                                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg111", "COMPLETED SUCCESSFULLY"));
                                                                }
                                                                IncrementProgress(90);
                                                                strreturn = strMergedMDB;
                                                            }
                                                            else
                                                            {
                                                                strreturn = "Error";
                                                                ShowDisplay(true);
                                                                rbManager.WriteLog("Error in integrating catalog file, delete files in your temp path and try again");
                                                                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg31", "Error in integrating catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg32", "BitBackup"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            strreturn = "Error";
                                                            ShowDisplay(true);
                                                            rbManager.WriteLog("Error in decompressing base catalog file, delete files in your temp path and try again");
                                                            setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg101", "Error in decompressing base catalog file, delete files in your temp path and try again."));
                                                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg33", "Error in decompressing base catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        strreturn = "Error";
                                                        ShowDisplay(true);
                                                        rbManager.WriteLog("Error in decrypting base catalog file, Please enter the correct Encryption Key and Method");
                                                        setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg102", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method."));
                                                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg35", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                    }
                                                }
                                                else
                                                {
                                                    rbManager.WriteLog("Base catalog file doesn't exists");
                                                    MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg37", "Base Catalog File not found"), getcultureText(rbManager.langfile, "DR", "sMsg38", "File Not Found"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                    ShowDisplay(true);
                                                }
                                            }
                                            else
                                            {
                                                // A plain catalog needs no merge: the decompressed
                                                // backup.mdb is the result.
                                                IncrementProgress(90);
                                                strreturn = strDecompressFile;
                                            }
                                        }
                                        else
                                        {
                                            strreturn = "Error";
                                            rbManager.WriteLog("Error in decompressing catalog file, delete files in your temp path and try again");
                                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg39", "Error in decompressing catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            ShowDisplay(true);
                                        }
                                    }
                                    else
                                    {
                                        strreturn = "Error";
                                        rbManager.WriteLog("Error in decrypting catalog file, Please enter the correct Encryption Key and Method");
                                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg40", "Error in decrypting catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                        ShowDisplay(true);
                                    }
                                }
                            }
                            else
                            {
                                // Both search passes found no folder.
                                strreturn = "Error";
                                ShowDisplay(true);
                                rbManager.WriteLog("Unable to get latest folder");
                                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg65", "Unable to get latest folder."), getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg103", "Unable to get latest folder."));
                            }
                    }
                    else
                    {
                        // The server connected but left bOKToRun false; this is the one branch
                        // here that logs out.
                        strreturn = "Error";
                        ShowDisplay(true);
                        rbManager.WriteLog("The server is not authrorized to run the Restore Agent, Please contact your provider.");
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg41", "The server is not authrorized to run the Restore Agent, Please contact your provider."), getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        rbManager.WriteLog("Logging out...");
                        Logout();
                    }
                }
                else
                {
                    // The message depends on bWebRestoreInitialStage: in that stage it asks for a
                    // different key file, and otherwise it points to the server address and port
                    // under Advanced.
                    if (bWebRestoreInitialStage)
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg43", "Connection to Server could not be Established, Please try a different key file."), getcultureText(rbManager.langfile, "DR", "sMsg44", "No Connection"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg45", "Connection to Server could not be Established, Please check the Server Address and Port by clicking on the Advanced button."), getcultureText(rbManager.langfile, "DR", "sMsg44", "No Connection"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    strreturn = "Error";
                    ShowDisplay(true);
                }
            }
            catch (Exception Ex)
            {
                // Any exception from the stages lands here and gives "Error", including the one
                // EnsurePlainFileName throws.
                strreturn = "Error";
                rbManager.WriteLog("Error in DoDisaster_Access() - " + Ex.Message);
                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg1", "Error: ") + Ex.Message, getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                ShowDisplay(true);
            }
            // Progress is driven to 100 on every path, success or failure.
            IncrementProgress(100);
            if (strreturn == null)
            {
                strreturn = "Error";
            }
            return strreturn;
        }

        /// <summary>
        /// Throws InvalidDataException unless the name is a bare file name. Path.GetFileName strips
        /// any directory part, so "sub/a.mdb" or a rooted path differs from its result and is
        /// rejected, as are null, empty, "." and "..". A rooted second argument would otherwise
        /// replace the temp folder in Path.Combine.
        /// </summary>
        private static void EnsurePlainFileName(string sFileName)
        {
            if (string.IsNullOrEmpty(sFileName) || sFileName == "." || sFileName == ".." || sFileName != Path.GetFileName(sFileName))
            {
                throw new InvalidDataException("Invalid catalog file name: " + sFileName);
            }
        }
        /// <summary>
        /// Connects to the current configured server and returns whether it succeeded; bOKToRun is
        /// set by ConnectToServer. With bPrompt true the loop makes one attempt and stops on
        /// failure. With bPrompt false, a failure moves on to the next server or retries the same
        /// one, so the loop ends only on success, a 530 reply or an exception. Exceptions are
        /// logged and reported as a failed connection.
        /// </summary>
        public bool DoLogin_DR(bool bPrompt, ref bool bOKToRun, string FTPTimeout, bool bForcePassie) {
            string sIP = null;
            string sPort = null;
            bool bConnect = false;
            string sCurr = null;
            string[] sParam;
            try {
                miFailsafeIX = 0;
                // Passive mode is switched on only when gbForcePassive is true; otherwise Passive
                // is left as it is.
                if (gbForcePassive == true) {
                    ftpClient.Passive = gbForcePassive;
                }

                if (Manager.bsDRLog) {
                    rbManager.WriteLog("DoLogin_DR(). gFTPTimeout --> " + gFTPTimeout.ToString());
                }
                // A fixed 300 is set as the client timeout on every login.
                ftpClient.Timeout =  300;
                rbManager.WriteLog("Connecting to server...");
                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg117", "Connecting to server..."));
                sCurr = CurrentServer(false);
                Application.DoEvents();

                while (bConnect == false) {
                    // A server entry is either "host:port" or a bare host; "server:2121" gives
                    // port 2121. A bare host, an empty entry, or one whose colon is the first
                    // character uses strFTPPort.
                    if (sCurr != null && sCurr != "") {
                        if (sCurr.IndexOf(":") > 0) {
                            sParam = sCurr.Split(':');
                            if (sParam.Length > 0) {
                                sIP = sParam.GetValue(0).ToString();
                                sPort = sParam.GetValue(1).ToString();
                            }
                        } else {
                            sIP = sCurr;
                            sPort = strFTPPort;
                        }
                    } else {
                        sIP = sCurr;
                        sPort = strFTPPort;
                    }
                    if (Manager.bsDRLog) {
                        rbManager.WriteLog("Connecting to server..." + sIP);
                        rbManager.WriteLog("Connecting to Server, Address: " + sIP + " ,Port: " + sPort);
                    }
                    Application.DoEvents();
                    // Convert.ToInt32 throws on an empty or non-numeric port, and the catch below
                    // reports that as a failed connection.
                    bConnect = ConnectToServer(sIP, Convert.ToInt32(sPort), ref bOKToRun);
                    if (Manager.bsDRLog) {
                        rbManager.WriteLog("Connected to server, Result: " + bConnect);
                    }

                    if (bConnect == false) {
                        // CurrentServer(true) is called on every failure, even when bPrompt then
                        // stops the loop; a null result is treated as no further configured
                        // server.
                        string sNext = CurrentServer(true);
                        // A 530 reply, FTP's code for a rejected login, stops the loop whatever
                        // bPrompt is. Substring needs sFTPError to hold at least three characters;
                        // a shorter or null text throws and ends the login as failed through the
                        // catch.
                        if (sFTPError.Substring(0, 3) == "530") {
                            if (bPrompt) rbManager.WriteLog("Connection Failed"); else rbManager.WriteLog(sFTPError);
                            break;
                        }
                        if (sNext != null) {
                            string sMsg = "Failed to establish connection to the server, Error: " + sFTPError + "\n";
                            sMsg += "Would you like to connect to the next configured server? \n\n";
                            sMsg += "Select Yes to connect to the next configured server, \n";
                            sMsg += "Select No to try the connection again to the current server\n";
                            sMsg += "Select Cancel to stop connecting to the server";
                            if (bPrompt) {
                                rbManager.WriteLog("Connection Failed");
                                break;
                            } else {
                                rbManager.WriteLog(sFTPError);
                                // Without a prompt the next server becomes current and the loop
                                // tries again.
                                sCurr = sNext;
                            }
                        } else {
                            string sMsg = "Failed to establish connection to the server, Error: " + sFTPError + "\n";
                            sMsg += "Would you like to try the connection again? \n";
                            if (bPrompt) {
                                rbManager.WriteLog("Connection Failed");
                                break;
                            } else {
                                // With no next server and no prompt, sCurr is unchanged, so the
                                // same server is tried again.
                                rbManager.WriteLog(sFTPError);
                            }
                        }
                    }
                }
            }
            catch (System.Exception excep) {
                rbManager.WriteLog("DoLogin() - " + excep.Message);
            }
            if (bConnect) {
                rbManager.WriteLog("Connected to server");
                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg118", "Connected to server"));
            } else {
                rbManager.WriteLog("Failed to connect to server");
                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg119", "Failed to connect to server"));
            }
            return bConnect;
        }

        /// <summary>
        /// Scans the server listing for the newest catalog by listing timestamp. It returns the
        /// name of the entry that holds it and sets strLatestMDB to the catalog file name, leaving
        /// strLatestMDB unchanged when nothing matches. It returns null when nothing is found, on
        /// cancel, or when an exception stops the scan before any match.
        /// </summary>
        public string GetServerLatestFolderForAccess(ref string strLatestMDB)
        {
            Dart.PowerTCP.Ftp.Listing lstFolders = null;
            Dart.PowerTCP.Ftp.Listing lstEntries = null;
            // dtTime holds the newest stamp seen so far, starting at MinValue; dtMDB is the stamp
            // of the entry being checked.
            DateTime dtTime = DateTime.MinValue;
            DateTime dtMDB = DateTime.MinValue;
            string strLatestFolder = null;

            string[] strTimeStampLst;
            string strTimeStamp = null;
            rbManager.WriteLog("Searching for latest catalog on Server(For access)...");
            Dart.PowerTCP.Ftp.ListEntry CurFtpli;
            try {
                if (Manager.sCommArg == "DR")
                {
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
                }
                else
                {
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
                }
                strLatestFolder = "";
                // The first listing uses DoFTPListing. A null or empty result switches to
                // DoFTPListing_New and sets bsNewSambaDR, which decides below which entries are
                // searched. When the first listing has entries, bsNewSambaDR keeps whatever value
                // it already had.
                lstFolders = DoFTPListing("*");
                if (lstFolders == null)
                {
                    bsNewSambaDR = true;
                    SambaRetryCNT = 0;
                    // Up to three DoFTPListing_New attempts are made, 3 seconds apart, with
                    // SambaRetryCNT reset before each. Only a null result is retried; an empty one
                    // ends the search with no catalog.
                    lstFolders = DoFTPListing_New("*.*");
                    if (lstFolders == null)
                    {
                        Thread.Sleep(3000);
                        bsNewSambaDR = true;
                        SambaRetryCNT = 0;
                        lstFolders = DoFTPListing_New("*.*");
                    }
                    if (lstFolders == null)
                    {
                        Thread.Sleep(3000);
                        bsNewSambaDR = true;
                        SambaRetryCNT = 0;
                        lstFolders = DoFTPListing_New("*.*");
                    }
                }
                else
                {
                    // An empty first listing gets the same fallback and retries as a null one.
                    if (lstFolders.Count == 0)
                    {
                        bsNewSambaDR = true;
                        SambaRetryCNT = 0;
                        lstFolders = DoFTPListing_New("*.*");
                        if (lstFolders == null)
                        {
                            Thread.Sleep(3000);
                            bsNewSambaDR = true;
                            SambaRetryCNT = 0;
                            lstFolders = DoFTPListing_New("*.*");
                        }
                        if (lstFolders == null)
                        {
                            Thread.Sleep(3000);
                            bsNewSambaDR = true;
                            SambaRetryCNT = 0;
                            lstFolders = DoFTPListing_New("*.*");
                        }
                    }
                }

                if (lstFolders != null) {
                    rbManager.WriteLog("lstEntries - " + lstFolders.Count.ToString());
                    if (lstFolders.Count > 0) {
                        Application.DoEvents();
                        if (Manager.sCommArg == "DR")
                        {
                            setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg90", "CATALOG: Find Latest Catalog"));
                        }
                        else
                        {
                            setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg90", "CATALOG: Find Latest Catalog"));
                        }
                        foreach (Dart.PowerTCP.Ftp.ListEntry CurrentFTPFolder in lstFolders) {
                            if (Manager.sCommArg == "DR")
                            {
                                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + CurrentFTPFolder.Name.ToString() + "/");
                            }
                            else
                            {
                                setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + CurrentFTPFolder.Name.ToString() + "/");
                            }
                            // In the DoFTPListing_New mode only folder entries are searched.
                            if (bsNewSambaDR)
                            {
                                if (CurrentFTPFolder.Type == Dart.PowerTCP.Ftp.EntryType.Folder)
                                {
                                    Application.DoEvents();
                                    // The search pattern is built from sFTPDirectory and the
                                    // folder name through AppendFS.
                                    lstEntries = DoFTPListing_New(rbManager.AppendFS(sFTPDirectory, CurrentFTPFolder.Name) + "backup!mdb*.*");
                                    if (lstEntries != null)
                                    {
                                        // A folder counts only when exactly one backup!mdb* file
                                        // matches inside it; zero or several matches skip the
                                        // folder.
                                        if (lstEntries.Count == 1)
                                        {
                                            foreach (Dart.PowerTCP.Ftp.ListEntry CurrentFTPEntry in lstEntries)
                                            {
                                                CurFtpli = CurrentFTPEntry;
                                                if (CurFtpli.TimeStamp == "")
                                                    dtMDB = DateTime.MinValue;
                                                else
                                                {
                                                    try
                                                    {
                                                        // A stamp with a colon carries a time of day and may
                                                        // lack a year, as in "Mar 05 14:30". A colon-free
                                                        // stamp, such as one with a year and no time, is
                                                        // parsed as given.
                                                        if (CurFtpli.TimeStamp.IndexOf(":") > 0)
                                                        {
                                                            strTimeStampLst = CurFtpli.TimeStamp.Split(' ');
                                                            // Split on single spaces: three or more parts are
                                                            // rebuilt with the current year between day and
                                                            // time, giving "Mar 05 <current year> 14:30". Two
                                                            // parts are kept as they are. Any other count gets a
                                                            // fixed early stamp that ranks below any newer
                                                            // entry.
                                                            if (strTimeStampLst.Length >= 3)
                                                                strTimeStamp = strTimeStampLst[0] + " " + strTimeStampLst[1] + " " + DateTime.Now.Year.ToString() + " " +
                                                                strTimeStampLst[2];
                                                            // Two parts, such as "03-05-24 02:30PM", hold the date already.
                                                            else if (strTimeStampLst.Length == 2)
                                                                strTimeStamp = CurFtpli.TimeStamp;
                                                            else
                                                                strTimeStamp = "Jan 01 1990 12:00";
                                                        }
                                                        else
                                                            strTimeStamp = CurFtpli.TimeStamp;
                                                        // Convert.ToDateTime parses with the current
                                                        // culture, so month names and day order must match
                                                        // the machine's settings; a parse failure goes to
                                                        // the catch.
                                                        dtMDB = Convert.ToDateTime(strTimeStamp);
                                                        // A stamp given this year that lies more than a day ahead is from last year,
                                                        // e.g. "Dec 20 10:00" listed in January.
                                                        if (strTimeStamp != CurFtpli.TimeStamp && dtMDB > DateTime.Now.AddDays(1)) dtMDB = dtMDB.AddYears(-1);
                                                    }
                                                    catch (Exception)
                                                    {
                                                        // An unparsable stamp becomes MinValue, which still
                                                        // passes the >= test against the starting MinValue,
                                                        // so such an entry is chosen when nothing newer has
                                                        // been seen.
                                                        dtMDB = DateTime.MinValue;
                                                    }
                                                }
                                                // With >=, equal stamps go to the entry listed
                                                // later. For example, two folders both at MinValue
                                                // leave the second one selected.
                                                if (dtMDB >= dtTime)
                                                {
                                                    dtTime = dtMDB;
                                                    strLatestFolder = CurrentFTPFolder.Name;
                                                    strLatestMDB = CurFtpli.Name;
                                                }

                                                // Cancel returns null at once and drops any match
                                                // already found.
                                                if (bCancelled) return null;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // In the DoFTPListing mode only file-type entries are searched.
                                // The pattern uses the entry name both in the path and as the
                                // extension after backup!mdb*, and every match is compared, with
                                // no one-match rule.
                                if (CurrentFTPFolder.Type == Dart.PowerTCP.Ftp.EntryType.File)
                                {
                                    lstEntries = DoFTPListing(rbManager.AppendFS(sFTPDirectory, CurrentFTPFolder.Name) + "backup!mdb*." + CurrentFTPFolder.Name);
                                    if (lstEntries != null)
                                    {
                                        foreach (Dart.PowerTCP.Ftp.ListEntry CurrentFTPEntry in lstEntries)
                                        {
                                            CurFtpli = CurrentFTPEntry;
                                            if (CurFtpli.TimeStamp == "")
                                                dtMDB = DateTime.MinValue;
                                            else
                                            {
                                                try
                                                {
                                                    if (CurFtpli.TimeStamp.IndexOf(":") > 0)
                                                    {
                                                        strTimeStampLst = CurFtpli.TimeStamp.Split(' ');
                                                        if (strTimeStampLst.Length >= 3)
                                                            strTimeStamp = strTimeStampLst[0] + " " + strTimeStampLst[1] + " " + DateTime.Now.Year.ToString() + " " +
                                                            strTimeStampLst[2];
                                                        // Two parts, such as "03-05-24 02:30PM", hold the date already.
                                                        else if (strTimeStampLst.Length == 2)
                                                            strTimeStamp = CurFtpli.TimeStamp;
                                                        else
                                                            strTimeStamp = "Jan 01 1990 12:00";
                                                    }
                                                    else
                                                        strTimeStamp = CurFtpli.TimeStamp;
                                                    dtMDB = Convert.ToDateTime(strTimeStamp);
                                                    // A stamp given this year that lies more than a day ahead is from last year,
                                                    // e.g. "Dec 20 10:00" listed in January.
                                                    if (strTimeStamp != CurFtpli.TimeStamp && dtMDB > DateTime.Now.AddDays(1)) dtMDB = dtMDB.AddYears(-1);
                                                }
                                                catch (Exception)
                                                {
                                                    dtMDB = DateTime.MinValue;
                                                }
                                            }
                                            if (dtMDB >= dtTime)
                                            {
                                                dtTime = dtMDB;
                                                strLatestFolder = CurrentFTPFolder.Name;
                                                strLatestMDB = CurFtpli.Name;
                                            }

                                            if (bCancelled) return null;
                                        }
                                    }

                                }
                            }
                            // bCancelled is also checked after each top-level entry, including
                            // entries that were skipped.
                            if (bCancelled) return null;
                        }
                    }
                }
            }
            catch (Exception Ex) {
                // An exception ends the scan, and any folder found before it is still returned.
                rbManager.WriteLog("Error in searching for latest folder, Error: " + Ex.Message);
            }

            if (strLatestFolder == null) {
                rbManager.WriteLog("No Catalog found on the Server");
                setDisplayText("");
            } else {
                if (Manager.sCommArg == "DR")
                {
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg113", "Retrieving Catalog from Server ..."));
                }
                else
                {
                    setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg113", "Retrieving Catalog from Server ..."));
                }
            }
            // An empty name becomes null, so callers get null both when the search found nothing
            // and when it failed.
            if (string.IsNullOrEmpty(strLatestFolder))
            {
                strLatestFolder = null;
            }
            return strLatestFolder;
        }
    }
        
}
