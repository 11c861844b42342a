using System.Drawing;
using System.Globalization;
using System.Resources;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View
{
    /// <summary>
    /// Paints a point-style ruler that splits each step into twelve parts and only labels whole
    /// numbers.
    /// </summary>
    internal class PrintPainter : RulerPainter
    {
        private Ruler _r;
        private float _targetStep = 75f;//could change less aggressively, want to ensure numbers don't overlap each other

        public PrintPainter(Ruler pRuler)
        {
            _targetStep = FormsUtil.ScaleUIHiRes(75);
            _r = pRuler;
        }

        /// <summary>
        /// Grows by alternating factors of 2 and 3 until a step reaches the target.
        /// </summary>
        public float GetStepSize(float pUnitLength)
        {
            float size = 1;
            int step = 0;
            if (pUnitLength * size < _targetStep)
            {
                while (pUnitLength * size < _targetStep)
                    size *= (step++ % 3 == 1) ? 3 : 2;
            }
            else
            {
                // The shrink branch only runs while step is below 1, so it divides at most once.
                while (step < 1 && pUnitLength * size > _targetStep * ((step % 3 == 1) ? 3 : 2))
                    size /= ((step++ % 3 == 1) ? 3 : 2);
            }
            return size;
        }

        /// <summary>
        /// Does the paint for a standard point ruler.
        /// </summary>
        /// <param name="g">Graphics object to render to</param>
        /// <param name="pFont">Font for text measurement</param>
        /// <param name="pUnitLength">Size of a binary unit</param>
        /// <param name="pStep">Increment step between adjacent numbers, in Binary Units</param>
        /// <param name="pLow">First paintable number (stuff to left may be labeled)</param>
        /// <param name="pHigh">Last paintable number (stuff to right may be labeled)</param>
        public void DoPaint(Graphics g, Font pFont, float pUnitLength, double pStep, double pLow, double pHigh)
        {
            // One twelfth of the on-screen step width.
            float partSize = (float)pStep * pUnitLength / 12;
            float f0 = _r.RulerThickness - 1;//where the 0 mark should be
            float fWhole = f0 * 0.6f;
            float fInterval = f0 * 0.3f;
            for (double d = pLow; d < pHigh; d += pStep)
            {
                double p0 = System.Math.Round(d);
                // Values within 1e-5 of a whole number are snapped to it, so only whole positions
                // get a number and a full-height tick.
                if (System.Math.Abs(d - p0) < 1.0e-5) //don't care if we're slightly wrong
                {
                    d = p0; //who cares if it's slightly overshooting left
                }
                //paint line and number
                float x = (float)(_r.PageOffset + d * pUnitLength);
                if (p0 == d)
                {
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.BrushForeColor, d.ToString("0.#####", CultureInfo.CurrentCulture), x);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, f0 - pFont.Height - 1);
                }
                else
                {
                    // Steps that land on fractional values get an unlabeled tick at 80% of the
                    // zero height.
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, f0 * 0.8f);
                }
                //draw the mini marks
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize, fInterval);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 2, fInterval);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 3, fInterval);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 4, fInterval);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 5, fInterval);
                // The sixth part marks the half step and is drawn taller than the other minor
                // marks.
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 6, fWhole);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 7, fInterval);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 8, fInterval);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 9, fInterval);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 10, fInterval);
                _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 11, fInterval);
            }
        }
    }
}
