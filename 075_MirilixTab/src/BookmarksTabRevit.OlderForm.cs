/*
 * Provides a Windows Forms settings tab that configures PDF bookmarks for the active document and,
 * while a PDF is written, builds the bookmark outline itself. Settings are read from the
 * document's native "Bookmarks" and "BookmarksEx" string arrays into the controls and into the
 * flat m_oCustomBookmarks list. GenerateBookmarkTree then rebuilds a preview tree from the current
 * sheet list, and SaveCustomBookmarks walks that tree back into the list before SaveSettings
 * writes the arrays again. During output, OnSaveAsBegin arms a reset, OnAddPage runs once per page
 * to grow treeViewGrassyKnoll and the page map m_oPageHash, and OnSaveAsNotify closes the last
 * file and adds every node to the PubDoc. Custom bookmark rectangles and view names are also
 * shared with PubDoc through its static dictionaries, and while a batch with bookmarks enabled
 * runs, the mode properties read the batch settings instead of the controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Text;
using Mirilix.Plugin.Localization;
using SelviDex;
using SelviDex.Batch;
using SelviDex.GUI;

namespace Mirilix.Tab
{
    /// <summary>
    /// Settings tab for the PDF bookmark structure.
    /// </summary>
    public class BookmarksTabRevit : ATabin
    {
        /// <summary>
        /// Compared with the plugin's DefaultUnit(); only when they are equal are picked rectangle
        /// coordinates scaled by c_dMetricFactor.
        /// </summary>
        private const string c_sMetricUnit = "m";
        /// <summary>
        /// OnGetRectangle divides incoming coordinates by this factor before storing them, and
        /// AddCustomBookmarks multiplies stored snapshot coordinates by it again, so an incoming
        /// 2834.6456879999996 is stored as 1.0 and handed on as 2834.6456879999996.
        /// </summary>
        private const double c_dMetricFactor = 2834.6456879999996;

        private GroupBox groupBoxPDFBookmarks;
        private GroupBox groupBoxBookmarkStructure;
        private RadioButton radioButtonUseProjectAndDrawing;
        private Label labelTopLevelNode;
        private TreeView treeViewStructure;
        private CheckBox checkBoxOpenReaderWithBookmarks;
        private CheckBox checkBoxEnableBookmarks;
        private RadioButton radioButtonUseDrawing;
        private CheckBox checkBoxIncludePageNumbers;
        private CheckBox checkBoxIncludeSheetPrefix;
        private TextBox textBoxHelp;
        private Button buttonAdd;
        private Button buttonEdit;
        private Button buttonDelete;
        private Label labelCustom;
        private ComboBox comboBoxSelectType;

        private Container components;
        /// <summary>
        /// True between OnBatchBegin and OnBatchEnd; the Is* properties and DynamicText consult the
        /// batch settings only while it is set and batch bookmarks are enabled.
        /// </summary>
        private bool m_bInBatch;
        /// <summary>
        /// File-level root bookmark for the output being built. It stays null in drawing-only mode,
        /// where each page node goes straight into treeViewGrassyKnoll instead.
        /// </summary>
        private BookmarkNode m_oRootNode;
        /// <summary>
        /// Name of the document whose pages OnAddPage is collecting. When the active document name
        /// differs from it on a later page, a new file has started; OnSaveAsEnd resets it to null.
        /// </summary>
        private string m_sCachedName;
        /// <summary>
        /// Set by OnSaveAsBegin so that the first OnAddPage of a run reloads settings and resets
        /// the output tree, page map and page counter; that call clears it again.
        /// </summary>
        private bool m_bInitPage;
        /// <summary>
        /// Bookmark being added or edited, shared by the add and edit handlers, ShowCustomBookmark
        /// and OnGetRectangle; its Layout backs LayoutName, and LoadBookmarkDefaults writes the
        /// stored type, color and style into it.
        /// </summary>
        private BookmarkNode m_oTempBookmark;
        /// <summary>
        /// True when the dialog edits the selected node, so an OK replaces it; false when an OK
        /// adds a new child under the selected node.
        /// </summary>
        private bool m_bModify;
        /// <summary>
        /// Flat list of custom bookmarks (hyperlink, jump-to-page, link-to-file, snapshot view).
        /// Each node's ParentPath holds either the document name, for the top level, or the
        /// BookmarkName of the sheet node it sits under, and tree placement is rebuilt from that
        /// key.
        /// </summary>
        private ArrayList m_oCustomBookmarks;
        /// <summary>
        /// Maps document name plus sheet name to the output page number given in OnAddPage;
        /// TraverseGrassyKnollBookmarkTree looks up a snapshot-view or jump-to-page bookmark's
        /// Layout here to set its page.
        /// </summary>
        internal Hashtable m_oPageHash;
        /// <summary>
        /// Help texts keyed by tip name, filled by LoadTips and copied into textBoxHelp by the
        /// MouseMove handlers.
        /// </summary>
        private Hashtable m_oTips;
        /// <summary>
        /// Output bookmark tree that OnAddPage fills and OnSaveAsNotify walks; a new instance is
        /// created on the first page of each run.
        /// </summary>
        private TreeView treeViewGrassyKnoll;
        /// <summary>
        /// Template for the dynamic root title, passed through DynamicTextTranslater at output
        /// time. Null means unset, and the preview then shows "&amp;[File]".
        /// </summary>
        private string m_sDyanamicText;
        private RadioButton radioButtonUseDynamic;
        private Button buttonEditDynamic;
        private CheckBox checkBoxIncludeFileExtension;
        /// <summary>
        /// Page number given to the next page handled by OnAddPage; it starts at 1 for every run.
        /// </summary>
        private int m_iPageCounter = 1;
        /// <summary>
        /// Position of the current sheet within the current document, used to pick the view name
        /// when WhatToPlot is 2. It starts at -1 so that the first page, whose document name
        /// already matches the cached name, increments it to 0.
        /// </summary>
        private int m_iSheetCount = -1;

        /// <summary>
        /// The deprecated flags are only read from and written back to their slots (2, 6, 7, 8, 9)
        /// of the settings array, so saving keeps whatever values were loaded.
        /// </summary>
        private bool m_bDeprecatedGenerateSinglePagePDFBookmarks;
        private bool m_bDeprecatedGeneralAnnotations;
        private bool m_bDeprecatedCustomFileProperties;
        private bool m_bDeprecatedBlockAttributes;
        private bool m_bDeprecatedHyperlinks;
        /// <summary>
        /// Title-to-view map of the custom bookmarks; ReloadBookmarks hands this same dictionary to
        /// PubDoc.bookmarkViewInfo.
        /// </summary>
        public Dictionary<string, string> bookmarkInfo;
        /// <summary>
        /// Title-to-rectangle map holding X1, Y1, X2, Y2 in that order. ReloadBookmarks adds only
        /// titles not yet present, so a title keeps its first rectangle until the entry is removed.
        /// </summary>
        public Dictionary<string, List<double>> customBookmarks;

        public BookmarksTabRevit()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Localized simple 'static' text
            LocalizeTextContent();

            // Help topic opened for this tab.
            HelpContextID = 490;

            // Interactive mode until OnBatchBegin says otherwise.
            m_bInBatch = false;

            // Created here so LoadBookmarkDefaults, called from Init, and LayoutName have an
            // object to work on before any add or edit.
            m_oTempBookmark = new BookmarkNode();
            m_oCustomBookmarks = new ArrayList();
            m_oPageHash = new Hashtable();
            // Must exist before LoadTips adds to it; InitializeComponent must also have run first
            // because LoadTips writes to textBoxHelp.
            m_oTips = new Hashtable();

            //Load Tips.
            LoadTips();
            
            // Filled by ReloadBookmarks and then shared with PubDoc, so entries added or removed
            // through either side land in the same objects.
            customBookmarks = new Dictionary<string, List<double>>();
            bookmarkInfo = new Dictionary<string, string>();
        }

        /// <summary>
        /// Method to replace hard-coded text within this class with the translated text. Used when
        /// components are not within the Visual Studio Resource Editor. This is needed in order
        /// to have access to the translated text from C# Static files, such as CoreLoc.Translated.
        /// </summary>
        private void LocalizeTextContent()
        {
            //Simple text
            Caption = CoreLoc.Translated.CheckBoxBookmarks;

            buttonAdd.Text = CoreLoc.Translated.ButtonAdd_BookmarksTab;
            buttonEdit.Text = CoreLoc.Translated.ButtonEditDynamic;

            checkBoxEnableBookmarks.Text = CoreLoc.Translated.CheckBoxEnableBookmarks;
            checkBoxOpenReaderWithBookmarks.Text = CoreLoc.Translated.CheckBoxOpenReaderWithBookmarks;

            // The designer adds four placeholder items and these lines overwrite them by index.
            // Index 0 is snapshot view, 1 link to file, 2 hyperlink and 3 jump to page, matching
            // the switch in buttonAdd_Click and the texts chosen in treeViewStructure_AfterSelect.
            comboBoxSelectType.Items[0] = CoreLoc.Translated.ComboBoxSelectTypeItems;
            comboBoxSelectType.Items[1] = CoreLoc.Translated.ComboBoxSelectTypeItems1;
            comboBoxSelectType.Items[2] = CoreLoc.Translated.ComboBoxSelectTypeItems2;
            comboBoxSelectType.Items[3] = CoreLoc.Translated.ComboBoxSelectTypeItems3;

            groupBoxBookmarkStructure.Text = CoreLoc.Translated.GroupBoxBookmarkStructure;
            groupBoxPDFBookmarks.Text = CoreLoc.Translated.GroupBoxPDFBookmarks;

            labelCustom.Text = CoreLoc.Translated.LabelCustom;

            checkBoxIncludeSheetPrefix.Text = CoreLoc.Translated.CheckBoxIncludeSheetPrefix;

            radioButtonUseDrawing.Text = CoreLoc.Translated.RadioButtonUseDrawingOnly;
            radioButtonUseProjectAndDrawing.Text = CoreLoc.Translated.RadioButtonUseProjectAndDrawing;

            buttonDelete.Text = CoreLoc.Translated.DeleteToolStripMenuItem;
            buttonEditDynamic.Text = CoreLoc.Translated.ButtonEditDynamic;
            checkBoxIncludeFileExtension.Text = CoreLoc.Translated.CheckBoxIncludeFileExtension;
            checkBoxIncludePageNumbers.Text = CoreLoc.Translated.CheckBoxIncludePageNumbers;

            labelTopLevelNode.Text = CoreLoc.Translated.LabelTopLevelNode;

            radioButtonUseDynamic.Text = CoreLoc.Translated.RadioButtonUseDynamic;
        }

        public override string LayoutName
        {
            get
            {
                // Null only when no bookmark object exists; otherwise the layout of the bookmark
                // currently being added or edited.
                return m_oTempBookmark == null ? null : m_oTempBookmark.Layout;
            }
        }

        public override void Init(APlugin pPlugin)
        {
            // Subscribed first so later view changes save tree edits and rebuild the preview
            // through OnViewSelectionChange.
            pPlugin.OnViewSelectionChange += OnViewSelectionChange;
            base.Init(pPlugin);
            // Runs after base.Init because GetSetting reads the registry path through
            // m_oPlugin.GlobalConversionSettings.
            LoadBookmarkDefaults();
        }

        /// <summary>
        /// Loads Text Tips
        /// </summary>
        public void LoadTips()
        {
            // Each translated tip has its literal backslash-n sequences turned into CRLF so the
            // multi-line help box breaks lines.
            PushbuttonPub.log.Log("Tab.PDFBookmarkTab.LoadTips()", "Loading...");

            // Hashtable.Add throws on a key already present, so a second call fails at the first
            // tip; the failure is logged and the remaining tips are skipped.
            try
            {
                m_oTips.Add("BOOKMARK_MAIN_TIP", CoreLoc.Translated.BOOKMARK_MAIN_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_DRAWING_REVIT_TIP", CoreLoc.Translated.BOOKMARK_DRAWING_REVIT_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_PROJECTDRAWING_TIP", CoreLoc.Translated.BOOKMARK_PROJECTDRAWING_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_PAGENUMBERS_TIP", CoreLoc.Translated.BOOKMARK_PAGENUMBERS_REVIT_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_TREE_TIP", CoreLoc.Translated.BOOKMARK_TREE_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_ADD_TIP", CoreLoc.Translated.BOOKMARK_ADD_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_EDIT_TIP", CoreLoc.Translated.BOOKMARK_EDIT_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_DELETE_TIP", CoreLoc.Translated.BOOKMARK_DELETE_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_OPENWITHBOOKMARKS_TIP", CoreLoc.Translated.BOOKMARK_OPENWITHBOOKMARKS_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_DYNAMIC_TIP", CoreLoc.Translated.BOOKMARK_DYNAMIC_TIP.Replace(@"\n", "\r\n"));
                m_oTips.Add("BOOKMARK_FILEEXTENSION_TIP", CoreLoc.Translated.BOOKMARK_FILEEXTENSION_TIP.Replace(@"\n", "\r\n"));
                // The sheet-prefix tip also has its double quotes stripped before the line-break
                // conversion.
                m_oTips.Add("BOOKMARK_INCLUDESHEETPREFIX_TIP", CoreLoc.Translated.BOOKMARK_INCLUDESHEETPREFIX_TIP.Replace("\"", "").Replace(@"\n", "\r\n"));

                // The main tip is shown until the mouse moves over a control with its own tip.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_MAIN_TIP"];

            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("Tab.PDFBookmarkTab.LoadTips()", "Loading Resource Strings Failed", e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed components are released on an explicit dispose; base.Dispose always
            // runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated	code

        /// <summary>
        /// Designer layout: texts and sizes come from the resource file, and LocalizeTextContent
        /// overwrites the texts afterwards. radioButtonUseProjectAndDrawing is wired to
        /// radioButtonDrawingName_CheckedChanged and radioButtonUseDrawing to
        /// radioButtonUseDrawingName_CheckedChanged. checkBoxOpenReaderWithBookmarks has no
        /// CheckedChanged handler, so it matters only when settings are saved and at output.
        /// comboBoxSelectType is a drop-down list, so its Text can only name one of its items.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BookmarksTabRevit));
            this.groupBoxPDFBookmarks = new GroupBox();
            this.groupBoxBookmarkStructure = new GroupBox();
            this.checkBoxIncludeSheetPrefix = new CheckBox();
            this.checkBoxIncludeFileExtension = new CheckBox();
            this.buttonEditDynamic = new Button();
            this.radioButtonUseDynamic = new RadioButton();
            this.comboBoxSelectType = new ComboBox();
            this.labelCustom = new Label();
            this.buttonDelete = new Button();
            this.buttonEdit = new Button();
            this.buttonAdd = new Button();
            this.checkBoxIncludePageNumbers = new CheckBox();
            this.radioButtonUseDrawing = new RadioButton();
            this.radioButtonUseProjectAndDrawing = new RadioButton();
            this.labelTopLevelNode = new Label();
            this.treeViewStructure = new TreeView();
            this.checkBoxOpenReaderWithBookmarks = new CheckBox();
            this.checkBoxEnableBookmarks = new CheckBox();
            this.textBoxHelp = new TextBox();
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
            this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludeSheetPrefix);
            this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludeFileExtension);
            this.groupBoxBookmarkStructure.Controls.Add(this.buttonEditDynamic);
            this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDynamic);
            this.groupBoxBookmarkStructure.Controls.Add(this.comboBoxSelectType);
            this.groupBoxBookmarkStructure.Controls.Add(this.labelCustom);
            this.groupBoxBookmarkStructure.Controls.Add(this.buttonDelete);
            this.groupBoxBookmarkStructure.Controls.Add(this.buttonEdit);
            this.groupBoxBookmarkStructure.Controls.Add(this.buttonAdd);
            this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludePageNumbers);
            this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDrawing);
            this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseProjectAndDrawing);
            this.groupBoxBookmarkStructure.Controls.Add(this.labelTopLevelNode);
            this.groupBoxBookmarkStructure.Controls.Add(this.treeViewStructure);
            resources.ApplyResources(this.groupBoxBookmarkStructure, "groupBoxBookmarkStructure");
            this.groupBoxBookmarkStructure.Name = "groupBoxBookmarkStructure";
            this.groupBoxBookmarkStructure.TabStop = false;
            // 
            // checkBoxIncludeSheetPrefix
            // 
            resources.ApplyResources(this.checkBoxIncludeSheetPrefix, "checkBoxIncludeSheetPrefix");
            this.checkBoxIncludeSheetPrefix.Text = this.checkBoxIncludeSheetPrefix.Text.Replace("'", "");
            this.checkBoxIncludeSheetPrefix.Name = "checkBoxIncludeSheetPrefix";
            this.checkBoxIncludeSheetPrefix.UseVisualStyleBackColor = true;
            this.checkBoxIncludeSheetPrefix.CheckedChanged += new EventHandler(this.checkBoxIncludeSheetPrefix_CheckedChanged);
            this.checkBoxIncludeSheetPrefix.MouseMove += new MouseEventHandler(this.checkBoxIncludeSheetPrefix_MouseMove);
            // 
            // checkBoxIncludeFileExtension
            // 
            resources.ApplyResources(this.checkBoxIncludeFileExtension, "checkBoxIncludeFileExtension");
            this.checkBoxIncludeFileExtension.Name = "checkBoxIncludeFileExtension";
            this.checkBoxIncludeFileExtension.UseVisualStyleBackColor = true;
            this.checkBoxIncludeFileExtension.CheckedChanged += new EventHandler(this.checkBoxIncludeFileExtension_CheckedChanged);
            this.checkBoxIncludeFileExtension.MouseMove += new MouseEventHandler(this.checkBoxIncludeFileExtension_MouseMove);
            // 
            // buttonEditDynamic
            // 
            resources.ApplyResources(this.buttonEditDynamic, "buttonEditDynamic");
            this.buttonEditDynamic.Name = "buttonEditDynamic";
            this.buttonEditDynamic.UseVisualStyleBackColor = true;
            this.buttonEditDynamic.Click += new EventHandler(this.buttonEditDynamic_Click);
            // 
            // radioButtonUseDynamic
            // 
            resources.ApplyResources(this.radioButtonUseDynamic, "radioButtonUseDynamic");
            this.radioButtonUseDynamic.Name = "radioButtonUseDynamic";
            this.radioButtonUseDynamic.TabStop = true;
            this.radioButtonUseDynamic.UseVisualStyleBackColor = true;
            this.radioButtonUseDynamic.CheckedChanged += new EventHandler(this.radioButtonUseDynamic_CheckedChanged);
            this.radioButtonUseDynamic.MouseMove += new MouseEventHandler(this.radioButtonUseDynamic_MouseMove);
            // 
            // comboBoxSelectType
            // 
            this.comboBoxSelectType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSelectType.Items.AddRange(new object[] {
                "comboBoxSelectType.Items",
                "comboBoxSelectType.Items1",
                "comboBoxSelectType.Items2",
                "comboBoxSelectType.Items3"});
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
            this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
            this.buttonDelete.MouseMove += new MouseEventHandler(this.buttonDelete_MouseMove);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Click += new EventHandler(this.buttonEdit_Click);
            this.buttonEdit.MouseMove += new MouseEventHandler(this.buttonEdit_MouseMove);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
            this.buttonAdd.MouseMove += new MouseEventHandler(this.buttonAdd_MouseMove);
            // 
            // checkBoxIncludePageNumbers
            // 
            resources.ApplyResources(this.checkBoxIncludePageNumbers, "checkBoxIncludePageNumbers");
            this.checkBoxIncludePageNumbers.Name = "checkBoxIncludePageNumbers";
            this.checkBoxIncludePageNumbers.CheckedChanged += new EventHandler(this.checkBoxIncludePageNumbers_CheckedChanged);
            this.checkBoxIncludePageNumbers.MouseMove += new MouseEventHandler(this.checkBoxIncludePageNumbers_MouseMove);
            // 
            // radioButtonUseDrawing
            // 
            resources.ApplyResources(this.radioButtonUseDrawing, "radioButtonUseDrawing");
            this.radioButtonUseDrawing.Name = "radioButtonUseDrawing";
            this.radioButtonUseDrawing.CheckedChanged += new EventHandler(this.radioButtonUseDrawingName_CheckedChanged);
            this.radioButtonUseDrawing.MouseMove += new MouseEventHandler(this.radioButtonUseDrawingName_MouseMove);
            // 
            // radioButtonUseProjectAndDrawing
            // 
            resources.ApplyResources(this.radioButtonUseProjectAndDrawing, "radioButtonUseProjectAndDrawing");
            this.radioButtonUseProjectAndDrawing.Name = "radioButtonUseProjectAndDrawing";
            this.radioButtonUseProjectAndDrawing.CheckedChanged += new EventHandler(this.radioButtonDrawingName_CheckedChanged);
            this.radioButtonUseProjectAndDrawing.MouseMove += new MouseEventHandler(this.radioButtonUseProjectDrawingName_MouseMove);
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
            this.treeViewStructure.AfterSelect += new TreeViewEventHandler(this.treeViewStructure_AfterSelect);
            this.treeViewStructure.DoubleClick += new EventHandler(this.treeViewStructure_DoubleClick);
            this.treeViewStructure.Leave += new EventHandler(this.treeViewStructure_Leave);
            this.treeViewStructure.MouseMove += new MouseEventHandler(this.treeViewStructure_MouseMove);
            // 
            // checkBoxOpenReaderWithBookmarks
            // 
            resources.ApplyResources(this.checkBoxOpenReaderWithBookmarks, "checkBoxOpenReaderWithBookmarks");
            this.checkBoxOpenReaderWithBookmarks.Name = "checkBoxOpenReaderWithBookmarks";
            this.checkBoxOpenReaderWithBookmarks.MouseMove += new MouseEventHandler(this.checkBoxOpenReaderWithBookmarks_MouseMove);
            // 
            // checkBoxEnableBookmarks
            // 
            resources.ApplyResources(this.checkBoxEnableBookmarks, "checkBoxEnableBookmarks");
            this.checkBoxEnableBookmarks.Name = "checkBoxEnableBookmarks";
            this.checkBoxEnableBookmarks.CheckedChanged += new EventHandler(this.checkBoxEnableBookmarks_CheckedChanged);
            // 
            // textBoxHelp
            // 
            this.textBoxHelp.BackColor = SystemColors.Control;
            this.textBoxHelp.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.textBoxHelp, "textBoxHelp");
            this.textBoxHelp.Name = "textBoxHelp";
            this.textBoxHelp.ReadOnly = true;
            this.textBoxHelp.TabStop = false;
            // 
            // BookmarksTabRevit
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxPDFBookmarks);
            this.Name = "BookmarksTabRevit";
            this.MouseMove += new MouseEventHandler(this.BookmarksTabRevit_MouseMove);
            this.groupBoxPDFBookmarks.ResumeLayout(false);
            this.groupBoxPDFBookmarks.PerformLayout();
            this.groupBoxBookmarkStructure.ResumeLayout(false);
            this.groupBoxBookmarkStructure.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        override public Bitmap PreviewBitmap
        {
            // The resource name is built from the tab's namespace and a fixed base name.
            get { return LoadBitmapFromResource("Mirilix.Tab." + "camera" + ".bmp"); }
        }
        /// <summary>
        /// Defines the hot point in preview for the target cursor
        /// </summary>
        override public Point PreviewHotSpot
        {
            get { return new Point(16, 32); }
        }

        /// <summary>
        /// Stores the rectangle given for m_oTempBookmark, publishes it to PubDoc under the
        /// bookmark title and reopens the bookmark dialog. There an OK commits the bookmark, Cancel
        /// or Abort drops it, and Retry asks for another rectangle with GetRectangle.
        /// </summary>
        override public void OnGetRectangle(double x1, double y1, double x2, double y2)
        {
            if (m_oTempBookmark != null)
            {
                // In metric units the incoming values are divided by c_dMetricFactor; otherwise
                // they are stored unchanged.
                if (m_oPlugin.DefaultUnit() == c_sMetricUnit)
                {
                    m_oTempBookmark.X1 = x1 / c_dMetricFactor;
                    m_oTempBookmark.Y1 = y1 / c_dMetricFactor;
                    m_oTempBookmark.X2 = x2 / c_dMetricFactor;
                    m_oTempBookmark.Y2 = y2 / c_dMetricFactor;
                }
                else
                {
                    m_oTempBookmark.X1 = x1;
                    m_oTempBookmark.Y1 = y1;
                    m_oTempBookmark.X2 = x2;
                    m_oTempBookmark.Y2 = y2;
                }

                // Same X1, Y1, X2, Y2 order that ReloadBookmarks writes and
                // SetSnapshotViewCoordinates reads.
                List<double> bmrkVal = new List<double>() { m_oTempBookmark.X1, m_oTempBookmark.Y1, m_oTempBookmark.X2, m_oTempBookmark.Y2 };

                // Removing first lets Add replace an entry with the same title instead of throwing
                // on a duplicate key; removing a missing key does nothing.
                PubDoc.pubDocCustomBookmarks.Remove(m_oTempBookmark.Title);
                PubDoc.pubDocCustomBookmarks.Add(m_oTempBookmark.Title, bmrkVal);
                PubDoc.bookmarkViewInfo.Remove(m_oTempBookmark.Title);
                PubDoc.bookmarkViewInfo.Add(m_oTempBookmark.Title, m_oTempBookmark.Layout);

                // The dialog can return a new object; on any result but Cancel, ShowCustomBookmark
                // stores that in m_oTempBookmark, so the lines below use the edited bookmark.
                DialogResult ret = this.ShowCustomBookmark();
                switch (ret)
                {
                    case DialogResult.Cancel:
                    case DialogResult.Abort:
                        break;

                    case DialogResult.OK:
                        if (m_bModify)
                        {
                            // Edit mode: the edited node takes the selected node's place among its
                            // siblings.
                            this.Replace(m_oTempBookmark);
                        }
                        else
                        {
                            // Add mode: the new bookmark becomes a child of whichever node is
                            // selected, which buttonAdd_Click allows only for root and layout
                            // nodes.
                            BookmarkNode parentNode = (BookmarkNode)treeViewStructure.SelectedNode;
                            parentNode.Nodes.Add(m_oTempBookmark);
                            parentNode.Expand();
                        }
                        break;

                    case DialogResult.Retry:
                        GetRectangle();
                        break;
                }
            }
        }

        public override void LoadSettings()
        {
            // An empty path makes LoadSettingsFromFile read from the active document instead of a
            // file.
            LoadSettingsFromFile(string.Empty);
        }

        /// <summary>
        /// Reads one custom bookmark record of 13 consecutive strings starting at c: ParentPath,
        /// Title, TextColor, Style, Type, Page, X1, X2, Y1, Y2, Layout, FileName, URL. This is the
        /// order SaveSettings writes; note that X2 comes before Y1. For the first record, c is 11
        /// and indices 11 to 23 are read.
        /// </summary>
        private BookmarkNode BookmarkNodeFromString(string[] list, int c)
        {
            var node = new BookmarkNode();
            
            node.ParentPath = (string)list[c];
            node.Title = (string)list[c + 1];
            node.TextColor = int.Parse((string)list[c + 2]);
            node.Style = int.Parse((string)list[c + 3]);
            node.Type = (BookmarkType)int.Parse((string)list[c + 4]);
            node.Page = int.Parse((string)list[c + 5]);
            // Parsed with PushbuttonPub.NFI, the same number format SaveSettings uses, so the
            // decimal separator does not depend on the user's locale.
            node.X1 = double.Parse((string)list[c + 6], PushbuttonPub.NFI);
            node.X2 = double.Parse((string)list[c + 7], PushbuttonPub.NFI);
            node.Y1 = double.Parse((string)list[c + 8], PushbuttonPub.NFI);
            node.Y2 = double.Parse((string)list[c + 9], PushbuttonPub.NFI);
            node.Layout = (string)list[c + 10];
            node.FileName = (string)list[c + 11];
            node.URL = (string)list[c + 12];
            return node;
        }

        public override void LoadSettingsFromFile(string pathName)
        {
            // The preview tree is rebuilt without a selection, so the add, edit and delete
            // controls start disabled, and the type combo shows the jump-to-page item.
            buttonAdd.Enabled = false;
            buttonEdit.Enabled = false;
            buttonDelete.Enabled = false;
            comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
            comboBoxSelectType.Enabled = false;

            // Cleared before the records are read so a reload does not duplicate bookmarks from an
            // earlier load.
            m_oCustomBookmarks.Clear();

            try
            {
                // The master switch is a global conversion setting, not part of the document's
                // array.
                checkBoxEnableBookmarks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("EnableBookmarks");

                string[] ppData;
                if (string.IsNullOrEmpty(pathName))
                {
                    ppData = m_oPlugin.GetActiveDoc().GetNativeData("Bookmarks");
                }
                else
                {
                    ppData = m_oPlugin.GetActiveDoc().GetNativeDataFromFile("Bookmarks", pathName);
                }

                // The header takes slots 0 to 10, so at least 11 strings are needed; shorter or
                // missing data falls through to the defaults below.
                if ((ppData != null) && (ppData.Length > 10))
                {
                    // Each slot holds "1" for true; any other string reads as false.
                    checkBoxIncludeSheetPrefix.Checked = ppData[0] == "1";
                    checkBoxOpenReaderWithBookmarks.Checked = ppData[1] == "1";
                    m_bDeprecatedGenerateSinglePagePDFBookmarks = (ppData[2] == "1");
                    // Slot 5 is skipped here, and SaveSettings always writes "0" to it.
                    this.radioButtonUseProjectAndDrawing.Checked = (ppData[3] == "1");
                    this.radioButtonUseDrawing.Checked = (ppData[4] == "1");
                    //ppData[5] //radioButtonUseProjectName - Revit only offers drawings name for bookmarks - ignore. 
                    m_bDeprecatedCustomFileProperties = (ppData[6] == "1");
                    m_bDeprecatedBlockAttributes = (ppData[7] == "1");
                    m_bDeprecatedHyperlinks = (ppData[8] == "1");
                    m_bDeprecatedGeneralAnnotations = (ppData[9] == "1");
                    checkBoxIncludePageNumbers.Checked = (ppData[10] == "1");

                    string[] ppDataEx;
                    // The extra array holds the dynamic-mode flag, the dynamic template and the
                    // include-extension flag, in that order.
                    ppDataEx = string.IsNullOrEmpty(pathName) ? m_oPlugin.GetActiveDoc().GetNativeData("BookmarksEx") : m_oPlugin.GetActiveDoc().GetNativeDataFromFile("BookmarksEx", pathName);

                    if (ppDataEx != null)
                    {
                        this.radioButtonUseDynamic.Checked = (ppDataEx[0] == "1");
                        m_sDyanamicText = ppDataEx[1];
                        checkBoxIncludeFileExtension.Checked = ppDataEx[2] == "1";
                    }
                    else
                    {
                        // Without extra data, dynamic mode is off and the template is unset; the
                        // include-extension checkbox keeps its current state.
                        this.radioButtonUseDynamic.Checked = false;
                        m_sDyanamicText = null;
                    }

                    // Records follow the header in steps of 13; a 37-string array gives records at
                    // 11 and 24, and the loop stops at 37.
                    for (int c = 11; c < ppData.Length; c += 13)
                    {
                        var node = BookmarkNodeFromString(ppData, c);
                        m_oCustomBookmarks.Add(node);
                    }

                    // Publishes the loaded rectangles and views to PubDoc.
                    ReloadBookmarks();
                }
                else
                {
                    // Defaults when the document has no bookmark data: open the reader with
                    // bookmarks and use project-and-drawing titles.
                    checkBoxOpenReaderWithBookmarks.Checked = true;
                    this.radioButtonUseProjectAndDrawing.Checked = true;
                    this.radioButtonUseDrawing.Checked = false;
                    this.radioButtonUseDynamic.Checked = false;
                    m_sDyanamicText = null;
                }
            }
            catch (Exception e)
            {
                // A parse or read failure is only logged, so the controls keep whatever was set
                // before the failure.
                PushbuttonPub.log.Err("Tab.BookmarksTab.LoadSettings()", null, e);
            }
            finally
            {
                // Runs even after a failure, so the enabled states and the preview tree always
                // match the controls.
                ProcessSettings();
            }
        }

        public override void OnOk(object sender, EventArgs e)
        {
            // OK on the dialog persists this tab's settings.
            SaveSettings();
        }

        public override void SaveSettings()
        {
            // Built as 11 header slots followed by 13 strings per custom bookmark, the layout that
            // LoadSettingsFromFile reads back.
            ArrayList ppData = new ArrayList();

            try
            {
                // Saved to the global settings and committed before the document arrays are built.
                m_oPlugin.GlobalConversionSettings.Set("EnableBookmarks", checkBoxEnableBookmarks.Checked);
                m_oPlugin.GlobalConversionSettings.Update();

                ppData.Add(checkBoxIncludeSheetPrefix.Checked ? "1" : "0");
                ppData.Add(checkBoxOpenReaderWithBookmarks.Checked ? "1" : "0");
                ppData.Add(m_bDeprecatedGenerateSinglePagePDFBookmarks ? "1" : "0");
                ppData.Add(radioButtonUseProjectAndDrawing.Checked ? "1" : "0");
                ppData.Add(radioButtonUseDrawing.Checked ? "1" : "0");
                // The original comment explains this slot; "0" keeps the array length and
                // positions stable.
                ppData.Add("0"); //radioButtonUseProjectName - Revit only offers drawings name for bookmarks - ignore. 
                ppData.Add(m_bDeprecatedCustomFileProperties ? "1" : "0");
                ppData.Add(m_bDeprecatedBlockAttributes ? "1" : "0");
                ppData.Add(m_bDeprecatedHyperlinks ? "1" : "0");
                ppData.Add(m_bDeprecatedGeneralAnnotations ? "1" : "0");
                ppData.Add(checkBoxIncludePageNumbers.Checked ? "1" : "0");

                ArrayList ppDataEx = new ArrayList();
                ppDataEx.Add(radioButtonUseDynamic.Checked ? "1" : "0");
                // An unset template is written as an empty string. On reload it stays empty, and
                // GenerateBookmarkTree substitutes "&[File]" only for null.
                ppDataEx.Add(m_sDyanamicText ?? "");
                ppDataEx.Add(checkBoxIncludeFileExtension.Checked ? "1" : "0");

                // Copies bookmarks added or moved in the preview tree into m_oCustomBookmarks and
                // refreshes their ParentPath before serializing; without this, new bookmarks would
                // not be saved.
                SaveCustomBookmarks();
                foreach (BookmarkNode node in m_oCustomBookmarks)
                {
                    // Only the four custom types are stored, because root and sheet nodes are
                    // regenerated from the sheet list.
                    if (node.Type == BookmarkType.Hyperlink ||
                        node.Type == BookmarkType.JumpToPage ||
                        node.Type == BookmarkType.LinkToFile ||
                        node.Type == BookmarkType.SnapshotView)
                    {
                        // Field order must stay in step with BookmarkNodeFromString.
                        ppData.Add(node.ParentPath);
                        ppData.Add(node.Title);
                        ppData.Add(node.TextColor.ToString());
                        ppData.Add(node.Style.ToString());
                        ppData.Add(((int)node.Type).ToString());
                        ppData.Add(node.Page.ToString());
                        // Numbers are written with PushbuttonPub.NFI so that
                        // BookmarkNodeFromString can parse them regardless of locale.
                        ppData.Add(node.X1.ToString(PushbuttonPub.NFI));
                        ppData.Add(node.X2.ToString(PushbuttonPub.NFI));
                        ppData.Add(node.Y1.ToString(PushbuttonPub.NFI));
                        ppData.Add(node.Y2.ToString(PushbuttonPub.NFI));
                        ppData.Add(node.Layout);
                        ppData.Add(node.FileName);
                        ppData.Add(node.URL);
                    }
                }

                // Refreshes the rectangles and views shared with PubDoc from the list just saved.
                ReloadBookmarks();

                // The arrays are converted to string[] because that is what SetNativeData takes.
                m_oPlugin.GetActiveDoc().SetNativeData("Bookmarks", (string[])ppData.ToArray(typeof(string)));
                m_oPlugin.GetActiveDoc().SetNativeData("BookmarksEx", (string[])ppDataEx.ToArray(typeof(string)));
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("Tab.BookmarksTab.OnOK()", null, e);
            }
        }

        /// <summary>
        /// Reloads bookmarks to the SelviDex so bookmarks are properly placed.
        /// </summary>

        public void ReloadBookmarks()
        {
            // Copies each custom bookmark's rectangle (X1, Y1, X2, Y2) and layout into the tab's
            // dictionaries. A title already present is skipped and keeps its old values, and
            // nothing is removed here; only buttonDelete_Click and OnGetRectangle take entries
            // out.
            foreach (BookmarkNode node in m_oCustomBookmarks)
            {
                List<double> values = new List<double>();
                values.Add(node.X1);
                values.Add(node.Y1);
                values.Add(node.X2);
                values.Add(node.Y2);
                if (!(customBookmarks.ContainsKey(node.Title)))
                {
                    customBookmarks.Add(node.Title, values);
                    bookmarkInfo.Add(node.Title, node.Layout);
                }
            }

            // The new empty dictionaries are replaced at once. Afterwards the static PubDoc fields
            // point at this tab's dictionaries, so later changes through either reference affect
            // the same objects.
            PubDoc.pubDocCustomBookmarks = new Dictionary<string, List<double>>();
            PubDoc.bookmarkViewInfo = new Dictionary<string, string>();
            PubDoc.pubDocCustomBookmarks = customBookmarks;
            PubDoc.bookmarkViewInfo = bookmarkInfo;
        }

        /// <summary>
        /// In a batch with bookmarks enabled this is always true; otherwise, including a batch with
        /// bookmarks disabled, the checkbox decides.
        /// </summary>
        private bool IsEnabled
        {
            get
            {
                if (m_bInBatch)
                {
                    var batch = m_oPlugin.PushbuttonPub.Batch;
                    if (batch.BookmarksEnabled) return true;
                }
                return checkBoxEnableBookmarks.Checked;
            }
        }
        /// <summary>
        /// In a batch with bookmarks enabled, the batch bookmark type decides; otherwise the
        /// project-and-drawing radio button does.
        /// </summary>
        public bool IsDrawingAndLayout
        {
            get
            {
                if (m_bInBatch)
                {
                    var batch = m_oPlugin.PushbuttonPub.Batch;
                    if (batch.BookmarksEnabled) return batch.BookmarksType == BatchBookmarksTypeEnu.BKMRK_TYPE_PROJECT_AND_DRAWING;
                }
                return radioButtonUseProjectAndDrawing.Checked;
            }
        }

        /// <summary>
        /// Drawing-only mode, with the same batch override as IsDrawingAndLayout.
        /// </summary>
        public bool IsLayout
        {
            get
            {
                if (m_bInBatch)
                {
                    var batch = m_oPlugin.PushbuttonPub.Batch;
                    if (batch.BookmarksEnabled) return batch.BookmarksType == BatchBookmarksTypeEnu.BKMRK_TYPE_DRAWING;
                }
                return radioButtonUseDrawing.Checked;
            }
        }

        /// <summary>
        /// Dynamic mode, with the same batch override; in that mode OnAddPage adds no per-sheet
        /// nodes.
        /// </summary>
        public bool IsDynamic
        {
            get
            {
                if (m_bInBatch)
                {
                    var batch = m_oPlugin.PushbuttonPub.Batch;
                    if (batch.BookmarksEnabled) return batch.BookmarksType == BatchBookmarksTypeEnu.BKMRK_TYPE_DYANIMIC;
                }
                return radioButtonUseDynamic.Checked;
            }
        }

        /// <summary>
        /// Chooses whether OnAddPage appends ", Page n" to sheet titles; a batch with bookmarks
        /// enabled supplies its own flag.
        /// </summary>
        public bool IsIncludePage
        {
            get
            {
                if (m_bInBatch)
                {
                    var batch = m_oPlugin.PushbuttonPub.Batch;
                    if (batch.BookmarksEnabled) return batch.BookmarksIncludePage;
                }
                return checkBoxIncludePageNumbers.Checked;
            }
        }

        /// <summary>
        /// Chooses whether root titles keep the file extension; a batch with bookmarks enabled
        /// supplies its own flag.
        /// </summary>
        public bool IsIncludeExtension
        {
            get
            {
                if (m_bInBatch)
                {
                    var batch = m_oPlugin.PushbuttonPub.Batch;
                    if (batch.BookmarksEnabled) return batch.BookmarksIncludeExtension;
                }
                return checkBoxIncludeFileExtension.Checked;
            }
        }

        /// <summary>
        /// A batch with bookmarks enabled supplies its own template; otherwise the tab's stored
        /// template is used, which may be null.
        /// </summary>
        public string DynamicText
        {
            get
            {
                if (m_bInBatch)
                {
                    var batch = m_oPlugin.PushbuttonPub.Batch;
                    if (batch.BookmarksEnabled) return batch.BookmarksDyanimcText;
                }
                return m_sDyanamicText;
            }
        }

        private void AddToGrassyKnoll(BookmarkNode pNode)
        {
            // Adds a top-level node to the output tree that OnSaveAsNotify walks.
            treeViewGrassyKnoll.Nodes.Add(pNode);
        }

        /// <summary>
        /// Runs once per output page and grows the output tree. With two documents A (sheets s1,
        /// s2) and B (sheet t1) in project-and-drawing mode, pages 1 and 2 go under root A. On B's
        /// first page, A's top-level custom bookmarks are attached, root A moves to the output tree
        /// and root B starts, and t1 becomes page 3. m_oPageHash then holds A+s1→1, A+s2→2 and
        /// B+t1→3, and OnSaveAsNotify finishes root B.
        /// </summary>
        public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets = null)
        {
            try
            {

                string bookmarkTitle = null;
                string pageNumTag = null;

                // When disabled nothing is recorded and the page counter does not advance.
                if (!IsEnabled)
                    return;

                // First page of a run: reload settings from the document and start fresh output
                // state.
                if (m_bInitPage)
                {
                    LoadSettings();
                    // Caching the name here makes the check below treat the first page as the same
                    // document, so m_iSheetCount goes from -1 to 0.
                    m_sCachedName = m_oPlugin.GetActiveDoc().Name;
                    treeViewGrassyKnoll = new TreeView();
                    m_oPageHash.Clear();
                    m_iPageCounter = 1;

                    // The root starts with page 1, so its bookmark points at the file's first
                    // page.
                    if (IsDrawingAndLayout)
                    {
                        m_oRootNode = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot, m_iPageCounter);
                    }
                    else if (IsDynamic)
                    {
                        CreateDyanimcRootNode(pPubDoc);
                    }
                    else
                    {
                        // Drawing-only mode has no root; page nodes are added at the top level.
                        m_oRootNode = null;
                    }

                    m_bInitPage = false;
                }

                // Counts sheets within one document and restarts at 0 when a new document begins.
                if (m_oPlugin.GetActiveDoc().Name == m_sCachedName)
                {
                    m_iSheetCount++;
                }
                else
                {
                    m_iSheetCount = 0;
                }

                DataHash ppData;
                // Outside a batch, when WhatToPlot is 2, the sheet name is replaced with the view
                // name at the current sheet position in PageSetup "Views"; the third page of a
                // document takes Views[2].
                if (!m_bInBatch)
                {
                    ppData = m_oPlugin.GlobalConversionSettings;
                    int whatToPlot = ppData.GetInt("WhatToPlot");

                    switch (whatToPlot)
                    {
                        // use all sheets in project only (no views);
                        case 2:
                            ppData = m_oPlugin.GetActiveDoc().PageSetup;
                            var printingViews = (List<String>)ppData.Get("Views");
                            pSheetName = printingViews[m_iSheetCount];
                            break;
                    }
                }

                // Only the first page seen for a document and sheet is recorded, so a repeated
                // sheet keeps its earlier page number.
                if (!m_oPageHash.ContainsKey(m_oPlugin.GetActiveDoc().Name + pSheetName))
                    m_oPageHash.Add(m_oPlugin.GetActiveDoc().Name + pSheetName, m_iPageCounter);

                //If a new file has started create a new root node and clear the structure in the tab.
                if (m_oPlugin.GetActiveDoc().Name != m_sCachedName)
                {
                    if (m_oRootNode != null)
                    {
                        AddCustomBookmarks(m_oRootNode.Nodes, m_sCachedName);
                        AddToGrassyKnoll(m_oRootNode);
                        // Cleared so the previous root is not reused; a new one is created below
                        // only in project-and-drawing or dynamic mode.
                        m_oRootNode = null; //only "leaf" nodes passed on.
                    }
                    else
                        AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sCachedName);

                    if (IsDrawingAndLayout)
                    {
                        m_oRootNode = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot, m_iPageCounter);
                    }
                    else if (IsDynamic)
                    {
                        CreateDyanimcRootNode(pPubDoc);
                    }

                    m_sCachedName = m_oPlugin.GetActiveDoc().Name;
                }


                // With page numbers on, the third page gets the title suffix ", Page 3".
                if (IsIncludePage)
                    pageNumTag = ", Page " + m_iPageCounter;
                else
                    pageNumTag = "";


                // Both title modes give the same text; in dynamic mode the title stays null and is
                // not used.
                if (IsDrawingAndLayout)
                {
                    bookmarkTitle = pSheetName + pageNumTag;
                }
                else if (IsLayout)
                {
                    bookmarkTitle = pSheetName + pageNumTag;
                }

                // Dynamic mode adds no per-page node, only the root built from the template and
                // its custom bookmarks.
                if (!IsDynamic)
                {
                    var node = new BookmarkNode(bookmarkTitle, BookmarkType.Layout, m_iPageCounter);
                    // Custom bookmarks whose ParentPath is the document name plus the sheet name
                    // are attached under this page node, the same key that GenerateBookmarkTree
                    // stores in BookmarkName.
                    AddCustomBookmarks(node.Nodes, m_sCachedName + pSheetName);

                    if (IsDrawingAndLayout)
                    {
                        m_oRootNode.Nodes.Add(node);
                    }
                    else
                    {
                        AddToGrassyKnoll(node);
                    }
                }

                // Advanced once for each page handled while bookmarks are enabled, in step with
                // the values stored in m_oPageHash.
                m_iPageCounter++;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("Mirilix.Tab.BookmarksTab.OnAddPage", null, e);
            }
        }

        private string GetFileName()
        {
            // For a full name ending in "Tower.abc", this gives "Tower.abc" with the extension
            // option on and "Tower" with it off.
            if (IsIncludeExtension) return Path.GetFileName(m_oPlugin.GetActiveDoc().FullName);

            return Path.GetFileNameWithoutExtension(m_oPlugin.GetActiveDoc().FullName);
        }

        /// <summary>
        /// Builds the dynamic-mode root from the template. The custom fields of the PubDoc are set
        /// only for this translation and cleared in the finally block even if it throws; the
        /// exception still reaches OnAddPage's handler.
        /// </summary>
        private void CreateDyanimcRootNode(PubDoc pPubDoc)
        {
            var Name = m_oPlugin.GetActiveDoc().FullName;

            string FileName;
            if (IsIncludeExtension)
            {
                FileName = Path.GetFileName(Name);
            }
            else
            {
                // Without the extension option the document's Name is used as given, rather than
                // stripping the extension from the full path.
                FileName = m_oPlugin.GetActiveDoc().Name;
            }

            var PathName = Path.GetFullPath(Name);

            try
            {
                DynamicTextTranslater.SetCustomFields(pPubDoc.GetCustomInfo());
                // DynamicText yields the batch template during a batch with bookmarks enabled,
                // else the tab's own template.
                var text = DynamicTextTranslater.Translate(DynamicText, FileName, PathName);
                m_oRootNode = new BookmarkNode(text, BookmarkType.DrawingRoot, m_iPageCounter);
            }
            finally
            {
                DynamicTextTranslater.ClearCustomFields();
            }
        }

        /// <summary>
        /// Adds every custom bookmark whose ParentPath equals Key to the given collection. Each
        /// match is cloned and only the clone is changed, so the stored nodes keep their plain
        /// layout and untranslated coordinates between runs.
        /// </summary>
        public void AddCustomBookmarks(TreeNodeCollection tnc, string Key)
        {
            foreach (BookmarkNode node in m_oCustomBookmarks)
            {
                if (node.ParentPath == Key)
                {
                    var clone = (BookmarkNode)node.Clone();
                    // Prefixing with the document name gives the same key format as m_oPageHash,
                    // which TraverseGrassyKnollBookmarkTree uses to find the page number.
                    clone.Layout = m_oPlugin.GetActiveDoc().Name + clone.Layout;
                    // Snapshot views carry a rectangle; both corners are first scaled back to the
                    // units OnGetRectangle received and then passed through the document's
                    // TranslateCoordinates, one corner at a time.
                    if (clone.Type == BookmarkType.SnapshotView)
                    {
                        double downLeftX, downLeftY, upRightX, upRightY;
                        downLeftX = clone.X1;
                        downLeftY = clone.Y1;
                        upRightX = clone.X2;
                        upRightY = clone.Y2;
                        if (m_oPlugin.DefaultUnit() == c_sMetricUnit)
                        {
                            downLeftX = downLeftX * c_dMetricFactor;
                            downLeftY = downLeftY * c_dMetricFactor;
                            upRightX = upRightX * c_dMetricFactor;
                            upRightY = upRightY * c_dMetricFactor;
                        }

                        double outX, outY;
                        m_oPlugin.GetActiveDoc().TranslateCoordinates(downLeftX, downLeftY, out outX, out outY);
                        clone.X1 = outX;
                        clone.Y1 = outY;

                        double outX2, outY2;
                        m_oPlugin.GetActiveDoc().TranslateCoordinates(upRightX, upRightY, out outX2, out outY2);
                        clone.X2 = outX2;
                        clone.Y2 = outY2;
                    }

                    tnc.Add(clone);
                }
            }
        }

        public override void OnBatchBegin()
        {
            // While set, the Is* properties can be overridden by the batch settings.
            m_bInBatch = true;
        }
        
        public override void OnBatchEnd()
        {
            m_bInBatch = false;
        }

        public override void OnSaveAsBegin(string pFileName)
        {
            // Makes the next OnAddPage reset the output state, and restarts the sheet position so
            // the first page yields 0.
            m_bInitPage = true;
            m_iSheetCount = -1;

        }

        public override void OnSaveAsEnd(string pFileName)
        {
            // Forgets the last document so no name carries over to the next run.
            m_sCachedName = null;
        }

        /// <summary>
        /// Finishes the outline once all pages are added. The last document's custom bookmarks and
        /// root are attached the same way OnAddPage does on a change of file, then each top-level
        /// node is walked and written to the PubDoc.
        /// </summary>
        public override void OnSaveAsNotify(PubDoc pPubDoc)
        {
            //Cannot do this on AddPage due to return sheets feature in to the PDF (addDocument).
            if (!IsEnabled)
                return;

            if (m_oRootNode != null)
            {
                AddCustomBookmarks(m_oRootNode.Nodes, m_sCachedName);
                AddToGrassyKnoll(m_oRootNode);
            }
            else
                AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sCachedName);

            // Read straight from the checkbox, even during a batch. "/UseOutlines" is the PDF page
            // mode that opens the document with the outline pane shown.
            if (checkBoxOpenReaderWithBookmarks.Checked)
            {
                pPubDoc.SetDocView("PageMode", "/UseOutlines");
            }

            foreach (BookmarkNode node in treeViewGrassyKnoll.Nodes)
            {
                TraverseGrassyKnollBookmarkTree(node, pPubDoc);
            }
        }

        /// <summary>
        /// Writes one bookmark and then its children, depth-first, so a parent is added before the
        /// bookmarks nested under it.
        /// </summary>
        private void TraverseGrassyKnollBookmarkTree(BookmarkNode bn, PubDoc pPubDoc)
        {
            if ((bn.Type == BookmarkType.SnapshotView) || (bn.Type == BookmarkType.JumpToPage))
            {
                // The page is taken from the page map only when the bookmark's prefixed Layout was
                // recorded; otherwise the stored page stays.
                if (m_oPageHash.ContainsKey(bn.Layout))
                {
                    bn.Page = (int)m_oPageHash[bn.Layout];
                }
            }

            if (bn.Type == BookmarkType.SnapshotView)
            {
                // Processed points, when present, replace the translated rectangle from
                // AddCustomBookmarks.
                if (PubDoc.custBookmarksProcessedPoints != null)
                {
                    SetSnapshotViewCoordinates(ref bn, pPubDoc);
                }
            }

            bn.AddBookmark(pPubDoc, bn.X1, bn.Y1, bn.X2, bn.Y2);

            // Recurses only when there are direct children; false counts only the first level.
            if (bn.GetNodeCount(false) > 0)
            {
                foreach (BookmarkNode node in bn.Nodes)
                {
                    TraverseGrassyKnollBookmarkTree(node, pPubDoc);
                }
            }
        }

        /// <summary>
        /// Scans the processed points for the bookmark's title and copies the four values in X1,
        /// Y1, X2, Y2 order; dictionary keys are unique, so at most one entry matches.
        /// </summary>
        private void SetSnapshotViewCoordinates(ref BookmarkNode bn, PubDoc pubDoc)
        {
            foreach (KeyValuePair<string, List<double>> kvp in PubDoc.custBookmarksProcessedPoints)
            {
                if (kvp.Key == bn.Title)
                {
                    bn.X1 = kvp.Value[0];
                    bn.Y1 = kvp.Value[1];
                    bn.X2 = kvp.Value[2];
                    bn.Y2 = kvp.Value[3];
                }
            }
        }

        private void ProcessSettings()
        {
            // The reader option and the structure group are usable only while bookmarks are
            // enabled.
            checkBoxOpenReaderWithBookmarks.Enabled = (checkBoxEnableBookmarks.Checked);
            groupBoxBookmarkStructure.Enabled = (checkBoxEnableBookmarks.Checked);
            // Guarantees one title mode, falling back to project-and-drawing. The radio handlers
            // rebuild only when a button loses its check, so the rebuild here comes from the call
            // below.
            if ((!radioButtonUseProjectAndDrawing.Checked) && (!radioButtonUseDrawing.Checked) && (!radioButtonUseDynamic.Checked))
                radioButtonUseProjectAndDrawing.Checked = true;

            GenerateBookmarkTree();
        }


        /// <summary>
        /// Rebuilds the preview tree from the active document's sheets and the stored custom
        /// bookmarks, and pushes the sheet-prefix choice to the document. Sheet nodes get
        /// BookmarkName set to the document name plus the sheet title, the key that custom
        /// bookmarks store in ParentPath.
        /// </summary>
        private void GenerateBookmarkTree()
        {
            treeViewStructure.Nodes.Clear();
            m_oPlugin.GetActiveDoc().PrefixSheets = checkBoxIncludeSheetPrefix.Checked;

            int whatToPlot = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");

            var includeModel = m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");

            // Stays empty for a WhatToPlot value outside 0 to 4, leaving only the root, if any, in
            // the tree.
            String[] SheetNames = new String[0];

            switch (whatToPlot)
            {

                case 0: // Current Sheet
                    SheetNames = new String[1];
                    SheetNames[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
                    break;

                case 1: // Current Sheet Set  - load all the sheets
                case 3: // Current Referencing Sheet - load all the sheets
                // Value 4 lists sheets the same way as 1 and 3.
                case 4:
                    if (includeModel)
                    {
                        int numSheets = m_oPlugin.GetActiveDoc().SheetCount;

                        SheetNames = new String[numSheets];
                        for (int i = 0; i < numSheets; i++)
                        {
                            SheetNames[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
                        }
                    }
                    else
                    {
                      
                        int numSheets = m_oPlugin.GetActiveDoc().SheetCount;
                        //By passing Model tab, start with 1.
                        SheetNames = new String[numSheets - 1];
                        for (int i = 1; i < numSheets; i++)
                        {
                           
                            SheetNames[i - 1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
                        }
                       
                    }

                    break;

                case 2: // Sheet Set - use the printing views
                    DataHash ppData = m_oPlugin.GetActiveDoc().PageSetup;
                    var Views = ((List<String>)ppData.Get("Views"));
                    SheetNames = Views.ToArray();
                    break;
            }


            BookmarkNode node;
            if (IsDrawingAndLayout)
            {
                // Page 0 because preview nodes carry no output page; real numbers are given in
                // OnAddPage.
                node = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot, 0);
                node.Expand();
                for (int i = 0; i < SheetNames.Length; i++)
                {
                    string title = checkBoxIncludeSheetPrefix.Checked ? SheetNames[i] : RemoveSheetPrefix(SheetNames[i]);
                    // Preview page numbers are positions in the sheet list, so the second sheet
                    // shows ", Page 2".
                    var pageNumberString = checkBoxIncludePageNumbers.Checked ? ", Page " + (i + 1) : "";

                    BookmarkNode nodeLayout = new BookmarkNode(title + pageNumberString, BookmarkType.Layout, 0);

                    
                    // The page suffix is left out here so that custom bookmarks stay attached when
                    // page numbers are switched on or off.
                    nodeLayout.BookmarkName = m_oPlugin.GetActiveDoc().Name + (checkBoxIncludeSheetPrefix.Checked ? SheetNames[i] : RemoveSheetPrefix(SheetNames[i]));
                    node.Nodes.Add(nodeLayout);
                }

                //Re-add any custom bookmarks at the first level only and who's parent is the PDF root.
                //This allows layouts to be added/removed and their children will stay intact.
                //Only the parent needs to be compared to see if the bookmark can be reu-pooled.
                foreach (BookmarkNode customNode in m_oCustomBookmarks)
                {
                    // The stored nodes themselves are added, not clones, so edits in the preview
                    // tree change the entries of m_oCustomBookmarks directly.
                    if (customNode.ParentPath == m_oPlugin.GetActiveDoc().Name)
                    {
                        node.Nodes.Add(customNode);
                    }
                }

                treeViewStructure.Nodes.Add(node);
            }
            else if (IsLayout)
            {

                for (int i = 0; i < SheetNames.Length; i++)
                {
                    string title = checkBoxIncludeSheetPrefix.Checked ? SheetNames[i] : RemoveSheetPrefix(SheetNames[i]);
                    var pageNumberString = checkBoxIncludePageNumbers.Checked ? ", Page " + (i + 1) : "";

                    BookmarkNode nodeLayout = new BookmarkNode(title + pageNumberString, BookmarkType.Layout, 0);
                    nodeLayout.BookmarkName = m_oPlugin.GetActiveDoc().Name + (checkBoxIncludeSheetPrefix.Checked ? SheetNames[i] : RemoveSheetPrefix(SheetNames[i]));
                    treeViewStructure.Nodes.Add(nodeLayout);
                }

                //Re-add any custom bookmarks at the first level only and who's parent is the PDF root.
                //This allows layouts to be added/removed and their children will stay intact.
                foreach (BookmarkNode doc in m_oCustomBookmarks)
                {
                    if (doc.ParentPath == m_oPlugin.GetActiveDoc().Name)
                    {
                        treeViewStructure.Nodes.Add(doc);
                    }
                }

            }
            else if (IsDynamic)
            {
                // The preview root shows the raw template text, not a translated title.
                if (m_sDyanamicText == null)
                {
                    m_sDyanamicText = "&[File]";
                }

                node = new BookmarkNode(m_sDyanamicText, BookmarkType.DrawingRoot, 0);

                //Re-add any custom bookmarks at the first level only and who's parent is the PDF root.
                //This allows layouts to be added/removed and their children will stay intact.
                foreach (BookmarkNode customNode in m_oCustomBookmarks)
                {
                    if (customNode.ParentPath == m_oPlugin.GetActiveDoc().Name)
                    {
                        node.Nodes.Add(customNode);
                    }
                }

                treeViewStructure.Nodes.Add(node);
            }

            // Attaches custom bookmarks to any node whose BookmarkName matches their ParentPath,
            // at every depth.
            foreach (BookmarkNode node2 in treeViewStructure.Nodes)
            {
                TraverseGeneratingTree(node2);
            }

            treeViewStructure.ExpandAll();
            // With nothing selected, the add, edit and delete controls and the type combo are
            // disabled until treeViewStructure_AfterSelect enables them.
            if (treeViewStructure.SelectedNode == null)
            {
                comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
                comboBoxSelectType.Enabled = false;
                buttonAdd.Enabled = false;
                buttonEdit.Enabled = false;
                buttonDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Gets sheet name without prefix to be added to title bookmark.  Uses string before sheet number prefix (":").   
        /// Sets title without sheetname prefix prior to adding the page number, if required. (clone).
        /// Return string.
        /// </summary>
        private string RemoveSheetPrefix(string localizedSheetName)
        {
            // Keeps the text after the first colon, spaces included; "A101: Plan" becomes " Plan".
            // Without a colon IndexOf gives -1, so Substring(0) returns the whole name.
            return localizedSheetName.Substring(localizedSheetName.IndexOf(":") + 1);
        }

        private void TraverseGeneratingTree(BookmarkNode bn)
        {
            // Runs before the recursion below, so custom bookmarks attached here are visited too
            // and can receive their own children.
            foreach (BookmarkNode node in m_oCustomBookmarks)
            {
                if (node.ParentPath == bn.BookmarkName)
                {
                    bn.Nodes.Add(node);
                }
            }
            if (bn.GetNodeCount(false) > 0)
            {
                foreach (BookmarkNode node in bn.Nodes)
                {
                    TraverseGeneratingTree(node);
                }
            }
        }

        private void SaveCustomBookmarks()
        {
            // The reverse of GenerateBookmarkTree: records where each custom bookmark now sits in
            // the preview tree.
            foreach (BookmarkNode node in treeViewStructure.Nodes)
            {
                TraverseSaveBookmarkTree(node);
            }
        }

        private void TraverseSaveBookmarkTree(BookmarkNode bn)
        {
            // Only custom types get a ParentPath; root and sheet nodes are regenerated each time.
            if ((bn.Type == BookmarkType.Hyperlink) || (bn.Type == BookmarkType.JumpToPage) ||
                (bn.Type == BookmarkType.LinkToFile) || (bn.Type == BookmarkType.SnapshotView))
            {
                if (bn.Parent != null)
                {
                    if (bn.Parent.GetType() == typeof(BookmarkNode))
                    {
                        // Under the root, the key is the document name. Under a sheet or another
                        // custom bookmark, it is that parent's BookmarkName. A parent that is not
                        // a BookmarkNode leaves ParentPath unchanged.
                        if (((BookmarkNode)bn.Parent).Type == BookmarkType.DrawingRoot)
                            bn.ParentPath = m_oPlugin.GetActiveDoc().Name; //This is the name of the drawing file.
                        else
                            bn.ParentPath = ((BookmarkNode)bn.Parent).BookmarkName; //This is the node name of the sheet.
                    }
                }
                else
                {
                    // A top-level custom bookmark, as in drawing-only mode, also belongs to the
                    // document name.
                    bn.ParentPath = m_oPlugin.GetActiveDoc().Name;
                }

                // Adds bookmarks created in the tree; nodes removed from the tree are not taken
                // out here, which buttonDelete_Click does explicitly.
                if (!m_oCustomBookmarks.Contains(bn))
                {
                    m_oCustomBookmarks.Add(bn);
                }
            }

            if (bn.GetNodeCount(false) > 0)
            {
                foreach (BookmarkNode node in bn.Nodes)
                {
                    TraverseSaveBookmarkTree(node);
                }
            }
        }



        /// <summary>
        /// Builds the same sheet list as GenerateBookmarkTree and opens the CustomBookmark dialog
        /// for m_oTempBookmark. On any result but Cancel, including Abort and Retry, it keeps the
        /// dialog's bookmark and saves its type, color and style as the new defaults.
        /// </summary>
        private DialogResult ShowCustomBookmark()
        {
            int whatToPlot = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");

            bool includeModel = m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");

            string[] SheetNames = null;

            //Select the names of all the sheets
            switch (whatToPlot)
            {
                case 0: // Current Sheet
                    SheetNames = new string[1];
                    SheetNames[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
                    break;

                case 1: // Current Sheet Set  - load all the sheets
                case 3: // Current Referencing Sheet - load all the sheets
                case 4:
                    if (includeModel)
                    {
                        int numSheets = m_oPlugin.GetActiveDoc().SheetCount;

                        SheetNames = new string[numSheets];
                        for (int i = 0; i < numSheets; i++)
                        {
                            SheetNames[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
                        }
                    }
                    else
                    {
                        int numSheets = m_oPlugin.GetActiveDoc().SheetCount;

                        SheetNames = new string[numSheets - 1];
                        for (int i = 1; i < numSheets; i++)
                        {
                            SheetNames[i - 1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
                        }
                    }
                    break;

                case 2: // Sheet Set - use the printing views
                    DataHash ppData = m_oPlugin.GetActiveDoc().PageSetup;
                    var Views = ((List<String>)ppData.Get("Views"));
                    SheetNames = Views.ToArray();
                    break;
            }

            var sheetNamesList = new List<string>(SheetNames);
            // The current sheet name and m_oUnits are handed to the dialog together with the full
            // sheet list.
            CustomBookmark test = new CustomBookmark(m_oTempBookmark, m_oPlugin, sheetNamesList, m_oPlugin.GetActiveDoc().CurrentSheetName, m_oUnits);
            DialogResult ret = test.ShowDialog(this);
            if (ret != DialogResult.Cancel)
            {
                m_oTempBookmark = test.Bookmark;
                SaveBookmarkDefaults();
            }

            return ret;
        }

        /// <summary>
        /// Fills the type, color and style of m_oTempBookmark from the registry, defaulting to type
        /// 7, black and style 0; a value that fails to parse is logged and leaves the fields set so
        /// far.
        /// </summary>
        private void LoadBookmarkDefaults()
        {
            try
            {
                m_oTempBookmark.Type = (BookmarkType)int.Parse(GetSetting("Type", "7"));
                m_oTempBookmark.TextColor = int.Parse(GetSetting("Color", Color.Black.ToArgb().ToString()));
                m_oTempBookmark.Style = int.Parse(GetSetting("Style", "0"));
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.LoadBookmarkDefaults()", null, ex);
            }
        }

        /// <summary>
        /// Stores the last used type, color and style so the next new bookmark starts with them.
        /// </summary>
        private void SaveBookmarkDefaults()
        {
            try
            {
                SetSetting("Type", ((int)m_oTempBookmark.Type).ToString());
                SetSetting("Color", m_oTempBookmark.TextColor.ToString());
                SetSetting("Style", m_oTempBookmark.Style.ToString());
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.SaveBookmarkDefaults()", null, ex);
            }
        }

        /// <summary>
        /// Opens the Bookmarks subkey under the configured registry path in the current user hive,
        /// creating it if missing, and returns the stored value. The default is returned when the
        /// key cannot be opened or the value is null.
        /// </summary>
        private string GetSetting(string pKey, string pDefault)
        {
            string result = "";

            string brewRegPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
            IBBRegistryKey subkey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(brewRegPath + "\\Bookmarks");
            if (subkey != null)
            {
                object pVal = subkey.GetValue(pKey, pDefault);
                result = (pVal == null) ? pDefault : (string)pVal;
                subkey.Close();
                return result;
            }
            return pDefault;
        }

        /// <summary>
        /// Writes one value under the same subkey GetSetting reads; when the key cannot be opened,
        /// nothing is written.
        /// </summary>
        private void SetSetting(string pKey, string pValue)
        {
            string brewRegPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
            IBBRegistryKey subkey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(brewRegPath + "\\Bookmarks");
            if (subkey != null)
            {
                subkey.SetValue(pKey, pValue);
                subkey.Close();
            }
        }

        // Event Handlers

        private void checkBoxEnableBookmarks_CheckedChanged(object sender, EventArgs e)
        {
            // Tree edits are captured into m_oCustomBookmarks first, because ProcessSettings
            // clears and rebuilds the tree and would otherwise lose newly added bookmarks.
            SaveCustomBookmarks();
            ProcessSettings();
        }

        private void radioButtonDrawingName_CheckedChanged(object sender, EventArgs e)
        {
            // Switching radio buttons raises CheckedChanged on both buttons; only the one losing
            // its check rebuilds, so one switch rebuilds once.
            if (!radioButtonUseProjectAndDrawing.Checked)
            {
                //Save existing nodes first.
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        private void radioButtonUseDrawingName_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonUseDrawing.Checked)
            {
                //Save existing nodes first.
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        private void radioButtonUseDynamic_CheckedChanged(object sender, EventArgs e)
        {
            // The template can be edited only while dynamic mode is chosen.
            buttonEditDynamic.Enabled = radioButtonUseDynamic.Checked;

            if (!radioButtonUseDynamic.Checked)
            {
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }
        
        private void buttonEditDynamic_Click(object sender, EventArgs e)
        {
            // The using declaration disposes the dialog when the method returns.
            using var fdt = new FormDynamicText();
            if (!string.IsNullOrEmpty(m_sDyanamicText))
            {
                // An empty template is not passed in, leaving the dialog's own starting text.
                fdt.DynamicText = m_sDyanamicText;
            }
            fdt.OnHelp += fdt_OnHelp;
            fdt.Multiline = false;

            if (fdt.ShowDialog(this) == DialogResult.OK)
            {
                // Only an OK changes the template and rebuilds the preview root.
                m_sDyanamicText = fdt.DynamicText;

                //Save existing nodes first.
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        private void fdt_OnHelp()
        {
            // Opens the help topic for the dynamic text dialog.
            PushbuttonPub.ShowHelp(this, 491);
        }

        private void checkBoxIncludePageNumbers_CheckedChanged(object sender, EventArgs e)
        {
            //Save existing nodes first.
            SaveCustomBookmarks();
            // Page labels depend on this flag, so edits are saved before the labels are rebuilt.
            GenerateBookmarkTree();
        }

        private void checkBoxIncludeFileExtension_CheckedChanged(object sender, EventArgs e)
        {
            //Save existing nodes first.
            SaveCustomBookmarks();
            // Root titles depend on this flag, so edits are saved before the tree is rebuilt.
            GenerateBookmarkTree();
        }

        /// <summary>
        /// Starts a new bookmark with the saved defaults, then lets the combo pick its type; with
        /// no combo selection the saved default type stays.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            m_bModify = false;

            m_oTempBookmark = new BookmarkNode();
            LoadBookmarkDefaults();

            switch (comboBoxSelectType.SelectedIndex)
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

            DialogResult ret = this.ShowCustomBookmark();
            switch (ret)
            {
                case DialogResult.Cancel:
                case DialogResult.Abort:
                    break;

                case DialogResult.OK:
                    BookmarkNode parentNode = (BookmarkNode)treeViewStructure.SelectedNode;
                    // The bookmark joins the preview tree only; SaveCustomBookmarks puts it in
                    // m_oCustomBookmarks later.
                    parentNode.Nodes.Add(m_oTempBookmark);
                    parentNode.Expand();
                    break;

                case DialogResult.Retry:
                    // Asks for a rectangle; OnGetRectangle then reopens the dialog and adds or
                    // replaces the bookmark on OK.
                    GetRectangle();
                    break;
            }
        }

        /// <summary>
        /// Enables adding only under root and layout nodes, and editing and deleting only on the
        /// four custom types. For a custom bookmark the locked combo shows its type; for any other
        /// node the combo returns to the jump-to-page item.
        /// </summary>
        private void treeViewStructure_AfterSelect(object sender, TreeViewEventArgs e)
        {
            BookmarkNode node = (BookmarkNode)treeViewStructure.SelectedNode;

            //Only the root file, layout nodes can be selected.
            if ((treeViewStructure.GetNodeCount(true) > 0) && (node.Type == BookmarkType.Layout || node.Type == BookmarkType.DrawingRoot || node.Type == BookmarkType.DrawingLayout))
            {
                buttonAdd.Enabled = true;
                comboBoxSelectType.Enabled = true;
            }
            else
            {
                buttonAdd.Enabled = false;
                comboBoxSelectType.Enabled = false;
            }

            if ((node.Type == BookmarkType.Hyperlink) || (node.Type == BookmarkType.JumpToPage) ||
                (node.Type == BookmarkType.LinkToFile) || (node.Type == BookmarkType.SnapshotView))
            {
                buttonEdit.Enabled = true;
                buttonDelete.Enabled = true;

                switch (node.Type)
                {
                    case BookmarkType.SnapshotView:
                        comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems;
                        break;
                    case BookmarkType.Hyperlink:
                        comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems2;
                        break;
                    case BookmarkType.LinkToFile:
                        comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems1;
                        break;
                    default:
                        // Only jump-to-page is left among the four types here.
                        comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
                        break;
                }

                // A selected bookmark's type cannot be changed from the combo.
                comboBoxSelectType.Enabled = false;
            }
            else
            {
                comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
                buttonEdit.Enabled = false;
                buttonDelete.Enabled = false;
            }
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // The dialog receives the live selected node, so changes the dialog makes to that
            // object show in the tree even before Replace runs.
            m_oTempBookmark = (BookmarkNode)treeViewStructure.SelectedNode;
            m_bModify = true;

            DialogResult ret = this.ShowCustomBookmark();
            switch (ret)
            {
                case DialogResult.Cancel:
                case DialogResult.Abort:
                    break;

                case DialogResult.OK:
                    this.Replace(m_oTempBookmark);
                    break;

                case DialogResult.Retry:
                    GetRectangle();
                    break;
            }
        }

        /// <summary>
        /// Puts the given node at the selected node's position among its siblings, using the tree's
        /// root collection when the selected node has no parent; a null node leaves the tree
        /// unchanged.
        /// </summary>
        private void Replace(BookmarkNode bNode)
        {
            if (bNode == null)
                return;

            TreeNode parentNode = treeViewStructure.SelectedNode.Parent;
            TreeNodeCollection siblings = parentNode != null ? parentNode.Nodes : treeViewStructure.Nodes;
            int index = treeViewStructure.SelectedNode.Index;
            treeViewStructure.SelectedNode.Remove();
            siblings.Insert(index, bNode);
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            var parent = treeViewStructure.SelectedNode.Parent;
            var node = (BookmarkNode)treeViewStructure.SelectedNode;

            // Removed from the stored list as well as the tree, because SaveCustomBookmarks only
            // adds nodes and would keep a deleted one otherwise.
            m_oCustomBookmarks.Remove(node);
            node.Remove();

            //Remove deleted bookmark from the pubdoc custom bookmark structure.
            PubDoc.pubDocCustomBookmarks.Remove(node.Title);
            PubDoc.bookmarkViewInfo.Remove(node.Title);

            // Moving the selection to the parent refreshes the buttons through
            // treeViewStructure_AfterSelect.
            treeViewStructure.SelectedNode = parent;
            treeViewStructure.Focus();
        }

        private void treeViewStructure_Leave(object sender, EventArgs e)
        {
        }

        private void treeViewStructure_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking opens the editor only for the four custom types; root and sheet
            // nodes do nothing.
            BookmarkNode node = treeViewStructure.SelectedNode as BookmarkNode;
            if (node != null)
            {
                if ((node.Type == BookmarkType.Hyperlink) || (node.Type == BookmarkType.JumpToPage) ||
                    (node.Type == BookmarkType.LinkToFile) || (node.Type == BookmarkType.SnapshotView))
                {
                    buttonEdit_Click(sender, e);
                }
            }
        }

        private void BookmarksTabRevit_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Moving over the tab's background brings back the main tip; each control below
                // shows its own tip, and a missing or failed lookup is only logged.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_MAIN_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.BookmarksTabPrinting_MouseMove()", null, ex);
            }
        }

        private void radioButtonUseDrawingName_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for drawing-only titles.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_DRAWING_REVIT_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseDrawingName_MouseMove()", null, ex);
            }
        }

        private void radioButtonUseProjectDrawingName_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for project-and-drawing titles.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_PROJECTDRAWING_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseProjectDrawingName_MouseMove()", null, ex);
            }
        }

        private void radioButtonUseDynamic_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for dynamic titles.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_DYNAMIC_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.radioButtonUseDynamic_MouseMove()", null, ex);
            }
        }

        private void checkBoxIncludePageNumbers_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for page numbers in titles.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_PAGENUMBERS_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxIncludePageNumbers_MouseMove()", null, ex);
            }
        }

        private void checkBoxIncludeFileExtension_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for keeping the file extension.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_FILEEXTENSION_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxIncludeFileExtension_MouseMove()", null, ex);
            }
        }

        private void treeViewStructure_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for the structure tree.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_TREE_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.treeViewStructure_MouseMove()", null, ex);
            }
        }


        private void buttonAdd_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for adding a bookmark.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_ADD_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.buttonAdd_MouseMove()", null, ex);
            }
        }

        private void buttonEdit_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for editing a bookmark.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_EDIT_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.buttonEdit_MouseMove()", null, ex);
            }
        }

        private void buttonDelete_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for deleting a bookmark.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_DELETE_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.buttonDelete_MouseMove()", null, ex);
            }
        }

        private void checkBoxOpenReaderWithBookmarks_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for opening the reader with the outline shown.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_OPENWITHBOOKMARKS_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxOpenReaderWithBookmarks_MouseMove()", null, ex);
            }
        }

        private void checkBoxIncludeSheetPrefix_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Tip for keeping the sheet prefix.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_INCLUDESHEETPREFIX_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxIncludeSheetPrefix_MouseMove()", null, ex);
            }
        }

        private void checkBoxIncludeSheetPrefix_CheckedChanged(object sender, EventArgs e)
        {
            //Save existing nodes first.
            SaveCustomBookmarks();
            // Sheet titles and BookmarkName keys both change with the prefix choice, so
            // SaveCustomBookmarks refreshes ParentPath from the tree before the rebuild.
            GenerateBookmarkTree();
        }

        /// <summary>
        /// Raised by the plugin after Init subscribes; edits are saved and the preview is rebuilt
        /// from the current sheet list.
        /// </summary>
        public void OnViewSelectionChange()
        {
            SaveCustomBookmarks();
            GenerateBookmarkTree();
        }
    }
}
