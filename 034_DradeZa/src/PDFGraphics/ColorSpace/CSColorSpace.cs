/*
 * Turns PDF colour values in the DeviceN and DeviceRGB colour spaces into BBColor values, packed
 * ARGB integers and pixel bytes. DeviceN reads its PDF array once, in its constructor, to get the
 * colorant count, an alternate space, a tint function and an optional attributes dictionary;
 * DeviceRGB needs no parsing. Each GetConverter call returns a private Converter that renderers
 * call per pixel or per palette entry, writing three bytes and, in 32bpp output, an opaque alpha
 * byte. DeviceN's converter scales raw component bytes to 0–1, calls back into DeviceN.ParseColor
 * and caches each result. DeviceRGB also exports bitmap contents as RGB triples through GetData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Functions;
using DradeZa.Util;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.ColorSpace
{
    internal class DeviceN : AColorSpace
    {
        public static float[] DEFAULT_DECODEARRAY = new float[] { 0f, 1f, 0f, 1f, 0f, 1f };
        /// <summary>
        /// Builds one 0–1 range pair per colorant, so a space with three colorant names yields { 0,
        /// 1, 0, 1, 0, 1 }; a new array is built on every read, and the count comes from Parse.
        /// </summary>
        public override float[] DEFAULT_DECODE_ARRAY
        {
            get
            {
                return Enumerable.Range(0, m_iComponentCount).SelectMany(a => new float[] { 0f, 1f }).ToArray();
            }
        }
        #region Members
        /// <summary>
        /// The DeviceN array as read from the document: index 1 holds the colorant names, 2 the
        /// alternate space, 3 the tint function and 4 an optional attributes dictionary; each entry
        /// is resolved through m_oPtrResolver before use.
        /// </summary>
        private PDFArray m_oArray;
        private PDFArray m_oNamesArray;
        /// <summary>
        /// Stays null when the array has three entries or fewer, or when the alternate entry is a
        /// name or family that the switches in Parse do not list.
        /// </summary>
        private AColorSpace m_oAlternateColorSpace;
        private IXRefPtrResolver m_oPtrResolver;
        /// <summary>
        /// Null when the array has three entries or fewer; the ParseColor overloads then fall back
        /// to choosing between white and black.
        /// </summary>
        private AFunction m_oFunction;
        /// <summary>
        /// Built only when the array has exactly five entries, and takes over colour conversion
        /// whenever a tint function is also present.
        /// </summary>
        private DeviceNAttribute m_oAttribute;
        #endregion
        #region Constructor
        /// <summary>
        /// Parsing runs inside the constructor, so the resolver must already be able to resolve
        /// every entry of the array, and ComponentCount is valid as soon as construction returns.
        /// </summary>
        public DeviceN(IXRefPtrResolver pPtrResolver, PDFArray pArray)
        {
            m_oPtrResolver = pPtrResolver;
            m_oArray = pArray;
            m_oAlternateColorSpace = null;
            m_oAttribute = null;
            Parse();
        }

        public override bool CanBeSimple
        {
            get { return false; }
        }

        public override string Name
        {
            get { return CS_SPECIAL_DEVICEN; }
        }

        /// <summary>
        /// Fills the component count, the alternate space, the tint function and the attribute
        /// mapping from m_oArray, in that order, because the later steps reuse the colorant names
        /// read first.
        /// </summary>
        private void Parse()
        {
            IColorspaceFactory csFactory = PDFFactory.Internal.GetColorSpaceFactory();
            m_oNamesArray = m_oPtrResolver.GetXRefItem(m_oArray[1]) as PDFArray;
            // The component count is the number of colorant names, so a names array of four
            // entries makes every tint input four floats long.
            m_iComponentCount = m_oNamesArray.Length;

            // With three entries or fewer, the alternate space, function and attributes all stay
            // null.
            if (m_oArray.Length > 3)
            {
                PDFObject oPDFObj = m_oPtrResolver.GetXRefItem(m_oArray[2]);
                PDFObject newFunctionObj = m_oPtrResolver.GetXRefItem(m_oArray[3]);

                // A bare name selects one of the three device families; any other name leaves the
                // alternate space null.
                if (oPDFObj is PDFName)
                {
                    switch ((oPDFObj as PDFName).Value)
                    {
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
                else if (oPDFObj is PDFArray)
                {
                    PDFArray oCSArray = oPDFObj as PDFArray;

                    // An array names its family in element 0 and keeps the family's parameter (a
                    // dictionary, or the ICC profile stream) in element 1, which is resolved
                    // before being passed to the factory.
                    switch ((oCSArray[0] as PDFName).Value)
                    {
                        case CS_CIE_CALRGB:
                            PDFDictionary pdfGammaDict = m_oPtrResolver.GetXRefItem(oCSArray[1]) as PDFDictionary;

                            m_oAlternateColorSpace = csFactory.CreateCIECalRGB(pdfGammaDict);
                            break;
                        case CS_CIE_CALGRAY:
                            PDFDictionary pdfLuminanceDict = m_oPtrResolver.GetXRefItem(oCSArray[1]) as PDFDictionary;

                            m_oAlternateColorSpace = csFactory.CreateCIECalGray(pdfLuminanceDict);
                            break;
                        case CS_CIE_LAB:
                            PDFDictionary pdfWhitepoint = m_oPtrResolver.GetXRefItem(oCSArray[1]) as PDFDictionary;

                            m_oAlternateColorSpace = csFactory.CreateCIELab(pdfWhitepoint);
                            break;
                        case CS_CIE_ICCBASED:
                            PDFStream pdfICCProfile = m_oPtrResolver.GetXRefItem(oCSArray[1]) as PDFStream;

                            m_oAlternateColorSpace = csFactory.CreateICCBased(m_oPtrResolver, pdfICCProfile);
                            break;
                    }
                }

                // The tint function is read from index 3 whether or not the alternate space was
                // recognised.
                m_oFunction = AFunction.FromPDFObject(m_oPtrResolver, newFunctionObj);

                if (m_oArray.Length == 5)
                {
                    // Index 4 holds the attributes dictionary; the colorant names are resolved a
                    // second time so the attribute object can map process components to colorant
                    // positions.
                    PDFObject labAttributes = m_oPtrResolver.GetXRefItem(m_oArray[4]);
                    PDFDictionary attributesDictionary = labAttributes as PDFDictionary;
                    PDFArray names = m_oPtrResolver.GetXRefItem(m_oArray[1]) as PDFArray;

                    m_oAttribute = new DeviceNAttribute(m_oPtrResolver, attributesDictionary, names);
                }
            }
        }

        /// <summary>
        /// Each call creates a new Converter, so its colour cache lives only as long as that
        /// converter; the mask comes from maskData.ColorMask.
        /// </summary>
        public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
        {
            return new Converter(this, interpolator, maskData.ColorMask, premultipliedAlpha);
        }

        /// <summary>
        /// Parses a color in the DeviceN colorspace
        /// </summary>
        /// <param name="pComponents">Components to parse inside a float array</param>
        public override BBColor ParseColor(params float[] pComponents)
        {
            // The attribute mapping takes the colorant tints directly. Otherwise the tint function
            // turns them into alternate-space components for the alternate space.
            if (m_oFunction != null)
            {
                if (m_oAttribute != null) return m_oAttribute.ProcessColor(this, pComponents); ;
                // The tint function must return as many values as the alternate space expects, for
                // example four for DeviceCMYK.
                return m_oAlternateColorSpace.ParseColor(m_oFunction.Calculate(pComponents));
            }

            // Without a tint function only the first tint is examined: { 0 } gives white and { 0.3
            // } gives black, and any further tints are ignored.
            if (pComponents[0] == 0) return BBColor.White;
            return BBColor.Black;
        }

        public override BBColor ParseColor(params string[] pComponents)
        {
            // Each string is parsed with PDFUtil.NFI and the result goes through the float
            // overload, so both overloads give the same colour for the same values.
            float[] valueArray = new float[pComponents.Length];

            for (int i = 0; i < pComponents.Length; i++)
            {
                valueArray[i] = float.Parse(pComponents[i], PDFUtil.NFI);
            }

            return ParseColor(valueArray);
        }

        /// <summary>
        /// Takes the same routes as ParseColor(float[]) but returns a packed ARGB integer; the
        /// attribute route goes through a BBColor and reads its ColorInt.
        /// </summary>
        public override int ParseColorInt(params float[] pComponents)
        {
            if (m_oFunction != null)
            {

                if (m_oAttribute != null) return m_oAttribute.ProcessColor(this, pComponents).ColorInt;
                return m_oAlternateColorSpace.ParseColorInt(m_oFunction.Calculate(pComponents));
            }

            if (pComponents[0] == 0) return BBColor.White.ToArgb();
            return BBColor.Black.ToArgb();
        }

        /// <summary>
        /// DeviceN reports CanBeSimple as false, and the simple integer path throws instead of
        /// producing a colour.
        /// </summary>
        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            throw new InvalidOperationException();
        }

        public AColorSpace AlternateColorSpace
        {
            get { return m_oAlternateColorSpace; }
        }

        /// <summary>
        /// Exposes the tint function built in Parse; it is null whenever ParseColor uses the
        /// white/black fallback.
        /// </summary>
        internal AFunction Function
        {
            get { return m_oFunction; }
        }

        /// <summary>
        /// Maps the colorant tints of a DeviceN colour onto the components of the process colour
        /// space named in the attributes dictionary, or hands them back to the owning DeviceN's
        /// tint function when no mapping exists.
        /// </summary>
        private class DeviceNAttribute
        {
            #region Constants
            private const string KEY_SUBTYPE = "Subtype";
            private const string KEY_SUBTYPE_DEVICEN = "DeviceN";
            private const string KEY_SUBTYPE_NCHANNEL = "NChannel";

            // handling attribute
            private const string KEY_COLORANT = "NChannel";
            private const string KEY_MIXING_HINTS = "MixingHints";
            private const string KEY_PROCESS = "Process";
            private const string KEY_PROCESS_COMPONENTS = "Components";
            internal const string KEY_PROCESS_COLOR_SPACE = "ColorSpace";
            #endregion

            #region Members
            /// <summary>
            /// One entry per name in the Process dictionary's Components array, holding that name's
            /// position in the colorant names array, or -1 when the name is not among the
            /// colorants.
            /// </summary>
            private int[] _colorantMap;
            /// <summary>
            /// The colour space named by the Process dictionary's ColorSpace entry; it and
            /// _colorantMap are set together or not at all.
            /// </summary>
            private AColorSpace _processColorSpace;
            #endregion

            #region Constructor(s)
            /// <summary>
            /// pCollorantArray is the resolved colorant names array of the owning DeviceN; the
            /// process component names are looked up in it by position.
            /// </summary>
            public DeviceNAttribute(IXRefPtrResolver pPtrResolver, PDFDictionary pAttribDict, PDFArray pCollorantArray)
            {
                // Without a Process entry no map is built, and ProcessColor falls back to the
                // DeviceN's tint function and alternate space.
                if (pAttribDict.ContainsKey(KEY_PROCESS))
                {
                    PDFDictionary process = pPtrResolver.GetXRefItem(pAttribDict[KEY_PROCESS]) as PDFDictionary;
                    // The Process dictionary must carry both ColorSpace and Components; the colour
                    // space object is turned into an AColorSpace through AColorSpace.FromPDFObject
                    // with a null second argument.
                    PDFObject processCSObj = pPtrResolver.GetXRefItem(process[KEY_PROCESS_COLOR_SPACE]);
                    PDFArray processComponentsArray = pPtrResolver.GetXRefItem(process[KEY_PROCESS_COMPONENTS]) as PDFArray;

                    _processColorSpace = ColorSpace.AColorSpace.FromPDFObject(pPtrResolver, null, processCSObj);
                    _colorantMap = new int[processComponentsArray.Length];

                    for (int i = 0; i < processComponentsArray.Length; i++)
                    {
                        // For example, colorants [Cyan Spot1 Magenta] and Components [Cyan Magenta
                        // Yellow Black] give the map { 0, 2, -1, -1 }, where -1 marks a process
                        // component with no colorant.
                        int index = pCollorantArray.IndexOf(pPtrResolver.GetXRefItem(processComponentsArray[i]));

                        _colorantMap[i] = index;
                    }
                }
                else
                {
                    PDFUtil.Report.Msg(KEY_SUBTYPE_DEVICEN, "DeviceN color space with DeviceN processing found.");
                }
            }
            #endregion

            #region Methods

            /// <summary>
            /// With a map, colorant tints are reordered into process order: with the map { 0, 2,
            /// -1, -1 }, tints { 0.2, 0.5, 0.7 } become { 0.2, 0.7, 0, 0 } for the process space,
            /// and the Spot1 tint is dropped.
            /// </summary>
            public BBColor ProcessColor(DeviceN pDeviceN, params float[] pInput)
            {
                if (_processColorSpace != null && _colorantMap != null)
                {
                    float[] realInput = new float[_colorantMap.Length];

                    for (int i = 0; i < _colorantMap.Length; i++)
                    {
                        int realIndex = _colorantMap[i];

                        if (realIndex == -1)
                        {
                            // A process component with no matching colorant is set to 0.
                            realInput[i] = 0;
                        }
                        else
                        {
                            // pInput is indexed by colorant position, so it must hold one tint per
                            // colorant name, not one per process component.
                            realInput[i] = pInput[realIndex];
                        }
                    }

                    return _processColorSpace.ParseColor(realInput);
                }
                else
                {
                    // Without a process mapping, the tints go through the DeviceN's tint function
                    // into its alternate space.
                    return pDeviceN.m_oAlternateColorSpace.ParseColor(pDeviceN.m_oFunction.Calculate(pInput));
                }
            }
            #endregion
        }
        #endregion
        #region Converter Members
        /// <summary>
        /// Converts DeviceN pixels to blue-first byte triples, plus an opaque alpha byte in 32bpp
        /// output, by normalising each raw component and calling DeviceN.ParseColor; results are
        /// cached by pixel value for the converter's lifetime.
        /// </summary>
        private class Converter : IColorConverter
        {
            #region Members
            private DeviceN _deviceN;
            private ComponentInterpolator _interpolator;
            private readonly int[] _colorMask;
            private readonly bool _premultipliedAlpha;
            /// <summary>
            /// Maximum raw value for the interpolator's bit depth, used to scale a component to
            /// 0–1: 1 for 1 bit, 3 for 2 bits, 15 for 4 bits and 255 for any other depth.
            /// </summary>
            private float _normalizingFactor;
            private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat _outputFormat;

            /// <summary>
            /// Cache from the packed pixel bytes to the converted colour, so repeated pixel values
            /// skip the tint function.
            /// </summary>
            private Dictionary<long, BBColor> _colorDict = new Dictionary<long, BBColor>();
            #endregion
            #region Constructor
            public Converter(DeviceN deviceN, ComponentInterpolator interpolator, int[] colorMask, bool premultipliedAlpha)
            {
                _deviceN = deviceN;
                _interpolator = interpolator;
                _colorMask = colorMask;
                _premultipliedAlpha = premultipliedAlpha;

                // Output is 24bpp when no colour mask is given and 32bpp when one is, since masked
                // pixels need an alpha channel; ForceIncludeAlphaChannel can switch to 32bpp
                // later.
                _outputFormat = (_colorMask == null) ? DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb : DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;

                // For example, at 4 bits per component a raw value of 15 becomes 1.0 and a value
                // of 8 becomes about 0.53.
                switch (_interpolator.BitsPerComponent)
                {
                    case 1:
                        _normalizingFactor = 1f;
                        break;
                    case 2:
                        _normalizingFactor = 3f;
                        break;
                    case 4:
                        _normalizingFactor = 15f;
                        break;
                    default:
                        _normalizingFactor = 255f;
                        break;
                }
            }
            #endregion
            #region Properties
            public AColorSpace ColorSpace { get { return _deviceN; } }

            public ComponentInterpolator Interpolator { get { return _interpolator; } }

            public int InputComponentCount { get { return _deviceN.ComponentCount; } }

            public int InputBitsPerComponent { get { return _interpolator.BitsPerComponent; } }

            public bool IsSimple { get { return false; } }

            public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat OutputFormat { get { return _outputFormat; } }
            public bool ColorMaskWasApplied { get; set; }
            /// <summary>
            /// The converter type depends on IsSimple, which is always false here, and on whether a
            /// colour mask was supplied.
            /// </summary>
            public PDFGraphics.Rendering.ConverterType ConverterType { get { return ColorSpace.GetConverterType(IsSimple, _colorMask != null); } }

            #endregion
            #region Methods

            /// <summary>
            /// Masked pixels are written as transparent and set ColorMaskWasApplied; all other
            /// pixels take the same cached conversion as ConvertWriteNotMasked.
            /// </summary>
            public unsafe void ConvertWrite(byte* buffer, byte[] pixel)
            {
                if (IsPixelMasked(pixel, _colorMask))
                {
                    WriteTransparentPixel(buffer, _premultipliedAlpha);
                    ColorMaskWasApplied = true;
                }
                else
                {
                    // Packs the pixel bytes into a cache key one byte at a time, so the bytes {
                    // 0x12, 0x34 } become 0x1234.
                    long lookup = 0;
                    BBColor convertedColor;
                    foreach (byte b in pixel)
                    {
                        lookup = lookup << 8;
                        lookup |= b;
                    }

                    if (!_colorDict.TryGetValue(lookup, out convertedColor))
                    {
                        float[] realCs = new float[pixel.Length];

                        for (int i = 0; i < pixel.Length; i++)
                        {
                            // Scales each raw component to 0–1 with the bit-depth factor from the
                            // constructor before it is treated as a tint.
                            realCs[i] = (float)pixel[i] / _normalizingFactor;
                        }

                        convertedColor = _deviceN.ParseColor(realCs);

                        _colorDict[lookup] = convertedColor;
                    }

                    *buffer = convertedColor.B;
                    *(buffer + 1) = convertedColor.G;
                    *(buffer + 2) = convertedColor.R;
                    // Blue, green and red fill the first three bytes; the fourth byte is written,
                    // always as fully opaque, only in 32bpp output.
                    if (_outputFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb) *(buffer + 3) = 255;
                }
            }

            public void FillPaletteEntries(int[] pPaletteEntries)
            {
                // This converter can only fill a palette from a lookup table.
                throw new NotSupportedException();
            }

            /// <summary>
            /// Fills palette entries from a lookup table that holds InputComponentCount bytes per
            /// entry, treating each byte as an 8-bit tint.
            /// </summary>
            public void FillPaletteEntries(int[] pPaletteEntries, byte[] pLookup)
            {
                int fillWhiteLength = pPaletteEntries.Length;
                float[] real = new float[_deviceN.ComponentCount];

                // The loop stops at whichever is shorter, the lookup entries or the palette: with
                // four colorants and a 12-byte table, only entries 0 to 2 are written, and later
                // palette slots keep their existing values.
                for (int entries = pLookup.Length / InputComponentCount, i = 0; i < entries && i < fillWhiteLength; i++)
                {
                    // The colour mask is tested against the palette index, not the component
                    // values, and a masked index gets the transparent colour.
                    if (IsPixelMasked(i, _colorMask))
                    {
                        pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
                        ColorMaskWasApplied = true;
                        continue;
                    }

                    int index = InputComponentCount * i;

                    for (int j = 0; j < real.Length; j++)
                    {
                        // Lookup bytes are always divided by 255, whatever the image's bits per
                        // component; the real array is reused for every entry.
                        real[j] = (float)pLookup[index + j] / 255f;
                    }

                    pPaletteEntries[i] = _deviceN.ParseColor(real).ToArgb();
                }
            }

            /// <summary>
            /// Later pixel writes include the alpha byte, and OutputFormat reports 32bpp from then
            /// on.
            /// </summary>
            public void ForceIncludeAlphaChannel()
            {
                _outputFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;
            }


            /// <summary>
            /// DeviceN has no simple pointer-to-pointer path.
            /// </summary>
            public unsafe void ConvertWriteSimpleNotMasked(byte* buffer, byte* pixel)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Converts without any mask test, using the same packed-key cache and B, G, R byte
            /// order as ConvertWrite.
            /// </summary>
            public unsafe void ConvertWriteNotMasked(byte* buffer, byte[] pixel)
            {
                long lookup = 0;
                BBColor convertedColor;
                foreach (byte b in pixel)
                {
                    lookup = lookup << 8;
                    lookup |= b;
                }

                if (!_colorDict.TryGetValue(lookup, out convertedColor))
                {
                    float[] realCs = new float[pixel.Length];

                    for (int i = 0; i < pixel.Length; i++)
                    {
                        realCs[i] = (float)pixel[i] / _normalizingFactor;
                    }

                    convertedColor = _deviceN.ParseColor(realCs);

                    _colorDict[lookup] = convertedColor;

                }

                *buffer = convertedColor.B;
                *(buffer + 1) = convertedColor.G;
                *(buffer + 2) = convertedColor.R;
                if (_outputFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb) *(buffer + 3) = 255;
            }

            public unsafe void ConvertWriteSimpleMasked(byte* buffer, byte* pixel)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Tests the mask first, then falls through to ConvertWriteNotMasked for visible
            /// pixels.
            /// </summary>
            public unsafe void ConvertWriteMasked(byte* buffer, byte[] pixel)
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
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Represents the A-RGB color space.
    /// </summary>
    internal class DeviceRGB : AColorSpace
    {
        #region Constructor
        /// <summary>
        /// Constructor for DeviceRGB colorspace class.
        /// </summary>
        public DeviceRGB()
        {
            // Three components, in red, green, blue order.
            m_iComponentCount = 3;
        }
        #endregion

        /// <summary>
        /// Returns the shared static array, so every caller gets the same instance.
        /// </summary>
        public override float[] DEFAULT_DECODE_ARRAY
        {
            get
            {
                return DEFAULT_DECODEARRAY;
            }
        }

        public static float[] DEFAULT_DECODEARRAY = new float[] { 0f, 1f, 0f, 1f, 0f, 1f };
        /// <summary>
        /// Reported as simple, which lets renderers use the pointer-based ConvertWriteSimple paths
        /// of the converter.
        /// </summary>
        public override bool CanBeSimple
        {
            get { return true; }
        }

        public override string Name
        {
            get { return CS_DEVICE_RGB; }
        }



        /// <summary>
        /// Each call returns a new converter built with maskData.ColorMask and the given
        /// interpolator.
        /// </summary>
        public override IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false)
        {
            return new Converter(this, interpolator, maskData.ColorMask, premultipliedAlpha);
        }

        /// <summary>
        /// Create a BBColor from the color space's normalized color values (0-1).
        /// </summary>
        /// <param name="pComponents">An array of the normalized color values corresponding to its component colors: R, G, B</param>
        /// <returns>A BBColor from the normalized color values.</returns>
        public override BBColor ParseColor(params string[] pComponents)
        {
            // Needs at least three strings; each is parsed with PDFUtil.NFI, and any strings after
            // the third are ignored.
            return ParseColor(new float[] { float.Parse(pComponents[0], PDFUtil.NFI), float.Parse(pComponents[1], PDFUtil.NFI), float.Parse(pComponents[2], PDFUtil.NFI) });
        }

        /// <summary>
        /// Create a BBColor from the color space's normalized color values (0-1).
        /// </summary>
        /// <param name="pComponents">An array of the normalized color values corresponding to its component colors: R, G, B</param>
        /// <returns>A BBColor from the normalized color values.</returns>
        public override BBColor ParseColor(params float[] pComponents)
        {
            // Each 0–1 value is turned into a byte by NormalizedComponentToByte before the opaque
            // colour is built.
            byte r = NormalizedComponentToByte(pComponents[0]);
            byte g = NormalizedComponentToByte(pComponents[1]);
            byte b = NormalizedComponentToByte(pComponents[2]);

            return BBColor.FromArgb(r, g, b);
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            byte red = NormalizedComponentToByte(pComponents[0]);
            byte green = NormalizedComponentToByte(pComponents[1]);
            byte blue = NormalizedComponentToByte(pComponents[2]);

            // Packs an opaque ARGB integer with red in bits 16–23, green in 8–15 and blue in 0–7:
            // red 0x12, green 0x34 and blue 0x56 give 0xFF123456.
            return unchecked((int)0xFF000000 | ((red << 8 | green) << 8 | blue));
        }

        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            // Packs already-byte-sized components the same way, with no scaling; values above 255
            // would spill into the neighbouring channel's bits.
            return unchecked((int)0xFF000000 | ((pComponents[0] << 8 | pComponents[1]) << 8 | pComponents[2]));
        }

        /// <summary>
        /// Wraps the bytes from GetData in a MemoryStream; the stream wraps null when GetData
        /// reported an error.
        /// </summary>
        public override Stream GetStream(PDFBitmap pPDFBitmap, bool pIncludeStrideFiller = true)
        {
            return new MemoryStream(GetData(pPDFBitmap, pIncludeStrideFiller));
        }

        /// <summary>
        /// Returns the bitmap as red-first byte triples, either kept at the 24bpp stride of each
        /// row or packed at width * 3 bytes per row, and returns null after reporting any
        /// exception.
        /// </summary>
        public virtual byte[] GetData(PDFBitmap pPDFBitmap, bool pIncludeStrideFiller = true)
        {
            byte[] data;

            try
            {
                int width = pPDFBitmap.Width;
                int height = pPDFBitmap.Height;
                DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat format = pPDFBitmap.PDFPixelFormat;

                switch (format)
                {
                    // The bitmap's own 24bpp bytes store each pixel with the first and third bytes
                    // in the opposite order to the output, so every path below swaps them.
                    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                        {
                            data = pPDFBitmap.GetBytes();
                            int stride = pPDFBitmap.Stride;
                            int rowStart = 0;
                            int pixelStart = 0;

                            // When padding is kept and the bitmap is disposable, the bytes from
                            // GetBytes are swapped in place instead of being copied.
                            if (pIncludeStrideFiller && pPDFBitmap.IsDisposable)
                            {
                                byte temp;
                                for (int y = 0; y < height; y++)
                                {
                                    rowStart = y * stride;
                                    for (int x = 0; x < width; x++)
                                    {
                                        pixelStart = x * 3 + rowStart;

                                        temp = data[pixelStart];
                                        data[pixelStart] = data[pixelStart + 2];
                                        data[pixelStart + 2] = temp;
                                    }
                                }
                            }
                            else
                            {
                                int rowCompact = 0;
                                int pixelCompact = 0;
                                // Otherwise a new buffer is filled: it is the same size with the
                                // same offsets when padding is kept, or width * height * 3 bytes,
                                // for example 30 bytes for a 5×2 image, when it is not.
                                var buffer = new byte[pIncludeStrideFiller ? data.Length : width * height * 3];
                                for (int y = 0; y < height; y++)
                                {
                                    rowStart = y * stride;
                                    rowCompact = y * width * 3;
                                    for (int x = 0; x < width; x++)
                                    {
                                        pixelStart = x * 3 + rowStart;
                                        // Without padding, each pixel's position is counted from a
                                        // packed row start of y * width * 3 instead of y * stride.
                                        pixelCompact = pIncludeStrideFiller ? pixelStart : x * 3 + rowCompact;

                                        buffer[pixelCompact] = data[pixelStart + 2];
                                        buffer[pixelCompact + 1] = data[pixelStart + 1];
                                        buffer[pixelCompact + 2] = data[pixelStart];
                                    }
                                }

                                data = buffer;

                            }
                        }
                        break;
                    // 32bpp input drops the fourth byte of each pixel and writes the other three
                    // in swapped order into a 24bpp-shaped buffer.
                    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                        {
                            byte[] rawData = pPDFBitmap.GetBytes();
                            // The output row length is the 24bpp stride from PDFBitmap.StrideSize
                            // when padding is kept, or width * 3 otherwise; the input is still
                            // read with the bitmap's own 32bpp stride.
                            int finalStride = pIncludeStrideFiller ? PDFBitmap.StrideSize(width, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb) : width * 3;
                            byte[] buffer = new byte[finalStride * height];
                            int stride = pPDFBitmap.Stride;
                            int rowStart = 0;
                            int pixelStart = 0;
                            int rowFinal = 0;
                            int pixelFinal = 0;

                            for (int y = 0; y < height; y++)
                            {
                                rowStart = y * stride;
                                rowFinal = y * finalStride;
                                for (int x = 0; x < width; x++)
                                {
                                    pixelStart = x * 4 + rowStart;
                                    pixelFinal = x * 3 + rowFinal;

                                    buffer[pixelFinal] = rawData[pixelStart + 2];
                                    buffer[pixelFinal + 1] = rawData[pixelStart + 1];
                                    buffer[pixelFinal + 2] = rawData[pixelStart];
                                }
                            }
                            data = buffer;
                        }
                        break;
                    default:
                        {
                            // Any other format is converted to 24bpp on the bitmap itself first
                            // and then handled exactly like the 24bpp case.
                            pPDFBitmap.ConvertPixelFormat(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb);
                            data = pPDFBitmap.GetBytes();
                            int stride = pPDFBitmap.Stride;
                            int rowStart = 0;
                            int pixelStart = 0;

                            if (pIncludeStrideFiller && pPDFBitmap.IsDisposable)
                            {
                                byte temp;
                                for (int y = 0; y < height; y++)
                                {
                                    rowStart = y * stride;
                                    for (int x = 0; x < width; x++)
                                    {
                                        pixelStart = x * 3 + rowStart;

                                        temp = data[pixelStart];
                                        data[pixelStart] = data[pixelStart + 2];
                                        data[pixelStart + 2] = temp;
                                    }
                                }
                            }
                            else
                            {
                                int rowCompact = 0;
                                int pixelCompact = 0;
                                var buffer = new byte[pIncludeStrideFiller ? data.Length : width * height * 3];
                                for (int y = 0; y < height; y++)
                                {
                                    rowStart = y * stride;
                                    rowCompact = y * width * 3;
                                    for (int x = 0; x < width; x++)
                                    {
                                        pixelStart = x * 3 + rowStart;
                                        pixelCompact = pIncludeStrideFiller ? pixelStart : x * 3 + rowCompact;

                                        buffer[pixelCompact] = data[pixelStart + 2];
                                        buffer[pixelCompact + 1] = data[pixelStart + 1];
                                        buffer[pixelCompact + 2] = data[pixelStart];
                                    }
                                }

                                data = buffer;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Any failure is reported through PDFUtil.Report, and the method returns null
                // instead of throwing.
                PDFUtil.Report.Err(e);
                return null;
            }

            return data;
        }

        #region Converter
        /// <summary>
        /// Represents a RGB color converter.
        /// </summary>
        private class Converter : IColorConverter
        {
            #region Members
            /// <summary>
            /// Converts RGB pixels to blue-first byte triples, plus alpha in 32bpp output, either
            /// by copying bytes directly (simple path) or through the interpolator.
            /// </summary>
            private DeviceRGB _colorspace;
            private ComponentInterpolator _interpolator;
            private int[] _colorMask;
            private readonly bool _premultipliedAlpha;
            private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat _outputFormat;
            #endregion
            #region Constructor
            /// <summary>
            /// Instantiate a converter for the device RGB colorspace.
            /// </summary>
            /// <param name="colorspace">The colorspace which to convert to BBColor.</param>
            /// <param name="interpolator">The interpolator to handling multiple bits per component color spaces.</param>
            /// <param name="colorMask">Color mask to find pixels to clear.</param>
            public Converter(DeviceRGB colorspace, ComponentInterpolator interpolator, int[] colorMask, bool premultipliedAlpha = false)
            {
                _colorspace = colorspace;
                _interpolator = interpolator;
                _colorMask = colorMask;
                _premultipliedAlpha = premultipliedAlpha;

                // As with DeviceN, a colour mask is what selects 32bpp output, so masked pixels
                // can be made transparent.
                _outputFormat = _colorMask == null ? DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb : DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;
            }
            #endregion
            #region Properties
            /// <summary>
            /// Gets the color space of the converter.
            /// </summary>
            public AColorSpace ColorSpace { get { return _colorspace; } }

            /// <summary>
            /// Gets the interpolator that is currently being used by the converter.
            /// </summary>
            public ComponentInterpolator Interpolator { get { return _interpolator; } }

            /// <summary>
            /// Gets the number of input components that this colorSpace will use to get a single color.
            /// </summary>
            public int InputComponentCount { get { return _colorspace.ComponentCount; } }

            /// <summary>
            /// Gets if the converter and color space are simple or not
            /// </summary>
            public bool IsSimple { get { return _interpolator.IsSimple; } }

            /// <summary>
            /// Gets the number of bits per component that will be used in this color convert.
            /// </summary>
            public int InputBitsPerComponent { get { return _interpolator.BitsPerComponent; } }

            /// <summary>
            /// Starts as 24bpp without a mask and 32bpp with one; ForceIncludeAlphaChannel changes
            /// it to 32bpp.
            /// </summary>
            public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat OutputFormat
            {
                get { return _outputFormat; }
            }

            public bool ColorMaskWasApplied { get; set; }

            /// <summary>
            /// Chosen from the interpolator's simplicity and from whether a colour mask was
            /// supplied.
            /// </summary>
            public PDFGraphics.Rendering.ConverterType ConverterType
            {
                get { return _colorspace.GetConverterType(this.IsSimple, _colorMask != null); }
            }
            #endregion
            #region Methods

            /// <summary>
            /// Force the converter to generate pixels with full 32bpp. This also force the color mask value off.
            /// </summary>
            public void ForceIncludeAlphaChannel()
            {
                _outputFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb;
            }

            /// <summary>
            /// The mask test reads InputComponentCount bytes straight from the pixel pointer;
            /// visible pixels go through the direct byte copy.
            /// </summary>
            public unsafe void ConvertWriteSimpleMasked(byte* buffer, byte* pixel)
            {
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

            /// <summary>
            /// Array-based variant: masked pixels become transparent and set ColorMaskWasApplied,
            /// and all others go through the interpolator path.
            /// </summary>
            public unsafe void ConvertWriteMasked(byte* buffer, byte[] pixel)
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
            #region Pixmap write conversions

            /// <summary>
            /// Copies the three source bytes in reverse order, so red-first input becomes
            /// blue-first output, with no scaling; this only fits 8-bit components.
            /// </summary>
            public unsafe void ConvertWriteSimpleNotMasked(byte* buffer, byte* pixel)
            {
                *buffer = *(pixel + 2);
                *(buffer + 1) = *(pixel + 1);
                *(buffer + 2) = *pixel;
                if (_outputFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb) *(buffer + 3) = 255;
            }

            /// <summary>
            /// Each component is scaled through the interpolator and written at the mirrored offset
            /// len - 1 - i, so for three components red lands at offset 2 and blue at offset 0.
            /// </summary>
            public unsafe void ConvertWriteNotMasked(byte* buffer, byte[] pixel)
            {
                int len = pixel.Length;

                for (int i = 0; i < len; i++)
                {
                    int pos = len - 1 - i;
                    *(buffer + pos) = NormalizedComponentToByte(_interpolator.Interpolate(i, pixel[i]));
                }

                // The alpha byte at offset 3, always fully opaque, is written only in 32bpp
                // output.
                if (_outputFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb) *(buffer + 3) = 255;
            }
            #endregion

            public void FillPaletteEntries(int[] pPaletteEntries)
            {
                // The RGB palette can only be filled from a lookup table.
                throw new NotSupportedException();
            }

            public void FillPaletteEntries(int[] pPaletteEntries, byte[] pLookup)
            {
                // An entry is filled only if all three of its bytes fit in the table: a 9-byte
                // table gives 7, so entry 2 (offset 6) is filled and entry 3 (offset 9) is
                // skipped.
                int fillLength = pLookup.Length - 2;

                for (int entries = pPaletteEntries.Length, i = 0; i < entries; i++)
                {
                    // The mask test comes before the bounds check, so a masked index becomes
                    // transparent even past the end of the table.
                    if (IsPixelMasked(i, _colorMask))
                    {
                        pPaletteEntries[i] = GetTransparentColor(_premultipliedAlpha);
                        ColorMaskWasApplied = true;
                        continue;
                    }

                    int index = InputComponentCount * i;
                    if (index >= fillLength) continue; //we don't want to have a fallback color as the colorspace mentions not to go past the amount of possible entries.
                    // Lookup bytes are used directly as red, green and blue with no scaling;
                    // skipped entries keep whatever value the palette already held.
                    pPaletteEntries[i] = BuildArgb(pLookup[index], pLookup[index + 1], pLookup[index + 2]);
                }
            }
            #endregion
        }
        #endregion
    }
}
