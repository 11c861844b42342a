/*
 * Serves one network client that sends a print job, using a background thread started from the
 * Started event. Bytes from the Read event go into a circular buffer, and ReceivePdf takes them in
 * a fixed order: a key string, a job-options file exchange, a deflated upload written to one
 * temporary file, length-prefixed blocks written to a second one, then two strings and a name
 * length. ConversionFinished closes both files, updates DbLogging, runs a helper program named in
 * the registry, and sends its output back in length-prefixed chunks. bProtect marks that last
 * stage, so Stop waits up to about a second before aborting the thread.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;


using System.Net;
using System.Net.Sockets;

using System.Windows.Forms;

using Mirilix.Brewery;
using Microsoft.Win32;
using Mirilix.Windows.Utilities.Server;

namespace PortMonitor
{
	public class DisplayClient
		: Client
	{
		private Thread pThread;
		private CircularByteBuffer cb_;
		/// <summary>
		/// Double-checked creation under lock(this) gives the Read handler and the receiving thread
		/// the same 65535-byte buffer.
		/// </summary>
		public CircularByteBuffer cbb
		{
			get
			{
				// Lazy loading
				if (cb_ == null)
				{
					lock (this)
					{
						if (cb_ == null)
						{
							cb_ = new CircularByteBuffer (65535);
						}
					}
				}
				
				return cb_;
			}
		}
		private StringBuilder document = new StringBuilder ();
		private StringBuilder title = new StringBuilder ();
		private BufferedStream outstreamTemp;
		private BufferedStream outstreamPdf;
		private string sTemp;
		private string sTempPdf;
		private string sTempConverted;
		private FileStream fs;
		private FileStream fs2;
		public DateTime creationTime;
		public static double MAX_MINUTES = 60;
		private DateTime conversionStarted;
		private DateTime conversionEnded;
		public bool bProtect;
		
		private uint nLeft;
		
		/// <summary>
		/// Only hooks the base-class events; the files and the thread are created later, in Start.
		/// </summary>
		public DisplayClient (TcpClient tc)
			: base (tc)
		{
			try
			{
				creationTime = DateTime.Now;
				Started += Start;
				Stopped += Stop;
				Read += DisplayClient_Read;
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("DisplayClient", "Exception", ex);
			}
		}
		
		/// <summary>
		/// Runs on each network read and only queues the bytes; ReceivePdf consumes them in
		/// protocol order.
		/// </summary>
		private void DisplayClient_Read (object sender, NetworkReadEventArgs e)
		{
			try
			{
				cbb.Enqueue (e.Buffer, 0, e.Read);
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("DisplayClient_Read", "Exception", ex);
			}
		}
		
		/// <summary>
		/// Start sets sTempPdf to the same name as sTemp, so the second existence check normally
		/// finds the file already deleted.
		/// </summary>
		~DisplayClient ()
		{
			try
			{
				if (pThread != null)
				{
					try
					{
						pThread.Interrupt ();
						pThread.Abort ();
					}
					catch (Exception)
					{
					}
					pThread = null;
				}
				
				
				if (sTemp != null)
				{
					if (File.Exists (sTemp))
					{
						File.Delete (sTemp);
					}
				}
				if (sTempPdf != null)
				{
					if (File.Exists (sTempPdf))
					{
						File.Delete (sTempPdf);
					}
				}
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("~DisplayClient", "Exception", ex);
			}
		}
		
		/// <summary>
		/// A stream that was never created throws inside its own try and is ignored, so the
		/// receiving thread is still stopped.
		/// </summary>
		protected override void OnDisconnect ()
		{
			try
			{
				base.OnDisconnect ();
				
				try
				{
					outstreamTemp.Flush();
					outstreamTemp.Close();
				}
				catch {}
				
				try
				{
					outstreamPdf.Flush();
					outstreamPdf.Close();
				}
				catch {}
				Stop ();
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("OnDisconnect", "Exception", ex);
			}
		}
		
		/// <summary>
		/// Sends the file in chunks of up to 2048 bytes, each preceded by its length from
		/// ConvertIntToBytes, then sends a zero length to mark the end. For example, a 5000-byte
		/// file goes out as chunks of 2048, 2048 and 904 bytes, followed by 0.
		/// </summary>
		private void HandlePreset (string filename)
		{
			byte[] tempb = new byte[2048];
			int count = 0;
			
			using (FileStream file = File.Open (filename, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				while ((count = file.Read (tempb, 0, 2048)) > 0)
				{
					Write (ConvertIntToBytes (count));
					Write (tempb, 0, count);
				}
			}
			Write (ConvertIntToBytes (0));
		}
		
		private void ReceivePdf ()
		{
			int cbIn = 0;
			byte[] bytes1 = new byte[65535];
			
			try
			{
				StringBuilder s = new StringBuilder();
				String sActualKey = "Server1.5";
				// Key: a 4-byte little-endian length, then that many bytes, each taken as one
				// char.
				cbb.DequeueBytes (bytes1, 0, 4);
				cbIn = (int) ConvertBytesToInt (bytes1, 0);
				cbb.DequeueBytes (bytes1, 0, cbIn);
				for (int i = 0; i < cbIn; i++)
				{
					s.Append ((char)bytes1[i]);
				}
				// Send our key string
				Write (ConvertIntToBytes (sActualKey.Length));
				Write (sActualKey);
				if (s.ToString () != sActualKey)
				{
					// incorrect password
					Stop ();
				}
				ArrayList fileList = null;
				bool bError = false;
				try
				{
					fileList = JobOptions.GetJobOptFileNames ("BBPrintClient");
				}
				catch (Exception)
				{
					bError = true;
				}
				if (!bError)
				{
					// Sends the file count, then each file's name length, name and last write time
					// as a FILETIME, so the client can pick the files it needs.
					Write (fileList.Count); // send the number of joboptions files
					
					string sPath = "";
					RegistryKey local = Registry.LocalMachine.OpenSubKey (@"Software\Mirilix Software\Brewery\V45\");
					if (local != null)
					{
						sPath = (string) local.GetValue ("SettingsFolder");
						local.Close ();
					}
					foreach (string sfile in fileList)
					{
						// send the filename
						Write (sfile.Length);
						Write (sfile);
						// send the filetime
						DateTime dt = File.GetLastWriteTime (sPath +  @"\BBPrintClient\" + sfile);
						Write (dt.ToFileTime ());
					}
					// The client replies with indexes into fileList; each requested file is sent
					// with HandlePreset, and an index equal to the count ends the loop. With 3
					// files, the replies 1 and then 3 send only the second file.
					cbb.DequeueBytes (bytes1, 0, 4);
					nLeft = ConvertBytesToInt (bytes1, 0);
					while (nLeft != (uint)fileList.Count)
					{
						HandlePreset (sPath +  @"\BBPrintClient\" + (string) fileList[(int) nLeft]);
						cbb.DequeueBytes (bytes1, 0, 4);
						nLeft = ConvertBytesToInt (bytes1, 0);
					}
				}
				else
				{
					// With no files, the count 0 is sent and the client's single 4-byte reply is
					// read and discarded.
					Write (0); // send the number of joboptions files
					cbb.DequeueBytes (bytes1, 0, 4);
				}
				
				conversionStarted = DateTime.Now;
				// The DeflateStream is created first but reads nothing until the loop, so the
				// 8-byte size that follows is taken raw from the buffer. Passing true leaves the
				// buffer's stream open when the DeflateStream is disposed.
				DeflateStream ds = new DeflateStream (cbb.Stream, CompressionMode.Decompress, true);
				cbb.DequeueBytes (bytes1, 0, 8);
				long left = (long) ConvertBytesToLong (bytes1, 0);
				if (left == 0)
				{
					Stop ();
				}
				conversionEnded = DateTime.Now;
				// Strips the port from the endpoint text and tries a reverse DNS lookup; if the
				// lookup fails, the numeric address is logged as the sender.
				string remoteAddr = tc.Client.RemoteEndPoint.ToString ();
				remoteAddr = remoteAddr.Substring(0, remoteAddr.LastIndexOf (':'));
				IPHostEntry ipe;
				try
				{
					ipe = Dns.GetHostEntry(remoteAddr);
					remoteAddr = ipe.HostName;
				}
				catch {}
				
				// Logged before the data arrives; a -1 id turns the later database updates into
				// no-ops.
				long printId = DbLogging.CreatePrintLog(remoteAddr, "", "");
				while (left > 0)
				{
					// Requests at most the remaining count or the buffer size; Read may return
					// fewer bytes, and left drops only by what was actually read.
					int cCount = (int) Math.Min (left, bytes1.Length);
					// Wait for enough bytes..
					cbb.WaitForUsed (1);
					// Read it as deflated
					cCount = ds.Read (bytes1, 0, cCount);
					// Write it to file..
					outstreamTemp.Write(bytes1, 0, cCount);
					// Decrease how far we are..
					left -= cCount;
				}
				// A zero 4-byte value tells the client that the upload has been stored.
				bytes1[0] = bytes1[1] = bytes1[2] = bytes1[3] = 0;
				Write (bytes1, 0, 4);
				
				// Blocks are copied to outstreamPdf until a zero length arrives. For example,
				// lengths 70000 and then 0 write one block, in pieces of 65535 and 4465 bytes.
				bool bReading = true;
				while (bReading)
				{
					cbb.DequeueBytes (bytes1, 0, 4);
					// Get the converted file length
					nLeft = ConvertBytesToInt (bytes1, 0);
					// If we got 0, we're done, break out
					if (nLeft == 0)
					{
						break;
					}
					while (nLeft > 0)
					{
						cbIn = (int) Math.Min (nLeft, bytes1.Length);
						cbb.DequeueBytes (bytes1, 0, cbIn);
						outstreamPdf.Write (bytes1, 0, cbIn);
						nLeft -= (uint) cbIn;
					}
				}
				
				
				// Two length-prefixed strings follow: the first is kept in title and the second in
				// document.
				cbb.DequeueBytes (bytes1, 0, 4);
				cbIn = (int) ConvertBytesToInt (bytes1, 0);
				cbb.DequeueBytes (bytes1, 0, cbIn);
				for (int i = 0; i < cbIn; i++)
				{
					title.Append ((char)bytes1[i]);
				}
				
				cbb.DequeueBytes (bytes1, 0, 4);
				cbIn = (int) ConvertBytesToInt (bytes1, 0);
				cbb.DequeueBytes (bytes1, 0, cbIn);
				for (int i = 0; i < cbIn; i++)
				{
					document.Append ((char)bytes1[i]);
				}
				
				// Get the userName
				cbb.DequeueBytes (bytes1, 0, 8); // user name/file len
				// Of the eight bytes, only the last four are read, and they become sLen.
				uint temp = ConvertBytesToInt (bytes1, 4);
				
				// Passed as (document, title), so inside ConversionFinished pdfDoc holds the
				// second string and author holds the first.
				ConversionFinished (document.ToString(), title.ToString(), temp, printId);
			}
			catch (Exception ex)
			{
				Form1.logger.Err ("DisplayClient", "Exception", ex);
				Stop ();
			}
		}
		
		/// <summary>
		/// Little-endian: the bytes 01 02 00 00 give 0x0201, which is 513.
		/// </summary>
		private static uint ConvertBytesToInt (byte[] b, int offset)
		{
			uint byte3, byte2, byte1, byte0;
			
			byte3 = b[offset + 3];
			byte2 = b[offset + 2];
			byte1 = b[offset + 1];
			byte0 = b[offset + 0];
			
			uint rv = (byte3 << 24) + (byte2 << 16) + (byte1 << 8) + byte0;
			return rv;
		}
		
		/// <summary>
		/// Adds the upper four bytes, read as a little-endian 32-bit value, to the lower four and
		/// returns a uint; for example, 10 00 00 00 00 00 00 00 gives 16.
		/// </summary>
		private static uint ConvertBytesToLong (byte[] b, int offset)
		{
			uint byte7, byte6, byte5, byte4, byte3, byte2, byte1, byte0;
			
			byte7 = b[offset + 7];
			byte6 = b[offset + 6];
			byte5 = b[offset + 5];
			byte4 = b[offset + 4];
			byte3 = b[offset + 3];
			byte2 = b[offset + 2];
			byte1 = b[offset + 1];
			byte0 = b[offset + 0];
			
			uint rv = (byte7 << 24) + (byte6 << 16) + (byte5 << 8) + byte4
				+ (byte3 << 24) + (byte2 << 16) + (byte1 << 8) + byte0;
			return rv;
		}
		
		/// <summary>
		/// Encodes the int as four chars, least significant byte first, each char holding one byte
		/// value; 513 gives the chars 1, 2, 0, 0.
		/// </summary>
		private static string ConvertIntToBytes (int c)
		{
			string rv = "";
			
			for (int i = 0; i < 4; i++)
			{
				rv += (char)(c % 256);
				c /= 256;
			}
			
			return rv;
		}
		
		/// <summary>
		/// Escapes quotes, and the backslashes just before a quote or at the end, for use inside a
		/// double-quoted command-line argument: a"b becomes a\"b and x\ becomes x\\.
		/// </summary>
		private static string EscapeArgument (string value)
		{
			if (value == null)
			{
				return "";
			}
			StringBuilder sb = new StringBuilder ();
			int backslashes = 0;
			foreach (char c in value)
			{
				if (c == '\\')
				{
					backslashes++;
					continue;
				}
				sb.Append ('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
				backslashes = 0;
				sb.Append (c);
			}
			sb.Append ('\\', backslashes * 2);
			return sb.ToString ();
		}
		
		/// <summary>
		/// True only when the path is in the same folder as sTempPdf and its full path starts with
		/// sTempPdf's full path; path errors count as false. For example, base C:\T\a.tmp with
		/// suffix .pdf passes, but a suffix \..\x resolves to C:\T\x and fails.
		/// </summary>
		private bool IsTempFileVariant (string path)
		{
			try
			{
				string baseFull = Path.GetFullPath (sTempPdf);
				string full = Path.GetFullPath (path);
				return string.Equals (Path.GetDirectoryName (full), Path.GetDirectoryName (baseFull), StringComparison.OrdinalIgnoreCase)
					&& full.StartsWith (baseFull, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		private void ConversionFinished (string pdfDoc, string author, uint sLen, long printId)
		{
			try
			{
				outstreamTemp.Flush();
				outstreamTemp.Close();
			}
			catch (Exception) {}
			
			try
			{
				outstreamPdf.Flush();
				outstreamPdf.Close();
			}
			catch (Exception) {}
			
			DbLogging.UpdatePrintJob(printId, author, pdfDoc);
			// The converted file's name is the temporary name with the received string appended,
			// and it must pass IsTempFileVariant before the helper runs.
			string convertedPdf = sTempPdf + pdfDoc;
			if (!IsTempFileVariant (convertedPdf))
			{
				Form1.logger.Err ("DisplayClient.FormNetPrintMonitor.ConvertAndSave", "Invalid converted file name: " + pdfDoc, null);
				return;
			}
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"software\mirilix software\server");
			if (key == null)
			{
				Form1.logger.Err ("DisplayClient.FormNetPrintMonitor.ConvertAndSave", @"Failed to open hklm\software\mirilix software\server", null);
				
				return;
			}
			string helperEXE = key.GetValue ("portMonitorHelper") as string;
			key.Close ();
			if (helperEXE == null || !File.Exists(helperEXE))
			{
				Form1.logger.Err ("DisplayClient.FormNetPrintMonitor.ConvertAndSave", "Failed to find file: " + helperEXE + " as specified in portMonitorHelper reg key.", null);
				return;
			}
			
			using (Process process = new Process ())
			{
				process.StartInfo.FileName = helperEXE;
				// Six quoted arguments: the upload file, the same name again as sTempPdf, the two
				// escaped received strings, the second received file and sLen; only the received
				// strings are escaped.
				process.StartInfo.Arguments = String.Format ("\"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\" \"{5}\"", sTemp, sTempPdf, EscapeArgument (pdfDoc), EscapeArgument (author), sTempConverted, sLen.ToString());
				
				if (!process.Start ())
				{
					Form1.logger.Err ("DisplayClient.FormNetPrintMonitor.ConvertAndSave", "Failed to start portMonitorHelper", null);
					return;
				}
				// Waits with no time limit, so the converted file exists before it is sent back.
				process.WaitForExit ();
			}
			
			
			// We need to send the converted pdf back to the client to allow it to print to any virtual printer.
			HandlePreset (convertedPdf);
			// Set only after the file has been sent; it shields the logging and deletions below
			// from Stop's abort for up to about a second.
			bProtect = true;
			
			if (printId != -1)
			{
				// Logged time is (conversionStarted − creationTime) + (now − conversionEnded); 2 s
				// before the size read plus 10 s afterwards logs 12000 ms.
				TimeSpan timeToConvert = conversionStarted.Subtract (creationTime);
				TimeSpan printTime = DateTime.Now.Subtract (conversionEnded);
				
				DbLogging.EndPrintJob(printId, timeToConvert.Add (printTime));
			}
			
			try
			{
				File.Delete (convertedPdf);
			}
			catch (Exception) {}
			try
			{
				File.Delete (sTempConverted);
			}
			catch (Exception) {}
			
			bProtect = false;
		}
		
		/// <summary>
		/// Both files and their buffered writers exist before the thread starts, so ReceivePdf
		/// always has both streams; sTempPdf reuses sTemp's name as the base for the helper's
		/// output name.
		/// </summary>
		private void Start (object sender, EventArgs e)
		{
			sTemp = Utilities.GetTempFile();
			sTempConverted = Utilities.GetTempFile();
			
			sTempPdf = sTemp;
			
			fs = File.Open (sTemp, FileMode.Create, FileAccess.Write, FileShare.Read);
			fs2 = File.Open (sTempConverted, FileMode.Create, FileAccess.Write, FileShare.Read);
			
			outstreamTemp = new BufferedStream (fs);
			outstreamPdf = new BufferedStream (fs2);
			
			pThread = new Thread (new ThreadStart (ReceivePdf));
			pThread.IsBackground = true;
			pThread.Name = "DisplayClient DaemonThread";
			pThread.Start ();
		}
		
		/// <summary>
		/// Checks bProtect every 10 ms for up to 100 rounds, then interrupts and aborts the
		/// receiving thread either way.
		/// </summary>
		private void Stop (object sender, EventArgs e)
		{
			if (pThread != null)
			{
				for (int i = 0; i < 100; i++)
				{
					Thread.Sleep (10);
					if (!bProtect) {break;}
				}
				try
				{
					pThread.Interrupt ();
					pThread.Abort ();
				}
				catch (Exception)
				{
				}
				pThread = null;
			}
		}
	}
}
