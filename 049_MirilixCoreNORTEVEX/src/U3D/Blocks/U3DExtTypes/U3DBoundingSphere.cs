namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// A sphere stored as four F32 values: the centre X, Y and Z, then the radius.
    /// </summary>
    public class U3DBoundingSphere
    {

         /// <summary>
        /// Gets the center X.
        /// </summary>
        /// <value>The center X.</value>
        public float CenterX { get; private set; }
        /// <summary>
        /// Gets the center Y.
        /// </summary>
        /// <value>The center Y.</value>
        public float CenterY { get; private set; }
        /// <summary>
        /// Gets the center Z.
        /// </summary>
        /// <value>The center Z.</value>
        public float CenterZ { get; private set; }
        /// <summary>
        /// Gets the radius.
        /// </summary>
        /// <value>The radius.</value>
        public float Radius { get; private set; }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DBoundingSphere"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        internal U3DBoundingSphere( U3DBlock pU3DBlock )
        {
            // The same field order is used in Write; a reordering in one place must be made in
            // both.
            CenterX = pU3DBlock.ReadF32();
            CenterY = pU3DBlock.ReadF32();
            CenterZ = pU3DBlock.ReadF32();
            Radius = pU3DBlock.ReadF32();
        }

        #endregion

        #region WRITE

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write( IU3DWriter writer )
        {
            writer.WriteF32( this.CenterX );
            writer.WriteF32( this.CenterY );
            writer.WriteF32( this.CenterZ );
            writer.WriteF32( this.Radius );
        }

        #endregion WRITE
    }
}
