/*
 * Writes TrueType data types in big-endian order, mirroring TTReadStream so that each Write method
 * produces the bytes its matching Read method decodes. Integers are split into bytes by shifting
 * and written one byte at a time, most significant first. The fixed-point and date writers are
 * built on these integer writers. The file constructor creates or overwrites the file, and Close
 * closes whichever stream is held.
 */
using System;
using System.IO;

namespace DradeZa.Fonts.TrueType
{
	/// <summary>
	/// Summary description for TTWriteStream.
	/// </summary>
	internal class TTWriteStream
	{
		private Stream m_oWriteStream;

		// *****************************************************************************
		//Constructors:
		public TTWriteStream(Stream pStream)
		{
			m_oWriteStream = pStream;
		}

		public TTWriteStream(string pFileName)
		{
			// FileMode.Create truncates an existing file, and FileShare.ReadWrite lets other
			// handles open it while this one writes.
			m_oWriteStream = new FileStream(pFileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
		}

		// *****************************************************************************
		public long Position 
		{
			get
			{
				return m_oWriteStream.Position;
			}
			set
			{
				m_oWriteStream.Position = value;
			}
		}

		// *****************************************************************************
		public int ReadByte()
		{
			// This reads from the same stream and returns -1 at its end, as Stream.ReadByte does.
			return m_oWriteStream.ReadByte();
		}

		// *****************************************************************************
		public void WriteBytes(byte[] pBuffer, int pLength)
		{
			m_oWriteStream.Write(pBuffer, 0, pLength);
		}

		// *****************************************************************************
		public void WriteByte(sbyte pByte)
		{
			m_oWriteStream.WriteByte((byte)pByte);
		}

		// *****************************************************************************
		public void WriteUByte(byte pByte)
		{
			m_oWriteStream.WriteByte(pByte);
		}

		// *****************************************************************************
		public void WriteChar(sbyte pByte)
		{
			m_oWriteStream.WriteByte((byte)pByte);
		}
		// *****************************************************************************
		public void WriteString(String pString)
		{
			foreach(Char c in pString)
			{
				// Only the low 8 bits of each char are kept, which matches ReadString's
				// one-byte-per-char layout.
				m_oWriteStream.WriteByte((byte)c);
			}
		}
		// *****************************************************************************
		public void WriteUShort(UInt16 pShort)
		{
			// The high byte is written first: 0x0102 goes out as 0x01, 0x02.
			byte b0	= (byte)(pShort >> 8);
			byte b1	= (byte)pShort;
			
			m_oWriteStream.WriteByte(b0);
			m_oWriteStream.WriteByte(b1);
		}
		// *****************************************************************************
		public void WriteShort(Int16 pShort)
		{
			byte b0	= (byte)(pShort >> 8);
			byte b1	= (byte)pShort;

			m_oWriteStream.WriteByte(b0);
			m_oWriteStream.WriteByte(b1);
		}
		// *****************************************************************************
		public void WriteULong(UInt32 pInt)
		{
			// For example, 0x01020304 is written as 0x01 0x02 0x03 0x04.
			byte b0	= (byte)(pInt >> 24);
			byte b1	= (byte)(pInt >> 16);
			byte b2	= (byte)(pInt >> 8);
			byte b3	= (byte)pInt;

			m_oWriteStream.WriteByte(b0);
			m_oWriteStream.WriteByte(b1);
			m_oWriteStream.WriteByte(b2);
			m_oWriteStream.WriteByte(b3);
		}
		// *****************************************************************************
		public void WriteLong(Int32 pInt)
		{
			byte b0	= (byte)(pInt >> 24);
			byte b1	= (byte)(pInt >> 16);
			byte b2	= (byte)(pInt >> 8);
			byte b3	= (byte)pInt;

			m_oWriteStream.WriteByte(b0);
			m_oWriteStream.WriteByte(b1);
			m_oWriteStream.WriteByte(b2);
			m_oWriteStream.WriteByte(b3);
		}
		// *****************************************************************************
		public void WriteFixed(float pVersion)
		{
			// Writes the layout ReadFixed expects, so values round-trip. Example: 1.5 gives whole
			// 1 and fraction 0.5 * 0x10000 = 0x8000; casts truncate toward zero.
			Int16 whole = (Int16) pVersion;
			// The fraction passes through Int16, so 0x8000 becomes -32768, but its bit pattern is
			// still written as 0x80 0x00.
			Int16 fraction	= (Int16) (int) ((pVersion - whole) * 0x10000);
			WriteShort(whole);
			WriteShort(fraction);			
		}

		// *****************************************************************************
		public void WriteDateTime(DateTime pDateTime)
		{
			DateTime start = new DateTime(1904, 1, 1, 0, 0, 0);
			TimeSpan secsTS = pDateTime - start;
			// Fractional seconds are truncated. The 64-bit count is then written as its high 32
			// bits followed by its low 32 bits, the order ReadDateTime reads back.
			Int64 secs = (Int64) secsTS.TotalSeconds; 

			WriteULong((UInt32) (secs >> 32));
			WriteULong((UInt32) secs);
		}

		// *****************************************************************************
		public void Close()
		{
			// This also closes a stream that the caller passed in.
			m_oWriteStream.Close();
		}
    }
}
