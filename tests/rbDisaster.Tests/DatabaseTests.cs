/*
 * Each test works on its own catalog file, where rows 1 and 2 are flagged for restore (-1) and row
 * 3 is not. A test points Manager.DBPath, and rbRestore or the form, at that file and runs one
 * job, either directly or by reflection through TestSupport. It then reads the file back with
 * plain SQL, or reads the log, to check the result. The instance test writes SQL Server keys into
 * the local-machine registry and removes the whole key tree in finally.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using garleRix;
using Xunit;

namespace rbDisaster.Tests
{
	/// <summary>
	/// The catalog database jobs: an Access catalog (an SQLite file under the Jet stand-in) and the SQL
	/// Server instances in the registry.
	/// </summary>
	public class DatabaseTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own folder, and Dispose deletes it, so logs and catalogs do not carry
		/// over from one test to the next.
		/// </summary>
		readonly string strDir = TestSupport.NewTempDir();
		readonly string strCatalog;

		public DatabaseTests()
		{
			// The log goes into the test folder, where Log() reads it back. DBType 0 selects the
			// Access catalog.
			rbManager.LogFolderPath = strDir;
			Manager.DBType = 0;
			strCatalog = Path.Combine(strDir, "backup.mdb");
			// Two flagged rows mean the update must change something: the count of non-zero rows
			// goes from 2 to 0.
			TestSupport.Sql(strCatalog, "CREATE TABLE [Catalog] ([ID] INTEGER PRIMARY KEY, [Restore] INTEGER); INSERT INTO [Catalog] VALUES (1, -1), (2, -1), (3, 0)");
		}

		public void Dispose()
		{
			Directory.Delete(strDir, true);
		}

		string Log()
		{
			return File.ReadAllText(Path.Combine(strDir, "Disaster.log"));
		}

		[Fact]
		public void UpdateDataClearsTheRestoreFlagsOfTheCatalog()
		{
			// As btnNext_Click does after an Access catalog was restored.
			rbRestore rbRest = new rbRestore();
			// Both _DBPath and Manager.DBPath are set before InitiateConnection, and the log must
			// then show the connection opened.
			rbRest._DBPath = strCatalog;
			Manager.DBPath = strCatalog;
			rbRest.InitiateConnection();
			rbRest.Update_Data("Update [Catalog] Set [Restore] = 0");
			Assert.Contains("oleDB opened.", Log());
			Assert.Equal(0L, TestSupport.Sql(strCatalog, "SELECT COUNT(*) FROM [Catalog] WHERE [Restore] <> 0"));
		}

		[Fact]
		public void UpdateColumnsAddsTheDependentFolderColumnsToTheCatalog()
		{
			rbRestore rbRest = new rbRestore();
			Manager.DBPath = strCatalog;
			TestSupport.Call(rbRest, "UpdateColumns");
			// The count reaches 6 only when all four added columns sit beside ID and Restore; each
			// missing one lowers it.
			Assert.Equal(6L, TestSupport.Sql(strCatalog, "SELECT COUNT(*) FROM pragma_table_info('Catalog') WHERE name IN ('ID', 'Restore', 'DependentFolder', 'DependentSN', 'ProcessStage', 'Delete')"));
		}

		[Fact]
		public void CheckDBConnectionOpensOnlyAnExistingCatalog()
		{
			using (frmEncryptionKey frm = new frmEncryptionKey(1))
			{
				Manager.DBPath = strCatalog;
				Assert.True((bool)TestSupport.Call(frm, "CheckDBConnection"));
				Manager.DBPath = Path.Combine(strDir, "none.mdb");
				Assert.False((bool)TestSupport.Call(frm, "CheckDBConnection"));
			}
		}

		[Fact]
		public void GetInstancesListsTheRegisteredInstancesAndSelectsTheFirst()
		{
			// This machine has no SQL Server: the test registers two instances with their backup
			// folders, and removes them again.
			const string strServerKey = @"SOFTWARE\Microsoft\Microsoft SQL Server";
			// Requiring the key to be absent first means the finally block deletes only keys this
			// test created.
			Assert.Null(Registry.LocalMachine.OpenSubKey(strServerKey));
			try
			{
				foreach (string strName in new[] { "MSSQLSERVER", "SQLEXPRESS" })
				{
					using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(strServerKey + @"\Instance Names\SQL"))
						rk.SetValue(strName, "MSSQL15." + strName);
					using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(strServerKey + @"\MSSQL15." + strName + @"\MSSQLServer"))
						rk.SetValue("BackupDirectory", @"C:\SQL\" + strName + @"\Backup");
				}

				using (frmEncryptionKey frm = new frmEncryptionKey(1))
				{
					frm.GetInstances();
					DataTable dt = (DataTable)TestSupport.Get<ComboBox>(frm, "cmbListofInstances").DataSource;
					// Sorting by Value keeps the check independent of read order. The default
					// instance shows as the bare machine name, and a named one as machine\name.
					Assert.Equal(new[] { Environment.MachineName, Environment.MachineName + @"\SQLEXPRESS" }, dt.Select("", "Value").Select(r => (string)r["Value"]));
					// Binding selects the first instance, whose data folder is read from the registry.
					Assert.Equal((string)dt.Rows[0]["Value"], TestSupport.Get<TextBox>(frm, "txtSQLServerName").Text);
					Assert.Equal(@"C:\SQL\" + dt.Rows[0]["Data"] + @"\DATA", TestSupport.Get<TextBox>(frm, "txtSQLDataFilePath").Text);
				}
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(strServerKey, false);
			}
		}
	}
}
