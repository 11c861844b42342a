/*
 * Interaction mode for editing the active viewport of the measurement dock tab, a rectangle held
 * as two corners in PDF coordinates. Hover and mouse down hit-test the four corners first and then
 * the interior, choosing a resize or a move mode. Dragging updates a live PDF point and repaints
 * the old and new rectangles. Mouse up writes the new corners inside a document transaction and
 * returns to the default mode. Paint draws the viewport fill, its name and display ratio, the
 * corner knobs and, during a drag, the pending rectangle. With no active viewport, or for clicks
 * outside it, the base interaction takes over.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Measurement
{
    public class EditViewport : DefaultInteraction
    {
        #region Members
        private DockTabMeasure2 m_oDockTabMeasureViewport;
        /// <summary>
        /// Index into GetVPPoints of the corner being dragged, 0 to 3, or -1 when no resize is in
        /// progress.
        /// </summary>
        private int m_iResizeIndex = -1;
        /// <summary>
        /// Latest pointer position in PDF space during either a resize or a move;
        /// GetViewPortRectangle derives the pending rectangle from it.
        /// </summary>
        private PointF m_ptResizeMove = PointF.Empty;
        /// <summary>
        /// Pointer position in PDF space where a move began. The move offset is m_ptResizeMove
        /// minus this point.
        /// </summary>
        private PointF m_ptMoveMove = PointF.Empty;
        private bool m_bViewPortMove = false;
        #endregion


        public EditViewport(Redline pRedline)
            : base(pRedline)
        {
            m_oDockTabMeasureViewport = m_oRedline.DockContainer.FindDockTab(typeof(DockTabMeasure2)) as DockTabMeasure2;
        }


        #region Properties
        public override bool AllowAnnotationSelection
        {
            get
            {
                // Annotations can't be selected while this mode is active.
                return false;
            }
        }
        #endregion


        #region Public Functions
        public override void Reset()
        {
            base.Reset();

            this.m_oDockTabMeasureViewport.Clear();

            // Once these are back to -1, empty and false, Paint and MouseUpLeft treat no drag as
            // pending.
            this.m_iResizeIndex = -1;
            this.m_ptResizeMove = PointF.Empty;
            this.m_ptMoveMove = PointF.Empty;
            this.m_bViewPortMove = false;
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentView oDocView = this.ActiveDocumentView;

            PDFDocumentTab oPDFTab = oDocView.DocumentTab as PDFDocumentTab;
            if (oPDFTab == null) return;

            ViewPort oViewPort = this.m_oDockTabMeasureViewport.ActiveViewPort;
            if (oViewPort == null)
            {
                base.MouseDownLeft(e, pAnnotation);
                return;
            }

            DocSecurityFlags oSecFlags = oViewPort.Doc.DocSecurityFlags;
            // Writing measurements is allowed with edit rights, or with comment rights when the
            // document can't be saved remotely. A read-only viewport blocks it either way.
            // PaintKnob applies the same rule to choose the knob colour.
            bool bCanWriteMeasure = (!oSecFlags.CanSaveRemote && oSecFlags.CanComment) || oSecFlags.CanEdit;
            bool bIsReadOnly = (oViewPort.Readonly || !bCanWriteMeasure);

            // Zoom of the draw buffer times the base scale. GetScaledEdge uses it to size the
            // corner hit boxes in PDF units.
            float fScaleX = oPDFTab.GetDrawBuffer().Scale * Redline.BaseScaleX;
            float fScaleY = oPDFTab.GetDrawBuffer().Scale * Redline.BaseScaleY;
            PointF[] oPoints = GetVPPoints();
            PointF ptLocation = oDocView.ScreenToPDF(e.Location);

            //Determine if the point is one of the edges of the viewport
            for (int i = 0; i < oPoints.Length; i++)
            {
                // Corners are tested before the interior, so a press near a corner starts a resize
                // rather than a move.
                PointF pt = oPoints[i];
                RectangleF oScaled = GetScaledEdge(pt, fScaleX, fScaleY);

                if (oScaled.Contains(ptLocation))
                {
                    // A read-only viewport still consumes the click: the return below skips the
                    // base handler without starting a drag.
                    if (!bIsReadOnly)
                    {
                        this.m_iResizeIndex = i;
                        // Seeding the live point with the press location keeps the pending
                        // rectangle close to the current one until the mouse moves.
                        this.m_ptResizeMove = ptLocation;
                        this.m_oRedline.GetInteractionManager().SetInteractionMode(INTERMODE_EDIT_VIEWPORT_RESIZE);
                    }
                    return;
                }
            }
            //Determine if the point is in the viewport, but not the edges - if it is, it's a move type event for x and y
             if (GraphicUtil.FindBoundingBoxPoints(oPoints).Contains(ptLocation))
            {
                if (!bIsReadOnly)
                {
                    this.m_bViewPortMove = true;
                    // Both points start equal, so the move offset is zero until the pointer moves.
                    this.m_ptResizeMove = ptLocation;
                    this.m_ptMoveMove = ptLocation;
                    this.m_oRedline.GetInteractionManager().SetInteractionMode(INTERMODE_EDIT_VIEWPORT_MOVE);
                }
                return;
            }

            base.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Commits a resize or a move. The release point becomes the final live point, and the
            // resulting rectangle is written back to the viewport.
            if (this.m_iResizeIndex >= 0 || this.m_bViewPortMove)
            {
                this.m_ptResizeMove = this.ActiveDocumentView.ScreenToPDF(e.Location);

                RectangleF oRect = GetViewPortRectangle();

                ViewPort oViewPort = this.m_oDockTabMeasureViewport.ActiveViewPort;

                Document oDoc = oViewPort.Doc;
                try
                {
                    // The corner updates and Rebuild are grouped in one transaction, and the
                    // finally block ends it even if one of them throws.
                    oDoc.TransactionStart(Properties.Resources.GetEditViewPortText(), DocTransRebuildEnum.DOC_TRANS_REBUILD_NONE, null);

                    // The rectangle is normalized, so X,Y is its minimum corner and becomes the
                    // lower-left corner.
                    oViewPort.LowerLeftCorner = new PointF(oRect.X, oRect.Y);
                    oViewPort.UpperRightCorner = new PointF(oRect.X + oRect.Width, oRect.Y + oRect.Height);
                    oViewPort.Rebuild();
                }
                finally
                {
                    oDoc.TransactionEnd();
                }

                this.m_iResizeIndex = -1;
                this.m_bViewPortMove = false;
                this.m_oRedline.DefaultInteractionMode();
            }
            //A click without dragging switches back to the default interaction mode
            else if (this.m_bPanning && (Math.Abs(this.m_oPanStartMousePosition.X - e.X) < 8) && (Math.Abs(this.m_oPanStartMousePosition.Y - e.Y) < 8))
            {
                // To count as a click, the pointer must stay under 8 pixels from where panning
                // started on both axes.
                this.m_oRedline.CurrentInteractionMode = this.m_oRedline.GetInteractionManager().DefaultInterractionMode;
            }
            else
            {
                base.MouseUpLeft(e, pAnnotation);
            }
        }

        /// <summary>
        /// Allow user to use resize left+right+top+bottom edges of measure
        /// And then finally move viewport
        /// </summary>
        /// <param name="pDocumentView"></param>
        /// <param name="e"></param>
        /// <param name="pAnnotation"></param>
        public override void MouseMove(DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation)
        {
            // Hover handling that uses the same hit tests as MouseDownLeft. It only switches the
            // interaction mode and doesn't look at the read-only state.
            PDFDocumentTab oPDFTab = pDocumentView.DocumentTab as PDFDocumentTab;
            if (oPDFTab == null) return;

            if (this.m_oDockTabMeasureViewport.ActiveViewPort == null)
            {
                base.MouseMove(pDocumentView, e, pAnnotation);
                return;
            }

            float fScaleX = oPDFTab.GetDrawBuffer().Scale * Redline.BaseScaleX;
            float fScaleY = oPDFTab.GetDrawBuffer().Scale * Redline.BaseScaleY;
            PointF[] oPoints = GetVPPoints();
            PointF ptLocation = pDocumentView.ScreenToPDF(e.Location);

            //Determine if the point is one of the edges of the viewport
            foreach (PointF pt in oPoints)
            {
                RectangleF oScaled = GetScaledEdge(pt, fScaleX, fScaleY);

                if (oScaled.Contains(ptLocation))
                {
                    this.m_oRedline.GetInteractionManager().SetInteractionMode(INTERMODE_EDIT_VIEWPORT_RESIZE);
                   return;
                }
            }
            //Determine if the point is in the viewport, but not the edges - if it is, it's a move type event for x and y
            RectangleF oVPRect = GraphicUtil.FindBoundingBoxPoints(oPoints);
            if (oVPRect.Contains(ptLocation))
            {
                this.m_oRedline.GetInteractionManager().SetInteractionMode(INTERMODE_EDIT_VIEWPORT_MOVE);
               return;
            }

            base.MouseMove(pDocumentView, e, pAnnotation);
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentView oDocView = this.ActiveDocumentView;

            //Invalidating the Viewport
            if (this.m_iResizeIndex >= 0 || this.m_bViewPortMove)
            {
                // The rectangle before the live point changes and the one after are each grown by
                // 2 pixels and repainted together, so the old outline is erased and the new one
                // drawn.
                RectangleF oBefore = oDocView.PDFToScreen(GetViewPortRectangle());
                oBefore.Inflate(2, 2);
                this.m_ptResizeMove = oDocView.ScreenToPDF(e.Location);

                RectangleF oAfter = oDocView.PDFToScreen(GetViewPortRectangle());
                oAfter.Inflate(2, 2);

                Region oInvRegion = new Region(oBefore);
                oInvRegion.Union(oAfter);
                oDocView.Invalidate(oInvRegion);
                oInvRegion.Dispose();
            }
            else
            {
                base.MouseMoveLeft(e, pAnnotation);
            }
        }
        #endregion


        #region helpers
        /// <summary>
        /// Get rectangle coordinates when resizing viewport
        /// </summary>
        /// <returns></returns>
        private RectangleF GetViewPortRectangle()
        {
            //resize event
            if (this.m_iResizeIndex >= 0)
            {
                // The dragged corner is replaced by the live point, and the rectangle is spanned
                // to the diagonally opposite corner, index (i + 2) mod 4.
                PointF[] oPoints = GetVPPoints();
                PointF ptOpposite = PointF.Empty;

                switch (this.m_iResizeIndex)
                {
                    case 0:
                        ptOpposite = oPoints[2];
                        break;
                    case 1:
                        ptOpposite = oPoints[3];
                        break;
                    case 2:
                        ptOpposite = oPoints[0];
                        break;
                    case 3:
                        ptOpposite = oPoints[1];
                        break;
                }

                // Min and Abs normalize the result, so dragging past the opposite corner flips the
                // rectangle. Example: with corners (0,0) and (100,50), dragging index 2 to (30,80)
                // gives (0,0,30,80). Dragging index 0 to (120,60) gives (100,50,20,10).
                float x = Math.Min(this.m_ptResizeMove.X, ptOpposite.X);
                float y = Math.Min(this.m_ptResizeMove.Y, ptOpposite.Y);
                float w = Math.Abs(this.m_ptResizeMove.X - ptOpposite.X);
                float h = Math.Abs(this.m_ptResizeMove.Y - ptOpposite.Y);

                return new RectangleF(x, y, w, h);
            }
            //move event (just move x and y based on the move length, do not resize)
            if (this.m_bViewPortMove)
            {
                PointF[] oPoints = GetVPPoints();
                // A move keeps the size and shifts the bounding box by the pointer travel since
                // the press.
                RectangleF oRect = GraphicUtil.FindBoundingBoxPoints(oPoints);
                float x = this.m_ptResizeMove.X - this.m_ptMoveMove.X;
                float y = this.m_ptResizeMove.Y - this.m_ptMoveMove.Y;

                oRect.Offset(x, y);
                return oRect;
            }
            // Empty when no drag is pending.
            return RectangleF.Empty;
        }

        /// <summary>
        /// Corners in the order lower-left, lower-right, upper-right, upper-left, built from the
        /// two stored corners. It expects an active viewport.
        /// </summary>
        private PointF[] GetVPPoints()
        {
            PointF[] oPoints = new PointF[4];

            ViewPort oViewPort = this.m_oDockTabMeasureViewport.ActiveViewPort;

            PointF ptWC_LL = oViewPort.LowerLeftCorner;
            PointF ptWC_UR = oViewPort.UpperRightCorner;

            oPoints[0] = new PointF(ptWC_LL.X, ptWC_LL.Y);
            oPoints[1] = new PointF(ptWC_UR.X, ptWC_LL.Y);
            oPoints[2] = new PointF(ptWC_UR.X, ptWC_UR.Y);
            oPoints[3] = new PointF(ptWC_LL.X, ptWC_UR.Y);

            return oPoints;
        }

        /// <summary>
        /// Returns a box centred on the corner that reaches 6 divided by the scale in PDF units
        /// each way, which is 6 pixels on screen while the scale is at most 5. Above 5 the scale is
        /// capped, so the box stops shrinking in PDF units. Scale 2 gives a half size of 3 units,
        /// while scale 10 gives 1.2 units, which is 12 pixels.
        /// </summary>
        private RectangleF GetScaledEdge(PointF pPoint, float pScaleX, float pScaleY)
        {
            float minTol = 5f;      // If the DocView is zoomed in we keep a minimal size in PDF units (coords) so the edge stays easy to select.

            float fScaleWidth = Math.Min(pScaleX, minTol);
            float fScaleHeight = Math.Min(pScaleY, minTol);

            return new RectangleF(pPoint.X - (6.0f * (1.0f / fScaleWidth))
                                    , pPoint.Y - (6.0f * (1.0f / fScaleHeight))
                                    , (6.0f * (1.0f / fScaleWidth)) * 2.0f
                                    , (6.0f * (1.0f / fScaleHeight)) * 2.0f);
        }
        #endregion


        #region paint
        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            ViewPort oViewport = this.m_oDockTabMeasureViewport.ActiveViewPort;
            if (oViewport == null) return;

            // Painting works in screen coordinates, so the corners are mapped once here and reused
            // for the path and the knobs.
            PointF ptWC_LL = pDocumentView.PDFToScreen(oViewport.LowerLeftCorner);
            PointF ptWC_UR = pDocumentView.PDFToScreen(oViewport.UpperRightCorner);

            using (GraphicsPath oPath = new GraphicsPath())
            {
                oPath.AddLine(ptWC_LL.X, ptWC_LL.Y, ptWC_UR.X, ptWC_LL.Y);
                oPath.AddLine(ptWC_UR.X, ptWC_LL.Y, ptWC_UR.X, ptWC_UR.Y);
                oPath.AddLine(ptWC_UR.X, ptWC_UR.Y, ptWC_LL.X, ptWC_UR.Y);
                oPath.AddLine(ptWC_LL.X, ptWC_UR.Y, ptWC_LL.X, ptWC_LL.Y);
                pGraphics.FillPath(GraphicUtil.SELECT_BRUSH_LIGHT, oPath);
                pGraphics.DrawPath(this.m_oSelectPen, oPath);

                // Clipping to the viewport keeps the label text inside the rectangle.
                Region oClip = new Region(oPath);
                pGraphics.Clip = oClip;

                AFontItem oFontItem = this.m_oRedline.GetFontManager().DefaultFontItem;
                AFont oFont = oFontItem.Font;

                int fontSize = 16;
                RectangleF oVPRect = oPath.GetBounds();
                float fX = oVPRect.X + 8;
                float fY = oVPRect.Y + fontSize + 8;
                // Text starts 8 pixels in from the left and one font size plus 8 below the top of
                // the bounds. The scale then makes one unit equal to the font size.
                pGraphics.TranslateTransform(fX, fY);
                pGraphics.ScaleTransform(fontSize, fontSize);
                
                oFont.DrawString(pGraphics, Brushes.Black, oViewport.Name, fontSize);
                
                // With that scale in place, 1.15 units moves the second line down by 1.15 font
                // sizes, which is 18.4 pixels.
                pGraphics.TranslateTransform(0, 1.15f);
                oFont.DrawString(pGraphics, Brushes.Black, oViewport.Measure.DisplayRatio, fontSize);
                    
                // The whole transform and clip are cleared, so the knobs and pending rectangle
                // that follow are drawn in plain screen coordinates.
                pGraphics.ResetTransform();
                pGraphics.ResetClip();
                oClip.Dispose();
            }

            this.PaintKnob(pGraphics, oViewport, (new PointF(ptWC_LL.X, ptWC_LL.Y)));
            this.PaintKnob(pGraphics, oViewport, (new PointF(ptWC_UR.X, ptWC_LL.Y)));
            this.PaintKnob(pGraphics, oViewport, (new PointF(ptWC_UR.X, ptWC_UR.Y)));
            this.PaintKnob(pGraphics, oViewport, (new PointF(ptWC_LL.X, ptWC_UR.Y)));

            if (this.m_iResizeIndex >= 0 || this.m_bViewPortMove)
            {
                // During a drag the pending rectangle is outlined on top of the stored one.
                RectangleF oDashRect = this.GetViewPortRectangle();
                pGraphics.DrawRectangle(Pens.Black, pDocumentView.PDFToScreen(oDashRect));
            }
        }

        /// <summary>
        /// Draws an 8 pixel circle centred on the screen point. It uses a different fill when the
        /// viewport can't be written under the same rule as in MouseDownLeft.
        /// </summary>
        private void PaintKnob(APDFGraphics pGraphics, ViewPort pViewPort, PointF pPoint)
        {
            DocSecurityFlags oSecFlags = pViewPort.Doc.DocSecurityFlags;
            bool bCanWriteMeasure = (!oSecFlags.CanSaveRemote && oSecFlags.CanComment) || oSecFlags.CanEdit;
            bool bIsReadOnly = (pViewPort.Readonly || !bCanWriteMeasure);

            RectangleF oCircle = new RectangleF(pPoint.X - 4, pPoint.Y - 4, 8f, 8f);

            pGraphics.FillEllipse(bIsReadOnly ? DrawBuffer.KnobReadOnlyBrush : DrawBuffer.KnobBrush, oCircle);
            pGraphics.DrawEllipse(DrawBuffer.KnobPen, oCircle);
        }
        #endregion

    }
}
