/*
 * Places a circle markup on the active page in one of two ways. A plain drag goes through the
 * inherited rectangle selection, which raises OnSelectRectangle and makes a circle inscribed in
 * the snapped rectangle. Holding ALT at mouse down instead fixes a snapped center and switches to
 * radius mode, where moves redraw a rubber-band circle and mouse up builds the circle from the
 * center and an edge point. m_bGettingRadius chooses between the modes in every mouse handler and
 * in Paint, and m_bSingleClick lets a click near the center be followed by a button-free move and
 * a second click. Both creation paths use the temp annotation as a template and then apply the
 * same default and sticky-mode handling.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.Support.Annotations;
using System.Windows.Media;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Add
{
   using Redline = Mirilix.Framework.Redline;
   public class AddCircle : SelectRectangle, IAddAnnotation
   {
      #region VARIABLES

      /// <summary>
      /// True from an ALT mouse down until a circle is created from center and edge; while it is
      /// true, mouse input bypasses the base rectangle selection.
      /// </summary>
      protected bool m_bGettingRadius;
      /// <summary>
      /// Stored in PDF space and converted back to screen on each use, so it does not depend on the
      /// canvas view at the time of the press.
      /// </summary>
      private Mirilix.Core.Graphics.BBPointF m_oPDFCenterPoint;
      /// <summary>
      /// Equals the center right after the press, which makes GetRadiusRectangle return an empty
      /// rectangle until the pointer moves.
      /// </summary>
      private Mirilix.Core.Graphics.BBPointF m_oPDFMousePoint;
      #endregion
      #region METHODS

      public AddCircle(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
         : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
      {
         // The base class raises this with the selected rectangle; the handler turns it into an
         // inscribed circle.
         OnSelectRectangle += new SelectRectangleHandler(AddCircle_OnSelectRectangle);
      }
      public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
      {
         // Without security flags, commenting is refused.
         if (pDocSecurityFlags == null)
            return false;
         else
            return pDocSecurityFlags.CanComment;
      }
      public override System.Windows.Forms.Cursor Cursor
      {
         get
         {
            return CursorManager.Ellipse;
         }
      }
      public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
      {
         return true;
      }
      /// <summary>
      /// This is the interface type and default for the interaction
      /// </summary>
      public override bool IsMarkup
      {
         get
         {
            return true;
         }
      }
      /// <summary>
      /// Allow Snap to grid support
      /// </summary>
      public override bool SupportSnapToGrid
      {
         get
         {
            return true;
         }
      }
      /// <summary>
      /// Allow Snap to Pdf Content
      /// </summary>
      public override bool SupportSnapToContent
      {
         get
         {
            return true;
         }
      }
      /// <summary>
      /// Get the Help Message
      /// </summary>
      public override string Message
      {
         get
         {
            return CoreLoc.Translated.StrSelectRegionToPlaceElipse;
         }
      }
      /// <summary>
      /// ALT pressed outside radius mode starts it, and ALT pressed during radius mode is ignored.
      /// A press without ALT reaches the base only when radius mode is off, so a second press after
      /// a near-center click does nothing until its release.
      /// </summary>
      public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
      {
         // ALT will center the CenterPoint on the current position and support snap to content.
         if (InputManager.ALTDown)
         {
            if (m_bGettingRadius == false)
            {
               // The press point is snapped before it becomes the center, so the center lands on
               // the grid or on content.
               e = UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, e, this.SupportSnapToContent, this.SupportSnapToMarkup, false);
               m_bGettingRadius = true;
               m_oPDFCenterPoint = ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB());
               m_oPDFMousePoint = m_oPDFCenterPoint;
            }
         }
         else if (m_bGettingRadius == false)
         {
            base.MouseDownLeft(e, pAnnotation);
         }
      }
      public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
      {
         if (m_bGettingRadius)
         {
            if (SupportSnapToGrid)
            {
               e = UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, e, this.SupportSnapToContent, this.SupportSnapToMarkup, false);
            }

            // The center is rounded to whole screen pixels so it can be compared with the integer
            // mouse coordinates.
            Mirilix.Core.Graphics.BBPoint pdfCenterPoint = BBPoint.Round(ActiveDocumentCanvas.PDFToScreen(m_oPDFCenterPoint));
            // A release at least 6 pixels from the center on either axis completes the circle. For
            // example, with the center at (100,100), a release at (106,100) creates it, while a
            // release at (104,103) only sets m_bSingleClick and radius mode continues.
            if ((Math.Abs(pdfCenterPoint.X - e.X) >= 6) ||
            (Math.Abs(pdfCenterPoint.Y - e.Y) >= 6))
            {
               m_bGettingRadius = false;
               // in order to use this beahvior in hte Issue UI, we need to support single click.
               m_bSingleClick = false;

               // pdfCenter holds the center in screen coordinates, because the two-point
               // CreateCircle converts both points to PDF itself.
               Mirilix.Core.Graphics.BBPointF pdfCenter = ActiveDocumentCanvas.PDFToScreen(m_oPDFCenterPoint);
               Mirilix.Core.Graphics.BBPointF edge = e.Location.ToBB();

               CreateCircle(pdfCenter, edge);
            }
            else
            {
               // The release is too close to the center, so radius mode stays on and MouseMove
               // starts following the pointer without a pressed button; the next release decides
               // the radius.
               m_bSingleClick = true;
            }
         }
         else
         {
            base.MouseUpLeft(e, pAnnotation);
         }
      }
      public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
      {
         if (m_bGettingRadius)
         {
            if (SupportSnapToGrid)
            {
               e = UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, e, this.SupportSnapToContent, this.SupportSnapToMarkup, true);
            }

            // Both the old and the new screen rectangles are taken so the repaint covers where the
            // circle was and where it is now.
            BBRectangleF oldRect = GetRadiusRectangle();
            m_oPDFMousePoint = ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB());
            BBRectangleF newRect = GetRadiusRectangle();

            newRect.Inflate(InvalidRectInflationValue, InvalidRectInflationValue);
            System.Drawing.Region region = null;
            // The old rectangle is empty on the first move after the center is set, so only the
            // new area is invalidated then.
            if (oldRect.IsEmpty == false)
            {
               oldRect.Inflate(InvalidRectInflationValue, InvalidRectInflationValue);
               region = new System.Drawing.Region(oldRect.ToGDI());
               region.Union(newRect.ToGDI());
            }
            else
            {
               region = new System.Drawing.Region(newRect.ToGDI());
            }

            ActiveDocumentCanvas.Invalidate(region);
            // The GDI+ region is disposed once Invalidate has been given it.
            region.Dispose();
         }
         else
         {
            base.MouseMoveLeft(e, pAnnotation);
         }
      }

      /// <summary>
      /// Returns the square that bounds the circle through the mouse point. For example, center
      /// (10,20) and mouse (13,24) give radius 5 and the PDF rectangle (5,15,10,10), which is
      /// returned in screen coordinates. When the two points compare equal it returns
      /// BBRectangleF.Empty, which callers treat as nothing to draw.
      /// </summary>
      private BBRectangleF GetRadiusRectangle()
      {
         if (GraphicUtil.ComparePoints(m_oPDFCenterPoint, m_oPDFMousePoint) == false)
         {
            Mirilix.Core.Graphics.BBPointF pt = m_oPDFCenterPoint;
            Mirilix.Core.Graphics.BBPointF toPt = m_oPDFMousePoint;
            float radius = GraphicUtil.LineLength(pt, toPt);

            Mirilix.Core.Graphics.BBRectangleF rect = new Mirilix.Core.Graphics.BBRectangleF((m_oPDFCenterPoint.X - radius), (m_oPDFCenterPoint.Y - radius), (radius * 2f), (radius * 2f));

            return ActiveDocumentCanvas.PDFToScreen(rect);
         }
         else
         {
            return BBRectangleF.Empty;
         }
      }

      /// <summary>
      /// Button-free moves matter in radius mode only after a near-center click; they are then
      /// routed to MouseMoveLeft so the circle follows the pointer.
      /// </summary>
      public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
      {
         if (m_bGettingRadius)
         {
            if (m_bSingleClick)
            {
               MouseMoveLeft(e, pAnnotation);
            }
         }
         else
         {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
         }
      }
      public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
      {
         // The snap widget is drawn first, in every mode.
         UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

         // The outline color follows the circle temp annotation when there is one, and is red
         // otherwise.
         var color = BBColor.Red;
         AnnotationCircle tempAnnot = Redline.Core.TempAnnotation as AnnotationCircle;
         if (tempAnnot != null)
         {
            color = tempAnnot.Color;
         }

         var graphicLinePen = pGraphics.CreatePen(color, 1);
         var selectPen = GetSelectPen(pGraphics);

         // Radius mode draws the radius line with the selection pen plus the circle; rectangle
         // mode draws the inscribed ellipse together with its selection rectangle.
         if (m_bGettingRadius)
         {
            var radiusRect = GetRadiusRectangle();
            if (radiusRect.IsEmpty == false)
            {
               var pt = pDocumentCanvas.PDFToScreen(m_oPDFCenterPoint);
               var toPt = pDocumentCanvas.PDFToScreen(m_oPDFMousePoint);
               pGraphics.DrawLine(selectPen, pt, toPt);
               pGraphics.DrawEllipse(graphicLinePen, radiusRect);
            }
         }
         else if (m_bGettingRectangle)
         {
            pGraphics.DrawEllipse(graphicLinePen, GetRectangle());
            pGraphics.DrawRectangle(selectPen, GetRectangle());
         }
         graphicLinePen.Dispose();
      }

      public override bool AllowAnnotationSelection
      {
         get
         {
            return false;
         }
      }
      private void AddCircle_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
      {
         CreateCircle(pRectangle);
      }
      /// <summary>
      /// Turns a screen rectangle from the drag into a circle on the active page. It returns
      /// without adding anything when the canvas has no document context.
      /// </summary>
      protected virtual void CreateCircle(Mirilix.Core.Graphics.BBRectangleF pRect)
      {
         DocumentCanvas docCanvas = this.ActiveDocumentCanvas;
         DocumentContext docContext = docCanvas.DocumentContext;
         if (docContext == null)
            return;

         /*
      Converting from Doc Sapce to PDF Space had to be done first when we are using a Snapping Grid
      The rectangle being created has to Align in PDF Space and then put translated into Doc Sapce.
      we cant round PDF values to Doc Space or it makes it off by Snaps
      */

         AnnotationCircle cir = docContext.ActivePage.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Circle, Redline.Core.TempAnnotation as AnnotationCircle) as AnnotationCircle;
         cir.RectangleF = UnitsManager.GetSnapRectanglePDF(docCanvas, docCanvas.ScreenToPDF(pRect), true, true, true);
         cir.Rebuild();

         // With dynamic defaults on, the new circle becomes the default for later circles.
         if (Revu.Application.DynamicDefault)
         {
            Revu.Application.DefaultsManager.SetDefaultAnnotation(cir);
         }

         // Outside sticky mode the tool hands control back to the default interaction after one
         // circle. In sticky mode it stays active and only requests a thumbnail refresh for the
         // document.
         if (this.InputManager.StickyInterractionMode == false)
         {
            docContext.ActiveAnnotation = cir;
            this.InputManager.SetDefaultInteraction();
         }
         else
         {
            docContext.ActiveAnnotation = cir;
            ((IRefreshView)Redline.Core).DoViewRefresh(docContext.Document, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.RefreshThumb);
         }

         // Only this rectangle path reports the line style to analytics.
         AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(cir), cir, "AddMarkupWithLineStyle");
      }

      /// <summary>
      /// Create the circle.
      /// </summary>
      /// <param name="pCenter">point where the circle is centered.</param>
      /// <param name="pEdge">point ont he edge of the circle (so we can determine the radius)</param>
      private void CreateCircle(Mirilix.Core.Graphics.BBPointF pCenter, Mirilix.Core.Graphics.BBPointF pEdge)
      {
         // Both points arrive in screen coordinates, and the method returns silently when there is
         // no document context.
         DocumentCanvas docCanvas = this.ActiveDocumentCanvas;
         DocumentContext docContext = docCanvas.DocumentContext;
         if (docContext == null)
            return;

         AnnotationCircle cir = docContext.ActivePage.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Circle, Redline.Core.TempAnnotation as AnnotationCircle) as AnnotationCircle;

         // Center and edge are each converted to PDF and snapped separately, and the radius is
         // measured between the snapped points. For example, center (0,0) and edge (3,4) give
         // radius 5 and bounds (-5,-5,10,10).
         Mirilix.Core.Graphics.BBPointF center = UnitsManager.GetSnapPointPDF(docCanvas, docCanvas.ScreenToPDF(pCenter));
         Mirilix.Core.Graphics.BBPointF edge = UnitsManager.GetSnapPointPDF(docCanvas, docCanvas.ScreenToPDF(pEdge));

         float radius = GraphicUtil.LineLength(center, edge);
         cir.RectangleF = new Mirilix.Core.Graphics.BBRectangleF((center.X - radius), (center.Y - radius), (radius * 2f), (radius * 2f));
         cir.Rebuild();

         if (Revu.Application.DynamicDefault)
         {
            Revu.Application.DefaultsManager.SetDefaultAnnotation(cir);
         }

         // The sticky-mode handling is the same as on the rectangle path.
         if (this.InputManager.StickyInterractionMode == false)
         {
            docContext.ActiveAnnotation = cir;
            this.InputManager.SetDefaultInteraction();
         }
         else
         {
            docContext.ActiveAnnotation = cir;
            ((IRefreshView)Redline.Core).DoViewRefresh(docContext.Document, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.RefreshThumb);
         }
      }

      /// <summary>
      /// Creates a new circle temp annotation on the temp page, with no template, only when
      /// CheckCleanTempAnnotation returns true. That temp annotation supplies Paint's color and
      /// serves as the template for new circles.
      /// </summary>
      public void BuildTempAnnotation()
      {
         if (CheckCleanTempAnnotation<AnnotationCircle>())
         {
            Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Circle, null);
            Redline.Core.TempAnnotation.Rebuild();
         }
      }

      public bool ShowTempAnnotationInProperties
      {
         get
         {
            return true;
         }
      }

      #endregion
   }
}
