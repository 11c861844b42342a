/*
 * Renders named vector images from another IImages<SKSvg> source into System.Drawing bitmaps of
 * one fixed pixel size and caches them by name. GetImage checks the cache first, and on a miss
 * CreateImage fetches the vector image, draws it to an SKImage and converts it. Null results are
 * never cached, so a later call for the same name asks the vector source again.
 */
using System;
using System.Collections.Concurrent;
using SkiaSharp;
using SkiaSharp.Views.Desktop;
using SkiaSharp.Extended.Svg;
using Mirilix.Core.Image;

namespace Mirilix.Windows.UI.Themes
{
	/// <summary>
	/// Provides bitmap images converted from vector images.
	/// </summary>
	public class BitmapImages : IImages<System.Drawing.Bitmap>
	{
		private readonly IImages<SKSvg> _vectorImages;
		private readonly SKSizeI _size;
		private readonly ConcurrentDictionary<string, System.Drawing.Bitmap> _cache;

		public BitmapImages(
			IImages<SKSvg> vectorImages,
			SKSizeI size)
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
			_cache = new ConcurrentDictionary<string, System.Drawing.Bitmap>();
		}

		public virtual System.Drawing.Bitmap GetImage(string name)
		{
			if (_cache.TryGetValue(name, out var image))
			{
				return image;
			}

			image = CreateImage(name);
			if (image != null)
			{
				// If two threads miss at once, both render; TryAdd keeps the first bitmap stored,
				// while each caller still returns the one it made.
				_cache.TryAdd(name, image);
			}

			return image;
		}

		protected virtual System.Drawing.Bitmap CreateImage(string name)
		{
			var vectorImage = _vectorImages.GetImage(name);
			if (vectorImage != null)
			{
				// The SKImage is only an intermediate and is disposed once the bitmap has been
				// produced from it.
				using (var skImage = vectorImage.ToSKImage(_size))
				{
					return skImage.ToBitmap();
				}
			}

			return null;
		}
	}
}
