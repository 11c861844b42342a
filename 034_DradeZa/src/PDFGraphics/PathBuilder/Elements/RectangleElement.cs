/*
 * Stores a PDF rectangle path element as three corners: the start corner, the corner reached along
 * the width and the corner reached along the height. Three corners are enough to describe the
 * shape after rotation or skew, and the fourth corner is always derived by GetFarPoint. An
 * orientation flag starts as BottomLeft and is recomputed by PDFRectangle after each Transform.
 * While the flag is not None the element is written as one re command; otherwise it is written as
 * a closed moveto, lineto, lineto, lineto, closepath subpath. Bounding, Points and both output
 * forms all read the same three stored corners.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;

namespace DradeZa.PDFGraphics.PathBuilder.Elements
{
	/// <summary>
	/// An APDFPathElement that defines a rectangle (x, y, width, height). The rectangle may be approximated
	/// by moveto, lineto, closepath if that is more convenient to performance.
	/// </summary>
	internal class RectangleElement : APDFPathElement
    {
        #region Data Members
        /// <summary>
        /// Corners in the order start (x, y), start plus width (x + w, y) and start plus height (x,
        /// y + h); the far corner is never stored.
        /// </summary>
        private BBPointF[] m_oData;
        /// <summary>
        /// Result of PDFRectangle.GetOrthogonalEnum. Any value other than None lets the element be
        /// written as a single re command; None forces the five-command form.
        /// </summary>
        private OrthogonalEnum m_eOrthogonalEnum;
        #endregion

        public RectangleElement(float pX, float pY, float pWidth, float pHeight) : base ((int)BDefines.Paths.Rect)
        {
            // A zero width or height is raised to 0.0001 so the three stored corners never
            // coincide; for example 5, 5, 0, 10 stores (5,5), (5.0001,5) and (5,15).
            if (pWidth == 0)
                pWidth = 0.0001f;
            if (pHeight == 0)
                pHeight = 0.0001f;
            m_oData = new[] { new BBPointF(pX, pY), new BBPointF(pX + pWidth, pY), new BBPointF(pX, pY + pHeight) };
            // A new element is taken to be unturned; only Transform recomputes this flag from the
            // corners.
            m_eOrthogonalEnum = OrthogonalEnum.BottomLeft;
        }

        /// <summary>
        /// Same corner layout and zero-size rule as the float constructor, taken from the
        /// rectangle's X, Y, Width and Height.
        /// </summary>
        public RectangleElement(BBRectangleF pRect) : base ((int)BDefines.Paths.Rect)
        {
            if (pRect.Width == 0)
                pRect.Width = 0.0001f;
            if (pRect.Height == 0)
                pRect.Height = 0.0001f;
            m_oData = new[] { new BBPointF(pRect.X, pRect.Y), new BBPointF(pRect.X + pRect.Width, pRect.Y), new BBPointF(pRect.X, pRect.Y + pRect.Height) };
            m_eOrthogonalEnum = OrthogonalEnum.BottomLeft;
        }

        private RectangleElement(BBPointF[] pData, OrthogonalEnum pOrthogonalEnum)
            : base ((int)BDefines.Paths.Rect)
        {
            // Gives the copy its own array rather than sharing this one, because Transform
            // rewrites the stored corners through the array.
            m_oData = (BBPointF[])pData.Clone();
            m_eOrthogonalEnum = pOrthogonalEnum;
        }

        /// <summary>
        /// Creates a copy of this RectangleElement.
        /// </summary>
        public override APDFPathElement Clone()
        {
            return new RectangleElement(m_oData, m_eOrthogonalEnum);
        }

        #region APDFPathElement Members

        public override bool IsCurve
        { get { return false; } }

        /// <summary>
        /// The rectangle closes back on its start corner, so the next element continues from
        /// m_oData[0].
        /// </summary>
        public override BBPointF LastPoint
        { get { return m_oData[0]; } }
        public BBPointF FirstPoint { get { return m_oData[0]; } } // the rectangle starts and ends at its first corner

        /// <summary>
        /// simply returns a list of just this one element, as the element is already a RectangleElement and no conversion is needed.
        /// </summary>
        public override List<APDFPathElement> Flatten(BBPointF pFirstPoint, CurveToleranceQuality pQuality)
        {
            // Returns this same instance, not a copy, so transforming the flattened list also
            // changes this element.
            return new List<APDFPathElement>(1){this};
        }

        /// <summary>
        /// Transforms the points in this element using the specified matrix
        /// </summary>
        public override void Transform(BBMatrix pMatrix)
        {
            // Transforms the stored corners in place and then re-derives the orientation, since
            // the new corners may no longer count as orthogonal. The far corner needs no update
            // because it is always derived.
            pMatrix.TransformPoints(m_oData);
            m_eOrthogonalEnum = PDFRectangle.GetOrthogonalEnum(m_oData);
        }

        public override ParseCommandItem CreateParseCommandItem()
        {
            // A rectangle can need five commands, so this single-item form always throws and
            // callers must use CreateParseCommandItemArr.
            throw new NotSupportedException();
        }

        public ParseCommandItem[] CreateParseCommandItemArr()
        {
            BBPointF pt1 = m_oData[0];
            BBPointF pt2 = GetFarPoint();
            // Taking the minimum x and y of the start and far corners, with absolute spans, keeps
            // width and height positive for a flipped rectangle. Example: corners (-10,20),
            // (-40,20), (-10,70) give far corner (-40,70) and re -40 20 30 50.
            float fX = Math.Min(pt1.X, pt2.X);
            float fY = Math.Min(pt1.Y, pt2.Y);
            float fW = Math.Abs(pt2.X - pt1.X);
            float fH = Math.Abs(pt2.Y - pt1.Y);
            if (m_eOrthogonalEnum != OrthogonalEnum.None)
            {
                return new[] { new ParseCommandItem((int)BDefines.Paths.Rect,
                    new[] { PDFUtil.PDFNumtoStr(fX), PDFUtil.PDFNumtoStr(fY), PDFUtil.PDFNumtoStr(fW), PDFUtil.PDFNumtoStr(fH)}) };
            }
            // Otherwise the shape is walked around its perimeter: start, width corner, far corner,
            // height corner, then closepath back to the start.
            ParseCommandItem[] pcis = new ParseCommandItem[5];
            pcis[0] = new ParseCommandItem((int)BDefines.Paths.MoveTo,
                new[] {PDFUtil.PDFNumtoStr(pt1.X), PDFUtil.PDFNumtoStr(pt1.Y)});
            pcis[1] = new ParseCommandItem((int)BDefines.Paths.LineTo,
                new[] { PDFUtil.PDFNumtoStr(m_oData[1].X), PDFUtil.PDFNumtoStr(m_oData[1].Y) });
            pcis[2] = new ParseCommandItem((int)BDefines.Paths.LineTo,
                new[] { PDFUtil.PDFNumtoStr(pt2.X), PDFUtil.PDFNumtoStr(pt2.Y) });
            pcis[3] = new ParseCommandItem((int)BDefines.Paths.LineTo,
                new[] {PDFUtil.PDFNumtoStr(m_oData[2].X), PDFUtil.PDFNumtoStr(m_oData[2].Y)});
            pcis[4] = new ParseCommandItem((int)BDefines.Paths.CloseSubpath);
            return pcis;

        }
        #endregion

        #region Other
        public bool IsOrthogonal
        {
            get { return m_eOrthogonalEnum != OrthogonalEnum.None; }
        }

        public BBRectangleF RectangleOrthogonal
        {
            get
            {
                return PDFRectangle.GetRectOrthogonal(m_oData);
            }
        }

        /// <summary>
        /// The four corners in perimeter order, the same order that the moveto/lineto output walks.
        /// </summary>
        public BBPointF[] Points
        {
            get
            {
                return new[] { m_oData[0], m_oData[1], GetFarPoint(), m_oData[2] };
            }
        }
#endregion

        public BBPointF GetFarPoint()
        {
            if (m_eOrthogonalEnum != OrthogonalEnum.None)
            {
                // For an orthogonal rectangle the far corner is [1] plus [2] minus [0], which
                // also holds after a quarter turn. The difference is taken first, so an unturned
                // rectangle keeps the exact x of [1] and y of [2].
                return new BBPointF(m_oData[1].X + (m_oData[2].X - m_oData[0].X), m_oData[2].Y + (m_oData[1].Y - m_oData[0].Y));
            }
            // For a general parallelogram the far corner is the height corner moved by the width
            // edge ([1] minus [0]); for (0,0), (4,1), (1,3) that gives (5,4). This equals the
            // orthogonal formula above, and only the order of the float additions differs.
            float fW = m_oData[1].X - m_oData[0].X; float fH = m_oData[1].Y - m_oData[0].Y;
            return new BBPointF(m_oData[2].X + fW, m_oData[2].Y + fH);
        }

		internal override void FindBoundingHelper(ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            BBRectangleF oPdfRec;
            // Picks the PDFRectangle helper by the stored orientation, then widens the running
            // minimum and maximum by that helper's rectangle rather than corner by corner.
            if (m_eOrthogonalEnum != OrthogonalEnum.None)
            {
                oPdfRec = PDFRectangle.GetRectOrthogonal(m_oData);
            }
            else
            {
                oPdfRec = PDFRectangle.GetRectNoneOrthogonal(m_oData);
            }
            if (oPdfRec.X < pMinX)
                pMinX = oPdfRec.X;
            if (oPdfRec.Y < pMinY)
                pMinY = oPdfRec.Y;
            if (oPdfRec.X + oPdfRec.Width > pMaxX)
                pMaxX = oPdfRec.X + oPdfRec.Width;
            if (oPdfRec.Y + oPdfRec.Height > pMaxY)
                pMaxY = oPdfRec.Y + oPdfRec.Height;
        }

        internal override void FindBoundingHelper(BBMatrix pMatrix, ref float pMinX, ref float pMinY, ref float pMaxX, ref float pMaxY)
        {
            // Works on a copy so the stored corners stay unchanged. Orientation is judged on the
            // transformed corners, because the stored flag describes the untransformed shape.
            BBPointF[] points = (BBPointF[])m_oData.Clone();
            pMatrix.TransformPoints(points);
            BBRectangleF oPdfRec;
            if (PDFRectangle.GetOrthogonalEnum(points) != OrthogonalEnum.None)
            {
                oPdfRec = PDFRectangle.GetRectOrthogonal(points);
            }
            else
            {
                oPdfRec = PDFRectangle.GetRectNoneOrthogonal(points);
            }
            if (oPdfRec.X < pMinX)
                pMinX = oPdfRec.X;
            if (oPdfRec.Y < pMinY)
                pMinY = oPdfRec.Y;
            if (oPdfRec.X + oPdfRec.Width > pMaxX)
                pMaxX = oPdfRec.X + oPdfRec.Width;
            if (oPdfRec.Y + oPdfRec.Height > pMaxY)
                pMaxY = oPdfRec.Y + oPdfRec.Height;
        }

        public override string ToString()
        {
            BBPointF pt1 = m_oData[0];
            BBPointF pt2 = GetFarPoint();
            float fX = Math.Min(pt1.X, pt2.X);
            float fY = Math.Min(pt1.Y, pt2.Y);
            float fW = Math.Abs(pt2.X - pt1.X);
            float fH = Math.Abs(pt2.Y - pt1.Y);
            // Mirrors CreateParseCommandItemArr in text: one re line when orthogonal, otherwise m,
            // three l lines and h, separated by newlines.
            if (m_eOrthogonalEnum != OrthogonalEnum.None)
            {
                return PDFUtil.PDFNumtoStr(fX) + " " + PDFUtil.PDFNumtoStr(fY) + " " + PDFUtil.PDFNumtoStr(fW) + " " + PDFUtil.PDFNumtoStr(fH) + " re";
            }

            return PDFUtil.PDFNumtoStr(pt1.X) + " " + PDFUtil.PDFNumtoStr(pt1.Y) + " m \n" +
                PDFUtil.PDFNumtoStr(m_oData[1].X) + " " + PDFUtil.PDFNumtoStr(m_oData[1].Y) + " l \n" +
                PDFUtil.PDFNumtoStr(pt2.X) + " " + PDFUtil.PDFNumtoStr(pt2.Y) + " l \n" +
                PDFUtil.PDFNumtoStr(m_oData[2].X) + " " + PDFUtil.PDFNumtoStr(m_oData[2].Y) + " l \nh";
        }
    }
}
