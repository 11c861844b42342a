// The FTP upload client. 151's Express blueprint panel (SelviDex.GUI.Express.BluePrintControl) creates it to
// post an order (the zip and its job file) to the print shop's FTP server: ProcessShow opens the progress
// dialog and runs the panel's work on a pool thread, which sets RemoteHost/RemoteUser/RemotePass, calls
// Login, SetBinaryMode and Upload while IsProcessCanceled is false, then Close. The transfers are done with
// System.Net.FtpWebRequest.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Windows.Utilities.UI;

namespace Mirilix.Utilities
{
	public class FTPClient
	{
		private const int BufferSize = 32 * 1024;

		private FormProgress m_oProgress;
		private bool m_bBinaryMode = true;
		private bool m_bLoggedIn;
		private readonly string m_sConnectionGroup = "FTPClient." + Guid.NewGuid().ToString("N");

		public string RemoteHost { get; set; }

		public string RemoteUser { get; set; }

		public string RemotePass { get; set; }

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

		/// <summary>
		/// Connects to RemoteHost with RemoteUser/RemotePass (anonymous when no user is given) and asks
		/// for the working folder; a refused login or an unreachable host throws WebException.
		/// </summary>
		public void Login()
		{
			SetText("Connecting to " + RemoteHost);
			FtpWebRequest request = CreateRequest(ServerUri(), WebRequestMethods.Ftp.PrintWorkingDirectory);
			using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
			{
			}
			m_bLoggedIn = true;
		}

		public void SetBinaryMode(bool pMode)
		{
			m_bBinaryMode = pMode;
		}

		/// <summary>
		/// Sends the local file pLocalFile into the server's working folder under its own name,
		/// stepping the progress dialog; a cancel in the dialog stops the transfer.
		/// </summary>
		public void Upload(string pLocalFile)
		{
			string name = Path.GetFileName(pLocalFile);
			SetText("Uploading " + name);
			FtpWebRequest request = CreateRequest(new Uri(ServerUri(), Uri.EscapeDataString(name)), WebRequestMethods.Ftp.UploadFile);
			bool canceled = false;
			using (FileStream source = File.OpenRead(pLocalFile))
			{
				request.ContentLength = source.Length;
				Stream target = request.GetRequestStream();
				try
				{
					byte[] buffer = new byte[BufferSize];
					long sent = 0;
					int read;
					while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
					{
						if (IsProcessCanceled)
						{
							canceled = true;
							break;
						}
						target.Write(buffer, 0, read);
						sent += read;
						if (m_oProgress != null && source.Length > 0)
						{
							m_oProgress.StepTo(sent * 100.0 / source.Length);
						}
					}
				}
				finally
				{
					// A cancelled transfer is dropped, not completed as a partial file.
					if (canceled)
						request.Abort();
					else
						target.Close();
				}
			}
			if (canceled)
			{
				return;
			}
			using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
			{
			}
		}

		/// <summary>Drops the kept-alive control connection of this client.</summary>
		public void Close()
		{
			if (m_bLoggedIn)
			{
				m_bLoggedIn = false;
				ServicePointManager.FindServicePoint(ServerUri()).CloseConnectionGroup(m_sConnectionGroup);
			}
		}

		private Uri ServerUri()
		{
			string host = RemoteHost ?? "";
			if (host.IndexOf("://", StringComparison.Ordinal) < 0)
			{
				host = "ftp://" + host;
			}
			return new Uri(host.TrimEnd('/') + "/");
		}

		private FtpWebRequest CreateRequest(Uri pUri, string pMethod)
		{
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(pUri);
			request.Method = pMethod;
			request.UseBinary = m_bBinaryMode;
			request.KeepAlive = true;
			request.ConnectionGroupName = m_sConnectionGroup;
			if (!string.IsNullOrEmpty(RemoteUser))
			{
				request.Credentials = new NetworkCredential(RemoteUser, RemotePass ?? "");
			}
			return request;
		}

		private void SetText(string pText)
		{
			if (m_oProgress != null)
			{
				m_oProgress.SetText(pText);
			}
		}
	}
}
