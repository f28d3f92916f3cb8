using System;
using Microsoft.Win32;

namespace garleRix
{
	/// <summary>
	/// The catalog restore jobs of the wizard: rbManager's, whose RestoreDatabase restores a SQL
	/// Server base catalog with its patch, plus the base alone and a registry read.
	/// </summary>
	public class Disaster : rbManager
	{
		/// <summary>
		/// Restores the base catalog alone, leaving the patch out.
		/// </summary>
		public bool RestoreDatabaseBase(string sBaseDBPath, string sPatchDBPath, string sDBServer, string sDBDatabase, string sDBUser, string sDBPass, string sSQLdataFile)
		{
			return RestoreDatabase(sBaseDBPath, "", sDBServer, sDBDatabase, sDBUser, sDBPass, sSQLdataFile);
		}

		/// <summary>
		/// The value valueName of root\subKey as text, "" when the key or the value is missing.
		/// </summary>
		public static string ReadRegistry(RegistryKey root, string subKey, string valueName)
		{
			string strValue = "";
			try
			{
				using (RegistryKey rk = root.OpenSubKey(subKey))
				{
					if (rk != null)
						strValue = Convert.ToString(rk.GetValue(valueName, ""));
				}
			}
			catch (Exception ex)
			{
				rbManager.WriteLog("Error in ReadRegistry() - " + ex.Message, 0);
			}
			return strValue;
		}
	}
}
