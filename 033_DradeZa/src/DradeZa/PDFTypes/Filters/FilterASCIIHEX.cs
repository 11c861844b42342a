/*
 * Implements PDF ASCIIHex encoding and decoding. Encode writes each input byte as two lowercase
 * hex digits and ends the output with '>'. Decode reads nothing up front: it returns a
 * forward-only stream that turns digit pairs into bytes as they are read. The decoder skips any
 * non-hex character, stops at '>' or at the end of the input, and pads a final odd digit with a
 * low nibble of 0.
 */
using System;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// This class takes a stream of bytes and encodes this using the ascii hex filter.
    /// </summary>
    internal class FilterASCIIHEX : APDFFilter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FilterASCIIHEX()
        {
        } // FilterASCIIHEX()

        /// <summary>
        /// This takes a memory stream of bytes and filters them using the ascii hex filter
        /// </summary>
        /// <param name="pStream">Memory stream containing the bytes</param>
        /// <returns>Memory stream containing the filtered bytes</returns>
        public override System.IO.Stream Encode(System.IO.Stream pStream)
        {
            // The whole encoded result is kept in memory and rewound before it is returned.
            System.IO.MemoryStream ret = new System.IO.MemoryStream();

            while (true)
            {
                int byteInt = pStream.ReadByte();
                if (byteInt == -1) break;
                // Convert.ToString with base 16 yields lowercase digits with no leading zero, so
                // 0x0A gives "a" and is padded to "0a" below.
                String hex = Convert.ToString((byte)byteInt, 16);
                if (hex.Length == 1)
                    hex = "0" + hex;
                foreach (char _char in hex)
                    ret.WriteByte((byte)_char);
            }

            //NOW lets write on a string terminator
            ret.WriteByte((byte)'>');
            // Rewound so the caller reads from the start.
            ret.Position = 0;
            return ret;
        } // Encode(Stream)

        /// <summary>
        /// This takes a memory stream of bytes and decompresses using ascii hex filter and returns a memory stream of the decompressed bytes
        /// </summary>
        /// <param name="pStream">Memory Stream of bytes</param>
        /// <returns>Memory Stream of bytes</returns>
        public override System.IO.Stream Decode(System.IO.Stream pStream, bool pGetRaw)
        {
            // The source stream is wrapped, and bytes are decoded only as the caller reads them.
            return new FilterASCIIHexDecodeStream(pStream);
        } // Decode(Stream)

        /// <summary>
        /// A read-only stream that does not seek and decodes hex digits from _str. ReadByte and
        /// Read share the pending-digit state, so calls to both can be mixed.
        /// </summary>
        class FilterASCIIHexDecodeStream : System.IO.Stream
        {
            private System.IO.Stream _str;
            /// <summary>
            /// Counts decoded bytes returned so far; Position reports it.
            /// </summary>
            private long _pos;
            /// <summary>
            /// Set once '&gt;' is seen.
            /// </summary>
            private bool _eof;

            /// <summary>
            /// True while a high nibble is waiting for its partner digit.
            /// </summary>
            private bool _haveFirstVal;
            private byte _firstValValue;

            /// <summary>
            /// Once set, no further bytes are produced and every read reports end of data.
            /// </summary>
            private bool _EOFOccured;

            private byte _val;

            #region Buffered Input
            private int _bufferLength;
            private int _bufferPosition;
            private byte[] _buffer;

            /// <summary>
            /// Returns the next raw byte, refilling the buffer from _str when it is used up. It
            /// gives -1 when a refill reads nothing.
            /// </summary>
            private int bufferRead()
            {
                if (_bufferPosition >= _bufferLength)
                {
                    _bufferLength = _str.Read(_buffer, 0, _bufferLength);
                    _bufferPosition = 0;
                    if (_bufferLength == 0)
                    {
                        return -1;
                    }
                }
                return _buffer[_bufferPosition++];
            }
            #endregion

            public FilterASCIIHexDecodeStream(System.IO.Stream pStream)
            {
                _str = pStream;
                _pos = 0;
                _eof = false;
                _haveFirstVal = false;
                _EOFOccured = false;

                _bufferLength = 4096;
                _buffer = new byte[_bufferLength];
                // Starting the position at the end forces a refill on the first read.
                _bufferPosition = _bufferLength;
            }
            
            #region Overrides

            /// <summary>
            /// Returns one decoded byte, or -1 at the end. For example, "4 1&gt;" gives 0x41, then
            /// -1.
            /// </summary>
            public override int ReadByte()
            {
                if (_EOFOccured)
                    return -1;
                int c = bufferRead();
                if (c == -1)
                {
                    _EOFOccured = true;
                    // The input ended after an odd digit, so the digit becomes the high nibble: a
                    // trailing "7" yields 0x70.
                    if (_haveFirstVal)
                    {
                        ++_pos;
                        return (int)(_firstValValue * 16);
                    }
                    else
                    {
                        return -1;
                    }
                }
                switch (c)
                {
                case '0': _val = (byte)0; break;
                case '1': _val = (byte)1; break;
                case '2': _val = (byte)2; break;
                case '3': _val = (byte)3; break;
                case '4': _val = (byte)4; break;
                case '5': _val = (byte)5; break;
                case '6': _val = (byte)6; break;
                case '7': _val = (byte)7; break;
                case '8': _val = (byte)8; break;
                case '9': _val = (byte)9; break;
                case 'A':
                case 'a': _val = (byte)10; break;
                case 'B':
                case 'b': _val = (byte)11; break;
                case 'C':
                case 'c': _val = (byte)12; break;
                case 'D':
                case 'd': _val = (byte)13; break;
                case 'E':
                case 'e': _val = (byte)14; break;
                case 'F':
                case 'f': _val = (byte)15; break;
                case '>': _eof = true; break;
                // Characters that are not hex digits, such as whitespace, are skipped by reading
                // on.
                default: return ReadByte();
                }
                if (!_eof)
                {
                    if (_haveFirstVal)
                    {
                        _haveFirstVal = false;
                        ++_pos;
                        return (byte)(_firstValValue * 16 + _val);
                    }
                    else
                    {
                        _haveFirstVal = true;
                        _firstValValue = _val;
                        // The first digit of a pair is stored, and reading continues for the
                        // second.
                        return ReadByte();
                    }
                }
                else
                {
                    // At '>', a pending odd digit is emitted padded with 0, and decoding ends.
                    if (_haveFirstVal)
                    {
                        _haveFirstVal = false;
                        _EOFOccured = true;
                        ++_pos;
                        return (int)(_firstValValue * 16);
                    }
                    else
                    {
                        _EOFOccured = true;
                        return -1;
                    }
                }
            } 

            /// <summary>
            /// Fills up to count bytes and returns how many were written. Fewer are written when
            /// the input ends or '&gt;' is reached, and 0 is returned once the end has been
            /// reached.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                int k = offset;
                int length = offset + count;
                while (k < length)
                {
                    if (_EOFOccured)
                        return k - offset;
                    int c = bufferRead();
                    if (c == -1)
                    {
                        _EOFOccured = true;
                        if (_haveFirstVal)
                        {
                            ++_pos;
                            // A trailing odd digit at the end of the input is padded with a low
                            // nibble of 0.
                            buffer[k++] = (byte)(_firstValValue * 16);
                        }
                        return k - offset;
                    }
                    switch (c)
                    {
                        case '0': _val = (byte)0; break;
                        case '1': _val = (byte)1; break;
                        case '2': _val = (byte)2; break;
                        case '3': _val = (byte)3; break;
                        case '4': _val = (byte)4; break;
                        case '5': _val = (byte)5; break;
                        case '6': _val = (byte)6; break;
                        case '7': _val = (byte)7; break;
                        case '8': _val = (byte)8; break;
                        case '9': _val = (byte)9; break;
                        case 'A':
                        case 'a': _val = (byte)10; break;
                        case 'B':
                        case 'b': _val = (byte)11; break;
                        case 'C':
                        case 'c': _val = (byte)12; break;
                        case 'D':
                        case 'd': _val = (byte)13; break;
                        case 'E':
                        case 'e': _val = (byte)14; break;
                        case 'F':
                        case 'f': _val = (byte)15; break;
                        case '>': 
                            _eof = true;  
                            break;
                        default:
                            // Non-hex characters are skipped without using a slot in buffer.
                            continue;
                    }
                    if (!_eof)
                    {
                        if (_haveFirstVal)
                        {
                            _haveFirstVal = false;
                            ++_pos;
                            buffer[k++] = (byte)(_firstValValue * 16 + _val);
                        }
                        else
                        {
                            _haveFirstVal = true;
                            // Held until the next digit arrives, possibly in a later call.
                            _firstValValue = _val;
                        }
                    }
                    else
                    {
                        if (_haveFirstVal)
                        {
                            _haveFirstVal = false;
                            _EOFOccured = true;
                            ++_pos;
                            // At '>', a pending odd digit is written padded with 0; the next pass
                            // through the loop then returns because _EOFOccured is set.
                            buffer[k++] = (byte)(_firstValValue * 16);
                        }
                        else
                        {
                            _EOFOccured = true;
                            return k - offset;
                        }
                    }
                }
                return k - offset;

            } // Read(byte[],int,int)

            public override bool CanRead { get { return true; } }

            public override bool CanSeek { get { return false; } }

            public override bool CanWrite { get { return false; } }

            public override void Flush() { }

            /// <summary>
            /// The decoded length is not known in advance, so asking for it throws.
            /// </summary>
            public override long Length { get { throw new Exception("Length Unknown"); } }

            public override long Position
            {
                // Reports the number of decoded bytes returned so far, not a position in the
                // source stream.
                get { return _pos; }
                set { throw new Exception("Cannot set position"); }
            }

            public override long Seek(long offset, System.IO.SeekOrigin origin)
            {
                throw new Exception("Cannot seek");
            }

            public override void SetLength(long value)
            {
                throw new Exception("Cannot set length");
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new Exception("Cannot write");
            }
            #endregion
        } // FilterASCIIHexDecodeStream class

    } // FilterASCIIHEX
}
