/*
 * Loads SVG images with each <theme> token in the name swapped for the dark suffix.
 */
namespace Mirilix.Core.Image
{
    public class DarkSKSvgImages : SKSvgImages
    {
        /// <inheritdoc/>
        protected override string GetFullName(string name)
        {
            return ThemeIdentifier.ToDark(name);
        }
    }
}
