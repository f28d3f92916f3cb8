// Stand-in for the directory listing types of the Dart PowerTCP FTP client library
// (Dart.PowerTCP.Ftp.Listing, ListEntry): Unix-style LIST lines parsed into entries.
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Dart.PowerTCP.Ftp
{
	/// <summary>One listed file or directory.</summary>
	public class ListEntry
	{
		public string Name;
		public EntryType Type;
		/// <summary>The time as listed, e.g. "Mar 05 14:30" or "Mar 05 2024".</summary>
		public string TimeStamp;
	}

	/// <summary>The entries of one LIST reply.</summary>
	public class Listing : IEnumerable
	{
		// perms links owner group size month day time-or-year name
		static readonly Regex rxLine = new Regex(@"^(\S)\S*\s+\d+\s+\S+\s+\S+\s+\d+\s+(\S+)\s+(\d+)\s+(\S+)\s(.+)$");
		ArrayList lstEntries = new ArrayList();

		/// <summary>Parses the LIST text; lines that are not Unix-style entries are skipped.</summary>
		public Listing(string strText)
		{
			foreach (string strLine in strText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Match m = rxLine.Match(strLine);
				if (!m.Success) continue;
				ListEntry entry = new ListEntry();
				entry.Type = m.Groups[1].Value == "d" ? EntryType.Directory : EntryType.File;
				entry.TimeStamp = m.Groups[2].Value + " " + m.Groups[3].Value + " " + m.Groups[4].Value;
				entry.Name = m.Groups[5].Value;
				lstEntries.Add(entry);
			}
		}

		public int Count
		{
			get { return lstEntries.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return lstEntries.GetEnumerator();
		}
	}
}
