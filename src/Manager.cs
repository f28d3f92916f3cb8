using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RBSysLibNet82;

namespace garleRix
{
	/// <summary>
	/// The settings of one restore run (mode, catalog location, SQL login, batch choice), shared by
	/// the forms and rbRestore, on top of the helpers that rbManager already has.
	/// </summary>
	public class Manager : rbManager
	{
		public enum DB_TYPE
		{
			DB_ACCESS = 0,
			DB_SQLSERVER = 1
		}

		public static string sCommArg = "";
		public static bool bsDRLog = false;
		public static string RestoreDevLog = "False";
		public static int RestoreLogLevel = (int)Log_Level.Log_Standard;
		public static string LogPath = null;
		public static string iniConfigDBpath = null;
		public static string iniConfigDBLoca = null;
		public static string ApplicPath = null;
		public static bool bSIsConfigDB = false;
		public static int DBType = (int)DB_TYPE.DB_ACCESS;
		public static string DBServer = null;
		public static string DBName = null;
		public static string DBUser = null;
		public static string DBPass = null;
		public static string DBPath = null;
		public static bool IsRestoreAll = false;
		public static bool IsResumeRestoreAll = false;
		public static bool IsBatch = false;
		public static string SelectedBatch = null;
		public static long raBytesSelected = 0;
		public static long raFilesSelected = 0;

		/// <summary>
		/// Asks the recovery program beside this one to register the components the restore uses,
		/// the same "REGIS" call the start-up makes; without it the restore goes on as it is.
		/// </summary>
		public static void RunRegister()
		{
			try
			{
				Process.Start(AppendBS(Path.GetDirectoryName(Application.ExecutablePath)) + "RBRecovery.exe", "REGIS");
			}
			catch (Exception ex)
			{
				WriteLog("RunRegister() : " + ex.Message, 0);
			}
		}

		public static bool DecryptFile(string EncryptFN, string DestFN, string sKey, int iEncryptMethod, bool bTextKey, bool bRecursive)
		{
			return DecryptFile(EncryptFN, DestFN, sKey, iEncryptMethod, bTextKey, bRecursive, sKey);
		}

		/// <summary>
		/// Decrypts a small file such as the key file with method 0 and hands back its text; the
		/// decrypted bytes pass through a temporary file that is deleted at once.
		/// </summary>
		public static bool DecryptFileinMemory(string strFile, ref string strOutput, string sKey, int iEncryptMethod, bool bTextKey)
		{
			bool bRet = false;
			string strTemp = Path.GetTempFileName();
			try
			{
				string keyError = null;
				cCryptoSys oCrypto = new cCryptoSys();
				string sKey2 = bTextKey ? CheckandAddKeyLength(sKey, iEncryptMethod) : oCrypto.HexToString(ref sKey);
				if (oCrypto.DecryptFile(strFile, strTemp, sKey2, ref keyError) == 0)
				{
					strOutput = File.ReadAllText(strTemp, Encoding.GetEncoding(28591));
					bRet = true;
				}
				else
					WriteLog("DecryptFileinMemory() : " + keyError, 0);
			}
			catch (Exception ex)
			{
				WriteLog("Error in DecryptFileinMemory() : " + ex.Message, 0);
			}
			finally
			{
				File.Delete(strTemp);
			}
			return bRet;
		}
	}
}
