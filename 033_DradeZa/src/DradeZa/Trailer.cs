/*
 * Models one PDF cross-reference section with its trailer dictionary, and links it to older
 * sections of the same file through m_oPrevTrailer, forming a chain from newest to oldest. Reading
 * starts at the last startxref offset. ParseTrailer accepts either a classic xref table followed
 * by the trailer keyword or a cross-reference stream, and follows Prev through ReadPrevTrailer,
 * whose thread-static set stops loops. New and copied sections are update sections: while
 * m_bUpdateSection is true, changed entries are recorded in ordered sublists and Size is kept
 * current. Saving runs SaveFull or SaveIncremental to write objects and any xref stream, then Save
 * writes the ending and closes the section.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Fixer;
using Props = Mirilix.Properties.Resources;
using Mirilix.Framework;
using System.Linq;

namespace DradeZa
{
    //-------------------------------------------------
    internal class Trailer : PDFDictionary
    //-------------------------------------------------
    {
        //constants
        public const string TRAILER_SIZE = "Size";
        /// <summary>
        /// Trailer dictionary keys from the PDF format; Prev holds the byte offset of the previous
        /// cross-reference section, and Size is one more than the highest object number in use.
        /// </summary>
        public const string TRAILER_PREV = "Prev";
        public const string TRAILER_ROOT = "Root";
        public const string TRAILER_ENCRYPT = "Encrypt";
        public const string TRAILER_INFO = "Info";
        public const string TRAILER_ID = "ID";

        /// <summary>
        /// Keywords that frame a classic cross-reference section at the end of a file; the byte
        /// arrays below are what the backward and forward scans search for.
        /// </summary>
        public const string XREF_MARK_STRING = "xref";
        public const string TRAILER_MARK_STRING = "trailer";
        public const string START_MARK_STRING = "startxref";
        public const string EOF_MARK_STRING = "%%EOF";

        /// <summary>
        /// Keys that BuildFromDictionary carries over from another trailer. Prev and Type are not
        /// among them, so a copy never links to older sections by itself, and the compressed
        /// branches must set Type explicitly.
        /// </summary>
        private static List<string> sm_oCopyKeys;

        /// <summary>
        /// Offsets of sections already visited while one chain of Prev links is read on the current
        /// thread. ReadPrevTrailer creates and clears it, and ThreadStatic keeps documents loaded
        /// on different threads from sharing it.
        /// </summary>
        [ThreadStatic]
        private static HashSet<long> ts_oChainPositions;

        public static byte[] XREF_MARK = PDFUtil.StrToByte(XREF_MARK_STRING);
        public static byte[] TRAILER_MARK = PDFUtil.StrToByte(TRAILER_MARK_STRING);
        public static byte[] START_MARK = PDFUtil.StrToByte(START_MARK_STRING);
        public static byte[] EOF_MARK = PDFUtil.StrToByte(EOF_MARK_STRING);

        // instance fields
        private Document m_oDocument;
        /// <summary>
        /// The next older section, reached through Prev. InitXRefList, GetRevisions, GetTrailerAt,
        /// FindXRefByPosition, HasXRefStream and FlagXRefStreamRefs all walk this chain
        /// recursively.
        /// </summary>
        private Trailer m_oPrevTrailer;
        /// <summary>
        /// Cross-reference subsections of this section only, kept in ascending object order by
        /// UpdateXRef's insertion. MergeAdjacentSubLists joins neighbours once they become
        /// contiguous.
        /// </summary>
        private List<XRefSubList> m_oSubLists;
        /// <summary>
        /// For a compressed section this stream carries the trailer dictionary itself; for a
        /// classic section it is the hybrid stream named by XRefStm.
        /// </summary>
        private PDFXRefStream m_oXRefStream;

        /// <summary>
        /// Offset of the xref keyword or of the xref stream object, or -1 until known; Prev in a
        /// newer section and startxref in Save both point here.
        /// </summary>
        private long m_lXRefPosition;
        /// <summary>
        /// Offset right after the last subsection, where the search for the trailer keyword begins;
        /// -1 for compressed or rebuilt sections.
        /// </summary>
        private long m_lTrailerPosition;
        /// <summary>
        /// Count of sections from this one down to the oldest, as computed by InitXRefList.
        /// </summary>
        private int m_iTrailerCount;
        /// <summary>
        /// Offset just past this section's %%EOF line, or -1 when it was not found. Revision
        /// numbering, GetTrailerAt and InitXRefList compare these values.
        /// </summary>
        private long m_lEOFPosition;
        /// <summary>
        /// True when the section is a cross-reference stream instead of a table plus trailer
        /// keyword.
        /// </summary>
        private bool m_bCompressed;
        /// <summary>
        /// Edits are recorded only while this is true. Read sections start false, new and copied
        /// ones start true, and Save and SaveFull set it back to false.
        /// </summary>
        private bool m_bUpdateSection;
        /// <summary>
        /// When set, Save removes XRefStm and forgets the stream, and SaveFull writes 'z' entries
        /// as separate objects after calling ᐃ on them.
        /// </summary>
        private bool m_bDropXRefStream;

        #region Constructors

        static Trailer()
        {
            sm_oCopyKeys = new List<string>();
            sm_oCopyKeys.Add(TRAILER_SIZE);
            sm_oCopyKeys.Add(TRAILER_ROOT);
            sm_oCopyKeys.Add(TRAILER_ENCRYPT);
            sm_oCopyKeys.Add(TRAILER_INFO);
            sm_oCopyKeys.Add(TRAILER_ID);
            sm_oCopyKeys.Add("XRefStm");
        }

        //--------------------------------------------------------------------------------
        public Trailer(Document pPDFDoc, bool pNewPDF)
        //--------------------------------------------------------------------------------
        {
            // This overload exists only for brand-new documents; passing false throws instead of
            // producing a trailer that has no parsed data.
            if (!pNewPDF)
            {
                throw new ArgumentException(Props.ErrMsgNewPDFMustBeSetToTrueInThisConstructor);
            }

            this.m_bUpdateSection = true;
            this.m_bCompressed = false;
            this.m_bDropXRefStream = false;

            this.m_oXRefStream = null;
            this.m_oDocument = pPDFDoc;
            this.m_oPrevTrailer = null;

            this.m_oSubLists = new List<XRefSubList>();
            // Entry 0 heads the free list by PDF convention, with generation 65535 and type 'f'.
            // It sits in a sublist created with start 0, so the written table begins at object 0.
            XRefSubList lRefData = new XRefSubList(this.m_oDocument.ᐁ(), 0);
            lRefData.ᐁ(new PDFXRef(0, 0, 65535, 'f'));
            this.m_oSubLists.Insert(0, lRefData);

            this[TRAILER_SIZE] = new PDFNumber(this.m_oDocument.ᐁ());

            this.m_lXRefPosition = -1;
            this.m_iTrailerCount = 0;
            // Size is written as 0 here, but UpdateXRef resets it from m_oDocument.ᐁ() on every
            // add, so the AddObject call below brings it up to date.
            this[TRAILER_SIZE] = new PDFNumber(0);

            PDFDictionary lInfoDict = new PDFDictionary();
            // The Info dictionary becomes a new indirect object through AddObject, which works
            // because m_bUpdateSection is already true; the trailer stores a reference to it.
            this[TRAILER_INFO] = AddObject(null, lInfoDict).GetXRefPtr();
            this[TRAILER_ID] = m_oDocument.ouz();
        }

        //--------------------------------------------------------------------------------
        public Trailer(Document pPDFDoc, Trailer pOldTrailer) //-- Copy on write
        //--------------------------------------------------------------------------------
        {
            m_bUpdateSection = true;
            m_bCompressed = pOldTrailer.m_bCompressed;
            m_bDropXRefStream = false;

            // Starts a new revision on top of pOldTrailer. Only the sm_oCopyKeys values are taken
            // and no sublists, so this section records only objects changed from now on.
            BuildFromDictionary(pPDFDoc, pOldTrailer, null);
            // Must follow BuildFromDictionary, which resets m_oPrevTrailer to null.
            m_oPrevTrailer = pOldTrailer;

            // fix things the old trailer
            this[TRAILER_SIZE] = new PDFNumber(0);
            // Prev points at the old section's xref offset, so readers can walk back from this
            // revision to the older one.
            this[TRAILER_PREV] = PDFNumber.ᐁ(m_oPrevTrailer.m_lXRefPosition);
            this[TRAILER_ID] = m_oDocument.ouz();

            // A compressed revision is itself an xref stream: its dictionary gets Type XRef and
            // loses XRefStm. The stream stays null here and GetXRefStreamRef creates it when
            // saving.
            if (m_bCompressed)
            {
                this["Type"] = new PDFName("XRef", false);

                Remove("XRefStm");
                m_oXRefStream = null;
            }
            else
            {
                // A classic revision over a hybrid file keeps sharing the old section's XRefStm
                // stream.
                if (pOldTrailer.m_oXRefStream != null)
                {
                    m_oXRefStream = pOldTrailer.m_oXRefStream;
                }
            }
        }

        //--------------------------------------------------------------------------------
        public Trailer(Document pPDFDoc, Trailer pCopyTrailer, List<PDFTypes.PDFXRef> pSubListItems, bool pCompressed)
        //--------------------------------------------------------------------------------
        {
            this.m_bUpdateSection = true;
            this.m_bDropXRefStream = false;
            this.m_bCompressed = pCompressed;
            // Builds a section from pSubListItems with an explicit compression choice; unlike the
            // copy-on-write constructor, no Prev link is set.
            BuildFromDictionary(pPDFDoc, pCopyTrailer, pSubListItems);

            if (m_bCompressed)
            {
                this["Type"] = new PDFName("XRef", false);

                Remove("XRefStm");
                m_oXRefStream = null;
                m_oDocument.ᐁ(1.5f);
            }
            else
            {
                if (pCopyTrailer.m_oXRefStream != null)
                {
                    // A compressed source's stream is its own trailer and cannot serve as a hybrid
                    // XRefStm for a classic copy, so it is dropped. A hybrid source's stream is
                    // shared, and XRefStm is refreshed from its position.
                    if (pCopyTrailer.IsCompressed && !pCompressed)
                    {
                        m_bDropXRefStream = true;
                    }
                    else
                    {
                        m_oXRefStream = pCopyTrailer.m_oXRefStream;
                        this["XRefStm"] = PDFNumber.ᐁ(m_oXRefStream.ᐁ());
                    }
                }
                else if(!pCompressed)
                {
                    // With no stream to carry compressed entries, the drop flag makes SaveFull
                    // call ᐃ on 'z' items and write them as ordinary objects.
                    m_bDropXRefStream = true;
                }
            }
        }

        /// <summary>
        /// Returns the entry under which the xref stream is written. A compressed update section
        /// without a stream creates one on the first call. An existing stream is looked up through
        /// m_oDocument.ᐂ when its ᐁ().ᐂ() is null and through m_oDocument.ᐃ otherwise. The result
        /// is null when there is no stream, and both save methods then skip their stream branch.
        /// </summary>
        private PDFXRef GetXRefStreamRef()
        {
            // Only an update section creates a stream here; ParseTrailer already gives a read
            // compressed section its stream.
            if (m_bCompressed && m_bUpdateSection && m_oXRefStream == null)
            {
                m_oXRefStream = new PDFXRefStream(m_oDocument, this);
                return m_oDocument.ᐂ(m_oXRefStream.ᐁ());
            }

            if (m_oXRefStream != null)
            {
                if(m_oXRefStream.ᐁ().ᐂ() == null)
                {
                    return m_oDocument.ᐂ(m_oXRefStream.ᐁ());
                }
                else
                {
                    return m_oDocument.ᐃ(m_oXRefStream.ᐁ().ᐂ());
                }
            }

            return null;
        }


        //--------------------------------------------------------------------------------
        public void BuildFromDictionary(Document pPDFDoc, PDFDictionary pDict, List<PDFTypes.PDFXRef> pSubListItems)
        //--------------------------------------------------------------------------------
        {
            // Resets every field it touches, so several constructors can share it. It also clears
            // m_oPrevTrailer, so callers that chain must set it afterwards.
            this.m_oXRefStream = null;
            this.m_oDocument = pPDFDoc;
            this.m_oPrevTrailer = null;

            this.m_oSubLists = new List<XRefSubList>();

            this.m_lXRefPosition = -1;
            this.m_iTrailerCount = 0;

            // Keys outside sm_oCopyKeys, such as Prev or the W and Index keys of an xref stream
            // dictionary, are left behind.
            foreach (string key in pDict.GetKeys())
            {
                if (sm_oCopyKeys.Contains(key))
                {
                    this[key] = pDict[key];
                }
            }

            // Trailing null or free items are removed so that Size equals the remaining count; for
            // example, ten items whose last two are free give Size 8. The loop requires at least
            // one item that is neither null nor free.
            if (pSubListItems != null)
            {
                while (pSubListItems[pSubListItems.Count - 1] == null || pSubListItems[pSubListItems.Count - 1].ItemFree)
                {
                    pSubListItems.RemoveAt(pSubListItems.Count - 1);
                }

                this[TRAILER_SIZE] = new PDFNumber(pSubListItems.Count);
                XRefSubList refData = new XRefSubList(this.m_oDocument.ᐁ(), pSubListItems);
                this.m_oSubLists.Add(refData);
            }
        }

        /// <summary>
        /// Sets Size from another trailer, then appends a new XRefSubList over each of its
        /// sublists' XRefArray after the ones already held. Ascending order holds only if those
        /// existing sublists come before the copied ones.
        /// </summary>
        internal void CopySubLists(Trailer trailer)
        {
            // Size should be equal
            this[TRAILER_SIZE] = new PDFNumber(trailer.Size);

            foreach (XRefSubList xsl in trailer.m_oSubLists)
            {
                XRefSubList xslCopy = new XRefSubList(m_oDocument.ᐁ(), xsl.XRefArray);
                m_oSubLists.Add(xslCopy);
            }
        }

        //--------------------------------------------------------------------------------
        public Trailer(Document pPDFDoc, long pTopPosition)
        //--------------------------------------------------------------------------------
        {
            // Reads the section at a known offset, as used for Prev links. It starts read-only,
            // and ParseTrailer decides m_bCompressed from what it finds there.
            m_bUpdateSection = false;
            m_bCompressed = false;
            m_bDropXRefStream = false;
            this.m_oXRefStream = null;
            this.m_oDocument = pPDFDoc;
            this.m_oPrevTrailer = null;
            this.m_oSubLists = new List<XRefSubList>();

            this.m_lXRefPosition = -1;
            this.m_iTrailerCount = 0;
            ParseTrailer(pPDFDoc.ᐁ(), pTopPosition);

        }

        //--------------------------------------------------------------------------------
        public Trailer(Document pPDFDoc)
        //--------------------------------------------------------------------------------
        {
            m_bUpdateSection = false;
            m_bCompressed = false;
            m_bDropXRefStream = false;
            this.m_oXRefStream = null;

            Stream lStr = pPDFDoc.ᐁ();
            this.m_oDocument = pPDFDoc;
            this.m_oPrevTrailer = null;
            this.m_oSubLists = new List<XRefSubList>();

            this.m_lXRefPosition = -1;
            this.m_iTrailerCount = 0;

            // The first probe covers the last 64 bytes, or the whole stream when it is 64 bytes or
            // shorter.
            long lOffset = 0;
            long lStrLen = lStr.Length;
            if (lStr.Length > 64)
            {
                lOffset = lStrLen - 64;
            }

            lStr.Position = lOffset;
            PDFBlock lBlock = PDFObject.ReadBlock(lStr, 64);
            int lStart = lBlock.LastIndexOf(START_MARK);
            int lEnd = lBlock.LastIndexOf(EOF_MARK);

            // If either keyword is missing, larger windows are taken len bytes back from where
            // ReadBlock left the stream. Sizes are 4096, 8192, 16384 and 32768, or the stream
            // length when that is under 4096. The loop stops once len exceeds 32768 or the window
            // would start before offset 0.
            int len = lStrLen < 4096 ? (int)lStrLen : 4096;

            while ((lStart == -1 || lEnd == -1) && (len <= 32768 && lStr.Position - len >= 0))
            {
                lStr.Position = lStr.Position - len;
                lBlock = PDFObject.ReadBlock(lStr, len);
                lStart = lBlock.LastIndexOf(START_MARK);
                lEnd = lBlock.LastIndexOf(EOF_MARK);
                len *= 2;
            }

            // The trimmed text between the last startxref and the last %%EOF is the decimal xref
            // offset; for example "startxref\n12345\n%%EOF" yields 12345. Int64.Parse throws when
            // that text is not a number.
            PDFBlock sBlock = lBlock.SubBlock(lStart + START_MARK.Length, lEnd - (lStart + START_MARK.Length)).Trim();
            string fileStr = sBlock.ToString();
            this.m_lXRefPosition = Int64.Parse(fileStr);

            ParseTrailer(lStr, this.m_lXRefPosition);

        }

        //--------------------------------------------------------------------------------
        public Trailer(RebuildPDF pRebuildPDF)
        //--------------------------------------------------------------------------------
        {
            // Builds an update section from a rebuild result. It calls ᐁ with the value from
            // pRebuildPDF.ᐁ() when that value is present, and holds the rebuilt entries in a
            // single sublist; there is no Prev chain and no trailer position.
            this.m_bUpdateSection = true;
            this.m_bCompressed = false;
            this.m_bDropXRefStream = false;
            this.m_oXRefStream = null;

            this.m_oDocument = pRebuildPDF.ᐁ();
            m_oPrevTrailer = null;

            this.m_oSubLists = new List<XRefSubList>();

            this.m_lXRefPosition = -1;
            this.m_iTrailerCount = 0;

            if (pRebuildPDF.ᐁ() != null)
            {
                ᐁ(pRebuildPDF.ᐁ(), true);
            }

            XRefSubList lRefData = new XRefSubList(this.m_oDocument.ᐁ(), pRebuildPDF.ᐁ());
            if (lRefData != null)
            {
                this.m_oSubLists.Add(lRefData);
            }
            this.m_lTrailerPosition = -1;
        }

        #endregion

        /// <summary>
        /// When Root is missing, scans every entry from m_oDocument.ᐁ() for a dictionary whose
        /// Type, resolved through ovo, is the name Catalog, and sets Root to that dictionary's ᐂ().
        /// The first match wins. Returns false only when Root was absent and no catalog was found.
        /// </summary>
        internal bool EnsureRoot()
        {
            if (Root == null)
            {
                foreach (PDFXRef pRef in m_oDocument.ᐁ())
                {
                    PDFDictionary pDict = pRef.GetObject(m_oDocument) as PDFDictionary;
                    if (pDict != null && pDict.ᐁ("Type"))
                    {
                        PDFName name = m_oDocument.ovo(pDict["Type"]) as PDFName;
                        if (name != null && name.Value == "Catalog")
                        {
                            Root = pDict.ᐂ();
                            return true;
                        }
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Depth-first walk from pDictionaryPointer over array items, dictionary values and
        /// indirect references, setting ᐄ on each reached entry of pAllXRefList. An entry already
        /// flagged is not followed again, which ends cycles. The explicit stack means deep object
        /// graphs do not grow the call stack.
        /// </summary>
        private void MarkReferenced(PDFObject pDictionaryPointer, XRefList pAllXRefList)
        {
            Stack<PDFObject> lPDFObjects = new Stack<PDFObject>();
            lPDFObjects.Push(pDictionaryPointer);

            while (lPDFObjects.Count > 0)
            {
                PDFObject lPDFItem = lPDFObjects.Pop();
                if (lPDFItem is PDFArray)
                {
                    foreach (PDFObject lItem in (lPDFItem as PDFArray))
                    {
                        lPDFObjects.Push(lItem);
                    }
                }
                else if (lPDFItem is PDFDictionary)
                {
                    PDFDictionary lDictionary = lPDFItem as PDFDictionary;
                    foreach (string lStr in lDictionary.GetKeys())
                    {
                        lPDFObjects.Push(lDictionary[lStr]);
                    }
                }
                else if (lPDFItem is PDFXRefPtr)
                {
                    // A null entry is skipped, and so is one whose ᐄ is already set.
                    PDFXRef lPDFXRef = pAllXRefList[(lPDFItem as PDFXRefPtr).Index];
                    if (lPDFXRef != null && !lPDFXRef.ᐄ)
                    {
                        lPDFXRef.ᐄ = true;
                        lPDFObjects.Push(lPDFXRef.GetObject());
                    }
                }
            }
        }

        /// <summary>
        /// Runs before a full save in three phases. The first pass calls ovr on every entry except
        /// the xref stream's, plus ᐃ on 'z' entries; an exception on one item is reported and the
        /// loop goes on. MarkReferenced then flags everything reachable from the trailer. The
        /// second pass registers free and flagged 'n' entries in this section and passes unflagged
        /// 'n' entries to FreeXRef. Progress moves 0.1–0.4, then 0.5, then 0.5–0.8.
        /// </summary>
        private void PrepareFullSave(PDFXRef pRootXRef, XRefList pAllXRefList, int pDocumentTransactionID)
        {
            // ToArray takes a snapshot, so both passes see the same entries at the same indices.
            PDFXRef[] lXRefArray = pAllXRefList.ᐁ().ToArray();

            int lAllRefsCount = lXRefArray.Length;
            for (int i = 0; i < lAllRefsCount; i++)
            {
                try
                {
                    PDFXRef lXRef = lXRefArray[i];
                    if (lXRef != null && pRootXRef != lXRef)
                    {
                        m_oDocument.ovr(lXRef);
                        if (lXRef.ItemType == 'z')
                        {
                            lXRef.ᐃ();
                        }
                    }

                    // Progress is reported every 4000 items; for example, i=4000 of 20000 gives
                    // 0.1 + 0.3 × 0.2 = 0.16.
                    if (i % 4000 == 0)
                        m_oDocument.Documents.ᐂ(m_oDocument, 0.1f + 0.3f * (float)i / (float)lAllRefsCount, pDocumentTransactionID);
                }
                catch (Exception lEx)
                {
                    PDFUtil.Report.Err(lEx);
                }
            }
            m_oDocument.Documents.ᐂ(m_oDocument, 0.4f, pDocumentTransactionID);

            // Must run between the two passes: the second pass reads the ᐄ flags that
            // MarkReferenced sets.
            MarkReferenced(this, pAllXRefList);
            pAllXRefList.ᐂ(this.m_bCompressed);

            m_oDocument.Documents.ᐂ(m_oDocument, 0.5f, pDocumentTransactionID);

            for (int i = 0; i < lAllRefsCount; i++)
            {
                PDFXRef lXRef = lXRefArray[i];
                if (lXRef != null && pRootXRef != lXRef)
                {
                    switch (lXRef.ItemType)
                    {
                        // 'z' entries already had ᐃ called in the first pass and are not
                        // registered here.
                        case 'z':
                            break;
                        case 'f':
                            UpdateXRef(null, lXRef, false);
                            break;
                        case 'n':
                            if (lXRef.ᐄ)
                            {
                                UpdateXRef(null, lXRef, false);
                            }
                            else
                            {
                                FreeXRef(null, lXRef);
                            }
                            break;
                    }
                }

                if (i % 4000 == 0)
                    m_oDocument.Documents.ᐂ(m_oDocument, 0.5f + 0.3f * (float)i / (float)lAllRefsCount, pDocumentTransactionID);
            }

            m_oDocument.Documents.ᐂ(m_oDocument, 0.8f, pDocumentTransactionID);
        }

        //-----------------------------------------------------------------------
        internal void SaveFull(Stream pStrRandomOut, DocSecurityHandler pDocSec, DocSecurityHandler pDocAuthSec, XRefList pXRefList, int pDocTransactionID)
        //-----------------------------------------------------------------------
        {
            // Writes every object for a full rewrite: preparation first, then each entry except
            // the xref stream's, then the stream itself. The table, trailer and %%EOF are left to
            // Save.
            m_oDocument.Documents.ᐂ(m_oDocument, 0.1f, pDocTransactionID);

            PDFUtil.Report.TimerStart("SaveDataPub");
            // Must come before PrepareFullSave so that the stream entry is known and excluded from
            // both passes; this is also where a compressed update section gets its stream.
            PDFXRef lXRef = GetXRefStreamRef();

            PrepareFullSave(lXRef, pXRefList, pDocTransactionID);

            pXRefList.ᐁ(true);
            foreach (PDFXRef pItem in pXRefList.ᐁ())
            {
                if (pItem != null && pItem != lXRef)
                {
                    // In drop mode nothing is left for a stream to hold, so 'z' entries are
                    // written as separate objects as well.
                    if (m_bDropXRefStream)
                    {
                        if (pItem.ItemType == 'z')
                        {
                            pItem.ᐃ();
                        }

                        pItem.ᐁ(m_oDocument, pStrRandomOut, pDocSec, pDocAuthSec);
                    }
                    else if (pItem.ItemType != 'z')
                    {
                        pItem.ᐁ(m_oDocument, pStrRandomOut, pDocSec, pDocAuthSec);
                    }
                }
            }

            m_oDocument.Documents.ᐂ(m_oDocument, 0.9f, pDocTransactionID);

            // The stream is written last, at the current end of output, because its data lists the
            // offsets of everything written before it. Compressed sections build it from pXRefList
            // and the sublists; classic ones rebuild hybrid compatibility data. XRefStm is then
            // refreshed for the trailer that Save writes.
            if (this.m_oXRefStream != null)
            {
                m_oXRefStream.ᐁ(pStrRandomOut.Length);
                lXRef.ᐁ(m_oXRefStream.ᐁ());
                if (this.m_bCompressed)
                {
                    m_oXRefStream.BuildCompressedData(pXRefList, m_oSubLists);
                }
                else
                {
                    m_oXRefStream.RebuildCompatibilityData(m_oDocument, pXRefList);
                }

                lXRef.ᐁ(m_oXRefStream.ᐁ());
                lXRef.ᐁ(m_oDocument, pStrRandomOut, null, null);
                this["XRefStm"] = PDFNumber.ᐁ(m_oXRefStream.ᐁ());
            }

            // From here on, edits are no longer recorded in this section.
            m_bUpdateSection = false;
            PDFUtil.Report.TimerEnd("SaveDataPub");
            m_oDocument.Documents.ᐂ(m_oDocument, 1.0f, pDocTransactionID);
        }

        //--------------------------------------------------------------------------------
        internal void SaveIncremental(Stream pStrRandomOut, DocSecurityHandler pDocSec, XRefList pXRefList, int pDocTransactionID)
        //--------------------------------------------------------------------------------
        {
            // Appends only the entries held in this section's sublists, inside a document
            // transaction named "*" that is started and ended here; pDocSec is passed for both
            // handler arguments. Unlike SaveFull, m_bUpdateSection is left for Save to clear.
            m_oDocument.Documents.ᐂ(m_oDocument, 0.1f, pDocTransactionID);
            m_oDocument.TransactionStart("*");
            PDFXRef lXRef = GetXRefStreamRef();

            pXRefList.ᐁ(false);
            foreach (XRefSubList pSub in m_oSubLists)
            {
                foreach (PDFXRef pItem in pSub.XRefArray)
                {
                    if (pItem != null && pItem != lXRef && pItem.ItemType != 'z')
                    {
                        pItem.ᐁ(m_oDocument, pStrRandomOut, pDocSec, pDocSec);
                    }
                }
            }

            m_oDocument.Documents.ᐂ(m_oDocument, 0.5f, pDocTransactionID);

            if (this.m_oXRefStream != null)
            {
                // As in SaveFull, the stream goes at the current end of output. A compressed
                // stream is written with null handlers, since PDF never encrypts cross-reference
                // streams, while a hybrid stream gets pDocSec.
                m_oXRefStream.ᐁ(pStrRandomOut.Length);
                lXRef.ᐁ(m_oXRefStream.ᐁ());
                if (this.m_bCompressed)
                {
                    m_oXRefStream.BuildCompressedData(pXRefList, m_oSubLists);
                    lXRef.ᐁ(m_oDocument, pStrRandomOut, null, null);
                }
                else
                {
                    m_oXRefStream.RebuildCompatibilityData(m_oDocument, pXRefList);
                    lXRef.ᐁ(m_oDocument, pStrRandomOut, pDocSec, pDocSec);
                }
            }

            m_oDocument.TransactionEnd();
            m_oDocument.Documents.ᐂ(m_oDocument, 1.0f, pDocTransactionID);
        }

        //--------------------------------------------------------------------------------
        public void Save(Stream pStrOut)
        //--------------------------------------------------------------------------------
        {
            // Writes the section's ending. A classic section writes the xref keyword, the
            // subsections, the trailer dictionary, startxref with the offset and %%EOF. A
            // compressed section writes only startxref and %%EOF, because its dictionary lives in
            // the stream. Both branches record m_lEOFPosition.
            if (!m_bCompressed)
            {
                // startxref must name the offset of the xref keyword itself, so the position is
                // captured before writing anything.
                m_lXRefPosition = pStrOut.Position;
                pStrOut.Write(XREF_MARK, 0, XREF_MARK.Length);
                pStrOut.WriteByte((byte)10);

                if (m_oSubLists.Count > 0)
                {
                    // Entry 0 gets the same ozq call that FreeXRef applies to freed entries before
                    // the table is written.
                    PrepareFirstEntry();

                    foreach (XRefSubList pRefData in m_oSubLists)
                    {
                        pRefData.SaveXRefTable(pStrOut);
                    }
                }
                else
                {
                    // With no sublists, an empty subsection header with start 0 and count 0 is
                    // written.
                    PDFObject.ᐁ(pStrOut, "0 0");
                }

                // Runs before the dictionary is written, so a dropped stream leaves no XRefStm key
                // in the output.
                if (m_bDropXRefStream)
                {
                    m_oXRefStream = null;
                    if (m_oData.ContainsKey("XRefStm"))
                    {
                        m_oData.Remove("XRefStm");
                    }
                }
                // XRefStm is refreshed to the stream's current position, which SaveFull or
                // SaveIncremental has just set.
                if (m_oXRefStream != null)
                {
                    m_oData["XRefStm"] = PDFNumber.ᐁ(m_oXRefStream.ᐁ());
                }

                pStrOut.Write(TRAILER_MARK, 0, TRAILER_MARK.Length);
                ToPDFStream(m_oDocument, pStrOut);

                pStrOut.WriteByte((byte)10);
                pStrOut.Write(START_MARK, 0, START_MARK.Length);
                pStrOut.WriteByte((byte)10);

                // The decimal offset, for example 12345 when xref starts at byte 12345.
                PDFObject.ᐁ(pStrOut, Convert.ToString(m_lXRefPosition));

                pStrOut.Write(EOF_MARK, 0, EOF_MARK.Length);
                pStrOut.WriteByte((byte)10);

                // Stream length after the ending, so later sections appended to the same output
                // compare as newer.
                m_lEOFPosition = pStrOut.Length;
            }
            else
            {
                // Requires m_oXRefStream, which a compressed section gets from ParseTrailer or
                // GetXRefStreamRef.
                m_lXRefPosition = m_oXRefStream.ᐁ();

                pStrOut.Write(START_MARK, 0, START_MARK.Length);
                pStrOut.WriteByte((byte)10);

                PDFObject.ᐁ(pStrOut, Convert.ToString(m_oXRefStream.ᐁ()));

                pStrOut.Write(EOF_MARK, 0, EOF_MARK.Length);
                pStrOut.WriteByte((byte)10);

                m_lEOFPosition = pStrOut.Length;
            }

            m_bUpdateSection = false;

        }

        /// <summary>
        /// Touches only the first item of the first sublist, and only when that item is object 0.
        /// </summary>
        private void PrepareFirstEntry()
        {
            if (m_oSubLists.Count > 0)
            {
                XRefSubList pSub = m_oSubLists[0];
                if (pSub != null && pSub.Count > 0)
                {
                    PDFXRef pRef = pSub.XRefArray[0];
                    if (pRef != null && pRef.Index == 0)
                    {
                        pRef.ozq();
                    }
                }
            }
        }

        //-----------------------------------------------------------------------
        private void ParseTrailer(Stream pStrIn, long pPosition)
        //-----------------------------------------------------------------------
        {
            // Reads one section at pPosition. If the first token is xref, subsections are parsed
            // until XRefSubList.ParseStream returns null, and then the trailer is found in the
            // next 1024 bytes. Otherwise the offset is an xref stream object whose dictionary
            // becomes this trailer. Either way, a Prev entry leads to ReadPrevTrailer, so the
            // whole chain is read at construction.
            m_lXRefPosition = pPosition;

            int lPrevIndex = 0;
            int lBeginOffset = 0;

            pStrIn.Position = pPosition;

            string lStr = PDFObject.ᐂ(pStrIn);
            // lPrevIndex counts bytes consumed from pPosition; lBeginOffset is the leading
            // whitespace in the token. For example, "\n xref" (6 chars) trims to 4, giving
            // lBeginOffset 2. An empty char array makes TrimStart and TrimEnd strip whitespace.
            lPrevIndex += lStr.Length;

            lStr = lStr.TrimStart(new char[] { });
            lBeginOffset = lPrevIndex - lStr.Length;
            lStr = lStr.TrimEnd(new char[] { });
            if (!String.IsNullOrEmpty(lStr) && lStr == XREF_MARK_STRING)
            {
                m_bCompressed = false;
                XRefSubList xrefSub;
                do
                {
                    xrefSub = XRefSubList.ParseStream(m_oDocument.ᐁ(), pStrIn);
                    if (xrefSub != null)
                    {
                        m_oSubLists.Add(xrefSub);
                        // DataLength accumulates, so that after the loop pPosition + lPrevIndex
                        // points just past the last subsection, wherever ParseStream left the
                        // stream.
                        lPrevIndex += xrefSub.DataLength;
                    }
                } while (xrefSub != null);

                pStrIn.Position = pPosition + lPrevIndex;
                m_lTrailerPosition = pStrIn.Position;
                PDFBlock lBlock = PDFObject.ReadBlock(pStrIn, 1024);
                int lTrailerIndex = lBlock.IndexOf(TRAILER_MARK);
                int lEOFIndex = lBlock.IndexOf(START_MARK);
                // The block index becomes an absolute offset past %%EOF plus one line-end byte;
                // for example, a trailer position of 5000 and an index of 200 give 5000+200+5+1 =
                // 5206.
                m_lEOFPosition = lBlock.IndexOf(EOF_MARK);
                if (m_lEOFPosition > -1)
                {
                    m_lEOFPosition += m_lTrailerPosition + EOF_MARK.Length + 1;
                }

                int lIndex = 0;

                if (lTrailerIndex != -1 && lEOFIndex != -1)
                {
                    // The dictionary text lies between the trailer keyword and startxref.
                    PDFBlock tBlock = lBlock.SubBlock(lTrailerIndex + TRAILER_MARK.Length, (lEOFIndex - (lTrailerIndex + TRAILER_MARK.Length))).Trim();
                    tBlock.LongCheck = true;

                    Parse(tBlock, ref lIndex);

                    long lPrev = PrevPosition;
                    if (lPrev > -1)
                    {
                        this.m_oPrevTrailer = ReadPrevTrailer(lPrev);
                    }
                    else
                    {
                        // Only the oldest section, the one without Prev, calls ᐁ on its first
                        // sublist.
                        if (m_oSubLists != null && m_oSubLists.Count > 0)
                        {
                            m_oSubLists[0].ᐁ();
                        }
                    }

                }
                else if (lTrailerIndex != -1)
                {
                    // process without the start mark.
                    lIndex = lTrailerIndex;
                    // Without startxref in the window, parsing starts at the trailer keyword
                    // within the whole block.
                    lBlock.LongCheck = true;
                    Parse(lBlock, ref lIndex);

                    long lPrev = PrevPosition;
                    if (lPrev > -1)
                    {
                        this.m_oPrevTrailer = ReadPrevTrailer(lPrev);
                    }
                }
                else
                {
                    // Neither keyword in the window means pPosition does not start a valid
                    // section.
                    throw new ArgumentException(Props.ErrMsgInvalidTrailerPositionInPDFFile, Convert.ToString(pPosition));
                }

                if (ᐁ(""))
                {
                    long xrefStm = -1;

                    // XRefStm may be parsed as a long or an int-sized number, and both forms are
                    // read.
                    if (this["XRefStm"] is PDFNumberLong)
                    {
                        PDFNumberLong pnum = this["XRefStm"] as PDFNumberLong;
                        xrefStm = pnum.Value;
                    }
                    else
                    {
                        PDFNumber pnum = this["XRefStm"] as PDFNumber;
                        xrefStm = pnum.ValueInt;
                    }

                    // A hybrid file's XRefStm stream is loaded so that InitXRefList can add its
                    // entries to the table's.
                    if (xrefStm > -1)
                    {
                        this.m_oXRefStream = new PDFXRefStream(this.m_oDocument, xrefStm);
                    }
                }
            }
            else
            {
                // The stream object starts at pPosition + lBeginOffset, past any leading
                // whitespace. SetDictionary makes its dictionary this trailer, so Size, Prev and
                // Root come from it.
                m_bCompressed = true;
                m_lTrailerPosition = -1;
                m_lEOFPosition = -1;
                this.m_oXRefStream = new PDFXRefStream(this.m_oDocument, pPosition + lBeginOffset);
                SetDictionary(m_oXRefStream.ᐁ());
                long lPosition = pStrIn.Position;

                // The %%EOF scan runs only when m_oDocument.ᐅ() is true and the position is past
                // 1024. On a miss it steps back by EOF_MARK.Length, so a keyword split across
                // reads is found next time; for example, a block read from 2000 to 3024 is
                // followed by one read from 3019. The scan stops at the stream end, leaving -1.
                if (m_oDocument.ᐅ())
                {
                    int lLength = 1024;
                    if (lPosition > lLength)
                    {
                        while (true)
                        {
                            PDFBlock pEOFBuffer = ReadBlock(pStrIn, 1024);

                            m_lEOFPosition = pEOFBuffer.IndexOf(EOF_MARK);
                            if (m_lEOFPosition > -1)
                            {
                                m_lEOFPosition += lPosition + EOF_MARK.Length + 1;
                                break;
                            }
                            else
                            {
                                if (pStrIn.Position >= pStrIn.Length - 1)
                                    break;

                                pStrIn.Position = lPosition = pStrIn.Position - EOF_MARK.Length;
                            }
                        }
                    }
                }

                long lPrev = PrevPosition;

                if (lPrev > -1)
                {
                    this.m_oPrevTrailer = ReadPrevTrailer(lPrev);
                }
            }
        }

        private Trailer ReadPrevTrailer(long pPrevPosition)
        {
            // Only the outermost call on a thread owns the set and seeds it with this section's
            // offset. Nested constructors call back here through ParseTrailer and share it. A
            // repeated offset throws; for example, 900→500→900 fails on the second 900. The
            // finally block clears the set, even on exceptions.
            bool lOwner = ts_oChainPositions == null;
            if (lOwner)
            {
                ts_oChainPositions = new HashSet<long>();
                ts_oChainPositions.Add(m_lXRefPosition);
            }

            try
            {
                if (!ts_oChainPositions.Add(pPrevPosition))
                {
                    throw new ArgumentException(Props.ErrMsgInvalidTrailerPositionInPDFFile, Convert.ToString(pPrevPosition));
                }
                return new Trailer(this.m_oDocument, pPrevPosition);
            }
            finally
            {
                if (lOwner)
                {
                    ts_oChainPositions = null;
                }
            }
        }

        //-----------------------------------------------------------------------
        public int InitXRefList(XRefList pXRefList, int pMaxEOFPosition)
        //-----------------------------------------------------------------------
        {
            // Feeds pXRefList from the chain. Recursion into older sections happens before this
            // section's SetData, so newer entries are applied after older ones. A negative
            // pMaxEOFPosition includes every section; otherwise only sections whose m_lEOFPosition
            // is at most that value contribute. The return counts all sections, including skipped
            // ones.
            m_iTrailerCount = 1;

            if (pMaxEOFPosition < 0 || pMaxEOFPosition >= m_lEOFPosition)
            {
                pXRefList.SetSize(this.Size);
            }

            if (m_oPrevTrailer != null)
            {
                m_iTrailerCount += m_oPrevTrailer.InitXRefList(pXRefList, pMaxEOFPosition);
            }

            if (pMaxEOFPosition < 0 || pMaxEOFPosition >= m_lEOFPosition)
            {
                if (m_lTrailerPosition > -1)
                    pXRefList.AddItemPosition(m_lTrailerPosition);
                pXRefList.AddItemPosition(m_lXRefPosition);
                if (m_oDocument.ᐁ() != null)
                    pXRefList.AddItemPosition((int)m_oDocument.ᐁ().Length - 1);

                foreach (XRefSubList pRefData in m_oSubLists)
                {
                    pXRefList.SetData(pRefData.Start, pRefData.XRefArray, pMaxEOFPosition > 0);
                }

                if (m_oXRefStream != null)
                {
                    m_oXRefStream.SetData(pXRefList);
                    // The stream's own entry, when found, becomes the parent pointer of the
                    // stream's ᐁ() object.
                    PDFXRef lXRef = pXRefList.ᐁ(m_oXRefStream.ᐁ());
                    if (lXRef != null)
                    {
                        m_oXRefStream.ᐁ().PDFParentObj = lXRef.GetXRefPtr();
                    }
                }
            }

            return m_iTrailerCount;
        }

        internal Trailer GetTrailerAt(int pGreaterThanPos)
        {
            // Returns the newest section whose m_lEOFPosition is at most pGreaterThanPos, or null
            // if every section ends after it. For example, with sections ending at 8000 and 3000,
            // position 4000 returns the older one.
            if (pGreaterThanPos >= m_lEOFPosition)
            {
                return this;
            }
            else
            {
                if (m_oPrevTrailer != null)
                {
                    return m_oPrevTrailer.GetTrailerAt(pGreaterThanPos);
                }
                else
                {
                    return null;
                }
            }
        }

        //--------------------------------------------------------------------------------
        public int Size
        //--------------------------------------------------------------------------------
        {
            get
            {
                // A missing or non-numeric Size reads as 0.
                PDFNumber lVal = this[TRAILER_SIZE] as PDFNumber;
                if (lVal != null)
                {
                    return lVal.ValueInt;
                }
                return 0;
            }
        }

        //--------------------------------------------------------------------------------
        private long PrevPosition
        //--------------------------------------------------------------------------------
        {
            get
            {
                // -1 when there is no Prev. PDFNumberLong is checked first, so offsets read as
                // long values are kept.
                if (this[TRAILER_PREV] is PDFNumberLong)
                {
                    return (this[TRAILER_PREV] as PDFNumberLong).Value;
                }

                PDFNumber lVal = this[TRAILER_PREV] as PDFNumber;
                if (lVal != null)
                {
                    return lVal.ValueInt;
                }
                return -1;
            }
        }

        //--------------------------------------------------------------------------------
        internal PDFXRefPtr Root
        //--------------------------------------------------------------------------------
        {
            get
            {
                // Null when Root is missing or is not an indirect reference; EnsureRoot can fill
                // it.
                return this[TRAILER_ROOT] as PDFXRefPtr;
            }

            set
            {
                this[TRAILER_ROOT] = value;
            }
        }

        //--------------------------------------------------------------------------------
        public PDFXRefPtr Encryption
        //--------------------------------------------------------------------------------
        {
            get
            {
                return this[TRAILER_ENCRYPT] as PDFXRefPtr;
            }
        }

        //--------------------------------------------------------------------------------
        public PDFXRefPtr Information
        //--------------------------------------------------------------------------------
        {
            get
            {
                return this[TRAILER_INFO] as PDFXRefPtr;
            }

            set
            {
                this[TRAILER_INFO] = value;
            }
        }

        //--------------------------------------------------------------------------------
        public PDFArray ID
        //--------------------------------------------------------------------------------
        {
            get
            {
                return m_oDocument.ovo(this[TRAILER_ID]) as PDFArray;
            }
        }

        //--------------------------------------------------------------------------------
        public long EndPosision
        //--------------------------------------------------------------------------------
        {
            get
            {
                // Looks only one section back: it returns the previous section's EOF when that
                // lies later in the file, for example 6000 over its own 4000. It returns 0 when
                // this section's EOF is unknown.
                if (m_oPrevTrailer != null && m_lEOFPosition != -1 && m_oPrevTrailer.m_lEOFPosition != -1 && m_lEOFPosition < m_oPrevTrailer.m_lEOFPosition)
                {
                    return m_oPrevTrailer.m_lEOFPosition;
                }
                else if (m_lEOFPosition != -1)
                {
                    return m_lEOFPosition;
                }
                return 0;
            }
        }

        //--------------------------------------------------------------------------------
        public bool NeedsSaving
        //--------------------------------------------------------------------------------
        {
            get
            {
                // A new document always holds entry 0, so this is true from construction.
                foreach (XRefSubList pRefs in m_oSubLists)
                {
                    if (pRefs.Count > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        //--------------------------------------------------------------------------------
        public bool IsUpdateSection
        //--------------------------------------------------------------------------------
        {
            get { return m_bUpdateSection; }
        }

        private List<RevisionItem> GetRevisions(ref int pRevisionCounter)
        {
            List<RevisionItem> pRevisionList;
            // Numbers revisions oldest first. Recursion continues while this section ends after
            // its predecessor or is an update section; otherwise, or when either EOF is -1,
            // numbering restarts at 1 and older sections are left out. For example, sections
            // ending at 3000, 5206 and 8000 become revisions 1, 2 and 3.
            if (m_oPrevTrailer != null && m_lEOFPosition != -1 && m_oPrevTrailer.m_lEOFPosition != -1)
            {
                if (m_lEOFPosition > m_oPrevTrailer.m_lEOFPosition || m_bUpdateSection)
                {
                    pRevisionList = m_oPrevTrailer.GetRevisions(ref pRevisionCounter);
                    pRevisionCounter++;
                }
                else
                {
                    pRevisionList = new List<RevisionItem>();
                    pRevisionCounter = 1;
                }
            }
            else
            {
                pRevisionList = new List<RevisionItem>();
                pRevisionCounter = 1;
            }

            pRevisionList.Add(new RevisionItem(this, pRevisionCounter));
            return pRevisionList;
        }

        internal List<RevisionItem> GetRevisions()
        {
            int q = 0;
            return GetRevisions(ref q);
        }

        //-----------------------------------------------------------------
        public override string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
        //-----------------------------------------------------------------
        {
            StringBuilder lStrBuilder = new StringBuilder();

            // Prints the trailer and xref offsets, the dictionary, then each older section
            // indented two more spaces.
            lStrBuilder.Append(' ', pIndent);
            lStrBuilder.Append("Trailer : " + Convert.ToString(m_lTrailerPosition) + "\r\n");

            lStrBuilder.Append(' ', pIndent);
            lStrBuilder.Append("XRef    : " + Convert.ToString(m_lXRefPosition));

            lStrBuilder.Append(base.ToFormatedPDFString(pIndent, pShowPointerHints));

            lStrBuilder.Append("\r\n\r\n");
            if (m_oPrevTrailer != null)
            {
                lStrBuilder.Append(m_oPrevTrailer.ToFormatedPDFString(pIndent + 2, pShowPointerHints));
            }

            return lStrBuilder.ToString();
        }

        private PDFXRef FindXRefByPosition(int pPosition)
        {
            // Searches this section's entries before older sections', so the newest entry at
            // pPosition wins.
            foreach (XRefSubList lRefData in m_oSubLists)
            {
                foreach (PDFXRef lXRef in lRefData.XRefArray)
                {
                    if (lXRef.Position == pPosition)
                    {
                        return lXRef;
                    }
                }
            }

            if (m_oPrevTrailer != null)
            {
                return m_oPrevTrailer.FindXRefByPosition(pPosition);
            }

            return null;
        }

        internal void UpdateXRef(DocumentTransaction pDocTran, PDFXRef pItem, bool pSkip = false)
        {
            if (pItem == null)
                return;

            // DataModified is set even when the section is closed, but the sublists change only in
            // an update section.
            pItem.DataModified = true;

            if (!m_bUpdateSection)
                return;

            PDFXRef lOldPDFXRef = null;

            bool pAlreadyExisted = false;
            int pSubIndex = 0;
            if (pDocTran == null)
            {
                // An edit without a transaction is logged with a stack trace, unless pSkip is set,
                // the document is temporary or in undo/redo, or its Documents collection is not
                // the one held by Redline.Core.
                if (!pSkip && !m_oDocument.IsTemp && !m_oDocument.IsInUndoRedo && Redline.Core != null && Redline.Core.Documents == m_oDocument.Documents)
                {
                    PDFUtil.Report.MsgSilent("Edit Without Transaction!");
                    StackTrace lTrace = new StackTrace();
                    PDFUtil.Report.MsgSilent(lTrace.ToString());
                }
            }
            else
            {
                // The entry previously stored under this index is fetched before any change, so
                // the transaction can record it.
                lOldPDFXRef = m_oDocument.ᐁ(pItem.Index);
            }

            for (pSubIndex = 0; pSubIndex < m_oSubLists.Count; pSubIndex++)
            {
                // Each sublist's ᐁ(pItem) returns a code: a negative code stops the scan at that
                // index, while 0 or 1 means that sublist took the item, logged to the transaction
                // through ᐂ or ᐁ respectively.
                int lSweetSpot = m_oSubLists[pSubIndex].ᐁ(pItem);
                if (lSweetSpot < 0)
                {
                    break;
                }
                else if (lSweetSpot == 0)
                {
                    if (pDocTran != null)
                    {
                        pDocTran.ᐂ(pItem, lOldPDFXRef);
                    }

                    pAlreadyExisted = true;
                    break;
                }
                else if (lSweetSpot == 1)
                {
                    if (pDocTran != null)
                    {
                        pDocTran.ᐁ(pItem, lOldPDFXRef);
                    }

                    pAlreadyExisted = true;
                    break;
                }
            }

            // If no sublist took the item, a one-item sublist is inserted where the scan stopped,
            // or at the end if none stopped it.
            if (!pAlreadyExisted)
            {
                XRefSubList lXRefItem = new XRefSubList(m_oDocument.ᐁ(), pItem.Index);
                lXRefItem.ᐁ(pItem);
                m_oSubLists.Insert(pSubIndex, lXRefItem);
                if (pDocTran != null)
                {
                    pDocTran.ᐁ(pItem, lOldPDFXRef);
                }
            }

            // Size and merging are refreshed after every change; compressed sections also pass the
            // item to pdc.
            this[TRAILER_SIZE] = new PDFNumber(m_oDocument.ᐁ());
            MergeAdjacentSubLists();

            if (m_bCompressed)
            {
                m_oDocument.ᐁ().pdc(pItem);
            }
        }

        //--------------------------------------------------------------------------------
        internal void ReplaceXRef(PDFXRef pOld, PDFXRef pNew)
        //--------------------------------------------------------------------------------
        {
            if (!m_bUpdateSection)
                return;

            if (pOld == null)
                return;

            bool pAlreadyExisted = false;
            int pSubIndex = 0;
            for (pSubIndex = 0; pSubIndex < m_oSubLists.Count; pSubIndex++)
            {
                // Only a 0 code from the sublist's ᐁ(pOld.Index) counts as containing the old
                // entry.
                int lSweetSpot = m_oSubLists[pSubIndex].ᐁ(pOld.Index);
                if (lSweetSpot < 0)
                {
                    break;
                }
                else if (lSweetSpot == 0)
                {
                    pAlreadyExisted = true;

                    break;
                }
            }

            if (pAlreadyExisted)
            {
                // The sublist's ᐁ(pOld, pNew) may return a new sublist, which is inserted right
                // after it; a sublist left empty is removed.
                XRefSubList lNewListItem = m_oSubLists[pSubIndex].ᐁ(pOld, pNew);
                if (lNewListItem != null)
                {
                    m_oSubLists.Insert(pSubIndex + 1, lNewListItem);
                }

                if (m_oSubLists[pSubIndex].Count == 0)
                {
                    m_oSubLists.Remove(m_oSubLists[pSubIndex]);
                }
            }

            this[TRAILER_SIZE] = new PDFNumber(m_oDocument.ᐁ());
            MergeAdjacentSubLists();
        }

        private void MergeAdjacentSubLists()
        {
            for (int i = 0; i < m_oSubLists.Count - 1; i++)
            {
                XRefSubList lFirst = m_oSubLists[i];
                XRefSubList lSecond = m_oSubLists[i + 1];

                // Consecutive sublists are joined when one ends right before the next starts; for
                // example, 1–4 followed by 5–7 becomes 1–7. The loop stops after the first merge.
                if (lFirst.End == lSecond.Start - 1)
                {
                    foreach (PDFXRef lXRef in lSecond)
                    {
                        lFirst.ᐁ(lXRef);
                    }
                    m_oSubLists.Remove(lSecond);
                    lSecond = null;

                    break;
                }
            }
        }
        internal PDFXRef AddObject(DocumentTransaction pDocTran, PDFObject pData)
        {
            // Objects added through this overload allow compression.
            return AddObject(pDocTran, pData, true);
        }

        internal PDFXRef AddObject(DocumentTransaction pDocTran, PDFObject pData, bool pAllowCompression, bool pSkip = false)
        {
            // Returns null, and registers nothing, outside an update section or for null data.
            if (!m_bUpdateSection || pData == null)
                return null;

            // The new 'n' entry is numbered from m_oDocument.ᐁ(), gets ᐁ(true), and stores
            // pAllowCompression before UpdateXRef records it.
            PDFXRef pItem = new PDFXRef(m_oDocument.ᐁ(), 'n', pData);
            pItem.ᐁ(true);
            pItem.AllowCompression = pAllowCompression;
            UpdateXRef(pDocTran, pItem, pSkip);

            return pItem;
        }

        internal void FreeXRef(DocumentTransaction pDocTran, PDFXRef pItem)
        {
            if (!m_bUpdateSection)
                return;

            // The entry is first registered in this section and then has ozq called on it.
            UpdateXRef(pDocTran, pItem, false);
            pItem.ozq();
        }

        internal void SetEncryption(PDFXRefPtr pEncryptionRootDictionary)
        {
            // A null argument removes the Encrypt key instead of storing null.
            if (pEncryptionRootDictionary == null)
            {
                Remove(TRAILER_ENCRYPT);
                return;
            }
            this[TRAILER_ENCRYPT] = pEncryptionRootDictionary;
        }

        public bool IsSaveable
        {
            get
            {
                return true;
            }
        }

        public bool IsCompressed
        {
            get { return m_bCompressed; }
        }

        internal bool HasXRefStream
        {
            get
            {
                // True if this section or any older one has a stream or is compressed.
                return (m_oXRefStream != null || m_bCompressed || (m_oPrevTrailer != null && m_oPrevTrailer.HasXRefStream));
            }
        }

        internal void EndUpdateSection()
        {
            // Closes the section to edits; UpdateXRef still sets DataModified.
            m_bUpdateSection = false;
        }
        
        internal void BeginUpdateSection()
        {
            m_bUpdateSection = true;
        }

        internal void FlagXRefStreamRefs()
        {
            // For each section in the chain whose stream has a ᐁ().ᐂ(), looks up that entry
            // through m_oDocument.ᐃ and calls ᐁ(true) on it.
            if (m_oXRefStream != null && m_oXRefStream.ᐁ() != null && m_oXRefStream.ᐁ().ᐂ() != null)
            {
                PDFXRef lRef = m_oDocument.ᐃ(m_oXRefStream.ᐁ().ᐂ());
                if (lRef != null)
                {
                    lRef.ᐁ(true);
                }
            }
            if (m_oPrevTrailer != null)
            {
                m_oPrevTrailer.FlagXRefStreamRefs();
            }
        }

        internal void DropXRefStream()
        {
            // Takes effect at the next Save, which removes XRefStm, and at SaveFull, which writes
            // 'z' entries separately.
            m_bDropXRefStream = true;
        }
    }
}
