/*
 * A viewport's size and position, stored as four floats. They are read and written in the order
 * width, height, horizontal position, vertical position.
 */
namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DViewPort
    {
        public float Width { get; private set; }

        public float Height { get; private set; }

        public float HorizontalPosition { get; private set; }

        public float VerticalPosition { get; private set; }

        /// <summary>
        /// The default is a 500 by 500 viewport, with both positions set to the fixed value below.
        /// </summary>
        public U3DViewPort()
        {
            this.Width = 500;
            this.Height = 500;
            this.HorizontalPosition = 2.0846658e-38f;
            this.VerticalPosition = 2.0846658e-38f;
        }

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

        /// <summary>
        /// Four floats of four bytes each, matching what Write emits.
        /// </summary>
        public int GetSize()
        {
            return 16;
        }
    }
}
