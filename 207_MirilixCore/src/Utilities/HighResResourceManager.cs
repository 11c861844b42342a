/*
 * Looks up resources while preferring higher-resolution image variants when the display scale
 * factor is above 1. Initialize uses reflection to put a new instance into a resources type's
 * static non-public ResourceManager field, so that type's generated accessors go through the
 * overridden GetObject. The static constructor does this for this assembly's own Resources class.
 * Each lookup tries a derived high-res name first and falls back to the requested name. Returned
 * bitmaps are tagged with the requested name, which GetUltraBitmap later reads to find a 96x96
 * variant.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using Mirilix.Core.Utilities.Properties;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Core.Utilities
{
    public class HighResResourceManager : ResourceManager
    {
        /// <summary>
        /// Read once at construction, so a later change in scale factor does not alter which names
        /// this instance tries.
        /// </summary>
        private readonly bool m_bIsHighRes;

        /// <summary>
        /// Runs only when this type is first touched, so the Resources class keeps its ordinary
        /// manager until then.
        /// </summary>
        static HighResResourceManager()
        {
            Initialize(typeof(Resources), "Mirilix.Core.Utilities.Properties.Resources");
        }

        /// <summary>
        /// Replaces the old resource assignment with a high res manager, only one of these is supported.
        /// </summary>
        /// <param name="pType"></param>
        /// <param name="pBaseName"></param>
        public static void Initialize(Type pType, string pBaseName)
        {
            // Only static non-public fields are searched, and the loop stops at the first field
            // typed exactly ResourceManager; a type without such a field is left unchanged.
            FieldInfo[] fieldInfos = pType.GetFields(
            BindingFlags.Static
            | BindingFlags.NonPublic);

            if (fieldInfos != null)
            {
                foreach (FieldInfo fieldInfo in fieldInfos)
                {
                    if (fieldInfo.FieldType == typeof(ResourceManager))
                    {
                        // A null target sets the static field; pBaseName must name the embedded
                        // resource inside the type's assembly.
                        fieldInfo.SetValue(
                          null,
                          new HighResResourceManager(
                            pBaseName,
                            pType.Assembly));
                        return;
                    }
                }
            }
        }

        internal HighResResourceManager(string pBaseName, Assembly pAssembly) : base(pBaseName, pAssembly)
        {
            m_bIsHighRes = FormsUtil.ScaleFactorHiRes > 1;
        }

        public override object GetObject(string name)
        {
            if (m_bIsHighRes)
            {
                string highResName = GetHighResName(name);
                // A missing high-res entry gives null here, and the requested name is then looked
                // up instead.
                object obj = base.GetObject(highResName);
                if (obj != null)
                {
                    // The tag gets the requested name rather than the high-res one, so
                    // GetUltraBitmap builds its lookup from the logical name.
                    return ProcessReturn(obj, name);
                }
            }
            return ProcessReturn(base.GetObject(name), name);
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            if (m_bIsHighRes)
            {
                string highResName = GetHighResName(name);
                object obj = base.GetObject(highResName, culture);
                if (obj != null)
                {
                    return ProcessReturn(obj, name);
                }
            }
            return ProcessReturn(base.GetObject(name, culture), name);
        }

        private object ProcessReturn(object pObject, string pName)
        {
            Bitmap bitmap = pObject as Bitmap;
            if (bitmap != null)
            {
                // Null and non-bitmap results pass through untouched.
                bitmap.Tag = pName;
            }
            return pObject;
        }

        public Bitmap GetUltraBitmap(Bitmap pBitmap)
        {
            // Only bitmaps that went through ProcessReturn carry a string Tag; any other bitmap
            // comes back as given.
            string name = pBitmap.Tag as string;
            if (name == null) return pBitmap;

            string ultraName = name + "_96x96";
            // Uses the base lookup, so no high-res substitution or tagging applies; "open_16x16"
            // is looked up as "open_16x16_96x96", and the input is returned if that is absent.
            Bitmap bitmap = base.GetObject(ultraName, Thread.CurrentThread.CurrentUICulture) as Bitmap;
            if (bitmap != null)
            {
                return bitmap;
            }
            else
            {
                return pBitmap;
            }
        }

        //==================================
        // Given 'resourceName', returns the high-resolution image needed to be rendered.
        // 
        // NOTE: using style "<name>_<normalImageWidth>x<normalImageHeight>"
        //==================================
        private string GetHighResName(string pName)
        {
            // Names of five characters or fewer skip parsing and get the "_40x40" suffix.
            if (pName.Length > 5)
            {
                string baseName = null;
                string wStr = null;
                string hStr = null;
                int splitPoint = pName.LastIndexOf('_');
                // An underscore at index 0 is not treated as a separator.
                if (splitPoint > 0)
                {
                    baseName = pName.Substring(0, splitPoint);
                    string[] factors = pName.Substring(splitPoint + 1).Split('x');
                    if (factors.Length == 2)
                    {
                        wStr = factors[0];
                        hStr = factors[1];
                    }
                }

                int w;
                int h;
                if (baseName != null && wStr != null && hStr != null
                    && Int32.TryParse(wStr, out w) && Int32.TryParse(hStr, out h))
                {
                    // Doubles both numbers: "open_16x16" becomes "open_32x32", and "a_b_8x12"
                    // splits at the last underscore to give "a_b_16x24".
                    return baseName + "_" + (w * 2) + "x" + (h * 2);
                }
            }
            // Names with no parsable size suffix get a fixed one: "refresh" becomes
            // "refresh_40x40".
            return pName + "_40x40";
        }
    }
}
