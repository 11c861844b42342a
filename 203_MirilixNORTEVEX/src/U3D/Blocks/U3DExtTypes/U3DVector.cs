using Mirilix.NORTEVEX.U3D.Blocks.CLODGenerator;
using Mirilix.NORTEVEX.U3D.Blocks.Compression;
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	/// <summary>
	/// Class for u3d vectors
	/// </summary>
	public static class U3DVector
	{
		/// <summary>
		/// Writes an uncompressed U3DVector3 to the U3DBlock
		/// </summary>
		/// <param name="vector">The vector to be written</param>
		/// <param name="writer">The U3DWriter that contains the U3DVector3 to be written</param>
		public static void WriteU3DVector3(BBVector3 vector, IU3DWriter writer)
		{
			writer.WriteF32((float)vector.X);
			writer.WriteF32((float)vector.Y);
			writer.WriteF32((float)vector.Z);
		}
		/// <summary>
		/// Reads an uncompressed U3DVector3 from the U3DBlock
		/// </summary>
		/// <param name="pU3DBlock">The U3DBlock that contains the U3DVector3 to be read</param>
		/// <returns>The u3dvector3 that was read</returns>
		public static BBVector3 ReadU3DVector3(U3DBlock pU3DBlock)
		{
			// A NaN component is read as 0 so it does not spread into later arithmetic; infinities
			// pass through unchanged.
			float x = pU3DBlock.ReadF32();
			if (float.IsNaN(x))
			{
				x = 0f;
			}
			float y = pU3DBlock.ReadF32();
			if (float.IsNaN(y))
			{
				y = 0f;
			}
			float z = pU3DBlock.ReadF32();
			if (float.IsNaN(z))
			{
				z = 0f;
			}
			return new BBVector3((double)x, (double)y, (double)z);
		}
		/// <summary>
		/// Writes a compressed U3DVector3 to the U3DBlock
		/// </summary>
		/// <param name="vector">The vector to be written</param>
		/// <param name="pU3DBlock">The U3DBlock that contains the U3DVector3 to be written</param>
		/// <param name="pPrediction">The prediction for this vector</param>
		/// <param name="pInverseQuant">The inverse quantization factor</param>
		/// <param name="pContextSign">The context object for the sign bits</param>
		/// <param name="pContextsPosition">The context object for the coordinates</param>
		public static void WriteU3DVector3(BBVector3 vector, U3DBlock pU3DBlock, BBVector3 pPrediction, float pInverseQuant, U3DContexts pContextSign, U3DContexts pContextsPosition)
		{
			// All three axes share one context for their magnitudes.
			U3DVector.WriteU3DVector3(vector, pU3DBlock, pPrediction, pInverseQuant, pContextSign, pContextsPosition, pContextsPosition, pContextsPosition);
		}
		/// <summary>
		/// Writes a compressed U3DVector3 to the U3DBlock
		/// </summary>
		/// <param name="vector">The vector to be written</param>
		/// <param name="pU3DBlock">The U3DBlock that contains the U3DVector3 to be written</param>
		/// <param name="pPrediction">The prediction for this vector</param>
		/// <param name="pInverseQuant">The quantization factor</param>
		/// <param name="pCxSign">The context for the sign</param>
		/// <param name="pCxPosX">The context for the x component of the position</param>
		/// <param name="pCxPosY">The context for the y component of the position</param>
		/// <param name="pCxPosZ">The context for the z component of the position</param>
		public static void WriteU3DVector3(BBVector3 vector, U3DBlock pU3DBlock, BBVector3 pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxPosX, U3DContexts pCxPosY, U3DContexts pCxPosZ)
		{
			byte signs = 0;
			float diffX = 0f;
			float diffY = 0f;
			float diffZ = 0f;
			// The difference from the prediction is scaled by the factor, e.g. X=3.0, prediction
			// 2.0, factor 0.25 gives 4.
			diffX = (float)((vector.X - pPrediction.X) / (double)pInverseQuant);
			diffY = (float)((vector.Y - pPrediction.Y) / (double)pInverseQuant);
			diffZ = (float)((vector.Z - pPrediction.Z) / (double)pInverseQuant);
			// Sign bits 0 to 2 hold X, Y and Z, and the magnitudes are made positive for unsigned
			// coding.
			if (diffX < 0f)
			{
				signs |= 1;
				diffX *= -1f;
			}
			if (diffY < 0f)
			{
				signs |= 2;
				diffY *= -1f;
			}
			if (diffZ < 0f)
			{
				signs |= 4;
				diffZ *= -1f;
			}
			pU3DBlock.WriteCompressedU8(pCxSign, signs);
			// The magnitude is rounded to the nearest whole step before the cast to uint.
			pU3DBlock.WriteCompressedU32(pCxPosX, (uint)(diffX + 0.5f));
			pU3DBlock.WriteCompressedU32(pCxPosY, (uint)(diffY + 0.5f));
			pU3DBlock.WriteCompressedU32(pCxPosZ, (uint)(diffZ + 0.5f));
		}
		/// <summary>
		/// Reads a compressed vector from the U3DBlock
		/// </summary>
		/// <param name="pU3DBlock">The U3DBlock to read from</param>
		/// <param name="pPrediction">The prediction for this vector</param>
		/// <param name="pInverseQuant">The inverse quantization factor</param>
		/// <param name="pContextSign">The context object for the sign bits</param>
		/// <param name="pContextsPosition">The context object for the coordinates</param>
		/// <returns>The vector that was read from the block</returns>
		public static BBVector3 ReadU3DVector3(U3DBlock pU3DBlock, BBVector3 pPrediction, float pInverseQuant, U3DContexts pContextSign, U3DContexts pContextsPosition)
		{
			byte signs = pU3DBlock.ReadCompressedU8(pContextSign);
			// All three magnitudes use the one shared context, which matches the single-context
			// writer.
			uint diffX = pU3DBlock.ReadCompressedU32(pContextsPosition);
			uint diffY = pU3DBlock.ReadCompressedU32(pContextsPosition);
			uint diffZ = pU3DBlock.ReadCompressedU32(pContextsPosition);
			double x = pU3DBlock.InverseQuantization(pPrediction.X, (byte)(signs & 1), diffX, pInverseQuant);
			double y = pU3DBlock.InverseQuantization(pPrediction.Y, (byte)((signs & 2) >> 1), diffY, pInverseQuant);
			double z = pU3DBlock.InverseQuantization(pPrediction.Z, (byte)((signs & 4) >> 2), diffZ, pInverseQuant);
			return new BBVector3(x, y, z);
		}
		/// <summary>
		/// Reads a compressed U3DVector3 from the U3DBlock
		/// </summary>
		/// <param name="pU3DBlock">The U3DBlock that contains the U3DVector3 to be read</param>
		/// <param name="pPrediction">The prediction for this vector</param>
		/// <param name="pInverseQuant">The quantization factor</param>
		/// <param name="pCxSign">The context for the sign</param>
		/// <param name="pCxPosX">The context for the x component of the position</param>
		/// <param name="pCxPosY">The context for the y component of the position</param>
		/// <param name="pCxPosZ">The context for the z component of the position</param>
		/// <returns>The u3dvector3 that was read from the block</returns>
		public static BBVector3 ReadU3DVector3(U3DBlock pU3DBlock, BBVector3 pPrediction, float pInverseQuant, U3DContexts pCxSign, U3DContexts pCxPosX, U3DContexts pCxPosY, U3DContexts pCxPosZ)
		{
			byte signs = pU3DBlock.ReadCompressedU8(pCxSign);
			uint diffX = pU3DBlock.ReadCompressedU32(pCxPosX);
			uint diffY = pU3DBlock.ReadCompressedU32(pCxPosY);
			uint diffZ = pU3DBlock.ReadCompressedU32(pCxPosZ);
			// Decodes inline as prediction ± magnitude × factor, e.g. 2.0 + 4 × 0.25 = 3.0; the
			// cast to long keeps negation from wrapping the unsigned value.
			double x = pPrediction.X + ((signs & 1) > 0 ? -(long)diffX : (long)diffX) * pInverseQuant;
			double y = pPrediction.Y + ((signs & 2) > 0 ? -(long)diffY : (long)diffY) * pInverseQuant;
			double z = pPrediction.Z + ((signs & 4) > 0 ? -(long)diffZ : (long)diffZ) * pInverseQuant;
			return new BBVector3(x, y, z);
		}
		/// <summary>
		/// Reads a U3DVector4 from the U3DBlock
		/// </summary>
		/// <param name="pU3DBlock">The U3DBlock the U3DVector4 will be read from</param>
		/// <returns>The U3DVector4 read from the U3DBlock</returns>
		public static BBVector4 ReadVector4(U3DBlock pU3DBlock)
		{
			// Stored order is W, X, Y, Z, while the constructor takes X, Y, Z, W.
			float w = pU3DBlock.ReadF32();
			float x = pU3DBlock.ReadF32();
			float y = pU3DBlock.ReadF32();
			float z = pU3DBlock.ReadF32();
			return new BBVector4((double)x, (double)y, (double)z, (double)w);
		}
	}
}
