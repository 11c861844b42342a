/*
 * Reads and writes 3D vectors for blocks, either as three raw floats or as quantized differences
 * from a predicted vector, and also reads a raw four-float vector. The quantized writes and reads
 * share one layout: a sign byte (bit 0x1 for X, 0x2 for Y, 0x4 for Z) followed by the X, Y and Z
 * magnitudes. A reader must use the same prediction, step and contexts as the writer.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public static class U3DVector
	{
		public static void WriteU3DVector3( BBVector3 vector, IU3DWriter writer )
		{
			writer.WriteF32( ( float )vector.X );
			writer.WriteF32( ( float )vector.Y );
			writer.WriteF32( ( float )vector.Z );
		}

		/// <summary>
		/// Any NaN component is replaced by 0, so raw NaN floats never reach the returned vector.
		/// </summary>
		public static BBVector3 ReadU3DVector3( U3DBlock pU3DBlock )
		{
			float x = pU3DBlock.ReadF32();
			if( float.IsNaN( x ) )
				x = 0;

			float y = pU3DBlock.ReadF32();
			if( float.IsNaN( y ) )
				y = 0;

			float z = pU3DBlock.ReadF32();
			if( float.IsNaN( z ) )
				z = 0;

			return new BBVector3( x, y, z );
		}

		/// <summary>
		/// Uses the one position context for all three axes, matching the read overload that takes
		/// a single position context.
		/// </summary>
		public static void WriteU3DVector3( BBVector3 vector, U3DBlock pU3DBlock, BBVector3 pPrediction, float pInverseQuant, U3DContexts pContextSign, U3DContexts pContextsPosition )
		{
			WriteU3DVector3( vector, pU3DBlock, pPrediction, pInverseQuant, pContextSign, pContextsPosition, pContextsPosition, pContextsPosition );
		}

		public static void WriteU3DVector3( BBVector3 vector, U3DBlock pU3DBlock, BBVector3 pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxPosX, U3DContexts pCxPosY, U3DContexts pCxPosZ )
		{
			byte signs = 0;
			float dX = 0, dY = 0, dZ = 0;

			// Example: X=1.0 with prediction 0.5 and step 0.1 gives dX=5 and no sign bit. X=0.2
			// gives -3, which sets 0x1 and writes 3.
			dX = ( float )( ( vector.X - pPrediction.X ) / pInverseQuant );
			dY = ( float )( ( vector.Y - pPrediction.Y ) / pInverseQuant );
			dZ = ( float )( ( vector.Z - pPrediction.Z ) / pInverseQuant );

			if( dX < 0 )
			{
				signs |= 0x1;
				dX *= -1;
			}
			if( dY < 0 )
			{
				signs |= 0x2;
				dY *= -1;
			}
			if( dZ < 0 )
			{
				signs |= 0x4;
				dZ *= -1;
			}

			pU3DBlock.WriteCompressedU8( pCxSign, signs );
			// Adding 0.5 before the unsigned cast rounds each magnitude to the nearest step.
			pU3DBlock.WriteCompressedU32( pCxPosX, ( uint )( dX + 0.5f ) );
			pU3DBlock.WriteCompressedU32( pCxPosY, ( uint )( dY + 0.5f ) );
			pU3DBlock.WriteCompressedU32( pCxPosZ, ( uint )( dZ + 0.5f ) );
		}

		public static BBVector3 ReadU3DVector3( U3DBlock pU3DBlock, BBVector3 pPrediction, float pInverseQuant, U3DContexts pContextSign, U3DContexts pContextsPosition )
		{
			byte sign = pU3DBlock.ReadCompressedU8( pContextSign );
			uint ulX = pU3DBlock.ReadCompressedU32( pContextsPosition );
			uint ulY = pU3DBlock.ReadCompressedU32( pContextsPosition );
			uint ulZ = pU3DBlock.ReadCompressedU32( pContextsPosition );

			var dX = pU3DBlock.InverseQuantization( pPrediction.X, ( byte )( ( sign & 0x1 ) ), ulX, pInverseQuant );
			var dY = pU3DBlock.InverseQuantization( pPrediction.Y, ( byte )( ( sign & 0x2 ) >> 1 ), ulY, pInverseQuant );
			var dZ = pU3DBlock.InverseQuantization( pPrediction.Z, ( byte )( ( sign & 0x4 ) >> 2 ), ulZ, pInverseQuant );

			return new BBVector3( dX, dY, dZ );
		}

		public static BBVector3 ReadU3DVector3( U3DBlock pU3DBlock, BBVector3 pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxPosX, U3DContexts pCxPosY, U3DContexts pCxPosZ )
		{
			byte sign = pU3DBlock.ReadCompressedU8( pCxSign );
			uint ulX = pU3DBlock.ReadCompressedU32( pCxPosX );
			uint ulY = pU3DBlock.ReadCompressedU32( pCxPosY );
			uint ulZ = pU3DBlock.ReadCompressedU32( pCxPosZ );

			// Each magnitude becomes a signed long so it can be negated when its sign bit is set.
			// It is then scaled by pInverseQuant and added to the prediction, without going
			// through InverseQuantization.
			var x = pPrediction.X + ( ( ( sign & 0x1 ) > 0 ) ? -( long )ulX : ( long )ulX ) * pInverseQuant;
			var y = pPrediction.Y + ( ( ( sign & 0x2 ) > 0 ) ? -( long )ulY : ( long )ulY ) * pInverseQuant;
			var z = pPrediction.Z + ( ( ( sign & 0x4 ) > 0 ) ? -( long )ulZ : ( long )ulZ ) * pInverseQuant;
			return new BBVector3( x, y, z );
		}

		/// <summary>
		/// The stream stores W first, so it is read first but passed last to the constructor.
		/// </summary>
		public static BBVector4 ReadVector4( U3DBlock pU3DBlock )
		{
			float w = pU3DBlock.ReadF32();
			float x = pU3DBlock.ReadF32();
			float y = pU3DBlock.ReadF32();
			float z = pU3DBlock.ReadF32();
			return new BBVector4( x, y, z, w );
		}
	}
}
