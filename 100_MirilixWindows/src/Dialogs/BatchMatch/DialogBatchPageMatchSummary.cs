/*
 * Shows the results of a batch compare, overlay or slip-sheet run as a tree and lets the user
 * choose whether and where a report is written. On Load it calls BuildSuccessFailMatchLists on the
 * manager, picks the window title and result texts by process type, builds the tree and copies the
 * manager's report settings into the controls. On OK it checks and cleans the title, resolves the
 * output folder, calls PrepareReport and saves the choices to preferences. The manager is shared
 * state: the dialog reads its lists and writes the report title, type and folder back to it.
 */
using BatchOperationEnu = Mirilix.Windows.Dialogs.PagesManagement.BatchOperationEnu;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    public class DialogBatchPageMatchSummary : Mirilix.Framework.Dialogs.Dialog
    {
        /// <summary>
        /// Keys for the top-level tree nodes. Each node is added under its key and fetched back by
        /// the same key on the next line, so the keys must stay distinct.
        /// </summary>
        public const string KEY_TOP_NODE = "KeyTopNode";
        public const string KEY_UNCOMPLETED_ACTIONS_NODE = "KeyUncompletedActionsNode";
        public const string KEY_UNMATCHED_PREVIOUS_NODE = "KeyUnmatchedPreviousNode";
        public const string KEY_UNMATCHED_NEW_NODE = "KeyUnmatchedNewNode";
        /// <summary>
        /// Supplies the match lists and holds the report settings. Only the second constructor sets
        /// it, and Load and the button handlers all read it.
        /// </summary>
        private Mirilix.Windows.BatchMatchManager batchMatchManager;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxReport;
        private System.Windows.Forms.TreeView treeViewSummary;
        private System.Windows.Forms.GroupBox groupBoxSummary;
        private System.Windows.Forms.Button buttonReportOptions;
        private System.Windows.Forms.CheckBox checkBoxCreateReport;
        private System.Windows.Forms.Button buttonBrowseReportFolder;
        private System.Windows.Forms.TextBox textBoxReportOutputFolder;
        private System.Windows.Forms.Label labelReportOutputFolder;
        private System.Windows.Forms.ComboBox comboBoxReportType;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TextBox textBoxFilename;
        private System.Windows.Forms.Label labelFilename;
        /// <summary>
        /// Chooses the window title, the top node format and the result texts in Load.
        /// AddPageMatchItems also uses it to decide whether compare-specific nodes are added.
        /// </summary>
        private Mirilix.Windows.BatchOperationEnu processType;
        /// <summary>
        /// Label for the result node of each successful match. Compare leaves it empty because
        /// successful compare items take their own branch in AddPageMatchItems.
        /// </summary>
        private string succeededText;
        private string failedText;
        /// <summary>
        /// When true, the report group is hidden, the title becomes the copy-markups title, the
        /// slip-sheet mode is forced to replace, and the tree shows only the uncompleted actions.
        /// </summary>
        private bool setsSlipSheet;

        /// <summary>
        /// Builds the controls only. The manager and the process type stay at their defaults.
        /// </summary>
        public DialogBatchPageMatchSummary()
        {
            InitializeComponent();
        }

        public DialogBatchPageMatchSummary(Mirilix.Windows.BatchMatchManager pBatchMatchManager, Mirilix.Windows.BatchOperationEnu pProcessType, bool bSetsSlipSheet = false)
        {
            InitializeComponent();

            // Hiding and disabling the whole report group makes buttonOK_Click skip all report
            // checks, because it tests groupBoxReport.Enabled.
            if (!bSetsSlipSheet)
            {
                this.setsSlipSheet = false;
            }
            else
            {
                this.groupBoxReport.Enabled = false;
                this.groupBoxReport.Visible = false;
                this.setsSlipSheet = true;
            }

            this.batchMatchManager = pBatchMatchManager;
            this.processType = pProcessType;
            // Load overwrites this for overlay and for the prepend and replace slip-sheet modes.
            // Compare keeps it empty.
            this.succeededText = "";
        }

        private void DialogBatchPageMatchSummary_Load(object sender, System.EventArgs e)
        {
            // Runs before BuildSummaryTree, which reads the succeeded, uncompleted and unmatched
            // lists from the manager.
            this.batchMatchManager.BuildSuccessFailMatchLists();

            string topNodeFormat = "";
            switch (this.processType)
            {
                case BatchOperationEnu.Compare:
                    this.Text = Mirilix.Windows.Properties.Resources.StrBatch + " " + Mirilix.Windows.Properties.Resources.StrFeatureBatchCompareDocuments;
                    topNodeFormat = Mirilix.Windows.Properties.Resources.StrComparedPagesFormat;
                    this.failedText = Mirilix.Windows.Properties.Resources.StrNotComparedWith;
                    break;
                case BatchOperationEnu.Overlay:
                    this.Text = Mirilix.Windows.Properties.Resources.StrBatch + " " + Mirilix.Windows.Properties.Resources.StrFeatureBatchOverlayPages;
                    topNodeFormat = Mirilix.Windows.Properties.Resources.StrOverlayedPagesFormat;
                    this.succeededText = Mirilix.Windows.Properties.Resources.StrOverlayedWith;
                    this.failedText = Mirilix.Windows.Properties.Resources.StrNotOverlayedWith;
                    break;
                case BatchOperationEnu.SlipSheet:
                    // In setting mode the mode is forced to ReplaceCurrentRevisions before the
                    // inner switch, so the replace texts are the ones chosen.
                    if (this.setsSlipSheet == true)
                    {
                        this.Text = Mirilix.Windows.Properties.Resources.StrCopyMarkupsTitle;
                        this.batchMatchManager.SlipSheetMode = BatchSlipSheetModeEnu.ReplaceCurrentRevisions;
                    }
                    else
                    {
                        this.Text = Mirilix.Windows.Properties.Resources.StrBatch + " " + Mirilix.Windows.Properties.Resources.StrFeatureBatchSlipsheetPages;
                    }
                    switch (this.batchMatchManager.SlipSheetMode)
                    {
                        case BatchSlipSheetModeEnu.PrependCurrentRevisions:
                            topNodeFormat = Mirilix.Windows.Properties.Resources.StrSlipSheetedPagesFormat;
                            this.succeededText = Mirilix.Windows.Properties.Resources.StrPrependedWith;
                            this.failedText = Mirilix.Windows.Properties.Resources.StrNotPrependedWith;
                            break;
                        case BatchSlipSheetModeEnu.ReplaceCurrentRevisions:
                            topNodeFormat = Mirilix.Windows.Properties.Resources.StrSlipSheetedPagesFormat;
                            this.succeededText = Mirilix.Windows.Properties.Resources.StrReplacedWith;
                            this.failedText = Mirilix.Windows.Properties.Resources.StrNotReplacedWith;
                            break;
                        // Any other slip-sheet mode leaves topNodeFormat empty, so the top node
                        // gets an empty label, and the result texts stay as they were before Load.
                        default:
                            break;
                    }
                    break;
                // Other process types keep the default window title and leave the format and
                // result texts unset.
                default:
                    break;
            }

            // The tree is filled before the report controls are set from the manager. Setting
            // Checked here raises CheckedChanged only when the value changes, so the handler is also
            // called directly to enable or disable the report controls to match.
            this.BuildSummaryTree(topNodeFormat);
            {
                checkBoxCreateReport.Checked = batchMatchManager.createReport;
                this.checkBoxCreateReport_CheckedChanged(this.checkBoxCreateReport, System.EventArgs.Empty);
                // The enum value is used directly as the combo index, and buttonOK_Click casts the
                // index back. The item order must therefore match the enum. With two items, any
                // value outside 0..1 makes the setter throw ArgumentOutOfRangeException.
                comboBoxReportType.SelectedIndex = (int)batchMatchManager.reportType;
                textBoxFilename.Text = batchMatchManager.reportTitle;
                textBoxReportOutputFolder.Text = batchMatchManager.reportOutputFolder;
            }
        }

        /// <summary>
        /// Adds the top nodes in a fixed order. The succeeded node comes first, labelled with the
        /// count, so 3 succeeded items format as 3. The uncompleted node follows, but only when
        /// that list is not empty. Both unmatched nodes come last and appear even when empty,
        /// showing a count of 0. In setting mode only the uncompleted node can appear, so the tree
        /// may be empty.
        /// </summary>
        private void BuildSummaryTree(string topNodeFormat)
        {
            if (this.setsSlipSheet == false)
            {
                this.treeViewSummary.Nodes.Add(DialogBatchPageMatchSummary.KEY_TOP_NODE, string.Format(topNodeFormat, this.batchMatchManager.PageMatchListSucceeded.Count));
                this.AddPageMatchItems(this.treeViewSummary.Nodes[DialogBatchPageMatchSummary.KEY_TOP_NODE], this.batchMatchManager.PageMatchListSucceeded);
            }

            if (this.batchMatchManager.PageMatchListUncompleted.Count > 0)
            {
                this.treeViewSummary.Nodes.Add(DialogBatchPageMatchSummary.KEY_UNCOMPLETED_ACTIONS_NODE, string.Format(Mirilix.Windows.Properties.Resources.StrUncompletedActionsFormat, this.batchMatchManager.PageMatchListUncompleted.Count));
                this.AddPageMatchItems(this.treeViewSummary.Nodes[DialogBatchPageMatchSummary.KEY_UNCOMPLETED_ACTIONS_NODE], this.batchMatchManager.PageMatchListUncompleted);
            }

            if (this.setsSlipSheet == false)
            {
                this.treeViewSummary.Nodes.Add(DialogBatchPageMatchSummary.KEY_UNMATCHED_PREVIOUS_NODE, string.Format(Mirilix.Windows.Properties.Resources.StrUnmatchedPagesPreviousRevisionFormat, this.batchMatchManager.UnmatchedCurrentRevisionPages.Count));
                this.AddSinglePageItems(this.treeViewSummary.Nodes[DialogBatchPageMatchSummary.KEY_UNMATCHED_PREVIOUS_NODE], this.batchMatchManager.UnmatchedCurrentRevisionPages);

                this.treeViewSummary.Nodes.Add(DialogBatchPageMatchSummary.KEY_UNMATCHED_NEW_NODE, string.Format(Mirilix.Windows.Properties.Resources.StrUnmatchedPagesNewRevisionFormat, this.batchMatchManager.UnmatchedNewRevisionPages.Count));
                this.AddSinglePageItems(this.treeViewSummary.Nodes[DialogBatchPageMatchSummary.KEY_UNMATCHED_NEW_NODE], this.batchMatchManager.UnmatchedNewRevisionPages);
            }
        }

        /// <summary>
        /// Adds flat children straight under parentNode, with no nesting per item. Each item gives
        /// its new-revision page line, then a compare block or a result block, then a blank spacer.
        /// A failed overlay, for example, adds five nodes: new page, failedText, previous page,
        /// reason and spacer.
        /// </summary>
        private void AddPageMatchItems(System.Windows.Forms.TreeNode parentNode, System.Collections.Generic.List<Mirilix.Windows.BatchPageMatchItem> matchItems)
        {
            foreach (var matchItem in matchItems)
            {
                this.AddSinglePageItem(parentNode, matchItem.NewRevPageItem, Mirilix.Windows.Properties.Resources.StrNewRevisionColonSpace, false);

                string text = "";

                // A successful compare shows the previous page, the difference count taken from
                // TotalMarkups, and the comparison document name with its full path as tooltip. It
                // adds no succeeded text node. A failed compare goes to the else branch and shows
                // failedText.
                if (this.processType == BatchOperationEnu.Compare && matchItem.ProcessSucceeded == true)
                {
                    this.AddSinglePageItem(parentNode, matchItem.CurrentRevPageItem, Mirilix.Windows.Properties.Resources.StrPreviousRevisionColonSpace, false);

                    text = string.Format(Mirilix.Windows.Properties.Resources.StrCompareDifferencesIdentified, matchItem.CompareDocumentsItem.TotalMarkups);
                    System.Windows.Forms.TreeNode differencesNode = new System.Windows.Forms.TreeNode(text);
                    parentNode.Nodes.Add(differencesNode);

                    text = string.Format(Mirilix.Windows.Properties.Resources.StrCompareComparisonDocument, matchItem.OverlayCompareOutputDocShortFilename);
                    System.Windows.Forms.TreeNode comparisonDocNode = new System.Windows.Forms.TreeNode(text);
                    comparisonDocNode.ToolTipText = matchItem.OverlayCompareOutputDocPathFull;
                    parentNode.Nodes.Add(comparisonDocNode);
                }
                else
                {
                    // The result text is picked before the previous-revision page is added, so for
                    // overlay and slip-sheet items it sits between the two page lines.
                    text = this.succeededText;
                    if (matchItem.ProcessSucceeded == false)
                    {
                        text = this.failedText;
                    }
                    System.Windows.Forms.TreeNode resultNode = new System.Windows.Forms.TreeNode(text);
                    parentNode.Nodes.Add(resultNode);

                    this.AddSinglePageItem(parentNode, matchItem.CurrentRevPageItem, Mirilix.Windows.Properties.Resources.StrPreviousRevisionColonSpace, false);

                    // A failure shows the reason and nothing else. The output document node is
                    // added only for successful overlays, and slip-sheet items add none.
                    if (matchItem.ProcessSucceeded == false)
                    {
                        text = string.Format(Mirilix.Windows.Properties.Resources.StrReasonFormat, matchItem.ProcessFailErrorString);
                        System.Windows.Forms.TreeNode reasonNode = new System.Windows.Forms.TreeNode(text);
                        parentNode.Nodes.Add(reasonNode);
                    }
                    else if (this.processType == BatchOperationEnu.Overlay)
                    {
                        // GetFileName drops any directory part left in the short filename before
                        // it is shown. The full path stays available as the tooltip.
                        text = string.Format(Mirilix.Windows.Properties.Resources.StrOverlayDocument, System.IO.Path.GetFileName(matchItem.OverlayCompareOutputDocShortFilename));
                        System.Windows.Forms.TreeNode overlayDocNode = new System.Windows.Forms.TreeNode(text);
                        overlayDocNode.ToolTipText = matchItem.OverlayCompareOutputDocPathFull;
                        parentNode.Nodes.Add(overlayDocNode);
                    }
                }

                // A blank node separates consecutive items. It is also added after the last item
                // under each parent.
                text = "";
                System.Windows.Forms.TreeNode spacerNode = new System.Windows.Forms.TreeNode(text);
                parentNode.Nodes.Add(spacerNode);
            }
        }

        /// <summary>
        /// Unmatched pages are listed with no prefix, and their page position is shown in
        /// parentheses.
        /// </summary>
        private void AddSinglePageItems(System.Windows.Forms.TreeNode parentNode, System.Collections.Generic.List<Mirilix.Windows.BatchSinglePageItem> pageItems)
        {
            foreach (var pageItem in pageItems)
            {
                this.AddSinglePageItem(parentNode, pageItem, "", true);
            }
        }

        /// <summary>
        /// Builds one leaf node from a single format. The arguments are the prefix, the short file
        /// name, the label or region, an opening parenthesis, the display index, the total count
        /// and a closing parenthesis. With showParentheses true and page 2 of 10, the arguments
        /// carry "(", 2, 10 and ")". With it false, empty strings replace both parentheses, so the
        /// same format serves both cases. Tag keeps the page item, and the tooltip shows the
        /// document's file name.
        /// </summary>
        private void AddSinglePageItem(System.Windows.Forms.TreeNode parentNode, Mirilix.Windows.BatchSinglePageItem pageItem, string prefix, bool showParentheses)
        {
            int pageIndex = pageItem.DisplayPageIndex;
            int totalPageCount = pageItem.TotalPageCount;

            string text = string.Format(Mirilix.Windows.Properties.Resources.StrFileLabelIndexFormat, prefix, pageItem.ShortFileName, pageItem.GetPageLabelOrRegion(), showParentheses ? "(" : "", pageIndex, totalPageCount, showParentheses ? ")" : "");
            System.Windows.Forms.TreeNode pageNode = new System.Windows.Forms.TreeNode(text);
            pageNode.ToolTipText = pageItem.Doc.FileName;
            pageNode.Tag = pageItem;
            parentNode.Nodes.Add(pageNode);
        }

        /// <summary>
        /// Setting DialogResult to None keeps the dialog open after a failed check. The report
        /// checks run only when the checkbox is ticked and the group is enabled. Preferences are
        /// saved on every path that reaches the end, including when no report is made.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            if (checkBoxCreateReport.Checked == true)
            {
                if (groupBoxReport.Enabled == true)
                {
                    // An empty or whitespace-only title shows a message and stops the dialog from
                    // closing.
                    if (string.IsNullOrWhiteSpace(textBoxFilename.Text))
                    {
                        Mirilix.Framework.Dialogs.DialogMessage message = new Mirilix.Framework.Dialogs.DialogMessage(Mirilix.Framework.Dialogs.DialogMessage.DialogMessageEnum.CheckBoxLabelOK, Mirilix.Windows.Properties.Resources.ErrStrCompareReportNoTitle);
                        message.ShowDialog(this);
                        this.DialogResult = System.Windows.Forms.DialogResult.None;
                        return;
                    }

                    string title = textBoxFilename.Text;
                    // Each invalid file-name character becomes an underscore, so "Q1/Q2" is stored
                    // as "Q1_Q2". Trim then removes outer spaces, so " a " becomes "a".
                    if (title.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) > -1)
                    {
                        foreach (var invalidChar in System.IO.Path.GetInvalidFileNameChars())
                        {
                            title = title.Replace(invalidChar, '_');
                        }
                    }
                    batchMatchManager.reportTitle = title.Trim();
                    batchMatchManager.reportType = (BatchMatchReportTypeEnu)comboBoxReportType.SelectedIndex;
                    // The ordinal compare skips the lookup only when the stored folder's Path
                    // matches the text box exactly. This happens after a successful browse.
                    if (batchMatchManager.outputDMSFolder == null || !string.Equals(batchMatchManager.outputDMSFolder.Path, textBoxReportOutputFolder.Text, System.StringComparison.Ordinal))
                    {
                        // The report folder is resolved lazily. It is only looked up here when the
                        // browse button did not already set it to this path. If the lookup returns
                        // null and the path is not a DMS location, the run goes on and no error is
                        // shown.
                        batchMatchManager.outputDMSFolder = Mirilix.Framework.Redline.Core.DMSManager.CreateDMSFolder(textBoxReportOutputFolder.Text, false);
                        if (batchMatchManager.outputDMSFolder == null)
                        {
                            // Only a path recognised as DMS blocks the run. The dialog stays open
                            // and the folder browser opens again at once.
                            if (Mirilix.Framework.Redline.Core.DMSManager.IsADMS(textBoxReportOutputFolder.Text))
                            {
                                Mirilix.Framework.Redline.Core.DoErrorMessage(Mirilix.Windows.Properties.Resources.ErrStrDMSOutputFolderNotAccessible);
                                this.DialogResult = System.Windows.Forms.DialogResult.None;
                                this.buttonBrowseReportFolder_Click(null, null);
                                return;
                            }
                        }
                    }
                    // Runs only after the title, the type and the folder have been stored on the
                    // manager.
                    batchMatchManager.PrepareReport();
                }
            }

            DradeZa.APreferences.Keg.CompareReportEnabled = checkBoxCreateReport.Checked;
            DradeZa.APreferences.Keg.CompareReportType = comboBoxReportType.SelectedIndex;
            // The title comes from the manager. When no report is made, it keeps the value loaded
            // in Load rather than any edit left in the text box.
            DradeZa.APreferences.Keg.CompareReportTitle = batchMatchManager.reportTitle;
            DradeZa.APreferences.Keg.CompareReportSaveFolder = textBoxReportOutputFolder.Text;
        }

        /// <summary>
        /// Passes the currently selected type, which may differ from the manager's reportType until
        /// OK stores it.
        /// </summary>
        private void buttonReportOptions_Click(object sender, System.EventArgs e)
        {
            batchMatchManager.ShowReportOptions(this, (BatchMatchReportTypeEnu)comboBoxReportType.SelectedIndex);
        }

        /// <summary>
        /// SelectFolderDialog writes outputDMSFolder through its out argument before the result is
        /// checked. On OK its path fills both the text box and reportOutputFolder, so the later
        /// ordinal compare in buttonOK_Click matches. Abort and any other result leave the text box
        /// unchanged.
        /// </summary>
        private void buttonBrowseReportFolder_Click(object sender, System.EventArgs e)
        {
            string description = Mirilix.Windows.Properties.Resources.StrSelectFolder;

            System.Windows.Forms.DialogResult result = Mirilix.Framework.Redline.Core.DMSManager.SelectFolderDialog((Mirilix.Framework.DMS.ADMSFolder)null, false, description, out batchMatchManager.outputDMSFolder);
            switch (result)
            {
                case System.Windows.Forms.DialogResult.OK:
                    textBoxReportOutputFolder.Text = batchMatchManager.outputDMSFolder.Path;
                    batchMatchManager.reportOutputFolder = batchMatchManager.outputDMSFolder.Path;
                    return;
                case System.Windows.Forms.DialogResult.Abort:
                    break;
                // Retry falls back to a plain file-system browser, preselecting the current path
                // when that folder exists. Cancelling it returns with nothing changed.
                case System.Windows.Forms.DialogResult.Retry:
                    Mirilix.Utilities.GUI.BBFolderBrowserDialog folderDialog = new Mirilix.Utilities.GUI.BBFolderBrowserDialog();
                    string currentPath = this.textBoxReportOutputFolder.Text;
                    if (System.IO.Directory.Exists(currentPath) == true)
                    {
                        folderDialog.SelectedPath = currentPath;
                    }
                    folderDialog.Description = description;
                    folderDialog.ShowNewFolderButton = true;

                    if (folderDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return;
                    }

                    // The new path is stored on the manager and shown in the text box. Because
                    // outputDMSFolder no longer matches this text, buttonOK_Click will look the
                    // folder up again.
                    batchMatchManager.reportOutputFolder = folderDialog.SelectedPath;
                    batchMatchManager.OutputDMSFolder = null;
                    textBoxReportOutputFolder.Text = folderDialog.SelectedPath;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Every report control except the checkbox follows the checkbox state. The group box
        /// itself stays enabled, which keeps the OK checks active.
        /// </summary>
        private void checkBoxCreateReport_CheckedChanged(object sender, System.EventArgs e)
        {
            buttonBrowseReportFolder.Enabled = checkBoxCreateReport.Checked;
            buttonReportOptions.Enabled = checkBoxCreateReport.Checked;
            comboBoxReportType.Enabled = checkBoxCreateReport.Checked;
            textBoxReportOutputFolder.Enabled = checkBoxCreateReport.Checked;
            labelReportOutputFolder.Enabled = checkBoxCreateReport.Checked;
            textBoxFilename.Enabled = checkBoxCreateReport.Checked;
            labelFilename.Enabled = checkBoxCreateReport.Checked;
        }
        /// <summary>
        /// Disposes the components container, which owns the tooltip, before the base dialog
        /// disposes the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Layout and text come from the form's resources, while buttonOK and buttonCancel come
        /// from the base dialog. The output folder text box is read-only, so its path changes only
        /// in Load or through the browse handler. The combo uses DropDownList, so the user can only
        /// pick one of its two items. CancelButton is null, so no button is mapped to Escape.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBatchPageMatchSummary));
            this.components = new System.ComponentModel.Container();
            this.groupBoxReport = new System.Windows.Forms.GroupBox();
            this.textBoxFilename = new System.Windows.Forms.TextBox();
            this.labelFilename = new System.Windows.Forms.Label();
            this.buttonBrowseReportFolder = new System.Windows.Forms.Button();
            this.textBoxReportOutputFolder = new System.Windows.Forms.TextBox();
            this.labelReportOutputFolder = new System.Windows.Forms.Label();
            this.comboBoxReportType = new System.Windows.Forms.ComboBox();
            this.buttonReportOptions = new System.Windows.Forms.Button();
            this.checkBoxCreateReport = new System.Windows.Forms.CheckBox();
            this.treeViewSummary = new System.Windows.Forms.TreeView();
            this.groupBoxSummary = new System.Windows.Forms.GroupBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxReport.SuspendLayout();
            this.groupBoxSummary.SuspendLayout();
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
            // groupBoxReport
            // 
            resources.ApplyResources(this.groupBoxReport, "groupBoxReport");
            this.groupBoxReport.Controls.Add(this.textBoxFilename);
            this.groupBoxReport.Controls.Add(this.labelFilename);
            this.groupBoxReport.Controls.Add(this.buttonBrowseReportFolder);
            this.groupBoxReport.Controls.Add(this.textBoxReportOutputFolder);
            this.groupBoxReport.Controls.Add(this.labelReportOutputFolder);
            this.groupBoxReport.Controls.Add(this.comboBoxReportType);
            this.groupBoxReport.Controls.Add(this.buttonReportOptions);
            this.groupBoxReport.Controls.Add(this.checkBoxCreateReport);
            this.groupBoxReport.Name = "groupBoxReport";
            this.groupBoxReport.TabStop = false;
            // 
            // textBoxFilename
            // 
            resources.ApplyResources(this.textBoxFilename, "textBoxFilename");
            this.textBoxFilename.Name = "textBoxFilename";
            // 
            // labelFilename
            // 
            resources.ApplyResources(this.labelFilename, "labelFilename");
            this.labelFilename.Name = "labelFilename";
            // 
            // buttonBrowseReportFolder
            // 
            resources.ApplyResources(this.buttonBrowseReportFolder, "buttonBrowseReportFolder");
            this.buttonBrowseReportFolder.Name = "buttonBrowseReportFolder";
            this.buttonBrowseReportFolder.UseVisualStyleBackColor = true;
            this.buttonBrowseReportFolder.Click += new System.EventHandler(this.buttonBrowseReportFolder_Click);
            // 
            // textBoxReportOutputFolder
            // 
            resources.ApplyResources(this.textBoxReportOutputFolder, "textBoxReportOutputFolder");
            this.textBoxReportOutputFolder.Name = "textBoxReportOutputFolder";
            this.textBoxReportOutputFolder.ReadOnly = true;
            // 
            // labelReportOutputFolder
            // 
            resources.ApplyResources(this.labelReportOutputFolder, "labelReportOutputFolder");
            this.labelReportOutputFolder.Name = "labelReportOutputFolder";
            // 
            // comboBoxReportType
            // 
            this.comboBoxReportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxReportType, "comboBoxReportType");
            this.comboBoxReportType.FormattingEnabled = true;
            this.comboBoxReportType.Items.AddRange(new object[] {
            resources.GetString("comboBoxReportType.Items"),
            resources.GetString("comboBoxReportType.Items1")});
            this.comboBoxReportType.Name = "comboBoxReportType";
            // 
            // buttonReportOptions
            // 
            resources.ApplyResources(this.buttonReportOptions, "buttonReportOptions");
            this.buttonReportOptions.Name = "buttonReportOptions";
            this.buttonReportOptions.UseVisualStyleBackColor = true;
            this.buttonReportOptions.Click += new System.EventHandler(this.buttonReportOptions_Click);
            // 
            // checkBoxCreateReport
            // 
            resources.ApplyResources(this.checkBoxCreateReport, "checkBoxCreateReport");
            this.checkBoxCreateReport.Name = "checkBoxCreateReport";
            this.checkBoxCreateReport.UseVisualStyleBackColor = true;
            this.checkBoxCreateReport.CheckedChanged += new System.EventHandler(this.checkBoxCreateReport_CheckedChanged);
            // 
            // treeViewSummary
            // 
            resources.ApplyResources(this.treeViewSummary, "treeViewSummary");
            this.treeViewSummary.Name = "treeViewSummary";
            this.treeViewSummary.ShowLines = false;
            this.treeViewSummary.ShowNodeToolTips = true;
            // 
            // groupBoxSummary
            // 
            resources.ApplyResources(this.groupBoxSummary, "groupBoxSummary");
            this.groupBoxSummary.Controls.Add(this.treeViewSummary);
            this.groupBoxSummary.Name = "groupBoxSummary";
            this.groupBoxSummary.TabStop = false;
            // 
            // DialogBatchPageMatchSummary
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = null;
            this.Controls.Add(this.groupBoxSummary);
            this.Controls.Add(this.groupBoxReport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogBatchPageMatchSummary";
            this.Load += new System.EventHandler(this.DialogBatchPageMatchSummary_Load);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxReport, 0);
            this.Controls.SetChildIndex(this.groupBoxSummary, 0);
            this.groupBoxReport.ResumeLayout(false);
            this.groupBoxReport.PerformLayout();
            this.groupBoxSummary.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
