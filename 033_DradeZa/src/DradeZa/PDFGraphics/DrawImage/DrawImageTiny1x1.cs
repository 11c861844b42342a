/*
 * Represents a 1x1 image as one packed 32-bit ARGB colour. UpdateSimpleColor reads the single
 * pixel according to the pixel format, blends it with an opacity and DT value, and caches the
 * result with the inputs that produced it. GetBitmap, SimpleColor and DrawToFast refresh the cache
 * before use. Draw reads it as is, so some update must run first. DrawToFast writes the colour
 * straight into a locked region of the buffered GDI bitmap, and Draw fills the destination through
 * a Direct2D brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Raw;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.DrawImage
{

    public class DrawImageTiny1x1 : DrawImageTiny
    {
        /// <summary>
        /// Despite its name, this holds the opacity last passed to UpdateSimpleColor.
        /// </summary>
        private int m_iLastPaletteIndex0;
        private int m_iLastDT;
        /// <summary>
        /// A value of 0 means no colour is cached, so the next update always recomputes.
        /// </summary>
        private int m_iLastSimpleColor;

        public DrawImageTiny1x1(PixelFormat pPixelFormat)
            : base(1, 1, pPixelFormat)
        {
            m_iLastPaletteIndex0 = -1;
            // -2 differs from the -1 and 255 DT values used by callers in this class, though the
            // zero colour already forces the first recompute.
            m_iLastDT            = -2;
            m_iLastSimpleColor   = 0;
        }

        public static DrawImageTiny1x1 FromBitmap(Bitmap pBitmap)
        {
            return new DrawImageTiny1x1(pBitmap);
        }

        protected DrawImageTiny1x1(Bitmap pBitmap)
            : base(pBitmap)
            => m_iLastSimpleColor = 0;

        public DrawImageTiny1x1(DrawImageTiny1x1 pDitSource, bool pFullClone)
            : base(pDitSource, pFullClone)
        {
            m_iLastPaletteIndex0 = pDitSource.m_iLastPaletteIndex0;
            m_iLastDT = pDitSource.m_iLastDT;
            // Copies the cache as well, so a clone can draw without recomputing.
            m_iLastSimpleColor = pDitSource.m_iLastSimpleColor;
        }

        public override object Clone()
        {
            return new DrawImageTiny1x1(this, false);
        }

        public override ADrawImage Clone(bool pFullClone)
        {
            return new DrawImageTiny1x1(this, pFullClone);
        }

        private void UpdateSimpleColor(int pOpacity, int pDTValue)
        {
            // Reuses the cached colour only when it is non-zero and both inputs match. A colour
            // that computes to exactly 0 is therefore recomputed on every call.
            if (m_iLastSimpleColor != 0 && pOpacity == m_iLastPaletteIndex0 && pDTValue == m_iLastDT)
            {
                return;
            }

            m_iLastPaletteIndex0 = pOpacity;
            m_iLastDT            = pDTValue;

            switch (m_ePixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                {
                    // In 1 bpp data the first pixel is the most significant bit of the first byte,
                    // and that bit selects palette entry 1 or 0.
                    m_iLastSimpleColor = m_oPaletteEntries[(m_oData[0] & 0x80) > 0 ? 1 : 0];
                    break;
                }
                case PixelFormat.Format8bppIndexed:
                {
                    m_iLastSimpleColor = m_oPaletteEntries[m_oData[0]];
                    break;
                }
                case PixelFormat.Format24bppRgb:
                {
                    // Bytes are stored blue, green, red, and alpha is forced opaque. For example,
                    // bytes 0x10, 0x20, 0x30 give 0xFF302010.
                    m_iLastSimpleColor = unchecked((int)0xff000000) | (m_oData[2] << 8 | m_oData[1]) << 8 | m_oData[0];
                    break;
                }
                case PixelFormat.Format32bppArgb:
                {
                    // Little Endian Windows
                    m_iLastSimpleColor = ((m_oData[3] << 8 | m_oData[2]) << 8 | m_oData[1]) << 8 | m_oData[0];
                    break;
                }
            }

            // Blending with the opacity and DT value turns the raw pixel into the colour used by
            // all drawing paths.
            m_iLastSimpleColor = APDFGraphics.BlendImage(m_iLastSimpleColor, pOpacity, pDTValue);
        }

        internal int SimpleColor
        {
            get
            {
                // Fixes opacity and DT at 255, so reading this property also changes the colour
                // that Draw uses afterwards.
                UpdateSimpleColor(255, 255);
                return m_iLastSimpleColor;
            }
        }

        public override Bitmap GetBitmap()
        {
            // Little Endian Windows ARGB format
            UpdateSimpleColor(255, -1);
            // The colour is written low byte first (blue, green, red, alpha), which is the byte
            // order of 32 bpp ARGB in memory.
            Stream oStream = new BitmapStream(1, 1, 4, new[]
            {
                (byte)m_iLastSimpleColor,
                (byte)(m_iLastSimpleColor >> 8),
                (byte)(m_iLastSimpleColor >> 16),
                (byte)(m_iLastSimpleColor >> 24)
            }, null, PixelFormat.Format32bppArgb);

            return new Bitmap(oStream);
        }

        public override void Draw(SharpDX.Direct2D1.DeviceContext pGraphics, Rectangle pBitmapRect)
        {
            //This depends on UpdateSimpleColor being ran before.
            OrthogonalEnum orthogonalEnum = PDFRectangle.GetOrthogonalEnum(m_oDrawPoints);
            SharpDX.Direct2D1.SolidColorBrush brush = new SharpDX.Direct2D1.SolidColorBrush(pGraphics, SharpDXUtil.ToColor(m_iLastSimpleColor));

            // When the target is axis-aligned, the single pixel simply covers the bounding box of
            // the draw points.
            if (orthogonalEnum != OrthogonalEnum.None)
            {
                SharpDX.RectangleF boundingRect = SharpDXUtil.GetBoundingRect(m_oDrawPoints);
                pGraphics.FillRectangle(boundingRect, brush);
            }
            else
            {
                SharpDX.Matrix3x2 oldTransform = pGraphics.Transform;
                try
                {
                    // Maps the 1x1 image rectangle onto the draw points, so a unit square filled
                    // under this transform lands on the rotated or skewed target.
                    Matrix drawMatrix = new Matrix(new RectangleF(0, 0, m_iWidth, m_iHeight), m_oDrawPoints);
                    float[] elements = drawMatrix.Elements;

                    for (int idx = 0; idx < 6; idx++)
                    {
                        // Snaps tiny rotation or shear residues to exact zero.
                        if (Math.Abs(elements[idx]) < 1e-05)
                        {
                            elements[idx] = 0;
                        }
                    }

                    SharpDX.Matrix3x2 drawTransform = new SharpDX.Matrix3x2(elements);
                    // Applies the image mapping first and then the existing device transform. The
                    // finally block restores the original transform even if the fill throws.
                    pGraphics.Transform = drawTransform * oldTransform;
                    pGraphics.FillRectangle(new SharpDX.RectangleF(0, 0, 1, 1), brush);
                }
                finally
                {
                    pGraphics.Transform = oldTransform;
                }
            }

            brush.Dispose();
        }

        protected override unsafe void DrawToFast(APDFGraphics pPDFGraphics, PointF[] pPoints, OrthogonalEnum pOrthogonalEnum, Rectangle pDrawRect, Rectangle pIntercestRect, int pDTValue)
        {
            int height = pIntercestRect.Height;
            int width  = pIntercestRect.Width;

            // An empty intersection has nothing to write, and returning early also avoids locking
            // a zero-sized region.
            if (height == 0 || width == 0)
            {
                return;
            }

            BitmapData bmpData   = null;
            int        bmpStride = 0;
            try
            {
                byte fillOpacity                  = pPDFGraphics.FillOpacity;

                byte[] maskData        = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
                int    backgroundWidth = pPDFGraphics.BackgroundRectangle.Width;

                BlendModeEnum blendMode = pPDFGraphics.BlendMode;

                // Locks only the intersecting rectangle, so row 0 of bmpData is row
                // pIntercestRect.Y of the background.
                bmpData   = (pPDFGraphics as PDFGraphicsGDIBuffered).WriteableBitmap.LockBits(pIntercestRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                bmpStride = bmpData.Stride;

                UpdateSimpleColor(fillOpacity, pDTValue);

                ColorType colorType = ColorType.Simple;

                // A soft mask needs a per-pixel mask byte (Full). A non-opaque colour, a
                // non-normal blend or any transparency flag needs blending (Mid). Otherwise the
                // colour is stored directly (Simple).
                if (maskData != null)
                {
                    colorType = ColorType.Full;
                }
                else if ((m_iLastSimpleColor & 0xff000000) != 0xFF000000 || blendMode != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                {
                    // Opaque is easy. All TINY images have this no matter the color. So skip the blend math.
                    colorType = ColorType.Mid;
                }

                switch (pOrthogonalEnum)
                {
                    case OrthogonalEnum.None:
                    {
                        //It is close enough to one, but everything is off. Normal matrix calculation.
                        Rectangle oDestUnitRect = new Rectangle(0, 0, 1, 1);
                        // The matrix maps the unit source square onto the destination points.
                        // Inverting it lets each destination pixel be mapped back to decide
                        // whether the square covers it.
                        Matrix    drawMatrix    = new Matrix(oDestUnitRect, pPoints);
                        drawMatrix.Invert();

                        float[] elements = drawMatrix.Elements;
                        drawMatrix.Dispose();

                        // A negative intersect origin is treated as 0 for the mapping.
                        float posX = (pIntercestRect.X >= 0) ? pIntercestRect.X : 0;
                        float posY = (pIntercestRect.Y >= 0) ? pIntercestRect.Y : 0;

                        for (int heightIdx = height - 1; heightIdx >= 0; --heightIdx)
                        {
                            // In source.
                            int loop_rowOffset = (pIntercestRect.Y + heightIdx) * backgroundWidth + pIntercestRect.X;
                            int* loop_pBufferXY = (int*)((byte*)bmpData.Scan0 + (long)heightIdx * (long)bmpStride);

                            float loop_sourceY_X = posY + heightIdx;
                            float loop_sourceX_X = posX;

                            // The inverse matrix elements are laid out as m11, m12, m21, m22, dx,
                            // dy. The y-dependent terms are computed once per row, so the inner
                            // loop only adds the x term.
                            float loop_aposSubMatrixY = elements[2] * loop_sourceY_X + elements[4];
                            float loop_posSubMatrixY = elements[3] * loop_sourceY_X + elements[5];

                            for (int widthIdx = 0; widthIdx < width; ++widthIdx)
                            {
                                float loop_posXF = elements[0] * loop_sourceX_X + loop_aposSubMatrixY;
                                float loop_posYF = elements[1] * loop_sourceX_X + loop_posSubMatrixY;

                                loop_sourceX_X += 1;

                                // A pixel is covered only when its back-mapped point lies in [0,1)
                                // on both axes. The >= 0 tests are needed because the int cast
                                // truncates toward zero, so -0.5 would otherwise pass as 0.
                                if (loop_posXF >= 0 && loop_posYF >= 0 && oDestUnitRect.Contains((int)loop_posXF, (int)loop_posYF))
                                {
                                    switch (colorType)
                                    {
                                        case ColorType.Simple:
                                        {
                                            //This is very important. This is 3 CPU cycles vs 18 for the default combineColor.
                                            loop_pBufferXY[widthIdx] = m_iLastSimpleColor;
                                            break;
                                        }
                                        case ColorType.Mid:
                                        {
                                            loop_pBufferXY[widthIdx] = PDFGraphicsGDIBuffered.BlendImage(loop_pBufferXY[widthIdx], m_iLastSimpleColor, blendMode);
                                            break;
                                        }
                                        case ColorType.Full:
                                        {
                                            // The mask byte comes from the same background
                                            // position as the pixel being written.
                                            loop_pBufferXY[widthIdx] = PDFGraphicsGDIBuffered.BlendImage(loop_pBufferXY[widthIdx], maskData[widthIdx + loop_rowOffset], m_iLastSimpleColor, blendMode, -1);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }

                    default:
                    {
                        // For an axis-aligned placement the single pixel covers the whole
                        // intersection, so every pixel is written without per-pixel mapping.
                        switch (colorType)
                        {
                            case ColorType.Simple:
                            {
                                for (int heightIdx = height - 1; heightIdx >= 0; --heightIdx)
                                {
                                    int* widthData = (int*)((byte*)bmpData.Scan0 + (long)heightIdx * (long)bmpStride);
                                    for (int widthIdx = 0; widthIdx < width; ++widthIdx)
                                    {
                                        widthData[widthIdx] = m_iLastSimpleColor;
                                    }
                                }
                                break;
                            }
                            case ColorType.Mid:
                            {
                                for (int heightIdx = height - 1; heightIdx >= 0; --heightIdx)
                                {
                                    int* widthData = (int*)((byte*)bmpData.Scan0 + (long)heightIdx * (long)bmpStride);
                                    for (int widthIdx = 0; widthIdx < width; ++widthIdx)
                                    {
                                        widthData[widthIdx] = PDFGraphicsGDIBuffered.BlendImage(widthData[widthIdx], m_iLastSimpleColor, blendMode);
                                    }
                                }
                                break;
                            }
                            case ColorType.Full:
                            {
                                for (int heightIdx = height - 1; heightIdx >= 0; --heightIdx)
                                {
                                    int  loop_rowOffset = (pIntercestRect.Y + heightIdx) * backgroundWidth + pIntercestRect.X;
                                    int* widthData      = (int*)((byte*)bmpData.Scan0 + heightIdx * bmpStride);

                                    for (int widthIdx = 0; widthIdx < width; ++widthIdx)
                                    {
                                        widthData[widthIdx] = PDFGraphicsGDIBuffered.BlendImage(widthData[widthIdx], maskData[widthIdx + loop_rowOffset], m_iLastSimpleColor, blendMode, -1);
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            finally
            {
                // bmpData stays null if LockBits threw, so the bitmap is unlocked only when it was
                // actually locked.
                if (bmpData != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).WriteableBitmap.UnlockBits(bmpData);
                }
            }
        }
    }

}
