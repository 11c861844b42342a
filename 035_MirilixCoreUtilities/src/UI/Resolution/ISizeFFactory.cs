using System.Drawing;

namespace Mirilix.Core.Utilities.UI.Resolution
{
    /// <summary>
    /// Builds sizes from numeric edges. Callers use it instead of constructing SizeF directly, so
    /// all sizes go through one place.
    /// </summary>
    public interface ISizeFFactory
    {
        /// <summary>
        /// Create a SizeF for you that has a width and height of the given edge
        /// </summary>
        /// <param name="pEdge">The edge length</param>
        /// <returns>A squre Sizef object</returns>
        SizeF Create(float pEdge);
        /// <summary>
        /// Create a SizeF for you with the given size
        /// </summary>
        /// <param name="pWidth">Width</param>
        /// <param name="pHeight">Height</param>
        /// <returns>SizeF object</returns>
        SizeF Create(float pWidth, float pHeight);
    }
}
