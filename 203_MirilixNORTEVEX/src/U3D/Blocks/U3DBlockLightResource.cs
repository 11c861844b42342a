/*
 * Holds a light resource block: attribute flags, light type, colour, attenuation and two spot
 * angles. ParseData and WriteData handle these fields in one fixed order. Create builds an
 * in-memory instance with defaults so that it can be written later.
 */
using System;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlockLightResource : U3DBlock
	{
		internal static U3DBlockLightResource Create(U3DFile pU3DFile )
		{
			return new U3DBlockLightResource( pU3DFile, BLOCK_Light_Resource, null );
		}

		public U3DBlockLightResource( U3DFile pU3DFile, uint pType, IU3DReader pU3DReader ) :
			base( pU3DFile, pType, pU3DReader )
		{
			// A null reader means the block is built in memory rather than parsed, so defaults are
			// set here: an enabled ambient light with the default colour and zero spot angles.
			if( pU3DReader == null )
			{
				Name = String.Empty;
				LightAttributes = LightAttributesType.LightEnabled;
				m_oLightType = LightTypeEnum.Ambient;
				m_oColor = U3DColor.GetDefault();
				Attenuation = null;
				SpotLightInnerAngle = 0;
				SpotLightOuterAngle = 0;
			}
		}

		
		protected override void WriteData()
		{
			WriteString( Name );
			WriteU32( (UInt32) LightAttributes );
			// The light type is stored as a single byte, matching the byte-backed LightTypeEnum
			// that ParseData reads back with ReadU8.
			WriteU8( (Byte) m_oLightType );
			U3DColor.WriteRGBX( m_oColor, this );
			Attenuation.Write( this );
			WriteF32( SpotLightInnerAngle );
			WriteF32( SpotLightOuterAngle );
		}

		protected override void ParseData()
		{
			Name = ReadString();
			LightAttributes = (LightAttributesType) ReadU32();
			m_oLightType = (LightTypeEnum) ReadU8();
			m_oColor = U3DColor.ReadRGBX( this );

			// The attenuation reads itself from this block in its constructor, so it must come
			// between the colour and the spot angles.
			Attenuation = new U3DLightAttenuation( this );
            SpotLightInnerAngle = ReadF32();
            SpotLightOuterAngle = ReadF32();
		}

		public override string ToString()
		{
			return "Block LightResource";
		}

		/// <summary>
		/// Specifies the light's different attributes.
		/// </summary>
		[Flags]
		enum LightAttributesType : uint
		{
			LightEnabled = 0x0001,
			Specular     = 0x0002,
			SpotDecay    = 0x0004,
		}

		/// <summary>
		/// Type of light.
		/// </summary>
		public enum LightTypeEnum : byte
		{
			Ambient     = 0,
			Directional = 1,
			Point       = 2,
			Spot        = 3,
		}

		private LightAttributesType LightAttributes;
		private LightTypeEnum m_oLightType;
		private BBColor4 m_oColor;
		private U3DLightAttenuation Attenuation;
		private float SpotLightInnerAngle;
		private float SpotLightOuterAngle;

		public LightTypeEnum LightType { get { return m_oLightType; } }

		public float Intensity { get { return SpotLightOuterAngle; } }

		public BBColor4 Color { get { return m_oColor; } }
	}
}
