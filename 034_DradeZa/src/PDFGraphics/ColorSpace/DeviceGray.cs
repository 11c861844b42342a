using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

using DradeZa.PDFGraphics.Rendering;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.ColorSpace
{
    /// <summary>
    /// Device gray colorspace.
    /// </summary>
    public class DeviceGray : AColorSpace
    {
        private class Converter : IColorConverter
        {
            private DeviceGray _colorspace;
            private ComponentInterpolator _interpolator;
            private Int32[] _colorMask;
            private Boolean _premultipliedAlpha;

            public Converter(DeviceGray colorspace, ComponentInterpolator interpolator, Int32[] colorMask, Boolean premultipliedAlpha)
            {
                _colorspace = colorspace;
                _interpolator = interpolator;
                // Only the first min/max pair applies to one gray component; the mask is
                // normalized against the interpolator's decode range.
                _colorMask = AColorSpace.NormalizeColorMask(colorMask != null ? colorMask.Take(2).ToArray() : null, interpolator);
                _premultipliedAlpha = premultipliedAlpha;
            }

            public AColorSpace ColorSpace { get { return _colorspace; } }

            public ComponentInterpolator Interpolator { get { return _interpolator; } }

            public int InputComponentCount { get { return _colorspace.ComponentCount; } }

            public bool IsSimple { get { return _interpolator.IsSimple; } }

            public int InputBitsPerComponent { get { return _interpolator.BitsPerComponent; } }

            /// <summary>
            /// Gray output is always one palette index per pixel; the palette, not the pixel byte,
            /// carries gray level and transparency.
            /// </summary>
            public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat OutputFormat { get { return DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed; } }

            public bool ColorMaskWasApplied { get; set; }

            public ConverterType ConverterType { get { return this.ColorSpace.GetConverterType(this.IsSimple, _colorMask != null); } }

            /// <summary>
            /// Indexed output has no alpha channel, so transparency can only come through palette
            /// entries.
            /// </summary>
            public void ForceIncludeAlphaChannel() { /*nothing to do here*/ }


            public void FillPaletteEntries(Int32[] pPaletteEntries)
            {
                // Palette entry i is the gray level i, so a 256-entry palette maps each byte to
                // the same gray value.
                for (int i = 0, j = pPaletteEntries.Length; i < j; ++i)
                {
                    if (IsPixelMasked(i, _colorMask))
                    {
                        pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
                        this.ColorMaskWasApplied = true;
                    }
                    else
                    {
                        pPaletteEntries[i] = BuildArgb(i, i, i);
                    }
                }
            }

            public void FillPaletteEntries(Int32[] pPaletteEntries, Byte[] pLookup)
            {
                for (int i = 0, j = Math.Min(pPaletteEntries.Length, pLookup.Length); i < j; ++i)
                {
                    // The mask is checked by palette index, so a masked index becomes transparent
                    // whatever gray value it looks up to.
                    if (IsPixelMasked(i, _colorMask))
                    {
                        pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
                        this.ColorMaskWasApplied = true;
                    }
                    else
                    {
                        var rgb = pLookup[i];
                        pPaletteEntries[i] = BuildArgb(rgb, rgb, rgb);
                    }
                }
            }

            public unsafe void ConvertWriteSimpleNotMasked(Byte* buffer, Byte* pixel)
            {
                *buffer = *pixel;
            }

            public unsafe void ConvertWriteNotMasked(Byte* buffer, Byte[] pixel)
            {
                *buffer = NormalizedComponentToByte(_interpolator.Interpolate(0, pixel[0]));
            }

            /// <summary>
            /// Masking for gray happens through the palette entries, so the pixel write is the same
            /// as the unmasked one.
            /// </summary>
            public unsafe void ConvertWriteSimpleMasked(Byte* buffer, Byte* pixel)
            {
                *buffer = *pixel;   // no masking applied, so this is the same as NotMasked
            }

            /// <summary>
            /// Masking is handled in FillPaletteEntries, so no per-pixel mask test is needed here.
            /// </summary>
            public unsafe void ConvertWriteMasked(Byte* buffer, Byte[] pixel)
            {
                *buffer = NormalizedComponentToByte(_interpolator.Interpolate(0, pixel[0]));
            }
        }

        #region [ Privates ]
        /// <summary>
        /// The decode array (per section 8.9.5.2).
        /// </summary>
        public static Single[] DEFAULT_DECODEARRAY = 
        {
            0.0f, 1.0f      // [0, 1]
        };

        #endregion [ Privates ]


        #region [ Construction ]
            
        /// <summary>
        /// Initializes a new instance of the <see cref="DradeZa.PDFGraphics.ColorSpace.DeviceGray"/> class.
        /// </summary>
        public DeviceGray()
        {
            this.m_iComponentCount = 1;
        }

        #endregion // [ Construction ]

        /// <summary>
        /// Gets the default decode array as defined in the PDF standard (section 8.9.5.2).
        /// </summary>
        public override Single[] DEFAULT_DECODE_ARRAY
        {
            get { return DEFAULT_DECODEARRAY; }
        }

        
        /// <summary>
        /// Gets a value indicating whether this <see cref="DradeZa.PDFGraphics.ColorSpace.DeviceGray"/> can be simple.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can be simple; otherwise, <c>false</c>.
        /// </value>
        /// <remarks> 
        /// Gray colorspace is practically always simple (because that's what 8bpp greyscale is.)
        /// </remarks>
        public override Boolean CanBeSimple
        {
            get { return true; }
        }

        #region [ General ]
            
        /// <summary>
        /// Gets the PDF string name of this colorspace.
        /// </summary>
        /// <value>
        /// The PDF friendly name
        /// </value>
        /// <remarks>
        /// Required for PDF output per the PDF Standard
        /// </remarks>
        public override String Name
        {
            get { return AColorSpace.CS_DEVICE_GRAY; }
        }

        #endregion // [ General ]

        public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
        {
            return new Converter(this, interpolator, maskData.ColorMask, premultipliedAlpha);
        }

        #region [ Statics ]

        /// <summary>
        /// Creates color as the RGB string array.
        /// </summary>
        /// <returns>
        /// Equivalent Parsed BBColor.
        /// </returns>
        /// <param name='pComponents'>
        /// Color point array.
        /// </param>
        public override Mirilix.Core.Graphics.BBColor ParseColor(params String[] pComponents)
        {
            // Only the first string is parsed; any further components are ignored.
            return ParseColor(Single.Parse(pComponents[0], Util.PDFUtil.NFI));
        }

        /// <summary>
        /// Creates color as the RGB float array.
        /// </summary>
        /// <returns>
        /// Equivalent Parsed BBColor.
        /// </returns>
        /// <param name='pComponents'>
        /// Color point array.
        /// </param>
        public override Mirilix.Core.Graphics.BBColor ParseColor(params Single[] pComponents)
        {
            Byte gray = NormalizedComponentToByte(pComponents[0]);
            return Mirilix.Core.Graphics.BBColor.FromArgb((Int32)gray, (Int32)gray, (Int32)gray);
        }

        public override int ParseColorInt(params float[] pComponents) {
            Byte gray = NormalizedComponentToByte(pComponents[0]);
            // The result is packed as opaque ARGB with the gray byte repeated: 0.5 becomes about
            // 0xFF808080, depending on rounding in NormalizedComponentToByte.
            return (((((255 << 8) + gray) << 8) + gray) << 8) + gray;
        }
        public override int ParseColorSimpleInt(params int[] pComponents) {
            // The cast keeps only the low 8 bits, so a value of 256 wraps round to 0 instead of
            // clamping.
            Byte gray = (Byte)pComponents[0];
            return (((((255 << 8) + gray) << 8) + gray) << 8) + gray;
        }
        #endregion // [ Statics ]
        #region [ methods ]
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns>
        /// The data.
        /// </returns>
        /// <param name='pPDFBitmap'>
        /// P PDF bitmap.
        /// </param>
        /// <param name='pIncludeStrideFiller'>
        /// P include stride filler.
        /// </param>
        public override Stream GetStream(PDFBitmap pPDFBitmap, Boolean pIncludeStrideFiller = true)
        {
            return new MemoryStream(GetData(pPDFBitmap, pIncludeStrideFiller));
        }

        internal byte[] GetData(Rendering.PDFBitmap pPDFBitmap, bool pIncludeStrideFiller = true)
        {
            // With filler, the raw bitmap rows are returned, padded to Stride; 1-bit data is
            // returned unchanged and other formats are converted to 8-bit indexed.
            if (pIncludeStrideFiller)
            {
                Byte[] result = null;
                if (pPDFBitmap.PDFPixelFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed)
                {
                    result = pPDFBitmap.GetBytes();
                }
                else
                {
                    result = pPDFBitmap.GetBytes(PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed);
                }

                return result;
            }
            else
            {
                // Without filler, every row is copied into tightly packed rows, dropping the
                // padding past each row's data.
                Int32 w = pPDFBitmap.Width;
                Int32 h = pPDFBitmap.Height;
                if (pPDFBitmap.PDFPixelFormat == PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed)
                {
                    Byte[] lData = pPDFBitmap.GetBytes();

                    // A 1-bit row needs ceil(width/8) bytes: a width of 10 gives 2 bytes per row.
                    Int32 lWidth = (w + 7) / 8;
                    
                    Byte[] rdata = new Byte[lWidth * h];

                    Int32 stride = pPDFBitmap.Stride;
                    Int32 r_i;
                    Int32 r_stride;
                    Int32 r_col;
                    Int32 rd_i;
                    Int32 rd_r;
                    for (r_i = 0; r_i < h; ++r_i)
                    {
                        r_stride = stride * r_i;
                        rd_r = lWidth * r_i;
                        for (r_col = 0; r_col < lWidth; ++r_col)
                        {
                            rd_i = r_col + r_stride;
                            rdata[r_col + rd_r] = lData[rd_i];
                        }
                    }
                    return rdata;
                }
                else
                {
                    // The bitmap is converted to 8-bit indexed first, so it copies the first
                    // width bytes of each converted row.
                    var d = pPDFBitmap.GetBytes(PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed);
                    Int32 width = w;
                    Byte[] res = new Byte[width*h];
                    Int32 stride = pPDFBitmap.Stride;
                    Int32 r_i;
                    Int32 r_stride;
                    Int32 r_r;
                    Int32 r_width;
                    for (r_i = 0; r_i < h; ++r_i) {
                        r_stride = r_i * stride;
                        r_r = r_i * width;
                        for (r_width = 0; r_width < w; ++r_width)
                        {
                            Int32 i = r_width + r_stride;
                            Int32 j = r_width + r_r;
                            res[j] = d[i];
                        }
                    }
                    return res;
                }
            }
        }

        /// <summary>
        /// The weights add to 1.0, so a white input gives 255 at most, allowing for float
        /// truncation.
        /// </summary>
        public static Byte ToGrayScale(Mirilix.Core.Graphics.BBColor pColor)
        {
            return (Byte)(pColor.R * 0.30f + pColor.G * 0.59f + pColor.B * 0.11f);
        }
        public static Byte ToGrayScale(Int32 pColor)
        {
            // Bits 16–23 are weighted 0.30 and bits 0–7 are weighted 0.11, the same per-channel
            // weights as the BBColor overload.
            return (Byte)(((((pColor >> 16) & 0xff) * 0.30f) +
                           (((pColor >> 8) & 0xff) * 0.59f) +
                           ((pColor & 0xff) * 0.11f)));
        }

        #endregion [ methods ]
    }
}
