/*
 * Reads a CFF INDEX at a given stream position: a two-byte count, an offset size, count+1 offsets
 * and the packed data. Each element becomes a string holding one char per byte. Parsing runs in
 * the constructor, so Data is ready as soon as the object exists. The offsets must start at 1 or
 * more, never decrease, and span no more than the bytes left in the stream. CFFNameIndex reads the
 * same layout unchanged.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;

using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;

namespace Mirilix.Fonts.Type1.CFF
{
    class CFFIndex
    {
        protected PSInterpreter m_oInterpreter;
        protected Stream m_oStream;
        protected long m_iPosition;

        protected int m_iCount;
        protected int m_iOffsetSize;
        protected int[] m_iOffsets;

        protected List<string> m_oData;

        public CFFIndex(PSInterpreter pInterpreter, Stream pStream, long pPosition)
        {
            m_oInterpreter = pInterpreter;
            m_oStream = pStream;
            m_iPosition = pPosition;
            m_iCount = 0;
            m_iOffsetSize = 0;
            m_iOffsets = null;
            m_oData = new List<string>();
            Parse();
        }
        
        public List<string> Data
        {
            get
            {
                return m_oData;
            }
        }

        protected virtual void Parse()
        {
            m_oStream.Position = m_iPosition;

            // Big-endian count. A read past the end in the first byte makes it negative, and that
            // raises an exception.
            m_iCount = m_oStream.ReadByte() << 8;
            m_iCount += m_oStream.ReadByte();

            if (m_iCount < 0)
                throw new EndOfStreamException("Unexpected end of CFF index data.");

            // An empty INDEX ends after its count: Data stays empty and no offset size is read.
            if (m_iCount == 0)
                return;

            m_iOffsetSize = m_oStream.ReadByte();

            if (m_iOffsetSize < 1 || m_iOffsetSize > 4)
                throw new InvalidDataException("Invalid CFF index offset size: " + m_iOffsetSize);

            // There is one more offset than the count, so element i spans offsets i to i+1.
            m_iOffsets = new int[m_iCount + 1];

            //parse the offsets;
            for (int i = 0; i < m_iCount + 1; i++)
            {
                    m_iOffsets[i] = 0;

                    for (int j=0; j<m_iOffsetSize; j++)
                    {
                        int offsetByte = m_oStream.ReadByte();
                        if (offsetByte == -1)
                            throw new EndOfStreamException("Unexpected end of CFF index offsets.");
                        // Each offset is built big-endian from offSize bytes.
                        m_iOffsets[i] = m_iOffsets[i] << 8;
                        m_iOffsets[i] += offsetByte;
                    }

            }

            if (m_iOffsets[0] < 1)
                throw new InvalidDataException("Invalid CFF index offset.");

            for (int i = 0; i < m_iCount; i++)
            {
                if (m_iOffsets[i + 1] < m_iOffsets[i])
                    throw new InvalidDataException("Invalid CFF index offset.");
            }

            long dataAvailable = m_oStream.Length - m_oStream.Position;
            // The long cast keeps the span from overflowing int.
            if ((long)m_iOffsets[m_iCount] - m_iOffsets[0] > dataAvailable)
                throw new InvalidDataException("CFF index data exceeds the available font data.");

            StringBuilder sb = new StringBuilder();

            //parse the data using the offset array
            for (int i = 0; i < m_iCount; i++)
            {
                sb.Length = 0;
                // Reading starts right after the offsets, and lengths come from offset
                // differences, so offsets 1, 4, 6 give elements of 3 and 2 bytes.
                int dataLength = m_iOffsets[i + 1] - m_iOffsets[i];
                for (int k = 0; k < dataLength; k++)
                    sb.Append((char)m_oStream.ReadByte());
                m_oData.Add(sb.ToString());
            }
        }

        private string GetString(int pLength)
        {
            StringBuilder sb = new StringBuilder();

            byte[] buf = new byte[pLength];
            // Loops because Stream.Read may return fewer bytes than asked. It stops when the
            // buffer is full or Read returns 0, which leaves the rest of the buffer zero.
            for(int start = -1, pos = 0; pos != pLength && start != 0; pos += start)
                start = m_oStream.Read(buf, pos, pLength - pos);
            for (int i = 0; i < pLength; i++)
                sb.Append((char)buf[i]);

            return sb.ToString();
        }

        /// <summary>
        /// Wraps each element as a PSString, in index order.
        /// </summary>
        public PSArray ToPSArray()
        {
            PSArray result = new PSArray(m_oData.Count);
            for (int i = 0; i < m_oData.Count; i++)
                result.Add(new PSString(m_oData[i]));

            return result;
        }

    }

    class CFFNameIndex : CFFIndex
    {

        public CFFNameIndex(PSInterpreter pInterpreter, Stream pStream, long pPosition)
            : base(pInterpreter, pStream, pPosition)
        {
        }

    }
}
