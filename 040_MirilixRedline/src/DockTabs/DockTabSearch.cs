/*
 * Runs text searches over the active document through a SearchManager and lists the results in a
 * read-only rich text box, one line per result, with each match coloured blue. A search starts
 * from the button or the Enter key. The manager's result, progress, complete and cancel events are
 * passed onto the control's thread with Invoke, and the results arrive in batches that are
 * appended to the text box. Clicking a line, or pressing F3 or the arrow keys, highlights that
 * result and moves the document view to its text or annotation; right-clicking a text result opens
 * a context menu whose items follow the document's security flags. SetRedline must run before
 * anything else, because it creates the SearchManager and subscribes to the application and
 * document events. m_selectedDoc ties the listed results to the document that was searched, and
 * they are cleared when that document closes or is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using DradeZa;
using DradeZa.Util;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Annotations;
using DradeZa.Actions;
using DradeZa.Settings;
using DradeZa.PdfTags;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.DockTabs.Search;
using Mirilix.Redline.Dock;
using Mirilix.Redline.Properties;
using DradeZa.Documents;

namespace Mirilix.Redline.DockTabs
{
	/// <summary>
	/// Summary description for DockTabSearch.
	/// </summary>
	public class DockTabSearch : DockTab
	{
		public override DockSideEnu DefaultDockSide { get { return DockSideEnu.Right; } }
		public override Keys KeyboardShortcut { get { return Keys.S | Keys.Alt; } }

		public event PageListHandler OnSearchResultsUpdate;

		/// <summary>
		/// Stays null until SetRedline runs; ClearResults, RefreshDisplay and the navigation
		/// methods use it without a null check.
		/// </summary>
		private SearchManager m_searchManager;
		/// <summary>
		/// Total result count from the latest batch (results.Count), not the size of a single
		/// batch; the complete and cancel labels show it.
		/// </summary>
		private int m_resultCount;
		private int m_highlightSelectedResult;
		/// <summary>
		/// The document that was active when the last search began; null means there are no usable
		/// results, and HighlightResult returns at once.
		/// </summary>
		private Document m_selectedDoc;
		/// <summary>
		/// Per-batch scratch lists holding each match's character offset and length in the text
		/// box, indexed from 0 within the batch; they are reused across batches and replaced only
		/// when a batch is larger than their current size.
		/// </summary>
		private List<int> m_resultIndexList;
		private List<int> m_resultLengthList;
		private StringBuilder m_stringBuilder;

		public bool SearchPages
		{
			get { return checkBoxSearchPages.Checked; }
			set { checkBoxSearchPages.Checked = value; }
		}
		public bool SearchComments
		{
			get { return checkBoxSearchComments.Checked; }
			set { checkBoxSearchComments.Checked = value; }
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DockTabSearch()
		{
			m_resultIndexList = new List<int>();
			m_resultLengthList = new List<int>();

			m_oDockTabHeader.Image = Resources.MagnifyingGlassSmall;

			m_searchManager = null;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.BackColor = System.Drawing.SystemColors.Control;

			checkBoxSearchPages.Checked = true;
			m_selectedDoc = null;

			// Presized for 100 entries; ResultsBatch_OnSearchResults replaces them with larger
			// zero-filled lists if a batch needs more.
			m_resultIndexList = new List<int>(100);
			m_resultLengthList = new List<int>(100);

			m_stringBuilder = new StringBuilder();
		}

		public void FocusTextBox()
		{
			textBoxSearchTerms.Focus();
		}

		public override void SetRedline(Redline pRedline)
		{
			base.SetRedline(pRedline);

			// Registers this tab under "Search" with the application's keyboard shortcut manager.
			m_oRedline.GetKeyboardShortcutManager().Register("Search", this, true);

			// The manager is created here, so none of the search handlers below can fire before
			// SetRedline has run.
			m_searchManager = new SearchManager(m_oRedline);
			m_searchManager.OnSearchResults +=  new SearchManager.SearchResultsHandler(SearchManager_OnSearchResults);
			m_searchManager.OnSearchResultObsolete += new SearchManager.SearchResultHandler(SearchManager_OnSearchResultObsolete);
			m_searchManager.OnSearchComplete += new SearchManager.SearchHandler(SearchManager_OnSearchComplete);
			m_searchManager.OnSearchCancel += new SearchManager.SearchHandler(SearchManager_OnSearchCancel);
			m_searchManager.OnProgressUpdate += new SearchManager.SearchProgressHandler(m_SearchManager_OnProgressUpdate);

			m_oRedline.OnDocumentTabSwitch += new DocumentTabHandler(m_oRedline_OnDocumentTabSwitch);
			m_oRedline.Documents.OnDocClose += new DocumentHandler(Documents_OnDocClose);
			m_oRedline.Documents.OnDocClosed += new Handler(Documents_OnDocClosed);
			m_oRedline.Documents.OnDocOpen += new DocumentHandler(Documents_OnDocOpen);
			m_oRedline.Documents.OnDocRebuild += new DocumentHandler(Documents_OnDocRebuild);
			RefreshDisplay();
		}

		void Documents_OnDocClosed()
		{
			RefreshDisplay();
		}

		/// <summary>
		/// Also nulls m_selectedDoc, so clicks and F3 do nothing until a new search runs.
		/// </summary>
		public void ClearResults()
		{
			richTextBoxResults.Text = "";
			richTextBoxResults.Enabled = false;
			labelResults.Text = "";
			m_searchManager.ResetResults();
			m_selectedDoc = null;
		}

		/// <summary>
		/// A missing node leaves the option unchecked. Boolean.Parse throws on any text other than
		/// true or false (ignoring case), but SaveUserSettings writes bool.ToString()
		/// ("True"/"False"), which reads back correctly.
		/// </summary>
		public override void LoadUserSettings(XmlNode pXmlNode)
		{
			XmlNode oNode = pXmlNode.SelectSingleNode("CaseSensitive");
			checkBoxSearch.Checked = (oNode == null) ? false : Boolean.Parse(oNode.FirstChild.Value);
			oNode = pXmlNode.SelectSingleNode("WholeWordsOnly");
			checkBoxMatchWholeWord.Checked = (oNode == null) ? false : Boolean.Parse(oNode.FirstChild.Value);
		}

		public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteElementString("CaseSensitive", checkBoxSearch.Checked.ToString());
			pXmlTextWriter.WriteElementString("WholeWordsOnly", checkBoxMatchWholeWord.Checked.ToString());
		}

		/// <summary>
		/// Only results from the document being closed are cleared; closing any other document
		/// leaves the list alone.
		/// </summary>
		void Documents_OnDocClose(Document oDoc)
		{
			if (m_selectedDoc == oDoc)
			{
				ClearResults();
			}
		}

		void Documents_OnDocOpen(Document oDoc)
		{
			RefreshDisplay();
		}

		void Documents_OnDocRebuild(Document oDoc)
		{
			if (m_selectedDoc == oDoc)
				ClearResults();
		}

		void m_oRedline_OnDocumentTabSwitch(ADocumentTab oDoc)
		{
			RefreshDisplay();
		}

		/// <summary>
		/// With no documents open the whole panel is disabled and the results are discarded;
		/// otherwise the results box is enabled only while a searched document is set.
		/// </summary>
		public void RefreshDisplay()
		{
			bool bEnabled = m_oRedline.Documents.Count > 0;
			Enabled = bEnabled;
			if (!bEnabled)
			{
				richTextBoxResults.Text = "";
				labelResults.Text = "";
				m_searchManager.ResetResults();
				return;
			}
			richTextBoxResults.Enabled = m_selectedDoc != null;
		}

		/// <summary>
		/// The same button starts and cancels. While a search is running, a press only cancels it;
		/// the button text goes back to Search in the complete or cancel handler.
		/// </summary>
		private void Search(object sender, EventArgs e)
		{
			//Cancel the search if we are already searching
			if (m_searchManager.Searching == true)
			{
				m_searchManager.CancelSearch();
				return;
			}

			// These resets happen before the empty-term check, so an empty term still clears the
			// list and binds m_selectedDoc without starting a search.
			m_selectedDoc = m_oRedline.ActiveDocument;
			richTextBoxResults.Text = "";
			richTextBoxResults.Enabled = true;
			m_resultCount = 0;

			if (textBoxSearchTerms.Text != "" && m_searchManager != null)
			{
				m_searchManager.Search(textBoxSearchTerms.Text, checkBoxSearch.Checked, checkBoxMatchWholeWord.Checked, checkBoxSearchPages.Checked, checkBoxSearchComments.Checked);
				buttonSearch.Text = Resources.Cancel;
			}
		}

		/// <summary>
		/// Invoke blocks until the UI thread has applied the value. Events that arrive before the
		/// control has a window handle are dropped.
		/// </summary>
		void m_SearchManager_OnProgressUpdate(int iProgress)
		{
			if (IsHandleCreated)
			{
				Invoke(new SearchManager.SearchProgressHandler(progressBar_OnSearchResultsUpate), new object[] {iProgress});
			}
		}

		/// <summary>
		/// Passes the whole cumulative result list together with the window of this batch,
		/// [iStartIndex, iStartIndex + iCountInBatch).
		/// </summary>
		void SearchManager_OnSearchResults(List<APDFSearchResult> results, int iStartIndex, int iCountInBatch)
		{

			if (IsHandleCreated)
			{
				Invoke(new SearchManager.SearchResultsHandler(ResultsBatch_OnSearchResults), new object[] { results, iStartIndex, iCountInBatch });
			}
		}
		

		/// <summary>
		/// Removes the line for a result that no longer applies. The +1 also removes the line break
		/// at the end of that line. Any exception is reported through PDFUtil.Report.Err and not
		/// thrown out of the handler.
		/// </summary>
		void SearchManager_OnSearchResultObsolete(APDFSearchResult result, int iIndex)
		{
			//Guard against trying to remove a result that the user has already managed to scroll past.
			if (iIndex < richTextBoxResults.Lines.Length)
			{
				try
				{
					int intStart = richTextBoxResults.GetFirstCharIndexFromLine(iIndex);
					int intLength = richTextBoxResults.Lines[iIndex].Length;
					richTextBoxResults.Text = richTextBoxResults.Text.Remove(intStart, intLength + 1);

					if (iIndex < m_highlightSelectedResult)
						m_highlightSelectedResult--;
					if (m_highlightSelectedResult >= 0 && m_highlightSelectedResult < richTextBoxResults.Lines.Length)
					{
						intStart = richTextBoxResults.GetFirstCharIndexFromLine(m_highlightSelectedResult);
						intLength = richTextBoxResults.Lines[m_highlightSelectedResult].Length;
						// Reselects the highlighted line by giving the length as negative,
						// counting back from the end of the line.
						richTextBoxResults.Select(intStart + intLength, -intLength);
					}
				}
				catch (Exception x)
				{
					PDFUtil.Report.Err(x);
				}
			}
		}

		void progressBar_OnSearchResultsUpate(int iProgress)
		{
			progressBarSearch.Value = iProgress;
		}

		void SearchManager_OnSearchCancel()
		{
			if (IsHandleCreated)
			{
				Invoke(new SearchManager.SearchHandler(ResultsBatch_OnSearchCancel), null);
			}
		}

		void SearchManager_OnSearchComplete()
		{
			if (IsHandleCreated)
			{
				Invoke(new SearchManager.SearchHandler(ResultsBatch_OnSearchComplete), null);
			}
		}

		/// <summary>
		/// Puts the button text back to Search, shows the count found before the cancel, and
		/// empties the progress bar.
		/// </summary>
		void ResultsBatch_OnSearchCancel()
		{
			buttonSearch.Text = Resources.Search;
			labelResults.Text = string.Format(Resources.DockTabSearch_ResultsGroupTitle_Cancel, m_resultCount);
			progressBarSearch.Value = 0;	
		}

		void ResultsBatch_OnSearchComplete()
		{
			buttonSearch.Text = Resources.Search;
			labelResults.Text = string.Format(Resources.DockTabSearch_ResultsGroupTitle_Success, m_resultCount);
			progressBarSearch.Value = 0;
		}

		/// <summary>
		/// Builds all of the batch's text first, then appends it to the box in one call, then
		/// colours each match. Each offset is the text already in the box, plus the text built so
		/// far in this batch, plus MatchStart within the result string. For example, with 40
		/// characters in the box, a first result of 25 characters with MatchStart 6 starts at 46,
		/// and a second result with MatchStart 3 starts at 40+25+3 = 68.
		/// </summary>
		void ResultsBatch_OnSearchResults(List<APDFSearchResult> results, int iStartIndex, int iCountInBatch)
		{
			m_stringBuilder.Length = 0;

			m_resultCount = results.Count;

			if (m_resultIndexList.Count < iCountInBatch)
			{
				m_resultIndexList = new List<int>(iCountInBatch);
				for (int i = 0; i < iCountInBatch; i++ )
					m_resultIndexList.Add(0);
			}
			if (m_resultLengthList.Count < iCountInBatch)
			{
				m_resultLengthList = new List<int>(iCountInBatch);
				for (int i = 0; i < iCountInBatch; i++)
					m_resultLengthList.Add(0);
			}

			//The entire string for the batch is built through a StringBuilder and then appended
			//to the text box so that everything is added at the end of the string en masse.
			for (int i = iStartIndex; i < iStartIndex + iCountInBatch; i++)
			{
				APDFSearchResult currentResult = results[i];
				// The index is relative to the batch (i - iStartIndex), so the lists only need to
				// hold iCountInBatch entries.
				m_resultIndexList[i - iStartIndex] = m_stringBuilder.Length + richTextBoxResults.Text.Length + currentResult.MatchStart;
				m_resultLengthList[i - iStartIndex] = currentResult.MatchLength;
					
				m_stringBuilder.Append(currentResult.ResultString);
			}
			
			
			richTextBoxResults.AppendText(m_stringBuilder.ToString());
			labelResults.Text = m_resultCount + " " + Resources.DockTabSearch_ResultsFoundSuffix;

			//We could do this in the above loop in a less efficient way but it wouldn't be any faster.  It could possibly
			//be made so if we could set the document text during each itereation and perform a RefreshResults call after each iteration
			for (int i = 0; i < iCountInBatch; i++)
			{
				richTextBoxResults.Select(m_resultIndexList[i] , m_resultLengthList[i]);
				richTextBoxResults.SelectionColor = Color.Blue;
			}
			// Processes pending window messages so the list repaints and input is handled between
			// batches.
			Application.DoEvents();
		}

		/// <summary>
		/// Enter runs the same toggle as the button, so it cancels a search that is already
		/// running.
		/// </summary>
		private void textBoxSearchTerms_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
				Search(null, null);
		}

		/// <summary>
		/// Turns the click point into a character index and then a line; that line number is used
		/// directly as the result index.
		/// </summary>
		private void richTextBoxResults_MouseDown(object sender, MouseEventArgs e)
		{
			int iCharIndex = richTextBoxResults.GetCharIndexFromPosition(e.Location);
			int iLine = richTextBoxResults.GetLineFromCharIndex(iCharIndex);
            HighlightResult(iLine, (e.Button != MouseButtons.Right));

			if (m_searchManager != null && m_searchManager.Results != null && m_searchManager.Results.Count > iLine)
			{
				APDFSearchResult oResult = m_searchManager.Results[iLine] as APDFSearchResult;

				if (oResult is PDFTextResult && e.Button == MouseButtons.Right)
				{
					//Audit permissions to see what is accessible through the context menu
					DocSecurityFlags flags = oResult.Page.Doc.DocSecurityFlags;
					// The bookmark needs assemble and remote-save rights, hyperlink and redaction
					// need comment and remote-save rights, and the four markup items need comment
					// rights only.
					addBookmarkToolStripMenuItem.Enabled      = flags.CanAssembleDocument && flags.CanSaveRemote;

					addHyperlinkToolStripMenuItem.Enabled     = flags.CanComment && flags.CanSaveRemote;
					markForRedactionToolStripMenuItem.Enabled = flags.CanComment && flags.CanSaveRemote;
					highlightTextToolStripMenuItem.Enabled    = flags.CanComment;
					underlineTextToolStripMenuItem.Enabled    = flags.CanComment;
					squigglyTextToolStripMenuItem.Enabled     = flags.CanComment;
					crossOutTextToolStripMenuItem.Enabled     = flags.CanComment;

					contextMenuStripSearch.Show(richTextBoxResults, e.Location);
				}
			}
		}

        private void addBookmarkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Works on the selection that HighlightResult just built from the match characters. A
            // null selection does nothing, and CRLF pairs are removed so the bookmark title is on
            // one line.
            string selText = m_oRedline.GetSelectionManager().GetCurrentSelection().getSelStr();
            if (selText == null) return;
            selText = selText.Replace("\r\n", "");

            m_oRedline.AddBookmark(selText);
        }

        private void hyperlinkTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_oRedline.GetSelectionManager().HyperlinkSelectedText();
        }

        private void redactTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_oRedline.GetSelectionManager().GetCurrentSelection().MarkTextForRedaction();
        }

        private void highlightTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_oRedline.GetSelectionManager().HighlightSelectedText();
        }

        private void underlineTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_oRedline.GetSelectionManager().UnderlineSelectedText();
        }

        private void squigglyTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_oRedline.GetSelectionManager().SquigglySelectedText();
        }

        private void crossOutTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_oRedline.GetSelectionManager().StrikeOutSelectedText();
        }

		public void NextResult()
		{
			int iNextResult = m_highlightSelectedResult + 1;
			if (iNextResult < m_searchManager.Results.Count)
				HighlightResult(iNextResult, true);
			else
				HighlightResult(0, true);
		}

		public void PreviousResult()
		{
			int iPrevResult = m_highlightSelectedResult - 1;
			if (iPrevResult >= 0)
				HighlightResult(iPrevResult, true);
			else
				HighlightResult(m_searchManager.Results.Count - 1, true);
		}
		
		/// <summary>
		/// Brings the searched document to the front and goes ahead only if it actually became the
		/// active document with a PDF view. It bounds-checks the line against both the text box and
		/// the result list. m_highlightSelectedResult is updated before the disposed-page check, so
		/// a warning still moves the current position.
		/// </summary>
		private void HighlightResult(int iLineIndex, bool jumpToResult)		{
			PDFDocumentTab viewManager;

			if (m_selectedDoc == null)
				return;

			if (m_searchManager.Results.Count == 0)
				return;

			m_oRedline.DockContainer.DocumentManager.Show(m_selectedDoc);

			if (m_oRedline.ActiveDocument != m_selectedDoc)
				return;

			viewManager = m_oDocumentManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
			if (viewManager == null)
				return;

			if (iLineIndex < richTextBoxResults.Lines.Length && m_searchManager.Results != null && iLineIndex < m_searchManager.Results.Count)
			{
				m_highlightSelectedResult = iLineIndex;
				APDFSearchResult result = m_searchManager.Results[m_highlightSelectedResult];
				if (result.Page.Doc == m_oRedline.ActiveDocument)
				{
					if (result.Page.Disposed)
					{
						m_oRedline.DoWarningMessage(Mirilix.Redline.Properties.Resources.DockTabSearch_DisposedMessage);
						return;
					}
					int intStart = richTextBoxResults.GetFirstCharIndexFromLine(m_highlightSelectedResult);
					int intLength = richTextBoxResults.Lines[m_highlightSelectedResult].Length;
					richTextBoxResults.Select(intStart + intLength, -intLength);

                    if (result is PDFTextResult)
                    {
                        viewManager.DocumentView.SetPage(result.Page.Index, false);
                        m_oRedline.GetSelectionManager().DeselectAll();
                        // For text results it replaces the current selection with the match
                        // characters, so the context menu actions apply to exactly this match.
                        if (result is PDFTextResult)
                        {
                            PDFTextResult pTextRes = (PDFTextResult)result;
                            foreach (PDFTextChar ch in pTextRes.Match)
                                ch.Selected = true;
                        }
                        m_oDocumentManager.ActiveViewManager.DocumentView.JumpToRectangle(result.GetBounds(), result.Page);
                    }
                    else if (result is PDFAnnotationResult)
                    {
						PDFAnnotationResult annotationResult = result as PDFAnnotationResult;
						var annot = annotationResult.Annotation;
						AnnotationText annotText = annot as AnnotationText;
						// A text annotation with a State is not shown itself; the view jumps to
						// the annotation it replies to (InReplyTo), and if that is null nothing
						// happens.
						if (annotText != null && annotText.State != null)
						{
							annot = annotText.InReplyTo;
						}

						if (annot != null)
						{
							m_oDocumentManager.ActiveViewManager.DocumentView.JumpToMarkup(annot, true);
							viewManager.DocumentView.ActiveAnnotation = annot;
							m_oRedline.UpdateMarkupLists(m_oDocumentManager.ActiveViewManager);
						}
                    } 
				}
			}
		}

		/// <summary>
		/// Shift+F3 moves back; F3 or Down moves forward; Up moves back; Shift with any other key
		/// does nothing. Every key press is suppressed, whether or not it was handled.
		/// </summary>
		private void DockTabSearch_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Modifiers == Keys.Shift)
			{
				switch (e.KeyCode)
				{
					case Keys.F3:
						PreviousResult();
						break;
					default:
						break;
				}
			}
			else
			{
				switch (e.KeyCode)
				{
					case Keys.F3:
					case Keys.Down:
						NextResult();
						break;
					case Keys.Up:
						PreviousResult();
						break;
					default:
						break;
				}
			}
			e.SuppressKeyPress = true;
		}

		/// <summary>
		/// Like a button press, this cancels a running search and does not start a new one.
		/// </summary>
		internal void SearchForText(string text)
		{
			textBoxSearchTerms.Text = text;
			Search(null, null);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing the container also disposes the context menu strip, which was created with
			// it.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabSearch));
			this.labelSearchTerms = new System.Windows.Forms.Label();
			this.textBoxSearchTerms = new System.Windows.Forms.TextBox();
			this.checkBoxSearchPages = new System.Windows.Forms.CheckBox();
			this.checkBoxSearchComments = new System.Windows.Forms.CheckBox();
			this.checkBoxSearch = new System.Windows.Forms.CheckBox();
			this.buttonSearch = new System.Windows.Forms.Button();
			this.groupBoxCriteria = new System.Windows.Forms.GroupBox();
			this.checkBoxMatchWholeWord = new System.Windows.Forms.CheckBox();
			this.groupBoxResults = new System.Windows.Forms.GroupBox();
			this.labelResults = new System.Windows.Forms.Label();
			this.richTextBoxResults = new System.Windows.Forms.RichTextBox();
			this.progressBarSearch = new System.Windows.Forms.ProgressBar();
			this.contextMenuStripSearch = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addBookmarkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.markForRedactionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.highlightTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.underlineTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.squigglyTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.crossOutTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addHyperlinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBoxCriteria.SuspendLayout();
			this.groupBoxResults.SuspendLayout();
			this.contextMenuStripSearch.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oDockTabHeader
			// 
            resources.ApplyResources(this.m_oDockTabHeader, "m_oDockTabHeader");
			// 
			// labelSearchTerms
			// 
            resources.ApplyResources(this.labelSearchTerms, "labelSearchTerms");
			this.labelSearchTerms.Name = "labelSearchTerms";
			// 
			// textBoxSearchTerms
			// 
            resources.ApplyResources(this.textBoxSearchTerms, "textBoxSearchTerms");
			this.textBoxSearchTerms.Name = "textBoxSearchTerms";
			this.textBoxSearchTerms.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSearchTerms_KeyPress);
			// 
			// checkBoxSearchPages
			// 
            resources.ApplyResources(this.checkBoxSearchPages, "checkBoxSearchPages");
			this.checkBoxSearchPages.Name = "checkBoxSearchPages";
			this.checkBoxSearchPages.UseVisualStyleBackColor = true;
			// 
			// checkBoxSearchComments
			// 
            resources.ApplyResources(this.checkBoxSearchComments, "checkBoxSearchComments");
			this.checkBoxSearchComments.Name = "checkBoxSearchComments";
			this.checkBoxSearchComments.UseVisualStyleBackColor = true;
			// 
			// checkBoxSearch
			// 
            resources.ApplyResources(this.checkBoxSearch, "checkBoxCaseSensitive");
			this.checkBoxSearch.Name = "checkBoxCaseSensitive";
			this.checkBoxSearch.UseVisualStyleBackColor = true;
			// 
			// buttonSearch
			// 
            resources.ApplyResources(this.buttonSearch, "buttonSearch");
			this.buttonSearch.Name = "buttonSearch";
			this.buttonSearch.UseVisualStyleBackColor = true;
			this.buttonSearch.Click += new System.EventHandler(this.Search);
			// 
			// groupBoxCriteria
			// 
			this.groupBoxCriteria.Controls.Add(this.checkBoxMatchWholeWord);
			this.groupBoxCriteria.Controls.Add(this.checkBoxSearch);
			this.groupBoxCriteria.Controls.Add(this.buttonSearch);
			this.groupBoxCriteria.Controls.Add(this.labelSearchTerms);
			this.groupBoxCriteria.Controls.Add(this.textBoxSearchTerms);
			this.groupBoxCriteria.Controls.Add(this.checkBoxSearchPages);
			this.groupBoxCriteria.Controls.Add(this.checkBoxSearchComments);
            resources.ApplyResources(this.groupBoxCriteria, "groupBoxCriteria");
			this.groupBoxCriteria.Name = "groupBoxCriteria";
			this.groupBoxCriteria.TabStop = false;
			// 
			// checkBoxMatchWholeWord
			// 
			resources.ApplyResources(this.checkBoxMatchWholeWord, "checkBoxWholeWord");
			this.checkBoxMatchWholeWord.Name = "checkBoxWholeWord";
			this.checkBoxMatchWholeWord.UseVisualStyleBackColor = true;
			// 
			// groupBoxResults
			// 
			this.groupBoxResults.Controls.Add(this.labelResults);
			this.groupBoxResults.Controls.Add(this.richTextBoxResults);
            resources.ApplyResources(this.groupBoxResults, "groupBoxResults");
			this.groupBoxResults.Name = "groupBoxResults";
			this.groupBoxResults.TabStop = false;
			// 
			// labelResults
			// 
            resources.ApplyResources(this.labelResults, "labelResults");
			this.labelResults.Name = "labelResults";
			// 
			// richTextBoxResults
			// 
            resources.ApplyResources(this.richTextBoxResults, "richTextBox");
			this.richTextBoxResults.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBoxResults.Cursor = System.Windows.Forms.Cursors.Hand;
			this.richTextBoxResults.Name = "richTextBox";
			this.richTextBoxResults.ReadOnly = true;
			this.richTextBoxResults.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DockTabSearch_KeyDown);
			this.richTextBoxResults.MouseDown += new System.Windows.Forms.MouseEventHandler(this.richTextBoxResults_MouseDown);
			// 
			// progressBarSearch
			// 
            resources.ApplyResources(this.progressBarSearch, "progressBar");
			this.progressBarSearch.Name = "progressBar";
			// 
			// contextMenuStripSearch
			// 
			this.contextMenuStripSearch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addBookmarkToolStripMenuItem,
            this.addHyperlinkToolStripMenuItem,
            this.markForRedactionToolStripMenuItem,
            this.toolStripMenuItem1,
            this.highlightTextToolStripMenuItem,
            this.underlineTextToolStripMenuItem,
            this.squigglyTextToolStripMenuItem,
            this.crossOutTextToolStripMenuItem});
			this.contextMenuStripSearch.Name = "contextMenuStripSearch";
            resources.ApplyResources(this.contextMenuStripSearch, "contextMenuStripSearch");
			// 
			// addBookmarkToolStripMenuItem
			// 
			this.addBookmarkToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.New_bookmark_icon;
			this.addBookmarkToolStripMenuItem.Name = "addBookmarkToolStripMenuItem";
			resources.ApplyResources(this.addBookmarkToolStripMenuItem, "addBookmarkToolStripMenuItem");
			this.addBookmarkToolStripMenuItem.Click += new System.EventHandler(this.addBookmarkToolStripMenuItem_Click);
			// 
			// markForRedactionToolStripMenuItem
			// 
			this.markForRedactionToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.Redact_icon;
			this.markForRedactionToolStripMenuItem.Name = "markForRedactionToolStripMenuItem";
			resources.ApplyResources(this.markForRedactionToolStripMenuItem, "markForRedactionToolStripMenuItem");
			this.markForRedactionToolStripMenuItem.Click += new System.EventHandler(this.redactTextToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// highlightTextToolStripMenuItem
			// 
			this.highlightTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.markup_highlight;
			this.highlightTextToolStripMenuItem.Name = "highlightTextToolStripMenuItem";
			resources.ApplyResources(this.highlightTextToolStripMenuItem, "highlightTextToolStripMenuItem");
			this.highlightTextToolStripMenuItem.Click += new System.EventHandler(this.highlightTextToolStripMenuItem_Click);
			// 
			// underlineTextToolStripMenuItem
			// 
			this.underlineTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.markup_underline;
			this.underlineTextToolStripMenuItem.Name = "underlineTextToolStripMenuItem";
			resources.ApplyResources(this.underlineTextToolStripMenuItem, "underlineTextToolStripMenuItem");
			this.underlineTextToolStripMenuItem.Click += new System.EventHandler(this.underlineTextToolStripMenuItem_Click);
			// 
			// squigglyTextToolStripMenuItem
			// 
			this.squigglyTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.markup_squiggly;
			this.squigglyTextToolStripMenuItem.Name = "squigglyTextToolStripMenuItem";
			resources.ApplyResources(this.squigglyTextToolStripMenuItem, "squigglyTextToolStripMenuItem");
			this.squigglyTextToolStripMenuItem.Click += new System.EventHandler(this.squigglyTextToolStripMenuItem_Click);
			// 
			// crossOutTextToolStripMenuItem
			// 
			this.crossOutTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.markup_strikeout;
			this.crossOutTextToolStripMenuItem.Name = "crossOutTextToolStripMenuItem";
			resources.ApplyResources(this.crossOutTextToolStripMenuItem, "crossOutTextToolStripMenuItem");
			this.crossOutTextToolStripMenuItem.Click += new System.EventHandler(this.crossOutTextToolStripMenuItem_Click);
			// 
			// addHyperlinkToolStripMenuItem
			// 
			this.addHyperlinkToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.link;
			this.addHyperlinkToolStripMenuItem.Name = "addHyperlinkToolStripMenuItem";
			resources.ApplyResources(this.addHyperlinkToolStripMenuItem, "addHyperlinkToolStripMenuItem");
			this.addHyperlinkToolStripMenuItem.Click += new System.EventHandler(this.hyperlinkTextToolStripMenuItem_Click);
			// 
			// DockTabSearch
			// 
            resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxResults);
			this.Controls.Add(this.progressBarSearch);
			this.Controls.Add(this.groupBoxCriteria);
			this.Name = "DockTabSearch";
			this.groupBoxCriteria.ResumeLayout(false);
			this.groupBoxCriteria.PerformLayout();
			this.groupBoxResults.ResumeLayout(false);
			this.groupBoxResults.PerformLayout();
			this.contextMenuStripSearch.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelSearchTerms;
		private System.Windows.Forms.TextBox textBoxSearchTerms;
		/// <summary>
		/// This is the case-sensitive option: its designer name is checkBoxCaseSensitive, and it is
		/// saved under CaseSensitive.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxSearch;
		private System.Windows.Forms.Button buttonSearch;
		private System.Windows.Forms.GroupBox groupBoxCriteria;
		private System.Windows.Forms.GroupBox groupBoxResults;
		private System.Windows.Forms.ProgressBar progressBarSearch;
		private RichTextBox richTextBoxResults;
		private Label labelResults;
		/// <summary>
		/// Saved under WholeWordsOnly and passed to SearchManager.Search as the whole-word flag.
		/// </summary>
		private CheckBox checkBoxMatchWholeWord;
		private CheckBox checkBoxSearchPages;
		private CheckBox checkBoxSearchComments;
		private ContextMenuStrip contextMenuStripSearch;
		private ToolStripMenuItem addBookmarkToolStripMenuItem;
		private ToolStripMenuItem highlightTextToolStripMenuItem;
		private ToolStripMenuItem underlineTextToolStripMenuItem;
		private ToolStripMenuItem squigglyTextToolStripMenuItem;
		private ToolStripMenuItem crossOutTextToolStripMenuItem;
		private ToolStripMenuItem markForRedactionToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripMenuItem addHyperlinkToolStripMenuItem;
	}
}
