/*
 * Renders selected pages of a PDF document into raster images and writes them as TIFF, PNG, BMP,
 * GIF or JPEG files. Convert reads the export preferences and hands the work to ProcessConvert,
 * which writes either one multi-frame TIFF or one file per page. ConvertSilent hands ProcessOCR a
 * DPI and an image type for each page and leaves the written paths in OutFiles. Both entry points
 * show a modal progress dialog whose process callback does the work, switch optional content to
 * Export mode for the duration, and listen to the document's load and draw progress events. Each
 * page goes through LoadDrawPageIntoImage, which lowers the DPI when a bitmap cannot be allocated;
 * shared fields carry settings, the current page and the cancel flag between the dialog, the
 * callbacks and the drawing code.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Annotations;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DradeZa;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.PDF.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Properties;
using static DradeZa.APreferences;
using System.Runtime.InteropServices;
using Encoder = System.Drawing.Imaging.Encoder;

namespace Mirilix.Framework.Printing
{
    /// <summary>
    /// One instance holds one export's state. Each Convert or ConvertSilent call reloads these
    /// fields, so a second call on the same instance reuses and overwrites the first call's state.
    /// </summary>
    public class QuickImage
    {
        /// <summary>
        /// Source ID passed to every Page.Draw and DrawAnnotations call here. The progress handlers
        /// ignore events that carry any other ID, so drawing elsewhere in the program does not move
        /// this dialog's bar.
        /// </summary>
        private static readonly Int32 FILE_SOURCE = UniqueID.Get();

        private Document       _pDoc;
        /// <summary>
        /// Zero-based indices into DocCatalog.Pages, in output order. _currentPage indexes this
        /// list, not the document.
        /// </summary>
        private List<Int32>    _pSelectedPages;
        /// <summary>
        /// When true, whole pages are drawn. When false, only annotations are drawn over a cleared
        /// background.
        /// </summary>
        private Boolean        _pRenderPages;
        private Boolean        _drawText;
        private String         _destPath;
        private String         _filename;
        /// <summary>
        /// Output resolution in dots per inch; pixel size is points / 72 * _dpi.
        /// LoadDrawPageIntoImage may lower it, and in Convert the lowered value stays for all later
        /// pages.
        /// </summary>
        private Int32          _dpi;
        private ImageColorspace _colorSpace;
        private String         _pageNumbering;    // A string representing the desired page numbering scheme
        private Boolean        _multipageTiffs;   // Whether to create multi-page Tiffs
        /// <summary>
        /// 1 selects CCITT4, 2 selects CCITT3 and any other value LZW. Only 1-bit TIFF output in
        /// ProcessConvert uses it.
        /// </summary>
        private Int32          _bwCompression;    // Monochrome tiff compression
        private Boolean        _openInViewer;
        private DialogProgress _dlgProgress;
        /// <summary>
        /// Set by the worker callback on failure and read after the dialog closes, to show an error
        /// and, in ConvertSilent, to return false.
        /// </summary>
        private String         _errorString;
        /// <summary>
        /// Share of the bar for each page, 1 / page count, as a fraction rather than a percent: 4
        /// pages give 0.25.
        /// </summary>
        private Single         _onePercent;
        /// <summary>
        /// Position in _pSelectedPages of the page being processed. The progress maths and the file
        /// naming use it.
        /// </summary>
        private Int32          _currentPage;
        private Int32          _pageCount;
        /// <summary>
        /// Set by cancel. The loops check it between steps, and files already written are deleted
        /// once it is set.
        /// </summary>
        private Boolean _abortProcess;
        /// <summary>
        /// Per-page DPI for ProcessOCR, indexed by _currentPage, so it needs an entry for every
        /// selected page.
        /// </summary>
        private List<Int32> _dpiSettings;
        /// <summary>
        /// Per-page image type for ProcessOCR, indexed the same way as _dpiSettings.
        /// </summary>
        private List<ImageTypeEnum> _exportTypeSettings;
        private Mirilix.Windows.IShowMessage _messageManager;

        /// <summary>
        /// True after cancel has run, or after ConvertSilent saw the dialog close with Cancel
        /// before it completed.
        /// </summary>
        public Boolean Canceled { get { return _abortProcess; } }

        public QuickImage(Document pDoc, List<Int32> pSelectedPages, bool pRenderPages)
        {
            // These defaults are replaced by Convert and ConvertSilent, from preferences or
            // arguments, before any page is drawn.
            _pDoc                 = pDoc;
            _pSelectedPages       = pSelectedPages;
            _pRenderPages         = pRenderPages;
            _destPath             = null;
            _filename             = null;
            _dpi                  = 120;
            _colorSpace           = ImageColorspace.DetermineAutomatically;
            _dlgProgress          = null;
            _bwCompression        = 0;
            _openInViewer         = false;
            _onePercent           = 0;
            _currentPage          = 0;
            _abortProcess         = false;
            _pageNumbering        = "";
            _multipageTiffs       = true;
            _drawText             = true;

            // If specific page numbers weren't chosen, just choose all the pages
            if (_pSelectedPages == null)
            {
                // When a list is given, _pageCount is not set here; both process callbacks
                // recompute it from the list. A 3-page document yields indices 0, 1, 2.
                _pageCount = _pDoc.DocCatalog.Pages.Count;
                _pSelectedPages = new List<int>(_pageCount);
                for (int i = 0; i < _pageCount; i++)
                    _pSelectedPages.Add(i);
            }
        }

        /// <summary>
        /// Reports the OCR pass's errors through the given message manager instead of the
        /// program's own.
        /// </summary>
        public QuickImage(Document pDoc, List<Int32> pSelectedPages, bool pRenderPages, Mirilix.Windows.IShowMessage messageManager)
            : this(pDoc, pSelectedPages, pRenderPages)
        {
            _messageManager = messageManager;
        }

        /// <summary>
        /// Exports the selected pages to pFilename using the user's export preferences.
        /// ProcessConvert picks the format from the extension. If an existing file cannot be
        /// deleted, a message is shown and nothing is exported.
        /// </summary>
        public void Convert(String pFilename)
        {
            _abortProcess = false;
            _destPath = APreferences.Keg.TiffDir;

            // Make sure that the file, if already there, is deletable
            _filename = pFilename;
            // Only IOException is caught. Any other failure of File.Delete, such as denied access,
            // propagates to the caller.
            if (File.Exists(_filename))
            {
                try
                {
                    File.Delete(_filename);
                }
                catch (IOException)
                {
                    DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Err);
                    dlg.Statement = String.Format(Resources.ErrFileInUse, Path.GetFileName(_filename));
                    dlg.ShowDialog(Redline.Core.ParentWindow);
                    return;
                }
            }


            // _destPath comes from the chosen file and is written back to the TiffDir preference
            // at the end, so the next export starts in the same folder.
            _destPath = Path.GetDirectoryName(_filename);
            _dpi = (int)APreferences.Keg.ExportImageDPI;
            // A zero or negative preference value falls back to 120 DPI, the constructor default.
            if (_dpi <= 0)
                _dpi = 120;
            _pageNumbering = APreferences.Keg.ExportImagePageNumbering;
            _multipageTiffs = APreferences.Keg.ExportCreateMultiPageTIFFs;
            _colorSpace = APreferences.Keg.ExportImageColorspace;
            _bwCompression = (int)APreferences.Keg.ExportImageMonochromeTiffCompression;
            _openInViewer = APreferences.Keg.ExportImageOpenInViewer;

            _dlgProgress = new DialogProgress();
            _dlgProgress.Abortable = false;
            // ProcessConvert runs as the dialog's process callback, and cancel is wired to its
            // cancel event.
            _dlgProgress.OnProgressProcess += ProcessConvert;
            _dlgProgress.OnProgressCancel += new DialogProgress.ProgressProcess(cancel);
            _dlgProgress.Text = Resources.StrExportAsImageRendering;

            // Afterwards the handlers are removed with new delegate instances. C# matches these by
            // target and method, so they detach the ones added here.
            _pDoc.Documents.OnProgressDraw += new HandlerPageProgress(ProgressPageDraw);
            _pDoc.Documents.OnProgressLoad += new HandlerPageProgress(ProgressPageLoad);
            // Optional content is forced to Export for the export, and the previous
            // mode is restored in finally even if the dialog throws.
            OCProperties ocProps = null; OCOverrideEnum oldState = OCOverrideEnum.None;
            try
            {
                ocProps = _pDoc.DocCatalog.OCProperties;
                if (ocProps != null)
                {
                    oldState = ocProps.Override;
                    ocProps.Override = OCOverrideEnum.Export;
                }
                _errorString = null;
                // ShowDialog blocks until processing ends. _errorString is cleared first so that a
                // failure from an earlier call is not reported again.
                _dlgProgress.ShowDialog(Redline.Core.ParentWindow);
                if (!String.IsNullOrEmpty(_errorString))
                {
                    DialogMessage oDLG = new DialogMessage(DialogMessage.DialogMessageEnum.Err, String.Concat(Resources.StrUnknownError, "\r\n\r\n", _errorString));
                    // When the current thread is not the invoker's thread, the error dialog is
                    // shown through the invoker's Invoke.
                    if (Redline.Core.GetInvoker().InvokeRequired) 
                        Redline.Core.GetInvoker().Invoke(new ShowDialogHandler(oDLG.ShowDialog), Redline.Core.ParentWindow);
                    else 
                        oDLG.ShowDialog(Redline.Core.ParentWindow);
                }
            }
            finally
            {
                if (ocProps != null)
                    ocProps.Override = oldState;
            }
            _pDoc.Documents.OnProgressLoad -= new HandlerPageProgress(ProgressPageLoad);
            _pDoc.Documents.OnProgressDraw -= new HandlerPageProgress(ProgressPageDraw);

            APreferences.Keg.TiffDir = _destPath;
        }

        /// <summary>
        /// Renders each selected page to its own file for OCR, using the DPI and image type given
        /// for that page. Drawn text is left out unless pDrawText is set, and message is shown as
        /// the dialog's second line. Returns true only when neither cancellation nor an error
        /// occurred; on success the paths are in OutFiles.
        /// </summary>
        public Boolean ConvertSilent(String pFilename, List<Int32> dpis, List<ImageTypeEnum> imageTypes, string message, bool pDrawText)
        {
            _dpiSettings = dpis;
            _exportTypeSettings = imageTypes;
            _drawText = pDrawText;
            _abortProcess = false;
            _destPath = APreferences.Keg.TiffDir;

            // Make sure that the file, if already there, is deletable
            _filename = pFilename;
            if (File.Exists(_filename))
            {
                try
                {
                    File.Delete(_filename);
                }
                catch (IOException)
                {
                    DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Err);
                    dlg.Statement = String.Format(Resources.ErrFileInUse, Path.GetFileName(_filename));
                    dlg.ShowDialog(Redline.Core.ParentWindow);
                    return false;
                }
            }

            _destPath = Path.GetDirectoryName(_filename);
            // ProcessOCR replaces this 300 DPI with each page's value from _dpiSettings.
            _dpi = 300;
            _pageNumbering = APreferences.Keg.ExportImagePageNumbering;
            _colorSpace = ImageColorspace.DetermineAutomatically;
            _bwCompression = (int)APreferences.Keg.ExportImageMonochromeTiffCompression;
            // Opening in a viewer is turned off for this pass, and the finally block restores the
            // previous value.
            bool settingOpenInViewer = _openInViewer;
            _openInViewer = false;

            _dlgProgress = new DialogProgress();
            _dlgProgress.Message2 = message;
            _dlgProgress.Abortable = false;
            _dlgProgress.OnProgressProcess += new DialogProgress.ProgressProcess(ProcessOCR);
            _dlgProgress.OnProgressCancel += new DialogProgress.ProgressProcess(cancel);
            _dlgProgress.Text = Resources.StrExportAsImageRendering;

            _pDoc.Documents.OnProgressDraw += new HandlerPageProgress(ProgressPageDraw);
            _pDoc.Documents.OnProgressLoad += new HandlerPageProgress(ProgressPageLoad);
            OCProperties ocProps = null; OCOverrideEnum oldState = OCOverrideEnum.None;
            try
            {
                ocProps = _pDoc.DocCatalog.OCProperties;
                if (ocProps != null)
                {
                    oldState = ocProps.Override;
                    ocProps.Override = OCOverrideEnum.Export;
                }
                _errorString = null;
                DialogResult response = _dlgProgress.ShowDialog(Redline.Core.ParentWindow);
                // A Cancel result counts as an abort only if the dialog had not completed, so
                // closing after completion still returns success.
                if (response == DialogResult.Cancel && !_dlgProgress.Completed)
                    _abortProcess = true;

                if (!String.IsNullOrEmpty(_errorString))
                {
                    DialogMessage oDLG = new DialogMessage(DialogMessage.DialogMessageEnum.Err, String.Concat(Resources.StrUnknownError, "\r\n\r\n", _errorString));
                    if (Redline.Core.GetInvoker().InvokeRequired)
                        Redline.Core.GetInvoker().Invoke(new ShowDialogHandler(oDLG.ShowDialog), Redline.Core.ParentWindow);
                    else
                        oDLG.ShowDialog(Redline.Core.ParentWindow);
                }
            }
            finally
            {
                _openInViewer = settingOpenInViewer;
                if (ocProps != null)
                    ocProps.Override = oldState;
            }
            _pDoc.Documents.OnProgressLoad -= new HandlerPageProgress(ProgressPageLoad);
            _pDoc.Documents.OnProgressDraw -= new HandlerPageProgress(ProgressPageDraw);

            return (_abortProcess || !String.IsNullOrEmpty(_errorString)) ? false : true;
        }

        /// <summary>
        /// Maps a page's load progress onto the first 30% of that page's share of the bar. With 4
        /// pages (_onePercent 0.25) and the second page half loaded, (1 + 0.5 * 0.3) * 0.25 gives
        /// 0.2875.
        /// </summary>
        private void ProgressPageLoad(Page pPage, Single progPage, Int32 index)
        {
            if (index == FILE_SOURCE && _dlgProgress != null && _dlgProgress.IsHandleCreated)
            {
                // When called from another thread, Invoke re-enters this handler on the dialog's
                // thread, where Progress is then set.
                if (_dlgProgress.InvokeRequired)
                {
                    _dlgProgress.Invoke(new HandlerPageProgress(ProgressPageLoad), pPage, progPage, index);
                    return;
                }
                _dlgProgress.Progress = (_currentPage + progPage * 0.3f) * _onePercent;
            }
        }

        /// <summary>
        /// Maps draw progress onto the remaining 70%, after the load share. For the same second
        /// page half drawn, (1 + 0.3 + 0.5 * 0.7) * 0.25 gives 0.4125.
        /// </summary>
        private void ProgressPageDraw(Page pPage, Single pProgPage, Int32 index)
        {
            if (index == FILE_SOURCE && _dlgProgress != null && _dlgProgress.IsHandleCreated)
            {
                if (_dlgProgress.InvokeRequired)
                {
                    _dlgProgress.Invoke(new HandlerPageProgress(ProgressPageDraw), pPage, pProgPage, index);
                    return;
                }
                _dlgProgress.Progress = (_currentPage + 0.3f + pProgPage * 0.7f) * _onePercent;
            }
        }

        /// <summary>
        /// Runs inside the progress dialog and writes the output files. An empty selection returns
        /// at once and writes nothing.
        /// </summary>
        private unsafe void ProcessConvert(DialogProgress pDialogProgress)
        {
            _pageCount = _pSelectedPages.Count;
            if (_pageCount == 0)
                return;

            _onePercent = 1.0f / _pageCount;

            SaveAsType saveType = SaveAsType.TIFF;
            string saveTypeName = "Tiff";
            // The format follows the file extension, ignoring case. An unknown or missing
            // extension keeps the TIFF defaults.
            switch (Path.GetExtension(_filename).ToLower())
            {
                case ".bmp":
                    saveType = SaveAsType.BMP;
                    saveTypeName = "Bitmap";
                    break;
                case ".png":
                    saveType = SaveAsType.PNG;
                    saveTypeName = "PNG";
                    break;
                case ".gif":
                    saveType = SaveAsType.GIF;
                    saveTypeName = "GIF";
                    break;
                case ".tif":
                case ".tiff":
                    saveType = SaveAsType.TIFF;
                    saveTypeName = "Tiff";
                    break;
                case ".jpg":
                case ".jpe":
                case ".jpeg":
                case ".jfif":
                    saveType = SaveAsType.JPEG;
                    saveTypeName = "jpeg";
                    break;
            }

            // The callback may run off the dialog's thread, so dialog updates go through Invoke
            // when that is required.
            if (pDialogProgress.InvokeRequired)
            {
                pDialogProgress.Invoke((MethodInvoker)delegate {
                    pDialogProgress.Progress = 0;
                });

                pDialogProgress.Invoke((MethodInvoker)delegate {
                    pDialogProgress.Message
                    = String.Format(Resources.StrSavingFileAsImage, saveTypeName);
                });
            }
            else
            {
                pDialogProgress.Progress = 0;
                pDialogProgress.Message
                    = String.Format(Resources.StrSavingFileAsImage, saveTypeName);
            }
            /// Reserve the document
            try
            {
                // The document's priority lock is held for the whole export, and the finally block
                // releases it on success and on failure.
                _pDoc.PriorityLockEnter(1f, true);

                ImageCodecInfo encoder = null;
                string encoderType;
                int colorDepth = 32; // Default to CMYK
                int minColorDepth = 1;

                switch (saveType)
                {
                    case SaveAsType.BMP:
                        encoderType = "image/bmp";
                        colorDepth = 24;
                        break;
                    case SaveAsType.GIF:
                        encoderType = "image/gif";
                        colorDepth = 24;
                        break;
                    case SaveAsType.JPEG:
                        encoderType = "image/jpeg";
                        colorDepth = 24;
                        minColorDepth = 8;
                        break;
                    case SaveAsType.PNG:
                        encoderType = "image/png";
                        break;
                    default:
                        encoderType = "image/tiff";
                        break;
                }

                // Picks the first installed GDI+ encoder whose MIME type matches. If none matches,
                // encoder stays null.
                foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
                {
                    if (info.MimeType == encoderType)
                    {
                        encoder = info; break;
                    }
                }
                var encEncPrms = Encoder.SaveFlag;
                int chosenColorDepth = 24;
                // Automatic mode picks 24 bits for rendered pages and the format's own depth
                // otherwise. At 24 bits it switches to TrueColor, so LoadDrawPageIntoImage
                // converts to 24-bit RGB. Annotation-only PNG or TIFF keep 32 bits and Automatic,
                // so their transparent background survives.
                switch (_colorSpace)
                {
                    case ImageColorspace.DetermineAutomatically:
                        chosenColorDepth = (_pRenderPages ? 24 : colorDepth);
                        if (chosenColorDepth == 24)
                            _colorSpace = ImageColorspace.TrueColor;
                        break;
                    case ImageColorspace.TrueColor:
                        chosenColorDepth = (_pRenderPages ? 24 : colorDepth);
                        break;
                    case ImageColorspace.Grayscale8bit:
                    case ImageColorspace.Color8bit:
                        chosenColorDepth = 8;
                        break;
                    case ImageColorspace.Monochrome:
                        // Monochrome uses the format's minimum depth: 1 bit, or 8 bits for JPEG.
                        chosenColorDepth = minColorDepth;
                        break;
                }

                PDFBitmap pBMP = null;
                Bitmap pTiff = null;
                
                // Every written path is collected here for the viewer step and the abort cleanup.
                var fileList = new List<string>();
                if (saveType == SaveAsType.TIFF)
                {
                    // TIFF parameters: colour depth first, compression only for 1-bit output, and
                    // the save flag always in the last slot j, which the multi-frame code below
                    // rewrites.
                    var encPrms = new EncoderParameters(chosenColorDepth == 1 ? 3 : 2);
                    var j = 0;
                    encPrms.Param[j++] = new EncoderParameter(Encoder.ColorDepth, (Int64)chosenColorDepth);
                    if (chosenColorDepth == 1)
                    {
                        switch (_bwCompression)
                        {
                            case 1:
                                encPrms.Param[j++] = new EncoderParameter(Encoder.Compression, (Int64)EncoderValue.CompressionCCITT4);
                                break;
                            case 2:
                                encPrms.Param[j++] = new EncoderParameter(Encoder.Compression, (Int64)EncoderValue.CompressionCCITT3);
                                break;
                            case 0:
                            default:
                                encPrms.Param[j++] = new EncoderParameter(Encoder.Compression, (Int64)EncoderValue.CompressionLZW);
                                break;
                        }
                    }
                    encPrms.Param[j] = new EncoderParameter(encEncPrms, (Int64)EncoderValue.MultiFrame);  // Needs to be on for both canceled or not canceled states

                    // Save all images in 1 tiff
                    if (_multipageTiffs)
                    {
                        // The first selected page creates the file with MultiFrame, each later
                        // page is appended with FrameDimensionPage, and a final Flush closes the
                        // file. GDI+ needs this sequence to build a multi-page TIFF.
                        pBMP = LoadDrawPageIntoImage(_pDoc.DocCatalog.Pages[_pSelectedPages[0]], saveType);
                        using (PDFBitmapGDI firstBitmap = new PDFBitmapGDI(pBMP))
                        {
                            pTiff = firstBitmap.Bitmap;
                            pTiff.SetResolution(_dpi, _dpi);
                            pTiff.Save(_filename, encoder, encPrms);

                            // Keep going until the selected pages are all in there
                            _currentPage = 1;
                            while (_currentPage < _pageCount)
                            {
                                if (_abortProcess)
                                    break;

                                PDFBitmap pNextPage = LoadDrawPageIntoImage(_pDoc.DocCatalog.Pages[_pSelectedPages[_currentPage]], saveType);
                                using (PDFBitmapGDI nextBitmapGdi = new PDFBitmapGDI(pNextPage))
                                {
                                    Bitmap nextBitmap = nextBitmapGdi.Bitmap;
                                    nextBitmap.SetResolution(_dpi, _dpi);
                                    // This second check stops a page interrupted by cancel from
                                    // being appended.
                                    if (_abortProcess) break;
                                    encPrms.Param[j] = new EncoderParameter(encEncPrms, (long)EncoderValue.FrameDimensionPage);
                                    pTiff.SaveAdd(nextBitmap, encPrms);
                                }
                                pNextPage.Dispose(); pNextPage = null;
                                _currentPage++;
                            }
                            // Flush runs after a cancel break as well, so the partial file is
                            // closed and then deleted by the abort cleanup below.
                            encPrms.Param[j] = new EncoderParameter(encEncPrms, (long)EncoderValue.Flush);
                            pTiff.SaveAdd(encPrms);
                            pTiff.Dispose();
                            fileList.Add(_filename);
                        }
                    }
                    else
                    {
                        _currentPage = 0;
                        while (_currentPage < _pageCount)
                        {
                            pBMP = LoadDrawPageIntoImage(_pDoc.DocCatalog.Pages[_pSelectedPages[_currentPage]], saveType);
                            using (PDFBitmapGDI pageBitmap = new PDFBitmapGDI(pBMP))
                            {
                                if (_abortProcess)
                                    break;
                                pTiff = pageBitmap.Bitmap;
                                pTiff.SetResolution(_dpi, _dpi);

                                // GetFileNameFormat builds each page's name from the base name,
                                // the numbering scheme and the page's position in the selection.
                                string tempFileName = PDFUtil.GetFileNameFormat(_filename, _pageNumbering, _pSelectedPages, _currentPage);
                                pTiff.Save(tempFileName, encoder, encPrms);
                                pTiff.Dispose();
                                fileList.Add(tempFileName);
                            }
                            // Forcing a collection after each page frees the large page bitmaps
                            // before the next allocation.
                            GC.Collect();
                            if (_abortProcess) break;

                            _currentPage++;
                        }
                    }
                }
                else
                {
                    // Non-TIFF formats get only a colour depth parameter, so Monochrome JPEG is
                    // written at 8 bits.
                    var jpgColorPrms = new EncoderParameters(1);
                    jpgColorPrms.Param[0] = new EncoderParameter(Encoder.ColorDepth, (Int64)chosenColorDepth);

                    _currentPage = 0;
                    while (_currentPage < _pageCount)
                    {
                        pBMP = LoadDrawPageIntoImage(_pDoc.DocCatalog.Pages[_pSelectedPages[_currentPage]], saveType);
                        using (PDFBitmapGDI bmp = new PDFBitmapGDI(pBMP))
                        {
                            if (_abortProcess)
                                break;
                            pTiff = bmp.Bitmap;
                            pTiff.SetResolution(_dpi, _dpi);
                            string tempFileName = PDFUtil.GetFileNameFormat(_filename, _pageNumbering, _pSelectedPages, _currentPage);
                            pTiff.Save(tempFileName, encoder, jpgColorPrms);
                            pTiff.Dispose();
                            fileList.Add(tempFileName);
                        }
                        GC.Collect();
                        if (_abortProcess) break;

                        _currentPage++;
                    }
                }

                if (pDialogProgress.InvokeRequired)
                {
                    pDialogProgress.Invoke((MethodInvoker)delegate {
                        pDialogProgress.Message = Resources.StrDone;
                    });
                }
                else
                {
                    pDialogProgress.Message = Resources.StrDone;
                }

                bool openedInViewer = false;
                // After a cancel, every file already written is deleted. Otherwise, with
                // open-in-viewer set, only the first existing file is passed to Process.Start.
                foreach (String outFile in fileList)
                {
                    if (File.Exists(outFile))
                    {
                        if (!_abortProcess)
                        {
                            if (_openInViewer)
                            {
                                if (!openedInViewer)
                                {
                                    openedInViewer = true;
                                    ProcessStartInfo psi = new ProcessStartInfo(outFile);
                                    Process.Start(psi);
                                }
                            }
                        }
                        else
                        {
                            File.Delete(outFile);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and its message stored for Convert to show after the
                // dialog closes. The lock is still released.
                PDFUtil.Report.Err(e);
                _errorString = e.Message;
            }
            finally
            {
                /// Release the lock we started
                _pDoc.PriorityLockExit(1.0f);
            }
        }

        /// <summary>
        /// OCR counterpart of ProcessConvert. Each selected page becomes its own JPEG or TIFF, with
        /// the format and DPI taken for that page from _exportTypeSettings and _dpiSettings.
        /// </summary>
        private unsafe void ProcessOCR(DialogProgress pDialogProgress)
        {
            _pageCount = _pSelectedPages.Count;
            if (_pageCount == 0)
                return;

            _onePercent = 1.0f / _pageCount;

            SaveAsType saveType = SaveAsType.TIFF;
            string saveTypeName = "Tiff";
            if (pDialogProgress.InvokeRequired)
            {
                pDialogProgress.Invoke((MethodInvoker)delegate { 
                    pDialogProgress.Progress = 0; 
                });

                pDialogProgress.Invoke((MethodInvoker)delegate { 
                    pDialogProgress.Message 
                    = String.Format(Resources.StrSavingFileAsImage, saveTypeName); 
                });
            }
            else
            {
                pDialogProgress.Progress = 0;
                pDialogProgress.Message
                    = String.Format(Resources.StrSavingFileAsImage, saveTypeName);
            }
            /// Reserve the document
            try
            {
                _pDoc.PriorityLockEnter(1f, true);

                ImageCodecInfo encoder = null;
                var encEncPrms = Encoder.SaveFlag;
                int chosenColorDepth = 24;
                PDFBitmap pBMP = null;
                Bitmap pTiff = null;
                var fileList = new List<string>();
                string encoderType = String.Empty;
                EncoderParameters encPrms;

                _currentPage = 0;
                while (_currentPage < _pageCount)
                {
                    // JPEG entries are saved as JPEG; every other type, BitmapMono included, is
                    // saved as TIFF.
                    switch (_exportTypeSettings[_currentPage])
                    {
                        case ImageTypeEnum.JPEG:
                            saveType = SaveAsType.JPEG;
                            saveTypeName = "jpeg";
                            break;

                        default:
                            saveType = SaveAsType.TIFF;
                            saveTypeName = "Tiff";
                            break;
                    }


                    switch (saveType)
                    {
                        case SaveAsType.JPEG:
                            encoderType = "image/jpeg";
                            break;
                        default:
                            encoderType = "image/tiff";
                            break;
                    }

                    // The encoder lookup repeats for every page because the type can change from
                    // page to page.
                    foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
                    {
                        if (info.MimeType == encoderType)
                        {
                            encoder = info; break;
                        }
                    }

                    encPrms = null;
                    if (saveType == SaveAsType.JPEG)
                    {
                        chosenColorDepth = 24;
                        encPrms = new EncoderParameters(1);
                        encPrms.Param[0] = new EncoderParameter(Encoder.ColorDepth, (Int64)chosenColorDepth);
                    }
                    else
                    {
                        // ImageTypeEnum.BitmapMono is the monochrome case: it gets three
                        // encoder parameters (1 bit depth, CCITT4 compression, multiframe flag),
                        // and every other TIFF page gets two (24 bit depth and multiframe).
                        var jcount = _exportTypeSettings[_currentPage] == ImageTypeEnum.BitmapMono ? 3 : 2;
                        encPrms = new EncoderParameters(jcount);
                        chosenColorDepth = 24;
                        if (jcount == 3)
                        {
                            chosenColorDepth = 1;
                            encPrms.Param[1] = new EncoderParameter(Encoder.Compression, (Int64)EncoderValue.CompressionCCITT4);
                        }
                        encPrms.Param[0] = new EncoderParameter(Encoder.ColorDepth, (Int64)chosenColorDepth);
                        encPrms.Param[jcount - 1] = new EncoderParameter(encEncPrms, (Int64)EncoderValue.MultiFrame);
                    }

                    // The _colorSpace set here decides the pixel conversion in
                    // LoadDrawPageIntoImage: 1-bit for BitmapMono, 24-bit RGB otherwise.
                    if (_exportTypeSettings[_currentPage] == ImageTypeEnum.BitmapMono)
                    {
                        _colorSpace = ImageColorspace.Monochrome;
                    }
                    else
                    {
                        _colorSpace = ImageColorspace.TrueColor; // jpg
                    }
                    // Names use the position in the selection. Base "scan" at position 0 saved as
                    // TIFF gives "scan_page0.tif" before GetFileNameFormat applies the numbering
                    // scheme.
                    var filename = $"{_filename}_page{_currentPage}";
                    filename = filename + ((saveType == SaveAsType.JPEG) ? ".jpg" : ".tif");
                    // Each page starts from its own DPI, so a reduction on one page does not carry
                    // over to the next.
                    _dpi = _dpiSettings[_currentPage];
                    int[] dpiSettings = new[] { 300, 250, 200, 150, 96, 72 };
                    // Second fallback level: when saving fails with GDI+'s generic error, the page
                    // is drawn again at the next DPI in the list. The index advances only in the
                    // catch, so the first failure moves to 250 whatever the starting DPI was.
                    for (int i = 0; i < dpiSettings.Length; )
                    {
                        int prevDpi = _dpi;
                        try
                        {
                            // The draw flag is false and pThrows is true, so an ArgumentException
                            // here becomes the page-size-too-large message.
                            pBMP = LoadDrawPageIntoImage(_pDoc.DocCatalog.Pages[_pSelectedPages[_currentPage]], saveType, false, _drawText, true);
                            // Null means the allocation fallback ran out of resolutions and
                            // _errorString already holds the message. The whole pass then returns
                            // without setting OutFiles.
                            if (pBMP is null)
                                return;
                            using (PDFBitmapGDI bmp = new PDFBitmapGDI(pBMP))
                            {
                                if (_abortProcess)
                                    break;

                                // The resolution is set after drawing because _dpi may have been
                                // lowered inside LoadDrawPageIntoImage; the GDI bitmap carries it
                                // so the saved file reports the reduced DPI.
                                pTiff = bmp.Bitmap;
                                pTiff.SetResolution(_dpi, _dpi);
                                string tempFileName = PDFUtil.GetFileNameFormat(filename, _pageNumbering, _pSelectedPages, _currentPage);
                                pTiff.Save(tempFileName, encoder, encPrms);
                                pTiff.Dispose();
                                fileList.Add(tempFileName);
                            }
                            // A successful save, or a cancel break inside the using block, leaves
                            // the retry loop.
                            break;
                        }
                        catch (ExternalException exc)
                        {
                            // Only this exact GDI+ message triggers a retry; any other external
                            // error is rethrown to the outer handler.
                            if (exc.Message.Equals("A generic error occurred in GDI+."))
                            {
                                i++;
                                if (i == dpiSettings.Length)
                                {
                                    // Once all six resolutions have failed, the error goes through
                                    // the message manager if one was given, otherwise through
                                    // Redline.Core, and the pass stops.
                                    _errorString = "Page size too large to complete OCR operation on a 32 bit system";
                                    (_messageManager ?? Redline.Core).DoErrorMessage(_errorString);
                                    return;
                                }
                                else
                                {
                                    _dpi = dpiSettings[i];
                                    PDFUtil.Report.MsgSilent($"OCR dpi has been reduced from {prevDpi} to {_dpi}");
                                    GC.Collect();
                                }
                            }
                            else { throw exc; }
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }
                    }

                    GC.Collect();
                    if (_abortProcess) break;

                    _currentPage++;
                }

                if (pDialogProgress.InvokeRequired)
                {
                    pDialogProgress.Invoke((MethodInvoker)delegate {
                        pDialogProgress.Message = Resources.StrDone;
                    });
                }
                else
                {
                    pDialogProgress.Message = Resources.StrDone;
                }

                // OutFiles is set only by this method. After a cancel it is null and every written
                // file is removed.
                OutFiles = fileList;
                if(_abortProcess)
                {
                    OutFiles = null;
                    // Files have already been created, need to delete them.
                    foreach(var f in fileList)
                    {
                        if (File.Exists(f))
                            File.Delete(f);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged and its message stored for ConvertSilent, which then
                // shows it and returns false.
                PDFUtil.Report.Err(exc);
                _errorString = exc.Message;
            }
            finally
            {
                /// Release the lock we started
                _pDoc.PriorityLockExit(1.0f);
            }
        }

        public List<string> OutFiles;

        /// <summary>
        /// Runs from the dialog's cancel event. Sets the abort flag, asks every page of the
        /// document to abort drawing so that a long render returns early, and closes the dialog
        /// with Cancel.
        /// </summary>
        private void cancel(DialogProgress pDialogProgress)
        {
            _abortProcess = true;

            Pages pages = _pDoc.DocCatalog.Pages;

            foreach (Page p in pages)
                p.AbortDrawing(true);

            pDialogProgress.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Draws a page into an image for converting into non-PDF formats
        /// </summary>
        private PDFBitmap LoadDrawPageIntoImage(Page pPage, SaveAsType pSaveAsType)
        {
            // Used by ProcessConvert: passes true for the draw flag and the current _drawText, so
            // an ArgumentException maps to the DPI error message.
            return LoadDrawPageIntoImage(pPage, pSaveAsType, true, _drawText, false);
        }

        /// <summary>
        /// Lets the error dialog be shown through the invoker's Invoke, with the owner window as
        /// the argument.
        /// </summary>
        private delegate DialogResult ShowDialogHandler(IWin32Window pOwner);

        /// <summary>
        /// When a handler is attached, it builds the graphics for each page from the render surface
        /// and the DPI, and then owns the scaling. With several handlers, only the last one's
        /// result is used.
        /// </summary>
        public event CreateGraphics OnCreateGraphics;

        /// <summary>
        /// Draws a page into an image for converting into non-PDF formats
        /// </summary>
        private unsafe PDFBitmap LoadDrawPageIntoImage(Page pPage, SaveAsType pSaveAsType, bool pDraws, bool pDrawText, bool pThrows = false)
        {
            // Allocates a 32-bit ARGB bitmap sized from the page's point dimensions, draws into
            // it, and then converts its pixel format to match _colorSpace. A 612 by 792 point page
            // at 120 DPI gives 1020 by 1320 pixels.
            PDFBitmap bmp = null;
            try
            {
                ReportProgress();
                int[] dpiSettings = new[] { 300, 250, 200, 150, 96, 72};
                // First fallback level: when allocation throws OutOfMemoryException, the DPI steps
                // down the list. After the last entry, _errorString is set and null is returned.
                // The lowered _dpi stays in the field.
                for (int i = 0; i < dpiSettings.Length; )
                {
                    int prevDpi = _dpi;
                    try
                    {
                        bmp = new PDFBitmap((int)(pPage.Width / 72f * _dpi), (int)(pPage.Height / 72f * _dpi), PDFPixelFormat.Format32bppArgb);
                        break;
                    }
                    catch (OutOfMemoryException)
                    {
                        i++;
                        if (i == dpiSettings.Length)
                        {
                            _errorString = "Page size too large to complete OCR operation on a 32 bit system";
                            return null;
                        }
                        else
                        {
                            _dpi = dpiSettings[i];
                            PDFUtil.Report.MsgSilent($"OCR dpi has been reduced from {prevDpi} to {_dpi}");
                            GC.Collect();
                        }
                    }
                }
                
                // fixed pins the pixel buffer, so the pointer given to the render surface stays
                // valid while drawing.
                fixed (byte* abmp = bmp.GetBytes())
                {
                    IRenderSurface bmp2 = bmp.GetRenderSurface(PDFGraphicsFactoryGDI.Instance, new IntPtr(abmp));

                    APDFGraphics g = null;
                    if (OnCreateGraphics != null)
                    {
                        g = OnCreateGraphics(bmp2, _dpi);
                    }
                    else
                    { 
                        g = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(bmp2, APDFGraphicsType.Normal);
                        g.IsPresentation = true;
                        // Scaling by _dpi / 72 maps PDF points to pixels.
                        g.ScaleTransform(_dpi / 72f, _dpi / 72f);
                    }

                    // The bar is set to the start of this page's share before drawing.
                    _dlgProgress.Progress = _currentPage * (float)_onePercent;

                    // Set only while drawing; the finally block clears it even if drawing throws.
                    Annotation.FORCE_NODIMMING = true;

                    if (_pRenderPages)
                    {
                        DrawParams op = DrawParams.Page(false, false, false);
                        op.DrawText = pDrawText;
                        pPage.Draw(g, BBRectangleF.Empty, FILE_SOURCE, 0, 1.0f, 1.0f, true, pDraws, false, false, op, false);
                    }
                    else
                    {
                        // Without page content, PNG and TIFF get a transparent background, while
                        // JPEG, BMP and GIF get white.
                        switch (pSaveAsType)
                        {
                            case SaveAsType.PNG:
                            case SaveAsType.TIFF:
                                g.Clear(BBColor.Transparent);
                                break;
                            default:
                                g.Clear(BBColor.White);
                                break;
                        }
                        pPage.DrawAnnotations(g, BBRectangleF.Empty, FILE_SOURCE, 0, 1.0f, 1.0f);
                    }
                    // The graphics and the surface are disposed before leaving the fixed block,
                    // while the buffer is still pinned.
                    g.Dispose();
                    bmp2.Dispose();
                }

                // Color8bit and Grayscale8bit both take the grayscale conversion. Automatic has no
                // case, so its 32-bit ARGB pixels stay unchanged.
                switch (_colorSpace)
                {
                    case ImageColorspace.TrueColor:
                        bmp.ConvertPixelFormat(PDFPixelFormat.Format24bppRgb);
                        break;
                    case ImageColorspace.Color8bit:
                        bmp.ConvertToGrayscale();
                        break;
                    case ImageColorspace.Grayscale8bit:
                        bmp.ConvertToGrayscale();
                        break;
                    case ImageColorspace.Monochrome:
                        bmp.ConvertToMonochrome();
                        break;
                }

                // The bar then reaches the end of this page's share.
                _dlgProgress.Progress = (_currentPage + 1) * (float)_onePercent;
            }
            catch (ArgumentException)
            {                
                // An ArgumentException is reported as a page-size-too-large error for the OCR pass
                // and as a DPI error otherwise. Other exceptions pass through unchanged.
                if(pThrows)
                    throw new Exception(Resources.StrErrorCreateImagePageSizeTooLarge);
                else
                    throw new Exception(Resources.StrExportAsImageDPIError);
            }
            finally
            {
                Annotation.FORCE_NODIMMING = false;
                // Unloading the page in finally frees its content whether drawing succeeded or
                // not.
                pPage.UnloadPage(false);
            }

            return bmp;
        }

        /// <summary>
        /// Shows a 1-based "page n of m" line. With _currentPage 2 and 5 pages, it joins
        /// StrSavingPage, 3, StrOf and 5 with spaces.
        /// </summary>
        private void ReportProgress()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Resources.StrSavingPage);
            sb.Append(' ');
            sb.Append(_currentPage + 1);
            sb.Append(' ');
            sb.Append(Resources.StrOf);
            sb.Append(' ');
            sb.Append(_pageCount);
            _dlgProgress.Message = sb.ToString();
        }
    }
}
