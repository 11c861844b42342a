/*
 * Turns raw image sample values into decoded component values: component i maps a sample x to
 * Decode[2i] + x * step[i]. The constructor computes the steps once. The simple case uses 1/255
 * and applies when the colour space allows it, samples are 8 bits, and every decode pair is [0, 1]
 * or there is no decode array. Otherwise each step is the decode span divided by the largest
 * sample value. GetPaletteInterpolator derives an 8-bit variant for palette lookups.
 */
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.ColorSpace
{
    public class ComponentInterpolator
    {
        private bool m_bCanBeSimple = false;

        private float[] m_fDecodeArray;
        private float[] m_fDecodeConsts;

        public bool IsSimple { get; private set; }

        public int BitsPerComponent { get; private set; }

        public float[] DecodeArray
        {
            get { return m_fDecodeArray; }
        }

        public ComponentInterpolator(float[] pDecodeArray, int pBitsPerComponent, int pComponentCount, bool pCanBeSimple)
        {
            m_bCanBeSimple = pCanBeSimple;
            m_fDecodeArray = pDecodeArray;
            IsSimple = CheckIsSimple(pCanBeSimple, pBitsPerComponent, pDecodeArray);
            BitsPerComponent = pBitsPerComponent;

            if (IsSimple)
            {
                m_fDecodeConsts = new float[pComponentCount];
                for (int j = 0; j < pComponentCount; j++)
                {
                    m_fDecodeConsts[j] = 1f / 255;
                }
            }
            else
            {
                m_fDecodeConsts = new float[pComponentCount];
                float fDivisor;
                // 16 bits share the 8-bit divisor, matching Interpolate, which takes a single
                // byte. Other depths use 2^bits, e.g. 3 bits give 8.
                switch (pBitsPerComponent)
                {
                    case 1:
                        fDivisor = 2f;
                        break;
                    case 2:
                        fDivisor = 4f;
                        break;
                    case 4:
                        fDivisor = 16f;
                        break;
                    case 8:
                    case 16:
                        fDivisor = 256f;
                        break;
                    default:
                        fDivisor = 1 << pBitsPerComponent;
                        break;
                }

                for (int i = 0; i < pComponentCount; i++)
                {
                    // Example: 8 bits with decode [0, 100] gives a step of 100 / 255, so a sample
                    // of 255 decodes to 100 and a sample of 0 decodes to 0. Without a decode array
                    // the span is 1.
                    float fDenom = m_fDecodeArray != null ? m_fDecodeArray[i * 2 + 1] - m_fDecodeArray[i * 2] : 1;
                    m_fDecodeConsts[i] = (fDenom) / ((fDivisor) - 1);
                }
            }
        }

        public ComponentInterpolator GetPaletteInterpolator()
        {
            // Keeps the decode array and the simple flag but fixes 8 bits. The component count
            // comes from the decode array's length, so that array must be non-null.
            return new ComponentInterpolator(m_fDecodeArray, 8, m_fDecodeArray.Length / 2, m_bCanBeSimple);
        }

        private bool CheckIsSimple(bool pCanBeSimple, int pBitsPerComponent, float[] pDecodeArray)
        {
            if (!pCanBeSimple)
            {
                return false;
            }

            if (pBitsPerComponent != 8)
            {
                return false;
            }

            if (pDecodeArray == null)
            {
                return true;
            }

            // Pairs are checked two at a time, and a trailing odd element is ignored.
            for (int i = 0; i + 1 < pDecodeArray.Length; i += 2)
            {
                if (pDecodeArray[i] != 0 || pDecodeArray[i + 1] != 1)
                {
                    return false;
                }
            }

            return true;
        }

        public float Interpolate(int pIndex, byte pX)
        {
            return m_fDecodeArray[pIndex * 2] + (pX * m_fDecodeConsts[pIndex]);
        }
    }
}
