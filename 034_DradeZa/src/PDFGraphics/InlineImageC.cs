using System;
using System.IO;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Properties;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Represents the image data of
    /// a PDFInlineImage.
    /// </summary>
    internal class PDFInlineImageData
    {
        /// <summary>
        /// These markers are the same as in PDFInlineImage, and both parsers depend on them
        /// agreeing.
        /// </summary>
        internal static byte[] BEGIN_MARK = PDFUtil.StrToByte("BI");
        internal static byte[] DATA_MARK = PDFUtil.StrToByte("ID");
        internal static byte[] END_MARK = PDFUtil.StrToByte("EI");

        private PDFBlockStream m_oDictBlock;
        private PDFBlockStream m_oStreamBlock;

        public PDFBlockStream DictBlock { get { return m_oDictBlock; } }
        public PDFBlockStream StreamBlock { get { return m_oStreamBlock; } }

        /// <summary>
        /// Parses an inline image, the PDFBlockStream
        /// should be positioned after the Inline Image
        /// Begin mark "BI".
        /// </summary>
        /// <param name="pData">
        /// The Reader Data block.
        /// </param>
        public PDFInlineImageData(PDFBlockStream pData)
        {
            // The dictionary runs from the current position up to "ID". The data starts one
            // whitespace byte after "ID", hence the +1 in the data sub-block offset.
            int iPos = (int)pData.Position;

            int iDataPos = pData.IndexOf(DATA_MARK, iPos);
            int iEndDataPos = iDataPos;
            // Holds the last "EI" that had no confirmed terminator. It is used as the end when no
            // later "EI" exists.
            int iBestEndDataPos = -1;

            // An "EI" starting at this index is the last two bytes of the block, so there is
            // nothing after it to inspect.
            int iLengthMinus2 = (int)pData.Length - 2;

            // Read the dictionary 
            m_oDictBlock = pData.SubBlockCopy(iPos, iDataPos - iPos);

            // There has been issues when finding EI
            // Possibly because the data there are
            // several occurances of "EI" in binary data

            while (true)
            {
                // We did not find either "EI" or any 
                // occurance of  "EI ", "EI Q", "EI\n", "EI\r"
                if (iEndDataPos == -1)
                {
                    // is an "EI" mark. (iBestEndDataPos > -1), Use it.
                    if (iBestEndDataPos != -1)
                    {
                        iEndDataPos = iBestEndDataPos;
                        break;
                    }
                    // No "EI" found. caput
                    else
                    {
                        // Moving Position to the end means the caller does not re-read the broken
                        // image.
                        pData.Position = pData.Count;
                        throw new ArgumentOutOfRangeException("pData", Resources.ErrMsgPDFInLineImageErrorProcessingData);
                    }
                }

                // Try find the first occurance of "EI "
                iEndDataPos = pData.IndexOf(END_MARK, iEndDataPos + 1);
                if (iEndDataPos > 0)
                {
                    // This must be the end of the document.
                    if (iEndDataPos == iLengthMinus2)
                    {
                        // At the end of the block the data is taken without further checks, and
                        // Position lands exactly on Length.
                        m_oStreamBlock = pData.SubBlockCopy(iDataPos + DATA_MARK.Length + 1, iEndDataPos - iDataPos - DATA_MARK.Length - 1);
                        pData.Position = iEndDataPos + END_MARK.Length;
                        return;
                    }

                    bool bFound = false;

                    // Binary data may contain "EI". A match is accepted only when space, LF or CR
                    // follows it, and either a line break precedes it or a "Q" follows after
                    // whitespace, itself followed by whitespace or the end of the block.
                    byte bChar = pData[iEndDataPos + END_MARK.Length];
                    switch (bChar)
                    {
                        case 0x20: // " ": // 32
                        case 0x0A: // "\n": // 10
                        case 0x0D: // "\r": // 13
                            {
                                byte bPreChar = pData[iEndDataPos - 1];
                                if (bPreChar == 0x0A || bPreChar == 0x0D)
                                {
                                    bFound = true;
                                }
                                else
                                {
                                    iPos = iEndDataPos + END_MARK.Length;

                                    // Skip the white spaces
                                    while (pData.Count > iPos + 1 && PDFObject.IsWhiteSpace(pData[iPos]))
                                        ++iPos;

                                    if (pData[iPos] == 0x51) // "Q"
                                    {
                                        // Verify that the next char is a space as well.
                                        if (pData.Count <= iPos + 1 || PDFObject.IsWhiteSpace(pData[iPos + 1]))
                                        {
                                            bFound = true;
                                        }
                                    }
                                }
                                break;
                            }
                        default:
                            break;
                    }

                    // We found the end tag
                    if (bFound)
                    {
                        break;
                    }
                    else
                    {
                        // The match is unconfirmed, so remember it and search again from the next
                        // byte.
                        iBestEndDataPos = iEndDataPos;
                        continue;
                    }

                }

            }

            // Create the stream block
            m_oStreamBlock = pData.SubBlockCopy(iDataPos + DATA_MARK.Length + 1, iEndDataPos - iDataPos - DATA_MARK.Length - 1);
            // The +1 skips the whitespace byte after "EI".
            pData.Position = iEndDataPos + END_MARK.Length + 1;
        }
    }

    /// <summary>
    /// Represents an Inline Image.
    /// </summary>
    internal class PDFInlineImage : PDFImage, IDisposable
    {
        internal static byte[] BEGIN_MARK = PDFUtil.StrToByte("BI");
        internal static byte[] DATA_MARK = PDFUtil.StrToByte("ID");
        internal static byte[] END_MARK = PDFUtil.StrToByte("EI");

        /// <summary>
        /// Parses an inline image, the PDFBlockStream
        /// should be positioned after the Inline Image
        /// Begin mark "BI".
        /// </summary>
        /// <param name="pDocObj">
        /// The parent DocObject.
        /// </param>
        /// <param name="pData">
        /// The Reader Data block.
        /// </param>
        public PDFInlineImage(DocObject pDocObj, PDFBlockStream pData)
            : base(pDocObj)
        {
            // Same search as PDFInlineImageData, except the "Q" check looks only at the byte two
            // after "EI", without skipping whitespace. The blocks come from SubBlock rather than
            // SubBlockCopy.
            int iPos = (int)pData.Position;
            int iDataPos = pData.IndexOf(DATA_MARK, iPos);
            int iEndDataPos = iDataPos;
            int iBestEndDataPos = -1;

            while (true)
            {
                // We did not find either "EI" or any 
                // occurance of  "EI ", "EI Q", "EI\n", "EI\r"
                if (iEndDataPos == -1)
                {
                    // is an "EI" mark. (iBestEndDataPos > -1), Use it.
                    if (iBestEndDataPos != -1)
                    {
                        iEndDataPos = iBestEndDataPos;
                        break;
                    }
                    // No "EI" found. caput
                    else
                    {
                        pData.Position = pData.Count;
                        throw new ArgumentOutOfRangeException("pData", Resources.ErrMsgPDFInLineImageErrorProcessingData);
                    }
                }

                // Try find "EI "
                iEndDataPos = pData.IndexOf(END_MARK, iEndDataPos + 1);
                if (iEndDataPos > 0)
                {
                    // An "EI" in the last two bytes of the block is taken, since no byte follows
                    // it to test.
                    if (iEndDataPos + END_MARK.Length >= pData.Count)
                    {
                        break;
                    }

                    byte bChar = pData[iEndDataPos + END_MARK.Length];

                    bool bFound = false;

                    switch (bChar)
                    {
                        case 0x20: // " ": // 32
                        case 0x0A: // "\n": // 10
                        case 0x0D: // "\r": // 13
                            {
                                byte bPreChar = pData[iEndDataPos - 1];
                                if (bPreChar == 0x0A || bPreChar == 0x0D)
                                {
                                    bFound = true;
                                }
                                else if (pData.Count > iEndDataPos + END_MARK.Length + 1 && pData[iEndDataPos + END_MARK.Length + 1] == 0x51) // 'Q'
                                {
                                    bFound = true;
                                }
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }

                    // We found the end tag
                    if (bFound)
                    {
                        break;
                    }
                    else
                    {
                        // The match is unconfirmed, so keep it as the fallback and look further.
                        iBestEndDataPos = iEndDataPos;
                        continue;
                    }

                }

            }

            PDFBlockStream oDictBlock = pData.SubBlock(iPos, iDataPos - iPos);
            PDFBlockStream oStreamBlock = pData.SubBlock(iDataPos + DATA_MARK.Length + 1, iEndDataPos - iDataPos - DATA_MARK.Length - 1);
            m_oStream = PDFStream.ParseDataInline(oDictBlock, oStreamBlock);

            // The +1 skips the whitespace byte after "EI".
            pData.Position = Math.Min(iEndDataPos + END_MARK.Length + 1, pData.Count);
        }

        public PDFInlineImage(DocObject pDocObj, PDFInlineImageData pPDFInlineImageData)
            : base(pDocObj)
        {
            m_oStream = PDFStream.ParseDataInline(pPDFInlineImageData.DictBlock, pPDFInlineImageData.StreamBlock);
        }

        public override bool Interpolate
        {
            get
            {
                // "I" is resolved through the document, so an indirect value also works. A missing
                // key means false.
                return m_oStream.ContainsKey("I") && (m_oDoc.GetXRefItem(m_oStream["I"]) as PDFBool).Value;
            }
            set
            {
                // False is stored by removing the key, which relies on the default.
                if (value)
                {
                    m_oStream["I"] = new PDFBool(value);
                }
                else
                {
                    m_oStream.Remove("I");
                }
            }
        }

        /// <summary>
        /// Writes "BI", the dictionary, "ID", the data and "EI" with CR separators. A CR is added
        /// before "EI" only when the data does not already end in a line break, so the reader's
        /// preceding-line-break check accepts this "EI".
        /// </summary>
        internal void ToPDFStream(Stream pStream)
        {
            pStream.WriteByte((byte)'B'); // "BI"
            pStream.WriteByte((byte)'I');
            pStream.WriteByte((byte)'\r');

            m_oStream.ToPDFStream(m_oDoc, pStream, false);

            pStream.WriteByte((byte)'\r');
            pStream.WriteByte((byte)'I');
            pStream.WriteByte((byte)'D');
            pStream.WriteByte((byte)'\r');

            m_oStream.DataBlock.ToPDFStream(pStream);

            switch (m_oStream.DataBlock[(int)m_oStream.DataBlock.Length - 1])
            {
                case 0x0A:
                case 0x0D:
                    break;
                default:
                    pStream.WriteByte((byte)'\r');
                    break;
            }

            pStream.WriteByte((byte)'E');
            pStream.WriteByte((byte)'I');
            pStream.WriteByte((byte)'\r');
        }

        /// <summary>
        /// A missing colour space counts as gray, so an image mask can be kept.
        /// </summary>
        private bool IsColorSpaceGrayOrEmpty(PDFObject pColorSpace)
        {
            if (pColorSpace == null)
                return true;
            return AColorSpace.IsGrayScale(m_oDoc, pColorSpace);
        }
        public override void SetImage(PDFBitmap pPDFBitmap, PDFName pName, ImageTypeEnum pImageType, bool pIsMask)
        {
            SetImage(pPDFBitmap, pName, pImageType, pIsMask, false);
        }
        /// <summary>
        /// Images under 400 pixels (e.g. 19×21 = 399) keep the existing dictionary and are written
        /// as plain bitmaps. Larger images rebuild the dictionary from scratch.
        /// </summary>
        public override void SetImage(PDFBitmap pPDFBitmap, PDFName pName, ImageTypeEnum pImageType, bool pIsMask, bool pMonoReverse)
        {
            // Small images are added in the uncompressed form.
            if (pPDFBitmap.Width * pPDFBitmap.Height < 400)
            {
                m_eImageType = ImageTypeEnum.Bitmap;
                m_iWidth = pPDFBitmap.Width;
                m_iHeight = pPDFBitmap.Height;

                // Remove "Decode" it may be invalid. e.g. CMYK
                m_oStream.Remove("D");

                m_oStream["W"] = new PDFNumberInt(m_iWidth);
                m_oStream["H"] = new PDFNumberInt(m_iHeight);

                if (pPDFBitmap.IsGrayScale())
                {
                    m_oStream[KEY_COLOR_SPACE_INLINE] = new PDFName("G", false);
                    m_oStream[KEY_BITS_PER_COMPONENT_INLINE] = new PDFNumberInt(8);
                }
                else if (pPDFBitmap.IsBlackAndWhite())
                {
                    m_oStream[KEY_COLOR_SPACE_INLINE] = new PDFName("G", false);
                    m_oStream[KEY_BITS_PER_COMPONENT_INLINE] = new PDFNumberInt(1);
                }
                else if (pPDFBitmap.PDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed)
                {
                    // One-bit indexed images keep their palette as an Indexed RGB space with hival
                    // 1, i.e. two entries, given as a hex string.
                    PDFArray oArray = new PDFArray();
                    oArray.Add(new PDFName("I", false));
                    oArray.Add(new PDFName("RGB", false));
                    oArray.Add(1);
                    oArray.Add(new PDFString(pPDFBitmap.PaletteEntriesAsString, PDFStringEncodeEnum.HEX));

                    m_oStream[KEY_COLOR_SPACE_INLINE] = oArray;
                    m_oStream[KEY_BITS_PER_COMPONENT_INLINE] = new PDFNumberInt(1);
                }
                else
                {
                    // Eight-bit indexed data is widened to ARGB so it can be written as 8-bit RGB.
                    if (pPDFBitmap.PDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed)
                    {
                        pPDFBitmap.ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
                    }

                    m_oStream[KEY_COLOR_SPACE_INLINE] = new PDFName("RGB", false);
                    m_oStream[KEY_BITS_PER_COMPONENT_INLINE] = new PDFNumberInt(8);
                }

                // An image mask is kept only when the colour space is gray or missing, bits per
                // component is 1 and there is no Mask entry. Otherwise both mask keys are dropped.
                if (m_oStream[KEY_IMAGE_MASK_INLINE] != null || m_oStream[KEY_IMAGE_MASK] != null)
                {
                    if (!IsColorSpaceGrayOrEmpty(m_oStream[KEY_COLOR_SPACE_INLINE]) || !m_oStream[KEY_BITS_PER_COMPONENT_INLINE].CompareData(new PDFNumberInt(1)) || m_oStream[KEY_MASK] != null)
                    {
                        m_oStream.Remove(KEY_IMAGE_MASK_INLINE);
                        m_oStream.Remove(KEY_IMAGE_MASK);
                    }
                }

                // Under 100 pixels (e.g. 9×11 = 99) the data is left unfiltered. From 100 to 399
                // pixels it uses Flate.
                if (m_iWidth * m_iHeight < 100)
                {
                    m_oStream.SetFilter(PDFStream.FilterEnum.NONE, null);
                }
                else
                {
                    m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_SHORT, null);
                }
                m_oStream.Compress(m_oDoc, pPDFBitmap);
                // Length is dropped after compressing, because the inline form is delimited by ID
                // and EI.
                m_oStream.Remove("Length");
                return;
            }

            PDFStream oOldStream = m_oStream.Clone() as PDFStream;
            ImageTypeEnum eOldImageType = m_eImageType;
            int iOldWidth = m_iWidth, iOldHeight = m_iHeight;
            try
            {
                m_eImageType = pImageType;
                m_iWidth = pPDFBitmap.Width;
                m_iHeight = pPDFBitmap.Height;

                m_oStream.Clear();
                m_oStream["W"] = new PDFNumberInt(m_iWidth); ;
                m_oStream["H"] = new PDFNumberInt(m_iHeight); ;
                // The default depth is 1 for mono and 8 otherwise. The cases below may override
                // it.
                m_oStream[KEY_BITS_PER_COMPONENT_INLINE] = new PDFNumberInt(pImageType == ImageTypeEnum.BitmapMono ? 1 : 8);

                m_oStream.Remove("D"); // Remove "Decode" it may be invalid. e.g. CMYK

                switch (pImageType)
                {
                    case ImageTypeEnum.JPEG:
                    case ImageTypeEnum.JPEG2000:
                        {
                            // One-bit images are widened to 8-bit indexed before DCT encoding,
                            // which is given 8 bits per component.
                            if (pPDFBitmap.PDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed)
                            {
                                pPDFBitmap.ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed);
                            }

                            if (pPDFBitmap.IsGrayScale())
                            {
                                m_oStream[KEY_COLOR_SPACE_INLINE] = new PDFName("G", false);
                            }
                            else
                            {
                                m_oStream[KEY_COLOR_SPACE_INLINE] = new PDFName("RGB", false);
                            }
                            m_oStream[KEY_BITS_PER_COMPONENT_INLINE] = new PDFNumberInt(8);
                            m_oStream.SetFilter(PDFStream.FilterEnum.DCT_SHORT, null);
                            break;
                        }
                    case ImageTypeEnum.BitmapMono:
                    case ImageTypeEnum.JBIG2:
                        {
                            if (pIsMask)
                            {
                                m_oStream[KEY_IMAGE_MASK_INLINE] = new PDFBool(true);
                            }

                            // Mono, 1bit depth
                            m_oStream[KEY_COLOR_SPACE_INLINE] = new PDFName("G", false);
                            // CCITT parameters are set only when both dimensions exceed 1. A mono
                            // image one pixel wide or tall gets no filter from this case.
                            if (pPDFBitmap.Width > 1 && pPDFBitmap.Height > 1)
                            {
                                PDFDictionary oParms = new PDFDictionary();

                                // K = -1 selects pure two-dimensional (Group 4) encoding, per the
                                // notes below.
                                oParms["K"] = new PDFNumberInt(-1);

                                oParms["Columns"] = new PDFNumberInt(pPDFBitmap.Width);
                                //Tag DictItemName Tag Meaning
                                //K integer Indicates the encoding scheme used:
                                //< 0 Pure two-dimensional encoding (Group 4)
                                //= 0 Pure one-dimensional encoding (Group 3, 1-D)
                                //> 0 Mixed one- and two-dimensional encoding (Group 3, 2-D) 
                                //In a mixed 2-D encoding (K > 0), the encoding of a line may be either 1-D or 2-D. 
                                //In a 2-D encoding, the actual pattern used is indicated by a 1-bit prefix on each line: 1 for 2-D encoding, 0 for 1-D. 
                                //
                                //Columns integer Width of the image in pixels. If the value is not a multiple of 8, the width of the unencoded image shall be adjusted to the next multiple of 8 before encoding and then cropped back to the specified width after decoding.
                                //Default value 1728, the default width for a letter-size page at 200 dpi.

                                m_oStream.SetFilter(PDFStream.FilterEnum.CCITT_FAX_SHORT, oParms);
                            }
                            break;
                        }
                    case ImageTypeEnum.Bitmap:
                    case ImageTypeEnum.Bitmap_TIFF:
                    case ImageTypeEnum.Bitmap_PNG:
                    case ImageTypeEnum.Bitmap_ZIP:
                        {
                            PDFDictionary oParms = new PDFDictionary();

                            if (pPDFBitmap.IsGrayScale())
                            {
                                m_oStream[KEY_COLOR_SPACE_INLINE] = new PDFName("G", false);
                                m_oStream[KEY_BITS_PER_COMPONENT_INLINE] = new PDFNumberInt(8);
                                oParms["Colors"] = new PDFNumberInt(1);
                            }
                            else if (pPDFBitmap.IsBlackAndWhite())
                            {
                                // Black-and-white bitmaps jump to the mono case and get 1-bit
                                // CCITT encoding instead of Flate.
                                m_oStream[KEY_BITS_PER_COMPONENT_INLINE] = new PDFNumberInt(1);
                                goto case ImageTypeEnum.BitmapMono;
                            }
                            else
                            {
                                if (pPDFBitmap.PDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed)
                                {
                                    pPDFBitmap.ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
                                }

                                m_oStream[KEY_COLOR_SPACE_INLINE] = new PDFName("RGB", false);
                                m_oStream[KEY_BITS_PER_COMPONENT_INLINE] = new PDFNumberInt(8);
                                oParms["Colors"] = new PDFNumberInt(3);
                            }

                            if (m_oStream[KEY_IMAGE_MASK_INLINE] != null || m_oStream[KEY_IMAGE_MASK] != null)
                            {
                                if (!IsColorSpaceGrayOrEmpty(m_oStream[KEY_COLOR_SPACE_INLINE]) || !m_oStream[KEY_BITS_PER_COMPONENT_INLINE].CompareData(new PDFNumberInt(1)) || m_oStream[KEY_MASK] != null)
                                {
                                    m_oStream.Remove(KEY_IMAGE_MASK_INLINE);
                                    m_oStream.Remove(KEY_IMAGE_MASK);
                                }
                            }

                            // Predictor 15 selects PNG prediction. Colors and Columns must match
                            // the pixel data so that decoding rebuilds the rows correctly.
                            oParms["Predictor"] = new PDFNumberInt(15);
                            // default 1

                            oParms["Columns"] = new PDFNumberInt(pPDFBitmap.Width);
                            //Tag DictItemName Tag Meaning
                            //Predictor integer Code that selects the predictor algorithm, if any. Table 
                            //10 on page 71 gives the possible values. 
                            //If the value of the Predictor parameter is less than 10, whether the predictor is
                            //actually used depends on that value; the default value (1) prescribes that no predictor is to be used.
                            //Default value: 1 (no prediction). 
                            //
                            //Colors integer Number of interleaved color components per sample. Valid values are 1 through 4 (PDF 1.0), or 1 through 32 (PDF 1.2 and later). 
                            //Default value: 1.
                            //
                            //BitsPerComponent integer Number of bits per color component in the decoded image. 
                            //Valid values are 1, 2, 4, 8, and 16 (PDF 1.0); and 1 and 8 (PDF 1.2). 
                            //Default value: 8. 
                            //If the value of the Predictor parameter selects the TIFF predictor, only 8-bit components are valid until PDF 1.4. The PNG predictor supports all values.
                            //Starting with PDF 1.4, 16-bit components are also valid for TIFF; however, not all PDF viewers are required to decode 16-bit TIFF data. 
                            //
                            //Columns integer Number of columns (samples) in each row. 
                            //Default value: 1

                            m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_SHORT, oParms);
                            break;
                        }
                }

                m_oStream.Compress(m_oDoc, pPDFBitmap);
                m_oStream.Remove("Length");
            }
            catch (Exception oEx)
            {
                // Failures are reported and swallowed. The dictionary as it was before the call is
                // put back, so a part-built one is never written.
                m_oStream = oOldStream;
                m_eImageType = eOldImageType;
                m_iWidth = iOldWidth;
                m_iHeight = iOldHeight;
                PDFUtil.Report.Err(oEx, "Inline.SetImage() Threw Exception");
            }
        }


        /// <summary>
        /// Only drops references; nothing is closed here.
        /// </summary>
        public void Dispose()
        {
            m_oStream = null;
            m_oDoc = null;
        }

    }
}
