/*
 * Renders one page onto an APDFGraphics surface. DrawWithResult opens a graphics state and builds
 * a transform from the crop box, the page rotation and the document rotation, then draws layers in
 * a fixed order: background clear, page content, edit-mode text, text and generic selections,
 * spaces, XFA primitives, annotations and popups. Each layer runs only while the result is still
 * Success, and cancellation is checked again between layers so that a successful stage becomes
 * Cancelled. The overlays after the content reset the transform to the matrix captured right after
 * PrepareTransform, and a finally block removes transparency and closes the graphics state. The
 * caller fills the public fields before drawing, and the computed properties derive on-screen size
 * and transparency needs from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Fonts.TextData;
using DradeZa.Forms.XFA.Primitives;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Spaces;
using DradeZa.Util;

namespace DradeZa
{
    public class PageDrawInfo
    {
        #region Readonly Fields
        public PDFContent Content;
        public PDFTextData TextData;
        /// <summary>
        /// Filled with the selection color when DrawTextSelection is set; its Count is read in that
        /// case, so it must be non-null then.
        /// </summary>
        public List<BBRectangleF> GenericSelections;
        /// <summary>
        /// May be null or empty, in which case no spaces are drawn.
        /// </summary>
        public List<Space> Spaces;
        /// <summary>
        /// Its Count is read whenever annotations are drawn or the page is printed.
        /// </summary>
        public List<IPDFXFAPrimitive> XFAPrimitives;
        public PageAnnotationsDrawInfo AnnotationsDrawInfo;
        /// <summary>
        /// Originating page
        /// </summary>
        public Page Page { get; }
        /// <summary>
        /// Clockwise rotation of the page in degrees
        /// </summary>
        public int Rotation;
        /// <summary>
        /// Crop box in the correct order corresponding to rotated position on screen
        /// </summary>
        public BBRectangleF CropBox, MediaBox;
        /// <summary>
        /// Is the document encrypted
        /// </summary>
        public bool IsEncrypted;
        /// <summary>
        /// Scale factor applied to the graphics before page content is drawn; the clip rectangle is
        /// divided by it so both stay in the same units.
        /// </summary>
        public float UserUnit;
        /// <summary>
        /// NOTE: only provided for backwards compatibility with pre 2.7 style markup
        /// </summary>
        public List<AnnotationDrawInfo> AnnotationsToDraw => AnnotationsDrawInfo?.AnnotationsToDraw;
        /// <summary>
        /// Like AnnotationsToDraw, this is null when AnnotationsDrawInfo is null.
        /// </summary>
        public List<AnnotationDrawInfo> PopupsToDraw => AnnotationsDrawInfo?.PopupsToDraw;
        #endregion
        #region Computed Readonly fields
        // as long as our rotations are only possibility here this works
        public float Width => Rotation % 180 == 90 ? CropBox.Height : CropBox.Width;

        /// <summary>
        /// Like Width, this swaps the crop box sides for Rotation 90 or 270. A 612 x 792 crop box
        /// at Rotation 90 gives Width 792 and Height 612, while at 180 the sides stay as they are.
        /// </summary>
        public float Height => Rotation % 180 == 90 ? CropBox.Width : CropBox.Height;

        public float MediaWidth => Rotation % 180 == 90 ? MediaBox.Height : MediaBox.Width;

        public float MediaHeight => Rotation % 180 == 90 ? MediaBox.Width : MediaBox.Height;

        /// <summary>
        /// For quarter turns the X and Y of the box origin are swapped as well, so a crop box at
        /// (10, 20) gives an offset of (20, 10).
        /// </summary>
        public BBPointF PageOffset => Rotation % 180 == 90 ? new BBPointF(CropBox.Y, CropBox.X) : CropBox.Location;

        public BBPointF MediaOffset => Rotation % 180 == 90 ? new BBPointF(MediaBox.Y, MediaBox.X) : MediaBox.Location;

        /// <summary>
        /// Does this page potentially have any sort of transparency or blending mode
        /// Useful for determining if we need to remove transparency before drawing the 
        /// page's content on top of an existing item
        /// </summary>
        public bool RemoveTransparencyBeforePaint => EnableBlending || HasTransparency || HasGSSMask;

        /// <summary>
        /// Does this page's content or its annotations have any transparency
        /// </summary>
        public bool HasTransparency => (Content?.HasTransparency ?? false) || (AnnotationsDrawInfo?.HasTransparency ?? false);

        /// <summary>
        /// Does the page content have any draw modes that enable blending
        /// </summary>
        public bool EnableBlending => (Content?.EnableBlending ?? false) || (AnnotationsDrawInfo?.EnableBlending ?? false);
        /// <summary>
        /// Does the page content have a graphic state soft mask active
        /// </summary>
        public bool HasGSSMask => (Content?.HasGSSMask ?? false) || (AnnotationsDrawInfo?.HasGSSMask ?? false);
        #endregion
        #region Constructors
        /// <summary>
        /// Only the page is stored here; content, boxes, rotation and lists are assigned afterwards
        /// by the caller.
        /// </summary>
        public PageDrawInfo(Page page)
        {
            Page = page;
        }
        #endregion
        #region External functions
        // NOTE: APDFGraphics must support GraphicSates to work
        private void PrepareTransform(APDFGraphics g, float pScale, float pBaseScale, int pDocRotation, BBMatrix pPostTransform)
        {
            // Starts from the page's on-screen size, which already accounts for the page's own
            // Rotation.
            float lPageWidth = Width;
            float lPageHeight = Height;

            // A quarter-turn document rotation swaps the sides again. Page Rotation 90 with
            // document rotation 90 therefore ends with the original crop box width and height.
            if (pDocRotation % 180 == 90)
            {
                float lTemp = lPageWidth;
                lPageWidth = lPageHeight;
                lPageHeight = lTemp;
            }

            g.ScaleTransform(pScale, pScale);
            // The transform is built as scale, then move to the centre of the output area, then
            // rotate by the combined rotation, so the page spins about its centre rather than its
            // corner.
            g.TranslateTransform(lPageWidth / 2.0f, lPageHeight / 2.0f);
            g.RotateTransform((Rotation + pDocRotation) % 360);
            // Flips the vertical axis, because PDF coordinates grow upward while the surface grows
            // downward.
            g.ScaleTransform(1, -1);

            // These two translations put the crop box centre at the origin. For a crop box at (0,
            // 0) sized 612 x 792 with no rotation, point (306, 396) ends at (306, 396) times
            // pScale, which is the centre of the output.
            g.TranslateTransform(-CropBox.X, -CropBox.Y);
            g.TranslateTransform(CropBox.Width / -2.0f, CropBox.Height / -2.0f);

            // The caller's extra matrix is multiplied onto the finished page mapping.
            g.MultiplyTransform(pPostTransform);
        }

        private DrawResult DrawPageContent(APDFGraphics g, PDFContent pdfContent, BBRectangleF pRectangle, CancellationToken cancel, int pProgressID, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {
            // Returning early here leaves the graphics transform untouched.
            if (pdfContent == null)
            {
                return DrawResult.NullContentFailure;
            }

            g.ScaleTransform(UserUnit, UserUnit);
            // Example: with UserUnit 2, a 100-unit-wide clip rectangle becomes 50 content units,
            // matching the doubled scale.
            pRectangle = BBRectangleF.Scale(pRectangle, 1 / UserUnit);

            PDFUtil.Report.TimerStart("Page.Draw");
            pdfContent.Preprocess(g, pDrawParams);
            var lDocProgressReporter = DocumentProgressReporter.MigrateFromProgressID(Page, pProgressID, cancel);
      
            // The content draws itself and reports progress through a reporter derived from the
            // progress id; its result is passed straight back.
            DrawResult drawResult = pdfContent.DrawWithResult(g, pRectangle, cancel, lDocProgressReporter, pDrawParams, pauseEvent);
            PDFUtil.Report.TimerEnd("Page.Draw");
            return drawResult;
        }
        //Draw page for display
        public bool Draw(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, int pProgressID, 
            float pScale, float pBaseScale, DrawParams pDrawParams = null)
        {
            return DrawWithResult(g, pRectangle, cancel, pProgressID, pScale, pBaseScale, pDrawParams) == DrawResult.Success;
        }

        public DrawResult DrawWithResult(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, int pProgressID,
            float pScale, float pBaseScale, DrawParams pDrawParams = null, IRenderServicePrioritySync pauseEvent = null)
        {
            // Every later step reads pDrawParams, so a default instance is created when none is
            // given.
            if (pDrawParams == null)
            {
                pDrawParams = new DrawParams();
            }

            var result = DrawResult.GenericFailure;

            // An encrypted page draws only a message and counts as Success, before any
            // cancellation check or graphics state setup.
            if (IsEncrypted)
            {
                Page.DrawEncryptedMessage(g);
                return DrawResult.Success;
            }

            if (cancel.IsCancellationRequested)
            {
                return DrawResult.Cancelled;
            }

            // Lets higher-priority rendering run before this page starts its work.
            if (pauseEvent != null)
            {
                pauseEvent.YieldToHigherPriorityTasks();
            }

            //segment is straight up null
            if (pDrawParams.DrawPage && Content == null)
            {
                return DrawResult.NullContentFailure;
            }
            // Annotations are needed both when they are requested and when printing, because
            // printing draws widgets even if annotations are off.
            if (pDrawParams.DrawAnnotations || g.IsPrinting)
            {
                if (AnnotationsToDraw == null && (pDrawParams.DrawAnnotations || g.IsPrinting))
                {
                    return DrawResult.NullAnnotationsFailure;
                }
            }

            // Set only when the background was cleared to transparent because of content
            // transparency or blending. It decides whether the finally block calls
            // RemoveTransparency.
            bool lHasTransparency = false;
            //Must be outside of result checking, because it must be closed before result actions are over.
            bool lGSInitialized = false;

            try
            {
                g.InitializeGS(pScale);
                // The flag is set only after InitializeGS returns, so a failed initialisation is
                // not finalised.
                lGSInitialized = true;

                PrepareTransform(g, pScale, pBaseScale, pDrawParams.DocRotation, pDrawParams.PostTransformMatrix);

                g.ResetOptionalContentFlag();
                // Captured after the page mapping but before content drawing, so later overlays
                // can return to page space whatever the content left in the transform.
                BBMatrix lNoOpUserMatrix = g.Transform;

                bool lEditTextMode = (TextData != null && TextData.Mode == PDFTextData.TextDataModeEnum.Edit);

                // In edit mode the page is dimmed and its text suppressed, because the edited text
                // is drawn separately further down.
                if (lEditTextMode)
                {
                    pDrawParams.Dim = true;
                    pDrawParams.DimValue = 127;
                    pDrawParams.DrawText = false;
                }
                else
                {
                    // For example, a PageDimFraction of 0.5 gives 127.5, which the byte cast
                    // truncates to 127.
                    pDrawParams.DimValue = (byte)(APreferences.Keg.PageDimFraction * 255);
                }

                IPDFBrush lAnnoDimBrush = null;

                if (pDrawParams.DrawPage)
                {

                    bool lDrawTransparent = HasTransparency;
                    bool lBlending = EnableBlending;

                    // A white clear would hide whatever lies beneath, so transparent content,
                    // blending or the transparency-related flags clear to transparent instead.
                    if ((pDrawParams.ColorOverrideImageOnly || pDrawParams.DrawPageBackgroundsTransparent) || lDrawTransparent || lBlending)
                    {
                        g.ClearRectangle(BBColor.Transparent, CropBox);
                        lHasTransparency = lDrawTransparent || lBlending;
                    }
                    else
                    {
                        g.ClearRectangle(BBColor.White, CropBox);
                    }

                    if (lBlending)
                    {
                        // Blending is switched on before the content draws, so the content's blend
                        // modes apply to the cleared background.
                        g.EnableBlendMode();
                    }

                    result = DrawPageContent(g, Content, pRectangle, cancel, pProgressID, pDrawParams, pauseEvent);

                }
                else
                {
                    // Handle null draws by ahead of time setting the result to success
                    result = DrawResult.Success;
                }

                // Only a Success turns into Cancelled; an earlier failure code is kept. The same
                // rule is applied between each later layer.
                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;

                if (result == DrawResult.Success && pDrawParams.DrawTextSelection && TextData != null)
                {
                    if (lEditTextMode)
                    {

                        PDFUtil.Report.TimerStart("Page.DrawEditText");

                        try
                        {
                            // The edit text gets its own graphics state, which the finally block
                            // closes even if the draw throws.
                            g.InitializeGS(pScale);

                            // The clone is taken while DrawText is still false from edit mode.
                            // DrawText is then set back to true on pDrawParams only, and the clone
                            // is drawn undimmed and marked as not the first draw.
                            DrawParams lQuickDrawParams = pDrawParams.Clone();

                            lQuickDrawParams.Dim = false;
                            lQuickDrawParams.FirstDraw = false;

                            pDrawParams.DrawText = true;

                            // The cleanser returns a bool, so any false result is reported as
                            // GenericFailure.
                            result = TextData.EditCleanser.Draw(g, pRectangle, cancel, pProgressID, lQuickDrawParams) ?
                                DrawResult.Success : DrawResult.GenericFailure;
                        }
                        finally
                        {
                            g.FinalizeGS();
                        }

                        PDFUtil.Report.TimerEnd("Page.DrawEditText");
                    }

                    if (TextData.IsTextSelected)
                    {
                        // Selection metrics are in page space, so the transform goes back to the
                        // captured page matrix.
                        g.Transform = lNoOpUserMatrix;

                        List<PDFTextSelectionMetric> lMetrics = TextData.GetSelectedTextMetrics();

                        IPDFGraphicsPath lPath = g.CreateGraphicsPath();

                        foreach (PDFTextSelectionMetric metric in lMetrics)
                        {
                            metric.UpdateSelection(lPath);
                        }
                        lAnnoDimBrush = g.CreateBrush(GraphicUtil.SELECT_COLOR);
                        // Winding fill makes overlapping selection rectangles fill as one solid
                        // area instead of cancelling each other out.
                        lPath.FillMode = PDFFillMode.Winding;
                        g.FillPath(lAnnoDimBrush, lPath);
                        lPath.Dispose();
                    }
                }

                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;

                // The brush from the text selection is reused when it exists; otherwise one is
                // created here.
                if (result == DrawResult.Success && pDrawParams.DrawTextSelection && GenericSelections.Count > 0)
                {
                    if (lAnnoDimBrush == null)
                    {
                        lAnnoDimBrush = g.CreateBrush(GraphicUtil.SELECT_COLOR);
                    }
                    g.Transform = lNoOpUserMatrix;
                    foreach (var rect in GenericSelections)
                        g.FillRectangle(lAnnoDimBrush, rect);

                }

                // The brush is disposed once, after both selection layers have used it.
                if (lAnnoDimBrush != null)
                {
                    lAnnoDimBrush.Dispose();
                }

                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;

                if (result == DrawResult.Success && pDrawParams.DrawSpaces)
                {
                    List<Space> spaces = Spaces;
                    if (spaces != null && spaces.Count > 0)
                    {
                        g.Transform = lNoOpUserMatrix;
                        // Called only when there is at least one space to draw.
                        g.DoTransparencyChange();
                        foreach (Space lSpace in spaces)
                        {
                            lSpace.Draw(g, pRectangle, pScale, pBaseScale, true);
                        }
                    }
                }

                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;

                if (result == DrawResult.Success)
                {
                    if (pDrawParams.DrawAnnotations || g.IsPrinting)
                    {
                        IEnumerable<AnnotationDrawInfo> toDraw = AnnotationsToDraw;

                        // These filters are lazy and applied one after another. Hidden hyperlinks
                        // also drop annotations that have a batch query, an explicit list narrows
                        // the set further, and printing without annotations keeps only widgets.
                        if (!pDrawParams.ShowHyperlinks)
                        {
                            toDraw = toDraw.Where(ann => !(ann.Annotation is AnnotationHyperlink) && ann.BatchQuery == null);
                        }

                        if (pDrawParams.AnnotationsToDraw != null)
                        {
                            toDraw = toDraw.Where(ann => pDrawParams.AnnotationsToDraw.Contains(ann.Annotation));
                        }

                        // When printing we only want the widget annoations to be drawn
                        if (!pDrawParams.DrawAnnotations && g.IsPrinting)
                        {
                            toDraw = toDraw.Where(ann => ann.Annotation is AnnotationWidget);
                        }

                        g.Transform = lNoOpUserMatrix;

                        // Anti aliasing can get expensive since it is enabled by default
                        // and the rendering engine has to antialiase the lines inside annotations as well.
                        // For page content - this is mostlikely fine, but annoations could have a
                        // lot of intense path drawing which will take a lot of time to do all its antialiasing
                        if (pDrawParams.NoSmoothing)
                        {
                            // The smoothing, pixel offset and interpolation modes set here stay in
                            // effect for the XFA primitives, annotations and popups drawn below.
                            g.SmoothingMode = PDFSmoothingMode.None;
                        }
                        else
                        {
                            g.SmoothingMode = PDFSmoothingMode.AntiAlias;
                        }
                        g.PixelOffsetMode = PDFPixelOffsetMode.Half;
                        g.InterpolationMode = PDFInterpolationMode.Bilinear;

                        if (XFAPrimitives.Count > 0)
                        {
                            // A full graphics state is pushed so the crop-box clip set for XFA
                            // primitives is dropped by PopGS before the annotations draw.
                            g.PushGS(GSCloneEnum.Full);
                            foreach (var formXobj in XFAPrimitives)
                            {
                                g.IntersectClip(CropBox);
                                formXobj.Draw(g, pRectangle, pDrawParams.DocRotation, pScale, pBaseScale, false, false);
                            }
                            g.PopGS();
                        }

                        PDFUtil.Report.TimerStart("Page.Annotations");
                        // The filter chain is evaluated only here, as DrawAnnotations walks it.
                        DrawAnnotations(g, pRectangle, cancel, pScale, pBaseScale, toDraw, pDrawParams, pauseEvent);
                        PDFUtil.Report.TimerEnd("Page.Annotations");

                        bool lIsPrinting = g.IsPrinting;

                        // Popups are drawn only when printing with the PrintPopups preference or
                        // when the caller forces them.
                        if ((lIsPrinting && APreferences.Keg.PrintPopups) || pDrawParams.OverrideDrawPopups)
                        {
                            foreach (AnnotationDrawInfo adata in PopupsToDraw)
                            {
                                // In the printing case this condition also needs DrawAnnotations.
                                // When popups are forced for display, it always holds.
                                if (pDrawParams.DrawAnnotations || !g.IsPrinting)
                                {
                                    if (pauseEvent != null)
                                    {
                                        pauseEvent.YieldToHigherPriorityTasks();
                                    }
                                    if (pRectangle.IsEmpty || pRectangle.IntersectsWith(adata.Rect))
                                    {
                                        if (!adata.Hidden)
                                        {
                                            // When printing, a popup needs its Print flag; on
                                            // screen, it must not be NoView. Unlike the main
                                            // annotations, there is no CanPrint check.
                                            if ((lIsPrinting && adata.Print) == true || (!adata.NoView && !lIsPrinting))
                                            {
                                                // Popups get a fresh DrawParams that carries over
                                                // only the smoothing choice and the dim info, with
                                                // everything else left at its defaults.
                                                adata.Draw(g, cancel, pRectangle, pDrawParams.DocRotation, pScale, pBaseScale, new DrawParams()
                                                {
                                                    NoSmoothing = pDrawParams.NoSmoothing,
                                                    AnnotationDimInfo = pDrawParams.AnnotationDimInfo
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Annotation drawing may leave its own transform, so page space is
                        // restored before the graphics state is finalised.
                        g.Transform = lNoOpUserMatrix;
                    }
                }

                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;

                if(result == DrawResult.Success && pDrawParams.DrawPage)
                {
                    // The document collection is notified only after a complete successful draw
                    // that included page content.
                    Page.Document.Documents.DoPageDraw(Page);
                }
            }
            finally
            {
                // Runs on every exit after the early returns, including exceptions. Transparency
                // is removed before the graphics state is finalised.
                if (lHasTransparency)
                {
                    g.RemoveTransparency();
                }
                if (lGSInitialized)
                {
                    g.FinalizeGS();
                }
            }
            return result;
        }

        /// <summary>
        /// Only the content is released; the annotation and selection lists are left to their
        /// owners.
        /// </summary>
        public void Dispose()
        {
            Content?.Dispose();
        }
        #endregion
        #region Internal functions
        /// <summary>
        /// Walks the filtered annotations, yielding before each one so higher-priority work can
        /// run.
        /// </summary>
        private void DrawAnnotations(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, float pScale,
            float pBaseScale, IEnumerable<AnnotationDrawInfo> pAnnotationsToDraw, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {
            bool lIsPrinting = g.IsPrinting;

            foreach (AnnotationDrawInfo adata in pAnnotationsToDraw)
            {
                if (pauseEvent != null)
                {
                    pauseEvent.YieldToHigherPriorityTasks();
                }
                // An empty rectangle means the whole page is drawn. 3D annotations are drawn even
                // outside the rectangle.
                if (pRectangle.IsEmpty || pRectangle.IntersectsWith(adata.Rect) || adata.Annotation is Annotation3D)
                {
                    if (!adata.Hidden)
                    {
                        // When printing, an annotation needs both its Print flag and CanPrint. On
                        // screen, it only has to not be NoView.
                        if (((lIsPrinting && adata.Print) && adata.CanPrint) || (!adata.NoView && !lIsPrinting))
                        {
                            adata.Draw(g, cancel, pRectangle, pDrawParams.DocRotation, pScale, pBaseScale, pDrawParams, pauseEvent);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
