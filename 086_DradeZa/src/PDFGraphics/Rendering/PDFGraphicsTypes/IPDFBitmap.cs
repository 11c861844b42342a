/*
 * Declares the bitmap abstraction the renderer works with. It covers size, stride, pixel format
 * and resolution, cloning and cropping, saving, raw pixel access, pixel-format and palette
 * conversions, masking and transparency, and solid fills. Raw access comes as a pointer from
 * LockBits, as a byte array from LockBitsByteArr, each with its own unlock member, or in stripes
 * through StripeCount and BuildNextStripeLockBits. Most conversions report through a bool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.PathBuilder;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface IPDFBitmap : IDisposable
    {
        IPDFGraphicsFactory PDFGraphicsFactory { get; }
        bool IsDisposable { get; set; }
        BBSize Size { get; }
        int Width { get; }
        int Height { get; }
        /// <summary>
        /// Stride is the stored byte length of one row, which can be larger than Width times bytes
        /// per pixel.
        /// </summary>
        int Stride { get; }
        int StripeCount { get; }
        PDFPixelFormat PDFPixelFormat { get; }
        BBPointF[] DrawPoints { get; }

        IPDFBitmap Clone();
        IPDFBitmap Clone(bool pFullClone);
        IPDFBitmap CopyRectangle(BBRectangle subRect);
        void SetResolution(float pHorizonalDPI, float pVerticalDPI);
        float RenderedScale { get; set; }
        float HorizontalResolution { get; }
        float VerticalResolution { get; }
        bool Interpolate { get; }

        IPDFBitmap GetPDFBitmap();
        IPDFBitmap GetPDFBitmap(IntPtr pFixedDataPtr);
        void Save(Stream pStream, PDFImageFormat pImageFormat);
        void Save(string pStream, PDFImageFormat pImageFormat);

        IntPtr LockBits();
        void UnlockBits();
        byte[] LockBitsByteArr();
        byte[] LockBitsByteArr(PDFPixelFormat pDFPixelFormat);
        void UnlockBitsByteArr();

        bool IsGrayScale();
        bool IsBlackAndWhite();
        /// <summary>
        /// Returns one converted row as bytes, while ConvertPixelFormat acts on the whole bitmap
        /// and returns a bool.
        /// </summary>
        byte[] ConvertPixelFormatRow(byte[] pRowData, PDFPixelFormat pPDFPixelFormat, int pRowIndex);
        bool ConvertPixelFormat(PDFPixelFormat pPDFPixelFormat);
        void RotateFlip(PDFRotateFlipType pRotateFlipType);
        void ProcessPixels(APDFBitmap.ProcessPixel pProcessor);

        void Clear(BBColor pColor);
        void FillPath(BBColor pColor, PDFPath pPath);
        void FillPath(BBColor pColor, PDFPath pPath, BBMatrix pMatrix);
        void FillRectangle(BBColor pColor, BBRectangle pRectangle);
        IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics);
        string ComputeChecksum();

        void InitalizeImageMask(bool pFirstObjDrawn);
        bool CheckImageMaskForTransparency();
        bool IsImageMaskColor { get; }
        void SetImageMaskColor(BBColor pFillColor, bool pPrinting);
        void SetLayerMaskColor();
        void ApplyMaskColors(HashSet<int> colors);
        void ApplyImageMask(IPDFBitmap sMaskPDFBitmap, BBColor color);
        void ApplyMaskColor(BBColor pTransparentColor);
        /// <summary>
        /// Unlike ApplyImageMask, which returns nothing, ApplySMask takes the page and returns an
        /// IPDFBitmap for the caller to use.
        /// </summary>
        IPDFBitmap ApplySMask(Page pPage, IPDFBitmap sMaskPDFBitmap);
        IPDFBitmap GetSMask();
        BBColor MatteColor { get; set; }

        /// <summary>
        /// Palette colors are plain ints, and PaletteEntriesReset and PaletteEntriesTryBuild also
        /// hand back int arrays.
        /// </summary>
        int[] PaletteEntries { get; set; }
        int[] PaletteEntriesReset();
        int[] PaletteEntriesTryBuild();
        string PaletteEntriesAsString { get; }
        void BuildGreyScalePalette();
        void Build1BitScalePalette(ColorSpace.ColorInterpolation pColorInterpolation);
        void Build8BitScalePalette();
        void Build8BitScalePalette(ColorSpace.ColorInterpolation pColorInterpolation);

        /// <summary>
        /// The out color holds the found color when the result is true; the second overload adds
        /// pColorPlay and pSizeLimit.
        /// </summary>
        bool IsSolidColor(out BBColor pColor);
        bool IsSolidColor(out BBColor pColor, int pColorPlay, bool pSizeLimit);
        bool TryParseGrayScale();
        bool ConvertToMonochrome();
        bool ConvertToGrayscale();
        bool ConvertTo8BitColor();
        bool ConvertToColorScale(ColorSpace.ColorInterpolation pImageColorInterpolation);
        bool AdjustHueLuminositySaturation(float pImageHue, float pImageLuminosity, float pImageSaturation);

        /// <summary>
        /// Returns the next stripe's bytes and passes its height out through pHeight, so repeated
        /// calls walk the StripeCount stripes.
        /// </summary>
        byte[] BuildNextStripeLockBits(out int pHeight);
        int GetScanLinePosition(int pLineIndex);
        void TransformPoints(BBMatrix pMatrix);
        void TransformPoints(float[] pMatrixElements);
        IPDFBitmap DownSample(int pWidth, int pHeight);
        bool IsStrideBroken();
    }
}
