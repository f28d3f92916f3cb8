/*
 * Supplies the helpers a restore run leans on: path and file-name string handling, size
 * formatting, a plain key=value settings reader and a Disaster.log writer, plus the steps that
 * decrypt and decompress backup files and restore a SQL Server database. Most state sits in static
 * fields behind static properties, so every caller in the process shares one set of paths, flags
 * and log settings; DestPath, ChecktFileNameExists and RestoreDatabase are among the few instance
 * members. DecryptFile picks a route by method number and first pads or converts the key through
 * CheckandAddKeyLength and cCryptoSys. When that route fails, it hands the job to an external
 * helper through an INI file and polls that file for the outcome. RestoreDatabase opens an ADO
 * connection, works out a data-file folder from the server's default location or from registry
 * values, and passes the backup files to SQLBackupClass.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;

using Xceed.FileSystem;
using Xceed.Zip;
using SQLBackupAgent;

using Microsoft.Win32;
using RBSysLibNet82;

#pragma warning disable 0618 //  Type or member is obsolete

namespace garleRix
{
	/// <summary>
	/// Mixes instance and static members; the static fields below are shared by every instance and
	/// caller in the process, so setting a path or flag through one instance changes it for all.
	/// </summary>
	public class rbManager
	{
    private const string RBS_DB_ONHOST = "backup!mdb";
		/// <summary>
		/// Numeric levels meant for the int level argument of WriteLog and for LogLevel; the values
		/// run from 0 to 3.
		/// </summary>
		public enum Log_Level
		{ 
			Log_Standard = 0,
			Log_Detailed = 1,
			Log_Verbose = 2,
			Log_Trace = 3
		}


		/// <summary>
		/// Per-instance destination folder exposed through DestPath; it is null until set.
		/// </summary>
		private string _sDestpath=null;
		private string sUnZipFile=null;
		private ServerParam frmMyServer = new ServerParam();
		public rbManager()
		{
		}
		public static string strOverrideRoot = "";
                
		private static string strRefPath=null;
		private static string strPatchRefPath=null;                
		private static string strLog=null;
		/// <summary>
		/// Starts at Log_Standard (0) and is held as an int, so LogLevel accepts any integer, not
		/// only enum members.
		/// </summary>
		private static int intLogLevel=(int)Log_Level.Log_Standard;                
		private static bool bProcessCancelled=false;
		private static bool bCanClose=false;
		/// <summary>
		/// Folder that WriteLog combines with the log file name on every call.
		/// </summary>
		private static string _sLogpath=null;
		private static bool bResumeRestore=false;
		public static bool bBlockingDecryption = false;
		public static bool bSysStateRestoreCompleted=false;
		private static string sUserRootFolder=null;
		private static bool bLocalRestore=false;
		private static bool bDeleteZipFile=true;
		/// <summary>
		/// One shared cCryptoSys that DecryptFile uses for key conversion and decryption; the other
		/// helpers create their own instance on each call.
		/// </summary>
		static cCryptoSys oCryptoSys = new cCryptoSys();

		/// <summary>
		/// Held as text, starting at "FALSE", rather than as a bool.
		/// </summary>
		static string sDevLog="FALSE";
		public static int numberofclicks=0;

                 
		public static string gCulture = null;
		public static string langfile = null;
		public static bool bLoadCustom=false;

		/// <summary>
		/// Native entry points exported by stamin32.dll, called with the default marshaling for
		/// strings and integers.
		/// </summary>
		[DllImport("stamin32.dll",EntryPoint="DxXCrypted")]
		public static extern string DxXCrypted(string Txt,string Key,long Offset);

		[DllImport("stamin32.dll",EntryPoint="DxECode")]
		public static extern int DxECode();

		[DllImport("stamin32.dll",EntryPoint="DxSystemErrorText")]
		public static extern string DxSystemErrorText(int ErrorNum);
		
                /// <summary>
                /// Two overloads of the same kernel32 call: this one fills a StringBuilder, and the
                /// one below writes into a caller-made string. GetIniFileString binds to the one
                /// below because it passes a string buffer.
                /// </summary>
                [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
                private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filepath);
                [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
                public static extern int GetPrivateProfileString(
                  string lpAppName,
                  string lpKeyName,
                  string lpDefault,
                  string lpReturnString,
                  int nSize,
                  string lpFilename);

		/// <summary>
		/// Each call makes its own cCryptoSys and returns what DxxDecrypt gives for the input and
		/// key, so nothing carries over between calls.
		/// </summary>
		public static string DxStringEncrypt(string strInput,string strKey)
		{
			cCryptoSys csb = new cCryptoSys();
			return csb.DxxDecrypt(strInput,strKey);
		}
		
		/// <summary>
		/// Adds the platform directory separator only when it is missing: "C:\data" becomes
		/// "C:\data\", while "C:\data\" comes back unchanged.
		/// </summary>
		public static string AppendBS(string strA)
		{
			string strRet;
			if (strA.EndsWith(Path.DirectorySeparatorChar.ToString()))
				strRet=strA;
			else
				strRet=strA+Path.DirectorySeparatorChar;

			return strRet;
		}
                
                /// <summary>
                /// Turns every forward slash into a backslash, so "a/b/c.txt" gives "a\b\c.txt".
                /// </summary>
                public static string ReverseFS(string strA)
                {
                    return strA.Replace("/", @"\");
                }
                
                public static bool ResumeRestore
		{
			get
			{return bResumeRestore;}
			set
			{bResumeRestore=value;}
		}

		public static bool DeleteCompressedFiles
		{
			get
			{return bDeleteZipFile;}
			set
			{bDeleteZipFile=value;}
		}
                
		/// <summary>
		/// Static, so a cancel set anywhere is seen by every reader in the process.
		/// </summary>
		public static bool ProcessCancelled
		{
			get
			{return bProcessCancelled;}
			set
			{bProcessCancelled=value;}
		}

		public static bool CanClose
		{
			get
			{return bCanClose;}
			set
			{bCanClose=value;}
		}

		/// <summary>
		/// Joins with forward slashes and the result always ends in one: AppendFS("a", "/b") gives
		/// "a/b/" and AppendFS("a/", "") gives "a/". One leading slash on sSub is dropped, so "a/"
		/// plus "/b" gives "a/b/" rather than "a//b/".
		/// </summary>
		public static string AppendFS(string strA,string sSub)
		{
			string strRet;
			if (strA.EndsWith("/"))
				strRet=strA;
			else
				strRet=strA+"/";

			if (sSub!="")
			{
				if(sSub.StartsWith("/"))
					strRet +=sSub.Substring(1,sSub.Length-1);
				else
					strRet +=sSub;

				if(  !sSub.EndsWith("/"))
					strRet +="/";
			}

			return strRet;
		}
		/// <summary>
		/// Walks each backslash from index 1 onward, keeps the position just after the last one,
		/// and returns the rest. For example, "C:\dir\file.txt" gives "file.txt"; with no backslash
		/// found the input comes back whole, and an empty string returns empty.
		/// </summary>
		public static string FileNameOnly(string sIn)
		{
			int i=0;
			int intBase=1;
			int intLastSlash=0;
			string strRet="";
			intBase=1;

			if (sIn.Length>0)
			{
				// IndexOf returns -1 when no backslash is left, which ends the loop; intBase moves
				// past each hit so the next search starts after it.
				while (intBase > 0)
				{
					intBase=sIn.IndexOf(@"\",intBase);
					if (intBase > 0)
					{
						intBase++;
						intLastSlash=intBase;
					}
				}
			}
			if (intLastSlash>0)
				strRet = sIn.Substring(intLastSlash,sIn.Length-intLastSlash);
			else
				strRet=sIn;

			return strRet;
		}

		/// <summary>
		/// function to get only filename from the file name passed
		/// </summary>
		/// <param name="sIn"></param>
		/// <returns>file name only</returns>
		public static string FileNameOnlyFS(string sIn)
		{
			int i=0;
			int intBase=1;
			int intLastSlash=0;
			string strRet="";
			intBase=1;

			// Same scan as FileNameOnly, but on forward slashes: "/a/b/c.zip" gives "c.zip".
			if (sIn.Length>0)
			{
				while (intBase > 0)
				{
					intBase=sIn.IndexOf("/",intBase);
					if (intBase > 0)
					{
						intBase++;
						intLastSlash=intBase;
					}
				}
			}
			if (intLastSlash>0)
				strRet = sIn.Substring(intLastSlash,sIn.Length-intLastSlash);
			else
				strRet=sIn;

			return strRet;
		}

		/// <summary>
		/// Keeps everything up to and including the last backslash, so "C:\dir\file.txt" gives
		/// "C:\dir\". With no backslash the input is returned unchanged rather than as an empty
		/// path.
		/// </summary>
		public static string FilePath(string sIn)
		{
			int i=0;
			int intBase=1;
			int intLastSlash=0;
			string strRet="";
			intBase=1;

			while (intBase > 0)
			{
				intBase=sIn.IndexOf(@"\",intBase);
				if (intBase > 0)
				{
					intBase++;
					intLastSlash=intBase;
				}
			}
			if (intLastSlash>0)
				strRet = sIn.Substring(0,intLastSlash);
			else
				strRet=sIn;

			return strRet;
		}

		/// <summary>
		/// Cuts at the last dot to drop one extension, so "a.b.zip" gives "a.b". The loop stops at
		/// index 1, so a dot in the first position is not treated as an extension and ".cfg" comes
		/// back as is.
		/// </summary>
		public static string OnlyFileName(string sIn)
		{
			int i;
			string tempStr="";
			tempStr = sIn;
			string sFileName = tempStr;
			for (i = sFileName.Length - 1; i >= 1; --i)
			{
				if (sFileName.Substring(i, 1) == ".")
				{
					tempStr = sFileName.Substring(0,i);
					break;
				}
			}
			
			return tempStr;
		}

		/// <summary>
		/// Scans back for the last slash and returns the text between the first character and that
		/// slash, so "/a/b/c.txt" gives "a/b". With no slash after index 0 the result is empty.
		/// </summary>
		public static string GetFilePathFS(string strIn)
		{
			string tempStr="";
			string tempStr2="";
			tempStr = strIn;
			string strPath = tempStr;
			for (int i = strPath.Length - 1; i > 0; --i)
			{
				if (strPath.Substring(i, 1) == "/")
				{
					tempStr2 = strPath.Substring(1, i-1);
					break;
				}
			}
			
			return tempStr2;
		}

		public static string extFromNewFileName(string sIn)
		{ 
			int i;
			string tempStr="";
			if (sIn!="" && sIn!=null)
			{
				i = sIn.LastIndexOf('.');
				
				if ((i >= 0))
				{
					tempStr = sIn.Substring(i-3 ,3);
				}
			}

			return tempStr;
		} 

		/// <summary>
		/// Reads a timestamp from the twelve characters before the last dot, split into groups of
		/// 4, 2, 2, 2 and 2. The date text joins the second, third and first groups in that order,
		/// and the time text joins the last two. A value Convert.ToDateTime rejects gives the fixed
		/// default, as do an empty name, a null name and a name without a dot.
		/// </summary>
		public static DateTime timeStampfromFilename(string sIn)
		{
			int i;
			string tempStr="";
			string tempstrS="";
			DateTime tempdate=Convert.ToDateTime("1/1/2000 1:00:00 PM");
			if (sIn!="" && sIn!=null)
			{
				i = sIn.LastIndexOf('.');
				// Fewer than twelve characters before the dot make Substring throw here, and this
				// line is outside the try.
				if ((i >= 0))
				{
					tempStr=sIn.Substring(i-8,2)+sIn.Substring(i-6,2)+sIn.Substring(i-12,4);
					tempstrS = sIn.Substring(i-4 ,2)+sIn.Substring(i-2,2);
					try
					{
						tempdate=Convert.ToDateTime(tempStr+" "+tempstrS);
					}
					catch(Exception)
					{
						tempdate=Convert.ToDateTime("1/1/2000 1:00:00 PM");
					}
				}
			}
			return tempdate;
		}
		/// <summary>
		/// Get size in appropriate units
		/// </summary>
		/// <param name="dblSize">File size in bytes</param>
		/// <returns>Size in appropriate units</returns>
		public static string FileSize(double dblSize)
		{
			const double ONE_KB= 1024;

			int tempInt=0;
			double tempdblSize=dblSize;
			double tempDBL=dblSize;
			double oneByteDBL=dblSize;
			long tempLong=0;
			string tempStr=dblSize.ToString() + "Bytes";

			try
			{
				// Divides by 1024 until the rounded quotient reaches zero, counting the steps in
				// tempInt and stopping at four; the step count picks the unit. For example, 1536
				// bytes gives 1.5, which rounds to 2, so one step is counted; then 1.5/1024 rounds
				// to 0, so the result is "1.50 KB". Convert.ToInt64 rounds to nearest rather than
				// truncating, so half a unit or more already counts as a step.
				oneByteDBL=dblSize / ONE_KB;
				tempLong = Convert.ToInt64(oneByteDBL);
				while(tempLong  >  0)
				{
					tempdblSize=oneByteDBL;
					tempInt++;
					if (tempInt == 4)
					{
						break;
					}
					oneByteDBL=tempdblSize/ONE_KB;
					tempLong = Convert.ToInt64(oneByteDBL);
				}

				// Zero steps keeps the raw byte count; four steps is the cap, so any larger size
				// is still shown in TB.
				if (tempInt == 0)
					tempStr=dblSize.ToString("N2") + " Bytes";
				else if (tempInt == 1)
					tempStr=tempdblSize.ToString("N2") + " KB";
				else if (tempInt == 2)
					tempStr=tempdblSize.ToString("N2") + " MB";
				else if (tempInt == 3)
					tempStr=tempdblSize.ToString("N2") + " GB";
				else if (tempInt == 4)
					tempStr=tempdblSize.ToString("N2") + " TB";
				else 
					tempStr=oneByteDBL.ToString("N2") + " Bytes";

			}
			catch(Exception ex)
			{
				// On failure the unformatted fallback built at the top, such as "512Bytes" with no
				// space, is returned.
				WriteLog("Error in converting bytes to appropriate unit, Error: " + ex.Message, 1);
			}

			return tempStr;
		}

		/// <summary>
		/// WriteLog replaces this on every call with the Disaster.log path under LogFolderPath, so
		/// a value set here is overwritten by the next log write.
		/// </summary>
		public static string LogFile
		{
			get
			{return strLog;}
			set
			{strLog=value;}
		}
		public static int LogLevel
		{
			get{return intLogLevel;}
			set	{intLogLevel=value;}
		}
                
		public static string DevLog
		{
			get
			{return sDevLog;}
			set
			{sDevLog=value;}
		}
                
		/// <summary>
		/// Reads one INI value through the string-buffer kernel32 overload: the native call writes
		/// into the 1024-character buffer, and the value is whatever comes before the first null
		/// character. Any exception gives an empty string rather than defaultValue.
		/// </summary>
		private string GetIniFileString(string iniFile, string category, string key, string defaultValue)
                {
                        try
                        {
                            string buffer = new string(' ', 1024);
                            GetPrivateProfileString(category, key, defaultValue, buffer, 1024, iniFile);
                            return buffer.Split('\0')[0];
                        }
                        catch (Exception)
                        {
                            return "";
                        }
                }
		

		//Server path...
		public static string RefPath
		{
			get
			{return strRefPath;}
			set
			{strRefPath=value;}
		}

		public static string PatchRefPath
		{
			get
			{return strPatchRefPath;}
			set
			{strPatchRefPath=value;}
		}
		public static string UserRootFolder
		{
			get
			{return sUserRootFolder;}
			set
			{sUserRootFolder=value;}
		}
		public static bool LocalRestore
		{
			get
			{return bLocalRestore;}
			set
			{bLocalRestore=value;}
		}
		
		public string DestPath
		{
			get
			{return _sDestpath;}
			set
			{_sDestpath = value;}
		}
		public static string LogFolderPath
		{
			get
			{return _sLogpath;}
			set
			{_sLogpath = value;}
		}

		/// <summary>
		/// Logs at level 0.
		/// </summary>
		public static void WriteLog(string strMessage)
		{
			WriteLog(strMessage, 0);
		}

		/// <summary>
		/// Each call appends one line to Disaster.log in LogFolderPath and opens and closes the
		/// file, so no handle stays open between calls. Every exception is swallowed, so a missing
		/// folder or a locked file loses the message without stopping the caller.
		/// </summary>
		public static void WriteLog(string strMessage,int iLevel)
                {
                    try
                    {
                        strLog = Manager.AppendBS(LogFolderPath) + "Disaster.log";
                        if (strLog != null)
                        {
                            // Each line starts with the current local time and some fixed text
                            // before the message.
                            strMessage = DateTime.Now.ToString() + " 12.00.008: " + strMessage;

                            StreamWriter objWriter = new StreamWriter(strLog,true);
                            objWriter.WriteLine(strMessage);
                            objWriter.Close();
                        }

                    }
                    catch (Exception)
                    {
                    }
                    
                }

		/// <summary>
		/// Returns a file name, without its directory, that does not yet exist in fName's folder;
		/// it gets there by adding or raising a numeric suffix after an underscore. For example, if
		/// "C:\out\report.txt" exists, "report" becomes "report_1"; if that exists too, the tail 1
		/// is read and the name becomes "report_2". A name whose last underscore part is not
		/// numeric, such as "my_file", gets "_1" appended.
		/// </summary>
		public string ChecktFileNameExists(string fName)
		{
			string filename = System.IO.Path.GetFileNameWithoutExtension(fName);
	
			string file_extension = System.IO.Path.GetExtension(fName);

			// Removing the name and extension from the full path leaves the folder part with its
			// trailing separator, which is put back in front of the name on every existence check.
			string filenameOnly = fName.Replace(filename + file_extension, "");

			string numstr="";
			int num = 0;
			// If fName does not exist, the loop never runs and the original name with its
			// extension comes back.
			while(System.IO.File.Exists(filenameOnly + filename + file_extension))
                        {

                            if (filename.Contains("_"))
                            {
                                char[] chr = { '_' };
                                string[] arrNum = filename.Split(chr);
                                if (arrNum.Length > 0)
                                {
                                    if (chkForNumericValue(arrNum[arrNum.Length - 1]))
                                    {
                                        numstr = arrNum[arrNum.Length - 1];
                                        num = Convert.ToInt32(numstr) + 1;
                                        filename = filename.Substring(0, filename.LastIndexOf("_") + 1) + num.ToString();
                                        continue;
                                    }
                                }
                                num++;
                                filename = filename + "_" + num.ToString();
                                continue;
                            }
                            else
                            {
                                num++;
                                filename = filename + "_" + num.ToString();
                                continue;
                            }
                        }
                        filename += file_extension;
			return filename;
		}

		/// <summary>
		/// Returns true when Convert.ToInt32 accepts the text; empty, non-digit or out-of-range
		/// text throws and gives false.
		/// </summary>
		private bool chkForNumericValue(string num_Str)
		{
			try
			{
				System.Convert.ToInt32(num_Str);
			}
			catch
			{
				return false;
			}
			return true;
		}



		/// <summary>
		/// Converts a hex key to text through HexToString; on any exception it logs and returns
		/// null, so callers must expect null.
		/// </summary>
		public static string ConvertKeytoText(string strKey)
		{
			cCryptoSys objc=new cCryptoSys();
			string tempStr=null;
			try
			{
                
				tempStr=objc.HexToString(ref strKey);
                
			}
                
			catch(Exception exp)
			{
				WriteLog("Error in ConvertKeytoText() : " + exp.Message,0);
			}

			return tempStr;
		}


		/// <summary>
		/// A missing key gives intDefaultValue, but a value that is present and not an integer
		/// makes Convert.ToInt32 throw to the caller.
		/// </summary>
		public static int ReadInt(string sSection,string sKey, string sFile,int intDefaultValue)
		{
			int intRes=0;
			string sRes;
			sRes=ReadString(sSection,sKey,sFile);
			if(sRes!=null)
				intRes=Convert.ToInt32(sRes);
			else
				intRes=intDefaultValue;

			return intRes;
		}
		/// <summary>
		/// Works like ReadInt for booleans: Convert.ToBoolean takes "true" or "false" in any case
		/// and throws on other text.
		/// </summary>
		public static bool ReadBool(string sSection,string sKey, string sFile,bool bDefaultValue)
		{
			bool bRes=bDefaultValue;
			string sRes;
			sRes=ReadString(sSection,sKey,sFile);
			if(sRes!=null)
				bRes=Convert.ToBoolean(sRes);
			else
				bRes=bDefaultValue;

			return bRes;
		}

		/// <summary>
		/// Scans the file line by line for the first line that starts with the key followed by '=',
		/// and returns the rest of that line: key "Port" and line "Port=8080" give "8080". Matching
		/// is case-sensitive and by key alone anywhere in the file, not within a particular
		/// section. No match or a read error returns null.
		/// </summary>
		public static string ReadString(string sSection,string sKey, string sFile)
		{
			int res=0;
			string tempStr=null;
			string tempStr1=null;
			
			try
			{
				StreamReader srRead=new StreamReader(sFile);
				while (srRead.EndOfStream!=true)
				{
					
					tempStr1=srRead.ReadLine();
					if (tempStr1.StartsWith(sKey+"="))
					{
						res=sKey.Length+1;
						tempStr=tempStr1.Substring(res,tempStr1.Length-res);
						break;
					}
				}
				srRead.Close();
			}
			catch(Exception ex)
			{
				WriteLog("Error in ReadString() : " + ex.Message,0);
				tempStr=null;
			}

			return tempStr;
		}

		/// <summary>
		/// Returns true as soon as any character has a code above 127, meaning anything outside
		/// ASCII; null input is logged and treated as false.
		/// </summary>
		public static bool HasUnicodeChar(string strKey)
		{
			bool retValue=false;
			char[] ch;
			char ch1;
			int i;
			
			try
			{
				ch=strKey.ToCharArray();
				for (int j=0;j<ch.Length;j++)
				{
					ch1=ch[j];
					i=(int)ch1;
					if (i>127)
						return true;
				}
			}
			catch(Exception exp)
			{
				WriteLog("Error in HasUnicodeChar() : " + exp.Message,0);
			}
			return retValue;
		}

		/// <summary>
		/// Hands the work to cs.Unzip and returns its result; the ref arguments carry the temporary
		/// file, base path and error text back to the caller. An exception leaves the result false
		/// and logs whatever error text is in sDecompressError.
		/// </summary>
		public static bool DecompressFile(string strSource, string strDest,string sKey,ref string sTempUnzipFile,ref string sFullBasePath,ref string sDecompressError)
		{
			bool bRet=false;
			cCryptoSys cs=new cCryptoSys();
            
			try
			{
				bRet = cs.Unzip(strSource, strDest, sKey, ref sTempUnzipFile, ref sFullBasePath, ref sDecompressError);
			}
                      
			catch(Exception exp)
			{
				WriteLog("Error in Decomrpessing File: " + strSource + " , Error: " + sDecompressError+" : "+exp.Message, 0);
			}
			if (Manager.bsDRLog)
			{
				WriteLog("DecompressFile() => bRet : "+bRet.ToString(),0);
			}
			return bRet;
		}

		/// <summary>
		/// Writes the decrypted form of EncryptFN to DestFN, with iEncryptMethod choosing the
		/// route. Method 0 uses the four-argument cCryptoSys.DecryptFile; method 1 copies the file
		/// unchanged; any higher value uses the cipher-index overload with index iEncryptMethod - 2
		/// and retries once with an alternate key. When that route fails, the work goes to
		/// rbDecrypt.exe through rbDecrypt.ini. The return value is settled at the end by checking
		/// DestFN, not by bRes alone.
		/// </summary>
		public static bool DecryptFile(string EncryptFN, string DestFN, string sKey, int iEncryptMethod, bool bTextKey, bool bRecursive, string strOrgKey)
		{
			FileInfo oFileInfo;
			string keyError = null;
			bool bFailed = false;
			short iCipherMethod;
			string sKey2 = null;
			bool paramTrue = true;
			bool bRes = false;
			string strOrgtemp="";

			// strOrgtemp starts as a copy of sKey and becomes the alternate key tried after the
			// first attempt fails.
			strOrgtemp = sKey;
			try
			{
				if(Manager.bsDRLog)
				{
					WriteLog("calling DecryptFile()...", 0);
					WriteLog("EncryptFN - "+EncryptFN, 0);
					WriteLog("DestFN - "+DestFN, 0);
					// Key values are masked in the log.
					WriteLog("sKey - ********", 0);
					WriteLog("iEncryptMethod - "+iEncryptMethod.ToString(), 0);
					WriteLog("bTextKey - "+bTextKey.ToString(), 0);
					WriteLog("bRecursive - "+bRecursive.ToString(), 0);
					WriteLog("strOrgKey - ********", 0);
				}
				
				oFileInfo = new FileInfo(EncryptFN);
				// A zero-length file is copied straight to DestFN without decryption; a failed
				// copy is only logged, and the final check below decides the result.
				if (oFileInfo.Length == 0)
				{
					//no need to decrypt zero size file.
					try
					{
						oFileInfo.CopyTo(DestFN);
					}
					catch(Exception exp)
					{
					}

					if (!System.IO.File.Exists(DestFN))
						WriteLog("*** Unable to copy zero-size file, FILE: "+EncryptFN, 0);
				}
				else
				{
					switch(iEncryptMethod)
					{
						case 0:
							try
							{
								if (bTextKey)
								{
									// Text keys are padded to the length the method needs;
									// otherwise the key is run through HexToString before use.
									sKey2 = CheckandAddKeyLength(sKey, iEncryptMethod);
									strOrgtemp = CheckandAddKeyLength(strOrgtemp,iEncryptMethod);
								}
								else
								{
									sKey2 = oCryptoSys.HexToString(ref sKey);
									strOrgtemp=oCryptoSys.HexToString(ref strOrgtemp);
								}
								int lngRet = oCryptoSys.DecryptFile(EncryptFN, DestFN, sKey2, ref keyError);

								// This overload reports success as 0; any other return value is a
								// failure.
								if (lngRet == 0)
								{
									bRes = true;
								}
								else
								{
									bRes = false;
								}
							}
							catch(Exception e)
							{
								bRes=false;
								WriteLog("Error in Decrypting file, File:"+EncryptFN+ " Error="+e.Message,0);
							}
							break;
						case 1:
							try
							{
								oFileInfo.CopyTo(DestFN);
								bRes=true;
							}
							catch(Exception e)
							{
								WriteLog("Error in decrypting file, File:"+EncryptFN+ " Error="+e.Message,0);
							}
							break;
						default:
							// Methods 2 and up map to cipher index iEncryptMethod - 2, so method 5
							// gives index 3.
							iCipherMethod = Convert.ToInt16(iEncryptMethod - 2);
							if (bTextKey)
							{
								// A text key is padded by CheckandAddKeyLength and then
								// hex-encoded; a non-text key is passed on unchanged.
								string strPaddedKey = CheckandAddKeyLength(sKey, iEncryptMethod);
								sKey2 = oCryptoSys.StringToHex(ref strPaddedKey);
								WriteLog("strConvKey - ********",0);
								strOrgtemp = CheckandAddKeyLength(strOrgtemp, iEncryptMethod);
								WriteLog("strNewOrgKey - ********",0);
								string strTemp="";
								// strTemp keeps what is left of the padded key once strOrgKey is
								// removed. The alternate key is then the hex form of sKey followed
								// by "DB" once per leftover character. For example, sKey "abc"
								// padded to 8 with strOrgKey "abc" leaves five characters, so "DB"
								// is appended five times.
								strTemp = strOrgtemp.Replace(strOrgKey, "");
								strOrgtemp = oCryptoSys.StringToHex(ref sKey);
								for(int i = 0; i < strTemp.Length; i++ )
								{
									strOrgtemp = strOrgtemp +  "DB";
								}
								WriteLog("strNewOrgKey - ********",0);

							}
							else
							{	sKey2 = sKey;
							}
                        
							try
							{
								if(Manager.bsDRLog)
								{
									WriteLog("iEncryptMethod - "+iCipherMethod.ToString(), 0);
									WriteLog("EncryptFN - "+EncryptFN, 0);
									WriteLog("DestFN - "+DestFN.ToString(), 0);
									WriteLog("strOrgKey - ********", 0);
									WriteLog("strTempKey - ********", 0);
									WriteLog("strNewOrgKey - ********", 0);
								}
								// This overload returns true on failure, hence the inverted test;
								// on failure the same call is repeated with the alternate key.
								bFailed = oCryptoSys.DecryptFile(ref iCipherMethod, ref EncryptFN, ref DestFN, ref paramTrue, ref sKey2, ref paramTrue);
								if (!bFailed)
								{
									bRes = true;
								}
								else
								{
									bFailed =  oCryptoSys.DecryptFile(ref iCipherMethod, ref EncryptFN, ref DestFN, ref paramTrue, ref strOrgtemp, ref paramTrue);
									if (!bFailed)
									{
										bRes = true;
									}
									else
									{
										bRes=false;
									}
								}
							}
							catch(Exception e)
							{
								bRes=false;
								WriteLog("Error in Decrypting file, File:"+EncryptFN+ " Error= "+e.Message,0);
							}
							break;
					}

					if (Manager.bsDRLog)
					{
						WriteLog("DecryptFile() --> bRes - "+ bRes.ToString(), 0);
					}

					// Fallback route: the parameters and keys go into rbDecrypt.ini in the
					// application base folder, the helper is started, and its Status entry is
					// polled.
					if (!bRes)
					{
						string strConfigFile=null;
						strConfigFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rbDecrypt.ini");
						IniFile myIniFile = new IniFile(strConfigFile);
						// A leftover ini is removed first, so a Status value from an earlier run
						// is not read back.
						if (System.IO.File.Exists(strConfigFile))
						{
							System.IO.File.Delete(strConfigFile);
							myIniFile.IniWriteValue("Restore","rType", "Decrypt");
						}
						if (Manager.bsDRLog)
						{
							WriteLog("DecryptFile() --> strConfigFile - "+ strConfigFile, 0);
						}
						if (System.IO.File.Exists(strConfigFile))
						{
							if (Manager.bsDRLog)
							{
								WriteLog("DecryptFile() --> Decrypt.ini is exists.", 0);
							}
							
							myIniFile.IniWriteValue("Restore","EncryptFileName", EncryptFN);
							myIniFile.IniWriteValue("Restore","CompressedFileName", DestFN.ToString());
							myIniFile.IniWriteValue("Restore","EncryptionMethod", iEncryptMethod.ToString());
							// The ini holds the converted key, the key as given and strOrgKey as
							// plain text until it is deleted after the wait.
							myIniFile.IniWriteValue("Restore","EncryptionTextSec", sKey2.ToString());
							myIniFile.IniWriteValue("Restore","EncryptionTextUnSec", sKey.ToString());
							myIniFile.IniWriteValue("Restore","EncryptionTextOrgKey", strOrgKey.ToString());
							myIniFile.IniWriteValue("Restore","rType", "Decrypt");
						}
						else
						{
							myIniFile.IniWriteValue("Restore","EncryptFileName", EncryptFN);
							myIniFile.IniWriteValue("Restore","CompressedFileName", DestFN.ToString());
							myIniFile.IniWriteValue("Restore","EncryptionMethod", iEncryptMethod.ToString());
							myIniFile.IniWriteValue("Restore","EncryptionTextSec", sKey2.ToString());
							myIniFile.IniWriteValue("Restore","EncryptionTextUnSec", sKey.ToString());
							myIniFile.IniWriteValue("Restore","EncryptionTextOrgKey", strOrgKey.ToString());
							myIniFile.IniWriteValue("Restore","rType", "Decrypt");

							if (System.IO.File.Exists(strConfigFile))
							{
								if (Manager.bsDRLog)
								{
									WriteLog("DecryptFile() --> Decrypt.ini is exists..", 0);
								}
							}
							else 
							{
								if (Manager.bsDRLog)
								{
									WriteLog("DecryptFile() --> Decrypt.ini is not exists..", 0);
								}
							}
						}

						WriteLog("DecryptFile() --> Process.Start()...", 0);
						try
						{
							// Started by bare name with a fixed argument.
							System.Diagnostics.Process.Start("rbDecrypt.exe", "REGIS");
						}
						catch(Exception e)
						{
							WriteLog("DecryptFile() --> Process.Start() failed: " + e.Message, 0);
							// Not found by bare name (error 2, in any language): started again
							// beside the executable; a failure there is logged and the wait below
							// still runs.
							if ((e as System.ComponentModel.Win32Exception)?.NativeErrorCode == 2)
							{
								string Appath="";
								Appath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
								Appath = AppendBS(Appath) + "rbDecrypt.exe";
								try
								{
									System.Diagnostics.Process.Start(Appath, "REGIS");
								}
								catch(Exception eRetry)
								{
									WriteLog("DecryptFile() --> Process.Start() failed: " + eRetry.Message, 0);
								}
							}
						}
						WriteLog("DecryptFile() --> Process.End()...", 0);
						// Polls once a second, with no upper bound, while Status reads "running";
						// any other value ends the wait. An ini that is absent at poll time reads
						// as empty, which also ends the wait. Only "completed" or "success", in
						// any case, count as success.
						Thread.Sleep(1000);
						bool bWaiting=true;
						while(bWaiting)
						{
							Thread.Sleep(1000);
							string strRestoreStatus="";
							if (System.IO.File.Exists(strConfigFile))
							{
								strRestoreStatus = myIniFile.IniReadValue("Restore", "Status");
							}
							if ((strRestoreStatus.ToLower() != "running") )
								bWaiting=false;
							else
								bWaiting=true;

							if ((strRestoreStatus.ToLower() == "completed") || ((strRestoreStatus.ToLower()=="success")))
								strRestoreStatus="True";
							else if ((strRestoreStatus.ToLower() == "error") || ((strRestoreStatus.ToLower()=="failed")))
								strRestoreStatus="False";
							else
								strRestoreStatus="False";

							if(!bWaiting)
							{
								if (strRestoreStatus == "True")
									bRes=true;
								else
									bRes=false;
								break;
							}
						}
						// The helper has read the keys; they do not stay on disk.
						if (System.IO.File.Exists(strConfigFile))
							System.IO.File.Delete(strConfigFile);
					}
				}
			}
			catch(Exception exp)
			{
				WriteLog("Error in Decrypting file, Error:"+exp.Message,0);
				// The keys written for the helper do not stay on disk (no error when there is none).
				System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rbDecrypt.ini"));
				return false;
			}
		
			// When bRecursive is set, DestFN must open as a zip archive, and that alone decides
			// the result, overriding bRes; otherwise the result is whether DestFN exists.
			if (bRecursive)
			{
				if (System.IO.File.Exists(DestFN))
				{
					try
					{
						ZipArchive zaCheck=new ZipArchive(new DiskFile(DestFN));
						bRes=true;
					}
					catch(Exception exp)
					{
						bRes=false;
					}
				}
				else
					bRes=false;
            
				return bRes;
			}
			else
			{
				if(!System.IO.File.Exists(DestFN))
				{
					WriteLog("Error in Decrypting file, Decrypted File doesn't Exist",0);
					return false;
				}
				
				else
					return true;
			}
		}

		/// <summary>
		/// Pads the key with a fixed character up to the length the method needs: 8 for methods 0
		/// and 2, 24 for 3 and 6, 16 for 5, and 32 for 7. Other methods, and keys already at or
		/// above the length, come back unchanged, so longer keys are never cut. For example, "abc"
		/// with method 2 gets five padding characters and reaches length 8.
		/// </summary>
		public static string CheckandAddKeyLength(string strKey,int intType)
		{
			int j=0;
			string strReturn=strKey;
			try
			{

				switch (intType)
				{
					case 0: j=8; //xor - 8 
						break;
					case 2:j=8;//des - 8
						break;
					case 3:j=24;//3des - 24
						break;
					case 5:j=16;//aes - 16
						break;
					case 6:j=24;//aes - 24
						break;
					case 7:j=32;//aes - 32
						break;
				}

				if (j>0)
				{
					while (strReturn.Length<j)
					{
                    
						strReturn = strReturn+ 'Û';
					}
				}
			}
			catch(Exception ex)
			{
				WriteLog("Error in CheckandAddKeyLength()..."+ex.Message,0);
			}
			return strReturn;
		}
		/// <summary>
		/// Restores sDBDatabase on sDBServer from a base backup plus an optional patch backup. It
		/// opens an ADO connection, asks SQLBackupClass for the default data location of the file,
		/// falls back to registry paths when that location's drive is missing, and calls
		/// RestoreBackupSet. It returns true only when RestoreBackupSet succeeds; each failure is
		/// logged and returns false.
		/// </summary>
		public bool RestoreDatabase(string sBaseDBPath,string sPatchDBPath,string sDBServer,string sDBDatabase,string sDBUser,string sDBPass,string sSQLdataFile)
		{
			ADODB.Connection DBConn=new ADODB.ConnectionClass();
			SQLBackupClass clsSqlRestore = new SQLBackupClass();
			bool bRes=false;
			string strConnStr=null;
			string strDBName=sDBDatabase;
			string strDataFilePath="";
			string strSQLOrgPath="";
			Array strFilePath;

			object oVal;
			bool bRedirectPath=false;
			ArrayList alBackupFiles=new ArrayList();
			// An empty sPatchDBPath means a base-only restore. When a patch is given, it is the
			// file whose default location is queried and the file deleted after success.
			if (sPatchDBPath =="")
			{
				alBackupFiles.Add(sBaseDBPath);
			}
			else
			{
				alBackupFiles.Add(sBaseDBPath);
				alBackupFiles.Add(sPatchDBPath);
			}

			string strFile = null;
			if (sPatchDBPath == "")
			{
				strFile = alBackupFiles[0].ToString();
			}
			else
			{
				strFile = sPatchDBPath;
			}

			int TimeOutVal;
			try
			{
				if ((int)ADODB.ObjectStateEnum.adStateOpen==DBConn.State)
					DBConn.Close();
				else 
					DBConn.Provider="SQLOLEDB.1";

				// Windows authentication is used only when both user and password are null or
				// empty; otherwise a SQL login goes into the connection string.
				if ((sDBUser==null || sDBUser=="") && (sDBPass==null || sDBPass==""))
				{
					DBConn.ConnectionString="Server="+sDBServer+";Trusted_Connection=yes;";
					strConnStr="Server="+sDBServer+";Trusted_Connection=yes;";
				}
				else
				{
					DBConn.ConnectionString="Server="+sDBServer+"; Uid ="+sDBUser+"; Pwd ="+ sDBPass+";";
					strConnStr="Server="+sDBServer+"; Uid ="+sDBUser+"; Pwd ="+ sDBPass+";";
				}

				DBConn.CursorLocation=ADODB.CursorLocationEnum.adUseClient;
                    
				RegistryKey subKey;
				RegistryKey rgKey = Registry.LocalMachine;
				subKey = rgKey.OpenSubKey(@"Software\Quantum Tech, Inc.\Remote Backup\Plugins\SQL Server");
				// A missing Timeout value or key gives 0, which ADO treats as no command time
				// limit.
				try
				{
					oVal = subKey.GetValue("Timeout");
					TimeOutVal=Convert.ToInt32(oVal);
				}
				catch(Exception ex)
				{
					TimeOutVal=0;
				}
				DBConn.CommandTimeout=TimeOutVal;
				DBConn.Open(strConnStr,sDBUser,sDBPass,0);
				if ((int)ADODB.ObjectStateEnum.adStateOpen == DBConn.State)
				{
					clsSqlRestore.ADO_SQLConnection=DBConn;
					strSQLOrgPath = clsSqlRestore.GetDbDefaultLocation(@strFile);
					if(Manager.bsDRLog)
					{
						WriteLog("sSQLOrgPath : "+strSQLOrgPath, 0);
					}
					string strDrive=null;
					// The first three characters are taken as the drive root, so "D:\Data\x.mdf"
					// gives "D:\". A path of three characters or fewer, or a root that does not
					// exist, sends the code to the registry fallbacks.
					if (strSQLOrgPath.Length>3)
						strDrive=strSQLOrgPath.Substring(0,3);

					if (strDrive ==null || !System.IO.Directory.Exists( strDrive))
					{
						bRedirectPath=false;
						try
						{
							oVal = subKey.GetValue(@"RedirectSQLLocation");
							strDataFilePath = System.Convert.ToString(oVal);
						}
						catch(Exception ex)
						{
							strDataFilePath="";
						}

						// The first choice is the RedirectSQLLocation value; if it is empty or its
						// drive is missing, the per-instance Setup SQLPath for sDBServer is read
						// instead. Any registry error leaves an empty path.
						try
						{
							if (strDataFilePath !="")
                                        {
                                                bRedirectPath=true;
                                                if (!System.IO.Directory.Exists(strDataFilePath.Substring(0, 3)))
                                                {
                                                    subKey = rgKey.OpenSubKey(@"Software\Microsoft\Microsoft SQL Server\" + sDBServer + "\\Setup");
                                                    oVal = subKey.GetValue("SQLPath");
                                                    strDataFilePath = System.Convert.ToString(oVal);
                                                }
                                            }
                                        else
                                        {
                                            subKey = rgKey.OpenSubKey(@"Software\Microsoft\Microsoft SQL Server\" + sDBServer + "\\Setup");
                                            oVal = subKey.GetValue("SQLPath");
                                            strDataFilePath = System.Convert.ToString(oVal);
                                        }
						}
						catch(Exception ex)
						{
							strDataFilePath="";
						}

						// Second pass: a non-empty path whose drive exists is kept; otherwise the
						// MSSQLServer Setup SQLPath is tried. If that drive is missing too, the
						// path ends up empty, and the restore below fails.
						bRedirectPath=false;
						try
						{
							if (strDataFilePath !="")
								bRedirectPath=true;
							if (bRedirectPath)
							{
								if (!System.IO.Directory.Exists(strDataFilePath.Substring(0,3)))
								{
									subKey = rgKey.OpenSubKey(@"Software\Microsoft\MSSQLServer\Setup");
									oVal = subKey.GetValue("SQLPath");
									strDataFilePath = System.Convert.ToString(oVal);
									if (!System.IO.Directory.Exists(strDataFilePath.Substring(0,3)))
										strDataFilePath="";
								}
							}
							else
							{
								subKey = rgKey.OpenSubKey(@"Software\Microsoft\MSSQLServer\Setup");
								oVal = subKey.GetValue("SQLPath");
								strDataFilePath = System.Convert.ToString(oVal);
								if (!System.IO.Directory.Exists(strDataFilePath.Substring(0,3)))
									strDataFilePath="";
							}
						}
						catch(Exception ex)
						{
							strDataFilePath="";
						}

                                        
						strSQLOrgPath = strDataFilePath;
					}

					if (strSQLOrgPath!="")
					{
						if (sPatchDBPath != "")
						{
							// Entries start at index 1 and index 0 stays null: with a patch the
							// array is [null, base, patch], and without one it is [null, file].
							strFilePath = new string[3];
							for (int i = 0; i < alBackupFiles.Count; i++)
							strFilePath.SetValue(alBackupFiles[i].ToString(), i + 1);
						}
						else
						{
							strFilePath = new string[2];
							strFilePath.SetValue(strFile, 1);
						}

						bRes = clsSqlRestore.RestoreBackupSet(strDBName, strSQLOrgPath, ref strFilePath);

						if (bRes)
						{
                            // Only strFile is removed after success: the patch backup when one was
                            // given, otherwise the base backup.
                            if (System.IO.File.Exists(strFile))                               
                                System.IO.File.Delete(strFile);
							WriteLog("SQL Server Restore success. Database: "+strDBName +" Check SessionLog for more information.", 0);
							return bRes;
						}
						else
						{
							WriteLog("SQL Server Restore Failed. Database: "+strDBName +" Check SessionLog for more information.", 0);
							return false;
						}
					}
					else
					{
						WriteLog("SQL Server Restore Failed. Database: "+strDBName +" Data File Location is null, Please create a Registry Key RedirectSQLLocation in Software\\Quantum Tech, Inc.\\Remote Backup\\Plugins\\SQL Server and set this key to a valid path.", 0);
						return false;
					}
				}
				else
				{
					WriteLog("SQL Server Connection not established, make sure SQL Server is Running.", 0);
					return false;
				}
			}
            
			catch(Exception e)
			{
				WriteLog("Error in restoring SQL Databases, File: rbbackup , Error: "+e.Message,0);
				return false;
			}
			finally
			{
				// Runs on every exit path, including the early returns, so an open connection is
				// closed on each of them.
				if ((int)ADODB.ObjectStateEnum.adStateOpen == DBConn.State)
					DBConn.Close();
			}
		}
	}
}
