/*
 * Swaps the ResourceManager held in a resources class's non-public static field for this subclass.
 * On a high-DPI screen, each lookup first tries a doubled-size variant of the requested name and
 * falls back to the name itself. The static constructor installs it for this library's own
 * Resources class, and Initialize can do the same for other resource classes. Every Bitmap
 * returned is tagged with the name the caller asked for, which lets GetUltraBitmap later look up a
 * "_96x96" variant of the same image.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Core.Utilities
{
    public class HighResResourceManager : ResourceManager
    {
        /// <summary>
        /// Fixed at construction from FormsUtil.ScaleFactorHiRes, so it does not follow a later
        /// change to that cached factor.
        /// </summary>
        private bool m_bIsHighRes = false;
        internal HighResResourceManager(String pBaseName, Assembly pAssembly)
            : base(pBaseName, pAssembly)
        {
            m_bIsHighRes = FormsUtil.ScaleFactorHiRes > 1.0f;
        }

        /// <summary>
        /// Runs once before the type is first used, so any use of this class first replaces the
        /// manager for this library's own resources.
        /// </summary>
        static HighResResourceManager()
        {
            Initialize(typeof(Mirilix.Core.Utilities.Properties.Resources), "Mirilix.Core.Utilities.Properties.Resources");
        }

        /// <summary>
        /// Replaces only the first non-public static field whose declared type is exactly
        /// ResourceManager, then returns; a field typed as a subclass is not matched, and a type
        /// with no such field is left unchanged.
        /// </summary>
        public static void Initialize(Type pType, String pBaseName)
        {
            FieldInfo[] fields = pType.GetFields(BindingFlags.NonPublic | BindingFlags.Static);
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

        /// <summary>
        /// When the high-res lookup returns null it falls back to the plain name; either result is
        /// tagged with the requested name, not the doubled one.
        /// </summary>
        public override object GetObject(string name)
        {
            if (m_bIsHighRes)
            {
                string hr_name = GetHighResName(name);
                var highRes = base.GetObject(hr_name);
                if (highRes != null)
                {
                    return ProcessReturn(highRes, name);
                }
            }

            return ProcessReturn(base.GetObject(name), name);
        }

        /// <summary>
        /// Same fallback as the overload above, with both lookups done in the given culture.
        /// </summary>
        public override object GetObject(string name, CultureInfo culture)
        {
            if (m_bIsHighRes)
            {
                string hr_name = GetHighResName(name);
                var highRes = base.GetObject(hr_name, culture);
                if (highRes != null)
                {
                    return ProcessReturn(highRes, name);
                }
            }

            return ProcessReturn(base.GetObject(name, culture), name);
        }

        /// <summary>
        /// The Tag is the only link GetUltraBitmap has back to the resource key; objects that are
        /// not bitmaps pass through untouched.
        /// </summary>
        private object ProcessReturn(object pObject, string pName)
        {
            Bitmap bitmap = pObject as Bitmap;
            if (bitmap != null)
            {
                bitmap.Tag = pName;
            }

            return pObject;
        }

        /// <summary>
        /// Untagged bitmaps and missing variants both return the input unchanged, and the lookup
        /// uses the current UI culture; for example, a bitmap tagged "save_16x16" looks up
        /// "save_16x16_96x96".
        /// </summary>
        public Bitmap GetUltraBitmap(Bitmap pBitmap)
        {
            string key = pBitmap.Tag as string;
            if (key == null)
            {
                return pBitmap;
            }
            string superName = key + "_96x96";
            Bitmap giant =
                base.GetObject(superName, System.Threading.Thread.CurrentThread.CurrentUICulture) as Bitmap;
            if (giant != null)
            {
                return giant;
            }
            return pBitmap;
        }

        /// <summary>
        /// A name ending in "_WxH" with numeric W and H gets both numbers doubled, so "open_16x16"
        /// becomes "open_32x32". Names of five characters or fewer, or names without such a suffix
        /// after an underscore past the first character, get "_40x40" appended, so "logo" becomes
        /// "logo_40x40" and "_16x16" becomes "_16x16_40x40".
        /// </summary>
        private string GetHighResName(string pName)
        {
            if (pName.Length > 5)
            {
                string basename = null;
                string widthName = null;
                string heightName = null;
                int index = pName.LastIndexOf('_');
                if (index > 0)
                {
                    basename = pName.Substring(0, index);
                    string[] parts = pName.Substring(index + 1).Split('x');
                    if (parts.Length == 2)
                    {
                        widthName = parts[0];
                        heightName = parts[1];
                    }
                }

                int width, height;
                if (basename != null && widthName != null && heightName != null &&
                    Int32.TryParse(widthName, out width) &&
                    Int32.TryParse(heightName, out height))
                {
                    return basename + "_" + (width * 2).ToString() + "x" + (height * 2).ToString();
                }
            }

            return pName + "_40x40";
        }
    }
}
