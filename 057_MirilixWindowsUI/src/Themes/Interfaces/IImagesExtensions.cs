using System.Collections.Generic;
using System.Drawing;
using System.Resources;

namespace Mirilix.Windows.UI.Themes.Interfaces
{
    public static class IImagesExtensions
    {
        /// <summary>
        /// Cache per images instance, keyed by property name; shared static state with no locking,
        /// so calls are expected from one thread.
        /// </summary>
        private static Dictionary<IImages, Dictionary<string, Bitmap>> _iconCache = new Dictionary<IImages, Dictionary<string, Bitmap>>();

        public static Bitmap GetImageFromName(this IImages images, string imageName)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                return null;
            }
            Dictionary<string, Bitmap> dictionary;
            Bitmap bitmap;
            // A cached null is returned too, so missing names are looked up by reflection only
            // once.
            if (_iconCache.TryGetValue(images, out dictionary) && dictionary.TryGetValue(imageName, out bitmap))
            {
                return bitmap;
            }
            // we don't care if it's null, as this icon may not have been created yet.
            // null will be pulled from the resource manager and stored anyway to prevent a null return penalty from the resource manager.
            bitmap = typeof(IImages).GetProperty(imageName)?.GetValue(images) as Bitmap;

            // On a cache miss for the images instance, dictionary is null after TryGetValue, so a
            // new one is registered here.
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, Bitmap>();
                _iconCache[images] = dictionary;
            }
            dictionary[imageName] = bitmap;
            return bitmap;
        }
    }
}
