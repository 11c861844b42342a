/*
 * Wraps a stream, or the characters of a PSString copied at one byte each, and returns bytes with
 * a CR LF pair collapsed to the single CR, so ReadLine can end lines at CR, LF or CR LF.
 * m_bCarriageReturn records across calls whether the last byte returned was CR.
 */
using System;
using System.IO;
using System.Text;

using Mirilix.PostScript.PSTypes;

namespace Mirilix.PostScript.Streams
{
	/// <summary>
	/// Stream reader that treats CR, LF and CR LF as line endings.
	/// </summary>
	internal class PSReadStream
	{
		public PSReadStream( Stream pStream )
		{
			m_oStream = pStream;
			m_bCarriageReturn = false;
		}


		public PSReadStream( PSString pString )
		{
			// Each character is cast to a byte, keeping only its low eight bits.
			Byte[] l1_aData = new Byte[ pString.Decoded.Length ];
			for( Int32 l1_nIndex = 0; l1_nIndex < l1_aData.Length; l1_nIndex++ )
			{
				l1_aData[ l1_nIndex ] = ( Byte )pString.Decoded[ l1_nIndex ];
			}
			
			m_oStream = new MemoryStream( l1_aData );
			m_oStream.Position = 0;
		}


		public void Close()
		{
			m_oStream.Close();
		}

		public virtual Int32 ReadByte()
		{
			Int32 l1_nInt = m_oStream.ReadByte();
			// A LF right after a returned CR is skipped by reading the next byte: the bytes 'a' CR
			// LF 'b' come back as 'a', 0x0D, 'b'.
			if( l1_nInt == 0x0A && m_bCarriageReturn )
			{
				l1_nInt = m_oStream.ReadByte();
			}
			if( l1_nInt == 0x0D )
			{
				m_bCarriageReturn = true;
			}
			else
			{
				m_bCarriageReturn = false;
			}

			return l1_nInt;
		}



		/// <summary>
		/// Returns the raw byte and leaves m_bCarriageReturn unchanged, so a later ReadByte still
		/// skips a LF that follows an earlier CR.
		/// </summary>
		public virtual Int32 ReadByteNoEOLCheck()
		{
			return m_oStream.ReadByte();
		}



		public String ReadLine()
		{
			// Returns null only when no stream is held; at end of file it returns the characters
			// read so far, which is empty once input is exhausted.
			if( m_oStream == null )
			{
				return null;
			}

			StringBuilder l1_oStringBuilder = new StringBuilder();
			Int32 l1_nByte = -1;
			while( true )
			{
				l1_nByte = ReadByte();
				switch( l1_nByte )
				{
					// End of File
					case -1:
						if( m_bCarriageReturn )
						{
							m_bCarriageReturn = false;
							continue;
						}
						return l1_oStringBuilder.ToString();

					// Line Feed
					case 0x0A:
						if( m_bCarriageReturn )
						{
							m_bCarriageReturn = false;
							continue;
						}
						return l1_oStringBuilder.ToString();

					// Carriage Return
					case 0x0D:
						// A line ends at CR, and ReadByte then drops the LF of a CR LF pair, so
						// the next line does not start empty.
						m_bCarriageReturn = true;
						return l1_oStringBuilder.ToString();

					default:
						m_bCarriageReturn = false;
						l1_oStringBuilder.Append( ( Char )l1_nByte );
						break;
				}
			} // End While

		} // End ReadLine


		#region Properties
		internal Stream			ReadStream		{ get { return m_oStream; } }
		#endregion Properties


		#region Member Variables
		protected Stream m_oStream;
		protected Boolean m_bCarriageReturn;
		#endregion Member Variables

	} // End class PSReadStream
}
