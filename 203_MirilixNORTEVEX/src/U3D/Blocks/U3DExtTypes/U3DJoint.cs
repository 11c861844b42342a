/*
 * Holds a center and scale in U and V, filled by reading four 32-bit floats from a block in the
 * order center U, center V, scale U, scale V. The setters are public, so the values can be changed
 * after reading.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Parameters of mapping from model surface to skeleton.
    /// </summary>
    public class U3DJoint
    {
        private float centerU;
        private float centerV;
        private float scaleU;
        private float scaleV;

        public float CenterU
        {
            get { return this.centerU; }
            set { this.centerU = value; }
        }
        public float CenterV
        {
            get { return this.centerV; }
            set { this.centerV = value; }
        }
        public float ScaleU
        {
            get { return this.scaleU; }
            set { this.scaleU = value; }
        }
        public float ScaleV
        {
            get { return this.scaleV; }
            set { this.scaleV = value; }
        }

        /// <summary>
        /// Advances the block's read position by exactly four floats, so the cursor must sit at the
        /// center U value.
        /// </summary>
        public U3DJoint(U3DBlock pU3DBlock)
        {
            this.CenterU = pU3DBlock.ReadF32();
            this.CenterV = pU3DBlock.ReadF32();
            this.ScaleU = pU3DBlock.ReadF32();
            this.ScaleV = pU3DBlock.ReadF32();
        }
    }
}
