/*
 * Stores and rebuilds PDF object streams, the compressed containers of Type ObjStm that hold many
 * small objects in one stream. Each instance maps object indexes to xref entries and can be filled
 * in two ways: ParseCompressedStream reads an existing stream into that map, and AddXRef puts
 * entries into the map so that BuildCompressedStream can later write them out. Streams form a
 * chain through parent and child links. A stream that is full, or that was read from the file and
 * so is not an update section, passes new entries on to a child stream that it creates and
 * registers with the document's xref list. TryRemove and DeleteThySelf then undo entries or the
 * tail of that chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace DradeZa.PDFTypes.Extended
{
    internal class PDFObjectStream
    {
        #region Constants

        /// <summary>
        /// Each stream holds at most this many entries. AddXRefNoCheck moves on to a child stream
        /// once a stream reaches it.
        /// </summary>
        private const int MAX_OBJECT_STREAM_COUNT = 100;

        private const string KEY_TYPE = "Type";
        private const string KEY_N = "N";
        private const string KEY_FIRST = "First";
        private const string KEY_EXTENDS = "Extends";
        private const string VAL_TYPE = "ObjStm";

        #endregion

        /// <summary>
        /// Check if PDF Stream is a PDFObjectStream
        /// </summary>
        /// <param name="objStream">PDFStream to check</param>
        /// <returns>returns true if Pdf object type is PDFObjectStream</returns>
        internal static bool IsPDFObjectStream(PDFStream objStream)
        {
            // Gives false when the stream is null, when it has no Type entry, or when that entry
            // is not a name.
            return (objStream?[KEY_TYPE] as PDFName)?.Value == VAL_TYPE;
        }

        #region Constructor

        /// <summary>
        /// Wraps a stream that already exists in the document. Its key is the real xref index, and
        /// it is not an update section, so additions go to an extender child and it is rebuilt only
        /// when forced.
        /// </summary>
        internal PDFObjectStream(Document pDoc, PDFStream pStream, PDFXRefPtr pXRefPtr)
        {
            m_oDoc = pDoc;
            m_oStream = pStream;
            m_oXRefPtr = pXRefPtr;

            m_iKey = m_oXRefPtr.Index;
            m_oExtenderParent = null;
            m_oExtenderChild = null;
            m_oXRefLookup = new Dictionary<int, PDFXRef>();
            m_bUpdateSection = false;
            m_oHeadChild = this;
            m_iLastIndex = -1;
        }

        internal PDFObjectStream(Document pDoc, PDFObjectStream pParent)
        {
            m_oDoc = pDoc;
            m_oStream = new PDFStream();
            m_oStream[KEY_TYPE] = new PDFName(VAL_TYPE, false);
            m_oXRefPtr = null;

            // New streams take a temporary negative key from a shared static counter, so the keys
            // never clash with each other or with real object indexes. BuildCompressedStream later
            // replaces the key with the real index.
            m_iKey = NEW_STREAM_INDEXER--;
            m_oExtenderParent = pParent;
            // Extends can point only at a parent that already has an xref pointer. A parent that
            // has not been built yet leaves the child without an Extends entry.
            if (m_oExtenderParent != null && m_oExtenderParent.m_oXRefPtr != null)
            {
                m_oStream[KEY_EXTENDS] = m_oExtenderParent.m_oXRefPtr;
            }
            m_oExtenderChild = null;
            m_oXRefLookup = new Dictionary<int, PDFXRef>();
            m_bUpdateSection = true;
            m_oHeadChild = this;
            m_iLastIndex = -1;
        }

        internal PDFObjectStream(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oStream = new PDFStream();
            m_oStream[KEY_TYPE] = new PDFName(VAL_TYPE, false);
            m_oXRefPtr = null;

            m_iKey = NEW_STREAM_INDEXER--;
            m_oExtenderParent = null;
            m_oExtenderChild = null;
            m_oXRefLookup = new Dictionary<int, PDFXRef>();
            m_bUpdateSection = true;
            m_oHeadChild = this;
            m_iLastIndex = -1;
        }

        #endregion

        #region Properties
        internal int Key
        {
            get
            {
                return m_iKey;
            }
        }


        #endregion

        #region Methods

        internal PDFObject GetObject(PDFXRef pXRef)
        {
            // The dictionary indexer throws KeyNotFoundException when the index is not stored in
            // this particular stream. Other streams in the chain are not searched.
            return m_oXRefLookup[pXRef.Index].GetObject(m_oDoc);
        }

        internal static bool IsCompressable(Document pDoc, PDFXRef pXRef)
        {
            if (pXRef == null)
            {
                return false;
            }
            // Uses the same rules as AddXRef, but checks the cheap flags before loading the object
            // and does not reset the entry's type.
            if (pXRef.AllowCompression == false
            || ((pXRef.ItemType == 'n') && (pXRef.Generation != 0)))
            {
                return false;
            }

            PDFObject oObj = pXRef.GetObject(pDoc);

            if (oObj == null)
            {
                return false;
            }

            // Under the following conditions, do not compress
            //  - stream
            //  - number
            //
            if ((oObj is PDFStream)
                || (oObj is PDFNumber))
            {
                return false;
            }
            return true;
        }

        internal bool AddXRef(PDFXRef pXRef)
        {
            if (pXRef == null)
            {
                return false;
            }

            PDFObject oObj = pXRef.GetObject(m_oDoc);

            if (oObj == null)
            {
                return false;
            }

            // Under the following conditions, do not compress
            //  - stream
            //  - generation != or > 0
            //  - allow compression = false
            //
            if (
                (pXRef.AllowCompression == false)
                || ((pXRef.ItemType == 'n') && (pXRef.Generation != 0))
                || (oObj is PDFStream)
                || (oObj is PDFNumber))
            {
                // The rejected entry is changed back to a normal xref entry, so it is written as
                // an ordinary object and not left marked as compressed.
                pXRef.SetTypeNormal();
                return false;
            }

            return AddXRefNoCheck(pXRef);
        }


        private bool AddXRefNoCheckExtended(PDFXRef pXRef)
        {
            if (m_oExtenderChild == null)
            {
                // The first entry added to a stream read from the file creates a child stream.
                // That child becomes the head, and all later additions go through it.
                m_oExtenderChild = new PDFObjectStream(m_oDoc, this);
                m_oHeadChild = m_oExtenderChild;
                m_oDoc.XRefList.AddObjectStream(m_oExtenderChild);
            }
            return m_oExtenderChild.AddXRefNoCheck(pXRef);
        }

        private bool AddXRefNoCheck(PDFXRef pXRef)
        {
            // Only update sections accept entries directly. Streams read from the file keep their
            // stored contents unchanged.
            if (!m_bUpdateSection)
            {
                return AddXRefNoCheckExtended(pXRef);
            }

            // Indexes above the highest stored in any stream of the chain start the search at the
            // newest stream, skipping full streams earlier in the chain. Lower indexes search from
            // this stream so an existing entry is found and replaced.
            PDFObjectStream oExtender = (pXRef.Index > ChainLastIndex())
                                        ? m_oHeadChild
                                        : this;
            while (oExtender != null)
            {
                // check if exists, update it if yes

                if (oExtender.m_oXRefLookup.ContainsKey(pXRef.Index))
                {
                    // Replacing an existing entry keeps its stream, and SetZippedPosition is not
                    // called again for it.
                    oExtender.m_oXRefLookup[pXRef.Index] = pXRef;
                    return true;
                }

                // A full stream hands the entry to its child and creates one if needed. Only the
                // stream where the search began has its head pointer moved to the new child.
                if (oExtender.m_oXRefLookup.Count >= MAX_OBJECT_STREAM_COUNT)
                {
                    if (oExtender.m_oExtenderChild == null)
                    {
                        oExtender.m_oExtenderChild = new PDFObjectStream(m_oDoc, oExtender);
                        m_oDoc.XRefList.AddObjectStream(oExtender.m_oExtenderChild);
                        m_oHeadChild = oExtender.m_oExtenderChild;
                    }

                    oExtender = oExtender.m_oExtenderChild;
                }
                else
                {
                    // For a stream that has not been built, this is the temporary negative key.
                    // BuildCompressedStream sets the position again once the real index exists.
                    pXRef.SetZippedPosition(oExtender.m_iKey);
  
                    oExtender.m_oXRefLookup[pXRef.Index] = pXRef;
                    if (oExtender.m_iLastIndex < pXRef.Index)
                    {
                        oExtender.m_iLastIndex = pXRef.Index;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the highest index stored anywhere from this stream down to the end of its child
        /// chain, or -1 if all are empty. For example, with last indexes 150 and 240, adding 300
        /// starts at the head, while adding 120 starts here.
        /// </summary>
        private int ChainLastIndex()
        {
            int iLast = -1;
            for (PDFObjectStream o = this; o != null; o = o.m_oExtenderChild)
            {
                iLast = Math.Max(iLast, o.m_iLastIndex);
            }
            return iLast;
        }

        internal void RemoveXRef(PDFXRef pXRef)
        {
            if (pXRef == null)
            {
                return;
            }

            PDFXRef oXRef;

            // Only this stream's own map is checked. An entry held by a child stream is left
            // alone.
            if (m_oXRefLookup.ContainsKey(pXRef.Index))
            {
                oXRef = m_oXRefLookup[pXRef.Index];
                Debug.Assert(oXRef == pXRef, "for compressed xref, objects in object stream and xref table are different");
                
                m_oXRefLookup.Remove(pXRef.Index);
                // The entry becomes a normal xref entry again after it leaves the object stream.
                pXRef.SetTypeNormal();
            }
        }

        internal bool ParseCompressedStream()
        {
            if (m_oStream != null
                && m_oStream.ContainsKey(KEY_TYPE)
                && (m_oStream[KEY_TYPE] as PDFName).Value == VAL_TYPE)
            {
                int N = (int)(m_oStream[KEY_N] as PDFNumber).ValueInt;
                int First = (int)(m_oStream[KEY_FIRST] as PDFNumber).ValueInt;

                // N is the number of stored objects and First is the byte offset where object data
                // begins after the header.
                if (N < 0 || First < 0)
                {
                    return false;
                }

                Stream stream = m_oStream.DeCompress(m_oDoc);

                // A stream that cannot seek has no known length, so the size checks below accept
                // any offset.
                long dataLength = stream.CanSeek ? stream.Length - stream.Position : long.MaxValue;
                if (First > dataLength)
                {
                    return false;
                }

                // The header is the first First bytes and holds pairs of object number and offset.
                // Each offset is measured from the start of the object data.
                string[] fixedNumbers = PDFObject.ReadBlock(stream, First).ToString().Split(
                                            PDFObject.WHITE_SPACE_CHAR,
                                            StringSplitOptions.RemoveEmptyEntries);

                int objectNum, order;

                Dictionary<int, int> orders = new Dictionary<int, int>();

                // Reads no more pairs than the header actually holds. Pairs that do not parse, or
                // whose offset lies outside the data, are skipped.
                int count = Math.Min(N, fixedNumbers.Length / 2);
                for (int i = 0; i < count; i++)
                {
                    if (!int.TryParse(fixedNumbers[i * 2], out objectNum)
                        || !int.TryParse(fixedNumbers[i * 2 + 1], out order)
                        || order < 0
                        || order > dataLength - First)
                    {
                        continue;
                    }
                    // The map is keyed by offset, so when two pairs share an offset the later
                    // object number wins.
                    orders[order] = objectNum;
                }

                if (orders.Count == 0)
                {
                    return false;
                }

                List<int> sortedOrders = new List<int>(orders.Keys);
                sortedOrders.Sort();

                // Skips any bytes that come before the lowest offset, so that the stream sits at
                // the first object.
                if (sortedOrders[0] > 0)
                {
                    PDFObject.ReadBlock(stream, sortedOrders[0]);
                }

                PDFObject pdfObj;
                for (int i = 0; i < sortedOrders.Count - 1; ++i)
                {
                    // Each object's length is the gap to the next offset. For example, with the
                    // header 10 0 11 25, object 10 is read as 25 bytes and object 11 takes the
                    // rest of the stream.
                    int nextOrder = sortedOrders[i + 1] - sortedOrders[i];
                    pdfObj = PDFObject.ParseData(PDFObject.ReadBlock(stream, nextOrder));
                    objectNum = orders[sortedOrders[i]];
                    PDFXRef curPDFxRef = new PDFXRef(objectNum, 'z', pdfObj);
                    m_oXRefLookup[objectNum] = curPDFxRef;
                }

                pdfObj = PDFObject.ParseData(PDFObject.ReadBlock(stream));

                objectNum = orders[sortedOrders[sortedOrders.Count - 1]];
                PDFXRef pdfxRef = new PDFXRef(objectNum, 'z', pdfObj);
                m_oXRefLookup[objectNum] = pdfxRef;
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool BuildCompressedStream(bool pForceRebuild)
        {
            // A stream that is not an update section and is not forced to rebuild only passes the
            // call on to its first child, so one built section can be found further down the
            // chain.
            if (!m_bUpdateSection && !pForceRebuild)
            {
                return (m_oExtenderChild != null)
                        ? m_oExtenderChild.BuildCompressedStream(pForceRebuild)
                        : false;
            }

            // An empty stream is not added to the document.
            if (m_oXRefLookup.Count == 0)
            {
                return false;
            }

            // Adding the stream to the document gives it a real xref index, which replaces the
            // temporary key for this stream and for every entry it writes.
            m_oXRefPtr = m_oDoc.Add(m_oStream, false).GetXRefPtr();
            m_iKey = m_oXRefPtr.Index;

            StringBuilder fixedNumbers = new StringBuilder();
            MemoryStream stream = new MemoryStream();
            List<int> sortedKeys = new List<int>(m_oXRefLookup.Keys);
            sortedKeys.Sort();

            ushort order = 0;
            foreach (int key in sortedKeys)
            {
                PDFXRef curPDFxRef = m_oDoc.GetXRef(m_oXRefLookup[key].GetXRefPtr());

                curPDFxRef.SetZippedPosition(m_iKey);
                // The header records each object's index and its offset inside the object data,
                // before the object itself is written.
                fixedNumbers.Append(curPDFxRef.Index);
                fixedNumbers.Append(' ');
                fixedNumbers.Append(stream.Length);
                fixedNumbers.Append(' ');
                // The zipped generation stores each object's position within the stream, counting
                // from 0 in ascending index order.
                curPDFxRef.SetZippedGeneration(order++);
                curPDFxRef.GetObject(m_oDoc).ToPDFStream(m_oDoc, stream);
                stream.WriteByte((byte)' ');
            }

            m_oStream[KEY_TYPE] = new PDFName(VAL_TYPE, false);
            m_oStream[KEY_N] = new PDFNumberInt((int)m_oXRefLookup.Count);
            // First is the header's character count. The header holds only digits and spaces, and
            // it is written directly before the object data.
            m_oStream[KEY_FIRST] = new PDFNumberInt((int)fixedNumbers.Length);


            MemoryStream outStream = new MemoryStream();

            PDFObject.Write(outStream, fixedNumbers.ToString());
            stream.WriteTo(outStream);
            // The header and the object data are Flate-compressed together as the stream body.
            m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            m_oStream.Compress(m_oDoc, outStream);
            // Once built, the stream is no longer an update section, so later additions go to a
            // new extender child.
            m_bUpdateSection = false;
            return true;
        }

        internal bool TryRemove(PDFXRef pXRef, PDFXRef pOldPDFXRef)
        {
            // A stream read from the file passes the removal down to its child. An update section
            // handles the removal itself and does not search its children.
            if (!m_bUpdateSection)
            {
                if (m_oExtenderChild != null)
                {
                    return m_oExtenderChild.TryRemove(pXRef, pOldPDFXRef);
                }
            }
            else
            {
                if (m_oXRefLookup.ContainsKey(pXRef.Index))
                {
                    m_oXRefLookup.Remove(pXRef.Index);

                    if (m_oExtenderParent != null)
                    {
                        // Ancestors that also hold this index get the older entry back, so the
                        // earlier version is used again.
                        m_oExtenderParent.TryUndoUpdateDown(pXRef, pOldPDFXRef);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Recurses up to the root first and then restores pOldPDFXRef in each ancestor that has
        /// this index, working from the root downward.
        /// </summary>
        private bool TryUndoUpdateDown(PDFXRef pXRef, PDFXRef pOldPDFXRef)
        {
            if (m_oExtenderParent != null)
            {
                m_oExtenderParent.TryUndoUpdateDown(pXRef, pOldPDFXRef);
            }

            if (m_oXRefLookup.ContainsKey(pXRef.Index))
            {
                m_oXRefLookup[pXRef.Index] = pOldPDFXRef;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only an update section at the end of its chain can remove itself. The stream is cleared
        /// and made unusable, and it returns true only in that case.
        /// </summary>
        internal bool DeleteThySelf()
        {
            if (m_bUpdateSection)
            {
                if (m_oExtenderChild != null)
                {
                    return false;
                }
                
                if (m_oExtenderParent != null)
                {
                    m_oExtenderParent.m_oExtenderChild = null;
                }
                // Any ancestor whose head pointed at this stream is moved back to the parent, so
                // later additions do not reach a detached stream.
                for (PDFObjectStream o = m_oExtenderParent; o != null; o = o.m_oExtenderParent)
                {
                    if (o.m_oHeadChild == this)
                    {
                        o.m_oHeadChild = m_oExtenderParent;
                    }
                }
                m_oExtenderParent = null;

                m_oDoc = null;
                m_oStream = null;
                m_bUpdateSection = false;
                m_oXRefPtr = null;
                m_iKey = 0;
                m_oExtenderChild = null;

                return true;
            }
            return false;
        }
        #endregion


        #region Fields

        private static int NEW_STREAM_INDEXER = -1;
        private Document m_oDoc;
        private PDFStream m_oStream;

        /// <summary>
        /// When true, the stream is new or changed and can take entries. When false, it holds data
        /// that was read from the file or already built.
        /// </summary>
        private bool m_bUpdateSection;
        private PDFXRefPtr m_oXRefPtr;
        private int m_iKey;

        private PDFObjectStream m_oExtenderParent;
        private PDFObjectStream m_oExtenderChild;

        /// <summary>
        /// The newest stream created through this one. New indexes larger than any stored in the
        /// chain start their search there.
        /// </summary>
        private PDFObjectStream m_oHeadChild;
        /// <summary>
        /// The highest object index added through AddXRefNoCheck. Entries read by
        /// ParseCompressedStream do not change it.
        /// </summary>
        private int m_iLastIndex;

        /// <summary>
        /// Key: zero based index
        /// Item: PDFObject which is a PDFStream, Reference, number, string, dict
        /// </summary>
        private Dictionary<int, PDFXRef> m_oXRefLookup;

        #endregion
    }
}
