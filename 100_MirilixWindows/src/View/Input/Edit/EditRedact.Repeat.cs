/*
 * Lets the user drag a corner of a redaction annotation to resize it. While the mouse moves, the
 * point is snapped in PDF space, the annotation computes the resized rectangle, and that rectangle
 * is kept in screen coordinates in m_oRect as a preview. On release the annotation's control point
 * is moved and annotations are refreshed. PaintControlPoint draws the preview only while m_oRect
 * is non-empty, and Reset clears it.
 */
using System.Drawing;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;

    public class EditRedact : EditMarkup
    {
        #region Data

        /// <summary>
        /// Screen-space outline of the rectangle being dragged; Empty means no drag is in progress.
        /// </summary>
        protected BBRectangleF m_oRect;

        #endregion

        #region Ctor

        public EditRedact(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
          : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oRect = BBRectangleF.Empty;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Resizing a redaction needs comment permission; null flags deny it.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null) return false;
            return pDocSecurityFlags.CanComment;
        }

        public override void Reset()
        {
            m_oRect = BBRectangleF.Empty;
            base.Reset();
        }

        public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            m_oCachedScreenPoint = pScreenPoint;
            DocumentCanvas aCanvas = ActiveDocumentCanvas;

            // The region is built from the previous preview before m_oRect is replaced, so the
            // union of old and new areas is repainted and the stale outline is erased.
            Region invalidRegion = new Region(CreateInvalidRect().ToGDI());
            AnnotationRedact a = pControlPoint.Annotation as AnnotationRedact;
            BBPointF aPDFPoint = UnitsManager.GetSnapPointPDF(aCanvas, aCanvas.ScreenToPDF(pScreenPoint));
            m_oRect = aCanvas.PDFToScreen(a.CalculateNewRectangle(pControlPoint, aPDFPoint));
            invalidRegion.Union(CreateInvalidRect().ToGDI());

            aCanvas.Invalidate(invalidRegion);
            invalidRegion.Dispose();
        }

        /// <summary>
        /// Grows the rectangle by one pixel on each side so the outline's edge pixels repaint, e.g.
        /// (10,10,50,20) becomes (9,9,52,22).
        /// </summary>
        private BBRectangleF CreateInvalidRect()
        {
            return new BBRectangleF(m_oRect.X - 1, m_oRect.Y - 1, m_oRect.Width + 2, m_oRect.Height + 2);
        }

        public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            var aCanvas = ActiveDocumentCanvas;
            var aDocumentContext = aCanvas.DocumentContext;
            if (aDocumentContext == null) return;

            var aPDFPoint = UnitsManager.GetSnapPointPDF(aCanvas, aCanvas.ScreenToPDF(pScreenPoint));
            var aOpposite = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);

            // The annotation is left unchanged when CompareWidthOrHeight reports true for the
            // dropped point against the opposite control point.
            if (aPDFPoint.CompareWidthOrHeight(aOpposite.PointF))
                return;

            (pControlPoint.Annotation as AnnotationRedact).MoveControlPoint(pControlPoint, aPDFPoint);
            ((IRefreshView)Redline.Core).DoViewRefresh(aDocumentContext.Document, GraphicsUtil.RefreshFlags.Annotations);
        }

        #endregion

        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            // Draws only while a drag preview exists.
            if (m_oRect != BBRectangleF.Empty)
            {
                pGraphics.DrawRectangle(pGraphics.CreatePen(PDFColors.Blue), m_oRect);
            }
        }
    }
}
