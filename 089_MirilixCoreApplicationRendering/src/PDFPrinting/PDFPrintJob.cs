/*
 * Prints a PDF document page by page. The static Print overloads build or accept a print setup and
 * create a job; the instance Print checks the document's print permissions, picks a resolution
 * cap, runs the print document under the job's cancellation token and fires document triggers
 * before and after. During the run, QueryPageSettings advances a shared queue of page indices and
 * reports transparency and image hints for the head page, and PrintPage composes the graphics
 * transform from paper size, margins, rotation, scaling mode and view, then renders that page
 * through the render service. Draw reuses PrintPage to render one chosen page into a device
 * rectangle, optionally shading the margins. The queue, the printed flag and the last loaded page
 * are shared across these calls, so BeginPrint must clear the flag before the first
 * QueryPageSettings, and each PrintPage must follow a QueryPageSettings for the same head page.
 */
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFPrinting;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using JetBrains.Annotations;
using System;

using System.Collections.Generic;


using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
    /// <summary>
    /// Cancellation goes through one CancellationTokenSource: its token is passed to the print
    /// document and merged into every render request, and IsCancelled stops PrintPage from
    /// reporting further pages.
    /// </summary>
    public class PDFPrintJob : ICancelable
    {
        /// <summary>
        /// Result of rendering one page: DrawScale is the applied zoom as a rounded percentage,
        /// where 100 means actual size, and HasMorePages is true only while more than one index is
        /// queued and the job is not cancelled.
        /// </summary>
        public struct PrintPageResult
        {
            public bool Success;
            public int DrawScale;
            public bool HasMorePages;
        }

        /// <summary>
        /// Per-page hints built by QueryPageSettings: Transparency comes from open popups,
        /// underlined hyperlinks or the render service's transparency, blending and mask flags;
        /// ForceImagePrinting from mono image content or a mask; the image totals come straight
        /// from the page.
        /// </summary>
        public struct QueryPageSettingsResults
        {
            public bool Transparency;
            public bool ForceImagePrinting;
            public long TotalImageSize;
            public int TotalImageCount;
        }

        /// <summary>
        /// Used twice per page: for the print settings in QueryPageSettings and for the actual
        /// render in PrintPage.
        /// </summary>
        [NotNull] private readonly RenderService m_oRenderService;

        private PDFPrintDocument m_oPDFPrintDocument;
        private PDFPrintSetup m_oPDFPrintSetup;
        [NotNull] private Document m_oDocument;
        private readonly IAnnotationDimInfo _annotationDimInfo;
        /// <summary>
        /// Page most recently made current; it is unloaded when a different page is queried and
        /// again at EndPrint.
        /// </summary>
        private Page m_oLastPage;
        /// <summary>
        /// Queue of zero-based page indices whose index 0 is the page being printed. Print fills it
        /// from the setup, QueryPageSettings removes the head once it has been printed, and Draw
        /// replaces it with a single page.
        /// </summary>
        [NotNull] private List<int> m_oPageToPrint;
        /// <summary>
        /// Number of pages queued when Print started, used to turn the remaining queue length into
        /// a one-based page number for PageChange.
        /// </summary>
        private int m_iPageCount;
        /// <summary>
        /// Set by PrintPage and cleared by BeginPrint; tells QueryPageSettings whether the head of
        /// the queue has already been printed and must be dropped before moving on.
        /// </summary>
        private bool m_bPrinted;
        private int m_iID;

        CancellationTokenSource m_oCancellationTokenSource = new CancellationTokenSource();
        public void Cancel()
        {
            m_oCancellationTokenSource.Cancel();
        }
        public bool IsCancelled => m_oCancellationTokenSource.IsCancellationRequested;

        /// <summary>
        /// The queue starts empty and is filled from the setup only when Print runs; the print
        /// document is created with a reference to this job.
        /// </summary>
        public PDFPrintJob([NotNull] RenderService pRenderService, int pPrintID, [NotNull] Document pDocument, [CanBeNull] IAnnotationDimInfo pAnnotationDimInfo, [NotNull] PDFPrintSetup pPDFPrintSetup)
        {
            m_oRenderService = pRenderService;
            m_iID = pPrintID;

            m_oCancellationTokenSource = new CancellationTokenSource();
            m_oDocument = pDocument;
            _annotationDimInfo = pAnnotationDimInfo;
            m_oLastPage = null;
            m_oPDFPrintSetup = pPDFPrintSetup;
            m_oPageToPrint = new List<int>();
            m_oPDFPrintDocument = new PDFPrintDocument(this);
        }

        public int ID => m_iID;

        public Document Document => m_oDocument;

        public PDFPrintSetup PDFPrintSetup => m_oPDFPrintSetup;

        #region Static Methods

        /// <summary>
        /// Prints every page of the document in order on the named printer, or on the default
        /// printer when pPrintTo is null or empty, with 90-degree auto-rotation, centring,
        /// automatic paper size and shrink-only scaling. Returns without printing when the document
        /// forbids printing, and any exception is reported silently instead of being thrown.
        /// </summary>
        public static void Print(IMainThreadInvoker pInvokingControl, [NotNull] Document pDocument, [CanBeNull] string pPrintTo, [CanBeNull] IAnnotationDimInfo pAnnotationDimInfo)
        {
            try
            {
                if (pDocument.DocSecurityFlags.CanPrint == false) { return; }

                PDFPrintSetup oPDFPrintSetUp = null;

                if (string.IsNullOrEmpty(pPrintTo))
                {
                    oPDFPrintSetUp = PDFPrintSetup.FromDefaultPrinter();
                }
                else
                {
                    oPDFPrintSetUp = PDFPrintSetup.FromName(pPrintTo);
                }

                // Builds the indices 0 to count-1, so a three-page document queues 0, 1, 2; an
                // empty document gives an empty list, which makes the instance Print do nothing.
                int iPageCount = pDocument.DocCatalog.Pages.Count;
                List<int> pageList = new List<int>();
                for (int i = 0; i < iPageCount; i++)
                {
                    pageList.Add(i);
                }

                oPDFPrintSetUp.Pages = pageList;
                oPDFPrintSetUp.AutoRotate = PDFPrintSetup.AutoRotationEnum.AutoRotate90;
                oPDFPrintSetUp.Center = true;
                oPDFPrintSetUp.AutoPaperSize = true;
                oPDFPrintSetUp.PageScaling.PageScale = PDFPrinting.PageScalingEnum.ShrinkLargeImages;
                // The job name is the document's file name without its directory.
                oPDFPrintSetUp.JobName = Path.GetFileName(pDocument.FileName);

                // The unique id becomes the job id used for progress reporting and for PageChange.
                PDFPrintJob oPDFPrintJob = new PDFPrintJob(new RenderService(), DradeZa.UniqueID.Get(), pDocument, pAnnotationDimInfo, oPDFPrintSetUp);
                oPDFPrintJob.Print(pInvokingControl);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
        }

        /// <summary>
        /// Prints with a caller-supplied setup, whose Pages list decides what is printed;
        /// exceptions go through the non-silent error report instead of being thrown.
        /// </summary>
        public static void Print(PDFPrintSetup pPDFPrintSetup, IMainThreadInvoker pInvokingControl, Document pDocument, IAnnotationDimInfo pAnnotationDimInfo)
        {
            try
            {
                if (pDocument.DocSecurityFlags.CanPrint == false) { return; }

                var printing = new PDFPrintJob(new RenderService(), DradeZa.UniqueID.Get(), pDocument, pAnnotationDimInfo, pPDFPrintSetup);
                printing.Print(pInvokingControl);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the paper size, with sides swapped for landscape, scaled uniformly to fit inside
        /// pClipSize while keeping the paper's aspect ratio; without a setup or page size the clip
        /// size comes back unchanged. Example: paper 800 by 1000 and clip 400 by 400 give a clip
        /// ratio of 1, above the paper ratio 0.8, so the scale is 400 / 1000 = 0.4 and the result
        /// is 320 by 400.
        /// </summary>
        public Size GetImageSize(Size pClipSize)
        {
            if (m_oPDFPrintSetup != null && m_oPDFPrintSetup.PageSize != null)
            {
                PageSize oSize = m_oPDFPrintSetup.PageSize;
                int width = oSize.Width;
                int height = oSize.Height;
                if (m_oPDFPrintSetup.Landscape)
                {
                    Swap(ref width, ref height);
                }
                float DrawScale = 1;

                float generatedPaperRatio = width / (float)height;
                float widthHeighRatio = pClipSize.Width / (float)pClipSize.Height;

                // A clip of zero by zero gives 0/0, which is NaN and takes the fixed 0.72 scale; a
                // zero height with nonzero width gives infinity, which takes the height branch and
                // yields a scale of zero.
                if (float.IsNaN(widthHeighRatio))
                {
                    DrawScale = .72f;  // An acrobat hack
                }
                else if (widthHeighRatio > generatedPaperRatio)
                {
                    // The clip is relatively wider than the paper, so its height limits the fit.
                    DrawScale = pClipSize.Height / (float)height;
                }
                else
                {
                    DrawScale = pClipSize.Width / (float)width;
                }

                return new Size((int)(width * DrawScale), (int)(height * DrawScale));
            }
            else
            {
                return pClipSize;
            }
        }

        /// <summary>
        /// Renders page pageNumber into deviceSize: it queues only that page, scales the graphics
        /// so the paper fits the device rectangle the same way GetImageSize does, paints the paper
        /// white, runs PrintPage, then restores the fitted transform and optionally overlays the
        /// margins in translucent red. Returns false without drawing when the setup has no page
        /// size, and otherwise the render's success.
        /// </summary>
        public async Task<bool> Draw(PDFGraphicsGDI g, int pageNumber, Rectangle deviceSize, int pMultiPageIndex, bool pDrawMargins)
        {
            bool success = false;

            // PrintPage always reads the page at queue index 0, so the requested page has to be
            // the only entry there.
            m_oPageToPrint.Clear();
            m_oPageToPrint.Add(pageNumber);

            PageSize oSize = m_oPDFPrintSetup.PageSize;
            bool landscape = m_oPDFPrintSetup.Landscape;
            // Reset before the early return so a draw that stops here leaves 1 instead of a
            // previous page's percentage.
            m_oPDFPrintSetup.DrawScalePercent = 1;
            if (oSize == null)
            {
                return success;
            }

            int width = oSize.Width;
            int height = oSize.Height;
            if (landscape)
            {
                Swap(ref width, ref height);
            }

            float widthHeightRatio = (float)deviceSize.Width / (float)deviceSize.Height;
            float generatedPaperRatio = (float)width / (float)height;

            float DrawScale = 1f;
            if (float.IsNaN(widthHeightRatio))
            {
                DrawScale = .72f;  // An acrobat hack
            }
            else if (widthHeightRatio > generatedPaperRatio)
            {
                DrawScale = deviceSize.Height / (float)height;
            }
            else
            {
                DrawScale = deviceSize.Width / (float)width;
            }

            g.ScaleTransform(DrawScale, DrawScale);

            // Only the first sub-page, index 0 or below, paints the white background, so later
            // sub-pages drawn on the same sheet do not cover earlier ones.
            if (pMultiPageIndex <= 0)
            {
                var oWhiteBrush = g.CreateBrush(PDFColors.White);
                g.FillRectangle(oWhiteBrush, 0, 0, width, height);
                ((IDisposable)oWhiteBrush).Dispose();
            }

            // Saved after the fit scale so the transforms PrintPage adds can be undone and the
            // margins drawn in paper units.
            BBMatrix originalMatrix = g.Transform;

            PrintPageResult oPagePrintResult = new PrintPageResult() { DrawScale = 1 };

            if (m_oPDFPrintSetup != null)
            {
                oPagePrintResult = await PrintPage(g, pMultiPageIndex);
            }

            success = oPagePrintResult.Success;
            if (m_oPDFPrintSetup != null)
            {
                m_oPDFPrintSetup.DrawScalePercent = oPagePrintResult.DrawScale;
            }

            g.ResetClip();
            g.Transform = originalMatrix;

            // The four strips cover the left edge at full height, the top between left and right
            // margins, the right edge at full height and the bottom between the margins, so the
            // corners belong to the side strips.
            if (m_oPDFPrintSetup != null & pDrawMargins)
            {
                var oBrush = g.CreateBrush(BBColor.FromArgb(64, BBColor.Red));
                MarginsF oMargins = m_oPDFPrintSetup.Margins;
                g.FillRectangle(oBrush, 0, 0, oMargins.Left, height);
                g.FillRectangle(oBrush, oMargins.Left, 0, width - oMargins.Right - oMargins.Left, oMargins.Top);
                g.FillRectangle(oBrush, width - oMargins.Right, 0, oMargins.Right, height);
                g.FillRectangle(oBrush, oMargins.Left, height - oMargins.Bottom, width - oMargins.Right - oMargins.Left, oMargins.Bottom);
                ((IDisposable)oBrush).Dispose();
            }

            // Leaves the graphics with the identity transform rather than the one it was given.
            g.Transform = BBMatrix.Identity;

            return success;
        }

        /// <summary>
        /// Returns without printing when printing is forbidden, or when the document is secured and
        /// the setup's printer does not allow secure printing. Otherwise it copies the setup's page
        /// list into the queue, so later changes to that list do not affect this run, and blocks
        /// until the print task completes.
        /// </summary>
        public void Print(IMainThreadInvoker pInvokingControl)
        {
            if (m_oDocument.DocSecurityFlags.CanPrint == false) { return; }
            if (m_oDocument.HasSecurity && PDFPrintSetup.IsSecurePrintingAllowd(m_oPDFPrintSetup.PrinterName) == false) { return; }

            m_oPageToPrint = new List<int>(m_oPDFPrintSetup.Pages);
            if (m_oPageToPrint.Count > 0)
            {
                // CanPrintHigh is checked last so it raises the 150 cap to 600.
                m_oPDFPrintDocument.MaxResolution = 1;
                if (m_oDocument.DocSecurityFlags.CanPrint)
                {
                    m_oPDFPrintDocument.MaxResolution = 150;
                }
                if (m_oDocument.DocSecurityFlags.CanPrintHigh)
                {
                    m_oPDFPrintDocument.MaxResolution = 600;
                }

                m_iPageCount = m_oPageToPrint.Count;
                // The triggers bracket the whole job and receive the invoking control, which may
                // be null.
                m_oDocument.DocCatalog.TriggerDocument.ProcessBeforePrint(pInvokingControl);
                Task print;
                // Without a main-thread invoker the print runs on a thread-pool task; with one it
                // starts on the calling thread. Either way Wait blocks until the task ends, and a
                // faulted task throws here as an AggregateException, so the after-print trigger
                // does not run.
                if (pInvokingControl is null)
                    print = Task.Run(() => m_oPDFPrintDocument.Print(m_oCancellationTokenSource.Token));
                else
                    print = m_oPDFPrintDocument.Print(m_oCancellationTokenSource.Token);
                print.Wait();
                m_oDocument.DocCatalog.TriggerDocument.ProcessAfterPrint(pInvokingControl);
            }
        }
        #endregion

        #region Internal protected methods for events implemented in PDFPrintDocument


        /// <summary>
        /// Clearing the flag makes the first QueryPageSettings of a run keep the head of the queue
        /// instead of dropping it.
        /// </summary>
        public void BeginPrint()
        {
            m_bPrinted = false;
        }

        /// <summary>
        /// Drops the head of the queue if it was printed, makes the new head the current page,
        /// unloading the former page when it differs, and computes that page's print hints. It also
        /// reports draw progress for the page and lets the setup apply its automatic settings for
        /// it; an empty queue throws on the index access.
        /// </summary>
        internal Task<QueryPageSettingsResults> QueryPageSettings()
        {
            if ((m_bPrinted))
            {
                // Example: with queue 4, 7 after page 4 was printed, this removes 4 and the head
                // becomes 7.
                m_oPageToPrint.RemoveAt(0);
            }

            QueryPageSettingsResults oQueryPageSettingResults = new QueryPageSettingsResults();

            Page oPage = m_oDocument.DocCatalog.Pages[m_oPageToPrint[0]];
            if ((m_oLastPage != null && m_oLastPage != oPage))
            {
                m_oLastPage.UnloadPage(false);
            }
            m_oLastPage = oPage;
            var pageDrawInfoRequest = new PageDrawInfoRequest
            {
                ProgressID = m_iID,
                PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance,
                Page = m_oLastPage,
                PageDrawInfo = null
            };
            var printSettings = m_oRenderService.GetPagePrintSettings(pageDrawInfoRequest);

            m_oDocument.Documents.DoProgressDraw(oPage, 0, m_iID);

            // Open popups and underlined hyperlinks count as transparency only when markups are
            // printed; DocumentOnly ignores them, and hyperlinks are checked only if no open popup
            // was found.
            bool HasTransparency = false;

            // Do popups. Note that acrobat only print 'open' popups.
            if (oPage.Annotations.HasPopups &&
                (m_oPDFPrintSetup.PrintContent == PrintContentEnum.DocumentAndMarkups || m_oPDFPrintSetup.PrintContent == PrintContentEnum.MarkupsOnly))
            {
                // Remote popups are included, but only those that are open popup annotations
                // count.
                foreach (Annotation oAnno in oPage.Annotations.PopupsWithRemote)
                {
                    if (oAnno is AnnotationPopup && ((AnnotationPopup)oAnno).Open)
                    {
                        HasTransparency = true;
                    }
                }
            }

            // If there's no open popups, do hyperlinks
            if (!HasTransparency &&
                m_oPDFPrintSetup.ShowHyperlinks &&
                (m_oPDFPrintSetup.PrintContent == PrintContentEnum.DocumentAndMarkups || m_oPDFPrintSetup.PrintContent == PrintContentEnum.MarkupsOnly))
                HasTransparency = oPage.Annotations.OfType<AnnotationHyperlink>().Any(link => (link.BorderStyle == Annotation.BorderStyleEnu.Underline));

            oQueryPageSettingResults.Transparency = HasTransparency;

            oQueryPageSettingResults.ForceImagePrinting = oPage.MonoImageBasedContent;

            // The |= operators only add flags, so page content can turn transparency or forced
            // image printing on but never clear what the annotations set; HasGSSMask sets both.
            oQueryPageSettingResults.Transparency |= (printSettings.HasTransparency == true || printSettings.EnableBlending == true || printSettings.HasGSSMask == true);
            oQueryPageSettingResults.ForceImagePrinting |= (printSettings.HasGSSMask == true);

            oQueryPageSettingResults.TotalImageSize = oPage.TotalImageSize;
            oQueryPageSettingResults.TotalImageCount = oPage.TotalImageCount;

            if (m_oPDFPrintSetup != null)
            {
                // Runs last, with the page that PrintPage will render next.
                m_oPDFPrintSetup.ProcessAutoSettings(oPage);
            }

            return Task.FromResult(oQueryPageSettingResults);
        }
        #endregion

        #region Private/ Protected Methods

        /// <summary>
        /// Swap helpers exchange width and height for landscape paper and quarter-turn rotation.
        /// </summary>
        void Swap(ref float a, ref float b)
        {
            float t = a;
            a = b;
            b = t;
        }

        void Swap(ref int a, ref int b)
        {
            int t = a;
            a = b;
            b = t;
        }

        /// <summary>
        /// Returns the rectangle of one sub-page in a multiple-pages-per-sheet layout, laid out on
        /// the paper minus margins, with the surface's sides swapped when RotateBy is not 0 or 180;
        /// every other scaling mode gets an empty rectangle. Without a setup it cancels the job and
        /// returns an empty rectangle.
        /// </summary>
        internal BBRectangleF PrintPageRect(int pMultiPageIndex)
        {
            if (m_oPDFPrintSetup == null)
            {
                Cancel();
                return BBRectangleF.Empty;
            }

            PageSize oSetting = m_oPDFPrintSetup.PageSize;
            float width = oSetting.Width / 100f;
            float height = oSetting.Height / 100f;

            float TMPWIDTH = width;
            float TMPHEIGHT = height;
            float marginWidth = 0;
            float marginHeight = 0;

            MarginsF oMargins = m_oPDFPrintSetup.Margins;
            marginWidth = (oMargins.Left + oMargins.Right) / 100.0f;
            marginHeight = (oMargins.Top + oMargins.Bottom) / 100.0f;

            if (m_oPDFPrintSetup.Landscape)
            {
                Swap(ref TMPWIDTH, ref TMPHEIGHT);
                Swap(ref width, ref height);
            }

            PageScalingEnum scale = m_oPDFPrintSetup.PageScaling.PageScale;
            if (scale == PageScalingEnum.FitToMargins
                || scale == PageScalingEnum.ShrinkLargeImagesToMargins)
            {
                TMPWIDTH -= marginWidth;
                TMPHEIGHT -= marginHeight;
            }

            if (m_oPDFPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
            {
                BBRectangleF printingSurface;
                // Example: paper 850 by 1100 with margins totalling 100 each way gives a 750 by
                // 1000 surface, or 1000 by 750 when RotateBy is 90; a RotateBy of -90 also gives a
                // nonzero remainder and takes the swapped branch.
                if (m_oPDFPrintSetup.RotateBy % 180 == 0)
                    printingSurface = new BBRectangleF(0, 0, (width - marginWidth) * 100, (height - marginHeight) * 100);
                else
                    printingSurface = new BBRectangleF(0, 0, (height - marginHeight) * 100, (width - marginWidth) * 100);

                var all = m_oPDFPrintSetup.GetPagesPerSheetRectangles(printingSurface);
                return all[pMultiPageIndex];
            }

            return BBRectangleF.Empty;
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised by PrintPage with the job id, the one-based position of the page in this run and
        /// the number queued when Print started.
        /// </summary>
        public delegate void PageChangeHandler(int id, int page, int pageTotal);

        public event PageChangeHandler PageChange;

        private void OnPageChange(int PageCount)
        {
            if (PageChange != null)
            {
                // Example: with 5 pages queued at the start and 3 still queued, the reported page
                // is 1 + 5 - 3 = 3.
                PageChange.Invoke(m_iID, 1 + m_iPageCount - PageCount, m_iPageCount);
            }
        }
        #endregion

        #region Print Job

        /// <summary>
        /// Renders the head of the queue: it builds the graphics transform in stages, namely margin
        /// offset, rotation about the printable area's centre, the sub-page mapping for multiple
        /// pages per sheet, the 100/72 unit change, the current-view offset, the user offset and
        /// the zoom, then sends a render request with drawing options from the setup. It marks the
        /// page printed so the next QueryPageSettings advances the queue; a missing page or setup
        /// cancels the job and returns a failed result.
        /// </summary>
        internal Task<PrintPageResult> PrintPage(PDFGraphicsGDI pGraphics, int pMultiPageIndex)
        {
            PrintPageResult oPagePrintResult = new PrintPageResult();
            oPagePrintResult.DrawScale = 1;
            oPagePrintResult.Success = false;
            oPagePrintResult.HasMorePages = false;

            // An empty queue throws here; the check below covers only a missing page entry or a
            // missing setup.
            Page oPage = m_oDocument.DocCatalog.Pages[m_oPageToPrint[0]];

            // Check for the clean exit condition
            if (oPage == null || m_oPDFPrintSetup == null)
            {
                Cancel();
                return Task.FromResult(oPagePrintResult);
            }

            OnPageChange(m_oPageToPrint.Count);

            PageSize oSetting = m_oPDFPrintSetup.PageSize;
            // Paper and margin values are divided by 100 and page values by 72 so that both land
            // on one scale; 850 paper units and 612 page units both give 8.5.
            float width = oSetting.Width / 100f;
            float height = oSetting.Height / 100f;

            float TMPWIDTH = width;
            float TMPHEIGHT = height;
            float marginWidth = 0;
            float marginHeight = 0;

            MarginsF oMargins = m_oPDFPrintSetup.Margins;
            marginWidth = (oMargins.Left + oMargins.Right) / 100.0f;
            marginHeight = (oMargins.Top + oMargins.Bottom) / 100.0f;

            float pageWidth = oPage.Width / 72f;
            float pageHeight = oPage.Height / 72f;

            // For the current view the printed size is the view rectangle, with its sides swapped
            // when the page is rotated a quarter turn.
            if (m_oPDFPrintSetup.PrintRange == PageRangeFlags.CurrentView)
            {
                BBRectangleF oCropBox = m_oPDFPrintSetup.PDFPageView;
                int tmpRotation = oPage.Rotate % 360;
                if (tmpRotation == 90 || tmpRotation == 270)
                {
                    pageHeight = oCropBox.Width / 72f;
                    pageWidth = oCropBox.Height / 72f;
                }
                else
                {
                    pageHeight = oCropBox.Height / 72f;
                    pageWidth = oCropBox.Width / 72f;
                }
            }

            if (m_oPDFPrintSetup.Landscape)
            {
                Swap(ref TMPWIDTH, ref TMPHEIGHT);
                Swap(ref width, ref height);
            }

            // With the translation in the else branch below, the net offset is the margins for a
            // preview in the two margin-aware modes, none for a preview in other modes or for
            // printing in those two modes, and minus the margins for printing in other modes.
            if (pGraphics.IsPrintPreview)
            {
                pGraphics.TranslateTransform(oMargins.Left, oMargins.Top);
            }

            PageScalingEnum scale = m_oPDFPrintSetup.PageScaling.PageScale;
            // Only the two margin-aware modes shrink the printable area by the margins; every
            // other mode fits to the whole paper.
            if (scale == PageScalingEnum.FitToMargins
                || scale == PageScalingEnum.ShrinkLargeImagesToMargins)
            {
                TMPWIDTH -= marginWidth;
                TMPHEIGHT -= marginHeight;
            }
            else
            {
                pGraphics.TranslateTransform(-oMargins.Left, -oMargins.Top);
            }

            // Rotation turns about the centre of the printable area, then the origin is moved back
            // by half the area, with swapped sides for a quarter turn, so the rotated drawing
            // starts at the area's top-left; pageWidth and pageHeight are swapped too so the later
            // fit uses the rotated page. A RotateBy that is not a multiple of 90 matches no case
            // and keeps the origin at the centre.
            if (m_oPDFPrintSetup.RotateBy != 0)
            {
                //need to offset the drawing for the specified rotation
                pGraphics.TranslateTransform(TMPWIDTH * 100f / 2, TMPHEIGHT * 100f / 2);		//Rotation centered
                pGraphics.RotateTransform(m_oPDFPrintSetup.RotateBy);   //Rotate the coordinate system

                // Adding 360 maps -90 to 270; values below -360 stay negative and match no case.
                int iRotation = (m_oPDFPrintSetup.RotateBy + 360) % 360;
                switch (iRotation)
                {
                    case 90:
                    case 270:
                        //Need to swap width and heights
                        Swap(ref pageWidth, ref pageHeight);
                        pGraphics.TranslateTransform(-TMPHEIGHT * 100f / 2, -TMPWIDTH * 100f / 2);	//origin at top left
                        break;
                    case 0:
                    case 180:
                        pGraphics.TranslateTransform(-TMPWIDTH * 100f / 2, -TMPHEIGHT * 100f / 2);	//origin at top left
                        break;
                }
            }

            pGraphics.Transform = GraphicUtil.MatrixZeroTrunc(pGraphics.Transform);

            // For multiple pages per sheet the cell for this sub-page is shrunk, r2 takes its size
            // from the fit of the paper rectangle r1 into the cell and its position from the fit
            // of the page size, and the mapping from r1 to r2 is prepended to the current
            // transform. The scale cw then corrects for the page's shape, after swapping r2's
            // sides when the page is upright on landscape paper or quarter-turned on portrait
            // paper.
            if (m_oPDFPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
            {
                BBRectangleF printingSurface;
                if (m_oPDFPrintSetup.RotateBy % 180 == 0)
                    printingSurface = new BBRectangleF(oMargins.Left, oMargins.Top, (TMPWIDTH - marginWidth) * 100, (TMPHEIGHT - marginHeight) * 100);
                else
                    printingSurface = new BBRectangleF(oMargins.Top, oMargins.Left, (TMPHEIGHT - marginHeight) * 100, (TMPWIDTH - marginWidth) * 100);
                var rect = m_oPDFPrintSetup.GetPagesPerSheetRectangles(printingSurface)[pMultiPageIndex];
                rect.Inflate(-1, -1);
                BBRectangleF r1 = new BBRectangleF(0, 0, width * 100, height * 100);
                BBRectangleF r2 = PDFRectangle.FitRectangleInRectangle(rect, r1);
                BBRectangleF aa = PDFRectangle.FitRectangleInRectangle(rect, new BBRectangleF(0, 0, oPage.Width, oPage.Height));
                r2.X = aa.X;
                r2.Y = aa.Y;

                BBMatrix toDevice = new BBMatrix(r1, PDFRectangle.RectangleToPoints(r2, false));
                BBMatrix m = pGraphics.Transform;
                //Here we multiple prepand since matrix translations need to happen after we have prepped
                m.MultiplyPrepend(toDevice);
                pGraphics.Transform = m;

                float cw = 1.0f;
                if (oPage.Rotate % 180 == 0)
                {
                    if (m_oPDFPrintSetup.Landscape)
                    {
                        float t = r2.Width;
                        r2.Width = r2.Height;
                        r2.Height = t;
                    }
                }
                else if (m_oPDFPrintSetup.Landscape == false)
                {
                    float t = r2.Width;
                    r2.Width = r2.Height;
                    r2.Height = t;
                }

                BBRectangleF r3 = PDFRectangle.FitRectangleInRectangle(r2, aa);
                cw = aa.Width / r3.Width;
                pGraphics.ScaleTransform(cw, cw);
            }
            pGraphics.Transform = GraphicUtil.MatrixZeroTrunc(pGraphics.Transform);
            float fDefaultZoom = 1.0f;

            // fDefaultZoom fits the page into the printable area by its tighter side. Example: a
            // 7.5 by 10 area and an 8.5 by 11 page give area ratio 0.75 below page ratio about
            // 0.77, so width decides and the zoom is 7.5 / 8.5, about 0.88; the None mode keeps 1.
            if (scale != PageScalingEnum.None)
            {
                if (scale == PageScalingEnum.MultiplePagesPerSheet)
                {
                    // This branch compares the whole paper with the page's crop box, ignoring
                    // margins and rotation.
                    float pagesPerSheetRatio = (float)oSetting.Width / oSetting.Height;
                    float thePageRatio = oPage.CropBox.Width / (float)oPage.CropBox.Height;
                    if (pagesPerSheetRatio < thePageRatio)
                    {
                        fDefaultZoom = (oSetting.Width / 100f) / (oPage.CropBox.Width / 72.0f);
                    }
                    else
                    {
                        fDefaultZoom = (oSetting.Height / 100f) / (oPage.CropBox.Height / 72.0f);
                    }
                }
                else
                {
                    float pageRatio = TMPWIDTH / TMPHEIGHT;
                    float imageRatio = pageWidth / pageHeight;
                    if (pageRatio < imageRatio)
                    {
                        fDefaultZoom = TMPWIDTH / pageWidth;
                    }
                    else
                    {
                        fDefaultZoom = TMPHEIGHT / pageHeight;
                    }
                }

                // Shrink modes never enlarge, so a page smaller than the area keeps zoom 1.
                if (fDefaultZoom > 1)
                {
                    if ((scale == PageScalingEnum.ShrinkLargeImagesToMargins || scale == PageScalingEnum.ShrinkLargeImages))
                    {
                        fDefaultZoom = 1f;
                    }
                }

                if (scale == PageScalingEnum.CustomScalePages)
                {
                    fDefaultZoom = m_oPDFPrintSetup.CustomScale;
                }

                // The crop modes print at actual size; what overhangs the paper is cut off.
                if (scale == PageScalingEnum.CropOrLeaveCenter || scale == PageScalingEnum.CropOrCenter)
                {
                    fDefaultZoom = 1f;
                }
            }

            // Acrobat does this page scaling, we must too
            pGraphics.ScaleTransform(100f / 72f, 100f / 72f);

            // For the current view the page is shifted so the view rectangle's corner, adjusted by
            // the page offset, lands at the origin; each page rotation uses its matching corner,
            // and the offsets are multiplied by the zoom.
            if (m_oPDFPrintSetup.PrintRange == PageRangeFlags.CurrentView)
            {
                BBRectangleF oCropBox = m_oPDFPrintSetup.PDFPageView;
                float fWidth = oPage.Width;
                float fHeight = oPage.Height;
                BBPointF originOffset = oPage.PageOffset;

                int tmpRotation = oPage.Rotate % 360;
                switch (tmpRotation)
                {
                    case 90:
                        pGraphics.TranslateTransform((-oCropBox.Y + originOffset.X) * fDefaultZoom, (-oCropBox.X + originOffset.Y) * fDefaultZoom);
                        break;
                    case 180:
                        pGraphics.TranslateTransform((oCropBox.X - originOffset.X - fWidth + oCropBox.Width) * fDefaultZoom, (-oCropBox.Y + originOffset.Y) * fDefaultZoom);
                        break;
                    case 270:
                        pGraphics.TranslateTransform((oCropBox.Y - originOffset.X - fWidth + oCropBox.Height) * fDefaultZoom, (oCropBox.X - originOffset.Y - fHeight + oCropBox.Width) * fDefaultZoom);
                        break;
                    default:
                        pGraphics.TranslateTransform((-oCropBox.X + originOffset.X) * fDefaultZoom, (oCropBox.Y - originOffset.Y - fHeight + oCropBox.Height) * fDefaultZoom);
                        break;
                }
            }

            // Outside multiple pages per sheet the user X and Y offsets are applied; for a rotated
            // output they are swapped or negated to follow the rotated axes, and the page's
            // overhang beyond the area, (page size times zoom minus area) times 72, is subtracted.
            if (scale != PageScalingEnum.MultiplePagesPerSheet)
            {
                int iRotation = ((m_oPDFPrintSetup.RotateBy + 360) % 360);
                switch (iRotation)
                {
                    case 90:
                        pGraphics.TranslateTransform(m_oPDFPrintSetup.YOffset, -(pageWidth * fDefaultZoom - TMPWIDTH) * 72f - m_oPDFPrintSetup.XOffset);
                        break;
                    case 180:
                        pGraphics.TranslateTransform(-(pageWidth * fDefaultZoom - TMPWIDTH) * 72f - m_oPDFPrintSetup.XOffset, -(pageHeight * fDefaultZoom - TMPHEIGHT) * 72f - m_oPDFPrintSetup.YOffset);
                        break;
                    case 270:
                        pGraphics.TranslateTransform(-(pageHeight * fDefaultZoom - TMPHEIGHT) * 72f - m_oPDFPrintSetup.YOffset, m_oPDFPrintSetup.XOffset);
                        break;
                    default:
                        pGraphics.TranslateTransform(m_oPDFPrintSetup.XOffset, m_oPDFPrintSetup.YOffset);
                        break;
                }
            }

            // DrawScale is the zoom as a rounded percentage, so 0.882 becomes 88. The fit, custom
            // and multi-page modes always apply the zoom; shrink modes apply it only below 1; none
            // and the tiling modes draw at 100 percent with no zoom.
            switch (scale)
            {
                case PageScalingEnum.FitToPaper:
                case PageScalingEnum.CustomScalePages:
                case PageScalingEnum.FitToMargins:
                case PageScalingEnum.MultiplePagesPerSheet:
                    oPagePrintResult.DrawScale = (int)(fDefaultZoom * 100f + .5f);
                    pGraphics.ScaleTransform(fDefaultZoom, fDefaultZoom);
                    break;
                case PageScalingEnum.ShrinkLargeImages:
                case PageScalingEnum.ShrinkLargeImagesToMargins:
                    if (fDefaultZoom < 1f)
                    {
                        oPagePrintResult.DrawScale = (int)(fDefaultZoom * 100f + .5f);
                        pGraphics.ScaleTransform((float)fDefaultZoom, (float)fDefaultZoom);
                    }
                    else
                    {
                        oPagePrintResult.DrawScale = (int)(100);
                    }
                    break;
                case PageScalingEnum.None:
                case PageScalingEnum.TileLargePages:
                case PageScalingEnum.TileAllPages:
                default:
                    oPagePrintResult.DrawScale = (int)(100);
                    break;
            }

            BBRectangleF oClipRect = m_oPDFPrintSetup.PDFPageView;

            // The annotation dim info is passed only when the setup allows filtered dimming;
            // otherwise the render gets null.
            IAnnotationDimInfo dimInfo = m_oPDFPrintSetup.AllowFilteredAnnotationDim ? _annotationDimInfo : null;
            DrawParams oDrawParams = new DrawParams()
                {
                    DrawSpaces = m_oPDFPrintSetup.PrintSpaces,
                    ShowHyperlinks = m_oPDFPrintSetup.ShowHyperlinks,
                    AnnotationDimInfo = dimInfo
                };

            // DimPageContent wins over the colour options; black-and-white and grayscale both use
            // the black-and-white dim type.
            if (m_oPDFPrintSetup.DimPageContent)
                oDrawParams.DimParams.DimType = DimType.ValueBased;
            else if (m_oPDFPrintSetup.PrintBlackAndWhite || m_oPDFPrintSetup.PrintInGrayScale)
                oDrawParams.DimParams.DimType = DimType.BlackAndWhite;

            // DocumentOnly drops annotations; MarkupsOnly drops the page content and text
            // selection; any other choice keeps the defaults.
            switch (m_oPDFPrintSetup.PrintContent)
            {
                case PrintContentEnum.DocumentOnly:
                    oDrawParams.DrawAnnotations = false;
                    break;
                case PrintContentEnum.MarkupsOnly:
                    oDrawParams.DrawPage = false;
                    oDrawParams.DrawTextSelection = false;
                    break;
            }

            var request = new RenderServices.RenderServiceRequest(oPage)
            {
                Graphics = pGraphics,
                ClipRect = oClipRect,
                BaseScale = 1.0f,
                Scale = 1.0f,
                DrawParams = oDrawParams
            };
            // The job's token is merged so Cancel reaches the render request.
            request.MergeCancellationToken(m_oCancellationTokenSource.Token);
            // Success means the render reported exactly DrawResult.Success.
            oPagePrintResult.Success = m_oRenderService.ProcessRenderRequest(request).DrawResult == DrawResult.Success;
            if (scale == PageScalingEnum.MultiplePagesPerSheet)
            {
                // The border is drawn around the crop box in the page's transformed coordinates
                // after the clip is cleared.
                if (m_oPDFPrintSetup.PagesPerSheetPrintBorder)
                {
                    pGraphics.ResetClip();
                    var oBorderPen = pGraphics.CreatePen(PDFColors.Black);
                    pGraphics.DrawRectangle(oBorderPen, oPage.CropBox);
                    ((IDisposable)oBorderPen).Dispose();
                }
            }

            // The flag is set even when the render failed, so the next QueryPageSettings still
            // moves past this page.
            m_bPrinted = true;
            // A queue of 2 gives true and a queue of 1 gives false; cancellation forces false.
            oPagePrintResult.HasMorePages = m_oPageToPrint.Count > 1 && !IsCancelled;

            // Only a flattening graphics gets the post-processing step, with the setup's raster
            // level.
            if (pGraphics is PDFGraphicsGDIFlattener)
                ((PDFGraphicsGDIFlattener)pGraphics).PostProcessPage(this, oPage, m_oPDFPrintSetup.PrintRasterLevel);

            return Task.FromResult(oPagePrintResult);
        }

        /// <summary>
        /// Unloads the last current page and clears the reference, so a later run starts with no
        /// page held.
        /// </summary>
        internal void EndPrint()
        {
            if (m_oLastPage != null)
            {
                m_oLastPage.UnloadPage(false);
            }
            m_oLastPage = null;
        }
        #endregion
    }
}
