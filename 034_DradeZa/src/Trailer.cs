/*
 * Models one cross-reference section of a PDF and the chain of older sections reached through
 * Prev. Reading starts from the startxref number near the end of the stream. It then loads either
 * a classic xref table with its trailer dictionary or a cross-reference stream, and walks the Prev
 * chain. InitXRefList feeds the sections into the shared XRefList, oldest first. While in update
 * mode, a trailer collects changed entries in sorted sublists through Add, Edit and Delete. Saving
 * calls one of the SaveData overloads to write objects and any xref stream, then Save to write the
 * table, trailer, startxref and %%EOF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Security;
using DradeZa.Util;
using DradeZa.Fixer;

namespace DradeZa
{
    /// <summary>
    /// A trailer dictionary plus its own xref sublists, its xref stream if any, and a link to the
    /// previous section's trailer.
    /// </summary>
    internal class Trailer : PDFDictionary
    {
        public const string TRAILER_SIZE = "Size";

        public const string TRAILER_PREV = "Prev";
        public const string TRAILER_ROOT = "Root";

        public const string TRAILER_ENCRYPT = "Encrypt";

        public const string TRAILER_INFO = "Info";
        public const string TRAILER_ID = "ID";
        /// <summary>
        /// Byte offset of a cross-reference stream, used when a classic table is paired with a
        /// stream.
        /// </summary>
        private const string TRAILER_XREFSTRM = "XRefStm";


        // Extended Form 
        private const string TRAILER_TYPE = "Type";
        /// <summary>
        /// Written as the Type entry when the section is saved as a cross-reference stream instead
        /// of a table.
        /// </summary>
        private const string TRAILER_TYPE_VAL = "XRef";

        // extended Form End

        private static List<string> COPY_LIST;

        /// <summary>
        /// Keywords that delimit the end of a classic section; their byte forms below are searched
        /// for and written verbatim.
        /// </summary>
        public const string XREF_MARK_STRING = "xref";
        public const string TRAILER_MARK_STRING = "trailer";
        public const string START_MARK_STRING = "startxref";
        public const string EOF_MARK_STRING = "%%EOF";

        public static byte[] XREF_MARK = PDFUtil.StrToByte(XREF_MARK_STRING);
        public static byte[] TRAILER_MARK = PDFUtil.StrToByte(TRAILER_MARK_STRING);
        public static byte[] START_MARK = PDFUtil.StrToByte(START_MARK_STRING);
        public static byte[] EOF_MARK = PDFUtil.StrToByte(EOF_MARK_STRING);

        /// <summary>
        /// Owning document, whose stream, XRefList and transactions every method here uses.
        /// </summary>
        Document m_oDoc;

        /// <summary>
        /// Next older section in the Prev chain; null for the oldest one or for a new trailer.
        /// </summary>
        Trailer m_oPreviousTrailer;
        /// <summary>
        /// Entries belonging to this section only, kept as sublists of consecutive object numbers,
        /// which are written as xref table subsections.
        /// </summary>
        List<XRefSubList> m_oXRefSubLists;

        PDFXRefStream m_oXRefStream;

        /// <summary>
        /// For a loaded table this is where "xref" starts; for a stream section it is set from the
        /// stream's position.
        /// </summary>
        long m_iXrefMark;    // Store the position of xref content.
        long m_iTrailerMark;
        /// <summary>
        /// Order number assigned by InitXRefList, where the oldest section gets 1.
        /// </summary>
        int m_iTrialerCount;
        /// <summary>
        /// Byte position just past this section's %%EOF and one following byte, or -1 when no %%EOF
        /// was found.
        /// </summary>
        long m_iEOFMark;     //Store the postion of this EOF mark


        /// <summary>
        /// True when the section is a cross-reference stream rather than a classic table.
        /// </summary>
        bool m_bIs15Based; // Wether to show the PDF file is a version 1.5 file
        /// <summary>
        /// Only while this is true do Add, Edit, Delete and UndoAdd record changes into the
        /// sublists.
        /// </summary>
        bool m_bIsUpdateSection;
        /// <summary>
        /// When set, saving writes every object uncompressed and drops the XRefStm entry, producing
        /// a plain table.
        /// </summary>
        bool m_bForceUncompression;

        bool m_bRecovered;

        /// <summary>
        /// Revision number set as a side effect of GetRevertList; null until that has run.
        /// </summary>
        int? _revNumber;


        /// <summary>
        /// Builds the list of keys that BuildFromDictionary carries from an existing dictionary
        /// into a new trailer; Prev and Type are not in it.
        /// </summary>
        static Trailer()
        {
            COPY_LIST = new List<string>();

            COPY_LIST.Add(TRAILER_SIZE);
            COPY_LIST.Add(TRAILER_ROOT);
            COPY_LIST.Add(TRAILER_ENCRYPT);
            COPY_LIST.Add(TRAILER_INFO);
            COPY_LIST.Add(TRAILER_ID);
            COPY_LIST.Add(TRAILER_XREFSTRM);
        }

        // For new PDF
        public Trailer(Document pPDFDoc, bool pNewPDF)
        {
            // This constructor only supports creating a brand new document, so false is rejected.
            if (!pNewPDF)
                throw new ArgumentException(Properties.Resources.ErrMsgNewPDFMustBeSetToTrueInThisConstructor);
            
            // Update mode must be on before the Add call below, because Add returns null
            // otherwise.
            m_bIsUpdateSection = true;
            m_bIs15Based = false;
            m_bForceUncompression = false;
            m_oXRefStream = null;

            m_oDoc = pPDFDoc;
            m_oPreviousTrailer = null;

            m_oXRefSubLists = new List<XRefSubList>();
            // Object 0 starts every new table as the head of the free list: generation 65535 with
            // type 'f'.
            XRefSubList oSublist = new XRefSubList(m_oDoc.XRefList, 0);
            oSublist.TryAdd(new PDFXRef(0, 0, 65535, 'f'));
            m_oXRefSubLists.Insert(0, oSublist);

            this[TRAILER_SIZE] = new PDFNumberInt(m_oDoc.XRefCount);

            m_iXrefMark = -1;
            m_iTrialerCount = 0;

            // The new document starts with Size 0; Edit, reached through Add, resets Size to the
            // document's XRefCount.
            this[TRAILER_SIZE] = new PDFNumberInt(0);
            PDFDictionary infoDict = new PDFDictionary();
            // The Info dictionary becomes a new indirect object, and the trailer stores a
            // reference to it.
            this[TRAILER_INFO] = Add(null, infoDict).GetXRefPtr();
            this[TRAILER_ID] = m_oDoc.GetNewID();
        }

        // For building on top of the last trialer.
        public Trailer(Document pPDFDoc, Trailer pOldTrailer)
        {
            // A new incremental section on top of pOldTrailer. It keeps the old section's format,
            // copies the carried keys, and points Prev at the old xref position.
            m_bIsUpdateSection = true;
            m_bIs15Based = pOldTrailer.m_bIs15Based;
            m_bForceUncompression = false;

            BuildFromDictionary(pPDFDoc, pOldTrailer, null);

            m_oPreviousTrailer = pOldTrailer;

            this[TRAILER_SIZE] = new PDFNumberInt(0);
            // Prev must be the byte offset of the previous section's xref, which is the value Load
            // recorded or Save wrote.
            this[TRAILER_PREV] = PDFNumber.Create(m_oPreviousTrailer.m_iXrefMark);
            this[TRAILER_ID] = m_oDoc.GetNewID();

            // A compressed section gets Type XRef and no XRefStm, and it creates its own stream
            // later in InitUpdateSection.
            if (m_bIs15Based)
            {
                this[TRAILER_TYPE] = new PDFName(TRAILER_TYPE_VAL, false);
                Remove(TRAILER_XREFSTRM);
                m_oXRefStream = null;
            }
            else
            {
                // A classic section on top of a hybrid one reuses the older xref stream object, so
                // it is rebuilt at save time.
                if (pOldTrailer.m_oXRefStream != null)
                {
                    m_oXRefStream = pOldTrailer.m_oXRefStream;
                }
            }
            
        }

        // Build a mimic of a copy trailer Merging items in and XRefSubList
        public Trailer(Document pPDFDoc, Trailer pCopyTrailer, List<PDFXRef> pSubListItems, bool pCompressed)
        {
            // Builds a trailer from pCopyTrailer with pSubListItems as its only sublist.
            // pCompressed decides between stream and table output.
            m_bIsUpdateSection = true;
            m_bForceUncompression = false;
            m_bIs15Based = pCompressed;
            BuildFromDictionary(pPDFDoc, pCopyTrailer, pSubListItems);
            if (m_bIs15Based)
            {
                this[TRAILER_TYPE] = new PDFName(TRAILER_TYPE_VAL, false);
                Remove(TRAILER_XREFSTRM);
                m_oXRefStream = null;
                // Cross-reference streams need at least PDF 1.5, so the document version is raised
                // here.
                m_oDoc.SetVersion(1.5f);
            }
            else
            {
                if (pCopyTrailer.m_oXRefStream != null)
                {
                    // The source had a compressed stream but plain output is wanted, so objects
                    // must be written uncompressed.
                    if (pCopyTrailer.IsCompressed && !pCompressed)
                    {
                        m_bForceUncompression = true;
                    }
                    else
                    {
                        // The source was a hybrid file, so its xref stream and XRefStm offset are
                        // kept.
                        m_oXRefStream = pCopyTrailer.m_oXRefStream;
                        this[TRAILER_XREFSTRM] = PDFNumber.Create(m_oXRefStream.Position);
                    }
                }
                else
                {
                    // The source has no xref stream and the output is uncompressed, so
                    // uncompressed writing is forced.
                    if (!pCompressed)
                        m_bForceUncompression = true;
                }

            }
        }

        /// <summary>
        /// Returns the PDFXRef holding this section's xref stream object, or null for a pure table
        /// section. The stream is created and registered when a compressed update section has none
        /// yet.
        /// </summary>
        private PDFXRef InitUpdateSection()
        {

            //  Any single EOF section that adds type 2 objects must have a Stream even uncompressed.
            if (m_bIs15Based && m_bIsUpdateSection && m_oXRefStream == null)
            {
                m_oXRefStream = new PDFXRefStream(m_oDoc, this);
                return m_oDoc.Add(m_oXRefStream.PDFStream);

            }
            if (m_oXRefStream != null)
            {
                // A stream without an indirect reference has not been added to the document yet,
                // so it is added now.
                if (m_oXRefStream.PDFStream.PDFXRefPtr == null)
                    return m_oDoc.Add(m_oXRefStream.PDFStream);
                return m_oDoc.GetXRef(m_oXRefStream.PDFStream.PDFXRefPtr);
            }
            return null;
        }

        /// <summary>
        /// Resets the per-section state and copies only the COPY_LIST keys from pDict. If
        /// pSubListItems is given, it becomes the single sublist.
        /// </summary>
        public void BuildFromDictionary(Document pPDFDoc, PDFDictionary pDict, List<PDFXRef> pSubListItems)
        {
            m_oXRefStream = null;
            m_oDoc = pPDFDoc;
            m_oPreviousTrailer = null;

            m_oXRefSubLists = new List<XRefSubList>();

            m_iXrefMark = -1;
            m_iTrialerCount = 0;

            foreach(string sKey in pDict.GetKeys())
            {
                if (COPY_LIST.Contains(sKey))
                    this[sKey] = pDict[sKey];
            }

            if (pSubListItems != null)
            {
                // Trailing null or free entries are dropped so that Size covers only live objects.
                // For example, ten items whose last two are free give Size 8.
                while (pSubListItems[pSubListItems.Count - 1] == null || pSubListItems[pSubListItems.Count - 1].ItemFree)
                {
                    pSubListItems.RemoveAt(pSubListItems.Count - 1);
                }
                this[TRAILER_SIZE] = new PDFNumberInt(pSubListItems.Count);

                // The sublist is bound to the document's XRefList so its entries resolve there.
                XRefSubList oSubList = new XRefSubList(m_oDoc.XRefList, pSubListItems);
                m_oXRefSubLists.Add(oSubList);
            }

        }

        /// <summary>
        /// Replaces Size with pTrailer's and adds a sublist for each of pTrailer's sublists, each
        /// wrapping the same XRefArray but bound to this document's XRefList.
        /// </summary>
        internal void CopySubXRefList(Trailer pTrailer)
        {
            this[TRAILER_SIZE] = new PDFNumberInt(pTrailer.Size);


            foreach (XRefSubList oSubList in pTrailer.m_oXRefSubLists)
            {
                XRefSubList oMySubList = new XRefSubList(m_oDoc.XRefList, oSubList.XRefArray);
                m_oXRefSubLists.Add(oMySubList);
            }
        }

        // Building the panalized trailer
        public Trailer(Document pPDFDoc, long pTopPosition)
            : this()
        {
            m_oDoc = pPDFDoc;
            Load(pPDFDoc.Stream, pTopPosition);
        }

        // Do all real setting for the creator in one method to allow delegating constructors for empty 'update mode' trailers
        private Trailer()
        {
            // Defaults shared by loaded trailers and by the empty nodes LoadPreviousTrailers
            // creates; update mode is off.
            m_bIsUpdateSection = false;
            m_bIs15Based = false;
            m_bForceUncompression = false;
            m_oXRefStream = null;

            m_oPreviousTrailer = null;

            m_oXRefSubLists = new List<XRefSubList>();

            m_iXrefMark = -1;
            m_iTrialerCount = 0;
        }

        // Building the trailer while building the pdf
        // Load the PDF file from the opened Document class
        public Trailer(Document pPDFDoc)
        {
            m_bIsUpdateSection = false;
            m_bIs15Based = false;
            m_bForceUncompression = false;
            m_oXRefStream = null;

            Stream oStrm = pPDFDoc.Stream;

            m_oDoc = pPDFDoc;
            m_oPreviousTrailer = null;

            m_oXRefSubLists = new List<XRefSubList>();

            m_iXrefMark = -1;
            m_iTrialerCount = 0;

            long iPos = 0;

            long iL = oStrm.Length;

            // The first read covers only the last 64 bytes, or the whole stream when it is
            // shorter.
            if (oStrm.Length > 64)
                iPos = iL - 64;

            oStrm.Position = iPos;

            PDFBlockStream sTmpStr = PDFObject.ReadBlock(oStrm, 64);

            int iSMark = sTmpStr.LastIndexOf(START_MARK);
            int iEOFMark = sTmpStr.LastIndexOf(EOF_MARK);
            int iReadCount;

            // Files shorter than 4096 bytes are searched in one read of their full length.
            if (iL < 4096)
                iReadCount = (int)iL;
            else
                iReadCount = 4096;

            // If either mark is missing, steps back by the read size and retries, doubling it each
            // time: 4096, 8192, 16384, 32768. The search stops when the size passes 32768 or the
            // step would go before the start.
            while ((iSMark == -1 || iEOFMark == -1) && (iReadCount <= 32768 && oStrm.Position - iReadCount >= 0))
            {
                oStrm.Position = oStrm.Position - iReadCount;

                sTmpStr = PDFObject.ReadBlock(oStrm, iReadCount);

                iSMark = sTmpStr.LastIndexOf(START_MARK);
                iEOFMark = sTmpStr.LastIndexOf(EOF_MARK);

                iReadCount *= 2;
            }

            // The offset is the trimmed text between the end of "startxref" and the start of
            // "%%EOF", for example "  12345 " giving 12345.
            string sPos = sTmpStr.SubBlock(iSMark + START_MARK.Length, iEOFMark - (iSMark + START_MARK.Length)).Trim().ToString();

            m_iXrefMark = Int64.Parse(sPos);

            Load(oStrm, m_iXrefMark);
        }


        /// <summary>
        /// Trailer for a document rebuilt by RebuildPDF. It uses the recovered trailer dictionary
        /// and the object list that was found, and starts in update mode.
        /// </summary>
        public Trailer(RebuildPDF pRebuildPDF)
        {
            m_bIsUpdateSection = true;
            m_bIs15Based = false;
            m_bForceUncompression = false;
            m_bRecovered = true;
            m_oXRefStream = null;

            m_oDoc = pRebuildPDF.Document;
            m_oPreviousTrailer = null;

            m_oXRefSubLists = new List<XRefSubList>();
            

            m_iXrefMark = -1;
            m_iTrialerCount = 0;
            if (pRebuildPDF.TrailerDictionary != null)
                Merge(pRebuildPDF.TrailerDictionary, true);


            // Only gets largest reference number
            int iLargest = pRebuildPDF.LargestObjectIndex;

            // Size is replaced when it is smaller than the largest object number or more than
            // twice it. For example, with largest 50, a Size of 40 or 120 becomes 50, while 80 is
            // kept.
            if (iLargest > 0)
            {
                if (iLargest > Size || iLargest * 2 < Size) // Bring um back in level
                {
                    this[TRAILER_SIZE] = new PDFNumberInt(iLargest);
                    PDFUtil.Report.Msg("Found Wrong Size!");
                }
            }

            // All recovered objects form one sublist for this section.
            XRefSubList oSubList = new XRefSubList(m_oDoc.XRefList, pRebuildPDF.XRefObjList);
            if (oSubList != null)
            {
                m_oXRefSubLists.Add(oSubList);
            }

            m_iTrailerMark = -1;
        }


        //Check the Root valid , this only affect the merge, no reset like pRebuildPDF.TrailerRoot = pXRef.GetXRefPtr();
        //The file saving will actually call CheckRoot only when there's root is missing
        internal bool CheckRoot()
        {
            // Without a Root reference, scans every object for a dictionary whose Type resolves to
            // the name Catalog and uses the first one found. Returns false if none matches.
            if (Root == null)
            {
                foreach (PDFXRef pXRef in m_oDoc.XRefData)
                {
                    PDFDictionary oDict = pXRef.GetObject(m_oDoc) as PDFDictionary;

                    if (oDict != null && oDict.ContainsKey("Type"))
                    {
                        PDFName oTypePDF = m_oDoc.GetXRefItem(oDict["Type"]) as PDFName;

                        if (oTypePDF != null && oTypePDF.Value == "Catalog") // Found Dictionary Catalog Root
                        {
                            Root = oDict.PDFXRefPtr;
                            return true;
                        }
                    }
                }

                return false;
            }
            return true;
        }


        //Add all the objects that are connected with the  pObj , PDF object
        private void CheckXRefTree(PDFObject pObj, XRefList pXRefList)
        {
            // Walks iteratively with a stack: arrays and dictionaries push their members, and
            // references push their target object once.
            Stack<PDFObject> oStack = new Stack<PDFObject>();

            oStack.Push(pObj);

            // When older sections hold compressed objects but this one is plain, the XRefList is
            // told to mark its object-stream entries first.
            if (HasSomeCompression && !IsCompressed)
                pXRefList.TouchedCompressedObjStreamXRefs();

            while (oStack.Count > 0)
            {
                PDFObject pObject = oStack.Pop();
                if (pObject is PDFArray)
                {
                    foreach (PDFObject p in (PDFArray)pObject)
                        oStack.Push(p);
                }
                else if (pObject is PDFDictionary)
                {
                    PDFDictionary dict = (PDFDictionary)pObject;
                    foreach (string sKey in dict.GetKeys())
                        oStack.Push(dict[sKey]);
                }
                else if (pObject is PDFXRefPtr)
                {
                    PDFXRef oItem = pXRefList[((PDFXRefPtr)pObject).Index];

                    // The Touched flag stops cycles and repeated visits, and later marks an object
                    // as reachable from the trailer.
                    if (oItem != null && !oItem.Touched)
                    {
                        oItem.Touched = true;
                        oStack.Push(oItem.GetObject());
                    }
                }
            }
        }
        
        /// <summary>
        /// Prepares a full save. Loads every object, turns compressed entries ('z') into normal
        /// ones, and marks what the trailer reaches. It then records free and reachable entries as
        /// edits and unreachable normal ones as deletions. The xref stream's own entry is skipped
        /// throughout.
        /// </summary>
        private void RebuildDataForPublish(PDFXRef pXrefStreamXRef, XRefList pXRefList, int pProgressID)
        {
            PDFXRef[] oXRefArray = pXRefList.XRefData.ToArray();

            int iAll = oXRefArray.Length;

            for (int i = 0; i < iAll; i++)
            {
                try
                {
                    PDFXRef xrefItem = oXRefArray[i];

                    if (xrefItem != null && !ReferenceEquals(pXrefStreamXRef, xrefItem))
                    {
                        // Forces the object to be read into memory before its entry type is
                        // changed.
                        m_oDoc.GetXRefItem(xrefItem);

                        if (xrefItem.ItemType == 'z')
                            xrefItem.SetTypeNormal();

                    }

                    // Progress is reported every 4000 items on a 0.1 to 0.4 scale. For example,
                    // item 4000 of 8000 reports 0.1 + 0.3 × 0.5 = 0.25.
                    if (i % 4000 == 0)
                    {
                        m_oDoc.Documents.DoProgressDocSave(m_oDoc, 0.1f + 0.3f * ((float)i / (float)iAll), pProgressID);
                    }
                }
                catch (Exception e)
                {
                    // A failing object is reported and skipped, except for access errors, which
                    // end the save.
                    PDFUtil.Report.Err(e);

                    if (e is UnauthorizedAccessException)
                        throw;
                }


            }

            m_oDoc.Documents.DoProgressDocSave(m_oDoc, 0.4f, pProgressID);

            // Marks everything reachable from this trailer's dictionary, such as Root, Info and
            // Encrypt, as Touched.
            CheckXRefTree(this, pXRefList);

            // This is better for unused objects. Keep only the used objects in the the case of update mode.
            // No point in keeping a trailer with none used references.
            pXRefList.ResetObjectStreams(m_bIs15Based);
           

            m_oDoc.Documents.DoProgressDocSave(m_oDoc, 0.5f, pProgressID);

            for (int i = 0; i < iAll; ++i)
            {
                PDFXRef xrefItem = oXRefArray[i];

                if (xrefItem != null && !ReferenceEquals(pXrefStreamXRef, xrefItem))
                {
                    // 'z' entries are left out, 'f' entries are kept as free, and each 'n' entry
                    // is kept if reachable or deleted if not.
                    switch (xrefItem.ItemType)
                    {
                        case 'z': // obj
                            break;
                        case 'f': //free
                            Edit(null, xrefItem);
                            break;
                        case 'n': //normal
                            {
                                if (xrefItem.Touched)
                                    Edit(null, xrefItem);
                                else
                                    Delete(null, xrefItem);
                            }
                            break;
                    }
                }

                if (i % 4000 == 0)
                {
                    m_oDoc.Documents.DoProgressDocSave(m_oDoc, 0.5f + 0.3f * ((float)i / (float)iAll), pProgressID);
                }

            }

            m_oDoc.Documents.DoProgressDocSave(m_oDoc, 0.8f, pProgressID);

        }


        /// <summary>
        /// Full save: every object in pXRefList is written, decrypting with the input handler and
        /// encrypting with the output handler. The xref stream follows if this section has one.
        /// </summary>
        internal void SaveData(Stream pStrOut, DocSecurityManager pInDocSecurityHandler, DocSecurityManager pOutDocSecurityHandler, XRefList pXRefList, int pProgressID)
        {
            m_oDoc.Documents.DoProgressDocSave(m_oDoc, 0.1f, pProgressID);

            PDFUtil.Report.TimerStart("SaveDataPub");

            // The xref stream's entry must exist before RebuildDataForPublish so that it can be
            // excluded there and written last.
            PDFXRef pStructMapXres = InitUpdateSection();
            RebuildDataForPublish(pStructMapXres, pXRefList, pProgressID);

            // Object streams are rebuilt from the entries' current state after the rebuild pass.
            pXRefList.BuildObjectStreams(pForceRebuild: true);

            //  Save all data..

            foreach (PDFXRef xrefItem in pXRefList.XRefData)
            {
                if (xrefItem != null && !ReferenceEquals(pStructMapXres, xrefItem))
                {
                    if (m_bForceUncompression)
                    {
                        // In forced plain mode, compressed entries are turned back into normal
                        // objects and written directly.
                        if (xrefItem.ItemType == 'z')
                            xrefItem.SetTypeNormal();

                        xrefItem.SaveObject(m_oDoc, pStrOut, pInDocSecurityHandler, pOutDocSecurityHandler, false);
                    }
                    else
                    {
                        // Otherwise 'z' entries are not written here.
                        if (xrefItem.ItemType != 'z')
                            xrefItem.SaveObject(m_oDoc, pStrOut, pInDocSecurityHandler, pOutDocSecurityHandler, false);
                    }
                }
            }

            m_oDoc.Documents.DoProgressDocSave(m_oDoc, 0.9f, pProgressID);

            if (m_oXRefStream != null)
            {
                // The xref stream starts at the current end of the output, and that offset is also
                // stored in its entry.
                m_oXRefStream.Position = pStrOut.Length;
                pStructMapXres.SetPosition(m_oXRefStream.Position);

                if (m_bIs15Based)
                    m_oXRefStream.BuildCompressedData(pXRefList, m_oXRefSubLists);
                else
                    m_oXRefStream.RebuildCompatibilityData(m_oDoc, pXRefList);

                pStructMapXres.SetData(m_oXRefStream.PDFStream);
                pStructMapXres.SaveObject(m_oDoc, pStrOut);


                // The trailer's XRefStm now carries the stream offset that was just written.
                this[TRAILER_XREFSTRM] = PDFNumber.Create(m_oXRefStream.Position);
            }

            // After saving, update mode is off until ReDirty is called.
            m_bIsUpdateSection = false;  

            PDFUtil.Report.TimerEnd("SaveDataPub");

            m_oDoc.Documents.DoProgressDocSave(m_oDoc, 1.0f, pProgressID);

        }

        /// <summary>
        /// Incremental save: only this section's own sublist entries are written, inside a document
        /// transaction, with the same security handler used for reading and writing.
        /// </summary>
        internal void SaveData(Stream pStrOut, DocSecurityManager pInDocSecurityHandler, XRefList pXRefList, int pProgressID)
        {
            m_oDoc.Documents.DoProgressDocSave(m_oDoc, 0.1f, pProgressID);

            m_oDoc.TransactionStart("*");

            PDFXRef pStructMapXres = InitUpdateSection();

            pXRefList.BuildObjectStreams(pForceRebuild: false);

            foreach (XRefSubList oSubList in m_oXRefSubLists)
            {

                foreach (PDFXRef xrefItem in oSubList.XRefArray)
                {
                    if ((xrefItem != null) && !ReferenceEquals(pStructMapXres, xrefItem) && xrefItem.ItemType != 'z')
                        xrefItem.SaveObject(m_oDoc, pStrOut, pInDocSecurityHandler, pInDocSecurityHandler, false);
                }
            }

            m_oDoc.Documents.DoProgressDocSave(m_oDoc, 0.5f, pProgressID);

            if (m_oXRefStream != null)
            {
                // As in the full save, the xref stream goes at the current end of the output.
                m_oXRefStream.Position = pStrOut.Length;
                pStructMapXres.SetPosition(m_oXRefStream.Position);

                if (m_bIs15Based)
                    m_oXRefStream.BuildCompressedData(pXRefList, m_oXRefSubLists);
                else
                    m_oXRefStream.RebuildCompatibilityData(m_oDoc, pXRefList);

                pStructMapXres.SaveObject(m_oDoc, pStrOut);
            }

            m_oDoc.TransactionEnd();

            m_oDoc.Documents.DoProgressDocSave(m_oDoc, 1.0f, pProgressID);

        }


        // Save the trailer and the previous pdf all the way to the original one.
        public void Save(System.IO.Stream pStrOut)
        {
            if (!m_bIs15Based)
            {
                // The table offset is taken before writing so that startxref and a later Prev can
                // point to it.
                m_iXrefMark = pStrOut.Position;

                //  Write Xref

                pStrOut.Write(XREF_MARK, 0, XREF_MARK.Length);
                pStrOut.WriteByte(0x0A); // add a linefeed to make Validate happy 

                if (m_oXRefSubLists.Count > 0)
                {
                    // Object 0 is marked deleted before writing so that the first entry goes out
                    // as a free entry.
                    ResetFirstPointer();

                    foreach (XRefSubList oXRefList in m_oXRefSubLists)
                    {
                        oXRefList.SaveXRefTable(pStrOut);
                    }
                }
                else
                {
                    // An empty table still gets one empty subsection header.
                    PDFObject.WriteLine(pStrOut, "0 0");
                }

                #region Write Trailer

                // Forced plain output drops the stream and its XRefStm key so that the trailer
                // describes only the table.
                if (m_bForceUncompression)
                {
                    m_oXRefStream = null;
                    if (m_oData.ContainsKey(TRAILER_XREFSTRM))
                        m_oData.Remove(TRAILER_XREFSTRM);
                }
                if (m_oXRefStream != null)
                {
                    m_oData[TRAILER_XREFSTRM] = PDFNumber.Create(m_oXRefStream.Position);
                }

                pStrOut.Write(TRAILER_MARK, 0, TRAILER_MARK.Length);

                ToPDFStream(m_oDoc, pStrOut);

                pStrOut.WriteByte(0x0A);  // Add a Linefeed to make Validate happy

                #endregion

                //  Write XRef pointer
                pStrOut.Write(START_MARK, 0, START_MARK.Length);

                pStrOut.WriteByte(0x0A);

                PDFObject.WriteLine(pStrOut, m_iXrefMark.ToString());

                pStrOut.Write(EOF_MARK, 0, EOF_MARK.Length);

                pStrOut.WriteByte(0x0A);

                // The EOF position is taken from the stream length after writing, which
                // GetSubTrailer and EndPosision use.
                m_iEOFMark = pStrOut.Length;
            }
            else
            {
                // For a stream section, startxref points at the xref stream written by SaveData.
                m_iXrefMark = m_oXRefStream.Position;

                //  Write XRef pointer
                pStrOut.Write(START_MARK, 0, START_MARK.Length);

                pStrOut.WriteByte(0x0A);

                PDFObject.WriteLine(pStrOut, m_oXRefStream.Position.ToString());

                pStrOut.Write(EOF_MARK, 0, EOF_MARK.Length);

                pStrOut.WriteByte(0x0A);

                m_iEOFMark = pStrOut.Length;
            }
            

            m_bIsUpdateSection = false;   
        }

        /// <summary>
        /// Marks entry 0 of the first sublist deleted, but only if that sublist actually starts at
        /// object 0.
        /// </summary>
        private void ResetFirstPointer()
        {
            if (m_oXRefSubLists.Count > 0)
            {
                XRefSubList subList = m_oXRefSubLists[0];
                if (subList != null && subList.Count > 0)
                {
                    PDFXRef pXRef = subList.XRefArray[0];
                    if (pXRef != null && pXRef.Index == 0)
                    {
                        //  Keep the first pointer in every sub list inline with Acrobat      
                        
                        pXRef.MarkDeleted();
                    }
                }
            }
        }


        //  Move to the specifed position.
        private void Load(Stream pStream, long pTopPosition, bool loadPrevious = true)
        {
            PDFBlockStream oRLine;

            m_iXrefMark = pTopPosition;

            int iTPos = 0;
            int spacesBefore = 0;

            pStream.Position = pTopPosition;

            // Check to see the first word have the xref mark
            string sFirstWord = PDFObject.ReadWord(pStream);

            iTPos += sFirstWord.Length;

            // TrimStart with an empty array removes white space, and the difference in length
            // gives the count of leading spaces.
            sFirstWord = sFirstWord.TrimStart(new char[] { });
            spacesBefore = iTPos - sFirstWord.Length; // remember how many spaces was skipped, to provide correct offset for stream length key

            sFirstWord = sFirstWord.TrimEnd(new char[] { });

            if (sFirstWord.Length > 0 && sFirstWord == XREF_MARK_STRING)
            {
                m_bIs15Based = false;
                XRefSubList oSubList;

                //  Read the xref sunlist to the local array
                do
                {
                    // Reads consecutive subsections until ParseStream returns null, adding each
                    // subsection's length to iTPos so the trailer's start can be found.
                    oSubList = XRefSubList.ParseStream(m_oDoc.XRefList, pStream);

                    if (oSubList != null)
                    {
                        m_oXRefSubLists.Add(oSubList);
                        iTPos += oSubList.DataLength;
                    }

                } while (oSubList != null);

                // Then load the trailer.
                pStream.Position = pTopPosition + iTPos;

                m_iTrailerMark = pStream.Position;

                oRLine = PDFObject.ReadBlock(pStream, 1024);

                int iTrailerMarkPos = oRLine.IndexOf(TRAILER_MARK);  // should have a trailer tag here......
                int iStartMarkPos = oRLine.IndexOf(START_MARK);    // there should be a startxref followed bu an position.
                // The %%EOF index is relative to the 1024-byte block, so it is shifted by the
                // block start. The mark's length and one extra byte are then added. For example, a
                // block at 1000 with %%EOF at index 200 gives 1206.
                m_iEOFMark = oRLine.IndexOf(EOF_MARK);  // should have a %%EOF

                if (m_iEOFMark > -1)
                {
                    m_iEOFMark += m_iTrailerMark + EOF_MARK.Length + 1;
                }

                int iOffset = 0;

                if (iTrailerMarkPos != -1 && iStartMarkPos != -1)
                {
                    // The dictionary text lies between the end of "trailer" and the start of
                    // "startxref".
                    PDFBlockStream sL = oRLine.SubBlock(
                        iTrailerMarkPos + TRAILER_MARK.Length,
                        iStartMarkPos - (iTrailerMarkPos + TRAILER_MARK.Length)).Trim();
                    sL.LongCheck = true;

                    Parse(sL, ref iOffset);

                    long iPrev = this.XRefPrev;

                    if (iPrev > -1)
                    {
                        LoadPreviousTrailers(pTopPosition, iPrev, loadPrevious);
                    }
                    else
                    {
                        // The oldest section's first sublist is checked with CheckZeroBased.
                        if (m_oXRefSubLists != null && m_oXRefSubLists.Count > 0)
                        {
                            m_oXRefSubLists[0].CheckZeroBased();
                        }
                    }

                }
                else if (iTrailerMarkPos != -1)
                {
                    // Without startxref in the block, the dictionary is parsed starting at the
                    // trailer mark's position in the block.
                    iOffset = iTrailerMarkPos;
                    oRLine.LongCheck = true;

                    Parse(oRLine, ref iOffset);

                    long iPrev = this.XRefPrev;

                    if (iPrev > -1)
                    {
                        LoadPreviousTrailers(pTopPosition, iPrev, loadPrevious);
                    }

                }
                else
                    throw new ArgumentException(Properties.Resources.ErrMsgInvalidTrailerPositionInPDFFile, pTopPosition.ToString());

                // A hybrid file: the classic table also names a cross-reference stream, which is
                // loaded from that offset. Both int and long numbers are accepted.
                if (ContainsKey(TRAILER_XREFSTRM))
                {
                    long iXRefPos = -1;

                    if (this[TRAILER_XREFSTRM] is PDFNumberLong)
                        iXRefPos = ((PDFNumberLong)this[TRAILER_XREFSTRM]).ValueLong;
                    else
                        iXRefPos = ((PDFNumber)this[TRAILER_XREFSTRM]).ValueInt;

                    if (iXRefPos > -1)
                    {
                        m_oXRefStream = new PDFXRefStream(m_oDoc, iXRefPos);
                    }
                }
            }
            else
            {
                m_bIs15Based = true;
                m_iTrailerMark = -1;
                m_iEOFMark = -1;
                // The stream object is read past any leading spaces, and its dictionary becomes
                // this trailer's dictionary.
                m_oXRefStream = new PDFXRefStream(m_oDoc, pTopPosition + spacesBefore);
                SetDictionary(m_oXRefStream.PDFStream);

                long curPos = pStream.Position;
                // The %%EOF search is skipped for a linearized file whose position is still within
                // the first 1024 bytes.
                if (!m_oDoc.HasLinearized || curPos > 1024)
                {
                    while (m_iEOFMark == -1)
                    {
                        oRLine = PDFObject.ReadBlock(pStream, 1024);

                        //  should have a %%EOF
                        m_iEOFMark = oRLine.IndexOf(EOF_MARK);

                        if (m_iEOFMark > -1)
                        {
                            m_iEOFMark += curPos + EOF_MARK.Length + 1;
                            break;
                        }

                        if (pStream.Position >= pStream.Length - 1) break;
                        // Each new block starts EOF_MARK.Length bytes before the previous block's
                        // end, so a %%EOF split across two blocks is still found.
                        curPos = pStream.Position -= EOF_MARK.Length;
                    }
                }

                // Load the previous trailer if one exists
                long iPrev = this.XRefPrev;

                if (iPrev > -1)
                {
                    LoadPreviousTrailers(pTopPosition, iPrev, loadPrevious);
                }
            }
        }

        // Follow the Prev chain, reading each earlier section only once.
        private void LoadPreviousTrailers(long pTopPosition, long pPrev, bool pLoadPrevious)
        {
            HashSet<long> oVisited = new HashSet<long> { pTopPosition };

            // A Prev equal to the section's own position would point back at itself, so no chain
            // is built.
            if (!oVisited.Add(pPrev))
                return;

            m_oPreviousTrailer = new Trailer { m_oDoc = this.m_oDoc };

            if (!pLoadPrevious)
                return;

            Trailer pTmpTrailer = m_oPreviousTrailer;

            while (pTmpTrailer != null)
            {
                pTmpTrailer.Load(m_oDoc.Stream, pPrev, false);
                pPrev = pTmpTrailer.XRefPrev;

                // An offset seen before ends the chain, so a Prev loop cannot repeat sections
                // forever.
                if (pTmpTrailer.m_oPreviousTrailer != null && !oVisited.Add(pPrev))
                    pTmpTrailer.m_oPreviousTrailer = null;

                pTmpTrailer = pTmpTrailer.m_oPreviousTrailer;
            }
        }

        //  Initialize xref list with paramter.
        public int InitXRefList(XRefList pXRefList, int pMaxEOFPosition, bool recurse = true)
        {

            if (recurse)
            {
                m_iTrialerCount = 1;
                foreach (Trailer trailer in EnumerateThisAndPreviousTrailers())
                {
                    // Size is set for each section within the limit, walking from this one to the
                    // oldest.
                    if (pMaxEOFPosition < 0 || pMaxEOFPosition >= trailer.m_iEOFMark)
                        pXRefList.SetSize(trailer.Size);
                }
                if (m_oPreviousTrailer != null)
                {
                    foreach (Trailer currentTrailer in EnumeratePreviousTrailers().Reverse())
                    {
                        currentTrailer.m_iTrialerCount = m_iTrialerCount++;
                        currentTrailer.InitXRefList(pXRefList, pMaxEOFPosition, false);
                    }
                }
            }


            if (pMaxEOFPosition < 0 || pMaxEOFPosition >= m_iEOFMark)
            {
                // Section boundary offsets are given to the list, apparently so it can tell where
                // each object's data ends.
                if (m_iTrailerMark > -1)
                    pXRefList.AddItemPosition(m_iTrailerMark);

                pXRefList.AddItemPosition(m_iXrefMark);
                if (m_oDoc.Stream != null)
                    pXRefList.AddItemPosition((int)m_oDoc.Stream.Length - 1);

                if (m_oXRefStream != null)
                {
                    m_oXRefStream.SetData(pXRefList);
                    // The xref stream's own object is located by its byte position and becomes the
                    // stream's parent reference.
                    PDFXRef pXRef = pXRefList.GetXRefItemByPos(m_oXRefStream.Position);
                    if (pXRef != null)
                        m_oXRefStream.PDFStream.PDFParentObj = pXRef.GetXRefPtr();
                }


                foreach (XRefSubList subList in m_oXRefSubLists)
                {
                    // Each sublist's entries are applied at their starting object number. The flag
                    // is true only when a positive position limit was given.
                    pXRefList.SetData(subList.Start, subList.XRefArray, (pMaxEOFPosition > 0));
                }

            }

            return m_iTrialerCount;
        }

        private IEnumerable<Trailer> EnumerateThisAndPreviousTrailers()
        {
            yield return this;
            Trailer node = m_oPreviousTrailer;
            while (node != null)
            {
                yield return node;
                node = node.m_oPreviousTrailer;
            }
        }

        private IEnumerable<Trailer> EnumeratePreviousTrailers()
        {
            Trailer node = m_oPreviousTrailer;
            while (node != null)
            {
                yield return node;
                node = node.m_oPreviousTrailer;
            }
        }


        /// <summary>
        /// Finds the newest section that ends at or before pEOFPosition: this one first, then older
        /// ones from newest to oldest. Returns null if none qualifies.
        /// </summary>
        internal Trailer GetSubTrailer(int pEOFPosition)
        {
            if (pEOFPosition >= m_iEOFMark)
                return this;
            return EnumeratePreviousTrailers().FirstOrDefault(trailer => pEOFPosition >= trailer.m_iEOFMark);
        }

        #region Properties

        /// <summary>
        /// Returns 0 when Size is missing or not a number.
        /// </summary>
        public int Size
        {
            get
            {
                PDFNumber pIntItem = this[TRAILER_SIZE] as PDFNumber;

                if (pIntItem != null)
                {
                    return pIntItem.ValueInt;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns -1 when there is no Prev entry, which callers treat as the end of the chain.
        /// Long values are read as long.
        /// </summary>
        private long XRefPrev
        {
            get
            {
                if (this[TRAILER_PREV] is PDFNumberLong)
                    return ((PDFNumberLong)this[TRAILER_PREV]).ValueLong;

                PDFNumber pNum = this[TRAILER_PREV] as PDFNumber;
                if (pNum != null)
                {
                    return pNum.ValueInt;
                }
                return -1;
            }
        }

        internal PDFXRefPtr Root
        {
            get
            {
                return this[Trailer.TRAILER_ROOT] as PDFXRefPtr;
            }
            set
            {
                this[Trailer.TRAILER_ROOT] = value;
            }
        }

        /// <summary>
        /// Resolves the Encrypt entry through the document, so both a direct dictionary and a
        /// reference give the dictionary.
        /// </summary>
        public PDFDictionary Encryption
        {
            get
            {
                return m_oDoc.GetXRefItem(this[TRAILER_ENCRYPT]) as PDFDictionary;
            }
        }

        public PDFXRefPtr Information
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

        public PDFArray ID
        {
            get
            {
                return m_oDoc.GetXRefItem(this[TRAILER_ID]) as PDFArray;
            }
        }

        /// <summary>
        /// Returns where this section ends. If the previous section ends later, as can happen in
        /// linearized files where the newest section comes early, that later end is used. For
        /// example, this 1500 and previous 90000 gives 90000. Returns 0 when no end is known.
        /// </summary>
        public long EndPosision
        {
            get
            {
                if (m_oPreviousTrailer != null)
                    if (m_iEOFMark != -1 || (m_iEOFMark == -1 && m_oDoc.HasLinearized))
                        if (m_oPreviousTrailer.m_iEOFMark != -1 && m_iEOFMark < m_oPreviousTrailer.m_iEOFMark)
                            return m_oPreviousTrailer.m_iEOFMark;

                if (m_iEOFMark != -1)
                    return m_iEOFMark;

                return 0;
            }
        }

        /// <summary>
        /// Returns whether the Trailer has changes.
        /// </summary>
        public bool NeedsSaving
        {
            get
            {
                // Changes exist if any sublist holds entries or the document has pending scene
                // transaction items.
                if (m_oXRefSubLists.Any(t => t.Count > 0))
                    return true;

                if (m_oDoc.SceneTransactionItems.Any())
                    return true;

                return false;
            }
        }



        public bool IsUpdateSection
        {
            get
            {
                return m_bIsUpdateSection;
            }
        }

        /// <summary>
        /// It's almost like list as queue to trigger the event in revert right order.
        /// </summary>
        /// <returns></returns>
        private List<RevisionItem> GetRevertList(ref int pRev)
        {
            int rev = 1;
            var list = EnumerateThisAndPreviousTrailers().Reverse()
                                .Select(trailer =>
                                {
                                    trailer._revNumber = rev;
                                    return new RevisionItem(trailer, rev++);
                                });
            var result = list.ToList();
            pRev = rev;
            return result;
        }

        public int RevNumber
        {
            get
            {
                // The number is computed on first use by numbering the chain below this trailer.
                if (_revNumber != null)
                    return _revNumber.Value;
                GetRevertList();
                return _revNumber.Value;
            }
        }

        internal List<RevisionItem> GetRevertList()
        {
            var rev = 0;
            return GetRevertList(ref rev);
        }

        #endregion


        /// <summary>
        /// Prints this section and then each older one, indenting each older one by two more
        /// spaces.
        /// </summary>
        public override string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
        {
            StringBuilder oSB = new StringBuilder();

            Format(pIndent, pShowPointerHints, oSB);

            Trailer oPrevious = m_oPreviousTrailer;
            int iInd = pIndent;

            while (oPrevious != null)
            {
                iInd += 2;

                oPrevious.Format(iInd, pShowPointerHints, oSB);

                oPrevious = oPrevious.m_oPreviousTrailer;
            }

            return oSB.ToString();
        }

        private void Format(int pIndent, bool pShowPointerHints, StringBuilder sb)
        {
            sb.Append(' ', pIndent);
            sb.Append("Trailer : " + m_iTrailerMark + "\r\n");
            sb.Append(' ', pIndent);
            sb.Append("XRef    : " + m_iXrefMark);

            sb.Append(base.ToFormatedPDFString(pIndent, pShowPointerHints));

            sb.Append("\r\n\r\n");
        }

        
        /// <summary>
        /// Records pXRef as changed in this section. Ignored when pXRef is null; when not in update
        /// mode, the entry is only flagged as modified. The entry is placed into the sorted
        /// sublists, creating one when needed, and any transaction records an edit or an add. Size
        /// is then reset and adjacent sublists are joined.
        /// </summary>
        internal void Edit(DocumentTransaction pDocTrans, PDFXRef pXRef, bool pWithoutTrans = false)
        {
            if (pXRef == null)
                return;           

            pXRef.DataModified = true;

            if (!m_bIsUpdateSection)
                return;


            bool bTryAdd = false;
            int i;

            // An edit without a transaction outside temp and undo/redo work is reported to the
            // document collection, unless pWithoutTrans is set.
            if (pDocTrans == null && !pWithoutTrans && !m_oDoc.IsTemp && !m_oDoc.IsInUndoRedo)
                m_oDoc.Documents.DoDocTransErrorDetected(m_oDoc);

            // The entry currently stored for this index is kept so the transaction can restore it.
            PDFXRef pOldXref = (pDocTrans != null) ? m_oDoc.GetXRef(pXRef.Index) : null;


            for (i = 0; i < m_oXRefSubLists.Count; ++i)
            {
                // A result of 0 is logged as an edit and 1 as an add. A negative result stops the
                // scan, so index i is where a new sublist belongs.
                int iPos = m_oXRefSubLists[i].TryAdd(pXRef);
                if (iPos < 0)
                {
                    break;
                }
                else if (iPos == 0)
                {
                    if (pDocTrans != null)
                        pDocTrans.TransItemEdit(pXRef, pOldXref);

                    bTryAdd = true;
                    break;
                }
                else if (iPos == 1)
                {
                    if (pDocTrans != null)
                        pDocTrans.TransItemAdd(pXRef, pOldXref);
                    bTryAdd = true;
                    break;
                }
            }

            // If no sublist accepted the entry, a new one starting at its index is inserted at i,
            // or appended when the scan ran off the end.
            if (!bTryAdd)
            {
                XRefSubList pNew = new XRefSubList(m_oDoc.XRefList, pXRef.Index);

                pNew.TryAdd(pXRef);

                m_oXRefSubLists.Insert(i, pNew);

                if (pDocTrans != null)
                    pDocTrans.TransItemAdd(pXRef, pOldXref);
            }

            this[TRAILER_SIZE] = new PDFNumberInt(m_oDoc.XRefCount); //  Reset size
            CollapseSubLists();

            // In a compressed section, the changed object is handed to the XRefList for
            // compression.
            if (m_bIs15Based)
            {
                m_oDoc.XRefList.CompressPDFObject(pXRef);
            }
        }

        /// <summary>
        /// Reverts an add by removing pXRef from the sublist that contains its index, passing
        /// pXRefOld to TryRemove. If removal splits the sublist, the second part is inserted after
        /// it, and an emptied sublist is dropped.
        /// </summary>
        internal void UndoAdd(PDFXRef pXRef, PDFXRef pXRefOld)
        {
            if (!m_bIsUpdateSection || pXRef == null)
                return;

            bool bTryAdd = false;
            int i;

            for (i = 0; i < m_oXRefSubLists.Count; ++i)
            {
                int iPos = m_oXRefSubLists[i].Contains(pXRef.Index);
                if (iPos < 0)
                {
                    break;
                }
                else if (iPos == 0)
                {
                    bTryAdd = true;
                    break;
                }

            }

            if (bTryAdd)
            {

                XRefSubList pNew = m_oXRefSubLists[i].TryRemove(pXRef, pXRefOld);

                if (pNew != null)
                    m_oXRefSubLists.Insert(i + 1, pNew);

                if (m_oXRefSubLists[i].Count == 0)
                    m_oXRefSubLists.Remove(m_oXRefSubLists[i]);

            }
        
            this[TRAILER_SIZE] = new PDFNumberInt(m_oDoc.XRefCount); //  Reset size
            CollapseSubLists();
        }

        // If Current update item is directly before or after we should connect both sections.
        private void CollapseSubLists()
        {
            for (int i = 0; i < m_oXRefSubLists.Count - 1; ++i)
            {
                XRefSubList firstSubList = m_oXRefSubLists[i];
                XRefSubList secondSubList = m_oXRefSubLists[i + 1];

                if ((firstSubList.End == (secondSubList.Start - 1)))
                {
                    foreach (PDFXRef idx in secondSubList)
                    {
                        firstSubList.TryAdd(idx);
                    }

                    m_oXRefSubLists.Remove(secondSubList);
                    secondSubList = null;
                    return;

                }

            }
        }

        internal PDFXRef Add(DocumentTransaction pDocTrans, PDFObject pObj)
        {
            return Add(pDocTrans, pObj, true);
        }

        /// <summary>
        /// Creates an entry for pObj using the next free object number and records it through Edit.
        /// Returns null outside update mode or for a null object. The entry is marked decrypted
        /// because it was built in memory.
        /// </summary>
        internal PDFXRef Add(DocumentTransaction pDocTrans, PDFObject pObj, bool pAllowCompression, bool pWithoutTrans = false)
        {
            if (!m_bIsUpdateSection || pObj == null)
                return null;

            PDFXRef pXRef = new PDFXRef(m_oDoc.XRefCount, 'n', pObj);

            pXRef.Decrypted = true;
            pXRef.AllowCompression = pAllowCompression;
            
            Edit(pDocTrans, pXRef, pWithoutTrans);

            return pXRef;
        }

        /// <summary>
        /// Records the entry as changed first, then marks it deleted, so the deletion is written
        /// with this section.
        /// </summary>
        internal void Delete(DocumentTransaction pDocTrans, PDFXRef pXRef)
        {

            if (!m_bIsUpdateSection)
                return;

            Edit(pDocTrans, pXRef);
            pXRef.MarkDeleted();

        }

        /// <summary>
        /// A null reference removes the Encrypt key.
        /// </summary>
        internal void SetEncryption(PDFXRefPtr pPDFXRefPtr)
        {
            if (pPDFXRefPtr == null)
            {
                Remove(TRAILER_ENCRYPT);
                return;
            }
            this[TRAILER_ENCRYPT] = pPDFXRefPtr;

        }

        public bool IsSaveable
        {
            get { return true; }
        }

        public bool IsCompressed
        {
            get { return m_bIs15Based; }
        }

        public bool IsRecovered
        {
            get { return m_bRecovered; }
        }

        /// <summary>
        /// True if any section in the chain is a stream section or has an xref stream.
        /// </summary>
        internal bool HasSomeCompression
        {
            get { return EnumerateThisAndPreviousTrailers().Any(trailer => trailer.m_oXRefStream != null || trailer.m_bIs15Based); }
        }

        internal void ResetDirty()
        {
            m_bIsUpdateSection = false;
        }

        internal void ReDirty()
        {
            m_bIsUpdateSection = true;
        }

        /// <summary>
        /// Marks the xref stream's own entry as decrypted. With recurse, it does the same for each
        /// older section.
        /// </summary>
        internal void PostInitialize(bool recurse = true)
        {
            if (m_oXRefStream?.PDFStream != null && m_oXRefStream.PDFStream.PDFXRefPtr != null)
            {
                var xref = m_oDoc.GetXRef(m_oXRefStream.PDFStream.PDFXRefPtr);
                if (xref != null) xref.Decrypted = true;
            }
            if (recurse)
            {
                foreach (Trailer trailer in EnumeratePreviousTrailers())
                {
                    trailer.PostInitialize(false);
                }
            }
        }

        /// <summary>
        /// This is used to convert the incremental file from compressed xref streams to a traditional uncompressed one
        /// </summary>
        internal void ClearXRefStream()
        {
            // The flag takes effect in SaveData and Save, which write plain objects and drop
            // XRefStm.
            m_bForceUncompression = true;
        }

        
    }
}
