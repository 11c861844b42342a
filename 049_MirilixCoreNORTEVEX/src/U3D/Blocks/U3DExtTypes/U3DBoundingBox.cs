namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// An axis-aligned box stored as six F32 values: the three minimum coordinates, then the three
    /// maximum ones.
    /// </summary>
    public class U3DBoundingBox
    {

         /// <summary>
        /// Gets the min X.
        /// </summary>
        /// <value>The min X.</value>
        public float MinX { get; private set; }
        /// <summary>
        /// Gets the min Y.
        /// </summary>
        /// <value>The min Y.</value>
        public float MinY { get; private set; }
        /// <summary>
        /// Gets the min Z.
        /// </summary>
        /// <value>The min Z.</value>
        public float MinZ { get; private set; }
        /// <summary>
        /// Gets the max X.
        /// </summary>
        /// <value>The max X.</value>
        public float MaxX { get; private set; }
        /// <summary>
        /// Gets the max Y.
        /// </summary>
        /// <value>The max Y.</value>
        public float MaxY { get; private set; }
        /// <summary>
        /// Gets the max Z.
        /// </summary>
        /// <value>The max Z.</value>
        public float MaxZ { get; private set; }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBoundingBox"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        internal U3DBoundingBox( U3DBlock pU3DBlock )
        {
            // The read order must stay the same as the write order below, or the coordinates end
            // up swapped.
            MinX = pU3DBlock.ReadF32();
            MinY = pU3DBlock.ReadF32();
            MinZ = pU3DBlock.ReadF32();
            MaxX = pU3DBlock.ReadF32();
            MaxY = pU3DBlock.ReadF32();
            MaxZ = pU3DBlock.ReadF32();
        }

        #endregion

        #region WRITE

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write( IU3DWriter writer )
        {
            writer.WriteF32( this.MinX );
            writer.WriteF32( this.MinY );
            writer.WriteF32( this.MinZ );
            writer.WriteF32( this.MaxX );
            writer.WriteF32( this.MaxY );
            writer.WriteF32( this.MaxZ );
        }

        #endregion WRITE
    }
}
