
/*
 * Decrypts a byte source with a running 16-bit key: each cipher byte is XORed with the key's high
 * byte, then the key advances from that cipher byte, so bytes must be read strictly in order.
 * Stream input seeds the key with 55665, string input with 4330, and DecryptCharString decodes a
 * whole string in one pass.
 */
namespace Mirilix.PostScript.Streams
{
	public class PSEexecReadStream : PSReadStream
	{
		#region MEMBER CONSTANTS
		private const ushort EEXEC_KEY_FILE = 55665;
		private const ushort EEXEC_KEY_STRING = 4330;
		private const int RANDOM_BYTES = 4;
		private const ushort C1 = 52845;
		private const ushort C2 = 22719;
		#endregion

		#region MEMBER VARIABLES
		private ushort m_iR;
		#endregion

		#region CONSTRUCTOR/DECONSTRUCTOR
		public PSEexecReadStream(System.IO.Stream pStream)
			: base(pStream)
		{
			m_iR = EEXEC_KEY_FILE;
		}

		public PSEexecReadStream(PSTypes.PSString pString)
			: base(pString)
		{
			m_iR = EEXEC_KEY_STRING;
		}
		#endregion

		#region MISCELLANEOUS FUNCTIONS
		/// <summary>
		/// Read next byte
		/// </summary>
		/// <returns>-1 if stream is empty.</returns>
		public override int ReadByte()
		{
			int i = m_oStream.ReadByte();

			if (i == -1)
				return -1;

			byte c;
			c = (byte)(i ^ (m_iR >> 8));
			// The key advances from the cipher byte i, not the plain byte c, and the ushort cast
			// keeps it modulo 65536.
			m_iR = (ushort)((i + m_iR) * C1 + C2);

			// A decrypted LF after a CR is dropped by reading again, and its key step has already
			// been applied.
			if (c == '\n' && m_bCarriageReturn)
				return ReadByte();
			else if (c == '\r')
				m_bCarriageReturn = true;
			else
				m_bCarriageReturn = false;

			return c;
		}

		public override int ReadByteNoEOLCheck()
		{
			int i = m_oStream.ReadByte();

			if (i == -1)
				return -1;

			byte c;
			c = (byte)(i ^ (m_iR >> 8));
			m_iR = (ushort)((i + m_iR) * C1 + C2);

			return c;
		}

		public static System.IO.Stream DecryptCharString(PSTypes.PSString pString, int pLenIV)
		{
			ushort iR = EEXEC_KEY_STRING;

			byte[] dataBlock = new byte[pString.Decoded.Length];

			for (int i = 0; i < dataBlock.Length; i++)
			{
				int e;
				byte c;
				e = pString.Decoded[i];
				c = (byte)(e ^ (iR >> 8));
				iR = (ushort)((e + iR) * C1 + C2);
				dataBlock[i] = c;
			}

			System.IO.MemoryStream ms = new System.IO.MemoryStream(dataBlock);
			// Skips pLenIV leading bytes, which still fed the key.
			ms.Position = pLenIV;

			return ms;
		}
		#endregion
	}
}
