namespace DradeZa.PDFGraphics
{
    #region Using Directives

    using System.Collections.Generic;

    using CoreTypes = Mirilix.Core.CoreTypes;

    using Mirilix.Core.DataTypes;
    
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

    using System.IO;
    using DradeZa.PDFTypes;
    using DradeZa.Util;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.PDFGraphics.ColorSpace;
    using DradeZa.PDFGraphics.ColorSpace.Patterns;
    #endregion

    /// <summary>
    /// Container for a path
    /// </summary>
    public class PDFPathBuilder
    {
        /// <summary>
        /// Counts only drawing elements (lines, curves, rectangles); MoveTo and CloseFigure are
        /// stored but not counted, so this can be lower than the list length.
        /// </summary>
        private int m_oElementCount;
        private List<APDFPathElement> m_oElements;

        public PDFPathBuilder()
        {
            // Preallocated for long paths so most pages do not grow the list while adding
            // elements.
            m_oElements = new List<APDFPathElement>(1024);
            m_oElementCount = 0;
        }

        /// <summary>
        /// Starts a new subpath; it does not raise the element count.
        /// </summary>
        internal void MoveTo(float pX, float pY)
        {
            m_oElements.Add(new MoveToElement(pX, pY));
        }

        /// <summary>
        /// Adds a point to the existing path.
        /// </summary>
        /// <param name="pX">X coordinate of the point</param>
        /// <param name="pY">Y coordinate of the point</param>
        internal void LineTo(float pX, float pY)
        {
            m_oElementCount++;
            m_oElements.Add(new LineToElement(pX, pY));
        }

        internal void CurveTo(float pX1, float pY1, float pX2, float pY2, float pX3, float pY3)
        {
            m_oElementCount++;
            m_oElements.Add(new CurveToElement(pX1, pY1, pX2, pY2, pX3, pY3));
        }

        /// <summary>
        /// Appends a Bézier curve to the current path using different interpretation of points in different description modes.
        /// </summary>
        /// <param name="pX2">X coordinate of second control point.</param>
        /// <param name="pY2">Y coordinate of second control point.</param>
        /// <param name="pX3">X coordinate of the end point.</param>
        /// <param name="pY3">Y coordinate of the end point.</param>
        internal void CurveToV(float pX2, float pY2, float pX3, float pY3)
        {
            m_oElementCount++;
            m_oElements.Add(new CurveToVElement(pX2, pY2, pX3, pY3));
        }

        /// <summary>
        /// Appends a Bézier curve to the current path using different interpretation of points in different description modes.
        /// </summary>
        /// <param name="pX1">X coordinate of first control point.</param>
        /// <param name="pY1">Y coordinate of first control point.</param>
        /// <param name="pX3">X coordinate of the end point.</param>
        /// <param name="pY3">Y coordinate of the end point.</param>
        internal void CurveToY(float pX1, float pY1, float pX3, float pY3)
        {
            m_oElementCount++;
            m_oElements.Add(new CurveToYElement(pX1, pY1, pX3, pY3));
        }

        /// <summary>
        /// Not counted, so a path made only of MoveTo and CloseFigure reports zero elements.
        /// </summary>
        internal void CloseFigure()
        {
            m_oElements.Add(new CloseFigureElement());
        }

        /// <summary>
        /// Adds a rectangle to the path.
        /// </summary>
        /// <param name="pX">X coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="pY">Y coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="pWidth">Width of the rectangle.</param>
        /// <param name="pHeight">Height of the rectangle.</param>
        internal void Rectangle(float pX, float pY, float pWidth, float pHeight)
        {
            m_oElementCount++;
            // Zero and negative sizes are kept as given.
            m_oElements.Add(new RectangleElement(pX, pY, pWidth, pHeight));
        }

        /// <summary>
        /// Every terminator snapshots the elements into an array and then resets the builder, so
        /// the returned path does not change when the builder is reused.
        /// </summary>
        internal PDFPath Stroke(AColorSpace pColorSpace)
        {
            // With a pattern colour space the result may be null when the pattern itself is null;
            // callers must check for that.
            var v = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.StrokePattern, m_oElementCount, m_oElements.ToArray(), (pColorSpace as CSPattern).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.Stroke, m_oElementCount, m_oElements.ToArray());
            m_oElementCount = 0;
            m_oElements.Clear();
            return v;
        }

        internal PDFPath CloseStroke(AColorSpace pColorSpace)
        {
            var v = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.StrokeClosePattern, m_oElementCount, m_oElements.ToArray(), (pColorSpace as CSPattern).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.StrokeClose, m_oElementCount, m_oElements.ToArray());
            m_oElementCount = 0;
            m_oElements.Clear();
            return v;
        }

        internal PDFPath FillWinding(AColorSpace pColorSpace)
        {
            var v = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillWinding, m_oElementCount, m_oElements.ToArray(), (pColorSpace as CSPattern).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillWinding, m_oElementCount, m_oElements.ToArray());
            m_oElementCount = 0;
            m_oElements.Clear();
            return v;
        }

        internal PDFPath FillAlternate(AColorSpace pColorSpace)
        {
            var v = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillAlternate, m_oElementCount, m_oElements.ToArray(), (pColorSpace as CSPattern).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillAlternate, m_oElementCount, m_oElements.ToArray());
            m_oElementCount = 0;
            m_oElements.Clear();
            return v;
        }

        internal PDFPath FillStrokeWinding(AColorSpace pColorSpace)
        {
            var v = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillStrokeWinding, m_oElementCount, m_oElements.ToArray(), (pColorSpace as CSPattern).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillStrokeWinding, m_oElementCount, m_oElements.ToArray());
            m_oElementCount = 0;
            m_oElements.Clear();
            return v;
        }

        internal PDFPath FillStrokeAlternate(AColorSpace pColorSpace)
        {
            var v = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillStrokeAlternate, m_oElementCount, m_oElements.ToArray(), (pColorSpace as CSPattern).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillStrokeAlternate, m_oElementCount, m_oElements.ToArray());
            m_oElementCount = 0;
            m_oElements.Clear();
            return v;
        }

        internal PDFPath FillStrokeCloseWinding(AColorSpace pColorSpace)
        {
            var v = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillStrokeCloseWinding, m_oElementCount, m_oElements.ToArray(), (pColorSpace as CSPattern).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillStrokeCloseWinding, m_oElementCount, m_oElements.ToArray());
            m_oElementCount = 0;
            m_oElements.Clear();
            return v;
        }

        internal PDFPath FillStrokeCloseAlternate(AColorSpace pColorSpace)
        {
            var v = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate, m_oElementCount, m_oElements.ToArray(), (pColorSpace as CSPattern).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate, m_oElementCount, m_oElements.ToArray());
            m_oElementCount = 0;
            m_oElements.Clear();
            return v;
        }

        /// <summary>
        /// Ends the path with no paint operation, for example after a clip; pattern colour is not
        /// considered.
        /// </summary>
        internal PDFPath Done()
        {
            var v = new PDFPath(PDFPathTerminatorTypeEnu.Noop, m_oElementCount, m_oElements.ToArray());
            m_oElementCount = 0;
            m_oElements.Clear();
            return v;
        }

        /// <summary>
        /// The number of drawing elements, not the number of stored entries; see the counter above.
        /// </summary>
        internal int ElementCount
        {
            get
            {
                return m_oElementCount;
            }
        }

        /// <summary>
        /// Drops the current path without building anything from it.
        /// </summary>
        internal void Clear()
        {
            m_oElementCount = 0;
            m_oElements.Clear();
        }
    }
}
