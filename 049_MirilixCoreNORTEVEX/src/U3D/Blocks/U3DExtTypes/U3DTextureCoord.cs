/*
 * A four-component texture coordinate that can be written raw as four floats or quantized as a
 * signed difference from a predicted coordinate. It also supports addition, interpolation and
 * tolerance-based equality. The quantized constructor and the quantized Write are a pair: both use
 * sign bits 0 to 3 for U, V, S and T, in that order, with the same contexts. The caller must
 * therefore pass the same prediction, step and contexts on both sides.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DTextureCoord : IEqualityComparer< U3DTextureCoord >
	{
		public double U;
		public double V;
		public double S;
		public double T;

		public U3DTextureCoord()
		{
			U = 0.0;
			V = 0.0;
			S = 0.0;
			T = 0.0;
		}

		public U3DTextureCoord( double u, double v, double s, double t )
		{
			U = u;
			V = v;
			S = s;
			T = t;
		}

		public void Write( IU3DWriter writer )
		{
			writer.WriteF32( ( float )U );
			writer.WriteF32( ( float )V );
			writer.WriteF32( ( float )S );
			writer.WriteF32( ( float )T );
		}

		public U3DTextureCoord( U3DBlock pU3DBlock )
		{
			U = pU3DBlock.ReadF32();
			V = pU3DBlock.ReadF32();
			S = pU3DBlock.ReadF32();
			T = pU3DBlock.ReadF32();
		}

		/// <summary>
		/// Each component is the prediction moved by its magnitude times pInverseQuant, in the
		/// direction its sign bit gives. The sign byte is read first, then U, V, S and T.
		/// </summary>
		public U3DTextureCoord( U3DBlock pU3DBlock, U3DTextureCoord pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxU, U3DContexts pCxV, U3DContexts pCxS, U3DContexts pCxT )
		{
			byte sign = pU3DBlock.ReadCompressedU8( pCxSign );
			uint dU = pU3DBlock.ReadCompressedU32( pCxU );
			uint dV = pU3DBlock.ReadCompressedU32( pCxV );
			uint dS = pU3DBlock.ReadCompressedU32( pCxS );
			uint dT = pU3DBlock.ReadCompressedU32( pCxT );
			U = pU3DBlock.InverseQuantization( pPrediction.U, ( byte )( ( sign & 0x1 ) ), dU, pInverseQuant );
			V = pU3DBlock.InverseQuantization( pPrediction.V, ( byte )( ( sign & 0x2 ) >> 1 ), dV, pInverseQuant );
			S = pU3DBlock.InverseQuantization( pPrediction.S, ( byte )( ( sign & 0x4 ) >> 2 ), dS, pInverseQuant );
			T = pU3DBlock.InverseQuantization( pPrediction.T, ( byte )( ( sign & 0x8 ) >> 3 ), dT, pInverseQuant );
		}

		public void Write( U3DBlock pU3DBlock, U3DTextureCoord pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxU, U3DContexts pCxV, U3DContexts pCxS, U3DContexts pCxT )
		{
			byte signs = 0;
			float dU = 0, dV = 0, dS = 0, dT = 0;

			// Example: U=0.3 with prediction 0.1 and step 0.05 gives dU=4 and leaves the sign bit
			// clear. U=0.0 would give -2, which sets bit 0x1 and writes 2.
			dU = (float)((U - pPrediction.U) / pInverseQuant);
			dV = (float)((V - pPrediction.V) / pInverseQuant);
			dS = (float)((S - pPrediction.S) / pInverseQuant);
			dT = (float)((T - pPrediction.T) / pInverseQuant);

			if (dU < 0)
			{
				signs |= 0x1;
				dU *= -1;
			}
			if (dV < 0)
			{
				signs |= 0x2;
				dV *= -1;
			}
			if (dS < 0)
			{
				signs |= 0x4;
				dS *= -1;
			}
			if (dT < 0)
			{
				signs |= 0x8;
				dT *= -1;
			}

			pU3DBlock.WriteCompressedU8(pCxSign, signs);
			// Adding 0.5 before the cast rounds each magnitude to the nearest step.
			pU3DBlock.WriteCompressedU32(pCxU, (uint)(dU + 0.5f));
			pU3DBlock.WriteCompressedU32(pCxV, (uint)(dV + 0.5f));
			pU3DBlock.WriteCompressedU32(pCxS, (uint)(dS + 0.5f));
			pU3DBlock.WriteCompressedU32(pCxT, (uint)(dT + 0.5f));
		}

		public override string ToString()
		{
			string str = "";
			str = "U: " + U.ToString()
				+ "  V: " + V.ToString()
				+ "  S: " + S.ToString()
				+ "  T: " + T.ToString();

			return str;
		}

		public static U3DTextureCoord operator +( U3DTextureCoord tc1, U3DTextureCoord tc2 )
		{
			return new U3DTextureCoord()
			{
				U = tc1.U + tc2.U,
				V = tc1.V + tc2.V,
				S = tc1.S + tc2.S,
				T = tc1.T + tc2.T
			};
		}

		/// <summary>
		/// t=0 returns tc1, t=1 returns tc2, and t=0.5 gives the midpoint of each component. Values
		/// of t outside 0 to 1 extrapolate.
		/// </summary>
		static internal U3DTextureCoord Lerp( U3DTextureCoord tc1, U3DTextureCoord tc2, double t )
		{
			return new U3DTextureCoord()
			{
				U = tc1.U * ( 1 - t ) + tc2.U * t,
				V = tc1.V * ( 1 - t ) + tc2.V * t,
				S = tc1.S * ( 1 - t ) + tc2.S * t,
				T = tc1.T * ( 1 - t ) + tc2.T * t
			};
		}

		/// <summary>
		/// Null, or any object that is not a U3DTextureCoord, compares unequal. Otherwise all four
		/// components are compared within DoubleComparer.Precision.
		/// </summary>
		public override bool Equals( object obj )
		{
			U3DTextureCoord other = obj as U3DTextureCoord;
			return other != null && this.Equals( this, other );
		}

		public override int GetHashCode()
		{
			return GetHashCode( this );
		}

		public bool Equals( U3DTextureCoord x, U3DTextureCoord y )
		{
			return DoubleComparer.Equals( x.U, y.U, DoubleComparer.Precision )
				&& DoubleComparer.Equals( x.V, y.V, DoubleComparer.Precision )
				&& DoubleComparer.Equals( x.S, y.S, DoubleComparer.Precision )
				&& DoubleComparer.Equals( x.T, y.T, DoubleComparer.Precision );
		}

		/// <summary>
		/// Sums the four component hashes, so coordinates holding the same values in a different
		/// order hash alike.
		/// </summary>
		public int GetHashCode( U3DTextureCoord obj )
		{
			return obj.U.GetHashCode()
				+ obj.V.GetHashCode()
				+ obj.S.GetHashCode()
				+ obj.T.GetHashCode();
		}
	}
}
