namespace DradeZa.Measurement.Vector
{
    /// <summary>
    /// Represents the angle snapping selection of <see cref="PDFVectorData"/>.
    /// </summary>
    public enum PDFVectorDataSnapAngle
    {
        /// <summary>
        /// Do not snap to any angle.
        /// </summary>
        None,
        /// <summary>
        /// Snap to 0 degrees.
        /// </summary>
        Degree0,
        /// <summary>
        /// Snap to 45 degrees.
        /// </summary>
        Degree45,
        /// <summary>
        /// Snap to 90 degrees.
        /// </summary>
        Degree90,
        /// <summary>
        /// Snap to 315 degrees.
        /// </summary>
        DegreeMinus45,
    };
}
