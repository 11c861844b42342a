using System;
using System.Collections.Generic;
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	/// <summary>
	/// A four-component texture coordinate, compared with a tolerance and read or written either
	/// raw or as quantized differences from a prediction.
	/// </summary>
	public class U3DTextureCoord : IEqualityComparer<U3DTextureCoord>
	{
		/// <summary>
		/// The u coordinate of the texture coordinate
		/// </summary>
		public double U;
		/// <summary>
		/// The v coordinate of the texture coordinate
		/// </summary>
		public double V;
		/// <summary>
		/// The s coordinate of the texture coordinate
		/// </summary>
		public double S;
		/// <summary>
		/// The t coordinate of the texture coordinate
		/// </summary>
		public double T;
		/// <summary>
		/// Initializes a new instance of the U3DTextureCoord class
		/// </summary>
		public U3DTextureCoord()
		{
			this.U = 0.0;
			this.V = 0.0;
			this.S = 0.0;
			this.T = 0.0;
		}
		/// <summary>
		/// Writes an uncompressed U3DTextureCoord to the U3DBlock
		/// </summary>
		/// <param name="writer">The U3DWriter that contains the U3DTextureCoord to be written</param>
		public void Write(IU3DWriter writer)
		{
			writer.WriteF32((float)this.U);
			writer.WriteF32((float)this.V);
			writer.WriteF32((float)this.S);
			writer.WriteF32((float)this.T);
		}
		/// <summary>
		/// Initializes a new instance of the U3DTextureCoord class
		/// </summary>
		/// <param name="pU3DBlock">The block the U3DTextureCoord is stored in</param>
		public U3DTextureCoord(U3DBlock pU3DBlock)
		{
			this.U = (double)pU3DBlock.ReadF32();
			this.V = (double)pU3DBlock.ReadF32();
			this.S = (double)pU3DBlock.ReadF32();
			this.T = (double)pU3DBlock.ReadF32();
		}
		/// <summary>
		/// Initializes a new U3Dinterface texture coord from a buffer in a U3DBlock at the stream's current read position
		/// </summary>
		/// <param name="pU3DBlock">The block with the id</param>
		/// <param name="pPrediction">The prediction for this record</param>
		/// <param name="pInverseQuant">The inverse quantization factor</param>
		/// <param name="pCxSign">The context object for the sign bits</param>
		/// <param name="pCxU">The context object for u components</param>
		/// <param name="pCxV">The context object for v components</param>
		/// <param name="pCxS">The context object for s components</param>
		/// <param name="pCxT">The context object for t components</param>
		public U3DTextureCoord(U3DBlock pU3DBlock, U3DTextureCoord pPrediction, float pInverseQuant, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxSign, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxU, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxV, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxS, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxT)
		{
			// Sign bits 0 to 3 belong to U, V, S and T in that order, and must match the bits set
			// in the compressed Write.
			byte signs = pU3DBlock.ReadCompressedU8(pCxSign);
			// The differences must be read in U, V, S, T order to stay in step with the compressed
			// Write.
			uint diffU = pU3DBlock.ReadCompressedU32(pCxU);
			uint diffV = pU3DBlock.ReadCompressedU32(pCxV);
			uint diffS = pU3DBlock.ReadCompressedU32(pCxS);
			uint diffT = pU3DBlock.ReadCompressedU32(pCxT);
			// Each component is rebuilt from its prediction, its sign bit, its magnitude and the
			// inverse quantization factor.
			this.U = pU3DBlock.InverseQuantization(pPrediction.U, (byte)(signs & 1), diffU, (double)pInverseQuant);
			this.V = pU3DBlock.InverseQuantization(pPrediction.V, (byte)((signs & 2) >> 1), diffV, (double)pInverseQuant);
			this.S = pU3DBlock.InverseQuantization(pPrediction.S, (byte)((signs & 4) >> 2), diffS, (double)pInverseQuant);
			this.T = pU3DBlock.InverseQuantization(pPrediction.T, (byte)((signs & 8) >> 3), diffT, (double)pInverseQuant);
		}
		/// <summary>
		/// Writes a compressed U3DTextureCoord to the U3DBlock
		/// </summary>
		/// <param name="pU3DBlock">The U3DBlock that contains the U3DTextureCoord to be written</param>
		/// <param name="pPrediction">The prediction U3DTextureCoord</param>
		/// <param name="pInverseQuant">The quantization factor</param>
		/// <param name="pCxSign">The context for the sign</param>
		/// <param name="pCxU">The context for the u component of the texture coordinate</param>
		/// <param name="pCxV">The context for the v component of the texture coordinate</param>
		/// <param name="pCxS">The context for the s component of the texture coordinate</param>
		/// <param name="pCxT">The context for the t component of the texture coordinate</param>
		public void Write(U3DBlock pU3DBlock, U3DTextureCoord pPrediction, float pInverseQuant, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxSign, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxU, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxV, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxS, Mirilix.NORTEVEX.U3D.Blocks.Compression.U3DContexts pCxT)
		{
			byte signs = 0;
			float diffU = 0f;
			float diffV = 0f;
			float diffS = 0f;
			float diffT = 0f;
			// Each difference is divided by the factor, e.g. U=1.25, prediction 1.0, factor 0.1
			// gives 2.5.
			diffU = (float)((this.U - pPrediction.U) / (double)pInverseQuant);
			diffV = (float)((this.V - pPrediction.V) / (double)pInverseQuant);
			diffS = (float)((this.S - pPrediction.S) / (double)pInverseQuant);
			diffT = (float)((this.T - pPrediction.T) / (double)pInverseQuant);
			// The sign goes to the sign byte and only the magnitude is kept, because the
			// compressed values are unsigned.
			if (diffU < 0f)
			{
				signs |= 1;
				diffU *= -1f;
			}
			if (diffV < 0f)
			{
				signs |= 2;
				diffV *= -1f;
			}
			if (diffS < 0f)
			{
				signs |= 4;
				diffS *= -1f;
			}
			if (diffT < 0f)
			{
				signs |= 8;
				diffT *= -1f;
			}
			pU3DBlock.WriteCompressedU8(pCxSign, signs);
			// Adding 0.5 before the cast to uint rounds to the nearest step, e.g. 2.5 is stored as 3,
			// so decoding stays within half a step of the original value.
			pU3DBlock.WriteCompressedU32(pCxU, (uint)(diffU + 0.5f));
			pU3DBlock.WriteCompressedU32(pCxV, (uint)(diffV + 0.5f));
			pU3DBlock.WriteCompressedU32(pCxS, (uint)(diffS + 0.5f));
			pU3DBlock.WriteCompressedU32(pCxT, (uint)(diffT + 0.5f));
		}
		/// <summary>
		/// Returns a String representation of the U3DTextureCoord
		/// </summary>
		/// <returns>A string representation of the texture coord</returns>
		public override string ToString()
		{
			return "U: " + this.U.ToString() + "  V: " + this.V.ToString() + "  S: " + this.S.ToString() + "  T: " + this.T.ToString();
		}
		/// <summary>
		/// Addition operator for U3DTextureCoord
		/// </summary>
		/// <param name="tc1">The first texcoord</param>
		/// <param name="tc2">The second texcoord</param>
		/// <returns>The combination of the two texcoords</returns>
		public static U3DTextureCoord operator +(U3DTextureCoord tc1, U3DTextureCoord tc2)
		{
			return new U3DTextureCoord
			{
				U = tc1.U + tc2.U,
				V = tc1.V + tc2.V,
				S = tc1.S + tc2.S,
				T = tc1.T + tc2.T
			};
		}
		/// <summary>
		/// Linear blend per component: amount 0 gives first, 1 gives second, 0.5 gives the
		/// midpoint.
		/// </summary>
		internal static U3DTextureCoord Lerp(U3DTextureCoord first, U3DTextureCoord second, double amount)
		{
			return new U3DTextureCoord
			{
				U = first.U * (1.0 - amount) + second.U * amount,
				V = first.V * (1.0 - amount) + second.V * amount,
				S = first.S * (1.0 - amount) + second.S * amount,
				T = first.T * (1.0 - amount) + second.T * amount
			};
		}
		/// <summary>
		/// Determines if a texture coordinate is equal to this one
		/// </summary>
		/// <param name="obj">The texture coodinate being compared</param>
		/// <returns>True if they're equal, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			U3DTextureCoord other = obj as U3DTextureCoord;
			return other != null && this.Equals(this, other);
		}
		/// <summary>
		/// Gets a hash code for the texture coordinate
		/// </summary>
		/// <returns>The hash code for this texture coordinate</returns>
		public override int GetHashCode()
		{
			return this.GetHashCode(this);
		}
		public bool Equals(U3DTextureCoord x, U3DTextureCoord y)
		{
			// Components are compared within DoubleComparer.Precision rather than exactly.
			return DoubleComparer.Equals(x.U, y.U, DoubleComparer.Precision) && DoubleComparer.Equals(x.V, y.V, DoubleComparer.Precision) && DoubleComparer.Equals(x.S, y.S, DoubleComparer.Precision) && DoubleComparer.Equals(x.T, y.T, DoubleComparer.Precision);
		}
		public int GetHashCode(U3DTextureCoord obj)
		{
			// The hash sums the exact component hashes, so two coordinates that are equal within
			// the tolerance can still hash differently.
			return obj.U.GetHashCode() + obj.V.GetHashCode() + obj.S.GetHashCode() + obj.T.GetHashCode();
		}
	}
}
