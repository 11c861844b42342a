using System.Collections.Generic;
using System.Drawing.Imaging;

using DradeZa.Dependencies;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    /// <summary>
    /// Creates a bitmap that is not renderable on the base class. Use the Graphics factory to create a theme/context specific render target.
    /// </summary>
    public static class IBuilderExtensions
    {
        #region Methods

        internal static PDFBitmap GetImage(this IPDFBitmapBuilder pBuilder, PDFImage pImage)
        {
            // The image writes its pixels into the builder, so the builder's Bitmap is read only
            // after this call completes.
            pImage.GetImage(pBuilder);
            return pBuilder.Bitmap;
        }

        internal static PDFBitmap GetImage(this IPDFBitmapBuilder pBuilder, PDFImage pImage, bool pApplyMask)
        {
            pImage.GetImage(pBuilder, pApplyMask);
            return pBuilder.Bitmap;
        }

        internal static IRenderableBitmap GetImage(this IRenderableBitmapBuilder pBuilder, PDFImage pImage, bool pApplyMask)
        {
            pImage.GetImage(pBuilder, pApplyMask);
            return pBuilder.Bitmap;
        }

        #endregion
    }
    /// <summary>
    /// Converts Pixel Formats 
    /// </summary>
    public static class PDFPixelFormatExtensions
    {
        #region Methods

        /// <summary>
        /// Gets the number of channels in a pixel format
        /// </summary>
        /// <param name="pFormat">The format to count for</param>
        /// <returns>The number of channels</returns>
        public static int GetComponentCount(this PDFPixelFormat pFormat)
        {
            switch (pFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    {
                        return 1;
                    }
                case PDFPixelFormat.Format24bppRgb:
                    {
                        return 3;
                    }
                case PDFPixelFormat.Format32bppArgb:
                    {
                        return 4;
                    }
            }
            // Formats not listed fall back to one channel, which pairs with the eight-bit default
            // below; for example, an unlisted format reports 1 channel of 8 bits.
            return 1;
        }

        /// <summary>
        /// Gets the number of bits per each component
        /// </summary>
        /// <param name="pFormat">The format to query for</param>
        /// <returns>The #bits used for each component</returns>
        public static int GetBitsPerComponent(this PDFPixelFormat pFormat)
        {
            switch (pFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    {
                        return 1;
                    }
                case PDFPixelFormat.Format24bppRgb:
                case PDFPixelFormat.Format32bppArgb:
                    {
                        return 8;
                    }
            }
            // default is 8 bits per component.
            return 8;

        }
        #endregion

    }

    /// <summary>
    /// A cache of renderable bitmaps unique to graphics factories used to store PDFBitmaps during rendering.
    /// </summary>
    public class RenderableBitmapCache : Dictionary<IPDFGraphicsFactory, IRenderableBitmap>
    {
        /// <summary>
        /// Gets the renderable bitmap from the cache for the current factory if it exists, otherwise null.
        /// </summary>
        /// <param name="key">The factory to grab a bitmap for</param>
        /// <returns>The image</returns>
        public IRenderableBitmap GetValue(IPDFGraphicsFactory key)
        {
            IRenderableBitmap ret;
            // A missing key leaves ret at null, so callers get null rather than an exception for a
            // factory with no bitmap.
            TryGetValue(key, out ret);
            return ret;
        }

        /// <summary>
        /// Releases all Renderable bitmaps
        /// </summary>
        public void ReleaseBitmaps()
        {
            foreach(IRenderableBitmap img in Values)
            {
                img?.Dispose();
            }
            // Entries are cleared only after every value is disposed, so the cache never holds a
            // disposed bitmap after this returns.
            Clear();
        }

        /// <summary>
        /// Gets a renderable image of the pdf bitmap for the current rendering context
        /// </summary>
        /// <param name="factory">The factory creating the graphics</param>
        /// <param name="pdfBitmap">The pdf image to convert into a renderable bitmap</param>
        /// <returns>The renderable bitmap</returns>
        public IRenderableBitmap GetRenderable(IPDFGraphicsFactory factory, PDFBitmap pdfBitmap)
        {
            // A null bitmap returns null before the cache is read, so nothing is stored for it.
            if(pdfBitmap == null)
            {
                return null;
            }
            // if a renderable is already ready under the current factory, it is returned.
            IRenderableBitmap ret;
            if (TryGetValue(factory, out ret))
            {
                return ret;
            }
            
            // Whatever the factory returns is stored, including null, and a null entry is then
            // returned on later hits instead of retrying creation; ReleaseBitmaps skips null
            // entries for this reason.
            ret = factory.CreateRenderableBitmap(pdfBitmap);
            this.Add(factory, ret);
            return ret;
        }
    }
}
