/*
 * Adds editing to a bookmarks tree panel: a toolbar, a right-click menu, inline renaming, setting
 * actions and properties, checking for broken links, and drag-and-drop reordering or copying of
 * tree nodes whose Tag holds an OutlineItem. DoCreate builds the DockTabBookmarks and routes its
 * tree-view events to handlers here. BuildToolStrip and BuildContextMenu create the controls that
 * RefreshDisplay later enables or disables, so both must run before RefreshDisplay. Every change
 * to the outline model runs between TransactionStart and TransactionEnd on the active document.
 * After that the tree view rebuilds its layout and Core.RefreshDisplay runs. Renaming shares one
 * hidden TextBox whose Tag holds the sub-item being edited. Dragging shares _bDragging, _oDragNode
 * and _bCloneDrag across the mouse handlers, the drag handlers and two timers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework;
using Mirilix.Framework.Tabs;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Outlines;
using DradeZa.Security;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Dialogs.Actions;
using Mirilix.Windows.Dialogs.Bookmarks;
using Mirilix.Windows.Properties;
using Mirilix.Windows.UI.Themes;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.Tabs
{
    using static Mirilix.Framework.Redline;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Builds and drives a DockTabBookmarks through the inherited m_oDockTab field. The outline
    /// model (OutlineItem) and the tree view (TLNode) are kept in step by hand: each handler first
    /// changes the model, then inserts, removes or rebuilds the matching tree nodes.
    /// </summary>
    public class DockTabBookmarksEx : ADockTabExtender, IDockTabBookmarksExtender
    {
        /// <summary>
        /// Toolbar controls are created in BuildToolStrip. They stay null until then, and
        /// RefreshDisplay dereferences them.
        /// </summary>
        private ToolStripButton mSaveNodesExpansionToolStripButton;
        private NorraReltripSplitButton mAddBookmarkToolStripSplitButton;
        private ToolStripMenuItem mAddBeforeToolStripMenuItem;
        private ToolStripMenuItem mAddAfterToolStripMenuItem;
        private ToolStripMenuItem mAddChildToolStripMenuItem;
        private ToolStripButton mDeleteBookmarkToolStripButton;
        private ToolStripButton mBookmarkActionsToolStripButton;
        private ToolStripButton mBookmarkPropertiesToolStripButton;
        private ToolStripButton mBookmarkAuditToolStripButton;
        /// <summary>
        /// Context-menu items are created in BuildContextMenu. RefreshDisplay also enables or
        /// disables some of them, so the menu must be built before the first refresh.
        /// </summary>
        private ContextMenuStrip mContextMenuStrip;
        private ToolStripMenuItem mActionsGotoBookmarkToolStripMenuItem;
        private ToolStripMenuItem mActionsSetToCurrentViewToolStripMenuItem;
        private ToolStripMenuItem mAdvancedAddBookmarkToolStripMenuItem;
        private ToolStripMenuItem mAdvancedAddAfterToolStripMenuItem;
        private ToolStripMenuItem mAdvancedAddBeforeToolStripMenuItem;
        private ToolStripMenuItem mAdvancedAddChildToolStripMenuItem;
        private ToolStripMenuItem mAdvancedDeleteToolStripMenuItem;
        private ToolStripMenuItem mAdvancedRenameToolStripMenuItem;
        private ToolStripMenuItem mAdvancedActionsToolStripMenuItem;
        private ToolStripMenuItem mAdvancedPropertiesToolStripMenuItem;
        /// <summary>
        /// Set true just before DoDragDrop starts in TLView_MouseMove. It is reset in the finally
        /// of TLView_DragDrop, and also by a single click in TLView_MouseDown.
        /// </summary>
        private bool _bDragging;
        /// <summary>
        /// Current drop target chosen by TLView_DragOver. Its first sub-item's DragTarget value
        /// selects the insert marker and the drop case. It is cleared after every drop.
        /// </summary>
        private TLNode _oDragNode;		// node being dragged over
        /// <summary>
        /// Read from TLView.CTRLDown once, when the drag starts. Changing the key mid-drag does not
        /// switch between copy and move.
        /// </summary>
        private bool _bCloneDrag;			// dragging with CTRL key down to copy nodes
        /// <summary>
        /// Expands a collapsed drop target when the pointer stays over it. TLView_DragOver starts
        /// it, and it switches itself off on its first tick.
        /// </summary>
        private Timer _oExpandTimer;
        /// <summary>
        /// Auto-scrolls the tree while dragging near the top or bottom edge, moving by
        /// _nScrollIncrement on each tick.
        /// </summary>
        private Timer _oScrollTimer;
        /// <summary>
        /// Signed scroll step per tick. Negative scrolls toward the top. TLView_DragOver recomputes
        /// it on every drag-over event.
        /// </summary>
        private int _nScrollIncrement;

        /// <summary>
        /// Hidden text box placed over a node's title for inline renaming. Visible means an edit is
        /// in progress, and Tag holds the TLSubItemBookmark being edited; StopEditingTreeNode
        /// resets both.
        /// </summary>
        protected TextBox m_oTextBoxPhantom;

        /// <summary>
        /// Both timers are created disabled and only TLView_DragOver switches them on. The drag
        /// fields start out as no drag in progress.
        /// </summary>
        protected internal DockTabBookmarksEx()
        {
            _bDragging	 = false;
            _oDragNode     = null;
            _bCloneDrag	 = false;
            _oExpandTimer  = new Timer();
            // 2000 ms: the pointer must stay over a collapsed target for two seconds before it
            // expands.
            _oExpandTimer.Interval = 2000;
            _oExpandTimer.Tick += new EventHandler(_oExpandTimer_Tick);
            _oExpandTimer.Enabled = false;
            _oScrollTimer = new Timer();
            // 50 ms gives about twenty scroll steps per second while the pointer is near an edge.
            _oScrollTimer.Interval = 50;
            _oScrollTimer.Tick += new EventHandler(_oScrollTimer_Tick);
            _oScrollTimer.Enabled = false;
            _nScrollIncrement = 0;
        }

        /// <summary>
        /// Returns null when the created tab is not a DockTabBookmarks, because of the "as" cast.
        /// </summary>
        public DockTabBookmarks DockTabBookmarks
        {
            get
            {
                return m_oDockTab as DockTabBookmarks;
            }
        }

        /// <summary>
        /// Creates the tab and subscribes every tree-view handler in this class. OnVorHScroll
        /// reuses the column-resize handler, so the rename box is also re-placed when the view
        /// scrolls.
        /// </summary>
        protected override DockTab DoCreate()
        {
            DockTabBookmarks dtb = new DockTabBookmarks();
            // Runs before the outline tree is rebuilt, so any rename in progress is dropped first,
            // without saving.
            dtb.OnBeforeRebuildOutline += new DradeZa.Handler(BB_CombinedReload);
            dtb.TLView.DragLeave += new EventHandler(this.TLView_DragLeave);
            dtb.TLView.DragDrop += new DragEventHandler(this.TLView_DragDrop);
            dtb.TLView.MouseDown += new MouseEventHandler(this.TLView_MouseDown);
            dtb.TLView.MouseMove += new MouseEventHandler(this.TLView_MouseMove);
            dtb.TLView.DragEnter += new DragEventHandler(this.TLView_DragEnter);
            dtb.TLView.GiveFeedback += new GiveFeedbackEventHandler(TLView_GiveFeedback);
            dtb.TLView.DragOver += new DragEventHandler(TLView_DragOver);
            dtb.TLView.OnSubItemMouseDown += new TLView.TLSubItemMouseHandler(this.TLView_SubItemMouseDown);
            dtb.TLView.OnColumnResize += new TLView.TLHandler(this.TLView_OnColumnResize);
            dtb.TLView.OnVorHScroll += new TLView.TLHandler(this.TLView_OnColumnResize);
            dtb.TLView.KeyDown += new KeyEventHandler(this.TLView_KeyDown);

            // The rename box is created once per tab and reused for every edit. It starts hidden.
            m_oTextBoxPhantom = new TextBox();
            m_oTextBoxPhantom.Visible = false;
            m_oTextBoxPhantom.KeyDown += new KeyEventHandler(this.TextBoxPhantom_KeyDown);
            m_oTextBoxPhantom.Leave += new EventHandler(this.TextBoxPhantom_Leave);

            dtb.Controls.Add(m_oTextBoxPhantom);
            // Child index 0 puts the box at the front of the z-order, so when shown it draws over
            // the tree view rather than under it.
            dtb.Controls.SetChildIndex(m_oTextBoxPhantom, 0);

            return dtb;
        }

        /// <summary>
        /// Passes true, so text typed into an open rename box is discarded and not written to the
        /// bookmark.
        /// </summary>
        private void BB_CombinedReload()
        {
            if (m_oTextBoxPhantom.Visible)
            {
                StopEditingTreeNode(true);
            }
        }

        public override void OnColorUpdate()
        {
            ColorUtil.UpdateSplitButton(mAddBookmarkToolStripSplitButton);
        }

        /// <summary>
        /// Enables buttons from the active document's security flags and the current selection.
        /// With no document the flags keep SECURITY_FLAGS_NONE, and bIsDocument short-circuits the
        /// first test before DocCatalog is read.
        /// </summary>
        public override void RefreshDisplay()
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            Document document = Core.ActiveDocument;
            DocSecurityFlags dsf = DocSecurityFlags.SECURITY_FLAGS_NONE;
            if (document != null)
            {
                dsf = document.DocSecurityFlags;
            }

            bool bIsDocument = (document != null);
            bool bIsNode = (dtb.SelectedNode != null);
            // Saving the expansion state needs a document that has an outline, so the click
            // handler can assume both exist.
            this.mSaveNodesExpansionToolStripButton.Enabled = bIsDocument && (document.DocCatalog.Outline != null) && dsf.CanAssembleDocument;
            this.mAddBookmarkToolStripSplitButton.Enabled = dsf.CanAssembleDocument;
            // Delete, Actions and Properties also need a selected node. Add does not, because
            // adding with nothing selected places the bookmark at the top level.
            this.mDeleteBookmarkToolStripButton.Enabled = bIsNode && dsf.CanAssembleDocument;
            this.mBookmarkActionsToolStripButton.Enabled = bIsNode && dsf.CanAssembleDocument;
            this.mBookmarkPropertiesToolStripButton.Enabled = bIsNode && dsf.CanAssembleDocument;
            // Audit only reads the bookmarks, so it needs a document but no edit permission.
            this.mBookmarkAuditToolStripButton.Enabled = bIsDocument;

            // Context-menu items check only the permission. Their handlers cope with an empty
            // selection themselves.
            this.mActionsSetToCurrentViewToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
            this.mAdvancedActionsToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
            this.mAdvancedRenameToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
            this.mAdvancedDeleteToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
            this.mAdvancedAddBookmarkToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
            this.mAdvancedPropertiesToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
        }

        /// <summary>
        /// Starts from the strip built by the tab itself, appends this class's buttons, then
        /// applies the split-button colouring.
        /// </summary>
        public override Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip toolStrip = dtb.BuildToolStrip();

            this.mSaveNodesExpansionToolStripButton = new ToolStripButton(BBTheme.Theme.Images.BookmarksSave);
            this.mSaveNodesExpansionToolStripButton.ToolTipText = CoreLoc.Translated.StrSaveCollapseState;
            this.mSaveNodesExpansionToolStripButton.Click += new EventHandler(this.SaveNodesExpansionToolStripButton_Click);
            // Button built by the feature manager for the "Document.CreateBookmarks" feature. The
            // cast expects a ToolStripButton.
            ToolStripButton sortTreeToolStripButton = (ToolStripButton)
            Core.FeatureManager["Document.CreateBookmarks"].BuildToolbarButton();
            this.mAddBookmarkToolStripSplitButton = new NorraReltripSplitButton(BBTheme.Theme.Images.BookmarksAdd);
            this.mAddBookmarkToolStripSplitButton.ButtonClick += new EventHandler(this.AddBookmarkToolStripSplitButton_ButtonClick);
            this.mAddBeforeToolStripMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrAddBefore);
            this.mAddBeforeToolStripMenuItem.Click += new EventHandler(this.AddBeforeToolStripMenuItem_Click);
            this.mAddAfterToolStripMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrAddAfter);
            this.mAddAfterToolStripMenuItem.Click += new EventHandler(this.AddAfterToolStripMenuItem_Click);
            this.mAddChildToolStripMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrAddChild);
            this.mAddChildToolStripMenuItem.Click += new EventHandler(this.AddChildToolStripMenuItem_Click);
            // Drop-down order is Before (0), After (1), Child (2).
            // AddBookmarkToolStripSplitButton_DropDownOpening enables item 2 by index.
            this.mAddBookmarkToolStripSplitButton.DropDownItems.AddRange(new ToolStripItem[] {
            this.mAddBeforeToolStripMenuItem,this.mAddAfterToolStripMenuItem,this.mAddChildToolStripMenuItem});
            this.mAddBookmarkToolStripSplitButton.DropDownOpening += new EventHandler(this.AddBookmarkToolStripSplitButton_DropDownOpening);
            this.mDeleteBookmarkToolStripButton = new ToolStripButton(BBTheme.Theme.Images.BookmarksRemove);
            this.mDeleteBookmarkToolStripButton.ToolTipText = CoreLoc.Translated.StrDelete;
            this.mDeleteBookmarkToolStripButton.Click += new EventHandler(this.DeleteBookmarkToolStripButton_Click);
            this.mBookmarkActionsToolStripButton = new ToolStripButton(BBTheme.Theme.Images.Actions);
            this.mBookmarkActionsToolStripButton.ToolTipText = CoreLoc.Translated.StrAction;
            this.mBookmarkActionsToolStripButton.Click += new EventHandler(this.BookmarkActionsToolStripButton_Click);
            this.mBookmarkPropertiesToolStripButton = new ToolStripButton(Resources.properties);
            this.mBookmarkPropertiesToolStripButton.ToolTipText = Resources.StrProperties;
            this.mBookmarkPropertiesToolStripButton.Click += new EventHandler(this.BookmarkPropertiesToolStripButton_Click);
            this.mBookmarkAuditToolStripButton = new ToolStripButton(BBTheme.Theme.Images.BookmarksAudit);
            this.mBookmarkAuditToolStripButton.ToolTipText = CoreLoc.Translated.StrAuditBookmarks;
            this.mBookmarkAuditToolStripButton.Click += new EventHandler(this.AuditBookmarkToolStripButton_Click);

            toolStrip.Items.AddRange(new ToolStripItem[] {
            this.mSaveNodesExpansionToolStripButton,
            new ToolStripSeparator(),
            sortTreeToolStripButton,
            this.mAddBookmarkToolStripSplitButton,
            this.mDeleteBookmarkToolStripButton,
            new ToolStripSeparator(),
            this.mBookmarkActionsToolStripButton,
            this.mBookmarkPropertiesToolStripButton,
            new ToolStripSeparator(),
            this.mBookmarkAuditToolStripButton});

            // Same colouring call that OnColorUpdate makes when the theme changes.
            Mirilix.Utilities.GUI.Support.ColorUtil.UpdateSplitButton(this.mAddBookmarkToolStripSplitButton);

            return toolStrip;
        }

        /// <summary>
        /// Menu items share click handlers with the toolbar buttons, so both paths behave the same.
        /// The Add item has no click handler of its own and only opens its sub-menu.
        /// </summary>
        public override ContextMenuStrip BuildContextMenu()
        {		
            DockTabBookmarks dtb = this.DockTabBookmarks;

            this.mActionsGotoBookmarkToolStripMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrGoToBookmark);
            // The lambda captures dtb, so Go To Bookmark always acts on the tab that existed when
            // the menu was built.
            this.mActionsGotoBookmarkToolStripMenuItem.Click += new EventHandler((object sender, EventArgs e) => {
                dtb.DoAction();} );
            this.mActionsSetToCurrentViewToolStripMenuItem = new ToolStripMenuItem(
                CoreLoc.Translated.StrSetToCurrentView,
                BBTheme.Theme.Images.Actions);
            this.mActionsSetToCurrentViewToolStripMenuItem.Click += new EventHandler(this.BookmarkToCurrentView_Click);
            this.mAdvancedAddBookmarkToolStripMenuItem = new ToolStripMenuItem(
                CoreLoc.Translated.StrAdd,
                BBTheme.Theme.Images.BookmarksAdd);
            this.mAdvancedAddBeforeToolStripMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrAddBefore);
            this.mAdvancedAddBeforeToolStripMenuItem.Click += new EventHandler(this.AddBeforeToolStripMenuItem_Click);
            this.mAdvancedAddAfterToolStripMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrAddAfter);
            this.mAdvancedAddAfterToolStripMenuItem.Click += new EventHandler(this.AddAfterToolStripMenuItem_Click);
            this.mAdvancedAddChildToolStripMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrAddChild);
            this.mAdvancedAddChildToolStripMenuItem.Click += new EventHandler(this.AddChildToolStripMenuItem_Click);
            this.mAdvancedAddBookmarkToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.mAdvancedAddBeforeToolStripMenuItem,this.mAdvancedAddAfterToolStripMenuItem,this.mAdvancedAddChildToolStripMenuItem});
            this.mAdvancedDeleteToolStripMenuItem = new ToolStripMenuItem(
                CoreLoc.Translated.StrDelete,
                BBTheme.Theme.Images.BookmarksRemove);
            this.mAdvancedDeleteToolStripMenuItem.Click += new EventHandler(this.DeleteBookmarkToolStripButton_Click);
            this.mAdvancedRenameToolStripMenuItem = new ToolStripMenuItem(CoreLoc.Translated.strRename);
            this.mAdvancedRenameToolStripMenuItem.Click += new EventHandler(this.AdvancedRename_Click);
            this.mAdvancedActionsToolStripMenuItem = new ToolStripMenuItem(
                CoreLoc.Translated.StrAction,
                BBTheme.Theme.Images.Actions);
            this.mAdvancedActionsToolStripMenuItem.Click += new EventHandler(this.BookmarkActionsToolStripButton_Click);
            this.mAdvancedPropertiesToolStripMenuItem = new ToolStripMenuItem(
                Resources.StrProperties,
                Resources.properties);
            this.mAdvancedPropertiesToolStripMenuItem.Click += new EventHandler(this.BookmarkPropertiesToolStripButton_Click);
            this.mContextMenuStrip = FormsUtil.BuildContextMenu();

            this.mContextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.mActionsGotoBookmarkToolStripMenuItem,
            this.mActionsSetToCurrentViewToolStripMenuItem,
            new ToolStripSeparator(),
            this.mAdvancedAddBookmarkToolStripMenuItem,
            this.mAdvancedDeleteToolStripMenuItem,
            this.mAdvancedRenameToolStripMenuItem,
            new ToolStripSeparator(),
            this.mAdvancedActionsToolStripMenuItem,
            this.mAdvancedPropertiesToolStripMenuItem});

            // Kept in a field so TLView_SubItemMouseDown can show this menu on a right-click.
            return this.mContextMenuStrip;
        }

        /// <summary>
        /// Writes the current expanded or collapsed state of the tree into the outline items, as
        /// one undoable step. It reads Core.ActiveDocument without a null check; RefreshDisplay
        /// enables the button only when that document and its outline exist.
        /// </summary>
        private void SaveNodesExpansionToolStripButton_Click(
            object	oSender, 
            EventArgs	oEventArgs)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            Document document = Core.ActiveDocument;

            // The outline is reloaded before counting. If the reload returns null, nothing is
            // written and no transaction is opened.
            Outline outline = document.DocCatalog.ReloadOutline(); 
            if (outline == null)
            {
                return;
            }

            try
            {
                document.TransactionStart(CoreLoc.Translated.StrSaveCollapseState, DocTransRebuildEnum.Bookmarks, null);

                int nSaveCount = 0;
                // The outline's own Count becomes the sum over the top-level nodes. Example: two
                // leaf roots plus one expanded root with two leaf children gives 1 + 1 + 3 = 5.
                foreach (TLNode node in dtb.TLView.Nodes)
                {
                    nSaveCount += SaveNodesExpansion(node);
                }

                outline.Count = nSaveCount;
            }
            finally
            {
                // The transaction ends even if a count write throws, so the document is not left
                // inside an open transaction.
                document.TransactionEnd();
            }

            // Update the image for all open documents.
            Core.RefreshDisplay();
        }

        /// <summary>
        /// Returns how many outline entries under oTLNode count as visible for the outline Count,
        /// and writes each item's Count as it goes. A leaf counts as 1. A collapsed parent stores
        /// the negated total of its visible descendants and returns 1, so only the node itself
        /// adds to its own parent. An expanded parent stores and returns that total plus one for itself. For
        /// example, a parent with two leaf children stores 3 when expanded, or -2 when collapsed.
        /// </summary>
        private int SaveNodesExpansion(TLNode oTLNode)
        {
            // A leaf returns 1 and its own item's Count is left untouched.
            if (oTLNode.ChildCount == 0)
            {
                return 1;
            }

            int nChildCount = 0;
            foreach (TLNode tlNodeChild in oTLNode.Children)
            {
                nChildCount += SaveNodesExpansion(tlNodeChild);
            }

            // The Tag cast expects every node that has children to carry an OutlineItem.
            OutlineItem outlineItem = oTLNode.Tag as OutlineItem;
            if (oTLNode.Collapsed)
            {
                // Example with nesting: an expanded parent with one collapsed child that has two
                // leaves. The child stores -2 and returns 1, so the parent stores 2 and returns 2.
                outlineItem.Count = -nChildCount; // Negative indicitates a collapsed node (but preserves count).
                return 1;
            }
            else
            {
                nChildCount++;
                outlineItem.Count = nChildCount;
                return nChildCount;
            }
        }

        /// <summary>
        /// Add Child (drop-down index 2) is enabled only when a node is selected. It is
        /// re-evaluated each time the drop-down opens.
        /// </summary>
        private void AddBookmarkToolStripSplitButton_DropDownOpening(object sender, EventArgs e)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            bool bSelectedNode = (dtb.SelectedNode != null);
            this.mAddBookmarkToolStripSplitButton.DropDownItems[2].Enabled = bSelectedNode;
        }

        /// <summary>
        /// Adds a bookmark after the selected node using the given title. With nothing selected it
        /// falls through to adding at the top level.
        /// </summary>
        public void AddBookmark(string pText)
        {
            AddBookmarkRelative(pText, false);
        }

        /// <summary>
        /// A null title makes AddBookmarkRelative build one from the active page's label.
        /// </summary>
        private void AddBookmarkBefore(bool bBefore)
        {
            AddBookmarkRelative(null, bBefore); // Use default pageLabel
        }

        /// <summary>
        /// Inserts a new bookmark next to the selected node, pointing at the current view, and then
        /// opens the rename box on it. With nothing selected, "before" uses the first top-level
        /// node, so the bookmark lands at the very top. "After" with nothing selected, or no active
        /// document context, goes to AddBookmarkAsChild, which appends at the top level or does
        /// nothing without a context.
        /// </summary>
        private void AddBookmarkRelative(string strText, bool bBefore)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            TLNode tlNode = dtb.SelectedNode;
            if (tlNode == null)
            {
                if (bBefore && dtb.TLView.Nodes.Count > 0)
                {
                    tlNode = dtb.TLView.Nodes[0];
                }
            }
            DocumentContext dc = Core.ActiveDocumentContext;
            if (tlNode != null && dc != null)
            {
                Document document = dc.Document;
                TLNode tlNewNode = null;
                try
                {
                    document.TransactionStart(CoreLoc.Translated.StrAddBookmark, DocTransRebuildEnum.Bookmarks, null);
                    Page page = dc.ActivePage;
                    // The new bookmark's action is generated from the view currently shown, so it
                    // returns the reader to this spot.
                    AAction action = dc.GenerateActionForCurrentView();

                    // The default title is the page label. When the page has none it becomes the
                    // translated "Page" word plus the 1-based page number, for example index 0
                    // gives "Page 1".
                    if (strText == null)
                    {
                        // Use default page label.
                        strText = page.PageLabel(false);
                        if (strText == null)
                        {
                            strText = CoreLoc.Translated.StrPage + " " + (page.Index + 1);
                        }
                    }
                    else
                    {
                        // Only "\r\n" pairs are removed: "Part\r\nOne" becomes "PartOne", while a
                        // lone "\n" stays in the title.
                        strText = strText.Replace("\r\n", ""); // Filter returns.
                    }

                    // The model is changed first with AddSibling. The tree node built from the new
                    // item is then placed at the matching position, so the view mirrors the model.
                    OutlineItem outlineItem = tlNode.Tag as OutlineItem;
                    OutlineItem newOutlineItem = outlineItem.AddSibling(strText, action, bBefore);
                    tlNewNode = dtb.CreateNode(newOutlineItem);

                    // With the selected node at child index 2, "before" inserts at 2 and pushes
                    // the selection to 3, while "after" inserts at 3.
                    if (tlNode.Parent != null)
                    {
                        if (bBefore)
                        {
                            tlNode.Parent.InsertChild(tlNode.ChildIndex, tlNewNode);
                        }
                        else
                        {
                            tlNode.Parent.InsertChild(tlNode.ChildIndex + 1, tlNewNode);
                        }
                    }
                    else
                    {
                        // Top-level nodes live in the view's own list, not under a parent node, so
                        // they need the manual insert call with the same index rule.
                        if (bBefore)
                        {
                            dtb.TLView.InsertManualNode(tlNode.ChildIndex, tlNewNode);
                        }
                        else
                        {
                            dtb.TLView.InsertManualNode(tlNode.ChildIndex + 1, tlNewNode);
                        }

                        // HACK: Clear the bookmarks property as it might cache the old outlines tree.
                        dc.SetData("Bookmarks", null);
                    }

                    // Layout is rebuilt before the node is selected, so its sub-item has a
                    // location when the rename box is placed over it.
                    dtb.TLView.RebuildLocations(true);
                }
                finally
                {
                    document.TransactionEnd();
                }

                // Selection and editing happen after the transaction ends. StartEditTreeNode
                // returns false without edit permission, and then no rename box appears.
                dtb.LightSelectNode(tlNewNode); // New node.
                if (StartEditTreeNode(tlNewNode))
                {
                    // Bring up the inline edit box.
                    m_oTextBoxPhantom.Focus();
                }

                // Both refreshes run: Core.RefreshDisplay updates the document views, and this
                // class's RefreshDisplay re-enables the buttons for the new selection.
                dtb.ClearInactiveDocumentTab(document);
                Core.RefreshDisplay();
                RefreshDisplay();
            }
            else
            {
                // Effectively add as a top-level node.
                AddBookmarkAsChild(strText);
            }
        }

        /// <summary>
        /// Overload used by the Add Child menu items. The null title selects the page-label
        /// default.
        /// </summary>
        private void AddBookmarkAsChild()
        {
            AddBookmarkAsChild(null); // Use default pageLabel
        }

        /// <summary>
        /// Adds a bookmark under the selected node, or under the outline root when nothing is
        /// selected. The outline is created first if the document has none. Without an active
        /// document context nothing happens. The tree node is added under the selected node, or
        /// appended to the view's top-level list, to match the model.
        /// </summary>
        private void AddBookmarkAsChild(string strText)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            DocumentContext dc = Core.ActiveDocumentContext;
            TLNode tlNode = dtb.SelectedNode;

            if (dc != null)
            {
                Document document = dc.Document;
                TLNode tlNewNode = null;
                try
                {
                    document.TransactionStart(CoreLoc.Translated.StrAddBookmark, DocTransRebuildEnum.Bookmarks, null);

                    // No selection means a top-level add, which may need a brand-new outline. The
                    // cached Bookmarks data is cleared because the set of roots changes.
                    if (tlNode == null)
                    {
                        // Effectively adding at the top level.
                        if (document.DocCatalog.Outline == null)
                        {
                            document.DocCatalog.CreateOutline();
                        }

                        // HACK: Clear the bookmarks property as it might cache the old outlines tree.
                        dc.SetData("Bookmarks", null);
                    }

                    Page page = dc.ActivePage;
                    AAction action = dc.GenerateActionForCurrentView();

                    // Same default-title rule as AddBookmarkRelative. A title passed in is used
                    // here as given.
                    if (strText == null)
                    {
                        // Use default page label.
                        strText = page.PageLabel(false);
                        if (strText == null)
                        {
                            strText = CoreLoc.Translated.StrPage + " " + (page.Index + 1);
                        }
                    }
                    OutlineItem newOutlineItem = null;
                    if (tlNode != null)
                    {
                        OutlineItem outlineItem = tlNode.Tag as OutlineItem;
                        newOutlineItem = outlineItem.AddChild(strText, action);
                    }
                    else
                    {
                        newOutlineItem = document.DocCatalog.Outline.AddChild(strText, action);
                    }
                    // The view node is built by the tab from the new item, then attached in the
                    // same place the model put it.
                    tlNewNode = dtb.CreateNode(newOutlineItem);
                    if (tlNode == null)
                    {
                        dtb.TLView.AddManualNode(tlNewNode);
                    }
                    else
                    {
                        tlNode.AddChild(tlNewNode);
                    }

                    dtb.TLView.RebuildLocations(true);
                }
                finally
                {
                    document.TransactionEnd();
                }

                // ForceNodeVisible runs before editing, so the new child can be shown before the
                // rename box is placed over it.
                if (tlNewNode != null)
                {
                    dtb.LightSelectNode(tlNewNode); // New node.
                    dtb.TLView.ForceNodeVisible(tlNewNode, true);
                    if (StartEditTreeNode(tlNewNode))
                    {
                        // Bring up the inline edit box.
                        m_oTextBoxPhantom.Focus();
                    }
                }

                dtb.ClearInactiveDocumentTab(document);
                Core.RefreshDisplay();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Deletes every selected bookmark not already covered by a selected ancestor. Each one is
        /// removed from the tree first and its outline item deleted afterwards, inside one
        /// transaction. Unlike the add paths, layout is rebuilt after the transaction ends.
        /// </summary>
        private void RemoveSelectedBookmarks()
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;

            bool bDispatchEvent;
            List<TLNode> lstNodesToRemove = GetSelectedNodesForDeletion(out bDispatchEvent);
            // An empty list means nothing happens and no transaction is opened.
            if (lstNodesToRemove.Count > 0)
            {
                DocumentContext dc = Core.ActiveDocumentContext;
                // bDispatchEvent is true when at least one selected node is top-level. Only then
                // is the cached Bookmarks data cleared.
                if (bDispatchEvent && dc != null)
                {
                    // HACK: Clear the bookmarks property.
                    dc.SetData("Bookmarks", null);
                }

                // The active document is used without a null check. The Delete key path checks it
                // first, and the buttons are disabled without one.
                Document document = Core.ActiveDocument;
                try
                {
                    document.TransactionStart(CoreLoc.Translated.StrDeleteBookmarks, DocTransRebuildEnum.Bookmarks, null);

                    foreach (TLNode tlNode in lstNodesToRemove)
                    {
                        OutlineItem outlineItem = tlNode.Tag as OutlineItem;
                        // Top-level nodes are removed through the view's list; nested nodes are
                        // removed through their parent.
                        if (tlNode.Parent == null)
                        {
                            dtb.TLView.RemoveManualNode(tlNode, false);
                        }
                        else
                        {
                            tlNode.Parent.RemoveChild(tlNode);
                        }
                        outlineItem.Delete();
                    }
                }
                finally
                {
                    document.TransactionEnd();
                }

                dtb.TLView.RebuildLocations(true);

                dtb.ClearInactiveDocumentTab(document);
                Core.RefreshDisplay();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Drops any selected node that has a selected ancestor anywhere above it, because deleting
        /// that ancestor already removes it. Example: with A and its grandchild C selected, C's
        /// walk reaches A, so only A is returned. A null selection gives an empty list.
        /// </summary>
        private List<TLNode> GetSelectedNodesForDeletion(out bool bDispatchEvent)
        {
            bDispatchEvent = false;
            List<TLNode> lstSelectedNodesForDeletion = new List<TLNode>();
            List<TLNode> lstSelectedNodes = this.DockTabBookmarks.TLView.SelectedNodes;
            if (lstSelectedNodes != null)
            {
                bool bWritableNode;
                TLNode tlNodeParent;
                foreach (TLNode tlNode in lstSelectedNodes)
                {
                    bWritableNode = true;
                    tlNodeParent = tlNode.Parent;
                    if (tlNodeParent == null)
                    {
                        bDispatchEvent = true;
                    }
                    // List.Contains is a linear scan, so each node costs about its depth times the
                    // size of the selection.
                    while (tlNodeParent != null)
                    {
                        if (lstSelectedNodes.Contains(tlNodeParent))
                        {
                            bWritableNode = false;
                            break;
                        }
                        tlNodeParent = tlNodeParent.Parent;
                    }

                    if (bWritableNode)
                    {
                        lstSelectedNodesForDeletion.Add(tlNode);
                    }
                }
            }
            return lstSelectedNodesForDeletion;
        }

        /// <summary>
        /// Points every selected bookmark at the current view. The first item receives the
        /// generated action, and each later item gets its own copy through CopyAction. Needs an
        /// active document context; with no selection it does nothing.
        /// </summary>
        private void AssignActionToSelectedNodes()
        {
            DocumentContext dc = Core.ActiveDocumentContext;
            if (dc == null)
            {
                return;
            }
            DockTabBookmarks dtb = this.DockTabBookmarks;
            List<TLNode> lstSelectedNodes = dtb.TLView.SelectedNodes;

            // Clearing a node's image changes its layout, so it needs a full rebuild; otherwise
            // repainting is enough.
            bool bImageUpdated = false; // determines how to update the nodes

            if (lstSelectedNodes != null && lstSelectedNodes.Count > 0)
            {
                Document document = Core.ActiveDocument;
                try
                {
                    document.TransactionStart(CoreLoc.Translated.StrEditBookmarkAction, DocTransRebuildEnum.Bookmarks, null);

                    OutlineItem outlineItem = lstSelectedNodes[0].Tag as OutlineItem;
                    AAction action = dc.GenerateActionForCurrentView();
                    // When no action can be generated for the view, the transaction still opens
                    // and ends, with no change.
                    if (action != null)
                    {
                        outlineItem.Action = action;

                        for (int i = 0; i < lstSelectedNodes.Count; i++)
                        {
                            TLNode tlNode = lstSelectedNodes[i];
                            if (i > 0)
                            {
                                // We've already set the action for this node, and because this view is updated via action-setting,
                                // we need to clone.
                                OutlineItem tlNodeOutline = tlNode.Tag as OutlineItem;
                                tlNodeOutline.CopyAction(action);
                            }

                            // SetNodeColor sets an image on broken bookmarks. Giving a node a
                            // fresh action removes that marker.
                            if (tlNode.Image != null)
                            {
                                tlNode.Image = null;
                                bImageUpdated = true;
                            }
                        }
                    }
                }
                finally
                {
                    document.TransactionEnd();
                }

                if (bImageUpdated)
                {
                    dtb.TLView.RebuildLocations(true);
                }
                else
                {
                    dtb.TLView.Invalidate();
                }

                dtb.ClearInactiveDocumentTab(document);
                Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Opens the shared action dialog and applies the chosen action to every selected bookmark.
        /// If the input manager refuses to reset interaction, it returns before doing anything.
        /// EditingAction stays true for the whole call and is reset in the outer finally.
        /// </summary>
        private void SelectActionForSelectedNodes()
        {
            bool bImageUpdated = false;
            DockTabBookmarks dtb = this.DockTabBookmarks;
            Mirilix.Framework.View.Input.InputManager coreILockMgr = Core.InputManager;
            if (!coreILockMgr.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }

            try
            {
                dtb.EditingAction = true;
                List<TLNode> lstSelectedNodes = dtb.TLView.SelectedNodes;
                if (lstSelectedNodes != null && lstSelectedNodes.Count > 0)
                {
                    Document document = Core.ActiveDocument;
                    bool bCompletedTransaction = false;
                    try
                    {
                        document.TransactionStart(CoreLoc.Translated.StrEditBookmarkAction, DocTransRebuildEnum.Bookmarks, null);

                        OutlineItem outlineItem = lstSelectedNodes[0].Tag as OutlineItem;
                        AAction actionOld = null;
                        // The dialog starts from the existing action only for a single selection.
                        // With several nodes selected it starts with none.
                        if (lstSelectedNodes.Count == 1)
                        {
                            actionOld = outlineItem.Action;
                        }

                        // A null result means the user made no choice. The transaction is then
                        // cancelled rather than ended.
                        AAction action = ActionsViewModel.GetAction(document, actionOld, Core); //get the action from the common action dialog
                        if (action != null)
                        {
                            outlineItem.Action = action;
                            for (int i = 0; i < lstSelectedNodes.Count; i++)
                            {
                                TLNode tlNode = lstSelectedNodes[i];
                                if (i > 0)
                                {
                                    // We've already set the action for this node, and because this view is updated via action-setting,
                                    // we need to clone.
                                    OutlineItem tlNodeOutline = tlNode.Tag as OutlineItem;
                                    tlNodeOutline.CopyAction(action);
                                }

                                if (tlNode.Image != null)
                                {
                                    tlNode.Image = null;
                                    bImageUpdated = true;
                                }
                            }

                            // Set only after every node has been updated, so an exception partway
                            // through also leads to the cancel branch.
                            bCompletedTransaction = true;
                        }
                    }
                    finally
                    {
                        // Either commits or cancels, never both, whatever path left the try block.
                        if (bCompletedTransaction)
                        {
                            document.TransactionEnd();
                        }
                        else
                        {
                            try
                            {
                                // CancelledAction is true only while TransactionCancel runs, and
                                // the inner finally resets it even if the cancel throws.
                                dtb.CancelledAction = true;
                                document.TransactionCancel(true); //we pass true to force full auxillary recalc
                            }
                            finally
                            {
                                dtb.CancelledAction = false;
                            }
                        }
                    }

                    if (bImageUpdated)
                    {
                        dtb.TLView.RebuildLocations(true);
                    }
                    else
                    {
                        dtb.TLView.Invalidate();
                    }

                    dtb.ClearInactiveDocumentTab(document);
                    Core.RefreshDisplay();
                }
            }
            finally
            {
                dtb.EditingAction = false;
            }
        }

        /// <summary>
        /// Shows the properties dialog for all selected bookmarks and, on OK, writes back only the
        /// fields the view model marks as set. Unmarked fields keep each item's own value. Flags
        /// are rebuilt from the bold and italic values together, replacing the item's whole Flags
        /// value. Like SelectActionForSelectedNodes, it stops early when the input manager refuses.
        /// </summary>
        private void AdvancedProperties()
        {
            Mirilix.Framework.View.Input.InputManager coreILockMgr = Core.InputManager;
            if (!coreILockMgr.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }

            DockTabBookmarks dtb = this.DockTabBookmarks;
            List<TLNode> lstSelectedNodes = dtb.TLView.SelectedNodes;
            if (lstSelectedNodes != null && lstSelectedNodes.Count > 0)
            {
                List<OutlineItem> lstOutlineItems = new List<OutlineItem>();
                foreach (TLNode tlNode in lstSelectedNodes)
                {
                    lstOutlineItems.Add(tlNode.Tag as OutlineItem);
                }
                DockTabBookmarks.TLSubItemBookmark tlSubItem;
                IBookmarkPropertiesViewModel bookmarkProps = BookmarkPropertiesViewModelBuilder.BuildBookmarkPropertiesViewModel(lstOutlineItems);
                // Only an OK result changes anything. Any other result leaves the bookmarks and
                // the view untouched.
                if (bookmarkProps.DialogService.ShowModal(bookmarkProps, Core.ParentWindow) == BBDialogResult.OK)
                {
                    Document document = Core.ActiveDocument;
                    try
                    {
                        document.TransactionStart(CoreLoc.Translated.StrEditBookmarkProperties,
                            DocTransRebuildEnum.Bookmarks, null);

                        foreach (OutlineItem oi in lstOutlineItems)
                        {
                            if (bookmarkProps.IsColorSet)
                            {
                                oi.Color = bookmarkProps.Color;
                            }
                            if (bookmarkProps.AreFlagsSet)
                            {
                                oi.Flags = OutlineItemFlagEnuHelper.BuildFlags(bookmarkProps.IsBold, bookmarkProps.IsItalic);
                            }
                            if (bookmarkProps.IsTitleSet)
                            {
                                oi.Title = bookmarkProps.BookmarkTitle;
                            }
                        }
                    }
                    finally
                    {
                        document.TransactionEnd();
                    }

                    // Each node's first sub-item is re-initialised so it shows the new title,
                    // colour and style before layout is rebuilt.
                    foreach (TLNode tlNode in lstSelectedNodes)
                    {
                        tlSubItem = tlNode.GetSubItem(0) as DockTabBookmarks.TLSubItemBookmark;
                        tlSubItem.Initialize();
                    }
                    dtb.TLView.RebuildLocations(true);

                    dtb.ClearInactiveDocumentTab(document);
                    Core.RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// The Delete toolbar button and the context Delete item both come here.
        /// </summary>
        private void DeleteBookmarkToolStripButton_Click(object sender, EventArgs e)
        {
            RemoveSelectedBookmarks();
        }

        private void BookmarkToCurrentView_Click(object sender, EventArgs e)
        {
            AssignActionToSelectedNodes();
        }

        private void BookmarkActionsToolStripButton_Click(object sender, EventArgs e)
        {
            SelectActionForSelectedNodes();
        }

        private void BookmarkPropertiesToolStripButton_Click(object sender, EventArgs e)
        {
            AdvancedProperties();
        }

        /// <summary>
        /// Marks every bookmark whose action or destination is broken, counts them, and always
        /// reports the count, even when it is zero. When any are broken, the whole tree is expanded
        /// so the marked nodes can be seen.
        /// </summary>
        private void AuditBookmarkToolStripButton_Click(object sender, EventArgs e)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            int nBrokenCount = 0;
            foreach (TLNode tlNode in dtb.TLView.Nodes)
            {
                SetNodeColor(tlNode, ref nBrokenCount);
            }

            dtb.TLView.RebuildLocations(true);
            if (nBrokenCount > 0)
            {
                dtb.TLView.UnCollapseAll();
            }

            // With three broken bookmarks the message receives "3". With none it receives the
            // translated "No" word instead of "0".
            Core.DoWarningMessage(String.Format(CoreLoc.Translated.WarnStrBrokenBookmarks, (nBrokenCount > 0) ? nBrokenCount.ToString() : CoreLoc.Translated.StrNo));
        }

        /// <summary>
        /// Despite its name, sets or clears the node image rather than a colour, then recurses into
        /// all children. The action is tested before the destination, so a node with both broken
        /// counts once. Clearing the image on healthy nodes removes markers left by an earlier
        /// audit.
        /// </summary>
        private void SetNodeColor(TLNode tln, ref int nBrokenCount)
        {
            OutlineItem outlineItem = tln.Tag as OutlineItem;

            if ((outlineItem.Action != null) && outlineItem.Action.IsBroken)
            {
                nBrokenCount++;
                tln.Image = Resources.delete;
            }
            else if ((outlineItem.Destination != null) && outlineItem.Destination.IsBroken)
            {
                nBrokenCount++;
                tln.Image = Resources.delete;
            }
            else
            {
                tln.Image = null;
            }

            foreach (TLNode tlNode in tln.Children)
            {
                SetNodeColor(tlNode, ref nBrokenCount);
            }
        }

        /// <summary>
        /// Also wired to the scroll event, so an open rename box follows its node when columns
        /// resize or the view scrolls.
        /// </summary>
        private void TLView_OnColumnResize()
        {
            if (m_oTextBoxPhantom.Visible)
            {
                // Realign the editbox.
                nudgeTreeNodeTextBox();
            }
        }

        /// <summary>
        /// A right-click shows the context menu at the click point in tree coordinates. A left
        /// double-click calls ClearActionTimer, then opens the rename box on the clicked node and
        /// puts the caret where the user clicked.
        /// </summary>
        private void TLView_SubItemMouseDown(ATLSubItem atlSubItem, MouseEventArgs e)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            if (e.Button == MouseButtons.Right)
            {
                this.mContextMenuStrip.Show(dtb.TLView, e.X, e.Y);
            }
            else if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                dtb.ClearActionTimer();
                // The cast expects the clicked sub-item to be a TLSubItemBookmark. Its Parent is
                // the node to rename.
                DockTabBookmarks.TLSubItemBookmark tlSubItemBookmark = atlSubItem as DockTabBookmarks.TLSubItemBookmark;
                if (StartEditTreeNode(tlSubItemBookmark.Parent))
                {
                    StartCaretAtPosition(e.Location);
                }
            }
        }

        /// <summary>
        /// F2 renames the selected node. Delete checks the document and permission itself, because
        /// a key press does not pass through the disabled toolbar button.
        /// </summary>
        private void TLView_KeyDown(object oSender, KeyEventArgs oEventArgs)
        {
            if (oEventArgs.KeyCode == Keys.F2)
            {
                TLNode node = this.DockTabBookmarks.SelectedNode;
                if (node != null && StartEditTreeNode(node))
                {
                    // Bring up the inline edit box.
                    m_oTextBoxPhantom.Focus();
                }
            }
            else if (oEventArgs.KeyCode == Keys.Delete && Core.ActiveDocument != null && Core.ActiveDocument.DocSecurityFlags.CanAssembleDocument)
            {
                RemoveSelectedBookmarks();
            }
        }

        /// <summary>
        /// Public entry for renaming, also used by the context menu's Rename item. Without a
        /// selection or permission it does nothing.
        /// </summary>
        public void Rename()
        {
            TLNode node = this.DockTabBookmarks.SelectedNode;
            if (node != null && StartEditTreeNode(node))
            {
                // Bring up the inline edit box.
                m_oTextBoxPhantom.Focus();
            }
        }

        /// <summary>
        /// Return is swallowed so the single-line box does not beep, and then ends the edit. Escape
        /// ends the edit through the same StopEditingTreeNode(false) call.
        /// </summary>
        private void TextBoxPhantom_KeyDown(object oSender, KeyEventArgs oEventArgs)
        {
            if (oEventArgs.KeyCode == Keys.Return)
            {
                oEventArgs.SuppressKeyPress = true;
                if (!m_oTextBoxPhantom.Multiline)
                {
                    StopEditingTreeNode(false);
                    oEventArgs.Handled = true;
                }
            }
            else if (oEventArgs.KeyCode == Keys.Escape)
            {
                StopEditingTreeNode(false);
            }		
        }

        /// <summary>
        /// Moving focus away from the box ends the edit with bCancelled false, so clicking
        /// elsewhere keeps the typed title.
        /// </summary>
        private void TextBoxPhantom_Leave(object oSender, EventArgs oEventArgs)
        {
            StopEditingTreeNode(false);
        }

        /// <summary>
        /// Converts a tree-view point to screen coordinates, then to the box's own coordinates, and
        /// puts the caret at the nearest character. GetCharIndexFromPosition yields the last
        /// character's index when clicking past the end. For "Intro" (length 5), index 4 is moved
        /// to 5, placing the caret after the last letter. A click on that last letter also lands at
        /// the end.
        /// </summary>
        private void StartCaretAtPosition(Point oViewPoint)
        {
            Point ptTree = DockTabBookmarks.TLView.PointToScreen(oViewPoint);
            Point ptText = m_oTextBoxPhantom.PointToClient(ptTree);
            int nPos = m_oTextBoxPhantom.GetCharIndexFromPosition(ptText);
            if (nPos == m_oTextBoxPhantom.Text.Length - 1)
            {
                nPos = m_oTextBoxPhantom.Text.Length; // Handle end of string error.
            }
            m_oTextBoxPhantom.SelectionStart = nPos;		
            m_oTextBoxPhantom.Focus();
        }

        /// <summary>
        /// Opens the rename box over a node when its first sub-item is a TLSubItemBookmark and the
        /// active document allows edits. Tag is set before positioning because nudgeTreeNodeTextBox
        /// reads it. The box is filled from the item's Title but not focused; callers focus it or
        /// place the caret. Returns false and shows nothing otherwise.
        /// </summary>
        private bool StartEditTreeNode(TLNode tlNode)
        {
            DockTabBookmarks.TLSubItemBookmark tlSubItemBookmark = tlNode.GetSubItem(0) as DockTabBookmarks.TLSubItemBookmark;
            if (tlSubItemBookmark != null)
            {
                Document document = Core.ActiveDocument;
                if (document != null && document.DocSecurityFlags.CanAssembleDocument)
                {
                    m_oTextBoxPhantom.Tag = tlSubItemBookmark;
                    nudgeTreeNodeTextBox();
                    m_oTextBoxPhantom.Text = tlSubItemBookmark.OutlineItem.Title;
                    m_oTextBoxPhantom.Visible = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sizes the box to the sub-item's bounds. The Y position adds the tab's tool strip bottom:
        /// a sub-item at (20, 40) with a tool strip ending at 25 puts the box at (20, 65). Does
        /// nothing when Tag holds no sub-item.
        /// </summary>
        private void nudgeTreeNodeTextBox()
        {
            DockTabBookmarks.TLSubItemBookmark tlSubItemBookmark = m_oTextBoxPhantom.Tag as DockTabBookmarks.TLSubItemBookmark;
            if (tlSubItemBookmark != null)
            {
                Point ptEdit = tlSubItemBookmark.Location;
                m_oTextBoxPhantom.Location = new Point(ptEdit.X, ptEdit.Y + DockTabBookmarks.ToolStrip.Bottom);
                m_oTextBoxPhantom.Width = tlSubItemBookmark.Width;
                m_oTextBoxPhantom.Height = tlSubItemBookmark.Height;
            }
        }

        /// <summary>
        /// Ends an inline edit. The title is written only when the box is visible, holds a
        /// sub-item, the edit is not cancelled, and the text differs from the current title.
        /// Unchanged text opens no transaction. The reset below runs on every call, and a call made
        /// while the box is already hidden commits nothing.
        /// </summary>
        private void StopEditingTreeNode(bool bCancelled)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;

            if (m_oTextBoxPhantom.Visible)
            {
                DockTabBookmarks.TLSubItemBookmark tlSubItem = m_oTextBoxPhantom.Tag as DockTabBookmarks.TLSubItemBookmark;
                if (tlSubItem != null && !bCancelled)
                {
                    OutlineItem oi = tlSubItem.OutlineItem;
                    if (m_oTextBoxPhantom.Text != oi.Title)
                    {
                        Document document = Core.ActiveDocument;
                        try
                        {
                            document.TransactionStart(CoreLoc.Translated.StrEditBookmarkText,
                                DocTransRebuildEnum.Bookmarks, null);

                            // Both the model title and the sub-item's displayed text get the new
                            // value. The cast expects the sub-item to be a TLSubItemTextbox.
                            oi.Title = m_oTextBoxPhantom.Text;
                            ((TLSubItemTextbox)tlSubItem).Text = m_oTextBoxPhantom.Text;
                        }
                        finally
                        {
                            document.TransactionEnd();
                        }
                        
                        // The sub-item is re-initialised and layout rebuilt after the transaction,
                        // so the new title's width is measured.
                        tlSubItem.Initialize();
                        dtb.TLView.RebuildLocations(true);

                        dtb.ClearInactiveDocumentTab(document);
                        Core.RefreshDisplay();
                    }
                }
            }

            // Hiding the box and clearing Tag and Text mark that no edit is in progress, and focus
            // returns to the tree.
            m_oTextBoxPhantom.Visible = false;
            m_oTextBoxPhantom.Tag = null;
            m_oTextBoxPhantom.Text = "";
            dtb.TLView.Focus(); // Help restore focus.
        }

        /// <summary>
        /// Completes a drop. Drops from outside are handed to the dock parent first. For an
        /// internal drag, the dropped node list is read from the data and the target's DragTarget
        /// picks one of three cases: Phantom makes them the first top-level nodes, Child makes them
        /// the first children of the target, Sibling puts them right after the target. Each case
        /// moves the model items with AddSibling or AddChild, passing the clone flag, then moves
        /// the same tree nodes or builds new ones for clones. The finally resets all drag state on
        /// every path, including the early returns.
        /// </summary>
        private void TLView_DragDrop(object sender, DragEventArgs e)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            try
            {
                Document activeDocument = Core.ActiveDocument;
                if (dtb.DockParent.DragDropData(sender, e, activeDocument == null))
                {
                    // Control drop from another widget or a file.
                    return;
                }

                if (_bDragging && _oDragNode != null)
                {
                    // Get dropped nodes.
                    List<TLNode> lstNodes = null;
                    // The node list was handed to DoDragDrop in TLView_MouseMove, so it is read
                    // back from the first format. Any other payload ends the drop.
                    string[] asFormats = e.Data.GetFormats();
                    if (asFormats.Length > 0)
                    {
                        lstNodes = e.Data.GetData(asFormats[0]) as List<TLNode>;
                    }

                    if (lstNodes == null)
                    {
                        return;
                    }

                    TLNode tlNodeTarget = _oDragNode;

                    // Get the root tree nodes.
                    List<DockTabBookmarks.TLSubItemBookmark> lstTLSubItems = new List<DockTabBookmarks.TLSubItemBookmark>();
                    foreach (TLNode tlNode in lstNodes)
                    {
                        lstTLSubItems.Add(tlNode.GetSubItem(0) as DockTabBookmarks.TLSubItemBookmark);
                    }

                    DockTabBookmarks.TLSubItemBookmark tlSubItemTarget = tlNodeTarget.GetSubItem(0) as DockTabBookmarks.TLSubItemBookmark;

                    // Gather roots.
                    List<OutlineItem> lstOutlines = new List<OutlineItem>();
                    foreach (DockTabBookmarks.TLSubItemBookmark tlSubItem in lstTLSubItems)
                    {
                        lstOutlines.Add(tlSubItem.OutlineItem);
                    }
                    OutlineItem outlineItemTarget = tlSubItemTarget.OutlineItem;

                    // True when the set of top-level nodes changes. Only then is the cached
                    // Bookmarks data cleared after the transaction.
                    bool bStateModified = false;

                    // After a move the dragged nodes stay selected. In copy mode this list is
                    // replaced by the new clone nodes.
                    List<TLNode> lstNodesToSelect = new List<TLNode>();
                    lstNodesToSelect.AddRange(lstNodes);

                    // Assume lstNodes.Count > 0.
                    if (tlSubItemTarget.DragTarget != DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.None)
                    {
                        try
                        {
                            activeDocument.TransactionStart(CoreLoc.Translated.StrReorderBookmarks,
                                DocTransRebuildEnum.Bookmarks, null);

                            // Use target to make roots.
                            switch (tlSubItemTarget.DragTarget)
                            {
                                // Phantom arises only over the first top-level node, so inserting
                                // view nodes at index 0 matches the model. The loop runs
                                // backwards, and each item goes before the previous one. Dropping
                                // [A, B, C] before root R gives C, then B, then A ahead of each
                                // other, ending as A, B, C, R.
                                case DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.Phantom:
                                {
                                    OutlineItem outlineItemLast = outlineItemTarget;
                                    List<OutlineItem> newOutlineItems = new List<OutlineItem>();

                                    // Iterate in reverse to properly maintain sibling order.
                                    for (int nIndex = lstOutlines.Count - 1; nIndex >= 0; nIndex--)
                                    {
                                        outlineItemLast = outlineItemLast.AddSibling(lstOutlines[nIndex],
                                            true, _bCloneDrag);

                                        newOutlineItems.Add(outlineItemLast);
                                    }

                                    // Modified Outlines need to save
                                    bStateModified = true;

                                    if (_bCloneDrag)
                                    {
                                        // Tree changed - get the new node roots.
                                        lstNodesToSelect.Clear();

                                        foreach (OutlineItem oi in newOutlineItems)
                                        {
                                            // newOutlineItems is in reverse order [C, B, A].
                                            // Inserting each at index 0 yields A, B, C, and
                                            // reversing the selection list gives [A, B, C].
                                            TLNode cloneNode = CreateNode(oi);
                                            dtb.TLView.InsertManualNode(0, cloneNode);

                                            // Save for selecting.
                                            lstNodesToSelect.Add(cloneNode);
                                        }
                                        lstNodesToSelect.Reverse(); // Put in proper order.
                                    }
                                    else
                                    {
                                        // Rearrange the nodes to match the LOIs.
                                        for (int nIndex = lstNodes.Count - 1; nIndex >= 0; nIndex--)
                                        {
                                            TLNode tlNode = lstNodes[nIndex];
                                            if (tlNode.Parent != null)
                                            {
                                                tlNode.Parent.RemoveChild(tlNode);
                                            }
                                            else
                                            {
                                                dtb.TLView.RemoveManualNode(tlNode, false);
                                            }

                                            // Insert as roots.
                                            dtb.TLView.InsertManualNode(0, tlNode);
                                        }
                                    }
                                }
                                    break;

                                // Skipped entirely when the only dropped node is already the
                                // target's first child. In move mode the nodes leave the tree
                                // before the insert point is chosen. In copy mode the selection
                                // list is emptied so it can collect the clones.
                                case DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.Child:
                                    if ((lstNodes.Count != 1) ||
                                        (tlNodeTarget.Children.Count == 0) ||
                                        (lstNodes[0] != tlNodeTarget.Children[0]))
                                    {
                                        if (!_bCloneDrag)
                                        {
                                            foreach (TLNode tlNode in lstNodes)
                                            {
                                                if (tlNode.Parent == null)
                                                {
                                                    bStateModified = true;
                                                    dtb.TLView.RemoveManualNode(tlNode, false);
                                                }
                                                else
                                                {
                                                    tlNode.Parent.RemoveChild(tlNode);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            lstNodesToSelect.Clear();
                                        }

                                        List<OutlineItem> lstNewOutlineItems = new List<OutlineItem>();
                                        // Example with target T having children [X] and drop [A,
                                        // B, C]: nIndex stays 3 and the anchor is X. The loop puts
                                        // C, B, A each ahead of the last, giving A, B, C, X. When
                                        // T has no children, C is added as the child first and
                                        // only A and B go through the loop.
                                        int nIndex = lstOutlines.Count;
                                        OutlineItem outlineItem = null;
                                        TLNode tlNodeFirst = null;

                                        if (tlNodeTarget.ChildCount > 0)
                                        {
                                            tlNodeFirst = tlNodeTarget.Children[0];
                                        }
                                        // If not children, we will add and insert an outline at the end anyways,
                                        // and then reorder.
                                        if (tlNodeFirst == null)
                                        {
                                            // The last dropped item becomes the anchor child, and
                                            // the remaining ones are inserted before it.
                                            nIndex--;

                                            // Must add a child for reordering.
                                            outlineItem = outlineItemTarget.AddChild(lstOutlines[nIndex], _bCloneDrag);
                                            if (_bCloneDrag)
                                            {
                                                tlNodeFirst = CreateNode(outlineItem);
                                                tlNodeTarget.AddChild(tlNodeFirst);
                                                lstNodesToSelect.Add(tlNodeFirst);
                                            }
                                            else
                                            {
                                                tlNodeFirst = lstNodes[nIndex];
                                                tlNodeTarget.AddChild(tlNodeFirst);
                                            }
                                        }
                                        else
                                        {
                                            outlineItem = outlineItemTarget.First;
                                        }

                                        OutlineItem outlineItemLast = outlineItem;
                                        // Insert sibling outlines before the first outline and before the first tlNode.
                                        // WARNING: This is in reverse order.
                                        for (int i = nIndex - 1; i >= 0; i--)
                                        {
                                            outlineItemLast = outlineItemLast.AddSibling(lstOutlines[i], true, _bCloneDrag);
                                            lstNewOutlineItems.Add(outlineItemLast);
                                        }

                                        // Each clone goes to index 0 of the target, so [C, B, A]
                                        // ends as A, B, C ahead of the anchor. With an empty
                                        // target the list already holds C, so the reversed
                                        // selection is [A, B, C].
                                        if (_bCloneDrag)
                                        {
                                            // Nodes are already "inserted as siblings."
                                            foreach (OutlineItem oi in lstNewOutlineItems)
                                            {
                                                TLNode cloneNode = CreateNode(oi);
                                                tlNodeFirst.Parent.InsertChild(0, cloneNode);

                                                lstNodesToSelect.Add(cloneNode);
                                                tlNodeFirst = cloneNode;
                                            }
                                            lstNodesToSelect.Reverse();
                                        }
                                        else
                                        {
                                            // Insert sibling nodes before the first tlNode.
                                            // WARNING: This is in reverse order.
                                            for (int i = nIndex - 1; i >= 0; i--)
                                            {
                                                TLNode tln = lstNodes[i];
                                                tlNodeFirst.Parent.InsertChild(0, tln); // Insert in order.
                                                tlNodeFirst = tln;
                                            }
                                        }

                                        // Expands the target so the new children can be seen.
                                        tlNodeTarget.SetCollapse(false);
                                    }
                                    break;

                                // Returns early with no change when a single node is dropped onto
                                // the sibling just before it. In that case break leaves the switch
                                // before any model change.
                                case DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.Sibling:
                                    if (lstNodes.Count == 1 && tlNodeTarget.Parent != null)
                                    {
                                        List<TLNode> nodeSiblings = tlNodeTarget.Parent.Children;
                                        int nTargetFromLast = nodeSiblings.IndexOf(tlNodeTarget);
                                        if (nTargetFromLast < nodeSiblings.Count - 1 && lstNodes[0] == nodeSiblings[nTargetFromLast + 1])
                                        {
                                            // if this is the only selected node and it is immediately after the target, do nothing.
                                            break;
                                        }
                                    }

                                    // Same indexing as the first case, but inserting after each target each time.
                                    List<OutlineItem> outlineItems = new List<OutlineItem>();
                                    OutlineItem outlineItemLastNew = outlineItemTarget;

                                    // Runs forwards, each item after the previous one: target T
                                    // then A, B, C. It ends as T, A, B, C.
                                    for (int nIndex = 0; nIndex < lstOutlines.Count; nIndex++)
                                    {
                                        outlineItemLastNew = outlineItemLastNew.AddSibling(lstOutlines[nIndex],
                                            false, _bCloneDrag);

                                        outlineItems.Add(outlineItemLastNew);
                                    }

                                    // Top-level targets need the view's own list, and any insert
                                    // there changes the set of roots.
                                    bool bMoveRootOrClone = (tlNodeTarget.Parent == null);
                                    if (_bCloneDrag)
                                    {
                                        lstNodesToSelect.Clear();

                                        // Clones take the positions right after the target, in the
                                        // same order as the new model items.
                                        int nIndexCloneInsert = tlNodeTarget.ChildIndex + 1;
                                        foreach (OutlineItem oi in outlineItems) // Places clone in current order.
                                        {
                                            TLNode cloneNode = CreateNode(oi);
                                            if (bMoveRootOrClone)
                                            {
                                                bStateModified = true;
                                                dtb.TLView.InsertManualNode(nIndexCloneInsert++, cloneNode);
                                            }
                                            else
                                            {
                                                tlNodeTarget.Parent.InsertChild(nIndexCloneInsert++, cloneNode);
                                            }

                                            lstNodesToSelect.Add(cloneNode);
                                        }
                                    }
                                    else
                                    {
                                        // Remove siblings.
                                        foreach (TLNode tlNode in lstNodes)
                                        {
                                            if (tlNode.Parent == null)
                                            {
                                                bStateModified = true; // Root removed - tree modified.
                                                dtb.TLView.RemoveManualNode(tlNode, false);
                                            }
                                            else
                                            {
                                                tlNode.Parent.RemoveChild(tlNode);
                                            }
                                        }

                                        // Put the untouched nodes back in after.
                                        int nIndexInsert = tlNodeTarget.ChildIndex + 1;
                                        foreach (TLNode tlNode in lstNodes)
                                        {
                                            if (bMoveRootOrClone)
                                            {
                                                bStateModified = true;
                                                dtb.TLView.InsertManualNode(nIndexInsert++, tlNode);
                                            }
                                            else
                                            {
                                                tlNodeTarget.Parent.InsertChild(nIndexInsert++, tlNode);
                                            }
                                        }
                                    }

                                    break;
                            }
                        }
                        finally
                        {
                            activeDocument.TransactionEnd();
                        }

                        // The context is looked up for the dragged document, not for whichever
                        // document is active now.
                        DocumentContext dc = Core.FindDocumentContext(activeDocument);
                        if (dc != null)
                        {
                            if (bStateModified)
                            {
                                // Only root node changes need to be reflected in bookmarks.
                                dc.SetData("Bookmarks", null);
                            }
                        }

                        // Clears the insert marker. Layout is rebuilt before selecting, so the
                        // selected nodes are positioned.
                        tlSubItemTarget.DragTarget = DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.None;
                        Core.RefreshDisplay();
                        RefreshDisplay();

                        dtb.TLView.RebuildLocations(true);
                        dtb.TLView.UpdateSelectedNodes(lstNodesToSelect, true);
                    }
                }
            }
            finally
            {
                // Runs even for external drops and early returns: it ends the drag, releases the
                // tab's mouse-down state, and stops the post-paint marker and auto-scrolling.
                _bDragging = false;
                dtb.ClearMouseDown();
                _oDragNode = null;
                dtb.TLView.PostPaint = false;
                _oScrollTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Builds a tree node for an item and, recursively, for all its children by walking First
        /// and Next. Copy drops use it because the cloned model items have no tree nodes yet.
        /// </summary>
        private TLNode CreateNode(OutlineItem oi)
        {
            TLNode tlNode = new TLNode();
            tlNode.AddSubItem(new DockTabBookmarks.TLSubItemBookmark(oi));
            tlNode.Tag = oi;
            // Add children to display the proper hierarchy.
            OutlineItem oiChild = oi.First;
            while (oiChild != null)
            {
                TLNode newChildNode = CreateNode(oiChild);
                tlNode.AddChild(newChildNode);
                oiChild = oiChild.Next;
            }
            return tlNode;
        }

        /// <summary>
        /// Drags from outside are handed to the dock parent, which reports whether it took them. An
        /// internal drag shows the copy or move cursor chosen when it started.
        /// </summary>
        private void TLView_DragEnter(object sender, DragEventArgs e)
        {
            Document activeDocument = Core.ActiveDocument;

            // Ignore a drag from an unsupported widget.
            if (DockTabBookmarks.DockParent.DragEnterData(sender, e, (activeDocument == null)))
            {
                return;
            }

            if (_bDragging)
            {
                e.Effect = _bCloneDrag ? DragDropEffects.Copy : DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Clears the insert marker when the pointer leaves the tree. _oDragNode is kept, so
        /// re-entering can still compare against it.
        /// </summary>
        private void TLView_DragLeave(object sender, EventArgs e)
        {
            if (_oDragNode != null)
            {
                DockTabBookmarks.TLSubItemBookmark tlSubItemTarget = _oDragNode.GetSubItem(0) as DockTabBookmarks.TLSubItemBookmark;
                if (tlSubItemTarget.DragTarget != DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.None)
                {
                    tlSubItemTarget.DragTarget = DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.None;
                    DockTabBookmarks.TLView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Tracks the drop target while an internal drag is over the tree. It finds the node under
        /// the pointer and shifts it with newTLNodeFromPoint. It refuses drops onto a dragged node
        /// or its descendants, picks Phantom, Child or Sibling, and stores that on the target's
        /// first sub-item for painting and for TLView_DragDrop. It also drives the scroll and
        /// expand timers.
        /// </summary>
        private void TLView_DragOver(object sender, DragEventArgs e)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            if (_bDragging)
            {
                Mirilix.Utilities.GUI.TreeListView.TLView.MouseNodePositionEnum nodePos;
                Point pt = dtb.TLView.PointToClient(new Point(e.X, e.Y));
                TLNode oTLNode = dtb.TLView.FindNodeFromPoint(pt, out nodePos);
                oTLNode = newTLNodeFromPoint(oTLNode, nodePos);

                DockTabBookmarks.TLSubItemBookmark tlSubItemTarget = null;

                // Starts true, so the finally always repaints the tree, including on the early
                // returns.
                bool bInvalidate = true;
                try
                {
                    // When the target changes, the old target's marker is cleared and the expand
                    // timer stops. A new 2-second wait starts only for a collapsed new target.
                    if (_oDragNode != null && _oDragNode != oTLNode)
                    {
                        _oExpandTimer.Enabled = false;
                        tlSubItemTarget = _oDragNode.GetSubItem(0) as DockTabBookmarks.TLSubItemBookmark;
                        if (tlSubItemTarget.DragTarget != DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.None)
                        {
                            tlSubItemTarget.DragTarget = DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.None;
                            bInvalidate = true; // Actually refresh.
                        }
                    }

                    // A null target with the pointer inside the first text row means the upper
                    // half of the first node, where newTLNodeFromPoint gave its null previous
                    // node. That becomes a Phantom drop before the first root.
                    bool bRootNode = false;
                    // Show insert positions.
                    if (oTLNode == null)
                    {
                        // Is this higher up the list than the root node.
                        if (pt.Y < dtb.TLView.StandardTextHeight)
                        {
                            bRootNode = true;
                            oTLNode = dtb.TLView.Nodes[0];
                        }
                        else
                        {
                            // Insertion outside the bounds of the tree or dropping onto the background.
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                    }

                    tlSubItemTarget = oTLNode.GetSubItem(0) as DockTabBookmarks.TLSubItemBookmark;

                    // Only moves are checked: a copy may be placed under its own source.
                    if (!_bCloneDrag)
                    {
                        // NOTES: This is a check in move mode.
                        // PREVENT PARENTS FROM BECOMING CHILDREN, AND EVEN GRANDCHILDREN
                        string[] strFormats = e.Data.GetFormats();
                        if (strFormats.Length > 0)
                        {
                            List<TLNode> oTLNodeList = e.Data.GetData(strFormats[0]) as List<TLNode>;
                            if (oTLNodeList != null)
                            {
                                foreach (TLNode oTLSubNode in oTLNodeList)
                                {
                                    // Walks from the target up to the top. Example: dragging A
                                    // over A's grandchild G reaches A, so the drop is refused.
                                    TLNode oTLDTN = oTLNode;
                                    while (oTLDTN != null)
                                    {
                                        if (oTLDTN == oTLSubNode)
                                        {
                                            e.Effect = DragDropEffects.None;
                                            return;
                                        }
                                        oTLDTN = oTLDTN.Parent;
                                    }
                                }
                            }
                        }
                    }

                    _oDragNode = oTLNode;

                    DockTabBookmarks.TLSubItemBookmark.DragTargetEnum eDragTarget = DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.None;
                    // Prevent children from becoming root nodes.
                    if (bRootNode)
                    {
                        eDragTarget = DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.Phantom;
                    }
                    else if (nodePos == Mirilix.Utilities.GUI.TreeListView.TLView.MouseNodePositionEnum.DeadZone)
                    {
                        eDragTarget = DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.Sibling;
                    }
                    else
                    {
                        // A pointer right of the sub-item's left edge means Child, otherwise
                        // Sibling. With the rect starting at X = 40, a pointer at 55 gives Child
                        // and one at 30 gives Sibling.
                        Rectangle rect = tlSubItemTarget.Rectangle;
                        eDragTarget = (rect.X < pt.X) ? DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.Child : DockTabBookmarks.TLSubItemBookmark.DragTargetEnum.Sibling;
                    }

                    if (tlSubItemTarget.DragTarget != eDragTarget)
                    {
                        tlSubItemTarget.DragTarget = eDragTarget;
                        bInvalidate = true;
                    }

                    e.Effect = _bCloneDrag ? DragDropEffects.Copy : DragDropEffects.Move;
                }
                finally
                {
                    if (bInvalidate)
                    {
                        dtb.TLView.Invalidate();
                    }
                }

                // Track the mouse near the bottom or top of the window for faster auto scrolling.
                if (pt.Y < 25)
                {
                    _oScrollTimer.Enabled = true;
                    // Speed grows as the pointer nears the edge. With a top gap y = 5 and
                    // SmallChange 20, (20 / 25) × -20 = -16, times 3 gives -48 per tick.
                    _nScrollIncrement = (int)(((25 - pt.Y) / 25f) * -dtb.TLView.VScrollBar.SmallChange) * 3;
                }
                else if (dtb.TLView.Height - pt.Y < 25)
                {
                    _oScrollTimer.Enabled = true;
                    // Same rule at the bottom. With Height 300 and y = 290, the gap is 10, so (15
                    // / 25) × 20 = 12, times 3 gives 36 per tick.
                    _nScrollIncrement = (int)(((25 - (dtb.TLView.Height - pt.Y)) / 25f) * dtb.TLView.VScrollBar.SmallChange) * 3;
                }
                else
                {
                    _oScrollTimer.Enabled = false;
                }

                // Starts the 2-second expand countdown for a collapsed target. It is not restarted
                // while already running.
                if (_oDragNode != null && _oDragNode.Collapsed && !_oExpandTimer.Enabled)
                {
                    _oExpandTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Scrolls by _nScrollIncrement per tick. VScrollOffset is stored negated, so it is flipped
        /// to a scroll-bar value, clamped to between Minimum and Maximum minus LargeChange, and
        /// written back negated. Reaching either limit stops the timer. Example: VScrollOffset -100
        /// and increment -48 give 52. Nothing moves when the scroll bar is hidden.
        /// </summary>
        private void _oScrollTimer_Tick(object sender, EventArgs e)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            int offset = -dtb.TLView.VScrollOffset;

            offset += _nScrollIncrement;

            ScrollBar scrollBar = dtb.TLView.VScrollBar;

            if (offset < scrollBar.Minimum)
            {
                offset = scrollBar.Minimum;
                _oScrollTimer.Enabled = false;
            }
            else if (offset > (scrollBar.Maximum - scrollBar.LargeChange))
            {
                offset = (scrollBar.Maximum - scrollBar.LargeChange);
                _oScrollTimer.Enabled = false;
            }

            if (scrollBar.Visible)
            {
                scrollBar.Value = offset;
                dtb.TLView.VScrollOffset = -offset;
            }
        }

        /// <summary>
        /// This computes the parent for the insert position, but leaves the TLNode intact for nearest insert.
        /// Used in dragover event.
        /// </summary>
        private TLNode newTLNodeFromPoint(TLNode oTLNode, Mirilix.Utilities.GUI.TreeListView.TLView.MouseNodePositionEnum nodePos)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            // The dead zone targets the last top-level node, and TLView_DragOver then uses
            // Sibling, so the drop goes after the last root. With an empty tree there is no
            // target.
            if (nodePos == Mirilix.Utilities.GUI.TreeListView.TLView.MouseNodePositionEnum.DeadZone)
            {
                int nNodeCount = dtb.TLView.Nodes.Count;
                if (nNodeCount == 0)
                {
                    return null;
                }
                return dtb.TLView.Nodes[nNodeCount - 1];
            }
            else
            {
                if (oTLNode == null)
                {
                    return null;
                }
                switch (nodePos)
                {
                    // This returns the previous node as the insertion target instead.
                    case Mirilix.Utilities.GUI.TreeListView.TLView.MouseNodePositionEnum.FirstHalf:
                        return oTLNode.PrevNode;
                    case Mirilix.Utilities.GUI.TreeListView.TLView.MouseNodePositionEnum.LastHalf:
                        return oTLNode;
                    // Any other position yields no target, which TLView_DragOver treats as outside
                    // the tree unless it is within the first text row.
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Left empty, so the default drag cursors are used.
        /// </summary>
        private void TLView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
        }

        /// <summary>
        /// A fresh single click clears a drag flag that may have been left set.
        /// </summary>
        private void TLView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Clicks == 1)
            {
                // Unexpected behaviour due to not receiving LeftMouseUp event.
                _bDragging = false;
            }
        }

        /// <summary>
        /// Starts an internal drag once the pointer moves more than 8 px on either axis from the
        /// press point while the tab reports a pressed button. Example: press at (100, 50), move to
        /// (105, 59); dy = 9, so the drag starts. It needs a document with edit permission and a
        /// node under the press point. Only the topmost selected nodes are dragged, and each must
        /// have a uniformly selected subtree and the same parent as the pressed node; otherwise no
        /// drag starts.
        /// </summary>
        private void TLView_MouseMove(object sender, MouseEventArgs e)
        {
            DockTabBookmarks dtb = this.DockTabBookmarks;
            if (dtb.IsMouseDown)
            {
                // If the mouse moved to far away while dragging, then initiate the event.
                if (Math.Abs(e.X - dtb.MouseDownPoint.X) > 8 ||
                    Math.Abs(e.Y - dtb.MouseDownPoint.Y) > 8)
                {
                    if (!_bDragging)
                    {
                        Document document = Core.ActiveDocument;
                        if (document == null)
                        {
                            return;
                        }
                        else if (!document.DocSecurityFlags.CanAssembleDocument)
                        {
                            return;
                        }

                        Mirilix.Utilities.GUI.TreeListView.TLView.MouseNodePositionEnum eMousePos;
                        TLNode tlNode = dtb.TLView.FindNodeFromPoint(dtb.MouseDownPoint, out eMousePos);
                        if (tlNode != null)
                        {
                            // Hash set for fast parent lookups while scanning the selection.
                            HashSet<TLNode> hashSelectedNodes = new HashSet<TLNode>(dtb.TLView.SelectedNodes);

                            List<TLNode> lstNodesToSelect = new List<TLNode>();
                            // Constrain drag selection to same-parent nodes.
                            bool bCompleteForest = true;
                            TLNode tlParent = tlNode.Parent;
                            foreach (TLNode node in dtb.TLView.SelectedNodes)
                            {
                                // A tree with promoted children is considered a parent for drag selection.
                                if (node.Parent == null || !hashSelectedNodes.Contains(node.Parent))
                                {
                                    if (!bFindChildrenNotInSelection(node, hashSelectedNodes))
                                    {
                                        bCompleteForest = false;
                                        break;
                                    }

                                    if (node.Parent != tlParent)
                                    {
                                        bCompleteForest = false;
                                        break;
                                    }
                                    lstNodesToSelect.Add(node);
                                }
                            }
                            if (!bCompleteForest)
                            {
                                return;
                            }

                            // Keep on starting the drag until the mouse-up happens.
                            if (tlNode != null && !_bDragging)
                            {
                                _oDragNode = null;
                                _bDragging = true;
                                dtb.TLView.PostPaint = true;

                                _bCloneDrag = dtb.TLView.CTRLDown;
                                // DoDragDrop blocks until the drop or cancel finishes, so
                                // _bDragging stays true for the whole drag. The list of top nodes
                                // is the payload TLView_DragDrop reads back.
                                dtb.TLView.DoDragDrop(lstNodesToSelect,
                                    _bCloneDrag ? DragDropEffects.Copy : DragDropEffects.Move);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true iff the nodes are all not in the hashset or they are all in the hashset (not promoting or demoting.
        /// This can be used to search for overlapped selection nodes.
        /// </summary>
        private bool bFindChildrenNotInSelection(TLNode tlNode, HashSet<TLNode> hashSelectedNodes)
        {
            // The null value lets the first node with children decide whether descendants must be
            // all selected or all unselected. Every deeper level must then match that choice.
            bool? bAllOrNoChildrenSelected = null;
            return bFindChildrenNotInSelection(tlNode, hashSelectedNodes, ref bAllOrNoChildrenSelected);
        }
        /// <summary>
        /// Example: P with children X (selected) and Y (not) fails at P. P with both children
        /// selected, while X's own children are unselected, sets true at P and then fails at X.
        /// </summary>
        private bool bFindChildrenNotInSelection(TLNode tlNode, HashSet<TLNode> hashSelectedNodes, ref bool? bAllOrNoChildrenSelected)
        {
            if (tlNode.ChildCount == 0)
            {
                return true;
            }

            // If some are selected but some are not, it does not pass.
            bool bAnyNotInSelection = true;
            bool bAnyInSelection = true;
            foreach (TLNode child in tlNode.Children)
            {
                if (hashSelectedNodes.Contains(child))
                {
                    bAnyNotInSelection = false;
                }
                else
                {
                    bAnyInSelection = false;
                }
            }
            if (!bAnyNotInSelection && !bAnyInSelection)
            {
                return false;
            }
            // The first level with children records its choice, and any later level that differs
            // fails the check.
            if (!bAllOrNoChildrenSelected.HasValue)
            {
                bAllOrNoChildrenSelected = bAnyInSelection;
            }
            else if (bAllOrNoChildrenSelected.Value != bAnyInSelection)
            {
                return false;
            }

            // Recursive case
            foreach (TLNode child in tlNode.Children)
            {
                if (!bFindChildrenNotInSelection(child, hashSelectedNodes, ref bAllOrNoChildrenSelected))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// One-shot: the timer disables itself, then expands the target if it is still collapsed.
        /// TLView_DragOver restarts it for the next collapsed target.
        /// </summary>
        private void _oExpandTimer_Tick(object sender, EventArgs e)
        {
            _oExpandTimer.Enabled = false;
            if (_oDragNode != null && _oDragNode.Collapsed)
            {
                _oDragNode.Collapsed = false;
            }
        }

        #region Context menu events

        /// <summary>
        /// Clicking the main part of the split button adds after the selection, the same as the Add
        /// After item.
        /// </summary>
        private void AddBookmarkToolStripSplitButton_ButtonClick(object sender, EventArgs e)
        {
            AddBookmarkBefore(false);
        }

        /// <summary>
        /// Add Before from either the toolbar drop-down or the context sub-menu.
        /// </summary>
        private void AddBeforeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddBookmarkBefore(true);
        }

        private void AddAfterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddBookmarkBefore(false);
        }

        private void AddChildToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddBookmarkAsChild();
        }

        private void AdvancedRename_Click(object sender, EventArgs e)
        {
            this.Rename();
        }

        #endregion
    }
}
