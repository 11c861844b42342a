/*
 * Scans with an external helper process and turns the pages it writes into either a PDF document
 * or a single bitmap. A public static call creates one shared instance and starts a background
 * thread that runs the helper, which writes page files next to a temporary path root. The thread
 * watches the helper's standard output to tell a slow scan from a hung one, then maps the exit
 * code to a message or, on code 1, converts the page files. The waiting entry points poll until
 * the thread clears its own field, then hand back and clear the stored result; the temporary files
 * are deleted on every path out of the thread.
 */
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.Printing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using static DradeZa.APreferences;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows;

namespace Mirilix.Windows.Printing
{
    using Redline = Mirilix.Framework.Redline;

    public class ScanToPDF
    {
        private const string EXE_PATH = "WIAShell.exe";

        private const string SCAN = "Scan ";

        /// <summary>
        /// Shared instance created by the first entry point that runs; the message manager passed
        /// on later calls is ignored, since the instance keeps the first one.
        /// </summary>
        private static ScanToPDF s_oScanToPDF;

        /// <summary>
        /// Optional converter tried before the built-in image-to-PDF conversion; set once through
        /// RegisterScanModule.
        /// </summary>
        private static ScanModuleHandler s_oScanModule;

        /// <summary>
        /// Non-null while a scan runs; RunScan sets it back to null in its finally block, and both
        /// the busy check and the wait loops depend on that.
        /// </summary>
        private Thread m_oScanThread;

        private Process m_oScanProcess;

        private Document m_oDocument;

        private PDFBitmap m_oPDFBitmap;

        /// <summary>
        /// Size in bytes of the scanned image file, or -1 after ScanStart until an image file is
        /// found.
        /// </summary>
        private long m_lFileSize;

        private bool m_bActiveDocument;

        /// <summary>
        /// Set by the output reader thread each time a line is read and cleared by RunScan before
        /// each wait, so it shows whether the helper wrote anything during that wait.
        /// </summary>
        private bool m_bResponding;

        private bool m_bGetImage;

        private float m_fDPI;

        private bool m_bIsJpeg;

        private readonly IShowMessage _messageManager;

        /// <summary>
        /// Signature used to re-invoke ConvertFilesToPDF on the main thread.
        /// </summary>
        private delegate Document ConvertFilesToPDFHandler(string pFilePath, bool pActivateDocument);

        /// <summary>
        /// A module returns null to let ConvertFilesToPDF fall back to the built-in conversion.
        /// </summary>
        public delegate Document ScanModuleHandler(bool pTrueColorAsJpeg, bool pActiveDocument, string[] pImagePaths);

        /// <summary>
        /// Starts a scan and returns at once; the resulting document is stored on the instance but
        /// never read here, and the next ScanStart clears it.
        /// </summary>
        public static void Scan(bool pActiveDocument, IShowMessage messageManager)
        {
            if (s_oScanToPDF == null)
            {
                s_oScanToPDF = new ScanToPDF(messageManager);
            }
            s_oScanToPDF.ReturnImage = false;
            s_oScanToPDF.ScanStart(pActiveDocument);
        }

        /// <summary>
        /// Blocks until the scan thread finishes and returns its document, or null if nothing was
        /// converted. If a scan is already running, ScanStart reports busy and this waits for that
        /// scan's document instead.
        /// </summary>
        public static Document ScanWait(bool pActiveDocument, IShowMessage messageManager)
        {
            if (s_oScanToPDF == null)
            {
                s_oScanToPDF = new ScanToPDF(messageManager);
            }
            s_oScanToPDF.ReturnImage = false;
            s_oScanToPDF.ScanStart(pActiveDocument);
            return s_oScanToPDF.GetDocument();
        }

        /// <summary>
        /// Returns the first scanned page as a bitmap together with its resolution, JPEG flag and
        /// file size. Image mode is switched on only when no scan is running, so a call made during
        /// a document scan waits for that scan and gets no bitmap.
        /// </summary>
        public static PDFBitmap ScanImageWait(out bool pIsJpeg, out float pDPI, out long pFileSize, IShowMessage messageManager)
        {
            if (s_oScanToPDF == null)
            {
                s_oScanToPDF = new ScanToPDF(messageManager);
            }
            if (s_oScanToPDF.m_oScanThread == null)
            {
                s_oScanToPDF.ReturnImage = true;
            }
            s_oScanToPDF.ScanStart(pActivateDocument: false);
            PDFBitmap pDFBitmap = s_oScanToPDF.GetImage();
            pDPI = s_oScanToPDF.m_fDPI;
            pIsJpeg = s_oScanToPDF.m_bIsJpeg;
            pFileSize = s_oScanToPDF.m_lFileSize;
            return pDFBitmap;
        }

        /// <summary>
        /// Throws on a second registration, so only the first module is ever used.
        /// </summary>
        public static void RegisterScanModule(ScanModuleHandler pScanModule)
        {
            if (s_oScanModule != null)
            {
                throw new Exception("Only one scan module may be registered");
            }
            s_oScanModule = pScanModule;
        }

        private ScanToPDF(IShowMessage messageManager)
        {
            m_bGetImage = false;
            m_oDocument = null;
            m_oScanThread = null;
            m_oScanProcess = null;
            // Lets the helper process be killed when the application closes, so it does not
            // outlive the host.
            Redline.Core.OnRedlineClosing += Core_OnRedlineClosing;
            _messageManager = messageManager;
        }

        ~ScanToPDF()
        {
            Redline.Core.OnRedlineClosing -= Core_OnRedlineClosing;
        }

        private void Core_OnRedlineClosing()
        {
            // Exceptions are swallowed because the process may exit or be disposed between the
            // check and Kill.
            try
            {
                if (m_oScanProcess != null && !m_oScanProcess.HasExited)
                {
                    m_oScanProcess.Kill();
                }
            }
            catch
            {
            }
        }

        private bool ReturnImage
        {
            get
            {
                return m_bGetImage;
            }
            set
            {
                m_bGetImage = value;
            }
        }

        /// <summary>
        /// Resets the result fields before the thread starts so a waiter can never read a previous
        /// scan's output.
        /// </summary>
        private void ScanStart(bool pActivateDocument)
        {
            try
            {
                if (m_oScanThread != null)
                {
                    _messageManager.DoErrorMessage(CoreLoc.Regional.StrDeviceIsBusy);
                    return;
                }
                m_oPDFBitmap = null;
                m_oDocument = null;
                m_lFileSize = -1L;
                m_bActiveDocument = pActivateDocument;
                m_oScanThread = new Thread(RunScan);
                // A background thread does not keep the application alive if it closes mid-scan.
                m_oScanThread.IsBackground = true;
                m_oScanThread.Start();
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }
        }

        /// <summary>
        /// Reads the helper's output line by line until the stream ends or a line reading exactly
        /// "end" arrives; the content is ignored and only marks the helper as alive.
        /// </summary>
        private void OutputDataReceiver(object pObject)
        {
            if (pObject is StreamReader streamReader)
            {
                try
                {
                    string text = string.Empty;
                    while (text != null && text.CompareTo("end") != 0)
                    {
                        text = streamReader.ReadLine();
                        m_bResponding = true;
                    }
                }
                catch
                {
                }
            }
        }

        private void RunScan()
        {
            string text = null;
            try
            {
                // A unique temporary name is created and deleted, and its extension text is
                // stripped, so the root ends in a period; for "C:\T\tmpAB.tmp" the root is
                // "C:\T\tmpAB." and the helper's pages match "tmpAB.*".
                text = Path.GetTempFileName();
                File.Delete(text);
                text = Path.ChangeExtension(text, "");
                string text2 = Keg.ScanningTwainEnabled.ToString();
                // Arguments are the word Scan, 1 for a single image or 0 for a document, the
                // quoted path root, and the TWAIN setting as text, for example: Scan 1
                // "C:\T\tmpAB." True.
                ProcessStartInfo processStartInfo = new ProcessStartInfo("WIAShell.exe", "Scan " + (m_bGetImage ? "1" : "0") + " \"" + text + "\" " + text2);
                processStartInfo.RedirectStandardOutput = true;
                // Standard output must be redirected for the reader thread to work; CreateNoWindow
                // and UseShellExecute false are required together with redirection.
                processStartInfo.RedirectStandardInput = true;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.UseShellExecute = false;
                m_oScanProcess = new Process();
                m_oScanProcess.StartInfo = processStartInfo;
                m_oScanProcess.Start();
                Thread thread = new Thread(OutputDataReceiver);
                thread.IsBackground = true;
                thread.Start(m_oScanProcess.StandardOutput);
                int num = 0;
                // Each pass waits up to 10 seconds; the counter resets when the helper wrote
                // output during the pass and grows otherwise, so the helper must be silent for
                // about 300 seconds in a row before it is treated as hung.
                while (!m_oScanProcess.HasExited && num < 30)
                {
                    m_bResponding = false;
                    m_oScanProcess.WaitForExit(10000);
                    num = ((m_oScanProcess.HasExited || m_bResponding) ? 0 : (num + 1));
                }
                // The helper is killed only if it is still running and at least 30 silent passes
                // were counted. The files the helper wrote are removed before returning.
                if (!m_oScanProcess.HasExited && num >= 30)
                {
                    m_oScanProcess.Kill();
                    _messageManager.DoErrorMessage(CoreLoc.Regional.ErrStrDeviceNotResponding);
                    CleanUpTempFiles(text);
                    return;
                }
                // Only code 1 produces a result; codes 2 and any value not listed end silently,
                // and every other listed code shows a device message.
                switch (m_oScanProcess.ExitCode)
                {
                    case -1:
                        _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrDeviceUnavailable);
                        break;
                    case 0:
                        _messageManager.DoWarningMessage(CoreLoc.Regional.StrNoDevicesWereFound);
                        break;
                    case 1:
                        // The mode flag chosen in ScanStart decides whether the pages become a
                        // bitmap or a document.
                        if (m_bGetImage)
                        {
                            GetDrawImage(text);
                        }
                        else
                        {
                            m_oDocument = ConvertFilesToPDF(text, m_bActiveDocument);
                        }
                        break;
                    case 3:
                        _messageManager.DoWarningMessage(CoreLoc.Regional.StrDeviceIsBusy);
                        break;
                    case 4:
                        _messageManager.DoWarningMessage(CoreLoc.Regional.StrDeviceIsBusy);
                        break;
                    case 5:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceInfoNotSupported);
                        break;
                    case 6:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceDataNotAvailable);
                        break;
                    case 7:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceLowMemory);
                        break;
                    case 8:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceNoDS);
                        break;
                    case 9:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceMaxConnections);
                        break;
                    case 1000:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceGeneralError);
                        break;
                    case 1001:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDevicePaperJam);
                        break;
                    case 1002:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDevicePaperEmpty);
                        break;
                    case 1003:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDevicePaperProblem);
                        break;
                    case 1004:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceOffline);
                        break;
                    case 1005:
                        _messageManager.DoWarningMessage(CoreLoc.Regional.StrDeviceIsBusy);
                        break;
                    case 1006:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceWarmingUp);
                        break;
                    case 1007:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceUserCancel);
                        break;
                    case 1008:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceItemDeleted);
                        break;
                    case 1009:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceCommunicationProblem);
                        break;
                    case 1010:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceInvalidCommand);
                        break;
                    case 1011:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceIncorrectHardwareSetting);
                        break;
                    case 1012:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceLocked);
                        break;
                    case 1013:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceExceptionInDriver);
                        break;
                    case 1014:
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrDeviceInvalidDriverResponce);
                        break;
                    case 2:
                        break;
                }
                CleanUpTempFiles(text);
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
                _messageManager.DoErrorMessage(CoreLoc.Regional.ErrStrDeviceFailed + "\r\n" + pException.Message);
                // The path is null only if getting the temporary name itself failed.
                if (text != null)
                    CleanUpTempFiles(text);
            }
            finally
            {
                // The process field is cleared before disposing so the closing handler no longer
                // sees it; the thread field is cleared last, after all results are stored, because
                // that is what releases the wait loops.
                Process process = m_oScanProcess;
                m_oScanProcess = null;
                process?.Dispose();
                m_oScanThread = null;
            }
        }

        /// <summary>
        /// Checks for page 000 as PNG and then as JPEG, the JPEG winning if both exist, and records
        /// that file's size; without either file no bitmap is set and the size stays -1.
        /// </summary>
        private void GetDrawImage(string pFilePathRoot)
        {
            string text = pFilePathRoot + "000.";
            string candidatePath = text + "png";
            string text2 = string.Empty;
            if (File.Exists(candidatePath))
            {
                text2 = candidatePath;
            }
            candidatePath = text + "jpg";
            if (File.Exists(candidatePath))
            {
                text2 = candidatePath;
            }
            if (text2.Length > 0)
            {
                FileInfo fileInfo = new FileInfo(text2);
                m_lFileSize = fileInfo.Length;
                m_oPDFBitmap = ConvertFileToImage(pFilePathRoot);
            }
        }

        /// <summary>
        /// Polls every 100 ms while pumping the message loop with DoEvents, so the UI stays live
        /// and the main-thread call made by the scan thread can run; the result is cleared once
        /// returned.
        /// </summary>
        private PDFBitmap GetImage()
        {
            while (m_oScanThread != null)
            {
                Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }
            PDFBitmap result = m_oPDFBitmap;
            m_oPDFBitmap = null;
            return result;
        }

        private Document GetDocument()
        {
            while (m_oScanThread != null)
            {
                Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }
            Document result = m_oDocument;
            m_oDocument = null;
            return result;
        }

        private Document ConvertFilesToPDF(string pFilePath, bool pActivateDocument)
        {
            // The scan thread reaches here off the main thread, so the call is re-run through the
            // invoker and the worker blocks until the main thread returns the document.
            IMainThreadInvoker invoker = Redline.Core.GetInvoker();
            if (invoker.InvokeRequired)
            {
                return invoker.Invoke(new ConvertFilesToPDFHandler(ConvertFilesToPDF), pFilePath, pActivateDocument) as Document;
            }
            string directoryName = Path.GetDirectoryName(pFilePath);
            string searchPattern = Path.GetFileName(pFilePath) + "*";
            // All files sharing the root are collected and sorted by name, so pages reach the
            // converter in name order.
            List<string> list = new List<string>(BBDirectory.GetFilesSafe(directoryName, searchPattern));
            list.Sort();
            Document document = null;
            if (s_oScanModule != null)
            {
                document = s_oScanModule(Keg.ImportScanImageAsJPEG, pActivateDocument, list.ToArray());
            }
            if (document != null)
            {
                return document;
            }
            return ImageToPDFProgress.Convert(pSkipErrors: false, Keg.ImportScanImageAsJPEG, pActivateDocument, foreground: false, list.ToArray());
        }

        /// <summary>
        /// Takes the first file in name order; GetDrawImage calls this only after finding a page
        /// file, so the list is not empty there.
        /// </summary>
        private PDFBitmap ConvertFileToImage(string pFilePath)
        {
            string directoryName = Path.GetDirectoryName(pFilePath);
            string searchPattern = Path.GetFileName(pFilePath) + "*";
            List<string> list = new List<string>(BBDirectory.GetFilesSafe(directoryName, searchPattern));
            list.Sort();
            string text = list[0];
            string extension = Path.GetExtension(text);
            // The JPEG flag depends only on the extension, compared without regard to case.
            m_bIsJpeg = ((string.Compare(extension, ".jpg", ignoreCase: true) == 0 || string.Compare(extension, ".jpeg", ignoreCase: true) == 0) ? true : false);
            PDFBitmap result = null;
            FileStream fileStream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.Read);
            try
            {
                using (System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(fileStream, useEmbeddedColorManagement: false, validateImageData: false) as System.Drawing.Bitmap)
                {
                    // Horizontal resolution is the only DPI kept; the vertical value is not read.
                    m_fDPI = bitmap.HorizontalResolution;
                    result = WinGraphicUtil.MoveToPDFBitmap(bitmap);
                }
            }
            finally
            {
                fileStream.Close();
            }
            return result;
        }

        /// <summary>
        /// Deletes every file matching the root's prefix, ignoring failures per file so one locked
        /// file does not stop the rest.
        /// </summary>
        private void CleanUpTempFiles(string pFilePath)
        {
            string directoryName = Path.GetDirectoryName(pFilePath);
            string searchPattern = Path.GetFileName(pFilePath) + "*";
            List<string> list = new List<string>(BBDirectory.GetFilesSafe(directoryName, searchPattern));
            foreach (string item in list)
            {
                try
                {
                    if (File.Exists(item))
                    {
                        File.Delete(item);
                    }
                }
                catch
                {
                }
            }
        }
    }
}
