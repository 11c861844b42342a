using Mirilix.NORTEVEX.U3D.Blocks.CLODGenerator;
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	/// <summary>
	/// Holds per-axis minimum and maximum rotation limits, read as six floats with each maximum
	/// stored before its minimum.
	/// </summary>
	public class U3DRotationConstraints
	{
		/// <summary>
		/// Maximum value for the x rotation constraint, in degrees
		/// </summary>
		private float xMax;
		/// <summary>
		/// Minimum value for the x rotation constraint, in degrees
		/// </summary>
		private float xMin;
		/// <summary>
		/// Maximum value for the y rotation constraint, in degrees
		/// </summary>
		private float yMax;
		/// <summary>
		/// Minimun value for the y rotation constraint, in degrees
		/// </summary>
		private float yMin;
		/// <summary>
		/// Maximum value for the z rotation constraint, in degrees
		/// </summary>
		private float zMax;
		/// <summary>
		/// Minimum value for the z rotation constraint, in degrees
		/// </summary>
		private float zMin;
		/// <summary>
		/// Gets the maximum value for the x rotation constraint, in degrees
		/// </summary>
		public float XMax
		{
			get
			{
				return this.xMax;
			}
			private set
			{
				this.xMax = value;
			}
		}
		/// <summary>
		/// Gets the minimum value for the x rotation constraint, in degrees
		/// </summary>
		public float XMin
		{
			get
			{
				return this.xMin;
			}
			private set
			{
				this.xMin = value;
			}
		}
		/// <summary>
		/// Gets the maximum value for the y rotation constraint, in degrees
		/// </summary>
		public float YMax
		{
			get
			{
				return this.yMax;
			}
			private set
			{
				this.yMax = value;
			}
		}
		/// <summary>
		/// Gets the minimum value for the y rotation constraint, in degrees
		/// </summary>
		public float YMin
		{
			get
			{
				return this.yMin;
			}
			private set
			{
				this.yMin = value;
			}
		}
		/// <summary>
		/// Gets the maximum value for the z rotation constraint, in degrees
		/// </summary>
		public float ZMax
		{
			get
			{
				return this.zMax;
			}
			private set
			{
				this.zMax = value;
			}
		}
		/// <summary>
		/// Gets the minimum value for the z rotation constraint, in degrees
		/// </summary>
		public float ZMin
		{
			get
			{
				return this.zMin;
			}
			private set
			{
				this.zMin = value;
			}
		}
		/// <summary>
		/// Construct a U3DRotationConstraints object from a buffer in a U3DBlock at the current position
		/// </summary>
		/// <param name="pU3DBlock">The block to read from</param>
		public U3DRotationConstraints(U3DBlock pU3DBlock)
		{
			// The order is XMax, XMin, YMax, YMin, ZMax, ZMin; swapping any pair silently
			// exchanges the limits because all six are plain floats.
			this.XMax = pU3DBlock.ReadF32();
			this.XMin = pU3DBlock.ReadF32();
			this.YMax = pU3DBlock.ReadF32();
			this.YMin = pU3DBlock.ReadF32();
			this.ZMax = pU3DBlock.ReadF32();
			this.ZMin = pU3DBlock.ReadF32();
		}
	}
}
