using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace Mirilix.Windows.Utilities.UI.Support
{
    /// <summary>
    /// A resource manager for dealing with high-resolution screens.  On high-resolution screens it first
    /// attempts to load the double-sized version of a resource and falls back to the resource as normal.
    /// </summary>
    public class HighResResourceManager : ResourceManager
    {
        private bool m_bIsHighRes;

        /// <summary>
        /// The static constructor installs this manager into the library's own generated Resources
        /// class.
        /// </summary>
        static HighResResourceManager()
        {
            Initialize(typeof(Mirilix.Core.Utilities.Properties.Resources), "Mirilix.Core.Utilities.Properties.Resources");
        }

        /// <summary>
        /// Replaces the resource manager held by the given generated resources type with a high res one.
        /// </summary>
        /// <param name="pType">The generated resources type.</param>
        /// <param name="pBaseName">The base name of the resources.</param>
        public static void Initialize(Type pType, string pBaseName)
        {
            // Replaces the first private static ResourceManager field found on the generated type.
            // If there is none, nothing changes.
            FieldInfo[] fields = pType.GetFields(BindingFlags.Static | BindingFlags.NonPublic);
            if (fields != null)
            {
                foreach (FieldInfo field in fields)
                {
                    if (field.FieldType == typeof(ResourceManager))
                    {
                        field.SetValue(null, new HighResResourceManager(pBaseName, pType.Assembly));
                        return;
                    }
                }
            }
        }

        internal HighResResourceManager(string pBaseName, Assembly pAssembly)
            : base(pBaseName, pAssembly)
        {
            // The high-res decision is fixed when the manager is constructed, so any later change
            // to the scale factor is ignored.
            m_bIsHighRes = FormsUtil.ScaleFactorHiRes > 1f;
        }

        /// <see cref="System.Resources.ResourceManager"/>
        public override object GetObject(string name)
        {
            // Loads the double-size name first and falls back to the plain name when that is
            // missing.
            if (m_bIsHighRes)
            {
                string highResName = GetHighResName(name);
                object loadedObj = base.GetObject(highResName);
                // The bitmap is tagged with the requested name, not the high-res name, so
                // GetUltraBitmap can find the right variant.
                if (loadedObj != null)
                    return ProcessReturn(loadedObj, name);
            }
            return ProcessReturn(base.GetObject(name), name);
        }

        /// <see cref="System.Resources.ResourceManager"/>
        public override object GetObject(string name, CultureInfo culture)
        {
            if (m_bIsHighRes)
            {
                string highResName = GetHighResName(name);
                object loadedObj = base.GetObject(highResName, culture);
                if (loadedObj != null)
                    return ProcessReturn(loadedObj, name);
            }
            return ProcessReturn(base.GetObject(name, culture), name);
        }

        private object ProcessReturn(object pObject, string pName)
        {
            Bitmap bmp = pObject as Bitmap;
            if (bmp != null)
                bmp.Tag = pName;

            return pObject;
        }

        /// <summary>
        /// If the pBitmap passed in has a valid Ultra (96x96) version of the same base name, the ultra version
        /// will be returned.  If not, the pBitmap will be passs in will be returned.
        /// </summary>
        /// <param name="pBitmap">A vector scalable image from the resource manager that you are interested in getting an ultra version of.</param>
        /// <returns>The ultra (96x96) version of the passed in Bitmap, if it exists.  Otherwise, returns pBitmap.</returns>
        public Bitmap GetUltraBitmap(Bitmap pBitmap)
        {
            // Only bitmaps that were tagged by this manager can be mapped to a _96x96 variant.
            string bitmapName;
            if ((bitmapName = pBitmap.Tag as string) == null)
                return pBitmap;
            
            string ultraName = bitmapName + "_96x96";
            Bitmap ultraBmp;
            if ((ultraBmp = base.GetObject(ultraName, Thread.CurrentThread.CurrentUICulture) as Bitmap) != null)
                return ultraBmp;

            return pBitmap;
        }

        /// <summary>
        /// Gets the resource name representing the high res version of the UI
        /// </summary>
        /// <param name="pName">The base name for the resource</param>
        /// <returns>The name of the resource</returns>
        private string GetHighResName(string pName)
        {
            // A name ending in _WxH becomes _{2W}x{2H}, e.g. icon_16x16 becomes icon_32x32. A name
            // without such a suffix, or of 5 characters or fewer, gets _40x40 appended.
            if (pName.Length > 5)
            {
                string baseName = null;
                string widthStr = null;
                string heightStr = null;
                int csLoc = pName.LastIndexOf('_');
                if (csLoc > 0)
                {
                    baseName = pName.Substring(0, csLoc);
                    string[] widthHeightStrArray = pName.Substring(csLoc + 1).Split(new[] { 'x' });
                    if (widthHeightStrArray.Length == 2)
                    {
                        widthStr = widthHeightStrArray[0];
                        heightStr = widthHeightStrArray[1];
                    }
                }
                int width, height;
                if (baseName != null && widthStr != null && heightStr != null &&
                    Int32.TryParse(widthStr, out width) &&
                    Int32.TryParse(heightStr, out height))
                {
                    return baseName + '_' + (width * 2) + 'x' + (height * 2);
                }
            }

            // Size not found, simple append
            return pName + "_40x40";
        }
    }
}
