/*
 * Turns CalGray color-space data into drawable output. LoadParameters fills the white point, black
 * point and gamma from the color-space dictionary. ConvertToRGB takes a 0–255 gray value,
 * normalizes it to 0–1, raises it to the gamma and scales the white point by the result to get
 * XYZ, then hands that XYZ to the inherited XYZ2RGB. GetImage and GetImageIndexed read the image
 * stream row by row into 8-bit indexed bitmaps, one stripe at a time. Both build a palette of
 * converted colors once, on the first stripe, and store each decoded sample or lookup index
 * directly as a palette index. The ParseColor family converts single operand values through the
 * same ConvertToRGB path.
 */
using System.Drawing;
using System.IO;
using System;
using System.Linq;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFTypes;
using DradeZa.Util;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Mirilix.Properties;

namespace DradeZa.PDFGraphics.ColorSpace
{
    /// <summary>
    /// CIE-based calibrated gray color space.
    /// </summary>
    internal class CIECalGray : AColorSpace
    {
        #region Default values

        //* Calibrated Gray color space
        public static float[] DEFAULT_DECODEARRAY = {0f, 1f};

        #endregion // Default values

        #region Member variables.

        /// <summary>
        /// Dictionary the parameters are read from; when it is null, LoadParameters leaves every
        /// value at the defaults set by Init.
        /// </summary>
        private PDFDictionary m_pPDFDictionary;
        /// <summary>
        /// CIE XYZ white point, three entries; ConvertToRGB scales all three by the gamma-adjusted
        /// gray value to produce X, Y and Z.
        /// </summary>
        private float[] m_fWhitepoint;
        private float[] m_fBlackPoint;
        /// <summary>
        /// Exponent applied to the normalized gray value; it stays 1 (linear) unless the dictionary
        /// holds a numeric Gamma.
        /// </summary>
        private float m_fGamma;

        #endregion // Member variables.


        /// <summary>
        /// Initializes a new instance of the <see cref="CIECalGray"/> class.
        /// </summary>
        /// <param name="pDict">The p dict.</param>
        public CIECalGray(PDFDictionary pDict)
            : base(null, DEFAULT_DECODEARRAY)
        {
            m_pPDFDictionary = pDict;
            // Init must run first because LoadParameters writes into the white point array element
            // by element; without that allocation the load would fail with a
            // NullReferenceException.
            Init();
            LoadParameters();
            // Only this constructor marks the space simple and fixes 8 bits per component with one
            // component; the decode-array constructor leaves those to the SetInternalParams calls
            // in GetImage and GetImageIndexed.
            m_bSimple = true;
            SetInternalParams(8, 1);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIECalGray"/> class.
        /// </summary>
        /// <param name="pDict">The p dict.</param>
        /// <param name="pDecodeArray">The p decode array.</param>
        public CIECalGray(PDFDictionary pDict, PDFArray pDecodeArray)
            : base(pDecodeArray, DEFAULT_DECODEARRAY)
        {
            m_pPDFDictionary = pDict;
            Init();
            LoadParameters();
        }

        private void Init()
        {
            // Exactly one component; the row-length formulas in both image methods multiply by
            // this count.
            m_iComponentCount = 1;

            m_fWhitepoint = new float[3];
            m_fBlackPoint = new float[3];
            m_fGamma = 1f;
        }

        public override string Name
        {
            get { return "CalGray"; }
        }

        /// <summary>
        /// Load our ColorSpace dictionary's paramters, replacing variables' default values with the loaded values.
        /// </summary>
        private void LoadParameters()
        {
            // With a null dictionary nothing is loaded and no exception is raised, so all Init
            // defaults remain.
            if (m_pPDFDictionary != null)
            {
                PDFObject pWhitepoint = m_pPDFDictionary["WhitePoint"];
                PDFObject pBlackPoint = m_pPDFDictionary["BlackPoint"];
                PDFObject pGamma = m_pPDFDictionary["Gamma"];

                // Whitepoint is required
                if ((pWhitepoint != null) && (pWhitepoint is PDFArray))
                {
                    PDFArray pWhitepointArray = pWhitepoint as PDFArray;
                    for (int i = 0; i < 3; i++)
                    {
                        // The first three elements are cast straight to PDFNumber, so a
                        // non-numeric element throws InvalidCastException.
                        PDFNumber pNum = (PDFNumber) pWhitepointArray[i];
                        m_fWhitepoint[i] = pNum.ValueFloat;
                    }
                }
                else
                {
                    // A missing WhitePoint, or one that is not an array, aborts construction with
                    // this exception.
                    throw new ArgumentException(Resources.ErrMsgCalRBGMustContainWhitePointArray);
                }

                // Blackpoint and gamma are optional.
                if ((pBlackPoint != null) && (pBlackPoint is PDFArray))
                {
                    // BlackPoint replaces the defaults only when it is an array; any other value
                    // is ignored without error.
                    PDFArray pBlackPointArray = pBlackPoint as PDFArray;
                    m_fBlackPoint = new float[3];
                    for (int i = 0; i < 3; i++)
                    {
                        PDFNumber pNum = (PDFNumber) pBlackPointArray[i];
                        m_fBlackPoint[i] = pNum.ValueFloat;
                    }
                }

                // A Gamma that is not a single number, such as an array, is ignored and the linear
                // default of 1 stays.
                if ((pGamma != null) && (pGamma is PDFNumber))
                {
                    m_fGamma = (pGamma as PDFNumber).ValueFloat;
                }
            }
        }

        /// <summary>
        /// Converts to Bitmap-readable RGB. Since we don't have an ICC profile to match, we're simply implementing
        /// the CalGray color space conversion formula from PDFRef 1.7.
        /// </summary>
        /// <param name="pA">The CalGray "A" Component (0-255).</param>
        public int ConvertToRGB(float pA)
        {
            // Normalizes 0–255 to 0–1. Example: 128 becomes about 0.502; with gamma 2.2 that is
            // raised to about 0.22, so X, Y and Z are each 0.22 times the matching white point
            // entry.
            pA /= 255;

            float fAComponent = (float) Math.Pow(pA, m_fGamma);

            float fX = m_fWhitepoint[0]*fAComponent;
            float fY = m_fWhitepoint[1]*fAComponent;
            float fZ = m_fWhitepoint[2]*fAComponent;

            // XYZ2RGB is inherited; its packed int result is what the palettes, Color.FromArgb and
            // ParseColorInt consume.
            return XYZ2RGB(fX, fY, fZ);
        }

        public override ADrawImage GetImage(Page pPage, Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight,
            int pBitsPerComponent, bool pAllowStripping, bool pInterpolate)
        {
            //* Test case
            switch (pBitsPerComponent)
            {
                // A report message naming the depth is logged for 2, 4 and 16 bits only; decoding
                // continues the same way for every depth.
                case 2:
                case 4:
                case 16:
                    PDFUtil.Report.Msg(@"ColorSpace\CalGray", @"TEST: CIE CalGray BPC=" + pBitsPerComponent);
                    break;
            }

            // Records the stream's actual bit depth before any rows are read.
            SetInternalParams(pBitsPerComponent, 1);

            // Bytes per packed row, rounded up to whole bytes. Example: width 10 at 4 bits gives
            // (40 + 7) / 8 = 5 bytes.
            int iRowLength = (pWidth*pBitsPerComponent*m_iComponentCount + 7)/8;
            byte[] pRow = new byte[iRowLength];
            ADrawImage pDrawImage = ADrawImage.CreateDrawImage(pPage, pPDFContent, pWidth, pHeight, pAllowStripping,
                PixelFormat.Format8bppIndexed, pInterpolate);
            int stripeCount = pDrawImage.StripeCount;
            int iIdx = 0;
            // Filled once on stripe 0 and reused for every later stripe.
            int[] color = null;

            for (int iStripe = 0; iStripe < stripeCount; iStripe++)
            {
                try
                {
                    int iWidth;
                    unsafe
                    {
                        // Locks the next stripe's bitmap; iWidth comes back as the number of rows
                        // to fill in this stripe and bounds the row loop below.
                        byte* pBitmap = pDrawImage.BuildNextBitmapLockBits(PixelFormat.Format8bppIndexed, out iWidth);
                        if (iStripe == 0)
                        {
                            // Initialize Palette and generate color lookup table
                            color = pDrawImage.PaletteEntriesReset();
                            // Palette size is 2 to the bit depth, capped at 256: 1 bit gives 2
                            // entries, 4 bits give 16, and 8 or 16 bits give 256, since 16-bit
                            // samples are reduced to one byte below.
                            int iMax = (1 << (pBitsPerComponent <= 8 ? pBitsPerComponent : 8));
                            int max = Math.Min(color.Length, iMax);
                            for (int i = 0; i < max; i++)
                            {
                                // Slot i stands for sample value i; it passes through Exceed with
                                // 0 as first argument, the same call ParseColor makes, before
                                // conversion.
                                byte val = Exceed(0, i);
                                color[i] = ConvertToRGB(val);
                            }
                        }
                        // Applied on every stripe, because each stripe's bitmap is locked
                        // separately.
                        pDrawImage.PaletteEntriesSet(color);

                        for (int iCurrentStripeRow = 0; iCurrentStripeRow < iWidth; iCurrentStripeRow++)
                        {
                            byte* pScanLine = pDrawImage.GetScanLinePtr(pBitmap, iCurrentStripeRow);
                            // Exactly one packed row is read per output row, which keeps the
                            // stream aligned with the scanline being written.
                            ReadImageLine(pStream, pRow);
                            iIdx = 0;
                            for (int i = 0; i < pWidth; i++)
                            {
                                //m_iComponentCount == 1
                                byte iColorComponent = 0;
                                switch (pBitsPerComponent)
                                {
                                    case 1: // Most significant bit first
                                        iColorComponent = (byte) ((pRow[iIdx/8] >> (7 - iIdx%8)) & 1);
                                        iIdx++;
                                        break;
                                    case 2:
                                        // Example at 2 bits with iIdx 5: the sample lies in byte 5
                                        // / 4 = 1, is shifted right by (3 - 1) * 2 = 4 and masked
                                        // with 3, giving the third pair from the left.
                                        iColorComponent = (byte) ((pRow[iIdx/4] >> ((3 - iIdx%4)*2)) & 3);
                                        iIdx++;
                                        break;
                                    case 4:
                                        iColorComponent = (byte) ((pRow[iIdx/2] >> ((1 - iIdx%2)*4)) & 15);
                                        iIdx++;
                                        break;
                                    case 8:
                                        iColorComponent = pRow[iIdx++];
                                        break;
                                    case 16: // Take the most significant byte
                                        // iIdx steps by two per 16-bit sample, keeping the first
                                        // byte and skipping the second.
                                        iColorComponent = pRow[iIdx++];
                                        iIdx++;
                                        break;
                                }
                                // The raw sample, not a converted color, is stored as the palette
                                // index; a bit depth outside the listed cases writes 0.
                                pScanLine[i] = iColorComponent;
                            }
                        }
                    }
                }
                finally
                {
                    // Runs even when a read throws, so the stripe's bitmap is never left locked.
                    pDrawImage.UnlockBits();
                }
            }
            pRow = null;
            return pDrawImage;
        }

        /// <summary>
        /// Gets drawable image in an indexed color space.
        /// </summary>
        /// <param name="pPage"></param>
        /// <param name="pStream"></param>
        /// <param name="pPDFContent"></param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pBitsPerComponent"></param>
        /// <param name="pLookup"></param>
        /// <param name="pInterpolateColor"></param>
        /// <param name="pAllowStripping"></param>
        /// <param name="pInterpolateImage"></param>
        /// <returns></returns>
        internal override ADrawImage GetImageIndexed(Page pPage, Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight, 
            int pBitsPerComponent, byte[] pLookup, bool pInterpolateColor, bool pAllowStripping, bool pInterpolateImage)
        {
            //* Test case
            switch (pBitsPerComponent)
            {
                // A report message is logged for depths 1, 2, 4 and 8; decoding is the same with
                // or without it.
                case 1:
                case 2:
                case 4:
                case 8:
                    PDFUtil.Report.Msg(@"ColorSpace\Indexed\CalGray", @"TEST: Indexed CIE CalGray BPC=" + pBitsPerComponent);
                    break;
            }
            SetInternalParams(pBitsPerComponent, 1);

            // Calculate row length, but Indexed images only work with 8 BitsPerComponent.
            int iRowLength = (pWidth*pBitsPerComponent*m_iComponentCount + 7)/8;
            byte[] pRow = new byte[iRowLength];
            ADrawImage pDrawImage = ADrawImage.CreateDrawImage(pPage, pPDFContent, pWidth, pHeight, pAllowStripping, PixelFormat.Format8bppIndexed, pInterpolateImage);
            int stripeCount = pDrawImage.StripeCount;
            int iIdx = 0;
            int[] color = null;

            for (int iStripe = 0; iStripe < stripeCount; iStripe++)
            {
                try
                {
                    int iWidth;
                    unsafe
                    {
                        byte* pBitmap = pDrawImage.BuildNextBitmapLockBits(PixelFormat.Format8bppIndexed, out iWidth);
                        if (iStripe == 0)
                        {
                            // Initialize Palette and generate color lookup table
                            color = pDrawImage.PaletteEntriesReset();
                            // Entries beyond the shorter of the palette and the lookup table keep
                            // whatever PaletteEntriesReset returned.
                            int max = Math.Min(color.Length, pLookup.Length);
                            for (int i = 0; i < max; i++)
                            {
                                // With one component the lookup holds one byte per entry, so the
                                // offset is simply i; the byte is converted without Exceed.
                                byte abyte = pLookup[(m_iComponentCount*i)];
                                color[i] = ConvertToRGB(abyte);
                            }
                        }
                        pDrawImage.PaletteEntriesSet(color);
                        for (int iCurrentStripeRow = 0; iCurrentStripeRow < iWidth; iCurrentStripeRow++)
                        {
                            byte* pScanLine = pDrawImage.GetScanLinePtr(pBitmap, iCurrentStripeRow);
                            ReadImageLine(pStream, pRow);
                            iIdx = 0;
                            for (int i = 0; i < pWidth; i++)
                            {
                                //m_iComponentCount == 1
                                int iColorComponent;
                                switch (pBitsPerComponent)
                                {
                                    case 1: // Most significant bit first
                                        iColorComponent = (pRow[iIdx/8] >> (7 - iIdx%8)) & 1;
                                        break;
                                    case 2:
                                        iColorComponent = (pRow[iIdx/4] >> ((3 - iIdx%4)*2)) & 3;
                                        break;
                                    case 4:
                                        iColorComponent = (pRow[iIdx/2] >> ((1 - iIdx%2)*4)) & 15;
                                        break;
                                    case 8:
                                        // iIdx advances once per pixel after the switch, for every
                                        // depth including the default.
                                        iColorComponent = pRow[iIdx];
                                        break;
                                    default:
                                        // Unsupported depths such as 16 map every pixel to palette
                                        // index 0.
                                        iColorComponent = 0;
                                        break;
                                }
                                iIdx++;
                                pScanLine[i] = ((byte) iColorComponent);
                            }
                        }
                    }
                }
                finally
                {
                    pDrawImage.UnlockBits();
                }
            }
            pRow = null;
            return pDrawImage;
        }

        public override Color ParseColor(params string[] pComponents)
        {
            // Parses only the first operand, using PDFUtil.NFI number formatting, and delegates to
            // the float overload; an empty operand list throws IndexOutOfRangeException.
            return ParseColor(new float[]
            {
                float.Parse(pComponents[0], PDFUtil.NFI)
            });
        }

        public override Color ParseColor(params float[] pComponents)
        {
            // Scales a 0–1 operand to 0–255 with truncation, so 0.5 gives 127; the value then
            // passes through Exceed before conversion.
            byte r = (byte) (255d*pComponents[0]);
            r = Exceed(0, (int) r);
            // Color.FromArgb receives the packed int from ConvertToRGB unchanged.
            return Color.FromArgb(ConvertToRGB(r));
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            byte r = (byte) (255d*pComponents[0]);
            r = Exceed(0, (int) r);
            return ConvertToRGB(r);
        }

        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            // Expects a value already on the 0–255 scale and applies no scaling and no Exceed; the
            // cast keeps only the low 8 bits, so 300 becomes 44.
            byte r = (byte) pComponents[0];
            return ConvertToRGB(r);
        }
    }
}
