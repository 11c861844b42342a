/*
 * Converts chosen pages of a PDF document into recognized pages. Pages are rendered to image files
 * chunk by chunk, and a recognition process turns them into a PDF plus an XML result. The
 * recognized pages are then put back into the source document as page layers, with orientation,
 * skew and annotation corrections. OCRPageRange drives the whole flow: QuickImage renders,
 * OcrToPdf runs recognition, GetPDFDocument loads the output, and ApplyReplacePages and
 * UpdateAnnotations change the target pages inside one transaction per chunk. OcrToPdf reads the
 * chunk fields m_iFirstIndex, m_iLastIndex and m_iPageCount, which OCRPageRange sets first; in
 * silent mode it also reads _ocrToPDFProgressData, which the progress dialog handlers share.
 */
using Mirilix.Core.PDF;
using System.IO;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using System;
using ZenneTra;
using System.Linq;
using DradeZa.Util;
using System.Windows.Forms;
using System.Drawing.Printing;
using Document = DradeZa.Document;
using Rectangle = System.Drawing.Rectangle;
using Mirilix.Core.Utilities;
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Windows.OCR
{
    public class OCRUtilities
    {
        #region Variables

        /// <summary>
        /// 1-based position of the document being processed. Together with documentCount it fills
        /// the "file X of Y" progress text and the progress fraction.
        /// </summary>
        protected int currentDocumentIndex = 1;

        protected int documentCount = 1;

        /// <summary>
        /// Progress messages longer than this are cut to 60 characters and get "..." added, so a
        /// shown message is at most 63 characters long.
        /// </summary>
        const int PROGRESS_MESSAGE_TRUNC_LEN = 60;

        /// <summary>
        /// Recreated for every chunk in silent mode. Its three handlers are added in OCRPageRange
        /// and removed again by OnOcrToPdfProgressClose.
        /// </summary>
        Windows.Dialogs.DialogProgressViewModel _dialogProgress = null;

        /// <summary>
        /// 1-based page number of the first page in the current chunk, set by OCRPageRange before
        /// OcrToPdf builds its OcrDocInfo.
        /// </summary>
        int m_iFirstIndex;

        /// <summary>
        /// 1-based page number of the last page in the current chunk.
        /// </summary>
        int m_iLastIndex;

        /// <summary>
        /// Total number of pages in the whole range passed to OCRPageRange, not just the current
        /// chunk.
        /// </summary>
        int m_iPageCount;

        /// <summary>
        /// Carries inputs into DoOcrToPdf and results back out of it, because the dialog handlers
        /// receive only the dialog view model.
        /// </summary>
        class OcrToPDFProgressData
        {
            public string FileName { get; set; }

            public List<string> ImagePaths { get; set; }

            public int MaxDPI { get; set; }

            public IntPtr ApplicationHandle { get; set; }

            /// <summary>
            /// Set by the cancel handler, or OR-ed with the cancel flag from recognition, so a
            /// cancel from either source is kept.
            /// </summary>
            public bool ProcessCanceled { get; set; }

            public List<OCRReportItem> ReportItems { get; set; }

            /// <summary>
            /// The loaded recognition result document, or null if loading failed, paired with the
            /// path of the output PDF.
            /// </summary>
            public Tuple<Document,string> PDF { get; set; }
        };

        OcrToPDFProgressData _ocrToPDFProgressData = null;

        #endregion

        #region Properties

        public int CurrentDocumentIndex
        {
            get { return currentDocumentIndex; }
            set { currentDocumentIndex = value; }
        }

        public int DocumentCount
        {
            get { return documentCount; }
            set { documentCount = value; }
        }

        /// <summary>
        /// The OCR config and IsSilent properties both forward to this single instance.
        /// </summary>
        OcrProcess _processOcr = new OcrProcess();

        public FinereaderOCRConfig FinereaderOCRConfig
        {
            get { return _processOcr.FinereaderOCRConfig; }
            set { _processOcr.FinereaderOCRConfig = value; }
        }

        private OcrProcess ProcessOcr
        {
            get => _processOcr;
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Swallows every exception, so a missing or locked file never stops the OCR flow.
        /// </summary>
        protected void DeleteFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
            }
            catch { }
        }

        /// <summary>
        /// Copies every page of inputPDF into a new document inside one transaction, then closes
        /// the input and deletes its file. It optionally makes the new document active.
        /// </summary>
        public Document GetPDFDocument(string inputPDF, bool activateDoc)
        {
            DradeZa.Documents.DocumentOpenResultEnu err;
            bool returnError = false;
            Document newDoc = Redline.Core.Documents.CreateNewDocument();

            newDoc.TransactionStart("*GetPDFDocument", DradeZa.DocTransRebuildEnum.DocTransRebuildNone, null);
            Document docInput = null;
            try
            {
                docInput = Redline.Core.Documents.Open(inputPDF, true, out err, null, System.Threading.CancellationToken.None);

                int pageCount = docInput.DocCatalog.Pages.Count;


                // Lists every 0-based page index, e.g. three pages give [0, 1, 2].
                List<int> PageRanges = new List<int>();
                for (int i = 0; i < pageCount; i++)
                {
                    PageRanges.Add(i);
                }

                var pages = newDoc.DocCatalog.Pages;
                pages.Insert(0, 
                    docInput, 
                    PageRanges, 
                    false, 
                    false, 
                    false, 
                    insertAnnotations: false, 
                    insertBookmarks: false, 
                    placeholderWidth: -1, 
                    sinewouldberemoved: true);
                if (activateDoc)
                    Redline.Core.Documents.ActivateNewDocument(newDoc);

                Redline.Core.Documents.Close(docInput, false);
                // The input file is deleted only on the success path; an exception here is still
                // caught below, which discards the new document.
                File.Delete(inputPDF);
            }
            catch (Exception)
            {
                returnError = true;
                Redline.Core.Documents.Close(docInput, false);
            }
            finally
            {
                if (returnError)
                    newDoc.TransactionCancel(true);
                else
                    newDoc.TransactionEnd();
            }
            // On failure the new document is closed and null is returned.
            if (returnError)
            {
                Redline.Core.Documents.Close(newDoc, false);
                return null;
            }
            return newDoc;
        }

        /// <summary>
        /// Runs recognition on the rendered images and returns the loaded result PDF with its
        /// output path. The caller later appends ".xml" to that path to find the recognition
        /// details.
        /// </summary>
        public Tuple<Document,string> OcrToPdf(string document, string[] pImagePaths, int maxdpi, bool activate, out bool processCanceled, out List<OCRReportItem> reportItems)
        {
            var docInfo = new OcrDocInfo(document, m_iFirstIndex, m_iLastIndex, m_iPageCount, maxdpi);
            // In silent mode the handle comes from the shared progress data, so
            // _ocrToPDFProgressData must already be set, as OCRPageRange does before starting the
            // dialog task.
            var appHandle = IsSilent ? _ocrToPDFProgressData.ApplicationHandle : Revu.Application.ApplicationHandle;

            var outPDF = ProcessOcr.RunRecognitionAndGeneratePdf(appHandle, pImagePaths, docInfo, out reportItems, out processCanceled);
            return new Tuple<Document,string>(GetPDFDocument(outPDF, activate), outPDF);
        }

        /// <summary>
        /// Progress-process handler for silent mode. It updates the dialog text and fraction, then
        /// runs OcrToPdf without activating the result and stores everything in the shared progress
        /// data.
        /// </summary>
        void DoOcrToPdf(Windows.Dialogs.DialogProgressViewModel pDialogProgress)
        {
            bool processCanceled;
            List<OCRReportItem> reportItems;

            var rawFileName = Path.GetFileName(_ocrToPDFProgressData.FileName);
            var progressMsg = String.Format(Resources.StrFileOf, currentDocumentIndex, documentCount, rawFileName);
            pDialogProgress.Message = progressMsg.Length > PROGRESS_MESSAGE_TRUNC_LEN ? progressMsg.Substring(0, PROGRESS_MESSAGE_TRUNC_LEN) + "..." : progressMsg;
            // The casts avoid integer division: document 3 of 4 gives 0.75 rather than 0.
            pDialogProgress.Progress = (double)currentDocumentIndex / (double)documentCount;

            _ocrToPDFProgressData.PDF = OcrToPdf(_ocrToPDFProgressData.FileName, _ocrToPDFProgressData.ImagePaths.ToArray(), _ocrToPDFProgressData.MaxDPI, false, out processCanceled, out reportItems);
            _ocrToPDFProgressData.ProcessCanceled |= processCanceled;
            _ocrToPDFProgressData.ReportItems = reportItems;
        }

        /// <summary>
        /// Only raises the shared flag; OCRPageRange reads it after the task call returns.
        /// </summary>
        void OnOcrToPdfProgressCancel(Windows.Dialogs.DialogProgressViewModel pDialogProgress)
        {
            _ocrToPDFProgressData.ProcessCanceled = true;
        }

        /// <summary>
        /// Removes the three handlers added in OCRPageRange through the _dialogProgress field, so
        /// the next chunk's new dialog starts without stale subscriptions.
        /// </summary>
        void OnOcrToPdfProgressClose(Windows.Dialogs.DialogProgressViewModel pDialogProgress)
        {
            _dialogProgress.OnProgressProcess -= DoOcrToPdf;
            _dialogProgress.OnProgressCancel -= OnOcrToPdfProgressCancel;
            _dialogProgress.OnProgressClose -= OnOcrToPdfProgressClose;
        }

        /// <summary>
        /// OCRs pageRange in place. pageRange and inputdpis are parallel lists indexed together.
        /// Each chunk goes through rendering, recognition, loading of the XML result, page
        /// rotation, layering and page-setup updates. It returns false when rendering fails, no
        /// result document comes back, or the user cancels; chunks finished before that stay
        /// committed. A failed page replacement only adds a report item and moves on to the next
        /// chunk.
        /// </summary>
        public bool OCRPageRange(Document document, List<int> pageRange, List<int> inputdpis, List<PDF.PDFTypes.ImageTypeEnum> imageTypes, out bool processCanceled, out List<OCRReportItem> reportItems)
        {
            reportItems = new List<OCRReportItem>();
            processCanceled = false;

            // GetTempFileName creates an empty file, whose name plus ".tif" is the render target.
            // The empty file itself is deleted after each chunk is rendered.
            var tempFile = Path.GetTempFileName();
            var tiffFile = tempFile + ".tif";

            // Without an enabled positive chunk size from the config, all pages form a single
            // chunk.
            int pageChunkSize = pageRange.Count;
            if (FinereaderOCRConfig != null && FinereaderOCRConfig.UsePageChunkSize && FinereaderOCRConfig.PageChunkSize > 0)
                pageChunkSize = FinereaderOCRConfig.PageChunkSize;

            int pageChunkStartIndex = 0;
            // Example: 10 pages with chunk size 4 give the chunks [0,4), [4,8) and [8,10), the
            // last one clipped to the count.
            int pageChunkEndIndex = pageChunkSize;
            if (pageChunkEndIndex > pageRange.Count)
                pageChunkEndIndex = pageRange.Count;

            m_iPageCount = pageRange.Count;

            // An empty pageRange skips the loop, so the method returns true with no report items.
            while (pageChunkStartIndex <= pageRange.Count - 1)
            {
                List<int> chunkpages = new List<int>();
                List<int> chunkdpis = new List<int>();

                for (int j = pageChunkStartIndex; j < pageChunkEndIndex; j++)
                {
                    chunkpages.Add(pageRange[j]);
                    chunkdpis.Add(inputdpis[j]);
                }


                // Passed to QuickImage as allPages; when it is false, the progress message gets a
                // page-range prefix.
                bool firstAndOnlyChunk = pageChunkStartIndex == 0 && pageChunkEndIndex == pageRange.Count;

                try
                {
                    // Stored 1-based; e.g. chunk pages 4 to 7 become first 5 and last 8.
                    m_iFirstIndex = chunkpages[0] + 1; //1-based external for History.
                    m_iLastIndex = chunkpages[chunkpages.Count - 1] + 1;
                }
                catch { }
                // Indices advance before rendering, since chunkpages and chunkdpis have already
                // captured this chunk.
                pageChunkStartIndex = pageChunkEndIndex;
                pageChunkEndIndex += pageChunkSize;
                if (pageChunkEndIndex > pageRange.Count)
                    pageChunkEndIndex = pageRange.Count;

                List<string> outFiles;
                // The last entry of pageRange is passed as the "of" total in the page progress
                // text.
                bool result = QuickImage(document, chunkpages, chunkdpis, imageTypes, true, tiffFile, out processCanceled, out outFiles, pageRange[pageRange.Count - 1], firstAndOnlyChunk);

                // The highest DPI in the chunk is sent to recognition, e.g. [150, 300, 200] gives
                // 300.
                int maxDPI = chunkdpis[0];
                foreach (int dpi in chunkdpis)
                    maxDPI = maxDPI < dpi ? dpi : maxDPI;

                // A cancel is not an error, so a failure report item is added only when rendering
                // failed without a cancel.
                if (result == false && processCanceled == false)
                {
                    var replaceExceptionItem = new OCRReportItem();
                    replaceExceptionItem.DocumentName = Path.GetFileName(document.FileName);
                    replaceExceptionItem.ErrorMessage = Resources.ErrStrFailedImageTransformation;
                    reportItems.Add(replaceExceptionItem);
                }

                DeleteFile(tempFile);

                if (result == false)
                    return false;

                List<string> outPaths = new List<string>();
                foreach (string outstr in outFiles)
                    outPaths.Add(outstr);

                var outFilesArray = outPaths.ToArray();

                Tuple<Document, string> pdfTuple;
                List<OCRReportItem> chunkReportItems;
                // Silent mode runs recognition through a progress dialog. The handlers and the
                // shared data must be in place before RunProgressTask, because DoOcrToPdf and
                // OcrToPdf read _ocrToPDFProgressData.
                if (IsSilent)
                {
                    _dialogProgress = new Windows.Dialogs.DialogProgressViewModel(Resources.StrFormTitle, true, 0, 100);
                    _dialogProgress.OnProgressCancel += OnOcrToPdfProgressCancel;
                    _dialogProgress.OnProgressClose += OnOcrToPdfProgressClose;
                    _dialogProgress.OnProgressProcess += DoOcrToPdf;

                    _ocrToPDFProgressData = new OcrToPDFProgressData() { FileName = document.FileName, ImagePaths = outPaths, MaxDPI = maxDPI, ApplicationHandle = Mirilix.Revu.Application.ApplicationHandle };

                    _dialogProgress.RunProgressTask(false);

                    // Results are read back from the shared data after the task call.
                    processCanceled = _ocrToPDFProgressData.ProcessCanceled;
                    chunkReportItems = _ocrToPDFProgressData.ReportItems;
                    pdfTuple = _ocrToPDFProgressData.PDF;
                }
                else
                {
                    pdfTuple = OcrToPdf(document.FileName, outFilesArray, maxDPI, false, out processCanceled, out chunkReportItems);
                }
                if (chunkReportItems != null)
                    reportItems.AddRange(chunkReportItems);

                // pdfTuple can be null here, so both parts are read with ?., which leaves ocredDoc
                // and xmlName null.
                DradeZa.Document ocredDoc = pdfTuple?.Item1;
                string xmlName = pdfTuple?.Item2;

                // Rendered images are deleted after recognition whatever its outcome.
                foreach (string s in outFilesArray)
                DeleteFile(s);

                // The XML result sits next to the output PDF, e.g. "out.pdf" becomes
                // "out.pdf.xml".
                string ocrResultXMLFileName = xmlName + ".xml";

                DocumentOCRResult ocrResult = null;
                // When the XML file is absent, ocrResult stays null; the page steps below read it
                // inside the try block, and its catch reports any failure as a page-replacement
                // error.
                if (File.Exists(ocrResultXMLFileName))
                {
                    ocrResult = DocumentOCRResult.LoadFromXMLFile(ocrResultXMLFileName);
                    DeleteFile(ocrResultXMLFileName);
                }

                // On cancel or when no document came back, the result document is closed and
                // processing stops, leaving earlier chunks in place.
                if (ocredDoc == null || processCanceled == true)
                {
                    if (ocredDoc != null)
                        Redline.Core.Documents.Close(ocredDoc, false);
                    return false;
                }

                bool replaceException = false;

                // All page changes for this chunk share one transaction, so a failure rolls back
                // the whole chunk.
                document.TransactionStart(Resources.StrReplacePage, DradeZa.DocTransRebuildEnum.DocTransRebuildNone, null);      // Transaction Starts
                try
                {
                    // Target indices are paired with positions in the result document, which holds
                    // the chunk's pages in order, e.g. chunk [4,5,6] gives dest [4,5,6] and src
                    // [0,1,2].
                    int pageCount = chunkpages.Count;
                    List<int> destPages = new List<int>();
                    List<int> srcPages = new List<int>();

                    for (int i = 0; i < pageCount; ++i)
                    {
                        int pageIndex = chunkpages[i];
                        destPages.Add(pageIndex);
                        srcPages.Add(i);
                    }

                    // First pass: rotate each target page by its detected orientation, and move
                    // its annotations by the skew angle (0 when skew correction is off), before
                    // the recognized page is layered on.
                    for (int i = 0; i < pageCount; ++i)
                    {
                        int destPageIndex = chunkpages[i];
                        PDF.Page destPage = document.DocCatalog.Pages[destPageIndex];

                        // PagesOCRResult is indexed by chunk position i, the same order as the
                        // result document's pages.
                        var skewAngle = FinereaderOCRConfig.CorrectSkew ? (float)ocrResult.PagesOCRResult[i].SkewAngle : 0;
                        var orientationAngle = ocrResult.PagesOCRResult[i].OrientationAngle;
                        destPage.RotateBy(orientationAngle);

                        UpdateAnnotations(destPage, skewAngle, 0, 0);
                    }

                    // now replace OCR document page with source document
                    ApplyReplacePages(document, destPages, ocredDoc, srcPages, true, ocrResult, -1);

                    // Second pass: for each page on its own, rebuild the crop, bleed, trim and art
                    // boxes for the page's current rotation, and apply the skew through
                    // UpdatePageSetup.
                    for (int i = 0; i < pageCount; ++i)
                    {
                        float skewAngle = FinereaderOCRConfig.CorrectSkew ? (float)ocrResult.PagesOCRResult[i].SkewAngle : 0;

                        // The lists are reused with one entry each, so the setup item covers only
                        // this page.
                        destPages.Clear();
                        int destPageIndex = chunkpages[i];
                        destPages.Add(destPageIndex);
                        srcPages.Clear();
                        srcPages.Add(i);
                        PDF.Page destPage = document.DocCatalog.Pages[destPageIndex];
                        // and update the page setup
                        Dialogs.PagesManagement.PageRangeDocItemWPF srcItem = new Dialogs.PagesManagement.PageRangeDocItemWPF(document, destPages, 0, true);
                        Dialogs.PagesManagement.CropPages.CropPageSetupItem setupItem = new Dialogs.PagesManagement.CropPages.CropPageSetupItem(srcItem);
                        BBRectangleF cropBox = setupItem.GetBoxFinished(Dialogs.PagesManagement.CropPages.CropPageSetupItem.BoxOffsetType.CropBox, destPage.Rotate, 1);
                        BBRectangleF bleedBox = setupItem.GetBoxFinished(Dialogs.PagesManagement.CropPages.CropPageSetupItem.BoxOffsetType.BleedBox, destPage.Rotate, 1);
                        BBRectangleF trimBox = setupItem.GetBoxFinished(Dialogs.PagesManagement.CropPages.CropPageSetupItem.BoxOffsetType.TrimBox, destPage.Rotate, 1);
                        BBRectangleF artBox = setupItem.GetBoxFinished(Dialogs.PagesManagement.CropPages.CropPageSetupItem.BoxOffsetType.ArtBox, destPage.Rotate, 1);
                        // No translation is applied; only the skew rotation changes the page
                        // setup.
                        BBPointF translateDelta = new BBPointF(0, 0);
                        destPage.UpdatePageSetup(setupItem.MediaBox, cropBox, bleedBox, trimBox, artBox, 1, skewAngle, translateDelta, false);
                    }
                }              
                catch
                {
                    replaceException = true;
                }
                finally
                {
                    // On failure the chunk's changes are cancelled and a report item is added, but
                    // the loop goes on to the next chunk.
                    if (replaceException)
                    {
                        document.TransactionCancel(true);

                        var replaceExceptionItem = new OCRReportItem();
                        replaceExceptionItem.DocumentName = Path.GetFileName(document.FileName);
                        replaceExceptionItem.ErrorMessage = Resources.ErrStrFailedToReplacePages;
                        reportItems.Add(replaceExceptionItem);
                    }
                    else
                    {
                        document.TransactionEnd();      // Transaction Ends here.         
                    }

                }
                // The result document is closed after every chunk that reaches this point.
                Redline.Core.Documents.Close(ocredDoc, false);
            }

            // Returns true even if page replacement failed in some chunk; those failures appear
            // only in reportItems.
            return true;
        }

        /// <summary>
        /// Rotates point around referencePoint by angleDegrees. It shifts the point to the origin,
        /// applies the standard 2D rotation matrix, then shifts it back. Example: point (10,0)
        /// around (0,0) by 90 degrees gives about (0,10). The result is written into point's X and
        /// Y and returned.
        /// </summary>
        protected BBPointF RotatePoint(BBPointF point, BBPointF referencePoint, float angleDegrees)
        {
            BBPointF rotated = new BBPointF(point.X - referencePoint.X, point.Y - referencePoint.Y);
            float theta = (float)(angleDegrees * Math.PI) / 180.0f;
            float xtemp = rotated.X * (float)Math.Cos(theta) - rotated.Y * (float)Math.Sin(theta);
            float ytemp = rotated.X * (float)Math.Sin(theta) + rotated.Y * (float)Math.Cos(theta);

            xtemp += referencePoint.X;
            ytemp += referencePoint.Y;

            point.Y = ytemp;
            point.X = xtemp;

            return point;
        }

        /// <summary>
        /// Rotates each annotation's center around the page center by skewAngle and keeps its size.
        /// For markup annotations it also lowers their rotation by the same angle.
        /// </summary>
        protected void UpdateAnnotations(PDF.Page page, float skewAngle, float offsetX, float offsetY)
        {
            Mirilix.Core.Graphics.BBPointF referencePoint = new Mirilix.Core.Graphics.BBPointF(page.Width / 2f, page.Height / 2f);
            PDF.Annotations.AnnotationCollection collection = page.Annotations;
            foreach (PDF.Annotations.Annotation obj in collection)
            {
                // Location is turned into the center by adding half the width and height, rotated,
                // then turned back into a location by subtracting the halves.
                BBPointF point = obj.Rect.Location;
                point.Y += obj.Rect.Height / 2f;
                point.X += obj.Rect.Width / 2f;
                point = RotatePoint(point, referencePoint, skewAngle);
                point.Y -= obj.Rect.Height / 2f;
                point.X -= obj.Rect.Width / 2f;
                PDF.Annotations.AnnotationFreeText freeText = obj as PDF.Annotations.AnnotationFreeText;

                if (freeText != null)
                    obj.MoveTo(point, true, false);
                else
                    obj.MoveTo(point, false, false);

                PDF.Annotations.AnnotationMarkup markup = obj as PDF.Annotations.AnnotationMarkup;
                if (markup != null)
                {
                    // Edit and Rebuild bracket the change to the rotation value.
                    obj.Edit();
                    // % binds tighter than -, so this is Rotation - (skew % 360); e.g. rotation 10
                    // and skew 15 give -5, which wraps to 355, and rotation 350 with skew -20
                    // gives 370, which wraps to 10.
                    float rotation = markup.Rotation - skewAngle % 360;

                    if (rotation < 0)
                        rotation = rotation + 360;
                    else if (rotation >= 360)
                        rotation = rotation - 360;
                    markup.Rotation = rotation;
                    obj.Rebuild();
                }
            }
        }

        /// <summary>
        /// Puts source pages onto destination pages as layers, pairing pReplacePages[k] with
        /// pInsertPages[k], so pInsertPages must have at least as many entries. Source pages are
        /// reduced to fonts and destination pages lose their invisible text, each in its own
        /// transaction; a failure there is cancelled and the method continues. Returns false on
        /// null or empty input, or after reporting any exception.
        /// </summary>
        internal bool ApplyReplacePages(PDF.Document pDestDoc, List<int> pReplacePages, PDF.Document pSrcDoc, List<int> pInsertPages, bool pPageContentOnly, DocumentOCRResult docOCRResult, int pProgressID)
        {
            try
            {
                if ((pDestDoc == null) || ((pReplacePages == null) || pReplacePages.Count == 0) || (pSrcDoc == null) || ((pInsertPages == null) || pInsertPages.Count == 0))
                    return false;

                pSrcDoc.TransactionStart("ApplyReplacePages", DradeZa.DocTransRebuildEnum.DocTransRebuildNone, null);
                try
                {
                    //Clean up page content stream but keep fonts.
                    foreach (int idx in pInsertPages)
                        pSrcDoc.DocCatalog.Pages[idx].KeepFontOnly(-1);
                    pSrcDoc.TransactionEnd();
                }
                catch
                {
                    pSrcDoc.TransactionCancel(true);
                }

                pDestDoc.TransactionStart("ApplyReplacePages2", DradeZa.DocTransRebuildEnum.DocTransRebuildNone, null);
                try
                {
                    foreach (int idx in pReplacePages)
                        pDestDoc.DocCatalog.Pages[idx].RemoveInvisibleText(-1);
                    pDestDoc.TransactionEnd();
                }
                catch
                {
                    pDestDoc.TransactionCancel(true);
                }

                // i walks pInsertPages in step with pReplacePages.
                int i = 0;
                foreach (int page in pReplacePages)
                {
                    List<int> listSrc = new List<int>();
                    listSrc.Add(pInsertPages[i++]);
                    // The layer description uses the 1-based page number, e.g. index 0 becomes
                    // page 1.
                    string desc = String.Format(Resources.StrPageX, page + 1);
                    Dialogs.PagesManagement.InsertFiles.DocumentLayerItem srcLayerItem = new Dialogs.PagesManagement.InsertFiles.DocumentLayerItem(pSrcDoc.DocCatalog.Pages[listSrc[0]], pSrcDoc, listSrc, listSrc[0], desc, Mirilix.Core.Graphics.BBColor.Transparent, false, Dialogs.PagesManagement.InsertFiles.DocumentLayerItem.DLIType.CurrentPageLayer);
                    // to apply skew angle need to insert page in invisible document
                    DradeZa.Documents invDocuments = new DradeZa.Documents(null);
                    // The single source page is copied into a new document from a separate
                    // Documents collection, and its catalog data is loaded before it is used as
                    // layer input.
                    PDF.Document invisibleDocument = invDocuments.CreateNewDocument(Path.GetFileName(srcLayerItem.Document.FileName), true);
                    invisibleDocument.DocCatalog.Pages.Insert(1, srcLayerItem.Document, srcLayerItem.Pages, false, false, false, true, false, -1, true);
                    invisibleDocument.DocCatalog.LoadData();
                    Dialogs.PagesManagement.InsertFiles.InsertFileData srcData = new Dialogs.PagesManagement.InsertFiles.InsertFileData(invisibleDocument, srcLayerItem);
                    
                    // set skew angle
                    float skewAngle = (float)docOCRResult.PagesOCRResult[listSrc[0]].SkewAngle;

                    // now apply a negative skew to create the background layer - (rotate by - skewAngle)
                    srcLayerItem.Rotation = -skewAngle;

                    List<int> listDest = new List<int>();
                    listDest.Add(page);
                    Dialogs.PagesManagement.InsertFiles.DocumentLayerItem destPageItem = new Dialogs.PagesManagement.InsertFiles.DocumentLayerItem(pDestDoc.DocCatalog.Pages[page], pDestDoc, listDest, page, desc, Mirilix.Core.Graphics.BBColor.Transparent, false, Dialogs.PagesManagement.InsertFiles.DocumentLayerItem.DLIType.BackgroundPageLayer);
                    Dialogs.PagesManagement.InsertFiles.InsertFileData destData = new Dialogs.PagesManagement.InsertFiles.InsertFileData(destPageItem);
                    
                    // and apply
                    pDestDoc.DocCatalog.Pages[page].AddPageLayers(out List<PDF.OptionalContent.OCGroup> retGroup, destData, srcData, -1, true, false, false, -1);
                }
                return true;
            }
            catch (Exception e)
            {
                // Any exception during layering is reported and the method returns false.
                PDFUtil.Report.Err(e);
            }
            return false;
        }

        /// <summary>
        /// Render-surface hook, added only when the max-object-size option is on. scale is dpi / 72
        /// because PDF units are 72 per inch, e.g. 300 dpi gives about 4.17. The max object size is
        /// scaled the same way, e.g. 100 becomes about 417. The page is drawn on white with white
        /// objects kept, and with no smoothing and nearest-neighbor sampling, so pixel edges stay
        /// hard.
        /// </summary>
        protected PDF.PDFGraphics.Rendering.APDFGraphics CreateGraphics(PDF.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface surface, int dpi)
        {
            float scale = dpi / 72f;

            PDF.PDFGraphics.Rendering.GraphicsSizeFilter filter;
            PDF.PDFGraphics.Rendering.APDFGraphics pdfGraphics = surface.PDFGraphicsFactory.CreatePDFGraphicsExtended(surface, DradeZa.PDFGraphics.Rendering.APDFGraphicsType.Default, out filter);
            filter.KeepWhiteObjects = true;
            pdfGraphics.Clear(BBColor.White);

            int maxObjectSize = FinereaderOCRConfig.MaxObjectSize;
            filter.InitializeDrawLimitMode(maxObjectSize * scale, null, true);

            pdfGraphics.SmoothingMode = PDF.PDFGraphics.Rendering.PDFSmoothingMode.PDFSmoothingModeNone;
            pdfGraphics.InterpolationMode = PDF.PDFGraphics.Rendering.PDFInterpolationMode.PDFInterpolationModeNearestNeighbor;
            pdfGraphics.PixelOffsetMode = PDF.PDFGraphics.Rendering.PDFPixelOffsetMode.PDFPixelOffsetModeNone;

            pdfGraphics.IsPresentation = true;
            pdfGraphics.ScaleTransform(scale, scale);
            return pdfGraphics;
        }

        /// <summary>
        /// Renders the chosen pages to image files based on pFileName, using per-page DPIs and
        /// image types. It returns false at once if resetting the input state fails, and returns
        /// false with outFiles null if rendering throws; that exception is reported silently.
        /// </summary>
        protected bool QuickImage(PDF.Document pDocument, List<int> pSelectedPages, List<int> dpis, List<PDF.PDFTypes.ImageTypeEnum> imageTypes, bool pRenderPages, string pFileName, out bool processCanceled,
         out List<string> outFiles, int lastPageIndex, bool allPages = true)
        {
            outFiles = null;
            processCanceled = false;
            if (Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags() == false)
                return false;

            try
            {
                var quickImage = new Mirilix.Windows.Printing.QuickImage(pDocument, pSelectedPages, pRenderPages);
                
                if (FinereaderOCRConfig.UseMaxObjectSize)
                    quickImage.OnCreateGraphics += CreateGraphics;

                string docFileName = Path.GetFileName(pDocument.FileName);
                String progressMsg = String.Format(Resources.StrFileOf, currentDocumentIndex, documentCount, docFileName);
                if (allPages == false)
                {
                    // Page numbers are shown 1-based, e.g. chunk 4 to 7 with last index 9 gives 5,
                    // 8 and 10.
                    String strPageOf = String.Format(Resources.StrPageOf, pSelectedPages[0] + 1, 
                        pSelectedPages[pSelectedPages.Count - 1] +1, lastPageIndex +1);
                    progressMsg = strPageOf + ", " + progressMsg;
                }
               
                progressMsg = progressMsg.Length > PROGRESS_MESSAGE_TRUNC_LEN ? progressMsg.Substring(0, PROGRESS_MESSAGE_TRUNC_LEN) + "..." : progressMsg;
                bool retVal = quickImage.ConvertSilent(pFileName, dpis, imageTypes, progressMsg, false);

                outFiles = quickImage.OutFiles;
                processCanceled = quickImage.Canceled;
                return retVal;
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                return false;
            }
        }

        /// <summary>
        /// Sorts items into successes (Error == -1) and errors. A dialog listing both appears only
        /// when the run was not cancelled and at least one error exists; a null list shows nothing.
        /// </summary>
        public void DisplayReport(bool processCanceled, List<OCRReportItem> reportItems)
        {
            if (reportItems == null)
                return;

            List<OCRReportItem> errorItems = new List<OCRReportItem>();
            List<OCRReportItem> successItems = new List<OCRReportItem>();
            foreach (OCRReportItem item in reportItems)
            {
            // If there's no error, show it in success items, otherwise show it in error items.
            if(item.Error == -1)

                successItems.Add(item);

            else

                errorItems.Add(item);

            }

            if (processCanceled == false && errorItems.Count > 0)
            {
                string finalReportMessage = Resources.ErrStrErrorReport + ":" + "\n\n";
                foreach (OCRReportItem item in errorItems)
                {
                    string pageString = string.Empty;
                    if (item.PageIndex != -1)
                        pageString = Resources.StrPage + " " + (item.PageIndex + 1) + " ";
                    finalReportMessage = finalReportMessage + item.DocumentName + " : " + pageString + item.ErrorMessage + "\n";
                }


                // The dialog is modal over the application's parent window and is disposed once
                // closed.
                Form windowForm= new DialogOCRReportMessage();
                ((DialogOCRReportMessage)windowForm).SetErrorReportItems(errorItems);
                 ((DialogOCRReportMessage)windowForm).SetSuccessReportItems(successItems);
                windowForm.ShowDialog(Redline.Core.ParentWindow);
                windowForm.Dispose();
            }

        }

        /// <summary>
        /// Forwards to the OCR process. It also decides whether OCRPageRange uses the progress
        /// dialog and which handle OcrToPdf passes on.
        /// </summary>
        public bool IsSilent
		{
			get => ProcessOcr.IsSilent;
			set => ProcessOcr.IsSilent = value;
		}

		#endregion
	}
}
