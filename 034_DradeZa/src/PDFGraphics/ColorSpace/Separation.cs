/*
 * Builds a single-component color space from an array [Separation name alternate tintTransform]. A
 * tint value is run through the tint transform function, and the resulting components are parsed
 * by the alternate color space. Parse resolves the alternate from a device name or a CIE/ICC array
 * and loads the function from element 3; ParseColor and ParseColorInt use both without null
 * checks. GetConverter hands image conversion to the nested Converter, which reads one byte per
 * pixel, maps it through the same function and alternate, caches the color per byte value and
 * writes BGR or BGRA pixels.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Functions;
using DradeZa.Util;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.ColorSpace
{
    internal class Separation : AColorSpace
    {
        public override float[] DEFAULT_DECODE_ARRAY => DEFAULT_DECODEARRAY;

        /// <summary>
        /// Tint values decode over the range 0 to 1.
        /// </summary>
        public static float[] DEFAULT_DECODEARRAY = new float[] { 0, 1 };
        /// <summary>
        /// Scales a byte to 0-1, so 255 becomes 1 and 128 about 0.502.
        /// </summary>
        private const float BYTE_NORMALIZER = 1f / 255f;

        private PDFArray m_oArray;
        protected AColorSpace m_oAlternateColorSpace;
        private IXRefPtrResolver m_oPtrResolver;
        private AFunction m_oFunction;

        public Separation(IXRefPtrResolver pPtrResolver, PDFArray pArray)
        {
            // A separation sample is one tint value.
            m_iComponentCount = 1;
            m_oPtrResolver = pPtrResolver;
            m_oArray = pArray;
            m_oAlternateColorSpace = null;
            Parse();
        }

        public override bool CanBeSimple => true;

        public override string Name => CS_SPECIAL_SEPARATION;

        public AFunction Function => m_oFunction;

        private void Parse()
        {
            // Element 2 is the alternate color space; element 1, the colorant name, is not read.
            PDFObject oAlternateColorSpaceObj = m_oPtrResolver.GetXRefItem(m_oArray[2]);
            IColorspaceFactory csFactory = PDFFactory.Internal.GetColorSpaceFactory();
            if (oAlternateColorSpaceObj is PDFName)
            {
                var sTypeString = (oAlternateColorSpaceObj as PDFName).Value;
                // Names other than the three device spaces leave the alternate null.
                switch (sTypeString)
                {
                    // Check for special cases.
                    case CS_DEVICE_RGB:
                        m_oAlternateColorSpace = csFactory.CreateDeviceRGB();
                        break;
                    case CS_DEVICE_CMYK:
                        m_oAlternateColorSpace = csFactory.CreateDeviceCMYK();
                        break;
                    case CS_DEVICE_GRAY:
                        m_oAlternateColorSpace = csFactory.CreateDeviceGray();
                        break;
                }
            }
            else if (oAlternateColorSpaceObj is PDFArray)
            {
                var oColorSpaceArray = oAlternateColorSpaceObj as PDFArray;
                var sTypeString = (oColorSpaceArray[0] as PDFName).Value;

                // Families other than the four CIE and ICC cases also leave the alternate null.
                switch (sTypeString)
                {
                    case CS_CIE_CALRGB:
                        var oDictRGB = m_oPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFDictionary;
                        m_oAlternateColorSpace = csFactory.CreateCIECalRGB(oDictRGB);
                        break;
                    case CS_CIE_CALGRAY:
                        var oDictGray = m_oPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFDictionary;
                        m_oAlternateColorSpace = csFactory.CreateCIECalGray(oDictGray);
                        break;
                    case CS_CIE_LAB:
                        var oDictLAB = m_oPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFDictionary;
                        m_oAlternateColorSpace = csFactory.CreateCIELab(oDictLAB);
                        break;
                    case CS_CIE_ICCBASED:
                        var oICCBase = m_oPtrResolver.GetXRefItem(oColorSpaceArray[1]) as PDFStream;
                        m_oAlternateColorSpace = csFactory.CreateICCBased(m_oPtrResolver, oICCBase);
                        break;
                }
            }
            // Element 3 is the tint transform; it is resolved before AFunction builds it.
            var tfobject = m_oPtrResolver.GetXRefItem(m_oArray[3]);
            m_oFunction = AFunction.FromPDFObject(m_oPtrResolver, tfobject);
        }

        public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
        {
            // Depths 1, 2, 4 and 16 are only reported; a converter is returned for every depth.
            switch (interpolator.BitsPerComponent)
            {
                case 1:
                case 2:
                case 4:
                case 16:
                    PDFUtil.Report.Msg("Image\\Separation",
                        "BitsPerComponent :" + interpolator.BitsPerComponent);
                    break;
            }
            // The color mask from the mask data decides whether the converter writes an alpha
            // channel.
            return new Converter(this, interpolator, maskData.ColorMask, premultipliedAlpha);
        }

        public override BBColor ParseColor(params string[] pComponents)
        {
            return ParseColor(new float[] { float.Parse(pComponents[0], PDFUtil.NFI) });
        }

        public override BBColor ParseColor(params float[] pComponents)
        {
            float fVal = pComponents[0];
            // The function maps one tint to the alternate's component values, for example three
            // values for an RGB alternate.
            float[] pConvertedComps = m_oFunction.Calculate(new float[] { fVal });

            BBColor oColor = m_oAlternateColorSpace.ParseColor(pConvertedComps);
            return oColor;
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            float fVal = pComponents[0];
            float[] pConvertedComps = m_oFunction.Calculate(new float[] { fVal });

            int iRGB = m_oAlternateColorSpace.ParseColorInt(pConvertedComps);
            return iRGB;
        }

        /// <summary>
        /// Always throws; this space does not accept integer components.
        /// </summary>
        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            throw new InvalidOperationException();
        }

        public AColorSpace AlternateColorSpace => m_oAlternateColorSpace;

        /// <summary>
        /// Implementation of IColorConverter that converts from byte[] to the appropriate
        /// PDFFormat with a specific colorSpace.
        /// </summary>
        private class Converter : IColorConverter
        {
            private Separation _separation;
            private ComponentInterpolator _interpolator;
            private readonly int[] _colorMask;
            private readonly bool _premultipliedAlpha;
            private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat _outputFormat;

            /// <summary>
            /// Holds colors already computed, keyed by byte value, so the function runs once per
            /// distinct value for the life of this converter.
            /// </summary>
            private System.Collections.Generic.Dictionary<long, BBColor> _colorDict = new System.Collections.Generic.Dictionary<long, BBColor>();

            public Converter(Separation separation, ComponentInterpolator interpolator, int[] colorMask, bool premultipliedAlpha)
            {
                _separation = separation;
                _interpolator = interpolator;
                _colorMask = colorMask;
                _premultipliedAlpha = premultipliedAlpha;
                // A color mask needs an alpha channel, so masked conversion writes 32bpp ARGB;
                // otherwise the output is 24bpp RGB.
                _outputFormat = (_colorMask != null) ?
                    DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb :
                    DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb;
            }

            public AColorSpace ColorSpace => _separation;

            public ComponentInterpolator Interpolator => _interpolator;

            public int InputComponentCount => _separation.ComponentCount;

            public int InputBitsPerComponent => _interpolator.BitsPerComponent;

            /// <summary>
            /// Reported as false, and ConverterType passes this on; the pointer-pixel write
            /// variants below throw NotSupportedException.
            /// </summary>
            public bool IsSimple => false;

            public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat OutputFormat => _outputFormat;

            public bool ColorMaskWasApplied { get; set; }

            public ConverterType ConverterType => ColorSpace.GetConverterType(IsSimple, _colorMask != null);

            public void FillPaletteEntries(int[] pPaletteEntries)
            {
                throw new NotSupportedException();
            }

            public void FillPaletteEntries(int[] pPaletteEntries, byte[] pLookup)
            {
                // Fills no more entries than both the palette length and the lookup's entry count
                // allow.
                int outputLength = pPaletteEntries.Length;
                var paletteInterpolator = _interpolator.GetPaletteInterpolator();

                // With one input component this is one entry per lookup byte; only the first byte
                // of each entry is read.
                var count = pLookup.Length / InputComponentCount;
                for (int i = 0; i < count && i < outputLength; i++)
                {
                    // A masked palette index becomes the transparent color and records that the
                    // mask took effect.
                    if (IsPixelMasked(i, _colorMask))
                    {
                        pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
                        ColorMaskWasApplied = true;
                        continue;
                    }
                    int index = InputComponentCount * i;
                    var byteNum = pLookup[index];
                    // A simple interpolator scales the byte directly by 1/255; otherwise the
                    // palette interpolator decodes it as component 0.
                    var fVal = paletteInterpolator.IsSimple ? byteNum * BYTE_NORMALIZER : paletteInterpolator.Interpolate(0, byteNum);
                    var compsFloat = _separation.m_oFunction.Calculate(new float[] { fVal });
                    var col = _separation.m_oAlternateColorSpace.ParseColor(compsFloat);
                    pPaletteEntries[i] = col.ToArgb();
                }
            }

            /// <summary>
            /// Switches later writes to four bytes per pixel, so they also set alpha.
            /// </summary>
            public void ForceIncludeAlphaChannel()
            {
                _outputFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;
            }

            public unsafe void ConvertWriteSimpleNotMasked(byte* buffer, byte* pixel)
            {
                throw new NotSupportedException();
            }
            public unsafe void ConvertWriteNotMasked(byte* buffer, byte[] pixel)
            {
                // Only the first byte of the pixel is read, as the single tint component.
                var val = pixel[0];
                BBColor col;
                if (!_colorDict.TryGetValue(val, out col))
                {
                    var fVal = _interpolator.IsSimple ? val * BYTE_NORMALIZER : _interpolator.Interpolate(0, val);
                    var compsFloat = _separation.m_oFunction.Calculate(new float[] { fVal });
                    col = _separation.AlternateColorSpace.ParseColor(compsFloat);
                    _colorDict[val] = col;
                }
                *buffer = col.B;
                *(buffer + 1) = col.G;
                *(buffer + 2) = col.R;
                // Channels are written B, G, R at increasing addresses; the fourth byte is set
                // fully opaque only in 32bpp output.
                if (_outputFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb)
                {
                    *(buffer + 3) = 255;
                }
            }

            public unsafe void ConvertWriteSimpleMasked(byte* buffer, byte* pixel)
            {
                throw new NotSupportedException();
            }
            public unsafe void ConvertWriteMasked(byte* buffer, byte[] pixel)
            {
                // Masked pixels are written transparent; the rest go through the unmasked
                // conversion and its cache.
                if (IsPixelMasked(pixel, _colorMask))
                {
                    WriteTransparentPixel(buffer, _premultipliedAlpha);
                    ColorMaskWasApplied = true;
                    return;
                }
                ConvertWriteNotMasked(buffer, pixel);
            }
        }
    }
}
