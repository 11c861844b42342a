namespace Mirilix.Utilities.GUI.Resolution
{
    using Mirilix.Utilities.GUI.Support;
    using System.Drawing;

    /// <summary>
    /// Defines a ISizeFFactory implementation for resizing based on a SizeF.
    /// </summary>
    public class ScaledSizeFFactory : ISizeFFactory
    {
        /// <summary>
        /// The DPI the sizes were laid out for; scaling compares it against the normalized DPI on
        /// each call.
        /// </summary>
        private readonly SizeF OriginalScreenDPI;

        public ScaledSizeFFactory(SizeF pScreenDPI)
        {
            this.OriginalScreenDPI = pScreenDPI;
        }
        /// <summary>
        /// Gets the width scalar
        /// </summary>
        /// <value>
        /// The width scalar.
        /// </value>
        private float WidthScalar { get { return this.OriginalScreenDPI.Width / FormsUtil.NormalizedScreenDPI.Width; } }

        /// <summary>
        /// Gets the height scalar.
        /// </summary>
        /// <value>
        /// The height scalar.
        /// </value>
        private float HeightScalar { get { return this.OriginalScreenDPI.Height / FormsUtil.NormalizedScreenDPI.Height; } }

        /// <summary>
        /// Creates the specified size factor using one value for both dimensions.
        /// </summary>
        /// <param name="pEdge">Size Factor.</param>
        /// <returns>The new ScaledSize.</returns>
        public SizeF Create(float pEdge)
        {
            return Create(pEdge, pEdge);
        }

        /// <summary>
        /// Creates the specified size factor using different values for each dimension.
        /// </summary>
        /// <param name="pWidth">The width.</param>
        /// <param name="pHeight">The height.</param>
        /// <returns>The new ScaledSize.</returns>
        public SizeF Create(float pWidth, float pHeight)
        {
            // The scalars are read each time, so a change to the normalized DPI affects later
            // results; a zero normalized dimension gives infinity or NaN.
            float newWidth = pWidth * WidthScalar;
            float newHeight = pHeight * HeightScalar;
            // Unlike the high-resolution factory, fractions are kept and nothing is rounded.
            return new SizeF(newWidth, newHeight);
        }
    }
}
