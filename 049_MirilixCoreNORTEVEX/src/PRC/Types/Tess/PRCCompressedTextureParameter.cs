/*
 * Parses a compressed texture parameter block into a byte buffer, a reference list, a tolerance
 * and a float array. It also keeps a bit cursor over that buffer. Read fills every field in stream
 * order and attaches a BinaryReader to the buffer. ReadBool then pulls bits from it one at a time,
 * so ReadBool only works on an instance returned by Read.
 */
using System.IO;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
	//Texture appearance cache for tesselation
	public class PRCCompressedTextureParameter
	{
		//FIELDS
		public uint BinaryDataCount { get; private set; }
		
	    public byte[] BinaryData { get; private set; }
	    
		/// <summary>
		/// Read from the stream right after the byte buffer and kept as read; nothing in this class
		/// uses it.
		/// </summary>
		public uint LastIntegerUsedBitCount { get; private set; }
		
        public uint ReferenceCount { get; private set; }
	    public uint[] References { get; private set; }

	    public double ParametersTolerance { get; private set; }
		// array of floats
	    public float[] Parameters { get; private set; }

		//private fields used for bit to bool conversion
	    private BinaryReader m_oBinaryReader = null;
	    /// <summary>
	    /// Holds the byte currently being consumed; ReadBool shifts it left after each bit, so the
	    /// next bit to return is always its top bit.
	    /// </summary>
	    private byte m_BufferByte = 0;
	    /// <summary>
	    /// How many unread bits remain in the buffered byte; zero makes ReadBool load the next
	    /// byte.
	    /// </summary>
	    private uint m_iBitsLeft = 0;

		//METHODS
		//constructor
		public PRCCompressedTextureParameter()
		{
			this.m_oBinaryReader = null;
		}

		//read a bit as a boolean
		public bool ReadBool()
		{
			// With no bits left, one byte is taken from the buffer reader; past the end of the
			// buffer BinaryReader throws EndOfStreamException.
			if( this.m_iBitsLeft == 0 )
			{
				this.m_BufferByte = this.m_oBinaryReader.ReadByte();
				this.m_iBitsLeft = 8;
			}

			// Bits come out most significant first: a byte of 0xA0 yields true, false, true, then
			// five falses.
			bool returnBool = ( ( this.m_BufferByte >> 7 ) > 0 );
			this.m_BufferByte <<= 1;
			--this.m_iBitsLeft;

			return returnBool;
		}

		//STATICS
		internal static PRCCompressedTextureParameter Read( PRCReader prcReader )
		{
			prcReader.Indent( "CompressedTextureParameter" );

			PRCCompressedTextureParameter p = new PRCCompressedTextureParameter();

			p.BinaryDataCount = prcReader.ReadUnsignedInteger( "BinaryDataCount" );
			// The stream gives the size in 4-byte units, so a stored 3 becomes 12 bytes to read.
			p.BinaryDataCount *= 4;
			p.BinaryData = new byte[p.BinaryDataCount];
			for( int i = 0; i < p.BinaryDataCount; ++i )
			{
				p.BinaryData[i] = PRCReader.ReverseBits( prcReader.ReadCharacter() );
			}
			prcReader.WriteString( "read " + p.BinaryDataCount + " bytes" );

			p.LastIntegerUsedBitCount = prcReader.ReadUnsignedInteger( "LastIntegerUsedBitCount" );

			// The reader wraps the finished byte array, so ReadBool sees the bytes after
			// ReverseBits has been applied.
			MemoryStream ms = new MemoryStream( p.BinaryData );
			p.m_oBinaryReader = new BinaryReader( ms );

			p.ReferenceCount = prcReader.ReadUnsignedInteger( "ReferenceCount" );
			p.References = new uint[p.ReferenceCount];
			for( int i = 0; i < p.ReferenceCount; ++i )
			{
				p.References[i] = prcReader.ReadNumberOfBitsThenUnsignedInteger();
			}
			prcReader.WriteString( "read " + p.ReferenceCount + " references" );

			p.ParametersTolerance = prcReader.ReadDouble( "ParametersTolerance" );

			uint parameterCount = prcReader.ReadUnsignedInteger( "ParameterArraySize" );
			p.Parameters = new float[parameterCount];
			for( uint i = 0; i < parameterCount; ++i )
			{
				p.Parameters[i] = prcReader.ReadFloatAsBytes();
			}
			
			prcReader.Dedent( "CompressedTextureParameter" );

			return p;
		}
	}

}
