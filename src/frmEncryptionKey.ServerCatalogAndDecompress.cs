/*
 * Finds the newest backup catalog file on the server and unpacks a downloaded catalog archive. The
 * three search methods list the server root or a given folder through DoFTPListing, switch to
 * DoFTPListing_New by setting bsNewSambaDR when that fails, then list the backup files and parse
 * each listing timestamp. They keep the newest entry, return its folder name and hand the file
 * name back through the ref argument. DecompressFileDR tries these steps in turn, each only when
 * the one before has failed: rbManager.DecompressFile, the external rbDecrypt.exe helper driven
 * through rbDecrypt.ini, a padded-key retry, then Xceed Zip extraction. It records the extracted
 * path in strDecompFile and sUnZipFile; the searches report through setDisplayText and stop early
 * when bCancelled is set.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using Dart.PowerTCP.Ftp;






using Xceed.FileSystem;
using Xceed.Zip;






namespace garleRix
{
	public partial class frmEncryptionKey : System.Windows.Forms.Form
	{
	/// <summary>
	/// Looks for 'backup!mdb' files inside strLatestFold and returns strLatestFold when one is
	/// chosen, otherwise null; the chosen file name goes back through strLatestMDB, which is left
	/// as passed in when nothing is chosen.
	/// </summary>
	public string GetServerLatestFolderForAccessNew(ref string strLatestMDB, string strLatestFold)
      {
         Listing dirResults = null;
         Listing fileResults = null;
         // Holds the newest timestamp chosen so far; starting at MinValue lets even an entry whose
         // stamp cannot be read be chosen.
         DateTime dtCurTime = DateTime.MinValue;
         DateTime dtFolderTime = DateTime.MinValue;
		 string sFolderName = null;
		 string[] svalues;
		 string sTime=null;

         rbManager.WriteLog("Searching for latest catalog on Server(For access)...", 0);

        try
        {
			// The DR command argument only adds a localized "RECOVER: " prefix to the same status
			// text.
			if(Manager.sCommArg=="DR")
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR","sMsg121","RECOVER") + ": " + getcultureText (rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
			}
			else
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
			}

			// This first listing only shows whether the server answers and has entries; its
			// entries are not searched, only checked for null and a count above zero.
			if(!string.IsNullOrEmpty(strLatestFold))
				dirResults = DoFTPListing(strLatestFold + "/*");
			else
				dirResults = DoFTPListing("*");
			 
			// A null listing switches to the DoFTPListing_New path, with SambaRetryCNT reset to
			// zero first; bsNewSambaDR then also picks the file mask below, and nothing in these
			// methods sets it back to false.
			if (dirResults == null)
			{
				bsNewSambaDR = true;
				SambaRetryCNT = 0;
				if(!string.IsNullOrEmpty(strLatestFold))
					dirResults = DoFTPListing_New(strLatestFold + "/*.*"); 
				else
					dirResults = DoFTPListing_New("*.*");    
			}
			// Final attempts after pauses, and both of them list the server root rather than
			// strLatestFold; Application.DoEvents lets the form handle pending messages before and
			// after each blocking sleep.
			if (dirResults == null)
			{
				Application.DoEvents();
				Thread.Sleep(1000);
				Application.DoEvents();
				dirResults = DoFTPListing("*");

				Application.DoEvents();
				Thread.Sleep(2000);
				Application.DoEvents();
				if (dirResults == null)
				{
					bsNewSambaDR = true;
					SambaRetryCNT = 0;
					dirResults = DoFTPListing_New("*.*");                                               
				}
			}

          if (dirResults != null)
          {
             rbManager.WriteLog("lstEntries - " + dirResults.Count.ToString(), 0);
             // An empty listing skips the search, so the method returns null.
             if(dirResults.Count>0)
             {         
				if(Manager.sCommArg=="DR")
				{
					setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg90", "CATALOG: Find Latest Catalog"));
				}
				else
				{
					setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg90", "CATALOG: Find Latest Catalog"));
				}

				//Folder listing
				if(bsNewSambaDR==true)
				{
					// The two paths use different masks: the New path accepts any extension, while
					// the other requires the extension to equal the folder name, e.g. folder 'A1'
					// gives 'backup!mdb*.A1'.
					fileResults = DoFTPListing_New(rbManager.AppendFS(sFTPDirectory, strLatestFold) + "backup!mdb*.*");
				}
				else
				{
					fileResults = DoFTPListing(rbManager.AppendFS(sFTPDirectory, strLatestFold) + "backup!mdb*." + strLatestFold);
				}

				if(Manager.sCommArg=="DR")
				{
					setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg121","RECOVER") + ": " + getcultureText (rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + strLatestFold + "/");
				}
				else
				{
					setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + strLatestFold + "/");
				}

				if (fileResults != null)
				{
				foreach (ListEntry entry in fileResults)
				{
					// An empty stamp ranks as MinValue, the lowest possible time.
					if (entry.TimeStamp == "")
						dtFolderTime = DateTime.MinValue;
					else
					{
					//Read the file timestamp
						try
						{
							//for a date missing the year, append the current year
							if(entry.TimeStamp.IndexOf(":")>0)
							{
								// Only the first three space-separated parts are used, e.g. 'Mon',
								// 'DD', 'HH:MM' become 'Mon DD <current year> HH:MM'; a stamp with
								// a colon but a single part falls back to a fixed old time, so any
								// later dated entry beats it.
								svalues = entry.TimeStamp.Split(' ');
								if (svalues.Length >= 3)
								{
									sTime = svalues[0] + " " + svalues[1] + " " + DateTime.Now.Year.ToString() + " " + svalues[2];
								}
								// Two parts, such as "03-05-24 02:30PM", hold the date already.
								else if (svalues.Length == 2)
									sTime = entry.TimeStamp;
								else
									sTime = "Jan 01 1990 12:00";
							}
							else
								sTime = entry.TimeStamp;

							// Parsing follows the current culture; a stamp it cannot read is
							// caught below and ranks as MinValue.
							dtFolderTime = Convert.ToDateTime(sTime);
							// A stamp given this year that lies more than a day ahead is from last year,
							// e.g. "Dec 20 10:00" listed in January.
							if (sTime != entry.TimeStamp && dtFolderTime > DateTime.Now.AddDays(1)) dtFolderTime = dtFolderTime.AddYears(-1);
						}
						catch (Exception exc1)
						{
							dtFolderTime = DateTime.MinValue;
						}
					}
					// Because the test is >=, a later entry with an equal time replaces an earlier
					// one; e.g. if every stamp is empty, all rank as MinValue and the last entry
					// listed is chosen.
					if (dtFolderTime >= dtCurTime)
					{
						dtCurTime = dtFolderTime;
						sFolderName = strLatestFold; 
						strLatestMDB = entry.Name;
					}
					// Cancelling returns null even after a file was chosen, though strLatestMDB
					// may already hold that file's name.
					if (bCancelled) return null;
				}
					if (bCancelled) return null;
				}
			}
		}
        }
        catch (Exception exc)
        {
           // The error is only logged; the result is whatever was chosen before the exception.
           rbManager.WriteLog("Error in searching for latest folder, Error: " + exc.Message, 0);
        }
        
                    
        if (sFolderName == null) // No Valid Catalog Found on the Server
        {
            rbManager.WriteLog("No Catalog found on the Server", 0);
            setDisplayText("");
        }
        else // Valid Catalog Directory found
        {
			if(Manager.sCommArg=="DR")
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg121","RECOVER") + ": " + getcultureText (rbManager.langfile, "DR", "sMsg113", "Retrieving Catalog from Server ..."));
			}
			else
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg113", "Retrieving Catalog from Server ..."));
			}
        }
        
        return sFolderName;
      }

		/// <summary>
		/// Unpacks the archive at strSource into the folder of strDest and returns true only when
		/// the expected output file exists afterwards; on that success the source archive is
		/// deleted, and bBase is handed to the Xceed progress handlers as their callback state.
		/// </summary>
		private bool DecompressFileDR(string strSource, string strDest, string strKey, bool bTextFormat,bool bBase)
		{
			bool Res = false;

            ZipArchive oZipArchive;
            DiskFolder sDestFolder;
            FileSystemEvents zEvents = new FileSystemEvents();
			string strTempMDBNAme=null;
			string sSpecialChar=null;
			string sTempKey=null;
			string sTempUnZipFile=null;
			string sDecompressError=null;
			// strKeyTemp keeps the caller's key unchanged, while strKey is replaced below by the
			// converted or padded key.
			string strKeyTemp = strKey;
			char cSpecialChar = 'Û';

			object oCallBack;
			// Stays 0 unless the key is in text format and a method is picked in
			// frmMyServer.cmbMethod.
			int iMethod=0;
			

			// Only the folder of strDest is the extraction target; the full path matters only for
			// the existence check at the end.
			string strDestDir = Path.GetDirectoryName(strDest);
			rbManager.WriteLog("Calling DecompressFileDR()...", 0);

			if(Manager.bsDRLog==true)
			{
				rbManager.WriteLog("DecompressFileDR() => strSource : " + strSource.ToString(), 0);
				rbManager.WriteLog("DecompressFileDR() => strDest : " + strDest.ToString(), 0);
				// Keys are logged only as asterisks of the same length.
				rbManager.WriteLog("DecompressFileDR() => strKey : " + new string('*', strKey.Length), 0);
				rbManager.WriteLog("DecompressFileDR() => bTextFormat : " + bTextFormat.ToString(), 0);

			}
                        
            try
            {
			
			if(!bTextFormat)
			{
				strKey=rbManager.ConvertKeytoText(strKeyTemp);
			}
			else
			{
				// Combo index 1 maps to method 0 and every other index is used as is, e.g. index 2
				// gives method 2; the padded key depends on this method.
				int iIndex=frmMyServer.cmbMethod.SelectedIndex;
				if(iIndex==1)
					iMethod = 0;
				else
					iMethod = iIndex;
				strKey = rbManager.CheckandAddKeyLength(strKeyTemp, iMethod);
			}
			sSpecialChar = cSpecialChar.ToString();

			if(Manager.bsDRLog==true)
				rbManager.WriteLog("strSpecialChar - " + sSpecialChar, 0);
                
			  if (strKey.EndsWith(sSpecialChar) || rbManager.HasUnicodeChar(strKey) || !rbManager.HasUnicodeChar(strKey))
			  {
				try
				{
					rbManager.WriteLog("Key with unicode chars, Decompress with old method", 0);
					Res = false;
					// First attempt; DecompressFile returns the output file name, the archive
					// comment and an error text through the ref arguments.
					Res = rbManager.DecompressFile(strSource, strDestDir, strKey, ref strTempMDBNAme, ref sTempUnZipFile, ref sDecompressError);
					// The caller's key with every occurrence of the marker character removed; it
					// is written to the helper's ini below.
					string sOrigKey=strKeyTemp.Replace("Û","");

				if(Manager.bsDRLog==true)
				{
					rbManager.WriteLog("DecompressFileDR() => sKey : " + new string('*', strKeyTemp.Length), 0);
					rbManager.WriteLog("DecompressFileDR() => strSource : " + strSource, 0);
					rbManager.WriteLog("DecompressFileDR() => strDest : " + Path.GetDirectoryName(strDest), 0);
					rbManager.WriteLog("DecompressFileDR() => OrigKey : " + new string('*', sOrigKey.Length), 0);
					rbManager.WriteLog("DecompressFileDR() => Key Length : " + strKeyTemp.Length, 0);
				}
                     
				if(Res==false)
				{
					// The ini in the application base directory is the only link to the helper:
					// inputs are written into it and the helper's Status is read back from it.
					string strConfigFile=Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"rbDecrypt.ini");
						   							
					IniFile foIniFile=new IniFile(strConfigFile);
										
					//This can occur when imporint, and Decrypt.ini is already there and has Import Type
					if(File.Exists(strConfigFile))
					{
						// Deleting drops every value left from an earlier run before rType is
						// written again.
						File.Delete(strConfigFile);
						foIniFile.IniWriteValue("Restore","rType","DeCompress");
					}
					if(Manager.bsDRLog==true)
					{
						rbManager.WriteLog("DecompressFileDR() --> strConfigFile - " + strConfigFile, 0);
					}
					// Both branches write the same six values; only their log lines differ.
					if(File.Exists(strConfigFile))
					{
						//Write the decryptor input into Decrypt.ini, then call Decrypt.exe
						string strKeyTemp1=rbManager.CheckandAddKeyLength(strKeyTemp, iMethod);

						if(Manager.bsDRLog==true)
						{
							rbManager.WriteLog("DecompressFileDR() --> Decrypt.ini is exists.", 0);
						}
						foIniFile.IniWriteValue("Restore", "CompressedFileName", strSource.ToString());
						foIniFile.IniWriteValue("Restore", "OriginalLocation", Path.GetDirectoryName(strDest).ToString());
						foIniFile.IniWriteValue("Restore", "EncryptionTextUnSec", strKeyTemp1);
						foIniFile.IniWriteValue("Restore", "EncryptionTextOrigKey", sOrigKey);
						foIniFile.IniWriteValue("Restore", "KeyLength", strKeyTemp1.Length.ToString());
						foIniFile.IniWriteValue("Restore", "rType", "DeCompress");
					}
					else
					{
						string strKeyTemp1=rbManager.CheckandAddKeyLength(strKeyTemp, iMethod);

						foIniFile.IniWriteValue("Restore", "CompressedFileName", strSource.ToString());
						foIniFile.IniWriteValue("Restore", "OriginalLocation", Path.GetDirectoryName(strDest).ToString());
						foIniFile.IniWriteValue("Restore", "EncryptionTextUnSec", strKeyTemp1);
						foIniFile.IniWriteValue("Restore", "EncryptionTextOrigKey", sOrigKey);
						foIniFile.IniWriteValue("Restore", "KeyLength", strKeyTemp1.Length.ToString());
						foIniFile.IniWriteValue("Restore", "rType", "DeCompress");

						if(Manager.bsDRLog==true)
						{
							if(System.IO.File.Exists(strConfigFile))
								rbManager.WriteLog("DecompressFileDR(). --> Decrypt.ini is exists.", 0);
							else
								rbManager.WriteLog("DecompressFileDR(). --> Decrypt.ini is not exists.", 0);
						}

					}
					rbManager.WriteLog("DecompressFileDR() --> Process.Start()...", 0);
					try
					{
						// The helper is started by bare name first. When it is not found there
						// (error 2, in any language) it is started again by full path beside the
						// executable; a start failure is logged and the polling below still runs.
						Process.Start("rbDecrypt.exe", "REGIS");
					}
					catch(Exception ex2)
					{
						rbManager.WriteLog("DecompressFileDR() --> Error in starting rbDecrypt.exe - " + ex2.Message, 0);
						if((ex2 as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
						{
							string lstrPath = Path.GetDirectoryName(Application.ExecutablePath);
							lstrPath = rbManager.AppendBS(lstrPath) + "rbDecrypt.exe";

							try
							{
								Process.Start(lstrPath, "REGIS");
							}
							catch(Exception ex3)
							{
								rbManager.WriteLog("DecompressFileDR() --> Error in starting " + lstrPath + " - " + ex3.Message, 0);
							}
						}
					}
					rbManager.WriteLog("DecompressFileDR() --> Process.End()...", 0);
					// Without this pause the first read could find no Status yet, and an empty
					// Status ends the loop below as a failure.
					Thread.Sleep(1000);

					bool bHelperRunning = true;
					
					// Polls every half second until Status is anything but 'running' in any letter
					// case; a missing ini or missing Status reads as empty and ends the loop at
					// once. Only 'completed' or 'success' count as success, and there is no time
					// limit while the helper keeps writing 'running'.
					while(bHelperRunning)
					{					
						Application.DoEvents();
						Thread.Sleep(500);
						Application.DoEvents();
						//Read Sataus
						string sStatus = "";
						if(File.Exists(strConfigFile))
						{
							sStatus = foIniFile.IniReadValue("Restore","Status");
						}
						if(sStatus.ToLower()!="running")
							bHelperRunning=false;
						else
							bHelperRunning=true;

						if(sStatus.ToLower()== "completed" || sStatus.ToLower()== "success")
							sStatus="True";
						else if(sStatus.ToLower()== "error" || sStatus.ToLower()== "failed")
							sStatus="False";
						else
							sStatus="False";

						rbManager.WriteLog("DecompressFileDR() --> bResul : " + bHelperRunning.ToString(), 0);
						rbManager.WriteLog("DecompressFileDR() --> sStatus : " + sStatus, 0);

						if(!bHelperRunning)
						{
							if(sStatus == "True")
								Res = true;
							else
								Res = false;

							break;
						}
					}

					// Whatever the outcome, a remaining ini is removed; its presence also sets the
					// expected output name to 'backup.mdb' and clears the error text from the
					// first attempt.
					if(File.Exists(strConfigFile))
					{
						strTempMDBNAme = "backup.mdb";
						File.Delete(strConfigFile);
						sDecompressError = null;
					}
				} //IF Res==false condition
				if(Manager.bsDRLog==true)
				{
					rbManager.WriteLog("DecompressFileDR() => rtn. : " + Res.ToString(), 0);
				}
				try
				{
					// A further retry only for text keys under method 2 whose padded key is 8
					// characters long: the key is padded again for method 3 and DecompressFile
					// runs once more. An exception here leaves Res false and goes on to the Xceed
					// step.
					if(Res==false)
					{						
						if(iMethod==2)
						{
							if(bTextFormat)
							{
								if(strKey.Length==8)
								{
									sTempKey = rbManager.CheckandAddKeyLength(strKey, iMethod+1);

									Res = rbManager.DecompressFile(strSource, strDestDir, sTempKey, ref strTempMDBNAme, ref sTempUnZipFile, ref sDecompressError);
								}
							}
						}
					}
				}
				catch (Exception unKnown)
				{

				}

                if (Manager.bsDRLog == true)
                {
                    rbManager.WriteLog("DecompressFileDR()(1). rtn : " + Res.ToString(), 0);
                    rbManager.WriteLog("DecompressFileDR()(2). strSource : " + strSource.ToString(), 0);
                    rbManager.WriteLog("DecompressFileDR()(3). sDestPath : " + strDestDir.ToString(), 0);
                    if (strTempMDBNAme != null)
                    {
                        rbManager.WriteLog("DecompressFileDR()(4). sTempUnzipFile : " + strTempMDBNAme, 0);
                    }                    
                }

				if(Res==false)
				{
					//*******Decompress with Old method because of integrity error
					// Progress and item-error events from the Xceed copy go to this form's
					// handlers. bBase is passed through as the callback state.
					zEvents.ByteProgression += new ByteProgressionEventHandler(zEvents_ByteProgression);
					zEvents.ItemProgression += new ItemProgressionEventHandler(zEvents_ItemProgression);
					zEvents.ItemException += new ItemExceptionEventHandler(zEvents_ItemException);
					oCallBack = bBase;
                    
					try
					{
						// Each entry is copied into strDestDir with overwrite, and strDest ends as
						// the path of the last entry copied, so the existence check below tests
						// that file; an archive with no entries leaves strDest as the caller's
						// path.
						oZipArchive = new ZipArchive(new DiskFile(strSource));
						
						// Set the default decryption password.

						oZipArchive.DefaultDecryptionPassword = strKey;

						sDestFolder = new DiskFolder(strDestDir);
						// The archive comment is kept here; sUnZipFile takes each entry's comment
						// in the loop and is then set to this archive comment once the check below
						// runs.
						sTempUnZipFile=oZipArchive.Comment;

						AbstractFile[] files = oZipArchive.GetFiles(true, new object[] { });
						for (int index = 0; index < files.Length; index++)
						{
							ZippedFile file = (ZippedFile)files[index];
                                            
							file.CopyTo(zEvents, oCallBack, sDestFolder, true);
							sUnZipFile = file.Comment;
							strDest = Manager.AppendBS(strDestDir) + file.Name;
						}
					}
					catch (Exception exc)
					{
						if(Manager.bsDRLog==true)
						{
							rbManager.WriteLog("DecompressFileDR()(5) => Error in decompressing file, File: " + strSource + "Error: " + exc.Message, 0);
						}
						// Any extraction error returns false and leaves the source archive and
						// strDecompFile as they were.
						return false;
					}

					// Success deletes the source archive and publishes the extracted path in
					// strDecompFile.
					if(File.Exists(strDest))
					{
						if(File.Exists(strSource)) File.Delete(strSource);
						strDecompFile = strDest;
						sUnZipFile = sTempUnZipFile;

						if(Manager.bsDRLog==true)
						{
							rbManager.WriteLog("DecompressFileDR()(6). File Successfully Decompressed, " + strDest, 0);
							rbManager.WriteLog("DecompressFileDR()(7). strDecompFile : " + strDecompFile, 0);
						}


						return true;				
					}
					else
					{
						// Even on failure strDecompFile is set to the folder plus the name from
						// the earlier attempts; with a null name it is just the folder path.
						strDest = rbManager.AppendBS(strDestDir) + strTempMDBNAme;
						strDecompFile = strDest;
						sUnZipFile = sTempUnZipFile;

						if(Manager.bsDRLog==true)
						{
							rbManager.WriteLog("DecompressFileDR()(8) => Error in Decompressing file, " + strDest, 0);
						}
						return false;
					}
				}
				else
				{
                    // Earlier attempts succeeded: strDest becomes the folder plus their output
                    // name, e.g. 'backup.mdb' after the helper, and the check after this block
                    // decides the return value.
                    rbManager.WriteLog("DecompressFileDR()(8.1). sDestPath : " + strDestDir, 0);
                    rbManager.WriteLog("DecompressFileDR()(8.2). sTempUnzipFile : " + strTempMDBNAme, 0);

					strDest = rbManager.AppendBS(strDestDir) + strTempMDBNAme;
					strDecompFile = strDest;
					sUnZipFile = sTempUnZipFile;
                    rbManager.WriteLog("DecompressFileDR()(8.3). strDest : " + strDest, 0);
                    rbManager.WriteLog("DecompressFileDR()(8.4). strDecompFile : " + strDecompFile, 0);
                    rbManager.WriteLog("DecompressFileDR()(8.5). sUnZipFile : " + sUnZipFile, 0);

                    if(Manager.bsDRLog==true)
					{
						rbManager.WriteLog("DecompressFileDR()(9). File Successfully Decompressed, strDest : " + strDest, 0);
						rbManager.WriteLog("DecompressFileDR()(10). strDecompFile : " + strDecompFile, 0);
						if(sUnZipFile != null)
						{
							rbManager.WriteLog("DecompressFileDR()(11. sUnZipFile : " + sUnZipFile, 0);

						}
						if(strTempMDBNAme != null)
						{
							rbManager.WriteLog("DecompressFileDR()(12). sTempUnzipFile : " + strTempMDBNAme, 0);

						}
						if(sDecompressError != null)
						{
							rbManager.WriteLog("DecompressFileDR()(13). sDecompressError : " + sDecompressError, 0);

						}

					}
				}
				}
				catch (Exception exc)
				{
					if (Manager.bsDRLog == true)
					{
						rbManager.WriteLog("DecompressFileDR()(14) => Error in decompressing file, File: " + strSource + "Error: " + sDecompressError + ": " + exc.Message, 0);
					}
					return false;
				}
			}
			else
			{
				zEvents.ByteProgression += new ByteProgressionEventHandler(zEvents_ByteProgression);
				zEvents.ItemProgression += new ItemProgressionEventHandler(zEvents_ItemProgression);
				zEvents.ItemException += new ItemExceptionEventHandler(zEvents_ItemException);
				oCallBack = bBase;
                                
				try
				{
					oZipArchive = new ZipArchive(new DiskFile(strSource));

					// Set the default decryption password.
					oZipArchive.DefaultDecryptionPassword = strKey;

					sDestFolder = new DiskFolder(strDestDir);

					sTempUnZipFile=oZipArchive.Comment;

					AbstractFile[] files = oZipArchive.GetFiles(true, new object[] { });
					for (int index = 0; index < files.Length; index++)
					{
						ZippedFile file = (ZippedFile)files[index];
                                                
						file.CopyTo(zEvents, oCallBack, sDestFolder, true);
						sUnZipFile = file.Comment;

					}
				}
                catch (Exception exc)
                {
                    if (Manager.bsDRLog == true)
                    {
                        rbManager.WriteLog("DecompressFileDR()(15) => Error in decompressing file, File: " + strSource + "Error: " + exc.Message, 0);
                    }
                    return false;
                }
			}

			// Decides the result for paths that have not returned yet: a null output name leaves
			// only the folder path, for which File.Exists is false, so the method returns false.
			if(File.Exists(strDest))
			{
				if(File.Exists(strSource)) File.Delete(strSource);
                if (Manager.bsDRLog == true)
                {
                    rbManager.WriteLog("DecompressFileDR()(16) => File Successfully Decompressed, " + strDest, 0);
                }
                return true;
			}
			else
			{
                if (Manager.bsDRLog == true)
                {
                    rbManager.WriteLog("DecompressFileDR()(17) => Error in Decompressing file , " + strDest, 0);
                }
                return false;
			}
			}
            catch (Exception exc)
            {
                // Any other exception, including one from key conversion, is logged and gives
                // false.
                rbManager.WriteLog("DecompressFileDR()(18) => Error in DecompressFileDR() - " + exc.Message, 0);
                return false;
            }
        }
		/// <summary>
		/// Searches the entries of the server root for 'backup!mdf' files and returns the name of
		/// the entry holding the newest one, otherwise null; that file's name goes back through
		/// strLatestMDB.
		/// </summary>
		public string GetServerLatestFolderDR(ref string strLatestMDB)
      {
         Listing dirResults = null;
         Listing fileResults = null;
         DateTime dtCurTime = DateTime.MinValue;
         DateTime dtFolderTime = DateTime.MinValue;
		 string sFolderName = null;
		 string[] svalues;
		 string sTime=null;
         
        rbManager.WriteLog("Searching for latest catalog on Server(DR)...", 0);

        try
        {
			if(Manager.sCommArg=="DR")
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR","sMsg121","RECOVER") + ": " + getcultureText (rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
			}
			else
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
			}
			 
            // Here there is one fallback to DoFTPListing_New and no waiting retries.
            dirResults = DoFTPListing("*");

			if (dirResults == null)
			{
				bsNewSambaDR = true;
				SambaRetryCNT = 0;
				dirResults = DoFTPListing_New("*.*");                                               
			}

			if(Manager.sCommArg=="DR")
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg90", "CATALOG: Find Latest Catalog"));

			}
			else
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg90", "CATALOG: Find Latest Catalog"));
			}

			if(dirResults.Count>0)
			{
				// The newest stamp is tracked across all entries, so the result is the newest file
				// over every folder; ties go to the entry listed later.
				foreach (ListEntry dirObject in dirResults)
				{
					if(Manager.sCommArg=="DR")
					{
						setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg121","RECOVER") + ": " + getcultureText (rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + dirObject.Name.ToString() + "/");
					}
					else
					{
						setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + dirObject.Name.ToString() + "/");
					}


					//Folder listing
					if(bsNewSambaDR==true)
					{
						// On the New path only directory entries are searched, with any extension
						// accepted.
						if(dirObject.Type==EntryType.Directory)
						{
							fileResults = DoFTPListing_New(rbManager.AppendFS(sFTPDirectory, dirObject.Name) + "backup!mdf*.*");
							if (fileResults != null)
							{
								foreach (ListEntry fileEntry in fileResults)
								{
									if (fileEntry.TimeStamp == "")
										dtFolderTime = DateTime.MinValue;
									else
									{
										//Read the file timestamp
										try
										{
											//for a date missing the year, append the current year
											if(fileEntry.TimeStamp.IndexOf(":")>0)
											{
												svalues = fileEntry.TimeStamp.Split(' ');
												if (svalues.Length >= 3)
												{
													sTime = svalues[0] + " " + svalues[1] + " " + DateTime.Now.Year.ToString() + " " + svalues[2];
												}
												// Two parts, such as "03-05-24 02:30PM", hold the date already.
												else if (svalues.Length == 2)
													sTime = fileEntry.TimeStamp;
												else
													sTime = "Jan 01 1990 12:00";
											}
											else
												sTime = fileEntry.TimeStamp;

											dtFolderTime = Convert.ToDateTime(sTime);
											// A stamp given this year that lies more than a day ahead is from last year,
											// e.g. "Dec 20 10:00" listed in January.
											if (sTime != fileEntry.TimeStamp && dtFolderTime > DateTime.Now.AddDays(1)) dtFolderTime = dtFolderTime.AddYears(-1);
										}
										catch (Exception exc1)
										{
											dtFolderTime = DateTime.MinValue;
										}
									}
									if (dtFolderTime >= dtCurTime)
									{
										dtCurTime = dtFolderTime;
										sFolderName = dirObject.Name; 
										strLatestMDB = fileEntry.Name;
									}
									// Cancelling returns null at once, though strLatestMDB may
									// already have been set.
									if (bCancelled) return null;
								}
							}
						}
					}
					else
					{
						// On the other path only entries listed as files are searched, with a mask
						// whose extension equals the entry name, e.g. entry 'A1' gives
						// 'backup!mdf*.A1'.
						if(dirObject.Type==EntryType.File)
						{
							fileResults = DoFTPListing(rbManager.AppendFS(sFTPDirectory, dirObject.Name) + "backup!mdf*." + dirObject.Name);
							if (fileResults != null)
							{
								foreach (ListEntry fileEntry in fileResults)
								{
									if (fileEntry.TimeStamp == "")
										dtFolderTime = DateTime.MinValue;
									else
									{
										//Read the file timestamp
										try
										{
											//for a date missing the year, append the current year
											if(fileEntry.TimeStamp.IndexOf(":")>0)
											{
												svalues = fileEntry.TimeStamp.Split(' ');
												if (svalues.Length >= 3)
												{
													sTime = svalues[0] + " " + svalues[1] + " " + DateTime.Now.Year.ToString() + " " + svalues[2];
												}
												// Two parts, such as "03-05-24 02:30PM", hold the date already.
												else if (svalues.Length == 2)
													sTime = fileEntry.TimeStamp;
												else
													sTime = "Jan 01 1990 12:00";
											}
											else
												sTime = fileEntry.TimeStamp;

											dtFolderTime = Convert.ToDateTime(sTime);
											// A stamp given this year that lies more than a day ahead is from last year,
											// e.g. "Dec 20 10:00" listed in January.
											if (sTime != fileEntry.TimeStamp && dtFolderTime > DateTime.Now.AddDays(1)) dtFolderTime = dtFolderTime.AddYears(-1);
										}
										catch (Exception exc1)
										{
											dtFolderTime = DateTime.MinValue;
										}
									}
									if (dtFolderTime >= dtCurTime)
									{
										dtCurTime = dtFolderTime;
										sFolderName = dirObject.Name; 
										strLatestMDB = fileEntry.Name;
									}
									if (bCancelled) return null;
								}
							}
						}
					}
					// Cancellation is also checked after each entry, which covers entries whose
					// file listing failed.
					if (bCancelled) return null;
				}
			}
        }
        catch (Exception exc)
        {
           rbManager.WriteLog("Error in searching for latest folder, Error: " + exc.Message, 0);
        }
        
                    
        if (sFolderName == null) // No Valid Catalog Found on the Server
        {
            rbManager.WriteLog("No Catalog found on the Server", 0);
            setDisplayText("");
        }
        else // Valid Catalog Directory found
        {
			if(Manager.sCommArg=="DR")
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg121","RECOVER") + ": " + getcultureText (rbManager.langfile, "DR", "sMsg113", "Retrieving Catalog from Server ..."));
			}
			else
			{
				setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg113", "Retrieving Catalog from Server ..."));
			}

        }
        
        return sFolderName;
      }

		/// <summary>
		/// Works like the access search above but looks for 'backup!mdf' files inside
		/// strLatestFold, returning strLatestFold when one is chosen and null otherwise.
		/// </summary>
		public string GetServerLatestFolderDRNew(ref string strLatestMDB, string strLatestFold)
		{
			Listing dirResults = null;
			Listing fileResults = null;
			DateTime dtCurTime = DateTime.MinValue;
			DateTime dtFolderTime = DateTime.MinValue;
			string sFolderName = null;
			string[] svalues;
			string sTime=null;

			rbManager.WriteLog("Searching for latest catalog on Server(DR)...", 0);

			try
			{
				if(Manager.sCommArg=="DR")
				{
					setDisplayText(getcultureText (rbManager.langfile, "DR","sMsg121","RECOVER") + ": " + getcultureText (rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
				}
				else
				{
					setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg89", "Identifying Catalog to Restore ..."));
				}

				if(!string.IsNullOrEmpty(strLatestFold))
					dirResults = DoFTPListing(strLatestFold + "/*");
				else
					dirResults = DoFTPListing("*");					 
				if (dirResults == null)
				{
					bsNewSambaDR = true;
					SambaRetryCNT = 0;
					if(!string.IsNullOrEmpty(strLatestFold))
						dirResults = DoFTPListing_New(strLatestFold + "/*.*"); 
					else
						dirResults = DoFTPListing_New("*.*");                    
				}
				if (dirResults == null)
				{
					Application.DoEvents();
					Thread.Sleep(1000);
					Application.DoEvents();
					dirResults = DoFTPListing("*");

					Application.DoEvents();
					Thread.Sleep(2000);
					Application.DoEvents();
					if (dirResults == null)
					{
						bsNewSambaDR = true;
						SambaRetryCNT = 0;
						dirResults = DoFTPListing_New("*.*");                                               
					}
				}
				// The null and empty checks are combined, so a failed listing skips the search and
				// the method returns null.
				if (dirResults != null && dirResults.Count > 0)
				{
					if(Manager.sCommArg=="DR")
					{
						setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg121","RECOVER") + ": " + getcultureText (rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + strLatestFold + "/");
					}
					else
					{
						setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg91", "Checking Folder: /") + strLatestFold + "/");
					}

					//Folder listing
					if(bsNewSambaDR==true)
					{
						// The New path accepts any extension; the other path requires the
						// extension to equal the folder name.
						fileResults = DoFTPListing_New(rbManager.AppendFS(sFTPDirectory, strLatestFold) + "backup!mdf*.*");
					}
					else
					{
						fileResults = DoFTPListing(rbManager.AppendFS(sFTPDirectory, strLatestFold) + "backup!mdf*." + strLatestFold);
					}
					if (fileResults != null)
					{
						foreach (ListEntry fileEntry in fileResults)
						{
							if (fileEntry.TimeStamp == "")
							{
								dtFolderTime = DateTime.MinValue;
							}
							else
							{
								//Read the file timestamp
								try
								{
									//for a date missing the year, append the current year
									if(fileEntry.TimeStamp.IndexOf(":")>0)
									{
										svalues = fileEntry.TimeStamp.Split(' ');
										if (svalues.Length >= 3)
										{
											sTime = svalues[0] + " " + svalues[1] + " " + DateTime.Now.Year.ToString() + " " + svalues[2];
										}
										// Two parts, such as "03-05-24 02:30PM", hold the date already.
										else if (svalues.Length == 2)
											sTime = fileEntry.TimeStamp;
										else
											sTime = "Jan 01 1990 12:00";
									}
									else
										sTime = fileEntry.TimeStamp;

									dtFolderTime = Convert.ToDateTime(sTime);
									// A stamp given this year that lies more than a day ahead is from last year,
									// e.g. "Dec 20 10:00" listed in January.
									if (sTime != fileEntry.TimeStamp && dtFolderTime > DateTime.Now.AddDays(1)) dtFolderTime = dtFolderTime.AddYears(-1);
								}
								catch (Exception exc1)
								{
									dtFolderTime = DateTime.MinValue;
								}
							}
							// With >=, the last of several equal stamps wins, e.g. several empty
							// stamps leave the last file listed chosen.
							if (dtFolderTime >= dtCurTime)
							{
								dtCurTime = dtFolderTime;
								sFolderName = strLatestFold; 
								strLatestMDB = fileEntry.Name;
							}
							if (bCancelled) return null;
						}
					}
				}
				// This check runs even when no listing was searched, so a cancel set meanwhile
				// still gives null.
				if (bCancelled) return null;
			}
			catch (Exception exc)
			{
				// Only logged; a file chosen before the exception is still returned.
				rbManager.WriteLog("Error in searching for latest folder, Error: " + exc.Message, 0);
			}


			if (sFolderName == null) // No Valid Catalog Found on the Server
			{
				rbManager.WriteLog("No Catalog found on the Server", 0);
				setDisplayText("");
			}
			else // Valid Catalog Directory found
			{
				if(Manager.sCommArg=="DR")
				{
					setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg121","RECOVER") + ": " + getcultureText (rbManager.langfile, "DR", "sMsg113", "Retrieving Catalog from Server ..."));
				}
				else
				{
					setDisplayText(getcultureText (rbManager.langfile, "DR", "sMsg113", "Retrieving Catalog from Server ..."));
				}

			}
			return sFolderName;
		}
	}
}
