/*
 * Draws the tick marks and numeric labels of a metric ruler, with label steps built from
 * alternating factors of 5 and 2. GetStepSize picks the label step for the current unit length and
 * advances the _step counter, which persists between calls. DoPaint reads that counter's parity to
 * choose one of two ten-part tick patterns, so GetStepSize must run before DoPaint for the pattern
 * to match the chosen step.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.View
{
    internal class MetricPainter : RulerPainter
    {
        private Ruler _r;
        /// <summary>
        /// Counts every multiply or divide that GetStepSize has done; it is only set to zero in the
        /// constructor, so its parity carries across calls and picks the next factor.
        /// </summary>
        private int _step;
        /// <summary>
        /// Minimum on-screen spacing between labels; the constructor replaces this default with
        /// FormsUtil.ScaleUIHiRes(50).
        /// </summary>
        private float _targetStep = 50f;//could change less aggressively, want to ensure numbers don't overlap each other

        public MetricPainter(Ruler pRuler)
        {
            _targetStep = FormsUtil.ScaleUIHiRes(50);
            _r = pRuler;
            _step = 0;
        }

        public float GetStepSize(float pUnitLength)
        {
            float size = 1;
            // Grows from 1 when a unit is narrower than the target, otherwise shrinks; e.g. with
            // _step 0, unit length 3 and target 50, size goes 1, 5, 10, 50 (150 px) and _step ends
            // at 3.
            if (pUnitLength * size < _targetStep)
            {
                while (pUnitLength * size < _targetStep)
                    size *= (_step++ % 2 == 0) ? 5 : 2;
            }
            else // Maybe shrink?
            {
                // Divides by 2 or 5 by parity; e.g. with _step 0, unit length 300 and target 50,
                // 300 > 100 gives 0.5 and _step 1, then 150 <= 250 stops.
                while (pUnitLength * size > _targetStep * ((_step % 2 == 1) ? 5 : 2))
                    size /= ((_step++ % 2 == 0) ? 2 : 5);
            }
            return size;
        }

        /// <summary>
        /// Does the painting for metric rulers.
        /// </summary>
        /// <param name="g">Graphics object to render to</param>
        /// <param name="pFont">Font for text measurement</param>
        /// <param name="pUnitLength">Size of a binary unit</param>
        /// <param name="pStep">Increment step between adjacent numbers, in Binary Units</param>
        /// <param name="pLow">First paintable number (stuff to left may be labeled)</param>
        /// <param name="pHigh">Last paintable number (stuff to right may be labeled)</param>
        public void DoPaint(Graphics g, Font pFont, float pUnitLength, double pStep, double pLow, double pHigh)
        {
            // Ten parts per label step, e.g. step 5 at 4 px per unit gives 2 px between ticks.
            float partSize = (float)pStep * pUnitLength / 10;
            float f0 = _r.RulerThickness - 1;//where the 0 mark should be
            // Even parity: nine short ticks at 0.3 of the thickness, with a taller tick at the
            // fifth part.
            if ((_step & 1) == 0)
            {
                float fWhole = f0 * 0.6f;
                float fHalf = f0 * 0.3f;
                for (double d = pLow; d < pHigh; d += pStep)
                {
                    // Snaps values within 1e-7 of zero to exactly zero, so accumulated addition
                    // error does not reach the origin label or position.
                    if (System.Math.Abs(d) < 1.0e-7)
                        d = 0;

                    //paint line and number
                    float x = (float)(_r.PageOffset + d * pUnitLength);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.BrushForeColor, d.ToString("0.#####", CultureInfo.CurrentCulture), x);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, f0 - pFont.Height - 1);
                    //draw the tenths
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 2, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 3, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 4, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 5, fWhole);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 6, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 7, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 8, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 9, fHalf);
                }
            }
            else
            {
                // Odd parity: ticks at even-numbered parts are 0.4 high and those at odd-numbered
                // parts 0.25.
                float fWhole = f0 * 0.4f;
                float fHalf = f0 * 0.25f;
                for (double d = pLow; d < pHigh; d += pStep)
                {
                    if (System.Math.Abs(d) < 1.0e-7)
                        d = 0;

                    //paint line and number
                    float x = (float)(_r.PageOffset + d * pUnitLength);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.BrushForeColor, d.ToString("0.#####", CultureInfo.CurrentCulture), x);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x, f0 - pFont.Height - 1);
                    //draw the tenths
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 2, fWhole);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 3, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 4, fWhole);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 5, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 6, fWhole);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 7, fHalf);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 8, fWhole);
                    _r.Draw(g, ColorUtil.BB_COLOR_TABLE.PenForeColor, x + partSize * 9, fHalf);
                }
            }
        }
    }
}
