using System.Drawing;
using System.Globalization;
using System.Resources;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View
{
    /// <summary>
    /// Paints an inch-style ruler: one numbered mark per step, with seven eighth-marks between
    /// numbered marks.
    /// </summary>
    internal class ImperialPainter : RulerPainter
    {
        private Ruler _r;
        private float _targetStep = 75f;//could change less aggressively, want to ensure numbers don't overlap each other

        public ImperialPainter(Ruler pRuler)
        {
            // Overrides the field default so the spacing target follows the display scaling.
            _targetStep = FormsUtil.ScaleUIHiRes(75);
            _r = pRuler;
        }

        /// <summary>
        /// Doubles or halves from 1 until one step spans between the target and twice the target,
        /// so labels stay apart. Example: a unit of 20 with a target of 75 gives 4 (80 wide).
        /// </summary>
        public float GetStepSize(float pUnitLength)
        {
            float size = 1;
            while (pUnitLength * size < _targetStep) size *= 2;
            while (pUnitLength * size > _targetStep * 2) size /= 2;
            return size;
        }

        /// <summary>
        /// Does the painting, taking into account the current definition of an inch, the current zoom, etc
        /// </summary>
        /// <param name="g">Graphics object to paint on</param>
        /// <param name="pFont">Font to use for measurement labels</param>
        /// <param name="pUnitLength">Length of a measurement unit, in screen coordinates</param>
        /// <param name="pStep">Measured inches between two labels</param>
        /// <param name="pLow">Lowest value to label</param>
        /// <param name="pHigh">Highest value to label</param>
        public void DoPaint(Graphics g, Font pFont, float pUnitLength, double pStep, double pLow, double pHigh)
        {
            // One eighth of the on-screen distance between two numbered marks.
            float partSize = (float)pStep * pUnitLength / 8;
            float f0 = _r.RulerThickness - 1;//where the 0 mark should be
            float fWhole = f0 * 0.6f;
            float fHalf = f0 * 0.4f;
            float fFourth = f0 * 0.25f;
            for (double d = pLow; d < pHigh; d += pStep)
            {
                // Snaps rounding drift from repeated step addition back to exactly zero so the
                // label reads "0" rather than a tiny value.
                if (System.Math.Abs(d) < 1.0e-7)
                    d = 0;

                //paint line and number
                float x = (float)(_r.PageOffset + d * pUnitLength);
                // The label is drawn before its tick at the same x.
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.BrushForeColor, d.ToString("0.####", CultureInfo.CurrentCulture), x);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, f0 - pFont.Height - 1);
                //draw the 8ths
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize, fFourth);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 2, fHalf);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 3, fFourth);
                // The middle eighth gets the tallest minor mark, the quarters a medium one and the
                // odd eighths the shortest.
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 4, fWhole);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 5, fFourth);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 6, fHalf);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 7, fFourth);
            }
        }

    }
}
