/*
 * Swaps in a resource manager that, on high-DPI screens or tablet PCs, looks up a
 * higher-resolution variant of each requested resource before the plain one. The static
 * constructor calls Initialize, which uses reflection to replace the Resources class's cached
 * ResourceManager field with an instance of this class. Each lookup first tries the name from
 * GetBetterResolutionArtwork and falls back to the requested name. Every returned Bitmap is tagged
 * with the requested name, so GetUltraBitmap can later fetch a "_192x192" variant.
 */
using Mirilix.Core.Utilities.Interop;
namespace Mirilix.Utilities.GUI.Support
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using Mirilix.Utilities.Interop;
    using Mirilix.Utilities.Properties;
    using System.Threading;

    /// <summary>
    /// Runtime resource manager that probes all resources for the correct resolution artwork.
    /// </summary>
    /// <remarks>
    /// Extending from <see cref="ResourceManager"/> allows for more flexibility peeking at artwork, however, defer to the base implementation for releveant members.
    /// </remarks>
    /// <seealso cref="System.Resources.ResourceManager"/>
    public class HighResResourceManager : ResourceManager
    {
        /// <summary>
        /// Set once in the constructor and never changed, so DPI or tablet changes after
        /// construction are not picked up.
        /// </summary>
        private bool _useHiResResources;

        static HighResResourceManager()
        {
            Initialize(typeof(Resources), "Mirilix.Utilities.Properties.Resources");
        }

        /// <summary>
        /// Only a field whose declared type is exactly ResourceManager matches. The first match is
        /// overwritten and the scan stops, so at most one field is replaced.
        /// </summary>
        public static void Initialize(Type pType, string pBaseName)
        {
            FieldInfo[] fieldInfo = pType.GetFields(System.Reflection.BindingFlags.Static | BindingFlags.NonPublic);

            if (fieldInfo == null)
                return;

            foreach (var pair in fieldInfo)
                if (pair.FieldType == typeof(ResourceManager))
                {
                    pair.SetValue(null, new HighResResourceManager(pBaseName, pType.Assembly));
                    break;
                }
        }

        internal HighResResourceManager(string pBaseName, Assembly pAssembly) :
            base(pBaseName, pAssembly)
        {
            bool bIsTablet = false;
            try
            {
                // A nonzero SM_TABLETPC metric means a tablet PC. If the interop call throws,
                // bIsTablet stays false and only the scale factor decides.
                bIsTablet = !(User32.GetSystemMetrics(User32.SystemMetric.SM_TABLETPC) == 0);
            }
            catch
            {
            }

            _useHiResResources = (FormsUtil.ScaleFactorHiRes > 1.0f ? true : bIsTablet);
        }

        public override object GetObject(string name)
        {
            if (_useHiResResources)
            {
                string hiResArtworkName = GetBetterResolutionArtwork(name);
                // A null result here means no high-resolution variant exists, so the code falls
                // through to the plain lookup below.
                object bitmap = base.GetObject(hiResArtworkName);
                if (bitmap != null)
                    return GetObjectWithTag(bitmap, name);
            }
            return GetObjectWithTag(base.GetObject(name), name);
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            if (_useHiResResources)
            {
                string hiResArtworkName = GetBetterResolutionArtwork(name);
                object bitmap = base.GetObject(hiResArtworkName, culture);
                if (bitmap != null)
                    return GetObjectWithTag(bitmap, name);
            }
            return GetObjectWithTag(base.GetObject(name, culture), name);
        }

        /// <summary>
        /// The tag is always the requested name, never the high-resolution variant's name.
        /// Non-bitmap resources and null pass through untagged.
        /// </summary>
        private object GetObjectWithTag(object pResource, string pName)
        {
            if (pResource is Bitmap)
                (pResource as Bitmap).Tag = pName;
            return pResource;
        }

        /// <summary>
        /// Untagged bitmaps are returned unchanged. The tag gets "_192x192" appended, so
        /// "save_16x16" looks up "save_16x16_192x192"; if that is missing, pBitmap is returned.
        /// </summary>
        public Bitmap GetUltraBitmap(Bitmap pBitmap)
        {
            string sName = pBitmap.Tag as string;
            if (sName == null)
                return pBitmap;

            string ultraArtworkName = sName + "_192x192";
            Bitmap bitmap = base.GetObject(ultraArtworkName, Thread.CurrentThread.CurrentUICulture) as Bitmap;
            return bitmap == null ? pBitmap : bitmap;
        }

        /// <summary>
        /// Doubles a trailing "_WxH" suffix, so "save_16x16" becomes "save_32x32". Names of five
        /// characters or fewer, or without a parsable suffix such as "tool_bar", become
        /// "tool_bar_192x192".
        /// </summary>
        private string GetBetterResolutionArtwork(string pArtworkName)
        {
            int nameSize = pArtworkName.Length;
            if (nameSize > 5)
            {
                string baseName = null;
                string widthText = null;
                string heightText = null;
                int pos = pArtworkName.LastIndexOf('_');
                if (pos > 0)
                {
                    baseName = pArtworkName.Substring(0, pos);
                    string widthHeight = pArtworkName.Substring(pos + 1);
                    string[] split = widthHeight.Split('x');
                    if (split.Length == 2)
                    {
                        widthText = split[0];
                        heightText = split[1];
                    }
                }

                int width, height;
                if (baseName != null && widthText != null && heightText != null && int.TryParse(widthText, out width) && int.TryParse(heightText, out height))
                    return baseName + "_" + (width * 2).ToString() + "x" + (height * 2).ToString();
            }
            return pArtworkName + "_192x192";
        }
    }

}
