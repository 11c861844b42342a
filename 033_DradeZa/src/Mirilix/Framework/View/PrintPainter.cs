/*
 * Draws a ruler scale with twelve subdivisions per labelled step for a Ruler. GetStepSize builds
 * the units per step from factors of 2 and 3. DoPaint labels only the step positions that fall on
 * whole numbers and gives every other step position a plain longer tick.
 */
using System;
using System.Drawing;
using System.Globalization;

using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View
{
    class PrintPainter : RulerPainter
    {
        private Ruler mRuler;

        private float mStepSize = 75f;

        public PrintPainter(Ruler pRuler)
        {
            mStepSize = FormsUtil.ScaleUIHiRes(75);
            mRuler = pRuler;
        }

        public float GetStepSize(float pUnitLength)
        {
            float dStepSize = 1;
            // A local counter, so each call starts the factor sequence afresh.
            int nStepCount = 0;
            if (pUnitLength * dStepSize < mStepSize)
            {
                // The factors run 2, 3, 2, 2, 3, 2, … (3 whenever the count mod 3 is 1), giving
                // steps of 2, 6, 12, 24, 72. With mStepSize 75 and pUnitLength 10 the widths are
                // 20, 60, then 120 px, so 12 is returned.
                while (pUnitLength * dStepSize < mStepSize)
                {
                    dStepSize *= (nStepCount++ % 3 == 1) ? 3 : 2;
                }
            }
            else
            {
                // The test for a count below 1 allows at most one halving, so 0.5 is the smallest
                // result; 400 px per unit returns 0.5 even though 200 px exceeds 150.
                while ((nStepCount < 1) && (pUnitLength * dStepSize > mStepSize * ((nStepCount % 3 == 1) ? 3 : 2)))
                {
                    dStepSize /= (nStepCount++ % 3 == 1) ? 3 : 2;
                }
            }
            return dStepSize;
        }

        public void DoPaint(Graphics g, Font pFont, float pUnitLength, double pStep, double pLow, double pHigh)
        {
            // One twelfth of a step in pixels; the sixth inner tick, at half a step, is drawn
            // long.
            float height2 = ((float)pStep * pUnitLength) / 12;
            float nBottomY = mRuler.GetRulerHeight() - 1;
            float nLongHeight = nBottomY * 0.6f;
            float nLargeHeight = nBottomY * 0.3f;
            for (double dVal = pLow; dVal < pHigh; dVal += pStep)
            {
                // Values within 0.00001 of an integer are snapped onto it, which also corrects the
                // loop variable for the following steps. Only values that equal their rounded form
                // after this get a label.
                double dRounded = Math.Round(dVal);
                if (Math.Abs(dVal - dRounded) < .00001)
                {
                    dVal = dRounded;
                }
                float x = (float)(mRuler.GetOffset() + dVal * pUnitLength);

                if (dRounded == dVal)
                {
                    mRuler.DrawLabel(g, ColorUtil.BB_COLOR_TABLE.BrushForeColor, dVal.ToString("0.#####", CultureInfo.CurrentCulture), x);
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, nBottomY - pFont.Height - 1);
                }
                else
                {
                    // A step at a fraction, such as 0.5, gets an unlabelled tick at 0.8 of the
                    // height.
                    mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, nBottomY * 0.8f);
                }
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 2, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 3, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 4, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 5, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 6, nLongHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 7, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 8, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 9, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 10, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 11, nLargeHeight);
            }
        }
    }

}
