// Stand-in for the small types of the Dart PowerTCP FTP client library (Dart.PowerTCP.Ftp):
// the server reply, the transfer type, the entry type and the result of a download.
namespace Dart.PowerTCP.Ftp
{
	/// <summary>A server reply: its three-digit code and its whole text.</summary>
	public class Response
	{
		public int Code;
		public string Text;

		public Response(int iCode, string strText)
		{
			Code = iCode;
			Text = strText;
		}
	}

	/// <summary>Transfer type; Binary is sent as TYPE I.</summary>
	public enum FileType
	{
		Binary
	}

	/// <summary>Kind of a listed entry. Folder is another name for Directory.</summary>
	public enum EntryType
	{
		File,
		Directory,
		Folder = Directory
	}

	/// <summary>The result of Ftp.Get.</summary>
	public class FtpFile
	{
	}
}
