/*
 * Path elements that record PDF path construction steps as stored coordinates, each tagged with
 * the PDFPathTerminatorTypeEnu value of its kind. Transform rewrites the stored points in place
 * through GraphicUtil, so afterwards an element holds transformed coordinates and any bounds taken
 * later reflect them. FindBoundingHelper only widens the four running min/max values handed in, so
 * a path's box comes from calling it on each element in turn with the same four variables.
 * Rectangles keep three corners and an orientation flag; the flag is refreshed on every Transform
 * and decides how their bounds and fourth corner are computed.
 */
namespace DradeZa.PDFGraphics
{
    #region Using Directives


    using CoreTypes = Mirilix.Core.CoreTypes;

    using Mirilix.Core.DataTypes;

    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

    using DradeZa.PDFTypes;
    using DradeZa.Util;
    using DradeZa.PDFTypes.Extended;

    #endregion

    /// <summary>
    /// Common base for the element kinds. It stores the kind code as an int, fixed at construction,
    /// and declares the in-place transform and the bounds-widening step that every element kind
    /// implements.
    /// </summary>
    internal abstract class APDFPathElement
    {
        /// <summary>
        /// Set once by the constructor and never written again, so an element never changes kind.
        /// </summary>
        private int m_iCmd;

        public APDFPathElement(int pCmd)
        {
            m_iCmd = pCmd;
        }

        public int Cmd
        {
            get
            {
                return m_iCmd;
            }
        }

        /// <summary>
        /// Transforms the current state of the points.
        /// </summary>
        /// <param name="pMatrix">The matrix to apply to the points.</param>
        public abstract void Transform(float[] pMatrix);

        /// <summary>
        /// Helper for calculating the bounding rect for special terminators.
        /// </summary>
        /// <param name="pMinX"></param>
        /// <param name="pMinY"></param>
        /// <param name="pMaxX"></param>
        /// <param name="pMaxY"></param>
        internal abstract void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY);
    }

    /// <summary>
    /// Starting point of a new subpath: one point, moved by Transform and counted by the bounds
    /// like any other point.
    /// </summary>
    internal class MoveToElement : APDFPathElement
    {
        private float m_iX;
        private float m_iY;

        public MoveToElement(float pX, float pY)
            :
            base((int)PDFPathTerminatorTypeEnu.MoveTo)
        {
            m_iX = pX;
            m_iY = pY;
        }

        public float X
        {
            get
            {
                return m_iX;
            }
        }

        public float Y
        {
            get
            {
                return m_iY;
            }
        }

        public override void Transform(float[] pMatrix)
        {
            // The fields are passed by ref, so the element's own coordinates are overwritten and
            // no new element is produced; transforming twice applies the matrix twice.
            GraphicUtil.TransformPoint(pMatrix, ref m_iX, ref m_iY);
        }

        /// <summary>
        /// Each coordinate is tested against the minimum and the maximum separately, so one point
        /// may update both; a point already inside the running box leaves it unchanged.
        /// </summary>
        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            if (m_iX < pMinX)
            {
                pMinX = m_iX;
            }
            if (m_iY < pMinY)
            {
                pMinY = m_iY;
            }
            if (m_iX > pMaxX)
            {
                pMaxX = m_iX;
            }
            if (m_iY > pMaxY)
            {
                pMaxY = m_iY;
            }
        }
    }

    /// <summary>
    /// Straight segment to one point; its transform and bounds handling match MoveToElement.
    /// </summary>
    internal class LineToElement : APDFPathElement
    {
        private float m_iX;
        private float m_iY;

        public LineToElement(float pX, float pY)
            :
            base((int)PDFPathTerminatorTypeEnu.LineTo)
        {
            m_iX = pX;
            m_iY = pY;
        }

        public float X
        {
            get
            {
                return m_iX;
            }
        }

        public float Y
        {
            get
            {
                return m_iY;
            }
        }

        public override void Transform(float[] pMatrix)
        {
            GraphicUtil.TransformPoint(pMatrix, ref m_iX, ref m_iY);
        }

        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            if (m_iX < pMinX)
            {
                pMinX = m_iX;
            }
            if (m_iY < pMinY)
            {
                pMinY = m_iY;
            }
            if (m_iX > pMaxX)
            {
                pMaxX = m_iX;
            }
            if (m_iY > pMaxY)
            {
                pMaxY = m_iY;
            }
        }
    }

    /// <summary>
    /// Adds a Bézier spline to the current path.
    /// </summary>
    internal class CurveToElement : APDFPathElement
    {
        private float m_iX1;
        private float m_iY1;
        private float m_iX2;
        private float m_iY2;
        private float m_iX3;
        private float m_iY3;

        /// <summary>
        /// Stores both control points and the end point; the start point of the curve is not kept
        /// in this element.
        /// </summary>
        public CurveToElement(float pX1, float pY1, float pX2, float pY2, float pX3, float pY3)
            :
            base((int)PDFPathTerminatorTypeEnu.Curve)
        {
            m_iX1 = pX1;
            m_iY1 = pY1;
            m_iX2 = pX2;
            m_iY2 = pY2;
            m_iX3 = pX3;
            m_iY3 = pY3;
        }

        public float X1
        {
            get
            {
                return m_iX1;
            }
        }

        public float Y1
        {
            get
            {
                return m_iY1;
            }
        }

        public float X2
        {
            get
            {
                return m_iX2;
            }
        }

        public float Y2
        {
            get
            {
                return m_iY2;
            }
        }

        public float X3
        {
            get
            {
                return m_iX3;
            }
        }

        public float Y3
        {
            get
            {
                return m_iY3;
            }
        }

        public override void Transform(float[] pMatrix)
        {
            // All three stored points go through the same matrix, so the control points stay
            // consistent with the end point.
            GraphicUtil.TransformPoint(pMatrix, ref m_iX1, ref m_iY1);
            GraphicUtil.TransformPoint(pMatrix, ref m_iX2, ref m_iY2);
            GraphicUtil.TransformPoint(pMatrix, ref m_iX3, ref m_iY3);
        }

        /// <summary>
        /// The bounds include the control points as well as the end point. A cubic Bézier lies
        /// within the hull of its control points, so this box covers the curve but can be larger
        /// than it.
        /// </summary>
        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            if (m_iX1 < pMinX)
            {
                pMinX = m_iX1;
            }
            if (m_iY1 < pMinY)
            {
                pMinY = m_iY1;
            }
            if (m_iX1 > pMaxX)
            {
                pMaxX = m_iX1;
            }
            if (m_iY1 > pMaxY)
            {
                pMaxY = m_iY1;
            }

            if (m_iX2 < pMinX)
            {
                pMinX = m_iX2;
            }
            if (m_iY2 < pMinY)
            {
                pMinY = m_iY2;
            }
            if (m_iX2 > pMaxX)
            {
                pMaxX = m_iX2;
            }
            if (m_iY2 > pMaxY)
            {
                pMaxY = m_iY2;
            }

            if (m_iX3 < pMinX)
            {
                pMinX = m_iX3;
            }
            if (m_iY3 < pMinY)
            {
                pMinY = m_iY3;
            }
            if (m_iX3 > pMaxX)
            {
                pMaxX = m_iX3;
            }
            if (m_iY3 > pMaxY)
            {
                pMaxY = m_iY3;
            }
        }
    }

    /// <summary>
    /// Adds a Bézier spline to the current path.
    /// </summary>
    internal class CurveToVElement : APDFPathElement
    {
        /// <summary>
        /// Only the second control point and the end point are kept; this form's first control
        /// point is not stored, so Transform and the bounds cover just these two points.
        /// </summary>
        private float m_iX2;
        private float m_iY2;
        private float m_iX3;
        private float m_iY3;

        public CurveToVElement(float pX2, float pY2, float pX3, float pY3)
            :
            base((int)PDFPathTerminatorTypeEnu.CurveV)
        {
            m_iX2 = pX2;
            m_iY2 = pY2;
            m_iX3 = pX3;
            m_iY3 = pY3;
        }

        public float X2
        {
            get
            {
                return m_iX2;
            }
        }

        public float Y2
        {
            get
            {
                return m_iY2;
            }
        }

        public float X3
        {
            get
            {
                return m_iX3;
            }
        }

        public float Y3
        {
            get
            {
                return m_iY3;
            }
        }

        /// <summary>
        /// Moves only the two stored points.
        /// </summary>
        public override void Transform(float[] pMatrix)
        {
            GraphicUtil.TransformPoint(pMatrix, ref m_iX2, ref m_iY2);
            GraphicUtil.TransformPoint(pMatrix, ref m_iX3, ref m_iY3);
        }

        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            if (m_iX2 < pMinX)
            {
                pMinX = m_iX2;
            }
            if (m_iY2 < pMinY)
            {
                pMinY = m_iY2;
            }
            if (m_iX2 > pMaxX)
            {
                pMaxX = m_iX2;
            }
            if (m_iY2 > pMaxY)
            {
                pMaxY = m_iY2;
            }

            if (m_iX3 < pMinX)
            {
                pMinX = m_iX3;
            }
            if (m_iY3 < pMinY)
            {
                pMinY = m_iY3;
            }
            if (m_iX3 > pMaxX)
            {
                pMaxX = m_iX3;
            }
            if (m_iY3 > pMaxY)
            {
                pMaxY = m_iY3;
            }
        }
    }

    /// <summary>
    /// Adds a Bézier spline to the current path.
    /// </summary>
    internal class CurveToYElement : APDFPathElement
    {
        /// <summary>
        /// Mirror of CurveToVElement: the first control point and the end point are kept, and the
        /// second control point is not stored.
        /// </summary>
        private float m_iX1;
        private float m_iY1;
        private float m_iX3;
        private float m_iY3;

        public CurveToYElement(float pX1, float pY1, float pX3, float pY3)
            :
            base((int)PDFPathTerminatorTypeEnu.CurveY)
        {
            m_iX1 = pX1;
            m_iY1 = pY1;
            m_iX3 = pX3;
            m_iY3 = pY3;
        }

        public float X1
        {
            get
            {
                return m_iX1;
            }
        }

        public float Y1
        {
            get
            {
                return m_iY1;
            }
        }

        public float X3
        {
            get
            {
                return m_iX3;
            }
        }

        public float Y3
        {
            get
            {
                return m_iY3;
            }
        }

        public override void Transform(float[] pMatrix)
        {
            GraphicUtil.TransformPoint(pMatrix, ref m_iX1, ref m_iY1);
            GraphicUtil.TransformPoint(pMatrix, ref m_iX3, ref m_iY3);
        }

        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            if (m_iX1 < pMinX)
            {
                pMinX = m_iX1;
            }
            if (m_iY1 < pMinY)
            {
                pMinY = m_iY1;
            }
            if (m_iX1 > pMaxX)
            {
                pMaxX = m_iX1;
            }
            if (m_iY1 > pMaxY)
            {
                pMaxY = m_iY1;
            }

            if (m_iX3 < pMinX)
            {
                pMinX = m_iX3;
            }
            if (m_iY3 < pMinY)
            {
                pMinY = m_iY3;
            }
            if (m_iX3 > pMaxX)
            {
                pMaxX = m_iX3;
            }
            if (m_iY3 > pMaxY)
            {
                pMaxY = m_iY3;
            }
        }
    }

    /// <summary>
    /// Closes the current figure and starts a new figure.
    /// </summary>
    internal class CloseFigureElement : APDFPathElement
    {
        /// <summary>
        /// Carries no coordinates; only its kind code marks where a subpath closes.
        /// </summary>
        public CloseFigureElement()
            :
            base((int)PDFPathTerminatorTypeEnu.CloseFigure)
        {
            
        }

        /// <summary>
        /// With no points, both overrides do nothing and leave the running box unchanged.
        /// </summary>
        public override void Transform(float[] pMatrix) { }

        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY) {}
    }

    /// <summary>
    /// Rectangle
    /// </summary>
    internal class RectangleElement : APDFPathElement
    {
        /// <summary>
        /// Three corners of the rectangle: the origin, the origin plus the width along X, and the
        /// origin plus the height along Y. GetFarPoint derives the fourth corner.
        /// </summary>
        private System.Drawing.PointF[] m_iPoints;
        /// <summary>
        /// Orientation from PDFRectangle.GetOrthogonalEnum, set after each Transform. The value
        /// None selects the general code paths for the bounds and the far point.
        /// </summary>
        private OrthogonalEnum m_iOrthogonal;

        public RectangleElement(float pX, float pY, float pWidth, float pHeight)
            :
            base((int)PDFPathTerminatorTypeEnu.Rectangle)
        {
            // Example: (2, 3, 4, 5) stores (2,3), (6,3) and (2,8). A negative width or height
            // places those corners on the other side of the origin.
            m_iPoints = new System.Drawing.PointF[]
            {
                new System.Drawing.PointF(pX, pY),
                new System.Drawing.PointF(pX + pWidth, pY),
                new System.Drawing.PointF(pX, pY + pHeight)
            };

            // Untransformed corners are axis-aligned by construction, so the flag starts as a
            // non-None value without calling GetOrthogonalEnum.
            m_iOrthogonal = OrthogonalEnum.BottomLeft;
        }

        public override void Transform(float[] pMatrix)
        {
            // The points are transformed inside the stored array, and then the orientation is
            // recomputed because the matrix may rotate or skew the corners.
            GraphicUtil.TransformPoints(pMatrix, m_iPoints);

            m_iOrthogonal = PDFRectangle.GetOrthogonalEnum(m_iPoints);
        }

        /// <summary>
        /// True for every orientation other than None, including the initial value before any
        /// Transform.
        /// </summary>
        public bool IsOrthogonal
        {
            get
            {
                return m_iOrthogonal != OrthogonalEnum.None;
            }
        }

        /// <summary>
        /// Computed from the current points on each read; nothing is cached.
        /// </summary>
        public System.Drawing.RectangleF RectangleOrthogonal
        {
            get
            {
                return PDFRectangle.GetRectOrthogonal(m_iPoints);
            }
        }


        /// <summary>
        /// Returns the stored array itself. Writing to its elements changes this element's corners
        /// without updating the orientation flag.
        /// </summary>
        public System.Drawing.PointF[] Points
        {
            get
            {
                return m_iPoints;
            }
        }

        /// <summary>
        /// The fourth corner. In both the axis-aligned and the other case it adds edge 0→1 to
        /// corner 2, e.g. (0,0),(4,1),(1,3) gives (5,4).
        /// </summary>
        public System.Drawing.PointF GetFarPoint()
        {
            // Non-Transformed points top left, top right, bottom left
            if (m_iOrthogonal != OrthogonalEnum.None)
            {
                return new System.Drawing.PointF(m_iPoints[1].X + m_iPoints[2].X - m_iPoints[0].X, m_iPoints[1].Y + m_iPoints[2].Y - m_iPoints[0].Y);
            }
            else
            {
                // The edge vector from corner 0 to corner 1 is added to corner 2. With (2,3),
                // (6,3) and (2,8) the delta is (4,0) and the far point is (6,8).
                float deltaX = m_iPoints[1].X - m_iPoints[0].X;
                float deltaY = m_iPoints[1].Y - m_iPoints[0].Y;

                return new System.Drawing.PointF(m_iPoints[2].X + deltaX, m_iPoints[2].Y + deltaY);
            }
        }

        /// <summary>
        /// Measures the rectangle with the orthogonal or the general PDFRectangle helper, as the
        /// flag selects, then widens the running box by the result's edges.
        /// </summary>
        internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            System.Drawing.RectangleF bbox;
            if (m_iOrthogonal != OrthogonalEnum.None)
            {
                bbox = PDFRectangle.GetRectOrthogonal(m_iPoints);
            }
            else
            {
                bbox = PDFRectangle.GetRectNoneOrthogonal(m_iPoints);
            }

            if (bbox.X < pMinX)
            {
                pMinX = bbox.X;
            }
            if (bbox.Y < pMinY)
            {
                pMinY = bbox.Y;
            }
            // The right and bottom edges are X + Width and Y + Height, so the maxima come from the
            // far sides of the measured box.
            if (bbox.X + bbox.Width > pMaxX)
            {
                pMaxX = bbox.X + bbox.Width;
            }
            if (bbox.Y + bbox.Height > pMaxY)
            {
                pMaxY = bbox.Y + bbox.Height;
            }
        }
    }
}
