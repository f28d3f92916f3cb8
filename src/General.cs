namespace garleRix
{
	/// <summary>
	/// The backup server's address and port as the Advanced dialog and the restore step share them.
	/// </summary>
	public class General
	{
		public static string FTPURL = "";
		public static string FTPPort = "";
	}
}
