using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Dart.PowerTCP.Ftp;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using garleRix;
using Xunit;

namespace rbDisaster.Tests
{
	/// <summary>
	/// The web and DR restore from the backup server: the wizard's manual step up to the server's
	/// authorization (which the stand-in never grants), and the restore machinery the code runs
	/// behind that check, started from a login as DoLogin_DR makes it.
	/// </summary>
	public class WebRestoreTests : IDisposable
	{
		const string Key = "Catalog-Key";
		readonly string strDir = TestSupport.NewTempDir();

		public WebRestoreTests()
		{
			rbManager.LogFolderPath = strDir;
		}

		public void Dispose()
		{
			Directory.Delete(strDir, true);
		}

		static T Control<T>(frmEncryptionKey frm, string strName)
		{
			return TestSupport.Get<T>(frm, strName);
		}

		// The manual step as the user takes it: choose manual entry, Next, fill the fields (null: as shown).
		static void RunManualStep(frmEncryptionKey frm, string strURL, string strPort, string strPassword, string strGroup)
		{
			Control<RadioButton>(frm, "rdManualBtn").Checked = true;
			Control<Button>(frm, "btnNext").PerformClick();
			if (strURL != null) Control<TextBox>(frm, "txtFTPURL").Text = strURL;
			if (strPort != null) Control<TextBox>(frm, "txtFTPPort").Text = strPort;
			Control<TextBox>(frm, "txtFTPUser").Text = FtpServerFixture.User;
			Control<TextBox>(frm, "txtFTPPassword").Text = strPassword;
			if (strGroup != null) Control<TextBox>(frm, "txtFTPAccountGroup").Text = strGroup;
			Control<TextBox>(frm, "txtKey").Text = Key;
		}

		[Theory]
		[InlineData(false, FtpServerFixture.Password, "The server is not authrorized to run the Restore Agent, Please contact your provider.")]
		[InlineData(true, FtpServerFixture.Password, "The server is not authrorized to run the Restore Agent, Please contact your provider.")]
		[InlineData(false, "wrong", "Connection to Server could not be Established, Please check the Server Address and Port by clicking on the Advanced button.")]
		public void WebRestoreEndsAtTheServersAuthorization(bool bSQL, string strPassword, string strMessage)
		{
			using (FtpServerFixture srv = new FtpServerFixture())
			using (frmEncryptionKey frm = new frmEncryptionKey())
			using (Dialogs dlg = new Dialogs())
			{
				frm.Show();
				Application.DoEvents();
				// Load ends in Web mode, a restore from the server, when ServerConfig.ini lies beside
				// the exe; under the runner it took the root-folder branch, so the test sets that
				// state. ConfigDB.ini (written after a failed SQL restore) goes to the test's folder.
				Manager.sCommArg = "Web";
				TestSupport.Set(frm, "bLocalRestore", false);
				Manager.iniConfigDBpath = Path.Combine(strDir, "ConfigDB.ini");
				rbManager.LogFolderPath = strDir;

				RunManualStep(frm, "127.0.0.1", srv.iPort.ToString(), strPassword, FtpServerFixture.Group);
				if (bSQL)
				{
					Control<RadioButton>(frm, "rbSQL").Checked = true;
					Control<ComboBox>(frm, "cmbListofInstances").Text = "127.0.0.1";
					Control<TextBox>(frm, "txtSQLDataFilePath").Text = strDir;
				}
				Control<Button>(frm, "btnNext").PerformClick();

				Assert.Equal(strMessage, dlg.Texts[0]);
				Assert.Equal(2, dlg.Texts.Count);
				// After the authorization message the code logs out; a refused login it leaves as is.
				if (strPassword == FtpServerFixture.Password)
					Assert.False(TestSupport.Get<Ftp>(frm, "ftpClient").Connected);
			}
		}

		[Fact]
		public void BehindTheCheckAPatchAndItsBaseFromTheServerGiveTheCatalog()
		{
			// The catalog, its previous state (the base) and the xdelta3 patch between them.
			byte[] bBase = new byte[100000];
			new Random(7).NextBytes(bBase);
			byte[] bNew = (byte[])bBase.Clone();
			Array.Clear(bNew, 4000, 500);
			string strBase = Path.Combine(strDir, "base"), strNew = Path.Combine(strDir, "new"), strPatch = Path.Combine(strDir, "patch");
			File.WriteAllBytes(strBase, bBase);
			File.WriteAllBytes(strNew, bNew);
			TestSupport.MakePatch(strBase, strNew, strPatch);
			string strTemp = Directory.CreateDirectory(Path.Combine(strDir, "temp")).FullName;

			using (FtpServerFixture srv = new FtpServerFixture())
			{
				// S03 holds the base (two hours old), S02 the newer patch and its session file. The
				// scan takes folders holding exactly one catalog, so it passes over the fixture's S01.
				Put(srv, "S03", "backup!mdb1.S03", bBase, -2);
				Put(srv, "S02", "backup!mdb(P)2.S02", File.ReadAllBytes(strPatch), -1);
				File.WriteAllText(Path.Combine(srv.strRoot, "S02", "%session$info.ini"), "[Session]\r\nPatchMDB=True\r\nBaseMDB=S03/backup!mdb1.S03\r\n");

				using (frmEncryptionKey frm = FtpTests.LoggedIn(srv))
				{
					// The temp location and method 0 (combo entry 1), as chosen in the Advanced dialog.
					ServerParam frmServer = TestSupport.Get<ServerParam>(frm, "frmMyServer");
					frmServer.txtTempLocation.Text = strTemp;
					frmServer.cmbMethod.SelectedIndex = 1;

					string strLatestMDB = null;
					string strFolder = frm.GetServerLatestFolderForAccess(ref strLatestMDB);
					Assert.Equal("S02", strFolder);
					Assert.Equal("backup!mdb(P)2.S02", strLatestMDB);
					string strSession = Path.Combine(strTemp, "%session$info.ini");
					Assert.True((bool)TestSupport.Call(frm, "DlFile", Path.Combine(strTemp, strLatestMDB), strLatestMDB, strFolder));
					Assert.True((bool)TestSupport.Call(frm, "DlFile", strSession, "%session$info.ini", strFolder));
					string[] strParts = frm.ReadBaseInfo(strSession).Split('/');
					Assert.True((bool)TestSupport.Call(frm, "DlFile", Path.Combine(strTemp, strParts[1]), strParts[1], strParts[0]));

					string strPatchMdb = Unpack(frm, strTemp, strLatestMDB, "dec1backup.mdb", false, "backup-patch.mdb");
					string strBaseMdb = Unpack(frm, strTemp, strParts[1], "dec2backup.mdb", true, "backup-base.mdb");
					Assert.True(frm.ApplyBitbackup(strBaseMdb, strPatchMdb, Path.Combine(strTemp, "backup.mdb")));
				}
			}
			Assert.Equal(bNew, File.ReadAllBytes(Path.Combine(strTemp, "backup.mdb")));
		}

		// A catalog on the server: zipped and encrypted with method 0, written hours ago.
		static void Put(FtpServerFixture srv, string strFolder, string strName, byte[] data, int iHours)
		{
			Directory.CreateDirectory(Path.Combine(srv.strRoot, strFolder));
			string strPath = Path.Combine(srv.strRoot, strFolder, strName);
			File.WriteAllBytes(strPath, CryptoTests.Encrypt(0, CryptoTests.Zip(data, Key, false), Key));
			File.SetLastWriteTimeUtc(strPath, DateTime.UtcNow.AddHours(iHours));
		}

		// Decrypt, decompress into backup.mdb and move it aside, as DoDisaster_Access does.
		static string Unpack(frmEncryptionKey frm, string strTemp, string strName, string strDecrypted, bool bBase, string strAside)
		{
			Assert.True(rbManager.DecryptFile(Path.Combine(strTemp, strName), Path.Combine(strTemp, strDecrypted), Key, 0, true, false, Key));
			Assert.True((bool)TestSupport.Call(frm, "DecompressFileDR", Path.Combine(strTemp, strDecrypted), Path.Combine(strTemp, "backup.mdb"), Key, true, bBase));
			return (string)TestSupport.Call(frm, "File_Rename", TestSupport.Get<string>(frm, "strDecompFile"), Path.Combine(strTemp, strAside));
		}

		// A key in hex format that is not hex cannot be turned into the password: both ways of
		// unpacking a downloaded catalog fail.
		[Fact]
		public void DecompressingWithAKeyThatIsNotHexFails()
		{
			string strZip = Path.Combine(strDir, "dec1backup.mdb");
			File.WriteAllBytes(strZip, CryptoTests.Zip(new byte[100], Key, false));
			using (frmEncryptionKey frm = new frmEncryptionKey(1))
			{
				Assert.False((bool)TestSupport.Call(frm, "DecompressFile", strZip, Path.Combine(strDir, "backup.mdb"), Key, false, false));
				Assert.False((bool)TestSupport.Call(frm, "DecompressFileDR", strZip, Path.Combine(strDir, "backup.mdb"), Key, false, false));
			}
		}

		[Fact]
		public void DrRestoreShowsTheClientsCultureAndServerAndEndsAtTheAuthorization()
		{
			using (FtpServerFixture srv = new FtpServerFixture())
			using (frmEncryptionKey frm = new frmEncryptionKey())
			using (Dialogs dlg = new Dialogs())
			{
				string strSettings = TestSupport.Get<string>(frm, "REMOTE_BACKUP_SETTINGS");
				string strTop = @"Software\" + strSettings.Split('\\')[0];
				Assert.Null(Registry.LocalMachine.OpenSubKey(strTop));
				try
				{
					// The client machine: its Settings key, its culture file and its catalog, whose
					// Preferences hold the server (URL and group DES-encrypted as hex text).
					using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"Software\" + strSettings))
					{
						rk.SetValue("ClientDB", strDir);
						rk.SetValue("Culture", "German");
						rk.SetValue("PType", "2");
					}
					Directory.CreateDirectory(Path.Combine(strDir, "Culture"));
					File.WriteAllText(Path.Combine(strDir, "Culture", "German.ini"), "[DR]\r\nlblFTPURL=Serveradresse\r\nlblHeaderserverparam=Serverparameter\r\n" +
						"sMsg41=Der Server darf den Restore Agent nicht ausfuehren.\r\n");
					using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(strDir, "backup.mdb")))
					using (SqliteCommand cmd = new SqliteCommand("CREATE TABLE Preferences (ServerURL TEXT, FTPLogin TEXT, FTPPassword TEXT, FTPPort TEXT, Authentication TEXT);" +
						"INSERT INTO Preferences VALUES (@url, '', '', @port, @group)", conn))
					{
						cmd.Parameters.AddWithValue("@url", CryptoTests.DesHex("127.0.0.1"));
						cmd.Parameters.AddWithValue("@port", srv.iPort.ToString());
						cmd.Parameters.AddWithValue("@group", CryptoTests.DesHex(FtpServerFixture.Group));
						conn.Open();
						cmd.ExecuteNonQuery();
					}

					// A start with the argument DR reads Culture and ClientDB from that key in Load and
					// settles these before Loadculture; under the runner Load takes the root-folder
					// branch (which leaves them as they are), so the test sets them, and sets the mode
					// after Load.
					rbManager.gCulture = "German";
					rbManager.langfile = Path.Combine(strDir, "Culture", "German.ini");
					frm.Show();
					Application.DoEvents();
					Manager.sCommArg = "DR";
					TestSupport.Set(frm, "bLocalRestore", false);
					rbManager.LogFolderPath = strDir;
					Assert.Equal("Serveradresse", Control<Label>(frm, "lblFTPURL").Text);

					// Next on the manual step fills the server from the client's catalog and offers SQL.
					RunManualStep(frm, null, null, FtpServerFixture.Password, null);
					string strServerHeader = null;
					dlg.OnForm = f => { strServerHeader = TestSupport.Get<Label>(f, "lblHeader").Text; f.Close(); };
					Control<Button>(frm, "btnAdvanced").PerformClick();
					Assert.Equal("Serverparameter", strServerHeader);
					Assert.Equal("127.0.0.1", Control<TextBox>(frm, "txtFTPURL").Text);
					Assert.Equal(srv.iPort.ToString(), Control<TextBox>(frm, "txtFTPPort").Text);
					Assert.Equal(FtpServerFixture.Group, Control<TextBox>(frm, "txtFTPAccountGroup").Text);
					Assert.True(Control<RadioButton>(frm, "rbSQL").Visible);
					Assert.True(Control<RadioButton>(frm, "rbAccess").Checked);

					Control<Button>(frm, "btnNext").PerformClick();
					Assert.Equal("Der Server darf den Restore Agent nicht ausfuehren.", dlg.Texts[0]);
					Assert.Equal("Recovery Failed!", dlg.Texts[1]);
				}
				finally
				{
					rbManager.gCulture = null;
					rbManager.langfile = null;
					Registry.LocalMachine.DeleteSubKeyTree(strTop, false);
				}
			}
		}
	}
}
