/*
 * Records one change to a document's cross-reference entry so it can be reversed and applied
 * again. Each Undo or Redo writes the stored entry into the document trailer and, unless the item
 * has been serialized, then keeps a clone of the entry it just overwrote, so the opposite call
 * restores it. After WriteData, the entries are written to a transaction stream, dropped from
 * memory and reloaded through the serializer before each Undo or Redo. ReadDataRedo and
 * ReadDataUndo each read one half of that shared record.
 */
using System.IO;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa
{
    /// <summary>
    /// A single object change recorded in a document transaction, able to undo and redo itself
    /// </summary>
    public class DocumentTransactionItem
    {
        #region Member Variables

        private Document m_oDoc;
        private PDFXRef m_oXRef;
        private PDFXRef m_oXRefOld;
        private DTIType m_eType;
        /// <summary>
        /// Set only by WriteData. While it is non-null, the in-memory entries are freed after each
        /// use and must be reloaded through it.
        /// </summary>
        private ITransactionItemSerializer m_oTransItemRecovery = null;

        #endregion

        #region Constructors

        internal DocumentTransactionItem(Document pDoc, PDFXRef pXRef, PDFXRef pPDFXRefOld, DTIType pType)
        {
            m_oDoc = pDoc;
            m_oXRef = pXRef.TryClone(pDoc);
            m_oXRefOld = pPDFXRefOld != null ? pPDFXRefOld.Clone() as PDFXRef : null;
            m_eType = pType;
        }

        private DocumentTransactionItem(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oXRef = null;
            m_oXRefOld = null;
            m_eType = DTIType.Add;
        }

        /// <summary>
        /// Creates a transaction item from its serialized redo data
        /// </summary>
        public static DocumentTransactionItem ReadRedo(Document pDoc, BinaryReader pBR)
        {
            DocumentTransactionItem oItem = new DocumentTransactionItem(pDoc);
            oItem.ReadDataRedo(pBR);
            return oItem;
        }

        #endregion

        #region Properties

        internal PDFXRef PDFXRef
        {
            get { return m_oXRef; }
        }

        #endregion

        #region Undo / Redo

        /// <summary>
        /// Replaces the stored entry only for Add items and only when a new entry is given. It
        /// returns false in every case.
        /// </summary>
        internal bool AddReplace(Document pDoc, PDFXRef pXRef)
        {
            if (pXRef != null && m_eType == DTIType.Add)
            {
                m_oXRef = pXRef.TryClone(pDoc);
            }
            return false;
        }

        internal void Undo()
        {
            LoadUndo();
            // Captures the document's entry at the same index before it is overwritten. Without a
            // serializer, the item keeps this entry for the next Redo.
            PDFXRef oCurrent = m_oDoc.GetXRef(m_oXRef.Index);
            switch (m_eType)
            {
                // Add is reversed through the trailer's UndoAdd using both entries. Edit writes
                // the stored entry back as the document's entry.
                case DTIType.Add:
                    m_oDoc.Trailer.UndoAdd(m_oXRef, m_oXRefOld);
                    break;
                case DTIType.Edit:
                    m_oDoc.Trailer.Edit(null, m_oXRef, false);
                    break;
            }
            // With a serializer, FreeXRefs drops both entries and returns true, so nothing is
            // kept. Otherwise the captured entry becomes the one that Redo will restore.
            if (!FreeXRefs() && oCurrent != null)
            {
                m_oXRef = oCurrent.Clone() as PDFXRef;
            }
        }

        internal void Redo()
        {
            LoadRedo();
            PDFXRef oCurrent = m_oDoc.GetXRef(m_oXRef.Index);
            // Redo treats Add and Edit alike and writes the stored entry back through Edit.
            m_oDoc.Trailer.Edit(null, m_oXRef, false);
            if (!FreeXRefs() && oCurrent != null)
            {
                m_oXRef = oCurrent.Clone() as PDFXRef;
            }
        }

        #endregion

        #region Overrides

        public override string ToString()
        {
            StringBuilder oBuilder = new StringBuilder();
            oBuilder.Append(m_eType.ToString());
            oBuilder.Append(" : ");
            if (m_oXRef != null)
            {
                oBuilder.Append(m_oXRef.Index);
                oBuilder.Append("-");
                oBuilder.Append(m_oXRef.Generation);
                PDFObject oObject = m_oXRef.GetObject();
                if (oObject != null)
                {
                    oBuilder.Append(oObject.ToFormatedPDFString(2, true));
                    if (oObject is PDFStream)
                    {
                        Stream oStream = (oObject as PDFStream).DeCompress(m_oDoc);
                        oBuilder.Append(PDFUtil.StreamToString(oStream));
                    }
                }
            }
            else
            {
                oBuilder.Append("Not loaded");
            }
            oBuilder.Append("\r\n");
            return oBuilder.ToString();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Reads a record in the layout that WriteData produces: the type, three presence flags,
        /// then the current, undo and old entries in that order. Redo keeps the current entry as
        /// the one to restore.
        /// </summary>
        public void ReadDataRedo(BinaryReader pBR)
        {
            if (pBR != null)
            {
                m_eType = (DTIType)pBR.ReadInt32();
                bool bHasCurrent = pBR.ReadBoolean();
                bool bHasXRef = pBR.ReadBoolean();
                bool bHasXRefOld = pBR.ReadBoolean();
                if (bHasCurrent)
                {
                    m_oXRef = new PDFXRef(pBR);
                }
                // The undo entry must still be read so that the reader reaches the old entry that
                // follows it.
                if (bHasXRef)
                {
                    // skip over the undo data
                    new PDFXRef(pBR);
                }
                if (bHasXRefOld)
                {
                    m_oXRefOld = new PDFXRef(pBR);
                }
            }
        }

        /// <summary>
        /// Uses the same layout as ReadDataRedo, but skips the current entry and keeps the item's
        /// own stored entry as the one to restore.
        /// </summary>
        public void ReadDataUndo(BinaryReader pBR)
        {
            if (pBR != null)
            {
                m_eType = (DTIType)pBR.ReadInt32();
                bool bHasCurrent = pBR.ReadBoolean();
                bool bHasXRef = pBR.ReadBoolean();
                bool bHasXRefOld = pBR.ReadBoolean();
                if (bHasCurrent)
                {
                    // skip over the redo data
                    new PDFXRef(pBR);
                }
                if (bHasXRef)
                {
                    m_oXRef = new PDFXRef(pBR);
                }
                if (bHasXRefOld)
                {
                    m_oXRefOld = new PDFXRef(pBR);
                }
            }
        }

        public void WriteData(ITransactionItemSerializer pRecoverTransItem, TransactionWriter pBW)
        {
            if (pBW != null)
            {
                // The document's live entry at this index is written first as the redo state. The
                // item's stored entry follows it as the undo state.
                PDFXRef oCurrent = m_oDoc.GetXRef(m_oXRef.Index);
                if (oCurrent != null)
                {
                    oCurrent = oCurrent.Clone() as PDFXRef;
                }
                pBW.Write((int)m_eType);
                pBW.Write(oCurrent != null);
                pBW.Write(m_oXRef != null);
                pBW.Write(m_oXRefOld != null);
                if (oCurrent != null)
                {
                    oCurrent.WriteData(pBW);
                }
                if (m_oXRef != null)
                {
                    m_oXRef.WriteData(pBW);
                }
                if (m_oXRefOld != null)
                {
                    m_oXRefOld.WriteData(pBW);
                }
                // From this point the item depends on the serializer. FreeXRefs clears the
                // entries, and LoadUndo and LoadRedo call back into the serializer.
                m_oTransItemRecovery = pRecoverTransItem;
                FreeXRefs();
            }
        }

        private void LoadUndo()
        {
            if (m_oTransItemRecovery != null)
            {
                m_oTransItemRecovery.ReadDataUndo();
            }
        }

        private void LoadRedo()
        {
            if (m_oTransItemRecovery != null)
            {
                m_oTransItemRecovery.ReadDataRedo();
            }
        }

        private bool FreeXRefs()
        {
            if (m_oTransItemRecovery != null)
            {
                m_oXRef = null;
                m_oXRefOld = null;
                return true;
            }
            return false;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// These values are stored as ints in serialized records, so the existing numbers must not
        /// change.
        /// </summary>
        public enum DTIType : int
        {
            Add = 0,
            Edit = 1,
        }

        #endregion
    }
}
