/*
 * Reads big-endian TrueType data types from a byte stream through a BinaryReader. The reader wraps
 * either a caller's stream or a file that LoadFile opens read-only. Multi-byte integers are built
 * by hand from single bytes, most significant first, so results do not depend on the machine's
 * byte order. ReadFixed, ReadF2Dot14 and ReadDateTime are built the same way. Every read advances
 * one shared position, so values must be read in file order or after setting Position. Close
 * releases the reader and the stream under it.
 */
using System;
using System.Text;
using System.IO;


namespace Mirilix.Fonts.TrueType
{
	/// <summary>
	/// Summary description for TTReadStream.
	/// </summary>
	internal class TTReadStream
	{
		private BinaryReader m_oReadStream;
		/// <summary>
		/// Divisor for the 14 fractional bits of an F2Dot14 value: 0x4000 = 16384, so a fraction
		/// field of 0x2000 adds 0.5.
		/// </summary>
		public const float MAX_FRACTION		= (float) 0x4000;

		// *****************************************************************************
		//Constructors:
		public TTReadStream(Stream pStream)
		{
			// The reader takes over pStream, so Close on this object also closes the caller's
			// stream.
			m_oReadStream = new BinaryReader(pStream);
		}

		public TTReadStream(string pFileName)
		{
			LoadFile(	pFileName );
		}

		public void LoadFile (string pFileName)
		{
			// The file is opened read-only, and the reader created next owns the FileStream.
			FileStream fStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read);
			m_oReadStream = new BinaryReader(fStream);
		}

		// *****************************************************************************
		public long Position 
		{
			get
			{
				return m_oReadStream.BaseStream.Position;
			}
			set
			{
				// Moving the position changes where the next read starts; this needs a seekable
				// stream.
				m_oReadStream.BaseStream.Position = value;
			}
		}

		// *****************************************************************************
		public bool EOF
		{
			get
			{
				return m_oReadStream.BaseStream.Position == m_oReadStream.BaseStream.Length;
			}
		}

		// *****************************************************************************
		public long Length
		{
			get
			{
				return m_oReadStream.BaseStream.Length;
			}
		}

		// *****************************************************************************
		public byte[] ReadBytes(uint pCount)
		{
			// The returned array is rounded up to a multiple of four bytes, and only pCount bytes
			// are read into it. For example, pCount 6 gives pad 2 and an 8-byte buffer whose last
			// two bytes stay zero.
			uint pad = 0;
			if (pCount % 4 != 0)
				pad = 4 - (pCount % 4);
			byte[] buffer = new byte[pCount + pad];
			m_oReadStream.Read(buffer, 0, (int)pCount);
			return buffer;
		}

		// *****************************************************************************
		public int Read(byte[] pBuffer, int pIndex, int pCount)
		{
			return m_oReadStream.Read(pBuffer, pIndex, pCount);
		}

		// *****************************************************************************
		public sbyte ReadByte()
		{
			return m_oReadStream.ReadSByte();
		}

		// *****************************************************************************
		public byte ReadUByte()
		{
			return m_oReadStream.ReadByte();
		}

		// *****************************************************************************
        public sbyte ReadChar()
		{
			return m_oReadStream.ReadSByte();
		}
		// *****************************************************************************
		public String ReadString(Int32 pLength)
		{
			// Each byte becomes one char with the same code (0 to 255), so no text encoding is
			// applied.
			StringBuilder sBuffer = new StringBuilder();
			try
			{
                for (int i = 0; i < pLength; i++)
                {
                    int charValue = m_oReadStream.ReadByte();    // 0 to 255 or -1
                    if (charValue == -1)
                        break;
                    sBuffer.Append((char)charValue);
                }
            }
            catch(Exception pE)
            {
                // A read error is reported here, and the characters collected so far are returned
                // instead of the exception.
                FontUtil.DebugException(pE, pE.Message);
            }
            return sBuffer.ToString();
		}
		// *****************************************************************************
		public UInt16 ReadUShort()
		{
			byte b0	= m_oReadStream.ReadByte();
			byte b1	= m_oReadStream.ReadByte();
			// The first byte is the high byte: bytes 0x01 0x02 give 0x0102 = 258.
			UInt16 n = (UInt16) (	b1
								+	b0 * (1 << 8)
								);
			return n;
		}
		// *****************************************************************************
		public Int16 ReadShort()
		{
			byte b0	= m_oReadStream.ReadByte();
			byte b1	= m_oReadStream.ReadByte();
			// This uses the same layout as ReadUShort, then casts to signed: bytes 0xFF 0xFE give
			// 65534, which wraps to -2.
			Int16 n = (Int16) (	b1
								+	b0 * (1 << 8)
								);
			return n;
		}
		// *****************************************************************************
		public UInt32 ReadULong()
		{
			byte b0	= m_oReadStream.ReadByte();
			byte b1	= m_oReadStream.ReadByte();
			byte b2	= m_oReadStream.ReadByte();
			byte b3	= m_oReadStream.ReadByte();
			UInt32 n = (UInt32) (	b3
								+	b2 * (1 << 8)
								+	b1 * (1 << 16)
								+	b0 * (1 << 24)
								);
			return n;
		}
		// *****************************************************************************
		public Int32 ReadLong()
		{
			byte b0	= m_oReadStream.ReadByte();
			byte b1	= m_oReadStream.ReadByte();
			byte b2	= m_oReadStream.ReadByte();
			byte b3	= m_oReadStream.ReadByte();
			Int32 n = (Int32) (	b3
							+	b2 * (1 << 8)
							+	b1 * (1 << 16)
							+	b0 * (1 << 24)
							);
			return n;
		}
		// *****************************************************************************
		public float ReadFixed()
		{
			byte b0	= m_oReadStream.ReadByte();
			byte b1	= m_oReadStream.ReadByte();
			byte b2	= m_oReadStream.ReadByte();
			byte b3	= m_oReadStream.ReadByte();

			// This is 16.16 fixed point: a signed whole part from the first two bytes plus the
			// unsigned low half divided by 65536. For example, 0x00 0x01 0x80 0x00 gives 1 +
			// 0x8000/0x10000 = 1.5.
			Int16 before = (Int16) (	b1
									+	b0 * (1 << 8)
									);
			UInt16 after = (UInt16) (	b3
									+	b2 * (1 << 8)
									);
			return (float)before + ((float)after) / 0x10000;
		}

		// *****************************************************************************
		public float ReadF2Dot14()
		{
			UInt16 val = ReadUShort();

			// Shifting the value to the top of an int and arithmetically back by 30 keeps its top
			// two bits as a signed number from -2 to 1. For example, 0x7000 gives s = 1 and f =
			// 0x3000, so 1 + 12288/16384 = 1.75, while 0xC000 gives -1.0.
			int s = ((int)val << 16 >> 30);
			int f = ((int)val & 0x3fff);

			return (float)s + ((float)f) / MAX_FRACTION;
		}

		// *****************************************************************************
		public DateTime ReadDateTime()
		{
			// The value is a 64-bit count of seconds, high word first, added to the epoch built
			// below.
			Int64 secs = ReadULong();
			secs = (secs << 32) | ReadULong();

			DateTime start = new DateTime(1904, 1, 1, 0, 0, 0);
			return start.AddSeconds(secs);
		}

		// *****************************************************************************
		public void Close()
		{
			m_oReadStream.Close();
		}
    }
}
