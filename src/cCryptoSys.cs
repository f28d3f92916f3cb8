using System;
using System.IO;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Xceed.FileSystem;
using Xceed.Zip;

namespace RBSysLibNet82
{
	/// <summary>
	/// The product's decryption and unzip routines for catalogs, keys and key files. Text and keys
	/// are handled as Latin-1: one byte per character.
	/// </summary>
	public class cCryptoSys
	{
		static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

		/// <summary>
		/// XORs the key's characters over the text in turn; applying it twice gives the text back.
		/// </summary>
		public string DxxDecrypt(string strInput, string strKey)
		{
			if (string.IsNullOrEmpty(strInput) || string.IsNullOrEmpty(strKey))
				return strInput;
			char[] ch = strInput.ToCharArray();
			for (int i = 0; i < ch.Length; i++)
				ch[i] = (char)(ch[i] ^ strKey[i % strKey.Length]);
			return new string(ch);
		}

		/// <summary>
		/// Two hex digits per character code, e.g. "DB" gives "Û".
		/// </summary>
		public string HexToString(ref string strHex)
		{
			return Latin1.GetString(HexToBytes(strHex));
		}

		/// <summary>
		/// Each character code as two upper-case hex digits, e.g. "Û" gives "DB".
		/// </summary>
		public string StringToHex(ref string strText)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in strText)
			{
				if (c > 0xFF)
					throw new ArgumentException("Not a Latin-1 character: " + c);
				sb.Append(((int)c).ToString("X2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Method 0: the key's Latin-1 bytes XORed over the file, repeated. Returns 0 on success,
		/// else non-zero with the reason in strKeyError.
		/// </summary>
		public int DecryptFile(string strSource, string strDest, string strKey, ref string strKeyError)
		{
			if (string.IsNullOrEmpty(strKey))
			{
				strKeyError = "The key is empty";
				return -1;
			}
			byte[] key = Latin1.GetBytes(strKey);
			bool bWriting = false;
			try
			{
				using (FileStream input = File.OpenRead(strSource))
				using (FileStream output = new FileStream(strDest, FileMode.Create))
				{
					bWriting = true;
					byte[] buffer = new byte[81920];
					long lPos = 0;
					int n;
					while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						for (int i = 0; i < n; i++, lPos++)
							buffer[i] ^= key[lPos % key.Length];
						output.Write(buffer, 0, n);
					}
				}
				return 0;
			}
			catch (Exception ex)
			{
				strKeyError = ex.Message;
				if (bWriting && File.Exists(strDest))
					File.Delete(strDest);
				return -2;
			}
		}

		/// <summary>
		/// Methods 0..5 = DES, 3DES, Blowfish, AES-128, AES-192, AES-256, in CBC mode with an IV of
		/// zero bytes and PKCS#7 padding (bPadding). The key is given in hex; its bytes are cut or
		/// filled with zero bytes to the cipher's key length (8, 24, 16, 16, 24, 32), as
		/// "openssl enc -d -CIPHER-cbc -K HEX -iv 0 -nosalt" reads it.
		/// Returns false on success and true on failure. The output is written under a temporary
		/// name and renamed only once the padding checked out, and on failure an existing strDest is
		/// removed too (bOverwrite), so no file at strDest can be taken for a success.
		/// </summary>
		public bool DecryptFile(ref short iMethod, ref string strSource, ref string strDest, ref bool bOverwrite, ref string strHexKey, ref bool bPadding)
		{
			string strTemp = strDest + ".part";
			try
			{
				IBlockCipher engine;
				int iKeyLen;
				switch (iMethod)
				{
					case 0: engine = new DesEngine(); iKeyLen = 8; break;
					case 1: engine = new DesEdeEngine(); iKeyLen = 24; break;
					case 2: engine = new BlowfishEngine(); iKeyLen = 16; break;
					case 3: engine = new AesEngine(); iKeyLen = 16; break;
					case 4: engine = new AesEngine(); iKeyLen = 24; break;
					case 5: engine = new AesEngine(); iKeyLen = 32; break;
					default: throw new ArgumentException("Unknown encryption method " + iMethod);
				}
				if (File.Exists(strDest) && !bOverwrite)
				{
					garleRix.rbManager.WriteLog("cCryptoSys.DecryptFile() : the file already exists: " + strDest, 0);
					return true;
				}
				byte[] hex = HexToBytes(strHexKey);
				byte[] key = new byte[iKeyLen];
				Array.Copy(hex, key, Math.Min(hex.Length, iKeyLen));

				BufferedBlockCipher cipher = bPadding
					? new PaddedBufferedBlockCipher(new CbcBlockCipher(engine), new Pkcs7Padding())
					: new BufferedBlockCipher(new CbcBlockCipher(engine));
				cipher.Init(false, new ParametersWithIV(new KeyParameter(key), new byte[engine.GetBlockSize()]));

				using (FileStream input = File.OpenRead(strSource))
				using (FileStream output = new FileStream(strTemp, FileMode.Create))
				{
					byte[] buffer = new byte[81920];
					byte[] plain = new byte[buffer.Length + 64];
					int n;
					while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
						output.Write(plain, 0, cipher.ProcessBytes(buffer, 0, n, plain, 0));
					output.Write(plain, 0, cipher.DoFinal(plain, 0));
				}
				if (File.Exists(strDest))
					File.Delete(strDest);
				File.Move(strTemp, strDest);
				return false;
			}
			catch (Exception ex)
			{
				// A bad padding (InvalidCipherTextException) means a wrong key or method.
				if (File.Exists(strTemp))
					File.Delete(strTemp);
				if (File.Exists(strDest))
					File.Delete(strDest);
				garleRix.rbManager.WriteLog("cCryptoSys.DecryptFile() : " + ex.Message, 0);
				return true;
			}
		}

		/// <summary>
		/// Extracts every file of the zip archive strSource into strDestFolder, with strKey's Latin-1
		/// bytes as the password (ZipCrypto or AES). strUnzipFile gets the extracted file's name in
		/// strDestFolder and strComment its entry comment (for a patch catalog, its base catalog).
		/// False with the reason in strError for a wrong password or a file that is not a zip.
		/// </summary>
		public bool Unzip(string strSource, string strDestFolder, string strKey, ref string strUnzipFile, ref string strComment, ref string strError)
		{
			try
			{
				ZipArchive oArchive = new ZipArchive(new DiskFile(strSource));
				oArchive.DefaultDecryptionPassword = strKey;
				DiskFolder oFolder = new DiskFolder(strDestFolder);
				AbstractFile[] files = oArchive.GetFiles(true);
				if (files.Length == 0)
				{
					strError = "The archive holds no file: " + strSource;
					return false;
				}
				foreach (ZippedFile oFile in files)
				{
					oFile.CopyTo(null, null, oFolder, true);
					strUnzipFile = oFile.Name;
					strComment = oFile.Comment;
				}
				return true;
			}
			catch (Exception ex)
			{
				strError = ex.Message;
				return false;
			}
		}

		internal static byte[] HexToBytes(string strHex)
		{
			if (strHex.Length % 2 != 0)
				throw new FormatException("Hex text of odd length");
			byte[] data = new byte[strHex.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = Convert.ToByte(strHex.Substring(2 * i, 2), 16);
			return data;
		}
	}
}
