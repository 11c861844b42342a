using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Draws Images using 'Normal' speed.
    /// DrawImageNormal2 adds some palette lookup volume
    /// caching that improves performance for certain types
    /// of images.
    /// </summary>
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of <see cref="DrawImageNormal2"/> for
        /// an existing <paramref name="pWidth"/> x <paramref name="pHeight"/> image of pixel
        /// format <paramref name="pPDFPixelFormat"/>.
        /// </summary>
        /// <param name="pWidth">The width of the image in pixels.</param>
        /// <param name="pHeight">The height of the image in pixels.</param>
        /// <param name="pPDFPixelFormat">The <see cref="PDFPixelFormat"/> of the image.</param>
        public DrawImageNormal2(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat)
            : base(pWidth, pHeight, pPDFPixelFormat)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DrawImageNormal2"/> for
        /// an existing <paramref name="pWidth"/> x <paramref name="pHeight"/> image of pixel
        /// format <paramref name="pPDFPixelFormat"/> and of existing <paramref name="pPalette"/> 
        /// and <paramref name="pData"/>.
        /// </summary>
        /// <param name="pWidth">The width of the image in pixels.</param>
        /// <param name="pHeight">The height of the image in pixels.</param>
        /// <param name="pPDFPixelFormat">The <see cref="PDFPixelFormat"/> of the image.</param>
        /// <param name="pPalette">The pre-existing palette to use for this new image.</param>
        /// <param name="pData">The pre-existing Data to use for this new image.</param>
        public DrawImageNormal2(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, int[] pPalette, byte[] pData)
            : base(pWidth, pHeight, pPDFPixelFormat, pPalette ,pData)
        {
        }

        /// <summary>
        /// Dont use this, for casting by FromBitmap().
        /// </summary>
        /// <param name="pBitmap">Source <see cref="Bitmap"/></param>
        /// <returns></returns>
        public static DrawImageNormal2 FromBitmap(Bitmap pBitmap)
        {
            // Exists so callers outside the class hierarchy can build an instance from a bitmap,
            // because the Bitmap constructor is protected; the result is typed as DrawImageNormal2
            // rather than as the base class.
            return new DrawImageNormal2(pBitmap);
        }
        /// <summary>
        /// Initializes a new instance of <see cref="DrawImageNormal2"/> based
        /// upon existing <paramref name="pBitmap"/> object.
        /// </summary>
        /// <param name="pBitmap">The pre-existing bitmap to use for the new image.</param>
        protected DrawImageNormal2(Bitmap pBitmap)
            : base(pBitmap)
        {
        }

        /// <summary>
        /// Creates a copy of an existing <paramref name="pDitSource"/>
        /// <see cref="DrawImageTiny"/> object.
        /// </summary>
        /// <param name="pDitSource">Source <see cref="DrawImageTiny"/> object.</param>
        public DrawImageNormal2(DrawImageNormal2 pDitSource, bool pFullClone)
            : base(pDitSource, pFullClone)
        {
        }
        #endregion Constructor

        #region ICloneable<DrawImageTiny> Members
        /// <summary>
        /// Clones this instance - shares reference types.
        /// </summary>
        public override DrawImageTiny Clone()
        {
            // Delegates with pFullClone false, so this is the same as Clone(false) and the new
            // instance shares its reference-type members with this one.
            return new DrawImageNormal2(this, false);
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        public override DrawImageTiny Clone(bool pFullClone)
        {
            // Passing pFullClone straight through lets the base constructor choose between sharing
            // and copying reference data, so the result is always a DrawImageNormal2 whatever the
            // flag.
            return new DrawImageNormal2(this, pFullClone);
        }
        #endregion ICloneable<DrawImageTiny> Members

        #region Shared Variables
        /// <summary>
        /// Last indexed value from the palette.
        /// </summary>
        private int m_iAlaisPaletteLastAlpha;

        /// <summary>
        /// Last dim value we used to award the palette.
        /// </summary>
        private DradeZa.PDFGraphics.DimParams m_oAlaisPaletteLastDimParams; // the dim parameters (086 DrawImageNormal2.DrawToFast.cs compares them whole)

        /// <summary>
        /// The alaised palette we cache.
        /// </summary>
        private int[] m_oAlaisPalette;
        #endregion
    }
}
