namespace Mirilix.Core.Image
{
    /// <summary>
    /// Provides a <see cref="SkiaSharp.Extended.Svg.SKSvg"/> loading implementation with a light theme.
    /// </summary>
    public class LightSKSvgImages : SKSvgImages
    {
        /// <inheritdoc/>
        protected override string GetFullName(string name)
        {
            // Names without the theme placeholder pass through unchanged, so unthemed icons load
            // the same in both themes.
            return ThemeIdentifier.ToLight(name);
        }
    }
}
