/*
 * Reads and writes a PDF cross-reference stream: a stream object whose dictionary holds Size,
 * Index and W, and whose decompressed body is a run of fixed-width big-endian records, one per
 * object number. SetData decodes those records into an XRefList. BuildCompressedData encodes an
 * XRefList's sublists into a new body. RebuildCompatibilityData re-reads an existing body, swaps
 * each active entry's offset and generation for the ones now in the XRefList, and re-encodes it.
 * Both writers size each field with MaxWidth, then store the body Flate-compressed with predictor
 * 12 and Columns set to the record length. The stream is built either from a trailer dictionary or
 * by parsing the object found at a file position.
 */
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Extended
{
    class PDFXRefStream
    {
        private const string KEY_XREFOBJ_TYPE = "Type";
        private const string KEY_XREFOBJ_PREV = "Prev";
        private const string KEY_XREFOBJ_SIZE = "Size";
        private const string KEY_XREFOBJ_INDEX = "Index";
        private const string KEY_XREFOBJ_W = "W";
        private const string VAL_XREFOBJ_TYPE = "XRef";

        private Document m_oDoc;
        private PDFStream m_oStream;
        private long m_iStreamPosition;

        /// <summary>
        /// A PDFDictionary to the trailer object.
        /// </summary>
        internal PDFXRefStream(Document pDoc, PDFDictionary pTrailerDict)
        {
            // Wraps the given trailer dictionary in a new stream and forces Type to XRef. The
            // position stays 0 until it is set through Position.
            m_oDoc = pDoc;
            m_oStream = new PDFStream(pTrailerDict);
            m_oStream[KEY_XREFOBJ_TYPE] = new PDFName(VAL_XREFOBJ_TYPE);
            m_iStreamPosition = 0;
        }
        /// <summary>
        /// The position in the PDF file of the trailer object.
        /// </summary>
        internal PDFXRefStream(Document pDoc, long pPosition)
        {
            m_oDoc = pDoc;

            PDFBlockStream oBLKStrm;
            m_iStreamPosition = pPosition;

            // Reads the raw object at pPosition from the document's stream, then parses it. Only a
            // parsed PDFStream is accepted.
            oBLKStrm = PDFObject.GetObject(m_oDoc.Stream, m_iStreamPosition, -1, 0, -1) as PDFBlockStream;
            oBLKStrm.LongCheck = true;
            PDFObject oObject = PDFObject.ParseData(oBLKStrm);
            if ((oObject != null) && (oObject is PDFStream))
            {
                m_oStream = oObject as PDFStream;
            }
            else
            {
                // Any other object at that position is rejected, with the position passed as the
                // exception's parameter name.
                throw new System.ArgumentException(DradeZa.Properties.Resources.ErrMsgInvalidTrailerObjectPositionInPDFFile, (pPosition).ToString());
            }
        }
        /// <summary>
        /// The position in the PDF file of the trailer object.
        /// </summary>
        internal long Position
        {
            get { return m_iStreamPosition; }
            set { m_iStreamPosition = value; }
        }
        /// <summary>
        /// Access to the internal PDFStream object.
        /// </summary>
        internal PDFStream PDFStream { get { return m_oStream; } }

        public void SetData(XRefList pXRefList)
        {
            // Only a stream whose Type is XRef is decoded; anything else leaves pXRefList
            // untouched.
            if ((m_oStream[KEY_XREFOBJ_TYPE] as PDFName).Value == VAL_XREFOBJ_TYPE)
            {
                int iSize = (m_oStream[KEY_XREFOBJ_SIZE] as PDFNumber).ValueInt;
                pXRefList.SetSize(iSize);
                PDFObject oIndex = (m_oStream[KEY_XREFOBJ_INDEX] as PDFObject);
                // With no Index entry, one subsection is assumed that starts at object 0 and
                // covers Size entries. For example, Size 5 behaves as Index [0 5].
                PDFArray oIndices = oIndex != null ? oIndex as PDFArray : new PDFArray(new PDFObject[] { new PDFNumberInt(0), new PDFNumberInt(iSize) });
                PDFArray oWArray = (m_oStream[KEY_XREFOBJ_W] as PDFArray);
                // Only a three-entry W array is decoded. Any other length leaves the list resized
                // by SetSize but unfilled.
                if (oWArray.Length == 3)
                {
                    Stream oStream = m_oStream.DeCompress(m_oDoc);
                    int[] aiWidth = new int[3];
                    int[] aiDatum = new int[3];
                    int i = 0;
                    foreach (PDFNumber oNumber in oWArray)
                    {
                        aiWidth[i++] = oNumber.ValueInt;
                    }
                    // Index is read as (first object number, count) pairs. An unpaired trailing
                    // element is ignored because the loop needs iIndex + 1 in range.
                    for (int iIndex = 0; iIndex + 1 < oIndices.Length; iIndex += 2)
                    {
                        int iRunningID = (oIndices[iIndex] as PDFNumber).ValueInt;
                        int iCount = (oIndices[iIndex + 1] as PDFNumber).ValueInt;
                        for (int iOffset = 0; iOffset < iCount; iOffset++)
                        {
                            int iID = iRunningID + iOffset;
                            i = 0;
                            int iPart = 0;
                            // Each field is read big-endian: the first byte starts the value and
                            // each later byte shifts it left by 8. For example, with W [1 2 1] the
                            // bytes 01 01 F4 00 give type 1, offset 500 and generation 0.
                            while (i < 3)
                            {
                                if (aiWidth[i] > 0)
                                {
                                    int nChar = oStream.ReadByte();
                                    if (nChar == -1)
                                    {
                                        // A truncated body stops decoding. Entries already set
                                        // stay in the list.
                                        PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Ran out of data!");
                                        return;
                                    }
                                    else if (iPart == 0)
                                    {
                                        aiDatum[i] = nChar;
                                    }
                                    else
                                    {
                                        aiDatum[i] = (aiDatum[i] << 8) + nChar;
                                    }
                                }
                                else
                                {
                                    // A zero-width field takes its default: type 1 for the first
                                    // field, 0 for the other two.
                                    switch (i)
                                    {
                                        case 0:
                                            aiDatum[i] = 1;
                                            break;
                                        case 1:
                                        case 2:
                                            aiDatum[i] = 0;
                                            break;
                                    }
                                }
                                // For a zero-width field iPart becomes 1, which is already at
                                // least 0, so the loop moves to the next field without reading a
                                // byte.
                                iPart++;
                                if (iPart >= aiWidth[i])
                                {
                                    iPart = 0;
                                    i++;
                                }
                            }
                            // Type 0 becomes a free 'f' entry, 1 an in-use 'n' entry, and 2 a
                            // compressed 'z' entry. Under the PDF standard, the second and third
                            // fields of a type 2 entry are the containing object stream's number
                            // and the index within it, stored here in the position and generation
                            // slots. Any other type value is skipped.
                            switch (aiDatum[0])
                            {
                                case 0:
                                    pXRefList.SetData(iID, new PDFXRef(iID, (uint)aiDatum[1], (ushort)aiDatum[2], 'f'));
                                    break;
                                case 1:
                                    PDFXRef oXRef = new PDFXRef(iID, (uint)aiDatum[1], (ushort)aiDatum[2], 'n');
                                    pXRefList.SetData(iID, oXRef);
                                    // The offset is handed to AddItemPosition only when the stored
                                    // entry does not report itself as free.
                                    if (!pXRefList[iID].ItemFree)
                                    {
                                        pXRefList.AddItemPosition(oXRef.Position);
                                    }
                                    break;
                                case 2:
                                    pXRefList.SetData(iID, new PDFXRef(iID, (uint)aiDatum[1], (ushort)aiDatum[2], 'z'));
                                    // Compressed entries get an EndPosition of -1.
                                    pXRefList[iID].EndPosition = -1;
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the larger of pMax and the byte count pValue needs, except that values at or
        /// above 0x01000000 always return 4. For example, 300 with pMax 1 gives 2, and 300 with
        /// pMax 3 stays 3. Negative values fall into the first branch and need at least 1.
        /// </summary>
        private int MaxWidth(long pValue, int pMax)
        {
            if (pValue < 0x00000100)
            {
                if (pMax < 1)
                {
                    return 1;
                }
            }
            else if (pValue < 0x00010000)
            {
                if (pMax < 2)
                {
                    return 2;
                }
            }
            else if (pValue < 0x01000000)
            {
                if (pMax < 3)
                {
                    return 3;
                }
            }
            else
            {
                return 4;
            }
            return pMax;
        }

        public void BuildCompressedData(XRefList pXRefList, List<XRefSubList> pXRefSubLists)
        {
            if (m_oStream != null)
            {
                // Type, Size, Index and W are all rewritten. Size is the list's count, and Index
                // gets one (Start, Count) pair per sublist, in the order given.
                m_oStream[KEY_XREFOBJ_TYPE] = new PDFName(VAL_XREFOBJ_TYPE);
                m_oStream[KEY_XREFOBJ_SIZE] = new PDFNumberInt(pXRefList.Count);
                PDFArray oIndices = new PDFArray();
                // The type field is always one byte. The offset and generation widths start at 0
                // and only grow while entries are scanned.
                int[] aiWidth = new int[3] { 1, 0, 0 };
                foreach (XRefSubList oSubList in pXRefSubLists)
                {
                    oIndices.Add(new PDFNumberInt(oSubList.Start));
                    oIndices.Add(new PDFNumberInt(oSubList.Count));
                    foreach (PDFXRef oXRef in oSubList)
                    {
                        if (oXRef != null)
                        {
                            aiWidth[1] = MaxWidth(oXRef.Position, aiWidth[1]);
                            aiWidth[2] = MaxWidth(oXRef.Generation, aiWidth[2]);
                        }
                        else
                        {
                            // A null slot is later written as a free entry with generation 0xFFFF,
                            // so it forces the generation field to at least 2 bytes.
                            aiWidth[2] = MaxWidth(0xFFFF, aiWidth[2]);
                        }
                    }
                }
                m_oStream[KEY_XREFOBJ_INDEX] = oIndices;
                PDFArray oWArray = new PDFArray();
                oWArray.Add(new PDFNumberInt(aiWidth[0]));
                oWArray.Add(new PDFNumberInt(aiWidth[1]));
                oWArray.Add(new PDFNumberInt(aiWidth[2]));
                m_oStream[KEY_XREFOBJ_W] = oWArray;
                // A second pass over the same sublists writes the records, so record order matches
                // the Index pairs built above.
                MemoryStream output = new MemoryStream();

                int[] aiDatum = new int[3];
                foreach (XRefSubList oSubList in pXRefSubLists)
                {
                    foreach (PDFXRef oXRef in oSubList)
                    {
                        if (oXRef != null)
                        {
                            switch (oXRef.ItemType)
                            {
                                case 'f':
                                    aiDatum[0] = (int)0;
                                    break;
                                case 'n':
                                    aiDatum[0] = (int)1;
                                    break;
                                case 'z':
                                    aiDatum[0] = (int)2;
                                    break;
                            }
                            aiDatum[1] = (int)oXRef.Position;
                            aiDatum[2] = oXRef.Generation;
                        }
                        else
                        {
                            // A null slot is encoded as free, with offset 0 and generation 0xFFFF.
                            aiDatum[0] = 0;
                            aiDatum[1] = 0;
                            aiDatum[2] = 0xFFFF;
                        }
                        // Each field is written most significant byte first, using exactly its W
                        // width. For example, offset 500 with width 2 gives 01 F4.
                        for (int i = 0; i < aiWidth.Length; i++)
                        {
                            for (int j = aiWidth[i]; j > 0; j--)
                            {
                                output.WriteByte((byte)((aiDatum[i] >> (8 * (j - 1))) & 0xFF));
                            }
                        }
                    }
                }
                PDFDictionary oParams = new PDFDictionary();
                oParams["Predictor"] = new PDFNumberInt(12);
                // Columns equals the total record length, so each predictor row lines up with one
                // record. For example, W [1 2 1] gives 4.
                oParams["Columns"] = new PDFNumberInt(aiWidth[0] + aiWidth[1] + aiWidth[2]);
                m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, oParams);
                m_oStream.Compress(m_oDoc, output);
            }
        }

        /// <summary>
        /// Decodes the existing body the same way SetData does, but keeps every record. Active
        /// entries take their offset and generation from pXRefList. Free and compressed entries
        /// keep their decoded fields. Every record then contributes to a freshly computed W.
        /// </summary>
        public void RebuildCompatibilityData(Document pDoc, XRefList pXRefList)
        {
            if ((m_oStream != null) && ((m_oStream[KEY_XREFOBJ_TYPE] as PDFName).Value == VAL_XREFOBJ_TYPE))
            {
                int iSize = (m_oStream[KEY_XREFOBJ_SIZE] as PDFNumber).ValueInt;
                pXRefList.SetSize(iSize);
                PDFObject oIndex = (m_oStream[KEY_XREFOBJ_INDEX] as PDFObject);
                // The same default as in SetData: without Index, one subsection from 0 covering
                // Size entries.
                PDFArray oIndices = oIndex != null ? oIndex as PDFArray : new PDFArray(new PDFObject[] { new PDFNumberInt(0), new PDFNumberInt(iSize) });
                PDFArray oWArray = (m_oStream[KEY_XREFOBJ_W] as PDFArray);
                List<int[]> oData = new List<int[]>();
                if (oWArray.Length == 3)
                {
                    Stream oStream = m_oStream.DeCompress(pDoc);

                    MemoryStream output = new MemoryStream();

                    int[] aiWidth = new int[3];
                    int[] aiDatum = new int[3];
                    // New widths start at one byte for the type field and zero for the others.
                    // Each record below can only widen them.
                    int[] aiNewWidth = new int[3] { 1, 0, 0 };
                    int i = 0;
                    foreach (PDFNumber oNumber in oWArray)
                    {
                        aiWidth[i++] = oNumber.ValueInt;
                    }
                    for (int iIndex = 0; iIndex + 1 < oIndices.Length; iIndex += 2)
                    {
                        int iRunningID = (oIndices[iIndex] as PDFNumber).ValueInt;
                        int iCount = (oIndices[iIndex + 1] as PDFNumber).ValueInt;
                        for (int iOffset = 0; iOffset < iCount; iOffset++)
                        {
                            int iID = iRunningID + iOffset;
                            i = 0;
                            int iPart = 0;
                            while (i < 3)
                            {
                                if (aiWidth[i] > 0)
                                {
                                    int nChar = oStream.ReadByte();
                                    if (nChar == -1)
                                    {
                                        // Returning here happens before W or the body is replaced,
                                        // so the stream stays as it was. The list has already been
                                        // resized by SetSize.
                                        PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Ran out of data!");
                                        return;
                                    }
                                    else if (iPart == 0)
                                    {
                                        aiDatum[i] = nChar;
                                    }
                                    else
                                    {
                                        aiDatum[i] = (aiDatum[i] << 8) + nChar;
                                    }
                                }
                                else
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            aiDatum[i] = 1;
                                            break;
                                        case 1:
                                        case 2:
                                            aiDatum[i] = 0;
                                            break;
                                    }
                                }
                                iPart++;
                                if (iPart >= aiWidth[i])
                                {
                                    iPart = 0;
                                    i++;
                                }
                            }
                            switch (aiDatum[0])
                            {
                                case 0: //free
                                    aiNewWidth[1] = MaxWidth(aiDatum[1], aiNewWidth[1]);
                                    aiNewWidth[2] = MaxWidth(aiDatum[2], aiNewWidth[2]);
                                    break;
                                case 1: //active
                                    // The entry for iID must already exist in pXRefList, since its
                                    // Position and Generation are read without a check.
                                    PDFXRef oXRef = pXRefList[iID];
                                    aiDatum[1] = (int)oXRef.Position;
                                    aiDatum[2] = oXRef.Generation;
                                    aiNewWidth[1] = MaxWidth(oXRef.Position, aiNewWidth[1]);
                                    aiNewWidth[2] = MaxWidth(oXRef.Generation, aiNewWidth[2]);
                                    break;
                                case 2: //compressed
                                    aiNewWidth[1] = MaxWidth(aiDatum[1], aiNewWidth[1]);
                                    aiNewWidth[2] = MaxWidth(aiDatum[2], aiNewWidth[2]);
                                    break;
                            }
                            // aiDatum is reused for every record, so each record is stored as a
                            // copy. Otherwise every stored record would show the last one's
                            // values.
                            oData.Add((int[])aiDatum.Clone());
                        }
                    }
                    PDFArray oNewWidthArray = new PDFArray();
                    oNewWidthArray.Add(new PDFNumberInt(aiNewWidth[0]));
                    oNewWidthArray.Add(new PDFNumberInt(aiNewWidth[1]));
                    oNewWidthArray.Add(new PDFNumberInt(aiNewWidth[2]));
                    // W is replaced before the body is written, so the dictionary matches the byte
                    // layout produced below.
                    m_oStream[KEY_XREFOBJ_W] = oNewWidthArray;

                    // Records are re-emitted in their original order and count, so the existing
                    // Index still describes them.
                    foreach (int[] aiData in oData)
                    {
                        for (int j = 0; j < aiNewWidth.Length; j++)
                        {
                            for (int k = aiNewWidth[j]; k > 0; k--)
                            {
                                output.WriteByte((byte)((aiData[j] >> (8 * (k - 1))) & 0xFF));
                            }
                        }
                    }
                    PDFDictionary oParams = new PDFDictionary();
                    oParams["Predictor"] = new PDFNumberInt(12);
                    // As in BuildCompressedData, Columns is the new record length, so predictor
                    // rows stay aligned with records.
                    oParams["Columns"] = new PDFNumberInt(aiNewWidth[0] + aiNewWidth[1] + aiNewWidth[2]);
                    m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, oParams);
                    m_oStream.Compress(pDoc, output);
                }
            }
        }
    }
}
