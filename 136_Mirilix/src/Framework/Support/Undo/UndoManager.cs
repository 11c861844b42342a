/*
 * Keeps one UndoDocument per open document and turns annotation and form-field edits into document
 * transactions that those UndoDocuments record. The constructor subscribes to the shared document
 * events: each before-add, before-update, before-delete and form-field before-update handler
 * starts a transaction, the matching after-handler ends it, and pDocTrapTxnEnd appends the ended
 * transaction to that document's UndoDocument. UndoDocuments are created on open or by Add,
 * cleared on save, expiry or remote markup load, and destroyed on close. Undo and redo queries and
 * commands go first to an active rich-text editor, then to an input interaction that intercepts
 * them, and only then to the document's UndoDocument. When the recovery preference is on, a
 * RecoverManager is associated with each UndoDocument created after it exists.
 */
namespace Mirilix.Framework.Support.Undo
{
	using Mirilix.Framework.Support.Annotations.RichText;
	using Mirilix.Framework.Support.Undo.Recovery;
	using Mirilix.Framework.View;
	using Mirilix.Framework.View.Input;
	using DradeZa;
	using DradeZa.Annotations;
	using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
	using DradeZa.Remote;
	using DradeZa.Util;
	using DradeZa.PDFGraphicsWin.GDI;
	using Properties;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using Gei = Framework.Support.Annotations.AnnotationImages;

	public class UndoManager
	{
		/// <summary>
		/// One entry per registered document. Every lookup uses TryGetValue, so a document without
		/// an entry yields false or no action rather than an exception.
		/// </summary>
		private Dictionary<DradeZa.Document, UndoDocument> m_pDictionary = new Dictionary<DradeZa.Document, UndoDocument>();

		/// <summary>
		/// Stays null unless RecoverFileSystemInitialize runs with the DocumentRecovery preference
		/// on, so every use is guarded by a null check.
		/// </summary>
		private RecoverManager m_pRecover = null;

		/// <summary>Current in progress document-wide transaction being recorded within an UndoDocument (i.e. doc.TransactionStart("transaction name")</summary>
		private DocumentTransaction m_pDocTxn;

		/// <summary>
		/// Reads Redline.Core.Documents, so the core must exist before this manager is constructed.
		/// </summary>
		public UndoManager()
		{
			DradeZa.Documents pDocs = Redline.Core.Documents;
			pDocs.OnAnnotationBeforeAdd += pDocTrapAdd;
			pDocs.OnAnnotationAddCancel += pDocTrapAddCancel;
			pDocs.OnAnnotationAdd += pDocTrapAdded;
			pDocs.OnAnnotationBeforeDelete += pDocTrapDelete;
			pDocs.OnAnnotationDelete += pDocTrapDeleted;
			pDocs.OnAnnotationBeforeUpdate += pDocTrapBeforeUpdate;
			pDocs.OnAnnotationUpdate += pDocTrapUpdated;
			pDocs.OnFormFieldBeforeUpdate += pDocTrapFormFieldBeforeUpdate;
			pDocs.OnFormFieldUpdate += pDocTrapFormFieldUpdate;
			pDocs.OnDocTransEnd += pDocTrapTxnEnd;
			pDocs.OnDocTransErrorDetected += pDocTrapDocTransErrorDetected;
			pDocs.OnDocOpen += pDocTrapDocOpen;
			pDocs.OnDocClose += pDocTrapDocClosed;
			pDocs.OnDocSaved += pDocTrapDocSaved;
			pDocs.OnRemoteDocumentMarkupLoadComplete += pDocs_OnRemoteDocumentMarkupLoadComplete;
			pDocs.OnDocumentExpired += PDocs_OnDocumentExpired;
		}
		#region Pdf doc event trapping

		void pDocs_OnRemoteDocumentMarkupLoadComplete(ARemoteDocument rdoc)
		{
			// A null remote document, or one without a loaded Document, is ignored. Otherwise the
			// recent undo history is cleared before the display refreshes.
			if (rdoc != null && rdoc.Document != null)
			{
				ClearRecentUndoHistory(rdoc.Document);
				Redline.Core.RefreshDisplay();
			}
		}

		private void pDocTrapDocTransErrorDetected(Document doc)
		{
			// Reports only for documents in the core's own Documents collection. The stack trace
			// is logged so the caller that edited outside a transaction can be found.
			if (Redline.Core != null && Redline.Core.Documents == doc.Documents)
			{
				PDFUtil.Report.MsgSilent("Edit Without Transaction!");
				StackTrace st = new StackTrace();
				PDFUtil.Report.MsgSilent(st.ToString());
			}
		}

		private void PDocs_OnDocumentExpired(Document pDoc)
		{
			if (pDoc != null)
				ClearRecentUndoHistory(pDoc);
		}

		#region Recovery

		public void RecoverFileSystemInitialize(bool pPrimary)
		{
			// With recovery disabled the manager is set back to null, and no closing handler is
			// added.
			if (DradeZa.APreferences.Keg.DocumentRecovery)
			{
				m_pRecover = new RecoverManager(this, pPrimary);
				m_pRecover.Initialize();
				Redline.Core.OnRedlineClosing += OnRedlineClosing;
			}
			else
				m_pRecover = null;
		}

		public void CheckRecoveryDialog()
		{
			if (DradeZa.APreferences.Keg.DocumentRecovery && m_pRecover != null)
				m_pRecover.CheckRecoveryDialog();
		}

		private void OnRedlineClosing() { if (m_pRecover != null) m_pRecover.Terminate(); }

		#endregion Recovery

		/// <summary>
		/// The indexer replaces any existing entry, so calling Add for a registered document
		/// discards its undo history. Exceptions are reported, not rethrown.
		/// </summary>
		internal void Add(DradeZa.Document pDoc)
		{
			try
			{
				UndoDocument docUndo = new UndoDocument(pDoc);
				m_pDictionary[pDoc] = docUndo;
				if (m_pRecover != null)
					m_pRecover.AssociateRecoverDocumentWriterDocument(docUndo);
			}
			catch (Exception e) { PDFUtil.Report.Err(e); }
		}

		private void pDocTrapDocOpen(Document pDoc, bool pRemote)
		{
			try
			{
				UndoDocument docUndo;
				// An existing UndoDocument is reused only for a document that is not new. A new
				// document always gets a fresh one, even if Add already registered it.
				if (m_pDictionary.ContainsKey(pDoc) && !pDoc.IsNew)
					docUndo = m_pDictionary[pDoc];
				else
				{
					docUndo = new UndoDocument(pDoc);
					m_pDictionary[pDoc] = docUndo;
					if (m_pRecover != null)
						m_pRecover.AssociateRecoverDocumentWriterDocument(docUndo);
				}
				// Record the pending transaction of a new doc once it is opened
				if (m_pDocTxn != null && pDoc == m_pDocTxn.Document && pDoc.IsNew)
					pDocTrapTxnEnd(pDoc, m_pDocTxn);

				// Cleared on every open, so a transaction parked for a different document is
				// dropped here.
				m_pDocTxn = null;
			}
			catch (Exception e) { PDFUtil.Report.Err(e); }
		}

		private void pDocTrapDocSaved(Document pDoc)
		{
			try
			{
				UndoDocument docUndo;
				if (m_pDictionary.TryGetValue(pDoc, out docUndo))
					docUndo.ClearUndoLog();
				GC.Collect();
			}
			catch (Exception e) { PDFUtil.Report.Err(e); }
		}

		private void pDocTrapDocClosed(Document pDoc)
		{
			try
			{
				UndoDocument docUndo;
				// Destroy runs before removal so the UndoDocument is released while it is still
				// reachable through the dictionary.
				if (m_pDictionary.TryGetValue(pDoc, out docUndo))
				{
					docUndo.Destroy();
					m_pDictionary.Remove(pDoc);
				}
			}
			catch (Exception e) { PDFUtil.Report.Err(e); }
		}

		private void pDocTrapTxnEnd(Document pDoc, DocumentTransaction txn)
		{
			if (txn != null)
			{
				// Cleared before the null-document return, so an ended transaction never stays
				// parked unless the new-document branch below sets it again.
				m_pDocTxn = null; // TransactionEnd has occurred, so transaction has completed

				if (pDoc == null)
					return;
				UndoDocument docUndo;
				if (m_pDictionary.TryGetValue(pDoc, out docUndo))
				{
					// A text such as "*Load" marks a no-mod transaction. It is still added, and
					// then Clear is called on the UndoDocument.
					if (txn.Text.StartsWith("*")) // transaction flagged as a no-mod txn
					{
						docUndo.AddTransaction(txn);
						docUndo.Clear();
					}
					else
						docUndo.AddTransaction(txn);
				}
				else if (pDoc.IsNew)
					m_pDocTxn = txn;
			}
		}

		private void pDocTrapAdd(Page pPage)
		{
			// Temporary documents are skipped, and pDocTrapAdded and pDocTrapAddCancel skip them
			// too, so no half-open transaction is left on them.
			if (pPage != null && !pPage.Document.IsTemp)
			{
				//Create Transaction
				DocumentContext docContext = Redline.Core.FindDocumentContext(pPage.Document);
				// The page position is null when the document has no context, and it is passed to
				// TransactionStart as null.
				DocumentContext.PagePosition pos = docContext?.GetPagePosition();
				pPage.Document.TransactionStart(Resources.StrAddMarkup, DocTransRebuildEnum.annot, pos);
			}
		}

		private void pDocTrapAddCancel(Annotation pAnnot)
		{
			if (pAnnot != null && !pAnnot.Document.IsTemp)
			{
				// Cancels the transaction started in pDocTrapAdd when the add is abandoned.
				pAnnot.Document.TransactionCancel(true);
			}
		}

		private void pDocTrapAdded(Annotation pAnnot)
		{
			if (pAnnot != null)
			{
				Document doc = pAnnot.Document;
				if (doc != null && !doc.IsTemp)
				{
					// Ends the add transaction with a display name built from the annotation text
					// and with the annotation type as a second argument.
					doc.TransactionEnd(String.Format(Resources.StrAddX, pAnnot.DisplayText), pAnnot.TYPE.ToString());
				}
			}
		}

		private void pDocTrapBeforeUpdate(Annotation pAnnot)
		{
			if (pAnnot != null)
			{
				Document doc = pAnnot.Document;
				if (doc != null && !doc.IsTemp)
				{
					DocumentContext docContext = Redline.Core.FindDocumentContext(doc);
					DocumentContext.PagePosition pos = docContext?.GetPagePosition();
					// Paired with pDocTrapUpdated, which ends this transaction without a new name,
					// so the "edit" text given here is the one that stays.
					doc.TransactionStart(String.Format(Resources.StrEditX, pAnnot.DisplayText), DocTransRebuildEnum.annot, pos);
				}
			}
		}

		private void pDocTrapUpdated(Annotation pAnnot)
		{
			if (pAnnot != null)
			{
				Document doc = pAnnot.Document;
				if (doc != null && !doc.IsTemp)
				{
					doc.TransactionEnd();
				}
			}
		}

		private void pDocTrapFormFieldBeforeUpdate(Document doc, string fieldName, bool multiline)
		{
			if (doc != null && !doc.IsTemp)
			{
				DocumentContext docContext = Redline.Core.FindDocumentContext(doc);
				DocumentContext.PagePosition pos = docContext?.GetPagePosition();
				// Multiline field edits get a transaction whose Visible flag is false; single-line
				// edits keep it true.
				DocumentTransaction txn = doc.TransactionStart(fieldName, DocTransRebuildEnum.annot, pos);
				txn.Visible = !multiline;
			}
		}

		private void pDocTrapFormFieldUpdate(Document doc, string fieldName)
		{
			if (doc != null && !doc.IsTemp)
			{
				// A non-empty field name is passed again as the transaction text when it ends;
				// otherwise the plain TransactionEnd overload is used.
				if (!String.IsNullOrEmpty(fieldName))
					doc.TransactionEnd(fieldName, null);
				else
					doc.TransactionEnd();

				var docContexts = Redline.Core.GetDocumentContexts(doc);
				foreach (var docContext in docContexts)
				{
					var docCanvas = docContext.DocumentCanvas;
					// A canvas is repainted only while it still shows this context and is visible,
					// so hidden or reassigned canvases are skipped.
					if (docCanvas.DocumentContext == docContext && docCanvas.Visible)
						docCanvas.Invalidate();
				}

				if (doc == Redline.Core.ActiveDocument)
					Redline.Core.GetInvoker().BeginInvoke(new Handler(Redline.Core.RefreshDisplay), null);
			}
		}

		private void pDocTrapDelete(Annotation pAnnot)
		{
			if (pAnnot != null)
			{
				Document doc = pAnnot.Document;
				if (doc != null && !doc.IsTemp)
				{
					DocumentContext dc = Redline.Core.FindDocumentContext(doc);
					DocumentContext.PagePosition pos = dc?.GetPagePosition();
					doc.TransactionStart(String.Format(Resources.StrDeleteX, pAnnot.DisplayText), DocTransRebuildEnum.annot, pos);
				}
			}
		}

		private void pDocTrapDeleted(Annotation pAnnot)
		{
			if (pAnnot != null)
			{
				Document doc = pAnnot.Document;
				if (doc != null && !doc.IsTemp)
				{
					doc.TransactionEnd();
				}
			}
		}
		#endregion
		private Mirilix.Framework.Support.Annotations.RichText.RichTextEditor ActiveEditor
		{
			// Null when the core is absent or the active editor is not a RichTextEditor. A
			// non-null result takes over all undo and redo handling below.
			get
			{
				if (Redline.Core == null)
					return null;
				return Redline.Core.EditTextManager.ActiveEditor as RichTextEditor; // May be null
			}
		}

		public bool CanUndo()
		{
			return this.CanUndo(Redline.Core.ActiveDocument);
		}

		/// <summary>
		/// Checks in order: the rich-text editor, then an intercepting interaction answering Yes or
		/// No, then the document. Default falls through to the document checks.
		/// </summary>
		public bool CanUndo(Document pDocument)
		{
			var editor = ActiveEditor;

			if (editor != null)
				return editor.CanUndo;

			if (pDocument != null)
			{
				// modification to accommodate undo/redo button in ribbon menu during markup move/resize op.
				var interaction = Redline.Core.InputManager.CurrentInteraction;
				if (interaction.InterceptsUndoRedo)
				{
					switch (interaction.CanUndo)
					{
						case AInteraction.UndoRedoRetVal.Yes:
							return true;
						case AInteraction.UndoRedoRetVal.No:
							return false;
						case AInteraction.UndoRedoRetVal.Default:
						default:
							break;
					}
				}

				// A document that is not dirty reports no undo even when its UndoDocument holds
				// steps.
				if (!pDocument.IsDirty)
					return false;

				UndoDocument back;

				if (m_pDictionary.TryGetValue(pDocument, out back))
				{
					return back.CanUndo;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether the document's undo history holds any step (the undo history menu lists them).
		/// </summary>
		public bool HasUndoItems(Document pDocument)
		{
			UndoDocument back;
			return pDocument != null && m_pDictionary.TryGetValue(pDocument, out back) && back.UndoCount > 0;
		}

		public bool CanRedo()
		{
			return this.CanRedo(Redline.Core.ActiveDocument);
		}

		/// <summary>
		/// Same precedence as CanUndo but without the dirty check, so a clean document can still
		/// report redo from its history.
		/// </summary>
		public bool CanRedo(Document pDocument)
		{
			var editor = ActiveEditor;

			if (editor != null)
				return editor.CanRedo;

			if (pDocument != null)
			{
				// modification to accommodate undo/redo button in ribbon menu during markup move/resize op.
				var interaction = Redline.Core.InputManager.CurrentInteraction;
				if (interaction.InterceptsUndoRedo)
				{
					switch (interaction.CanRedo)
					{
						case AInteraction.UndoRedoRetVal.Yes:
							return true;
						case AInteraction.UndoRedoRetVal.No:
							return false;
						case AInteraction.UndoRedoRetVal.Default:
						default:
							break;
					}
				}

				UndoDocument back;

				if (m_pDictionary.TryGetValue(pDocument, out back))
				{
					return back.CanRedo;
				}
			}
			return false;
		}

		public bool Undo()
		{
			return Undo(Redline.Core.ActiveDocument);
		}

		public bool Undo(Document pDoc)
		{
			var editor = ActiveEditor;

			if (editor != null)
				return editor.Undo();

			// modification to accommodate undo/redo button in ribbon menu during markup move/resize op.
			var interception = Redline.Core.InputManager.CurrentInteraction.InterceptUndo();
			if (interception) return interception;

			UndoDocument doc;
			return pDoc != null && m_pDictionary.TryGetValue(pDoc, out doc) && doc.Undo();
		}

		public bool Redo()
		{
			return this.Redo(Redline.Core.ActiveDocument);
		}

		public bool Redo(Document pDoc)
		{
			var editor = ActiveEditor;
			if (editor != null)
				return editor.Redo();

			// A false interception result falls through to the document's redo history, as in
			// Undo.
			var interception = Redline.Core.InputManager.CurrentInteraction.InterceptRedo();
			if (interception) return interception;

			UndoDocument doc;
			return pDoc != null && m_pDictionary.TryGetValue(pDoc, out doc) && doc.Redo();
		}

		public void BuildUndoMenuItems(Document pDoc, ToolStripDropDownItem pToolStripButton)
		{
			if (pToolStripButton == null || pDoc == null)
				return;

			var editor = ActiveEditor;
			var curInt = Redline.Core.InputManager.CurrentInteraction;

			// While an editor or an intercepting interaction owns undo, the drop-down is emptied
			// so document steps cannot be picked from it.
			if (editor != null || curInt.InterceptsUndoRedo)
			{
				pToolStripButton.DropDownItems.Clear();
				// Disable the drop down if we've got a rich text box
			}
			else
			{
				UndoDocument doc;
				if (m_pDictionary.TryGetValue(pDoc, out doc))
					doc.BuildUndoMenu(pToolStripButton);
				else if (pToolStripButton.DropDownItems != null)
					pToolStripButton.DropDownItems.Clear();
			}
			// Tag is set to the document even when the list was emptied, recording which document
			// the menu was built for.
			pToolStripButton.Tag = pDoc;
		}

		public void BuildRedoMenuItems(Document pDoc, ToolStripSplitButton pToolStripButton)
		{
			if (pToolStripButton == null || pDoc == null)
				return;

			var editor = ActiveEditor;
			var curInt = Redline.Core.InputManager.CurrentInteraction;

			if (editor != null || curInt.InterceptsUndoRedo)
			{
				pToolStripButton.DropDownItems.Clear();
				// Disable the drop down if we've got a rich text box
			}
			else
			{
				UndoDocument doc;
				if (m_pDictionary.TryGetValue(pDoc, out doc))
					doc.BuildRedoMenu(pToolStripButton);
				else if (pToolStripButton.DropDownItems != null)
					pToolStripButton.DropDownItems.Clear();
			}
			pToolStripButton.Tag = pDoc;
		}

		internal void ClearRecentUndoHistory(Document doc)
		{
			UndoDocument undoDoc;
			// Dictionary lookup throws on a null key, so doc must be non-null; an unregistered
			// document is ignored.
			if (m_pDictionary.TryGetValue(doc, out undoDoc))
				undoDoc.Clear();
		}

		/// <summary>
		/// Drops from the document's undo history the steps whose transaction the filter rejects.
		/// </summary>
		public void Filter(Document pDocument, Func<DocumentTransaction, bool> pFilter)
		{
			UndoDocument undoDoc;
			if (pDocument != null && m_pDictionary.TryGetValue(pDocument, out undoDoc))
				undoDoc.Filter(pFilter);
		}

		/// <summary>
		/// Fills the undo split button's (or the undo history menu's) drop-down with the active
		/// document's undo steps as it opens.
		/// </summary>
		public void UndoButtonDropDownOpening(object sender, EventArgs e)
		{
			// A sender that is not a ToolStripDropDownItem becomes null, and BuildUndoMenuItems
			// then returns without changes.
			BuildUndoMenuItems(Redline.Core.ActiveDocument, sender as ToolStripDropDownItem);
		}

		/// <summary>
		/// Makes the main menu's undo history item list the active document's undo steps when it
		/// opens, and stay open when its show-more entry is clicked.
		/// </summary>
		public void SetupUndoHistoryMainMenuOpeningEvent(ToolStripDropDownItem pMenuItem)
		{
			if (pMenuItem != null)
			{
				pMenuItem.DropDownOpening += UndoButtonDropDownOpening;
				// Closing is attached to the item's DropDown, whose sender is what
				// UndoRedoButtonDropDownClosing casts to ToolStripDropDownMenu.
				pMenuItem.DropDown.Closing += UndoRedoButtonDropDownClosing;
			}
		}

		/// <summary>
		/// Fills the redo split button's drop-down with the active document's redo steps as it opens.
		/// </summary>
		public void RedoButton_DropDownOpening(object sender, EventArgs e)
		{
			// Only a ToolStripSplitButton sender builds the redo menu; any other sender casts to
			// null and nothing happens.
			BuildRedoMenuItems(Redline.Core.ActiveDocument, sender as ToolStripSplitButton);
		}

		/// <summary>
		/// Keeps the undo or redo drop-down open when its last entry, the one that shows more of the
		/// history, is clicked; any other item click lets it close.
		/// </summary>
		public void UndoRedoButtonDropDownClosing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
			{
				var dropdownMenu = sender as ToolStripDropDownMenu;
				if (dropdownMenu != null && dropdownMenu.Items.Count > 0)
				{
					// The show-more entry is recognised by exact text comparison with the
					// localized resource, so it must be the last item and carry that exact string.
					var lastItem = dropdownMenu.Items[dropdownMenu.Items.Count - 1];
					if (lastItem.Text == Mirilix.Core.Localization.Properties.Resources.StrShowMoreHistory && lastItem.Selected)
					{
						e.Cancel = true;
					}
				}
			}
		}
	}
}
