/*
 * Groups a resource's quality factors, inverse quantization and resource parameters into one
 * description, and moves them between a block, a binary writer and JSON. Every operation visits
 * the three parts in the same order: quality factors, inverse quantization, then parameters. The
 * binary read and write depend on that shared order for the bytes to line up.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DResourceDescription
	{
		public U3DQualityFactors QualityFactor { get; private set; }
		public U3DInverseQuantization InverseQuantization { get; private set; }
		public U3DResourceParameters ResourceParameters { get; private set; }

		/// <summary>
		/// Each part reads its own fields straight from the block, so the order of these three
		/// lines fixes the byte layout and must match Write.
		/// </summary>
		public U3DResourceDescription( U3DBlock pU3DBlock )
		{
			QualityFactor = new U3DQualityFactors( pU3DBlock );
			InverseQuantization = new U3DInverseQuantization( pU3DBlock );
			ResourceParameters = new U3DResourceParameters( pU3DBlock );
		}

		public int GetSize()
		{
			int size = 0;
			if( QualityFactor != null )
				size += QualityFactor.GetSize();

			if( InverseQuantization != null )
				size += InverseQuantization.GetSize();

			if( ResourceParameters != null )
				size += ResourceParameters.GetSize();

			return size;
		}

		public U3DResourceDescription()
		{
			QualityFactor = new U3DQualityFactors();
			InverseQuantization = new U3DInverseQuantization();
			ResourceParameters = new U3DResourceParameters();
		}

		public void Write( IU3DWriter writer )
		{
			QualityFactor.Writer( writer );
			InverseQuantization.Write( writer );
			ResourceParameters.Write( writer );
		}

		public void ToJSON( JsonTextWriter writer )
		{
			writer.WriteStartObject();
			QualityFactor.ToJSON( writer );
			InverseQuantization.ToJSON( writer );
			ResourceParameters.ToJSON( writer );
			writer.WriteEndObject();
		}

		/// <summary>
		/// Each part receives the whole object rather than a sub-object, so each must find its own
		/// entry. The parameters part, for example, picks out its own "Resource Parameters" key.
		/// </summary>
		public void FromJson( JObject obj )
		{
			QualityFactor.ParseJson( obj );
			InverseQuantization.ParseJson( obj );
			ResourceParameters.ParseJson( obj );
		}
	}
}
