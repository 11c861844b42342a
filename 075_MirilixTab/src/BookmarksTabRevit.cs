/*
 * Drives a bookmarks settings tab and turns its choices into PDF bookmarks during a publish.
 * Settings are read from and written to the active document's native data as flat string arrays,
 * and every load ends by rebuilding the preview tree in treeViewStructure through ProcessSettings.
 * Custom bookmarks live in m_oCustomBookmarks and are mirrored by title into static PubDoc
 * dictionaries. A publish calls OnSaveAsBegin, then OnAddPage once per page, which fills a hidden
 * tree and a page table, then OnSaveAsNotify, which walks that tree and writes each node to the
 * PubDoc. During a batch the Is* properties read the batch manager instead of the controls.
 */
namespace Mirilix.Tab
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Linq;

    using Mirilix.Core.Brand;
    using Mirilix.Core.Utilities.Text;
    using Mirilix.Core.Utilities;
    using Mirilix.Plugin.Localization;
    using SelviDex;
    using SelviDex.Batch;
    using SelviDex.GUI;

    // this will add bookmarks
    public partial class BookmarksTabRevit : ATabin
    {
        #region member variables
        /// <summary>
        /// 1-based number of the next output page; OnAddPage stamps it on each sheet or root node
        /// and into m_oPageHash, then increments it.
        /// </summary>
        private int m_iPageCounter = 1;
        /// <summary>
        /// True between OnBatchBegin and OnBatchEnd; while set, and the batch manager has bookmarks
        /// enabled, the Is* properties and DynamicText read the batch settings instead of the
        /// controls.
        /// </summary>
        private bool m_bInBatch = false;

        /// <summary>
        /// Root of the document currently being collected in OnAddPage when the project-and-drawing
        /// or dynamic layout is chosen; null in drawing-only mode and after the root has been moved
        /// into the hidden tree.
        /// </summary>
        private BookmarkNode m_oRootNode = null;
        /// <summary>
        /// Name of the active document seen by the last OnAddPage; a different name on a later page
        /// marks the start of a new document's branch.
        /// </summary>
        private string m_sCachedName = null; 
        /// <summary>
        /// Set by OnSaveAsBegin so that the first OnAddPage of a publish reloads the settings and
        /// resets the hidden tree, the page table and the counter.
        /// </summary>
        private bool m_bInitPage;

        /// <summary>
        /// Bookmark being created or edited through the CustomBookmark dialog; it also supplies
        /// LayoutName and receives the picked rectangle in OnGetRectangle.
        /// </summary>
        private BookmarkNode m_oTempBookmark = null;
        /// <summary>
        /// True when the dialog edits an existing node, so a confirmed rectangle in OnGetRectangle
        /// replaces the selected node instead of adding a child under it.
        /// </summary>
        private bool m_bModify = false;

        //contains custom bookmakrs
        private ArrayList m_oCustomBookmarks = null;
        //used to keep track of page number
        internal Hashtable m_oPageHash = null;

        //all the help strings
        private Hashtable m_oTips = null;

        /// <summary>
        /// Hidden tree that collects the bookmark nodes of a publish; OnSaveAsNotify walks its
        /// top-level nodes to emit bookmarks. It is created anew on the first OnAddPage of each
        /// publish.
        /// </summary>
        private TreeView treeViewGrassyKnoll;

        /// <summary>
        /// Index of the current sheet within the active document, used to pick the view name when
        /// only views are plotted; -1 before the first page so that the first increment gives 0.
        /// </summary>
        private int m_iSheetCount = -1;
        /// <summary>
        /// Template for the dynamic root title, stored as the second BookmarksEx entry;
        /// GenerateBookmarkTree fills in a default when it is null and dynamic mode is on.
        /// </summary>
        private string m_sDyanamicText = null;

        //Deprecated
        private bool m_bDeprecatedGenerateSinglePagePDFBookmarks;
        /// <summary>
        /// Each of these flags is only carried from its slot in the stored settings array (slot 2,
        /// then slots 6 to 9) back into the same slot on save; no other code in the class reads
        /// them.
        /// </summary>
        private bool m_bDeprecatedGeneralAnnotations;
        private bool m_bDeprecatedCustomFileProperties;
        private bool m_bDeprecatedBlockAttributes;
        private bool m_bDeprecatedHyperlinks;

        #endregion

        /// <summary>
        /// Title to layout map of custom bookmarks; ReloadBookmarks fills it and assigns it to
        /// PubDoc.bookmarkViewInfo, so both names refer to the same dictionary afterwards.
        /// </summary>
        public Dictionary<string, string> bookmarkInfo;
        /// <summary>
        /// Title to [X1, Y1, X2, Y2] map of custom bookmark rectangles, assigned to
        /// PubDoc.pubDocCustomBookmarks by ReloadBookmarks. Titles are the keys, so two bookmarks
        /// with the same title share one entry.
        /// </summary>
        public Dictionary<string, List<double>> customBookmarks;

        #region ImplPlugin
        /// <summary>
        /// Builds the controls, replaces their designer texts with translated ones, and creates the
        /// collections the rest of the class expects to be non-null; LoadTips must come after
        /// m_oTips is created because it adds into it.
        /// </summary>
        public BookmarksTabRevit() : base() 
        {
            this.InitializeComponent();

			this.LocalizeTextContent();

            this.HelpContextID = 490;

            //turn off batch mode by default. otherwise last used batch settings might actually get used in 'manual' publishes.
            //especially this could create a mess in an integrated scenario if a batch publish was interrupted, e.g. caused via custom command add-on.
            m_bInBatch = false;

            // Starting with an empty node gives LayoutName and the later LoadBookmarkDefaults in
            // Init an object to work on.
            m_oTempBookmark = new BookmarkNode();
            m_oCustomBookmarks = new ArrayList();
            m_oPageHash = new Hashtable();
            m_oTips = new Hashtable();

            LoadTips();
            customBookmarks = new Dictionary<string, List<double>>();
            bookmarkInfo = new Dictionary<string, string>();
        }

		/// <summary>
		/// Overwrites the designer's resource texts with translated strings. The combo box already
		/// holds four items from the designer, which is why they can be replaced by index 0 to 3.
		/// </summary>
		private void LocalizeTextContent()
		{
			this.Caption = CoreLoc.Translated.CheckBoxBookmarks;
			buttonAdd.Text = CoreLoc.Translated.ButtonAdd_BookmarksTab;
			buttonEdit.Text = CoreLoc.Translated.ButtonEditDynamic;
			checkBoxEnableBookmarks.Text = CoreLoc.Translated.CheckBoxEnableBookmarks;
			checkBoxOpenReaderWithBookmarks.Text = CoreLoc.Translated.CheckBoxOpenReaderWithBookmarks;
			// The item order matches the index switch in buttonAdd_Click and the texts chosen in
			// treeViewStructure_AfterSelect: 0 snapshot view, 1 link to file, 2 hyperlink, 3 jump
			// to page.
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

        /// <summary>
        /// Layout of the bookmark being edited, or null when there is none.
        /// </summary>
        public override string LayoutName
        {
            get {
                if (null != m_oTempBookmark)
                {
                    return m_oTempBookmark.Layout;
                }
                return null;
            }
        } // property

        /// <summary>
        /// Subscribes to view selection changes so the preview tree is rebuilt when they occur,
        /// runs the base initialization, then loads the last used type, color and style into
        /// m_oTempBookmark.
        /// </summary>
        public override void Init(APlugin pPlugin)
        {
            pPlugin.OnViewSelectionChange += new OnViewSelectionChangeDelegate(this.OnViewSelectionChange);
            base.Init(pPlugin);
            LoadBookmarkDefaults();
        } // Init

        /// <summary>
        /// Fills m_oTips with the translated help texts under the keys the MouseMove handlers look
        /// up, turning each literal backslash-n pair into a CRLF break for the multi-line help box.
        /// A second call makes the first Add throw on the existing key; the error is logged and the
        /// table stays as it was.
        /// </summary>
        public void LoadTips()
        {
            PushbuttonPub.log.Log("Tab.PDFBookmarkTab.LoadTips()", "Loading...");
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
                // Double quotes are removed from this tip before the line breaks are converted.
                m_oTips.Add("BOOKMARK_INCLUDESHEETPREFIX_TIP", CoreLoc.Translated.BOOKMARK_INCLUDESHEETPREFIX_TIP.Replace(@"""", "").Replace(@"\n", "\r\n"));
                // The general tip is the help text shown before the mouse moves over any control.
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_MAIN_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.PDFBookmarkTab.LoadTips()", "Loading Resource Strings Failed", ex);
            }
        }

        #endregion

        /// <summary>
        /// Preview bitmap comes from an embedded resource; PreviewHotSpot gives (16, 32) as its hot
        /// spot.
        /// </summary>
        public override Bitmap PreviewBitmap   { get { return LoadBitmapFromResource("Mirilix.Tab.camera.bmp"); } }
        public override Point PreviewHotSpot   { get { return new Point(16, 32); } }

        /// <summary>
        /// Receives the rectangle picked in the view, stores it on m_oTempBookmark, records it in
        /// the static PubDoc dictionaries under the bookmark's title, and reopens the bookmark
        /// dialog. OK replaces the node being edited or adds the new bookmark under the selected
        /// tree node; Retry calls base.GetRectangle again for another pick.
        /// </summary>
        public override void OnGetRectangle(double x1, double y1, double x2, double y2)
        {
            // m_oTempBookmark will be NULL if user cancels bookmark making
            // then moves cursor over the view
            if (null != m_oTempBookmark)
            {
                //convert points
                if (m_oPlugin.DefaultUnit() == "m")
                {
                    // With the default unit "m", each incoming coordinate is divided by this fixed
                    // factor, and AddCustomBookmarks multiplies by the same factor, so values
                    // round-trip; e.g. x1 = 2834.6456879999996 is stored as 1.0.
                    double dConv = 2834.6456879999996;
                    m_oTempBookmark.X1 = x1 / dConv;
                    m_oTempBookmark.Y1 = y1 / dConv;
                    m_oTempBookmark.X2 = x2 / dConv;
                    m_oTempBookmark.Y2 = y2 / dConv;
                }
                else
                {
                    m_oTempBookmark.X1 = x1;
                    m_oTempBookmark.Y1 = y1;
                    m_oTempBookmark.X2 = x2;
                    m_oTempBookmark.Y2 = y2;
                }

                // Coordinates are listed as X1, Y1, X2, Y2, the same order ReloadBookmarks uses
                // and SetSnapshotViewCoordinates reads back.
                List<double> custForSort = new List<double>()
                {
                    m_oTempBookmark.X1,
                    m_oTempBookmark.Y1,
                    m_oTempBookmark.X2,
                    m_oTempBookmark.Y2
                };

                // Remove before Add turns each write into an upsert: Dictionary.Add throws on an
                // existing key, while Remove on a missing key only returns false.
                PubDoc.pubDocCustomBookmarks.Remove(m_oTempBookmark.Title);
                PubDoc.pubDocCustomBookmarks.Add(m_oTempBookmark.Title, custForSort);

                PubDoc.bookmarkViewInfo.Remove(m_oTempBookmark.Title);
                PubDoc.bookmarkViewInfo.Add(m_oTempBookmark.Title, m_oTempBookmark.Layout);

                //show window
                DialogResult drslt = ShowCustomBookmark();
                // Cancel and any other result leave the tree unchanged, although the dictionaries
                // above already hold the new rectangle.
                switch (drslt)
                {
                    case DialogResult.OK:
                        // Modify Bookmarks
                        if (m_bModify)
                        {
                            Replace(m_oTempBookmark);
                        }
                        else
                        {
                            // The tree receives the m_oTempBookmark instance itself, placed under
                            // whichever node is selected.
                            BookmarkNode pNode = (BookmarkNode)treeViewStructure.SelectedNode;
                            pNode.Nodes.Add(m_oTempBookmark);
                            pNode.Expand();
                        }
                        break;
                    case DialogResult.Retry:
                        base.GetRectangle();
                        break;
                } // end switch
            }
        }//end of the method
        /// <summary>
        /// An empty path makes LoadSettingsFromFile read the active document's own stored data.
        /// </summary>
        public override void LoadSettings()
        {
            LoadSettingsFromFile(string.Empty);
        }

        /// <summary>
        /// Restores the tab from stored settings: with an empty path from the active document,
        /// otherwise from the file at pathName. The buttons are first reset to a no-selection state
        /// and the custom list is cleared; the finally block then runs ProcessSettings so the
        /// enabled states and the preview tree follow the resulting control values, even after an
        /// error.
        /// </summary>
        public override void LoadSettingsFromFile(string pathName)
        {
            buttonAdd.Enabled = false;
            buttonEdit.Enabled = false;
            buttonDelete.Enabled = false;
            comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
            comboBoxSelectType.Enabled = false;
            // clear lists
            m_oCustomBookmarks.Clear();
            try
            {
                //Read GlobalConversionSettings EnableBookmarks
                checkBoxEnableBookmarks.Checked = m_oPlugin.GlobalConversionSettings.GetBool("EnableBookmarks");

                // get the saved settings
                string[] values;
                if (string.IsNullOrEmpty(pathName))
                {
                    values = m_oPlugin.GetActiveDoc().GetNativeData("Bookmarks");
                }
                else
                {
                    values = m_oPlugin.GetActiveDoc().GetNativeDataFromFile("Bookmarks", pathName);
                }

                // At least 11 entries are needed for the fixed slots; a shorter or missing array
                // takes the defaults branch. Slots: 0 sheet prefix, 1 open with bookmarks, 2
                // deprecated, 3 project and drawing, 4 drawing only, 5 unused, 6 to 9 deprecated,
                // 10 page numbers, then 13 entries per custom bookmark.
                if (null != values && values.Length > 10)
                {
                    checkBoxIncludeSheetPrefix.Checked = values[0] == "1";
                    checkBoxOpenReaderWithBookmarks.Checked = values[1] == "1";
                    m_bDeprecatedGenerateSinglePagePDFBookmarks = values[2] == "1";
                    radioButtonUseProjectAndDrawing.Checked = values[3] == "1";
                    radioButtonUseDrawing.Checked = values[4] == "1";
                    // values[5] - DWG title logic was deprecated
                    m_bDeprecatedCustomFileProperties = values[6] == "1";
                    m_bDeprecatedBlockAttributes = values[7] == "1";
                    m_bDeprecatedHyperlinks = values[8] == "1";
                    m_bDeprecatedGeneralAnnotations = values[9] == "1";
                    checkBoxIncludePageNumbers.Checked = values[10] == "1";

                    // The extended array comes from the same source as the main one and holds
                    // dynamic mode, dynamic text and the file extension flag, in that order.
                    string[] valuesEx = string.IsNullOrEmpty(pathName) 
                        ? m_oPlugin.GetActiveDoc().GetNativeData("BookmarksEx")
                        : m_oPlugin.GetActiveDoc().GetNativeDataFromFile("BookmarksEx", pathName);

                    // Three entries are read when the array exists; a shorter one throws, which is
                    // caught and logged below.
                    if (null != valuesEx)
                    {
                        radioButtonUseDynamic.Checked = valuesEx[0] == "1";
                        m_sDyanamicText = valuesEx[1];
                        checkBoxIncludeFileExtension.Checked = valuesEx[2] == "1";
                    }
                    else
                    {
                        radioButtonUseDynamic.Checked = false;
                        m_sDyanamicText = null;
                    }

                    // custom bookmarks
                    for (int idx = 11; idx < values.Length; idx += 13)
                    {
                        BookmarkNode bookmark = new BookmarkNode();

                        // The stored parent path is matched against the current document name
                        // before use; see GetBookmarkParentPath.
                        bookmark.ParentPath = GetBookmarkParentPath(values[idx]);
                        bookmark.Title = values[idx + 1];
                        bookmark.TextColor = Int32.Parse(values[idx + 2]);
                        bookmark.Style = Int32.Parse(values[idx + 3]);
                        bookmark.Type = (BookmarkType)Int32.Parse(values[idx + 4]);
                        bookmark.Page = Int32.Parse(values[idx + 5]);
                        //used numerical format info fix from bookmark tool code.
                        bookmark.X1 = double.Parse(values[idx + 6], PushbuttonPub.NFI);
                        bookmark.X2 = double.Parse(values[idx + 7], PushbuttonPub.NFI);
                        bookmark.Y1 = double.Parse(values[idx + 8], PushbuttonPub.NFI);
                        bookmark.Y2 = double.Parse(values[idx + 9], PushbuttonPub.NFI);
                        bookmark.Layout = values[idx + 10];
                        bookmark.FileName = values[idx + 11];
                        bookmark.URL = values[idx + 12];

                        m_oCustomBookmarks.Add(bookmark);
                    }//for
                    // Pushes the loaded bookmarks into the title-keyed dictionaries and the static
                    // PubDoc references.
                    ReloadBookmarks();
                } //if not empty
                else
                {
                    // With no stored settings the reader opens with bookmarks shown and the
                    // project-and-drawing layout is chosen.
                    checkBoxOpenReaderWithBookmarks.Checked = true;
                    radioButtonUseProjectAndDrawing.Checked = true;
                    radioButtonUseDrawing.Checked = false;
                    radioButtonUseDynamic.Checked = false;
                    m_sDyanamicText = null;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarksTab.LoadSettings()", null, ex);
            }
            finally
            {
                // Runs after success and after a caught error alike.
                ProcessSettings();
            }
        }//end of the method

        // Consider this case: 
        //  - The document being converted is named:  "a - copy.dwg"
        //  - User creates a custom bookmark with a "JumpToPage" target in that document
        //  - User saves document
        //  - The document gets renamed to "b.dwg" (via save as)
        //
        // What will happen is this:
        //  - When the document is saved, the target of the "JumpToPage" bookmark
        //    will become "b - copy.dwg" (not an error)
        //  - When the file is subsequently reloaded, the ParentPath in the GetBookmarkParentPath
        //    link will be "a - copy.dwg", but that name no longer exists and the document can't
        //    be found (error!)
        //
        // To remedy this, the code below replaces the original document name in the target 
        // ParentPath setting with the document's current name
        private string GetBookmarkParentPath(string setting)
        {
            // Example: with the name "b.dwg", the setting "b.dwg Sheet1" passes the test and
            // becomes "b.dwg" + "Sheet1", giving "b.dwgSheet1" without the space; null, or any
            // setting not starting with the name followed by a space, comes back unchanged.
            string name = m_oPlugin.GetActiveDoc().Name;

            if (setting != null && setting.StartsWith(name + " "))
            {
                return name + setting.Substring(name.Length + 1);
            }

            return setting;
        }

        public override void OnOk(object sender, EventArgs e)
        {
            // Confirming the dialog writes the tab state into the document and the global
            // settings.
            this.SaveSettings();
        }//end of the method

        /// <summary>
        /// Writes the tab state in the layout LoadSettingsFromFile reads: the enable flag to the
        /// global conversion settings, 11 fixed entries plus 13 per custom bookmark to Bookmarks,
        /// and three entries to BookmarksEx. Because the native data is set last, an error before
        /// that is logged and leaves the stored arrays as they were.
        /// </summary>
        public override void SaveSettings()
        {
            var basicSettings = new ArrayList();
            try
            {
                //Write GlobalConversionSettings EnableBookmarks
                m_oPlugin.GlobalConversionSettings.Set("EnableBookmarks", checkBoxEnableBookmarks.Checked);
                m_oPlugin.GlobalConversionSettings.Update();
                
                // The slot order must match the indexes read in LoadSettingsFromFile.
                basicSettings.Add(checkBoxIncludeSheetPrefix.Checked ? "1" : "0");
                basicSettings.Add(checkBoxOpenReaderWithBookmarks.Checked ? "1" : "0");
                basicSettings.Add(m_bDeprecatedGenerateSinglePagePDFBookmarks ? "1" : "0");
                basicSettings.Add(radioButtonUseProjectAndDrawing.Checked ? "1" : "0");
                basicSettings.Add(radioButtonUseDrawing.Checked ? "1" : "0");
                
                // DWG title logic was deprecated
                basicSettings.Add("0");

                basicSettings.Add(m_bDeprecatedCustomFileProperties ? "1" : "0");
                basicSettings.Add(m_bDeprecatedBlockAttributes ? "1" : "0");
                basicSettings.Add(m_bDeprecatedHyperlinks ? "1" : "0");
                basicSettings.Add(m_bDeprecatedGeneralAnnotations ? "1" : "0");
                basicSettings.Add(checkBoxIncludePageNumbers.Checked ? "1" : "0");
                var basicSettingsEx = new ArrayList();
                basicSettingsEx.Add(radioButtonUseDynamic.Checked ? "1" : "0");
                // A null template is stored as an empty string, so it loads back as empty rather
                // than null.
                basicSettingsEx.Add(m_sDyanamicText != null ? m_sDyanamicText : "");
                basicSettingsEx.Add(checkBoxIncludeFileExtension.Checked ? "1" : "0");

                // Walking the preview tree first puts every custom node in it, including ones just
                // added, into m_oCustomBookmarks with a recomputed ParentPath before the list is
                // written.
                SaveCustomBookmarks();
                foreach (BookmarkNode bookmark in m_oCustomBookmarks)
                {
                    // store the custom bookmarks
                    if (bookmark.Type == BookmarkType.Hyperlink ||
                        bookmark.Type == BookmarkType.JumpToPage ||
                        bookmark.Type == BookmarkType.LinkToFile ||
                        bookmark.Type == BookmarkType.SnapshotView)
                    {
                        // Each block has 13 entries in this exact order, with coordinates written
                        // X1, X2, Y1, Y2.
                        basicSettings.Add(bookmark.ParentPath);
                        basicSettings.Add(bookmark.Title);
                        basicSettings.Add(bookmark.TextColor.ToString());
                        basicSettings.Add(bookmark.Style.ToString());
                        basicSettings.Add(((int)bookmark.Type).ToString());
                        basicSettings.Add(bookmark.Page.ToString());
                        //used uniform numerical format from Bookmark tool code.
                        basicSettings.Add(bookmark.X1.ToString(PushbuttonPub.NFI));
                        basicSettings.Add(bookmark.X2.ToString(PushbuttonPub.NFI));
                        basicSettings.Add(bookmark.Y1.ToString(PushbuttonPub.NFI));
                        basicSettings.Add(bookmark.Y2.ToString(PushbuttonPub.NFI));
                        basicSettings.Add(bookmark.Layout);
                        basicSettings.Add(bookmark.FileName);
                        basicSettings.Add(bookmark.URL);
                    }
                }//for

                // Refreshes the shared dictionaries with any bookmarks collected above.
                ReloadBookmarks();
                m_oPlugin.GetActiveDoc().SetNativeData("Bookmarks", (string[])basicSettings.ToArray(typeof(string)));
                m_oPlugin.GetActiveDoc().SetNativeData("BookmarksEx", (string[])basicSettingsEx.ToArray(typeof(string)));
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarksTab.OnOK()", null, ex);
            }
        }//end of the mehtod     

        /// <summary>
        /// Adds each custom bookmark's rectangle and layout to the title-keyed dictionaries,
        /// skipping titles already present, so an existing entry keeps its earlier values. The
        /// static PubDoc fields then refer to these same dictionary instances, so a change through
        /// either name is seen by both.
        /// </summary>
        public void ReloadBookmarks()
        {
            foreach (BookmarkNode mark in m_oCustomBookmarks)
            {
                List<double> custForSort = new List<double>();
                custForSort.Add(mark.X1);
                custForSort.Add(mark.Y1);
                custForSort.Add(mark.X2);
                custForSort.Add(mark.Y2);

                // Regenerate Hashtable incase bookmark has been edited.
                if (!customBookmarks.ContainsKey(mark.Title))
                {
                    customBookmarks.Add(mark.Title, custForSort);
                    bookmarkInfo.Add(mark.Title, mark.Layout);
                }
            }

            PubDoc.pubDocCustomBookmarks = new Dictionary<string, List<double>>();
            PubDoc.bookmarkViewInfo = new Dictionary<string, string>();

            PubDoc.pubDocCustomBookmarks = customBookmarks;
            PubDoc.bookmarkViewInfo = bookmarkInfo;
        }

        #region UI Event handlers
        /// <summary>
        /// A batch with bookmarks enabled forces bookmarks on; otherwise the checkbox decides.
        /// </summary>
        private bool IsEnabled
        {
            get
            {
                if (m_bInBatch && m_oPlugin.PushbuttonPub.Batch.BookmarksEnabled)
                {
                    return true;
                }
                return checkBoxEnableBookmarks.Checked;
            }
        }
        /// <summary>
        /// In a batch with bookmarks enabled, the batch bookmark type decides; otherwise the radio
        /// button does. The properties below follow the same pattern.
        /// </summary>
        public bool IsDrawingAndLayout
        {
            get
            {
                if (m_bInBatch)
                {
                    IBatchCommandManager pBatchCommandManager = m_oPlugin.PushbuttonPub.Batch;
                    if (pBatchCommandManager.BookmarksEnabled)
                    {
                        return pBatchCommandManager.BookmarksType == BatchBookmarksTypeEnu.DrawingAndLayout;
                    }
                }
                return radioButtonUseProjectAndDrawing.Checked;
            }
        }
        /// <summary>
        /// Maps to the Drawing batch type and to the drawing-only radio button.
        /// </summary>
        public bool IsLayout
        {
            get
            {
                if (m_bInBatch)
                {
                    IBatchCommandManager pBatchCommandManager = m_oPlugin.PushbuttonPub.Batch;
                    if (pBatchCommandManager.BookmarksEnabled)
                    {
                        return pBatchCommandManager.BookmarksType == BatchBookmarksTypeEnu.Drawing;
                    }
                }
                return radioButtonUseDrawing.Checked;
            }
        }
        public bool IsDynamic
        {
            get
            {
                if (m_bInBatch)
                {
                    IBatchCommandManager pBatchCommandManager = m_oPlugin.PushbuttonPub.Batch;
                    if (pBatchCommandManager.BookmarksEnabled)
                    {
                        return pBatchCommandManager.BookmarksType == BatchBookmarksTypeEnu.Dynamic;
                    }
                }
                return radioButtonUseDynamic.Checked;
            }
        }
        public bool IsIncludePage
        {
            get
            {
                if (m_bInBatch)
                {
                    IBatchCommandManager pBatchCommandManager = m_oPlugin.PushbuttonPub.Batch;
                    if (pBatchCommandManager.BookmarksEnabled)
                    {
                        return pBatchCommandManager.BookmarksIncludePage;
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
                    IBatchCommandManager pBatchCommandManager = m_oPlugin.PushbuttonPub.Batch;
                    if (pBatchCommandManager.BookmarksEnabled)
                    {
                        return pBatchCommandManager.BookmarksIncludeExtension;
                    }
                }
                return checkBoxIncludeFileExtension.Checked;
            }
        }
        /// <summary>
        /// The batch text is used only in a batch with bookmarks enabled; otherwise the stored
        /// template, which may be null.
        /// </summary>
        public string DynamicText
        {
            get
            {
                if (m_bInBatch)
                {
                    IBatchCommandManager pBatchCommandManager = m_oPlugin.PushbuttonPub.Batch;
                    if (pBatchCommandManager.BookmarksEnabled)
                    {
                        return pBatchCommandManager.BookmarksDyanimcText;
                    }
                }
                return m_sDyanamicText;
            }
        }

        /// <summary>
        /// Adds a top-level node to the hidden publish tree, which the first OnAddPage of the
        /// publish must already have created.
        /// </summary>
        private void AddToGrassyKnoll(BookmarkNode pNode)
        {
            treeViewGrassyKnoll.Nodes.Add(pNode);
        }

        ///<summary>handle the add page, add the page number to the page data file</summary>
        public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets = null)
        {
            // Called once per output page. The first call of a publish reloads settings and starts
            // the structures; later calls detect a change of active document and close the
            // previous document's branch with its custom bookmarks. It then records the page for
            // document name plus sheet name and, outside dynamic mode, adds a sheet node under the
            // root or at the top of the hidden tree. Errors are logged and the counter is not
            // advanced.
            try
            {
                string title = null;

                // With bookmarks off nothing is recorded, not even page numbers.
                if (!IsEnabled)
                {
                    return;
                }

                // First page of this publish: LoadSettings reloads the stored bookmarks and the
                // counter restarts at 1.
                if (m_bInitPage)
                {
                    LoadSettings();
                    m_sCachedName = m_oPlugin.GetActiveDoc().Name;
                    treeViewGrassyKnoll = new TreeView();
                    m_oPageHash.Clear();
                    m_iPageCounter = 1;

                    if (IsDrawingAndLayout)
                    {
                        // The root is titled with the file name and points at the current page.
                        m_oRootNode = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot, m_iPageCounter);
                    }
                    else if (IsDynamic)
                    {
                        CreateDyanimcRootNode(pPubDoc);
                    }
                    else
                    {
                        // Drawing-only mode has no root; sheet nodes go straight into the hidden
                        // tree.
                        m_oRootNode = null;
                    }

                    m_bInitPage = false;
                }

                // Counts sheets within one document: the first page finds the name just cached, so
                // -1 becomes 0, and a new document resets the count to 0.
                if (m_oPlugin.GetActiveDoc().Name == m_sCachedName)
                {
                    ++m_iSheetCount;
                }
                else
                {
                    m_iSheetCount = 0;
                }

                // get the name of the views or layouts based on what options are set
                if (!m_bInBatch)
                {
                    // Outside a batch, a WhatToPlot value of 2 replaces the sheet name with the
                    // view at the same index in the page setup's Views list; an index past the
                    // list throws and is logged.
                    int iWhatToPrint = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
                    if (iWhatToPrint == 2)  // plotViewOnly
                    {
                        pSheetName = ((List<string>)m_oPlugin.GetActiveDoc().PageSetup.Get("Views"))[m_iSheetCount];
                    }
                }

                // BB-80522 - Fixes page offset issue
                if (!m_oPageHash.ContainsKey(m_oPlugin.GetActiveDoc().Name + pSheetName))
                {
                    // Keyed by document name plus sheet name with no separator, e.g. "A" +
                    // "Sheet1" gives "ASheet1" mapped to the current page. Only the first page for
                    // a key is kept.
                    m_oPageHash.Add(m_oPlugin.GetActiveDoc().Name + pSheetName, m_iPageCounter);
                }


                // check if out of current tree
                if (m_oPlugin.GetActiveDoc().Name != m_sCachedName)
                {
                    // detach branch if shared branch
                    if (null!=m_oRootNode)
                    {
                        // add the different sheets
                        AddCustomBookmarks(m_oRootNode.Nodes, m_sCachedName);
                        // The finished root of the previous document, now holding copies of the
                        // custom bookmarks whose ParentPath is that document's name, becomes a
                        // top-level node of the hidden tree.
                        AddToGrassyKnoll(m_oRootNode);
                        m_oRootNode = null;
                    }
                    else
                    {
                        // Without a root, the previous document's document-level custom bookmarks
                        // go straight to the top of the hidden tree.
                        AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sCachedName);
                    }

                    // reinit page
                    if (IsDrawingAndLayout)
                    {
                        // The new document's root points at the page about to be added.
                        m_oRootNode = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot, m_iPageCounter);
                    }
                    else if (IsDynamic)
                    {
                        CreateDyanimcRootNode(pPubDoc);
                    }

                    // From here on the new document is the cached one.
                    m_sCachedName = m_oPlugin.GetActiveDoc().Name;
                }

                string strPageNum;
                if (IsIncludePage)
                {
                    // For page 3 the suffix is ", Page 3".
                    strPageNum = ", Page " + m_iPageCounter.ToString();
                }
                else
                {
                    strPageNum = "";
                }
                
                // Both non-dynamic modes build the same title; they differ only in where the node
                // is placed below.
                if (IsDrawingAndLayout)
                {
                    title = pSheetName + strPageNum;
                }
                else if (IsLayout)
                {
                    title = pSheetName + strPageNum;
                }

                // Dynamic mode makes no per-sheet node; only the root and its custom bookmarks
                // appear.
                if (!IsDynamic)
                {
                    // Sheet node pointing at this page, carrying copies of the custom bookmarks
                    // whose ParentPath is the cached document name plus the sheet name.
                    BookmarkNode node = new BookmarkNode(title, BookmarkType.Layout, m_iPageCounter);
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

                // Reached only when nothing above threw.
                ++m_iPageCounter;
                 
            } //try
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Mirilix.Tab.BookmarksTab.OnAddPage", null, ex);
            }
        }//end of the method

        /// <summary>
        /// File name of the active document's full path, with or without its extension as the
        /// option says; e.g. "C:\p\plan.dat" gives "plan.dat" or "plan".
        /// </summary>
        private string GetFileName()
        {
            if (IsIncludeExtension)
            {
                return Path.GetFileName(m_oPlugin.GetActiveDoc().FullName);
            }
            else
            {
                return Path.GetFileNameWithoutExtension(m_oPlugin.GetActiveDoc().FullName);
            }
        }

        /// <summary>
        /// Builds the dynamic-mode root by expanding the DynamicText template with the document
        /// name, its path and the PubDoc's custom info. Without the extension option the document's
        /// Name is used instead of the file name. The custom fields are set on a static translator,
        /// so they are cleared in finally even when the translation throws.
        /// </summary>
        private void CreateDyanimcRootNode(PubDoc pPubDoc)
        {
            string path = m_oPlugin.GetActiveDoc().FullName;
            string name;

            if (IsIncludeExtension)
            {
                name = Path.GetFileName(path);
            }
            else
            {
                name = m_oPlugin.GetActiveDoc().Name;
            }

            // GetFullPath of the full name gives the normalized path of the document file itself,
            // which is passed as the translator's directory argument.
            string dir = Path.GetFullPath(path);

            try
            {
              DynamicTextTranslater.SetCustomFields(pPubDoc.GetCustomInfo());
              string title = DynamicTextTranslater.Translate(DynamicText, name, dir);
              m_oRootNode = new BookmarkNode(title, BookmarkType.DrawingRoot, m_iPageCounter);
            }
            finally
            {
              DynamicTextTranslater.ClearCustomFields();
            }
        }

        ///<summary>adds custom bookmarks to layouts</summary>
        public void AddCustomBookmarks(TreeNodeCollection tnc, string Key)
        {
            // Adds a clone of each custom bookmark whose ParentPath equals Key, so the originals
            // in m_oCustomBookmarks stay untouched. Each clone's Layout gets the document name in
            // front, the same key form m_oPageHash uses, and snapshot views get their rectangle
            // converted through TranslateCoordinates.
            foreach (BookmarkNode bookmark in m_oCustomBookmarks)
            {
                if (bookmark.ParentPath == Key)
                {
                    BookmarkNode node = (BookmarkNode)bookmark.Clone();

                    node.Layout = m_oPlugin.GetActiveDoc().Name + node.Layout;

                    if(node.Type == BookmarkType.SnapshotView)
                    {
                        double x1, y1, x2, y2;
                        double oriX1 = node.X1;
                        double oriY1 = node.Y1;
                        double oriX2 = node.X2;
                        double oriY2 = node.Y2;
                        if (m_oPlugin.DefaultUnit() == "m")
                        {
                            // Values stored under "m" were divided by this factor in
                            // OnGetRectangle, so they are multiplied back before translation; e.g.
                            // 1.0 becomes 2834.6456879999996.
                            oriX1 *= 2834.6456879999996;
                            oriY1 *= 2834.6456879999996;
                            oriX2 *= 2834.6456879999996;
                            oriY2 *= 2834.6456879999996;
                        }
                        // Each corner is translated separately, and the results replace the
                        // clone's coordinates.
                        m_oPlugin.GetActiveDoc().TranslateCoordinates(oriX1, oriY1, out x1, out y1);
                        m_oPlugin.GetActiveDoc().TranslateCoordinates(oriX2, oriY2, out x2, out y2);

                        node.X1 = x1;
                        node.Y1 = y1;
                        node.X2 = x2;
                        node.Y2 = y2;
                    }

                    tnc.Add(node);
                }
            }
        }//end of the method

        ///<summary>handle batch began</summary>
        public override void OnBatchBegin()
        {
            // From now on the Is* properties follow the batch manager wherever its bookmarks are
            // enabled.
            m_bInBatch = true;
        }//end of the method

        ///<summary>handle batch end</summary>
        public override void OnBatchEnd()
        {
            // The Is* properties return to the tab's own controls.
            m_bInBatch = false;
        }//end of the method

        ///<summary>handle save as begin</summary>
        public override void OnSaveAsBegin(string pFileName)
        {
            // Arms the first-page setup in OnAddPage and sets the sheet index so the first page
            // gets index 0.
            m_bInitPage = true;
            m_iSheetCount = -1;
        }//end of the method

        ///<summary>handle save as end</summary>
        public override void OnSaveAsEnd(string pFileName)
        {
            // Forgets the last document name once the publish ends.
            m_sCachedName = null;
        }//end of the method

        ///<summary>handle save as notify </summary>
        public override void OnSaveAsNotify(PubDoc pPubDoc)
        {
            //handle disabled bookmarks
            if (!IsEnabled)
            {
                return;
            }

            //add custom bookmark
            if (null != m_oRootNode)
            {
                // Closes the last document of the publish: its root, or the hidden tree itself in
                // drawing-only mode, receives the custom bookmarks whose ParentPath is that
                // document's name.
                AddCustomBookmarks(m_oRootNode.Nodes, m_sCachedName);
                AddToGrassyKnoll(m_oRootNode);
            }
            else
            {
                AddCustomBookmarks(treeViewGrassyKnoll.Nodes, m_sCachedName);
            }

            // "Open file with Bookmarks being displayed"
            if (checkBoxOpenReaderWithBookmarks.Checked)
            {
                // Sets the document's PageMode entry to /UseOutlines, the PDF page mode that opens
                // the file with its outline panel shown.
                pPubDoc.SetDocView("PageMode", "/UseOutlines");       
            }

            // tree traversal
            foreach (BookmarkNode pNode in treeViewGrassyKnoll.Nodes)
            {
                // Every top-level node is emitted depth first, parents before children.
                TraverseGrassyKnollBookmarkTree(pNode, pPubDoc);
            }
        }

        /// <summary>
        /// Emits one node, then its children. Snapshot and jump-to-page nodes take their page from
        /// m_oPageHash by their Layout, which AddCustomBookmarks prefixed with the document name;
        /// with no recorded page the node keeps its stored one. Snapshot views then take processed
        /// coordinates when PubDoc holds them.
        /// </summary>
        private void TraverseGrassyKnollBookmarkTree(BookmarkNode bn, PubDoc pPubDoc)
        {
            if (bn.Type == BookmarkType.SnapshotView || bn.Type == BookmarkType.JumpToPage)
            {
                if (m_oPageHash.ContainsKey(bn.Layout))
                {
                    bn.Page = (int)m_oPageHash[ bn.Layout];
                }
            }//if

            if (bn.Type == BookmarkType.SnapshotView && PubDoc.custBookmarksProcessedPoints != null)
            {
                SetSnapshotViewCoordinates(ref bn, pPubDoc);
            }//if
            // The node writes itself to the PubDoc with its current coordinates, so the page and
            // coordinate updates above must come first.
            bn.AddBookmark(pPubDoc, bn.X1, bn.Y1, bn.X2, bn.Y2);

            if (bn.GetNodeCount(false) > 0)
            {
                foreach (BookmarkNode node in bn.Nodes)
                {
                    TraverseGrassyKnollBookmarkTree(node, pPubDoc);
                }//foreach

            }//if
        }//func

        /// <summary>
        /// Copies the four values [X1, Y1, X2, Y2] from the processed-points entry whose key equals
        /// the node's title; with no match the node keeps its coordinates.
        /// </summary>
        private void SetSnapshotViewCoordinates(ref BookmarkNode bn, PubDoc pubDoc)
        {
            foreach(KeyValuePair<string, List<double>> kvp in PubDoc.custBookmarksProcessedPoints)
            {
                if(kvp.Key == bn.Title)
                {
                    bn.X1 = kvp.Value[0];
                    bn.Y1 = kvp.Value[1];
                    bn.X2 = kvp.Value[2];
                    bn.Y2 = kvp.Value[3];
                }
            }
        }
        
        #region User Interface event handlers
        #region GUI handlers
        /// <summary>
        /// Makes the dependent controls follow the enable checkbox, selects the project-and-drawing
        /// layout when no layout radio is checked, then rebuilds the preview tree.
        /// </summary>
        private void ProcessSettings()
        {
            checkBoxOpenReaderWithBookmarks.Enabled = checkBoxEnableBookmarks.Checked;
            groupBoxBookmarkStructure.Enabled = checkBoxEnableBookmarks.Checked;

            // disable if none are chosen
            if (!radioButtonUseProjectAndDrawing.Checked && !radioButtonUseDrawing.Checked && !radioButtonUseDynamic.Checked)
            {
                radioButtonUseProjectAndDrawing.Checked = true;
            }
            GenerateBookmarkTree();
        }//end of the method

        /// <summary>
        /// Rebuilds the preview tree from the current controls and document: it lists the sheets
        /// the WhatToPlot setting would output, builds root and sheet nodes for the chosen layout,
        /// attaches custom bookmarks whose ParentPath is the document name, then lets
        /// TraverseGeneratingTree attach those parented to sheets. Page suffixes here are list
        /// positions 1, 2, 3, not output pages.
        /// </summary>
        private void GenerateBookmarkTree()
        {
            treeViewStructure.Nodes.Clear();

            // Also passes the sheet prefix option on to the active document.
            m_oPlugin.GetActiveDoc().PrefixSheets = this.checkBoxIncludeSheetPrefix.Checked;
            int iWhatToPrint = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
            bool bIncludeModel = m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");

            string[] sheets = new string[0];

            // Only the values 0 to 4 fill the list; any other value leaves it empty and the tree
            // gets no sheet nodes.
            switch (iWhatToPrint)
            {
                case 0:  // Plot current Layout only.
                    sheets = new string[1];
                    sheets[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
                    break;
                case 1:  // Plot all layouts or sheets.
                case 3:
                case 4:
                    // With the model included every sheet index is listed; otherwise index 0 is
                    // skipped, e.g. 4 sheets give the names at indexes 1 to 3 in a 3-slot array.
                    if(bIncludeModel)
                    {
                        int iSheets = m_oPlugin.GetActiveDoc().SheetCount;
                        sheets = new string[iSheets];

                        for (int i = 0; i < iSheets; ++i)
                        {
                            sheets[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
                        }
                    }
                    else
                    {
                        int iSheets = m_oPlugin.GetActiveDoc().SheetCount;
                        sheets = new string[iSheets - 1];

                        for (int i = 1; i < iSheets; ++i)
                        {
                            sheets[i-1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
                        }
                    }
                    break;
                case 2:  // Plot views only.
                    List<string> viewsList = (List<string>)m_oPlugin.GetActiveDoc().PageSetup.Get("Views");
                    sheets = viewsList.ToArray();
                    break;
            }

            // BB-80522 - Bookmark names don't have "Matchline: " or similar prefix that sheets have.

            if (IsDrawingAndLayout)
            {
                // The root's page 0 is a placeholder; preview nodes do not point at output pages.
                BookmarkNode root = new BookmarkNode(GetFileName(), BookmarkType.DrawingRoot, 0);
                root.Expand();

                for (int i = 0; i < sheets.Length; ++i)
                {                                       
                    // For the third sheet the suffix is ", Page 3".
                    string strPageNum = checkBoxIncludePageNumbers.Checked ? ", Page " + (i + 1) : "";
                    // The title may carry the page suffix, but the BookmarkName set next is
                    // document name plus sheet name without it, the value TraverseGeneratingTree
                    // and TraverseSaveBookmarkTree use as a custom bookmark's ParentPath.
                    BookmarkNode node = new BookmarkNode((checkBoxIncludeSheetPrefix.Checked ? sheets[i] : RemoveSheetPrefix(sheets[i]))+ strPageNum, BookmarkType.Layout, 0);
                    // using i for page index is not correct, we need pointer to actual page.
                    node.BookmarkName = m_oPlugin.GetActiveDoc().Name + (checkBoxIncludeSheetPrefix.Checked ? sheets[i] : RemoveSheetPrefix(sheets[i]));
                    root.Nodes.Add(node);
                }

                //BB-85478 - The tree creates a custom bookmark only once.
                // add the custom nodes here
                foreach (BookmarkNode node in m_oCustomBookmarks)
                {
                    // Document-level custom bookmarks go directly under the root; the instances
                    // from m_oCustomBookmarks are added, not copies.
                    if (node.ParentPath == m_oPlugin.GetActiveDoc().Name)
                    {
                        root.Nodes.Add(node);
                    }
                }
                treeViewStructure.Nodes.Add(root);
            }
            else if (IsLayout)
            {
                for (int i = 0; i < sheets.Length; ++i)
                {
                    string strPageNum = checkBoxIncludePageNumbers.Checked ? ", Page " + (i + 1) : "";
                    BookmarkNode node = new BookmarkNode((checkBoxIncludeSheetPrefix.Checked ? sheets[i] : RemoveSheetPrefix(sheets[i])) + strPageNum, BookmarkType.Layout, 0);
                    // using i for page index is not correct, we need pointer to actual page.
                    node.BookmarkName = m_oPlugin.GetActiveDoc().Name + (checkBoxIncludeSheetPrefix.Checked ? sheets[i] : RemoveSheetPrefix(sheets[i]));
                    treeViewStructure.Nodes.Add(node);
                }

                //BB-85478 - The tree creates a custom bookmark only once.
                // add the custom nodes here
                foreach (BookmarkNode node in m_oCustomBookmarks)
                {
                    if (node.ParentPath == m_oPlugin.GetActiveDoc().Name)
                    {
                        treeViewStructure.Nodes.Add(node);
                    }
                } // foreach
            }
            else if (IsDynamic)
            {
                // Dynamic mode without saved text falls back to this template, and the fallback
                // stays in m_sDyanamicText so SaveSettings writes it.
                if (m_sDyanamicText == null)
                {
                    m_sDyanamicText = "&[File]";
                }
                // The preview root shows the raw template; it is expanded only while publishing,
                // in CreateDyanimcRootNode. This mode lists no sheet nodes.
                BookmarkNode root = new BookmarkNode(m_sDyanamicText, BookmarkType.DrawingRoot, 0);

                foreach (BookmarkNode node in m_oCustomBookmarks)
                {
                    if (node.ParentPath == m_oPlugin.GetActiveDoc().Name)
                    {
                        root.Nodes.Add(node);
                    }
                }

                treeViewStructure.Nodes.Add(root);
            }

            // tree traversal
            foreach (BookmarkNode node in treeViewStructure.Nodes)
            {
                // Attaches sheet-level custom bookmarks below their sheet nodes.
                TraverseGeneratingTree(node);
            }

            treeViewStructure.ExpandAll();
            // Clearing the tree drops the selection, so the add, edit, delete and type controls
            // are reset to match.
            if (null == treeViewStructure.SelectedNode)
            {
                comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
                comboBoxSelectType.Enabled = false;
                buttonAdd.Enabled = false;
                buttonEdit.Enabled = false;
                buttonDelete.Enabled = false;
            }
        }//end of the method

        /// <summary>
        /// Drops everything up to and including the first ": ", e.g. "Label: A101" becomes "A101";
        /// a name without it comes back unchanged.
        /// </summary>
        private static String RemoveSheetPrefix(String localizedSheetName)
        {
            int indexOfSeparator = localizedSheetName.IndexOf(": ");

            if (indexOfSeparator == -1)
                return localizedSheetName;
            return localizedSheetName.Substring(indexOfSeparator + 2);
        }

        /// <summary>
        /// Depth first: adds every custom bookmark whose ParentPath equals this node's BookmarkName
        /// as a child, then repeats for each child, including those just added.
        /// </summary>
        private void TraverseGeneratingTree(BookmarkNode bn)
        {
            //for custom bookmarks
            foreach (BookmarkNode node in m_oCustomBookmarks)
            {
                if (node.ParentPath == bn.BookmarkName)
                {
                    bn.Nodes.Add(node);
                }
            }

            //for each child bookmark
            if (bn.GetNodeCount(false) > 0)
            {
                foreach (BookmarkNode node in bn.Nodes)
                {
                    TraverseGeneratingTree(node);
                }
            }
        }//end of the method

        /// <summary>
        /// Collects custom nodes from the preview tree into m_oCustomBookmarks, recomputing each
        /// ParentPath from its position. The handlers that rebuild the tree call it first so that
        /// additions made in the tree survive the clear in GenerateBookmarkTree.
        /// </summary>
        private void SaveCustomBookmarks()
        {
            foreach (BookmarkNode node in treeViewStructure.Nodes)
            {
                TraverseSaveBookmarkTree(node);
            }
        }//end of the method

        /// <summary>
        /// A custom node under a root gets the document name as ParentPath, under any other node
        /// that node's BookmarkName, and at the top level the document name. It joins
        /// m_oCustomBookmarks only if that exact instance is not already listed; then its children
        /// are visited.
        /// </summary>
        private void TraverseSaveBookmarkTree(BookmarkNode bn)
        {
            if (bn.Type == BookmarkType.Hyperlink ||
                    bn.Type == BookmarkType.JumpToPage ||
                    bn.Type == BookmarkType.LinkToFile ||
                    bn.Type == BookmarkType.SnapshotView)
            {
                if (null != bn.Parent)
                {
                    // Exact type check: a parent of any other TreeNode type leaves ParentPath as
                    // it was.
                    if (bn.Parent.GetType() == typeof(BookmarkNode))
                    {
                        if (((BookmarkNode)bn.Parent).Type == BookmarkType.DrawingRoot)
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
        }//end of the method

        /// <summary>
        /// Builds the same sheet list as GenerateBookmarkTree and opens the CustomBookmark dialog
        /// for m_oTempBookmark, modal to this tab. On any result but Cancel the dialog's bookmark
        /// replaces m_oTempBookmark and its type, color and style become the new defaults; the
        /// caller decides what OK and Retry mean.
        /// </summary>
        DialogResult ShowCustomBookmark()
        {
            DialogResult res;

            int iWhatToPrint = m_oPlugin.GlobalConversionSettings.GetInt("WhatToPlot");
            bool bIncludeModel = m_oPlugin.GlobalConversionSettings.GetBool("IncludeModel");

            string[] sheets = null;
            // A WhatToPlot value outside 0 to 4 leaves sheets null, and the List constructor below
            // then throws.
            switch (iWhatToPrint)
            {
                case 0:  // Plot current Layout only.
                    sheets = new string[1];
                    sheets[0] = m_oPlugin.GetActiveDoc().CurrentSheetName;
                    break;
                case 1:  // Plot all layouts or sheets.
                case 3:
                case 4:
                    if (bIncludeModel)
                    {
                        int iSheets = m_oPlugin.GetActiveDoc().SheetCount;
                        sheets = new string[iSheets];

                        for (int i = 0; i < iSheets; ++i)
                        {
                            sheets[i] = m_oPlugin.GetActiveDoc().GetSheetName(i);
                        }
                    }
                    else
                    {
                        int iSheets = m_oPlugin.GetActiveDoc().SheetCount;
                        sheets = new string[iSheets - 1];

                        for (int i = 1; i < iSheets; ++i)
                        {
                            sheets[i - 1] = m_oPlugin.GetActiveDoc().GetSheetName(i);
                        }
                    }
                    break;
                case 2:  // Plot views only.
                    List<string> viewsList = (List<string>)m_oPlugin.GetActiveDoc().PageSetup.Get("Views");
                    sheets = viewsList.ToArray();
                    break;
            }
          
            List<string> localSheetsList = new List<string>(sheets); 

            CustomBookmark form = new CustomBookmark(m_oTempBookmark, m_oPlugin, localSheetsList, m_oPlugin.GetActiveDoc().CurrentSheetName, ATabin.m_oUnits);

            res = form.ShowDialog(this);
            if (res != DialogResult.Cancel)
            {
                m_oTempBookmark = form.Bookmark;
                SaveBookmarkDefaults();
            }

            return res;
        }

        /// <summary>
        /// Reads the last used type, color and style from the stored settings, defaulting to type
        /// 7, black as an ARGB integer, and style 0. A value that does not parse is logged and the
        /// fields after it keep their values.
        /// </summary>
        private void LoadBookmarkDefaults()
        {
            try
            {
                m_oTempBookmark.Type = (BookmarkType)Int32.Parse(GetSetting("Type", "7"));
                m_oTempBookmark.TextColor = Int32.Parse(GetSetting("Color", Color.Black.ToArgb().ToString()));
                m_oTempBookmark.Style = Int32.Parse(GetSetting("Style", "0"));
            }
            catch (Exception e)
            {
                SelviDex.PushbuttonPub.log.Err("Tab.BookmarkTab.LoadBookmarkDefaults()", null, e);
            }
        }//end of the method

        /// <summary>
        /// Stores the three values as strings under the same keys LoadBookmarkDefaults reads.
        /// </summary>
        private void SaveBookmarkDefaults()
        {
            try
            {
                SetSetting("Type", ((int)m_oTempBookmark.Type).ToString());
                SetSetting("Color", m_oTempBookmark.TextColor.ToString());
                SetSetting("Style", m_oTempBookmark.Style.ToString());
            }
            catch (Exception e)
            {
                SelviDex.PushbuttonPub.log.Err("Tab.BookmarkTab.SaveBookmarkDefaults()", null, e);
            }
        }//end of the method

        /// <summary>
        /// Opens or creates the Bookmarks subkey below the path held in BrewRegPath for the current
        /// user and returns the value for pKey, or pDefault when the value or the subkey is
        /// missing. The cast expects a stored string.
        /// </summary>
        string GetSetting(string pKey, string pDefault)
        {
            string value = "";
            IBBRegistryKey regBookmarks;
            string brewRegPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
            regBookmarks = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(brewRegPath + @"\Bookmarks");
            if (null != regBookmarks)
            {
                object pvalue = regBookmarks.GetValue(pKey, pDefault);
                value = (null == pvalue) ? pDefault : (string)pvalue;
                regBookmarks.Close();
                return value;
            }
            else
                return pDefault;
        }//end of the method

        /// <summary>
        /// Writes pKey to the same subkey GetSetting reads and closes it; nothing is written when
        /// the subkey cannot be opened.
        /// </summary>
        void SetSetting(string pKey, string pValue)
        {
            IBBRegistryKey regBookmarks;
            string brewRegPath = m_oPlugin.GlobalConversionSettings.GetString("BrewRegPath");
            regBookmarks = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(brewRegPath + @"\Bookmarks");
            if (null != regBookmarks)
            {
                regBookmarks.SetValue(pKey, pValue);
                regBookmarks.Close();
            }
        }//end of the method

        /// <summary>
        /// Collects custom nodes before ProcessSettings clears and rebuilds the tree.
        /// </summary>
        private void checkBoxEnableBookmarks_CheckedChanged(object sender, EventArgs e)
        {
            SaveCustomBookmarks();
            ProcessSettings();
        }

        /// <summary>
        /// Acts only when this radio is being cleared, so a switch between layouts rebuilds once
        /// rather than for both radios involved.
        /// </summary>
        private void radioButtonDrawingName_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonUseProjectAndDrawing.Checked)
            {
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        /// <summary>
        /// Same cleared-radio rule for the drawing-only radio.
        /// </summary>
        private void radioButtonUseDrawingName_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonUseDrawing.Checked)
            {
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }


        private void radioButtonUseDynamic_CheckedChanged(object sender, EventArgs e)
        {
            // The template can be edited only while dynamic mode is selected; the rebuild follows
            // the same cleared-radio rule as the other two radios.
            buttonEditDynamic.Enabled = radioButtonUseDynamic.Checked;
            if (!radioButtonUseDynamic.Checked)
            {
                SaveCustomBookmarks();
                GenerateBookmarkTree();
            }
        }

        /// <summary>
        /// Edits the dynamic template in a single-line dialog, prefilled unless the text is null or
        /// empty; only OK stores the new text and rebuilds the preview. The using declaration
        /// disposes the dialog when the method ends.
        /// </summary>
        private void buttonEditDynamic_Click(object sender, EventArgs e)
        {
            using FormDynamicText fdt = new FormDynamicText();
            if (!string.IsNullOrEmpty(m_sDyanamicText))
            {
                fdt.DynamicText = m_sDyanamicText;
            }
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
            SelviDex.PushbuttonPub.ShowHelp(this, 491);
        }

        /// <summary>
        /// The page suffix changes node titles, so custom nodes are collected before the rebuild.
        /// </summary>
        private void checkBoxIncludePageNumbers_CheckedChanged(object sender, EventArgs e)
        {
            SaveCustomBookmarks();
            GenerateBookmarkTree();
        }

        private void checkBoxIncludeFileExtension_CheckedChanged(object sender, EventArgs e)
        {
            // The extension option changes the root title, so custom nodes are collected before
            // the rebuild.
            SaveCustomBookmarks();
            GenerateBookmarkTree();
        }
        /// <summary>
        /// Starts a new custom bookmark from the saved defaults, then sets its type from the combo
        /// box index. OK adds it under the selected node, which AfterSelect allows only for root,
        /// drawing or sheet nodes; Retry calls base.GetRectangle with m_bModify false, so
        /// OnGetRectangle adds rather than replaces.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            m_bModify = false;
            m_oTempBookmark = new BookmarkNode();
            LoadBookmarkDefaults();

            // With no item selected the index is -1 and the type loaded from the defaults stays.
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
            DialogResult drslt = ShowCustomBookmark();
            switch (drslt)
            {
                case DialogResult.OK:
                    BookmarkNode pNode = (BookmarkNode)treeViewStructure.SelectedNode;
                    pNode.Nodes.Add(m_oTempBookmark);
                    pNode.Expand();
                    break;
                case DialogResult.Retry:
                    base.GetRectangle();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enables adding only when a root, drawing or sheet node is selected, and editing or
        /// deleting only for the four custom types, whose type the disabled combo box then shows.
        /// For any other node the combo shows the jump-to-page text.
        /// </summary>
        private void treeViewStructure_AfterSelect(object sender, TreeViewEventArgs e)
        {
            BookmarkNode BN = (BookmarkNode)treeViewStructure.SelectedNode;

            // Adding needs a node in the tree, and is only allowed under sheet or root nodes.
            if (treeViewStructure.GetNodeCount(true) > 0)
            {
                if (BN.Type == BookmarkType.Layout || BN.Type == BookmarkType.DrawingRoot || BN.Type == BookmarkType.DrawingLayout)
                {
                    buttonAdd.Enabled = true;
                    comboBoxSelectType.Enabled = true;
                }
                else
                {
                    buttonAdd.Enabled = false;
                    comboBoxSelectType.Enabled = false;
                }
            } //if
            else
            {
                buttonAdd.Enabled = false;
                comboBoxSelectType.Enabled = false;
            }//else

            if (BN.Type == BookmarkType.Hyperlink ||
                BN.Type == BookmarkType.JumpToPage ||
                BN.Type == BookmarkType.LinkToFile ||
                BN.Type == BookmarkType.SnapshotView)
            {
                buttonEdit.Enabled = true;
                buttonDelete.Enabled = true;

                switch (BN.Type)
                {
                    case BookmarkType.SnapshotView:
                        comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems;
                        break;
                    case BookmarkType.LinkToFile:
                        comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems1;
                        break;
                    case BookmarkType.Hyperlink:
                        comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems2;
                        break;
                    case BookmarkType.JumpToPage:
                    default:
                        comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
                        break;
                }

                comboBoxSelectType.Enabled = false;
            } //if
            else
            {
                comboBoxSelectType.Text = CoreLoc.Translated.ComboBoxSelectTypeItems3;
                buttonEdit.Enabled = false;
                buttonDelete.Enabled = false;
            } // else
        }//end of the method

        /// <summary>
        /// Edits the selected custom node: the dialog starts from the node itself, and OK puts the
        /// dialog's returned bookmark in the same tree position through Replace; Retry picks a new
        /// rectangle with m_bModify true, so OnGetRectangle replaces as well.
        /// </summary>
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            m_oTempBookmark = (BookmarkNode)treeViewStructure.SelectedNode;
            m_bModify = true;
            DialogResult drslt = ShowCustomBookmark();
            switch (drslt)
            {
                case DialogResult.OK:
                    Replace(m_oTempBookmark);
                    break;
                case DialogResult.Retry:
                    base.GetRectangle();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Puts bNode where the selected node was, under the same parent or at the top level, at
        /// the same index; e.g. a node at index 2 is removed and bNode inserted at index 2. A null
        /// bNode leaves the tree as is.
        /// </summary>
        private void Replace(BookmarkNode bNode)
        {
            if (null == bNode)
            {
                return;
            }

            TreeNode pParent = treeViewStructure.SelectedNode.Parent;
            int iIndex = treeViewStructure.SelectedNode.Index;
            TreeNodeCollection pSiblings = (null != pParent) ? pParent.Nodes : treeViewStructure.Nodes;
            treeViewStructure.SelectedNode.Remove();
            pSiblings.Insert(iIndex, bNode);
        }

        /// <summary>
        /// Removes the selected custom node from the tree, the custom list and both static
        /// dictionaries, then selects its parent so AfterSelect updates the buttons. The dictionary
        /// entries go by title, so another bookmark with the same title loses its entry as well.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            TreeNode pParent = treeViewStructure.SelectedNode.Parent;
            BookmarkNode pNode = (BookmarkNode)treeViewStructure.SelectedNode;
            m_oCustomBookmarks.Remove(pNode);
            pNode.Remove();
            PubDoc.pubDocCustomBookmarks.Remove(pNode.Title);
            PubDoc.bookmarkViewInfo.Remove(pNode.Title);
            treeViewStructure.SelectedNode = pParent;
            treeViewStructure.Focus();
        }

        private void treeViewStructure_Leave(object sender, EventArgs e)
        {
        }

        private void treeViewStructure_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking a custom node acts like pressing Edit; other nodes and an empty
            // selection are ignored.
            BookmarkNode BN = treeViewStructure.SelectedNode as BookmarkNode;
            if (null != BN)
            {
                if (BN.Type == BookmarkType.Hyperlink ||
                BN.Type == BookmarkType.JumpToPage ||
                BN.Type == BookmarkType.LinkToFile ||
                BN.Type == BookmarkType.SnapshotView)
                {
                    this.buttonEdit_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// Moving over the tab background restores the general tip. Each MouseMove handler below
        /// shows its own control's tip; a key missing from m_oTips yields null, which leaves the
        /// help box empty.
        /// </summary>
        private void BookmarksTabRevit_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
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
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_OPENWITHBOOKMARKS_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxOpenReaderWithBookmarks_MouseMove()", null, ex);
            }
        }
        #endregion
        #endregion

        #endregion

        private void checkBoxIncludeSheetPrefix_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                textBoxHelp.Text = (string)m_oTips["BOOKMARK_INCLUDESHEETPREFIX_TIP"];
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("Tab.BookmarkTab.checkBoxIncludeSheetPrefix_MouseMove()", null, ex);
            }
        }

        /// <summary>
        /// The prefix option changes sheet titles and the BookmarkName keys, so custom nodes are
        /// collected before the rebuild, which also passes the option to the document.
        /// </summary>
        private void checkBoxIncludeSheetPrefix_CheckedChanged(object sender, EventArgs e)
        {
            SaveCustomBookmarks();
            GenerateBookmarkTree();
        }

        /// <summary>
        /// Subscribed in Init; rebuilds the preview after a view selection change while keeping the
        /// custom nodes.
        /// </summary>
        public void OnViewSelectionChange()
        {
            SaveCustomBookmarks();
            GenerateBookmarkTree();
        }
    }    
}
