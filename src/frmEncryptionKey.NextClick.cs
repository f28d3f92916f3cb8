/*
 * Runs the Next button of a restore wizard as a small state machine driven by the form fields
 * bWebRestoreInitialStage and bsNewDR. Early clicks only switch panels and fill in FTP or database
 * choices from the registry, a local Access database or ServerConfig.ini. A later click validates
 * the input, works out the encryption key, and calls one of five restore routines chosen by
 * bLocalRestore, Manager.sCommArg and the SQL or Access choice. Each routine returns a path, or
 * the text "Error", which is turned into null. A non-null path leads to writing Login settings
 * into the config ini and ResetRControl.ini, resetting catalog flags, and starting RBRestore,
 * closing the form or restarting the application.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;


namespace garleRix
{
	/// <summary>
	/// Summary description for frmEncryptionKey.
	/// </summary>
	public partial class frmEncryptionKey : System.Windows.Forms.Form
	{		
		/// <summary>
		/// Drives the wizard forward. A first click in the initial stage only switches panels and
		/// clears bRunRestore, so the restore itself runs on a later click, once bWebRestoreInitialStage
		/// is false.
		/// </summary>
		private void btnNext_Click(System.Object sender, System.EventArgs e) 
		{			
			// Holds the path returned by a restore routine. The "Error" result is changed to null,
			// so from here on null means nothing was restored or the restore was handed off.
			String strRestoredDB = null;
			// Starts true, so a click runs the restore unless one of the panel-switching branches
			// below clears it.
			Boolean bRunRestore = true;
			// Stays empty unless a drive-based temp folder is worked out below.
			// Directory.Exists("") is false, so an empty value leaves Manager.iniConfigDBLoca as
			// it was.
			String strTempLocation="";
			try
			{
				// The initial stage handles the first click after the source choice. The branch
				// taken depends on which radio button is checked, manual entry or key file.
				if (bWebRestoreInitialStage) 
				{
					if (rdManualBtn.Checked) 
					{
						//Manual
						bRunRestore=false;
						// A local restore shows grpInput and hides the FTP group. A remote restore
						// does the reverse and may fill the FTP boxes in advance.
						if (bLocalRestore) 
						{
								grpInput.Visible=true;															
								grpRestore.Visible=true;
								bsNewDR=true;
								gbFTP.Visible=false;
						} 
						else 
						{
								grpRestore.Visible=true;
								grpInput.Visible=false;
								bsNewDR=true;
								gbFTP.Visible=true;
								// In "DR" mode the FTP boxes and database options come from the
								// registry and the client's backup.mdb. Any other mode reads
								// ServerConfig.ini from the application folder instead.
								if (Manager.sCommArg=="DR")
								{
									// The local machine's LocalMachine hive.
									RegistryKey rk=Registry.LocalMachine;

									//Get the Client DB Location
									RegistryKey rkeyClientDB = rk.OpenSubKey("Software\\Quantum Tech, Inc.\\Remote Backup\\Settings");
									// If the registry key or its ClientDB value is missing,
									// GetValue or ToString throws. The empty catch then leaves
									// this location empty.
									string sClientDBLocation="";
									try 
									{
										sClientDBLocation=rkeyClientDB.GetValue("ClientDB").ToString();
									} 
									catch (Exception Ex){}
									
									// The client's Access database is read only if backup.mdb
									// exists in the ClientDB folder. Otherwise the FTP boxes keep
									// their current text.
									string dbPath=Manager.AppendBS(sClientDBLocation) +"backup.mdb";
									if (File.Exists(dbPath)) 
									{
										try
										{
											string strConnection="";
											string sSelectSQL="";
											DataTable dt=new DataTable();																		
											// Uses the Jet 4.0 OLE DB provider to open the .mdb
											// file directly and read the Preferences table into a
											// DataTable.
											strConnection = "Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Data Source=" + dbPath;
											sSelectSQL = "Select ServerURL, FTPLogin, FTPPassword, FTPPort, Authentication from Preferences";
											using (System.Data.OleDb.OleDbConnection OleDbCon =new System.Data.OleDb.OleDbConnection(strConnection))
											{
												System.Data.OleDb.OleDbCommand OleDbCmd = new System.Data.OleDb.OleDbCommand (sSelectSQL,OleDbCon); 																
												OleDbCon.Open();
												System.Data.OleDb.OleDbDataAdapter OleDbda= new System.Data.OleDb.OleDbDataAdapter();
												OleDbda.SelectCommand = OleDbCmd;
												OleDbda.Fill(dt);
												OleDbCon.Close();
												OleDbda=null;
												OleDbCmd=null;
												// Only the first row is used. ServerURL and
												// Authentication are passed through DecryptString,
												// while FTPPort is shown as stored.
												if (dt!=null && dt.Rows.Count > 0) 
												{
													txtFTPURL.Text = DecryptString(dt.Rows[0]["ServerURL"].ToString());
													txtFTPPort.Text =  dt.Rows[0]["FTPPort"].ToString();
													txtFTPAccountGroup.Text =  DecryptString(dt.Rows[0]["Authentication"].ToString());
												}
											}
										}
										catch(Exception Excep)
										{
											// Any failure to open, read or decrypt is logged, and
											// the wizard goes on with whatever the boxes already
											// hold.
											rbManager.WriteLog("Error in GetPrefrences for Decrypt - " + Excep.Message,0);
										}
									}
									
									string sPType="";

									try 
									{
										// PType "2" shows both the SQL and Access options. Any
										// other value hides SQL. Access ends up checked in both
										// cases. A missing key or value throws into the empty
										// catch, and the radio buttons stay as they were.
										sPType=rkeyClientDB.GetValue("PType").ToString();
										rbManager.WriteLog("PType : " + sPType,0);
										if (sPType=="2")
										{
											rbSQL.Visible = true;
											rbAccess.Visible = true;
											rbAccess.Checked = true;
										} 
										else 
										{
											rbSQL.Visible = false;
											rbAccess.Visible = true;
											rbAccess.Checked = true;				
										}
									} 
									catch (Exception Ex){}
									// The key stays open until here because both ClientDB and
									// PType are read from it.
									if (rkeyClientDB != null) rkeyClientDB.Close();
									
								}
								else 
								{
									string ServerConfigPath="";
									ServerConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini");
									if (File.Exists(ServerConfigPath))
									{
										// Both values come from the "Server" section. An empty
										// result leaves the matching text box unchanged.
										strFTPURL = ReadString("Server", "Server",Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"));
										strFTPPort = ReadString("Server", "Port", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini"));
										if (strFTPURL!="")
										{
											txtFTPURL.Text = strFTPURL;										
										}
										if (strFTPPort!="")
										{
											txtFTPPort.Text = strFTPPort;										
										}
									}
								}
						}
						// Common to both manual branches: the web input panel is hidden and the
						// initial stage ends, so the next click goes through the else branch
						// below.
						grpWebInput.Visible=false;
						bWebRestoreInitialStage=false;
						btnBack.Visible=true;
					} 
					else if (rdBtnKeyFile.Checked)
					{
						// A key file choice with no location shows a message and returns before
						// any state changes, so the user stays on the same panel.
						if (txtWebKeyLocation.Text==null || txtWebKeyLocation.Text=="") 
						{
							MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg76","Please select a valid key file location"),getcultureText(rbManager.langfile,"DR","sMsg55","Key File"),MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
							return;
						}

						// In a local restore the first key-file click always switches panels and
						// clears bRunRestore, whatever bsNewDR holds.
						if (bLocalRestore) 
						{
							bLocalStep1=true;
							bRunRestore=false;
							grpInput.Visible=true;														
							grpRestore.Visible=true;
							grpWebInput.Visible=false;
							grpProgress.Visible=false;
							btnBack.Visible=true;
							bWebRestoreInitialStage=false;
							gbFTP.Visible=false;
							bsNewDR=true;
						} 
						else 
						{
							// The panels switch only the first time. After that bsNewDR is true,
							// bRunRestore stays true, and this click goes on to the restore.
							if (!bsNewDR)
							{
								bsNewDR = true;																						
								bLocalStep1=true;
								bRunRestore=false;
								grpRestore.Visible=true;
								grpInput.Visible=false;
								grpWebInput.Visible=false;
								grpProgress.Visible=false;
								btnBack.Visible=true;
								bWebRestoreInitialStage=false;
							}
						}
					}

				} 
				else 
				{
					// After the initial stage, a click while bsNewDR is false only shows the
					// restore panel. Once bsNewDR is true, and the manual branch already sets it,
					// bRunRestore stays true and the click runs the restore.
					if (!bsNewDR)
					{
						bsNewDR = true;												
						bLocalStep1=true;
						bRunRestore=false;
						grpRestore.Visible=true;
						grpInput.Visible=false;
						grpWebInput.Visible=false;
						grpProgress.Visible=false;
						btnBack.Visible=true;
						bWebRestoreInitialStage=false;
						gbFTP.Visible=false;
					}
				}

				// OverrideDR.INI next to the executable is applied only on panel-switching clicks,
				// before the user fills in the restore panel.
				if (!bRunRestore) 
				{
					// Path.GetDirectoryName of the executable path gives the executable's folder,
					// which is where the override file is looked for.
					string overrideDRIni=Path.GetDirectoryName(Application.ExecutablePath);
					overrideDRIni=rbManager.AppendBS(overrideDRIni)+"OverrideDR.INI";					
					if (File.Exists(overrideDRIni))
					{
						ReadOverrideDR(overrideDRIni);
					}
				}
				//check if necessary step to restore
				if (bRunRestore) 
				{
					// Nothing below runs unless ValidateInput succeeds. In that case the click
					// ends after the schedule-flag step at the bottom.
					if (ValidateInput()) 
					{
                       
						try
						{
							try 
							{
								// Keeps only the drive part of the temp location. For example
								// "D:\Restore" gives "D:" and then "D:\Temp". A location with no drive
								// in its root throws, which is caught, and iniConfigDBLoca
								// is left unchanged.
								strTempLocation = Path.GetPathRoot(frmMyServer.txtTempLocation.Text.Trim()).Substring(0,2);
								strTempLocation = strTempLocation + @"\Temp";
								if (!Directory.Exists(strTempLocation)) {Directory.CreateDirectory(strTempLocation);}								
							} 
							catch (Exception Ex){}

							// Manager.iniConfigDBLoca is set only when the drive temp folder
							// exists or was just created.
							if (Directory.Exists(strTempLocation) ) 
							{
								Manager.iniConfigDBLoca = rbManager.AppendBS(strTempLocation);
							}
						} 
						catch (Exception Ex){}

						//Validate product key and the SQL DB details. If failed, won't proceed
						if (ValidateFieldforDR() && SQLValidation()) 
						{
							// For SQL Server the connection settings come from the form. For
							// Access only the type is set here, and the database path comes from
							// the restore result later.
							if (rbSQL.Checked) 
							{
								Manager.DBType=(int)Manager.DB_TYPE.DB_SQLSERVER;

								Manager.DBServer=cmbListofInstances.Text.Trim();
								Manager.DBName = txtSQLDatabase.Text.Trim();
								Manager.DBUser = txtSQLUsername.Text.Trim();
								Manager.DBPass = txtSQLPassword.Text.Trim();
								Manager.DBPath = txtSQLDataFilePath.Text.Trim();				
							} 
							else 
							{
								Manager.DBType=(int)Manager.DB_TYPE.DB_ACCESS;
							}
						
						// From here the form shows only the progress panel, with Next and Back
						// hidden.
						bStarted = true;						
						grpInput.Visible=false;
						grpRestore.Visible=false;
						grpWebInput.Visible=false;
						grpProgress.Visible=true;
						btnNext.Visible=false;
						btnBack.Visible=false;

						
						// Each part is padded to two digits, so month 3 and day 5 give "0305". A
						// four-digit year is written in full. The time is read once, so the parts
						// agree.
						DateTime dtNow = DateTime.Now;
						string LogFileName = "RestoreLog.log_" + dtNow.Month.ToString("00") + 
														  dtNow.Day.ToString("00") + 
														  dtNow.Year.ToString("00") + 
														  dtNow.Hour.ToString("00") + 
														  dtNow.Minute.ToString("00") + 
														  dtNow.Second.ToString("00") + ".log";


						// The log file for the restore is placed in the folder from
						// getRestoreLogPath, with trace level logging.
						Manager.LogPath = getRestoreLogPath();
						Manager.LogFile = Path.Combine(Manager.LogPath,LogFileName);
						Manager.LogLevel = (int)rbManager.Log_Level.Log_Trace;

						
						
						// "WELCOME" is the first entry written to the newly named restore log.
						rbManager.WriteLog("WELCOME",0);
						Cursor=Cursors.WaitCursor;
						try
						{

							String sEncryptionKey;

	
							
							Boolean bTextKey;

							//Set EncryptionKey
							//If hex value, convert to Ascii
							sEncryptionKey="";
							// The key starts empty and is treated as non-text until a branch below
							// sets it. txtEncryptionKey wins when it is not empty, and txtKey is
							// the fallback.
							bTextKey=false;
							// A hex key is converted to text. If the conversion throws, the raw
							// text is used instead and bTextKey is false.
							if (rbHexFormat.Checked) 
							{
								try 
								{
									if (txtEncryptionKey.Text!="")
										sEncryptionKey = rbManager.ConvertKeytoText(txtEncryptionKey.Text);
									else
										sEncryptionKey = rbManager.ConvertKeytoText(txtKey.Text);	
									bTextKey=true;
								} 
								catch (Exception Ex)
								{
									if (txtEncryptionKey.Text!="") 
										sEncryptionKey=txtEncryptionKey.Text;
									else
										sEncryptionKey=txtKey.Text;
									bTextKey=false;
								}
							} 
							else 
							{
								if (txtEncryptionKey.Text!="") 
									sEncryptionKey=txtEncryptionKey.Text;
								else
									sEncryptionKey=txtKey.Text;
								bTextKey=true;
							}
							//Ends Set EncryptionKey

							if (Manager.bsDRLog) 
							{
								rbManager.WriteLog("Next => bLocalRestore - " + bLocalRestore.ToString(),0);
								// Only "****" or an empty string is logged for each key box, so
								// the logs show whether a key was given but never its text.
								rbManager.WriteLog("Next => txtKey - " + (txtKey.Text.Length > 0 ? "****" : ""),0);
								rbManager.WriteLog("Next => txtEKey - " + (txtEKey.Text.Length > 0 ? "****" : ""),0);
								rbManager.WriteLog("Next => txtEncryptionKey - " + (txtEncryptionKey.Text.Length > 0 ? "****" : ""),0);
								rbManager.WriteLog("Next => txtEnKey - " + (txtEnKey.Text.Length > 0 ? "****" : ""),0);

							}


							// A local restore works out the key again, this time from rbAscii
							// instead of rbHexFormat. The result replaces the value computed
							// above. For example, with rbAscii unchecked, conversion is tried even
							// if rbHexFormat was not checked.
							if (bLocalRestore)
							{
								

								if (!rbAscii.Checked) 
								{
									try 
									{
										if (txtEncryptionKey.Text!="")
											sEncryptionKey= rbManager.ConvertKeytoText(txtEncryptionKey.Text);
										else
											sEncryptionKey = rbManager.ConvertKeytoText(txtKey.Text);

										bTextKey=true;
									} 
									catch(Exception Ex)
									{
										if (txtEncryptionKey.Text!="") 
											sEncryptionKey = txtEncryptionKey.Text;
										else
											sEncryptionKey = txtKey.Text;
										bTextKey=false;
									}
								}
								else 
								{
									if (txtEncryptionKey.Text!="") 
										sEncryptionKey = txtEncryptionKey.Text;
									else
										sEncryptionKey = txtKey.Text;
									bTextKey=true;
								}
						
								
								
								if (rbSQL.Checked) 
								{
									// A local SQL restore uses txtRoot as its source and the SQL
									// Server fields from the form. On success the returned path is
									// kept for the steps after a successful restore.
									strRestoredDB = DoServerDisaster_SQL(frmMyServer.txtTempLocation.Text,txtRoot.Text,sEncryptionKey,
										bTextKey,0,gFTPTimeout.ToString(),gbForcePassive,cmbListofInstances.Text,txtSQLDatabase.Text,txtSQLUsername.Text,txtSQLPassword.Text,txtSQLDataFilePath.Text,txtEncryptionKey.Text);
									// the restore failed
									if (strRestoredDB == "Error")
									{
										// On failure the message points the user to rbbackup.bak
										// in the temp location. SetValuestoINI is called with the
										// log file name before the form closes.
										strRestoredDB=null;
										String ErrorMessage="";
										ErrorMessage = getcultureText(rbManager.langfile,"DR","sMsg122","Unable to restore database.") + Environment.NewLine + 
											getcultureText(rbManager.langfile,"DR","sMsg123","Please try a manual restore using the database file") + 
											" 'rbbackup.bak'" + 
											getcultureText(rbManager.langfile, "DR", "sMsg124","from the temp location") + 
											" (" + 
											frmMyServer.txtTempLocation.Text + 
											")";
										
										MessageBox.Show(ErrorMessage,getcultureText(rbManager.langfile,"DR","lblHeader","Disaster Recovery"),
											MessageBoxButtons.OK,MessageBoxIcon.Stop );

										SetValuestoINI(LogFileName);

										Close();
									}
								} 
								else 
								{
									

									// A local Access restore always runs with trace logging and
									// DevLog set to "TRUE", whatever was set before.
									Manager.LogLevel = (int)rbManager.Log_Level.Log_Trace;
									Manager.DevLog="TRUE";

									strRestoredDB = DoServerDisaster_Access(frmMyServer.txtTempLocation.Text,txtRoot.Text,sEncryptionKey,
										bTextKey,0,gFTPTimeout.ToString(),gbForcePassive,txtEncryptionKey.Text);
									// the restore failed
									if (strRestoredDB == "Error")
									{
										strRestoredDB=null;
										// the restore failed
										MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg77","Restore Failed!"),"",MessageBoxButtons.OK,MessageBoxIcon.Stop );
										Close();
									} 
									else 
									{
										// The restored .mdb path becomes the database path used by
										// Manager.
										Manager.DBPath = strRestoredDB;
									}
								}

							} 
							else 
							{
														
								// Remote restores in these five modes use the DoDisaster routines.
								// Any other mode falls through to DoServerDisaster.
								if  (Manager.sCommArg=="DR" || Manager.sCommArg=="" || Manager.sCommArg=="Web" || Manager.sCommArg=="Disk" || Manager.sCommArg=="Ser")
								{
									RegistryKey rk=Registry.LocalMachine;

									//Get the Client DB Location
									RegistryKey rkeyClientDB = rk.OpenSubKey("Software\\Quantum Tech, Inc.\\Remote Backup\\Settings");
									string sClientDBLocation="";
									try 
									{
										// The ClientDB folder locates both rbclient.exe and the
										// backup.mdb overwritten below. A missing key leaves it
										// empty.
										sClientDBLocation=rkeyClientDB.GetValue("ClientDB").ToString();
									} 
									catch (Exception Ex){}									
									if (rkeyClientDB != null) rkeyClientDB.Close();
									string sFilePath=Manager.AppendBS(sClientDBLocation) +"rbclient.exe";

									if (rbAccess.Checked)
									{
										strRestoredDB = DoDisaster_Access(frmMyServer.txtTempLocation.Text,txtFTPUser.Text,sEncryptionKey,bTextKey,0,gFTPTimeout.ToString(),
											gbForcePassive,txtFTPURL.Text,txtFTPPort.Text,txtFTPUser.Text,txtFTPPassword.Text,txtFTPAccountGroup.Text,txtKey.Text);
										
										// For "" and "Web" a successful path is kept for the steps
										// below. The other modes reaching this else are "DR",
										// "Disk" and "Ser", which hand off here instead.
										if (Manager.sCommArg==""  || Manager.sCommArg=="Web")
										{
											if (strRestoredDB == "Error")
											{
												strRestoredDB=null;
												MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg77","Restore Failed!"),"",MessageBoxButtons.OK,MessageBoxIcon.Stop );
												Close();
											} 
											else 
											{
												Manager.DBPath = strRestoredDB;
											}
										} 	
										else
										{
											if (strRestoredDB == "Error")
											{
												strRestoredDB=null;
												// the restore failed
												MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg78","Recovery Failed!"),"",MessageBoxButtons.OK,MessageBoxIcon.Stop );
												Close();
											} 
											else 
											{
												// In this branch a failure shows sMsg78 rather than
												// sMsg77.
												Manager.DBPath = strRestoredDB;
											}

											//Copy the restored access file over the client's backup.mdb and start from there.
											if (strRestoredDB!=null)
											{											
												if (File.Exists(strRestoredDB))
												{
													// The restored file overwrites the client's
													// backup.mdb, because the copy is called with
													// overwrite set to true.
													System.IO.File.Copy(strRestoredDB,Manager.AppendBS(sClientDBLocation) + "backup.mdb",true);
													// "Disk" and "Ser" start RBRestore with the config
													// ini path. "DR" starts rbclient.exe when it exists.
													if (Manager.sCommArg=="Web" || Manager.sCommArg=="Disk" || Manager.sCommArg=="Ser")
													{
														rbManager.WriteLog("Process.Start()18...",0);
														string strRBRestoreExe="";
														// RBRestore is looked for one folder above the
														// startup folder. For example, "C:\App\Bin" gives
														// "C:\App" and then RBRestore.exe inside it.
														strRBRestoreExe=System.Windows.Forms.Application.StartupPath;
														strRBRestoreExe= Path.GetDirectoryName(strRBRestoreExe);
														strRBRestoreExe=rbManager.AppendBS(strRBRestoreExe)+"RBRestore.exe";
														try
														{
															System.Diagnostics.Process.Start(strRBRestoreExe,Manager.iniConfigDBpath);
															Close();
														}
														catch(Exception excep)
														{
															// The start is retried once when the file is not
															// found (error 2, in any language); a failure is
															// logged.
															rbManager.WriteLog("Error in starting " + strRBRestoreExe + ". Err : " + excep.Message,0);
															if ((excep as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
															{
																try
																{
																	System.Diagnostics.Process.Start(strRBRestoreExe,Manager.iniConfigDBpath);
																	Close();
																}
																catch(Exception excepRetry)
																{
																	rbManager.WriteLog("Error in starting " + strRBRestoreExe + ". Err : " + excepRetry.Message,0);
																}
															}
														}
														rbManager.WriteLog("Process.End()19...",0);
													}
													else
													{
														//Start rbClient
														if (File.Exists(sFilePath))
														{
															System.Diagnostics.Process.Start(sFilePath);
															Close();
														}
													}
												}
												// Clearing the path makes the success block below
												// skip, so in these modes the click ends after the
												// handoff.
												strRestoredDB=null;
											}
										}
									}
									else 
									{
										// DoDisaster_SQL receives both the FTP fields and the SQL
										// Server fields, plus txtKey as the last argument.
										strRestoredDB = DoDisaster_SQL(frmMyServer.txtTempLocation.Text,txtFTPUser.Text,sEncryptionKey,bTextKey,0,gFTPTimeout.ToString(),
											gbForcePassive,txtFTPURL.Text,txtFTPPort.Text,txtFTPUser.Text,txtFTPPassword.Text,txtFTPAccountGroup.Text,
											cmbListofInstances.Text,txtSQLDatabase.Text,txtSQLUsername.Text,txtSQLPassword.Text,txtSQLDataFilePath.Text,txtKey.Text);

										// In these four modes a successful path is kept for the
										// steps below. A failure shows the rbbackup.bak hint and
										// calls SetValuestoINI, as in the local SQL case.
										if ( Manager.sCommArg==""  || Manager.sCommArg=="Web" || Manager.sCommArg=="Disk" || Manager.sCommArg=="Ser")
										{
											// the restore failed
											if (strRestoredDB == "Error")
											{
												strRestoredDB=null;
												String ErrorMessage="";
												ErrorMessage = getcultureText(rbManager.langfile,"DR","sMsg122","Unable to restore database.") + Environment.NewLine + 
													getcultureText(rbManager.langfile,"DR","sMsg123","Please try a manual restore using the database file") + 
													" 'rbbackup.bak'" + 
													getcultureText(rbManager.langfile, "DR", "sMsg124","from the temp location") + 
													" (" + 
													frmMyServer.txtTempLocation.Text + 
													")";
										
												MessageBox.Show(ErrorMessage,getcultureText(rbManager.langfile,"DR","lblHeader","Disaster Recovery"),
													MessageBoxButtons.OK,MessageBoxIcon.Stop );

												SetValuestoINI(LogFileName);

												Close();
											}
										} 
										else 
										{					
											// In "DR" mode rbclient.exe is started when it exists,
											// and the path is then cleared so the success block is
											// skipped.
											if (strRestoredDB!=null)
											{
												if (strRestoredDB == "Error")
												{
													
													strRestoredDB=null;
													if (Manager.sCommArg=="DR") 
													{
														MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg125","Unable to restore database. Please contact support!"),getcultureText(rbManager.langfile,"DR","lblHeader","Disaster Recovery"),
															MessageBoxButtons.OK,MessageBoxIcon.Stop );
													} 
													else 
													{
														MessageBox.Show(getcultureText(rbManager.langfile,"DR","sMsg77","Restore Failed!"),"",MessageBoxButtons.OK,MessageBoxIcon.Stop );
													}
													Close();
												}							


												if (File.Exists(sFilePath))
												{
													System.Diagnostics.Process.Start(sFilePath);
													Close();
												}
											}
											strRestoredDB=null;
										}
									}																		
								}
								else 
								{
									//Src TS						
									strRestoredDB = DoServerDisaster();
								}
							}
						} 
						catch(Exception Excep)
						{
							// Exceptions from any restore routine end up here. strRestoredDB keeps
							// whatever value it had when the exception was thrown.
							rbManager.WriteLog("btnNext_Click()- " + Excep.Message,0);
						}
						
						// A cancel that happened during the restore closes the form and returns,
						// skipping both the success steps and the schedule flag.
						if (bCancelled)
						{
							Close();
							return;
						}
						
						// A non-null strRestoredDB is the only sign that the database restore succeeded.
						if(strRestoredDB != null) 
						{
							//we have successfully restored the database here
							//get rid of the ini that was generated for rbRecovery

							try 
							{
								// rbDecrypt.ini in the application folder is removed only after a
								// successful restore.
								string FlagRdecrypt="";
								FlagRdecrypt = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rbDecrypt.ini");
								if (File.Exists(FlagRdecrypt)) 
								{
									File.Delete(FlagRdecrypt);
								}
							}  
							catch (Exception Ex){}			


							// Outside "DR" mode the config ini at Manager.iniConfigDBpath is
							// deleted before the Login values are written again below.
							if (Manager.sCommArg!="DR")
							{
								if (File.Exists(Manager.iniConfigDBpath))
								{
									File.Delete(Manager.iniConfigDBpath);
								}

								rbRestore rbRestore=new rbRestore();
								// "Disk", "Ser" and "Web" start nothing here. Any other value, for
								// example "", starts RBRestore with the config ini path.
								if (Manager.sCommArg=="Disk")
								{
								}
								else if (Manager.sCommArg=="Ser")
								{
								}
								else if  (Manager.sCommArg=="Web")
								{
								}
								else
								{
									rbManager.WriteLog("Process.Start()20...",0);
									string strRBRestoreExe="";
									strRBRestoreExe=System.Windows.Forms.Application.StartupPath;
									strRBRestoreExe= Path.GetDirectoryName(strRBRestoreExe);
									strRBRestoreExe=rbManager.AppendBS(strRBRestoreExe)+"RBRestore.exe";
									try
									{
										System.Diagnostics.Process.Start(strRBRestoreExe,Manager.iniConfigDBpath);
									}
									catch(Exception excep)
									{
										rbManager.WriteLog("Error in starting " + strRBRestoreExe + ". Err : " + excep.Message,0);
										// Same single retry on native error 2 as in the handoff
										// above.
										if ((excep as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
										{
											try
											{
												System.Diagnostics.Process.Start(strRBRestoreExe,Manager.iniConfigDBpath);
											}
											catch(Exception excepRetry)
											{
												rbManager.WriteLog("Error in starting " + strRBRestoreExe + ". Err : " + excepRetry.Message,0);
											}
										}
									}
									rbManager.WriteLog("Process.End()21...",0);
								}


								IniFile ini=new IniFile(Manager.iniConfigDBpath);


								//This is made null since it puts an exclusive lock on the file and rbRestore cannot update the ini with RestoreALL and ResetRControl.ini
								rbRestore = null;

								// Access writes DBType "0" and clears the server, name, user and
								// password entries. SQL writes DBType "1" with the form's SQL
								// Server values.
								if (rbAccess.Checked)
								{
									ini.IniWriteValue("Login", "DBType", "0");
									ini.IniWriteValue("Login", "DBServer","");
									ini.IniWriteValue("Login", "DBName","");
									ini.IniWriteValue("Login", "DBUser","");
									ini.IniWriteValue("Login", "DBPass","");
									try 
									{
										if (File.Exists(Manager.AppendBS(Manager.iniConfigDBLoca) + "backup.mdb"))
										{
											rbManager.WriteLog("Deleting the existing backup.mdb in the path " + Manager.iniConfigDBLoca,0);
											// The old backup.mdb is removed because File.Copy
											// below does not overwrite. If this delete fails, the
											// copy throws and strRestoredDB keeps pointing at the source
											// file.
											File.Delete(Manager.AppendBS(Manager.iniConfigDBLoca) + "backup.mdb");														
										}
									} 
									catch
									{}

									try 
									{									
										if (File.Exists(strRestoredDB))
										{
											rbManager.WriteLog("Copying the file backup.mdb from " + strRestoredDB + " to " + Manager.iniConfigDBLoca,0);
											// The copy goes into Manager.iniConfigDBLoca. If it
											// throws, the error is logged and DBPath below is
											// written with the original restored path.
											File.Copy(strRestoredDB,Manager.AppendBS(Manager.iniConfigDBLoca) + "backup.mdb");
											// Pauses for one second after the copy, before strRestoredDB
											// is switched to the copied database and written to
											// the ini.
											Thread.Sleep(1000);
											strRestoredDB=Manager.AppendBS(Manager.iniConfigDBLoca) + "backup.mdb";											
										}
									} 
									catch(Exception Ex)
									{
										rbManager.WriteLog("Error in copying database. Ex : " + Ex.Message,0);
									}
									
									ini.IniWriteValue("Login", "DBPath",strRestoredDB);
									

									if (File.Exists(strRestoredDB))
									{
										rbManager.WriteLog("backup.mdb is exist in the path "  + strRestoredDB,0);
									}
									else
									{
										rbManager.WriteLog("backup.mdb is not exist in the path " + strRestoredDB,0);
									}
								}
								else
								{									
									ini.IniWriteValue("Login", "DBType", "1");
									ini.IniWriteValue("Login", "DBPath",strRestoredDB);
									
									ini.IniWriteValue("Login", "DBServer", cmbListofInstances.Text);
									ini.IniWriteValue("Login", "DBName", txtSQLDatabase.Text);
									ini.IniWriteValue("Login", "DBUser", txtSQLUsername.Text);
									ini.IniWriteValue("Login", "DBPass", txtSQLPassword.Text);
								}

								// BatchSize is set to 200000 only when the ini has no value for
								// it, so an existing value is kept.
								if (String.IsNullOrEmpty(ini.IniReadValue("Login","BatchSize")))
								{
									ini.IniWriteValue("Login","BatchSize","200000");
								}


								if (rbAccess.Checked)
								{
									rbManager.WriteLog("Process.Start()21...",0);
									string strPath="";

									// Strips the file name to leave the folder, in lower case. For
									// example, "C:\Temp\backup.mdb" gives "c:\temp\".
									strPath = strRestoredDB.ToLower().Replace("backup.mdb","");

									// These entries and the STEP markers below are written only
									// when Manager.bsDRLog is set.
									if (Manager.bsDRLog) 
									{
										rbManager.WriteLog("Temppath : " + rbManager.AppendBS(txtTemp.Text.Trim()),0);
										rbManager.WriteLog("strFinalMDB : " +strRestoredDB,0);
										rbManager.WriteLog("sFinalMDBPath : " +strPath,0);
									}

									try
									{
										if (Manager.bsDRLog) 
										{
											rbManager.WriteLog("STEP 1",0);
										}
											
										if (Manager.bsDRLog) 
										{
											rbManager.WriteLog("STEP 2",0);
										}
									}
									catch(Exception excep)
									{
										if (Manager.bsDRLog) 
										{
											rbManager.WriteLog("STEP 3",0);
										}

										if (excep.Message== "The system cannot find the file specified")
										{
											if (Manager.bsDRLog) 
											{
												rbManager.WriteLog("STEP 4",0);
											}

											string appPaths="";

										
											appPaths = Path.GetDirectoryName(Application.ExecutablePath);
											appPaths = rbManager.AppendBS(appPaths) + "RBRecovery.exe";
											
											if (Manager.bsDRLog) 
											{
												rbManager.WriteLog("appPaths : " + appPaths,0);
											}

										if (Manager.bsDRLog) 
											{
												rbManager.WriteLog("STEP 5",0);
											}
										}
									}

									if (Manager.bsDRLog) 
									{
										rbManager.WriteLog("STEP 6",0);
									}
									rbManager.WriteLog("Process.End()23...",0);
								}

							}


							{	
								// This block runs after every successful restore, "DR" included.
								// The bare braces only group the steps.
								FindKillProcess("RBRecovery");


								this.Hide();
								// The form is hidden, and Manager.DBPath is set to the final path,
								// which is the copied backup.mdb when the Access copy succeeded.
								Manager.DBPath = strRestoredDB;
							
								IniFile ini=new IniFile(Manager.iniConfigDBpath);

							
								// RType records the mode. "Disk", "Web" and "Ser" get Restart
								// "False", and every other mode gets "Server" with Restart "True".
								if (Manager.sCommArg=="Disk") 
								{
									ini.IniWriteValue("Login", "RType", "Disk");
									ini.IniWriteValue("Login", "Restart", "False");
								} 
								else if (Manager.sCommArg=="Web")	
								{
									ini.IniWriteValue("Login", "RType", "Web");
									ini.IniWriteValue("Login", "Restart", "False");
								} 
								else if  (Manager.sCommArg=="Ser")
								{
									ini.IniWriteValue("Login", "RType", "Ser");
									ini.IniWriteValue("Login", "Restart", "False");
								}
								else
								{
									ini.IniWriteValue("Login", "RType", "Server");
									ini.IniWriteValue("Login", "Restart", "True");
								}

								ini.IniWriteValue("Login", "IsLocal", bLocalRestore.ToString());
								// Root is written only for a local restore. IsLocal is written in
								// every case.
								if (bLocalRestore){ini.IniWriteValue("Login", "Root",txtRoot.Text);}
								
								ini.IniWriteValue("Login", "TempLoca", frmMyServer.txtTempLocation.Text);
							
								// The log name is built again from the current time, so it can
								// differ from the earlier one. The ini's LogFile points to this
								// new name.
								dtNow = DateTime.Now;
								LogFileName = "RestoreLog.log_" + dtNow.Month.ToString("00") + 
									dtNow.Day.ToString("00") + 
									dtNow.Year.ToString("00") + 
									dtNow.Hour.ToString("00") +
									dtNow.Minute.ToString("00") + 
									dtNow.Second.ToString("00") + ".log";

								
								Manager.LogPath = getRestoreLogPath();
								Manager.LogFile = Path.Combine(Manager.LogPath,LogFileName);

							
								ini.IniWriteValue("Login","LogFile",Manager.LogFile);
								ini.IniWriteValue("Login","LogLevel",Manager.RestoreLogLevel.ToString());
								ini.IniWriteValue("Login","DevLog",Manager.RestoreDevLog.ToString());

								rbManager.WriteLog("ConfigDBpath - "  + Manager.iniConfigDBpath,0);

								//Delete the ResetRControl.ini otherwise the existing file will be reused
					
								try 
								{
									if (File.Exists(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini"))
									{
										File.Delete(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini");
									}
								}
								catch (Exception Ex){}

								// ResetRControl.ini tells the restore step to restart and where
								// the config ini is. The key name "ConfingDBini" is written as
								// spelled.
								IniFile iniRControl=new IniFile(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini");
								iniRControl.IniWriteValue("Login","Restart","True");
								iniRControl.IniWriteValue("Login","ConfingDBini", Manager.iniConfigDBpath);

								// The user's answer decides RestoreALL: Yes writes "True", and No
								// writes "False".
								if (MessageBox.Show("Click “Yes” to restore all files or complete backup set.\n\nClick “No” to restore selected files.","Restore",MessageBoxButtons.YesNo,MessageBoxIcon.Asterisk) == DialogResult.Yes)
								{
									iniRControl.IniWriteValue("Login","RestoreALL","True");
								}
								else
								{
									iniRControl.IniWriteValue("Login","RestoreALL","False");
								}

								// Restart is written again after the dialog, using the same
								// mapping by mode as above.
								if (Manager.sCommArg=="Disk") 
								{
									ini.IniWriteValue("Login", "Restart", "False");
								} 
								else if (Manager.sCommArg=="Ser") 
								{
									ini.IniWriteValue("Login", "Restart", "False");
								} 
								else if (Manager.sCommArg=="Web") 
								{
									ini.IniWriteValue("Login", "Restart", "False");
								}
								else 
								{
									ini.IniWriteValue("Login", "Restart", "True");
								}

								// we have all the info in the ini file now
								// time to restore
								rbRestore rbRest = new rbRestore();

								// The connection opens against the final Access path, or against
								// SQL Server using the form values. A failure is only logged, and
								// the updates below still run.
								if (rbAccess.Checked)
								{
									try
									{
										rbRest._DBPath = strRestoredDB;
										Manager.DBPath = strRestoredDB;
										Manager.DBType=(int)Manager.DB_TYPE.DB_ACCESS;
										rbRest.InitiateConnection();
									}

									catch(Exception Excep)
									{
										rbManager.WriteLog("Excp(btnNext-Access) - " + Excep.Message,0);
									}
								}
								else						
								{
									try
									{
										Manager.DBServer = cmbListofInstances.Text;
										Manager.DBType=(int)Manager.DB_TYPE.DB_SQLSERVER;
										Manager.DBUser = txtSQLUsername.Text;
										Manager.DBPass = txtSQLPassword.Text;
										Manager.DBName = txtSQLDatabase.Text;
										rbRest.InitiateConnection();
									}
									catch(Exception Excep)
									{
										rbManager.WriteLog("Excp(btnNext-SQL) - " + Excep.Message,0);
									}
								}

								string sqlCatalogUpdate;
								// Neither update has a WHERE clause, so every Catalog row gets
								// Restore 0 and every SetNames row gets RStatus 0.
								sqlCatalogUpdate = "Update [Catalog] Set [Restore] = 0";
								rbRest.Update_Data(sqlCatalogUpdate);
								sqlCatalogUpdate = "Update [SetNames] Set [RStatus] = 0";
								rbRest.Update_Data(sqlCatalogUpdate);
								rbRest = null;

								// A trigger of "INS", in any letter case, skips starting
								// RBRestore.
								if (sInstallerTrigger.ToUpper()!="INS") 
								{
									rbManager.WriteLog("Process.Start()24...",0);
									string strRBRestoreExe="";
									strRBRestoreExe=System.Windows.Forms.Application.StartupPath;
									strRBRestoreExe= Path.GetDirectoryName(strRBRestoreExe);
									strRBRestoreExe = rbManager.AppendBS(strRBRestoreExe)+"RBRestore.exe";
									try
									{
										System.Diagnostics.Process.Start(strRBRestoreExe,Manager.iniConfigDBpath );
									}
									catch(Exception excep)
									{
										rbManager.WriteLog("Error in starting " + strRBRestoreExe + ". Err : " + excep.Message,0);
										// Same single retry on native error 2 as above.
										if ((excep as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
										{
											try
											{
												System.Diagnostics.Process.Start(strRBRestoreExe,Manager.iniConfigDBpath );
											}
											catch(Exception excepRetry)
											{
												rbManager.WriteLog("Error in starting " + strRBRestoreExe + ". Err : " + excepRetry.Message,0);
											}
										}
									}
									rbManager.WriteLog("Process.End()25...",0);
								}
							}
							//Delete frmInstaller.exe.ini
							if (File.Exists(Manager.AppendBS(AppDomain.CurrentDomain.BaseDirectory) + "frmInstaller.ini"))
							{
								rbManager.WriteLog("Delete frmInstaller.ini",0);
								// When frmInstaller.ini exists it is deleted and the form closes.
								// Otherwise "Disk", "Ser" and "Web" close the form, and any other
								// mode restarts the application.
								File.Delete(Manager.AppendBS(AppDomain.CurrentDomain.BaseDirectory) + "frmInstaller.ini");
								Close();
							}
							else 
							{
								//Server Side TS
								if (Manager.sCommArg=="Disk") 
								{
									Close();
								}
								//After rbDisaster then done to parent app
								else if  (Manager.sCommArg=="Ser") 
								{
									Close();
								}
								else if (Manager.sCommArg=="Web") 
								{
									Close();
								}
								else 
								{
									Application.Restart();
								}
							}
						}
						}
					}

					//Set the Schedule flag to false
					if (Manager.sCommArg=="DR") 
					{
						// In "DR" mode this runs whenever the restore path was taken, including
						// when validation failed. TaskSch.ini in gLogFolder is deleted and written
						// again.
						string ScheduleFlag=Manager.AppendBS(gLogFolder)+"TaskSch.ini";
						if (File.Exists(ScheduleFlag)) 
						{
							File.Delete(ScheduleFlag);
						}
						IniFile iniSchedule = new IniFile(ScheduleFlag);
						// The section name "Schedlue" is used as spelled, with Status set to
						// "True".
						iniSchedule.IniWriteValue("Schedlue", "Status", "True");
					}
				}
			} 
			catch(Exception Excep)
			{
				// Anything not caught above, including panel switching and registry access, is
				// logged, and the form stays in whatever state it had reached.
				rbManager.WriteLog("btnNext_Click() - " + Excep.Message,0);
			}			
		}	
		
	}
}
