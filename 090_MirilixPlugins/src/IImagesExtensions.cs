using System.Collections.Generic;
using System.Drawing;
using Mirilix.Plugins.UI.Themes.Interfaces;

/// <summary>
/// Keeps one cache per images instance and remembers each looked-up bitmap by property name, so the
/// reflection lookup runs only once per name and instance.
/// </summary>
public static class IImagesExtensions
{
    private static Dictionary<IImages, Dictionary<string, Bitmap>> _iconCache =
        new Dictionary<IImages, Dictionary<string, Bitmap>>();

    public static Bitmap GetImageFromName(this IImages images, string imageName)
    {
        // A null or empty name returns null and never goes into the cache.
        if (string.IsNullOrEmpty(imageName))
        {
            return null;
        }

        Dictionary<string, Bitmap> imageCache;
        Bitmap resultImage;

        //images property is impure because of caching of images 
        //works fine because the input parameter should correspond to a possible
        //value of the resource picture enum.
        if (_iconCache.TryGetValue(images, out imageCache) == true && imageCache.TryGetValue(imageName, out resultImage) == true)
        {
            return resultImage;
        }

        // A name that matches no property of IImages gives null, and that null is cached like a
        // hit, so later calls get null without a new lookup.
        resultImage = typeof(IImages).GetProperty(imageName)?.GetValue(images) as Bitmap;
        if (imageCache == null)
        {
            imageCache = new Dictionary<string, Bitmap>();
            _iconCache[images] = imageCache;
        }
        imageCache[imageName] = resultImage;

        return resultImage;
    }
}
