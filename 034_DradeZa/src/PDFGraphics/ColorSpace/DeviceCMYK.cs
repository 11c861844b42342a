/*
 * Converts PDF DeviceCMYK colour values to BGR bytes and packed ARGB colours, for image pixels,
 * indexed palettes and single parsed colours. A nested converter picks the pixel path: raw bytes
 * on the simple path, or values mapped through a component interpolator, optionally checked
 * against a colour mask that writes transparent pixels. Every path ends in the byte overload of
 * CMYK2RGB. That overload either applies a plain subtractive formula or does a quadrilinear lookup
 * in a 9×9×9×9 RGB grid loaded from an embedded resource, caching results in a static dictionary.
 * Static flags shared by all instances pick the formula and are refreshed from preferences
 * whenever a converter is created or a float or int colour is parsed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.ColorSpace
{
    /// <summary>
    /// Device CMYK implementation.
    /// </summary>
    internal class DeviceCMYK : AColorSpace
    {
        /// <summary>
        /// Structure used for CMYK lookup table.
        /// </summary>
        private struct ColorStruct
        {
            /// <summary>
            /// Red component
            /// </summary>
            public Byte Red;

            /// <summary>
            /// Green component
            /// </summary>
            public Byte Green;

            /// <summary>
            /// Blue component
            /// </summary>
            public Byte Blue;

            /// <summary>
            /// Initializes a new instance of the DradeZa.PDFGraphics.ColorSpace.DeviceCMYK.ColorStruct struct.
            /// </summary>
            /// <param name="pRed">
            /// PRed.
            /// </param>
            /// <param name="pGreen">
            /// PGreen.
            /// </param>
            /// <param name="pBlue">
            /// PBlue.
            /// </param>
            public ColorStruct(Byte pRed, Byte pGreen, Byte pBlue)
            {
                this.Red = pRed;
                this.Green = pGreen;
                this.Blue = pBlue;
            }
        }

        /// <summary>
        /// Color converter using to map CMYK.
        /// </summary>
        private class RGBConverter : IColorConverter
        {
            /// <summary>
            /// The colorspace.
            /// </summary>
            private DeviceCMYK _colorspace;
            /// <summary>
            /// The interpolator.
            /// </summary>
            private ComponentInterpolator _interpolator;
            /// <summary>
            /// The mask applying.
            /// </summary>
            private int[] _colorMask;
            /// <summary>
            /// Do we need to un- pre-multiply the Argb values we use along the way?
            /// </summary>
            private readonly bool _premultipliedAlpha;

            /// <summary>
            /// Initializes a new instance of the DradeZa.PDFGraphics.ColorSpace.DeviceCMYK.RGBConverter class.
            /// </summary>
            /// <param name="colorspace">
            /// Colorspace.
            /// </param>
            /// <param name="interpolator">
            /// Interpolator.
            /// </param>
            /// <param name="colorMask">
            /// Color mask.
            /// </param>
            public RGBConverter(DeviceCMYK colorspace, ComponentInterpolator interpolator, Int32[] colorMask, bool premultipliedAlpha)
            {
                _colorspace = colorspace;
                _interpolator = interpolator;
                _colorMask = colorMask;
                _premultipliedAlpha = premultipliedAlpha;
                // With no colour mask the output is 3-byte RGB; a mask needs the alpha byte,
                // because masked pixels are written transparent by the masked paths.
                _outputFormat = _colorMask == null ? DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb : DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;
            }

            /// <summary>
            /// Gets the 'object' colorspace.
            /// </summary>
            /// <returns>
            /// The colorspace.
            /// </returns>
            public AColorSpace ColorSpace
            {
                get { return _colorspace; }
            }

            /// <summary>
            /// Gets the interpolator.
            /// </summary>
            /// <returns>
            /// The interpolator.
            /// </returns>
            public ComponentInterpolator Interpolator
            {
                get { return _interpolator; }
            }

            /// <summary>
            /// Gets the output format
            /// </summary>
            private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat _outputFormat;

            /// <summary>
            /// Gets the input component count from the colorspace.
            /// </summary>
            public int InputComponentCount
            {
                get { return _colorspace.ComponentCount; }
            }


            /// <summary>
            /// Gets a value indicating whether this DradeZa.PDFGraphics.ColorSpace.ColorConverter is simple.
            /// </summary>
            /// <returns>
            /// true if this DradeZa.PDFGraphics.ColorSpace.ColorConverter is simple; otherwise, false.
            /// </returns>
            public bool IsSimple
            {
                get { return _interpolator.IsSimple; }
            }

            /// <summary>
            /// Gets the input bits per component from the interpolator.
            /// </summary>
            public int InputBitsPerComponent
            {
                get { return _interpolator.BitsPerComponent; }
            }

            /// <summary>
            /// Gets a value indicating whether this DradeZa.PDFGraphics.ColorSpace.ColorConverter.
            /// </summary>
            public bool ColorMaskWasApplied { get; set; }

            public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat OutputFormat { get { return _outputFormat; } }

            /// <summary>
            /// The converter type depends on two things: whether the interpolator is simple, and
            /// whether a colour mask exists.
            /// </summary>
            public ConverterType ConverterType { get { return _colorspace.GetConverterType(IsSimple, _colorMask != null); } }

            public void ForceIncludeAlphaChannel()
            {
                // Call this before converting. The write methods check the format on every pixel
                // and then also write an opaque alpha byte, so the destination buffer must have
                // room for 4 bytes per pixel.
                _outputFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;
            }
            /// <summary>
            /// This overload leaves the array untouched; CMYK palette entries are built only from a
            /// lookup table by the overload below.
            /// </summary>
            public void FillPaletteEntries(Int32[] pPaletteEntries) { }

            private ComponentInterpolator _paletteInterpolator;

            /// <summary>
            /// Create a color palette based on the PixPalette palette lookup table. 
            /// </summary>
            /// <param name="pPaletteEntries">Array of 32-bit ARGB color values to be populated.</param>
            /// <param name="pLookup">PixPalette lookup table.</param>
            public unsafe void FillPaletteEntries(Int32[] pPaletteEntries, Byte[] pLookup)
            {
                // The palette interpolator is created lazily on first use and then reused for
                // every later palette fill by this converter.
                if (_paletteInterpolator == null)
                {
                    _paletteInterpolator = _interpolator.GetPaletteInterpolator();
                }

                Byte[] pixel = new Byte[3];
                // The lookup stores 4 bytes (C, M, Y, K) per entry, so for example a 1024-byte
                // table yields 256 entries. The loop stops at the smaller of this count and the
                // palette size.
                int lookupLength = pLookup.Length / InputComponentCount;
                int entriesLength = pPaletteEntries.Length;

                fixed (Byte* ptrPixel = pixel)
                {
                    for (int i = 0; i < entriesLength && i < lookupLength; ++i)
                    {
                        // Masking is tested on the palette index itself, not on the CMYK bytes it
                        // refers to.
                        if (IsPixelMasked(i, _colorMask))
                        {
                            pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
                            // No conversion method resets this flag; the methods only set it, so
                            // it records whether any entry or pixel was masked.
                            ColorMaskWasApplied = true;
                        }
                        else
                        {
                            int j = InputComponentCount * i;
                            // The four j++ arguments are evaluated left to right, reading C, M, Y
                            // and K at offsets 4i to 4i+3.
                            _colorspace.CMYK2RGB_Interpolated(pLookup[j++], pLookup[j++], pLookup[j++], pLookup[j++],
                                                              ptrPixel, 0, _paletteInterpolator);
                            // CMYK2RGB writes blue, green, red in that order, so the bytes are
                            // reversed here to pass red, green, blue.
                            pPaletteEntries[i] = BuildArgb(pixel[2], pixel[1], pixel[0]);
                        }
                    }
                }
            }

            /// <summary>
            /// On the simple path the four input bytes are taken directly as C, M, Y, K with no
            /// interpolation; three output bytes are written in B, G, R order.
            /// </summary>
            public unsafe void ConvertWriteSimpleNotMasked(byte* buffer, byte* pixel)
            {
                if (NONCALIBRATE_CMYK)
                    _colorspace.CMYK2RGB(pixel[0], pixel[1], pixel[2], pixel[3], buffer, 0);
                else {
                    // The four bytes are read as one Int32. On little-endian hardware byte 0 (C)
                    // becomes the low byte and byte 3 (K) the high byte, which matches the cache
                    // key built in the byte overload of CMYK2RGB. This lets the cache be probed
                    // without building the key first.
                    var pCMYK = (Int32*)pixel;
                    Int32 k = *pCMYK;
                    Int32 v;
                    //fast lookup path
                    if (sLookup.TryGetValue(k, out v))
                    {
                        // Cached values are packed as r<<16 | g<<8 | b, so the low byte is blue
                        // and goes first.
                        buffer[0] = (Byte)(v & 0xff);
                        v >>= 8;
                        buffer[1] = (Byte)(v & 0xff);
                        v >>= 8;
                        buffer[2] = (Byte)(v & 0xff);
                    }
                    else
                        _colorspace.CMYK2RGB(((byte)(k)), ((byte)(k >> 8)), ((byte)(k >> 16)), ((byte)(k >> 24)), k, buffer,0);
                }

                if (_outputFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb)
                {
                    // When the output has an alpha channel, non-masked pixels are always fully
                    // opaque.
                    buffer[3] = 255;
                }
            }

            public unsafe void ConvertWriteNotMasked(Byte* buffer, Byte[] pixel)
            {
                // On this path each raw component is first mapped by the interpolator (components
                // 0 to 3 are C, M, Y, K). The Single overload then turns each float back into a
                // byte.
                float c = _interpolator.Interpolate(0, pixel[0]),
                      m = _interpolator.Interpolate(1, pixel[1]),
                      y = _interpolator.Interpolate(2, pixel[2]),
                      k = _interpolator.Interpolate(3, pixel[3]);
                _colorspace.CMYK2RGB(c, m, y, k, buffer,0);
                if (_outputFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb)
                {
                    buffer[3] = 255;
                }
            }

            public unsafe void ConvertWriteSimpleMasked(Byte* buffer, Byte* pixel)
            {
                // The raw component bytes are compared against the mask. A match writes a
                // transparent pixel instead of converting, and records that the mask took effect.
                if (IsPixelMasked(pixel, InputComponentCount, _colorMask))
                {
                    WriteTransparentPixel(buffer, _premultipliedAlpha);
                    ColorMaskWasApplied = true;
                }
                else
                {
                    ConvertWriteSimpleNotMasked(buffer, pixel);
                }
            }

            public unsafe void ConvertWriteMasked(Byte* buffer, Byte[] pixel)
            {
                if (IsPixelMasked(pixel, _colorMask))
                {
                    WriteTransparentPixel(buffer, _premultipliedAlpha);
                    ColorMaskWasApplied = true;
                }
                else
                {
                    ConvertWriteNotMasked(buffer, pixel);
                }
            }
        }

        /// <summary>
        /// Set to true by the converter factory and by every parse method; no code here sets it
        /// back to false.
        /// </summary>
        public static bool USES_CMYK = false;

        /// <summary>
        /// When true, CMYK2RGB uses the plain subtractive formula instead of the grid lookup.
        /// Because it is static, the most recent refresh by any instance decides the formula for
        /// all conversions.
        /// </summary>
        public static bool NONCALIBRATE_CMYK = false;

        /// <summary>
        /// One [0, 1] decode range per component, four pairs in all.
        /// </summary>
        public static Single[] DEFAULT_DECODEARRAY = new Single[] { 0, 1, 0, 1, 0, 1, 0, 1 };

        /// <summary>
        /// MAX_LOOKUP sets both the initial capacity of the sLookup cache and the size at which it
        /// is cleared. The cache maps a packed CMYK key (K&lt;&lt;24 | Y&lt;&lt;16 | M&lt;&lt;8 |
        /// C) to a packed RGB value (r&lt;&lt;16 | g&lt;&lt;8 | b).
        /// </summary>
        private const Int32 MAX_LOOKUP = 65535;

        //cache for CMYK to RGB conversion
        private static Dictionary<int, int> sLookup = new Dictionary<Int32, Int32>(MAX_LOOKUP);

        /// <summary>
        /// 6561 = 9^4 grid points, indexed as c + 9·m + 81·y + 729·k with each of c, m, y, k in
        /// 0..8.
        /// </summary>
        private static ColorStruct[] sColor = new ColorStruct[6561];

        static DeviceCMYK() {
            // The embedded resource is expected to hold 6561 RGB triples. Entry i takes bytes 3i,
            // 3i+1 and 3i+2 as red, green and blue.
            var data = PDFUtil.StreamToBuffer(typeof (DeviceCMYK).GetTypeInfo().Assembly
                        .GetManifestResourceStream("DradeZa.PDFGraphics.ColorSpace.CMYKTable.bin"));
            int i = 0;
            for (int j = 0; j < data.Length; j+=3) {
                sColor[i++] = new ColorStruct(data[j], data[j + 1], data[j + 2]);
            }
        }

        /// <summary>
        /// Initializes a new instance of the DradeZa.PDFGraphics.ColorSpace.DeviceCMYK class.
        /// </summary>
        public DeviceCMYK()
        {
            // Four components. InputComponentCount and the palette lookup stride both depend on
            // this value.
            base.m_iComponentCount = 4;
        }

        /// <summary>
        /// Gets the default decode array as defined by PDF Standard section 4.8.4.
        /// </summary>
        /// <returns>
        /// The default decode array.
        /// </returns>
        public override Single[] DEFAULT_DECODE_ARRAY
        {
            get { return DEFAULT_DECODEARRAY; }
        }

        /// <summary>
        /// Gets a value indicating whether this DradeZa.PDFGraphics.ColorSpace.DeviceCMYK can be simple.
        /// </summary>
        /// <returns>
        /// True if this DradeZa.PDFGraphics.ColorSpace.DeviceCMYK can be simple; otherwise, false.
        /// </returns>
        public override Boolean CanBeSimple
        {
            get { return true; }
        }

        /// <summary>
        /// Gets PDF string name of colorspace.
        /// </summary>
        /// <returns>
        /// PDF friendly name.
        /// </returns>
        public override String Name
        {
            get { return CS_DEVICE_CMYK; }
        }

        public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
        {
            // Creating a converter refreshes the static formula flag from preferences. Accessing
            // maskData.ColorMask means maskData must not be null; a null ColorMask selects
            // unmasked 24-bit output.
            USES_CMYK = true;
            NONCALIBRATE_CMYK = !APreferences.Keg.CMYKColorCalibration;
            return new RGBConverter(this, interpolator, maskData.ColorMask, premultipliedAlpha);
        }

        /// <summary>
        /// Parses the colors as string array.
        /// </summary>
        /// <returns>
        /// The parse from string.
        /// </returns>
        /// <param name='pComponents'>
        /// P components.
        /// </param>
        public override Mirilix.Core.Graphics.BBColor ParseColor(params String[] pComponents)
        {
            USES_CMYK = true;
            // The text is parsed with PDFUtil.NFI. At least four components are required, and any
            // text Single.Parse rejects throws. The float overload then refreshes the formula
            // flag.
            return ParseColor(Single.Parse(pComponents[0], PDFUtil.NFI),
                              Single.Parse(pComponents[1], PDFUtil.NFI),
                              Single.Parse(pComponents[2], PDFUtil.NFI),
                              Single.Parse(pComponents[3], PDFUtil.NFI));
        }

        /// <summary>
        /// Pins the managed array and forwards at index 0. The array must hold at least three bytes
        /// for the B, G, R output.
        /// </summary>
        unsafe void CMYK2RGB_Interpolated(Single C, Single M, Single Y, Single K, Byte[] pOutData)
        {
            fixed (Byte* pdata = pOutData)
            {
                CMYK2RGB(C, M, Y, K, pdata, 0);
            }
        }

        unsafe void CMYK2RGB_Interpolated(Byte C, Byte M, Byte Y, Byte K, Byte* pOutData, int pIndex, ComponentInterpolator interpolator)
        {
            // Each raw byte is mapped through the interpolator and converted back to a byte, so
            // the conversion below always receives 0..255 inputs.
            C = NormalizedComponentToByte(interpolator.Interpolate(0, C));
            M = NormalizedComponentToByte(interpolator.Interpolate(1, M));
            Y = NormalizedComponentToByte(interpolator.Interpolate(2, Y));
            K = NormalizedComponentToByte(interpolator.Interpolate(3, K));
            CMYK2RGB(C, M, Y, K, pOutData, pIndex);
        }

        private unsafe void CMYK2RGB(Single C, Single M, Single Y, Single K, Byte* pOutData, int pIndex)
        {
            // Float components are converted to bytes first, so the cache and grid lookup both
            // work on byte values.
            Byte c = NormalizedComponentToByte(C);
            Byte m = NormalizedComponentToByte(M);
            Byte y = NormalizedComponentToByte(Y);
            Byte k = NormalizedComponentToByte(K);
            CMYK2RGB(c, m, y, k, pOutData, pIndex);
        }

        private unsafe void CMYK2RGB(Byte C, Byte M, Byte Y, Byte K, Byte* pOutData, Int32 pIndex)
        {
            if (NONCALIBRATE_CMYK)
            {
                Int32 r;
                Int32 g;
                Int32 b;
                // For very light black (K ≤ 2), K is ignored and each channel is the inverted ink.
                // For example, C = 100 gives r = 155.
                if (K <= 2)
                {
                    r = (Byte)~C;
                    g = (Byte)~M;
                    b = (Byte)~Y;
                }
                else if (K >= 254)
                {
                    // For near-full black (K ≥ 254), all three channels are the same grey ~K, so K
                    // = 255 gives 0.
                    r = g = b = (Byte)~K;
                }
                else
                {
                    // Otherwise ink and black are added and capped at 255. For example, C = 100
                    // and K = 50 gives r = 255 − 150 = 105, while C = 220 and K = 50 caps at 255
                    // and gives r = 0.
                    r = (Byte)(255f - Math.Min(255, (int)(C + K)));
                    g = (Byte)(255f - Math.Min(255, (int)(M + K)));
                    b = (Byte)(255f - Math.Min(255, (int)(Y + K)));
                }

                // Output order is blue, green, red; the values here already lie in 0..255.
                pOutData[pIndex++] = b > 255 ? (Byte)255 : b < 0 ? (Byte)0 : (Byte)b;
                pOutData[pIndex++] = g > 255 ? (Byte)255 : g < 0 ? (Byte)0 : (Byte)g;
                pOutData[pIndex] = r > 255 ? (Byte)255 : r < 0 ? (Byte)0 : (Byte)r;
                return;
            }

            Int32 key;
            Int32 v;

            // The key packs C into bits 0–7, M into 8–15, Y into 16–23 and K into 24–31. For
            // example, C = 1, M = 2, Y = 3, K = 4 gives 0x04030201. K ≥ 128 makes the key
            // negative, which is still a valid dictionary key.
            key = (Y << 8) + M;
            key = (key << 8) + C;
            key = (K << 24) + key;

            //fast lookup path
            if (sLookup.TryGetValue(key, out v))
            {
                pOutData[pIndex++] = ((Byte)(v & 0xff));
                v >>= 8;
                pOutData[pIndex++] = ((Byte)(v & 0xff));
                v >>= 8;
                pOutData[pIndex] = ((Byte)(v & 0xff));
                return;

            }

            //slow lookup path, original.  Use quad linear interpolation.
            CMYK2RGB((Int32)C, (Int32)M, (Int32)Y, (Int32)K, key, pOutData, pIndex);
        }

        /// <summary>
        /// Blends the 16 grid corners around the input point by quadrilinear interpolation. Each
        /// axis value v falls in grid cell v&gt;&gt;5 at offset v%32. For example, C = 200 gives
        /// cell 6, offset 8, weight 23/31 to grid 6 and 8/31 to grid 7. C = 255 gives cell 7 with
        /// offset 31, so all weight goes to grid 8. The largest index reached is 8 + 72 + 648 +
        /// 5832 = 6560, the last table entry.
        /// </summary>
        private unsafe void CMYK2RGB(Int32 C, Int32 M, Int32 Y, Int32 K, Int32 pKey, Byte* pOutData, Int32 pIndex)
        {
            // offsets of the surrounding grid cell (9 samples per axis)
            Int32 c0 = C >> 5;
            Int32 c1 = c0 + 1;
            Int32 m0 = (M >> 5) * 9;
            Int32 m1 = m0 + 9;
            Int32 y0 = (Y >> 5) * 81;
            Int32 y1 = y0 + 81;
            Int32 k0 = (K >> 5) * 729;
            Int32 k1 = k0 + 729;

            Int32 y0k0 = y0 + k0;
            Int32 y1k0 = y1 + k0;
            Int32 y0k1 = y0 + k1;
            Int32 y1k1 = y1 + k1;

            Int32 c0m0 = c0 + m0;
            Int32 c1m0 = c1 + m0;
            Int32 c0m1 = c0 + m1;
            Int32 c1m1 = c1 + m1;

            // Each corner name lists its C, M, Y, K choice in order (0 for the lower grid point, 1
            // for the upper). For example, p1010 is upper C, lower M, upper Y, lower K.
            ColorStruct p0000 = sColor[c0m0 + y0k0];
            ColorStruct p1000 = sColor[c1m0 + y0k0];
            ColorStruct p0100 = sColor[c0m1 + y0k0];
            ColorStruct p1100 = sColor[c1m1 + y0k0];
            ColorStruct p0010 = sColor[c0m0 + y1k0];
            ColorStruct p1010 = sColor[c1m0 + y1k0];
            ColorStruct p0110 = sColor[c0m1 + y1k0];
            ColorStruct p1110 = sColor[c1m1 + y1k0];
            ColorStruct p0001 = sColor[c0m0 + y0k1];
            ColorStruct p1001 = sColor[c1m0 + y0k1];
            ColorStruct p0101 = sColor[c0m1 + y0k1];
            ColorStruct p1101 = sColor[c1m1 + y0k1];
            ColorStruct p0011 = sColor[c0m0 + y1k1];
            ColorStruct p1011 = sColor[c1m0 + y1k1];
            ColorStruct p0111 = sColor[c0m1 + y1k1];
            ColorStruct p1111 = sColor[c1m1 + y1k1];

            // position inside the cell (0..31) and its complement
            Int32 fc = C % 32;
            // The complement is 31 − f rather than 32 − f, so each axis pair of weights sums to
            // exactly 31.
            Int32 ic = 31 - fc;
            Int32 fm = M % 32;
            Int32 im = 31 - fm;
            Int32 fy = Y % 32;
            Int32 iy = 31 - fy;
            Int32 fk = K % 32;
            Int32 ik = 31 - fk;

            // The pairwise products are formed once and reused: each of the 16 corner weights is
            // one C·M product times one Y·K product.
            Int32 cm00 = ic * im;
            Int32 cm10 = fc * im;
            Int32 cm01 = ic * fm;
            Int32 cm11 = fc * fm;
            Int32 yk00 = iy * ik;
            Int32 yk11 = fy * fk;
            Int32 yk01 = iy * fk;
            Int32 yk10 = fy * ik;

            Int32 w0000 = cm00 * yk00;
            Int32 w1000 = cm10 * yk00;
            Int32 w0100 = cm01 * yk00;
            Int32 w1100 = cm11 * yk00;
            Int32 w0010 = cm00 * yk10;
            Int32 w1010 = cm10 * yk10;
            Int32 w0110 = cm01 * yk10;
            Int32 w1110 = cm11 * yk10;
            Int32 w0001 = cm00 * yk01;
            Int32 w1001 = cm10 * yk01;
            Int32 w0101 = cm01 * yk01;
            Int32 w1101 = cm11 * yk01;
            Int32 w0011 = cm00 * yk11;
            Int32 w1011 = cm10 * yk11;
            Int32 w0111 = cm01 * yk11;
            Int32 w1111 = cm11 * yk11;

            // 923521 = 31^4, the sum of all weights
            Byte r = (Byte)((p0000.Red * w0000 + p1000.Red * w1000 + p0100.Red * w0100 + p1100.Red * w1100 + p0010.Red * w0010 + p1010.Red * w1010 + p0110.Red * w0110 + p1110.Red * w1110 + p0001.Red * w0001 + p1001.Red * w1001 + p0101.Red * w0101 + p1101.Red * w1101 + p0011.Red * w0011 + p1011.Red * w1011 + p0111.Red * w0111 + p1111.Red * w1111) / 923521);
            // The largest numerator is 255 × 923521, about 2.4×10^8, which fits in Int32. Integer
            // division truncates toward zero.
            Byte g = (Byte)((p0000.Green * w0000 + p1000.Green * w1000 + p0100.Green * w0100 + p1100.Green * w1100 + p0010.Green * w0010 + p1010.Green * w1010 + p0110.Green * w0110 + p1110.Green * w1110 + p0001.Green * w0001 + p1001.Green * w1001 + p0101.Green * w0101 + p1101.Green * w1101 + p0011.Green * w0011 + p1011.Green * w1011 + p0111.Green * w0111 + p1111.Green * w1111) / 923521);
            Byte b = (Byte)((p0000.Blue * w0000 + p1000.Blue * w1000 + p0100.Blue * w0100 + p1100.Blue * w1100 + p0010.Blue * w0010 + p1010.Blue * w1010 + p0110.Blue * w0110 + p1110.Blue * w1110 + p0001.Blue * w0001 + p1001.Blue * w1001 + p0101.Blue * w0101 + p1101.Blue * w1101 + p0011.Blue * w0011 + p1011.Blue * w1011 + p0111.Blue * w0111 + p1111.Blue * w1111) / 923521);

            // Written in the same blue, green, red order as the formula path, so cached and
            // computed results match byte for byte.
            pOutData[pIndex++] = b;
            pOutData[pIndex++] = g;
            pOutData[pIndex] = r;

            // reset the lookup cache when it grows too large.
            if (sLookup.Count > MAX_LOOKUP)
                sLookup.Clear();
            // Because + binds tighter than <<, this evaluates to r<<16 | g<<8 | b. The fast paths
            // unpack it low byte first. The cache is cleared wholesale once it exceeds MAX_LOOKUP,
            // so the key being stored always survives.
            sLookup[pKey] = ((r << 8) + g << 8) + b;
        }

        /// <summary>
        /// Starts from the same three-case subtractive formula as the non-calibrated branch. When
        /// the flag is set and K &lt; 220, it adds ink-interaction corrections scaled by t: t is
        /// 255 up to K = 120 and falls linearly above that, so K = 170 gives t = 127.5. It then
        /// adds a K-proportional offset to each channel. Clamping is needed because these terms can
        /// push values outside 0..255.
        /// </summary>
        private unsafe void CMYK2RGB_old(Int32 C, Int32 M, Int32 Y, Int32 K, Byte* pOutData, Int32 pIndex)
        {
            Int32 r;
            Int32 g;
            Int32 b;
            if (K <= 2)
            {
                r = (Byte)~C;
                g = (Byte)~M;
                b = (Byte)~Y;
            }
            else if (K >= 254)
            {
                r = g = b = (Byte)~K;
            }
            else
            {
                r = (Byte)(255f - Math.Min(255, (int)(C + K)));
                g = (Byte)(255f - Math.Min(255, (int)(M + K)));
                b = (Byte)(255f - Math.Min(255, (int)(Y + K)));
            }

            Single t = 255;

            if (NONCALIBRATE_CMYK && K < 220)
            {
                Single c = (Single)C / 255;
                Single m = (Single)M / 255;
                Single y = (Single)Y / 255;
                
                if (K > 120)
                {
                    t = 2.55f * (100 - (K - 120));
                }
                r = r + (Int32)(((((-m * (1 - c)) * 0.07f) + (c * m * 0.18f)) * t));
                g = g + (Int32)((((-c * (1 - m)) * 0.32f) + (c * m * 0.19f) + (m * y * 0.11f)) * t);
                b = b + (Int32)((((-c * 0.03f) - (m * (1 - y) * 0.4f) + (y * c * 0.33f) + (m * y * 0.14f)) * t));
            }

            r += (Int32)(K * 0.137f);
            g += (Int32)(K * 0.122f);
            b += (Int32)(K * 0.1257f);

            pOutData[pIndex++] = b > 255 ? (Byte)255 : b < 0 ? (Byte)0 : (Byte)b;
            pOutData[pIndex++] = g > 255 ? (Byte)255 : g < 0 ? (Byte)0 : (Byte)g;
            pOutData[pIndex] = r > 255 ? (Byte)255 : r < 0 ? (Byte)0 : (Byte)r;
        }

        /// <summary>
        /// Components are expected as normalized floats and at least four must be given. The result
        /// comes back in B, G, R order and is reversed into FromArgb's red, green, blue.
        /// </summary>
        public override Mirilix.Core.Graphics.BBColor ParseColor(params Single[] pComponents)
        {
            USES_CMYK = true;
            NONCALIBRATE_CMYK = !APreferences.Keg.CMYKColorCalibration;

            var cyan = pComponents[0];
            var magenta = pComponents[1];
            var yellow = pComponents[2];
            var black = pComponents[3];

            Byte[] b_rgb = new Byte[3];
            CMYK2RGB_Interpolated(cyan, magenta, yellow, black, b_rgb);
            return Mirilix.Core.Graphics.BBColor.FromArgb((Int32)b_rgb[2], (Int32)b_rgb[1], (Int32)b_rgb[0]);
        }

        public override int ParseColorInt(params float[] pComponents) {
            USES_CMYK = true;
            NONCALIBRATE_CMYK = !APreferences.Keg.CMYKColorCalibration;
            var cyan = pComponents[0];
            var magenta = pComponents[1];
            var yellow = pComponents[2];
            var black = pComponents[3];
            
            Byte[] b_rgb = new Byte[3];
            CMYK2RGB_Interpolated(cyan, magenta, yellow, black, b_rgb);
            // Packs alpha 255 into bits 24–31, then red, green and blue. Since the top byte is
            // 0xFF, the Int32 result is negative.
            return (((((255 << 8) + b_rgb[2]) << 8) + b_rgb[1]) << 8) + b_rgb[0];
        }

        public override int ParseColorSimpleInt(params int[] pComponents) {
            USES_CMYK = true;
            NONCALIBRATE_CMYK = !APreferences.Keg.CMYKColorCalibration;
            Byte[] b_rgb = new Byte[3];
            // Integer components are taken as 0..255 and divided by 255 to normalize them; for
            // example, 255 becomes 1.0 and 0 stays 0.
            CMYK2RGB_Interpolated(pComponents[0] / 255f, pComponents[1] / 255f, pComponents[2] / 255f, pComponents[3] / 255f, b_rgb);
            return (((((255 << 8) + b_rgb[2]) << 8) + b_rgb[1]) << 8) + b_rgb[0];
        }

    }
}
