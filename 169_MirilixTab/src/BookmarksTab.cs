/*
 * Lets the user lay out PDF bookmarks for a drawing and builds them while pages are published.
 * HandleStateChange rebuilds the visible tree from the layouts chosen by WhatToPlot, the naming
 * mode and the custom bookmarks in m_alCustomBookmarks, and UpdateBookmarkNodes copies tree edits
 * back into that list before a rebuild or save. LoadSettings and OnOk keep the options and custom
 * bookmarks as a flat string array in the document's "Bookmarks" native data. During output,
 * OnSaveAsBegin arms a reset, OnAddPage adds one node per page to the hidden treeViewGrassyKnoll,
 * and OnSaveAsNotify flushes the last drawing and writes every node. Defaults for new bookmarks
 * live in the current user's registry.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.Win32;

using SelviDex;

namespace Mirilix.Tab
{
	/// <summary>
	/// This allows the users to predefine PDF Bookmarks for quick insertion based off layout names.
	/// </summary>
	public class BookmarksTab : ATabin
	{	
		private System.Windows.Forms.GroupBox groupBoxPDFBookmarks;

		private System.Windows.Forms.GroupBox groupBoxBookmarkStructure;
		private System.Windows.Forms.RadioButton		 radioButtonDrawingName;
		private System.Windows.Forms.Label				 labelTopLevelNode;
		/// <summary>
		/// Visible, editable preview of the bookmark outline; the handlers below cast every node in
		/// it to BookmarkNode, so only BookmarkNode instances may be added.
		/// </summary>
		private System.Windows.Forms.TreeView			 treeViewStructure;
		private System.Windows.Forms.CheckBox		     checkBoxGenerateSinglePagePDFBookmarks;
		private System.Windows.Forms.CheckBox			 checkBoxOpenReaderWithBookmarks;
		private System.Windows.Forms.CheckBox			 checkBoxEnableBookmarks;
		private System.Windows.Forms.RadioButton		 radioButtonUseDrawingLayoutName;
		private System.Windows.Forms.RadioButton         radioButtonUseLayoutName;
		private System.Windows.Forms.CheckBox            checkBoxIncludePageNumbers;
		private System.Windows.Forms.CheckBox            checkBoxGeneralAnnotations;
		private System.Windows.Forms.CheckBox            checkBoxHyperlinks;
		private System.Windows.Forms.CheckBox            checkBoxBlockAttributes;
		private System.Windows.Forms.CheckBox            checkBoxCustomFileProperties;
		private System.Windows.Forms.Label               labelAddBookmarksFor;
		private System.Windows.Forms.TextBox             textBoxHelp;
		private System.Windows.Forms.Button              buttonAdd;
		private System.Windows.Forms.Button              buttonEdit;
		private System.Windows.Forms.Button              buttonDelete;
		private System.Windows.Forms.Label               labelCustom;
		/// <summary>
		/// Hidden tree that collects the bookmarks for the output being generated; OnAddPage fills
		/// it page by page and OnSaveAsNotify walks it to write the outline.
		/// </summary>
		private System.Windows.Forms.TreeView            treeViewGrassyKnoll;
		/// <summary>
		/// Item order matters: buttonAdd_Click maps SelectedIndex 0 to 3 onto SnapshotView,
		/// LinkToFile, Hyperlink and JumpToPage in that order, and treeViewStructure_AfterSelect
		/// sets Text to these exact strings.
		/// </summary>
		private System.Windows.Forms.ComboBox            comboBoxSelectType;
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Running 1-based page number for the current output; it is reset only when OnAddPage
		/// starts a new document, not between drawings, so it numbers pages across the whole PDF.
		/// Example: drawing A with two pages followed by drawing B gives B's first page the value
		/// 3.
		/// </summary>
		private int                                      m_nLayoutCounter = 1;
		/// <summary>
		/// Index of the current page within the active drawing, used to pick from the page setup's
		/// Views list; -1 means no page of the drawing has been seen yet.
		/// </summary>
		private int                                      m_nBatchCounter = -1;
		/// <summary>
		/// True between OnBatchBegin and OnBatchEnd; while it is set, OnAddPage keeps the sheet
		/// name it is given instead of looking it up in Views.
		/// </summary>
		private bool                                     m_bBatchCreation = false;
		/// <summary>
		/// Root node for the drawing whose pages are being added in drawing-name mode; null in the
		/// other modes and after OnAddPage has moved it into treeViewGrassyKnoll.
		/// </summary>
		private BookmarkNode                             m_bnDrawingRoot = null;
		/// <summary>
		/// Name of the drawing whose pages OnAddPage is currently adding; a change in the active
		/// document's name marks the start of a new drawing.
		/// </summary>
		private string                                   m_sCurrentDrawingName = null;
		/// <summary>
		/// Set by OnSaveAsBegin so the next OnAddPage reloads settings and clears the output tree
		/// before adding its page.
		/// </summary>
		private bool                                     m_bNewDocument = false;
		/// <summary>
		/// Bookmark currently being created or edited through the dialog; it also supplies
		/// LayoutName and receives the picked corners in OnGetRectangle.
		/// </summary>
		private BookmarkNode                             m_ttBookmarkDefaults;
		/// <summary>
		/// Tells OnGetRectangle whether an accepted dialog replaces the selected node (edit) or
		/// adds a child under it (add).
		/// </summary>
		private bool                                     m_bModify = false;
		/// <summary>
		/// Custom bookmarks, each tied to its place by ParentPath: a drawing name for entries at
		/// drawing level, or a layout node's BookmarkName (drawing name followed by layout name).
		/// </summary>
		private ArrayList                                m_alCustomBookmarks;
		/// <summary>
		/// Maps drawing name plus sheet name to the page number of the first page seen for that
		/// layout; RecurseNodes uses it to point JumpToPage and SnapshotView bookmarks at the right
		/// page. Example: drawing Plan with sheets L1 then L2 yields PlanL1 to 1 and PlanL2 to 2.
		/// </summary>
		internal Hashtable                               m_htFirstLayouts;
		/// <summary>
		/// Help texts keyed by resource name, filled once by LoadResourceStrings and shown in
		/// textBoxHelp as the mouse moves over controls.
		/// </summary>
		private Hashtable                                m_htBookmarkTabTipsDefault;

		#region properties
		/// <summary>
		/// Builds the controls and empty collections; loading registry defaults into
		/// m_ttBookmarkDefaults waits for Init, because the registry path is read through
		/// m_oPlugin.
		/// </summary>
		public BookmarksTab() : base()
		{
			InitializeComponent();
			base.Caption            = "Bookmarks";
			base.HelpContextID      = 490;
			
			m_bBatchCreation = false;
			m_ttBookmarkDefaults = new BookmarkNode();

			m_alCustomBookmarks = new ArrayList();
			m_htFirstLayouts = new Hashtable();
			m_htBookmarkTabTipsDefault = new Hashtable();
		}

		/// <summary>
		/// Returns the layout of the pending bookmark, or null when there is none.
		/// </summary>
		public override string LayoutName
		{
			get 
			{
				// make sure we're not null anymore
				if(m_ttBookmarkDefaults == null)
					return null;
				
				return m_ttBookmarkDefaults.Layout;
			}
		}
		#endregion

		#region required methods
		/// <summary>
		/// LoadBookmarkDefaults runs after base.Init because it reads the registry path through
		/// m_oPlugin.
		/// </summary>
		public override void Init(APlugin pPlugin, System.Resources.ResourceManager pResourceManager)
		{
			/// initialize
			base.Init(pPlugin, pResourceManager);
			
			// load default bookmark values
			LoadBookmarkDefaults();			
		}	

		public override void LoadResourceStrings()
		{
			PushbuttonPub.log.Log("Tab.PDFBookmarkTab.LoadResourceSettings()", "Loading...");
			
			// Each resource string's literal backslash-n pairs become CRLF so the multiline help
			// box breaks lines. Hashtable.Add throws on a duplicate key, so a second call stops at
			// the first Add, is logged, and leaves the table and help text as they were.
			try
			{
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_MAIN_TIP", m_ResourceManager.GetString("BOOKMARK_MAIN_TIP").Replace("\\n", "\r\n"));
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_DRAWING_TIP", m_ResourceManager.GetString("BOOKMARK_DRAWING_TIP").Replace("\\n", "\r\n"));
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_LAYOUT_TIP", m_ResourceManager.GetString("BOOKMARK_LAYOUT_TIP").Replace("\\n", "\r\n"));
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_DRAWINGLAYOUT_TIP", m_ResourceManager.GetString("BOOKMARK_DRAWINGLAYOUT_TIP").Replace("\\n", "\r\n"));
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_PAGENUMBERS_TIP", m_ResourceManager.GetString("BOOKMARK_PAGENUMBERS_TIP").Replace("\\n", "\r\n"));
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_TREE_TIP", m_ResourceManager.GetString("BOOKMARK_TREE_TIP").Replace("\\n", "\r\n"));
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_ADD_TIP", m_ResourceManager.GetString("BOOKMARK_ADD_TIP").Replace("\\n", "\r\n"));
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_EDIT_TIP", m_ResourceManager.GetString("BOOKMARK_EDIT_TIP").Replace("\\n", "\r\n"));
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_DELETE_TIP", m_ResourceManager.GetString("BOOKMARK_DELETE_TIP").Replace("\\n", "\r\n"));
				this.m_htBookmarkTabTipsDefault.Add("BOOKMARK_OPENWITHBOOKMARKS_TIP", m_ResourceManager.GetString("BOOKMARK_OPENWITHBOOKMARKS_TIP").Replace("\\n", "\r\n"));
				// The main tip is the starting help text; BookmarksTab_MouseMove restores it when
				// the mouse is over the tab background.
				this.textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_MAIN_TIP"];
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("Tab.PDFBookmarkTab.LoadResourceStrings()", "Loading Resource Strings Failed", ex);
			}
		}
		#endregion

		#region dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxPDFBookmarks = new System.Windows.Forms.GroupBox();
			this.treeViewGrassyKnoll = new System.Windows.Forms.TreeView();
			this.groupBoxBookmarkStructure = new System.Windows.Forms.GroupBox();
			this.comboBoxSelectType = new System.Windows.Forms.ComboBox();
			this.labelCustom = new System.Windows.Forms.Label();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.checkBoxIncludePageNumbers = new System.Windows.Forms.CheckBox();
			this.checkBoxGeneralAnnotations = new System.Windows.Forms.CheckBox();
			this.checkBoxHyperlinks = new System.Windows.Forms.CheckBox();
			this.checkBoxBlockAttributes = new System.Windows.Forms.CheckBox();
			this.checkBoxCustomFileProperties = new System.Windows.Forms.CheckBox();
			this.labelAddBookmarksFor = new System.Windows.Forms.Label();
			this.radioButtonUseDrawingLayoutName = new System.Windows.Forms.RadioButton();
			this.radioButtonUseLayoutName = new System.Windows.Forms.RadioButton();
			this.radioButtonDrawingName = new System.Windows.Forms.RadioButton();
			this.labelTopLevelNode = new System.Windows.Forms.Label();
			this.treeViewStructure = new System.Windows.Forms.TreeView();
			this.checkBoxGenerateSinglePagePDFBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxOpenReaderWithBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxEnableBookmarks = new System.Windows.Forms.CheckBox();
			this.textBoxHelp = new System.Windows.Forms.TextBox();
			this.groupBoxPDFBookmarks.SuspendLayout();
			this.groupBoxBookmarkStructure.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPDFBookmarks
			// 
			this.groupBoxPDFBookmarks.Controls.Add(this.treeViewGrassyKnoll);
			this.groupBoxPDFBookmarks.Controls.Add(this.groupBoxBookmarkStructure);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxGenerateSinglePagePDFBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxOpenReaderWithBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxEnableBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.textBoxHelp);
			this.groupBoxPDFBookmarks.Location = new System.Drawing.Point(16, 16);
			this.groupBoxPDFBookmarks.Name = "groupBoxPDFBookmarks";
			this.groupBoxPDFBookmarks.Size = new System.Drawing.Size(688, 448);
			this.groupBoxPDFBookmarks.TabIndex = 0;
			this.groupBoxPDFBookmarks.TabStop = false;
			this.groupBoxPDFBookmarks.Text = "PDF Bookmarks";
			// 
			// treeViewGrassyKnoll
			// 
			this.treeViewGrassyKnoll.Location = new System.Drawing.Point(344, 24);
			this.treeViewGrassyKnoll.Name = "treeViewGrassyKnoll";
			this.treeViewGrassyKnoll.Size = new System.Drawing.Size(32, 32);
			this.treeViewGrassyKnoll.TabIndex = 3;
			this.treeViewGrassyKnoll.Visible = false;
			// 
			// groupBoxBookmarkStructure
			// 
			this.groupBoxBookmarkStructure.Controls.Add(this.comboBoxSelectType);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelCustom);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonDelete);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonEdit);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonAdd);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludePageNumbers);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxGeneralAnnotations);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxHyperlinks);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxBlockAttributes);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxCustomFileProperties);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelAddBookmarksFor);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDrawingLayoutName);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseLayoutName);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonDrawingName);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelTopLevelNode);
			this.groupBoxBookmarkStructure.Controls.Add(this.treeViewStructure);
			this.groupBoxBookmarkStructure.Location = new System.Drawing.Point(24, 56);
			this.groupBoxBookmarkStructure.Name = "groupBoxBookmarkStructure";
			this.groupBoxBookmarkStructure.Size = new System.Drawing.Size(408, 352);
			this.groupBoxBookmarkStructure.TabIndex = 20;
			this.groupBoxBookmarkStructure.TabStop = false;
			this.groupBoxBookmarkStructure.Text = "Bookmark Structure";
			// 
			// comboBoxSelectType
			// 
			this.comboBoxSelectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSelectType.Items.AddRange(new object[] {
																	"Snapshot View",
																	"Open a File",
																	"Hyperlink",
																	"Jump to Page"});
			this.comboBoxSelectType.Location = new System.Drawing.Point(208, 272);
			this.comboBoxSelectType.Name = "comboBoxSelectType";
			this.comboBoxSelectType.Size = new System.Drawing.Size(176, 25);
			this.comboBoxSelectType.TabIndex = 15;
			// 
			// labelCustom
			// 
			this.labelCustom.Location = new System.Drawing.Point(208, 240);
			this.labelCustom.Name = "labelCustom";
			this.labelCustom.Size = new System.Drawing.Size(168, 16);
			this.labelCustom.TabIndex = 14;
			this.labelCustom.Text = "Custom Bookmarks:";
			// 
			// buttonDelete
			// 
			this.buttonDelete.Location = new System.Drawing.Point(332, 312);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(64, 24);
			this.buttonDelete.TabIndex = 12;
			this.buttonDelete.Text = "&Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			this.buttonDelete.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonDelete_MouseMove);
			// 
			// buttonEdit
			// 
			this.buttonEdit.Location = new System.Drawing.Point(268, 312);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(56, 24);
			this.buttonEdit.TabIndex = 11;
			this.buttonEdit.Text = "&Edit...";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			this.buttonEdit.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonEdit_MouseMove);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(204, 312);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(56, 24);
			this.buttonAdd.TabIndex = 10;
			this.buttonAdd.Text = "&Add...";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			this.buttonAdd.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonAdd_MouseMove);
			// 
			// checkBoxIncludePageNumbers
			// 
			this.checkBoxIncludePageNumbers.Location = new System.Drawing.Point(208, 136);
			this.checkBoxIncludePageNumbers.Name = "checkBoxIncludePageNumbers";
			this.checkBoxIncludePageNumbers.Size = new System.Drawing.Size(184, 24);
			this.checkBoxIncludePageNumbers.TabIndex = 4;
			this.checkBoxIncludePageNumbers.Text = "Include Page Numbers";
			this.checkBoxIncludePageNumbers.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxIncludePageNumbers_MouseMove);
			this.checkBoxIncludePageNumbers.CheckedChanged += new System.EventHandler(this.checkBoxIncludePageNumbers_CheckedChanged);
			// 
			// checkBoxGeneralAnnotations
			// 
			this.checkBoxGeneralAnnotations.Location = new System.Drawing.Point(216, 176);
			this.checkBoxGeneralAnnotations.Name = "checkBoxGeneralAnnotations";
			this.checkBoxGeneralAnnotations.Size = new System.Drawing.Size(184, 24);
			this.checkBoxGeneralAnnotations.TabIndex = 9;
			this.checkBoxGeneralAnnotations.Text = "General Annotations";
			this.checkBoxGeneralAnnotations.Visible = false;
			// 
			// checkBoxHyperlinks
			// 
			this.checkBoxHyperlinks.Location = new System.Drawing.Point(216, 176);
			this.checkBoxHyperlinks.Name = "checkBoxHyperlinks";
			this.checkBoxHyperlinks.Size = new System.Drawing.Size(184, 24);
			this.checkBoxHyperlinks.TabIndex = 8;
			this.checkBoxHyperlinks.Text = "Hyperlinks";
			this.checkBoxHyperlinks.Visible = false;
			// 
			// checkBoxBlockAttributes
			// 
			this.checkBoxBlockAttributes.Location = new System.Drawing.Point(216, 176);
			this.checkBoxBlockAttributes.Name = "checkBoxBlockAttributes";
			this.checkBoxBlockAttributes.Size = new System.Drawing.Size(184, 24);
			this.checkBoxBlockAttributes.TabIndex = 7;
			this.checkBoxBlockAttributes.Text = "Block Attributes";
			this.checkBoxBlockAttributes.Visible = false;
			// 
			// checkBoxCustomFileProperties
			// 
			this.checkBoxCustomFileProperties.Location = new System.Drawing.Point(216, 176);
			this.checkBoxCustomFileProperties.Name = "checkBoxCustomFileProperties";
			this.checkBoxCustomFileProperties.Size = new System.Drawing.Size(184, 24);
			this.checkBoxCustomFileProperties.TabIndex = 6;
			this.checkBoxCustomFileProperties.Text = "Custom File Properties";
			this.checkBoxCustomFileProperties.Visible = false;
			// 
			// labelAddBookmarksFor
			// 
			this.labelAddBookmarksFor.Location = new System.Drawing.Point(200, 168);
			this.labelAddBookmarksFor.Name = "labelAddBookmarksFor";
			this.labelAddBookmarksFor.Size = new System.Drawing.Size(200, 24);
			this.labelAddBookmarksFor.TabIndex = 5;
			this.labelAddBookmarksFor.Text = "Add Bookmarks For:";
			this.labelAddBookmarksFor.Visible = false;
			// 
			// radioButtonUseDrawingLayoutName
			// 
			this.radioButtonUseDrawingLayoutName.Location = new System.Drawing.Point(216, 104);
			this.radioButtonUseDrawingLayoutName.Name = "radioButtonUseDrawingLayoutName";
			this.radioButtonUseDrawingLayoutName.Size = new System.Drawing.Size(184, 24);
			this.radioButtonUseDrawingLayoutName.TabIndex = 3;
			this.radioButtonUseDrawingLayoutName.Text = "Drawing-Layout Name";
			this.radioButtonUseDrawingLayoutName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseDrawingLayoutName_MouseMove);
			this.radioButtonUseDrawingLayoutName.CheckedChanged += new System.EventHandler(this.radioButtonUseDrawingLayoutName_CheckedChanged);
			// 
			// radioButtonUseLayoutName
			// 
			this.radioButtonUseLayoutName.Location = new System.Drawing.Point(216, 80);
			this.radioButtonUseLayoutName.Name = "radioButtonUseLayoutName";
			this.radioButtonUseLayoutName.Size = new System.Drawing.Size(184, 24);
			this.radioButtonUseLayoutName.TabIndex = 2;
			this.radioButtonUseLayoutName.Text = "Layout Name";
			this.radioButtonUseLayoutName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseLayoutName_MouseMove);
			this.radioButtonUseLayoutName.CheckedChanged += new System.EventHandler(this.radioButtonUseLayoutName_CheckedChanged);
			// 
			// radioButtonDrawingName
			// 
			this.radioButtonDrawingName.Location = new System.Drawing.Point(216, 56);
			this.radioButtonDrawingName.Name = "radioButtonDrawingName";
			this.radioButtonDrawingName.Size = new System.Drawing.Size(184, 24);
			this.radioButtonDrawingName.TabIndex = 1;
			this.radioButtonDrawingName.Text = "Drawing Name";
			this.radioButtonDrawingName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonDrawingName_MouseMove);
			this.radioButtonDrawingName.CheckedChanged += new System.EventHandler(this.radioButtonDrawingName_CheckedChanged);
			// 
			// labelTopLevelNode
			// 
			this.labelTopLevelNode.Location = new System.Drawing.Point(200, 32);
			this.labelTopLevelNode.Name = "labelTopLevelNode";
			this.labelTopLevelNode.Size = new System.Drawing.Size(200, 24);
			this.labelTopLevelNode.TabIndex = 0;
			this.labelTopLevelNode.Text = "Create Bookmarks by:";
			// 
			// treeViewStructure
			// 
			this.treeViewStructure.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.treeViewStructure.Location = new System.Drawing.Point(16, 24);
			this.treeViewStructure.Name = "treeViewStructure";
			this.treeViewStructure.Size = new System.Drawing.Size(176, 312);
			this.treeViewStructure.TabIndex = 13;
			this.treeViewStructure.DoubleClick += new System.EventHandler(this.treeViewStructure_DoubleClick);
			this.treeViewStructure.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewStructure_AfterSelect);
			this.treeViewStructure.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeViewStructure_MouseMove);
			this.treeViewStructure.Leave += new System.EventHandler(this.treeViewStructure_Leave);
			// 
			// checkBoxGenerateSinglePagePDFBookmarks
			// 
			this.checkBoxGenerateSinglePagePDFBookmarks.Location = new System.Drawing.Point(384, 16);
			this.checkBoxGenerateSinglePagePDFBookmarks.Name = "checkBoxGenerateSinglePagePDFBookmarks";
			this.checkBoxGenerateSinglePagePDFBookmarks.Size = new System.Drawing.Size(56, 24);
			this.checkBoxGenerateSinglePagePDFBookmarks.TabIndex = 2;
			this.checkBoxGenerateSinglePagePDFBookmarks.Text = "Generate Bookmarks for single page PDFs";
			this.checkBoxGenerateSinglePagePDFBookmarks.Visible = false;
			// 
			// checkBoxOpenReaderWithBookmarks
			// 
			this.checkBoxOpenReaderWithBookmarks.Location = new System.Drawing.Point(24, 416);
			this.checkBoxOpenReaderWithBookmarks.Name = "checkBoxOpenReaderWithBookmarks";
			this.checkBoxOpenReaderWithBookmarks.Size = new System.Drawing.Size(360, 24);
			this.checkBoxOpenReaderWithBookmarks.TabIndex = 1;
			this.checkBoxOpenReaderWithBookmarks.Text = "Display Bookmarks in Viewer by Default";
			this.checkBoxOpenReaderWithBookmarks.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxOpenReaderWithBookmarks_MouseMove);
			// 
			// checkBoxEnableBookmarks
			// 
			this.checkBoxEnableBookmarks.Location = new System.Drawing.Point(24, 24);
			this.checkBoxEnableBookmarks.Name = "checkBoxEnableBookmarks";
			this.checkBoxEnableBookmarks.Size = new System.Drawing.Size(160, 24);
			this.checkBoxEnableBookmarks.TabIndex = 0;
			this.checkBoxEnableBookmarks.Text = "Enable Bookmarks";
			this.checkBoxEnableBookmarks.CheckedChanged += new System.EventHandler(this.checkBoxEnableBookmarks_CheckedChanged);
			// 
			// textBoxHelp
			// 
			this.textBoxHelp.BackColor = System.Drawing.SystemColors.Control;
			this.textBoxHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxHelp.Location = new System.Drawing.Point(448, 32);
			this.textBoxHelp.Multiline = true;
			this.textBoxHelp.Name = "textBoxHelp";
			this.textBoxHelp.ReadOnly = true;
			this.textBoxHelp.Size = new System.Drawing.Size(224, 400);
			this.textBoxHelp.TabIndex = 4;
			this.textBoxHelp.TabStop = false;
			// 
			// BookmarksTab
			// 
			this.Controls.Add(this.groupBoxPDFBookmarks);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "BookmarksTab";
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BookmarksTab_MouseMove);
			this.groupBoxPDFBookmarks.ResumeLayout(false);
			this.groupBoxPDFBookmarks.PerformLayout();
			this.groupBoxBookmarkStructure.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region preview logic
		public override Bitmap PreviewBitmap
		{
			get
			{
				return LoadBitmapFromResource("TabBookmarks.camera.bmp");
			}
		}

		public override Point PreviewHotSpot
		{
			get
			{
				return new Point(16, 32);
			}
		}

		/// <summary>
		/// Receives the two picked corners for a snapshot bookmark, stores them in the pending
		/// bookmark and reopens the dialog. With the default unit "m" each value is divided by the
		/// constant here, and AddCustomBookmarks multiplies it back before translating, so the
		/// stored figure round-trips; example: an input of 2834.6456879999996 is stored as 1.
		/// </summary>
		public override void OnGetRectangle(double x1, double y1, double x2, double y2)
		{
			if(m_ttBookmarkDefaults != null)
			{
				if(m_oPlugin.DefaultUnit() == "m")
				{
					m_ttBookmarkDefaults.X1 = x1 / 2834.6456879999996;
					m_ttBookmarkDefaults.Y1 = y1 / 2834.6456879999996;
					m_ttBookmarkDefaults.X2 = x2 / 2834.6456879999996;
					m_ttBookmarkDefaults.Y2 = y2 / 2834.6456879999996;
				}
				else
				{
					m_ttBookmarkDefaults.X1 = x1;
					m_ttBookmarkDefaults.Y1 = y1;
					m_ttBookmarkDefaults.X2 = x2;
					m_ttBookmarkDefaults.Y2 = y2;
				}

				// Cancel and Abort drop the pick, OK commits the bookmark, and Retry asks for the
				// rectangle again.
				DialogResult drReturn = ShowCustomBookmarkDlg();
				
				switch(drReturn)
				{
					case DialogResult.Cancel: return;
					case DialogResult.Abort: return;
					case DialogResult.OK:  
						// An edit replaces the selected node in place; an add appends under the
						// selected node, which treeViewStructure_AfterSelect allows only for
						// layout nodes by enabling Add just for them.
						if(m_bModify == true)
						{
							ModifyCustomBookmark(m_ttBookmarkDefaults);
						}
						else
						{
							BookmarkNode bnNode = (BookmarkNode) treeViewStructure.SelectedNode;
							bnNode.Nodes.Add(m_ttBookmarkDefaults);
							bnNode.Expand();
						}
						return;
					case DialogResult.Retry: break;
					default: return;
				}
				
				//Retry
				GetRectangle();
			}
		}
		#endregion

		#region load settings
		/// <summary>
		/// Resets the buttons and the custom bookmark list, reads the options and custom bookmarks
		/// from the document's native data, and finally rebuilds the tree. Setting Checked below
		/// fires the CheckedChanged handlers, which rebuild the tree mid-load; the call in finally
		/// makes the last rebuild use the fully loaded list, even when parsing throws.
		/// </summary>
		public override void LoadSettings()
		{
			// disable buttons first
			buttonAdd.Enabled = false;
			buttonEdit.Enabled = false;
			buttonDelete.Enabled = false;
			
			comboBoxSelectType.Text = "Jump to Page";
			comboBoxSelectType.Enabled = false;
			
			// Clearing first keeps bookmarks from a previous load from doubling up, since the loop
			// below appends.
			m_alCustomBookmarks.Clear();

			try
			{
				// enable bookmarks
				checkBoxEnableBookmarks.Checked  = m_oPlugin.GlobalConversionSettings.GetBool("EnableBookmarks");

				// Layout: 11 option items followed by groups of 13 per custom bookmark, so 2
				// bookmarks make 37 items and the loop visits indexes 11 and 24. The enabled flag
				// comes from the global settings above rather than from item 0.
				string[] sData = m_oPlugin.GetActiveDoc().GetNativeData("Bookmarks");
			
				// Ten items or fewer, or no data at all, counts as nothing saved and falls back to
				// defaults: open with bookmarks shown, drawing-name mode.
				if (sData != null && sData.Length > 10)
				{
					// first 11 items: [0] unused; [1..10] = general options
					checkBoxOpenReaderWithBookmarks.Checked   = (sData[1] == "1");
					checkBoxGenerateSinglePagePDFBookmarks.Checked = (sData[2] == "1");
					radioButtonDrawingName.Checked  = (sData[3] == "1");
					radioButtonUseLayoutName.Checked      = (sData[4] == "1");
					radioButtonUseDrawingLayoutName.Checked    = (sData[5] == "1");
					checkBoxCustomFileProperties.Checked   = (sData[6] == "1");
					checkBoxBlockAttributes.Checked       = (sData[7] == "1");
					checkBoxHyperlinks.Checked  = (sData[8] == "1");
					checkBoxGeneralAnnotations.Checked     = (sData[9] == "1");
					checkBoxIncludePageNumbers.Checked     = (sData[10] == "1");

					// the rest are user created bookmarks
					// [0] = Parent ID
					// [1] = Title
					// [2] = Text Color
					// [3] = Style
					// [4] = Type
					// [5] = Page
					// [6] = P1.X
					// [7] = P2.X
					// [8] = P1.Y
					// [9] = P2.Y
					// [10] = LayoutName
					// [11] = FileName
					// [12] = Link
					for(int i = 11; i < sData.Length; i += 13)
					{
						BookmarkNode ttTemp = new BookmarkNode();
			
						ttTemp.ParentPath    = sData[i+0];
						ttTemp.Title    = sData[i+1];

						// int.Parse and double.Parse throw on malformed text; the catch below logs
						// it, and the bookmarks parsed so far stay in the list.
						ttTemp.TextColor   = int.Parse(sData[i+2]);
						ttTemp.Style    = int.Parse(sData[i+3]);

						ttTemp.Type     = (BookmarkType)int.Parse(sData[i+4]);

						ttTemp.Page     = int.Parse(sData[i+5]);

						// Coordinates are stored X1, X2, Y1, Y2, the same order OnOk writes them,
						// and are parsed with PushbuttonPub.NFI so the number format matches the
						// one used when writing.
						ttTemp.X1      = double.Parse(sData[i+6],PushbuttonPub.NFI);
						ttTemp.X2      = double.Parse(sData[i+7],PushbuttonPub.NFI);
						ttTemp.Y1      = double.Parse(sData[i+8],PushbuttonPub.NFI);
						ttTemp.Y2      = double.Parse(sData[i+9],PushbuttonPub.NFI);

						ttTemp.Layout   = sData[i+10];
						ttTemp.FileName = sData[i+11];
						ttTemp.URL      = sData[i+12];

						m_alCustomBookmarks.Add(ttTemp);
					}
				}
				else
				{
					checkBoxOpenReaderWithBookmarks.Checked   = true;
					radioButtonDrawingName.Checked  = true;
					radioButtonUseLayoutName.Checked      = false;
					radioButtonUseDrawingLayoutName.Checked    = false;
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarksTab.LoadSettings()", null, ex);
			}
			finally
			{
				// Called directly because assigning an unchanged Checked value raises no event,
				// and this handler is what rebuilds the preview tree.
				checkBoxEnableBookmarks_CheckedChanged(null, null);
			}
		}
		#endregion

		#region save settings
		/// <summary>
		/// Called when the user saves his settings for this tab.
		/// </summary>
		public override void OnOk(object sender, System.EventArgs e)
		{
			// Builds the flat array LoadSettings reads back: 11 option items, then 13 items per
			// custom bookmark.
			ArrayList alPersist = new ArrayList();
			
			try
			{
				// enable bookmarks
				m_oPlugin.GlobalConversionSettings.Set("EnableBookmarks", this.checkBoxEnableBookmarks.Checked);
				m_oPlugin.GlobalConversionSettings.Update();

				// Item 0 holds the enabled flag; LoadSettings skips it and reads the global
				// setting instead.
				alPersist.Add(checkBoxEnableBookmarks.Checked ? "1" : "0");
				
				alPersist.Add(checkBoxOpenReaderWithBookmarks.Checked ? "1" : "0");
				alPersist.Add(checkBoxGenerateSinglePagePDFBookmarks.Checked ? "1" : "0");
				alPersist.Add(radioButtonDrawingName.Checked      ? "1" : "0");
				alPersist.Add(radioButtonUseLayoutName.Checked         ? "1" : "0");
				alPersist.Add(radioButtonUseDrawingLayoutName.Checked      ? "1" : "0");
				alPersist.Add(checkBoxCustomFileProperties.Checked     ? "1" : "0");
				alPersist.Add(checkBoxBlockAttributes.Checked ? "1" : "0");
				alPersist.Add(checkBoxHyperlinks.Checked    ? "1" : "0");
				alPersist.Add(checkBoxGeneralAnnotations.Checked       ? "1" : "0");
				alPersist.Add(checkBoxIncludePageNumbers.Checked       ? "1" : "0");
				
				// Copies nodes added in the tree into m_alCustomBookmarks and refreshes their
				// ParentPath, so bookmarks added since the last rebuild are saved too.
				UpdateBookmarkNodes();

				foreach(BookmarkNode bn in m_alCustomBookmarks)
				{
					// Only the four user-created types are written; layout and drawing nodes are
					// rebuilt from the drawing each time.
					if( bn.Type == BookmarkType.Hyperlink    || 
						bn.Type == BookmarkType.JumpToPage   || 
						bn.Type == BookmarkType.LinkToFile   || 
						bn.Type == BookmarkType.SnapshotView )
					{
						alPersist.Add(bn.ParentPath);
						alPersist.Add(bn.Title);
						alPersist.Add(bn.TextColor.ToString());
						alPersist.Add(bn.Style.ToString());
						alPersist.Add(((int)bn.Type).ToString());
						alPersist.Add(bn.Page.ToString());
						alPersist.Add(bn.X1.ToString(PushbuttonPub.NFI));             //so we have 0.14 instead of 0.14000001907348633 in settings file
						alPersist.Add(bn.X2.ToString(PushbuttonPub.NFI));
						alPersist.Add(bn.Y1.ToString(PushbuttonPub.NFI));
						alPersist.Add(bn.Y2.ToString(PushbuttonPub.NFI));
						alPersist.Add(bn.Layout);
						alPersist.Add(bn.FileName);
						alPersist.Add(bn.URL);
					}
				}

				// An exception anywhere above is logged and skips this write, so the native data
				// is not updated.
				m_oPlugin.GetActiveDoc().SetNativeData("Bookmarks",(string[])alPersist.ToArray(typeof(string)));
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarksTab.OnOK()", null, ex);
			}		
		}
		#endregion

		#region add page
		/// <summary>
		/// Called once per output page; adds a layout bookmark for the page to the hidden output
		/// tree, under the current drawing's root in drawing-name mode and at top level otherwise.
		/// Per-drawing work, attaching drawing-level custom bookmarks and moving the finished root
		/// into the tree, happens when a page from another drawing arrives; OnSaveAsNotify does it
		/// for the last drawing.
		/// </summary>
		public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent)
		{
			try
			{
				string sLayoutName = null, sExtra = null;

				// With bookmarks disabled nothing is tracked, including the page counters.
				if(checkBoxEnableBookmarks.Checked == false)
				{
					return; 
				}

				if(m_bNewDocument == true)
				{
					// this is a new document
					// we need to...
					//  1. make sure all of our settings are loaded
					//  2. tell the bookmarks we have a root node and that root node must be a drawing name
					//  3. Clear out the bookmark structure
					//  4. ResetLayoutCounter
					//  5. Clear htBookmarks
					LoadSettings();
					// Setting the current drawing here makes the counter check below treat this
					// page as the drawing's first, so m_nBatchCounter goes from -1 to 0.
					m_sCurrentDrawingName = m_oPlugin.GetActiveDoc().Name;
					treeViewGrassyKnoll.Nodes.Clear();
					m_htFirstLayouts.Clear();
					m_nLayoutCounter = 1;
					// Only drawing-name mode has a root node; the other modes add layout nodes at
					// top level.
					if(radioButtonDrawingName.Checked == true)
						this.m_bnDrawingRoot = new BookmarkNode(m_oPlugin.GetActiveDoc().Name, BookmarkType.DrawingRoot, m_nLayoutCounter);
					else
						this.m_bnDrawingRoot = null;

					// make sure this doesn't stop here
					m_bNewDocument = false;
				}

				// count the layouts of the active drawing
				if(m_oPlugin.GetActiveDoc().Name == m_sCurrentDrawingName)
				{
					// m_nBatchCounter starts at -1, so the first page of a drawing becomes index 0
					// into the "Views" list used below. It starts again at 0 on the first page of
					// the next drawing.
					m_nBatchCounter ++;
				}
				else
				{
					m_nBatchCounter = 0;
				}

				if (m_bBatchCreation == false)
				{
					// With WhatToPlot 2, as in HandleStateChange, page names come from the Views
					// list by position; example: the third page of a drawing has m_nBatchCounter 2
					// and uses Views[2].
					int iPlotSettings = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");

					if (iPlotSettings == 2)
					{
						pSheetName = (string)((ArrayList)((DataHash)m_oPlugin.GetActiveDoc().PageSetup).Get("Views"))[m_nBatchCounter];
					}
				}
			
				// Only the first page seen for a drawing-and-sheet key is recorded, so a layout
				// output twice keeps the earlier page number.
				if(m_htFirstLayouts.ContainsKey(m_oPlugin.GetActiveDoc().Name + pSheetName) == false)
				{
					m_htFirstLayouts.Add ( m_oPlugin.GetActiveDoc().Name + pSheetName, m_nLayoutCounter);
				}

				// need to check to see if we have moved onto a new drawing.
				// if we are building a multi-layer bookmark (radioButtonDrawingName), 
				// we need to make a new drawing bookmark layer.
				if(m_oPlugin.GetActiveDoc().Name != m_sCurrentDrawingName)
				{
					// Leaving a drawing: its drawing-level custom bookmarks (ParentPath equal to
					// the drawing name) are attached, then its root moves into the output tree.
					if(m_bnDrawingRoot != null)
					{
						// need to see if we have previous bookmarks
						AddCustomBookmarks(m_bnDrawingRoot.Nodes, m_sCurrentDrawingName);

						treeViewGrassyKnoll.Nodes.Add(m_bnDrawingRoot);
						// need to null out the Drawing Root ... since we need to give it a new drawingname for the next set.
						m_bnDrawingRoot = null;
					}
					else
					{
						AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sCurrentDrawingName);
					}
				
					// now let's recreate the new Bookmark tree root
					if(radioButtonDrawingName.Checked == true)
						this.m_bnDrawingRoot = new BookmarkNode(m_oPlugin.GetActiveDoc().Name, BookmarkType.DrawingRoot, m_nLayoutCounter);	

					// Updated after the flush so the flush above still uses the previous drawing's
					// name as its key.
					m_sCurrentDrawingName = m_oPlugin.GetActiveDoc().Name;
				}

				// now let's check to see if we have any extra bookmark information
				if(checkBoxIncludePageNumbers.Checked == true)
					sExtra = ", Page " + m_nLayoutCounter;
				else
					sExtra = "";

				// let's use build the bookmark name 
				if(radioButtonDrawingName.Checked == true)
				{
					// Drawing-name and layout-name modes give the same label and differ only in
					// whether the node is nested under the drawing root. Example: drawing Plan,
					// sheet A1, page 3 with page numbers on gives "A1, Page 3" here and "Plan-A1,
					// Page 3" in drawing-layout mode.
					sLayoutName = pSheetName + sExtra;
				}
				else if(radioButtonUseLayoutName.Checked == true)
				{
					sLayoutName = pSheetName + sExtra;
				}
				else if(radioButtonUseDrawingLayoutName.Checked == true)
				{
					sLayoutName = m_oPlugin.GetActiveDoc().Name + "-" + pSheetName + sExtra;
				}
		
				// added to create an empty node, for custom bookmarks with names and type == none
				BookmarkNode bnTemp  = new BookmarkNode(sLayoutName, BookmarkType.Layout, m_nLayoutCounter); 
				// The key, drawing name plus sheet name, matches the BookmarkName
				// HandleStateChange gives layout nodes, which RecurseBookmarks stores as
				// ParentPath of bookmarks placed under them.
				AddCustomBookmarks(bnTemp.Nodes, m_sCurrentDrawingName + pSheetName);
				
				// we dependant on whether we're building a multi-layer drawing bookmarks or single layer
				//   (single layer bookmark, we're done, just add the new node to the treeview tree)
				//   (multi-layer bookmark, add the new node to the drawing root tree node)
				if(radioButtonDrawingName.Checked == true)
				{
					// In drawing-name mode m_bnDrawingRoot was created either on the new-document
					// path or at the drawing change above.
					m_bnDrawingRoot.Nodes.Add(bnTemp);
				}
				else
				{
					treeViewGrassyKnoll.Nodes.Add(bnTemp);
				}

				// Incremented only after a page has been added, so the next page gets the next
				// number.
				m_nLayoutCounter ++;
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Mirilix.Tab.BookmarksTab.OnAddPage", null, ex);
			}
		}

		/// <summary>
		/// Copies every stored custom bookmark whose ParentPath equals Key into tnc. Clones keep
		/// the stored entries' layout and coordinates unchanged, so they can be added again for
		/// later drawings or outputs. The clone's Layout is prefixed with the active document's
		/// name to match the keys of m_htFirstLayouts that RecurseNodes looks up.
		/// </summary>
		public void AddCustomBookmarks(TreeNodeCollection tnc, string Key)
		{
			BookmarkNode bnTemp;
			double dX1, dY1, dX2, dY2;
			double tX1, tY1, tX2, tY2;

			foreach(BookmarkNode bn in m_alCustomBookmarks)
			{
				if(bn.ParentPath == Key)
				{
					bnTemp = (BookmarkNode)bn.Clone();
					bnTemp.Layout = m_oPlugin.GetActiveDoc().Name + bnTemp.Layout;

					// only snapshot views need their coordinates translated
					if(bnTemp.Type == BookmarkType.SnapshotView)
					{
						// Snapshot corners are scaled back by the same constant OnGetRectangle
						// divided by when the unit is "m", then mapped through the active
						// document's TranslateCoordinates.
						tX1 = bnTemp.X1;
						tY1 = bnTemp.Y1;
						tX2 = bnTemp.X2;
						tY2 = bnTemp.Y2;
						if(m_oPlugin.DefaultUnit() == "m")
						{
							tX1 *= 2834.6456879999996;
							tY1 *= 2834.6456879999996;
							tX2 *= 2834.6456879999996;
							tY2 *= 2834.6456879999996;
						}
						m_oPlugin.GetActiveDoc().TranslateCoordinates(tX1, tY1, out dX1, out dY1);
						m_oPlugin.GetActiveDoc().TranslateCoordinates(tX2, tY2, out dX2, out dY2);
						
						bnTemp.X1 = dX1;
						bnTemp.Y1 = dY1;
						bnTemp.X2 = dX2;
						bnTemp.Y2 = dY2;
					}

					tnc.Add(bnTemp);
				}
			}
		}
		#endregion

		#region misc.
		public override void OnBatchBegin()
		{
			// Batch mode stops OnAddPage from replacing sheet names with entries of the Views
			// list.
			m_bBatchCreation = true;
		}

		public override void OnBatchEnd(){ m_bBatchCreation = false; }
		
		/// Called in the beginning of the Save As/Publish/Save PDF operations when we know the 
		/// filename but before the layout names have been generated.
		public override void OnSaveAsBegin(string pFileName)
		{ 
			// Arms the reset in the next OnAddPage and restarts the per-drawing page index, so the
			// first page lands on index 0.
			m_bNewDocument = true; 
			m_nBatchCounter = -1;
		}

		/// Called at the end of the Save As/Publish/Save PDF operations when the new layouts 
		/// have already been created.
		public override void OnSaveAsEnd(string pFileName)
		{
			// Clearing the name makes the first page of a later output differ from the current
			// drawing name.
			m_sCurrentDrawingName = null;
		}

		/// <summary>
		/// Finishes the outline and writes it: the last drawing's custom bookmarks and root, which
		/// OnAddPage only flushes on a drawing change, are added here before every node is walked.
		/// </summary>
		public override void OnSaveAsNotify(PubDoc pPubDoc)
		{
			if(checkBoxEnableBookmarks.Checked == false)
			{
				return;
			}
			
			if(m_bnDrawingRoot != null)
			{
				AddCustomBookmarks(m_bnDrawingRoot.Nodes, m_sCurrentDrawingName);
				treeViewGrassyKnoll.Nodes.Add(m_bnDrawingRoot);
			}
			else
			{
				AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sCurrentDrawingName);
			}

			if(checkBoxOpenReaderWithBookmarks.Checked == true)
			{
				// Asks the viewer to open with the outline pane showing when the option is
				// checked.
				pPubDoc.SetDocView("PageMode", "/UseOutlines");	
			}

			// Top-level nodes are written in tree order, each followed by its subtree through
			// RecurseNodes.
			foreach(BookmarkNode node in treeViewGrassyKnoll.Nodes)
			{
				RecurseNodes(node, pPubDoc);
			}
		}
		#endregion

		#region recursion
		/// <summary>
		/// Writes the node, then its children depth-first, so each parent is added before its
		/// children. JumpToPage and SnapshotView targets are refreshed from m_htFirstLayouts when
		/// their Layout key was seen during this output; otherwise their stored Page is kept.
		/// </summary>
		private void RecurseNodes(BookmarkNode node, PubDoc pPubDoc)
		{
			// ok, we need to catch all JumpToPage and SnapShots and make sure the information is up to date for their page data
			if(node.Type == BookmarkType.SnapshotView || node.Type == BookmarkType.JumpToPage)
			{
				if(m_htFirstLayouts.ContainsKey(node.Layout) == true)
				{
					node.Page = (int)m_htFirstLayouts[node.Layout];
				}
			}
			
			node.AddBookmark(pPubDoc);
			if(node.GetNodeCount(false) > 0)
			{
				foreach(BookmarkNode childNode in node.Nodes)
				{
					RecurseNodes(childNode, pPubDoc);
				}
			}
		}
		#endregion

		#region checkbox & radio button state handling
		/// <summary>
		/// Enables the option controls to match the checkbox, makes sure one naming mode is
		/// selected and rebuilds the preview. Checking radioButtonDrawingName here raises its
		/// handler with Checked true, which does nothing, so the explicit HandleStateChange call
		/// does the rebuild.
		/// </summary>
		private void checkBoxEnableBookmarks_CheckedChanged(object sender, System.EventArgs e)
		{
			this.checkBoxOpenReaderWithBookmarks.Enabled = checkBoxEnableBookmarks.Checked;
			this.checkBoxGenerateSinglePagePDFBookmarks.Enabled = checkBoxEnableBookmarks.Checked;
			this.groupBoxBookmarkStructure.Enabled = checkBoxEnableBookmarks.Checked;
			
			if(radioButtonDrawingName.Checked == false && radioButtonUseDrawingLayoutName.Checked == false && radioButtonUseLayoutName.Checked == false)
			{
				this.radioButtonDrawingName.Checked = true;
			}

			HandleStateChange();
		}

		/// <summary>
		/// Rebuilds the preview tree from scratch: layout names for the current WhatToPlot setting,
		/// one node per layout in the style of the chosen naming mode, then custom bookmarks
		/// attached by ParentPath. Call UpdateBookmarkNodes first when the tree has been edited,
		/// since clearing it drops nodes not yet recorded in m_alCustomBookmarks.
		/// </summary>
		private void HandleStateChange()
		{
			this.treeViewStructure.Nodes.Clear();
			int iPlotSettings = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
			bool bIncludeModel = m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");
			string[] layoutNames = null;

			switch(iPlotSettings)
			{
				// 0: only the current sheet.
				case 0:
					layoutNames = new string[1];
					layoutNames[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
					break;
				// 1: every sheet; without IncludeModel the sheet at index 0 is skipped. Example:
				// SheetCount 4 gives sheets 1 to 3 in an array of 3.
				case 1:
					if(bIncludeModel)
					{
						layoutNames = new string[m_oPlugin.GetActiveDoc().SheetCount];
				
						for (int i = 0; i < m_oPlugin.GetActiveDoc().SheetCount; i++)
						{
							layoutNames[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					else
					{
						layoutNames = new string[m_oPlugin.GetActiveDoc().SheetCount-1];
				
						for (int i = 1; i < m_oPlugin.GetActiveDoc().SheetCount; i++)
						{
							layoutNames[i-1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					break;
				// 2: the page setup's Views list.
				case 2:
					ArrayList alTemp = (ArrayList)((DataHash)m_oPlugin.GetActiveDoc().PageSetup).Get("Views");
					layoutNames = (string[])alTemp.ToArray(typeof(string));
					break;
			}

			// Preview page numbers are the 1-based position in layoutNames; example: the second
			// layout shows ", Page 2".
			if(radioButtonDrawingName.Checked == true)
			{
				BookmarkNode bnTemp = new BookmarkNode(m_oPlugin.GetActiveDoc().Name, BookmarkType.DrawingRoot, 0);
				bnTemp.Expand();
				for(int i = 0; i < layoutNames.Length; i++)
				{
					BookmarkNode bnTemp2 = new BookmarkNode(layoutNames[i] + (checkBoxIncludePageNumbers.Checked ? ", Page " + (i + 1).ToString() : ""), BookmarkType.Layout, 0);
					// BookmarkName, drawing name followed by layout name, is the key that custom
					// bookmarks placed under this layout carry as ParentPath.
					bnTemp2.BookmarkName = m_oPlugin.GetActiveDoc().Name + layoutNames[i];
					bnTemp.Nodes.Add(bnTemp2);
				}
				// Custom bookmarks tied to the drawing name go directly under the root; the stored
				// instances themselves are added, so edits in the tree change the list entries.
				foreach(BookmarkNode bn in this.m_alCustomBookmarks)
				{
					if(bn.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						bnTemp.Nodes.Add(bn);
					}
				}
				this.treeViewStructure.Nodes.Add(bnTemp);
			}
			else if(radioButtonUseLayoutName.Checked == true)
			{
				for(int i = 0; i < layoutNames.Length; i++)
				{
					BookmarkNode bnTemp = new BookmarkNode(layoutNames[i] + (checkBoxIncludePageNumbers.Checked ? ", Page " + (i + 1).ToString() : "" ), BookmarkType.Layout, 0);
					bnTemp.BookmarkName = m_oPlugin.GetActiveDoc().Name + layoutNames[i];
					this.treeViewStructure.Nodes.Add(bnTemp);
				}
				foreach(BookmarkNode bn in this.m_alCustomBookmarks)
				{
					if(bn.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						this.treeViewStructure.Nodes.Add(bn);
					}
				}
			}
			else if(radioButtonUseDrawingLayoutName.Checked == true)
			{
				for(int i = 0; i < layoutNames.Length; i++)
				{
					BookmarkNode bnTemp = new BookmarkNode(m_oPlugin.GetActiveDoc().Name + "-" + layoutNames[i] + (checkBoxIncludePageNumbers.Checked ? ", Page " + (i + 1).ToString() : ""), BookmarkType.DrawingLayout, 0);
					bnTemp.BookmarkName = m_oPlugin.GetActiveDoc().Name + layoutNames[i];
					this.treeViewStructure.Nodes.Add(bnTemp);
				}
				foreach(BookmarkNode bn in this.m_alCustomBookmarks)
				{
					if(bn.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						this.treeViewStructure.Nodes.Add(bn);
					}
				}
			}
			
			// Attaches layout-level custom bookmarks at every depth.
			foreach(BookmarkNode bn in this.treeViewStructure.Nodes)
			{
				ApplyCustomBookmarks(bn);
			}

			this.treeViewStructure.ExpandAll();

			// With nothing selected the action controls are reset, since otherwise only
			// treeViewStructure_AfterSelect sets them.
			if(this.treeViewStructure.SelectedNode == null)
			{
				this.comboBoxSelectType.Text = "Jump to Page";
				this.comboBoxSelectType.Enabled = false;
				this.buttonAdd.Enabled = false;
				this.buttonEdit.Enabled = false;
				this.buttonDelete.Enabled = false;
			}
		}

		/// <summary>
		/// Adds every stored custom bookmark whose ParentPath equals bn's BookmarkName as a child,
		/// then recurses into all children, including the ones just added.
		/// </summary>
		private void ApplyCustomBookmarks(BookmarkNode bn)
		{
			// get children custom bookmarks with this node as the parent
			foreach(BookmarkNode child in this.m_alCustomBookmarks)
			{
				if(child.ParentPath == bn.BookmarkName)
				{
					bn.Nodes.Add(child);
				}
			}
			
			// recurse the nodes
			if(bn.GetNodeCount(false) > 0)
			{
				foreach(BookmarkNode childnode in bn.Nodes)
				{
					ApplyCustomBookmarks(childnode);
				}
			}
		}

		/// <summary>
		/// Walks the preview tree and records every custom bookmark, new or old, in
		/// m_alCustomBookmarks with a ParentPath that reflects where it now sits.
		/// </summary>
		private void UpdateBookmarkNodes()
		{
			foreach(BookmarkNode bn in this.treeViewStructure.Nodes)
			{
				RecurseBookmarks(bn);
			}
		}

		/// <summary>
		/// ParentPath rule: under the drawing root or at top level it is the drawing name; under
		/// any other BookmarkNode it is that node's BookmarkName. The Contains check keeps a
		/// bookmark already in the list from being added twice.
		/// </summary>
		private void RecurseBookmarks(BookmarkNode bn)
		{
			if( bn.Type == BookmarkType.Hyperlink ||
				bn.Type == BookmarkType.JumpToPage ||
				bn.Type == BookmarkType.LinkToFile ||
				bn.Type == BookmarkType.SnapshotView )
			{			
				if(bn.Parent != null)
				{
					if(bn.Parent.GetType() == typeof(BookmarkNode))
					{
						if(((BookmarkNode)bn.Parent).Type == BookmarkType.DrawingRoot)
						{
							bn.ParentPath = m_oPlugin.GetActiveDoc().Name;
						}
						else
						{
							bn.ParentPath = ((BookmarkNode)bn.Parent).BookmarkName;
						}
					}
				}
				else
				{
					bn.ParentPath = m_oPlugin.GetActiveDoc().Name;
				}

				if(m_alCustomBookmarks.Contains(bn) == false)
					m_alCustomBookmarks.Add(bn);
			}

			if(bn.GetNodeCount(false) > 0)
			{
				foreach(BookmarkNode child in bn.Nodes)
				{
					RecurseBookmarks(child);
				}
			}
		}
		
		#endregion

		#region custom bookmark dialog
		/// <summary>
		/// Shows the custom bookmark dialog for m_ttBookmarkDefaults with the same layout list
		/// HandleStateChange builds. Any result other than Cancel, Abort and Retry included,
		/// replaces m_ttBookmarkDefaults with the dialog's bookmark and saves its type, color and
		/// style as registry defaults.
		/// </summary>
		private DialogResult ShowCustomBookmarkDlg()
		{
			DialogResult drReturn;
			int iPlotSettings = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
			bool bIncludeModel = m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");
			string[] layoutNames = null;

			switch(iPlotSettings)
			{
				case 0:
					layoutNames = new string[1];
					layoutNames[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
					break;
				case 1:
					if(bIncludeModel)
					{
						layoutNames = new string[m_oPlugin.GetActiveDoc().SheetCount];

						for (int i = 0; i < m_oPlugin.GetActiveDoc().SheetCount; i++)
						{
							layoutNames[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					else
					{
						layoutNames = new string[m_oPlugin.GetActiveDoc().SheetCount-1];

						for (int i = 1; i < m_oPlugin.GetActiveDoc().SheetCount; i++)
						{
							layoutNames[i-1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					break;
				case 2:
					ArrayList alViews = (ArrayList)((DataHash)m_oPlugin.GetActiveDoc().PageSetup).Get("Views");
					layoutNames = (string[])alViews.ToArray(typeof(string));
					break;
			}

			ArrayList alLayouts = new ArrayList(layoutNames);
			CustomBookmark dlgBookmark = new CustomBookmark(m_ttBookmarkDefaults, m_oPlugin, alLayouts, m_oPlugin.GetActiveDoc().CurrentSheetName, m_oUnits);
			drReturn = dlgBookmark.ShowDialog(this);

			if(drReturn != DialogResult.Cancel)
			{
				m_ttBookmarkDefaults = dlgBookmark.Bookmark;
				SaveBookmarkDefaults();
			}

			return drReturn;
		}
		#endregion

		#region persist bookmark defaults
		private void LoadBookmarkDefaults()
		{
			try
			{
				// Falls back to "7" for the type, black for the color and 0 for the style when a
				// value is missing. A parse failure is logged; Type is parsed first, so a bad Type
				// also leaves Color and Style as they were.
				this.m_ttBookmarkDefaults.Type       = (BookmarkType)int.Parse(ReadReg("Type",  "7"));
				this.m_ttBookmarkDefaults.TextColor  = int.Parse(ReadReg("Color", Color.Black.ToArgb().ToString()));
				this.m_ttBookmarkDefaults.Style      = int.Parse(ReadReg("Style", "0"));
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.LoadBookmarkDefaults()", null, ex);
			}
		}
		
		private void SaveBookmarkDefaults()
		{
			try
			{
				// Stores the values LoadBookmarkDefaults reads, as strings under the same value
				// names.
				WriteReg("Type",  ((int)m_ttBookmarkDefaults.Type).ToString());
				WriteReg("Color", m_ttBookmarkDefaults.TextColor.ToString());
				WriteReg("Style", m_ttBookmarkDefaults.Style.ToString());
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.SaveBookmarkDefaults()", null, ex);
			}
		}

		// read key
		private string ReadReg(string key, string defaultvalue)
		{
			// CreateSubKey opens the Bookmarks key under BrewRegPath in the current user's hive
			// and creates it when missing, so reading also creates the key. The value is cast to
			// string, so a value of another registry type throws to the caller.
			string sReturn = "";

			string sRegPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
			RegistryKey oReg = Registry.CurrentUser.CreateSubKey(sRegPath + "\\Bookmarks");

			if (oReg != null)
			{
				object _key = oReg.GetValue(key, defaultvalue);		
				sReturn = (_key == null) ? defaultvalue : (string) _key;		
				oReg.Close();
				
				return sReturn;
			}
			else
			{
				return defaultvalue;
			}
		}
		
		// write key
		private void WriteReg(string key, string value)
		{
			string sRegPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
			// Writes under the same key ReadReg reads from.
			RegistryKey oReg = Registry.CurrentUser.CreateSubKey(sRegPath + "\\Bookmarks");

			if (oReg != null)
			{
				oReg.SetValue(key, value);
				oReg.Close();
			}
		}
		#endregion

		#region gui events

		private void radioButtonDrawingName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Each MouseMove handler shows the tip for the control under the mouse; a missing key
			// yields null from the Hashtable and leaves the help box empty.
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_DRAWING_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonDrawingName_MouseMove()", null, ex);
			}		
		}

		private void radioButtonUseDrawingLayoutName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_DRAWINGLAYOUT_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseDrawingLayoutName_MouseMove()", null, ex);
			}		
		}

		private void radioButtonUseLayoutName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_LAYOUT_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseLayoutName_MouseMove()", null, ex);
			}		
		}

		private void checkBoxIncludePageNumbers_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_PAGENUMBERS_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxIncludePageNumbers_MouseMove()", null, ex);
			}		
		}

		private void treeViewStructure_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_TREE_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.treeViewStructure_MouseMove()", null, ex);
			}		
		}

		private void buttonAdd_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_ADD_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.buttonAdd_MouseMove()", null, ex);
			}		
		}

		private void buttonEdit_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_EDIT_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.buttonEdit_MouseMove()", null, ex);
			}		
		}

		private void buttonDelete_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_DELETE_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.buttonDelete_MouseMove()", null, ex);
			}		
		}

		private void checkBoxOpenReaderWithBookmarks_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_OPENWITHBOOKMARKS_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxOpenReaderWithBookmarks_MouseMove()", null, ex);
			}		
		}
		#endregion

		#region GUI event handlers
		private void BookmarksTab_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Over the tab background the main tip returns, replacing the tip of the control last
			// hovered.
			try
			{
				textBoxHelp.Text = (string)m_htBookmarkTabTipsDefault["BOOKMARK_MAIN_TIP"];
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.BookmarksTabPrinting_MouseMove()", null, ex);
			}				
		}

		private void radioButtonDrawingName_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only the radio that loses its check triggers work, so a switch between modes
			// rebuilds once, with the new mode already checked. Tree edits are copied back before
			// the rebuild clears the tree.
			if(radioButtonDrawingName.Checked == false)
			{
				UpdateBookmarkNodes();
				HandleStateChange();
			}
		}

		private void radioButtonUseLayoutName_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButtonUseLayoutName.Checked == false)
			{
				UpdateBookmarkNodes();
				HandleStateChange();
			}
		}
		private void radioButtonUseDrawingLayoutName_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButtonUseDrawingLayoutName.Checked == false)
			{
				UpdateBookmarkNodes();
				HandleStateChange();
			}
		}

		private void checkBoxIncludePageNumbers_CheckedChanged(object sender, System.EventArgs e)
		{
			// Page numbers are part of the layout labels, so the tree is copied back and rebuilt.
			UpdateBookmarkNodes();
			HandleStateChange();
		}

		/// <summary>
		/// Starts a fresh bookmark from the registry defaults, sets its type from the combo and
		/// shows the dialog; with no combo selection (SelectedIndex -1) the registry type stays. An
		/// accepted bookmark is added under the selected layout node and reaches
		/// m_alCustomBookmarks on the next UpdateBookmarkNodes.
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			// new bookmark, start from the saved defaults
			m_bModify = false;
			m_ttBookmarkDefaults = new BookmarkNode();
			LoadBookmarkDefaults();
			DialogResult drReturn;

			switch(comboBoxSelectType.SelectedIndex)
			{
				case 0: 
					m_ttBookmarkDefaults.Type = BookmarkType.SnapshotView;  
					break;
				case 1: 
					m_ttBookmarkDefaults.Type = BookmarkType.LinkToFile;    
					break;
				case 2: 
					m_ttBookmarkDefaults.Type = BookmarkType.Hyperlink;     
					break;
				case 3: 
					m_ttBookmarkDefaults.Type = BookmarkType.JumpToPage;    
					break;
			}

			drReturn = ShowCustomBookmarkDlg();
			
			switch(drReturn)
			{
				case DialogResult.Cancel: return;
				case DialogResult.Abort: return;
				case DialogResult.OK: 
					BookmarkNode bnNode = (BookmarkNode) treeViewStructure.SelectedNode;
					bnNode.Nodes.Add(m_ttBookmarkDefaults);
					bnNode.Expand();
					return;
				case DialogResult.Retry:  break;
				default: return;
			}
			
			//Retry
			GetRectangle();
		}

		private void treeViewStructure_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Add and the type combo are enabled only on layout nodes, since custom bookmarks are
			// added as their children; Edit and Delete only on custom bookmarks, whose type the
			// combo then shows while locked.
			BookmarkNode treenode = (BookmarkNode)treeViewStructure.SelectedNode;
			
			if( treenode.Type == BookmarkType.Layout || 
				treenode.Type == BookmarkType.DrawingLayout)
			{
				this.buttonAdd.Enabled = true;
				this.comboBoxSelectType.Enabled = true;
			}
			else
			{
				this.buttonAdd.Enabled = false;
				this.comboBoxSelectType.Enabled = false;
			}
			
			if( treenode.Type == BookmarkType.Hyperlink    || 
				treenode.Type == BookmarkType.JumpToPage   || 
				treenode.Type == BookmarkType.LinkToFile   || 
				treenode.Type == BookmarkType.SnapshotView )
			{
				this.buttonEdit.Enabled = true;
				this.buttonDelete.Enabled = true;

				switch(treenode.Type)
				{
					case BookmarkType.SnapshotView:
						this.comboBoxSelectType.Text = "Snapshot View";
						break;
					case BookmarkType.Hyperlink:
						this.comboBoxSelectType.Text = "Hyperlink";
						break;
					case BookmarkType.LinkToFile:
						this.comboBoxSelectType.Text = "Open a File";
						break;
					case BookmarkType.JumpToPage:
						this.comboBoxSelectType.Text = "Jump to Page";
						break;
					default:
						this.comboBoxSelectType.Text = "Jump to Page";
						break;
				}

				this.comboBoxSelectType.Enabled = false;
			}
			else
			{
				this.comboBoxSelectType.Text = "Jump to Page";
				this.buttonEdit.Enabled = false;
				this.buttonDelete.Enabled = false;
			}
		}

		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			// Edits the selected node; m_bModify also routes a later OK from OnGetRectangle to
			// ModifyCustomBookmark.
			this.m_ttBookmarkDefaults = (BookmarkNode) treeViewStructure.SelectedNode;
			m_bModify = true;
			DialogResult drReturn = ShowCustomBookmarkDlg();
			
			switch(drReturn)
			{
				case DialogResult.Cancel: return;
				case DialogResult.Abort: return;
				case DialogResult.OK: ModifyCustomBookmark(m_ttBookmarkDefaults); return;
				case DialogResult.Retry:  break;
				default: return;
			}
			
			//Retry
			GetRectangle();
		}

		private void ModifyCustomBookmark(BookmarkNode bn)
		{
			// A null bookmark leaves the tree unchanged; otherwise the method acts on whatever
			// node is selected when it is called.
			if(bn == null)
			{
				return;
			}

			// The edited node replaces the selected one at the same index under the same parent,
			// or among the top-level nodes.
			TreeNode tn = (TreeNode)treeViewStructure.SelectedNode.Parent;
			int index = (int)treeViewStructure.SelectedNode.Index;
			treeViewStructure.SelectedNode.Remove();
			((tn != null) ? tn.Nodes : treeViewStructure.Nodes).Insert(index, bn); 
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			// Removes the selected custom bookmark from both the stored list and the tree, then
			// selects its parent; at top level the parent is null and the selection clears.
			TreeNode tn = (TreeNode)treeViewStructure.SelectedNode.Parent;
			BookmarkNode bn = (BookmarkNode) treeViewStructure.SelectedNode;
			m_alCustomBookmarks.Remove(bn);
			bn.Remove();
			treeViewStructure.SelectedNode = tn;
			treeViewStructure.Focus();
		}

		private void treeViewStructure_Leave(object sender, System.EventArgs e)
		{
		}


		private void treeViewStructure_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking a custom bookmark opens it for editing; other nodes are ignored.
			BookmarkNode bn = (BookmarkNode)treeViewStructure.SelectedNode;
			if( bn.Type == BookmarkType.Hyperlink    || 
				bn.Type == BookmarkType.JumpToPage   || 
				bn.Type == BookmarkType.LinkToFile   || 
				bn.Type == BookmarkType.SnapshotView )
			{
				buttonEdit_Click(sender, e);
			}
		}
		#endregion

	}
}
