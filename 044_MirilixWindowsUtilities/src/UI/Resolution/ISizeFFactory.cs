using System.Drawing;

namespace Mirilix.Windows.Utilities.UI.Resolution
{
    /// <summary>
    /// Factory interface that creates SizeF objects
    /// </summary>
    public interface ISizeFFactory
    {
        /// <summary>
        /// Creates a new SizeF object with the same width and height values
        /// </summary>
        /// <param name="pEdge">Width and height</param>
        /// <returns>New SizeF object</returns>
        SizeF Create( float pEdge );

        /// <summary>
        /// Creates a new SizeF object
        /// </summary>
        /// <param name="pWidth">Width value of SizeF</param>
        /// <param name="pHeight">Height value of SizeF</param>
        SizeF Create( float pWidth, float pHeight );
    }
}
