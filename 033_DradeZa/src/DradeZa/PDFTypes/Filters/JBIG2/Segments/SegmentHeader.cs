/*
 * Reads one JBIG2 segment header from the current position of a JBIG2Stream as soon as it is
 * constructed, leaving the stream at the first byte after the header. It exposes the parsed
 * segment number, type, page, data length and referred-to segment numbers. Multi-byte fields go
 * through the stream's big-endian readers. A referred-to count field of 5 or 6, or a count larger
 * than the bytes left in the stream, stops parsing with an InvalidProgramException.
 */
using System;
using DradeZa.Util;
using DradeZa.Types;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
    /// <summary>
    /// Segment Header class
    /// </summary>
    public class SegmentHeader
    {
        #region  Private Fields

        private JBIG2Stream vJBIG2Stream;

        private int vNumber;
        private int vType;
        private int vPage;
        private int vDataLength;
        private int[] vReferredTo;

        #endregion Private Fields

        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pJBIG2Stream">input stream reader</param>
        public SegmentHeader(JBIG2Stream pJBIG2Stream)
        {
            this.vJBIG2Stream = pJBIG2Stream;
            this.vReferredTo = null;
            // Parsing happens in the constructor, so creating a header consumes its bytes from the
            // shared stream.
            this.Parse();
        }

        /// <summary>
        /// Get the segment number
        /// </summary>
        public int Number
        {
            get { return this.vNumber; }
        }
        /// <summary>
        /// Get the segment type
        /// </summary>
        public int Type
        {
            get { return this.vType; }
        }
        /// <summary>
        /// Get the segment page
        /// </summary>
        public int Page
        {
            get { return this.vPage; }
        }
        /// <summary>
        /// Get the segment data length
        /// </summary>
        public int DataLength
        {
            get { return this.vDataLength; }
        }
        /// <summary>
        /// Get the segment referred to ref
        /// </summary>
        public int[] ReferredTo
        {
            get { return this.vReferredTo; }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Function to parse the segment header
        /// </summary>
        private void Parse()
        {
            this.vNumber = vJBIG2Stream.ReadInt32();
            byte segmentHeaderFlags = vJBIG2Stream.ReadByte();
            // The low six bits give the segment type, 0 to 63.
            this.vType = segmentHeaderFlags & 63;
            // Bit 6 selects a 4-byte page field instead of a 1-byte one.
            bool integerWidthPages = (segmentHeaderFlags & 64) == 64;
            byte refredSegmentSize = vJBIG2Stream.ReadByte();
            // The top three bits give either the count itself (0 to 4) or 7 for the long form; 5
            // and 6 fall through to the exception.
            int segmentReferedToCountRetainFlags = (refredSegmentSize) >> 5;
            int countReferredTo = 0;
            if (segmentReferedToCountRetainFlags < 5)
            {
                countReferredTo = segmentReferedToCountRetainFlags;
            }
            else if (segmentReferedToCountRetainFlags == 7)
            {
                byte countReferredToA = vJBIG2Stream.ReadByte();
                byte countReferredToB = vJBIG2Stream.ReadByte();
                byte countReferredToC = vJBIG2Stream.ReadByte();
                // In the long form, the low five bits of this byte and three more bytes give a
                // 29-bit count.
                countReferredTo = (refredSegmentSize & 0x1f) << 24;
                countReferredTo += countReferredToA << 16;
                countReferredTo += countReferredToB << 8;
                countReferredTo += countReferredToC;
                segmentReferedToCountRetainFlags = (4 + ((countReferredTo + 1) / 8));
                // One byte is skipped per 8 references plus one, e.g. a count of 10 skips (10 + 8)
                // / 8 = 2 bytes.
                for (int i = 0; i < (countReferredTo + 8) / 8; i++)
                {
                    vJBIG2Stream.ReadByte();
                }
            }
            else
            {
                throw new System.InvalidProgramException(Mirilix.Properties.Resources.ErrMsgErrorParsingJBIG2SegmentHeader);
            }

            if (countReferredTo > 0)
            {
                // Rejects a count that exceeds the remaining stream bytes before an array of that
                // size is allocated.
                if (countReferredTo > vJBIG2Stream.Length - vJBIG2Stream.Position)
                {
                    throw new System.InvalidProgramException(Mirilix.Properties.Resources.ErrMsgErrorParsingJBIG2SegmentHeader);
                }
                vReferredTo = new int[countReferredTo];
                for (int i = 0; i < countReferredTo; i++)
                {
                    // Width of each referred-to number depends on this segment's number: 1 byte up
                    // to 256, 2 bytes up to 65536, otherwise 4.
                    if (this.vNumber <= 256)
                    {
                        vReferredTo[i] = vJBIG2Stream.ReadByte();
                    }
                    else if (this.vNumber <= 65536)
                    {
                        vReferredTo[i] = vJBIG2Stream.ReadUInt16();
                    }
                    else
                    {
                        vReferredTo[i] = vJBIG2Stream.ReadInt32();
                    }
                }
            }
            if (integerWidthPages)
            {
                this.vPage = vJBIG2Stream.ReadInt32();
            }
            else
            {
                this.vPage = vJBIG2Stream.ReadByte();
            }
            // Read as a signed big-endian value, so bytes FF FF FF FF give -1.
            this.vDataLength = vJBIG2Stream.ReadInt32();

            if (this.vDataLength <= 0)
            {
                // A non-positive length is only reported; parsing continues and DataLength keeps
                // that value.
                PDFUtil.Report.MsgSilent("JBIG2", "Unknown data length");
            }
        }

        #endregion Private Methods
    }
}
