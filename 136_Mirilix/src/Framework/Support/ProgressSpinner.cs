/*
 * Draws a ten-spoke busy indicator with GDI+, and each Tick moves its animation on by one step.
 * Each spoke gets a shade between a base level of 100 and the background color. The shade pattern
 * is offset by the current step, so alternating Tick and Draw calls make the shading circle the
 * center. Reset returns both counters to zero.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mirilix.Framework.Support
{
    public class ProgressSpinner
    {
        #region Private Properties

        /// <summary>
        /// Which spoke gets the base shade, from 0 to 9.
        /// </summary>
        private int m_iSpinnerCurrentStep;
        private int m_iProgressMarker;
        private int m_iMaxProgress;

        #endregion

        #region Construction/Destruction

        public ProgressSpinner()
        {
            m_iSpinnerCurrentStep = 0;
            m_iProgressMarker = 0;
            m_iMaxProgress = 100;
        }

        #endregion

        #region Public Methods

        public void Tick()
        {
            // The marker steps by ten and wraps at m_iMaxProgress, so with the default of 100 it
            // runs 0, 10, …, 90, 0.
            m_iProgressMarker += 10;
            m_iSpinnerCurrentStep++;

            if (m_iProgressMarker >= m_iMaxProgress)
                m_iProgressMarker = 0;

            // The step runs 0 to 9, one value for each of Draw's ten shades.
            if (m_iSpinnerCurrentStep >= 10)
                m_iSpinnerCurrentStep = 0;
        }

        public void Reset()
        {
            m_iProgressMarker = 0;
            m_iSpinnerCurrentStep = 0;
        }

        public void Draw(
            Graphics pGraphics,
            Color pBackColor,
            int pSize,
            Point pCenter,
            int? alpha = null)
        {
            // Calc the center
            int outerRadius = pSize / 2;
            // Spokes run from pSize/4 out to pSize/2 from the center, so a 40-pixel spinner draws
            // from 10 to 20.
            int innerRadius = outerRadius;

            // Calc the colors
            int deltaIncrement = 100;
            // This is the step per shade from 100 toward the background. R 200 gives 10, so shades
            // run 100, 110, …, 190. A background below 100 gives a negative step, and the shades
            // run downward while staying between the two values.
            int rDelta = (pBackColor.R - deltaIncrement) / 10;
            int gDelta = (pBackColor.G - deltaIncrement) / 10;
            int bDelta = (pBackColor.B - deltaIncrement) / 10;

            // Ten spokes, 36 degrees apart.
            double angleIncrement = 2 * System.Math.PI / 10;

            // Pre-Setup
            double angle = 0;

            // Set pen properties
            Pen pen = new Pen(pBackColor, pSize / 10f);
            pGraphics.SmoothingMode = SmoothingMode.HighQuality;

            // Loop through, drawing the spokes
            int innerSpokes = pSize / 4;

            for (int i = 0; i < 10; i++)
            {
                // Calc the angled points
                double co = System.Math.Cos(angle);
                double si = System.Math.Sin(angle);
                float x1 = (float)(innerSpokes * co);
                float y1 = (float)(innerSpokes * si);
                float x2 = (float)(innerRadius * co);
                float y2 = (float)(innerRadius * si);

                // Draw with the new color
                int idx = (i - m_iSpinnerCurrentStep + 10) % 10;
                int r = deltaIncrement + idx * rDelta;
                int g = deltaIncrement + idx * gDelta;
                int b = deltaIncrement + idx * bDelta;

                Color curColor;
                // With alpha, the spoke is first painted in pBackColor and the translucent shade
                // is then drawn over it. The shade therefore blends with the background color
                // rather than directly with what lay beneath.
                if (alpha.HasValue)
                {
                    pen.Color = pBackColor;
                    pGraphics.DrawLine(pen, new PointF(pCenter.X + x1, pCenter.Y + y1), new PointF(pCenter.X + x2, pCenter.Y + y2));

                    curColor = Color.FromArgb(alpha.Value, r, g, b);
                }
                else
                    curColor = Color.FromArgb(r, g, b);

                pen.Color = curColor;
                pGraphics.DrawLine(pen, new PointF(pCenter.X + x1, pCenter.Y + y1), new PointF(pCenter.X + x2, pCenter.Y + y2));

                // Increment the angle
                angle += angleIncrement;
            }

            // Dispose the tools
            pen.Dispose();
        }

        #endregion
    }
}
