/*
 * Builds the pixel-offset templates used to form context words for bitmap decoding. The
 * constructor picks the refinement or normal offset set for the template number, with the caller's
 * adaptive points appended. BuildTemplate then groups the offsets by row, sorted by ascending Y,
 * and each BTemplateLine splits its row's sorted X values into runs of adjacent pixels. Each run
 * becomes a BTemplateRange with a bit position taken from one running counter, so every range in a
 * template covers its own slice of the word. SetValue places a run's bits into that slice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFTypes.Filters.JBIG2
{
    internal class BTemplate
    {
#pragma warning disable 1591 
        internal const Int32 TEMPLATE0 = 0;
        internal const Int32 TEMPLATE1 = 1;
        internal const Int32 TEMPLATE2 = 2;
        internal const Int32 TEMPLATE3 = 3; 
#pragma warning restore 1591

        /// <summary>
        /// Template1 holds the only offset set for a normal template and the first of two for a
        /// refinement template. Template2 is filled only in refinement mode and is set to null
        /// otherwise.
        /// </summary>
        private BTemplateLine[] m_oTemplate1;
        private BTemplateLine[] m_oTemplate2;

        private Int32 m_iTemplateNumber;
        private Boolean m_bRefinement;
        /// <summary>
        /// The adaptive points are read by index, so the array must be long enough for the chosen
        /// case. Normal TEMPLATE0 needs four, refinement TEMPLATE0 needs two, and normal TEMPLATE1
        /// to TEMPLATE3 need one; a shorter array throws.
        /// </summary>
        private BBPoint[] m_oAT;

        public BTemplate(Int32 pTemplateNumber, Boolean pRefinement, params BBPoint[] pAT)
        {
            m_iTemplateNumber = pTemplateNumber;
            m_bRefinement = pRefinement;
            m_oAT = pAT;

            // The flag decides the layout: refinement gives two line arrays, normal gives one.
            if (m_bRefinement)
            {
                BuildTemplateRefinement();
            }
            else
            {
                BuildTemplateNormal();
            }
        }

        #region BuildTemplateRefinement
        /// <summary>
        /// see 6.3.5.3 Figure-7
        /// </summary>
        private void BuildTemplateRefinement()
        {
            List<BBPoint> oTemplatePoint1 = new List<BBPoint>();
            List<BBPoint> oTemplatePoint2 = new List<BBPoint>();

            // A template number outside the handled cases leaves both lists empty, and
            // BuildTemplate then returns zero-length arrays rather than failing. Refinement
            // TEMPLATE1 reads no adaptive points.
            switch (m_iTemplateNumber)
            {
                case BTemplate.TEMPLATE0:
                    oTemplatePoint1.Add(new BBPoint(0, -1));
                    oTemplatePoint1.Add(new BBPoint(1, -1));
                    oTemplatePoint1.Add(new BBPoint(-1, 0));
                    oTemplatePoint1.Add(m_oAT[0]);

                    oTemplatePoint2.Add(new BBPoint(0, -1));
                    oTemplatePoint2.Add(new BBPoint(1, -1));
                    oTemplatePoint2.Add(new BBPoint(-1, 0));
                    oTemplatePoint2.Add(new BBPoint(0, 0));
                    oTemplatePoint2.Add(new BBPoint(1, 0));
                    oTemplatePoint2.Add(new BBPoint(-1, 1));
                    oTemplatePoint2.Add(new BBPoint(0, 1));
                    oTemplatePoint2.Add(new BBPoint(1, 1));
                    oTemplatePoint2.Add(m_oAT[1]);
                    break;
                case BTemplate.TEMPLATE1:
                    oTemplatePoint1.Add(new BBPoint(-1, -1));
                    oTemplatePoint1.Add(new BBPoint(0, -1));
                    oTemplatePoint1.Add(new BBPoint(1, -1));
                    oTemplatePoint1.Add(new BBPoint(-1, 0));

                    oTemplatePoint2.Add(new BBPoint(0, -1));
                    oTemplatePoint2.Add(new BBPoint(-1, 0));
                    oTemplatePoint2.Add(new BBPoint(0, 0));
                    oTemplatePoint2.Add(new BBPoint(1, 0));
                    oTemplatePoint2.Add(new BBPoint(0, 1));
                    oTemplatePoint2.Add(new BBPoint(1, 1));
                    break;
            }

            // One counter is shared so Template2's bit positions continue where Template1's stop.
            // For refinement TEMPLATE1, Template1 gives row -1 (x -1..1, bits 0-2) and row 0 (x
            // -1, bit 3), so Template2 starts at bit 4.
            Int32 iBitOffset = 0;
            m_oTemplate1 = BuildTemplate(oTemplatePoint1, ref iBitOffset);
            m_oTemplate2 = BuildTemplate(oTemplatePoint2, ref iBitOffset);
        }
        #endregion

        #region BuildTemplateNormal
        /// <summary>
        /// see 6.2.5.3 Figures 3-6
        /// </summary>
        private void BuildTemplateNormal()
        {
            List<BBPoint> oTemplatePoint = new List<BBPoint>();
            // The adaptive points are added last, but they are merged into the rows by Y, so an
            // adaptive point next to a fixed one widens that run instead of adding a separate one.
            switch (m_iTemplateNumber)
            {
                case BTemplate.TEMPLATE0:
                    oTemplatePoint.Add(new BBPoint(-1, -2));
                    oTemplatePoint.Add(new BBPoint(0, -2));
                    oTemplatePoint.Add(new BBPoint(1, -2));
                    oTemplatePoint.Add(new BBPoint(-2, -1));
                    oTemplatePoint.Add(new BBPoint(-1, -1));
                    oTemplatePoint.Add(new BBPoint(0, -1));
                    oTemplatePoint.Add(new BBPoint(1, -1));
                    oTemplatePoint.Add(new BBPoint(2, -1));
                    oTemplatePoint.Add(new BBPoint(-4, 0));
                    oTemplatePoint.Add(new BBPoint(-3, 0));
                    oTemplatePoint.Add(new BBPoint(-2, 0));
                    oTemplatePoint.Add(new BBPoint(-1, 0));
                    oTemplatePoint.Add(m_oAT[0]);
                    oTemplatePoint.Add(m_oAT[1]);
                    oTemplatePoint.Add(m_oAT[2]);
                    oTemplatePoint.Add(m_oAT[3]);
                    break;
                case BTemplate.TEMPLATE1:
                    oTemplatePoint.Add(new BBPoint(-1, -2));
                    oTemplatePoint.Add(new BBPoint(0, -2));
                    oTemplatePoint.Add(new BBPoint(1, -2));
                    oTemplatePoint.Add(new BBPoint(2, -2));
                    oTemplatePoint.Add(new BBPoint(-2, -1));
                    oTemplatePoint.Add(new BBPoint(-1, -1));
                    oTemplatePoint.Add(new BBPoint(0, -1));
                    oTemplatePoint.Add(new BBPoint(1, -1));
                    oTemplatePoint.Add(new BBPoint(2, -1));
                    oTemplatePoint.Add(new BBPoint(-3, 0));
                    oTemplatePoint.Add(new BBPoint(-2, 0));
                    oTemplatePoint.Add(new BBPoint(-1, 0));
                    oTemplatePoint.Add(m_oAT[0]);
                    break;
                case BTemplate.TEMPLATE2:
                    oTemplatePoint.Add(new BBPoint(-1, -2));
                    oTemplatePoint.Add(new BBPoint(0, -2));
                    oTemplatePoint.Add(new BBPoint(1, -2));
                    oTemplatePoint.Add(new BBPoint(-2, -1));
                    oTemplatePoint.Add(new BBPoint(-1, -1));
                    oTemplatePoint.Add(new BBPoint(0, -1));
                    oTemplatePoint.Add(new BBPoint(1, -1));
                    oTemplatePoint.Add(new BBPoint(-2, 0));
                    oTemplatePoint.Add(new BBPoint(-1, 0));
                    oTemplatePoint.Add(m_oAT[0]);
                    break;
                case BTemplate.TEMPLATE3:
                    oTemplatePoint.Add(new BBPoint(-3, -1));
                    oTemplatePoint.Add(new BBPoint(-2, -1));
                    oTemplatePoint.Add(new BBPoint(-1, -1));
                    oTemplatePoint.Add(new BBPoint(0, -1));
                    oTemplatePoint.Add(new BBPoint(1, -1));
                    oTemplatePoint.Add(new BBPoint(-4, 0));
                    oTemplatePoint.Add(new BBPoint(-3, 0));
                    oTemplatePoint.Add(new BBPoint(-2, 0));
                    oTemplatePoint.Add(new BBPoint(-1, 0));
                    oTemplatePoint.Add(m_oAT[0]);
                    break;
            }

            // Example for TEMPLATE2 with an adaptive point at (2,-1): row -2 spans x -1..1 (bits
            // 0-2), row -1 spans x -2..2 (bits 3-7) and row 0 spans x -2..-1 (bits 8-9), giving 10
            // bits in all.
            Int32 iBitOffset = 0;
            m_oTemplate1 = BuildTemplate(oTemplatePoint, ref iBitOffset);
            m_oTemplate2 = null;
        }
        #endregion

        #region BuildTemplate
        /// <summary>
        /// Turns a flat offset list into lines ordered by Y and advances pBitOffset by the total
        /// width of every range it creates, so the caller can chain several templates.
        /// </summary>
        private BTemplateLine[] BuildTemplate(List<BBPoint> pTemplatePoints, ref Int32 pBitOffset)
        {
            Dictionary<Int32, List<BBPoint>> oTemplateDictionary = new Dictionary<Int32, List<BBPoint>>();
            foreach (BBPoint oTemplatePoint in pTemplatePoints)
            {
                // Points are bucketed by Y. A point that List.Contains already finds in its row is
                // skipped, so a repeated offset adds no bit, and every bucket ends up with at
                // least one point.
                if (oTemplateDictionary.ContainsKey(oTemplatePoint.Y))
                {
                    if (!oTemplateDictionary[oTemplatePoint.Y].Contains(oTemplatePoint))
                    {
                        oTemplateDictionary[oTemplatePoint.Y].Add(oTemplatePoint);
                    }
                }
                else
                {
                    oTemplateDictionary[oTemplatePoint.Y] = new List<BBPoint>();
                    oTemplateDictionary[oTemplatePoint.Y].Add(oTemplatePoint);
                }
            }

            // Sorting the keys fixes the order of bit positions: the lowest Y row gets the lowest
            // bits, whatever order the points were added in.
            List<Int32> oYIndices = new List<Int32>(oTemplateDictionary.Keys);
            oYIndices.Sort();

            BTemplateLine[] pTemplateLine = new BTemplateLine[oYIndices.Count];
            for (Int32 i = 0; i < oYIndices.Count; ++i)
            {
                Int32 iTemplateY = oYIndices[i];
                List<BBPoint> oTemplatePoints = oTemplateDictionary[iTemplateY];

                List<Int32> oXTemplateValues = new List<Int32>();
                foreach (BBPoint oTemplatePoint in oTemplatePoints)
                {
                    oXTemplateValues.Add(oTemplatePoint.X);
                }

                // pBitOffset is passed by reference so each line starts its ranges right after the
                // previous line's last bit.
                pTemplateLine[i] = new BTemplateLine(this, iTemplateY, oXTemplateValues, ref pBitOffset);
            }

            return pTemplateLine;
        }
        #endregion

        public BTemplateLine[] Template1
        {
            get
            {
                return m_oTemplate1;
            }
        }

        public BTemplateLine[] Template2
        {
            get
            {
                return m_oTemplate2;
            }
        }

        /// <summary>
        /// One row of a template: its Y offset and its X values split into ranges of adjacent
        /// columns, each with its own bit slice.
        /// </summary>
        internal class BTemplateLine
        {
            private Int32 m_iY;
            private BTemplateRange[] m_oRanges;
            private Int32 m_iRangeCount;
            private BTemplate m_oTemplate;

            public BTemplateLine(BTemplate pTemplate, Int32 pY, List<Int32> pXvalues, ref Int32 pBitOffset)
            {
                m_oTemplate = pTemplate;
                m_iY = pY;
                
                List<BTemplateRange> oTemplateRanges = new List<BTemplateRange>();
                // Sorting is done in place on the caller's list and is what makes the gap test
                // below valid.
                pXvalues.Sort();

                // pXvalues must be non-empty; BuildTemplate guarantees this because every row
                // bucket holds at least one point.
                Int32 iX1 = pXvalues[0];
                BTemplateRange oTemplateRange = null;
                for (Int32 j = 1; j < pXvalues.Count; ++j)
                {
                    // A gap of more than one column ends the current run. For example, x values
                    // -4,-3,-2,-1,3 give the ranges -4..-1 and 3..3, with the second starting four
                    // bits after the first.
                    if (pXvalues[j] - pXvalues[j - 1] > 1)
                    {
                        oTemplateRange = new BTemplateRange(m_oTemplate, iX1, pXvalues[j - 1], pBitOffset);
                        oTemplateRanges.Add(oTemplateRange);
                        iX1 = pXvalues[j];

                        pBitOffset = pBitOffset + oTemplateRange.Count;
                    }
                }

                // The last run is never closed inside the loop, so it is added here; a row with a
                // single X value produces one range of width 1.
                oTemplateRange = new BTemplateRange(m_oTemplate, iX1, pXvalues[pXvalues.Count - 1], pBitOffset);
                oTemplateRanges.Add(oTemplateRange);
                pBitOffset = pBitOffset + oTemplateRange.Count;

                m_iRangeCount = oTemplateRanges.Count;
                m_oRanges = oTemplateRanges.ToArray();
            }

            public Int32 Y
            {
                get
                {
                    return m_iY;
                }
            }

            public BTemplateRange[] Ranges
            {
                get 
                {
                    return m_oRanges;
                }
            }

            public Int32 RangeCount
            {
                get
                {
                    return m_iRangeCount;
                }
            }
        }

        /// <summary>
        /// A run of adjacent columns, X1 to X2 inclusive, together with the mask of its bits in the
        /// context word. Value holds the last unshifted value given to SetValue.
        /// </summary>
        internal class BTemplateRange
        {
            private Int32 m_iX1;
            private Int32 m_iX2;
            private Int32 m_iCount;
            private Int32 m_iBitOffset;
            private Int32 m_iMask;
            private Int32 m_iValue;
            private BTemplate m_oTemplate;

            public BTemplateRange(BTemplate pTemplate, Int32 pX1, Int32 pX2, Int32 pBitOffset)
            {
                m_oTemplate = pTemplate;
                m_iX1 = pX1;
                m_iX2 = pX2;
                // Count is the width of the run; X1 equal to X2 gives 1.
                m_iCount = m_iX2 - m_iX1 + 1;
                m_iBitOffset = pBitOffset;
                m_iMask = 0;
                m_iValue = 0;
                BuildMask();
            }

            private void BuildMask()
            {
                // The loop builds Count one-bits, which are then moved to the range's position.
                // For example, Count 5 at offset 3 gives 0x1F shifted to 0xF8.
                for (Int32 i = 0; i < m_iCount; ++i)
                {
                    m_iMask = (m_iMask << 0x0001) | 0x01;
                }

                m_iMask = m_iMask << m_iBitOffset;
            }

            public Int32 X1
            {
                get
                {
                    return m_iX1;
                }
            }

            public Int32 X2
            {
                get
                {
                    return m_iX2;
                }
            }

            public Int32 BitOffset
            {
                get
                {
                    return m_iBitOffset;
                }
            }

            public Int32 Count
            {
                get
                {
                    return m_iCount;
                }
            }

            public Int32 Mask
            {
                get
                {
                    return m_iMask;
                }
            }

            public Int32 Value
            {
                get
                {
                    return m_iValue;
                }
            }

            /// <summary>
            /// The shift binds tighter than &amp;, so the value is shifted first and then masked.
            /// With offset 3 and mask 0xF8, a value of 0x3F gives 0x1F8 &amp; 0xF8 = 0xF8: bits
            /// above the range's width are dropped, while Value keeps the unmasked input.
            /// </summary>
            internal Int32 SetValue(Int32 newRval)
            {
                m_iValue = newRval;
                return m_iValue << m_iBitOffset & m_iMask;
            }

            public override string ToString()
            {
                return "Range: " + m_iX1.ToString() + " - " + m_iX2.ToString() + " Value: " + m_iValue.ToString();
            }
        }
    }
}
