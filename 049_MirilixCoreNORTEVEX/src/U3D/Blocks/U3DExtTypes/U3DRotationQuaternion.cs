/*
 * Holds a rotation quaternion read from a block, either as four raw floats or in a compressed
 * form, and formats it as "real: i, j, k" for display.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using System;


namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DRotationQuaternion
	{
		public double Real { get; private set; }
		public double I { get; private set; }
		public double J { get; private set; }
		public double K { get; private set; }

		public U3DRotationQuaternion( U3DBlock pU3DBlock )
		{
			Real = pU3DBlock.ReadF32();
			I = pU3DBlock.ReadF32();
			J = pU3DBlock.ReadF32();
			K = pU3DBlock.ReadF32();
		}

		/// <summary>
		/// Only I, J and K are stored, as quantized magnitudes around a prediction of 0. Sign bits
		/// 1 to 3 belong to I, J and K, and bit 0 belongs to the real part, which is rebuilt from
		/// the unit-length rule.
		/// </summary>
		public U3DRotationQuaternion( U3DBlock pU3DBlock, double pInverseQuant, U3DContexts pContextSign, U3DContexts pContextDiff )
		{
			byte signs = pU3DBlock.ReadCompressedU8( pContextSign );
			uint dI = pU3DBlock.ReadCompressedU32( pContextDiff );
			uint dJ = pU3DBlock.ReadCompressedU32( pContextDiff );
			uint dK = pU3DBlock.ReadCompressedU32( pContextDiff );

			I = pU3DBlock.InverseQuantization( 0, ( byte )( ( signs & 0x2 ) >> 1 ), dI, pInverseQuant );
			J = pU3DBlock.InverseQuantization( 0, ( byte )( ( signs & 0x4 ) >> 2 ), dJ, pInverseQuant );
			K = pU3DBlock.InverseQuantization( 0, ( byte )( ( signs & 0x8 ) >> 3 ), dK, pInverseQuant );

			// Example: I=0.6 and J=K=0 give sqrt(1-0.36)=0.8, negated when bit 0 is set. Math.Max
			// keeps a sum that rounding pushes past 1 from producing NaN.
			Real = ( float )( ( 1 - 2 * ( signs & 0x1 ) ) * ( Math.Sqrt( Math.Max( 0.0, 1.0 - ( ( ( I * I + J * J + K * K ) ) ) ) ) ) );
		}

		public override string ToString()
		{
			string str = "";
			str = Real.ToString() + ": " + I.ToString() + ", " + J.ToString() + ", " + K.ToString();

			return str;
		}
	}
}
