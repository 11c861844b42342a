/*
 * Lets the user edit the text of the current PDF page in place, as an interaction mode built on
 * SelectText. When a page becomes current, InitNewPage loads its text data behind a modal progress
 * dialog, restores a cursor cached per tab and runs a spell check. The key handlers, the clipboard
 * commands and the Set* property methods then change that text data through the cursor and
 * selection nodes inherited from the base class. A property chosen while nothing is selected waits
 * in mPropertyCache and is applied to the next typed character. FinishEditing commits changes in
 * one document transaction and unloads the page when the tab or page switches, documents close, or
 * the mode resets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Documents;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dock;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Redline.Support.SpellCheck;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input.Select;
using Mirilix.Utilities.GUI.Support;


namespace Mirilix.Redline.View.Input.Text {
	public class EditText : SelectText {

		/// <summary>
		/// Shared by every instance. It is passed to BeginEditText and EndEditText, and
		/// OnProgressLoad uses it to ignore progress reports that belong to other loads.
		/// </summary>
		private static readonly int kThreadID = UniqueID.Get();
		/// <summary>
		/// Bold copy of the Redline font, used for spelling suggestion items. It is created the
		/// first time the menu needs it and is then shared by all instances.
		/// </summary>
		private static Font smFontBold;

		/// <summary>
		/// Written to RenderMode when an outline colour is applied: fill only when the outline is
		/// transparent, fill and stroke otherwise.
		/// </summary>
		private const int kRenderModeFill = 0;
		private const int kRenderModeFillStroke = 2;

		/// <summary>
		/// Page whose text is loaded for editing, or null when nothing is being edited; most
		/// handlers return early on null. InitNewPage sets it under mLock, and UnloadEditPage or
		/// FinishEditing clear it.
		/// </summary>
		private Page mEditPage;
		private DialogProgress mProgressDialog;
		private DialogProgress.ProgressProcess mProgressProcess;
		/// <summary>
		/// Serialises setting up and tearing down mEditPage and its cached images.
		/// </summary>
		private object mLock;
		/// <summary>
		/// Set by OnProgressAbort so OnProgressLoad stops pushing progress values;
		/// CreateProgressDialog resets it for each load.
		/// </summary>
		private bool mLoadAborted;
		/// <summary>
		/// Properties the user picked with no text selected. GenericKey applies them to the next
		/// inserted character and then clears them. Selection edits, paste, delete, backspace,
		/// enter and page changes also clear them, so a pending style lasts only until the next
		/// such edit.
		/// </summary>
		private Dictionary<TextPropertyEnum, object> mPropertyCache;
		private ContextMenuStrip mContextMenu;
		/// <summary>
		/// Misspelled words from the last scan. Paint underlines them, and ShowContextMenu offers
		/// suggestions for the one under the cursor.
		/// </summary>
		private List<SpellChecker.PDFTextDataSpellingWord> mMisspelledWords;

		public Dictionary<TextPropertyEnum, object> PropertyCache { get { return mPropertyCache; } }

		/// <summary>
		/// Walks the page's command chain from FirstCommand and asks each edit command to split off
		/// its selected part, collecting the commands SplitSelected returns. The loop then
		/// continues after a returned command, so that command is not split a second time. The walk
		/// ends at the first command that is not a PDFTextCommandEdit, because the as-cast yields
		/// null. Returns an empty list when no page is being edited.
		/// </summary>
		internal List<PDFTextCommandEdit> SplitSelectedCommands() {
			var textCommandEdits = new List<PDFTextCommandEdit>();
			if (mEditPage != null) {
				for (var edit = mEditPage.TextData.FirstCommand as PDFTextCommandEdit; edit != null; edit = edit.Next as PDFTextCommandEdit) {
					var nextEdit = edit.SplitSelected();

					if (nextEdit != null) {
						textCommandEdits.Add(nextEdit);
						edit = nextEdit;
					}
				}
			}
			return textCommandEdits;
		}

		/// <summary>
		/// Same as the overload below, with the first kept character and the invalidation rectangle
		/// discarded.
		/// </summary>
		private bool DeleteSelection() {
			PDFTextChar begin;
			RectangleF invalidateRect;
			return DeleteSelection(out begin, out invalidateRect);
		}

		/// <summary>
		/// Deletes the selected characters in document order, from the earlier endpoint up to, but
		/// not including, the later one. Returns true when nothing is selected. Returns false as
		/// soon as one DeleteCharacter fails; the characters already removed stay removed, and the
		/// selection fields are left as they were.
		/// </summary>
		private bool DeleteSelection(out PDFTextChar pBegin, out RectangleF pInvalidateRectPDF) {
			pBegin = null;
			pInvalidateRectPDF = RectangleF.Empty;

			if (IsTextSelected()) {
				var pdfTextData = mEditPage.TextData;
				// Any order other than lBefore, including equal nodes, treats the selection start
				// as the first endpoint.
				var pos = pdfTextData.CompareOrder(m_oSelectionStartNode, m_oCursorNode);

				PDFTextChar begin;
				PDFTextChar end;
				var endPhantomCursor = false;
				switch (pos) {
					default:
						begin = m_oSelectionStartNode;
						end = m_oCursorNode;
						endPhantomCursor = m_bPhantomCursor;
						break;

					case PDFTextData.CharacterOrderEnum.lBefore:
						begin = m_oCursorNode;
						end = m_oSelectionStartNode;
						endPhantomCursor = m_bPhantomSelectionStart;
						break;
				}

				pBegin = begin;

				// A phantom flag means the caret sits after its node, so that node is part of the
				// selection. Advancing end includes it: for a selection from A to C with C
				// phantom, A, B and C are all deleted.
				if (endPhantomCursor)
					end = end.Next;

				PDFTextChar curr;
				for (curr = begin; curr != end; curr = curr.Next) {
					RectangleF updatedRect;
					if (!pdfTextData.DeleteCharacter(curr, out updatedRect))
						return false;

					// The first rectangle is taken as it is, and later ones are merged into it, so
					// the empty starting value never joins the union.
					if (pInvalidateRectPDF.IsEmpty) {
						pInvalidateRectPDF = updatedRect;
					}
					else {
						pInvalidateRectPDF = GraphicUtil.FindBoundingBoxRectangles(new[] { pInvalidateRectPDF, updatedRect });
					}
				}

				m_oSelectionStartNode = null;
				m_oCursorSmart = null;

				// Cursor placement after the delete. If the deletion ran to the end of the text,
				// the cursor goes phantom after the last character. If the end was phantom and a
				// character precedes begin, it goes phantom after that character. Otherwise it
				// lands on end.
				if (end == null) {
					UpdateCursor(pdfTextData.Last);
					m_bPhantomCursor = true;
				}
				else if (endPhantomCursor && begin.Previous != null) {
					UpdateCursor(begin.Previous);
					m_bPhantomCursor = true;
				}
				else {
					UpdateCursor(end);
					m_bPhantomCursor = false;
				}

				pdfTextData.ClearTextSelectedFlag();
			}

			return true;
		}

		public EditText(Redline pRedline)
			: base(pRedline) {
			mEditPage = null;
			mProgressProcess = null;
			mLock = new object();
			mLoadAborted = false;

			mPropertyCache = new Dictionary<TextPropertyEnum, object>();
			mMisspelledWords = new List<SpellChecker.PDFTextDataSpellingWord>();

			InitContextMenu();
		}

		/// <summary>
		/// Builds the fixed menu at indices 0 to 8: Cut, Copy, Paste, Delete, separator, Select
		/// All, Settings, separator, Properties. ShowContextMenu addresses items by these indices
		/// before it inserts any spelling items in front.
		/// </summary>
		private void InitContextMenu() {
			mContextMenu = new ContextMenuStrip();
			mContextMenu.Renderer = (ToolStripRenderer) ColorUtil.BB_RENDERER;
			mContextMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			mContextMenu.ImageScalingSize = new Size(20, 20);
			mContextMenu.Items.Add(Resources.kCut, (Image) (ColorUtil.USE_ALTERNATE_ICONS ? Resources.kbbIconEditCutV2 : Resources.kbbIconEditCut), OnCutClick);
			mContextMenu.Items.Add(Resources.kCopy, Resources.kCopyNew, OnCopyClick);
			mContextMenu.Items.Add(Resources.kPaste, Resources.kPasteNew, OnPasteClick);
			mContextMenu.Items.Add(Resources.kDelete, Resources.kDeleteNew, OnDeleteClick);

			mContextMenu.Items.Add("-");

			mContextMenu.Items.Add(Resources.kSelectAll, null, OnSelectAllClick);
			mContextMenu.Items.Add(Resources.kSettings, null, OnSettingsClick);

			mContextMenu.Items.Add("-");

			mContextMenu.Items.Add(Resources.kbbTabZoomProperties, (Image) (ColorUtil.USE_ALTERNATE_ICONS ? Resources.kIcoProperties : Resources.kIcoProperties_old), OnPropertiesClick);

			mContextMenu.Closed += OnContextMenuClosed;
		}

		/// <summary>
		/// Removes the number of items recorded in Tag from the top, which drops the spelling items
		/// ShowContextMenu inserted and restores the fixed layout. Tag must hold an int;
		/// ShowContextMenu always sets it before showing the menu.
		/// </summary>
		private void OnContextMenuClosed(object pSender, ToolStripDropDownClosedEventArgs pE) {
			var i = (int) mContextMenu.Tag;
			for (var j = 0; j < i; j++)
				mContextMenu.Items.RemoveAt(0);
		}

		private void OnCutClick(object pSender, EventArgs pE) {
			DoCut();
		}

		private void OnCopyClick(object pSender, EventArgs pE) {
			m_oRedline.Creator().CopyItem();
		}

		private void OnPasteClick(object pSender, EventArgs pE) {
			DoPaste();
		}

		private void OnDeleteClick(object pSender, EventArgs pE) {
			DoDelete();
		}

		private void OnSelectAllClick(object pSender, EventArgs pE) {
			SelectAll();
		}

		private void OnSettingsClick(object pSender, EventArgs pE) {
			SetDefaultCursorMode(true);
		}

		/// <summary>
		/// Shows the Properties dock tab on the right side, if that tab exists.
		/// </summary>
		private void OnPropertiesClick(object pSender, EventArgs pE) {
			var dockTab = m_oRedline.DockContainer.FindDockTab(typeof(DockTabProperties));
			if (dockTab != null)
				dockTab.ShowTab(DockSideEnu.Right);
		}

		public override void ShowContextMenu(MouseEventArgs pE) {
			IsTextSelected();
			var flag = CanPaste;
			bool enableCopy, enableCut, flag4;
			// The third output of CanCopyItem controls the Delete item.
			m_oRedline.Creator().CanCopyItem(out enableCopy, out enableCut, out flag4);
			mContextMenu.Items[0].Enabled = enableCut;
			mContextMenu.Items[1].Enabled = enableCopy;
			mContextMenu.Items[2].Enabled = flag;
			mContextMenu.Items[3].Enabled = flag4;
			// These indices are set before any spelling items are inserted, so they still point at
			// the fixed items.
			mContextMenu.Items[5].Enabled = true;
			mContextMenu.Items[6].Enabled = true;
			mContextMenu.Items[8].Enabled = true;
			mContextMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			// Icons are reassigned on every show so that a change to ColorUtil.USE_ALTERNATE_ICONS
			// takes effect without rebuilding the menu.
			mContextMenu.Items[0].Image = (Image) (ColorUtil.USE_ALTERNATE_ICONS ? Resources.kbbIconEditCutV2 : Resources.kbbIconEditCut);
			mContextMenu.Items[8].Image = (Image) (ColorUtil.USE_ALTERNATE_ICONS ? Resources.kIcoProperties : Resources.kIcoProperties_old);
			var startIndex = 0;

			if (mMisspelledWords.Count > 0) {
				if (smFontBold == null)
					smFontBold = new Font(m_oRedline.Font, FontStyle.Bold);
				foreach (var word in mMisspelledWords) {
					// Only a misspelled word that contains the cursor node adds entries to the
					// menu.
					if (!word.Contains(m_oCursorNode))
						continue;

					var suggestions = m_oRedline.SpellCheck().Checker.GetSuggestions(word.Word);
					if (suggestions != null && suggestions.Length > 0) {
						for (var j = 0; j < suggestions.Length; j++) {
							var item = new ToolStripMenuItem(suggestions[j]) {
								Font = smFontBold,
								Tag = word
							};
							item.Click += OnSuggestionClick;
							mContextMenu.Items.Insert(j, item);
						}
					}
					// Suggestions occupy the top indices, followed by separator,
					// add-to-dictionary, separator. With 3 suggestions that gives indices 0 to 2,
					// then 3, 4 and 5, and Tag becomes 6, which moves Cut to index 6. With no
					// suggestions, Tag is 3.
					startIndex = suggestions != null ? suggestions.Length : 0;
					mContextMenu.Items.Insert(startIndex++, new ToolStripSeparator());
					var toolStripMenuItem = new ToolStripMenuItem(string.Format(Resources.kAddWordToDictionary, word.Word)) { Tag = word };
					toolStripMenuItem.Click += OnAddWordClick;
					mContextMenu.Items.Insert(startIndex++, toolStripMenuItem);
					mContextMenu.Items.Insert(startIndex++, new ToolStripSeparator());
				}
			}

			// Read by OnContextMenuClosed to know how many leading items to remove.
			mContextMenu.Tag = startIndex;

			// The click location is in document view coordinates, and Show needs screen
			// coordinates.
			var pt = ActiveDocumentView.PointToScreen(pE.Location);
			mContextMenu.Show(pt);
		}

		/// <summary>
		/// Replaces a misspelled word with the chosen suggestion. The suggestion's characters are
		/// inserted at the word's Begin node, stopping at the first failed insert. Only if at least
		/// one character went in are the characters from Begin up to End deleted, so the word is
		/// never removed without replacement text. The entry then leaves the list and the cursor
		/// moves to End.
		/// </summary>
		private void OnSuggestionClick(object pSender, EventArgs pE) {
			var pdfTextData = mEditPage.TextData;
			if (pdfTextData != null) {
				SetDefaultCursorMode(false);
				var toolStripMenuItem = pSender as ToolStripMenuItem;

				// ReSharper disable once PossibleNullReferenceException
				var spellingWord = toolStripMenuItem.Tag as SpellChecker.PDFTextDataSpellingWord;

				var hasInsertReturn = false;
				var wordToInsert = toolStripMenuItem.Text;

				foreach (var c in wordToInsert) {
					if (pdfTextData.InsertCharacter(spellingWord.Begin, c, false, false, null, false, out _) == null)
						break;

					hasInsertReturn = true;
				}

				if (hasInsertReturn) {
					var end = spellingWord.End;
					for (var curr = spellingWord.Begin; curr != spellingWord.End; curr = curr.Next) {
						pdfTextData.DeleteCharacter(curr, true, out _);
					}

					mMisspelledWords.Remove(spellingWord);
					UpdateCursor(end);
				}
			}
			m_oRedline.RefreshDocument();
		}

		/// <summary>
		/// Adds the word to the checker's custom dictionary and removes only this entry from the
		/// list. Other entries with the same text remain until the next CheckSpelling scan.
		/// </summary>
		private void OnAddWordClick(object pSender, EventArgs pE) {
			var toolStripMenuItem = pSender as ToolStripMenuItem;

			var spellChecker = m_oRedline.SpellCheck();

			// ReSharper disable once PossibleNullReferenceException
			var spellingWord = toolStripMenuItem.Tag as SpellChecker.PDFTextDataSpellingWord;
			spellChecker.Checker.AddCustomWord(spellingWord.Word);
			mMisspelledWords.Remove(spellingWord);

			m_oRedline.RefreshDocument();
		}

		/// <summary>
		/// After cutting, the selection start is cleared. The whole view is invalidated only when
		/// ForceCursorVisible returns false.
		/// </summary>
		public void DoCut() {
			Cut();
			SetDefaultCursorMode(false);
			m_oSelectionStartNode = null;

			if (!ForceCursorVisible())
				ActiveDocumentView.Invalidate();
		}

		/// <summary>
		/// Only plain text on the clipboard counts as pasteable, matching the format Paste reads.
		/// </summary>
		public bool CanPaste { get { return Clipboard.ContainsText(TextDataFormat.Text); } }

		/// <summary>
		/// Reports true whatever Paste returns.
		/// </summary>
		public bool DoPaste() {
			Paste();
			SetDefaultCursorMode(false);
			m_oSelectionStartNode = null;

			if (!ForceCursorVisible())
				ActiveDocumentView.Invalidate();

			return true;
		}

		public void DoDelete() {
			if (IsTextSelected())
				DeleteSelection();

			SetDefaultCursorMode(false);
			m_oSelectionStartNode = null;

			if (!ForceCursorVisible())
				ActiveDocumentView.Invalidate();
		}

		/// <summary>
		/// Edits are committed before documents are checked for closing, and the app then returns
		/// to its default interaction mode.
		/// </summary>
		public override void OnBeforeCheckClosingDocuments() {
			FinishEditing();
			m_oRedline.SetDefaultInteractionMode();
		}

		public override void OnBeforeDocumentTabPageSwitch(ADocumentTab pDocTab) {
			FinishEditing();
		}

		/// <summary>
		/// Commits edits on the old tab and switches to the creator's default interaction mode.
		/// </summary>
		public override void OnBeforeDocumentTabSwitch(ADocumentTab pOldDocumentTab, ADocumentTab pNewDocumentTab) {
			FinishEditing();
			m_oRedline.CurrentInteractionMode = m_oRedline.Creator().DefaultInterractionMode;
		}

		protected override bool SupportTextBoxSelection { get { return false; } }

		protected override bool AllowBaseKeyDown { get { return false; } }

		public Page EditPage { get { return mEditPage; } }

		/// <summary>
		/// Called for a tab that may become the edited one. It always resets the smart cursor and
		/// pending properties. A null tab ends editing, and a tab other than the active one is
		/// ignored. Otherwise it loads the current page's text through the progress dialog, picks a
		/// cursor, clears the page's cached images and starts a full spell check. The document
		/// refresh and cursor timer run after the lock is released.
		/// </summary>
		protected override void InitNewPage(PDFDocumentTab pDoctab) {
			m_oCursorSmart = null;
			m_bSmartSelectionProcessing = false;

			mPropertyCache.Clear();

			if (pDoctab == null) {
				mEditPage = null;
				return;
			}

			if (!ReferenceEquals(pDoctab, m_oRedline.ActiveViewManager.ActiveTab)) {
				return;
			}

			lock (mLock) {
				pDoctab.ViewManager.ActiveAnnotation = null;
				PDFTextChar pCursor = null;
				mEditPage = pDoctab.ViewManager.CurrentPage;

				if (mEditPage != null) {
					// The dialog runs BeginEditPage as its process, and ShowDialog blocks until
					// the load finishes or is cancelled.
					CreateProgressDialog(BeginEditPage);

					var progressDialog = mProgressDialog;
					progressDialog.Message = "Initialize Edit Text";
					var dialogResult = progressDialog.ShowDialog(m_oRedline);
					progressDialog.Dispose();
					progressDialog = null;

					// Rechecked once the modal dialog returns; if the page was cleared in the
					// meantime there is nothing to set up.
					if (mEditPage == null)
						return;

					var pdfTextData = mEditPage.TextData;

					// A cancelled load, missing text data or invalid text mode ends editing and
					// falls back to the default interaction mode.
					if (dialogResult == DialogResult.Cancel || pdfTextData == null || pdfTextData.Mode == PDFTextData.TextDataModeEnum.Invalid) {
						mEditPage.UnloadText();
						mEditPage = null;
						m_oRedline.CurrentInteractionMode = m_oRedline.Creator().DefaultInterractionMode;
						return;
					}

					// The cached cursor for this tab is reused only if it belongs to this same
					// text data and is still found by walking the character chain. Otherwise the
					// cursor starts at the first character.
					if (m_oCursorHash.TryGetValue(pDoctab, out var cache)) {
						if (ReferenceEquals(cache.TextCommand.PDFTextData, pdfTextData)) {
							PDFTextChar current;
							for (current = pdfTextData.First; current != null; current = current.Next) {
								if (!ReferenceEquals(current, cache))
									continue;

								pCursor = cache;
								break;
							}

							// current reaching null means the walk did not find the cached node.
							if (current == null)
								pCursor = pdfTextData.First;
						}
						else {
							pCursor = pdfTextData.First;
						}
					}
					else {
						pCursor = pdfTextData.First;
					}
				}

				// When the tab has no current page, pCursor is still null here and the cursor is
				// cleared.
				UpdateCursor(pCursor);

				m_bPhantomCursor = false;
				m_bPhantomSelectionStart = false;
				m_fCachedUpDownPosition = -1.0f;

				if (IsCursorSupported)
					m_bCursorToggle = true;

				if (mEditPage != null) {
					// Both cached images are dropped so the page is rendered again in its editing
					// state.
					mEditPage.SetCachedImage(null, -1.0f, PageCachedImageType.Editing);
					mEditPage.SetCachedImage(null, -1.0f, PageCachedImageType.NonEditing);
				}

				mMisspelledWords.Clear();
				// A null starting point is passed so the spell check runs over the page's text.
				CheckSpelling(null);
			}

			m_oRedline.RefreshDocument(false);

			if (IsCursorSupported)
				m_oCursorTimer.Start();
		}

		/// <summary>
		/// Refreshes the Properties panel after the base settle step. It casts without a null
		/// check, so a DockTabProperties tab must exist.
		/// </summary>
		protected override void OnRefreshSettler() {
			base.OnRefreshSettler();

			var pDockTab = (DockTabProperties) m_oRedline.DockContainer.FindDockTab(typeof(DockTabProperties));

			pDockTab.RefreshDisplay();
		}

		/// <summary>
		/// The Properties panel and watermark are refreshed only when needed. The refresh is
		/// skipped when the characters before the old and new cursor belong to the same text
		/// command. For example, moving the cursor within one command causes no panel refresh, but
		/// moving into another command, or to or from a null cursor, does. With pSpellCheck set,
		/// the page is rescanned from a null starting point.
		/// </summary>
		protected override void UpdateCursor(PDFTextChar pNewCursor, bool pSpellCheck) {
			// Reduce the number of times we call this, the needed rectangle are only needed when the cursor changed lines, or was created/deleted.
			var invalidateRectangle = true;
			if (m_oCursorNode != null && pNewCursor != null) {
				var prevNode = m_oCursorNode.Previous;
				var pNext = pNewCursor.Previous;
				if (prevNode != null && pNext != null && ReferenceEquals(prevNode.TextCommand, pNext.TextCommand))
					invalidateRectangle = false;
			}

			base.UpdateCursor(pNewCursor, pSpellCheck);

			if (invalidateRectangle) {
				var half = (DockTabProperties) m_oRedline.DockContainer.FindDockTab(typeof(DockTabProperties));
				half.RefreshDisplay();
				m_oRedline.UpdateWatermarkText();
			}

			if (pSpellCheck)
				CheckSpelling(null);
		}

		/// <summary>
		/// Must run before the dialog is shown. It stores the process, clears the abort flag and
		/// wires the dialog's events and the documents' progress event. OnProgressClose later
		/// removes all of these through UnhookProgressDialog.
		/// </summary>
		private void CreateProgressDialog(DialogProgress.ProgressProcess pProcess) {
			mProgressProcess = pProcess;
			mLoadAborted = false;

			mProgressDialog = new DialogProgress();
			mProgressDialog.Abortable = false;

			mProgressDialog.OnProgressProcess += mProgressProcess.Invoke;
			mProgressDialog.OnProgressCancel += OnProgressAbort;
			mProgressDialog.OnProgressClose += OnProgressClose;

			m_oRedline.Documents.OnProgressLoad += OnProgressLoad;
		}

		/// <summary>
		/// Unloads the page text and drops both cached images. The document refresh runs after the
		/// lock is released, and only if a page was actually unloaded.
		/// </summary>
		private void UnloadEditPage(bool pResetInteractionMode) {
			var flag = false;

			lock (mLock) {
				if (mEditPage != null) {
					mPropertyCache.Clear();
					mEditPage.UnloadText();

					mEditPage.SetCachedImage(null, -1.0f, PageCachedImageType.Editing);
					mEditPage.SetCachedImage(null, -1.0f, PageCachedImageType.NonEditing);

					mEditPage = null;
					flag = true;
				}
			}

			if (flag)
				m_oRedline.RefreshDocument(false);

			if (pResetInteractionMode)
				m_oRedline.CurrentInteractionMode = m_oRedline.Creator().DefaultInterractionMode;
		}

		/// <summary>
		/// Ends editing of the current page. If its text has not finished loading, the load is
		/// aborted and the page is unloaded without committing; UnloadEditPage takes mLock again,
		/// which the same thread may do. Otherwise the edits are committed and the cached images
		/// are dropped. The refresh runs outside the lock.
		/// </summary>
		private void FinishEditing() {
			bool doClose = false;
			lock (mLock) {
				if (mEditPage != null) {
					mPropertyCache.Clear();

					if (!mEditPage.TextLoaded) {
						mEditPage.AbortLoadText();
						UnloadEditPage(false);
						return;
					}

					CommitEdits();

					mEditPage.SetCachedImage(null, -1.0f, PageCachedImageType.Editing);
					mEditPage.SetCachedImage(null, -1.0f, PageCachedImageType.NonEditing);
					doClose = true;
				}

				// Cleared in every path that reaches this point, even when no page was being
				// edited.
				mEditPage = null;
			}

			if (doClose)
				m_oRedline.RefreshDocument(false);
		}

		/// <summary>
		/// Deletes only after CopyItem succeeds, so a failed copy never loses the selected text.
		/// </summary>
		protected override bool Cut() {
			if (!IsTextSelected() || !m_oRedline.Creator().CopyItem())
				return false;

			mPropertyCache.Clear();
			DeleteSelection();
			return true;
		}

		protected override bool SupportPaste { get { return true; } }

		protected override bool Paste() {
			if (mEditPage == null || m_oCursorNode == null || !Clipboard.ContainsText(TextDataFormat.Text))
				return false;

			mPropertyCache.Clear();

			if (IsTextSelected())
				DeleteSelection();

			var copiedText = Clipboard.GetText(TextDataFormat.Text);

			if (string.IsNullOrEmpty(copiedText))
				return false;

			// Line endings are normalised to '\r', and then tabs and every '\r' are removed, so
			// pasted text is joined into one line with no separator. For example, "a\r\nb\tc"
			// becomes "a\rb\tc", then "a\rbc", then "abc".
			copiedText = copiedText.Replace("\r\n", "\r").Replace('\n', '\r');

			var num = copiedText.IndexOf('\t');

			while (num >= 0) {
				copiedText = copiedText.Remove(num, 1);
				num = copiedText.IndexOf('\t');
			}

			var num2 = copiedText.IndexOf('\r');

			while (num2 >= 0) {
				copiedText = copiedText.Remove(num2, 1);
				num2 = copiedText.IndexOf('\r');
			}

			var length = copiedText.Length;

			// With a phantom cursor, the characters are inserted last to first at the same cursor
			// node, and failed inserts are ignored. The other path inserts first to last and stops
			// with false at the first failure.
			if (m_bPhantomCursor) {
				// ReSharper disable once UnusedVariable
				for (var index = length - 1; index >= 0; index--) {
					var iNodeInsert = mEditPage.TextData.InsertCharacter(m_oCursorNode, copiedText[index], true, out _);
				}

				return true;
			}

			for (var i = 0; i < length; i++) {
				var iNodeInsert = mEditPage.TextData.InsertCharacter(m_oCursorNode, copiedText[i], false, out _);

				if (iNodeInsert == null) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Handles a typed character and always returns true. It replaces any selection and chooses
		/// a font. In overwrite mode it removes the character at the cursor. It then inserts the
		/// character and applies pending properties to it. Finally it moves the cursor and checks
		/// spelling from the cursor node. pInvalidRectPDF collects the union of every area that
		/// changed.
		/// </summary>
		protected override bool GenericKey(char pChar, out bool pModeSwitched, out RectangleF pInvalidRectPDF) {
			pModeSwitched = false;
			pInvalidRectPDF = RectangleF.Empty;

			if (mEditPage == null || m_oCursorNode == null)
				return true;

			AFontItem pFontItem = null;

			if (IsTextSelected()) {
				mPropertyCache.Clear();
				PDFTextChar pBegin;
				if (!DeleteSelection(out pBegin, out pInvalidRectPDF))
					return true;
				// The font of the first removed character is kept as a fallback for the new
				// character.
				pFontItem = pBegin.TextCommand.FontItem;
			}

			if (m_oCursorNode == null)
				return true;

			AFontItem aFontItem = null;

			// A pending Font takes priority and is consumed here. The fallback font is used only
			// when it is not a PDFFontItem.
			if (mPropertyCache.TryGetValue(TextPropertyEnum.Font, out var item)) {
				aFontItem = item as AFontItem;
				mPropertyCache.Remove(TextPropertyEnum.Font);
			}

			if (aFontItem == null && !(pFontItem is PDFFontItem)) {
				aFontItem = pFontItem;
			}

			// Overwrite mode deletes the character at the caret before inserting. A phantom cursor
			// that sits on a block header first moves onto the next character, and the old caret
			// area, inflated by 5 on each side, is added to the invalidation.
			if (!InsertMode) {
				var next = m_oCursorNode.Next;
				var isLineReturn = (m_oCursorNode.SpecialType & PDFTextChar.SpecialCharTypeEnu.BlockHeader) == PDFTextChar.SpecialCharTypeEnu.BlockHeader;

				if (next != null && (!m_bPhantomCursor || isLineReturn)) {
					var wasPhantomCurs = m_bPhantomCursor;

					if (m_bPhantomCursor) {
						var cursor = m_oCursorNode.GetCursor(true);
						UpdateCursor(next, false);
						m_bPhantomCursor = false;
						next = m_oCursorNode.Next;
						var PDFRectangle = GraphicUtil.FindBoundingBoxPoints(cursor);

						PDFRectangle.Inflate(5f, 5f);

						if (pInvalidRectPDF.IsEmpty)
							pInvalidRectPDF = PDFRectangle;
						else
							pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new[] { pInvalidRectPDF, PDFRectangle });
					}

					if (next != null) {
						if (!mEditPage.TextData.DeleteCharacter(m_oCursorNode, out var PDFRectangle2)) {
							return true;
						}

						if (pInvalidRectPDF.IsEmpty) {
							pInvalidRectPDF = PDFRectangle2;
						}
						else {
							pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new[] { pInvalidRectPDF, PDFRectangle2 });
						}

						// If the deleted character was followed by a block end, the cursor turns
						// phantom on the previous character. Assigning the field directly skips
						// UpdateCursor's panel refresh and spell check.
						if (!wasPhantomCurs && next.Previous != null && (next.Previous.SpecialType & PDFTextChar.SpecialCharTypeEnu.BlockEnd) == PDFTextChar.SpecialCharTypeEnu.BlockEnd) {
							m_oCursorNode = m_oCursorNode.Previous;
							m_bPhantomCursor = true;
						}
						else {
							UpdateCursor(next, false);
						}
					}
				}
			}

			var pt = mEditPage.TextData.InsertCharacter(m_oCursorNode, pChar, m_bPhantomCursor, aFontItem, out var PDFRectangle3);

			if (pInvalidRectPDF.IsEmpty) {
				pInvalidRectPDF = PDFRectangle3;
			}
			else {
				pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new[] { pInvalidRectPDF, PDFRectangle3 });
			}
			if (pt == null)
				return true;

			// Pending properties are applied only to the new character. It is marked selected and
			// split into its own command, and each cached value is set on that command. The casts
			// rely on the Set* methods storing floats for numeric keys and Color for colours.
			if (mPropertyCache.Count > 0) {
				pt.Selected = true;

				var textCommandEdit = (pt.TextCommand as PDFTextCommandEdit).SplitSelected();

				foreach (var kvp in mPropertyCache) {
					switch (kvp.Key) {
						case TextPropertyEnum.FontSize:
							textCommandEdit.FontSize = (float) kvp.Value;
							break;

						case TextPropertyEnum.CharSpace:
							textCommandEdit.CharSpace = (float) kvp.Value;
							break;

						case TextPropertyEnum.WordSpace:
							textCommandEdit.WordSpace = (float) kvp.Value;
							break;

						case TextPropertyEnum.HoriScale:
							textCommandEdit.HoriScale = (float) kvp.Value;
							break;

						case TextPropertyEnum.Rise:
							textCommandEdit.Rise = (float) kvp.Value;
							break;

						case TextPropertyEnum.TextColor:
							textCommandEdit.TextColor = ((Color) kvp.Value).ToArgb();
							break;

						case TextPropertyEnum.OutlineColor:
							{
								var color = (Color) kvp.Value;

								var num = color.ToArgb();
								// A transparent outline means no stroke: the colour is stored as
								// black with fill-only render mode. Color.Transparent gives black
								// and RenderMode 0; Color.Red gives red and RenderMode 2.
								var flag = num == Color.Transparent.ToArgb();

								num = flag ? Color.Black.ToArgb() : num;

								textCommandEdit.OutlineColor = num;

								if (flag) {
									textCommandEdit.RenderMode = kRenderModeFill;
								}
								else {
									textCommandEdit.RenderMode = kRenderModeFillStroke;
								}
							}

							break;

						case TextPropertyEnum.OutlineWidth:
							textCommandEdit.OutlineWidth = (float) kvp.Value;
							break;
					}
				}

				pt.Selected = false;
				mEditPage.TextData.ClearTextSelectedFlag();
				mPropertyCache.Clear();
			}

			// With a phantom cursor, the cursor advances past the new character unless the new
			// character is the cursor node itself.
			if (m_bPhantomCursor && m_oCursorNode.Next != null && !ReferenceEquals(pt, m_oCursorNode)) {
				UpdateCursor(m_oCursorNode.Next, false);
			}
			else {
				StartViewRefreshSettler();
			}

			CheckSpelling(m_oCursorNode);
			return true;
		}

		/// <summary>
		/// Forward delete. It removes the selection if there is one. Otherwise, with a phantom
		/// cursor, it removes a pending line return and stops, or deletes the character after the
		/// caret. Without a phantom cursor, it deletes the character under the caret.
		/// </summary>
		protected override bool DeleteKey(out RectangleF pInvalidRectPDF) {
			pInvalidRectPDF = RectangleF.Empty;
			if (mEditPage == null || m_oCursorNode == null) {
				return true;
			}
			mPropertyCache.Clear();

			var flag = true;

			if (IsTextSelected()) {
				DeleteSelection(out _, out pInvalidRectPDF);

				return true;
			}

			var cursorUpdated = false;

			if (m_bPhantomCursor) {
				// Removing the line return also toggles BlockEnd off the cursor character and
				// marks the text dirty. Setting cursorUpdated makes the method return below
				// without deleting a character.
				if (m_oCursorNode.TextCommand is PDFTextCommandEdit textCommandEdit && textCommandEdit.ContainsNewLineReturn) {
					cursorUpdated = true;
					m_bPhantomCursor = false;
					mEditPage.TextData.SetDirtyFlag();
					m_oCursorNode.SpecialType ^= PDFTextChar.SpecialCharTypeEnu.BlockEnd;
					textCommandEdit.DeleteNewLineReturn();
					flag = false;
				}

				UpdateCursor(m_oCursorNode.Next);
			}

			if (m_oCursorNode == null || cursorUpdated || !mEditPage.TextData.DeleteCharacter(m_oCursorNode, out var PDFRectangle)) {
				return true;
			}

			if (pInvalidRectPDF.IsEmpty) {
				pInvalidRectPDF = PDFRectangle;
			}
			else {
				pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new[] { pInvalidRectPDF, PDFRectangle });
			}
			// m_oCursorNode still refers to the deleted character here. If it ended a block, the
			// cursor goes phantom after the previous character; otherwise it moves onto the next
			// one.
			if ((m_oCursorNode.SpecialType & PDFTextChar.SpecialCharTypeEnu.BlockEnd) == PDFTextChar.SpecialCharTypeEnu.BlockEnd) {
				UpdateCursor(m_oCursorNode.Previous);
				m_bPhantomCursor = true;
			}
			else {
				UpdateCursor(m_oCursorNode.Next);
				m_bPhantomCursor = false;
			}

			if (!flag)
				pInvalidRectPDF = RectangleF.Empty;

			return true;
		}

		/// <summary>
		/// Deletes toward the start of the text. With a phantom cursor, the character under the
		/// caret is removed, and its command is dropped once it has no characters left. Otherwise
		/// the character before the caret is removed. When a line return is removed instead of a
		/// character, the method returns an empty rectangle rather than the changed area.
		/// </summary>
		protected override bool BackspaceKey(out RectangleF pInvalidRectPDF) {
			pInvalidRectPDF = RectangleF.Empty;

			if (mEditPage == null || m_oCursorNode == null) {
				return true;
			}

			mPropertyCache.Clear();
			var cursorUpdated = true;

			if (IsTextSelected()) {
				DeleteSelection(out _, out pInvalidRectPDF);
			}
			else if (m_bPhantomCursor) {
				if (m_oCursorNode != null) {
					var deletedChar = m_oCursorNode.TextCommand as PDFTextCommandEdit;

					if (mEditPage.TextData.DeleteCharacter(m_oCursorNode, out var PDFRectangle)) {
						if (deletedChar != null && deletedChar.Chars.Count == 0) {
							deletedChar.Drop();
						}

						UpdateCursor(m_oCursorNode.Previous);

						// After stepping back, a block end carrying a line return has that return
						// removed as well.
						if (m_oCursorNode != null && (m_oCursorNode.SpecialType & PDFTextChar.SpecialCharTypeEnu.BlockEnd) == PDFTextChar.SpecialCharTypeEnu.BlockEnd) {
							var pNewLineCommand = m_oCursorNode.TextCommand as PDFTextCommandEdit;

							if (pNewLineCommand != null && pNewLineCommand.ContainsNewLineReturn) {
								mEditPage.TextData.SetDirtyFlag();
								pNewLineCommand.DeleteNewLineReturn();
								cursorUpdated = false;
							}
						}

						if (pInvalidRectPDF.IsEmpty) {
							pInvalidRectPDF = PDFRectangle;
						}
						else {
							pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new[] { pInvalidRectPDF, PDFRectangle });
						}
					}
				}
			}
			else {
				var previous = m_oCursorNode.Previous;
				if (previous != null) {
					var isReturnCursor = false;

					// A preceding block end with a line return loses only the return and its
					// BlockEnd flag; the character itself is kept.
					if ((previous.SpecialType & PDFTextChar.SpecialCharTypeEnu.BlockEnd) == PDFTextChar.SpecialCharTypeEnu.BlockEnd) {
						if (previous.TextCommand is PDFTextCommandEdit deleted && deleted.ContainsNewLineReturn) {
							isReturnCursor = true;
							mEditPage.TextData.SetDirtyFlag();
							previous.SpecialType ^= PDFTextChar.SpecialCharTypeEnu.BlockEnd;
							deleted.DeleteNewLineReturn();
							cursorUpdated = false;
						}
					}

					if (!isReturnCursor) {
						mEditPage.TextData.DeleteCharacter(previous, out var PDFRectangle2);

						if (pInvalidRectPDF.IsEmpty) {
							pInvalidRectPDF = PDFRectangle2;
						}
						else {
							pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new[] { pInvalidRectPDF, PDFRectangle2 });
						}
					}
				}

				StartViewRefreshSettler();
			}

			if (!cursorUpdated)
				pInvalidRectPDF = RectangleF.Empty;

			return true;
		}

		protected override bool EnterKey() {
			// This will add a new line if necessary
			if (mEditPage != null && m_oCursorNode != null) {
				mPropertyCache.Clear();

				if (IsTextSelected())
					DeleteSelection();

				// Inserts the line return at the cursor. With a phantom cursor, the cursor then
				// moves to the node after it.
				mEditPage.TextData.InsertLineReturn(m_oCursorNode, m_bPhantomCursor);

				if (m_bPhantomCursor)
					UpdateCursor(m_oCursorNode.Next);

				StartViewRefreshSettler();
			}

			return true;
		}

		/// <summary>
		/// Toggles bold on the font of the single selected command. Turning bold on needs the
		/// family to support bold, as reported by the second output of CheckSupportedStyles, and
		/// also bold italic, the third output, when the font is already italic. With no family the
		/// flags stay false, so nothing changes. Lookup takes italic first and bold second.
		/// </summary>
		protected override void SetBold() {
			if (!GetSelectedFont(out var fontItem, out var fontFamilyItem)) {
				return;
			}
			if (!fontItem.Bold) {
				var flag1 = false;
				var flag2 = false;
				var flag3 = false;
				fontFamilyItem?.CheckSupportedStyles(out flag1, out flag2, out flag3);
				if (!flag2) {
					return;
				}
				if (fontItem.Italic && !flag3) {
					return;
				}
			}

			var flag4 = !fontItem.Bold;
			var italic = fontItem.Italic;
			var aFontItem2 = fontFamilyItem?.Lookup(italic, flag4);

			if (aFontItem2 != null)
				SetFontItem(aFontItem2);
		}

		/// <summary>
		/// Mirror of SetBold for italic. Turning italic on needs the first output of
		/// CheckSupportedStyles, and also the third when the font is already bold.
		/// </summary>
		protected override void SetItalic() {
			if (!GetSelectedFont(out var fontItem, out var fontFamilyItem)) {
				return;
			}
			if (!fontItem.Italic) {
				var flag = false;
				var flag2 = false;
				var flag3 = false;
				fontFamilyItem?.CheckSupportedStyles(out flag, out flag2, out flag3);
				if (!flag) {
					return;
				}
				if (fontItem.Bold && !flag3) {
					return;
				}
			}

			var bold = fontItem.Bold;
			var flag4 = !fontItem.Italic;
			var aFontItem2 = fontFamilyItem?.Lookup(flag4, bold);

			if (aFontItem2 != null)
				SetFontItem(aFontItem2);
		}

		/// <summary>
		/// Succeeds only when exactly one command is selected. The family is searched first among
		/// the families of the selected commands' fonts and then across all families. The method
		/// returns true even when no family is found, leaving pFontFamilyItem null.
		/// </summary>
		private bool GetSelectedFont(out AFontItem pFontItem, out FontFamilyItem pFontFamilyItem) {
			pFontItem = null;
			pFontFamilyItem = null;
			var selectedCommands = GetSelectedCommands();

			if (selectedCommands.Count != 1)
				return false;

			var fontsForSelectedCommands = mEditPage.TextData.GetFontsForSelectedCommands(selectedCommands);
			var currentFontFamilies = m_oRedline.FontManager().GetCurrentFontFamilies(fontsForSelectedCommands);
			pFontItem = selectedCommands[0].FontItem;
			pFontFamilyItem = m_oRedline.FontManager().FindFamily(currentFontFamilies, pFontItem);

			if (pFontFamilyItem == null) {
				pFontFamilyItem = m_oRedline.FontManager().FindFamily(pFontItem);
			}

			return true;
		}

		/// <summary>
		/// With text selected, the selected commands are split and each gets the font directly.
		/// With nothing selected, the font is kept as pending for the next typed character. Focus
		/// always returns to the document view. The other Set* methods below follow the same
		/// pattern.
		/// </summary>
		public void SetFontItem(AFontItem pFontItem) {
			var activeDocumentView = ActiveDocumentView;
			if (IsTextSelected()) {
				var splitCommand = SplitSelectedCommands();
				foreach (var edit in splitCommand)
					edit.FontItem = pFontItem;
				activeDocumentView.Invalidate();
				StartViewRefreshSettler();
			}
			else {
				mPropertyCache[TextPropertyEnum.Font] = pFontItem;
			}
			activeDocumentView.Focus();
		}

		public void SetFontSize(float pFontSize) {
			var activeDocumentView = ActiveDocumentView;
			if (IsTextSelected()) {
				var splitCommand = SplitSelectedCommands();
				foreach (var edit in splitCommand)
					edit.FontSize = pFontSize;
				activeDocumentView.Invalidate();
				StartViewRefreshSettler();
			}
			else {
				// Stored boxed as a float, which GenericKey unboxes with a float cast.
				mPropertyCache[TextPropertyEnum.FontSize] = pFontSize;
			}
			activeDocumentView.Focus();
		}

		public void SetCharSpace(float pCharSpacing) {
			var activeDocumentView = ActiveDocumentView;
			if (IsTextSelected()) {
				var splitCommand = SplitSelectedCommands();
				foreach (var edit in splitCommand)
					edit.CharSpace = pCharSpacing;
				activeDocumentView.Invalidate();
				StartViewRefreshSettler();
			}
			else {
				mPropertyCache[TextPropertyEnum.CharSpace] = pCharSpacing;
			}
			activeDocumentView.Focus();
		}

		public void SetWordSpace(float pWordSpacing) {
			var activeDocumentView = ActiveDocumentView;
			if (IsTextSelected()) {
				var splitCommand = SplitSelectedCommands();
				foreach (var edit in splitCommand)
					edit.WordSpace = pWordSpacing;
				activeDocumentView.Invalidate();
				StartViewRefreshSettler();
			}
			else {
				mPropertyCache[TextPropertyEnum.WordSpace] = pWordSpacing;
			}
			activeDocumentView.Focus();
		}

		public void SetHoriScale(float pHoriScale) {
			var activeDocumentView = ActiveDocumentView;
			if (IsTextSelected()) {
				var splitCommand = SplitSelectedCommands();
				foreach (var edit in splitCommand)
					edit.HoriScale = pHoriScale;
				activeDocumentView.Invalidate();
				StartViewRefreshSettler();
			}
			else {
				mPropertyCache[TextPropertyEnum.HoriScale] = pHoriScale;
			}
			activeDocumentView.Focus();
		}

		public void SetRise(float pRise) {
			var activeDocumentView = ActiveDocumentView;
			if (IsTextSelected()) {
				var splitCommand = SplitSelectedCommands();
				foreach (var edit in splitCommand)
					edit.Rise = pRise;
				activeDocumentView.Invalidate();
				StartViewRefreshSettler();
			}
			else {
				mPropertyCache[TextPropertyEnum.Rise] = pRise;
			}
			activeDocumentView.Focus();
		}

		public void SetTextColor(Color pColor) {
			var activeDocumentView = ActiveDocumentView;
			if (IsTextSelected()) {
				var argb = pColor.ToArgb();
				var splitCommand = SplitSelectedCommands();
				foreach (var edit in splitCommand)
					edit.TextColor = argb;
				activeDocumentView.Invalidate();
				StartViewRefreshSettler();
			}
			else {
				// The Color itself is cached, and GenericKey converts it to ARGB when it applies
				// it.
				mPropertyCache[TextPropertyEnum.TextColor] = pColor;
			}
			activeDocumentView.Focus();
		}

		public void SetOutlineColor(Color pColor) {
			var activeDocumentView = ActiveDocumentView;
			if (IsTextSelected()) {
				var argb = pColor.ToArgb();
				// Uses the same transparent-outline rule as GenericKey: black colour with
				// fill-only render mode.
				bool isTransparent = (argb == Color.Transparent.ToArgb());
				argb = isTransparent ? Color.Black.ToArgb() : argb;
				var splitCommand = SplitSelectedCommands();
				foreach (var edit in splitCommand) {
					edit.OutlineColor = argb;
					if (isTransparent) {
						edit.RenderMode = kRenderModeFill;
					}
					else {
						edit.RenderMode = kRenderModeFillStroke;
					}
				}
				activeDocumentView.Invalidate();
				StartViewRefreshSettler();
			}
			else {
				mPropertyCache[TextPropertyEnum.OutlineColor] = pColor;
			}
			activeDocumentView.Focus();
		}

		public void SetOutlineWidth(float pWidth) {
			var activeDocumentView = ActiveDocumentView;
			if (IsTextSelected()) {
				var splitCommand = SplitSelectedCommands();
				foreach (var edit in splitCommand)
					edit.OutlineWidth = pWidth;
				activeDocumentView.Invalidate();
				StartViewRefreshSettler();
			}
			else {
				mPropertyCache[TextPropertyEnum.OutlineWidth] = pWidth;
			}
			activeDocumentView.Focus();
		}

		/// <summary>
		/// Runs only when spell checking is enabled and a page is being edited. The list is
		/// rescanned in place from pStartingPoint: null from InitNewPage and UpdateCursor, the
		/// cursor node from GenericKey. The old and new lists are compared item by item, matching
		/// Begin and End by reference and Word by text. The view is invalidated only if they
		/// differ; for example, equal counts with one changed End still trigger a repaint.
		/// </summary>
		private void CheckSpelling(PDFTextChar pStartingPoint) {
			if (!PreferenceKeg.SpellingEnableSpellCheck || mEditPage == null)
				return;

			var oldWords = new List<SpellChecker.PDFTextDataSpellingWord>(mMisspelledWords);

			SpellChecker.ScanTextDataForMispelledWords(m_oRedline, mEditPage.TextData, mMisspelledWords, pStartingPoint);

			var unchanged = true;

			if (oldWords.Count == mMisspelledWords.Count) {
				for (var a = 0; a < oldWords.Count; a++) {
					var oldItem = oldWords[a];
					var newItem = mMisspelledWords[a];

					if (!ReferenceEquals(oldItem.Begin, newItem.Begin) || !ReferenceEquals(oldItem.End, newItem.End) || oldItem.Word != newItem.Word) {
						unchanged = false;
						break;
					}
				}
			}
			else {
				unchanged = false;
			}

			if (!unchanged)
				ActiveDocumentView.Invalidate();
		}

		public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics) {
			base.Paint(pDocumentView, pGraphics);

			var pdfDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;

			if (pdfDocumentTab == null)
				return;

			if (mEditPage == null) {
				return;
			}

			// The pen is created once per paint and disposed at the end; only its width changes
			// for each text segment.
			var pen = new Pen(Color.FromArgb(PreferenceKeg.SpellingSpellCheckColor), 1f);

			var num = pdfDocumentTab.ViewManager.Scale * Redline.BaseScaleX;
			foreach (var word in mMisspelledWords) {
				// A word can yield several metrics, one per segment, and each segment gets its own
				// squiggle.
				var textSelectionMetrics = mEditPage.TextData.GetTextMetrics(word.Begin, word.End);

				foreach (var textSelectionMetric in textSelectionMetrics) {
					var pt = new PointF[4];
					pt[2] = GraphicUtil.GetNormalFromLine(textSelectionMetric.StartPoint, textSelectionMetric.EndPoint, -textSelectionMetric.Descent);
					pt[3] = GraphicUtil.GetNormalFromLine(textSelectionMetric.EndPoint, textSelectionMetric.StartPoint, textSelectionMetric.Descent);
					pt[1] = GraphicUtil.GetNormalFromLine(textSelectionMetric.EndPoint, textSelectionMetric.StartPoint, textSelectionMetric.Ascent);
					pt[0] = GraphicUtil.GetNormalFromLine(textSelectionMetric.StartPoint, textSelectionMetric.EndPoint, -textSelectionMetric.Ascent);
					// Height of the text box at the segment start, measured between the ascent and
					// descent points. With a height of 12 and a scale product of 1, BuildSquiggly
					// gets 1.7136 and the pen width is 12 × 0.0625 × 0.3333, about 0.25.
					var centerHeight = GraphicUtil.LineLength(pt[0], pt[2]);
					var num2 = centerHeight * 0.1428f;
					var num3 = num * centerHeight * 0.0625f * 0.333333343f;
					var currentPath = new GraphicsPath();
					var cachedPoint = PointF.Empty;
					// The first callback records the start point in screen coordinates, and the
					// second adds a line from the last point, so the path is built in screen
					// space.
					AnnotationUnderline.BuildSquiggly(pt, centerHeight, num2, delegate (PointF pPoint) { cachedPoint = pDocumentView.PDFToScreen(pPoint); }, delegate (PointF pPoint) {
						var pointF = pDocumentView.PDFToScreen(pPoint);
						currentPath.AddLine(cachedPoint, pointF);
						cachedPoint = pointF;
					});
					pen.Width = num3;
					pGraphics.DrawPath(pen, currentPath);
					currentPath.Dispose();
				}
			}
			pen.Dispose();
		}

		/// <summary>
		/// Every document is switched to single-page layout before the base mode starts. The panel
		/// is registered only if a page is already being edited.
		/// </summary>
		public override void Init() {
			foreach (ViewManager viewManager in m_oRedline.DockContainer.DocumentManager) {
				if (viewManager.PageLayout != PageLayoutEnum.Single)
					viewManager.PageLayout = PageLayoutEnum.Single;
			}

			base.Init();

			if (mEditPage == null)
				return;

			var pDockTab = (DockTabProperties) m_oRedline.DockContainer.FindDockTab(typeof(DockTabProperties));
			pDockTab.EditPropertyPanel.RegisterEditText(this);
		}

		/// <summary>
		/// Commits edits and unregisters from the property panel, which mirrors the registration
		/// done in Init.
		/// </summary>
		public override void Reset() {
			base.Reset();
			if (mEditPage != null) {
				FinishEditing();
				var pDockTab = (DockTabProperties) m_oRedline.DockContainer.FindDockTab(typeof(DockTabProperties));
				pDockTab.EditPropertyPanel.UnRegisterEditText(this);
			}
		}

		private void OnProgressAbort() {
			mLoadAborted = true;
			mEditPage.AbortDrawing(true);
		}

		private void OnProgressClose() {
			UnhookProgressDialog();
		}

		/// <summary>
		/// Detaches every handler that CreateProgressDialog attached and forgets the process
		/// delegate.
		/// </summary>
		private void UnhookProgressDialog() {
			if (mProgressDialog != null) {
				if (mProgressProcess != null)
					mProgressDialog.OnProgressProcess -= mProgressProcess.Invoke;

				mProgressDialog.OnProgressCancel -= OnProgressAbort;
				mProgressDialog.OnProgressClose -= OnProgressClose;

				m_oRedline.Documents.OnProgressLoad -= OnProgressLoad;
			}

			mProgressProcess = null;
		}

		/// <summary>
		/// Progress counts only when it was reported for this class's thread ID, the load was not
		/// aborted and the dialog is still alive.
		/// </summary>
		private void OnProgressLoad(Page pPage, float pCompletedPercentage, int pThreadID) {
			if (pThreadID == kThreadID && !mLoadAborted && mProgressDialog != null && !mProgressDialog.Disposing)
				mProgressDialog.Progress = pCompletedPercentage;
		}

		/// <summary>
		/// Runs as the dialog's progress process and loads the page's text for editing under
		/// kThreadID.
		/// </summary>
		private void BeginEditPage() {
			if (mEditPage != null)
				mEditPage.BeginEditText(kThreadID);
		}

		/// <summary>
		/// Unchanged text is simply unloaded, without a transaction. Changed text is written inside
		/// a transaction that rebuilds all pages and carries the active tab's native highlight.
		/// EndEditText catches its own exceptions, so a failure arrives as false and the finally
		/// block cancels the transaction.
		/// </summary>
		private void CommitEdits() {
			if (mEditPage == null)
				return;

			if (!mEditPage.TextData.Dirty) {
				mEditPage.UnloadText();
				return;
			}

			var activeDocumentTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;

			((DocObject) mEditPage).Doc.TransactionStart(Resources.kChangedText, DocTransRebuildEnum.AllPages, activeDocumentTab?.ViewManager.GetNativeHighlightFromSelection());
			var success = false;
			try {
				success = EndEditText(m_oRedline, mEditPage);
			}
			finally {
				if (success) {
					((DocObject) mEditPage).Doc.TransactionEnd();
				}
				else {
					((DocObject) mEditPage).Doc.TransactionCancelInvoke(m_oRedline, true);
				}
			}
		}

		/// <summary>
		/// Ends editing under kThreadID. On an exception it reports the error, shows the message
		/// through pRedline.Invoke and returns false.
		/// </summary>
		private static bool EndEditText(Redline pRedline, Page pPage) {
			try {
				pPage.EndEditText(kThreadID);
				return true;
			}
			catch (Exception err) {
				PDFUtil.Report.Err(err);
				pRedline.Invoke(new Redline.RedlineHandlerString(pRedline.DoErrorMessage), new object[] { err.Message });
				return false;
			}
		}
	}
}
