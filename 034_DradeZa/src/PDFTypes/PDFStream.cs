/*
 * Holds one PDF stream object: a dictionary plus the raw, still-encoded bytes that sit between the
 * "stream" and "endstream" keywords. Parse cuts those bytes out of a larger block. ToPDFString,
 * WriteData and ToPDFStream write them back out around the dictionary text, and every member that
 * replaces the data also rewrites the Length entry. DeCompress, GetImageType and the Compress
 * overloads read the filter chain from Filter or the abbreviated F key, and DecodeParms or DP,
 * then run the matching filter classes in array order. TrimToLength, RestoreLength, RebuildLength
 * and CheckRebuildLength keep the Length entry and the data block consistent with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// The dictionary entries live in the inherited m_oData. This class adds the data block, a
    /// cached decoded bitmap, and the bookkeeping needed to trim the data to its declared Length
    /// and later undo that trim.
    /// </summary>
    internal class PDFStream : PDFDictionary
    {
        /// <summary>
        /// No member of this class locks on this object; any synchronisation on it happens outside
        /// the class.
        /// </summary>
        public object SyncRoot = new object();
        /// <summary>
        /// Created fresh for every instance by the initializer, so a Clone starts with an empty
        /// cache rather than sharing this one.
        /// </summary>
        internal RenderableBitmapCache CachedRenderableBitmaps { get; } = new RenderableBitmapCache();

        /// <summary>
        /// Byte forms of the keywords: Parse searches the block for them, and ToPDFStream writes
        /// them without any text encoding.
        /// </summary>
        private static byte[] BEGIN_MARK = PDFUtil.StrToByte(BEGIN_MARK_STREAM_STRING);
        private static byte[] END_MARK = PDFUtil.StrToByte(END_MARK_STREAM_STRING);
        private const string BEGIN_MARK_STREAM_STRING = "stream";
        private const string END_MARK_STREAM_STRING = "endstream";

        /// <summary>
        /// Length has no abbreviated spelling, so every member reads and writes it under this one
        /// key.
        /// </summary>
        internal const String LENGTH_FULLNAME = "Length";
        /// <summary>
        /// Short keys such as DP and F are the abbreviated names used in inline image dictionaries.
        /// Every lookup pairs them with the full name through GetValue, so either spelling is
        /// found.
        /// </summary>
        private const String DECODE_PARAMS = "DP";
        internal const String DECODE_PARAMS_FULLNAME = "DecodeParms";
        private const String FILTER = "F";
        internal const String FILTER_FULLNAME = "Filter";

        /// <summary>
        /// Short filter names as they appear in inline images. JBIG2, JPX and Crypt have only full
        /// names, so the switches below match those three by full name alone.
        /// </summary>
        private const String ASCII_HEX_DECODE = "AHx";
        private const String ASCII_85_DECODE = "A85";
        private const String LZW_DECODE = "LZW";
        private const String FLATE_DECODE = "Fl";
        private const String RUNLENGTH_DECODE = "RL";
        private const String CCITT_FAX_DECODE = "CCF";
        private const String DCT_DECODE = "DCT";


        internal const String ASCII_HEX_DECODE_FULLNAME = "ASCIIHexDecode";
        internal const String ASCII_85_DECODE_FULLNAME = "ASCII85Decode";
        internal const String LZW_DECODE_FULLNAME = "LZWDecode";
        internal const String FLATE_DECODE_FULLNAME = "FlateDecode";
        internal const String RUNLENGTH_DECODE_FULLNAME = "RunLengthDecode";
        internal const String CCITT_FAX_DECODE_FULLNAME = "CCITTFaxDecode";
        internal const String DCT_DECODE_FULLNAME = "DCTDecode";
        internal const String JBIG2_DECODE_FULLNAME = "JBIG2Decode";
        internal const String JPX_DECODE_FULLNAME = "JPXDecode";
        internal const String CRYPT_DECODE_FULLNAME = "Crypt";

        /// <summary>
        /// Owned by this stream: CachedObjectClear disposes it, and Clone gives the copy its own
        /// clone of it.
        /// </summary>
        private PDFBitmap m_oCachedPDFBitmap = null;
        /// <summary>
        /// Encoded bytes exactly as they appear between the keywords. It stays null for streams
        /// built from a dictionary alone until Parse or ParseInLine assigns it.
        /// </summary>
        protected PDFBlockStream m_oDataBlock;
        /// <summary>
        /// -1 means no trim is pending. Otherwise it holds the block length from before
        /// TrimToLength cut the data down to Length, and RestoreLength uses it to undo the cut.
        /// </summary>
        int m_iUntrimLength = -1;

        /// <summary>
        /// SHORT members make SetFilter write the abbreviated key and name, and FULLNAME members
        /// write the full ones. NONE removes both filter keys. SetFilter has a case for every
        /// member.
        /// </summary>
        public enum FilterEnum
        {
            ASCII_HEX_SHORT,
            ASCII_85_SHORT,
            LZW_SHORT,
            FLATE_SHORT,
            RUNLENGTH_SHORT,
            CCITT_FAX_SHORT,
            DCT_SHORT,

            ASCII_HEX_FULLNAME,
            ASCII_85_FULLNAME,
            LZW_FULLNAME,
            FLATE_FULLNAME,
            RUNLENGTH_FULLNAME,
            CCITT_FAX_FULLNAME,
            DCT_FULLNAME,
            JBIG2_FULLNAME,
            JPX_FULLNAME,
            CRYPT_FULLNAME,
            NONE
        }

        /// <summary>
        /// Parse reads pMarker but never assigns it, so the caller's marker is left where it was.
        /// pDict supplies the dictionary that was parsed before the data.
        /// </summary>
        public static PDFStream ParseData(PDFBlockStream pData, ref int pMarker, PDFDictionary pDict)
        {
            PDFStream returnValue = new PDFStream(pDict);
            returnValue.Parse(pData, ref pMarker);
            return returnValue;
        }

        //parse data within a content stream /BI inline image dictionary
        public static PDFStream ParseDataInline(PDFBlockStream pDictData, PDFBlockStream pStreamData)
        {
            // Neither the static nor the instance inline parser adds a Length entry. A later
            // TrimToLength finds none and writes the block's actual length.
            PDFStream retVal = new PDFStream();
            //so the dictionary gets parsed using inline rules (IM = ImageMask, CS = ColorSpace, etc.)
            retVal.ParseInLine(pDictData); 
            // The whole pStreamData block becomes the data, without any keyword search, because
            // inline image data arrives already separated from its dictionary.
            retVal.m_oDataBlock = pStreamData;
            return retVal;
        }

        /// <summary>
        /// Leaves the data block null, which GetSize, ToPDFString and the Trim and Length members
        /// handle as zero bytes of data.
        /// </summary>
        public PDFStream()
        {
            m_iUntrimLength = -1;
            m_oDataBlock = null;
            m_oCachedPDFBitmap = null;
        }

        /// <summary>
        /// Takes the dictionary part from pDict through SetDictionary. The data is expected to come
        /// from a later call to Parse.
        /// </summary>
        public PDFStream(PDFDictionary pDict)
        {
            m_iUntrimLength = -1;
            this.SetDictionary(pDict);
            m_oDataBlock = null;
            m_oCachedPDFBitmap = null;
        }

        /// <summary>
        /// Wraps an existing block and sets Length to that block's size straight away, so the
        /// dictionary and the data agree from the start.
        /// </summary>
        public PDFStream(PDFBlockStream pDataBlock)
        {
            m_iUntrimLength = -1;
            m_oDataBlock = pDataBlock;
            m_oData[LENGTH_FULLNAME] = new PDFNumberInt((int)m_oDataBlock.Length);
            m_oCachedPDFBitmap = null;
        }

        /// <summary>
        /// Copies the dictionary entries through CloneData, then copies the block either shallowly
        /// or fully. m_iUntrimLength is carried over only when a block exists, because it describes
        /// that block. Handlers attached to DataModified and the renderable bitmap cache are not
        /// carried over to the copy.
        /// </summary>
        private PDFObject Clone(bool pFullClone)
        {
            PDFStream oClone = new PDFStream();
            CloneData(oClone);

            // check if we have a data block
            if (m_oDataBlock != null)
            {
                oClone.m_iUntrimLength = m_iUntrimLength;

                // clone/clone full the block
                if (pFullClone)
                    oClone.m_oDataBlock = m_oDataBlock.CloneFull();
                else
                    oClone.m_oDataBlock = m_oDataBlock.Clone();

                // correct the length value if there was no length
                PDFObject oLength = null;
                // Only a Length key that is present but holds null is filled in from the cloned
                // block's length. A Length key that is missing entirely stays missing.
                if (oClone.m_oData.TryGetValue(LENGTH_FULLNAME, out oLength))
                {
                    if (oLength == null)
                    {
                        oClone.m_oData[LENGTH_FULLNAME] = PDFNumber.Create(oClone.m_oDataBlock.Length);
                    }
                }
            }

            if (m_oCachedPDFBitmap != null)
            {
                // The cached bitmap is cloned rather than shared, so disposing it through one
                // stream's CachedObjectClear leaves the other stream's bitmap intact.
                oClone.m_oCachedPDFBitmap = m_oCachedPDFBitmap.Clone();
            }
            return oClone;
        }

        public override PDFObject Clone()
        {
            // Passes false, so the block is copied with PDFBlockStream.Clone rather than
            // CloneFull.
            return Clone(false);
        }

        public override PDFObject CloneFull()
        {
            return Clone(true);
        }

        /// <summary>
        /// Finds the "stream" keyword at or after pMarker and then the line end that follows it.
        /// The data starts one byte after that line end and runs up to the last "endstream" in the
        /// whole of pData, not the first one after the start. For example, with the line end at 7
        /// and endstream at 12, SubBlock(8, 12-7-1) takes 4 bytes. Any newline before endstream
        /// therefore stays in the data, and TrimToLength later deals with it.
        /// </summary>
        public void Parse(PDFBlockStream pData, ref int pMarker)
        {
            try
            {
                int iBMark = pData.IndexOf(BEGIN_MARK, pMarker);
                if (iBMark > -1)
                {
                    // The search for the line end begins just past the keyword. A line end of LF,
                    // allowing CR or space before it, is tried first, and a bare CR is tried only
                    // when no LF is found.
                    int iCheckMarker = iBMark + BEGIN_MARK.Length;
                    //pdf spec says that stream mark has to be followed by CRLF or LF only and never CR only
                    //But there are many pdfs in the wild containing cr only so we failsafe here
                    iBMark = pData.IndexOfAllowChars(PDFUtil.CHAR_LF, iCheckMarker, 4, PDFUtil.CHAR_CR, PDFUtil.CHAR_SPACE);
                    if (iBMark == -1)
                        iBMark = pData.IndexOfAllowChars(PDFUtil.CHAR_CR, iCheckMarker, 4, PDFUtil.CHAR_SPACE);
                }

                // If no keyword or line end is found, the method returns without assigning
                // m_oDataBlock, so a freshly constructed stream keeps a null block.
                if(iBMark == -1)
                    return;

                int iEMark = pData.LastIndexOf(END_MARK);
                // Without an endstream keyword, the data runs to the end of pData.
                if (iEMark == -1)
                    iEMark = (int)pData.Length;

                m_oDataBlock = pData.SubBlock(iBMark + 1, iEMark - iBMark - 1);
            }
            catch (Exception oEx)
            {
                // Exceptions are reported and swallowed. The block keeps whatever value it had
                // before the call.
                PDFUtil.Report.Err(oEx);
                return;
            }
        }

        //parse data within a content stream /BI inline image dictionary
        public void ParseInLine(PDFBlockStream pDictData, PDFBlockStream pDataStream)
        {
            // Same behaviour as ParseDataInline, but run on an existing instance: the dictionary
            // is parsed with inline rules and the supplied block becomes the data unchanged.
            ParseInLine(pDictData);
            m_oDataBlock = pDataStream;
        }

        /// <summary>
        /// The setter only stores the new reference. It does not dispose the previous bitmap;
        /// CachedObjectClear is the member that disposes.
        /// </summary>
        public PDFBitmap CachedPDFBitmap
        {
            get
            {
                return this.m_oCachedPDFBitmap;
            }
            set
            {
                this.m_oCachedPDFBitmap = value;
            }
        }

        /// <summary>
        /// Raised by CachedObjectClear with this stream as the argument, before the cached bitmap
        /// is disposed.
        /// </summary>
        internal event Action<PDFStream> DataModified;
        /// <summary>
        /// Handlers run first and can still reach the cached bitmap. After that the bitmap is
        /// disposed and the field is cleared, so the next reader gets null.
        /// </summary>
        internal void CachedObjectClear()
        {
            if (DataModified != null)
            {
                DataModified(this);
            }

            if (m_oCachedPDFBitmap != null)
            {
                m_oCachedPDFBitmap.Dispose();
                m_oCachedPDFBitmap = null;
            }
        }

        internal PDFBlockStream DataBlock
        {
            // Returns the live block object, not a copy, so whatever a caller does to it changes
            // this stream's data without updating Length.
            get { return m_oDataBlock; }
        }

        public override string ToString()
        {
            // A placeholder stands in for the data, so a debug string never contains binary bytes.
            return base.ToString() + "\r\nstream {data} endstream";
        }

        /// <summary>
        /// Text form of the whole object. Unlike ToPDFStream, it always writes a newline before
        /// endstream and never trims the data first.
        /// </summary>
        public override string ToPDFString()
        {
            StringBuilder oString = new StringBuilder();
            oString.Append(base.ToPDFString());
            oString.Append("\n");
            oString.Append(BEGIN_MARK_STREAM_STRING);
            oString.Append("\n");
            if (m_oDataBlock != null)
                oString.Append(m_oDataBlock.ToString());
            oString.Append("\n");
            oString.Append(END_MARK_STREAM_STRING);
            return oString.ToString();
        }

        /// <summary>
        /// Counts exactly what ToPDFString writes: the dictionary text, the block's Count, three
        /// newlines and both keywords. For example, a 4-character dictionary with 10 data bytes
        /// gives 4+10+1+6+1+1+9 = 32.
        /// </summary>
        public override long GetSize()
        {
            String strDictString = base.ToPDFString();
            int iDataSize = m_oDataBlock==null?0:m_oDataBlock.Count;
            return strDictString.Length + iDataSize + "\n".Length + BEGIN_MARK_STREAM_STRING.Length + "\n".Length + "\n".Length + END_MARK_STREAM_STRING.Length;
 
        }

        /// <summary>
        /// Builds the text before the data (dictionary, newline, "stream", newline) and the text
        /// after it (newline, "endstream") as UTF-8 byte arrays. The combined byte count goes to
        /// WriteDataStringLength before any content is written, so GetLengthUTF8 must agree with
        /// what WriteDataUTF8 then writes.
        /// </summary>
        public override void WriteData(TransactionWriter pBW)
        {
            String strDictString = base.ToPDFString();
            var beginningBuilder = new StringBuilder();
            var endBuilder = new StringBuilder();
     
            beginningBuilder.Append(strDictString);
            beginningBuilder.Append("\n");
            beginningBuilder.Append(BEGIN_MARK_STREAM_STRING);
            beginningBuilder.Append("\n");


            endBuilder.Append("\n");
            endBuilder.Append(END_MARK_STREAM_STRING);
            byte[] beginBuffer = System.Text.Encoding.UTF8.GetBytes(beginningBuilder.ToString());
            byte[] endBuffer = System.Text.Encoding.UTF8.GetBytes(endBuilder.ToString());
            //compute the total length of the written stream
            int dataStreamByteLength = m_oDataBlock == null ? 0 : m_oDataBlock.GetLengthUTF8();
            int totalLength = beginBuffer.Length + dataStreamByteLength + endBuffer.Length;

            // The length has to come first, which is why both buffers are encoded and measured
            // before anything is written to pBW.
            WriteDataStringLength(pBW, totalLength);
            pBW.Write(beginBuffer);
            if (m_oDataBlock != null)
            {
                m_oDataBlock.WriteDataUTF8(pBW);
            }
            pBW.Write(endBuffer);
           
        }

        /// <summary>
        /// Exports the inherited dictionary part in a PDF compliant format.
        /// </summary>
        /// <returns>PDF Dictionary String.</returns>
        public string ToPDFStringDictOnly()
        {
            return base.ToPDFString();
        }

        /// <summary>
        /// Calls TrimToLength before writing. In a normal save, pSavingToPDF is true, so only a
        /// missing or out-of-range Length is corrected and the data is written whole. When the
        /// document is saving PDF/A, pSavingToPDF is false, so the data is actually cut to Length
        /// and the old size is kept for RestoreLength. A null document counts as a normal save.
        /// </summary>
        public override void ToPDFStream(Document pDoc, Stream pStream)
        {
            TrimToLength(pDoc, pDoc != null ? !pDoc.SavingPDFA : true);
            base.ToPDFStream(pDoc, pStream);
            pStream.WriteByte(PDFUtil.CHAR_LF);
            pStream.Write(BEGIN_MARK, 0, BEGIN_MARK.Length);
            pStream.WriteByte(PDFUtil.CHAR_LF);
            if (m_oDataBlock != null)
                m_oDataBlock.ToPDFStream(pStream);
            // A newline is written only when the data does not already end in a line end beyond
            // the declared Length, so endstream always starts after a line end.
            if (!IsStreamTerminated(pDoc))
                pStream.WriteByte(PDFUtil.CHAR_LF);
            pStream.Write(END_MARK, 0, END_MARK.Length);
        }

        /// <summary>
        /// Like ToString, this writes a placeholder instead of the data. pIndent spaces go in front
        /// of the keyword so it lines up with the formatted dictionary text.
        /// </summary>
        public override string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
        {
            StringBuilder oString = new StringBuilder();
            oString.Append(base.ToFormatedPDFString(pIndent, pShowPointerHints));
            oString.Append(' ', pIndent);
            oString.Append(BEGIN_MARK_STREAM_STRING);
            oString.Append(" {data} ");
            oString.Append(END_MARK_STREAM_STRING);
            return oString.ToString();
        }

        /// <summary>
        /// This function trims the content of the stream down to length
        /// it is meant to be used to remove the signatures data from a stream.
        /// 
        /// Set pSavingToPDF true when you are not going to take any action based on the trimmed data and are just serializing it to disk.
        ///  pSavingToPDF = false otherwise.
        /// </summary>
        /// <param name="pXRefPtrResolver"></param>
        /// <param name="pSavingToPDF"> True if trimmed data is simply being discarded, false if it may be utilized (reference)</param>
        public void TrimToLength(IXRefPtrResolver pXRefPtrResolver, bool pSavingToPDF = false)
        {
            // The indexer is used here, so the Length object may still be an indirect reference. A
            // resolver turns it into a number unless the document is being rebuilt, in which case
            // the stored Length is ignored.
            PDFObject oLengthObj = this[LENGTH_FULLNAME];
            PDFNumber oLength;

            if (pXRefPtrResolver != null)
            {
                oLength = pXRefPtrResolver.IsRebuilt ? null : pXRefPtrResolver.GetXRefItem(oLengthObj) as PDFNumber;
            }
            else
            {
                oLength = oLengthObj as PDFNumber;
            }
            // A null block counts as zero bytes. That only passes the range check below when
            // Length is 0, so m_iUntrimLength is only ever set while a block exists.
            int iTrueLength = this.m_oDataBlock != null ? (int)m_oDataBlock.Length : 0;
            // check that the stream length is valid
            if (oLength == null || oLength.ValueInt < 0 || oLength.ValueInt > iTrueLength)
            {
                m_oData[LENGTH_FULLNAME] = new PDFNumberInt(iTrueLength);
                return;
            }

            // check that the stream length differs from the data length
            if (oLength.ValueInt != iTrueLength)
            {
                // If we are no longer intending to serializing the trimmed data back out to disk, we should leave the trimmed
                //  data there for reference. Otherwise we should remove it, since it won't be valid when the file is reopened
                if (!pSavingToPDF)
                {
                    // Store the untrimmed length
                    m_iUntrimLength = iTrueLength;
                    // trim the data length
                    if (m_oDataBlock != null)
                        m_oDataBlock.SetLengthSafe(oLength.ValueInt);
                }
            }
        }

        /// <summary>
        /// Returns true only when the data runs 1 or 2 bytes past the declared Length and every one
        /// of those extra bytes is CR or LF. For example, Length 10 with a 12-byte block ending in
        /// CR LF gives true. A 10-byte block, a missing Length or a null block gives false, and
        /// ToPDFStream then adds its own LF.
        /// </summary>
        public bool IsStreamTerminated(Document pDoc)
        {
            PDFObject oObj = this[LENGTH_FULLNAME];
            PDFNumber oNum;
            if (pDoc != null)
                oNum = pDoc.IsRebuilt ? null : pDoc.GetXRefItem(oObj) as PDFNumber;
            else
                oNum = oObj as PDFNumber;
            if (oNum == null)
                return false;
            if (m_oDataBlock == null)
                return false;

            int iObjLength = oNum.ValueInt;
            int iBlockLength = (int)m_oDataBlock.Length;
            if (iObjLength < 0 || iObjLength > iBlockLength)
                return false;
            if (iObjLength < iBlockLength)
            {
                switch ((iBlockLength - iObjLength))
                {
                    case 0://more checking should not be needed but just in case
                        return false;
                    case 1:
                        switch (m_oDataBlock[iBlockLength - 1])
                        {
                            case PDFUtil.CHAR_LF:
                                return true;
                            case PDFUtil.CHAR_CR:
                                return true;
                            default:
                                return false;
                        }
                    case 2:
                        byte iLast = m_oDataBlock[iBlockLength - 1];
                        byte iSecondLast = m_oDataBlock[iBlockLength - 2];
                        return (iLast == PDFUtil.CHAR_LF || iLast == PDFUtil.CHAR_CR)
                            && (iSecondLast == PDFUtil.CHAR_LF || iSecondLast == PDFUtil.CHAR_CR);
                    default:
                        return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Undoes TrimToLength: the block goes back to the saved length, Length is rewritten from
        /// the block, and the marker is reset to -1. It returns false when no trim is pending.
        /// </summary>
        internal bool RestoreLength()
        {
            if (m_iUntrimLength != -1)
            {
                m_oDataBlock.SetLengthSafe(m_iUntrimLength);
                m_oData[LENGTH_FULLNAME] = new PDFNumberInt((int)m_oDataBlock.Length);
                m_iUntrimLength = -1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requires a non-null pDoc. A Length that is not a number, or is out of range, is replaced
        /// by the block size. A Length that is shorter is tested: the block is cut to it, and the
        /// cut is undone if the data then fails to decode. For example, Length 100 with a 102-byte
        /// block keeps 100 bytes when decoding succeeds; on failure it goes back to 102 bytes while
        /// Length still says 100. The method always returns true.
        /// </summary>
        public bool RebuildLength(Document pDoc)
        {
            PDFObject oObj;
            m_oData.TryGetValue(LENGTH_FULLNAME, out oObj);
            if (oObj is PDFXRefPtr)
            {
                oObj = pDoc.GetXRefItem(oObj);
            }
            var oNum = oObj as PDFNumber;
            if (oNum == null)
            {
                // Edit is called with this object's PDFXRefPtr before the dictionary changes, and
                // the same order is kept wherever this class changes the dictionary through a
                // Document.
                pDoc.Edit(PDFXRefPtr);
                this.m_oData[LENGTH_FULLNAME] = new PDFNumberInt((int)m_oDataBlock.Length);
                return true;
            }

            int iObjLength = oNum.ValueInt;
            int iBlockLength = this.m_oDataBlock != null ? (int)m_oDataBlock.Length : 0;
            if (iObjLength < 0 || iObjLength > iBlockLength)
            {
                pDoc.Edit(PDFXRefPtr);
                this.m_oData[LENGTH_FULLNAME] = new PDFNumberInt(iBlockLength);
            }
            else if (iObjLength != iBlockLength)
            {
                //start check at file length and walk down to length
                if (m_oDataBlock != null)
                    m_oDataBlock.SetLengthSafe(iObjLength);
                // TestDecompress works on the block as it is at this moment, which is why the
                // tentative cut is made before the call.
                if (!TestDecompress(pDoc))
                    if (m_oDataBlock != null)
                        m_oDataBlock.SetLengthSafe(iBlockLength);
            }

            return true;
        }

        /// <summary>
        /// Reports whether the current data decodes. Image streams, found under either the Subtype
        /// or the SubType key, pass when PDFBitmapBuilder produces an image. Other streams are run
        /// through DeCompress and read to the end in 4096-byte chunks, so decoding errors raised
        /// during reading also count. Any exception gives false.
        /// </summary>
        private bool TestDecompress(Document pDocument)
        {
            try
            {
                if (m_oData.ContainsKey("Subtype"))
                {
                    PDFName oSubtype = pDocument.GetXRefItem(m_oData["Subtype"]) as PDFName;
                    if (oSubtype != null && oSubtype.Value == "Image")
                    {
                        PDFImage oPDFImage = new PDFImage(pDocument, this);
                        return new PDFBitmapBuilder().GetImage(oPDFImage) != null;
                    }
                }

                if (m_oData.ContainsKey("SubType"))
                {
                    PDFName oSubtype = pDocument.GetXRefItem(m_oData["SubType"]) as PDFName;
                    if (oSubtype != null && oSubtype.Value == "Image")
                    {
                        PDFImage oPDFImage = new PDFImage(pDocument, this);
                        return new PDFBitmapBuilder().GetImage(oPDFImage) != null;
                    }
                }

                int iDecompressedLength = 0;
                byte[] aBuffer = new byte[0x1000];
                ImageTypeEnum eImageType = ImageTypeEnum.None;
                System.IO.Stream oDecompressedStream = DeCompress(pDocument, false, ref eImageType);
                while (oDecompressedStream.Read(aBuffer, 0, aBuffer.Length) > 0)
                    iDecompressedLength++;

                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fixes only a Length that is missing or null, setting it from the block size; a numeric
        /// but wrong Length is left for RebuildLength. Returns true only when it made a change, and
        /// reports a message when it does.
        /// </summary>
        public bool CheckRebuildLength(Document pDoc)
        {
            PDFObject oObj; 
            m_oData.TryGetValue(LENGTH_FULLNAME, out oObj);
            if (oObj is PDFXRefPtr)
            {
                oObj = pDoc.GetXRefItem(oObj);
            }

            if (oObj == null || oObj is PDFNull)
            {
                pDoc.Edit(PDFXRefPtr);
                m_oData[LENGTH_FULLNAME] = new PDFNumberInt((int)m_oDataBlock.Length);
               PDFUtil.Report.Msg("Stream needed a length rebuild!!!");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks at each filter, whether Filter holds a single name or an array, and returns true
        /// as soon as one is LZW in either its short or its full spelling.
        /// </summary>
        public bool HasLZW(IXRefPtrResolver pPtrResolver)
        {
            PDFObject oFilterObj = pPtrResolver.GetXRefItem(GetValue(FILTER, FILTER_FULLNAME));
            int iFilterCount = 1;
            bool bFilterArray = false;

            string strFilter = String.Empty;
            if (oFilterObj is PDFArray)
            {
                iFilterCount = (oFilterObj as PDFArray).Length;
                bFilterArray = true;
            }
            for (int i = 0; i < iFilterCount; i++)
            {
                if (bFilterArray)
                    strFilter = (pPtrResolver.GetXRefItem((oFilterObj as PDFArray)[i]) as PDFName).Value;
                else if (oFilterObj != null && oFilterObj != PDFNull.PDF_NULL)
                    strFilter = (oFilterObj as PDFName).Value;

                if (strFilter == LZW_DECODE || strFilter == LZW_DECODE_FULLNAME)
                    return true;
            }
            return false;
        }

        public bool HasFilter(IXRefPtrResolver pPtrResolver)
        {
            // True when the filter entry, under either key, resolves to a non-null object,
            // whatever that object is.
            return pPtrResolver.GetXRefItem(GetValue(FILTER, FILTER_FULLNAME)) != null;
        }

        /// <summary>
        /// Turns the filter chain into a short label for analytics. Each name is mapped to its
        /// short code, and the codes are joined with commas and wrapped in parentheses when there
        /// is more than one. For example, [/FlateDecode /DCTDecode] gives "(Fl,DCT)" and a single
        /// /JPXDecode gives "JPX". Names it does not know are passed through unchanged.
        /// </summary>
        public string GetFilterForAnalytics(IXRefPtrResolver pPtrResolver)
        {
            PDFObject filterObj = pPtrResolver.GetXRefItem(GetValue(FILTER, FILTER_FULLNAME));

            List<string> filters;
            PDFArray filterArr = filterObj as PDFArray;
            if (filterArr != null)
            {
                filters = filterArr.Select(f => (f as PDFName).Value).ToList();
            }
            else
            {
                string strFilter = "";
                // With no filter, the label is FlateDecode only if the dictionary has a key with
                // that name, the same test DeCompress makes. Otherwise the label is "NONE".
                if (filterObj == null || filterObj == PDFNull.PDF_NULL)
                {
                    if (ContainsKey(FLATE_DECODE_FULLNAME))
                        strFilter = FLATE_DECODE_FULLNAME;
                    else
                        strFilter = "NONE";
                }
                else
                    strFilter = (filterObj as PDFName).Value;

                filters = new List<string>() { strFilter };
            }

            // The seed is an empty string, so the first code is taken as it is and every later one
            // is added after a comma.
            string ret = filters.Select(filter =>
            {
                switch (filter)
                {
                    case DCT_DECODE_FULLNAME:
                    case DCT_DECODE:
                        return DCT_DECODE;
                    case FLATE_DECODE_FULLNAME:
                    case FLATE_DECODE:
                        return FLATE_DECODE;
                    case JPX_DECODE_FULLNAME:
                        return "JPX";
                    case ASCII_HEX_DECODE:
                    case ASCII_HEX_DECODE_FULLNAME:
                        return ASCII_HEX_DECODE;
                    case ASCII_85_DECODE:
                    case ASCII_85_DECODE_FULLNAME:
                        return ASCII_85_DECODE;
                    case LZW_DECODE_FULLNAME:
                    case LZW_DECODE:
                        return LZW_DECODE;
                    case RUNLENGTH_DECODE:
                    case RUNLENGTH_DECODE_FULLNAME:
                        return RUNLENGTH_DECODE;
                    case CCITT_FAX_DECODE:
                    case CCITT_FAX_DECODE_FULLNAME:
                        return CCITT_FAX_DECODE;
                    case JBIG2_DECODE_FULLNAME:
                        return "JBIG2";
                    default:
                        return filter;
                }
            }).Aggregate("", (accum, f) => String.IsNullOrEmpty(accum) ? f : (accum + "," + f));

            if (filters.Count() > 1)
                return "(" + ret + ")";
            else
                return ret;
        }

        /// <summary>
        /// Convenience overload: decodes fully (pGetRaw false) and throws away the detected image
        /// type.
        /// </summary>
        public Stream DeCompress(IXRefPtrResolver ppPtrResolver)
        {
            ImageTypeEnum eImgTypeCheck = ImageTypeEnum.None;
            return DeCompress(ppPtrResolver, false, ref eImgTypeCheck);
        }

        /// <summary>
        /// Decodes the data through each filter in array order, each decoder wrapping the previous
        /// output. With no filter, the stream returned is m_oDataBlock itself, set back to position
        /// 0. Crypt and unknown names pass the stream through unchanged. Each image filter
        /// overwrites pImageType, so the last one in the chain wins. pGetRaw is passed to every
        /// decoder.
        /// </summary>
        public Stream DeCompress(IXRefPtrResolver pPtrResolver, bool pGetRaw, ref ImageTypeEnum pImageType)
        {
            // Find out how many decoders are we looking at:
            PDFObject oFilterObj = pPtrResolver.GetXRefItem(GetValue(FILTER, FILTER_FULLNAME));
            PDFObject oDecodeParam = pPtrResolver.GetXRefItem(GetValue(DECODE_PARAMS, DECODE_PARAMS_FULLNAME));
            int iFilterCount = 1;
            bool bFilterArray = false;
            string strFilterName = null;
            PDFDictionary pCurDecodeParam = null;
            if (oFilterObj is PDFArray)
            {
                iFilterCount = (oFilterObj as PDFArray).Length;
                bFilterArray = true;
            }
            else if (oDecodeParam is PDFArray)
            {
                PDFArray oFilters = oDecodeParam as PDFArray;
                if (oFilters.Length == 1)
                {
                    oDecodeParam = pPtrResolver.GetXRefItem(oFilters[0]);
                    var key = DECODE_PARAMS_FULLNAME;
                    if (pPtrResolver.GetXRefItem(this[key]) == null)
                        key = DECODE_PARAMS;
                    this[key] = oDecodeParam;
                }
                else
                    oDecodeParam = null;
            }

            Stream pFinalDecompressed = m_oDataBlock;
            if (pFinalDecompressed.CanSeek)
                pFinalDecompressed.Position = 0;
            for (int i = 0; i < iFilterCount; i++)
            {
                // Candidate for factory pattern when filters multiply:
                if (bFilterArray)
                {
                    strFilterName = (pPtrResolver.GetXRefItem((oFilterObj as PDFArray)[i]) as PDFName).Value;
                    if (oDecodeParam != null && oDecodeParam is PDFArray)
                    {
                        PDFArray oDecodeParams = oDecodeParam as PDFArray;
                        if (i < oDecodeParams.Length)
                        {
                            pCurDecodeParam = pPtrResolver.GetXRefItem(oDecodeParams[i]) as PDFDictionary;
                        }
                    }

                }
                else if (oFilterObj == null || oFilterObj == PDFNull.PDF_NULL)
                {
                    if (ContainsKey(FLATE_DECODE_FULLNAME))  //This IS deliberately switched, because if /F was null and there is F\Fl as a thing, its safe it use it, otherwise its not.
                        strFilterName = FLATE_DECODE_FULLNAME;
                    else
                        strFilterName = "";
                    pCurDecodeParam = null;
                }
                else
                {
                    strFilterName = (oFilterObj as PDFName).Value;
                    pCurDecodeParam = oDecodeParam as PDFDictionary;
                }

                // From the second filter onward, the previous decoder's output is rewound when it
                // can seek, so the next decoder reads it from the start.
                if (i > 0 && pFinalDecompressed.CanSeek)
                    pFinalDecompressed.Position = 0;

                switch (strFilterName)
                {
                    case CRYPT_DECODE_FULLNAME:
                        break;
                    case FLATE_DECODE:
                    case FLATE_DECODE_FULLNAME:
                        // Flate itself says nothing about the image kind, so GetImageType works it
                        // out from the predictor and bit depth.
                        pImageType = GetImageType(pPtrResolver);
                        FilterFlate oFlateDecode = new FilterFlate(pCurDecodeParam);
                        pFinalDecompressed = oFlateDecode.Decode(pFinalDecompressed, pGetRaw);
                        break;
                    case DCT_DECODE:
                    case DCT_DECODE_FULLNAME:
                        pImageType = ImageTypeEnum.JPEG;
                        // 75 goes in the same constructor slot where the bitmap Compress passes
                        // pQuality.
                        FilterDCT oDCTDecode = new FilterDCT(pCurDecodeParam, 75);
                        pFinalDecompressed = oDCTDecode.Decode(pFinalDecompressed, pGetRaw);
                        break;
                    case JPX_DECODE_FULLNAME:
                        FilterJPX2 oJPXDecode = new FilterJPX2(pCurDecodeParam);
                        pFinalDecompressed = oJPXDecode.Decode(pFinalDecompressed, pGetRaw);
                        pImageType = ImageTypeEnum.JPEG2000;
                        break;
                    case ASCII_HEX_DECODE:
                    case ASCII_HEX_DECODE_FULLNAME:
                        FilterASCIIHEX oHexDecode = new FilterASCIIHEX();
                        pFinalDecompressed = oHexDecode.Decode(pFinalDecompressed, pGetRaw);
                        break;
                    case ASCII_85_DECODE:
                    case ASCII_85_DECODE_FULLNAME:
                        FilterASCII85 os85Decode = new FilterASCII85();
                        pFinalDecompressed = os85Decode.Decode(pFinalDecompressed, pGetRaw);
                        break;
                    case LZW_DECODE:
                    case LZW_DECODE_FULLNAME:
                        FilterLZW oLZWDecode = new FilterLZW(pCurDecodeParam);
                        pFinalDecompressed = oLZWDecode.Decode(pFinalDecompressed, pGetRaw);
                        break;
                    case RUNLENGTH_DECODE:
                    case RUNLENGTH_DECODE_FULLNAME:
                        FilterRunLength oRunLengthDecode = new FilterRunLength();
                        pFinalDecompressed = oRunLengthDecode.Decode(pFinalDecompressed, pGetRaw);
                        break;
                    case CCITT_FAX_DECODE:
                    case CCITT_FAX_DECODE_FULLNAME:
                        pImageType = ImageTypeEnum.BitmapMono;
                        FilterCCITT oCCITTDecode = new FilterCCITT(pPtrResolver, pCurDecodeParam);
                        pFinalDecompressed = oCCITTDecode.Decode(pFinalDecompressed, pGetRaw);
                        break;
                    case JBIG2_DECODE_FULLNAME:
                        pImageType = ImageTypeEnum.JBIG2;
                        FilterJBig2 oJBIG2Decode = new FilterJBig2(pPtrResolver, pCurDecodeParam, 0);
                        pFinalDecompressed = oJBIG2Decode.Decode(pFinalDecompressed, pGetRaw);
                        break;
                }
            }
            return pFinalDecompressed;
        }

        /// <summary>
        /// The bit depth is checked before the filters: 1 bit per component, or an image mask when
        /// no depth is given, means a mono bitmap. After that the filters are scanned in order and
        /// the first decisive one decides the result. For example, [/FlateDecode /DCTDecode] with
        /// no parameters skips Flate because it is not last, then returns JPEG for DCT. Filters
        /// left out of the switch are skipped, and the fallback is a plain bitmap.
        /// </summary>
        public ImageTypeEnum GetImageType(IXRefPtrResolver pPtrResolver)
        {
            PDFObject oFilterObj = pPtrResolver.GetXRefItem(GetValue(FILTER, FILTER_FULLNAME));
            PDFObject oDecodeParam = pPtrResolver.GetXRefItem(GetValue(DECODE_PARAMS, DECODE_PARAMS_FULLNAME));

            PDFObject oBitPerChannelObj = pPtrResolver.GetXRefItem(GetValue("BPC", "BitsPerComponent"));
            PDFNumber oBitPerChannel = oBitPerChannelObj as PDFNumber;
            if (oBitPerChannel != null && oBitPerChannel.ValueInt == 1)
                return ImageTypeEnum.BitmapMono;
            if (oBitPerChannelObj == null)
            {
                PDFBool oIsMask = pPtrResolver.GetXRefItem(GetValue("IM", "ImageMask")) as PDFBool;
                if (oIsMask != null && oIsMask.Value == true)
                    return ImageTypeEnum.BitmapMono;
            }

            int iFilterCount = 1;
            bool bFilterArray = false;

            string strFilterName = null;
            PDFDictionary pCurDecodeParam = null;
            if (oFilterObj is PDFArray)
            {
                iFilterCount = (oFilterObj as PDFArray).Length;
                bFilterArray = true;
            }

            for (int i = 0; i < iFilterCount; i++)
            {
                if (bFilterArray)
                {
                    strFilterName = (pPtrResolver.GetXRefItem((oFilterObj as PDFArray)[i]) as PDFName).Value;
                    if (oDecodeParam != null && oDecodeParam is PDFArray)
                    {
                        PDFArray oDecodeParams = oDecodeParam as PDFArray;
                        if (i < oDecodeParams.Length)
                        {
                            // The DecodeParms array entries are used as they are here, without the
                            // GetXRefItem resolution that DeCompress applies.
                            pCurDecodeParam = oDecodeParams[i] as PDFDictionary;
                        }
                    }

                }
                else if (oFilterObj == null || oFilterObj == PDFNull.PDF_NULL)
                {
                    if (ContainsKey(FLATE_DECODE_FULLNAME)) //This IS deliberately switched, because if /F was null and there is F\Fl as a thing, its safe it use it, otherwise its not.
                        strFilterName = FLATE_DECODE_FULLNAME;
                    else
                        strFilterName = "";
                    pCurDecodeParam = null;
                }
                else
                {
                    strFilterName = (oFilterObj as PDFName).Value;
                    pCurDecodeParam = oDecodeParam as PDFDictionary;
                }

                switch (strFilterName)
                {
                    case ASCII_85_DECODE_FULLNAME:
                    case RUNLENGTH_DECODE_FULLNAME:
                    case CRYPT_DECODE_FULLNAME:
                        break;
                    case FLATE_DECODE:
                    case FLATE_DECODE_FULLNAME:
                        //check if this image was encoded with PNG 2 filter (Predictor)
                        if (pCurDecodeParam != null)
                        {
                            // A Flate predictor of 2 means TIFF and 10 to 15 mean PNG, following
                            // the PDF predictor values. Any other predictor value returns a plain
                            // bitmap, and parameters with no Predictor entry move on to the next
                            // filter.
                            PDFNumber oPredictor = (pCurDecodeParam as PDFDictionary)["Predictor"] as PDFNumber;
                            if (oPredictor != null)
                            {
                                switch (oPredictor.ValueInt)
                                {
                                    case 2:
                                        return ImageTypeEnum.Bitmap_TIFF;
                                    case 10:
                                    case 11:
                                    case 12:
                                    case 13:
                                    case 14:
                                    case 15:
                                        return ImageTypeEnum.Bitmap_PNG;
                                    default:
                                        return ImageTypeEnum.Bitmap;
                                }
                            }
                        }
                        else
                        {
                            // Flate without parameters decides the type only when it is the last
                            // filter. Otherwise the scan moves on to the next filter.
                            if (i + 1 == iFilterCount)
                                //Flate that's the last decode has to be ZIP
                                return ImageTypeEnum.Bitmap_ZIP;
                        }
                        break;
                    case DCT_DECODE:
                    case DCT_DECODE_FULLNAME:
                        return ImageTypeEnum.JPEG;
                    case JPX_DECODE_FULLNAME:
                        return ImageTypeEnum.JPEG2000;
                    case CCITT_FAX_DECODE:
                    case CCITT_FAX_DECODE_FULLNAME:
                        return ImageTypeEnum.BitmapMono;
                    case JBIG2_DECODE_FULLNAME:
                        return ImageTypeEnum.BitmapMono;
                }
            }

            return ImageTypeEnum.Bitmap;
        }

        /// <summary>
        /// Adds ASCII85 in front of the filter chain and re-encodes the current data with it. With
        /// no filter at all, a full-name filter is set through SetFilter, which also clears
        /// DecodeParms. A single other filter becomes an array, and existing parameters become
        /// [null, params]. An array gets ASCII85 inserted at position 0. Returns false, changing
        /// nothing, when ASCII85 is already first or the array is empty.
        /// </summary>
        public bool AddASCII85(Document pDoc)
        {
            bool bRetVal = false;
            PDFObject oFilterObj = pDoc.GetXRefItem(GetValue(FILTER, FILTER_FULLNAME));
            PDFObject oDecodeParam = pDoc.GetXRefItem(GetValue(DECODE_PARAMS, DECODE_PARAMS_FULLNAME));

            // New names and keys use the abbreviated spelling only when the dictionary already
            // uses the short F key, so one dictionary never mixes spellings for the added entry.
            bool bUsingFullName = !m_oData.ContainsKey(FILTER);

            if (oFilterObj == null)
            {
                pDoc.Edit(PDFXRefPtr);
                this.SetFilter(FilterEnum.ASCII_85_FULLNAME, null);
                bRetVal = true;
            }
            else if (oFilterObj is PDFName)
            {
                String strFilterName = (oFilterObj as PDFName).Value;
                if (strFilterName != ASCII_85_DECODE && strFilterName != ASCII_85_DECODE_FULLNAME)
                {
                    pDoc.Edit(PDFXRefPtr);
                    PDFArray filter = new PDFArray();
                    PDFArray decodeParam = new PDFArray();
                    filter.Add(new PDFName(bUsingFullName ? ASCII_85_DECODE_FULLNAME : ASCII_85_DECODE, false));
                    filter.Add(oFilterObj);
                    this.m_oData[bUsingFullName ? FILTER_FULLNAME : FILTER] = filter;
                    if (oDecodeParam != null)
                    {
                        decodeParam.Add(PDFNull.PDF_NULL);
                        decodeParam.Add(oDecodeParam);
                        this.m_oData[bUsingFullName ? DECODE_PARAMS_FULLNAME : DECODE_PARAMS] = decodeParam;
                    }
                    bRetVal = true;
                }
            }
            else if (oFilterObj is PDFArray)
            {
                PDFArray oFilters = oFilterObj as PDFArray;
                if (oFilters.Length > 0)
                {
                    PDFName oTempName = oFilters[0] as PDFName;
                    if (oTempName != null)
                    {
                        String strFilterName = oTempName.Value;
                        if (strFilterName != ASCII_85_DECODE && strFilterName != ASCII_85_DECODE_FULLNAME)
                        {
                            pDoc.Edit(PDFXRefPtr);
                            // The resolved array is changed in place and then stored directly
                            // under the key in use. A DecodeParms array, if present, gets a
                            // matching null at position 0 so its entries stay lined up with the
                            // filters.
                            oFilters.Insert(0, new PDFName(bUsingFullName ? ASCII_85_DECODE_FULLNAME : ASCII_85_DECODE, true));
                            this.m_oData[bUsingFullName ? FILTER_FULLNAME : FILTER] = oFilters;
                            PDFArray oDecodeParams = oDecodeParam as PDFArray;
                            if (oDecodeParams != null)
                            {
                                oDecodeParams.Insert(0, PDFNull.PDF_NULL);
                                this.m_oData[bUsingFullName ? DECODE_PARAMS_FULLNAME : DECODE_PARAMS] = oDecodeParams;
                            }
                            bRetVal = true;
                        }
                    }
                }
            }
            if (bRetVal)
            {
                // The whole current block is encoded, so the data ends up encoded by every filter
                // in the new chain. Length is rewritten and the xref entry is marked modified so
                // the change gets written out.
                Stream oEncodedStream = new DradeZa.PDFTypes.Filters.FilterASCII85().Encode(m_oDataBlock);
                m_oDataBlock = new PDFBlockStream(PDFUtil.StreamToBuffer(oEncodedStream, (int)oEncodedStream.Length));
                m_oData[LENGTH_FULLNAME] = PDFNumber.Create(m_oDataBlock.Length);
                PDFXRef oXRef = pDoc.GetXRef(PDFXRefPtr);
                if (oXRef != null)
                    oXRef.DataModified = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// Writes only the key that matches the requested spelling; the other spelling's key is
        /// left untouched unless the choice is NONE. Both DecodeParms keys are always removed, and
        /// pFilterParams, if given, is stored under the matching spelling. NONE counts as full
        /// spelling. The data block itself is not re-encoded.
        /// </summary>
        public void SetFilter(FilterEnum pFilter, PDFDictionary pFilterParams = null)
        {
            Boolean bFullName = true;

            switch (pFilter)
            {
                case FilterEnum.ASCII_85_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(ASCII_85_DECODE_FULLNAME, false);
                    break;
                case FilterEnum.ASCII_85_SHORT:
                    m_oData[FILTER] = new PDFName(ASCII_85_DECODE, false);
                    bFullName = false;
                    break;

                case FilterEnum.ASCII_HEX_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(ASCII_HEX_DECODE_FULLNAME, false);
                    break;
                case FilterEnum.ASCII_HEX_SHORT:
                    m_oData[FILTER] = new PDFName(ASCII_HEX_DECODE, false);
                    bFullName = false;
                    break;

                case FilterEnum.CCITT_FAX_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(CCITT_FAX_DECODE_FULLNAME, false);
                    break;
                case FilterEnum.CCITT_FAX_SHORT:
                    m_oData[FILTER] = new PDFName(CCITT_FAX_DECODE, false);
                    bFullName = false;
                    break;

                case FilterEnum.CRYPT_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(CRYPT_DECODE_FULLNAME, false);
                    break;

                case FilterEnum.DCT_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(DCT_DECODE_FULLNAME, false);
                    break;
                case FilterEnum.DCT_SHORT:
                    m_oData[FILTER] = new PDFName(DCT_DECODE, false);
                    bFullName = false;
                    break;

                case FilterEnum.FLATE_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(FLATE_DECODE_FULLNAME, false);
                    break;
                case FilterEnum.FLATE_SHORT:
                    m_oData[FILTER] = new PDFName(FLATE_DECODE, false);
                    bFullName = false;
                    break;

                case FilterEnum.JBIG2_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(JBIG2_DECODE_FULLNAME, false);
                    break;

                case FilterEnum.JPX_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(JPX_DECODE_FULLNAME, false);
                    break;

                case FilterEnum.LZW_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(LZW_DECODE_FULLNAME, false);
                    break;
                case FilterEnum.LZW_SHORT:
                    m_oData[FILTER] = new PDFName(LZW_DECODE, false);
                    bFullName = false;
                    break;

                case FilterEnum.NONE:
                    m_oData.Remove(FILTER_FULLNAME);
                    m_oData.Remove(FILTER);
                    break;

                case FilterEnum.RUNLENGTH_FULLNAME:
                    m_oData[FILTER_FULLNAME] = new PDFName(RUNLENGTH_DECODE_FULLNAME, false);
                    break;
                case FilterEnum.RUNLENGTH_SHORT:
                    m_oData[FILTER] = new PDFName(RUNLENGTH_DECODE, false);
                    bFullName = false;
                    break;
            }


            m_oData.Remove(DECODE_PARAMS_FULLNAME);
            m_oData.Remove(DECODE_PARAMS);
            if (bFullName)
            {
                if (pFilterParams != null)
                    m_oData[DECODE_PARAMS_FULLNAME] = pFilterParams;
            }
            else
            {
                if (pFilterParams != null)
                    m_oData[DECODE_PARAMS] = pFilterParams;
            }
        }

        /// <summary>
        /// Encodes a bitmap with the first filter of the chain only, using the first DecodeParms
        /// entry. A chain without a filter stores the raw pixel stream from AColorSpace. The filter
        /// entries in the dictionary are not changed. Returns false and keeps the old data when
        /// pSkipIfSizeIncreased is set and either the old block was empty or the new result is
        /// larger.
        /// </summary>
        public bool Compress(IXRefPtrResolver pXRefResolver, PDFBitmap pPDFBitmap, int pDPI = -1, int pQuality = -1, bool pSkipIfSizeIncreased = false)
        {
            long iOriginalLength = -1;
            if (m_oDataBlock != null)
                iOriginalLength = m_oDataBlock.Length;

            PDFObject oFilterObj = GetValue(FILTER, FILTER_FULLNAME);
            PDFObject oDecodeParamObj = GetValue(DECODE_PARAMS, DECODE_PARAMS_FULLNAME);
            // Only the decode parameters are resolved through the resolver. The filter object is
            // used exactly as stored in the dictionary.
            if (pXRefResolver != null)
                oDecodeParamObj = pXRefResolver.GetXRefItem(oDecodeParamObj);

            int iFilterCount = 1;
            bool bFilterArray = false;

            string strFilterName = null;
            PDFDictionary pCurDecodeParam = null;
            if (oFilterObj is PDFArray)
            {
                iFilterCount = (oFilterObj as PDFArray).Length;
                bFilterArray = true;
            }

            if (bFilterArray)
            {
                strFilterName = ((oFilterObj as PDFArray)[0] as PDFName).Value;
                if (oDecodeParamObj != null && oDecodeParamObj is PDFArray)
                {
                    pCurDecodeParam = (oDecodeParamObj as PDFArray)[0] as PDFDictionary;
                }
            }
            else if (oFilterObj == null)
            {
                strFilterName = "";
                pCurDecodeParam = null;
            }
            else
            {
                strFilterName = (oFilterObj as PDFName).Value;
                pCurDecodeParam = oDecodeParamObj as PDFDictionary;
            }

            Stream pFinalCompressed = null;
            switch (strFilterName)
            {
                case FLATE_DECODE:
                case FLATE_DECODE_FULLNAME:
                    if (pCurDecodeParam != null)
                    {
                        FilterFlate oFlateEncode = new FilterFlate(pCurDecodeParam);
                        pFinalCompressed = oFlateEncode.Encode(pPDFBitmap);
                    }
                    else
                    {
                        // Without parameters, Flate gets parameters built from the bitmap: 3
                        // colours at 8 bits by default, 1 colour at 1 bit for 1bpp indexed, and 1
                        // colour at 8 bits for 8bpp indexed. For example, a 200-pixel-wide 1bpp
                        // bitmap gives (1, 1, 1, 200).
                        int iColorCnt = 3;
                        int iBitsPerChannel = 8;
                        switch (pPDFBitmap.PDFPixelFormat)
                        {
                            case PDFPixelFormat.Format1bppIndexed:
                                iColorCnt = 1;
                                iBitsPerChannel = 1;
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                iColorCnt = 1;
                                break;
                        }
                        int iColumns = pPDFBitmap.Width;
                        FilterFlate oFlateEncode = new FilterFlate(1, iColorCnt, iBitsPerChannel, iColumns);
                        pFinalCompressed = oFlateEncode.Encode(pPDFBitmap);
                    }

                    break;
                case DCT_DECODE:
                case DCT_DECODE_FULLNAME:
                    FilterDCT oDCTEncode = new FilterDCT(pCurDecodeParam, pQuality);
                    pFinalCompressed = oDCTEncode.Encode(pPDFBitmap);
                    break;
                case JPX_DECODE_FULLNAME:
                    FilterJPX2 oJPXEncode = new FilterJPX2(pCurDecodeParam, pQuality);
                    pFinalCompressed = oJPXEncode.Encode(pPDFBitmap);
                    break;
                case ASCII_HEX_DECODE:
                case ASCII_HEX_DECODE_FULLNAME:
                    FilterASCIIHEX oHexEncode = new FilterASCIIHEX();
                    pFinalCompressed = oHexEncode.Encode(pPDFBitmap);
                    break;
                case ASCII_85_DECODE:
                case ASCII_85_DECODE_FULLNAME:
                    FilterASCII85 os85Encode = new FilterASCII85();
                    pFinalCompressed = os85Encode.Encode(pPDFBitmap);
                    break;
                case LZW_DECODE:
                case LZW_DECODE_FULLNAME:
                    FilterLZW oLZWEncode = new FilterLZW(pCurDecodeParam);
                    pFinalCompressed = oLZWEncode.Encode(pPDFBitmap);
                    break;
                case RUNLENGTH_DECODE:
                case RUNLENGTH_DECODE_FULLNAME:
                    FilterRunLength oRunLengthEncode = new FilterRunLength();
                    pFinalCompressed = oRunLengthEncode.Encode(pPDFBitmap);
                    break;
                case CCITT_FAX_DECODE:
                case CCITT_FAX_DECODE_FULLNAME:
                    FilterCCITT oCCITTEncode = new FilterCCITT(pXRefResolver, pCurDecodeParam);
                    pFinalCompressed = oCCITTEncode.Encode(pPDFBitmap);
                    break;
                case JBIG2_DECODE_FULLNAME:
                    FilterJBig2 oJBIG2Encode = new FilterJBig2(pXRefResolver, pCurDecodeParam, pDPI);
                    pFinalCompressed = oJBIG2Encode.Encode(pPDFBitmap);
                    break;
                case CRYPT_DECODE_FULLNAME:
                    break;
                default:
                    {
                        pFinalCompressed = AColorSpace.GetStreamFromBitmap(pPDFBitmap, false); 
                    }
                    break;
            }
            // For example, with pSkipIfSizeIncreased set, a 5000-byte block and a 6000-byte result
            // return false and leave the data untouched. Without the flag, the result always
            // replaces the block.
            if (!pSkipIfSizeIncreased || (iOriginalLength > 0 && pFinalCompressed.Length <= m_oDataBlock.Length))
            {
                m_oDataBlock = new PDFBlockStream(PDFUtil.StreamToBuffer(pFinalCompressed, (int)pFinalCompressed.Length));
                m_oData[LENGTH_FULLNAME] = new PDFNumberInt((int)m_oDataBlock.Length);
                // The xref entry is flagged only when a resolver was given.
                PDFXRef oXref = pXRefResolver != null ? pXRefResolver.GetXRef(PDFXRefPtr) : null;
                if (oXref != null)
                    oXref.DataModified = true;
                return true;
            }
            return false;
        }

        public void Compress(Document pDoc)
        {
            // Re-encodes the stream's own data, passing the current block as the input stream.
            this.Compress(pDoc, m_oDataBlock);
        }

        /// <summary>
        /// Runs pStream through every filter encoder in array order and stores the result as the
        /// new data. JPX and JBIG2 only report a message, and Crypt and unknown names leave the
        /// stream unchanged. Edit is called first, and at the end Length is rewritten and the xref
        /// entry is marked modified and given this object through SetData.
        /// </summary>
        public void Compress(Document pDoc, Stream pStream)
        {
            if (pDoc != null)
                pDoc.Edit(PDFXRefPtr);
            PDFObject oFilterObj = GetValue(FILTER, FILTER_FULLNAME);
            PDFObject oDecodeParam = GetValue(DECODE_PARAMS, DECODE_PARAMS_FULLNAME);
            if (pDoc != null)
                oDecodeParam = pDoc.GetXRefItem(oDecodeParam);

            int iFilterCount = 1;
            bool bFilterArray = false;

            string strFilterName = null;
            PDFDictionary pCurDecodeParam = null;
            if (oFilterObj is PDFArray)
            {
                iFilterCount = (oFilterObj as PDFArray).Length;
                bFilterArray = true;
            }

            Stream pFinalCompressed = pStream;
            for (int i = 0; i < iFilterCount; i++)
            {
                if (bFilterArray)
                {
                    strFilterName = ((oFilterObj as PDFArray)[i] as PDFName).Value;
                    if (oDecodeParam != null && oDecodeParam is PDFArray)
                    {
                        pCurDecodeParam = ((oDecodeParam as PDFArray)[i] as PDFDictionary);
                    }
                }
                else if (oFilterObj == null)
                {
                    strFilterName = "";
                    pCurDecodeParam = null;
                }
                else
                {
                    strFilterName = (oFilterObj as PDFName).Value;
                    pCurDecodeParam = oDecodeParam as PDFDictionary;
                }

                // Each input is rewound before encoding. This matters when pStream is m_oDataBlock
                // itself, as with the one-argument overload.
                if (pFinalCompressed.CanSeek)
                    pFinalCompressed.Position = 0;
                switch (strFilterName)
                {
                    case FLATE_DECODE:
                    case FLATE_DECODE_FULLNAME:
                        FilterFlate oFlateEncode = new FilterFlate(pCurDecodeParam);
                        pFinalCompressed = oFlateEncode.Encode(pFinalCompressed);
                        break;
                    case DCT_DECODE:
                    case DCT_DECODE_FULLNAME:
                        // Uses the same fixed value 75 that DeCompress passes to the DCT filter.
                        FilterDCT oDCTEncode = new FilterDCT(pCurDecodeParam, 75);
                        pFinalCompressed = oDCTEncode.Encode(pFinalCompressed);
                        break;
                    case JPX_DECODE_FULLNAME:
                        PDFUtil.Report.Msg("Filter\\JPX", "JPX Encoder is not implemented!");
                        break;
                    case ASCII_HEX_DECODE:
                    case ASCII_HEX_DECODE_FULLNAME:
                        FilterASCIIHEX oHexEncode = new FilterASCIIHEX();
                        pFinalCompressed = oHexEncode.Encode(pFinalCompressed);
                        break;
                    case ASCII_85_DECODE:
                    case ASCII_85_DECODE_FULLNAME:
                        FilterASCII85 os85Encode = new FilterASCII85();
                        pFinalCompressed = os85Encode.Encode(pFinalCompressed);
                        break;
                    case LZW_DECODE:
                    case LZW_DECODE_FULLNAME:
                        FilterLZW oLZWEncode = new FilterLZW(pCurDecodeParam);
                        pFinalCompressed = oLZWEncode.Encode(pFinalCompressed);
                        break;
                    case RUNLENGTH_DECODE:
                    case RUNLENGTH_DECODE_FULLNAME:
                        FilterRunLength oRunLengthEncode = new FilterRunLength();
                        pFinalCompressed = oRunLengthEncode.Encode(pFinalCompressed);
                        break;
                    case CCITT_FAX_DECODE:
                    case CCITT_FAX_DECODE_FULLNAME:
                        FilterCCITT oCCITTEncode = new FilterCCITT(pDoc, pCurDecodeParam);
                        pFinalCompressed = oCCITTEncode.Encode(pFinalCompressed);
                        break;
                    case JBIG2_DECODE_FULLNAME:
                        PDFUtil.Report.Msg("Filter\\JBIG2", "JBIG2 Encoder is not implemented!");
                        break;
                    case CRYPT_DECODE_FULLNAME:
                        break;
                }
            }

            // Buffering the result into a new block replaces the old block object. Anyone still
            // holding the stream returned by DataBlock keeps the old data.
            m_oDataBlock = new PDFBlockStream(PDFUtil.StreamToBuffer(pFinalCompressed, (int)pFinalCompressed.Length));
            m_oData[LENGTH_FULLNAME] = PDFNumber.Create(m_oDataBlock.Length);
            if (pDoc != null)
            {
                PDFXRef oXRef = pDoc.GetXRef(PDFXRefPtr);
                if (oXRef != null)
                {
                    oXRef.DataModified = true;
                    oXRef.SetData(this);
                }
            }
        }

        #region IInternalComparable Members

        /// <summary>
        /// Equal only when the other object is also a PDFStream, the base dictionary comparison
        /// passes, and the blocks are equal by PDFBlockStream.Equals.
        /// </summary>
        public override bool CompareData(PDFObject pData)
        {
            PDFStream pStream = pData as PDFStream;
            if (pStream == null)
                return false;

            if (!base.CompareData(pStream))
                return false;

            if (m_oDataBlock.Equals(pStream.m_oDataBlock))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same checks as CompareData, but the dictionary comparison goes through the base deep
        /// compare with pDoc and the shared pComparisons set.
        /// </summary>
        public override bool DeepCompareData(Document pDoc, PDFObject pData, HashSet<Tuple<PDFXRefPtr, PDFXRefPtr>> pComparisons)
        {
            PDFStream pStream = pData as PDFStream;
            if (pStream == null)
                return false;

            if (!base.DeepCompareData(pDoc, pStream, pComparisons))
                return false;

            if (m_oDataBlock.Equals(pStream.m_oDataBlock))
                return true;
            else
                return false;
        }

        #endregion

        internal bool IsCompressed()
        {
            // Any value under either filter key counts, including filters that only re-encode such
            // as ASCIIHex, not only real compression.
            return GetValue(FILTER, FILTER_FULLNAME) != null;
        }

        /// <summary>
        /// Replaces the block's contents and rewrites Length to match. The block must already
        /// exist, because this member does not create one.
        /// </summary>
        internal void SetData(String pData)
        {
            m_oDataBlock.SetData(pData);
            m_oData[LENGTH_FULLNAME] = new PDFNumberInt((int)m_oDataBlock.Length);
        }

        internal void SetData(byte[] pData)
        {
            m_oDataBlock.SetData(pData);
            m_oData[LENGTH_FULLNAME] = new PDFNumberInt((int)m_oDataBlock.Length);
        }

        /// <summary>
        /// Appends to the existing block and rewrites Length from the new size, so the dictionary
        /// never lags behind the data.
        /// </summary>
        internal void Append(byte[] pAppendData)
        {
            m_oDataBlock.Append(pAppendData);
            m_oData[LENGTH_FULLNAME] = new PDFNumberInt((int)m_oDataBlock.Length);
        }
    }
}
