/*
 * Restores a backup catalog from the newest backup folder and returns either the resulting path or
 * the string "Error". One variant restores into a SQL Server database and the other produces a
 * merged Access .mdb file. Both take the same path: locate the latest folder and catalog file,
 * decrypt it into the temp path, then decompress it. If the catalog is a patch, they also locate
 * its base catalog and decrypt and decompress that with the same encryption level. The SQL variant
 * then hands base and patch to objMan to restore, while the Access variant merges them with
 * ApplyBitbackup. Both read and write shared form state as they go: rbManager.strOverrideRoot, the
 * method selection in frmMyServer.cmbMethod, bLocalFailureStep2 and the progress bar.
 */
using System;
using System.IO;
using System.Windows.Forms;


namespace garleRix
{
	public partial class frmEncryptionKey : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns a path on success and "Error" on any failure; each failure branch also logs,
		/// updates the display text and in most cases shows a message box, so callers only need to
		/// compare the result with "Error". The database connection details are passed straight
		/// through to objMan.RestoreDatabase and RestoreDatabaseBase.
		/// </summary>
		public string DoServerDisaster_SQL(string sTemPath, string sRootFolder, string sEncrypKey, bool chkTextKey, int cmbMethodIndex, string FTPTimeout, bool bForcePassie, string DBServer, string DBDatabase, string DBUser, string DBPass, string sDataFil, string strOrgKey)
		{
			string strLatestFolder = null;
			string strBaseMDB = null;
			string strLatestMDB = null;

			string strTempPath = "";
			string strDecryptedPatFile = null;
			bool bCompExt = false;
			string strDecompressedPatFile = null;
			int encryptionLevel = 0;
			string strBaseDecryptedFile = null;
			string strBaseDecompressedFile = null;
			string strRestoredDB = null;
			bool bMethodTried = false;
			bool bSuccessTry = false;
			int encryptionLevelTry = 0;
			// Sets the scale for the progress marks used below, which run from 10 up to 100.
			ProgressMax = 100;

			// Status window shown only while the database restore runs; it is disposed after the
			// try/catch, so every path, including a thrown exception, releases it.
			frmStatus frm = new frmStatus();
			try
            {
				strTempPath = sTemPath;
				// Index 0 of the method list is the mode that tries every method in turn, and the
				// branch on snindex below reads the selection back from here.
				this.frmMyServer.cmbMethod.SelectedIndex = 0;

				bool bisPatch = false;
				// The folder found in the INI is stored on rbManager, so a later call that finds
				// strOverrideRoot already set skips this lookup and uses that folder directly.
				if (rbManager.strOverrideRoot == null || rbManager.strOverrideRoot == "")
				{
				   strLatestFolder = GetServerLatestFolderfromINI(ref strLatestMDB, strLatestFolder);
				   rbManager.strOverrideRoot = strLatestFolder;
				}
				// Checked again because the INI lookup may have produced nothing; in that case the
				// root folder itself is searched. Both helpers fill strLatestMDB through ref with
				// the catalog file to restore.
				if (rbManager.strOverrideRoot == null || rbManager.strOverrideRoot == "")
				{
				    strLatestFolder = GetLatestFolderSQL(sRootFolder, ref strLatestMDB);
				}
				else
				{
				    strLatestFolder = rbManager.strOverrideRoot;
				    strLatestFolder = GetLatestFolderSQLNew(sRootFolder, ref strLatestMDB, strLatestFolder);
				}

				IncrementProgress(10);
				// A null folder means no backup set was found; control then goes to the final
				// else, which reports the problem and sets bLocalFailureStep2.
				if ((strLatestFolder != null))
				{
					rbManager.WriteLog("Calling DoServerDisaster_SQL()..." + strTempPath, 0);
					rbManager.WriteLog("Retreving catalog file from " + Path.Combine(sRootFolder, strLatestMDB), 0);
					rbManager.WriteLog("strTempPath - " + strTempPath, 0);
					rbManager.WriteLog("strLatestFolder - " + strLatestFolder, 0);
					rbManager.WriteLog("Step 1 - " + bCancelled.ToString(), 0);

					//To get the extension of the latest file
					if (isPatch(strLatestMDB))
					{
						rbManager.WriteLog("Step 3 - Latest MDF : " + strLatestMDB, 0);
						bisPatch = true;
						// For a patch catalog the location of its base catalog is read from the
						// session INI inside the latest folder; a null result is handled later by
						// falling back to sUnZipFile.
						strBaseMDB = ReadBaseInfo(Path.Combine(strLatestFolder, "%session$info.ini"));
						rbManager.WriteLog("Base MDF" + strBaseMDB, 0);
					}
					if (!Directory.Exists(strTempPath))
					{
						Directory.CreateDirectory(strTempPath);
					}
					IncrementProgress(20);
					// The decrypted patch catalog goes into the temp folder under a fixed name, so
					// an earlier run's file at that path is the one this call writes to.
					strDecryptedPatFile = Path.Combine(strTempPath, "dec1backup.mdf");
					if (Manager.bsDRLog)
					{
						rbManager.WriteLog("Step 4 - Decrypted File : " + strDecryptedPatFile, 0);
					}
					int snindex = this.frmMyServer.cmbMethod.SelectedIndex;
					rbManager.WriteLog("Decrypting Patch Catalog...", 0);
					setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg93", "Decrypting Patch Catalog..."));
					rbManager.WriteLog("Step 5 - " + snindex.ToString(), 0);
					// Selection index to encryption level: index 1 means level 0 and any index k
					// of 2 or more means level k. Index 0 tries every entry; for example, with
					// four items it tries levels 0, 2 and 3, in that order.
					if ((snindex == 0))
					{
						for (int icount = 1; icount < this.frmMyServer.cmbMethod.Items.Count; icount++)
						{
							if ((icount == 1))
								encryptionLevelTry = 0;
							else
								encryptionLevelTry = icount;

							// Trial decryptions pass true as the sixth argument, while the
							// single-method attempt below passes false.
							bSuccessTry = rbManager.DecryptFile(strLatestMDB, strDecryptedPatFile, sEncrypKey, encryptionLevelTry, chkTextKey, true, strOrgKey);

							if (bSuccessTry)
							{
								rbManager.WriteLog("Patch Decryption successful", 0);
								setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg94", "Patch Decryption successful..."));
								// Writes the index that worked back to the combo box, and keeps
								// its level so the base catalog is decrypted the same way.
								this.frmMyServer.cmbMethod.SelectedIndex = icount;
								encryptionLevel = encryptionLevelTry;
								break;
							}
						}
						// Set even when no method succeeded, so a failed search is not followed by
						// a second attempt and goes straight to the decryption error branch with
						// bSuccessTry still false.
						bMethodTried = true;
					}
					else if ((snindex == 1))
						encryptionLevel = 0;
					else
						encryptionLevel = snindex;

					if (!bMethodTried)
					{
						bSuccessTry = rbManager.DecryptFile(strLatestMDB, strDecryptedPatFile, sEncrypKey, encryptionLevel, chkTextKey, false, strOrgKey);
						if (bSuccessTry)
						{
							rbManager.WriteLog("Patch Decryption successful.", 0);
							setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg94", "Patch Decryption successful..."));
						}
					}

					rbManager.WriteLog("Step 6 - " + bSuccessTry.ToString(), 0);
					// Each later stage runs only if the one before it succeeded; every else branch
					// at the end of this block reports the stage that failed and sets the result
					// to "Error".
					if (bSuccessTry)
					{
						strDecompressedPatFile = Path.Combine(strTempPath, "rbbackup.baksql");
						IncrementProgress(30);
						rbManager.WriteLog("Decompressing Patch Catalog...", 0);
						setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg95", "Decompressing Patch Catalog..."));
						bCompExt = DecompressFileDR(strDecryptedPatFile, strDecompressedPatFile, sEncrypKey, chkTextKey, false);

						rbManager.WriteLog("Step 7 - " + bCompExt.ToString(), 0);
						if (bCompExt)
						{
							IncrementProgress(40);
							rbManager.WriteLog("Patch Decompression successful.", 0);
							setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg96", "Patch Decompression successful."));
							// A patch catalog cannot be restored on its own, so its base has to be
							// decrypted and decompressed as well; a full catalog goes straight to
							// the restore in the else branch.
							if ((bisPatch))
							{
								//For Base File extraction
								//Backup-Patch
								strDecompressedPatFile = File_Rename(strDecompFile, Path.Combine(strTempPath, "rbbackup-patch.rbsql"));
								if (Manager.bsDRLog)
								{
									rbManager.WriteLog("strPatchDecompressedFile : " + strDecompressedPatFile, 0);
								}
								IncrementProgress(50);
								if ((strBaseMDB == null))
									strBaseMDB = sUnZipFile;
								// Backslashes in the stored base path are turned into the platform
								// separator before it is combined with sRootFolder; if that stored
								// path is already rooted, Path.Combine returns it unchanged.
								strBaseMDB = Path.Combine(sRootFolder, strBaseMDB.Replace('\\', Path.DirectorySeparatorChar));
								if (File.Exists(strBaseMDB))
								{
									rbManager.WriteLog("Decrypting Base Catalog...", 0);
									setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg81", "Decrypting Base Catalog..."));
									strBaseDecryptedFile = Path.Combine(strTempPath, "dec2backup.mdf");
									// Uses encryptionLevel as resolved for the patch, so the base
									// is expected to use the same method as the patch.
									if (rbManager.DecryptFile(strBaseMDB, strBaseDecryptedFile, sEncrypKey, encryptionLevel, chkTextKey, false, strOrgKey))
									{
										rbManager.WriteLog("Decrypting base file successful.", 0);
										setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg97", "Decrypting base file successful."));
										strBaseDecompressedFile = Path.Combine(strTempPath, "rbbackup.baksql");
										rbManager.WriteLog("Decompressing Base Catalog...", 0);
										setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg82", "Decompressing Base Catalog..."));
										bCompExt = DecompressFileDR(strBaseDecryptedFile, strBaseDecompressedFile, sEncrypKey, chkTextKey, true);

										if (bCompExt)
										{
											IncrementProgress(60);
											rbManager.WriteLog("Decompressing base file successful.", 0);
											setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg98", "Decompressing base file successful."));
											//Backup-Base-Rename-1
											strBaseDecompressedFile = File_Rename(strBaseDecompressedFile, Path.Combine(strTempPath, "rbbackup-base.rbsql"));
											if (Manager.bsDRLog)
											{
												rbManager.WriteLog("strBaseDecompressedFile : " + strBaseDecompressedFile, 0);
											}
											string initialDecompressedPatFile = Path.Combine(strTempPath, "rbbackup.baksql");
											if (initialDecompressedPatFile != null)
											{
												if (System.IO.File.Exists(initialDecompressedPatFile))
												{
													System.IO.File.Delete(initialDecompressedPatFile);
												}
											}
											rbManager.WriteLog("Applying base and patch file...", 0);
											setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg99", "Applying base and patch file."));
											string svrName = DBServer;
											string dbName = DBDatabase;
											string dbUID = DBUser;
											string dbPwd = DBPass;
											// Refresh and DoEvents let the status window paint
											// before the restore call, which blocks the UI thread
											// until it returns.
											frm.Show();
											this.Refresh();
											Application.DoEvents();
											// The full restore applies base and patch together; if
											// it fails, RestoreDatabaseBase is tried with the same
											// arguments, and its success still counts as a
											// successful restore.
											bCompExt = objMan.RestoreDatabase(strBaseDecompressedFile, strDecompressedPatFile, svrName, dbName, dbUID, dbPwd, sDataFil);
											if ((!bCompExt))
											{
												bCompExt = objMan.RestoreDatabaseBase(strBaseDecompressedFile, strDecompressedPatFile, svrName, dbName, dbUID, dbPwd, sDataFil);
												if ((bCompExt))
												{
													// Shown only when the fallback worked, to tell the
													// user that the database now holds the base
													// catalog's contents without the patch.
													MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg62", "Unable to apply Patch Catalog."), getcultureText(rbManager.langfile, "DR", "sMsg63", "The Database restored successfully with Base catalog!"),
													MessageBoxButtons.OK, MessageBoxIcon.Warning);
												}
											}
											frm.Hide();
											if (bCompExt)
											{
												IncrementProgress(95);
												strRestoredDB = Path.Combine(strTempPath, "rbbackup.baksql");

												// The registry is written only on success and only
												// when the program was started with the "DR" command
												// argument.
												if ((Manager.sCommArg == "DR"))
												{
													WriteRegistry();
												}
											}
											else
											{
												strRestoredDB = "Error";
												rbManager.WriteLog("Error in integrating catalog file, delete files in your temp path and try again.", 0);
												setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg100", "Error in integrating catalog file, delete files in your temp path and try again."));
												MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg31", "Error in integrating catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg32", "BitBackup"), 
												MessageBoxButtons.OK, MessageBoxIcon.Error);
												ShowDisplay(true);
											}
										}
										else
										{
											strRestoredDB = "Error";
											setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg101", "Error in decompressing base catalog file, delete files in your temp path and try again."));
											rbManager.WriteLog("Error in decompressing base catalog file, delete files in your temp path and try again", 0);
											MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg33", "Error in decompressing base catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), 
											MessageBoxButtons.OK, MessageBoxIcon.Error);
											ShowDisplay(true);
										}
									}
									else
									{
										strRestoredDB = "Error";
										setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg102", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method."));
										rbManager.WriteLog("Error in decrypting base catalog file, Please enter the correct Encryption Key and Method", 0);
										MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg35", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), 
										MessageBoxButtons.OK, MessageBoxIcon.Error);
										ShowDisplay(true);
									}
								}
								else
								{
									strRestoredDB = "Error";
									setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg37", "Base Catalog File not found"));
									rbManager.WriteLog("Base Catalog File not found", 0);
									MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg37", "Base Catalog File not found"), getcultureText(rbManager.langfile, "DR", "sMsg38", "File Not Found"), 
									MessageBoxButtons.OK, MessageBoxIcon.Error);
									ShowDisplay(true);
								}
							}
							else
							{
								// For a full catalog the decompressed file is the whole backup,
								// and the restore call gets an empty string in place of a patch
								// file.
								strRestoredDB = strDecompressedPatFile;
								IncrementProgress(70);
								string svrName = DBServer;
								string dbName = DBDatabase;
								string dbUID = DBUser;
								string dbPwd = DBPass;
								frm.Show();
								this.Refresh();
								Application.DoEvents();
								bCompExt = objMan.RestoreDatabase(strRestoredDB, "", svrName, dbName, dbUID, dbPwd, sDataFil);
								if ((!bCompExt))
								{
									bCompExt = objMan.RestoreDatabaseBase(strRestoredDB, "", svrName, dbName, dbUID, dbPwd, sDataFil);
									if ((bCompExt))
									{
										MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg62", "Unable to apply Patch Catalog."), getcultureText(rbManager.langfile, "DR", "sMsg63", "The Database restored successfully with Base catalog!"),
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
									}
								}
								frm.Hide();
								if (bCompExt)
								{
									IncrementProgress(95);
									strRestoredDB = Path.Combine(strTempPath, "rbbackup.baksql");
									if ((Manager.sCommArg == "DR"))
									{
										WriteRegistry();
									}
								}
								else
								{
									// Unlike the patch path, this failure is only logged and
									// written to the display text; no message box is shown.
									strRestoredDB = "Error";
									setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg100", "Error in integrating catalog file, delete files in your temp path and try again."));
									rbManager.WriteLog("Error in integrating catalog file, delete files in your temp path and try again..", 0);
								}
							}
						}
						else
						{
							strRestoredDB = "Error";
							setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg39", "Error in decompressing catalog file, delete files in your temp path and try again."));
							rbManager.WriteLog("Error in decompressing catalog file, delete files in your temp path and try again", 0);
							MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg39", "Error in decompressing catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
							ShowDisplay(true);
						}
					}
					else
					{
						strRestoredDB = "Error";
						setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg40", "Error in decrypting catalog file, Please enter the correct Encryption Key and Method."));
						rbManager.WriteLog("Error in decrypting catalog file, Please enter the correct Encryption Key and Method", 0);
						MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg40", "Error in decrypting catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
						ShowDisplay(true);
					}
				}
				else
                {
					strRestoredDB = "Error";
					MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg65", "Unable to get latest folder"), getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
					rbManager.WriteLog("Unable to get latest folder", 0);
					setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg103", "Unable to get latest folder."));
					// The flag is set only in this branch, so it marks the case where no backup
					// folder was found, as opposed to a failed decryption or restore.
					bLocalFailureStep2 = true;
				}
			}
			catch (Exception ex)
			{
				// Any exception raised in the steps above ends here; the user is shown the
				// exception message and the result becomes "Error".
				strRestoredDB = "Error";
				MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg1", "Error: ") + ex.Message, getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""),
				MessageBoxButtons.OK, MessageBoxIcon.Error);
				rbManager.WriteLog("Error in DoServerDisaster_SQL(): " + ex.Message, 0);
			}
			// The status form goes away whatever the outcome, also when the restore threw.
			frm.Dispose();

			// Guarantees the caller gets either a path or "Error", never null.
			if (strRestoredDB == null)
			{
				strRestoredDB = "Error";
			}

			IncrementProgress(100);
			return strRestoredDB;
		}

		/// <summary>
		/// Follows the same lookup, decryption and decompression steps as the SQL variant, but
		/// needs no database connection. Its result is a file path: the decompressed catalog for a
		/// full backup, or the merged file for a patch. It returns "Error" on failure and also
		/// shows the display on the catch path.
		/// </summary>
		public string DoServerDisaster_Access(string sTemPath, string sRootFolder, string sEncrypKey, bool chkTextKey, int cmbMethodIndex, string FTPTimeout, bool bForcePassie, string strOrgKey)
		{
			string strLatestFolder = null;
			string strBaseMDB = null;
			string strLatestMDB = null;

			string strTempPath = "";
			string strDecryptedPatFile = null;
			bool bCompExt = false;
			string strDecompressedPatFile = null;
			int encryptionLevel = 0;
			string strBaseDecryptedFile = null;
			string strBaseDecompressedFile = null;
			string strRestoredDB = null;
			bool bMethodTried = false;
			bool bSuccessTry = false;
			int encryptionLevelTry = 0;
			ProgressMax = 100;
			try
			{
				strTempPath = sTemPath;
				this.frmMyServer.cmbMethod.SelectedIndex = 0;

				bool bisPatch = false;
				// The same two-stage folder lookup as in the SQL variant: the INI first, stored in
				// rbManager.strOverrideRoot, then a search of the root folder if that yields
				// nothing.
				if (rbManager.strOverrideRoot == null || rbManager.strOverrideRoot == "")
				{
					strLatestFolder = GetServerLatestFolderfromINI(ref strLatestMDB, strLatestFolder);
					rbManager.strOverrideRoot = strLatestFolder;
				}
				if (rbManager.strOverrideRoot == null || rbManager.strOverrideRoot == "")
				{
				  strLatestFolder = GetLatestFolder_Access(sRootFolder, ref strLatestMDB);
				}
				else
				{
				  strLatestFolder = rbManager.strOverrideRoot;
				  strLatestFolder = GetLatestFolder_AccessNew(sRootFolder, ref strLatestMDB, strLatestFolder);

				}
				IncrementProgress(10);
				if ((strLatestFolder != null))
				{
					rbManager.WriteLog("Calling DoServerDisaster_Access()..." + strTempPath, 0);
					rbManager.WriteLog("Retreving catalog file from " + Path.Combine(sRootFolder, strLatestMDB), 0);
					rbManager.WriteLog("strTempPath - " + strTempPath, 0);
					rbManager.WriteLog("strLatestFolder - " + strLatestFolder, 0);
					rbManager.WriteLog("Step 1 - " + bCancelled.ToString(), 0);

					//To get the extension of the latest file
					if (isPatch(strLatestMDB))
					{
						rbManager.WriteLog("Step 3 - Latest MDB : " + strLatestMDB, 0);
						bisPatch = true;
						strBaseMDB = ReadBaseInfo(Path.Combine(strLatestFolder, "%session$info.ini"));
						rbManager.WriteLog("Base MDB" + strBaseMDB, 0);
						IncrementProgress(20);

					}
					if (!Directory.Exists(strTempPath))
					{
						Directory.CreateDirectory(strTempPath);
					}
					// Temp file names here use the .mdb extension, and the decompressed catalog is
					// written to backup.mdb.
					strDecryptedPatFile = Path.Combine(strTempPath, "dec1backup.mdb");
					if (Manager.bsDRLog)
					{
						rbManager.WriteLog("Step 4 - Decrypted File" + strDecryptedPatFile, 0);
					}
					int snindex = this.frmMyServer.cmbMethod.SelectedIndex;
					rbManager.WriteLog("Decrypting Patch Catalog...", 0);
					setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg93", "Decrypting Patch Catalog..."));
					rbManager.WriteLog("Step 5 - " + snindex.ToString(), 0);
					// The same index-to-level mapping and try-every-method loop as in the SQL
					// variant; a level found here is reused for the base catalog.
					if ((snindex == 0))
					{
						for (int icount = 1; icount < this.frmMyServer.cmbMethod.Items.Count; icount++)
						{
							if ((icount == 1))
								encryptionLevelTry = 0;
							else
								encryptionLevelTry = icount;

							bSuccessTry = rbManager.DecryptFile(strLatestMDB, strDecryptedPatFile, sEncrypKey, encryptionLevelTry, chkTextKey, true, strOrgKey);

							if (bSuccessTry)
							{
								rbManager.WriteLog("Patch Decryption successful", 0);
								setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg94", "Patch Decryption successful..."));
								this.frmMyServer.cmbMethod.SelectedIndex = icount;
								encryptionLevel = encryptionLevelTry;
								break;
							}
						}
						bMethodTried = true;
					}
					else if ((snindex == 1))
						encryptionLevel = 0;
					else
						encryptionLevel = snindex;

					if (!bMethodTried)
					{
						bSuccessTry = rbManager.DecryptFile(strLatestMDB, strDecryptedPatFile, sEncrypKey, encryptionLevel, chkTextKey, false, strOrgKey);
						if (bSuccessTry)
                        {
							rbManager.WriteLog("Patch Decryption successful.", 0);
							setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg94", "Patch Decryption successful..."));
						}
					}
					if (Manager.bsDRLog)
					{
						rbManager.WriteLog("Step 6 - Decryption : " + bSuccessTry.ToString(), 0);
					}
					if (bSuccessTry)
					{
						IncrementProgress(30);
						// backup.mdb is used three times: the patch is decompressed to it, then
						// the base, and finally the merged result.
						strDecompressedPatFile = Path.Combine(strTempPath, "backup.mdb");
						rbManager.WriteLog("Decompressing Patch Catalog...", 0);
						setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg95", "Decompressing Patch Catalog..."));
						bCompExt = DecompressFileDR(strDecryptedPatFile, strDecompressedPatFile, sEncrypKey, chkTextKey, false);
						if (Manager.bsDRLog)
						{
							rbManager.WriteLog("Step 7 - Decompress : " + bCompExt.ToString(), 0);
						}
						if (bCompExt)
						{
							IncrementProgress(50);
							
							rbManager.WriteLog("Patch Decompression successful.", 0);
							setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg96", "Patch Decompression successful."));
							// Without a patch the decompressed catalog is already the result; with
							// one, base and patch are merged into a new file.
							if ((bisPatch))
							{
								//For Base File extraction
								//Backup-Patch
								strDecompressedPatFile = File_Rename(strDecompressedPatFile, Path.Combine(strTempPath, "backup-patch.mdb"));
								if ((strBaseMDB == null))
									strBaseMDB = sUnZipFile;
								strBaseMDB = Path.Combine(sRootFolder, strBaseMDB.Replace('\\', Path.DirectorySeparatorChar));
								if (File.Exists(strBaseMDB))
								{
									rbManager.WriteLog("Decrypting Base Catalog...", 0);
									strBaseDecryptedFile = Path.Combine(strTempPath, "dec2backup.mdb");
									// A failed decryption here means the key or method does not
									// fit the base catalog even though it fit the patch.
									if (rbManager.DecryptFile(strBaseMDB, strBaseDecryptedFile, sEncrypKey, encryptionLevel, chkTextKey, false, strOrgKey))
									{
										IncrementProgress(60);
										rbManager.WriteLog("Decrypting base file successful.", 0);
										setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg97", "Decrypting base file successful."));
										strBaseDecompressedFile = Path.Combine(strTempPath, "backup.mdb");
										rbManager.WriteLog("Decompressing Base Catalog...", 0);
										bCompExt = DecompressFileDR(strBaseDecryptedFile, strBaseDecompressedFile, sEncrypKey, chkTextKey, true);

										if (bCompExt)
										{
											IncrementProgress(70);
											rbManager.WriteLog("Decompressing base file successful.", 0);
											setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg98", "Decompressing base file successful."));
											//Backup-Base-Rename-1
											strBaseDecompressedFile = File_Rename(strBaseDecompressedFile, Path.Combine(strTempPath, "backup-base.mdb"));

											// Any file left at the merge target is deleted so that
											// ApplyBitbackup writes its output to an empty path.
											string strMergedMDB = Path.Combine(strTempPath, "backup.mdb");
											if (strMergedMDB != null)
											{
												if (System.IO.File.Exists(strMergedMDB))
												{
													System.IO.File.Delete(strMergedMDB);
												}
											}
											rbManager.WriteLog("Applying base and patch file...", 0);
											setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg99", "Applying base and patch file."));
											// Applies the patch to the base and writes the merged
											// database to strMergedMDB. That output becomes the
											// restored path.
											bCompExt = ApplyBitbackup(strBaseDecompressedFile, strDecompressedPatFile, strMergedMDB);
											if (bCompExt)
											{
												IncrementProgress(90);
												// The merged file at backup.mdb is what the caller
												// receives as the restored database.
												strRestoredDB = Path.Combine(strTempPath, "backup.mdb");
											}
											else
											{
												strRestoredDB = "Error";
												rbManager.WriteLog("Error in integrating catalog file, delete files in your temp path and try again..", 0);
												MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg31", "Error in integrating catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg32", "BitBackup"), 
												MessageBoxButtons.OK, MessageBoxIcon.Error);
												ShowDisplay(true);
											}
										}
										else
										{
											strRestoredDB = "Error";
											rbManager.WriteLog("Error in decompressing base catalog file, delete files in your temp path and try again", 0);
											setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg101", "Error in decompressing base catalog file, delete files in your temp path and try again."));
											MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg33", "Error in decompressing base catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), 
											MessageBoxButtons.OK, MessageBoxIcon.Error);
											ShowDisplay(true);
										}
									}
									else
									{
										strRestoredDB = "Error";
										rbManager.WriteLog("Error in decrypting base catalog file, Please enter the correct Encryption Key and Method", 0);
										setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg102", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method."));
										MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg35", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), 
										MessageBoxButtons.OK, MessageBoxIcon.Error);
										ShowDisplay(true);
									}
								}
								else
								{
									strRestoredDB = "Error";
									rbManager.WriteLog("Base Catalog File not found", 0);
									MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg37", "Base Catalog File not found"), getcultureText(rbManager.langfile, "DR", "sMsg38", "File Not Found"), 
									MessageBoxButtons.OK, MessageBoxIcon.Error);
									ShowDisplay(true);
								}
							}
							else
							{
								IncrementProgress(90);
								// For a full catalog the decompressed backup.mdb is returned as it
								// is, with no merge step.
								strRestoredDB = strDecompressedPatFile;
							}
						}
						else
						{
							strRestoredDB = "Error";
							rbManager.WriteLog("Error in decompressing catalog file, delete files in your temp path and try again", 0);
							MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg39", "Error in decompressing catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
							ShowDisplay(true);
						}
					}
					else
					{
						strRestoredDB = "Error";
						rbManager.WriteLog("Error in decrypting catalog file, Please enter the correct Encryption Key and Method", 0);
						MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg40", "Error in decrypting catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
						ShowDisplay(true);
					}
				}
				else
				{
					strRestoredDB = "Error";
					rbManager.WriteLog("Unable to get latest folder", 0);
					setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg103", "Unable to get latest folder."));
					// Set before the message box so the failure is recorded even while the dialog
					// is still open.
					bLocalFailureStep2 = true;
					MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg65", "Unable to get latest folder"), getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
					ShowDisplay(true);
				}
			}
			catch (Exception ex)
			{
				strRestoredDB = "Error";
				rbManager.WriteLog("Error in DoServerDisaster_Access(): " + ex.Message, 0);
				MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg1", "Error: ") + ex.Message, getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""),
				MessageBoxButtons.OK, MessageBoxIcon.Error);
				ShowDisplay(true);
			}
			IncrementProgress(100);
			// Checked after the final progress mark, so callers receive "Error" rather than null
			// whichever branch ran.
			if (strRestoredDB == null)
			{
				strRestoredDB = "Error";
			}
			return strRestoredDB;
		}
    }
}
