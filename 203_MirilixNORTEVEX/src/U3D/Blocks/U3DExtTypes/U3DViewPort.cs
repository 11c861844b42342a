/*
 * Stores a viewport's width, height, horizontal position and vertical position as four 32-bit
 * floats, which are read from a block or written to a writer in that same order.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DViewPort
	{
		private float width;
		private float height;
		private float horizontalPosition;
		private float verticalPosition;
		public float Width
		{
			get
			{
				return this.width;
			}
			private set
			{
				this.width = value;
			}
		}
		public float Height
		{
			get
			{
				return this.height;
			}
			private set
			{
				this.height = value;
			}
		}
		public float HorizontalPosition
		{
			get
			{
				return this.horizontalPosition;
			}
			private set
			{
				this.horizontalPosition = value;
			}
		}
		public float VerticalPosition
		{
			get
			{
				return this.verticalPosition;
			}
			private set
			{
				this.verticalPosition = value;
			}
		}
		/// <summary>
		/// Initializes a new instance of the U3DViewPort class
		/// </summary>
		public U3DViewPort()
		{
			// These defaults give a 500 by 500 viewport when no block is read.
			this.Width = 500f;
			this.Height = 500f;
			this.HorizontalPosition = 2.0846658e-38f;
			this.VerticalPosition = 2.0846658e-38f;
		}
		/// <summary>
		/// Reads four F32 values from the block's current position, and the order width, height,
		/// horizontal, vertical must match Write.
		/// </summary>
		public U3DViewPort(U3DBlock pU3DBlock)
		{
			this.Width = pU3DBlock.ReadF32();
			this.Height = pU3DBlock.ReadF32();
			this.HorizontalPosition = pU3DBlock.ReadF32();
			this.VerticalPosition = pU3DBlock.ReadF32();
		}
		public void Write(IU3DWriter writer)
		{
			writer.WriteF32(this.Width);
			writer.WriteF32(this.Height);
			writer.WriteF32(this.HorizontalPosition);
			writer.WriteF32(this.VerticalPosition);
		}
		public int GetSize()
		{
			// Four floats at 4 bytes each give 16, which must stay in step with Write and the
			// reading constructor.
			return 16;
		}
	}
}
