using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using garleRix;
using Xunit;

namespace rbDisaster.Tests
{
	/// <summary>
	/// The key file (recovery.dat) chosen with "Browse for key file": ReadKeyFile fills and locks
	/// the key, the method and the login, and Get_DBType_DR reads DR.ini. RBRecovery.exe is not
	/// here, so each read waits the code's 4 + 3 seconds and then decrypts the file itself.
	/// </summary>
	public class KeyFileTests
	{
		const string HexKey = "436174616C6F672D4B6579";
		static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

		public KeyFileTests()
		{
			rbManager.LogFolderPath = TestSupport.NewTempDir();
		}

		// recovery.dat in a fresh folder: method 0 with the key text the code passes.
		static string NewKeyFolder(string strText)
		{
			string strDir = TestSupport.NewTempDir();
			File.WriteAllBytes(Path.Combine(strDir, "recovery.dat"), CryptoTests.Encrypt(0, Latin1.GetBytes(strText), "KEY_FILE_PASSWORD_PLACEHOLDER"));
			return strDir;
		}

		// A backup set whose DR.ini says SQL Server, with the session file of its folder S01.
		static void WriteSqlSet(string strRoot)
		{
			Directory.CreateDirectory(Path.Combine(strRoot, "S01"));
			File.WriteAllText(Path.Combine(strRoot, "DR.ini"), "[DR]\r\nDBType=1\r\nSubFolder=S01\r\n");
			File.WriteAllText(Path.Combine(strRoot, "S01", "%session$info.ini"), "[Session]\r\nSQLVersion=SQL Server 2012\r\n");
		}

		// Load under the runner takes the root-folder branch: a local restore, with the test
		// assembly as the root; strRoot stands in for that argument.
		static frmEncryptionKey ShownLocal(string strRoot)
		{
			frmEncryptionKey frm = new frmEncryptionKey();
			frm.Show();
			Application.DoEvents();
			TestSupport.Set(frm, "sInstallerTrigger", strRoot);
			TestSupport.Get<RadioButton>(frm, "rdBtnKeyFile").Checked = true;
			return frm;
		}

		// Browse: the folder dialog comes back with OK on strDir.
		static Dialogs Browse(frmEncryptionKey frm, string strDir)
		{
			TestSupport.Get<FolderBrowserDialog>(frm, "fldrBrowserDlg").SelectedPath = strDir;
			Dialogs dlg = new Dialogs();
			dlg.OnForm = f => f.DialogResult = DialogResult.OK;
			TestSupport.Get<Button>(frm, "btnWebBrowseKey").PerformClick();
			return dlg;
		}

		[Fact]
		public void LocalKeyFileLocksTheKeyAndMethodSelectsSqlAndNextGoesOn()
		{
			string strRoot = TestSupport.NewTempDir();
			WriteSqlSet(strRoot);
			string strKeyDir = NewKeyFolder("ServerURL=\r\nFTPPort=21\r\nAuth=\r\nUsername=\r\nPassword=\r\nEncryptpw=" + HexKey + "\r\nEncryptMethod=7\r\n");
			using (frmEncryptionKey frm = ShownLocal(strRoot))
			{
				using (Dialogs dlg = Browse(frm, strKeyDir))
					Assert.Empty(dlg.Texts);

				Assert.Equal(Path.Combine(strKeyDir, "recovery.dat"), TestSupport.Get<TextBox>(frm, "txtWebKeyLocation").Text);
				TextBox txtEncryptionKey = TestSupport.Get<TextBox>(frm, "txtEncryptionKey");
				Assert.Equal(HexKey, txtEncryptionKey.Text);
				Assert.False(txtEncryptionKey.Enabled);
				Assert.True(TestSupport.Get<RadioButton>(frm, "rbHex").Checked);
				Assert.False(TestSupport.Get<RadioButton>(frm, "rbAscii").Enabled);
				ComboBox cmbMethod = TestSupport.Get<ServerParam>(frm, "frmMyServer").cmbMethod;
				Assert.Equal(7, cmbMethod.SelectedIndex);
				Assert.False(cmbMethod.Enabled);
				Assert.True(TestSupport.Get<RadioButton>(frm, "rbSQL").Checked);
				Assert.Equal("Client SQL Version : 2012", TestSupport.Get<Label>(frm, "lblClientSQLVersion").Text);

				TestSupport.Get<Button>(frm, "btnNext").PerformClick();
				Assert.True(TestSupport.Get<GroupBox>(frm, "grpRestore").Visible);
				Assert.False(TestSupport.Get<GroupBox>(frm, "grpWebInput").Visible);
			}
		}

		[Fact]
		public void WebKeyFileFillsTheLoginAndTheServersDRIniSelectsSql()
		{
			using (FtpServerFixture srv = new FtpServerFixture())
			{
				WriteSqlSet(srv.strRoot);
				// Timeout and UsePassive for Get_DBType_DR's login come from ServerConfig.ini beside the program.
				string strConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.ini");
				File.WriteAllText(strConfig, "[Server]\r\nServer=127.0.0.1\r\nPort=" + srv.iPort + "\r\nTimeout=60\r\nUsePassive=True\r\n");
				string strKeyDir = NewKeyFolder("ServerURL=127.0.0.1\r\nFTPPort=" + srv.iPort + "\r\nAuth=" + FtpServerFixture.Group + "\r\nUsername=" + FtpServerFixture.User +
					"\r\nPassword=" + FtpServerFixture.Password + "\r\nEncryptpw=" + HexKey + "\r\nEncryptMethod=0\r\n");
				// A web restore, as Load leaves the form when ServerConfig.ini is beside the program.
				Manager.sCommArg = "Web";
				try
				{
					using (frmEncryptionKey frm = new frmEncryptionKey(1))
					using (Dialogs dlg = new Dialogs())
					{
						Assert.True((bool)TestSupport.Call(frm, "ReadKeyFile", strKeyDir));
						Assert.Empty(dlg.Texts);

						TextBox txtFTPUser = TestSupport.Get<TextBox>(frm, "txtFTPUser");
						Assert.Equal(FtpServerFixture.User, txtFTPUser.Text);
						Assert.False(txtFTPUser.Enabled);
						Assert.Equal(FtpServerFixture.Password, TestSupport.Get<TextBox>(frm, "txtFTPPassword").Text);
						Assert.Equal(FtpServerFixture.Group, TestSupport.Get<TextBox>(frm, "txtFTPAccountGroup").Text);
						Assert.Equal("127.0.0.1", TestSupport.Get<TextBox>(frm, "txtFTPURL").Text);
						Assert.Equal(srv.iPort.ToString(), TestSupport.Get<TextBox>(frm, "txtFTPPort").Text);
						Assert.Equal(HexKey, TestSupport.Get<TextBox>(frm, "txtKey").Text);
						Assert.True(TestSupport.Get<RadioButton>(frm, "rbHexFormat").Checked);
						Assert.Equal(1, TestSupport.Get<ServerParam>(frm, "frmMyServer").cmbMethod.SelectedIndex);
						Assert.True(TestSupport.Get<RadioButton>(frm, "rbSQL").Checked);
						Assert.EndsWith(" : 2012", TestSupport.Get<Label>(frm, "lblClientSQLVersion").Text);
					}
				}
				finally
				{
					File.Delete(strConfig);
				}
			}
		}

		[Fact]
		public void KeyFileWithoutEncryptpwIsNotValid()
		{
			string strKeyDir = NewKeyFolder("ServerURL=\r\nFTPPort=21\r\nEncryptMethod=7\r\n");
			using (frmEncryptionKey frm = new frmEncryptionKey(0))
			using (Dialogs dlg = new Dialogs())
			{
				Assert.False((bool)TestSupport.Call(frm, "ReadKeyFile", strKeyDir));
				Assert.Equal(new[] { "Key File not valid, Please select a different folder" }, dlg.Texts);
				Assert.True(TestSupport.Get<TextBox>(frm, "txtEncryptionKey").Enabled);
			}
		}

		[Fact]
		public void FolderWithoutKeyFileClearsTheLocationAndNextAsksForOne()
		{
			using (frmEncryptionKey frm = ShownLocal(TestSupport.NewTempDir()))
			{
				TestSupport.Get<TextBox>(frm, "txtWebKeyLocation").Text = "/an/earlier/recovery.dat";
				using (Dialogs dlg = Browse(frm, TestSupport.NewTempDir()))
				{
					Assert.Equal("", TestSupport.Get<TextBox>(frm, "txtWebKeyLocation").Text);
					TestSupport.Get<Button>(frm, "btnNext").PerformClick();
					Assert.Equal(new[] { "Key File(recovery.dat) doesn't exist in this location, Please select a different folder",
						"Please select a valid key file location" }, dlg.Texts);
				}
				Assert.True(TestSupport.Get<GroupBox>(frm, "grpWebInput").Visible);
			}
		}
	}
}
