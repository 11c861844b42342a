/*
 * Draws a spinner of ten spokes around a centre point, each shaded between a fixed level of 100
 * and the background colour. Tick rotates which spoke gets which shade, and Reset returns the
 * rotation to its start. The caller calls Tick between Draw calls to animate it; nothing here
 * repaints on its own.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mirilix.Windows.Support
{
    public class ProgressSpinner
    {
        #region Constants

        /// <summary>
        /// Number of spokes and also the number of shade steps.
        /// </summary>
        private const int NIGHT_RIDER_FINGERS = 10;

        #endregion // Constants
        #region Members

        private int m_iNightRideInc;
        private int m_iProgress;
        private int m_iMaxProgress;

        #endregion // Members
        #region Constructors

        public ProgressSpinner()
        {
            m_iNightRideInc = 0;
            m_iProgress = 0;
            m_iMaxProgress = 100;
        }

        #endregion
        #region Methods

        /// <summary>
        /// The spoke offset runs from 0 through 9 before wrapping, one for each spoke.
        /// m_iProgress runs 0, 10, ..., 90 and then wraps to 0.
        /// </summary>
        public void Tick()
        {
            m_iProgress += NIGHT_RIDER_FINGERS;
            m_iNightRideInc++;

            if (m_iProgress >= m_iMaxProgress)
            {
                m_iProgress = 0;
            }
            if (m_iNightRideInc >= NIGHT_RIDER_FINGERS)
            {
                m_iNightRideInc = 0;
            }
        }

        public void Reset()
        {
            m_iProgress = 0;
            m_iNightRideInc = 0;
        }

        public void Draw(Graphics pGraphics, Color pBackColor, int pSize, Point pCenter, int? alpha = default(int?))
        {
            // Spokes run from a quarter to a half of pSize out from the centre, drawn with a pen
            // one tenth of pSize wide.
            int iRad = (int)(pSize / 2);

            pGraphics.SmoothingMode = SmoothingMode.HighQuality;

            int iFingers = NIGHT_RIDER_FINGERS;
            double dAngInc = (2 * Math.PI) / iFingers;

            int iTransparency = 100;//0 for opaque
            // Per-step change by integer division: a channel of 255 gives 15, so shades run from
            // 100 to 235; a channel below 100 gives a negative step.
            int iRedInc = (pBackColor.R - iTransparency) / NIGHT_RIDER_FINGERS;
            int iGreenInc = (pBackColor.G - iTransparency) / NIGHT_RIDER_FINGERS;
            int iBlueInc = (pBackColor.B - iTransparency) / NIGHT_RIDER_FINGERS;
            // Angles start pointing along +X and step by 36 degrees; because the screen Y axis
            // points down, the spokes go clockwise.
            double dCurrentAngle = 0;

            Pen pen = new Pen(pBackColor, (float)(pSize / 10f));

            var innerRadius = pSize / 4;
            for (int i = 0; i < iFingers; i++)
            {
                double dCosAngle = Math.Cos(dCurrentAngle);
                double dSinAngle = Math.Sin(dCurrentAngle);

                float fInnerRing_X = (float)(innerRadius * dCosAngle);
                float fInnerRing_Y = (float)(innerRadius * dSinAngle);
                float fOuterRing_X = (float)(iRad * dCosAngle);
                float fOuterRing_Y = (float)(iRad * dSinAngle);

                //calculate the index.  For all the spokes to the same thing, use (1,2,3... Every spoke well have a diff color)
                int iIndex = (i - m_iNightRideInc + NIGHT_RIDER_FINGERS) % NIGHT_RIDER_FINGERS;
                // Adding 10 keeps the index non-negative, since the offset is 0 to 9; with offset
                // 3, spoke 3 gets index 0 (shade 100) and spoke 2 gets index 9.
                int red = iTransparency + (iIndex * iRedInc);
                int green = iTransparency + (iIndex * iGreenInc);
                int blue = iTransparency + (iIndex * iBlueInc);

                Color colCurrent;
                if (alpha != null)
                {
                    // With alpha set, each spoke is first painted opaque in the background colour,
                    // so the translucent shade blends over that colour rather than over what lay
                    // beneath.
                    pen.Color = pBackColor;
                    pGraphics.DrawLine(pen, new PointF(pCenter.X + fInnerRing_X, pCenter.Y + fInnerRing_Y), new PointF(pCenter.X + fOuterRing_X, pCenter.Y + fOuterRing_Y));
                    colCurrent = Color.FromArgb((int)alpha, red, green, blue);
                }
                else
                {
                    colCurrent = Color.FromArgb(red, green, blue);
                }
                pen.Color = colCurrent;

                pGraphics.DrawLine(pen, new PointF(pCenter.X + fInnerRing_X, pCenter.Y + fInnerRing_Y), new PointF(pCenter.X + fOuterRing_X, pCenter.Y + fOuterRing_Y));

                dCurrentAngle += dAngInc;
            }
            pen.Dispose();
        }
        #endregion // Methods
    }
}
