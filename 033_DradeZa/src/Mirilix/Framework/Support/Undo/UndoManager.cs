using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.CoreInterface;
using DradeZa.Annotations;
using Mirilix.Framework.View;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Framework.Support.Undo.Recovery;

namespace Mirilix.Framework.Support.Undo
{
    /// <summary>
    /// Keeps one UndoDocument per open Document, created on open or new and removed on close; every
    /// undo query, action and menu build looks the document up here and answers false or an empty
    /// menu when it is absent.
    /// </summary>
    public class UndoManager
    {
        #region Member Variables
        private Dictionary<Document, UndoDocument> _pUndoDocs;
        private RecoverManager _recoverManager;
        private DocumentTransaction _newDocTrans;// Keep track of a new document transaction.  It's hard to know when a new document is open as a tab, so this can't be passed through to the document context
        #endregion

        #region Constructor
        public UndoManager()
        {
            _pUndoDocs = new Dictionary<Document, UndoDocument>();
            _recoverManager = null;

            // Subscribes to the document events that feed the undo records
            Documents docs = Redline.Core.Documents;
            docs.OnAnnotationBeforeAdd += new HandlerPage(OnAnnotationBeforeAdd);
            docs.OnAnnotationAddCancel += new HandlerAnnotation(OnAnnotationAddCancel);
            docs.OnAnnotationAdd += new HandlerAnnotation(OnAnnotationAdd);
            docs.OnAnnotationBeforeDelete += new HandlerAnnotation(OnAnnotationBeforeDelete);
            docs.OnAnnotationDelete += new HandlerAnnotation(OnAnnotationDelete);
            docs.OnAnnotationBeforeUpdate += new HandlerAnnotation(OnAnnotationBeforeUpdate);
            docs.OnAnnotationUpdate += new HandlerAnnotation(OnAnnotationUpdate);
            docs.OnFormFieldBeforeUpdate += new HandlerDocumentStringBool(OnFormFieldBeforeUpdate);
            docs.OnFormFieldUpdate += new HandlerDocumentString(OnFormFieldUpdate);
            docs.OnDocTransEnd += new HandlerDocumentTransaction(OnDocTransEnd);
            docs.OnDocOpen += new HandlerDocumentBool(OnDocOpen);
            docs.OnDocClose += new HandlerDocument(OnDocClose);
            docs.OnDocSaved += new HandlerDocument(OnDocSaved);
        }
        #endregion

        #region RecoverManager
        /// <summary>
        /// Enables recovery management
        /// </summary>
        public void RecoverFileSystemInitialize(bool pPrimary)
        {
            // When the preference is off the manager stays null, so AddDocument,
            // CheckRecoveryDialog and the close handler all do nothing.
            if (PreferenceKeg.DocumentRecovery)
            {
                // Creates the recover manager
                _recoverManager = new RecoverManager(this, pPrimary);

                // Checks for documents that haven't been recovered
                _recoverManager.CheckLastFilesHave();

                // Hooked only when recovery is enabled, so recovery files are cleared when the
                // application closes.
                Redline.Core.OnRedlineClosing += new Handler(RecoverFileSystemClose);
            }
            else
                _recoverManager = null;
        }

        /// <summary>
        /// Displays the recovery file dialog if needed
        /// </summary>
        public void CheckRecoveryDialog()
        {
            if (PreferenceKeg.DocumentRecovery && _recoverManager != null)
                _recoverManager.CheckRecoveryDialog();
        }

        /// <summary>
        /// Disables the recover manager - removes the recovery files for all recovered documents
        /// </summary>
        private void RecoverFileSystemClose()
        {
            if (_recoverManager != null)
                _recoverManager.ClearAllRecovery();
        }
        #endregion

        #region Document Events

        /// <summary>
        /// Creates a new undo buffer for a new document
        /// </summary>
        internal void OnDocNew(Document pDoc)
        {
            try
            {
                UndoDocument pNewDocument = new UndoDocument(pDoc);
                // The indexer overwrites an existing entry for the same document instead of
                // throwing as Add would.
                _pUndoDocs[pDoc] = pNewDocument;

                // The recovery manager only exists when recovery was enabled in
                // RecoverFileSystemInitialize, so it is null-checked before every use.
                if (_recoverManager != null)
                    _recoverManager.AddDocument(pNewDocument);
            }
            catch (Exception err)
            {
                DradeZa.Util.PDFUtil.Report.Err(err);
            }
        }

        /// <summary>
        /// Create a new undo buffer for a newly opened document
        /// </summary>
        void OnDocOpen(Document pDoc, bool isdialoguseptr)
        {
            try
            {
                // Create a new undo document
                UndoDocument pNewDocument = null;
                // A document that is already tracked and not new keeps its existing history; a new
                // document always gets a fresh UndoDocument, replacing any entry stored under the
                // same key.
                if (_pUndoDocs.ContainsKey(pDoc) && !pDoc.IsNew)
                    pNewDocument = _pUndoDocs[pDoc];
                else
                {
                    pNewDocument = new UndoDocument(pDoc);
                    _pUndoDocs[pDoc] = pNewDocument;

                    if (_recoverManager != null)
                        _recoverManager.AddDocument(pNewDocument);
                }

                // Replays the parked transaction only when it belongs to this document and the
                // document is still new; OnDocTransEnd then clears _newDocTrans itself, and the
                // line after clears it in every other case so a stale transaction is never applied
                // to a later document.
                if (_newDocTrans != null && pDoc == _newDocTrans.Document && pDoc.IsNew)
                    OnDocTransEnd(pDoc, _newDocTrans);

                _newDocTrans = null;
            }
            catch (Exception err)
            {
                DradeZa.Util.PDFUtil.Report.Err(err);
            }
        }

        /// <summary>
        /// Clears all the undo buffers associated with a document that has just been saved.
        /// </summary>
        void OnDocSaved(Document pDoc)
        {
            try
            {
                UndoDocument pDocument = null;
                if (_pUndoDocs.TryGetValue(pDoc, out pDocument))
                    pDocument.Saved();

                // A forced full collection runs on every save, so its cost falls on each save.
                System.GC.Collect();    // Makes sure any bitmaps that are pending collection are forced to collect now.
            }
            catch (Exception err)
            {
                DradeZa.Util.PDFUtil.Report.Err(err);
            }
        }

        /// <summary>
        /// Disposes of all undo operations for this document
        /// </summary>
        void OnDocClose(Document pDoc)
        {
            try
            {
                UndoDocument pDocument = null;
                if (_pUndoDocs.TryGetValue(pDoc, out pDocument))
                {
                    // Close runs before Remove so the history is disposed while it is still
                    // reachable from the dictionary.
                    pDocument.Close();
                    _pUndoDocs.Remove(pDoc);
                }
            }
            catch (Exception err)
            {
                DradeZa.Util.PDFUtil.Report.Err(err);
            }
        }
        #endregion

        #region Transaction Events
        /// <summary>
        /// Occurs when a transaction end has been triggered.
        /// Finds the UndoDocument which corresponds to this PDF Document and adds the transaction to it.
        /// 
        /// Also looks for when a document is created, typically when a document is created from an empty PDF to which
        /// mark-ups are added.  The Undo manager isn't informed of new docs, so until one is informed of such an event the only way
        /// to know is by waiting for a add annotation doc transaction.
        /// </summary>
        private void OnDocTransEnd(Document pDoc, DocumentTransaction pDocTrans)
        {
            if (pDocTrans != null)
            {
                // Any pending new-document transaction is dropped as soon as another transaction
                // ends, so only the most recent one is ever held; it is only held again below when
                // the document has no undo history yet and is new.
                _newDocTrans = null;
                if (pDoc == null) return;

                UndoDocument pDocument;
                if (_pUndoDocs.TryGetValue(pDoc, out pDocument))
                {
                    // A transaction whose text starts with "*" is added and then the previous
                    // transaction is removed, so the history keeps one entry in place of two
                    // rather than growing by one.
                    if (pDocTrans.Text.StartsWith("*"))
                    {
                        // Visible set to false
                        pDocument.AddTransaction(pDocTrans);

                        // Removes the previous transaction
                        pDocument.RemoveLastTransaction();
                    }
                    else
                        pDocument.AddTransaction(pDocTrans);
                }
                else
                {
                    // A new document's first transaction can end before the document is registered
                    // here; it is parked in _newDocTrans so OnDocOpen can replay it once the
                    // UndoDocument exists.
                    if (pDoc.IsNew)
                        _newDocTrans = pDocTrans;
                }
            }
        }
        #endregion

        #region Annotation Events
        /// <summary>
        /// This is called when an annotation is about to be added.  Annotation hasn't been
        /// created yet but we need the Undo transaction recorded first, so we delay
        /// adding the annotation until after the transaction has been recorded.
        /// </summary>
        private void OnAnnotationBeforeAdd(Page pAnnot)
        {
            // Documents flagged IsTemp are skipped here and in every other handler, so they never
            // start or end undo transactions.
            if (pAnnot != null && !pAnnot.Document.IsTemp) // Disregard signature pdfs - we don't want undo for that
            {
                DocumentContext context = Redline.Core.FindDocumentContext(pAnnot.Document);
                // The page position is optional; without a document context the transaction is
                // started with a null position.
                var position = context != null ? context.GetPagePosition() : null;
                // Every Before handler starts a transaction that the matching Add, Update or
                // Delete handler ends; a start without its end, or the reverse, leaves the
                // document's transaction state unbalanced.
                pAnnot.Document.TransactionStart(Properties.Resources.StrAddMarkup, DocTransRebuildEnum.annot, position);
            }
        }

        /// <summary>
        /// This is called when an annotation add is cancelled.  Annotation will not be added
        /// therefore we cancel the pending transaction.
        /// </summary>
        private void OnAnnotationAddCancel(Annotation pAnnot)
        {
            // A cancelled add has no OnAnnotationAdd to end its transaction, so the transaction
            // opened in OnAnnotationBeforeAdd is cancelled instead.
            if (pAnnot != null && !pAnnot.Document.IsTemp)
                pAnnot.Document.TransactionCancel(true);
        }

        /// <summary>
        /// This is called when an annotation was added.  Annotation has been added therefore
        /// we close off the Undo transaction recorded and add of the annotation.
        /// </summary>
        private void OnAnnotationAdd(Annotation pAnnot)
        {
            if (pAnnot != null)
            {
                Document pDoc = pAnnot.Document;
                if (pDoc != null && !pDoc.IsTemp)
                    pDoc.TransactionEnd(Properties.Resources.StrAdd + " " + pAnnot.DisplayText, Annotation.GetImage(pAnnot));
            }
        }

        /// <summary>
        /// This is called when an annotation is about to be updated.  Annotation still is in
        /// its old state and we need the Undo transaction recorded first, so we delay
        /// updating the annotation until after the transaction has been recorded.
        /// </summary>
        private void OnAnnotationBeforeUpdate(Annotation pAnnot)
        {
            if (pAnnot != null)
            {
                Document pDoc = pAnnot.Document;
                if (pDoc != null && !pDoc.IsTemp)
                {
                    DocumentContext context = Redline.Core.FindDocumentContext(pDoc);
                    var position = context != null ? context.GetPagePosition() : null;
                    pDoc.TransactionStart(Properties.Resources.StrEdit + " " + pAnnot.DisplayText, DocTransRebuildEnum.annot, position);
                }
            }
        }

        /// <summary>
        /// This is called when an annotation was updated.  Annotation has been updated therefore
        /// we close off the Undo transaction that should have been recorded.
        /// </summary>
        private void OnAnnotationUpdate(Annotation pAnnot)
        {
            if (pAnnot != null)
            {
                Document pDoc = pAnnot.Document;
                if (pDoc != null)
                {
                    if (!pDoc.IsTemp)
                    {
                        // Finishes off the transaction that should have been started
                        pDoc.TransactionEnd();
                    }
                }
            }
        }

        /// <summary>
        /// This is called when a form field is about to be updated. We need to fetch the document and
        /// UndoDocument
        /// </summary>
        /// <param name="pDoc">PDF document of form field</param>
        /// <param name="sFieldName">Field name of form field</param>
        /// <param name="IsRichText">True if richText</param>
        private void OnFormFieldBeforeUpdate(Document pDoc, string sFieldName, bool IsRichText)
        {
            if (pDoc != null && !pDoc.IsTemp)
            {
                DocumentContext context = Redline.Core.FindDocumentContext(pDoc);
                var position = context != null ? context.GetPagePosition() : null;
                DocumentTransaction docT = pDoc.TransactionStart(sFieldName, DocTransRebuildEnum.annot, position);
                // The transaction is still started and ended for rich text, so changes stay
                // grouped, but it is marked invisible.
                docT.Visible = !IsRichText;  // Don't put in undo for RichText because it gets undone at every keystroke
            }
        }

        /// <summary>
        /// This is called when a form field was updated.  Form field has been updated therefore
        /// we close off the Undo transaction that should have been recorded.
        /// </summary>
        /// <param name="pDoc">PDF document</param>
        /// <param name="sOld">Old Value</param>
        private void OnFormFieldUpdate(Document pDoc, string sOld)
        {
            if (pDoc != null && !pDoc.IsTemp)
            {
                // The old value becomes the transaction's text only when it is non-empty;
                // otherwise the parameterless TransactionEnd is used.
                if (!string.IsNullOrEmpty(sOld))
                    pDoc.TransactionEnd(sOld, (Image)null);
                else
                    pDoc.TransactionEnd();

                // Refresh all the document canvases (in case we are in review mode and have multiple copies)
                var contexts = Redline.Core.GetDocumentContexts(pDoc);
                foreach (DocumentContext context in contexts)
                {
                    DocumentCanvas canvas = context.DocumentCanvas;
                    // A canvas is only repainted when it currently shows this context and is
                    // visible, which skips hidden or reassigned canvases.
                    if (canvas.DocumentContext == context && canvas.Visible)
                        canvas.Invalidate();
                }

                // The display refresh is queued with BeginInvoke so it runs after the current
                // event handler has returned, not inside it.
                if (pDoc == Redline.Core.ActiveDocument)
                    Redline.Core.ParentControl.BeginInvoke(new Handler(Redline.Core.RefreshDisplay));
            }
        }

        /// <summary>
        /// This is called when an annotation is about to be deleted.  Annotation still is
        /// intact and we need the Undo transaction recorded first, so we delay
        /// deleting the annotation until after the transaction has been recorded.
        /// </summary>
        private void OnAnnotationBeforeDelete(Annotation pAnnot)
        {
            if (pAnnot != null)
            {
                Document pDoc = pAnnot.Document;
                if (pDoc != null && !pDoc.IsTemp)
                {
                    DocumentContext context = Redline.Core.FindDocumentContext(pDoc);
                    var position = context != null ? context.GetPagePosition() : null;
                    pDoc.TransactionStart(Properties.Resources.StrDelete + " " + pAnnot.DisplayText, DocTransRebuildEnum.annot, position);
                }
            }
        }

        /// <summary>
        /// This is called when an annotation was deleted.  Annotation has been deleted
        /// therefore we close off the Undo transaction recorded and delete of the annotation.
        /// </summary>
        private void OnAnnotationDelete(Annotation pAnnot)
        {
            if (pAnnot != null)
            {
                Document pDoc = pAnnot.Document;

                if (pDoc != null)
                {
                    if (!pDoc.IsTemp)
                    {
                        // Finishes off the transaction that should have been started
                        pDoc.TransactionEnd();
                    }
                }
            }
        }
        #endregion

        #region Undo Interface
        /// <summary>
        /// Gets the active rich text editor, or null if no editor is open.
        /// </summary>
        RichTextEditor ActiveEditor
        {
            get
            {
                // Returns null when the core is not set up, so CanUndo and CanRedo fall through to
                // the document checks.
                if (Redline.Core == null)
                    return null;
                return Redline.Core.RichTextManager.ActiveEditor;
            }
        }

        /// <summary>
        /// Can the current Document be Undone, or does it have updates to be saved to disk?
        /// </summary>
        public bool CanUndo()
        {
            return CanUndo(Redline.Core.ActiveDocument);
        }

        /// <summary>
        /// Can the Document be Undone, or does it have updates to be saved to disk?
        /// </summary>
        public bool CanUndo(Document pDocument)
        {
            // Precedence is the same for every query and action: an active rich text editor first,
            // then an interaction that intercepts undo and redo, then the document's own history.
            RichTextEditor pRichText = this.ActiveEditor;
            if (pRichText != null)
                return pRichText.CanUndo;

            if (pDocument != null)
            {
                AInteraction interaction = Redline.Core.InputManager.CurrentInteraction;
                if (interaction.InterceptsUndoRedo)
                {
                    // Any answer other than Yes or No falls through to the document checks below.
                    switch (interaction.CanUndo)
                    {
                        case AInteraction.UndoRedoRetVal.Yes:
                            return true;
                        case AInteraction.UndoRedoRetVal.No:
                            return false;
                    }
                }

                // A clean document reports no undo even if it still has history; CanRedo has no
                // such check, so redo can still be offered after a save.
                if (!pDocument.IsDirty)
                    return false;

                UndoDocument pUndo = null;
                if (_pUndoDocs.TryGetValue(pDocument, out pUndo))
                    return pUndo.HasUndo();
            }
            return false;
        }

        /// <summary>
        /// Can the current Document be Redone?
        /// </summary>
        public bool CanRedo()
        {
            return CanRedo(Redline.Core.ActiveDocument);
        }

        /// <summary>
        /// Can the Document be Redone?
        /// </summary>
        public bool CanRedo(Document pDocument)
        {
            RichTextEditor pRichText = this.ActiveEditor;
            if (pRichText != null)
                return pRichText.CanRedo;

            if (pDocument != null)
            {

                AInteraction interaction = Redline.Core.InputManager.CurrentInteraction;
                if (interaction.InterceptsUndoRedo)
                {
                    switch (interaction.CanRedo)
                    {
                        case AInteraction.UndoRedoRetVal.Yes:
                            return true;
                        case AInteraction.UndoRedoRetVal.No:
                            return false;
                    }
                }

                UndoDocument pUndo = null;
                if (_pUndoDocs.TryGetValue(pDocument, out pUndo))
                    return pUndo.HasRedo();
            }
            return false;
        }

        /// <summary>
        /// Undo a transaction on the current Document
        /// </summary>
        public bool Undo()
        {
            return this.Undo(Redline.Core.ActiveDocument);
        }

        /// <summary>
        /// Undo a transaction
        /// </summary>
        public bool Undo(Document pDoc)
        {
            // If the richtext editor is active, it handles the undo
            RichTextEditor pRich = Redline.Core.RichTextManager.ActiveEditor;
            if (pRich != null)
                return pRich.Undo();

            // If the current interaction intercepts the undo, it handles it
            if (Redline.Core.InputManager.CurrentInteraction.InterceptUndo())
                return true;

            UndoDocument pUndo;
            // pDoc is used directly as the key; the parameterless overloads pass the active
            // document straight through, which is null when no document is open.
            if (pDoc != null && _pUndoDocs.TryGetValue(pDoc, out pUndo))
            {
                return pUndo.Undo();
            }

            return false; // no undo doc for this document
        }

        /// <summary>
        /// Redo a transaction on the current Document
        /// </summary>
        public bool Redo()
        {
            return Redo(Redline.Core.ActiveDocument);
        }

        /// <summary>
        /// Redo a transaction
        /// </summary>
        public bool Redo(Document pDoc)
        {
            // If the richtext editor is active, it handles the redo
            RichTextEditor pRich = Redline.Core.RichTextManager.ActiveEditor;
            if (pRich != null)
                return pRich.Redo();

            // If the current interaction intercepts the redo, it handles it
            if (Redline.Core.InputManager.CurrentInteraction.InterceptRedo())
                return true;

            UndoDocument pUndo;
            if (pDoc != null && _pUndoDocs.TryGetValue(pDoc, out pUndo))
                return pUndo.Redo();

            return false; // no undo doc for this document
        }

        /// <summary>
        /// Empty out the item's DropDownList and populate it with the
        /// Undo stack for the specified Document pDoc
        /// </summary>
        public void BuildUndoMenuItems(Document pDoc, ToolStripSplitButton pToolStripButton)
        {
            if (pToolStripButton == null || pDoc == null)
                return;

            // If the richtext editor is active or the current interaction intercepts undo, the list stays empty
            RichTextEditor pRich = Redline.Core.RichTextManager.ActiveEditor;
            // While an editor or intercepting interaction owns undo, the drop-down is emptied so
            // it cannot offer document history that would bypass it.
            if (pRich != null || Redline.Core.InputManager.CurrentInteraction.InterceptsUndoRedo)
            {
                pToolStripButton.DropDownItems.Clear();
            }
            else
            {
                UndoDocument pUndo;
                if (_pUndoDocs.TryGetValue(pDoc, out pUndo))
                {
                    pUndo.Undo(pToolStripButton);
                }
                else if (pToolStripButton.DropDownItems != null)
                {
                    // No history for the current open document - empty the buttons dropdown menu
                    pToolStripButton.DropDownItems.Clear();
                }
            }

            // save the document in the tag property so we know whose populated
            pToolStripButton.Tag = pDoc;
        }

        /// <summary>
        /// Empty out the item's DropDownList and populate it with the
        /// Redo stack for the specified Document pDoc
        /// </summary>
        /// <param name="pDoc">document</param>
        /// <param name="pToolStripButton">toolstripbutton</param>
        public void BuildRedoMenuItems(Document pDoc, ToolStripSplitButton pToolStripButton)
        {
            if (pToolStripButton == null || pDoc == null)
                return;

            // If the richtext editor is active or the current interaction intercepts redo, the list stays empty
            RichTextEditor pRich = Redline.Core.RichTextManager.ActiveEditor;
            if (pRich != null || Redline.Core.InputManager.CurrentInteraction.InterceptsUndoRedo)
            {
                pToolStripButton.DropDownItems.Clear();
            }
            else
            {
                UndoDocument pUndo;
                if (_pUndoDocs.TryGetValue(pDoc, out pUndo))
                {
                    pUndo.Redo(pToolStripButton);
                }
                else if (pToolStripButton.DropDownItems != null)
                {
                    // No history for the current open document - empty the buttons dropdown menu
                    pToolStripButton.DropDownItems.Clear();
                }
            }

            // save the document in the tag property so we know whose populated
            pToolStripButton.Tag = pDoc;
        }
        #endregion

        #region Recovery
        /// <summary>
        /// Drops the most recent transaction from the document's history; does nothing for an
        /// untracked document.
        /// </summary>
        internal void RemoveRecovery(Document pDoc)
        {
            UndoDocument pUndoDoc;
            if (_pUndoDocs.TryGetValue(pDoc, out pUndoDoc))
                pUndoDoc.RemoveLastTransaction();
        }
        #endregion
    }
}
