/*
 * Maps a color onto the ramp between a start color and an end color, one channel at a time, so
 * that an input byte of 0 yields the start channel and 255 the end channel. The constructor stores
 * both colors as ARGB and precomputes each channel's normalized start value and per-step slope,
 * indexed blue, green, red. The overloads with a gray flag first replace every channel by a
 * weighted intensity. IsGrayScale recognizes the black-to-white ramp.
 */
using System;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.ColorSpace
{
    public class ColorInterpolation
    {
        private int m_oStart;
        private int m_oEnd;
        private float[] m_fDecodeArray;
        private float[] m_fDecodeConsts;

        public ColorInterpolation(BBColor pStart, BBColor pEnd)
        {
            m_oStart = pStart.ToArgb();
            m_oEnd = pEnd.ToArgb();
            
            m_fDecodeArray = new float[3];
            
            float[] tLastVal = new float[3];
            m_fDecodeArray[0] = ((byte)m_oStart) / 255f;
            tLastVal[0] =       ((byte)m_oEnd) / 255f;
            m_fDecodeArray[1] = (byte)(m_oStart >> 8) / 255f;
            tLastVal[1] =       (byte)(m_oEnd >> 8) / 255f;
            m_fDecodeArray[2] = (byte)(m_oStart >> 16) / 255f;
            tLastVal[2] =       (byte)(m_oEnd >> 16) / 255f;

            m_fDecodeConsts = new float[3];
            // Each slope is (end - start) / 255 in normalized units. For black to white every
            // slope is 1/255, so an input of 200 gives (0 + 200 / 255) * 255 = 200.
            for (int i = 0; i < 3; i++)
                m_fDecodeConsts[i] = (tLastVal[i] - m_fDecodeArray[i]) / 255f;
        }

        public int StartColor
        {
            get { return m_oStart; }
        }

        public int EndColor
        {
            get { return m_oEnd; }
        }

        public int Interpolate(byte pRed, byte pGreen, byte pBlue)
        {
            float tVal1 = (m_fDecodeArray[0] + pBlue * m_fDecodeConsts[0]) * 255;

            if (tVal1 > 255)
                tVal1 = 255;
            else if (tVal1 < 0)
                tVal1 = 0;
            
            float tVal2 =  (m_fDecodeArray[1] + pGreen * m_fDecodeConsts[1]) * 255;
            
            if (tVal2 > 255)
                tVal2 = 255;
            else if (tVal2 < 0)
                tVal2 = 0;
            
            float tVal3 = (m_fDecodeArray[2] + pRed * m_fDecodeConsts[2]) * 255;
            
            if (tVal2 > 255)
                tVal2 = 255;
            else if (tVal2 < 0)
                tVal2 = 0;


            return unchecked((int)0xff000000) | (((((((byte)tVal3) << 8) + ((byte)tVal2))))<<8) + (byte)tVal1;
        }

        public int Interpolate(byte pRed, byte pGreen, byte pBlue , bool pConvertToGray)
        {
            if (pConvertToGray)
            {
                // The weights 77, 151 and 28 sum to 256, and the addition binds tighter than the
                // shift, so adding 128 before shifting by 8 rounds the weighted sum; white gives
                // (65280 + 128) >> 8 = 255.
                byte intensity  = (byte)Math.Min(((pRed * 77 )+ (pGreen * 151) + (pBlue * 28) + 128 >> 8),255);
                pRed = intensity;
                pGreen = intensity;
                pBlue = intensity;
            }

            return Interpolate(pRed, pGreen, pBlue);
        }

        public BBColor Interpolate(BBColor pColor, bool pConvertToGray)
        {
            var argb = pColor.ToArgb();
            var b = (byte)(argb);
            var g = (byte)(argb >> 8);
            var r = (byte)(argb >> 16);

            if (pConvertToGray)
            {
                byte intensity = (byte)Math.Min((r * 77) + (g * 151) + (b * 28) + 128 >> 8, 255);
                r = intensity;
                g = intensity;
                b = intensity;
            }

            return BBColor.FromArgb(Interpolate(r, g, b));
        }

        internal bool IsGrayScale
        {
            get
            {
                return m_oStart == unchecked((int)0xff000000) && m_oEnd == unchecked((int)0xffffffff);
            }
        }
    }
}
