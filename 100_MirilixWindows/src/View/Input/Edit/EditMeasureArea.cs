/*
 * Handles left-mouse editing of a measured-area annotation. Shift-clicking its caption text drags
 * the caption or a segment label, Ctrl-clicking picks an inner cutout, and other clicks go to the
 * polygon editor. Mouse down records the grab state and offset, and mouse move hands that state to
 * the shared drag routine. Mouse up commits the new text offset between Edit and Rebuild and
 * clears the per-drag segment caches, while Paint draws the dragged caption for as long as
 * m_bMovingCaption is set. Control-point moves snap back when the outline would self-intersect,
 * cross a cutout or stop enclosing every cutout, and cutouts can be hit-tested and deleted by
 * clicking near their edges.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using static DradeZa.APreferences;
using DradeZa.Fonts.TextData.TextCommand;
using static DradeZa.MeasurementHelpers;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    public class EditMeasureArea :
        EditPoly
    {
        /// <summary>
        /// True from a successful caption grab in MouseDownLeft until MouseUpLeft ends it. While
        /// true, MouseMoveLeft passes the caption position to the drag routine and Paint draws only
        /// the caption preview.
        /// </summary>
        private Boolean m_bMovingCaption;
        /// <summary>
        /// Measured area whose caption is being dragged. It is assigned on a Shift-click, stays
        /// null when the clicked annotation is not a measured area, and is reset to null when the
        /// drag ends.
        /// </summary>
        private AnnotationMeasureArea m_oCaptionAnnArea;
        /// <summary>
        /// Last annotation seen by MouseDownLeft. It is compared by reference, so the cached
        /// segment indices and text commands are discarded as soon as a click lands on a different
        /// annotation.
        /// </summary>
        private Annotation m_oAnnotation;
        /// <summary>
        /// Cutout index copied from the document context after a Ctrl-click; -1 means no cutout is
        /// selected.
        /// </summary>
        private Int32 m_iSelectedCutoutIndex;

        public EditMeasureArea( InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, String pKey ) :
            base( pInputManager, pUnitsManager, pBatchAnnotationManager, pKey )
        {
            // -1 is the same "nothing selected" value that this class writes into
            // DocumentContext.SelectedCutoutIndex.
            this.m_iSelectedCutoutIndex = -1;
            this.m_oAnnotation = null;
        }

        #region overloaded methods

        /// <summary>
        /// The order of steps matters. The caches are resynced and the segment under the cursor is
        /// refreshed first, then the cutout selection is cleared, and only then is a caption grab
        /// tried. A grab or a permission refusal returns early, so base.MouseDownLeft never starts
        /// a vertex edit for that click.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            var dc = this.ActiveDocumentCanvas;
            var pDC = dc.DocumentContext;

            // With no document context the click is ignored entirely and the base handler is not
            // called either.
            if (pDC == null)
            {
                return;
            }

            // Check if annotation changed.
            if (!ReferenceEquals(pAnnotation, this.m_oAnnotation))
            {
                this.m_oAnnotation = pAnnotation;
                // Cached indices and commands belong to the previous annotation and would
                // otherwise be applied to the wrong shape.
                this.m_oMouseSegmentIndices.Clear();
                this.m_oMouseTextCommands.Clear();
            }

            // Update mouse segment text
            this.UpdateMouseSegmentIndices(e, pAnnotation);

            // Read before the selection is cleared, and used only by the Ctrl branch to decide
            // whether cutouts exist.
            var oMeasureArea = pDC.ActiveAnnotation;

            // Always clear cutout selection
            pDC.SelectedCutoutIndex = -1;
            // Reset on every click so a stale selection never survives; the Ctrl branch below
            // selects again from the click point.
            this.m_iSelectedCutoutIndex = -1;

            // Try and grab existing caption.
            if (this.SHIFTDown && this.TryGetControlPoint(pAnnotation, (BBPointF)WinExtentions.ToBB(e.Location)) == null)
            {
                // A caption grab needs Shift and no control point under the cursor, so
                // Shift-clicking a vertex still reaches the base reshaping code.
                this.m_oCaptionAnnArea = pAnnotation as AnnotationMeasureArea;
                if (this.m_oCaptionAnnArea != null)
                {
                    // Both permission checks restore the default interaction and return without
                    // calling the base handler, so the click does nothing on a protected document
                    // or annotation.
                    if (!this.m_oCaptionAnnArea.Document.DocSecurityFlags.CanComment)
                    {
                        this.InputManager.SetDefaultInteraction(false);
                        return;
                    }

                    if (this.m_oCaptionAnnArea.ReadOnly || this.m_oCaptionAnnArea.Locked)
                    {
                        this.InputManager.SetDefaultInteraction(false);
                        return;
                    }
                    
                    var p = WinExtentions.ToBB(e.Location);
                    // The text region is hit-tested in PDF coordinates, so the screen point is
                    // converted first.
                    var oPDF = dc.ScreenToPDF((BBPointF)p); 
                    if (this.m_oCaptionAnnArea.TextRegion != null && this.m_oCaptionAnnArea.TextRegion.HitTest(oPDF))
                    {
                        // UpdateMouseText picks the text block under the cursor, exposed as
                        // DragRichText. UpdateDragCommand then fills m_oMouseTextCommand and
                        // m_iMouseSegmentIndex by reference, which says whether a segment label
                        // rather than the main caption was hit.
                        this.m_oCaptionAnnArea.UpdateMouseText(oPDF);
                        this.m_oDragRichText = this.m_oCaptionAnnArea.DragRichText;

                        MeasurementHelpers.UpdateDragCommand(
                            oPDF,
                            this.m_oCaptionAnnArea.RichText,
                            this.m_oCaptionAnnArea.TextData,
                            this.m_oCaptionAnnArea,
                            this.m_oCaptionAnnArea.LineStyleText,
                            ref this.m_oMouseTextCommand,
                            ref this.m_iMouseSegmentIndex);

                        // Without drag text the click falls through to base.MouseDownLeft like an
                        // ordinary click.
                        if (this.m_oDragRichText != null)
                        {
                            this.m_bMovingCaption = true;
                            this.m_oCaptionAnnArea.Moving = true;

                            this.UpdateCaptionSize(
                                this.m_oCaptionAnnArea.TextData,
                                this.m_oCaptionAnnArea.RichText);

                            BBPointF captionPosition =
                                MeasurementHelpers.GetDragCaptionPosition(this.m_iMouseSegmentIndex,
                                    this.m_oCaptionAnnArea, this.m_oCaptionAnnArea.CaptionPosition,
                                    this.m_oMouseTextCommand);

                            // Offset from the caption anchor to the cursor. A click at PDF
                            // (120,80) on a caption anchored at (100,70) gives (20,10), so the
                            // caption keeps its place relative to the cursor instead of jumping
                            // its anchor onto it.
                            this.m_oCaptionGrabOffset =
                                new BBPointF(oPDF.X - captionPosition.X, oPDF.Y - captionPosition.Y);

                            // Start and end begin equal, so MovedMinimumDistance measures movement
                            // from the grab point.
                            this.StartPoint = (BBPointF)p;
                            this.EndPoint = (BBPointF)p;

                            return;
                        }
                    }
                }
            }
            else if (this.CTRLDown && oMeasureArea != null &&
                     oMeasureArea.CutoutRegions != null &&
                     oMeasureArea.CutoutRegions.Count > 0)
            {
                // Select inner shape if clicked.
                this.SetSelectedCutoutIndex(e, oMeasureArea, pDC);
                // InputManager records the chosen cutout in the context; the field keeps a copy of
                // it.
                this.m_iSelectedCutoutIndex = pDC.SelectedCutoutIndex;
            }

            // Reached for vertex edits, cutout drags and any Shift-click that did not grab a
            // caption.
            base.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // The caption position is Empty when no caption is grabbed, and the drag flag tells
            // DoMouseMoveLeft which mode applies.
            BBPointF captionPosition = this.m_oCaptionAnnArea == null
                ? BBPointF.Empty
                : this.m_oCaptionAnnArea.CaptionPosition;

            this.DoMouseMoveLeft(e, pAnnotation, this.m_bMovingCaption, captionPosition);
        }

        /// <summary>
        /// Ends a caption drag, a cutout interaction or a normal edit. In every path the cached
        /// segment lists are cleared at the end.
        /// </summary>
        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            var dc = Redline.Core.ActiveDocumentContext;
            if (dc == null)
            {
                return;
            }

            var pMeasureArea = dc.ActiveAnnotation;

            // The selection is cleared before branching; the cutout branch selects again from the
            // release point.
            dc.SelectedCutoutIndex = -1;

            if (this.m_bMovingCaption)
            {
                this.EndPoint = (BBPointF)WinExtentions.ToBB(e.Location);
                this.m_bMovingCaption = false;
                this.m_oCaptionAnnArea.Moving = false;
                // The offset is taken relative to CaptionPositionDefault and is computed before
                // the distance check, but it is used only if the move counts.
                BBPointF captionOffset = GetCaptionOffset(this.m_oCaptionAnnArea,
                    this.m_oCaptionAnnArea.CaptionPositionDefault, this.IsDraggingSegmentText);

                // A move below the minimum distance counts as a click. The caption is not edited
                // or rebuilt, but the drag is still ended below.
                if (this.MovedMinimumDistance)
                {
                    this.m_oCaptionAnnArea.Edit();

                    // Move caption to new point
                    foreach (var item in this.GetMouseDragInfo())
                    {
                        this.m_oCaptionAnnArea.UpdateTextOffset(captionOffset, this.IsDraggingSegmentText, item.Item1);
                    }

                    this.m_oCaptionAnnArea.Rebuild();

                    this.m_oMouseSegmentIndices.Clear();
                    this.m_oMouseTextCommands.Clear();
                }

                // This sequence runs whether or not the caption moved: end the move, drop the
                // reference, restore the cursor, pop the interaction, reset units and invalidate
                // the view.
                this.m_oCaptionAnnArea.EndMove();
                this.m_oCaptionAnnArea = null;

                this.InputManager.SetDocumentViewCursor(DefaultCursor);
                this.InputManager.PopInteraction();

                this.UnitsManager.Reset(this.ActiveDocumentCanvas);

                ((IRefreshView)Redline.Core).DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.Invalidate);
            }
            // Select and move inner shape.
            else if (pMeasureArea != null && pMeasureArea.CutoutRegions != null && pMeasureArea.CutoutRegions.Count > 0)
            {
                // Selects the cutout under the release point, so a cutout picked on release is the
                // one the base drag logic sees.
                this.SetSelectedCutoutIndex(e, pMeasureArea, dc);

                // If copy took precedence over dragging cutout, then reset it again.
                if (this.m_bItemCopied)
                {
                    // When the gesture was treated as a copy, the local cutout selection is
                    // dropped so the copy is not also taken as a cutout drag.
                    this.m_iSelectedCutoutIndex = -1;
                }

                base.MouseUpLeft(e, pAnnotation);
            }
            else
            {
                base.MouseUpLeft(e, pAnnotation);
            }

            // Every branch above leaves the flag false, so the segment caches are always cleared
            // on release.
            if (!this.m_bMovingCaption)
            {
                this.m_oMouseSegmentIndices.Clear();
                this.m_oMouseTextCommands.Clear();
            }
        }

        /// <summary>
        /// Gives the start and end of a cutout drag preview in PDF space. Both outputs stay Empty
        /// when there is no context, no cutout or no recorded drag.
        /// </summary>
        public override void GetPDFDragCutoutPoints(out BBPointF pStartPointPDFDragCutout,
            out BBPointF pEndPointPDFDragCutout)
        {
            pStartPointPDFDragCutout = BBPointF.Empty;
            pEndPointPDFDragCutout = BBPointF.Empty;

            var dc = Redline.Core.ActiveDocumentContext;
            if (dc == null)
            {
                return;
            }

            var pMeasureArea = dc.ActiveAnnotation;
            if (pMeasureArea == null || pMeasureArea.CutoutRegions == null || pMeasureArea.CutoutRegions.Count == 0)
            {
                return;
            }

            // Shape inside a shape.  This is to provide a visual indication of the inner shape being dragged. 
            if (this.m_oStartPointPDF.IsEmpty == false && this.m_oEndPointPDF.IsEmpty == false)
            {
                // Only the start point goes back through the annotation matrix; the end point is
                // passed on as recorded.
                pStartPointPDFDragCutout = pMeasureArea.BackThroughTheAAMatrix(this.m_oStartPointPDF);
                pEndPointPDFDragCutout = this.m_oEndPointPDF;

                // Shift locks the preview to the dominant axis. Start (10,10) and end (40,18) give
                // dx 30 > dy 8, so the end becomes (40,10). On a tie the X value is locked
                // instead.
                if (this.SHIFTDown)
                {
                    Single fx = Math.Abs(this.m_oEndPointPDF.X - this.m_oStartPointPDF.X);
                    Single fy = Math.Abs(this.m_oEndPointPDF.Y - this.m_oStartPointPDF.Y);

                    if (fx > fy)
                    {
                        // If shift is down, then preserve the vertical position when drawing.
                        pEndPointPDFDragCutout.Y = this.m_oStartPointPDF.Y;
                    }
                    else
                    {
                        // Shift is down, so preserve horizontal position when drawing line.
                        pEndPointPDFDragCutout.X = this.m_oStartPointPDF.X;
                    }
                }
            }
        }

        #endregion overloaded methods

        #region private methods

        /// <summary>
        /// Converts the mouse location to PDF space on the active canvas and lets InputManager
        /// choose the cutout for that point; callers read the result from pDc.SelectedCutoutIndex.
        /// </summary>
        private void SetSelectedCutoutIndex( MouseEventArgs e, Annotation pAnnotation, DocumentContext pDc )
        {
            var p = WinExtentions.ToBB(e.Location);
            var ptPDF = Redline.Core.ActiveDocumentCanvas.ScreenToPDF((BBPointF)p);

            InputManager.SetSelectedCutoutIndex(pAnnotation, ptPDF, pDc);
        }

        /// <summary>
        /// During a caption drag only the dragged caption preview is painted, in place of the base
        /// drawing. Otherwise the base edit painting runs.
        /// </summary>
        public override void Paint( DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics )
        {
            if (this.m_bMovingCaption)
            {
                var dc = pDocumentCanvas.DocumentContext;
                if (dc == null)
                {
                    return;
                }

                // The incoming transform is saved, so the rotation set up for the caption can be
                // undone and the graphics returned unchanged.
                var m = pGraphics.Transform;
                pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, this.m_oCaptionAnnArea);

                if (this.m_oDragRichText != null)
                {
                    foreach (var item in this.GetMouseDragInfo())
                    {
                        this.DoPaint(pDocumentCanvas, pGraphics, dc, item.Item1, item.Item2, this.m_oCaptionAnnArea,
                            this.m_oCaptionAnnArea.CaptionPosition, this.m_oCaptionAnnArea.Rotation,
                            this.DragCaptionRotation, this.m_oCaptionAnnArea.TextData,
                            this.m_oCaptionAnnArea.RichText, this.m_bMovingCaption);

                        // Restoring and setting up the rotation again after each DoPaint makes
                        // every dragged item start from the same rotated transform.
                        pGraphics.Transform = m;
                        pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, this.m_oCaptionAnnArea);
                    }
                }

                pGraphics.Transform = m;
            }
            else
            {
                base.Paint(pDocumentCanvas, pGraphics);
            }
        }

        /// <summary>
        /// A point set passes only if it meets the base rules, has no crossings and still encloses
        /// every cutout.
        /// </summary>
        protected override Boolean ValidatePoints(AnnotationPolyBase pAnnPoly)
        {
            if (!base.ValidatePoints(pAnnPoly))
            {
                return false;
            }

            return !this.Crosses && this.ContainsAllCutouts;
        }

        #region Only allow path to be edited when shape is NOT consumed by cutout plus cutout and main shape do not cross each other.

        /// <summary>
        /// The base moves the point first, then the result is checked. If the shape is invalid, the
        /// edited path item for this control point is replaced by a copy of the annotation's
        /// current item, so the point snaps back.
        /// </summary>
        public override void MouseMoveControlPoint( ControlPoint pControlPoint, BBPointF pScreenPoint )
        {
            base.MouseMoveControlPoint(pControlPoint, pScreenPoint);

            if (this.Crosses || !this.ContainsAllCutouts)
            {
                var pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;

                Int32 iIndex;
                // A handle bar is matched through the control point it refers to, so dragging a
                // curve handle reverts its owning vertex.
                if (pControlPoint is ControlPointHandleBar)
                {
                    ControlPointHandleBar pControlPointHandleBar = pControlPoint as ControlPointHandleBar;
                    iIndex = pAnnPoly.ControlPoints.IndexOf(pControlPointHandleBar.Reference);
                }
                else
                {
                    iIndex = pAnnPoly.ControlPoints.IndexOf(pControlPoint);
                }
                if (iIndex >= 0)
                {
                    List<PolyPointItem> oPG;
                    Int32 i;
                    this.GetPath(iIndex, out oPG, out i);

                    List<PolyPointItem> oPGPrevious;
                    Int32 iPrevious;
                    pAnnPoly.GetPath(iIndex, out oPGPrevious, out iPrevious);

                    // If either path lookup fails, the move is left as the base applied it.
                    if (oPG == null || i < 0 || oPGPrevious == null || iPrevious < 0)
                    {
                        // OK.
                        return;
                    }

                    // The clone keeps the edit copy from sharing a path item with the annotation.
                    oPG[i] = oPGPrevious[iPrevious].Clone();

                    // Reset polygon points to original values
                    oPG[i].ProcessPoints(pPoint => pAnnPoly.ThroughTheAAMatrix(pPoint));

                    // Repaint.
                    this.ActiveDocumentCanvas.Invalidate();
                }
            }
        }

        #endregion Only allow path to be edited when shape is NOT consumed by cutout plus cutout and main shape do not cross each other.

        #region Private properties

        /// <summary>
        /// True when every flattened cutout point lies inside the flattened outline or on one of
        /// its edges. A null or empty cutout list gives true.
        /// </summary>
        private Boolean ContainsAllCutouts
        {
            get
            {
                // No cutouts at all.
                if (this.m_oPointsAlternate == null)
                {
                    return true;
                }

                var points = this.m_oPoints.FlattenCurve(CurveToleranceQuality.Low);

                foreach (var item in this.m_oPointsAlternate)
                {
                    // Flatten the curve.
                    var altPoints = item.FlattenCurve(CurveToleranceQuality.Low);

                    foreach (BBPointF pt in altPoints)
                    {
                        if (!GraphicUtil.Contains(points, pt))
                        {
                            // Check if its on a line segment which is valid too, so long as it's on the line segment it will be ok.
                            var valid = false;
                            for (var i = 0; i < points.Count; i++)
                            {
                                // The modulo wraps to the closing edge; with 4 points the edges
                                // are 0-1, 1-2, 2-3 and 3-0.
                                valid = GraphicUtil.SegmentContainsPoint(points[i], points[(i + 1) % points.Count], pt);
                                if (valid)
                                {
                                    break;
                                }
                            }

                            // One cutout point outside the outline and off all its edges is enough
                            // to reject the whole shape.
                            if (!valid)
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// The tests run in order: the outline crossing itself, each cutout crossing itself, then
        /// the outline against each cutout. The first hit returns true.
        /// </summary>
        private Boolean Crosses
        {
            get
            {
                // Flatten the curve so we have something to compare.
                var points = this.m_oPoints.FlattenCurve(CurveToleranceQuality.Low);
                if (this.CheckInternalCrossing(points))
                {
                    return true;
                }

                if (this.m_oPointsAlternate != null)
                {
                    // Each cutout is flattened once up front, so both loops below reuse the same
                    // point lists.
                    var cutoutSets = new List<List<BBPointF>>();
                    foreach (List<PolyPointItem> item in this.m_oPointsAlternate)
                    {
                        cutoutSets.Add(item.FlattenCurve(CurveToleranceQuality.Low));
                    }

                    // Check if any of the individual cutouts cross.
                    foreach (List<BBPointF> cutPoints in cutoutSets)
                    {
                        if (this.CheckInternalCrossing(cutPoints))
                        {
                            return true;
                        }
                    }

                    // Check if the arrays cross eachother
                    for (var i = 0; i < cutoutSets.Count; i++)
                    {
                        if (this.CheckMultipleCrossing(points, cutoutSets[i]))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Tests every pair of edges, including the closing edge. An intersection at either
        /// endpoint of edge i is ignored, so neighbouring edges that share a vertex (such as the
        /// last edge and edge 0 sharing point 0) do not count as crossing.
        /// </summary>
        private Boolean CheckInternalCrossing( List<BBPointF> pPoints )
        {
            BBPointF pt;
            var count = pPoints.Count;
            for (var i = 0; i < count; i++)
            {
                for (var j = i + 1; j < count; j++)
                {
                    if (GraphicUtil.LinesCross(pPoints[i], pPoints[(i + 1) % count], pPoints[j],
                        pPoints[(j + 1) % count], out pt))
                    {
                        // Points are compared with exact equality here, unlike
                        // CheckMultipleCrossing, which uses ComparePoints.
                        if (pt != pPoints[i] && pt != pPoints[(i + 1) % count])
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tests every outline edge against every cutout edge, closing edges included. A cutout
        /// that only touches the outline at a vertex, or lies along an outline edge, is allowed.
        /// </summary>
        private Boolean CheckMultipleCrossing( List<BBPointF> pPoints1, List<BBPointF> pPoints2 )
        {
            BBPointF pt;
            // Check if the arrays cross eachother
            for (var i = 0; i < pPoints1.Count; i++)
            {
                for (var j = 0; j < pPoints2.Count; j++)
                {
                    BBPointF oA = pPoints1[i];
                    BBPointF oB = pPoints1[(i + 1) % pPoints1.Count];
                    BBPointF oC = pPoints2[j];
                    BBPointF oD = pPoints2[(j + 1) % pPoints2.Count];
                    if (GraphicUtil.LinesCross(oA, oB, oC, oD, out pt))
                    {
                        // Check all combinations to ensure that lines are not connected to eachother.
                        if (!GraphicUtil.ComparePoints(pt, oA) && !GraphicUtil.ComparePoints(pt, oB) &&
                            !GraphicUtil.ComparePoints(pt, oC) && !GraphicUtil.ComparePoints(pt, oD))
                        {
                            // Lines are on top of eachother they are colinear and care should be taken when calling 'LinesCross'
                            if (GraphicUtil.IsColiniear(oA, oB, oC, oD))
                            {
                                continue;
                            }

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when the screen point lies within tolerance of any cutout edge. It returns false
        /// for a locked or read-only annotation, without comment permission, with no cutouts or
        /// with no context.
        /// </summary>
        internal static Boolean CanDeleteCutout( DocumentCanvas pDocumentCanvas,
            AnnotationMeasureArea pAnnMeasureArea, BBPointF pScreenPoint )
        {
            if (pAnnMeasureArea.Locked || pAnnMeasureArea.ReadOnly)
            {
                return false;
            }

            if (!pAnnMeasureArea.Document.DocSecurityFlags.CanComment)
            {
                return false;
            }

            var pAlternate = pAnnMeasureArea.AlternatePaths;
            if (pAlternate == null)
            {
                return false;
            }

            var pDC = pDocumentCanvas.DocumentContext;
            if (pDC == null)
            {
                return false;
            }

            // The hit tolerance scales with the document scale times Redline.BaseScaleX.
            var ftollerance = pDC.Scale * Redline.BaseScaleX;
            var ptPDF = pDocumentCanvas.ScreenToPDF(pScreenPoint);

            Single fRoot;
            // The click is mapped from screen to PDF space and then back through the annotation
            // matrix, into the space of the stored cutout paths.
            var ptConverted = pAnnMeasureArea.BackThroughTheAAMatrix(ptPDF);
            foreach (var pList in pAlternate)
            {
                var count = pList.Count;

                for (var i = 1; i < count; i++)
                {
                    var pStart = pList[i - 1];
                    var pEnd = pList[i];

                    // Each segment is tested as a cubic Bezier from the start point's next control
                    // point to the end point's previous control point.
                    if (GraphicUtil.TryFindNearestPointOnBezier(pStart.Point, pStart.ControlPointNext, pEnd.ControlPointPrev,
                        pEnd.Point, ptConverted, 10, ftollerance, out fRoot))
                    {
                        return true;
                    }
                }

                // Check last segment.
                var p1 = pList[count - 1];
                var p2 = pList[0];
                if (GraphicUtil.TryFindNearestPointOnBezier(p1.Point, p1.ControlPointNext, p2.ControlPointPrev, p2.Point,
                    ptConverted, 10, ftollerance, out fRoot))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the first cutout whose edge lies within tolerance of the screen point, using the
        /// same hit test and refusals as CanDeleteCutout. It returns false when nothing is hit.
        /// </summary>
        internal Boolean DeleteCutout( AnnotationMeasureArea pAnnMeasureArea, BBPointF pScreenPoint )
        {
            if (pAnnMeasureArea.Locked || pAnnMeasureArea.ReadOnly)
            {
                return false;
            }

            if (!pAnnMeasureArea.Document.DocSecurityFlags.CanComment)
            {
                return false;
            }

            // Find segment.
            List<List<PolyPointItem>> pAlternate = pAnnMeasureArea.AlternatePaths;
            if (pAlternate == null)
            {
                return false;
            }

            var pDocumentCanvas = Redline.Core.ActiveDocumentCanvas;
            var pDC = pDocumentCanvas.DocumentContext;

            Int32 iFoundIndex = -1;
            var ftollerance = pDC.Scale * Redline.BaseScaleX;
            var ptPDF = pDocumentCanvas.ScreenToPDF(pScreenPoint);
            Single fRoot;
            var ptConverted = pAnnMeasureArea.BackThroughTheAAMatrix(ptPDF);
            for (var i = 0; i < pAlternate.Count; i++)
            {
                var pList = pAlternate[i];
                var count = pList.Count;

                for (var j = 1; j < count; j++)
                {
                    var pStart = pList[j - 1];
                    var pEnd = pList[j];

                    if (GraphicUtil.TryFindNearestPointOnBezier(pStart.Point, pStart.ControlPointNext, pEnd.ControlPointPrev,
                        pEnd.Point, ptConverted, 10, ftollerance, out fRoot))
                    {
                        iFoundIndex = i;
                        break;
                    }
                }

                // A hit on an inner segment ends the search at once and skips this path's closing
                // segment.
                if (iFoundIndex >= 0)
                {
                    break;
                }

                // Check last segment.
                var p1 = pList[count - 1];
                var p2 = pList[0];
                if (GraphicUtil.TryFindNearestPointOnBezier(p1.Point, p1.ControlPointNext, p2.ControlPointPrev, p2.Point,
                    ptConverted, 10, ftollerance, out fRoot))
                {
                    iFoundIndex = i;
                    break;
                }
            }

            if (iFoundIndex >= 0)
            {
                try
                {
                    // Begin and the End in the finally block bracket the change as one batch, and
                    // End runs even if the edit throws.
                    this.BatchAnnotationManager.Begin(pAnnMeasureArea.Document, CoreLoc.Translated.StrDeleteCutout,
                        pDC.GetPagePosition());

                    pAnnMeasureArea.Edit();

                    pAnnMeasureArea.AlternatePaths.RemoveAt(iFoundIndex);
                    // The removed cutout may have been the selected one, so the selection is
                    // cleared along with it.
                    pDC.SelectedCutoutIndex = -1;

                    // The measure is reformatted and rebuilt after removal, because removing a
                    // cutout changes the shape the measurement is taken from.
                    pAnnMeasureArea.ReformatMeasure(false, false);
                    pAnnMeasureArea.Rebuild();

                    // Labels whose formulas use Area, Volume or Measurement get an extra
                    // edit-reformat-rebuild pass after the first rebuild.
                    if (pAnnMeasureArea.LabelReferencesFormulaCustomColumnWithVariable("Area") ||
                        pAnnMeasureArea.LabelReferencesFormulaCustomColumnWithVariable("Volume") ||
                        pAnnMeasureArea.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                    {
                        pAnnMeasureArea.EditReformatMeasureRebuild();
                    }
                }
                finally
                {
                    this.BatchAnnotationManager.End(pAnnMeasureArea.Document);
                }

                ((IRefreshView)Redline.Core).DoViewRefresh(pAnnMeasureArea.Document, GraphicsUtil.RefreshFlags.Invalidate);
                return true;
            }

            return false;
        }

        #endregion Private properties

        #region Protected properties

        /// <summary>
        /// A segment label turns by 360 minus its text command rotation, so 30 gives 330. Otherwise
        /// the caption's own rotation is used.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        private Single DragCaptionRotation
        {
            get
            {
                if (this.IsDraggingSegmentText)
                {
                    return 360 - this.m_oMouseTextCommand.Rotation;
                }

                return this.m_oCaptionAnnArea.CaptionRotation;
            }
        }

        /// <summary>
        /// Returns false while m_bMoving is set and a cutout is selected; otherwise the base rule
        /// decides.
        /// </summary>
        protected override Boolean CanDrawAnnotations
        {
            get
            {
                var dc = Redline.Core.ActiveDocumentContext;
                return (!this.m_bMoving || dc == null || dc.SelectedCutoutIndex < 0) && base.CanDrawAnnotations;
            }
        }

        #endregion Protected properties

        #region Copy/Paste Tool Related Functionalities - Handling Cutouts

        /// <summary>
        /// Runs only with Ctrl held and a cutout selected. If the page has a measured area that is
        /// unlocked, writable, not hidden, viewable and either unfiltered or counted because
        /// Keg.MarkupDimFraction &gt; 0, and a drag point was recorded, the paste target becomes
        /// the drag end point. Otherwise the target is left unchanged.
        /// </summary>
        protected override void UpdateCutoutTargetPastePosition( DocumentContext pDc,
            ref BBPointF pTargetPastePDFPosition )
        {
            if (!this.CTRLDown || pDc.SelectedCutoutIndex == -1)
            {
                return;
            }

            foreach (Annotation ann in pDc.ActivePage.Annotations)
            {
                if (ann is AnnotationMeasureArea && !ann.Locked && !ann.ReadOnly && !ann.Hidden && !ann.NoView &&
                    (!ann.Filtered || Keg.MarkupDimFraction > 0))
                {
                    if (this.m_oStartPointPDF != BBPointF.Empty || this.m_oEndPointPDF != BBPointF.Empty)
                    {
                        pTargetPastePDFPosition = this.m_oEndPointPDF;
                        return;
                    }
                }
            }
        }

        #endregion Copy/Paste Tool Related Functionalities - Handling Cutouts

        /// <summary>
        /// Finds the caption segment under the cursor and passes the index and text command to
        /// DoUpdateMouseSegmentIndices. It falls back to the active annotation when the given one
        /// is not a measured area, and does nothing if neither is.
        /// </summary>
        private void UpdateMouseSegmentIndices( MouseEventArgs e, Annotation pAnnotation )
        {
            var pDC = Redline.Core.ActiveDocumentContext;
            if (pDC == null)
            {
                return;
            }

            var pMeasure = pAnnotation as AnnotationMeasureArea;
            if (pMeasure == null)
            {
                pMeasure = pDC.ActiveAnnotation as AnnotationMeasureArea;
            }

            if (pMeasure == null)
            {
                return;
            }

            // Check mouse segment
            APDFTextCommand pCommand = null;
            // UpdateDragCommand starts from a null command and index -1, which reach
            // DoUpdateMouseSegmentIndices unchanged if it assigns nothing.
            Int32 index = -1;
            BBPoint p = WinExtentions.ToBB(e.Location);
            MeasurementHelpers.UpdateDragCommand(
                this.ActiveDocumentCanvas.ScreenToPDF((BBPointF)p),
                pMeasure.RichText,
                pMeasure.TextData,
                pMeasure,
                pMeasure.LineStyleText,
                ref pCommand,
                ref index
            );

            DoUpdateMouseSegmentIndices(index, pCommand);
        }

        #endregion private methods
    }
}
