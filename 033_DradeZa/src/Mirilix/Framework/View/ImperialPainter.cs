/*
 * Draws a ruler scale with binary subdivisions for a Ruler. GetStepSize picks a power-of-two
 * number of units per labelled step so that one step spans between mStepSize and twice mStepSize
 * pixels. DoPaint then walks the visible range in those steps, drawing a label and a main tick at
 * each step and seven shorter ticks at every eighth of a step.
 */
using System;
using System.Drawing;
using System.Globalization;

using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View
{
    class ImperialPainter : RulerPainter
    {
        private Ruler mRuler;

        /// <summary>
        /// Target on-screen width of one labelled step in pixels; the constructor replaces the
        /// default with the DPI-scaled value.
        /// </summary>
        private float mStepSize = 75f;

        public ImperialPainter(Ruler pRuler)
        {
            mStepSize = FormsUtil.ScaleUIHiRes(75);
            mRuler = pRuler;
        }

        public float GetStepSize(float pUnitLength)
        {
            // The step doubles until it is at least mStepSize pixels wide, then halves while it is
            // wider than twice that. With mStepSize 75 and pUnitLength 10 the step doubles from 1
            // to 8 (80 px); with pUnitLength 300 it halves once to 0.5 (150 px, not above 150).
            float dStepSize = 1;
            while (pUnitLength * dStepSize < mStepSize)
            {
                dStepSize *= 2;
            }
            while (pUnitLength * dStepSize > mStepSize * 2)
            {
                dStepSize /= 2;
            }
            return dStepSize;
        }

        public void DoPaint(Graphics g, Font pFont, float pUnitLength, double pStep, double pLow, double pHigh)
        {
            // Pixel spacing of one eighth of a step; the ticks at quarter positions are taller and
            // the half-step tick is the tallest.
            float height2 = ((float)pStep * pUnitLength) / 8;
            float nBottomY = mRuler.GetRulerHeight() - 1;
            float nLongHeight = nBottomY * 0.6f;
            float nLargeHeight = nBottomY * 0.4f;
            float nSmallHeight = nBottomY * 0.25f;
            for (double dVal = pLow; dVal < pHigh; dVal += pStep)
            {
                // Adding pStep repeatedly can leave a tiny residue near zero. Snapping the loop
                // variable itself gives an exact 0 for the label and position, and the following
                // steps start from that exact value.
                if (Math.Abs(dVal) < .0000001)
                {
                    dVal = 0;
                }
                float x = (float)(mRuler.GetOffset() + dVal * pUnitLength);

                mRuler.DrawLabel(g, ColorUtil.BB_COLOR_TABLE.BrushForeColor, dVal.ToString("0.####", CultureInfo.CurrentCulture), x);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, nBottomY - pFont.Height - 1);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2, nSmallHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 2, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 3, nSmallHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 4, nLongHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 5, nSmallHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 6, nLargeHeight);
                mRuler.DrawTick(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + height2 * 7, nSmallHeight);
            }
        }
    }

}
