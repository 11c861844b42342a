/*
 * Renders an image made of a single pixel by painting one ARGB color, m_iColor, into the target
 * background bitmap instead of resampling pixel data. Color1x1, GetNativeBitmap and DrawToFast
 * each call BuildColorData with an opacity and dim settings before reading m_iColor, so the color
 * reflects the most recent call. DrawToFast locks the intersected area of the buffered background,
 * picks the cheapest write mode that fill opacity, soft mask, blend mode and transparency flags
 * allow, and then either maps each target pixel back into the unit square through the inverted
 * placement matrix or, for orthogonal placement, fills the whole area.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// A 1x1 pixel image
    /// </summary>
    public partial class DrawImageTiny1x1 : DrawImageTiny
    {
        #region Variables

        /// <summary>
        /// The public constructor sets these to -1, DimParams.None and 0, and the clone constructor
        /// copies all three from the source.
        /// </summary>
        private int m_iLastAlpha;
        private DimParams m_oLastDimParams;
        private int m_iColor;

        #endregion

        #region Constructors

        public DrawImageTiny1x1(PDFPixelFormat pPDFPixelFormat)
            : base(1, 1, pPDFPixelFormat)
        {
            this.m_iLastAlpha = -1;
            this.m_oLastDimParams = DimParams.None;
            this.m_iColor = 0x00000000;
        }

        /// <summary>
        /// Wraps the protected bitmap constructor, which hands the bitmap to the base class and
        /// resets m_iColor.
        /// </summary>
        public static DrawImageTiny1x1 FromBitmap(Bitmap pBitmap)
        {
            return new DrawImageTiny1x1(pBitmap);
        }

        ///<summary>
        /// Initializes a new instance of DrawImageTiny1x1 from a given Bitmap.
        ///</summary>
        protected DrawImageTiny1x1(Bitmap pBitmap)
            : base(pBitmap)
        {
            this.m_iColor = 0x00000000;
        }

        /// <summary>
        /// Clone constructor
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public DrawImageTiny1x1(DrawImageTiny1x1 pDitSource, bool pFullClone)
            : base(pDitSource, pFullClone)
        {
            this.m_iLastAlpha = pDitSource.m_iLastAlpha;
            this.m_oLastDimParams = pDitSource.m_oLastDimParams;
            this.m_iColor = pDitSource.m_iColor;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Recomputes the color on each access at full opacity, 255, and without dimming.
        /// </summary>
        internal int Color1x1
        {
            get
            {
                this.BuildColorData(255, DimParams.None);
                return this.m_iColor;
            }
        }
        #endregion

        #region Public Methods

        #region Clone methods

        /// <summary>
        /// Clones to a new instance of DrawImageTiny1x1
        /// </summary>
        public override DrawImageTiny Clone()
        {
            // Passes false as pFullClone; what that flag copies is decided by the base
            // constructor.
            return new DrawImageTiny1x1(this, false);
        }

        public override DrawImageTiny Clone(bool pFullClone)
        {
            return new DrawImageTiny1x1(this, pFullClone);
        }
        #endregion

        /// <summary>
        /// This method should only be used in rare cases when the other methods can't be used.
        /// Should be avoided as it stands against the tiny image concept.
        /// </summary>
        public override PDFBitmapGDI GetNativeBitmap()
        {
            // Builds the color at full opacity and stores it as one 32 bpp pixel. The int is split
            // low byte first, which matches the blue, green, red, alpha memory order of
            // Format32bppArgb, e.g. 0xFF336699 becomes 0x99, 0x66, 0x33, 0xFF.
            this.BuildColorData(255, DimParams.None);
            byte[] loData = new byte[4];
            loData[0] = (byte)(this.m_iColor);
            loData[1] = (byte)(this.m_iColor >> 8);
            loData[2] = (byte)(this.m_iColor >> 16);
            loData[3] = (byte)(this.m_iColor >> 24);
            return new PDFBitmapGDI(1, 1, PDFPixelFormat.Format32bppArgb, loData, null);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Draws the specified color.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        protected override void DrawToFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect, DimParams pDimParams)
        {
            int loIntercestRectHeight = pIntercestRect.Height;
            int loIntercestRectWidth = pIntercestRect.Width;
            // An empty intersection draws nothing and returns before any bitmap is locked.
            if (loIntercestRectHeight == 0 || loIntercestRectWidth == 0)
            {
                return;
            }

            BitmapData loBitmapData = null;
            int loBitmapStride = 0;

            try
            {
                byte loFillOpacity = pPDFGraphics.FillOpacity;
                // When the image carries its own soft mask, the soft mask of the graphics state is
                // ignored, which also rules out the Full write mode below.
                byte[] loSmaskData = this.m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
                Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum loBlendMode = pPDFGraphics.BlendMode;

                BBRectangle loFinalGraphicsRectangle = pPDFGraphics.BackgroundRectangle;

                PDFGraphicsGDIBuffered loPDFGraphicsGDIBuffered = pPDFGraphics as PDFGraphicsGDIBuffered;

                // The intersect rectangle is locked, so row i and column j are relative to
                // its corner. UnlockBits in finally releases the lock even when an exception is
                // thrown.
                loBitmapData = loPDFGraphicsGDIBuffered.BackgroundBitmap.LockBitsAt(pIntercestRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                loBitmapStride = loBitmapData.Stride;

                // The color is rebuilt with the current fill opacity and dim settings before any
                // pixel is written.
                this.BuildColorData(loFillOpacity, pDimParams);

                // Simple stores m_iColor directly, Mid combines it with the existing pixel through
                // ProcessColor, and Full also passes that background pixel's soft mask byte. Full
                // wins whenever soft mask data exists; Mid is chosen when the color is not fully
                // opaque, the blend mode is not Normal or the image has any transparency flag.
                ColorType loColorType = ColorType.Simple;
                if (loSmaskData != null)
                {
                    loColorType = ColorType.Full;
                }
                else if ((this.m_iColor & 0xff000000) != 0xff000000 || loBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || this.m_eTransparencyFlags != DrawImageTiny.MaskType.None)
                {
                    loColorType = ColorType.Mid;
                }

                unsafe
                {
                    if (pOrthogonalEnum == OrthogonalEnum.None)
                    {
                        BBRectangle loRectangle = new BBRectangle(0, 0, 1, 1);
                        float loA;
                        float loB;
                        float loC;
                        float loD;
                        float loE;
                        float loF;

                        // The matrix maps the unit rectangle onto pPoints; inverting it maps
                        // target pixels back into image space, where the single pixel covers (0,0)
                        // to (1,1).
                        BBMatrix loMatrix = new BBMatrix(loRectangle, pPoints);
                        loMatrix.Invert();

                        loA = loMatrix.Elements[0];
                        loB = loMatrix.Elements[1];
                        loC = loMatrix.Elements[2];
                        loD = loMatrix.Elements[3];
                        loE = loMatrix.Elements[4];
                        loF = loMatrix.Elements[5];

                        float loStartX = pIntercestRect.X < 0 ? 0 : pIntercestRect.X;
                        float loStartY = pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y;
                        for (int i = loIntercestRectHeight - 1; i >= 0; --i)
                        {
                            // loBackgroundPosition indexes the soft mask, which holds one byte per
                            // background pixel, row by row; with a background width of 800 and the
                            // intersection at (100,50), row i = 2 starts at 52 * 800 + 100 =
                            // 41700.
                            int loBackgroundPosition = (pIntercestRect.Y + i) * loFinalGraphicsRectangle.Width + pIntercestRect.X;
                            // loColorArray points at row i of the locked area, read as one 32-bit
                            // ARGB int per pixel.
                            int* loColorArray = (int*)((byte*)loBitmapData.Scan0 + i * loBitmapStride);
                            float loRowY = loStartY + i;
                            float loRowX = loStartX;

                            // The inverse is applied as x' = A*x + C*y + E and y' = B*x + D*y + F;
                            // the parts that depend on the row are computed once per row, and only
                            // the A and B terms change along it.
                            float loRX = loC * loRowY + loE;
                            float loRY = loD * loRowY + loF;
                            for (Int32 j = 0; j < loIntercestRectWidth; j++)
                            {
                                // For example, if pPoints place the unit square as a 10 by 10
                                // square at (20,20), target pixel (25,27) maps to about (0.5,0.7)
                                // and is painted, while (31,20) maps to (1.1,0), truncates to
                                // (1,0) and falls outside.
                                float loTX = loA * loRowX + loRX;
                                float loTY = loB * loRowX + loRY;
                                loRowX++;

                                // Pixels that map outside the unit square are left unchanged.
                                // Points with a negative coordinate are also skipped, since the
                                // integer cast would otherwise truncate them to 0.
                                if (loTX >= 0 && loTY >= 0 && loRectangle.Contains((int)loTX, (int)loTY))
                                {
                                    switch (loColorType)
                                    {
                                        case ColorType.Simple:
                                            loColorArray[j] = m_iColor;
                                            break;

                                        case ColorType.Mid:
                                            loColorArray[j] = APDFGraphics.ProcessColor(loColorArray[j], m_iColor, loBlendMode);
                                            break;

                                        case ColorType.Full:
                                            loColorArray[j] = APDFGraphics.ProcessColor(loColorArray[j], loSmaskData[j + loBackgroundPosition], m_iColor, loBlendMode, DimParams.None);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Orthogonal placement writes every pixel of the intersection without a
                        // containment test; the switch sits outside the loops, so each loop runs a
                        // single write mode.
                        switch (loColorType)
                        {
                            case ColorType.Simple:
                                for (Int32 i = loIntercestRectHeight - 1; i >= 0; --i)
                                {
                                    var loColorArray = (int*)((byte*)loBitmapData.Scan0 + i * loBitmapStride);
                                    for (Int32 j = 0; j < loIntercestRectWidth; j++)
                                    {
                                        loColorArray[j] = m_iColor;
                                    }
                                }
                                break;

                            case ColorType.Mid:
                                for (Int32 i = loIntercestRectHeight - 1; i >= 0; --i)
                                {
                                    var loColorArray = (int*)((byte*)loBitmapData.Scan0 + i * loBitmapStride);
                                    for (Int32 j = 0; j < loIntercestRectWidth; j++)
                                    {
                                        loColorArray[j] = APDFGraphics.ProcessColor(loColorArray[j], m_iColor, loBlendMode);
                                    }
                                }
                                break;
                            case ColorType.Full:
                                for (Int32 i = loIntercestRectHeight - 1; i >= 0; --i)
                                {
                                    int loBackgroundPosition = (pIntercestRect.Y + i) * loFinalGraphicsRectangle.Width + pIntercestRect.X;
                                    int* loColorArray = (int*)((byte*)loBitmapData.Scan0 + i * loBitmapStride);
                                    for (Int32 j = 0; j < loIntercestRectWidth; j++)
                                    {
                                        loColorArray[j] = APDFGraphics.ProcessColor(loColorArray[j], loSmaskData[j + loBackgroundPosition], m_iColor, loBlendMode, DimParams.None);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            finally
            {
                // Unlocking happens only if LockBitsAt succeeded, and the finally block runs even
                // when a pixel write throws.
                if (loBitmapData != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBitsAt(loBitmapData, pIntercestRect.ToGDI());
                }
            }
        }
        #endregion
    }
}
