/*
 * Reads and writes the file header block, which holds the version, profile flags, declaration
 * size, total file size, character encoding and an optional units scale. ParseData and WriteData
 * handle the fields in the same order. The parameterless constructor prepares a header for writing
 * with a fixed data size of 24 bytes.
 */
using System;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlockHeader : U3DBlock
	{
		public U3DBlockHeader( U3DFile pU3DFile, uint pType, IU3DReader pU3DReader ) :
			base( pU3DFile, pType, pU3DReader )
		{
		}

		public U3DBlockHeader() :
			base( 0x00443355u )
		{
			m_iCharEncoding = 106;
			// The 24 bytes are 2 + 2 for the versions, 4 for the profile, 4 for the declaration
			// size, 8 for the file size and 4 for the encoding, so no units scale is counted.
			m_iDataSize = 24;
		}

		[Flags]
		public enum ProfileIdentiferFlags : uint
		{
			ExtensibleProfile = 0x00000002,
			NoCompressionMode = 0x00000004,
			DefindedUnits     = 0x00000008,
		}

		private Int16 m_iMajorVersion;
		private Int16 m_iMinorVersion;
		private ProfileIdentiferFlags m_iProfileIdentifer;
        private uint m_uiDeclarationSize;
        private UInt64 m_iFileSize;
        private uint m_iCharEncoding;
        private Double m_rUnitsScale;

		protected override void ParseData()
		{
			m_iMajorVersion = ReadI16();
			m_iMinorVersion = ReadI16();

			// Only major version zero passes without a log message, and the rest of the header is
			// parsed in every case.
			if (m_iMajorVersion < 0)
			{
				Logging.Err("Invalid negitive U3D Version: " + m_iMajorVersion.ToString() + "." + m_iMinorVersion.ToString());
			}
			else if( m_iMajorVersion > 0 )
			{
                Logging.MsgSilent( "Newer version of U3D : " + m_iMajorVersion.ToString() + "." + m_iMinorVersion.ToString() );
			}

			m_iProfileIdentifer = (ProfileIdentiferFlags) ReadU32();
            m_uiDeclarationSize = ReadU32();
			m_iFileSize = ReadU64();
			m_iCharEncoding = ReadU32();
            if (m_iCharEncoding != 106)
            {
                Logging.DoMessageDebug("U3D different CharactorEncoding :" + m_iCharEncoding);
            }
			// Any bytes beyond the fixed 24 mean an 8-byte units scale follows; otherwise the
			// scale stays 0.
			if( m_iDataSize > 24 )
			{
				m_rUnitsScale = ReadF64();
			}
		}

		/// <summary>
		/// The size the whole file.
		/// </summary>
		public UInt64 FileSize { get { return m_iFileSize; } set {m_iFileSize = value;} }

		public float Scale { get { return (float) m_rUnitsScale; } }

		public override string ToString()
		{
			return "Block Header";
		}

		protected override void WriteData()
		{
			WriteI16( m_iMajorVersion );
			WriteI16( m_iMinorVersion );
			WriteU32( (uint) m_iProfileIdentifer );

            WriteU32(m_uiDeclarationSize);
			WriteU64( m_iFileSize );
			WriteU32( m_iCharEncoding );
			if( ( m_iProfileIdentifer & ProfileIdentiferFlags.DefindedUnits ) != 0 )
			{
				WriteF64(m_rUnitsScale);
			}
		}
	}
}
