namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Specifies default normals that should be generated if normals are not specified in triangle meshes or line sets.
    /// </summary>
    public class U3DResourceParameters
    {
        /// <summary>
        /// Gets or sets the crease parameter.
        /// </summary>
        /// <value>The crease parameter.</value>
        public float NormalCreaseParameter { get; set; }

        /// <summary>
        /// Gets or sets the update parameter.
        /// </summary>
        /// <value>The update parameter.</value>
        public float NormalUpdateParameter { get; set; }

        /// <summary>
        /// Gets or sets the tolerance parameter.
        /// </summary>
        /// <value>The tolerance parameter.</value>
        public float NormalToleranceParameter { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DResourceParameters"/> class.
        /// </summary>
        /// <param name="pU3DBlock">The p U3D block.</param>
        public U3DResourceParameters(U3DBlock pU3DBlock)
        {
            this.NormalCreaseParameter = pU3DBlock.ReadF32();
            this.NormalUpdateParameter = pU3DBlock.ReadF32();
            this.NormalToleranceParameter = pU3DBlock.ReadF32();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="U3DResourceParameters"/> class.
        /// </summary>
        public U3DResourceParameters()
        {
            this.NormalCreaseParameter = 0f;
            this.NormalUpdateParameter = 0f;
            this.NormalToleranceParameter = 0f;
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <returns></returns>
        public int GetSize()
        {
            return 12;
        }

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(this.NormalCreaseParameter);
            writer.WriteF32(this.NormalUpdateParameter);
            writer.WriteF32(this.NormalToleranceParameter);
        }
    }
}
