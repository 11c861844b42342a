/*
 * Reads and writes a PDF cross-reference stream, where each entry is a fixed-width row of three
 * big-endian fields: a type, then two numbers whose meaning depends on the type. The W array gives
 * each field's byte width, and the Index array groups rows into subsections as start/count pairs.
 * One constructor wraps a trailer dictionary for writing; the other parses the stream object found
 * at a file offset. SetData decodes rows into an XRefList. BuildCompressedData writes rows from
 * XRefSubLists, and RebuildCompatibilityData re-emits existing rows with offsets taken from the
 * XRefList. Both writers pick the smallest widths through SizeOfNumber and store the rows
 * Flate-compressed with a PNG predictor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Properties;
using DradeZa.PDFTypes.Filters;
using System.Reflection.Emit;
using DradeZa.Security;
using DradeZa.Events;

namespace DradeZa.PDFTypes.Extended
{
    /// <summary>
    /// A stream structure to be used as holding data from a cross-reference stream
    /// </summary>
    internal class PDFXRefStream
    {
        /// <summary>
        /// The document supplies the raw file data for parsing and is passed to decompression.
        /// </summary>
        private Document m_document;
        private PDFStream m_stream;
        /// <summary>
        /// Byte offset of the stream object in the file; it stays 0 for a stream built from a
        /// trailer dictionary until Position is set.
        /// </summary>
        private long m_posXREF;

        /// <summary>
        /// Writing path: the trailer dictionary's entries become the stream dictionary, and Type is
        /// forced to XRef so SetData and the rebuild accept it.
        /// </summary>
        internal PDFXRefStream(Document pDoc, PDFDictionary pTrailerDict)
        {
            m_document = pDoc;
            m_stream = new PDFStream(pTrailerDict);
            m_stream["Type"] = new PDFName("XRef");
            m_posXREF = 0;
        }
        /// <summary>
        /// Reading path: the object at pPosition must parse as a stream, or an ArgumentException is
        /// thrown that carries the position as its parameter name.
        /// </summary>
        internal PDFXRefStream(Document pDoc, long pPosition)
        {
            m_document = pDoc;
            m_posXREF = pPosition;
            // Reads the object block at the offset and parses it into a PDF object.
            PDFBlock block = PDFObject.GetObject(m_document.Doc, m_posXREF);
            PDFObject stream = PDFObject.ParseData(block);

            //make sure that this line was a stream!
            if (stream != null && stream is PDFStream)
            {
                m_stream = stream as PDFStream;
            }
            else
            {
                // Anything other than a stream, including a failed parse that returns null, is
                // rejected here.
                throw new ArgumentException(Resources.ErrMsgInvalidTrailerObjectPositionInPDFFile, pPosition.ToString());
            }
        }

        /// <summary>
        /// Settable, so the caller can record where the stream ends up once it is written.
        /// </summary>
        internal long Position
        {
            get { return m_posXREF; }
            set { m_posXREF = value; }
        }

        internal PDFStream Stream
        {
            get { return m_stream; }
        }

        /// <summary>
        /// Decodes every row into pXRefList, which is first resized to /Size. A W array with other
        /// than three entries leaves the list resized but empty. Running out of data stops
        /// decoding, and the rows already read stay recorded.
        /// </summary>
        public void SetData(XRefList pXRefList)
        {
            if ((m_stream["Type"] as PDFName).Value == "XRef")
            {
                // /Size fixes the table length; rows whose object number falls outside 0..Size-1
                // are skipped further down.
                int size = (m_stream["Size"] as PDFNumber).ValueInt;
                pXRefList.SetSize(size);

                // access indexes
                PDFObject index = m_stream["Index"];
                // Without /Index there is one subsection covering objects 0 to Size-1, the
                // format's default.
                PDFArray indexes = index != null ? index as PDFArray : new PDFArray(new PDFObject[] { new PDFNumber(0), new PDFNumber(size) });

                // access data widths
                PDFArray widths = m_stream["W"] as PDFArray;
                if (widths.Length == 3)
                {
                    // Row data is decompressed through the stream's own filters before fields are
                    // read.
                    Stream bytes = m_stream.DeCompress(m_document);
                    int[] W = new int[3];
                    int[] data = new int[3];
                    int p = 0;
                    foreach (PDFNumber width in widths)
                        W[p++] = width.ValueInt;
                    // Index pairs are walked two at a time; an unpaired trailing value is ignored.
                    for (int i = 0; i + 1 < indexes.Length; i += 2)
                    {
                        int initial = (indexes[i] as PDFNumber).ValueInt;
                        int count = (indexes[i + 1] as PDFNumber).ValueInt;

                        for (int nextObjNum = 0; nextObjNum < count; nextObjNum++)
                        {
                            int objNum = initial + nextObjNum;
                            p = 0;
                            int l = 0;
                            // Reads the three fields in turn. Variable l counts bytes read within
                            // field p, and p advances when l reaches W[p]. A zero-width field
                            // reads no byte: the increment makes l reach 0 at once, so only the
                            // default is stored.
                            while (p < 3)
                            {
                                if (W[p] > 0)
                                {
                                    int d = bytes.ReadByte();
                                    if (d == -1)
                                    {
                                        //Ran out of data
                                        PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Ran out of data!");
                                        return;
                                    }
                                    // Multi-byte fields are big-endian. With W = [1,2,1] and bytes
                                    // 01 00 1A 00, the result is type 1, value 26, value 0.
                                    if (l == 0)
                                        data[p] = d;
                                    else
                                        data[p] = (data[p] << 8) + d;
                                }
                                else switch (p)
                                    {
                                        // Defaults for absent fields: type 1, and 0 for the other
                                        // two fields.
                                        case 0:
                                            data[0] = 1; break;
                                        case 1:
                                            data[1] = 0; break;
                                        case 2:
                                            data[2] = 0; break;
                                    }
                                l++;
                                if (l >= W[p])
                                {
                                    l = 0;
                                    p++;
                                }
                            }

                            // entries outside the declared table size are consumed but not recorded
                            if (objNum < 0 || objNum >= size)
                                continue;

                            // Row types outside 0..2 are read and then dropped.
                            switch (data[0])
                            {
                                // Type 0, a free entry: the fields are stored as next-free number
                                // and generation and marked 'f'.
                                case 0:
                                    // free
                                    pXRefList.SetData(objNum, new PDFXRef(objNum, (uint)data[1], (ushort)data[2], 'f'));
                                    break;
                                // Type 1, an object in use: the byte offset is stored with its
                                // generation as 'n'.
                                case 1:
                                    // regualar
                                    var xref = new PDFXRef(objNum, (uint)data[1], (ushort)data[2], 'n');
                                    pXRefList.SetData(objNum, xref);
                                    // When the entry is not free, its offset is also added to the
                                    // list's position set.
                                    if (!pXRefList[objNum].ItemFree)
                                    {
                                        pXRefList.AddItemPosition(xref.Position);
                                    }
                                    break;
                                // Type 2 refers to an object stream. Under the cross-reference
                                // stream format, data[1] is that stream's object number and
                                // data[2] the index inside it. They are kept in the Position and
                                // Generation slots, marked 'z', and EndPosition is set to -1.
                                case 2:
                                    pXRefList.SetData(objNum, new PDFXRef(objNum, (uint)data[1], (ushort)data[2], 'z'));
                                    pXRefList[objNum].EndPosition = -1;
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the bytes needed to hold n, but never fewer than current, so repeated calls
        /// across rows grow a running maximum. For example, n=300 with current 1 gives 2, and n=100
        /// with current 2 stays 2. A value of 16777216 or more returns 4 whatever current is.
        /// </summary>
        private int SizeOfNumber(long n, int current)
        {
            if (n < 256)
            {
                if (current < 1)
                    return 1;
            }
            else if (n < 65536)
            {
                if (current < 2)
                    return 2;
            }
            else if (n < 16777216)
            {
                if (current < 3)
                    return 3;
            }
            else
                return 4;
            return current;
        }
        /// <summary>
        /// Rewrites /Type, /Size, /Index and /W from the sublists, then encodes one row per sublist
        /// slot in sublist order. Nothing happens if there is no stream.
        /// </summary>
        public void BuildCompressedData(XRefList pXRefList, List<XRefSubList> pXRefSubLists)
        {
            if (m_stream != null)
            {
                m_stream["Type"] = new PDFName("XRef");
                m_stream["Size"] = new PDFNumber(pXRefList.Size);

                // build indices array
                PDFArray indexes = new PDFArray();
                // The type field is always one byte; the other widths start at 0 and are widened
                // in the first pass.
                int[] W = new int[3] { 1, 0, 0 };
                // record indices data and compute required bytes number to record file positions
                foreach (XRefSubList subList in pXRefSubLists)
                {
                    indexes.Add(new PDFNumber(subList.Start));
                    indexes.Add(new PDFNumber(subList.Count));
                    foreach (PDFXRef xref in subList)
                    {
                        // A first pass sizes the fields, and a second pass writes them, so every
                        // row shares the same widths.
                        if (xref != null)
                        {
                            W[1] = SizeOfNumber(xref.Position, W[1]);
                            W[2] = SizeOfNumber(xref.Generation, W[2]);
                        }
                        else
                        {
                            // Empty slots are written as free entries with generation 65535, so
                            // the third field needs at least two bytes.
                            W[2] = SizeOfNumber(65535, W[2]);
                        }
                    }
                }
                // Each sublist contributes a start and count pair, and the row data must follow
                // that same order.
                m_stream["Index"] = indexes;

                // build data widths array
                PDFArray widths = new PDFArray();
                widths.Add(new PDFNumber(W[0]));
                widths.Add(new PDFNumber(W[1]));
                widths.Add(new PDFNumber(W[2]));
                m_stream["W"] = widths;

                // generate data
                MemoryStream data = new MemoryStream();
                int[] tuple = new int[3];
                foreach (XRefSubList subList in pXRefSubLists)
                {
                    foreach (PDFXRef xref in subList)
                    {
                        // Row values are filled per entry: type from ItemType, with position and
                        // generation as the other two fields.
                        if (xref != null)
                        {
                            switch (xref.ItemType)
                            {
                                case 'f':
                                    tuple[0] = 0;
                                    break;
                                case 'n':
                                    tuple[0] = 1;
                                    break;
                                case 'z':
                                    tuple[0] = 2;
                                    break;
                            }
                            // The position is narrowed to int, and the write loop below emits only
                            // the low W[1] bytes.
                            tuple[1] = (int)xref.Position;
                            tuple[2] = xref.Generation;
                        }
                        else
                        {
                            // An empty slot becomes a free entry with next-free 0 and generation
                            // 65535.
                            tuple[0] = 0;
                            tuple[1] = 0;
                            tuple[2] = 65535;
                        }
                        // Each field is written big-endian in exactly W[i] bytes. With W[1]=2, a
                        // position of 0x1A2B becomes 1A 2B.
                        for (int i = 0; i < W.Length; i++)
                        {
                            for (int j = W[i]; j > 0; j--)
                            {
                                data.WriteByte((byte)((tuple[i] >> ((j - 1) * 8)) & 255));
                            }
                        }
                    }
                }

                // add flate contents parameters
                PDFDictionary conf = new PDFDictionary();
                // Predictor 12 is the PNG Up predictor, and Columns gives the row width in bytes,
                // so each row is predicted from the row above.
                conf["Predictor"] = new PDFNumber(12);
                conf["Columns"] = new PDFNumber(W[0] + W[1] + W[2]);

                // The filter must be set before Compress so the data is encoded with these
                // parameters.
                m_stream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, conf);
                m_stream.Compress(m_document, data);
            }
        }
        /// <summary>
        /// Re-encodes an existing cross-reference stream with offsets refreshed from pXRefList
        /// while keeping /Size and /Index. Rows are re-read with the old widths and written back
        /// with the smallest widths the new values need. Running out of data returns before the
        /// stream is changed.
        /// </summary>
        public void RebuildCompatibilityData(Document pDoc, XRefList pXRefList)
        {
            if (m_stream != null && (m_stream["Type"] as PDFName).Value == "XRef")
            {
                int size = (m_stream["Size"] as PDFNumber).ValueInt;
                pXRefList.SetSize(size);

                // access indexes
                PDFObject index = m_stream["Index"];
                PDFArray indexes = index != null ? index as PDFArray : new PDFArray(new PDFObject[] { new PDFNumber(0), new PDFNumber(size) });

                // access data widths
                PDFArray widths = m_stream["W"] as PDFArray;
                List<int[]> tuples = new List<int[]>();
                if (widths.Length == 3)
                {
                    Stream bytes = m_stream.DeCompress(pDoc);

                    // build new data
                    MemoryStream data = new MemoryStream();

                    // set data and compute necessary space to record all data
                    int[] oldW = new int[3];
                    // oldW decodes the stored rows, and W collects the new widths.
                    int[] W = new int[3] { 1, 0, 0 };
                    int[] tuple = new int[3];
                    int p = 0;
                    foreach (PDFNumber width in widths)
                        oldW[p++] = width.ValueInt;

                    for (int i = 0; i + 1 < indexes.Length; i += 2)
                    {
                        int initial = (indexes[i] as PDFNumber).ValueInt;
                        int count = (indexes[i + 1] as PDFNumber).ValueInt;

                        for (int nextObjNum = 0; nextObjNum < count; nextObjNum++)
                        {
                            int objNum = initial + nextObjNum;
                            p = 0;
                            int l = 0;
                            // Field reading matches SetData, including the defaults for zero-width
                            // fields.
                            while (p < 3)
                            {
                                if (oldW[p] > 0)
                                {
                                    int d = bytes.ReadByte();
                                    if (d == -1)
                                    {
                                        //Ran out of data
                                        PDFUtil.Report.Err("Trailer\\XRefStream", "ERROR:Ran out of data!");
                                        return;
                                    }
                                    if (l == 0)
                                        tuple[p] = d;
                                    else
                                        tuple[p] = (tuple[p] << 8) + d;
                                }
                                else switch (p)
                                {
                                    case 0:
                                        tuple[0] = 1; break;
                                    case 1:
                                        tuple[1] = 0; break;
                                    case 2:
                                        tuple[2] = 0; break;
                                }
                                l++;
                                if (l >= oldW[p])
                                {
                                    l = 0;
                                    p++;
                                }
                            }

                            // Only in-range type 1 rows take their offset and generation from
                            // pXRefList. Other rows keep their decoded values, and all rows are
                            // kept in order, including those out of range or of an unknown type.
                            switch (tuple[0])
                            {
                                case 1:
                                    // regular
                                    if (objNum >= 0 && objNum < size)
                                    {
                                        // The current entry for this object supplies the values
                                        // that replace the old ones.
                                        PDFXRef xref = pXRefList[objNum];
                                        tuple[1] = (int)xref.Position;
                                        tuple[2] = xref.Generation;
                                        W[1] = SizeOfNumber(xref.Position, W[1]);
                                        W[2] = SizeOfNumber(xref.Generation, W[2]);
                                    }
                                    else
                                    {
                                        W[1] = SizeOfNumber(tuple[1], W[1]);
                                        W[2] = SizeOfNumber(tuple[2], W[2]);
                                    }
                                    break;
                                case 2:
                                case 0:
                                    W[1] = SizeOfNumber(tuple[1], W[1]);
                                    W[2] = SizeOfNumber(tuple[2], W[2]);
                                    break;
                                default:
                                    break;
                            }
                            // A copy is stored because tuple is reused for the next row.
                            tuples.Add((int[])tuple.Clone());
                        }
                    }

                    // build data widths array
                    PDFArray newWidths = new PDFArray();
                    newWidths.Add(new PDFNumber(W[0]));
                    newWidths.Add(new PDFNumber(W[1]));
                    newWidths.Add(new PDFNumber(W[2]));
                    // The new widths replace the old ones before the rows are written, so the data
                    // and /W agree.
                    m_stream["W"] = newWidths;

                    // generate data
                    foreach (int[] t in tuples)
                    {
                        for (int i = 0; i < W.Length; i++)
                        {
                            for (int j = W[i]; j > 0; j--)
                            {
                                data.WriteByte((byte)((t[i] >> ((j - 1) * 8)) & 255));
                            }
                        }
                    }

                    // add flate contents parameters
                    PDFDictionary conf = new PDFDictionary();
                    // Same PNG Up predictor setup as BuildCompressedData, sized to the new row
                    // width.
                    conf["Predictor"] = new PDFNumber(12);
                    conf["Columns"] = new PDFNumber(W[0] + W[1] + W[2]);

                    m_stream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, conf);
                    // The rewritten rows replace the stream's previous contents.
                    m_stream.Compress(pDoc, data);
                }
            }
        }
    }
}
