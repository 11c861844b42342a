/*
 * Converts CIE L*a*b* colours to packed RGB integers for a PDF colour space read from a parameter
 * dictionary. The constructor runs Init to set three components and default arrays, then Parse to
 * overwrite them from the dictionary, so ConvertToRGB always finds a four-entry range.
 * ConvertToRGB clamps a* and b* to that range, turns L*a*b* into X, Y, Z through G and hands them
 * to XYZ2RGB. The ParseColor methods and the nested Converter all end in ConvertToRGB. Converter
 * decodes raw image samples through a ComponentInterpolator, caches results per sample triple and
 * writes the colour bytes into a pixel buffer.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Properties;
using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics.Rendering;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.ColorSpace
{
    class CIELab : AColorSpace
    {
        /// <summary>
        /// The white point parameter of this CIE-based CIE L*a*b* color space. 
        /// </summary>
        private const string KEY_WHITEPOINT = "WhitePoint";

        /// <summary>
        /// The black point parameter of this CIE-based CIE L*a*b* color space. 
        /// </summary>
        private const string KEY_BLACKPOINT = "BlackPoint";

        /// <summary>
        /// The range parameter of this CIE-based CIE L*a*b* color space. 
        /// </summary>
        private const string KEY_RANGE = "Range";

        /// <summary>
        /// Holds the parameter dictionary of this color space.
        /// </summary>
        private PDFDictionary m_oDict = null;

        /// <summary>
        /// Three values read from the required WhitePoint entry; they are all zero until Parse
        /// fills them.
        /// </summary>
        protected float[] m_fWhitePoint;

        /// <summary>
        /// Three values from the optional BlackPoint entry; they stay zero when the entry is
        /// absent.
        /// </summary>
        protected float[] m_fBlackPoint;

        /// <summary>
        /// Four values giving the a* minimum, a* maximum, b* minimum and b* maximum, in that order;
        /// both ranges default to -100 to 100 when the dictionary has no Range.
        /// </summary>
        protected float[] m_fRange;

        /// <summary>
        /// Builds a new six-entry array on each read: L* spans 0 to 100, followed by the a* and b*
        /// bounds from m_fRange, e.g. {0, 100, -100, 100, -100, 100} with the default range.
        /// </summary>
        public override float[] DEFAULT_DECODE_ARRAY
        {
            get { return new float[] { 0, 100, m_fRange[0], m_fRange[1], m_fRange[2], m_fRange[3] }; }
        }

        public CIELab(PDFDictionary pDict)
        {
            m_oDict = pDict;
            // Init must run before Parse: Parse writes into the white point array that Init
            // allocates, and the default range from Init remains in use when the dictionary has no
            // Range.
            Init();
            Parse();
        }

        private void Init()
        {
            m_iComponentCount = 3;
            m_fWhitePoint = new float[3];
            m_fBlackPoint = new float[3];
            m_fRange = new float[4] { -100f, 100f, -100f, 100f };
        }

        public override bool CanBeSimple
        {
            get { return false; }
        }

        public override string Name
        {
            get { return CS_CIE_LAB; }
        }

        private void Parse()
        {
            // With a null dictionary nothing is read and every value set by Init stays as it is.
            if (m_oDict != null)
            {
                // Parse white point.
                PDFObject oWhitePointPDFObj = m_oDict[KEY_WHITEPOINT];
                // All three entries are fetched first. Only WhitePoint is mandatory; the other two
                // are skipped when they are absent or are not arrays.
                PDFObject oBlackPointPDFObj = m_oDict[KEY_BLACKPOINT];
                PDFObject oRangePDFObj = m_oDict[KEY_RANGE];
                if (oWhitePointPDFObj != null && oWhitePointPDFObj is PDFArray)
                {
                    PDFArray oWhitePointPDFArray = oWhitePointPDFObj as PDFArray;
                    // Only the first three elements are read; each is cast to PDFNumber, so a
                    // non-numeric element throws an InvalidCastException.
                    for (int index = 0; index < 3; index++)
                    {
                        PDFNumber oPDFNumber = (PDFNumber)oWhitePointPDFArray[index];
                        m_fWhitePoint[index] = oPDFNumber.ValueFloat;
                    }
                }
                else
                {
                    // A missing WhitePoint, or one that is not a PDFArray, aborts construction
                    // with an ArgumentException.
                    throw new ArgumentException(Resources.ErrMsgCalRBGMustContainWhitePointArray);
                }

                if (oBlackPointPDFObj != null && oBlackPointPDFObj is PDFArray)
                {
                    PDFArray oBlackPointPDFArray = oBlackPointPDFObj as PDFArray;
                    m_fBlackPoint = new float[3];
                    for (int index = 0; index < 3; index++)
                    {
                        PDFNumber oPDFNumber = (PDFNumber)oBlackPointPDFArray[index];
                        m_fBlackPoint[index] = oPDFNumber.ValueFloat;
                    }
                }
                if (oRangePDFObj != null && oRangePDFObj is PDFArray)
                {
                    PDFArray oRangePDFArray = oRangePDFObj as PDFArray;
                    // A Range array replaces the defaults completely with its first four numbers.
                    m_fRange = new float[4];
                    for (int index = 0; index < 4; index++)
                    {
                        PDFNumber oPDFNumber = (PDFNumber)oRangePDFArray[index];
                        m_fRange[index] = oPDFNumber.ValueFloat;
                    }
                }

            }
        }

        /// <summary>
        /// Takes L*, a*, b* and returns the int produced by XYZ2RGB. Only a* and b* are clamped to
        /// m_fRange; L* is used as given. Example with L*=100, a*=0, b*=0: fx = 116/116 = 1, so all
        /// three G inputs are 1, giving X = 0.9505, Y = 1, Z = 1.089.
        /// </summary>
        public int ConvertToRGB(float pL, float pA, float pB)
        {
            if (pA < m_fRange[0])
            {
                pA = m_fRange[0];
            }
            if (pA > m_fRange[1])
            {
                pA = m_fRange[1];
            }
            if (pB < m_fRange[2])
            {
                pB = m_fRange[2];
            }
            if (pB > m_fRange[3])
            {
                pB = m_fRange[3];
            }
            // fy feeds X and fzz feeds Z, both offset from fx; fz is fx itself and feeds Y. X and
            // Z are then scaled by the fixed factors 0.9505 and 1.089.
            float fx = (pL + 16) / 116f;
            float fy = fx + pA / 500f;
            float fz = fx;
            float fzz = fx - pB / 200f;

            float X = 0.9505f * G(fy);
            float Y = G(fz);
            float Z = 1.089f * G(fzz);

            return XYZ2RGB(X, Y, Z);
        }

        /// <summary>
        /// Piecewise mapping that cubes inputs at or above 6/29 and uses a straight line below. The
        /// two branches meet at 6/29, where both give 216/24389 (about 0.00886), so the result is
        /// continuous. Inputs below 4/29 give negative values.
        /// </summary>
        private float G(float pX)
        {
            if (pX >= 6f / 29)
            {
                return pX * pX * pX;
            }
            else
            {
                return 3 * (6f / 29) * (6f / 29) * (pX - (4f / 29));
            }
        }

        /// <summary>
        /// Only the colour mask is taken from maskData; a non-null mask makes the converter output
        /// 32 bpp ARGB.
        /// </summary>
        public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
        {
            return new Converter(this, interpolator, maskData.ColorMask, premultipliedAlpha);
        }

        /// <summary>
        /// Each string is parsed with PDFUtil.NFI. Fewer than three strings makes the array index
        /// throw, and a string that is not a number makes float.Parse throw.
        /// </summary>
        public override BBColor ParseColor(params string[] pComponents)
        {
            return ParseColor(new float[]{float.Parse(pComponents[0], PDFUtil.NFI), float.Parse(pComponents[1], PDFUtil.NFI),
                float.Parse(pComponents[2], PDFUtil.NFI)});
        }

        public override BBColor ParseColor(params float[] pComponents)
        {
            // The components are truncated toward zero before conversion, so 52.7 becomes 52 and
            // -3.9 becomes -3; fractional precision is lost.
            int L = (int)pComponents[0];
            int A = (int)pComponents[1];
            int B = (int)pComponents[2];
            int iColorHEX = ConvertToRGB(L, A, B);
            return BBColor.FromArgb(iColorHEX);
        }

        /// <summary>
        /// Applies the same truncation as ParseColor and returns the packed int instead of a
        /// BBColor.
        /// </summary>
        public override int ParseColorInt(params float[] pComponents)
        {
            int L = (int)pComponents[0];
            int A = (int)pComponents[1];
            int B = (int)pComponents[2];
            return ConvertToRGB(L, A, B);
        }

        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            // Throws on every call, in line with CanBeSimple returning false.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Binds the colour space to one ComponentInterpolator and one colour mask, and keeps a
        /// per-instance cache of converted colours.
        /// </summary>
        private class Converter : IColorConverter
        {
            CIELab _colorspace;
            ComponentInterpolator _interpolator;
            ComponentInterpolator _paletteInterpolator;
            int[] _colorMask;
            readonly bool _premultipliedAlpha;
            DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat _outputFormat;

            public Converter(CIELab colorspace, ComponentInterpolator interpolator, int[] colorMask, bool premultipliedAlpha)
            {
                _colorspace = colorspace;
                _interpolator = interpolator;
                _colorMask = colorMask;
                _premultipliedAlpha = premultipliedAlpha;
                // Without a colour mask no alpha byte is needed, so the output is 24 bpp RGB; with
                // a mask, masked pixels need transparency, so the output is 32 bpp ARGB.
                _outputFormat = _colorMask == null ? DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb : DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;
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
                get { return false; }
            }

            public int InputBitsPerComponent
            {
                get { return _interpolator.BitsPerComponent; }
            }

            public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat OutputFormat
            {
                get { return _outputFormat; }
            }

            public bool ColorMaskWasApplied
            {
                get;
                set;
            }

            public ConverterType ConverterType
            {
                // IsSimple is always false here, so the type depends only on whether a colour mask
                // is set.
                get { return ColorSpace.GetConverterType(IsSimple, _colorMask != null); }
            }

            public void ForceIncludeAlphaChannel()
            {
                // Lets a caller demand an alpha byte even without a mask; the Convert methods then
                // write 255 as the fourth byte.
                _outputFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;
            }

            public void FillPaletteEntries(int[] pPaletteEntries)
            {
            }

            /// <summary>
            /// Maps a packed three-byte sample to its converted int. It is shared by both Convert
            /// methods and cleared once it holds more than 10000 entries, which bounds its size.
            /// </summary>
            private Dictionary<int, int> _colorLookup = new Dictionary<int, int>();

            public void FillPaletteEntries(int[] pPaletteEntries, byte[] pLookup)
            {
                // The 8-bit palette interpolator is created on first use and reused on later
                // calls.
                if (_paletteInterpolator == null)
                {
                    _paletteInterpolator = _interpolator.GetPaletteInterpolator();
                }

                // Limits the work to whole three-byte entries that fit in the output array, e.g.
                // 768 lookup bytes and a 256-slot array give 256 entries; a trailing partial entry
                // is ignored.
                int numPaletteEntries = Math.Min(pLookup.Length / _colorspace.ComponentCount, pPaletteEntries.Length);

                int r = 0, g = 0, b = 0;

                for (int i = 0; i < numPaletteEntries; i++)
                {
                    // Masking is tested on the palette index i, not on the looked-up bytes. A
                    // masked entry gets the transparent colour and sets ColorMaskWasApplied.
                    if (IsPixelMasked(i, _colorMask))
                    {
                        pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
                        ColorMaskWasApplied = true;
                    }
                    else
                    {
                        int paletteStart = _colorspace.ComponentCount * i;
                        // Decoded L*, a*, b* values are truncated to int before ConvertToRGB, as
                        // in ParseColor.
                        r = (int)_paletteInterpolator.Interpolate(0, pLookup[paletteStart]);
                        g = (int)_paletteInterpolator.Interpolate(1, pLookup[paletteStart + 1]);
                        b = (int)_paletteInterpolator.Interpolate(2, pLookup[paletteStart + 2]);
                        pPaletteEntries[i] = _colorspace.ConvertToRGB(r, g, b);
                    }
                }
            }

            unsafe public void ConvertWriteSimpleNotMasked(byte* buffer, byte* pixel)
            {
                throw new NotSupportedException();
            }

            unsafe public void ConvertWriteNotMasked(byte* buffer, byte[] pixel)
            {
                // The cache is emptied all at once rather than entry by entry, so after a clear
                // every colour is computed again on its next use.
                if (_colorLookup.Count > 10000)
                {
                    _colorLookup.Clear();
                }

                // Fastest way to combine 3 ints without overlap.
                int compositePixel = ((pixel[0] << 16) | (pixel[1] << 8) | (pixel[2]));
                int rgb;
                // On a miss the three bytes are decoded through the interpolator, converted and
                // stored, so a repeated sample triple skips the L*a*b* arithmetic.
                if (!_colorLookup.TryGetValue(compositePixel, out rgb))
                {
                    int r = (int)_interpolator.Interpolate(0, pixel[0]);
                    int g = (int)_interpolator.Interpolate(1, pixel[1]);
                    int b = (int)_interpolator.Interpolate(2, pixel[2]);

                    rgb = _colorspace.ConvertToRGB(r, g, b);
                    _colorLookup[compositePixel] = rgb;
                }

                *buffer = (byte)rgb;
                *(buffer + 1) = (byte)(rgb = rgb >> 8);
                *(buffer + 2) = (byte)(rgb >> 8);
                // The three writes above store rgb lowest byte first; the middle write also shifts
                // rgb by 8, so the last write takes bits 16 to 23. For example, 0x112233 is stored
                // as 0x33, 0x22, 0x11. Only 32 bpp output gets a fourth byte, which is fully
                // opaque.
                if (_outputFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb)
                {
                    *(buffer + 3) = 255;
                }
            }

            unsafe public void ConvertWriteSimpleMasked(byte* buffer, byte* pixel)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Works like ConvertWriteNotMasked, but a pixel whose sample bytes IsPixelMasked
            /// reports as masked is written transparent, and the method returns before any cache
            /// lookup or conversion.
            /// </summary>
            unsafe public void ConvertWriteMasked(byte* buffer, byte[] pixel)
            {
                if (_colorLookup.Count > 10000)
                {
                    _colorLookup.Clear();
                }

                if (IsPixelMasked(pixel, _colorMask))
                {
                    WriteTransparentPixel(buffer, _premultipliedAlpha);
                    ColorMaskWasApplied = true;
                    return;
                }

                // Fastest way to combine 3 ints without overlap.
                int compositePixel = ((pixel[0] << 16) | (pixel[1] << 8) | (pixel[2]));
                int rgb;
                if (!_colorLookup.TryGetValue(compositePixel, out rgb))
                {
                    int r = (int)_interpolator.Interpolate(0, pixel[0]);
                    int g = (int)_interpolator.Interpolate(1, pixel[1]);
                    int b = (int)_interpolator.Interpolate(2, pixel[2]);

                    rgb = _colorspace.ConvertToRGB(r, g, b);
                    _colorLookup[compositePixel] = rgb;
                }

                *buffer = (byte)rgb;
                *(buffer + 1) = (byte)(rgb = rgb >> 8);
                *(buffer + 2) = (byte)(rgb >> 8);
                // Unmasked pixels in 32 bpp output get alpha 255.
                if (_outputFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb)
                {
                    *(buffer + 3) = 255;
                }
            }
        }
    }
}
