/*
 * Rotates a page, loads and draws its content, text selection, spaces, annotations and popups onto
 * an APDFGraphics surface, hit-tests annotations for pointer input, and tears the page state down.
 * The Draw, DrawAnnotations and DrawAnnotationsAndTextSelection overloads each build a DrawParams
 * and forward to the twelve-argument Draw. That Draw takes the document's cCacheLock and then
 * m_oDrawLock, the same order used by LoadContents and DrawAnnotation. Content loads step by step:
 * each load or draw pass calls m_oItems.LoadNextPageInfo once until it reports completion into
 * m_bRenderingDone, and only then is page content painted. Cancellation state lives in
 * m_bAbortDrawing and the flags on m_oItems; AbortDrawing sets it and ResetAbortDrawing clears it
 * at the start of each pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Fonts.TextData;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Spaces;
using DradeZa.Remote;
using DradeZa.Util;

namespace DradeZa {
    public partial class Page : DocObject {

        #region Page Rotation

        /// <summary>
        /// P - Clockwise Degree Rotate
        /// </summary>
        public void RotateBy(int pDegrees) {
            int rotValue = 0;

            // Integer division truncates toward zero, so 135 becomes 90 and -135 becomes -90,
            // while anything between -89 and 89 becomes 0 and adds no rotation.
            pDegrees = (pDegrees / 90)*90; // restrict anywhere other than 90 increments

            // C# keeps the dividend's sign in %, so a current rotation of 0 plus -90 gives -90,
            // which the next step turns into 270; a current 270 plus 180 gives 450 % 360 = 90.
            rotValue = ((pDegrees + m_iPageRotation) % 360);

            if (rotValue < 0) {
                rotValue += 360;
            }

            // The cache, dictionary, thumbnail and annotation updates run only on a real change,
            // so rotating by 360 or by a value truncated to 0 does nothing.
            if (rotValue != m_iPageRotation) {
                m_iPageRotation = rotValue;

                // Invalidate the drawing cache.
                m_oDoc.UpdateCachedRenderings(this.iPID);

                // The page dictionary's Rotate entry gets the same normalized value as
                // m_iPageRotation, so the two stay in step.
                m_oDictionary["Rotate"] = new PDFNumber(m_iPageRotation);

                // The thumbnail is unloaded and disposed under m_oThumbLock, the lock Dispose also
                // uses, so the picture at the old orientation is dropped.
                lock (m_oThumbLock) {
                    UnloadThumbnail();

                    if (m_oPageThumb != null) {
                        m_oPageThumb.Dispose();
                        m_oPageThumb = null;
                    }
                }
                // Rotate any annotations that need it.
                foreach (var annot in m_lAnnotations) {
                    // Each annotation rebuilds its control points from its own ControlPointData
                    // after the page rotation has already been updated.
                    annot.DefineControlPoints(annot.ControlPointData, true);
                }
                DeleteThumbnail();
                // re-render the thumbnail eventually
                m_oDoc.PageChanged();
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// True if a stop of the current draw has been requested
        /// </summary>
        internal bool AbortDrawingRequested {
            // Set by AbortDrawing without taking any lock, and cleared by ResetAbortDrawing.
            get { return m_bAbortDrawing; }
        }

        /// <summary>
        /// Call the AbortDrawing method to stop the draw at the next checkpoint
        /// </summary>
        /// <param name="pAbortLoad">true for the loading loop to quit as well, false otherwise</param>
        public void AbortDrawing(bool pAbortLoad)
        {
            // With no content items there is nothing to cancel, so the call does nothing and
            // m_bAbortDrawing keeps its value.
            if (m_oItems != null) {
                m_bAbortDrawing = true;
                if (pAbortLoad) {
                    // CancelAll stops loading as well as drawing; the early return means
                    // CancelDraw is set only when loading may go on.
                    m_oItems.CancelAll = true;
                    return;
                }
                else {
                    m_oItems.CancelDraw = true;
                }
            }
        }

        /// <summary>
        /// Cancels only the text content item of m_oItems and leaves the page's own abort flags
        /// alone; it does nothing when either object is null.
        /// </summary>
        public void AbortLoadText()
        {
            if (m_oItems != null && m_oItems.ContentItem != null) {
                m_oItems.ContentItem.CancelAll = true;
            }
        }

        /// <summary>
        /// Call this method to reset the AbortDrawing flag
        /// </summary>
        /// <returns>true of the reset actually happened, false otherwise</returns>
        public bool ResetAbortDrawing()
        {
            // TryEnter makes the reset skip and return false while another thread holds
            // m_oDrawLock. Monitor locks are reentrant, so LoadContents and Draw, which already
            // hold the lock, always get true.
            if (Monitor.TryEnter(m_oDrawLock)) {
                m_bAbortDrawing = false;
                if (m_oItems != null) {
                    // Only CancelAll is cleared here; CancelDraw keeps whatever value
                    // AbortDrawing(false) gave it.
                    m_oItems.CancelAll = false;
                }
                Monitor.Exit(m_oDrawLock);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reports the CancelDraw flag, which only AbortDrawing(false) sets; false when no content
        /// items exist.
        /// </summary>
        public bool IsDrawingAborted()
        {
            return (m_oItems != null && m_oItems.CancelDraw);
        }

        /// <summary>
        /// Synchronously loads the page 
        /// </summary>        
        internal bool LoadContents(int pProgressID, bool pWithSideEffects) {
            // Same lock order as Draw, document cache lock first and page draw lock second, so the
            // two methods never take them in opposite order.
            lock (m_oDoc.cCacheLock) {
                lock (m_oDrawLock) {
                    this.ResetAbortDrawing();

                    this.SetProgressID(pProgressID);

                    // ReadyToDraw is true only when the document still needs a password; with null
                    // graphics it paints nothing, and the page is left unloaded, returning false.
                    if (this.ReadyToDraw(null)) {
                        // Do nothing
                        return false;
                    }
                    else if (m_bAbortDrawing) {
                        // Catches an abort requested from another thread between the reset and
                        // this check, since AbortDrawing takes no lock.
                        return false;
                    }
                    ResetAbortDrawing();

                    // If the page has not already been loaded, populate it now.
                    if (m_bStartedLoad == false && m_bRenderingDone == false) {
                        m_bStartedLoad = true;
                        m_oDoc.Documents.PageStartedLoad(this);
                    }
                    else if (m_bStartedLoad) {
                        PDFUtil.Report.RedundantPageLoad(+1);
                    }

                    // Load the page content.
                    if (m_oItems != null && !m_bRenderingDone) {
                        // Each call advances loading by one step; LoadNextPageInfo returns true
                        // when the page is fully loaded, and the !m_bRenderingDone guard makes
                        // PageEndLoad fire once per completed load.
                        m_bRenderingDone = m_oItems.LoadNextPageInfo(pProgressID);
                        if (m_bRenderingDone) {
                            m_oDoc.Documents.PageEndLoad(this);
                        }
                    }

                    // Check if the page finished loading
                    if (m_bRenderingDone) {
                        // Clearing m_bStartedLoad after completion stops later calls from being
                        // counted as redundant loads.
                        m_bStartedLoad = false;
                    }

                    // Load the annotations.
                    if (!m_bLoadedAnnotations) {
                        // Annotations are loaded at most once while m_bLoadedAnnotations stays
                        // true.
                        LoadAnnotations(false);
                    }

                    if (pWithSideEffects) {
                        try {
                            // With side effects the page and its annotations are drawn at scale
                            // 0.08 into a throwaway 10x10 ARGB bitmap through a PrintAndAlphaTest
                            // graphics object; any exception from that draw is swallowed, so the
                            // method still returns true.
                            Bitmap bmap = new Bitmap(10, 10, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                            APDFGraphics g = APDFGraphics.FromImage(bmap, APDFGraphicsType.PrintAndAlphaTest);
                            // This Draw takes the same two locks again, which Monitor allows on
                            // the thread that already holds them.
                            this.Draw(g, pProgressID, 0.08f, 1f, true, false);
                            g.Dispose();
                            bmap.Dispose();
                        }
                        catch { }
                    }
                    // True means a load step ran, not that loading has finished; m_bRenderingDone
                    // tells whether it has.
                    return true;
                }
            }
        }

        /// <summary>
        /// Draws the whole page with RectangleF.Empty, which the full Draw treats as matching every
        /// annotation, with no document rotation, page content on, and no popup override, text
        /// selection or spaces.
        /// </summary>
        public bool Draw(APDFGraphics g, int pProgressID, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage) {

            DrawParams drawParams = DrawParams.Page(pDimPage, false, false);
            return Draw(g, RectangleF.Empty, pProgressID, 0, pScale, pBaseScale, true, pDrawAnnotations, false,false, drawParams,false);
        }

        /// <summary>
        /// Same as the overload above but limited to pRectangle, which the full Draw passes to
        /// content drawing and uses to pick annotations that intersect it.
        /// </summary>
        public bool Draw(APDFGraphics g, RectangleF pRectangle, int pProgressID, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage)
        {
            DrawParams drawParams = DrawParams.Page(pDimPage, false, false);
            return Draw(g, pRectangle, pProgressID, 0, pScale, pBaseScale, true, pDrawAnnotations, false,false, drawParams,false);
        }


        /// <summary>
        /// The only overload in this group that forwards pDrawSpaces; when it is true,
        /// pDrawAnnotations must be false to satisfy the debug assertions in the full Draw.
        /// </summary>
        public bool Draw(APDFGraphics g, RectangleF pRectangle, int pProgressID, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage, bool pDrawSpaces)
        {
            DrawParams drawParams = DrawParams.Page(pDimPage, false, false);
            return Draw(g, pRectangle, pProgressID, 0, pScale, pBaseScale, true, pDrawAnnotations, false, false, drawParams, pDrawSpaces);
        }


        /// <summary>
        /// Adds a document rotation on top of the page's own rotation; values where pDocRotation %
        /// 180 is 90, such as 90 or 270, swap the display width and height.
        /// </summary>
        public bool Draw(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage)
        {
            DrawParams drawParams = DrawParams.Page(pDimPage, false, false);
            return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, true, pDrawAnnotations, false,false, drawParams,false);
        }

        /// <summary>
        /// pNoClip is stored in the DrawParams used for the content draw.
        /// </summary>
        public bool Draw(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage, bool pNoClip)
        {
            DrawParams drawParams = DrawParams.Page(pDimPage, pNoClip, false);
            return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, true, pDrawAnnotations, false,false, drawParams,false);
        }

        /// <summary>
        /// pOverrideDrawPopups makes the full Draw paint popups even when not printing.
        /// </summary>
        public bool Draw(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDimPage, bool pNoClip)
        {
            DrawParams drawParams = DrawParams.Page(pDimPage, pNoClip, false);
            return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, true, pDrawAnnotations, pOverrideDrawPopups,false, drawParams,false);
        }

        /// <summary>
        /// pNoSmoothing goes into DrawParams and also turns antialiasing off for the annotations
        /// and popups.
        /// </summary>
        public bool Draw(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDimPage, bool pNoClip, bool pNoSmoothing) {
            DrawParams drawParams = DrawParams.Page(pDimPage, pNoClip, pNoSmoothing);
            return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, true, pDrawAnnotations, pOverrideDrawPopups, false, drawParams, false);
        }

        /// <summary>
        /// For callers that build their own DrawParams; spaces are never drawn through this
        /// overload.
        /// </summary>
        public bool Draw(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawPage, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection, DrawParams pDrawParams) {
            return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, pDrawPage, pDrawAnnotations, pOverrideDrawPopups, pDrawTextSelection, pDrawParams, false);
        }



        /// <summary>
        /// Draw this page based on its current state.
        /// </summary>
        /// <returns></returns>
        public bool Draw(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawPage, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection, DrawParams pDrawParams , bool pDrawSpaces) {

            // Document cache lock first, page draw lock second, matching LoadContents and
            // DrawAnnotation.
            lock (m_oDoc.cCacheLock) {
                lock (m_oDrawLock) {
                    bool bDrawComplete = false;

                    // Spaces may only be drawn together with page content and without popups, text
                    // selection or annotations; these checks run only in debug builds.
                    Debug.Assert(!pDrawSpaces ||pDrawPage);
                    Debug.Assert(!pDrawSpaces || !pOverrideDrawPopups);
                    Debug.Assert(!pDrawSpaces || !pDrawTextSelection);
                    Debug.Assert(!pDrawSpaces || !pDrawAnnotations);

                    try {
                        // Held true for the whole draw and cleared in the finally block, so early
                        // returns and exceptions also reset it.
                        m_bDontPaintDefaultAppearance = true;
                        // Reset the values used for cancelling
                        ResetAbortDrawing();
                        SetProgressID(pProgressID);

                        // For a password-protected document the encrypted-document message is
                        // painted onto g and true is returned without drawing anything else; the
                        // finally block still finalizes g.
                        if (this.ReadyToDraw(g)) {
                            // Do nothing
                            return true;
                        }

                        // Check abort status
                        if (m_bAbortDrawing) {
                            // Catches an abort that another thread set without a lock after the
                            // reset above.
                            return false;
                        }
                        ResetAbortDrawing();

                        // Paired with the FinalizeGS in the finally block, which runs on every
                        // exit path.
                        g.InitializeGS(pScale);

                        float iDisplayW = this.Width;
                        float iDisplayH = this.Height;


                        // A quarter-turn document rotation swaps the display size, so a 612x792
                        // page drawn at 90 degrees becomes 792 wide and 612 tall; -90 gives -90
                        // here and does not swap.
                        if ((pDocRotation % 180) == 90) {
                            float tmp;
                            tmp = iDisplayW;
                            iDisplayW = iDisplayH;
                            iDisplayH = tmp;
                        }

                        Matrix savedMatrix = g.Transform;

                        g.ScaleTransform(pScale, pScale);
                        g.PushState();

                        // Read bottom-up, the chain moves the media box centre to the origin,
                        // flips y because PDF y grows upward, rotates, then moves to the display
                        // centre. For a 612x792 box at the origin and no rotation, the point (0,0)
                        // goes to (-306,-396), then (-306,396), then (0,792), the bottom-left in
                        // device units before pScale.
                        g.TranslateTransform(iDisplayW / 2f, iDisplayH / 2f);
                        // Combined rotation wraps at 360: a page rotation of 270 with a document
                        // rotation of 180 gives 450 % 360 = 90.
                        g.RotateTransform((m_iPageRotation + pDocRotation) % 360);
                        g.ScaleTransform(1f, -1f);
                        g.TranslateTransform(-m_rMediaBox.X, -m_rMediaBox.Y);

                        // Handle the 0 rotation translation.
                        g.TranslateTransform(m_rMediaBox.Width / -2f, m_rMediaBox.Height / -2f);

                        // Snapshot taken before m_fPageScale is applied; selections, spaces,
                        // annotations and popups are all drawn in this matrix, so the page scale
                        // does not affect them.
                        Matrix pageMatrix = g.Transform;

                        // Text editing is active only when text data exists and is in Edit mode.
                        bool bEditingText = m_oPDFTextData != null && m_oPDFTextData.Mode == PDFTextData.TextDataModeEnum.Edit;

                        // Editing forces dimming on, but a dim requested by the caller is never
                        // turned off.
                        pDrawParams.Dim = pDrawParams.Dim ? true : bEditingText;
                        // The dim fraction is scaled to a byte and truncated: while editing, 0.50
                        // * 255 = 127.5 becomes 127; otherwise the page dim preference is used.
                        pDrawParams.DimValue = (Byte)((((bEditingText == false) ? (PreferenceKeg.PageDimFraction) : ((float)0.50)) * 255.0f));
                        // Page content is drawn with DrawText off while text is being edited; the
                        // edited text is drawn on its own further down.
                        pDrawParams.DrawText = bEditingText == false;

                        // With pDrawPage false, as in the DrawAnnotations overloads, content is
                        // skipped and bDrawComplete is set true so the overlays still draw.
                        if (pDrawPage) {
                            // Carry out the first draw.
                            if (m_bStartedLoad == false && m_bRenderingDone == false) {
                                m_bStartedLoad = true;
                                DateTime now = DateTime.Now;
                                m_oDoc.Documents.PageStartedLoad(this);
                            }
                            else if (m_bStartedLoad) {
                                PDFUtil.Report.RedundantPageLoad(+1);
                            }

                            if (m_oItems != null) {
                                if (m_bRenderingDone == false) {
                                    m_bRenderingDone = m_oItems.LoadNextPageInfo(pProgressID);
                                    if (m_bRenderingDone) {
                                        this.m_oDoc.Documents.PageEndLoad(this);
                                    }
                                }
                                if (m_bRenderingDone) {
                                    // Only buffered GDI and DirectX surfaces are cleared. Buffered
                                    // GDI clears to transparent when the document or page calls
                                    // for see-through backgrounds, transparency or blending, and
                                    // to white otherwise; DirectX always clears to white.
                                    if (g is PDFGraphicsGDIBuffered) {
                                        // let the page know what to erase the buffer to
                                        if (m_oDoc.ColorOverrideImageOnly || m_oDoc.DrawPageBackgroundsTransparent || HasTransparency || EnableBlending) {
                                            g.ClearRectangle(Color.Transparent, m_rMediaBox);
                                        }
                                        else {
                                            g.ClearRectangle(Color.White, m_rMediaBox);
                                        }
                                    }
                                    else if (g is PDFGraphicsDX) {
                                        g.ClearRectangle(Color.White, m_rMediaBox);
                                    }

                                    if (m_bRotatedPage) {
                                        g.EnableBlendMode();
                                    }
                                    // Page scale is applied after pageMatrix was captured, so it
                                    // scales page content only.
                                    g.ScaleTransform(m_fPageScale, m_fPageScale);

                                    PDFUtil.Report.TimerStart("Page.Draw");

                                    m_oItems.SetResources(g, pDrawParams);

                                    // The content draw's result gates every overlay below; if it
                                    // did not complete, this pass draws no selection, spaces or
                                    // annotations.
                                    bDrawComplete = m_oItems.Draw(g, pRectangle, pProgressID, pDrawParams);

                                    // Once set true by a completed content draw, m_bHybridXFA is
                                    // never cleared here.
                                    if (m_bHybridXFA == false) {
                                        m_bHybridXFA = bDrawComplete;
                                    }

                                    PDFUtil.Report.TimerEnd("Page.Draw");
                                }
                            }
                            // Clearing the started flag after completion keeps later draws from
                            // being counted as redundant loads.
                            if (m_bRenderingDone) {
                                m_bStartedLoad = false;
                            }
                        }
                        else {
                            bDrawComplete = true;
                        }

                        // One highlight brush is shared by the text selection path and the
                        // selection rectangles and disposed once after both.
                        IPDFBrush brushTS = null;

                        if (bDrawComplete) {
                            // Carry out the draw for the edit text and any selected text
                            if (pDrawTextSelection && m_oPDFTextData != null) {
                                // Edited text is drawn in its own graphics state with a clone of
                                // the params that has dimming off and FirstDraw false; its result
                                // replaces bDrawComplete and so gates the later overlays.
                                if (bEditingText) {
                                    PDFUtil.Report.TimerStart("Page.DrawEditText");

                                    g.InitializeGS(pScale);
                                    DrawParams editTextDrawParams = pDrawParams.Clone();
                                    editTextDrawParams.Dim = false;
                                    editTextDrawParams.FirstDraw = false;
                                    pDrawParams.DrawText = true;

                                    bDrawComplete = m_oPDFTextData.Contents.Draw(g, pRectangle, pProgressID, editTextDrawParams);
                                    g.FinalizeGS();

                                    PDFUtil.Report.TimerEnd("Page.DrawEditText");
                                }

                                if (m_oPDFTextData.IsTextSelected) {
                                    // Selection metrics are in page coordinates, so the transform
                                    // is reset to pageMatrix to drop m_fPageScale.
                                    g.Transform = pageMatrix;
                                    List<PDFTextSelectionMetric> listMetrics = m_oPDFTextData.GetSelectedTextMetrics();
                                    IPDFGraphicsPath hilitePath = g.CreateGraphicsPath();
                                    foreach (var metric in listMetrics) {
                                        metric.UpdateSelection(hilitePath);
                                    }

                                    brushTS = g.CreateBrush(DradeZa.Util.GraphicUtil.SELECT_COLOR);
                                    // Winding fill makes overlapping shapes in the path fill as
                                    // one area instead of cancelling each other out as alternate
                                    // fill would.
                                    hilitePath.FillMode = FillMode.Winding;
                                    g.FillPath(brushTS, hilitePath);
                                    hilitePath.Dispose();
                                }

                            }
                        }

                        if (bDrawComplete) {
                            // Rectangles in m_lSelectedTextRectangles are filled even when no text
                            // data exists, reusing the brush if the selection path already made
                            // one.
                            if (pDrawTextSelection && m_lSelectedTextRectangles.Count > 0) {
                                if (brushTS == null)
                                    brushTS = g.CreateBrush(DradeZa.Util.GraphicUtil.SELECT_COLOR);
                                g.Transform = pageMatrix;

                                // Draw the search/selection rects all at once to avoid overlap issues
                                foreach (RectangleF rect in m_lSelectedTextRectangles) {
                                    g.FillRectangle(brushTS, rect);
                                }
                            }
                        }

                        if (brushTS != null)
                            brushTS.Dispose();

                        if (bDrawComplete) {
                            // Spaces are drawn in the page matrix, each with the caller's
                            // rectangle and scales.
                            if (pDrawSpaces && m_listSpaceFilter.Count > 0) {
                                g.Transform = pageMatrix;
                                g.DoTransparencyChange();
                                foreach (var space in m_listSpaceFilter) {
                                    // Draw the space.
                                    space.Draw(g, pRectangle, pScale, pBaseScale);
                                }
                            }
                        }

                        // Draw Annotations and Popups
                        if (bDrawComplete) {
                            // Annotations are drawn when asked for, and always when printing,
                            // loading them first if needed.
                            if (pDrawAnnotations || g.IsPrinting) {
                                if (m_bLoadedAnnotations == false) {
                                    LoadAnnotations(false);
                                }
                                StudioRemoteDocument tempDoc = m_oDoc.RemoteDocument as StudioRemoteDocument;
                                // When the remote document has a temp document, the annotations of
                                // its page at the same index are loaded before
                                // AnnotationsWithRemote is iterated.
                                if (tempDoc != null && tempDoc.HasTempDocument) {
                                    Document tempStudioDoc = tempDoc.TempDocument;
                                    Page tempStudioPage = tempStudioDoc.DocCatalog.Pages[this.Index];
                                    tempStudioPage.LoadAnnotations(false);
                                }
                                if (pDrawParams.NoSmoothing) {
                                    g.SmoothingMode = SmoothingMode.None;
                                }
                                else {
                                    g.SmoothingMode = SmoothingMode.AntiAlias;
                                }
                                g.PixelOffsetMode = PixelOffsetMode.Half;
                                g.InterpolationMode = InterpolationMode.Default;
                    
                                bool drawingForPrint = g.IsPrinting;
                                foreach (var annotation in AnnotationsWithRemote) {
                                    // An annotation is skipped only when annotations were not
                                    // requested, the output is printing, and it is not a widget,
                                    // so printing without annotations still prints form widgets.
                                    if ((pDrawAnnotations == true ||
                                        g.IsPrinting == false ||
                                        annotation is AnnotationWidget) == false) {
                                        continue;
                                    }
                                    // An empty rectangle matches every annotation; 3D annotations
                                    // are drawn whether or not they intersect the rectangle.
                                    if (
                                        pRectangle.IsEmpty ||
                                        pRectangle.IntersectsWith(annotation.Rect) ||
                                        annotation is Annotation3D
                                       ) {
                                           // Hidden always skips. On screen NoView hides the
                                           // annotation, and when printing only annotations with
                                           // the Print flag are drawn.
                                           if (!annotation.Hidden && ((!drawingForPrint && !annotation.NoView) || (drawingForPrint && annotation.Print))) {
                                            bool bDim = annotation.Dim;
                                            // Clip and transform are reset before each annotation,
                                            // since the previous annotation's draw may have
                                            // changed them.
                                            g.ResetClip();
                                            // Draw along the page matrix, not the current one which may be relative to space transform
                                            g.Transform = pageMatrix;
                                            g.DoTransparencyChange();
                                            annotation.Draw(g, pRectangle, pDocRotation, pScale, pBaseScale, false, bDim, pDrawParams.NoSmoothing);
                                        }
                                    }
                                }
                                // Popups draw when printing with the print-popups preference on,
                                // or whenever the caller forces them.
                                if ((drawingForPrint && PreferenceKeg.PrintPopups) || pOverrideDrawPopups) {
                                    foreach (var popup in AnnotationPopupsWithRemote) {
                                        // Unlike the annotation filter there is no widget case, so
                                        // printing with annotations off draws no popups.
                                        if (pDrawAnnotations == true || g.IsPrinting == false) {
                                            if (pRectangle.IsEmpty ||
                                                pRectangle.IntersectsWith(popup.Rect) ) {
                                                   if (!popup.Hidden && ((!drawingForPrint && !popup.NoView) || (drawingForPrint && popup.Print))) {
                                                    bool bDim = popup.Dim;
                                                    g.ResetClip();
                                                    // Draw along the page matrix, not the current one which may be relative to space transform
                                                    g.Transform = pageMatrix;
                                                    g.DoTransparencyChange();
                                                    popup.Draw(g, pRectangle, pDocRotation, pScale,pBaseScale, false, bDim, pDrawParams.NoSmoothing);
                                                }
                                            }
                                        }
                                    }
                                }
                                // Restore Matrix
                                g.Transform = pageMatrix;
                            }
                        }

                        // PageEndDraw is reported only for completed passes that drew page
                        // content, not for annotation-only passes.
                        if (bDrawComplete && pDrawPage)
                            m_oDoc.Documents.PageEndDraw(this);
                    }                    
                    finally {
                        // Pages with transparency or blending have RemoveTransparency called on a
                        // buffered GDI surface, even after an early return or exception.
                        if (HasTransparency || EnableBlending) {
                            PDFGraphicsGDIBuffered lPDFGraphicsGDIBuffered = g as PDFGraphicsGDIBuffered;
                            if (lPDFGraphicsGDIBuffered != null) {
                                lPDFGraphicsGDIBuffered.RemoveTransparency();
                            }
                        }

                        // Runs on every exit path, pairing with the InitializeGS calls above.
                        g.FinalizeGS();
                        m_bDontPaintDefaultAppearance = false;

                    }
                    // False when content drawing or edited text drawing did not complete, or when
                    // an abort was seen before drawing.
                    return bDrawComplete;
                }
            }
        }

        public bool DrawAnnotations(APDFGraphics g, RectangleF pRectangle, float pScale, float pBaseScale)
        {
            // Uses -1 as the progress ID and no document rotation.
            return DrawAnnotations(g, pRectangle, -1, 0, pScale, pBaseScale);
        }

        public bool DrawAnnotations(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale)
        {
            DrawParams drawParams = DrawParams.Page(false,false,false);
            // pDrawPage false skips content and counts it as complete, so only annotations are
            // drawn, with no selection, popups or spaces.
            return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, false, true, false, false, drawParams,false);
        }

        public bool DrawAnnotations(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawSpaces) {
            DrawParams drawParams = DrawParams.Page(false, false, false);
            // Annotations on with spaces allowed; when pDrawSpaces is true this breaks the debug
            // assertion that spaces go without annotations.
            return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, false, true, false, false, drawParams, pDrawSpaces);
        }

        public bool DrawAnnotationsAndTextSelection(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale)
        {
            DrawParams drawParams = DrawParams.Page(false,false,false);
            // Annotations plus text selection and selection rectangles, without page content.
            return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, false, true, false,true, drawParams,false);
        }
        public bool DrawAnnotationsAndTextSelection(APDFGraphics g, RectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawSpaces)
        {
            DrawParams drawParams = DrawParams.Page(false, false, false);
            // Passing pDrawSpaces true here breaks the debug assertions that spaces go without
            // annotations or text selection.
            return Draw(g, pRectangle, pProgressID, pDocRotation, pScale, pBaseScale, false, true, false, true, drawParams, pDrawSpaces);
        }

        /// <summary>
        /// Draws one annotation from m_lAnnotations only; annotations found only in remote lists
        /// return false. It neither resets nor checks the abort flags.
        /// </summary>
        public bool DrawAnnotation(APDFGraphics g, RectangleF pRectangle, int pDocRotation, float pScale, float pBaseScale, Annotation pAnnotation, bool pPaintActiveBorder)
        {
            if (!m_lAnnotations.Contains(pAnnotation)) {
                return false;
            }
            lock (m_oDoc.cCacheLock) {
                lock (m_oDrawLock) {
                   
                    // A pending password prompt paints the encrypted message and returns true
                    // without drawing the annotation.
                    if (ReadyToDraw(g)) {
                        // Do nothing
                        return true;
                    }

                    bool bDrawComplete = false;

                    g.InitializeGS(pScale);

                    float iDisplayW = this.Width;
                    float iDisplayH = this.Height;

                    // The same width and height swap as Draw, so the annotation lines up with the
                    // full page drawing.
                    if ((pDocRotation % 180) == 90) {
                        float tmp;
                        tmp = iDisplayW;
                        iDisplayW = iDisplayH;
                        iDisplayH = tmp;
                    }


                    // Builds the same page matrix as Draw, from device scale down to the centred,
                    // flipped and rotated media box, but without PushState or page scale.
                    g.ScaleTransform(pScale, pScale);

                    g.TranslateTransform(iDisplayW / 2f, iDisplayH / 2f);
                    g.RotateTransform((m_iPageRotation + pDocRotation) % 360);
                    g.ScaleTransform(1f, -1f);
                    g.TranslateTransform(-m_rMediaBox.X, -m_rMediaBox.Y);

                    // Handle the 0 rotation translation.
                    g.TranslateTransform(m_rMediaBox.Width / -2f, m_rMediaBox.Height / -2f);

                    g.ResetClip();
                    // Antialiasing is always on here, unlike Draw, which honours NoSmoothing.
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    g.InterpolationMode = InterpolationMode.Default;

                    Matrix pageMatrix = g.Transform;

                    // The caller chooses whether the active border is painted; dimming and
                    // no-smoothing are always off.
                    bDrawComplete = pAnnotation.Draw(g, pRectangle, pDocRotation, pScale,pBaseScale, pPaintActiveBorder, false, false);
                    // Restores the page matrix in case the annotation's draw changed the
                    // transform.
                    g.Transform = pageMatrix;

                    g.FinalizeGS();

                    return bDrawComplete;
                }
            }
        }


        #endregion

        #region Annotation Methods
        /// <summary>
        /// Runs up to three passes and returns the first annotation that claims the trigger: open
        /// popups, then activated annotations, then all annotations without the activation check;
        /// null when none claims it.
        /// </summary>
        public Annotation ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pSHIFTDown, bool pCTRLDown, bool pALTDown, List<Annotation> pSelectedInGroupAnnotations)
        {
            Annotation fromSelector = null;
            fromSelector = ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, pSHIFTDown, pCTRLDown, pALTDown);
            if (fromSelector != null)
                return fromSelector;
            fromSelector = ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, true, pSHIFTDown, pCTRLDown, pALTDown, pSelectedInGroupAnnotations);
            if (fromSelector != null)
                return fromSelector;
            fromSelector = ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, false, pSHIFTDown, pCTRLDown, pALTDown, pSelectedInGroupAnnotations);
            return fromSelector;
        }

        private Annotation ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pSHIFTDown, bool pCTRLDown, bool pALTDown)
        {
            // Read once before the loop; zero or less means filtered markups are not shown.
            float markupDimFract = PreferenceKeg.MarkupDimFraction;
            // Only open popups are tested, taken from the backwards popup list; the first one
            // whose trigger is handled wins.
            foreach (var annotation in AnnotationPopupsWithRemoteBackwards)
            {
                if (annotation.Open)
                {
                    Annotation popupParent = annotation.PopupParent;
                    if (popupParent != null)
                    {
                        // If an open popup's parent is not visible, that popup is skipped and the
                        // search goes on with the remaining popups.
                        if (popupParent.Hidden || popupParent.NoView ||
                                   (popupParent.Filtered && PDFUtil.CompareFloat(markupDimFract, 0)))
                        {
                            continue;
                        }
                    }

                    // Note: ignore the return value of this method, since it might be TriggerReturnEnu.Noone
                    TriggerReturnEnu TRE = annotation.ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY,
                                                                        pBaseScaleX, pBaseScaleY,
                                                                        false, // ignore selection
                                                                        pSHIFTDown, pCTRLDown, pALTDown);
                    // Any result other than None claims the trigger here, Exit included, unlike
                    // the annotation pass below.
                    if (TRE != TriggerReturnEnu.None)
                    {
                        return annotation;
                    }


                }

            }
            return null;
        }

        private Annotation ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pCheckActivationState, bool pSHIFTDown, bool pCTRLDown, bool pALTDown, List<Annotation> pSelectedInGroupAnnotations)
        {
            float markupDimFract = PreferenceKeg.MarkupDimFraction;

            foreach (var annotation in AnnotationsWithRemoteBackwards)
            {
                // With the activation check on, only activated annotations are tested; with it
                // off, all annotations are tested and the flag is passed on to the annotation.
                if ((annotation.ActivationState == Annotation.ActivationStateEnu.Activated) || !pCheckActivationState)
                {
                    if (annotation.Hidden == true || annotation.NoView == true ||
                               (annotation.Filtered == true && markupDimFract <= 0f))
                    {
                        continue;
                    }

                    bool bALTDown = pALTDown;
                    if (pSelectedInGroupAnnotations != null && pSelectedInGroupAnnotations.Contains(annotation))
                    {
                        // An annotation that is selected in the group is tested as if ALT were
                        // held; other annotations keep the caller's ALT state.
                        bALTDown = true;
                    }

                    TriggerReturnEnu TRE = TriggerReturnEnu.None;
                    // Note: ignore the return value of this method, since it might be TriggerReturnEnu.Noone
                    TRE = annotation.ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY,
                                                                pCheckActivationState, pSHIFTDown, pCTRLDown, bALTDown);
                    // None and Exit both let the search go on to the next annotation; any other
                    // result claims the trigger.
                    if (TRE != TriggerReturnEnu.None && TRE != TriggerReturnEnu.Exit)
                    {
                        return annotation;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first annotation, from the backwards list, whose selectable region or
        /// control point region contains the PDF point; null when none does.
        /// </summary>
        public Annotation OverAnnotation(PointF pPDFPoint, int pDocRotation, float pScale, float pBaseScale)
        {
            float effectiveScale = Math.Min(pScale, 5f);
            // Hit margin in PDF units that shrinks as zoom grows, so it stays about the same on
            // screen: at scale 2 the 4-unit term becomes 2, with the rotation stem and twice the
            // selection radius added the same way.
            float viewScale = 4f / pScale + ControlPoint.ROTATION_STEM_LENGTH / pScale + ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 / pScale;
            float markupDimFract = PreferenceKeg.MarkupDimFraction;

            foreach (var annotation in AnnotationsWithRemoteBackwards)
            {
                // The same visibility rule as trigger processing: hidden, not viewable, or
                // invisible filtered markups cannot be hit.
                if (annotation.Hidden == true || annotation.NoView == true ||
                           (annotation.Filtered == true && markupDimFract <= 0f))
                {
                    continue;
                }

                RectangleF rect = annotation.GetRect(pDocRotation, pScale, pBaseScale);
                // Inflate widens each side by the margin, giving a cheap bounding test before the
                // exact regions are checked.
                rect.Inflate(viewScale, viewScale);
                if (rect.Contains(pPDFPoint))
                {
                    // The selectable region gives the exact shape test once the point is inside
                    // the inflated rectangle.
                    Region r = annotation.GetSelectableRegion(pDocRotation, pScale, pBaseScale);
                    if (r != null && r.IsVisible(pPDFPoint))
                    {
                        return annotation;
                    }
                    // Otherwise check whether the point is over one of its control points.
                    r = annotation.ControlPointData.GetControlPointRegion(pScale, pScale, false);
                    // The control point region lets handles that sit just outside the selectable
                    // shape still pick the annotation.
                    if (r != null && r.IsVisible(pPDFPoint))
                    {
                        return annotation;
                    }
                }
            }

            return null;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns true only when the document is waiting for a password, meaning the page must not
        /// be drawn; otherwise false. The lock is reentrant for callers that already hold it.
        /// </summary>
        private bool ReadyToDraw(APDFGraphics g) {
            lock (m_oDrawLock) {
                // If the document requires a password - it cannot be viewed
                if (m_oDoc.PromptForPassword) {
                    if (g != null) {
                        // With a graphics object, the encrypted-document message is painted in red
                        // 24-point serif at (10,100) in whatever transform g currently has.
                        IPDFBrush lPDFBrush = g.CreateBrush(PDFColors.Red);

                        try {
                            // A new Font object is created for each call and disposed after use.
                            using (Font lFont = new Font(FontFamily.GenericSerif, 24)) {
                                g.DrawString(Mirilix.Properties.Resources.MsgPDFIsEncrypted, lFont, lPDFBrush, 10f, 100f);
                            }
                        }
                        finally {
                            // The brush is disposed in finally, so it is released even if
                            // DrawString throws.
                            if (lPDFBrush != null) {
                                lPDFBrush.Dispose();
                            }
                        }
                    }
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Disposing

        /// <summary>
        /// True once Dispose has run.
        /// </summary>
        public bool Disposed {
            get { return m_bDisposed; }
        }

        /// <summary>
        /// Runs under m_oDrawLock only, so it waits for a draw in progress on another thread to
        /// finish; it does not take the document cache lock.
        /// </summary>
        public void Dispose() {
            lock (m_oDrawLock) {
                m_bDisposed = true;

                // Content items are disposed and dropped first, so later AbortDrawing,
                // IsDrawingAborted and draw calls see null items.
                if (m_oItems != null) {
                    m_oItems.Dispose();
                    m_oItems = null;
                }
                m_arrPageContents = null;
                m_arrGraphicsState = null;
                m_oExtGState = null;
                m_listSpaceFilter = null;

                m_iObjNum = 0;

                // Each pattern stream destroys itself only if unreferenced before the list is
                // dropped.
                if (m_lPatternsStreams != null) {
                    foreach (var dirtyPatternStream in m_lPatternsStreams) {
                        dirtyPatternStream.DestroyIfUnreferenced();
                    }
                }
                m_lPatternsStreams = null;

                m_iPatternCounter = 0;
                m_iShaderCounter = 0;
                m_iImageCounter = 0;
                // Thumbnail teardown uses the same thumbnail lock as RotateBy.
                lock (m_oThumbLock) {
                    UnloadThumbnail();
                    if (m_oPageThumb != null) {
                        m_oPageThumb.Dispose();
                        m_oPageThumb = null;
                    }
                }

                // Annotation collections are set to null rather than emptied.
                m_lAnnotations = null;
                m_dicAnnotationDic = null;

                if (m_oPDFTextData != null) {
                    m_oPDFTextData.Dispose();
                    m_oPDFTextData = null;
                }

                m_oLastXPages = null;
                m_oLastYPages = null;

                // Load and draw flags are reset, so the page reads as unloaded and unrendered.
                m_bLoadedAnnotations = false;
                m_bRenderingDone = false;
                m_bFirstDrawn = false;
                m_bDontPaintDefaultAppearance = false;
                m_bRotatedPage = false;
                m_bHasTransparency = false;
                m_bEnableBlending = false;
                m_bLoadForCopy = false;

                // All page boxes are emptied and the rotation set to 0, so Width, Height and the
                // draw transforms no longer reflect the page.
                m_rMediaBox = RectangleF.Empty;
                m_rCropBox = RectangleF.Empty;
                m_rBleedBox = RectangleF.Empty;
                m_rTrimBox = RectangleF.Empty;
                m_rArtBox = RectangleF.Empty;
                m_iPageRotation = 0;
            }
        }

        #endregion

    }
}
