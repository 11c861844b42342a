/*
 * Describes one texture layer of a material: its name, intensity, blending, mapping mode, two 4x4
 * transforms and repeat flags, carried through a block, a binary writer and JSON. The block
 * constructor and Write use the same field order, which is the byte layout. JSON is keyed by
 * property name, so its order is free. GetSize adds up the binary length from the same fields.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DTextureInformation
	{
		public enum BlendFunctionType : byte
		{
			Multiple = 0,
			Add = 1,
			Replace = 2,
			Blend = 3,
		}

		public enum BlendSourceType : byte
		{
			Alpha = 0,
			Blending = 1,
		}

		public enum TextureModeType : byte
		{
			TM_NONE,
			TM_PLANAR,
			TM_CYLINDRICAL,
			TM_SPHERICAL,
			TM_REFLECTION,
			TriPlanar
		}

		/// <summary>
		/// Each bit enables repeating along one texture direction. Both bits set means repeat in
		/// both directions, and zero means neither.
		/// </summary>
		[System.Flags]
		public enum TextureRepeatType : byte
		{
			FirstDirection  = 0x01,
			SecondDirection = 0x02,
		}

		public string Name { get; set; }
		public float Intensity { get; set; }
		public BlendFunctionType BlendFunction { get; set; }
		public BlendSourceType BlendSource { get; set; }
		public float BlendConstant { get; set; }
		public TextureModeType TextureMode { get; set; }
		public BBMatrix44 TextureTransform { get; set; }
		public BBMatrix44 TextureWrapTransform { get; set; }
		public TextureRepeatType TextureRepeat { get; set; }

		/// <summary>
		/// Defaults for a newly built layer: full intensity, blending with constant 0.5, no texture
		/// mode, identity transforms, and repeat in both directions.
		/// </summary>
		public U3DTextureInformation( string pName )
		{
			Name = pName;
			Intensity = 1.0f;
			BlendFunction = BlendFunctionType.Blend;
			BlendSource = BlendSourceType.Blending;
			BlendConstant = 0.5f;
			TextureMode = TextureModeType.TM_NONE;
			TextureTransform = BBMatrix44.Identity;
			TextureWrapTransform = BBMatrix44.Identity;
			TextureRepeat = TextureRepeatType.FirstDirection | TextureRepeatType.SecondDirection;
		}

		/// <summary>
		/// Read order: name, intensity, blend function, blend source, blend constant, mode, texture
		/// transform, wrap transform, repeat. Each enum comes from one byte, and a byte outside the
		/// enum's named values is kept as is.
		/// </summary>
		public U3DTextureInformation( U3DBlock pU3DBlock )
		{
			Name							= pU3DBlock.ReadString();
			Intensity						= pU3DBlock.ReadF32();
			BlendFunction					= ( BlendFunctionType )pU3DBlock.ReadU8();
			BlendSource						= ( BlendSourceType )pU3DBlock.ReadU8();
			BlendConstant					= pU3DBlock.ReadF32();
			TextureMode						= ( TextureModeType )pU3DBlock.ReadU8();
			TextureTransform				= U3DMatrix.Read( pU3DBlock );
			TextureWrapTransform			= U3DMatrix.Read( pU3DBlock );
			TextureRepeat					= ( TextureRepeatType )pU3DBlock.ReadU8();
		}

		public void Write( IU3DWriter writer )
		{
			writer.WriteString( Name );
			writer.WriteF32( Intensity );
			writer.WriteU8( ( byte )BlendFunction );
			writer.WriteU8( ( byte )BlendSource );
			writer.WriteF32( BlendConstant );
			writer.WriteU8( ( byte )TextureMode );
			U3DMatrix.Write( TextureTransform, writer );
			U3DMatrix.Write( TextureWrapTransform, writer );
			writer.WriteU8( ( byte )TextureRepeat );
		}

		public void ToJSON( JsonTextWriter writer )
		{
			writer.WriteStartObject();
			writer.WritePropertyValue( "Name", Name );
			writer.WritePropertyValue( "Intensity", Intensity );
			writer.WritePropertyValue( "Blend Function", BlendFunction );
			writer.WritePropertyValue( "Blend Source", BlendSource );
			writer.WritePropertyValue( "Blend Constant", BlendConstant );
			writer.WritePropertyValue( "Texture Mode", TextureMode );
			writer.WritePropertyValue( "Texture Repeat", TextureRepeat );
			U3DMatrix.ToJSON( "Texture Transform", TextureTransform, writer );
			U3DMatrix.ToJSON( "Texture Wrap Transform", TextureWrapTransform, writer );
			writer.WriteEndObject();
		}

		/// <summary>
		/// The enum properties are read as unsigned numbers and narrowed to a byte. The JSON must
		/// therefore hold them as numbers rather than as names.
		/// </summary>
		public void ParseJson( JObject obj )
		{
			Name = ( string )obj["Name"];
			Intensity = ( float )( float )obj["Intensity"];
			BlendFunction = ( BlendFunctionType )( byte )( uint )obj["Blend Function"];
			BlendSource = ( BlendSourceType )( byte )( uint )obj["Blend Source"];
			BlendConstant = ( float )( float )obj["Blend Constant"];
			TextureMode = ( TextureModeType )( byte )( uint )obj["Texture Mode"];
			TextureRepeat = ( TextureRepeatType )( byte )( uint )obj["Texture Repeat"];
			TextureTransform = U3DMatrix.FromJSON( ( JArray )obj["Texture Transform"] );
			TextureWrapTransform = U3DMatrix.FromJSON( ( JArray )obj["Texture Wrap Transform"] );
		}

		/// <summary>
		/// Example: a three-character name gives 2 + 3 + 11 + 96 + 1 = 113. The 96 covers both
		/// transforms together.
		/// </summary>
		public int GetSize()
		{
			var size = 2; //two uint8's
			if( Name != null )
				size += Name.Length;

			size += 11; //two single-precision floats & three uint8's

			//texture transforms
			size += 96;

			size += 1; //textureRepeat uint8

			return size;
		}
	}
}
