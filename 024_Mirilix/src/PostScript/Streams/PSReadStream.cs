/*
 * Reads a byte stream, or a PostScript string copied into memory, byte by byte or as lines ending
 * at CR, LF or CR LF, and m_bCarriageReturn carries a just-read CR across calls. ReadLine goes
 * through the virtual ReadByte, so a subclass's decoding applies to lines too.
 */
using System.IO;
using System.Text;
using Mirilix.PostScript.PSTypes;

namespace Mirilix.PostScript.Streams
{
	public class PSReadStream
	{
		protected System.IO.Stream m_oStream;
		protected bool m_bCarriageReturn;
		public PSReadStream(System.IO.Stream pStream)
		{
			m_oStream = pStream;
			m_bCarriageReturn = false;
		}

		public PSReadStream(PSTypes.PSString pString)
		{
			byte[] buffer = new byte[pString.Decoded.Length];

			for (int i = 0; i < buffer.Length; i++)
				buffer[i] = (byte)(pString.Decoded[i]);

			m_oStream = new MemoryStream(buffer);
			m_oStream.Position = 0;
		}
		#region stream reading properties



		public Stream Stream
		{
			get
			{
				return m_oStream;
			}
		}
		#endregion
		#region stream reading functions

		/// <summary>
		/// Read next byte
		/// </summary>
		/// <returns>-1 if stream is empty.</returns>
		public virtual int ReadByte()
		{
			int c;
			c = m_oStream.ReadByte();

			// Drops the LF of a CR LF pair.
			if (c == '\n' && m_bCarriageReturn)
				c = m_oStream.ReadByte();
			if (c == '\r')
				m_bCarriageReturn = true;
			else
				m_bCarriageReturn = false;

			return c;
		}

		public virtual int ReadByteNoEOLCheck()
		{
			return m_oStream.ReadByte();
		}

		public string ReadLine()
		{
			if (m_oStream == null)
				return null;

			StringBuilder s = new StringBuilder();
			int i = -1;
			while (true)
			{
				i = ReadByte();

				if (i == -1 || i == '\n')
				{
					// After a CR, an LF or end of stream is skipped and reading goes on, and a
					// repeated -1 then ends the line.
					if (m_bCarriageReturn)
					{
						m_bCarriageReturn = false;
						continue;
					}
					else
						break;
				}
				else if (i == '\r')
				{
					m_bCarriageReturn = true;
					break;
				}
				else
				{
					m_bCarriageReturn = false;
					s.Append((char)i);
				}
			}

			return s.ToString();
		}
		#endregion
	}
}
