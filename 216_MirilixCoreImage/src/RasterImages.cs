using SkiaSharp;
using SkiaSharp.Extended.Svg;
using System;

namespace Mirilix.Core.Image
{
    /// <summary>
    /// Provides a <see cref="SKBitmap"/> loading implementation.
    /// </summary>
    public class RasterImages : IImages<SKBitmap>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RasterImages"/> class.
        /// </summary>
        /// <param name="vectorImages">The vector images.</param>
        /// <param name="size">The image size.</param>
        public RasterImages(IImages<SKSvg> vectorImages, SKSize size)
        {
            // Both arguments are checked up front so a bad configuration fails at construction
            // instead of on the first icon request.
            if (vectorImages == null)
            {
                throw new ArgumentNullException(nameof(vectorImages));
            }

            // An empty size would produce a bitmap with no pixels and meaningless scale factors.
            if (size.IsEmpty)
            {
                throw new ArgumentOutOfRangeException(nameof(size));
            }

            VectorImages = vectorImages;
            Size = size;
        }

        /// <summary>
        /// Gets the vector images.
        /// </summary>
        public IImages<SKSvg> VectorImages { get; }

        /// <summary>
        /// Gets the image size.
        /// </summary>
        public SKSize Size { get; }

        /// <inheritdoc/>
        public virtual SKBitmap GetImage(string name)
        {
            // Each call renders a new bitmap; only the vector form is cached, so callers own and
            // dispose the returned bitmap.
            SKSvg vector = VectorImages.GetImage(name);
            // A missing icon yields null instead of an exception.
            return vector?.ToSKBitmap(Size) ?? null;
        }
    }
}
