/*
 * Holds three float parameters for normals and moves them to or from a U3D stream as three
 * consecutive 32-bit floats, in the order crease, update, tolerance.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DResourceParameters
	{
		private float normalCreaseParameter;
		private float normalUpdateParameter;
		private float normalToleranceParameter;
		public float NormalCreaseParameter
		{
			get
			{
				return this.normalCreaseParameter;
			}
			set
			{
				this.normalCreaseParameter = value;
			}
		}
		public float NormalUpdateParameter
		{
			get
			{
				return this.normalUpdateParameter;
			}
			set
			{
				this.normalUpdateParameter = value;
			}
		}
		public float NormalToleranceParameter
		{
			get
			{
				return this.normalToleranceParameter;
			}
			set
			{
				this.normalToleranceParameter = value;
			}
		}
		/// <summary>
		/// Consumes three F32 values from the block's current position, and the assignment order
		/// must stay in step with Write.
		/// </summary>
		public U3DResourceParameters(U3DBlock pU3DBlock)
		{
			this.NormalCreaseParameter = pU3DBlock.ReadF32();
			this.NormalUpdateParameter = pU3DBlock.ReadF32();
			this.NormalToleranceParameter = pU3DBlock.ReadF32();
		}
		public U3DResourceParameters()
		{
			// These defaults apply when no block is read: crease is 0.9, and update and tolerance
			// are 0.
			this.NormalCreaseParameter = 0.9f;
			this.NormalUpdateParameter = 0f;
			this.NormalToleranceParameter = 0f;
		}
		/// <summary>
		/// Returns the size in bytes of the block
		/// </summary>
		/// <returns>The size of the block</returns>
		public int GetSize()
		{
			// Three 32-bit floats at 4 bytes each give 12, so this must change if fields are added
			// to the read or write order.
			return 12;
		}
		public void Write(IU3DWriter writer)
		{
			writer.WriteF32(this.NormalCreaseParameter);
			writer.WriteF32(this.NormalUpdateParameter);
			writer.WriteF32(this.NormalToleranceParameter);
		}
	}
}
