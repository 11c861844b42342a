/*
 * Shows a PDF document's outline as a bookmark tree in a dock tab and lets the user navigate, add,
 * delete, rename, restyle, retarget and drag bookmarks. Each tree node holds its OutlineItem in
 * Tag and shows it through a TLSubItemBookmark at sub-item index 0. Edits change the OutlineItem
 * inside a document transaction, then mirror the change on the tree nodes and call
 * RebuildLocations. Built node lists are cached per document tab under the "Bookmarks" data key
 * together with a scroll offset; the cache is dropped whenever top-level nodes change, and
 * RebuildOutline reloads from the document catalog when no cache exists. The mouse handlers share
 * flags and timers: a small click arms a 100 ms navigation timer, while moving more than 8 pixels
 * starts a drag that DragOver and DragDrop resolve into a Phantom, Child or Sibling drop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Redline.Dialogs.Bookmarks;
using DradeZa;
using DradeZa.Actions;
using Mirilix.Redline.Misc.Commands;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.Dock;
using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Redline.DockTabs
{
	/// <summary>
	/// Dock tab control that hosts the bookmark tree, toolbar, context menu and in-place rename
	/// box; it subscribes to document and tab events in Initialize and keeps its drag and timer
	/// state in the fields below.
	/// </summary>
	public class DockTabBookmarks : DockTab
	{
		#region Fields

		/// <summary>
		/// Static so TLSubItemBookmark can pick a font by outline flags; each constructor call
		/// replaces all four with fonts derived from the tree view's font, so every sub item uses
		/// the latest set.
		/// </summary>
		internal static Font m_fntRegular;
		internal static Font m_fntBold;
		internal static Font m_fntItalic;
		internal static Font m_fntBoldItalic;

		/// <summary>
		/// Delays click navigation by 100 ms; a double click turns it off before it fires, so
		/// renaming starts without the view jumping to the bookmark.
		/// </summary>
		Timer m_oToolTipTimer;

		/// <summary>
		/// Set on a single-click mouse down and means a drag may start once the pointer moves more
		/// than 8 pixels; cleared on mouse up and after a drop.
		/// </summary>
		bool m_bDoPreDragDrop;
		/// <summary>
		/// True while a drag started by this tab is running; DragEnter, DragOver and DragDrop only
		/// treat the drag as a bookmark move or copy when it is set.
		/// </summary>
		bool m_bDoDragDrop;
		/// <summary>
		/// Mouse-down point in tree view client coordinates, used both for the 8 pixel threshold
		/// and to find the node being dragged.
		/// </summary>
		Point m_pntMouseDown;
		/// <summary>
		/// Node whose sub item currently shows a drop marker; its DragTarget decides where DragDrop
		/// puts the dragged node.
		/// </summary>
		TLNode m_oLastDragOver;
		/// <summary>
		/// Taken from the tree view's CTRLDown when a drag starts; when true the dragged subtree is
		/// copied instead of moved.
		/// </summary>
		bool m_bIsShiftCopy;

		/// <summary>
		/// Expands a collapsed node after it has been hovered for 2 seconds during a drag.
		/// </summary>
		Timer m_oDelayedUpdateNodeTimer;
		/// <summary>
		/// Scrolls the tree every 50 ms by m_iScrollSpeed while the drag pointer is within 25
		/// pixels of the top or bottom edge.
		/// </summary>
		Timer m_oDelayedScrollTimer;
		/// <summary>
		/// Signed pixel step per scroll tick; negative values scroll up, positive values scroll
		/// down.
		/// </summary>
		int m_iScrollSpeed;

		/// <summary>
		/// Set only while EditAction cancels its transaction; RebuildOutline(Document) does nothing
		/// while it is true.
		/// </summary>
		bool m_bNoBookmarkReference;
		/// <summary>
		/// Set by SelectNode around a programmatic selection so OnSelectedNodesChanged neither arms
		/// the navigation timer nor touches the buttons.
		/// </summary>
		bool m_bSuppressOnPageChangeHandling;
		/// <summary>
		/// Set while EditAction runs so a document tab switch during it doesn't rebuild the tree or
		/// the button state.
		/// </summary>
		bool m_bPreventDocumentTabSwitchHandling;

		#endregion // Fields

		#region Constructors

		public DockTabBookmarks()
		{
			// Must run first, because the rest of the constructor configures controls that it
			// creates.
			InitializeComponent();
			this.m_oDockTabHeader.Image = Resources.Bookmark_16;

			// The bold and italic fonts are built from the regular font, so it has to be read from
			// the tree view before they are created.
			m_fntRegular = m_oTreeView.Font;
			m_fntBold = new Font(m_fntRegular, FontStyle.Bold);
			m_fntItalic = new Font(m_fntRegular, FontStyle.Italic);
			m_fntBoldItalic = new Font(m_fntRegular, FontStyle.Bold | FontStyle.Italic);

			m_oToolTipTimer = new Timer();
			m_oToolTipTimer.Interval = 100;
			m_oToolTipTimer.Tick += new EventHandler(m_oToolTipTimer_Tick);
			m_oToolTipTimer.Enabled = false;

			m_bDoPreDragDrop = false;
			m_bDoDragDrop = false;
			m_pntMouseDown = Point.Empty;
			m_oLastDragOver = null;
			m_bIsShiftCopy = false;

			m_oDelayedUpdateNodeTimer = new Timer();
			m_oDelayedUpdateNodeTimer.Interval = 2000;
			m_oDelayedUpdateNodeTimer.Tick += new EventHandler(m_oDelayedUpdateNodeTimer_Tick);
			m_oDelayedUpdateNodeTimer.Enabled = false;

			m_oDelayedScrollTimer = new Timer();
			m_oDelayedScrollTimer.Interval = 50;
			m_oDelayedScrollTimer.Tick += new EventHandler(m_oDelayedScrollTimer_Tick);
			m_oDelayedScrollTimer.Enabled = false;

			m_iScrollSpeed = 0;

			this.toolStripBookmarks.Renderer = ColorUtil.BB_RENDERER_TOOLBAR; // Custom renderer with no 3D effect border
			this.toolStripBookmarks.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

			this.contextMenuStripBookmark.Renderer = ColorUtil.BB_RENDERER; // Custom renderer with blue highlights
			
			ColorUtil.UpdateSplitButton(this.toolStripSplitButtonAdd);
			ColorUtil.UpdateContextMenu(this.contextMenuStripBookmark);
			
			// Embedded text box for renaming nodes directly in the tree view (hidden until needed)
			this.m_tbxPhantom.Visible = false;
			
			// The wheel handler returns a bool that tells the tree view whether to scroll itself;
			// see m_oTreeView_OnMouseWheel.
			this.m_oTreeView.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(m_oTreeView_OnMouseWheel);
			this.m_oTreeView.OnKeyDownExtra += new System.Windows.Forms.KeyEventHandler(m_oTreeView_KeyDownExtra);
			this.m_oTreeView.OnKeyUpExtra += new System.Windows.Forms.KeyEventHandler(m_oTreeView_KeyUpExtra);

			this.m_oTreeView.GroupStyle = TLView.GroupStyleEnum.NoLabel;
			this.m_oTreeView.AllowTreeSelection = false;

			this.m_oTreeView.ShowHeader = false;
			// The only column, with its header hidden; every node puts its TLSubItemBookmark here,
			// which is why the rest of the class reads GetSubItem(0).
			this.m_oTreeView.AddColumn(new TLColumn("Bookmark", 200, true, false));
			this.m_oTreeView.ActiveColumnIndex = 0;

			this.m_oTreeView.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;

		}

		#endregion // Constructors

		#region Properties

		public override string Key
		{
			get { return "Bookmarks"; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// The base stores the Redline first; subscribing here keeps colors and icons in step with
		/// later theme changes.
		/// </summary>
		public override void SetRedline(Redline pRedline)
		{
			base.SetRedline(pRedline);
			pRedline.OnColorUpdate += new Redline.RedlineHandler(pRedline_OnColorUpdate);
			return;
		}

		/// <summary>
		/// Reapplies the theme colors and switches each toolbar and menu icon between the default
		/// and alternate sets; the add, action and properties commands set their menu item and
		/// button from one shared image.
		/// </summary>
		void pRedline_OnColorUpdate()
		{
			this.m_oTreeView.BackColor = ColorUtil.BB_COLOR_TABLE.Neutral;
			ColorUtil.UpdateSplitButton(this.toolStripSplitButtonAdd);
			ColorUtil.UpdateContextMenu(this.contextMenuStripBookmark);
			
			this.toolStripBookmarks.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			
			this.m_oDockTabHeader.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.Bookmark_alt_16 : Resources.Bookmark_16;
			this.toolStripButtonExpandAll.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.ExpandAll_alt_20 : Resources.ExpandAll_20;
			this.toolStripButtonCollapseAll.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.CollapseAll_alt_20 : Resources.CollapseAll_20;
			this.toolStripButtonSaveCollapseState.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.Save_Document_alt_16 : Resources.Save_Document_16;
			this.cmAddToolStripMenuItem.Image = this.toolStripSplitButtonAdd.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.GenericPlus_alt_20 : Resources.GenericPlus_20;
			this.toolStripButtonDelete.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.Trash_Can_alt_20 : Resources.Trash_Can_20;
			this.actionToolStripMenuItem.Image = this.toolStripButtonAction.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.Action_alt_20 : Resources.Risk_16x16;
			this.propertiesToolStripMenuItem.Image = this.toolStripButtonProperties.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.propertiesMenu4_alt_16 : Resources.propertiesMenu4_20;
			this.toolStripButtonIdentifyBrokenBookmarks.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources._16_Lookup_Function_alt : Resources._16_Lookup_Function;
		}

		/// <summary>
		/// Disposes the designer components container before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabBookmarks));
			this.toolStripBookmarks = new ColorUtil.MirilixToolStrip();
			this.toolStripButtonExpandAll = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonCollapseAll = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSaveCollapseState = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSplitButtonAdd = new System.Windows.Forms.ToolStripSplitButton();
			this.addBeforeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addAfterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addChildToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonAction = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonProperties = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonIdentifyBrokenBookmarks = new System.Windows.Forms.ToolStripButton();
			this.contextMenuStripBookmark = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.goToBookmarkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.cmAddToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cmAddBeforeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cmAddAfterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cmAddChildToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemSep2 = new System.Windows.Forms.ToolStripSeparator();
			this.actionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_oTreeView = new Mirilix.Utilities.GUI.TreeListView.TLView();
			this.m_tbxPhantom = new Mirilix.Redline.DockTabs.Bookmarks.TextBoxBookmark();
			this.toolStripBookmarks.SuspendLayout();
			this.contextMenuStripBookmark.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oDockTabHeader
			// 
			resources.ApplyResources(this.m_oDockTabHeader, "m_oDockTabHeader");
			// 
			// toolStripBookmarks
			// 
			this.toolStripBookmarks.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripBookmarks.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStripBookmarks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonExpandAll,
            this.toolStripButtonCollapseAll,
            this.toolStripButtonSaveCollapseState,
            this.toolStripSeparator2,
            this.toolStripSplitButtonAdd,
            this.toolStripButtonDelete,
            this.toolStripSeparator1,
            this.toolStripButtonAction,
            this.toolStripButtonProperties,
            this.toolStripSeparator3,
            this.toolStripButtonIdentifyBrokenBookmarks});
			resources.ApplyResources(this.toolStripBookmarks, "toolStripBookmarks");
			this.toolStripBookmarks.Name = "toolStripBookmarks";
			// 
			// toolStripButtonExpandAll
			// 
			this.toolStripButtonExpandAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonExpandAll.Image = global::Mirilix.Redline.Properties.Resources.ExpandAll_20;
			resources.ApplyResources(this.toolStripButtonExpandAll, "toolStripButtonExpandAll");
			this.toolStripButtonExpandAll.Name = "toolStripButtonExpandAll";
			this.toolStripButtonExpandAll.Click += new System.EventHandler(this.toolStripButtonExpandAll_Click);
			// 
			// toolStripButtonCollapseAll
			// 
			this.toolStripButtonCollapseAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonCollapseAll.Image = global::Mirilix.Redline.Properties.Resources.CollapseAll_20;
			resources.ApplyResources(this.toolStripButtonCollapseAll, "toolStripButtonCollapseAll");
			this.toolStripButtonCollapseAll.Name = "toolStripButtonCollapseAll";
			this.toolStripButtonCollapseAll.Click += new System.EventHandler(this.toolStripButtonCollapseAll_Click);
			// 
			// toolStripButtonSaveCollapseState
			// 
			this.toolStripButtonSaveCollapseState.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonSaveCollapseState.Image = global::Mirilix.Redline.Properties.Resources.Save_Document_16;
			resources.ApplyResources(this.toolStripButtonSaveCollapseState, "toolStripButtonSaveCollapseState");
			this.toolStripButtonSaveCollapseState.Name = "toolStripButtonSaveCollapseState";
			this.toolStripButtonSaveCollapseState.Click += new System.EventHandler(this.toolStripButtonSaveCollapseState_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// toolStripSplitButtonAdd
			// 
			this.toolStripSplitButtonAdd.AutoToolTip = false;
			this.toolStripSplitButtonAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripSplitButtonAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addBeforeToolStripMenuItem,
            this.addAfterToolStripMenuItem,
            this.addChildToolStripMenuItem});
			this.toolStripSplitButtonAdd.Image = global::Mirilix.Redline.Properties.Resources.GenericPlus_20;
			resources.ApplyResources(this.toolStripSplitButtonAdd, "toolStripSplitButtonAdd");
			this.toolStripSplitButtonAdd.Name = "toolStripSplitButtonAdd";
			this.toolStripSplitButtonAdd.ButtonClick += new System.EventHandler(this.toolStripSplitButtonAdd_ButtonClick);
			// 
			// addBeforeToolStripMenuItem
			// 
			this.addBeforeToolStripMenuItem.Name = "addBeforeToolStripMenuItem";
			resources.ApplyResources(this.addBeforeToolStripMenuItem, "addBeforeToolStripMenuItem");
			this.addBeforeToolStripMenuItem.Click += new System.EventHandler(this.addBeforeToolStripMenuItem_Click);
			// 
			// addAfterToolStripMenuItem
			// 
			this.addAfterToolStripMenuItem.Name = "addAfterToolStripMenuItem";
			resources.ApplyResources(this.addAfterToolStripMenuItem, "addAfterToolStripMenuItem");
			this.addAfterToolStripMenuItem.Click += new System.EventHandler(this.addAfterToolStripMenuItem_Click);
			// 
			// addChildToolStripMenuItem
			// 
			this.addChildToolStripMenuItem.Name = "addChildToolStripMenuItem";
			resources.ApplyResources(this.addChildToolStripMenuItem, "addChildToolStripMenuItem");
			this.addChildToolStripMenuItem.Click += new System.EventHandler(this.addChildToolStripMenuItem_Click);
			// 
			// toolStripButtonDelete
			// 
			this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonDelete.Image = global::Mirilix.Redline.Properties.Resources.Trash_Can_20;
			resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripButtonAction
			// 
			this.toolStripButtonAction.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonAction.Image = global::Mirilix.Redline.Properties.Resources.Risk_16x16;
			resources.ApplyResources(this.toolStripButtonAction, "toolStripButtonAction");
			this.toolStripButtonAction.Name = "toolStripButtonAction";
			this.toolStripButtonAction.Click += new System.EventHandler(this.toolStripButtonAction_Click);
			// 
			// toolStripButtonProperties
			// 
			this.toolStripButtonProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonProperties.Image = global::Mirilix.Redline.Properties.Resources.propertiesMenu4_20;
			resources.ApplyResources(this.toolStripButtonProperties, "toolStripButtonProperties");
			this.toolStripButtonProperties.Name = "toolStripButtonProperties";
			this.toolStripButtonProperties.Click += new System.EventHandler(this.toolStripButtonProperties_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// toolStripButtonIdentifyBrokenBookmarks
			// 
			this.toolStripButtonIdentifyBrokenBookmarks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonIdentifyBrokenBookmarks.Image = global::Mirilix.Redline.Properties.Resources._16_Lookup_Function;
			resources.ApplyResources(this.toolStripButtonIdentifyBrokenBookmarks, "toolStripButtonIdentifyBrokenBookmarks");
			this.toolStripButtonIdentifyBrokenBookmarks.Name = "toolStripButtonIdentifyBrokenBookmarks";
			this.toolStripButtonIdentifyBrokenBookmarks.Click += new System.EventHandler(this.toolStripButtonIdentifyBrokenBookmarks_Click);
			// 
			// contextMenuStripBookmark
			// 
			this.contextMenuStripBookmark.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.contextMenuStripBookmark.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.goToBookmarkToolStripMenuItem,
            this.toolStripMenuItemSep1,
            this.cmAddToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.toolStripMenuItemSep2,
            this.actionToolStripMenuItem,
            this.propertiesToolStripMenuItem});
			this.contextMenuStripBookmark.Name = "contextMenuStripBookmark";
			resources.ApplyResources(this.contextMenuStripBookmark, "contextMenuStripBookmark");
			// 
			// goToBookmarkToolStripMenuItem
			// 
			this.goToBookmarkToolStripMenuItem.Name = "goToBookmarkToolStripMenuItem";
			resources.ApplyResources(this.goToBookmarkToolStripMenuItem, "goToBookmarkToolStripMenuItem");
			this.goToBookmarkToolStripMenuItem.Click += new System.EventHandler(this.goToBookmarkToolStripMenuItem_Click);
			// 
			// toolStripMenuItemSep1
			// 
			this.toolStripMenuItemSep1.Name = "toolStripMenuItemSep1";
			resources.ApplyResources(this.toolStripMenuItemSep1, "toolStripMenuItemSep1");
			// 
			// cmAddToolStripMenuItem
			// 
			this.cmAddToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmAddBeforeToolStripMenuItem,
            this.cmAddAfterToolStripMenuItem,
            this.cmAddChildToolStripMenuItem});
			this.cmAddToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.GenericPlus_20;
			this.cmAddToolStripMenuItem.Name = "cmAddToolStripMenuItem";
			resources.ApplyResources(this.cmAddToolStripMenuItem, "cmAddToolStripMenuItem");
			// 
			// cmAddBeforeToolStripMenuItem
			// 
			this.cmAddBeforeToolStripMenuItem.Name = "cmAddBeforeToolStripMenuItem";
			resources.ApplyResources(this.cmAddBeforeToolStripMenuItem, "cmAddBeforeToolStripMenuItem");
			this.cmAddBeforeToolStripMenuItem.Click += new System.EventHandler(this.cmAddBeforeToolStripMenuItem_Click);
			// 
			// cmAddAfterToolStripMenuItem
			// 
			this.cmAddAfterToolStripMenuItem.Name = "cmAddAfterToolStripMenuItem";
			resources.ApplyResources(this.cmAddAfterToolStripMenuItem, "cmAddAfterToolStripMenuItem");
			this.cmAddAfterToolStripMenuItem.Click += new System.EventHandler(this.cmAddAfterToolStripMenuItem_Click);
			// 
			// cmAddChildToolStripMenuItem
			// 
			this.cmAddChildToolStripMenuItem.Name = "cmAddChildToolStripMenuItem";
			resources.ApplyResources(this.cmAddChildToolStripMenuItem, "cmAddChildToolStripMenuItem");
			this.cmAddChildToolStripMenuItem.Click += new System.EventHandler(this.cmAddChildToolStripMenuItem_Click);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.bookmarkAll_16;
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// renameToolStripMenuItem
			// 
			this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
			resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
			this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
			// 
			// toolStripMenuItemSep2
			// 
			this.toolStripMenuItemSep2.Name = "toolStripMenuItemSep2";
			resources.ApplyResources(this.toolStripMenuItemSep2, "toolStripMenuItemSep2");
			// 
			// actionToolStripMenuItem
			// 
			this.actionToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.Risk_16x16;
			this.actionToolStripMenuItem.Name = "actionToolStripMenuItem";
			resources.ApplyResources(this.actionToolStripMenuItem, "actionToolStripMenuItem");
			this.actionToolStripMenuItem.Click += new System.EventHandler(this.actionToolStripMenuItem_Click);
			// 
			// propertiesToolStripMenuItem
			// 
			this.propertiesToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.propertiesMenu4_20;
			this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
			resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
			this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
			// 
			// m_oTreeView
			// 
			this.m_oTreeView.AllowDrop = true;
			this.m_oTreeView.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.m_oTreeView, "tlView");
			this.m_oTreeView.Name = "tlView";
			this.m_oTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_oTreeView_DragDrop);
			this.m_oTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.m_oTreeView_DragEnter);
			this.m_oTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.m_oTreeView_DragOver);
			this.m_oTreeView.DragLeave += new System.EventHandler(this.m_oTreeView_DragLeave);
			this.m_oTreeView.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.m_oTreeView_GiveFeedback);
			this.m_oTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_oTreeView_MouseDown);
			this.m_oTreeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_oTreeView_MouseUp);
			this.m_oTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_oTreeView_MouseMove);
			// 
			// m_tbxPhantom
			// 
			resources.ApplyResources(this.m_tbxPhantom, "textBoxPhantom");
			this.m_tbxPhantom.Name = "textBoxPhantom";
			this.m_tbxPhantom.KeyDown += new KeyEventHandler(m_tbxPhantom_KeyDown);
			this.m_tbxPhantom.Leave += new EventHandler(m_tbxPhantom_Leave);
			// 
			// DockTabBookmarks
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_tbxPhantom);
			this.Controls.Add(this.m_oTreeView);
			this.Controls.Add(this.toolStripBookmarks);
			this.Name = "DockTabBookmarks";
			this.toolStripBookmarks.ResumeLayout(false);
			this.toolStripBookmarks.PerformLayout();
			this.contextMenuStripBookmark.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Container for designer components such as the context menu, disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private ColorUtil.MirilixToolStrip toolStripBookmarks;
		private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
		private System.Windows.Forms.ToolStripButton toolStripButtonProperties;
		private System.Windows.Forms.ToolStripButton toolStripButtonAction;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem goToBookmarkToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItemSep1;
		private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItemSep2;
		private System.Windows.Forms.ToolStripMenuItem actionToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
		private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonAdd;
		private System.Windows.Forms.ToolStripMenuItem addAfterToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addBeforeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addChildToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cmAddToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cmAddBeforeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cmAddAfterToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cmAddChildToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripBookmark;
		/// <summary>
		/// In-place rename box; its Tag holds the TLSubItemBookmark being renamed while it is
		/// visible.
		/// </summary>
		private Mirilix.Redline.DockTabs.Bookmarks.TextBoxBookmark m_tbxPhantom;
		private Mirilix.Utilities.GUI.TreeListView.TLView m_oTreeView;
		private System.Windows.Forms.ToolStripButton toolStripButtonExpandAll;
		private System.Windows.Forms.ToolStripButton toolStripButtonCollapseAll;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton toolStripButtonSaveCollapseState;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton toolStripButtonIdentifyBrokenBookmarks;

		#endregion

		public override Keys KeyboardShortcut
		{
			// Reports Alt+B as this tab's keyboard shortcut.
			get { return (Keys)Keys.B | Keys.Alt; }
		}

		#region Invalidate/Refresh/Update/Redraw

		bool m_oTreeView_OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Maps the event location from tree view client coordinates to this control's client
			// area through screen coordinates, so the test below covers the whole tab including
			// the toolbar.
			Point pntScreen = m_oTreeView.PointToScreen(e.Location);
			pntScreen = this.PointToClient(pntScreen);
			if (this.ClientRectangle.Contains(pntScreen)) // Mouse wheel was over Bookmarks dock tab, give TLView first crack at it
				return true;

			// The wheel turned outside this tab, so the active document viewer scrolls instead and
			// the tree view is told not to.
			m_oRedline.GetActiveViewer().MouseWheel(m_oTreeView, e);
			return false;
		}

		/// <summary>
		/// Receives wheel events raised on other controls and scrolls the tree with them.
		/// </summary>
		protected internal override void OnMouseWheel(object sender, MouseEventArgs e)
		{
			
			Control oSender = sender as Control;
			if (oSender != null)
			{
				// Converts the location from the sender's client coordinates into the tree view's;
				// when the sender isn't a Control, the original location is passed on unchanged.
				Point pntScreen = oSender.PointToScreen(e.Location);
				Point pntNew = m_oTreeView.PointToClient(pntScreen);
				e = new MouseEventArgs(e.Button, e.Clicks, pntNew.X, pntNew.Y, e.Delta);
			}
			
			m_oTreeView.DoMouseWheel(m_oTreeView, e);
			return;
			
		}

		///<summary>
		///Helper function to do proper keyboard handling within the tree view
		///</summary>
		void m_oTreeView_KeyDownExtra(object sender, KeyEventArgs e)
		{
			// Calls the base handler directly because this class overrides OnKeyDown with an empty
			// body; key presses in the tree view reach the DockTab base only through this route.
			base.OnKeyDown(sender, e);
		}

		void m_oTreeView_KeyUpExtra(object sender, KeyEventArgs e)
		{
			base.OnKeyUp(sender, e);
		}

		/// <summary>
		/// Empty overrides stop the base key handling for events raised on the tab itself; tree
		/// view keys still reach the base through the Extra handlers above.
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

		#endregion // Invalidate/Refresh/Update/Redraw

		/// <summary>
		/// Needs m_oRedline to be set, since every subscription here goes through it, and ends by
		/// setting the initial button state.
		/// </summary>
		protected override void Initialize()
		{
			m_oRedline.OnDocumentTabPageSwitch += new Redline.DocumentTabHandler(m_oRedline_OnDocumentTabChange);
			m_oRedline.OnBeforeDocumentTabSwitch += new Redline.DocumentTabHandler2(m_oRedline_OnBeforeDocumentTabChange);
			m_oRedline.OnDocumentTabSwitch += new Redline.DocumentTabHandler(m_oRedline_OnDocumentTabChanged);
			m_oRedline.OnBeforeDocumentTabClose += new Redline.DocumentTabHandler(m_oRedline_OnBeforeDocumentTabClose);
			m_oRedline.Documents.OnDocSaved += new DradeZa.Documents.DocumentHandler(Documents_OnDocSaved);
			m_oRedline.Documents.OnDocRebuild += new DradeZa.Documents.DocumentHandler(Documents_OnDocRebuild);
			this.m_oTreeView.OnSubItemMouseDown += new TLView.TLSubItemMouseHandler(m_oTreeView_OnSubItemMouseDown);
			this.m_oTreeView.OnColumnResize += new TLView.TLHandler(m_oTreeView_OnColumnResize);
			this.m_oTreeView.OnVorHScroll += new TLView.TLHandler(m_oTreeView_OnColumnResize); // We don't care which individual scroll event occurred, they all have the same handler
			this.m_oTreeView.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(m_oTreeView_OnSelectedNodesChanged);
			this.m_oTreeView.KeyDown += new KeyEventHandler(m_oTreeView_KeyDown);
			AdjustButtonState();
		}

		/// <summary>
		/// A page switch only repaints, so the current-page arrow drawn by
		/// TLSubItemBookmark.DoPaint moves to the right rows.
		/// </summary>
		void m_oRedline_OnDocumentTabChange(ADocumentTab pDocumentTab)
		{
			m_oTreeView.Invalidate();
		}

		void Documents_OnDocSaved(DradeZa.Document pDoc)
		{
			// Rebuilds from the saved document while copying collapse state from the cached nodes.
			RebuildOutline(pDoc, true);
		}

		void Documents_OnDocRebuild(DradeZa.Document pDoc)
		{
			// Same as a save: reload the outline and keep the collapse state of the cached nodes.
			RebuildOutline(pDoc, true);
		}

		void m_oRedline_OnBeforeDocumentTabClose(Mirilix.Redline.View.DocumentTab.ADocumentTab pDocumentTab)
		{
			// Empties the tree before the tab goes away, then disables the commands that need a
			// document.
			m_oTreeView.ClearManualNodes(true);
			AdjustButtonState();
		}

		/// <summary>
		/// Stores the outgoing tab's scroll offset in its cache so RebuildOutline can restore it
		/// when that tab is shown again.
		/// </summary>
		void m_oRedline_OnBeforeDocumentTabChange(ADocumentTab pOldDocumentTab, ADocumentTab pNewDocumentTab)
		{
			if (pOldDocumentTab != null)
			{
				Bookmarks oBookmarks = pOldDocumentTab.GetData("Bookmarks") as Bookmarks;
				if (oBookmarks != null)
					oBookmarks.ScrollOffset = m_oTreeView.VScrollOffset;
			}
		}

		/// <summary>
		/// Shows the new tab's bookmarks: cached nodes when the tab has them, otherwise fresh nodes
		/// built from the document with no reference for collapse state.
		/// </summary>
		void m_oRedline_OnDocumentTabChanged(ADocumentTab pDocumentTab)
		{
			if (m_bPreventDocumentTabSwitchHandling)
				return;

			// A tab that isn't a PDFDocumentTab casts to null, which leaves the tree empty.
			RebuildOutline(pDocumentTab as PDFDocumentTab, (Bookmarks)null);

			AdjustButtonState();
		}

		/// <summary>
		/// Also handles scroll events; keeps a visible rename box aligned with the node it edits.
		/// </summary>
		void m_oTreeView_OnColumnResize()
		{
			if (this.m_tbxPhantom.Visible)
				UpdatePhantomLocation();
		}

		/// <summary>
		/// Only a click that selects exactly one node arms the navigation timer; any other
		/// selection change cancels a pending one.
		/// </summary>
		void m_oTreeView_OnSelectedNodesChanged(List<TLNode> pSelectedNodes, TLView.ChangeMethodEnum pChangeMethod)
		{
			if (m_bSuppressOnPageChangeHandling)
				return;

			m_oToolTipTimer.Enabled = false;
			if (pChangeMethod == TLView.ChangeMethodEnum.ClickChange && pSelectedNodes.Count == 1)
				m_oToolTipTimer.Enabled = true;

			AdjustButtonState();
		}

		void m_oTreeView_OnSubItemMouseDown(ATLSubItem pSubItem, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The y offset adds the toolbar height to map tree view coordinates onto this
				// control, as UpdatePhantomLocation does for the rename box.
				this.contextMenuStripBookmark.Show(this, e.X, e.Y + this.toolStripBookmarks.Height);
				return;
			}

			// A double left click cancels pending navigation, opens the rename box and puts the
			// caret where the user clicked.
			if (e.Button == MouseButtons.Left && e.Clicks == 2)
			{
				m_oToolTipTimer.Enabled = false; // Cancel any pending pan/zoom delayed action just in case, this will allow doubleclick events to stick

				TLSubItemBookmark oSubItem = pSubItem as TLSubItemBookmark;
				if (this.StartRename(oSubItem.Parent))
					DoRename(e.Location);
			}
		}

		/// <summary>
		/// F2 opens the rename box on the selected node; Delete removes the selected bookmarks only
		/// when the document allows assembly.
		/// </summary>
		void m_oTreeView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F2)
			{
				TLNode n = this.SelectedNode;
				if (n != null && this.StartRename(n))
					this.m_tbxPhantom.Focus();
				return;
			}
			if (e.KeyCode == Keys.Delete)
			{
				Document oDoc = m_oRedline.ActiveDocument;
				if (oDoc != null && oDoc.DocSecurityFlags.CanAssembleDocument)
					this.DeleteBookmark();
				return;
			}
		}

		TLNode SelectedNode
		{
			get
			{
				return m_oTreeView.SelectedNode;
			}
		}

		/// <summary>
		/// Expand, collapse and the broken-bookmark lookup need only an open document; editing
		/// commands follow CanAssembleDocument. With no document the flags stay
		/// SECURITY_FLAGS_NONE. The delete, properties and action buttons also need a selected
		/// node, while their context menu items do not.
		/// </summary>
		void AdjustButtonState()
		{
			Document d = m_oRedline.ActiveDocument;

			DocSecurityFlags dsf = DocSecurityFlags.SECURITY_FLAGS_NONE;
			if (d != null)
				dsf = d.DocSecurityFlags;

			bool bDocOpen = (d != null);
			bool bNodeSelected = (SelectedNode != null);

			this.toolStripButtonExpandAll.Enabled = bDocOpen;
			this.toolStripButtonCollapseAll.Enabled = bDocOpen;
			this.toolStripButtonSaveCollapseState.Enabled = dsf.CanAssembleDocument;
			this.toolStripSplitButtonAdd.Enabled = dsf.CanAssembleDocument;
			this.toolStripButtonDelete.Enabled = (bNodeSelected && dsf.CanAssembleDocument);
			this.toolStripButtonProperties.Enabled = (bNodeSelected && dsf.CanAssembleDocument);
			this.toolStripButtonAction.Enabled = (bNodeSelected && dsf.CanAssembleDocument);
			this.toolStripButtonIdentifyBrokenBookmarks.Enabled = (bDocOpen);
			this.renameToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
			this.deleteToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
			this.cmAddToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
			this.actionToolStripMenuItem.Enabled = dsf.CanAssembleDocument;
			this.propertiesToolStripMenuItem.Enabled = dsf.CanAssembleDocument;

		}

		/// <summary>
		/// Drops the cached bookmark nodes for this document in every view manager except the
		/// active one, so those views rebuild from the edited document instead of reusing nodes
		/// built before the edit. The active view's tree already shows the edit.
		/// </summary>
		void UnloadControlsForDoc(Document pDoc)
		{
			PDFDocumentTab docTab = null;
			foreach (ViewManager pView in m_oRedline.DockContainer.DocumentManager)
			{
				// The casts to Object force a reference comparison between the view managers.
				if ((Object)pView != (Object)m_oRedline.ActiveViewManager)
				{
					docTab = pView.GetTab(pDoc) as PDFDocumentTab;
					if (docTab != null)
						docTab.SetData("Bookmarks", null);
				}
			}
		}

		/// <summary>
		/// Marks each broken bookmark with an icon and clears the icon on the rest, rebuilds the
		/// layout, expands everything when any were found so the marks are visible, then reports
		/// the count or the "none" text.
		/// </summary>
		void IdentifyBrokenBookmarks()
		{
			int iBroken = 0;
			foreach (TLNode node in this.m_oTreeView.Nodes)
				IdentifyBrokenBookmarks(node, ref iBroken);

			this.m_oTreeView.RebuildLocations(true);

			if (iBroken > 0)
				this.m_oTreeView.UnCollapseAll();

			m_oRedline.DoWarningMessage(String.Format(Resources.IdentifyBrokenBookmarksMessage, (iBroken > 0) ? iBroken.ToString() : Resources.NoneText));
		}

		/// <summary>
		/// A node counts as broken when its action or its destination reports IsBroken; pCount is
		/// passed by ref so one total accumulates over the whole recursive walk.
		/// </summary>
		void IdentifyBrokenBookmarks(TLNode pNode, ref int pCount)
		{
			OutlineItem t = pNode.Tag as OutlineItem;
			if ((t.Action != null && t.Action.IsBroken) ||
				(t.Destination != null && t.Destination.IsBroken))
			{
				pCount++;
				pNode.Image = Resources.bookmarkAll_16;
			}
			else
			{
				pNode.Image = null;
			}

			foreach (TLNode child in pNode.Children)
				IdentifyBrokenBookmarks(child, ref pCount);
		}

		/// <summary>
		/// Clears the tree and fills it for pDocumentTab. With cached Bookmarks it reuses their
		/// nodes and scroll offset; otherwise it reloads the outline from the catalog, builds nodes
		/// that copy collapse state from pReferenceBookmarks by position, and caches the new
		/// top-level nodes. The finally block rebuilds the layout even when pDocumentTab is null.
		/// </summary>
		void RebuildOutline(PDFDocumentTab pDocumentTab, Bookmarks pReferenceBookmarks)
		{
			m_oTreeView.ClearManualNodes(false);

			try
			{
				if (pDocumentTab == null)
					return;

				Bookmarks oBookmarks = pDocumentTab.GetData("Bookmarks") as Bookmarks;
				if (oBookmarks != null)
				{
					foreach (TLNode child in oBookmarks.TLNodes)
						m_oTreeView.AddManualNode(child);
					m_oTreeView.VScrollOffset = oBookmarks.ScrollOffset;
				}
				else
				{
					// When ReloadOutline returns null, no nodes are built, but an empty Bookmarks
					// object is still cached for the tab.
					Outline o = pDocumentTab.Document.DocCatalog.ReloadOutline();
					List<TLNode> refNodes = null;
					if (pReferenceBookmarks != null)
						refNodes = pReferenceBookmarks.TLNodes;

					if (o != null)
						BuildTLNodes(o, null, refNodes, null);

					oBookmarks = new Bookmarks();
					foreach (TLNode node in m_oTreeView.Nodes)
						oBookmarks.Add(node);
					oBookmarks.ScrollOffset = m_oTreeView.VScrollOffset;
					pDocumentTab.SetData("Bookmarks", oBookmarks);
				}
			}
			finally
			{
				m_oTreeView.RebuildLocations(true);
			}
		}

		/// <summary>
		/// Walks the children of pOutline through First and Next, adds each new node at top level
		/// when pCurrentNode is null or under pCurrentNode otherwise, and recurses. Reference nodes
		/// are matched by position: the third new child takes the children and collapse state of
		/// the third reference node, and a child beyond the end of the reference list gets none.
		/// </summary>
		void BuildTLNodes(Outline pOutline, TLNode pCurrentNode, List<TLNode> pReferenceNodes, TLNode pReferenceParentNode)
		{
			int iChildren = pOutline.Count;
			int iReference = 0;
			OutlineItem child = pOutline.First;
			while (child != null)
			{
				TLNode node = BuildTLNode(child);

				List<TLNode> refNodes = null;
				TLNode refParentNode = null;
				if (pReferenceNodes != null)
				{
					if (iReference < pReferenceNodes.Count)
					{
						refParentNode = pReferenceNodes[iReference];
						refNodes = new List<TLNode>();
						foreach (TLNode rNode in refParentNode.Children)
							refNodes.Add(rNode);
					}
				}

				if (pCurrentNode == null)
					m_oTreeView.AddManualNode(node);
				else
					pCurrentNode.AddChild(node);

				// The child is passed on as an Outline so its Count and its own children are read
				// at the next level.
				BuildTLNodes((Outline)child, node, refNodes, refParentNode);
				child = child.Next;
				iReference++;
			}

			// With a reference node, the old collapse state is kept; otherwise a Count of zero or
			// less collapses the node, since a negative Count marks a closed entry in a PDF
			// outline. For example, Count 3 expands and Count -2 collapses. The top-level call
			// sets nothing because pCurrentNode is null.
			if (pReferenceParentNode != null)
				pCurrentNode.SetCollapse(pReferenceParentNode.Collapsed);
			else if (pCurrentNode != null)
				pCurrentNode.SetCollapse(iChildren <= 0);
		}

		/// <summary>
		/// Builds one node without children; the caller adds its descendants.
		/// </summary>
		TLNode BuildTLNode(OutlineItem pItem)
		{
			TLNode oNode = new TLNode();
			oNode.AddSubItem(new TLSubItemBookmark(pItem));
			oNode.Tag = pItem;
			return oNode;
		}

		/// <summary>
		/// Builds a node with its whole subtree, used after a copy drag where the new item already
		/// has children; every node keeps its default collapse state.
		/// </summary>
		TLNode BuildTLNodeRecursive(OutlineItem pItem)
		{
			TLNode oNode = new TLNode();
			oNode.AddSubItem(new TLSubItemBookmark(pItem));
			oNode.Tag = pItem;

			// Iterate through children and add to node
			OutlineItem child = pItem.First;
			while (child != null)
			{
				TLNode n = BuildTLNodeRecursive(child);
				oNode.AddChild(n);
				child = child.Next;
			}

			return oNode;
		}

		/// <summary>
		/// Rebuilds the active view's tab for pDoc with reference nodes, unless EditAction is
		/// cancelling a transaction.
		/// </summary>
		public void RebuildOutline(Document pDoc)
		{
			if (!m_bNoBookmarkReference)
			{
				PDFDocumentTab docTab = m_oDocumentManager.ActiveViewManager.GetTab(pDoc) as PDFDocumentTab;
				if (docTab != null)
					RebuildOutline(docTab, true);
			}
		}

		/// <summary>
		/// Looks up pDoc's tab in the active view manager only; a document with no PDF tab there is
		/// ignored.
		/// </summary>
		public void RebuildOutline(Document pDoc, bool pUseReferenceBookmarks)
		{
			PDFDocumentTab docTab = m_oDocumentManager.ActiveViewManager.GetTab(pDoc) as PDFDocumentTab;
			if (docTab != null)
				RebuildOutline(docTab, pUseReferenceBookmarks);
		}

		public void RebuildOutline(PDFDocumentTab pDocumentTab, bool pUseReferenceBookmarks)
		{
			if (pDocumentTab != null)
			{
				// Cancels an open rename first, because the sub item it points at is about to be
				// replaced.
				if (m_tbxPhantom.Visible)
					DoRename(true);
			
				Bookmarks oBookmarks = null;
				// The cached nodes are kept as a reference before the cache is cleared, so the
				// rebuild reloads from the document but copies their collapse state.
				if (pUseReferenceBookmarks)
					oBookmarks = pDocumentTab.GetData("Bookmarks") as Bookmarks;
				
				pDocumentTab.SetData("Bookmarks", null);
				
				RebuildOutline(pDocumentTab, oBookmarks);
				
				// The private overload caches the offset of the freshly filled tree, so the old
				// offset is restored here afterwards.
				if (oBookmarks != null)
					m_oTreeView.VScrollOffset = oBookmarks.ScrollOffset;
				
				AdjustButtonState();
			}
		}

		/// <summary>
		/// Adds after the selected bookmark, or as a top-level bookmark when nothing is selected.
		/// </summary>
		public void AddBookmark(string pText)
		{
			AddSiblingBookmark(pText, false);
		}

		void AddSiblingBookmark(bool pBefore)
		{
			AddSiblingBookmark(null, pBefore);
		}

		/// <summary>
		/// Needs a selected node and a PDF tab; otherwise it falls back to AddChildBookmark, which
		/// adds at top level when nothing is selected. Without a title, the page label is used, or
		/// else the Page text with the one-based page number, so page Index 4 gives number 5.
		/// </summary>
		void AddSiblingBookmark(string pTitle, bool pBefore)
		{
			TLNode oSelected = SelectedNode;
			PDFDocumentTab oTab = m_oRedline.ActiveViewManager.DocumentView.DocumentTab as PDFDocumentTab;
			if (oSelected != null && oTab != null)
			{
				Document oDoc = oTab.Document;
				TLNode oNewNode = null;
				try
				{
					// All outline edits happen between TransactionStart and TransactionEnd, with
					// the bookmark rebuild flag passed to the transaction.
					oDoc.TransactionStart(Resources.TransAddBookmark, DocTransRebuildEnum.DOC_TRANS_REBUILD_BOOKMARKS, null);
					Page oPage = m_oRedline.ActivePage;
					// The new bookmark's action is created from the viewer's current view.
					AAction oAction = oTab.GetViewer().CreateCurrentViewAction();
					if (pTitle == null)
					{
						pTitle = oPage.PageLabel(false);
						if (pTitle == null)
							pTitle = String.Concat(Resources.Page, " ", (oPage.Index + 1).ToString());
					}

					OutlineItem oItem = oSelected.Tag as OutlineItem;
					OutlineItem oNewItem = oItem.AddSibling(pTitle, oAction, pBefore);
					oNewNode = BuildTLNode(oNewItem);
					// Mirrors the model insert in the tree: before puts the node at the
					// selection's ChildIndex and after at ChildIndex + 1, so a selection at index
					// 2 gives 2 or 3.
					if (oSelected.Parent != null)
					{
						if (pBefore)
							oSelected.Parent.InsertChild(oSelected.ChildIndex, oNewNode);
						else
							oSelected.Parent.InsertChild(oSelected.ChildIndex + 1, oNewNode);
					}
					else
					{
						if (pBefore)
							m_oTreeView.InsertManualNode(oSelected.ChildIndex, oNewNode);
						else
							m_oTreeView.InsertManualNode(oSelected.ChildIndex + 1, oNewNode);
						// The top-level list changed, so the active tab's cache is dropped; nested
						// inserts need no reset because cached top-level nodes already hold their
						// children.
						m_oDocumentManager.ActiveViewManager.DocumentView.DocumentTab.SetData("Bookmarks", null);
					}
					m_oTreeView.RebuildLocations(true);
				}
				finally
				{
					oDoc.TransactionEnd();
				}

				// Runs after the transaction ends: select the new node, then open its rename box
				// with focus.
				SelectNode(oNewNode);
				if (StartRename(oNewNode))
					m_tbxPhantom.Focus();

				// Other views rebuild on their next show, and the document state is refreshed.
				UnloadControlsForDoc(oDoc);
				m_oRedline.UpdateDocumentState();
				AdjustButtonState();
				return;
			}

			AddChildBookmark(pTitle);
		}

		void AddChildBookmark()
		{
			AddChildBookmark(null);
		}

		/// <summary>
		/// With no selection it creates the outline if the catalog has none and adds the item at
		/// top level, dropping the active tab's cache; otherwise it adds the item as a child of the
		/// selected bookmark.
		/// </summary>
		void AddChildBookmark(string pTitle)
		{
			PDFDocumentTab oTab = m_oRedline.ActiveViewManager.DocumentView.DocumentTab as PDFDocumentTab;
			TLNode oSelected = SelectedNode;
			if (oTab != null)
			{
				Document oDoc = oTab.Document;
				TLNode oNewNode = null;
				try
				{
					oDoc.TransactionStart(Resources.TransAddBookmark, DocTransRebuildEnum.DOC_TRANS_REBUILD_BOOKMARKS, null);
					if (oSelected == null)
					{
						if (oDoc.DocCatalog.Outline == null)
							oDoc.DocCatalog.CreateOutline();
						m_oDocumentManager.ActiveViewManager.DocumentView.DocumentTab.SetData("Bookmarks", null);
					}

					Page oPage = m_oRedline.ActivePage;
					AAction oAction = oTab.GetViewer().CreateCurrentViewAction();
					if (pTitle == null)
					{
						pTitle = oPage.PageLabel(false);
						if (pTitle == null)
							pTitle = String.Concat(Resources.Page, " ", (oPage.Index + 1).ToString());
					}

					OutlineItem oNewItem = null;
					if (oSelected != null)
					{
						OutlineItem oParentItem = oSelected.Tag as OutlineItem;
						oNewItem = oParentItem.AddChild(pTitle, oAction);
					}
					else
					{
						oNewItem = oDoc.DocCatalog.Outline.AddChild(pTitle, oAction);
					}

					oNewNode = BuildTLNode(oNewItem);
					if (oSelected == null)
						m_oTreeView.AddManualNode(oNewNode);
					else
						oSelected.AddChild(oNewNode);
					m_oTreeView.RebuildLocations(true);
				}
				finally
				{
					oDoc.TransactionEnd();
				}

				if (oNewNode != null)
				{
					SelectNode(oNewNode);
					// Scrolls the tree so the new node is on screen before the rename box is
					// placed over it.
					m_oTreeView.ForceNodeVisible(oNewNode, true);
					if (StartRename(oNewNode))
						m_tbxPhantom.Focus();
				}

				UnloadControlsForDoc(oDoc);
				m_oRedline.UpdateDocumentState();
				AdjustButtonState();
			}
		}

		/// <summary>
		/// Expands every collapsed ancestor so the node can be seen, rebuilds the layout only when
		/// something was expanded, then selects it with navigation handling suppressed; the finally
		/// block clears the flag even if selection throws.
		/// </summary>
		void SelectNode(TLNode pNode)
		{
			try
			{
				bool bExpanded = false;
				TLNode parent = pNode.Parent;
				while (parent != null)
				{
					if (parent.Collapsed)
					{
						parent.SetCollapse(false);
						bExpanded = true;
					}
					parent = parent.Parent;
				}

				if (bExpanded)
					m_oTreeView.RebuildLocations(true);

				m_bSuppressOnPageChangeHandling = true;
				m_oTreeView.SelectedNode = pNode;
			}
			finally
			{
				m_bSuppressOnPageChangeHandling = false;
			}
		}

		/// <summary>
		/// Deletes only the topmost selected nodes, since removing an ancestor already takes its
		/// descendants. Each node leaves the tree before its OutlineItem is deleted, all inside one
		/// transaction; the cache is dropped first when any deleted node is top level.
		/// </summary>
		void DeleteBookmark()
		{
			bool bHasTopLevel;
			List<TLNode> lstNodes = GetTopSelectedNodes(out bHasTopLevel);
			if (lstNodes.Count > 0)
			{
				if (bHasTopLevel)
					m_oDocumentManager.ActiveViewManager.DocumentView.DocumentTab.SetData("Bookmarks", null);

				Document oDoc = m_oRedline.ActiveDocument;
				try
				{
					oDoc.TransactionStart(Resources.TransDeleteBookmarks, DocTransRebuildEnum.DOC_TRANS_REBUILD_BOOKMARKS, null);
					foreach (TLNode node in lstNodes)
					{
						OutlineItem oItem = node.Tag as OutlineItem;
						if (node.Parent == null)
							m_oTreeView.RemoveManualNode(node, false);
						else
							node.Parent.RemoveChild(node);
						oItem.Delete();
					}
				}
				finally
				{
					oDoc.TransactionEnd();
				}

				m_oTreeView.RebuildLocations(true);
				UnloadControlsForDoc(oDoc);
				m_oRedline.UpdateDocumentState();
				AdjustButtonState();
			}
		}

		// Selected nodes that have no selected ancestor
		List<TLNode> GetTopSelectedNodes(out bool pHasTopLevel)
		{
			// Example: with A, A's child B and root C selected, the result is A and C, and
			// pHasTopLevel is true.
			pHasTopLevel = false;
			List<TLNode> lstResult = new List<TLNode>();
			List<TLNode> lstSelected = m_oTreeView.SelectedNodes;
			if (lstSelected != null)
			{
				foreach (TLNode node in lstSelected)
				{
					bool bKeep = true;
					TLNode parent = node.Parent;
					if (parent == null)
						pHasTopLevel = true;

					while (parent != null)
					{
						if (lstSelected.Contains(parent))
						{
							bKeep = false;
							break;
						}
						parent = parent.Parent;
					}

					if (bKeep)
						lstResult.Add(node);
				}
			}
			return lstResult;
		}

		/// <summary>
		/// Opens the action dialog, seeded with the current action only when one node is selected.
		/// On a result the first item takes the action, the others get copies and broken icons are
		/// cleared; with no result the transaction is cancelled instead. Returns early when the
		/// interaction mode can't be reset.
		/// </summary>
		void EditAction()
		{
			if (!m_oRedline.SetDefaultInteractionModeAndClearInputFlags())
				return;

			try
			{
				m_bPreventDocumentTabSwitchHandling = true;
				List<TLNode> lstNodes = m_oTreeView.SelectedNodes;
				bool bRebuild = false;
				if (lstNodes != null && lstNodes.Count > 0)
				{
					Document oDoc = m_oRedline.ActiveDocument;
					bool bCommit = false;
					try
					{
						oDoc.TransactionStart(Resources.TransBookmarkAction, DocTransRebuildEnum.DOC_TRANS_REBUILD_BOOKMARKS, null);
						OutlineItem oFirst = lstNodes[0].Tag as OutlineItem;
						AAction oAction = null;
						if (lstNodes.Count == 1)
							oAction = oFirst.Action;

						// Returns null when no action is chosen, which leaves bCommit false so the
						// finally block cancels the transaction.
						oAction = Mirilix.Redline.Dialogs.Actions.DialogActions.GetAction(m_oRedline, oDoc, oAction);
						if (oAction != null)
						{
							oFirst.Action = oAction;
							for (int i = 0; i < lstNodes.Count; i++)
							{
								TLNode node = lstNodes[i];
								if (i > 0)
								{
									OutlineItem oItem = node.Tag as OutlineItem;
									oItem.CopyAction(oAction);
								}
								// A cleared broken icon changes the row, so the layout is rebuilt;
								// otherwise a repaint is enough.
								if (node.Image != null)
								{
									node.Image = null;
									bRebuild = true;
								}
							}
							bCommit = true;
						}
					}
					finally
					{
						if (bCommit)
						{
							oDoc.TransactionEnd();
						}
						else
						{
							try
							{
								// While this flag is set, any RebuildOutline(Document) call made
								// during the cancel returns at once.
								m_bNoBookmarkReference = true;
								oDoc.TransactionCancel(true);
							}
							finally
							{
								m_bNoBookmarkReference = false;
							}
						}
					}

					if (bRebuild)
						m_oTreeView.RebuildLocations(true);
					else
						m_oTreeView.Invalidate();

					// Runs whether the transaction was committed or cancelled.
					UnloadControlsForDoc(oDoc);
					m_oRedline.UpdateDocumentState();
				}
			}
			finally
			{
				m_bPreventDocumentTabSwitchHandling = false;
			}
		}

		/// <summary>
		/// Prefers the destination, opened at the viewer's current scale; only a bookmark without a
		/// destination runs its action. A destination with no PDF tab active does nothing.
		/// </summary>
		void GoToNode(TLNode pNode)
		{
			if (pNode != null)
			{
				OutlineItem oItem = pNode.Tag as OutlineItem;
				Destination oDestination = oItem.Destination;
				if (oDestination != null)
				{
					PDFDocumentTab oTab = m_oRedline.ActiveViewManager.DocumentView.DocumentTab as PDFDocumentTab;
					if (oTab != null)
					{
						m_oDocumentManager.GoToDestination(oDestination, oTab.GetViewer().Scale);
						return;
					}
				}
				else
				{
					AAction oAction = oItem.Action;
					m_oDocumentManager.ExecuteAction(oAction, null, false);
				}
			}
		}

		/// <summary>
		/// Edits every selected bookmark in one dialog and applies only the fields the dialog marks
		/// as set, so untouched fields keep their differing values across a multi-selection. The
		/// dialog is disposed whether it returns OK or not.
		/// </summary>
		void ShowProperties()
		{
			if (!m_oRedline.SetDefaultInteractionModeAndClearInputFlags())
				return;

			List<TLNode> lstNodes = m_oTreeView.SelectedNodes;
			if (lstNodes != null && lstNodes.Count > 0)
			{
				List<OutlineItem> lstItems = new List<OutlineItem>();
				foreach (TLNode node in lstNodes)
					lstItems.Add(node.Tag as OutlineItem);

				DialogBookmarkProperties dlg = new DialogBookmarkProperties(lstItems);
				dlg.SetRedline(m_oRedline);
				if (dlg.ShowDialog(m_oRedline) == DialogResult.OK)
				{
					Document oDoc = m_oRedline.ActiveDocument;
					try
					{
						oDoc.TransactionStart(Resources.TransBookmarkProperties, DocTransRebuildEnum.DOC_TRANS_REBUILD_BOOKMARKS, null);
						foreach (OutlineItem oItem in lstItems)
						{
							if (dlg.ColorSet)
								oItem.Color = dlg.Color;
							if (dlg.FlagsSet)
								oItem.Flags = dlg.Flags;
							if (dlg.TitleSet)
								oItem.Title = dlg.Title;
						}
					}
					finally
					{
						oDoc.TransactionEnd();
					}

					foreach (TLNode node in lstNodes)
					{
						TLSubItemBookmark oSubItem = node.GetSubItem(0) as TLSubItemBookmark;
						// Shown text, color and font are refreshed from each edited OutlineItem
						// before the layout is rebuilt.
						oSubItem.UpdateFromOutlineItem();
					}

					m_oTreeView.RebuildLocations(true);
					UnloadControlsForDoc(oDoc);
					m_oRedline.UpdateDocumentState();
				}
				dlg.Dispose();
			}
		}

		void toolStripButtonExpandAll_Click(object sender, EventArgs e)
		{
			m_oTreeView.UnCollapseAll();
		}

		void toolStripButtonCollapseAll_Click(object sender, EventArgs e)
		{
			m_oTreeView.CollapseAll();
		}

		/// <summary>
		/// Writes the tree's current collapse state into the outline Count values and stores the
		/// sum of visible rows on the root outline. Example: two leaf roots plus an expanded root
		/// with two leaves give 1 + 1 + 3 = 5.
		/// </summary>
		void toolStripButtonSaveCollapseState_Click(object sender, EventArgs e)
		{
			Document oDoc = m_oRedline.ActiveDocument;
			try
			{
				oDoc.TransactionStart(Resources.TransSaveCollapseState, DocTransRebuildEnum.DOC_TRANS_REBUILD_BOOKMARKS, null);
				int iCount = 0;
				foreach (TLNode node in m_oTreeView.Nodes)
					iCount += ApplyCollapseState(node);

				Outline oOutline = oDoc.DocCatalog.ReloadOutline();
				if (oOutline != null)
					oOutline.Count = iCount;
			}
			finally
			{
				oDoc.TransactionEnd();
			}
			m_oRedline.UpdateDocumentState();
		}

		/// <summary>
		/// Returns how many rows this subtree contributes to the parent's Count. A leaf returns 1
		/// and its own Count is left unchanged. Example: an expanded node with two leaf children
		/// gets Count 3 and returns 3. The same node collapsed gets Count -2 and returns 1.
		/// </summary>
		int ApplyCollapseState(TLNode pNode)
		{
			if (pNode.ChildCount == 0)
				return 1;

			int iCount = 0;
			foreach (TLNode child in pNode.Children)
				iCount += ApplyCollapseState(child);

			OutlineItem oItem = pNode.Tag as OutlineItem;
			if (pNode.Collapsed)
			{
				// A negative count stores the node as collapsed, which BuildTLNodes reads back
				// through its Count <= 0 test.
				oItem.Count = -iCount;
				return 1;
			}

			iCount++;
			oItem.Count = iCount;
			return iCount;
		}

		void m_oToolTipTimer_Tick(object sender, EventArgs e)
		{
			// One-shot: it disables itself first, then jumps to the selected bookmark.
			m_oToolTipTimer.Enabled = false;
			TLNode node = SelectedNode;
			if (node != null)
			{
				GoToNode(node);
				AdjustButtonState();
			}
		}

		void toolStripButtonDelete_Click(object sender, EventArgs e)
		{
			DeleteBookmark();
		}

		void toolStripButtonAction_Click(object sender, EventArgs e)
		{
			EditAction();
		}

		void toolStripButtonProperties_Click(object sender, EventArgs e)
		{
			ShowProperties();
		}

		void toolStripButtonIdentifyBrokenBookmarks_Click(object sender, EventArgs e)
		{
			IdentifyBrokenBookmarks();
		}

		void goToBookmarkToolStripMenuItem_Click(object sender, EventArgs e)
		{
			GoToNode(SelectedNode);
		}

		void renameToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TLNode n = SelectedNode;
			if (n != null && StartRename(n))
				m_tbxPhantom.Focus();
		}

		void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DeleteBookmark();
		}

		void actionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			EditAction();
		}

		void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowProperties();
		}

		void addAfterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddSiblingBookmark(false);
		}

		void addBeforeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddSiblingBookmark(true);
		}

		void addChildToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddChildBookmark();
		}

		void toolStripSplitButtonAdd_ButtonClick(object sender, EventArgs e)
		{
			// The main part of the split button adds after the selection, like the after item in
			// its drop-down.
			AddSiblingBookmark(false);
		}

		void cmAddBeforeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddSiblingBookmark(true);
		}

		void cmAddAfterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddSiblingBookmark(false);
		}

		void cmAddChildToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddChildBookmark();
		}

		void m_tbxPhantom_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Return commits only in a single-line box and is marked handled; in a multiline
				// box it passes through.
				if (!m_tbxPhantom.Multiline)
				{
					DoRename(false);
					e.Handled = true;
					return;
				}
			}
			else if (e.KeyCode == Keys.Escape)
			{
				// Escape discards the edit and hides the box.
				DoRename(true);
			}
		}

		void m_tbxPhantom_Leave(object sender, EventArgs e)
		{
			// Leaving the box commits, so clicking elsewhere keeps the typed title.
			DoRename(false);
		}

		/// <summary>
		/// Places the caret at a point given in tree view coordinates, converted through the screen
		/// into the box's own coordinates.
		/// </summary>
		void DoRename(Point pLocation)
		{
			Point pntScreen = m_oTreeView.PointToScreen(pLocation);
			Point pntClient = m_tbxPhantom.PointToClient(pntScreen);
			int iIndex = m_tbxPhantom.GetCharIndexFromPosition(pntClient);
			// A click past the text returns the last character's index, so the caret moves to the
			// end: with "Intro", index 4 becomes 5.
			if (iIndex == m_tbxPhantom.Text.Length - 1)
				iIndex = m_tbxPhantom.Text.Length;
			m_tbxPhantom.SelectionStart = iIndex;
			m_tbxPhantom.Focus();
		}

		/// <summary>
		/// Opens the rename box over pNode only when the active document allows assembly; it stores
		/// the sub item in Tag, matches its bounds and copies the title. Returns false otherwise,
		/// and callers decide whether to focus the box.
		/// </summary>
		bool StartRename(TLNode pNode)
		{
			TLSubItemBookmark oSubItem = pNode.GetSubItem(0) as TLSubItemBookmark;
			if (oSubItem != null)
			{
				Document oDoc = m_oRedline.ActiveDocument;
				if (oDoc != null && oDoc.DocSecurityFlags.CanAssembleDocument)
				{
					m_tbxPhantom.Tag = oSubItem;
					UpdatePhantomLocation();
					m_tbxPhantom.Text = oSubItem.OutlineItem.Title;
					m_tbxPhantom.Visible = true;
					return true;
				}
			}
			return false;
		}

		void UpdatePhantomLocation()
		{
			TLSubItemBookmark oSubItem = m_tbxPhantom.Tag as TLSubItemBookmark;
			if (oSubItem != null)
			{
				Point pntLocation = oSubItem.Location;
				// Sub item locations are tree view coordinates, so the toolbar height is added to
				// place the box over the row in this control.
				m_tbxPhantom.Location = new Point(pntLocation.X, pntLocation.Y + toolStripBookmarks.Height);
				m_tbxPhantom.Width = oSubItem.Width;
				m_tbxPhantom.Height = oSubItem.Height;
			}
		}

		/// <summary>
		/// Commits only when not cancelled and the text differs from the title, then always hides
		/// and resets the box. The Visible check makes a repeated call, such as from Leave after
		/// Return has already committed, only reset the box.
		/// </summary>
		void DoRename(bool pCancel)
		{
			if (m_tbxPhantom.Visible)
			{
				TLSubItemBookmark oSubItem = m_tbxPhantom.Tag as TLSubItemBookmark;
				if (oSubItem != null && !pCancel)
				{
					OutlineItem oItem = oSubItem.OutlineItem;
					if (m_tbxPhantom.Text != oItem.Title)
					{
						Document oDoc = m_oRedline.ActiveDocument;
						try
						{
							oDoc.TransactionStart(Resources.TransRenameBookmark, DocTransRebuildEnum.DOC_TRANS_REBUILD_BOOKMARKS, null);
							oItem.Title = m_tbxPhantom.Text;
						}
						finally
						{
							oDoc.TransactionEnd();
						}

						oSubItem.UpdateFromOutlineItem();
						m_oTreeView.RebuildLocations(true);
						UnloadControlsForDoc(oDoc);
						m_oRedline.UpdateDocumentState();
					}
				}
			}

			m_tbxPhantom.Visible = false;
			m_tbxPhantom.Tag = null;
			m_tbxPhantom.Text = "";
		}

		void m_oTreeView_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				Document oDoc = m_oRedline.ActiveDocument;
				// Drops from outside this tab go to the dock parent first; only unhandled drops go
				// on to the bookmark move or copy below.
				if (DockParent.HandleDragDrop(sender, e, oDoc == null))
					return;

				if (m_bDoDragDrop && m_oLastDragOver != null)
				{
					// The dragged node is the selection, because MouseMove selects the node under
					// the mouse-down point before the drag starts.
					TLNode oDragged = SelectedNode;
					TLNode oTarget = m_oLastDragOver;
					TLSubItemBookmark oDraggedSubItem = oDragged.GetSubItem(0) as TLSubItemBookmark;
					TLSubItemBookmark oTargetSubItem = oTarget.GetSubItem(0) as TLSubItemBookmark;
					OutlineItem oDraggedItem = oDraggedSubItem.OutlineItem;
					OutlineItem oTargetItem = oTargetSubItem.OutlineItem;
					bool bTopLevelChanged = false;
					TLNode oNewSelection = oDragged;

					if (oTargetSubItem.DragTarget != TLSubItemBookmark.DragTargetEnum.None)
					{
						try
						{
							oDoc.TransactionStart(Resources.TransMoveBookmark, DocTransRebuildEnum.DOC_TRANS_REBUILD_BOOKMARKS, null);
							switch (oTargetSubItem.DragTarget)
							{
								case TLSubItemBookmark.DragTargetEnum.Phantom:
									// Phantom means above the first row: the item is placed before
									// the first top-level item and its node goes to index 0.
									OutlineItem oFirstItem = oTargetItem.AddSibling(oDraggedItem, true, m_bIsShiftCopy);
									bTopLevelChanged = true;
									if (m_bIsShiftCopy)
									{
										oNewSelection = BuildTLNodeRecursive(oFirstItem);
										m_oTreeView.InsertManualNode(0, oNewSelection);
									}
									else
									{
										if (oDragged.Parent != null)
											oDragged.Parent.RemoveChild(oDragged);
										else
											m_oTreeView.RemoveManualNode(oDragged, false);
										m_oTreeView.InsertManualNode(0, oDragged);
									}
									break;

								case TLSubItemBookmark.DragTargetEnum.Child:
									// Dropping a node on its parent as the first child again
									// changes nothing, so that case is skipped.
									if (oTarget.Children.Count <= 0 || oDragged != oTarget.Children[0])
									{
										if (!m_bIsShiftCopy)
										{
											if (oDragged.Parent == null)
											{
												bTopLevelChanged = true;
												m_oTreeView.RemoveManualNode(oDragged, false);
											}
											else
											{
												oDragged.Parent.RemoveChild(oDragged);
											}
										}

										// The item becomes the first child: through AddChild when
										// the target has none, otherwise as a sibling placed
										// before the current first child.
										OutlineItem oFirstChild = oTargetItem.First;
										if (oFirstChild == null)
										{
											OutlineItem oChildItem = oTargetItem.AddChild(oDraggedItem, m_bIsShiftCopy);
											if (m_bIsShiftCopy)
											{
												oNewSelection = BuildTLNodeRecursive(oChildItem);
												oTarget.AddChild(oNewSelection);
											}
											else
											{
												oTarget.AddChild(oDragged);
											}
										}
										else
										{
											OutlineItem oChildItem = oFirstChild.AddSibling(oDraggedItem, true, m_bIsShiftCopy);
											if (m_bIsShiftCopy)
											{
												oNewSelection = BuildTLNodeRecursive(oChildItem);
												oTarget.InsertChild(0, oNewSelection);
											}
											else
											{
												oTarget.InsertChild(0, oDragged);
											}
										}
										// The target is expanded so the dropped node is visible.
										oTarget.SetCollapse(false);
									}
									break;

								case TLSubItemBookmark.DragTargetEnum.Sibling:
									if (oTarget.Parent != null)
									{
										List<TLNode> lstSiblings = oTarget.Parent.Children;
										int iIndex = lstSiblings.IndexOf(oTarget);
										// Dropping a node onto the sibling just before it would
										// leave the order unchanged, so nothing is done.
										if (iIndex < lstSiblings.Count - 1 && oDragged == lstSiblings[iIndex + 1])
											break;
									}

									OutlineItem oSiblingItem = oTargetItem.AddSibling(oDraggedItem, false, m_bIsShiftCopy);
									if (m_bIsShiftCopy)
									{
										oNewSelection = BuildTLNodeRecursive(oSiblingItem);
										if (oTarget.Parent == null)
										{
											bTopLevelChanged = true;
											m_oTreeView.InsertManualNode(oTarget.ChildIndex + 1, oNewSelection);
										}
										else
										{
											oTarget.Parent.InsertChild(oTarget.ChildIndex + 1, oNewSelection);
										}
									}
									else
									{
										// For a move, the node is removed before the target's
										// ChildIndex is read. Example: siblings A, B, C with A
										// dropped on B leave B, C, then B's index 0 puts A at 1,
										// giving B, A, C.
										if (oDragged.Parent == null)
										{
											bTopLevelChanged = true;
											m_oTreeView.RemoveManualNode(oDragged, false);
										}
										else
										{
											oDragged.Parent.RemoveChild(oDragged);
										}

										if (oTarget.Parent == null)
										{
											bTopLevelChanged = true;
											m_oTreeView.InsertManualNode(oTarget.ChildIndex + 1, oDragged);
										}
										else
										{
											oTarget.Parent.InsertChild(oTarget.ChildIndex + 1, oDragged);
										}
									}
									break;
							}
						}
						finally
						{
							oDoc.TransactionEnd();
						}

						// Any top-level change drops the active tab's cached node list so it is
						// rebuilt on the next tab switch.
						PDFDocumentTab oTab = m_oDocumentManager.ActiveViewManager.GetTab(oDoc) as PDFDocumentTab;
						if (bTopLevelChanged)
							oTab.SetData("Bookmarks", null);

						// Clears the drop marker and selects the moved node, or the new copy.
						oTargetSubItem.DragTarget = TLSubItemBookmark.DragTargetEnum.None;
						m_oRedline.UpdateDocumentState();
						AdjustButtonState();
						m_oTreeView.RebuildLocations(true);
						m_oTreeView.SelectedNode = oNewSelection;
					}
				}
			}
			finally
			{
				// Resets the drag state whether the drop was handled here, by the dock parent, or
				// threw.
				m_bDoDragDrop = false;
				m_bDoPreDragDrop = false;
				m_oLastDragOver = null;
				m_oTreeView.PostPaint = false;
				m_oDelayedScrollTimer.Enabled = false;
			}
		}

		void m_oTreeView_DragEnter(object sender, DragEventArgs e)
		{
			Document oDoc = m_oRedline.ActiveDocument;
			if (DockParent.HandleDragEnter(sender, e, oDoc == null))
				return;

			// Shows the copy or move cursor only for a drag started in this tab.
			if (m_bDoDragDrop)
				e.Effect = m_bIsShiftCopy ? DragDropEffects.Copy : DragDropEffects.Move;
		}

		/// <summary>
		/// Removes the marker when the pointer leaves the tree; m_oLastDragOver itself is kept
		/// until the drop finishes.
		/// </summary>
		void m_oTreeView_DragLeave(object sender, EventArgs e)
		{
			if (m_oLastDragOver != null)
			{
				TLSubItemBookmark oSubItem = m_oLastDragOver.GetSubItem(0) as TLSubItemBookmark;
				if (oSubItem.DragTarget != TLSubItemBookmark.DragTargetEnum.None)
				{
					oSubItem.DragTarget = TLSubItemBookmark.DragTargetEnum.None;
					m_oTreeView.Invalidate();
				}
			}
		}

		/// <summary>
		/// Picks the drop target under the pointer, moves the marker from the previous target,
		/// rejects drops into the dragged subtree, and sets the cursor effect. It then handles
		/// auto-scroll and arms the expand timer for collapsed targets.
		/// </summary>
		void m_oTreeView_DragOver(object sender, DragEventArgs e)
		{
			if (m_bDoDragDrop)
			{
				TLView.MouseNodePositionEnum ePosition;
				Point pntClient = m_oTreeView.PointToClient(new Point(e.X, e.Y));
				// The drag event gives screen coordinates, converted to tree view client
				// coordinates here.
				TLNode oNode = m_oTreeView.FindNodeFromPoint(pntClient, out ePosition);
				oNode = GetDropTargetNode(oNode, ePosition);
				TLSubItemBookmark oSubItem = null;
				bool bInvalidate = true;
				try
				{
					if (m_oLastDragOver != null && m_oLastDragOver != oNode)
					{
						// A new target restarts the 2 second hover before expansion.
						m_oDelayedUpdateNodeTimer.Enabled = false;
						oSubItem = m_oLastDragOver.GetSubItem(0) as TLSubItemBookmark;
						if (oSubItem.DragTarget != TLSubItemBookmark.DragTargetEnum.None)
						{
							oSubItem.DragTarget = TLSubItemBookmark.DragTargetEnum.None;
							bInvalidate = true;
						}
					}

					bool bPhantom = false;
					if (oNode == null)
					{
						// No node but within the first text row means above the first node: a
						// Phantom drop before it. Anywhere else without a node refuses the drop.
						if (pntClient.Y < m_oTreeView.StandardTextHeight)
						{
							bPhantom = true;
							oNode = m_oTreeView.Nodes[0];
						}
						else
						{
							e.Effect = DragDropEffects.None;
							return;
						}
					}

					oSubItem = oNode.GetSubItem(0) as TLSubItemBookmark;
					if (!m_bIsShiftCopy)
					{
						// A node can't be moved into itself or one of its descendants
						TLNode oSelected = SelectedNode;
						for (TLNode oAncestor = oNode; oAncestor != null; oAncestor = oAncestor.Parent)
						{
							if (oAncestor == oSelected)
							{
								e.Effect = DragDropEffects.None;
								return;
							}
						}
					}

					m_oLastDragOver = oNode;
					TLSubItemBookmark.DragTargetEnum eTarget = TLSubItemBookmark.DragTargetEnum.None;
					// Below all rows means after the last top-level node; otherwise the pointer
					// right of the sub item's left edge means Child, and left of it means Sibling.
					if (bPhantom)
						eTarget = TLSubItemBookmark.DragTargetEnum.Phantom;
					else if (ePosition == TLView.MouseNodePositionEnum.Below)
						eTarget = TLSubItemBookmark.DragTargetEnum.Sibling;
					else
						eTarget = oSubItem.Rectangle.X < pntClient.X ? TLSubItemBookmark.DragTargetEnum.Child : TLSubItemBookmark.DragTargetEnum.Sibling;

					if (oSubItem.DragTarget != eTarget)
					{
						oSubItem.DragTarget = eTarget;
						bInvalidate = true;
					}

					e.Effect = m_bIsShiftCopy ? DragDropEffects.Copy : DragDropEffects.Move;
				}
				finally
				{
					if (bInvalidate)
						m_oTreeView.Invalidate();
				}

				// Auto scroll when dragging near the top or bottom edge
				if (pntClient.Y < 25)
				{
					m_oDelayedScrollTimer.Enabled = true;
					// The step grows toward the edge. With SmallChange 10 and the pointer at Y 5:
					// (25 - 5) / 25 * -10 = -8, times 3 gives -24 pixels per tick; the bottom edge
					// uses the same formula with a positive sign.
					m_iScrollSpeed = (int)((25 - pntClient.Y) / 25f * -m_oTreeView.VScrollBar.SmallChange) * 3;
				}
				else if (m_oTreeView.Height - pntClient.Y < 25)
				{
					m_oDelayedScrollTimer.Enabled = true;
					m_iScrollSpeed = (int)((25 - (m_oTreeView.Height - pntClient.Y)) / 25f * m_oTreeView.VScrollBar.SmallChange) * 3;
				}
				else
				{
					m_oDelayedScrollTimer.Enabled = false;
				}

				// The timer is armed only when it isn't already running, so the same collapsed
				// node must be hovered for the full 2 seconds.
				if (m_oLastDragOver != null && m_oLastDragOver.Collapsed && !m_oDelayedUpdateNodeTimer.Enabled)
					m_oDelayedUpdateNodeTimer.Enabled = true;
			}
		}

		/// <summary>
		/// The scroll bar value is the negative of VScrollOffset. It is clamped to Minimum through
		/// Maximum - LargeChange, and the timer stops at either end; with Maximum 500 and
		/// LargeChange 100 the largest value is 400.
		/// </summary>
		void m_oDelayedScrollTimer_Tick(object sender, EventArgs e)
		{
			int iValue = -m_oTreeView.VScrollOffset;
			iValue += m_iScrollSpeed;
			ScrollBar oScrollBar = m_oTreeView.VScrollBar;
			if (iValue < oScrollBar.Minimum)
			{
				iValue = oScrollBar.Minimum;
				m_oDelayedScrollTimer.Enabled = false;
			}
			else if (iValue > oScrollBar.Maximum - oScrollBar.LargeChange)
			{
				iValue = oScrollBar.Maximum - oScrollBar.LargeChange;
				m_oDelayedScrollTimer.Enabled = false;
			}

			if (oScrollBar.Visible)
			{
				oScrollBar.Value = iValue;
				m_oTreeView.VScrollOffset = -iValue;
			}
		}

		/// <summary>
		/// Below all rows maps to the last top-level node and Over to the node itself; Above maps
		/// to the previous node so the drop lands after it. A null result makes DragOver test for
		/// the Phantom case.
		/// </summary>
		TLNode GetDropTargetNode(TLNode pNode, TLView.MouseNodePositionEnum pPosition)
		{
			if (pPosition == TLView.MouseNodePositionEnum.Below)
			{
				int iCount = m_oTreeView.Nodes.Count;
				if (iCount == 0)
					return null;
				return m_oTreeView.Nodes[iCount - 1];
			}

			if (pNode == null)
				return null;

			switch (pPosition)
			{
				case TLView.MouseNodePositionEnum.Above:
					return pNode.PrevNode;
				case TLView.MouseNodePositionEnum.Over:
					return pNode;
				default:
					return null;
			}
		}

		void m_oTreeView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
		}

		void m_oTreeView_MouseDown(object sender, MouseEventArgs e)
		{
			// Only a single click arms a drag, so double clicks go to rename instead.
			if (e.Clicks == 1)
			{
				m_bDoPreDragDrop = true;
				m_bDoDragDrop = false;
				m_pntMouseDown = e.Location;
			}
		}

		void m_oTreeView_MouseUp(object sender, MouseEventArgs e)
		{
			if (m_bDoPreDragDrop)
			{
				m_bDoPreDragDrop = false;
				// A left click released within 8 pixels counts as a click and arms the navigation
				// timer.
				if (e.Clicks == 1 && e.Button == MouseButtons.Left && Math.Abs(e.X - m_pntMouseDown.X) <= 8 && Math.Abs(e.Y - m_pntMouseDown.Y) <= 8)
					m_oToolTipTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Starts the drag once the pointer moves more than 8 pixels on either axis, but only for a
		/// document that allows assembly and a mouse-down over a node. DoDragDrop does not return
		/// until the drop ends.
		/// </summary>
		void m_oTreeView_MouseMove(object sender, MouseEventArgs e)
		{
			if (m_bDoPreDragDrop)
			{
				if (Math.Abs(e.X - m_pntMouseDown.X) > 8 || Math.Abs(e.Y - m_pntMouseDown.Y) > 8)
				{
					if (!m_bDoDragDrop)
					{
						Document oDoc = m_oRedline.ActiveDocument;
						if (oDoc == null)
							return;
						if (!oDoc.DocSecurityFlags.CanAssembleDocument)
							return;

						TLView.MouseNodePositionEnum ePosition;
						TLNode oNode = m_oTreeView.FindNodeFromPoint(m_pntMouseDown, out ePosition);
						if (oNode != null)
						{
							m_oTreeView.SelectedNode = oNode;
							m_oLastDragOver = null;
							m_bDoDragDrop = true;
							m_oTreeView.PostPaint = true;
							// The copy or move choice is fixed for the whole drag when it starts.
							m_bIsShiftCopy = m_oTreeView.CTRLDown;
							m_oTreeView.DoDragDrop(SelectedNode, m_bIsShiftCopy ? DragDropEffects.Copy : DragDropEffects.Move);
						}
					}
				}
			}
		}

		void m_oDelayedUpdateNodeTimer_Tick(object sender, EventArgs e)
		{
			// One-shot: expands the hovered node if it is still collapsed.
			m_oDelayedUpdateNodeTimer.Enabled = false;
			if (m_oLastDragOver != null && m_oLastDragOver.Collapsed)
				m_oLastDragOver.Collapsed = false;
		}

		/// <summary>
		/// Cached state of one document tab under the "Bookmarks" key: its top-level tree nodes,
		/// which carry their children, and the scroll offset to restore.
		/// </summary>
		internal class Bookmarks : ICloneable
		{

			#region Fields

			List<System.Windows.Forms.TreeNode> m_lstTreeNodes;
			List<TLNode> m_lstTLNodes;
			int m_iScrollOffset; // The Vertical scroll offset of the TLView at the time this bookmarks object was last stored (and should be restored)

			#endregion // Fields

			#region Constructors

			public Bookmarks()
			{
				this.m_lstTreeNodes = new List<System.Windows.Forms.TreeNode>();
				this.m_lstTLNodes = new List<TLNode>();
				m_iScrollOffset = 0;
			}

			/// <summary>
			/// The clone gets its own lists of cloned nodes and the same scroll offset.
			/// </summary>
			private Bookmarks(Bookmarks pCloneSource)
			{
				this.m_lstTreeNodes = new List<System.Windows.Forms.TreeNode>();
				foreach (System.Windows.Forms.TreeNode node in pCloneSource.m_lstTreeNodes)
				{
					this.m_lstTreeNodes.Add((System.Windows.Forms.TreeNode)node.Clone());
				}
				this.m_lstTLNodes = new List<TLNode>();
				foreach (TLNode node in pCloneSource.m_lstTLNodes)
				{
					this.m_lstTLNodes.Add((TLNode)node.Clone());
				}
				this.m_iScrollOffset = pCloneSource.m_iScrollOffset;
			}

			#endregion // Constructors

			#region Properties

			public List<System.Windows.Forms.TreeNode> TreeNodes
			{
				get { return this.m_lstTreeNodes; }
			}

			public List<TLNode> TLNodes
			{
				get { return this.m_lstTLNodes; }
			}

			public int ScrollOffset
			{
				get { return this.m_iScrollOffset; }
				set { this.m_iScrollOffset = value; }
			}
			#endregion // Properties

			#region Methods

			public void Add(System.Windows.Forms.TreeNode pTreeNode)
			{
				this.m_lstTreeNodes.Add(pTreeNode);
			}

			public void Add(TLNode pTLNode)
			{
				this.m_lstTLNodes.Add(pTLNode);
			}

			#region ICloneable Members

			public object Clone()
			{
				return new Bookmarks(this);
			}

			#endregion

			#endregion // Methods
		}

		// TLSubItem used to display string in a node with custom font styles and coloring
		public class TLSubItemBookmark : TLSubItemTextbox
		{
			#region Fields

			/// <summary>
			/// The outline entry this sub item shows and edits.
			/// </summary>
			OutlineItem m_oOutlineItem;

			// Custom font and color for specific text style preferences
			Font m_fntCustom;
			Color m_oColor;

			/// <summary>
			/// Drop marker drawn by PostPaint; set by DragOver and cleared when the target changes
			/// or the drop ends.
			/// </summary>
			DragTargetEnum m_eDragTarget;
			#endregion // Fields

			#region Constructors

			/// <summary>
			/// The base gets the title; UpdateFromOutlineItem then sets color, font and text from
			/// the item.
			/// </summary>
			public TLSubItemBookmark(OutlineItem pOutlineItem)
				: base(pOutlineItem.Title, false)
			{
				this.m_oOutlineItem = pOutlineItem;
				this.m_fntCustom = null;
				this.m_oColor = Color.Black;

				this.m_eDragTarget = DragTargetEnum.None;

				this.UpdateFromOutlineItem();
			}

			#endregion // Constructors

			#region Methods

			/// <summary>
			/// Maps the four flag combinations to the shared static fonts, so the DockTabBookmarks
			/// constructor must have created them. Any other flag value leaves the font as it was.
			/// </summary>
			internal void UpdateFromOutlineItem() // Internal for clear intentions and flexible access from the BookmarksTab if needed
			{
				this.m_oColor = this.m_oOutlineItem.Color;
				switch (this.m_oOutlineItem.Flags)
				{
					case OutlineItem.OutlineItemFlagEnu.OUTLINE_ITEM_FLAGS_NONE:
						this.m_fntCustom = m_fntRegular;
						break;
					case OutlineItem.OutlineItemFlagEnu.OUTLINE_ITEM_FLAG_ITALIC:
						this.m_fntCustom = m_fntItalic;
						break;
					case OutlineItem.OutlineItemFlagEnu.OUTLINE_ITEM_FLAG_BOLD:
						this.m_fntCustom = m_fntBold;
						break;
					case (OutlineItem.OutlineItemFlagEnu.OUTLINE_ITEM_FLAG_ITALIC | OutlineItem.OutlineItemFlagEnu.OUTLINE_ITEM_FLAG_BOLD):
						this.m_fntCustom = m_fntBoldItalic;
						break;
				}

				this.m_sText = this.m_oOutlineItem.Title;
			}

			#endregion // Methods

			#region Properties

			public OutlineItem OutlineItem
			{
				get { return this.m_oOutlineItem; }
			}

			public DragTargetEnum DragTarget
			{
				get { return this.m_eDragTarget; }
				set { this.m_eDragTarget = value; }
			}

			#endregion // Properties

			#region Painting

			protected override Color TextColor
			{
				get
				{
					return this.m_oColor;
				}
			}

			protected override Font Font
			{
				get
				{
					return this.m_fntCustom;
				}
			}

			/// <summary>
			/// Child draws a dotted line along the bottom, indented by one text height; Sibling
			/// draws it from the left edge; Phantom draws it 2 pixels below the top. Each adds a
			/// right-pointing triangle at the line's start.
			/// </summary>
			public override void PostPaint(Graphics g)
			{
				Rectangle rect = this.Rectangle;
				int iBottom = rect.Y + rect.Height;
				switch (m_eDragTarget)
				{
					case DragTargetEnum.None:
						return;
					case DragTargetEnum.Child:
						Pen pen = new Pen(Color.Black, 1);
						pen.DashStyle = DashStyle.Dot;
						g.DrawLine(pen, rect.X + m_oTLView.StandardTextHeight, iBottom, rect.X + rect.Width, iBottom);
						pen.Dispose();

						DrawingUtil.DrawTriangle(g, Color.Black, TriangleDirectionEnu.Right, new Point(rect.X + m_oTLView.StandardTextHeight, iBottom), 4);
						break;
					case DragTargetEnum.Sibling:
						pen = new Pen(Color.Black, 1);
						pen.DashStyle = DashStyle.Dot;
						g.DrawLine(pen, rect.X, iBottom, rect.X + rect.Width, iBottom);
						pen.Dispose();

						DrawingUtil.DrawTriangle(g, Color.Black, TriangleDirectionEnu.Right, new Point(rect.X, iBottom), 4);
						break;
					case DragTargetEnum.Phantom:
						pen = new Pen(Color.Black, 1);
						pen.DashStyle = DashStyle.Dot;
						g.DrawLine(pen, rect.X, rect.Y + 2, rect.X + rect.Width, rect.Y + 2);
						pen.Dispose();

						DrawingUtil.DrawTriangle(g, Color.Black, TriangleDirectionEnu.Right, new Point(rect.X, rect.Y + 2), 4);
						break;
				}
			}

			/// <summary>
			/// When the bookmark's target page is the viewer's current page, the text area shrinks
			/// by one text height and a left triangle is drawn in the freed space. Example: width
			/// 200 and text height 16 leave 184 for text, with the triangle at x + 190.
			/// </summary>
			protected override void DoPaint(System.Drawing.Graphics g, System.Drawing.Rectangle pRectangle, System.Drawing.Color pForeColor, bool pActive, bool pWordWrap, bool pAllowMultiline, bool pPopup)
			{
				bool bActive = false;
				Rectangle rect = pRectangle;

				PDFDocumentTab oTab = Redline.Instance.ActiveViewManager.DocumentView.DocumentTab as PDFDocumentTab;
				if (oTab != null && oTab.GetViewer().CurrentPage == this.m_oOutlineItem.TargetPage)
				{
					bActive = true;
					rect = new Rectangle(rect.X, rect.Y, rect.Width - this.m_oTLView.StandardTextHeight, rect.Height);
				}

				base.DoPaint(g, rect, pForeColor, pActive, pWordWrap, pAllowMultiline, pPopup);

				if (bActive)
				{
					DrawingUtil.DrawTriangle(g, Color.Black, TriangleDirectionEnu.Left, new Point(rect.X + rect.Width + 6, rect.Y + rect.Height / 2), 6);
				}
			}

			/// <summary>
			/// The clone points at the same OutlineItem, copies layout and style fields, and has no
			/// parent until it is added to a node; its drop marker starts as None.
			/// </summary>
			public override ATLSubItem Clone()
			{
				TLSubItemBookmark n = new TLSubItemBookmark(this.m_oOutlineItem); // Just take the text, we'll overwrite most other properties
				n.m_oTLView = this.m_oTLView;
				n.m_oParent = null;
				n.m_oLocation = this.m_oLocation;
				n.m_iWidth = this.m_iWidth;
				n.m_bReadOnly = this.m_bReadOnly;
				n.m_oColumn = this.m_oColumn;

				// TLSubItemBookmarks specific fields
				n.m_fntCustom = this.m_fntCustom;
				n.m_oColor = this.m_oColor;
				return n;
			}

			#endregion // Painting

			/// <summary>
			/// None shows no marker; Child drops as first child, Sibling right after the target,
			/// and Phantom before the first top-level node.
			/// </summary>
			public enum DragTargetEnum
			{
				None,
				Child,
				Sibling,
				Phantom,
			}
		}

		#endregion // Methods

	}
}
