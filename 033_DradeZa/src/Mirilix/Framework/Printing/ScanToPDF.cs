/*
 * Runs a scan through an external WIAShell.exe process on a background thread and turns the image
 * files it leaves behind into either a Document or a single ADrawImage. The static entry points
 * share one lazily created instance. StartScanThread resets the result fields and starts
 * InternalScan, which launches the shell, watches its output, maps its exit code to a message, and
 * on success converts the files that share a temporary path prefix. The wait methods poll until
 * InternalScan clears m_CommandThread in its finally block, then take the stored result and clear
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Properties;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics.DrawImage;

namespace Mirilix.Framework.Printing
{
    public class ScanToPDF
    {
        /// <summary>
        /// Signature of the converter installed with RegisterScanModule. ConvertFilesToPDF calls it
        /// with the sorted image paths and falls back to the built-in conversion when it returns
        /// null.
        /// </summary>
        public delegate Document ScanModuleHandler(bool pTrueColorAsJpeg, bool pActiveDocument, string[] pImagePaths);
        private delegate Document ConvertFilesToPDFHandler(string pFilePath, bool pActivateDocument);

        /// <summary>
        /// Assigned only when null and never reset, so its fields carry over from one scan to the
        /// next.
        /// </summary>
        private static ScanToPDF m_ScanInstance;
        private static ScanModuleHandler m_ScanModule;
        private Thread m_CommandThread;
        private Process m_WIAShell;

        private ADrawImage m_DrawImage;
        private Document m_AttachDocument;
        private long m_FileSize;
        private bool m_ActiveDocument;
        /// <summary>
        /// The log thread sets this on every line it reads, and InternalScan clears it before each
        /// 10-second wait, so it tells the watchdog whether the shell printed anything during that
        /// pass.
        /// </summary>
        private bool m_Ack;
        private bool m_DebugMode;
        private float m_DPI;
        private bool m_IsJpeg;

        #region Constructor
        private ScanToPDF()
        {
            this.m_DebugMode = false;
            this.m_AttachDocument = null;
            this.m_CommandThread = null;
            this.m_WIAShell = null;

            Redline.Core.OnRedlineClosing += CloseExternalProcess;
        }

        ~ScanToPDF()
        {
            Redline.Core.OnRedlineClosing -= CloseExternalProcess;
        }

        #endregion

        #region Scan control statics
        /// <summary>
        /// Returns as soon as the worker thread has started, without waiting for or reading the
        /// result.
        /// </summary>
        public static void Scan(bool pActiveDocument)
        {
            if (m_ScanInstance == null)
                m_ScanInstance = new ScanToPDF();

            // The second argument sets m_TrueColorAsJpeg, the same field as m_DebugMode, which
            // picks the single-image path over the document path in InternalScan.
            m_ScanInstance.StartScanThread(pActiveDocument, false);
        }
        /// <summary>
        /// Blocks until the worker finishes and returns its Document, or null when the shell
        /// failed, found no device, or conversion produced nothing. If a scan is already running,
        /// StartScanThread only shows the busy message, so this call waits on that running scan and
        /// returns its result.
        /// </summary>
        public static Document ScanWait(bool pActiveDocument)
        {
            if (m_ScanInstance == null)
                m_ScanInstance = new ScanToPDF();

            m_ScanInstance.StartScanThread(pActiveDocument, false);

            return m_ScanInstance.GetScanImage();
        }

        /// <summary>
        /// The true flag selects the single-image route, so exit code 1 goes through
        /// ConvertFileToPDF. On failure the image is null and pFileSize is the -1 that
        /// StartScanThread set.
        /// </summary>
        public static ADrawImage ScanImageWait(out bool pIsJpeg, out float pDPI, out long pFileSize)
        {
            if (m_ScanInstance == null)
                m_ScanInstance = new ScanToPDF();

            m_ScanInstance.StartScanThread(false, true);

            ADrawImage image = m_ScanInstance.GetScanDrawImage();

            pDPI = m_ScanInstance.m_DPI;
            pIsJpeg = m_ScanInstance.m_IsJpeg;
            pFileSize = m_ScanInstance.m_FileSize;

            return image;
        }

        public static void RegisterScanModule(ScanModuleHandler pScanModule)
        {
            if (m_ScanModule != null)
            {
                throw new Exception("Only one scan module may be registered");
            }

            m_ScanModule = pScanModule;
        }
        #endregion

        #region Scan control instance
        /// <summary>
        /// Runs from Redline's closing event, possibly while InternalScan is still waiting.
        /// Exceptions are swallowed because the process can exit or be released between the
        /// HasExited check and Kill.
        /// </summary>
        private void CloseExternalProcess()
        {
            try
            {
                if (m_WIAShell != null && !m_WIAShell.HasExited)
                {
                    m_WIAShell.Kill();
                }
            }
            catch
            { //squash
            }
        }

        /// <summary>
        /// Backed by m_DebugMode, so the value passed to StartScanThread is also the "1" or "0"
        /// argument that InternalScan sends to the shell.
        /// </summary>
        private bool m_TrueColorAsJpeg
        {
            get { return this.m_DebugMode; }
            set { this.m_DebugMode = value; }
        }

        /// <summary>
        /// A non-null m_CommandThread means a scan is in progress, and only InternalScan's finally
        /// block clears it. Results are reset first, so a scan that produces nothing leaves null
        /// and -1 for the wait methods.
        /// </summary>
        private void StartScanThread(bool pActiveDocument, bool pTrueColorAsJpeg)
        {
            try
            {
                if (this.m_CommandThread != null)
                {
                    Redline.Core.DoErrorMessage(Resources.StrDeviceIsBusy);
                }
                else
                {
                    m_DrawImage = null;
                    this.m_AttachDocument = null;
                    this.m_FileSize = -1;
                    this.m_ActiveDocument = pActiveDocument;
                    this.m_TrueColorAsJpeg = pTrueColorAsJpeg;
                    this.m_CommandThread = new Thread(new ThreadStart(this.InternalScan));
                    this.m_CommandThread.IsBackground = true;
                    this.m_CommandThread.Start();
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Reads the shell's standard output until it reads the line "end" or reaches end of
        /// stream, where ReadLine returns null. Every read, including that last one, sets m_Ack as
        /// a sign of life. Disposal or I/O errors while the process is torn down end the thread
        /// quietly.
        /// </summary>
        private void LogWorker(object o)
        {
            StreamReader stream = o as StreamReader;
            if (stream != null)
            {
                string result = string.Empty;

                try
                {
                    while ((result != null) && (result.CompareTo("end") != 0))
                    {
                        result = stream.ReadLine();
                        this.m_Ack = true;
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (IOException)
                {
                }
            }            
        }

        private void InternalScan()
        {
            string imagePath = null;
            try
            {
                // GetTempFileName creates an empty file to reserve a unique name. The file is
                // deleted and only the name without its extension is kept, as a prefix that later
                // steps search for with prefix + "*".
                imagePath = Path.GetTempFileName();
                File.Delete(imagePath); //We really just want the root to the file path, with no extension
                imagePath = Path.ChangeExtension(imagePath, "");

                // The arguments are the verb Scan, then "1" for the single-image route or "0" for
                // the document route, then the quoted prefix, then the ScanningTwainEnabled
                // preference converted to text.
                ProcessStartInfo info = new ProcessStartInfo("WIAShell.exe", "Scan " + (this.m_DebugMode ? "1" : "0") + " \"" + imagePath + "\" " + DradeZa.PreferenceKeg.ScanningTwainEnabled);

                // Output is redirected so LogWorker can read it, and redirection requires
                // UseShellExecute to be false.
                info.RedirectStandardOutput = true;
                info.RedirectStandardInput = true;
                info.CreateNoWindow = true;
                info.UseShellExecute = false;

                this.m_WIAShell = new Process();
                this.m_WIAShell.StartInfo = info;
                this.m_WIAShell.Start();

                Thread logThread = new Thread(new ParameterizedThreadStart(LogWorker)) {IsBackground = true};
                logThread.Start(this.m_WIAShell.StandardOutput);

                int ackTimeout;

                // Each pass waits up to 10 seconds. The counter grows only when the shell is still
                // running and printed nothing in that pass, and any output resets it to 0, so 29
                // silent passes followed by one line start the count over.
                for (ackTimeout = 0; !this.m_WIAShell.HasExited && (ackTimeout < 30); )
                {
                    this.m_Ack = false;
                    this.m_WIAShell.WaitForExit(10000);
                    if (!this.m_WIAShell.HasExited && !this.m_Ack)
                        ackTimeout++;
                    else
                        ackTimeout = 0;
                }

                // 30 missed passes, about 300 seconds of silence, counts as not responding; the
                // loop gives up at that point.
                if (!this.m_WIAShell.HasExited && (ackTimeout >= 30))
                {
                    this.m_WIAShell.Kill();
                    Redline.Core.DoErrorMessage(Resources.ErrStrDeviceNotResponding);
                    CleanUpTempFiles(imagePath);
                    return;
                }

                // Only exit code 1 produces a result. Code -1 gives an error and 0 a no-device
                // warning, each listed code shows its device message, and any other code ends with
                // no message and no result.
                switch (this.m_WIAShell.ExitCode)
                {
                    case -1:
                        Redline.Core.DoErrorMessage(Resources.ErrStrDeviceFailed);
                        break;
                    case 0:
                        Redline.Core.DoWarningMessage(Resources.StrNoDevicesWereFound);
                        break;
                    case 1:
                        if (this.m_DebugMode)
                        {
                            this.ConvertFileToPDF(imagePath);
                        }
                        else
                        {
                            this.m_AttachDocument = ConvertFilesToPDF(imagePath, m_ActiveDocument);
                        }
                        break;
                    case 3:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceIsBusy);
                        break;
                    case 4:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceIsBusy);
                        break;
                    case 5:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceInfoNotSupported);
                        break;
                    case 6:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceDataNotAvailable);
                        break;
                    case 7:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceLowMemory);
                        break;
                    case 8:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceNoDS);
                        break;
                    case 9:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceMaxConnections);
                        break;

                    #region STI Errors
                    // STI_Error:ERROR_GENERIC
                    case 1000:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceGeneralError);
                        break;
                    // STI_Error:ERROR_PAPER_JAM
                    case 1001:
                        Redline.Core.DoWarningMessage(Resources.StrDevicePaperJam);
                        break;
                    // STI_Error:ERROR_PAPER_EMPTY
                    case 1002:
                        Redline.Core.DoWarningMessage(Resources.StrDevicePaperEmpty);
                        break;
                    // STI_Error:ERROR_PAPER_PROBLEM
                    case 1003:
                        Redline.Core.DoWarningMessage(Resources.StrDevicePaperProblem);
                        break;
                    // STI_Error:ERROR_OFFLINE
                    case 1004:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceOffline);
                        break;
                    // STI_Error:ERROR_BUSY
                    case 1005:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceIsBusy);
                        break;
                    // STI_Error:ERROR_WARMING_UP
                    case 1006:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceWarmingUp);
                        break;
                    // STI_Error:ERROR_USER_INTERVENTION
                    case 1007:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceUserCancel);
                        break;
                    // STI_Error:ERROR_ITEMS_LOST
                    case 1008:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceItemDeleted);
                        break;
                    // STI_Error:ERROR_DEVICE_COMM
                    case 1009:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceCommunicationProblem);
                        break;
                    // STI_Error:ERROR_INVALID_COMMAND
                    case 1010:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceInvalidCommand);
                        break;
                    // STI_Error:ERROR_INCORRECT_HARDWARE_SETTING
                    case 1011:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceIncorrectHardwareSetting);
                        break;
                    // STI_Error:ERROR_DEVICE_NOT_CONNECTED
                    case 1012:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceLocked);
                        break;
                    // STI_Error:ERROR_EXCEPTION_IN_DRIVER
                    case 1013:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceExceptionInDriver);
                        break;
                    // STI_Error:ERROR_INVALID_DRIVER_RESPONSE
                    case 1014:
                        Redline.Core.DoWarningMessage(Resources.StrDeviceInvalidDriverResponce);
                        break;

                    #endregion
                    // Unknown Error - squash
                    default:
                        break;
                }

                // Temp files are removed here on a normal exit; the not-responding return and
                // exceptions remove them as well.
                CleanUpTempFiles(imagePath);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                Redline.Core.DoErrorMessage(Resources.ErrStrDeviceFailed + "\r\n" + e.Message);
                if (imagePath != null)
                    CleanUpTempFiles(imagePath);
            }
            finally
            {
                // The field is cleared before Dispose so that from here on CloseExternalProcess
                // finds no process. m_CommandThread is cleared last because waiters and
                // StartScanThread treat null as finished, and the results are already stored by
                // then.
                Process shell = m_WIAShell;
                m_WIAShell = null;
                if (shell != null)
                    shell.Dispose();
                m_CommandThread = null;
            }
        }

        private void ConvertFileToPDF(string pFilePath)
        {
            // Looks for the first page as prefix + "000.png" and then prefix + "000.jpg"; when
            // both exist, the jpg size is the one recorded. If neither exists, m_FileSize stays -1
            // and m_DrawImage stays null.
            string imagePage = pFilePath + "000.";

            string file = imagePage + "png";
            string tempFile = string.Empty;
            if (File.Exists(file))
            {
                tempFile = file;
            }

            file = imagePage + "jpg";
            if (File.Exists(file))
            {
                tempFile = file;
            }

            if (tempFile.Length > 0)
            {
                FileInfo t = new FileInfo(tempFile);
                m_FileSize = t.Length;
                m_DrawImage = GetDrawImage(pFilePath);
            }
        }

        /// <summary>
        /// Waits the same way as GetScanImage. The image is handed over once and the field is
        /// cleared, so a second call returns null.
        /// </summary>
        private ADrawImage GetScanDrawImage()
        {
            while (this.m_CommandThread != null)
            {
                Thread.Sleep(100);
                Application.DoEvents();
            }
            ADrawImage bitmap = this.m_DrawImage;
            this.m_DrawImage = null;
            return bitmap;
        }

        /// <summary>
        /// Polls every 100 ms and calls Application.DoEvents. When this runs on the UI thread, that
        /// keeps the window responsive and lets the worker's Control.Invoke in ConvertFilesToPDF be
        /// processed instead of waiting forever.
        /// </summary>
        private Document GetScanImage()
        {
            while (this.m_CommandThread != null)
            {
                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }

            Document pdf = this.m_AttachDocument;
            this.m_AttachDocument = null;
            return pdf;
        }

        /// <summary>
        /// When called off the UI thread, this re-invokes itself on Redline.Core.ParentControl's
        /// thread and returns the Document through Invoke. It then collects every file starting
        /// with the prefix, sorts them by name, and tries the registered module before
        /// ImageToPDFProgress.Convert.
        /// </summary>
        private Document ConvertFilesToPDF(string pFilePath, bool pActivateDocument)
        {
            //Because imaging COM components is kinda nebula, we have to do it in the UI thread
            Control ctrl = Redline.Core.ParentControl;
            if (ctrl.InvokeRequired)
            {
                ConvertFilesToPDFHandler handler = this.ConvertFilesToPDF;
                return ctrl.Invoke(handler, new object[] { pFilePath, pActivateDocument }) as Document;
            }

            string directoryName = Path.GetDirectoryName(pFilePath);
            string fileName = Path.GetFileName(pFilePath) + "*";
            string[] imagePaths = Directory.GetFiles(directoryName, fileName);
            List<string> imagePathsList = new List<string>(imagePaths);
            imagePathsList.Sort();

            Document doc = null;
            if (m_ScanModule != null)
            {
                doc = m_ScanModule(DradeZa.PreferenceKeg.ImportScanImageAsJPEG, pActivateDocument, imagePathsList.ToArray());
            }

            if (doc != null)
            {
                return doc;
            }

            return ImageToPDFProgress.Convert(false, DradeZa.PreferenceKeg.ImportScanImageAsJPEG, pActivateDocument, false, imagePathsList.ToArray()) as Document;
        }


        /// <summary>
        /// Loads only the first file in sorted name order and writes its JPEG flag and DPI straight
        /// into m_IsJpeg and m_DPI, which ScanImageWait copies out. ConvertFileToPDF calls this
        /// only after finding a page file, so the list is not empty there.
        /// </summary>
        private ADrawImage GetDrawImage(string pFilePath)
        {
            string directoryName = Path.GetDirectoryName(pFilePath);
            string fileName = Path.GetFileName(pFilePath) + "*";
            string[] imagePaths = Directory.GetFiles(directoryName, fileName);
            List<string> imagePathsList = new List<string>(imagePaths);
            imagePathsList.Sort();
            return ADrawImage.FromFile(imagePathsList[0], true, out m_IsJpeg, out m_DPI);
        }

        /// <summary>
        /// Deletes every file whose name starts with the prefix and ignores failures per file, so
        /// one locked file does not stop the rest from being removed.
        /// </summary>
        private void CleanUpTempFiles(string pFilePath)
        {
            string directoryName = Path.GetDirectoryName(pFilePath);
            string fileName = Path.GetFileName(pFilePath) + "*";
            string[] imagePaths = Directory.GetFiles(directoryName, fileName);
            List<string> imagePathsList = new List<string>(imagePaths);

            foreach (string imagePath in imagePathsList)
            {
                try
                {
                    if (File.Exists(imagePath))
                    {
                        File.Delete(imagePath);
                    }
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
