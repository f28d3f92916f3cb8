using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace rbDisaster.Tests
{
	/// <summary>
	/// Runs the backup server stand-in (stubs/ftpserver/ftpserver.py) on a free port over a fresh
	/// temp folder holding one backup set: DR.ini pointing at S01, and in S01 a catalog written an
	/// hour ago (backup!mdb1.S01) and an older one (backup!mdb2.S01).
	/// </summary>
	public sealed class FtpServerFixture : IDisposable
	{
		public const string User = "alice";
		public const string Password = "s3cret";
		public const string Group = "Sales";
		public readonly string strRoot;
		public readonly int iPort;
		public readonly byte[] bCatalog;
		Process procServer;

		public FtpServerFixture()
		{
			strRoot = TestSupport.NewTempDir();
			string strSet = Path.Combine(strRoot, "S01");
			Directory.CreateDirectory(strSet);
			File.WriteAllText(Path.Combine(strRoot, "DR.ini"), "[DR]\r\nDBType=0\r\nSubFolder=S01\r\n");
			bCatalog = new byte[200000];
			new Random(5).NextBytes(bCatalog);
			File.WriteAllBytes(Path.Combine(strSet, "backup!mdb1.S01"), bCatalog);
			File.SetLastWriteTimeUtc(Path.Combine(strSet, "backup!mdb1.S01"), DateTime.UtcNow.AddHours(-1));
			File.WriteAllBytes(Path.Combine(strSet, "backup!mdb2.S01"), new byte[1000]);
			File.SetLastWriteTimeUtc(Path.Combine(strSet, "backup!mdb2.S01"), DateTime.UtcNow.AddDays(-400));

			TcpListener lsn = new TcpListener(IPAddress.Loopback, 0);
			lsn.Start();
			iPort = ((IPEndPoint)lsn.LocalEndpoint).Port;
			lsn.Stop();

			string strDir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(strDir, "stubs", "ftpserver", "ftpserver.py")))
				strDir = Path.GetDirectoryName(strDir.TrimEnd('/'));
			// Debian's python3 carries python3-pyftpdlib; another python3 on the PATH may not.
			ProcessStartInfo psi = new ProcessStartInfo(File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3",
				"\"" + Path.Combine(strDir, "stubs", "ftpserver", "ftpserver.py") + "\" --folder \"" + strRoot + "\" --port " + iPort +
				" --account " + User + ":" + Password + ":" + Group);
			psi.UseShellExecute = false;
			procServer = Process.Start(psi);
			for (int i = 0; ; i++)
			{
				try
				{
					using (TcpClient tcp = new TcpClient("127.0.0.1", iPort)) break;
				}
				catch (SocketException)
				{
					if (procServer.HasExited || i > 100) throw new InvalidOperationException("The FTP server stand-in did not start.");
					Thread.Sleep(100);
				}
			}
		}

		public void Dispose()
		{
			if (!procServer.HasExited) procServer.Kill();
			procServer.WaitForExit();
			procServer.Dispose();
		}
	}
}
