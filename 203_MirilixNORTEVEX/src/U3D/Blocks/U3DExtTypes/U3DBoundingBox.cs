namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /**
     * This data type describes the model bounding box.
     * The minimum values reflect the lower left-hand corner of the volume.
     * The maximum values reflect the upper right-hand corner.
     */
    public class U3DBoundingBox
    {
        public float MinX { get; private set; }
        public float MinY { get; private set; }
        public float MinZ { get; private set; }
        public float MaxX { get; private set; }
        public float MaxY { get; private set; }
        public float MaxZ { get; private set; }

        /**
         * Constructor for Minimum and Maximum of a bounding box..
         *
         * @param pIn
         *            Data read from the U3D file.
         */
        internal U3DBoundingBox(U3DBlock pU3DBlock)
        {
            MinX = pU3DBlock.ReadF32();
            MinY = pU3DBlock.ReadF32();
            MinZ = pU3DBlock.ReadF32();
            MaxX = pU3DBlock.ReadF32();
            MaxY = pU3DBlock.ReadF32();
            MaxZ = pU3DBlock.ReadF32();
        }

        /// <summary>
        /// Writes in the same order the constructor reads, so a box round-trips.
        /// </summary>
        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(MinX);
            writer.WriteF32(MinY);
            writer.WriteF32(MinZ);
            writer.WriteF32(MaxX);
            writer.WriteF32(MaxY);
            writer.WriteF32(MaxZ);
        }
    }
}
