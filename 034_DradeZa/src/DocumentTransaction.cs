/*
 * Records, replays and serializes undoable steps for a document. A DocumentTransaction collects
 * items while it is active: PDF cross-reference snapshots, deduplicated by object index, and 3D
 * edit actions. After EndTransaction its Undo runs the items in reverse order and its Redo runs
 * them in forward order, and both return flags that tell the caller what to rebuild. Each item can
 * write itself to a TransactionWriter as a record that starts with its DTIType code, and
 * ADocumentTransactionItem.ReadRedo uses that code to pick the subclass that reads the rest. Once
 * a PDF item has been written with a serializer, it drops its in-memory snapshots and reloads them
 * through that serializer before each undo or redo.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D.U3D;
using DradeZa.Util;

namespace DradeZa
{
   /// <summary>
   /// BinaryWriter used for transaction records; the only thing it adds is a public route to the
   /// variable-length integer encoding.
   /// </summary>
   public class TransactionWriter : BinaryWriter
   {
      public TransactionWriter(Stream pStream)
          : base(pStream)
      {

      }

      /// <summary>
      /// Stores the value 7 bits per byte, low bits first, with the high bit set on every byte but
      /// the last; 300 becomes the two bytes 0xAC 0x02, and any negative value takes five bytes.
      /// </summary>
      public void Write7BitInt(int pInt)
      {
         this.Write7BitEncodedInt(pInt);
      }

   }

   /// <summary>
   /// Groups the item records of one user-visible operation in two phases: while active it accepts
   /// new items and deduplicates PDF objects through the lookup, and after EndTransaction it
   /// accepts only recovered items, with Undo and Redo acting only in this second phase.
   /// </summary>
   public class DocumentTransaction
   {
      #region Member data

      private string m_sText;
      private string _imageName;
      private Document m_oDoc;
      /// <summary>
      /// Flags telling the caller what to rebuild after undo or redo; SetRebuildDoc and merged
      /// child transactions OR more flags into it.
      /// </summary>
      private DocTransRebuildEnum m_eDocTransRebuildType;
      private List<ADocumentTransactionItem> m_oTransList;
      /// <summary>
      /// Maps a PDF object index to its item so that each object is recorded at most once; it is
      /// null after EndTransaction.
      /// </summary>
      private Dictionary<int, PDFDocumentTransactionItem> m_oXRefTransLookup;
      /// <summary>
      /// True from construction until EndTransaction; while it is true, Undo and Redo do nothing
      /// and return none.
      /// </summary>
      private bool m_bTransActive;
      private object m_oPagePos;
      private bool m_bVisible;
      private bool m_bRepairTransaction;

      #endregion

      #region Static Operations

      /// <summary>
      /// Every transaction made here starts active, with an empty item list and an empty lookup.
      /// </summary>
      internal static DocumentTransaction StartTransaction(Document pDoc, string pText,
          string imageName, DocTransRebuildEnum peOnUndo, object pPagePos, bool pRepairTransaction)
      {
         return new DocumentTransaction(pDoc, pText, imageName, peOnUndo, pPagePos, pRepairTransaction);
      }

      /// <summary>
      /// Builds an empty transaction that has already ended, to be filled from stored records; it
      /// must be ended first because TransItemRecoverItem only appends once the transaction is
      /// inactive.
      /// </summary>
      public static DocumentTransaction Recover(Document pDoc, DocTransRebuildEnum peOnUndo)
      {
         DocumentTransaction docTrans = new DocumentTransaction(pDoc, "Recover Data", null /* undefined image */, peOnUndo, null, false);
         docTrans.EndTransaction();
         return docTrans;
      }
      #endregion

      #region Instance Operations

      private DocumentTransaction(Document pDoc, string pText, string imageName,
          DocTransRebuildEnum peOnUndo, object pPagePos, bool pRepairTransaction = false)
      {
         // A transaction counts as a repair only when one is requested and the document had no
         // unsaved changes when it began; with a dirty document the flag is false even if asked
         // for.
         m_bRepairTransaction = pRepairTransaction && !pDoc.IsDirty;
         m_bVisible = true;
         m_oDoc = pDoc;
         m_sText = pText;
         _imageName = imageName;
         m_oTransList = new List<ADocumentTransactionItem>();
         m_oXRefTransLookup = new Dictionary<int, PDFDocumentTransactionItem>();
         m_bTransActive = true;
         m_oPagePos = pPagePos;
         m_eDocTransRebuildType = peOnUndo;
      }

      /// <summary>
      /// Appends an item read back from storage; calls made while the transaction is still active
      /// are ignored.
      /// </summary>
      public void TransItemRecoverItem(ADocumentTransactionItem pDocumentTransItem)
      {
         if (!m_bTransActive)
         {
            m_oTransList.Add(pDocumentTransItem);
         }
      }

      internal void TransItemAdd(PDFTypes.PDFXRef pPDFRef, PDFTypes.PDFXRef pPDFXRefOld)
      {
         TransItem(pPDFRef, pPDFXRefOld, ADocumentTransactionItem.DTIType.Add);
      }

      internal void TransItemEdit(PDFTypes.PDFXRef pPDFRef, PDFTypes.PDFXRef pPDFXRefOld)
      {
         TransItem(pPDFRef, pPDFXRefOld, ADocumentTransactionItem.DTIType.Edit);
      }

      /// <summary>
      /// Lets a later change update the recorded copy of an object that is already in this
      /// transaction. The result comes from the item's AddReplace, and it is false if the
      /// transaction has ended or the object index was not recorded.
      /// </summary>
      internal bool TransItemAddReplaceData(PDFTypes.PDFXRef pPDFXRef)
      {
         if (m_bTransActive)
         {
            if (m_oXRefTransLookup.TryGetValue(pPDFXRef.Index, out var dti))
            {
               return dti.AddReplace(m_oDoc, pPDFXRef);
            }
         }
         return false;
      }

      internal void TransItem(PDFTypes.PDFXRef pPDFXRef, PDFTypes.PDFXRef pPDFXRefOld,
         ADocumentTransactionItem.DTIType pType)
      {
         // Only the first call for a given object index records it; for example, two edits of
         // object 12 within one transaction leave a single item built from the first call's
         // arguments. Calls after EndTransaction are dropped.
         if (m_bTransActive && !m_oXRefTransLookup.ContainsKey(pPDFXRef.Index))
         {
            PDFDocumentTransactionItem pdet = new PDFDocumentTransactionItem(m_oDoc,
               pPDFXRef, pPDFXRefOld, pType);
            m_oTransList.Add(pdet);
            m_oXRefTransLookup.Add(pPDFXRef.Index, pdet);
         }
      }

      /// <summary>
      /// Unlike PDF items, 3D actions are not deduplicated: each call while active adds a new item.
      /// It returns null once the transaction has ended, so callers must check the result.
      /// </summary>
      internal U3DDocumentTransactionItem Add3DEditAction(
          AU3DEditAction editAction, Scene3D scene)
      {
         if (m_bTransActive)
         {
            U3DDocumentTransactionItem u3dTI =
                new U3DDocumentTransactionItem(editAction, scene);

            m_oTransList.Add(u3dTI);
            return u3dTI;
         }
         return null;
      }

      /// <summary>
      /// After this the lookup is null, so this transaction can no longer act as the parent in
      /// EndChild.
      /// </summary>
      internal void EndTransaction()
      {
         m_bTransActive = false;
         m_oXRefTransLookup.Clear();
         m_oXRefTransLookup = null;
      }

      /// <summary>
      /// Also returns false after this transaction has been merged as a child, because EndChild
      /// sets its list to null.
      /// </summary>
      public bool ContainsActions()
      {
         return m_oTransList != null && m_oTransList.Count > 0;
      }

      public List<ADocumentTransactionItem> TransactionItems
      {
         get { return m_oTransList; }
      }

      /// <summary>
      /// Undoes items newest first, the reverse of the order in which they were recorded, then
      /// returns the stored rebuild flags.
      /// </summary>
      public DocTransRebuildEnum Undo()
      {
         if (!m_bTransActive)
         {
            for (int i = m_oTransList.Count - 1; i >= 0; i--)
            {
               m_oTransList[i].Undo();
            }
            return m_eDocTransRebuildType;
         }
         return DocTransRebuildEnum.none;
      }

      /// <summary>
      /// Reapplies items oldest first, mirroring Undo's reverse walk, and returns the same rebuild
      /// flags.
      /// </summary>
      public DocTransRebuildEnum Redo()
      {
         if (!m_bTransActive)
         {
            foreach (ADocumentTransactionItem documentTransactionItem in m_oTransList)
            {
               documentTransactionItem.Redo();
            }
            return m_eDocTransRebuildType;
         }
         return DocTransRebuildEnum.none;
      }

      public String TransactionImageName
      {
         get { return _imageName; }
         set { _imageName = value; }
      }

      public Document Document
      {
         get { return m_oDoc; }
      }

      public String Text
      {
         get { return m_sText; }
         set { m_sText = value; }
      }

      public bool Visible
      {
         get { return m_bVisible; }
         set { m_bVisible = value; }
      }

      public bool IsRepairTransaction
      {
         get { return m_bRepairTransaction; }
      }

      /// <summary>
      /// Adds the doc and info rebuild flags to whatever is already set, so earlier flags are kept.
      /// </summary>
      public void SetRebuildDoc()
      {
         m_eDocTransRebuildType |= DocTransRebuildEnum.doc | DocTransRebuildEnum.info;
      }

      public object GetPagePosition()
      {
         return m_oPagePos;
      }
      #endregion

      /// <summary>
      /// Debug text: a header line with the transaction text, then one line per item from that
      /// item's own ToString.
      /// </summary>
      public override string ToString()
      {
         StringBuilder sb = new StringBuilder();
         sb.Append("* Start Tranny : ");
         sb.Append(m_sText);
         sb.Append("\r\n");
         foreach (ADocumentTransactionItem documentTransactionItem in m_oTransList)
         {
            sb.Append(documentTransactionItem.ToString());
            sb.Append("\r\n");
         }
         return sb.ToString();
      }

      /// <summary>
      /// Merges a child transaction into this one and dismantles the child. A PDF item whose object
      /// index this transaction already holds is dropped in favour of the existing item; all other
      /// items are appended in child order, and the child's rebuild flags are ORed in. This
      /// transaction must still be active, since its lookup is null after EndTransaction.
      /// </summary>
      internal void EndChild(DocumentTransaction pChildTrans)
      {
         foreach (ADocumentTransactionItem documentTransactionItem in pChildTrans.m_oTransList)
         {
            var pdt = documentTransactionItem as PDFDocumentTransactionItem;
            if (pdt != null)
            {
               PDFTypes.PDFXRef ptr = pdt.PDFXRef;
               if (!m_oXRefTransLookup.ContainsKey(ptr.Index))
               {
                  m_oTransList.Add(pdt);
                  m_oXRefTransLookup.Add(ptr.Index, pdt);
               }
            }
            else
            {
               m_oTransList.Add(documentTransactionItem);
            }
         }
         m_eDocTransRebuildType |= pChildTrans.m_eDocTransRebuildType;
         // Leaves the child unusable: its list, document, text and lookup are cleared and nulled,
         // so it must not be undone, redone or merged again.
         pChildTrans.m_bTransActive = false;
         pChildTrans.m_oTransList.Clear();
         pChildTrans.m_oTransList = null;
         pChildTrans.m_oDoc = null;
         pChildTrans._imageName = null;
         pChildTrans.m_oXRefTransLookup.Clear();
         pChildTrans.m_oXRefTransLookup = null;
         pChildTrans.m_sText = null;
      }

      /// <summary>
      /// True when any of the given flags is set; for example, with only doc set, asking for
      /// doc|info returns true.
      /// </summary>
      public bool CheckDocTransRebuildType(DocTransRebuildEnum pDocTransRebuildFlags)
      {
         return (m_eDocTransRebuildType & pDocTransRebuildFlags) != 0;
      }

   }

   /// <summary>
   /// Base for one undoable step. Every record written by WriteData starts with a DTIType code
   /// stored as a 4-byte int, and ReadRedo uses that code to choose the subclass.
   /// </summary>
   public abstract class ADocumentTransactionItem
   {
      #region Misc Public Delegates and Types

      public enum DTIType
      {
         Add,
         Edit,
         EditU3D,
         NoRecovery
      }

      #endregion Misc Public Delegates and Types

      #region Static Methods

      public static ADocumentTransactionItem ReadRedo(Document pDoc, BinaryReader pBR)
      {
         // Reads the 4-byte code that WriteData wrote as an int; a value outside the enum reaches
         // the default case and throws.
         DTIType type = (DTIType)(int)pBR.ReadUInt32();

         switch (type)
         {
            case DTIType.Add:
            case DTIType.Edit:
               // The type is passed on so that the subclass reader does not read the code a second
               // time.
               return PDFDocumentTransactionItem.ReadRedo(pDoc, pBR, type);
            case DTIType.EditU3D:
               return U3DDocumentTransactionItem.ReadRedo(pDoc, pBR, type);
            case DTIType.NoRecovery:
               return NoRecoveryActionTransactionItem.ReadRedo(pDoc, pBR, type);
            default:
               throw new System.InvalidOperationException();
         }

      }

      #endregion Static Methods

      #region Methods

      public abstract void Undo();
      public abstract void Redo();

      public abstract void ReadDataRedo(BinaryReader binaryReader, DTIType? type = null);
      public abstract void ReadDataUndo(System.IO.BinaryReader binaryReader, ADocumentTransactionItem.DTIType? type = null);
      public abstract void WriteData(ITransactionItemSerializer recoverTransactionItem, TransactionWriter transactionWriter);

      #endregion Methods
   }

   /// <summary>
   /// Undo step for an edit to a 3D scene. It keeps the annotation name so that the scene can be
   /// found again by name when only the name and the action were read back from a record.
   /// </summary>
   public class U3DDocumentTransactionItem : ADocumentTransactionItem
   {
      #region Members

      /// <summary>
      /// The U3D Edit Action.
      /// </summary>
      private AU3DEditAction _editAction;

      /// <summary>
      /// The name of the 3D annotation that the action is being performed on.
      /// </summary>
      private string _annot3DName;

      /// <summary>
      /// The scene that the action is being performed on.
      /// </summary>
      private Scene3D _scene;

      /// <summary>
      /// The document that the document transaction item belongs to.
      /// </summary>
      private Document _doc;

      #endregion Members


      #region Constructor

      /// <summary>
      /// The scene and its annotation must be non-null, because the name and the document are taken
      /// from that annotation.
      /// </summary>
      public U3DDocumentTransactionItem(AU3DEditAction editAction, Scene3D scene)
      {
         _editAction = editAction;
         _scene = scene;

         _annot3DName = _scene.Annotation3D.NameID;
         _doc = _scene.Annotation3D.Document;
      }

      internal static U3DDocumentTransactionItem ReadRedo(Document pDoc, BinaryReader pBR, ADocumentTransactionItem.DTIType type)
      {
         var item = new U3DDocumentTransactionItem(pDoc);
         item.ReadDataRedo(pBR, type);
         return item;
      }

      /// <summary>
      /// Used only when reading a record: the scene stays null and the action is set by
      /// ReadDataRedo, so FindScene has to resolve the scene before it is used.
      /// </summary>
      private U3DDocumentTransactionItem(Document doc)
      {
         _doc = doc;
      }

      #endregion Constructor

      #region Methods

      public override void Undo()
      {
         // The document's scene item list is updated first, even when no scene with the recorded
         // name can be found below.
         _doc.SceneTransactionItems.Undo(_annot3DName, this);

         FindScene();

         if (_scene != null)
         {
            // The edit waits until the scene has loaded. The file change is built on first use, so
            // an action that was read back from a record works without one.
            _scene.RunAfterSceneIsLoaded(() =>
            {
               if (_editAction.FileChange == null)
               {
                  _editAction.BuildFileChange(_scene);
               }

               _editAction.Undo();

               _scene.InvalidateAll();
            });
         }
      }

      public override void Redo()
      {
         _doc.SceneTransactionItems.Redo(_annot3DName, this);

         FindScene();

         if (_scene != null)
         {
            _scene.RunAfterSceneIsLoaded(() =>
            {
               if (_editAction.FileChange == null)
               {
                  _editAction.BuildFileChange(_scene);
               }

               _editAction.Do();

               _scene.InvalidateAll();
            });
         }
      }

      private void FindScene()
      {
         // Keeps the cached scene while its annotation still has the recorded name; otherwise it
         // searches the document's annotations. If no Annotation3D has that name, _scene is left
         // as it was, which is null for an item read from a record.
         if (_scene != null && _scene.Annotation3D.NameID == _annot3DName)
         {
            return;
         }

         Annotation3D annot3D = _doc.Annotations.FirstOrDefault(ann => ann.NameID == _annot3DName) as Annotation3D;
         if (annot3D != null)
         {
            _scene = annot3D.Scene;
         }
      }

      public override void ReadDataRedo(BinaryReader binaryReader, DTIType? type = null)
      {
         if (binaryReader == null) return;

         // A null type means the caller has not consumed the leading code, so it is read and
         // discarded here; reading the name and then the action matches the order in WriteData.
         if (type == null)
            binaryReader.ReadInt32();

         _annot3DName = binaryReader.ReadString();
         _editAction = AU3DEditAction.ReadAction(binaryReader);
      }

      /// <summary>
      /// A 3D record holds a single state, so undo reads the same layout as redo.
      /// </summary>
      public override void ReadDataUndo(BinaryReader binaryReader, DTIType? type = null)
      {
         ReadDataRedo(binaryReader, type);
      }

      /// <summary>
      /// Layout: int type code, then the name as a length-prefixed string, then the action's own
      /// data. Nothing is written when the writer is null.
      /// </summary>
      public override void WriteData(ITransactionItemSerializer recoverTransactionItem, TransactionWriter transactionWriter)
      {
         if (transactionWriter == null) return;

         transactionWriter.Write((int)DTIType.EditU3D);
         // The name is the one recorded for the item, so it does not need a resolved scene.
         transactionWriter.Write(_annot3DName);
         _editAction.Write(transactionWriter);
      }

      #endregion Methods
   }

   /// <summary>
   /// Marker step with no effect on undo or redo; its record is just the type code.
   /// </summary>
   public class NoRecoveryActionTransactionItem: ADocumentTransactionItem
   {
      protected Document _doc;

      #region Constructor

      public NoRecoveryActionTransactionItem(Document doc)
      {
         _doc = doc;
      }

      #endregion Constructor

      #region Methods

      public override void Undo()
      {
         //
         // This is action does not need to do anything on undo
         // or redo.
         //
      }

      public override void Redo()
      {
         //
         // This is action does not need to do anything on undo
         // or redo.
         //
      }

      internal static NoRecoveryActionTransactionItem ReadRedo(Document pDoc, BinaryReader pBR
         , ADocumentTransactionItem.DTIType type)
      {
         var item = new NoRecoveryActionTransactionItem(pDoc);
         item.ReadDataRedo(pBR, type);
         return item;
      }

      public override void ReadDataRedo(BinaryReader binaryReader, DTIType? type = null)
      {
         if (binaryReader == null) return;

         // Consumes the type code only when the caller did not pass it; no further data follows.
         if (type == null)
            binaryReader.ReadInt32();
      }

      public override void ReadDataUndo(BinaryReader binaryReader, DTIType? type = null)
      {
         ReadDataRedo(binaryReader, type);
      }

      public override void WriteData(ITransactionItemSerializer recoverTransactionItem, TransactionWriter transactionWriter)
      {
         if (transactionWriter == null) return;

         transactionWriter.Write((int)ADocumentTransactionItem.DTIType.NoRecovery);
      }

      #endregion Methods
   }
   
   /// <summary>
   /// Undo step holding a snapshot of one PDF cross-reference entry, plus the entry it replaced
   /// when there was one. On each undo or redo it hands the snapshot to the document's trailer and,
   /// unless it has been written, keeps the entry that was current before.
   /// </summary>
   public  class PDFDocumentTransactionItem : ADocumentTransactionItem
   {
      #region Methods

      internal static PDFDocumentTransactionItem ReadRedo(Document pDoc, BinaryReader pBR, DTIType type)
      {
         var item = new PDFDocumentTransactionItem(pDoc);
         item.ReadDataRedo(pBR, type);
         return item;
      }

      #endregion Methods
      #region Member data
      Document m_oDoc;
      PDFTypes.PDFXRef m_oXRef;
      PDFTypes.PDFXRef m_oXRefOld;
      DTIType m_eType;
      /// <summary>
      /// Set by WriteData; once it is non-null, the snapshots exist only in the written record and
      /// are reloaded through this serializer before each undo or redo.
      /// </summary>
      ITransactionItemSerializer m_oTransItemRecovery;
      #endregion

      #region Instance Operations

      private PDFDocumentTransactionItem(Document pDoc)
      {
         m_oTransItemRecovery = null;
         m_oDoc = pDoc;
         m_oXRef = null;
         m_oXRefOld = null;
         m_eType = DTIType.Add;
      }

      internal PDFDocumentTransactionItem(Document pDoc, PDFTypes.PDFXRef pXRef,
                  PDFTypes.PDFXRef pPDFXRefOld, DTIType pType)
      {
         m_oTransItemRecovery = null;
         m_oDoc = pDoc;
         // The new entry is cloned against the document so later changes to it do not alter the
         // snapshot; a null previous entry stays null.
         m_oXRef = pXRef.TryClone(pDoc);
         m_oXRefOld = pPDFXRefOld != null ? (pPDFXRefOld.Clone() as DradeZa.PDFTypes.PDFXRef) : null;
         m_eType = pType;
      }

      /// <summary>
      /// Only Add items take the newer entry; an Edit item keeps its first snapshot. A null entry
      /// changes nothing, and the method returns false in every case.
      /// </summary>
      internal bool AddReplace(Document pDoc, PDFTypes.PDFXRef pXRef)
      {
         if (pXRef != null)
            if (m_eType == DTIType.Add)
               m_oXRef = pXRef.TryClone(pDoc);
         return false;
      }

      public override void Undo()
      {
         LoadUndo();

         // The document's entry is captured before the trailer changes so that it can become the
         // snapshot afterwards; m_oXRef must be non-null here, which for written items depends on
         // LoadUndo.
         var currentXRef = m_oDoc.GetXRef(m_oXRef.Index);

         // Add items are reversed using both the snapshot and the replaced entry, while Edit items
         // only pass the snapshot to the trailer; any other type value leaves the trailer
         // untouched.
         switch (m_eType)
         {
            case DTIType.Add:
               m_oDoc.Trailer.UndoAdd(m_oXRef, m_oXRefOld);
               break;
            case DTIType.Edit:
               m_oDoc.Trailer.Edit(null, m_oXRef, false);
               break;
         }

         //
         // FreeXRefs returns false when not loading from disk.
         // To save, keep the current version around if the underlying
         // content has changed. There could be issues here, but we will
         // get ourselves in trouble removing all of it.
         //
         if (!this.FreeXRefs())
         {
            if (null != currentXRef)
               m_oXRef = currentXRef.Clone() as DradeZa.PDFTypes.PDFXRef;
         }
      }

      public override void Redo()
      {
         LoadRedo();

         // Same exchange as Undo, but always as an edit: if the snapshot is A and the document
         // holds B, A goes to the trailer and an unwritten item keeps a clone of B for the next
         // Undo.
         var currentXRef = m_oDoc.GetXRef(m_oXRef.Index);

         m_oDoc.Trailer.Edit(null, m_oXRef, false);

         //
         // FreeXRefs returns false when not loading from disk.
         // To save, keep the current version around if the underlying
         // content has changed. There could be issues here, but we will
         // get ourselves in trouble removing all of it.
         //
         if (!this.FreeXRefs())
         {
            if (null != currentXRef)
               m_oXRef = currentXRef.Clone() as DradeZa.PDFTypes.PDFXRef;
         }
      }

      public override string ToString()
      {
         StringBuilder sb = new StringBuilder();
         sb.Append(m_eType.ToString());
         sb.Append(" : ");
         if (m_oXRef != null)
         {
            sb.Append(m_oXRef.Index);
            sb.Append("-");
            sb.Append(m_oXRef.Generation);
            PDFTypes.PDFObject pobj = m_oXRef.GetObject();
            if (pobj != null)
            {
               sb.Append(pobj.ToFormatedPDFString(2, true));
               if (pobj is PDFTypes.PDFStream)
               {
                  // For stream objects the decompressed content is appended as well, which can
                  // make the text large.
                  Stream strm = (pobj as PDFTypes.PDFStream).DeCompress(m_oDoc);
                  sb.Append(PDFUtil.StreamToString(strm));
               }
            }
         }
         else
         {
            sb.Append("Not loaded");
         }
         sb.Append("\r\n");
         return sb.ToString();
      }

      #endregion

      #region Methods

      internal PDFTypes.PDFXRef PDFXRef
      {
         get { return m_oXRef; }
      }

      /// <summary>
      /// Redo keeps the first entry, which is the document's state when the record was written, and
      /// skips the second; the third entry is the replaced one. The second entry is still parsed so
      /// that the reader ends up at the end of the record.
      /// </summary>
      public override void ReadDataRedo(BinaryReader pBR, DTIType? type = null)
      {
         if (pBR != null)
         {
            m_eType = type != null ? (DTIType)type : (DTIType)pBR.ReadInt32();

            bool bNewFromObj = pBR.ReadBoolean();
            bool bNewToObj = pBR.ReadBoolean();
            bool bOldObj = pBR.ReadBoolean();

            if (bNewFromObj)
               m_oXRef = new global::DradeZa.PDFTypes.PDFXRef(pBR);

            if (bNewToObj)
               new global::DradeZa.PDFTypes.PDFXRef(pBR);
             
            if (bOldObj)
               m_oXRefOld = new global::DradeZa.PDFTypes.PDFXRef(pBR);
         }
      }

      /// <summary>
      /// Undo keeps the second entry, which is the snapshot the item held when written, and skips
      /// the first: the mirror image of ReadDataRedo.
      /// </summary>
      public override void ReadDataUndo(BinaryReader pBR, DTIType? type = null)
      {
         if (pBR != null)
         {
            m_eType = type != null ? (DTIType)type : (DTIType)pBR.ReadInt32();

            bool bNewFromObj = pBR.ReadBoolean();
            bool bNewToObj = pBR.ReadBoolean();
            bool bOldObj = pBR.ReadBoolean();

            if (bNewFromObj)
               new global::DradeZa.PDFTypes.PDFXRef(pBR);

            if (bNewToObj)
               m_oXRef = new global::DradeZa.PDFTypes.PDFXRef(pBR);

            if (bOldObj)
               m_oXRefOld = new global::DradeZa.PDFTypes.PDFXRef(pBR);
         }
      }

      /// <summary>
      /// Record layout: int type, then three flags saying which of the document's current entry,
      /// the snapshot and the replaced entry follow, then those entries in that order. Afterwards
      /// the in-memory snapshots are dropped and the serializer is kept for reloading.
      /// </summary>
      public override void WriteData(ITransactionItemSerializer pRecoverTransItem, TransactionWriter pBW)
      {
         if (pBW != null)
         {
            // m_oXRef must be non-null here; the document's entry for its index is cloned so that
            // later edits do not alter what gets written.
            PDFTypes.PDFXRef ptrFromDisk = m_oDoc.GetXRef(m_oXRef.Index);
            if (ptrFromDisk != null)
               ptrFromDisk = ptrFromDisk.Clone() as DradeZa.PDFTypes.PDFXRef;

            pBW.Write((int)m_eType);
            pBW.Write(ptrFromDisk != null);
            pBW.Write(m_oXRef != null);
            pBW.Write(m_oXRefOld != null);
            if (ptrFromDisk != null)
               ptrFromDisk.WriteData(pBW);
            if (m_oXRef != null)
               m_oXRef.WriteData(pBW);
            if (m_oXRefOld != null)
               m_oXRefOld.WriteData(pBW);

            // Storing the serializer before FreeXRefs makes that call return true, so both
            // snapshots are released at once.
            m_oTransItemRecovery = pRecoverTransItem;
            FreeXRefs();
         }
      }

      /// <summary>
      /// Reloading is left to the serializer; without one, the in-memory snapshots are used as they
      /// are.
      /// </summary>
      private void LoadUndo()
      {
         if (m_oTransItemRecovery != null)
            m_oTransItemRecovery.ReadDataUndo();
      }

      private void LoadRedo()
      {
         if (m_oTransItemRecovery != null)
            m_oTransItemRecovery.ReadDataRedo();
      }

      /// <summary>
      /// Only for items that have been written does it drop both snapshots and return true;
      /// otherwise nothing changes, and the false result tells Undo and Redo to keep the entry they
      /// captured.
      /// </summary>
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
   }
}
