/*
 * Renders the selected pages of a document to raster images and writes them through the GDI+
 * encoders. Convert picks one format from the target's extension (TIFF, BMP, PNG, GIF or JPEG),
 * while ConvertSilent picks JPEG or TIFF and a DPI for each page. Both entry points delete any
 * existing target, load their settings into fields, and switch the document's optional-content
 * override for the run. They then run a progress dialog whose process handler walks
 * m_oSelectedPages and calls DrawPageToImage for each page. The page index, DPI, progress share,
 * cancellation token and error message live in fields that the worker writes and the entry points
 * and event handlers read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.APreferences;
using DradeZa.Dependencies;
using DradeZa.NonSerializable;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Util;
using DradeZa.PDFTypes;
using Mirilix.Windows.Dialogs;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Localization;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Mirilix.Core.Application.Rendering.RenderServices;
using Encoder = System.Drawing.Imaging.Encoder;
using System.Linq;

namespace Mirilix.Windows.Printing
{
    public class QuickImage
    {
        /// <summary>
        /// Matches DialogMessage.ShowDialog, so the error dialog can be marshalled through the
        /// invoker's Invoke when it must run on another thread.
        /// </summary>
        private delegate System.Windows.Forms.DialogResult ShowDialogHandler(System.Windows.Forms.IWin32Window pOwner);

        private const string TIFF_MIME_TYPE = "image/tiff";

        /// <summary>
        /// Set once, when the class is first used, and stamped as ProgressID on every render
        /// request made here; the document progress handlers compare against it and ignore events
        /// from other requests.
        /// </summary>
        private static readonly int QUICK_TIFF_ID = UniqueID.Get();

        /// <summary>
        /// When subscribed, the handler builds the graphics for each page surface from the surface
        /// and the render DPI; when nothing is subscribed, DrawPageToImage builds default graphics
        /// scaled by DPI / 72.
        /// </summary>
        public event CreateGraphics OnCreateGraphics;

        private Document m_oDocument;
        /// <summary>
        /// Zero-based indexes into DocCatalog.Pages, in output order; a position in this list is
        /// also the index used for m_dpis, m_imageTypes and the page-numbered file name.
        /// </summary>
        private List<int> m_oSelectedPages;
        /// <summary>
        /// When false, pages are drawn with page drawing turned off over a cleared background, and
        /// the colour-depth choice in Convert uses the format's own bit depth instead of 24.
        /// </summary>
        private bool m_bRenderPages;
        private bool m_bDrawText;

        private string m_sSaveAsImageDirectory;
        private string m_sSaveAsImageFileName;

        /// <summary>
        /// Shared render resolution. DrawPageToImage and the silent worker lower it when allocation
        /// or saving fails, and the lowered value stays in place for later pages and for the
        /// SetResolution calls.
        /// </summary>
        private int m_iRenderDPI;
        /// <summary>
        /// Read by DrawPageToImage after drawing to choose the final pixel conversion; both workers
        /// may rewrite it before drawing.
        /// </summary>
        private ImageColorspace m_eExportImageColorSpace;
        private string m_sExportPageNumberFormat;
        private bool m_bCreateMultiPageTiffs;
        /// <summary>
        /// Used only for 1-bit TIFF output: 0, 1 and 2 select LZW, CCITT Group 4 and CCITT Group 3
        /// compression.
        /// </summary>
        private int m_iMonochromeTiffCompression;
        private bool m_bOpenInViewer;
        private DialogProgressViewModel m_oDialogProgress;
        /// <summary>
        /// The worker records a failure here instead of throwing; it is reset to null before each
        /// run and checked once the dialog returns.
        /// </summary>
        private string m_sErrorMessage;

        /// <summary>
        /// Share of the 0..1 progress range that one page takes, 1 / page count; with 4 pages it is
        /// 0.25.
        /// </summary>
        private float m_fPercentPerPage;
        /// <summary>
        /// Position in m_oSelectedPages of the page now being drawn, shared with the progress
        /// handlers and SetProgressMessage.
        /// </summary>
        private int m_iCurrentPage;
        private int m_iPageCount;

        /// <summary>
        /// Replaced at the start of each conversion, so a cancel from an earlier run does not stop
        /// the next one; its token is merged into every render request.
        /// </summary>
        private System.Threading.CancellationTokenSource m_oCancellationTokenSource;
        private readonly IShowMessage _messageManager;
        /// <summary>
        /// Per-page DPI and output type for ConvertSilent, read at the same index as
        /// m_oSelectedPages, so each list needs at least as many entries as there are selected
        /// pages.
        /// </summary>
        private List<int> m_dpis;
        private List<ImageTypeEnum> m_imageTypes;
        /// <summary>
        /// Files written by the last ConvertSilent run; set to null when that run is canceled.
        /// </summary>
        public List<string> OutFiles;

        public bool OpenInViewer
        {
            get { return m_bOpenInViewer; }
            set { m_bOpenInViewer = value; }
        }

        /// <summary>
        /// Reads whichever token source is current, so it reports only on the conversion started
        /// most recently.
        /// </summary>
        public bool Canceled
        {
            get { return m_oCancellationTokenSource.IsCancellationRequested; }
        }

        /// <summary>
        /// A null pSelectedPages selects every page in document order; for a 3-page document the
        /// list becomes 0, 1, 2.
        /// </summary>
        public QuickImage( Document pDoc, List<int> pSelectedPages, bool pRenderPages, IShowMessage messageManager)
        {
            m_oDocument = pDoc;

            m_oSelectedPages = pSelectedPages;
            m_bRenderPages = pRenderPages;

            m_sSaveAsImageDirectory = null;
            m_sSaveAsImageFileName = null;

            m_iRenderDPI = 120;
            m_eExportImageColorSpace = ImageColorspace.ImageRGB;
            m_oDialogProgress = null;
            m_iMonochromeTiffCompression = 0;
            m_bOpenInViewer = false;
            m_fPercentPerPage = 0;
            m_iCurrentPage = 0;
            m_oCancellationTokenSource = new System.Threading.CancellationTokenSource();
            m_sExportPageNumberFormat = "";
            m_bCreateMultiPageTiffs = true;
            m_bDrawText = true;
            _messageManager = messageManager;

            if (m_oSelectedPages == null)
            {
                m_iPageCount = m_oDocument.DocCatalog.Pages.Count;
                m_oSelectedPages = new List<int>(m_iPageCount);
                for (int i = 0; i < m_iPageCount; i++)
                    m_oSelectedPages.Add(i);
            }

        }

        public void Convert(string pFilename, bool ignoreOpenInViewer = false, bool modalProgress = true, int DPI = -1)
        {
          
            // A fresh token source is needed because a token that has been canceled cannot be
            // reset.
            m_oCancellationTokenSource = new System.Threading.CancellationTokenSource();

            m_sSaveAsImageDirectory = APreferences.Keg.TiffDir;
            m_sSaveAsImageFileName = pFilename;
            // An existing target is deleted first. If it is locked, the user gets a file-in-use
            // message and nothing is exported.
            if (System.IO.File.Exists(m_sSaveAsImageFileName))
            {
                try
                {
                    System.IO.File.Delete(m_sSaveAsImageFileName);
                }
                catch (IOException)
                {
                    DialogMessage dMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err)
                    {
                        Statement = string.Format(CoreLoc.Translated.ErrFileInUse,
                                                  System.IO.Path.GetFileName(m_sSaveAsImageFileName))
                    };
                    dMessage.ShowDialog(Redline.Core.ParentWindow);
                    return;
                }
            }
            m_sSaveAsImageDirectory = System.IO.Path.GetDirectoryName(m_sSaveAsImageFileName);
            // Priority for the DPI: a positive DPI argument, then the preference, then 120 when
            // the preference is zero or negative. For example, preference 0 with DPI -1 gives 120,
            // and DPI 200 gives 200 whatever the preference.
            m_iRenderDPI = (int)APreferences.Keg.ExportImageDPI;
            if (m_iRenderDPI <= 0)
                m_iRenderDPI = 120;

            if (DPI > 0)
                m_iRenderDPI = DPI;
            m_sExportPageNumberFormat = APreferences.Keg.ExportImagePageNumbering;
            m_bCreateMultiPageTiffs = APreferences.Keg.ExportCreateMultiPageTIFFs;
            m_eExportImageColorSpace = APreferences.Keg.ExportImageColorspace;
            m_iMonochromeTiffCompression = (int)APreferences.Keg.ExportImageMonochromeTiffCompression;
            // With ignoreOpenInViewer the caller's OpenInViewer value is kept instead of the
            // preference.
            if (!ignoreOpenInViewer)
                m_bOpenInViewer = APreferences.Keg.ExportImageOpenInViewer;

            m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrExportAsImageRendering, true, 0, 100);
            // The process handler performs the whole export and the cancel handler only cancels
            // the token; the document's load and draw events supply progress within a page.
            m_oDialogProgress.OnProgressProcess += dialogProgress_OnProgressProcess;
            m_oDialogProgress.OnProgressCancel += dialogProgress_OnProgressCancel;
            m_oDocument.Documents.OnProgressDraw += Documents_OnProgressDraw;
            m_oDocument.Documents.OnProgressLoad += Documents_OnProgressLoad;

            OCProperties oOCP = null;
            OCOverrideEnum oOCPOverrideOld = OCOverrideEnum.OFF;
            try
            {
                // The previous override is restored in finally, so the document gets it back even
                // when the export throws.
                oOCP = m_oDocument.DocCatalog.OCProperties;
                if (oOCP != null)
                {
                    oOCPOverrideOld = oOCP.Override;
                    oOCP.Override = OCOverrideEnum.MirilixDefault;
                }

                m_sErrorMessage = null;
                // Modal mode lets the progress dialog run the handler. Otherwise the handler runs
                // on a thread-pool task while this thread pumps Windows messages every 16 ms until
                // the task completes.
                if(modalProgress)
                    m_oDialogProgress.RunProgressTask(false);
                else
                {
                    var worker = System.Threading.Tasks.Task.Run(() => dialogProgress_OnProgressProcess(m_oDialogProgress) );
                    while (!worker.IsCompleted)
                    {
                        System.Threading.Thread.Sleep(16);
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                    // The worker only records an error; it is shown here, through the invoker when
                    // the current thread requires marshalling.
                    if (!string.IsNullOrEmpty(m_sErrorMessage))
                    {
                    DialogMessage tiffErrorDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err,
                        CoreLoc.Translated.StrUnknownError + "\r\n\r\n" + m_sErrorMessage);
                    if (Redline.Core.GetInvoker().InvokeRequired)
                        Redline.Core.GetInvoker().Invoke(new ShowDialogHandler(tiffErrorDialog.ShowDialog), Redline.Core.ParentWindow);
                    else
                        tiffErrorDialog.ShowDialog(Redline.Core.ParentWindow);
                    }
            }
            finally
            {
                if (oOCP != null)
                    oOCP.Override = oOCPOverrideOld;
            }

            // Detached so that later progress events of the document no longer move this dialog.
            m_oDocument.Documents.OnProgressLoad -= Documents_OnProgressLoad;
            m_oDocument.Documents.OnProgressDraw -= Documents_OnProgressDraw;

            // The folder of the file just written is saved back to the TiffDir preference.
            APreferences.Keg.TiffDir = m_sSaveAsImageDirectory;
        }

        /// <summary>
        /// Writes each selected page to its own JPEG or TIFF file using m_dpis and m_imageTypes. It
        /// returns false when the existing target cannot be deleted, when the run is canceled or
        /// when an error is recorded, and true otherwise.
        /// </summary>
        public bool ConvertSilent(string pFilename, List<int> dpis, List<ImageTypeEnum> imageTypes, String message, bool pDrawText)
        {
            m_dpis = dpis;
            m_imageTypes = imageTypes;
            m_bDrawText = pDrawText;
            m_oCancellationTokenSource = new System.Threading.CancellationTokenSource();
            m_sSaveAsImageDirectory = APreferences.Keg.TiffDir;
            m_sSaveAsImageFileName = pFilename;
            if (System.IO.File.Exists(m_sSaveAsImageFileName))
            {
                try
                {
                    System.IO.File.Delete(m_sSaveAsImageFileName);
                }
                catch (IOException)
                {
                    DialogMessage dMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err)
                    {
                        Statement = string.Format(CoreLoc.Translated.ErrFileInUse,
                                                  System.IO.Path.GetFileName(m_sSaveAsImageFileName))
                    };
                    dMessage.ShowDialog(Redline.Core.ParentWindow);
                    return false;
                }
            }

            m_sSaveAsImageDirectory = System.IO.Path.GetDirectoryName(m_sSaveAsImageFileName);
            // Only a starting value: the silent worker replaces it with m_dpis for each page.
            m_iRenderDPI = 300;
            
            m_sExportPageNumberFormat = APreferences.Keg.ExportImagePageNumbering;
            m_eExportImageColorSpace = ImageColorspace.ImageRGB;
            m_iMonochromeTiffCompression = (int)APreferences.Keg.ExportImageMonochromeTiffCompression;

            // Opening in a viewer is turned off for this run, and the caller's value is restored
            // in finally.
            bool originalOpenInViewer = m_bOpenInViewer;
            m_bOpenInViewer = false;


            m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrExportAsImageRendering, true, 0, 100);
            m_oDialogProgress.SecondaryMessage = message;
            m_oDialogProgress.OnProgressProcess += dialogProgress_OnProgressProcessSilent;
            m_oDialogProgress.OnProgressCancel += dialogProgress_OnProgressCancel;
            m_oDocument.Documents.OnProgressDraw += Documents_OnProgressDraw;
            m_oDocument.Documents.OnProgressLoad += Documents_OnProgressLoad;

            OCProperties oOCP = null;
            OCOverrideEnum oOCPOverrideOld = OCOverrideEnum.OFF;
            try
            {
                oOCP = m_oDocument.DocCatalog.OCProperties;
                if (oOCP != null)
                {
                    oOCPOverrideOld = oOCP.Override;
                    oOCP.Override = OCOverrideEnum.MirilixDefault;
                }
                m_sErrorMessage = null;
            
                // A Cancel result from the dialog also cancels the token, so the Canceled check
                // before returning reports it.
                if (m_oDialogProgress.RunProgressTask(false) == BBDialogResult.Cancel)
                {
                    m_oCancellationTokenSource.Cancel();
                }

                if (!string.IsNullOrEmpty(m_sErrorMessage))
                {
                    DialogMessage tiffErrorDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err,
                        CoreLoc.Translated.StrUnknownError + "\r\n\r\n" + m_sErrorMessage);

                    if (Redline.Core.GetInvoker().InvokeRequired)
                        Redline.Core.GetInvoker().Invoke(new ShowDialogHandler(tiffErrorDialog.ShowDialog), Redline.Core.ParentWindow);
                    else
                    tiffErrorDialog.ShowDialog(Redline.Core.ParentWindow);
                }
            }
            finally
            {
                m_bOpenInViewer = originalOpenInViewer;
                if (oOCP != null)
                    oOCP.Override = oOCPOverrideOld;
            }
            m_oDocument.Documents.OnProgressLoad -= Documents_OnProgressLoad;
            m_oDocument.Documents.OnProgressDraw -= Documents_OnProgressDraw;

            if (Canceled || !string.IsNullOrEmpty(m_sErrorMessage))
                return false;
            return true;
        }

        /// <summary>
        /// Loading takes the first 30% of a page's share. With 4 pages (0.25 each), page position 1
        /// and load progress 0.5, the result is (1 + 0.15) * 0.25 = 0.2875.
        /// </summary>
        private void Documents_OnProgressLoad(Page pPage, float pProgress, int pProgressID)
        {
            if (pProgressID == QUICK_TIFF_ID && m_oDialogProgress != null)
                m_oDialogProgress.Progress = (m_iCurrentPage + (pProgress * 0.3f)) * m_fPercentPerPage;
        }

        /// <summary>
        /// Drawing takes the remaining 70%. With 4 pages, position 1 and draw progress 0.5, the
        /// result is (1 + 0.3 + 0.35) * 0.25 = 0.4125.
        /// </summary>
        private void Documents_OnProgressDraw(Page pPage, float pProgress, int pProgressID)
        {
            if(pProgressID == QUICK_TIFF_ID && m_oDialogProgress != null)
                m_oDialogProgress.Progress = (m_iCurrentPage + 0.3f + (pProgress * 0.7f)) * m_fPercentPerPage;
        }

        /// <summary>
        /// Worker for Convert: chooses the format from the extension and the colour depth and
        /// encoder parameters from the colour space, writes the pages, then opens or deletes the
        /// outputs. Exceptions are reported and kept in m_sErrorMessage.
        /// </summary>
        private void dialogProgress_OnProgressProcess(DialogProgressViewModel pDialogProgress)
        {
            m_iPageCount = m_oSelectedPages.Count;
            // An empty selection writes nothing and records no error.
            if (m_iPageCount == 0)
                return;

            m_fPercentPerPage = 1f / m_iPageCount;


            SaveAsType eSaveAsType = SaveAsType.TIFF;
            string sParamTypeRes = ("Tiff");
            // ToLower lets ".PNG" match too; an extension not listed keeps the TIFF defaults set
            // above.
            string sSaveType = System.IO.Path.GetExtension(m_sSaveAsImageFileName).ToLower();
            switch (sSaveType)
            {
                case ".bmp":
                    eSaveAsType = SaveAsType.BMP;
                    sParamTypeRes = "Bitmap";
                    break;
                case ".png":
                    eSaveAsType = SaveAsType.PNG;
                    sParamTypeRes = "PNG";
                    break;
                case ".gif":
                    eSaveAsType = SaveAsType.GIF;
                    sParamTypeRes = "GIF";
                    break;
                case ".tif":
                case ".tiff":
                    eSaveAsType = SaveAsType.TIFF;
                    sParamTypeRes = "Tiff";
                    break;
                case ".jpg":
                case ".jpe":
                case ".jpeg":
                case ".jfif":
                    eSaveAsType = SaveAsType.JPEG;
                    sParamTypeRes = "jpeg";
                    break;
            }

            pDialogProgress.Progress = 0.0;
            pDialogProgress.Message = string.Format(CoreLoc.Translated.StrSavingFileAsImage, sParamTypeRes);

            try
            {
                int iColorDepth;

                ImageCodecInfo oCodecEncoder = null;

                string sImageMimeType;

                // iBitDepth matters only when pages are not rendered. iDefaultColors becomes the
                // depth for black-and-white, which gives 8 bits for JPEG and 1 bit for the other
                // formats.
                int iBitDepth = 32;
                int iDefaultColors = 1;
                switch (eSaveAsType)
                {
                    case SaveAsType.BMP:
                        sImageMimeType = "image/bmp";
                        iBitDepth = 24;
                        break;
                    case SaveAsType.GIF:
                        sImageMimeType = "image/gif";
                        iBitDepth = 24;
                        break;
                    case SaveAsType.JPEG:
                        sImageMimeType = "image/jpeg";
                        iBitDepth = 24;
                        iDefaultColors = 8;
                        break;
                    case SaveAsType.PNG:
                        sImageMimeType = "image/png";
                        break;
                    default:
                    case SaveAsType.TIFF:
                        sImageMimeType = TIFF_MIME_TYPE;
                        break;
                }

                // Takes the first installed GDI+ encoder with the matching MIME type; it stays
                // null if there is none.
                foreach (ImageCodecInfo oCodec in ImageCodecInfo.GetImageEncoders())
                {
                    if (oCodec.MimeType == sImageMimeType)
                    {
                        oCodecEncoder = oCodec;
                        break;
                    }
                }

                // The SaveFlag parameter carries MultiFrame, FrameDimensionPage and Flush in the
                // TIFF paths.
                Encoder oEncoder = (Encoder.SaveFlag);
                switch (m_eExportImageColorSpace)
                {
                    //4 is monochrome
                    default:
                    case ImageColorspace.ImageRGB:
                        // Rendered pages use 24 bits in both RGB spaces. ImageRGB at 24 bits
                        // becomes NativeRGB so that DrawPageToImage converts to 24bpp. An
                        // unrendered PNG keeps 32 bits and ImageRGB, which has no conversion case,
                        // so its transparent background survives.
                        iColorDepth = m_bRenderPages ? 24 : iBitDepth;
                        if (iColorDepth == 24) //override sloppy var
                            m_eExportImageColorSpace = ImageColorspace.NativeRGB;
                        break;
                    case ImageColorspace.NativeRGB:
                        iColorDepth = m_bRenderPages ? 24 : iBitDepth;
                        break;
                    // Both gray spaces are written at 8 bits per pixel.
                    case ImageColorspace.ImageGray:
                    case ImageColorspace.NativeGray:
                        iColorDepth = 8;
                        break;
                    case ImageColorspace.ImageBlackWhite:
                        iColorDepth = iDefaultColors;
                        break;
                }

                List<string> outFiles = new List<string>();

                if (eSaveAsType == SaveAsType.TIFF)  // TIFF multi-page
                {
                    // Slot 0 holds the colour depth, slot 1 holds the compression only at 1-bit
                    // depth, and the last slot (iNextParam) holds the save flag.
                    EncoderParameters oEncoderParams = new EncoderParameters(iColorDepth == 1 ? 3 : 2);

                    int iNextParam = 0;
                    oEncoderParams.Param[iNextParam++] = new EncoderParameter(Encoder.ColorDepth, iColorDepth);

                    if (iColorDepth == 1)
                    {
                        switch (m_iMonochromeTiffCompression)
                        {
                            case 0:
                                oEncoderParams.Param[iNextParam++] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionLZW);
                                break;
                            case 1:
                                oEncoderParams.Param[iNextParam++] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);
                                break;
                            case 2:
                                oEncoderParams.Param[iNextParam++] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT3);
                                break;
                        }
                    }
                    oEncoderParams.Param[iNextParam] = new EncoderParameter(oEncoder, (long)EncoderValue.MultiFrame);

                    // Uses the GDI+ multi-frame sequence: Save with MultiFrame creates the file
                    // with the first page, SaveAdd with FrameDimensionPage appends each later
                    // page, and SaveAdd with Flush closes the file. Page 0 is safe to read because
                    // an empty selection has already returned.
                    if (m_bCreateMultiPageTiffs)
                    {
                        //Save to a multi page tiff
                        PDFBitmap oFirstPage = DrawPageToImage
                            (m_oDocument.DocCatalog.Pages[m_oSelectedPages[0]], eSaveAsType);
                        Bitmap outputBitmap = new PDFBitmapGDI(oFirstPage).Bitmap;
                        outputBitmap.SetResolution(m_iRenderDPI, m_iRenderDPI);
                        outputBitmap.Save(m_sSaveAsImageFileName, oCodecEncoder, oEncoderParams);

                        m_iCurrentPage = 1;
                        while (m_iCurrentPage < m_iPageCount)
                        {
                            // A cancel breaks out, but the Flush below still runs; the partly
                            // written file is then deleted in the output pass.
                            if (Canceled)
                                break;

                            PDFBitmap oCurrPage = DrawPageToImage
                                (m_oDocument.DocCatalog.Pages[m_oSelectedPages[m_iCurrentPage]], eSaveAsType);
                            Bitmap tempBitmap = new PDFBitmapGDI(oCurrPage).Bitmap;
                            tempBitmap.SetResolution(m_iRenderDPI, m_iRenderDPI);

                            if (Canceled)
                                break;

                            oEncoderParams.Param[iNextParam] = new EncoderParameter(oEncoder, (long)EncoderValue.FrameDimensionPage);

                            outputBitmap.SaveAdd(tempBitmap, oEncoderParams);
                            tempBitmap.Dispose();

                            oCurrPage.Dispose();
                            oCurrPage = null;

                            m_iCurrentPage++;
                        }

                        oEncoderParams.Param[iNextParam] = new EncoderParameter(oEncoder, (long)EncoderValue.Flush);

                        outputBitmap.SaveAdd(oEncoderParams); //Calling Flush   
                        outputBitmap.Dispose();

                        outFiles.Add(m_sSaveAsImageFileName);
                    }
                    else
                    {
                        // Each page goes to its own file named by GetFileNameFormat from the page
                        // position. The MultiFrame flag stays in the parameters, but each file
                        // receives only one Save.
                        m_iCurrentPage = 0;
                        while (m_iCurrentPage < m_iPageCount)
                        {
                            //Save to one tiff page at a time
                            PDFBitmap oCurrPage = DrawPageToImage
                                (m_oDocument.DocCatalog.Pages[m_oSelectedPages[m_iCurrentPage]], eSaveAsType);
                            PDFBitmapGDI gdi = new PDFBitmapGDI(oCurrPage);

                            // A cancel that arrives while a page is drawing skips writing that
                            // page.
                            if (Canceled)
                                break;

                            Bitmap outputBitmap = gdi.Bitmap;
                            outputBitmap.SetResolution(m_iRenderDPI, m_iRenderDPI);

                            string strPageFormat = PDFUtil.GetFileNameFormat(m_sSaveAsImageFileName, m_sExportPageNumberFormat,
                                m_oSelectedPages, m_iCurrentPage);
                            outputBitmap.Save(strPageFormat, oCodecEncoder, oEncoderParams);
                            outputBitmap.Dispose();
                            outFiles.Add(strPageFormat);

                            //Run the GC Here because of an issue with memory consumption: see Zendesk ticket #5139
                            GC.Collect(); 

                            if (Canceled)
                                break;

                            m_iCurrentPage++;
                        }
                    }
                }
                else // Normal image format
                {
                    // Formats other than TIFF get only the colour-depth parameter.
                    EncoderParameters oEncoderParams = new EncoderParameters(1);
                    oEncoderParams.Param[0] = new EncoderParameter(Encoder.ColorDepth, iColorDepth);

                    m_iCurrentPage = 0;

                    while (m_iCurrentPage < m_iPageCount)
                    { 
                        PDFBitmap oCurrPage = DrawPageToImage
                            (m_oDocument.DocCatalog.Pages[m_oSelectedPages[m_iCurrentPage]], eSaveAsType);

                        if (Canceled)
                            break;

                        Bitmap outputBitmap = new PDFBitmapGDI(oCurrPage).Bitmap;
                        outputBitmap.SetResolution(m_iRenderDPI, m_iRenderDPI);

                        string strPageFormat = PDFUtil.GetFileNameFormat(m_sSaveAsImageFileName, m_sExportPageNumberFormat,
                            m_oSelectedPages, m_iCurrentPage);
                        outputBitmap.Save(strPageFormat, oCodecEncoder, oEncoderParams);
                        outputBitmap.Dispose();
                        outFiles.Add(strPageFormat);

                        GC.Collect(); // See comment above
                    
                        if (Canceled)
                            break;

                        m_iCurrentPage++;
                    }
                }

                pDialogProgress.Message = CoreLoc.Translated.StrClose;

                // Only the first existing output is opened when viewing is on; after a cancel,
                // every existing output is deleted instead.
                bool bOpenFile = false;
                foreach (string outFile in outFiles)
                {
                    if (File.Exists(outFile))
                    {
                        if (!Canceled)
                        {
                            if (m_bOpenInViewer && !bOpenFile)
                            {
                                bOpenFile = true;
                                Process.Start(new ProcessStartInfo(outFile));
                            }
                        }
                        else
                        {
                            File.Delete(outFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This also catches the localized exceptions that DrawPageToImage raises for an
                // ArgumentException.
                PDFUtil.Report.Err(ex);
                m_sErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Worker for ConvertSilent. For each page, the two quality types give a 24-bit JPEG,
        /// BitonalCompressed gives a 1-bit CCITT Group 4 TIFF converted to monochrome, and any
        /// other type gives a 24-bit TIFF. Annotations are not drawn.
        /// </summary>
        private unsafe void dialogProgress_OnProgressProcessSilent(DialogProgressViewModel pDialogProgress)
        {
            m_iPageCount = m_oSelectedPages.Count;
            if (m_iPageCount == 0)
                return;

            m_fPercentPerPage = 1f / m_iPageCount;

            SaveAsType eSaveAsType = SaveAsType.TIFF;
            string sParamTypeRes = ("Tiff");

            pDialogProgress.Progress = 0.0;
            pDialogProgress.Message = string.Format(CoreLoc.Translated.StrSavingFileAsImage, sParamTypeRes);

            try
            {
                ImageCodecInfo oCodecEncoder = null;

                Encoder oEncoder = Encoder.SaveFlag;
                int iColorDepth = 24;
                PDFBitmap oCurrPage = null;
                List<string> outFiles = new List<string>(); 
                

                string fName="";

                m_iCurrentPage = 0;
                while (m_iCurrentPage < m_iPageCount)
                {
                    string sImageMimeType;
                    ImageTypeEnum imgType = m_imageTypes[m_iCurrentPage];
                    
                    switch (imgType)
                    {
                        case ImageTypeEnum.EstimatingQuality:
                        case ImageTypeEnum.IndependentPageQuality:
                            eSaveAsType = SaveAsType.JPEG;
                            sParamTypeRes = "jpeg";
                            break;
                        default:
                            eSaveAsType = SaveAsType.TIFF;
                            sParamTypeRes = "Tiff";
                            break;
                    }

                    switch (eSaveAsType)
                    {
                        case SaveAsType.JPEG:
                            sImageMimeType = "image/jpeg";
                            break;
                        default:
                            sImageMimeType = TIFF_MIME_TYPE;
                            break;
                    }

                    // The lookup is repeated for each page because the MIME type can change from
                    // page to page.
                    foreach (ImageCodecInfo oCodec in ImageCodecInfo.GetImageEncoders())
                    {
                        if (oCodec.MimeType == sImageMimeType)
                        {
                            oCodecEncoder = oCodec;
                            break;
                        }
                    }

                    EncoderParameters oEncoderParams;
                    if (eSaveAsType == SaveAsType.JPEG)
                    {
                        //jpgs can't be bitonal
                        iColorDepth = 24;
                        oEncoderParams = new EncoderParameters(1);
                        oEncoderParams.Param[0] = new EncoderParameter(Encoder.ColorDepth, iColorDepth);
                    }
                    else
                    {
                        // BitonalCompressed needs three parameters (depth 1, CCITT Group 4, save
                        // flag); any other TIFF type needs two (depth 24 and the save flag, placed
                        // at index iEncoderSize - 1).
                        int iEncoderSize = m_imageTypes[m_iCurrentPage] == ImageTypeEnum.BitonalCompressed ? 3 : 2;
                        oEncoderParams = new EncoderParameters(iEncoderSize);
                        iColorDepth = 24;
                        if (iEncoderSize == 3) //bitonal and compressed
                        {
                            iColorDepth = 1;
                            oEncoderParams.Param[1] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);
                        }
                        oEncoderParams.Param[0] = new EncoderParameter(Encoder.ColorDepth, iColorDepth);
                        
                        oEncoderParams.Param[iEncoderSize-1] = new EncoderParameter(oEncoder, (long)EncoderValue.MultiFrame);
                    }

                    // Sets the colour space that DrawPageToImage converts to after drawing this
                    // page.
                    if (m_imageTypes[m_iCurrentPage] == ImageTypeEnum.BitonalCompressed)
                        m_eExportImageColorSpace = ImageColorspace.ImageBlackWhite;
                    else
                        m_eExportImageColorSpace = ImageColorspace.NativeRGB;

                    // For example, a base name "scan" at position 2 as TIFF gives "scan_page2.tif"
                    // before GetFileNameFormat is applied.
                    fName = m_sSaveAsImageFileName + "_page" + m_iCurrentPage;
                    fName += eSaveAsType == SaveAsType.JPEG ? ".jpg" : ".tif";

                    m_iRenderDPI = m_dpis[m_iCurrentPage];

                    // Retry loop: when GDI+ reports its generic error, the page is redrawn at the
                    // next entry of this list. Each retry uses the entry at the new iterator
                    // position, whatever the starting DPI was. Once the list is used up, the error
                    // is reported and the worker stops.
                    int[] dpis = new int[] { 300, 250, 200, 150, 96, 72 };
                    for (int iterator = 0; iterator < dpis.Length; )
                    {
                        var currentDpi = m_iRenderDPI;
                        try
                        {
                            oCurrPage = DrawPageToImage(m_oDocument.DocCatalog.Pages[m_oSelectedPages[m_iCurrentPage]],
                                eSaveAsType, false, this.m_bDrawText, true);

                            // Null means DrawPageToImage could not allocate even at its lowest DPI
                            // and has set m_sErrorMessage; the worker returns here without setting
                            // OutFiles.
                            if (oCurrPage == null)
                                return;

                            // Pins the pixel array so the pointer given to PDFBitmapGDI stays
                            // valid. The bitmap is saved and disposed inside the block, before the
                            // pin is released.
                            fixed (byte* bPtr = oCurrPage.GetBytes())
                            {
                                // This break leaves only the retry loop; the Canceled check after
                                // the loop then ends the page loop.
                                if(Canceled)
                                    break;

                                Bitmap outputBitmap = new PDFBitmapGDI(oCurrPage.Width, oCurrPage.Height, oCurrPage.Stride, oCurrPage.PDFPixelFormat, new IntPtr(bPtr), oCurrPage.PaletteEntries).Bitmap;
                                outputBitmap.SetResolution(m_iRenderDPI, m_iRenderDPI);

                                var strPageFormat = fName;
                                strPageFormat = PDFUtil.GetFileNameFormat(fName, m_sExportPageNumberFormat, m_oSelectedPages, m_iCurrentPage);
                                outputBitmap.Save(strPageFormat, oCodecEncoder, oEncoderParams);
                                outputBitmap.Dispose();
                                outFiles.Add(strPageFormat);
                                break;
                            }
                        }
                        catch (ExternalException ex)
                        {
                            // Matches the exact generic-error text. Any other ExternalException is
                            // rethrown to the outer catch, which records its message.
                            if (ex.Message.Equals("A generic error occurred in GDI+."))
                            {
                                iterator++;
                                if (iterator == dpis.Length)
                                {
                                    // Also stored in m_sErrorMessage, so ConvertSilent returns
                                    // false.
                                    m_sErrorMessage = "Page size too large to complete OCR operation on a 32 bit system";
                                    _messageManager.DoErrorMessage(m_sErrorMessage);
                                    return;
                                }
                                else
                                {
                                    m_iRenderDPI = dpis[iterator];
                                    PDFUtil.Report.Msg("OCR dpi has been reduced from " + currentDpi + " to " + m_iRenderDPI);
                                    GC.Collect(); 
                                }
                            }
                            else
                                throw;
                        }
                    }
                    //Run the GC Here because of an issue with memory consumption: see Zendesk ticket #5139
                    GC.Collect(); 

                    if (Canceled)
                        break;

                    m_iCurrentPage++;
                }
              
                pDialogProgress.Message = CoreLoc.Translated.StrClose;

                // After a cancel, OutFiles is cleared and each file already written is deleted.
                OutFiles = outFiles;

                if (Canceled)
                {
                    OutFiles = null;
                    foreach (string outFile in outFiles)
                    {
                        if (File.Exists(outFile))
                        {
                            File.Delete(outFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                m_sErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Only signals the token. The page loops see it through Canceled, and render requests see
        /// it through the merged token.
        /// </summary>
        private void dialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            m_oCancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Draws a page to image.
        /// </summary>
        /// <param name="pPage">The page.</param>
        private PDFBitmap DrawPageToImage(Page pPage, SaveAsType pSaveAsType)
        {
            // The Convert paths always draw annotations and use the current text setting. The
            // silent worker calls the full overload directly with annotations off and pFromOcr
            // set.
            return DrawPageToImage(pPage, pSaveAsType, true, m_bDrawText);
        }

        /// <summary>
        /// Draws a page to an image.
        /// </summary>
        /// <param name="pPage">The page.</param>
        /// <param name="pSaveAsType">Save as type.</param>
        /// <param name="pDrawAnnotations">Indicates whether or not to draw annotations.</param>
        /// <returns>The image.</returns>
        private PDFBitmap DrawPageToImage(Page pPage, SaveAsType pSaveAsType, bool pDrawAnnotations, bool pDrawText, bool pFromOcr = false)
        {
            PDFBitmap outputBitmap = null;
            try
            {
                // Depends on m_iCurrentPage and m_iPageCount having been set by the worker.
                SetProgressMessage();

                // Allocation fallback: each OutOfMemoryException moves to the next DPI in the
                // list, giving up to six attempts in total; after the last one fails the method
                // returns null.
                int[] dpis = new int[] { 300, 250, 200, 150, 96, 72 };
                for (int iterator = 0; iterator < dpis.Length; )
                {
                    var currentDpi = m_iRenderDPI;
                    try
                    {
                        // Page sizes are in PDF points, 72 per inch. A page 720 points wide at 120
                        // DPI gives 720 / 72 * 120 = 1200 pixels, allocated as 32-bit ARGB before
                        // any conversion.
                        outputBitmap = new PDFBitmap((int)((pPage.Width / 72) * m_iRenderDPI), (int)((pPage.Height / 72) * m_iRenderDPI), PDFPixelFormat.Format32bppArgb);
                        break;
                    }
                    catch (OutOfMemoryException)
                    {
                        iterator++;
                        if (iterator == dpis.Length)
                        {
                            m_sErrorMessage = "Page size too large to complete OCR operation on a 32 bit system";
                            // The finally block below still unloads the page before the null is
                            // returned.
                            return null;
                        }
                        else
                        {
                            m_iRenderDPI = dpis[iterator];
                            PDFUtil.Report.Msg("OCR dpi has been reduced from " + currentDpi + " to " + m_iRenderDPI);
                            GC.Collect();
                        }
                    }
                }

                outputBitmap.AsRenderSurface(PDFFactory.Worker.GetActiveGraphicsFactory(), delegate(IRenderSurface surface)
                  {
                      APDFGraphics gfx;
                      if (OnCreateGraphics != null)
                      {
                          gfx = OnCreateGraphics.Invoke(surface, m_iRenderDPI);
                      }
                      else
                      {
                          gfx = APDFGraphics.FromImage(surface);
                          gfx.IsPresentation = true;
                          // Scaling by DPI / 72 maps one point to DPI / 72 pixels; at 120 DPI that
                          // is about 1.667.
                          gfx.ScaleTransform(m_iRenderDPI / 72.0f, m_iRenderDPI / 72.0f);
                      }
                      // Sets progress to the start of this page's share.
                      m_oDialogProgress.Progress = m_iCurrentPage * m_fPercentPerPage;

                      if (m_bRenderPages)
                      {
                          DrawParams oDP = new DrawParams()
                          {
                              DrawAnnotations = pDrawAnnotations,
                              DrawText = pDrawText
                          };
                          var request = new RenderServiceRequest(pPage)
                          {
                              Graphics = gfx,
                              DrawParams = oDP,
                              ProgressID = QUICK_TIFF_ID
                          };
                          request.MergeCancellationToken(m_oCancellationTokenSource.Token);
                          Revu.Application.RenderService.ProcessRenderRequest(request);
                      }
                      else
                      {
                          // When pages are not rendered, PNG and GIF get a transparent background
                          // and the other formats get white, then the request runs with page
                          // drawing off.
                          switch (pSaveAsType)
                          {
                              case SaveAsType.PNG:
                              case SaveAsType.GIF:
                                  //transparent background for certain formats
                                  gfx.Clear(BBColor.Transparent);
                                  break;
                              default:
                                  gfx.Clear(BBColor.White);
                                  break;
                          }

                          DrawParams oDP = new DrawParams()
                          {
                              DrawPage = false, //no page
                          };
                          var request = new RenderServiceRequest(pPage)
                          {
                              Graphics = gfx,
                              DrawParams = oDP,
                              ProgressID = QUICK_TIFF_ID
                          };
                          request.MergeCancellationToken(m_oCancellationTokenSource.Token);
                          Revu.Application.RenderService.ProcessRenderRequest(request);
                      }

                      gfx.Dispose();
                  });

                // ImageRGB has no case here, so the bitmap stays 32-bit ARGB.
                switch (m_eExportImageColorSpace)
                {
                    case ImageColorspace.NativeRGB:
                        outputBitmap.ConvertPixelFormat(PDFPixelFormat.Format24bppRgb);
                        break;
                    case ImageColorspace.ImageGray:
                        outputBitmap.ConvertToGrayscale();
                        break;
                    case ImageColorspace.NativeGray:
                        outputBitmap.ConvertToGrayscale();
                        break;
                    case ImageColorspace.ImageBlackWhite:
                        outputBitmap.ConvertToMonochrome();
                        break;
                }
                // Moves progress to the end of this page's share; for position 1 of 4 that is 0.5.
                m_oDialogProgress.Progress = (m_iCurrentPage + 1) * m_fPercentPerPage;
            }
            catch (ArgumentException)
            {
                // Rethrows an ArgumentException from allocation or drawing as a localized
                // exception; the silent worker gets the page-too-large text and Convert gets the
                // DPI text.
                if (pFromOcr)
                    throw new Exception(CoreLoc.Translated.StrErrorCreateImagePageSizeTooLarge);
                throw new Exception(CoreLoc.Translated.StrExportAsImageDPIError);
            }
            finally
            {
                // Runs in every outcome, including the null return and the rethrows.
                pPage.UnloadPage();
            }  
            
            

            return outputBitmap;
        }

        /// <summary>
        /// Sets the progress message.
        /// </summary>
        private void SetProgressMessage()
        {
            // The page number is shown one-based; for position 2 of 5 the message reads the
            // localized "saving page", then 3, then the localized "of", then 5.
            var sb = new StringBuilder();
            sb.Append(CoreLoc.Translated.StrSavingPage);
            sb.Append(' ');
            sb.Append(m_iCurrentPage + 1);
            sb.Append(' ');
            sb.Append(CoreLoc.Translated.StrOf);
            sb.Append(' ');
            sb.Append(m_iPageCount);

            m_oDialogProgress.Message = sb.ToString();
        }

        
    }
}
