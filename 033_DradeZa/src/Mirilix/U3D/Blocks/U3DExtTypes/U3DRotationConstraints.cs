/*
 * Holds per-axis rotation limits read as six consecutive floats. No write path is shown, so
 * instances here come only from parsing.
 */
namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DRotationConstraints
    {
        public float XMax { get; private set; }

        public float XMin { get; private set; }

        public float YMax { get; private set; }

        public float YMin { get; private set; }

        public float ZMax { get; private set; }

        public float ZMin { get; private set; }

        /// <summary>
        /// In the stream each axis gives its max before its min, taking X, then Y, then Z.
        /// </summary>
        public U3DRotationConstraints(U3DBlock pU3DBlock)
        {
            this.XMax = pU3DBlock.ReadF32();
            this.XMin = pU3DBlock.ReadF32();
            this.YMax = pU3DBlock.ReadF32();
            this.YMin = pU3DBlock.ReadF32();
            this.ZMax = pU3DBlock.ReadF32();
            this.ZMin = pU3DBlock.ReadF32();
        }
    }
}
