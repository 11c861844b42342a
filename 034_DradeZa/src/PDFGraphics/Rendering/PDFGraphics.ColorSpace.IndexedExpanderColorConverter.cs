/*
 * Turns one indexed component per pixel into a 32-bit ARGB pixel by looking the index up in a
 * palette of packed ARGB integers. Color space, interpolator, input bit depth, component count and
 * palette filling all come from the wrapped converter. Only the byte-array write methods work: the
 * pointer-based simple methods throw NotSupportedException. Because IsSimple is false,
 * ConverterType is always ComplexMasked.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Resources;
using DradeZa.PDFTypes;
using System;

namespace DradeZa.PDFGraphics.Rendering
{
    public class IndexedExpanderColorConverter : IColorConverter
    {
        private readonly IColorConverter _baseConverter;

        /// <summary>
        /// Packed ARGB values indexed by a byte, so 256 entries cover every index; a shorter array
        /// throws on larger indices.
        /// </summary>
        private int[] _palette;
        
        public IndexedExpanderColorConverter(IColorConverter pConverter, int[] palette)
        {
            _baseConverter = pConverter;
            // Copied once here; later changes on either converter do not reach the other.
            ColorMaskWasApplied = _baseConverter.ColorMaskWasApplied;
            _palette = palette;
        }

        public AColorSpace ColorSpace
        {
            get { return _baseConverter.ColorSpace; }
        }

        public ComponentInterpolator Interpolator
        {
            get { return _baseConverter.Interpolator; }
        }

        public int InputBitsPerComponent
        {
            get { return _baseConverter.InputBitsPerComponent; }
        }

        public int InputComponentCount
        {
            get { return _baseConverter.InputComponentCount; }
        }

        public bool IsSimple
        {
            get { return (false); }
        }

        public ConverterType ConverterType
        {
            get { return IsSimple ? ConverterType.SimpleMasked : ConverterType.ComplexMasked; }
        }

        public PDFPixelFormat OutputFormat
        {
            get { return PDFPixelFormat.Format32bppArgb; }
        }

        public unsafe void ConvertWriteNotMasked(byte* buffer, byte[] pixel)
        {
            // Only the first component is used: the base converter's interpolator maps it, and the
            // result becomes a byte that serves as the palette index.
            var index = AColorSpace.NormalizedComponentToByte(_baseConverter.Interpolator.Interpolate(0, pixel[0]));
            
            // Written as B, G, R, A, the in-memory order of Format32bppArgb on little-endian
            // machines; the buffer needs room for four bytes.
            BBColor paletteColor = BBColor.FromArgb(_palette[index]);
            *(buffer++) = paletteColor.B;
            *(buffer++) = paletteColor.G;
            *(buffer++) = paletteColor.R;
            *buffer = paletteColor.A;
        }

        public unsafe void ConvertWriteMasked(byte* buffer, byte[] pixel)
        {
            // Writes exactly what ConvertWriteNotMasked writes, with the palette entry's own alpha
            // as the output alpha.
            var index = AColorSpace.NormalizedComponentToByte(_baseConverter.Interpolator.Interpolate(0, pixel[0]));

            BBColor paletteColor = BBColor.FromArgb(_palette[index]);
            *(buffer++) = paletteColor.B;
            *(buffer++) = paletteColor.G;
            *(buffer++) = paletteColor.R;
            *buffer = paletteColor.A;
        }

        public unsafe void ConvertWriteSimpleNotMasked(byte* buffer, byte* pixel)
        {
            throw new NotSupportedException();
        }

        public unsafe void ConvertWriteSimpleMasked(byte* buffer, byte* pixel)
        {
            throw new NotSupportedException();
        }

        public void FillPaletteEntries(int[] pPaletteEntries)
        {
            _baseConverter.FillPaletteEntries(pPaletteEntries);
        }

        public void FillPaletteEntries(int[] pPaletteEntries, byte[] pLookup)
        {
            _baseConverter.FillPaletteEntries(pPaletteEntries, pLookup);
        }

        public void ForceIncludeAlphaChannel()
        {
            _baseConverter.ForceIncludeAlphaChannel();
        }

        public bool ColorMaskWasApplied { get; set; }
    }
}
