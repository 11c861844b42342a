/*
 * Wraps another colour converter so that each pixel's single component is treated as an index into
 * a palette of packed ARGB values, and writes 32-bit pixels. Everything except the per-pixel
 * writes, the output format and the simple flag is forwarded to the wrapped converter.
 */
using System;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.Rendering
{
	public class IndexedExpanderColorConverter : IColorConverter
	{
		private readonly IColorConverter _baseConverter;
		private int[] _palette;

		public IndexedExpanderColorConverter( IColorConverter pConverter, int[] palette )
		{
			_baseConverter = pConverter;
			// Copied once here and settable independently afterwards.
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
			get
			{
				return _baseConverter.InputBitsPerComponent;
			}
		}

		public int InputComponentCount
		{
			get
			{
				return _baseConverter.InputComponentCount;
			}
		}

		/// <summary>
		/// Being false, ConverterType is always ComplexMasked; the pointer-based simple writers are
		/// not supported.
		/// </summary>
		public bool IsSimple { get { return false; } }

		public ConverterType ConverterType { get { return IsSimple ? ConverterType.SimpleMasked : ConverterType.ComplexMasked; } }

		public PDFPixelFormat OutputFormat { get { return PDFPixelFormat.Format32bppArgb; } }

		/// <summary>
		/// The component is interpolated with the wrapped converter's interpolator and turned into
		/// a byte, so the palette needs an entry for every index up to 255 that the data can
		/// produce. Bytes are written B, G, R, A, and the masked variant below does the same.
		/// </summary>
		public unsafe void ConvertWriteNotMasked( byte* buffer, byte[] pixel )
		{
			byte colorEntry = AColorSpace.NormalizedComponentToByte( _baseConverter.Interpolator.Interpolate( 0, pixel[0] ) );
			BBColor color = BBColor.FromArgb( _palette[colorEntry] );
			*buffer = color.B;
			buffer[1] = color.G;
			buffer[2] = color.R;
			buffer[3] = color.A;
		}

		public unsafe void ConvertWriteMasked( byte* buffer, byte[] pixel )
		{
			byte colorEntry = AColorSpace.NormalizedComponentToByte( _baseConverter.Interpolator.Interpolate( 0, pixel[0] ) );
			BBColor color = BBColor.FromArgb( _palette[colorEntry] );
			*buffer = color.B;
			buffer[1] = color.G;
			buffer[2] = color.R;
			buffer[3] = color.A;
		}

		public unsafe void ConvertWriteSimpleNotMasked( byte* buffer, byte* pixel )
		{
			throw new NotSupportedException();
		}

		public unsafe void ConvertWriteSimpleMasked( byte* buffer, byte* pixel )
		{
			throw new NotSupportedException();
		}

		public void FillPaletteEntries( int[] pPaletteEntries )
		{
			_baseConverter.FillPaletteEntries( pPaletteEntries );
		}

		public void FillPaletteEntries( int[] pPaletteEntries, byte[] pLookup )
		{
			_baseConverter.FillPaletteEntries( pPaletteEntries, pLookup );
		}

		public void ForceIncludeAlphaChannel()
		{
			_baseConverter.ForceIncludeAlphaChannel();
		}

		public bool ColorMaskWasApplied { get; set; }
	}
}
