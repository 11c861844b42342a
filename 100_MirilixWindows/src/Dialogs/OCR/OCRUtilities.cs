/*
 * Runs OCR over chosen pages of an open document and merges the recognized text back into that
 * document, one chunk of pages at a time. OCRPageRange renders each chunk to image files with
 * QuickImage and sends them to the OCR engine through OcrToPdf. That call is made directly, or
 * through a progress dialog and DoOcrToPdf when IsSilent is set. It then rotates pages and
 * annotations by the detected orientation and skew and layers the OCR pages in with
 * ApplyReplacePages, inside one transaction per chunk. Chunk bounds reach OcrToPdf through the m_i
 * fields, and silent-mode inputs and results pass through _ocrToPDFProgressData. Problems are
 * collected as OCRReportItem entries for DisplayReport.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using ZenneTra;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Progress;
using Mirilix.Redline.Dialogs.PagesManagement.CropPages;
using Mirilix.Framework.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Framework.Printing;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.OCR;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using IO = System.IO;

namespace Mirilix.Windows.Dialogs.OCR
{
    using Redline = Mirilix.Framework.Redline;

    public class OCRUtilities
    {
        /// <summary>
        /// Used only for progress text and for the progress fraction in DoOcrToPdf, where index 2
        /// with count 4 gives 0.5.
        /// </summary>
        public int CurrentDocumentIndex { private get; set; } = 1;
        public int DocumentCount { private get; set; } = 1;
        /// <summary>
        /// Longer progress messages are cut to their first 60 characters, and "..." is appended.
        /// </summary>
        private const int PROGRESS_MESSAGE_TRUNC_LEN = 60;
        /// <summary>
        /// The OCR engine wrapper; IsSilent and FinereaderOCRConfig below read and write straight
        /// through to it.
        /// </summary>
        private readonly OcrProcess _processOCR = new OcrProcess();
        private DialogProgressViewModel _dialogProgress;
        /// <summary>
        /// Assigned per chunk in OCRPageRange's silent branch before the progress task runs;
        /// DoOcrToPdf fills in its results, and OcrToPdf reads ApplicationHandle from it when
        /// IsSilent is true, so it must be set before such a call.
        /// </summary>
        private OcrToPDFProgressData _ocrToPDFProgressData;
        private readonly IShowMessage _messageManager;
        /// <summary>
        /// Chunk bounds for OcrDocInfo: the 1-based first and last page numbers of the current
        /// chunk and the size of the whole selected range. For example, a first chunk of indexes
        /// 0..2 out of 99 selected pages gives 1, 3 and 99.
        /// </summary>
        int m_iFirstIndex, m_iLastIndex, m_iPageCount;
        public OCRUtilities(IShowMessage messageManager)
        {
            _messageManager = messageManager;
        }

        public bool IsSilent { private get { return _processOCR.IsSilent; } set { _processOCR.IsSilent = value; } }

        public FinereaderOCRConfig FinereaderOCRConfig { private get { return _processOCR.FinereaderOCRConfig; } set { _processOCR.FinereaderOCRConfig = value; } }

        /// <summary>
        /// Builds the job description from the chunk fields, runs recognition into a PDF file, then
        /// loads that file into a new document. GetPDFDocument deletes the file on success, so
        /// Item2 mainly serves callers as the base for the engine's ".xml" sibling path.
        /// </summary>
        public Tuple<Document, string> OcrToPdf(string document, string[] pImagePaths, int maxdpi, bool activate, out bool processCanceled, out List<OCRReportItem> reportItems)
        {
            OcrDocInfo ocrDocInfo = new OcrDocInfo(document, m_iFirstIndex, m_iLastIndex, m_iPageCount, maxdpi);
            // In silent mode the handle comes from the progress data, which OCRPageRange fills
            // from the same application handle used in the other branch.
            IntPtr applicationHandle = IsSilent ? _ocrToPDFProgressData.ApplicationHandle : Revu.Application.ApplicationHandle;
            string pOutPutPdf = _processOCR.RunRecognitionAndGeneratePdf(applicationHandle, pImagePaths, ocrDocInfo, out reportItems, out processCanceled);
            if (processCanceled)
            {
                // On cancel the engine's report items are still passed out, but the tuple is null,
                // so callers get a null document and path through ?. access.
                return null;
            }

            // GetPDFDocument returns its new document even when loading fails; in that case the
            // document's transaction is cancelled and the error is logged.
            Document createThisDocument = GetPDFDocument(pOutPutPdf, activate);
            return new Tuple<Document, string>(createThisDocument, pOutPutPdf);
        }

        /// <summary>
        /// Detaches the two handlers attached in OCRPageRange's silent branch, so the dialog view
        /// model no longer calls back into this object.
        /// </summary>
        private void CleanUpProgressOcrToPdf(DialogProgressViewModel pDialogProgress)
        {
            _dialogProgress.OnProgressProcess -= DoOcrToPdf;
            _dialogProgress.OnProgressCancel -= OnOcrToPdfProgressCancel;
        }

        /// <summary>
        /// Carries inputs into DoOcrToPdf and results back out, because the progress callbacks
        /// receive only the dialog view model. ProcessCanceled can be set by either the cancel
        /// handler or the engine.
        /// </summary>
        private class OcrToPDFProgressData
        {
            public string FileName { get; set; }
            public List<string> ImagePaths { get; set; }
            public int MaxDPI { get; set; }
            public IntPtr ApplicationHandle { get; set; }
            public bool ProcessCanceled { get; set; }
            public List<OCRReportItem> ReportItems { get; set; }
            public Tuple<Document, string> PDF { get; set; }
        };

        /// <summary>
        /// pageRange holds 0-based page indexes, and inputdpis is parallel to it: inputdpis[i] is
        /// the DPI for pageRange[i]. Each chunk is committed on its own, so a failure or cancel
        /// returns false at that chunk while earlier chunks stay applied. The null checks sit
        /// inside the outer try, so they end as a report item and false instead of an escaping
        /// exception.
        /// </summary>
        public bool OCRPageRange(Document document, List<int> pageRange, List<int> inputdpis, List<ImageTypeEnum> imageTypes, out bool processCanceled, out List<OCRReportItem> reportItems, InputManager inputManager)
        {
            reportItems = new List<OCRReportItem>();
            processCanceled = false;

            try
            {
                if (document == null)
                    throw new ArgumentNullException("document");

                if (pageRange == null)
                    throw new ArgumentNullException("pageRange");

                if (inputdpis == null)
                    throw new ArgumentNullException("inputdpis");

                if (imageTypes == null)
                    throw new ArgumentNullException("imageTypes");

                // GetTempFileName creates an empty file. Its name plus ".tif" is the base name
                // QuickImage writes to, and the file itself is removed after each chunk's imaging.
                string tempFile = IO.Path.GetTempFileName();
                string tempImageFile = tempFile + ".tif";

                // incrementally generate the ocr pdf
                int iChunkSize = pageRange.Count;
                // The chunk size defaults to the whole range, and the configured size is used only
                // when it is enabled and positive. For example, 10 pages with a size of 4 give the
                // half-open chunks [0,4), [4,8) and [8,10).
                if (FinereaderOCRConfig != null)
                {
                    if (FinereaderOCRConfig.UsePageChunkSize && FinereaderOCRConfig.PageChunkSize > 0)
                    {
                        iChunkSize = FinereaderOCRConfig.PageChunkSize;
                    }
                }
                int iPageRangeIndex = 0;
                // An exclusive end index, clamped so that a chunk size larger than the range still
                // yields one full chunk.
                int iPageRangeChunkEnd = iChunkSize;
                if (iPageRangeChunkEnd > pageRange.Count)
                {
                    iPageRangeChunkEnd = pageRange.Count;
                }
                m_iPageCount = pageRange.Count;
                // An empty pageRange skips the loop and returns true without doing any work.
                while (iPageRangeIndex <= pageRange.Count - 1)
                {
                    List<int> indexes = new List<int>();
                    List<int> rangeDPIs = new List<int>();
                    for (int i = iPageRangeIndex; i < iPageRangeChunkEnd; i++)
                    {
                        indexes.Add(pageRange[i]);
                        rangeDPIs.Add(inputdpis[i]);
                    }
                    // True only when a single chunk covers the whole range; QuickImage then leaves
                    // the page numbers out of its progress message.
                    bool allPages = iPageRangeIndex == 0 && iPageRangeChunkEnd == pageRange.Count;
                    try
                    {
                        // Converts the 0-based indexes to 1-based numbers; the empty catch keeps
                        // the previous values if indexes is empty.
                        m_iFirstIndex = indexes[0] + 1;// need the 1-3 of the 1-3 of 99 numbers.
                        m_iLastIndex = indexes[indexes.Count - 1] + 1;
                    }
                    catch { }

                    // Bounds for the next chunk are advanced here, before imaging. Continuing the
                    // 10-page example, after [0,4) they become 4 and 8.
                    iPageRangeIndex = iPageRangeChunkEnd;
                    iPageRangeChunkEnd += iChunkSize;
                    if (iPageRangeChunkEnd > pageRange.Count)
                    {
                        iPageRangeChunkEnd = pageRange.Count;
                    }

                    // quickimage for the job
                    bool success = QuickImage(document, indexes, rangeDPIs, imageTypes, true, tempImageFile, out processCanceled, out var imagePaths, pageRange[pageRange.Count - 1], inputManager, allPages); // can cancel here too
                    // The chunk's highest DPI goes to the engine; for example, [150, 300, 200]
                    // gives 300.
                    int maxDPI = rangeDPIs[0];
                    foreach (int value in rangeDPIs)
                    {
                        maxDPI = (maxDPI < value) ? value : maxDPI;
                    }
                    // Only a non-cancelled failure is reported; a cancel returns false with no
                    // report item.
                    if (!success && !processCanceled)
                    {
                        reportItems.Add(new OCRReportItem {DocumentName = IO.Path.GetFileName(document.FileName), ErrorMessage = CoreLoc.Translated.ErrStrFailedImageTransformation });
                    }

                    // The temp file is deleted before the success check, so it is removed on both
                    // paths.
                    DeleteFile(tempFile);
                    if (!success)
                        return false;

                    List<string> selectedImagesPaths = new List<string>();
                    foreach (string imager in imagePaths)
                    {
                        selectedImagesPaths.Add(imager);
                    }
                    string[] images = selectedImagesPaths.ToArray();
                    Document pTheOCRPDF;
                    string pSourceOCRFilePath;
                    // Silent mode runs OCR through a new progress view model for each chunk. The
                    // results that DoOcrToPdf stores in _ocrToPDFProgressData are read back after
                    // RunProgressTask returns, and the handlers are detached right after.
                    if (IsSilent)
                    {
                        _dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrFormTitle, true, 0, 100);
                        _dialogProgress.OnProgressCancel += OnOcrToPdfProgressCancel;
                        _dialogProgress.OnProgressProcess += DoOcrToPdf;
                        _ocrToPDFProgressData = new OcrToPDFProgressData
                        {
                            FileName = document.FileName,
                            ImagePaths = selectedImagesPaths,
                            MaxDPI = maxDPI,
                            ApplicationHandle = Revu.Application.ApplicationHandle
                        };
                        _dialogProgress.RunProgressTask(false);
                        CleanUpProgressOcrToPdf(_dialogProgress);
                        processCanceled = _ocrToPDFProgressData.ProcessCanceled;
                        if (_ocrToPDFProgressData.ReportItems != null)
                            reportItems.AddRange(_ocrToPDFProgressData.ReportItems);
                        // A null PDF here, because of a cancel or because the callback stored
                        // nothing, ends the chunk through the null check below.
                        Tuple<Document, string> ret = _ocrToPDFProgressData.PDF;
                        pTheOCRPDF = ret?.Item1;
                        pSourceOCRFilePath = ret?.Item2;
                    }
                    else
                    {
                        Tuple<Document, string> ret = OcrToPdf(document.FileName, images, maxDPI, false, out processCanceled, out List<OCRReportItem> chunkReportItems);
                        if (chunkReportItems != null)
                            reportItems.AddRange(chunkReportItems);
                        pTheOCRPDF = ret?.Item1;
                        pSourceOCRFilePath = ret?.Item2;
                    }
                    // Rendered images are deleted once the engine has used them, whether or not
                    // OCR succeeded.
                    foreach (string s in images)
                    {
                        DeleteFile(s);
                    } // not used anymore
                    // The engine's per-page results, skew and orientation, are read from an XML
                    // file next to the output PDF and then deleted. If that file is missing,
                    // docOCRResult stays null, and the later per-page reads throw inside the
                    // transaction, which cancels it and adds a report item.
                    string xmlPath = pSourceOCRFilePath + ".xml";
                    DocumentOCRResult docOCRResult = null;
                    if (IO.File.Exists(xmlPath))
                    {
                        docOCRResult = DocumentOCRResult.LoadFromXMLFile(xmlPath);
                        DeleteFile(xmlPath);
                    }
                    // Any OCR document is closed before the method stops, and chunks that were
                    // already merged stay in the document.
                    if (pTheOCRPDF == null || processCanceled)
                    {
                        if (pTheOCRPDF != null)
                            Redline.Core.Documents.Close(pTheOCRPDF, false, false, false);
                        return false;
                    }

                    bool transactionFailed = false;
                    // One transaction covers rotation, layer insertion and page setup for this
                    // chunk, so a failure in any of these rolls all of them back.
                    document.TransactionStart(CoreLoc.Translated.StrReplacePage, DocTransRebuildEnum.ClearRender);
                    try
                    {
                        // OCR PDF page i belongs to original page indexes[i]; for example, indexes
                        // [4,5,6] give replacing [4,5,6] and replacement [0,1,2].
                        int indexCount = indexes.Count;
                        var replacingPages = new List<int>();
                        var replacementPages = new List<int>();
                        for (int i = 0; i < indexCount; i++)
                        {
                            int origIndex = indexes[i];
                            replacingPages.Add(origIndex);
                            replacementPages.Add(i);
                        }
                        var progress = new ProgressViewModel(string.Format(CoreLoc.Translated.StrUpdatingDot3X, CoreLoc.Translated.StrMarkups), false)
                        {
                            CanCancel = false,
                            Message = string.Format(string.Format("{0}: {1} of {2}", CoreLoc.Translated.StrPage, 0, indexCount)),
                            IsIndeterminate = true
                        };
                        System.Windows.Forms.Application.DoEvents();
                        // Rotates each page by its detected orientation and moves annotations for
                        // skew off the UI thread. Dialog text is updated through
                        // MainThreadInvoker, and the finally block closes the progress dialog even
                        // when an exception is thrown.
                        Task rotateTask = Task.Run(() =>
                        {
                            try
                            {
                                for (int i = 0; i < indexCount; i++)
                                {
                                    // The count is copied per iteration so that each queued
                                    // message closure shows its own page number.
                                    int count = i + 1;
                                    progress.MainThreadInvoker.Invoke(() => progress.Message = string.Format(string.Format("{0}: {1} of {2}", CoreLoc.Translated.StrPage, count, indexCount)));
                                    int origIndex = indexes[i];
                                    Page origPage = document.DocCatalog.Pages[origIndex];
                                    //this calculation here may not be entirely accurate because some of the changes below only apply to output of the OCR
                                    float skewAngle = (FinereaderOCRConfig.CorrectSkew) ? (float)docOCRResult.PagesOCRResult[i].SkewAngle : 0;

                                    // orientation
                                    int orientation = docOCRResult.PagesOCRResult[i].OrientationAngle;
                                    origPage.RotateBy(orientation); //this rotation needs to happen before annotations are rotated so that the content doesn't move
                                    if (skewAngle != 0)
                                    {
                                        UpdateAnnotations(origPage, skewAngle, progress);
                                    }
                                }
                            }
                            finally
                            {
                                progress.CloseProgress();
                            }
                        });
                        progress.MainThreadInvoker.Invoke(() => progress.DialogService.ShowModal(progress, null));
                        // GetResult waits for the task and rethrows its exception unwrapped, not
                        // as AggregateException, so a failure reaches the catch that cancels the
                        // transaction.
                        rotateTask.GetAwaiter().GetResult();

                        // ApplyReplacePages logs and swallows its own exceptions, so a failure
                        // inside it does not cancel this transaction.
                        ApplyReplacePages(document, replacingPages, pTheOCRPDF, replacementPages, docOCRResult);
                        // The page boxes are rebuilt one page at a time. Both index lists are
                        // reused as single-element lists, and the boxes are computed against the
                        // page's Rotate as it stands after RotateBy, then written back with the
                        // skew angle and a zero translation.
                        for (int i = 0; i < indexCount; i++)
                        {
                            //this calculation here may not be entirely accurate because some of the changes below only apply to output of the OCR
                            float skewAngle = (FinereaderOCRConfig.CorrectSkew) ? (float)docOCRResult.PagesOCRResult[i].SkewAngle : 0;
                            //update boxes and transform for orientation and skew on our left document
                            replacingPages.Clear();
                            int index = indexes[i];
                            replacingPages.Add(index);
                            replacementPages.Clear();
                            replacementPages.Add(i);
                            Page page = document.DocCatalog.Pages[index];
                            CropPageSetupItem csi = new CropPageSetupItem(new Mirilix.Framework.Dialogs.PagesManagement.PageRangeDocItem(document, replacingPages, 0, true));
                            var crop = csi.GetBoxFinished(CropPageSetupItem.BoxOffsetType.Crop, page.Rotate);
                            var trim = csi.GetBoxFinished(CropPageSetupItem.BoxOffsetType.Trim, page.Rotate);
                            var bleed = csi.GetBoxFinished(CropPageSetupItem.BoxOffsetType.Bleed, page.Rotate);
                            var art = csi.GetBoxFinished(CropPageSetupItem.BoxOffsetType.Art, page.Rotate);
                            BBPointF transform = new BBPointF(0f, 0f);
                            page.UpdatePageSetup(csi.MediaBox.ToBB(), crop, trim, bleed, art, 1, skewAngle, transform, false);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from rotation, layering or page setup marks the chunk as
                        // failed; the finally block then cancels the transaction and adds a report
                        // item.
                        transactionFailed = true;
                    }
                    finally
                    {
                        if (transactionFailed)
                        {
                            document.TransactionCancel(true);
                            reportItems.Add(new OCRReportItem { DocumentName = IO.Path.GetFileName(document.FileName), ErrorMessage = CoreLoc.Translated.ErrStrFailedToReplacePages });
                        }
                        else
                        {
                            document.TransactionEnd();
                        }
                    }

                    // The OCR document is closed after the merge whether the transaction ended or
                    // was cancelled.
                    Redline.Core.Documents.Close(pTheOCRPDF, false, false, false);

                }
            }
            catch (Exception ex)
            {
                // document?. is used because this catch also handles the null-argument checks.
                PDFUtil.Report.Err(ex, "OCRUtilities.OCRPageRange");
                reportItems.Add(new OCRReportItem { DocumentName = IO.Path.GetFileName(document?.FileName), ErrorMessage = CoreLoc.Translated.ErrStrOCRModuleFailed });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Items with Error == -1 count as successes. The dialog appears only when the process was
        /// not cancelled and at least one error exists, and it lists both groups. A null list shows
        /// nothing.
        /// </summary>
        public void DisplayReport(bool processCanceled, List<OCRReportItem> reportItems)
        {
            if (reportItems == null) return;
            List<OCRReportItem> errorReportItems = new List<OCRReportItem>();
            List<OCRReportItem> successReportItems = new List<OCRReportItem>();
            foreach (OCRReportItem item in reportItems)
            {
                if(item.Error == -1) //success code = -1
                {
                    successReportItems.Add(item);
                }
                else
                {
                    errorReportItems.Add(item);
                }
            }

            if (!processCanceled && errorReportItems.Count > 0) //only display if errors
            {
                DialogOCRReportMessage dialogOCRReportMessage = new DialogOCRReportMessage();
                dialogOCRReportMessage.SetErrorReportItems(errorReportItems);
                dialogOCRReportMessage.SetSuccessReportItems(successReportItems);
                dialogOCRReportMessage.ShowDialog(Redline.Core.ParentWindow);
                dialogOCRReportMessage.Dispose();
            }
        }

        /// <summary>
        /// Best-effort removal: a missing file is skipped, and any exception from Delete is
        /// swallowed.
        /// </summary>
        private void DeleteFile(string fileName)
        {
            try
            {
                if (IO.File.Exists(fileName))
                    IO.File.Delete(fileName);
            }
            catch
            {
                //possibly the file doesn't exist
            }
        }

        /// <summary>
        /// Copies every page of the engine's PDF into a fresh document inside a transaction, closes
        /// the opened copy and deletes the file. On any exception the transaction is cancelled and
        /// the file is kept, but the new document is still returned.
        /// </summary>
        private Document GetPDFDocument(string inputPDF, bool activateDoc)
        {
            bool transactionFailed = false;

            Document createThisDocument = Redline.Core.Documents.CreateNewDocument();
            createThisDocument.TransactionStart("*GetPDFDocument", DocTransRebuildEnum.ClearRender);
            Document newDocTempDoc = null;

            try
            {
                DradeZa.Documents.DocumentOpenResultEnu filter;
                newDocTempDoc = Redline.Core.Documents.Open(inputPDF, true, out filter);
                // The open result code is checked before the null check, so a failed open is
                // reported with its code.
                if (filter != DradeZa.Documents.DocumentOpenResultEnu.Success)
                    throw new Exception($"Redline.Core.Documents.Open failed with code {filter}");

                if (newDocTempDoc == null)
                    throw new Exception("newDocTempDoc is null, path is " + inputPDF);

                int iPageCount = newDocTempDoc.DocCatalog.Pages.Count;

                List<int> selPages = new List<int>();
                for (int i = 0; i < iPageCount; i++)
                {
                    selPages.Add(i);
                }

                // All pages are inserted at position 0, so the new document keeps the OCR PDF's
                // page order.
                createThisDocument.DocCatalog.Pages.Insert(0, newDocTempDoc, selPages, false, false, false, false, false);
                if (activateDoc)
                    Redline.Core.Documents.ActivateNewDocument(createThisDocument);
                Redline.Core.Documents.Close(newDocTempDoc, false, false, false);

                IO.File.Delete(inputPDF);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                transactionFailed = true;
                Redline.Core.Documents.Close(newDocTempDoc, false, false, false);
            }
            finally
            {
                if (transactionFailed)
                {
                    createThisDocument.TransactionCancel(true);
                }
                else
                {
                    createThisDocument.TransactionEnd();
                }
            }
            return createThisDocument;
        }

        /// <summary>
        /// Shows "file x of y" text, truncated like QuickImage's message, and sets the fraction,
        /// for example 2 of 4 gives 0.5. It then runs OcrToPdf, which uses the progress data's
        /// application handle because this path runs only in silent mode.
        /// </summary>
        private void DoOcrToPdf(DialogProgressViewModel pDialogProgress)
        {
            string fileName = IO.Path.GetFileName(_ocrToPDFProgressData.FileName);
            var message = string.Format(CoreLoc.Translated.StrFileOf, CurrentDocumentIndex, DocumentCount, fileName);
            pDialogProgress.Message = message.Length > PROGRESS_MESSAGE_TRUNC_LEN ? (message.Substring(0, PROGRESS_MESSAGE_TRUNC_LEN) + "...") : message;
            pDialogProgress.Progress = (double)CurrentDocumentIndex / (double)DocumentCount;
            _ocrToPDFProgressData.PDF = OcrToPdf(_ocrToPDFProgressData.FileName, _ocrToPDFProgressData.ImagePaths.ToArray(), _ocrToPDFProgressData.MaxDPI, false, out bool processCanceled, out List<OCRReportItem> reportItems);
            _ocrToPDFProgressData.ProcessCanceled = _ocrToPDFProgressData.ProcessCanceled || processCanceled;
            _ocrToPDFProgressData.ReportItems = reportItems;
        }

        /// <summary>
        /// Only records the cancel request. The flag is read after RunProgressTask returns, and
        /// DoOcrToPdf keeps it set when it stores the engine result.
        /// </summary>
        private void OnOcrToPdfProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            _ocrToPDFProgressData.ProcessCanceled = true;
        }

        /// <summary>
        /// Standard 2D rotation about referencePoint by angleDegrees, counterclockwise in a y-up
        /// frame. For example, (10,0) about (0,0) by 90 gives about (0,10), with float rounding.
        /// </summary>
        private BBPointF RotatePoint(BBPointF point, BBPointF referencePoint, float angleDegrees)
        {
            BBPointF relativePoint = new BBPointF(point.X - referencePoint.X, point.Y - referencePoint.Y);
            float myAngleRadians = (float)(angleDegrees * Math.PI) / 180f;
            var rotatedPointX = relativePoint.X * (float)Math.Cos(myAngleRadians) - relativePoint.Y * (float)Math.Sin(myAngleRadians);
            var rotatedPointY = relativePoint.X * (float)Math.Sin(myAngleRadians) + relativePoint.Y * (float)Math.Cos(myAngleRadians);
            rotatedPointX += referencePoint.X;
            rotatedPointY += referencePoint.Y;
            point.Y = rotatedPointY;
            point.X = rotatedPointX;
            return point;
        }

        /// <summary>
        /// Rotates the centre of each writable, unlocked annotation about the page centre by the
        /// skew, then turns the centre back into a corner so the size is kept. Markup annotations
        /// also get their Rotation reduced by the skew.
        /// </summary>
        private void UpdateAnnotations(Page page, float skewAngle, ProgressViewModel progressViewModel = null)
        {
            int count = 0;
            int maxCount = page.Annotations.Count;
            BBPointF referencePoint = new BBPointF(page.Width / 2, page.Height / 2);
            foreach (Annotation pAnnotation in page.Annotations)
            {
                // The counter rises before the read-only and locked skip, so the secondary message
                // counts every annotation.
                count += 1;
                var currentCount = count;
                progressViewModel?.MainThreadInvoker.Invoke(() => progressViewModel.SecondaryMessage = string.Format("{0} of {1}", currentCount, maxCount));
                if (pAnnotation.ReadOnly || pAnnotation.Locked)
                {
                    continue;
                }
                // move shape to match rotated page
                BBPointF point = pAnnotation.Rect.Location;
                point.Y += pAnnotation.Rect.Height / 2;
                point.X += pAnnotation.Rect.Width / 2;

                point = RotatePoint(point, referencePoint, skewAngle);

                point.Y -= pAnnotation.Rect.Height / 2;
                point.X -= pAnnotation.Rect.Width / 2;

                pAnnotation.MoveTo(point, pAnnotation is AnnotationFreeText, false);

                // rotate annotations
                if (pAnnotation is AnnotationMarkup annotationWithStyle)
                {
                    pAnnotation.Edit();
                    // % binds before -, so only the skew is reduced mod 360, and the result is
                    // then brought into [0,360). For example, Rotation 10 with skew 15 gives -5,
                    // which becomes 355, and 350 with skew -20 gives 370, which becomes 10.
                    float rotation = annotationWithStyle.Rotation - skewAngle % 360;
                    if (rotation < 0)
                    {
                        rotation += 360;
                    }
                    else if (rotation >= 360)
                    {
                        rotation -= 360;
                    }
                    annotationWithStyle.Rotation = rotation;

                    pAnnotation.Rebuild();
                }
            }
            return;
        }

        /// <summary>
        /// pReplacePages and pInsertPages are parallel: the k-th destination page receives the k-th
        /// OCR page. Null or empty lists return without changes, and all exceptions are logged and
        /// swallowed.
        /// </summary>
        private void ApplyReplacePages(Document pDestDoc, List<int> pReplacePages, Document pSrcDoc, List<int> pInsertPages, DocumentOCRResult docOCRResult)
        {
            try
            {

                // verify inputs
                if (pDestDoc == null
                    || pReplacePages == null
                    || pReplacePages.Count == 0
                    || pSrcDoc == null
                    || pInsertPages == null
                    || pInsertPages.Count == 0)
                {
                    return;
                }

                // prepare the pOcrDoc
                pSrcDoc.TransactionStart("ApplyReplacePages", DocTransRebuildEnum.ClearRender);
                // KeepFontOnly runs on each OCR page in its own transaction. A failure cancels
                // that transaction and rethrows, which skips the layering below.
                try
                {
                    foreach (int i in pInsertPages)
                    {
                        pSrcDoc.DocCatalog.Pages[i].KeepFontOnly(-1);
                    }
                    pSrcDoc.TransactionEnd();
                }
                catch
                {
                    pSrcDoc.TransactionCancel(true);
                    throw;
                }
                // prepare the dest doc
                pDestDoc.TransactionStart("ApplyReplacePages2", DocTransRebuildEnum.ClearRender);
                // RemoveInvisibleText runs on each destination page. A failure here is cancelled
                // but not rethrown, so layering still goes ahead.
                try
                {

                    foreach (int i in pReplacePages)
                    {
                        pDestDoc.DocCatalog.Pages[i].RemoveInvisibleText(-1);
                    }
                    pDestDoc.TransactionEnd();
                }
                catch
                {
                    pDestDoc.TransactionCancel(true);
                }



                // apply text layer
                int iCurrentIndex = 0;
                foreach (int replacePage in pReplacePages)
                {
                    // get layer being used
                    List<int> inserPageList = new List<int>();
                    // An index beyond pInsertPages throws, and the outer catch logs it and stops
                    // the remaining pages.
                    inserPageList.Add(pInsertPages[iCurrentIndex++]);
                    // The layer is named with the translated page label and the 1-based
                    // destination page number, for example index 4 gives 5.
                    string sImageLayerName = string.Format(CoreLoc.Translated.StrPageX, replacePage + 1);
                    DocumentLayerItem documentLayerItem = new DocumentLayerItem(pSrcDoc.DocCatalog.Pages[inserPageList[0]], pSrcDoc, inserPageList, inserPageList[0], sImageLayerName, BBColor.Transparent, false, DocumentLayerItem.DLIType.AddLayer);
                    //we don't want to affect the document itself, so put this OCR document in a temp location
                    Document dummyDocument = new DradeZa.Documents(null).CreateNewDocument(IO.Path.GetFileName(documentLayerItem.Document.FileName), true);
                    dummyDocument.DocCatalog.Pages.Insert(1, documentLayerItem.Document, documentLayerItem.Pages, false, false, false, true, false);
                    dummyDocument.DocCatalog.LoadData();
                    InsertFileData OCRPageData = new InsertFileData(dummyDocument, documentLayerItem);
                    // The skew is looked up by OCR page index, which equals the chunk position,
                    // and it is used here without a CorrectSkew check.
                    float skewAngle = (float)docOCRResult.PagesOCRResult[inserPageList[0]].SkewAngle;
                    //we need to inverse rotate the OCR content so that the image layer content lines up with the junk OCR layer
                    documentLayerItem.Rotation = -skewAngle;
                   
                    List<int> workingpageList = new List<int>();
                    workingpageList.Add(replacePage);
                    InsertFileData workingPageData = new InsertFileData(new DocumentLayerItem(pDestDoc.DocCatalog.Pages[replacePage], pDestDoc, workingpageList, replacePage, sImageLayerName, BBColor.Transparent, false, DocumentLayerItem.DLIType.Target));
                    pDestDoc.DocCatalog.Pages[replacePage].AddPageLayers(out List<OCGroup> ocGroups, workingPageData, OCRPageData, -1, true, false, false, -1);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Hooked into QuickImage only when UseMaxObjectSize is on. dpi/72 scales the drawing to
        /// the surface, for example 300 dpi gives about 4.17, and MaxObjectSize is scaled by the
        /// same factor so the limit matches, for example 100 at 144 dpi gives 200.
        /// </summary>
        private APDFGraphics CreateGraphics(IRenderSurface surface, int dpi)
        {

            float surfaceScaleFactor = dpi / 72f;


            APDFGraphics pGraphics = surface.PDFGraphicsFactory.CreatePDFGraphicsExtended(surface, APDFGraphicsType.ResourceSharing, out GraphicsSizeFilter sizeFilter);
            sizeFilter.KeepWhiteObjects = true;
            pGraphics.Clear(BBColor.White);

            int iMaxObjectSize = FinereaderOCRConfig.MaxObjectSize;
            sizeFilter.InitializeDrawLimitMode(iMaxObjectSize * surfaceScaleFactor, null, true);

            pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
            pGraphics.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
            pGraphics.PixelOffsetMode = PDFPixelOffsetMode.Half;
            pGraphics.IsPresentation = true;

            pGraphics.ScaleTransform(surfaceScaleFactor, surfaceScaleFactor);

            return pGraphics;
        }

        /// <summary>
        /// On failure outFiles stays null. A failed input reset returns false with no cancel, so
        /// the caller reports an image failure and stops.
        /// </summary>
        private bool QuickImage(Document pDocument, List<int> pSelectedPages, List<int> dpis, List<ImageTypeEnum> imageTypes, bool pRenderPages, string pFileName, out bool processCanceled, out List<string> outFiles,  int lastPageIndex, InputManager inputManager, bool allPages = true)
        {
            outFiles = null;
            processCanceled = false;

            if (!inputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return false;
            }

            try
            {
                QuickImage quickImage = new QuickImage(pDocument, pSelectedPages, pRenderPages, _messageManager);
                if (FinereaderOCRConfig.UseMaxObjectSize)
                {
                    quickImage.OnCreateGraphics += CreateGraphics;
                }

                string fileName = IO.Path.GetFileName(pDocument.FileName);
                string message = string.Format(CoreLoc.Translated.StrFileOf, CurrentDocumentIndex, DocumentCount, fileName);
                if (!allPages)
                {
                    // A chunk's message gets a first-to-last page prefix; for example, chunk
                    // [3,4,5] with last selected index 9 passes 4, 6 and 10 to the format.
                    message = string.Format(CoreLoc.Translated.StrPageOf, pSelectedPages[0] + 1, pSelectedPages[pSelectedPages.Count - 1] + 1, lastPageIndex + 1) + ", " + message; //add the page #'s in a chunk
                }
                message = message.Length > PROGRESS_MESSAGE_TRUNC_LEN ? (message.Substring(0, PROGRESS_MESSAGE_TRUNC_LEN) + "...") : message;
                // The output file list and the cancel flag are read back whether or not the
                // conversion succeeded.
                bool success = quickImage.ConvertSilent(pFileName, dpis, imageTypes, message, false);
                outFiles = quickImage.OutFiles;
                processCanceled = quickImage.Canceled;
                return success;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                return false;
            }
        }
    }
}
