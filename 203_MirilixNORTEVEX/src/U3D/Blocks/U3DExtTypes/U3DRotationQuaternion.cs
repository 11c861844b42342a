using Mirilix.NORTEVEX.U3D.Blocks.Compression;
using System;
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	/// <summary>
	/// A rotation quaternion, read either as four raw floats or as a compressed record of three
	/// quantized imaginary parts plus a sign byte.
	/// </summary>
	public class U3DRotationQuaternion
	{
		/// <summary>
		/// Gets the real component of this quaternion
		/// </summary>
		public double Real
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the imaginary component of this quaternion
		/// </summary>
		public double I
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the imaginary component of this quaternion
		/// </summary>
		public double J
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the imaginary component of this quaternion
		/// </summary>
		public double K
		{
			get;
			private set;
		}
		/// <summary>
		/// Construct a U3DRotationQuaternion object
		/// </summary>
		/// <param name="pU3DBlock">The block being read from</param>
		public U3DRotationQuaternion(U3DBlock pU3DBlock)
		{
			this.Real = (double)pU3DBlock.ReadF32();
			this.I = (double)pU3DBlock.ReadF32();
			this.J = (double)pU3DBlock.ReadF32();
			this.K = (double)pU3DBlock.ReadF32();
		}
		/// <summary>
		/// Construct a u3dinterface rotation quaternion from a buffer in a U3DBlock at the stream's current read position
		/// </summary>
		/// <param name="pU3DBlock">The block with the data to read</param>
		/// <param name="pInverseQuant">The inverse quantization factor</param>
		/// <param name="pContextSign">The context object for the sign bits</param>
		public U3DRotationQuaternion(U3DBlock pU3DBlock, double pInverseQuant, U3DContexts pContextSign, U3DContexts pContextDiff)
		{
			// Bit 0 of the sign byte gives the sign of the real part; bits 1 to 3 give the signs
			// of I, J and K.
			byte signs = pU3DBlock.ReadCompressedU8(pContextSign);
			uint diffI = pU3DBlock.ReadCompressedU32(pContextDiff);
			uint diffJ = pU3DBlock.ReadCompressedU32(pContextDiff);
			uint diffK = pU3DBlock.ReadCompressedU32(pContextDiff);
			// The imaginary parts are predicted from zero, so each difference is the whole
			// quantized value.
			this.I = pU3DBlock.InverseQuantization(0.0, (byte)((signs & 2) >> 1), diffI, pInverseQuant);
			this.J = pU3DBlock.InverseQuantization(0.0, (byte)((signs & 4) >> 2), diffJ, pInverseQuant);
			this.K = pU3DBlock.InverseQuantization(0.0, (byte)((signs & 8) >> 3), diffK, pInverseQuant);
			// The real part is not stored; it is rebuilt from unit length, e.g. I=0.6, J=0, K=0
			// gives Real = ±sqrt(1 − 0.36) = ±0.8. A sum of squares above 1 gives a real part of 0.
			this.Real = (float)((1 - 2 * (signs & 1)) * System.Math.Sqrt(System.Math.Max(0.0, 1.0 - (this.I * this.I + this.J * this.J + this.K * this.K))));
		}
		public override string ToString()
		{
			return this.Real.ToString() + ": " + this.I.ToString() + ", " + this.J.ToString() + ", " + this.K.ToString();
		}
	}
}
