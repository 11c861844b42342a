/*
 * Draws an image of exactly one pixel as a single flat colour. CalculateTempColor decodes that
 * pixel from the stored data or palette into a 32-bit ARGB value, passes it through
 * ProcessColorAlphaGray with the requested opacities, and caches the result. Each drawing path
 * calls it first and then uses iTempColor. Draw fills with a Direct2D brush, and GetPDFBitmap
 * wraps the colour in a new 1×1 BGRA bitmap. DrawToFast writes into a locked GDI background
 * bitmap, either testing each destination pixel against the inverse draw transform or filling the
 * whole intersection.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Windows.PDF.PDFGraphicsWin.DX;
using System;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public class DrawImageTiny1x1 : DrawImageTiny
    {
        /// <summary>
        /// iFillOpacity and iDrawOpacity record the opacities iTempColor was computed with.
        /// CalculateTempColor reuses iTempColor only when both match the request.
        /// </summary>
        private int iFillOpacity;

        private int iDrawOpacity;

        /// <summary>
        /// iTempColor doubles as the cache marker: 0 means not yet computed, so a colour that works
        /// out to 0 is recomputed on every call.
        /// </summary>
        private int iTempColor;

        public DrawImageTiny1x1(PDFPixelFormat pPDFPixelFormat) : base(1, 1, pPDFPixelFormat)
        {
            // With iTempColor at 0, the first CalculateTempColor call computes the colour whatever
            // these two values are.
            iFillOpacity = -1;
            iDrawOpacity = -2;
            iTempColor = 0;
        }

        public static DrawImageTiny1x1 FromBitmap(Bitmap pBitmap)
        {
            return new DrawImageTiny1x1(pBitmap);
        }

        /// <summary>
        /// Only iTempColor is set here, so the opacity fields start at 0. The first call still
        /// computes because iTempColor is 0.
        /// </summary>
        protected DrawImageTiny1x1(Bitmap pBitmap) : base(pBitmap)
        {
            iTempColor = 0;
        }

        /// <summary>
        /// Copies the cached colour together with the opacities it was computed for, so the clone
        /// can reuse it without decoding again.
        /// </summary>
        public DrawImageTiny1x1(DrawImageTiny1x1 pDitSource, bool pFullClone)
            : base(pDitSource, pFullClone)
        {
            iFillOpacity = pDitSource.iFillOpacity;
            iDrawOpacity = pDitSource.iDrawOpacity;
            iTempColor = pDitSource.iTempColor;
        }

        public override IPDFBitmap Clone()
        {
            return new DrawImageTiny1x1(this, pFullClone: false);
        }

        public override IPDFBitmap Clone(bool pFullClone)
        {
            return new DrawImageTiny1x1(this, pFullClone);
        }

        private void CalculateTempColor(int pFillOpacity, int pDrawOpacity)
        {
            if (iTempColor != 0)
            {
                if (pFillOpacity == iFillOpacity && pDrawOpacity == iDrawOpacity)
                {
                    return;
                }
            }
            iFillOpacity = pFillOpacity;
            iDrawOpacity = pDrawOpacity;
            int pPixel;
            switch(m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Indexed1:
                    // Indexed1 reads the most significant bit of the first byte as the pixel,
                    // which picks palette entry 0 or 1.
                    pPixel = ((m_oData[0] & 0x80) == 0) ? m_oPaletteEntries[0] : m_oPaletteEntries[1];
                    iTempColor = pPixel;
                    break;
                case PDFPixelFormat.Indexed8:
                    pPixel = m_oPaletteEntries[m_oData[0]];
                    iTempColor = pPixel;
                    break;
                case PDFPixelFormat.BGR:
                    // BGR bytes 0 to 2 are packed into bits 0-23, and alpha is forced to 0xFF
                    // (-16777216).
                    pPixel = (-16777216) | ((m_oData[2] << 8 | m_oData[1]) << 8 | m_oData[0]);
                    iTempColor = pPixel;
                    break;
                case PDFPixelFormat.BGRA:
                    // BGRA takes alpha from byte 3, so the int is the four bytes read low byte
                    // first.
                    pPixel = ((m_oData[3] << 8 | m_oData[2]) << 8 | m_oData[1]) << 8 | m_oData[0];
                    iTempColor = pPixel;
                    break;
            }
            iTempColor = APDFGraphics.ProcessColorAlphaGray(iTempColor, pFillOpacity, pDrawOpacity);
        }

        internal int GetAlternateColor()
        {
            // Requests both opacities at 255, whereas GetPDFBitmap and Draw pass -1 as the second.
            CalculateTempColor(byte.MaxValue, byte.MaxValue);
            return iTempColor;
        }

        public override IPDFBitmap GetPDFBitmap()
        {
            CalculateTempColor(byte.MaxValue, -1);
            // The ARGB int is split low byte first, which gives the B, G, R, A byte order that the
            // BGRA format expects.
            byte[] array = new byte[4];
            array[0] = (byte)iTempColor;
            array[1] = (byte)(iTempColor >> 8);
            array[2] = (byte)(iTempColor >> 16);
            array[3] = (byte)(iTempColor >> 24);
            byte[] pSourceData = array;
            return Factory.Worker.CreatePDFBitmap(1, 1, PDFPixelFormat.BGRA, pSourceData, null);
        }

        public override void Draw(SharpDX.Direct2D1.DeviceContext pGraphics, BBRectangle pBitmapRect)
        {
            // For any orientation other than None, the bounding rectangle of the draw points is
            // filled directly. None instead maps a unit square through a transform.
            OrthogonalEnum orthogonalEnum = PDFRectangle.GetOrthogonalEnum(m_oDrawPoints);
            CalculateTempColor(byte.MaxValue, -1);

            using (SharpDX.Direct2D1.SolidColorBrush brush = new SharpDX.Direct2D1.SolidColorBrush(pGraphics, SharpDXUtil.ToSharpDXColor(iTempColor)))
            {
                switch (orthogonalEnum)
                {
                    case OrthogonalEnum.None:
                        {
                            // The matrix maps the image's own 1 by 1 rectangle onto the draw
                            // points, so filling the unit rectangle under it covers the area those
                            // points describe.
                            var matrix = new BBMatrix(new BBRectangleF(0, 0, m_iWidth, m_iHeight), m_oDrawPoints);
                            const float tolerance = 0.00001f;
                            float[] elements = matrix.Elements;
                            // Snapping near-zero elements removes float noise, such as the cosine
                            // of a 90-degree rotation, which comes out near -4.4e-8 rather than 0.
                            for (int i = 0; i < 6; i++)
                            {
                                if (Math.Abs(elements[i]) < tolerance)
                                    elements[i] = 0;
                            }
                            var newTransform = new SharpDX.Matrix3x2(elements);
                            var oldTransform = pGraphics.Transform;
                            try
                            {
                                // The image matrix is multiplied on the left of the current
                                // transform, so under SharpDX's row-vector convention it applies
                                // first. The finally block restores the caller's transform even if
                                // the fill throws.
                                pGraphics.Transform = newTransform * oldTransform;
                                pGraphics.FillRectangle(new SharpDX.RectangleF(0, 0, 1, 1), brush);
                            }
                            finally
                            {
                                pGraphics.Transform = oldTransform;
                            }
                        }
                        break;
                    default:
                        var bounds = SharpDXUtil.GetBoundingRect(m_oDrawPoints);
                        pGraphics.FillRectangle(bounds, brush);
                        break;
                }
            }
        }

        protected override unsafe void DrawToFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect, int pDTValue)
        {
            // An empty intersection returns before the background bitmap is locked.
            int height = pIntercestRect.Height;
            int width = pIntercestRect.Width;
            if (height == 0 || width == 0)
            {
                return;
            }
            BitmapData bitmapData = null;
            int stride = 0;
            try
            {
                byte fillOpacity = pPDFGraphics.FillOpacity;
                byte[] sMaskData = (m_eTransparencyFlags != ADrawImage.MaskType.SMask) ? pPDFGraphics.SMaskData : null;
                BlendModeEnum blendMode = pPDFGraphics.BlendMode;
                int width2 = pPDFGraphics.BackgroundRectangle.Width;
                // The lock covers only the intersection, so row 0 of bitmapData is background row
                // pIntercestRect.Y and its column 0 is pIntercestRect.X.
                bitmapData = ((PDFGraphicsGDIBuffered)pPDFGraphics).BackgroundBitmap.LockBits(pIntercestRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                stride = bitmapData.Stride;
                // pDTValue is passed as the draw opacity, so the colour is recomputed whenever it
                // or fillOpacity differs from the last call.
                CalculateTempColor(fillOpacity, pDTValue);
                ColorType colorType = ColorType.Simple;



                // Simple requires the colour's own alpha to be 0xFF, because it overwrites the
                // destination without blending. Full is chosen only when sMaskData is non-null,
                // which is why the Full writes below index it without a null test.
                if (sMaskData != null)
                {
                    colorType = ColorType.Full;
                }
                else if ((iTempColor & -16777216) != -16777216 || blendMode != BlendModeEnum.CompatibleAndFast || m_eTransparencyFlags != 0)
                {
                    colorType = ColorType.Mid;
                }
                switch (pOrthogonalEnum)
                {
                    case OrthogonalEnum.None:
                        {
                            // The inverted matrix maps background pixel coordinates back into the
                            // unit square of the single source pixel. A destination pixel is
                            // painted only if its mapped top-left corner falls inside that 1 by 1
                            // rectangle.
                            BBRectangle bBRectangle = new BBRectangle(0, 0, 1, 1);
                            BBMatrix bBMatrix = new BBMatrix((BBRectangleF)bBRectangle, pPoints);
                            bBMatrix.Invert();
                            float[] elements = bBMatrix.Elements;
                            // Mapped coordinates use absolute background positions, with the
                            // intersection origin clamped to 0.
                            float num = ((pIntercestRect.X >= 0) ? pIntercestRect.X : 0);
                            float num2 = ((pIntercestRect.Y >= 0) ? pIntercestRect.Y : 0);

                            for (int i = height - 1; i >= 0; i--)
                            {
                                // num3 indexes the mask by background position, using row
                                // pIntercestRect.Y + i and the background width as the row length.
                                int num3 = (pIntercestRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pIntercestRect.X;
                                int* ptr = (int*)((byte*)bitmapData.Scan0.ToPointer() + i * stride);
                                float pY = num2 + (float)i;
                                float pX = num;
                                // num4 and num5 hold the row-constant part of the inverse
                                // transform, so per pixel only elements[0] and elements[1] times
                                // pX are added.
                                float num4 = elements[2] * pY + elements[4];
                                float num5 = elements[3] * pY + elements[5];
                                for (int j = 0; j < width; j++)
                                {
                                    float num6 = elements[0] * pX + num4;
                                    float num7 = elements[1] * pX + num5;
                                    pX += 1f;
                                    // The non-negative checks are needed because (int) truncates
                                    // toward zero, so values in (-1, 0) would otherwise fall
                                    // inside cell 0.
                                    if (num6 >= 0f && num7 >= 0f && bBRectangle.Contains((int)num6, (int)num7))
                                    {
                                        switch (colorType)
                                        {
                                            case ColorType.Simple:
                                                ptr[j] = iTempColor;
                                                break;
                                            case ColorType.Mid:
                                                ptr[j] = APDFGraphics.ProcessColor(ptr[j], iTempColor, blendMode);
                                                break;
                                            case ColorType.Full:
                                                ptr[j] = APDFGraphics.ProcessColor(ptr[j], sMaskData[j + num3], iTempColor, blendMode, -1);
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        {
                            // Here every pixel of the locked intersection is written, with no
                            // per-pixel containment test.
                            switch (colorType)
                            {
                                case ColorType.Simple:
                                    {
                                        for (int m = height - 1; m >= 0; m--)
                                        {
                                            int* ptr2 = (int*)((byte*)bitmapData.Scan0.ToPointer() + m * stride);
                                            for (int num9 = 0; num9 < width; num9++)
                                            {
                                                ptr2[num9] = iTempColor;
                                            }
                                        }

                                        break;
                                    }
                                case ColorType.Mid:
                                    for (int k = height - 1; k >= 0; k--)
                                    {
                                        int* ptr3 = (int*)((byte*)bitmapData.Scan0.ToPointer() + k * stride);
                                        for (int n = 0; n < width; n++)
                                        {
                                            ptr3[n] = APDFGraphics.ProcessColor(ptr3[n], iTempColor, blendMode);
                                        }
                                    }
                                    break;
                                case ColorType.Full:
                                    for (int num8 = height - 1; num8 >= 0; num8--)
                                    {
                                        int num10 = (pIntercestRect.Y + num8) * pPDFGraphics.BackgroundRectangle.Width + pIntercestRect.X;
                                        int* ptr4 = (int*)((byte*)bitmapData.Scan0.ToPointer() + num8 * stride);
                                        for (int num11 = 0; num11 < width; num11++)
                                        {
                                            ptr4[num11] = APDFGraphics.ProcessColor(ptr4[num11], sMaskData[num11 + num10], iTempColor, blendMode, -1);
                                        }
                                    }
                                    break;
                            }
                            break;
                        }
                }
            }
            finally
            {
                // Unlock runs only when LockBits succeeded; bitmapData stays null if the cast or
                // the lock throws.
                if (bitmapData != null)
                {
                    ((PDFGraphicsGDIBuffered)pPDFGraphics).BackgroundBitmap.UnlockBits(bitmapData);
                }
            }
        }
    }
}
