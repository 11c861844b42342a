/*
 * A dockable tab shows a document's markups in a tree-list view with many optional columns, a
 * toolbar for expanding, stepping through, filtering and choosing columns, and a context menu. The
 * constructor builds the columns and records their default keys. It subscribes to core and
 * document events only when a core exists, and Initialize then picks up the active document
 * context and rebuilds the list. Typing in the filter box first turns off any active markup
 * filter. It then runs FilterNode over the children of each top-level node, hides tree nodes that
 * fail the text search and copies that hidden state onto their markups. The viewer is refreshed
 * only when some markup's visibility actually changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Framework.Dock;
using Mirilix.Framework.Support;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.View;

using DradeZa;
using DradeZa.Annotations;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using TLView = Mirilix.Utilities.GUI.TreeListView.TLView;
using Timer = System.Windows.Forms.Timer;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabMarkup : DockTab
	{
		#region UI Components
		/// <summary>
		/// The tree-list control is created in InitializeComponent, so the constructor must call
		/// that before it adds columns or hooks events.
		/// </summary>
		internal TLView		tlView;
		#endregion

		TLColumn tlColumnSubject;
		TLColumn tlColumnPage;
		TLColumn tlColumnPageIndex;
		TLColumn tlColumnLock;
		TLColumn tlColumnStatus;
		TLColumn tlColumnCheckmark;
		TLColumn tlColumnAuthor;
		TLColumn tlColumnDate;
		TLColumn tlColumnCreationDate;
		TLColumn tlColumnColor;
		TLColumn tlColumnX;
		TLColumn tlColumnY;
		TLColumn tlColumnWidth;
		TLColumn tlColumnHeight;
		TLColumn tlColumnComments;
		TLColumn tlColumnLength;
		TLColumn tlColumnArea;
		TLColumn tlColumnVolume;
		TLColumn tlColumnCount;
		TLColumn tlColumnMeasurement;
		TLColumn tlColumnWallArea;
		TLColumn tlColumnLabel;
		TLColumn tlColumnSequence;
		TLColumn tlColumnView3D;
		TLColumn tlColumnLayer;
		TLColumn tlColumnSpace;
		List<TLColumn> m_oColumns;
		/// <summary>
		/// Holds the serialization key of every column in the order they were added, captured once
		/// in the constructor before any header reordering can happen.
		/// </summary>
		List<string> m_oDefaultColumnKeys;
		TLColumn tlColumnExtra;


		#region Member Vars
		IContainer					components				= null;
		bool						m_bLibraryBatchEdit		= false;
		bool						m_bDocumentBatchEdit	= false;
		bool						m_bMultiSelectActions	= false;
		DocumentContext				m_oDocumentContext		= null;			// active doc context
		List<AnnotationMarkup>		m_oMarkups				= null;
		Dictionary<string,int>		m_oSubjectCounts		= null;
		Dictionary<string,bool>		m_oSubjectExpandStates	= null;
		bool						m_bCommentsCollapsed	= false;
		ContextMenuStrip			contextMenuStripTree;
		ToolStripMenuItem			copyTreeContextMenuToolStripMenuItem;
		ToolStripMenuItem			expandTreeContextMenuToolStripMenuItem;
		List<ATLSubItem>			m_oSubItems;
		#endregion


		#region Toolstrip Items
		ToolStripButton				toolStripButtonExpand;
		ToolStripButton				toolStripButtonCollapse;
		ToolStripButton				toolStripButtonPrevious;
		ToolStripButton				toolStripButtonNext;
		ToolStripButton				toolStripButtonFilter;
		ToolStripButton				toolStripButtonClearFilters; 
		ToolStripTextBox			toolStripTextBoxFilter;
		NorraReltripDropDownButton	toolStripDropDownColumns;
		#endregion


		#region Main Table Actions
		public event					Handler OnProcessDelete;
		public event					Handler OnBeforeSelectedNodesChangedProcessed;
		public event	TLView.TLSubItemMouseHandler		OnBeforeContextMenuShow;
		public event	TLView.TLSubItemCheckBoxHandler		OnCheckBoxCheckChanged;
		#endregion

		#region MenuItems
		ToolStripMenuItem			copyToolStripMenuItem;
		ToolStripMenuItem			expandToolStripMenuItem;
		#endregion



		/// <summary>
		/// filterTextBox_TextChanged compares the new text with this value to decide whether the
		/// search only narrows the previous one.
		/// </summary>
		string						m_sLastFilterText		= string.Empty;		// old filter box text
		/// <summary>
		/// It is true for the whole run of filterTextBox_TextChanged and is reset in its finally
		/// block, even on an early return.
		/// </summary>
		bool						m_bFiltering			= false;			// a check against unwanted recursion
		ProgressSpinner				m_oProgressSpinner		= null;
		/// <summary>
		/// Ticks every 80 ms into spinnerTimer_Tick; the constructor creates it but does not start
		/// it.
		/// </summary>
		Timer						m_oSpinnerTimer			= null;
		bool						m_bJumpToggle			= false;
		int							m_iCachedNodeIndex		= 0;



		/// <summary>
		/// The buttons are created and wired to their click handlers, then assembled in display
		/// order with separators. A hide button built by the core feature manager for "Markup.Hide"
		/// sits between the clear-filters button and the filter box.
		/// </summary>
		public override ColorUtil.MirilixToolStrip BuildToolStrip()
		{
			toolStripButtonExpand = new ToolStripButton( Properties.Resources.expand );
			toolStripButtonExpand.ToolTipText = Properties.Resources.StrExpandAll;
			toolStripButtonExpand.Click	+= expandAll_Click;

			toolStripButtonCollapse = new ToolStripButton( Properties.Resources.collapse );
			toolStripButtonCollapse.ToolTipText = Properties.Resources.StrCollapseAll;
			toolStripButtonCollapse.Click	+= collapseAll_Click;

			toolStripButtonPrevious = new ToolStripButton( Properties.Resources.up );
			toolStripButtonPrevious.ToolTipText = Properties.Resources.StrPrevious;
			toolStripButtonPrevious.Click	+= previous_Click;

			toolStripButtonNext = new ToolStripButton( Properties.Resources.down );
			toolStripButtonNext.ToolTipText = Properties.Resources.StrNext;
			toolStripButtonNext.Click	+= next_Click;

			toolStripButtonFilter = new ToolStripButton( Properties.Resources.StrFilter, Properties.Resources.filter );
			toolStripButtonFilter.AutoToolTip = false;
			toolStripButtonFilter.Click	+= filter_Click;

			toolStripButtonClearFilters = new ToolStripButton( Properties.Resources.trashcan );
			toolStripButtonClearFilters.ToolTipText = Properties.Resources.StrClearFilters;
			toolStripButtonClearFilters.Click	+= clearFilters_Click;

			toolStripTextBoxFilter = new ToolStripTextBox();
			toolStripTextBoxFilter.AutoSize			= false;
			// The filter box font is scaled from the tab's own font, so a 10 pt tab font gives an
			// 8 pt box.
			toolStripTextBoxFilter.Font				= new Font( this.Font.FontFamily, this.Font.Size * 0.8f ); // make relative
			toolStripTextBoxFilter.BackColor		= SystemColors.ControlLightLight;
			// AutoSize is off above so this fixed width of 100 is kept.
			toolStripTextBoxFilter.Width			= 100;

			// handle internal text box events for the filtering
			toolStripTextBoxFilter.TextBox.ParentChanged += filterTextBox_ParentChanged;
			toolStripTextBoxFilter.TextChanged			+= filterTextBox_TextChanged;

			toolStripDropDownColumns = new NorraReltripDropDownButton( Properties.Resources.StrColumns, Properties.Resources.columns );
			toolStripDropDownColumns.AutoToolTip = false;

			ColorUtil.MirilixToolStrip toolStrip = new ColorUtil.MirilixToolStrip( toolStripButtonExpand, toolStripButtonCollapse, new ToolStripSeparator(),
				toolStripButtonPrevious, toolStripButtonNext, new ToolStripSeparator(),
				toolStripButtonFilter, toolStripButtonClearFilters, Redline.Core.FeatureManager["Markup.Hide"].BuildToolbarButton(),
				toolStripTextBoxFilter, new ToolStripSeparator(),
				toolStripDropDownColumns
				);
			toolStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;

			toolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			toolStrip.OverflowButton.DropDown.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			// Any click on the strip itself is routed to msCleanup.
			toolStrip.Click += this.msCleanup;

			return toolStrip;
		}

		#region constructor and deconstructor
		/// <summary>
		/// The order of steps matters here: controls first, then columns, then view options, then
		/// event hooks, and RefreshDisplay last, once every box it may read exists.
		/// </summary>
		public DockTabMarkup()
		{
			InitializeComponent();

			tlColumnSubject = new TLColumn( "Subject", Properties.Resources.StrSubject, 200, true, false );
			tlColumnPage = new TLColumn( "Page", Properties.Resources.StrPage, 75, true );
			tlColumnPageIndex = new TLColumn( "Page Index", Properties.Resources.StrPageIndex, 75, false );
			tlColumnLock = new TLColumn( "Lock", Properties.Resources.StrLock, 75, true, false );
			tlColumnStatus = new TLColumn( "Status", Properties.Resources.StrStatus, 100, true, false );
			tlColumnCheckmark = new TLColumn( "Checkmark", Properties.Resources.StrCheckmark, 100, true, false );
			tlColumnAuthor = new TLColumn( "Author", Properties.Resources.StrAuthor, 150, true, false );
			tlColumnDate = new TLColumn( "Date", Properties.Resources.StrDate, 150, true );
			tlColumnCreationDate = new TLColumn( "Creation Date", Properties.Resources.StrCreationDate, 160, false );
			tlColumnColor = new TLColumnColor( "Color", Properties.Resources.StrColor, 100, true, false );
			tlColumnX = new TLColumn( "X", "X", 50, false ); 
			tlColumnY = new TLColumn( "Y", "Y", 50, false );
			tlColumnWidth = new TLColumn( "Width", Properties.Resources.StrWidth, 50, false );
			tlColumnHeight = new TLColumn( "Height", Properties.Resources.StrHeight, 50, false );
			tlColumnComments = new TLColumn( "Comments", Properties.Resources.StrComments, 300, true, false );
			tlColumnLength = new TLColumn( "Length", Properties.Resources.StrLength, 50, false);
			tlColumnArea = new TLColumn( "Area", Properties.Resources.StrArea, 50, false);
			tlColumnVolume = new TLColumn( "Volume", Properties.Resources.StrVolume, 50, false);
			tlColumnCount = new TLColumn( "Count", Properties.Resources.StrCount, 50, false);
			tlColumnMeasurement = new TLColumn( "Measurement", Properties.Resources.StrMeasurement, 50, false);
			tlColumnWallArea = new TLColumn( "Wall Area", Properties.Resources.StrWallArea, 50, false);
			tlColumnLabel = new TLColumn( "Label", Properties.Resources.StrLabel, 200, false, false);
			tlColumnSequence = new TLColumn( "Sequence", Properties.Resources.StrSequence, 50, false);
			tlColumnView3D = new TLColumn( "View3D", Properties.Resources.Str3DView, 100, false );
			tlColumnLayer = new TLColumn( "Layer", Properties.Resources.StrLayer, 120, false, false);
			tlColumnSpace = new TLColumn( "Space", Properties.Resources.StrSpace, 100, false);
			tlView.AddColumn( tlColumnSubject );
			tlView.AddColumn( tlColumnPage );
			tlView.AddColumn( tlColumnPageIndex );
			tlView.AddColumn( tlColumnLock );
			tlView.AddColumn( tlColumnStatus );
			tlView.AddColumn( tlColumnCheckmark );
			tlView.AddColumn( tlColumnAuthor );
			tlView.AddColumn( tlColumnDate );
			tlView.AddColumn( tlColumnCreationDate );
			tlView.AddColumn( tlColumnColor );
			tlView.AddColumn( tlColumnX );
			tlView.AddColumn( tlColumnY );
			tlView.AddColumn( tlColumnWidth );
			tlView.AddColumn( tlColumnHeight );
			tlView.AddColumn( tlColumnComments );
			tlView.AddColumn( tlColumnLength );
			tlView.AddColumn( tlColumnArea );
			// Wall Area is added before Volume and Count, so the default display order differs
			// from the order of the field declarations.
			tlView.AddColumn(tlColumnWallArea);
			tlView.AddColumn(tlColumnVolume);
			tlView.AddColumn(tlColumnCount);
			tlView.AddColumn( tlColumnMeasurement );
			tlView.AddColumn( tlColumnLabel );
			tlView.AddColumn( tlColumnSequence );
			tlView.AddColumn( tlColumnView3D );
			tlView.AddColumn( tlColumnLayer );
			tlView.AddColumn( tlColumnSpace );
			m_oColumns = new List<TLColumn>();
			m_oDefaultColumnKeys = new List<string>();
			// This runs after every AddColumn call, so the default key list matches the initial
			// column order exactly.
			foreach ( TLColumn col in tlView.TLColumns )
			{
				m_oDefaultColumnKeys.Add( col.SerializationKey );
			}

			// Page starts as the active column, and only the Date and Creation Date columns are
			// registered as sortable.
			tlView.ActiveColumn		= tlColumnPage;
			tlView.AddSortableColumn(tlColumnDate);
			tlView.AddSortableColumn( tlColumnCreationDate );

			// set some top level options
			tlView.ShowTotals = true;
			tlView.AllowHeaderReorder		= true;
			tlView.AllowTreeRightClick		= true;
			tlView.DrawTreeSeparators		= true;
			tlView.UseBoldInTLTree			= true;
			tlView.UpdateUITheme();

			m_bMultiSelectActions = false;

			// boxes we use generally
			m_oMarkups				= new List<AnnotationMarkup>();
			m_bLibraryBatchEdit		= false;
			m_bDocumentBatchEdit	= false;
			m_oSubjectCounts		= new Dictionary<string, int>();
			m_oSubjectExpandStates	= new Dictionary<string, bool>();
			m_bCommentsCollapsed	= false;
			m_sLastFilterText		= string.Empty;
			m_bFiltering			= false;

			// set the event handler for key presses
			tlView.OnKeyDownExtra						+= tlView_KeyDownExtra;
			tlView.OnKeyUpExtra							+= tlView_KeyUpExtra;
			tlView.OnBeforeMouseWheel					+= tlView_BeforeMouseWheel;
			this.tlView.Paint			+= tlView_Paint;


			// Apply coloring to context menu
			contextMenuStripTree.ImageScalingSize = FormsUtil.ImageScalingSize;
			contextMenuStripTree.Renderer = ColorUtil.BB_RENDERER;
			ColorUtil.UpdateContextMenu( contextMenuStripTree );


			// Things to do once we have a core.
			if ( Redline.Core != null )
			{
				// listen for color updates, document changes, and annotation changes
				Redline.Core.OnColorUpdate					+= UpdateColors;
				Redline.Core.OnDocumentContextSwitch		+= core_DocumentContextSwitch;
				Redline.Core.OnDocumentContextOpened		+= core_DocumentContextOpened;
				Redline.Core.OnBeforeDocumentContextClose	+= core_BeforeDocumentContextClose;
				Redline.Core.OnAnnotationsSwitch			+= core_AnnotationsSwitch;
				Redline.Core.OnViewRefresh					+= core_ViewRefresh;
				Redline.Core.OnAnnotationsLoaded			+= core_AnnotationsLoaded;
				PreferenceKeg.OnUnitsChanged				+= preferences_UnitsChanged;

				Documents docs = Redline.Core.Documents;
				docs.OnAnnotationBeforeAdd			+= documents_AnnotationBeforeAdd;
				docs.OnAnnotationAdd				+= documents_AnnotationAdd;
				docs.OnAnnotationDelete				+= documents_AnnotationDelete;
				docs.OnAnnotationUpdate				+= documents_AnnotationUpdate;
				docs.OnAnnotationParentUpdate		+= documents_AnnotationParentUpdate;
				docs.OnAnnotationPaste				+= documents_AnnotationPaste;
				docs.OnAnnotationInputSelection		+= documents_AnnotationInputSelection;
				docs.OnImportComments				+= documents_ImportComments;
				docs.OnDocClosed					+= documents_DocClosed;
				docs.OnDocSaved						+= documents_DocSaved;
				docs.OnSpaceAdded					+= documents_SpaceAdded;
				docs.OnSpaceDeleted					+= documents_SpaceDeleted;
				docs.OnSpaceEdited					+= documents_SpaceEdited;
				docs.OnSpacesBatchTransactionEnd	+= documents_SpacesBatchTransactionEnd;

				Redline.Core.OnRedlineLoadComplete			+= core_RedlineLoadComplete;
				// The end of a batch annotation edit is reported separately, which lets batch
				// changes be handled once instead of per annotation.
				Redline.Core.BatchAnnotationManager.OnEndBatch += batchAnnotationManager_EndBatch;

				Redline.Core.OnSuspendRefresh += core_SuspendRefresh;
				Redline.Core.OnResumeRefresh += core_ResumeRefresh;

				Redline.Core.OnSpacesUpdate += core_SpacesUpdate;
				Redline.Core.Documents.OnAnnotation3DEditView += documents_Annotation3DEditView;
				Redline.Core.Documents.OnAnnotationUngroup += documents_AnnotationUngroup;
			}

			// set TLView events
			tlView.OnSelectedNodesChanged				+= tlView_SelectedNodesChanged;
			tlView.OnSubItemMouseDown					+= tlView_SubItemMouseDown;
			tlView.OnSubItemCheckBoxCheckChanged		+= tlView_SubItemCheckBoxCheckChanged;
			tlView.OnNodeCollapseChanged				+= tlView_NodeCollapseChanged;
			tlView.OnDropDownButtonClick				+= tlView_DropDownButtonClick;
			tlView.OnColumnReorder						+= tlView_ColumnReorder;

			// preferences We use
			PreferenceKeg.OnPreferencesUpdated += preferences_Updated;

			m_oProgressSpinner = new ProgressSpinner();
			m_oSpinnerTimer = new Timer();
			m_oSpinnerTimer.Interval = 80;
			m_oSpinnerTimer.Tick += spinnerTimer_Tick;

			// The cached node location starts at -1 before the first RefreshDisplay.
			CachedNodeLocationIndex = -1;
			RefreshDisplay();
		}
		/// <summary>
		/// The base setup runs first. The list is rebuilt only when an active document context
		/// exists; otherwise m_oDocumentContext stays null and the filter handler returns early.
		/// </summary>
		public override void Initialize( string pKey, string pText, ADockTabExtender pExtender )
		{
			base.Initialize( pKey, pText, pExtender );

			DocumentContext dc = Redline.Core.ActiveDocumentContext;
			if ( dc != null )
			{
				m_oDocumentContext = dc;
				RebuildMarkupList( m_oDocumentContext );
				RefreshDisplay();
			}

		}
		/// <summary>
		/// Disposing the components container also disposes contextMenuStripTree, which
		/// InitializeComponent creates with that container as its owner.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabMarkup));
			this.tlView = new Mirilix.Utilities.GUI.TreeListView.TLView();
			this.contextMenuStripTree = new ContextMenuStrip( this.components );
			this.copyTreeContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.expandTreeContextMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStripTree.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlView
			// 
			this.tlView.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.tlView, "tlView");
			this.tlView.Name = "tlView";
			// 
			// contextMenuStripTree
			// 
			this.contextMenuStripTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyTreeContextMenuToolStripMenuItem,
            this.expandTreeContextMenuToolStripMenuItem});
			this.contextMenuStripTree.Name = "contextMenuStripTree";
			resources.ApplyResources(this.contextMenuStripTree, "contextMenuStripTree");
			// 
			// copyTreeContextMenuToolStripMenuItem
			// 
			this.copyTreeContextMenuToolStripMenuItem.Image = global::Mirilix.Properties.Resources.copy;
			this.copyTreeContextMenuToolStripMenuItem.Name = "copyTreeContextMenuToolStripMenuItem";
			resources.ApplyResources(this.copyTreeContextMenuToolStripMenuItem, "copyTreeContextMenuToolStripMenuItem");
			this.copyTreeContextMenuToolStripMenuItem.Click += new System.EventHandler(this.copyTreeContextMenuToolStripMenuItem_Click);
			// 
			// expandTreeContextMenuToolStripMenuItem
			// 
			this.expandTreeContextMenuToolStripMenuItem.Name = "expandTreeContextMenuToolStripMenuItem";
			resources.ApplyResources(this.expandTreeContextMenuToolStripMenuItem, "expandTreeContextMenuToolStripMenuItem");
			this.expandTreeContextMenuToolStripMenuItem.Click += new System.EventHandler(this.expandTreeContextMenuToolStripMenuItem_Click);
			// 
			// DockTabMarkup
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.tlView);
			this.Name = "DockTabMarkup";
			this.contextMenuStripTree.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// This handler is hooked to the core's color update event. It restyles the tool strip,
		/// both context menus and the columns drop-down, re-applies the tree view theme, and then
		/// recolors each top-level node through UpdateNodeColors.
		/// </summary>
		private void UpdateColors()
		{
			this.m_oToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
			this.m_oToolStrip.OverflowButton.DropDown.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			this.m_oToolStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			ColorUtil.UpdateContextMenu( contextMenuStripTree );
			ColorUtil.UpdateContextMenu( this.m_oContextMenu );
			ColorUtil.UpdateDropDownButton( toolStripDropDownColumns );

			tlView.UpdateUITheme();
			foreach ( TLNode tln in tlView.Nodes )
			{
				UpdateNodeColors( tln );
			}
		}

		#region msContextMenu

		/// <summary>
		/// Builds the tab's context menu with a Copy item and an Expand item, then applies the
		/// current colors before returning it.
		/// </summary>
		public override ContextMenuStrip BuildContextMenu()
		{
			ContextMenuStrip menu = FormsUtil.BuildContextMenu();
			copyToolStripMenuItem = new ToolStripMenuItem( Properties.Resources.StrCopy, Properties.Resources.copy, this.copyToolStripMenuItem_Click );
			expandToolStripMenuItem = new ToolStripMenuItem( Properties.Resources.StrExpand, null, this.expandToolStripMenuItem_Click );
			menu.Items.AddRange( new ToolStripItem[] { copyToolStripMenuItem, expandToolStripMenuItem } );
			ColorUtil.UpdateContextMenu( menu );
			return menu;
		}

		private void copyToolStripMenuItem_Click( object pSender, EventArgs pE )
		{
			// The text to copy is taken from the Tag of the clicked menu item; a null or empty tag
			// leaves the clipboard unchanged.
			string txt = (pSender as ToolStripMenuItem).Tag as string;
			if ( !string.IsNullOrEmpty( txt ) )
			{
				Clipboard.SetText( txt );
			}
		}

		private void expandToolStripMenuItem_Click( object pSender, EventArgs pE )
		{
			if ( tlView.SelectedNode != null )
			{
				// Toggles the selected node, so one click expands a collapsed node and collapses
				// an expanded one; with no selection, nothing happens.
				tlView.SelectedNode.Collapsed = !tlView.SelectedNode.Collapsed;
			}
		}


		private void filterTextBox_TextChanged( object pSender, EventArgs pE )
		{
			try
			{
				// The flag is set before the null check so that the finally block resets it on
				// every path.
				m_bFiltering = true; // no processing during filter changes

				if ( m_oDocumentContext == null ) return;

				Tabs.Markup.MarkupFilterInfo mfi = _getMarkupFilterInfo( m_oDocumentContext );
				// When a markup filter is active or FilterAll is set, it is undone first.
				// FilterAll markups are toggled back, the filter info is cleared and disabled, the
				// list is rebuilt and the view refreshed, so the text search starts from the full
				// list.
				if (mfi.FilteringEnabled || mfi.FilterAll)
				{
					if (mfi.FilterAll)
					{
						mfi.ToggleMarkups();
					}
					mfi.Clear();
					mfi.FilteringEnabled = false;
					RebuildMarkupList( m_oDocumentContext );
					Redline.Core.DoViewRefresh();
				}


				bool isNewSearch	= true;
				string searchText	= toolStripTextBoxFilter.Text;
				// A search counts as narrowing only when the previous text was non-empty and the
				// new text starts with it. Going from "wal" to "wall" narrows, so already hidden
				// nodes are skipped. Going from "wall" to "wa" is a new search, so every node is
				// tested again.
				if ( !string.IsNullOrEmpty( m_sLastFilterText ) && searchText.StartsWith( m_sLastFilterText ) ) // a subset of the last filter
				{
					isNewSearch = false;
				}

				bool changedVis = false; // a change in visibility was made

				// no filter for level 0 nodes
				foreach ( TLNode tln in tlView.Nodes )
				{
					// that 0 level are pages, everything under should be enabled or not
					foreach ( TLNode tlc in tln.Children )
					{
						// A top-level node is never hidden itself. It is expanded when any of its
						// direct children is kept and the filter text is not empty.
						if ( FilterNode( tlc, searchText, isNewSearch,
							ref changedVis ) && !string.IsNullOrEmpty(searchText) )
						{
							tln.SetCollapse( false );
						}
					}
				}

				// Stored only after the whole pass, so the next keystroke compares against the
				// text that was actually applied.
				m_sLastFilterText = searchText;

				// redraw and refresh everything
				tlView.RebuildLocations( true );
				if ( changedVis ) // if we made a change, update the viewer
				{
					Redline.Core.DoViewRefresh();
				}
			}
			finally
			{
				m_bFiltering = false;
			}
		}

		/// <summary>
		/// Processes the search for a given node recursively
		/// </summary>
		/// <param name="pNode"> node in tree to process </param>
		/// <param name="pFilterText"> the filter text </param>
		/// <param name="pUnhideAll"> show all nodes from heirarchy or we are simply restricting more? </param>
		/// <param name="pChanged"> has the document changed as a result of this (will be updated) </param>
		/// <returns> true if we want to keep the nodes in the heirarchy </returns>
		bool FilterNode( TLNode pNode, string pFilterText, bool pUnhideAll, ref bool pChanged )
		{
			// On a narrowing search, a node that is already hidden stays hidden and its subtree is
			// not visited at all.
			if ( !pUnhideAll && pNode.Hidden )
			{
				return false;
			}
			// does the search text match the name of the node
			bool nowHidden = !pNode.Search( pFilterText, true );

			// The hidden flag and the markup filter info are written only on an actual change, so
			// pChanged is set true only when a markup's visibility really flips. Nodes whose Tag
			// is not an AnnotationMarkup change in the tree without touching pChanged.
			if ( pNode.Hidden != nowHidden )
			{
				pNode.Hidden = nowHidden;
				AnnotationMarkup anno = pNode.Tag as AnnotationMarkup;
				if ( anno != null )
				{
					pChanged = true;
					_setMarkupFilterInfo( anno, nowHidden );
				}
			}

			// A node is kept when it matches itself or, below, when any visited child is kept.
			bool keep = !nowHidden;

			// if the node is visible, lets search the children
			if ( !pNode.Hidden )
			{
				foreach ( TLNode child in pNode.Children )
				{
					// recurse search to children
					if ( FilterNode( child, pFilterText, pUnhideAll, ref pChanged ) ) // keep this by the filter
					{
						keep = true;
						// Expanding on a kept child is skipped for empty filter text, so clearing
						// the box does not force nodes open.
						if ( !string.IsNullOrEmpty( pFilterText ) )
						{
							pNode.SetCollapse( false );
						}
					}
				}
			}

			return keep;
		}
		#endregion
	}
}
