// Stand-in for the FTP client class of the Dart PowerTCP FTP library (Dart.PowerTCP.Ftp.Ftp):
// own code over TcpClient, only the members the restore agent calls. The login itself is done by
// the caller with SendCommand; Server, ServerPort, Username, Password and Account are only kept.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Dart.PowerTCP.Ftp
{
	public class Ftp
	{
		public string Server;
		public int ServerPort = 21;
		public string Username;
		public string Password;
		public string Account;
		/// <summary>Data connections use PASV. The code only ever sets this to true; active mode is not provided.</summary>
		public bool Passive = true;
		/// <summary>Seconds to wait for the server when connecting and on every read.</summary>
		public int Timeout = 30;
		/// <summary>Transfer type, sent as TYPE I before SIZE and RETR.</summary>
		public FileType FileType = FileType.Binary;
		/// <summary>When true, Get resumes a partial local file with REST.</summary>
		public bool Restart;

		static readonly Encoding encLatin1 = Encoding.GetEncoding(28591);
		TcpClient tcpControl;
		NetworkStream stmControl;
		StreamReader srControl;

		public bool Connected
		{
			get { return tcpControl != null && tcpControl.Connected; }
		}

		/// <summary>Opens the control connection (closing any earlier one) and returns the greeting.</summary>
		public Response RawConnect(string strServer, int iPort)
		{
			Disconnect();
			tcpControl = Open(strServer, iPort);
			stmControl = tcpControl.GetStream();
			srControl = new StreamReader(stmControl, encLatin1);
			string strReply = ReadReply();
			int iCode;
			int.TryParse(strReply.Substring(0, Math.Min(3, strReply.Length)), out iCode);
			return new Response(iCode, strReply);
		}

		/// <summary>Sends one command and returns the whole reply text, whatever its code.</summary>
		public string SendCommand(string strCommand)
		{
			if (!Connected)
				throw new InvalidOperationException("Not connected to the server.");
			byte[] buf = encLatin1.GetBytes(strCommand + "\r\n");
			stmControl.Write(buf, 0, buf.Length);
			return ReadReply();
		}

		/// <summary>Lists the entries matching strListSpec with LIST. The callers read Type and
		/// TimeStamp whichever bFull they pass, so both ask for the full Unix-style listing.</summary>
		public Listing List(string strListSpec, bool bFull)
		{
			string strText;
			using (TcpClient tcpData = OpenTransfer(strListSpec == "" ? "LIST" : "LIST " + strListSpec))
			using (StreamReader sr = new StreamReader(tcpData.GetStream(), encLatin1))
				strText = sr.ReadToEnd();
			EndTransfer();
			return new Listing(strText);
		}

		/// <summary>Downloads strRemote to strLocal; with Restart set, a partial local file is continued.</summary>
		public FtpFile Get(string strRemote, string strLocal)
		{
			Command("TYPE I", '2');
			long lOffset = 0;
			if (Restart && File.Exists(strLocal))
				lOffset = new FileInfo(strLocal).Length;
			if (lOffset > 0)
				Command("REST " + lOffset, '3');
			using (TcpClient tcpData = OpenTransfer("RETR " + strRemote))
			using (FileStream fs = new FileStream(strLocal, lOffset > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write))
				tcpData.GetStream().CopyTo(fs);
			EndTransfer();
			return new FtpFile();
		}

		/// <summary>Size of strRemote in bytes, from SIZE.</summary>
		public long GetSize(string strRemote)
		{
			Command("TYPE I", '2');
			string strReply = Command("SIZE " + strRemote, '2');
			return long.Parse(strReply.Substring(4).Trim());
		}

		/// <summary>Sends QUIT and closes the control connection.</summary>
		public void Close()
		{
			try
			{
				if (Connected) SendCommand("QUIT");
			}
			finally
			{
				Disconnect();
			}
		}

		void Disconnect()
		{
			if (tcpControl != null) tcpControl.Close();
			tcpControl = null;
			stmControl = null;
			srControl = null;
		}

		TcpClient Open(string strHost, int iPort)
		{
			int iMs = Timeout > 0 ? Timeout * 1000 : -1;
			TcpClient tcp = new TcpClient();
			IAsyncResult ar = tcp.BeginConnect(strHost, iPort, null, null);
			if (!ar.AsyncWaitHandle.WaitOne(iMs))
			{
				tcp.Close();
				throw new TimeoutException("Timed out connecting to " + strHost + ":" + iPort + ".");
			}
			tcp.EndConnect(ar);
			tcp.ReceiveTimeout = tcp.SendTimeout = Math.Max(iMs, 0);
			return tcp;
		}

		// A reply is one line "ddd text", or lines from "ddd-text" up to the line starting "ddd ".
		string ReadReply()
		{
			string strLine = ReadLine();
			StringBuilder sb = new StringBuilder(strLine);
			if (strLine.Length > 3 && strLine[3] == '-')
			{
				string strEnd = strLine.Substring(0, 3) + " ";
				do
				{
					strLine = ReadLine();
					sb.Append("\r\n").Append(strLine);
				} while (!strLine.StartsWith(strEnd));
			}
			return sb.ToString();
		}

		string ReadLine()
		{
			string strLine = srControl.ReadLine();
			if (strLine == null)
			{
				Disconnect();
				throw new IOException("The server closed the connection.");
			}
			return strLine;
		}

		// Sends a command and throws, with the reply as the message, unless the reply code starts with cExpect.
		string Command(string strCommand, char cExpect)
		{
			string strReply = SendCommand(strCommand);
			if (strReply.Length == 0 || strReply[0] != cExpect)
				throw new Exception(strReply);
			return strReply;
		}

		// PASV, connect the data connection, then send the transfer command and wait for its 1xx reply.
		TcpClient OpenTransfer(string strCommand)
		{
			if (!Passive)
				throw new NotSupportedException("Only passive (PASV) data connections are supported.");
			string strReply = Command("PASV", '2');
			Match m = Regex.Match(strReply, @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)");
			if (!m.Success)
				throw new Exception(strReply);
			string strHost = m.Groups[1].Value + "." + m.Groups[2].Value + "." + m.Groups[3].Value + "." + m.Groups[4].Value;
			int iPort = int.Parse(m.Groups[5].Value) * 256 + int.Parse(m.Groups[6].Value);
			TcpClient tcpData = Open(strHost, iPort);
			try
			{
				Command(strCommand, '1');
			}
			catch
			{
				tcpData.Close();
				throw;
			}
			return tcpData;
		}

		void EndTransfer()
		{
			string strReply = ReadReply();
			if (strReply[0] != '2')
				throw new Exception(strReply);
		}
	}
}
