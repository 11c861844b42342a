/*
 * Implements a docked search panel that gathers search options, hands them to a SearchManager, and
 * turns the manager's result events into a tree with one root per document and one child per
 * match. Manager events are marshalled onto the control's thread with Invoke before the tree is
 * touched, and m_oResultCount and m_oLastDoc carry state between the batches of one search.
 * Selecting a result navigates the active document view to it and limits the thumbnails to the
 * selected pages. Checked or selected results can then be bookmarked, hyperlinked, marked for
 * redaction, annotated or have their text replaced, each document's edits wrapped in its own
 * transaction. SetRedline must run before any other member that touches m_oManager.
 */
using System;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Mirilix.Redline.Dock;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.Actions;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Redline.Dialogs.Search;
using Mirilix.Redline.DockTabs.Search;
using Mirilix.Redline.DockTabs.Thumbnails;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Util;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Annotations;
using Mirilix.Redline.DockTabs.Bookmarks;
using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities;

namespace Mirilix.Redline.DockTabs
{
    /// <summary>
    /// Settings persist through LoadUserSettings and SaveUserSettings. The scope combo is always
    /// filled with the three shared SearchInItem instances declared below.
    /// </summary>
    public class DockTabSearch2 : DockTab
    {
        /// <summary>
        /// The three scope entries are shared static instances. The code compares the combo's
        /// SelectedItem against them with ==, which for this class is reference equality, so the
        /// combo must always hold these exact objects.
        /// </summary>
        private static SearchInItem SEARCH_IN_CURRENT = new SearchInItem( SearchManager.SearchModeItem.SearchModeEnum.CurrentFile );
        private static SearchInItem SEARCH_IN_ALL = new SearchInItem( SearchManager.SearchModeItem.SearchModeEnum.AllFiles );
        private static SearchInItem SEARCH_IN_FOLDER = new SearchInItem( SearchManager.SearchModeItem.SearchModeEnum.Folder );

        /// <summary>
        /// Wraps a search mode so the combo box shows a localized label; ToString maps each known
        /// mode to its resource string.
        /// </summary>
        private class SearchInItem
        {
            private SearchManager.SearchModeItem.SearchModeEnum m_oMode;

            public SearchInItem( SearchManager.SearchModeItem.SearchModeEnum pMode ) { m_oMode = pMode; }
            public SearchManager.SearchModeItem.SearchModeEnum Mode { get { return m_oMode; } }

            public override string ToString()
            {
                switch ( m_oMode )
                {
                    case SearchManager.SearchModeItem.SearchModeEnum.CurrentFile:
                        {
                            return Resources.thisFile;
                        }

                    case SearchManager.SearchModeItem.SearchModeEnum.AllFiles:
                        {
                            return Resources.allOpenFiles;
                        }

                    case SearchManager.SearchModeItem.SearchModeEnum.Folder:
                        {
                            return Resources.folder;
                        }
                }

                // Any mode value without a case above falls back to the current-file label.
                return Resources.thisFile;
            }
        }

        /// <summary>
        /// Created in SetRedline. RefreshDisplay, HasResults and every search or processing path
        /// dereference it, so none of them may run before SetRedline.
        /// </summary>
        private SearchManager m_oManager;

        /// <summary>
        /// Running total of matches added to the tree in the current search. DoSearch resets it,
        /// each batch in SafeDoSearchResults adds to it, and the status text shows it.
        /// </summary>
        private int m_oResultCount;
        /// <summary>
        /// Last scope the user searched with. SaveUserSettings persists it, and RefreshDisplay uses
        /// it to reselect the matching combo entry when the list is rebuilt.
        /// </summary>
        private SearchManager.SearchModeItem.SearchModeEnum m_oSearchMode;
        /// <summary>
        /// Document of the most recent result batch. SafeDoSearchResults starts a new root node
        /// whenever an incoming batch belongs to a different document.
        /// </summary>
        private Document m_oLastDoc;
        /// <summary>
        /// Action built by AddHyperlink for the current document and reused for every later result
        /// of that document until the next document starts.
        /// </summary>
        private AAction m_oHyperlinkAction;
        /// <summary>
        /// Dialog holding the user's hyperlink choice. It is kept so that AddHyperlink can read the
        /// action type, link and path while DoProcess loops over documents.
        /// </summary>
        private DialogActionsGeneric m_oHyperlinkActionDialog;
        /// <summary>
        /// Search text of the last started search; it is passed to the replace dialog as its
        /// initial search terms.
        /// </summary>
        private String m_oSearchTerms;
        /// <summary>
        /// Chooses which rows DoReplaceTextProcess acts on; DoReplaceText sets it before the
        /// progress dialog starts.
        /// </summary>
        private Mirilix.Redline.DockTabs.DockTabSearch2.ProcessModeEnum m_oProcessMode;
        /// <summary>
        /// Progress dialog of the running replacement. DoReplaceTextProcess writes Progress through
        /// it, and it is null outside DoReplaceText.
        /// </summary>
        private Mirilix.Redline.Dialogs.DialogProgress m_oDialogProgress;
        /// <summary>
        /// Replacement string entered in the replace dialog, applied to every processed match.
        /// </summary>
        private String m_oReplacementText;
        /// <summary>
        /// Optional fallback font for glyphs the page's fonts cannot supply; when it is null, such
        /// characters make the page fail instead.
        /// </summary>
        private AFontItem m_oReplacementFont;
        /// <summary>
        /// Set by DoReplaceTextCancel and polled by DoReplaceTextProcess between documents and
        /// between rows.
        /// </summary>
        private Boolean m_oCancelProcess;
        /// <summary>
        /// One-shot timer that moves focus back to the document view shortly after a form field
        /// result has been focused.
        /// </summary>
        private System.Windows.Forms.Timer m_oHighlightTimer;

        #region " DockTab Interface "

        /// <summary>
        /// Applies the theme renderers, hooks the tree's extra mouse and key events, sets up a
        /// single headerless result column and prepares the focus timer.
        /// </summary>
        public DockTabSearch2() {
            m_oDockTabHeader.Image = global::Mirilix.Redline.Properties.Resources.dtSearch;
            InitializeComponent();

            m_oSearchMode = SearchManager.SearchModeItem.SearchModeEnum.CurrentFile;
            m_oLastDoc = null;
            m_oHyperlinkAction = null;
            m_oHyperlinkActionDialog = null;
            // This default is overwritten by LoadUserSettings only when a saved Folder element
            // exists.
            m_oFolderText.Text = System.Environment.GetFolderPath( Environment.SpecialFolder.Personal );

            m_oCollapsePanelCriteria.BackColor = SystemColors.Control;
            m_oCollapsePanelOptions.BackColor = SystemColors.Control;
            m_oToolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            m_oStatusStrip.Renderer = ColorUtil.BB_RENDERER;
            m_oStatusStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            m_oContextMenuStrip.Renderer = ColorUtil.BB_RENDERER;
            m_oContextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            ColorUtil.UpdateDropDownButton( m_oToolStripDropDownCheckOptions );

            // These hooks let the tree pass on wheel and key input that would otherwise stop at
            // the tree; see the handlers below.
            m_oTreeListView.OnBeforeMouseWheel += DoTreeViewBeforeMouseWheel;
            m_oTreeListView.OnKeyDownExtra += DoTreeViewKeyDownProcess;
            m_oTreeListView.OnKeyUpExtra += DoTreeViewKeyUpProcess;

            // Customize tree appearance.
            m_oTreeListView.GroupStyle = TLView.GroupStyleEnum.ShowVertical;
            // The selection handlers below cast subitem 0 of each selected node to
            // TLSubItemSearchResult, which only result rows carry, so root rows must not become
            // selectable.
            m_oTreeListView.AllowTreeSelection = false;
            m_oTreeListView.ShowHeader = false;
            // The single column holds either a root's quoted file name or a result subitem.
            m_oTreeListView.AddColumn( new TLColumn( "Result", 200, true, false ) );
            m_oTreeListView.ActiveColumnIndex = 0;
            m_oTreeListView.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;

            m_oHighlightTimer = new System.Windows.Forms.Timer();
            // The timer ticks after 10 milliseconds, and DoHighlightExpire stops it on that first
            // tick.
            m_oHighlightTimer.Interval = 10;
            m_oHighlightTimer.Tick += DoHighlightExpire;

        }

        /// <summary>
        /// SetRedline uses the same "Search" literal when it registers this tab and its text box.
        /// </summary>
        public override string Key { get { return "Search"; } }

        public override DockSideEnu DefaultDockSide { get { return DockSideEnu.Right; } }

        public override Keys KeyboardShortcut { get { return Keys.S | Keys.Alt; } }

        /// <summary>
        /// Returning true tells the tree to swallow the wheel event, and false lets it continue.
        /// The location is converted from tree coordinates to screen coordinates to this tab's
        /// client coordinates, so the bounds test uses this tab's rectangle.
        /// </summary>
        private Boolean DoTreeViewBeforeMouseWheel(Object sender, MouseEventArgs e)
        {
            Point p = m_oTreeListView.PointToScreen(e.Location);
            p = this.PointToClient(p);

            if (ClientRectangle.Contains(p))
            {
                //Mouse is within the bounds of the PDFTab. Swallow the event without doing anything.
                return true;
            }
            else
            {
                //Mouse is outside bounds, but treeView is taking focus for some reason. Propogate up to Redline.
                m_oRedline.StateController.MouseWheel(m_oTreeListView, e);
                return false;
            }
        }

        /// <summary>
        /// Wheel events forwarded from elsewhere arrive in the sender's coordinates, so they are
        /// remapped to tree client coordinates before the tree scrolls. A sender that is not a
        /// Control passes the event through unchanged.
        /// </summary>
        protected override internal void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control c = sender as Control;
            if (c != null)
            {
                Point p = c.PointToScreen(e.Location);
                Point p2 = m_oTreeListView.PointToClient(p);
                e = new MouseEventArgs(e.Button, e.Clicks, p2.X, p2.Y, e.Delta);
            }
            m_oTreeListView.DoMouseWheel(m_oTreeListView, e);
        }

        /// <summary>
        /// Both tree key handlers hand the event to the DockTab base implementations, because this
        /// class's own overrides below are empty.
        /// </summary>
        private void DoTreeViewKeyDownProcess(Object sender, KeyEventArgs e)
        {
            //Ensure the event is propogated to Redline.
            base.OnKeyDown(sender, e);
        }

        private void DoTreeViewKeyUpProcess(Object sender, KeyEventArgs e)
        {
            base.OnKeyUp(sender, e);
        }

        /// <summary>
        /// Overridden as no-ops, so key input reaching this tab directly does nothing. Only key
        /// events raised by the tree reach the base handling, through the two methods above.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e) { }
        protected override void OnKeyUp(object sender, KeyEventArgs e) { }
        protected override void OnKeyPress(object sender, KeyPressEventArgs e) { }

        /// <summary>
        /// Order matters here. The base call comes first because everything after it uses
        /// m_oRedline, and the manager must exist before RefreshDisplay reads m_oManager.Searching
        /// and Results.
        /// </summary>
        public override void SetRedline( Redline pRedline )
        {
            base.SetRedline( pRedline );

            m_oRedline.RegTabControl.Register("Search", this, true);

            // Each manager handler wired here marshals its work through Invoke before it touches
            // any control.
            m_oManager = new SearchManager( m_oRedline );
            m_oManager.OnSearchResults += DoSearchResults;
            m_oManager.OnSearchResultObsolete += DoSearchResultObsolete;
            m_oManager.OnSearchResultObsoleteComplete += DoSearchResultObsoleteComplete;
            m_oManager.OnSearchComplete += DoSearchComplete;
            m_oManager.OnSearchCancel += DoSearchCancel;
            m_oManager.OnProgressUpdate += DoSearchProgress;

            // Document lifecycle hooks: closing or rebuilding a document drops its result root,
            // while switches, opens and closes refresh the scope combo.
            m_oRedline.OnDocumentTabSwitch += DoTabSwitch;
            m_oRedline.Documents.OnDocClose += DoDocClose;
            m_oRedline.Documents.OnDocClosed += DoDocClosed;
            m_oRedline.Documents.OnDocOpen += DoDocOpen;
            m_oRedline.Documents.OnDocRebuild += DoDocRebuild;

            m_oRedline.KeyboardController.RegisterTextBox( m_oSearchTextBox, "Search" );
            m_oRedline.OnColorUpdate += OnColorsUpdate;

            m_oTreeListView.OnSelectedNodesChanged += DoTreeSelectedNodesChanged;
            m_oTreeListView.MouseUp += DoTreeMouseUp;

            RefreshDisplay();

        }

        /// <summary>
        /// Each missing element falls back to a default: unchecked boxes, current-file scope and a
        /// collapsed options panel. A missing Folder keeps the constructor's default. Values are
        /// read as the text of each element's first child.
        /// </summary>
        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNode node;

            node = pXmlNode.SelectSingleNode( "CaseSensitive" );
            m_oCheckBoxCaseSensitive.Checked = ( node != null ) ? Boolean.Parse( node.FirstChild.Value ) : false;

            node = pXmlNode.SelectSingleNode( "WholeWordsOnly" );
            m_oCheckBoxWholeWordsOnly.Checked = ( node != null ) ? Boolean.Parse( node.FirstChild.Value ) : false;

            node = pXmlNode.SelectSingleNode( "Mode" );
            // Only the field is set here; the combo shows it once RefreshDisplay rebuilds its item
            // list.
            m_oSearchMode = ( node != null ) ? (SearchManager.SearchModeItem.SearchModeEnum)Enum.Parse( typeof( SearchManager.SearchModeItem.SearchModeEnum ), node.FirstChild.Value ) : SearchManager.SearchModeItem.SearchModeEnum.CurrentFile;

            node = pXmlNode.SelectSingleNode( "Folder" );
            if ( node != null ) m_oFolderText.Text = node.FirstChild.Value;

            node = pXmlNode.SelectSingleNode( "IncludeSubFolders" );
            m_oCheckBoxIncludeSubFolders.Checked = ( node != null ) ? Boolean.Parse( node.FirstChild.Value ) : false;

            node = pXmlNode.SelectSingleNode( "CollapseOptions" );
            m_oCollapsePanelOptions.Collapsed = ( node != null ) ? Boolean.Parse( node.FirstChild.Value ) : true;
        }

        /// <summary>
        /// Writes the same element names that LoadUserSettings reads. Folder is omitted when empty,
        /// so a later load keeps the default folder.
        /// </summary>
        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString( "CaseSensitive", m_oCheckBoxCaseSensitive.Checked.ToString() );
            pXmlTextWriter.WriteElementString( "WholeWordsOnly", m_oCheckBoxWholeWordsOnly.Checked.ToString() );
            pXmlTextWriter.WriteElementString( "Mode", m_oSearchMode.ToString() );
            if ( !String.IsNullOrEmpty( m_oFolderText.Text ) ) pXmlTextWriter.WriteElementString( "Folder", m_oFolderText.Text );
            pXmlTextWriter.WriteElementString( "IncludeSubFolders", m_oCheckBoxIncludeSubFolders.Checked.ToString() );
            pXmlTextWriter.WriteElementString( "CollapseOptions", m_oCollapsePanelOptions.Collapsed.ToString() );
        }

        #endregion

        #region " General "

        /// <summary>
        /// Keeps the controls in step with the current state. With an active document the combo
        /// offers all three scopes; without one, only the folder scope remains and is selected. The
        /// list is rebuilt only when its count is wrong, so the user's selection survives repeated
        /// calls.
        /// </summary>
        public void RefreshDisplay()
        {
            Boolean l_oEnable = m_oRedline.ActiveDocument != null;
            if ( l_oEnable )
            {
                if ( m_oSearchInCombo.Items.Count != 3 )
                {
                    m_oSearchInCombo.Items.Clear();
                    m_oSearchInCombo.BeginUpdate();
                    m_oSearchInCombo.Items.Add( DockTabSearch2.SEARCH_IN_CURRENT );
                    m_oSearchInCombo.Items.Add( DockTabSearch2.SEARCH_IN_ALL );
                    m_oSearchInCombo.Items.Add( DockTabSearch2.SEARCH_IN_FOLDER );
                    m_oSearchInCombo.EndUpdate();

                    foreach ( DockTabSearch2.SearchInItem l_oItem in m_oSearchInCombo.Items )
                    {
                        // If m_oSearchMode matches none of the three entries, the combo is left
                        // with no selection.
                        if ( l_oItem.Mode == m_oSearchMode )
                        {
                            m_oSearchInCombo.SelectedItem = l_oItem;
                            break;
                        }
                    }
                }
            }
            else
            {
                if ( m_oSearchInCombo.Items.Count != 1 )
                {
                    m_oSearchInCombo.Items.Clear();
                    m_oSearchInCombo.Items.Add( DockTabSearch2.SEARCH_IN_FOLDER );
                    m_oSearchInCombo.SelectedItem = DockTabSearch2.SEARCH_IN_FOLDER;
                }
            }

            // The folder controls are usable only for folder scope and only while no search is
            // running; the chained assignment sets all three at once.
            m_oCheckBoxIncludeSubFolders.Enabled = m_oFolderText.Enabled = m_oFolderBrowseButton.Enabled = m_oSearchInCombo.SelectedItem == DockTabSearch2.SEARCH_IN_FOLDER && !m_oManager.Searching;

            Boolean l_oHasResults = HasResults;
            m_oToolStripButtonExpandAll.Enabled = l_oHasResults;
            m_oToolStripButtonCollapseAll.Enabled = l_oHasResults;

            m_oToolStripButtonCheckAll.Enabled = l_oHasResults;
            m_oToolStripButtonUncheckAll.Enabled = l_oHasResults;
            m_oToolStripDropDownCheckOptions.Enabled = l_oHasResults;
            // Redaction and replace also depend on feature flags from PreferenceKeg.FeatureSafe.
            // Replace and clear are additionally blocked while a search runs.
            m_oMarkForRedactionToolStripMenuItemChecked.Enabled = l_oHasResults && PreferenceKeg.FeatureSafe.GetFeature( Features.FeatureSafe.FeatureSafeEnu.ApplyRedactions );
            m_oToolStripButtonReplaceChecked.Enabled = l_oHasResults && !m_oManager.Searching && PreferenceKeg.FeatureSafe.GetFeature( Features.FeatureSafe.FeatureSafeEnu.ContentEditing );
            m_oToolStripButtonClearSearchResults.Enabled = l_oHasResults && !m_oManager.Searching;

        }

        /// <summary>
        /// SearchPages, SearchFormFields and SearchComments expose the option checkboxes;
        /// SearchComments maps to the markups checkbox.
        /// </summary>
        public Boolean SearchPages
        {
            get { return m_oCheckBoxSearchPages.Checked; }
            set { m_oCheckBoxSearchPages.Checked = value; }
        }

        public Boolean SearchFormFields
        {
            get { return m_oCheckBoxSearchFormFields.Checked; }
            set { m_oCheckBoxSearchFormFields.Checked = value; }
        }

        public Boolean SearchComments
        {
            get { return m_oCheckBoxSearchMarkups.Checked; }
            set { m_oCheckBoxSearchMarkups.Checked = value; }
        }

        /// <summary>
        /// True when the manager holds any result, whatever the tree currently shows.
        /// </summary>
        public Boolean HasResults
        {
            get { return m_oManager.Results.Count > 0; }
        }

        #endregion

        #region " API "

        public void FocusTextBox()
        {
            m_oSearchTextBox.Focus();
        }

        /// <summary>
        /// Moves the selection to the next result row and wraps around. Reaching a root lands on
        /// that root's first child, and a root with no children ends the move without changing the
        /// selection. When the current node has no NextNode, the first root is taken.
        /// </summary>
        public void NextResult()
        {
            if ( m_oTreeListView.Nodes.Count > 0 )
            {
                TLNode l_oNode = m_oTreeListView.SelectedNode;
                if ( l_oNode == null )
                {
                    //No selected child, so select the first child. Do not select first root (non-results).
                    l_oNode = m_oTreeListView.Nodes[0];
                }
                else
                {
                        // NextNode comes from TLNode. When it is a root, the TLTree check below
                        // steps into that root's first child.
                        TLNode l_oNext = l_oNode.NextNode;
                        if ( l_oNext != null )
                        {
                            l_oNode = l_oNext;
                        }
                        else
                        {
                            l_oNode = m_oTreeListView.Nodes[0];
                        }
                }
                
                if ( l_oNode is TLTree )
                {
                    TLTree l_oTree = l_oNode as TLTree;
                    if ( l_oTree.ChildCount > 0 )
                    {
                        l_oNode = l_oTree.Children[0];
                    }
                    else
                    {
                        l_oNode = null;
                    }
                }

                if ( l_oNode != null )
                {
                    // The node is scrolled into view before it is selected, and Refresh runs only
                    // when ForceNodeVisible reports that it scrolled.
                    Boolean l_oRePaint = m_oTreeListView.ForceNodeVisible( l_oNode, false );
                    m_oTreeListView.SelectedNode = l_oNode;
                    if ( l_oRePaint ) m_oTreeListView.Refresh();
                }
            }
        }

        /// <summary>
        /// Mirrors NextResult: it walks backwards, wraps to the last root and enters a root at its
        /// last child. With nothing selected it starts from the first root, so it selects that
        /// root's last child.
        /// </summary>
        public void PreviousResult()
        {
            if ( m_oTreeListView.Nodes.Count > 0 )
            {
                TLNode l_oNode = m_oTreeListView.SelectedNode;
                if ( l_oNode == null )
                {
                    //No selected child, so select the first result node.
                    l_oNode = m_oTreeListView.Nodes[0];
                }
                else
                {
                        TLNode l_oNext = l_oNode.PrevNode;
                        if ( l_oNext != null )
                        {
                            l_oNode = l_oNext;
                        }
                        else
                        {
                            l_oNode = m_oTreeListView.Nodes[m_oTreeListView.Nodes.Count - 1];
                        }
                }

                if ( l_oNode is TLTree )
                {
                    TLTree l_oTree = l_oNode as TLTree;
                    Int32 l_oChildCount = l_oTree.ChildCount;
                    if ( l_oChildCount > 0 )
                    {
                        l_oNode = l_oTree.Children[l_oChildCount - 1];
                    }
                    else
                    {
                        l_oNode = null;
                    }
                }

                if ( l_oNode != null )
                {
                    Boolean l_oRePaint = m_oTreeListView.ForceNodeVisible( l_oNode, false );
                    m_oTreeListView.SelectedNode = l_oNode;
                    if ( l_oRePaint ) m_oTreeListView.Refresh();
                }
            }
        }

        /// <summary>
        /// Clears the status text, every root and child in the tree and the manager's results, then
        /// updates the buttons for the empty state.
        /// </summary>
        public void ClearResults()
        {
            m_oToolStripStatusLabel.Text = "";
            m_oTreeListView.ClearManualNodes( true );
            m_oManager.ResetResults();
            RefreshDisplay();
        }

        /// <summary>
        /// Removes only the first root whose Tag is this document, compared by reference, then
        /// drops the manager's results for that document.
        /// </summary>
        public void ClearResult(Document pDoc)
        {
            for (int i = 0; i < m_oTreeListView.Nodes.Count; i++)
            {
                TLTree l_oRoot = m_oTreeListView.Nodes[i] as TLTree;
                if (l_oRoot != null && l_oRoot.Tag == pDoc)
                {
                    m_oTreeListView.RemoveManualNode(l_oRoot, true);
                    break;
                }

            }
            m_oManager.ResetResults(pDoc);
        }
        #endregion

        #region " Search Result Event Handlers "

        /// <summary>
        /// Activates the result's document and shows the result. If activation leaves a different
        /// document active, or the active tab is not a PDF tab, nothing more happens. Text results
        /// select their matched characters and jump to their bounds, annotation results jump to the
        /// markup, and form fields jump to and focus the widget.
        /// </summary>
        private void NavigateToSearchResult(APDFSearchResult pSearch)
        {
            if (!HasResults)
            {
                return;
            }

            Document l_oDoc = pSearch.Page.Doc;
            // SetResultsPlayable is called on the document before any view or page work, as on
            // every path in this class that acts on a result's document.
            m_oManager.SetResultsPlayable(l_oDoc);
            m_oRedline.DockContainer.DocumentManager.SetActiveDocView(l_oDoc, false);

            if (m_oRedline.ActiveDocument != l_oDoc)
            {
                return;
            }

            PDFDocumentTab l_oTab = m_oDocumentManager.ActiveViewManager.ActiveTab as PDFDocumentTab;

            if (l_oTab == null)
            {
                return;
            }

            if (pSearch.Page.Doc == m_oRedline.ActiveDocument)
            {
                //find which page it lives on
                //And jump to it
                if (pSearch.Page.Disposed)
                {
                    // A page removed since the search leaves its results pointing at a disposed
                    // page, so only a warning is shown.
                    m_oRedline.DoWarningMessage(Resources.searchResultPageNoLongerAvailable);
                    return;
                }

                if (pSearch is PDFTextResult)
                {
                    l_oTab.DocumentViewManager.SetPage(pSearch.Page.Index, false);
                    // Clearing the earlier selection first means only this match ends up selected.
                    m_oRedline.StateController.DeselectAll();
                    if (pSearch is PDFTextResult)
                    {
                        PDFTextResult l_oTextResult = (PDFTextResult)pSearch;
                        foreach (PDFTextChar l_oChar in l_oTextResult.Match)
                        {
                            l_oChar.Selected = true;
                        }
                    }

                    m_oDocumentManager.ActiveViewManager.DocumentView.JumpToRectangle(pSearch.Page, pSearch.GetBounds(), false, true);
                }
                else
                {
                    if (pSearch is PDFAnnotationResult)
                    {
                        PDFAnnotationResult l_oAnnotationResult = pSearch as PDFAnnotationResult;
                        Annotation l_oMarkup = l_oAnnotationResult.Annotation;

                        AnnotationText l_oNote = l_oMarkup as AnnotationText;
                        // A text note with a non-null State is treated as a reply about another
                        // markup, so the view goes to the markup it replies to. If that markup is
                        // null, nothing is shown.
                        if (l_oNote != null && l_oNote.State != null)
                        {
                            l_oMarkup = l_oNote.InReplyTo;
                        }

                        if (l_oMarkup != null)
                        {
                            m_oDocumentManager.ActiveViewManager.DocumentView.JumpToMarkup(l_oMarkup);
                            l_oTab.DocumentView.ActiveAnnotation = l_oMarkup;
                            m_oRedline.RefreshDisplayWithAnnotationProp();
                        }

                    }
                    else if (pSearch is PDFFormFieldResult)
                    {
                        PDFFormFieldResult l_oAnnotationResult = pSearch as PDFFormFieldResult;
                        AnnotationWidget l_oWidget = l_oAnnotationResult.Widget;

                        DocumentView l_oView = m_oDocumentManager.ActiveViewManager.DocumentView;

                        //Jump the document view to the widget.
                        l_oView.JumpToMarkup(l_oWidget);

                        //Give focus to the form field.
                        l_oTab.DocumentView.SetFocusedAnnotation(l_oWidget, false);
                        m_oRedline.RefreshDisplayWithAnnotationProp();

                        //We have to take focus away from the annotation so it gets refreshed.
                        m_oHighlightTimer.Start();
                    }
                }

            }
        }

        /// <summary>
        /// Stops the timer first so it fires once per Start, then focuses the current document
        /// view.
        /// </summary>
        private void DoHighlightExpire(Object sender, EventArgs e)
        {
            m_oHighlightTimer.Stop();
            m_oDocumentManager.ActiveViewManager.DocumentView.Focus();
        }

        /// <summary>
        /// Enables or disables the search criteria around a running search. The folder controls
        /// follow the same flag only when folder scope is selected, and replace also needs the
        /// content-editing feature.
        /// </summary>
        private void EnableUI( Boolean pEnable )
        {
            m_oLabelSearchFor.Enabled = m_oSearchTextBox.Enabled = pEnable;
            m_oLabelSearchIn.Enabled = m_oSearchInCombo.Enabled = pEnable;
            m_oCheckBoxSearchPages.Enabled = pEnable;
            m_oCheckBoxSearchFormFields.Enabled = pEnable;
            m_oCheckBoxSearchMarkups.Enabled = pEnable;
            m_oCheckBoxCaseSensitive.Enabled = pEnable;
            m_oCheckBoxWholeWordsOnly.Enabled = pEnable;
            m_oToolStripButtonReplaceChecked.Enabled = pEnable && PreferenceKeg.FeatureSafe.GetFeature( Features.FeatureSafe.FeatureSafeEnu.ContentEditing );
            m_oToolStripButtonClearSearchResults.Enabled = pEnable;

            Boolean e = m_oSearchInCombo.SelectedItem == DockTabSearch2.SEARCH_IN_FOLDER && pEnable;    
            m_oFolderText.Enabled = e;
            m_oFolderBrowseButton.Enabled = e;
            m_oCheckBoxIncludeSubFolders.Enabled = e;

        }

        /// <summary>
        /// Lets other code run a search for a given text as if the user had typed it and pressed
        /// Search.
        /// </summary>
        internal void SearchFor( String pText )
        {
            m_oSearchTextBox.Text = pText;
            DoSearch();
        }

        /// <summary>
        /// The Search button doubles as Cancel, so while a search runs a click cancels it instead
        /// of starting another. A new search clears the tree, resets the counters and m_oLastDoc,
        /// and locks the criteria until the manager reports completion or cancellation.
        /// </summary>
        private void DoSearch()
        {
            //Get the options
            if ( String.IsNullOrEmpty( m_oSearchTextBox.Text ) ) 
            {
                m_oRedline.DoErrorMessage( Resources.pleaseEnterSearchTerms );
                return;
            }

            // The cast relies on the combo holding SearchInItem objects, as RefreshDisplay fills
            // it.
            SearchManager.SearchModeItem.SearchModeEnum l_oMode = ( m_oSearchInCombo.SelectedItem as SearchInItem ).Mode;

            if ( l_oMode == SearchManager.SearchModeItem.SearchModeEnum.Folder && !Directory.Exists( m_oFolderText.Text ) )
            {
                m_oRedline.DoErrorMessage( String.Format( Resources.folderDoesNotExist, m_oFolderText.Text ) );
                return;
            }

            //Check if canceling
            if ( m_oManager.Searching )
            {
                m_oManager.CancelSearch();
                return;
            }

            //Set up for new search
            m_oTreeListView.ClearManualNodes( true );
            m_oTreeListView.Enabled = true;
            EnableUI( false );
            m_oResultCount = 0;
            // Resetting m_oLastDoc forces the first result batch of the new search to open a new
            // root.
            m_oLastDoc = null;


            if ( m_oManager != null )
            {
                m_oSearchTerms = m_oSearchTextBox.Text;

                SearchManager.SearchModeItem se = null;
                // Stored so that the chosen scope is saved with the user settings.
                m_oSearchMode = l_oMode;
                switch ( m_oSearchMode )
                {
                    case SearchManager.SearchModeItem.SearchModeEnum.CurrentFile:
                    case SearchManager.SearchModeItem.SearchModeEnum.AllFiles:
                        se = new SearchManager.SearchModeItem( m_oSearchMode );
                        break;

                    case SearchManager.SearchModeItem.SearchModeEnum.Folder:
                        // Folder scope also needs the folder path and the subfolder flag.
                        se = new SearchManager.SearchModeItem( m_oSearchMode, m_oFolderText.Text, m_oCheckBoxIncludeSubFolders.Checked );
                        break;
                }
                // The search options are passed as checkbox states: case, whole words, page text,
                // markups and form fields.
                m_oManager.Search( se, m_oSearchTerms, m_oCheckBoxCaseSensitive.Checked, m_oCheckBoxWholeWordsOnly.Checked, m_oCheckBoxSearchPages.Checked, m_oCheckBoxSearchMarkups.Checked, m_oCheckBoxSearchFormFields.Checked );

                // SafeDoSearchComplete or SafeDoSearchCancel sets the caption back to Search.
                m_oButtonSearch.Text = Resources.cancel;
            }
        }

        /// <summary>
        /// Runs SafeDoSearchResults on the control's thread with Invoke, which blocks the caller
        /// until it finishes. If the handle does not exist yet, the batch is dropped.
        /// </summary>
        private void DoSearchResults(Document pDoc, List<APDFSearchResult> pResults, Int32 pIndex, Int32 pCount, Boolean pFinish)
        {
            if (this.IsHandleCreated)
            {
                this.Invoke(new SearchManager.SearchResultsHandler(SafeDoSearchResults), new object[] { pDoc, pResults, pIndex, pCount, pFinish });
            }
        }

        /// <summary>
        /// Adds pCount results taken from pResults starting at pIndex; for example, pIndex 10 and
        /// pCount 5 add entries 10 through 14. A batch for the same document as the previous one
        /// goes under the last root, and a different document starts a new root tagged with that
        /// document. Results for one document are therefore grouped only when they arrive
        /// consecutively.
        /// </summary>
        private void SafeDoSearchResults(Document pDoc, List<APDFSearchResult> pResults, Int32 pIndex, Int32 pCount, Boolean pFinish )
        {
            // An empty batch creates no root, so documents without matches never appear.
            if ( pCount == 0 ) return;

            TLTree l_oRoot = null;
            Boolean l_oNew = false;

            if ( m_oLastDoc != pDoc )
            {
                l_oNew = true;
                l_oRoot = new TLTree();
                l_oRoot.Tag = pDoc;

                String l_oName = Path.GetFileName( pDoc.FileName );

                // With subfolders included, the label is prefixed by the file's folder relative to
                // the chosen base folder. The prefix is left out when the file sits directly in
                // that folder (compared case-insensitively) or has no folder.
                if ( m_oSearchInCombo.SelectedItem == DockTabSearch2.SEARCH_IN_FOLDER && m_oCheckBoxIncludeSubFolders.Checked )
                {
                    //Include the relative path to the file so you can see how they're nested.
                    String l_oBasePath = m_oFolderText.Text;
                    String l_oPath = Path.GetDirectoryName( pDoc.FileName );
                    if ( String.Compare( l_oBasePath, l_oPath, true ) != 0 && !String.IsNullOrEmpty( l_oPath ) )
                    {
                        String l_oRelPath = Win32Util.GetRelativePath( l_oBasePath, l_oPath );
                        StringBuilder l_oSB = new StringBuilder();
                        l_oSB.Append( l_oRelPath );
                        l_oSB.Append( '\\' );
                        l_oSB.Append( l_oName );
                        l_oName = l_oSB.ToString();
                    }
                }

                // The label is the quoted file name, and DoProcess reuses this text when it lists
                // documents that failed validation.
                l_oRoot.AddSubItem(new TLSubItemTextbox("'" + l_oName + "'", false ) );
                m_oLastDoc = pDoc;
            }
            else
            {
                l_oRoot = m_oTreeListView.Nodes[m_oTreeListView.Nodes.Count - 1] as TLTree;
            }

            m_oResultCount += pCount;

            for ( Int32 i = pIndex; i < pIndex + pCount; i++ )
            {
                APDFSearchResult l_oResult = pResults[i];
                TLNode l_oNode = new TLNode();
                l_oNode.AddSubItem( new TLSubItemSearchResult( false, l_oResult ) );
                l_oRoot.AddChild( l_oNode );
            }

            // A new root is added only after its children are attached.
            if ( l_oNew ) m_oTreeListView.AddManualNode( l_oRoot );

            // Node positions are rebuilt after each batch so the new rows are laid out and drawn.
            m_oTreeListView.RebuildLocations( true );

            // Only the final batch refreshes the main window and this panel's buttons, so
            // HasResults is re-evaluated once per search.
            if ( pFinish )
            {
                m_oRedline.RefreshDisplay();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Marshals the removal of a result that the manager reports as obsolete onto the tree's
        /// thread.
        /// </summary>
        private void DoSearchResultObsolete(APDFSearchResult pResult, Int32 pIndex)
        {
            if (m_oTreeListView.IsHandleCreated)
            {
                m_oTreeListView.Invoke(new SearchManager.SearchResultHandler(SafeDoSearchResultObsolete), new object[] { pResult, pIndex });
            }
        }

        /// <summary>
        /// Removes the child at pIndex from each root whose document matches the result's page
        /// document; an index past the root's child count is ignored. Layout is rebuilt later in
        /// DoSearchResultObsoleteComplete, not here.
        /// </summary>
        private void SafeDoSearchResultObsolete(APDFSearchResult pResult, Int32 pIndex)
        {
            Document l_oDoc = pResult.Page.Doc;
            foreach (TLTree l_oRoot in m_oTreeListView.Nodes)
            {
                Document l_oCurrDoc = l_oRoot.Tag as Document;
                if (l_oCurrDoc == l_oDoc && pIndex < l_oRoot.ChildCount)
                {
                    TLNode l_oNode = l_oRoot.Children[pIndex];
                    l_oRoot.RemoveChild(l_oNode);
                }
            }
        }

        /// <summary>
        /// Rebuilds tree positions after a run of obsolete removals, then refreshes the buttons,
        /// each step through its own Invoke.
        /// </summary>
        private void DoSearchResultObsoleteComplete()
        {
            if (m_oTreeListView.IsHandleCreated)
            {
                m_oTreeListView.Invoke(new Redline.RedlineHandlerBool(m_oTreeListView.RebuildLocations), new object[] { true });
            }

            if (this.IsHandleCreated)
            {
                this.Invoke(new Redline.RedlineHandler(RefreshDisplay));
            }
        }

        private void DoSearchComplete()
        {
            if (this.IsHandleCreated)
            {
                this.Invoke(new SearchManager.SearchHandler(SafeDoSearchComplete), new object[0]);
            }
        }

        /// <summary>
        /// Restores the Search caption, shows the completion status and unlocks the criteria.
        /// </summary>
        private void SafeDoSearchComplete()
        {
            m_oButtonSearch.Text = Resources.search;
            DoStatusUpdate( StatusEnum.Completed, null, 0, m_oResultCount );
            EnableUI( true );
        }

        private void DoSearchCancel()
        {
            if (this.IsHandleCreated)
            {
                this.Invoke(new SearchManager.SearchHandler(SafeDoSearchCancel), new object[0]);
            }
        }

        /// <summary>
        /// Same as completion, but with the cancelled status text.
        /// </summary>
        private void SafeDoSearchCancel()
        {
            m_oButtonSearch.Text = Resources.search;
            DoStatusUpdate( StatusEnum.Cancelled, null, 0, m_oResultCount );
            EnableUI( true );
        }

        private void DoSearchProgress( Document pDoc, Int32 pPercent )
        {
            if ( this.IsHandleCreated )
            {
                this.Invoke( new SearchManager.SearchProgressHandler( SafeDoSearchProgress ), new object[] { pDoc, pPercent } );
            }
        }

        /// <summary>
        /// Progress only updates the status text; the tree is filled by the result batches.
        /// </summary>
        private void SafeDoSearchProgress( Document pDoc, Int32 pPercent )
        {
            DoStatusUpdate( StatusEnum.InProgress, pDoc, pPercent, m_oResultCount );
        }

        /// <summary>
        /// Builds the status line. A positive percentage becomes a prefix, so 40 gives "(40%) ",
        /// while zero, which the completed and cancelled callers pass, gives none. Every caller
        /// passes m_oResultCount as pFileCount. In progress, 12 results in a.pdf at 40 percent
        /// gives "(40%) 12 ", then the results-so-far text and " 'a.pdf'".
        /// </summary>
        private void DoStatusUpdate( StatusEnum pStatus, Document pDoc, Int32 pPercentComplete, Int32 pFileCount )
        {
            StringBuilder l_oSB = new StringBuilder();
            if ( pPercentComplete > 0 )
            {
                l_oSB.Append( '(' );
                l_oSB.Append( pPercentComplete );
                l_oSB.Append( "%) " );
            }

            switch ( pStatus )
            {
                case StatusEnum.InProgress:
                    {
                        l_oSB.Append( pFileCount );
                        l_oSB.Append( ' ' );
                        l_oSB.Append( Resources.resultsSoFar );
                        if ( pDoc != null )
                        {
                            l_oSB.Append( " '" );
                            l_oSB.Append( Path.GetFileName( pDoc.FileName ) );
                            l_oSB.Append( '\'' );
                        }
                        break;
                    }
                case StatusEnum.Cancelled:
                    {
                        l_oSB.Append( String.Format( Resources.searchCancelledXFilesSearched, pFileCount ) );
                        break;
                    }

                case StatusEnum.Completed:
                    {
                        // The completed text receives both pFileCount and the manager's current
                        // result count.
                        l_oSB.Append( String.Format( Resources.searchCompletedSXFilesSearchedYMatchesFound, pFileCount, m_oManager.Results.Count ) );
                        break;
                    }
            }

            m_oToolStripStatusLabel.Text = l_oSB.ToString();
        }

        #endregion

        #region " UI Events "

        /// <summary>
        /// The scope options depend on whether a document is active, so tab switches, opens and
        /// closes all rerun RefreshDisplay.
        /// </summary>
        private void DoTabSwitch( ADocumentTab pTab)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Closing or rebuilding a document removes its result root and the manager's results for
        /// it.
        /// </summary>
        private void DoDocClose( Document pDoc)
        {
            ClearResult(pDoc);
        }

        private void DoDocClosed()
        {
            RefreshDisplay();
        }

        private void DoDocOpen( Document pDoc)
        {
            RefreshDisplay();
        }

        private void DoDocRebuild(Document pDoc)
        {
            ClearResult(pDoc);
        }

        /// <summary>
        /// Reapplies the theme colours and switches each toolbar and menu icon between its normal
        /// and alternate resource according to ColorUtil.USE_ALTERNATE_ICONS.
        /// </summary>
        private void OnColorsUpdate()
        {
            m_oContextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            ColorUtil.UpdateDropDownButton( m_oToolStripDropDownCheckOptions );
            m_oStatusStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            m_oToolStripButtonExpandAll.Image = ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.expandAllAlt : Resources.expandAll );
            m_oToolStripButtonCollapseAll.Image = ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.collapseAllAlt : Resources.collapseAll );

            m_oContextMenuToolStripMenuItemAddBookmark.Image = ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbAddBookmarkAlt : Resources.cbAddBookmark );
            m_oUnderlineCheckecToolStripMenuItem.Image = m_oContextMenuToolStripMenuItemUnderlineAnnotation.Image = ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbUnderlineAlt : Resources.cbUnderline );
            m_oSquigglyCheckedToolStripMenuItem.Image = m_oContextMenuToolStripMenuItemSquigglyAnnotation.Image = ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbSquigglyAlt : Resources.cbSquiggly );
            m_oStrikethroughCheckedToolStripMenuItem.Image = m_oContextMenuToolStripMenuItemStrikethroughAnnotation.Image = ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbStrikethroughAlt : Resources.cbStrikethrough );
            
            m_oToolStripButtonReplaceChecked.Image = ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.ReplaceTextAlt : Resources.ReplaceText );
            m_oToolStripButtonClearSearchResults.Image = ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.contextMenuClearAlt : Resources.contextMenuClear );
        }

        /// <summary>
        /// Navigates to the selected node's result, then tells the thumbnails panel to show only
        /// the pages holding selected results of the now-active document. For example, selected
        /// results on page indices 5, 2 and 5 give the list [2, 5]. Results in other documents are
        /// ignored.
        /// </summary>
        private void DoTreeSelectedNodesChanged( List<TLNode> pNodes, TLView.ChangeMethodEnum pChangeMethod )
        {
            if ( pNodes.Count > 0 )
            {
                TLNode l_oNode = m_oTreeListView.SelectedNode;
                // Assumes the selected node is a result row carrying a TLSubItemSearchResult in
                // subitem 0.
                TLSubItemSearchResult l_oItem = l_oNode.GetSubItem( 0 ) as TLSubItemSearchResult;

                Document l_oDoc;
                APDFSearchResult l_oAPDFSearchResult = l_oItem.SearchResult;

                // From here, go to the specific page
                NavigateToSearchResult(l_oAPDFSearchResult);

                l_oDoc = m_oRedline.ActiveDocument;
                // Navigation may leave no document active, and in that case the thumbnails are
                // left as they are.
                if ( l_oDoc == null ) return;

                //Recalculate the pages to keep
                List<Int32> l_oPagesToKeep = new List<Int32>();
                foreach ( TLNode l_oNode2 in pNodes )
                {
                    TLSubItemSearchResult l_oItem2 = l_oNode2.GetSubItem( 0 ) as TLSubItemSearchResult;
                    APDFSearchResult l_oAPDFSearchResult2 = l_oItem2.SearchResult;
                    
                    //Only operate on the search results in this combo box which matches the active doc.
                    if (l_oAPDFSearchResult2.Page.Doc != l_oDoc)
                    {
                        continue;
                    }

                    Int32 l_oPageNum = l_oAPDFSearchResult2.Page.Index;
                    if ( !l_oPagesToKeep.Contains( l_oPageNum ) ) 
                    {
                        l_oPagesToKeep.Add( l_oPageNum );
                    }
                }
                l_oPagesToKeep.Sort();

                // The thumbnails tab is looked up by its type in the dock container.
                DockTabThumbnails l_oThumbs = m_oRedline.DockContainer.FindDockTab( typeof( DockTabThumbnails ) ) as DockTabThumbnails;
                l_oThumbs.ShowAllOnlySome( l_oPagesToKeep );
            }

        }

        /// <summary>
        /// A right-click opens the action menu for the current selection. A click whose position is
        /// not InNode and whose node is a root row does nothing. With one selected text result,
        /// each item follows that document's security flags, while a non-text result keeps
        /// SECURITY_FLAGS_NONE. With several selections the items are enabled up front, and
        /// DoProcess checks permissions per document.
        /// </summary>
        private void DoTreeMouseUp( Object sender, MouseEventArgs e)
        {
            if ( e.Button == MouseButtons.Right )
            {
                Int32 l_oCount = m_oTreeListView.SelectedNodes.Count;
                if ( l_oCount > 0 )
                {
                    TLView.MouseNodePositionEnum l_oPos;
                    TLNode l_oNode = m_oTreeListView.FindNodeFromPoint( e.Location, out l_oPos );
                    if ( l_oPos != TLView.MouseNodePositionEnum.InNode && l_oNode is TLTree )
                    {
                        //Do not operate on root node (non search results).
                        return;
                    }

                    if ( l_oCount == 1)
                    {
                        //Single selection
                        PDFTextResult l_oSearchResultText = ( m_oTreeListView.SelectedNode.GetSubItem(0) as TLSubItemSearchResult ).SearchResult as PDFTextResult;
                        DocSecurityFlags l_oSec = DocSecurityFlags.SECURITY_FLAGS_NONE;
                        if ( l_oSearchResultText != null )
                        {
                            l_oSec = l_oSearchResultText.Page.Doc.DocSecurityFlags;
                        }

                        // Bookmarks need assembly and remote-save rights. Hyperlinks and redaction
                        // need edit and remote-save rights, and redaction also needs its feature
                        // flag. Text markups need comment rights.
                        m_oContextMenuToolStripMenuItemAddBookmark.Enabled = l_oSec.CanAssembleDocument && l_oSec.CanSaveRemote;
                        m_oContextMenuToolStripMenuItemAddHyperlink.Enabled = l_oSec.CanEdit && l_oSec.CanSaveRemote;
                        m_oContextMenuToolStripMenuItemMarkForRedaction.Enabled = l_oSec.CanEdit && l_oSec.CanSaveRemote && PreferenceKeg.FeatureSafe.GetFeature( Features.FeatureSafe.FeatureSafeEnu.ApplyRedactions );

                        m_oContextMenuToolStripMenuItemHighlightAnnotation.Enabled = l_oSec.CanComment;
                        m_oContextMenuToolStripMenuItemUnderlineAnnotation.Enabled = l_oSec.CanComment;
                        m_oContextMenuToolStripMenuItemSquigglyAnnotation.Enabled = l_oSec.CanComment;
                        m_oContextMenuToolStripMenuItemStrikethroughAnnotation.Enabled = l_oSec.CanComment;

                        m_oContextMenuToolStripMenuItemAddBookmark.Visible = true;

                    }
                    else
                    {
                        //Multi selection
                        m_oContextMenuToolStripMenuItemAddHyperlink.Enabled = true;
                        m_oContextMenuToolStripMenuItemMarkForRedaction.Enabled = PreferenceKeg.FeatureSafe.GetFeature( Features.FeatureSafe.FeatureSafeEnu.ApplyRedactions );
                        m_oContextMenuToolStripMenuItemHighlightAnnotation.Enabled = true;
                        m_oContextMenuToolStripMenuItemUnderlineAnnotation.Enabled = true;
                        m_oContextMenuToolStripMenuItemSquigglyAnnotation.Enabled = true;
                        m_oContextMenuToolStripMenuItemStrikethroughAnnotation.Enabled = true;

                        // Bookmarks are created from one result only, so the item is hidden for
                        // multiple selections.
                        m_oContextMenuToolStripMenuItemAddBookmark.Visible = false;
                    }

                    m_oContextMenuStrip.Show( m_oTreeListView, e.Location );
                }
            }

            

        }

        /// <summary>
        /// This handler is wired to the search text box's KeyDown, not to the tree. Enter starts a
        /// search, or cancels a running one.
        /// </summary>
        private void DoTreeViewKeyDown( Object sender, KeyEventArgs e)
        {
            if ( e.KeyCode == Keys.Return )
            {
                DoSearch( null, null );
            }
        }

        /// <summary>
        /// Wired to the scope combo's SelectedIndexChanged, so changing the scope re-evaluates the
        /// folder controls.
        /// </summary>
        private void DoSearchForTextChanged(Object sender, EventArgs e)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Opens the folder picker at the current folder if one is set; the text box changes only
        /// on OK.
        /// </summary>
        private void DoSelectFolder(Object sender, EventArgs e)
        {
            FolderBrowserDialog l_oDialog = new FolderBrowserDialog();
            if ( !String.IsNullOrEmpty( m_oFolderText.Text ) ) l_oDialog.SelectedPath = m_oFolderText.Text;

            if ( l_oDialog.ShowDialog( this ) == DialogResult.OK )
            {
                m_oFolderText.Text = l_oDialog.SelectedPath;
            }
        }

        private void DoOptions(Object sender, EventArgs e)
        {
        }

        private void DoSearch(Object sender, EventArgs e)
        {
            DoSearch();
        }

        private void DoExpandAll(Object sender, EventArgs e)
        {
            m_oTreeListView.UnCollapseAll();
        }

        private void DoCollapseAll(Object sender, EventArgs e)
        {
            m_oTreeListView.CollapseAll();
        }

        /// <summary>
        /// Sets the checkbox on every result row under every root, then invalidates the tree so the
        /// check marks repaint.
        /// </summary>
        private void DoCheckAll( Object sender, EventArgs e )
        {
            foreach ( TLTree l_oRoot in m_oTreeListView.Nodes )
            {
                foreach ( TLNode l_oNode in l_oRoot.Children )
                {
                    TLSubItemSearchResult l_oItem = l_oNode.GetSubItem(0) as TLSubItemSearchResult;
                    l_oItem.Checked = true;
                }
            }
            m_oTreeListView.Invalidate();
        }

        private void DoUncheckAll(Object sender, EventArgs e)
        {
            foreach ( TLTree l_oRoot in m_oTreeListView.Nodes )
            {
                foreach ( TLNode l_oNode in l_oRoot.Children )
                {
                    TLSubItemSearchResult l_oItem = l_oNode.GetSubItem(0) as TLSubItemSearchResult;
                    l_oItem.Checked = false;
                }
            }
            m_oTreeListView.Invalidate();
        }

        private void DoClear(Object sender, EventArgs e)
        {
            ClearResults();
        }

        /// <summary>
        /// Only a single text result can become a bookmark. Its document is made active first, the
        /// match text is read by GetSelectedTextStr, and CRLF pairs are removed so that a match
        /// spanning lines becomes one title. Empty text creates nothing.
        /// </summary>
        private void DoAddBookmark(Object sender, EventArgs e)
        {
            if ( m_oTreeListView.SelectedNodes.Count == 1 )
            {
                TLNode l_oNode = m_oTreeListView.SelectedNodes[0];
                PDFTextResult l_oSearchResultText = (m_oTreeListView.SelectedNodes[0].GetSubItem(0) as TLSubItemSearchResult).SearchResult as PDFTextResult;
                if ( l_oSearchResultText != null )
                {
                    Page l_oPage = l_oSearchResultText.Page;
                    Document l_oDoc = l_oPage.Doc;
                    m_oManager.SetResultsPlayable( l_oDoc );
                    m_oRedline.DockContainer.DocumentManager.SetActiveDocView( l_oDoc, false );
                    String l_oText = GetSelectedTextStr(l_oSearchResultText);
                    if (!String.IsNullOrEmpty(l_oText))
                    {
                        l_oText = l_oText.Replace("\r\n", "");
                        m_oRedline.AddBookmark(l_oText);
                    }

                }
            }
        }

        /// <summary>
        /// A single text result gets its hyperlink built here, inside one status transaction, while
        /// several selections go through DoProcess with AddHyperlink. One metric lying on a
        /// horizontal line keeps its bounds as they are and adds no quad points. Otherwise the
        /// glyph bounds are merged, grown by 4 units on each side, and every glyph becomes a quad
        /// point.
        /// </summary>
        private void DoAddHyperlink(Object sender, EventArgs e)
        {
            if ( m_oTreeListView.SelectedNodes.Count == 1 )
            {
                TLNode l_oNode = m_oTreeListView.SelectedNodes[0];
                PDFTextResult l_oSearchResultText = (m_oTreeListView.SelectedNodes[0].GetSubItem(0) as TLSubItemSearchResult).SearchResult as PDFTextResult;
                if ( l_oSearchResultText != null )
                {
                    Page l_oPage = l_oSearchResultText.Page;
                    Document l_oDoc = l_oPage.Doc;
                    m_oManager.SetResultsPlayable( l_oDoc );
                    m_oRedline.DockContainer.DocumentManager.SetActiveDocView( l_oDoc, false );
                    List<PDFTextSelectionMetric> l_oPostGlyphs = GetSelectionMetrics( l_oSearchResultText );

                    RectangleF l_oBounds = RectangleF.Empty;
                    Boolean l_oHide = true;
                    if ( l_oPostGlyphs.Count == 1 )
                    {
                        PDFTextSelectionMetric l_oCurr = l_oPostGlyphs[0];
                        // Equal start and end Y, as judged by PDFUtil.CompareFloat, means the
                        // metric runs horizontally.
                        if (PDFUtil.CompareFloat(l_oCurr.StartPoint.Y, l_oCurr.EndPoint.Y))
                        {
                            l_oHide = false;
                        }

                        l_oBounds = l_oCurr.Bounds;
                    }
                    else
                    {
                        List<RectangleF> l_oGlyphBounds = new List<RectangleF>();
                        foreach ( PDFTextSelectionMetric l_oGlyph in l_oPostGlyphs )
                        {
                            l_oGlyphBounds.Add( l_oGlyph.Bounds );
                        }
                        l_oBounds = GraphicUtil.FindBoundingBoxRectangles( l_oGlyphBounds );
                    }

                    if (l_oHide)
                    {
                        // Inflate(4, 4) adds 8 units to both width and height, so a 50 by 10 box
                        // becomes 58 by 18.
                        l_oBounds.Inflate(4f, 4f);
                    }

                    AAction l_oAction = null;
                    // The transaction begun here is ended when an action was chosen and cancelled
                    // when the action dialog returned none, so it is always closed one way or the
                    // other.
                    m_oRedline.StatusProvider.Begin(l_oDoc, Resources.transAddHyperlinkAnnotation, null);
                    m_oRedline.UpdateControls();
                    try
                    {
                        l_oAction = DialogActions.GetAction(m_oRedline, l_oDoc, null);
                        if (l_oAction != null)
                        {
                            AnnotationHyperlink l_oHyperlink = l_oPage.AddAnnotation(AnnotationTypeEnu.Link) as AnnotationHyperlink;
                            l_oHyperlink.RectangleF = l_oBounds;

                            if (l_oHide)
                            {
                                foreach (PDFTextSelectionMetric l_oGlyph in l_oPostGlyphs)
                                {
                                    l_oHyperlink.AddQuadPoint(l_oGlyph.StartPoint, l_oGlyph.EndPoint, l_oGlyph.Ascent, l_oGlyph.Descent);
                                }
                            }

                            l_oHyperlink.BorderWidth = 0.0f;
                            l_oHyperlink.ActionClick = l_oAction;
                            l_oHyperlink.Rebuild();
                        }
                    }
                    finally
                    {
                        if (l_oAction != null)
                        {
                            m_oRedline.StatusProvider.End(l_oDoc);
                        }
                        else
                        {
                            m_oRedline.StatusProvider.Cancel(l_oDoc);
                        }
                    }

                    
                    m_oRedline.RefreshDisplayWithAnnotationProp();
                }
            }
            else
            {
                // For several selections the link target is asked once up front and stored in
                // m_oHyperlinkActionDialog for AddHyperlink.
                DialogActionsGeneric l_oDialog = new DialogActionsGeneric();

                DialogResult l_oResult = l_oDialog.ShowDialog(this);
                if (l_oResult == DialogResult.OK)
                {
                    m_oHyperlinkActionDialog = l_oDialog;
                    List<Document> l_oTouched;
                    DoProcess(DockTabSearch2.ProcessModeEnum.Selected, new ProcessAnnotateHanlder(AddHyperlink), new ValidateDocumentHandler(CanContentEditDoc), Resources.transAddHyperlinkAnnotation, Resources.cbAddHyperlinkAlt, out l_oTouched);
                }
            }

        }

        /// <summary>
        /// Marks the selected results for redaction, then offers the redaction tool for the
        /// documents that were changed.
        /// </summary>
        private void DoMarkForRedaction(Object sender, EventArgs e)
        {
            List<Document> l_oTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Selected, new ProcessAnnotateHanlder(MarkForRedaction), new ValidateDocumentHandler(CanContentEditDoc), Resources.transMarkForRedaction, Resources.cbRedactionAlt, out l_oTouched);
            DoTouched(l_oTouched);
        }

        /// <summary>
        /// Asks whether to open the redaction tool. On Yes the first touched document is displayed
        /// and used to start the tool, and the others are added as batch documents. Nothing happens
        /// when no document was touched, and the question dialog is disposed on exit through the
        /// using declaration.
        /// </summary>
        private void DoTouched( List<Document> pTouched )
        {
            if ( pTouched.Count == 0 ) return;
            using DialogQuestion l_oDialog = new DialogQuestion();
            l_oDialog.SetRedline( m_oRedline );
            l_oDialog.SetupQuestion(Resources.openSearchResultRedactions, Resources.doYouWishToOpenTheRedactionTool, DialogQuestion.DialogQuestionEnum.Yes_No);
            
            if ( l_oDialog.ShowDialog( this ) == DialogResult.Yes )
            {
                Document l_oDoc = pTouched[0];
                m_oRedline.DockContainer.DocumentManager.SetActiveDocDisplay( l_oDoc );
                DialogApplyRedactions l_oDIalogRedactionTool = new DialogApplyRedactions();
                // Init reads ActiveDocument and ActivePage after SetActiveDocDisplay, so the tool
                // opens on the first touched document.
                l_oDIalogRedactionTool.Init( m_oRedline, m_oRedline.ActiveDocument, m_oRedline.ActivePage.Index, null );
                for ( Int32 i = 1; i < pTouched.Count; i++ )
                {
                    l_oDIalogRedactionTool.AddBatchDoc( pTouched[i] );
                }
                if ( l_oDIalogRedactionTool.ShowDialog( this ) == DialogResult.OK )
                {
                    PDFDocumentTab l_oTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
                    if ( l_oTab != null )
                    {
                        // After the redactions are applied, the active annotation is cleared and
                        // the document is redrawn.
                        l_oTab.DocumentView.ActiveAnnotation = null;
                    }
                    m_oRedline.RefreshDocument();
                }
                l_oDIalogRedactionTool.Dispose();
            }
        }

        /// <summary>
        /// The four markup handlers differ only in their annotate callback and icon, and all use
        /// CanCommentDoc to validate each document.
        /// </summary>
        private void DoHighlight(Object sender, EventArgs e)
        {
            List<Document> l_oDocsTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Selected, new ProcessAnnotateHanlder(Highlight), new ValidateDocumentHandler(CanCommentDoc), Resources.transAddHighlightAnnotation, Resources.cbHighlightAlt, out l_oDocsTouched);
        }

        private void DoUnderline(Object sender, EventArgs e)
        {
            List<Document> l_oDocsTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Selected, new ProcessAnnotateHanlder(Underline), new ValidateDocumentHandler(CanCommentDoc), Resources.transAddUnderlineAnnotation, ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbUnderlineAlt : Resources.cbUnderline ), out l_oDocsTouched);
        }

        private void DoSquiggly(Object sender, EventArgs e)
        {
            List<Document> l_oDocsTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Selected, new ProcessAnnotateHanlder(Squiggly), new ValidateDocumentHandler(CanCommentDoc), Resources.transAddSquigglyAnnotation, ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbSquigglyAlt : Resources.cbSquiggly ), out l_oDocsTouched);
        }

        private void DoStrikethrough(Object sender, EventArgs e)
        {
            List<Document> l_oDocsTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Selected, new ProcessAnnotateHanlder(StrikeOut), new ValidateDocumentHandler(CanCommentDoc), Resources.transAddStrikethroughAnnotation, ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbStrikethroughAlt : Resources.cbStrikethrough ), out l_oDocsTouched);
        }

        /// <summary>
        /// Hyperlinks for checked results: the link target is chosen once, and AddHyperlink then
        /// applies it per document.
        /// </summary>
        private void DoCheckedHyperlink( Object sender, EventArgs e)
        {
            DialogActionsGeneric l_oDialog = new DialogActionsGeneric();
            DialogResult l_oResult = l_oDialog.ShowDialog(this);
            if (l_oResult == DialogResult.OK)
            {
                m_oHyperlinkActionDialog = l_oDialog;
                List<Document> l_oTouched;
                DoProcess(DockTabSearch2.ProcessModeEnum.Checked, new ProcessAnnotateHanlder(AddHyperlink), new ValidateDocumentHandler(CanContentEditDoc), Resources.transAddHyperlinkAnnotation, Resources.cbAddHyperlinkAlt, out l_oTouched);
            }

            
        }

        /// <summary>
        /// Each checked variant first requires at least one checked row; HasCheckedNode shows the
        /// error itself.
        /// </summary>
        private void DoCheckedMarkForRedaction(Object sender, EventArgs e)
        {
            if (!HasCheckedNode())
            {
                return;
            }
            List<Document> l_oTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Checked, new ProcessAnnotateHanlder(MarkForRedaction), new ValidateDocumentHandler(CanContentEditDoc), Resources.transMarkForRedaction, Resources.cbRedactionAlt, out l_oTouched);
            DoTouched(l_oTouched);
        }

        private void DoCheckedHighlight(Object sender, EventArgs e)
        {
            if (!HasCheckedNode())
            {
                return;
            }
            List<Document> l_oDocsTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Checked, new ProcessAnnotateHanlder(Highlight), new ValidateDocumentHandler(CanCommentDoc), Resources.transAddHighlightAnnotation, Resources.cbHighlightAlt, out l_oDocsTouched);
        }

        private void DoCheckedUnderline(Object sender, EventArgs e)
        {
            if (!HasCheckedNode())
            {
                return;
            }
            List<Document> l_oDocsTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Checked, new ProcessAnnotateHanlder(Underline), new ValidateDocumentHandler(CanCommentDoc), Resources.transAddUnderlineAnnotation, ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbUnderlineAlt : Resources.cbUnderline ), out l_oDocsTouched);
        }

        private void DoCheckedSquiggly(Object sender, EventArgs e)
        {
            if (!HasCheckedNode())
            {
                return;
            }
            List<Document> l_oDocsTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Checked, new ProcessAnnotateHanlder(Squiggly), new ValidateDocumentHandler(CanCommentDoc), Resources.transAddSquigglyAnnotation, ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbSquigglyAlt : Resources.cbSquiggly ), out l_oDocsTouched);
        }

        private void DoCheckedStrikethrough(Object sender, EventArgs e)
        {
            if (!HasCheckedNode())
            {
                return;
            }
            List<Document> l_oDocsTouched;
            DoProcess(DockTabSearch2.ProcessModeEnum.Checked, new ProcessAnnotateHanlder(StrikeOut), new ValidateDocumentHandler(CanCommentDoc), Resources.transAddStrikethroughAnnotation, ( ColorUtil.USE_ALTERNATE_ICONS ? Resources.cbStrikethroughAlt : Resources.cbStrikethrough ), out l_oDocsTouched);
        }

        /// <summary>
        /// Text replacement on checked rows runs through DoReplaceText.
        /// </summary>
        private void DoCheckedReplaceText(Object sender, EventArgs e)
        {
            if (!HasCheckedNode())
            {
                return;
            }
            DoReplaceText(DockTabSearch2.ProcessModeEnum.Checked);
        }

        /// <summary>
        /// Stops at the first checked row. If none is found it shows an error and returns false, so
        /// callers only need to return.
        /// </summary>
        private Boolean HasCheckedNode()
        {
            foreach ( TLTree l_oRoot in m_oTreeListView.Nodes )
            {
                foreach ( TLNode l_oNode in l_oRoot.Children )
                {
                    TLSubItemSearchResult l_oItem = l_oNode.GetSubItem(0) as TLSubItemSearchResult;
                    if ( l_oItem.Checked )
                    {
                        return true;
                    }
                }
            }
            m_oRedline.DoErrorMessage( Resources.pleaseCheckAtLeastOneItem );

            return false;
        }

        #endregion

        #region " Annotation Result Processing "

        /// <summary>
        /// Callback for DoProcess. On the first processed result of each document (pIsNewDoc) it
        /// builds an action for that document from the dialog: either a URI action, or a launch
        /// action whose path DoGetFullPath resolves against the document's folder. Any other action
        /// type leaves m_oHyperlinkAction null, and that document gets no links. One action object
        /// is shared by all links in a document.
        /// </summary>
        private void AddHyperlink( PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, Boolean pIsNewDoc )
        {
            Page l_oPage = pSearchResult.Page;
            Document l_oDoc = l_oPage.Doc;

            if ( pIsNewDoc )
            {
                m_oHyperlinkAction = null;
                switch ( m_oHyperlinkActionDialog.Action )
                {
                    case AAction.ActionTypeEnu.URI:
                        ActionURI l_oURI = AAction.CreateAction( l_oDoc, AAction.ActionTypeEnu.URI ) as ActionURI;
                        l_oURI.Edit( m_oHyperlinkActionDialog.Hyperlink );
                        m_oHyperlinkAction = l_oURI;
                        break;
                    case AAction.ActionTypeEnu.Launch:
                    {
                        String l_oPath = DoGetFullPath( l_oDoc, m_oHyperlinkActionDialog.Relative, m_oHyperlinkActionDialog.FilePath );
                        ActionLaunch l_oLaunchCmd = AAction.CreateAction( l_oDoc, AAction.ActionTypeEnu.Launch ) as ActionLaunch;
                        l_oLaunchCmd.Edit( l_oPath );
                        m_oHyperlinkAction = l_oLaunchCmd;
                        break;
                    }
                }
            }

            // The rectangle and quad-point rule is the same as in DoAddHyperlink.
            if ( m_oHyperlinkAction != null )
            {
                RectangleF l_oBounds = RectangleF.Empty;
                Boolean l_oHide = true;
                if ( pMetrics.Count == 1 )
                {
                    PDFTextSelectionMetric l_oFirst = pMetrics[0];
                    if ( PDFUtil.CompareFloat( l_oFirst.StartPoint.Y, l_oFirst.EndPoint.Y ) )
                    {
                        l_oHide = false;
                    }
                    l_oBounds = l_oFirst.Bounds;
                }
                else
                {
                    List<RectangleF> l_oGlyphBounds = new List<RectangleF>();
                    foreach ( PDFTextSelectionMetric l_oGlyph in pMetrics )
                    {
                        l_oGlyphBounds.Add( l_oGlyph.Bounds );
                    }
                    l_oBounds = GraphicUtil.FindBoundingBoxRectangles( l_oGlyphBounds );
                }

                if ( l_oHide )
                {
                    l_oBounds.Inflate( 4, 4 );
                }

                AnnotationHyperlink l_oAnnotationHyperlink = l_oPage.AddAnnotation(AnnotationTypeEnu.Link) as AnnotationHyperlink;
                l_oAnnotationHyperlink.RectangleF = l_oBounds;

                if ( l_oHide )
                {
                    foreach ( PDFTextSelectionMetric l_oGlyph in pMetrics )
                    {
                        l_oAnnotationHyperlink.AddQuadPoint( l_oGlyph.StartPoint, l_oGlyph.EndPoint, l_oGlyph.Ascent, l_oGlyph.Descent );
                    }
                }

                l_oAnnotationHyperlink.BorderWidth = 0.0f;
                l_oAnnotationHyperlink.ActionClick = m_oHyperlinkAction;
                l_oAnnotationHyperlink.Rebuild();
                
            }
        }

        /// <summary>
        /// Adds one redaction annotation per selection metric, so a match split across lines gets
        /// one box per piece. Each box copies the redaction property template when one exists. Its
        /// rectangle is the metric's path bounds grown by 0.5 on every side, so 20 by 8 becomes 21
        /// by 9.
        /// </summary>
        private void MarkForRedaction( PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, Boolean pIsNewDoc )
        {
            Page l_oPage = pSearchResult.Page;
            foreach (PDFTextSelectionMetric v_oMetric in pMetrics)
            {
                RectangleF l_oBounds = v_oMetric.GetPath().GetBounds();
                AnnotationRedact l_oNewRedaction = l_oPage.AddAnnotation( AnnotationTypeEnu.Redaction ) as AnnotationRedact;
                
                AnnotationRedact l_oPrototpye = m_oRedline.PropertyTemplates.GetObjectPropertyTemplate(InteractionModeEnu.AddRedact) as AnnotationRedact;
                if (l_oPrototpye != null)
                {
                    l_oNewRedaction.SetData(l_oPrototpye.GetData(false), false);
                }
                RectangleF l_oBoundsAdjust = l_oBounds;
                l_oBoundsAdjust.Inflate( (Single)0.5, (Single)0.5 );
                l_oNewRedaction.RectangleF = l_oBoundsAdjust;
                l_oNewRedaction.Rebuild();
            }
        }

        /// <summary>
        /// The highlight template comes from the ink-highlight mode. Annotate copies only colour,
        /// opacity and subject when the template's type differs from the new annotation's.
        /// </summary>
        private void Highlight( PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, Boolean pIsNewDoc )
        {
            AnnotationMarkup l_oAnnotationPrototype = m_oRedline.PropertyTemplates.GetObjectPropertyTemplate(InteractionModeEnu.AddInkHighlight) as AnnotationMarkup;
            Annotate( pSearchResult, pMetrics, AnnotationTypeEnu.Highlight, l_oAnnotationPrototype );
        }
        private void Underline( PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, Boolean pIsNewDoc )
        {
            AnnotationMarkup l_oAnnotationPrototype = m_oRedline.PropertyTemplates.GetObjectPropertyTemplate(InteractionModeEnu.AddUnderline) as AnnotationMarkup;
            Annotate( pSearchResult, pMetrics, AnnotationTypeEnu.Underline, l_oAnnotationPrototype );
        }

        private void Squiggly( PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, Boolean pIsNewDoc )
        {
            AnnotationMarkup l_oAnnotationPrototype = m_oRedline.PropertyTemplates.GetObjectPropertyTemplate(InteractionModeEnu.AddSquiggly) as AnnotationMarkup;
            Annotate( pSearchResult, pMetrics, AnnotationTypeEnu.Squiggly, l_oAnnotationPrototype );
        }

        private void StrikeOut( PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, Boolean pIsNewDoc )
        {
            AnnotationMarkup l_oAnnotationPrototype = m_oRedline.PropertyTemplates.GetObjectPropertyTemplate(InteractionModeEnu.AddStrikeOut) as AnnotationMarkup;
            Annotate( pSearchResult, pMetrics, AnnotationTypeEnu.StrikeOut, l_oAnnotationPrototype );
        }

        /// <summary>
        /// Adds one text-markup annotation covering the whole match, with one quad point per
        /// metric. A template of the same type is copied in full, and a template of a different
        /// type supplies only colour, opacity and subject. With no template, the annotation gets
        /// its default colour.
        /// </summary>
        private void Annotate( PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, AnnotationTypeEnu pType, AnnotationMarkup pPrototypeMarkup )
        {
            Page l_oPage = pSearchResult.Page;
            AnnotationTextMarkup l_oNewAnnotaiton = l_oPage.AddAnnotation( pType ) as AnnotationTextMarkup;

            if ( pPrototypeMarkup != null )
            {
                if (pPrototypeMarkup.GetType() == l_oNewAnnotaiton.GetType())
                {
                    l_oNewAnnotaiton.SetData(pPrototypeMarkup.GetData(false), false);
                }
                else
                {
                    l_oNewAnnotaiton.Color = pPrototypeMarkup.Color;
                    l_oNewAnnotaiton.Opacity = pPrototypeMarkup.Opacity;
                    l_oNewAnnotaiton.Subject = pPrototypeMarkup.Subject;
                }
            }
            else
            {
                l_oNewAnnotaiton.Color = l_oNewAnnotaiton.DefaultColor;
            }

            foreach ( PDFTextSelectionMetric l_oChar in pMetrics )
            {
                l_oNewAnnotaiton.AddQuadPoint( l_oChar.StartPoint, l_oChar.EndPoint, l_oChar.Ascent, l_oChar.Descent );
            }

            // With CopyTextIntoTextMarkups on, the matched text becomes the annotation's contents,
            // with each CRLF turned into a single CR; for example, "foo\r\nbar" becomes
            // "foo\rbar".
            if (PreferenceKeg.CopyTextIntoTextMarkups)
            {
                String l_oStr = pSearchResult.MatchString;
                String l_oFinal = l_oStr.Replace("\r\n", "\r");
                l_oNewAnnotaiton.Contents = l_oFinal;
            }

            // Rebuild is called once all quad points and properties are set.
            l_oNewAnnotaiton.Rebuild();
        }

        #endregion
        
        #region " Procecess Helpers "

        /// <summary>
        /// Validators for DoProcess: content edits need edit and remote-save rights, while comments
        /// need only comment rights.
        /// </summary>
        private Boolean CanContentEditDoc(Document pDoc)
        {
            DocSecurityFlags l_oFlags = pDoc.DocSecurityFlags;
            return l_oFlags.CanEdit && l_oFlags.CanSaveRemote;
        }

        private Boolean CanCommentDoc(Document pDoc)
        {
            DocSecurityFlags l_oFlags = pDoc.DocSecurityFlags;
            return l_oFlags.CanComment;
        }

        private delegate Boolean ValidateDocumentHandler( Document pDoc );

        /// <summary>
        /// Runs pAnnotate over the chosen rows of each document. For each root it gathers the
        /// checked or selected rows, skips the document when there are none, and records its label
        /// when pValidate rejects it. Each valid document is added to pDocsTouched, made playable
        /// and processed inside one status transaction, which is always ended, with pTransName and
        /// pImage when an image is given. Afterwards the display is refreshed and all rejected
        /// documents are reported in one error message.
        /// </summary>
        private void DoProcess(ProcessModeEnum pMode, ProcessAnnotateHanlder pAnnotate, ValidateDocumentHandler pValidate, String pTransName, Image pImage, out List<Document> pDocsTouched)
        {
            List<String> l_oCannotRedactDocs = new List<string>();
            pDocsTouched = new List<Document>();

            foreach ( TLTree l_oRoot in m_oTreeListView.Nodes )
            {
                //Dodgy cast to Document (so I can change the datastructure)
                Document l_oDoc = l_oRoot.Tag as Document;

                // Stays true until this document's first result with metrics is processed. It is
                // passed as pIsNewDoc, so AddHyperlink builds one action per document.
                Boolean l_oFirst = true;

                //Build up a structure for all the checked results, so we can be more efficient
                List<TLNode> l_oSearchResults = new List<TLNode>();
                foreach (TLNode l_oNode in l_oRoot.Children)
                {
                    switch (pMode)
                    {
                        case ProcessModeEnum.Checked:
                            {
                                TLSubItemSearchResult l_oItem = l_oNode.GetSubItem(0) as TLSubItemSearchResult;
                                if ( l_oItem.Checked )
                                {
                                    l_oSearchResults.Add( l_oNode );
                                }
                                break;
                            }

                        case ProcessModeEnum.Selected:
                            {
                                if (m_oTreeListView.SelectedNodes.Contains(l_oNode))
                                {
                                    l_oSearchResults.Add(l_oNode);
                                }
                                break;
                            }
                    }
                }

                //If no search results are selected for this PDF, then skip it.
                if ( l_oSearchResults.Count <= 0 ) continue;

                // Rejected documents are named by their root label, which is the quoted file name.
                Boolean l_oValid = pValidate(l_oDoc);
                if ( !l_oValid )
                {
                    l_oCannotRedactDocs.Add( l_oRoot.GetSubItem( 0 ).ToString() );
                    continue;
                }

                pDocsTouched.Add( l_oDoc );

                //Enter manage document mode so we can get the hyperlink action dialog/
                m_oManager.SetResultsPlayable(l_oDoc);

                try
                {
                    m_oRedline.StatusProvider.Begin(l_oDoc, pTransName, null);

                    List<PDFTextSelectionMetric> l_oMetrics = new List<PDFTextSelectionMetric>();
                    foreach (TLNode l_oNode in l_oSearchResults)
                    {
                        // Only text results can be annotated, so annotation and form field results
                        // are skipped, as are text results with no selection metrics.
                        PDFTextResult l_oSearchResultText = (l_oNode.GetSubItem(0) as TLSubItemSearchResult).SearchResult as PDFTextResult;
                        if (l_oSearchResultText != null)
                        {
                            l_oMetrics = GetSelectionMetrics(l_oSearchResultText);
                            if (l_oMetrics.Count > 0)
                            {
                                Page l_oPage = l_oSearchResultText.Page;
                                // The page's annotations are loaded before new ones are added to
                                // it.
                                l_oPage.LoadAnnotations(false);

                                if (pAnnotate != null)
                                {
                                    pAnnotate.Invoke(l_oSearchResultText, l_oMetrics, l_oFirst);
                                }
                                l_oFirst = false;
                            }
                        }
                    }
                }
                finally
                {
                    if (pImage != null)
                    {
                        m_oRedline.StatusProvider.End(l_oDoc, pTransName, pImage);
                    }
                    else
                    {
                        m_oRedline.StatusProvider.End(l_oDoc);
                    }
                }
            }

            m_oRedline.RefreshDisplayWithAnnotationProp();

            // Display any error messages to the user.
            String l_oMessage = buildMessageString( l_oCannotRedactDocs, Resources.filesMissingModifyEditPermissions );
            if ( l_oMessage != null )
            {
                // The error message is shown through m_oRedline.Invoke.
                m_oRedline.Invoke( new Redline.RedlineHandlerString( m_oRedline.DoErrorMessage ), new Object[]{ l_oMessage } );
            }
        }

        /// <summary>
        /// Asks for the replacement, stores it and the fallback font in fields, then runs
        /// DoReplaceTextProcess under a modal progress dialog. Obsolete-result checking is
        /// suppressed for the duration. The finally block always unhooks the dialog, disposes it,
        /// clears m_oDialogProgress, restores obsolete checking and resets the interaction mode.
        /// </summary>
        private void DoReplaceText(Mirilix.Redline.DockTabs.DockTabSearch2.ProcessModeEnum pMode)
        {
            using DialogSearchAndReplace l_oDialog = new DialogSearchAndReplace( m_oRedline, m_oSearchTerms );
            if ( l_oDialog.ShowDialog( m_oRedline ) != DialogResult.OK )
            {
                return;
            }

            m_oReplacementText = l_oDialog.ReplacementText;
            // The fallback font is used only when the dialog's font mode is Use. Otherwise, a
            // character the page font lacks makes that page fail.
            m_oReplacementFont = l_oDialog.FontMode == DialogSearchAndReplace.FontReplaceModeEnum.Use ? l_oDialog.FallbackFont : null;

            m_oProcessMode = pMode;
            // Cleared before the dialog starts, so a cancel from an earlier run does not stop this
            // one.
            m_oCancelProcess = false;

            m_oDialogProgress = new DialogProgress();
            m_oDialogProgress.Message = Resources.replacingTextPleaseWait;
            m_oDialogProgress.OnProgressProcess += DoReplaceTextProcess;
            m_oDialogProgress.OnProgressCancel += DoReplaceTextCancel;
            try
            {
                m_oManager.SuppressObsoleteChecking = true;
                m_oDialogProgress.ShowDialog( this );
            }
            finally
            {
                m_oDialogProgress.OnProgressProcess -= DoReplaceTextProcess;
                m_oDialogProgress.OnProgressCancel -= DoReplaceTextCancel;
                m_oDialogProgress.Dispose();
                m_oDialogProgress = null;
                m_oManager.SuppressObsoleteChecking = false;
                m_oRedline.SetDefaultInteractionMode();
            }
            
        }

        /// <summary>
        /// Replaces text in the chosen rows, one document at a time. Rows are grouped into
        /// consecutive runs on the same page, and each run goes to ReplaceText in one call. Each
        /// document's edits sit in one transaction, which is cancelled if the user cancelled and
        /// ended otherwise; only ended documents lose their rows. Documents without edit rights,
        /// and documents where a page failed, are listed in messages at the end, and UI updates go
        /// through Invoke.
        /// </summary>
        private void DoReplaceTextProcess()
        {
            List<String> l_oCannotRedactDocs = new List<string>();
            List<String> l_oNoExtractableTextDocs = new List<string>();
            List<Document> l_oDocList = new List<Document>();
            Dictionary<Document, List<TLNode>> l_oSubNodes = new Dictionary<Document, List<TLNode>>();
            List<Document> l_oDocsToRefresh = new List<Document>();
            foreach ( TLTree l_oRoot in m_oTreeListView.Nodes )
            {
                //Dodgy cast to Document (so I can change the datastructure)
                Document l_oDoc = l_oRoot.Tag as Document;

                //Build up a structure for all the checked results, so we can be more efficient
                List<TLNode> l_oSearchResults = new List<TLNode>();
                foreach ( TLNode l_oNode in l_oRoot.Children )
                {
                    switch ( m_oProcessMode )
                    {
                        case ProcessModeEnum.Checked:
                            {
                                TLSubItemSearchResult l_oItem = l_oNode.GetSubItem( 0 ) as TLSubItemSearchResult;
                                if ( l_oItem.Checked ) l_oSearchResults.Add( l_oNode );
                                break;
                            }

                        case ProcessModeEnum.Selected:
                            {
                                if ( m_oTreeListView.SelectedNodes.Contains( l_oNode ) ) l_oSearchResults.Add( l_oNode );
                                break;
                            }
                    }
                }

                //If no search results are selected for this PDF, then skip it.
                if ( l_oSearchResults.Count <= 0 ) continue;

                l_oDocList.Add( l_oDoc );
                l_oSubNodes[l_oDoc] = l_oSearchResults;
            }

            // Each document takes an equal share of the progress bar, and each page an equal part
            // of that share. With 2 documents, a 10-page document has a page fraction of 0.05, so
            // finishing page index 4 of the first document shows 0 + 5 * 0.05 = 0.25, and
            // finishing that document shows 0.5.
            Single l_oFullPart = (Single)1.0 / (Single)l_oDocList.Count;
            Single l_oPageFraction;
            String l_oDocName;
            List<TLNode> l_oNodes;
            Page l_oPrevPage;
            List<PDFTextResult> l_oPDFText;
            PDFTextResult l_oSearchResultText;
            Page l_oPage;
            Int32 l_oProcessed = 0;
            
            for ( Int32 i = 0; i < l_oDocList.Count; i++ )
            {
                // Cancellation is checked before each document and again before each row.
                if (m_oCancelProcess) break;

                Document l_oDoc = l_oDocList[i];
                l_oPageFraction = l_oFullPart / (Single)l_oDoc.DocCatalog.Pages.Count;
                l_oDocName = l_oDoc.FileName;
                l_oNodes = l_oSubNodes[l_oDoc];

                // Only the edit right is checked here.
                Boolean l_oValid = l_oDoc.DocSecurityFlags.CanEdit;
                if ( !l_oValid )
                {
                    l_oCannotRedactDocs.Add( l_oDocName );
                    continue;
                }

                // As in DoProcess, the document is made playable before it is edited.
                m_oManager.SetResultsPlayable( l_oDoc );

                l_oDocsToRefresh.Add(l_oDoc);
                Boolean l_oCancelled = false;
                try
                {
                    // The transaction is set to rebuild the document when it is committed.
                    l_oDoc.TransactionStart(Resources.transReplaceText, DocTransRebuildEnum.OnCommit, null);

                    l_oPrevPage = null;
                    l_oPDFText = new List<PDFTextResult>();
                    foreach (TLNode l_oNode in l_oNodes)
                    {
                        if (m_oCancelProcess) break;

                        l_oSearchResultText = (l_oNode.GetSubItem(0) as TLSubItemSearchResult).SearchResult as PDFTextResult;
                        if (l_oSearchResultText != null)
                        {
                            l_oPage = l_oSearchResultText.Page;
                            // A page change flushes the run gathered for the previous page. Rows
                            // for one page that are not adjacent end up in separate runs and
                            // separate ReplaceText calls.
                            if (l_oPage != l_oPrevPage)
                            {
                                //Do the replacement only on a single page, before moving to the next.
                                if (l_oPDFText.Count > 0)
                                {
                                    // A failed page adds the document's name to the warning list
                                    // once.
                                    if (!ReplaceText(l_oPrevPage, l_oPDFText, m_oReplacementText) && !l_oNoExtractableTextDocs.Contains(l_oDocName))
                                    {
                                        l_oNoExtractableTextDocs.Add(l_oDocName);
                                    }
                                    m_oDialogProgress.Progress = ( l_oFullPart * l_oProcessed ) + ( ( l_oPrevPage.Index + 1 ) * l_oPageFraction );
                                }

                                l_oPDFText.Clear();
                                l_oPrevPage = l_oPage;
                            }

                            l_oPDFText.Add(l_oSearchResultText);
                        }
                    }

                    // The document's last run is flushed after the loop.
                    if (l_oPDFText.Count > 0)
                    {
                        if (!ReplaceText(l_oPrevPage, l_oPDFText, m_oReplacementText) && !l_oNoExtractableTextDocs.Contains(l_oDocName))
                        {
                            l_oNoExtractableTextDocs.Add(l_oDocName);
                        }

                        m_oDialogProgress.Progress = ( l_oFullPart * l_oProcessed ) + ( ( l_oPrevPage.Index + 1 ) * l_oPageFraction );
                    }
                }
                finally
                {
                    // The cancel flag is read once here, so the rollback decision and the row
                    // removal below agree.
                    l_oCancelled = m_oCancelProcess;
                    if (l_oCancelled)
                    {
                        l_oDoc.TransactionCancelInvoke(m_oRedline, true);
                    }
                    else
                    {
                        l_oDoc.TransactionEnd();
                    }
                }

                
                //Remove the processed items from the view.
                if (!l_oCancelled)
                {
                    // Rows are removed on the tree's thread and only for committed documents, so
                    // the results of a cancelled document stay listed.
                    m_oTreeListView.Invoke(new RemoveProcssedNodesHandler(RemoveProcessedNodesFromResult), new object[] { l_oNodes});
                }

                // Documents skipped for missing edit rights do not increase this count.
                l_oProcessed++;
                m_oDialogProgress.Progress = l_oFullPart * l_oProcessed;
            }

            // Each edited document is refreshed on m_oRedline's thread, and the tree's locations
            // are then rebuilt once.
            foreach (Document l_oDocument in l_oDocsToRefresh)
            {
                m_oRedline.Invoke(new DradeZa.Documents.DocumentHandlerBool(m_oRedline.RefreshDocument), new object[] { l_oDocument, false });
            }
            
            m_oRedline.Invoke( new Redline.RedlineHandlerBool( m_oTreeListView.RebuildLocations ), new Object[]{ true } );

            // Display any error messages to the user.
            String l_oMessage = buildMessageString( l_oCannotRedactDocs, Resources.filesMissingModifyEditPermissions );
            if ( l_oMessage != null )
            {
                m_oRedline.Invoke( new Redline.RedlineHandlerString( m_oRedline.DoErrorMessage ), new Object[]{ l_oMessage } );
            }

            // Pages where a character could not be inserted produce a separate warning that lists
            // their documents.
            l_oMessage = buildMessageString( l_oNoExtractableTextDocs, Resources.filesPreventedTextEditing );
            if ( l_oMessage != null )
            {
                m_oRedline.Invoke( new Redline.RedlineHandlerString( m_oRedline.DoWarningMessage ), new Object[]{ l_oMessage } );
            }
        }


		/// <summary>
		/// Removes the processed items from the view.
		/// </summary>
        private void RemoveProcessedNodesFromResult(List<TLNode> l_oNodes)
        {
            // Each row's result is removed from the manager, and the row from its parent root;
            // roots left empty stay in the tree.
            foreach (TLNode l_oNode in l_oNodes)
            {
                PDFTextResult l_oSearchResultText = (l_oNode.GetSubItem(0) as TLSubItemSearchResult).SearchResult as PDFTextResult;
                m_oManager.RemoveResult(l_oSearchResultText);
                TLTree l_oRoot = l_oNode.Parent as TLTree;
                if ( l_oRoot != null )
                {
                    l_oRoot.RemoveChild(l_oNode);
                }
            }
            m_oTreeListView.Invalidate();
        }

        private void DoReplaceTextCancel()
        {
            m_oCancelProcess = true;
        }

        /// <summary>
        /// Replaces every match on one page inside a single text edit session. It returns false if
        /// a replacement character could not be inserted and no fallback font was given, or if
        /// editing threw, in which case the exception is reported. The finally block always ends
        /// the edit session through m_oRedline.Invoke and drops the page's cached content and
        /// thumbnail images so the page is drawn again.
        /// </summary>
        private Boolean ReplaceText(Page pPage, List<PDFTextResult> pMatches, String pReplacementText)
        {
            Boolean l_oRetVal = true;
            try
            {
                PDFTextData l_oTextData = pPage.BeginEditText(-1);

                try
                {
                    //Var declared outside of loop to improve performance
                    RectangleF l_oTransformRect = default(RectangleF);

                    foreach (PDFTextResult l_oPDFText in pMatches)
                    {
                        // An empty match has no anchor character, so it is skipped.
                        if ( l_oPDFText.Match.Count <= 0 ) continue;

                        // Every replacement character is inserted relative to this first matched
                        // character.
                        PDFTextChar l_oFirstMatchChar = l_oPDFText.Match[0];
                        // Set for every match, so first-letter casing is copied for each match on
                        // the page.
                        Boolean l_oIsFirstChar = true;

                        // A match counts as all upper only if every UTF-16 unit of every matched
                        // character is upper case; a single digit or lower-case letter clears the
                        // flag.
                        Boolean l_oAllUpper = true;
                        foreach (PDFTextChar l_oChar in l_oPDFText.Match)
                        {
                            foreach (Char c in l_oChar.Unicode)
                            {
                                if (!Char.IsUpper(c))
                                {
                                    l_oAllUpper = false;
                                    break;
                                }
                            }
                        }

                        Boolean l_oInsertedFontGlyph = false;
                        foreach (Char l_oReplaceChar in pReplacementText)
                        {
                            Char l_oReplaceCharFinal = l_oReplaceChar;

                            // Casing rule: an all-upper match turns the whole replacement upper,
                            // so "ACME" replaced by "foo" gives "FOO". Otherwise only the first
                            // inserted character of each match copies the case of the match's first
                            // character.
                            if (l_oAllUpper)
                            {
                                l_oReplaceCharFinal = Char.ToUpper(l_oReplaceChar);
                            }
                            else if (l_oIsFirstChar)
                            {
                                // The first character copies case only when the matched character
                                // is a single UTF-16 unit; otherwise it stays as typed. For
                                // example, match "Acme" with replacement "fOO" gives "FOO", and
                                // match "acme" with "Foo" gives "foo".
                                String l_oUnicode = l_oFirstMatchChar.Unicode;
                                if (l_oUnicode.Length == 1)
                                {
                                    if (Char.IsUpper(l_oUnicode[0]))
                                    {
                                        l_oReplaceCharFinal = Char.ToUpper(l_oReplaceChar);
                                    }
                                    else
                                    {
                                        l_oReplaceCharFinal = Char.ToLower(l_oReplaceChar);
                                    }
                                }
                            }

                            // A null return means the page's font could not supply the glyph. The
                            // fallback font is then tried if one is set; otherwise this match
                            // stops and the page is marked as failed.
                            if (l_oTextData.InsertCharacter(l_oFirstMatchChar, l_oReplaceCharFinal, false, null, true, out l_oTransformRect ) == null)
                            {
                                if (m_oReplacementFont != null)
                                {
                                    l_oTextData.InsertCharacter(l_oFirstMatchChar, l_oReplaceCharFinal, false, m_oReplacementFont, true, out l_oTransformRect);
                                    l_oInsertedFontGlyph = true;
                                }
                                else
                                {
                                    l_oRetVal = false;
                                    break;
                                }
                            }
                            else
                            {
                                l_oInsertedFontGlyph = true;
                            }
                            l_oIsFirstChar = false;
                        }

                        // The original glyphs are deleted only when at least one replacement glyph
                        // was inserted, so a match where nothing was inserted keeps its old text.
                        if (l_oInsertedFontGlyph == true)
                        {
                            //Get rid of old glyphs
                            foreach (PDFTextChar l_oCharacter in l_oPDFText.Match)
                            {
                                l_oTextData.DeleteCharacter(l_oCharacter, true, out l_oTransformRect);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    l_oRetVal = false;
                }
            }
            finally
            {

                // EndEditText runs on m_oRedline's thread, even when BeginEditText or the edits
                // threw.
                m_oRedline.Invoke(new ProgressHanlder(pPage.EndEditText), new object[] { -1 });
                pPage.SetCachedImage(null, -1.0f, PageCachedImageType.Content);
                pPage.SetCachedImage(null, -1.0f, PageCachedImageType.Thumbnail);
            }

            return l_oRetVal;
        }

        /// <summary>
        /// Joins the names under a prefix line with CRLF separators, so prefix P with names a.pdf
        /// and b.pdf gives "P\r\na.pdf\r\nb.pdf". An empty list gives null, which tells callers to
        /// skip the message.
        /// </summary>
        private String buildMessageString( List<String> pMessages, String pPrefix )
        {
            Int32 l_oCount = pMessages.Count;
            if (l_oCount > 0 )
            {
                StringBuilder l_oSB = new StringBuilder();

                l_oSB.Append( pPrefix );
                l_oSB.Append("\r\n");

                for ( Int32 i = 0; i < l_oCount; i++ )
                {
                    l_oSB.Append(pMessages[i]);
                    if ( i < l_oCount - 1 ) l_oSB.Append("\r\n");
                }

                return l_oSB.ToString();
            }
            
            return null;
        }

        /// <summary>
        /// Returns the layout metrics of exactly this match. Every character in the match's text
        /// data is deselected, the match is selected, the metrics are read, and then the selection
        /// and its flag are cleared, so any earlier selection in that text data is lost.
        /// </summary>
        private List<PDFTextSelectionMetric> GetSelectionMetrics(PDFTextResult pSearchResult)
        {
            PDFTextData l_oData = pSearchResult.TextData;

            // Deselect all chars of the document
            for (PDFTextChar v_oChar = l_oData.First; v_oChar != null; v_oChar = v_oChar.Next)
            {
                v_oChar.Selected = false;
            }

            // Select the chars associated with this search result
            foreach (PDFTextChar v_oChar in pSearchResult.Match)
            {
                v_oChar.Selected = true;
            }

            List<PDFTextSelectionMetric> l_oGlyphs = l_oData.GetSelectedTextMetrics();

            foreach ( PDFTextChar l_oChar in pSearchResult.Match )
            {
                l_oChar.Selected = false;
            }
            l_oData.ClearTextSelectedFlag();

            return l_oGlyphs;
        }

        /// <summary>
        /// Uses the same select-and-clear sequence as GetSelectionMetrics, but returns the selected
        /// text.
        /// </summary>
        private String GetSelectedTextStr(PDFTextResult pSearchResult)
        {
            PDFTextData l_oData = pSearchResult.TextData;

            // Deselect all chars of the document
            for (PDFTextChar v_oChar = l_oData.First; v_oChar != null; v_oChar = v_oChar.Next)
            {
                v_oChar.Selected = false;
            }

            // Select the chars associated with this search result
            foreach (PDFTextChar v_oChar in pSearchResult.Match)
            {
                v_oChar.Selected = true;
            }

            String l_oSelText = l_oData.GetSelectedText();

            foreach (PDFTextChar l_oChar in pSearchResult.Match)
            {
                l_oChar.Selected = false;
            }
            l_oData.ClearTextSelectedFlag();

            return l_oSelText;
        }

        #endregion

        /// <summary>
        /// Resolves a launch target against the document's folder. When the document has no folder,
        /// or reading it throws, the current directory is used instead. With pRelative the path is
        /// made relative to that folder; if that throws, an error is shown, the exception is
        /// reported and the full path is returned.
        /// </summary>
        internal static String DoGetFullPath( Document pDoc, Boolean pRelative, String pPath )
        {
            String l_oBaseFolder = null;
            try
            {                
                l_oBaseFolder = Path.GetDirectoryName( pDoc.FileName );
                if ( l_oBaseFolder == null || l_oBaseFolder.Length == 0 ) l_oBaseFolder = Directory.GetCurrentDirectory();
            }
            catch ( Exception )
            {
                l_oBaseFolder = Directory.GetCurrentDirectory();
            }

            if ( pRelative )
            {
                String l_oFullPath;
                try
                {
                    l_oFullPath = Win32Util.GetRelativePath( l_oBaseFolder, pPath );
                }
                catch ( Exception e )
                {
                    Redline.Instance.DoErrorMessage( Resources.cannotCreateRelativeHyperlink );
                    PDFUtil.Report.Err(e);
                    l_oFullPath = Win32Util.GetFullPath( l_oBaseFolder, pPath );
                }

                return l_oFullPath;
            }
            else
            {
                return Win32Util.GetFullPath(l_oBaseFolder, pPath);
            }
        }

        #region " Litter "

        /// <summary>
        /// Matches the signature of Page.EndEditText, so it can be invoked on m_oRedline's thread.
        /// </summary>
        private delegate void ProgressHanlder(Int32 pProgress);

        /// <summary>
        /// Checked acts on rows whose checkbox is set; Selected acts on the tree's current
        /// selection.
        /// </summary>
        private enum ProcessModeEnum
        {
            Checked = 0,
            Selected = 1
        }

        /// <summary>
        /// Annotation callback for DoProcess; pIsNewDoc is true for the first processed result of
        /// each document.
        /// </summary>
        private delegate void ProcessAnnotateHanlder( PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, Boolean pIsNewDoc );

        /// <summary>
        /// Status kinds that DoStatusUpdate formats.
        /// </summary>
        private enum StatusEnum
        {
            InProgress,
            Cancelled,
            Completed
        }

        /// <summary>
        /// Matches RemoveProcessedNodesFromResult so it can be invoked on the tree's thread.
        /// </summary>
        private delegate void RemoveProcssedNodesHandler(List<TLNode> pNodes);

        #endregion

        #region " Designer "

        private System.ComponentModel.IContainer components;
        private ColorUtil.MirilixToolStrip m_oToolStrip;
        private CollapsePanel m_oCollapsePanelCriteria;
        private TLView m_oTreeListView;
        private System.Windows.Forms.ToolStripButton m_oToolStripButtonCheckAll;
        private System.Windows.Forms.ToolStripButton m_oToolStripButtonUncheckAll;
        private System.Windows.Forms.ToolStripDropDownButton m_oToolStripDropDownCheckOptions;
        private System.Windows.Forms.ToolStripButton m_oToolStripButtonReplaceChecked;
        private System.Windows.Forms.CheckBox m_oCheckBoxIncludeSubFolders;
        private System.Windows.Forms.Button m_oFolderBrowseButton;
        private System.Windows.Forms.TextBox m_oFolderText;
        private System.Windows.Forms.ComboBox m_oSearchInCombo;
        private System.Windows.Forms.Label m_oLabelSearchIn;
        private System.Windows.Forms.TextBox m_oSearchTextBox;
        private System.Windows.Forms.Label m_oLabelSearchFor;
        /// <summary>
        /// The caption switches between Search and Cancel; see DoSearch.
        /// </summary>
        private System.Windows.Forms.Button m_oButtonSearch;
        private System.Windows.Forms.Button m_oButtonAdvanced;
        private System.Windows.Forms.CheckBox m_oCheckBoxWholeWordsOnly;
        private System.Windows.Forms.CheckBox m_oCheckBoxCaseSensitive;
        /// <summary>
        /// Backs the SearchComments property and the markups search option.
        /// </summary>
        private System.Windows.Forms.CheckBox m_oCheckBoxSearchMarkups;
        private System.Windows.Forms.CheckBox m_oCheckBoxSearchPages;
        private ColorUtil.MirilixStatusStrip m_oStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel m_oToolStripStatusLabel;
        private System.Windows.Forms.ContextMenuStrip m_oContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem m_oContextMenuToolStripMenuItemAddBookmark;
        private System.Windows.Forms.ToolStripMenuItem m_oContextMenuToolStripMenuItemAddHyperlink;
        private System.Windows.Forms.ToolStripMenuItem m_oContextMenuToolStripMenuItemMarkForRedaction;
        private System.Windows.Forms.ToolStripSeparator m_oContextMenuSeparator;
        private System.Windows.Forms.ToolStripMenuItem m_oContextMenuToolStripMenuItemHighlightAnnotation;
        private System.Windows.Forms.ToolStripMenuItem m_oContextMenuToolStripMenuItemUnderlineAnnotation;
        private System.Windows.Forms.ToolStripMenuItem m_oContextMenuToolStripMenuItemSquigglyAnnotation;
        private System.Windows.Forms.ToolStripMenuItem m_oContextMenuToolStripMenuItemStrikethroughAnnotation;
        private System.Windows.Forms.ToolStripMenuItem m_oHyperlinkCheckedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_oMarkForRedactionToolStripMenuItemChecked;
        private System.Windows.Forms.ToolStripSeparator m_oToolStripMenuItemSeparator;
        private System.Windows.Forms.ToolStripMenuItem m_oHighlightCheckedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_oUnderlineCheckecToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_oSquigglyCheckedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_oStrikethroughCheckedToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton m_oToolStripButtonExpandAll;
        private System.Windows.Forms.ToolStripButton m_oToolStripButtonCollapseAll;
        private System.Windows.Forms.ToolStripSeparator m_oToolStripSeparator1;
        private CollapsePanel m_oCollapsePanelOptions;
        private System.Windows.Forms.ToolStripSeparator m_oToolStripSeparator2;
        private System.Windows.Forms.ToolStripButton m_oToolStripButtonClearSearchResults;
        private System.Windows.Forms.CheckBox m_oCheckBoxSearchFormFields;

        /// <summary>
        /// Disposes the components container, which owns the context menu created with it, before
        /// the base disposal.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Creates and lays out all child controls and wires their events: Search to DoSearch, key
        /// presses in the search box to DoTreeViewKeyDown, scope changes to DoSearchForTextChanged,
        /// and each toolbar and menu item to its handler. Page and form-field searching start
        /// checked. Both panels start expanded, though LoadUserSettings may collapse the options
        /// panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DockTabSearch2 ) );
            this.m_oToolStrip = new ColorUtil.MirilixToolStrip();
            this.m_oToolStripButtonExpandAll = new System.Windows.Forms.ToolStripButton();
            this.m_oToolStripButtonCollapseAll = new System.Windows.Forms.ToolStripButton();
            this.m_oToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_oToolStripButtonCheckAll = new System.Windows.Forms.ToolStripButton();
            this.m_oToolStripButtonUncheckAll = new System.Windows.Forms.ToolStripButton();
            this.m_oToolStripDropDownCheckOptions = new System.Windows.Forms.ToolStripDropDownButton();
            this.m_oHyperlinkCheckedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oMarkForRedactionToolStripMenuItemChecked = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oToolStripMenuItemSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_oHighlightCheckedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oUnderlineCheckecToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oSquigglyCheckedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oStrikethroughCheckedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oToolStripButtonReplaceChecked = new System.Windows.Forms.ToolStripButton();
            this.m_oToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_oToolStripButtonClearSearchResults = new System.Windows.Forms.ToolStripButton();
            this.m_oCollapsePanelCriteria = new CollapsePanel();
            this.m_oButtonSearch = new System.Windows.Forms.Button();
            this.m_oFolderBrowseButton = new System.Windows.Forms.Button();
            this.m_oFolderText = new System.Windows.Forms.TextBox();
            this.m_oCheckBoxIncludeSubFolders = new System.Windows.Forms.CheckBox();
            this.m_oSearchInCombo = new System.Windows.Forms.ComboBox();
            this.m_oLabelSearchIn = new System.Windows.Forms.Label();
            this.m_oSearchTextBox = new System.Windows.Forms.TextBox();
            this.m_oLabelSearchFor = new System.Windows.Forms.Label();
            this.m_oButtonAdvanced = new System.Windows.Forms.Button();
            this.m_oCheckBoxWholeWordsOnly = new System.Windows.Forms.CheckBox();
            this.m_oCheckBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.m_oCheckBoxSearchMarkups = new System.Windows.Forms.CheckBox();
            this.m_oCheckBoxSearchPages = new System.Windows.Forms.CheckBox();
            this.m_oTreeListView = new TLView();
            this.m_oStatusStrip = new ColorUtil.MirilixStatusStrip();
            this.m_oToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_oContextMenuStrip = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.m_oContextMenuToolStripMenuItemAddBookmark = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oContextMenuToolStripMenuItemAddHyperlink = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oContextMenuToolStripMenuItemMarkForRedaction = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oContextMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_oContextMenuToolStripMenuItemHighlightAnnotation = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oContextMenuToolStripMenuItemUnderlineAnnotation = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oContextMenuToolStripMenuItemSquigglyAnnotation = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oContextMenuToolStripMenuItemStrikethroughAnnotation = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oCollapsePanelOptions = new CollapsePanel();
            this.m_oCheckBoxSearchFormFields = new System.Windows.Forms.CheckBox();
            this.m_oToolStrip.SuspendLayout();
            this.m_oCollapsePanelCriteria.SuspendLayout();
            this.m_oStatusStrip.SuspendLayout();
            this.m_oContextMenuStrip.SuspendLayout();
            this.m_oCollapsePanelOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oDockTabHeader
            // 
            resources.ApplyResources( this.m_oDockTabHeader, "m_oDockTabHeader" );
            // 
            // m_oToolStrip
            // 
            this.m_oToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_oToolStrip.ImageScalingSize = new System.Drawing.Size( 20, 20 );
            this.m_oToolStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.m_oToolStripButtonExpandAll,
            this.m_oToolStripButtonCollapseAll,
            this.m_oToolStripSeparator1,
            this.m_oToolStripButtonCheckAll,
            this.m_oToolStripButtonUncheckAll,
            this.m_oToolStripDropDownCheckOptions,
            this.m_oToolStripButtonReplaceChecked,
            this.m_oToolStripSeparator2,
            this.m_oToolStripButtonClearSearchResults} );
            resources.ApplyResources( this.m_oToolStrip, "toolStrip" );
            this.m_oToolStrip.Name = "toolStrip";
            // 
            // m_oToolStripButtonExpandAll
            // 
            this.m_oToolStripButtonExpandAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_oToolStripButtonExpandAll.Image = Resources.expandAll;
            resources.ApplyResources( this.m_oToolStripButtonExpandAll, "toolStripButtonExpandAll" );
            this.m_oToolStripButtonExpandAll.Name = "toolStripButtonExpandAll";
            this.m_oToolStripButtonExpandAll.Click += new System.EventHandler( this.DoExpandAll );
            // 
            // m_oToolStripButtonCollapseAll
            // 
            this.m_oToolStripButtonCollapseAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_oToolStripButtonCollapseAll.Image = Resources.collapseAll;
            resources.ApplyResources( this.m_oToolStripButtonCollapseAll, "toolStripButtonCollapseAll" );
            this.m_oToolStripButtonCollapseAll.Name = "toolStripButtonCollapseAll";
            this.m_oToolStripButtonCollapseAll.Click += new System.EventHandler( this.DoCollapseAll );
            // 
            // m_oToolStripSeparator1
            // 
            this.m_oToolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources( this.m_oToolStripSeparator1, "toolStripSeparator1" );
            // 
            // m_oToolStripButtonCheckAll
            // 
            this.m_oToolStripButtonCheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_oToolStripButtonCheckAll.Image = Resources.checkAll;
            resources.ApplyResources( this.m_oToolStripButtonCheckAll, "toolStripButtonCheckAll" );
            this.m_oToolStripButtonCheckAll.Name = "toolStripButtonCheckAll";
            this.m_oToolStripButtonCheckAll.Click += new System.EventHandler( this.DoCheckAll );
            // 
            // m_oToolStripButtonUncheckAll
            // 
            this.m_oToolStripButtonUncheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_oToolStripButtonUncheckAll.Image = Resources.uncheckAll;
            resources.ApplyResources( this.m_oToolStripButtonUncheckAll, "toolStripButtonUncheckAll" );
            this.m_oToolStripButtonUncheckAll.Name = "toolStripButtonUncheckAll";
            this.m_oToolStripButtonUncheckAll.Click += new System.EventHandler( this.DoUncheckAll );
            // 
            // m_oToolStripDropDownCheckOptions
            // 
            this.m_oToolStripDropDownCheckOptions.AutoToolTip = false;
            this.m_oToolStripDropDownCheckOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_oToolStripDropDownCheckOptions.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.m_oHyperlinkCheckedToolStripMenuItem,
            this.m_oMarkForRedactionToolStripMenuItemChecked,
            this.m_oToolStripMenuItemSeparator,
            this.m_oHighlightCheckedToolStripMenuItem,
            this.m_oUnderlineCheckecToolStripMenuItem,
            this.m_oSquigglyCheckedToolStripMenuItem,
            this.m_oStrikethroughCheckedToolStripMenuItem} );
            this.m_oToolStripDropDownCheckOptions.Image = Resources.checkOptions;
            resources.ApplyResources( this.m_oToolStripDropDownCheckOptions, "toolStripDropDownButtonCheckOptions" );
            this.m_oToolStripDropDownCheckOptions.Name = "toolStripDropDownButtonCheckOptions";
            // 
            // m_oHyperlinkCheckedToolStripMenuItem
            // 
            this.m_oHyperlinkCheckedToolStripMenuItem.Image = Resources.cbAddHyperlinkAlt;
            this.m_oHyperlinkCheckedToolStripMenuItem.Name = "hyperlinkCheckedToolStripMenuItem";
            resources.ApplyResources( this.m_oHyperlinkCheckedToolStripMenuItem, "hyperlinkCheckedToolStripMenuItem" );
            this.m_oHyperlinkCheckedToolStripMenuItem.Click += new System.EventHandler( this.DoCheckedHyperlink );
            // 
            // m_oMarkForRedactionToolStripMenuItemChecked
            // 
            this.m_oMarkForRedactionToolStripMenuItemChecked.Image = Resources.cbRedactionAlt;
            this.m_oMarkForRedactionToolStripMenuItemChecked.Name = "markCheckedForRedactionToolStripMenuItem";
            resources.ApplyResources( this.m_oMarkForRedactionToolStripMenuItemChecked, "markCheckedForRedactionToolStripMenuItem" );
            this.m_oMarkForRedactionToolStripMenuItemChecked.Click += new System.EventHandler( this.DoCheckedMarkForRedaction );
            // 
            // m_oToolStripMenuItemSeparator
            // 
            this.m_oToolStripMenuItemSeparator.Name = "toolStripMenuItem1";
            resources.ApplyResources( this.m_oToolStripMenuItemSeparator, "toolStripMenuItem1" );
            // 
            // m_oHighlightCheckedToolStripMenuItem
            // 
            this.m_oHighlightCheckedToolStripMenuItem.Image = Resources.cbHighlightAlt;
            this.m_oHighlightCheckedToolStripMenuItem.Name = "highlightCheckedToolStripMenuItem";
            resources.ApplyResources( this.m_oHighlightCheckedToolStripMenuItem, "highlightCheckedToolStripMenuItem" );
            this.m_oHighlightCheckedToolStripMenuItem.Click += new System.EventHandler( this.DoCheckedHighlight );
            // 
            // m_oUnderlineCheckecToolStripMenuItem
            // 
            this.m_oUnderlineCheckecToolStripMenuItem.Image = Resources.cbUnderline;
            this.m_oUnderlineCheckecToolStripMenuItem.Name = "underlineCheckedToolStripMenuItem";
            resources.ApplyResources( this.m_oUnderlineCheckecToolStripMenuItem, "underlineCheckedToolStripMenuItem" );
            this.m_oUnderlineCheckecToolStripMenuItem.Click += new System.EventHandler( this.DoCheckedUnderline );
            // 
            // m_oSquigglyCheckedToolStripMenuItem
            // 
            this.m_oSquigglyCheckedToolStripMenuItem.Image = Resources.cbSquiggly;
            this.m_oSquigglyCheckedToolStripMenuItem.Name = "squigglyCheckedToolStripMenuItem";
            resources.ApplyResources( this.m_oSquigglyCheckedToolStripMenuItem, "squigglyCheckedToolStripMenuItem" );
            this.m_oSquigglyCheckedToolStripMenuItem.Click += new System.EventHandler( this.DoCheckedSquiggly );
            // 
            // m_oStrikethroughCheckedToolStripMenuItem
            // 
            this.m_oStrikethroughCheckedToolStripMenuItem.Image = Resources.cbStrikethrough;
            this.m_oStrikethroughCheckedToolStripMenuItem.Name = "strikethroughCheckedToolStripMenuItem";
            resources.ApplyResources( this.m_oStrikethroughCheckedToolStripMenuItem, "strikethroughCheckedToolStripMenuItem" );
            this.m_oStrikethroughCheckedToolStripMenuItem.Click += new System.EventHandler( this.DoCheckedStrikethrough );
            // 
            // m_oToolStripButtonReplaceChecked
            // 
            this.m_oToolStripButtonReplaceChecked.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_oToolStripButtonReplaceChecked.Image = Resources.ReplaceText;
            resources.ApplyResources( this.m_oToolStripButtonReplaceChecked, "toolStripButtonReplaceChecked" );
            this.m_oToolStripButtonReplaceChecked.Name = "toolStripButtonReplaceChecked";
            this.m_oToolStripButtonReplaceChecked.Click += new System.EventHandler( this.DoCheckedReplaceText );
            // 
            // m_oToolStripSeparator2
            // 
            this.m_oToolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources( this.m_oToolStripSeparator2, "toolStripSeparator2" );
            // 
            // m_oToolStripButtonClearSearchResults
            // 
            this.m_oToolStripButtonClearSearchResults.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_oToolStripButtonClearSearchResults.Image = Resources.contextMenuClear;
            resources.ApplyResources( this.m_oToolStripButtonClearSearchResults, "toolStripButtonClearSearchResults" );
            this.m_oToolStripButtonClearSearchResults.Name = "toolStripButtonClearSearchResults";
            this.m_oToolStripButtonClearSearchResults.Click += new System.EventHandler( this.DoClear );
            // 
            // m_oCollapsePanelCriteria
            // 
            this.m_oCollapsePanelCriteria.Collapsed = false;
            this.m_oCollapsePanelCriteria.Controls.Add( this.m_oButtonSearch );
            this.m_oCollapsePanelCriteria.Controls.Add( this.m_oFolderBrowseButton );
            this.m_oCollapsePanelCriteria.Controls.Add( this.m_oFolderText );
            this.m_oCollapsePanelCriteria.Controls.Add( this.m_oCheckBoxIncludeSubFolders );
            this.m_oCollapsePanelCriteria.Controls.Add( this.m_oSearchInCombo );
            this.m_oCollapsePanelCriteria.Controls.Add( this.m_oLabelSearchIn );
            this.m_oCollapsePanelCriteria.Controls.Add( this.m_oSearchTextBox );
            this.m_oCollapsePanelCriteria.Controls.Add( this.m_oLabelSearchFor );
            resources.ApplyResources( this.m_oCollapsePanelCriteria, "collapsePanelCriteria" );
            this.m_oCollapsePanelCriteria.ExpandedHeight = 100;
            this.m_oCollapsePanelCriteria.HeaderPaddingOffset = 8;
            this.m_oCollapsePanelCriteria.Name = "collapsePanelCriteria";
            // 
            // m_oButtonSearch
            // 
            resources.ApplyResources( this.m_oButtonSearch, "buttonSearch" );
            this.m_oButtonSearch.Name = "buttonSearch";
            this.m_oButtonSearch.UseVisualStyleBackColor = true;
            this.m_oButtonSearch.Click += new System.EventHandler( this.DoSearch );
            // 
            // m_oFolderBrowseButton
            // 
            resources.ApplyResources( this.m_oFolderBrowseButton, "buttonBrowse" );
            this.m_oFolderBrowseButton.Name = "buttonBrowse";
            this.m_oFolderBrowseButton.UseVisualStyleBackColor = true;
            this.m_oFolderBrowseButton.Click += new System.EventHandler( this.DoSelectFolder );
            // 
            // m_oFolderText
            // 
            resources.ApplyResources( this.m_oFolderText, "textBoxFolder" );
            this.m_oFolderText.Name = "textBoxFolder";
            // 
            // m_oCheckBoxIncludeSubFolders
            // 
            resources.ApplyResources( this.m_oCheckBoxIncludeSubFolders, "checkBoxIncludeSubFolders" );
            this.m_oCheckBoxIncludeSubFolders.Name = "checkBoxIncludeSubFolders";
            this.m_oCheckBoxIncludeSubFolders.UseVisualStyleBackColor = true;
            // 
            // m_oSearchInCombo
            // 
            resources.ApplyResources( this.m_oSearchInCombo, "comboBoxSearchIn" );
            this.m_oSearchInCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oSearchInCombo.FormattingEnabled = true;
            this.m_oSearchInCombo.Name = "comboBoxSearchIn";
            this.m_oSearchInCombo.SelectedIndexChanged += new System.EventHandler( this.DoSearchForTextChanged );
            // 
            // m_oLabelSearchIn
            // 
            resources.ApplyResources( this.m_oLabelSearchIn, "labelSearchIn" );
            this.m_oLabelSearchIn.Name = "labelSearchIn";
            // 
            // m_oSearchTextBox
            // 
            resources.ApplyResources( this.m_oSearchTextBox, "textBoxSearchTerms" );
            this.m_oSearchTextBox.Name = "textBoxSearchTerms";
            this.m_oSearchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler( this.DoTreeViewKeyDown );
            // 
            // m_oLabelSearchFor
            // 
            resources.ApplyResources( this.m_oLabelSearchFor, "labelSearchTerms" );
            this.m_oLabelSearchFor.Name = "labelSearchTerms";
            // 
            // m_oButtonAdvanced
            // 
            resources.ApplyResources( this.m_oButtonAdvanced, "buttonAdvanced" );
            this.m_oButtonAdvanced.Name = "buttonAdvanced";
            this.m_oButtonAdvanced.UseVisualStyleBackColor = true;
            this.m_oButtonAdvanced.Click += new System.EventHandler( this.DoOptions );
            // 
            // m_oCheckBoxWholeWordsOnly
            // 
            resources.ApplyResources( this.m_oCheckBoxWholeWordsOnly, "checkBoxWholeWordsOnly" );
            this.m_oCheckBoxWholeWordsOnly.Name = "checkBoxWholeWordsOnly";
            this.m_oCheckBoxWholeWordsOnly.UseVisualStyleBackColor = true;
            // 
            // m_oCheckBoxCaseSensitive
            // 
            resources.ApplyResources( this.m_oCheckBoxCaseSensitive, "checkBoxCaseSensitive" );
            this.m_oCheckBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.m_oCheckBoxCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // m_oCheckBoxSearchMarkups
            // 
            resources.ApplyResources( this.m_oCheckBoxSearchMarkups, "checkBoxSearchMarkups" );
            this.m_oCheckBoxSearchMarkups.Name = "checkBoxSearchMarkups";
            this.m_oCheckBoxSearchMarkups.UseVisualStyleBackColor = true;
            // 
            // m_oCheckBoxSearchPages
            // 
            resources.ApplyResources( this.m_oCheckBoxSearchPages, "checkBoxSearchPages" );
            this.m_oCheckBoxSearchPages.Checked = true;
            this.m_oCheckBoxSearchPages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_oCheckBoxSearchPages.Name = "checkBoxSearchPages";
            this.m_oCheckBoxSearchPages.UseVisualStyleBackColor = true;
            // 
            // m_oTreeListView
            // 
            this.m_oTreeListView.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources( this.m_oTreeListView, "tlView" );
            this.m_oTreeListView.Name = "tlView";
            // 
            // m_oStatusStrip
            // 
            this.m_oStatusStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.m_oToolStripStatusLabel} );
            resources.ApplyResources( this.m_oStatusStrip, "statusStrip" );
            this.m_oStatusStrip.Name = "statusStrip";
            this.m_oStatusStrip.SizingGrip = false;
            // 
            // m_oToolStripStatusLabel
            // 
            this.m_oToolStripStatusLabel.Name = "toolStripStatusLabelStatus";
            resources.ApplyResources( this.m_oToolStripStatusLabel, "toolStripStatusLabelStatus" );
            this.m_oToolStripStatusLabel.Spring = true;
            // 
            // m_oContextMenuStrip
            // 
            this.m_oContextMenuStrip.ImageScalingSize = new System.Drawing.Size( 20, 20 );
            this.m_oContextMenuStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.m_oContextMenuToolStripMenuItemAddBookmark,
            this.m_oContextMenuToolStripMenuItemAddHyperlink,
            this.m_oContextMenuToolStripMenuItemMarkForRedaction,
            this.m_oContextMenuSeparator,
            this.m_oContextMenuToolStripMenuItemHighlightAnnotation,
            this.m_oContextMenuToolStripMenuItemUnderlineAnnotation,
            this.m_oContextMenuToolStripMenuItemSquigglyAnnotation,
            this.m_oContextMenuToolStripMenuItemStrikethroughAnnotation} );
            this.m_oContextMenuStrip.Name = "contextMenuStrip1";
            resources.ApplyResources( this.m_oContextMenuStrip, "contextMenuStripSearch" );
            // 
            // m_oContextMenuToolStripMenuItemAddBookmark
            // 
            this.m_oContextMenuToolStripMenuItemAddBookmark.Image = Resources.cbAddBookmark;
            this.m_oContextMenuToolStripMenuItemAddBookmark.Name = "contextMenuAddBookmarkToolStripMenuItem";
            resources.ApplyResources( this.m_oContextMenuToolStripMenuItemAddBookmark, "contextMenuAddBookmarkToolStripMenuItem" );
            this.m_oContextMenuToolStripMenuItemAddBookmark.Click += new System.EventHandler( this.DoAddBookmark );
            // 
            // m_oContextMenuToolStripMenuItemAddHyperlink
            // 
            this.m_oContextMenuToolStripMenuItemAddHyperlink.Image = Resources.cbAddHyperlinkAlt;
            this.m_oContextMenuToolStripMenuItemAddHyperlink.Name = "contextMenuAddHyperlinkToolStripMenuItem";
            resources.ApplyResources( this.m_oContextMenuToolStripMenuItemAddHyperlink, "contextMenuAddHyperlinkToolStripMenuItem" );
            this.m_oContextMenuToolStripMenuItemAddHyperlink.Click += new System.EventHandler( this.DoAddHyperlink );
            // 
            // m_oContextMenuToolStripMenuItemMarkForRedaction
            // 
            this.m_oContextMenuToolStripMenuItemMarkForRedaction.Image = Resources.cbRedactionAlt;
            this.m_oContextMenuToolStripMenuItemMarkForRedaction.Name = "contextMenuMarkForRedactionToolStripMenuItem";
            resources.ApplyResources( this.m_oContextMenuToolStripMenuItemMarkForRedaction, "contextMenuMarkForRedactionToolStripMenuItem" );
            this.m_oContextMenuToolStripMenuItemMarkForRedaction.Click += new System.EventHandler( this.DoMarkForRedaction );
            // 
            // m_oContextMenuSeparator
            // 
            this.m_oContextMenuSeparator.Name = "contextMenutoolStripMenuItemSeparator";
            resources.ApplyResources( this.m_oContextMenuSeparator, "contextMenutoolStripMenuItemSeparator" );
            // 
            // m_oContextMenuToolStripMenuItemHighlightAnnotation
            // 
            this.m_oContextMenuToolStripMenuItemHighlightAnnotation.Image = Resources.cbHighlightAlt;
            this.m_oContextMenuToolStripMenuItemHighlightAnnotation.Name = "contextMenuHighlightToolStripMenuItem";
            resources.ApplyResources( this.m_oContextMenuToolStripMenuItemHighlightAnnotation, "contextMenuHighlightToolStripMenuItem" );
            this.m_oContextMenuToolStripMenuItemHighlightAnnotation.Click += new System.EventHandler( this.DoHighlight );
            // 
            // m_oContextMenuToolStripMenuItemUnderlineAnnotation
            // 
            this.m_oContextMenuToolStripMenuItemUnderlineAnnotation.Image = Resources.cbUnderline;
            this.m_oContextMenuToolStripMenuItemUnderlineAnnotation.Name = "contextMenuUnderlineToolStripMenuItem";
            resources.ApplyResources( this.m_oContextMenuToolStripMenuItemUnderlineAnnotation, "contextMenuUnderlineToolStripMenuItem" );
            this.m_oContextMenuToolStripMenuItemUnderlineAnnotation.Click += new System.EventHandler( this.DoUnderline );
            // 
            // m_oContextMenuToolStripMenuItemSquigglyAnnotation
            // 
            this.m_oContextMenuToolStripMenuItemSquigglyAnnotation.Image = Resources.cbSquiggly;
            this.m_oContextMenuToolStripMenuItemSquigglyAnnotation.Name = "contextMenuSquigglyToolStripMenuItem";
            resources.ApplyResources( this.m_oContextMenuToolStripMenuItemSquigglyAnnotation, "contextMenuSquigglyToolStripMenuItem" );
            this.m_oContextMenuToolStripMenuItemSquigglyAnnotation.Click += new System.EventHandler( this.DoSquiggly );
            // 
            // m_oContextMenuToolStripMenuItemStrikethroughAnnotation
            // 
            this.m_oContextMenuToolStripMenuItemStrikethroughAnnotation.Image = Resources.cbStrikethrough;
            this.m_oContextMenuToolStripMenuItemStrikethroughAnnotation.Name = "contextMenuStrikethroughToolStripMenuItem";
            resources.ApplyResources( this.m_oContextMenuToolStripMenuItemStrikethroughAnnotation, "contextMenuStrikethroughToolStripMenuItem" );
            this.m_oContextMenuToolStripMenuItemStrikethroughAnnotation.Click += new System.EventHandler( this.DoStrikethrough );
            // 
            // m_oCollapsePanelOptions
            // 
            this.m_oCollapsePanelOptions.Collapsed = false;
            this.m_oCollapsePanelOptions.Controls.Add( this.m_oCheckBoxSearchFormFields );
            this.m_oCollapsePanelOptions.Controls.Add( this.m_oCheckBoxSearchMarkups );
            this.m_oCollapsePanelOptions.Controls.Add( this.m_oButtonAdvanced );
            this.m_oCollapsePanelOptions.Controls.Add( this.m_oCheckBoxSearchPages );
            this.m_oCollapsePanelOptions.Controls.Add( this.m_oCheckBoxWholeWordsOnly );
            this.m_oCollapsePanelOptions.Controls.Add( this.m_oCheckBoxCaseSensitive );
            resources.ApplyResources( this.m_oCollapsePanelOptions, "collapsePanelOptions" );
            this.m_oCollapsePanelOptions.ExpandedHeight = 100;
            this.m_oCollapsePanelOptions.HeaderPaddingOffset = 8;
            this.m_oCollapsePanelOptions.Name = "collapsePanelOptions";
            // 
            // m_oCheckBoxSearchFormFields
            // 
            resources.ApplyResources( this.m_oCheckBoxSearchFormFields, "checkBoxSearchFormFields" );
            this.m_oCheckBoxSearchFormFields.Checked = true;
            this.m_oCheckBoxSearchFormFields.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_oCheckBoxSearchFormFields.Name = "checkBoxSearchFormFields";
            this.m_oCheckBoxSearchFormFields.UseVisualStyleBackColor = true;
            // 
            // DockTabSearch2
            // 
            resources.ApplyResources( this, "$this" );
            this.Controls.Add( this.m_oTreeListView );
            this.Controls.Add( this.m_oCollapsePanelOptions );
            this.Controls.Add( this.m_oStatusStrip );
            this.Controls.Add( this.m_oCollapsePanelCriteria );
            this.Controls.Add( this.m_oToolStrip );
            this.Name = "DockTabSearch2";
            this.m_oToolStrip.ResumeLayout( false );
            this.m_oToolStrip.PerformLayout();
            this.m_oCollapsePanelCriteria.ResumeLayout( false );
            this.m_oCollapsePanelCriteria.PerformLayout();
            this.m_oStatusStrip.ResumeLayout( false );
            this.m_oStatusStrip.PerformLayout();
            this.m_oContextMenuStrip.ResumeLayout( false );
            this.m_oCollapsePanelOptions.ResumeLayout( false );
            this.m_oCollapsePanelOptions.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion

    }
}
