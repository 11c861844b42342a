using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using DradeZa;
using System.Threading;
using System.Windows.Forms;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.Util;

namespace Mirilix.Redline.Printing {

    public class ScanToPDF {

        private const Int32 INTERFACE_PING_MAX = 30;
        private const Int32 INTERFACE_PING_TIME = 10000;
        private const Int32 GLOBAL_THREAD_PING = 100;

        private static ScanToPDF sInstance;

        private Redline mRedline;
        private Thread mScanThread;
        private Document mDocument;
        private ADrawImage mImage;
        private bool mActiveDocument;
        private bool mScanToImage;
        private float mDPI;
        private bool mIsJpeg;

        #region Public

        /// <summary>
        /// Scans the image to a PDF. The user is prompted with a scan dialog. When its done, the PDF
        /// is opened in a ImageToPDFProgress.
        /// This is not waited and may only be called in the main thread. The document will open when the image has been scanned.
        /// </summary>
        public static void Scan(Redline pRedline, bool pActiveDocument) {
            // The instance is created once. The Redline passed on later calls is ignored, and only
            // the mode flags are updated.
            if (sInstance == null) {
                sInstance = new ScanToPDF(pRedline, pActiveDocument);
            }

            sInstance.mActiveDocument = pActiveDocument;
            sInstance.ScanToImage = false;            

            sInstance.StartScan();
        }

        /// <summary>
        /// Scans the image to PDF. The resulting document is returned in the calling thread.
        /// </summary>
        public static Document ScanWait(Redline pRedline, bool pActiveDocument) {
            if (sInstance == null) {
                sInstance = new ScanToPDF(pRedline, pActiveDocument);
            }

            sInstance.mActiveDocument = pActiveDocument;
            sInstance.ScanToImage = false;

            sInstance.StartScan();

            return sInstance.WaitForDocument();
        }

        /// <summary>
        /// Returns a scanned image and its proper DPI.
        /// </summary>
        public static ADrawImage ScanImageWait(Redline pRedline, out bool pIsJpeg, out float pDPI) {
            if (sInstance == null) {
                sInstance = new ScanToPDF(pRedline, false);
            }

            sInstance.ScanToImage = true;

            // ScanToImage must be set before the thread starts, because the thread reads it to
            // choose the helper's argument and the result type.
            sInstance.StartScan();

            ADrawImage lImage = sInstance.WaitForImage();
            pDPI = sInstance.mDPI;
            pIsJpeg = sInstance.mIsJpeg;
            return lImage;
        }

        #endregion

        #region Private


        private ScanToPDF(Redline pRedline, bool pActiveDocument) {
            mScanToImage = false;

            mActiveDocument = pActiveDocument;
            mDocument = null;

            mRedline = pRedline;
            mScanThread = null;
        }

        
        private void StartScan() {
            try {
                // Only one scan may run at a time. A second request shows a message and returns
                // without waiting.
                if (mScanThread != null) {
                    mRedline.DoErrorMessage(Properties.Resources.ᕎ());
                    return;
                }

                mImage = null;
                mDocument = null;
                mScanThread = new Thread(ScanThread);
                mScanThread.IsBackground = true;
                mScanThread.Start();


            } catch (Exception lErr) {
                PDFUtil.Report.Err(lErr);
                return;
            }
        }

        /// <summary>
        /// Launches the WIAShell to scan the image. A separate process is used, because WIA causes Redline
        /// to lock up for a while while its processing.
        /// The WIAShell supplies a single param, the complete path of the images to scan to a pdf file. The
        /// file extension is automatically generated. Instead of a single image file, WIAShell may supply multiple images
        /// with that base name. All files that match the file base name are used and deleted afterwards.
        /// </summary>
        private void ScanThread() {

            String lImagePath = null;
            Process lScanProcess = null;
            try {
                lImagePath = System.IO.Path.GetTempFileName();
                // GetTempFileName creates an empty .tmp file. It is deleted and its extension
                // stripped so that only the unique base name is kept. The helper adds its own
                // extensions, and every later lookup matches this base name plus "*".
                File.Delete(lImagePath);
                lImagePath = Path.ChangeExtension(lImagePath, "");
  
                // The helper takes "Scan", then 1 for a single image or 0 for PDF pages, then the
                // quoted base path.
                ProcessStartInfo lStartInfo = new ProcessStartInfo("WIAShell.exe", "Scan " + (mScanToImage ? "1" : "0") + " \"" + lImagePath + "\"");
                lStartInfo.CreateNoWindow = true;
                lStartInfo.UseShellExecute = false;

                lScanProcess = new Process();
                lScanProcess.StartInfo = lStartInfo;
                lScanProcess.Start();

                Int32 lPingCount = 0;

                // Each pass waits up to 10000 ms, and the counter only grows while the helper is
                // not responding. The limit of 30 therefore means 30 × 10 s = 300 s of
                // unresponsiveness. A dialog that stays responsive can stay open with no limit.
                while (!lScanProcess.HasExited && lPingCount < INTERFACE_PING_MAX) {

                    lScanProcess.WaitForExit(INTERFACE_PING_TIME);

                    //if the scanner, which shows a dialog box, does not respond, it may be hung for some reason, kill it after some time
                    if (!lScanProcess.HasExited && !lScanProcess.Responding) {
                        lPingCount++;
                    }

                }

                //if we waited more than 5 minutes, give up
                if (!lScanProcess.HasExited && lPingCount >= INTERFACE_PING_MAX) {
                    lScanProcess.Kill();
                    mRedline.DoErrorMessage(Properties.Resources.ᐗ());
                    DeleteScanFiles(lImagePath);
                    return;
                }

                // ExitCode is only read after the process has exited. Codes not listed produce no
                // message and no result, but the scan files are still deleted.
                switch (lScanProcess.ExitCode) {
                        //the default value initially set by the exe, -1, its an error
                    case -1:
                        mRedline.DoErrorMessage(Properties.Resources.ᐖ());
                        break;
                        //user canceled
                    case 0:
                        mRedline.DoWarningMessage(Properties.Resources.ᙶ());
                        break;
                        //success
                    case 1:

                        if (mScanToImage) {

                            //scan to image will only ever scan one image
                            mImage = LoadImage(lImagePath);

                        } else {
                            mDocument = ConvertFilesToPDF(lImagePath, mActiveDocument);
                        }

                        break;
                        //no scanner available
                    case 3:
                        mRedline.DoWarningMessage(Properties.Resources.ᕎ());
                        break;

                }

                // This runs after success, cancel and error alike. The kill path and an exception
                // delete the scan files as well.
                DeleteScanFiles(lImagePath);

            } catch (Exception lErr) {

                PDFUtil.Report.Err(lErr);
                mRedline.DoErrorMessage(Properties.Resources.ᐖ() + "\r\n" + lErr.Message);
                if (lImagePath != null)
                    DeleteScanFiles(lImagePath);
            } finally {
                if (lScanProcess != null)
                    lScanProcess.Dispose();
                // Clearing this marks the scan as finished. The wait loops poll it, and StartScan
                // refuses a new scan while it is set. It must be cleared on every path, including
                // early returns and exceptions.
                mScanThread = null;
            }
        }

        private delegate Document ConvertFilesToPDFHandler(String pFilePath, Boolean pActivateDocument);

        private Document ConvertFilesToPDF(String pFilePath, Boolean pActiveDocument) {

            if (mRedline.InvokeRequired) {
                // Conversion runs on the UI thread through the Redline control. Invoke blocks the
                // scan thread until it finishes, so the files are deleted only after conversion.
                return mRedline.Invoke(new ConvertFilesToPDFHandler(ConvertFilesToPDF), pFilePath, pActiveDocument) as Document;
            }

            String lParentFolder = Path.GetDirectoryName(pFilePath);
            String lPattern = Path.GetFileName(pFilePath) + "*";
            String[] lFiles = System.IO.Directory.GetFiles(lParentFolder, lPattern);
            List<String> lFileList = new List<String>(lFiles);
            // Pages are ordered by the sorted file names, so the helper's naming decides the page
            // order.
            lFileList.Sort();

            return ImageToPDFProgress.Convert(mRedline, false, PreferenceKeg.ImportScanImageAsJPEG, pActiveDocument, false, lFileList.ToArray());


        }

        private ADrawImage LoadImage(String pFilePath) {

            String lParentFolder = Path.GetDirectoryName(pFilePath);
            String lPattern = Path.GetFileName(pFilePath) + "*";
            String[] lFiles = System.IO.Directory.GetFiles(lParentFolder, lPattern);
            List<String> lFileList = new List<String>(lFiles);
            lFileList.Sort();

            // Only the first sorted file is used. With no matching file, indexing throws, and
            // ScanThread reports the exception.
            return ADrawImage.FromFile(lFileList[0], true, out mIsJpeg, out mDPI);

        }

        private void DeleteScanFiles(String pFilePath) {
            String lParentFolder = Path.GetDirectoryName(pFilePath);
            String lPattern = Path.GetFileName(pFilePath) + "*";
            String[] lFiles = System.IO.Directory.GetFiles(lParentFolder, lPattern);
            List<String> lFileList = new List<String>(lFiles);



            // A file that cannot be deleted is skipped, so cleanup never stops the scan from
            // finishing.
            foreach (String lFile in lFileList) {
                try {
                    if (File.Exists(lFile)) {
                        File.Delete(lFile);
                    }
                } catch {
                    //oh well
                }
            }
        }






        private Document WaitForDocument() {
            while (mScanThread != null) {
                Thread.Sleep(GLOBAL_THREAD_PING);
                // Pumping messages here is required. ConvertFilesToPDF invokes onto the UI thread
                // from the scan thread. If this loop only slept, that Invoke would never run and
                // the wait would never end.
                Application.DoEvents();
            }

            Document lDoc = mDocument;
            // The result is cleared so that a document is handed out only once and is not returned
            // by a later scan that fails.
            mDocument = null;
            return lDoc;
        }

        private ADrawImage WaitForImage() {
            while (mScanThread != null) {
                Thread.Sleep(GLOBAL_THREAD_PING);
                Application.DoEvents();
            }

            ADrawImage lImage = mImage;
            // The result is cleared so that a failed later scan returns null and not the previous
            // image.
            mImage = null;
            return lImage;
        }
        #endregion
        #region Properties

        private Boolean ScanToImage {
            get {
                return mScanToImage;
            }
            set {
                mScanToImage = value;
            }
        }



        #endregion


    }
}
