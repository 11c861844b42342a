using Mirilix.Windows.UI.Themes.Interfaces;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Caches each theme's images by property name so reflection runs only once per name; the cache is
/// never cleared and is not synchronized.
/// </summary>
public static class IImagesExtensions
{
	static Dictionary<IImages, Dictionary<string, Bitmap>> _iconCache = new Dictionary<IImages, Dictionary<string, Bitmap>>();

	/// <summary>
	/// This is meant to provide an efficient way to retrieve an image by name.
	/// </summary>
	public static Bitmap GetImageFromName(this IImages images, string imageName)
	{
		if (string.IsNullOrEmpty(imageName))
			return null;

		// Check theme cache for name, return stored value

		Dictionary<string, Bitmap> imageList;
		Bitmap bitmap;

		if (_iconCache.TryGetValue(images, out imageList))
		{
			if (imageList.TryGetValue(imageName, out bitmap))
				return bitmap;
		}

		// Theme cache didn't have a value for the name, store a
		// cache value based on the name
		var prop = typeof(IImages).GetProperty(imageName);

		var val = prop?.GetValue(images);

		// A missing property or a non-Bitmap value yields null, and that null is cached too, so
		// later calls skip reflection.
		bitmap = val as Bitmap;

		if (imageList == null)
		{
			imageList = new Dictionary<string, Bitmap>();
			_iconCache[images] = imageList;
		}

		imageList[imageName] = bitmap;


		return bitmap;
	}

}
