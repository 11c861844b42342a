/*
 * Holds a bounding sphere as a center point and radius, filled from a block's stream by the
 * internal constructor and serialized again by Write. Both walk the same four 32-bit floats in the
 * same order (center X, Y, Z, then radius), so a read followed by a write reproduces the same 16
 * bytes.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Bounding Sphere Description used in Line Set Blocks and Mesh Declaration Blocks.
    /// </summary>
    public class U3DBoundingSphere
    {
        private float centerX;
        private float centerY;
        private float centerZ;
        private float radius;

        public float CenterX
        {
            get { return this.centerX; }
            private set { this.centerX = value; }
        }
        public float CenterY
        {
            get { return this.centerY; }
            private set { this.centerY = value; }
        }
        public float CenterZ
        {
            get { return this.centerZ; }
            private set { this.centerZ = value; }
        }
        public float Radius
        {
            get { return this.radius; }
            private set { this.radius = value; }
        }

        /// <summary>
        /// Consumes exactly four floats from the block's current read position, so the caller must
        /// have the cursor at the sphere's first field.
        /// </summary>
        internal U3DBoundingSphere(U3DBlock pU3DBlock)
        {
            this.CenterX = pU3DBlock.ReadF32();
            this.CenterY = pU3DBlock.ReadF32();
            this.CenterZ = pU3DBlock.ReadF32();
            this.Radius = pU3DBlock.ReadF32();
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(this.CenterX);
            writer.WriteF32(this.CenterY);
            writer.WriteF32(this.CenterZ);
            writer.WriteF32(this.Radius);
        }
    }
}
