/*
 * Splits a PDF inline image into its dictionary bytes and its pixel data, builds an image stream
 * from them, writes that stream back out in BI/ID/EI form, and can refill it from a drawing image.
 * Both scanners start at the block's current Position, find the "ID" marker, then search forward
 * for an "EI" that passes delimiter tests. Each EI that fails the tests is kept as a fallback in
 * case no later one passes. The block's Position is left just past the accepted EI.
 * PDFInlineImageData only holds the two sub-blocks, and PDFInlineImage turns such blocks into
 * m_oStream through PDFStream.ParseDataInline. SetImage rebuilds the dictionary keys and
 * compressed data from an ADrawImage, with filters chosen by image size and image type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Utilities;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.Flattening;
using DradeZa.Security;
using DradeZa.PDFTypes;
using Mirilix.Properties;
using DradeZa.Util;

namespace DradeZa.PDFGraphics
{
    internal class PDFInlineImageData
    {
        /// <summary>
        /// Byte forms of the inline image operators; the scans below search for ID and EI.
        /// </summary>
        internal static byte[] BEGIN_INLINE = PDFUtil.StrToByte("BI");
        internal static byte[] ID = PDFUtil.StrToByte("ID");
        internal static byte[] EI = PDFUtil.StrToByte("EI");

        private PDFBlock m_oStreamDict;
        private PDFBlock m_oStreamData;

        public PDFBlock DictBlock
        {
            get { return m_oStreamDict; }
        }

        public PDFBlock StreamBlock
        {
            get { return m_oStreamData; }
        }

        /// <summary>
        /// Collect raw PDF data in this block format into dictionary and stream blocks for a stream object
        /// </summary>
        /// <param name="pData">The raw data block</param>
        public PDFInlineImageData(PDFBlock pData)
        {
            // The dictionary starts at the block's current Position, and iEI is the index of the
            // "ID" marker. When no ID is found, iEI is -1, so the first pass of the loop takes the
            // throw branch.
            int iID = (int)pData.Position;
            int iEI = pData.IndexOf(ID, iID);

            //Get  all stream data.
            int iStreamEnd = iEI;
            // Index of the last EI that failed the delimiter tests, or -1; used when the search
            // runs out of EI matches.
            int iStreamPotential = -1;

            // An EI at this index fills the last two bytes of the block, so it is accepted with no
            // check of the bytes around it.
            int iEnd = (int)pData.Length - 2;

            while (true)
            {
                // No further EI exists: fall back to the last rejected candidate, or fail if there
                // never was one.
                if (iStreamEnd == -1)
                {
                    if (iStreamPotential != -1)
                    {
                        iStreamEnd = iStreamPotential;
                        break;
                    }
                    else
                    {
                        // Position is moved to the end of the block before throwing, so the block
                        // is left fully consumed.
                        pData.Position = pData.Count;
                        throw new ArgumentOutOfRangeException("pData", Resources.ErrMsgPDFInLineImageErrorProcessingData);
                    }
                }
                // Each search starts one byte past the previous candidate, or past the ID index on
                // the first pass.
                iStreamEnd = pData.IndexOf(EI, iStreamEnd + 1);
                if (iStreamEnd > 0)
                {
                    // EI ends the block: the data runs up to it and Position lands just past it,
                    // two bytes on, because no separator byte follows.
                    if (iStreamEnd == iEnd)
                    {
                        m_oStreamDict = pData.SubBlockCopy(iID, iEI - iID);
                        m_oStreamData = pData.SubBlockCopy(iEI + 3, iStreamEnd - iEI - 3);
                        pData.Position = iStreamEnd + 2;

                        return;
                    }
                    bool seen = false;
                    // The byte after EI must be LF, CR or space before the candidate is considered
                    // at all.
                    byte iEINextCh = pData[iStreamEnd + 2];
                    if (iEINextCh == (byte)'\x0a' || iEINextCh == (byte)'\x0d' || iEINextCh == (byte)' ')
                    {
                        // A NUL, LF or CR just before EI accepts it at once; any other byte needs
                        // the 'Q' test below.
                        byte iEIPrevCh = pData[iStreamEnd - 1];
                        if (iEIPrevCh == (byte)'\x00' || iEIPrevCh == (byte)'\x0A' || iEIPrevCh == (byte)'\x0D')
                        {
                            seen = true;
                        }
                        else
                        {
                            //HACK to remove extra space that might be there for the PDF64 files 
                            int i;
                            // Skips the whitespace after EI while at least one more byte follows,
                            // so i stops on the first byte after it, or on the block's last byte.
                            // For example, "EI  Q\n" stops with i on the Q.
                            for (i = 2; pData.Count > iStreamEnd + i + 1 && PDFObject.IsWhiteSpace(pData[iStreamEnd + i]); i++) ;

                            // A 'Q' after the whitespace accepts the EI if the Q is followed by
                            // NUL, LF, CR or space, or if the Q is the block's last byte.
                            if (pData[iStreamEnd + i] == (byte)'Q')
                            {
                                if (pData.Length > iStreamEnd + i + 1)
                                {
                                    switch(pData[iStreamEnd + i + 1])
                                    {
                                        case (byte)'\x00':
                                        case (byte)'\x0A':
                                        case (byte)'\x0D':
                                        case (byte)' ':
                                            {
                                                seen = true;
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    seen = true;
                                }
                            }
                        }
                    }

                    if (seen)
                    {
                        break;
                    }
                    else
                    {
                        // Rejected, so remember it as the fallback and keep searching further on.
                        iStreamPotential = iStreamEnd;
                    }
                }
            }
            // The data starts three bytes after the ID index, which skips "ID" and one separator
            // byte. For example, with ID at 40 and EI at 100 the data is bytes 43 to 99, a length
            // of 57.
            m_oStreamDict = pData.SubBlockCopy(iID, iEI - iID);
            m_oStreamData = pData.SubBlockCopy(iEI + 3, iStreamEnd - iEI - 3);
            // Skips EI plus the whitespace byte that was tested after it.
            pData.Position = iStreamEnd + 3;
        }
    }

    /// <summary>
    /// An image whose dictionary and data are stored in the content stream itself. m_oStream and
    /// m_oDoc come from PDFImage.
    /// </summary>
    internal class PDFInlineImage : PDFImage, IDisposable
    {
        internal static byte[] BEGIN_INLINE = PDFUtil.StrToByte("BI");
        internal static byte[] ID = PDFUtil.StrToByte("ID");
        internal static byte[] EI = PDFUtil.StrToByte("EI");

        /// <summary>
        /// Collect raw PDF data in this block format into dictionary and stream blocks for a stream object
        /// </summary>
        /// <param name="pData">The raw data block</param>
        public PDFInlineImage(Page pPage, DocObject pDocObj, PDFBlock pData)
            :base(pPage, pDocObj)
        {
            // Same EI scan as PDFInlineImageData, but with stricter delimiter rules.
            int iID = (int)pData.Position;
            // Unlike PDFInlineImageData, only LF or CR before EI accepts it outright. Otherwise a
            // 'Q' must sit exactly three bytes past the EI index, which means after a single
            // separator byte, and nothing is checked after that Q.
            int iEI = pData.IndexOf(ID, iID);

            //Get  all stream data.
            int iStreamEnd = iEI;
            int iStreamPotential = -1;

            while (true)
            {
                if (iStreamEnd == -1)
                {
                    if (iStreamPotential != -1)
                    {
                        iStreamEnd = iStreamPotential;
                        break;
                    }
                    else
                    {
                        pData.Position = pData.Count;
                        throw new ArgumentOutOfRangeException("pData", Resources.ErrMsgPDFInLineImageErrorProcessingData);
                    }
                }

                iStreamEnd = pData.IndexOf(EI, iStreamEnd + 1);
                if (iStreamEnd > 0)
                {
                    bool seen = false;
                    // An EI in the last two bytes of the block is accepted, since no byte follows
                    // it to test.
                    if (iStreamEnd + 2 >= pData.Count)
                    {
                        break;
                    }
                    byte iEINextCh = pData[iStreamEnd + 2];
                    if (iEINextCh == (byte)'\x0a' || iEINextCh == (byte)'\x0d' || iEINextCh == (byte)' ')
                    {
                        byte iEIPrevCh = pData[iStreamEnd - 1];
                        if ((iEIPrevCh == (byte)'\x0A' || iEIPrevCh == (byte)'\x0D'))
                        {
                            seen = true;
                        }
                        else
                        {
                            if (pData.Count > iStreamEnd + 3)
                            {
                                if (pData[iStreamEnd + 3] == (byte)'Q')
                                {
                                    seen = true;
                                }
                            }
                        }
                    }

                    if (seen)
                    {
                        break;
                    }
                    else
                    {
                        iStreamPotential = iStreamEnd;
                    }
                }
            }
            // The split is the same as in PDFInlineImageData: the dictionary runs from the
            // starting Position to ID, and the data from three bytes past ID up to EI.
            PDFBlock oStreamDict = pData.SubBlock(iID, iEI - iID);
            PDFBlock oStreamData = pData.SubBlock(iEI + 3, iStreamEnd - iEI - 3);

            m_oStream = PDFStream.ParseDataInline(oStreamDict, oStreamData);

            // When an EI is accepted at the very end of the block, iStreamEnd + 3 is past Count,
            // so Position is clamped to Count.
            pData.Position = Math.Min(iStreamEnd + 3, pData.Count);
        }

        /// <summary>
        /// Collect raw PDF data in this block format into dictionary and stream blocks for a stream object
        /// </summary>
        /// <param name="pData">The raw data block</param>
        public PDFInlineImage(Page pPage, DocObject pDocObj, PDFInlineImageData pPDFInlineImageData)
            : base(pPage, pDocObj)
        {
            // Uses blocks already split by PDFInlineImageData, so no scanning is done here.
            m_oStream = PDFStream.ParseDataInline(pPDFInlineImageData.DictBlock, pPDFInlineImageData.StreamBlock);
        }

        public override bool Interpolate
        {
            get
            {
                // A missing "I" key reads as false. A present key is resolved through the document
                // and cast to PDFBool.
                return (m_oStream.ContainsKey("I") && ((PDFBool)m_oDoc.Resolve(m_oStream["I"])).Value);
            }
            set
            {
                // Only true is stored; false is expressed by removing the key, which the getter
                // reads as false.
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
        /// Writes BI, the dictionary, ID, one CR, the raw data and EI, with each token ended by CR.
        /// The single CR after ID is the one separator byte that the parsers skip at ID + 3.
        /// </summary>
        internal void WritePDF(Stream pStream)
        {
            pStream.WriteByte((byte)'B');
            pStream.WriteByte((byte)'I');
            pStream.WriteByte((byte)'\r');

            m_oStream.ToPDFStream(m_oDoc, pStream, false);

            pStream.WriteByte((byte)'\r');
            pStream.WriteByte((byte)'I');
            pStream.WriteByte((byte)'D');
            pStream.WriteByte((byte)'\r');
            m_oStream.Stream.WriteTo(pStream);

            // Adds a CR before EI unless the data already ends in LF or CR, so EI is always
            // preceded by the line end that the parsers accept as a delimiter.
            switch (m_oStream.Stream[(int)m_oStream.Stream.Length - 1])
            {
                case (byte)'\n':
                case (byte)'\r':
                    break;
                default:
                    pStream.WriteByte((byte)'\r');
                    break;
            }
            pStream.WriteByte((byte)'E');
            pStream.WriteByte((byte)'I');
            pStream.WriteByte((byte)'\r');
        }

        #region Setters
        public override void SetImage(ADrawImage pDrawImage, PDFName pName, ImageTypeEnum pImageType, bool pIsMask)
        {
            // Delegates with pMonoReverse set to false.
            this.SetImage(pDrawImage, pName, pImageType, pIsMask, false);
        }

        public override void SetImage(ADrawImage pDrawImage, PDFName pName, ImageTypeEnum pImageType, bool pIsMask, bool pMonoReverse)
        {
            // "Tiny" means fewer than 400 pixels: 19×21 = 399 is tiny, and 20×20 = 400 is not.
            bool bIsTinyImage = pDrawImage.Width * pDrawImage.Height < 400;

            if (bIsTinyImage)
            {
                // Tiny images are always stored as Bitmap whatever pImageType says. Keys the
                // dictionary already holds are kept here, because unlike the other branch it is
                // not cleared.
                m_eImageType = ImageTypeEnum.Bitmap;
                m_iWidth = pDrawImage.Width;
                m_iHeight = pDrawImage.Height;
                m_oStream.Remove("D");

                m_oStream["W"] = new PDFNumber(m_iWidth);
                m_oStream["H"] = new PDFNumber(m_iHeight);
                // Grayscale is tested before monochrome, so an image reporting both gets 8 bits
                // per component.
                if (pDrawImage.IsGrayScale())
                {
                    m_oStream["CS"] = new PDFName("G");
                    m_oStream["BPC"] = new PDFNumber(8);
                }
                else if (pDrawImage.IsMonochrome())
                {
                    m_oStream["CS"] = new PDFName("G");
                    m_oStream["BPC"] = new PDFNumber(1);
                }
                else
                {
                    m_oStream["CS"] = new PDFName("RGB");
                    m_oStream["BPC"] = new PDFNumber(8);
                }

                // Below 100 pixels the data is stored unfiltered, otherwise Flate is used. A 10×10
                // image is exactly 100 pixels and so gets Flate.
                if (m_iWidth * m_iHeight < 100)
                    m_oStream.SetFilter(PDFStream.FilterEnum.NONE, null);
                else
                    m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_SHORT, null);
                // Compress writes the pixel data through the chosen filter. Length is removed
                // afterwards, so the inline dictionary is written without it.
                m_oStream.Compress(m_oDoc, pDrawImage);
                m_oStream.Remove("Length");
            }
            else
            {
                // Copy of the current dictionary and data, put back by the catch block if any step
                // below throws.
                PDFStream oOldStream = m_oStream.Clone() as PDFStream;
                try
                {
                    m_eImageType = pImageType;
                    m_iWidth = pDrawImage.Width;
                    m_iHeight = pDrawImage.Height;

                    // Every previous key is dropped so the new image's keys start from nothing.
                    m_oStream.Clear();
                    m_oStream["W"] = new PDFNumber(m_iWidth);
                    m_oStream["H"] = new PDFNumber(m_iHeight);

                    // Default bit depth: 1 for BitmapMono and 8 for every other type. The branches
                    // below may overwrite it.
                    m_oStream["BPC"] = new PDFNumber(pImageType == ImageTypeEnum.BitmapMono ? 1 : 8);
                    m_oStream.Remove("D");

                    switch (pImageType)
                    {
                        case ImageTypeEnum.JPEG:
                        case ImageTypeEnum.JPEG2000:
                            {
                                // 1-bit indexed images are widened to 8 bits before DCT encoding,
                                // which then always uses 8 bits per component.
                                if (pDrawImage.PixelFormat == PixelFormat.Format1bppIndexed)
                                {
                                    pDrawImage.ConvertPixelFormat(PixelFormat.Format8bppIndexed);
                                }

                                if (pDrawImage.IsGrayScale())
                                {
                                    m_oStream["CS"] = new PDFName("G");
                                }
                                else
                                {
                                    m_oStream["CS"] = new PDFName("RGB");
                                }
                                m_oStream["BPC"] = new PDFNumber(8);
                                m_oStream.SetFilter(PDFStream.FilterEnum.DCT_SHORT, null);
                                break;
                            }
                        case ImageTypeEnum.JBIG2:
                        case ImageTypeEnum.BitmapMono:
                            {
                                // A mask is flagged with IM true, and the image is described as
                                // one-component gray.
                                if (pIsMask)
                                {
                                    m_oStream["IM"] = new PDFBool(true);
                                }

                                m_oStream["CS"] = new PDFName("G");

                                //Dont set CCIT filters on tiny images.
                                if (pDrawImage.Width > 1 && pDrawImage.Height > 1)
                                {
                                    // K of -1 selects pure two-dimensional (Group 4) CCITT
                                    // encoding, and Columns gives the row width in pixels. Images
                                    // one pixel wide or high skip this, so no filter is set for
                                    // them.
                                    PDFDictionary oFilterParams = new PDFDictionary();
                                    oFilterParams["K"] = new PDFNumber(-1);
                                    oFilterParams["Columns"] = new PDFNumber(pDrawImage.Width);
                                    m_oStream.SetFilter(PDFStream.FilterEnum.CCITT_FAX_SHORT, oFilterParams);
                                }
                            }
                            break;
                        case ImageTypeEnum.Bitmap:
                        case ImageTypeEnum.Bitmap_TIFF:
                        case ImageTypeEnum.Bitmap_PNG:
                            {
                                // Flate with Predictor 15, the PNG predictor family, needs Colors
                                // and Columns so that rows can be reconstructed: Colors is 1 for
                                // gray and 3 for RGB.
                                PDFDictionary oFilterParams = new PDFDictionary();
                                if (pDrawImage.IsGrayScale())
                                {
                                    m_oStream["CS"] = new PDFName("G");
                                    m_oStream["BPC"] = new PDFNumber(8);
                                    oFilterParams["Colors"] = new PDFNumber(1);
                                }
                                else if (pDrawImage.IsMonochrome())
                                {
                                    // Monochrome bitmaps jump to the BitmapMono branch so they get
                                    // 1-bit CCITT encoding, so BPC is set to 1 first.
                                    m_oStream["BPC"] = new PDFNumber(1);
                                    goto case ImageTypeEnum.BitmapMono;
                                }
                                else
                                {
                                    m_oStream["CS"] = new PDFName("RGB");
                                    m_oStream["BPC"] = new PDFNumber(8);
                                    oFilterParams["Colors"] = new PDFNumber(3);
                                }
                                oFilterParams["Predictor"] = new PDFNumber(15);
                                oFilterParams["Columns"] = new PDFNumber(pDrawImage.Width);
                                m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_SHORT, oFilterParams);
                            }
                            break;        
                    }

                    // Runs for every image type once the keys are set. Length is removed after
                    // compressing, as in the tiny image branch.
                    m_oStream.Compress(m_oDoc, pDrawImage);
                    m_oStream.Remove("Length");
                }
                catch(Exception e)
                {
                    // Errors are reported, and the dictionary as it was before the call is put
                    // back, so a half updated one is never written.
                    m_oStream = oOldStream;
                    // The failure is reported and not rethrown, so callers see the previous image
                    // unchanged.
                    PDFUtil.Report.Err(e, "Inline.SetImage() Threw Exception");
                }
            }
        }
        #endregion

        /// <summary>
        /// Only the references are cleared; nothing is released through them. Any later member that
        /// touches the stream or document finds null.
        /// </summary>
        public void Dispose()
        {
            m_oStream = null;
            m_oDoc = null;
        }
    }
}
