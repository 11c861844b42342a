using System;
using System.IO;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    /// <summary>
    /// Reads the packed, most significant bit first values of a mesh shading's stream (flags,
    /// coordinates and colour components of 1 to 32 bits each).
    /// </summary>
    internal class BitStreamReader
    {
        private Stream m_oStream;
        private int m_iCurrentByte;
        private int m_iBitsLeft;
        private bool m_bEndOfStream;

        public BitStreamReader(Stream pStream)
        {
            m_oStream = pStream;
        }

        /// <summary>
        /// True once a read has run past the end of the data: the value it gave is incomplete.
        /// </summary>
        public bool EndOfStream { get { return m_bEndOfStream; } }

        /// <summary>
        /// Reads pBitCount bits (at most 32) as an unsigned value; bits past the end of the data read as 0.
        /// </summary>
        public uint ReadBits(int pBitCount)
        {
            uint value = 0;
            while (pBitCount > 0)
            {
                if (m_iBitsLeft == 0)
                {
                    int next = m_oStream == null ? -1 : m_oStream.ReadByte();
                    if (next < 0)
                    {
                        m_bEndOfStream = true;
                        return value << pBitCount;
                    }
                    m_iCurrentByte = next;
                    m_iBitsLeft = 8;
                }
                int take = Math.Min(pBitCount, m_iBitsLeft);
                uint bits = (uint)(m_iCurrentByte >> (m_iBitsLeft - take)) & (uint)((1 << take) - 1);
                value = (value << take) | bits;
                m_iBitsLeft -= take;
                pBitCount -= take;
            }
            return value;
        }

        /// <summary>
        /// Skips the rest of the current byte, so that the next read starts on a byte boundary.
        /// </summary>
        public void Align()
        {
            m_iBitsLeft = 0;
        }

        public void Close()
        {
            if (m_oStream != null)
                m_oStream.Dispose();
            m_oStream = null;
        }
    }
}
