/*
 * Models a PDF stream object: the inherited dictionary entries plus a raw data block that holds
 * the bytes between the stream and endstream keywords. Parse cuts that block out of a larger
 * buffer. ToPDFStream, WriteData and ToPDFString wrap the dictionary and the data between the two
 * keywords again. TrimToLength, IsStreamTerminated and RebuildLength reconcile the /Length entry
 * with the real block size; a trim records the old size so that RebuildLengthPostTrimIfNeeded can
 * undo it. DeCompress runs the named filters in array order. Compress and AddASCII85 re-encode the
 * data, rewrite /Length and flag the cross-reference entry as modified.
 */
#region Using Directives

using Mirilix;
using Mirilix.Framework.Support.Undo.Recovery;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.Util;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

#endregion

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// The dictionary entries live in the inherited m_oData; the data itself is held separately in
    /// m_oDataBlock, and most mutators here rewrite the Length entry so the two stay in step.
    /// </summary>
    internal class PDFStream : PDFDictionary
    {
        #region Filter enumeration

        /// <summary>
        /// Every filter with both spellings has a SHORT member and a FULLNAME member. SetFilter
        /// writes SHORT members under the abbreviated /F key with abbreviated names, and FULLNAME
        /// members under /Filter. JBIG2, JPX and Crypt have only the full form; NONE removes both
        /// keys.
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
        };

        #endregion

        #region Private Static Data

        /// <summary>
        /// The same static byte arrays are used to search in Parse and to write in ToPDFStream, so
        /// their contents must stay unchanged.
        /// </summary>
        private static byte[] STREAM_DATA_MARKER = PDFUtil.StrToByte("stream");
        private static byte[] ENDSTREAM_DATA_MARKER = PDFUtil.StrToByte("endstream");

        #endregion

        #region Private Data

        /// <summary>
        /// Holds an arbitrary object tied to this stream. Clone copies it through ICloneable when
        /// it can, and OptimizorDispose disposes and drops it.
        /// </summary>
        private object m_oCachedObj;
        /// <summary>
        /// This can be null after the parameterless constructor or a failed Parse. ToPDFStream,
        /// AppendData, SetData, CompareData and the Length-repair paths read it directly, so it
        /// must be set before they are called.
        /// </summary>
        protected PDFBlock m_oDataBlock;
        /// <summary>
        /// The value -1 means no trim is pending. Any other value is the block length from before
        /// TrimToLength shortened the block to /Length; RebuildLengthPostTrimIfNeeded restores that
        /// size and resets this field to -1.
        /// </summary>
        private int m_iPostTrimLength;

        #endregion

        #region Public Static Members

        /// <summary>
        /// Parses out Stream data and creates a new stream object.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pMarker"></param>
        /// <param name="pDict"></param>
        /// <returns></returns>
        public static PDFStream ParseData(PDFBlock pData, ref int pMarker, PDFDictionary pDict)
        {
            // The dictionary is attached before Parse runs. If Parse finds no stream keyword, the
            // returned object has that dictionary and no data block.
            var x = new PDFStream(pDict);
            x.Parse(pData, ref pMarker);
            return x;
        }

        /// <summary>
        /// The dictionary text is parsed first, and then the given block becomes the data as is,
        /// with no search for keywords.
        /// </summary>
        public static PDFStream ParseDataInline(PDFBlock pDictData, PDFBlock pStreamData)
        {
            var x = new PDFStream();
            x.ParseInLine(pDictData, pStreamData);
            return x;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PDFStream()
        {
            // This leaves the object with no block; one must be assigned through parsing or
            // SetData's caller before any output or length method runs.
            m_oDataBlock = null;
            m_oCachedObj = null;
            m_iPostTrimLength = -1;
        }

        /// <summary>
        /// SetDictionary supplies the entries; the data block stays null until Parse runs.
        /// </summary>
        public PDFStream(PDFDictionary pDict)
        {
            m_iPostTrimLength = -1;
            SetDictionary(pDict);
            m_oDataBlock = null;
            m_oCachedObj = null;
        }

        /// <summary>
        /// pDataBlock must not be null, because its length is read at once to seed /Length. That
        /// makes the declared length match the data from the start.
        /// </summary>
        public PDFStream(PDFBlock pDataBlock)
        {
            m_iPostTrimLength = -1;
            m_oDataBlock = pDataBlock;
            m_oData["Length"] = new PDFNumber((int)m_oDataBlock.Length);
            m_oCachedObj = null;
        }

        #endregion

        #region Clone

/// <summary>
/// Inherited abstract function from PDF object,
/// creates a copy of itself.
/// </summary>
/// <returns></returns>
private PDFObject CloneInternal(bool full)
{
    // The dictionary part is copied by CloneData before any data block is attached to the new
    // object.
    PDFStream oStream = new PDFStream();
    CloneData(oStream);
    if (m_oDataBlock != null)
    {
        // The pending trim size is copied only together with a block, since it describes that
        // block.
        oStream.m_iPostTrimLength = m_iPostTrimLength;
        // The full flag picks PDFBlock.CloneFull instead of Clone; CloneFull serves the CloneFull
        // override and Clone serves Clone.
        if (full)
            oStream.m_oDataBlock = m_oDataBlock.CloneFull();
        else
            oStream.m_oDataBlock = m_oDataBlock.Clone();

        PDFObject oTmp = null;
        // TryGetValue returns true with a null value only when the key exists but holds null. In
        // that case Length is filled from the cloned block; an absent key stays absent.
        if (oStream.m_oData.TryGetValue("Length", out oTmp) && oTmp == null)
            oStream.m_oData["Length"] = new PDFNumber((float)oStream.m_oDataBlock.Length);
    }
    // A cached object that is not ICloneable is shared by reference between the original and the
    // clone, so OptimizorDispose on either one disposes the object both hold.
    if (m_oCachedObj != null)
    {
        if (m_oCachedObj is System.ICloneable)
            oStream.m_oCachedObj = (m_oCachedObj as System.ICloneable).Clone();
        else
            oStream.m_oCachedObj = m_oCachedObj;
    }
    return oStream;
}

public override PDFObject Clone()
{
    return this.CloneInternal( false );
}

public override PDFObject CloneFull()
{
    return this.CloneInternal( true );
}

#endregion

        #region data parsing

        /// <summary>
        /// Finds the stream keyword at or after pMarker and then the line end after it; the data
        /// starts at the byte after that line end. pMarker is never advanced. When either search
        /// fails, the method returns and the current block is left unchanged. Exceptions are
        /// reported through PDFUtil.Report instead of being thrown.
        /// </summary>
        public void Parse(PDFBlock pData, ref int pMarker)
        {
            try
            {
                int iStart = pData.IndexOf(STREAM_DATA_MARKER, pMarker);
                int iStreamStart;
                if (iStart > -1)
                {
                    iStreamStart = iStart + STREAM_DATA_MARKER.Length;
                    // A line feed is looked for first and a lone carriage return only as a
                    // fallback. With "stream\r\n" and the LF found, the data starts after both
                    // bytes: keyword at 40 gives a search start of 46, the LF at 47, and the data
                    // at 48.
                    iStart = pData.IndexOf(10, iStreamStart, 4, new byte[2] { 13, 32 });

                    if (iStart == -1)
                        iStart = pData.IndexOf(13, iStreamStart, 4, new byte[1] { 32 });
                }
                if (iStart == -1)
                {
                    return;
                }

                // LastIndexOf searches the whole of pData, not only the part after the start, so
                // pData is expected to hold just this object. Without an endstream keyword, the
                // data runs to the end of the buffer.
                int iEnd = pData.LastIndexOf(ENDSTREAM_DATA_MARKER);
                if (iEnd == -1)
                    iEnd = (int)pData.Length;

                // The length runs from after the line end up to the endstream keyword, so any line
                // end before endstream stays in the data. For example, a line end at 20 and
                // endstream at 120 give SubBlock(21, 99). TrimToLength or RebuildLength later cut
                // the data back to /Length.
                m_oDataBlock = pData.SubBlock(iStart + 1, iEnd - iStart - 1);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// The stream data comes in as its own block here, so no keyword search happens; the
        /// dictionary is parsed by the inherited overload.
        /// </summary>
        public void ParseInLine(PDFBlock pDictData, PDFBlock pDataStream)
        {
            ParseInLine(pDictData);
            m_oDataBlock = pDataStream;
        }
        #endregion

        /// <summary>
        /// Setting a new value does not dispose the previous one; call OptimizorDispose first if
        /// the old object owns resources.
        /// </summary>
        public object CachedObj
        {
            get
            { return m_oCachedObj; }
            set
            { m_oCachedObj = value; }
        }

        /// <summary>
        /// Disposes the cached object when it implements IDisposable and clears the reference in
        /// either case; when nothing is cached, this does nothing.
        /// </summary>
        internal void OptimizorDispose()
        {
            if (m_oCachedObj != null)
            {
                if (m_oCachedObj is System.IDisposable)
                {
                    (m_oCachedObj as System.IDisposable).Dispose();
                }
                m_oCachedObj = null;
            }
        }

        /// <summary>
        /// Returns the live block, not a copy, so changes made through it do not update /Length.
        /// </summary>
        internal PDFBlock GetTableData()
        {
            return m_oDataBlock;
        }

        #region Interface from UndoContextPack
        public override string ToString()
        {
            // The placeholder {data} keeps debug text short instead of dumping the bytes.
            return base.ToString() + "\r\nstream {data} endstream";
        }

        /// <summary>
        /// Builds the text form as dictionary, LF, "stream", LF, data, LF, "endstream". Unlike
        /// ToPDFStream, it does not trim to /Length first, and it turns the data into text through
        /// PDFBlock.ToString.
        /// </summary>
        public override string ToPDFString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToPDFString());
            sb.Append('\n');
            sb.Append("stream");
            sb.Append('\n');
            if (m_oDataBlock != null)
                sb.Append(m_oDataBlock.ToString());
            sb.Append('\n');
            sb.Append("endstream");
            return sb.ToString();
        }

        /// <summary>
        /// The constant 18 is the framing that WriteData adds around the data: "\nstream\n" is 8
        /// characters and "\nendstream" is 10.
        /// </summary>
        public override long GetSize()
        {
            string dictString = base.ToPDFString();
            int streamLength = m_oDataBlock != null ? (int)m_oDataBlock.Count : 0;
            int totalLength = dictString.Length + streamLength + 18;
            return totalLength;
        }

        /// <summary>
        /// The total byte count is worked out before anything is written, so that
        /// WriteDataStringLength can write it ahead of the content. The framing text is UTF-8
        /// encoded, and the data length comes from GetLengthUTF8 so that it matches what
        /// WriteDataUTF8 then writes.
        /// </summary>
        public override void WriteData(TransactionWriter pBW)
        {
            string dictString = base.ToPDFString();
            var StrBefore = new StringBuilder();
            var StrAfter = new StringBuilder();
            StrBefore.Append(dictString);
            StrBefore.Append('\n');
            StrBefore.Append("stream");
            StrBefore.Append('\n');
            StrAfter.Append('\n');
            StrAfter.Append("endstream");
            byte[] oDictBytes = System.Text.Encoding.UTF8.GetBytes(StrBefore.ToString());
            byte[] oDictAfter = System.Text.Encoding.UTF8.GetBytes(StrAfter.ToString());
            int streamLength = m_oDataBlock != null ? m_oDataBlock.GetLengthUTF8() : 0;
            int totalLength = oDictBytes.Length + streamLength + oDictAfter.Length;
            base.WriteDataStringLength(pBW, totalLength);
            pBW.Write(oDictBytes);
            if (m_oDataBlock != null)
                m_oDataBlock.WriteDataUTF8(pBW);
            pBW.Write(oDictAfter);
        }
        #endregion

        public string ToPDFStringDictOnly()
        {
            return base.ToPDFString();
        }

        /// <summary>
        /// TrimToLength runs before the dictionary is written, so a repaired /Length is the one
        /// that gets written. pSavingToPDF is true when there is no document or the document is not
        /// IsInSisterhood; in that case the block is not shortened and only an invalid /Length is
        /// replaced. m_oDataBlock must be set.
        /// </summary>
        public override void ToPDFStream(Document pDoc, Stream pStream)
        {

            this.TrimToLength(pDoc, pDoc != null ? !pDoc.IsInSisterhood : true);
            base.ToPDFStream(pDoc, pStream);

            //Stream data
            pStream.WriteByte(10);
            pStream.Write(STREAM_DATA_MARKER, 0, STREAM_DATA_MARKER.Length);
            pStream.WriteByte(10);
            m_oDataBlock.WriteData(pStream);
            // IsStreamTerminated is true when the data already ends with the one or two line-end
            // bytes beyond /Length, so no extra LF is added before endstream.
            if (!this.IsStreamTerminated(pDoc))
                pStream.WriteByte(10);
            pStream.Write(ENDSTREAM_DATA_MARKER, 0, ENDSTREAM_DATA_MARKER.Length);

        }

        /// <summary>
        /// Indented display form; pShowPointerHints is only passed on to the dictionary, and the
        /// data again appears as the placeholder {data}.
        /// </summary>
        public override string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToFormatedPDFString(pIndent, pShowPointerHints));
            sb.Append(' ', pIndent);

            sb.Append("stream");
            sb.Append(" {data} ");

            sb.Append("endstream");
            return sb.ToString();
        }


        /// <summary>
        /// /Length is resolved through DeXRef unless the document is rebuilt. A rebuilt document, a
        /// missing or negative value, or a value larger than the data all make /Length be replaced
        /// by the real block length. Without a document, an indirect /Length is not a PDFNumber and
        /// is replaced as well. A valid shorter /Length cuts the block only when pSavingToPDF is
        /// false.
        /// </summary>
        public void TrimToLength(Document pDoc, bool pSavingToPDF = false)
        {

            PDFObject oLength = this["Length"];
            PDFNumber oLengthNum = (pDoc != null) ? (!pDoc.IsRebuilt ? pDoc.DeXRef(oLength) : null) as PDFNumber : oLength as PDFNumber;
            int iDataLen = m_oDataBlock != null ? (int)m_oDataBlock.Length : 0;
            // Without a block, iDataLen is 0, so any positive /Length counts as too large and is
            // reset to 0.
            if (oLengthNum == null || oLengthNum.ValueInt < 0 || oLengthNum.ValueInt > iDataLen)
            {
                m_oData["Length"] = new PDFNumber(m_oDataBlock != null ? (int)m_oDataBlock.Length : 0);
            }
            else
            {
                //there is extra data in the stream... we will keep it there as we may need it.
                // If someone modifies the length, then its going to break anyways.
                if (oLengthNum.ValueInt != iDataLen && !pSavingToPDF)
                {
                    // For example, with /Length 100 and 102 bytes of data ending in CR LF, this
                    // keeps 102 for RebuildLengthPostTrimIfNeeded and cuts the block to 100. A
                    // second call then sees equal lengths, so the saved 102 is not overwritten.
                    m_iPostTrimLength = iDataLen;
                    m_oDataBlock.SetLengthSafe(oLengthNum.ValueInt);
                }
            }
        }

        /// <summary>
        /// Returns true only when the data is one or two bytes longer than /Length and those extra
        /// bytes are all CR or LF. /Length is resolved the same way as in TrimToLength. With
        /// /Length 100, 102 bytes of data ending 13,10 gives true; a single extra byte 32 gives
        /// false.
        /// </summary>
        public bool IsStreamTerminated(Document pDoc)
        {
            PDFObject oLength = this["Length"];
            PDFNumber oLengthNum = (pDoc != null) ? (!pDoc.IsRebuilt ? pDoc.DeXRef(oLength) : null) as PDFNumber : oLength as PDFNumber;
            if (oLengthNum == null) // invalid /Length
                return false;
            int iLength = oLengthNum.ValueInt;
            int iDataLen = m_oDataBlock != null ? (int)m_oDataBlock.Length : 0;

            // A missing, negative or too-large length means the data cannot be trusted to hold a
            // line end, so the caller writes its own.
            if (iLength < 0 || iLength > iDataLen) // /Length pointin to violation
                return false;

            if (iLength < iDataLen) // there is extra data in the length, which indicates a possizable end of stream marker
            {
                // The two-byte case accepts any mix of CR and LF, so LF LF and LF CR count as well
                // as CR LF.
                switch (iDataLen - iLength)
                {
                    case 0:
                        return false;
                    case 1:
                        switch (m_oDataBlock.GetByte(iDataLen - 1))
                        {
                            case 10: //LF
                                return true;
                            case 13: //CR
                                return true;
                            default:
                                return false;
                        }
                    case 2:
                        byte lastByte = m_oDataBlock.GetByte(iDataLen - 1);
                        byte byteBeforeLast = m_oDataBlock.GetByte(iDataLen - 2);
                        if ((lastByte == 10 || lastByte == 13) && (byteBeforeLast == 10 || byteBeforeLast == 13))
                            return true;
                        return false;
                    default:
                        //data is there, but we are out of sync
                        // trust the length
                        return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Undoes a TrimToLength cut by putting the block back to its saved size and setting
        /// /Length to that size. It returns true only when a trim was pending, and the block must
        /// still exist.
        /// </summary>
        internal bool RebuildLengthPostTrimIfNeeded()
        {
            if (m_iPostTrimLength != -1)
            {
                m_oDataBlock.SetLengthSafe(m_iPostTrimLength);
                m_oData["Length"] = new PDFNumber((int)m_oDataBlock.Length);
                m_iPostTrimLength = -1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// pDoc is needed whenever /Length is indirect or must be repaired. A missing, non-numeric
        /// or out-of-range /Length marks the object for rebuild and is set to the block length. A
        /// valid shorter length cuts the block only if the shortened data still decodes. This
        /// method always returns true and, unlike TrimToLength, records no size to restore.
        /// </summary>
        public bool RebuildLength(Document pDoc)
        {
            PDFObject oLength;
            m_oData.TryGetValue("Length", out oLength);
            if (oLength is PDFXRefPtr)
                oLength = pDoc.DeXRef(oLength);
            PDFNumber oLengthNum = oLength as PDFNumber;
            if (oLengthNum == null)
            {
                pDoc.MarkForRebuild(this.ObjRef);
                m_oData["Length"] = new PDFNumber((int)m_oDataBlock.Length);
                return true;
            }

            int iLength = oLengthNum.ValueInt;
            int iDataLen = m_oDataBlock != null ? (int)m_oDataBlock.Length : 0;

            if (iLength < 0 || iLength > iDataLen)
            {
                pDoc.MarkForRebuild(this.ObjRef);
                m_oData["Length"] = new PDFNumber(iDataLen);
            }
            else
            {
                if (iLength != iDataLen)
                {
                    // For example, with /Length 500 and 502 bytes of data, the block is cut to 500
                    // as a trial; if that data fails TestCanDecode, it goes back to 502 and
                    // /Length stays 500.
                    m_oDataBlock.SetLengthSafe(iLength);
                    if (!TestCanDecode(pDoc))
                        m_oDataBlock.SetLengthSafe(iDataLen);
                }
            }
            return true;
        }

        /// <summary>
        /// Image streams count as decodable when PDFImage.GetImage(true) returns an image; both the
        /// Subtype and SubType keys are checked. Other streams are run through DeCompress and read
        /// to the end in 4096-byte chunks, so decoders that work as the data is read are fully
        /// exercised. Any exception, including a null resolved subtype path throwing, yields false.
        /// </summary>
        private bool TestCanDecode(Document pDoc)
        {
            try
            {
                PDFName oSubtype;
                if (this.m_oData.ContainsKey("Subtype"))
                {
                    oSubtype = pDoc.DeXRef(this.m_oData["Subtype"]) as PDFName;
                    if (oSubtype != null && oSubtype.Value == "Image")
                    {
                        var oImgc = new PDFImage(pDoc, this);
                        ADrawImage oImg = oImgc.GetImage(true);
                        return oImg != null;
                    }
                }
                if (this.m_oData.ContainsKey("SubType"))
                {
                    oSubtype = pDoc.DeXRef(this.m_oData["SubType"]) as PDFName;
                    if (oSubtype != null && oSubtype.Value == "Image")
                    {
                        var oImgc = new PDFImage(pDoc, this);
                        ADrawImage oImg = oImgc.GetImage(true);
                        return oImg != null;
                    }
                }
                int total = 0;
                byte[] b = new byte[4096];
                ImageTypeEnum pImageType = ImageTypeEnum.None;
                // pImageType only satisfies DeCompress's ref parameter; the image type it reports
                // is not used here.
                Stream stream = DeCompress(pDoc, false, ref pImageType);
                while (stream.Read(b, 0, b.Length) > 0)
                {
                    total++;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        //If there is a /Length value and it is not set then mark it needing fix.
        public bool CheckRebuildLength(Document pDoc)
        {
            PDFObject oLength;
            m_oData.TryGetValue("Length", out oLength);

            if (oLength is PDFXRefPtr)
                oLength = pDoc.DeXRef(oLength);
            if (oLength == null || oLength is PDFNull)
            {
                pDoc.MarkForRebuild(this.ObjRef);
                m_oData["Length"] = new PDFNumber((int)m_oDataBlock.Length);

                PDFUtil.Report.MsgSilent("Stream needed a length rebuild!!!");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks every filter name, whether /Filter holds a single name or an array, for either
        /// LZW spelling. Array entries must resolve to names, and a single non-null filter must be
        /// a PDFName, since their Value is read after an as-cast. With no filter, sFilter stays
        /// empty and the result is false.
        /// </summary>
        public bool HasLZW(Document pDocument)
        {
            PDFObject oFilter = pDocument.DeXRef(GetValue("F", "Filter"));

            int iFilters = 1;
            bool bMulti = false;
            string sFilter = string.Empty;

            //See how many filters there are, only one filter needs to be changed.
            if (oFilter is PDFArray)
            {
                iFilters = (oFilter as PDFArray).Length;
                bMulti = true;
            }
            for (int i = 0; i < iFilters; i++)
            {
                if (bMulti)
                {
                    sFilter = (pDocument.DeXRef((oFilter as PDFArray)[i]) as PDFName).Value;
                }
                else
                {
                    if (oFilter != null && oFilter != PDFNull.PDF_NULL)
                    {
                        sFilter = (oFilter as PDFName).Value;
                    }
                }

                switch (sFilter)
                {
                    case "LZW":
                        return true;
                    case "LZWDecode":
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike HasFilterKey, this resolves an indirect reference first, so the result reflects
        /// the resolved object.
        /// </summary>
        public bool HasFilter(Document pDocument)
        {
            PDFObject oFilter = pDocument.DeXRef(GetValue("F", "Filter"));
            return (oFilter != null);
        }

        /// <summary>
        /// Convenience overload that asks for fully decoded data and discards the image type.
        /// </summary>
        public Stream DeCompress(Document pDoc)
        {
            ImageTypeEnum pImageType = ImageTypeEnum.None;
            return DeCompress(pDoc, false, ref pImageType);
        }

        /// <summary>
        /// Starts from the raw block, rewound, and passes it through each named filter in array
        /// order, each filter reading the previous output. With no filters, the block itself is
        /// returned, so reading from the result moves its position. Unknown names and Crypt leave
        /// the data unchanged. pImageType ends up as set by the last filter that assigns it, and
        /// pGetRaw is passed to every decoder.
        /// </summary>
        public Stream DeCompress(Document pDoc, bool pGetRaw, ref ImageTypeEnum pImageType)
        {
            PDFObject oFilter = pDoc.DeXRef(GetValue("F", "Filter"));

            PDFObject oDecodeParms = pDoc.DeXRef(GetValue("DP", "DecodeParms"));
            int iFilters = 1;
            bool bMulti = false;
            string sFilter = null;
            PDFDictionary oParams = null;
            if (oFilter is PDFArray)
            {
                iFilters = (oFilter as PDFArray).Length;
                bMulti = true;
            }
            else if (oDecodeParms is PDFArray)
            {
                PDFArray oDPSimple = oDecodeParms as PDFArray;
                if (oDPSimple.Length == 1)
                {
                    oDecodeParms = pDoc.DeXRef(oDPSimple[0]);
                    string sDPName = "DecodeParms";
                    // The entry is written back under the key the stream already uses, DecodeParms
                    // if it resolves to something, otherwise DP.
                    if (pDoc.DeXRef(this[sDPName]) == null)
                        sDPName = "DP";

                    // The in-place dictionary edit is wrapped in a document transaction and the
                    // object is marked for rebuild, so the change is recorded like other edits.
                    pDoc.TransactionStart("*", DocTransRebuildEnum.doc, (Mirilix.Framework.View.DocumentContext.PagePosition)null);
                    pDoc.MarkForRebuild(this);
                    this[sDPName] = oDecodeParms;
                    pDoc.TransactionEnd();
                }
                else
                    oDecodeParms = null;
            }
            Stream oData = m_oDataBlock;

            if (oData.CanSeek)
                oData.Position = 0;

            for (int i = 0; i < iFilters; i++)
            {
                if (bMulti)
                {
                    sFilter = (pDoc.DeXRef((oFilter as PDFArray)[i]) as PDFName).Value;
                    if (oDecodeParms != null && oDecodeParms is PDFArray)
                    {
                        PDFArray oParamArray = oDecodeParms as PDFArray;
                        if (i < oParamArray.Length)
                        {
                            PDFObject oTmp = pDoc.DeXRef(oParamArray[i]);
                            oParams = oTmp as PDFDictionary;
                        }
                    }
                }
                else
                {
                    // With no filter, the presence of a FlateDecode key in the dictionary alone
                    // still causes Flate decoding; otherwise the empty name matches no case and
                    // the data passes through.
                    if (oFilter == null || oFilter == PDFNull.PDF_NULL) //NO filter (could still have parameters)
                    {
                        if (base.HasKey("FlateDecode"))
                            sFilter = "FlateDecode";
                        else
                            sFilter = "";
                        oParams = null;
                    }
                    else
                    { //Only one filter
                        sFilter = (oFilter as PDFName).Value;
                        oParams = oDecodeParms as PDFDictionary;
                    }
                }
                // Later filters read the previous decoder's output, which is rewound only when
                // that stream can seek.
                if (i > 0 && oData.CanSeek)
                    oData.Position = 0;
                switch (sFilter)
                {
                    case "LZW":
                    case "LZWDecode":
                        var oLZW = new FilterLZW(oParams);
                        oData = oLZW.Decode(oData, pGetRaw);
                        break;
                    case "Fl":
                    case "FlateDecode":
                        // For Flate, the image type comes from the predictor and bit-depth
                        // analysis in GetImageType rather than being fixed here.
                        pImageType = GetImageType(pDoc);
                        var oFlate = new FilterFlate(oParams);
                        oData = oFlate.Decode(oData, pGetRaw);
                        break;
                    case "RL":
                    case "RunLengthDecode":
                        var oRunLength = new FilterRunLength();
                        oData = oRunLength.Decode(oData, pGetRaw);
                        break;
                    case "DCT":
                    case "DCTDecode":
                        pImageType = ImageTypeEnum.JPEG;
                        // The DCT decoder is always built with the quality value 75 here.
                        var oJpeg = new FilterDCT(oParams, 75);
                        oData = oJpeg.Decode(oData, pGetRaw);
                        break;
                    case "CCF":
                    case "CCITTFaxDecode":
                        pImageType = ImageTypeEnum.BitmapMono;
                        var oCCITT = new FilterCCITT(pDoc, oParams);
                        oData = oCCITT.Decode(oData, pGetRaw);
                        break;
                    case "JBIG2Decode":
                        pImageType = ImageTypeEnum.BitmapMono;
                        var oJBIG2 = new FilterJBIG2(pDoc, oParams);
                        oData = oJBIG2.Decode(oData, pGetRaw);
                        break;
                    case "JPXDecode":
                        var oJPX = new FilterJPX2(oParams);
                        oData = oJPX.Decode(oData, pGetRaw);
                        pImageType = ImageTypeEnum.JPEG2000;
                        break;
                    case "AHx":
                    case "ASCIIHexDecode":
                        var oAsciiHex = new FilterASCIIHEX();
                        oData = oAsciiHex.Decode(oData, pGetRaw);
                        break;
                    case "A85":
                    case "ASCII85Decode":
                        var oAscii85 = new FilterASCII85();
                        oData = oAscii85.Decode(oData, pGetRaw);
                        break;
                    case "Crypt":
                        // Do Nothing
                        break;
                } //call decription filter
            } //for each filter


            return oData;
        }

        /// <summary>
        /// A bit depth of 1, or an ImageMask true with no bit depth given, means monochrome before
        /// any filter is looked at. Otherwise the filters are walked and the first decisive one
        /// wins; everything else falls back to Bitmap. For example, [/ASCII85Decode /FlateDecode]
        /// without parameters gives Bitmap_ZIP, and [/FlateDecode /DCTDecode] gives JPEG.
        /// </summary>
        public ImageTypeEnum GetImageType(Document pDoc)
        {
            PDFObject oFilter = pDoc.DeXRef(GetValue("F", "Filter"));

            PDFObject oDecodeParms = pDoc.DeXRef(GetValue("DP", "DecodeParms"));
            PDFObject oBPC = pDoc.DeXRef(GetValue("BPC", "BitsPerComponent"));
            if (oBPC is PDFNumber && (oBPC as PDFNumber).ValueInt == 1)
                return ImageTypeEnum.BitmapMono;

            if (oBPC == null)
            {
                PDFBool oBool = pDoc.DeXRef(GetValue("IM", "ImageMask")) as PDFBool;
                if (oBool != null && oBool.Value)
                    return ImageTypeEnum.BitmapMono;
            }


            int iFilters = 1;
            bool bMulti = false;
            string sFilter = null;
            PDFDictionary oParams = null;
            if (oFilter is PDFArray)
            {
                iFilters = (oFilter as PDFArray).Length;
                bMulti = true;
            }

            for (int i = 0; i < iFilters; i++)
            {
                if (bMulti)
                {
                    sFilter = (pDoc.DeXRef((oFilter as PDFArray)[i]) as PDFName).Value;
                    if (oDecodeParms != null && oDecodeParms is PDFArray)
                    {
                        PDFObject oTmp = (oDecodeParms as PDFArray)[i];
                        oParams = oTmp as PDFDictionary;
                    }
                }
                else
                {
                    if (oFilter == null || oFilter == PDFNull.PDF_NULL) //NO filter (could still have parameters)
                    {
                        if (base.HasKey("FlateDecode"))
                            sFilter = "FlateDecode";
                        else
                            sFilter = "";
                        oParams = null;
                    }
                    else
                    { //Only one filter
                        sFilter = (oFilter as PDFName).Value;
                        oParams = oDecodeParms as PDFDictionary;
                    }
                }
                switch (sFilter)
                {
                    case "Fl":
                    case "FlateDecode":
                        if (oParams != null)
                        {
                            PDFNumber oPred = oParams["Predictor"] as PDFNumber;
                            if (oPred != null)
                            {
                                switch (oPred.ValueInt)
                                {
                                    case 1: //None

                                        return ImageTypeEnum.Bitmap;
                                    case 2:
                                        return ImageTypeEnum.Bitmap_TIFF;
                                    case 3:
                                    case 4:
                                    case 5:
                                    case 6:
                                    case 7:
                                    case 8:
                                    case 9:
                                        return ImageTypeEnum.Bitmap; // just return that it is bitmap data.
                                    case 10:
                                    case 11:
                                    case 12:
                                    case 13:
                                    case 14:
                                    case 15:
                                        return ImageTypeEnum.Bitmap_PNG;
                                }
                                return ImageTypeEnum.Bitmap;
                            }
                        }
                        else if (i + 1 == iFilters)
                        {
                            return ImageTypeEnum.Bitmap_ZIP;
                        }
                        break;
                    case "DCT":
                    case "DCTDecode":
                        return ImageTypeEnum.JPEG;
                    case "JPXDecode":
                        return ImageTypeEnum.JPEG2000;

                    case "CCF":
                    case "CCITTFaxDecode":
                        return ImageTypeEnum.BitmapMono;
                    case "JBIG2Decode":
                        return ImageTypeEnum.BitmapMono;
                    case "RL":
                    case "RunLengthDecode":
                    case "Crypt":
                    case "LZW":
                    case "LZWDecode":
                    default:
                        //Default to printing it as a png/bitmap.
                        break;
                }
            } //for each filter

            return ImageTypeEnum.Bitmap;
        }


        #region Filter encodes

        /// <summary>
        /// Adds ASCII85 as the outermost encoding and re-encodes the current data; this returns
        /// true only when the data was changed. No filter gives /Filter /ASCII85Decode with the
        /// parameters removed, and ASCII85 already first does nothing. The short names are used
        /// only when the stream already uses the /F key.
        /// </summary>
        public bool AddASCII85(Document pDoc)
        {
            bool bEncode = false;
            PDFObject oFilter = pDoc.DeXRef(GetValue("F", "Filter"));
            PDFObject oDecodeParms = pDoc.DeXRef(GetValue("DP", "DecodeParms"));

            bool bFullName = !m_oData.ContainsKey("F");

            if (oFilter == null)
            {
                pDoc.MarkForRebuild(ObjRef);
                SetFilter(FilterEnum.ASCII_85_FULLNAME, null);
                bEncode = true;
            }
            else if (oFilter is PDFName)
            {
                string sFilter = (oFilter as PDFName).Value;
                switch (sFilter)
                {
                    case "A85":
                    case "ASCII85Decode":
                        // its already there nothing to ADD on at all.

                        break;
                    default:
                        pDoc.MarkForRebuild(ObjRef);
                        // we need to set the new /F as an array and make the old one element 1.
                        PDFArray oFilterNew = new PDFArray();
                        PDFArray oParamNew = new PDFArray();


                        oFilterNew.Add(new PDFName(bFullName ? "ASCII85Decode" : "A85", false));
                        oFilterNew.Add(oFilter);
                        m_oData[(bFullName ? "Filter" : "F")] = oFilterNew;

                        if (oDecodeParms != null)
                        {
                            oParamNew.Add(PDFNull.PDF_NULL);
                            oParamNew.Add(oDecodeParms);
                            m_oData[(bFullName ? "DecodeParms" : "DP")] = oParamNew;
                        }
                        bEncode = true;
                        break;
                }
            }
            else if (oFilter is PDFArray)
            {
                //We have an array, we need to set the first element of the filter to the full name;
                // this assumes that there are no repeats.  If there are repeats then we would crash and burn
                // but you can't have multiple encoding/decoding filters.
                PDFArray oFilterList = oFilter as PDFArray;
                // For an existing array, the first entry is replaced by the ASCII85 name and the
                // first parameter entry by null, as the existing comment above describes.
                if (oFilterList.Length > 0)
                {
                    PDFName oFirst = oFilterList[0] as PDFName;
                    if (oFirst != null)
                    {
                        switch (oFirst.Value)
                        {
                            case "A85":
                            case "ASCII85Decode":
                                break;
                            default:
                                //its not already an A85 so we need to ADD it on.
                                pDoc.MarkForRebuild(ObjRef);
                                oFilterList.SetElement(0, new PDFName(bFullName ? "ASCII85Decode" : "A85", true));
                                m_oData[(bFullName ? "Filter" : "F")] = oFilterList;

                                PDFArray oParamList = oDecodeParms as PDFArray;
                                if (oParamList != null)
                                {
                                    oParamList.SetElement(0, PDFNull.PDF_NULL);
                                    m_oData[(bFullName ? "DecodeParms" : "DP")] = oParamList;
                                }
                                bEncode = true;
                                break;
                        }
                    }
                }
            }
            if (bEncode) //Filter encoder not implemented so we have to just encode it to ascii85 manually.
            {
                var oAscii85 = new FilterASCII85();
                // The new block replaces the old one, /Length is set as a float number, and the
                // cross-reference entry is flagged so the modified data is written out.
                Stream oEncoded = oAscii85.Encode(m_oDataBlock);
                m_oDataBlock = new PDFBlock(PDFUtil.StreamToBuffer(oEncoded, (int)oEncoded.Length));
                m_oData["Length"] = new PDFNumber((float)m_oDataBlock.Length);

                var xRef = pDoc.GetXRef(ObjRef);
                if (xRef != null)
                {
                    xRef.DataModified = true;
                }
            }


            return bEncode;
        }
        /// <summary>
        /// Only rewrites dictionary entries and never touches the data, so callers must encode the
        /// data to match. Only NONE removes both filter keys; other cases set one key. DecodeParms
        /// and DP are always removed, and pFilterParams, when given, is stored under the key that
        /// matches the name form; for NONE that is DecodeParms.
        /// </summary>
        public void SetFilter(FilterEnum pFilter, PDFDictionary pFilterParams)
        {
            bool bFullName = true;
            switch (pFilter)
            {
                case FilterEnum.ASCII_85_FULLNAME:
                    m_oData["Filter"] = new PDFName("ASCII85Decode", false);
                    break;
                case FilterEnum.ASCII_85_SHORT:
                    m_oData["F"] = new PDFName("A85", false);
                    bFullName = false;
                    break;
                case FilterEnum.ASCII_HEX_FULLNAME:
                    m_oData["Filter"] = new PDFName("ASCIIHexDecode", false);
                    break;
                case FilterEnum.ASCII_HEX_SHORT:
                    m_oData["F"] = new PDFName("AHx", false);
                    bFullName = false;
                    break;
                case FilterEnum.CCITT_FAX_FULLNAME:
                    m_oData["Filter"] = new PDFName("CCITTFaxDecode", false);
                    break;
                case FilterEnum.CCITT_FAX_SHORT:
                    m_oData["F"] = new PDFName("CCF", false);
                    bFullName = false;
                    break;
                case FilterEnum.CRYPT_FULLNAME:
                    m_oData["Filter"] = new PDFName("Crypt", false);
                    break;
                case FilterEnum.DCT_FULLNAME:
                    m_oData["Filter"] = new PDFName("DCTDecode", false);
                    break;
                case FilterEnum.DCT_SHORT:
                    m_oData["F"] = new PDFName("DCT", false);
                    bFullName = false;
                    break;
                case FilterEnum.FLATE_FULLNAME:
                    m_oData["Filter"] = new PDFName("FlateDecode", false);
                    break;
                case FilterEnum.FLATE_SHORT:
                    m_oData["F"] = new PDFName("Fl", false);
                    bFullName = false;
                    break;
                case FilterEnum.JBIG2_FULLNAME:
                    m_oData["Filter"] = new PDFName("JBIG2Decode", false);
                    break;
                case FilterEnum.JPX_FULLNAME:
                    m_oData["Filter"] = new PDFName("JPXDecode", false);
                    break;
                case FilterEnum.LZW_FULLNAME:
                    m_oData["Filter"] = new PDFName("LZWDecode", false);
                    break;
                case FilterEnum.LZW_SHORT:
                    m_oData["F"] = new PDFName("LZW", false);
                    bFullName = false;
                    break;
                case FilterEnum.NONE: //If none is set we just take off the filter
                    m_oData.Remove("Filter");
                    m_oData.Remove("F");
                    break;
                case FilterEnum.RUNLENGTH_FULLNAME:
                    m_oData["Filter"] = new PDFName("RunLengthDecode", false);
                    break;
                case FilterEnum.RUNLENGTH_SHORT:
                    m_oData["F"] = new PDFName("RL", false);
                    bFullName = false;
                    break;
            }
            m_oData.Remove("DecodeParms");
            m_oData.Remove("DP");
            if (bFullName)
            {
                if (pFilterParams != null)
                    m_oData["DecodeParms"] = pFilterParams;
            }
            else
            {
                if (pFilterParams != null)
                    m_oData["DP"] = pFilterParams;
            }
        }

        /// <summary>
        /// Encodes a drawn image with the stream's first filter and replaces the data. pQuality is
        /// used by DCT and JPX, and pDPI only by JBIG2; unknown names store the bitmap through
        /// AColorSpace. pDoc must be non-null when the data is replaced, because its
        /// cross-reference entry is flagged. The method returns false when it keeps the old data.
        /// </summary>
        public bool Compress(Document pDoc, ADrawImage pDrawImage, int pDPI = -1, int pQuality = -1, bool pSkipIfSizeIncreased = false)
        {
            long nPreLength = -1;
            if (this.m_oDataBlock != null)
                nPreLength = this.m_oDataBlock.Length;
            PDFObject oFilter = GetValue("F", "Filter");
            PDFObject oDecodeParams = GetValue("DP", "DecodeParms");
            if (pDoc != null)
                oDecodeParams = pDoc.DeXRef(oDecodeParams);
            bool bMulti = false;
            string sFilter = null;
            PDFDictionary oParams = null;
            if (oFilter is PDFArray)
            {
                int iFilters = (oFilter as PDFArray).Length;
                bMulti = true;
            }
            Stream oOutput = null;
            if (bMulti)
            {
                sFilter = ((oFilter as PDFArray)[0] as PDFName).Value;
                if (oDecodeParams != null && oDecodeParams is PDFArray)
                {
                    PDFObject oTmp = (oDecodeParams as PDFArray)[0];
                    oParams = oTmp as PDFDictionary;
                }
            }
            else
            {
                if (oFilter == null)
                {
                    sFilter = "";
                    oParams = null;
                }
                else
                { //Only one filter
                    sFilter = (oFilter as PDFName).Value;
                    oParams = oDecodeParams as PDFDictionary;
                }
            }
            switch (sFilter)
            {
                case "Fl":
                case "FlateDecode":
                    // Flate without parameters builds its own settings from the pixel format: 3
                    // colours at 8 bits by default, 1 colour at 1 bit for 1bpp indexed images, and
                    // 1 colour at 8 bits for 8bpp indexed images.
                    if (oParams == null)
                    {
                        int pColors = 3, pBits = 8;
                        switch (pDrawImage.PixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                pColors = 1;
                                pBits = 1;
                                break;

                            case PixelFormat.Format8bppIndexed:
                                pColors = 1;
                                break;
                        }

                        FilterFlate oImgFlate = new FilterFlate(1, pColors, pBits, pDrawImage.Width);
                        oOutput = oImgFlate.Encode(pDrawImage);
                    }
                    else
                    {
                        var oFlate = new FilterFlate(oParams);
                        oOutput = oFlate.Encode(pDrawImage);
                    }
                    break;
                case "DCT":
                case "DCTDecode":
                    var oJpeg = new FilterDCT(oParams, pQuality);
                    oOutput = oJpeg.Encode(pDrawImage);
                    break;

                case "JPXDecode":
                    var oJPX = new FilterJPX2(oParams, pQuality);
                    oOutput = oJPX.Encode(pDrawImage);
                    break;
                case "AHx":
                case "ASCIIHexDecode":
                    var oAsciiHex = new FilterASCIIHEX();
                    oOutput = oAsciiHex.Encode(pDrawImage);
                    break;
                case "A85":
                case "ASCII85Decode":
                    var oAscii85 = new FilterASCII85();
                    oOutput = oAscii85.Encode(pDrawImage);
                    break;

                case "LZW":
                case "LZWDecode":
                    var oLZW = new FilterLZW(oParams);
                    oOutput = oLZW.Encode(pDrawImage);
                    break;

                case "RL":
                case "RunLengthDecode":
                    var oRunLength = new FilterRunLength();
                    oOutput = oRunLength.Encode(pDrawImage);
                    break;

                case "CCF":
                case "CCITTFaxDecode":
                    var oCCITT = new FilterCCITT(pDoc, oParams);
                    oOutput = oCCITT.Encode(pDrawImage);
                    break;
                case "JBIG2Decode":
                    var oJBIG2 = new FilterJBIG2(pDoc, oParams, pDPI);
                    oOutput = oJBIG2.Encode(pDrawImage);
                    break;
                case "Crypt":
                    // Do Nothing
                    break;

                default:
                    //Not compatible filter, just convert image to a compatible stream;
                    oOutput = AColorSpace.GetStreamFromBitmap(pDrawImage, false);
                    break;
            }
            // When pSkipIfSizeIncreased is false, the data is always replaced. When it is true,
            // the new output is kept only if there was non-empty data before and the output is no
            // larger; for example, 10,000 old bytes against 12,000 new bytes returns false and
            // leaves the data unchanged.
            if (!pSkipIfSizeIncreased || (nPreLength > 0 && oOutput.Length <= m_oDataBlock.Length))
            {
                m_oDataBlock = new PDFBlock(PDFUtil.StreamToBuffer(oOutput, (int)oOutput.Length));
                m_oData["Length"] = new PDFNumber((int)m_oDataBlock.Length);

                var xRef = pDoc.GetXRef(ObjRef);
                if (xRef != null)
                {
                    xRef.DataModified = true;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Re-encodes the stream's own current block with its declared filters; the block is read
        /// from its start, because it is rewound before each filter.
        /// </summary>
        public void Compress(Document pDoc)
        {
            Compress(pDoc, m_oDataBlock);
        }

        /// <summary>
        /// Marks the object for rebuild, then encodes pStream through the named filters in array
        /// order, each output feeding the next. JPX and JBIG2 only report a message and pass the
        /// data through, as do Crypt and unknown names. The result becomes the new block, /Length
        /// is set as a float number, and the cross-reference entry is flagged and updated.
        /// </summary>
        public void Compress(Document pDoc, System.IO.Stream pStream)
        {
            if (pDoc != null)
                pDoc.MarkForRebuild(ObjRef);
            PDFObject oFilter = GetValue("F", "Filter");
            PDFObject oDecodeParams = GetValue("DP", "DecodeParms");
            if (pDoc != null)
                oDecodeParams = pDoc.DeXRef(oDecodeParams);
            int iFilters = 1;
            bool bMulti = false;
            string sFilter = null;
            PDFDictionary oParams = null;
            if (oFilter is PDFArray)
            {
                iFilters = (oFilter as PDFArray).Length;
                bMulti = true;
            }

            System.IO.Stream InStream = pStream;
            for (int i = 0; i < iFilters; i++)
            {
                if (bMulti)
                {
                    sFilter = ((oFilter as PDFArray)[i] as PDFName).Value;
                    if (oDecodeParams != null && oDecodeParams is PDFArray)
                    {
                        PDFObject oTmp = (oDecodeParams as PDFArray)[i];
                        oParams = oTmp as PDFDictionary;
                    }
                }
                else
                {
                    if (oFilter == null)
                    {
                        sFilter = "";
                        oParams = null;
                    }
                    else
                    { //Only one filter
                        sFilter = (oFilter as PDFName).Value;
                        oParams = oDecodeParams as PDFDictionary;
                    }
                }
                // Each stream is rewound before it is encoded, so an input that a caller has
                // already read is still encoded in full.
                if (InStream.CanSeek)
                    InStream.Position = 0;
                switch (sFilter)
                {
                    case "Fl":
                    case "FlateDecode":
                        var oFlate = new FilterFlate(oParams);
                        InStream = oFlate.Encode(InStream);
                        break;
                    case "DCT":
                    case "DCTDecode":
                        // Stream encoding with DCT always uses the quality value 75 here.
                        var oJpeg = new FilterDCT(oParams, 75);
                        InStream = oJpeg.Encode(InStream);
                        break;
                    case "JPXDecode":
                        PDFUtil.Report.Msg(@"Filter\JPX", "JPX Encoder is not implemented!");
                        break;
                    case "AHx":
                    case "ASCIIHexDecode":
                        var oAsciiHex = new FilterASCIIHEX();
                        InStream = oAsciiHex.Encode(InStream);
                        break;
                    case "A85":
                    case "ASCII85Decode":
                        var oAscii85 = new FilterASCII85();
                        InStream = oAscii85.Encode(InStream);
                        break;
                    case "LZW":
                    case "LZWDecode":
                        var oLZW = new FilterLZW(oParams);
                        InStream = oLZW.Encode(InStream);
                        break;
                    case "RL":
                    case "RunLengthDecode":
                        var oRunLength = new FilterRunLength();
                        InStream = oRunLength.Encode(InStream);
                        break;

                    case "CCF":
                    case "CCITTFaxDecode":
                        var oCCITT = new FilterCCITT(pDoc, oParams);
                        InStream = oCCITT.Encode(InStream);
                        break;
                    case "JBIG2Decode":
                        PDFUtil.Report.Msg(@"Filter\JBIG2", "JBIG2 Encoder is not implemented!");
                        break;
                    case "Crypt":
                        // Do Nothing
                        break;
                }
            }
            m_oDataBlock = new PDFBlock(PDFUtil.StreamToBuffer(InStream, (int)InStream.Length));
            m_oData["Length"] = new PDFNumber((float)m_oDataBlock.Length);
            if (pDoc != null)
            {
                var xRef = pDoc.GetXRef(ObjRef);
                if (xRef != null)
                {
                    xRef.DataModified = true;
                    xRef.UpdateModifiedData(this);
                }
            }

        }
        #endregion
        #region Comparison
        /// <summary>
        /// Two streams match only when the other object is a PDFStream, the dictionaries compare
        /// equal and the data blocks compare as 0; this stream must have a block.
        /// </summary>
        public override bool CompareData(PDFObject pData)
        {
            PDFStream oStream = pData as PDFStream;
            if (oStream == null)
                return false;
            if (!base.CompareData(oStream))
                return false;

            if (m_oDataBlock.CompareTo(oStream.m_oDataBlock) == 0)
                return true;
            return false;
        }
        #endregion

        /// <summary>
        /// Unlike HasFilter, this does not resolve references; an indirect /Filter counts as
        /// present whatever it points to.
        /// </summary>
        internal bool HasFilterKey()
        {
            return GetValue("F", "Filter") != null;
        }

        /// <summary>
        /// Appending keeps /Length equal to the new block size; the block must already exist.
        /// </summary>
        internal void AppendData(string pData)
        {
            m_oDataBlock.Append(pData);
            m_oData["Length"] = new PDFNumber((int)m_oDataBlock.Length);
        }

        internal void AppendData(byte[] pData)
        {
            m_oDataBlock.Append(pData);
            m_oData["Length"] = new PDFNumber((int)m_oDataBlock.Length);
        }

        /// <summary>
        /// Replaces the bytes inside the existing block rather than creating a new one, so holders
        /// of GetTableData's result see the new data.
        /// </summary>
        internal void SetData(byte[] pData)
        {
            m_oDataBlock.SetData(pData);
            m_oData["Length"] = new PDFNumber((int)m_oDataBlock.Length);
        }
    }
}
