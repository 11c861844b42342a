/*
 * Draws a busy indicator as ten radial strokes around a center point, shaded from a fixed gray
 * toward the back color. Each Tick moves a phase counter by one, so the shading turns one stroke
 * per call, and Reset returns it to the start. Callers tick and then redraw with Draw on the same
 * instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mirilix.SelraTra
{
    public class ProgressSpinner
    {
        /// <summary>
        /// Sets the stroke count, the length of the phase cycle and the number of shading steps.
        /// </summary>
        private const int NIGHT_RIDER_FINGERS = 10;
        private int m_iNightRideInc;
        private int m_iProgress;
        private int m_iMaxProgress;

        public ProgressSpinner()
        {
            m_iNightRideInc = 0;
            m_iProgress = 0;
            m_iMaxProgress = 100;
        }

        public void Tick()
        {
            m_iProgress += NIGHT_RIDER_FINGERS;
            m_iNightRideInc++;
            if (m_iProgress >= m_iMaxProgress)
                m_iProgress = 0;
            // The counter runs 0..9, so it repeats every ten ticks, matching the ten values
            // of k.
            if (m_iNightRideInc >= NIGHT_RIDER_FINGERS)
                m_iNightRideInc = 0;
        }

        public void Reset()
        {
            m_iProgress = 0;
            m_iNightRideInc = 0;
        }

        public void Draw(Graphics pGraphics, Color pBackColor, int pSize, Point pCenter, int? alpha = null)
        {
            int lRadius = pSize / 2;
            int lOuterRadius = lRadius;

            pGraphics.SmoothingMode = SmoothingMode.HighQuality;

            int lFingers = NIGHT_RIDER_FINGERS;
            // Strokes sit 36 degrees apart from angle 0; with screen y growing downward they run
            // clockwise.
            double deltaAngle = 2 * Math.PI / lFingers;

            // starting colors
            int cb = 100;
            // Integer division truncates, e.g. R 240 gives (240-100)/10 = 14, so k = 9 yields 226,
            // short of 240.
            int Rdelta = (pBackColor.R - cb) / NIGHT_RIDER_FINGERS;
            int Gdelta = (pBackColor.G - cb) / NIGHT_RIDER_FINGERS;
            int Bdelta = (pBackColor.B - cb) / NIGHT_RIDER_FINGERS;
            double theta = 0;

            Pen pen = new Pen(pBackColor, pSize / 10.0f);
            // The inner end sits at half the outer radius, leaving the center empty.
            int lAlphaRad = pSize / 4;
            for (int i = 0; i < lFingers; i++, theta += deltaAngle)
            {
                double costheta = Math.Cos(theta);
                double sintheta = Math.Sin(theta);
                float xi = (float)(lAlphaRad * costheta);
                float yi = (float)(lAlphaRad * sintheta);
                float xo = (float)(lOuterRadius * costheta);
                float yo = (float)(lOuterRadius * sintheta);

                // Double modulo keeps k in 0..9 when i is below the phase, e.g. i 2, phase 5: -3 %
                // 10 = -3, +10 = 7, % 10 = 7.
                int k = (((i - m_iNightRideInc) % NIGHT_RIDER_FINGERS) + NIGHT_RIDER_FINGERS) % NIGHT_RIDER_FINGERS;

                int R = cb + k * Rdelta;
                int G = cb + k * Gdelta;
                int B = cb + k * Bdelta;
                Color pSpinnerColor;
                if (alpha is null)
                {
                    pSpinnerColor = Color.FromArgb(R, G, B);
                }
                else
                {
                    // Painting the opaque back color first makes the translucent shade blend over
                    // that color, not over an earlier frame.
                    pen.Color = pBackColor;
                    pGraphics.DrawLine(pen, new PointF(pCenter.X + xi, pCenter.Y + yi), new PointF(pCenter.X + xo, pCenter.Y + yo));
                    pSpinnerColor = Color.FromArgb((int)alpha, R, G, B);
                }
               
                pen.Color = pSpinnerColor;
                pGraphics.DrawLine(pen, new PointF(pCenter.X + xi, pCenter.Y + yi), new PointF(pCenter.X + xo, pCenter.Y + yo));
            }

            pen.Dispose();
        }
    }
}
