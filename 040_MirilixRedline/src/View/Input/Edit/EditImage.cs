using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

using Math = System.Math;

namespace Mirilix.Redline.View.Input.Edit
{
    public class EditImage : EditRectangle
    {
        private AnnotationBBImage m_oImage;
        /// <summary>
        /// When this is true, the meaning of Shift is inverted for the current drag (see
        /// SHIFTDown).
        /// </summary>
        private bool m_bShiftPressed = false;
        
        /// <param name="pRedline">Main interface object</param>
        public EditImage(Redline pRedline) : base(pRedline)
        {
            m_oImage = null;
        }


        ////////////////////////////////////////////////////////////////////////////////
        //  Public methods
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Cleans up object and edit
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_oImage = null;
            m_bShiftPressed = false;
        }

        ////////////////////////////////////////////////////////////////////////////////
        //  Protected methods
        ////////////////////////////////////////////////////////////////////////////////

        /// <returns> True if the Content Snap should be applied</returns>
        protected override bool SupportSnapToContent => false;

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // GetShiftPoint needs the image. Without it, GetShiftPoint returns PointF.Empty.
            m_oImage = pAnnotation as AnnotationBBImage;
            base.MouseDownLeft(e, pAnnotation);
        }
        
        /// <param name="pPoint">Current mouse point during a control points dragging in page space</param>
        /// <param name="pStartPoint">Annotation's opposite control point in page space</param>
        /// <param name="pSnapAngle">The angle at which the snap took place</param>
        /// <returns>The point in page space where the shift key is pressed so that ratio is preserved</returns>
        protected override PointF GetShiftPoint(PointF pPoint, PointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
        {
            // Keeping the ratio follows a slope set by the image, not a fixed angle, so no snap
            // angle is reported.
            pSnapAngle = PDFVectorDataSnapAngle.NoSnap;

            return GetShiftPoint(pPoint, pStartPoint);
        }
        /// <param name="pPoint">Current mouse point during a control points dragging in page space</param>
        /// <param name="pStartPoint">Annotation's opposite control point in page space</param>
        /// <returns>The point in page space where the shift key is pressed so that ratio is preserved</returns>
        protected override PointF GetShiftPoint(PointF pPoint, PointF pStartPoint)
        {
            if (m_oImage == null)
                return PointF.Empty;

            pPoint = m_oImage.BackThroughTheAAMatrix(pPoint);
            pStartPoint = m_oImage.BackThroughTheAAMatrix(pStartPoint);

            // This is the height to width slope of the bitmap; a 200 wide by 100 high image gives
            // 0.5.
            float ratio =(float) m_oImage.DrawImage.Height / (float) m_oImage.DrawImage.Width ;

            // On a page rotated by 90 or 270 degrees the image's axes are swapped relative to the
            // annotation frame, so the slope is inverted.
            if (m_oRedline.ActivePage.Rotate % 180 == 90)
            {
                ratio = 1 / ratio;
            }

            float horDiff = pPoint.X - pStartPoint.X;
            float verDiff = pPoint.Y - pStartPoint.Y;
            // Pick the diagonal for the cursor's quadrant. Deltas with the same sign (both
            // positive, or both zero or negative) keep a positive slope; otherwise the slope is
            // negated.
            if (horDiff > 0)
            {
                if (verDiff <= 0)
                {
                    ratio = -ratio;
                }
            }
            else if (verDiff > 0)
            {
                ratio = -ratio;
            }


            // Project the cursor orthogonally onto the line through the start point with this
            // slope. For example, start (0,0), point (10,0) and ratio -0.5 give (8,-4), which lies
            // on y = -0.5x.
            float r2 = ratio * ratio;
            float x = (r2 * pStartPoint.X + pPoint.X - ratio * pStartPoint.Y + ratio * pPoint.Y) / (1 + r2);
            float y = (-ratio * pStartPoint.X + ratio * pPoint.X + pStartPoint.Y + r2 * pPoint.Y) / (1 + r2);

            PointF m = new PointF(x, y);
            return m_oImage.ThroughTheAAMatrix(m);
        }
        
        public override void ControlPointInit()
        {
            // The Corner1 handle keeps the ratio by default, and holding Shift frees it. Other
            // handles keep the ratio only while Shift is held.
            m_bShiftPressed = m_oControlPoint.BallType == ControlPoint.TypeEnum.Corner1;

            base.ControlPointInit();
        }

        protected override bool SHIFTDown => m_bShiftPressed ? !base.SHIFTDown : base.SHIFTDown;

        ////////////////////////////////////////////////////////////////////////////////
        //  Graphics
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Paints a drag rectangle that has not been reported to the core yet
        /// </summary>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            // Snap to content is off for images, so no snap widget is drawn here.
            if ((m_oRect == RectangleF.Empty) || (m_oControlPoint == null))
                return;

            AnnotationBBImage oAnnot = pControlPoint.Annotation as AnnotationBBImage;
            if (oAnnot == null)
                return;

            ControlPoint oStPoint = oAnnot.GetOppositeControlPoint(m_oControlPoint);

            DocumentView oDocView = ActiveDocumentView;
            oDocView.SetupGraphicsForAnnotationRotation(pGraphics, oAnnot, oStPoint);

            // Adjust the preview rectangle for the page's rotation before drawing it.
            RectangleF rectNewSquare = oDocView.SetupRectangleForPageRotation(pGraphics, oAnnot.Page, m_oRect);

            pGraphics.DrawRectangle(Pens.Black, rectNewSquare);
            // Fill the interior color first so the image is painted over it.
            using (SolidBrush oInteriorBrush = new SolidBrush(oAnnot.InteriorColor))
                pGraphics.FillRectangle(oInteriorBrush, rectNewSquare);
            PointF center = GraphicUtil.FindCenter(rectNewSquare);
            
            // Mirror about the center so a flipped image still fills the same rectangle. The
            // transform stays on pGraphics after this method returns.
            pGraphics.TranslateTransform(center.X , center.Y);
            pGraphics.ScaleTransform(oAnnot.MirrorHorizontal?-1:1, oAnnot.MirrorVertical?-1:1);
            pGraphics.TranslateTransform(-center.X, -center.Y);
            pGraphics.DrawImage(oAnnot.DrawImage, rectNewSquare);
        }
    }
}
