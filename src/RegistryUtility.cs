using System;
using Microsoft.Win32;

namespace garleRix
{
	/// <summary>
	/// Reads the registry of the local machine through its 32-bit or its 64-bit view, whichever
	/// this process runs in.
	/// </summary>
	public class RegistryUtility
	{
		public static string GetRegKey32(RegistryKey key, string valueName)
		{
			return GetRegKey(key, valueName, RegistryView.Registry32);
		}

		public static string GetRegKey64(RegistryKey key, string valueName)
		{
			return GetRegKey(key, valueName, RegistryView.Registry64);
		}

		public static string[] GetValueNames32(UIntPtr hive, string subKey)
		{
			return GetValueNames(hive, subKey, RegistryView.Registry32);
		}

		public static string[] GetValueNames64(UIntPtr hive, string subKey)
		{
			return GetValueNames(hive, subKey, RegistryView.Registry64);
		}

		// The value of the HKEY_LOCAL_MACHINE key that key names, read again through the view;
		// "" when the key is null or the key or value is missing in that view.
		private static string GetRegKey(RegistryKey key, string valueName, RegistryView view)
		{
			string strValue = "";
			if (key == null)
				return strValue;
			string strSubKey = key.Name.Substring(key.Name.IndexOf('\\') + 1);
			using (RegistryKey rkBase = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
			using (RegistryKey rk = rkBase.OpenSubKey(strSubKey))
			{
				if (rk != null)
					strValue = Convert.ToString(rk.GetValue(valueName, ""));
			}
			return strValue;
		}

		// The value names of hive\subKey in the view; none when the key is missing.
		private static string[] GetValueNames(UIntPtr hive, string subKey, RegistryView view)
		{
			// The HKEY_* handle values are the RegistryHive values.
			using (RegistryKey rkBase = RegistryKey.OpenBaseKey((RegistryHive)unchecked((int)hive.ToUInt32()), view))
			using (RegistryKey rk = rkBase.OpenSubKey(subKey))
			{
				return rk == null ? new string[0] : rk.GetValueNames();
			}
		}
	}

	public class RegistryConst
	{
		public static readonly UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
	}
}
