namespace Mirilix.Utilities.GUI.Resolution
{
    using Mirilix.Utilities.GUI.Support;
    using System.Drawing;

    /// <summary>
    /// Defines a ISizeFFactory implementation for high resolution scaling.
    /// </summary>
    public class HiResScaledSizeFactory : ISizeFFactory
    {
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
            // Casting to int drops any fraction before scaling, so 10.7 is scaled as 10.
            int newWidth = Support.FormsUtil.ScaleUIHiRes((int)pWidth);
            int newHeight = Support.FormsUtil.ScaleUIHiRes((int)pHeight);
            // The result is an integer Size widened to SizeF, so every returned dimension is a
            // whole number.
            return new Size(newWidth, newHeight);
        }
    }
}
