/*
 * Converts CalRGB color-space data to drawable output. LoadParameters fills the white point, black
 * point, per-component gamma and a nine-entry matrix from the dictionary. ConvertToRGB normalizes
 * three 0–255 components, raises each to its own gamma and mixes them through the matrix into XYZ,
 * then passes that XYZ to the inherited XYZ2RGB. GetImage decodes three samples per pixel and
 * writes converted colors into a 24-bit bitmap, caching each conversion by its sample triple.
 * GetImageIndexed instead builds a palette from lookup-table triples on the first stripe and
 * writes indices into an 8-bit indexed bitmap. The ParseColor methods send operand triples along
 * the same conversion path.
 */
using System.Drawing;
using System.IO;
using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFTypes;
using DradeZa.Util;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Mirilix.Properties;

namespace DradeZa.PDFGraphics.ColorSpace
{
    /// <summary>
    /// CIE-based calibrated RGB color space.
    /// </summary>
    internal class CIECalRGB : AColorSpace
    {
        #region Default values

        //* Calibrated RGB color space
        public static float[] DEFAULT_DECODEARRAY = { 0f, 1f, 0f, 1f, 0f, 1f };

        #endregion // Default values

        #region Member variables.

        /// <summary>
        /// Source of all parameters; when it is null, every Init default stays in place.
        /// </summary>
        private PDFDictionary m_pPDFDictionary;
        private float[] m_fWhitepoint;
        private float[] m_fBlackPoint;
        /// <summary>
        /// One exponent per component, applied to A, B and C in that order; each defaults to 1.
        /// </summary>
        private float[] m_fGamma;
        /// <summary>
        /// Nine entries in dictionary order. ConvertToRGB uses entries 0, 3 and 6 for X, 1, 4 and 7
        /// for Y, and 2, 5 and 8 for Z, so each consecutive triple is one component's XYZ
        /// contribution. The identity default passes the gamma-adjusted A, B and C through as X, Y
        /// and Z.
        /// </summary>
        private float[] m_fMatrix;

        #endregion // Member variables.


        /// <summary>
        /// Initializes a new instance of the <see cref="CIECalRGB"/> class.
        /// </summary>
        /// <param name="pDict">The dictionary parameters.</param>
        public CIECalRGB(PDFDictionary pDict)
            : base(null, DEFAULT_DECODEARRAY)
        {
            m_pPDFDictionary = pDict;
            Init();
            // Init must come first, since LoadParameters fills the white point array in place.
            LoadParameters();
            m_bSimple = true;
            // Only the one-argument constructor marks the space simple and fixes 8 bits per
            // component with three components.
            SetInternalParams(8, m_iComponentCount); // set bits per component and component count
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIECalRGB"/> class.
        /// </summary>
        /// <param name="pDict">The dictionary parameters.</param>
        /// <param name="pDecodeArray">The decoder array.</param>
        public CIECalRGB(PDFDictionary pDict, PDFArray pDecodeArray)
            : base(pDecodeArray, DEFAULT_DECODEARRAY)
        {
            m_pPDFDictionary = pDict;
            Init();
            LoadParameters();
        }

        private void Init()
        {
            // Three components; GetImage's row length and GetImageIndexed's lookup stride both
            // depend on this count.
            m_iComponentCount = 3;

            m_fWhitepoint = new float[3];
            m_fBlackPoint = new float[3];
            m_fGamma = new[] { 1f, 1f, 1f };
            m_fMatrix = new[] {
                1f, 0f, 0f,
                0f, 1f, 0f,
                0f, 0f, 1f
                };
        }

        public override string Name
        {
            get { return "CalRGB"; }
        }

        /// <summary>
        /// Load our ColorSpace dictionary's paramters, replacing variables' default values with the loaded values.
        /// </summary>
        private void LoadParameters()
        {
            if (m_pPDFDictionary != null)
            {
                PDFObject pWhitepoint = m_pPDFDictionary["WhitePoint"];
                PDFObject pBlackPoint = m_pPDFDictionary["BlackPoint"];
                PDFObject pGamma = m_pPDFDictionary["Gamma"];
                PDFObject pMatrix = m_pPDFDictionary["Matrix"];

                // Whitepoint is required
                if ((pWhitepoint != null) && (pWhitepoint is PDFArray))
                {
                    PDFArray pWhitepointArray = pWhitepoint as PDFArray;
                    for (int i = 0; i < 3; i++)
                    {
                        PDFNumber pNum = (PDFNumber) pWhitepointArray[i];
                        m_fWhitepoint[i] = pNum.ValueFloat;
                    }
                }
                else
                {
                    // Raised when WhitePoint is absent or not an array, so construction fails.
                    throw new ArgumentException(Resources.ErrMsgCalRBGMustContainWhitePointArray);
                }

                // Blackpoint, gamma and matrix are optional.
                if ((pBlackPoint != null) && (pBlackPoint is PDFArray))
                {
                    PDFArray pBlackPointArray = pBlackPoint as PDFArray;
                    m_fBlackPoint = new float[3];
                    for (int i = 0; i < 3; i++)
                    {
                        PDFNumber pNum = (PDFNumber) pBlackPointArray[i];
                        m_fBlackPoint[i] = pNum.ValueFloat;
                    }
                }

                // Gamma must be an array here, unlike CalGray's single number, and a bare number
                // leaves all three at 1. Its first three elements are cast to PDFNumber, so any
                // non-number throws InvalidCastException.
                if ((pGamma != null) && (pGamma is PDFArray))
                {
                    PDFArray pGammaArray = pGamma as PDFArray;
                    m_fGamma = new float[3];
                    for (int i = 0; i < 3; i++)
                    {
                        PDFNumber pNum = (PDFNumber) pGammaArray[i];
                        m_fGamma[i] = pNum.ValueFloat;
                    }
                }

                // A matrix with fewer than nine entries is ignored and the identity stays; entries
                // after the ninth are never read.
                if ((pMatrix != null) && (pMatrix is PDFArray) && ((pMatrix as PDFArray).Length >= 9))
                {
                    PDFArray pMatrixArray = pMatrix as PDFArray;
                    m_fMatrix = new float[9];
                    for (int i = 0; i < 9; i++)
                    {
                        PDFNumber pNum = (PDFNumber) pMatrixArray[i];
                        m_fMatrix[i] = pNum.ValueFloat;
                    }
                }
            }
        }

        /// <summary>
        /// Converts to Bitmap-readable RGB. Since we don't have an ICC profile to match, we're simply implementing
        /// the CalRGB color space conversion formula from PDFRef 1.7.
        /// </summary>
        /// <param name="pA">The CalRGB "A" Component (0-255).</param>
        /// <param name="pB">The CalRGB "B" Component (0-255).</param>
        /// <param name="pC">The CalRGB "C" Component (0-255).</param>
        public int ConvertToRGB(float pA, float pB, float pC)
        {
            // Each component is normalized to 0–1 separately. Example: A = 255, B = 0, C = 0 with
            // the identity matrix gives X = 1, Y = 0, Z = 0 for any gamma, because 1 raised to any
            // power is 1.
            pA /= 255;
            pB /= 255;
            pC /= 255;
            float fX, fY, fZ;
            float fAComponent = (float) Math.Pow(pA, m_fGamma[0]);
            float fBComponent = (float) Math.Pow(pB, m_fGamma[1]);
            float fCComponent = (float) Math.Pow(pC, m_fGamma[2]);

            // Column-style mixing. Example: with matrix entries 0, 1 and 2 equal to 0.4, 0.2 and
            // 0.02 and only A nonzero at 1, XYZ is (0.4, 0.2, 0.02).
            fX = m_fMatrix[0]*fAComponent + m_fMatrix[3]*fBComponent + m_fMatrix[6]*fCComponent;
            fY = m_fMatrix[1]*fAComponent + m_fMatrix[4]*fBComponent + m_fMatrix[7]*fCComponent;
            fZ = m_fMatrix[2]*fAComponent + m_fMatrix[5]*fBComponent + m_fMatrix[8]*fCComponent;

            return XYZ2RGB(fX, fY, fZ);
        }

        public override ADrawImage GetImage(Page pPage, Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight,
            int pBitsPerComponent, bool pAllowStripping, bool pInterpolate)
        {
            //* Test case
            switch (pBitsPerComponent)
            {
                // A report message is logged only for 16-bit data; decoding is identical for every
                // depth.
                case 16:
                    PDFUtil.Report.Msg(@"ColorSpace\CalRGB", @"TEST: CIE CalRGB BPC=" + pBitsPerComponent);
                    break;
            }

            // Records the stream's bit depth with three components before rows are read.
            SetInternalParams(pBitsPerComponent, 3);

            // Example: width 10 at 8 bits gives (10 * 8 * 3 + 7) / 8 = 30 bytes; at 1 bit it gives
            // (30 + 7) / 8 = 4 bytes.
            int iRowLength = (pWidth*pBitsPerComponent*m_iComponentCount + 7)/8;
            byte[] pRow = new byte[iRowLength];
            ADrawImage pDrawImage = ADrawImage.CreateDrawImage(pPage, pPDFContent, pWidth, pHeight, pAllowStripping,
                PixelFormat.Format24bppRgb, pInterpolate);

            int stripeCount = pDrawImage.StripeCount;
            int iIdx = 0;
            int iColor;
            // Conversion cache keyed by the raw sample triple; it persists across all stripes of
            // this call.
            Dictionary<int, int> dict = new Dictionary<int, int>();

            // Copy input image into our Drawable, converting each calibrated color to RGB
            for (int iStripe = 0; iStripe < stripeCount; iStripe++)
            {
                // Reset per stripe. For a depth outside the switch cases, these keep whatever the
                // last decoded pixel of the stripe set, or 0 at the stripe start.
                byte pixelA = 0;
                byte pixelB = 0;
                byte pixelC = 0;
                try
                {
                    int iWidth;

                    unsafe
                    {
                        byte* pBitmap = pDrawImage.BuildNextBitmapLockBits(
                            PixelFormat.Format24bppRgb, out iWidth);

                        for (int iCurrentStripeRow = 0; iCurrentStripeRow < iWidth; iCurrentStripeRow++)
                        {
                            byte* pScanLine = pDrawImage.GetScanLinePtr(pBitmap, iCurrentStripeRow);
                            ReadImageLine(pStream, pRow);
                            iIdx = 0; 

                            // The cache is emptied at the start of a row only when the image
                            // height is a multiple of 5 and the cache holds over 10000 entries;
                            // for other heights it is never cleared during the call.
                            if (pHeight%5 == 0 && dict.Count > 10000)
                            {
                                dict.Clear();
                            }

                            for (int i = 0; i < pWidth; i++)
                            {
                                switch (pBitsPerComponent)
                                {
                                    case 1: // Most significant bit first
                                        // At 1 bit the three samples are consecutive bits and iIdx
                                        // counts samples across the row. Example: pixel 2 uses
                                        // sample bits 6, 7 and 8, and bit 8 is the top bit of byte
                                        // 1.
                                        pixelA = (byte) ((pRow[iIdx/8] >> (7 - iIdx%8)) & 1);
                                        iIdx++;
                                        pixelB = (byte) ((pRow[iIdx/8] >> (7 - iIdx%8)) & 1);
                                        iIdx++;
                                        pixelC = (byte) ((pRow[iIdx/8] >> (7 - iIdx%8)) & 1);
                                        iIdx++;
                                        break;
                                    case 2:
                                        pixelA = (byte) ((pRow[iIdx/4] >> ((3 - iIdx%4)*2)) & 3);
                                        iIdx++;
                                        pixelB = (byte) ((pRow[iIdx/4] >> ((3 - iIdx%4)*2)) & 3);
                                        iIdx++;
                                        pixelC = (byte) ((pRow[iIdx/4] >> ((3 - iIdx%4)*2)) & 3);
                                        iIdx++;
                                        break;
                                    case 4:
                                        pixelA = (byte) ((pRow[iIdx/2] >> ((1 - iIdx%2)*4)) & 15);
                                        iIdx++;
                                        pixelB = (byte) ((pRow[iIdx/2] >> ((1 - iIdx%2)*4)) & 15);
                                        iIdx++;
                                        pixelC = (byte) ((pRow[iIdx/2] >> ((1 - iIdx%2)*4)) & 15);
                                        iIdx++;
                                        break;
                                    case 8:
                                        pixelA = pRow[iIdx++];
                                        pixelB = pRow[iIdx++];
                                        pixelC = pRow[iIdx++];
                                        break;
                                    case 16: // Take the most significant byte
                                        // Each 16-bit sample keeps the first byte of its pair and
                                        // skips the second, so every pixel consumes six bytes.
                                        pixelA = pRow[iIdx++];
                                        iIdx++;
                                        pixelB = pRow[iIdx++];
                                        iIdx++;
                                        pixelC = pRow[iIdx++];
                                        iIdx++;
                                        break;
                                }

                                // Packs the raw triple as 0xAABBCC; each sample fits in one byte
                                // at every handled depth, so distinct triples give distinct keys.
                                int hash = (pixelA << 16 | pixelB << 8 | pixelC);
                                if (!dict.TryGetValue(hash, out iColor))
                                {
                                    // Exceed runs only on a cache miss; the stored color stands
                                    // for the raw triple used as key.
                                    pixelA = Exceed(0, pixelA);
                                    pixelB = Exceed(0, pixelB);
                                    pixelC = Exceed(0, pixelC);
                                    iColor = ConvertToRGB(pixelA, pixelB, pixelC);
                                    dict[hash] = iColor;
                                }

                                // Write the BGR bytes
                                int offset = i*3;
                                // Writes the low byte of the packed color first. Example:
                                // 0x00AABBCC lands as CC, BB, AA. The assignment on the next line
                                // shifts iColor in place, so the final shift reaches bits 16 to
                                // 23.
                                pScanLine[offset++] = (byte) iColor;
                                pScanLine[offset++] = (byte) (iColor = iColor >> 8);
                                pScanLine[offset] = (byte) (iColor >> 8);
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on exceptions too, so the stripe's bitmap is always unlocked.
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
            // Forces 8 bits and three components regardless of pBitsPerComponent, while the row
            // decoding below still follows pBitsPerComponent.
            SetInternalParams(8, 3); //indexed images always have 8 bits per component

            // One index per pixel, so the component count is left out. Example: width 10 at 4 bits
            // gives (40 + 7) / 8 = 5 bytes.
            int iRowLength = (pWidth*pBitsPerComponent + 7)/8;
            byte[] pRow = new byte[iRowLength];
            ADrawImage pDrawImage = ADrawImage.CreateDrawImage(pPage, pPDFContent, pWidth, pHeight, pAllowStripping,
                PixelFormat.Format8bppIndexed, pInterpolateImage);

            int stripeCount = pDrawImage.StripeCount;

            int[] color = null;
            int iIdx = 0;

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
                            int max = color.Length;
                            // The entry count is the lookup length divided by 3, capped by the
                            // palette size. A 768-byte table gives 256 entries, and a trailing
                            // partial triple is dropped.
                            for (int i = 0, j = (pLookup.Length/m_iComponentCount); i < j && i < max; i++)
                            {
                                int idx = m_iComponentCount*i;
                                // Lookup bytes go to ConvertToRGB as read, without Exceed, and
                                // each triple starts at offset 3 * i.
                                byte aByte = pLookup[idx];
                                byte bByte = pLookup[idx + 1];
                                byte cByte = pLookup[idx + 2];
                                color[i] = ConvertToRGB(aByte, bByte, cByte);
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
                                int iColorIndex = 0;
                                // A depth outside 1, 2, 4 and 8 leaves index 0 for every pixel.
                                switch (pBitsPerComponent)
                                {
                                    case 1: // Most significant bit first
                                        iColorIndex = (pRow[iIdx/8] >> (7 - iIdx%8)) & 1;
                                        break;
                                    case 2:
                                        iColorIndex = (pRow[iIdx/4] >> ((3 - iIdx%4)*2)) & 3;
                                        break;
                                    case 4:
                                        iColorIndex = (pRow[iIdx/2] >> ((1 - iIdx%2)*4)) & 15;
                                        break;
                                    case 8:
                                        iColorIndex = pRow[iIdx];
                                        break;
                                }
                                // iIdx advances once per pixel whatever the depth.
                                iIdx++;
                                pScanLine[i] = ((byte) iColorIndex);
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
            // Parses the first three operands with PDFUtil.NFI. Extra operands are ignored, and
            // fewer than three throw IndexOutOfRangeException.
            return ParseColor(new float[]
            {
                float.Parse(pComponents[0], PDFUtil.NFI), float.Parse(pComponents[1], PDFUtil.NFI),
                float.Parse(pComponents[2], PDFUtil.NFI)
            });
        }

        public override Color ParseColor(params float[] pComponents)
        {
            // Each 0–1 operand is scaled to 0–255 with truncation, so 0.5 becomes 127; all three
            // then pass through Exceed with 0 as first argument.
            byte r = (byte) (255d*pComponents[0]);
            byte g = (byte) (255d*pComponents[1]);
            byte b = (byte) (255d*pComponents[2]);
            r = Exceed(0, (int) r);
            g = Exceed(0, (int) g);
            b = Exceed(0, (int) b);
            return Color.FromArgb(ConvertToRGB(r, g, b));
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            byte r = (byte) (255d*pComponents[0]);
            byte g = (byte) (255d*pComponents[1]);
            byte b = (byte) (255d*pComponents[2]);
            r = Exceed(0, (int) r);
            g = Exceed(0, (int) g);
            b = Exceed(0, (int) b);
            return ConvertToRGB(r, g, b);
        }

        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            // Values are taken as already on the 0–255 scale, with no scaling and no Exceed; each
            // cast keeps only the low 8 bits.
            byte r = (byte) pComponents[0];
            byte g = (byte) pComponents[1];
            byte b = (byte) pComponents[2];
            return ConvertToRGB(r, g, b);
        }
    }
}
