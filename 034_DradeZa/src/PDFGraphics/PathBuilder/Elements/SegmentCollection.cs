/*
 * Splits a PDFPath's element array into consecutive groups in path order. Runs of LineToElement
 * become SegmentLines, and each other stretch becomes a plain SegmentItem that is kept as it is.
 * Simplify asks each group to reduce itself against a matrix's scale, concatenates the groups'
 * elements back in the same order and writes them into the path through UpdateElements.
 * SegmentLines replaces a long polyline with fewer lines, keeping every skipped point within a
 * distance threshold of its replacement.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.PathBuilder.Elements
{
    /// <summary>
    /// This class takes a PDFPath and breaks it into collections of line and non-line elements.
    /// This allows processing of line data separately.
    /// </summary>
    internal class SegmentCollection
    {
        /// <summary>
        /// PDF Data reference)
        /// </summary>
        private PDFPath m_oPath;
        /// <summary>
        /// Groups in path order; concatenating their Elements rebuilds the whole path.
        /// </summary>
        private List<SegmentItem> m_oSegments;

        internal SegmentCollection(PDFPath pPath)
        {
            m_oPath = pPath;
            m_oSegments = new List<SegmentItem>();
            SplitSegements();
        }

        private void SplitSegements()
        {
            List<APDFPathElement> oElems = new List<APDFPathElement>();
            // ptFirst holds the point a line run starts from, which is the end point of the
            // element before the run. An empty path produces no group.
            BBPointF ptFirst = (m_oPath.m_oElements.Length > 0) ? m_oPath.m_oElements[0].LastPoint : BBPointF.Empty;
            int nLength = m_oPath.m_oElements.Length;
            int i = 0;

            while(i < nLength)
            {
                APDFPathElement elem = m_oPath.m_oElements[i];
                // The final element always joins a plain group, even when it is a LineTo, so a
                // line run never includes it. Example: M, L, L, L, C, L gives the plain group [M],
                // the line run [L, L, L] starting at M's point, and the plain group [C, L].
                if (!(elem is LineToElement) || i == nLength - 1) // Last Line (or other)
                {
                    ptFirst = elem.LastPoint;
                    oElems.Add(elem);
                }
                else
                {
                    // Pending non-line elements are closed into their own group first, so path
                    // order is kept.
                    if (oElems.Count > 0)
                    {
                        m_oSegments.Add(new SegmentItem(oElems));
                        oElems = new List<APDFPathElement>();
                    }
                    while (elem is LineToElement)
                    {
                        oElems.Add(elem);
                        i++;
                        // Reading stops before the last index, which leaves the last element to
                        // the outer branch.
                        elem = (i < nLength - 1) ? m_oPath.m_oElements[i] : null;
                    }
                    m_oSegments.Add(new SegmentLines(oElems, ptFirst));
                    oElems = new List<APDFPathElement>();
                    // Steps back one so the outer i++ resumes at the element that ended the run
                    // instead of skipping it.
                    i--;
                }
                i++;
            }
            if (oElems.Count > 0)
            {
                m_oSegments.Add(new SegmentItem(oElems));
            }

        }

        internal bool Simplify(BBMatrix pMatrix)
        {
            bool bSimplified = false;
            // Runs only when there is at least one group. The path's elements are then replaced by
            // the rebuilt array even when nothing was simplified. Returns true if any group
            // dropped a point.
            if (m_oSegments.Count > 0)
            {
                List<APDFPathElement> oElems = new List<APDFPathElement>();
                foreach (SegmentItem seg in m_oSegments)
                {
                    bSimplified |= seg.Simplify(pMatrix);
                    oElems.AddRange(seg.Elements);
                }
                m_oPath.UpdateElements(oElems.ToArray());
            }
            return bSimplified;
        }

        private void WriteSegments()
        {
            foreach (SegmentItem seg in m_oSegments)
            {
                seg.WriteSegment();
            }
        }


    }

    internal class SegmentItem
    {
        protected List<APDFPathElement> m_oElements;
        internal SegmentItem(List<APDFPathElement> pElements)
        {
            m_oElements = pElements;
        }

        /// <summary>
        /// Plain groups are never changed.
        /// </summary>
        internal virtual bool Simplify(BBMatrix pMatrix)
        {
            return false;
        }

        /// <summary>
        /// List of path elements.
        /// </summary>
        internal List<APDFPathElement> Elements
        {
            get { return m_oElements; }
        }

        internal void WriteSegment()
        {
            foreach (APDFPathElement oElem in m_oElements)
            {
                PDFUtil.Report.Msg(oElem.ToString());
            }
        }
    }

    internal class SegmentLines : SegmentItem
    {
        /// <summary>
        /// Limits after the matrix scale: a step longer than 1.2 is kept as its own line, and a
        /// skipped point may lie at most 0.2 from the line that replaces it.
        /// </summary>
        private const float LARGE_STEP_MINIMUM = 1.2f;
        private const float MAXIMUM_DISTANCE = 0.2f;

        /// <summary>
        /// Start of the run, addressed as index -1 by the search methods; m_oPoints[k] is the end
        /// point of element k.
        /// </summary>
        private BBPointF m_oFirstPoint;
        private List<BBPointF> m_oPoints;

        private float m_fLargeStepMin = LARGE_STEP_MINIMUM;
        private float m_fMaxDistance = MAXIMUM_DISTANCE;

        internal SegmentLines(List<APDFPathElement> pElements, BBPointF pFirstPoint) : base(pElements)
        {
            m_oFirstPoint = pFirstPoint;
            m_oPoints = new List<BBPointF>();
            foreach (APDFPathElement elem in pElements)
            {
                m_oPoints.Add(elem.LastPoint);
            }
        }

        internal override bool Simplify(BBMatrix pMatrix)
        {
            bool bSimplified = false;
            // Runs of 10 points or fewer are left as they are.
            if (m_oPoints.Count > 10)
            {
                BBPointF ptScale = pMatrix.ScaleVector;
                // Turns the limits into path units. Example: a scale of (2, 4) gives a step limit
                // of 0.6 and a distance limit of 0.05; the step uses the X scale and the distance
                // uses the Y scale.
                m_fLargeStepMin = LARGE_STEP_MINIMUM / ptScale.X;
                m_fMaxDistance = MAXIMUM_DISTANCE / ptScale.Y;

                List<APDFPathElement> elems = new List<APDFPathElement>();
                int nCurrIndex = -1;
                int i = -1;
                // Each pass searches for the farthest point reachable from the current one, emits
                // a LineTo to it and continues from there. When the search returns the start
                // itself, the next point is emitted instead, and the loop stops once the index
                // passes the last point.
                while(true)
                {
                    nCurrIndex = i;
                    i = FindLineSegmentEndIndex(nCurrIndex);
                    if (i > nCurrIndex)
                    {
                        elems.Add(new LineToElement(m_oPoints[i]));
                    }
                    else
                    {
                        i++;
                        if (i >= m_oPoints.Count)
                            break;
                        elems.Add(new LineToElement(m_oPoints[i]));
                    }

                    // Counts as simplified only when at least one point was skipped.
                    bSimplified |= (nCurrIndex + 1 < i);
                }
                // Replaces the group's elements with the new LineTo list, which
                // SegmentCollection.Simplify then writes back into the path.
                m_oElements = elems;
            }
            return bSimplified;
        }

        private int FindLineSegmentEndIndex(int pStartIndex)
        {
            // At or past the last point there is nothing further to reach.
            if (pStartIndex >= m_oPoints.Count - 1)
                return pStartIndex;
            BBPointF ptStart = (pStartIndex == -1) ? m_oFirstPoint : m_oPoints[pStartIndex];
            int nIndex = m_oPoints.Count - 1;
            int nHalfIndex = (pStartIndex + nIndex) / 2;
            // A long first step is never merged: the next point becomes the end on its own.
            if (BBPointF.Distance(ptStart, m_oPoints[pStartIndex + 1]) > m_fLargeStepMin)
                return pStartIndex + 1;

            // Tries end points from the last one backward. The midpoint index is tested first; if
            // it lies too far from the chord, the end moves back and the midpoint is recomputed.
            // Otherwise ValidateLine checks every point in between, and the first end that passes
            // is returned.
            while (nIndex > pStartIndex && nHalfIndex > pStartIndex && nIndex > 0)
            {
                if (System.Math.Abs(GraphicUtil.DistanceToLine(ptStart, m_oPoints[nIndex], m_oPoints[nHalfIndex])) > m_fMaxDistance)
                {
                    nIndex--;
                    nHalfIndex = (pStartIndex + nIndex) / 2;
                }
                else
                {
                    if (ValidateLine(pStartIndex, nIndex))
                        break;
                    nIndex--;
                }
            }

            return nIndex;
        }

        private bool ValidateLine(int pStartIndex, int pEndIndex)
        {
            BBPointF ptStart = (pStartIndex == -1) ? m_oFirstPoint : m_oPoints[pStartIndex];
            BBPointF ptEnd = m_oPoints[pEndIndex];
            // Only points strictly between the two ends are checked, so adjacent ends always pass.
            // Each point's absolute distance to the start–end line, as GraphicUtil.DistanceToLine
            // measures it, must not exceed the limit.
            for (int i = pStartIndex + 1; i < pEndIndex; i++)
            {
                if (System.Math.Abs(GraphicUtil.DistanceToLine(ptStart, ptEnd, m_oPoints[i])) > m_fMaxDistance)
                    return false;
            }
            return true;
        }
    }

}
