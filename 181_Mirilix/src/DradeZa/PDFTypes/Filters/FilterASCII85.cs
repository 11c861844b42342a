/*
 * Implements ASCII85 encoding for PDF streams: every 4 input bytes become 5 characters from ! to
 * u, an all-zero group becomes a single z, and the output ends with the ~> marker. Encoding can
 * run in one call over a whole stream, or in buffered form, where BeginEncode, repeated EncodeByte
 * calls and EndEncode must come in that order. Both encoding paths collect bytes in _iTuple and
 * _iCount through put85 and emit digits through encode, so one instance carries one encoding at a
 * time. Decode reverses the process into a new MemoryStream.
 */
using System.IO;
using System.Text;

namespace DradeZa.PDFTypes.Filters
{
#region Private Class FilterASCII85
    class FilterASCII85
    {
#region Constructor
        public FilterASCII85()
        {
            _oWorkingStream = null;
        }
#endregion

#region Buffered Encoding functions
        /*
         * Begins an encode process.  The caller then feeds the filter
         * with data one byte at a time via EncodeByte() and
         * terminates the steam with the EndEncode() call.  This
         * buffered encoding process is better for long stream data
         * because it eliminates hopelessly long data transfer calls.
         */
        public void BeginEncode(Stream pStream)
        {
            _iCount = 0;
            _iTuple = 0;
            _oWorkingStream = pStream;
        }

        public void EndEncode()
        {
            // Flushes a final group of one to three bytes before writing the end marker. The
            // stream is not closed; only the reference to it is dropped.
            if (_iCount > 0)
                encode(_oWorkingStream, _iTuple, _iCount);
            _oWorkingStream.WriteByte((byte)'~');
            _oWorkingStream.WriteByte((byte)'>');
            _oWorkingStream = null;
        }

        /*
         * Encodes a single character.  This function should not be
         * called by external users.  It is used internally with the
         * Begin / End EncodeByte calls.
         */
        public void EncodeByte(int pByte)
        {
            put85(_oWorkingStream, (uint)pByte);
        }
#endregion

        /*
         * Encodes the entire stream passed in and returns an encoded
         * stream data.  The caller is responsible for releasing the
         * returned stream data.
         */
        public Stream Encode(Stream pStream)
        {
            // Reads from pStream's current position to its end and resets the shared group state,
            // so an Encode call in the middle of a buffered encode discards that encode's pending
            // bytes. The result is rewound to 0 before it is returned.
            MemoryStream oPackedStream = new MemoryStream();

            _iCount = 0;
            _iTuple = 0;

            int iByte = 0;
            while (true)
            {
                iByte = pStream.ReadByte();
                if (iByte == -1)
                    break;
                put85(oPackedStream, (uint)iByte);
            }
            // A trailing group of n bytes (1 to 3) becomes n+1 characters with no z shortcut. For
            // example, 5 input bytes give 5 + 2 = 7 characters before the ~>.
            if (_iCount > 0)
                encode(oPackedStream, _iTuple, _iCount);

            oPackedStream.WriteByte((byte)'~');
            oPackedStream.WriteByte((byte)'>');

            oPackedStream.Position = 0;

            return oPackedStream;
        }

        private void put85(Stream pStream, uint pC)
        {
            // Packs bytes big-endian, so the first byte of a group goes to the top 8 bits. _iCount
            // is incremented before the switch, so at the fourth byte it is already 4 and encode
            // writes 4 + 1 = 5 characters.
            int iIndex = _iCount++;

            switch (iIndex)
            {
                case 0:
                    _iTuple |= pC << 24;
                    break;
                case 1:
                    _iTuple |= pC << 16;
                    break;
                case 2:
                    _iTuple |= pC << 8;
                    break;
                case 3:
                    _iTuple |= pC;
                    // Only a complete group of four zero bytes takes the z shortcut; a partial
                    // zero group is written as digits.
                    if (_iTuple == 0)
                        pStream.WriteByte((byte)'z');
                    else
                        encode(pStream, _iTuple, _iCount);
                    _iTuple = 0;
                    _iCount = 0;
                    break;
            }
        }

        /// <summary>
        /// Powers of 85 from 85^4 down to 85^1, which give the digit weights in POW85.
        /// </summary>
        static readonly uint N85TO4 = 52200625;
        static readonly uint N85TO3 = 614125;
        static readonly uint N85TO2 = 7225;
        static readonly uint N85TO1 = 85;

        static readonly uint N256TO3 = 16777216;
        static readonly uint N256TO2 = 65536;
        static readonly uint N256TO1 = 256;

        private void encode(Stream pStream, uint pTuple, int pCount)
        {
            byte[] tmp = new byte[5];

            // Splits the tuple into five base-85 digits, least significant at tmp[4], each offset
            // from '!'; only the first pCount+1 of them are written. For example, a tuple of 85
            // gives digits 0,0,0,1,0, written as !!!"!.
            for (int i = 4; i >= 0; i--)
            {
                tmp[i] = (byte)(pTuple % N85TO1 + '!');
                pTuple /= N85TO1;
            }

            pStream.Write(tmp, 0, pCount + 1);
        }

        /*
         * Decodes a position encoded source stream.  The caller is
         * responsible for releasing the returned stream data.
         *
         */
        public Stream Decode(Stream pStream)
        {
            // Adds each accepted character to the tuple as its digit times POW85[count], so the
            // first character of a group is weighted 85^4, and emits 4 bytes after every fifth
            // character.
            MemoryStream oPackedStream = new MemoryStream();

            uint tuple = 0;

            int iByte;
            int count = 0;
            int readCount = 0;

            while (true)
            {
                iByte = pStream.ReadByte();
                readCount++;

                switch (iByte)
                {
                    // At end of input without "~>", the stream is rewound to zero and returned.
                    case -1:
                        oPackedStream.Position = 0;
                        return oPackedStream;

                    // These bytes, among them NUL, tab, line feed, form feed, carriage return and
                    // space, are skipped wherever they appear, even inside a group.
                    case 0:
                    case 8:
                    case 9:
                    case 10:
                    case 12:
                    case 13:
                    case 32:
                    case 177:
                        continue;

                    // z stands for four zero bytes and is accepted only between groups; inside a
                    // partial group it ends decoding.
                    case 'z': 
                        if (count != 0)
                            return oPackedStream;

                        oPackedStream.WriteByte(0);
                        oPackedStream.WriteByte(0);
                        oPackedStream.WriteByte(0);
                        oPackedStream.WriteByte(0);
                        continue;

                    case '~':
                        if (pStream.ReadByte() == '>')
                        {

                            // For a final group of count characters, count-1 bytes are written.
                            // The tuple is first raised by POW85 at the decremented count. For
                            // example, a final group of 2 characters gives count 1, adds 85^3 and
                            // writes 1 byte.
                            if (count > 0)
                            {
                                count--;
                                tuple += POW85[count];
                                wput(ref oPackedStream, tuple, count);
                            }

                            oPackedStream.Position = 0;

                            return oPackedStream;
                        }

                        // A ~ not followed by > also ends decoding; the byte after the ~ has
                        // already been consumed.
                        oPackedStream.Position = 0;
                        return oPackedStream;
                }

                // Any other character outside ! to u is skipped without counting toward the group.
                if (iByte < '!' || iByte > 'u')
                    continue;

                tuple += (uint)(iByte - '!') * POW85[count++];

                if (count == READ_SIZE)
                {
                    wput(ref oPackedStream, tuple, 4);
                    count = 0;
                    tuple = 0;
                }
            }
        }

        /// <summary>
        /// Writes the top pCount bytes of the tuple, most significant first; a pCount of 0 writes
        /// nothing.
        /// </summary>
        public void wput(ref MemoryStream pStream, uint pTuple, int pCount)
        {
            switch (pCount)
            {
                case 4: pStream.WriteByte((byte)(pTuple >> 24));
                    pStream.WriteByte((byte)(pTuple >> 16));
                    pStream.WriteByte((byte)(pTuple >> 8));
                    pStream.WriteByte((byte)(pTuple));
                    break;
                case 3: pStream.WriteByte((byte)(pTuple >> 24));
                    pStream.WriteByte((byte)(pTuple >> 16));
                    pStream.WriteByte((byte)(pTuple >> 8));
                    break;
                case 2: pStream.WriteByte((byte)(pTuple >> 24));
                    pStream.WriteByte((byte)(pTuple >> 16));
                    break;
                case 1: pStream.WriteByte((byte)(pTuple >> 24));
                    break;
            }

        }

#region Private Members
        /// <summary>
        /// Indexed by a character's position within its group, so POW85[0] = 85^4 applies to the
        /// first character.
        /// </summary>
        static private readonly uint[] POW85 = { N85TO4, N85TO3, N85TO2, N85TO1, 1 };
        private const int READ_SIZE = 5;
      
        /// <summary>
        /// State of the group being encoded: the bytes collected so far (0 to 3 between calls),
        /// their packed value, and the output stream of the buffered path.
        /// </summary>
        private int _iCount;
        private uint _iTuple;
        private Stream _oWorkingStream;
#endregion
    }
#endregion 
}
