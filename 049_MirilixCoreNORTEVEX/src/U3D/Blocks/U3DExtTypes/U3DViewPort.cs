/*
 * Holds a viewport's size and position as four floats, either read from a block or defaulted to
 * 500 by 500 at the origin. They are read and written in the same order: width, height, horizontal
 * position, vertical position. GetSize is a fixed 16 bytes because every field is a 4-byte float.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DViewPort
	{
		public float Width { get; private set; }
		public float Height { get; private set; }
		public float HorizontalPosition { get; private set; }
		public float VerticalPosition { get; private set; }

		public U3DViewPort()
		{
			Width = 500;
			Height = 500;
			HorizontalPosition = 0;
			VerticalPosition = 0;
		}

		public U3DViewPort( U3DBlock pU3DBlock )
		{
			Width = pU3DBlock.ReadF32();
			Height = pU3DBlock.ReadF32();
			HorizontalPosition = pU3DBlock.ReadF32();
			VerticalPosition = pU3DBlock.ReadF32();
		}
		public void Write( IU3DWriter writer )
		{
			writer.WriteF32( Width );
			writer.WriteF32( Height );
			writer.WriteF32( HorizontalPosition );
			writer.WriteF32( VerticalPosition );
		}

		public int GetSize()
		{
			return 4 * 4; //four single-precision floats, always the same size
		}
	}
}
