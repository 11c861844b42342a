/*
 * Turns PRC values into a bit stream over a BinaryWriter: the write methods funnel into WriteBits,
 * which packs bits most significant first into a pending byte and emits it once eight bits are
 * collected. On top of that sit the integer encodings (byte chunks with continuation bits,
 * fixed-width bit runs, sign plus magnitude), strings, doubles coded through the frequent-value
 * table taken from PRCReader, and arrays that switch to a Huffman form beyond five elements.
 * WriteName and WriteGraphicContext remember the last value written, so a repeat costs one bit.
 * Flush or Close must end the writing, or a partly filled last byte never reaches the stream.
 */
using System;
using System.IO;
using System.Text;

using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Double;

using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC
{
	public class PRCWriter
	{
		private BinaryWriter m_oBinaryWriter;

		/// <summary>
		/// Pending bits of the byte being built, kept in its high positions, with earlier bits
		/// higher.
		/// </summary>
		private uint m_uRemainder;

		/// <summary>
		/// How many high bits of m_uRemainder are filled, 0 to 7 between calls; 0 means no byte is
		/// pending.
		/// </summary>
		private int m_iRemainderBits;

		/// <summary>
		/// Starts null, so a null name passed before any other name is written as a repeat.
		/// </summary>
		private string m_sCurrentName;

		/// <summary>
		/// Starts with the same values as the default graphics of PRCContentPRCBaseWithGraphics, so
		/// the first such default costs one bit.
		/// </summary>
		private PRCGraphicsData m_oCurrentGraphics = new PRCGraphicsData(-1, -1, (ushort)65535);

		/// <summary>
		/// The reader's table of frequent doubles and exponents in the order WriteDouble walks it:
		/// by exponent, each exponent's frequent values before its exponent entry.
		/// </summary>
		private static readonly PRCCodageOfFrequentDoubleOrExponent[] acofdoeWriter = PRCReader.acofdoeReader
			.OrderBy(c => GetExponent(c.u2uod.Value)).ThenBy(c => c.Type).ToArray();

		/// <summary>
		/// Creates a new binary writer to the specified stream.
		/// </summary>
		/// <param name="pStream">Stream.</param>
		public PRCWriter(Stream pStream)
		{
			// The encoding only matters to BinaryWriter's char and string overloads; this class
			// hands it single bytes.
			m_oBinaryWriter = new BinaryWriter(pStream, Encoding.UTF8);
			m_uRemainder = 0;
			m_iRemainderBits = 0;
			ByteCount = 0;
		}
		/// <summary>
		/// Counts bytes handed to the BinaryWriter, including the padded last byte written by
		/// Flush.
		/// </summary>
		public uint ByteCount
		{
			get;
			private set;
		}



		internal void Flush()
		{
			// Pending bits already sit in the high positions, so the low bits of the final byte
			// are zero padding. Example: 3 pending bits 101 go out as 0xA0.
			if (m_iRemainderBits > 0)
			{
				m_oBinaryWriter.Write((byte)m_uRemainder);
				ByteCount++;
				m_iRemainderBits = 0;
				m_uRemainder = 0;
			}
			m_oBinaryWriter.Flush();
		}

		public void Close()
		{
			Flush();
			// Disposing the BinaryWriter also closes the stream it was given.
			m_oBinaryWriter.Dispose();
		}

		/// <summary>
		/// Writes an unsigned integer with a fixed number of bits. At most 32 bits are allowed.
		/// </summary>
		/// <param name="pValue">Value.</param>
		/// <param name="pBitCount">Bit count.</param>
		public void WriteBits(uint pValue, int pBitCount)
		{
			// pValue must fit in pBitCount bits, since extra high bits would be ORed into the
			// current byte. Example: with 3 bits pending, writing 0xAB in 8 bits first adds its
			// top five bits 10101 to finish the byte, then leaves 011 pending.
			while (pBitCount > 0)
			{
				// A positive overflowBits is how many bits the value overflows the current byte by; zero means
				// it fills it exactly. Example: 3 bits pending plus 5 new bits gives 0.
				int overflowBits = pBitCount + m_iRemainderBits - 8;
				if (overflowBits == 0)
				{
					m_uRemainder |= pValue;
					m_iRemainderBits = 0;
					pBitCount = 0;
				}
				else if (overflowBits < 0)
				{
					// Places the value just below the bits already pending. Example: 3 bits 101
					// with nothing pending becomes 1010_0000 with 3 bits filled.
					m_uRemainder |= pValue << -overflowBits;
					m_iRemainderBits += pBitCount;
					pBitCount = 0;
				}
				else
				{
					// Takes the high bits that fit the current byte and keeps the low overflowBits bits for
					// the next pass.
					uint highBits = pValue >> overflowBits;
					m_uRemainder |= highBits;
					pValue -= highBits << overflowBits;
					pBitCount -= (8 - m_iRemainderBits);
					m_iRemainderBits = 0;
				}

				// Any branch that leaves no bits pending has just completed a byte, so it is
				// emitted and cleared here.
				if (m_iRemainderBits == 0)
				{
					m_oBinaryWriter.Write((byte)m_uRemainder);
					m_uRemainder = 0;
					ByteCount++;
				}
			}
		}

		public void WriteBit(uint pBit)
		{
			WriteBits(pBit, 1);
		}

		/// <summary>
		/// Writes an unsigned integer with exactly 8 bits.
		/// </summary>
		/// <param name="pByte">Byte.</param>
		public void WriteByte(byte pByte)
		{
			WriteBits(pByte, 8);
		}

		public void WriteBytes(byte[] pBytes)
		{
			foreach (byte b in pBytes)
			{
				WriteByte(b);
			}
		}

		/// <summary>
		/// Bytes come out in BitConverter's order, which follows the machine's byte order.
		/// </summary>
		public void WriteFloatAsBytes(float pValue)
		{
			byte[] bytes = BitConverter.GetBytes(pValue);
			for (int i = 0; i < 4; ++i)
			{
				WriteByte(bytes[i]);
			}
		}

		/// <summary>
		/// A uncompressed integer is written by a fixed number of bytes.
		/// </summary>
		/// <param name="pValue"> Unsigned integer value.</param>
		public void WriteUncompressedUnsignedInteger(uint pValue)
		{
			// Least significant byte first, each through the bit packer, so the four bytes need
			// not be byte-aligned in the output.
			WriteByte((byte)(pValue & 0xFF));
			WriteByte((byte)((pValue >> 8) & 0xFF));
			WriteByte((byte)((pValue >> 16) & 0xFF));
			WriteByte((byte)((pValue >> 24) & 0xFF));
		}
		/// <summary>
		/// A compressed integer is written by a variable number of bytes depending on its magnitude
		/// </summary>
		public void WriteUnsignedInteger(uint pValue)
		{
			// Zero is a single 0 bit. Otherwise each 8-bit chunk, low chunk first, is preceded by
			// a 1 bit, and a final 0 bit ends the list. Example: 300 = 0x12C gives 1, 0x2C, 1,
			// 0x01, 0, which is 19 bits.
			if (pValue == 0)
			{
				WriteBits(0, 1);
				return;
			}
			while (true)
			{
				WriteBits(1, 1);
				WriteBits(pValue & 0xFF, 8);
				pValue >>= 8;
				if (pValue == 0 && ((pValue & 0x80) == 0))
					break;
			}
			WriteBits(0, 1);
		}

		/// <summary>
		/// <params name="pValue">Value.</params>
		/// <params name="pBitNumber">Bit count.</params>
		/// </summary>
		public void WriteUnsignedIntegerWithVariableBitNumber(uint pValue, byte pBitNumber)
		{
			// Emits exactly pBitNumber bits, most significant first, by testing and subtracting
			// each power of two. Example: 5 in 4 bits gives 0101.
			for (byte i = 0; i < pBitNumber; i++)
			{
				if (pValue >= (1 << (pBitNumber - 1 - i)))
				{
					WriteBoolean(true);
					pValue -= (uint)(1 << (pBitNumber - 1 - i));
				}
				else
				{
					WriteBoolean(false);
				}
			}
		}

		internal void WriteInteger(int pValue)
		{
			// Like WriteUnsignedInteger but with arithmetic shifts: the loop stops once the rest
			// is only sign extension of the last chunk's top bit, so that bit carries the sign.
			// Example: 128 needs 1, 0x80, 1, 0x00, 0, while -1 is 1, 0xFF, 0.
			if (pValue == 0)
			{
				WriteBit(0);
				return;
			}

			int val;
			do
			{
				val = pValue & 0xFF;
				WriteBit(1);
				WriteBits((uint)val, 8);
				pValue >>= 8;
			} while (!(pValue == 0 && (val & 0x80) == 0) && !(pValue == -1 && (val & 0x80) != 0));
			WriteBit(0);
		}

		public void WriteIntegerWithVariableBitNumber(int pValue, byte pBitNumber)
		{
			// Sign bit first, then the magnitude in pBitNumber - 1 bits; int.MinValue makes
			// Math.Abs throw OverflowException.
			WriteBoolean(pValue < 0);
			WriteUnsignedIntegerWithVariableBitNumber((uint)Math.Abs(pValue), (byte)(pBitNumber - 1));
		}

		public byte GetNumberOfBitsUsedToStoreUnsignedInteger(uint pValue)
		{
			// Returns the smallest width n of at least 1 with pValue <= 2^n - 1: 0 and 1 give 1, 4
			// gives 3, 256 gives 9, uint.MaxValue gives 32.
			byte bitNumber = 1;
			for (uint pomVal = 1; pValue > pomVal; pomVal = (pomVal << 1) | 1)
			{
				bitNumber++;
			}
			return bitNumber;
		}

		public byte GetNumberOfBitsUsedToStoreInteger(int pValue)
		{
			// Magnitude width plus one sign bit, plus one more once that passes 2. Examples: 0 and
			// 1 give 2, 2 gives 4, 5 gives 5.
			byte bitCount = (byte)(GetNumberOfBitsUsedToStoreUnsignedInteger((uint)Math.Abs(pValue)) + 1);
			if (bitCount > 2)
			{
				bitCount++;
			}
			return bitCount;
		}

		public void WriteCharacter(char pChar)
		{
			// Only the low byte of each char is kept, so characters above 0xFF lose their high
			// byte.
			WriteBits((uint)pChar & 0xFFu, 8);
		}

		public void WriteString(string pString)
		{
			// Null is a single 0 bit; an empty string is a 1 bit followed by the zero length.
			if (pString == null)
			{
				WriteBit(0);
				return;
			}
			WriteBit(1);
			WriteUnsignedInteger((uint)pString.Length);
			foreach (char c in pString)
			{
				WriteCharacter(c);
			}
		}

		internal void WriteBoolean(bool pValue)
		{
			WriteBit(pValue ? (uint)1 : (uint)0);
		}

		internal void WritePoint3D(BBVector3 pValue)
		{
			WriteDouble(pValue.X);
			WriteDouble(pValue.Y);
			WriteDouble(pValue.Z);
		}

		/// <summary>
		/// Splits the IEEE 754 bit pattern into sign, unbiased exponent and the 52 stored mantissa
		/// bits. Example: 1.0 gives exponent 0 and mantissa 0; 0.0 gives exponent -1023.
		/// </summary>
		private struct DoubleInfo
		{
			public bool IsNegative;
			public int Exponent;
			public UInt64 Mantissa;

			public DoubleInfo(double pValue)
			{
				var a = BitConverter.ToUInt64(BitConverter.GetBytes(pValue), 0);
				IsNegative = ((a & 0x8000000000000000) != 0);
				Exponent = (int)((a & 0x7FF0000000000000) >> 52) - 1023;
				Mantissa = (a & 0x000FFFFFFFFFFFFF);
			}
		}

		internal void WriteDouble(double pValue)
		{
			PRCIEEE754_Double pom = new PRCIEEE754_Double();
			pom.d = pValue;
			var dblInfo = new DoubleInfo(pValue);

			PRCCodageOfFrequentDoubleOrExponent pomCofdoe = new PRCCodageOfFrequentDoubleOrExponent();
			pomCofdoe.u2uod.Value = pValue;

			int pomIndex;
			double pomD;
			// Lands on the first table entry with the value's exponent; the loop then walks that
			// group's Type 0 entries and stops on one equal to the magnitude, or on the first
			// entry of another type.
			pomIndex = GetCofdoeIndex(pomCofdoe);
			while (acofdoeWriter[pomIndex].Type == 0)
			{
				pomD = acofdoeWriter[pomIndex].u2uod.Value;
				if (Math.Abs(pValue) == pomD)
				{
					break;
				}
				pomIndex += 1;
			}

			PRCCodageOfFrequentDoubleOrExponent codage = acofdoeWriter[pomIndex];
			// Minus binds tighter than <<, so the first mask is 1 << (NumberOfBits - 1) and the
			// code goes out most significant bit first. Example: 3 bits use masks 4, 2, 1.
			for (int bitMask = (1 << codage.NumberOfBits - 1); bitMask >= 1; bitMask >>= 1)
			{
				WriteBoolean((codage.Bits & bitMask) != 0);
			}

			// Zero ends right after its code with no sign bit; -0.0 compares equal to 0.0 and ends
			// here too.
			if (pValue == 0.0)
			{
				return;
			}

			WriteBoolean(dblInfo.IsNegative);
			// A frequent value is fully given by its code and the sign bit.
			if (codage.Type == 0)
			{
				return;
			}

			// A zero mantissa needs one 0 bit after the sign; otherwise a 1 bit and the low four
			// bits of pom.b6 follow.
			if (dblInfo.Mantissa == (UInt64)0)
			{
				WriteBit(0);
				return;
			}

			WriteBit(1);
			WriteBits(pom.b6 & 0x0fu, 4);

			int fromIndex  = 5;
			int toIndex    = 5;
			int constIndex = 0;
			int i          = 0;
			// equal is set when the bytes at 0 and 1 differ; it only picks the code written for
			// the byte run further down.
			bool equal = !(pom.GetByteAt(i) == pom.GetByteAt(i + 1));

			byte constByte = pom.GetByteAt(constIndex);

			// i ends at the first index from 1 whose byte differs from the next. Example: if
			// GetByteAt gives 0x00 for 0 to 3 and 0x40 at 4, i ends at 3.
			i++;
			while (pom.GetByteAt(i) == pom.GetByteAt(i + 1))
			{
				i++;
			}
			// Bytes go out from index 5 down to i. From the second one on, each is looked up with
			// SearchByte in the span above it: a hit costs a 0 bit and a 3-bit index, a miss a 1
			// bit and the byte itself.
			while (toIndex >= i)
			{
				if (toIndex != fromIndex)
				{
					int index;
					if ((index = pom.SearchByte(pom.GetByteAt(toIndex), (toIndex + 1), (fromIndex - toIndex))) != -1)
					{
						WriteBit(0);
						WriteBits((uint)index, 3);
						toIndex--;
						continue;
					}
				}
				WriteBit(1);
				WriteByte(pom.GetByteAt(toIndex));
				toIndex--;
			}

			// When i is above 1, the bytes from 1 to i are all equal, and a 0 bit plus a 3-bit
			// code ends the value: code 6 followed by the byte at index 0 when equal is set, code
			// 0 otherwise.
			if ((constIndex + 1) < i)
			{
				if (equal)
				{
					WriteBit(0);
					WriteBits(6, 3);
					WriteBits(constByte, 8);
					return;
				}

				WriteBit(0);
				WriteBits(0, 3);
				return;
			}

			// Otherwise i is 1 and toIndex is 0, so the byte at index 0 is coded the same way as
			// in the loop.
			int i1;
			if ((i1 = pom.SearchByte(pom.GetByteAt(toIndex), (toIndex + 1), (fromIndex - toIndex))) != -1)
			{
				WriteBit(0);
				WriteBits((uint)i1, 3);
				return;
			}
			WriteBit(1);
			WriteBits(pom.GetByteAt(toIndex), 8);
		}

		private static int GetExponent(double pValue)
		{
			return (int)((BitConverter.ToUInt64(BitConverter.GetBytes(pValue), 0) & 0x7FF0000000000000) >> 52) - 1023;
		}

		/// <summary>
		/// Returns the index of the first entry in acofdoeWriter whose exponent
		/// matches the exponent of the given PRCCodageOfFrequentDoubleOrExponent,
		/// or -1 if there is none.
		/// </summary>
		/// <param name="pCofdoe">PRCCodageOfFrequentDoubleOrExponent.</param>
		private int GetCofdoeIndex(PRCCodageOfFrequentDoubleOrExponent pCofdoe)
		{
			// Stops at the first entry whose exponent matches, which with acofdoeWriter's sort is
			// the start of that exponent's group.
			for (int i = 0; i < 2077; i++)
			{
				var codage = acofdoeWriter[i];
				if (GetExponent(codage.u2uod.Value) == GetExponent(pCofdoe.u2uod.Value))
				{
					return i;
				}
			}
			return -1;
		}

		internal void WriteName(string pName)
		{
			// A repeat of the last name is one true bit; a new name is a false bit plus the
			// string, and it becomes the name compared next.
			if (pName == m_sCurrentName)
			{
				WriteBoolean(true);
			}
			else
			{
				WriteBoolean(false);
				WriteString(pName);
				m_sCurrentName = pName;
			}
		}

		internal void WriteGraphicContext(PRCGraphicsData pGraphicsData)
		{
			// The overloaded == compares field values, so an equal but distinct object counts as a
			// repeat. The instance itself is kept, so later changes to it also change what the
			// next call compares against.
			if (pGraphicsData == m_oCurrentGraphics)
			{
				WriteBoolean(true);
				return;
			}

			m_oCurrentGraphics = pGraphicsData;
			WriteBoolean(false);
			pGraphicsData.Write(this);
		}

		internal void WriteCompressedIntegerArray(int[] pIntArray)
		{
			// Each element gets its own width. The widths go out first as a character array with
			// bit count 6, then every value in its width. Example: [0, 5] gives widths 2 and 5.
			var characterArray = new byte[pIntArray.Length];
			for (int i = 0; i < pIntArray.Length; i++)
			{
				characterArray[i] = GetNumberOfBitsUsedToStoreInteger(pIntArray[i]);
			}
			WriteCharacterArray(characterArray, 6);

			for (int j = 0; j < pIntArray.Length; j++)
			{
				WriteIntegerWithVariableBitNumber(pIntArray[j], characterArray[j]);
			}
		}

		internal void WriteCharacterArray(byte[] pCharArray, uint pBitCount)
		{
			// More than five elements selects the Huffman form, and this flag bit tells the reader
			// which form follows.
			var isCompressed = pCharArray.Length > 5;
			WriteBoolean(isCompressed);
			WriteCharacterArrayCompressedOverride(pCharArray, pBitCount, isCompressed);
		}

		internal void WriteCharacterArrayCompressedOverride(byte[] pCharArray, uint pBitCount, bool pIsCompressed)
		{
			if (pIsCompressed)
			{
				uint pRemainingBits;
				var memStream = Huffman(pCharArray, pBitCount, out pRemainingBits).ToArray();

				// length2 counts 32-bit words, rounded up. Example: 6 Huffman bytes give 2 words,
				// so two zero bytes are padded, 16 is added to pRemainingBits, and 32 -
				// pRemainingBits is written last.
				var length2 = (uint)memStream.Length / 4;
				if ((memStream.Length % 4) > 0)
					length2++;

				WriteUnsignedInteger(length2);
				for (int i = 0; i < memStream.Length; i++)
				{
					WriteByte(PRCReader.ReverseBits(memStream[i]));
				}

				pRemainingBits += (uint)(((4 - (memStream.Length % 4)) % 4) * 8);

				// Starts at the number of bytes in the last partial word and writes zero bytes up
				// to 4; when the length is a multiple of 4, the i > 0 test stops it at once.
				for (int i = memStream.Length % 4; i > 0 && i < 4; i++)
				{
					WriteByte(0);
				}

				WriteUnsignedInteger(32 - pRemainingBits);
			}
			else
			{
				// The uncompressed form is the length and the raw bytes; pBitCount plays no part
				// here.
				WriteUnsignedInteger((uint)pCharArray.Length);
				WriteBytes(pCharArray);
			}
		}

		internal void WriteShortArray(short[] pShortArray, uint pBitCount)
		{
			var isCompressed = pShortArray.Length > 5;
			WriteBoolean(isCompressed);
			WriteShortArrayCompressedOverride(pShortArray, pBitCount, isCompressed);
		}

		internal void WriteShortArrayCompressedOverride(short[] pShortArray, uint pBitCount, bool pIsCompressed)
		{
			if (pIsCompressed)
			{
				throw new NotImplementedException();
			}

			WriteUnsignedInteger((uint)pShortArray.Length);
			// Each short goes out low byte first.
			for (int i = 0; i < pShortArray.Length; i++)
			{
					WriteByte((byte)((pShortArray[i]) & 0xff));
					WriteByte((byte)(((pShortArray[i]) & 0xff00) >> 8));
			}
		}

		internal void WriteCompressedIndiceArray(int[] pIndexArray)
		{
			bool isCompressed = pIndexArray.Length > 5;           
			WriteBoolean(isCompressed);
			WriteCompressedIndiceArrayCompressedOverride(pIndexArray, isCompressed);
		}

		internal void WriteCompressedIndiceArrayCompressedOverride(int[] pIndexArray, bool pIsCompressed)
		{
			byte[] bytes = new byte[pIndexArray.Length];
			if (pIndexArray.Length != 0)
			{
				// bytes[0] is the first value's width: the unsigned width of its magnitude plus a
				// sign bit, except that 0 gets width 1. Each later entry holds the change from the
				// previous delta's width, stored as a byte, so a drop wraps to two's complement.
				bytes[0] = (byte)(GetNumberOfBitsUsedToStoreUnsignedInteger((uint)Math.Abs(pIndexArray[0])) + 1);
				
				// special case!
				if (pIndexArray[0] == 0)
				{
					bytes[0] = 1;
				}

				int previousWidth = bytes[0];
				for (int i = 1; i < pIndexArray.Length; i++)
				{
					int delta = pIndexArray[i] - pIndexArray[i - 1];
					int width = (int)(GetNumberOfBitsUsedToStoreUnsignedInteger((uint)Math.Abs(delta)) + 1);
					bytes[i] = (byte)(width - previousWidth);
					previousWidth = width;
				}
			}

			// Example: [3, 10, 11] gives widths 3, 4, 2, so bytes holds 3, 1, 254; the values then
			// go out as 3 in 3 bits, delta 7 in 4 bits and delta 1 in 2 bits, each as sign plus
			// magnitude.
			WriteCharacterArrayCompressedOverride(bytes, 6u, pIsCompressed);
			if (pIndexArray.Length != 0)
			{
				// Width 1 comes only from a first value of 0, which then becomes a single 0 bit.
				if (bytes[0] == 1)
				{
					this.WriteUnsignedIntegerWithVariableBitNumber((uint)pIndexArray[0], bytes[0]);
				}
				else
				{
					this.WriteIntegerWithVariableBitNumber(pIndexArray[0], bytes[0]);
				}
				int currentWidth = (int)bytes[0];
				for (int j = 1; j < pIndexArray.Length; j++)
				{
					int widthChange = (int)bytes[j];
					// Bytes with the top bit set are read back as sbyte, turning 254 into -2, so
					// the running width repeats the widths computed above.
					if ((widthChange & 128) > 0)
					{
						widthChange = (int)((sbyte)widthChange);
					}
					currentWidth += widthChange;
					this.WriteIntegerWithVariableBitNumber(pIndexArray[j] - pIndexArray[j - 1], (byte)currentWidth);
				}
			}
		}

		private MemoryStream Huffman(byte[] pCharArray, uint pBitCount, out uint pRemainingBits)
		{
			var huffmanTree = new HuffmanTree(pCharArray);
			// This is only a starting capacity; the MemoryStream grows as HuffmanWriter writes.
			var memoryStream = new MemoryStream((int)(pCharArray.Length % 4 * 4 + 4));
			var huffmanWriter = new HuffmanWriter(memoryStream, (int)pBitCount);
			huffmanWriter.WriteTreeAndCharArray(pCharArray, huffmanTree);
			// Remainder is taken before Close and feeds the bit count that
			// WriteCharacterArrayCompressedOverride writes last.
			pRemainingBits = huffmanWriter.Remainder;
			huffmanWriter.Close();
			return memoryStream;
		}
	}
}
