/*
 * Holds the three normal-handling floats of a resource and carries them through binary reads and
 * writes and a nested JSON object. The block constructor and Write use the same order (crease,
 * update, tolerance), and that order is the byte layout.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DResourceParameters
	{
		public float NormalCreaseParameter { get; set; }
		public float NormalUpdateParameter { get; set; }
		public float NormalToleranceParameter { get; set; }

		public U3DResourceParameters( U3DBlock pU3DBlock )
		{
			NormalCreaseParameter = pU3DBlock.ReadF32();
			NormalUpdateParameter = pU3DBlock.ReadF32();
			NormalToleranceParameter = pU3DBlock.ReadF32();
		}

		/// <summary>
		/// Defaults for a resource that is built rather than read: the crease parameter is 0.9 and
		/// the other two are 0.
		/// </summary>
		public U3DResourceParameters()
		{
			NormalCreaseParameter = 0.9f;
			NormalUpdateParameter = 0.0f;
			NormalToleranceParameter = 0.0f;
		}

		/// <summary>
		/// Three 4-byte floats make a fixed 12 bytes, whatever their values.
		/// </summary>
		public int GetSize()
		{
			return 12;
		}

		public void Write( IU3DWriter writer )
		{
			writer.WriteF32( NormalCreaseParameter );
			writer.WriteF32( NormalUpdateParameter );
			writer.WriteF32( NormalToleranceParameter );
		}

		public void ToJSON( JsonTextWriter writer )
		{
			writer.WritePropertyName( "Resource Parameters" );
			writer.WriteStartObject();
			writer.WritePropertyValue( "Normal Crease Parameter", NormalCreaseParameter );
			writer.WritePropertyValue( "Normal Update Parameter", NormalUpdateParameter );
			writer.WritePropertyValue( "Normal Tolerance Parameter", NormalToleranceParameter );
			writer.WriteEndObject();
		}

		/// <summary>
		/// Steps into the nested object that ToJSON writes. The obj passed in must therefore be the
		/// parent that holds the "Resource Parameters" key, not the nested object itself.
		/// </summary>
		public void ParseJson( JObject obj )
		{
			obj = ( JObject )obj["Resource Parameters"];
			NormalCreaseParameter = ( float )( float )obj["Normal Crease Parameter"];
			NormalUpdateParameter = ( float )( float )obj["Normal Update Parameter"];
			NormalToleranceParameter = ( float )( float )obj["Normal Tolerance Parameter"];
		}
	}
}
