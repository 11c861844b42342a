/*
 * Provides a modal dialog that lets the user pick a server site, walk its document libraries and
 * folders, and choose one or more files by name. Loading the form gathers configured sites from
 * ADMS and resolves a DMSSharePoint connection, then LoadRemoteData fetches the library list and
 * the current folder and UpdateGUI turns the cached DataTable into list items. Navigation (double
 * click, Enter, up button, typed paths) changes LibraryFolder, refills contentsDataTable from two
 * caches keyed by folder path, and redraws. OkButtonClicked checks the typed name, resolves pasted
 * URLs and relative paths, and sets DialogResult. Subclasses hook in through the virtual members.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Mirilix.Framework.Redline;
using Mirilix.Framework.Dialogs;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Properties;
using System.Text;
using System.Xml;

namespace DradeZa.DocumentManagementSystems.DMSDialogs
{
	/// <summary>
	/// Base for the open and save-as variants; the code tests `this is DialogSharePointOpen` and
	/// `this is DialogSharePointSaveAs` to switch filter defaults, the existence check on OK and
	/// the create-folder menu entry.
	/// </summary>
	public class DialogSharePointBrowseBase : Framework.Dialogs.Dialog
	{
		#region Global Variables

		/// <summary>
		/// Both slash kinds, used to split and trim typed relative paths in OkButtonClicked.
		/// </summary>
		protected char[] separators = new char[] { '/', '\\' };
		/// <summary>
		/// Active connection; every remote call, the site prefix of every built path and the
		/// checkout-owner test go through this object, and a site change replaces it only after a
		/// successful Login.
		/// </summary>
		protected DMSSharePoint m_oDMSSharePoint;

		/// <summary>
		/// Converted folder listings keyed by folder path, plus "_root_" for the synthetic list of
		/// libraries; cleared by every LoadRemoteData call.
		/// </summary>
		private Dictionary<string, DataTable> m_oCachedRemoteData;
		/// <summary>
		/// Last sort direction per column, so a repeated click toggles and a reload reapplies the
		/// same direction.
		/// </summary>
		private Dictionary<SharePointBrowseItem.SpSortByEnum, SortOrder> m_oSortOrderDict;
		/// <summary>
		/// Column index of the active sort, or -1 when nothing has been sorted yet; reapplied after
		/// filter changes and folder navigation.
		/// </summary>
		private int m_nActiveSortByColumn;
		/// <summary>
		/// Configured sites keyed by exact site string; membership here decides whether a typed
		/// site reuses a stored connection and whether OK registers a new site.
		/// </summary>
		private Dictionary<string, ADMSItem> m_oDefaultSites;
		/// <summary>
		/// Lower-cased site to exact site, used to restore the stored casing after a
		/// case-insensitive match.
		/// </summary>
		private Dictionary<string, string> m_oCurrentSiteDict;
		/// <summary>
		/// Site to display alias; the site combo lists the alias instead of the site when one
		/// exists.
		/// </summary>
		private Dictionary<string, string> m_oCurrentSiteAliasDict;
		/// <summary>
		/// Alias back to site, checked first when the user submits text in the site combo.
		/// </summary>
		private Dictionary<string, string> m_oCurrentSiteAliasReverseDict;
		private AutoCompleteStringCollection m_oSiteListCollection;
		/// <summary>
		/// Library name to the value passed to GetLibraryFolderContents and
		/// UpdateInCheckPermission; its keys are also the rows of the root listing. Null until the
		/// first full rebuild.
		/// </summary>
		private Dictionary<string, string> m_oCurrentLibraryDict;
		/// <summary>
		/// Lower-cased library name to its exact key, used to correct the casing of typed folder
		/// paths.
		/// </summary>
		private Dictionary<string, string> m_oCurrentLibraryDictLower;
		/// <summary>
		/// Raw XML listings keyed by folder path, kept apart from the DataTable cache so a listing
		/// can be reconverted without a fetch.
		/// </summary>
		private Dictionary<string, List<XmlNode>> m_oCachedRemoteXmlNodes;
		/// <summary>
		/// Filter type that was active when each cached listing was fetched; FilterTypeChanged
		/// reads it to decide whether a refetch is needed.
		/// </summary>
		private Dictionary<string, DMSFileFilterType> m_oFilterTypesBySite;

		/// <summary>
		/// Candidate connection for a site change, held until its Login succeeds.
		/// </summary>
		DMSSharePoint oNewSite;

		List<XmlNode> contentsXmlNodes;
		DataTable contentsDataTable;
		/// <summary>
		/// Key into m_oCurrentLibraryDict, derived from the folder path by
		/// DMSSharePoint.GetSiteFromUrl; empty means the dialog is at the root list of libraries.
		/// </summary>
		string m_sSite;
		/// <summary>
		/// Current folder path with forward slashes only, empty at the root.
		/// </summary>
		string m_sLibraryFolder;
		/// <summary>
		/// Extra path segment that the server reports in front of the library folder; prefixed in
		/// built paths and found once by PostLibraryFolderValidator.
		/// </summary>
		string m_sHiddenFolderPath;
		/// <summary>
		/// True from construction until the end of a successful Load, so that SelectedIndex changes
		/// made during setup do not trigger loads against caches that are still null.
		/// </summary>
		bool m_bDisableButtonChangeSite;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelFilename;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderDateModified;
		private System.Windows.Forms.Label labelLibraryPath;
		private System.Windows.Forms.Button buttonUpFolder;
		public System.Windows.Forms.Button buttonRetry;
		private System.Windows.Forms.Label labelSubFolder;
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
		private System.Windows.Forms.ImageList imageListCheckoutState;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemVersionHistory;
		private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCreateFolder;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		public System.Windows.Forms.TextBox textBoxFileName;
		public System.Windows.Forms.ToolTip toolTipSharePointBrowse;
		public System.Windows.Forms.ComboBox comboBoxLibraryFolder;
		public System.Windows.Forms.ComboBox comboBoxSharePointSite;
		public System.Windows.Forms.Button buttonChangeSite;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCopyPath;

		#endregion

		#region Constructors

		public DialogSharePointBrowseBase()
		{
			// Designer setup must run first because the fields below belong to the state that Load
			// fills in later.
			InitializeComponent();

			m_nActiveSortByColumn = -1;
			m_sLibraryFolder = string.Empty;
			m_sHiddenFolderPath = string.Empty;
			m_bDisableButtonChangeSite = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Must be set before the dialog is shown to start at a given site; if it is null, Load
		/// asks the user for a site URL.
		/// </summary>
		public DMSSharePoint ActiveDMS
		{
			get
			{
				return m_oDMSSharePoint;
			}
			set
			{
				m_oDMSSharePoint = value;
			}
		}

		/// <summary>
		/// Setting SelectedIndex raises comboBoxFileType_SelectedIndexChanged, which after Load may
		/// refetch the folder for the new filter.
		/// </summary>
		public void SetFilesFilter(int pIndex)
		{
			comboBoxFileType.SelectedIndex = pIndex;
		}

		public string LibraryFolderPlusHiddenSegment
		{
			get
			{
				// Hidden segment first, matching the order used by FullFilePath, so "Team/" plus
				// "Docs/Sub" gives "Team/Docs/Sub".
				return (m_sHiddenFolderPath + m_sLibraryFolder);
			}
		}

		public string LibraryFolder
		{
			get
			{
				return m_sLibraryFolder;
			}
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					// Backslashes are turned into slashes so that LastIndexOf("/") in
					// up-navigation and the "/" joins elsewhere see a single separator.
					m_sLibraryFolder = value.Replace(@"\", @"/");
					// Recomputing m_sSite on every assignment keeps the library key in step with
					// the path; null or empty input resets both to the root.
					m_sSite = DMSSharePoint.GetSiteFromUrl(m_sLibraryFolder, string.Empty);
				}
				else
				{
					m_sSite = string.Empty;
					m_sLibraryFolder = string.Empty;
				}
			}
		}

		public string FileName
		{
			get
			{
				return textBoxFileName.Text;
			}
			set
			{
				textBoxFileName.Text = value;
			}
		}

		/// <summary>
		/// Gets all of the file names and paths that were listed in the file name textbox (delimited with ")
		/// </summary>
		public List<string> FileNames
		{
			get
			{
				List<string> pFileNames = new List<string>();
				// Splitting on the quote character reverses the format written by
				// UpdateFileNameText: `"a.pdf" "b.pdf"` yields "a.pdf", " " and "b.pdf", and the
				// lone space is dropped below. Unquoted text comes back as a single entry.
				string[] sFiles = textBoxFileName.Text.Split(new string[] { @"""" }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string sFile in sFiles)
				{
					if (!string.IsNullOrEmpty(sFile) && sFile != " ")
					{
						pFileNames.Add(sFile);
					}
				}
				return pFileNames;
			}
		}

		public string FullFilePath
		{
			get
			{
				// At the root no library is chosen, so the text box is appended directly to the
				// site without the hidden segment or a slash.
				if (string.IsNullOrEmpty(m_sLibraryFolder))
				{
					return (m_oDMSSharePoint.DMSItem.Site + textBoxFileName.Text);
				}
				// Example: hidden "Team/", folder "Docs/Sub" and name "a.pdf" give the site
				// followed by "Team/Docs/Sub/a.pdf".
				return (m_oDMSSharePoint.DMSItem.Site + m_sHiddenFolderPath + m_sLibraryFolder + @"/" + textBoxFileName.Text);
			}
		}

		public string FullFilePathFolderOnly
		{
			get
			{
				return (m_oDMSSharePoint.DMSItem.Site + m_sHiddenFolderPath + m_sLibraryFolder);
			}
		}

		public bool AreMultipleFilesSelected
		{
			get
			{
				// Several selected items means the text box holds a quoted list and is read-only.
				return listViewSharePointBrowse.SelectedItems.Count > 1;
			}
		}

		public bool IsSelectedFileCheckedOutToMe
		{
			get
			{
				// State image 1 is the checkmark that UpdateGUI assigns to files checked out to
				// the current user; the order is fixed by the Images.Add calls in Load.
				return (listViewSharePointBrowse.SelectedItems.Count == 1 && listViewSharePointBrowse.SelectedItems[0].StateImageIndex == 1);
			}
		}

		public bool IsSelectedFileLockedByAnotherUser
		{
			get
			{
				// State image 0 is the lock that UpdateGUI assigns to files checked out to someone
				// else.
				return (listViewSharePointBrowse.SelectedItems.Count == 1 && listViewSharePointBrowse.SelectedItems[0].StateImageIndex == 0);
			}
		}

		#endregion

		#region Methods

		protected void DialogSharePointBrowseBase_Load(object sender, EventArgs e)
		{
			// The designer also raises Load; returning keeps it from reaching the network.
			if (this.DesignMode)
			{
				return;
			}

			try
			{
				// Site dictionaries are rebuilt from the filtered configuration on every load; a
				// site listed twice makes Dictionary.Add throw, which lands in the catch below and
				// shows the browse error.
				m_oDefaultSites = new Dictionary<string, ADMSItem>();
				m_oCurrentSiteDict = new Dictionary<string, string>();
				m_oCurrentSiteAliasDict = new Dictionary<string, string>();
				m_oCurrentSiteAliasReverseDict = new Dictionary<string, string>();

				foreach (ADMSItem item in ADMS.ADMSItemsFiltered)
				{
					if (item.DMSTypeValue == ADMSItem.DMSType.SharePoint2007 && !string.IsNullOrEmpty(item.Site))
					{
						m_oDefaultSites.Add(item.Site, item);
						m_oCurrentSiteDict.Add(item.Site.ToLower(), item.Site);

						if (!string.IsNullOrEmpty(item.SiteAlias))
						{
							m_oCurrentSiteAliasDict.Add(item.Site, item.SiteAlias);
							m_oCurrentSiteAliasReverseDict.Add(item.SiteAlias, item.Site);
						}
					}
				}

				// Without a connection or any configured site, the user must type a site URL;
				// cancelling closes the dialog with Cancel.
				if (m_oDMSSharePoint == null || m_oDefaultSites.Count == 0)
				{
					string message = Properties.Resources.WarnStrNoSharePointConfiguredYet;
					string title = Properties.Resources.StrChooseSharePointSite;
					DialogInputBox dlgSiteInput = new DialogInputBox(title, message);
					if (dlgSiteInput.ShowDialog(this) == DialogResult.OK)
					{
						// The typed text is URL-decoded before a connection is built and logged
						// in; a failed login returns null and ends in the browse error with
						// DialogResult Retry.
						m_oDMSSharePoint = NewDMSSharepoint(WebUtil.BBUrlDecode(dlgSiteInput.Value, true));
						if (m_oDMSSharePoint == null || m_oDMSSharePoint.DMSItem.Site == null)
						{
							NewSiteBrowseError();
							return;
						}
					}
					else
					{
						DialogResult = DialogResult.Cancel;
						return;
					}
				}
				else if (string.IsNullOrEmpty(m_oDMSSharePoint.DMSItem.Site))
				{
					// This happens when user tries to do a permissions check but the DMSItem stored in the file read-only state was
					// sanitized to remove the URL (so that in can't be used to bypass the PDF Document Permissions)
					foreach (string sSite in m_oDefaultSites.Keys)
					{
						// The loop only serves to take the first configured site; the break leaves
						// after one pass.
						m_oDMSSharePoint = m_oDefaultSites[sSite].DMS as DMSSharePoint;
						break;
					}
				}

				comboBoxSharePointSite.Text = m_oDMSSharePoint.DMSItem.Site;

				// The drop-down shows aliases where present, while the autocomplete source below
				// holds the plain site strings; AttemptToChangeSiteURL accepts either form.
				foreach (string sSite in m_oDefaultSites.Keys)
				{
					if (m_oCurrentSiteAliasDict.ContainsKey(sSite))
					{
						comboBoxSharePointSite.Items.Add(m_oCurrentSiteAliasDict[sSite]);
					}
					else
					{
						comboBoxSharePointSite.Items.Add(sSite);
					}
				}

				comboBoxSharePointSite.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
				m_oSiteListCollection = new AutoCompleteStringCollection();
				foreach (string sSite in m_oDefaultSites.Keys)
				{
					m_oSiteListCollection.Add(sSite);
				}
				comboBoxSharePointSite.AutoCompleteCustomSource = m_oSiteListCollection;
				comboBoxSharePointSite.AutoCompleteSource = AutoCompleteSource.CustomSource;
				comboBoxSharePointSite.SelectionLength = 0;

				// Caches are created here rather than in the constructor, so no handler that uses
				// them may run before this point, which is what m_bDisableButtonChangeSite guards.
				FormsUtil.LayoutListViewColumns(listViewSharePointBrowse);
				m_oCachedRemoteData = new Dictionary<string, DataTable>();
				m_oSortOrderDict = new Dictionary<SharePointBrowseItem.SpSortByEnum, SortOrder>();
				m_oCachedRemoteXmlNodes = new Dictionary<string, List<XmlNode>>();
				m_oFilterTypesBySite = new Dictionary<string, DMSFileFilterType>();

				if (m_oDMSSharePoint != null)
				{
					// The open dialog maps All to index 2 and Image to index 1; other dialogs map
					// All to index 1. Any other filter leaves the index at -1, which is set to 0
					// further down.
					if (this is DialogSharePointOpen)
					{
						if (m_oDMSSharePoint.FilterType == DMSFileFilterType.All)
						{
							comboBoxFileType.SelectedIndex = 2;
						}
						else if (m_oDMSSharePoint.FilterType == DMSFileFilterType.Image)
						{
							comboBoxFileType.SelectedIndex = 1;
						}
					}
					else
					{
						if (m_oDMSSharePoint.FilterType == DMSFileFilterType.All)
						{
							comboBoxFileType.SelectedIndex = 1;
						}
					}
				}

				// Subclass hook that runs before the state images and default filter index are
				// settled.
				CustomLoadActions();

				listViewSharePointBrowse.SmallImageList = PDFUtil.ICONINATOR.IconImageListSmall;
				// Index order matters: 0 marks a file locked by someone else and 1 a file checked
				// out to the user; UpdateGUI and the checkout properties use these numbers.
				imageListCheckoutState.Images.Add(Resources.lock_gold); // 0
				imageListCheckoutState.Images.Add(Resources.checkmark); // 1

				if (comboBoxFileType.SelectedIndex < 0)
				{
					comboBoxFileType.SelectedIndex = 0;
				}

				buttonUpFolder.Left = listViewSharePointBrowse.Left;
				// Centers the up button on the folder combo: a 28-pixel button beside a 21-pixel
				// combo sits 3 pixels higher (integer division of 7 by 2).
				buttonUpFolder.Top = comboBoxLibraryFolder.Top - ((buttonUpFolder.Height - comboBoxLibraryFolder.Height) / 2);

				// Places Retry just left of OK with both margins between: OK at 300, margin 3,
				// width 75 and margin 3 put Retry at 219.
				buttonRetry.Left = buttonOK.Left - buttonOK.Margin.Left - buttonRetry.Width - buttonRetry.Margin.Right;

				// When the site combo runs under the change-site button, both combos shrink to end
				// before the button; anchors are cleared during the resize and restored afterwards
				// so the combos still stretch with the form.
				if (comboBoxSharePointSite.Right > buttonChangeSite.Left)
				{
					comboBoxSharePointSite.Anchor = AnchorStyles.None;
					comboBoxLibraryFolder.Anchor = AnchorStyles.None;
					// Example: button left 400, its left margin 3, combo right margin 3 and combo
					// left 100 give a width of 294.
					int nNewWidthWhenButtonVisible = buttonChangeSite.Left - buttonChangeSite.Margin.Left - comboBoxSharePointSite.Margin.Right - comboBoxSharePointSite.Left;
					comboBoxSharePointSite.Width = nNewWidthWhenButtonVisible;
					comboBoxLibraryFolder.Width = nNewWidthWhenButtonVisible;
					comboBoxSharePointSite.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
					comboBoxLibraryFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				}

				// From here the filter combo handler may load data.
				m_bDisableButtonChangeSite = false;

				// A document library stored on the connection seeds the starting folder only when
				// no folder was given before the dialog opened.
				if (string.IsNullOrEmpty(m_sSite) && !string.IsNullOrEmpty(m_oDMSSharePoint.DMSItem.DocumentLibrary))
				{
					LibraryFolder = m_oDMSSharePoint.DMSItem.DocumentLibrary;
				}

				// Full rebuild: library list first, then the current folder or root listing.
				LoadRemoteData(true);
			}
			catch (Exception ex)
			{
				// Any failure during setup ends with the error message and DialogResult Retry.
				PDFUtil.Report.Err(ex);
				NewSiteBrowseError();
			}
		}

		void textBoxFileName_TextChanged(object sender, EventArgs e)
		{
			CheckOKButtonVisibility();
		}

		private void CheckOKButtonVisibility()
		{
			// Check for null or empty text
			if (string.IsNullOrEmpty(textBoxFileName.Text))
			{
				buttonOK.Enabled = false;
				return;
			}

			// Subclasses can block OK, for example at a site root; the base never does.
			if (DisableOKSiteRoot())
			{
				buttonOK.Enabled = false;
			}
			else
			{
				buttonOK.Enabled = true;
			}
		}

		void textBoxFileName_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter in the file name box runs the OK logic directly, as the form has no
			// AcceptButton; the check on buttonOK.Enabled keeps the same rules as the button.
			if (e.KeyData == Keys.Return && !string.IsNullOrEmpty(textBoxFileName.Text) && buttonOK.Enabled)
			{
				OkButtonClicked(null, null);
			}
		}

		void comboBoxFileType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Setting SelectedIndex during Load would otherwise reload from caches that are still
			// null.
			if (m_bDisableButtonChangeSite)
			{
				return; // Will be NULL at this point
			}

			// A refetch happens only when the cached listing was fetched with a narrower filter;
			// otherwise only the display is refiltered.
			if (FilterTypeChanged())
			{
				// Note that we CANNOT overlap LoadRemoteData() and this function call!!
				LoadContentsForFilterTypeChange();
			}

			// UpdateGUI rebuilds the list in table order, so the active sort is reapplied without
			// flipping its direction.
			UpdateGUI();
			if (m_nActiveSortByColumn != -1)
			{
				SharePointBrowseItem.SpSortByEnum enumColumn = (SharePointBrowseItem.SpSortByEnum)m_nActiveSortByColumn;
				AddListViewSort(enumColumn, false);
			}
		}

		void listViewSharePointBrowse_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listViewSharePointBrowse.SelectedItems.Count > 1)
			{
				// A multi-selection fills the box with a quoted list, which stays read-only so
				// that FileNames can parse it back.
				textBoxFileName.ReadOnly = true;
			}
			else
			{
				textBoxFileName.ReadOnly = false;
			}

			// A single click fills the name for a file or clears it for a folder, without
			// navigating or accepting.
			CheckListViewFileState(false, false);
		}

		void listViewSharePointBrowse_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Column indexes are cast straight to the sort enum, so the enum order must match the
			// column order Name, Date Modified, Type, File Size, Version.
			SharePointBrowseItem.SpSortByEnum enumColumn = (SharePointBrowseItem.SpSortByEnum)e.Column;
			AddListViewSort(enumColumn, true);
		}

		void listViewSharePointBrowse_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				CheckListViewFileState(false, false);
			}
		}

		void listViewSharePointBrowse_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Double click opens a folder or accepts a file.
				CheckListViewFileState(true, true);
			}
		}

		void listViewSharePointBrowse_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return || e.KeyData == Keys.Space)
			{
				CheckListViewFileState(true, true);
			}
			else if (e.KeyData == Keys.Delete || e.KeyData == Keys.Back)
			{
				// Delete and Backspace are swallowed so they do nothing in the list.
				e.SuppressKeyPress = true;
			}
		}

		void toolStripMenuItemRefresh_Click(object sender, EventArgs e)
		{
			// At the root the library list itself is refetched; inside a library only the current
			// folder's caches are dropped and reloaded.
			if (string.IsNullOrEmpty(m_sSite))
			{
				LoadRemoteData(true);
			}
			else
			{
				LoadRemoteData(false);
			}
		}

		void toolStripMenuItemName_Click(object sender, EventArgs e)
		{
			SharePointBrowseItem.SpSortByEnum enumColumn = SharePointBrowseItem.SpSortByEnum.Name;
			AddListViewSort(enumColumn, true);
		}

		void toolStripMenuItemDateModified_Click(object sender, EventArgs e)
		{
			SharePointBrowseItem.SpSortByEnum enumColumn = SharePointBrowseItem.SpSortByEnum.ModDate;
			AddListViewSort(enumColumn, true);
		}

		void toolStripMenuItemType_Click(object sender, EventArgs e)
		{
			SharePointBrowseItem.SpSortByEnum enumColumn = SharePointBrowseItem.SpSortByEnum.Type;
			AddListViewSort(enumColumn, true);
		}

		void toolStripMenuItemFileSize_Click(object sender, EventArgs e)
		{
			SharePointBrowseItem.SpSortByEnum enumColumn = SharePointBrowseItem.SpSortByEnum.Size;
			AddListViewSort(enumColumn, true);
		}

		void toolStripMenuItemVersion_Click(object sender, EventArgs e)
		{
			SharePointBrowseItem.SpSortByEnum enumColumn = SharePointBrowseItem.SpSortByEnum.Version;
			AddListViewSort(enumColumn, true);
		}

		void toolStripMenuItemVersionHistory_Click(object sender, EventArgs e)
		{
			try
			{
				// FullFilePath is built from the text box, which holds the selected file's name
				// after a single click, so the history matches the selection.
				DataTable t = m_oDMSSharePoint.GetDocumentVersions(FullFilePath);
				if (t != null)
				{
					SharePointBrowseItem item = (SharePointBrowseItem)listViewSharePointBrowse.SelectedItems[0];
					ADMSCheckoutState eCheckoutState;
					// The state image set by UpdateGUI is turned back into a checkout state for
					// the history dialog: 0 someone else, 1 the user, anything else none.
					switch (item.StateImageIndex)
					{
						case 0:
							eCheckoutState = ADMSCheckoutState.notMe;
							break;
						case 1:
							eCheckoutState = ADMSCheckoutState.toMe;
							break;
						default:
							eCheckoutState = ADMSCheckoutState.none;
							break;
					}

					using (DialogSharePointVersionHistory version = new DialogSharePointVersionHistory(m_oDMSSharePoint, t, FullFilePath, eCheckoutState))
					{
						version.ShowDialog(this);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		void toolStripMenuItemCreateFolder_Click(object sender, EventArgs e)
		{
			CreateFolder();
		}

		void toolStripMenuItemCopyPath_Click(object sender, EventArgs e)
		{
			try
			{
				if (listViewSharePointBrowse.SelectedItems.Count == 1)
				{
					SharePointBrowseItem cSelectedItem = listViewSharePointBrowse.SelectedItems[0] as SharePointBrowseItem;

					string sItemToBeCopied = "";
					// Folders are not in the text box, so the path is built from the folder path
					// plus the item text; at the root no slash is added because the folder part is
					// empty.
					if (cSelectedItem.IsFolder)
					{
						if (string.IsNullOrEmpty(m_sLibraryFolder))
						{
							sItemToBeCopied = FullFilePathFolderOnly + cSelectedItem.Text;
						}
						else
						{
							sItemToBeCopied = string.Format("{0}/{1}", FullFilePathFolderOnly, cSelectedItem.Text);
						}
					}
					else
					{
						// For a file the full path comes from the text box contents, as in
						// FullFilePath.
						sItemToBeCopied = FullFilePath;
					}

					Clipboard.SetText(sItemToBeCopied, TextDataFormat.Text);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		void toolStripMenuItemProperties_Click(object sender, EventArgs e)
		{
			try
			{
				// Even though there might be more than one row selected, we only ever show the metadata
				// for the first one selected.

				DataRow fileRow = null;
				if (listViewSharePointBrowse.SelectedItems.Count == 1)
				{
					// Each list item's Tag holds the DataRow it was built from in UpdateGUI.
					fileRow = (DataRow)listViewSharePointBrowse.SelectedItems[0].Tag;
				}

				if (fileRow != null)
				{
					// Properties are offered only inside a library, so m_sSite is a key of the
					// library dictionary here.
					string sLibrary = m_oCurrentLibraryDict[m_sSite];
					bool bCheckedOutToMe = (listViewSharePointBrowse.SelectedItems[0].StateImageIndex == 1);

					// With the metadata preference the properties dialog is shown and the folder
					// reloaded if metadata changed; without it only the permission state is
					// updated for the file.
					if (PreferenceKeg.DMSSharePointAlwaysGetMetadata)
					{
						using (DialogSharePointDocumentProperties dialog = new DialogSharePointDocumentProperties(m_oDMSSharePoint, sLibrary, fileRow, m_sSite, bCheckedOutToMe))
						{
							if (dialog.ShowDialog(this) == DialogResult.OK && dialog.bMetadataChanged)
							{
								LoadRemoteData(false);
							}
						}
					}
					else
					{
						m_oDMSSharePoint.UpdateInCheckPermission(FullFilePath, m_sLibraryFolder, bCheckedOutToMe);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		void contextMenuStripBrowser_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (listViewSharePointBrowse.SelectedItems.Count == 1)
			{
				DataRow rowFile = listViewSharePointBrowse.SelectedItems[0].Tag as DataRow;
				// Version history is offered for files only; root rows and folder rows have
				// IsSubFolder "Yes".
				if (rowFile != null && (string)rowFile["IsSubFolder"] != "Yes")
				{
					toolStripMenuItemVersionHistory.Visible = true;
				}
				else
				{
					toolStripMenuItemVersionHistory.Visible = false;
				}

				toolStripMenuItemCopyPath.Visible = true;
				// Properties is hidden at the root, where no library is chosen.
				if (string.IsNullOrEmpty(m_sSite))
				{
					propertiesToolStripMenuItem.Visible = false;
				}
				else
				{
					propertiesToolStripMenuItem.Visible = true;
				}

				toolStripSeparator2.Visible = true;
			}
			else
			{
				toolStripMenuItemVersionHistory.Visible = false;
				toolStripMenuItemCopyPath.Visible = false;
				propertiesToolStripMenuItem.Visible = false;
				toolStripSeparator2.Visible = false;
			}

			// Folder creation is offered only by the save-as dialog and only inside a library.
			if (this is DialogSharePointSaveAs && !string.IsNullOrEmpty(m_sSite))
			{
				toolStripMenuItemCreateFolder.Visible = true;
				toolStripSeparator1.Visible = true;
			}
			else
			{
				toolStripMenuItemCreateFolder.Visible = false;
				toolStripSeparator1.Visible = false;
			}
		}

		void buttonUpFolder_Click(object sender, EventArgs e)
		{
			NavigateToSubFolder(false);
		}

		void buttonChangeSite_Click(object sender, EventArgs e)
		{
			AttemptToChangeSiteURL(false);
		}

		void buttonRetry_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog with Retry, the same result used by the
			// error paths.
			this.DialogResult = DialogResult.Retry;
		}

		void OkButtonClicked(object sender, EventArgs e)
		{
			try
			{
				// OK is assumed first; each branch that must keep the dialog open sets None again
				// before returning.
				DialogResult = DialogResult.OK;

				if (listViewSharePointBrowse.SelectedItems.Count > 0)
				{
					if (listViewSharePointBrowse.SelectedItems.Count == 1)
					{
						// A single selected folder with an empty name box means "open this
						// folder", not "accept".
						if (((SharePointBrowseItem)listViewSharePointBrowse.SelectedItems[0]).IsFolder && string.IsNullOrEmpty(textBoxFileName.Text))
						{
							DialogResult = DialogResult.None;
							NavigateToSubFolder(true);
							return;
						}
					}
					else
					{
						// A multi-selection may contain files only.
						foreach (SharePointBrowseItem item in listViewSharePointBrowse.SelectedItems)
						{
							if (item.IsFolder)
							{
								Core.DoErrorMessage(Properties.Resources.StrMultipleFoldersSelected);
								DialogResult = DialogResult.None;
								return;
							}
						}
					}
				}

				try
				{
					// A pasted URL is decoded and resolved to its site; the site is switched to
					// and the site prefix plus its slashes are cut from the text, leaving a path
					// relative to that site.
					if (WebUtil.IsUrl(textBoxFileName.Text))
					{
						textBoxFileName.Text = WebUtil.BBUrlDecode(textBoxFileName.Text, true);
						bool bIsDocLibraryRoot, bIsSubSiteRoot, bIsSPFile;
						ADMSItem item = DMSSharePoint.GetDMSFromUrl(textBoxFileName.Text, true, false, out bIsDocLibraryRoot, out bIsSubSiteRoot, out bIsSPFile);

						if (item != null)
						{
							AttemptToChangeSiteURL(bIsDocLibraryRoot, item.Site);

							// Example: with a site string of length n, the text keeps everything
							// after character n with leading and trailing slashes trimmed.
							textBoxFileName.Text = textBoxFileName.Text.Substring(item.Site.Length).Trim(@"/".ToCharArray());
						}
					}
				}
				catch (Exception exc)
				{
					PDFUtil.Report.Err(exc);
					Core.DoErrorMessage(Properties.Resources.ErrStrSharePointInvalidSiteEntered);
					DialogResult = DialogResult.None;
					return;
				}

				// Each segment before the last must be a folder in the current listing; navigation
				// happens one segment at a time, so the next segment is checked against the new
				// folder.
				if (textBoxFileName.Text.Contains('/') || textBoxFileName.Text.Contains('\\'))
				{
					string[] sItems = textBoxFileName.Text.Split(separators);
					// Example: "A/B/file.pdf" splits into A, B and file.pdf; after entering A the
					// text becomes "B/file.pdf", after entering B it becomes "file.pdf", and the
					// last segment is left as the file name.
					for (int i = 0; i < (sItems.Length - 1); i++)
					{
						string sPath = sItems[i];
						string sOrigTextBox = textBoxFileName.Text;
						bool bIsSubFolder;
						if (DoesFileExistInLibraryFolder(sPath, out bIsSubFolder) && bIsSubFolder != false)
						{
							NavigateToSubFolder(true, sPath);
							textBoxFileName.Text = sOrigTextBox.Substring(sPath.Length).Trim(separators);
						}
						else
						{
							Core.DoErrorMessage(string.Format(Properties.Resources.ErrStrSharePointFormattedInvalidFolder, sPath));
							DialogResult = DialogResult.None;
							return;
						}
					}
				}

				bool bIsSubFolderInsideTextBox;
				// The open dialog requires the name to exist in the current folder; a folder name
				// navigates into it instead of accepting. Multi-selections skip this check.
				if (this is DialogSharePointOpen && listViewSharePointBrowse.SelectedItems.Count <= 1)
				{
					bIsSubFolderInsideTextBox = false;
					string sFileNameTrimmed = textBoxFileName.Text.Trim();
					if (DoesFileExistInLibraryFolder(sFileNameTrimmed, out bIsSubFolderInsideTextBox))
					{
						if (bIsSubFolderInsideTextBox)
						{
							DialogResult = DialogResult.None;
							NavigateToSubFolder(true, sFileNameTrimmed);
							return;
						}
					}
					else
					{
						Core.DoErrorMessage(Properties.Resources.StrFileNotFoundInDocLibraryFolder);
						DialogResult = DialogResult.None;
						return;
					}
				}

				// A site that was typed or pasted rather than configured is registered on OK.
				if (!m_oDefaultSites.Keys.Contains(m_oDMSSharePoint.DMSItem.Site))
				{
					DMSSharePoint.AddNewDMSSharePoint(m_oDMSSharePoint.DMSItem);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				DialogResult = DialogResult.None;
			}
		}

		void UpdateGUI()
		{
			try
			{
				// The list is rebuilt from contentsDataTable each time; sorting is applied
				// afterwards by callers.
				listViewSharePointBrowse.Items.Clear();

				// An empty table at the root means the site has no libraries, which warns and
				// closes with Retry.
				if (contentsDataTable.Rows.Count == 0)
				{
					CheckForRootDirEmpty();
				}

				foreach (DataRow row in contentsDataTable.Rows)
				{
					SharePointBrowseItem item = new SharePointBrowseItem();

					// Store the DataRow associated with the ListViewItem in the Tag so we can retreive it later
					// when we need additional metadata about the doc than what was provided in the initial listing.
					item.Tag = row;

					item.Text = (string)row["documentName"];

					// Folder rows read only documentName and IsSubFolder, the only two columns the
					// synthetic root table has.
					if ((string)row["IsSubFolder"] == "Yes")
					{
						item.IsFolder = true;
						var iconIndex = PDFUtil.ICONINATOR.GetIconIndex(true, null);
						item.ImageIndex = iconIndex.SmallIcon;
					}
					else
					{
						string sType;
						if (row["documentType"] is string)
						{
							// In SharePoint 2007, there's an actual documentType column
							sType = (string)row["documentType"];
						}
						else
						{
							// In SharePoint 2003, there isn't a documentType column :-(
							sType = Path.GetExtension(item.Text);
						}

						// Filtering happens here on display, so a listing fetched with a wider
						// filter can be shown under a narrower one without a refetch.
						if (!ExtensionAllowedByFilter(sType))
						{
							continue;
						}

						string sLastModified = (string)row["lastModified"];
						DateTime dtModified;
						// A date that fails to parse leaves dtModified at default(DateTime), and
						// that value is displayed.
						DateTime.TryParse(sLastModified, out dtModified);
						sLastModified = string.Format("{0} {1}", dtModified.ToShortDateString(), dtModified.ToShortTimeString());
						item.SubItems.Add(sLastModified);
						item.SubItems.Add(sType);

						string sFileSize = (string)row["documentFileSize"];
						// Thousands separators are inserted from the right: "1234567" becomes
						// "1,234567" and then "1,234,567 KB"; "1234" becomes "1,234 KB"; "12"
						// becomes "12 KB".
						if (sFileSize.Length > 6)
						{
							sFileSize = sFileSize.Insert(sFileSize.Length - 6, ",");
						}
						if (sFileSize.Length > 3)
						{
							sFileSize = sFileSize.Insert(sFileSize.Length - 3, ",") + " KB";
						}
						else
						{
							sFileSize = sFileSize + " KB";
						}

						item.SubItems.Add(sFileSize);
						item.SubItems.Add((string)row["latestVersion"]);

						string sCheckedOutBy;
						if ((string)row["checkedOut"] == "Yes")
						{
							// A checked-out file gets state image 1 when the owner is the user and
							// 0 otherwise; unchecked files keep no state image.
							sCheckedOutBy = (string)row["checkedOutBy"]; // This is standard SharePoint (> 2003) 
							string sDomainName = m_oDMSSharePoint.GetDomainNameString();

							if (string.IsNullOrEmpty(sDomainName) && !m_oDMSSharePoint.IsFBA)
							{
								// SharePoint 2003 doesn't include domain in the checkedOutBy or lastModifedBy columns, but we track the domain ourselves.
								// Logic taken from ADMSCheckout class (so that checkout status is displayed in redline as accurately as possible).
								// Anything within SharePoint, such as web parts, etc will display the username incorrectly and there's nothing we can do about that.
								// Checkin/Checkout over web will also disply the username and not the Display name :-( (for best results, use Checkout dialog in Mirilix).
								if (((string)row["lastModifiedBy"]).Contains(@"\"))
								{
									sDomainName = Path.GetDirectoryName((string)row["lastModifiedBy"]);
								}
								else
								{
									sDomainName = string.Empty;
								}
							}

							// May not have login/real names
							if (m_oDMSSharePoint.IsUserMe(m_oDMSSharePoint.UserName, sDomainName, sCheckedOutBy))
							{
								item.StateImageIndex = 1; // checked out to us
								item.ToolTipText = Properties.Resources.ToolTipFileCheckedOutToYou;
							}
							else
							{
								// MyRealName is filled only while it is empty, so the lookup
								// happens at most once per connection unless it comes back empty.
								if (string.IsNullOrEmpty(m_oDMSSharePoint.MyRealName))
								{
									if (m_oDMSSharePoint.IsFBA && !m_oDMSSharePoint.DMSItem.ClaimsSupported)
									{
										// Pre SharePoint 2010 situation
										m_oDMSSharePoint.MyRealName = m_oDMSSharePoint.UserName;
									}
									else
									{
										// Attempt to look up SharePoint real name
										m_oDMSSharePoint.GetMyRealNameFromServer(m_oDMSSharePoint.UserName, sDomainName);
									}
								}

								if (sCheckedOutBy == m_oDMSSharePoint.MyRealName)
								{
									item.StateImageIndex = 1; // checked out to us
									item.ToolTipText = Properties.Resources.ToolTipFileCheckedOutToYou;
								}
								else
								{
									item.StateImageIndex = 0; // checked out to someone else
									item.ToolTipText = string.Format(Properties.Resources.ToolTipFileCheckedOutTo__, sCheckedOutBy);
								}
							}
						}

						// Icons are chosen from the type with a leading dot added.
						var iconIndex = PDFUtil.ICONINATOR.GetIconIndex(false, "." + sType);
						item.ImageIndex = iconIndex.SmallIcon;
					}

					listViewSharePointBrowse.Items.Add(item);
				}

				listViewSharePointBrowse.Focus();

				// The up button is disabled at the root, where NavigateToSubFolder(false) would
				// have nowhere to go.
				if (string.IsNullOrEmpty(m_sLibraryFolder))
				{
					buttonUpFolder.Enabled = false;
				}
				else
				{
					buttonUpFolder.Enabled = true;
				}

				// Subclass hook, then the OK button state is recomputed for the new contents.
				CustomRefreshActions();
				CheckOKButtonVisibility();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Subclass hook that can keep OK disabled even with a name typed; the base returns false.
		/// </summary>
		protected virtual bool DisableOKSiteRoot()
		{
			return false;
		}

		private void CheckForRootDirEmpty()
		{
			// Only the root can be reported as empty; an empty folder inside a library is shown as
			// an empty list.
			if (string.IsNullOrEmpty(m_sLibraryFolder))
			{
				DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, Resources.WarnStrEmptySharePointSite);
				dlg.ShowDialog(this);
				this.DialogResult = System.Windows.Forms.DialogResult.Retry;
			}
		}

		void ShowInvalidLibraryError()
		{
			// Shown when the current library name is not in the library dictionary; the dialog
			// then falls back to the root list.
			DialogMessage dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err, string.Format(Properties.Resources.ErrStrMissingSharePointLibrary, m_sSite));
			dialog.ShowDialog(this);

			// Zero out these, they are not valid for the new site
			LibraryFolder = string.Empty;
			// The stored last folder is cleared so the missing library is not reopened on the next
			// visit.
			if (!string.IsNullOrEmpty(m_oDMSSharePoint.DMSItem.LastAccessedFolder))
			{
				m_oDMSSharePoint.DMSItem.LastAccessedFolder = null;
			}

			comboBoxLibraryFolder.Text = "";
			contentsDataTable = SwitchToLibraryFolder();
		}

		protected void LoadRemoteData(bool pRebuildAllSiteData)
		{
			// The DataTable cache is always dropped; XML listings survive except for the current
			// key, or all of them on a full rebuild.
			m_oCachedRemoteData.Clear();

			// if already caching this directory, and we are not rebuilding all the installed sites, remove the old version, then fall through to refresh
			if (!string.IsNullOrEmpty(m_sSite) && m_oCachedRemoteXmlNodes.ContainsKey(m_sSite))
			{
				m_oCachedRemoteXmlNodes.Remove(m_sSite);
				if (m_oFilterTypesBySite.ContainsKey(m_sSite))
				{
					m_oFilterTypesBySite.Remove(m_sSite);
				}
			}

			// Cleared so nothing stale is drawn if the steps below fail to fill it.
			contentsDataTable = null;

			// if pRebuildAllSiteData
			if (pRebuildAllSiteData)
			{
				// empty out remote space and reload from server
				m_oCachedRemoteXmlNodes.Clear();
				m_oFilterTypesBySite.Clear();

				// reload the full root xml doc
				XmlElement rootCollection = null;
				// A failed fetch of the library collection is ignored, and the null result is
				// passed on to GetLibraryFolderListFromWebService.
				try
				{
					rootCollection = m_oDMSSharePoint.GetLibraryCollection(true);
				}
				catch { }

				m_oCurrentLibraryDict = m_oDMSSharePoint.GetLibraryFolderListFromWebService(rootCollection);

				if (m_oCurrentLibraryDict != null)
				{
					comboBoxLibraryFolder.Items.Clear();
					comboBoxLibraryFolder.Items.AddRange(m_oCurrentLibraryDict.Keys.ToArray());
					comboBoxLibraryFolder.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

					AutoCompleteStringCollection oCollection = new AutoCompleteStringCollection();
					m_oCurrentLibraryDictLower = new Dictionary<string, string>();
					// Duplicate names that differ only in case would make the Add into the
					// lower-cased map throw.
					foreach (string sPath in m_oCurrentLibraryDict.Keys)
					{
						oCollection.Add(sPath);
						m_oCurrentLibraryDictLower.Add(sPath.ToLower(), sPath);
					}
					comboBoxLibraryFolder.AutoCompleteCustomSource = oCollection;
					comboBoxLibraryFolder.AutoCompleteSource = AutoCompleteSource.CustomSource;

					// The combo text is set after the items so the current folder shows even when
					// it is a subfolder and not one of the listed libraries.
					comboBoxLibraryFolder.Text = m_sLibraryFolder;
					comboBoxLibraryFolder.SelectionLength = 0;
				}
				else
				{
					PDFUtil.Report.Err("SharePoint - failed to acquire list of document libraries");
				}
			}

			if (!string.IsNullOrEmpty(m_sLibraryFolder))
			{
				// LibraryFolderValidator fills contentsDataTable or resets to the root; only a
				// valid listing is cached under the folder path.
				if (LibraryFolderValidator())
				{
					m_oCachedRemoteData[LibraryFolder] = contentsDataTable;
				}
			}
			else
			{
				// At the root the synthetic list of libraries is shown.
				contentsDataTable = SwitchToLibraryFolder();
			}

			UpdateGUI();
		}

		private DataTable SwitchToLibraryFolder()
		{
			DataTable rootContentsDataTable = null;

			try
			{
				// The root table is built once per cache lifetime and reused until LoadRemoteData
				// clears the cache.
				if (m_oCachedRemoteData.Keys.Contains("_root_"))
				{
					rootContentsDataTable = m_oCachedRemoteData["_root_"];
				}
				else
				{
					rootContentsDataTable = new DataTable();
					rootContentsDataTable.Columns.Add("documentName");
					rootContentsDataTable.Columns.Add("IsSubFolder");
					DataRow row;
					// Each library becomes a folder row, so opening it uses the same folder path
					// as any subfolder.
					foreach (string key in m_oCurrentLibraryDict.Keys)
					{
						row = rootContentsDataTable.NewRow();
						row["documentName"] = key;
						row["IsSubFolder"] = "Yes";
						rootContentsDataTable.Rows.Add(row);
					}
					m_oCachedRemoteData.Add("_root_", rootContentsDataTable);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			return rootContentsDataTable;
		}

		private bool LibraryFolderValidator()
		{
			// The library key is matched ignoring case, so a path typed in the wrong case still
			// opens.
			if (m_oCurrentLibraryDict.Keys.Contains(m_sSite, StringComparer.CurrentCultureIgnoreCase))
			{
				// When m_sSite is not among the dictionary values verbatim, the correctly cased
				// key from the lower-cased map replaces it in the combo text, m_sSite and
				// m_sLibraryFolder, so later lookups and cache keys use exact casing.
				if (!m_oCurrentLibraryDict.Values.Contains(m_sSite))
				{
					// Don't destroy the case sensitivity when forwarding requests from the SharePoint server :-(
					string newStr = m_oCurrentLibraryDictLower[m_sSite.ToLower()];
					comboBoxLibraryFolder.Text = comboBoxLibraryFolder.Text.Replace(m_sSite, newStr);
					m_sSite = newStr;
					m_sLibraryFolder = comboBoxLibraryFolder.Text;
				}

				// A cached listing is reused unless the filter has widened; the filter path
				// fetches and converts by itself and returns at once, without calling
				// PostLibraryFolderValidator.
				if (m_oCachedRemoteXmlNodes.Keys.Contains(m_sLibraryFolder))
				{
					if (FilterTypeChanged())
					{
						LoadContentsForFilterTypeChange();
						return true;
					}
					else
					{
						contentsXmlNodes = m_oCachedRemoteXmlNodes[m_sLibraryFolder];
					}
				}
				else
				{
					// mark this document library as having something in it to check the permissions of
					if (PreferenceKeg.DMSSharePointAlwaysGetMetadata || this is DialogSharePointSaveAs)
					{
						// Save-as always marks the library for permission checks; open does so
						// only with the metadata preference.
						m_oDMSSharePoint.UpdateInCheckPermission(m_oCurrentLibraryDict[m_sSite], m_sSite);
					}
					
					contentsXmlNodes = m_oDMSSharePoint.GetLibraryFolderContents(m_oCurrentLibraryDict[m_sSite], m_sLibraryFolder, true);
					m_oCachedRemoteXmlNodes.Add(m_sLibraryFolder, contentsXmlNodes);
					// The filter in force at fetch time is stored so FilterTypeChanged can tell
					// later whether this listing already covers a new choice.
					m_oFilterTypesBySite.Add(m_sLibraryFolder, m_oDMSSharePoint.FilterType);
				}

				contentsDataTable = m_oDMSSharePoint.ConvertXMLNodesToDataTable(contentsXmlNodes, m_sLibraryFolder);

				// Runs after contentsDataTable is set, since it may read the first row to find the
				// hidden path segment.
				this.PostLibraryFolderValidator();
				
				return true;
			}

			ShowInvalidLibraryError();
			return false;
		}

		private bool FilterTypeChanged()
		{
			// The last combo item means All. Index 1 means Image only when the combo has more than
			// two items; the base designer adds two items, so there index 0 is PDF and index 1 is
			// All.
			if (comboBoxFileType.SelectedIndex == comboBoxFileType.Items.Count - 1)
			{
				// Besides answering, this pushes the chosen filter into the connection, so the
				// next fetch uses it; AttemptToChangeSiteURL calls it just for that effect.
				m_oDMSSharePoint.FilterType = DMSFileFilterType.All;
				if (m_oFilterTypesBySite.ContainsKey(m_sSite) && m_oFilterTypesBySite[m_sSite] == DMSFileFilterType.All)
				{
					return false;
				}
			}
			else if (comboBoxFileType.Items.Count > 2 && comboBoxFileType.SelectedIndex == 1)
			{
				m_oDMSSharePoint.FilterType = DMSFileFilterType.Image;
				// A listing fetched under All already contains images and PDFs, so only a narrower
				// earlier fetch forces a refetch. Example: cached All and new choice PDF returns
				// false; cached PDF and new choice All returns true.
				if (m_oFilterTypesBySite.ContainsKey(m_sSite) && (m_oFilterTypesBySite[m_sSite] == DMSFileFilterType.Image || m_oFilterTypesBySite[m_sSite] == DMSFileFilterType.All))
				{
					return false;
				}
			}
			else
			{
				m_oDMSSharePoint.FilterType = DMSFileFilterType.PDF;
				if (m_oFilterTypesBySite.ContainsKey(m_sSite))
				{
					if (m_oFilterTypesBySite[m_sSite] == DMSFileFilterType.PDF || m_oFilterTypesBySite[m_sSite] == DMSFileFilterType.All)
					{
						return false;
					}
				}
			}

			return true;
		}

		private void LoadContentsForFilterTypeChange()
		{
			try
			{
				// At the root nothing is fetched; the root list does not depend on the filter.
				if (!string.IsNullOrEmpty(m_sSite))
				{
					contentsXmlNodes = m_oDMSSharePoint.GetLibraryFolderContents(m_oCurrentLibraryDict[m_sSite], m_sLibraryFolder, true);
					m_oCachedRemoteXmlNodes[m_sLibraryFolder] = contentsXmlNodes;
					m_oFilterTypesBySite[m_sLibraryFolder] = m_oDMSSharePoint.FilterType;
					contentsDataTable = m_oDMSSharePoint.ConvertXMLNodesToDataTable(contentsXmlNodes, m_sLibraryFolder);

					// The DataTable cache is emptied because tables for other folders were
					// converted under the old filter; only the current folder is kept.
					m_oCachedRemoteData.Clear();
					m_oCachedRemoteData.Add(m_sLibraryFolder, contentsDataTable);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		protected virtual bool ExtensionAllowedByFilter(string pExtension)
		{
			// Last item always allows every type; index 0 allows only "pdf", compared without
			// case. Every other case is rejected by the base, and subclasses override to allow
			// more.
			if (comboBoxFileType.SelectedIndex == comboBoxFileType.Items.Count - 1)
			{
				return true;
			}

			if (comboBoxFileType.SelectedIndex == 0 && pExtension.ToLower() == "pdf")
			{
				return true;
			}

			return false;
		}

		private void AttemptToChangeSiteURL(bool bIsComingFromTextChanged)
		{
			// Takes whatever is in the site combo.
			AttemptToChangeSiteURL(bIsComingFromTextChanged, comboBoxSharePointSite.Text);
		}

		private void AttemptToChangeSiteURL(bool bIsComingFromTextChanged, string sSiteSubmitted)
		{
			try
			{
				bool bSiteFound = false;
				// Resolution order: alias, then exact site ignoring case, then the text trimmed
				// with a trailing slash added and percent-decoding applied, tried again ignoring
				// case.
				if (m_oCurrentSiteAliasReverseDict.ContainsKey(sSiteSubmitted))
				{
					sSiteSubmitted = m_oCurrentSiteAliasReverseDict[sSiteSubmitted];
					bSiteFound = true;
				}

				if (!bSiteFound)
				{
					if (m_oDefaultSites.Keys.Contains(sSiteSubmitted, StringComparer.OrdinalIgnoreCase))
					{
						bSiteFound = true;
					}
					else
					{
						sSiteSubmitted = sSiteSubmitted.Trim();
						if (!sSiteSubmitted.EndsWith("/"))
						{
							sSiteSubmitted += "/";
						}

						if (sSiteSubmitted.Contains("%"))
						{
							sSiteSubmitted = WebUtil.BBUrlDecode(sSiteSubmitted, true);
						}
						if (m_oDefaultSites.Keys.Contains(sSiteSubmitted, StringComparer.OrdinalIgnoreCase))
						{
							bSiteFound = true;
						}
					}
				}

				// A case-insensitive hit is mapped to the stored casing, because the site
				// dictionary is indexed by exact string below.
				if (bSiteFound && !m_oDefaultSites.Keys.Contains(sSiteSubmitted))
				{
					// need string to have the exact case as our dictionary, choke!
					sSiteSubmitted = m_oCurrentSiteDict[sSiteSubmitted.ToLower()];
				}

				comboBoxSharePointSite.Text = sSiteSubmitted;
				comboBoxSharePointSite.Invalidate();

				// Re-entering the current site, in any case, does nothing.
				if (m_oDMSSharePoint != null && string.Compare(sSiteSubmitted, m_oDMSSharePoint.DMSItem.Site, true) == 0)
				{
					// No changes, return
					return;
				}

				// A known site reuses its configured connection; unknown text gets a new
				// connection, which already tries to log in and returns null on failure.
				if (bIsComingFromTextChanged || bSiteFound)
				{
					oNewSite = m_oDefaultSites[sSiteSubmitted].DMS as DMSSharePoint;
				}
				else
				{
					oNewSite = NewDMSSharepoint(sSiteSubmitted);
					if (oNewSite == null)
					{
						// On failure the combo returns to the current site; without any current
						// site the dialog closes with Retry.
						if (m_oDMSSharePoint != null)
						{
							comboBoxSharePointSite.Text = m_oDMSSharePoint.DMSItem.Site;
							comboBoxSharePointSite.SelectionLength = 0;
						}
						else
						{
							NewSiteBrowseError();
						}
						return;
					}
				}

				if (oNewSite.Login())
				{
					m_oDMSSharePoint = oNewSite;
					// The last-accessed folder is applied first, but a stored document library
					// overrides it; with neither, the dialog starts at the root.
					if (PreferenceKeg.DMSStoreLastAccessedFolder && !string.IsNullOrEmpty(m_oDMSSharePoint.DMSItem.LastAccessedFolder))
					{
						this.LibraryFolder = m_oDMSSharePoint.DMSItem.LastAccessedFolder;
					}

					if (!string.IsNullOrEmpty(m_oDMSSharePoint.DMSItem.DocumentLibrary))
					{
						this.LibraryFolder = m_oDMSSharePoint.DMSItem.DocumentLibrary;
					}
					else if (!PreferenceKeg.DMSStoreLastAccessedFolder || string.IsNullOrEmpty(m_oDMSSharePoint.DMSItem.LastAccessedFolder))
					{
						this.LibraryFolder = string.Empty;
					}

					// The hidden segment belongs to the previous site and is found again for the
					// new one.
					m_sHiddenFolderPath = string.Empty;
					// Copies the chosen filter into the new connection before the full reload.
					FilterTypeChanged();
					LoadRemoteData(true);
				}
				else if (m_oDMSSharePoint != null)
				{
					comboBoxSharePointSite.Text = m_oDMSSharePoint.DMSItem.Site;
					comboBoxSharePointSite.SelectionLength = 0;
				}
				else
				{
					NewSiteBrowseError();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void NewSiteBrowseError()
		{
			string sMessage = Properties.Resources.ErrStrNoValidSharePointForBrowsing;
			Core.DoErrorMessage(sMessage);
			this.DialogResult = DialogResult.Retry;
		}

		private DMSSharePoint NewDMSSharepoint(string pSiteUrl)
		{
			try
			{
				ADMSItem newItem = new ADMSItem(-1, ADMSItem.DMSType.SharePoint2007, false);
				newItem.Site = pSiteUrl;
				newItem.Initialize();

				bool bAlreadyHadCredentials = false;
				// Credentials of the current connection are carried over unless the
				// default-credentials preference is on.
				if (m_oDMSSharePoint != null && !PreferenceKeg.DMSUseDefaultCredentials)
				{
					m_oDMSSharePoint.DMSItem.CopyCredentials(newItem);
				}

				if (!string.IsNullOrEmpty(newItem.LoginName) && !string.IsNullOrEmpty(newItem.Password))
				{
					bAlreadyHadCredentials = true;
				}

				bool bLoginSucceeded = false;
				// With carried-over credentials a failed login is retried once with empty login
				// name, password, user and domain; without them there is no second try.
				if ((newItem.DMS as DMSSharePoint).Login())
				{
					bLoginSucceeded = true;
				}
				else if (bAlreadyHadCredentials)
				{
					// No need to reattempt if we already tried with the windows identity credentials.
					// This will set to Anonymous if the anoymous sharepoint web services doesn't fail for us
					newItem.LoginName = string.Empty;
					newItem.Password = string.Empty;
					(newItem.DMS as DMSSharePoint).UserName = string.Empty;
					(newItem.DMS as DMSSharePoint).DomainName = string.Empty;
					if ((newItem.DMS as DMSSharePoint).Login())
					{
						// Anonymous login
						bLoginSucceeded = true;
					}
				}

				if (!bLoginSucceeded)
				{
					// Null tells callers the site could not be reached; they keep the old site or
					// show the browse error.
					return null;
				}

				return newItem.DMS as DMSSharePoint;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return null;
			}
		}

		void comboBoxLibraryFolder_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selections before the first library list is loaded are ignored.
			if (m_oCurrentLibraryDict != null)
			{
				ChangeLibraryFolder(comboBoxLibraryFolder.Text);
			}
		}

		void comboBoxLibraryFolder_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				// Only the library key of the typed path is checked: a known library, in any case,
				// is accepted and its casing fixed in the text; anything else puts back the
				// current folder.
				string sNewPath = DMSSharePoint.GetSiteFromUrl(comboBoxLibraryFolder.Text, string.Empty);
				if (m_oCurrentLibraryDict.Keys.Contains(sNewPath, StringComparer.CurrentCultureIgnoreCase))
				{
					if (!m_oCurrentLibraryDict.Keys.Contains(sNewPath))
					{
						string newStr = m_oCurrentLibraryDictLower[sNewPath.ToLower()];
						comboBoxLibraryFolder.Text = comboBoxLibraryFolder.Text.Replace(sNewPath, newStr);
					}

					ChangeLibraryFolder(comboBoxLibraryFolder.Text);
				}
				else
				{
					comboBoxLibraryFolder.Text = m_sLibraryFolder;
				}
			}
		}

		void comboBoxLibraryFolder_Leave(object sender, EventArgs e)
		{
			// Text typed but not committed with Enter or a selection is discarded when focus
			// leaves.
			if (comboBoxLibraryFolder.Text != m_sLibraryFolder)
			{
				comboBoxLibraryFolder.Text = m_sLibraryFolder;
			}
		}

		private void ChangeLibraryFolder(string sNewFolder)
		{
			// The setter updates m_sSite, the validator fills contentsDataTable or resets to the
			// root, and the list is redrawn.
			LibraryFolder = sNewFolder;
			LibraryFolderValidator();
			UpdateGUI();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; it wires all list, combo, menu and button events to the handlers here
		/// and leaves AcceptButton null, so Enter is handled by the KeyDown handlers.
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
			this.toolStripMenuItemVersionHistory = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItemCreateFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItemCopyPath = new System.Windows.Forms.ToolStripMenuItem();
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
			this.comboBoxSharePointSite = new System.Windows.Forms.ComboBox();
			this.comboBoxLibraryFolder = new System.Windows.Forms.ComboBox();
			this.buttonChangeSite = new System.Windows.Forms.Button();
			this.contextMenuStripBrowser.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.OkButtonClicked);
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
			this.listViewSharePointBrowse.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewSharePointBrowse_MouseDoubleClick);
			this.listViewSharePointBrowse.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listViewSharePointBrowse_MouseClick);
			this.listViewSharePointBrowse.SelectedIndexChanged += new System.EventHandler(this.listViewSharePointBrowse_SelectedIndexChanged);
			this.listViewSharePointBrowse.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewSharePointBrowse_ColumnClick);
			this.listViewSharePointBrowse.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewSharePointBrowse_KeyDown);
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
            this.toolStripMenuItemVersionHistory,
            this.toolStripSeparator1,
            this.toolStripMenuItemCreateFolder,
            this.toolStripSeparator2,
            this.toolStripMenuItemCopyPath,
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
			this.nameToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemName_Click);
			// 
			// dateModifiedToolStripMenuItem
			// 
			this.dateModifiedToolStripMenuItem.Name = "dateModifiedToolStripMenuItem";
			resources.ApplyResources(this.dateModifiedToolStripMenuItem, "dateModifiedToolStripMenuItem");
			this.dateModifiedToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemDateModified_Click);
			// 
			// typeToolStripMenuItem
			// 
			this.typeToolStripMenuItem.Name = "typeToolStripMenuItem";
			resources.ApplyResources(this.typeToolStripMenuItem, "typeToolStripMenuItem");
			this.typeToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemType_Click);
			// 
			// fileSizeToolStripMenuItem
			// 
			this.fileSizeToolStripMenuItem.Name = "fileSizeToolStripMenuItem";
			resources.ApplyResources(this.fileSizeToolStripMenuItem, "fileSizeToolStripMenuItem");
			this.fileSizeToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemFileSize_Click);
			// 
			// versionToolStripMenuItem
			// 
			this.versionToolStripMenuItem.Name = "versionToolStripMenuItem";
			resources.ApplyResources(this.versionToolStripMenuItem, "versionToolStripMenuItem");
			this.versionToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemVersion_Click);
			// 
			// refreshToolStripMenuItem
			// 
			this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
			resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
			this.refreshToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemRefresh_Click);
			// 
			// toolStripMenuItemVersionHistory
			// 
			this.toolStripMenuItemVersionHistory.Name = "versionHistoryToolStripMenuItem";
			resources.ApplyResources(this.toolStripMenuItemVersionHistory, "versionHistoryToolStripMenuItem");
			this.toolStripMenuItemVersionHistory.Click += new System.EventHandler(this.toolStripMenuItemVersionHistory_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripMenuItemCreateFolder
			// 
			this.toolStripMenuItemCreateFolder.Name = "createFolderToolStripMenuItem";
			resources.ApplyResources(this.toolStripMenuItemCreateFolder, "createFolderToolStripMenuItem");
			this.toolStripMenuItemCreateFolder.Click += new System.EventHandler(this.toolStripMenuItemCreateFolder_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// toolStripMenuItemCopyPath
			// 
			this.toolStripMenuItemCopyPath.Name = "copyPathToolStripMenuItem";
			resources.ApplyResources(this.toolStripMenuItemCopyPath, "copyPathToolStripMenuItem");
			this.toolStripMenuItemCopyPath.Click += new System.EventHandler(this.toolStripMenuItemCopyPath_Click);
			// 
			// propertiesToolStripMenuItem
			// 
			this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
			resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
			this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemProperties_Click);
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
			this.textBoxFileName.TextChanged += new System.EventHandler(this.textBoxFileName_TextChanged);
			this.textBoxFileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxFileName_KeyDown);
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
			this.buttonUpFolder.Image = Properties.Resources.file_access_folder_level_up;
			this.buttonUpFolder.Name = "buttonUpFolder";
			this.toolTipSharePointBrowse.SetToolTip(this.buttonUpFolder, resources.GetString("buttonUpFolder.ToolTip"));
			this.buttonUpFolder.UseVisualStyleBackColor = true;
			this.buttonUpFolder.Click += new System.EventHandler(this.buttonUpFolder_Click);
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
			// comboBoxSharePointSite
			// 
			resources.ApplyResources(this.comboBoxSharePointSite, "comboBoxSharePointSite");
			this.comboBoxSharePointSite.FormattingEnabled = true;
			this.comboBoxSharePointSite.Name = "comboBoxSharePointSite";
			this.comboBoxSharePointSite.SelectedIndexChanged += new System.EventHandler(this.comboBoxSharePointSite_SelectedIndexChanged);
			this.comboBoxSharePointSite.Leave += new System.EventHandler(this.comboBoxSharePointSite_Leave);
			this.comboBoxSharePointSite.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxSharePointSite_KeyDown);
			this.comboBoxSharePointSite.TextUpdate += new System.EventHandler(this.comboBoxSharePointSite_TextUpdate);
			// 
			// comboBoxLibraryFolder
			// 
			resources.ApplyResources(this.comboBoxLibraryFolder, "comboBoxLibraryFolder");
			this.comboBoxLibraryFolder.FormattingEnabled = true;
			this.comboBoxLibraryFolder.Name = "comboBoxLibraryFolder";
			this.comboBoxLibraryFolder.SelectedIndexChanged += new System.EventHandler(this.comboBoxLibraryFolder_SelectedIndexChanged);
			this.comboBoxLibraryFolder.Leave += new System.EventHandler(this.comboBoxLibraryFolder_Leave);
			this.comboBoxLibraryFolder.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxLibraryFolder_KeyDown);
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
			this.contextMenuStripBrowser.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		#region Sorting methods

		private void AddListViewSort(SharePointBrowseItem.SpSortByEnum column, bool changeSortOrder)
		{
			try
			{
				// With fewer than two rows there is nothing to reorder.
				if (contentsDataTable == null || contentsDataTable.Rows.Count < 2)
				{
					return;
				}

				// The first sort of a column is ascending; later calls with changeSortOrder flip
				// the stored direction, and calls without it reuse the stored direction.
				SortOrder sortOrder = SortOrder.Ascending;
				if (m_oSortOrderDict.Keys.Contains(column))
				{
					if (changeSortOrder)
					{
						if (m_oSortOrderDict[column] == SortOrder.Descending)
						{
							sortOrder = SortOrder.Ascending;
						}
						else
						{
							sortOrder = SortOrder.Descending;
						}
						m_oSortOrderDict[column] = sortOrder;
					}
					else
					{
						sortOrder = m_oSortOrderDict[column];
					}
				}
				else
				{
					m_oSortOrderDict.Add(column, sortOrder);
				}

				// The comparison used by Sort reads this shared column setting, so it must be set
				// before sorting.
				SharePointBrowseItem.SortByColumn = column;
				m_nActiveSortByColumn = (int)column;

				List<SharePointBrowseItem> sortList = new List<SharePointBrowseItem>();
				foreach (SharePointBrowseItem item in listViewSharePointBrowse.Items)
				{
					sortList.Add(item);
				}

				// Descending is produced by reversing the ascending order.
				sortList.Sort();
				if (sortOrder == SortOrder.Descending)
				{
					sortList.Reverse();
				}

				List<SharePointBrowseItem> originallySelectedItems = null;
				if (listViewSharePointBrowse.SelectedItems.Count > 0)
				{
					originallySelectedItems = new List<SharePointBrowseItem>();
					foreach (SharePointBrowseItem item in listViewSharePointBrowse.SelectedItems)
					{
						originallySelectedItems.Add(item);
					}
				}

				// Re-adding the items in the new order is what reorders the control; the selection
				// is collected first and set again afterwards.
				listViewSharePointBrowse.Items.Clear();

				foreach (SharePointBrowseItem item in sortList)
				{
					listViewSharePointBrowse.Items.Add(item);
				}

				// Need to do this to get the ListView to actually show the selected items
				if (originallySelectedItems != null)
				{
					foreach (SharePointBrowseItem item in listViewSharePointBrowse.Items)
					{
						if (originallySelectedItems.Contains(item))
						{
							item.Selected = true;
						}
					}
				}
				listViewSharePointBrowse.Focus();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		private void NavigateToSubFolder(bool navigateSubFolder)
		{
			NavigateToSubFolder(navigateSubFolder, string.Empty);
		}

		private void NavigateToSubFolder(bool bNavigateSubFolder, string sSpecificFolder)
		{
			try
			{
				if (bNavigateSubFolder)
				{
					string sSelectedItem = string.Empty;
					if (!string.IsNullOrEmpty(sSpecificFolder))
					{
						sSelectedItem = sSpecificFolder;
					}
					else
					{
						// Without an explicit name the first selected item is entered.
						sSelectedItem = listViewSharePointBrowse.SelectedItems[0].Text;
					}

					if (string.IsNullOrEmpty(m_sLibraryFolder))
					{
						LibraryFolder = sSelectedItem;
					}
					else
					{
						LibraryFolder = m_sLibraryFolder + @"/" + sSelectedItem;
					}
				}
				else
				{
					// Going up cuts the path at its last slash: "Lib/Sub/Deep" becomes "Lib/Sub",
					// and "Lib" has no slash, so Math.Max turns -1 into 0 and the result is the
					// root.
					int i = Math.Max(0, m_sLibraryFolder.LastIndexOf(@"/"));
					LibraryFolder = m_sLibraryFolder.Substring(0, i);
				}

				// Passing the path that is already set skips the second assignment inside the
				// callee.
				NavigateToSubFolder(m_sLibraryFolder);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		protected void NavigateToSubFolder(string pSubFolder)
		{
			 try
			 {
				 // The (pSubFolder != m_sLibraryFolder) conditional allows us to set the LibraryFolder without calling
				 // this function and thus avoid an improper duplicate call that we don't want.
				  if (m_sLibraryFolder != pSubFolder)
				  {
					 LibraryFolder = pSubFolder;
				  }

				 comboBoxLibraryFolder.Text = m_sLibraryFolder;

				 if (string.IsNullOrEmpty(m_sLibraryFolder))
				 {
					 // At the root the library key is emptied along with the folder path.
					 m_sSite = m_sLibraryFolder;
					 contentsDataTable = SwitchToLibraryFolder();
				 }
				 else
				 {
					// Folders are fetched only when the DataTable cache misses; both caches and
					// the recorded filter are updated on a fetch.
					if (m_oCachedRemoteData.Keys.Contains(LibraryFolder))
					{
						contentsDataTable = m_oCachedRemoteData[LibraryFolder];
					}
					else
					{
						contentsXmlNodes = m_oDMSSharePoint.GetLibraryFolderContents(m_oCurrentLibraryDict[m_sSite], m_sLibraryFolder, true);
						m_oCachedRemoteXmlNodes[m_sLibraryFolder] = contentsXmlNodes;
						m_oFilterTypesBySite[m_sLibraryFolder] = m_oDMSSharePoint.FilterType;
						contentsDataTable = m_oDMSSharePoint.ConvertXMLNodesToDataTable(contentsXmlNodes, m_sLibraryFolder);
						m_oCachedRemoteData.Add(LibraryFolder, contentsDataTable);
					}

					PostLibraryFolderValidator();
				 }

				// Entering a folder clears the file name, then redraws; the active sort is kept
				// inside libraries only.
				UpdateFileNameText(true);
				UpdateGUI();
				if (!string.IsNullOrEmpty(this.LibraryFolder) && m_nActiveSortByColumn != -1)
				{
					SharePointBrowseItem.SpSortByEnum enumColumn = (SharePointBrowseItem.SpSortByEnum)m_nActiveSortByColumn;
					AddListViewSort(enumColumn, false);
				}
			 }
			 catch (Exception ex)
			 {
				 PDFUtil.Report.Err(ex);
			 }
		}

		private void PostLibraryFolderValidator()
		{
			try
			{
				// The hidden segment is looked for once per site, unless a preference says to
				// ignore it.
				if (!PreferenceKeg.DMSSharePointIgnoreHiddenPaths && string.IsNullOrEmpty(m_sHiddenFolderPath))
				{
					// First try to get the hidden path from the ADMSItem (probably stored in a mirilixbrowser file)
					if (!string.IsNullOrEmpty(m_oDMSSharePoint.DMSItem.HiddenLibraryStr))
					{
						m_sHiddenFolderPath = m_oDMSSharePoint.DMSItem.HiddenLibraryStr;
					}
					else
					{
						// For performance, only have to check this once for the SharePoint library!
						if (!string.IsNullOrEmpty(m_sSite) && contentsDataTable.Rows.Count > 0)
						{
							DataRow row = contentsDataTable.Rows[0];
							string sRemotePath = (string)row["libraryFolder"];
							// When the server's folder path differs from the local one, the extra
							// part is the hidden segment: a remote "Team/Docs/Sub" against
							// "Docs/Sub" gives "Team/", which is also stored on the item for later
							// sessions.
							if (string.Compare(sRemotePath, m_sLibraryFolder, true) != 0)
							{
								m_sHiddenFolderPath = sRemotePath.Replace(m_sLibraryFolder, "");
								m_oDMSSharePoint.DMSItem.HiddenLibraryStr = m_sHiddenFolderPath; // So that we can preserve it across sharepoint instances and sessions (via MirilixBrowser files)
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// forever call stack overflow, no logging :-(
			}
		}

		protected virtual void UpdateFileNameText(bool pClear)
		{
			if (pClear)
			{
				// Clearing also runs the TextChanged handler, which disables OK for the empty box.
				textBoxFileName.Text = "";
			}
			else
			{
				if (listViewSharePointBrowse.SelectedItems.Count > 1)
				{
					// Multi-selection writes each name in quotes followed by a space and trims the
					// end, e.g. `"a.pdf" "b.pdf"`, the format FileNames splits again.
					StringBuilder stringFileNames = new StringBuilder();
					foreach (ListViewItem item in listViewSharePointBrowse.SelectedItems)
					{
						stringFileNames.Append("\"");
						stringFileNames.Append(item.Text);
						stringFileNames.Append("\" ");
					}

					textBoxFileName.Text = stringFileNames.ToString().Trim();
				}
				else
				{
					textBoxFileName.Text = listViewSharePointBrowse.SelectedItems[0].Text;
				}
			}
		}

		protected virtual void CustomLoadActions()
		{
		}

		protected virtual void CustomRefreshActions()
		{
		}

		protected virtual void CreateFolder()
		{
		}

		private void CheckListViewFileState(bool navigateSubFolder, bool updateOkButton)
		{
			if (listViewSharePointBrowse.SelectedItems.Count > 0)
			{
				// Only the first selected item decides whether this is a folder or a file action.
				if (((SharePointBrowseItem)listViewSharePointBrowse.SelectedItems[0]).IsFolder)
				{
					if (navigateSubFolder)
					{
						NavigateToSubFolder(true);
					}
					else
					{
						UpdateFileNameText(true);
					}
				}
				else
				{
					UpdateFileNameText(false);

					if (updateOkButton)
					{
						// Double click or Enter on a file accepts it at once.
						OkButtonClicked(null, null);
					}
				}
			}
		}

		private bool DoesFileExistInLibraryFolder(string checkForName, out bool bIsSubFolder)
		{
			bIsSubFolder = false;
			foreach (DataRow row in contentsDataTable.Rows)
			{
				// Names match ignoring case, and the first match decides; only the current listing
				// is searched, not the server.
				if (string.Compare((string)row["documentName"], checkForName, true) == 0)
				{
					if ((string)row["IsSubFolder"] == "Yes")
					{
						bIsSubFolder = true;
					}

					return true;
				}
			}

			return false;
		}

		void comboBoxSharePointSite_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selecting from the drop-down takes the configured connection path, as the text is
			// then an alias or a configured site.
			AttemptToChangeSiteURL(true);
		}

		void comboBoxSharePointSite_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				AttemptToChangeSiteURL(false);
			}
		}

		void comboBoxSharePointSite_TextUpdate(object sender, EventArgs e)
		{
			try
			{
				if (!string.IsNullOrEmpty(comboBoxSharePointSite.Text))
				{
					// The change button is enabled only while the text differs from the current
					// site.
					if (comboBoxSharePointSite.Text != m_oDMSSharePoint.DMSItem.Site)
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
			catch
			{
				// If the comparison fails, for example with no connection yet, the button is left
				// enabled.
				buttonChangeSite.Enabled = true;
			}
		}

		void comboBoxSharePointSite_Leave(object sender, EventArgs e)
		{
			try
			{
				bool bLostFocusFromButtonEnabled = false;
				// Focus moving to the change button keeps the typed text so the click can submit
				// it; any other move puts back the current site.
				if (buttonChangeSite.ContainsFocus)
				{
					bLostFocusFromButtonEnabled = true;
				}

				if (!bLostFocusFromButtonEnabled && comboBoxSharePointSite.Text != m_oDMSSharePoint.DMSItem.Site)
				{
					comboBoxSharePointSite.Text = m_oDMSSharePoint.DMSItem.Site;
				}
			}
			catch
			{
				// forever call stack overflow, no logging :-(
			}
		}

		#endregion
	}
}
