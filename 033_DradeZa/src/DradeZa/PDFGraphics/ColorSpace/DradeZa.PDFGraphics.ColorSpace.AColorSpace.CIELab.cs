/*
 * Turns CIE L*a*b* colour data from a PDF colour space dictionary into 24-bit RGB for single
 * colours, direct images, separation images and indexed images. The constructors fill defaults,
 * then read the optional WhitePoint, BlackPoint and Range entries. They also build a default
 * decode array when none exists. Each image path follows the same steps: read one packed source
 * row, unpack samples, map them to L, a and b, and call ConvertToRGB. ConvertToRGB clamps a and b,
 * runs the Lab inverse, and hands XYZ to the base class for RGB. Per-stripe dictionaries cache
 * converted colours so repeated samples skip the maths.
 */
namespace DradeZa.PDFGraphics.ColorSpace
{
    /// <summary>
    /// A three-component colour space whose samples are L, a and b; conversion to RGB goes through
    /// XYZ in the base class.
    /// </summary>
    internal class CIELab : AColorSpace
    {
        /// <summary>
        /// The colour space dictionary, kept so PostInitialize can read WhitePoint, BlackPoint and
        /// Range from it; may be null, in which case only defaults are used.
        /// </summary>
        private DradeZa.PDFTypes.PDFDictionary m_pDict;

        /// <summary>
        /// Three WhitePoint numbers from the dictionary; stays all zeros when the dictionary is
        /// null.
        /// </summary>
        private float[] m_fWhitePoint;

        /// <summary>
        /// Three BlackPoint numbers; stays all zeros when the dictionary has no BlackPoint array.
        /// </summary>
        private float[] m_fBlackPoint;

        /// <summary>
        /// Four values in the order a-min, a-max, b-min, b-max; ConvertToRGB clamps a and b to
        /// them, and they seed the default decode array.
        /// </summary>
        private float[] m_fRange;

        /// <summary>
        /// Creates a new CIE-based colour space
        /// </summary>
        /// <param name="pDict">The dictionary of the colour space.</param>
        public CIELab(DradeZa.PDFTypes.PDFDictionary pDict)
            : base(null, null)
        {
            // The dictionary must be stored before PostInitialize runs, since that method reads
            // its entries.
            this.m_pDict = pDict;
            // Defaults must come first: PostInitialize writes into the white and black point
            // arrays by index and reads m_fRange to build the decode array.
            this.InitializeDefaults();
            this.PostInitialize();
            base.ᐁ(8, this.m_iComponentCount);
            // With m_bSimple false, GetImageFromSeparation maps each raw tint through the
            // separation before evaluating its function; the second constructor leaves whatever
            // the base set.
            this.m_bSimple = false;
        }

        /// <summary>
        /// Creates a new CIE-based colour space
        /// </summary>
        /// <param name="pDict">The dictionary of the colour space.</param>
        /// <param name="pDecodeArray">An override decode array.</param>
        public CIELab(DradeZa.PDFTypes.PDFDictionary pDict, DradeZa.PDFTypes.PDFArray pDecodeArray)
            : base(pDecodeArray, null)
        {
            // Same order as the first constructor, but the caller's decode array goes to the base,
            // so PostInitialize only builds a default decode array if the base left m_fDecodeArray
            // null.
            this.m_pDict = pDict;
            this.InitializeDefaults();
            this.PostInitialize();
        }

        /// <summary>
        /// Sets a fixed component count of 3 and zeroed white and black points; the a and b range
        /// defaults to -100..100 for both.
        /// </summary>
        private void InitializeDefaults()
        {
            this.m_iComponentCount = 3;
            this.m_fWhitePoint = new float[3];
            this.m_fBlackPoint = new float[3];
            this.m_fRange = new float[]
            {
                -100f,
                100f,
                -100f,
                100f
            };
        }

        /// <summary>
        /// Returns the name of this colour space
        /// </summary>
        public override string Name
        {
            get
            {
                return "Lab";
            }
        }

        /// <summary>
        /// Post initialization.
        /// </summary>
        private void PostInitialize()
        {
            // Without a dictionary nothing is read and every default from InitializeDefaults stays
            // in place.
            if (this.m_pDict != null)
            {
                DradeZa.PDFTypes.PDFObject whitePoint = this.m_pDict["WhitePoint"];
                DradeZa.PDFTypes.PDFObject blackPoint = this.m_pDict["BlackPoint"];
                DradeZa.PDFTypes.PDFObject range = this.m_pDict["Range"];
                // WhitePoint is required: a missing entry, or one that is not an array, throws
                // ArgumentException. Each of its first three elements is cast to PDFNumber, so a
                // non-number element throws InvalidCastException.
                if (whitePoint != null && whitePoint is DradeZa.PDFTypes.PDFArray)
                {
                    DradeZa.PDFTypes.PDFArray whitePointArray = whitePoint as DradeZa.PDFTypes.PDFArray;
                    for (int i = 0; i < 3; i++)
                    {
                        DradeZa.PDFTypes.PDFNumber number = (DradeZa.PDFTypes.PDFNumber)whitePointArray[i];
                        this.m_fWhitePoint[i] = number.ValueFloat;
                    }
                }
                else
                {
                    throw new System.ArgumentException(Mirilix.Properties.Resources.ErrMsgCalRBGMustContainWhitePointArray);
                }
                // BlackPoint is optional; when it is absent or not an array, the zero array from
                // InitializeDefaults is kept.
                if (blackPoint != null && blackPoint is DradeZa.PDFTypes.PDFArray)
                {
                    DradeZa.PDFTypes.PDFArray blackPointArray = blackPoint as DradeZa.PDFTypes.PDFArray;
                    this.m_fBlackPoint = new float[3];
                    for (int i = 0; i < 3; i++)
                    {
                        DradeZa.PDFTypes.PDFNumber number = (DradeZa.PDFTypes.PDFNumber)blackPointArray[i];
                        this.m_fBlackPoint[i] = number.ValueFloat;
                    }
                }
                // Range is optional and replaces all four clamp bounds at once; when it is absent,
                // -100..100 stays for both a and b.
                if (range != null && range is DradeZa.PDFTypes.PDFArray)
                {
                    DradeZa.PDFTypes.PDFArray rangeArray = range as DradeZa.PDFTypes.PDFArray;
                    this.m_fRange = new float[4];
                    for (int i = 0; i < 4; i++)
                    {
                        DradeZa.PDFTypes.PDFNumber number = (DradeZa.PDFTypes.PDFNumber)rangeArray[i];
                        this.m_fRange[i] = number.ValueFloat;
                    }
                }
            }
            // Default decode pairs are L in 0..100, then a and b spanning the Range bounds. With
            // no Range entry this gives [0, 100, -100, 100, -100, 100].
            if (this.m_fDecodeArray == null)
            {
                this.m_fDecodeArray = new float[6];
                this.m_fDecodeArray[0] = 0f;
                this.m_fDecodeArray[1] = 100f;
                this.m_fDecodeArray[2] = this.m_fRange[0];
                this.m_fDecodeArray[3] = this.m_fRange[1];
                this.m_fDecodeArray[4] = this.m_fRange[2];
                this.m_fDecodeArray[5] = this.m_fRange[3];
            }
        }

        /// <summary>
        /// Expects values to be in the following ranges:
        /// L component: range 0-100
        /// a component[-100 to 100] (by default, but this can be overriden by specifying the Range key in the color space's dictionary. 
        /// If this is done, the values are expected in that range instead.)
        /// b component[-100 to 100] 
        /// </summary>

        public int ConvertToRGB(float pL, float pA, float pB)
        {
            // Only a and b are clamped, to their Range bounds; L passes through unchanged. For
            // example, with the default range, a = 140 becomes 100.
            if (pA < this.m_fRange[0])
            {
                pA = this.m_fRange[0];
            }
            if (pA > this.m_fRange[1])
            {
                pA = this.m_fRange[1];
            }
            if (pB < this.m_fRange[2])
            {
                pB = this.m_fRange[2];
            }
            if (pB > this.m_fRange[3])
            {
                pB = this.m_fRange[3];
            }
            // This is the inverse of the Lab transform: fy comes from L, and fx and fz are offset
            // from it by a and b. Trace with L = 50, a = b = 0. fy = 66/116 ≈ 0.569, and cubing
            // gives ≈ 0.1842. The result is x ≈ 0.1751, y ≈ 0.1842 and z ≈ 0.2006, which then go
            // to XYZ2RGB.
            float fy = (pL + 16f) / 116f;
            float fx = fy + pA / 500f;
            float fz = fy - pB / 200f;
            float x = 0.9505f * this.LabInverse(fx);
            float y = this.LabInverse(fy);
            float z = 1.089f * this.LabInverse(fz);
            return base.XYZ2RGB(x, y, z);
        }

        /// <summary>
        /// Cubes the value at or above the 6/29 threshold and uses a straight line below it. For L
        /// = 0, fy = 16/116 ≈ 0.13793, so the linear branch returns 0 and Y is 0.
        /// </summary>
        private float LabInverse(float pValue)
        {
            if (pValue >= 6f / 29f)
            {
                return pValue * pValue * pValue;
            }
            return 0.12841955f * (pValue - 0.13793103f);
        }

        private int DecodeComponent(int pComponentIndex, int pValue)
        {
            // Maps a raw sample linearly: the decode minimum for that component plus the sample
            // times its per-component factor from m_fDecodeConsts, truncated to int. For example,
            // with a minimum of -100 and a factor of 0.5, sample 100 gives -100 + 50 = -50.
            return (int)((float)this.m_fDecodeArray[pComponentIndex * 2] + (float)pValue * this.m_fDecodeConsts[pComponentIndex]);
        }

        /// <summary>
        /// Gets an image using the color space and other data.
        /// </summary>
        public override DradeZa.PDFGraphics.DrawImage.ADrawImage GetImage(Page pPage, global::System.IO.Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight, int pBitsPerComponent, bool pAllowStripping, bool pInterpolate)
        {
            base.ᐁ(pBitsPerComponent, 3);
            // Rounds each packed row up to whole bytes. For example, 5 pixels at 4 bits with 3
            // components is 60 bits, and (60 + 7) / 8 gives 8 bytes.
            int lineLength = (pWidth * pBitsPerComponent * this.m_iComponentCount + 7) / 8;
            byte[] lineBuffer = new byte[lineLength];
            DradeZa.PDFGraphics.DrawImage.ADrawImage drawImage = DradeZa.PDFGraphics.DrawImage.ADrawImage.ᐁ(pPage, pPDFContent, pWidth, pHeight, pAllowStripping, global::System.Drawing.Imaging.PixelFormat.Format24bppRgb, pInterpolate);
            int stripeCount = drawImage.StripeCount;
            int bitIndex = 0;
            for (int stripe = 0; stripe < stripeCount; stripe++)
            {
                // The cache is rebuilt for each stripe, so converted colours are reused only
                // within one stripe.
                global::System.Collections.Generic.Dictionary<int, int> colorCache = new global::System.Collections.Generic.Dictionary<int, int>();
                try
                {
                    int rgb;
                    int rowCount;
                    unsafe
                    {
                        // Each stripe locks its own block of rows and reports how many rows it
                        // holds; the finally block unlocks it even if reading or conversion
                        // throws.
                        byte* scan0 = (byte*)(void*)drawImage.BuildNextBitmapLockBits(global::System.Drawing.Imaging.PixelFormat.Format24bppRgb, out rowCount);
                        for (int row = 0; row < rowCount; row++)
                        {
                            byte* scanLine = drawImage.GetScanLinePtr(scan0, row);
                            ReadImageLine(pStream, lineBuffer);
                            // Every row starts at its first byte, because rows are padded to whole
                            // bytes and samples never carry over between rows.
                            bitIndex = 0;
                            // Caps memory use: every fifth row, a cache holding more than 10000
                            // colours is emptied and refilled as new colours appear.
                            if (row % 5 == 0 && colorCache.Count > 10000)
                            {
                                colorCache.Clear();
                            }
                            for (int column = 0; column < pWidth; column++)
                            {
                                int component1 = 0;
                                int component2 = 0;
                                int component3 = 0;
                                switch (pBitsPerComponent)
                                {
                                    case 1:
                                        // For sub-byte widths, bitIndex counts samples rather than
                                        // bits. At 1 bit, sample 10 comes from byte 1, shifted
                                        // right by 7 - 2 = 5, and masked with 1.
                                        component1 = (int)(lineBuffer[bitIndex / 8] >> 7 - bitIndex % 8 & 1);
                                        bitIndex++;
                                        component2 = (int)(lineBuffer[bitIndex / 8] >> 7 - bitIndex % 8 & 1);
                                        bitIndex++;
                                        component3 = (int)(lineBuffer[bitIndex / 8] >> 7 - bitIndex % 8 & 1);
                                        bitIndex++;
                                        break;
                                    case 2:
                                        // At 2 bits, four samples share a byte, and the first
                                        // sample sits in the top bits. Sample 5 reads byte 1,
                                        // shifted right by (3 - 1) * 2 = 4, masked with 3.
                                        component1 = (int)(lineBuffer[bitIndex / 4] >> (3 - bitIndex % 4) * 2 & 3);
                                        bitIndex++;
                                        component2 = (int)(lineBuffer[bitIndex / 4] >> (3 - bitIndex % 4) * 2 & 3);
                                        bitIndex++;
                                        component3 = (int)(lineBuffer[bitIndex / 4] >> (3 - bitIndex % 4) * 2 & 3);
                                        bitIndex++;
                                        break;
                                    case 4:
                                        // At 4 bits, two samples share a byte, with the high
                                        // nibble first.
                                        component1 = (int)(lineBuffer[bitIndex / 2] >> (1 - bitIndex % 2) * 4 & 15);
                                        bitIndex++;
                                        component2 = (int)(lineBuffer[bitIndex / 2] >> (1 - bitIndex % 2) * 4 & 15);
                                        bitIndex++;
                                        component3 = (int)(lineBuffer[bitIndex / 2] >> (1 - bitIndex % 2) * 4 & 15);
                                        bitIndex++;
                                        break;
                                    case 8:
                                        // At 8 bits, bitIndex is a plain byte offset, advancing
                                        // three per pixel.
                                        component1 = (int)lineBuffer[bitIndex++];
                                        component2 = (int)lineBuffer[bitIndex++];
                                        component3 = (int)lineBuffer[bitIndex++];
                                        break;
                                    case 16:
                                        // At 16 bits, only the first byte of each two-byte sample
                                        // is kept and the second is skipped, so values stay in
                                        // 0..255.
                                        component1 = (int)lineBuffer[bitIndex++];
                                        bitIndex++;
                                        component2 = (int)lineBuffer[bitIndex++];
                                        bitIndex++;
                                        component3 = (int)lineBuffer[bitIndex++];
                                        bitIndex++;
                                        break;
                                }
                                // Packs the three raw samples into one key, eight bits each.
                                // Because every case above yields values no larger than 255,
                                // distinct sample triples get distinct keys.
                                int key = component1 << 16 | component2 << 8 | component3;
                                if (!colorCache.TryGetValue(key, out rgb))
                                {
                                    // The cache stores final RGB, so decoding and conversion run
                                    // only the first time a sample triple appears within the
                                    // stripe.
                                    component1 = this.DecodeComponent(0, component1);
                                    component2 = this.DecodeComponent(1, component2);
                                    component3 = this.DecodeComponent(2, component3);
                                    rgb = this.ConvertToRGB((float)component1, (float)component2, (float)component3);
                                    colorCache[key] = rgb;
                                }
                                int offset = column * 3;
                                // Writes the lowest byte of the packed RGB first, then the next,
                                // then the top colour byte. This matches the blue, green, red byte
                                // order of 24bpp GDI+ bitmaps.
                                scanLine[offset++] = (byte)rgb;
                                scanLine[offset++] = (byte)(rgb = rgb >> 8);
                                scanLine[offset] = (byte)(rgb >> 8);
                            }
                        }
                    }
                }
                finally
                {
                    drawImage.UnlockBits();
                }
            }
            lineBuffer = null;
            return drawImage;
        }

        public unsafe DradeZa.PDFGraphics.DrawImage.ADrawImage GetImageFromSeparation(Page pPage, global::System.IO.Stream pStream, Separation pSeparation, PDFContent pPDFContent, int pWidth, int pHeight, int pBitsPerComponent, bool pAllowStripping, bool pInterpolate)
        {
            base.ᐁ(pBitsPerComponent, 3);
            // The row length uses the separation's component count rather than this space's,
            // because the stream holds separation tints.
            int lineLength = (pWidth * pBitsPerComponent * pSeparation.ComponentCount + 7) / 8;
            byte[] lineBuffer = new byte[lineLength];
            DradeZa.PDFGraphics.DrawImage.ADrawImage drawImage = DradeZa.PDFGraphics.DrawImage.ADrawImage.ᐁ(pPage, pPDFContent, pWidth, pHeight, pAllowStripping, global::System.Drawing.Imaging.PixelFormat.Format24bppRgb, pInterpolate);
            int stripeCount = drawImage.StripeCount;
            int bitIndex = 0;
            for (int stripe = 0; stripe < stripeCount; stripe++)
            {
                global::System.Collections.Generic.Dictionary<byte, int> colorCache = new global::System.Collections.Generic.Dictionary<byte, int>();
                // The cache is keyed by the raw tint byte, so at most 256 entries exist and the
                // 10000-entry clear never triggers here.
                byte tint = 0;
                try
                {
                    byte decodedTint;
                    int rgb;
                    float[] labValues;
                    int rowCount;
                    byte* scan0 = (byte*)(void*)drawImage.BuildNextBitmapLockBits(global::System.Drawing.Imaging.PixelFormat.Format24bppRgb, out rowCount);
                    for (int row = 0; row < rowCount; row++)
                    {
                        byte* scanLine = drawImage.GetScanLinePtr(scan0, row);
                        ReadImageLine(pStream, lineBuffer);
                        bitIndex = 0;
                        if (row % 5 == 0 && colorCache.Count > 10000)
                        {
                            colorCache.Clear();
                        }
                        for (int column = 0; column < pWidth; column++)
                        {
                            // The sample width comes from the m_iBitsPerComponent field, not the
                            // pBitsPerComponent argument.
                            switch (this.m_iBitsPerComponent)
                            {
                                case 1:
                                    tint = (byte)(lineBuffer[bitIndex / 8] >> 7 - bitIndex % 8 & 1);
                                    break;
                                case 2:
                                    tint = (byte)(lineBuffer[bitIndex / 4] >> (3 - bitIndex % 4) * 2 & 3);
                                    break;
                                case 4:
                                    tint = (byte)(lineBuffer[bitIndex / 2] >> (1 - bitIndex % 2) * 4 & 15);
                                    break;
                                case 8:
                                    tint = lineBuffer[bitIndex];
                                    break;
                                case 16:
                                    // For 16 bits, this increment plus the one at the end of the
                                    // column advances two bytes per sample, keeping only the first
                                    // byte.
                                    tint = lineBuffer[bitIndex++];
                                    break;
                            }
                            if (!colorCache.TryGetValue(tint, out rgb))
                            {
                                // When the space is not simple, the raw tint is first mapped
                                // through the separation; otherwise it is used as read.
                                decodedTint = (this.m_bSimple ? tint : pSeparation.otl(0, (int)tint));
                                labValues = pSeparation.Function.Calculate(new float[]
                                {
                                    (float)decodedTint * 0.003921f
                                });
                                // The function's three outputs are taken as L, a and b and
                                // truncated toward zero, so 49.8 becomes 49.
                                int lightness = (int)labValues[0];
                                int componentA = (int)labValues[1];
                                int componentB = (int)labValues[2];
                                rgb = this.ConvertToRGB((float)lightness, (float)componentA, (float)componentB);
                                colorCache[tint] = rgb;
                            }
                            int offset = column * 3;
                            scanLine[offset++] = (byte)rgb;
                            scanLine[offset++] = (byte)(rgb = rgb >> 8);
                            scanLine[offset] = (byte)(rgb >> 8);
                            // One increment per pixel makes bitIndex a sample counter for sub-byte
                            // widths and a byte offset at 8 bits.
                            bitIndex++;
                        }
                    }
                }
                finally
                {
                    drawImage.UnlockBits();
                }
            }
            lineBuffer = null;
            return drawImage;
        }

        internal override unsafe DradeZa.PDFGraphics.DrawImage.ADrawImage GetImageIndexed(Page pPage, global::System.IO.Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight, int pBitsPerComponent, byte[] pLookup, bool pInterpolateColor, bool pAllowStripping, bool pInterpolateImage)
        {
            switch (pBitsPerComponent)
            {
                case 1:
                case 2:
                case 4:
                    // Widths below 8 are reported to the diagnostic log before decoding goes ahead
                    // as normal.
                    DradeZa.Util.PDFUtil.Report.Msg("ColorSpace\\Indexed\\CIELab", "TEST: Indexed CIE Lab BPC=" + pBitsPerComponent.ToString());
                    break;
            }
            base.ᐁ(8, 3);
            // Each pixel is a single palette index, so a row holds width times bits, rounded up to
            // bytes.
            int lineLength = (pWidth * pBitsPerComponent + 7) / 8;
            byte[] lineBuffer = new byte[lineLength];
            DradeZa.PDFGraphics.DrawImage.ADrawImage drawImage = DradeZa.PDFGraphics.DrawImage.ADrawImage.ᐁ(pPage, pPDFContent, pWidth, pHeight, pAllowStripping, global::System.Drawing.Imaging.PixelFormat.Format8bppIndexed, pInterpolateImage);
            int stripeCount = drawImage.StripeCount;
            // The palette is built only while the first stripe is locked; later stripes reuse the
            // same array.
            int[] palette = null;
            int bitIndex = 0;
            for (int stripe = 0; stripe < stripeCount; stripe++)
            {
                try
                {
                    int rowCount;
                    byte* scanLine;
                    byte* scan0 = (byte*)(void*)drawImage.BuildNextBitmapLockBits(global::System.Drawing.Imaging.PixelFormat.Format8bppIndexed, out rowCount);
                    if (stripe == 0)
                    {
                        palette = drawImage.PaletteEntriesReset();
                        // The palette gets one entry per three lookup bytes, capped by the bitmap
                        // palette size. A 48-byte lookup gives 16 entries, and any unused entries
                        // keep their reset values.
                        int entryCount = global::System.Math.Min(pLookup.Length / this.m_iComponentCount, palette.Length);
                        int pComponent;
                        int pComponent2;
                        int pComponent3;
                        // With colour interpolation, lookup bytes go through the decode array;
                        // otherwise each byte is read as signed (-128..127) and used directly as
                        // L, a or b. Under the signed reading, byte 200 becomes -56.
                        if (pInterpolateColor)
                        {
                            for (int i = 0; i < entryCount; i++)
                            {
                                int lookupIndex = this.m_iComponentCount * i;
                                pComponent = (int)pLookup[lookupIndex];
                                pComponent2 = (int)pLookup[lookupIndex + 1];
                                pComponent3 = (int)pLookup[lookupIndex + 2];
                                pComponent = this.DecodeComponent(0, pComponent);
                                pComponent2 = this.DecodeComponent(1, pComponent2);
                                pComponent3 = this.DecodeComponent(2, pComponent3);
                                palette[i] = this.ConvertToRGB((float)pComponent, (float)pComponent2, (float)pComponent3);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < entryCount; j++)
                            {
                                int lookupIndex = this.m_iComponentCount * j;
                                pComponent = (int)((sbyte)pLookup[lookupIndex]);
                                pComponent2 = (int)((sbyte)pLookup[lookupIndex + 1]);
                                pComponent3 = (int)((sbyte)pLookup[lookupIndex + 2]);
                                palette[j] = this.ConvertToRGB((float)pComponent, (float)pComponent2, (float)pComponent3);
                            }
                        }
                    }
                    // Applied on every stripe, so each newly locked block carries the palette
                    // built on the first stripe.
                    drawImage.PaletteEntriesSet(palette);
                    for (int row = 0; row < rowCount; row++)
                    {
                        scanLine = drawImage.GetScanLinePtr(scan0, row);
                        ReadImageLine(pStream, lineBuffer);
                        bitIndex = 0;
                        for (int column = 0; column < pWidth; column++)
                        {
                            int paletteIndex = 0;
                            switch (pBitsPerComponent)
                            {
                                case 1:
                                    paletteIndex = (int)(lineBuffer[bitIndex / 8] >> 7 - bitIndex % 8 & 1);
                                    break;
                                case 2:
                                    paletteIndex = (int)(lineBuffer[bitIndex / 4] >> (3 - bitIndex % 4) * 2 & 3);
                                    break;
                                case 4:
                                    paletteIndex = (int)(lineBuffer[bitIndex / 2] >> (1 - bitIndex % 2) * 4 & 15);
                                    break;
                                case 8:
                                    paletteIndex = (int)lineBuffer[bitIndex];
                                    break;
                            }
                            bitIndex++;
                            // The index is copied unchanged into the 8bpp bitmap, and colour comes
                            // from the palette.
                            scanLine[column] = (byte)paletteIndex;
                        }
                    }
                }
                finally
                {
                    drawImage.UnlockBits();
                }
            }
            lineBuffer = null;
            return drawImage;
        }

        public override global::System.Drawing.Color ParseColor(params string[] pComponents)
        {
            // Only the first three strings are parsed, using the library's number format. Fewer
            // than three throws IndexOutOfRangeException, and text that is not a number throws
            // FormatException.
            return this.ParseColor(new float[]
            {
                float.Parse(pComponents[0], DradeZa.Util.PDFUtil.NFI),
                float.Parse(pComponents[1], DradeZa.Util.PDFUtil.NFI),
                float.Parse(pComponents[2], DradeZa.Util.PDFUtil.NFI)
            });
        }

        public override global::System.Drawing.Color ParseColor(params float[] pComponents)
        {
            // Components are truncated toward zero before conversion, so L = 50.7 is treated as
            // 50.
            int pComponent = (int)pComponents[0];
            int pComponent2 = (int)pComponents[1];
            int pComponent3 = (int)pComponents[2];
            // ConvertToRGB returns a packed int that Color.FromArgb reads as ARGB.
            return global::System.Drawing.Color.FromArgb(this.ConvertToRGB((float)pComponent, (float)pComponent2, (float)pComponent3));
        }

        public override int ParseColorInt(params float[] pComponents)
        {
            // Same truncation as ParseColor, returning the packed RGB int without wrapping it in a
            // Color.
            int pComponent = (int)pComponents[0];
            int pComponent2 = (int)pComponents[1];
            int pComponent3 = (int)pComponents[2];
            return this.ConvertToRGB((float)pComponent, (float)pComponent2, (float)pComponent3);
        }

        public override int ParseColorSimpleInt(params int[] pComponents)
        {
            // Integer colour input is not supported by this colour space, so every call throws.
            throw new global::System.InvalidOperationException();
        }
    }
}
