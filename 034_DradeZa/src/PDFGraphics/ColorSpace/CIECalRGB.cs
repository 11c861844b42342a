/*
 * Implements the CalRGB colour space. The constructor reads a PDF dictionary for the white point,
 * black point, per-component gamma and a 3x3 matrix, and ConvertToRGB turns three component bytes
 * into a packed colour by applying the gammas and multiplying by the matrix before XYZ2RGB. The
 * nested Converter writes 24-bit pixels, or 32-bit ones when a colour mask is present or alpha is
 * forced. It caches converted colours by their packed input bytes so that repeated pixels skip the
 * power and matrix work. Masked pixels are written as transparent, and palette building is
 * supported for lookup tables of three-byte entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics.ColorSpace
{
	class CIECalRGB : AColorSpace
	{
		/// <summary>
		/// Holds one conversion cache per instance; the cache is keyed on raw input bytes and is
		/// valid only for this interpolator.
		/// </summary>
		private class Converter : IColorConverter
		{
			private CIECalRGB _colorspace;
			private ComponentInterpolator _interpolator;
			private readonly Int32[] _colorMask;
			private readonly Boolean _premultipliedAlpha;
			private PDFPixelFormat _outputFormat;
			/// <summary>
			/// Maps packed 24-bit input to packed output colour. It is cleared once it holds more
			/// than 10000 entries, which bounds its memory on images with many distinct colours.
			/// </summary>
			private Dictionary<Int32, Int32> _colorDict = new Dictionary<Int32, Int32>(); // Color memoization table.

			public Converter(CIECalRGB colorspace, ComponentInterpolator interpolator, int[] colorMask, bool premultipliedAlpha)
			{
				_colorspace = colorspace;
				_interpolator = interpolator;
				_colorMask = colorMask;
				_premultipliedAlpha = premultipliedAlpha;
				// A colour mask needs an alpha byte for transparent pixels, so masked conversion
				// starts in 32-bit format; otherwise 24-bit output is used until
				// ForceIncludeAlphaChannel.
				_outputFormat = (_colorMask == null) ? PDFPixelFormat.Format24bppRgb : PDFPixelFormat.Format32bppArgb;
			}

			public AColorSpace ColorSpace
			{
				get { return _colorspace; }
			}

			public ComponentInterpolator Interpolator
			{
				get { return _interpolator; }
			}

			public Int32 InputComponentCount
			{
				get { return _colorspace.ComponentCount; }
			}

			public Boolean IsSimple
			{
				get { return _interpolator.IsSimple; }
			}

			public Int32 InputBitsPerComponent
			{
				get { return _interpolator.BitsPerComponent; }
			}

			public PDFPixelFormat OutputFormat
			{
				get { return _outputFormat; }
			}

			public bool ColorMaskWasApplied
			{
				get; set;
			}

			public ConverterType ConverterType
			{
				get
				{
					return ColorSpace.GetConverterType(IsSimple, _colorMask != null);
				}
			}

            public void ForceIncludeAlphaChannel()
			{
				// Once set, every write method also stores an opaque fourth byte, so this must be
				// called before pixels are written.
				_outputFormat = PDFPixelFormat.Format32bppArgb;
			}

			/// <summary>
			/// Left empty: this space needs a lookup table, so only the two-argument overload fills
			/// entries.
			/// </summary>
			public void FillPaletteEntries(Int32[] pPaletteEntries)
			{
				//Unused for CIECalRGB
			}

			public void FillPaletteEntries(Int32[] pPaletteEntries, Byte[] pLookup)
			{
				int length = pPaletteEntries.Length;

				// The loop count is the number of whole three-byte entries in the lookup, capped
				// by the palette size; a trailing partial entry is ignored.
				for (int i = 0, iLen = pLookup.Length / InputComponentCount; (i < iLen) && (i < length); i++)
				{
					// The mask is tested against the palette index, not the looked-up colour
					// bytes.
					if (IsPixelMasked(i, _colorMask))
					{
						pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
						ColorMaskWasApplied = true;
					}
					else
					{
						int j = InputComponentCount * i;
						Byte c1 = pLookup[j++];
						Byte c2 = pLookup[j++];
						Byte c3 = pLookup[j];
						pPaletteEntries[i] = _colorspace.ConvertToRGB(c1, c2, c3);
					}
				}
			}

			unsafe public void ConvertWriteSimpleNotMasked(byte* buffer, byte* pixel)
            {
                // The check runs before each lookup, so the cache grows to at most 10001 entries
                // before it is emptied and refilled.
                if (_colorDict.Count > 10000)
                {
	                _colorDict.Clear();
                }

                // Packs the three bytes into one key; for example, bytes 0x12, 0x34, 0x56 give
                // 0x123456, so every 8-bit triple has its own key.
                Int32 keyVal = (pixel[0] << 16) | (pixel[1] << 8) | pixel[2];
                Int32 cachedColor;

	            if (!_colorDict.TryGetValue(keyVal, out cachedColor))
	            {
		            cachedColor = _colorspace.ConvertToRGB(pixel[0], pixel[1], pixel[2]);
					_colorDict[keyVal] = cachedColor;
                }
				
	            // Writes the packed colour lowest byte first, shifting right by 8 between bytes;
	            // the top byte of the result is not written.
	            buffer[0] = (byte)cachedColor;
	            cachedColor >>= 8;
	            buffer[1] = (byte)cachedColor;
				cachedColor >>= 8;
				buffer[2] = (byte)cachedColor;

				// In 32-bit output the fourth byte is set to 0xff because converted pixels are
				// always opaque here.
				if (_outputFormat == PDFPixelFormat.Format32bppArgb)
				{
					buffer[3] = 0xff; // Set the ALPHA channel to opaque
				}
            }

			unsafe public void ConvertWriteNotMasked(byte* buffer, Byte[] pixel)
			{
                if (_colorDict.Count > 10000)
                {
                    _colorDict.Clear();
                }

                // The key uses the raw undecoded bytes; this is sound because the same input
                // always passes through the same interpolator in this converter.
                Int32 keyVal = (pixel[0] << 16) | (pixel[1] << 8) | pixel[2];
                Int32 cachedColor;

                if (!_colorDict.TryGetValue(keyVal, out cachedColor))
                {
					// Each component is decoded through the interpolator at its own index and
					// rescaled to a byte, since ConvertToRGB works on the 0..255 scale.
					Byte b1 = NormalizedComponentToByte(_interpolator.Interpolate(0, pixel[0]));
					Byte b2 = NormalizedComponentToByte(_interpolator.Interpolate(1, pixel[1]));
					Byte b3 = NormalizedComponentToByte(_interpolator.Interpolate(2, pixel[2]));
					cachedColor = _colorspace.ConvertToRGB(b1, b2, b3);
                    _colorDict[keyVal] = cachedColor;
                }

                buffer[0] = (byte)cachedColor;
				cachedColor >>= 8;
                buffer[1] = (byte)cachedColor;
				cachedColor >>= 8;
                buffer[2] = (byte)cachedColor;

				if (_outputFormat == PDFPixelFormat.Format32bppArgb)
				{
					buffer[3] = 0xff; // Set the ALPHA channel to opaque
				}
			}

			unsafe public void ConvertWriteSimpleMasked(byte* buffer, byte* pixel)
			{
                if (_colorDict.Count > 10000)
                {
                    _colorDict.Clear();
                }

				// The mask is tested before the cache, so masked pixels never add cache entries
				// and return after writing the transparent pixel.
				if (IsPixelMasked(pixel, InputComponentCount, _colorMask))
				{
					WriteTransparentPixel(buffer, _premultipliedAlpha);
					ColorMaskWasApplied = true;
					return;
				}

                Int32 keyVal = (pixel[0] << 16) | (pixel[1] << 8) | pixel[2];
                Int32 cachedColor;

                if (!_colorDict.TryGetValue(keyVal, out cachedColor))
                {
                    cachedColor = _colorspace.ConvertToRGB(pixel[0], pixel[1], pixel[2]);
                    _colorDict[keyVal] = cachedColor;
                }

                buffer[0] = (byte)cachedColor;
                cachedColor >>= 8;
                buffer[1] = (byte)cachedColor;
                cachedColor >>= 8;
                buffer[2] = (byte)cachedColor;

				if (_outputFormat == PDFPixelFormat.Format32bppArgb)
				{
					buffer[3] = 0xff; // Set the ALPHA channel to opaque
				}
			}

			unsafe public void ConvertWriteMasked(byte* buffer, Byte[] pixel)
			{
                if (_colorDict.Count > 10000)
                {
                    _colorDict.Clear();
                }

				// This overload compares the array pixel with the mask; unlike the simple path, it
				// does not pass a component count.
				if (IsPixelMasked(pixel, _colorMask))
				{
					WriteTransparentPixel(buffer, _premultipliedAlpha);
					ColorMaskWasApplied = true;
					return;
				}

                Int32 keyVal = (pixel[0] << 16) | (pixel[1] << 8) | pixel[2];
                Int32 cachedColor;

                if (!_colorDict.TryGetValue(keyVal, out cachedColor))
                {
					Byte b1 = NormalizedComponentToByte(_interpolator.Interpolate(0, pixel[0]));
					Byte b2 = NormalizedComponentToByte(_interpolator.Interpolate(1, pixel[1]));
					Byte b3 = NormalizedComponentToByte(_interpolator.Interpolate(2, pixel[2]));
					cachedColor = _colorspace.ConvertToRGB(b1, b2, b3);
                    _colorDict[keyVal] = cachedColor;
                }

                buffer[0] = (byte)cachedColor;
                cachedColor >>= 8;
                buffer[1] = (byte)cachedColor;
                cachedColor >>= 8;
                buffer[2] = (byte)cachedColor;

				if (_outputFormat == PDFPixelFormat.Format32bppArgb)
				{
					buffer[3] = 0xff; // Set the ALPHA channel to opaque
				}
			}
		}

		/// <summary>
		/// A 0..1 decode range for each of the three components, stored as min/max pairs.
		/// </summary>
		public static float[] DEFAULT_DECODEARRAY = new float[] { 0.0f, 1.0f, 0.0f, 1.0f, 0.0f, 1.0f };

		public override float[] DEFAULT_DECODE_ARRAY
		{
			get { return DEFAULT_DECODEARRAY; }
		}


		// PDF Dict
		private const String KEY_WHITEPOINT = "WhitePoint";
		private const String KEY_BLACKPOINT = "BlackPoint";
		private const String KEY_GAMMA = "Gamma";
		private const String KEY_MATRIX = "Matrix";

		private PDFDictionary m_oDict;

		// Object for a CIEBasedCalRGB space
		private float[] m_fWhitePoint;
		private float[] m_fBlackPoint;
		private float[] m_fGamma;
		private float[] m_fMatrix;

		public CIECalRGB(PDFDictionary pDict)
		{
			m_oDict = pDict;
			Init();
			Parse();
		}

		private void Init()
		{
			this.m_iComponentCount = 3;
			this.m_fWhitePoint = new float[3];
			this.m_fBlackPoint = new float[3];
			this.m_fGamma = new float[] { 1.0f, 1.0f, 1.0f };
			// The identity matrix makes X = A, Y = B and Z = C when the dictionary has no Matrix.
			this.m_fMatrix = new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
		}

		public override bool CanBeSimple
		{
			get { return true; }
		}

		// Get the name of the colorspace
		public override String Name
		{
			get { return AColorSpace.CS_CIE_CALRGB; }
		}

		private void Parse()
		{
			// With a null dictionary the unit gammas, identity matrix and zero points from Init
			// stay in place.
			if (m_oDict != null)
			{
				// Get the appropriate keys from the dictionary.
				PDFObject oWhitePoint = m_oDict[KEY_WHITEPOINT];
				PDFObject oBlackPoint = m_oDict[KEY_BLACKPOINT];
				PDFObject oGamma = m_oDict[KEY_GAMMA];
				PDFObject oMatrix = m_oDict[KEY_MATRIX];

				// The whitepoint is required in CalRGB colorspaces.
				if (oWhitePoint != null && oWhitePoint is PDFArray)
				{
					PDFArray pdfArrWhitePoint = oWhitePoint as PDFArray;
					for (int i = 0; i < 3; ++i)
					{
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

				// Blackpoint is optional in CalRGB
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
				if (oGamma != null && oGamma is PDFArray)
				{
					// Gamma must be an array here, one exponent per component; a single number
					// leaves all three gammas at 1.
					PDFArray pdfArrGamma = oGamma as PDFArray;
					m_fGamma = new float[3];
					for (int i = 0; i < 3; ++i)
					{
						PDFNumber pdfNum = (PDFNumber)pdfArrGamma[i];
						m_fGamma[i] = (float)pdfNum.ValueFloat;
					}
				}

				// Matrix is optional
				if (oMatrix != null && oMatrix is PDFArray)
				{
					PDFArray pdfArrMatrix = oMatrix as PDFArray;
					m_fMatrix = new float[pdfArrMatrix.Length];
					// The nine entries are read in dictionary order, so each consecutive group of
					// three is the X, Y, Z contribution of one component.
					for (int i = 0; i < 9; ++i)
					{
						PDFNumber pdfNum = (PDFNumber)pdfArrMatrix[i];
						m_fMatrix[i] = (float)pdfNum.ValueFloat;
					}
				}
			}
		}

		// Convert a CIE ABC point into an RGB value
		// pA, pB, pC = Input A, B, C components
		public int ConvertToRGB(float pA, float pB, float pC)
		{
			// Each byte is scaled to 0..1 and then raised to its own gamma. For example, inputs
			// 255, 0, 0 give A = 1 and B = C = 0.
			pA /= 255.0f;
			pB /= 255.0f;
			pC /= 255.0f;

			// Compute the 'ABC' values
			float A, B, C;
			A = (float)Math.Pow(pA, m_fGamma[0]);
			B = (float)Math.Pow(pB, m_fGamma[1]);
			C = (float)Math.Pow(pC, m_fGamma[2]);

			// Compute the XYZ matrix (This is essentially crunching a 3x1 @ a 3x3 matrix)
			float X, Y, Z;
			// Entries 0, 3 and 6 feed X, so for A = 1 and B = C = 0 the result is X, Y, Z = m[0],
			// m[1], m[2].
			X = m_fMatrix[0] * A + m_fMatrix[3] * B + m_fMatrix[6] * C;
			Y = m_fMatrix[1] * A + m_fMatrix[4] * B + m_fMatrix[7] * C;
			Z = m_fMatrix[2] * A + m_fMatrix[5] * B + m_fMatrix[8] * C;

			// Convert the XYZ matrix into an RGB matrix
			return XYZ2RGB(X, Y, Z);
		}

		public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
		{
			// A depth of 16 only triggers a report message; the converter is built the same way
			// for every depth.
			if (interpolator.BitsPerComponent == 16)
			{
				PDFUtil.Report.Msg("ColorSpace\\CalRGB", "TEST: CIE CalRGB BPC=" + interpolator.BitsPerComponent.ToString());
			}

			// maskData is dereferenced, so it must be non-null; a null ColorMask selects the
			// 24-bit output path in the converter.
			return new Converter(this, interpolator, maskData.ColorMask, premultipliedAlpha);
		}

		public override BBColor ParseColor(params String[] pComponents)
		{
			// All three operands are required and are parsed with PDFUtil.NFI, independent of the
			// current culture.
			return ParseColor(new float[] {
				Single.Parse(pComponents[0], PDFUtil.NFI),
				Single.Parse(pComponents[1], PDFUtil.NFI),
				Single.Parse(pComponents[2], PDFUtil.NFI),
			});
		}

		public override BBColor ParseColor(params float[] pComponents)
		{
			Byte b1 = NormalizedComponentToByte(pComponents[0]);
			Byte b2 = NormalizedComponentToByte(pComponents[1]);
			Byte b3 = NormalizedComponentToByte(pComponents[2]);

			return BBColor.FromArgb(ConvertToRGB(b1, b2, b3));
		}

		public override Int32 ParseColorInt(params float[] pComponents)
		{
			Byte b1 = NormalizedComponentToByte(pComponents[0]);
			Byte b2 = NormalizedComponentToByte(pComponents[1]);
			Byte b3 = NormalizedComponentToByte(pComponents[2]);

			return ConvertToRGB(b1, b2, b3);
		}

		public override Int32 ParseColorSimpleInt(params Int32[] pComponents)
		{
			// Each cast keeps only the low 8 bits, so out-of-range integers wrap instead of
			// clamping.
			Byte b1 = (Byte)pComponents[0];
			Byte b2 = (Byte)pComponents[1];
			Byte b3 = (Byte)pComponents[2];

			return ConvertToRGB(b1, b2, b3);
		}
	}
}
