/*
 * Implements the CalGray colour space. The constructor reads a PDF dictionary for the white point,
 * an optional black point and the gamma, and ConvertToRGB maps one gray byte to a packed integer
 * colour by applying the gamma and scaling by the white point before XYZ2RGB. The nested Converter
 * renders images as 8-bit indexed output: the write methods emit one byte per pixel, and
 * FillPaletteEntries turns each possible byte into a colour. Where the colour mask covers a byte
 * value, it stores the transparent colour instead. The ParseColor overloads reuse the same
 * conversion for a single operand colour.
 */
using System;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace
{
	class CIECalGray : AColorSpace
	{
		/// <summary>
		/// Produces one palette index per pixel, so the colour work happens once per palette entry
		/// rather than once per pixel.
		/// </summary>
		private class Converter : IColorConverter
		{
			private CIECalGray _colorspace;
			private ComponentInterpolator _interpolator;
			private int[] _colorMask;
			private readonly bool _premultipliedAlpha;

			public Converter(CIECalGray colorspace, ComponentInterpolator interpolator, int[] colorMask, bool premultipliedAlpha)
			{
				_colorspace = colorspace;
				_interpolator = interpolator;
				// Only the first two mask entries are kept, since a one-component space has one
				// min/max pair; they are normalized against the interpolator before
				// FillPaletteEntries compares them with palette indices.
				_colorMask = NormalizeColorMask(colorMask != null ? colorMask.Take(2).ToArray() : null, interpolator);
				_premultipliedAlpha = premultipliedAlpha;
			}

			public AColorSpace ColorSpace
			{
				get { return _colorspace; }
			}

			public ComponentInterpolator Interpolator
			{
				get { return _interpolator; }
			}

			public int InputComponentCount
			{
				get { return _colorspace.ComponentCount; }
			}

			public bool IsSimple
			{
				get
				{
					return _interpolator.IsSimple;
				}
			}

			public int InputBitsPerComponent
			{
				get
				{
					return _interpolator.BitsPerComponent;
				}
			}

			public PDFPixelFormat OutputFormat
			{
				get
				{
					// Indexed output means each written byte is looked up in the palette that
					// FillPaletteEntries builds.
					return PDFPixelFormat.Format8bppIndexed;
				}
			}

			public bool ColorMaskWasApplied
			{
				get; set;
			}

			public ConverterType ConverterType
			{
				get
				{
					return this.ColorSpace.GetConverterType(this.IsSimple, this._colorMask != null);
				}
			}

			public void FillPaletteEntries(Int32[] pPaletteEntries)
			{
				// Each index i is itself the gray value; with a palette longer than 256 entries
				// the Byte cast wraps, so entry 256 gets the same colour as entry 0.
				for (int i = 0; i < pPaletteEntries.Length; i++)
				{
					Byte c = (Byte)i;
					if (IsPixelMasked(c, _colorMask))
					{
						pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
						// Set as soon as any entry is masked, so the caller can tell that
						// transparency is in use.
						ColorMaskWasApplied = true;
					}
					else
					{
						pPaletteEntries[i] = _colorspace.ConvertToRGB(c);
					}
				}
			}

			public void FillPaletteEntries(Int32[] pPaletteEntries, Byte[] pLookup)
			{
				// With one component per pixel, lookup entry i is the single byte at offset i, and
				// the loop stops at whichever array is shorter.
				Int32 iLen = Math.Min(pPaletteEntries.Length, pLookup.Length);
				for (int i = 0; i < iLen; i++)
				{
					Byte c = pLookup[this.InputComponentCount * i];
					if (IsPixelMasked(c, _colorMask))
					{
						pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
						ColorMaskWasApplied = true;
					}
					else
					{
						pPaletteEntries[i] = _colorspace.ConvertToRGB(c);
					}
				}
			}

			/// <summary>
			/// Indexed output has no alpha channel, so there is nothing to switch; transparency
			/// comes only from palette entries.
			/// </summary>
			public void ForceIncludeAlphaChannel()
			{
				// Do Nothing
			}

		    /// <summary>
		    /// The raw byte is already a palette index, so it is copied unchanged.
		    /// </summary>
		    unsafe public void ConvertWriteSimpleNotMasked(byte* buffer, byte* pixel)
		    {
                *buffer = *pixel;
		    }

		    /// <summary>
		    /// Component 0 is decoded by the interpolator and turned back into a byte, which then
		    /// serves as the palette index.
		    /// </summary>
		    unsafe public void ConvertWriteNotMasked(byte* buffer, Byte[] pixel)
		    {
		        *buffer = NormalizedComponentToByte(this._interpolator.Interpolate(0, pixel[0]));
		    }

		    /// <summary>
		    /// Masked values are resolved through the transparent palette entries, so the byte is
		    /// written the same way as in the unmasked path.
		    /// </summary>
		    unsafe public void ConvertWriteSimpleMasked(byte* buffer, byte* pixel)
		    {
		        *buffer = *pixel;
		    }

		    unsafe public void ConvertWriteMasked(byte* buffer, Byte[] pixel)
		    {
		        *buffer = NormalizedComponentToByte(this._interpolator.Interpolate(0, pixel[0]));
		    }
		}

		/// <summary>
		/// One 0..1 decode range for the single gray component.
		/// </summary>
		public static float[] DEFAULT_DECODEARRAY = new float[] { 0.0f, 1.0f };

		public override float[] DEFAULT_DECODE_ARRAY
		{
			get { return DEFAULT_DECODEARRAY; }
		}

		// PDF Dict
		private const String KEY_WHITEPOINT = "WhitePoint";
		private const String KEY_BLACKPOINT = "BlackPoint";
		// Gamma is “A number defining the gamma for the gray (A) component. Default Value: 1.”
		private const String KEY_GAMMA = "Gamma";

		private PDFDictionary m_oDict;

		// Object for a CIEBasedCalGray space
		protected float[] m_fWhitePoint;
		protected float[] m_fBlackPoint;
		protected float m_fGamma;

		public CIECalGray(PDFDictionary pDict)
		{
			m_oDict = pDict;
			Init();
			Parse();
		}

		/// <summary>
		/// Must run before Parse: it sets one component and a gamma of 1, and leaves the white and
		/// black points at zero until the dictionary supplies them.
		/// </summary>
		private void Init()
		{
			m_iComponentCount = 1;
			m_fWhitePoint = new float[3];
			m_fBlackPoint = new float[3];
			m_fGamma = 1.0f;
		}

		public override bool CanBeSimple
		{
			get { return true; }
		}

		// Get the name of the colorspace
		public override String Name
		{
			get { return AColorSpace.CS_CIE_CALGRAY; }
		}

		private void Parse()
		{
			// With a null dictionary the defaults from Init stay in place and nothing throws.
			if (m_oDict != null)
			{
				// Get the appropriate keys from the dictionary.
				PDFObject oWhitePoint = m_oDict[KEY_WHITEPOINT];
				PDFObject oBlackPoint = m_oDict[KEY_BLACKPOINT];
				PDFObject oGamma = m_oDict[KEY_GAMMA];

				// The whitepoint is required in CalGray colorspaces.
				if (oWhitePoint != null && oWhitePoint is PDFArray)
				{
					PDFArray pdfArrWhitePoint = oWhitePoint as PDFArray;
					for (int i = 0; i < 3; ++i)
					{
						// Each of the first three elements must be a PDF number; any other object
						// makes the cast throw InvalidCastException.
						PDFNumber pdfNum = (PDFNumber)pdfArrWhitePoint[i];
						m_fWhitePoint[i] = pdfNum.ValueFloat;
					}
				}
				else
				{
					// A missing WhitePoint, or one that is not an array, rejects the colour space
					// with ArgumentException.
					throw new ArgumentException(DradeZa.Properties.Resources.ErrMsgCalRBGMustContainWhitePointArray);
				}

				// Blackpoint is optional in CalGray
				if (oBlackPoint != null && oBlackPoint is PDFArray)
				{
					PDFArray pdfArrBlackPoint = oBlackPoint as PDFArray;
					m_fBlackPoint = new float[3];
					for (int i = 0; i < 3; ++i)
					{
						PDFNumber pdfNum = (PDFNumber)pdfArrBlackPoint[i];
						m_fBlackPoint[i] = (float)pdfNum.ValueFloat;
					}
				}

				// Gamma is optional
				if (oGamma != null && oGamma is PDFNumber)
				{
					// Only a single number is accepted here; any other Gamma object leaves the
					// default of 1.
					m_fGamma = ((PDFNumber)oGamma).ValueFloat;
				}
			}
		}

		// Convert a CIE A point into an RGB value
		// pA = Input A component
		public int ConvertToRGB(float pA)
		{
			// Maps the 0..255 input to 0..1. For example, 128 becomes about 0.502, which with
			// gamma 2.2 yields A of about 0.22; 255 gives A = 1, so X, Y and Z equal the white
			// point.
			pA /= 255.0f;

			// Compute the 'A' value
			float A = (float)Math.Pow(pA, m_fGamma);

			// Compute the XYZ values
			float X = m_fWhitePoint[0] * A;
			float Y = m_fWhitePoint[1] * A;
			float Z = m_fWhitePoint[2] * A;

			// Convert the XYZ values into an RGB value
			return XYZ2RGB(X, Y, Z);
		}

		public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
		{
			// Bit depths 2, 4 and 16 only trigger a report message; the converter is built the
			// same way for every depth.
			switch (interpolator.BitsPerComponent)
			{
				case 2:
				case 4:
				case 16:
					PDFUtil.Report.Msg("ColorSpace\\CalGray", "TEST: CIE CalGray BPC=" + interpolator.BitsPerComponent.ToString());
					break;
			}

			// maskData is dereferenced here, so it must be non-null even when no colour mask
			// applies.
			return new Converter(this, interpolator, maskData.ColorMask, premultipliedAlpha);
		}

		public override BBColor ParseColor(params String[] pComponents)
		{
			// Parses the operand with PDFUtil.NFI rather than the current culture.
			return ParseColor(new float[] {
				Single.Parse(pComponents[0], PDFUtil.NFI),
			});
		}

		public override BBColor ParseColor(params float[] pComponents)
		{
			// Converts the 0..1 operand to a byte first, because ConvertToRGB expects the 0..255
			// scale.
			Byte b1 = NormalizedComponentToByte(pComponents[0]);

			return BBColor.FromArgb(ConvertToRGB(b1));
		}

		public override Int32 ParseColorInt(params float[] pComponents)
		{
			Byte b1 = NormalizedComponentToByte(pComponents[0]);

			return ConvertToRGB(b1);
		}

		public override Int32 ParseColorSimpleInt(params Int32[] pComponents)
		{
			// The cast keeps only the low 8 bits, so values above 255 wrap; for example, 256
			// becomes 0.
			Byte b1 = (Byte)pComponents[0];

			return ConvertToRGB(b1);
		}
	}
}
