using System.Collections.Concurrent;
using SkiaSharp.Extended.Svg;

namespace Mirilix.Plugins.Image
{
    /// <summary>
    /// This implementation will auto-append the name with the light theme.
    /// </summary>
    public class LightSKSvgImages : SKSvgImages
    {
        /// <inheritdoc />
        protected override string GetFullName(string name)
        {
            // The returned name is both the cache key and the resource name, so distinct themes
            // never share cache entries.
            return ThemeIdentifier.ToLight(name);
        }
    }
}
