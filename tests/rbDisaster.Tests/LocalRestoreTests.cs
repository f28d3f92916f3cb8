using System;
using System.IO;
using System.Windows.Forms;
using garleRix;
using Xunit;

namespace rbDisaster.Tests
{
	/// <summary>
	/// The local restore of an Access catalog as a user runs it: "I know my Encryption Key", Next,
	/// root folder and key, method and temp location under Advanced, Next. The backup set is made
	/// here as the restore looks for it under the root folder: a full catalog in Folder1 and a newer
	/// patch of it in Folder2 (with the session file naming its base), each zipped with the key as
	/// password and encrypted with 3DES.
	/// </summary>
	public class LocalRestoreTests : IDisposable
	{
		const string Key = "Catalog-Key";
		readonly string strDir = TestSupport.NewTempDir();
		readonly string strRoot, strTemp;

		public LocalRestoreTests()
		{
			strRoot = Path.Combine(strDir, "root");
			strTemp = Path.Combine(strDir, "temp");
			Directory.CreateDirectory(strRoot);
			rbManager.strOverrideRoot = "";
		}

		public void Dispose()
		{
			// What the restore leaves beside the program for the next start (ConfigDB.ini would make
			// it offer to resume).
			foreach (string strFile in new[] { Manager.iniConfigDBpath, Manager.iniConfigDBLoca + "backup.mdb", rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini" })
				if (File.Exists(strFile))
					File.Delete(strFile);
			Directory.Delete(strDir, true);
		}

		// The catalog helpers of CryptoTests (3DES encryption; a zip holding backup.mdb whose
		// comment names Folder1\backup!mdb1.Folder1), with the key padded as for 3DES.
		static byte[] EncryptedZip(byte[] data)
		{
			return CryptoTests.Encrypt(3, CryptoTests.Zip(data, rbManager.CheckandAddKeyLength(Key, 3), false), Key);
		}

		// Folder1 holds the full catalog, Folder2 a newer patch that adds a file and a set to it.
		void MakeBackupSet()
		{
			string strBase = Path.Combine(strDir, "base.mdb"), strNew = Path.Combine(strDir, "new.mdb"), strPatch = Path.Combine(strDir, "patch.mdb");
			TestSupport.Sql(strBase, "CREATE TABLE [Catalog] ([ID] INTEGER PRIMARY KEY, [Restore] INTEGER); CREATE TABLE [SetNames] ([ID] INTEGER PRIMARY KEY, [RStatus] INTEGER);"
				+ "INSERT INTO [Catalog] VALUES (1, -1), (2, 0); INSERT INTO [SetNames] VALUES (1, 1)");
			File.Copy(strBase, strNew);
			TestSupport.Sql(strNew, "INSERT INTO [Catalog] VALUES (3, -1); INSERT INTO [SetNames] VALUES (2, 1)");
			TestSupport.MakePatch(strBase, strNew, strPatch);

			Directory.CreateDirectory(Path.Combine(strRoot, "Folder1"));
			Directory.CreateDirectory(Path.Combine(strRoot, "Folder2"));
			string strFull = Path.Combine(strRoot, "Folder1", "backup!mdb1.Folder1");
			File.WriteAllBytes(strFull, EncryptedZip(File.ReadAllBytes(strBase)));
			File.SetLastWriteTime(strFull, DateTime.Now.AddDays(-1));
			File.WriteAllBytes(Path.Combine(strRoot, "Folder2", "backup!mdb2(P).Folder2"), EncryptedZip(File.ReadAllBytes(strPatch)));
			File.WriteAllText(Path.Combine(strRoot, "Folder2", "%session$info.ini"), "[Session]\r\nPatchMDB=True\r\nBaseMDB=Folder1\\backup!mdb1.Folder1\r\n");
		}

		// Starts the wizard and takes its first step. Under the runner Load sees the test assembly
		// as its argument (a root folder): mode "Ser" and a local restore, the state a start with
		// no argument ends in too. The restore's log goes to this test's folder.
		frmEncryptionKey Start()
		{
			frmEncryptionKey frm = new frmEncryptionKey();
			frm.Show();
			Application.DoEvents();
			rbManager.LogFolderPath = strDir;
			TestSupport.Get<RadioButton>(frm, "rdManualBtn").Checked = true;
			TestSupport.Call(frm, "btnNext_Click", null, EventArgs.Empty);
			return frm;
		}

		// The second step: root folder and key typed in; method, temp location and Override DR
		// folder set under Advanced.
		void Fill(frmEncryptionKey frm, string strRootFolder, string strKey, int iMethod, string strOverride = null)
		{
			TestSupport.Get<TextBox>(frm, "txtRoot").Text = strRootFolder;
			TestSupport.Get<TextBox>(frm, "txtEncryptionKey").Text = strKey;
			using (Dialogs dlg = new Dialogs())
			{
				dlg.OnForm = f =>
				{
					((ServerParam)f).cmbMethod.SelectedIndex = iMethod;
					((ServerParam)f).txtTempLocation.Text = strTemp;
					TestSupport.Get<CheckBox>(f, "cbOverrideDR").Checked = strOverride != null;
					TestSupport.Get<TextBox>(f, "txtRoot").Text = strOverride ?? "";
					TestSupport.Call(f, "btnOK_Click", null, EventArgs.Empty);
				};
				TestSupport.Call(frm, "btnLocalAdvanced_Click", null, EventArgs.Empty);
			}
		}

		static Dialogs Next(frmEncryptionKey frm, params DialogResult[] answers)
		{
			Dialogs dlg = new Dialogs(answers);
			using (dlg)
				TestSupport.Call(frm, "btnNext_Click", null, EventArgs.Empty);
			return dlg;
		}

		[Fact]
		public void NextRestoresTheNewestCatalogMergedWithItsBaseAndHandsItOver()
		{
			MakeBackupSet();
			using (frmEncryptionKey frm = Start())
			{
				Fill(frm, strRoot, Key, 3);
				Dialogs dlg = Next(frm, DialogResult.Yes);

				Assert.Equal(new[] { "Click “Yes” to restore all files or complete backup set.\n\nClick “No” to restore selected files." }, dlg.Texts);
				Assert.True(frm.IsDisposed);
			}
			IniFile ini = new IniFile(Manager.iniConfigDBpath);
			string strDB = ini.IniReadValue("Login", "DBPath");
			Assert.Equal(Path.Combine(Path.GetDirectoryName(Manager.iniConfigDBpath), "backup.mdb"), strDB);
			Assert.Equal("0", ini.IniReadValue("Login", "DBType"));
			Assert.Equal("Ser", ini.IniReadValue("Login", "RType"));
			Assert.Equal("True", ini.IniReadValue("Login", "IsLocal"));
			Assert.Equal(strRoot, ini.IniReadValue("Login", "Root"));
			Assert.Equal(strTemp, ini.IniReadValue("Login", "TempLoca"));
			Assert.StartsWith(Path.Combine(Manager.LogPath, "RestoreLog.log_"), ini.IniReadValue("Login", "LogFile"));
			Assert.Equal("200000", ini.IniReadValue("Login", "BatchSize"));
			Assert.Equal("True", new IniFile(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini").IniReadValue("Login", "RestoreALL"));

			// The patch merged into its base, the restore flags cleared; RBRestore.exe was tried.
			Assert.Equal(3L, TestSupport.Sql(strDB, "SELECT COUNT(*) FROM [Catalog]"));
			Assert.Equal(0L, TestSupport.Sql(strDB, "SELECT COUNT(*) FROM [Catalog] WHERE [Restore] <> 0"));
			Assert.Equal(0L, TestSupport.Sql(strDB, "SELECT COUNT(*) FROM [SetNames] WHERE [RStatus] <> 0"));
			Assert.Contains("Process.Start()24...", File.ReadAllText(Path.Combine(strDir, "Disaster.log")));
		}

		[Fact]
		public void OverrideDRFolderIsRestoredInsteadOfTheNewest()
		{
			MakeBackupSet();
			using (frmEncryptionKey frm = Start())
			{
				Fill(frm, strRoot, Key, 0, "Folder1");
				Next(frm, DialogResult.No);
			}
			string strDB = new IniFile(Manager.iniConfigDBpath).IniReadValue("Login", "DBPath");
			Assert.Equal(2L, TestSupport.Sql(strDB, "SELECT COUNT(*) FROM [Catalog]"));
			Assert.Equal("False", new IniFile(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini").IniReadValue("Login", "RestoreALL"));
		}

		[Fact]
		public void CancelSeenDuringTheRestoreStopsItBeforeTheHandOver()
		{
			MakeBackupSet();
			using (frmEncryptionKey frm = Start())
			{
				Fill(frm, strRoot, Key, 0);
				// Cancel handled while the patch catalog is decrypted (the restore runs on the UI
				// thread, so this stands in for a click handled where messages get through).
				Label lbl = TestSupport.Get<Label>(frm, "lblProgress");
				lbl.TextChanged += delegate
				{
					if (lbl.Text == "Decrypting Patch Catalog...")
						TestSupport.Call(frm, "btnCancel_Click", null, EventArgs.Empty);
				};
				Assert.Empty(Next(frm, DialogResult.Yes).Texts);
				Assert.True(frm.IsDisposed);
			}
			Assert.False(File.Exists(Manager.iniConfigDBpath));
		}

		[Fact]
		public void RootFolderErrorsKeepTheUserOnTheStepOrEndTheRestore()
		{
			using (frmEncryptionKey frm = Start())
			{
				Fill(frm, "", Key, 0);
				Assert.Equal(new[] { "Please enter a valid User Root Folder" }, Next(frm).Texts);
				Fill(frm, Path.Combine(strDir, "none"), Key, 0);
				Assert.Equal(new[] { "Please enter a valid User Root Folder" }, Next(frm).Texts);

				// Back returns to the first step, and Next leads on again.
				TestSupport.Call(frm, "btnBack_Click", null, EventArgs.Empty);
				Assert.True(TestSupport.Get<GroupBox>(frm, "grpWebInput").Visible);
				Assert.False(TestSupport.Get<GroupBox>(frm, "grpInput").Visible);
				TestSupport.Call(frm, "btnNext_Click", null, EventArgs.Empty);
				Assert.True(TestSupport.Get<GroupBox>(frm, "grpInput").Visible);

				// A root whose folders hold no catalog.
				Directory.CreateDirectory(Path.Combine(strRoot, "Folder1"));
				Fill(frm, strRoot, Key, 0);
				Assert.Equal(new[] { "Unable to get latest folder", "Restore Failed!" }, Next(frm).Texts);
				Assert.True(frm.IsDisposed);
			}
		}

		[Fact]
		public void AWrongKeyOrAMissingBaseCatalogFailsTheRestore()
		{
			MakeBackupSet();
			using (frmEncryptionKey frm = Start())
			{
				Fill(frm, strRoot, "Wrong-Key", 0);
				Assert.Equal(new[] { "Error in decrypting catalog file, Please enter the correct Encryption Key and Method", "Restore Failed!" }, Next(frm).Texts);
			}
			File.Delete(Path.Combine(strRoot, "Folder1", "backup!mdb1.Folder1"));
			using (frmEncryptionKey frm = Start())
			{
				Fill(frm, strRoot, Key, 0);
				Assert.Equal(new[] { "Base Catalog File not found", "Restore Failed!" }, Next(frm).Texts);
			}
			Assert.False(File.Exists(Manager.iniConfigDBpath));
		}
	}
}
