/*
 * Wraps a Stream and writes TrueType-style values to it one byte at a time: 16-bit and 32-bit
 * integers go most significant byte first, fixed-point numbers go as two shorts, and date-times go
 * as a 64-bit count of seconds since a fixed base time. Nothing is buffered here, so the order of
 * the calls is the byte order in the output. Position can be read and set, which lets a caller go
 * back and overwrite earlier bytes, and ReadByte reads from the same stream. Close disposes the
 * wrapped stream.
 */
using System;
using System.IO;

namespace Mirilix.Fonts.TrueType
{
    internal class TTWriteStream
    {
        /// <summary>
        /// Every method reads from or writes to this stream directly, so a caller sharing the
        /// stream sees each byte as soon as it is written.
        /// </summary>
        private Stream m_oOutputStream;

        public TTWriteStream(Stream pStream)
        {
            m_oOutputStream = pStream;
        }

        /// <summary>
        /// Setting this needs a seekable stream, since it goes straight to the wrapped stream's
        /// Position.
        /// </summary>
        public long Position 
        {
            get { return m_oOutputStream.Position; }
            set { m_oOutputStream.Position = value; }
        }

        /// <summary>
        /// Returns -1 at the end of the stream, as Stream.ReadByte does.
        /// </summary>
        public int ReadByte()
        {
            return m_oOutputStream.ReadByte(); 
        }

        /// <summary>
        /// Writes only the first pLength bytes, starting at offset 0; a pLength larger than the
        /// buffer makes Stream.Write throw.
        /// </summary>
        public void WriteBytes(byte[] pBuffer, int pLength)
        {
            m_oOutputStream.Write(pBuffer, 0, pLength);
        }

        public void WriteByte(sbyte pByte)
        {
            // The cast keeps the bit pattern, so -1 is written as 0xFF.
            m_oOutputStream.WriteByte((byte)pByte);
        }

        public void WriteUByte(byte pByte)
        {
            m_oOutputStream.WriteByte(pByte);
        }

        public void WriteChar(sbyte pByte)
        {
            m_oOutputStream.WriteByte((byte)pByte);
        }

        public void WriteString(string pString)
        {
            // Each char is cut to its low 8 bits, so 'A' (0x41) writes 0x41 and U+0141 also writes
            // 0x41; only characters up to U+00FF come out unchanged.
            foreach (char b in pString)
            {
                m_oOutputStream.WriteByte((byte)b);
            }
        }
        

        public void WriteUShort(ushort pShort)
        {
            // High byte first, so 0x1234 writes 0x12 and then 0x34.
            var b1 = (byte)(pShort >> 8);
            var b2 = (byte)pShort;
            m_oOutputStream.WriteByte(b1);
            m_oOutputStream.WriteByte(b2);
        }

        public void WriteShort(short pShort)
        {
            // The shift keeps the sign and the byte casts keep the low 8 bits, so -2 (0xFFFE)
            // writes 0xFF and then 0xFE.
            var b1 = (byte)(pShort >> 8);
            var b2 = (byte)pShort;
            m_oOutputStream.WriteByte(b1);
            m_oOutputStream.WriteByte(b2);                    
        }

        public void WriteULong(uint pInt)
        {
            // For example, 0x12345678 writes 0x12, 0x34, 0x56 and then 0x78.
            var b1 = (byte)(pInt >> 24);
            var b2 = (byte)(pInt >> 16);
            var b3 = (byte)(pInt >> 8);
            var b4 = (byte)pInt;
            m_oOutputStream.WriteByte(b1);
            m_oOutputStream.WriteByte(b2);                
            m_oOutputStream.WriteByte(b3);                            
            m_oOutputStream.WriteByte(b4);                            
        }

        public void WriteLong(int pInt)
        {
            var b1 = (byte)(pInt >> 24);
            var b2 = (byte)(pInt >> 16);
            var b3 = (byte)(pInt >> 8);
            var b4 = (byte)pInt;
            m_oOutputStream.WriteByte(b1);
            m_oOutputStream.WriteByte(b2);                
            m_oOutputStream.WriteByte(b3);                            
            m_oOutputStream.WriteByte(b4);                            
        }

        /// <summary>
        /// The first short holds the integer part and the second holds the fraction times 65536, so
        /// 1.5 writes 1 then 0x8000. The cast truncates toward zero, so a negative value gives a
        /// negative fraction too.
        /// </summary>
        public void WriteFixed(float pVersion)
        {
            short v1 = (short)pVersion;
            // The fraction goes through int before short, so for 1.5 the value 32768 wraps to
            // -32768, which has the bit pattern 0x8000.
            short v2 = (short)(int)((pVersion - v1) * 65536);            
            WriteShort(v1);
            WriteShort(v2);
        }

        public void WriteDateTime(DateTime pDateTime)
        {
            // DateTime subtraction ignores Kind, so a UTC time and a local time with the same
            // clock reading give the same count.
            var baseTime = new DateTime(1904, 1, 1, 0, 0, 0);
            var ts = pDateTime - baseTime;
            // The fractional part of a second is dropped, truncating toward zero.
            var seconds = (long) ts.TotalSeconds;
            // The high 32 bits are written first and then the low 32 bits, giving an 8-byte
            // big-endian count; a time before the base gives a negative count, so the high word is
            // 0xFFFFFFFF.
            WriteULong((uint) (seconds >> 32));
            WriteULong((uint) seconds);
        }

        public void Close()
        {
            // After this the wrapped stream is disposed, so the caller's own reference to it can't
            // be used any more.
            m_oOutputStream.Dispose();
        }
    }
}
