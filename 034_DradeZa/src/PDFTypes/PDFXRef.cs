using System;
using System.Text;
using System.IO;
using DradeZa.Security;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// Entry of the document's cross reference table.
    /// </summary>
    internal class PDFXRef : PDFObject
    {
        public const char TYPE_NORMAL = 'n';
        public const char TYPE_ZIPPED = 'z';
        public const char TYPE_FREE = 'f';

        private int     m_iIndex;

        // filled in on load, may be changed on save. Tells us where to find this object,
        // in an indirect object stream, or the top level stream.
        // Will be changed to Aggregate position if and only if m_cType == 'z'
        private long    m_iPosition;
        // Filled in on load, and changed on save. 
        // tells us the end of the block
        // if m_iEndPosition lt 0, follow normal indirect object rules (Supports faster editing in general)
        // else If the primitive length is not determinable by a trailing end object; 
        // or if we find that in past issues with misbehaving documents have plagued us. 
        // Use m_iEndPosition to set the length, if it is equal to -1 the parser will continue to 
        // follow normal rules for determining the end of a primitive.
        // PDFStream is the only object who uses this property.
        // if m_cType == 'z', this will be ignored, because postion holds the number of the aggregate
        // object.
        private long    m_iEndPosition;

        // filled in on load, may be changed on save.
        private ushort  m_iGeneration;

        // filled in on load. May be changed to 'z' on save if a primitive element
        // is packed into an object stream.
        private char    m_cType;

        //When m_cType == 'n', sets this boolean to true if it has been decrypted already
        //always returns true when m_cType is not 'n', private
        private bool    m_bDecrypted;

        //When m_cType == 'n', true indicates it should gz compress this particular primitive on save
        //independent of the doc setting. Only used when m_cType == 'n'
        private bool    m_bAllowCompression;

        //True indicates the primitive object has been modified. If m_cType == 'n' then when
        //saving, it will be re written to disk
        private bool    m_bDataModified;

        //Offers quick access and the ability to replace a data object
        //When m_cType == 'f', this will be null
        private PDFObject  m_oData;

        /// <summary>
        /// This object will be used to sync any calls to initi the data object at
        /// this XRefs position, using the stream from a PDF doc.
        /// </summary>
        private object m_oDataSyncRoot;

        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        internal bool Touched;

        /// <summary>
        /// Creates an xref at the given position of the document.
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pPosition"></param>
        /// <param name="pGeneration"></param>
        /// <param name="pID"></param>
        public PDFXRef(int pIndex, long pPosition, ushort pGeneration, char pID)
        {
            m_bAllowCompression = true;
            m_bDecrypted = false;

            m_iIndex = pIndex;
            m_iPosition = pPosition;
            m_iEndPosition = 0;
            m_iGeneration = pGeneration;
            m_cType = pID;

            m_bDataModified = false;
            Touched = false;

            m_oDataSyncRoot = new object();
        }

        /// <summary>
        /// This is a constructor used primiarly by the document class for the insertion
        /// of new objects.
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pID"></param>
        /// <param name="pObj"></param>
        public PDFXRef(int pIndex, char pID, PDFObject pObj)
        {
            m_bAllowCompression = true;
            m_bDecrypted = false;

            m_iIndex = pIndex;
            m_iPosition = -1;
            m_iEndPosition = -1;
            m_iGeneration = 0;
            m_cType = pID;
            m_oData = pObj;
            m_oDataSyncRoot = new object();

            m_bDataModified = false;
            Touched = false;

            if (m_oData != null)
            {
                m_oData.SetPDFParentObj(this);
            }
        }

        /// <summary>
        /// This constructor is meant to re-create an xref not yet loaded from a file.
        /// It reads the whole xref and its data from the reader.
        /// </summary>
        /// <param name="pBR"></param>
        public PDFXRef(BinaryReader pBR)
        {
            m_bAllowCompression = true;
            m_bDecrypted = false;

            m_iIndex = -1;
            m_iPosition = -1;
            m_iEndPosition = -1;
            m_iGeneration = 0;
            m_cType = PDFXRef.TYPE_FREE;
            m_oData = null;
            m_oDataSyncRoot = new object();

            m_bDataModified = false;
            Touched = false;

            this.ReadData(pBR);
            if (m_oData != null)
            {
                m_oData.SetPDFParentObj(this);
            }
        }

        /// <summary>
        /// Clone the xref and it's data without attaching to any document or factory
        /// </summary>
        /// <returns>Independent copy of this element</returns>
        public override PDFObject Clone()
        {
            // The object initialiser runs after the constructor and overwrites its -1 positions
            // with this entry's values.
            return new PDFXRef(m_iIndex, m_cType, m_oData != null ? m_oData.Clone() : null)
                   {
                       m_iGeneration = m_iGeneration,
                       m_bDecrypted = m_bDecrypted, 
                       m_iPosition = m_iPosition,
                       m_iEndPosition = m_iEndPosition,
                       m_bAllowCompression = m_bAllowCompression, 
                       m_bDataModified = m_bDataModified
                   };
        }

        /// <summary>
        /// Clone the xref and it's data without attaching to any document or factory
        /// </summary>
        /// <returns>Independent copy of this element</returns>
        public override PDFObject CloneFull()
        {
            return new PDFXRef(m_iIndex, m_cType, m_oData != null ? m_oData.CloneFull() : null)
                   {
                       m_iGeneration = m_iGeneration,
                       m_bDecrypted = m_bDecrypted,
                       m_iPosition = m_iPosition,
                       m_iEndPosition = m_iEndPosition,
                       m_bAllowCompression = m_bAllowCompression,
                       m_bDataModified = m_bDataModified
                   };
        }
        /// <summary>
        /// Clone the xref without its data and without attaching to any document or factory
        /// </summary>
        /// <returns>Independent copy of this element</returns>
        public PDFXRef CloneNoData()
        {
            // DataModified is not copied and stays false in the copy.
            return new PDFXRef(m_iIndex, m_cType, null)
                   {
                       m_iGeneration = m_iGeneration,
                       m_bDecrypted = m_bDecrypted, 
                       m_iPosition = m_iPosition,
                       m_iEndPosition = m_iEndPosition,
                       m_bAllowCompression = m_bAllowCompression,
                   };
        }

        /// <summary>
        /// Loads the data first when it is missing so that the clone carries it.
        /// </summary>
        internal PDFXRef TryClone(Document pDoc)
        {
            if (m_oData == null)
                GetObject(pDoc);
            return Clone() as PDFXRef;
        }

        /// <summary>
        /// get the index of the xref in the xref table. We don't embed the index in the xref
        /// object, but rely on its fixed place in the xref table and in the pdf file to determine
        /// its identity.
        /// </summary>
        public int Index { get { return m_iIndex; } }

        /// <summary>
        /// get the file position of the first character of meaningful data for this xref.
        /// will be -1 for those entries that have not yet been placed in the
        /// file during a save operation
        /// </summary>
        public long Position { get { return m_iPosition; } }

        /// <summary>
        /// The end location of the xref, default is -1 which indicates to primitive reader to follow
        /// normal indirect object processing rules.
        /// 
        /// Otherwise this is an indirect object stream, ie the start position to the end start tag object,
        /// and should derive the length from there.
        /// </summary>
        public long EndPosition
        {
            get {return m_iEndPosition;}
            // Values not above Position are silently ignored, so EndPosition cannot be set before
            // Position.
            set { if (value > m_iPosition) m_iEndPosition = value; }
        }

        /// <summary>
        /// get an object's generation number. Will be significant only for those entries that
        /// are not free entries.
        /// </summary>
        /// <value></value>
        public ushort Generation { get { return m_iGeneration; } }


        ///<summary>
        /// Get the character 'xref type' of the xref. 'n' is a normal, uncompressed object. 'f' is a
        /// free, deleted object. 'z' means it is compressed inside an indirect object stream, which
        /// may or may not be in the same document.
        ///</summary>
        public char ItemType { get { return m_cType; } }

        /// <summary>
        /// True if the 'type' is 'f'
        /// There is no monolithic way to create an xref object that is of the delete type -- this boolean
        /// should be used when testing for an xref's type.
        /// </summary>
        public bool ItemFree { get { return m_cType == TYPE_FREE; } }

        /// <summary>
        /// False if xref type is 'n', and we haven't decrypted the data yet
        /// otherwise returns true
        /// </summary>
        internal bool Decrypted
        {
            // Non-normal entries always count as decrypted, because their data is not decrypted on
            // its own.
            get { return (m_bDecrypted || m_cType != TYPE_NORMAL); }
            set { m_bDecrypted = value; }
        }

        /// <summary>
        /// Get and set this property to determine if we should zip the data stream - useful for 
        /// normal primitive objects.
        /// </summary>
        public Boolean AllowCompression
        {
            get { return m_bAllowCompression; }
            set
            {
                m_bAllowCompression = value;
            }
        }

        /// <summary>
        /// Get and Set this property to indicate if data has been modified since reading it from
        /// the pdf file.
        /// </summary>
        public Boolean DataModified
        {
            get { return m_bDataModified; }
            set
            {
                m_bDataModified = value;
            }
        }

        /// <summary>
        /// when we read or write the pdf file, we need a representative xref at the root of the
        /// xref chain -- this returns that gen 65535 xref.
        /// </summary>
        /// <returns></returns>
        public static PDFXRef GetFreeXRef()
        {
            PDFXRef freeXRef = new PDFXRef(0, PDFXRef.TYPE_FREE, null);
            freeXRef.MarkDeleted();
            return freeXRef;
        }

        /// <summary>
        /// Marks delete status, sets m_iGeneration to 65535, m_cType to 'f', m_iPosition to 0 and m_iEndPosition to -1
        /// </summary>
        internal void MarkDeleted()
        {
            m_cType = TYPE_FREE;
            m_iGeneration = (ushort)65535;
            m_iPosition = 0;
            m_iEndPosition = -1;
        }

        /// <summary>
        /// given an xref, return a PdfXRefPtr that indirectly points to it.
        /// </summary>
        public PDFXRefPtr GetXRefPtr()
        {
            // Objects packed in an object stream are referenced with generation 0, whatever the
            // stored generation is.
            if (m_cType == TYPE_ZIPPED)
                return new PDFXRefPtr(m_iIndex, 0);
            return new PDFXRefPtr(m_iIndex, m_iGeneration);
        }

        /// <summary>
        /// Returns the primitive object of this xref if it has already been loaded,
        /// without reading from any document.
        /// </summary>
        public PDFObject GetObject()
        {
            return this.GetObject((Document)null);
        }

        /// <summary>
        /// When given a xref that has not yet parsed ts primitive object, this will find 
        /// and create the primitive object contained in this xref's file.
        /// </summary>
        public PDFObject GetObject(Document pDoc)
        {
            if (ItemFree)
                return null;

            // optimize for the 99% case: if we've already parsed this item, then we're done here.
            if (m_oData != null)
                return m_oData;

            lock (m_oDataSyncRoot)
            {
                if (m_oData != null) return m_oData;

                if (m_iPosition > 0 && pDoc != null && pDoc.Stream != null && pDoc.Stream.CanRead)
                {
                    long streamPos = pDoc.Stream.Position;
                    try
                    {
                        PDFBlockStream data = PDFObject.GetObject(pDoc.Stream, m_iPosition, m_iIndex, m_iGeneration, m_iEndPosition);
                        m_oData = PDFObject.ParseData(data);
                        if (m_oData != null)
                        {
                            m_oData.SetPDFParentObj(this);
                        }
                    }
                    catch (IOException)
                    {
                        // Reopens the stream and retries once after an IOException; a second
                        // failure propagates to the caller.
                        pDoc.ReOpenStream(3);
                        PDFBlockStream data = PDFObject.GetObject(pDoc.Stream, m_iPosition, m_iIndex, m_iGeneration, m_iEndPosition);
                        m_oData = PDFObject.ParseData(data);
                        if (m_oData != null)
                        {
                            m_oData.SetPDFParentObj(this);
                        }
                    }

                    // If this is an incremental save, the stream was
                    // positioned near the end of the stream.
                    // We don't want to force it to the position of the xref.
                    // This is the only place where we don't require stream position
                    // to be set by the caller.
                    if (pDoc.IsSavingIncremental)
                        pDoc.Stream.Position = streamPos;

                    return m_oData;
                }

            }
            return null;
        }

        /// <summary>
        /// Retrieves the raw data from this XRef, used to merge the changes made
        /// to a document
        /// </summary>
        /// <param name="pDoc">File document, used to read the data from the file</param>
        /// <returns>The raw string, containing a single object, this may be a direct or indirect object</returns>
        public string GetRawData(Document pDoc)
        {
            if (ItemFree)
                return null;

            PDFBlockStream rawData = null;
            if (m_iPosition > 0)
            {
                if (pDoc != null)
                {
                    if (pDoc.Stream != null && pDoc.Stream.CanRead)
                    {
                        long streamPos = pDoc.Stream.Position;
                        try
                        {
                            rawData = PDFObject.GetObject(pDoc.Stream, m_iPosition, m_iIndex, m_iGeneration, m_iEndPosition);
                        }
                        catch (IOException)
                        {
                            pDoc.ReOpenStream(3);
                            rawData = PDFObject.GetObject(pDoc.Stream, m_iPosition, m_iIndex, m_iGeneration, m_iEndPosition);

                        }
                        // If this is an incremental save, the stream was
                        // positioned near the end of the stream.
                        // We don't want to force it to the position of the xref.
                        // This is the only place where we don't require stream position
                        // to be set by the caller.
                        if (pDoc.IsSavingIncremental)
                            pDoc.Stream.Position = streamPos;
                    }
                }
            }

            if (rawData == null)
                return null;

            return rawData.ToString();
        }

        /// <summary>
        /// When given a xref that has not yet parsed ts primitive object, this will find 
        /// and create the primitive object contained in this xref's file.
        /// </summary>
        /// <param name="pStream">Stream used to read the data from</param>
        public PDFObject GetObject(Stream pStream)
        {
            if (ItemFree)
                return null;

            // optimize for the 99% case: if we've already parsed this item, then we're done here.
            if (m_oData != null)
                return m_oData;

            lock (m_oDataSyncRoot)
            {
                if (m_oData != null) return m_oData;

                if (m_iPosition > 0 && pStream != null && pStream.CanRead)
                {
                    try
                    {
                        PDFBlockStream data = PDFObject.GetObject(pStream, m_iPosition, m_iIndex, m_iGeneration, m_iEndPosition);
                        m_oData = PDFObject.ParseData(data);
                        if (m_oData != null)
                        {
                            m_oData.SetPDFParentObj(this);
                        }
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report.Err(e);
                    }
                    return m_oData;
                }
            }
            return null;
        }

        /// <summary>
        /// When the data is safe to release, to conserve memory, this function may be called
        /// 
        /// If the object has been modified, this function will not release it's data
        /// </summary>
        internal void ReleaseObjectData()
        {
            //Deleted primitives don't need releasing, modified ones must be kept
            if (m_cType != TYPE_NORMAL || m_bDataModified)
            {
                return;
            }

            //If it is one of the headers, do not release
            if(m_iPosition < 0)
            {
                return;
            }

            if (m_oData != null)
            {
                m_oData = null;
                // Reloaded data comes back still encrypted, so it must be decrypted again.
                m_bDecrypted = false;
            }
        }

        #region Data Methods

        /// <summary>
        /// Compares this XRef's data with the specified object, returns true if
        /// the objects are identical or not
        /// </summary>
        /// <param name="pObj">Object to compare to</param>
        public bool CompareObj(PDFObject pObj)
        {
            if (m_oData == null)
                return false;
            // Checks reference identity, not content.
            return pObj == m_oData;
        }

        /// <summary>
        /// Reads and parses the object found at the given position of the stream
        /// </summary>
        public static PDFObject GetObject(Stream pStream, int pPos)
        {
            if (pPos > 0 && pStream != null && pStream.CanRead)
            {
                PDFBlockStream data = PDFObject.GetObject(pStream, pPos, -1, 0, -1);
                return PDFObject.ParseData(data);
            }

            return null;
        }

        /// <summary>
        /// Returns the string represetation of the pdf xrefs data, does not return
        /// the value this xref points to, if any.
        /// </summary>
        /// <returns></returns>
        public override string ToPDFString()
        {
            return "Nothing";
        }

        /// <summary>
        /// Set's the particular element that this XRef is currently holding
        /// </summary>
        /// <param name="pData"></param>
        internal void SetData(PDFObject pData)
        {
            m_oData = pData;
            if (m_oData != null)
            {
                m_oData.SetPDFParentObj(this);
            }
            // Data set directly counts as plaintext, so a secure save encrypts it but does not try
            // to decrypt it.
            m_bDecrypted = true;
        }
        #endregion

        #region Saving Methods
        
        /// <summary>
        /// Saves the XRef object to the stream passed
        /// 
        /// If the xref object was an indirect object in the original document it will be saved as an indirect object,
        /// otherwise this object will be left to be saved as an 'obj object' just as if it is part of a array or dictionary
        /// </summary>
        /// <param name="pDoc">The document we're writing to, used to look up xrefs and access the underlying reader</param>
        /// <param name="pOutStream">The output stream to write the object into</param>
        /// <param name="pInDocSecHandle">The security handle for the input PDF, in the action of doing a secure save this will not be null</param>
        /// <param name="pOutDocSecHandle">The security handle for the output PDF, in the action of doing a secure save this will not be null</param>
        /// <param name="pResetGeneration">Resets the generation num, usually done when we're writing a clean document (no revisions)</param>
        /// <summary>
        /// Saves the object as it is, with no security handler (the cross-reference stream, which
        /// is never encrypted).
        /// </summary>
        internal void SaveObject(Document pDoc, Stream pOutStream)
        {
            SaveObject(pDoc, pOutStream, null, null, false);
        }

        internal void SaveObject(Document pDoc, Stream pOutStream, DocSecurityManager pInDocSecHandle, DocSecurityManager pOutDocSecHandle, bool pResetGeneration)
        {
            // There is an implicit connection between the
            // Document's "IsModified" state and
            // the XRef's "DataModified" state. 
            // For instance, tag contents are not considered "modified"
            // and thus don't belong in the new revision
            if (m_cType != TYPE_NORMAL)
            {
                // Don't write Zipped xrefs -- that's taken care of separately,
                // and free xrefs are not written.
                return;
            }

            // Forces a load now, since ReleaseObjectData may have dropped the data.
            PDFObject oWrite = GetObject(pDoc);
            
            //If we have an input security handler, and the object has not been decrypted yet
            //decrypt it
            if (pInDocSecHandle != null && !m_bDecrypted)
            {
                pInDocSecHandle.TransformDecrypt(this, oWrite);
            }
            else
            {
                // With no input handler the loaded data is already plaintext.
                m_bDecrypted = true;
            }

            // If we have the parsed object,
            if (oWrite != null)
            {
                if (pResetGeneration)
                {
                    m_iGeneration = 0;
                }
                m_iPosition = pOutStream.Position;
                m_iEndPosition = -1;

                if (pOutDocSecHandle != null && m_bDecrypted)
                {
                    pOutDocSecHandle.TransformEncrypt(this, oWrite);
                    // The object stays encrypted in memory after the write, so later use needs it
                    // decrypted again.
                    m_bDecrypted = false;
                }

                // Write the object number, 
                Write(pOutStream, m_iIndex.ToString());
                // space, 
                pOutStream.WriteByte((byte)' ');
                // the generation number (if the object comes from an output stream that has not yet been
                // updated and re-parsed, it will be a zero here -- that's OK
                Write(pOutStream, m_iGeneration.ToString());
                pOutStream.WriteByte((byte)' ');
                // the 'obj' tag,
                pOutStream.Write(PDFObject.BEGIN_OBJ, 0, PDFObject.BEGIN_OBJ.Length);

                // Dictionaries, arrays, names and strings begin with their own delimiter and can
                // follow "obj" directly; other objects, such as numbers, need a separating line
                // break, and PDF/A output always gets one.
                if (!((oWrite is PDFDictionary) || (oWrite is PDFArray) || (oWrite is PDFName) || oWrite is PDFString) || (pDoc != null && pDoc.SavingPDFA))
                {
                    pOutStream.WriteByte((byte)'\n');
                }
                // and the object itself.
                oWrite.ToPDFStream(pDoc, pOutStream);
                // now we need the end object string
                pOutStream.WriteByte((byte)'\n');
                pOutStream.Write(PDFObject.END_OBJ, 0, PDFObject.END_OBJ.Length);
                pOutStream.WriteByte((byte)'\n');
            }

            // Reset the modified bit
            m_bDataModified = false;
        }

        /// <summary>
        /// Saves the cross reference table into the output stream passed in the form of
        /// a pdf xref table
        /// </summary>
        /// <param name="pOutStream"></param>
        public void SaveXRefTable(Stream pOutStream)
        {
            switch (m_cType)
            {
                case TYPE_ZIPPED:
                    // write a free entry in place of an object packed in an object stream
                    Write(pOutStream, m_iIndex.ToString().PadLeft(10, '0'));
                    pOutStream.WriteByte((byte)' ');
                    Write(pOutStream, ((ushort)65535).ToString().PadLeft(5, '0'));
                    pOutStream.WriteByte((byte)' ');
                    pOutStream.WriteByte((byte)'f');
                    pOutStream.WriteByte((byte)' ');
                    break;

                case TYPE_FREE:
                case TYPE_NORMAL:
                default:
                    // An unplaced entry (Position -1) is written with offset 0.
                    long iPos = m_iPosition >= 0 ? m_iPosition : 0;

                    // write the big long position + small gen + n + cr
                    Write(pOutStream, iPos.ToString().PadLeft(10, '0'));
                    pOutStream.WriteByte((byte)' ');
                    Write(pOutStream, m_iGeneration.ToString().PadLeft(5, '0'));
                    pOutStream.WriteByte((byte)' ');
                    pOutStream.WriteByte((byte)m_cType);
                    pOutStream.WriteByte((byte)' ');
                    break;
            }
            pOutStream.WriteByte((byte)'\n');
        }

        /// <summary>
        /// Used internally by the Document class to write out deleted objects from
        /// the previous file version
        /// </summary>
        /// <param name="pOutStream">Stream to write deleted xref object id too</param>
        internal static void SaveXRefTableDeleted(Stream pOutStream)
        {
            // write a 0 position, 65535 deleted gen, f and a space and lf
            Write(pOutStream, "0".PadLeft(10, '0'));
            pOutStream.WriteByte((byte)' ');
            //Changed for linearzation, free XRefs use a generation of 65535 even if it is a deleted value
            Write(pOutStream, ((ushort)65535).ToString().PadLeft(5, '0'));
            pOutStream.WriteByte((byte)' ');
            pOutStream.WriteByte((byte)'f');
            pOutStream.WriteByte((byte)' ');

            pOutStream.WriteByte((byte)'\n');
        }

        /// <summary>
        /// Sets the position on the xref, logically where this object belongs in the
        /// physical structure of the document. This is typically used after a save
        /// operation to indicate where in the revised file this data has been 
        /// updated to.
        /// </summary>
        /// <param name="pPosition"></param>
        internal void SetPosition(long pPosition)
        {
            m_iPosition = pPosition;
            m_iEndPosition = -1;
        }

        #endregion

        #region Overrides

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(m_iIndex);
            sb.Append(' ');
            sb.Append(m_iGeneration);
            sb.Append(' ');
            sb.Append(m_cType);
            sb.Append(' ');
            sb.Append(m_iPosition);
            return sb.ToString();
        }

        #endregion

        // Used by the document object, we need a typesafe way to reset 'z' to 'n'
        internal void SetTypeNormal()
        {
            // Position -1 makes the entry count as unplaced again until it is next saved.
            if (m_cType != TYPE_NORMAL)
            {
                m_iGeneration = 0;
                m_iPosition = -1;
                m_iEndPosition = -1;
                m_cType = TYPE_NORMAL;
            }
        }

        internal void SetZippedPosition(long pPosition)
        {
            // Position now holds the object-stream number, not a byte offset.
            m_cType = TYPE_ZIPPED;
            // position holds the zip container
            m_iPosition = pPosition;
            m_iEndPosition = -1;
            m_iGeneration = 0;
        }

        internal void SetZippedGeneration(ushort pGeneration)
        {
            if (m_cType == TYPE_ZIPPED)
                m_iGeneration = pGeneration;
        }

        /// <summary>
        /// Joins the parts of the XRefPtr, that being the object number and 
        /// the generation into one 64 bit int (long)
        /// 
        /// The purpose of this method being comparison operations that are faster
        /// with the long value
        /// </summary>
        public long HashCode
        {
            // Generation goes in the upper 32 bits and Index in the lower ones, e.g. index 5 at
            // generation 2 gives 0x2_0000_0005. A negative Index borrows from the generation part.
            get
            {
                return (long)(((long)Generation << 32) + Index); 
            }
        }

        #region Read/Write Data

        /// <summary>
        /// Reads the xref from a binary reader, used in ObjectDiskManager
        /// </summary>
        /// <param name="pBR"></param>
        private void ReadData(BinaryReader pBR)
        {
            if (pBR != null)
            {
                m_iIndex = pBR.ReadInt32();
                m_iGeneration = pBR.ReadUInt16();
                m_cType = pBR.ReadChar();
                m_bAllowCompression = pBR.ReadBoolean();
                m_bDecrypted = pBR.ReadBoolean();

                string strData = pBR.ReadString();
                m_oData = PDFObject.ParseData(strData);
            }
        }

        /// <summary>
        /// Writes the XRef Object in full into a binary writer,
        /// used by ObjectDiskManager
        /// </summary>
        /// <param name="pBW"></param>
        public override void WriteData(TransactionWriter pBW)
        {
            if (pBW != null)
            {
                pBW.Write(m_iIndex);
                pBW.Write(m_iGeneration);
                pBW.Write(m_cType);
                pBW.Write(m_bAllowCompression);
                pBW.Write(m_bDecrypted);
                
                // A missing object is stored as the PDF null text, so ReadData always finds a
                // string to parse.
                if (m_oData != null)
                {
                    m_oData.WriteData(pBW);
                }
                else
                {
                    pBW.Write(PDFNull.PDF_NULL.ToPDFString());
                }
            }
        }
        #endregion

        /// <summary>
        /// Replaces the data in the XRef, with this object or sets it to null
        /// if the object is null
        /// </summary>
        /// <param name="pObject"></param>
        internal bool ReplaceData(PDFObject pObject)
        {
            //If we have yet to write back to disk this state, we can just replace it
            //otherwise, we could corrupt the file for past revisions
            if (m_iPosition == -1)
            {
                if (m_oData != null)
                {
                    m_oData.SetPDFParentObj(null);
                }

                m_oData = pObject;
                if (m_oData != null)
                {
                    m_oData.SetPDFParentObj(this);
                }

                return true;
            }
            return false;
        }
        /// <summary>
        /// Re-indexes the current xref, used for shuffling xrefs to opitmize the xref array 
        /// from dynamic growth / shrinkage of the array
        /// </summary>
        /// <param name="pIndex"></param>
        internal void ReIndex(int pIndex)
        {
            m_iIndex = pIndex;
            
            //Free up the object data, if we're swapping and XRef with 
            //another one, then that other XRef will have processed all the 
            //data itself, and this data or it's references may have changed
            m_oData = null;
        }

        /// <summary>
        /// Only the compression and decryption flags are copied; the position, type and data are
        /// not.
        /// </summary>
        internal void CopyFlags(PDFXRef pOther)
        {
            m_bAllowCompression = pOther.m_bAllowCompression;
            m_bDecrypted = pOther.m_bDecrypted;
        }

    }
}
