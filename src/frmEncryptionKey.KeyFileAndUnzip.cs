
/*
 * Restores encrypted data on the form. It extracts a password-protected zip archive into the
 * folder of a destination path, moves files into place, reads key=value settings from files,
 * strings and INI sections, and loads the recovery.dat key file. ReadKeyFile starts a helper
 * executable and waits a fixed time for it to leave Recover.ini in the application folder; if that
 * file is absent, it decrypts recovery.dat in memory. Either source becomes one text of key=value
 * lines that ReadStringFromVar parses. ReadKeyFile writes the key, the FTP fields and the method
 * index of frmMyServer.cmbMethod, and DecompressFile later reads that same index to size the key,
 * while bCancelled and sUnZipFile carry cancellation and the current entry into DecompressFile.
 */
using System.Windows.Forms;
using System.IO;
using System.Threading;
namespace garleRix
{
    public partial class frmEncryptionKey : System.Windows.Forms.Form
    {
        /// <summary>
        /// Extracts strSource into the directory of strDest and reports success only when a file at
        /// strDest exists afterwards; only then is the archive at strSource deleted. The key is
        /// normalised first, then its content chooses between Manager.DecompressFile and the zip
        /// library. Every failure, a cancel seen through bCancelled included, returns false and
        /// keeps the archive, but entries already written to the folder stay there.
        /// </summary>
        private bool DecompressFile(string strSource, string strDest, string strKey, bool bTextFormat, bool bBase)
        {
            bool bRet = false;

            Xceed.Zip.ZipArchive zipFile;
            Xceed.FileSystem.DiskFolder dFolder;
            Xceed.FileSystem.FileSystemEvents zEvents = new Xceed.FileSystem.FileSystemEvents();

            string strFile = null;
            string strComment = null;
            string strPwd = null;
            string strZipComment = null;
            string strErr = null;

            // The caller's key is kept in strTestKey because strKey is overwritten below by its
            // converted form.
            string strTestKey = strKey;
            // Marker character built from code 219; a converted key ending in it is routed to the
            // helper path instead of the zip library, like a key holding characters that
            // HasUnicodeChar flags.
            char cSpecialChar = (char)219;
            string strSpecialChar = null;

            object objBase;
            int iKeyLen = 0;

            // Extraction targets the folder, not the file: for strDest C:\Restore\data.mdb the
            // entries are written into C:\Restore, and the final check then looks for
            // C:\Restore\data.mdb.
            string strExtractFolder = System.IO.Path.GetDirectoryName(strDest);
            try
            {
                // Debug logging is on when Manager.DevLog equals TRUE or SREST in any letter case;
                // every later log call in this method repeats the same test.
                if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                    rbManager.WriteLog("Calling DecompressFile()..." + bTextFormat.ToString(), 3);


                // With bTextFormat false the key goes through Manager.ConvertKeytoText; with it
                // true the text is kept and only passed through Manager.CheckandAddKeyLength with
                // a length taken from the method combo.
                if (!bTextFormat)
                    strKey = Manager.ConvertKeytoText(strTestKey);
                else
                {
                    int iMethod = frmMyServer.cmbMethod.SelectedIndex;
                    // Index 1 maps to a length argument of 0 and any other index is passed as is:
                    // index 0 gives 0, index 1 gives 0, index 3 gives 3. ReadKeyFile stores
                    // EncryptMethod 0 as index 1 and EncryptMethod 1 also as index 1, so both
                    // arrive here as 0.
                    if (iMethod == 1)
                        iKeyLen = 0;
                    else
                        iKeyLen = iMethod;
                    // The adjusted key is what both extraction paths below receive.
                    strKey = Manager.CheckandAddKeyLength(strTestKey, iKeyLen);

                }


                strSpecialChar = cSpecialChar.ToString();
                if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                {
                    rbManager.WriteLog("strSpecialChar - " + strSpecialChar, 3);
                }

                // The branch is decided on the converted key, not on strTestKey. The helper
                // reports errors through strErr, and any exception it raises is caught here and
                // turns into false.
                if (strKey.EndsWith(strSpecialChar) || Manager.HasUnicodeChar(strKey))
                {
                    try
                    {
                        if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                            rbManager.WriteLog("Key with unicode chars, Decompress with old method", 3);
                        // This helper extracts into strExtractFolder, the directory of strDest, and
                        // reports the stored comment through strComment, which becomes the current
                        // name shown in sUnZipFile.
                        bRet = Manager.DecompressFile(strSource, strExtractFolder, strKey, ref strPwd, ref strComment, ref strErr);
                        // The cancel flag is read only after the helper returns, so a cancel
                        // during that call still ends in false even if extraction finished, and
                        // the archive is kept.
                        if (bCancelled)
                            return false;
                        strFile = strDest;
                        sUnZipFile = strComment;
                        // A false result from the helper fails at once, before the strDest check;
                        // a true result still has to pass that check below.
                        if (!bRet)
                        {
                            if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                                rbManager.WriteLog("Error in decompressing file, File: " + strSource + " Error: " + strErr, 3);
                            return false;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // strErr is logged as well; it holds whatever the helper wrote before the
                        // exception, or null if it wrote nothing.
                        if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                            rbManager.WriteLog("Error in decompressing file,  File: " + strSource + "Error: " + strErr + ": " + ex.Message, 3);
                        return false;
                    }
                }
                else
                {

                    // The handlers are attached to this one event set, which is handed to each
                    // CopyTo call below, so progress and per-item errors of the zip library reach
                    // the form's zEvents_ handlers.
                    zEvents.ByteProgression += new Xceed.FileSystem.ByteProgressionEventHandler(zEvents_ByteProgression);
                    zEvents.ItemProgression += new Xceed.FileSystem.ItemProgressionEventHandler(zEvents_ItemProgression);
                    zEvents.ItemException += new Xceed.FileSystem.ItemExceptionEventHandler(zEvents_ItemException);

                    // bBase travels as the user-data argument of every CopyTo call below.
                    objBase = bBase;
                    try
                    {
                        // Open, decryption and copy errors from here through the loop are all
                        // caught below, logged, and return false with the archive kept.
                        zipFile = new Xceed.Zip.ZipArchive(new Xceed.FileSystem.DiskFile(strSource));
                        // One password, the normalised strKey, is set as the default for every
                        // entry of the archive.
                        zipFile.DefaultDecryptionPassword = strKey;
                        dFolder = new Xceed.FileSystem.DiskFolder(strExtractFolder);
                        strZipComment = zipFile.Comment;



                        // GetFiles(true) walks the archive recursively, and each entry is copied
                        // into dFolder with replace set to true, so a file of the same name
                        // already in the folder is overwritten.
                        foreach (Xceed.Zip.ZippedFile file in zipFile.GetFiles(true))
                        {
                            file.CopyTo(zEvents, objBase, dFolder, true);
                            // After each entry sUnZipFile takes that entry's comment and the
                            // cancel flag is checked, so a cancel stops the loop only between
                            // entries.
                            sUnZipFile = file.Comment;
                            if (bCancelled)
                                return false;
                        }

                    }
                    catch (System.Exception ex)
                    {
                        if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                            rbManager.WriteLog("Error in decompressing file,  File: " + strSource + "Error: " + ex.Message, 3);
                        return false;
                    }
                }
                // Success rests on the file system, not on bRet: whichever branch ran, only an
                // existing strDest counts, and only then is the source archive deleted, so a
                // failed run leaves the archive for another attempt.
                if (File.Exists(strDest))
                {
                    if (File.Exists(strSource))
                        File.Delete(strSource);
                    if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                        rbManager.WriteLog("File Successfully Decrypted, " + strDest, 3);
                    return true;
                }
                // Reached when extraction raised no error but produced no file at strDest, for
                // example when the archive holds its data under another name.
                if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                    rbManager.WriteLog("Error in Decompressing file , " + strDest, 3);

                return false;
            }
            catch (System.Exception ex)
            {
                if (Manager.DevLog.ToUpper() == "TRUE" || Manager.DevLog.ToUpper() == "SREST")
                    rbManager.WriteLog("Error in DecompressFile() - " + ex.Message, 3);
                // Any exception outside the inner try blocks fails the decompression too.
                return false;
            }
        }
        /// <summary>
        /// Moves strSource to strDest and returns strDest, or null when the source is missing or
        /// any step throws. An existing destination is deleted first because FileInfo.MoveTo throws
        /// when the target exists; if the move then fails, the catch returns null and the deleted
        /// destination is not restored.
        /// </summary>
        private string File_Rename(string strSource, string strDest)
        {
            try
            {
                // Paths and steps are logged only when Manager.bsDRLog is set, always at level 0.
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("File_Rename strSource : " + strSource, 0);
                    rbManager.WriteLog("File_Rename strDest : " + strDest, 0);
                }

                System.IO.FileInfo f1 = new System.IO.FileInfo(strSource);
                if (f1.Exists)
                {
                    if (Manager.bsDRLog)
                    {
                        rbManager.WriteLog("File_Rename --> source File exists.", 0);
                    }
                    if (File.Exists(strDest))
                    {
                        File.Delete(strDest);
                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("File_Rename --> Dest File exists.", 0);
                        }
                    }

                    f1.MoveTo(strDest);
                    if (Manager.bsDRLog)
                    {
                        rbManager.WriteLog("File_Rename --> return strDest : " + strDest, 0);
                    }
                    return strDest;
                }
                else
                {
                    if (Manager.bsDRLog)
                    {
                        rbManager.WriteLog("File_Rename. Source File not exists.", 0);
                    }
                    // A missing source gives null, the same value as an exception, so callers
                    // cannot tell the two apart.
                    return null;
                }
            }

            catch (System.Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the text after sKey= on the first line of sFile that starts with it, reading
        /// from the top. For sKey Encryptpw and the line Encryptpw=ab=cd, iStart is 10 and the
        /// result is ab=cd. The match is case-sensitive and untrimmed, so a line Encryptpw = x is
        /// not found. No match, a missing file or any read error gives null.
        /// </summary>
        public string ReadString(string sSection, string sKey, string sFile)
        {
            int iStart = 0;
            string sStr = null;
            string sRead = null;

            try
            {

                StreamReader sr = new StreamReader(sFile);

                while (sr.EndOfStream == false)
                {
                    sRead = sr.ReadLine();
                    // Only the line start is compared, so a key that is the tail of a longer key
                    // name does not match, and the first of duplicate keys wins.
                    if (sRead.StartsWith(sKey + "="))
                    {
                        iStart = sKey.Length + 1;
                        sStr = sRead.Substring(iStart, sRead.Length - iStart);
                        break;
                    }
                }

                sr.Close();
            }

            catch (System.Exception)
            {
                sStr = null;
            }

            return sStr;
        }
        /// <summary>
        /// Same lookup as ReadString, on text in memory. StringReader.ReadLine ends a line at \r,
        /// \n or \r\n, which lets the \r-joined text built in ReadKeyFile split into one line per
        /// key. The reader is built before the try, so a null sStr throws to the caller instead of
        /// returning null; ReadKeyFile calls this only after checking that its text is non-empty.
        /// </summary>
        public string ReadStringFromVar(string sSection, string sKey, string sStr)
        {
            int iStart = 0;
            string sStrFile = null;
            string sRead = null;

            System.IO.StringReader sr = new System.IO.StringReader(sStr);

            try
            {

                sRead = sr.ReadLine();
                while (!((sRead == null)))
                {
                    // Looking up Password does not match a line FTPPassword=..., since the key
                    // must start the line.
                    if (sRead.StartsWith(sKey + "="))
                    {
                        iStart = sKey.Length + 1;
                        sStrFile = sRead.Substring(iStart, sRead.Length - iStart);
                        break;
                    }
                    sRead = sr.ReadLine();
                }
                sr.Close();
            }

            catch (System.Exception)
            {
                sStrFile = null;
            }

            return sStrFile;
        }
        /// <summary>
        /// Reads the Session section of an INI file through the Win32 GetPrivateProfileString: when
        /// PatchMDB reads True, the BaseMDB value is returned, otherwise null. Values are cut at
        /// the 255-character buffer, and errors are logged and give null.
        /// </summary>
        public string ReadBaseInfo(string strSessionFile)
        {
            string strBaseMDB = null;
            string strTemp = null;
            int iTemp = 0;

            System.Text.StringBuilder retVal = new System.Text.StringBuilder(255);
            rbManager.WriteLog("ReadBaseInfo Begin...", 0);
            try
            {
                iTemp = GetPrivateProfileString("Session", "PatchMDB", "", retVal, 255, strSessionFile);
                // The comparison is done here and is case-sensitive, so True matches but true or
                // TRUE gives null; a missing key reads as the empty default and also gives null.
                if (retVal.ToString() == "True")
                {
                    // The same buffer is reused, and the second call overwrites the PatchMDB text,
                    // so strBaseMDB holds only the BaseMDB value, empty when that key is absent.
                    iTemp = GetPrivateProfileString("Session", "BaseMDB", "", retVal, 255, strSessionFile);
                    strBaseMDB = retVal.ToString();
                }

            }
            catch (System.Exception ex)
            {
                rbManager.WriteLog("Error in ReadBaseInfo(). Err-- " + ex.Message, 0);
            }
            return strBaseMDB;
        }
        /// <summary>
        /// Loads recovery.dat from strPath and, when it is complete, fills the key, method and FTP
        /// controls and calls Get_DBType_DR. It returns true only when Encryptpw, EncryptMethod and
        /// FTPPort are present, plus login, password, account and server URL for a non-local
        /// restore. Each missing entry shows its own message and returns false before Get_DBType_DR
        /// runs. The text to parse comes from Recover.ini written by the helper executable, or from
        /// decrypting recovery.dat in this process.
        /// </summary>
        private bool ReadKeyFile(string strPath)
        {
            bool bRet = false;
            string strFile = null;
            string strTemp = null;
            bool bDecSuccess = false;
            string strMethod = null;
            string strDecOutput = null;
            string strEncryptPw = null;
            string strFTPAccount = null;
            string strServerURL = null;
            string strFTPLogin = null;
            string strFTPPassword = null;
            int method = 0;
            string appPath = null;
            string strKeyFilePort = null;
            rbManager.WriteLog("ReadKeyFile()...", 0);
            try
            {
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("strPath : " + strPath, 0);

                }
                // Only the folder comes from the caller: for strPath D:\Keys the file read is
                // D:\Keys\recovery.dat.
                strFile = System.IO.Path.Combine(strPath, "recovery.dat");

                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("strFile : " + strFile, 0);

                }
                if (System.IO.File.Exists(strFile))
                {
                    // In DR mode the helper gets the path and the mode joined by $$$ as one
                    // argument, for example D:\Keys\recovery.dat$$$DR; in any other mode only the
                    // path is passed.
                    if (Manager.sCommArg == "DR")
                    {
                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("Process.Start()7...", 0);
                        }
                        try
                        {
                            // Process.Start returns once the helper is launched and does not wait
                            // for it; the fixed pauses below are the only wait for its output. The
                            // bare name relies on the system's search for executables, and the
                            // catch retries with the full path in the application folder.
                            System.Diagnostics.Process.Start("RBRecovery.exe", strFile + "$$$" + Manager.sCommArg);
                        }
                        catch (System.Exception mEx)
                        {
                            // The fallback is keyed on the file-not-found error (2), whatever the
                            // language of the message. The retry then starts the helper from the
                            // folder of this executable; its failure is logged, and the wait for
                            // Recover.ini below still runs.
                            rbManager.WriteLog("Error in starting RBRecovery.exe. Err : " + mEx.Message, 0);
                            if ((mEx as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
                            {
                                // The full path is the running executable's folder, given a
                                // trailing backslash by AppendBS, followed by the helper's file
                                // name.
                                strTemp = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                                strTemp = rbManager.AppendBS(strTemp) + "RBRecovery.exe";
                                try
                                {
                                    if (Manager.sCommArg == "DR")
                                    {

                                        if (Manager.bsDRLog)
                                        {
                                            rbManager.WriteLog("Process.Start()8...", 0);
                                        }
                                        System.Diagnostics.Process.Start(strTemp, strFile + "$$$" + Manager.sCommArg);

                                    }
                                    else
                                    {
                                        if (Manager.bsDRLog)
                                        {
                                            rbManager.WriteLog("Process.Start()9...", 0);
                                        }
                                        System.Diagnostics.Process.Start(strTemp, strFile);

                                    }
                                }
                                catch (System.Exception mExRetry)
                                {
                                    rbManager.WriteLog("Error in starting " + strTemp + ". Err : " + mExRetry.Message, 0);
                                }
                                if (Manager.bsDRLog)
                                {
                                    rbManager.WriteLog("Process.End()10...", 0);
                                }
                            }

                        }

                    }
                    else
                    {
                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("Process.Start()11...", 0);
                        }
                        try
                        {
                            // Outside DR mode the helper is started with the key file path alone.
                            System.Diagnostics.Process.Start("RBRecovery.exe", strFile);
                        }
                        catch (System.Exception mEx)
                        {
                            rbManager.WriteLog("Error in starting RBRecovery.exe. Err : " + mEx.Message, 0);
                            // Same file-not-found fallback as in DR mode, and the inner test of
                            // sCommArg picks the argument form again.
                            if ((mEx as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
                            {
                                strTemp = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                                strTemp = rbManager.AppendBS(strTemp) + "RBRecovery.exe";
                                try
                                {
                                    if (Manager.sCommArg == "DR")
                                    {

                                        if (Manager.bsDRLog)
                                        {
                                            rbManager.WriteLog("Process.Start()12...", 0);
                                        }
                                        System.Diagnostics.Process.Start(strTemp, strFile + "$$$" + Manager.sCommArg);

                                    }
                                    else
                                    {
                                        if (Manager.bsDRLog)
                                        {
                                            rbManager.WriteLog("Process.Start()13...", 0);
                                        }
                                        System.Diagnostics.Process.Start(strTemp, strFile);

                                    }
                                }
                                catch (System.Exception mExRetry)
                                {
                                    rbManager.WriteLog("Error in starting " + strTemp + ". Err : " + mExRetry.Message, 0);
                                }
                                if (Manager.bsDRLog)
                                {
                                    rbManager.WriteLog("Process.End()14...", 0);
                                }
                            }

                        }
                    }

                    if (Manager.bsDRLog)
                    {
                        rbManager.WriteLog("Process.End()15...", 0);
                    }
                    // btnNext is turned off for the 4000 ms pause and back on after it, whatever
                    // happens next.
                    btnNext.Enabled = false;
                    Thread.Sleep(4000);
                    btnNext.Enabled = true;
                    appPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                    if (Manager.bsDRLog)
                    {
                        rbManager.WriteLog("appPath : " + appPath, 0);

                    }
                    // Recover.ini is looked for in the folder of this executable, not in strPath.
                    if (System.IO.File.Exists(rbManager.AppendBS(appPath) + "Recover.ini"))
                    {
                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("Recover.ini is exists.", 0);

                        }
                    }
                    else
                    {
                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("Recover.ini is not exists.", 0);

                        }
                        btnNext.Enabled = false;
                        // A second, shorter pause gives the helper more time when Recover.ini has
                        // not appeared yet.
                        Thread.Sleep(3000);
                        btnNext.Enabled = true;
                    }
                    // Recover.ini is looked for again below after the extra wait, so a late one
                    // is still used; without it recovery.dat is decrypted in this process.
                    if (System.IO.File.Exists(strFile))
                    {
                        // appPath is reused: from here on it holds the full Recover.ini path
                        // instead of the folder.
                        appPath = rbManager.AppendBS(appPath) + "Recover.ini";
                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("ini Path : " + appPath, 0);

                        }
                        // When the INI is still missing after both pauses, bDecSuccess stays false
                        // and recovery.dat is decrypted below instead.
                        if (System.IO.File.Exists(appPath))
                        {

                            // The [Login] values are rebuilt into key=value lines joined by \r,
                            // the form ReadStringFromVar reads, so one set of checks serves both
                            // sources.
                            IniFile objRec = new IniFile(appPath);
                            strDecOutput = "ServerURL=" + objRec.IniReadValue("Login", "ServerURL");
                            strDecOutput = strDecOutput + "\rFTPPort=" + objRec.IniReadValue("Login", "FTPPort");
                            strDecOutput = strDecOutput + "\rAuth=" + objRec.IniReadValue("Login", "Auth");
                            strDecOutput = strDecOutput + "\rUsername=" + objRec.IniReadValue("Login", "Username");
                            strDecOutput = strDecOutput + "\rPassword=" + objRec.IniReadValue("Login", "Password");

                            strDecOutput = strDecOutput + "\rEncryptpw=" + objRec.IniReadValue("Login", "Encryptpw");
                            strDecOutput = strDecOutput + "\rEncryptMethod=" + objRec.IniReadValue("Login", "EncryptMethod");
                            // Reading the INI counts as success whatever its values hold; the
                            // Encryptpw check below is what rejects an empty key.
                            bDecSuccess = true;
                            // The INI is deleted once read, so a later call only uses a file the
                            // helper writes again.
                            if (System.IO.File.Exists(appPath))
                            {
                                System.IO.File.Delete(appPath);
                            }
                        }



                        rbManager.WriteLog("strFile exist", 0);
                        // DecryptFileinMemory fills strDecOutput by reference, and its bool result
                        // decides between parsing and the invalid-key message.
                        if (!bDecSuccess)
                        {
                            bDecSuccess = Manager.DecryptFileinMemory(strFile, ref strDecOutput, "KEY_FILE_PASSWORD_PLACEHOLDER", 0, true);
                        }
                        rbManager.WriteLog("DecryptFileinMemory : " + bDecSuccess.ToString(), 0);
                        if (bDecSuccess)
                        {
                            // Success with empty output is handled like failed decryption: the
                            // invalid key file message and false.
                            if (((strDecOutput != null) && strDecOutput != ""))
                            {
                                if (Manager.bsDRLog)
                                {
                                    rbManager.WriteLog("strDecOutput length : " + strDecOutput.Length.ToString(), 0);

                                }

                                // Each lookup scans strDecOutput from the top, and empty and
                                // absent values are both treated as missing.
                                strEncryptPw = ReadStringFromVar("", "Encryptpw", strDecOutput);
                                if (((strEncryptPw == null) || strEncryptPw == ""))
                                {
                                    MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg54", "Key File not valid, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    return false;
                                }

                                // bLocalRestore picks one of two control sets for the key. In
                                // both, the entry box takes the key and is disabled and hidden, a
                                // second box is shown, the text or ASCII option is cleared and
                                // locked, and the hex radio is checked and locked, so the user
                                // cannot switch the format away from hex.
                                if (bLocalRestore)
                                {
                                    txtEncryptionKey.Enabled = false;
                                    txtEncryptionKey.Text = strEncryptPw;
                                    chkText.Enabled = false;
                                    chkText.Checked = false;
                                    txtEnKey.Visible = true;
                                    txtEncryptionKey.Visible = false;
                                    rbHex.Checked = true;
                                    rbHex.Enabled = false;
                                    rbAscii.Enabled = false;

                                }
                                else
                                {
                                    txtKey.Enabled = false;
                                    txtKey.Text = strEncryptPw;
                                    chkAscii.Enabled = false;
                                    chkAscii.Checked = false;
                                    txtKey.Visible = false;
                                    txtEKey.Visible = true;
                                    rbHexFormat.Checked = true;
                                    rbHexFormat.Enabled = false;
                                    rbAsciiFormat.Enabled = false;
                                }
                                // EncryptMethod is required in both modes; a missing one returns
                                // false after the key controls have already been filled and
                                // locked.
                                strMethod = ReadStringFromVar("", "EncryptMethod", strDecOutput);
                                rbManager.WriteLog("strMethod : " + strMethod, 0);
                                if (((strMethod == null) || strMethod == ""))
                                {
                                    MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg54", "Key File not valid, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    return false;
                                }
                                // Convert.ToInt32 throws FormatException on text such as 2a; that
                                // reaches the outer catch, is logged, and the method returns false
                                // without a message box.
                                method = System.Convert.ToInt32(strMethod);
                                // Method 2 selects index 2 directly, 0 selects index 1, and a
                                // negative value leaves the combo as it was and enabled. An index
                                // past the combo's last item throws ArgumentOutOfRangeException,
                                // which also ends in the outer catch.
                                if (method > 0)
                                {
                                    frmMyServer.cmbMethod.SelectedIndex = method;
                                    frmMyServer.cmbMethod.Enabled = false;
                                }
                                else if (method == 0)
                                {
                                    frmMyServer.cmbMethod.SelectedIndex = 1;
                                    frmMyServer.cmbMethod.Enabled = false;
                                }
                                rbManager.WriteLog("bLocalRestore : " + bLocalRestore.ToString(), 0);
                                // Login, password, account and URL are required only when
                                // bLocalRestore is false; a local restore goes straight to the
                                // port.
                                if (!bLocalRestore)
                                {

                                    // Each field has a primary key and an alternative read when
                                    // the first is empty: Username then FTPLogin, Password then
                                    // FTPPassword, Auth then Authentication.
                                    strFTPLogin = ReadStringFromVar("", "Username", strDecOutput);
                                    if (((strFTPLogin == null) || strFTPLogin == ""))
                                    {
                                        strFTPLogin = ReadStringFromVar("", "FTPLogin", strDecOutput);
                                        if (((strFTPLogin == null) || strFTPLogin == ""))
                                        {
                                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg56", "Key File does not have Login Information, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            return false;

                                        }
                                        txtFTPUser.Text = strFTPLogin;
                                        txtFTPUser.Enabled = false;
                                    }
                                    else
                                    {
                                        txtFTPUser.Text = strFTPLogin;
                                        txtFTPUser.Enabled = false;
                                    }


                                    strFTPPassword = ReadStringFromVar("", "Password", strDecOutput);
                                    if (((strFTPPassword == null) || strFTPPassword == ""))
                                    {
                                        strFTPPassword = ReadStringFromVar("", "FTPPassword", strDecOutput);
                                        if (((strFTPPassword == null) || strFTPPassword == ""))
                                        {
                                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg57", "Key File does not have Password Information, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            return false;

                                        }
                                        txtFTPPassword.Text = strFTPPassword;
                                        txtFTPPassword.Enabled = false;
                                    }
                                    else
                                    {
                                        txtFTPPassword.Text = strFTPPassword;
                                        txtFTPPassword.Enabled = false;
                                    }

                                    strFTPAccount = ReadStringFromVar("", "Auth", strDecOutput);
                                    if (((strFTPAccount == null) || strFTPAccount == ""))
                                    {
                                        strFTPAccount = ReadStringFromVar("", "Authentication", strDecOutput);
                                        if (((strFTPAccount == null) || strFTPAccount == ""))
                                        {
                                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg58", "Key File does not have Account Information, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            return false;

                                        }
                                        sAccount = strFTPAccount;
                                    }
                                    else
                                    {
                                        txtFTPAccountGroup.Text = strFTPAccount;
                                        sAccount = strFTPAccount;
                                    }

                                    // The server URL ends up in sFTPurl on both paths through this
                                    // check.
                                    strServerURL = ReadStringFromVar("", "ServerURL", strDecOutput);
                                    if (((strServerURL == null) || strServerURL == ""))
                                    {
                                        strServerURL = ReadStringFromVar("", "ServerURL", strDecOutput);
                                        if (((strServerURL == null) || strServerURL == ""))
                                        {
                                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg58", "Key File does not have Account Information, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            return false;

                                        }
                                        sFTPurl = strServerURL;
                                    }
                                    else
                                    {
                                        txtFTPURL.Text = strServerURL;
                                        sFTPurl = strServerURL;
                                    }

                                }


                                // FTPPort is required in both modes, so a key file without it
                                // fails even for a local restore; the value is kept as text in
                                // sFTPport, not parsed.
                                strKeyFilePort = ReadStringFromVar("", "FTPPort", strDecOutput);
                                if (strKeyFilePort == null || strKeyFilePort == "")
                                {
                                    strKeyFilePort = ReadStringFromVar("", "FTPPort", strDecOutput);
                                    if (strKeyFilePort == null || strKeyFilePort == "")
                                    {
                                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg58", "Key File does not have Account Information, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                        return false;
                                    }
                                    sFTPport = strKeyFilePort;
                                }
                                else
                                {
                                    txtFTPPort.Text = strKeyFilePort;

                                    sFTPport = strKeyFilePort;
                                }

                                // bRet becomes true only here, after every required entry was
                                // found, and this is the only way Get_DBType_DR is reached at the
                                // end.
                                bRet = true;
                            }
                            else
                            {

                                MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg54", "Key File not valid, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                bRet = false;
                            }
                        }
                        else
                        {
                            // Failed decryption shows the same message as an invalid key file, and
                            // recovery.dat is left in place.
                            MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg54", "Key File not valid, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            bRet = false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // If recovery.dat is gone after the wait, any helper still running is killed
                            // before the error is shown, so a stale instance does not write the
                            // file later.
                            foreach (System.Diagnostics.Process objProc in System.Diagnostics.Process.GetProcessesByName("RBRecovery"))
                            {
                                try
                                {
                                    // GetProcessesByName matches the name without the .exe
                                    // extension; a kill failure is logged per process and the loop
                                    // moves on to the next one.
                                    objProc.Kill();
                                }
                                catch (System.Exception exKill)
                                {
                                    rbManager.WriteLog("Error in kill RBRecovery.exe. Err : " + exKill.Message, 0);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            rbManager.WriteLog("Error in kill rbackup.exe. Err : " + ex.Message, 0);
                        }

                        // After the kill attempt the user is told to reinstall, and bRet stays
                        // false.
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg59", "Error in reading Key File, Please reinstall the application and try again."), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                }
                else
                {
                    // A missing recovery.dat clears the folder text box so another location has to
                    // be chosen, and no helper is started.
                    MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg60", "Key File(recovery.dat) doesn't exist in this location, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    txtWebKeyLocation.Text = "";
                    bRet = false;
                }
            }
            catch (System.Exception ex)
            {
                // Anything thrown in the body lands here, and the method returns false; which
                // message, if any, the user sees depends on the branch below.
                string sErr;

                sErr = ex.Message;
                if (Manager.bsDRLog)
                {
                    rbManager.WriteLog("Error in ReadKeyFile(). Err -- " + sErr, 0);
                }
                try
                {
                    // A missing helper (file-not-found error 2, in any language) that throws outside
                    // the inner handlers gets one more start attempt from the folder of this
                    // executable. This start does not wait or read its output, and the method
                    // still returns false.
                    if ((ex as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
                    {
                        strTemp = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                        if (Manager.sCommArg == "DR")
                        {

                            if (Manager.bsDRLog)
                            {
                                rbManager.WriteLog("Process.Start()16...", 0);
                            }
                            System.Diagnostics.Process.Start(rbManager.AppendBS(strTemp) + "RBRecovery.exe", strFile + "$$$" + Manager.sCommArg);

                        }
                        else
                        {
                            if (Manager.bsDRLog)
                            {
                                rbManager.WriteLog("Process.Start()17...", 0);
                            }
                            System.Diagnostics.Process.Start(rbManager.AppendBS(strTemp) + "RBRecovery.exe", strFile);

                        }
                        if (Manager.bsDRLog)
                        {
                            rbManager.WriteLog("Process.End()18...", 0);
                        }
                    }

                }
                catch (System.Exception ex1)
                {
                    // The reinstall message is shown only when Manager.bsDRLog is set; otherwise a
                    // failed restart here is silent.
                    if (Manager.bsDRLog)
                    {
                        MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg59", "Error in reading Key File, Please reinstall the application and try again."), getcultureText(rbManager.langfile, "DR", "sMsg55", "Key File"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        rbManager.WriteLog("Error in ReadKeyFile()... Err -- " + ex1.Message, 0);
                    }
                }
            }

            // Get_DBType_DR runs only after a complete key file and gets the same bLocalRestore
            // that chose the control set above.
            if (bRet)
            {
                Get_DBType_DR(bLocalRestore);
            }
            return bRet;
        }

    }
}
