using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using OpenTK.Graphics.ES20;
using SkiaSharp;
using System;
using System.Threading;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
    /// <summary>
    /// Stores the possible values picking what is set in the transparency map
    /// </summary>
    public enum MaskType
    {
        /// <summary>
        /// No Transparency Value
        /// </summary>
        None = 0,
        /// <summary>
        /// Color mask
        /// </summary>
        ColorMask = 1,
        /// <summary>
        /// Transparency Mask
        /// </summary>
        Stencil = 2,
        /// <summary>
        /// SMask
        /// </summary>
        SMask = 3,
    }

    /// <summary>
    /// Tells which byte layout a Skia bitmap's pixel buffer holds.
    /// </summary>
    public enum SkiaPixelFormat
    {
        /// <summary>
        /// Four Byte Pixel format
        /// </summary>
        RGBA,

        /// <summary>
        /// Three Byte Pixel format, with 4th byte padded to 0x00
        /// </summary>
        RGB,

        /// <summary>
        /// A boolean value for each pixel
        /// </summary>
        AlphaMask,

        /// <summary>
        /// A 1 byte value indicating the color.  4 bytes per alpha value
        /// </summary>
        Grayscale,
    }

    /// <summary>
    /// A bitmap that can be drawn onto a Skia canvas and that reports which kind of transparency
    /// mask it carries.
    /// </summary>
    public interface IRenderableBitmapSk :  IRenderableBitmap, IDisposable, ISkBitmapWriter
    {
        /// <summary>
        /// Holds one MaskType value; None means no transparency data.
        /// </summary>
        MaskType TransparencyFlags { get; }
    }
}

namespace Mirilix.Core.PDFGraphicsSkia
{
    /// <summary>
    /// Draws bitmap content onto a Skia canvas, either as an image or as a mask.
    /// </summary>
    public interface ISkBitmapWriter
    {
        /// <summary>
        /// Null or None optional arguments mean no progress callback, no cancellation, no pixel
        /// snapping and no paint given.
        /// </summary>
        void Draw(SKCanvas pCanvas,
            Action pProgressUpdate = null,
            CancellationToken? pCancel = null,
            PixelSnapMode pSnapMode = PixelSnapMode.None,
            SKPaint pPaint = null);

        /// <summary>
        /// Unlike Draw, this method requires a paint from the caller.
        /// </summary>
        void DrawMask(SKCanvas skCanvas, SKPaint paint,
            Action pProgressUpdate = null,
            CancellationToken? pCancel = null
        );
    }
}
