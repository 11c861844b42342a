/*
 * Groups three parts of a resource description (quality factors, inverse quantization and resource
 * parameters) and reads, sizes and writes them as one unit. Each constructor fills all three
 * parts, either from a block's current read position or with their defaults. Write emits the parts
 * in the same order the block constructor reads them.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DResourceDescription
	{
		private U3DQualityFactors qualityFactor;
		private U3DInverseQuantization inverseQuantization;
		private U3DResourceParameters resourceParameters;
		public U3DQualityFactors QualityFactor
		{
			get
			{
				return this.qualityFactor;
			}
			private set
			{
				this.qualityFactor = value;
			}
		}
		public U3DInverseQuantization InverseQuantization
		{
			get
			{
				return this.inverseQuantization;
			}
			private set
			{
				this.inverseQuantization = value;
			}
		}
		public U3DResourceParameters ResourceParameters
		{
			get
			{
				return this.resourceParameters;
			}
			private set
			{
				this.resourceParameters = value;
			}
		}
		/// <summary>
		/// Reads the three parts in sequence from the block, so each part starts where the previous
		/// one stopped; this order is part of the byte layout.
		/// </summary>
		public U3DResourceDescription(U3DBlock pU3DBlock)
		{
			this.QualityFactor = new U3DQualityFactors(pU3DBlock);
			this.InverseQuantization = new U3DInverseQuantization(pU3DBlock);
			this.ResourceParameters = new U3DResourceParameters(pU3DBlock);
		}
		/// <summary>
		/// Calculates the size of the block in bytes
		/// </summary>
		/// <returns>The size of the block</returns>
		public int GetSize()
		{
			// The total is the sum of the parts' sizes, and a null part adds nothing; e.g. with
			// only the parameters present the result is 12.
			int size = 0;
			if (this.QualityFactor != null)
			{
				size += this.QualityFactor.GetSize();
			}
			if (this.InverseQuantization != null)
			{
				size += this.InverseQuantization.GetSize();
			}
			if (this.ResourceParameters != null)
			{
				size += this.ResourceParameters.GetSize();
			}
			return size;
		}
		public U3DResourceDescription()
		{
			this.QualityFactor = new U3DQualityFactors();
			this.InverseQuantization = new U3DInverseQuantization();
			this.ResourceParameters = new U3DResourceParameters();
		}
		/// <summary>
		/// The parts go out in the order the block constructor reads them, and reordering these
		/// calls would make the written data unreadable by that constructor.
		/// </summary>
		public void Write(IU3DWriter writer)
		{
			this.QualityFactor.Writer(writer);
			this.InverseQuantization.Write(writer);
			this.ResourceParameters.Write(writer);
		}
	}
}
