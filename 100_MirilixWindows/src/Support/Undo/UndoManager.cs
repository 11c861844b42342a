/*
 * Keeps an undo/redo history for each open Document and turns document and annotation events into
 * entries in it. The constructor subscribes to the document events: each "before" handler opens a
 * transaction on the document with the current page position, and the matching end or cancel
 * handler closes it. OnDocTransEnd then receives the finished transaction and adds it to that
 * document's UndoDocument. Undo, Redo and the Can* queries check sources in a fixed order: an
 * active rich text editor first, then the current input interaction, then the stored history. An
 * optional RecoverManager is told when a history is created, and the menu handlers fill the undo
 * and redo drop-downs from the same histories.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.RichText;
using Mirilix.Windows.Support.Undo.Recovery;
using Mirilix.Windows.View.Input;
using ToolStripButton = Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem;

namespace Mirilix.Windows.Support.Undo
{
	using Redline = Mirilix.Framework.Redline;

	public class UndoManager
	{
		/// <summary>
		/// Entries are added on open or by DocumentRecoverInit and removed on close. A document
		/// with no entry reports nothing to undo, and its finished transactions are dropped unless
		/// it is new.
		/// </summary>
		private readonly ConcurrentDictionary<Document, UndoDocument> _undoDocDict;
		/// <summary>
		/// Null until RecoverFileSystemInitialize runs with recovery enabled, and null again when
		/// it runs with recovery off. Every use goes through ?. for this reason.
		/// </summary>
		private RecoverManager _recoverManager;
		private readonly InputManager _inputManager;
		private readonly PagePositionResolver _pagePositionResolver;
		private readonly IShowMessage _messageManager;
		private readonly DMS.IWinDMSManager _dmsManager;

		/// <summary>
		/// The manager gets all its input through these subscriptions, so documents opened before
		/// it is built have no history entry until DocumentRecoverInit or a later OnDocOpen adds
		/// one.
		/// </summary>
		public UndoManager(Documents pDocuments, PagePositionResolver pPagePositionResolver, InputManager pInputManager, IShowMessage messageManager, DMS.IWinDMSManager dmsManager)
		{
			_dmsManager = dmsManager;
			_undoDocDict = new ConcurrentDictionary<Document, UndoDocument>();
			_recoverManager = null;
			_pagePositionResolver = pPagePositionResolver;
			_inputManager = pInputManager;
			_messageManager = messageManager;

			pDocuments.OnAnnotationBeforeAdd += OnAnnotationBeforeAdd;
			pDocuments.OnAnnotationAddCancel += OnAnnotationAddCancel;
			pDocuments.OnAnnotationAddTransactionEnd += OnAnnotationAddTransactionEnd;
			pDocuments.OnAnnotationBeforeDelete += OnAnnotationBeforeDelete;
			pDocuments.OnAnnotationDeleteTransactionEnd += OnAnnotationDeleteTransactionEnd;
			pDocuments.OnAnnotationBeforeUpdate += OnAnnotationBeforeUpdate;
			pDocuments.OnAnnotationUpdateTransactionEnd += OnAnnotationUpdateTransactionEnd;
			pDocuments.OnFormFieldBeforeUpdate += OnFormFieldBeforeUpdate;
			pDocuments.OnFormFieldUpdate += OnFormFieldUpdate;
			pDocuments.OnDocTransEnd += OnDocTransEnd;
			pDocuments.OnDocTransErrorDetected += OnDocTransErrorDetected;

			pDocuments.OnDocOpen += OnDocOpen;
			pDocuments.OnDocClose += OnDocClose;
			pDocuments.OnDocPublishedBeforeCopy += OnDocPublishedBeforeCopy;
			pDocuments.OnRemoteDocumentMarkupLoadComplete += OnRemoteDocumentMarkupLoadComplete;
			pDocuments.OnDocumentExpired += OnDocumentExpired;

		}

		private void OnRemoteDocumentMarkupLoadComplete(ARemoteDocument pRemoteDocument)
		{
			if (pRemoteDocument?.Document != null)
			{
				// The history is cleared before the refresh, so no undo entry is left pointing at
				// markups that were just reloaded.
				Clear(pRemoteDocument.Document);
				// CreateMarkupStudio<Query> sometimes gets called after the document has been added to the view.
				// the annotations need to be rebuilt.
				Redline.Core.RefreshDocument(pRemoteDocument.Document, true);
			}
		}

		void OnDocTransErrorDetected(Document pDocument)
		{
			// Only logs a message and the current stack trace, so the code path that edited
			// without a transaction can be found; the undo state is not changed.
			PDFUtil.Report.Msg("Edit Without Transaction!");

			var st = new StackTrace();
			PDFUtil.Report.Msg(st.ToString());
		}

		void OnDocumentExpired(Document pDocument)
		{
			// Need to clear the undo on an expired document because undoing a markup the expired document
			// was creating operating on it while trying to logout.
			if (pDocument != null)
			{
				Clear(pDocument);
			}
		}

		/// <summary>
		/// When recovery is on, a new RecoverManager replaces any earlier one, and Setup runs
		/// before the closing hook is attached so Shutdown has something to stop.
		/// </summary>
		public void RecoverFileSystemInitialize(Redline pRedline, bool pPrimary)
		{
			if (APreferences.Keg.DocumentRecovery)
			{
				_recoverManager = new RecoverManager(this, pPrimary, _messageManager, _dmsManager);
				_recoverManager.Setup();

				//This is a hack that prevents the app from not shutting down.
				pRedline.OnRedlineClosing += OnRedlineClosing;
			}
			else
			{
				_recoverManager = null;
			}
		}

		public void CheckRecoveryDialog()
		{
			// The preference is checked again here, so turning recovery off after initialization
			// stops the dialog even though a manager still exists.
			if (APreferences.Keg.DocumentRecovery)
			{
				_recoverManager?.CheckRecoveryDialog();
			}
		}

		void OnRedlineClosing()
		{
			_recoverManager?.Shutdown();
		}

		/// <summary>
		/// Unlike OnDocOpen, this always replaces the entry and discards any existing history.
		/// Errors are logged, not rethrown.
		/// </summary>
		internal void DocumentRecoverInit(Document pDocument)
		{
			try
			{
				var ud = new UndoDocument(pDocument);
				_undoDocDict[pDocument] = ud;
				_recoverManager?.DocumentOpen(ud);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		void OnDocOpen(Document pDocument, bool pFocus)
		{
			try
			{
				// A document marked IsNew always gets a fresh history, even if the same instance
				// already has an entry.
				if (!(_undoDocDict.ContainsKey(pDocument)) || pDocument.IsNew)
				{
					UndoDocument ud = new UndoDocument(pDocument);
					_undoDocDict[pDocument] = ud;
					_recoverManager?.DocumentOpen(ud);
				}

				//sometimes an undo transaction is added after the document is open.
				if (_holdNewDocTrans != null && pDocument == _holdNewDocTrans.Document && pDocument.IsNew)
				{
					OnDocTransEnd(pDocument, _holdNewDocTrans);
				}

				// The hold is cleared in every case, so a transaction held for a different
				// document is dropped.
				_holdNewDocTrans = null;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		void OnDocPublishedBeforeCopy(Document pDocument)
		{
			try
			{
				if (_undoDocDict.TryGetValue(pDocument, out UndoDocument ud))
				{
					// Marks the history as matching the saved state before the published copy is
					// made.
					ud.DocumentSaved();
				}

				System.GC.Collect();
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		void OnDocClose(object sender, DocumentCloseEventArgs e)
		{
			try
			{
				if (_undoDocDict.TryGetValue(e.Document, out UndoDocument ud))
				{
					// DocumentClose runs while the entry is still in the dictionary, and the entry
					// is removed only afterwards.
					ud.DocumentClose(e.FromError);
					_undoDocDict.TryRemove(e.Document, out UndoDocument _);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Holds at most one transaction, and only for a new document that had no entry yet. Any
		/// later OnDocTransEnd with a non-null transaction overwrites or clears it.
		/// </summary>
		DocumentTransaction _holdNewDocTrans;
		/// <summary>
		/// A null transaction returns before the hold is touched, while a null document returns
		/// after the hold is cleared.
		/// </summary>
		void OnDocTransEnd(Document pDoc, DocumentTransaction pDocTrans)
		{
			if (pDocTrans == null) return;
			_holdNewDocTrans = null;
			if (pDoc == null) return;

			if (_undoDocDict.TryGetValue(pDoc, out UndoDocument ud))
			{
				// Example: a transaction with the text "*Reset" is still passed to AddUndo, then
				// Clear empties the list, so no undo history is left for the document.
				if (pDocTrans.Text.StartsWith("*"))
				{
					//Clear the Undo List for this document
					ud.AddUndo(pDocTrans, this._pagePositionResolver);
					ud.Clear();
				}
				else
				{
					ud.AddUndo(pDocTrans, this._pagePositionResolver);
				}
			}
			else if (pDoc.IsNew)
			{
				_holdNewDocTrans = pDocTrans;
			}
		}

		#region UndoItems
		// Annotation Add
		void OnAnnotationBeforeAdd(Page pPage)
		{

			// Temporary documents are skipped here and in every matching end handler, so they
			// never open undo transactions. The start has only the page, so a generic add-markup
			// label is used.
			if (pPage != null && !(pPage.Document.IsTemp))
			{
				PagePosition pagePosition = _pagePositionResolver.GetPagePosition(pPage.Document);
				pPage.Document.TransactionStart(CoreLoc.Translated.StrAddMarkup, DocTransRebuildEnum.StoredParts, pagePosition);
			}
		}
		void OnAnnotationAddCancel(Annotation pAnnotation)
		{
			if (pAnnotation != null && !(pAnnotation.Document.IsTemp))
			{
				// Rolls back the transaction that OnAnnotationBeforeAdd opened when the add does
				// not complete.
				pAnnotation.Document.TransactionCancel(true);
			}
		}
		void OnAnnotationAddTransactionEnd(Annotation pAnnotation)
		{
			Document doc = pAnnotation?.Document;
			if (doc != null && !(doc.IsTemp))
			{
				// The end call supplies the label built from the annotation's display text, plus
				// its image name, replacing the generic label given at start.
				doc.TransactionEnd(string.Format(CoreLoc.Translated.StrAddX, pAnnotation.DisplayText), AnnotationImages.GetImageName(pAnnotation));
			}
		}

		// Annotation Edit
		void OnAnnotationBeforeUpdate(Annotation pAnnotation)
		{
			Document doc = pAnnotation?.Document;
			if (doc != null && !(doc.IsTemp))
			{
				PagePosition pagePosition = _pagePositionResolver.GetPagePosition(doc);
				doc.TransactionStart(string.Format(CoreLoc.Translated.StrEditX, pAnnotation.DisplayText), DocTransRebuildEnum.StoredParts, pagePosition);
			}
		}
		void OnAnnotationUpdateTransactionEnd(Annotation pAnnotation)
		{
			Document doc = pAnnotation?.Document;
			if (doc != null && !(doc.IsTemp))
			{
				doc.TransactionEnd();
			}
		}

		// Form Field Add
		void OnFormFieldBeforeUpdate(Document pDoc, string pText, bool pHideTransaction)
		{
			if (pDoc != null && !(pDoc.IsTemp))
			{
				PagePosition pagePosition = _pagePositionResolver.GetPagePosition(pDoc);
				// The transaction returned by TransactionStart is marked not visible when the
				// caller asks for it to be hidden.
				pDoc.TransactionStart(pText, DocTransRebuildEnum.StoredParts, pagePosition).Visible = !pHideTransaction;
			}
		}
		void OnFormFieldUpdate(Document pDoc, string pText)
		{
			if (pDoc != null && !(pDoc.IsTemp))
			{
				// A null or empty text ends the transaction with the label it was given at start.
				if (!string.IsNullOrEmpty(pText))
				{
					//need to put in the single type argument below, the BB lib for some reason was a bit shortchanged in terms of the number of overloads supported
					pDoc.TransactionEnd(pText);
				}
				else
				{
					pDoc.TransactionEnd();
				}

			}
		}
		// Annotation Delete
		void OnAnnotationBeforeDelete(Annotation pAnnotation)
		{
			Document doc = pAnnotation?.Document;
			if (doc != null && !(doc.IsTemp))
			{
				PagePosition pagePosition = _pagePositionResolver.GetPagePosition(doc);
				doc.TransactionStart(string.Format(CoreLoc.Translated.StrDeleteX, pAnnotation.DisplayText), DocTransRebuildEnum.StoredParts, pagePosition);
			}
		}
		void OnAnnotationDeleteTransactionEnd(Annotation pAnnotation)
		{
			Document doc = pAnnotation?.Document;
			if (doc != null && !(doc.IsTemp))
			{
				doc.TransactionEnd();
			}
		}

		#endregion

		/// <summary>
		/// Re-evaluated on every access. Whenever the active text editor is a RichTextEditor, it
		/// takes over undo, redo, the Can* queries and the menus.
		/// </summary>
		private RichTextEditor RichTextEditor => Redline.Core?.EditTextManager?.ActiveEditor as RichTextEditor;

		/// <summary>
		/// Order: rich text editor, null document, an interaction that answers Yes or No, a clean
		/// document, read-only remote markups, then the stored history. Example: a document that is
		/// not dirty, with no modal input, returns false even when its history has items. An
		/// intercepting interaction that answers neither Yes nor No falls through to the later
		/// checks.
		/// </summary>
		public bool CanUndo(Document pDocument)
		{
			if (RichTextEditor != null)
			{
				return RichTextEditor.CanUndo;
			}

			if (pDocument == null) return false;

			AInteraction ai = _inputManager.CurrentInteraction;

			if (ai.InterceptsUndoRedo)
			{
				if (ai.CanUndo == AInteraction.UndoRedoRetVal.Yes)
					return true;
				if (ai.CanUndo == AInteraction.UndoRedoRetVal.No)
					return false;
			}

			if (!pDocument.IsDirty && !_inputManager.HasModalBehavior)
			{
				return false;
			}

			if ((pDocument.RemoteDocument as StudioRemoteDocument) is StudioRemoteDocument srd && !srd.CanModifyMarkups)
			{
				return false;
			}

			return _undoDocDict.TryGetValue(pDocument, out UndoDocument ud) && ud.CanUndo;
		}

		/// <summary>
		/// Ignores the editor, the interaction and the dirty flag. Only markup permission and the
		/// stored undo count matter.
		/// </summary>
		public bool HasUndoItems(Document pDocument)
		{
			return !((pDocument?.RemoteDocument as StudioRemoteDocument) is StudioRemoteDocument srd && !srd.CanModifyMarkups) && pDocument != null && _undoDocDict.ContainsKey(pDocument) && _undoDocDict[pDocument].UndoCount > 0;
		}

		public bool HasRedoItems(Document pDocument)
		{
			return !((pDocument?.RemoteDocument as StudioRemoteDocument) is StudioRemoteDocument srd && !srd.CanModifyMarkups) && pDocument != null && _undoDocDict.ContainsKey(pDocument) && _undoDocDict[pDocument].RedoCount > 0;
		}

		/// <summary>
		/// Same order as CanUndo, except there is no dirty-document check.
		/// </summary>
		public bool CanRedo(Document pDocument)
		{
			if (RichTextEditor != null)
			{
				return RichTextEditor.CanRedo;
			}

			if (pDocument == null) return false;

			AInteraction ai = _inputManager.CurrentInteraction;

			if (ai.InterceptsUndoRedo)
			{
				if (ai.CanRedo == AInteraction.UndoRedoRetVal.Yes)
					return true;
				if (ai.CanRedo == AInteraction.UndoRedoRetVal.No)
					return false;
			}

			if ((pDocument.RemoteDocument as StudioRemoteDocument) is StudioRemoteDocument srd && !srd.CanModifyMarkups)
			{
				return false;
			}

			return _undoDocDict.TryGetValue(pDocument, out UndoDocument ud) && ud.CanRedu;
		}

		/// <summary>
		/// Passes the predicate on to the document's history. Does nothing for a null or unknown
		/// document.
		/// </summary>
		public void Filter(Document pDocument, Func<DocumentTransaction, bool> filter)
		{
			if (pDocument == null) return;

			if (_undoDocDict.ContainsKey(pDocument))
				_undoDocDict[pDocument].Filter(filter);
		}

		public void Undo(Document pDoc)
		{
			RichTextEditor editor = RichTextEditor;
			if (editor != null)
			{
				editor.Undo();
				return;
			}

			AInteraction ai = _inputManager.CurrentInteraction;
			// InterceptUndo returning true means the interaction handled the undo itself, so the
			// document history is left alone.
			if (ai.InterceptUndo())
				return;

			if (_undoDocDict.TryGetValue(pDoc, out UndoDocument ud))
			{
				ud.Undo();
			}
		}

		public void Redo(Document pDoc)
		{
			RichTextEditor editor = RichTextEditor;
			if (editor != null)
			{
				editor.Redo();
				return;
			}

			AInteraction ai = _inputManager.CurrentInteraction;
			if (ai.InterceptRedo())
				return;

			if (_undoDocDict.TryGetValue(pDoc, out UndoDocument ud))
			{
				ud.Redo();
			}
		}

		#region Undo Menus
		internal void SetupUndoHistoryMainMenuOpeningEvent()
		{
			// Does nothing if the undo history menu is not registered.
			ToolStripButton toolStripMenuItem = Revu.Application.MenuManager.GetMenu(MenuManager.UndoHistoryMenuKey);
			if (toolStripMenuItem != null)
			{
				toolStripMenuItem.DropDownOpening += UndoButtonDropDownOpening;
				toolStripMenuItem.DropDown.Closing += UndoRedoButtonDropDownClosing;
			}
		}

		internal void UndoButtonDropDownOpening(object sender, EventArgs e)
		{
			Document doc = Revu.Application.ActiveDocument;
			var item = sender as System.Windows.Forms.ToolStripDropDownItem;
			if (item == null || doc == null) return;

			// While rich text is being edited, or the interaction requires it, the list is emptied
			// so document history is not offered.
			if (RichTextEditor != null || _inputManager.CurrentInteraction.AlwaysClearUndoMenuItems)
			{
				UndoDocument.ClearMenuItems(item);
				return;
			}

			if (_undoDocDict.TryGetValue(doc, out UndoDocument ud))
			{
				ud.BuildUndoMenuItems(item, 0, 20);
				// Removing before adding keeps exactly one subscription across repeated openings.
				item.DropDownClosed -= ToolStripButtonDropDownClosed;
				item.DropDownClosed += ToolStripButtonDropDownClosed;
			}
			else
			{
				UndoDocument.ClearMenuItems(item);
			}

		}

		internal void UndoRedoButtonDropDownClosing(object sender, System.Windows.Forms.ToolStripDropDownClosingEventArgs e)
		{
			// When the last item is the show-more-history entry and it was clicked, closing is
			// cancelled, so the drop-down stays open.
			if (e.CloseReason == System.Windows.Forms.ToolStripDropDownCloseReason.ItemClicked)
			{
				var dropdownMenu = sender as System.Windows.Forms.ToolStripDropDownMenu;
				if (dropdownMenu != null && dropdownMenu.Items.Count > 0)
				{
					var lastItem = dropdownMenu.Items[dropdownMenu.Items.Count - 1];
					if (lastItem.Text == CoreLoc.Translated.StrShowMoreHistory && lastItem.Selected)
					{
						e.Cancel = true;
					}
				}
			}
		}

		internal void RedoButton_DropDownOpening(object sender, EventArgs e)
		{
			Document doc = Revu.Application.ActiveDocument;
			var item = sender as System.Windows.Forms.ToolStripSplitButton;
			if (item == null || doc == null) return;

			if (RichTextEditor != null || _inputManager.CurrentInteraction.AlwaysClearUndoMenuItems)
			{
				UndoDocument.ClearMenuItems(item);
				return;
			}

			if (_undoDocDict.TryGetValue(doc, out UndoDocument ud))
			{
				ud.BuildRedoMenuItems(item, 0, 20);
				// No removal before adding here; ToolStripButtonDropDownClosed unsubscribes itself
				// when the drop-down closes.
				item.DropDownClosed += ToolStripButtonDropDownClosed;
			}
			else
			{
				UndoDocument.ClearMenuItems(item);
			}
		}

		void ToolStripButtonDropDownClosed(object sender, EventArgs e)
		{
			var toolstripButton = sender as System.Windows.Forms.ToolStripDropDownItem;
			if (toolstripButton != null)
			{
				// Unsubscribes itself so each opening adds exactly one live handler.
				toolstripButton.DropDownClosed -= ToolStripButtonDropDownClosed;

				//Clear out undoarrow children only when the main undo/redo button is clicked
				Redline.Core.GetInvoker().BeginInvoke((Action)(() => { UndoDocument.ClearMenuItems(toolstripButton); }));
			}
		}
		#endregion

		/// <summary>
		/// Empties the history but keeps the entry, so new transactions on the document are still
		/// recorded.
		/// </summary>
		void Clear(Document pDocument)
		{
			if (_undoDocDict.TryGetValue(pDocument, out UndoDocument ud))
			{
				ud.Clear();
			}
		}
	}
}
