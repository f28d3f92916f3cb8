using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using garleRix;
using ICSharpCode.SharpZipLib.Zip;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Xunit;

namespace rbDisaster.Tests
{
	/// <summary>
	/// Decrypting and unzipping catalogs (rbManager.DecryptFile, rbManager.DecompressFile). The
	/// encrypted files are made here as cCryptoSys and rbManager read them (method 0 the key's
	/// bytes XORed over the file; the others CBC with a zero IV and PKCS#7 padding), with the
	/// framework's DES/3DES/AES and BouncyCastle's Blowfish.
	/// </summary>
	public class CryptoTests : IDisposable
	{
		const string Key = "Catalog-Key";
		static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
		readonly string strDir = TestSupport.NewTempDir();

		public CryptoTests()
		{
			rbManager.LogFolderPath = strDir;
		}

		public void Dispose()
		{
			Directory.Delete(strDir, true);
		}

		// Method numbers as rbManager.DecryptFile takes them; the text key is padded as the
		// program pads it, then cut or filled with zero bytes to the cipher's key length.
		internal static byte[] Encrypt(int iMethod, byte[] plain, string strTextKey)
		{
			byte[] key = Latin1.GetBytes(rbManager.CheckandAddKeyLength(strTextKey, iMethod));
			if (iMethod == 0)
			{
				byte[] data = (byte[])plain.Clone();
				for (int i = 0; i < data.Length; i++)
					data[i] ^= key[i % key.Length];
				return data;
			}
			Array.Resize(ref key, new[] { 0, 0, 8, 24, 16, 16, 24, 32 }[iMethod]);
			if (iMethod == 4)
			{
				PaddedBufferedBlockCipher bf = new PaddedBufferedBlockCipher(new CbcBlockCipher(new BlowfishEngine()), new Pkcs7Padding());
				bf.Init(true, new ParametersWithIV(new KeyParameter(key), new byte[8]));
				return bf.DoFinal(plain);
			}
			SymmetricAlgorithm alg = iMethod == 2 ? DES.Create() : iMethod == 3 ? (SymmetricAlgorithm)TripleDES.Create() : Aes.Create();
			using (ICryptoTransform enc = alg.CreateEncryptor(key, new byte[alg.BlockSize / 8]))
				return enc.TransformFinalBlock(plain, 0, plain.Length);
		}

		static byte[] Catalog()
		{
			byte[] data = new byte[50000];
			new Random(3).NextBytes(data);
			return data;
		}

		// A zip holding one file (backup.mdb); ZipCrypto with the password's Latin-1 bytes, or AES-256.
		internal static byte[] Zip(byte[] data, string strPassword, bool bAes, string strEntry = "backup.mdb", string strComment = "Folder1\\backup!mdb1.Folder1")
		{
			MemoryStream ms = new MemoryStream();
			using (ZipOutputStream zos = new ZipOutputStream(ms, StringCodec.Default.WithZipCryptoEncoding(Latin1)))
			{
				zos.Password = strPassword;
				zos.PutNextEntry(new ZipEntry(strEntry) { Comment = strComment, AESKeySize = bAes ? 256 : 0 });
				zos.Write(data, 0, data.Length);
			}
			return ms.ToArray();
		}

		string Write(string strName, byte[] data)
		{
			string strPath = Path.Combine(strDir, strName);
			File.WriteAllBytes(strPath, data);
			return strPath;
		}

		[Theory]
		[InlineData(0)]
		[InlineData(2)]
		[InlineData(3)]
		[InlineData(4)]
		[InlineData(5)]
		[InlineData(6)]
		[InlineData(7)]
		public void CatalogEncryptedWithEachMethodDecryptsWithThatMethod(int iMethod)
		{
			string strEnc = Write("backup!mdb1.Folder1", Encrypt(iMethod, Catalog(), Key));
			string strDec = Path.Combine(strDir, "dec1backup.mdb");

			Assert.True(rbManager.DecryptFile(strEnc, strDec, Key, iMethod, true, false, Key));
			Assert.Equal(Catalog(), File.ReadAllBytes(strDec));
		}

		[Fact]
		public void TryingEveryMethodFindsTheOneThatGivesAZip()
		{
			string strEnc = Write("backup!mdb1.Folder1", Encrypt(3, Zip(Catalog(), Key, false), Key));
			string strDec = Path.Combine(strDir, "dec1backup.mdb");

			// The order the form tries them in: XOR gives no zip, DES a bad padding, 3DES the zip.
			int iFound = -1;
			foreach (int iMethod in new[] { 0, 2, 3, 4, 5, 6, 7 })
			{
				if (rbManager.DecryptFile(strEnc, strDec, Key, iMethod, true, true, Key))
				{
					iFound = iMethod;
					break;
				}
			}
			Assert.Equal(3, iFound);
		}

		[Fact]
		public void WrongKeyFailsAndLeavesNeitherADecryptedFileNorTheKey()
		{
			string strEnc = Write("backup!mdb1.Folder1", Encrypt(7, Catalog(), Key));
			string strDec = Path.Combine(strDir, "dec1backup.mdb");

			Assert.False(rbManager.DecryptFile(strEnc, strDec, "Other-Key", 7, true, false, "Other-Key"));
			Assert.False(File.Exists(strDec));
			// The keys written for the rbDecrypt.exe helper are removed once it has run.
			Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rbDecrypt.ini")));
		}

		[Fact]
		public void AFreeNameIsFoundForAFileWhoseNameHasAnUnderscore()
		{
			string strFile = Write("backup_new.mdb", new byte[0]);
			rbManager rbMan = new rbManager();
			using (TestSupport.Get<ServerParam>(rbMan, "frmMyServer"))
				Assert.Equal("backup_new_1.mdb", rbMan.ChecktFileNameExists(strFile));
		}

		[Fact]
		public void ZeroSizeFileIsCopied()
		{
			string strEnc = Write("backup!mdb1.Folder1", new byte[0]);
			string strDec = Path.Combine(strDir, "dec1backup.mdb");

			Assert.True(rbManager.DecryptFile(strEnc, strDec, Key, 7, true, false, Key));
			Assert.Equal(0, new FileInfo(strDec).Length);
		}

		// A text key comes padded with 'Û' to the method's length (ZipCrypto archive); a hex key
		// comes as the text its hex digits give (AES archive).
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void TextKeyPaddedWithFillerAndHexKeyBothUnzip(bool bHexKey)
		{
			string strKey = bHexKey ? rbManager.ConvertKeytoText("436174616C6F672D4B6579") : rbManager.CheckandAddKeyLength("abc", 2);
			string strZip = Write("dec1backup.mdb", Zip(Catalog(), bHexKey ? Key : "abc\u00DB\u00DB\u00DB\u00DB\u00DB", bHexKey));
			string strOut = Path.Combine(strDir, "out");
			Directory.CreateDirectory(strOut);
			string strFile = null, strComment = null, strError = null;

			Assert.True(rbManager.DecompressFile(strZip, strOut, strKey, ref strFile, ref strComment, ref strError), strError);
			Assert.Equal("backup.mdb", strFile);
			Assert.Equal("Folder1\\backup!mdb1.Folder1", strComment);
			Assert.Equal(Catalog(), File.ReadAllBytes(Path.Combine(strOut, strFile)));
		}

		// Text as the client stores it in its catalog: DES with clsDESBytesClass's own key and IV, in hex.
		internal static string DesHex(string strText)
		{
			const BindingFlags Private = BindingFlags.Static | BindingFlags.NonPublic;
			byte[] key = (byte[])typeof(DESBytes.clsDESBytesClass).GetField("DesKey", Private).GetValue(null);
			byte[] iv = (byte[])typeof(DESBytes.clsDESBytesClass).GetField("DesIV", Private).GetValue(null);
			byte[] plain = Latin1.GetBytes(strText);
			using (ICryptoTransform enc = DES.Create().CreateEncryptor(key, iv))
				return BitConverter.ToString(enc.TransformFinalBlock(plain, 0, plain.Length)).Replace("-", "");
		}
	}
}
