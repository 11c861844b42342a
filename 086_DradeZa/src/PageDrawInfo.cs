/*
 * Holds what one page needs to be drawn (content, text data, selections, spaces, XFA primitives,
 * annotation lists, page boxes and rotation) and renders it into an APDFGraphics. DrawWithResult
 * is the main path: it checks its inputs, sets up one graphics state and transform through
 * PrepareTransform, clears the background, and draws the content through DrawPageContent. It then
 * draws text selection, generic selections, spaces, XFA primitives, annotations through
 * DrawAnnotations and popups, and finally notifies the document. Between stages a Success result
 * is turned into Cancelled once cancellation is requested. The transparency flags merge content
 * and annotation renderers and decide how the background is cleared and restored.
 * PrepAndDrawAnnotations and DrawAnnotationsAndTextSelection are narrower entries that build their
 * own DrawParams.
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
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Spaces;
using DradeZa.Util;
using DradeZa.Forms.XFA.Primitives;

namespace DradeZa
{
    /// <summary>
    /// Merges the renderer flags of a page's annotations and popups; both lists must be set before
    /// any flag is read, since Any on a null list throws.
    /// </summary>
    public class PageAnnotationsDrawInfo
    {
        public List<AnnotationDrawInfo> AnnotationsToDraw;
        public List<AnnotationDrawInfo> PopupsToDraw;

        public bool HasTransparency
        {
            get
            {
                // True if any renderer in either list reports transparency; two empty lists give
                // false.
                return AnnotationsToDraw.Any(ann => ann.Renderer.HasTransparency) || 
                       PopupsToDraw.Any(ann => ann.Renderer.HasTransparency);
            }
        }
        public bool EnableBlending
        {
            get
            {
                return AnnotationsToDraw.Any(ann => ann.Renderer.EnableBlending) ||
                       PopupsToDraw.Any(ann => ann.Renderer.EnableBlending);
            }
        }
        public bool HasGSSMask
        {
            get
            {
                return AnnotationsToDraw.Any(ann => ann.Renderer.HasGSSMask) ||
                       PopupsToDraw.Any(ann => ann.Renderer.HasGSSMask);
            }
        }
    }

    public class PageDrawInfo
    {
        public Page Page { get; }

        public PDFContent Content;

        public PDFTextData TextData;

        public List<BBRectangleF> GenericSelections;
        public List<Space> Spaces;
        public List<IPDFXFAPrimitive> XFAPrimitives;

        public PageAnnotationsDrawInfo AnnotationsDrawInfo;
        /// <summary>
        /// Null while AnnotationsDrawInfo is unset; DrawWithResult fails with
        /// NullAnnotationsFailure in that case whenever annotations are requested or it is
        /// printing.
        /// </summary>
        public List<AnnotationDrawInfo> AnnotationsToDraw => AnnotationsDrawInfo?.AnnotationsToDraw;
        public List<AnnotationDrawInfo> PopupsToDraw => AnnotationsDrawInfo?.PopupsToDraw;

        /// <summary>
        /// Page rotation in degrees. Only values whose remainder mod 180 is exactly 90, such as 90
        /// and 270, swap width and height below; in C# -90 % 180 is -90, so a negative value does
        /// not swap.
        /// </summary>
        public int Rotation;

        public BBRectangleF CropBox;
        public BBRectangleF MediaBox;
        public bool IsEncrypted;
        public float UserUnit;

        /// <summary>
        /// Size as seen after page rotation: a 612 by 792 crop box at Rotation 90 gives Width 792
        /// and Height 612.
        /// </summary>
        public float Width => (Rotation % 180 == 90) ? CropBox.Height : CropBox.Width;
        public float Height => (Rotation % 180 == 90) ? CropBox.Width : CropBox.Height;

        public float MediaWidth => ((Rotation % 180 == 90) ? MediaBox.Height : MediaBox.Width);
        public float MediaHeight => ((Rotation % 180 == 90) ? MediaBox.Width : MediaBox.Height);

        /// <summary>
        /// For a quarter turn the crop box origin is swapped the same way as its size, so (10, 20)
        /// becomes (20, 10).
        /// </summary>
        public BBPointF PageOffset =>
            (Rotation % 180 == 90) ? new BBPointF(CropBox.Y, CropBox.X) : CropBox.Location;

        public BBPointF MediaOffset =>
            (Rotation % 180 == 90) ? new BBPointF(MediaBox.Y, MediaBox.X) : MediaBox.Location;

        public bool RemoveTransparencyBeforePaint => EnableBlending || HasTransparency || HasGSSMask;

        /// <summary>
        /// A missing Content or AnnotationsDrawInfo counts as false rather than throwing.
        /// </summary>
        public bool HasTransparency => (Content?.HasTransparency ?? false) || (AnnotationsDrawInfo?.HasTransparency ?? false);
        public bool EnableBlending => (Content?.EnableBlending ?? false) || (AnnotationsDrawInfo?.EnableBlending ?? false);
        public bool HasGSSMask => (Content?.HasGSSMask ?? false) || (AnnotationsDrawInfo?.HasGSSMask ?? false);

        public PageDrawInfo(Page page)
        {
            Page = page;
        }

        /// <summary>
        /// Builds the page-to-device transform. Read from the last call back to the first, a point
        /// at the crop box centre is moved to the origin, flipped in y, rotated by page plus
        /// document rotation, moved to the centre of the rotated output page, and finally scaled by
        /// the zoom. The post transform is multiplied in last, so it acts on page coordinates
        /// before everything else.
        /// </summary>
        private void PrepareTransform(APDFGraphics g, float pScale, float pBaseScale, int pDocRotation, BBMatrix pPostTransform)
        {
            float fullWidth = Width;
            float fullHeight = Height;

            // Width and Height already include the page rotation; a quarter-turn document rotation
            // swaps them again. Page 90 plus document 90 gives back the crop box width and height,
            // which matches the total of 180.
            if (pDocRotation % 180 == 90)
            {
                // Row as Column orientation.
                var temp = fullWidth;
                fullWidth = fullHeight;
                fullHeight = temp;
            }

            g.ScaleTransform(pScale, pScale);
            g.TranslateTransform(fullWidth / 2, fullHeight / 2);
            // The sum is kept in 0..359 for non-negative inputs, so 270 plus 180 gives 90.
            g.RotateTransform((Rotation + pDocRotation) % 360);

            //invert y axis
            g.ScaleTransform(1, -1);
            // Together with the next line this moves the crop box centre, (X + W/2, Y + H/2), to
            // the origin, which the earlier translation then moves to the output centre.
            g.TranslateTransform(-CropBox.X, -CropBox.Y);
            g.TranslateTransform(CropBox.Width * -.5f, CropBox.Height * -.5f);

            g.MultiplyTransform(pPostTransform);
        }

        /// <summary>
        /// Draws the page content in user units. Scaling the graphics by UserUnit and dividing the
        /// clip rectangle by it keeps the clip in the content's own coordinates: with UserUnit 2, a
        /// 100-wide clip becomes 50 wide.
        /// </summary>
        DrawResult DrawPageContent(APDFGraphics g, PDFContent pdfContent, BBRectangleF pClipRect, CancellationToken cancel, int pProgressID, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {
            if (pdfContent == null)
            {
                return DrawResult.NullContentFailure;
            }
            g.ScaleTransform(UserUnit, UserUnit);
            pClipRect = BBRectangleF.Scale(pClipRect, 1f / UserUnit);
            PDFUtil.Report.TimerStart("Page.Draw");
            pdfContent.Preprocess(g, pDrawParams);
            // The progress reporter ties the page to the caller's progress id and cancellation
            // token so the content draw can report and stop.
            DocumentProgressReporter progress = DocumentProgressReporter.MigrateFromProgressID(Page, pProgressID, cancel);
            DrawResult res = pdfContent.DrawWithResult(g, pClipRect, cancel, progress, pDrawParams, pauseEvent);
            PDFUtil.Report.TimerEnd("Page.Draw");
            return res;
        }

        /// <summary>
        /// Draws a page.
        /// Note: Page rotation occurs at the first G transform in the original code.
        /// After that transform, scale, rotate w.r.t. document, and then finally the optional scaleing by zoom factor (i.e. G.ScaleTransform(Scale, Scale) is done.
        /// For flexibility, this method was reorganized.  In this method, the initial G transform will be the identity for the first graphics state - no page rotation
        /// or document rotation or document scale is applied. The page rotation will be done. Then, between page rotation and the optional scaling by zoom factor,
        /// the client may specify a post transform matrix with which to pre-concatenate before the scale occurs.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pClipRect"></param>
        /// <param name="cancel"></param>
        /// <param name="pProgressID"></param>
        /// <param name="pScale">
        /// The page zoom.
        /// </param>
        /// <param name="pBaseScale"></param>
        /// <param name="pDrawParams"></param>
        /// <returns>
        /// False if drawing did not succeed (for example, because it was cancelled);
        /// otherwise, true.
        /// </returns>
        public bool Draw(APDFGraphics g, BBRectangleF pClipRect, CancellationToken cancel, int pProgressID, float pScale, float pBaseScale, DrawParams pDrawParams = null)
        {
            return DrawWithResult(g, pClipRect, cancel, pProgressID, pScale, pBaseScale, pDrawParams) == DrawResult.Success;
        }

        /// <summary>
        /// Runs every drawing stage in a fixed order and returns the first non-success result;
        /// later stages run only while the result is still Success.
        /// </summary>
        public DrawResult DrawWithResult(APDFGraphics g, BBRectangleF pClipRect, CancellationToken cancel, int pProgressID, float pScale, float pBaseScale, DrawParams pDrawParams = null, IRenderServicePrioritySync pauseEvent = null)
        {
            // The params object is changed below (DimParams and DrawText), so a caller-supplied
            // instance carries those changes after the call.
            if (pDrawParams == null)
            {
                pDrawParams = new DrawParams();
            }

            DrawResult result = DrawResult.GenericFailure;
            // Encrypted pages draw only the message and count as success; no graphics state is
            // initialized and no other stage runs.
            if (IsEncrypted)
            {
                Page.DrawEncryptedMessage(g);
                return DrawResult.Success;
            }
            if (cancel.IsCancellationRequested)
            {
                return DrawResult.Cancelled;  
            }

            // Lets higher-priority work run before this page starts.
            if (pauseEvent != null)
            {
                pauseEvent.YieldToHigherPriorityTasks();
            }

            // These checks run before any graphics state is opened, so their early returns need no
            // cleanup.
            if (pDrawParams.DrawPage && Content == null)
            {
                return DrawResult.NullContentFailure;
            }

            // Printing needs the annotation list even when DrawAnnotations is off, because widgets
            // are still printed below.
            if (pDrawParams.DrawAnnotations || g.IsPrinting)
            {
                if (AnnotationsToDraw == null)
                {
                    return DrawResult.NullAnnotationsFailure;
                }
            }

            // Both flags are read in the finally block, so cleanup only undoes what was actually
            // set up.
            bool removeTransparentBackground = false, shouldCloseGraphics = false;
            try
            {
                // With SkipInitPageGraphics the caller owns the graphics state and transform; this
                // method then never calls FinalizeGS for it.
                if (!pDrawParams.SkipInitPageGraphics)
                {
                    // G initialization:  Setting up a single GS - enough to handle the entire transform below.
                    // Page specific settings, like the ClipRect and the smoothing, interpolation modes are set in the page draw routines.
                    // At this point then, we have a clean slate for drawing this page with G.

                    g.InitializeGS(pScale);
                    shouldCloseGraphics = true;

                    PrepareTransform(g, pScale, pBaseScale, pDrawParams.DocRotation, pDrawParams.PostTransformMatrix);
                }

                // Reset buffered OCGs
                g.ResetOptionalContentFlag();

                // Captured after the page transform, so later stages can return to page
                // coordinates after content or other drawing has changed the transform.
                BBMatrix defTransform = g.Transform;
                var hasEdits = TextData != null && TextData.Mode == PDFTextData.TextDataModeEnum.Edit;

                // In edit mode the page content is dimmed at value 127 and its text is not drawn,
                // so the edited text drawn later by EditCleanser stands out over a faded page.
                if (hasEdits)
                {
                    pDrawParams.DimParams.DimType = DimType.ValueBased;
                    pDrawParams.DimParams.Value = 127;
                    pDrawParams.DrawText = false;
                }
                else
                {
                    // The preference fraction is mapped to 0..255 and truncated by the cast: 0.5
                    // gives 127.5, stored as 127.
                    pDrawParams.DimParams.Value = (byte)(APreferences.Keg.PageDimFraction * 255);
                }

                if (pDrawParams.DrawPage)
                {
                    var transparencyEnabled = HasTransparency;
                    var blendEnabled = EnableBlending;
                    
                    // When transparency, blending or these options apply, the page is cleared to
                    // transparent only if RemoveTransparentBackground is set, and otherwise not
                    // cleared at all; in every other case it is painted opaque white.
                    if (pDrawParams.ColorOverrideImageOnly || pDrawParams.DrawPageBackgroundsTransparent || transparencyEnabled || blendEnabled)
                    {
                        if (pDrawParams.RemoveTransparentBackground)
                        {
                            g.ClearRectangle(BBColor.Transparent, CropBox);
                        }

                        // Set only when real transparency or blending is present, not for the two
                        // options alone; the finally block then flattens the result onto white.
                        removeTransparentBackground = (transparencyEnabled || blendEnabled) && pDrawParams.RemoveTransparentBackground;
                    }
                    else
                    {
                        g.ClearRectangle(BBColor.White, CropBox);
                    }

                    // Blend mode must be on before the content is drawn for blend modes in it to
                    // take effect.
                    if (blendEnabled)
                    {
                        g.EnableBlendMode();
                    }

                    result = DrawPageContent(g, Content, pClipRect, cancel, pProgressID, pDrawParams, pauseEvent);
                }
                else
                {
                    // Skipping the page content still counts as success, so the overlay stages
                    // below still run.
                    result = DrawResult.Success;
                }

                // One selection brush is shared by text and generic selections and disposed once
                // after both.
                IPDFBrush brush = null;
                // Only a Success result is turned into Cancelled; an earlier failure is kept as it
                // is.
                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;
                if (result == DrawResult.Success)
                {
                    if (pDrawParams.DrawTextSelection && TextData != null)
                    {
                        if (hasEdits)
                        {
                            PDFUtil.Report.TimerStart("Page.DrawEditText");
                            try
                            {
                                // Edit text gets its own graphics state with dimming off; the
                                // finally block closes that state even if drawing throws.
                                g.InitializeGS(pScale);
                                var drawParams = pDrawParams.Clone();
                                drawParams.DimParams.DimType = DimType.None;
                                drawParams.FirstDraw = false;

                                // Restores the DrawText flag that edit mode cleared above on the
                                // caller's params.
                                pDrawParams.DrawText = true;
                                // The boolean result of the edit draw replaces the content result.
                                result = TextData.EditCleanser.Draw(g, pClipRect, cancel, pProgressID, drawParams) ? DrawResult.Success : DrawResult.GenericFailure;

                            }
                            finally
                            {
                                g.FinalizeGS();
                            }
                            PDFUtil.Report.TimerEnd("Page.DrawEditText");
                        }
                        // Every selected metric adds its shape to one path, which is filled once
                        // with the winding rule; where pieces overlap, the area is painted only
                        // once, so a see-through select color does not darken there.
                        if (TextData.IsTextSelected)
                        {
                            g.Transform = defTransform;
                            List<PDFTextSelectionMetric> selectionList = TextData.GetSelectedTextMetrics();
                            IPDFGraphicsPath path = g.CreateGraphicsPath();
                            foreach (PDFTextSelectionMetric item in selectionList)
                            {
                                item.UpdateSelection(path);
                            }
                            brush = g.CreateBrush(GraphicUtil.SELECT_COLOR);
                            path.FillMode = PDFFillMode.Winding;
                            g.FillPath(brush, path);
                            path.Dispose();
                        }
                    }
                }

                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;
                // GenericSelections must be set whenever text selection is drawn, since its Count
                // is read without a null check.
                if (result == DrawResult.Success && pDrawParams.DrawTextSelection && GenericSelections.Count > 0)
                {
                    if (brush == null)
                    {
                        brush = g.CreateBrush(GraphicUtil.SELECT_COLOR);
                    }
                    g.Transform = defTransform;
                    foreach (BBRectangleF rect in GenericSelections)
                    {
                        g.FillRectangle(brush, rect);
                    }
                }

                brush?.Dispose();
                

                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;

                // Spaces are drawn in page coordinates after a transparency change on the
                // graphics; a null or empty list draws nothing.
                if (result == DrawResult.Success && pDrawParams.DrawSpaces)
                {
                    List<Space> spaces = Spaces;
                    if (spaces != null && spaces.Count > 0)
                    {
                        g.Transform = defTransform;
                        g.DoTransparencyChange();
                        foreach (Space space in spaces)
                        {
                            space.Draw(g, pClipRect, pScale, pBaseScale, true);
                        }
                    }
                }

                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;

                if (result == DrawResult.Success)
                {
                    if (pDrawParams.DrawAnnotations || g.IsPrinting)
                    {
                        // The filters below are lazy LINQ and are applied in order each time the
                        // sequence is enumerated. DrawAnnotations enumerates it once more when
                        // ghosts of hidden annotations are drawn.
                        IEnumerable<AnnotationDrawInfo> pageAnnotations = AnnotationsToDraw;

                        if (!pDrawParams.ShowHyperlinks)
                        {
                            // With hyperlinks hidden, both hyperlink annotations and any item
                            // carrying a BatchQuery are removed.
                            pageAnnotations = pageAnnotations.Where(ann =>
                            {
                                if (ann.Annotation is AnnotationHyperlink)
                                {
                                    return false;
                                }

                                if (ann.BatchQuery != null)
                                {
                                    return false;
                                }

                                return true;
                            });
                        }

                        if (pDrawParams.AnnotationsToDraw != null)
                        {
                            // Restricts drawing to the caller's annotation list, matched by
                            // Contains on each annotation.
                            pageAnnotations = pageAnnotations.Where(ann => pDrawParams.AnnotationsToDraw.Contains(ann.Annotation));
                        }

                        // We are not supposed to draw annotations, not a problem, but we still need to
                        // draw widgets with custom appearance streams.
                        if (!pDrawParams.DrawAnnotations && g.IsPrinting)
                        {
                            // When printing without annotations, only widgets remain.
                            pageAnnotations = pageAnnotations.Where(ann => ann.Annotation is AnnotationWidget);
                        }

                        g.Transform = defTransform;
                        if (pDrawParams.NoSmoothing)
                        {
                            g.SmoothingMode = PDFSmoothingMode.None;
                        }
                        else
                        {
                            g.SmoothingMode = PDFSmoothingMode.AntiAlias;
                        }

                        g.PixelOffsetMode = PDFPixelOffsetMode.Half;
                        g.InterpolationMode = PDFInterpolationMode.Bilinear;

                        // XFAPrimitives must be set here. Each primitive is clipped to the crop
                        // box inside a pushed full graphics state; popping it after the loop keeps
                        // that clip off the annotations. Repeating the same intersection each time
                        // leaves the clip unchanged.
                        if (XFAPrimitives.Count > 0)
                        {
                            g.PushGS(GSCloneEnum.Full);
                            foreach (IPDFXFAPrimitive primitive in XFAPrimitives)
                            {
                                g.IntersectClip(CropBox);
                                primitive.Draw(g, pClipRect, pDrawParams.DocRotation, pScale, pBaseScale, false, false);
                            }
                            g.PopGS();
                        }

                        PDFUtil.Report.TimerStart("Page.Annotations");
                        DrawAnnotations(g, pClipRect, cancel, pScale, pBaseScale, pageAnnotations, pDrawParams, pauseEvent);
                        PDFUtil.Report.TimerEnd("Page.Annotations");

                        var isPrinting = g.IsPrinting;
                        // Popups are drawn when printing with the PrintPopups preference on, or
                        // whenever OverrideDrawPopups is set.
                        if ((isPrinting && APreferences.Keg.PrintPopups) || pDrawParams.OverrideDrawPopups)
                        {
                            foreach (AnnotationDrawInfo popupDrawInfo in PopupsToDraw)
                            {
                                // Printing without annotations skips every popup.
                                if (!pDrawParams.DrawAnnotations && g.IsPrinting)
                                    continue;

                                if (pauseEvent != null)
                                {
                                    pauseEvent.YieldToHigherPriorityTasks();
                                }

                                // An empty clip rectangle means no culling; otherwise popups
                                // outside it are skipped.
                                if (!pClipRect.IsEmpty && !pClipRect.IntersectsWith(popupDrawInfo.Rect))
                                    continue;

                                if (popupDrawInfo.Hidden)
                                    continue;

                                // Printing needs the Print flag; screen drawing needs NoView off.
                                // Unlike annotations, popups are not also checked for CanPrint.
                                if ((isPrinting && popupDrawInfo.Print) || (!popupDrawInfo.NoView && !isPrinting))
                                {
                                    // Popups get fresh params that carry only the smoothing and
                                    // dim info, so every other option is at its default.
                                    popupDrawInfo.Draw(g, cancel, pClipRect, pDrawParams.DocRotation, pScale, pBaseScale, new DrawParams() { NoSmoothing = pDrawParams.NoSmoothing, AnnotationDimInfo = pDrawParams.AnnotationDimInfo });
                                }
                            }
                        }

                        g.Transform = defTransform;
                    }
                }

                result = cancel.IsCancellationRequested && result == DrawResult.Success ? DrawResult.Cancelled : result;
                if (result == DrawResult.Success)
                {
                    if (pDrawParams.DrawPage)
                    {
                        // The document is told of the draw only after a fully successful run that
                        // included the page content.
                        Page.Document.Documents.DoPageDraw(Page);
                    }
                }
            }
            // Graphics routines should be throwing exceptions and leaving us in a bad state.  Probably not a good idea to swallow / ignore them.
            finally
            {
                // Transparency is flattened onto white before the graphics state is closed, and
                // only when that state was opened here, if it was.
                if (removeTransparentBackground)
                {
                    g.RemoveTransparency(BBColor.White);
                }

                if (shouldCloseGraphics)
                {
                    g.FinalizeGS();
                }
            }

            return result;
        }

        /// <summary>
        /// Draws the given markups alone (no page content, selection or spaces) over what g holds,
        /// in this page's transform at the given document rotation and zoom.
        /// </summary>
        public void PrepAndDrawAnnotations(APDFGraphics g, BBRectangleF pClipRect, CancellationToken cancel, int pDocRotation, float pScale, float pBaseScale, IEnumerable<AnnotationDrawInfo> pAnnotationsToDraw)
        {
            // Always opens its own graphics state and transform, using the default post transform
            // of a new DrawParams. It does no hyperlink filtering and reports no cancellation
            // result.
            DrawParams drawParams = new DrawParams()
            {
                DocRotation = pDocRotation,
                DrawPage = false,
                DrawAnnotations = true,
            };
            g.InitializeGS(pScale);
            try
            {
                PrepareTransform(g, pScale, pBaseScale, pDocRotation, drawParams.PostTransformMatrix);
                g.SmoothingMode = PDFSmoothingMode.AntiAlias;
                g.PixelOffsetMode = PDFPixelOffsetMode.Half;
                g.InterpolationMode = PDFInterpolationMode.Bilinear;
                DrawAnnotations(g, pClipRect, cancel, pScale, pBaseScale, pAnnotationsToDraw, drawParams);
            }
            finally
            {
                g.FinalizeGS();
            }
        }

        /// <summary>
        /// Draws the given markups with the text selection (and the spaces, if asked) over what g
        /// holds, without the page content.
        /// </summary>
        /// <returns>true if text of the page is selected</returns>
        public bool DrawAnnotationsAndTextSelection(APDFGraphics g, BBRectangleF pClipRect, CancellationToken cancel, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawSpaces, List<Annotation> pAnnotationsToDraw)
        {
            // Goes through DrawWithResult with the page content off, so Content may be null, but a
            // null annotation list ends the draw before anything is drawn. The draw result is
            // discarded; only the selection state is returned.
            DrawParams drawParams = new DrawParams()
            {
                DocRotation = pDocRotation,
                DrawPage = false,
                DrawAnnotations = true,
                DrawTextSelection = true,
                DrawSpaces = pDrawSpaces,
                AnnotationsToDraw = pAnnotationsToDraw,
            };
            DrawWithResult(g, pClipRect, cancel, pProgressID, pScale, pBaseScale, drawParams);
            return TextData != null && TextData.IsTextSelected;
        }

        public void Dispose()
        {
            if (Content != null)
            {
                Content.Dispose();
            }
        }

        /// <summary>
        /// Marks every annotation as dimmed with factor 0.3; it is used only for ghosts of hidden
        /// annotations.
        /// </summary>
        private class DimAll : IAnnotationDimInfo
        {
            public bool AnnotationIsDimmed(Annotation pAnnotation) => true;

            public float AnnotationDimFactor(Annotation pAnnotation) => 0.3f;
        }

        /// <summary>
        /// Draw each annotation in pAnnotationsToDraw.
        /// </summary>
        /// <param name="g">The PDFgraphics object into which we are drawing the page.</param>
        /// <param name="pRectangle"></param>
        /// <param name="cancel"></param>
        /// <param name="pScale">
        /// Zoom factor.
        /// </param>
        /// <param name="pBaseScale"></param>
        /// <param name="pAnnotationsToDraw"></param>
        /// <param name="pDrawParams"></param>
        /// <param name="pauseEvent"></param>
        private void DrawAnnotations(APDFGraphics g, BBRectangleF pRectangle, CancellationToken cancel, float pScale, float pBaseScale, IEnumerable<AnnotationDrawInfo> pAnnotationsToDraw, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null)
        {
            // For each item: yield, cull by the clip rectangle, test visibility, then draw it
            // normally or, if hidden, as a ghost.
            bool printing = g.IsPrinting;
            foreach (var infoItem in pAnnotationsToDraw)
            {
                if (pauseEvent != null)
                {
                    pauseEvent.YieldToHigherPriorityTasks();
                }

                // 3D annotations are never culled by the clip rectangle, and an empty rectangle
                // culls nothing.
                if (pRectangle.IsEmpty || pRectangle.IntersectsWith(infoItem.Rect) || infoItem.Annotation is Annotation3D)
                {
                    // Printing requires both Print and CanPrint; screen drawing requires NoView
                    // off.
                    if ((printing && infoItem.Print && infoItem.CanPrint) || (!infoItem.NoView && !printing))
                    {
                        if (!infoItem.Hidden)
                        {
                            infoItem.Draw(g, cancel, pRectangle, pDrawParams.DocRotation, pScale, pBaseScale, pDrawParams, pauseEvent);
                        }
                        else if (pDrawParams.DrawHiddenDimmed && infoItem.DrawGhost)
                        {
                            // A hidden item that has DrawGhost set is drawn through a cloned
                            // params object, fully dimmed and transparent at value 144.
                            var annotationDimDrawParams = pDrawParams.Clone();
                            annotationDimDrawParams.AnnotationDimInfo = new DimAll();
                            annotationDimDrawParams.DimParams.DimType = DimType.Transparent;
                            annotationDimDrawParams.DimParams.Value = 144;
                            infoItem.Draw(g, cancel, pRectangle, pDrawParams.DocRotation, pScale, pBaseScale, annotationDimDrawParams, pauseEvent);
                        }
                    }
                }
            }
            // A second pass draws every hidden item with DrawGhost again at value 32, without the
            // clip or visibility tests of the loop above. Items already ghosted in that loop are
            // therefore drawn a second time.
            if (pDrawParams.DrawHiddenDimmed)
            {
                var annotationDimDrawParams = pDrawParams.Clone();
                annotationDimDrawParams.AnnotationDimInfo = new DimAll();
                annotationDimDrawParams.DimParams.DimType = DimType.Transparent;

                var hiddenItems = pAnnotationsToDraw.Where(a => a.Hidden && a.DrawGhost);
                foreach (var infoItem in hiddenItems)
                {
                    annotationDimDrawParams.DimParams.Value = 32;
                    infoItem.Draw(g, cancel, pRectangle, pDrawParams.DocRotation, pScale, pBaseScale, annotationDimDrawParams, pauseEvent);
                }
            }
        }        
    }
}
