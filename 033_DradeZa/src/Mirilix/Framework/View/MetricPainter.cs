/*
 * Draws a decimal ruler scale for a Ruler. GetStepSize grows or shrinks the units per labelled
 * step by alternating factors of 5 and 2 until one step is near mStepSize pixels, counting each
 * factor in mStepCount. DoPaint then reads the parity of that same counter to choose between two
 * patterns: ten equal subdivisions with a long middle tick, or ten subdivisions with alternating
 * short and taller ticks. GetStepSize therefore has to run before DoPaint for the tick pattern to
 * match the step.
 */
using System;
using System.Drawing;
using System.Globalization;

using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View
{
    class MetricPainter : RulerPainter
    {
        private Ruler mRuler;

        /// <summary>
        /// Number of factors applied so far across all GetStepSize calls. It is set only in the
        /// constructor, so each call continues the 5/2 alternation where the last call stopped, and
        /// its parity is what DoPaint reads.
        /// </summary>
        private int mStepCount = 0;

        private float mStepSize = 50f;

        public MetricPainter(Ruler pRuler)
        {
            mStepSize = FormsUtil.ScaleUIHiRes(50);
            mRuler = pRuler;
            mStepCount = 0;
        }

        public float GetStepSize(float pUnitLength)
        {
            float dStepSize = 1;
            // Growing: an even count multiplies by 5, an odd count by 2. From a count of 0 with
            // mStepSize 50 and pUnitLength 10, the step goes from 1 to 5 (50 px, not below 50) and
            // the count ends at 1, so DoPaint takes the alternating pattern.
            if (pUnitLength * dStepSize < mStepSize)
            {
                while (pUnitLength * dStepSize < mStepSize)
                {
                    dStepSize *= (mStepCount++ % 2 == 0) ? 5 : 2;
                }
            }
            else
            {
                // Shrinking: the allowed upper width is 5 or 2 times mStepSize depending on count
                // parity, and the divisor is 2 on an even count and 5 on an odd one. From a count
                // of 0 with pUnitLength 300, 300 exceeds 100, so the step halves to 0.5; 150 does
                // not exceed 250, so 0.5 is returned with a count of 1.
                while (pUnitLength * dStepSize > mStepSize * ((mStepCount % 2 == 1) ? 5 : 2))
                {
                    dStepSize /= (mStepCount++ % 2 == 0) ? 2 : 5;
                }
            }
            return dStepSize;
        }

        public void DoPaint(Graphics g, Font pFont, float pUnitLength, double pStep, double pLow, double pHigh)
        {
            // Pixel spacing of one tenth of a step; both patterns draw ten ticks per step.
            float height2 = ((float)pStep * pUnitLength) / 10;
            float nBottomY = mRuler.GetRulerHeight() - 1;
            // Even count: the nine inner ticks are all 0.3 of the height, except the fifth, which
            // is 0.6.
            if (mStepCount % 2 == 0)
            {
                float nLongHeight = nBottomY * 0.6f;
                float nLargeHeight = nBottomY * 0.3f;
                for (double dVal = pLow; dVal < pHigh; dVal += pStep)
                {
                    // Snaps the accumulated floating-point residue to an exact 0, on the loop
                    // variable, so later steps start from it too.
                    if (Math.Abs(dVal) < .0000001)
                    {
                        dVal = 0;
                    }
                    float x = (float)(mRuler.GetOffset() + dVal * pUnitLength);

                    mRuler.DrawLabel(g, ColorUtil.BB_COLOR_TABLE.BrushForeColor, dVal.ToString("0.#####", CultureInfo.CurrentCulture), x);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, nBottomY - pFont.Height - 1);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 2, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 3, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 4, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 5, nLongHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 6, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 7, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 8, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 9, nLargeHeight);
                }
            }
            else
            {
                // Odd count: the inner ticks alternate between 0.25 and 0.4 of the height, with
                // the taller ones at each fifth of the step.
                float nLargeHeight = nBottomY * 0.4f;
                float nSmallHeight = nBottomY * 0.25f;
                for (double dVal = pLow; dVal < pHigh; dVal += pStep)
                {
                    if (Math.Abs(dVal) < .0000001)
                    {
                        dVal = 0;
                    }
                    float x = (float)(mRuler.GetOffset() + dVal * pUnitLength);

                    mRuler.DrawLabel(g, ColorUtil.BB_COLOR_TABLE.BrushForeColor, dVal.ToString("0.#####", CultureInfo.CurrentCulture), x);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, nBottomY - pFont.Height - 1);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2, nSmallHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 2, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 3, nSmallHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 4, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 5, nSmallHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 6, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 7, nSmallHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 8, nLargeHeight);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 9, nSmallHeight);
                }
            }

        }
    }


}
