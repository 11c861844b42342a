/*
 * A dockable search panel that takes terms and option check boxes from its own controls and hands
 * them to a SearchManager. The manager reports results, progress, completion, cancellation and
 * stale results through events, and each handler runs its work on this control's thread with
 * Invoke. Results appear in tlView as one tree per document, with one child node per match;
 * batches for the same document are appended to the newest tree. Selecting a match activates its
 * document, jumps to the match and passes the selected pages to the thumbnails tab. Document close
 * and rebuild events remove that document's tree and its manager results, and the options are
 * saved and restored through user settings.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.IO;

using Mirilix.Framework;
using Mirilix.Framework.Dock;
using DockTabThumbnails = Mirilix.Framework.Tabs.DockTabThumbnails;

using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult;
using Mirilix.Framework.View;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.Annotations;

#endregion //Using Directives

namespace Mirilix.Viewer
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Search tab docked on the right; as an ICollapsePanelContainer it tells its collapse panels
    /// where their headers start, below the toolstrip.
    /// </summary>
    public class DockTabSearchLt : DockTab, ICollapsePanelContainer
    {
       
        #region Class Objects

        /// <summary>
        /// Created only when Redline.Core is non-null at construction; HasResults, RefreshDisplay
        /// and the search handlers dereference it directly, so they need that to have happened.
        /// </summary>
        private SearchManager m_oSearchManager;
        /// <summary>
        /// Running total of matches added during the current search: Search sets it to 0, each
        /// result batch adds its pCount, and the status line shows it.
        /// </summary>
        private int m_iCount;
        /// <summary>
        /// Restored and saved through user settings, but Search sets it back to CurrentFile before
        /// every search, so only that mode is ever searched.
        /// </summary>
        private SearchManager.SearchModeItem.SearchModeEnum m_eDefaultMode;
        /// <summary>
        /// Document whose tree was created last; OnSearchResultsStub compares each batch's document
        /// with it to decide whether a new tree is needed. Search sets it to null, so the first
        /// batch of a search always starts a new tree.
        /// </summary>
        private Document m_oLastSearchedDoc;
        /// <summary>
        /// Copy of the search text taken when the search starts; the text box can change later
        /// without affecting the running search.
        /// </summary>
        private string m_sSearchTerms;
        /// <summary>
        /// One-shot timer that moves keyboard focus to the document canvas shortly after a
        /// form-field result has been selected.
        /// </summary>
        private System.Windows.Forms.Timer m_oDelayFocusTimer;

        #endregion //Class Objects

        #region SearchInItem

        /// <summary>
        /// Wraps a search mode for display; ToString sends every mode, through the default branch,
        /// to the current-document resource string.
        /// </summary>
        private class SearchInItem
        {
            private SearchManager.SearchModeItem.SearchModeEnum m_eMode;
            public SearchInItem( SearchManager.SearchModeItem.SearchModeEnum pMode )
            {
                m_eMode = pMode;
            }
            public SearchManager.SearchModeItem.SearchModeEnum Mode
            {
                get { return m_eMode; }
            }
            public override string ToString()
            {                
                switch (m_eMode)
                { default: 
                    case SearchManager.SearchModeItem.SearchModeEnum.CurrentFile: 
                    return Mirilix.Viewer.Properties.Resources.StrCurrentDocument;
                }
            }
        }

        #endregion //SearchInItem


        #region Constructor

        /// <summary>
        /// True only while RefreshDisplay runs; comboBoxSearchIn_SelectedIndexChanged returns early
        /// while it is set, so control changes made during a refresh do not start another refresh.
        /// </summary>
        private bool m_bRefreshing;

        public DockTabSearchLt()
        {
            // Must run first, because every later line configures controls that the designer code
            // creates.
            InitializeComponent();

            m_eDefaultMode = SearchManager.SearchModeItem.SearchModeEnum.CurrentFile;
            m_oLastSearchedDoc = null;

            #region System Colors
            // Both collapse panels use the system control colour for their background.
            collapsePanelCriteria.BackColor = SystemColors.Control;
            collapsePanelOptions.BackColor = SystemColors.Control;

            #endregion

            #region TLView
            // The wheel hook decides whether tlView scrolls itself or the event goes to the input
            // manager; the key hooks send keys to the base handlers, because this class overrides
            // its own key handlers to do nothing.
            tlView.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(tlView_OnBeforeMouseWheel);
            tlView.OnKeyDownExtra += new KeyEventHandler(tlView_OnKeyDownExtra);
            tlView.OnKeyUpExtra += new KeyEventHandler(tlView_OnKeyUpExtra);
            // Manual grouping means that nodes appear only through AddManualNode and leave through
            // ClearManualNodes or RemoveManualNode, which this class uses to keep one tree per
            // document.
            tlView.GroupStyle = TLView.GroupStyleEnum.Manual;
            tlView.AllowTreeSelection = false;
            tlView.ShowHeader = false;
            // One column named "Result", 200 wide, with no header shown, so each row shows just
            // its sub-item 0.
            tlView.AddColumn(new TLColumn(@"Result", 200, true, false));
            tlView.ActiveColumnIndex = 0;
            tlView.BackColor = Mirilix.Windows.UI.Themes.BBTheme.Theme.UIBackgroundColor;
            #endregion //TLView

            // 10 ms interval; the Tick handler stops the timer before it does anything, so each
            // Start gives exactly one tick.
            m_oDelayFocusTimer = new System.Windows.Forms.Timer();
            m_oDelayFocusTimer.Interval = 10;
            m_oDelayFocusTimer.Tick += new System.EventHandler(m_oDelayFocusTimer_Tick);
            m_bRefreshing = false;

            // The search manager and all application events are wired up only when the core
            // exists; without it the tab has no manager at all.
            if (Redline.Core != null)
            {
                #region Initialize SearchManager
                m_oSearchManager = new SearchManager();
                // Each manager event goes to a handler that only calls Invoke, so the matching
                // Stub method updates the controls on this control's thread.
                m_oSearchManager.OnSearchResults += new SearchManager.SearchResultsHandler(m_oSearchManager_OnSearchResults);
                m_oSearchManager.OnSearchResultObsolete += new SearchManager.SearchResultHandler(m_oSearchManager_OnSearchResultObsolete);
                m_oSearchManager.OnSearchResultObsoleteComplete += new SearchManager.SearchHandler(m_oSearchManager_OnSearchResultObsoleteComplete);
                m_oSearchManager.OnSearchComplete += new SearchManager.SearchHandler(m_oSearchManager_OnSearchComplete);
                m_oSearchManager.OnSearchCancel += new SearchManager.SearchHandler(m_oSearchManager_OnSearchCancel);
                m_oSearchManager.OnProgressUpdate += new SearchManager.SearchProgressHandler(m_oSearchManager_OnProgressUpdate);
                #endregion //Initialize SearchManager

                #region Register Events
                // Close and rebuild remove that document's results; closed, open and context
                // switch only refresh the enabled state of the toolbar buttons.
                Redline.Core.OnDocumentContextSwitch += new HandlerDocumentContext(m_oRedline_OnDocumentContextSwitch);
                Redline.Core.Documents.OnDocClose += new HandlerDocument(Documents_OnDocClose);
                Redline.Core.Documents.OnDocClosed += new HandlerDocumentBool(Documents_OnDocClosed);
                Redline.Core.Documents.OnDocOpen += new DradeZa.HandlerDocumentBool(Documents_OnDocOpen);
                Redline.Core.Documents.OnDocRebuild += new HandlerDocument(Documents_OnDocRebuild);
                #endregion //Register Events

                // Registers the search box with the application's autocomplete under the key
                // "Search".
                Redline.Core.AutoCompleteManager.RegisterTextBox(textBoxSearchTerms as TextBox, "Search");

                RefreshDisplay();
            }
            // These two subscriptions sit outside the core check, so tlView selection and mouse-up
            // events are handled even without a search manager.
            tlView.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(tlView_OnSelectedNodesChanged);
            tlView.MouseUp += new MouseEventHandler(tlView_MouseUp);
        }

        /// <summary>
        /// Does the same as FocusTextBox() without an argument: it only focuses the box and leaves
        /// the text unchanged.
        /// </summary>
        public void FocusOnSearchTextBox()
        {
            textBoxSearchTerms.Focus();
        }

        #endregion //Constructor

        #region Event Handlers
        public override DockSideEnu DefaultDockSide
        {
            get{ return DockSideEnu.Right; }
        }

        /// <summary>
        /// Maps the wheel location from tlView coordinates to this tab's coordinates. If the
        /// pointer lies inside the tab, it returns true; otherwise it passes the event to
        /// Redline.Core.InputManager with tlView as sender and returns false.
        /// </summary>
        bool tlView_OnBeforeMouseWheel(object sender, MouseEventArgs e)
        {
            Point pt = tlView.PointToScreen(e.Location);
            pt = this.PointToClient(pt);

            if (this.ClientRectangle.Contains(pt))
                return true;
            else
                Redline.Core.InputManager.MouseWheel(tlView, e);

            return false;
        }

        /// <summary>
        /// The sender's coordinates are converted through screen space into tlView client
        /// coordinates, and a new MouseEventArgs is built because its location cannot be changed.
        /// Example: sender at screen (100,50) with e at (10,10) gives screen (110,60); with tlView
        /// at screen (100,40) that becomes (10,20).
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                Point packRelative = ctrl.PointToScreen(e.Location);
                Point docTabRelative = tlView.PointToClient(packRelative);
                e = new MouseEventArgs(e.Button, e.Clicks, docTabRelative.X,  docTabRelative.Y,  e.Delta);
            }
            tlView.DoMouseWheel(tlView, e);
        }

        /// <summary>
        /// Calls the base implementation directly, so key events from tlView go past this class's
        /// empty overrides below.
        /// </summary>
        private void tlView_OnKeyDownExtra(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(sender, e);
        }

        private void tlView_OnKeyUpExtra(object sender, KeyEventArgs e)
        {
            base.OnKeyUp(sender, e);
        }

        /// <summary>
        /// These empty overrides discard key events that reach the tab itself; only keys coming
        /// from tlView get to the base handlers, through the hooks above.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        protected override void OnKeyPress(object sender, KeyPressEventArgs e)
        {
        }
        #endregion

        #region ISaveableControl Members

        /// <summary>
        /// Called when loading user settings.
        /// </summary>
        /// <param name="pXel"></param>
        public override void LoadUserSettings(XElement pXel)
        {
            // Each element that is missing falls back to a default: unchecked for the check boxes,
            // CurrentFile for the mode and collapsed for the options panel. Boolean.Parse throws
            // if an element holds anything other than true or false, in any letter case.
            XElement pElement = pXel.Element("Filenames");

            pElement = pXel.Element("FileProperties");
            this.checkBoxSearchFileProperties.Checked = (pElement != null) ? Boolean.Parse(pElement.Value) : false;

            pElement = pXel.Element("CaseSensitive");
            this.checkBoxCaseSensitive.Checked = (pElement != null) ? Boolean.Parse(pElement.Value) : false;
                    
            pElement = pXel.Element("WholeWordsOnly");
            this.checkBoxWholeWordsOnly.Checked = (pElement != null) ? Boolean.Parse(pElement.Value) : false;

            pElement = pXel.Element("Mode");
            // Enum.Parse expects an enum member name, as SaveUserSettings writes it; a name the
            // enum does not define throws ArgumentException.
            m_eDefaultMode = (pElement != null) ? (SearchManager.SearchModeItem.SearchModeEnum)Enum.Parse(typeof(SearchManager.SearchModeItem.SearchModeEnum), pElement.Value) : SearchManager.SearchModeItem.SearchModeEnum.CurrentFile;

            pElement = pXel.Element("CollapseOptions");
            // The fallback is true, so without a saved value the options panel starts collapsed,
            // even though the designer sets Collapsed to false.
            this.collapsePanelOptions.Collapsed = (pElement != null) ? Boolean.Parse(pElement.Value) : true;
        }

        /// <summary>
        /// Called when saving user settings.
        /// </summary>
        /// <param name="pXmlTextWriter"></param>
        public override void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            // Writes the element names that LoadUserSettings reads, with booleans as "True" or
            // "False". The search-pages and form-fields check boxes are not written, so they keep
            // their checked designer defaults on every load.
            pXmlTextWriter.WriteElementString("FileProperties", this.checkBoxSearchFileProperties.Checked.ToString());
            pXmlTextWriter.WriteElementString("CaseSensitive", this.checkBoxCaseSensitive.Checked.ToString());
            pXmlTextWriter.WriteElementString("WholeWordsOnly", this.checkBoxWholeWordsOnly.Checked.ToString());
            pXmlTextWriter.WriteElementString("Mode", m_eDefaultMode.ToString());
            pXmlTextWriter.WriteElementString("CollapseOptions", this.collapsePanelOptions.Collapsed.ToString());
        }
        #endregion //ISaveableControl Members

        #region Methods
        
        /// <summary>
        /// Expand and collapse are enabled only while the manager holds results; clear also needs
        /// no search to be running. The finally block resets m_bRefreshing even if a property
        /// access throws, so the guard in the combo handler cannot stay set.
        /// </summary>
        public void RefreshDisplay()
        {
            try
            {
                m_bRefreshing = true;

                bool bDocument = (Redline.Core.ActiveDocument != null);

                bool bResults = HasResults;

                toolStripButtonExpandAll.Enabled = bResults;
                toolStripButtonCollapseAll.Enabled = bResults;
                toolStripButtonClearSearchResults.Enabled = bResults && !m_oSearchManager.Searching;
            }
            finally
            {
                    m_bRefreshing = false;
            }
        }

        #region public
        /// <summary>
        /// These three properties pass straight through to their check boxes; SearchComments reads
        /// and writes the markups box.
        /// </summary>
        public bool SearchPages
        {
            set { checkBoxSearchPages.Checked = value; }
            get { return checkBoxSearchPages.Checked; }
        }

        public bool SearchFormFields
        {
            set { checkBoxSearchFormFields.Checked = value; }
            get { return checkBoxSearchFormFields.Checked; }
        }

        public bool SearchComments
        {
            set { checkBoxSearchMarkups.Checked = value; }
            get { return checkBoxSearchMarkups.Checked; }
        }

        /// <summary>
        /// Counts the manager's result list, not the nodes in tlView, so it can differ from what
        /// the tree currently shows.
        /// </summary>
        public bool HasResults
        {
            get { return m_oSearchManager.Results.Count > 0; }
        }

        public void FocusTextBox()
        {
                textBoxSearchTerms.Focus();
        }

        /// <summary>
        /// Replaces the text and focuses the box without starting a search, unlike Search(string).
        /// </summary>
        public void FocusTextBox(string pWord)
        {
                textBoxSearchTerms.Text = pWord;
                textBoxSearchTerms.Focus();
        }

        /// <summary>
        /// Starts from the selection, or the first top-level node when nothing is selected, and
        /// moves to the next sibling, wrapping to Nodes[0] when there is none. Landing on a
        /// document tree moves down to its first match; a tree with no children selects nothing.
        /// Example: with no selection and a first tree of 3 matches, the first call selects that
        /// tree's first match.
        /// </summary>
        public void NextResult()
        {
            if (tlView.Nodes.Count > 0)
            {
                TLNode node = tlView.SelectedNode;

                if (node == null)
                {
                    node = tlView.Nodes[0];
                }
                else
                {
                    TLNode nextNode = node.NextNode;

                    if (nextNode != null)
                    {
                        node = nextNode;
                    }
                    else
                        node = tlView.Nodes[0];
                }

                // A document tree is only a header row, so the selection moves to its first child
                // instead.
                if (node is TLTree)
                {
                    TLTree tree = node as TLTree;
                    if (tree.ChildCount > 0)
                        node = tree.Children[0];
                    else
                        node = null;
                }

                if (node != null)
                {
                    // ForceNodeVisible scrolls the node into view and reports whether a repaint is
                    // needed; Refresh is called only in that case, after the selection has been
                    // set.
                    bool needRefresh = tlView.ForceNodeVisible(node, false);

                    tlView.SelectedNode = node;

                    if (needRefresh)
                        tlView.Refresh();
                }
            }
        }

        /// <summary>
        /// Mirrors NextResult: it steps to PrevNode, wraps to the last top-level node, and on a
        /// document tree picks its last child. Example: a tree with 4 matches selects Children[3].
        /// </summary>
        public void PreviousResult()
        {
            if (tlView.Nodes.Count > 0)
            {
                TLNode node = tlView.SelectedNode;

                if (node == null)
                {
                    node = tlView.Nodes[0];
                }
                else
                {
                    TLNode prevNode = node.PrevNode;

                    if (prevNode != null)
                    {
                        node = prevNode;
                    }
                    else
                        node = tlView.Nodes[tlView.Nodes.Count - 1];
                }

                if (node is TLTree)
                {
                    TLTree tree = node as TLTree;
                    int count = tree.ChildCount;
                    if (count > 0)
                        node = tree.Children[count-1];
                    else
                        node = null;
                }

                if (node != null)
                {
                    bool bNeedRefresh = tlView.ForceNodeVisible(node, false);
                    tlView.SelectedNode = node;
                    
                    if (bNeedRefresh)
                        tlView.Refresh();
                }
            }
        }

        /// <summary>
        /// Clears the status text, removes every tree and resets the manager's results;
        /// RefreshDisplay then disables the toolbar buttons because HasResults is now false.
        /// </summary>
        public void ClearResults()
        {
            toolStripStatusLabelStatus.Text = "";
            tlView.ClearManualNodes(true);
            m_oSearchManager.ResetResults();
            RefreshDisplay();
        }
        /// <summary>
        /// Cleanup a result if the corrosponding document is closing
        /// </summary>
        /// <param name="pDoc">The document that is closing</param>
        public void ClearResult(Document pDoc)
        {
            // Only the first tree tagged with pDoc is removed, since there is one tree per
            // document; the manager's results for pDoc are reset whether or not a tree was found.
            for (int i = 0; i < tlView.Nodes.Count; i++)
            {
                TLTree resultNode = tlView.Nodes[i] as TLTree;
                if (resultNode != null && resultNode.Tag == pDoc)
                {
                    tlView.RemoveManualNode(resultNode, true); //remove the tree               
                    break;
                }
            }
            m_oSearchManager.ResetResults(pDoc); //remove the searchresult tree for that doc
        }

        /// <summary>
        /// Asks the manager to bring the document forward and then activates it; if it still is not
        /// the active document afterwards, nothing is selected. A result whose page has been
        /// disposed only shows a warning.
        /// </summary>
        private void SelectResult(APDFSearchResult pSearchResult)
        {
            if (!HasResults)
                return;

            Document doc = pSearchResult.Page.Document;
          
            m_oSearchManager.TryActivateNewDocument(doc);

            Redline.Core.ActivateDocument(doc, false);

            if (Redline.Core.ActiveDocument != doc)
                return;
 
            DocumentContext oContext = Redline.Core.ActiveDocumentContext;

            if (pSearchResult.Page.Document == Redline.Core.ActiveDocument)
            {
                if (pSearchResult.Page.Disposed)
                {
                    Redline.Core.DoWarningMessage(Properties.Resources.StrCouldNotSelectSearchResultsBecauseThePageNoLongerExists);
                    return;
                }

                // For text matches: go to the page, clear any earlier text selection, mark each
                // matched character as selected, then jump to the match bounds.
                if (pSearchResult is PDFTextResult)
                {
                    oContext.SetPage(pSearchResult.Page.Index, false);
                    Redline.Core.InputManager.DeselectAllText();
                    if (pSearchResult is PDFTextResult)
                    {
                        PDFTextResult result = (PDFTextResult)pSearchResult;
                        foreach (PDFTextChar charData in result.Match)
                            charData.Selected = true;
                    }

                    oContext.JumpToRectangle(pSearchResult.Page, pSearchResult.GetBounds(), false, true);
                    return;
                }

                if (pSearchResult is PDFAnnotationResult)
                {
                    PDFAnnotationResult result = pSearchResult as PDFAnnotationResult;
                    Annotation oAnnot = result.Annotation;

                    // An AnnotationText with a non-null State is replaced by the annotation it
                    // replies to; if InReplyTo is null, nothing is jumped to.
                    AnnotationText reply = oAnnot as AnnotationText;
                    if (reply != null && reply.State != null)
                        oAnnot = reply.InReplyTo;
                    if (oAnnot != null)
                    {
                        oContext.JumpToMarkup(oAnnot);
                        oContext.ActiveAnnotation = oAnnot;
                        Redline.Core.DoViewRefresh();
                    }
                }
                else if (pSearchResult is PDFFormFieldResult)
                {
                    PDFFormFieldResult formfield = pSearchResult as PDFFormFieldResult;
                    AnnotationWidget pAnnot = formfield.Widget;

                    //VIEWER-11005: This switches the active annotation as well
                    oContext.JumpToMarkup(pAnnot);

                    // The widget gets the focus inside the document, but keyboard focus would stay
                    // in the search box, so the timer moves it to the canvas on a later tick.
                    oContext.SetFocusedAnnotation(pAnnot, false);

                    Redline.Core.DoViewRefresh();

                    //In order to set the focus of the function to the document, we have to fire this delayed timer, otherwise the 
                    //focus will stay in the search field.
                    m_oDelayFocusTimer.Start();
                }
            }
        }

        /// <summary>
        /// Stops first so the move happens only once; ActiveDocumentCanvas is used without a null
        /// check.
        /// </summary>
        private void m_oDelayFocusTimer_Tick(object sender, EventArgs e)
        {
            m_oDelayFocusTimer.Stop();
            Redline.Core.ActiveDocumentCanvas.Focus();
        }

        /// <summary>
        /// false locks all search inputs and the clear button while a search runs; buttonSearch is
        /// not touched, so it stays usable for cancelling.
        /// </summary>
        private void ProcessEnabled(bool pDoneSearching)
        {
            labelSearchTerms.Enabled = textBoxSearchTerms.Enabled = pDoneSearching;
            checkBoxSearchPages.Enabled = pDoneSearching;

            checkBoxSearchFileProperties.Enabled = pDoneSearching;
            checkBoxSearchFormFields.Enabled = pDoneSearching;
            checkBoxSearchMarkups.Enabled = pDoneSearching;
            checkBoxCaseSensitive.Enabled = pDoneSearching;
            checkBoxWholeWordsOnly.Enabled = pDoneSearching;

            toolStripButtonClearSearchResults.Enabled = pDoneSearching;
        }

        #endregion //public

        /// <summary>
        /// Simulate a button click event search and sets the text to the provided word
        /// </summary>
        /// <param name="word"></param>
        internal void Search(string word)
        {
            textBoxSearchTerms.Text = word;
            Search();
        }

        /// <summary>
        /// Does the search...
        /// </summary>
        private void Search()
        {
            // Empty text only shows an error. A second call during a running search cancels it
            // instead, which matches the button text switching to Cancel.
            if (string.IsNullOrEmpty(textBoxSearchTerms.Text))
            {
                Redline.Core.DoErrorMessage(Properties.Resources.ErrStrNoSearchTermsDefined);
                return;
            }

            if (m_oSearchManager.Searching)
            {
                m_oSearchManager.CancelSearch();
                return;
            }

            // The tree is emptied before the manager starts, so that the result batches build it
            // up from nothing.
            tlView.ClearManualNodes(true);
            tlView.Enabled = true;
            
            ProcessEnabled(false);

            m_iCount = 0;
            m_oLastSearchedDoc = null;
            if (m_oSearchManager != null)
            {
                m_sSearchTerms = textBoxSearchTerms.Text;
                SearchManager.SearchModeItem oMode = null;
                m_eDefaultMode = SearchManager.SearchModeItem.SearchModeEnum.CurrentFile;
                
                // Searches always run in CurrentFile mode; the eighth argument to
                // SearchManager.Search is always false here.
                oMode = new SearchManager.SearchModeItem(m_eDefaultMode);
                
                m_oSearchManager.Search(oMode, m_sSearchTerms,
                    checkBoxCaseSensitive.Checked, checkBoxWholeWordsOnly.Checked, 
                    checkBoxSearchPages.Checked, checkBoxSearchMarkups.Checked, checkBoxSearchFormFields.Checked, false, checkBoxSearchFileProperties.Checked);
                
                buttonSearch.Text = Properties.Resources.StrCancel;
            }
        }

        #endregion //Methods

        #region SearchManager Handlers

        /// <summary>
        /// Invoke is skipped while the window handle does not exist, so events that arrive before
        /// the handle is created are dropped; Invoke waits until the stub has run.
        /// </summary>
        private void m_oSearchManager_OnSearchResults(DradeZa.Document pDoc, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount,  bool pIsFirst)
        {
            if (IsHandleCreated)
                Invoke(new SearchManager.SearchResultsHandler(OnSearchResultsStub), pDoc, pSearchResults, pStartPos, pCount, pIsFirst);
        }

        /// <summary>
        /// A batch with pCount 0 is ignored. A batch for a new document creates a tree tagged with
        /// that document and labelled with its quoted file name. Entries from pStartPos to
        /// pStartPos+pCount-1 become child nodes; for example pStartPos 5 and pCount 3 add entries
        /// 5, 6 and 7 and raise m_iCount by 3.
        /// </summary>
        private void OnSearchResultsStub(DradeZa.Document pDoc, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, bool pIsFirst)
        {
            if (pCount == 0)
                return;
            
            TLTree oResults = null;
            bool bNewOne = false;
            if (m_oLastSearchedDoc != pDoc)
            {
                bNewOne = true;
                oResults = new TLTree();
                oResults.Tag = pDoc;
                string strName = Path.GetFileName(pDoc.FileName);
                oResults.AddSubItem(new TLSubItemTextbox(@"'" + strName + @"'", false));
                m_oLastSearchedDoc = pDoc;
            }
            else
                oResults = tlView.Nodes[tlView.Nodes.Count - 1] as TLTree;

            m_iCount += pCount;
            for( int i = pStartPos; i < pStartPos + pCount; i++ )
            {
                APDFSearchResult searchResult = pSearchResults[i];
                TLNode oResult = new TLNode();
                oResult.AddSubItem(new TLSubItemSearchResult(false, searchResult));
                oResults.AddChild(oResult);
            }
        
            if (bNewOne)
            {
                // A new tree is added to the view only after its children are filled.
                tlView.AddManualNode(oResults); //add the tree 
            }
            
            // Layout is rebuilt after every batch so that the new rows get positions.
            tlView.RebuildLocations(true);
            
            // Only the first batch refreshes the core and this tab, which is when HasResults turns
            // true and the toolbar buttons become enabled.
            if (pIsFirst)
            {
                Redline.Core.RefreshDisplay();
                RefreshDisplay();
            }
        }

        private void m_oSearchManager_OnSearchResultObsolete(APDFSearchResult pSearchResult, int pIndex)
        {
            if (tlView.IsHandleCreated)
                tlView.Invoke(new SearchManager.SearchResultHandler(OnSearchResultObsoleteStub), pSearchResult, pIndex);
        }

        /// <summary>
        /// pIndex is used as a child index within the tree of the result's document; an index equal
        /// to or greater than ChildCount is ignored. Layout is rebuilt later, in the
        /// obsolete-complete handler.
        /// </summary>
        private void OnSearchResultObsoleteStub(APDFSearchResult pSearchResult, int pIndex)
        {
            Document pDoc = pSearchResult.Page.Document;

            foreach (TLTree oTree in tlView.Nodes)
            {   
                Document pTreeDoc = oTree.Tag as Document;
                if( pTreeDoc == pDoc )
                {
                    if (pIndex < oTree.ChildCount)
                    {
                        TLNode oItem = oTree.Children[pIndex];
                        oTree.RemoveChild(oItem);
                    }
                }                
            }
        }

        /// <summary>
        /// After a round of stale-result removals, the layout is rebuilt on tlView's thread and the
        /// toolbar state is refreshed, each through its own Invoke.
        /// </summary>
        private void m_oSearchManager_OnSearchResultObsoleteComplete()
        {
            if (tlView.IsHandleCreated)
                tlView.Invoke(new HandlerBool(tlView.RebuildLocations), true);
            if( IsHandleCreated )
                Invoke( new Handler( RefreshDisplay ) );
        }

        /// <summary>
        /// Invoke is passed null as its argument array, which suits the parameterless
        /// SearchHandler.
        /// </summary>
        private void m_oSearchManager_OnSearchComplete()
        {
            if (IsHandleCreated)
                Invoke(new SearchManager.SearchHandler(OnSearchCompleteStub), null);
        }

        /// <summary>
        /// Restores the Search caption, shows the final count and unlocks the inputs.
        /// </summary>
        private void OnSearchCompleteStub()
        {
            buttonSearch.Text = Properties.Resources.StrSearch;
            UpdateStatus(StatusEnum.Completed, null, 0, m_iCount);
            ProcessEnabled(true);
        }

        private void m_oSearchManager_OnSearchCancel()
        {
            if (IsHandleCreated)
                Invoke(new SearchManager.SearchHandler(OnSearchCancelStub), null);
        }

        private void OnSearchCancelStub()
        {
            buttonSearch.Text = Properties.Resources.StrSearch;
            UpdateStatus(StatusEnum.Cancelled, null, 0, m_iCount);
            ProcessEnabled(true);
        }

      private void m_oSearchManager_OnProgressUpdate(Document pDocument, int pProgress)
      {
          if (IsHandleCreated)
              Invoke(new SearchManager.SearchProgressHandler(OnProgressUpdateStub), pDocument, pProgress);
      }

      /// <summary>
      /// Sends the progress on to the status line together with the running match total.
      /// </summary>
      private void OnProgressUpdateStub(Document pDocument, int pProgress)
      {
          UpdateStatus(StatusEnum.InProgress, pDocument, pProgress, m_iCount);
      }

      /// <summary>
      /// The "(p%) " prefix appears only when pProgress &gt; 0, so the cancel and complete calls,
      /// which pass 0, have none. Example: InProgress, 40 percent, 12 matches, file "plan.pdf"
      /// gives "(40%) 12 " + StrResults + " 'plan.pdf'".
      /// </summary>
      private void UpdateStatus(StatusEnum pStatus, Document pDocument, int pProgress, int pCount)
      {
          StringBuilder oText = new StringBuilder();

          if (pProgress > 0)
          {
              oText.Append(@"(");
              oText.Append(pProgress);
              oText.Append(@"%) ");
          }

          switch (pStatus)
          {
              case StatusEnum.InProgress:
                  oText.Append(pCount);
                  oText.Append(@" ");
                  oText.Append(Properties.Resources.StrResults);
                  if (pDocument != null)
                  {
                      oText.Append(@" '");
                      oText.Append(Path.GetFileName(pDocument.FileName));
                      oText.Append(@"'");
                  }
                  break;
              case StatusEnum.Cancelled:
                  oText.Append(String.Format(Properties.Resources.StrResultCancelled, pCount));
                  break;
              case StatusEnum.Completed:
                  // The completion text is formatted with both this search's count and the
                  // manager's total result count.
                  oText.Append(String.Format(Properties.Resources.StrResultsCompleted, pCount, m_oSearchManager.Results.Count));
                  break;
          }
          toolStripStatusLabelStatus.Text = oText.ToString();
      }

      #endregion //SearchManager Handlers

      #region Redline.Core Handlers

      private void m_oRedline_OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
          RefreshDisplay();
        }

        /// <summary>
        /// Results are removed while the document is still closing, before the closed event.
        /// </summary>
        void Documents_OnDocClose(Document pDocument)
        {
            ClearResult(pDocument);
        }

        /// <summary>
        /// Refreshes the search tool when a document is unloaded. 
        /// </summary>
        void Documents_OnDocClosed(Document pDocument, bool pExiting)
        {
            if (!pExiting)
            {
                RefreshDisplay();
            }
        }

        void Documents_OnDocOpen(Document pDocument, bool pFocus)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// A rebuild removes that document's results in the same way as a close.
        /// </summary>
        void Documents_OnDocRebuild(Document pDocument)
        {
            ClearResult(pDocument);
        }
        #endregion //Redline.Core Handlers

        #region Events

        /// <summary>
        /// Navigates to the result of tlView.SelectedNode, then collects the distinct page indexes
        /// of the selected matches that belong to the now-active document and sends them sorted to
        /// the thumbnails tab. Example: matches on pages 7, 2 and 7 give [2, 7]. Document tree rows
        /// carry a text sub-item, so the cast gives null for them.
        /// </summary>
        private void tlView_OnSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pMethod)
        {
            if( pNodes.Count > 0 )
            {
                TLSubItemSearchResult oSearchResultSubItem = tlView.SelectedNode.GetSubItem(0) as TLSubItemSearchResult;
                SelectResult( oSearchResultSubItem.SearchResult );

                Document pActive = Redline.Core.ActiveDocument;
                if( pActive == null )
                    return;

                List<int> selPages = new List<int>();
                foreach (TLNode oItem in pNodes)
                {
                    TLSubItemSearchResult item = oItem.GetSubItem(0) as TLSubItemSearchResult;
                    APDFSearchResult pResult = item.SearchResult;
                    if (pResult.Page.Document == pActive)
                    {
                        int iPage = pResult.Page.Index;
                        if (!selPages.Contains(iPage))
                            selPages.Add(iPage);
                    }
                }
                selPages.Sort();

                // The thumbnails tab is looked up under the key "Thumbnails" and used without a
                // null check.
                DockTabThumbnails oDockTab = Redline.Core.DockTabs["Thumbnails"] as DockTabThumbnails;
                
                oDockTab.SelectPages(selPages);
            }
        }

        private void tlView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                int count = tlView.SelectedNodes.Count;
                if (count > 0)
                {
                    TLView.MouseNodePositionEnum mnp;
                    TLNode node = tlView.FindNodeFromPoint(e.Location, out mnp);
                }
            }
        }
        #endregion //Events

        #region UI EVENT
        /// <summary>
        /// Return in the search box acts as a click on Search, so a second Return during a running
        /// search cancels it.
        /// </summary>
        private void textBoxSearchTerms_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                buttonSearch_Click(null, null);
        }

        /// <summary>
        /// Ignores selection changes made while RefreshDisplay is running.
        /// </summary>
        private void comboBoxSearchIn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bRefreshing)
                return;

            RefreshDisplay();
        }

        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            Search();
        }

        private void toolStripButtonExpandAll_Click(object sender, EventArgs e)
        {
            tlView.UnCollapseAll();
        }

        private void toolStripButtonCollapseAll_Click(object sender, EventArgs e)
        {
            tlView.CollapseAll();
        }

        private void toolStripButtonClearSearchResults_Click(object sender, EventArgs e)
        {
            ClearResults();
        }
        #endregion // UI EVENT

        #region ICollapsePanelContainer Members

        /// <summary>
        /// Panel backgrounds are drawn only in the headers, with no extra header offset.
        /// </summary>
        public bool BackgroundInHeadersOnly
        {
            get { return true; }
        }

        public int GetHeaderOffset(CollapsePanel pCollapsePanel)
        {
            return 0;
        }

        /// <summary>
        /// Offset from the top including the height of the toolstrip.
        /// </summary>
        public int TopOffset
        {
            // Collapse panels start below the toolstrip; without a toolstrip the offset is 0.
            get
            {
                if (toolStrip != null)
                    return toolStrip.Height;
                return 0;
            }
        }

        #endregion //ICollapsePanelContainer Members

        #region Types

        private delegate void ProcessAnnotateHandler(PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, bool pIsNewDoc);

        private enum ProcessModeEnum
        {
            Checked,
            Selected
        }

        private delegate void RemoveProcssedNodesHandler(List<TLNode> pNodes);

        /// <summary>
        /// Chooses which status format UpdateStatus uses.
        /// </summary>
        private enum StatusEnum
        {
            InProgress,
            Cancelled,
            Completed
        }
        private delegate bool ValidateDocumentHandler(Document pDoc);

        #endregion


        #region Component Designer generated code


        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // Disposes only the designer's components container.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private Mirilix.Windows.UI.WinForms.Controls.NorraReltrip toolStrip;
        private Mirilix.Windows.UI.WinForms.Controls.CollapsePanel collapsePanelCriteria;
        private Mirilix.Utilities.GUI.TreeListView.TLView tlView;
        private Mirilix.Utilities.GUI.TextBoxSearch textBoxSearchTerms;
        private System.Windows.Forms.Label labelSearchTerms;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.Button buttonAdvanced;
        private System.Windows.Forms.CheckBox checkBoxWholeWordsOnly;
        private System.Windows.Forms.CheckBox checkBoxCaseSensitive;
        private System.Windows.Forms.CheckBox checkBoxSearchMarkups;
        private System.Windows.Forms.CheckBox checkBoxSearchPages;
        private Mirilix.Windows.UI.WinForms.Controls.BBStatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelStatus;
        private System.Windows.Forms.ToolStripButton toolStripButtonExpandAll;
        private System.Windows.Forms.ToolStripButton toolStripButtonCollapseAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private Mirilix.Windows.UI.WinForms.Controls.CollapsePanel collapsePanelOptions;
        /// <summary>
        /// Its enabled state is set both by RefreshDisplay and by ProcessEnabled.
        /// </summary>
        private System.Windows.Forms.ToolStripButton toolStripButtonClearSearchResults;
        /// <summary>
        /// Checked by default in the designer and not included in the saved settings.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxSearchFormFields;
        private System.Windows.Forms.CheckBox checkBoxSearchFileProperties;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DockTabSearchLt ) );
            this.toolStrip = new Mirilix.Windows.UI.WinForms.Controls.NorraReltrip();
            this.toolStripButtonExpandAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCollapseAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonClearSearchResults = new System.Windows.Forms.ToolStripButton();
            this.collapsePanelCriteria = new Mirilix.Windows.UI.WinForms.Controls.CollapsePanel();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.textBoxSearchTerms = new Mirilix.Utilities.GUI.TextBoxSearch();
            this.labelSearchTerms = new System.Windows.Forms.Label();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.checkBoxWholeWordsOnly = new System.Windows.Forms.CheckBox();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.checkBoxSearchMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxSearchPages = new System.Windows.Forms.CheckBox();
            this.tlView = new Mirilix.Utilities.GUI.TreeListView.TLView();
            this.statusStrip = new Mirilix.Windows.UI.WinForms.Controls.BBStatusStrip();
            this.toolStripStatusLabelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.collapsePanelOptions = new Mirilix.Windows.UI.WinForms.Controls.CollapsePanel();
            this.checkBoxSearchFileProperties = new System.Windows.Forms.CheckBox();
            this.checkBoxSearchFormFields = new System.Windows.Forms.CheckBox();
            this.toolStrip.SuspendLayout();
            this.collapsePanelCriteria.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonExpandAll,
            this.toolStripButtonCollapseAll,
            this.toolStripSeparator1,
            this.toolStripButtonClearSearchResults} );
            resources.ApplyResources( this.toolStrip, "toolStrip" );
            this.toolStrip.Name = "toolStrip";
            // 
            // toolStripButtonExpandAll
            // 
            this.toolStripButtonExpandAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonExpandAll.Image = global::Mirilix.Viewer.Properties.Resources.expand;
            resources.ApplyResources( this.toolStripButtonExpandAll, "toolStripButtonExpandAll" );
            this.toolStripButtonExpandAll.Name = "toolStripButtonExpandAll";
            this.toolStripButtonExpandAll.Click += new System.EventHandler( this.toolStripButtonExpandAll_Click );
            // 
            // toolStripButtonCollapseAll
            // 
            this.toolStripButtonCollapseAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCollapseAll.Image = global::Mirilix.Viewer.Properties.Resources.collapse;
            resources.ApplyResources( this.toolStripButtonCollapseAll, "toolStripButtonCollapseAll" );
            this.toolStripButtonCollapseAll.Name = "toolStripButtonCollapseAll";
            this.toolStripButtonCollapseAll.Click += new System.EventHandler( this.toolStripButtonCollapseAll_Click );
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources( this.toolStripSeparator1, "toolStripSeparator1" );
            // 
            // toolStripButtonClearSearchResults
            // 
            this.toolStripButtonClearSearchResults.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClearSearchResults.Image = global::Mirilix.Viewer.Properties.Resources.trashcan;
            resources.ApplyResources( this.toolStripButtonClearSearchResults, "toolStripButtonClearSearchResults" );
            this.toolStripButtonClearSearchResults.Name = "toolStripButtonClearSearchResults";
            this.toolStripButtonClearSearchResults.Click += new System.EventHandler( this.toolStripButtonClearSearchResults_Click );
            // 
            // collapsePanelCriteria
            // 
            this.collapsePanelCriteria.Collapsed = false;
            this.collapsePanelCriteria.Controls.Add( this.buttonSearch );
            this.collapsePanelCriteria.Controls.Add( this.textBoxSearchTerms );
            this.collapsePanelCriteria.Controls.Add( this.labelSearchTerms );
            resources.ApplyResources( this.collapsePanelCriteria, "collapsePanelCriteria" );
            this.collapsePanelCriteria.HeaderPaddingOffset = 8;
            this.collapsePanelCriteria.Name = "collapsePanelCriteria";
            // 
            // buttonSearch
            // 
            resources.ApplyResources( this.buttonSearch, "buttonSearch" );
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler( this.buttonSearch_Click );
            // 
            // textBoxSearchTerms
            // 
            resources.ApplyResources( this.textBoxSearchTerms, "textBoxSearchTerms" );
            this.textBoxSearchTerms.Name = "textBoxSearchTerms";
            this.textBoxSearchTerms.KeyDown += new System.Windows.Forms.KeyEventHandler( this.textBoxSearchTerms_KeyDown );
            // 
            // labelSearchTerms
            // 
            resources.ApplyResources( this.labelSearchTerms, "labelSearchTerms" );
            this.labelSearchTerms.Name = "labelSearchTerms";
            // 
            // buttonAdvanced
            // 
            resources.ApplyResources( this.buttonAdvanced, "buttonAdvanced" );
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler( this.buttonAdvanced_Click );
            // 
            // checkBoxWholeWordsOnly
            // 
            resources.ApplyResources( this.checkBoxWholeWordsOnly, "checkBoxWholeWordsOnly" );
            this.checkBoxWholeWordsOnly.Name = "checkBoxWholeWordsOnly";
            this.checkBoxWholeWordsOnly.UseVisualStyleBackColor = true;
            // 
            // checkBoxCaseSensitive
            // 
            resources.ApplyResources( this.checkBoxCaseSensitive, "checkBoxCaseSensitive" );
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // checkBoxSearchMarkups
            // 
            resources.ApplyResources( this.checkBoxSearchMarkups, "checkBoxSearchMarkups" );
            this.checkBoxSearchMarkups.Name = "checkBoxSearchMarkups";
            this.checkBoxSearchMarkups.UseVisualStyleBackColor = true;
            // 
            // checkBoxSearchPages
            // 
            resources.ApplyResources( this.checkBoxSearchPages, "checkBoxSearchPages" );
            this.checkBoxSearchPages.Checked = true;
            this.checkBoxSearchPages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSearchPages.Name = "checkBoxSearchPages";
            this.checkBoxSearchPages.UseVisualStyleBackColor = true;
            // 
            // tlView
            // 
            this.tlView.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources( this.tlView, "tlView" );
            this.tlView.Name = "tlView";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelStatus} );
            resources.ApplyResources( this.statusStrip, "statusStrip" );
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.SizingGrip = false;
            // 
            // toolStripStatusLabelStatus
            // 
            this.toolStripStatusLabelStatus.Name = "toolStripStatusLabelStatus";
            resources.ApplyResources( this.toolStripStatusLabelStatus, "toolStripStatusLabelStatus" );
            this.toolStripStatusLabelStatus.Spring = true;
            // 
            // collapsePanelOptions
            // 
            this.collapsePanelOptions.Collapsed = false;
            this.collapsePanelOptions.Controls.Add( this.checkBoxSearchFileProperties );
            this.collapsePanelOptions.Controls.Add( this.checkBoxSearchFormFields );
            this.collapsePanelOptions.Controls.Add( this.checkBoxSearchMarkups );
            this.collapsePanelOptions.Controls.Add( this.buttonAdvanced );
            this.collapsePanelOptions.Controls.Add( this.checkBoxSearchPages );
            this.collapsePanelOptions.Controls.Add( this.checkBoxWholeWordsOnly );
            this.collapsePanelOptions.Controls.Add( this.checkBoxCaseSensitive );
            resources.ApplyResources( this.collapsePanelOptions, "collapsePanelOptions" );
            this.collapsePanelOptions.HeaderPaddingOffset = 8;
            this.collapsePanelOptions.Name = "collapsePanelOptions";
            // 
            // checkBoxSearchFileProperties
            // 
            resources.ApplyResources( this.checkBoxSearchFileProperties, "checkBoxSearchFileProperties" );
            this.checkBoxSearchFileProperties.Name = "checkBoxSearchFileProperties";
            this.checkBoxSearchFileProperties.UseVisualStyleBackColor = true;
            // 
            // checkBoxSearchFormFields
            // 
            resources.ApplyResources( this.checkBoxSearchFormFields, "checkBoxSearchFormFields" );
            this.checkBoxSearchFormFields.Checked = true;
            this.checkBoxSearchFormFields.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSearchFormFields.Name = "checkBoxSearchFormFields";
            this.checkBoxSearchFormFields.UseVisualStyleBackColor = true;
            // 
            // DockTabSearchLt
            // 
            resources.ApplyResources( this, "$this" );
            this.Controls.Add( this.tlView );
            this.Controls.Add( this.collapsePanelOptions );
            this.Controls.Add( this.statusStrip );
            this.Controls.Add( this.collapsePanelCriteria );
            this.Controls.Add( this.toolStrip );
            this.Name = "DockTabSearchLt";
            this.toolStrip.ResumeLayout( false );
            this.toolStrip.PerformLayout();
            this.collapsePanelCriteria.ResumeLayout( false );
            this.collapsePanelCriteria.PerformLayout();
            this.statusStrip.ResumeLayout( false );
            this.statusStrip.PerformLayout();
            this.collapsePanelOptions.ResumeLayout( false );
            this.collapsePanelOptions.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion //Windows Form Designer generated code

        #endregion //Component Designer generated code
    }
}
