using System;
using System.Collections.Generic;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System.Collections.Concurrent;
using Mirilix.Framework.View;
using Mirilix.Framework.View.DocumentContext;
using Mirilix.Framework.Support.Undo.Recovery;
using System.IO;

namespace DradeZa
{
    /// <summary>
    /// Groups the object-table changes made by one user action into a single undoable step. While
    /// writable it collects one item per object index; Finalize closes it, and only a closed
    /// transaction will undo or redo.
    /// </summary>
    public class DocumentTransaction
    {
        #region members

        /// <summary>
        /// Descirption of this transaction
        /// </summary>
        private string m_sDescription;
        /// <summary>
        /// Image for undo / redo list
        /// </summary>
        private System.Drawing.Image m_oImage;
        /// <summary>
        /// Document the changes are associated with
        /// </summary>
        private Document m_oDocument;
        /// <summary>
        /// Flags for what should be rebuilt upon undo/redo
        /// </summary>
        private DocTransRebuildEnum m_eOnUndoRebuild;
        /// <summary>
        /// List of Collection of transation items
        /// </summary>
        private List<DocumentTransactionItem> m_oDocumentTransItems;
        /// <summary>
        /// Dictionry of Collection of transation items for quick search
        /// </summary>
        private Dictionary<Int32, DocumentTransactionItem> m_oDocumentTransItemMap;
        /// <summary>
        /// Flag to indicate if the document transaction is accepting new transaction items
        /// </summary>
        private bool m_bDocumentTransItemWrite;
        /// <summary>
        /// The page that is associated with this transaction
        /// at the time of its creation
        /// </summary>
        private PagePosition m_oPagePosition;
        /// <summary>
        /// Flag to indicate if the document transaction is visible from the users point of view
        /// </summary>
        private Boolean m_bVisible;

        #endregion

        #region Static Methods

        /// <summary>
        /// Creates a new instance of a DocumentTransaction
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pText"></param>
        /// <param name="pImage"></param>
        /// <param name="peRebuildFlags"></param>
        /// <returns></returns>
        internal static DocumentTransaction CreateTranny(Document pDoc, String pText, System.Drawing.Image pImage, DocTransRebuildEnum peRebuildFlags, PagePosition pPagePosition)
        {
            return new DocumentTransaction(pDoc, pText, pImage, peRebuildFlags, pPagePosition);
        }

        /// <summary>
        /// Creates a recovery transaction and applies it instantly.
        /// </summary>
        /// <param name="pDoc">The PDF document to rebuild.</param>
        /// <param name="peOnUndo">What to rebuild on this transaction.</param>
        /// <returns></returns>
        public static DocumentTransaction Recover(Document pDoc, DocTransRebuildEnum peOnUndo)
        {
            // A recovery transaction is finalized at once, so it takes no new items from AddXRef
            // and is at once ready for Undo and Redo. TransItemRecoverItem fills it with items
            // read back from disk.
            DocumentTransaction odocTranny = new DocumentTransaction(pDoc, "Recover Data", null, peOnUndo, null);
            odocTranny.Finalize();
            return odocTranny;
        }

        #endregion

        #region Constructors and Destroctor

        /// <summary>
        /// Starts writable, with an empty item list and index map. Visible defaults to true.
        /// </summary>
        private DocumentTransaction(Document pDoc, String pText, System.Drawing.Image pImage, DocTransRebuildEnum peOnUndo, PagePosition pPagePos)
        {
            this.m_bVisible = true;

            m_oDocument = pDoc;
            m_sDescription = pText;
            m_oImage = pImage;

            m_oDocumentTransItems = new List<DocumentTransactionItem>();
            m_oDocumentTransItemMap = new Dictionary<int, DocumentTransactionItem>();

            m_bDocumentTransItemWrite = true;
            m_oPagePosition = pPagePos;
            m_eOnUndoRebuild = peOnUndo;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Adds transactions to the current tranny item
        /// </summary>
        public void TransItemRecoverItem(DocumentTransactionItem pDocumentTransItem)
        {
            // Only a finalized transaction takes recovered items. These bypass the index map,
            // which Finalize has already cleared, so duplicate indexes are not filtered here.
            if (!this.m_bDocumentTransItemWrite)
            {
                this.m_oDocumentTransItems.Add(pDocumentTransItem);
            }
        }

        /// <summary>
        /// Add XREF
        /// </summary>
        /// <param name="pXRef">The recorded XREF</param>
        internal void AddXRef(PDFXRef pXRef, PDFXRef pPDFXRefOld)
        {
            //send to undo stack
            this.AddXRef(pXRef, pPDFXRefOld, DocumentTransactionItem.DTIType.Add);
        }

        /// <summary>
        /// Edit XREF
        /// </summary>
        /// <param name="pXRef">The recorded XREF</param>
        internal void PreEditXREF(PDFXRef pXRef, PDFXRef pPDFXRefOld)
        {
            //send to undo stack
            this.AddXRef(pXRef, pPDFXRefOld, DocumentTransactionItem.DTIType.Edit);
        }

        /// <summary>
        /// If we have a copy of this xref in our transaction list,
        /// we pop it off, because it has already been recovered to here
        /// </summary>
        /// <param name="pXRef">The recorded XREF</param>
        internal bool PopTransactionItem(PDFXRef pXRef)
        {
            // Only a writable transaction looks up an existing item, since Finalize nulls the map.
            // The call always returns false, because SetOldXRef never returns anything else.
            if (this.m_bDocumentTransItemWrite)
            {
                DocumentTransactionItem ovalTranItem = null;
                if (this.m_oDocumentTransItemMap.TryGetValue(pXRef.Index, out ovalTranItem))
                {
                    return ovalTranItem.SetOldXRef(this.m_oDocument, pXRef);
                    //upon undo/redo, the xref for this item will be replaced with the previous item, no need to delete it.
                }
            }
            return false;
        }

        /// <summary>
        /// Add XREF
        /// </summary>
        /// <param name="pXRef">The recorded XREF</param>
        internal void AddXRef(PDFXRef pXRef, PDFXRef pPDFXRefOld, DocumentTransactionItem.DTIType pType)
        {
            // Only the first change to a given object index is recorded. Later edits to the same
            // index in this transaction are ignored, so undo restores the state from before the
            // whole transaction rather than an intermediate one.
            if (this.m_bDocumentTransItemWrite)
            {
                if (!this.m_oDocumentTransItemMap.ContainsKey(pXRef.Index))
                {
                    DocumentTransactionItem ovalTranItem = new DocumentTransactionItem(m_oDocument, pXRef, pPDFXRefOld, pType);
                    //internally this add, places the previous value of the xref in the XREF table
                    //Used to rebuild the undo/ redo when this transaction is invoked
                    this.m_oDocumentTransItems.Add(ovalTranItem);
                    //this allows us to quickly check is a tranny item is already saved
                    this.m_oDocumentTransItemMap.Add(pXRef.Index, ovalTranItem);
                }
            }
        }

        /// <summary>
        /// Completes the transaction
        /// </summary>
        internal void Finalize()
        {
            //no more transactions can be added
            this.m_bDocumentTransItemWrite = false;
            // The map is only needed for duplicate checks while recording. Clearing and nulling it
            // frees memory, but PopTransactionItem, AddXRef and Move must not reach it afterwards.
            this.m_oDocumentTransItemMap.Clear();
            this.m_oDocumentTransItemMap = null;
        }

        /// <summary>
        /// Check if this transaction contains any actions.
        /// </summary>
        /// <returns></returns>
        public bool ContainsActions()
        {
            // A transaction emptied by Move has a null list and reports no actions instead of
            // throwing.
            return this.m_oDocumentTransItems != null && this.m_oDocumentTransItems.Count > 0;
        }

        /// <summary>
        /// Gets a list of transaction items.
        /// This list can be read only
        /// </summary>
        public List<DocumentTransactionItem> TransactionItems
        { get { return this.m_oDocumentTransItems; } }

        /// <summary>
        /// Recovers the undo by processing each PDf object.
        /// </summary>
        /// <returns></returns>
        public DocTransRebuildEnum Undo()
        {
            if (!this.m_bDocumentTransItemWrite)
            {
                // Items are undone in reverse order of recording, so later changes are rolled back
                // before the earlier ones they may depend on.
                for (int i = this.m_oDocumentTransItems.Count - 1; i >= 0; i--)
                {
                    this.m_oDocumentTransItems[i].Undo();
                }
                return this.m_eOnUndoRebuild;
            }

            // A transaction that is still writable has no effect and asks for no rebuild.
            return DocTransRebuildEnum.none;
        }

        /// <summary>
        /// Recovers the redo by processing each PDf object.
        /// </summary>
        /// <returns></returns>
        public DocTransRebuildEnum Redo()
        {
            if (!this.m_bDocumentTransItemWrite)
            {
                // Redo replays items in recording order, the mirror of Undo.
                foreach (DocumentTransactionItem oItem in this.m_oDocumentTransItems)
                {
                    oItem.Redo();
                }
                //return the flags to be rebuilt
                return this.m_eOnUndoRebuild;
            }

            return DocTransRebuildEnum.none;
        }

        /// <summary>
        /// Document the changes are associated with
        /// </summary>
        public Document Document
        { get { return this.m_oDocument; } }

        /// <summary>
        /// Description of this transaction
        /// </summary>
        public string Text
        {
            get { return this.m_sDescription; }
            set { this.m_sDescription = value; }
        }

        /// <summary>
        /// Image for undo / redo list
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return this.m_oImage; }
            set { this.m_oImage = value; }
        }

        /// <summary>
        /// Is this transaction visible
        /// </summary>
        public Boolean Visible
        {
            get { return this.m_bVisible; }
            set { this.m_bVisible = value; }
        }

        /// <summary>
        /// On the next undo / redo this document transaction will rebuild the document,
        /// this is need when pages are changed
        /// </summary>
        public void SetRebuildDoc()
        {
            // Page changes need the whole document and its info rebuilt. The flags are ORed in, so
            // the rebuild flags already set are kept.
            this.m_eOnUndoRebuild |= DocTransRebuildEnum.doc | DocTransRebuildEnum.info;
        }

        /// <summary>
        /// Gets the page that was active when this tranny was created
        /// </summary>
        /// <returns></returns>
        public PagePosition GetPagePosition()
        {
            return this.m_oPagePosition;
        }

        public override String ToString()
        {
            StringBuilder sbText = new StringBuilder();
            sbText.Append("* Start Tranny : ");
            sbText.Append(this.m_sDescription);
            sbText.Append("\r\n");

            foreach (DocumentTransactionItem oItem in this.m_oDocumentTransItems)
            {
                sbText.Append(oItem.ToString());
                sbText.Append("\r\n");
            }

            return sbText.ToString();
        }

        #region Private Methods

        /// <summary>
        /// Moves the contents of the the passed transaction into the current transaction.
        /// </summary>
        /// <param name="pDocumentTransaction">The transaction to become current transaction.</param>
        internal void Move(DocumentTransaction pDocumentTransaction)
        {
            // Merges another transaction's items into this one. This one must still be writable,
            // because the map is used. For each object index an item already here wins, which
            // keeps the oldest recorded state.
            List<DocumentTransactionItem> ocell = pDocumentTransaction.m_oDocumentTransItems;
            for (Int32 i = 0, il = ocell.Count; i < il; i++)
            {
                DocumentTransactionItem oItem = ocell[i];
                PDFXRef oXref = oItem.GetXRef();

                if (!this.m_oDocumentTransItemMap.ContainsKey(oXref.Index))
                {
                    this.m_oDocumentTransItems.Add(oItem);
                    this.m_oDocumentTransItemMap.Add(oXref.Index, oItem);
                }
            }

            // The rebuild flags are combined, so the merged transaction rebuilds everything either
            // one needed.
            this.m_eOnUndoRebuild |= pDocumentTransaction.m_eOnUndoRebuild;

            // The source is emptied and disconnected so it cannot be undone or redone a second
            // time. Touching its lists afterwards throws, and its map must not already be nulled
            // by Finalize.
            pDocumentTransaction.m_bDocumentTransItemWrite = false;
            pDocumentTransaction.m_oDocumentTransItems.Clear();
            pDocumentTransaction.m_oDocumentTransItems = null;
            pDocumentTransaction.m_oDocument = null;
            pDocumentTransaction.m_oImage = null;
            pDocumentTransaction.m_oDocumentTransItemMap.Clear();
            pDocumentTransaction.m_oDocumentTransItemMap = null;
            pDocumentTransaction.m_sDescription = null;
        }

        public bool CheckDocTransRebuildType(DocTransRebuildEnum pDocTransRebuildFlags)
        {
            // True when any of the given flags is set on this transaction. For example, doc|info
            // checked against doc gives true.
            DocTransRebuildEnum itransRebuildFlags = (this.m_eOnUndoRebuild & pDocTransRebuildFlags);
            return (itransRebuildFlags != DocTransRebuildEnum.none);
        }

        #endregion


        #endregion
    }

    /// <summary>
    /// One recorded change to a single object-table entry. It keeps a clone of the entry and, for
    /// adds, the entry it replaced. Once written to a recovery file it drops these clones and
    /// reloads them on demand.
    /// </summary>
    public class DocumentTransactionItem
    {
        #region Enums
        /// <summary>
        /// The Type of action performed
        /// </summary>
        public enum DTIType : int
        {
            /// <summary>
            /// An XRef was added to the xref table
            /// </summary>
            Add = 0,
            /// <summary>
            /// An XRef was edited from xref table
            /// </summary>
            Edit = 1,
        }
        #endregion

        #region members
        /// <summary>
        /// The document which has been edited
        /// </summary>
        private Document m_oOwnerDoc;
        /// <summary>
        /// The XREF which that will be rebuilt.  If pType is add, then
        /// it will be deleted.  If pType is not add, the block will just be replaced
        /// </summary>
        private PDFXRef m_oXREF;
        /// <summary>
        /// This is the old XREF which is placed in the doc to recover.
        /// </summary>
        private PDFXRef m_oOldXREF;
        /// <summary>
        /// <see cref="DTIType"/>
        /// </summary>
        private DocumentTransactionItem.DTIType m_eXrefType;

        /// <summary>
        /// The recovery transaction item for this transaction item. Used for 
        /// storing to disk the old xREF.
        /// </summary>
        private RecoverTransactionItem m_oTransItem;

        #endregion

        #region Static Methods

        /// <summary>
        /// Creates a new DocumentTransactionItem based on the DocumentTransactionFile of the current Document
        /// </summary>
        /// <param name="pDoc">The PDF document that the instance will attached to</param>
        /// <param name="pBR">The BinaryReader that contains the instance information</param>
        /// <returns></returns>
        public static DocumentTransactionItem ReadRedo(Document pDoc, BinaryReader pBR)
        {
            DocumentTransactionItem oItem = new DocumentTransactionItem(pDoc);
            oItem.ReadData(pBR);
            return oItem;
        }
        #endregion

        internal DocumentTransactionItem(Document pDoc, PDFXRef pXRef, PDFXRef pPDFXRefOld, DocumentTransactionItem.DTIType pType)
        {
            m_oTransItem = null;

            m_oOwnerDoc = pDoc;
            // The entry and the old entry are cloned so that later edits to the live table do not
            // change what undo restores.
            m_oXREF = pXRef.GetClone(pDoc);
            m_oOldXREF = pPDFXRefOld != null ? pPDFXRefOld.Clone() as PDFXRef : null;
            m_eXrefType = pType;
        }

        /// <summary>
        /// Used only when reading from disk. The type and entries are filled in by ReadData.
        /// </summary>
        private DocumentTransactionItem(Document pDoc)
        {
            m_oTransItem = null;

            m_oOwnerDoc = pDoc;
            this.m_oXREF = null;
            this.m_oOldXREF = null;
            m_eXrefType = DocumentTransactionItem.DTIType.Add;
        }

        internal Boolean SetOldXRef(Document pDocument, PDFXRef pXRef)
        {
            // Only Add items take the newer entry. The return value is always false.
            if (pXRef != null && this.m_eXrefType == DTIType.Add)
            {
                this.m_oXREF = pXRef.GetClone(pDocument);
            }

            return false;
        }

        /// <summary>
        /// Undoes my mistake.
        /// </summary>
        internal void Undo()
        {
            // Loading happens first, so entries unloaded to disk are available before m_oXREF is
            // dereferenced.
            Load();
            // The live entry is captured before it is overwritten, so Redo can later restore it.
            PDFXRef ocurrentXref = this.m_oOwnerDoc.GetXReferenceEntry(this.m_oXREF.Index);

            switch (this.m_eXrefType)
            {
                case DTIType.Add:
                    {
                        // An add with no prior entry is undone by deleting the entry. Otherwise
                        // the replaced entry is put back.
                        if (this.m_oOldXREF == null)
                            //We need to delete the entry
                            this.m_oOwnerDoc.OwnerFile.DeleteXReference(this.m_oXREF);
                        else
                            this.m_oOwnerDoc.OwnerFile.AddXReference(this.m_oXREF, this.m_oOldXREF);
                    }
                    break;
                default:
                    this.m_oOwnerDoc.OwnerFile.AddXReference(null, this.m_oXREF, false); //no tranny needed, already recovers it.
                    break;
            }

            // When the item is not backed by disk, it swaps in the live state it just replaced, so
            // the next Redo applies it. When it is backed by disk, the clones are dropped again.
            if (!Unloadable() && ocurrentXref != null)
            {
                this.m_oXREF = ocurrentXref.Clone() as PDFXRef;
            }
        }

        /// <summary>
        /// My mistake can be done again
        /// </summary>
        internal void Redo()
        {
            // Unload is called here, not Load. m_oXREF must still be set, or the next line throws.
            Unload();
            // The entry is swapped just as in Undo: the live entry is captured, then the stored
            // one is applied.
            PDFXRef ocurrentXref = this.m_oOwnerDoc.GetXReferenceEntry(this.m_oXREF.Index);
            this.m_oOwnerDoc.OwnerFile.AddXReference(null, this.m_oXREF, false); //no tranny needed, already recovers it.
            if (!Unloadable() && ocurrentXref != null)
            {
                this.m_oXREF = ocurrentXref.Clone() as PDFXRef;
            }
        }

        /// <summary>
        /// The String Representation of this transaction item
        /// </summary>
        /// <returns>The PDF text for the transaction.</returns>
        public override String ToString()
        {
            StringBuilder sbText = new StringBuilder();
            sbText.Append(this.m_eXrefType.ToString());
            sbText.Append(" : ");
            if (this.m_oXREF != null)
            {
                sbText.Append(this.m_oXREF.Index);
                sbText.Append("-");
                sbText.Append(this.m_oXREF.Generation);
                PDFObject ovalObject = this.m_oXREF.GetObject();
                if(ovalObject != null)
                {
                    sbText.Append(ovalObject.ToFormatedPDFString(2, true));
                    if (ovalObject is PDFStream)
                    {
                        // Stream objects are shown decompressed, after their dictionary text.
                        Stream oStream = (ovalObject as PDFStream).DeCompress(this.m_oOwnerDoc);
                        sbText.Append(PDFUtil.StreamToString(oStream));
                    }
                }
            }
            else
            {
                sbText.Append("Not loaded");
            }
            sbText.Append("\r\n");
            return sbText.ToString();
        }

        /// <summary>
        /// Gets the XREF which was changed in this transaction.
        /// It can be returned as null if no changes have been made.
        /// </summary>
        /// <returns>The XREF.</returns>
        internal PDFXRef GetXRef()
        {
            return this.m_oXREF;
        }

        /// <summary>
        /// The layout must match WriteData: the type, then three presence flags for the live,
        /// stored and old entries, then each entry that is present. The live entry becomes m_oXREF,
        /// the stored one is read and discarded, and the old entry is kept.
        /// </summary>
        internal void ReadData(BinaryReader pReader)
        {
            if (pReader != null)
            {
                this.m_eXrefType = (DocumentTransactionItem.DTIType)pReader.ReadInt32();
                Boolean Ox = pReader.ReadBoolean();
                Boolean pXOld = pReader.ReadBoolean();
                Boolean Oxo = pReader.ReadBoolean();

                if (Ox)
                    this.m_oXREF = new PDFXRef(pReader);
                if (pXOld)
                    new PDFXRef(pReader);
                if (Oxo)
                    this.m_oOldXREF = new PDFXRef(pReader);
            }
        }

        /// <summary>
        /// The same layout as ReadData, but the stored entry is kept as m_oXREF and the live one is
        /// discarded.
        /// </summary>
        internal void WriteUndoData(BinaryReader pReader)
        {
            if (pReader != null)
            {
                this.m_eXrefType = (DocumentTransactionItem.DTIType)pReader.ReadInt32();
                Boolean Ox = pReader.ReadBoolean();
                Boolean pXOld = pReader.ReadBoolean();
                Boolean Oxo = pReader.ReadBoolean();

                if (Ox)
                    new PDFXRef(pReader);
                if (pXOld)
                    this.m_oXREF = new PDFXRef(pReader);
                if (Oxo)
                    this.m_oOldXREF = new PDFXRef(pReader);
            }
        }

        internal void WriteData(RecoverTransactionItem pItem, TransactionWriter pWriter)
        {
            if (pWriter != null)
            {
                // The live table entry at write time is saved alongside the stored one, so the
                // file can be read back for redo state as well as undo state.
                PDFXRef oThisXRef = this.m_oOwnerDoc.GetXReferenceEntry(this.m_oXREF.Index);
                if(oThisXRef != null)
                {
                    oThisXRef = (oThisXRef.Clone() as PDFXRef);
                }

                // The field order here defines the file format read by ReadData and WriteUndoData,
                // so both must change with it.
                pWriter.Write((Int32)this.m_eXrefType);
                pWriter.Write(oThisXRef != null);
                pWriter.Write(this.m_oXREF != null);
                pWriter.Write(m_oOldXREF != null);
                if (oThisXRef != null)
                    oThisXRef.WriteData(pWriter);
                if (this.m_oXREF != null)
                    this.m_oXREF.WriteData(pWriter);
                if (m_oOldXREF != null)
                    m_oOldXREF.WriteData(pWriter);

                // Setting the recovery item before Unloadable makes Unloadable drop both clones.
                this.m_oTransItem = pItem;
                //need to "unload" the xrefs so we don't use up memory
                this.Unloadable();
            }
        }

        private void Load()
        {
            if (this.m_oTransItem != null)
                this.m_oTransItem.Load();
        }

        private void Unload()
        {
            if (this.m_oTransItem != null)
                this.m_oTransItem.Unload();
        }

        /// <summary>
        /// Drops the in-memory clones only when a recovery item holds them on disk, and reports
        /// whether it did.
        /// </summary>
        private Boolean Unloadable()
        {
            if (this.m_oTransItem != null)
            {
                this.m_oXREF = null;
                this.m_oOldXREF = null;
                return true;
            }
            return false;
        }
    }
}
