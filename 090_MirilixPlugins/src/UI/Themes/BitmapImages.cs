/*
 * Supplies GDI+ bitmaps of vector images at one fixed pixel size, caching each by name. GetImage
 * checks the cache and otherwise calls CreateImage, which rasterizes the SVG through ToSKImage and
 * SkiaSharp's ToBitmap. Names that give no SVG return null and are not cached, so each later call
 * tries them again.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using Mirilix.Plugins.Image;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Desktop;

namespace Mirilix.Plugins.UI.Themes
{
    public class BitmapImages : IImages<Bitmap>
    {
        private readonly IImages<SKSvg> _vectorImages;
        private readonly SKSizeI _size;
        private readonly ConcurrentDictionary<string, Bitmap> _cache;

        public BitmapImages(IImages<SKSvg> vectorImages, SKSizeI size)
        {
            if (vectorImages == null)
            {
                throw new ArgumentNullException(nameof(vectorImages));
            }

            if (size.IsEmpty)
            {
                throw new ArgumentOutOfRangeException(nameof(size));
            }

            _vectorImages = vectorImages;
            _size = size;
            _cache = new ConcurrentDictionary<string, Bitmap>();
        }

        public virtual Bitmap GetImage(string name)
        {
            // A null name makes the dictionary throw ArgumentNullException.
            if (_cache.TryGetValue(name, out var image))
            {
                return image;
            }

            image = CreateImage(name);
            if (image != null)
            {
                // If two threads miss at once, both rasterize; TryAdd keeps the first, and the
                // other caller still gets its own bitmap.
                _cache.TryAdd(name, image);
            }

            return image;
        }

        protected virtual Bitmap CreateImage(string name)
        {
            var svg = _vectorImages.GetImage(name);
            if (svg != null)
            {
                using (var skImage = svg.ToSKImage(_size))
                {
                    var bitmap = skImage.ToBitmap();
                    return bitmap;
                }
            }

            return null;
        }
    }
}
