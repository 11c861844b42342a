/*
 * Provides the shared WinForms dialog for browsing SharePoint document libraries, from which the
 * open, save-as and select-folder dialogs derive. On Load it builds site lookups from the
 * SharePoint2007 configurations and prompts for a site if it has none, then calls LoadRemoteData.
 * LoadRemoteData fetches the site's library list, and VerifyOrCorrectDocLibrary or
 * NavigateToSubFolder then fetch one folder's rows into m_lCacheRows and m_dtableCacheRows,
 * caching them per folder path. RefreshCurrentFolder turns m_dtableCacheRows into list items,
 * filtered by the file-type combo. The current location lives in m_sLibraryFolderCache, which is
 * set through the LibraryFolder property so that m_sSelectedDocumentLibrary stays in step, plus
 * m_sHiddenLibraryPath. Subclasses adjust behaviour through the virtual hooks, and the caches
 * exist only once Load has run.
 */
using Mirilix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Properties;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.SharePoint;
using DradeZa.Util;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities.Windows;
using Mirilix.Utilities.GUI.Support;
using System.Xml;
using System.IO;
using IconIndex = Mirilix.Core.Utilities.IconIndex;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    /// <summary>
    /// Base dialog for all SharePoint browsing
    /// </summary>
    public class DialogSharePointBrowseBase : Mirilix.Framework.Dialogs.Dialog
    {
        /// <summary>
        /// The object that holds all SharePoint configuration and provides connectivity 
        /// </summary>
        protected DMSSharePoint m_oDMSSharePoint;

        /// <summary>
        /// Cache of results for the different libraries, sub-folders
        /// </summary>
        private Dictionary<string, DataTable> m_dictDataCache;

        /// <summary>
        /// Keep track of which column is sorted
        /// </summary>
        private Dictionary<SharePointBrowseItem.SpSortByEnum, SortOrder> m_dictSortState;

        /// <summary>
        /// The last clicked on column to sort by
        /// </summary>
        private int m_iSortBy;

        /// <summary>
        /// Dictionary of site configurations
        /// </summary>
        private Dictionary<String, ADMSConfig> m_dictSiteConfigs;

        /// <summary>
        /// Dictionary of inputted keys to their actual corresponding site names
        /// </summary>
        private Dictionary<string, string> m_dictLowercaseSiteName;

        /// <summary>
        /// Dictionary of sites to their corresponding aliases
        /// </summary>
        private Dictionary<string, string> m_dictSiteAliases;

        /// <summary>
        /// Dictionary of site aliases to their corresponding sites
        /// </summary>
        private Dictionary<string, string> m_dictAliasesSites;

        /// <summary>
        /// AutoCompleteStringCollection of AutoComplete for the site combobox
        /// </summary>
        private AutoCompleteStringCollection m_sSiteAutoComplete;

        /// <summary>
        /// Dictionary of libraries for the current site
        /// </summary>
        private Dictionary<String, String> m_dictSiteLibraries;

        /// <summary>
        /// Dictionary of inputted keys to their actual corresponding folder names
        /// </summary>
        private Dictionary<string, string> m_dictLowercaseLibraryName;

        /// <summary>
        /// Dictionary of libraries for the current site, as returned in lowercase form
        /// </summary>
        private Dictionary<string, string> m_dictSiteLibrariesLowercase;

        /// <summary>
        /// Cache for the different libraries' data XmlNodeLists, keyed to their libraryFolder
        /// </summary>
        private Dictionary<string, List<XmlNode>> m_dictDataNodesLibraryCache;

        /// <summary>
        /// Cache for the different libraries and their last given filters applied
        /// </summary>
        private Dictionary<string, DMSFileFilterType> m_dictLibraryFilterCache;

        /// <summary>
        /// Temporary reference kept while new site credentials are inputted
        /// </summary>
        private DMSSharePoint m_oCandidateDMSSharePoint;

        /// <summary>
        /// Temporarily cache different row sets
        /// </summary>
        private List<XmlNode> m_lCacheRows;

        /// <summary>
        /// Temporarily cache different table of rows
        /// </summary>
        private DataTable m_dtableCacheRows;

        /// <summary>
        /// The currently selected document library
        /// </summary>
        private string m_sSelectedDocumentLibrary;

        /// <summary>
        /// Temporarily cache different library folder
        /// </summary>
        private string m_sLibraryFolderCache;

        /// <summary>
        /// The hidden segment of the library path that isn't displayed to the User because of the way
        /// it is stored by SharePoint
        /// </summary>
        private string m_sHiddenLibraryPath;

        /// <summary>
        /// Flag indicating if we are currently doing websvc queries. Used to stop OnSelChanged events from
        /// resulting in another websvc request.
        /// </summary>
        private bool m_bWebQuery;

        /// <summary>
        /// String for the custom filter
        /// </summary>
        protected string m_sCustomFilter;

        /// <summary>
        /// Container that owns the context menu, the checkout image list and the tooltip created in
        /// InitializeComponent; Dispose releases it together with them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderType;
        private System.Windows.Forms.ColumnHeader columnHeaderDateModified;
        private System.Windows.Forms.Label labelLibraryPath;
        private System.Windows.Forms.Button buttonUpFolder;
        public System.Windows.Forms.Button buttonRetry;
        private System.Windows.Forms.Label labelSubFolder;
        /// <summary>
        /// Every item is a SharePointBrowseItem whose Tag holds the DataRow it was built from in
        /// RefreshCurrentFolder. The properties and context-menu handlers read that row back from
        /// Tag.
        /// </summary>
        public System.Windows.Forms.ListView listViewSharePointBrowse;
        public System.Windows.Forms.ComboBox comboBoxFileType;
        private System.Windows.Forms.ColumnHeader columnHeaderFileSize;
        private System.Windows.Forms.ColumnHeader columnHeaderVersion;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripBrowser;
        private System.Windows.Forms.ToolStripMenuItem sortByToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dateModifiedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem typeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileSizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem versionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        /// <summary>
        /// Serves as the list view's StateImageList. Load adds the lock image at index 0 and the
        /// checkmark at index 1, and the rest of the class reads StateImageIndex 0 as checked out
        /// to another user and 1 as checked out to the current user.
        /// </summary>
        private System.Windows.Forms.ImageList imageListCheckoutState;
        private System.Windows.Forms.ToolStripMenuItem versionHistoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem createFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        public System.Windows.Forms.TextBox textBoxFileName;
        public System.Windows.Forms.ToolTip toolTipSharePointBrowse;
        /// <summary>
        /// Shows the displayed library path, for example "Docs/Sub". Its items are the site's
        /// library names, and its text is reset to m_sLibraryFolderCache on Leave or after an
        /// invalid entry.
        /// </summary>
        public System.Windows.Forms.ComboBox comboBoxLibraryFolder;
        /// <summary>
        /// Its items show a site's alias where one is configured, otherwise the site itself, while
        /// its text shows the real site of the active DMS.
        /// </summary>
        public System.Windows.Forms.ComboBox comboBoxSharePointSite;
        public System.Windows.Forms.Button buttonChangeSite;
        private System.Windows.Forms.ToolStripMenuItem copyPathToolStripMenuItem;
        protected System.Windows.Forms.Label labelFilename;
        private System.Windows.Forms.Button buttonCreateFolder;

        /// <summary>
        /// Character separators
        /// </summary>
        protected char[] separators = new char[] { '/', '\\' };

        /// <summary>
        /// C'tor
        /// </summary>
        public DialogSharePointBrowseBase()
        {
            // InitializeComponent must run first so that the controls exist. The lookup
            // dictionaries and caches are created later in Load, not here.
            InitializeComponent();

            // A starting value of 0 makes RefreshCurrentFolder re-sort by the enum member with
            // value 0 on the first display; only -1 would skip that re-sort.
            m_iSortBy = 0;
            m_sLibraryFolderCache = string.Empty;
            m_sHiddenLibraryPath = string.Empty;
            // Stays true through Load, so the SelectedIndex assignments made there return early
            // from comboBoxFileType_SelectedIndexChanged instead of triggering a refresh. Load
            // clears it just before LoadRemoteData.
            m_bWebQuery = true;
            m_sCustomFilter = String.Empty;
        }

        #region Properties

        /// <summary>
        /// Get/set SharePoint DMS
        /// </summary>
        public DMSSharePoint ActiveDMS
        {
            // Setting this neither connects nor logs in. Load falls back to a prompt or the first
            // configuration when the value is null or has no site.
            get { return m_oDMSSharePoint; }
            set { m_oDMSSharePoint = value; }
        }

        #region SetFilesFilter

        /// <summary>
        /// Set the filter to whatever is at the given index
        /// </summary>
        /// <param name="pIndex"></param>
        public void SetFilesFilter(int pIndex)
        {
            // An index past the end clamps to the last entry, which the filter code treats as All
            // Files. For example, 5 with three entries selects index 2. A negative index is passed
            // straight to the combo.
            if (pIndex >= comboBoxFileType.Items.Count)
            {
                comboBoxFileType.SelectedIndex = comboBoxFileType.Items.Count - 1;
                return;
            }

            comboBoxFileType.SelectedIndex = pIndex;
        }

        /// <summary>
        /// Set the filter to whatever was specified
        /// </summary>
        /// <param name="pCustomFilter"></param>
        public void SetFilesFilter(string pCustomFilter)
        {
            // Replaces every entry with one custom filter. With a single entry,
            // ExtensionAllowedByFilter compares against DownloadFileFilterString, and
            // LibrarySettingChanged always reports no change.
            char[] sTrimStart = new char[] { '.' };
            comboBoxFileType.Items.Clear();
            // For ".dwg" the entry reads "DWG (*.dwg)": ToUpper first, then Trim strips dots from
            // both ends of the label only.
            comboBoxFileType.Items.Add(string.Format("{0} (*{1})", pCustomFilter.ToUpper().Trim(sTrimStart), pCustomFilter));
            comboBoxFileType.SelectedIndex = 0;
            m_sCustomFilter = pCustomFilter;
        }

        #endregion

        /// <summary>
        /// Get the library folder path including the hidden segment
        /// </summary>
        public string LibraryFolderPlusHiddenSegment
        {
            // The hidden segment goes in front of the displayed folder with no separator added, so
            // it must carry its own slashes. It stays empty until EvalDocLibraryPath fills it.
            get { return m_sHiddenLibraryPath + m_sLibraryFolderCache; }
        }

        /// <summary>
        /// Get the library folder path
        /// </summary>
        public string LibraryFolder
        {
            get { return m_sLibraryFolderCache; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Backslashes become forward slashes, so "Docs\Sub" is stored as "Docs/Sub".
                    // The "/" joins in SetLibraryFolder and its LastIndexOf('/') depend on this.
                    // The derived library name is later used as the key into m_dictSiteLibraries.
                    m_sLibraryFolderCache = value.Replace("\\", "/");
                    m_sSelectedDocumentLibrary = DMSSharePoint.GetSubFolderPath(m_sLibraryFolderCache, "");
                }
                else
                {
                    // Null and empty both reset to the root view, where the libraries are listed
                    // as folders.
                    m_sSelectedDocumentLibrary = string.Empty;
                    m_sLibraryFolderCache = string.Empty;
                }
            }
        }

        /// <summary>
        /// Get/set the text in file name textbox
        /// </summary>
        public string FileName
        {
            get { return textBoxFileName.Text; }
            set { textBoxFileName.Text = value; }
        }

        /// <summary>
        /// Get/set the text in the file names textbox, delimited by quotes, spaces
        /// </summary>
        public List<String> FileNames
        {
            get
            {
                List<String> files = new List<string>();
                // Splits on the double-quote character only. The input "\"a.pdf\" \"b.pdf\"" gives
                // the pieces a.pdf, " " and b.pdf, and the lone space is dropped below. An
                // unquoted "my file.pdf" comes back as a single entry. This matches the format
                // written by UpdateFileNameText.
                string[] strNoQuotes = textBoxFileName.Text.Split(new String[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String file in strNoQuotes)
                {
                    if (!string.IsNullOrEmpty(file) && file != " ")
                        files.Add(file);
                }
                return files;
            }
        }

        /// <summary>
        /// Get the full file path of the doc including site collection, library folder, sub folder,
        /// and filename
        /// </summary>
        /// <remarks>Assumes textBoxFileName contains the file name, not a folder</remarks>
        public string FullFilePath
        {
            get
            {
                // At the root there is no folder, so the text goes straight after the site with no
                // slash, and the hidden segment is left out.
                if (string.IsNullOrEmpty(m_sLibraryFolderCache))
                    return m_oDMSSharePoint.DMSConfig.Site + textBoxFileName.Text;

                // With site S, hidden segment H, folder "Docs/Sub" and text "a.pdf", the result is
                // S + H + "Docs/Sub/a.pdf". Only the file name gets a slash, so S and H must
                // supply their own separators. The file part comes from the text box, not from the
                // selection.
                return string.Format("{0}{1}{2}/{3}", m_oDMSSharePoint.DMSConfig.Site, m_sHiddenLibraryPath,
                    m_sLibraryFolderCache, textBoxFileName.Text);
            }
        }

        /// <summary>
        /// Get the full file path of the folder including site collection, library folder, and
        /// sub folder
        /// </summary>
        public string FullFilePathFolderOnly
        {
            // Same as FullFilePath without the file name. The copy-path handler adds "/" and the
            // item name when inside a folder.
            get { return m_oDMSSharePoint.DMSConfig.Site + m_sHiddenLibraryPath + m_sLibraryFolderCache; }
        }

        /// <summary>
        /// Is more than one file selected?
        /// </summary>
        public bool AreMultipleFilesSelected
        {
            get { return (listViewSharePointBrowse.SelectedItems.Count > 1); }
        }

        /// <summary>
        /// Is the selected file checked out to the you?
        /// </summary>
        public bool IsSelectedFileCheckedOutToMe
        {
            get
            {
                // State image index 1 is set by RefreshCurrentFolder when either login comparison
                // matches the checkout name. A multiple selection always gives false.
                return (listViewSharePointBrowse.SelectedItems.Count == 1 &&
                    listViewSharePointBrowse.SelectedItems[0].StateImageIndex == 1);
            }
        }

        /// <summary>
        /// Is the selected file locked by another user?
        /// </summary>
        public bool IsSelectedFileLockedByAnotherUser
        {
            get
            {
                // State image index 0 marks a file checked out to someone who matched neither the
                // login nor the real name.
                return (listViewSharePointBrowse.SelectedItems.Count == 1 &&
                    listViewSharePointBrowse.SelectedItems[0].StateImageIndex == 0);
            }
        }

        #endregion

        #region Load, Configuration

        /// <summary>
        /// On Load
        /// </summary>
        /// <remarks>
        /// 1. Gets the site configs for SharePoint sites. If none present, prompts for site input.
        /// 2. Sets up the combobox for site selection, list view columns and images and initialization
        /// of file type combobox. Specifics are then loaded by subclasses
        /// 3. Loads the remote data for the current site using (true) - rebuild all data
        /// </remarks>
        protected void DialogSharePointBrowseBase_Load(object sender, EventArgs e)
        {
            // The Load event also fires inside the designer, where no configurations or DMS exist.
            if (this.DesignMode)
            {
                // Do not run when the designer is open
                return;
            }

            try
            {
                // The lookups are rebuilt from the global configuration list on every Load.
                m_dictSiteConfigs = new Dictionary<String, ADMSConfig>();
                m_dictLowercaseSiteName = new Dictionary<String, String>();
                m_dictSiteAliases = new Dictionary<string, string>();
                m_dictAliasesSites = new Dictionary<string, string>();

                foreach (ADMSConfig siteConfig in Redline.Core.DMSManager.ADMSConfigs)
                {
                    // Only SharePoint2007 configurations with a non-empty Site are kept.
                    // Dictionary.Add throws on a repeated site, on two sites differing only in
                    // case, or on a repeated alias, and the catch at the end then reports the
                    // error and calls HandleNoValidSharePoint.
                    if (siteConfig.DMSFactory.RegKey == "SharePoint2007" && !String.IsNullOrEmpty(siteConfig.Site))
                    {
                        m_dictSiteConfigs.Add(siteConfig.Site, siteConfig);
                        // Maps a lowercased site to its configured casing, so SetSite can recover
                        // the exact key after a case-insensitive match.
                        m_dictLowercaseSiteName.Add(siteConfig.Site.ToLower(), siteConfig.Site);

                        if (!String.IsNullOrEmpty(siteConfig.SiteAlias))
                        {
                            // The two alias maps run in opposite directions: the site combo
                            // displays aliases, and SetSite translates a chosen alias back to its
                            // site.
                            m_dictSiteAliases.Add(siteConfig.Site, siteConfig.SiteAlias);
                            m_dictAliasesSites.Add(siteConfig.SiteAlias, siteConfig.Site);
                        }
                    }
                }

                string sWarn;
                string sCaption;
                DialogInputBox diag;

                // Prompts when no DMS was supplied or no SharePoint configuration exists. A
                // supplied DMS with zero configurations is therefore still prompted.
                if ((m_oDMSSharePoint == null) ||
                    (m_dictSiteConfigs.Count == 0))
                {
                    sWarn = Mirilix.Properties.Resources.WarnStrNoSharePointConfiguredYet;
                    sCaption = Mirilix.Properties.Resources.StrChooseSharePointSite;
                    diag = new DialogInputBox(sCaption, sWarn);

                    if (diag.ShowDialog(this) == DialogResult.OK)
                    {
                        // The entered text is URL-decoded before a new configuration is built.
                        // CreateNewDMSSharePoint returns null when both login attempts fail.
                        m_oDMSSharePoint = CreateNewDMSSharePoint(WebUtil.BBUrlDecode(diag.Value, true));

                        if ((m_oDMSSharePoint == null) || (m_oDMSSharePoint.DMSConfig.Site == null))
                        {
                            // HandleNoValidSharePoint sets DialogResult to Retry, which closes the
                            // modal dialog and lets the caller decide whether to show it again.
                            HandleNoValidSharePoint();
                            return;
                        }
                    }
                    else
                    {
                        // Declining the prompt closes the dialog as cancelled before any control
                        // is filled.
                        this.DialogResult = DialogResult.Cancel;
                        return;
                    }
                }
                else if (string.IsNullOrEmpty(m_oDMSSharePoint.DMSConfig.Site))
                {
                    // assume that we have another one, and just take the first one
                    foreach (string key in m_dictSiteConfigs.Keys)
                    {
                        // Takes whichever configuration the dictionary enumerates first.
                        m_oDMSSharePoint = m_dictSiteConfigs[key].DMS as DMSSharePoint;
                        break;
                    }
                }

                // The text shows the real site URL even when the item list shows that site under
                // its alias.
                comboBoxSharePointSite.Text = m_oDMSSharePoint.DMSConfig.Site;

                // Item order follows the configuration dictionary. Autocomplete, built below,
                // offers site keys only, never aliases.
                foreach (string siteKey in m_dictSiteConfigs.Keys)
                {
                    if (m_dictSiteAliases.ContainsKey(siteKey))
                        comboBoxSharePointSite.Items.Add(m_dictSiteAliases[siteKey]);
                    else
                        comboBoxSharePointSite.Items.Add(siteKey);
                }

                comboBoxSharePointSite.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                m_sSiteAutoComplete = new AutoCompleteStringCollection();
                foreach (string site in m_dictSiteConfigs.Keys)
                {
                    m_sSiteAutoComplete.Add(site);
                }
                comboBoxSharePointSite.AutoCompleteCustomSource = m_sSiteAutoComplete;
                comboBoxSharePointSite.AutoCompleteSource = AutoCompleteSource.CustomSource;

                // Clears the selection that setting Text leaves highlighted.
                comboBoxSharePointSite.SelectionLength = 0;

                FormsUtil.LayoutListViewColumns(listViewSharePointBrowse);
                FormsUtil.EnforceButtonImageSize(buttonUpFolder, true);
                FormsUtil.EnforceButtonImageSize(buttonCreateFolder, true);

                // These caches are created here rather than in the constructor, so LoadRemoteData
                // and the navigation methods must not run before Load.
                m_dictDataCache = new Dictionary<string, DataTable>();
                m_dictSortState = new Dictionary<SharePointBrowseItem.SpSortByEnum, SortOrder>();
                m_dictDataNodesLibraryCache = new Dictionary<string, List<XmlNode>>();
                m_dictLibraryFilterCache = new Dictionary<string, DMSFileFilterType>();

                if (m_oDMSSharePoint != null)
                {
                    // The index mapping matches LibrarySettingChanged: the last entry means All,
                    // and index 1 means Image when there are more than two entries. For the open
                    // dialog, All selects index 2 and Image selects index 1; other dialogs map All
                    // to index 1. Any other filter leaves the index at -1 until the fallback
                    // below.
                    if (this is DialogSharePointOpen)
                    {
                        if (m_oDMSSharePoint.DownloadFileFilter == DMSFileFilterType.All)
                        {
                            comboBoxFileType.SelectedIndex = 2;
                        }
                        else if (m_oDMSSharePoint.DownloadFileFilter == DMSFileFilterType.Image)
                        {
                            comboBoxFileType.SelectedIndex = 1;
                        }
                    }
                    else
                    {
                        if (m_oDMSSharePoint.DownloadFileFilter == DMSFileFilterType.All)
                            comboBoxFileType.SelectedIndex = 1;
                    }
                }

                // Runs before the index fallback and the image setup, so a subclass can still add
                // filter entries or pick an index.
                CustomLoadActions();

                // File-type icons come from this shared small image list, through GetIconIndex, in
                // RefreshCurrentFolder.
                listViewSharePointBrowse.SmallImageList = DradeZa.Dependencies.WinPDFFactoryBase.ICONINATOR.IconImageListSmall;
                // The order of these two Add calls fixes the meaning of the state indexes: 0 is
                // the lock and 1 is the checkmark.
                imageListCheckoutState.Images.Add(Mirilix.Properties.Resources.lock_gold);
                imageListCheckoutState.Images.Add(Mirilix.Properties.Resources.checkmark);

                // With no index chosen by the filter mapping or by CustomLoadActions, the first
                // entry (the PDF filter) is used.
                if (comboBoxFileType.SelectedIndex < 0)
                    comboBoxFileType.SelectedIndex = 0;

                //(CQ12896) otherwise layout is off
                buttonUpFolder.Left = listViewSharePointBrowse.Left;
                // Centres the button on the combo vertically. With a combo top of 40, a combo
                // height of 21 and a button height of 28, the integer half-difference is 3, giving
                // a top of 37.
                buttonUpFolder.Top = comboBoxLibraryFolder.Top - ((buttonUpFolder.Height - comboBoxLibraryFolder.Height) / 2);
                buttonCreateFolder.Left = listViewSharePointBrowse.Left;
                buttonCreateFolder.Top = comboBoxSharePointSite.Top - ((buttonCreateFolder.Height - comboBoxSharePointSite.Height) / 2);
                // Places Retry just left of OK, separated by OK's left margin and Retry's own
                // right margin.
                buttonRetry.Left = buttonOK.Left - buttonOK.Margin.Left - (int)buttonRetry.Width - buttonRetry.Margin.Right;

                //(CQ18413) make comboboxes smaller if the text ends over the Change Site button
                if (comboBoxSharePointSite.Right > buttonChangeSite.Left)
                {
                    //First two set the widths back to what they were when the anchors and right-left were set. This is neccessary
                    //because windows uses the Size if the anchor aren't set properly and we just want to adapt with the already existing
                    //margins
                    comboBoxSharePointSite.Anchor = AnchorStyles.None;
                    comboBoxLibraryFolder.Anchor = AnchorStyles.None;
                    // The new width makes the combo end at the Change Site button's left margin.
                    // For example, a button left of 400, margins of 3 and 3, and a combo left of
                    // 100 give 294. The library combo gets the same width because both combos
                    // start at the same left edge.
                    int iNewWith = buttonChangeSite.Left - buttonChangeSite.Margin.Left - comboBoxSharePointSite.Margin.Right - comboBoxSharePointSite.Left;
                    comboBoxSharePointSite.Width = iNewWith;
                    comboBoxLibraryFolder.Width = iNewWith;

                    // Restoring the left and right anchors lets both combos keep stretching with
                    // the dialog after the width correction.
                    comboBoxSharePointSite.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    comboBoxLibraryFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                }

                // Cleared before the first load, so any later file-type change from the user
                // refreshes the list.
                m_bWebQuery = false;
                // The configured document library is used only when the caller has not already set
                // a folder through LibraryFolder.
                if (string.IsNullOrEmpty(m_sSelectedDocumentLibrary) && !string.IsNullOrEmpty(m_oDMSSharePoint.DMSConfig.DocumentLibrary))
                {
                    LibraryFolder = m_oDMSSharePoint.DMSConfig.DocumentLibrary;
                }

                // Passing true also loads the site's library list, which CreateGridsFromRoot and
                // every folder fetch depend on.
                LoadRemoteData(true);
            }
            catch (Exception exc)
            {
                // Any failure during setup is reported and then handled like an invalid site,
                // closing the dialog with Retry.
                PDFUtil.Report.Err(exc);
                HandleNoValidSharePoint();
            }
        }

        #endregion

        #region GUI Events

        private void DialogSharePointBrowseBase_FileTextChanged(object sender, EventArgs e)
        {
            // The OK state is re-evaluated on every edit, including text written by
            // UpdateFileNameText.
            EvaluatebuttonOkState();
        }

        /// <summary>
        /// Evaluate state of ok button
        /// </summary>
        protected virtual void EvaluatebuttonOkState()
        {
            // An empty name always disables OK. Otherwise the subclass hook DisableOKSiteRoot
            // decides, and it returns false in the base class.
            if (string.IsNullOrEmpty(textBoxFileName.Text))
            {
                buttonOK.Enabled = false;
                return;
            }

            if (DisableOKSiteRoot())
            {
                buttonOK.Enabled = false;
                return;
            }

            buttonOK.Enabled = true;
        }

        private void DialogSharePointBrowseBase_FileTextKeyDown(object sender, KeyEventArgs e)
        {
            // The form has no AcceptButton, so Enter submits only through this handler, and only
            // when OK is currently enabled.
            if (e.KeyData == Keys.Return)
            {
                if (!string.IsNullOrEmpty(textBoxFileName.Text))
                {
                    if (buttonOK.Enabled)
                        buttonOK_Click(null, null);
                }
            }
        }

        private void comboBoxFileType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the index changes made during Load.
            if (m_bWebQuery)
                return;

            // LibrarySettingChanged also writes DownloadFileFilter as a side effect. When it
            // reports a wider filter than the cached fetch used, SaveLibraryFilterCache re-queries
            // the folder before the list is rebuilt.
            if (LibrarySettingChanged())
            {
                SaveLibraryFilterCache();
            }

            // Rebuilds the list from the current table through ExtensionAllowedByFilter, so
            // narrowing the filter needs no new request.
            RefreshCurrentFolder();
        }

        private void DialogSharePointBrowseBase_SelIndexChanged(object sender, EventArgs e)
        {
            if (listViewSharePointBrowse.SelectedItems.Count > 1)
            {
                // With several items selected the box holds the quoted list written by
                // UpdateFileNameText, so it is locked against editing.
                textBoxFileName.ReadOnly = true;
            }
            else
            {
                textBoxFileName.ReadOnly = false;
            }

            // A selection change only updates the file name; it never navigates or submits.
            CommonListViewItemSelected(false, false);
        }

        private void DialogSharePointBrowseBase_ColumnClick(object sender,
            System.Windows.Forms.ColumnClickEventArgs e)
        {
            // The column index is cast straight to the enum, so the column order (Name, Date
            // Modified, Type, File Size, Version) must match the enum values. Passing true toggles
            // the order.
            SharePointBrowseItem.SpSortByEnum sortColumn = (SharePointBrowseItem.SpSortByEnum)e.Column;
            SortSharePointBrowseByListeners(sortColumn, true);
        }

        private void DialogSharePointBrowseBase_ListView_MouseSingleClick(object sender,
            MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A single left click fills the name for a file or clears it for a folder, without
                // navigating.
                CommonListViewItemSelected(false, false);
            }
        }

        private void DialogSharePointBrowseBase_ListView_MouseDoubleClick(object sender,
            MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A double click enters a folder, or fills the name and runs the OK handler for a
                // file.
                CommonListViewItemSelected(true, true);
            }
        }

        private void DialogSharePointBrowseBase_ListView_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyData == Keys.Return) || (e.KeyData == Keys.Space))
            {
                // Return and Space act like a double click on the current selection.
                CommonListViewItemSelected(true, true);
            }
            else if ((e.KeyData == Keys.Delete) || (e.KeyData == Keys.Back))
            {
                // Delete and Backspace are swallowed so they do nothing in the list.
                e.SuppressKeyPress = true;
            }
        }

        private void DialogSharePointBrowseBase_buttonRefresh_Click(object sender, EventArgs e)
        {
            // At the root the whole library list is reloaded. Inside a library only that library's
            // rows are dropped and fetched again.
            if (string.IsNullOrEmpty(m_sSelectedDocumentLibrary))
                LoadRemoteData(true);
            else
                LoadRemoteData(false);
        }

        private void DialogSharePointBrowseBase_sortByNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Like the other sort menu items, this reuses the column-click path with toggling on,
            // so picking the same entry again flips the order.
            SharePointBrowseItem.SpSortByEnum sortColumn = SharePointBrowseItem.SpSortByEnum.Name;
            SortSharePointBrowseByListeners(sortColumn, true);
        }

        private void DialogSharePointBrowseBase_sortByDateModifiedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SharePointBrowseItem.SpSortByEnum sortColumn = SharePointBrowseItem.SpSortByEnum.ModDate;
            SortSharePointBrowseByListeners(sortColumn, true);
        }

        private void DialogSharePointBrowseBase_sortByTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SharePointBrowseItem.SpSortByEnum sortColumn = SharePointBrowseItem.SpSortByEnum.Type;
            SortSharePointBrowseByListeners(sortColumn, true);
        }

        private void DialogSharePointBrowseBase_sortByFileSizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SharePointBrowseItem.SpSortByEnum sortColumn = SharePointBrowseItem.SpSortByEnum.Size;
            SortSharePointBrowseByListeners(sortColumn, true);
        }

        private void DialogSharePointBrowseBase_sortByVersionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SharePointBrowseItem.SpSortByEnum sortColumn = SharePointBrowseItem.SpSortByEnum.Version;
            SortSharePointBrowseByListeners(sortColumn, true);
        }

        private void DialogSharePointBrowseBase_versionHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The path comes from FullFilePath, which is built from the file-name text box.
                // The menu item is visible only for a single non-folder selection, which keeps
                // that box in step with the selection.
                DataTable dtblFileVersionInfo = m_oDMSSharePoint.GetVersionData(FullFilePath, null);

                if (dtblFileVersionInfo != null)
                {
                    ADMSCheckoutState currentState;
                    SharePointBrowseItem item = (SharePointBrowseItem)listViewSharePointBrowse.SelectedItems[0];
                    // Translates the state image index set in RefreshCurrentFolder back into a
                    // checkout state for the history dialog.
                    switch (item.StateImageIndex)
                    {
                        case 0:
                            currentState = ADMSCheckoutState.NotMe;
                            break;
                        case 1:
                            currentState = ADMSCheckoutState.ToMe;
                            break;
                        default:
                            currentState = ADMSCheckoutState.None;
                            break;
                    }

                    DialogSharePointVersionHistory diag =
                        new DialogSharePointVersionHistory(m_oDMSSharePoint, dtblFileVersionInfo,
                        FullFilePath, currentState);
                    diag.ShowDialog(this);
                    // The modal history dialog is disposed here, after it closes.
                    diag.Dispose();
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        private void DialogSharePointBrowseBase_createFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateNewFolderInSharePoint();
        }

        private void DialogSharePointBrowseBase_copyPathToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing is copied unless exactly one item is selected.
                if (listViewSharePointBrowse.SelectedItems.Count == 1)
                {
                    SharePointBrowseItem item = listViewSharePointBrowse.SelectedItems[0] as SharePointBrowseItem;

                    string sFileOutput = string.Empty;
                    if (item.IsFolder)
                    {
                        // At the root the folder path ends at the site, so the library name is
                        // appended without a slash. Inside a folder a "/" separates the name.
                        if (string.IsNullOrEmpty(m_sLibraryFolderCache))
                        {
                            sFileOutput = FullFilePathFolderOnly + item.Text;
                        }
                        else
                        {
                            sFileOutput = string.Format("{0}/{1}", FullFilePathFolderOnly, item.Text);
                        }
                    }
                    else
                    {
                        // For a file the path comes from FullFilePath, which uses the text box
                        // rather than the item text.
                        sFileOutput = FullFilePath;
                    }

                    // Clipboard.SetText throws on an empty string; that case and any clipboard
                    // failure are reported by the catch below.
                    Clipboard.SetText(sFileOutput, TextDataFormat.Text);
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        private void DialogSharePointBrowseBase_propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                DataRow rRow = null;
                if (listViewSharePointBrowse.SelectedItems.Count == 1)
                {
                    // The Tag holds the DataRow stored by RefreshCurrentFolder. It stays null
                    // unless exactly one item is selected, and then the handler does nothing.
                    rRow = (DataRow)listViewSharePointBrowse.SelectedItems[0].Tag;
                }

                if (rRow != null)
                {
                    // Prepare libraryFolder info to be supplied to properties dialog, no longer
                    // copying property values across files when multi-selection
                    string sLibraryFolderPath = m_dictSiteLibraries[m_sSelectedDocumentLibrary];
                    // Only state image 1 (checked out to the current user) counts as checked out
                    // here.
                    bool bIsCheckedOut = (listViewSharePointBrowse.SelectedItems[0].StateImageIndex == 1);

                    // With the always-get-metadata preference the full properties dialog opens,
                    // and the folder is reloaded only when it closes with OK and reports changes.
                    // Otherwise GetDocumentProperties handles the request.
                    if (APreferences.Keg.DMSSharePointAlwaysGetMetadata)
                    {
                        DialogSharePointDocumentProperties diag =
                            new DialogSharePointDocumentProperties(m_oDMSSharePoint, sLibraryFolderPath, rRow,
                                this.m_sSelectedDocumentLibrary, bIsCheckedOut);
                        if (diag.ShowDialog(this) == DialogResult.OK && diag.IsDirty)
                        {
                            // Only refresh data if there is data related to this control to return
                            LoadRemoteData(false);
                        }
                        diag.Dispose();
                    }
                    else
                    {
                        m_oDMSSharePoint.GetDocumentProperties(FullFilePath, LibraryFolder, bIsCheckedOut);
                    }
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        private void contextMenuStripBrowser_Opening(object sender, CancelEventArgs e)
        {
            // The select-folder dialog never shows the sort submenu. This is set on every opening
            // and never reset.
            if (this is DialogSharePointSelectFolder)
            {
                sortByToolStripMenuItem.Visible = false;
            }

            if ((this.listViewSharePointBrowse != null) && (this.listViewSharePointBrowse.SelectedItems.Count == 1))
            {
                DataRow rRow = this.listViewSharePointBrowse.SelectedItems[0].Tag as DataRow;
                // Version history applies to files only. Root rows also carry IsSubFolder, set to
                // "Yes", so the string cast holds there too.
                if (rRow != null && (string)rRow["IsSubFolder"] != "Yes")
                {
                    versionHistoryToolStripMenuItem.Visible = true;
                }
                else
                {
                    versionHistoryToolStripMenuItem.Visible = false;
                }

                copyPathToolStripMenuItem.Visible = true;

                // Properties need a library to look up in m_dictSiteLibraries, so the entry is
                // hidden at the root.
                if (string.IsNullOrEmpty(m_sSelectedDocumentLibrary))
                    propertiesToolStripMenuItem.Visible = false;
                else
                    propertiesToolStripMenuItem.Visible = true;

                toolStripSeparator2.Visible = true;
            }
            else
            {
                versionHistoryToolStripMenuItem.Visible = false;
                copyPathToolStripMenuItem.Visible = false;
                propertiesToolStripMenuItem.Visible = false;
                toolStripSeparator2.Visible = false;
            }

            // Folder creation is always offered in save-as, and in select-folder only once a
            // library is open.
            if (this is DialogSharePointSaveAs ||
                (this is DialogSharePointSelectFolder && !string.IsNullOrEmpty(m_sSelectedDocumentLibrary)))
            {
                createFolderToolStripMenuItem.Visible = true;
                toolStripSeparator1.Visible = true;
            }
            else
            {
                createFolderToolStripMenuItem.Visible = false;
                toolStripSeparator1.Visible = false;
            }

        }

        private void DialogSharePointBrowseBase_UpOneLevel(object sender, EventArgs e)
        {
            // Passing false makes SetLibraryFolder drop the last path segment and then display
            // that folder.
            NavigateVertically(false);
        }

        private void DialogSharePointBrowseBase_CreateNewFolder(object sender, EventArgs e)
        {
            CreateNewFolderInSharePoint();
        }

        private void buttonRetry_Click(object sender, EventArgs e)
        {
            // Retry closes the dialog with a result the caller can act on, for example by showing
            // the dialog again.
            this.DialogResult = DialogResult.Retry;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // DoButtonOK signals rejection by resetting DialogResult, so the exception path
                // below does the same.
                DoButtonOK();
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                // Resetting to None after an error keeps the dialog open instead of closing it
                // with OK.
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Handle the case where we are attempting to ok the dialog
        /// </summary>
        protected virtual void DoButtonOK()
        {
            // OK is set first, and every rejection path below resets it to None so the dialog
            // stays open.
            this.DialogResult = DialogResult.OK;

            //(CQ 19349) Don't let multiple selection with folders selected return OK in open
            int selectedItemCount = listViewSharePointBrowse.SelectedItems.Count;
            if (selectedItemCount > 0)
            {
                if (selectedItemCount == 1)
                {
                    SharePointBrowseItem currentItem = (SharePointBrowseItem)listViewSharePointBrowse.SelectedItems[0];
                    // A lone folder with an empty name box means the user wants to enter the
                    // folder, not to confirm it.
                    if (currentItem.IsFolder && string.IsNullOrEmpty(textBoxFileName.Text))
                    {
                        //in the case of only a single folder selected, double-click and enter will navigate to the folder
                        this.DialogResult = DialogResult.None;
                        NavigateVertically(true);
                        return;
                    }
                }
                else
                {
                    //we're assuming that if there were only folders and no files, then file names wouldn't get filled in
                    foreach (SharePointBrowseItem folder in listViewSharePointBrowse.SelectedItems)
                    {
                        if (folder.IsFolder)
                        {
                            Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.StrMultipleFoldersSelected);
                            this.DialogResult = DialogResult.None;
                            return;
                        }
                    }
                }
            }

            // Output flags from IdentifySiteRoot. Only the returned configuration is used here,
            // and bLibraryExists is reused further down.
            bool bIsHTTPSiteName;
            bool bLibraryFound; //if a library was input first, skip the folder test
            bool bLibraryExists; //If the library doesn't exist on the Sharepoint, don't cache the path

            try
            {
                //(CQ16534) resolve the site, if the user has entered a URL
                if (WebUtil.IsUrl(textBoxFileName.Text))
                {
                    // A URL typed into the name box is decoded, and IdentifySiteRoot matches it to
                    // a site configuration. SetSite may then log in to that site and reload, and
                    // the site prefix is cut off. For example, S + "/Docs/a.pdf" becomes
                    // "Docs/a.pdf" after the Substring and Trim('/').
                    textBoxFileName.Text = WebUtil.BBUrlDecode(textBoxFileName.Text, true);
                    ADMSConfig siteConfig = DMSSharePoint.IdentifySiteRoot(textBoxFileName.Text, true, false,
                        out bIsHTTPSiteName, out bLibraryFound, out bLibraryExists, false);

                    if (siteConfig != null)
                    {
                        SetSite(bIsHTTPSiteName, siteConfig.Site);
                        textBoxFileName.Text = textBoxFileName.Text.Substring(siteConfig.Site.Length).Trim('/');
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure while resolving the URL shows the invalid-site message and keeps the
                // dialog open.
                PDFUtil.Report.Err(exc);
                Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointInvalidSiteEntered);
                this.DialogResult = DialogResult.None;
                return;
            }

            //(CQ 18656) handle the case where a path is given in the text file name
            //This should happen before the open and save as site evaulations
            if (textBoxFileName.Text.Contains('/') || textBoxFileName.Text.Contains('\\'))
            {
                // Splits on both slash kinds. Every segment except the last must be a folder of
                // the current view, and the last is left as the file name.
                string[] folders = textBoxFileName.Text.Split(separators);
                bool folderExistsInSite;

                // Each step navigates into the matched folder, which loads its table, so the next
                // segment is checked inside it. For "Docs/Sub/a.pdf", step 0 enters Docs and
                // leaves "Sub/a.pdf", and step 1 enters Sub and leaves "a.pdf".
                for (int i = 0; i < folders.Length - 1; i++)
                {
                    //Don't check the last version - that's the file, folder exist should be ok
                    string temporaryFolder = folders[i];
                    string fullText = textBoxFileName.Text;

                    // checkDocExistInLibrary matches case-insensitively; the match must be a
                    // folder, not a file of the same name.
                    if (checkDocExistInLibrary(temporaryFolder, out folderExistsInSite) && folderExistsInSite)
                    {
                        SetLibraryFolder(true, temporaryFolder);
                        textBoxFileName.Text = fullText.Substring(temporaryFolder.Length).Trim(separators);
                    }
                    else
                    {
                        // The first segment that is not a folder of the current view stops the
                        // submit with that segment named in the error.
                        Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.ErrStrSharePointFormattedInvalidFolder, temporaryFolder));
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }
            }

            //Check if user is trying to open a library
            if (( this is DialogSharePointOpen) && (listViewSharePointBrowse.SelectedItems.Count <= 1))
            {
                //if the library and name match with a library on the sharepoint
                bLibraryExists = false;
                // For the open dialog, the remaining name must match an entry of the current
                // folder. A matching folder is entered, and the dialog stays open.
                string userInput = textBoxFileName.Text.Trim();

                if (checkDocExistInLibrary(userInput, out bLibraryExists))
                {
                    if (bLibraryExists)
                    {
                        this.DialogResult = DialogResult.None;
                        SetLibraryFolder(true, userInput);
                        return;
                    }
                }
                else
                {
                    //(CQ17169) show nothing found in the current library folder
                    Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.StrFileNotFoundInDocLibraryFolder);
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }

            // Registers a site reached by URL but not configured, so later sessions can find it.
            if (!m_dictSiteConfigs.Keys.Contains(m_oDMSSharePoint.DMSConfig.Site))
            {
                //if we don't recognize this site (perhaps it was resolved from a global link)
                DMSSharePoint.AddNewDMSSharePoint(m_oDMSSharePoint.DMSConfig);
            }

            // Update the last used file filter for this library.
            if (comboBoxFileType.Items.Count > 1)
            {
                // Records the chosen filter as the default: index 0 means PDF, and save-as or
                // index 2 means All. An image choice at index 1 in the open dialog matches neither
                // branch and changes nothing. A single custom entry skips this block entirely.
                if (comboBoxFileType.SelectedIndex == 0)
                {
                    //defaults to "PDF Files (*.pdf;*.bex)"
                    APreferences.Keg.DMSSharePointDefaultFileFilterPDF = true;
                    m_oDMSSharePoint.DownloadFileFilter = DMSFileFilterType.PDF;
                }
                else if (this is DialogSharePointSaveAs || comboBoxFileType.SelectedIndex == 2)
                {
                    //defaults to "All Files (*.*)"
                    APreferences.Keg.DMSSharePointDefaultFileFilterPDF = false;
                    m_oDMSSharePoint.DownloadFileFilter = DMSFileFilterType.All;
                }
            }
        }

        #endregion

        #region Data, refresh

        /// <summary>
        /// Refresh the currently selected folder
        /// </summary>
        private void RefreshCurrentFolder()
        {
            try
            {
                // The list is emptied first, so a failure below leaves it empty rather than stale.
                listViewSharePointBrowse.Items.Clear();

                // An empty table raises the not-configured warning only at the root, where it also
                // sets Retry; the loop then adds nothing. A null table throws here, and the catch
                // at the end reports it.
                if (m_dtableCacheRows.Rows.Count == 0)
                {
                    HandleSharePointNotConfigured();
                }

                SharePointBrowseItem newItem;
                IconIndex iconIndex;

                foreach (DataRow dtableRow in m_dtableCacheRows.Rows)
                {
                    newItem = new SharePointBrowseItem();
                    newItem.Tag = dtableRow;
                    // Root tables hold only the documentName and IsSubFolder columns, which is
                    // enough because every root row is a folder and never reaches the file branch.
                    newItem.Text = (string)dtableRow["documentName"];

                    // Folders get the generic folder icon and no sub-items, and the file-type
                    // filter never hides them.
                    if ((string)dtableRow["IsSubFolder"] == "Yes")
                    {
                        newItem.IsFolder = true;
                        iconIndex = DradeZa.Dependencies.WinPDFFactoryBase.ICONINATOR.GetIconIndex(true, null);
                        newItem.ImageIndex = iconIndex.SmallIcon;
                    }
                    else
                    {
                        string sFileType;

                        // Test cases to get a proper filetype; previously used documentType; then we went back to usin documentName
                        // which broke having filetypes that were numbers (.300)
                        if (dtableRow["documentType"] is string)
                            sFileType = (string)dtableRow["documentType"];
                        else
                            sFileType = Path.GetExtension(newItem.Text);
                        // Files the current filter rejects are skipped, never added hidden, so
                        // sorting and selection see only the visible files.
                        if (!ExtensionAllowedByFilter(sFileType))
                            continue;

                        string sModifiedDate = (string)dtableRow["lastModified"];
                        DateTime modifiedDate;
                        // A date that does not parse leaves DateTime.MinValue, which is then shown
                        // in short date and time form.
                        DateTime.TryParse(sModifiedDate, out modifiedDate);

                        sModifiedDate = string.Format("{0} {1}", modifiedDate.ToShortDateString(),
                            modifiedDate.ToShortTimeString());

                        newItem.SubItems.Add(sModifiedDate);
                        newItem.SubItems.Add(sFileType);

                        // The size string gets thousands separators by character position.
                        // "1234567" becomes "1,234567" and then "1,234,567 KB". "12345" becomes
                        // "12,345 KB", and "512" becomes "512 KB". The digits are shown as
                        // received with the suffix appended.
                        string sFileSize = (string)dtableRow["documentFileSize"];
                        if (sFileSize.Length > 6)
                            sFileSize = sFileSize.Insert(sFileSize.Length - 6, ",");

                        if (sFileSize.Length > 3)
                            sFileSize = sFileSize.Insert(sFileSize.Length - 3, ",") + " KB";
                        else
                            sFileSize = sFileSize + " KB";


                        newItem.SubItems.Add(sFileSize);

                        newItem.SubItems.Add((string)dtableRow["latestVersion"]);

                        // A checked-out file gets state image 1 with the checked-out-to-you
                        // tooltip when either comparison below matches, and state 0 with the
                        // holder's name otherwise.
                        if ((string)dtableRow["checkedOut"] == "Yes")
                        {
                            string checkoutName = (string)dtableRow["checkedOutBy"];

                            // DMSSharePoint may only have part of the path once it logs in because it only gets the site
                            // path but doesn't know the total domain path, so we need to put this in of the document
                            // checkin history

                            string userDomain = m_oDMSSharePoint.Domain;

                            // If we don't have the userDomain, but do have a "lastModifiedBy" field that has a domain,
                            // we break out the domain from it
                            if (string.IsNullOrEmpty(userDomain) && !m_oDMSSharePoint.ClaimsAuthenticationType)
                            {
                                if (((string)dtableRow["lastModifiedBy"]).Contains("\\"))
                                {
                                    userDomain = Path.GetDirectoryName((string)dtableRow["lastModifiedBy"]);
                                }
                                else
                                {
                                    userDomain = string.Empty;
                                }
                            }
                            // The first test compares the user name and domain against the
                            // checkout name through the DMS login-match call.
                            if (m_oDMSSharePoint.MirilixLoginMatches(m_oDMSSharePoint.UserName, userDomain, checkoutName))
                            {
                                newItem.StateImageIndex = 1;
                                newItem.ToolTipText = Mirilix.Properties.Resources.ToolTipFileCheckedOutToYou;
                            }
                            else
                            {
                                // The real name is resolved once and stored on the DMS object, so
                                // later rows and refreshes reuse it. Under claims authentication
                                // without claims support, the login name itself is used.
                                if (string.IsNullOrEmpty(m_oDMSSharePoint.MyRealName))
                                {
                                    if(m_oDMSSharePoint.ClaimsAuthenticationType && !m_oDMSSharePoint.DMSConfig.ClaimsSupported)
                                    {
                                        //if the user's login user
                                        m_oDMSSharePoint.MyRealName = m_oDMSSharePoint.UserName;
                                    }
                                    else
                                    {
                                        m_oDMSSharePoint.SetRealLoggedOnUser(m_oDMSSharePoint.UserName, userDomain);
                                    }
                                }

                                // The second test is an exact, case-sensitive equality with the
                                // resolved real name.
                                if (checkoutName == m_oDMSSharePoint.MyRealName)
                                {
                                    newItem.StateImageIndex = 1;
                                    newItem.ToolTipText = Mirilix.Properties.Resources.ToolTipFileCheckedOutToYou;
                                }
                                else
                                {
                                    newItem.StateImageIndex = 0;
                                    newItem.ToolTipText = string.Format(Mirilix.Properties.Resources.ToolTipFileCheckedOutTo__,
                                        checkoutName);
                                }
                            }
                        }

                        // The icon is looked up by a dotted extension, so the type "pdf" is passed
                        // as ".pdf".
                        iconIndex = DradeZa.Dependencies.WinPDFFactoryBase.ICONINATOR.GetIconIndex(false, ("." + sFileType));
                        newItem.ImageIndex = iconIndex.SmallIcon;
                    }

                    this.listViewSharePointBrowse.Items.Add(newItem);
                }

                listViewSharePointBrowse.Focus();

                // Up is disabled at the root because there is no parent level.
                if (string.IsNullOrEmpty(m_sLibraryFolderCache))
                    buttonUpFolder.Enabled = false;
                else
                    buttonUpFolder.Enabled = true;

                // The refresh hook runs after the list is filled; in the base class it enables
                // folder creation only inside a library.
                CustomRefreshActions();
                EvaluatebuttonOkState();

                // Re-applies the last sort without toggling, so refreshing keeps the user's order.
                if (m_iSortBy != -1)
                {
                    SharePointBrowseItem.SpSortByEnum sortColumn = (SharePointBrowseItem.SpSortByEnum)m_iSortBy;
                    SortSharePointBrowseByListeners(sortColumn, false);
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Check for whether or not the OK button should be enabled if the root folder of the site is selected
        /// </summary>
        /// <returns>true if it should not be enabled</returns>
        protected virtual bool DisableOKSiteRoot()
        {
            // The base class never blocks OK at the site root; subclasses override this.
            return false;
        }

        /// <summary>
        /// Reports to the user that sharepoint is not yet configured, what the problem is, and that
        /// you need to enter a site to connect to
        /// </summary>
        private void HandleSharePointNotConfigured()
        {
            // Only an empty root means the site is unusable, since an empty subfolder is normal.
            // Retry closes the dialog.
            if (string.IsNullOrEmpty(m_sLibraryFolderCache))
            {
                DialogMessage diag = new DialogMessage(DialogMessage.DialogMessageEnum.Warn,
                    Mirilix.Properties.Resources.WarnStrEmptySharePointSite);
                diag.ShowDialog(this);

                DialogResult = DialogResult.Retry;
            }
        }

        /// <summary>
        /// The message still has the option to continue running, with the "Library not found"
        /// message in the dialog as well as the root folders presented
        /// </summary>
        private void HandleSharePointLibraryMissing()
        {
            // The dialog stays usable after this error: the folder goes back to the root, the
            // stored last-accessed folder is cleared so it is not tried again, and the library
            // list is shown.
            DialogMessage diag = new DialogMessage(DialogMessage.DialogMessageEnum.Err,
                string.Format(Mirilix.Properties.Resources.ErrStrMissingSharePointLibrary, m_sSelectedDocumentLibrary));
            diag.ShowDialog(this);

            LibraryFolder = string.Empty;

            if (!string.IsNullOrEmpty(m_oDMSSharePoint.DMSConfig.LastAccessedFolder))
            {
                m_oDMSSharePoint.DMSConfig.LastAccessedFolder = null;
            }

            comboBoxLibraryFolder.Text = "";
            m_dtableCacheRows = CreateGridsFromRoot();
        }

        /// <summary>
        /// The folder and sub folder information will either be cached or retrieved for the library
        /// </summary>
        /// <param name="pRebuildAllSiteData">bool flag for whether or not to rebuild all site data</param>
        protected void LoadRemoteData(bool pRebuildAllSiteData)
        {
            // The table cache is always emptied, including its root entry, so CreateGridsFromRoot
            // rebuilds from the current library list.
            m_dictDataCache.Clear();

            if (!string.IsNullOrEmpty(m_sSelectedDocumentLibrary) &&
                m_dictDataNodesLibraryCache.ContainsKey(m_sSelectedDocumentLibrary))
            {
                // Dropping the node and filter entries kept under the selected library's name
                // forces VerifyOrCorrectDocLibrary to fetch those rows again.
                m_dictDataNodesLibraryCache.Remove(m_sSelectedDocumentLibrary);
                if (m_dictLibraryFilterCache.ContainsKey(m_sSelectedDocumentLibrary))
                    m_dictLibraryFilterCache.Remove(m_sSelectedDocumentLibrary);
            }

            m_dtableCacheRows = null;

            // A full rebuild also forgets every cached library and filter from the previous site,
            // then requests the list collection again.
            if (pRebuildAllSiteData == true)
            {
                //Clear out the context of the last site
                m_dictDataNodesLibraryCache.Clear();
                m_dictLibraryFilterCache.Clear();

                XmlElement libraryItems = null;
                // A failed list request is ignored, and GetProjectList receives null instead.
                try //Some sites don't have certain libraries related to them, and the exception breaks
                {
                    libraryItems = m_oDMSSharePoint.GetListCollection(true);
                }
                catch
                {
                    //Do nothing if the site doesn't have those libraries - continue anyway
                }

                // Two maps are built from the same response; the lowercase variant is passed on to
                // GetListContentType.
                m_dictSiteLibraries = m_oDMSSharePoint.GetProjectList(libraryItems, false);
                m_dictSiteLibrariesLowercase = m_oDMSSharePoint.GetProjectList(libraryItems, true);

                if (!(m_dictSiteLibraries == null))
                {
                    comboBoxLibraryFolder.Items.Clear();
                    // The combo lists library names, which are the map's keys.
                    comboBoxLibraryFolder.Items.AddRange(m_dictSiteLibraries.Keys.ToArray());
                    comboBoxLibraryFolder.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

                    AutoCompleteStringCollection library = new AutoCompleteStringCollection();
                    m_dictLowercaseLibraryName = new Dictionary<String, String>();

                    foreach (string libKey in m_dictSiteLibraries.Keys)
                    {
                        library.Add(libKey);
                        // Dictionary.Add throws when two library names differ only in case.
                        // LoadRemoteData has no catch of its own, so the exception reaches its
                        // caller's catch.
                        m_dictLowercaseLibraryName.Add(libKey.ToLower(), libKey);
                    }

                    comboBoxLibraryFolder.AutoCompleteCustomSource = library;
                    comboBoxLibraryFolder.AutoCompleteSource = AutoCompleteSource.CustomSource;
                    // Shows the current folder again once the items are replaced, because the item
                    // reset can alter the text.
                    comboBoxLibraryFolder.Text = m_sLibraryFolderCache;
                    comboBoxLibraryFolder.SelectionLength = 0;
                }
                else
                {
                    PDFUtil.Report.Err("SharePoint - failed to acquire list of document libraries");
                }
            }

            // Inside a library the rows are verified and loaded, and on success cached under the
            // folder path; at the root the library list is shown as folders.
            if (!string.IsNullOrEmpty(m_sLibraryFolderCache))
            {
                if (VerifyOrCorrectDocLibrary())
                {
                    m_dictDataCache[LibraryFolder] = m_dtableCacheRows;
                }
            }
            else
            {
                m_dtableCacheRows = CreateGridsFromRoot();
            }

            // Always redraws, including after a missing-library reset to the root.
            RefreshCurrentFolder();
        }

        /// <summary>
        /// Verify the selected library exists on the site, correcting its case if needed, and load
        /// its rows either from the cache or from the site
        /// </summary>
        /// <returns>Indicates if selected library is valid according to Dictionaries</returns>
        private bool VerifyOrCorrectDocLibrary()
        {
            // The selected name must match a library key, ignoring case, or the missing-library
            // path runs.
            if (m_dictSiteLibraries.Keys.Contains(m_sSelectedDocumentLibrary, StringComparer.CurrentCultureIgnoreCase))
            {
                // When the name does not appear verbatim among the map's values, the configured
                // casing replaces the typed one. For example, "docs/sub" for a library named
                // "Docs" becomes "Docs/sub" in the combo, the selected library becomes "Docs", and
                // the folder path is updated to match.
                if (!m_dictSiteLibraries.Values.Contains(m_sSelectedDocumentLibrary))
                {
                    // The user input the case format incorrectly (i.e. Library instead of library)
                    // so we need to switch the LibraryFolder and LibraryFolderPath
                    string correctLibraryFolder = this.m_dictLowercaseLibraryName[this.m_sSelectedDocumentLibrary.ToLower()];
                    comboBoxLibraryFolder.Text = comboBoxLibraryFolder.Text.Replace(m_sSelectedDocumentLibrary, correctLibraryFolder);
                    m_sSelectedDocumentLibrary = correctLibraryFolder;
                    m_sLibraryFolderCache = comboBoxLibraryFolder.Text;
                }

                // Cached nodes are reused unless the filter has widened. In that case
                // SaveLibraryFilterCache fetches and builds the table itself, and the method
                // returns early without re-checking the hidden path.
                if (m_dictDataNodesLibraryCache.ContainsKey(m_sLibraryFolderCache))
                {
                    if (LibrarySettingChanged())
                    {
                        SaveLibraryFilterCache();
                        return true;
                    }
                    else
                    {
                        m_lCacheRows = m_dictDataNodesLibraryCache[m_sLibraryFolderCache];
                    }
                }
                else
                {
                    // Content types are requested first when the always-get-metadata preference is
                    // set or the dialog is save-as.
                    if (APreferences.Keg.DMSSharePointAlwaysGetMetadata || this is DialogSharePointSaveAs)
                    {
                        m_oDMSSharePoint.GetListContentType(m_dictSiteLibraries[m_sSelectedDocumentLibrary], m_sSelectedDocumentLibrary, m_dictSiteLibrariesLowercase);
                    }
                    // The nodes and the filter used to fetch them are cached together under the
                    // folder path, which lets LibrarySettingChanged later decide whether a refetch
                    // is needed.
                    m_lCacheRows =
                        m_oDMSSharePoint.GetFileFolderInfo(m_dictSiteLibraries[m_sSelectedDocumentLibrary], true,
                        m_sLibraryFolderCache, null, null, null);

                    m_dictDataNodesLibraryCache.Add(m_sLibraryFolderCache, m_lCacheRows);
                    this.m_dictLibraryFilterCache.Add(m_sLibraryFolderCache, m_oDMSSharePoint.DownloadFileFilter);
                }

                // The displayable table is rebuilt from the nodes on every call, whether they were
                // cached or just fetched.
                this.m_dtableCacheRows = m_oDMSSharePoint.GetTableFromDataSet(m_lCacheRows, m_sLibraryFolderCache);

                // The first rows of a site are also where the hidden path segment can be detected.
                EvalDocLibraryPath();

                return true;
            }
            else
            {
                // Returning false stops LoadRemoteData from caching, since the handler has already
                // switched the view to the root.
                HandleSharePointLibraryMissing();
                return false;
            }
        }

        /// <summary>
        /// Verify if the user has changed the filter for the selected library.
        /// </summary>
        /// <returns>library filter changed</returns>
        private bool LibrarySettingChanged()
        {
            // A single custom filter never changes, so cached results always apply.
            if (comboBoxFileType.Items.Count == 1)
            {
                return false;
            }
            else
            {
                // Besides the result, each branch writes the matching filter to
                // DownloadFileFilter, so the next fetch uses it. The last entry means All, and it
                // counts as unchanged only when the cached fetch was also All.
                if (comboBoxFileType.SelectedIndex == comboBoxFileType.Items.Count - 1) //use All Files from dialog
                {
                    m_oDMSSharePoint.DownloadFileFilter = DMSFileFilterType.All;

                    if (m_sSelectedDocumentLibrary != null &&
                        m_dictLibraryFilterCache.ContainsKey(m_sSelectedDocumentLibrary) &&
                       (m_dictLibraryFilterCache[m_sSelectedDocumentLibrary] == DMSFileFilterType.All))
                    {
                        return false;
                    }
                }
                else if (comboBoxFileType.Items.Count > 2 && comboBoxFileType.SelectedIndex == 1) //use Image Files
                {
                    m_oDMSSharePoint.DownloadFileFilter = DMSFileFilterType.Image;

                    if (m_sSelectedDocumentLibrary != null &&
                        m_dictLibraryFilterCache.ContainsKey(m_sSelectedDocumentLibrary) &&
                       (m_dictLibraryFilterCache[m_sSelectedDocumentLibrary] ==
                        DMSFileFilterType.Image || m_dictLibraryFilterCache[m_sSelectedDocumentLibrary] == DMSFileFilterType.All))
                    {
                        return false;
                    }
                }
                else
                {
                    // Every other index means PDF, and a cached PDF or All fetch is enough for it.
                    m_oDMSSharePoint.DownloadFileFilter = DMSFileFilterType.PDF;

                    if (m_sSelectedDocumentLibrary != null &&
                        m_dictLibraryFilterCache.ContainsKey(m_sSelectedDocumentLibrary))
                    {
                        if (m_dictLibraryFilterCache[m_sSelectedDocumentLibrary] ==
                            DMSFileFilterType.PDF || m_dictLibraryFilterCache[m_sSelectedDocumentLibrary] ==
                            DMSFileFilterType.All)
                        {
                            return false;
                        }
                    }
                }
            }
            // No cached entry, or a narrower cached filter, counts as a change. For example,
            // cached PDF rows followed by a choice of Image return true, and the caller refetches.
            return true;
        }

        /// <summary>
        /// Update the cache of nodes so that we can preserve what the last library filter
        /// was for the given folder
        /// </summary>
        private void SaveLibraryFilterCache()
        {
            try
            {
                // Does nothing at the root. Inside a library it fetches with the filter just set,
                // overwrites the node and filter caches for the folder, and reseeds the table
                // cache with this folder only, dropping the root entry.
                if (!string.IsNullOrEmpty(m_sSelectedDocumentLibrary))
                {
                    m_lCacheRows =
                        m_oDMSSharePoint.GetFileFolderInfo(m_dictSiteLibraries[m_sSelectedDocumentLibrary], true,
                        m_sLibraryFolderCache, null, null, null);
                    m_dictDataNodesLibraryCache[m_sLibraryFolderCache] = m_lCacheRows;
                    m_dictLibraryFilterCache[m_sLibraryFolderCache] = m_oDMSSharePoint.DownloadFileFilter;

                    m_dtableCacheRows = m_oDMSSharePoint.GetTableFromDataSet(m_lCacheRows, m_sLibraryFolderCache);
                    m_dictDataCache.Clear();
                    m_dictDataCache.Add(m_sLibraryFolderCache, m_dtableCacheRows);
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Create the root data grid
        /// </summary>
        /// <returns>table of the site's libraries as folders</returns>
        private DataTable CreateGridsFromRoot()
        {
            DataTable tableToReturn = null;

            try
            {
                // "_root_" shares the table cache with the folder paths and is cleared whenever
                // LoadRemoteData or SaveLibraryFilterCache empties it.
                if (m_dictDataCache.Keys.Contains("_root_"))
                {
                    tableToReturn = m_dictDataCache["_root_"];
                }
                else
                {
                    // The table is created before the loop, so if building the rows fails, the
                    // catch returns it with its columns and no rows, and it is not cached.
                    tableToReturn = new DataTable();
                    tableToReturn.Columns.Add("documentName");
                    tableToReturn.Columns.Add("IsSubFolder");

                    foreach (string dictKey in m_dictSiteLibraries.Keys)
                    {
                        DataRow dr = tableToReturn.NewRow();
                        // Each library key becomes one folder row, so the root view lists the
                        // libraries in the map's key order.
                        dr[0] = dictKey;
                        dr["IsSubFolder"] = "Yes";
                        tableToReturn.Rows.Add(dr);
                    }

                    // as I could refresh at the root folder, let's cache it
                    m_dictDataCache.Add("_root_", tableToReturn);
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }

            return tableToReturn;
        }

        protected virtual bool ExtensionAllowedByFilter(string pExtension)
        {
            // A single custom entry accepts only an extension equal to DownloadFileFilterString,
            // ignoring case.
            if (comboBoxFileType.Items.Count == 1)
            {
                if (pExtension.ToLower() == m_oDMSSharePoint.DownloadFileFilterString.ToLower())
                {
                    return true;
                }
            }
            else
            {
                // The last entry accepts every extension.
                if (comboBoxFileType.SelectedIndex == comboBoxFileType.Items.Count - 1)
                {
                    return true;
                }
                else
                {
                    if (comboBoxFileType.SelectedIndex == 0)
                    {
                        // Index 0 accepts pdf and bex, ignoring case. The base class returns false
                        // for any other index, such as Image at 1, and leaves those to an
                        // override.
                        if (pExtension.ToLower() == "pdf" || pExtension.ToLower() == "bex")
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        #endregion

        #region Listview

        /// <summary>
        /// Navigate either up or down to the sub folder depending
        /// </summary>
        /// <param name="pDown">bool flag indicating whether we are down or not</param>
        protected void NavigateVertically(bool pDown)
        {
            // An empty name makes SetLibraryFolder use the selected list item when going down.
            SetLibraryFolder(pDown, string.Empty);
        }

        /// <summary>
        /// Navigate either up or down to the sub folder depending
        /// </summary>
        /// <param name="pDown">bool flag indicating whether we are down or not</param>
        private void SetLibraryFolder(bool pDown, string selectedItem)
        {
            try
            {
                // Going down appends a typed name, or else the first selected item, with "/", or
                // uses it alone at the root. Going down through the list needs a selection.
                if (pDown)
                {
                    string whatWeNeed = string.Empty;

                    if (!string.IsNullOrEmpty(selectedItem)) //Typed in values
                    {
                        whatWeNeed = selectedItem; //send down the folder
                    }
                    else //Use the listview instead
                    {
                        whatWeNeed = listViewSharePointBrowse.SelectedItems[0].Text; //find the child node
                    }

                    if (string.IsNullOrEmpty(m_sLibraryFolderCache))
                        LibraryFolder = whatWeNeed ;
                    else
                        LibraryFolder = m_sLibraryFolderCache + "/" + whatWeNeed;
                }
                else
                {
                    // Going up cuts at the last '/'. "Docs/Sub/Deep" becomes "Docs/Sub", and
                    // Math.Max turns the -1 for "Docs" into 0, giving the empty root.
                    int iLastSeparator = Math.Max(0, m_sLibraryFolderCache.LastIndexOf('/'));
                    LibraryFolder = m_sLibraryFolderCache.Substring(0, iLastSeparator);
                }

                // The path is already set, so NavigateToSubFolder skips its own assignment and
                // only loads and displays it.
                NavigateToSubFolder(m_sLibraryFolderCache);
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Cache the given folder and sub folder path
        /// </summary>
        /// <param name="pSubFolder">decending sub folder</param>
        protected void NavigateToSubFolder(string pSubFolder)
        {
            try
            {
                // Assigning only on a difference avoids recomputing the selected library for the
                // same path.
                if (m_sLibraryFolderCache != pSubFolder)
                    LibraryFolder = pSubFolder;

                comboBoxLibraryFolder.Text = m_sLibraryFolderCache;

                // At the root the selected library is cleared and the cached or rebuilt library
                // list is shown.
                if (string.IsNullOrEmpty(m_sLibraryFolderCache))
                {
                    //handles the up folder condition
                    m_sSelectedDocumentLibrary = m_sLibraryFolderCache;
                    m_dtableCacheRows = CreateGridsFromRoot();
                }
                else
                {
                    // A table cached for this path is reused. Otherwise the folder is fetched, and
                    // its nodes, filter and table are cached. The fetch looks up the selected
                    // library in m_dictSiteLibraries, and an unknown name throws there and is
                    // reported by the catch.
                    if (m_dictDataCache.Keys.Contains(this.LibraryFolder))
                    {
                        this.m_dtableCacheRows = m_dictDataCache[(this.LibraryFolder)];
                    }
                    else
                    {
                        this.m_lCacheRows = m_oDMSSharePoint.GetFileFolderInfo(
                            m_dictSiteLibraries[m_sSelectedDocumentLibrary], true, m_sLibraryFolderCache, null, null, null);
                        this.m_dictDataNodesLibraryCache[m_sLibraryFolderCache] = m_lCacheRows;
                        this.m_dictLibraryFilterCache[m_sLibraryFolderCache] = m_oDMSSharePoint.DownloadFileFilter;

                        this.m_dtableCacheRows = m_oDMSSharePoint.GetTableFromDataSet(m_lCacheRows, m_sLibraryFolderCache);
                        this.m_dictDataCache.Add(this.LibraryFolder, m_dtableCacheRows);
                    }
                    // The hidden segment is checked only when a folder inside a library was
                    // loaded, since root rows lack a libraryFolder column.
                    EvalDocLibraryPath();
                }

                // A name left from the previous folder is cleared before the new folder is shown.
                UpdateFileNameText(true);
                RefreshCurrentFolder();
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Find the hidden segments of the URL path to the Libaries/folders
        /// </summary>
        private void EvalDocLibraryPath()
        {
            try
            {
                // The hidden segment is worked out once per site, since SetSite clears it, unless
                // the ignore-hidden-paths preference is set. A value stored in the configuration
                // takes precedence.
                if (!APreferences.Keg.DMSSharePointIgnoreHiddenPaths &&
                    string.IsNullOrEmpty(m_sHiddenLibraryPath))
                {
                    if (!string.IsNullOrEmpty(this.m_oDMSSharePoint.DMSConfig.HiddenLibraryStr))
                    {
                        m_sHiddenLibraryPath =
                            m_oDMSSharePoint.DMSConfig.HiddenLibraryStr;
                    }
                    else if (!(string.IsNullOrEmpty(m_sSelectedDocumentLibrary)) &&
                        this.m_dtableCacheRows.Rows.Count > 0)
                    {
                        DataRow nodeSelected = m_dtableCacheRows.Rows[0];
                        string withHiddenSegment = (string)nodeSelected["libraryFolder"];
                        // If the first row's libraryFolder differs from the displayed path,
                        // ignoring case, the displayed part is removed and the rest is kept. For
                        // example, "sites/x/Docs/Sub" with "Docs/Sub" leaves "sites/x/", which is
                        // stored in the configuration for reuse.
                        if (string.Compare(withHiddenSegment, m_sLibraryFolderCache, true) != 0)
                        {
                            //strip the displayable part, what's left is the hidden bits
                            m_sHiddenLibraryPath = withHiddenSegment.Replace(m_sLibraryFolderCache, "");
                            m_oDMSSharePoint.DMSConfig.HiddenLibraryStr = m_sHiddenLibraryPath;
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Not all Sharepoints will have this data present, just ignore if it's not
            }
        }

        /// <summary>
        /// Update the textbox output accordingly
        /// </summary>
        /// <param name="pClear">bool whether to clear or not</param>
        protected virtual void UpdateFileNameText(bool pClear)
        {
            // Passing true only clears the box, whatever is selected.
            if (pClear)
            {
                textBoxFileName.Text = "";
                return;
            }

            if (listViewSharePointBrowse.SelectedItems.Count > 1)
            {
                // Several selected names are written quoted and space-separated, for example
                // "\"a.pdf\" \"b.pdf\"", with the trailing space trimmed, which is the form
                // FileNames parses.
                StringBuilder sTextBoxInput = new StringBuilder();
                foreach (ListViewItem selectedItem in listViewSharePointBrowse.SelectedItems)
                {
                    sTextBoxInput.Append("\"");
                    sTextBoxInput.Append(selectedItem.Text);
                    sTextBoxInput.Append("\" ");
                }

                textBoxFileName.Text = sTextBoxInput.ToString().Trim();
            }
            else
            {
                // With a single item the name is written unquoted. This path requires at least one
                // selected item, which CommonListViewItemSelected checks before calling.
                textBoxFileName.Text = listViewSharePointBrowse.SelectedItems[0].Text;
            }
        }

        /// <summary>
        /// Custom load actions
        /// </summary>
        /// <remarks>
        /// This is here for not breaking subclasses
        /// </remarks>
        protected virtual void CustomLoadActions()
        {
        }

        /// <summary>
        /// Reset OpenOnCheckout
        /// </summary>
        protected virtual void ResetOpenOnCheckout()
        {
        }
        
        /// <summary>
        /// Custom refresh actions
        /// </summary>
        /// <remarks>
        /// This is here for not breaking subclasses
        /// </remarks>
        protected virtual void CustomRefreshActions()
        {
            // Folder creation needs a library to create in, so the button is disabled at the root.
            if (string.IsNullOrEmpty(LibraryFolder))
            {
                buttonCreateFolder.Enabled = false;
                return;
            }

            buttonCreateFolder.Enabled = true;
        }

        /// <summary>
        /// Handle creating of a new folder
        /// </summary>
        private void CreateNewFolderInSharePoint()
        {
            try
            {
                DialogSharePointCreateFolder diag = new DialogSharePointCreateFolder();
                if (diag.ShowDialog(this) == DialogResult.OK)
                {
                    // The new folder goes directly under the current folder.
                    string newFolder = LibraryFolder + "/" + diag.NewFolderName;
                    bool folderExists;
                    // The list is reloaded, without rebuilding the library list, only when the
                    // call succeeds and the folder did not already exist.
                    if (m_oDMSSharePoint.NewSubFolder(newFolder, out folderExists) == true)
                    {
                        //Only refresh the folder list if success in adding new folder
                        if (!folderExists)
                            LoadRemoteData(false);
                    }
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Sort the share point browser dialog according to multiple types of listeners
        /// </summary>
        /// <param name="pSortColumn"></param>
        /// <param name="refreshSortState"></param>
        private void SortSharePointBrowseByListeners(SharePointBrowseItem.SpSortByEnum pSortColumn, bool refreshSortState)
        {
            try
            {
                // With fewer than two rows in the current table there is nothing to reorder.
                if (m_dtableCacheRows == null || m_dtableCacheRows.Rows.Count < 2)
                    return;

                SortOrder sortOrder = SortOrder.Ascending;
                // A column's first request records Ascending. Later requests with toggling flip
                // it, and re-applies reuse it. Clicking Name three times gives Ascending,
                // Descending, then Ascending.
                if (m_dictSortState.Keys.Contains(pSortColumn))
                {
                    if (refreshSortState)
                    {
                        if (m_dictSortState[pSortColumn] == SortOrder.Descending)
                        {
                            sortOrder = SortOrder.Ascending;
                        }
                        else
                        {
                            sortOrder = SortOrder.Descending;
                        }

                        m_dictSortState[pSortColumn] = sortOrder;
                    }
                    else
                    {
                        sortOrder = m_dictSortState[pSortColumn];
                    }
                }
                else
                {
                    m_dictSortState.Add(pSortColumn, sortOrder);
                }

                // The sort key is set on the type before List.Sort, which uses the items' own
                // default comparison. m_iSortBy records it for the re-sort after each refresh.
                SharePointBrowseItem.SortBy = pSortColumn;
                this.m_iSortBy = (int)pSortColumn;

                List<SharePointBrowseItem> lItems = new List<SharePointBrowseItem>();
                foreach (SharePointBrowseItem item in this.listViewSharePointBrowse.Items)
                {
                    lItems.Add(item);
                }

                // Descending order is produced by reversing the ascending result.
                lItems.Sort();
                if (sortOrder == SortOrder.Descending)
                    lItems.Reverse();

                // Items.Clear drops the selection, so the selected items are remembered and
                // reselected by reference after the items are added back.
                List<SharePointBrowseItem> selectedItems = null;
                //remember selected items to enforce selection after re-adding to list below
                if (this.listViewSharePointBrowse.SelectedItems.Count > 0)
                {
                    selectedItems = new List<SharePointBrowseItem>();
                    foreach (SharePointBrowseItem item in this.listViewSharePointBrowse.SelectedItems)
                    {
                        selectedItems.Add(item);
                    }
                }


                this.listViewSharePointBrowse.Items.Clear();
                foreach (SharePointBrowseItem item in lItems)
                {
                    this.listViewSharePointBrowse.Items.Add(item);
                }

                //re-select after all items readded
                if (selectedItems != null)
                {
                    foreach (SharePointBrowseItem item in this.listViewSharePointBrowse.Items)
                    {
                        if (selectedItems.Contains(item))
                            item.Selected = true;
                    }
                }

                this.listViewSharePointBrowse.Focus();
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// This is root method for common event handling. NOTE:if makes any
        /// changes here, then need to make changes in the derived dialog
        /// DialogSharePointBrowse's method.
        /// </summary>
        protected virtual void CommonListViewItemSelected(bool pOkToNavigate, bool pOkToExit)
        {
            // The first selected item decides. A folder is entered or clears the name box, and a
            // file fills the name box and may submit through the OK handler.
            if (listViewSharePointBrowse.SelectedItems.Count > 0)
            {
                if (((SharePointBrowseItem)listViewSharePointBrowse.SelectedItems[0]).IsFolder)
                {
                    if (pOkToNavigate)
                        NavigateVertically(true);
                    else
                        UpdateFileNameText(true);
                }
                else
                {
                    UpdateFileNameText(false);

                    if (pOkToExit)
                        buttonOK_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Check against current files and if entry is a folder or not
        /// </summary>
        /// <param name="entry">entry</param>
        /// <param name="isFolder">bool flag for whether the string entry is a folder or not</param>
        /// <returns>bool whether the file exists in the current libarary or not</returns>
        private bool checkDocExistInLibrary(string entry, out bool isFolder)
        {
            // Searches the current table for a name equal to the entry, ignoring case; the first
            // match wins. It returns true for files as well as folders, and isFolder tells them
            // apart.
            isFolder = false;

            foreach (DataRow dr in m_dtableCacheRows.Rows)
            {
                if (string.Compare((string)dr["documentName"], entry, true) == 0)
                {
                    if ((string)dr["IsSubFolder"] == "Yes")
                        isFolder = true;

                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Site

        private void comboBoxSharePointSite_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A pick from the drop-down counts as a configured site, since every item is either an
            // alias or a configured site.
            SetSite(true);
        }

        private void comboBoxSharePointSite_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                // A typed site confirmed with Return may be unknown, so SetSite is allowed to
                // create and log in to a new connection.
                SetSite(false);
            }
        }

        private void comboBoxSharePointSite_TextChanged(Object sender, EventArgs e)
        {
            try
            {
                // Wired to TextUpdate, so only user edits reach this handler. Change Site is
                // enabled while the text differs from the active site, compared case-sensitively.
                if (!string.IsNullOrEmpty(comboBoxSharePointSite.Text))
                {
                    if (comboBoxSharePointSite.Text != m_oDMSSharePoint.DMSConfig.Site)
                    {
                        buttonChangeSite.Enabled = true;
                    }
                    else
                    {
                        buttonChangeSite.Enabled = false;
                    }
                }
                else
                {
                    buttonChangeSite.Enabled = false;
                }
            }
            catch //CQ19566 can crash if the config data for the combobox wasn't set correctly
            {
                // If the active configuration cannot be read, Change Site stays enabled so the
                // user can still switch.
                buttonChangeSite.Enabled = true;
            }
        }

        /// <summary>
        /// When focus is lost reset the combo back to the current user's site
        /// </summary>
        private void comboBoxSharePointSite_Loss(Object sender, EventArgs e)
        {
            try
            {
                // Reverts the typed text on Leave, unless focus moved to Change Site, whose click
                // still needs the typed value.
                if (!this.buttonChangeSite.ContainsFocus && this.comboBoxSharePointSite.Text != m_oDMSSharePoint.DMSConfig.Site)
                {
                    //make sure the text in the textbox is the current site again and not the user-inputted site
                    comboBoxSharePointSite.Text = m_oDMSSharePoint.DMSConfig.Site;
                }
            }
            catch
            {
            }
        }

        private void buttonChangeSite_Click(object sender, EventArgs e)
        {
            SetSite(false);
        }

        private void SetSite(bool pIsSiteInConfigChange)
        {
            SetSite(pIsSiteInConfigChange, comboBoxSharePointSite.Text);
        }

        /// <summary>
        /// Code to swap the SharePoint Site based on input
        /// </summary>
        /// <param name="pIsSiteInConfigChange">Was the site alias already in the configurations?</param>
        /// <param name="sharepointsite"></param>
        private void SetSite(bool pIsSiteInConfigChange, string sharepointsite)
        {
            try
            {
                bool containsAlias = false;

                // An alias chosen from the drop-down is translated to its site first.
                if (m_dictAliasesSites.ContainsKey(sharepointsite))
                {
                    //Because we expose the alias via a drop down, we need to set this flag to deal
                    //with the circumstances where the site IS in the user configs if the alias
                    //was set in the combobox/dropdown selection.
                    sharepointsite = m_dictAliasesSites[sharepointsite];
                    containsAlias = true;
                }

                if (!containsAlias)
                {
                    // A site matching a configuration, ignoring case, is treated as known.
                    // Otherwise the factory's CleanSiteName is applied and the match tried once
                    // more.
                    if (m_dictSiteConfigs.Keys.Contains(sharepointsite, StringComparer.OrdinalIgnoreCase))
                    {
                        containsAlias = true;
                    }
                    else
                    {
                        // See if if it's the site with a space where we couldn't use it, or the ? used instead in a URL
                        sharepointsite = m_oDMSSharePoint.DMSConfig.DMSFactory.CleanSiteName(sharepointsite);
                        if (m_dictSiteConfigs.Keys.Contains(sharepointsite, StringComparer.OrdinalIgnoreCase))
                        {
                            containsAlias = true;
                        }
                    }
                }


                // A known site that is not an exact key is replaced by its configured casing from
                // the lowercase map.
                if (containsAlias && !( m_dictSiteConfigs.Keys.Contains(sharepointsite)))
                {
                    sharepointsite = this.m_dictLowercaseSiteName[sharepointsite.ToLower()];
                }

                // Shows the resolved site. Invalidate repaints the combo so its autocomplete
                // colours are redrawn.
                comboBoxSharePointSite.Text = sharepointsite;
                comboBoxSharePointSite.Invalidate(); //Refresh auto-complete colors

                // Selecting the active site again, ignoring case, keeps the current connection and
                // data.
                if (m_oDMSSharePoint != null && string.Compare(sharepointsite, m_oDMSSharePoint.DMSConfig.Site, true) == 0)
                    return;

                if (pIsSiteInConfigChange || containsAlias)
                {
                    // Known sites reuse the DMS object held by their configuration.
                    m_oCandidateDMSSharePoint = m_dictSiteConfigs[sharepointsite].DMS as DMSSharePoint;
                }
                else
                {
                    // An unknown site gets a new connection. If that fails, the combo reverts to
                    // the active site, or the dialog closes with Retry when there is none.
                    m_oCandidateDMSSharePoint = CreateNewDMSSharePoint(sharepointsite);

                    //close if trying to add invalid sharepoint site
                    if (m_oCandidateDMSSharePoint == null)
                    {
                        //Close out, fail, or set the drop down box back to valid lists

                        if (m_oDMSSharePoint != null)
                        {
                            this.comboBoxSharePointSite.Text = m_oDMSSharePoint.DMSConfig.Site;
                            this.comboBoxSharePointSite.SelectionLength = 0;

                        }
                        else
                        {
                            HandleNoValidSharePoint();
                        }

                        return;
                    }
                }

                //check user login attempt
                if (m_oCandidateDMSSharePoint.Login())
                {
                    // Only a successful login makes the candidate the active connection.
                    m_oDMSSharePoint = m_oCandidateDMSSharePoint;
                    // A configured document library takes precedence over the last accessed
                    // folder.
                    if (!string.IsNullOrEmpty(m_oDMSSharePoint.DMSConfig.DocumentLibrary))
                    {
                        // The folder to open is chosen in this order: the configured library, then
                        // the last-accessed folder if the store preference is set, otherwise the
                        // root.
                        LibraryFolder = m_oDMSSharePoint.DMSConfig.DocumentLibrary;
                    }
                    else if (APreferences.Keg.DMSStoreLastAccessedFolder && !string.IsNullOrEmpty(m_oDMSSharePoint.DMSConfig.LastAccessedFolder))
                    {
                        LibraryFolder = m_oDMSSharePoint.DMSConfig.LastAccessedFolder;
                    }
                    else
                    {
                        LibraryFolder = string.Empty;
                    }

                    // The hidden segment belongs to the previous site, so it is cleared here and
                    // EvalDocLibraryPath works it out again.
                    m_sHiddenLibraryPath = string.Empty;

                    // Called only for its side effect of setting the new DMS's DownloadFileFilter
                    // from the combo; the result is ignored.
                    LibrarySettingChanged();
                    ResetOpenOnCheckout();
                    // The full reload replaces the library list and all caches for the new site.
                    LoadRemoteData(true);
                }
                else if (m_oDMSSharePoint != null)
                {
                    // A failed login leaves the previous connection active and shows its site
                    // again.
                    this.comboBoxSharePointSite.Text = m_oDMSSharePoint.DMSConfig.Site;
                    this.comboBoxSharePointSite.SelectionLength = 0;
                }
                else
                {
                    HandleNoValidSharePoint();
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }

        }

        /// <summary>
        /// Report to the user that this SharePoint is not valid
        /// </summary>
        /// <remarks>
        /// This is called for a null config or a null DMS - perhaps it should be more clear?
        /// </remarks>
        private void HandleNoValidSharePoint()
        {
            string sWarn = Mirilix.Properties.Resources.ErrStrNoValidSharePointForBrowsing;
            Redline.Core.DoErrorMessage(sWarn);
            // Setting DialogResult on the shown modal dialog closes it, and Retry tells the caller
            // that no usable site was reached.
            DialogResult = DialogResult.Retry;
        }

        /// <summary>
        /// Code to setup and connect to a new SharePoint via the input of the user's supplied site name
        /// </summary>
        /// <param name="sharepointsite"></param>
        /// <returns></returns>
        private DMSSharePoint CreateNewDMSSharePoint(string sharepointsite)
        {
            try
            {
                // A new SharePoint2007 configuration is created for the entered site and
                // initialized before any login is tried.
                ADMSConfig sp = Redline.Core.DMSManager.CreateNewDMSConfig("SharePoint2007", -1);
                sp.Site = sharepointsite;
                sp.Initialize();

                bool loginSuccess = false;

                //Copy the current credentials unless default credentials are to be used
                if (this.m_oDMSSharePoint != null && !APreferences.Keg.DMSUseDefaultCredentials)
                {
                    // The current connection's credentials are copied into the new configuration
                    // unless the use-default-credentials preference is set.
                    m_oDMSSharePoint.DMSConfig.CopyCredentials(sp);
                }

                //there were credentials provided
                if (!string.IsNullOrEmpty(sp.LoginName) && !string.IsNullOrEmpty(sp.Password))
                    loginSuccess = true; //data was inputted correctly into the site

                bool done = false;

                // If the first login fails and copied credentials were present, the name and
                // password are cleared on both the configuration and the DMS, and the login is
                // tried once more.
                if ((sp.DMS as DMSSharePoint).Login())
                    done = true;
                else if (loginSuccess) //retry without the copied credentials
                {
                    sp.LoginName = string.Empty;
                    sp.Password = string.Empty;
                    (sp.DMS as DMSSharePoint).UserName = string.Empty;
                    (sp.DMS as DMSSharePoint).Password = string.Empty;
                    if ((sp.DMS as DMSSharePoint).Login())
                        done = true;
                }


                // Null means both attempts failed; every caller treats null as an invalid site.
                if (!done)
                    return null;

                return sp.DMS as DMSSharePoint;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                return null;
            }
        }

        #endregion

        #region Library Folder

        /// <summary>
        /// HAndle change of library folder
        /// </summary>
        private void comboBoxLibraryFolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips selection changes that happen before the library list has been loaded.
            if (m_dictSiteLibraries != null)
                HandleLibraryFolderChange(comboBoxLibraryFolder.Text);
        }

        private void comboBoxLibraryFolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                // On Return the library part of the typed path is checked ignoring case. A case
                // mismatch is corrected from the lowercase map, replacing each occurrence in the
                // text, and an unknown library reverts the text to the current folder.
                string sLibraryFolder = DMSSharePoint.GetSubFolderPath(comboBoxLibraryFolder.Text, "");
                if (m_dictSiteLibraries.Keys.Contains(sLibraryFolder, StringComparer.CurrentCultureIgnoreCase))
                {
                    if (!m_dictSiteLibraries.Keys.Contains(sLibraryFolder))
                    {
                        //The submitted folder didn't match case, but it did exist.
                        comboBoxLibraryFolder.Text = comboBoxLibraryFolder.Text.Replace(sLibraryFolder,
                            m_dictLowercaseLibraryName[sLibraryFolder.ToLower()]);
                    }

                    HandleLibraryFolderChange(comboBoxLibraryFolder.Text);
                }
                else
                    comboBoxLibraryFolder.Text = m_sLibraryFolderCache;
            }
        }

        /// <summary>
        /// When focus is lost reset the combo back to the current user's library
        /// </summary>
        private void comboBoxLibraryFolder_Loss(Object sender, EventArgs e)
        {
            // Leaving the combo discards any text that was never confirmed.
            if (comboBoxLibraryFolder.Text != this.m_sLibraryFolderCache)
            {
                //make sure the text in the combobox is the current library folder again
                comboBoxLibraryFolder.Text = this.m_sLibraryFolderCache;
            }
        }

        /// <summary>
        /// Handle state changes of the library folders
        /// </summary>
        /// <param name="pLibraryFolder"></param>
        private void HandleLibraryFolderChange(string pLibraryFolder)
        {
            // Sets the folder through the property, then verifies and loads its rows, then
            // redraws. A missing library has already been switched to the root by the time
            // RefreshCurrentFolder runs.
            this.LibraryFolder = pLibraryFolder;

            VerifyOrCorrectDocLibrary();
            RefreshCurrentFolder();
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            // Disposing the container also releases the context menu, the checkout image list and
            // the tooltip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout and event wiring. Note the TextUpdate link for the site combo, the
        /// Leave handlers that revert both combos, the two resource-supplied file-type entries, and
        /// the empty AcceptButton that leaves Enter to the key handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointBrowseBase));
            this.listViewSharePointBrowse = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDateModified = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFileSize = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderVersion = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripBrowser = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sortByToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dateModifiedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.typeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.versionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.versionHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.createFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.copyPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListCheckoutState = new System.Windows.Forms.ImageList(this.components);
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.labelFilename = new System.Windows.Forms.Label();
            this.comboBoxFileType = new System.Windows.Forms.ComboBox();
            this.labelLibraryPath = new System.Windows.Forms.Label();
            this.buttonUpFolder = new System.Windows.Forms.Button();
            this.buttonRetry = new System.Windows.Forms.Button();
            this.labelSubFolder = new System.Windows.Forms.Label();
            this.toolTipSharePointBrowse = new System.Windows.Forms.ToolTip(this.components);
            this.buttonCreateFolder = new System.Windows.Forms.Button();
            this.comboBoxSharePointSite = new System.Windows.Forms.ComboBox();
            this.comboBoxLibraryFolder = new System.Windows.Forms.ComboBox();
            this.buttonChangeSite = new System.Windows.Forms.Button();
            this.contextMenuStripBrowser.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // listViewSharePointBrowse
            // 
            resources.ApplyResources(this.listViewSharePointBrowse, "listViewSharePointBrowse");
            this.listViewSharePointBrowse.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderDateModified,
            this.columnHeaderType,
            this.columnHeaderFileSize,
            this.columnHeaderVersion});
            this.listViewSharePointBrowse.ContextMenuStrip = this.contextMenuStripBrowser;
            this.listViewSharePointBrowse.FullRowSelect = true;
            this.listViewSharePointBrowse.HideSelection = false;
            this.listViewSharePointBrowse.Name = "listViewSharePointBrowse";
            this.listViewSharePointBrowse.ShowItemToolTips = true;
            this.listViewSharePointBrowse.StateImageList = this.imageListCheckoutState;
            this.listViewSharePointBrowse.UseCompatibleStateImageBehavior = false;
            this.listViewSharePointBrowse.View = System.Windows.Forms.View.Details;
            this.listViewSharePointBrowse.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.DialogSharePointBrowseBase_ColumnClick);
            this.listViewSharePointBrowse.SelectedIndexChanged += new System.EventHandler(this.DialogSharePointBrowseBase_SelIndexChanged);
            this.listViewSharePointBrowse.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DialogSharePointBrowseBase_ListView_KeyDown);
            this.listViewSharePointBrowse.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DialogSharePointBrowseBase_ListView_MouseSingleClick);
            this.listViewSharePointBrowse.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.DialogSharePointBrowseBase_ListView_MouseDoubleClick);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // columnHeaderDateModified
            // 
            resources.ApplyResources(this.columnHeaderDateModified, "columnHeaderDateModified");
            // 
            // columnHeaderType
            // 
            resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
            // 
            // columnHeaderFileSize
            // 
            resources.ApplyResources(this.columnHeaderFileSize, "columnHeaderFileSize");
            // 
            // columnHeaderVersion
            // 
            resources.ApplyResources(this.columnHeaderVersion, "columnHeaderVersion");
            // 
            // contextMenuStripBrowser
            // 
            this.contextMenuStripBrowser.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sortByToolStripMenuItem,
            this.refreshToolStripMenuItem,
            this.versionHistoryToolStripMenuItem,
            this.toolStripSeparator1,
            this.createFolderToolStripMenuItem,
            this.toolStripSeparator2,
            this.copyPathToolStripMenuItem,
            this.propertiesToolStripMenuItem});
            this.contextMenuStripBrowser.Name = "contextMenuStripBrowser";
            resources.ApplyResources(this.contextMenuStripBrowser, "contextMenuStripBrowser");
            this.contextMenuStripBrowser.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripBrowser_Opening);
            // 
            // sortByToolStripMenuItem
            // 
            this.sortByToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nameToolStripMenuItem,
            this.dateModifiedToolStripMenuItem,
            this.typeToolStripMenuItem,
            this.fileSizeToolStripMenuItem,
            this.versionToolStripMenuItem});
            this.sortByToolStripMenuItem.Name = "sortByToolStripMenuItem";
            resources.ApplyResources(this.sortByToolStripMenuItem, "sortByToolStripMenuItem");
            // 
            // nameToolStripMenuItem
            // 
            this.nameToolStripMenuItem.Name = "nameToolStripMenuItem";
            resources.ApplyResources(this.nameToolStripMenuItem, "nameToolStripMenuItem");
            this.nameToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_sortByNameToolStripMenuItem_Click);
            // 
            // dateModifiedToolStripMenuItem
            // 
            this.dateModifiedToolStripMenuItem.Name = "dateModifiedToolStripMenuItem";
            resources.ApplyResources(this.dateModifiedToolStripMenuItem, "dateModifiedToolStripMenuItem");
            this.dateModifiedToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_sortByDateModifiedToolStripMenuItem_Click);
            // 
            // typeToolStripMenuItem
            // 
            this.typeToolStripMenuItem.Name = "typeToolStripMenuItem";
            resources.ApplyResources(this.typeToolStripMenuItem, "typeToolStripMenuItem");
            this.typeToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_sortByTypeToolStripMenuItem_Click);
            // 
            // fileSizeToolStripMenuItem
            // 
            this.fileSizeToolStripMenuItem.Name = "fileSizeToolStripMenuItem";
            resources.ApplyResources(this.fileSizeToolStripMenuItem, "fileSizeToolStripMenuItem");
            this.fileSizeToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_sortByFileSizeToolStripMenuItem_Click);
            // 
            // versionToolStripMenuItem
            // 
            this.versionToolStripMenuItem.Name = "versionToolStripMenuItem";
            resources.ApplyResources(this.versionToolStripMenuItem, "versionToolStripMenuItem");
            this.versionToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_sortByVersionToolStripMenuItem_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_buttonRefresh_Click);
            // 
            // versionHistoryToolStripMenuItem
            // 
            this.versionHistoryToolStripMenuItem.Name = "versionHistoryToolStripMenuItem";
            resources.ApplyResources(this.versionHistoryToolStripMenuItem, "versionHistoryToolStripMenuItem");
            this.versionHistoryToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_versionHistoryToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // createFolderToolStripMenuItem
            // 
            this.createFolderToolStripMenuItem.Name = "createFolderToolStripMenuItem";
            resources.ApplyResources(this.createFolderToolStripMenuItem, "createFolderToolStripMenuItem");
            this.createFolderToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_createFolderToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // copyPathToolStripMenuItem
            // 
            this.copyPathToolStripMenuItem.Name = "copyPathToolStripMenuItem";
            resources.ApplyResources(this.copyPathToolStripMenuItem, "copyPathToolStripMenuItem");
            this.copyPathToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_copyPathToolStripMenuItem_Click);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.DialogSharePointBrowseBase_propertiesToolStripMenuItem_Click);
            // 
            // imageListCheckoutState
            // 
            this.imageListCheckoutState.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(this.imageListCheckoutState, "imageListCheckoutState");
            this.imageListCheckoutState.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.BackColor = System.Drawing.Color.White;
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.TextChanged += new System.EventHandler(this.DialogSharePointBrowseBase_FileTextChanged);
            this.textBoxFileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DialogSharePointBrowseBase_FileTextKeyDown);
            // 
            // labelFilename
            // 
            resources.ApplyResources(this.labelFilename, "labelFilename");
            this.labelFilename.Name = "labelFilename";
            // 
            // comboBoxFileType
            // 
            resources.ApplyResources(this.comboBoxFileType, "comboBoxFileType");
            this.comboBoxFileType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFileType.DropDownWidth = 270;
            this.comboBoxFileType.FormattingEnabled = true;
            this.comboBoxFileType.Items.AddRange(new object[] {
            resources.GetString("comboBoxFileType.Items"),
            resources.GetString("comboBoxFileType.Items1")});
            this.comboBoxFileType.Name = "comboBoxFileType";
            this.comboBoxFileType.SelectedIndexChanged += new System.EventHandler(this.comboBoxFileType_SelectedIndexChanged);
            // 
            // labelLibraryPath
            // 
            resources.ApplyResources(this.labelLibraryPath, "labelLibraryPath");
            this.labelLibraryPath.Name = "labelLibraryPath";
            // 
            // buttonUpFolder
            // 
            resources.ApplyResources(this.buttonUpFolder, "buttonUpFolder");
            this.buttonUpFolder.Image = Mirilix.Properties.Resources.file_access_folder_level_up;
            this.buttonUpFolder.Name = "buttonUpFolder";
            this.toolTipSharePointBrowse.SetToolTip(this.buttonUpFolder, resources.GetString("buttonUpFolder.ToolTip"));
            this.buttonUpFolder.UseVisualStyleBackColor = true;
            this.buttonUpFolder.Click += new System.EventHandler(this.DialogSharePointBrowseBase_UpOneLevel);
            // 
            // buttonRetry
            // 
            resources.ApplyResources(this.buttonRetry, "buttonRetry");
            this.buttonRetry.Name = "buttonRetry";
            this.buttonRetry.UseVisualStyleBackColor = true;
            this.buttonRetry.Click += new System.EventHandler(this.buttonRetry_Click);
            // 
            // labelSubFolder
            // 
            resources.ApplyResources(this.labelSubFolder, "labelSubFolder");
            this.labelSubFolder.Name = "labelSubFolder";
            // 
            // buttonCreateFolder
            // 
            resources.ApplyResources(this.buttonCreateFolder, "buttonCreateFolder");
            this.buttonCreateFolder.Image = Mirilix.Properties.Resources.add_folder;
            this.buttonCreateFolder.Name = "buttonCreateFolder";
            this.toolTipSharePointBrowse.SetToolTip(this.buttonCreateFolder, resources.GetString("buttonCreateFolder.ToolTip"));
            this.buttonCreateFolder.UseVisualStyleBackColor = true;
            this.buttonCreateFolder.Click += new System.EventHandler(this.DialogSharePointBrowseBase_CreateNewFolder);
            // 
            // comboBoxSharePointSite
            // 
            resources.ApplyResources(this.comboBoxSharePointSite, "comboBoxSharePointSite");
            this.comboBoxSharePointSite.FormattingEnabled = true;
            this.comboBoxSharePointSite.Name = "comboBoxSharePointSite";
            this.comboBoxSharePointSite.SelectedIndexChanged += new System.EventHandler(this.comboBoxSharePointSite_SelectedIndexChanged);
            this.comboBoxSharePointSite.TextUpdate += new System.EventHandler(this.comboBoxSharePointSite_TextChanged);
            this.comboBoxSharePointSite.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxSharePointSite_KeyDown);
            this.comboBoxSharePointSite.Leave += new System.EventHandler(this.comboBoxSharePointSite_Loss);
            // 
            // comboBoxLibraryFolder
            // 
            resources.ApplyResources(this.comboBoxLibraryFolder, "comboBoxLibraryFolder");
            this.comboBoxLibraryFolder.FormattingEnabled = true;
            this.comboBoxLibraryFolder.Name = "comboBoxLibraryFolder";
            this.comboBoxLibraryFolder.SelectedIndexChanged += new System.EventHandler(this.comboBoxLibraryFolder_SelectedIndexChanged);
            this.comboBoxLibraryFolder.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxLibraryFolder_KeyDown);
            this.comboBoxLibraryFolder.Leave += new System.EventHandler(this.comboBoxLibraryFolder_Loss);
            // 
            // buttonChangeSite
            // 
            resources.ApplyResources(this.buttonChangeSite, "buttonChangeSite");
            this.buttonChangeSite.Name = "buttonChangeSite";
            this.buttonChangeSite.UseVisualStyleBackColor = true;
            this.buttonChangeSite.Click += new System.EventHandler(this.buttonChangeSite_Click);
            // 
            // DialogSharePointBrowseBase
            // 
            this.AcceptButton = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCreateFolder);
            this.Controls.Add(this.buttonChangeSite);
            this.Controls.Add(this.comboBoxLibraryFolder);
            this.Controls.Add(this.comboBoxSharePointSite);
            this.Controls.Add(this.labelSubFolder);
            this.Controls.Add(this.buttonRetry);
            this.Controls.Add(this.buttonUpFolder);
            this.Controls.Add(this.labelLibraryPath);
            this.Controls.Add(this.listViewSharePointBrowse);
            this.Controls.Add(this.labelFilename);
            this.Controls.Add(this.textBoxFileName);
            this.Controls.Add(this.comboBoxFileType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogSharePointBrowseBase";
            this.Load += new System.EventHandler(this.DialogSharePointBrowseBase_Load);
            this.Controls.SetChildIndex(this.comboBoxFileType, 0);
            this.Controls.SetChildIndex(this.textBoxFileName, 0);
            this.Controls.SetChildIndex(this.labelFilename, 0);
            this.Controls.SetChildIndex(this.listViewSharePointBrowse, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelLibraryPath, 0);
            this.Controls.SetChildIndex(this.buttonUpFolder, 0);
            this.Controls.SetChildIndex(this.buttonRetry, 0);
            this.Controls.SetChildIndex(this.labelSubFolder, 0);
            this.Controls.SetChildIndex(this.comboBoxSharePointSite, 0);
            this.Controls.SetChildIndex(this.comboBoxLibraryFolder, 0);
            this.Controls.SetChildIndex(this.buttonChangeSite, 0);
            this.Controls.SetChildIndex(this.buttonCreateFolder, 0);
            this.contextMenuStripBrowser.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
