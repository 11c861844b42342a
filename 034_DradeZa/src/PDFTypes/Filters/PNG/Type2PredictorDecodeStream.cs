/*
 * Wraps a stream of rows stored as horizontal differences and returns the restored bytes one row
 * at a time. FillBuffer reads exactly one row, then, for 8 and 16 bits per component, adds to each
 * sample the sample one pixel to its left. ReadByte and Read serve bytes from an internal row
 * buffer and refill it once it is used up, while ReadRow decodes straight into the caller's
 * buffer. Mixing the two needs row alignment, and a short final row ends the data.
 */
using System;
using System.IO;

namespace DradeZa.PDFTypes.Filters.PNG
{
    public class Type2PredictorDecodeStream : AImageStream
    {
        Stream m_oStream;
        int m_iRowSize;
        int m_iColors;
        int m_iBPC;
        byte[] m_oBufLine;
        int m_iBytePosition;
        bool m_bEOF;

        public Type2PredictorDecodeStream(Stream pStream, int pColumns, int pColors, int pBPC)
        {
            m_oStream = pStream;
            m_iColors = pColors;
            m_iBPC = pBPC;

            int iSize = pColumns * m_iColors*m_iBPC;
            // Rounds the bit count up to whole bytes, e.g. 5 columns, 3 colors and 1 bit give 15
            // bits: 1 full byte plus 1 more for the remaining 7 bits, so 2 bytes per row.
            m_iRowSize = (iSize / 8) + ((iSize % 8) > 0 ? 1 : 0); // divide by 8 as you need 8 bits to make up a byte
            m_oBufLine = new byte[m_iRowSize];

            m_bEOF = false;
            // Starting at the end of the buffer marks it as empty, so the first read of any kind
            // fetches a row, and ReadRow counts as aligned.
            m_iBytePosition = m_iRowSize; 
        }

        /// <summary>
        /// Disposing this wrapper also disposes the wrapped stream.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            m_oStream.Dispose();
        }

        public override int RowSize
        {
            get { return m_iRowSize; }
        }
                

        public override int ReadByte()
        {
            // At the end of a row the next row is fetched before the EOF test, so EOF shows up
            // only once a refill fails.
            if (m_iBytePosition >= m_iRowSize)
            {
                FillBuffer(m_oBufLine);
                m_iBytePosition = 0;
            }

            if (m_bEOF)
            {
                return -1;
            }

            m_lPosition++;
            
            return m_oBufLine[m_iBytePosition++];
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (m_iBytePosition >= m_iRowSize)
            {
                FillBuffer(m_oBufLine);
                m_iBytePosition = 0;
            }

            if (m_bEOF)
            {
                return 0;
            }
            
            int iOffsetEnd      = offset + count;            
            int iAmountInBuffer = m_iRowSize - m_iBytePosition;
            int iRequestedCount = iOffsetEnd - offset;
            // Copies at most the rest of the current row, so a call can return fewer than count
            // bytes even before the data ends.
            int iRealCount      = Math.Min(iAmountInBuffer, iRequestedCount);            
            Buffer.BlockCopy(m_oBufLine, m_iBytePosition, buffer, offset, iRealCount);          

            m_lPosition += iRealCount;            
            m_iBytePosition += iRealCount;

            return iRealCount;
        }


        /// <summary>
        /// <para>Reads a whole row into the buffer given, and returns whether the EOF has been reached.</para>
        /// <para>The previous readbyte/read offset must be aligned to a row.</para>
        /// </summary>
        public override bool ReadRow(byte[] pBuffer)
        {
            if (m_bEOF)
            {
                return false;
            }

            // Decodes into pBuffer rather than m_oBufLine. m_iBytePosition stays at m_iRowSize, so
            // the next ReadByte or Read fetches a fresh row. pBuffer must hold at least RowSize
            // bytes.
            if (m_iBytePosition == m_iRowSize)
            {
                // Position counts the row only once it has been read in full.
                FillBuffer(pBuffer);
                if (!m_bEOF)
                    m_lPosition += m_iRowSize;
            }
            else
            {
                throw new Exception("Must be row aligned to read row");
            }

            return m_bEOF;
        }

        void FillBuffer(byte[] pBuffer)
        {
            int iRead = -1;
            int iPosition = 0;
            // Loops because a stream may return fewer bytes than asked for; it stops on a full row
            // or on a zero-byte read.
            while (iPosition != m_iRowSize && iRead != 0)
            {
                iRead = m_oStream.Read(pBuffer, iPosition, m_iRowSize - iPosition);
                iPosition += iRead;
            }

            // A partial final row is dropped: EOF is set and its bytes are never delivered.
            if (iPosition != m_iRowSize || iRead <= 0)
            {
                m_bEOF = true;
                return;
            }

            // Rows at 1, 2 or 4 bits, and at any depth not listed, pass through unchanged.
            switch (m_iBPC)
            {
                case 1:
                case 2:
                case 4:
                    {
                        // Nothing do...
                    }
                    break;
                case 8:
                    {
                        for (int i = 0; i < m_iRowSize; i++)
                        {
                            byte byCur = pBuffer[i];
                            // The first pixel's bytes stay as read. Each later byte adds the
                            // already restored byte one pixel back, wrapping mod 256, e.g. with 3
                            // colors [10,20,30,1,2,3] becomes [10,20,30,11,22,33].
                            if (i >= m_iColors)
                                pBuffer[i] = (byte)(byCur + pBuffer[i-m_iColors]);
                        }
                    }
                    break;
                case 16:
                    {
                        for (int i = 0; i < m_iRowSize; i++, i++)
                        {
                            byte byHi = pBuffer[i];
                            byte byLo = pBuffer[i + 1];
                            // Samples are big-endian byte pairs, and the sum is taken on 16-bit
                            // shorts, so it wraps mod 65536 and carries into the high byte, e.g.
                            // 0x00FF plus 0x0001 gives 0x0100.
                            if (i >= m_iColors*2)
                            {
                                short hVal  = (short)((byHi << 8) + byLo);
				                short phVal = (short)((pBuffer[i - m_iColors*2] << 8) + pBuffer[i+1-m_iColors*2]);
				                short hRes  = (short)(hVal + phVal);				
				                pBuffer[i]   = (byte)(hRes >> 8);
				                pBuffer[i+1] = (byte)(hRes & 0xFF);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

        }
    }

}
