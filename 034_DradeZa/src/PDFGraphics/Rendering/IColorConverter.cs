using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using Mirilix.Core.SharedUtilities;

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// IColorConverter converts image component data from a PDF document, to color components for rendering. 
    /// It is designed to extend the IComponentStreamDecoder, which decodes image streams into raw component values (1,2,4, or 8 bits per component).
    /// The IColorConverter provides the abstractions to allow simple, unmasked conversions (pixels will write directly to the pixel buffer),
    /// To masked complex (mask and alpha channel) conversions.
    /// 
    /// The IColorConverter also provides abstractions for color space components which provide interpolation of 8 bit components through the ComponentInterpolator property.
    /// </summary>
    public interface IColorConverter
    {
        /// <summary>
        /// Colour space the input components are read in.
        /// </summary>
        AColorSpace ColorSpace { get; }
        /// <summary>
        /// Interpolator for 8-bit components, as the summary describes.
        /// </summary>
        ComponentInterpolator Interpolator { get; }
        /// <summary>
        /// Bits per input component: 1, 2, 4 or 8.
        /// </summary>
        int InputBitsPerComponent { get; }
        /// <summary>
        /// Components per input pixel, e.g. 3 for RGB, so one pixel holds InputComponentCount ×
        /// InputBitsPerComponent bits.
        /// </summary>
        int InputComponentCount { get; }
        /// <summary>
        /// When true, pixels can be written straight to the pixel buffer without an intermediate
        /// step.
        /// </summary>
        bool IsSimple { get; }

		/// <summary>
		/// Converter Type defines the kind of conversion that will be performed.
		/// Simple means basic compoment conversion.
		/// SimpleMasked means a conversion from basic decompressed component data first
		/// to an intermediate pixel format.
		/// SimpleMasked means the data is masked in addition to the basic conversion.
		/// ComplexNotMasked means the data is processed through a decompressor first,
		/// ComplexMasked means the data is masked in addition to the basic conversion.
		/// </summary>
		ConverterType ConverterType { get; }
		/// <summary>
		/// Pixel layout the converted output is written in.
		/// </summary>
		PDFPixelFormat OutputFormat { get; }

		#region Methods
        /// <summary>
        /// Convert and write buffer of simple color to scan0.
        /// </summary>
        unsafe void ConvertWriteSimpleNotMasked(byte* buffer, byte* pixel);

        /// <summary>
        /// Unlike the Simple forms, the output pixel is a managed array.
        /// </summary>
        unsafe void ConvertWriteNotMasked(byte* buffer, byte[] pixel);

        /// <summary>
        /// Takes raw pointers, so the caller must keep both buffers pinned and sized for one pixel.
        /// </summary>
        unsafe void ConvertWriteSimpleMasked(byte* buffer, byte* pixel);

        /// <summary>
        /// Masked conversion with the output pixel in a managed array.
        /// </summary>
        unsafe void ConvertWriteMasked(byte* buffer, byte[] pixel);

        /// <summary>
        /// Fills the palette entries for indexed colorspace.
        /// </summary>
        /// <param name="pPaletteEntries">The palette entries.</param>
        void FillPaletteEntries(int[] pPaletteEntries);

        /// <summary>
        /// Fills the palette entries for indexed colorspace.
        /// </summary>
        /// <param name="pPaletteEntries">The palette entries.</param>
        /// <param name="pLookup">The component lookup table.</param>
        void FillPaletteEntries(int[] pPaletteEntries, byte[] pLookup);

        /// <summary>
        /// For indexed colorspace, forces the component value of 0 to be treated as alpha, overriding the need for a mask or smask.
        /// </summary>
        void ForceIncludeAlphaChannel();
    
        /// <summary>
        /// Flag indicates if ColorMask was applied if applicable during conversion process.
        /// </summary>
        bool ColorMaskWasApplied { get; set; }
		#endregion
    }
}
