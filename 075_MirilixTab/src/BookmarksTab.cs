/*
 * Lets the user choose how PDF bookmarks are laid out for a document, previews that layout in a
 * tree view, and adds custom bookmarks (snapshot view, link to file, hyperlink, jump to page)
 * under generated drawing or sheet nodes. LoadSettings reads the options from the conversion
 * settings or from an older string array in the document's native data, then parses the custom
 * bookmarks from 13-field records and rebuilds the preview through ProcessSettings and
 * GenerateBookmarkTree. OnOk walks the preview tree back into m_oCustomBookmarks and writes the
 * records out again. During a save, OnSaveAsBegin arms the first-page setup, and each OnAddPage
 * builds page nodes in a hidden tree and records the page numbers. OnSaveAsNotify then attaches
 * the custom bookmarks, resolves their pages and writes every node into the PDF. While a batch
 * runs, the Is* properties take their answers from the batch manager whenever it has bookmarks
 * enabled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using SelviDex;
using SelviDex.GUI;
using SelviDex.Batch;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities.Text;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;

namespace Mirilix.Tab
{
    /// <summary>
    /// Bookmark Tab is used to configure how the Bookmark structure is set up for this document
    /// </summary>
    public class BookmarksTab : ATabin
    {
        /// <summary>
        /// Bookmark Properties
        /// </summary>
        private GroupBox groupBoxPDFBookmarks;
        private GroupBox groupBoxBookmarkStructure;
        private RadioButton radioButtonUseDrawingAndLayout;
        private Label labelTopLevelNode;
        private TreeView treeViewStructure;
        private CheckBox checkBoxOpenReaderWithBookmarks;
        private CheckBox checkBoxEnableBookmarks;
        private RadioButton radioButtonUseDrawingDashLayout;
        private RadioButton radioButtonUseLayout;
        private CheckBox checkBoxIncludePageNumbers;
        private TextBox textBoxHelp;
        private Button buttonAdd;
        private Button buttonEdit;
        private Button buttonDelete;
        private Label labelCustom;
        private ComboBox comboBoxSelectType;
        private RadioButton radioButtonUseDynamic;
        private RadioButton radioButtonUseDrawingOnly;
        private Button buttonEditDynamic;
        private CheckBox checkBoxIncludeFileExtension;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        //flag used to determine whether we are batching, and should show the dynamic variables in the root node of bookmarks
        private bool m_bInBatch;

        //variables to handle the creation of the root bookmark node
        private BookmarkNode m_oRootNode;
        /// <summary>
        /// Name of the document whose pages OnAddPage is currently receiving. It is compared with
        /// the active document to detect a switch, it is the key for drawing-level custom
        /// bookmarks, and OnSaveAsEnd clears it.
        /// </summary>
        private string m_sCachedName;

        //variable used to determine whether this is a new document, and thus this is our new sheet name, or not
        private bool m_bInitPage;
        /// <summary>
        /// One-based PDF page number for the next page OnAddPage records. It counts across every
        /// document in one save and is reset to 1 only on the first page after OnSaveAsBegin.
        /// </summary>
        private int m_iPageCounter = 1;

        //variable used to determine sheet count (in the case of saving out multiple iterations of the same file)
        private int m_iSheetCount = -1;

        //holds the temporary bookmark, either new, or being edited, until the user hits 'OK'
        private BookmarkNode m_oTempBookmark;

        //is the user modifying the bookmark tree, or is it being generated via a button click
        private bool m_bModify;

        //holds all the non generated bookmarks that need to be added when creating the final bookmark list
        private ArrayList m_oCustomBookmarks;

        //holds each sheet key and its page number - used for page links
        internal Hashtable m_oPageHash;

        //holds the tips used for the help text in this tab
        private Hashtable m_oTips;
        /// <summary>
        /// Hidden tree that collects the finished top-level bookmark nodes during a save. It is
        /// never placed on the form, and OnAddPage replaces it with a fresh TreeView on the first
        /// page of each save.
        /// </summary>
        private TreeView treeViewGrassyKnoll;
        /// <summary>
        /// Dynamic-text template for the root node. Null means none is set; GenerateBookmarkTree
        /// then stores "&amp;[File]", and OnOk writes null as an empty string.
        /// </summary>
        private string m_sDyanamicText;

        #region Deprecated  Values 
        /// <summary>
        /// These deprecated flags are only carried through: LoadSettings reads them and OnOk writes
        /// them back unchanged, and nothing else in this class reads them.
        /// </summary>
        private bool m_bDeprecatedGenerateSinglePagePDFBookmarks;
        private bool m_bDeprecatedGeneralAnnotations;
        private bool m_bDeprecatedCustomFileProperties;
        private bool m_bDeprecatedBlockAttributes;
        private bool m_bDeprecatedHyperlinks;
        #endregion

        //holds the custom bookmark titles and their coordinates
        public Dictionary<string, List<double>> customBookmarks;

        /// <summary>
        /// Creates an instance of the <see cref="Mirilix.Tab.BookmarksTab" /> class.
        /// </summary>
        public BookmarksTab()
        {
            // Required designer variable
            InitializeComponent();

            // Must run after InitializeComponent, because it writes to controls created there and
            // replaces the four placeholder combo items by index.
            LocalizeTextContent();

            // Help page
            this.HelpContextID = 490;

            m_bInBatch = false;
            // A temporary bookmark exists from the start, so LayoutName and LoadBookmarkDefaults
            // (called from Init) have an object to work on before the user presses Add or Edit.
            m_oTempBookmark = new BookmarkNode();
            m_oCustomBookmarks = new ArrayList();
            m_oPageHash = new Hashtable();
            m_oTips = new Hashtable();
            // LoadTips needs m_oTips, created on the line above, and textBoxHelp, created in
            // InitializeComponent.
            LoadTips();
            // Maps each custom bookmark title to its corners in the order X1, Y1, X2, Y2.
            // LoadSettings and OnOk later point PubDoc.pubDocCustomBookmarks at this same
            // instance.
            customBookmarks = new Dictionary<string, List<double>>();
        }

        private void LocalizeTextContent()
        {
            this.Caption = CoreLoc.Translated.CheckBoxBookmarks;
            this.buttonAdd.Text = CoreLoc.Translated.ButtonAdd_BookmarksTab;
            this.buttonEdit.Text = CoreLoc.Translated.ButtonEditDynamic;
            this.checkBoxEnableBookmarks.Text = CoreLoc.Translated.CheckBoxEnableBookmarks;
            this.checkBoxOpenReaderWithBookmarks.Text = CoreLoc.Translated.CheckBoxOpenReaderWithBookmarks;
            // The item order is load-bearing. buttonAdd_Click maps indexes 0 to 3 to SnapshotView,
            // LinkToFile, Hyperlink and JumpToPage, and treeViewStructure_AfterSelect selects
            // items through these same translated strings.
            this.comboBoxSelectType.Items[0] = CoreLoc.Translated.ComboBoxSelectTypeItems;
            this.comboBoxSelectType.Items[1] = CoreLoc.Translated.ComboBoxSelectTypeItems1;
            this.comboBoxSelectType.Items[2] = CoreLoc.Translated.ComboBoxSelectTypeItems2;
            this.comboBoxSelectType.Items[3] = CoreLoc.Translated.ComboBoxSelectTypeItems3;
            this.groupBoxBookmarkStructure.Text = CoreLoc.Translated.GroupBoxBookmarkStructure;
            this.groupBoxPDFBookmarks.Text = CoreLoc.Translated.GroupBoxPDFBookmarks;
            this.labelCustom.Text = CoreLoc.Translated.LabelCustom;
            this.buttonDelete.Text = CoreLoc.Translated.DeleteToolStripMenuItem;
            this.buttonEditDynamic.Text = CoreLoc.Translated.ButtonEditDynamic;
            this.checkBoxIncludeFileExtension.Text = CoreLoc.Translated.CheckBoxIncludeFileExtension;
            this.checkBoxIncludePageNumbers.Text = CoreLoc.Translated.CheckBoxIncludePageNumbers;
            this.labelTopLevelNode.Text = CoreLoc.Translated.LabelTopLevelNode;
            this.radioButtonUseDrawingAndLayout.Text = CoreLoc.Translated.RadioButtonUseDrawingAndLayout;
            this.radioButtonUseDrawingDashLayout.Text = CoreLoc.Translated.RadioButtonUseDrawingDashLayout;
            this.radioButtonUseDrawingOnly.Text = CoreLoc.Translated.RadioButtonUseDrawingOnly;
            this.radioButtonUseDynamic.Text = CoreLoc.Translated.RadioButtonUseDynamic;
            this.radioButtonUseLayout.Text = CoreLoc.Translated.RadioButtonUseLayout;
        }

        /// <summary>
        /// Return the Layout Name for this document - used for page links
        /// </summary>
        /// <value>Layout Name</value>
        public override string LayoutName
        {
            get
            {
                // The layout comes from the bookmark currently being added or edited. The result
                // is null only when no temporary bookmark exists.
                if (m_oTempBookmark == null) return null;

                return m_oTempBookmark.Layout;
            }
        }

        /// <summary>
        /// Pass the PushbuttonPub to the Tab for future use.
        /// </summary>
        /// <param name="pPlugin">APlugin Object</param>
        public override void Init( APlugin pPlugin )
        {
            base.Init(pPlugin);
            // Reads the registry path through m_oPlugin's conversion settings, so it runs after
            // the base initialization, not in the constructor.
            LoadBookmarkDefaults();
        }

        //Method used to load all the tips found in the bookmarks tab
        public void LoadTips()
        {
            PushbuttonPub.log.Log("Tab.PDFBookmarkTab.LoadTips()", "Loading...");
            try
            {
                // The resource strings hold line breaks as a literal backslash-n pair, which
                // Replace turns into CRLF for the multi-line help box. Hashtable.Add throws on a
                // duplicate key, so a second call fails on the first tip; the catch logs the
                // failure, and the tips after the failing one are not loaded.
                m_oTips.Add("BOOKMARK_MAIN_TIP", CoreLoc.Translated.BOOKMARK_MAIN_TIP.Replace($"\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_DRAWING_TIP", CoreLoc.Translated.BOOKMARK_DRAWING_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_LAYOUT_TIP", CoreLoc.Translated.BOOKMARK_LAYOUT_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_DRAWINGLAYOUT_TIP", CoreLoc.Translated.BOOKMARK_DRAWINGLAYOUT_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_PAGENUMBERS_TIP", CoreLoc.Translated.BOOKMARK_PAGENUMBERS_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_TREE_TIP", CoreLoc.Translated.BOOKMARK_TREE_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_ADD_TIP", CoreLoc.Translated.BOOKMARK_ADD_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_EDIT_TIP", CoreLoc.Translated.BOOKMARK_EDIT_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_DELETE_TIP", CoreLoc.Translated.BOOKMARK_DELETE_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_OPENWITHBOOKMARKS_TIP", CoreLoc.Translated.BOOKMARK_OPENWITHBOOKMARKS_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_DRAWING_ONLY_TIP", CoreLoc.Translated.BOOKMARK_DRAWING_ONLY_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_DYNAMIC_TIP", CoreLoc.Translated.BOOKMARK_DYNAMIC_TIP.Replace("\\n", "\r\n"));
                m_oTips.Add("BOOKMARK_FILEEXTENSION_TIP", CoreLoc.Translated.BOOKMARK_FILEEXTENSION_TIP.Replace("\\n", "\r\n"));

                // Starts the help box on the general tip, the same text BookmarksTab_MouseMove
                // restores.
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_MAIN_TIP"]);

            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.PDFBookmarkTab.LoadTips()", "Loading Resource Strings Failed", ex);
            }

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is disposed explicitly; the child controls are released
            // through base.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BookmarksTab));
            this.groupBoxPDFBookmarks = new GroupBox();
            this.groupBoxBookmarkStructure = new GroupBox();
            this.checkBoxIncludeFileExtension = new CheckBox();
            this.buttonEditDynamic = new Button();
            this.radioButtonUseDynamic = new RadioButton();
            this.radioButtonUseDrawingOnly = new RadioButton();
            this.comboBoxSelectType = new ComboBox();
            this.labelCustom = new Label();
            this.buttonDelete = new Button();
            this.buttonEdit = new Button();
            this.buttonAdd = new Button();
            this.checkBoxIncludePageNumbers = new CheckBox();
            this.radioButtonUseDrawingDashLayout = new RadioButton();
            this.radioButtonUseLayout = new RadioButton();
            this.radioButtonUseDrawingAndLayout = new RadioButton();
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
            this.groupBoxPDFBookmarks.Controls.Add(
               this.groupBoxBookmarkStructure);
            this.groupBoxPDFBookmarks.Controls.Add(
               this.checkBoxOpenReaderWithBookmarks);
            this.groupBoxPDFBookmarks.Controls.Add(
               this.checkBoxEnableBookmarks);
            this.groupBoxPDFBookmarks.Controls.Add(
               this.textBoxHelp);
            resources.ApplyResources(this.groupBoxPDFBookmarks, "groupBoxPDFBookmarks");
            this.groupBoxPDFBookmarks.Name = "groupBoxPDFBookmarks";
            this.groupBoxPDFBookmarks.TabStop = false;
            //
            // groupBoxBookmarkStructure
            //
            this.groupBoxBookmarkStructure.Controls.Add(
               this.checkBoxIncludeFileExtension);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.buttonEditDynamic);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.radioButtonUseDynamic);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.radioButtonUseDrawingOnly);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.comboBoxSelectType);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.labelCustom);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.buttonDelete);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.buttonEdit);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.buttonAdd);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.checkBoxIncludePageNumbers);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.radioButtonUseDrawingDashLayout);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.radioButtonUseLayout);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.radioButtonUseDrawingAndLayout);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.labelTopLevelNode);
            this.groupBoxBookmarkStructure.Controls.Add(
               this.treeViewStructure);
            resources.ApplyResources(this.groupBoxBookmarkStructure, "groupBoxBookmarkStructure");
            this.groupBoxBookmarkStructure.Name = "groupBoxBookmarkStructure";
            this.groupBoxBookmarkStructure.TabStop = false;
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
            // radioButtonUseDrawingOnly
            //
            resources.ApplyResources(this.radioButtonUseDrawingOnly, "radioButtonUseDrawingOnly");
            this.radioButtonUseDrawingOnly.Name = "radioButtonUseDrawingOnly";
            this.radioButtonUseDrawingOnly.TabStop = true;
            this.radioButtonUseDrawingOnly.UseVisualStyleBackColor = true;
            this.radioButtonUseDrawingOnly.CheckedChanged += new EventHandler(this.radioButtonUseDrawingNameOnly_CheckedChanged);
            this.radioButtonUseDrawingOnly.MouseMove += new MouseEventHandler(this.radioButtonUseDrawingNameOnly_MouseMove);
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
            // radioButtonUseDrawingDashLayout
            //
            resources.ApplyResources(this.radioButtonUseDrawingDashLayout, "radioButtonUseDrawingDashLayout");
            this.radioButtonUseDrawingDashLayout.Name = "radioButtonUseDrawingDashLayout";
            this.radioButtonUseDrawingDashLayout.CheckedChanged += new EventHandler(this.radioButtonUseDrawingLayoutName_CheckedChanged);
            this.radioButtonUseDrawingDashLayout.MouseMove += new MouseEventHandler(this.radioButtonUseDrawingLayoutName_MouseMove);
            //
            // radioButtonUseLayout
            //
            resources.ApplyResources(this.radioButtonUseLayout, "radioButtonUseLayout");
            this.radioButtonUseLayout.Name = "radioButtonUseLayout";
            this.radioButtonUseLayout.CheckedChanged += new EventHandler(this.radioButtonUseLayoutName_CheckedChanged);
            this.radioButtonUseLayout.MouseMove += new MouseEventHandler(this.radioButtonUseLayoutName_MouseMove);
            //
            // radioButtonUseDrawingAndLayout
            //
            resources.ApplyResources(this.radioButtonUseDrawingAndLayout, "radioButtonUseDrawingAndLayout");
            this.radioButtonUseDrawingAndLayout.Name = "radioButtonUseDrawingAndLayout";
            this.radioButtonUseDrawingAndLayout.CheckedChanged += new EventHandler(this.radioButtonDrawingName_CheckedChanged);
            this.radioButtonUseDrawingAndLayout.MouseMove += new MouseEventHandler(this.radioButtonDrawingName_MouseMove);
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
            this.textBoxHelp.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxHelp.BorderStyle = BorderStyle.None;
            resources.ApplyResources(this.textBoxHelp, "textBoxHelp");
            this.textBoxHelp.Name = "textBoxHelp";
            this.textBoxHelp.ReadOnly = true;
            this.textBoxHelp.TabStop = false;
            //
            // BookmarksTab
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(
               this.groupBoxPDFBookmarks);
            this.Name = "BookmarksTab";
            this.MouseMove += new MouseEventHandler(this.BookmarksTab_MouseMove);
            this.groupBoxPDFBookmarks.ResumeLayout(false);
            this.groupBoxPDFBookmarks.PerformLayout();
            this.groupBoxBookmarkStructure.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Returns the preview bitmap for the tab.
        /// </summary>
        /// <value>A bitmap</value>
        public override Bitmap PreviewBitmap
        {
            get
            {
                // The preview image is read from an embedded resource by its full manifest name.
                return LoadBitmapFromResource("Mirilix.Tab.camera.bmp");
            }
        }

        /// <summary>
        /// Returns the hotspot Location for the tab.
        /// </summary>
        /// <value>A Point</value>
        public override Point PreviewHotSpot
        {
            get
            {
                // Fixed hotspot position inside the preview bitmap.
                return new Point(16, 32);
            }

        }

        /// <summary>
        /// Called when the user draws a rectangle in the plugin
        /// </summary>
        /// <remarks>
        /// Deprecated: Do not use this any more.
        /// </remarks>
        /// <param name="x1">float</param>
        /// <param name="y1">float</param>
        /// <param name="x2">float</param>
        /// <param name="y2">float</param>
        public override void OnGetRectangle( double x1, double y1, double x2, double y2 )
        {
            // Receives the corners of a rectangle the user picked after choosing Retry in the
            // bookmark dialog. It stores them on the temporary bookmark, mirrors them into the
            // shared dictionary, and reopens the dialog so the user can finish.
            if (m_oTempBookmark != null)
            {
                // In "m" units each coordinate is divided by 2834.6456879999996, and
                // AddCustomBookmarks multiplies by the same factor before translating, so the
                // stored values round-trip. For example, an x1 of 5669.29 is stored as about 2.0
                // and becomes 5669.29 again at save time.
                if (m_oPlugin.DefaultUnit() == "m")
                {
                    m_oTempBookmark.X1 = x1 / 2834.6456879999996;
                    m_oTempBookmark.Y1 = y1 / 2834.6456879999996;
                    m_oTempBookmark.X2 = x2 / 2834.6456879999996;
                    m_oTempBookmark.Y2 = y2 / 2834.6456879999996;
                }
                else
                {
                    m_oTempBookmark.X1 = x1;
                    m_oTempBookmark.Y1 = y1;
                    m_oTempBookmark.X2 = x2;
                    m_oTempBookmark.Y2 = y2;
                }

                // The list order X1, Y1, X2, Y2 matches the entries LoadSettings and OnOk build
                // for customBookmarks.
                List<double> lisCol = new List<double>() { m_oTempBookmark.X1, m_oTempBookmark.Y1, m_oTempBookmark.X2, m_oTempBookmark.Y2 };
                // Remove followed by Add replaces any earlier entry for this title. Dictionary.Add
                // alone would throw on a duplicate key, while Remove of a missing key just returns
                // false.
                PubDoc.pubDocCustomBookmarks.Remove(m_oTempBookmark.Title);
                PubDoc.pubDocCustomBookmarks.Add(m_oTempBookmark.Title, lisCol);
                // The dialog opens again with the new corners. Its result decides whether the
                // bookmark replaces the selected node, is added under it, or another rectangle is
                // requested.
                DialogResult result = ShowCustomBookmark();

                switch (result)
                {
                    case DialogResult.OK:

                        // buttonEdit_Click sets m_bModify to true and buttonAdd_Click sets it to
                        // false, so this branch repeats whichever action began the rectangle pick.
                        if (m_bModify)
                        {
                            Replace(m_oTempBookmark);
                        }
                        else
                        {
                            // For an add, the new node goes under the selected tree node, which
                            // treeViewStructure_AfterSelect allows only for generated drawing or
                            // sheet nodes.
                            BookmarkNode root = (BookmarkNode)treeViewStructure.SelectedNode;
                            root.Nodes.Add(m_oTempBookmark);
                            root.Expand();
                        }
                        break;

                    case DialogResult.Retry:
                        // Asks for yet another rectangle, whose corners return through this
                        // method, so the add or edit can loop until the user chooses OK or Cancel.
                        GetRectangle();
                        break;
                }

            }
        }

        /// <summary>
        /// Called by plugin when user or code asks tab to "Load Settings".
        /// </summary>
        public override void LoadSettings()
        {
            // Add, Edit, Delete and the type combo start disabled; treeViewStructure_AfterSelect
            // enables them once a suitable node is selected.
            buttonAdd.Enabled = false;
            buttonEdit.Enabled = false;
            buttonDelete.Enabled = false;
            // The combo starts on the fourth translated item, the same neutral text used when
            // nothing custom is selected.
            comboBoxSelectType.Text = Convert.ToString(CoreLoc.Translated.ComboBoxSelectTypeItems3);
            comboBoxSelectType.Enabled = false;

            // Clearing first means the records parsed below replace the list instead of adding to
            // it.
            m_oCustomBookmarks.Clear();

            try
            {
                AConversionSettings oConversionSettings = m_oPlugin.GlobalConversionSettings;
                // The "Bookmarks" array has two layouts. The older one starts with 11 option
                // fields (indexes 0 to 10) followed by 13-field records; OnOk writes only records,
                // starting at index 0.
                string[] UserBookmarkOptions = m_oPlugin.GetActiveDoc().GetNativeData("Bookmarks");

                // EnableBookmarks always comes from the conversion settings, whichever branch
                // reads the other options.
                checkBoxEnableBookmarks.Checked = oConversionSettings.GetBool("EnableBookmarks");

                int intCounter = 0;

                // A non-blank per-user registry value "OpenReaderWithBookmarks" selects the
                // conversion-settings branch. GetCurrentUserSetting returns an empty string when
                // the key or value is missing, which leads to the legacy array branch.
                if (!string.IsNullOrEmpty(GetCurrentUserSetting("OpenReaderWithBookmarks", "").Trim()))
                {
                    checkBoxEnableBookmarks.Checked = oConversionSettings.GetBool("EnableBookmarks");

                    #region Legacy Settings

                    checkBoxOpenReaderWithBookmarks.Checked = oConversionSettings.GetBool("OpenReaderWithBookmarks");
                    m_bDeprecatedGenerateSinglePagePDFBookmarks = oConversionSettings.GetBool("DeprdGenerateSPPDFBookmarks");
                    radioButtonUseDrawingAndLayout.Checked = oConversionSettings.GetBool("UseDrawingAndLayout");
                    radioButtonUseLayout.Checked = oConversionSettings.GetBool("UseLayout");
                    radioButtonUseDrawingDashLayout.Checked = oConversionSettings.GetBool("UseDrawingDashLayout");
                    m_bDeprecatedCustomFileProperties = oConversionSettings.GetBool("DeprCustFileProperties");
                    m_bDeprecatedBlockAttributes = oConversionSettings.GetBool("DeprBlockAttributes");
                    m_bDeprecatedHyperlinks = oConversionSettings.GetBool("DeprHyperlinks");
                    m_bDeprecatedGeneralAnnotations = oConversionSettings.GetBool("DeprGeneralAnnotations");

                    checkBoxIncludePageNumbers.Checked = oConversionSettings.GetBool("IncludePageNumbers");
                    radioButtonUseDrawingOnly.Checked = oConversionSettings.GetBool("UseDrawingOnly");
                    radioButtonUseDynamic.Checked = oConversionSettings.GetBool("UseDynamic");
                    // The key is spelled "DyanamicText" here and in OnOk; both spellings must stay
                    // identical or the template will not round-trip.
                    m_sDyanamicText = oConversionSettings.GetString("DyanamicText");
                    
                    checkBoxIncludeFileExtension.Checked = oConversionSettings.GetBool("IncludeFileExtension");

                    #endregion
                }
                else
                {
                    // Note offset
                    intCounter = 11;

                    // More than 10 entries means all option indexes 0 to 10 exist. With exactly 11
                    // entries only the options are read, and the record loop starting at 11 does
                    // not run.
                    if (UserBookmarkOptions != null && UserBookmarkOptions.Length > 10)
                    {
                        // Each option is true only for the exact string "1"; any other value, null
                        // included, gives false.
                        checkBoxOpenReaderWithBookmarks.Checked = (UserBookmarkOptions[1] == "1") ? true : false;
                        m_bDeprecatedGenerateSinglePagePDFBookmarks = (UserBookmarkOptions[2] == "1") ? true : false;
                        radioButtonUseDrawingAndLayout.Checked = (UserBookmarkOptions[3] == "1") ? true : false;
                        radioButtonUseLayout.Checked = (UserBookmarkOptions[4] == "1") ? true : false;
                        radioButtonUseDrawingDashLayout.Checked = (UserBookmarkOptions[5] == "1") ? true : false;
                        m_bDeprecatedCustomFileProperties = (UserBookmarkOptions[6] == "1") ? true : false;
                        m_bDeprecatedBlockAttributes = (UserBookmarkOptions[7] == "1") ? true : false;
                        m_bDeprecatedHyperlinks = (UserBookmarkOptions[8] == "1") ? true : false;
                        m_bDeprecatedGeneralAnnotations = (UserBookmarkOptions[9] == "1") ? true : false;
                        checkBoxIncludePageNumbers.Checked = (UserBookmarkOptions[10] == "1") ? true : false;

                        // Note - in backwards-compatible user settings, the following settings are stored in a different structure
                        string[] UserBookmarkOptionsEx = m_oPlugin.GetActiveDoc().GetNativeData("BookmarksEx");
                        // The four newer options are kept in a separate "BookmarksEx" array and
                        // are used only when at least 4 entries are present.
                        if (UserBookmarkOptionsEx != null && UserBookmarkOptionsEx.Length >= 4)
                        {
                            radioButtonUseDrawingOnly.Checked = (UserBookmarkOptionsEx[0] == "1") ? true : false;
                            radioButtonUseDynamic.Checked = (UserBookmarkOptionsEx[1] == "1") ? true : false;
                            m_sDyanamicText = UserBookmarkOptionsEx[2];
                            checkBoxIncludeFileExtension.Checked = (UserBookmarkOptionsEx[3] == "1") ? true : false;
                        }
                        else
                        {
                            // Without the extra array both new modes stay off and the template is
                            // reset. checkBoxIncludeFileExtension keeps whatever state it already
                            // had.
                            radioButtonUseDrawingOnly.Checked = false;
                            radioButtonUseDynamic.Checked = false;
                            m_sDyanamicText = null;
                        }
                    }
                    else
                    {
                        // With no usable stored data, the defaults are: open the reader with
                        // bookmarks, and drawing-and-layout structure. The page-number and
                        // file-extension boxes are left as they are.
                        checkBoxOpenReaderWithBookmarks.Checked = true;
                        radioButtonUseDrawingAndLayout.Checked = true;
                        radioButtonUseLayout.Checked = false;
                        radioButtonUseDrawingDashLayout.Checked = false;

                        radioButtonUseDrawingOnly.Checked = false;
                        radioButtonUseDynamic.Checked = false;
                        m_sDyanamicText = null;
                    }
                }

                if (UserBookmarkOptions != null)
                {
                    #region Deserialize all bookmark nodes
                    // Each record is 13 strings in this order: parent path, title, color, style,
                    // type, page, X1, X2, Y1, Y2, layout, file name, URL. This is the order OnOk
                    // writes. For example, a legacy array of 24 strings holds one record at
                    // indexes 11 to 23. A trailing partial record or an unparsable number throws;
                    // the catch logs it, the nodes already parsed stay, and the finally still
                    // rebuilds the tree.
                    for (int i = intCounter; i < UserBookmarkOptions.Length; i = i + 13)
                    {
                        BookmarkNode node = new BookmarkNode();
                        node.ParentPath = UserBookmarkOptions[i];
                        node.Title = UserBookmarkOptions[i + 1];
                        node.TextColor = int.Parse(UserBookmarkOptions[i + 2]);
                        node.Style = int.Parse(UserBookmarkOptions[i + 3]);
                        node.Type = (BookmarkType)int.Parse(UserBookmarkOptions[i + 4]);
                        node.Page = int.Parse(UserBookmarkOptions[i + 5]);
                        // Numbers are parsed with PushbuttonPub.NFI, the same format OnOk uses to
                        // write them, so a decimal separator survives changes in the user's
                        // culture.
                        node.X1 = double.Parse(UserBookmarkOptions[i + 6], PushbuttonPub.NFI);
                        node.X2 = double.Parse(UserBookmarkOptions[i + 7], PushbuttonPub.NFI);
                        node.Y1 = double.Parse(UserBookmarkOptions[i + 8], PushbuttonPub.NFI);
                        node.Y2 = double.Parse(UserBookmarkOptions[i + 9], PushbuttonPub.NFI);
                        node.Layout = UserBookmarkOptions[i + 10];
                        node.FileName = UserBookmarkOptions[i + 11];
                        node.URL = UserBookmarkOptions[i + 12];
                        m_oCustomBookmarks.Add(node);
                    }
                    #endregion
                }

                // Builds the title-to-corners map, this time in X1, Y1, X2, Y2 order unlike the
                // serialized X1, X2, Y1, Y2. ContainsKey keeps the first entry for a title,
                // including entries left over from earlier loads, so a later node with the same
                // title does not overwrite it.
                foreach (BookmarkNode bNode in m_oCustomBookmarks)
                {
                    List<double> coordinates = new List<double>();
                    coordinates.Add(bNode.X1);
                    coordinates.Add(bNode.Y1);
                    coordinates.Add(bNode.X2);
                    coordinates.Add(bNode.Y2);
                    if (!customBookmarks.ContainsKey(bNode.Title))
                    {
                        customBookmarks.Add(bNode.Title, coordinates);
                    }
                }

                PubDoc.pubDocCustomBookmarks = new Dictionary<string, List<double>>();
                // After this assignment the static PubDoc dictionary and customBookmarks are the
                // same object, so Remove and Add through PubDoc (OnGetRectangle,
                // buttonDelete_Click) also change customBookmarks.
                PubDoc.pubDocCustomBookmarks = customBookmarks;
            }
            catch (Exception ex)
            {
                // Any failure while reading or parsing is only logged; the finally still runs
                // ProcessSettings, so the tab shows whatever was loaded before the failure.
                PushbuttonPub.log.Err(@"Tab.BookmarksTab.LoadSettings()", null, ex);
            }
            finally
            {
                // Set everything up
                ProcessSettings();
            }

        }

        /// <summary>
        /// Saves the data for the bookmark Tab.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnOk( object sender, EventArgs e )
        {
            // Do this first, so that we can pass the tree to the PDF Options
            SaveCustomBookmarks();

            // Collects the flat string records written to the document's native data at the end.
            ArrayList arrCustomBookmarks = new ArrayList();

            try
            {
                //Save data into native hash.
                AConversionSettings oConversionSettings = m_oPlugin.GlobalConversionSettings;

                // EnableBookmarks is written as a bool, while the other options are written as "1"
                // or "0" strings; LoadSettings reads all of them back with GetBool.
                oConversionSettings.Set( "EnableBookmarks", checkBoxEnableBookmarks.Checked );
                oConversionSettings.Set( "OpenReaderWithBookmarks", checkBoxOpenReaderWithBookmarks.Checked ? "1" : "0" );
                oConversionSettings.Set( "DeprdGenerateSPPDFBookmarks", m_bDeprecatedGenerateSinglePagePDFBookmarks ? "1" : "0" );
                oConversionSettings.Set( "UseDrawingAndLayout", radioButtonUseDrawingAndLayout.Checked ? "1" : "0" );
                oConversionSettings.Set( "UseLayout", radioButtonUseLayout.Checked ? "1" : "0" );
                oConversionSettings.Set( "UseDrawingDashLayout", radioButtonUseDrawingDashLayout.Checked ? "1" : "0" );
                oConversionSettings.Set( "DeprCustFileProperties", m_bDeprecatedCustomFileProperties ? "1" : "0" );
                oConversionSettings.Set( "DeprBlockAttributes", m_bDeprecatedBlockAttributes ? "1" : "0" );
                oConversionSettings.Set( "DeprHyperlinks", m_bDeprecatedHyperlinks ? "1" : "0" );
                oConversionSettings.Set( "DeprGeneralAnnotations", m_bDeprecatedGeneralAnnotations ? "1" : "0" );
                oConversionSettings.Set( "IncludePageNumbers", checkBoxIncludePageNumbers.Checked ? "1" : "0" );
                oConversionSettings.Set( "UseDrawingOnly", radioButtonUseDrawingOnly.Checked ? "1" : "0" );
                oConversionSettings.Set( "UseDynamic", radioButtonUseDynamic.Checked ? "1" : "0" );
                // A null template is stored as an empty string.
                oConversionSettings.Set( "DyanamicText", ( m_sDyanamicText != null ) ? m_sDyanamicText : "" );
                oConversionSettings.Set( "IncludeFileExtension", checkBoxIncludeFileExtension.Checked ? "1" : "0" );
                // Update is called after all values are set, so the settings are committed
                // together.
                oConversionSettings.Update();

                // Only the four custom types are serialized, as 13 strings each, in exactly the
                // order the LoadSettings loop parses them. Generated drawing and sheet nodes are
                // rebuilt from the document and are not stored.
                foreach ( BookmarkNode node in m_oCustomBookmarks )
                {
                    if ( node.Type == BookmarkType.Hyperlink ||
                        node.Type == BookmarkType.JumpToPage ||
                        node.Type == BookmarkType.LinkToFile ||
                        node.Type == BookmarkType.SnapshotView )
                    {
                        arrCustomBookmarks.Add( node.ParentPath );
                        arrCustomBookmarks.Add( node.Title );
                        arrCustomBookmarks.Add( node.TextColor.ToString() );
                        arrCustomBookmarks.Add( node.Style.ToString() );
                        arrCustomBookmarks.Add( ( (int)node.Type ).ToString() );
                        arrCustomBookmarks.Add( node.Page.ToString() );
                        arrCustomBookmarks.Add( node.X1.ToString( PushbuttonPub.NFI ) );
                        arrCustomBookmarks.Add( node.X2.ToString( PushbuttonPub.NFI ) );
                        arrCustomBookmarks.Add( node.Y1.ToString( PushbuttonPub.NFI ) );
                        arrCustomBookmarks.Add( node.Y2.ToString( PushbuttonPub.NFI ) );
                        arrCustomBookmarks.Add( node.Layout );
                        arrCustomBookmarks.Add( node.FileName );
                        arrCustomBookmarks.Add( node.URL );
                    }
                }

                // Same title-to-corners merge as in LoadSettings. A title already present keeps
                // its earlier corners.
                foreach (BookmarkNode bNode in m_oCustomBookmarks)
                {
                    List<double> coordinates = new List<double>();
                    coordinates.Add(bNode.X1);
                    coordinates.Add(bNode.Y1);
                    coordinates.Add(bNode.X2);
                    coordinates.Add(bNode.Y2);
                    if (!customBookmarks.ContainsKey(bNode.Title))
                    {
                        customBookmarks.Add(bNode.Title, coordinates);
                    }
                }

                PubDoc.pubDocCustomBookmarks = new Dictionary<string, List<double>>();
                PubDoc.pubDocCustomBookmarks = customBookmarks;
                // The stored array holds records only, with no 11-field option prefix;
                // LoadSettings reads it from index 0 on its conversion-settings branch.
                m_oPlugin.GetActiveDoc().SetNativeData( "Bookmarks", (string[])arrCustomBookmarks.ToArray( typeof( string ) ) );
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarksTab.OnOK()", null, ex);
            }
        }

        /// <summary>
        /// Are Bookmarks enabled.
        /// </summary>
        /// <value>bool</value>
        private bool IsEnabled
        {
            get
            {
                // While a batch runs with bookmarks enabled, bookmarks are on regardless of the
                // checkbox. If the batch has them disabled, the checkbox decides as it does
                // outside a batch.
                if ( ( m_bInBatch ) && ( m_oPlugin.PushbuttonPub.Batch.BookmarksEnabled ) )
                    return true;

                return checkBoxEnableBookmarks.Checked;
            }
        }

        /// <summary>
        /// Are we including drawings and layouts
        /// </summary>
        /// <value>bool</value>
        public bool IsDrawingAndLayout
        {
            get
            {
                // Same pattern in each Is* property below: during a batch that enables bookmarks,
                // the batch's bookmark type answers; otherwise, including in a batch that disables
                // them, the tab's own control answers.
                if ( m_bInBatch )
                {
                    IBatchCommandManager oBatch = m_oPlugin.PushbuttonPub.Batch;

                    if ( oBatch.BookmarksEnabled == true )
                        return oBatch.BookmarksType == BatchBookmarksTypeEnu.DrawingAndLayout;
                }

                return radioButtonUseDrawingAndLayout.Checked;
            }
        }

        /// <summary>
        /// True when only the drawing root (named after the file) is generated and no per-sheet
        /// nodes are added.
        /// </summary>
        public bool IsDrawingOnly
        {
            get
            {
                if ( m_bInBatch )
                {
                    IBatchCommandManager oBatch = m_oPlugin.PushbuttonPub.Batch;

                    if ( oBatch.BookmarksEnabled == true )
                        return oBatch.BookmarksType == BatchBookmarksTypeEnu.Drawing;
                }

                return radioButtonUseDrawingOnly.Checked;
            }
        }

        /// <summary>
        /// Are we including just layouts
        /// </summary>
        /// <value>bool</value>
        public bool IsLayout
        {
            get
            {
                if ( m_bInBatch )
                {
                    IBatchCommandManager oBatch = m_oPlugin.PushbuttonPub.Batch;

                    if ( oBatch.BookmarksEnabled == true )
                        return oBatch.BookmarksType == BatchBookmarksTypeEnu.Layout;
                }

                return radioButtonUseLayout.Checked;
            }
        }

        /// <summary>
        /// Are we using drawing - layout
        /// </summary>
        /// <value>bool</value>
        public bool IsDrawingDashLayout
        {
            get
            {
                if ( m_bInBatch )
                {
                    IBatchCommandManager oBatch = m_oPlugin.PushbuttonPub.Batch;

                    if ( oBatch.BookmarksEnabled == true )
                        return oBatch.BookmarksType == BatchBookmarksTypeEnu.DrawingDashLayout;
                }

                return radioButtonUseDrawingDashLayout.Checked;

            }
        }

        /// <summary>
        /// True when the root node's text comes from the dynamic-text template; per-sheet nodes are
        /// not generated in this mode.
        /// </summary>
        public bool IsDynamic
        {
            get
            {
                if (m_bInBatch)
                {
                    IBatchCommandManager oBatch = m_oPlugin.PushbuttonPub.Batch;

                    if (oBatch.BookmarksEnabled == true)
                        return oBatch.BookmarksType == BatchBookmarksTypeEnu.Dynamic;
                }

                return radioButtonUseDynamic.Checked;
            }
        }

        /// <summary>
        /// Are we including page numbers in bookmarks
        /// </summary>
        /// <value>bool</value>
        public bool IsIncludePage
        {
            get
            {
                if ( m_bInBatch )
                {
                    IBatchCommandManager oBatch = m_oPlugin.PushbuttonPub.Batch;

                    // In a batch with bookmarks enabled, the page-number suffix follows the batch
                    // setting, not the checkbox.
                    if ( oBatch.BookmarksEnabled == true )
                        return oBatch.BookmarksIncludePage;
                }

                return checkBoxIncludePageNumbers.Checked;
            }
        }

        /// <summary>
        /// Decides whether GetFileName and the dynamic root keep the file extension, with the same
        /// batch precedence as the properties above.
        /// </summary>
        public bool IsIncludeExtension
        {
            get
            {
                if (m_bInBatch)
                {
                    IBatchCommandManager oBatch = m_oPlugin.PushbuttonPub.Batch;

                    if (oBatch.BookmarksEnabled == true)
                        return oBatch.BookmarksIncludeExtension;
                }

                return checkBoxIncludeFileExtension.Checked;
            }
        }

        /// <summary>
        /// The template used for the dynamic root. During a batch with bookmarks enabled it comes
        /// from the batch manager's BookmarksDyanimcText and may differ from m_sDyanamicText.
        /// </summary>
        public string DynamicText
        {
            get
            {
                if (m_bInBatch)
                {
                    IBatchCommandManager oBatch = m_oPlugin.PushbuttonPub.Batch;

                    if (oBatch.BookmarksEnabled == true)
                        return oBatch.BookmarksDyanimcText;
                }

                return m_sDyanamicText;
            }
        }

        /// <summary>
        /// Adds a node to a fake treeview that holds all the information until we get an OnSave Notify event, since we do not
        /// have access to the PubDoc beforehand.
        /// </summary>
        /// <param name="pNode">BookmarkNode</param>
        private void AddToGrassyKnoll( BookmarkNode pNode )
        {
            // Requires treeViewGrassyKnoll, which OnAddPage creates on the first page of a save. A
            // TreeNode can belong to only one tree, so each node should be passed here only once.
            treeViewGrassyKnoll.Nodes.Add( pNode );
        }

        /// <summary>
        /// Called when a sheet is added to the document.
        /// </summary>
        /// <param name="pPubDoc">Current document</param>
        /// <param name="pSheetName">Name of sheet</param>
        /// <param name="pSilent">Overwrite</param>
        /// <param name="prefixSheets"></param>
        public override void OnAddPage( PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets = null)
        {
            // Runs once for each page written to the PDF. It records the page number under the key
            // document name plus sheet name, and builds the generated bookmark nodes for that page
            // in the hidden tree or under the current drawing root.
            try
            {
                string strLayoutName = null;
                string strPageNumber = null;

                // When bookmarks are off, nothing is recorded and m_iPageCounter does not advance.
                if ( IsEnabled == false ) return;

                // First page after OnSaveAsBegin: reload settings, remember the document, start a
                // new hidden tree and page map, reset numbering to 1, and create the root for the
                // chosen mode.
                if ( m_bInitPage )
                {
                    LoadSettings();
                    m_sCachedName = m_oPlugin.GetActiveDoc().Name;
                    treeViewGrassyKnoll = new TreeView();

                    m_oPageHash.Clear();
                    m_iPageCounter = 1;
                    if ( IsDrawingAndLayout || IsDrawingOnly )
                    {
                        // The drawing root is tied to the current counter, which is 1 here, so
                        // clicking it goes to the first page.
                        m_oRootNode = new BookmarkNode( GetFileName(), BookmarkType.DrawingRoot, m_iPageCounter );

                    }
                    else if (IsDynamic)
                    {
                        // The dynamic root's text is evaluated against the document being saved,
                        // not the template shown in the preview.
                        CreateDyanimcRootNode(pPubDoc);
                    }
                    else
                    {
                        // Layout and drawing-dash-layout modes have no root; their page nodes go
                        // straight to the top level of the hidden tree.
                        m_oRootNode = null;
                    }

                    m_bInitPage = false;
                }

                if (m_oPlugin.GetActiveDoc().Name == m_sCachedName)
                {
                    // Counts the pages of the same document, starting from -1 so the first page
                    // yields index 0 for the Views lookup below. On the page where the document
                    // changes, the count starts again at index 0 for the new document.
                    m_iSheetCount++;
                }
                else
                {
                    m_iSheetCount = 0;
                }

                if ( !m_bInBatch )
                {
                    //before we get the name of the sheet, if we are saving out only a specific set of sheets in the PDF pages tab, we need to make sure
                    //we get the right sheet name
                    int mode = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");

                    // With WhatToPlot 2, the sheet name comes from the "Views" list at
                    // m_iSheetCount. For example, with Views = [A, B, C], the third page of one
                    // document has m_iSheetCount 2 and becomes "C".
                    if (mode == 2)
                    {
                        pSheetName = ((List<string>)(m_oPlugin.GetActiveDoc().PageSetup.Get("Views")))[m_iSheetCount];
                    }
                }

                // The key is the document name and sheet name joined with no separator, for
                // example "Plan1" + "Sheet2" gives "Plan1Sheet2" mapped to the current page. Only
                // the first page with a given key is kept. AddCustomBookmarks builds custom Layout
                // values in the same form, so TraverseGrassyKnollBookmarkTree can look them up.
                if ( !m_oPageHash.ContainsKey( m_oPlugin.GetActiveDoc().Name + pSheetName ) )
                    m_oPageHash.Add( m_oPlugin.GetActiveDoc().Name + pSheetName, m_iPageCounter );

                // The active document changed mid-save. First, the previous document's
                // drawing-level custom bookmarks (those whose ParentPath is the cached name) are
                // attached and its root is moved into the hidden tree; then a root is started for
                // the new document.
                if (m_oPlugin.GetActiveDoc().Name != m_sCachedName)
                {
                    //since everything is saved using the fullpath, this shouldn't happen... but just in case...
                    if (m_oRootNode != null)
                    {
                        //we have to set up the custom bookmark nodes manually, as we cannot rely on the below routine to do that
                        AddCustomBookmarks(m_oRootNode.Nodes, m_sCachedName);
                        AddToGrassyKnoll(m_oRootNode);
                        m_oRootNode = null;
                    }
                    else
                    {
                        AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sCachedName);
                    }

                    // The new root points at the current counter, the new document's first page.
                    // For example, if the previous document used pages 1 to 3, the new root links
                    // to page 4.
                    if (IsDrawingAndLayout || IsDrawingOnly)
                    {
                        m_oRootNode = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot, m_iPageCounter);
                    }
                    else if (IsDynamic)
                    {
                        CreateDyanimcRootNode(pPubDoc);
                    }

                    // Updated before the page node below is built, so its custom bookmarks are
                    // matched against the new document's name.
                    m_sCachedName = m_oPlugin.GetActiveDoc().Name;
                }

                // The suffix uses the running counter across all documents, for example ", Page
                // 4". The preview in GenerateBookmarkTree instead numbers by sheet position from
                // 1.
                if ( IsIncludePage == true )
                    strPageNumber = ", Page " + m_iPageCounter;
                else
                    strPageNumber = "";

                // Drawing-and-layout and layout produce the same text and differ only in where the
                // node is placed. Drawing-dash-layout gives "File-Sheet" plus the suffix. In
                // drawing-only and dynamic modes strLayoutName stays null, but no page node is
                // built in those modes.
                if ( IsDrawingAndLayout == true )
                {
                    strLayoutName = pSheetName + strPageNumber;
                }
                else if ( IsLayout == true )
                {
                    strLayoutName = pSheetName + strPageNumber;
                }
                else if ( IsDrawingDashLayout == true )
                {
                    strLayoutName = GetFileName() + "-" + pSheetName + strPageNumber;
                }

                if ( !IsDrawingOnly )
                {
                    if (!IsDynamic)
                    {
                        BookmarkNode oNode = new BookmarkNode(strLayoutName, BookmarkType.Layout, m_iPageCounter);
                        // Custom bookmarks whose ParentPath equals document name plus sheet name
                        // (the BookmarkName key set in GenerateBookmarkTree and
                        // SaveCustomBookmarks) go under this page node.
                        AddCustomBookmarks(oNode.Nodes, m_sCachedName + pSheetName);

                        if ( IsDrawingAndLayout == true )
                        {
                            // Under drawing-and-layout a root always exists at this point, because
                            // one is created on the first page and on every document switch.
                            m_oRootNode.Nodes.Add( oNode );
                        }
                        else
                        {
                            AddToGrassyKnoll( oNode );
                        }
                    }
                }

                // Reached only when nothing above threw, so a page that failed does not consume a
                // page number.
                m_iPageCounter++;  // add one to the page counter

            }
            catch ( Exception ex )
            {
                // A failure is logged and that page gets no bookmark; the save itself continues.
                PushbuttonPub.log.Err(@"Mirilix.Tab.BookmarksTab.OnAddPage",null, ex);
            }
        }

        private string GetFileName()
        {
            // The name comes from the document's full path, for example "C:\work\plan1.ext" gives
            // "plan1.ext" with the extension or "plan1" without it.
            if ( IsIncludeExtension == true )
                return Path.GetFileName( m_oPlugin.GetActiveDoc().FullName );
            else
                return Path.GetFileNameWithoutExtension( m_oPlugin.GetActiveDoc().FullName );
        }

        private void CreateDyanimcRootNode(PubDoc pPubDoc)
        {
            string fullName = m_oPlugin.GetActiveDoc().FullName;
            string docName;
            // With the extension excluded, the document's Name property is used directly instead
            // of being stripped from the path.
            if (IsIncludeExtension == true)
                docName = Path.GetFileName(fullName);
            else
                docName = m_oPlugin.GetActiveDoc().Name;
            // The absolute form of the full file path is what is passed as the directory argument.
            string directory = Path.GetFullPath(fullName);

            try
            {
                // The document's custom fields are loaded into the translator's static state
                // before translating. The finally clears them even if Translate throws, so they do
                // not carry over to another document.
                DynamicTextTranslater.SetCustomFields(pPubDoc.GetCustomInfo());

                var evaluatedDynamicString = DynamicTextTranslater.Translate(DynamicText, docName, directory);

                // The dynamic root links to the current page counter, in the same way as the
                // drawing root.
                m_oRootNode = new BookmarkNode(evaluatedDynamicString, BookmarkType.DrawingRoot, m_iPageCounter);
            }
            finally
            {
                DynamicTextTranslater.ClearCustomFields();
            }
        }
        /// <summary>
        /// Adds Custom Bookmarks that are stored in the array list and adds them to a specific node within the tree view.
        /// </summary>
        /// <param name="tnc"></param>
        /// <param name="Key"></param>
        public void AddCustomBookmarks( TreeNodeCollection tnc, string Key )
        {
            // Every custom bookmark whose ParentPath equals Key exactly is attached. Key is the
            // document name for drawing-level bookmarks, or document name plus sheet name for
            // page-level ones.
            foreach ( BookmarkNode node in m_oCustomBookmarks )
            {
                if (node.ParentPath == Key)
                {
                    // The Layout prefix and coordinate translation below are applied to the object
                    // returned by Clone, and that object is what gets attached.
                    BookmarkNode bNode = (BookmarkNode)node.Clone();
                    // Prefixing the document name makes Layout match the m_oPageHash keys. For
                    // example, Layout "Sheet2" in document "Plan1" becomes "Plan1Sheet2", which
                    // TraverseGrassyKnollBookmarkTree uses to look up the page.
                    bNode.Layout = m_oPlugin.GetActiveDoc().Name + bNode.Layout;

                    // Only snapshot views carry a region. Each corner is first scaled back by the
                    // factor OnGetRectangle divided by, then passed through the document's
                    // TranslateCoordinates to obtain the coordinates written to the PDF.
                    if (bNode.Type == BookmarkType.SnapshotView)
                    {
                        double lastsnapYdcssys, lastsnapXdcssys, secondpntYdcssys, secondpntXdcssys;
                        double sn1X1 = bNode.X1;
                        double sn1Y1 = bNode.Y1;
                        double sn2X2 = bNode.X2;
                        double sn2Y2 = bNode.Y2;

                        if (m_oPlugin.DefaultUnit() == "m")
                        {
                            sn1X1 *= 2834.6456879999996;
                            sn1Y1 *= 2834.6456879999996;
                            sn2X2 *= 2834.6456879999996;
                            sn2Y2 *= 2834.6456879999996;
                        }

                        m_oPlugin.GetActiveDoc().TranslateCoordinates(sn1X1, sn1Y1, out lastsnapXdcssys, out lastsnapYdcssys);
                        m_oPlugin.GetActiveDoc().TranslateCoordinates(sn2X2, sn2Y2, out secondpntXdcssys, out secondpntYdcssys);
                        bNode.X1 = lastsnapXdcssys;
                        bNode.Y1 = lastsnapYdcssys;
                        bNode.X2 = secondpntXdcssys;
                        bNode.Y2 = secondpntYdcssys;
                    }

                    tnc.Add(bNode);
                }
            }

        }

        /// <summary>
        /// Called when a batch has been started.
        /// </summary>
        public override void OnBatchBegin()
        {
            // From now on the Is* properties and DynamicText prefer the batch manager's settings.
            m_bInBatch = true;
        }

        /// <summary>
        /// Called when a batch has finished.
        /// </summary>
        public override void OnBatchEnd()
        {
            m_bInBatch = false;
        }

        /// <summary>
        /// Called when document is beginning save
        /// </summary>
        /// <param name="pFileName">File Name</param>
        public override void OnSaveAsBegin( string pFileName )
        {
            // Makes the next OnAddPage do the first-page setup. -1 makes that page's increment
            // give sheet index 0.
            m_bInitPage = true;
            m_iSheetCount = -1;
        }

        /// <summary>
        /// Called when document save is finished.
        /// </summary>
        /// <param name="pFileName">File Name</param>
        public override void OnSaveAsEnd( string pFileName )
        {
            // Clearing the name means the next save cannot match a document left over from this
            // one.
            m_sCachedName = null;
        }

        /// <summary>
        /// Saves out bookmarks, now that it has access to the SDK
        /// </summary>
        /// <param name="pPubDoc">Current document</param>
        public override void OnSaveAsNotify( PubDoc pPubDoc )
        {
            // When bookmarks are disabled, nothing is written, even if OnAddPage ran earlier.
            if ( !IsEnabled ) return;

            // Finishes the last document in the same way as a document switch in OnAddPage: attach
            // its drawing-level custom bookmarks, then move the root into the hidden tree. With no
            // root, they are attached at the top level instead.
            if ( m_oRootNode != null )
            {
                //We now need to add in the custom bookmarks before anything else happens
                AddCustomBookmarks( m_oRootNode.Nodes, m_sCachedName );
                AddToGrassyKnoll( m_oRootNode );
            }
            else
            {
                AddCustomBookmarks( treeViewGrassyKnoll.Nodes, m_sCachedName );
            }

            //We also need to set the docview key here, since we have access to the PDF document
            if ( checkBoxOpenReaderWithBookmarks.Checked )
                pPubDoc.SetDocView( "PageMode", "/UseOutlines" );

            // Each top-level node is written recursively, so nested custom bookmarks are written
            // after their generated parents.
            foreach ( BookmarkNode gNode in treeViewGrassyKnoll.Nodes )
            {
                TraverseGrassyKnollBookmarkTree( gNode, pPubDoc );
            }
        }

        private void TraverseGrassyKnollBookmarkTree( BookmarkNode bn, PubDoc pPubDoc )
        {
            //go through Snapshot and JumpToPage nodes and figure out the page number it belongs to
            if ( bn.Type == BookmarkType.SnapshotView || bn.Type == BookmarkType.JumpToPage )
            {
                // Page targets are resolved from the document-plus-sheet key; if the key was never
                // recorded, the node keeps its stored page.
                if ( m_oPageHash.ContainsKey( bn.Layout ) )
                    bn.Page = (int)m_oPageHash[ bn.Layout ];
            }

            // When processed points are available, a snapshot view's corners are replaced by the
            // matching entry before writing.
            if ( ( bn.Type == BookmarkType.SnapshotView ) && ( PubDoc.custBookmarksProcessedPoints != null ) )
            {
                SetSnapshotViewCoordinates( ref bn, pPubDoc );
            }

            // Each node is passed to AddBookmark before its children are visited, so a parent is
            // always handled before its children.
            bn.AddBookmark( pPubDoc, bn.X1, bn.Y1, bn.X2, bn.Y2 );

            if ( bn.GetNodeCount( false ) > 0 )
            {
                foreach ( BookmarkNode node in bn.Nodes )
                {
                    TraverseGrassyKnollBookmarkTree( node, pPubDoc );
                }
            }
        }

        private void SetSnapshotViewCoordinates( ref BookmarkNode bn, PubDoc pubDoc )
        {
            // Matches entries by bookmark title; if several entries share a title, the last one
            // processed wins. Each value needs at least four numbers, in the order X1, Y1, X2, Y2.
            foreach ( KeyValuePair<string, List<double>> processedBookmarks in PubDoc.custBookmarksProcessedPoints )
            {
                if ( processedBookmarks.Key == bn.Title )
                {
                    bn.X1 = processedBookmarks.Value[ 0 ];
                    bn.Y1 = processedBookmarks.Value[ 1 ];
                    bn.X2 = processedBookmarks.Value[ 2 ];
                    bn.Y2 = processedBookmarks.Value[ 3 ];
                }
            }
        }

        /// <summary>
        /// Overall Function, that processes the mass amount of settings that affect the tab.
        /// </summary>
        private void ProcessSettings()
        {
            // The reader option and the whole structure group follow the master checkbox.
            checkBoxOpenReaderWithBookmarks.Enabled = checkBoxEnableBookmarks.Checked;
            groupBoxBookmarkStructure.Enabled = checkBoxEnableBookmarks.Checked;

            // If no structure option is selected, drawing-and-layout is used. Setting it checked
            // raises its CheckedChanged, but that handler only rebuilds when a button is
            // unchecked, so the rebuild happens once, on the next line.
            if ( !radioButtonUseDrawingAndLayout.Checked && !radioButtonUseDrawingDashLayout.Checked &&
                    !radioButtonUseLayout.Checked && !radioButtonUseDrawingOnly.Checked && !radioButtonUseDynamic.Checked)
            {
                radioButtonUseDrawingAndLayout.Checked = true;
            }

            GenerateBookmarkTree();
        }

        /// <summary>
        /// Generates the bookmark tree, by taking into account the  user's selection on the Page tab.
        /// </summary>
        private void GenerateBookmarkTree()
        {
            // The preview is rebuilt from scratch on every call. Custom nodes are taken from
            // m_oCustomBookmarks, so edits in the tree must be saved with SaveCustomBookmarks
            // first or they are lost here.
            treeViewStructure.Nodes.Clear();

            // WhatToPlot picks the sheets: 0 gives the current sheet, 1, 3 and 4 give all sheets,
            // 2 gives the "Views" list. Any other value leaves the list empty, so no page nodes
            // are generated.
            int intWhatToPlot = m_oPlugin.GlobalConversionSettings.GetInt( "WhatToPlot" );
            bool blnIncludeLayoutModel = m_oPlugin.GlobalConversionSettings.GetBool( "IncludeModel" );

            string[] strSheets = new string[0];

            if ( intWhatToPlot == 0 )
            {
                // Current layout
                strSheets = new string[ 1 ];
                strSheets[ 0 ] = m_oPlugin.GetActiveDoc().CurrentSheetName;
            }
            else if ( intWhatToPlot == 1 || intWhatToPlot == 3 || intWhatToPlot == 4 )
            {
                // All layouts - including Model
                if ( blnIncludeLayoutModel )
                {
                    int intCount = m_oPlugin.GetActiveDoc().SheetCount;
                    strSheets = new string[ intCount ];

                    for ( int i = 0; i < intCount; i++ )
                    {
                        strSheets[ i ] = m_oPlugin.GetActiveDoc().GetSheetName( i );
                    }

                }
                else
                {
                    // All layouts - excluding Model
                    int intCount = m_oPlugin.GetActiveDoc().SheetCount;
                    // Excluding sheet index 0: with 4 sheets the array holds 3 names, sheets 1 to
                    // 3 stored at indexes 0 to 2.
                    strSheets = new string[ intCount - 1 ];

                    for ( int i = 1; i < intCount; i++ )
                    {
                        strSheets[ i - 1 ] = m_oPlugin.GetActiveDoc().GetSheetName( i );
                    }
                }
            }
            else if ( intWhatToPlot == 2 )
            {
                // Selected layouts
                List<string> views = (List<string>)m_oPlugin.GetActiveDoc().PageSetup.Get( "Views" );
                strSheets = views.ToArray();
            }
            if ( IsDrawingAndLayout == true )
            {
                // Drawing-and-layout: a root named after the file, with one page node per sheet
                // beneath it.
                BookmarkNode root = new BookmarkNode( GetFileName(), BookmarkType.DrawingRoot, 0 );
                root.Expand();

                for ( int i = 0; i < strSheets.Length; i++ )
                {
                    string LayoutName = strSheets[ i ];
                    string PageNumbers = "";

                    // Preview numbering follows sheet position, for example the third sheet shows
                    // ", Page 3"; the real numbers are assigned in OnAddPage.
                    if ( checkBoxIncludePageNumbers.Checked == true )
                        PageNumbers = ", Page " + (i + 1);

                    BookmarkNode node = new BookmarkNode( LayoutName + PageNumbers, BookmarkType.Layout, 0 );
                    //setting the bookmark name (which is only used in this function is to set up 
                    //custom bookmark points
                    node.BookmarkName = m_oPlugin.GetActiveDoc().Name + strSheets[i];

                    root.Nodes.Add( node );
                }

                // Drawing-level custom bookmarks (ParentPath equal to the document name) go under
                // the root after the page nodes. The stored node objects themselves are inserted,
                // which is what lets SaveCustomBookmarks update them in place.
                foreach ( BookmarkNode node in m_oCustomBookmarks )
                {
                    if ( node.ParentPath == m_oPlugin.GetActiveDoc().Name )
                        root.Nodes.Add( node );
                }

                treeViewStructure.Nodes.Add( root );
            }
            else if ( IsLayout == true )
            {
                // Layout mode has no root: page nodes and drawing-level custom bookmarks are both
                // placed at the top level.
                for ( int i = 0; i < strSheets.Length; i++ )
                {
                    string LayoutName = strSheets[ i ];
                    string PageNumbers = "";

                    if ( checkBoxIncludePageNumbers.Checked == true )
                        PageNumbers = ", Page " + (i+1);

                    BookmarkNode node = new BookmarkNode( LayoutName + PageNumbers, BookmarkType.Layout, 0 );
                    //setting the bookmark name (which is only used in this function is to set up 
                    //custom bookmark points
                    node.BookmarkName = m_oPlugin.GetActiveDoc().Name + strSheets[i];

                    treeViewStructure.Nodes.Add( node );
                }

                foreach ( BookmarkNode node in m_oCustomBookmarks )
                {
                    if ( node.ParentPath == m_oPlugin.GetActiveDoc().Name )
                        treeViewStructure.Nodes.Add( node );
                }
            }
            else if ( IsDrawingDashLayout == true )
            {
                for ( int i = 0; i < strSheets.Length; i++ )
                {
                    string DrawingName = GetFileName();
                    string DashName = "-";
                    string LayoutName = strSheets[ i ];
                    string PageNumbers = "";

                    if ( checkBoxIncludePageNumbers.Checked == true )
                        PageNumbers = ", Page " +(i + 1);

                    // Names take the form "File-Sheet" plus the optional suffix, and these nodes
                    // are typed DrawingLayout rather than Layout.
                    BookmarkNode node = new BookmarkNode( DrawingName + DashName + LayoutName + PageNumbers, BookmarkType.DrawingLayout, 0 );
                    //setting the bookmark name (which is only used in this function is to set up 
                    //custom bookmark points
                    node.BookmarkName = m_oPlugin.GetActiveDoc().Name + strSheets[i];

                    treeViewStructure.Nodes.Add( node );
                }

                foreach ( BookmarkNode node in m_oCustomBookmarks )
                {
                    if ( node.ParentPath == m_oPlugin.GetActiveDoc().Name )
                        treeViewStructure.Nodes.Add( node );
                }
            }
            else if (IsDrawingOnly)
            {

                // Drawing-only mode shows just the file-named root, with the drawing-level custom
                // bookmarks under it.
                BookmarkNode root = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot, 0);

                foreach (BookmarkNode node in m_oCustomBookmarks)
                {
                    if (node.ParentPath == m_oPlugin.GetActiveDoc().Name)
                        root.Nodes.Add(node);
                }

                treeViewStructure.Nodes.Add(root);
            }
            else if (IsDynamic)
            {
                // The default template is stored in the field itself, so OnOk persists it even if
                // the user never edits it.
                if (m_sDyanamicText == null)
                    m_sDyanamicText = "&[File]";

                {
                    // The preview shows the template text as written; it is evaluated only at save
                    // time in CreateDyanimcRootNode.
                    BookmarkNode root = new BookmarkNode(m_sDyanamicText, BookmarkType.DrawingRoot, 0);

                    foreach (BookmarkNode node in m_oCustomBookmarks)
                    {
                        if (node.ParentPath == m_oPlugin.GetActiveDoc().Name)
                            root.Nodes.Add(node);
                    }

                    treeViewStructure.Nodes.Add(root);
                }
            }

            //Do we have any nodes in the custom bookmarks that aren't currently represented in the TreeView - mostly if 
            //they are bound to blocks, then these nodes will be named oddly
            foreach (BookmarkNode bn in treeViewStructure.Nodes)
            {
                TraverseGeneratingTree(bn);
            }

            // Fully expanded so custom bookmarks under any node are visible.
            treeViewStructure.ExpandAll();

            //this is to set up the default state of the buttons and combobox
            if ( treeViewStructure.SelectedNode == null )
            {
                // With no selection after a rebuild, the custom-bookmark controls return to their
                // disabled defaults.
                comboBoxSelectType.Text = Convert.ToString(CoreLoc.Translated.ComboBoxSelectTypeItems3);
                comboBoxSelectType.Enabled = false;
                buttonAdd.Enabled = false;
                buttonEdit.Enabled = false;
                buttonDelete.Enabled = false;
            }
        }

        private void TraverseGeneratingTree( BookmarkNode bn )
        {
            // Attaches every custom bookmark whose ParentPath equals this node's BookmarkName,
            // then recurses into all children, including the ones just attached.
            foreach ( BookmarkNode node in m_oCustomBookmarks )
            {
                if ( node.ParentPath == bn.BookmarkName )
                {
                    bn.Nodes.Add( node );
                }
            }

            if ( bn.GetNodeCount( false ) > 0 )
            {
                foreach ( BookmarkNode node in bn.Nodes )
                {
                    TraverseGeneratingTree( node );
                }
            }
        }

        private void SaveCustomBookmarks()
        {
            // Walks the whole preview tree so each custom node's ParentPath reflects where it now
            // sits and new nodes join m_oCustomBookmarks.
            foreach ( BookmarkNode bn in treeViewStructure.Nodes )
            {
                TraverseSaveBookmarkTree( bn );
            }
        }

        private void TraverseSaveBookmarkTree( BookmarkNode bn )
        {
            if ( bn.Type == BookmarkType.Hyperlink ||
                    bn.Type == BookmarkType.JumpToPage ||
                    bn.Type == BookmarkType.LinkToFile ||
                    bn.Type == BookmarkType.SnapshotView )
            {

                // A custom node under a drawing root gets the document name as its parent path.
                // Under any other node it gets that node's BookmarkName (document plus sheet for
                // page nodes). A top-level node also gets the document name.
                if ( bn.Parent != null )
                {
                    if ( bn.Parent.GetType() == typeof( BookmarkNode ) )
                    {
                        if ( ( bn.Parent as BookmarkNode ).Type == BookmarkType.DrawingRoot )
                            bn.ParentPath = m_oPlugin.GetActiveDoc().Name;
                        else
                            bn.ParentPath = ( bn.Parent as BookmarkNode ).BookmarkName;
                    }
                }
                else
                {
                    bn.ParentPath = m_oPlugin.GetActiveDoc().Name;
                }

                // Nodes that are already in the list are only updated in place; nodes created
                // through Add or Edit are appended here.
                if ( !m_oCustomBookmarks.Contains( bn ) )
                    m_oCustomBookmarks.Add( bn );
            }

            if ( bn.GetNodeCount( false ) > 0 )
            {
                foreach ( BookmarkNode node in bn.Nodes )
                {
                    TraverseSaveBookmarkTree( node );
                }
            }
        }

        /// <summary>
        /// This method creates the dialog box that allows the user to input data for the manually added/edited bookmark nodes.
        /// </summary>
        /// <returns></returns>
        private DialogResult ShowCustomBookmark()
        {
            DialogResult result;
            // Builds the same sheet list as GenerateBookmarkTree, so the dialog offers the sheets
            // that will be in the PDF.
            int mode = m_oPlugin.GlobalConversionSettings.GetInt( "WhatToPlot" );
            bool blnIncludeLayoutModel = m_oPlugin.GlobalConversionSettings.GetBool( "IncludeModel" );

            string[] sheets = null;

            if ( mode == 0 )
            {
                // Current layout
                sheets = new string[ 1 ];
                sheets[ 0 ] = m_oPlugin.GetActiveDoc().CurrentSheetName;
            }
            else if ( mode == 1 || mode == 3 || mode == 4 )
            {
                // All layouts - including Model
                if ( blnIncludeLayoutModel )
                {
                    int count = m_oPlugin.GetActiveDoc().SheetCount;
                    sheets = new string[ count ];

                    for ( int i = 0; i < count; i++ )
                    {
                        sheets[ i ] = m_oPlugin.GetActiveDoc().GetSheetName( i );
                    }
                }
                else
                {
                    // All layouts - excluding Model
                    int count = m_oPlugin.GetActiveDoc().SheetCount;
                    // Same exclusion of sheet index 0 as in GenerateBookmarkTree.
                    sheets = new string[ count - 1 ];

                    for ( int i = 1; i < count; i++ )
                    {
                        sheets[ i - 1 ] = m_oPlugin.GetActiveDoc().GetSheetName( i );
                    }
                }
            }
            else if ( mode == 2 ) // Selected layouts
            {
                List<string> views = (List<string>)m_oPlugin.GetActiveDoc().PageSetup.Get( "Views" );
                sheets = views.ToArray();
            }

            List<string> SheetList = new List<string>( sheets );
            // The dialog starts from the temporary bookmark and gets the sheet list and the
            // current sheet, which it can offer as a default.
            CustomBookmark cb = new CustomBookmark( m_oTempBookmark, m_oPlugin, SheetList, m_oPlugin.GetActiveDoc().CurrentSheetName, m_oUnits );

            // Show dialog
            result = cb.ShowDialog( this );
            // OK and Retry both copy the dialog's bookmark back and save its type, color and style
            // as defaults for the next Add; Cancel leaves everything unchanged.
            if ( result != DialogResult.Cancel )
            {
                m_oTempBookmark = cb.Bookmark;

                // Save results in registry for default usage
                SaveBookmarkDefaults();
            }

            return result;
        }

        private void LoadBookmarkDefaults()
        {

            try
            {
                // Registry defaults: type is stored as its integer value with "7" as the fallback,
                // color as an ARGB integer defaulting to black, and style 0. A value that is not
                // an integer throws; the catch logs it, and the fields after it keep their
                // previous values.
                m_oTempBookmark.Type = (BookmarkType)int.Parse( GetSetting( "Type", "7" ) );
                m_oTempBookmark.TextColor = int.Parse(GetSetting("Color", Color.Black.ToArgb().ToString()));
                m_oTempBookmark.Style = int.Parse( GetSetting( "Style", "0" ) );
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.LoadBookmarkDefaults()",null, ex);
            }
        }

        private void SaveBookmarkDefaults()
        {
            try
            {
                // Written as plain integer strings so that LoadBookmarkDefaults can int.Parse them
                // back.
                SetSetting( "Type", ( (int)m_oTempBookmark.Type ).ToString() );
                SetSetting( "Color", m_oTempBookmark.TextColor.ToString() );
                SetSetting( "Style", m_oTempBookmark.Style.ToString() );
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.SaveBookmarkDefaults()",null, ex);
            }

        }

        /// <summary>
        /// Reads a bookmark default from the registry, below the plugin's registry path
        /// </summary>
        /// <param name="pKey">string</param>
        /// <param name="pDefault">string</param>
        /// <returns></returns>
        private string GetSetting( string pKey, string pDefault )
        {
            string strReturn = "";
            IBBRegistryKey objRegistrykey;
            string strRegPath = m_oPlugin.GlobalConversionSettings.GetString( "BrewRegPath" );

            // The key is the per-user path from the "BrewRegPath" conversion setting with
            // "\Bookmarks" appended, shared with SetSetting.
            objRegistrykey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey( strRegPath + "\\Bookmarks" );

            if ( objRegistrykey != null )
            {
                object objValue = objRegistrykey.GetValue( pKey, pDefault );
                // A null value falls back to pDefault. Any other value is cast to string, so a
                // non-string registry value throws here.
                strReturn = ( objValue == null ) ? pDefault : (string)objValue;
                objRegistrykey.Close();
                return strReturn;
            }

            return pDefault;
        }

        /// <summary>
        /// Writes a bookmark default to the registry, below the plugin's registry path
        /// </summary>
        /// <param name="pKey">string</param>
        /// <param name="pValue">string</param>
        private void SetSetting( string pKey, string pValue )
        {
            IBBRegistryKey objRegistrykey;
            string strRegPath = m_oPlugin.GlobalConversionSettings.GetString( "BrewRegPath" );

            objRegistrykey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey( strRegPath + "\\Bookmarks" );

            if ( objRegistrykey != null )
            {
                // Nothing is written if the key could not be obtained.
                objRegistrykey.SetValue( pKey, pValue );
                objRegistrykey.Close();
            }
        }

        #region User Events
        /// <summary>
        /// Turns on and off bookmarks since they are user generated now
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void checkBoxEnableBookmarks_CheckedChanged( object sender, EventArgs e )
        {
            // Tree edits are saved into m_oCustomBookmarks before ProcessSettings rebuilds the
            // tree, otherwise custom nodes added since the last save would disappear.
            SaveCustomBookmarks();
            ProcessSettings();
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void radioButtonDrawingName_CheckedChanged( object sender, EventArgs e )
        {
            // The handler acts only when this button loses its check. A switch between two buttons
            // in the group raises CheckedChanged on both, so acting on only one of them keeps it
            // to a single save and rebuild per switch.
            if ( !radioButtonUseDrawingAndLayout.Checked )
            {
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void radioButtonUseLayoutName_CheckedChanged( object sender, EventArgs e )
        {
            if ( !radioButtonUseLayout.Checked )
            {
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void radioButtonUseDrawingLayoutName_CheckedChanged( object sender, EventArgs e )
        {
            if ( !radioButtonUseDrawingDashLayout.Checked )
            {
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }

        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void radioButtonUseDrawingNameOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonUseDrawingOnly.Checked)
            {
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void radioButtonUseDynamic_CheckedChanged(object sender, EventArgs e)
        {

            // The template editor is usable only while the dynamic option is selected.
            this.buttonEditDynamic.Enabled = radioButtonUseDynamic.Checked;

            if (!radioButtonUseDynamic.Checked)
            {
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        /// <summary>
        /// A null or empty template leaves the form's own initial text. Only OK stores the new
        /// template and rebuilds the preview; the using statement disposes the form either way.
        /// </summary>
        private void buttonEditDynamic_Click(object sender, EventArgs e)
        {
            using FormDynamicText fdt = new FormDynamicText();

            if (!string.IsNullOrEmpty(m_sDyanamicText))
                fdt.DynamicText = m_sDyanamicText;

            fdt.OnHelp += new FormDynamicText.DynamicTextHandler(fdt_OnHelp);
            fdt.Multiline = false;

            if (fdt.ShowDialog(this) == DialogResult.OK)
            {
                m_sDyanamicText = fdt.DynamicText;
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        void fdt_OnHelp()
        {
            // Opens the help topic for dynamic text, which is separate from the tab's own
            // HelpContextID of 490.
            PushbuttonPub.ShowHelp(this, 491);
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void checkBoxIncludePageNumbers_CheckedChanged( object sender, EventArgs e )
        {
            // Rebuilds so the preview labels gain or lose the ", Page n" suffix, saving tree edits
            // first.
            SaveCustomBookmarks();
            GenerateBookmarkTree();
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void checkBoxIncludeFileExtension_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds so the file-named nodes gain or lose the extension, saving tree edits
            // first.
            SaveCustomBookmarks();
            GenerateBookmarkTree();
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void buttonAdd_Click( object sender, EventArgs e )
        {
            // Starts a new bookmark from the registry defaults. The combo index then overrides the
            // type; an index outside 0 to 3 keeps the default type.
            m_bModify = false;
            m_oTempBookmark = new BookmarkNode();
            LoadBookmarkDefaults();

            switch ( comboBoxSelectType.SelectedIndex )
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

            switch ( result )
            {
                case DialogResult.OK:
                    // The new node goes under the selected node, which AfterSelect allows only for
                    // generated drawing or sheet nodes. It joins m_oCustomBookmarks at the next
                    // SaveCustomBookmarks, through OnOk or any rebuild.
                    BookmarkNode root = (BookmarkNode)treeViewStructure.SelectedNode;
                    root.Nodes.Add( m_oTempBookmark );
                    root.Expand();
                    break;

                case DialogResult.Retry:
                    // Retry hands control to the rectangle pick; the add then finishes in
                    // OnGetRectangle.
                    GetRectangle();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Makes sure we update the combobox, button states for what is available based on the selection.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void treeViewStructure_AfterSelect( object sender, TreeViewEventArgs e )
        {
            BookmarkNode node = ( treeViewStructure.SelectedNode ) as BookmarkNode;

            // GetNodeCount(true) counts every node in the tree, so Add stays off while the tree
            // is empty. Custom bookmarks can be added only under generated drawing or
            // sheet nodes.
            if ( ( treeViewStructure.GetNodeCount( true ) > 0 ) &&
                    ( node.Type == BookmarkType.Layout ||
                      node.Type == BookmarkType.DrawingRoot ||
                      node.Type == BookmarkType.DrawingLayout ) )
            {
                buttonAdd.Enabled = true;
                comboBoxSelectType.Enabled = true;
            }
            else
            {
                buttonAdd.Enabled = false;
                comboBoxSelectType.Enabled = false;
            }

            // Edit and Delete apply only to custom nodes. The combo shows the node's type and is
            // locked; JumpToPage falls to the default case, which shows the same fourth item as
            // the neutral state.
            if ( node.Type == BookmarkType.Hyperlink ||
                    node.Type == BookmarkType.JumpToPage ||
                    node.Type == BookmarkType.LinkToFile ||
                    node.Type == BookmarkType.SnapshotView )
            {
                buttonEdit.Enabled = true;
                buttonDelete.Enabled = true;

                switch ( node.Type )
                {
                    case BookmarkType.SnapshotView:
                        comboBoxSelectType.Text = Convert.ToString(CoreLoc.Translated.ComboBoxSelectTypeItems);
                        break;
                    case BookmarkType.Hyperlink:
                        comboBoxSelectType.Text = Convert.ToString(CoreLoc.Translated.ComboBoxSelectTypeItems2);
                        break;
                    case BookmarkType.LinkToFile:
                        comboBoxSelectType.Text = Convert.ToString(CoreLoc.Translated.ComboBoxSelectTypeItems1);
                        break;
                    default:
                        comboBoxSelectType.Text = Convert.ToString(CoreLoc.Translated.ComboBoxSelectTypeItems3);
                        break;
                }

                comboBoxSelectType.Enabled = false;
            }
            else
            {
                // For generated nodes, the combo returns to the neutral item while Add stays as
                // set above.
                comboBoxSelectType.Text = Convert.ToString(CoreLoc.Translated.ComboBoxSelectTypeItems3);
                buttonEdit.Enabled = false;
                buttonDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void buttonEdit_Click( object sender, EventArgs e )
        {
            // The temporary bookmark is the selected tree node itself, so the dialog starts from
            // its current values.
            m_oTempBookmark = (BookmarkNode)treeViewStructure.SelectedNode;
            m_bModify = true;

            DialogResult result = ShowCustomBookmark();

            switch ( result )
            {
                case DialogResult.OK:
                    // Replace swaps the selected node for the bookmark the dialog returned.
                    Replace( m_oTempBookmark );
                    break;

                case DialogResult.Retry:
                    GetRectangle();
                    break;

                default:
                    break;
            }
        }

        private void Replace( BookmarkNode bNode )
        {
            // Inserts bNode where the selected node was. For example, a node at index 2 under a
            // page node is removed and bNode goes in at index 2 of that page node; a top-level
            // node is replaced in the tree's root collection.
            if ( bNode == null ) return;

            TreeNode root = treeViewStructure.SelectedNode.Parent;
            int idx = treeViewStructure.SelectedNode.Index;
            treeViewStructure.SelectedNode.Remove();
            ( ( root != null ) ? root.Nodes : treeViewStructure.Nodes ).Insert( idx, bNode );
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void buttonDelete_Click( object sender, EventArgs e )
        {
            // The parent is captured before Remove detaches the node. The node is then dropped
            // from the custom list, the tree and the shared title dictionary, and selection moves
            // to the former parent (none for a top-level node).
            TreeNode root = treeViewStructure.SelectedNode.Parent;
            BookmarkNode node = (BookmarkNode)treeViewStructure.SelectedNode;
            m_oCustomBookmarks.Remove( node );
            node.Remove();
            PubDoc.pubDocCustomBookmarks.Remove(node.Title);
            treeViewStructure.SelectedNode = root;
            treeViewStructure.Focus();
        }

        private void treeViewStructure_Leave( object sender, EventArgs e )
        {
        }

        private void treeViewStructure_DoubleClick( object sender, EventArgs e )
        {
            // A double-click opens the edit dialog only for custom nodes; generated nodes ignore
            // it.
            BookmarkNode node = treeViewStructure.SelectedNode as BookmarkNode;
            if ( node != null )
            {
                if ( node.Type == BookmarkType.Hyperlink ||
                        node.Type == BookmarkType.JumpToPage ||
                        node.Type == BookmarkType.LinkToFile ||
                        node.Type == BookmarkType.SnapshotView )
                {
                    buttonEdit_Click( sender, e );
                }
            }
        }

        private void BookmarksTab_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                // Pointing at the tab's empty area restores the general tip. Each control's
                // MouseMove handler below shows the tip for that control instead. A missing key
                // casts to null and clears the box.
                textBoxHelp.Text = (string)( m_oTips[ "BOOKMARK_MAIN_TIP" ] );
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.BookmarksTabPrinting_MouseMove()",null, ex);
            }
        }

        private void radioButtonDrawingName_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                // Tip for the drawing-and-layout option.
                textBoxHelp.Text = (string)( m_oTips[ "BOOKMARK_DRAWING_TIP" ] );
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.radioButtonDrawingName_MouseMove()",null, ex);
            }
        }

        private void radioButtonUseLayoutName_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                textBoxHelp.Text = (string)( m_oTips[ "BOOKMARK_LAYOUT_TIP" ] );
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.radioButtonUseLayoutName_MouseMove()",null, ex);
            }
        }

        private void radioButtonUseDrawingLayoutName_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                // Tip for the drawing-dash-layout option.
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_DRAWINGLAYOUT_TIP"]);
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.radioButtonUseDrawingLayoutName_MouseMove()",null, ex);
            }
        }

        private void radioButtonUseDrawingNameOnly_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_DRAWING_ONLY_TIP"]);
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.radioButtonUseDrawingNameOnly_MouseMove()",null, ex);
            }
        }

        private void radioButtonUseDynamic_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // Tip for the dynamic-text option.
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_DYNAMIC_TIP"]);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.radioButtonUseDynamic_MouseMove()", null, ex);
            }
        }

        private void checkBoxIncludePageNumbers_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_PAGENUMBERS_TIP"]);
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.checkBoxIncludePageNumbers_MouseMove()",null, ex);
            }
        }

        private void checkBoxIncludeFileExtension_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_FILEEXTENSION_TIP"]);
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.checkBoxIncludeFileExtension_MouseMove()", null, ex);
            }
        }

        private void treeViewStructure_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                // Tip for the structure preview tree.
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_TREE_TIP"]);
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.treeViewStructure_MouseMove()",null, ex);
            }
        }

        private void buttonAdd_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                // Tip for the Add button, shown even while the button is disabled if the pointer
                // is over it.
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_ADD_TIP"]);
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.buttonAdd_MouseMove()",null, ex);
            }
        }

        private void buttonEdit_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_EDIT_TIP"]);
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.buttonEdit_MouseMove()",null, ex);
            }
        }

        private void buttonDelete_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_DELETE_TIP"]);
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.buttonDelete_MouseMove()",null, ex);
            }
        }

        /// <summary>
        /// Tells the checkbox control in this tab that the user has changed it.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void checkBoxOpenReaderWithBookmarks_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            try
            {
                // Tip for the option that opens the reader with bookmarks showing.
                textBoxHelp.Text = (string)(m_oTips["BOOKMARK_OPENWITHBOOKMARKS_TIP"]);
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err(@"Tab.BookmarkTab.checkBoxOpenReaderWithBookmarks_MouseMove()",null, ex);
            }
        }
        #endregion

        /// <summary>
        /// Since Bookmarks are individual user settings, and will never affect batch mode, we need to make sure
        /// we are pulling the data from the registry (this is a manual override not available within CreatorDX currently
        /// </summary>
        /// <param name="pKey">string</param>
        /// <param name="pDefault">string</param>
        /// <returns></returns>
        private string GetCurrentUserSetting(string pKey, string pDefault)
        {

            string strReturn = "";
            IBBRegistryKey objRegistrykey;

            // The registry path depends on the plugin type and the brand's product year; one
            // subkey is used for one plugin type, and the other subkey for every other type or
            // when no plugin is set.
            if (m_oPlugin != null)
            {
                if (m_oPlugin.PluginType == pbPluginType.SolidWorks)
                {
                    objRegistrykey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\SolidWorks");
                }
                else
                {
                    objRegistrykey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\AutoCAD");
                }
            }
            else
            {
                objRegistrykey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\AutoCAD");
            }

            // If the key cannot be opened, the result is an empty string, not pDefault.
            if (objRegistrykey != null)
            {
                // A missing value returns pDefault. A non-string value makes the cast throw, and
                // because this method has no catch the exception goes to the caller.
                strReturn = (string)objRegistrykey.GetValue(pKey, pDefault);
                objRegistrykey.Close();
            }

            return strReturn;
        }
    }
}
