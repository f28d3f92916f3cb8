using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using garleRix;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Xunit;

namespace rbDisaster.Tests
{
	/// <summary>
	/// The Advanced settings (ServerParam), the resume of an earlier restore when the wizard
	/// starts, and a local SQL Server restore on a machine with no SQL Server. The code's Windows
	/// folders (C:\Temp, C:\Temp\DR\, C:\Program Files\RBS Server) are relative paths under Mono,
	/// so each test runs with its fresh temp folder as the current folder.
	/// </summary>
	public class AdvancedResumeSqlTests : IDisposable
	{
		const string Key = "Catalog-Key";
		// Where Load puts ConfigDB.ini when windir is unset, as under Mono: the folder "C:\Temp".
		static readonly string ConfigDB = rbManager.AppendBS(@"C:\Temp") + "ConfigDB.ini";
		// The temp location the form starts with then.
		const string TempDR = @"C:\Temp\DR\";
		readonly string strDir = TestSupport.NewTempDir();
		readonly string strCwd = Environment.CurrentDirectory;
		readonly string strProfile = Environment.GetEnvironmentVariable("USERPROFILE");

		public AdvancedResumeSqlTests()
		{
			Environment.CurrentDirectory = strDir;
			rbManager.strOverrideRoot = "";
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = strCwd;
			Environment.SetEnvironmentVariable("USERPROFILE", strProfile);
			rbManager.strOverrideRoot = "";
			Manager.RestoreDevLog = "False";
			Manager.RestoreLogLevel = 0;
			// SetValuestoINI writes it beside the start folder, i.e. the test runner's.
			File.Delete(rbManager.AppendBS(Application.StartupPath) + "ResetRControl.ini");
			Directory.Delete(strDir, true);
		}

		static void Next(frmEncryptionKey frm)
		{
			TestSupport.Call(frm, "btnNext_Click", null, EventArgs.Empty);
		}

		[Fact]
		public void AdvancedOkRefusesABadTempFolderOrABlankOverrideRootAndCancelKeepsTheOverride()
		{
			// Windows sets USERPROFILE; Mono leaves it unset, which skips the profile check.
			string strHome = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			Environment.SetEnvironmentVariable("USERPROFILE", strHome);
			rbManager.strOverrideRoot = "Stale";
			List<string> lstSteps = new List<string>();
			List<string> lstTexts;
			using (frmEncryptionKey frm = new frmEncryptionKey(0))
			{
				ServerParam sp = TestSupport.Get<ServerParam>(frm, "frmMyServer");
				TextBox txtRoot = TestSupport.Get<TextBox>(sp, "txtRoot");
				bool bClosed = false;
				sp.FormClosing += delegate { bClosed = true; };
				// Each OK click runs from the dialog's own message loop, and the state after it is noted.
				Action<Action> OK = set =>
				{
					set();
					TestSupport.Get<Button>(sp, "btnOK").PerformClick();
					lstSteps.Add(bClosed + "|" + sp.txtTempLocation.Text + "|" + rbManager.strOverrideRoot);
				};
				using (Dialogs dlg = new Dialogs())
				{
					dlg.OnForm = f => f.BeginInvoke((MethodInvoker)delegate
					{
						OK(() => { TestSupport.Get<CheckBox>(sp, "chkDebug").Checked = true; sp.txtTempLocation.Text = " "; });
						OK(() => sp.txtTempLocation.Text = Path.Combine(strHome, "Temp"));
						OK(() => { sp.txtTempLocation.Text = strDir; TestSupport.Get<CheckBox>(sp, "cbOverrideDR").Checked = true; txtRoot.Text = " "; });
						OK(() => txtRoot.Text = "Folder1");
						if (!bClosed)
							sp.Close();
					});
					TestSupport.Call(frm, "btnLocalAdvanced_Click", null, EventArgs.Empty);
					lstTexts = dlg.Texts;
				}
				// The other Advanced button shows the same dialog; Cancel leaves the override.
				using (Dialogs dlg = new Dialogs())
				{
					dlg.OnForm = f => f.BeginInvoke((MethodInvoker)delegate
					{
						txtRoot.Text = "Folder2";
						TestSupport.Get<Button>(sp, "btnCancel").PerformClick();
					});
					TestSupport.Call(frm, "btnAdvanced_Click", null, EventArgs.Empty);
				}
			}
			Assert.Equal(new[] { "Please choose a valid Temp Location", "Please choose a valid Temp Location", "Please enter a valid User Root Folder" }, lstTexts);
			Assert.Equal(new[] { "False| |Stale", "False||Stale", "False|" + strDir + "|", "True|" + strDir + "|Folder1" }, lstSteps);
			Assert.Equal("Folder1", rbManager.strOverrideRoot);
			// Debug mode took effect on the first click, before any check.
			Assert.Equal("True", Manager.RestoreDevLog);
			Assert.Equal(3, Manager.RestoreLogLevel);
		}

		[Fact]
		public void RestartTrueCopiesTheCatalogBackAndResumesAtOnce()
		{
			// An earlier restore left an Access catalog in its temp folder and asked for a restart.
			string strTempLoca = Directory.CreateDirectory(Path.Combine(strDir, "TempLoca")).FullName;
			string strRoot = Directory.CreateDirectory(Path.Combine(strDir, "Root")).FullName;
			string strDBPath = Path.Combine(strDir, "backup.mdb");
			TestSupport.Sql(Path.Combine(strTempLoca, "backup.mdb"), "CREATE TABLE [Catalog] ([ID] INTEGER PRIMARY KEY, [Restore] INTEGER)");
			Directory.CreateDirectory(@"C:\Temp");
			File.WriteAllText(ConfigDB, "[Login]\r\nDBType=0\r\nDBPath=" + strDBPath + "\r\nTempLoca=" + strTempLoca +
				"\r\nIsLocal=True\r\nRoot=" + strRoot + "\r\nRestart=True\r\n");

			frmEncryptionKey frm = new frmEncryptionKey();
			using (Dialogs dlg = new Dialogs())
			{
				frm.Show();
				Application.DoEvents();
				Assert.Empty(dlg.Texts);
			}
			Assert.True(frm.IsDisposed);
			Assert.Equal(Path.GetFullPath(ConfigDB), Path.GetFullPath(Manager.iniConfigDBpath));
			Assert.Equal("False", new IniFile(ConfigDB).IniReadValue("Login", "Restart"));
			Assert.True(File.Exists(strDBPath));
			Assert.False(File.Exists(Path.Combine(strTempLoca, "backup.mdb")));
			Assert.Equal(strRoot, TestSupport.Get<TextBox>(frm, "txtRoot").Text);
			// RBRestore.exe (not part of this project) was tried, and Load carried on without it.
			string strLog = File.ReadAllText(rbManager.AppendBS(rbManager.LogFolderPath) + "Disaster.log");
			Assert.Contains("Process.Start()3...", strLog);
			Assert.Contains("Process.End()4...", strLog);
		}

		// A SQL catalog backup set: the backup in a zip entry "rbbackup.baksql" (the name the code
		// restores from), the zip encrypted with method 0 as CryptoTests makes it (the first
		// method the restore tries, which keeps the test short).
		static byte[] WriteSet(string strRoot, string strFolder, DateTime dtWritten)
		{
			byte[] data = Encoding.ASCII.GetBytes("SQL backup " + strFolder);
			string strFile = Path.Combine(Directory.CreateDirectory(Path.Combine(strRoot, strFolder)).FullName, "backup!mdf1." + strFolder);
			File.WriteAllBytes(strFile, CryptoTests.Encrypt(0, CryptoTests.Zip(data, rbManager.CheckandAddKeyLength(Key, 0), false, "rbbackup.baksql", null), Key));
			File.SetLastWriteTime(strFile, dtWritten);
			return data;
		}

		[Fact]
		public void SqlRestoreNamesEachMissingFieldThenFailsWithNoServerAndRecordsTheSettings()
		{
			string strRoot = Directory.CreateDirectory(Path.Combine(strDir, "Root")).FullName;
			WriteSet(strRoot, "Folder1", new DateTime(2024, 1, 1));
			byte[] newest = WriteSet(strRoot, "Folder2", new DateTime(2024, 2, 1));
			// This machine has no SQL Server: the default instance is registered, and removed again.
			const string strServerKey = @"SOFTWARE\Microsoft\Microsoft SQL Server";
			Assert.Null(Registry.LocalMachine.OpenSubKey(strServerKey));
			try
			{
				using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(strServerKey + @"\Instance Names\SQL"))
					rk.SetValue("MSSQLSERVER", "MSSQL15.MSSQLSERVER");
				using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(strServerKey + @"\MSSQL15.MSSQLSERVER\MSSQLServer"))
					rk.SetValue("BackupDirectory", @"C:\SQL\Backup");

				using (frmEncryptionKey frm = new frmEncryptionKey())
				{
					// Under the runner Load ends in the local mode "Ser" (see StartTests).
					frm.Show();
					Application.DoEvents();
					TestSupport.Get<RadioButton>(frm, "rdManualBtn").Checked = true;
					Next(frm);
					TestSupport.Get<TextBox>(frm, "txtRoot").Text = strRoot;
					TestSupport.Get<TextBox>(frm, "txtEncryptionKey").Text = Key;
					TestSupport.Get<RadioButton>(frm, "rbSQL").Checked = true;
					TestSupport.Get<RadioButton>(frm, "rbUseSQLAuthendication").Checked = true;
					// GetInstances listed the registered instance; the user clears the fields and
					// fills them in again one by one, clicking Next each time.
					ComboBox cmbInstances = TestSupport.Get<ComboBox>(frm, "cmbListofInstances");
					Assert.Equal(Environment.MachineName, cmbInstances.Text);
					TextBox[] txtFields = new[] { "txtSQLDatabase", "txtSQLDataFilePath", "txtSQLUsername", "txtSQLPassword" }.Select(s => TestSupport.Get<TextBox>(frm, s)).ToArray();
					string[] strValues = { "RBBACKUP", @"C:\SQL\DATA", "sa", "pw" };
					List<string> lstTexts;
					using (Dialogs dlg = new Dialogs())
					{
						cmbInstances.Text = "";
						foreach (TextBox txt in txtFields)
							txt.Text = "";
						Next(frm);
						cmbInstances.Text = Environment.MachineName;
						for (int i = 0; i < txtFields.Length; i++)
						{
							txtFields[i].Text = "";
							Next(frm);
							txtFields[i].Text = strValues[i];
						}
						lstTexts = dlg.Texts;
					}
					Assert.Equal(new[] { "Please enter a valid SQL ServerName", "Please enter a valid SQL Database", "Please enter a valid SQL DataFilePath", "Please enter a valid SQL Username", "Please enter a valid SQL Password" }, lstTexts);

					// The restore: no server answers, so RestoreDatabase fails after ADO's 15 s
					// connection timeout, and RestoreDatabaseBase at once.
					int iStatus = Application.OpenForms.OfType<frmStatus>().Count();
					Stopwatch sw = Stopwatch.StartNew();
					using (Dialogs dlg = new Dialogs())
					{
						Next(frm);
						lstTexts = dlg.Texts;
					}
					Assert.InRange(sw.Elapsed.TotalSeconds, 0, 60);
					Assert.StartsWith("Unable to restore database.", Assert.Single(lstTexts));
					Assert.True(frm.IsDisposed);
					// The status window shown while the restore ran is gone after it.
					Assert.Equal(iStatus, Application.OpenForms.OfType<frmStatus>().Count());
				}
				// The newest set was decrypted and decompressed into the temp location, and
				// RestoreDatabase (through ADODB) failed on it, then RestoreDatabaseBase.
				Assert.Equal(newest, File.ReadAllBytes(Path.Combine(TempDR, "rbbackup.baksql")));
				Assert.False(File.Exists(Path.Combine(TempDR, "dec1backup.mdf")));
				string strLog = File.ReadAllText(rbManager.AppendBS(rbManager.LogFolderPath) + "Disaster.log");
				Assert.Equal(2, strLog.Split(new[] { "Error in restoring SQL Databases" }, StringSplitOptions.None).Length - 1);
				// SetValuestoINI recorded the settings for a manual restore.
				IniFile ini = new IniFile(ConfigDB);
				string[] strKeys = { "DBType", "DBPath", "DBServer", "DBName", "DBUser", "DBPass", "BatchSize", "RType", "Restart", "IsLocal", "Root", "TempLoca", "DRStatus" };
				Assert.Equal(new[] { "1", rbManager.AppendBS(TempDR) + "rbbackup.baksql", Environment.MachineName, "RBBACKUP", "sa", "pw", "200000", "Ser", "False", "True", strRoot, TempDR, "Failed" },
					strKeys.Select(k => ini.IniReadValue("Login", k)));
				Assert.True(File.Exists(ini.IniReadValue("Login", "DBPath")));
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(strServerKey, false);
			}
		}
	}
}
