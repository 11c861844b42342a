using System;
using System.IO;
using System.Text;

using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Double;
using Mirilix.Core.Utilities.IO;

using ICSharpCode.SharpZipLib.BZip2;

namespace Mirilix.Core.NORTEVEX.PRC
{
    public partial class PRCReader
    {
        #region local data members
        private readonly BinaryReader m_oBinaryReader = null;

        protected string m_sCurrentName = null;
        protected PRCGraphicsData m_oCurrentGraphics = null;

        protected int iRemainderBits;
        protected byte uRemainder;
        #endregion

        internal const int VT_double = 0;
        internal const int VT_exponent = 1;
        internal const int NUMBEROFELEMENTINACOFDOE = 2077;

        /// <summary>
        /// Lookup table for the prefix codes that ReadDouble matches bit by bit. Each entry holds a
        /// type (VT_double or VT_exponent), a code length, the code bits and the value. getcofdoe
        /// finds entries by binary search with PRCcofdeComparer, so new entries must keep the order
        /// that comparer expects. It also steps to neighbouring entries with equal Bits, so those
        /// must stay next to each other.
        /// </summary>
        internal static PRCCodageOfFrequentDoubleOrExponent[] acofdoeReader = new PRCCodageOfFrequentDoubleOrExponent[]
        {
                new PRCCodageOfFrequentDoubleOrExponent( 0, 2, 1, new PRCDouble(1) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)3, 1, new PRCDouble(-1) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)3, 3, new PRCDouble(2) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)3, 4, new PRCDouble(0.5) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)4, 1, new PRCDouble(0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)4, 5, new PRCDouble(3) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)4, 9, new PRCDouble(0.25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)4, 13, new PRCDouble(1.5) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)5, 3, new PRCDouble(4) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)5, 11, new PRCDouble(1.25) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)5, 19, new PRCDouble(0.125) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, (short)5, 12, new PRCDouble(0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)6, 59, new PRCDouble(0.1) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)6, 27, new PRCDouble(1.2) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)6, 43, new PRCDouble(0.4) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)6, 51, new PRCDouble(0.025) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)6, 15, new PRCDouble(3.5) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)6, 31, new PRCDouble(7) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)7, 35, new PRCDouble(0.2) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)7, 67, new PRCDouble(0.8) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)7, 39, new PRCDouble(0.75) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, (short)7, 55, new PRCDouble(0.05) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 7, 19, new PRCDouble(0) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 7, 51, new PRCDouble(1) ),
                new PRCCodageOfFrequentDoubleOrExponent( 0, 8, 99, new PRCDouble(0.025) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 8, 15, new PRCDouble( 0.5 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 8, 143, new PRCDouble( 1.8 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 8, 151, new PRCDouble( 2.5 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 8, 159, new PRCDouble( 5 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 8, 207, new PRCDouble( 9 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 95, new PRCDouble( 0.1 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 111, new PRCDouble( 0.2 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 383, new PRCDouble( 2 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 415, new PRCDouble( 3 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 447, new PRCDouble( 4 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 463, new PRCDouble( 6 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 479, new PRCDouble( 7 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 495, new PRCDouble( 8 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 9, 511, new PRCDouble( 10 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 10, 223, new PRCDouble( 0.05 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 10, 767, new PRCDouble( 12 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 10, 991, new PRCDouble( 20 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 10, 1023, new PRCDouble( 30 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 799, new PRCDouble( 16 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 895, new PRCDouble( 40 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 927, new PRCDouble( 50 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 959, new PRCDouble( 60 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 12, 831, new PRCDouble( 24 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1407, new PRCDouble( 15 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 543, new PRCDouble( 0.12 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 659, new PRCDouble( 0.15 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1023, new PRCDouble( 25 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1407, new PRCDouble( 35 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1663, new PRCDouble( 70 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 13, 1791, new PRCDouble( 80 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 1247, new PRCDouble( 1.2 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 1087, new PRCDouble( 0.25 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 3071, new PRCDouble( 120 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 14, 3579, new PRCDouble( 200 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 4095, new PRCDouble( 300 ) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 1439, new PRCDouble(0.072) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 15, 3455, new PRCDouble(99) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 1919, new PRCDouble(0.018) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 2303, new PRCDouble(0.018) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 8447, new PRCDouble(500) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 9983, new PRCDouble(1200) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 93311, new PRCDouble(700) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 17, 91263, new PRCDouble(900) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 19583, new PRCDouble(400) ),
                new PRCCodageOfFrequentDoubleOrExponent( 1, 19, 97407, new PRCDouble(25.4) ),
        };
        #region properties
        public PRCFileStructure CurrentFileStructure { get; set; }
        public int CurrentFileStructureIndex { get; set; }
        public PRCFile CurrentFile { get; set; }

        #endregion

        #region constructors

        public PRCReader(Stream pStream)
        {
            m_oBinaryReader = new BinaryReader(Mirilix.Core.Utilities.IO.BBMemoryStream.ToBBMemoryStream(pStream), Encoding.UTF8);

            // Starting graphics state, returned by ReadGraphicContext if the first context says
            // "same graphics". -1 marks no layer or line style, and 65535 sets all 16 behaviour
            // bits.
            m_oCurrentGraphics = new PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 65535;
        }

        public PRCReader(String fileName)
        {
            var lStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            m_oBinaryReader = new BinaryReader(lStream, Encoding.UTF8);

            m_oCurrentGraphics = new PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 65535;
        }

        public PRCReader(byte[] buffer)
        {
            var stream = new MemoryStream(buffer);
            m_oBinaryReader = new BinaryReader(stream, Encoding.UTF8);

            m_oCurrentGraphics = new PRCGraphicsData();
            m_oCurrentGraphics.LayerIndex = -1;
            m_oCurrentGraphics.IndexOfLineStyle = -1;
            m_oCurrentGraphics.BehaviourBitField = 65535;
        }
        #endregion

        /// <summary>
        /// This is used when only some data is compressed in the <see cref="PRCFile"/>.
        /// </summary>
        public PRCReader CreatePRCReader(byte[] inputBuffer)
        {
            // The child reader shares the file-structure context, which ReadGraphicContext needs.
            // Name and graphics state start again from the defaults.
            return new PRCReader(inputBuffer) {
                CurrentFileStructure = this.CurrentFileStructure,
                CurrentFileStructureIndex = this.CurrentFileStructureIndex,
                CurrentFile = this.CurrentFile
            };
        }

        #region methods
        public byte ReadByte()
        {
            byte lByte = m_oBinaryReader.ReadByte();

            return lByte;
        }

        public byte[] ReadBytes(int count)
        {
            return m_oBinaryReader.ReadBytes(count);
        }

        public UInt32 ReadUInt32(String pName = null)
        {
            UInt32 lValue = m_oBinaryReader.ReadUInt32();
            
            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        #region position utilities
        public void Position(int position)
        {
            m_oBinaryReader.BaseStream.Position = position;
            // Setting 8 marks the current byte as used up, so the next bit read fetches the byte
            // at the new position.
            iRemainderBits = 8;
        }

        public void PositionToBit(int pBitPosition)
        {
            int lCompleteBytes = pBitPosition / 8;
            int lRemainingBits = pBitPosition % 8;

            Position(lCompleteBytes);

            // Load the byte fresh, then skip the leading bits by reading them.
            iRemainderBits = 0;
            for (int i = 0; i < lRemainingBits; i++) ReadBit();
        }

        #endregion

        /// <summary>
        /// Little-endian 32-bit value read through the bit reader, so it works at any bit offset.
        /// ReadUInt32 instead reads the base stream directly and ignores a partly used byte.
        /// </summary>
        public UInt32 ReadUncompressedUnsignedInteger( String pName = null )
        {
            UInt32 lBuffer = 0;

            lBuffer |= ReadCharacter();
            lBuffer |= (UInt32)ReadCharacter() << 8;
            lBuffer |= (UInt32)ReadCharacter() << 16;
            lBuffer |= (UInt32)ReadCharacter() << 24;

            if (pName != null)
            {
                WriteString(pName + ": " + lBuffer);
            }

            return lBuffer;
        }

        [System.Diagnostics.DebuggerStepThrough]
        private byte ReadBits(int bits_count)
        {
            byte m_uCharacter = 0;
            while (bits_count > 0)
            {
                // iRemainderBits counts the bits of uRemainder already used, from 0 to 8. At 0 the
                // next byte is fetched. Bits are taken most significant first.
                if (iRemainderBits == 0)
                {
                    uRemainder = m_oBinaryReader.ReadByte();
                }

                // diff is how far the request reaches past the current byte. Zero means it ends
                // exactly on the byte boundary, negative means bits stay left over, and positive
                // means the next byte is needed too.
                int diff = bits_count + iRemainderBits - 8;
                if (diff == 0)
                {
                    m_uCharacter = uRemainder;
                    iRemainderBits = 0;
                    bits_count = 0;
                }
                else if (diff < 0)
                {
                    // Take the top bits still unread. For example, with 2 bits already used and 3
                    // wanted, diff is -3, so the byte is shifted right 3 to leave bits 5..3.
                    m_uCharacter |= (byte)(uRemainder >> -diff);
                    // Clear the bits just taken, so uRemainder always holds only unread bits. The
                    // diff == 0 branch depends on this when it returns uRemainder whole.
                    uRemainder &= (byte)(0xFF >> 8 + diff);
                    iRemainderBits += bits_count;
                    bits_count = 0;
                }
                else
                {
                    // Put the remaining bits of this byte in the high part of the result, leaving
                    // diff low bits for the next byte to fill.
                    byte Mask = (byte)(uRemainder << diff);
                    m_uCharacter |= Mask;

                    bits_count -= (8 - iRemainderBits);
                    iRemainderBits = 0;
                }
            }
            return m_uCharacter;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public byte ReadBit()
        {
            return ReadBits(1);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool ReadBoolean(String pName = null)
        {
            UInt32 lBuffer = 0;

            lBuffer = ReadBit();

            if (pName != null)
            {
                WriteString(pName + ": " + ((lBuffer == 0) ? "false" : "true"));
            }

            if (lBuffer == 0) return false; 
            return true;
        }

        public byte ReadCharacter(String pName = null)
        {
            byte lValue = ReadBits(8);
            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        public byte[] ReadCharacterArray( UInt32 pBitCount, String pName = null )
        {
            byte[] lCharArray = ReadCharacterArrayCompressedOverride( pBitCount, ReadBoolean( null ), pName );

            return lCharArray;
        }

        public byte[] ReadCharacterArrayCompressedOverride( UInt32 pBitCount, bool pIsCompressed, String pName = null )
        {
            byte[] lCharArray = null;

            String lOperationString = pName;
            if (pName != null)
            {
                lOperationString += "{";
            }

            // Compressed form: a count of 32-bit words, their bytes with the bits of each byte
            // reversed, then Huffman symbols of pBitCount bits each.
            if( pIsCompressed )
            {
                UInt32 lWordCount = ReadUnsignedInteger( null );
                // Checks the stream length before allocating, so a corrupt count throws
                // EndOfStreamException instead of allocating a huge buffer.
                EnsureAvailableBytes( (ulong)lWordCount * 4 );
                UInt32 lCharCount = lWordCount * 4;
                byte[] mBuffer = new byte[ (Int32)lCharCount ];
                for( int i = 0; i < lCharCount; i++ )
                    mBuffer[ i ] = ReverseBits(ReadCharacter());

                lCharArray = Huffman( mBuffer, pBitCount );

                // This trailing unsigned integer is only logged, but it must be read to keep the
                // stream position right for the next field.
                UInt32 s = ReadUnsignedInteger( null );

                if (pName != null)
                {
                    lOperationString += lCharArray.Length + "}[ ";
                    lOperationString += "huffman " + s + " | ";

                    for (int j = 0; j < lCharArray.Length; j++)
                    {
                        lOperationString += lCharArray[j] + " ";
                    }

                }
            }
            else
            {
                UInt32 lCharCount = ReadUnsignedInteger(null);
                if (pName != null)
                {
                    lOperationString += lCharCount + "}[";
                }
                EnsureAvailableBytes( lCharCount );
                lCharArray = new byte[ (Int32)lCharCount ];
                for( int i = 0; i < lCharCount; i++ )
                {
                    lCharArray[ i ] = ReadCharacter();

                    if (pName != null)
                    {
                        lOperationString += lCharArray[i] + " ";
                    }
                }
            }

            if (pName != null)
            {
                WriteString(lOperationString + "]");
            }

            return lCharArray;
        }

        public short[] ReadShortArray(UInt32 pBitCount, String pName = null)
        {
            short[] lCharArray = null;

            String lOperationString = pName;

            if (pName != null)
            {
                lOperationString += "{";
            }

            if (ReadBoolean(null))
            {
                UInt32 lWordCount = ReadUnsignedInteger(null);
                EnsureAvailableBytes((ulong)lWordCount * 4);
                UInt32 lCharCount = lWordCount * 4;
                byte[] mBuffer = new byte[(Int32)lCharCount];
                for (int i = 0; i < lCharCount; i++)
                    mBuffer[i] = ReverseBits(ReadCharacter());

                lCharArray = HuffmanShort(mBuffer, pBitCount);

                // Trailing value read only to keep the stream in step, as in
                // ReadCharacterArrayCompressedOverride.
                UInt32 s = ReadUnsignedInteger(null);

                if (pName != null)
                {
                    lOperationString += lCharArray.Length + "}[ ";
                    lOperationString += "huffman " + s + " | ";

                    for (int j = 0; j < lCharArray.Length; j++)
                    {
                        lOperationString += lCharArray[j] + " ";
                    }
                }
            }
            else
            {
                UInt32 lCharCount = ReadUnsignedInteger(null);
                if (pName != null)
                {
                    lOperationString += lCharCount + "}[";
                }
                EnsureAvailableBytes((ulong)lCharCount * 2);
                lCharArray = new short[(Int32)lCharCount];
                for (int i = 0; i < lCharCount; i++)
                {
                    byte byte1 = ReadCharacter();
                    byte byte2 = ReadCharacter();
                    // Each uncompressed short is two bytes, low byte first.
                    int lVal = byte2 << 8 | byte1;

                    lCharArray[i] = (short)lVal;

                    if (pName != null)
                    {
                        lOperationString += lCharArray[i] + " ";
                    }
                }
            }

            if (pName != null)
            {
                WriteString(lOperationString + "]");
            }

            return lCharArray;
        }

        public float ReadFloatAsBytes(String pName = null)
        {
            // Bytes are taken in stream order, and BitConverter reads them in machine byte order.
            float lValue = System.BitConverter.ToSingle(new byte[] { ReadCharacter(), ReadCharacter(), ReadCharacter(), ReadCharacter() }, 0);

            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        public String ReadString(String pName = null)
        {
            // A 0 flag means no string, and null is returned. An empty string needs the flag set
            // and a length of 0.
            if (!ReadBoolean(null))
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + "null");
                }

                return null;
            }

            String lValue = null;

            UInt32 lStoredLength = ReadUnsignedInteger(null);
            // The stored length counts bytes, not characters, and is checked against the stream
            // before allocating.
            EnsureAvailableBytes(lStoredLength);
            int lLength = (Int32)lStoredLength;
            byte[] lBuffer = new byte[lLength];
            for (int i = 0; i < lLength; ++i)
                lBuffer[i] = ReadCharacter();
            using (BinaryReader lUTF8StringReader = new BinaryReader(new MemoryStream(lBuffer)))
            {
                if (lLength > 0)
                {
                    // UTF-8 takes at least one byte per char, so asking for lLength chars uses up
                    // the whole buffer. NUL padding is trimmed from both ends.
                    lValue = new String(lUTF8StringReader.ReadChars(lLength)).Trim(new char[] {'\0'});
                }
                else
                {
                    lValue = string.Empty;
                }
            }

            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        public double ReadDouble(String pName = null)
        {
            PRCIEEE754_Double pi64 = new PRCIEEE754_Double();
            pi64.d = 0.0;

            PRCCodageOfFrequentDoubleOrExponent cofdoe = new PRCCodageOfFrequentDoubleOrExponent();

            UInt32 lReadBits = 0;

            // Grow the prefix code one bit at a time, up to 22 bits, until a table entry matches
            // both the bit count and the bits. If none matches, the loop ends with an empty entry.
            for (int i = 1; i <= 22; i++)
            {
                lReadBits <<= 1;
                lReadBits |= ReadBit();
                cofdoe = getcofdoe(lReadBits, (Int16)(i));
                if (!cofdoe.IsEmpty())
                {
                    break;
                }
            }

            pi64.d = cofdoe.u2uod.Value;

            // The 2-bit code 1 (value 1) carries no sign bit. Every other code is followed by one.
            if ((cofdoe.NumberOfBits == 2) && (cofdoe.Bits == 1) && (cofdoe.Type == VT_double))
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + pi64.d);
                }
                return pi64.d;
            }

            byte sign_bit = ReadBit();
            pi64.Negative(sign_bit);

            if (cofdoe.Type == VT_double)
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + pi64.d);
                }
                return pi64.d;
            }

            // For an exponent code, a 0 bit means the value is the exponent alone and no mantissa
            // follows.
            byte bit = ReadBit();
            if (bit == (0))
            {
                if (pName != null)
                {
                    WriteString(pName + ": " + pi64.d);
                }
                return pi64.d;
            }

            // Four bits go into the low nibble of byte 6. The mantissa bytes 5 down to 0 follow.
            byte iByte = 0;
            for (int i = 0; i < 4; i++)
            {
                iByte <<= 1;
                iByte |= ReadBit();
            }

            pi64.OrByte(6, iByte);
            int i1 = 0;
            for (int i = 5; i >= i1; i--)
            {
                // Each mantissa byte either comes as a literal byte after a 1 bit, or as a 3-bit
                // type after a 0 bit.
                if (ReadBit() != 0)
                {
                    byte iVal = ReadCharacter();
                    pi64.SetByte(i, iVal);
                }
                else
                {
                    UInt32 type = 0;
                    type |= (UInt32)ReadBit() << 2;
                    type |= (UInt32)ReadBit() << 1;
                    type |= ReadBit();

                    switch (type)
                    {
                        // Type 0 copies the byte above into this byte and every lower one, which
                        // ends the mantissa.
                        case 0:
                            {
                                //uncompacted
                                byte lByte = pi64.GetByteAt(i + 1);
                                for (; i >= i1; i--)
                                    pi64.SetByte(i, lByte);
                                break;
                            }
                        // Type 6 does the same down to byte 1, then reads byte 0 as a literal.
                        case 6:
                            {
                                //semi compacted
                                byte lByte = pi64.GetByteAt(i + 1);
                                i1++;
                                for (; i >= i1; i--)
                                    pi64.SetByte(i, lByte);

                                lByte = ReadCharacter();
                                pi64.SetByte(i, lByte);
                                break;
                            }
                        // Other types 1..5 copy the byte `type` places higher. For example, at i =
                        // 3 with type 2, byte 5 is copied.
                        default:
                            {
                                byte lByte = pi64.GetByteAt((int)(i + type));
                                pi64.SetByte(i, lByte);
                                break;
                            }
                    }
                }
            }
            if (pName != null)
            {
                WriteString(pName + ": " + pi64.d);
            }
            return pi64.d;
        }

        /// <summary>
        /// Sign bit, then pBitNumber-1 magnitude bits (most significant first), times pTolerance.
        /// For example, tolerance 0.001, width 5, bits 0 1010 give 0.01.
        /// </summary>
        public double ReadDoubleWithVariableBitNumber(double pTolerance, UInt32 pBitNumber, String pName = null)
        {
            bool lSign = ReadBoolean(null);
            UInt32 lReadBits = 0;

            for (UInt32 i = 0; i < pBitNumber - 1; ++i)
                lReadBits = (lReadBits) + ((UInt32)ReadBit() << (byte)(pBitNumber - 2 - i));

            double lValue = ((lSign ? -1 : 1) * lReadBits) * pTolerance;

            if (pName != null)
            {
                WriteString(pName + ": " + lValue);
            }

            return lValue;
        }

        /// <summary>
        /// Variable-length integer. Each byte is preceded by a 1 bit, and a 0 bit ends the value.
        /// Bytes come least significant first.
        /// </summary>
        public int ReadInteger(String pName = null)
        {
            int i0 = 0;

            int lInt = 0;
            uint lReadBits = 0;
            while (true)
            {
                lReadBits = ReadBits(1);
                if (lReadBits == 0)
                    break;
                lReadBits = ReadBits(8);
                lInt |= (int)lReadBits << (8 * i0);
                i0++;
            }
            // Sign-extend from the number of bytes read. For example, one byte 0xFF becomes
            // 0xFF000000 after the left shift, and the arithmetic right shift makes it -1. With 0
            // bytes the shift count is 32, which C# masks to 0, and the result stays 0.
            lInt <<= (4 - i0) * 8;
            lInt >>= (4 - i0) * 8;

            if (pName != null)
            {
                WriteString(pName + ": " + lInt);
            }

            return lInt;
        }

        /// <summary>
        /// Sign-magnitude: one sign bit, then pBitNumber-1 magnitude bits. For example, width 4
        /// with bits 1 011 gives -3. A width of 1 is read as a plain 0/1 bit with no sign.
        /// </summary>
        public int ReadIntegerWithVariableBitNumber(UInt32 pBitNumber)
        {
            if (pBitNumber == 1)
                return (ReadBoolean(null) ? 1 : 0);

            bool lSign = ReadBoolean(null);
            uint lReadBits = ReadUnsignedIntegerWithVariableBitNumber((uint)Math.Max(1, (int)pBitNumber - 1));

            return (lSign ? -(int)lReadBits : (int)lReadBits);
        }

        public int[] ReadCompressedIntegerArray(String pName = null)
        {
            int[] lCharArray = null;
            String lOperationString = pName;
            if (pName != null)
            {
                lOperationString += "{";
            }

            byte[] lBitSetting = ReadCharacterArray(6);

            if(lBitSetting == null)
            {
                throw new Exception("null character array returned to readcompressedintegerarray");
            }
            if (pName != null)
            {
                lOperationString += lBitSetting.Length + "}[";
            }
                
            lCharArray = new int[lBitSetting.Length];
            for (int i = 0; i < lBitSetting.Length; i++)
            {
                lCharArray[i] = ReadIntegerWithVariableBitNumber(lBitSetting[i]);

                if (pName != null)
                {
                    lOperationString += lCharArray[i] + " ";
                }
            }

            if (pName != null)
            {
                WriteString(lOperationString + "]");
            }
            return lCharArray;
        }

        public int[] ReadCompressedIndiceArray(String pName = null)
        {
            return ReadCompressedIndiceArrayCompressedOverride(ReadBoolean(null), pName);
        }

        public int[] ReadCompressedIndiceArrayCompressedOverride(bool pIsCompressed, String pName = null)
        {
            int[] lCharArray = null;

            string lOperationString = pName;
            if (pName != null)
            {
                lOperationString += "{";
            }

            byte[] lBitSetting = ReadCharacterArrayCompressedOverride(6, pIsCompressed);

            if (pName != null)
            {
                lOperationString += lBitSetting.Length + "}[";
            }
            lCharArray = new int[lBitSetting.Length];

            if (lCharArray.Length == 0)
            {
                if (pName != null)
                {
                    WriteString(lOperationString + "]");
                }
                return lCharArray;
            }
            lCharArray[0] = ReadIntegerWithVariableBitNumber(lBitSetting[0]);

            if (pName != null)
            {
                lOperationString += "(" + lBitSetting[0] + ")" + lCharArray[0] + " ";
            }

            // Bit widths are delta coded. The first byte is an absolute width, and each later byte
            // is a signed 8-bit change to it. For example, widths 5 then 0xFE give 5 then 3.
            byte i2 = lBitSetting[0];
            for (int i = 1; i < lBitSetting.Length; i++)
            {
                int bitSettingElement = (int)lBitSetting[i];
                if ((bitSettingElement & 0x80) > 0)
                {
                    // Sign-extend the stored byte so that values 0x80..0xFF act as negative
                    // changes.
                    bitSettingElement = (bitSettingElement << 24) >> 24;
                }

                i2 = (byte)(i2 + bitSettingElement);
                // The values are delta coded too. Each decoded value is added to the previous one.
                lCharArray[i] = ReadIntegerWithVariableBitNumber(i2) + lCharArray[i - 1];

                if (pName != null)
                {
                    lOperationString += "(" + i2 + ")" + lCharArray[i] + " ";
                }
            }

            if (pName != null)
            {
                WriteString(lOperationString + "]");
            }
            return lCharArray;
        }

        /// <summary>
        /// Same byte-group coding as ReadInteger, without sign extension. For example, bits
        /// 1,0x2C,1,0x01,0 give 0x012C = 300.
        /// </summary>
        public uint ReadUnsignedInteger(String pName = null)
        {
            uint lInt = 0;
            uint lReadBits = 0;
            int i0 = 0;

            while (true)
            {
                lReadBits = ReadBits(1);

                if (lReadBits == 0)
                    break;

                lReadBits = ReadBits(8);

                lInt |= lReadBits << (8 * i0);

                i0++;
            }

            if (pName != null)
            {
                WriteString(pName + ": " + lInt);
            }

            return lInt;
        }

        /// <summary>
        /// Reads pBitNumber bits most significant first. For example, width 3 with bits 101 gives
        /// 5.
        /// </summary>
        public uint ReadUnsignedIntegerWithVariableBitNumber(UInt32 pBitNumber, String pName = null)
        {
            UInt32 lReadBits = 0;

            for (UInt16 i = 0; i < pBitNumber; ++i)
            {
                if (ReadBit() > 0)
                {
                    UInt16 f = (UInt16)pBitNumber;
                    f--;
                    f -= i;
                    lReadBits += ((uint)1 << f);
                }
            }

            // A width of 0 still uses one bit of the stream, so later reads stay in step.
            if (pBitNumber == 0)
            {
                ReadBit();
            }

            if (pName != null)
            {
                WriteString(pName + "(" + pBitNumber + "): " + lReadBits);
            }

            return lReadBits;
        }

        public uint ReadNumberOfBitsThenUnsignedInteger(String pName = null)
        {
            uint lNumberOfBits = ReadUnsignedIntegerWithVariableBitNumber(5);
            return ReadUnsignedIntegerWithVariableBitNumber(lNumberOfBits, pName);
        }

        /// <summary>
        /// A leading 1 selects the short form of 2 bits. Value 3 is then extended by 2 more bits
        /// into 12..15. A leading 0 is followed by a full 4-bit type.
        /// </summary>
        public uint ReadCompressedEntityType(String pName = null)
        {
            UInt32 lEntityType = 0;

            if (ReadBoolean(null))
            {
                lEntityType = ReadUnsignedIntegerWithVariableBitNumber(2);
                if (lEntityType == 3)
                    lEntityType = (uint)(lEntityType << 2 | ReadUnsignedIntegerWithVariableBitNumber(2));

                if (pName != null)
                {
                    WriteString(pName + ": " + lEntityType);
                }

                return lEntityType;
            }

            return ReadUnsignedIntegerWithVariableBitNumber(4, pName);
        }

        public BBVector3 ReadPoint3DWithVariableBitNumber(double pTolerance, UInt32 pBitNumber, String pName = null)
        {
            BBVector3 lValue = new BBVector3();

            lValue.X = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);
            lValue.Y = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);
            lValue.Z = ReadDoubleWithVariableBitNumber(pTolerance, pBitNumber);

            if (pName != null)
            {
                WriteString(pName + "(" + pBitNumber + "): <" + lValue.X + ", " + lValue.Y + ", " + lValue.Z + ">");
            }

            return lValue;
        }

        public BBVector3 ReadPoint3D(String pName = null)
        {
            BBVector3 lValue = new BBVector3();

            lValue.X = ReadDouble();
            lValue.Y = ReadDouble();
            lValue.Z = ReadDouble();

            if (pName != null)
            {
                WriteString(pName + ": <" + lValue.X + ", " + lValue.Y + ", " + lValue.Z + ">");
            }

            return lValue;
        }

        public String ReadName()
        {
            // A 1 flag means the name is the same as the one read last, so m_sCurrentName is kept
            // on purpose.
            if (!ReadBoolean(null))
            {
                m_sCurrentName = ReadString();
            }

            WriteString("Name: " + m_sCurrentName);

            return m_sCurrentName;
        }

        public PRCGraphicsData ReadGraphicContext()
        {
            // A 1 flag reuses the previous graphics, so the constructor defaults apply until a
            // context is read.
            if (!ReadBoolean("same graphics"))
            {
                m_oCurrentGraphics = PRCGraphicsData.Read(this);
            }

            // Files with these two authoring versions carry one extra bit here. It must be used up
            // to stay aligned.
            if (CurrentFileStructure.FileStructureHeader.AuthoringVersion == 15216 ||
                CurrentFileStructure.FileStructureHeader.AuthoringVersion == 15083)
            {
                ReadBoolean("mystery bit");
            }

            return m_oCurrentGraphics;
        }

        public static byte ReverseBits(byte b)
        {
            // Reverses the 8 bits with 64-bit multiply-and-mask steps. For example, 0x01 becomes
            // 0x80 and 0x0F becomes 0xF0.
            return (byte)((((b * 0x0802LU & 0x22110LU) | (b * 0x8020LU & 0x88440LU)) * 0x10101LU >> 16));
        }

        public byte[] Huffman(UInt32[] pUintArray, UInt32 pNumberOfBits)
        {
            byte[] lBufArray = new byte[pUintArray.Length * 4];

            for (int i = 0; i < pUintArray.Length; i++)
            {
                // Words are split most significant byte first before Huffman decoding.
                lBufArray[4 * i] = (byte)((pUintArray[i] >> 24) & 0xFF);
                lBufArray[4 * i + 1] = (byte)((pUintArray[i] >> 16) & 0xFF);
                lBufArray[4 * i + 2] = (byte)((pUintArray[i] >> 8) & 0xFF);
                lBufArray[4 * i + 3] = (byte)(pUintArray[i] & 0xFF);
            }

            return Huffman(lBufArray, pNumberOfBits);
        }

        public byte[] Huffman(byte[] pBuffer, UInt32 pNumberOfBits)
        {
            byte[] lBufArray = null;

            HuffmanReader lHuffmanReader = new HuffmanReader(pBuffer, pNumberOfBits);
            lHuffmanReader.ReadTree();
            lHuffmanReader.PrintTree(this);

            // After the tree comes a 32-bit count of the symbols to decode.
            UInt32 lValuesToRead = lHuffmanReader.ReadBits(32);

            lBufArray = lHuffmanReader.ReadEncodedValueArray(lValuesToRead);
            lHuffmanReader.Close();

            return lBufArray;
        }

        public short[] HuffmanShort(byte[] pBuffer, uint pNumberOfBits)
        {
            short[] lBufArray = null;

            HuffmanReader lHuffmanReader = new HuffmanReader(pBuffer, pNumberOfBits);
            lHuffmanReader.ReadTree();

            uint lValuesToRead = lHuffmanReader.ReadBits(32);

            lBufArray = lHuffmanReader.ReadEncodedShortArray(lValuesToRead);
            lHuffmanReader.Close();
            return lBufArray;
        }

        public void Close()
        {
            if (m_oBinaryReader != null)
            {
                m_oBinaryReader.Dispose();
            }
        }

        public void Print(string pName, BBVector3 pValue)
        {
            WriteString(pName + "; " + pValue.ToString());
        }

        /// <summary>
        /// Returns the table entry whose length and bits both match, or an entry with Type -1 when
        /// none does.
        /// </summary>
        protected PRCCodageOfFrequentDoubleOrExponent getcofdoe(UInt32 Bits, Int16 NumberOfBits)
        {
            PRCCodageOfFrequentDoubleOrExponent lTemp = new PRCCodageOfFrequentDoubleOrExponent(0, (short)NumberOfBits, Bits, new PRCDouble());

            int lLocation = Array.BinarySearch<PRCCodageOfFrequentDoubleOrExponent>(acofdoeReader, lTemp, new PRCcofdeComparer());

            if (lLocation >= 0 && lLocation < acofdoeReader.Length)
            {
                // go first element in cofdoe stable with same numBits and bits
                while (lLocation > 0 && acofdoeReader[lLocation].Bits == acofdoeReader[lLocation - 1].Bits)
                {
                    lLocation--;
                }

                //Correct location of binary Search if number of bits in found variable is not the same in found variable
                while ((acofdoeReader[lLocation].NumberOfBits != NumberOfBits)
                    && (acofdoeReader[lLocation].Bits == Bits))
                {
                    lLocation++;
                }

                if ((acofdoeReader[lLocation].NumberOfBits == NumberOfBits)
                    && (acofdoeReader[lLocation].Bits == Bits))
                {
                    return acofdoeReader[lLocation];
                }
            }

            return new PRCCodageOfFrequentDoubleOrExponent() { Type = -1 };
        }

        public void Indent(string pStructName)
        {
        }

        public void Dedent(string pStructName)
        {
        }

        public void WriteString(string message)
        {
        }

        /// <summary>
        /// Absolute bit offset. With a byte partly used, the position already points past it. For
        /// example, Position 10 with 3 bits used gives 9*8+3 = 75.
        /// </summary>
        public UInt32 GetBitPosition()
        {
            return iRemainderBits == 0
                ? (UInt32)(m_oBinaryReader.BaseStream.Position * 8)
                : (UInt32)((m_oBinaryReader.BaseStream.Position - 1) * 8 + iRemainderBits);
        }

        internal uint GetIndentation() { return 0; }

        private void EnsureAvailableBytes(ulong pByteCount)
        {
            Stream lStream = m_oBinaryReader.BaseStream;
            // Unread bits include the rest of the current byte. For example, Length 20, Position
            // 12 and 3 bits used give 8*8+5 = 69 bits, which allows 8 whole bytes.
            long lAvailableBits = (lStream.Length - lStream.Position) * 8
                + (iRemainderBits == 0 ? 0 : 8 - iRemainderBits);
            if (lAvailableBits < 0 || pByteCount > (ulong)(lAvailableBits / 8))
            {
                throw new EndOfStreamException();
            }
        }

        internal void ResetIndentation( UInt32 pIndentCount = 0 )
        {
        }
        #endregion
    }
}
