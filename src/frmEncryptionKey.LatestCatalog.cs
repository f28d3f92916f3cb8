/*
 * Finds the newest backup catalog, either in a local root folder or on a server reached over FTP,
 * and turns it into a usable catalog file in the temp folder, returning that file's path or null.
 * Both restore methods run the same pipeline: pick the latest catalog, decrypt it to
 * dec1backup.mdb, and decompress it to backup.mdb. For a patch they also decrypt and decompress
 * the base catalog named in %session$info.ini and merge base and patch with ApplyBitbackup into
 * backup.mdb. The server method first logs in, downloads the catalog, session file and base into
 * the temp location, and deletes the downloaded encrypted copies once they are decrypted. The
 * cancel flag is checked between steps: a cancel closes the form and returns null, while a failure
 * shows a message, calls ShowDisplay(true) and returns null.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace garleRix
{
	public partial class frmEncryptionKey : System.Windows.Forms.Form
	{
		/// <summary>
		/// Restores from the local root folder in txtRoot, using the key and text option on this
		/// form and the method list and temp location on frmMyServer. Returns the path of
		/// backup.mdb in the temp folder on success, and null in every other case.
		/// </summary>
		public String DoDisaster()
		{
			String strLatestFolder = null;
			String strBaseMDB = null;
			String strLatestMDB = null;
			String strTempPath = txtTemp.Text;
			String strDecCatFile = null;
			Boolean bIsIncremental = false;
			String strResultFile = null;
			Int32 iEncryptionType = 0;
			String strDecompressedCatFile = null;
			String strDecBaseCatFile = null;
			String strDecompressedBaseFile = null;
			Boolean bMethodTried = false;
			Boolean bCatalogDecrypted = false;
			Int32 iMethod = 0;

			try
			{
				// The temp location on frmMyServer replaces the value read from txtTemp, and every
				// work file below is written there.
				strTempPath = frmMyServer.txtTempLocation.Text;

				// GetLatestFolder returns the full path of the chosen subfolder and sets
				// strLatestMDB to the full path of its newest catalog file. When nothing is found
				// it returns null after showing its own message.
				strLatestFolder = GetLatestFolder(txtRoot.Text, ref strLatestMDB);

				rbManager.WriteLog("Calling DoDisaster()..." + strTempPath, 0);
				rbManager.WriteLog("Retreving catalog file from " + System.IO.Path.Combine(txtRoot.Text, strLatestMDB), 0);

				rbManager.WriteLog("strTempPath - " + strTempPath, 0);
				rbManager.WriteLog("strLatestFolder - " + strLatestFolder, 0);
				rbManager.WriteLog("Step 1 - " + bCancelled.ToString(), 0);

				// After a cancel the form closes and no further step runs; the same holds for
				// each later bCancelled check.
				if (bCancelled)
				{
					Close();
					return null;
				}

				rbManager.WriteLog("Step 2 - " + strLatestFolder, 0);
				if (strLatestFolder != null)
				{
					setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg79", "Decrypting Catalog..."));

					// For a patch, the base catalog's name comes from the session file in the
					// catalog's own folder. If that read yields null, the name held in sUnZipFile
					// is used further down instead.
					if (isPatch(strLatestMDB))
					{
						rbManager.WriteLog("Step 3 - " + strLatestMDB, 0);
						bIsIncremental = true;

						strBaseMDB = ReadBaseInfo(System.IO.Path.Combine(strLatestFolder, "%session$info.ini"));
						ProgressMax = 100;
						SetProgressValue(0);
					}

					if (!System.IO.Directory.Exists(strTempPath)) System.IO.Directory.CreateDirectory(strTempPath);

					strDecCatFile = System.IO.Path.Combine(strTempPath, "dec1backup.mdb");
					rbManager.WriteLog("Step 4 - " + strDecCatFile, 0);

					// Index 0 of the method list means automatic, index 1 means method 0, and any
					// higher index is passed on as the method number itself.
					Int32 iMethodIndex = frmMyServer.cmbMethod.SelectedIndex;
					setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg79", "Decrypting Catalog..."));
					rbManager.WriteLog("Step 5 - " + iMethodIndex.ToString(), 0);

					//Automatic selection: try every method until one decrypts the catalog
					if (iMethodIndex == 0)
					{
						// Example with four items: indexes 1, 2 and 3 are tried as methods 0, 2
						// and 3 in that order, stopping at the first that decrypts. If none works,
						// or the list holds only the automatic item, bCatalogDecrypted stays false
						// and the decryption error below is shown.
						for (Int32 iIndex = 1; iIndex < frmMyServer.cmbMethod.Items.Count; iIndex++)
						{
							if (iIndex == 1) iMethod = 0; else iMethod = iIndex;
							bCatalogDecrypted = Manager.DecryptFile(strLatestMDB, strDecCatFile, txtEncryptionKey.Text, iMethod, chkText.Checked, true);
							if (bCatalogDecrypted)
							{
								// The combo box is moved to the entry that worked, and
								// iEncryptionType keeps that method so the base catalog is later
								// decrypted the same way.
								frmMyServer.cmbMethod.SelectedIndex = iIndex;
								iEncryptionType = iMethod;
								break;
							}
						}
						bMethodTried = true;
					}
					else if (iMethodIndex == 1) iEncryptionType = 0;
					else iEncryptionType = iMethodIndex;

					// An explicit choice gets exactly one decryption attempt. After the automatic
					// loop no further attempt is made, even when every method failed.
					if (!bMethodTried)
					{
						bCatalogDecrypted = Manager.DecryptFile(strLatestMDB, strDecCatFile, txtEncryptionKey.Text, iEncryptionType, chkText.Checked, false);
					}

					rbManager.WriteLog("Step 6 - " + bCatalogDecrypted.ToString(), 0);

					if (bCatalogDecrypted == true)
					{

						if (bCancelled)
						{
							Close();
							return null;
						}
						IncrementProgress(100);

						// The decompressed catalog lands in backup.mdb, which is also the name
						// returned for a full, non-patch catalog.
						strDecompressedCatFile = System.IO.Path.Combine(strTempPath, "backup.mdb");
						setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg80", "Decompressing Catalog..."));

						Boolean retValue = DecompressFile(strDecCatFile, strDecompressedCatFile, txtEncryptionKey.Text, chkText.Checked, false);

						if (bCancelled)
						{
							Close();
							return null;
						}
						rbManager.WriteLog("Step 7 - " + retValue.ToString(), 0);

						if (retValue)
						{
							IncrementProgress(100);
							if (bIsIncremental)
							{
								// Renaming the decompressed patch to backup-patch.mdb frees the
								// backup.mdb name, which the base catalog's decompression and then
								// the merged result both reuse. The path returned by File_Rename
								// is kept for the merge.
								strDecompressedCatFile = File_Rename(strDecompressedCatFile, System.IO.Path.Combine(strTempPath, "backup-patch.mdb"));
								if (strBaseMDB == null) strBaseMDB = sUnZipFile;

								// The base name is read relative to the root folder; a rooted name
								// is returned unchanged by Path.Combine.
								strBaseMDB = System.IO.Path.Combine(txtRoot.Text, strBaseMDB);
								if (System.IO.File.Exists(strBaseMDB))
								{
									setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg81", "Decrypting Base Catalog..."));
									strDecBaseCatFile = System.IO.Path.Combine(strTempPath, "dec2backup.mdb");
									// The base catalog is decrypted with the same key, text option
									// and method that worked for the patch.
									if (Manager.DecryptFile(strBaseMDB, strDecBaseCatFile, txtEncryptionKey.Text, iEncryptionType, chkText.Checked, false))
									{
										if (bCancelled)
										{
											Close();
											return null;
										}
										IncrementProgress(100);
										strDecompressedBaseFile = System.IO.Path.Combine(strTempPath, "backup.mdb");
										setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg82", "Decompressing Base Catalog..."));
										retValue = DecompressFile(strDecBaseCatFile, strDecompressedBaseFile, txtEncryptionKey.Text, chkText.Checked, true);
										if (bCancelled)
										{
											Close();
											return null;
										}

										if (retValue)
										{
											IncrementProgress(100);
											strDecompressedBaseFile = File_Rename(strDecompressedBaseFile, System.IO.Path.Combine(strTempPath, "backup-base.mdb"));
											// The base now sits in backup-base.mdb, so any file
											// still named backup.mdb is removed before
											// ApplyBitbackup writes the merged base-plus-patch
											// catalog to that name.
											String strtmpFile = System.IO.Path.Combine(strTempPath, "backup.mdb");
											if (System.IO.File.Exists(strtmpFile)) System.IO.File.Delete(strtmpFile);
											setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg86", "Applying BitBackup..."));
											retValue = ApplyBitbackup(strDecompressedBaseFile, strDecompressedCatFile, strtmpFile);
											if (bCancelled)
											{
												Close();
												return null;
											}
											if (retValue)
											{
												IncrementProgress(100);
												strResultFile = System.IO.Path.Combine(strTempPath, "backup.mdb");
											}
											else
											{
												MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg31", "Error in integrating catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg32", "BitBackup"), MessageBoxButtons.OK, MessageBoxIcon.Error);
												ShowDisplay(true);
											}
										}
										else
										{
											setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg101", "Error in decompressing base catalog file, delete files in your temp path and try again."));
											MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg33", "Error in decompressing base catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), MessageBoxButtons.OK, MessageBoxIcon.Error);
											ShowDisplay(true);
										}
									}
									else
									{
										setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg102", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method."));
										MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg35", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
										ShowDisplay(true);
									}
								}
								else
								{
									rbManager.WriteLog("Base catalog file doesn't exists", 0);
									MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg37", "Base Catalog File not found"), getcultureText(rbManager.langfile, "DR", "sMsg38", "File Not Found"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									ShowDisplay(true);
								}
							}
							else
							{
								// A full catalog needs no merge, so the decompressed file itself
								// is the result.
								strResultFile = strDecompressedCatFile;
							}
						}
						else
						{
							MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg39", "Error in decompressing catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), MessageBoxButtons.OK, MessageBoxIcon.Error);
							ShowDisplay(true);
						}
					}
					else
					{
						MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg40", "Error in decrypting catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						ShowDisplay(true);
					}
				}
				else
				{
					// GetLatestFolder has already explained the failure to the user, so this
					// branch only sets the flag and restores the display.
					rbManager.WriteLog("Step 8 - " + strLatestFolder, 0);
					bLocalFailureStep2=true;
					ShowDisplay(true);
				}
			}
			catch (Exception e)
			{
				// An exception anywhere above ends here, and the method returns null because
				// strResultFile is only assigned as the very last step of a successful path.
				MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg1", "Error: ") + e.Message, getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""), MessageBoxButtons.OK, MessageBoxIcon.Error);
				ShowDisplay(true);
			}

			return strResultFile;
		}

		/// <summary>
		/// Runs the same pipeline as DoDisaster against the server. It logs in, finds the newest
		/// catalog over FTP, downloads the files into the temp location, and takes the key and text
		/// option from txtKey and chkAscii. Returns the path of backup.mdb there, or null after a
		/// login failure, a refusal, a cancel or any failed step.
		/// </summary>
		public String DoServerDisaster()
		{
			String strLatestFolder = null;
			String strBaseMDB = null;
			String strLatestMDB = null;
			String strTempPath = txtTemp.Text;
			String strDecCatFile = null;
			Boolean bIsIncremental = false;
			String strResultFile = null;
			Int32 iEncryptionType = 0;
			String strDecompressedCatFile = null;
			String strDecBaseCatFile = null;
			String strDecompressedBaseFile = null;

			//Variables for the expansion of the %session%info.ini
			String[] straTemp;
			String strBaseFile = null;
			String strBaseFolder = null;

			Boolean bMethodTried = false;
			Boolean bCatalogDecrypted = false;
			Boolean retValue = false;
			Int32 iMethod = 0;
			Boolean bOKToRun = false;

			// Downloads and work files share this one folder, so the downloaded catalog, the
			// session file and backup.mdb all sit side by side.
			strTempPath = frmMyServer.txtTempLocation.Text;

			try
			{
				rbManager.WriteLog("Calling DoServerDisaster()...", 0);
				// bOKToRun is set by the login. When it is false, the account may not run a
				// restore, and the code logs out.
				retValue = DoLogin(true, ref bOKToRun);
				rbManager.WriteLog("rtn - " + retValue.ToString(), 0);

				if (retValue)
				{
					if (bOKToRun)
					{
						rbManager.WriteLog("strLatestMDB - " + strLatestMDB, 0);
						// On return strLatestMDB holds the bare name of the newest catalog entry,
						// and the result is the server folder it was listed under. Null means
						// nothing was found, and the user has already been told unless the search
						// was cancelled.
						strLatestFolder = GetServerLatestFolder(ref strLatestMDB);
						if (bCancelled)
						{
							Close();
							return null;
						}
						rbManager.WriteLog("strLatestFolder - " + strLatestFolder, 0);

						if (strLatestFolder != null)
						{
							setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg83", "Downloading Latest Catalog..."));
							ProgressMax = 100;
							// The server-supplied name is used as a local file name only if it
							// resolves inside the temp location. A name such as ..\x.mdb, or a
							// rooted path, is refused and treated as a failed download.
							if (IsInsideFolder(frmMyServer.txtTempLocation.Text, System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, strLatestMDB)))
							{
								retValue = DlFile(System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, strLatestMDB), strLatestMDB, strLatestFolder);
							}
							else
							{
								rbManager.WriteLog("Catalog name points outside the temp folder - " + strLatestMDB, 0);
								retValue = false;
							}
							rbManager.WriteLog("rtn - " + retValue.ToString(), 0);

							if (retValue)
							{
								IncrementProgress(45);

								// From here on strLatestMDB is the full local path of the downloaded
								// patch or full catalog, not the bare server name.
								strLatestMDB = System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, strLatestMDB);

								if (isPatch(strLatestMDB))
								{
									bIsIncremental = true;
									setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg84", "Downloading Session File..."));
									retValue = DlFile(System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"), "%session$info.ini", strLatestFolder);
									IncrementProgress(20);
									if (retValue)
									{
										// If the session download fails, strBaseMDB stays null and
										// the fallback to sUnZipFile below decides which base file
										// is used.
										strBaseMDB = ReadBaseInfo(System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));
										if (File.Exists(System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"))) File.Delete(System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, "%session$info.ini"));

										// The session file holds "folder/file" (or "folder\file", as
										// the local restore reads it). A value with no separator
										// leaves the base file unset, so the steps below fail into
										// the catch, which shows the error.
										straTemp = strBaseMDB.Split('/', '\\');
										if (straTemp.Length > 1)
										{
											// Only the first two parts are used, so "a/b/c" gives
											// folder "a" and file "b".
											strBaseFolder = straTemp[0];
											strBaseFile = straTemp[1];
										}

										setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg85", "Downloading Base Catalog..."));
										// The base name is checked the same way as the catalog
										// name. A name resolving outside the temp location throws,
										// which ends in the catch below with the error shown.
										if (!IsInsideFolder(frmMyServer.txtTempLocation.Text, System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, strBaseFile)))
										{
											throw new InvalidDataException("Base catalog name points outside the temp folder: " + strBaseFile);
										}
										retValue = DlFile(System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, strBaseFile), strBaseFile, strBaseFolder);
										IncrementProgress(100);
										// strBaseMDB now holds the local path whether or not
										// DlFile succeeded. A file that is absent is reported
										// later by the File.Exists check.
										strBaseMDB = System.IO.Path.Combine(frmMyServer.txtTempLocation.Text, strBaseFile);
									}
								}

								SetProgressValue(0);
								strDecCatFile = System.IO.Path.Combine(strTempPath, "dec1backup.mdb");
								// Method selection works as in DoDisaster: index 0 tries each
								// listed method in turn, index 1 means method 0, and higher
								// indexes pass through unchanged.
								int iMethodIndex = frmMyServer.cmbMethod.SelectedIndex;

								setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg79", "Decrypting Catalog..."));

								//Automatic selection: try every method until one decrypts the catalog
								if (iMethodIndex == 0)
								{
									for (Int32 iIndex = 1; iIndex < frmMyServer.cmbMethod.Items.Count; iIndex++)
									{
										if (iIndex == 1) iMethod = 0; else iMethod = iIndex;
										bCatalogDecrypted = Manager.DecryptFile(strLatestMDB, strDecCatFile, txtKey.Text, iMethod, chkAscii.Checked, true);
										if (bCatalogDecrypted)
										{
											frmMyServer.cmbMethod.SelectedIndex = iIndex;
											iEncryptionType = iMethod;
											break;
										}
									}
									bMethodTried = true;
								}
								else if (iMethodIndex == 1) iEncryptionType = 0;
								else iEncryptionType = iMethodIndex;

								if (!bMethodTried)
								{
									bCatalogDecrypted = Manager.DecryptFile(strLatestMDB, strDecCatFile, txtKey.Text, iEncryptionType, chkAscii.Checked, false);
								}

								if (bCatalogDecrypted == true)
								{
									// The downloaded encrypted catalog is deleted once decrypted.
									// If decryption fails, it is left in the temp location.
									if (File.Exists(strLatestMDB)) File.Delete(strLatestMDB);
									if (bCancelled)
									{
										Close();
										return null;
									}
									IncrementProgress(50);

									strDecompressedCatFile = System.IO.Path.Combine(strTempPath, "backup.mdb");
									// Unlike the local restore, this path deletes any existing
									// backup.mdb before each decompression into it.
									if (File.Exists(strDecompressedCatFile)) File.Delete(strDecompressedCatFile);

									setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg80", "Decompressing Catalog..."));
									retValue = DecompressFile(strDecCatFile, strDecompressedCatFile, txtKey.Text, chkAscii.Checked, false);

									if (bCancelled)
									{
										Close();
										return null;
									}
									if (retValue)
									{
										IncrementProgress(100);
										if (bIsIncremental)
										{
											SetProgressValue(0);
											strDecompressedCatFile = File_Rename(strDecompressedCatFile, System.IO.Path.Combine(strTempPath, "backup-patch.mdb"));

											// Here strBaseMDB is already a full local path, so
											// unlike DoDisaster it is not combined with a root
											// folder, and the sUnZipFile fallback is used exactly
											// as it stands.
											if (strBaseMDB == null) strBaseMDB = sUnZipFile;
											if (File.Exists(strBaseMDB))
											{
												setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg81", "Decrypting Base Catalog..."));
												strDecBaseCatFile = System.IO.Path.Combine(strTempPath, "dec2backup.mdb");
												// The base is decrypted with the method found for
												// the patch, and its downloaded encrypted copy is
												// deleted only after this succeeds.
												if (Manager.DecryptFile(strBaseMDB, strDecBaseCatFile, txtKey.Text, iEncryptionType, chkAscii.Checked, false))
												{
													if (File.Exists(strBaseMDB)) File.Delete(strBaseMDB);
													if (bCancelled)
													{
														Close();
														return null;
													}
													IncrementProgress(40);
													strDecompressedBaseFile = System.IO.Path.Combine(strTempPath, "backup.mdb");

													setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg82", "Decompressing Base Catalog..."));
													if (File.Exists(strDecompressedBaseFile)) File.Delete(strDecompressedBaseFile);

													retValue = DecompressFile(strDecBaseCatFile, strDecompressedBaseFile, txtKey.Text, chkAscii.Checked, true);
													if (bCancelled)
													{
														Close();
														return null;
													}

													if (retValue)
													{
														IncrementProgress(30);
														// As in the local restore, the base moves to
														// backup-base.mdb so that backup.mdb is free to
														// receive the merged catalog.
														strDecompressedBaseFile = File_Rename(strDecompressedBaseFile, System.IO.Path.Combine(strTempPath, "backup-base.mdb"));
														String strTempFile = System.IO.Path.Combine(strTempPath, "backup.mdb");
														if (File.Exists(strTempFile)) File.Delete(strTempFile);

														setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg86", "Applying BitBackup..."));
														retValue = ApplyBitbackup(strDecompressedBaseFile, strDecompressedCatFile, strTempFile);
														if (bCancelled)
														{
															Close();
															return null;
														}
														if (retValue)
														{
															IncrementProgress(100);
															strResultFile = System.IO.Path.Combine(strTempPath, "backup.mdb");
														}
														else
														{
															MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg31", "Error in integrating catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg32", "BitBackup"), MessageBoxButtons.OK, MessageBoxIcon.Error);
															ShowDisplay(true);
														}
													}
													else
													{
														setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg101", "Error in decompressing base catalog file, delete files in your temp path and try again."));
														MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg33", "Error in decompressing base catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), MessageBoxButtons.OK, MessageBoxIcon.Error);
														ShowDisplay(true);
													}
												}
												else
												{
													setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg102", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method."));
													MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg35", "Error in decrypting base catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
													ShowDisplay(true);
												}
											}
											else
											{
												rbManager.WriteLog("Base catalog file doesn't exists", 0);
												MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg37", "Base Catalog File not found"), getcultureText(rbManager.langfile, "DR", "sMsg38", "File Not Found"), MessageBoxButtons.OK, MessageBoxIcon.Error);
												ShowDisplay(true);
											}
										}
										else
										{
											// A full catalog needs no merge, so the decompressed
											// file itself is the result.
											strResultFile = strDecompressedCatFile;
										}
									}
									else
									{
										MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg39", "Error in decompressing catalog file, delete files in your temp path and try again"), getcultureText(rbManager.langfile, "DR", "sMsg34", "Decompression"), MessageBoxButtons.OK, MessageBoxIcon.Error);
										ShowDisplay(true);
									}
								}
								else
								{
									MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg40", "Error in decrypting catalog file, Please enter the correct Encryption Key and Method"), getcultureText(rbManager.langfile, "DR", "sMsg36", "Decryption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
									ShowDisplay(true);
								}
							}
							else
							{
								// A failed download or a refused catalog name only restores the
								// display; no message is shown from this method.
								ShowDisplay(true);
							}
						}
						else
						{
							// GetServerLatestFolder has already shown its not-found message here,
							// because the cancel case returned earlier.
							ShowDisplay(true);
						}
					}
					else
					{
						// The login succeeded but did not permit a restore, so after the message
						// the session is logged out.
						MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg41", "The server is not authrorized to run the Restore Agent, Please contact your provider."), getcultureText(rbManager.langfile, "DR", "sMsg42", "Not Authorized"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg87", "Logging out..."));
						Logout();
						ShowDisplay(true);
					}
				}
				else
				{
					// The wording of the connection failure depends on bWebRestoreInitialStage:
					// one message suggests another key file, the other suggests checking the
					// server address and port.
					if (bWebRestoreInitialStage)
					{
						MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg43", "Connection to Server could not be Established, Please try a different key file."), getcultureText(rbManager.langfile, "DR", "sMsg44", "No Connection"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg45", "Connection to Server could not be Established, Please check the Server Address and Port by clicking on the Advanced button."), getcultureText(rbManager.langfile, "DR", "sMsg44", "No Connection"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					ShowDisplay(true);
				}

			} catch (Exception e) 
			{ 
				rbManager.WriteLog("Error in DoServerDisaster() - " + e.Message, 0);
				MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg1", "Error: ") + e.Message, getcultureText(rbManager.langfile, "DR", "sMsg1", "Error").Trim().Replace(":", ""), MessageBoxButtons.OK, MessageBoxIcon.Error);
				ShowDisplay(true);
			}

			return strResultFile;
		}

		/// <summary>
		/// Returns true only when strPath resolves to a location below strFolder, comparing without
		/// regard to case. The folder's full path is made to end in exactly one separator. With
		/// folder C:\Temp, the path C:\TempX\a.mdb does not match, and C:\Temp\..\a.mdb resolves to
		/// C:\a.mdb and fails. An empty or null folder means the current directory, and a path
		/// equal to the folder itself returns false.
		/// </summary>
		private static Boolean IsInsideFolder(String strFolder, String strPath)
		{
			String strBase = System.IO.Path.GetFullPath(String.IsNullOrEmpty(strFolder) ? "." : strFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
			return System.IO.Path.GetFullPath(strPath).StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Lists the server's top level and looks inside each entry for files whose names start
		/// with backup!mdb. Returns the name of the entry holding the file with the newest listing
		/// timestamp and sets strLatestMDB to that file's name. Returns null with no message on
		/// cancel, and null after a message when nothing is found; exceptions are swallowed.
		/// </summary>
		private String GetServerLatestFolder(ref String strLatestMDB)
		{
			Dart.PowerTCP.Ftp.Listing entries = null;
			Dart.PowerTCP.Ftp.Listing entries2 = null;
			DateTime dtCurVal = DateTime.MinValue;
			DateTime dtInVal = DateTime.MinValue;
			String strLatestFolder = null;
			String[] sChkWord;
			String sDate=null;
			setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg88", "Searching for latest catalog on Server(frmEK)..."));
			try
			{
				if (Manager.sCommArg == "DR")
				{
					setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
				}
				else
				{
					setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
				}
				// When the first listing returns null, bsNewSambaDR is set, which selects the
				// second listing style in the loop below. If that listing is also null, reading
				// its Count throws and the empty catch leaves no folder found.
				entries = DoFTPListing("*");
				if (entries == null)
				{
					bsNewSambaDR = true;
					SambaRetryCNT = 0;
					entries = DoFTPListing_New("*.*");
				}
				if (entries.Count > 0)
				{
					if (Manager.sCommArg == "DR")
					{
						setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg90", "CATALOG: Find Latest Catalog"));
					}
					else
					{
						setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg90", "CATALOG: Find Latest Catalog"));
					}

					// The bar advances by one per top-level entry, so it reaches its maximum after
					// the last entry.
					ProgressMax = entries.Count;

					foreach (Dart.PowerTCP.Ftp.ListEntry entry in entries)
					{
						if (Manager.sCommArg == "DR")
						{
							setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg121", "RECOVER") + ": " + getcultureText(rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + entry.Name.ToString() + "/");
						}
						else
						{
							setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + entry.Name.ToString() + "/");
						}
						if (bsNewSambaDR == true)
						{
							if (entry.Type == Dart.PowerTCP.Ftp.EntryType.Directory)
							{
								// In the second listing style only directory entries are searched,
								// for any file whose name starts with backup!mdb.
								entries2 = DoFTPListing_New(Manager.AppendFS(sFTPDirectory, entry.Name) + "backup!mdb*.*");
								if (entries2 != null)
								{
									foreach (Dart.PowerTCP.Ftp.ListEntry entry2 in entries2)
									{
										// An empty timestamp counts as DateTime.MinValue. Because
										// the comparison below uses >=, such a file still wins
										// while nothing dated has been seen.
										if (entry2.TimeStamp == ""){
											dtInVal = DateTime.MinValue;
										}
										else
										{
											try
											{
												// A Unix-style listing shows the time instead of the
												// year for recent files, for example "Mar 05 14:30".
												// In that case the current year is put in front of
												// the time, giving "Mar 05 2024 14:30" when the
												// current year is 2024.
												if (entry2.TimeStamp.IndexOf(":") > 0)
												{
													sChkWord = entry2.TimeStamp.Split(' ');
													if (sChkWord.Length >= 3)
													{
														sDate = sChkWord[0] + " " + sChkWord[1] + " " + DateTime.Now.Year.ToString() + " " + sChkWord[2];
													}
													// Two parts, such as "03-05-24 02:30PM", hold the date already.
													else if (sChkWord.Length == 2)
														sDate = entry2.TimeStamp;
													else
													{
														// A single part containing a colon, such as "14:30",
														// becomes a fixed 1990 date. That ranks it below any
														// readable later date but above an empty or
														// unreadable stamp.
														sDate = "Jan 01 1990 12:00";
													}

												}
												else
												{
													sDate = entry2.TimeStamp;
												}
												// Convert.ToDateTime parses with the current
												// culture. A string it cannot read throws, and the
												// entry is then ranked as DateTime.MinValue.
												dtInVal = Convert.ToDateTime(sDate);
												// A stamp given this year that lies more than a day ahead is from last year,
												// e.g. "Dec 20 10:00" listed in January.
												if (sDate != entry2.TimeStamp && dtInVal > DateTime.Now.AddDays(1)) dtInVal = dtInVal.AddYears(-1);
											}
											catch (Exception)
											{
												dtInVal = DateTime.MinValue;
											}
										}

										// With >=, later entries win ties, so when several files
										// share the newest stamp the last one listed is chosen.
										// Since dtCurVal starts at MinValue, the first file seen
										// always sets a result.
										if (dtInVal >= dtCurVal)
										{
											dtCurVal = dtInVal;
											strLatestFolder = entry.Name;
											strLatestMDB = entry2.Name;
										}
										if (bCancelled) return null;
									}
								}
							}
						}
						else
						{
							// In the first listing style only entries reported as files are
							// searched. The search pattern ends in a dot plus the entry's own
							// name, so entry S1 is searched for backup!mdb*.S1.
							if (entry.Type == Dart.PowerTCP.Ftp.EntryType.File)
							{
								entries2 = DoFTPListing(Manager.AppendFS(sFTPDirectory, entry.Name) + "backup!mdb*." + entry.Name);

								if (entries2 != null)
								{

									foreach (Dart.PowerTCP.Ftp.ListEntry entry2 in entries2)
									{
										if (entry2.TimeStamp == ""){
											dtInVal = DateTime.MinValue;
										}
										else
										{
											try
											{
												if (entry2.TimeStamp.IndexOf(":") > 0)
												{
													sChkWord = entry2.TimeStamp.Split(' ');
													if (sChkWord.Length >= 3)
													{
														sDate = sChkWord[0] + " " + sChkWord[1] + " " + DateTime.Now.Year.ToString() + " " + sChkWord[2];
													}
													// Two parts, such as "03-05-24 02:30PM", hold the date already.
													else if (sChkWord.Length == 2)
														sDate = entry2.TimeStamp;
													else
													{
														sDate = "Jan 01 1990 12:00";
													}

												}
												else
												{
													sDate = entry2.TimeStamp;
												}
												dtInVal = Convert.ToDateTime(sDate);
												// A stamp given this year that lies more than a day ahead is from last year,
												// e.g. "Dec 20 10:00" listed in January.
												if (sDate != entry2.TimeStamp && dtInVal > DateTime.Now.AddDays(1)) dtInVal = dtInVal.AddYears(-1);
											}
											catch (Exception)
											{
												dtInVal = DateTime.MinValue;
											}
										}

										if (dtInVal >= dtCurVal)
										{
											dtCurVal = dtInVal;
											strLatestFolder = entry.Name;
											strLatestMDB = entry2.Name;
										}
										if (bCancelled) return null;
									}
								}
							}
						}
						IncrementProgress(1);
						// A cancel returns null before the not-found message, so the user sees
						// nothing from this method.
						if (bCancelled) return null;
					}

				}
			}
			catch (Exception)
			{
			}
			// Any exception during the search is swallowed above. Whatever folder was found so
			// far, or null, is returned, and null brings up the not-found message.
			if (strLatestFolder == null) {
				MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg47", "No Catalog found on the Server"), getcultureText(rbManager.langfile, "DR", "sMsg48", "Catalog Error").Trim().Replace(":", ""), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return strLatestFolder;
		}

		/// <summary>
		/// Scans each direct subfolder of strPath for files named backup!mdb*.&lt;subfolder
		/// name&gt;, for example backup!mdb1.S1 inside S1. Returns the full path of the subfolder
		/// holding the file with the latest write time and sets strLatestMDB to that file's full
		/// path. Returns null after a message when the root is missing, has no subfolders or holds
		/// no catalog, and null with no message on cancel.
		/// </summary>
		private String GetLatestFolder(String strPath, ref String strLatestMDB)
		{
			DirectoryInfo dir;
			DirectoryInfo[] dirsArray;
			FileInfo[] filesArray;
			DateTime dtLastWriteTime = DateTime.MinValue;
			String strLatestFolder = null;

			try
			{
				dir = new DirectoryInfo(strPath);
				if(dir.Exists)
				{
					dirsArray = dir.GetDirectories();
					if (dirsArray.Length > 0)
					{
						setDisplayText(getcultureText(rbManager.langfile, "DR", "sMsg92", "Scanning Root Folder..."));

						ProgressMax = 100;

						foreach(DirectoryInfo dInfo in dirsArray)
						{
							filesArray = dInfo.GetFiles("backup!mdb*." + dInfo.Name, SearchOption.TopDirectoryOnly);
							foreach(FileInfo fInfo in filesArray)
							{
								// The strict > keeps the first file seen among equal write times,
								// whereas the server search keeps the last.
								if(fInfo.LastWriteTime > dtLastWriteTime)
								{
									dtLastWriteTime = fInfo.LastWriteTime;
									strLatestFolder = dInfo.FullName;
									strLatestMDB = fInfo.FullName;
								}
							}
							if (bCancelled) return null;

							IncrementProgress(1);
						}
					
						if (strLatestFolder == null) 
						{
							MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg49", "Selected Folder doesn't have any Catalog File, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg50", "User Root Folder"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					else
					{
						MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg51", "User Root Folder doesn't have any data in it, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg50", "User Root Folder"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg52", "User Root Folder doesn't exist, Please select a different folder"), getcultureText(rbManager.langfile, "DR", "sMsg50", "User Root Folder"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception e)
			{
				// An exception shows its message but still returns the newest folder found before
				// it, if there was one.
				MessageBox.Show(getcultureText(rbManager.langfile, "DR", "sMsg53", "Error in retrieving latest folder, Error:") + " " + e.Message);
			}
			return strLatestFolder;
		}
	}
}
