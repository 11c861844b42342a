/*
 * Describes one shading entry: a flags word, a list of texture-coordinate dimensions and an
 * original shading ID, carried through a block, a binary writer and JSON. The binary form is the
 * attributes, a count, that many dimension values, then the ID. GetSize must agree with what Write
 * emits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DShadingDescription
	{
		/// <summary>
		/// Both is Diffuse and Specular together. Testing for either bit therefore needs a mask or
		/// HasFlag rather than equality.
		/// </summary>
		[Flags]
		public enum ShadingFlags : uint
		{
			None = 0,
			Diffuse = 1,
			Specular = 2,
			Both = 3,
			MaterialID = 4,
			ShaderAttrib = 8,
		}

		public U3DShadingDescription( U3DBlock pU3DBlock )
		{
			Attributes = ( ShadingFlags ) pU3DBlock.ReadU32();

			// The count comes before the values so the reader knows how many follow; Write emits
			// the list's Count in the same place.
			uint dimensionCount = pU3DBlock.ReadU32();
			TextureCoordDimensions = new List< uint >();
			for( int i = 0; i < dimensionCount; i++ )
				TextureCoordDimensions.Add( pU3DBlock.ReadU32() );

			OriginalShadingID = pU3DBlock.ReadU32();
		}

		public U3DShadingDescription()
		{
			Attributes = ShadingFlags.None;
			TextureCoordDimensions = new List< uint >( 0 );
			OriginalShadingID = 1;
		}


		public void Write( IU3DWriter writer )
		{
			writer.WriteU32( ( uint )Attributes );

			var dimensionCount = TextureCoordDimensions.Count;
			writer.WriteU32( ( uint )dimensionCount );

			for( int i = 0; i < dimensionCount; i++ )
				writer.WriteU32( TextureCoordDimensions[i] );

			writer.WriteU32( OriginalShadingID );
		}

		public void ToJSON( JsonTextWriter writer )
		{
			writer.WriteStartObject();
			writer.WritePropertyValue( "Attributes", Attributes );
			writer.WritePropertyValue( "Original Shading ID", OriginalShadingID );
			writer.WritePropertyName( "Texture Coord Dimensions" );
			writer.WriteStartArray();
			// Switches indentation off so the array prints on one line. Afterwards it sets
			// Indented, whatever the writer's setting was before.
			writer.Formatting = Formatting.None;
			foreach( var i in TextureCoordDimensions )
				writer.WriteValue( i );
			writer.WriteEndArray();
			writer.Formatting = Formatting.Indented;
			writer.WriteEndObject();
		}

		public void ParseJson( JObject obj )
		{
			Attributes = ( ShadingFlags )( uint )obj["Attributes"];
			OriginalShadingID = ( uint )obj["Original Shading ID"];
			TextureCoordDimensions = ( ( JArray )obj["Texture Coord Dimensions"] ).Select( t => ( uint )t ).ToList();
		}

		public ShadingFlags Attributes { get; set; }
		public List< uint > TextureCoordDimensions { get; set; }
		public uint OriginalShadingID { get; set; }

		/// <summary>
		/// Example: two dimensions give 12 + 2*4 = 20 bytes.
		/// </summary>
		public int GetSize()
		{
			var size = 12; //three uInt32's

			if( TextureCoordDimensions != null )
				size += TextureCoordDimensions.Count * 4; //count of uInt32

			return size;
		}
	}
}
