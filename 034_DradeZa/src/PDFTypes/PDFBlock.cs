using Mirilix.Core.Graphics;
using System;
using System.Linq;
using System.Collections.Immutable;
using System.Text;

namespace DradeZa.PDFTypes
{
	/// <summary>
	/// Structure describing a range of bytes within a data buffer
	/// </summary>
	public struct PDFBlock : IEquatable<PDFBlock>
	{
		public readonly byte[] Data;
		public readonly int Start, End;
		/// <summary>
		/// Start and End are both inclusive, so Start 4 and End 7 give a Count of 4.
		/// </summary>
		public int Count { get { return End - Start + 1; } }

		/// <summary>
		/// Constructor of structure
		/// </summary>
		/// <param name="pData">The blockstream reference</param>
		/// <param name="pStart">How far into the blockstream this element exists</param>
		/// <param name="pEnd">The length of the element the 1 base entry of last valid item</param>
		public PDFBlock(byte[] pData, int pStart, int pEnd)
		{
			Data = pData;
			Start = pStart;
			End = pEnd;
		}

		/// <summary>
		/// Converts a Binary 4 data block into an int
		/// </summary>
		/// <returns>The int value of up to 4 bytes</returns>
		public int ToIntBin4()
		{
			// Bytes are read big-endian: the two bytes 0x01 0x02 give 258. Blocks longer than four
			// bytes give -1, and a four-byte value with the top bit set comes out negative.
			switch (End - Start)
			{
			case 0: return Data[Start];
			case 1: return (Data[Start] << 8) + Data[Start + 1];
			case 2: return (Data[Start] << 16) + (Data[Start + 1] << 8) + (Data[Start + 2]);
			case 3: return (Data[Start] << 24) + (Data[Start + 1] << 16) + (Data[Start + 2] << 8) + (Data[Start + 3]);
			}
			return -1;
		}

		/// <summary>
		/// Gets the value of the block as a float
		/// </summary>
		/// <returns>The float value</returns>
		public float ToFloat()
		{
			// Only plain decimal text is read, for example "-12.5" gives -12.5; the first byte
			// that is not a digit, sign or point stops the parse and returns what has been read so
			// far.
			float lMulti = 1;
			float lRet = 0;
			for (int i = Start; i <= End; ++i)
			{
				byte lDat = Data[i];
				switch (lDat)
				{
				case (byte)'0':
				case (byte)'1':
				case (byte)'2':
				case (byte)'3':
				case (byte)'4':
				case (byte)'5':
				case (byte)'6':
				case (byte)'7':
				case (byte)'8':
				case (byte)'9':	lRet = lRet * 10 + lDat - (int)'0'; break;
				case (byte)'.':
					int j = i + 1;
					while(j <= End)
					{
						lDat = Data[j]; 
						if (lDat - (int)'0' <= 9 && lDat - (int)'0' >= 0)
						lRet = lRet * 10 + lDat - (int)'0'; 
						else
							return lRet * Mirilix.Core.Graphics.BBMath.GetInvPow10f(j - i - 1) * lMulti; 
						j++;
					}
					return lRet * Mirilix.Core.Graphics.BBMath.GetInvPow10f(j - i - 1) * lMulti;
				case (byte)'-': lMulti = -1; break;
				case (byte)'+': lMulti = 1; break;
				default: return lRet * lMulti;
				}
			}
			return lRet * lMulti;
		}

		/// <summary>
		/// Converts the data stream to an int
		/// </summary>
		/// <returns>The int value of the block</returns>
		public int ToInt()
		{
			int lRet = 0;
			int lPositive = 1;
			for (int i = Start; i <= End; ++i)
			{
				byte lDat = Data[i];
				switch (lDat)
				{
				case (byte)'0':
				case (byte)'1':
				case (byte)'2':
				case (byte)'3':
				case (byte)'4':
				case (byte)'5':
				case (byte)'6':
				case (byte)'7':
				case (byte)'8':
				case (byte)'9': lRet = lRet * 10 + lDat - (int)'0'; break;
				case (byte)'-': lPositive = -1; break;
				case (byte)'+': lPositive = 1; break;
				default:
					// Whitespace is allowed anywhere and ignored; any other byte throws, and a
					// late sign still applies to the whole value.
					if (Array.IndexOf(PDFObject.WHITE_SPACE, lDat) > -1)
						break;
					throw new FormatException();
				}
			}
			return lPositive > 0 ? lRet : -lRet;
		}

		/// <summary>
		/// Override of default
		/// </summary>
		/// <returns>A plain char string of the block</returns>
		public override string ToString ()
		{
			int lLen = Count;
			if (lLen > 0)
			{
				// Each byte maps directly to one char, so only single-byte text reads back as
				// written.
				StringBuilder lRet = new StringBuilder(lLen, lLen);

				for (int i = Start; i <= End; ++i)
				{
					lRet.Append((char)Data[i]);
				}
				return lRet.ToString();
			}
			return "";
		}

		public bool Equals(PDFBlock other)
		{
			// Equality means the same range over the same buffer instance, not equal contents.
			return this.Start == other.Start && this.End == other.End && this.Data == other.Data;
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (obj.GetType() != this.GetType()) return false;
			return Equals((PDFBlock)obj);
		}

		public override int GetHashCode()
		{
			return this.Start ^ this.End ^ this.Data.GetHashCode();
		}
	}
}
