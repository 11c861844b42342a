/*
 * Encodes bytes as ASCII base-85 text and decodes it back. Encoding gathers input bytes big-endian
 * into a 32-bit tuple held in fields. Each full tuple becomes five characters, starting at '!', or
 * a single 'z' when it is zero. A trailing partial tuple becomes one more character than it has
 * bytes, and the output ends with "~>". Decoding runs the same steps in reverse with local state:
 * it weighs each digit by POW85 and writes four bytes per five digits. On "~>" it expands the
 * final partial group.
 */
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// ASCII 85 encoding
    /// </summary>
    internal class FilterASCII85 : APDFFilter
    {
        const int READ_SIZE = 5;

        /// <summary>
        /// Weights of the digits of a tuple, used while decoding
        /// </summary>
        private static uint[] POW85 = new uint[] {
								52200625,				// 0 count
								85*85*85,			// 1 count
								85*85,				// 2 count
								85,					// 3 count
								1,						// 4 count
							};
        const uint N85TO4 = 85 * 85 * 85 * 85; // 52200625,
        const uint N85TO3 = 85 * 85 * 85; // 614125
        const uint N85TO2 = 85 * 85; // 7225
        const uint N85TO1 = 85;
        const uint N256TO3 = 256 * 256 * 256; // 16777216,
        const uint N256TO2 = 256 * 256; // 65536
        const uint N256TO1 = 256;

        /// <summary>
        /// Current number of bytes in the current tuple being encoded
        /// Number is between 1-4 inclusive.
        /// </summary>
        int m_iCount;
        /// <summary>
        /// Current 32 bit tuple that has been encoded so far.
        /// </summary>
        uint m_iTuple;

        public FilterASCII85()
        {
        }

        #region APDFFilter Overrides
        #region Encode

        /// <summary>
        /// Encodes a stream as ASCII 85 
        /// </summary>
        /// <param name="pStream">The stream to encode</param>
        /// <returns>A stream containing the encoded data</returns>
        public override Stream Encode(Stream pStream)
        {
            // The tuple fields are reset at the start of each call, so one instance can encode
            // again; the fields make concurrent calls on one instance interfere.
            MemoryStream ostream = new MemoryStream();
            int bytesRead = 0;
            int i;
            m_iCount = 0;
            m_iTuple = 0;

            // Every input byte passes through PUT_85, which emits output once four bytes have been
            // gathered.
            while ((i = pStream.ReadByte()) != -1)
            {
                PUT_85(ref ostream, (uint)i);
                bytesRead++;
            }

            // Leftover bytes, 1 to 3 of them, sit in the high positions of the tuple with zeros
            // below. ENCODE_85 writes count+1 characters for them, and the zero tuple shortcut
            // does not apply.
            if (m_iCount > 0)
            {
                ENCODE_85(ref ostream, m_iTuple, m_iCount);
            }
            // The end marker is always written, even for empty input, which yields just "~>".
            ostream.WriteByte((byte)'~');
            ostream.WriteByte((byte)'>');

            ostream.Position = 0;
            return ostream;
        }
        // Helper function to add a single byte to the output stream
        private void PUT_85(ref MemoryStream pStream, uint pC)
        {
            // The byte is placed by its position in the group: the first byte goes into bits 24 to
            // 31 and the fourth into bits 0 to 7. After the fourth byte, m_iCount is already 4.
            int count = m_iCount++;
            switch (count)
            {
                case 0:
                    m_iTuple |= ((pC) << 24);
                    break;
                case 1:
                    m_iTuple |= pC << 16;
                    break;
                case 2:
                    m_iTuple |= pC << 8;
                    break;
                case 3:
                    {
                        m_iTuple |= pC;
                        // Only a complete all-zero group becomes 'z'; zeros in a partial tail are
                        // written as '!' digits.
                        if (m_iTuple == 0)
                        {
                            pStream.WriteByte((byte)('z'));
                        }
                        else
                        {
                            ENCODE_85(ref pStream, m_iTuple, m_iCount);
                        }
                        m_iTuple = 0;
                        m_iCount = 0;
                        break;
                    }
            }
        }
        // Helper function for PUT_85 which takes a tuple and encodes it with
        // a particular number of bytes
        private void ENCODE_85(ref MemoryStream pStream, uint pTuple, int pCount)
        {
            byte[] chars = new byte[5]; // MAX_CHARS
            // Digits are produced least significant first and filled in from the back, each offset
            // by 33. The tuple 0 gives "!!!!!".
            for (int i = 4; i >= 0; i--)
            {
                chars[i] = (byte)(pTuple % N85TO1 + 33);
                pTuple /= N85TO1;
            }
            // For a full group pCount is 4 and all 5 characters are written. For a tail of one
            // byte 0x41, the tuple is 0x41000000 and only the first 2 characters are written.
            pStream.Write(chars, 0, pCount + 1);
        }

        #endregion
        #region Decode
        /// <summary>
        /// Decodes a stream as ASCII 85
        /// </summary>
        /// <param name="pStream">The stream to decode</param>
        /// <param name="pGetRaw">Whether or not to sub in device color defaults</param>
        /// <returns>A stream containing the decoded data</returns>
        public override Stream Decode(Stream pStream, bool pGetRaw)
        {
            // Input is read in 16 KB blocks. b_pos and b_count track how far the current block has
            // been consumed.
            int b_size = 16384;
            int b_count = 0;
            int b_pos = 0;
            byte[] pBuffer = new byte[b_size];
            MemoryStream ostream = new MemoryStream();
            uint tuple = 0;
            int i;
            int k = 0;
            while (true)
            {
                // A refill returning 0 means the input ended without "~>": the decoded bytes so
                // far are returned and any partial group is dropped.
                if (b_pos == b_count)
                {
                    b_count = pStream.Read(pBuffer, 0, b_size);
                    b_pos = 0;
                    if (b_count <= 0)
                    {
                        ostream.Position = 0;
                        return ostream;
                    }
                }
                i = pBuffer[b_pos++];
                // '~' leaves the loop; the check for '>' and the tail expansion happen after it.
                if (i == '~')
                    break;
                switch (i)
                {
                    case -1:	//EOF()
                        ostream.Position = 0;
                        return ostream;
                    // NUL and these whitespace characters are skipped. A space and any other byte
                    // outside '!' to 'u' match neither branch below and are ignored too.
                    case 0x0:											// IGNORE
                    case '\t':
                    case '\n':
                    case '\r':
                    case '\f':
                        continue;
                    default:
                        {
                            if (i == 'z')
                            {
                                // 'z' is only valid between groups. Inside a partially read group
                                // it stops decoding and returns what has been produced so far.
                                if (k != 0)
                                {
                                    ostream.Position = 0;
                                    return ostream;
                                }
                                ostream.WriteByte(0);
                                ostream.WriteByte(0);
                                ostream.WriteByte(0);
                                ostream.WriteByte(0);
                            }
                            else if (i >= 33 && i <= 33 + N85TO1 - 1)
                            {
                                // k counts the digits of the current group. The first digit is
                                // weighted 85^4 and the fifth 1; after five digits the 32-bit
                                // value is written big-endian.
                                tuple += (uint)(i - 33) * POW85[k++];
                                if (k == 5)
                                {
                                    wput(ref ostream, tuple, 4);
                                    k = 0;
                                    tuple = 0;
                                }
                            }
                        }
                        break;
                }
            }

            // The character after '~' may lie in the next block, so one refill is allowed; -1
            // stands for no data left.
            if (b_pos == b_count)
            {
                b_count = pStream.Read(pBuffer, 0, b_size);
                b_pos = 0;
            }
            i = (b_pos < b_count) ? pBuffer[b_pos++] : -1;
            // Without a closing '>' the partial group is not expanded, and only the complete
            // groups are returned.
            if (i != '>')
            {
                ostream.Position = 0;
                return ostream;
            }
            // With k digits left over, k-1 bytes are written after adding one unit at the last
            // digit's weight. This rounds up past the missing low digits. Two leftover digits give
            // 1 byte; a single leftover digit gives none.
            if (k > 0)
            {
                --k;
                tuple += POW85[k];
                wput(ref ostream, tuple, k);
            }
            ostream.Position = 0;
            return ostream;
        }

        // packs `count' bytes from `v' into the output stream
        public void wput(ref MemoryStream pStream, uint pTuple, int pCount)
        {
            // Writes the top pCount bytes of the tuple, most significant first. Counts outside 1
            // to 4, including 0, write nothing.
            switch (pCount)
            {
                case 4:
                    pStream.WriteByte((byte)(pTuple >> 24));
                    pStream.WriteByte((byte)(pTuple >> 16));
                    pStream.WriteByte((byte)(pTuple >> 8));
                    pStream.WriteByte((byte)(pTuple));
                    break;
                case 3:
                    pStream.WriteByte((byte)(pTuple >> 24));
                    pStream.WriteByte((byte)(pTuple >> 16));
                    pStream.WriteByte((byte)(pTuple >> 8));
                    break;
                case 2:
                    pStream.WriteByte((byte)(pTuple >> 24));
                    pStream.WriteByte((byte)(pTuple >> 16));
                    break;
                case 1:
                    pStream.WriteByte((byte)(pTuple >> 24));
                    break;
                default:
                    break;
            }
        }

        #endregion

        #endregion

    }
}
