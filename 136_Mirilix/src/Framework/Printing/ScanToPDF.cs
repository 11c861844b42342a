/*
 * Scans through an external WIAShell.exe process on a background thread. The scanned files are
 * then turned into a Document, a DrawImageTiny or a PDFBitmap. One lazily created static instance
 * holds all state. The static entry points set its mode flags and call scan(bool), which starts
 * the worker thread. The Wait variants then poll until the worker clears mScanThread, and take the
 * result it left. The worker treats console output from the process as a heartbeat. It maps the
 * process exit code to a result or a message, and deletes the temporary files afterwards.
 */
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Properties;
using ADrawImage = DradeZa.PDFGraphicsWin.DrawImage.DrawImageTiny;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.Framework.Printing
{
	public class ScanToPDF
	{
		private static ScanToPDF sScanToPDF;
		private static ScanToPDF.ScanModuleHandler ScanModule;

		private Thread mScanThread;
		private Process mScannerProcess;
		private Document mDocument;
		private ADrawImage mDrawImage;
		private long mFileSize;
		private bool mActiveDocument;
		private bool mDeviceResponding;
		private bool mReadImage;
		private float mResolutionDPI;
		private bool mIsJpeg;
		private bool mReadBitmap;
		private PDFBitmap mPDFBitmap;
		private Mirilix.Windows.IShowMessage mMessageManager;

		/// <summary>
		/// Returns as soon as the worker starts; the Document it builds stays in mDocument until
		/// the next scan clears it.
		/// </summary>
		public static void Scan(bool pActiveDocument)
		{
			if (sScanToPDF == null)
			{
				sScanToPDF = new ScanToPDF();
			}
			sScanToPDF.ReadImage = false;
			sScanToPDF.scan(pActiveDocument);
		}

		public static Document ScanWait(bool pActiveDocument)
		{
			if (sScanToPDF == null)
			{
				sScanToPDF = new ScanToPDF();
			}
			sScanToPDF.ReadImage = false;
			sScanToPDF.scan(pActiveDocument);
			// Blocks, pumping messages, until the worker is done; returns null when the scan
			// failed or was cancelled.
			return sScanToPDF.getDocument();
		}

		public static ADrawImage ScanImageWait(out bool pIsJpeg, out float pDPI, out long pFileSize)
		{
			if (sScanToPDF == null)
			{
				sScanToPDF = new ScanToPDF();
			}
			// The mode is switched only when no scan is running, since the worker reads mReadImage
			// while it runs; when busy, scan just reports the device as busy and getImage returns
			// whatever the running scan leaves.
			if (sScanToPDF.mScanThread == null)
			{
				sScanToPDF.ReadImage = true;
			}
			sScanToPDF.scan(false);
			ADrawImage img = sScanToPDF.getImage();
			// These come from the last completed scan; mFileSize is -1 when that scan saved no
			// file.
			pDPI = sScanToPDF.mResolutionDPI;
			pIsJpeg = sScanToPDF.mIsJpeg;
			pFileSize = sScanToPDF.mFileSize;
			return img;
		}

		/// <summary>
		/// Scans one image as the form above does and gives it as a bitmap; the device's errors and
		/// warnings are shown through pMessageManager.
		/// </summary>
		public static PDFBitmap ScanImageWait(out bool pIsJpeg, out float pDPI, out long pFileSize, Mirilix.Windows.IShowMessage pMessageManager)
		{
			if (sScanToPDF == null)
			{
				sScanToPDF = new ScanToPDF();
			}
			if (sScanToPDF.mScanThread == null)
			{
				sScanToPDF.ReadImage = true;
			}
			// mReadBitmap makes checkSavedFile build a PDFBitmap instead of a DrawImageTiny. The
			// finally block resets it and the message manager, so later scans fall back to image
			// output and the program's messages.
			sScanToPDF.mReadBitmap = true;
			sScanToPDF.mMessageManager = pMessageManager;
			try
			{
				sScanToPDF.scan(false);
				PDFBitmap bitmap = sScanToPDF.getBitmap();
				pDPI = sScanToPDF.mResolutionDPI;
				pIsJpeg = sScanToPDF.mIsJpeg;
				pFileSize = sScanToPDF.mFileSize;
				return bitmap;
			}
			finally
			{
				sScanToPDF.mReadBitmap = false;
				sScanToPDF.mMessageManager = null;
			}
		}

		/// <summary>
		/// Where the scan's messages go: the message manager the scan was given, else the program.
		/// </summary>
		private Mirilix.Windows.IShowMessage MessageManager
		{
			get { return this.mMessageManager ?? Redline.Core; }
		}

		public static void RegisterScanModule(ScanToPDF.ScanModuleHandler pScanModule)
		{
			// Registration happens once; a second call throws, and nothing here removes a module.
			if (ScanToPDF.ScanModule != null)
			{
				throw new Exception("Only one scan module may be registered");
			}
			ScanToPDF.ScanModule = pScanModule;
		}

		private ScanToPDF()
		{
			this.mReadImage = false;
			this.mDocument = null;
			this.mScanThread = null;
			this.mScannerProcess = null;
			// Subscribing lets a still-running scanner process be killed when the program closes.
			Redline.Core.OnRedlineClosing += this.redline_OnRedlineClosing;
		}

		~ScanToPDF()
		{
			Redline.Core.OnRedlineClosing -= this.redline_OnRedlineClosing;
		}

		void redline_OnRedlineClosing()
		{
			try
			{
				// The process can exit between the HasExited check and Kill, so Kill may throw;
				// the empty catch keeps closing going.
				if (this.mScannerProcess != null)
				{
					if (!this.mScannerProcess.HasExited)
					{
						this.mScannerProcess.Kill();
					}
				}
			}
			catch
			{
			}
		}

		private bool ReadImage
		{
			get
			{
				return this.mReadImage;
			}
			set
			{
				this.mReadImage = value;
			}
		}

		private void scan(bool pActiveDocument)
		{
			try
			{
				// Only one scan runs at a time; a second request only shows a busy message and
				// leaves the earlier results in place.
				if (this.mScanThread != null)
				{
					this.MessageManager.DoErrorMessage(Mirilix.Properties.Resources.StrDeviceIsBusy);
				}
				else
				{
					// Results are cleared before the thread starts, so the polling getters cannot
					// hand back a previous scan's output.
					mDrawImage = null;
					mPDFBitmap = null;
					mDocument = null;
					mFileSize = -1;
					this.mActiveDocument = pActiveDocument;
					// A background thread does not keep the program alive on exit.
					this.mScanThread = new Thread(new ThreadStart(this.scan));
					this.mScanThread.IsBackground = true;
					this.mScanThread.Start();
				}
			}
			catch (Exception e) 
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Reads lines until "end" or end of stream, where ReadLine returns null. Each read, the
		/// final null included, sets mDeviceResponding for the watchdog in scan(). Read errors end
		/// the loop silently.
		/// </summary>
		private void readConsoleOut(object obj)
		{
			StreamReader sr = obj as StreamReader;
			if (sr != null)
			{
				try
				{
					string str = string.Empty;
					while ((str != null) && (str.CompareTo("end") != 0))
					{
						str = sr.ReadLine();
						this.mDeviceResponding = true;
					}
				}
				catch
				{
				}
			}
		}

		private void scan()
		{
			string tempPath = null;
			try
			{
				// GetTempFileName creates a unique file; it is deleted and its extension stripped,
				// leaving a base path that every file the scanner writes starts with.
				tempPath = Path.GetTempFileName();
				File.Delete(tempPath);
				tempPath = Path.ChangeExtension(tempPath, "");
				// Arguments are "Scan", 1 for single-image mode or 0, the quoted base path, and
				// the TWAIN preference as True or False.
				ProcessStartInfo psi = new ProcessStartInfo("WIAShell.exe", "Scan " + (this.mReadImage ? "1" : "0") + " \"" + tempPath + "\" " + (DradeZa.APreferences.Keg.ScanningTwainEnabled ? Boolean.TrueString : Boolean.FalseString));
				psi.RedirectStandardOutput = true;
				psi.RedirectStandardInput = true;
				psi.CreateNoWindow = true;
				// Redirecting standard streams requires UseShellExecute to be false.
				psi.UseShellExecute = false;
				this.mScannerProcess = new Process();
				this.mScannerProcess.StartInfo = psi;
				this.mScannerProcess.Start();

				Thread thread = new Thread(new ParameterizedThreadStart(this.readConsoleOut));
				thread.IsBackground = true;
				thread.Start(this.mScannerProcess.StandardOutput);

				// Watchdog: each round waits up to 10 s. A round with no exit and no output adds
				// one, and any output resets the count to 0. Thirty silent rounds in a row, about
				// 300 s, kill the process.
				int numChecks = 0;
				while (!this.mScannerProcess.HasExited && (numChecks < 30))
				{
					this.mDeviceResponding = false;
					this.mScannerProcess.WaitForExit(10000);
					if (!this.mScannerProcess.HasExited && !this.mDeviceResponding)
					{
						numChecks++;
					}
					else
					{
						numChecks = 0;
					}
				}
				if (!this.mScannerProcess.HasExited && (numChecks >= 30))
				{
					this.mScannerProcess.Kill();
					this.MessageManager.DoErrorMessage(Mirilix.Properties.Resources.ErrStrDeviceNotResponding);
					this.cleanUpOnServer(tempPath);
				}
				else
				{
					// 1 means images were saved; 2 passes without a message, as do codes not
					// listed; every other listed code only shows an error or warning.
					switch (this.mScannerProcess.ExitCode)
					{
						case -1:
							this.MessageManager.DoErrorMessage(Mirilix.Properties.Resources.ErrStrDeviceFailed);
							break;
						case 0:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrNoDevicesWereFound);
							break;
						case 1:
							if (this.mReadImage)
							{
								this.checkSavedFile(tempPath);
							}
							else
							{
								this.mDocument = this.convertFilesToPDF(tempPath, this.mActiveDocument);
							}
							break;
						case 2:
							break;
						case 3:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceIsBusy);
							break;
						case 4:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceIsBusy);
							break;
						case 5:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceInfoNotSupported);
							break;
						case 6:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceDataNotAvailable);
							break;
						case 7:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceLowMemory);
							break;
						case 8:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceNoDS);
							break;
						case 9:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceMaxConnections);
							break;
						case 1000:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceGeneralError);
							break;
						case 1001:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDevicePaperJam);
							break;
						case 1002:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDevicePaperEmpty);
							break;
						case 1003:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDevicePaperProblem);
							break;
						case 1004:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceOffline);
							break;
						case 1005:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceIsBusy);
							break;
						case 1006:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceWarmingUp);
							break;
						case 1007:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceUserCancel);
							break;
						case 1008:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceItemDeleted);
							break;
						case 1009:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceCommunicationProblem);
							break;
						case 1010:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceInvalidCommand);
							break;
						case 1011:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceIncorrectHardwareSetting);
							break;
						case 1012:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceLocked);
							break;
						case 1013:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceExceptionInDriver);
							break;
						case 1014:
							this.MessageManager.DoWarningMessage(Mirilix.Properties.Resources.StrDeviceInvalidDriverResponce);
							break;
					}
					// Runs after case 1 has read the files, deleting every file under the base
					// path.
					this.cleanUpOnServer(tempPath);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				this.MessageManager.DoErrorMessage(Mirilix.Properties.Resources.ErrStrDeviceFailed + "\r\n" + e.Message);
				// tempPath is null only if GetTempFileName failed, in which case no files exist to
				// delete.
				if (tempPath != null)
					this.cleanUpOnServer(tempPath);
			}
			finally
			{
				// mScanThread is cleared last because the polling getters take a null thread to
				// mean the result fields are final.
				Process process = this.mScannerProcess;
				this.mScannerProcess = null;
				process?.Dispose();
				this.mScanThread = null;
			}
		}

		private void checkSavedFile(string pFilePath)
		{
			// The scanner's first image is expected at base + "000.png" or base + "000.jpg"; when
			// both exist the jpg is chosen, and when neither does no result is set.
			string tmpFilePath = pFilePath + "000.";
			string tmpFileName = tmpFilePath + "png";
			string filePath = string.Empty;
			if (File.Exists(tmpFileName))
			{
				filePath = tmpFileName;
			}
			tmpFileName = tmpFilePath + "jpg";
			if (File.Exists(tmpFileName))
			{
				filePath = tmpFileName;
			}
			if (filePath.Length > 0)
			{
				FileInfo finfo = new FileInfo(filePath);
				this.mFileSize = finfo.Length;
				if (this.mReadBitmap)
				{
					this.mPDFBitmap = this.convertFilesToBitmap(pFilePath);
				}
				else
				{
					this.mDrawImage = this.convertFilesToImage(pFilePath);
				}
			}
		}

		private ADrawImage getImage()
		{
			// Sleeps in 100 ms steps while pumping messages, so the calling thread's UI keeps
			// responding during the scan.
			while (this.mScanThread != null)
			{
				Thread.Sleep(100);
				Application.DoEvents();
			}
			ADrawImage tmpDrawImage = this.mDrawImage;
			// The result is handed out once; a second call without a new scan returns null.
			this.mDrawImage = null;
			return tmpDrawImage;
		}

		private PDFBitmap getBitmap()
		{
			while (this.mScanThread != null)
			{
				Thread.Sleep(100);
				Application.DoEvents();
			}
			PDFBitmap tmpBitmap = this.mPDFBitmap;
			this.mPDFBitmap = null;
			return tmpBitmap;
		}

		private Document getDocument()
		{
			while (this.mScanThread != null)
			{
				Thread.Sleep(100);
				Application.DoEvents();
			}
			Document tmpDocument = this.mDocument;
			this.mDocument = null;
			return tmpDocument;
		}
		
		private Document convertFilesToPDF(string pFilePath, bool pActivateDocument)
		{
			// Document creation is moved onto the main thread through the program's invoker; the
			// worker blocks until it returns.
			IMainThreadInvoker invoker = Redline.Core.GetInvoker();
			if (invoker.InvokeRequired)
			{
				return invoker.Invoke(new ConvertFilesToPDFHandler(this.convertFilesToPDF), pFilePath, pActivateDocument) as Document;
			}
			string path = Path.GetDirectoryName(pFilePath);
			// base + "*" matches every page the scanner wrote. Sorting by name orders them, e.g.
			// 000, 001, 002.
			string filter = Path.GetFileName(pFilePath) + "*";
			string[] file = Directory.GetFiles(path, filter);
			List<string> alFiles = new List<string>(file);
			alFiles.Sort();
			Document resultDocument = null;
			// A registered module gets the first chance; if it returns null, the built-in
			// image-to-PDF conversion is used.
			if (ScanToPDF.ScanModule != null)
			{
				resultDocument = ScanToPDF.ScanModule(DradeZa.APreferences.Keg.ImportScanImageAsJPEG, pActivateDocument, alFiles.ToArray());
			}
			if (resultDocument != null)
			{
				return resultDocument;
			}
			return ImageToPDFProgress.Convert(false, DradeZa.APreferences.Keg.ImportScanImageAsJPEG, pActivateDocument, false, alFiles.ToArray());
		}

		private ADrawImage convertFilesToImage(string pFilePath)
		{
			string path = Path.GetDirectoryName(pFilePath);
			string filter = Path.GetFileName(pFilePath) + "*";
			string[] file = Directory.GetFiles(path, filter);
			List<string> alFiles = new List<string>(file);
			alFiles.Sort();
			// Only the first sorted file is loaded, and the out arguments write the JPEG flag and
			// DPI straight into the fields. It is called only after checkSavedFile found a file,
			// so the list is not empty.
			return ADrawImage.FromFile(alFiles[0], true, out mIsJpeg, out mResolutionDPI);
		}

		/// <summary>
		/// Loads the first scanned file as a bitmap, with its resolution and whether it is a JPEG.
		/// </summary>
		private PDFBitmap convertFilesToBitmap(string pFilePath)
		{
			string path = Path.GetDirectoryName(pFilePath);
			string filter = Path.GetFileName(pFilePath) + "*";
			List<string> alFiles = new List<string>(Directory.GetFiles(path, filter));
			alFiles.Sort();
			string extension = Path.GetExtension(alFiles[0]);
			// The extension check ignores case, so ".JPG" counts as JPEG too.
			mIsJpeg = string.Compare(extension, ".jpg", true) == 0 || string.Compare(extension, ".jpeg", true) == 0;
			PDFBitmap result;
			// The stream and bitmap are disposed once ToPDFBitmap has produced the result.
			using (FileStream stream = new FileStream(alFiles[0], FileMode.Open, FileAccess.Read, FileShare.Read))
			using (System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(stream, false, false) as System.Drawing.Bitmap)
			{
				mResolutionDPI = bitmap.HorizontalResolution;
				result = bitmap.ToPDFBitmap();
			}
			return result;
		}

		private void cleanUpOnServer(string pFilePaths)
		{
			string path = Path.GetDirectoryName(pFilePaths);
			string filter = Path.GetFileName(pFilePaths) + "*";
			string[] file = Directory.GetFiles(path, filter);
			List<string> alFiles = new List<string>(file);
			// Each delete failure is ignored, so one locked file does not stop the others being
			// removed.
			foreach (string filePath in alFiles)
			{
				try
				{
					if (File.Exists(filePath))
					{
						File.Delete(filePath);
					}
				}
				catch
				{
					// don't want to know
				}
			}
		}

		/// <summary>
		/// Receives the JPEG import preference, whether to activate the document, and the sorted
		/// page file paths.
		/// </summary>
		public delegate Document ScanModuleHandler(bool pTrueColorAsJpeg, bool pActiveDocument, string[] pImagePaths);

		private delegate Document ConvertFilesToPDFHandler(string pFilePath, bool pActivateDocument);
	}
}
