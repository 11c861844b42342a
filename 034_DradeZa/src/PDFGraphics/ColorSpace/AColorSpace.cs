/*
 * Defines the abstract base for PDF color spaces and the static helpers that turn PDF color-space
 * objects into instances and back. Derived classes supply component parsing, converters, decode
 * arrays and names; the base adds ARGB packing, an XYZ-to-RGB conversion with gamma encoding, and
 * color-key mask tests. Reading goes through FromPDFName or FromPDFObject, which resolve indirect
 * references and resource names and then dispatch on the family name to the factory from
 * PDFFactory.Internal.GetColorSpaceFactory. ConvertToXObject goes the other way, producing an
 * object in which inline abbreviations are replaced by full family names. Small predicates
 * classify a color-space object without building one.
 */
using System;
using System.IO;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace
{
    /// <summary>
    /// Derived classes share m_iComponentCount and the static gamma table; the static members need
    /// no instance and work directly on PDF objects.
    /// </summary>
    public abstract class AColorSpace
    {
        /// <summary>
        /// convert to BBcolor
        /// </summary>
        /// <param name="pComponents">array of dictionary entries</param>
        /// <returns>BBcolor</returns>
        public abstract BBColor ParseColor(params string[] pComponents);
        public abstract BBColor ParseColor(params float[] pComponents);
        public abstract int     ParseColorInt(params float[] pComponents);
        public abstract int     ParseColorSimpleInt(params int[] pComponents);
        /// <summary>
        /// Gets a converter from one color-space to another
        /// </summary>
        /// <param name="interpolator">A given interpolator or null</param>
        /// <param name="maskData">The given mask data or null</param>
        /// <param name="premultipliedAlpha">Convert the color to pre-multiplied alpha</param>
        /// <returns>A converter implementing IColorConverter</returns>
        public abstract IColorConverter GetConverter(ComponentInterpolator interpolator, MaskData maskData, bool premultipliedAlpha = false);

        /// <summary>
        /// Gets a color value that is transparent.
        /// </summary>
        /// <param name="premultipliedAlpha"></param>
        /// <returns></returns>
        public static int GetTransparentColor(bool premultipliedAlpha)
        {
            // Premultiplied transparency is all zero bits; otherwise it is fully transparent
            // white, 0x00FFFFFF, with the color channels at their maximum and alpha 0.
            return (premultipliedAlpha) ? COLOR_TRANSPARENT_PREMULTIPLIED : COLOR_TRANSPARENT;
        }

        /// <summary>
        /// Writes the transparent pixel to the given buffer, will be 0s or 255s depending on the premultipliedAlpha
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="premultipliedAlpha"></param>
        public static unsafe void WriteTransparentPixel(byte* buffer, bool premultipliedAlpha)
        {
            // Writes exactly four bytes, so buffer must point at a whole 32-bit pixel. The
            // non-premultiplied sequence 255, 255, 255, 0 matches COLOR_TRANSPARENT laid out in
            // little-endian byte order, with alpha in the last byte.
            if (premultipliedAlpha)
            {
                *buffer = 0;
                buffer[1] = 0;
                buffer[2] = 0;
                buffer[3] = 0;
            }
            else
            {
                *buffer = 255;
                buffer[1] = 255;
                buffer[2] = 255;
                buffer[3] = 0;
            }
        }

        #region Colors
        // STANDARD COLORS
        [Obsolete("Refactor")]
        public const int MASK_ALPHA_INT =  0xff << 24;
        public const int MASK_COLOR_INT = 0xffffff;
        /// <summary>
        /// Colors are ARGB packed in an int with alpha in the top byte; unchecked is required
        /// because a value with alpha 0xFF exceeds int.MaxValue and becomes negative.
        /// </summary>
        public const int COLOR_WHITE    = unchecked((int)0xffffffff);
        public const int COLOR_BLACK    = unchecked((int)0xff000000);
        public const int COLOR_TRANSPARENT = 0x00FFFFFF; // For non-premultiplied-alpha
        public const int COLOR_TRANSPARENT_PREMULTIPLIED = 0x00000000; // For premultiplied-alpha
        [Obsolete("Refactor")]
        public const int ALPHA_SHIFT_INT =  1 << 24;
        #endregion

        #region Color Spaces
        internal const string CS_CIE_CALRGB = "CalRGB";
        internal const string CS_CIE_CALGRAY = "CalGray";
        internal const string CS_CIE_LAB = "Lab";
        internal const string CS_CIE_ICCBASED = "ICCBased";

        /// <summary>
        /// The names without a Device prefix are the inline-image abbreviations; FromPDFObject,
        /// ConvertToXObject and the Is* predicates accept them, FromPDFName does not.
        /// </summary>
        internal const string CS_DEVICE_RGB_INLINE = "RGB";
        internal const string CS_DEVICE_RGB = "DeviceRGB";
        internal const string CS_DEVICE_CMYK_INLINE = "CMYK";
        internal const string CS_DEVICE_CMYK = "DeviceCMYK";
        internal const string CS_DEVICE_GRAY_INLINE = "G";
        internal const string CS_DEVICE_GRAY = "DeviceGray";

        internal const string CS_SPECIAL_SEPARATION = "Separation";
        internal const string CS_SPECIAL_DEVICEN = "DeviceN";
        internal const string CS_SPECIAL_INDEXED_INLINE = "I";
        internal const string CS_SPECIAL_INDEXED = "Indexed";
        internal const string CS_SPECIAL_PATTERN = "Pattern";
        #endregion

        #region Default Decode Arrays
        public abstract float[] DEFAULT_DECODE_ARRAY { get; }
        #endregion
        #region Check
        public abstract bool CanBeSimple { get; }
        #endregion
        #region  Convert

        /// <summary>
        /// Selects one of four converter kinds from the two flags: pIsSimple picks the Simple or
        /// Complex pair and pHasMask picks the masked member, so (true, false) gives
        /// SimpleNotMasked.
        /// </summary>
        public ConverterType GetConverterType(bool pIsSimple , bool pHasMask)
        {
            if (pIsSimple)
            {
                if(pHasMask)
                    return ConverterType.SimpleMasked;
                return ConverterType.SimpleNotMasked;
            }
            if(pHasMask)
                return ConverterType.ComplexMasked;
            return ConverterType.ComplexNotMaxed;
        }
        #endregion
        #region FromPDF

        /// <summary>
        /// Only the three device names and Pattern are decided directly; any other name is looked
        /// up in the ColorSpace resources of pDocObj. A resource array counts as a pattern when its
        /// first element is Pattern, and a resource that is itself a name is followed recursively.
        /// A missing resource or any other object gives false.
        /// </summary>
        internal static bool IsPattern(Document pDoc, DocObject pDocObj, PDFName pColorSpaceName)
        {
            switch (pColorSpaceName.Value)
            {
                case AColorSpace.CS_DEVICE_GRAY:
                case AColorSpace.CS_DEVICE_RGB:
                case AColorSpace.CS_DEVICE_CMYK:
                    return false;
                case AColorSpace.CS_SPECIAL_PATTERN:
                    return true;
            }

            PDFObject tPDFObj = pDocObj.GetResource("ColorSpace", pColorSpaceName.Value);

            if (tPDFObj is PDFArray)
            {
                PDFArray tPDFArray = tPDFObj as PDFArray;
                pColorSpaceName = tPDFArray[0] as PDFName;
                PDFObject tObj = null;
                if (tPDFArray.Length > 1)
                    tObj = pDoc.GetXRefItem(tPDFArray[1]);
                if (pColorSpaceName.Value == CS_SPECIAL_PATTERN)
                    return true;
            }
            else if (tPDFObj is PDFName)
                return AColorSpace.IsPattern(pDoc, pDocObj, tPDFObj as PDFName);
            return false;
        }

        /// <summary>
        /// Builds a color space from a name used in content. Device names and a bare Pattern are
        /// created without lookup; other names must be keys in the ColorSpace resources. A resource
        /// array is dispatched on its first element: the CIE and ICCBased factories get the
        /// resolved second element as a dictionary, while Separation, DeviceN, Indexed and Pattern
        /// receive the whole array. A resource name is followed recursively; an unknown family is
        /// reported and, like a missing resource, yields null.
        /// </summary>
        internal static AColorSpace FromPDFName(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFName pColorSpaceName)
        {
            IColorspaceFactory tCFactory = PDFFactory.Internal.GetColorSpaceFactory();
            switch (pColorSpaceName.Value)
            {
                case AColorSpace.CS_DEVICE_GRAY:
                    return tCFactory.CreateDeviceGray();
                case AColorSpace.CS_DEVICE_RGB:
                    return tCFactory.CreateDeviceRGB();
                case AColorSpace.CS_DEVICE_CMYK:
                    return tCFactory.CreateDeviceCMYK();
                case AColorSpace.CS_SPECIAL_PATTERN:
                    // A bare Pattern name carries no parameters, so the pattern space is built
                    // with a null array.
                    return new CSPattern(pPtrResolver, pResourceResolver , null);
            }
            PDFObject tPDFObj = pResourceResolver.GetResource("ColorSpace" , pColorSpaceName.Value);

            if (tPDFObj is PDFArray)
            {
                PDFArray tPDFArray = tPDFObj as PDFArray;
                pColorSpaceName = tPDFArray[0] as PDFName;
                PDFObject tObj = null;
                if (tPDFArray.Length > 1)
                    tObj = pPtrResolver.GetXRefItem(tPDFArray[1]);
                // tPDFDict is null when the array has a single element or its second element is
                // not a dictionary, and the factory methods then receive that null.
                PDFDictionary tPDFDict = (tObj as PDFDictionary);

                switch (pColorSpaceName.Value)
                {
                    case AColorSpace.CS_DEVICE_GRAY:
                        return tCFactory.CreateDeviceGray();
                    case AColorSpace.CS_DEVICE_RGB:
                        return tCFactory.CreateDeviceRGB();
                    case AColorSpace.CS_DEVICE_CMYK:
                        return tCFactory.CreateDeviceCMYK();

                    case AColorSpace.CS_CIE_CALRGB:
                        return tCFactory.CreateCIECalRGB(tPDFDict);
                    case AColorSpace.CS_CIE_CALGRAY:
                        return tCFactory.CreateCIECalGray(tPDFDict);
                    case AColorSpace.CS_CIE_LAB:
                        return tCFactory.CreateCIELab(tPDFDict);
                    case AColorSpace.CS_CIE_ICCBASED:
                         return tCFactory.CreateICCBased(pPtrResolver, tPDFDict);

                    case AColorSpace.CS_SPECIAL_SEPARATION:
                        return tCFactory.CreateSeparation(pPtrResolver, tPDFArray);
                    case AColorSpace.CS_SPECIAL_DEVICEN:
                        return tCFactory.CreateDeviceN(pPtrResolver, tPDFArray);
                    case AColorSpace.CS_SPECIAL_INDEXED:
                        return tCFactory.CreateIndexed(pPtrResolver, tPDFArray);
                    case AColorSpace.CS_SPECIAL_PATTERN:
                        return new CSPattern(pPtrResolver, pResourceResolver , tPDFArray);
                    default:
                        PDFUtil.Report.Msg("ColorSpaces\\Resource" , "Resource: " + pColorSpaceName.Value);
                        break;
                }
            }
            else if (tPDFObj is PDFName)
                return AColorSpace.FromPDFName(pPtrResolver, pResourceResolver, tPDFObj as PDFName);
            return null;
        }

        /// <summary>
        /// General entry point for an object that may be an indirect reference, a name or an array.
        /// Names, including the inline abbreviations, map to device spaces, and other names are
        /// looked up in the ColorSpace resources and resolved by recursion when a resource resolver
        /// is given. Arrays dispatch on their first element; a Pattern array or an unrecognized
        /// family is reported as not found and returns null.
        /// </summary>
        internal static AColorSpace FromPDFObject(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFObject pColorSpaceObj)
        {
            if(pColorSpaceObj == null)
                return null;
            IColorspaceFactory tCFactory = PDFFactory.Internal.GetColorSpaceFactory();
            // Resolving first lets an indirect reference to a name or array take the same path as
            // a direct one.
            pColorSpaceObj = pPtrResolver.GetXRefItem(pColorSpaceObj);
            if (pColorSpaceObj is PDFName)
            {
                switch ((pColorSpaceObj as PDFName).Value)
                {
                    case CS_DEVICE_GRAY_INLINE:
                    case AColorSpace.CS_DEVICE_GRAY:
                        return tCFactory.CreateDeviceGray();
                    case CS_DEVICE_RGB_INLINE:
                    case AColorSpace.CS_DEVICE_RGB:
                        return tCFactory.CreateDeviceRGB();
                    case CS_DEVICE_CMYK_INLINE:
                    case AColorSpace.CS_DEVICE_CMYK:
                        return tCFactory.CreateDeviceCMYK();
                    default:
                        // Without a resource resolver an unknown name cannot be looked up and
                        // falls through to null without a report; with one, a missing resource
                        // returns null from the null check at the top of the recursive call.
                        if(pResourceResolver != null)
                        {
                            PDFObject tPDFObject = pResourceResolver.GetResource("ColorSpace", (pColorSpaceObj as PDFName).Value);
                            return AColorSpace.FromPDFObject(pPtrResolver, pResourceResolver, tPDFObject);
                        }
                        break;
                }

                return null;
            }
            if (pColorSpaceObj is PDFArray)
            {
                PDFArray tcsArray = pColorSpaceObj as PDFArray;
                // A first element that is not a name skips every case and ends in the not-found
                // report.
                PDFName csName = tcsArray[0] as PDFName;
                if (csName != null)
                {
                    switch (csName.Value)
                    {
                        case AColorSpace.CS_DEVICE_GRAY:
                            return tCFactory.CreateDeviceGray(); ;
                        case AColorSpace.CS_DEVICE_RGB:
                            return tCFactory.CreateDeviceRGB(); ;
                        case AColorSpace.CS_DEVICE_CMYK:
                            return tCFactory.CreateDeviceCMYK(); ;

                        case AColorSpace.CS_CIE_CALRGB:
                            // CIE families keep their parameters in a dictionary as the second
                            // element, which may itself be an indirect reference.
                            return tCFactory.CreateCIECalRGB(pPtrResolver.GetXRefItem(tcsArray[1]) as PDFDictionary);
                        case AColorSpace.CS_CIE_LAB:
                            return tCFactory.CreateCIELab(pPtrResolver.GetXRefItem(tcsArray[1]) as PDFDictionary);
                        case AColorSpace.CS_CIE_CALGRAY:
                            return tCFactory.CreateCIECalGray(pPtrResolver.GetXRefItem(tcsArray[1]) as PDFDictionary);
                        case AColorSpace.CS_CIE_ICCBASED:
                            // ICCBased parameters are a stream, so the second element is cast to
                            // PDFStream rather than to a dictionary.
                            PDFStream tICCStream = pPtrResolver.GetXRefItem(tcsArray[1]) as PDFStream;
                            return tCFactory.CreateICCBased(pPtrResolver, tICCStream);

                        case AColorSpace.CS_SPECIAL_SEPARATION:
                            return tCFactory.CreateSeparation(pPtrResolver, tcsArray);
                        case AColorSpace.CS_SPECIAL_DEVICEN:
                            return tCFactory.CreateDeviceN(pPtrResolver, tcsArray);
                        case CS_SPECIAL_INDEXED_INLINE:
                        case AColorSpace.CS_SPECIAL_INDEXED:
                            return tCFactory.CreateIndexed(pPtrResolver, tcsArray);

                    }
                }
            }
            PDFUtil.Report.Msg("Image\\ColorSpace" , "NotFound!");
            return null;
        }
        #endregion

        #region ToPDF
        /// <summary>
        /// Produces a color-space object that uses full family names, resolving references through
        /// pDoc and names through the resources of pDocObj. Inline abbreviations become DeviceGray,
        /// DeviceRGB or DeviceCMYK names, and a name that is not a device space is replaced by its
        /// ColorSpace resource and converted recursively. Parameterized arrays are cloned
        /// unchanged, and other families such as Pattern give null.
        /// </summary>
        internal static PDFObject ConvertToXObject(Document pDoc , DocObject pDocObj , PDFObject pColorSpaceObj)
        {
            if(pColorSpaceObj == null)
                return null;
            pColorSpaceObj = pDoc.GetXRefItem(pColorSpaceObj);
            if (pColorSpaceObj is PDFName)
            {
                switch ((pColorSpaceObj as PDFName).Value)
                {
                    case CS_DEVICE_GRAY_INLINE:
                    case AColorSpace.CS_DEVICE_GRAY:
                        return new PDFName(AColorSpace.CS_DEVICE_GRAY, false);
                    case CS_DEVICE_RGB_INLINE:
                    case AColorSpace.CS_DEVICE_RGB:
                        return new PDFName(AColorSpace.CS_DEVICE_RGB, false);
                    case CS_DEVICE_CMYK_INLINE:
                    case AColorSpace.CS_DEVICE_CMYK:
                        return new PDFName(AColorSpace.CS_DEVICE_CMYK, false);
                    default:
                        // A missing resource makes the recursive call return null at its first
                        // check.
                        PDFObject tPDFObject = pDocObj.GetResource("ColorSpace", (pColorSpaceObj as PDFName).Value);
                        return AColorSpace.ConvertToXObject(pDoc , pDocObj , tPDFObject);
                }
            }
            if (pColorSpaceObj is PDFArray)
            {
                PDFArray tPDFArray = pColorSpaceObj as PDFArray;
                PDFName csName = tPDFArray[0] as PDFName;
                if (csName != null)
                {
                    switch (csName.Value)
                    {
                        case AColorSpace.CS_DEVICE_GRAY:
                            return new PDFName(AColorSpace.CS_DEVICE_GRAY, false);
                        case AColorSpace.CS_DEVICE_RGB:
                            return new PDFName(AColorSpace.CS_DEVICE_RGB, false);
                        case AColorSpace.CS_DEVICE_CMYK:
                            return new PDFName(AColorSpace.CS_DEVICE_CMYK, false);

                        case AColorSpace.CS_SPECIAL_SEPARATION:
                        case AColorSpace.CS_CIE_CALRGB:
                        case AColorSpace.CS_CIE_LAB:
                        case AColorSpace.CS_CIE_CALGRAY:
                        case AColorSpace.CS_SPECIAL_DEVICEN:
                        case AColorSpace.CS_CIE_ICCBASED:
                            return pColorSpaceObj.Clone();
                        // Indexed is rebuilt rather than cloned so that its base space, element 1,
                        // is converted as well; for example [/I /RGB 255 lookup] becomes [/Indexed
                        // /DeviceRGB 255 lookup]. Elements 2 and 3, the highest index and the
                        // lookup table, are cloned, so the array needs at least four elements.
                        case CS_SPECIAL_INDEXED_INLINE:
                        case AColorSpace.CS_SPECIAL_INDEXED:
                            return new PDFArray()
                            {
                                new PDFName(AColorSpace.CS_SPECIAL_INDEXED, false),
                                            AColorSpace.ConvertToXObject(pDoc, pDocObj , tPDFArray[1]),
                                            tPDFArray[2].Clone(), 
                                            tPDFArray[3].Clone()
                            };


                    }
                }
            }
            return null;
        }
        #endregion
        #region Extras
        internal static bool IsDataRaw(IXRefPtrResolver pXRefResolver, PDFObject pColorSpaceObj)
        {
            if(pColorSpaceObj == null)
                return false;

            pColorSpaceObj = pXRefResolver.GetXRefItem(pColorSpaceObj);
            if(pColorSpaceObj is PDFArray)
            {
                PDFName name = ((pColorSpaceObj as PDFArray)[0] as PDFName);
                if (name != null)
                {
                    switch (name.Value)
                    {
                        case AColorSpace.CS_SPECIAL_SEPARATION:
                        case AColorSpace.CS_SPECIAL_DEVICEN:
                        case CS_SPECIAL_INDEXED_INLINE:
                        case AColorSpace.CS_SPECIAL_INDEXED:
                            return true;
                    }
                }
            }
            return  false;
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Scales a 0..1 component to a byte, clamping outside the range and truncating the
        /// fraction: 0.5 gives 127.5 and then 127, 1.2 gives 255, -0.1 gives 0.
        /// </summary>
        public static byte NormalizedComponentToByte(float t)
        {
            var v = t * 255;
            if (v > 255)
                return 255;
            else if (v < 0)
                return 0;
            else
                return (byte)v;
        }
        /// <summary>
        /// Row-major 3x3 matrix from CIE XYZ to linear RGB; XYZ2RGB uses row 0 for red, row 1 for
        /// green and row 2 for blue.
        /// </summary>
        private static float[] TRANSFORM_MATRIX = new float[]{
            3.240790f,  -1.537150f, -0.498535f,
            -0.969256f,  1.875992f,  0.041556f,
            0.055648f,  -0.204043f,  1.057311f,
        };
        private const float RGB_GAMMA = 2.198999881744385f / 4.836106414608749F;

        /// <summary>
        /// Shared by all instances and built on first use by RGBGammaLookup; entry i holds (i /
        /// 255) raised to 2.199, the linear value whose encoded byte is i.
        /// </summary>
        private static float[] RGB_GAMMA_LOOKUP = null;

        /// <summary>
        /// Inverts the gamma curve by binary search over RGB_GAMMA_LOOKUP: starting at 128, the
        /// guess moves down when the table value exceeds pVal and up otherwise, by 64, then 32 and
        /// so on down to 1, for seven moves in all. For pVal 1 no table entry is larger, so every
        /// move goes up: 128 + 64 + 32 + 16 + 8 + 4 + 2 + 1 = 255.
        /// </summary>
        private byte RGBGammaLookup(float pVal)
        {
            if (RGB_GAMMA_LOOKUP == null)
            {
                RGB_GAMMA_LOOKUP = new float[256];
                for (int i = 0; i < 256; i++)
                    RGB_GAMMA_LOOKUP[i] = (float)Math.Pow(i / 255f, 2.198999881744385);
            }


            byte guess = 128;
            byte stepValue = 64;
            do
            {
                var val = RGB_GAMMA_LOOKUP[guess];
                if (val > pVal)
                    guess = (byte)(guess - stepValue);
                else
                    guess = (byte)(guess + stepValue);
                stepValue = (byte)(stepValue >> 1);
            } while (stepValue != 0);

            return guess;
        }

        /// <summary>
        /// Converts XYZ to an opaque packed ARGB int: multiplies by TRANSFORM_MATRIX, clamps each
        /// linear channel to [0, 1], gamma-encodes it through RGBGammaLookup, and places red in
        /// bits 16-23, green in bits 8-15 and blue in bits 0-7 under alpha 0xFF.
        /// </summary>
        protected int XYZ2RGB(float pX, float pY, float pZ)
        {
            float r = pX * TRANSFORM_MATRIX[0] + pY * TRANSFORM_MATRIX[1] + pZ * TRANSFORM_MATRIX[2];
            float g = pX * TRANSFORM_MATRIX[3] + pY * TRANSFORM_MATRIX[4] + pZ * TRANSFORM_MATRIX[5];
            float b = pX * TRANSFORM_MATRIX[6] + pY * TRANSFORM_MATRIX[7] + pZ * TRANSFORM_MATRIX[8];

            if (r < 0f)
                r = 0f;
            else if (r > 1f)
                r = 1f;
            if (g < 0f)
                g = 0f;
            else if (g > 1f)
                g = 1f;
            if (b < 0f)
                b = 0f;
            else if (b > 1f)
                b = 1f;

            return ((RGBGammaLookup(r) << 8 |
                RGBGammaLookup(g)) << 8 |
                RGBGammaLookup(b)) |
                unchecked((int)0xff000000);
        }
        #endregion

        #region Fields
        /// <summary>
        /// Backs ComponentCount; nothing in this class assigns it, so it reads 0 unless a derived
        /// class sets it.
        /// </summary>
        protected int m_iComponentCount;
        #endregion

        /// <summary>
        /// Chooses a space by pixel format, and that space's GetStream produces the data. The three
        /// 32-bit RGB formats, and any format not listed, use the factory's DeviceRGB; the 1-bit
        /// and 8-bit indexed formats use DeviceGray.
        /// </summary>
        public static Stream GetStreamFromBitmap(PDFBitmap pPDFBitmap,bool pIncludeStrideFiller = true)
        {
            IColorspaceFactory tCFactory = PDFFactory.Internal.GetColorSpaceFactory();
            switch (pPDFBitmap.PDFPixelFormat)
            {
                case PDFPixelFormat.Format32bppRgb:
                case PDFPixelFormat.Format32bppXrgb:
                case PDFPixelFormat.Format32bppPArgb:
                    return tCFactory.CreateDeviceRGB().GetStream(pPDFBitmap,pIncludeStrideFiller);
                case PDFPixelFormat.Format1bppIndexed:
                case PDFPixelFormat.Format8bppIndexed:
                    return tCFactory.CreateDeviceGray().GetStream(pPDFBitmap,pIncludeStrideFiller);
            }
            return tCFactory.CreateDeviceRGB().GetStream(pPDFBitmap,pIncludeStrideFiller);
        }

        public virtual int ComponentCount
        {
            get
            {
                return this.m_iComponentCount;
            }
        }



        /// <summary>
        /// Returns null unless a derived class overrides it, and GetStreamFromBitmap passes that
        /// result through unchanged.
        /// </summary>
        public virtual Stream GetStream(PDFBitmap pPDFBitmap,bool pIncludeStrideFiller = true)
        {
            return null;
        }

        /// <summary>
        /// Gets the name representing this colorspace
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Packs opaque ARGB without masking the arguments, so each must be 0..255 or its bits
        /// spill into the next channel; (255, 128, 0) gives 0xFFFF8000.
        /// </summary>
        public static int BuildArgb(int pRed , int pGreen , int pBlue)
        {
            return (((pRed) << 8 | pGreen) << 8 | pBlue) | unchecked((int)0xFF000000);
        }

        /// <summary>
        /// The bytes are promoted to int before shifting, so an alpha of 128 or more sets the sign
        /// bit and the result is negative, as with COLOR_BLACK.
        /// </summary>
        public static int BuildArgb(byte pAlpha , byte pRed, byte pGreen, byte pBlue)
        {
            return (pAlpha << 24) | (pRed << 16) | (pGreen << 8) | pBlue;
        }

        /// <summary>
        /// Sums the absolute differences of the four channels and requires the total to be strictly
        /// below pAllowedDelta. Deltas of 1, 2, 0 and 0 pass with a limit of 4 but not with 3, and
        /// a limit of 0 or less never matches.
        /// </summary>
        public static bool CloseTo(BBColor pColor1, BBColor pColor2, int pAllowedDelta)
        {
            int tDeltaR = Math.Abs(pColor1.R - pColor2.R);
            int tDeltaG = Math.Abs(pColor1.G - pColor2.G);
            int tDeltaB = Math.Abs(pColor1.B - pColor2.B);
            int tDeltaA = Math.Abs(pColor1.A - pColor2.A);
            return tDeltaR + tDeltaG + tDeltaB + tDeltaA < pAllowedDelta;
        }

        /// <summary>
        /// Follows the alternate space of Indexed, DeviceN, ICCBased and Separation recursively.
        /// CIELab and DeviceCMYK count as not RGB, while every other type counts as RGB, and so
        /// does a null argument.
        /// </summary>
        [Obsolete("Not to be used")]
        internal static bool IsRGB(AColorSpace pColorSpace)
        {
            if (pColorSpace is CIELab
                || pColorSpace is DeviceCMYK)
                return false;

            if (pColorSpace is Indexed)
                return AColorSpace.IsRGB((pColorSpace as Indexed).AlternateColorSpace);
            if (pColorSpace is DeviceN)
                return AColorSpace.IsRGB((pColorSpace as DeviceN).AlternateColorSpace);
            if (pColorSpace is ICCBased)
                return AColorSpace.IsRGB((pColorSpace as ICCBased).AlternateColorSpace);
            if (pColorSpace is Separation)
                return AColorSpace.IsRGB((pColorSpace as Separation).AlternateColorSpace);
            return true;
        }

        /// <summary>
        /// A name matches DeviceGray or the inline G, while an array matches only when its first
        /// element is the full DeviceGray name; null or any other object gives false.
        /// </summary>
        internal static bool IsGrayScale(IXRefPtrResolver pXRefPtrResolver, PDFObject pColorSpaceObj)
        {
            if(pColorSpaceObj == null)
                return false;
            pColorSpaceObj = pXRefPtrResolver.GetXRefItem(pColorSpaceObj);
            if (pColorSpaceObj is PDFName)
            {
                string csName = (pColorSpaceObj as PDFName).Value;
                if (csName == CS_DEVICE_GRAY_INLINE || csName == AColorSpace.CS_DEVICE_GRAY)
                    return true;
            }
            else if (pColorSpaceObj is PDFArray)
            {
                PDFName csName = ((pColorSpaceObj as PDFArray)[0] as PDFName);
                if (csName != null && csName.Value == AColorSpace.CS_DEVICE_GRAY)
                    return true;
            }
            return false;
        }

        internal static bool IsIndex(IXRefPtrResolver pXRefPtrResolver, PDFObject pColorSpaceObj)
        {
            if(pColorSpaceObj == null)
                return false;
            pColorSpaceObj = pXRefPtrResolver.GetXRefItem(pColorSpaceObj);
            if (pColorSpaceObj is PDFName)
            {
                string csName = (pColorSpaceObj as PDFName).Value;
                if (csName == CS_SPECIAL_INDEXED_INLINE || csName == AColorSpace.CS_SPECIAL_INDEXED)
                    return true;
            }
            else if (pColorSpaceObj is PDFArray)
            {
                PDFName csName = ((pColorSpaceObj as PDFArray)[0] as PDFName);
                if (csName != null && (csName.Value == CS_SPECIAL_INDEXED_INLINE || csName.Value == AColorSpace.CS_SPECIAL_INDEXED))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same rules as IsGrayScale, applied to DeviceCMYK and the inline CMYK
        /// abbreviation.
        /// </summary>
        internal static bool IsCMYK(IXRefPtrResolver pXRefPtrResolver, PDFObject pColorSpaceObj)
        {
            if(pColorSpaceObj == null)
                return false;
            pColorSpaceObj = pXRefPtrResolver.GetXRefItem(pColorSpaceObj);
            if (pColorSpaceObj is PDFName)
            {
                string csName = (pColorSpaceObj as PDFName).Value;
                if (csName == CS_DEVICE_CMYK_INLINE || csName == AColorSpace.CS_DEVICE_CMYK)
                    return true;
            }
            else if (pColorSpaceObj is PDFArray)
            {
                PDFName csName = ((pColorSpaceObj as PDFArray)[0] as PDFName);
                if (csName != null && csName.Value == AColorSpace.CS_DEVICE_CMYK)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Single-value color key: colorMask must be exactly [min, max], and index is masked when
        /// it lies in that inclusive range. Null or any other length means not masked; with [3, 5],
        /// index 5 is masked and 6 is not.
        /// </summary>
        protected static bool IsPixelMasked(int index, int[] colorMask)
        {
            if (colorMask == null)
                return false;
            if (colorMask.Length != 2)
                return false;
            int min = colorMask[0];
            int max = colorMask[1];
            return (index >= min && index <= max);
        }

        /// <summary>
        /// colorMask holds a min and max pair for each component, so it needs 2 * pixelLength
        /// entries. The pixel is masked only if every component lies inside its inclusive range:
        /// bytes {10, 200} with mask {0, 20, 190, 210} are masked, and the first component outside
        /// its pair returns false.
        /// </summary>
        protected static unsafe bool IsPixelMasked(byte* pixel, int pixelLength, int[] colorMask)
        {
            if (colorMask == null)
                return false;
            for (int i = 0; i < pixelLength; i++)
            {
                byte val = pixel[i];
                int min =  colorMask[2 * i];
                int max =  colorMask[(2 * i) + 1];
                if ((val < min) || (val > max))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the same test, taking the component count from pixel.Length; there is no null
        /// check here, so colorMask must be supplied.
        /// </summary>
        protected static bool IsPixelMasked(byte[] pixel, int[] colorMask)
        {
            for (int i = 0; i < pixel.Length; i++)
            {
                byte val = pixel[i];
                int min = colorMask[2 * i];
                int max = colorMask[(2 * i) + 1];
                if ((val < min) || (val > max))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Normalizes a ColorMask to byte values from CS values
        /// </summary>
        /// <param name="colorMask"></param>
        /// <param name="interpolator"></param>
        /// <returns></returns>
        public static int[] NormalizeColorMask(int[] colorMask, ComponentInterpolator interpolator)
        {
            if (colorMask == null)
                return null;
            // Entries come in min/max pairs, so entry i belongs to component i / 2: entries 0 and
            // 1 use component 0, entries 2 and 3 use component 1. Each value is cast to a byte,
            // mapped by the interpolator and scaled back to 0..255.
            return (colorMask.Select((v, i) => (int)NormalizedComponentToByte(interpolator.Interpolate(i / 2, (byte)v)))).ToArray();
        }
    }
}
