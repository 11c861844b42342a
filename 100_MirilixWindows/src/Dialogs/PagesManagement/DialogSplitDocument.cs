/*
 * Runs a dialog that splits one or more documents into several PDF files by page count, by file
 * size or by top-level bookmarks, writing to a local folder or a DMS folder. Init loads saved
 * preferences and picks a default output folder, and the split-type combo handler then sets up the
 * limit box and the naming choices. OnOK turns each document's page list into SplitItem chunks
 * with target paths, asks about existing files and saves preferences. It then shows a progress
 * dialog whose process callback, OnDoSplitDocument, extracts each chunk, while OnProgress and
 * OnCancelProgress update the message and stop the loop.
 */
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Redline;
using Mirilix.Framework.Redline.Controls;
using DradeZa;
using DradeZa.Outlines;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
	/// <summary>
	/// Dialog that splits documents into multiple files.
	/// </summary>
    public partial class DialogSplitDocument : DialogPageManBase
    {


        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogSplitDocument()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Split mode: 0 splits by page count, 1 by file size in MB, 2 by top-level bookmarks; the
        /// split-type combo handler keeps it matched to the selected index.
        /// </summary>
        private int _unit;
        /// <summary>
        /// Limits for modes 1 and 0; the numeric box's ValueChanged handler writes whichever one
        /// matches the selected mode.
        /// </summary>
        private int _sizeMb;
        private int _pageCount;
        /// <summary>
        /// Naming choice: 0 prefix, 1 suffix, 2 bookmark names; read from preferences in Init and
        /// taken from the file-name combo in OnOK.
        /// </summary>
        private int _fileNameType;
        private DialogProgress _progress;
        /// <summary>
        /// Last output document named in the progress message, so OnProgress rewrites the message
        /// only when extraction moves on to a new document.
        /// </summary>
        private Document _activeDoc;
        /// <summary>
        /// Selected DMS target folder; null means the output goes to the local path in
        /// textBoxFolderPath.
        /// </summary>
        private ADMSFolder _adfNcCurrentFolder;
        /// <summary>
        /// Set by OnCancelProgress and passed by reference to Core.ExtractPages, so both the
        /// running extraction and the loop in OnDoSplitDocument see a cancel.
        /// </summary>
        private bool _cancelSplit;
        private bool _continueOnSplit;
        /// <summary>
        /// Chunks built by OnOK and consumed by OnDoSplitDocument; CreateFileName also scans it to
        /// keep bookmark-based names unique.
        /// </summary>
        private List<SplitItem> _splitList;
        private bool _updateHyperLinks;
        /// <summary>
        /// Filled from checkBoxExcludeLayersWithoutMarkup in OnOK and passed on to
        /// Core.ExtractPages.
        /// </summary>
        private bool _updateUnchangedLayers;
        /// <summary>
        /// One id per process, passed to ExtractPages and matched in OnProgress so that progress
        /// events from other jobs are ignored.
        /// </summary>
        private static readonly int _progressJobId = UniqueID.Get();


        /// <summary>
        /// Initializes this PageManTool layout for the SplitDocument Tool.
        /// </summary>
        public override bool Init(Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            try
            {
                // The base dialog offers current view, current page, selected pages and custom
                // range; if it fails, the dialog is cleaned up and Init reports false.
                if (!base.Init(pActiveDocument, pActivePage, pSelectedPages, PageRangeEnum.CurrentView | PageRangeEnum.CurrentPage | PageRangeEnum.SelectedPages | PageRangeEnum.CustomRange))
                {
                    this.CleanUp();
                    return false;
                }
                this._adfNcCurrentFolder = null;
                this._splitList = new List<SplitItem>();
                this._progress = new DialogProgress();
                // These handlers stay attached until OnCloseProgress removes them.
                this._progress.OnProgressProcess += new DialogProgress.ProgressProcess(this.OnDoSplitDocument);
                this._progress.OnProgressCancel += new DialogProgress.ProgressProcess(this.OnCancelProgress);
                this._progress.OnProgressClose += new DialogProgress.ProgressProcess(this.OnCloseProgress);
                this._progress.Abortable = false;
                this._progress.Text = Resources.StrSplitDocument;
                // Preferences are loaded before RefreshDisplays because selecting a split type
                // runs OnComboBoxSplitTypeSelectedIndexChanged, which reads _pageCount, _sizeMb
                // and _fileNameType to fill the limit box and the naming combo.
                this._unit = APreferences.Keg.SplitDocSplitBy;
                this._pageCount = APreferences.Keg.SplitDocPageCount;
                this._sizeMb = APreferences.Keg.SplitDocFileSizeMB;
                this._fileNameType = APreferences.Keg.SplitDocFileNameType;
                this.RefreshDisplays();
                // A DMS document defaults to its own DMS folder. Otherwise the document's
                // directory is used unless it is missing or lies under the temp folder, in which
                // case the user's Personal folder is chosen.
                if (base.CurrentDocItem.Document.DMSDocument != null)
                {
                    this._adfNcCurrentFolder = ((ADMSDocument)base.CurrentDocItem.Document.DMSDocument).GetDMSFolder();
                    this.textBoxFolderPath.Text = this._adfNcCurrentFolder.Path;
                }
                else
                {
                    string directoryName = System.IO.Path.GetDirectoryName(base.CurrentDocItem.FileName);
                    // GetDirectoryName drops the temp path's trailing separator, e.g. C:\Temp\
                    // becomes C:\Temp, so the case-insensitive prefix test matches that folder and
                    // everything below it.
                    if (Directory.Exists(directoryName) && !directoryName.StartsWith(System.IO.Path.GetDirectoryName(System.IO.Path.GetTempPath()), StringComparison.OrdinalIgnoreCase))
                    {
                        this.textBoxFolderPath.Text = directoryName;
                    }
                    else
                    {
                        this.textBoxFolderPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
                this.checkBoxCreateSubfolder.Checked = APreferences.Keg.SplitDocCreateSubfolder;
                this.textBoxLabel.Text = APreferences.Keg.SplitDocAppendLabel;
                this.RefreshDisplay();
                return true;
            }
            catch (Exception exc)
            {
                // Any exception is reported and Init returns false, the same as a failed base
                // Init.
                PDFUtil.Report.Err(exc);
                return false;
            }
        }

        /// <summary>
        /// Resets and refreshes the current active document and pages related to the Dialog.
        /// </summary>
        protected override void RefreshDisplay()
        {
            base.RefreshDisplay();
            // The check box text shows the current document's name, but OnOK creates one subfolder
            // per document, each named from that document's file name without extension.
            this.checkBoxCreateSubfolder.Text = Resources.StrCreateSubfolder + ": '" + System.IO.Path.GetFileNameWithoutExtension(base.CurrentDocItem.Document.FileName).Trim() + "'";
            this.linkLabelPageRange.Text = FormsUtil.ParsePageListToRanges(base.CurrentDocItem.Pages, Resources.StrPageRange, ")");
        }

        /// <summary>
        /// Updates the dialog based on the setting preferences.
        /// </summary>
        private void RefreshDisplays()
        {
            // The bookmark split entry is offered only when HasBookmarks is true, so index 2
            // exists only then.
            bool flag = this.HasBookmarks();
            this.comboBoxSplitType.Items.Clear();
            this.comboBoxSplitType.Items.Add(Resources.StrSplitByPageCount);
            this.comboBoxSplitType.Items.Add(Resources.StrSplitByFileSize);
            if (flag)
            {
                this.comboBoxSplitType.Items.Add(Resources.StrSplitByTopLevelBookmarks);
            }
            // After Items.Clear the selection is -1, so setting SelectedIndex always raises the
            // split-type handler, which overwrites _unit. A saved mode 2 without bookmarks falls
            // back to the file-size entry, making _unit 1, and unknown values select page count.
            switch (this._unit)
            {
                case 0:
                default:
                    this.comboBoxSplitType.SelectedIndex = 0;
                    break;
                case 1:
                    this.comboBoxSplitType.SelectedIndex = 1;
                    break;
                case 2:
                    if (flag)
                    {
                        this.comboBoxSplitType.SelectedIndex = 2;
                        break;
                    }
                    this.comboBoxSplitType.SelectedIndex = 1;
                    break;
            }
        }

        /// <summary>
        /// Configures the limit box and the naming combo for the chosen mode and records the mode
        /// in _unit.
        /// </summary>
        private void OnComboBoxSplitTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.comboBoxSplitType.SelectedIndex)
            {
                case 0:
                default:
                    this._unit = 0;
                    this.labelMaximumLimit.Text = Resources.StrPageCount;
                    this.labelMaximumLimit.Visible = true;
                    // Changing Minimum or Maximum can clamp Value and raise ValueChanged, whose
                    // handler copies Value into _pageCount, so the stored count is saved and
                    // restored. Example: stored 50, new document of 20 pages; Maximum 20 clamps
                    // Value to 20 and the handler sets _pageCount to 20, restoring gives 50 again,
                    // and the checks below show it clamped to 20.
                    int savedPageCount = this._pageCount;
                    this.numericUpDownMaximumLimit.Minimum = 1m;
                    // The page count can range from 1 up to the current document's total pages.
                    this.numericUpDownMaximumLimit.Maximum = base.CurrentDocItem.Document.DocCatalog.Pages.Count;
                    this._pageCount = savedPageCount;
                    if ((decimal)this._pageCount < this.numericUpDownMaximumLimit.Minimum)
                    {
                        this.numericUpDownMaximumLimit.Value = this.numericUpDownMaximumLimit.Minimum;
                    }
                    else
                    {
                        if ((decimal)this._pageCount > this.numericUpDownMaximumLimit.Maximum)
                        {
                            this.numericUpDownMaximumLimit.Value = this.numericUpDownMaximumLimit.Maximum;
                        }
                        else
                        {
                            this.numericUpDownMaximumLimit.Value = this._pageCount;
                        }
                    }
                    this.numericUpDownMaximumLimit.Visible = true;
                    this.comboBoxFileName.Items.Clear();
                    this.comboBoxFileName.Items.Add(Resources.StrAddPrefixToFileName);
                    this.comboBoxFileName.Items.Add(Resources.StrAddSuffixToFileName);
                    // Only prefix and suffix exist in this mode, so a stored 2 (bookmark names)
                    // shows as suffix.
                    this.comboBoxFileName.SelectedIndex = ((this._fileNameType <= 1) ? this._fileNameType : 1);
                    break;
                case 1:
                    this._unit = 1;
                    this.labelMaximumLimit.Text = Resources.StrFileSizeMB;
                    this.labelMaximumLimit.Visible = true;
                    // The size limit ranges from 1 to the current file's size in whole MB plus
                    // one, or to 100 when the file is not on disk. Example: 5,767,168 bytes /
                    // 1,048,576 = 5, plus 1 gives a maximum of 6.
                    int num = 100;
                    if (File.Exists(base.CurrentDocItem.FileName))
                    {
                        FileInfo fileInfo = new FileInfo(base.CurrentDocItem.FileName);
                        num = (int)(fileInfo.Length / 1048576L) + 1;
                    }
                    // Saved and restored for the same reason as _pageCount in the page-count case.
                    int savedSizeMb = this._sizeMb;
                    this.numericUpDownMaximumLimit.Minimum = 1m;
                    this.numericUpDownMaximumLimit.Maximum = num;
                    this._sizeMb = savedSizeMb;
                    if ((decimal)this._sizeMb < this.numericUpDownMaximumLimit.Minimum)
                    {
                        this.numericUpDownMaximumLimit.Value = this.numericUpDownMaximumLimit.Minimum;
                    }
                    else
                    {
                        if ((decimal)this._sizeMb > this.numericUpDownMaximumLimit.Maximum)
                        {
                            this.numericUpDownMaximumLimit.Value = this.numericUpDownMaximumLimit.Maximum;
                        }
                        else
                        {
                            this.numericUpDownMaximumLimit.Value = this._sizeMb;
                        }
                    }
                    this.numericUpDownMaximumLimit.Visible = true;
                    this.comboBoxFileName.Items.Clear();
                    this.comboBoxFileName.Items.Add(Resources.StrAddPrefixToFileName);
                    this.comboBoxFileName.Items.Add(Resources.StrAddSuffixToFileName);
                    this.comboBoxFileName.SelectedIndex = ((this._fileNameType <= 1) ? this._fileNameType : 1);
                    break;
                case 2:
                    this.comboBoxSplitType.SelectedIndex = 2;
                    this._unit = 2;
                    // Bookmark mode needs no limit, so the limit box and its label are hidden.
                    this.labelMaximumLimit.Visible = false;
                    this.numericUpDownMaximumLimit.Visible = false;
                    this.comboBoxFileName.Items.Clear();
                    this.comboBoxFileName.Items.Add(Resources.StrAddPrefixToFileName);
                    this.comboBoxFileName.Items.Add(Resources.StrAddSuffixToFileName);
                    // The bookmark-name choice is offered only when HasBookmarks is true;
                    // otherwise the stored choice is clamped to prefix or suffix.
                    if (this.HasBookmarks())
                    {
                        this.comboBoxFileName.Items.Add(Resources.StrUseBookmarksNames);
                        this.comboBoxFileName.SelectedIndex = ((this._fileNameType <= 2) ? this._fileNameType : 2);
                        break;
                    }
                    this.comboBoxFileName.SelectedIndex = ((this._fileNameType <= 1) ? this._fileNameType : 1);
                    break;
            }
        }

        /// <summary>
        /// Relabels the text box for prefix or suffix; the bookmark-name choice disables it,
        /// because CreateFileName ignores the label in that case.
        /// </summary>
        private void OnComboBoxFileNameSelectedIndexChanged(object sender, EventArgs e)
        {
            switch (this.comboBoxFileName.SelectedIndex)
            {
                case 0:
                default:
                    this.labelLabel.Text = Resources.StrPrefixColon;
                    this.textBoxLabel.Enabled = true;
                    this.labelNote.Text = string.Format(Resources.StrSplitNote, Resources.StrPrefix);
                    break;
                case 1:
                    this.labelLabel.Text = Resources.StrSuffixColon;
                    this.labelNote.Text = string.Format(Resources.StrSplitNote, Resources.StrSuffix);
                    this.textBoxLabel.Enabled = true;
                    break;
                case 2:
                    this.textBoxLabel.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// OK from the DMS picker selects a DMS folder. Retry opens the local folder browser,
        /// starting at the current path if it exists. Any other result leaves the choice unchanged.
        /// </summary>
        private void OnButtonFolderClick(object sender, EventArgs e)
        {
            ADMSFolder folder = null;
            DialogResult dialogResult = Core.DMSManager.SelectFolderDialog(this._adfNcCurrentFolder, false, Resources.StrSelectFolderToExtractFilesTo, out folder);
            switch (dialogResult)
            {
                case DialogResult.OK:
                    this._adfNcCurrentFolder = folder;
                    this.textBoxFolderPath.Text = this._adfNcCurrentFolder.Path;
                    return;
                case DialogResult.Retry:
                    {
                        BBFolderBrowserDialog bBFolderBrowserDialog = new BBFolderBrowserDialog();
                        if (Directory.Exists(this.textBoxFolderPath.Text))
                        {
                            bBFolderBrowserDialog.SelectedPath = this.textBoxFolderPath.Text;
                        }
                        else
                        {
                            bBFolderBrowserDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        }
                        bBFolderBrowserDialog.Description = Resources.StrSelectFolderToExtractFilesTo;
                        bBFolderBrowserDialog.ShowNewFolderButton = true;
                        if (bBFolderBrowserDialog.ShowDialog(this) == DialogResult.Cancel)
                        {
                            return;
                        }
                        this.textBoxFolderPath.Text = bBFolderBrowserDialog.SelectedPath;
                        // Clearing the DMS folder makes OnOK use the local path from the text box.
                        this._adfNcCurrentFolder = null;
                        return;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// Stores the value in the field for the current mode; in bookmark mode the box is hidden
        /// and the value is not kept.
        /// </summary>
        private void OnNumericUpDownMaximumLimitValueChanged(object sender, EventArgs e)
        {
            switch (this.comboBoxSplitType.SelectedIndex)
            {
                case 0:
                    this._pageCount = (int)this.numericUpDownMaximumLimit.Value;
                    break;
                case 1:
                    this._sizeMb = (int)this.numericUpDownMaximumLimit.Value;
                    break;
                default:
                    break;
            }
        }

        private void OnTextBoxLabelKeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace is let through. Any other key that is an invalid file-name character shows
            // an error and is swallowed by setting Handled.
            if (e.KeyChar != '\b' && !this.IsValidFilename(new string(e.KeyChar, 1)))
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// After the range is edited, the document list may differ, so the split-type list is
        /// rebuilt, since HasBookmarks depends on that list, and then the labels are refreshed.
        /// </summary>
        private void OnLinkLabelPageRangeLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            base.ShowPageRange(this, false, false);
            this.RefreshDisplays();
            this.RefreshDisplay();
        }

        /// <summary>
        /// Only documents whose security flags allow extraction can be split.
        /// </summary>
        protected override bool SecurityCheck(Document pDoc)
        {
            return pDoc.DocSecurityFlags.CanExtract;
        }

        /// <summary>
        /// Builds _splitList from every document item, asking about conflicts along the way, then
        /// saves preferences and runs the split under the progress dialog. Setting DialogResult to
        /// None on each early return keeps the modal dialog open.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            string pStrLabel = this.textBoxLabel.Text;
            // flag keeps the result of cleaning the label. It is later ORed with the result for
            // bookmark names and decides whether the substitution warning appears after the split.
            bool flag = Win32Util.RemoveInvalidFilenameCharacters(ref pStrLabel);
            this._updateHyperLinks = this.checkBoxUpdateHyperLinksRelativePath.Checked;
            this._updateUnchangedLayers = this.checkBoxExcludeLayersWithoutMarkup.Checked;
            this._splitList.Clear();
            // text is the output root: the DMS folder path, or the local path made absolute with
            // GetFullPath.
            string text = null;
            if (this._adfNcCurrentFolder != null)
            {
                text = this._adfNcCurrentFolder.Path;
            }
            else
            {
                if (this.textBoxFolderPath.Text.Trim().Length == 0)
                {
                    Core.DoErrorMessage(Resources.StrSelectFolderToExtractFilesTo);
                    base.DialogResult = DialogResult.None;
                    return;
                }
                text = System.IO.Path.GetFullPath(this.textBoxFolderPath.Text);
            }
            string pStrTempFolder = text;
            // flag2 is set by Ignore and suppresses any further overwrite prompts for the rest of
            // this run.
            bool flag2 = false;
            DialogQuestion dialogQuestion = new DialogQuestion();
            string pathName = null;
            int currentDocIndex = 0;
            // aDMSFolder is the DMS folder the chunks go into: the selected folder, a newly
            // created subfolder, or null for local output.
            ADMSFolder aDMSFolder = this._adfNcCurrentFolder;
            foreach (PageRangeDocItem current in base.DocItemList)
            {
                // With subfolders, each document gets one named after its file name without
                // extension. A DMS subfolder is created here, while a local one is created later
                // by OnDoSplitDocument.
                if (this.checkBoxCreateSubfolder.Checked)
                {
                    string text2 = System.IO.Path.GetFileNameWithoutExtension(current.Document.FileName).Trim();
                    if (this._adfNcCurrentFolder != null)
                    {
                        pStrTempFolder = this._adfNcCurrentFolder.Combine(new string[]
						{
							text,
							text2
						});
                        try
                        {
                            aDMSFolder = null;
                            if (this._adfNcCurrentFolder.DMS.WorkingOffline)
                            {
                                Core.DoErrorMessage(string.Format(Resources.ErrCreatingDMSSubFolderWorkingOffLine, text2, this._adfNcCurrentFolder.Path));
                                base.DialogResult = DialogResult.None;
                                return;
                            }
                            // If creation throws, the error is reported and aDMSFolder stays null,
                            // which the check below turns into a message and an early return.
                            aDMSFolder = this._adfNcCurrentFolder.CreateSubFolder(text2, true);
                        }
                        catch (Exception exc)
                        {
                            PDFUtil.Report.Err(exc);
                        }
                        if (aDMSFolder == null)
                        {
                            Core.DoErrorMessage(string.Format(Resources.ErrCreatingDMSSubFolder, text2, this._adfNcCurrentFolder.Path));
                            base.DialogResult = DialogResult.None;
                            return;
                        }
                    }
                    else
                    {
                        pStrTempFolder = System.IO.Path.Combine(text, text2);
                    }
                }
                else
                {
                    // Without subfolders, a DMS target still has to be online.
                    if (this._adfNcCurrentFolder != null && this._adfNcCurrentFolder.DMS.WorkingOffline)
                    {
                        Core.DoErrorMessage(Resources.ErrSplitingDocumentsWorkingOffLine);
                        base.DialogResult = DialogResult.None;
                        return;
                    }
                }

                // Output numbering starts again at 1 for each document.
                currentDocIndex = 0;
                List<int> list = new List<int>(current.Pages);
                // When bookmark names are used, the page list is sorted and duplicates are
                // removed, so each page appears once and runs of the same bookmark stay together.
                // Example: [3,1,3,2] sorts to [1,2,3,3], and k-- steps back after the removal,
                // giving [1,2,3].
                if (this._unit == 2 && this.comboBoxFileName.SelectedIndex == 2)
                {
                    list.Sort();
                    for (int k = 1; k < list.Count; k++)
                    {
                        if (list[k - 1] == list[k])
                        {
                            list.RemoveAt(k--);
                        }
                    }
                }
                // Each pass takes the next chunk of pages off the front of list into list2 and
                // turns it into one SplitItem.
                while (list.Count > 0)
                {
                    List<int> list2 = new List<int>();
                    switch (this._unit)
                    {
                        case 0:
                            // Takes up to _pageCount pages; e.g. 7 pages with a count of 3 give
                            // chunks of 3, 3 and 1.
                            for (int i = 0; i < this._pageCount && list.Count > 0; i++)
                            {
                                list2.Add(list[0]);
                                list.RemoveAt(0);
                            }
                            break;
                        case 1:
                            // _sizeMb is turned into bytes, e.g. 10 MB becomes 10,485,760. The
                            // loop then drops as many pages from the front of list as were
                            // returned, so this relies on the returned pages being the leading
                            // pages of list.
                            list2 = current.Document.DocCatalog.GetPageListLimitedByByteSize(list, (float)this._sizeMb * 1.048576E+06f);
                            for (int j = 0; j < list2.Count; j++)
                            {
                                list.RemoveAt(0);
                            }
                            break;
                        case 2:
                            {
                                // Pages before the first bookmark have no title and are collected
                                // into list2 until a titled page is found; then each following
                                // page with the same title joins the chunk. Example with top-level
                                // bookmarks A at page 2 and B at page 5, pages 0 to 6: the first
                                // chunk is pages 0 to 4 named A, and the next is pages 5 and 6
                                // named B.
                                pathName = this.GetCurrentBookMarkTitle(current, list[0]);
                                while (string.IsNullOrEmpty(pathName))
                                {
                                    list2.Add(list[0]);
                                    list.RemoveAt(0);
                                    if (list.Count <= 0)
                                    {
                                        break;
                                    }
                                    pathName = this.GetCurrentBookMarkTitle(current, list[0]);
                                }
                                // A missing title here means list ran out, so continue ends the
                                // while loop and no SplitItem is added for these pages.
                                if (string.IsNullOrEmpty(pathName))
                                {
                                    continue;
                                }
                                string text3 = pathName;
                                while (text3 == pathName)
                                {
                                    list2.Add(list[0]);
                                    list.RemoveAt(0);
                                    if (list.Count > 0)
                                    {
                                        text3 = this.GetCurrentBookMarkTitle(current, list[0]);
                                    }
                                    else
                                    {
                                        text3 = null;
                                    }
                                }
                                if (pathName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) > -1)
                                {
                                    char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
                                    for (int l = 0; l < invalidFileNameChars.Length; l++)
                                    {
                                        char oldChar = invalidFileNameChars[l];
                                        pathName.Replace(oldChar, '_');
                                    }
                                }
                                break;
                            }
                    }
                    // pathName is set only in bookmark mode and stays null in the other modes; the
                    // cleaning result is ORed into flag.
                    if (pathName != null)
                    {
                        flag |= Win32Util.RemoveInvalidFilenameCharacters(ref pathName);
                    }
                    // The counter is pre-incremented so names are numbered from 1, and it advances
                    // even for chunks skipped below, which keeps later numbers stable.
                    string pFileName = this.CreateFileName(current, pathName, ++currentDocIndex);
                    string pStrFonlyFilePath;
                    if (aDMSFolder != null)
                    {
                        pStrFonlyFilePath = aDMSFolder.Combine(new string[]
						{
							pStrTempFolder,
							pFileName
						});
                    }
                    else
                    {
                        pStrFonlyFilePath = System.IO.Path.Combine(pStrTempFolder, pFileName);
                    }
                    // An existing target is checked in the DMS folder or on disk. Yes keeps this
                    // chunk, No skips it (its pages were already taken from list), Cancel keeps
                    // the dialog open, and Ignore keeps the chunk and stops further prompts.
                    if ((aDMSFolder != null && aDMSFolder.FileExists(pStrFonlyFilePath)) || (aDMSFolder == null && File.Exists(pStrFonlyFilePath)))
                    {
                        if (!flag2)
                        {
                            string message = string.Format(Resources.StrTheFileAlreadyExists, pStrFonlyFilePath);
                            dialogQuestion.SetupQuestion(dialogQuestion.Text, message, DialogQuestion.DialogQuestionEnum.YesNoCancelIgnore);
                            switch (dialogQuestion.ShowDialog(this))
                            {
                                case DialogResult.Yes:
                                    break;
                                case DialogResult.No:
                                    continue;
                                case DialogResult.Cancel:
                                    base.DialogResult = DialogResult.None;
                                    return;
                                case DialogResult.Ignore:
                                    flag2 = true;
                                    break;
                            }
                        }
                        // An existing DMS file must be available or editable. Otherwise OK skips
                        // the chunk, Cancel keeps the dialog open, and Ignore keeps the chunk and
                        // sets flag2.
                        if (aDMSFolder != null)
                        {
                            ADMSDocument aDMSDocument = aDMSFolder.DMS.OpenFileDMSDocument(pStrFonlyFilePath, false);
                            if (!aDMSDocument.IsAvailable(true) && !aDMSDocument.CanEdit(false))
                            {
                                string message = string.Format(Resources.StrCannotCheckOutFileForEdits, pStrFonlyFilePath);
                                dialogQuestion.SetupQuestion(dialogQuestion.Text, message, DialogQuestion.DialogQuestionEnum.CancelIgnore);
                                switch (dialogQuestion.ShowDialog(this))
                                {
                                    case DialogResult.OK:
                                        continue;
                                    case DialogResult.Cancel:
                                        base.DialogResult = DialogResult.None;
                                        return;
                                    case DialogResult.Ignore:
                                        flag2 = true;
                                        break;
                                }
                            }
                        }
                    }
                    this._splitList.Add(new SplitItem(current.Document, aDMSFolder, pStrFonlyFilePath, list2));
                }
            }

            // Preferences are saved only after all chunks are built. In the page-count and size
            // modes a suffix choice (index 1) is stored as 2, which the split-type handler later
            // clamps back to 1; the label is stored only in those modes.
            this._fileNameType = this.comboBoxFileName.SelectedIndex;
            APreferences.Keg.SplitDocCreateSubfolder = this.checkBoxCreateSubfolder.Checked;
            switch (this.comboBoxSplitType.SelectedIndex)
            {
                case 0:
                default:
                    APreferences.Keg.SplitDocSplitBy = 0;
                    APreferences.Keg.SplitDocFileNameType = ((this._fileNameType <= 0) ? 0 : 2);
                    APreferences.Keg.SplitDocAppendLabel = pStrLabel;
                    APreferences.Keg.SplitDocPageCount = this._pageCount;
                    this._progress.Message = Resources.StrSplitDocumentByPageCount;
                    break;
                case 1:
                    APreferences.Keg.SplitDocSplitBy = 1;
                    APreferences.Keg.SplitDocFileNameType = ((this._fileNameType <= 0) ? 0 : 2);
                    APreferences.Keg.SplitDocAppendLabel = pStrLabel;
                    APreferences.Keg.SplitDocFileSizeMB = this._sizeMb;
                    this._progress.Message = Resources.StrSplitDocumentByFileSize;
                    break;
                case 2:
                    APreferences.Keg.SplitDocSplitBy = 2;
                    APreferences.Keg.SplitDocFileNameType = this._fileNameType;
                    this._progress.Message = Resources.StrSplitDocumentByBookmarks;
                    break;
            }
            // The split runs only if at least one chunk was kept. OnProgress is attached only
            // while the progress dialog is shown, and that dialog reaches OnDoSplitDocument
            // through the process event attached in Init.
            if (this._splitList.Count > 0)
            {
                this._cancelSplit = false;
                Core.Documents.OnProgressDoc += new HandlerDocumentProgress(this.OnProgress);
                this._progress.ShowDialog(this);
                Core.Documents.OnProgressDoc -= new HandlerDocumentProgress(this.OnProgress);
                // The warning about substituted characters appears only when cleaning the label or
                // a bookmark name reported a change.
                if (flag)
                {
                    Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OKCancel, DialogMessage.DialogMessageEnum.Information, Resources.StrSplitDocumentComplete, Resources.StrWarningBookmarkInvalidCharactersSubstituted, "SplitDocInvalidCharsMsg");
                }
            }
        }

        /// <summary>
        /// More than one document item counts as having bookmarks without any outline being
        /// checked. A single document needs at least one top-level outline item with a target page,
        /// and no current item or no outline gives false.
        /// </summary>
        private bool HasBookmarks()
        {
            if (base.DocItemList.Count > 1)
            {
                return true;
            }
            if (base.CurrentDocItem != null)
            {
                Outline outline = base.CurrentDocItem.Document.DocCatalog.Outline;
                if (outline == null)
                {
                    return false;
                }
                OutlineItem next = outline.First;
                while (next != null)
                {
                    if (next.TargetPage != null)
                    {
                        return true;
                    }
                    next = next.Next;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the title of the last top-level bookmark whose target page is at or before
        /// page_num, or null if there is none. An item is taken only when its target index exceeds
        /// the last one taken, so out-of-order items are skipped, and the walk stops at the first
        /// item past page_num. Example with A at 2 and B at 5: page 1 gives null, page 4 gives A,
        /// page 6 gives B.
        /// </summary>
        private string GetCurrentBookMarkTitle(PageRangeDocItem pagerange_doc_item, int page_num)
        {
            if (pagerange_doc_item != null)
            {
                Outline outline = pagerange_doc_item.Document.DocCatalog.Outline;
                if (outline == null)
                {
                    return null;
                }
                int num = -1;
                string text = null;
                OutlineItem next = outline.First;
                while (next != null)
                {
                    if (next.TargetPage != null && num < next.TargetPage.Index)
                    {
                        if (next.TargetPage.Index > page_num)
                        {
                            return text;
                        }
                        text = next.Title;
                        num = next.TargetPage.Index;
                    }
                    next = next.Next;
                }
                return text;
            }
            return null;
        }

        /// <summary>
        /// Shows an error whenever the text holds an invalid file-name character, so each rejected
        /// key press in the label box produces a message.
        /// </summary>
        private bool IsValidFilename(string filename)
        {
            if (filename.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) > -1)
            {
                Core.DoErrorMessage(Resources.StrFileNameCantContainInvalidChars);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the name for chunk currentDoc. Prefix: label plus the original file name with its
        /// extension, e.g. Part_1report.pdf from Part_ and report.pdf. Suffix: name without
        /// extension, then the label, then .pdf. Bookmark: title plus .pdf, with a counter added
        /// while any chunk already in _splitList has that name, ignoring case, e.g. Intro.pdf,
        /// Intro1.pdf, Intro2.pdf.
        /// </summary>
        private string CreateFileName(PageRangeDocItem pagerangedocitem, string name, int currentDoc)
        {
            switch (this.comboBoxFileName.SelectedIndex)
            {
                case 0:
                default:
                    return this.CreatePrefixOrSuffix(currentDoc) + System.IO.Path.GetFileName(pagerangedocitem.Document.FileName);
                case 1:
                    return System.IO.Path.GetFileNameWithoutExtension(pagerangedocitem.Document.FileName) + this.CreatePrefixOrSuffix(currentDoc) + ".pdf";
                case 2:
                    {
                        int num = 0;
                        string filename = name + ".pdf";
                        // The check compares file names only, across every document in the list,
                        // not full paths.
                        while (this._splitList.Exists((SplitItem p) => System.IO.Path.GetFileName(p.FileName).Equals(filename, StringComparison.OrdinalIgnoreCase)))
                        {
                            filename = name + (++num).ToString() + ".pdf";
                        }
                        return filename;
                    }
            }
        }

        /// <summary>
        /// The number replaces the last # in the label, or is appended if there is none. Examples:
        /// Part_#_A with chunk 3 gives Part_3_A, Part gives Part3, and an empty label gives just 3.
        /// </summary>
        private string CreatePrefixOrSuffix(int currentDoc)
        {
            string text = this.textBoxLabel.Text;
            Win32Util.RemoveInvalidFilenameCharacters(ref text);
            int num = text.LastIndexOf('#');
            if (num > -1)
            {
                string str = text.Substring(0, num);
                string str2 = (text.Length > num + 1) ? text.Substring(num + 1) : string.Empty;
                return str + currentDoc.ToString() + str2;
            }
            return text + currentDoc.ToString();
        }

        /// <summary>
        /// Handles progress events from Core.Documents. Only events carrying this dialog's job id
        /// are used, and the message changes only when a new output document appears.
        /// </summary>
        private void OnProgress(Document document, float progress, int pFromCache)
        {
            if (pFromCache == DialogSplitDocument._progressJobId && document != this._activeDoc)
            {
                string message = string.Format(Resources.StrExtractingPagesTo, System.IO.Path.GetFileName(document.FileName));
                this._progress.Message = message;
                this._activeDoc = document;
            }
        }

        /// <summary>
        /// When the progress dialog closes, detaches the handlers added in Init and the progress
        /// handler attached in OnOK.
        /// </summary>
        private void OnCloseProgress(DialogProgress dialog)
        {
            dialog.OnProgressProcess -= new DialogProgress.ProgressProcess(this.OnDoSplitDocument);
            dialog.OnProgressCancel -= new DialogProgress.ProgressProcess(this.OnCancelProgress);
            dialog.OnProgressClose -= new DialogProgress.ProgressProcess(this.OnCloseProgress);
            Core.Documents.OnProgressDoc -= new HandlerDocumentProgress(this.OnProgress);
        }

        /// <summary>
        /// Cancel also sets this dialog's DialogResult to Cancel. The flag is read by ExtractPages
        /// through its ref argument and by the loop in OnDoSplitDocument.
        /// </summary>
        private void OnCancelProgress(DialogProgress pDlg)
        {
            base.DialogResult = DialogResult.Cancel;
            this._cancelSplit = true;
        }

        private void OnDoSplitDocument(DialogProgress pDlg)
        {
            // Each finished chunk advances the bar by 1/count, e.g. 4 chunks give 0.25, 0.5, 0.75
            // and 1.0. A cancel that arrives before the start does nothing.
            float num = 1f / this._splitList.Count;
            int num2 = 0;
            if (this._cancelSplit)
            {
                return;
            }
            foreach (SplitItem current in this._splitList)
            {
                List<string> list = new List<string>();
                list.Add(current.FileName);
                // A local target needs its folder to exist, such as a subfolder chosen in OnOK;
                // DMS subfolders were already created there.
                if (current.DMSFolder == null)
                {
                    string directoryName = System.IO.Path.GetDirectoryName(current.FileName);
                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }
                }
                // Each chunk is extracted from its source document into its one-file list, and the
                // loop stops after the current chunk once cancel is set.
                this._continueOnSplit = Core.ExtractPages(current.SourceDocument, current.Pages, current.DMSFolder, list, false, DialogSplitDocument._progressJobId, ref this._cancelSplit, this._splitList, this._updateUnchangedLayers, true, true, this._updateHyperLinks);
                this._progress.Progress = (float)(++num2) * num;
                if (this._cancelSplit)
                {
                    break;
                }
            }
        }

        private void OnCheckBoxExcludeLayersWithoutMarkup(object sender, EventArgs e)
        {
        }

    }
}
