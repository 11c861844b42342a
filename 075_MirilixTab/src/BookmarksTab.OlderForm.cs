/*
 * Builds the PDF bookmark settings tab: it lets the user choose how bookmarks are named and
 * nested, edit custom bookmarks in a preview tree, and then emits the real bookmark tree while a
 * document is published. LoadSettings reads options from global settings or from the document's
 * native "Bookmarks"/"BookmarksEx" arrays, fills m_oCustomBookmarks and rebuilds the preview; OnOk
 * writes the options back and stores the custom records in groups of 13 strings. During a save-as,
 * OnSaveAsBegin resets state, each OnAddPage call grows treeViewGrassyKnoll and records the page
 * number in m_oPageHash, and OnSaveAsNotify attaches the custom bookmarks and writes every node to
 * the PubDoc. Inside a batch, the Is* properties answer from the batch command manager instead of
 * the controls.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using SelviDex;
using SelviDex.GUI;
using Mirilix.Plugin.Localization;

namespace Mirilix.Tab
{
	/// <summary>
	/// State is kept across a whole save-as run: m_bInitPage, set by OnSaveAsBegin, makes the next
	/// OnAddPage reload settings and reset the page counter, the page map and the collector tree.
	/// </summary>
	public class BookmarksTab : ATabin
	{
		/// <summary>
		/// Factor between meters and points. OnGetRectangle divides picked coordinates by it when
		/// the default unit is "m", and AddCustomBookmarks multiplies the stored values back before
		/// translating them, so the two conversions must stay inverse. Example: 5669.29 points /
		/// 2834.6457 = 2.0 m, and 2.0 m * 2834.6457 = 5669.29 points again.
		/// </summary>
		private const double POINTS_PER_METER = 2834.6456879999996;
		/// <summary>
		/// These values are compared with the "WhatToPlot" global setting in GenerateBookmarkTree,
		/// ShowCustomBookmark and OnAddPage to decide which sheet names form the layout list.
		/// </summary>
		private const int WHAT_CURRENT_SHEET = 0;
		private const int WHAT_DRAWING_SHEETS = 1;
		/// <summary>
		/// Only this value changes page names in OnAddPage, where the sheet name is replaced by an
		/// entry of the "Views" list.
		/// </summary>
		private const int WHAT_ALL_VIEWS = 2;
		private const int WHAT_DRAWING_SHEET_LIST_FILE = 3;
		private const int WHAT_DRAWING_SHEETS_INDV_SHEET_FILES = 4;

		private System.Windows.Forms.GroupBox groupBoxPDFBookmarks;
		private System.Windows.Forms.GroupBox groupBoxBookmarkStructure;
		private System.Windows.Forms.RadioButton radioButtonUseDrawingAndLayout;
		private System.Windows.Forms.Label labelTopLevelNode;
		private System.Windows.Forms.TreeView treeViewStructure;
		private System.Windows.Forms.CheckBox checkBoxOpenReaderWithBookmarks;
		private System.Windows.Forms.CheckBox checkBoxEnableBookmarks;
		private System.Windows.Forms.RadioButton radioButtonUseDrawingDashLayout;
		private System.Windows.Forms.RadioButton radioButtonUseLayout;
		private System.Windows.Forms.CheckBox checkBoxIncludePageNumbers;
		private System.Windows.Forms.TextBox textBoxHelp;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Label labelCustom;
		private System.Windows.Forms.ComboBox comboBoxSelectType;
		private System.Windows.Forms.RadioButton radioButtonUseDynamic;
		private System.Windows.Forms.RadioButton radioButtonUseDrawingOnly;
		private System.Windows.Forms.Button buttonEditDynamic;
		private System.Windows.Forms.CheckBox checkBoxIncludeFileExtension;
        /// <summary>
        /// Not created by InitializeComponent: the first OnAddPage of each save-as run replaces it
        /// with a new, unparented TreeView, and that tree collects the nodes that OnSaveAsNotify
        /// writes into the PDF.
        /// </summary>
        private System.Windows.Forms.TreeView treeViewGrassyKnoll;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// True between OnBatchBegin and OnBatchEnd; while true, IsEnabled and the Is* properties
		/// consult the batch command manager first.
		/// </summary>
		private bool m_bInBatch;
		/// <summary>
		/// Root node for the document whose pages are being added. It stays null for the layout and
		/// drawing-dash-layout styles, so their layout nodes go straight to the top level of the
		/// collector tree.
		/// </summary>
		private BookmarkNode m_oRootNode;
		/// <summary>
		/// One-based number of the next published page. It is reset to 1 when a run starts and
		/// incremented at the end of every OnAddPage that passes the enabled check.
		/// </summary>
		private int m_iPageCounter = 1;
		/// <summary>
		/// Index of the current page within the current document. OnSaveAsBegin sets it to -1 so
		/// that the first increment yields 0, the first entry of the "Views" list.
		/// </summary>
		private int m_iSheetCount = -1;
		/// <summary>
		/// Name of the document whose pages are being added. A different active name in OnAddPage
		/// means a new document has started; OnSaveAsEnd clears it.
		/// </summary>
		private string m_sCachedName;
		/// <summary>
		/// Set by OnSaveAsBegin and cleared by the first OnAddPage that runs while bookmarks are
		/// enabled.
		/// </summary>
		private bool m_bInitPage;
		/// <summary>
		/// Bookmark currently being edited in the dialog. It is also the target of OnGetRectangle
		/// and the source of LayoutName.
		/// </summary>
		private BookmarkNode m_oTempBookmark;
		/// <summary>
		/// Set to false by buttonAdd_Click and true by buttonEdit_Click; OnGetRectangle uses it to
		/// choose between Replace and appending under the selected node.
		/// </summary>
		private bool m_bModify;
		/// <summary>
		/// User-defined bookmark records. Each ParentPath is either a document name, for records
		/// directly under the root or top level, or a document name plus a layout name, matching a
		/// layout node's BookmarkName.
		/// </summary>
		private ArrayList m_oCustomBookmarks;
        /// <summary>
        /// Maps document name plus sheet name to the page number where that sheet was published;
        /// when a key repeats, the first page number is kept.
        /// </summary>
        internal Hashtable m_oPageHash;
		private Hashtable m_oTips;
        /// <summary>
        /// Template text for the dynamic root node. GenerateBookmarkTree replaces null with
        /// "&amp;[File]", and OnOk stores null as an empty string.
        /// </summary>
        private string m_sDyanamicText;
        /// <summary>
        /// These flags are only carried from LoadSettings to OnOk in this class; no control shows
        /// them.
        /// </summary>
        private bool m_bDeprecatedGenerateSinglePagePDFBookmarks;
        private bool m_bDeprecatedGeneralAnnotations;
        private bool m_bDeprecatedCustomFileProperties;
        private bool m_bDeprecatedBlockAttributes;
        private bool m_bDeprecatedHyperlinks;
        /// <summary>
        /// Maps a bookmark title to its X1, Y1, X2, Y2 coordinates. Entries are only added when the
        /// title is absent, so the first record with a given title wins. The map is never cleared
        /// here, so entries persist across loads.
        /// </summary>
        public Dictionary<string, List<double>> customBookmarks;

		/// <summary>
		/// InitializeComponent must run before LocalizeTextContent and LoadTips, because both write
		/// to controls it creates.
		/// </summary>
		public BookmarksTab()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			LocalizeTextContent();
			HelpContextID = 490; //PDF_BOOKMARKS_TAB
			//
			// Default Member variable initialization

			m_bInBatch = false;
			// Must exist before Init, because LoadBookmarkDefaults writes its Type, TextColor and
			// Style.
			m_oTempBookmark = new BookmarkNode();
			m_oCustomBookmarks = new ArrayList();
			m_oPageHash= new Hashtable();
			m_oTips =  new Hashtable();
			// Runs after m_oTips is created, because LoadTips adds to it.
			LoadTips();
            customBookmarks = new Dictionary<string, List<double>>();

		}

		/// <summary>
		/// Overwrites the designer resource texts with translated ones. Combo items are replaced by
		/// index, so the four items added in InitializeComponent must exist. Their order (snapshot,
		/// link to file, hyperlink, jump to page) must match the index switch in buttonAdd_Click
		/// and the texts chosen in treeViewStructure_AfterSelect.
		/// </summary>
		private void LocalizeTextContent()
		{
			Caption = CoreLoc.Translated.CheckBoxBookmarks;
			buttonAdd.Text = CoreLoc.Translated.ButtonAdd_BookmarksTab;
			buttonEdit.Text = CoreLoc.Translated.ButtonEditDynamic;
			checkBoxEnableBookmarks.Text = CoreLoc.Translated.CheckBoxEnableBookmarks;
			checkBoxOpenReaderWithBookmarks.Text = CoreLoc.Translated.CheckBoxOpenReaderWithBookmarks;
			comboBoxSelectType.Items[0] = CoreLoc.Translated.ComboBoxSelectTypeItems;
			comboBoxSelectType.Items[1] = CoreLoc.Translated.ComboBoxSelectTypeItems1;
			comboBoxSelectType.Items[2] = CoreLoc.Translated.ComboBoxSelectTypeItems2;
			comboBoxSelectType.Items[3] = CoreLoc.Translated.ComboBoxSelectTypeItems3;
			groupBoxBookmarkStructure.Text = CoreLoc.Translated.GroupBoxBookmarkStructure;
			groupBoxPDFBookmarks.Text = CoreLoc.Translated.GroupBoxPDFBookmarks;
			labelCustom.Text = CoreLoc.Translated.LabelCustom;
			buttonDelete.Text = CoreLoc.Translated.DeleteToolStripMenuItem;
			buttonEditDynamic.Text = CoreLoc.Translated.ButtonEditDynamic;
			checkBoxIncludeFileExtension.Text = CoreLoc.Translated.CheckBoxIncludeFileExtension;
			checkBoxIncludePageNumbers.Text = CoreLoc.Translated.CheckBoxIncludePageNumbers;
			labelTopLevelNode.Text = CoreLoc.Translated.LabelTopLevelNode;
			radioButtonUseDrawingAndLayout.Text = CoreLoc.Translated.RadioButtonUseDrawingAndLayout;
			radioButtonUseDrawingDashLayout.Text = CoreLoc.Translated.RadioButtonUseDrawingDashLayout;
			radioButtonUseDrawingOnly.Text = CoreLoc.Translated.RadioButtonUseDrawingOnly;
			radioButtonUseDynamic.Text = CoreLoc.Translated.RadioButtonUseDynamic;
			radioButtonUseLayout.Text = CoreLoc.Translated.RadioButtonUseLayout;
		}

		/// <summary>
		/// Returns the layout of the bookmark being edited, or null when there is none.
		/// </summary>
		public override string LayoutName
		{
			get { return m_oTempBookmark == null ? null : m_oTempBookmark.Layout; }
		}

		/// <summary>
		/// LoadBookmarkDefaults reads its registry path through m_oPlugin, so it runs only after
		/// base.Init.
		/// </summary>
		public override void Init(APlugin pPlugin)
		{
			base.Init(pPlugin);
			LoadBookmarkDefaults();
		}

		/// <summary>
		/// Each translated tip has its literal backslash-n sequences turned into CRLF for the
		/// multiline help box. Hashtable.Add throws on a duplicate key, so a second call stops at
		/// the first key; that exception is logged and no entries are added.
		/// </summary>
		public void LoadTips()
		{
			PushbuttonPub.log.Log("Tab.PDFBookmarkTab.LoadTips()","Loading...");
			try 
			{
				m_oTips.Add("BOOKMARK_MAIN_TIP", CoreLoc.Translated.BOOKMARK_MAIN_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_DRAWING_TIP", CoreLoc.Translated.BOOKMARK_DRAWING_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_LAYOUT_TIP", CoreLoc.Translated.BOOKMARK_LAYOUT_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_DRAWINGLAYOUT_TIP", CoreLoc.Translated.BOOKMARK_DRAWINGLAYOUT_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_PAGENUMBERS_TIP", CoreLoc.Translated.BOOKMARK_PAGENUMBERS_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_TREE_TIP", CoreLoc.Translated.BOOKMARK_TREE_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_ADD_TIP", CoreLoc.Translated.BOOKMARK_ADD_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_EDIT_TIP", CoreLoc.Translated.BOOKMARK_EDIT_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_DELETE_TIP", CoreLoc.Translated.BOOKMARK_DELETE_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_OPENWITHBOOKMARKS_TIP", CoreLoc.Translated.BOOKMARK_OPENWITHBOOKMARKS_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_DRAWING_ONLY_TIP", CoreLoc.Translated.BOOKMARK_DRAWING_ONLY_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_DYNAMIC_TIP", CoreLoc.Translated.BOOKMARK_DYNAMIC_TIP.Replace("\\n","\r\n"));
				m_oTips.Add("BOOKMARK_FILEEXTENSION_TIP", CoreLoc.Translated.BOOKMARK_FILEEXTENSION_TIP.Replace("\\n", "\r\n"));
				// The help box starts with the main tip; the MouseMove handlers switch it later.
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_MAIN_TIP"];
			} 
			catch(Exception e) 
			{
				PushbuttonPub.log.Err("Tab.PDFBookmarkTab.LoadTips()","Loading Resource Strings Failed",e);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BookmarksTab));
			this.groupBoxPDFBookmarks = new System.Windows.Forms.GroupBox();
			this.groupBoxBookmarkStructure = new System.Windows.Forms.GroupBox();
			this.checkBoxIncludeFileExtension = new System.Windows.Forms.CheckBox();
			this.buttonEditDynamic = new System.Windows.Forms.Button();
			this.radioButtonUseDynamic = new System.Windows.Forms.RadioButton();
			this.radioButtonUseDrawingOnly = new System.Windows.Forms.RadioButton();
			this.comboBoxSelectType = new System.Windows.Forms.ComboBox();
			this.labelCustom = new System.Windows.Forms.Label();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.checkBoxIncludePageNumbers = new System.Windows.Forms.CheckBox();
			this.radioButtonUseDrawingDashLayout = new System.Windows.Forms.RadioButton();
			this.radioButtonUseLayout = new System.Windows.Forms.RadioButton();
			this.radioButtonUseDrawingAndLayout = new System.Windows.Forms.RadioButton();
			this.labelTopLevelNode = new System.Windows.Forms.Label();
			this.treeViewStructure = new System.Windows.Forms.TreeView();
			this.checkBoxOpenReaderWithBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxEnableBookmarks = new System.Windows.Forms.CheckBox();
			this.textBoxHelp = new System.Windows.Forms.TextBox();
			this.groupBoxPDFBookmarks.SuspendLayout();
			this.groupBoxBookmarkStructure.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPDFBookmarks
			// 
			this.groupBoxPDFBookmarks.Controls.Add(this.groupBoxBookmarkStructure);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxOpenReaderWithBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxEnableBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.textBoxHelp);
			resources.ApplyResources(this.groupBoxPDFBookmarks, "groupBoxPDFBookmarks");
			this.groupBoxPDFBookmarks.Name = "groupBoxPDFBookmarks";
			this.groupBoxPDFBookmarks.TabStop = false;
			// 
			// groupBoxBookmarkStructure
			// 
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludeFileExtension);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonEditDynamic);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDynamic);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDrawingOnly);
			this.groupBoxBookmarkStructure.Controls.Add(this.comboBoxSelectType);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelCustom);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonDelete);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonEdit);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonAdd);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludePageNumbers);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDrawingDashLayout);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseLayout);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDrawingAndLayout);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelTopLevelNode);
			this.groupBoxBookmarkStructure.Controls.Add(this.treeViewStructure);
			resources.ApplyResources(this.groupBoxBookmarkStructure, "groupBoxBookmarkStructure");
			this.groupBoxBookmarkStructure.Name = "groupBoxBookmarkStructure";
			this.groupBoxBookmarkStructure.TabStop = false;
			// 
			// checkBoxIncludeFileExtension
			// 
			resources.ApplyResources(this.checkBoxIncludeFileExtension, "checkBoxIncludeFileExtension");
			this.checkBoxIncludeFileExtension.Name = "checkBoxIncludeFileExtension";
			this.checkBoxIncludeFileExtension.UseVisualStyleBackColor = true;
			this.checkBoxIncludeFileExtension.CheckedChanged += new System.EventHandler(this.checkBoxIncludeFileExtension_CheckedChanged);
			this.checkBoxIncludeFileExtension.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxIncludeFileExtension_MouseMove);
			// 
			// buttonEditDynamic
			// 
			resources.ApplyResources(this.buttonEditDynamic, "buttonEditDynamic");
			this.buttonEditDynamic.Name = "buttonEditDynamic";
			this.buttonEditDynamic.UseVisualStyleBackColor = true;
			this.buttonEditDynamic.Click += new System.EventHandler(this.buttonEditDynamic_Click);
			// 
			// radioButtonUseDynamic
			// 
			resources.ApplyResources(this.radioButtonUseDynamic, "radioButtonUseDynamic");
			this.radioButtonUseDynamic.Name = "radioButtonUseDynamic";
			this.radioButtonUseDynamic.TabStop = true;
			this.radioButtonUseDynamic.UseVisualStyleBackColor = true;
			this.radioButtonUseDynamic.CheckedChanged += new System.EventHandler(this.radioButtonUseDynamic_CheckedChanged);
			this.radioButtonUseDynamic.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseDynamic_MouseMove);
			// 
			// radioButtonUseDrawingOnly
			// 
			resources.ApplyResources(this.radioButtonUseDrawingOnly, "radioButtonUseDrawingOnly");
			this.radioButtonUseDrawingOnly.Name = "radioButtonUseDrawingOnly";
			this.radioButtonUseDrawingOnly.TabStop = true;
			this.radioButtonUseDrawingOnly.UseVisualStyleBackColor = true;
			this.radioButtonUseDrawingOnly.CheckedChanged += new System.EventHandler(this.radioButtonUseDrawingNameOnly_CheckedChanged);
			this.radioButtonUseDrawingOnly.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseDrawingNameOnly_MouseMove);
			// 
			// comboBoxSelectType
			// 
			this.comboBoxSelectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSelectType.Items.AddRange(new object[] {
            resources.GetString("comboBoxSelectType.Items"),
            resources.GetString("comboBoxSelectType.Items1"),
            resources.GetString("comboBoxSelectType.Items2"),
            resources.GetString("comboBoxSelectType.Items3")});
			resources.ApplyResources(this.comboBoxSelectType, "comboBoxSelectType");
			this.comboBoxSelectType.Name = "comboBoxSelectType";
			// 
			// labelCustom
			// 
			resources.ApplyResources(this.labelCustom, "labelCustom");
			this.labelCustom.Name = "labelCustom";
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			this.buttonDelete.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonDelete_MouseMove);
			// 
			// buttonEdit
			// 
			resources.ApplyResources(this.buttonEdit, "buttonEdit");
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			this.buttonEdit.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonEdit_MouseMove);
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			this.buttonAdd.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonAdd_MouseMove);
			// 
			// checkBoxIncludePageNumbers
			// 
			resources.ApplyResources(this.checkBoxIncludePageNumbers, "checkBoxIncludePageNumbers");
			this.checkBoxIncludePageNumbers.Name = "checkBoxIncludePageNumbers";
			this.checkBoxIncludePageNumbers.CheckedChanged += new System.EventHandler(this.checkBoxIncludePageNumbers_CheckedChanged);
			this.checkBoxIncludePageNumbers.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxIncludePageNumbers_MouseMove);
			// 
			// radioButtonUseDrawingDashLayout
			// 
			resources.ApplyResources(this.radioButtonUseDrawingDashLayout, "radioButtonUseDrawingDashLayout");
			this.radioButtonUseDrawingDashLayout.Name = "radioButtonUseDrawingDashLayout";
			this.radioButtonUseDrawingDashLayout.CheckedChanged += new System.EventHandler(this.radioButtonUseDrawingLayoutName_CheckedChanged);
			this.radioButtonUseDrawingDashLayout.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseDrawingLayoutName_MouseMove);
			// 
			// radioButtonUseLayout
			// 
			resources.ApplyResources(this.radioButtonUseLayout, "radioButtonUseLayout");
			this.radioButtonUseLayout.Name = "radioButtonUseLayout";
			this.radioButtonUseLayout.CheckedChanged += new System.EventHandler(this.radioButtonUseLayoutName_CheckedChanged);
			this.radioButtonUseLayout.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseLayoutName_MouseMove);
			// 
			// radioButtonUseDrawingAndLayout
			// 
			resources.ApplyResources(this.radioButtonUseDrawingAndLayout, "radioButtonUseDrawingAndLayout");
			this.radioButtonUseDrawingAndLayout.Name = "radioButtonUseDrawingAndLayout";
			this.radioButtonUseDrawingAndLayout.CheckedChanged += new System.EventHandler(this.radioButtonDrawingName_CheckedChanged);
			this.radioButtonUseDrawingAndLayout.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonDrawingName_MouseMove);
			// 
			// labelTopLevelNode
			// 
			resources.ApplyResources(this.labelTopLevelNode, "labelTopLevelNode");
			this.labelTopLevelNode.Name = "labelTopLevelNode";
			// 
			// treeViewStructure
			// 
			resources.ApplyResources(this.treeViewStructure, "treeViewStructure");
			this.treeViewStructure.Name = "treeViewStructure";
			this.treeViewStructure.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewStructure_AfterSelect);
			this.treeViewStructure.DoubleClick += new System.EventHandler(this.treeViewStructure_DoubleClick);
			this.treeViewStructure.Leave += new System.EventHandler(this.treeViewStructure_Leave);
			this.treeViewStructure.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeViewStructure_MouseMove);
			// 
			// checkBoxOpenReaderWithBookmarks
			// 
			resources.ApplyResources(this.checkBoxOpenReaderWithBookmarks, "checkBoxOpenReaderWithBookmarks");
			this.checkBoxOpenReaderWithBookmarks.Name = "checkBoxOpenReaderWithBookmarks";
			this.checkBoxOpenReaderWithBookmarks.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxOpenReaderWithBookmarks_MouseMove);
			// 
			// checkBoxEnableBookmarks
			// 
			resources.ApplyResources(this.checkBoxEnableBookmarks, "checkBoxEnableBookmarks");
			this.checkBoxEnableBookmarks.Name = "checkBoxEnableBookmarks";
			this.checkBoxEnableBookmarks.CheckedChanged += new System.EventHandler(this.checkBoxEnableBookmarks_CheckedChanged);
			// 
			// textBoxHelp
			// 
			this.textBoxHelp.BackColor = System.Drawing.SystemColors.Control;
			this.textBoxHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.textBoxHelp, "textBoxHelp");
			this.textBoxHelp.Name = "textBoxHelp";
			this.textBoxHelp.ReadOnly = true;
			this.textBoxHelp.TabStop = false;
			// 
			// BookmarksTab
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxPDFBookmarks);
			this.Name = "BookmarksTab";
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BookmarksTab_MouseMove);
			this.groupBoxPDFBookmarks.ResumeLayout(false);
			this.groupBoxPDFBookmarks.PerformLayout();
			this.groupBoxBookmarkStructure.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Loads the preview image from an embedded resource by its manifest name.
		/// </summary>
		public override Bitmap PreviewBitmap
		{
			get { return LoadBitmapFromResource("Mirilix.Tab.camera.bmp"); }
		}
			
		public override Point PreviewHotSpot
		{
			get { return new Point(16,32); }
		}

		/// <summary>
		/// Receives the rectangle picked after the dialog returned Retry. The coordinates are
		/// stored in meters when the default unit is "m" and unchanged otherwise. They are recorded
		/// under the bookmark's title in PubDoc.pubDocCustomBookmarks, and the dialog is then shown
		/// again. OK either replaces the edited node or appends the new one, while Retry starts
		/// another pick, so the cycle repeats until OK or Cancel.
		/// </summary>
		public override void OnGetRectangle (double x1, double y1, double x2, double y2)
		{
			if (m_oTempBookmark != null)
			{
				if(m_oPlugin.DefaultUnit() == "m")
				{
					m_oTempBookmark.X1 = x1/POINTS_PER_METER;
					m_oTempBookmark.Y1 = y1/POINTS_PER_METER;
					m_oTempBookmark.X2 = x2/POINTS_PER_METER;
					m_oTempBookmark.Y2 = y2/POINTS_PER_METER;
				}
                else
                {
                    m_oTempBookmark.X1 = x1;
                    m_oTempBookmark.Y1 = y1;
                    m_oTempBookmark.X2 = x2;
                    m_oTempBookmark.Y2 = y2;
                }
                // Coordinates are listed as X1, Y1, X2, Y2, the same order that LoadSettings
                // builds and SetSnapshotViewCoordinates reads.
                List<double> real_cords = new List<double>() { m_oTempBookmark.X1, m_oTempBookmark.Y1, m_oTempBookmark.X2, m_oTempBookmark.Y2 };
                // Removing before adding lets a re-pick replace the old entry; Dictionary.Remove
                // on a missing key returns false instead of throwing.
                PubDoc.pubDocCustomBookmarks.Remove(m_oTempBookmark.Title);
                PubDoc.pubDocCustomBookmarks.Add(m_oTempBookmark.Title, real_cords);

                // The dialog may replace m_oTempBookmark with its edited copy, so the lines below
                // work on that copy.
                DialogResult result = ShowCustomBookmark();

				switch (result)
				{
					case DialogResult.OK:
					{
						if (m_bModify)
						{
							Replace(m_oTempBookmark);
						}
						else
						{
							// The add path appends under whatever node is selected; AfterSelect
							// enables adding only for structural nodes.
							BookmarkNode node = (BookmarkNode)treeViewStructure.SelectedNode;
							node.Nodes.Add(m_oTempBookmark);
							node.Expand();
						}
					}
						break;
					// A further Retry loops back through another pick and another call to this
					// method.
					case DialogResult.Retry:
						GetRectangle();
						break;
				}
			}
		}
		#region Event handlers
		/// <summary>
		/// Options come from one of two sources. When the user registry holds a non-empty
		/// "OpenReaderWithBookmarks" value, they are read from global settings and custom records
		/// start at index 0. Otherwise the legacy layout is used, with options in slots 0..10 and
		/// extra options in "BookmarksEx". The finally block runs ProcessSettings even after the
		/// return or a parse error, so the preview tree is always rebuilt.
		/// </summary>
		public override void LoadSettings()
		{	
			// Add, Edit and Delete stay disabled until treeViewStructure_AfterSelect enables them
			// for a suitable node.
			buttonAdd.Enabled = false;
			buttonEdit.Enabled = false;
			buttonDelete.Enabled = false;
			comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
			comboBoxSelectType.Enabled = false;
			
			// Cleared so that a reload does not duplicate records.
			m_oCustomBookmarks.Clear();
			try 
			{
				AConversionSettings settings = m_oPlugin.GlobalConversionSettings;
				string[] data = m_oPlugin.GetActiveDoc().GetNativeData("Bookmarks");

				checkBoxEnableBookmarks.Checked = settings.GetBool("EnableBookmarks");
				int startIdx = 0;
                // GetCurrentUserSetting returns an empty string when the registry key is missing,
                // which selects the legacy path below.
                if (!string.IsNullOrEmpty(GetCurrentUserSetting("OpenReaderWithBookmarks", "").Trim()))
                {
                    checkBoxEnableBookmarks.Checked = settings.GetBool("EnableBookmarks");
                    checkBoxOpenReaderWithBookmarks.Checked = settings.GetBool("OpenReaderWithBookmarks");
                    m_bDeprecatedGenerateSinglePagePDFBookmarks = settings.GetBool("DeprdGenerateSPPDFBookmarks");
                    radioButtonUseDrawingAndLayout.Checked = settings.GetBool("UseDrawingAndLayout");
                    radioButtonUseLayout.Checked = settings.GetBool("UseLayout");
                    radioButtonUseDrawingDashLayout.Checked = settings.GetBool("UseDrawingDashLayout");
                    m_bDeprecatedCustomFileProperties = settings.GetBool("DeprCustFileProperties");
                    m_bDeprecatedBlockAttributes = settings.GetBool("DeprBlockAttributes");
                    m_bDeprecatedHyperlinks = settings.GetBool("DeprHyperlinks");
                    m_bDeprecatedGeneralAnnotations = settings.GetBool("DeprGeneralAnnotations");
                    checkBoxIncludePageNumbers.Checked = settings.GetBool("IncludePageNumbers");
                    radioButtonUseDrawingOnly.Checked = settings.GetBool("UseDrawingOnly");
                    radioButtonUseDynamic.Checked = settings.GetBool("UseDynamic");
                    m_sDyanamicText = settings.GetString("DyanamicText");
                    checkBoxIncludeFileExtension.Checked = settings.GetBool("IncludeFileExtension");
                }
                else
                {
                    // The per-document "Bookmarks" array holds 11 option slots (0..10) before the
                    // custom records begin, so the records start at index 11 here. On the settings
                    // path they start at index 0 instead, because the options come from global
                    // settings.
                    startIdx = 11;
                    // At least 11 entries (indices 0..10) are needed. Slot 0 is not read here,
                    // because the enable flag already came from global settings.
                    if(data != null && data.Length > 10)
					{
						// Only the exact string "1" counts as true; any other value clears the
						// option.
						checkBoxOpenReaderWithBookmarks.Checked = data[1] == "1";
                        m_bDeprecatedGenerateSinglePagePDFBookmarks = data[2] == "1";
						radioButtonUseDrawingAndLayout.Checked = data[3] == "1";
						radioButtonUseLayout.Checked = data[4] == "1";
						radioButtonUseDrawingDashLayout.Checked = data[5] == "1";
						m_bDeprecatedCustomFileProperties = data[6] == "1";
						m_bDeprecatedBlockAttributes = data[7] == "1";
						m_bDeprecatedHyperlinks = data[8] == "1";
						m_bDeprecatedGeneralAnnotations = data[9] == "1";
						checkBoxIncludePageNumbers.Checked = data[10] == "1";

						string[] dataEx = m_oPlugin.GetActiveDoc().GetNativeData("BookmarksEx");

						// BookmarksEx holds four values: drawing-only, dynamic, the template text
						// and include-extension. A shorter array resets the first three and leaves
						// the extension box as it was.
						if (dataEx != null && dataEx.Length >= 4){
							radioButtonUseDrawingOnly.Checked = dataEx[0] == "1";
							radioButtonUseDynamic.Checked = dataEx[1] == "1";
							m_sDyanamicText = dataEx[2];
							checkBoxIncludeFileExtension.Checked = dataEx[3] == "1";
						}
						else{
							radioButtonUseDrawingOnly.Checked = false;
							radioButtonUseDynamic.Checked = false;
							m_sDyanamicText = null;
						}
					}
					else{
						// With no usable document data, the defaults are to open the reader with
						// bookmarks shown and to use the drawing-and-layout style.
						checkBoxOpenReaderWithBookmarks.Checked = true;
						radioButtonUseDrawingAndLayout.Checked = true;
						radioButtonUseLayout.Checked = false;
						radioButtonUseDrawingDashLayout.Checked = false;
						radioButtonUseDrawingOnly.Checked = false;
						radioButtonUseDynamic.Checked = false;
						m_sDyanamicText = null;
					}
                }
				
				if(data != null) 
				{
					// Each record is 13 strings, so the loop steps by 13. Example: a legacy array
					// with two records has 11 + 26 = 37 entries, and its records start at 11 and
					// 24. A trailing incomplete group throws, the catch logs it, and the records
					// read before it are kept.
					for(int i = startIdx; i < data.Length; i += 13) 
					{
						BookmarkNode node = new BookmarkNode();
						node.ParentPath = data[i];
						node.Title = data[i+1];
						node.TextColor = int.Parse(data[i+2]);
						node.Style = int.Parse(data[i+3]);
						node.Type = (BookmarkType)int.Parse(data[i+4]);
						node.Page = int.Parse(data[i+5]);
                        // The invariant number format keeps parsing independent of the user's
                        // locale. The stored order is X1, X2, Y1, Y2, the same order OnOk writes.
                        node.X1 = double.Parse(data[i + 6], PushbuttonPub.NFI);
                        node.X2 = double.Parse(data[i + 7], PushbuttonPub.NFI);
                        node.Y1 = double.Parse(data[i + 8], PushbuttonPub.NFI);
                        node.Y2 = double.Parse(data[i + 9], PushbuttonPub.NFI);
						node.Layout = data[i+10];
						node.FileName = data[i+11];
						node.URL = data[i+12];
						m_oCustomBookmarks.Add(node);
					}
				}
                // Builds the title-to-coordinates map from the loaded records in X1, Y1, X2, Y2
                // order; titles already present keep their earlier coordinates.
                foreach (BookmarkNode b in m_oCustomBookmarks)
                {
                    List<double> cords = new List<double>();
                    cords.Add(b.X1);
                    cords.Add(b.Y1);
                    cords.Add(b.X2);
                    cords.Add(b.Y2);
                    if (!customBookmarks.ContainsKey(b.Title))
                    {
                        customBookmarks.Add(b.Title, cords);
                    }
                }
                PubDoc.pubDocCustomBookmarks = new Dictionary<string, List<double>>();
                PubDoc.pubDocCustomBookmarks = customBookmarks;
				return;
			}
			catch(Exception e) 
			{
				PushbuttonPub.log.Err("Tab.BookmarksTab.LoadSettings()", null, e);
			}
			finally 
			{
				// Runs on success, after the return, and after a logged error alike.
				ProcessSettings();
			}

		}
		/// <summary>
		/// Writes options to global settings as "1"/"0" strings, except EnableBookmarks, and then
		/// calls Update. SaveCustomBookmarks first gathers dialog-added nodes from the preview tree
		/// into m_oCustomBookmarks and refreshes their ParentPath. Only the four custom types are
		/// then serialised, 13 fields each, in exactly the order LoadSettings parses them.
		/// </summary>
		public override void OnOk(object sender, EventArgs e)
		{
			ArrayList data = new ArrayList();
			try 
			{
				AConversionSettings global = m_oPlugin.GlobalConversionSettings;

				global.Set("EnableBookmarks", checkBoxEnableBookmarks.Checked);
				global.Set("OpenReaderWithBookmarks", checkBoxOpenReaderWithBookmarks.Checked ? "1" : "0");
                global.Set("DeprdGenerateSPPDFBookmarks", m_bDeprecatedGenerateSinglePagePDFBookmarks ? "1" : "0");
                global.Set("UseDrawingAndLayout", radioButtonUseDrawingAndLayout.Checked ? "1" : "0");
                global.Set("UseLayout", radioButtonUseLayout.Checked ? "1" : "0");
                global.Set("UseDrawingDashLayout", radioButtonUseDrawingDashLayout.Checked ? "1" : "0");
                global.Set("DeprCustFileProperties", m_bDeprecatedCustomFileProperties ? "1" : "0");
                global.Set("DeprBlockAttributes", m_bDeprecatedBlockAttributes ? "1" : "0");
                global.Set("DeprHyperlinks", m_bDeprecatedHyperlinks ? "1" : "0");
                global.Set("DeprGeneralAnnotations", m_bDeprecatedGeneralAnnotations ? "1" : "0");
                global.Set("IncludePageNumbers", checkBoxIncludePageNumbers.Checked ? "1" : "0");
                global.Set("UseDrawingOnly", radioButtonUseDrawingOnly.Checked ? "1" : "0");
                global.Set("UseDynamic", radioButtonUseDynamic.Checked ? "1" : "0");
                global.Set("DyanamicText", m_sDyanamicText != null ? m_sDyanamicText : "");
                global.Set("IncludeFileExtension", checkBoxIncludeFileExtension.Checked ? "1" : "0");
                m_oPlugin.GlobalConversionSettings.Update();
				// Must come before the loop below; otherwise bookmarks added in the preview since
				// the last rebuild would not be saved.
				SaveCustomBookmarks();
				foreach(BookmarkNode node in m_oCustomBookmarks) 
				{
					if ( node.Type == BookmarkType.Hyperlink || node.Type == BookmarkType.JumpToPage || 
						node.Type == BookmarkType.LinkToFile || node.Type == BookmarkType.SnapshotView) 
					{
						data.Add(node.ParentPath);
						data.Add(node.Title);
						data.Add(node.TextColor.ToString());
						data.Add(node.Style.ToString());
						data.Add(((int)node.Type).ToString());
						data.Add(node.Page.ToString());
                        // X1, X2, Y1, Y2 order, with the invariant format that LoadSettings
                        // parses.
                        data.Add(node.X1.ToString(PushbuttonPub.NFI));
                        data.Add(node.X2.ToString(PushbuttonPub.NFI));
                        data.Add(node.Y1.ToString(PushbuttonPub.NFI));
                        data.Add(node.Y2.ToString(PushbuttonPub.NFI));
						data.Add(node.Layout);
						data.Add(node.FileName);
						data.Add(node.URL);
					}
				}

                // Same title-first merge as in LoadSettings, so titles already in the map keep
                // their older coordinates.
                foreach (BookmarkNode b in m_oCustomBookmarks)
                {
                    List<double> cords = new List<double>();
                    cords.Add(b.X1);
                    cords.Add(b.Y1);
                    cords.Add(b.X2);
                    cords.Add(b.Y2);
                    if (!customBookmarks.ContainsKey(b.Title))
                    {
                        customBookmarks.Add(b.Title, cords);
                    }
                }
                PubDoc.pubDocCustomBookmarks = new Dictionary<string, List<double>>();
                PubDoc.pubDocCustomBookmarks = customBookmarks;

				// The per-document array written here holds only custom records and no 11 option
				// slots. Options are saved to global settings above, which is why LoadSettings
				// starts at index 0 on that path.
				m_oPlugin.GetActiveDoc().SetNativeData("Bookmarks", (string[])data.ToArray(typeof(string)));
			}
			catch(Exception err) 
			{
				PushbuttonPub.log.Err("Tab.BookmarksTab.OnOK()",null,err);
			}
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Inside a batch, batch enablement forces true. When the batch has bookmarks disabled, or
		/// outside a batch, the checkbox decides. Example: in a batch with bookmarks disabled and
		/// the box checked, the result is still true.
		/// </summary>
		private bool IsEnabled 
		{
			get 
			{
				return(m_bInBatch && m_oPlugin.PushbuttonPub.Batch.BookmarksEnabled ? true : checkBoxEnableBookmarks.Checked);
			}
		}
		
		/// <summary>
		/// Used by every Is* property below: inside a batch whose bookmarks are enabled, the batch
		/// bookmark type decides; otherwise the radio button does.
		/// </summary>
		public bool IsDrawingAndLayout
		{
			get 
			{
				if(m_bInBatch) 
				{
					SelviDex.Batch.IBatchCommandManager manager = m_oPlugin.PushbuttonPub.Batch;
					if(manager.BookmarksEnabled) 
					{
						return (manager.BookmarksType == SelviDex.Batch.BatchBookmarksTypeEnu.SelviDex_Batch_BatchBookmarksTypeEnu_DRAWING_AND_LAYOUT);
					}
				}
				return radioButtonUseDrawingAndLayout.Checked;
			}
		}
		
		/// <summary>
		/// Same batch-first rule, matched against the drawing-only batch type.
		/// </summary>
		public bool IsDrawingOnly
		{
			get 
			{
				if(m_bInBatch) 
				{
					SelviDex.Batch.IBatchCommandManager manager = m_oPlugin.PushbuttonPub.Batch;
					if(manager.BookmarksEnabled) 
					{
						return (manager.BookmarksType == SelviDex.Batch.BatchBookmarksTypeEnu.SelviDex_Batch_BatchBookmarksTypeEnu_DRAWING_ONLY);
					}
				}
				return radioButtonUseDrawingOnly.Checked;
			}
		}
		
		public bool IsLayout
		{
			get 
			{
				if(m_bInBatch) 
				{
					SelviDex.Batch.IBatchCommandManager manager = m_oPlugin.PushbuttonPub.Batch;
					if(manager.BookmarksEnabled) 
					{
						return (manager.BookmarksType == SelviDex.Batch.BatchBookmarksTypeEnu.SelviDex_Batch_BatchBookmarksTypeEnu_LAYOUT_NAME);
					}
				}
				return radioButtonUseLayout.Checked;
			}
		}

		public bool IsDrawingDashLayout
		{
			get 
			{
				if(m_bInBatch) 
				{
					SelviDex.Batch.IBatchCommandManager manager = m_oPlugin.PushbuttonPub.Batch;
					if(manager.BookmarksEnabled) 
					{
						return (manager.BookmarksType == SelviDex.Batch.BatchBookmarksTypeEnu.SelviDex_Batch_BatchBookmarksTypeEnu_DRAWING_DASH_LAYOUT_NAME);
					}
				}
				return radioButtonUseDrawingDashLayout.Checked;
			}
		}
		
		/// <summary>
		/// Same rule; OnAddPage and GenerateBookmarkTree test this property after the other styles,
		/// so the dynamic root is used only when none of them holds.
		/// </summary>
		public bool IsDynamic
		{
			get 
			{
				if(m_bInBatch) 
				{
					SelviDex.Batch.IBatchCommandManager manager = m_oPlugin.PushbuttonPub.Batch;
					if(manager.BookmarksEnabled) 
					{
						return (manager.BookmarksType == SelviDex.Batch.BatchBookmarksTypeEnu.SelviDex_Batch_BatchBookmarksTypeEnu_DYANIMC);
					}
				}
				return radioButtonUseDynamic.Checked;
			}
		}

		/// <summary>
		/// Inside an enabled batch, the batch flag decides whether ", Page n" is appended to layout
		/// names in OnAddPage.
		/// </summary>
		public bool IsIncludePage
		{
			get 
			{
				if(m_bInBatch) 
				{
					SelviDex.Batch.IBatchCommandManager manager = m_oPlugin.PushbuttonPub.Batch;
					if(manager.BookmarksEnabled) 
					{
						return manager.BookmarksIncludePage;
					}
				}
				return checkBoxIncludePageNumbers.Checked;
			}
		}
		
		public bool IsIncludeExtension
		{
			get
			{
				if (m_bInBatch)
				{
					SelviDex.Batch.IBatchCommandManager manager = m_oPlugin.PushbuttonPub.Batch;
					if (manager.BookmarksEnabled)
					{
						return manager.BookmarksIncludeExtension;
					}
				}
				return checkBoxIncludeFileExtension.Checked;
			}
		}

		/// <summary>
		/// Template resolved by CreateDyanimcRootNode; inside an enabled batch it comes from the
		/// manager, otherwise from m_sDyanamicText.
		/// </summary>
		public string DynamicText
		{
			get 
			{
				if(m_bInBatch) 
				{
					SelviDex.Batch.IBatchCommandManager manager = m_oPlugin.PushbuttonPub.Batch;
					if(manager.BookmarksEnabled) 
					{
						return manager.BookmarksDyanimcText;
					}
				}
				return m_sDyanamicText;
			}
		}
		#endregion
		/// <summary>
		/// Adds the node at the top level of the collector tree written by OnSaveAsNotify.
		/// </summary>
		private void AddToGrassyKnoll(BookmarkNode pNode) 
		{
			treeViewGrassyKnoll.Nodes.Add(pNode);
		}

		/// <summary>
		/// Returns at once when bookmarks are disabled. Otherwise the first call of a run reloads
		/// settings and resets the counters and the collector tree. When the active document
		/// changes, the previous document is closed out by attaching its custom bookmarks and
		/// adding its root to the top level. A layout node is then built for the page in the chosen
		/// style. Example: document A with sheets S1 and S2, drawing-and-layout style and page
		/// numbers gives root A with children "S1, Page 1" and "S2, Page 2", and maps AS1 to 1 and
		/// AS2 to 2.
		/// </summary>
		public override void OnAddPage(PubDoc pPubDoc,string pSheetName, bool pSilent, bool? prefixSheets = null) 
		{
			try 
			{
				string name = null;
				String pageNumber = null;

				if(!IsEnabled) 
				{
					return;
				}
				if(m_bInitPage) 
				{
					// Reloads custom bookmarks and naming options for the active document before
					// any node is built.
					LoadSettings();
					// Caching the name here keeps the first page from being treated as a document
					// change below.
					m_sCachedName = m_oPlugin.GetActiveDoc().Name;
					treeViewGrassyKnoll=new TreeView();
					m_oPageHash.Clear();
					m_iPageCounter=1;
					
					if(IsDrawingAndLayout || IsDrawingOnly) 
					{
						m_oRootNode = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot,m_iPageCounter);
					}
					else if ( IsDynamic ) 
					{
						CreateDyanimcRootNode(pPubDoc);
					}
					else 
					{
						// The layout and drawing-dash-layout styles have no root node.
						m_oRootNode = null;
					}
					m_bInitPage = false;
				}
				

				// m_iSheetCount counts pages within the current document. It restarts at 0 on
				// the first page of a new document.
				if(m_oPlugin.GetActiveDoc().Name == m_sCachedName) 
				{
					// On the first page of a run, -1 becomes 0, because init already cached the
					// current name.
					m_iSheetCount++;
				}
				else
				{
					m_iSheetCount = 0;
				}

				if(!m_bInBatch) 
				{
					int what = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
					if(what == WHAT_ALL_VIEWS) 
					{
						// The n-th page of the document takes the n-th name in the "Views" list as
						// its sheet name.
						pSheetName = ((List<string>)m_oPlugin.GetActiveDoc().PageSetup.Get("Views"))[m_iSheetCount];
					}
				}

				// The key is document name plus sheet name, the same form AddCustomBookmarks
				// builds in Layout, so TraverseGrassyKnollBookmarkTree can find the page.
				if(!m_oPageHash.ContainsKey(m_oPlugin.GetActiveDoc().Name + pSheetName)) 
				{
					m_oPageHash.Add(m_oPlugin.GetActiveDoc().Name + pSheetName,m_iPageCounter);
				}

				// True only when a new document starts mid-run; it finishes the bookmarks of the
				// previous document under its cached name.
				if(m_oPlugin.GetActiveDoc().Name != m_sCachedName) 
				{
					if (m_oRootNode != null)
					{
						// Records whose ParentPath is the previous document's name go under its
						// root, which then joins the top level.
						AddCustomBookmarks(m_oRootNode.Nodes, m_sCachedName);
						AddToGrassyKnoll(m_oRootNode);
						m_oRootNode = null;
					}
					else 
					{
						// With no root node, those document-level records go straight to the top
						// level.
						AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sCachedName);
					}
					if(IsDrawingAndLayout || IsDrawingOnly) 
					{
						m_oRootNode = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot,m_iPageCounter);
					}
					else if ( IsDynamic ) 
					{
						CreateDyanimcRootNode(pPubDoc);
					}
					
					// From here on, m_sCachedName is the current document, so the key used below
					// is current name plus sheet name.
					m_sCachedName = m_oPlugin.GetActiveDoc().Name;
				}
				if(IsIncludePage) 
				{
					pageNumber =", Page " + m_iPageCounter.ToString();
				}
				else 
				{
					pageNumber ="";
				}
				// The drawing-and-layout and layout styles name nodes the same way; drawing-only
				// and dynamic leave name null, and no layout node is built for them.
				if(IsDrawingAndLayout)
				{
					name = pSheetName + pageNumber;
				} 
				else if ( IsLayout )
				{
					name =  pSheetName + pageNumber;
				}
				else if ( IsDrawingDashLayout ) 
				{
					name = GetFileName() + "-"+ pSheetName + pageNumber;
				}

				if(!IsDrawingOnly && !IsDynamic) 
				{
					BookmarkNode node=new BookmarkNode(name, BookmarkType.Layout,m_iPageCounter); 
					// Attaches records whose ParentPath equals document name plus sheet name, the
					// BookmarkName GenerateBookmarkTree gives layout nodes in the preview.
					AddCustomBookmarks(node.Nodes, m_sCachedName + pSheetName);

					if(IsDrawingAndLayout) 
					{
						// In this style, m_oRootNode was created at init or at the last document
						// change.
						m_oRootNode.Nodes.Add(node);
					}
					else 
					{
						AddToGrassyKnoll(node);
					}
				}
				// The counter advances even when no layout node is built, so page numbers keep
				// counting published pages.
				m_iPageCounter++;
			}
			catch(Exception e) 
			{
				PushbuttonPub.log.Err("Mirilix.Tab.BookmarksTab.OnAddPage",null,e);
			}
		}

		/// <summary>
		/// With the extension option on, the result keeps the extension, for example "plan.dwg";
		/// otherwise it is "plan".
		/// </summary>
		private string GetFileName()
		{
			string pFileName;

			if (IsIncludeExtension)
			{
				pFileName = Path.GetFileName(m_oPlugin.GetActiveDoc().FullName);
			}
			else
			{
				pFileName = Path.GetFileNameWithoutExtension(m_oPlugin.GetActiveDoc().FullName);
			}

			return pFileName;
		}
		
		/// <summary>
		/// Resolves the dynamic template into the root node's title from the PubDoc's custom info,
		/// the file name and the full path. Without the extension option, the file name is the
		/// document's Name. The finally block clears the custom fields even when Translate throws,
		/// so they do not carry over into the next call; the exception itself reaches OnAddPage's
		/// catch.
		/// </summary>
		private void CreateDyanimcRootNode(PubDoc pPubDoc) 
		{
			
			string fullFileName = m_oPlugin.GetActiveDoc().FullName;
			string fileName;
			if (IsIncludeExtension)
			{
				fileName = Path.GetFileName(fullFileName);
			}
			else
			{
				fileName = m_oPlugin.GetActiveDoc().Name;
			}
			string path = Path.GetFullPath(fullFileName);
			
			try 
			{
				Core.Utilities.Text.DynamicTextTranslater.SetCustomFields(pPubDoc.GetCustomInfo());
				string resolvedFileName= Core.Utilities.Text.DynamicTextTranslater.Translate(DynamicText, fileName, path);
				m_oRootNode = new BookmarkNode(resolvedFileName , BookmarkType.DrawingRoot,m_iPageCounter);
			}
			finally
			{
				Core.Utilities.Text.DynamicTextTranslater.ClearCustomFields();
			}
		}

		/// <summary>
		/// Works on clones, so the stored records keep their relative Layout and meter coordinates
		/// while each clone gets a document-prefixed Layout and translated coordinates. For
		/// snapshot views, stored meters are turned back into points before each corner goes
		/// through TranslateCoordinates. Example: a stored 1.0 becomes 2834.65 before translation.
		/// </summary>
		public void AddCustomBookmarks(TreeNodeCollection tnc, string Key) 
		{
			foreach(BookmarkNode node in m_oCustomBookmarks) 
			{
				if(node.ParentPath == Key) 
				{
					BookmarkNode newNode = (BookmarkNode)node.Clone();
					// The prefix forms the document-plus-sheet key that m_oPageHash is filled with
					// in OnAddPage.
					newNode.Layout= m_oPlugin.GetActiveDoc().Name + newNode.Layout;
					if(newNode.Type == BookmarkType.SnapshotView) 
					{
						double nx1,ny1,nx2,ny2;
						
						double x1 = newNode.X1;
						double y1 = newNode.Y1;
						double x2 = newNode.X2;
						double y2 = newNode.Y2;
						if(m_oPlugin.DefaultUnit() == "m")
						{
							x1 *= POINTS_PER_METER;
							y1 *= POINTS_PER_METER;
							x2 *= POINTS_PER_METER;
							y2 *= POINTS_PER_METER;
						}
						m_oPlugin.GetActiveDoc().TranslateCoordinates(x1,y1,out nx1,out ny1);
						m_oPlugin.GetActiveDoc().TranslateCoordinates(x2,y2,out nx2,out ny2);

						newNode.X1 = nx1;
						newNode.Y1 = ny1;
						newNode.X2 = nx2;
						newNode.Y2 = ny2;

					}
					tnc.Add(newNode);
				}
			}
		}
		
		#region Batch Command manager
		/// <summary>
		/// Marks batch mode for the Is* properties until OnBatchEnd.
		/// </summary>
		public override void OnBatchBegin()
		{
			m_bInBatch = true;
		}

		public override void OnBatchEnd()
		{
			m_bInBatch = false;
		}
		#endregion

		#region Save As Listener
		/// <summary>
		/// Starts a new run: the next enabled OnAddPage reinitialises, and the sheet index restarts
		/// at -1.
		/// </summary>
		public override void OnSaveAsBegin(string pFileName)
		{
			m_bInitPage = true;
			m_iSheetCount = -1;
		}

		public override void OnSaveAsEnd(string pFileName) 
		{
			m_sCachedName = null;
		}

		/// <summary>
		/// Closes out the last document the same way OnAddPage does on a document change. When the
		/// checkbox is set, it asks the PDF to open with the outline panel ("/UseOutlines"). It
		/// then writes every top-level node of the collector tree recursively; this does nothing
		/// when bookmarks are disabled.
		/// </summary>
		public override void OnSaveAsNotify(PubDoc pPubDoc)
		{
			if(!IsEnabled) 
			{
				return;
			}

			if (m_oRootNode != null)
			{
				AddCustomBookmarks(m_oRootNode.Nodes, m_sCachedName);
				AddToGrassyKnoll(m_oRootNode);
			}
			else 
			{
				AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sCachedName);
			}

			if(checkBoxOpenReaderWithBookmarks.Checked) 
			{
				pPubDoc.SetDocView("PageMode","/UseOutlines");
			}

			foreach (BookmarkNode node in treeViewGrassyKnoll.Nodes) 
			{	
				TraverseGrassyKnollBookmarkTree(node,pPubDoc);
			}
		}
		
		/// <summary>
		/// Snapshot and jump-to-page bookmarks take their page from m_oPageHash by Layout key, and
		/// a missing key leaves Page unchanged. Snapshot coordinates are replaced by processed
		/// points when those exist. Each node is added before its children, so AddBookmark receives
		/// the tree in pre-order.
		/// </summary>
		private void TraverseGrassyKnollBookmarkTree(BookmarkNode bn, PubDoc pPubDoc) 
		{
			if (bn.Type == BookmarkType.SnapshotView || bn.Type == BookmarkType.JumpToPage ) 
			{
				if(m_oPageHash.ContainsKey(bn.Layout)) 
				{
					bn.Page = (int)m_oPageHash[bn.Layout];
				}
			}

            if (bn.Type == BookmarkType.SnapshotView && PubDoc.custBookmarksProcessedPoints != null)
            {
                SetSnapshotViewCoordinates(ref bn, pPubDoc);
            }

            bn.AddBookmark(pPubDoc, bn.X1, bn.Y1, bn.X2, bn.Y2);

			if(bn.GetNodeCount(false) > 0) 
			{
				foreach(BookmarkNode node in bn.Nodes) 
				{
					TraverseGrassyKnollBookmarkTree(node,pPubDoc);
				}
			}
		}

        /// <summary>
        /// Looks up the bookmark's title among the processed points and copies them in X1, Y1, X2,
        /// Y2 order; with no match, the coordinates stay as they were.
        /// </summary>
        private void SetSnapshotViewCoordinates(ref BookmarkNode bn, PubDoc pubDoc)
        {
            foreach(KeyValuePair<string, List<double>> entry in PubDoc.custBookmarksProcessedPoints)
            {
                if (entry.Key == bn.Title)
                {
                    bn.X1 = entry.Value[0];
                    bn.Y1 = entry.Value[1];
                    bn.X2 = entry.Value[2];
                    bn.Y2 = entry.Value[3];
                }
            }
        }
        #endregion
        #region HelperMethods

		/// <summary>
		/// Enables the structure group and reader option only while bookmarks are enabled. It makes
		/// sure one naming style is chosen, falling back to drawing-and-layout, and then rebuilds
		/// the preview.
		/// </summary>
		private void ProcessSettings() 
		{
			checkBoxOpenReaderWithBookmarks.Enabled = checkBoxEnableBookmarks.Checked;
			groupBoxBookmarkStructure.Enabled = checkBoxEnableBookmarks.Checked;

			if(!radioButtonUseDrawingAndLayout.Checked && !radioButtonUseDrawingDashLayout.Checked && 
				!radioButtonUseLayout.Checked && !radioButtonUseDrawingOnly.Checked && !radioButtonUseDynamic.Checked) 
			{
				radioButtonUseDrawingAndLayout.Checked = true;
			}

			GenerateBookmarkTree();
		}

		/// <summary>
		/// Rebuilds the preview tree from the layout list chosen by "WhatToPlot" and the naming
		/// style. Each layout node's BookmarkName is document name plus layout, the key custom
		/// records use as ParentPath. An unknown "WhatToPlot" value leaves the list empty. The
		/// stored record nodes themselves are inserted, not clones, so editing the preview edits
		/// the records. Example: sheets Model, A1, A2 with IncludeModel off give the list A1, A2,
		/// shown as "A1, Page 1" and "A2, Page 2".
		/// </summary>
		private void GenerateBookmarkTree() 
		{
			// Clearing first removes the record nodes from the previous build, since a TreeNode
			// can belong to only one collection at a time.
			treeViewStructure.Nodes.Clear();
			int what = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
			bool include = m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");
			string[] layouts = new string[0];
            switch (what)
			{
				case WHAT_CURRENT_SHEET:
				{
					layouts = new String[1];
					layouts[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
				} 
					break;
				case WHAT_DRAWING_SHEETS:
				case WHAT_DRAWING_SHEET_LIST_FILE:
				case WHAT_DRAWING_SHEETS_INDV_SHEET_FILES:
				{
					// With IncludeModel set, every sheet is listed; otherwise the sheet at index 0
					// is skipped.
					if (include)
					{
						int sheetCount = m_oPlugin.GetActiveDoc().SheetCount;
						layouts = new string[sheetCount];
						for (int i = 0; i < sheetCount; i++)
						{
							layouts[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					else
					{
						int sheetCount = m_oPlugin.GetActiveDoc().SheetCount;
						layouts = new string[sheetCount - 1];
						for (int i = 1; i < sheetCount; i++)
						{
							layouts[i - 1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
				} 
					break;
				case WHAT_ALL_VIEWS:
				{
					List<string> views = (List<string>)m_oPlugin.GetActiveDoc().PageSetup.Get("Views");
					layouts = views.ToArray();
				} 
					break;
			}
	
			if(IsDrawingAndLayout) 
			{
				// Preview nodes use page 0; real page numbers are assigned only while publishing.
				BookmarkNode rootNode=new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot, 0); 
				rootNode.Expand();
				for(int i=0;i<(layouts).Length;i++) 
				{
					string page = checkBoxIncludePageNumbers.Checked ?  ", Page " + (i+1).ToString() : "";
					BookmarkNode node=new BookmarkNode(layouts[i]+ page , BookmarkType.Layout,0);
					node.BookmarkName = m_oPlugin.GetActiveDoc().Name + layouts[i];
					rootNode.Nodes.Add(node);
				}
				// Records whose ParentPath is the bare document name sit directly under the root.
				foreach(BookmarkNode node in m_oCustomBookmarks) 
				{
					if(node.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						rootNode.Nodes.Add(node);
					}
				}
				treeViewStructure.Nodes.Add(rootNode);
			}
			else if(IsLayout) 
			{
				for(int i=0;i<(layouts).Length;i++) 
				{
					string page = checkBoxIncludePageNumbers.Checked ?  ", Page " + (i+1).ToString() : "";
					BookmarkNode node=new BookmarkNode(layouts[i] + page , BookmarkType.Layout,0);
					node.BookmarkName = m_oPlugin.GetActiveDoc().Name + layouts[i];
					treeViewStructure.Nodes.Add(node);
				}
				foreach(BookmarkNode node in m_oCustomBookmarks) 
				{
					if(node.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						treeViewStructure.Nodes.Add(node);
					}
				}
			}
			else if(IsDrawingDashLayout) 
			{	
				for(int i=0;i<(layouts).Length;i++)
				{
					string name = GetFileName();
					string connector = "-";
					string layout = layouts[i];
					string page = checkBoxIncludePageNumbers.Checked ?  ", Page " + (i+1).ToString() : "";
					BookmarkNode node=new BookmarkNode(name + connector + layout + page, BookmarkType.DrawingLayout,0);
					node.BookmarkName = m_oPlugin.GetActiveDoc().Name + layouts[i];
					treeViewStructure.Nodes.Add(node);
				}
				foreach(BookmarkNode node in m_oCustomBookmarks) 
				{
					if(node.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						treeViewStructure.Nodes.Add(node);
					}
				}

			}
			else if(IsDrawingOnly) 
			{	
				
				BookmarkNode rootNode=new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot,0); 
				foreach(BookmarkNode node in m_oCustomBookmarks) 
				{
					if(node.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						rootNode.Nodes.Add(node);
					}
				}
				treeViewStructure.Nodes.Add(rootNode);
			}
			else if ( IsDynamic ) 
			{
				if(m_sDyanamicText == null) 
				{
					// The default template is used when none was loaded or edited.
					m_sDyanamicText = "&[File]";
				}
				BookmarkNode rootNode = new BookmarkNode(m_sDyanamicText, BookmarkType.DrawingRoot, 0);
				foreach(BookmarkNode node in m_oCustomBookmarks) 
				{
					if(node.ParentPath == m_oPlugin.GetActiveDoc().Name)
					{
						rootNode.Nodes.Add(node);
					}
				}
				treeViewStructure.Nodes.Add(rootNode);

			}

			// Nested records are attached after the top structure exists, so their parents can be
			// found by BookmarkName.
			foreach(BookmarkNode node in treeViewStructure.Nodes) 
			{
				TraverseGeneratingTree(node);
			}
			treeViewStructure.ExpandAll();
			// Rebuilding drops the selection, so the editing controls are reset to match the state
			// AfterSelect would leave.
			if(treeViewStructure.SelectedNode == null) 
			{
				comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
				comboBoxSelectType.Enabled = false;
				buttonAdd.Enabled = false;
				buttonEdit.Enabled = false;
				buttonDelete.Enabled = false;
			}
		}
		
		/// <summary>
		/// Attaches the records whose ParentPath equals this node's BookmarkName and then recurses
		/// into all children, including the ones just attached.
		/// </summary>
		private void TraverseGeneratingTree(BookmarkNode bn) 
		{
			foreach(BookmarkNode node in m_oCustomBookmarks) 
			{
				if(node.ParentPath == bn.BookmarkName) 
				{
					bn.Nodes.Add(node);
				}
			}
			if(bn.GetNodeCount(false) > 0) 
			{
				foreach(BookmarkNode node in bn.Nodes) 
				{
					TraverseGeneratingTree(node);
				}
			} 
		}
		
		/// <summary>
		/// Gathers custom nodes from the preview into m_oCustomBookmarks and updates their
		/// ParentPath to their current position. Every handler calls it before
		/// GenerateBookmarkTree, so nodes added in the dialog survive the rebuild that clears the
		/// tree.
		/// </summary>
		private void SaveCustomBookmarks() 
		{
			foreach(BookmarkNode node in treeViewStructure.Nodes) 
			{
				TraverseSaveBookmarkTree(node);
			}
		}

		/// <summary>
		/// ParentPath becomes the document name under a DrawingRoot or at the top level, and the
		/// parent's BookmarkName under any other BookmarkNode. A parent of another type leaves it
		/// unchanged. Nodes already in the list are not added twice, and the recursion visits every
		/// depth.
		/// </summary>
		private void TraverseSaveBookmarkTree(BookmarkNode bn) 
		{
			if (bn.Type == BookmarkType.Hyperlink || bn.Type == BookmarkType.JumpToPage || 
				bn.Type == BookmarkType.LinkToFile || bn.Type == BookmarkType.SnapshotView) 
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
				if(!m_oCustomBookmarks.Contains(bn))
					m_oCustomBookmarks.Add(bn);
			}
			if(bn.GetNodeCount(false) > 0) 
			{
				foreach(BookmarkNode node in bn.Nodes) 
				{
					TraverseSaveBookmarkTree(node); 
				}
			}
		}
		
		/// <summary>
		/// Builds the same layout list as GenerateBookmarkTree and shows the custom bookmark dialog
		/// for m_oTempBookmark. Both OK and Retry adopt the dialog's bookmark and save its type,
		/// color and style as defaults for the next new bookmark.
		/// </summary>
		private DialogResult ShowCustomBookmark() 
		{
			DialogResult result;
			int what = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
			bool include = m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");
			string[] layouts = null;
            switch (what)
			{
				case WHAT_CURRENT_SHEET:
				{
					layouts = new String[1];
					layouts[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
				} 
					break;
				case WHAT_DRAWING_SHEETS:
				case WHAT_DRAWING_SHEET_LIST_FILE:
				case WHAT_DRAWING_SHEETS_INDV_SHEET_FILES:
				{
					if (include)
					{
						int sheetCount = m_oPlugin.GetActiveDoc().SheetCount;
						layouts = new string[sheetCount];
						for (int i = 0; i < sheetCount; i++)
						{
							layouts[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
					else
					{
						int sheetCount = m_oPlugin.GetActiveDoc().SheetCount;
						layouts = new string[sheetCount - 1];
						for (int i = 1; i < sheetCount; i++)
						{
							layouts[i - 1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
						}
					}
				} 
					break;
				case WHAT_ALL_VIEWS:
				{
					List<string> views = (List<string>)m_oPlugin.GetActiveDoc().PageSetup.Get("Views");
					layouts = views.ToArray();
				} 
					break;
			}
			List<string> layoutlist = new List<string>(layouts);
			CustomBookmark cb = new CustomBookmark(m_oTempBookmark, m_oPlugin,layoutlist,m_oPlugin.GetActiveDoc().CurrentSheetName, m_oUnits);
			result = cb.ShowDialog(this);
			if(result != DialogResult.Cancel) 
			{
				// Retry adopts the bookmark too, so the following rectangle pick fills in the
				// edited copy.
				m_oTempBookmark = cb.Bookmark;
				SaveBookmarkDefaults();
			}
			return result;
		}

		/// <summary>
		/// Reads the registry defaults for type, text color and style, falling back to "7", black
		/// as an ARGB integer, and "0". A parse failure is logged, and fields set before it keep
		/// their values.
		/// </summary>
		private void LoadBookmarkDefaults() 
		{
			try 
			{
				m_oTempBookmark.Type = (BookmarkType)int.Parse(GetSetting("Type","7"));
				m_oTempBookmark.TextColor = int.Parse(GetSetting("Color", Color.Black.ToArgb().ToString()));
				m_oTempBookmark.Style = int.Parse(GetSetting("Style","0"));
			} 
			catch(Exception e) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.LoadBookmarkDefaults()",null,e);
			}
		}
		
		/// <summary>
		/// Stores the last dialog's type, color and style for LoadBookmarkDefaults.
		/// </summary>
		private void SaveBookmarkDefaults() 
		{
			try 
			{
				SetSetting("Type", ((int)m_oTempBookmark.Type).ToString());
				SetSetting("Color", m_oTempBookmark.TextColor.ToString());
				SetSetting("Style", m_oTempBookmark.Style.ToString());
			}
			catch(Exception e) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.SaveBookmarkDefaults()",null,e);
			}
		}

		/// <summary>
		/// Opens or creates the Bookmarks subkey under the path named by "BrewRegPath" in the
		/// current user hive. A missing value, or a key that could not be obtained, yields
		/// pDefault. A stored value is cast to string.
		/// </summary>
		private string GetSetting(string pKey, string pDefault)
		{
			string data = "";
			IBBRegistryKey key;
			string regPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
			key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(regPath + "\\Bookmarks");
			if(key != null) 
			{
				object o = key.GetValue(pKey,pDefault);
				data = o == null ? pDefault: (string)o;
				key.Close();
				return data;
			}
			return pDefault;
		}

		/// <summary>
		/// Writes to the same subkey GetSetting reads; if the key cannot be obtained, nothing is
		/// written.
		/// </summary>
		private void SetSetting(string pKey, string pValue)
		{
			IBBRegistryKey key;
			string regPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
			key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(regPath + "\\Bookmarks");
			if(key != null) 
			{
				key.SetValue(pKey, pValue);
				key.Close();
			}
		}
		#endregion		
		#region Event Handlers
		/// <summary>
		/// Preview changes are saved before rebuilding, so that records added since the last
		/// rebuild are kept.
		/// </summary>
		private void checkBoxEnableBookmarks_CheckedChanged(object sender, EventArgs e)
		{
			SaveCustomBookmarks();
			ProcessSettings();
		}
		
		/// <summary>
		/// Reacts only when its own button is cleared, so switching between two styles rebuilds
		/// once, from the handler of the style being left. The other style handlers below follow
		/// the same rule.
		/// </summary>
		private void radioButtonDrawingName_CheckedChanged(object sender, EventArgs e) 
		{
			if(!radioButtonUseDrawingAndLayout.Checked)
			{
				SaveCustomBookmarks();
				GenerateBookmarkTree();
			}
		}
		
		private void radioButtonUseLayoutName_CheckedChanged(object sender, EventArgs e)
		{
			if(!radioButtonUseLayout.Checked) 
			{
				SaveCustomBookmarks();
				GenerateBookmarkTree();
			}
		}
		
		private void radioButtonUseDrawingLayoutName_CheckedChanged(object sender, EventArgs e)
		{
			if(!radioButtonUseDrawingDashLayout.Checked) 
			{
				SaveCustomBookmarks();
				GenerateBookmarkTree();
			}
		}

		private void radioButtonUseDrawingNameOnly_CheckedChanged(object sender, EventArgs e)
		{
			if(!radioButtonUseDrawingOnly.Checked) 
			{
				SaveCustomBookmarks();
				GenerateBookmarkTree();
			}
		}

		/// <summary>
		/// The edit button for the dynamic template is usable only while the dynamic style is
		/// chosen.
		/// </summary>
		private void radioButtonUseDynamic_CheckedChanged(object sender, EventArgs e)
		{
			buttonEditDynamic.Enabled = radioButtonUseDynamic.Checked;
			if(!radioButtonUseDynamic.Checked) 
			{
				SaveCustomBookmarks();
				GenerateBookmarkTree();
			}
		}
		
		/// <summary>
		/// The dialog starts from the current template when one exists. Only OK stores the new text
		/// and rebuilds, so the root label shows it; the using declaration disposes the dialog when
		/// the method ends.
		/// </summary>
		private void buttonEditDynamic_Click(object sender, EventArgs e)
		{
			using FormDynamicText text = new FormDynamicText();
			if(!string.IsNullOrEmpty(m_sDyanamicText)) 
			{
				text.DynamicText = m_sDyanamicText;
			}
			text.OnHelp += new FormDynamicText.DynamicTextHandler(fdt_OnHelp);
			text.Multiline = false;
			if(text.ShowDialog(this) == DialogResult.OK) 
			{
				m_sDyanamicText = text.DynamicText;
				SaveCustomBookmarks();
				GenerateBookmarkTree();
			}
		}

		void fdt_OnHelp() 
		{
			PushbuttonPub.ShowHelp(this, 491);// DYNAMIC_TEXT
		}

		private void checkBoxIncludePageNumbers_CheckedChanged(object sender, EventArgs e)
		{
			SaveCustomBookmarks();
			GenerateBookmarkTree();
		}

		private void checkBoxIncludeFileExtension_CheckedChanged(object sender, EventArgs e)
		{
			SaveCustomBookmarks();
			GenerateBookmarkTree();
		}
		
		/// <summary>
		/// Starts a fresh bookmark with the saved defaults; the combo index then overrides its
		/// type, and index -1 keeps the default type. OK appends it under the selected structural
		/// node, while Retry starts a rectangle pick that ends in OnGetRectangle with m_bModify
		/// false.
		/// </summary>
		private void buttonAdd_Click(object sender, EventArgs e)
		{
			m_bModify = false;
			m_oTempBookmark = new BookmarkNode();
			// Fills the defaults into the new m_oTempBookmark.
			LoadBookmarkDefaults();

			switch(comboBoxSelectType.SelectedIndex) 
			{
				case 0:
					m_oTempBookmark.Type = BookmarkType.SnapshotView;
					break;
				case 1:
					m_oTempBookmark.Type = BookmarkType.LinkToFile;
					break;
				case 2:
					m_oTempBookmark.Type = BookmarkType.Hyperlink;
					break;
				case 3:
					m_oTempBookmark.Type = BookmarkType.JumpToPage;
					break;
			}
			DialogResult result = ShowCustomBookmark();

			switch (result)
			{
				case DialogResult.OK:
				{
					BookmarkNode node = (BookmarkNode)treeViewStructure.SelectedNode;
					node.Nodes.Add(m_oTempBookmark);
					node.Expand();
				}
					break;
				case DialogResult.Retry:
					GetRectangle();
					break;
			}
		}

		/// <summary>
		/// Adding is enabled on structural nodes (layout, drawing root, drawing layout). Editing
		/// and deleting are enabled on the four custom types, whose type the combo then shows while
		/// disabled. Any other node shows the jump-to-page text.
		/// </summary>
		private void treeViewStructure_AfterSelect(object sender, TreeViewEventArgs e)
		{
			BookmarkNode node = (BookmarkNode) treeViewStructure.SelectedNode;
			// Adding under a structural node requires the tree to hold at least one node,
			// counting all levels.
			if((treeViewStructure.GetNodeCount(true) > 0) && 
				(node.Type == BookmarkType.Layout || node.Type == BookmarkType.DrawingRoot || node.Type == BookmarkType.DrawingLayout)) 
			{
				buttonAdd.Enabled = true;
				comboBoxSelectType.Enabled = true;
			} 
			else 
			{
				buttonAdd.Enabled = false;
				comboBoxSelectType.Enabled = false;
			}
			if(node.Type == BookmarkType.Hyperlink || node.Type == BookmarkType.JumpToPage ||
				node.Type == BookmarkType.LinkToFile || node.Type == BookmarkType.SnapshotView)
			{
				buttonEdit.Enabled = true;
				buttonDelete.Enabled = true;
				switch(node.Type) 
				{
					case BookmarkType.SnapshotView:
						comboBoxSelectType.Text =CoreLoc.Translated.ComboBoxSelectTypeItems;
						break;
					case BookmarkType.LinkToFile:
						comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems1;
						break;
					case BookmarkType.Hyperlink:
						comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems2;
						break;
					case BookmarkType.JumpToPage:
						comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
						break;
				}
				comboBoxSelectType.Enabled = false;
			}
			else 
			{
				comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
				buttonEdit.Enabled = false;
				buttonDelete.Enabled = false;
			}
		}
		
		/// <summary>
		/// Edits the selected tree node itself; the dialog may return a different object, which
		/// Replace puts in the old node's place.
		/// </summary>
		private void buttonEdit_Click(object sender, EventArgs e)
		{
			m_oTempBookmark = (BookmarkNode)treeViewStructure.SelectedNode;
			m_bModify = true;
			
			DialogResult result = ShowCustomBookmark();
			switch (result)
			{
				case DialogResult.OK:
					Replace(m_oTempBookmark);
					break;
				case DialogResult.Retry:
					GetRectangle();
					break;
			}
		}

		/// <summary>
		/// Swaps the edited bookmark into the selected node's position, under its parent or
		/// among the top-level nodes.
		/// </summary>
		private void Replace(BookmarkNode bNode) 
		{
			if (bNode == null)
				return;
			// Parent and index are read before Remove, because a removed node no longer has them.
			TreeNode p 	= treeViewStructure.SelectedNode.Parent;
			int index 	= treeViewStructure.SelectedNode.Index;

			treeViewStructure.SelectedNode.Remove();
			((p != null) ? p.Nodes : treeViewStructure.Nodes).Insert(index, bNode);
		}

		/// <summary>
		/// Removes the selected record from the record list, the preview tree and the
		/// title-to-coordinates map, then selects its parent. For a top-level node the parent is
		/// null, which clears the selection.
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			TreeNode parent = treeViewStructure.SelectedNode.Parent;
			BookmarkNode node = (BookmarkNode)treeViewStructure.SelectedNode;
			m_oCustomBookmarks.Remove(node);
			node.Remove();
            PubDoc.pubDocCustomBookmarks.Remove(node.Title);
			treeViewStructure.SelectedNode =  parent;
			treeViewStructure.Focus();
		}
		
		private void treeViewStructure_Leave(object sender, EventArgs e)
		{

		}
		
		/// <summary>
		/// Double-clicking opens the edit dialog only for the four custom types; structural nodes
		/// are ignored.
		/// </summary>
		private void treeViewStructure_DoubleClick(object sender, EventArgs e)
		{
			BookmarkNode node = (treeViewStructure.SelectedNode as BookmarkNode);
			if(node != null) 
			{
				if(node.Type == BookmarkType.Hyperlink ||node.Type == BookmarkType.JumpToPage ||
					node.Type == BookmarkType.LinkToFile || node.Type == BookmarkType.SnapshotView) 
				{
					buttonEdit_Click(sender, e);
				}
			}
		}

		#endregion
		#region Tips
		/// <summary>
		/// Runs only while the pointer is over the tab's own surface, so the main tip returns once
		/// the pointer leaves a control that has a tip of its own.
		/// </summary>
		private void BookmarksTab_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_MAIN_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.BookmarksTabPrinting_MouseMove()",null,a);
			}
		}

		/// <summary>
		/// Each tip handler reads a key filled by LoadTips; an unknown key makes the Hashtable
		/// return null and the help box empty, without an exception.
		/// </summary>
		private void radioButtonDrawingName_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_DRAWING_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonDrawingName_MouseMove()",null,a);
			}
		}

		private void radioButtonUseLayoutName_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_LAYOUT_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseLayoutName_MouseMove()",null,a);
			}
		}

		private void radioButtonUseDrawingLayoutName_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_DRAWINGLAYOUT_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseDrawingLayoutName_MouseMove()",null,a);
			}
		}

		private void radioButtonUseDrawingNameOnly_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_DRAWING_ONLY_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseDrawingNameOnly_MouseMove()",null,a);
			}
		}
		private void radioButtonUseDynamic_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_DYNAMIC_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseDynamic_MouseMove()",null,a);
			}
		}

		private void checkBoxIncludePageNumbers_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_PAGENUMBERS_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxIncludePageNumbers_MouseMove()",null,a);
			}
		}

		private void checkBoxIncludeFileExtension_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_FILEEXTENSION_TIP"];
			}
			catch (Exception a)
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxIncludeFileExtension_MouseMove()", null, a);
			}
		}

		private void treeViewStructure_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_TREE_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.treeViewStructure_MouseMove()",null,a);
			}
		}

		private void buttonAdd_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_ADD_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.buttonAdd_MouseMove()",null,a);
			}
		}

		private void buttonEdit_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_EDIT_TIP"];
			}
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.buttonEdit_MouseMove()",null,a);
			}
		}

		private void buttonDelete_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_DELETE_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.buttonDelete_MouseMove()",null,a);
			}
		}

		private void checkBoxOpenReaderWithBookmarks_MouseMove(object sender, MouseEventArgs e)
		{
			try 
			{
				textBoxHelp.Text = (string)m_oTips["BOOKMARK_OPENWITHBOOKMARKS_TIP"];
			} 
			catch(Exception a) 
			{
				PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxOpenReaderWithBookmarks_MouseMove()",null,a);
			}
		}

		/// <summary>
		/// Opens, without creating, a fixed per-product-year subkey in the current user hive. A
		/// missing key yields an empty string rather than pDefault, while a key without the value
		/// yields pDefault; LoadSettings relies on the empty result to choose the legacy document
		/// path.
		/// </summary>
		private string GetCurrentUserSetting(string pKey, string pDefault)
		{
			string data = "";

            IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\AutoCAD");
			if(key != null) 
			{
				data = (string)key.GetValue(pKey, pDefault);
				key.Close();
			}
			return data;
		}

		#endregion
	}
}
