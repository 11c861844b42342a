/*
 * Turns a JBIG2 pixel template, given as offsets relative to the pixel being coded, into rows of
 * contiguous x ranges that each own a block of bits in one combined value. The constructor picks a
 * generic template (0..3, one point list) or a refinement template (0..1, two lists) and fills in
 * the adaptive points from pAT. GenerateTemplate groups the points by row, sorts them and hands
 * each row to BTemplateLine, which cuts it into BTemplateRange runs. One bit offset is passed by
 * ref through every row, and for refinement from the first list on into the second, so no two
 * ranges share bits.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace DradeZa.PDFTypes.Filters.JBIG2
{
    /// <summary>
    /// Defines a template (or Optimized version)  for generic region encodings.
    /// </summary>
    internal class BTemplate
    {
        /// <summary>
        /// A run of consecutive x offsets X1..X2 in one template row, mapped onto Count bits
        /// starting at BitOffset.
        /// </summary>
        internal class BTemplateRange
        {
            private Int32 mX1, mX2;
            private Int32 mCount;
            private Int32 mBitOffset;
            private Int32 mMask;
            private Int32 mValue;
            private BTemplate mTemplate;

            public BTemplateRange(BTemplate pTemplate, Int32 pX1, Int32 pX2, Int32 pBitOffset)
            {
                mTemplate = pTemplate;
                mX1 = pX1;
                mX2 = pX2;
                mCount = mX2 - mX1 + 1;
                mBitOffset = pBitOffset;
                mMask = 0;
                mValue = 0;
                HashMask();
            }

            /// <summary>
            /// Builds Count one-bits and shifts them up to BitOffset. Example: Count 3 and
            /// BitOffset 4 give 0b111 &lt;&lt; 4 = 0x70.
            /// </summary>
            private void HashMask()
            {
                for (Int32 i = 0; i < mCount; i++)
                {
                    mMask = (mMask << 1) | 1;
                }
                mMask <<= mBitOffset;
            }


            public Int32 X1
            {
                get { return (mX1); }
            }

            public Int32 X2
            {
                get { return (mX2); }
            }

            public Int32 BitOffset
            {
                get { return (mBitOffset); }
            }

            public Int32 Count
            {
                get { return (mCount); }
            }

            public Int32 Mask
            {
                get { return (mMask); }
            }

            public Int32 Value
            {
                get { return (mValue); }
            }

            /// <summary>
            /// Keeps the low Count bits of pByteValue, moved up to BitOffset, while Value keeps the
            /// unshifted input. Example with Count 3 and BitOffset 4: 0b1011 &lt;&lt; 4 = 0xB0, and
            /// masking with 0x70 gives 0x30.
            /// </summary>
            internal Int32 ApplyTemplate(Int32 pByteValue)
            {
                mValue = pByteValue;
                return (mValue << mBitOffset) & mMask;
            }

            public override String ToString()
            {
                return ("Range: " + mX1.ToString() + " - " + mX2.ToString() + " Value: " + mValue.ToString());
            }
        }

        /// <summary>
        /// All template points sharing one y offset, split into ranges of adjacent x.
        /// </summary>
        internal class BTemplateLine
        {
            private Int32 mY;
            private BTemplateRange[] mRanges;
            private Int32 mRangeCount;
            private BTemplate mTemplate;

            /// <summary>
            /// pXvalues is sorted in place and must not be empty, since its first element starts
            /// the first range. A gap greater than one closes the current range, and the last range
            /// is closed after the loop. Example: x values 4, -2, 2, -1, 0, 1 give ranges -2..2 (5
            /// bits at offset b) and 4..4 (1 bit at b + 5), leaving pBitOffset at b + 6.
            /// </summary>
            public BTemplateLine(BTemplate pTemplate, Int32 pY, List<Int32> pXvalues, ref Int32 pBitOffset)
            {
                mTemplate = pTemplate;
                mY = pY;
                List<BTemplateRange> mRanges = new List<BTemplateRange>();
                pXvalues.Sort();
                Int32 mStart = pXvalues[0];
                BTemplateRange mNewRange = null;
                for (Int32 i = 1; i < pXvalues.Count; i++)
                {
                    if ((pXvalues[i] - pXvalues[i - 1]) > 1)
                    {
                        mNewRange = new BTemplateRange(mTemplate, mStart, pXvalues[i - 1], pBitOffset);
                        mRanges.Add(mNewRange);
                        mStart = pXvalues[i];
                        pBitOffset += mNewRange.Count;
                    }
                }
                mNewRange = new BTemplateRange(mTemplate, mStart, pXvalues[pXvalues.Count - 1], pBitOffset);
                mRanges.Add(mNewRange);
                pBitOffset += mNewRange.Count;

                mRangeCount = mRanges.Count;
                this.mRanges = mRanges.ToArray();
            }

            public Int32 Y
            {
                get { return (mY); }
            }

            public BTemplateRange[] Ranges
            {
                get { return (mRanges); }
            }

            public Int32 RangeCount
            {
                get { return (mRangeCount); }
            }
        }

        private BTemplateLine[] mT0;
        /// <summary>
        /// Null for generic templates, which have one point list.
        /// </summary>
        private BTemplateLine[] mT1;
        private Int32 mTemplateNumber;
        private Boolean mIsRefinement;
        /// <summary>
        /// Adaptive template points, in the order the template cases index them.
        /// </summary>
        private Point[] mATs;

        /// <summary>
        /// pAT must hold as many points as the chosen case reads: four for generic 0, one for
        /// generic 1..3, two for refinement 0 and none for refinement 1. Fewer raise an index
        /// error. A template number with no case adds no points and gives an empty line array.
        /// </summary>
        public BTemplate(Int32 pTemplateNumber, Boolean pRefinement, params Point[] pAT)
        {
            mTemplateNumber = pTemplateNumber;
            mIsRefinement = pRefinement;
            mATs = pAT;
            if (mIsRefinement)
                GenRefinement();
            else
                GenGeneric();
        }

        /// <summary>
        /// Both lists share mStartBit, so the second list's ranges take the bits after the first's.
        /// Example, refinement 1: row -1 of the first list takes bits 0..2 and row 0 takes bit 3.
        /// The second list then takes bit 4 for row -1, bits 5..7 for row 0 and bits 8..9 for row
        /// 1.
        /// </summary>
        private void GenRefinement()
        {
            List<Point> mTemplateOne = new List<Point>();
            List<Point> mTemplateTwo = new List<Point>();
            switch (mTemplateNumber)
            {
                case 0:
                    // T1 values
                    mTemplateOne.Add(new Point(0, -1));
                    mTemplateOne.Add(new Point(1, -1));
                    mTemplateOne.Add(new Point(-1, 0));
                    mTemplateOne.Add(mATs[0]);
                    // T2 values
                    mTemplateTwo.Add(new Point(0, -1));
                    mTemplateTwo.Add(new Point(1, -1));
                    mTemplateTwo.Add(new Point(-1, 0));
                    mTemplateTwo.Add(new Point(0, 0));
                    mTemplateTwo.Add(new Point(1, 0));
                    mTemplateTwo.Add(new Point(-1, 1));
                    mTemplateTwo.Add(new Point(0, 1));
                    mTemplateTwo.Add(new Point(1, 1));
                    mTemplateTwo.Add(mATs[1]);
                    break;

                case 1:
                    // T1 Values
                    mTemplateOne.Add(new Point(-1, -1));
                    mTemplateOne.Add(new Point(0, -1));
                    mTemplateOne.Add(new Point(1, -1));
                    mTemplateOne.Add(new Point(-1, 0));
                    // T2 Values
                    mTemplateTwo.Add(new Point(0, -1));
                    mTemplateTwo.Add(new Point(-1, 0));
                    mTemplateTwo.Add(new Point(0, 0));
                    mTemplateTwo.Add(new Point(1, 0));
                    mTemplateTwo.Add(new Point(0, 1));
                    mTemplateTwo.Add(new Point(1, 1));
                    break;
            }
            Int32 mStartBit = 0; ;
            mT0 = GenerateTemplate(mTemplateOne, ref mStartBit);
            mT1 = GenerateTemplate(mTemplateTwo, ref mStartBit);
        }

        /// <summary>
        /// Template 0 gives 12 fixed points plus four adaptive ones, so 16 bits when all differ.
        /// Templates 1, 2 and 3 give 13, 10 and 10 bits, all counted from bit 0.
        /// </summary>
        private void GenGeneric()
        {
            List<Point> mTemplateOne = new List<Point>();

            switch (mTemplateNumber)
            {
                case 0:
                    // T1 values
                    mTemplateOne.Add(new Point(-1, -2));
                    mTemplateOne.Add(new Point(0, -2));
                    mTemplateOne.Add(new Point(1, -2));
                    mTemplateOne.Add(new Point(-2, -1));
                    mTemplateOne.Add(new Point(-1, -1));
                    mTemplateOne.Add(new Point(0, -1));
                    mTemplateOne.Add(new Point(1, -1));
                    mTemplateOne.Add(new Point(2, -1));
                    mTemplateOne.Add(new Point(-4, 0));
                    mTemplateOne.Add(new Point(-3, 0));
                    mTemplateOne.Add(new Point(-2, 0));
                    mTemplateOne.Add(new Point(-1, 0));
                    mTemplateOne.Add(mATs[0]);
                    mTemplateOne.Add(mATs[1]);
                    mTemplateOne.Add(mATs[2]);
                    mTemplateOne.Add(mATs[3]);
                    break;

                case 1:
                    // T1 Values
                    mTemplateOne.Add(new Point(-1, -2));
                    mTemplateOne.Add(new Point(0, -2));
                    mTemplateOne.Add(new Point(1, -2));
                    mTemplateOne.Add(new Point(2, -2));
                    mTemplateOne.Add(new Point(-2, -1));
                    mTemplateOne.Add(new Point(-1, -1));
                    mTemplateOne.Add(new Point(0, -1));
                    mTemplateOne.Add(new Point(1, -1));
                    mTemplateOne.Add(new Point(2, -1));
                    mTemplateOne.Add(new Point(-3, 0));
                    mTemplateOne.Add(new Point(-2, 0));
                    mTemplateOne.Add(new Point(-1, 0));
                    mTemplateOne.Add(mATs[0]);
                    break;

                case 2:
                    // T1 values
                    mTemplateOne.Add(new Point(-1, -2));
                    mTemplateOne.Add(new Point(0, -2));
                    mTemplateOne.Add(new Point(1, -2));
                    mTemplateOne.Add(new Point(-2, -1));
                    mTemplateOne.Add(new Point(-1, -1));
                    mTemplateOne.Add(new Point(0, -1));
                    mTemplateOne.Add(new Point(1, -1));
                    mTemplateOne.Add(new Point(-2, 0));
                    mTemplateOne.Add(new Point(-1, 0));
                    mTemplateOne.Add(mATs[0]);
                    break;
                case 3: 
                    mTemplateOne.Add(new Point(-3, -1));
                    mTemplateOne.Add(new Point(-2, -1));
                    mTemplateOne.Add(new Point(-1, -1));
                    mTemplateOne.Add(new Point(0, -1));
                    mTemplateOne.Add(new Point(1, -1));
                    mTemplateOne.Add(new Point(-4, 0));
                    mTemplateOne.Add(new Point(-3, 0));
                    mTemplateOne.Add(new Point(-2, 0));
                    mTemplateOne.Add(new Point(-1, 0));
                    mTemplateOne.Add(mATs[0]);
                    break;
            }
            Int32 mStartBit = 0;
            mT0 = GenerateTemplate(mTemplateOne, ref mStartBit);
            mT1 = null;
        }

        /// <summary>
        /// Repeated points are dropped within a row, so an adaptive point equal to a fixed one
        /// takes a single bit. Rows are built in ascending y and ranges in ascending x, so the
        /// lowest bits go to the smallest y and, within it, the smallest x.
        /// </summary>
        private BTemplateLine[] GenerateTemplate(List<Point> pTemplatePts, ref Int32 pBitOffset)
        {
            Dictionary<Int32, List<Point>> mRows = new Dictionary<int, List<Point>>();
            foreach (Point p in pTemplatePts)
            {
                if (mRows.ContainsKey(p.Y))
                {
                    if (!mRows[p.Y].Contains(p))
                        mRows[p.Y].Add(p);
                }
                else
                {
                    mRows[p.Y] = new List<Point>();
                    mRows[p.Y].Add(p);
                }
            }
            // Dictionary key order is not defined, so the keys are sorted to fix the bit order.
            List<Int32> mRowKeys = new List<Int32>(mRows.Keys);
            mRowKeys.Sort();
            BTemplateLine[] mTemplateLines = new BTemplateLine[mRowKeys.Count];
            for (Int32 i = 0; i < mRowKeys.Count; i++)
            {
                Int32 mY = mRowKeys[i];
                List<Point> mPoints = mRows[mY];
                List<Int32> mXVals = new List<int>();
                foreach (Point p in mPoints)
                {
                    mXVals.Add(p.X);
                }
                mTemplateLines[i] = new BTemplateLine(this, mY, mXVals, ref pBitOffset);
            }
            return(mTemplateLines);
        }

        /// <summary>
        /// Lines for the first, or only, point list; Template2 holds the refinement's second list.
        /// </summary>
        public BTemplateLine[] Template1
        {
            get { return (mT0); }
        }

        public BTemplateLine[] Template2
        {
            get { return (mT1); }
        }
    }
}
