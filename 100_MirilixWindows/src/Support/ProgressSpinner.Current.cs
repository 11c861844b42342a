/*
 * Draws a ring of ten spokes whose shades step from a fixed grey toward a background color. Each
 * Tick moves the grey spoke one position, so alternating Tick and Draw calls make the ring appear
 * to rotate. Reset returns both counters to zero. Draw only reads the state, so the caller's tick
 * and repaint rate sets the speed.
 */
using System;
using System.Drawing;

namespace Mirilix.Windows.Support
{
    public class ProgressSpinner
    {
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

        /// <summary>
        /// Both counters advance on each call. The shading offset wraps after ten ticks, and the
        /// progress value rises by 10 and wraps at 100, which is also ten ticks.
        /// </summary>
        public void Tick()
        {
            m_iProgress += NIGHT_RIDER_FINGERS;
            m_iNightRideInc++;

            if (m_iProgress >= m_iMaxProgress)
                m_iProgress = 0;
            // The index takes ten values 0..9 before wrapping, one for each shade.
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
            int iRadius = pSize / 2;

            pGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            int iSize = NIGHT_RIDER_FINGERS;
            double fAngle = 6.283185307179586 / iSize;

            int iMinBlue = 100;
            // Each channel steps from 100 toward the background in tenths, using integer division.
            // For a background blue of 250 the step is 15, giving 100 at offset 0 and 235 at
            // offset 9. A channel below 100 gives a negative step, and every shade stays between
            // 10 and 235.
            int iDeltaBlue = (pBackColor.B - iMinBlue) / NIGHT_RIDER_FINGERS;
            int iDeltaGreen = (pBackColor.G - iMinBlue) / NIGHT_RIDER_FINGERS;
            int iDeltaRed = (pBackColor.R - iMinBlue) / NIGHT_RIDER_FINGERS;

            double progressAngle = 0;
            Pen pen = new Pen(pBackColor, pSize / 10.0f);
            // Spokes run from a quarter to a half of pSize out from the centre, drawn with a pen a
            // tenth of pSize wide, one every 36 degrees. Because screen Y points down, increasing
            // i goes clockwise from the positive X axis.
            int startRad = pSize / 4;
            for (int i = 0; i < iSize; i++)
            {
                double fCos = Math.Cos(progressAngle);
                double fSin = Math.Sin(progressAngle);

                //Determine start and end points of the tick 
                var iStartX = (float)(startRad * fCos);
                var iStartY = (float)(startRad * fSin);
                var iEndX = (float)(iRadius * fCos);
                var iEndY = (float)(iRadius * fSin);

                //Determine the color for the tick
                int iIncrement = (i - m_iNightRideInc + NIGHT_RIDER_FINGERS) % NIGHT_RIDER_FINGERS;
                int iBlue = iMinBlue + iIncrement * iDeltaBlue;
                int iGreen = iMinBlue + iIncrement * iDeltaGreen;
                int iRed = iMinBlue + iIncrement * iDeltaRed;

                Color tickColor;
                if (alpha != null)
                {
                    // With alpha, the spoke is first painted in the opaque background color, so
                    // the translucent shade blends over that color rather than over the previous
                    // frame.
                    pen.Color = pBackColor;
                    pGraphics.DrawLine(pen, new PointF(pCenter.X + iStartX, pCenter.Y + iStartY),
                                         new PointF(pCenter.X + iEndX, pCenter.Y + iEndY));
                    tickColor = Color.FromArgb((int)alpha, iRed, iGreen, iBlue);
                }
                else
                {
                    tickColor = Color.FromArgb(iRed, iGreen, iBlue);
                }

                pen.Color = tickColor;

                pGraphics.DrawLine(pen, new PointF(pCenter.X + iStartX, pCenter.Y + iStartY),
                                     new PointF(pCenter.X + iEndX, pCenter.Y + iEndY));
                progressAngle += fAngle;
            }
            pen.Dispose();
        }
    }
}
