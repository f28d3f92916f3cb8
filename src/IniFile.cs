using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace garleRix
{
	/// <summary>
	/// Reads and writes one INI file by the Windows profile rules: section and key names are
	/// case-insensitive, a missing file, section or key gives the default (or ""), and a write
	/// creates the file, the section or the key and keeps every other line as it was.
	/// </summary>
	public class IniFile
	{
		// One byte a character, as the Windows profile functions read and write ANSI files.
		static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
		public string path;

		public IniFile(string INIPath)
		{
			path = INIPath;
		}

		public string IniReadValue(string Section, string Key)
		{
			return IniReadValue(Section, Key, "");
		}

		public string IniReadValue(string Section, string Key, string Default)
		{
			string strValue = Default;
			if (path == null || !File.Exists(path))
				return strValue;
			bool bInSection = false;
			foreach (string strLine in File.ReadAllLines(path, Latin1))
			{
				string strTrim = strLine.Trim();
				if (strTrim.StartsWith("["))
				{
					bInSection = IsSection(strTrim, Section);
					continue;
				}
				if (bInSection && IsKey(strTrim, Key))
					return strTrim.Substring(strTrim.IndexOf('=') + 1).Trim();
			}
			return strValue;
		}

		public void IniWriteValue(string Section, string Key, string Value)
		{
			List<string> lstLines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Latin1)) : new List<string>();
			int iSection = -1, iEnd = lstLines.Count;
			for (int i = 0; i < lstLines.Count; i++)
			{
				string strTrim = lstLines[i].Trim();
				if (strTrim.StartsWith("["))
				{
					if (iSection >= 0) { iEnd = i; break; }
					if (IsSection(strTrim, Section)) iSection = i;
					continue;
				}
				if (iSection >= 0 && IsKey(strTrim, Key))
				{
					lstLines[i] = Key + "=" + Value;
					File.WriteAllLines(path, lstLines.ToArray(), Latin1);
					return;
				}
			}
			if (iSection < 0)
			{
				lstLines.Add("[" + Section + "]");
				iEnd = lstLines.Count;
			}
			else
			{
				while (iEnd > iSection + 1 && lstLines[iEnd - 1].Trim() == "") iEnd--;
			}
			lstLines.Insert(iEnd, Key + "=" + Value);
			File.WriteAllLines(path, lstLines.ToArray(), Latin1);
		}

		private static bool IsKey(string strLine, string Key)
		{
			int iPos = strLine.IndexOf('=');
			return iPos > 0 && string.Equals(strLine.Substring(0, iPos).Trim(), Key, StringComparison.OrdinalIgnoreCase);
		}

		private static bool IsSection(string strLine, string Section)
		{
			return strLine.EndsWith("]") && string.Equals(strLine.Substring(1, strLine.Length - 2).Trim(), Section, StringComparison.OrdinalIgnoreCase);
		}
	}
}
