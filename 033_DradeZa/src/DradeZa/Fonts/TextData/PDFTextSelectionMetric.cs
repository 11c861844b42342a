/*
 * Describes a selected stretch of text by its baseline start and end points, its ascent and
 * descent, and its rotation. The same four corners are used in each method. They come from
 * offsetting the baseline ends by the ascent and descent through GraphicUtil.GetNormalFromLine.
 * When the rotation compares equal to zero, the code builds an axis-aligned rectangle from two
 * opposite corners. Otherwise it uses the full four-point outline. DoQuadPoints decides from the
 * page rotation whether the selection needs quad points rather than a plain rectangle.
 */
namespace DradeZa.Fonts.TextData
{
    using System;
    using System.Drawing;
    
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Util;
    
    public class PDFTextSelectionMetric
    {
        // Fields
        private PointF _StartPoint;
        private PointF _EndPoint;
        private float _Ascent;
        private float _Descent;
        /// <summary>
        /// Only compared against zero, to pick between the rectangle and the outline.
        /// </summary>
        private float _Rotation;

        // Methods
        public PDFTextSelectionMetric(PointF pStartPoint, PointF pEndPoint, float pAscent, float pDescent, float pRotation)
        {
            this._StartPoint = pStartPoint;
            this._EndPoint = pEndPoint;
            this._Ascent = pAscent;
            this._Descent = pDescent;
            this._Rotation = pRotation;
        }

        // Properties
        public PointF StartPoint
        {
            get
            {
                return this._StartPoint;
            }
        }
        public PointF EndPoint
        {
            get
            {
                return this._EndPoint;
            }
        }
        public float Ascent
        {
            get
            {
                return this._Ascent;
            }
        }
        public float Descent
        {
            get
            {
                return this._Descent;
            }
        }

        // Methods
        public IPDFGraphicsPath GetPath()
        {
            // The corners are start-descent, end-descent, end-ascent, start-ascent. Each end-point
            // corner uses the reversed argument order with the opposite sign. The order traces the
            // outline in turn, so CloseFigure joins start-ascent back to start-descent.
            PointF[] pts = new PointF[4];
            pts[0] = GraphicUtil.GetNormalFromLine(this._StartPoint, this._EndPoint, -this._Descent);
            pts[1] = GraphicUtil.GetNormalFromLine(this._EndPoint, this._StartPoint, this._Descent);
            pts[2] = GraphicUtil.GetNormalFromLine(this._EndPoint, this._StartPoint, this._Ascent);
            pts[3] = GraphicUtil.GetNormalFromLine(this._StartPoint, this._EndPoint, -this._Ascent);
            // The caller owns the returned path and must dispose of it, as UpdateSelection and
            // Contains do.
            IPDFGraphicsPath pathPath = new PDFGraphicsPathGDI();
            pathPath.AddLines(pts);
            pathPath.CloseFigure();
            return pathPath;
        }
        public void UpdateSelection(IPDFGraphicsPath pGrapahicsPath)
        {
            // When unrotated, start-descent and end-ascent are opposite corners.
            // PDFRectangle.GetRectangle turns them into the whole box without building a path.
            if (PDFUtil.CompareFloat(this._Rotation, 0f))
            {
                PointF end = GraphicUtil.GetNormalFromLine(this._StartPoint, this._EndPoint, -this._Descent);
                PointF orig = GraphicUtil.GetNormalFromLine(this._EndPoint, this._StartPoint, this._Ascent);
                RectangleF rectangle = PDFRectangle.GetRectangle(end, orig);
                pGrapahicsPath.AddRectangle(rectangle);
            }
            else
            {
                // The temporary outline is disposed as soon as it has been appended to the target
                // path.
                IPDFGraphicsPath pathPath = this.GetPath();
                pGrapahicsPath.AddPath(pathPath, false);
                pathPath.Dispose();
            }
        }
        public bool Contains(PointF pPoint)
        {
            if (PDFUtil.CompareFloat(this._Rotation, 0f))
            {
                PointF end = GraphicUtil.GetNormalFromLine(this._StartPoint, this._EndPoint, -this._Descent);
                PointF orig = GraphicUtil.GetNormalFromLine(this._EndPoint, this._StartPoint, this._Ascent);
                return PDFRectangle.GetRectangle(end, orig).Contains(pPoint);
            }
            // For rotated selections, the hit test runs against the filled four-point outline,
            // using IsVisible.
            IPDFGraphicsPath pathPath = this.GetPath();
            bool flag = pathPath.IsVisible(pPoint);
            pathPath.Dispose();
            return flag;
        }
        public RectangleF Bounds
        {
            get
            {
                if (PDFUtil.CompareFloat(this._Rotation, 0f))
                {
                    PointF end = GraphicUtil.GetNormalFromLine(this._StartPoint, this._EndPoint, -this._Descent);
                    PointF orig = GraphicUtil.GetNormalFromLine(this._EndPoint, this._StartPoint, this._Ascent);
                    return PDFRectangle.GetRectangle(end, orig);
                }
                // The same four corners as GetPath, but the bounding box comes straight from the
                // points, so no path object has to be created and disposed.
                PointF[] points = new PointF[] { GraphicUtil.GetNormalFromLine(this._StartPoint, this._EndPoint, -this._Descent), GraphicUtil.GetNormalFromLine(this._EndPoint, this._StartPoint, this._Descent), GraphicUtil.GetNormalFromLine(this._EndPoint, this._StartPoint, this._Ascent), GraphicUtil.GetNormalFromLine(this._StartPoint, this._EndPoint, -this._Ascent) };
                return GraphicUtil.FindBoundingBoxPoints(points);
            }
        }
        public bool DoQuadPoints(Page pTargetPage)
        {
            PointF pointf = this.StartPoint;
            PointF pointf2 = this.EndPoint;
            // Reducing modulo 360 maps a rotation such as 450 to 90.
            switch (pTargetPage.Rotate % 360)
            {
                case 90:
                case 270:
                    // On quarter-turned pages the page's horizontal runs along X. So quad points
                    // are needed only when the start and end X values differ, which means the
                    // baseline is not level on the displayed page.
                    return !PDFUtil.CompareFloat(pointf.X, pointf2.X);

                default:
                    // Otherwise a baseline whose ends share the same Y is level, and a rectangle
                    // is enough. Any difference in Y calls for quad points.
                    return !PDFUtil.CompareFloat(pointf.Y, pointf2.Y);
            }
        }
    }
}
