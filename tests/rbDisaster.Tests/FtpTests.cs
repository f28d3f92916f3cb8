using System;
using System.IO;
using System.Threading;
using garleRix;
using Xunit;

namespace rbDisaster.Tests
{
	/// <summary>The backup server jobs over FTP, through the form's own login, listing and download methods.</summary>
	public class FtpTests
	{
		// A web-restore form logged in to the stand-in with its account, as the Web step fills it.
		internal static frmEncryptionKey LoggedIn(FtpServerFixture srv)
		{
			frmEncryptionKey frm = new frmEncryptionKey(1);
			frm.strFTPURL = "127.0.0.1";
			frm.strFTPPort = srv.iPort.ToString();
			TestSupport.Set(frm, "sUsername", FtpServerFixture.User);
			TestSupport.Set(frm, "sPassword", FtpServerFixture.Password);
			TestSupport.Set(frm, "sAccount", FtpServerFixture.Group);
			bool bOKToRun = false;
			Assert.True(frm.DoLogin_DR(true, ref bOKToRun, "60", true));
			return frm;
		}

		[Fact]
		public void ListingFindsTheNewestCatalogInTheSetFolder()
		{
			using (FtpServerFixture srv = new FtpServerFixture())
			using (frmEncryptionKey frm = LoggedIn(srv))
			{
				// backup!mdb1 is listed first but is the newer one; mdb2's stamp carries a year.
				string strLatestMDB = null;
				Assert.Equal("S01", frm.GetServerLatestFolderForAccessNew(ref strLatestMDB, "S01"));
				Assert.Equal("backup!mdb1.S01", strLatestMDB);
			}
		}

		[Fact]
		public void DlFileResumesAPartialCatalogIntact()
		{
			using (FtpServerFixture srv = new FtpServerFixture())
			using (frmEncryptionKey frm = LoggedIn(srv))
			{
				string strLocal = Path.Combine(TestSupport.NewTempDir(), "backup!mdb1.S01");
				byte[] bPart = new byte[70000];
				Array.Copy(srv.bCatalog, bPart, bPart.Length);
				File.WriteAllBytes(strLocal, bPart);
				Assert.True((bool)TestSupport.Call(frm, "DlFile", strLocal, "backup!mdb1.S01", "S01"));
				Assert.Equal(srv.bCatalog, File.ReadAllBytes(strLocal));
			}
		}

		[Fact]
		public void ListingGivesUpWhenTheServerIsGone()
		{
			frmEncryptionKey frm;
			using (FtpServerFixture srv = new FtpServerFixture())
				frm = LoggedIn(srv);
			// The server has stopped. Each retry of the listing logs in again without asking, with
			// the timeout from ServerConfig.ini beside the program, as in a web restore.
			string strConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini");
			File.WriteAllText(strConfig, "[Server]\r\nTimeout=60\r\nUsePassive=True\r\n");
			try
			{
				using (frm)
				{
					TestSupport.Set(frm, "SambaRetry", 1);
					object result = "none";
					Thread th = new Thread(() => result = TestSupport.Call(frm, "DoFTPListing_New", "S01/backup!mdb*.*")) { IsBackground = true };
					th.Start();
					Assert.True(th.Join(60000), "The listing kept retrying.");
					Assert.Null(result);
				}
			}
			finally
			{
				File.Delete(strConfig);
			}
		}

		[Fact]
		public void LatestFolderIsReadFromTheServersDRIni()
		{
			using (FtpServerFixture srv = new FtpServerFixture())
			using (frmEncryptionKey frm = LoggedIn(srv))
			{
				// GetSize("DR.ini") > 0 leads to its download into the temp location, which is read and removed.
				string strTemp = TestSupport.NewTempDir();
				TestSupport.Get<ServerParam>(frm, "frmMyServer").txtTempLocation.Text = strTemp;
				string strLatestMDB = null;
				Assert.Equal("S01", frm.GetServerLatestFolderfromINI(ref strLatestMDB, ""));
				Assert.False(File.Exists(Path.Combine(strTemp, "DR.ini")));
			}
		}
	}
}
