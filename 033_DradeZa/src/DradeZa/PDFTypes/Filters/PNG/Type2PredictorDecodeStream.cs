/*
 * Undoes horizontal differencing on an underlying stream. Each sample is stored as its difference
 * from the same component of the previous pixel, and rows carry no type byte. MoveRow reads a row
 * and decodes it in place in whichever buffer it is given. Byte reads use m_pIncomingRow, while
 * ReadRow decodes straight into the caller's buffer. Only 8-bit and 16-bit samples are decoded.
 */
using System;
using System.IO;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters.PNG
{
	public class Type2PredictorDecodeStream : AImageStream
	{
		private Stream m_pStream;
		private int m_nRowSize;
		private int m_nColors;
		private int m_nBPC;
		private byte[] m_pIncomingRow;
		private int m_nPosition;
		private bool m_bStreamEnded;
		public Type2PredictorDecodeStream(Stream pStream, int pColumns, int pColors, int pBPC)
		{
			m_pStream = pStream;
			m_nColors = pColors;
			m_nBPC = pBPC;
			if (pColumns < 0 || pColors < 0 || pBPC < 0)
				throw new Exception("Predictor parameters must not be negative");
			long pixelBits = (long)m_nColors * m_nBPC;
			if (pixelBits > int.MaxValue)
				throw new Exception("Predictor row size out of range");
			long bitsInRow = pixelBits * pColumns;
			// Rounds bits up to whole bytes with no extra byte. For example, 3 colors × 8 bits × 5
			// columns = 120 bits = 15 bytes, and 10 bits gives 2 bytes.
			long rowSize = (bitsInRow / 8) + ((bitsInRow % 8) > 0 ? 1 : 0);
			if (rowSize > int.MaxValue)
				throw new Exception("Predictor row size out of range");
			m_nRowSize = (int)rowSize;
			m_pIncomingRow = new byte[m_nRowSize];
			// Starting at the row end makes the first byte-level read fetch a row.
			m_nPosition = m_nRowSize;
			m_bStreamEnded = false;
		}

		public override int RowSize { get { return m_nRowSize; } }

		public override int ReadByte()
		{
			if (m_nPosition >= m_nRowSize)
			{
				MoveRow(m_pIncomingRow);
				m_nPosition = 0;
			}
			if (m_bStreamEnded)
				return -1;
			m_lPosition++;
			return m_pIncomingRow[m_nPosition++];
		}

		/// <summary>
		/// Returns at most the rest of the current row; 0 signals the end.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (m_nPosition >= m_nRowSize)
			{
				MoveRow(m_pIncomingRow);
				m_nPosition = 0;
			}
			if (m_bStreamEnded)
				return 0;
			int iDestinationEnd = offset + count;
			int iSourceByteCount = m_nRowSize - m_nPosition;
			int iDestinationByteCount = iDestinationEnd - offset;
			int iCopyByteCount = Math.Min(iSourceByteCount, iDestinationByteCount);
			Buffer.BlockCopy(m_pIncomingRow, m_nPosition, buffer, offset, iCopyByteCount);
			m_lPosition += iCopyByteCount;
			m_nPosition += iCopyByteCount;
			return iCopyByteCount;
		}

		/// <summary>
		/// pBuffer must hold at least RowSize bytes. The result is false after a decoded row and
		/// true on the call that finds the source empty.
		/// </summary>
		public override bool ReadRow(byte[] pBuffer)
		{
			if (m_bStreamEnded)
				return false;
			if (m_nPosition != m_nRowSize)
				throw new Exception("Must be row aligned to read row");
			MoveRow(pBuffer);
			if (!m_bStreamEnded)
				m_lPosition += m_nRowSize;
			return m_bStreamEnded;
		}

		private void MoveRow(byte[] pBuffer)
		{
			int cResult = -1;
			int index = 0;
			while (index != m_nRowSize && cResult != 0)
			{
				cResult = m_pStream.Read(pBuffer, index, m_nRowSize - index);
				index += cResult;
			}
			if (index == 0)
			{
				m_bStreamEnded = true;
				return;
			}
			// Zero-fills the tail of a short last row, so callers see zeros there instead of bytes
			// left from an earlier row.
			if (index < m_nRowSize)
				Array.Clear(pBuffer, index, m_nRowSize - index);
			switch (m_nBPC)
			{
				case 8:
					// Adds the byte m_nColors positions back, which is already decoded, so the
					// differences build up from left to right. For example, RGB bytes
					// 10,20,30,1,2,3 decode to 10,20,30,11,22,33.
					for (int i = 0; i < m_nRowSize; ++i)
					{
						byte a = pBuffer[i];
						if (i >= m_nColors)
						{
							pBuffer[i] = (byte)(a + pBuffer[i - m_nColors]);
						}
                    }
					break;
				case 16:
					// Samples are big-endian byte pairs, with the neighbor 2 × m_nColors bytes
					// back, and the sum wraps at 16 bits. For example, 00 FF followed by 00 01
					// decodes the second sample to 01 00.
					for (int i = 0; i < m_nRowSize; i += 2)
					{
						// Something that is interesting about PNG images is that they
						// are in big endian order
						byte a1 = pBuffer[i];
						byte a2 = pBuffer[i + 1];
						if (i >= (m_nColors * 2))
						{
							short a = (short)(a1 << 8 | a2);
							short b = (short)(pBuffer[i - (m_nColors * 2)] << 8 | pBuffer[i + 1 - (m_nColors * 2)]);
							short c = (short)(a + b);
							pBuffer[i] = (byte)(c >> 8);
							pBuffer[i + 1] = (byte)(c & 0xFF);
						}
					}
					break;
				// Other sample depths are returned with the prediction still in place.
				default:
					break;
			}
		}
	}
}
