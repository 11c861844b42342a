/*
 * Reads one JBIG2 segment header from a JBIG2Stream during construction: number, type, flags,
 * referred-to segment numbers, page association and data length. Multi-byte fields are read high
 * byte first through JBIG2Stream. When parsing succeeds, the stream is left at the start of the
 * segment data.
 */
using System;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments {
	public class SegmentHeader {
		JBIG2Stream m_oJBIG2Stream;

		private int m_iNumber;
		private int m_iType;

		private int m_iPage;

		private int m_iDataLength;
		private int[] m_iReferredTo;

		/// <summary>
		/// Constructor. Reads and decodes the segment.
		/// </summary>
		/// <param name="pJBIG2Stream">Flate-decoded data stream</param>
		public SegmentHeader(JBIG2Stream pJBIG2Stream) {
			m_oJBIG2Stream = pJBIG2Stream;
			m_iReferredTo = null;

			Parse();
		}

		public int Number {
			get { return m_iNumber; }
		}

		public int Type {
			get { return m_iType; }
		}

		public int Page {
			get { return m_iPage; }
		}

		public int DataLength {
			get { return m_iDataLength; }
		}

		public int[] ReferredTo {
			get { return m_iReferredTo; }
		}

		private void Parse() {
			m_iNumber = m_oJBIG2Stream.ReadInt32();

			byte cBits = m_oJBIG2Stream.ReadByte();

			// Low six bits give the type; bit 0x40 selects a four-byte page field instead of one
			// byte.
			m_iType = cBits & 0x3F;
			bool bPageAssocSize = ((cBits & 0x40) == 0x40);
			bool bRetainedInFile = ((cBits & 0x80) == 0x80);

			byte cReferedToByte = m_oJBIG2Stream.ReadByte();
			// The top three bits give the referred-to count directly for 0 to 4. A value of 7
			// selects the long form, and 5 or 6 throw.
			int iRetainBit = cReferedToByte >> 5;

			int numSegmentReferred = 0;
			if(iRetainBit < 5) {
				numSegmentReferred = iRetainBit;
			}
			else if(iRetainBit == 7) {
				byte b4 = m_oJBIG2Stream.ReadByte();
				byte b3 = m_oJBIG2Stream.ReadByte();
				byte b2 = m_oJBIG2Stream.ReadByte();

				numSegmentReferred = (cReferedToByte & 0x1f) << 24;
				numSegmentReferred += b4 << 16;
				numSegmentReferred += b3 << 8;
				numSegmentReferred += b2;

				// But if we had to assemble it that way, then we also have to figure out the actual size
				iRetainBit = 4 + (int) ((numSegmentReferred + 1) / 8);
				// Skips the retention bytes of the long form, for example 10 references gives
				// (10+8)/8 = 2 bytes.
				for(int i = 0; i < (numSegmentReferred + 8) / 8; i++) {
					m_oJBIG2Stream.ReadByte();
				}
			}
			else {
				throw new InvalidOperationException(Resources.ErrMsgErrorParsingJBIG2SegmentHeader);
			}

			// Each referred-to segment number takes at least one byte of the stream.
			if(numSegmentReferred > m_oJBIG2Stream.Length - m_oJBIG2Stream.Position) {
				throw new InvalidOperationException(Resources.ErrMsgErrorParsingJBIG2SegmentHeader);
			}

			if(numSegmentReferred > 0) {
				m_iReferredTo = new int[numSegmentReferred];
				for(int i = 0; i < numSegmentReferred; i++) {
					// The width of each referred-to number depends on this segment's own number:
					// one byte up to 256, two bytes up to 65536, four bytes above that.
					if(m_iNumber <= 256) {
						m_iReferredTo[i] = (int) m_oJBIG2Stream.ReadByte();
					}
					else if(m_iNumber <= 65536) {
						m_iReferredTo[i] = (int) m_oJBIG2Stream.ReadUInt16();
					}
					else {
						m_iReferredTo[i] = m_oJBIG2Stream.ReadInt32();
					}
				}
			}

			// The segment page association field is either 1 or 4 bytes.
			if(bPageAssocSize) {
				m_iPage = m_oJBIG2Stream.ReadInt32();
			}
			else {
				m_iPage = (int) m_oJBIG2Stream.ReadByte();
			}

			m_iDataLength = m_oJBIG2Stream.ReadInt32();
			// A field of 0xFFFFFFFF reads as -1, which FromJBIG2Stream treats as an unknown length
			// for immediate generic regions.
			if(m_iDataLength <= 0) {
				PDFUtil.Report.MsgSilent("JBIG2", "Unknown data length");
			}
		}
	}
}
