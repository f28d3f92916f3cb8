// Stand-in for Xceed.Zip (part of the Xceed Zip for .NET library): opens a zip archive and copies
// its files out, handing on to SharpZipLib. The password is the Latin-1 bytes of
// DefaultDecryptionPassword, for ZipCrypto entries (through SharpZipLib) and for WinZip AES
// entries (read here, since SharpZipLib takes an AES password as UTF-8).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;
using Xceed.FileSystem;

namespace Xceed.Zip
{
	public static class Licenser
	{
		// Only kept: this stand-in needs no licence.
		public static string LicenseKey { get; set; }
	}

	public class ZipArchive
	{
		static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
		readonly string strZipPath;

		// Throws (ZipException) when the file is not a zip archive.
		public ZipArchive(AbstractFile zipFile)
		{
			strZipPath = zipFile.FullName;
			using (ZipFile zf = Open())
				Comment = zf.ZipFileComment;
		}

		public string DefaultDecryptionPassword { get; set; }
		public string Comment { get; private set; }

		public AbstractFile[] GetFiles(bool recursive, params object[] filters)
		{
			if (filters.Length > 0)
				throw new NotSupportedException("File filters are not supported.");
			List<AbstractFile> files = new List<AbstractFile>();
			using (ZipFile zf = Open())
			{
				foreach (ZipEntry entry in zf)
				{
					if (entry.IsFile && (recursive || entry.Name.IndexOf('/') < 0))
						files.Add(new ZippedFile(this, entry.Name, entry.Comment));
				}
			}
			return files.ToArray();
		}

		ZipFile Open()
		{
			// The file is opened for each step only, so the caller can delete it afterwards.
			return new ZipFile(strZipPath, StringCodec.Default.WithZipCryptoEncoding(Latin1));
		}

		// Writes the entry's data to output, checking it (password, CRC or AES code) on the way.
		internal void Extract(string strEntryName, Stream output, Action onBytes)
		{
			using (ZipFile zf = Open())
			{
				ZipEntry entry = zf.GetEntry(strEntryName);
				if (entry.AESKeySize > 0)
				{
					ExtractAes(entry, output, onBytes);
					return;
				}
				zf.Password = DefaultDecryptionPassword;
				Crc32 crc = new Crc32();
				byte[] buffer = new byte[81920];
				using (Stream input = zf.GetInputStream(entry))
				{
					int n;
					while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						crc.Update(new ArraySegment<byte>(buffer, 0, n));
						output.Write(buffer, 0, n);
						onBytes();
					}
				}
				if (crc.Value != entry.Crc)
					throw new ZipException("CRC error in " + entry.Name + " (wrong password or damaged archive)");
			}
		}

		// WinZip AES: salt, 2-byte password check, AES-CTR data (little-endian counter from 1),
		// 10-byte HMAC-SHA1 of the encrypted data; keys from PBKDF2-SHA1, 1000 rounds.
		void ExtractAes(ZipEntry entry, Stream output, Action onBytes)
		{
			int iKeyLen = entry.AESKeySize / 8;
			byte[] password = Latin1.GetBytes(DefaultDecryptionPassword ?? "");
			using (FileStream fs = File.OpenRead(strZipPath))
			{
				fs.Position = entry.Offset;
				byte[] header = ReadExact(fs, 30);
				fs.Position = entry.Offset + 30 + (header[26] | header[27] << 8) + (header[28] | header[29] << 8);
				byte[] salt = ReadExact(fs, iKeyLen / 2);
				byte[] check = ReadExact(fs, 2);
				byte[] keys = new Rfc2898DeriveBytes(password, salt, 1000).GetBytes(2 * iKeyLen + 2);
				if (keys[2 * iKeyLen] != check[0] || keys[2 * iKeyLen + 1] != check[1])
					throw new ZipException("Invalid password for " + entry.Name);

				byte[] aesKey = new byte[iKeyLen], macKey = new byte[iKeyLen];
				Array.Copy(keys, 0, aesKey, 0, iKeyLen);
				Array.Copy(keys, iKeyLen, macKey, 0, iKeyLen);
				Aes aes = Aes.Create();
				aes.Mode = CipherMode.ECB;
				aes.Padding = PaddingMode.None;
				ICryptoTransform ecb = aes.CreateEncryptor(aesKey, null);
				HMACSHA1 mac = new HMACSHA1(macKey);
				Inflater inflater = entry.CompressionMethod == CompressionMethod.Deflated ? new Inflater(true) : null;

				byte[] counter = new byte[16], stream = new byte[16], buffer = new byte[81920], plain = new byte[81920];
				long lCounter = 0;
				int iPos = 16;
				long lLeft = entry.CompressedSize - salt.Length - 2 - 10;
				while (lLeft > 0)
				{
					int n = fs.Read(buffer, 0, (int)Math.Min(buffer.Length, lLeft));
					if (n <= 0)
						throw new ZipException("Unexpected end of " + entry.Name);
					lLeft -= n;
					mac.TransformBlock(buffer, 0, n, null, 0);
					for (int i = 0; i < n; i++)
					{
						if (iPos == 16)
						{
							BitConverter.GetBytes(++lCounter).CopyTo(counter, 0);
							ecb.TransformBlock(counter, 0, 16, stream, 0);
							iPos = 0;
						}
						buffer[i] ^= stream[iPos++];
					}
					if (inflater == null)
						output.Write(buffer, 0, n);
					else
					{
						inflater.SetInput(buffer, 0, n);
						int k;
						while ((k = inflater.Inflate(plain)) > 0)
							output.Write(plain, 0, k);
					}
					onBytes();
				}
				mac.TransformFinalBlock(new byte[0], 0, 0);
				byte[] code = ReadExact(fs, 10);
				for (int i = 0; i < 10; i++)
				{
					if (code[i] != mac.Hash[i])
						throw new ZipException("Authentication code mismatch in " + entry.Name);
				}
			}
		}

		static byte[] ReadExact(Stream s, int iCount)
		{
			byte[] data = new byte[iCount];
			int iRead = 0, n;
			while (iRead < iCount && (n = s.Read(data, iRead, iCount - iRead)) > 0)
				iRead += n;
			if (iRead < iCount)
				throw new ZipException("Unexpected end of archive");
			return data;
		}
	}

	public class ZippedFile : AbstractFile
	{
		readonly ZipArchive oArchive;

		internal ZippedFile(ZipArchive archive, string strEntryName, string strComment)
		{
			oArchive = archive;
			FullName = strEntryName;
			Comment = strComment;
		}

		public string Comment { get; private set; }

		// The entry's name without its folders; the file is copied into destFolder under it.
		public override string Name
		{
			get { return FullName.Substring(FullName.LastIndexOf('/') + 1); }
		}

		// The file is written under a temporary name and only renamed when its data checked out,
		// so a wrong password leaves nothing behind. A failure raises ItemException, then throws.
		public void CopyTo(FileSystemEvents events, object userData, AbstractFolder destFolder, bool replaceExisting)
		{
			string strDest = Path.Combine(destFolder.FullName, Name);
			string strTemp = strDest + ".part";
			try
			{
				if (events != null)
					events.OnItemProgression(this, userData);
				if (File.Exists(strDest) && !replaceExisting)
					throw new IOException("The file already exists: " + strDest);
				using (FileStream output = new FileStream(strTemp, FileMode.Create))
				{
					oArchive.Extract(FullName, output, delegate
					{
						if (events != null)
							events.OnByteProgression(this, userData);
					});
				}
				File.Delete(strDest);
				File.Move(strTemp, strDest);
			}
			catch (Exception ex)
			{
				if (File.Exists(strTemp))
					File.Delete(strTemp);
				if (events != null)
					events.OnItemException(this, userData, ex);
				throw;
			}
		}
	}
}
