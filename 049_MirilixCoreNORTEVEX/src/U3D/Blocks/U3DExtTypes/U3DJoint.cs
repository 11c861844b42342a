namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Four F32 values read in the order centre U, centre V, scale U, scale V.
    /// </summary>
    public class U3DJoint
    {
        /// <summary>
        /// Gets or sets the center U.
        /// </summary>
        /// <value>The center U.</value>
        public float CenterU { get; set; }
        /// <summary>
        /// Gets or sets the center V.
        /// </summary>
        /// <value>The center V.</value>
        public float CenterV { get; set; }
        /// <summary>
        /// Gets or sets the scale U.
        /// </summary>
        /// <value>The scale U.</value>
        public float ScaleU { get; set; }
        /// <summary>
        /// Gets or sets the scale V.
        /// </summary>
        /// <value>The scale V.</value>
        public float ScaleV { get; set; }

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="U3DJoint"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        public U3DJoint( U3DBlock pU3DBlock )
        {
            CenterU = pU3DBlock.ReadF32();
            CenterV = pU3DBlock.ReadF32();
            ScaleU = pU3DBlock.ReadF32();
            ScaleV = pU3DBlock.ReadF32();
        }

        #endregion constructor
    }
}
