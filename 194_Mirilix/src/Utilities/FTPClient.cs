// The FTP client. 151's Express blueprint panel (SelviDex.GUI.Express.BluePrintControl) creates it to
// post an order (the zip and its job file) to the print shop's FTP server: ProcessShow opens the progress
// dialog and runs the panel's work on a pool thread, which sets RemoteHost/RemoteUser/RemotePass, calls
// Login, SetBinaryMode and Upload while IsProcessCanceled is false, then Close. The FTP client program
// (123's PanelFTPClient) logs in with Login(host, user, pass) and browses, transfers, renames and deletes
// through the same session. The client holds one control connection (RFC 959) and opens a passive data
// connection for each listing and transfer; every command sent and every reply read is raised through
// OnMessageSend and OnMessageReply, the listing text through OnDataReceived.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Windows.Utilities.UI;

namespace Mirilix.Utilities
{
	/// <summary>A text from the FTP session: a command sent, a reply, listing data or a status line.</summary>
	public delegate void FTPMessageDelegate(string pMessage);

	/// <summary>Transfer progress; a handler returns false to stop the transfer.</summary>
	public delegate bool FTPProgressDelegate(long pBytesDone, long pBytesTotal);

	/// <summary>A panel's command (login, upload, download, ...) with the panel's id and its file list or arguments.</summary>
	public delegate void OnCommandDelegate(string pPanelID, string[] pArgs);

	/// <summary>A panel created a new FTP client for its session.</summary>
	public delegate void OnFTPClientDelegate(FTPClient pClient, string pMessage);

	/// <summary>The server refused a command; the message is the server's reply.</summary>
	public class FTPException : Exception
	{
		private readonly int m_nReplyCode;

		public FTPException(int pReplyCode, string pMessage) : base(pMessage)
		{
			m_nReplyCode = pReplyCode;
		}

		/// <summary>The reply code (550 and so on); 0 when the connection itself failed.</summary>
		public int ReplyCode
		{
			get { return m_nReplyCode; }
		}
	}

	public class FTPClient
	{
		private const int BufferSize = 32 * 1024;
		private const int DefaultPort = 21;
		private const int ReplyTimeout = 60000;

		private FormProgress m_oProgress;
		private bool m_bBinaryMode = true;
		private bool m_bLoggedIn;
		private TcpClient m_oControl;
		private StreamReader m_oReader;
		private Stream m_oStream;
		private string m_sRemotePath = "";
		private int m_nRemotePort = DefaultPort;

		public event FTPMessageDelegate OnTextChange;
		public event FTPProgressDelegate OnProgressChange;
		public event FTPMessageDelegate OnMessageSend;
		public event FTPMessageDelegate OnMessageReply;
		public event FTPMessageDelegate OnDataReceived;

		public string RemoteHost { get; set; }

		public string RemoteUser { get; set; }

		public string RemotePass { get; set; }

		/// <summary>The log that failed commands are written to, when set.</summary>
		public Lager Log { get; set; }

		/// <summary>The server's port; 0 or less means the FTP port 21.</summary>
		public int RemotePort
		{
			get { return m_nRemotePort; }
			set { m_nRemotePort = value > 0 ? value : DefaultPort; }
		}

		/// <summary>
		/// The server's working folder. Set before Login, it is the folder the session starts in;
		/// after Login it is what the server reports (PWD) after each change of folder.
		/// </summary>
		public string RemotePath
		{
			get { return m_sRemotePath; }
			set { m_sRemotePath = value ?? ""; }
		}

		public bool IsLoggedIn
		{
			get { return m_bLoggedIn; }
		}

		/// <summary>
		/// True once the user has closed the progress dialog of ProcessShow; the work checks it
		/// between steps and Upload stops with it.
		/// </summary>
		public bool IsProcessCanceled
		{
			get { return m_oProgress != null && m_oProgress.IsAborting; }
		}

		/// <summary>
		/// Shows the progress dialog over pOwner and runs pWork on a pool thread with the dialog as its
		/// state (an IProgressCallback). Returns the dialog's Result once it closes: 1 when the
		/// work ends, 2 when the user closed it, or what the work itself set (the caller's FtpResult* values).
		/// </summary>
		public int ProcessShow(IWin32Window pOwner, WaitCallback pWork)
		{
			FormProgress progress = FormProgress.ProgressShow(pOwner, delegate(object pState)
			{
				FormProgress fp = (FormProgress)pState;
				m_oProgress = fp;
				try
				{
					fp.Begin(0, 100);
					pWork(fp);
				}
				finally
				{
					fp.End();
				}
			}, "FTP");
			// The dialog signals abort on every close; the client is done with it now.
			m_oProgress = null;
			return progress.Result;
		}

		/// <summary>Sets the server and account, then logs in as Login() does.</summary>
		public void Login(string pHost, string pUser, string pPass)
		{
			RemoteHost = pHost;
			RemoteUser = pUser;
			RemotePass = pPass;
			Login();
		}

		/// <summary>
		/// Connects to RemoteHost (a host name, optionally "ftp://host:port/folder") with RemoteUser/RemotePass
		/// (anonymous when no user is given), sets the transfer type, enters RemotePath when one is set and
		/// reads the working folder. A refused login throws FTPException; an unreachable host, SocketException.
		/// </summary>
		public void Login()
		{
			string host = RemoteHost ?? "";
			string startPath = m_sRemotePath;
			int scheme = host.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0)
				host = host.Substring(scheme + 3);
			int slash = host.IndexOf('/');
			if (slash >= 0)
			{
				if (startPath.Length == 0)
					startPath = host.Substring(slash);
				host = host.Substring(0, slash);
			}
			int port = m_nRemotePort;
			int colon = host.LastIndexOf(':');
			if (colon >= 0)
			{
				port = int.Parse(host.Substring(colon + 1), CultureInfo.InvariantCulture);
				host = host.Substring(0, colon);
			}

			Close();
			SetText("Connecting to " + host);
			m_oControl = new TcpClient(host, port);
			// A server that stops answering ends the wait for its reply with an IOException.
			m_oControl.ReceiveTimeout = ReplyTimeout;
			m_oStream = m_oControl.GetStream();
			m_oReader = new StreamReader(m_oStream, Encoding.ASCII);
			Expect(ReadReply(), 220);

			string user = string.IsNullOrEmpty(RemoteUser) ? "anonymous" : RemoteUser;
			string[] reply = Command("USER " + user);
			if (ReplyCode(reply) == 331)
				reply = Command("PASS " + (RemotePass ?? ""));
			Expect(reply, 230);
			m_bLoggedIn = true;

			SetBinaryMode(m_bBinaryMode);
			if (startPath.Length > 1)
				ChDir(startPath);
			else
				ReadWorkingFolder();
		}

		/// <summary>Sets the transfer type: image (binary) or ASCII.</summary>
		public void SetBinaryMode(bool pMode)
		{
			m_bBinaryMode = pMode;
			if (m_bLoggedIn)
				Expect(Command(pMode ? "TYPE I" : "TYPE A"), 200);
		}

		/// <summary>Changes the working folder (a name in the current folder, "..", or an absolute path).</summary>
		public void ChDir(string pFolder)
		{
			Expect(Command("CWD " + pFolder), 250);
			ReadWorkingFolder();
		}

		public void MkDir(string pFolder)
		{
			Expect(Command("MKD " + pFolder), 257);
		}

		public void RmDir(string pFolder)
		{
			Expect(Command("RMD " + pFolder), 250);
		}

		public void DeleteRemoteFile(string pFileName)
		{
			Expect(Command("DELE " + pFileName), 250);
		}

		/// <summary>Renames pFrom to pTo in the working folder.</summary>
		public void Rename(string pFrom, string pTo)
		{
			Expect(Command("RNFR " + pFrom), 350);
			Expect(Command("RNTO " + pTo), 250);
		}

		/// <summary>
		/// Returns the working folder's listing (LIST pMask, all entries when pMask is empty), one raw line a
		/// file or folder, as FTPClientItem.StringsToItems reads them.
		/// </summary>
		public string[] GetFileItems(string pMask)
		{
			MemoryStream data = new MemoryStream();
			Transfer(string.IsNullOrEmpty(pMask) ? "LIST" : "LIST " + pMask, null, data, -1);
			string text = Encoding.UTF8.GetString(data.ToArray());
			if (OnDataReceived != null && text.Length > 0)
				OnDataReceived(text);
			ArrayList lines = new ArrayList();
			foreach (string line in text.Split('\n'))
			{
				string l = line.TrimEnd('\r');
				if (l.Length > 0 && !l.StartsWith("total ", StringComparison.Ordinal))
					lines.Add(l);
			}
			return (string[])lines.ToArray(typeof(string));
		}

		/// <summary>Fetches pRemoteFile of the working folder into pLocalFile.</summary>
		public void Download(string pRemoteFile, string pLocalFile)
		{
			SetText("Downloading " + pRemoteFile);
			long size = -1;
			string[] reply = Command("SIZE " + pRemoteFile);
			if (ReplyCode(reply) == 213)
				long.TryParse(reply[reply.Length - 1].Substring(4).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out size);
			bool done;
			using (FileStream target = File.Create(pLocalFile))
			{
				done = Transfer("RETR " + pRemoteFile, null, target, size);
			}
			if (!done)
				File.Delete(pLocalFile);
		}

		/// <summary>
		/// Sends the local file pLocalFile into the server's working folder under its own name,
		/// stepping the progress dialog; a cancel in the dialog (or a progress handler returning false)
		/// stops the transfer.
		/// </summary>
		public void Upload(string pLocalFile)
		{
			string name = Path.GetFileName(pLocalFile);
			SetText("Uploading " + name);
			using (FileStream source = File.OpenRead(pLocalFile))
			{
				Transfer("STOR " + name, source, null, source.Length);
			}
		}

		/// <summary>Asks the server for its command list; the answer comes through OnMessageReply.</summary>
		public void Help()
		{
			Command("HELP");
		}

		/// <summary>Ends the session (QUIT) and drops the control connection.</summary>
		public void Close()
		{
			if (m_oControl == null)
				return;
			try
			{
				if (m_bLoggedIn)
					Command("QUIT");
			}
			catch (Exception e)
			{
				if (Log != null)
					Log.Err("FTPClient.Close", RemoteHost, e);
			}
			finally
			{
				m_bLoggedIn = false;
				m_oControl.Close();
				m_oControl = null;
			}
		}

		/// <summary>
		/// Runs one data command over a passive connection: pSource is sent (STOR) or what the server sends
		/// is written to pTarget (LIST, RETR). Returns false when the transfer was stopped by a cancel.
		/// </summary>
		private bool Transfer(string pCommand, Stream pSource, Stream pTarget, long pTotal)
		{
			string[] reply = Command("PASV");
			Expect(reply, 227);
			Match m = Regex.Match(string.Join(" ", reply), @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)");
			if (!m.Success)
				throw new FTPException(ReplyCode(reply), string.Join(Environment.NewLine, reply));
			string address = m.Groups[1].Value + "." + m.Groups[2].Value + "." + m.Groups[3].Value + "." + m.Groups[4].Value;
			int port = int.Parse(m.Groups[5].Value) * 256 + int.Parse(m.Groups[6].Value);

			bool canceled = false;
			using (TcpClient data = new TcpClient(address, port))
			{
				reply = Command(pCommand);
				if (ReplyCode(reply) != 125 && ReplyCode(reply) != 150)
					Expect(reply, 150);
				using (NetworkStream stream = data.GetStream())
				{
					Stream from = pSource ?? stream;
					Stream to = pSource != null ? (Stream)stream : pTarget;
					byte[] buffer = new byte[BufferSize];
					long moved = 0;
					int read;
					while ((read = from.Read(buffer, 0, buffer.Length)) > 0)
					{
						to.Write(buffer, 0, read);
						moved += read;
						if (!Progress(moved, pTotal))
						{
							canceled = true;
							break;
						}
					}
				}
			}
			reply = ReadReply();
			if (!canceled)
				Expect(reply, 226);
			return !canceled;
		}

		private bool Progress(long pDone, long pTotal)
		{
			if (IsProcessCanceled)
				return false;
			if (m_oProgress != null && pTotal > 0)
				m_oProgress.StepTo(pDone * 100.0 / pTotal);
			if (OnProgressChange != null)
				return OnProgressChange(pDone, pTotal);
			return true;
		}

		private void ReadWorkingFolder()
		{
			string[] reply = Command("PWD");
			Expect(reply, 257);
			string line = reply[reply.Length - 1];
			int first = line.IndexOf('"');
			int last = line.LastIndexOf('"');
			if (first >= 0 && last > first)
				m_sRemotePath = line.Substring(first + 1, last - first - 1).Replace("\"\"", "\"");
		}

		/// <summary>Sends one command line and returns the reply's lines.</summary>
		private string[] Command(string pCommand)
		{
			if (m_oControl == null)
				throw new FTPException(0, "Not connected");
			if (OnMessageSend != null)
				OnMessageSend(pCommand.StartsWith("PASS ", StringComparison.Ordinal) ? "PASS ****" : pCommand);
			byte[] line = Encoding.ASCII.GetBytes(pCommand + "\r\n");
			m_oStream.Write(line, 0, line.Length);
			return ReadReply();
		}

		/// <summary>Reads one reply, with all lines of a multi-line ("123-" ... "123 ") reply.</summary>
		private string[] ReadReply()
		{
			ArrayList lines = new ArrayList();
			string line = m_oReader.ReadLine();
			if (line == null)
				throw new FTPException(0, "The server closed the connection");
			lines.Add(line);
			if (line.Length > 3 && line[3] == '-')
			{
				string end = line.Substring(0, 3) + " ";
				do
				{
					line = m_oReader.ReadLine();
					if (line == null)
						break;
					lines.Add(line);
				}
				while (!line.StartsWith(end, StringComparison.Ordinal));
			}
			string[] reply = (string[])lines.ToArray(typeof(string));
			if (OnMessageReply != null)
				OnMessageReply(string.Join(Environment.NewLine, reply));
			return reply;
		}

		private static int ReplyCode(string[] pReply)
		{
			int code;
			string line = pReply[pReply.Length - 1];
			if (line.Length >= 3 && int.TryParse(line.Substring(0, 3), out code))
				return code;
			return 0;
		}

		/// <summary>Throws FTPException with the server's text unless the reply has the code pCode.</summary>
		private void Expect(string[] pReply, int pCode)
		{
			int code = ReplyCode(pReply);
			if (code != pCode)
				throw new FTPException(code, string.Join(Environment.NewLine, pReply));
		}

		private void SetText(string pText)
		{
			if (m_oProgress != null)
				m_oProgress.SetText(pText);
			if (OnTextChange != null)
				OnTextChange(pText);
		}
	}
}
