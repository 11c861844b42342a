/*
 * Undoes the PNG row filters on an underlying stream. Each encoded row is one filter-type byte
 * followed by the filtered bytes. MoveRow reads a whole row into m_pIncomingRow and reverses the
 * filter using the previously decoded row. It then swaps the two buffers, so m_pPrevRow always
 * holds the latest decoded row. ReadByte, Read and ReadRow all serve bytes from m_pPrevRow after
 * the type byte, tracked by m_nPosition. ReadRow requires that any byte-level reads have first
 * consumed whole rows.
 */
using System;
using System.IO;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters.PNG
{
	public class DefaultPredictorDecodeStream : AImageStream
	{
		private Stream m_pStream;
		private int m_nRowSize;
		private int m_nBytesPerPixel;
		private int m_nColors;
		private int m_nBPC;
		private byte[] m_pPrevRow;
		private byte[] m_pIncomingRow;
		private int m_nPosition;
		private int m_nRowEnd;
		private bool m_bStreamEnded;
		public DefaultPredictorDecodeStream(Stream pStream, int pColumns, int pColors, int pBPC)
		{
			m_pStream = pStream;
			m_nColors = pColors;
			m_nBPC = pBPC;
			if (pColumns < 0 || pColors < 0 || pBPC < 0)
				throw new Exception("Predictor parameters must not be negative");
			long pixelBits = (long)m_nColors * m_nBPC;
			if (pixelBits > int.MaxValue || 1 + ((pixelBits * pColumns + 7) / 8) > int.MaxValue)
				throw new Exception("Predictor row size out of range");
			// The row length includes the type byte. For example, 3 colors × 8 bits × 100 columns
			// = 2400 bits = 300 bytes, plus 1 gives 301. Bytes per pixel rounds up, so 1 color at
			// 1 bit still uses a 1-byte neighbor distance.
			m_nRowSize = (int)(1 + ((pixelBits * pColumns + 7) / 8));
			m_nBytesPerPixel = (int)((pixelBits + 7) / 8);
			m_pPrevRow = new byte[m_nRowSize];
			m_pIncomingRow = new byte[m_nRowSize];
			m_bStreamEnded = false;
			// Setting the position to the row end makes the first read of any kind fetch a row
			// first.
			m_nPosition = m_nRowSize;
			m_nRowEnd = m_nRowSize;
		}

		/// <summary>
		/// Excludes the filter-type byte.
		/// </summary>
		public override int RowSize { get { return m_nRowSize - 1; } }

		public override int ReadByte()
		{
			if (m_nPosition >= m_nRowEnd)
			{
				MoveRow();
				m_nPosition = 1;
			}
			// A short last row sets m_nRowEnd below m_nRowSize, so reads stop at its real end. A
			// row that holds only the type byte gives -1 right away.
			if (m_bStreamEnded || m_nPosition >= m_nRowEnd)
				return -1;
			m_lPosition++;
			return m_pPrevRow[m_nPosition++];
		}

		/// <summary>
		/// Returns at most the rest of the current decoded row, so it can return fewer bytes than
		/// requested before the end; 0 signals the end.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (m_nPosition >= m_nRowEnd)
			{
				MoveRow();
				m_nPosition = 1;
			}
			if (m_bStreamEnded)
				return 0;
			int iDestinationEnd = offset + count;
			int iSourceByteCount = m_nRowEnd - m_nPosition;
			int iDestinationByteCount = iDestinationEnd - offset;
			int iCopyByteCount = Math.Min(iSourceByteCount, iDestinationByteCount);
			Buffer.BlockCopy(m_pPrevRow, m_nPosition, buffer, offset, iCopyByteCount);
			m_lPosition += iCopyByteCount;
			m_nPosition += iCopyByteCount;
			return iCopyByteCount;
		}

		/// <summary>
		/// Copies the decoded row, without its type byte, into pBuffer, which must hold at least
		/// RowSize bytes. The result is false after a row is copied and true on the call that finds
		/// the source empty; any call after that returns false at once.
		/// </summary>
		public override bool ReadRow(byte[] pBuffer)
		{
			if (m_bStreamEnded)
				return false;
			if (m_nPosition != m_nRowSize)
				throw new Exception("Must be row aligned to read row");
			MoveRow();
			if (!m_bStreamEnded)
			{
				int bytesToRead = m_nRowSize - 1;
				m_lPosition += bytesToRead;
				Buffer.BlockCopy(m_pPrevRow, 1, pBuffer, 0, bytesToRead);
			}
			return m_bStreamEnded;
		}

		/// <summary>
		/// Loops because Stream.Read may return fewer bytes than asked; it stops on a full row or a
		/// read of 0. Reading 0 bytes in total marks the end, while a partial row is decoded up to
		/// its length.
		/// </summary>
		private void MoveRow()
		{
			int cResult = -1;
			int index = 0;
			while (index != m_nRowSize && cResult != 0)
			{
				cResult = m_pStream.Read(m_pIncomingRow, index, m_nRowSize - index);
				index += cResult;
			}
			if (index == 0)
			{
				m_bStreamEnded = true;
				return;
			}
			m_nRowEnd = index;
			switch (m_pIncomingRow[0])
			{
				// Bytes of the first pixel have no left neighbor and stay unchanged. Index 0 is
				// the type byte, so with 3 bytes per pixel, byte 4 adds byte 1.
				case 1:
					// This is the Sub function
					for (int i = m_nBytesPerPixel + 1; i < index; ++i)
					{
						m_pIncomingRow[i] = (byte)(m_pIncomingRow[i] + m_pIncomingRow[i - m_nBytesPerPixel]);
					}
					break;
				case 2:
					// This is the Up function
					for (int i = 1; i < index; ++i)
					{
						// On the first row m_pPrevRow is still all zeros, so Up leaves that row
						// unchanged.
						m_pIncomingRow[i] = (byte)(m_pIncomingRow[i] + m_pPrevRow[i]);
					}
					break;
				case 3:
					// This is the Average function
					for (int i = 1; i < index; ++i)
					{
						if (i > m_nBytesPerPixel)
						{
							// The sum is taken as an int before halving, so 200 and 100 average to
							// 150 instead of wrapping past 255.
							m_pIncomingRow[i] = (byte)(m_pIncomingRow[i] + ((m_pIncomingRow[i - m_nBytesPerPixel] + m_pPrevRow[i]) / 2));
						}
						else
						{
							m_pIncomingRow[i] = (byte)(m_pIncomingRow[i] + (m_pPrevRow[i] / 2));
						}
					}
					break;
				case 4:
					// This is the Peeth function
					for (int i = 1; i < index; ++i)
					{
						if (i > m_nBytesPerPixel)
						{
							m_pIncomingRow[i] = (byte)(m_pIncomingRow[i] + PeethPredictor(m_pIncomingRow[i - m_nBytesPerPixel], m_pPrevRow[i], m_pPrevRow[i - m_nBytesPerPixel]));
						}
						else
						{
							// With the left and upper-left bytes taken as 0, the predictor always
							// returns the upper byte.
							m_pIncomingRow[i] = (byte)(m_pIncomingRow[i] + PeethPredictor(0, m_pPrevRow[i], 0));
						}
					}
					break;
				case 0:
					// No change
					break;
				default:
					// A row with an unknown type byte is reported and then passed on without
					// decoding.
					PDFUtil.Report.Msg("Filter\\Flate", "Undocumented PNG Filter");
					break;
			}

			// Swapping reuses both arrays with no new allocation and keeps the decoded row as the
			// reference for the next one.
			byte[] pTmp = m_pPrevRow;
			m_pPrevRow = m_pIncomingRow;
			m_pIncomingRow = pTmp;
		}

		/// <summary>
		/// Picks whichever of left, up and upper-left is closest to left + up − upper-left, with
		/// ties going to left, then up. For a=10, b=20, c=15: p=15, the distances are 5, 5 and 0,
		/// so it returns 15.
		/// </summary>
		private byte PeethPredictor(int a, int b, int c)
		{
			// From RFC 2083 12.10
			int p = a + b - c;
			int pa = Math.Abs(p - a);
			int pb = Math.Abs(p - b);
			int pc = Math.Abs(p - c);
			if (pa <= pb && pa <= pc)
				return (byte)a;
			else if (pb <= pc)
				return (byte)b;
			else
				return (byte)c;
		}
	}
}
