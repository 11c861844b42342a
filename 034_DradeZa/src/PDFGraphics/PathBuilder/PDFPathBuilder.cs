/*
 * Collects path elements one call at a time and turns them into a finished PDFPath when a painting
 * method is called. The painting methods copy the list into an array, tag it with a terminator
 * type, and then empty the builder for the next path; those that take a color space build a
 * PDFPathPattern when it is a CSPattern. A running count rises with line, curve, rectangle,
 * ellipse, AddLines and AddPath calls but not with MoveTo or CloseFigure, and AddLines uses that
 * count to decide whether a point starts the path. PDFPathPattern is a PDFPath that also carries
 * the pattern.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.PathBuilder.Elements;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.PathBuilder
{
    public class PDFPathBuilder
    {
        /// <summary>
        /// Counts drawing calls since the last reset: one per line, curve, rectangle, ellipse or
        /// added path, one per AddLines point, and none for MoveTo or CloseFigure.
        /// </summary>
        private int m_iPathCount;
        private System.Collections.Generic.List<APDFPathElement> m_oElements;

        public PDFPathBuilder()
        {
            // Clear keeps this capacity, so the builder reuses the storage across paths.
            m_oElements = new System.Collections.Generic.List<APDFPathElement>(1024);
            m_iPathCount = 0;
        }

        internal void MoveTo(float x, float y)
        {
            m_oElements.Add(new MoveToElement(x, y));
        }

        internal void MoveTo(BBPointF pPoint)
        {
            m_oElements.Add(new MoveToElement(pPoint.X, pPoint.Y));
        }

        internal void LineTo(float x, float y)
        {
            m_iPathCount++;
            m_oElements.Add(new LineToElement(x, y));
        }

        internal void LineTo(BBPointF pPoint)
        {
            m_iPathCount++;
            m_oElements.Add(new LineToElement(pPoint.X, pPoint.Y));
        }

        internal void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            m_iPathCount++;
            m_oElements.Add(new CurveToElement(x1, y1, x2, y2, x3, y3));
        }

        internal void CurveToV(float x2, float y2, float x3, float y3)
        {
            m_iPathCount++;
            m_oElements.Add(new CurveToVElement(x2, y2, x3, y3));
        }

        internal void CurveToY(float x1, float y1, float x3, float y3)
        {
            m_iPathCount++;
            m_oElements.Add(new CurveToYElement(x1, y1, x3, y3));
        }

        internal void CloseFigure()
        {
            m_oElements.Add(new CloseFigureElement());
        }

        internal void Rectangle(float x, float y, float width, float height)
        {
            m_iPathCount++;
            m_oElements.Add(new RectangleElement(x, y, width, height));
        }

        internal void Rectangle(BBRectangleF rect)
        {
            m_iPathCount++;
            m_oElements.Add(new RectangleElement(rect.X, rect.Y, rect.Width, rect.Height));
        }

        internal void Ellipse(BBRectangleF rect)
        {
            m_iPathCount++;
            // Four cubic arcs approximate the ellipse, with control points set KAPPA times the
            // radius from each axis point. For rect (0,0,20,10): rx is 10, ry is 5 and the centre
            // is (10,5); the path starts at (20,5), passes (10,10), (0,5) and (10,0), and returns
            // to (20,5). The ellipse counts as one drawing call even though six elements are
            // added.
            float rx = rect.Width / 2f, ry = rect.Height / 2f;
            float cx = rect.X + rx, cy = rect.Y + ry;
            float kx = rx * GraphicUtil.KAPPA, ky = ry * GraphicUtil.KAPPA;
            m_oElements.Add(new MoveToElement(cx + rx, cy));
            m_oElements.Add(new CurveToElement(cx + rx, cy + ky, cx + kx, cy + ry, cx, cy + ry));
            m_oElements.Add(new CurveToElement(cx - kx, cy + ry, cx - rx, cy + ky, cx - rx, cy));
            m_oElements.Add(new CurveToElement(cx - rx, cy - ky, cx - kx, cy - ry, cx, cy - ry));
            m_oElements.Add(new CurveToElement(cx + kx, cy - ry, cx + rx, cy - ky, cx + rx, cy));
            // Closes the figure explicitly even though the last arc already ends on the start
            // point.
            m_oElements.Add(new CloseFigureElement());
        }

        internal void AddLines(params BBPoint[] points)
        {
            // The count is raised before the test, so only a point that finds it at zero becomes a
            // MoveTo. With an empty builder, three points give MoveTo, LineTo, LineTo and a count
            // of 3; after any earlier LineTo, every point becomes a LineTo. A preceding MoveTo
            // does not raise the count, so it is followed by a second MoveTo.
            for (int i = 0; i < points.Length; i++)
            {
                m_iPathCount++;
                if (m_iPathCount == 1)
                {
                    m_oElements.Add(new MoveToElement(points[i].X, points[i].Y));
                }
                else
                {
                    m_oElements.Add(new LineToElement(points[i].X, points[i].Y));
                }
            }
        }

        /// <summary>
        /// Follows the same rule as the BBPoint overload.
        /// </summary>
        internal void AddLines(params BBPointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                m_iPathCount++;
                if (m_iPathCount == 1)
                {
                    m_oElements.Add(new MoveToElement(points[i].X, points[i].Y));
                }
                else
                {
                    m_oElements.Add(new LineToElement(points[i].X, points[i].Y));
                }
            }
        }

        internal void Transform(BBMatrix pMatrix)
        {
            // Changes each element in place; elements taken in by AddPath are the same objects as
            // in the source path, so that path moves too.
            foreach (APDFPathElement item in m_oElements)
            {
                item.Transform(pMatrix);
            }
        }

        internal void AddPath(PDFPath pPath, bool pConnect)
        {
            // Connecting draws a LineTo to the end point of the other path's first element and
            // raises the count; an empty pPath makes the index throw.
            if (pConnect)
            {
                LineTo(pPath.m_oElements[0].LastPoint);
            }

            // Adds the same element objects, not clones.
            m_oElements.AddRange(pPath.m_oElements);

            // The whole added path counts as one, whatever its own count.
            m_iPathCount++;
        }

        internal PDFPath Stroke(AColorSpace pColorSpace = null)
        {
            // A CSPattern color space goes through PDFPathPattern.Create, which returns null when
            // the pattern is null, so this method can return null. ToArray runs before Clear, so
            // the returned path keeps its elements.
            PDFPath oPath = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.StrokePattern, m_iPathCount, m_oElements.ToArray(), ((CSPattern)pColorSpace).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.Stroke, m_iPathCount, m_oElements.ToArray());
            // Resetting here means every painting call starts the next path from empty.
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal PDFPath StrokeClose(AColorSpace pColorSpace = null)
        {
            // Works the same way as Stroke but with the close terminator types.
            PDFPath oPath = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.StrokeClosePattern, m_iPathCount, m_oElements.ToArray(), ((CSPattern)pColorSpace).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.StrokeClose, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal PDFPath FillWinding(AColorSpace pColorSpace = null)
        {
            PDFPath oPath = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillWinding, m_iPathCount, m_oElements.ToArray(), ((CSPattern)pColorSpace).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillWinding, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        /// <summary>
        /// Always builds a plain PDFPath with no color space check, unlike FillWinding.
        /// </summary>
        internal PDFPath CreateFillWinding()
        {
            PDFPath oPath = new PDFPath(PDFPathTerminatorTypeEnu.FillWinding, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal PDFPath FillAlternate(AColorSpace pColorSpace = null)
        {
            PDFPath oPath = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillAlternate, m_iPathCount, m_oElements.ToArray(), ((CSPattern)pColorSpace).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillAlternate, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal PDFPath CreateFillAlternate()
        {
            PDFPath oPath = new PDFPath(PDFPathTerminatorTypeEnu.FillAlternate, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal PDFPath FillStrokeWinding(AColorSpace pColorSpace = null)
        {
            PDFPath oPath = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillStrokeWinding, m_iPathCount, m_oElements.ToArray(), ((CSPattern)pColorSpace).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillStrokeWinding, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal PDFPath FillStrokeAlternate(AColorSpace pColorSpace = null)
        {
            PDFPath oPath = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillStrokeAlternate, m_iPathCount, m_oElements.ToArray(), ((CSPattern)pColorSpace).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillStrokeAlternate, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal PDFPath FillStrokeCloseWinding(AColorSpace pColorSpace = null)
        {
            PDFPath oPath = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillStrokeCloseWinding, m_iPathCount, m_oElements.ToArray(), ((CSPattern)pColorSpace).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillStrokeCloseWinding, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal PDFPath FillStrokeCloseAlternate(AColorSpace pColorSpace = null)
        {
            PDFPath oPath = pColorSpace is CSPattern ? PDFPathPattern.Create(PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate, m_iPathCount, m_oElements.ToArray(), ((CSPattern)pColorSpace).Pattern) : new PDFPath(PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal PDFPath Noop()
        {
            // Ends the path with the Noop terminator, still taking and clearing the elements.
            PDFPath oPath = new PDFPath(PDFPathTerminatorTypeEnu.Noop, m_iPathCount, m_oElements.ToArray());
            m_iPathCount = 0;
            m_oElements.Clear();
            return oPath;
        }

        internal int PathCount { get { return m_iPathCount; } }

        internal void Reset()
        {
            // Drops the elements without making a path.
            m_iPathCount = 0;
            m_oElements.Clear();
        }
    }

    internal class PDFPathPattern : PDFPath
    {
        private APattern m_oPattern;

        /// <summary>
        /// This is the only way to build one, since the constructor is private; a null pattern
        /// gives null instead of a path.
        /// </summary>
        public static PDFPathPattern Create(PDFPathTerminatorTypeEnu pPDFPathTerminator, int pPathCount, APDFPathElement[] pElements, APattern pPattern)
        {
            if (pPattern == null)
            {
                return null;
            }
            return new PDFPathPattern(pPDFPathTerminator, pPathCount, pElements, pPattern);
        }

        private PDFPathPattern(PDFPathTerminatorTypeEnu pPDFPathTerminator, int pPathCount, APDFPathElement[] pElements,
            APattern pPattern)
            : base(pPDFPathTerminator, pPathCount, pElements)
        {
            m_oPattern = pPattern;
        }

        /// <summary>
        /// Overrides the base property to expose the stored pattern.
        /// </summary>
        internal override APattern Pattern { get { return m_oPattern; } }
    }
}
