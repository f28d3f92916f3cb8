/*
 * Checks that ReadBaseInfo returns the base catalog named in a session file only when that file
 * marks a patch session, and that ApplyBitbackup rebuilds the newer file from a base and an
 * xdelta3 patch. On success ApplyBitbackup removes both inputs; on a failed apply it keeps them.
 * xUnit builds a new instance per test, so each test gets its own temp folder, which also takes
 * the log and is deleted in Dispose.
 */
using System;
using System.IO;
using garleRix;
using Xunit;

namespace rbDisaster.Tests
{
	/// <summary>
	/// ReadBaseInfo (kernel32 GetPrivateProfileString) and ApplyBitbackup (PWCE2A.DLL), served by
	/// the native stand-ins of stubs/native through the dllmap in rbDisaster.exe.config.
	/// </summary>
	public class NativeTests : IDisposable
	{
		readonly string strDir = TestSupport.NewTempDir();

		public NativeTests()
		{
			rbManager.LogFolderPath = strDir;
		}

		public void Dispose()
		{
			Directory.Delete(strDir, true);
		}

		[Fact]
		public void ReadBaseInfoGivesTheBaseOfAPatchSession()
		{
			string strIni = Path.Combine(strDir, "%session$info.ini");
			// Lower-case section and key names with spaces around "=" still match, since
			// GetPrivateProfileString ignores case and trims the value.
			File.WriteAllText(strIni, "[session]\r\npatchmdb = True\r\nBaseMDB=Folder1\\backup!mdb1.Folder1\r\n");
			using (var frm = new frmEncryptionKey())
				Assert.Equal("Folder1\\backup!mdb1.Folder1", frm.ReadBaseInfo(strIni));
		}

		[Fact]
		public void ReadBaseInfoGivesNullWhenNotAPatch()
		{
			string strIni = Path.Combine(strDir, "%session$info.ini");
			// BaseMDB is present here, so the null result comes from PatchMDB being False.
			File.WriteAllText(strIni, "[Session]\r\nPatchMDB=False\r\nBaseMDB=Folder1\\backup!mdb1.Folder1\r\n");
			using (var frm = new frmEncryptionKey())
				Assert.Null(frm.ReadBaseInfo(strIni));
		}

		[Fact]
		public void ApplyBitbackupBuildsTheNewFileAndDeletesTheInputs()
		{
			byte[] bBase = new byte[100000];
			new Random(1).NextBytes(bBase);
			byte[] bNew = (byte[])bBase.Clone();
			// Zeroing bytes 5000 to 5299 makes the new file differ from the base only in that
			// span, and the patch must reproduce it exactly.
			Array.Clear(bNew, 5000, 300);
			string strBase = Path.Combine(strDir, "base.mdb");
			string strNew = Path.Combine(strDir, "new.mdb");
			string strPatch = Path.Combine(strDir, "patch.mdb");
			string strDest = Path.Combine(strDir, "dest.mdb");
			File.WriteAllBytes(strBase, bBase);
			File.WriteAllBytes(strNew, bNew);
			TestSupport.MakePatch(strBase, strNew, strPatch);

			using (var frm = new frmEncryptionKey())
				Assert.True(frm.ApplyBitbackup(strBase, strPatch, strDest));
			Assert.Equal(bNew, File.ReadAllBytes(strDest));
			Assert.False(File.Exists(strBase));
			Assert.False(File.Exists(strPatch));
		}

		[Fact]
		public void ApplyBitbackupFailsOnADamagedPatchAndKeepsTheInputs()
		{
			string strBase = Path.Combine(strDir, "base.mdb");
			string strPatch = Path.Combine(strDir, "patch.mdb");
			File.WriteAllText(strBase, "base file");
			// Plain text is no valid patch, so the apply fails before either input is deleted.
			File.WriteAllText(strPatch, "not a patch");

			using (var frm = new frmEncryptionKey())
				Assert.False(frm.ApplyBitbackup(strBase, strPatch, Path.Combine(strDir, "dest.mdb")));
			Assert.True(File.Exists(strBase));
			Assert.True(File.Exists(strPatch));
		}
	}
}
