using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.Controls;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs
{
    using Mirilix.Framework.Dock;
    using TLView = Mirilix.Utilities.GUI.TreeListView.TLView;
    public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            #region Constructed Forms

            System.ComponentModel.ComponentResourceManager resources = new(typeof(DockTabSearch2));

            toolStrip = new NorraReltrip();
            toolStripDropDownButtonCheckOptions = new NorraReltripDropDownButton(CoreLoc.Translated.StrCheckOptions);
            toolStripButtonReplaceChecked = new NorraReltripButton(CoreLoc.Translated.StrReplaceChecked, "SearchAndReplace", "");
            toolStripButtonClearSearchResults = new NorraReltripButton(CoreLoc.Translated.StrClearSearchResults, "Trash", "");
            collapsePanelCriteria = new CollapsePanel();
            resultCollapsePanel = new CollapsePanel();
            buttonFineTune = new BBButton();
            panelVisualPreview = new BBPanel();
            buttonVisualSelect = new BBButton();
            toolStripButtonVisual = new NorraReltripButton(CoreLoc.Translated.StrVisual, "SearchVisual", "");
            toolStripButtonText = new NorraReltripButton(CoreLoc.Translated.StrAcroformTextBoxName, "SearchText", "");
            buttonSearch = new BBButton();
            buttonBrowse = new BBButton();
            textBoxFolder = new BBTextBox();
            checkBoxIncludeSubFolders = new BBCheckBox();
            checkBoxIncludeSubFoldersVisual = new BBCheckBox();
            comboBoxSearchIn = new BBDropDown();
            textBoxSearchTerms = new BBTextBox.Search();
            buttonClearSearch = new Mirilix.Windows.Controls.ClearSearchButton();
            contextMenuStripBatchManage = new BBContextMenuStrip();
            buttonAdvanced = new BBButton();
            checkBoxWholeWordsOnly = new BBCheckBox();
            checkBoxCaseSensitive = new BBCheckBox();
            checkBoxSearchMarkups = new BBCheckBox();
            checkBoxSearchPages = new BBCheckBox();
            tlView = new TLView();
            labelStatus = new BBLabel();
            collapsePanelOptions = new CollapsePanel();
            checkBoxSearchFilenames = new BBCheckBox();
            checkBoxSearchFileProperties = new BBCheckBox();
            checkBoxSearchFormFields = new BBCheckBox();
            collapsePanelOptionsVisualSearch = new CollapsePanel();
            checkBoxVisualSearchMarkups = new BBCheckBox();
            checkBoxFineTune = new BBCheckBox();
            checkBoxFilterLargeObjects = new BBCheckBox();
            checkBoxFilterColors = new BBCheckBox();
            checkBoxSearchRotated = new BBCheckBox();
            checkBoxVisualSearch2 = new BBCheckBox();
            trackBarSensitivity = new BBSlider();
            labelSensitivity = new BBLabel();
            criteriaTableLayoutPanel = new BBTableLayout { ColumnCount = 3, RowCount = 6 };

            #endregion

            #region Suspend Layout

            toolStrip.SuspendLayout();
            this.collapsePanelCriteria.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.collapsePanelOptionsVisualSearch.SuspendLayout();
            this.resultCollapsePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSensitivity)).BeginInit();

            // Suspend Layout
            this.SuspendLayout();
            #endregion

            #region Component Setup
            //
            // toolStrip
            // 
            toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStripCheckBox = new BBCheckBox();
            System.Windows.Forms.ToolStripControlHost toolStripCheckBoxHost = new System.Windows.Forms.ToolStripControlHost(toolStripCheckBox);
            toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            toolStripCheckBoxHost,
            this.toolStripDropDownButtonCheckOptions ,
            this.toolStripButtonReplaceChecked ,
            new NorraReltripSeparator(),
            this.toolStripButtonClearSearchResults});
            resources.ApplyResources(toolStrip, "toolStrip");
            toolStrip.AutoSize = true;
            toolStrip.Name = "toolStrip";
            // 
            // toolStripDropDownButtonCheckOptions
            // 
            toolStripDropDownButtonCheckOptions.AutoToolTip = false;
            toolStripDropDownButtonCheckOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripDropDownButtonCheckOptions.ImageName = "Actions";
            resources.ApplyResources(toolStripDropDownButtonCheckOptions, "toolStripDropDownButtonCheckOptions");
            toolStripDropDownButtonCheckOptions.Name = "toolStripDropDownButtonCheckOptions";
            toolStripDropDownButtonCheckOptions.AutoSize = false;
            // 
            // toolStripButtonReplaceChecked
            // 
            toolStripButtonReplaceChecked.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(toolStripButtonReplaceChecked, "toolStripButtonReplaceChecked");
            toolStripButtonReplaceChecked.Name = "toolStripButtonReplaceChecked";
            toolStripButtonReplaceChecked.AutoSize = false;
            toolStripButtonReplaceChecked.Click += new System.EventHandler(this.toolStripButtonReplaceChecked_Click);
            // 
            // toolStripButtonClearSearchResults
            // 
            toolStripButtonClearSearchResults.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(toolStripButtonClearSearchResults, "toolStripButtonClearSearchResults");
            toolStripButtonClearSearchResults.Name = "toolStripButtonClearSearchResults";
            toolStripButtonClearSearchResults.AutoSize = false;
            toolStripButtonClearSearchResults.Click += new System.EventHandler(this.toolStripButtonClearSearchResults_Click);
            // 
            // collapsePanelCriteria
            // 
            collapsePanelCriteria.Collapsed = false;
            collapsePanelCriteria.Controls.Add(this.criteriaTableLayoutPanel);
            this.criteriaTableLayoutPanel.Location = new System.Drawing.Point(FormsUtil.ScaleUIHiRes(8), FormsUtil.ScaleUIHiRes(3));
            this.criteriaTableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            criteriaTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
            criteriaTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            criteriaTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));

            criteriaTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            criteriaTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            criteriaTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            criteriaTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            criteriaTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            criteriaTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            criteriaTableLayoutPanel.Controls.Add(buttonSearch, 2, 2);
            criteriaTableLayoutPanel.Controls.Add(buttonVisualSelect, 1, 0);
            criteriaTableLayoutPanel.Controls.Add(buttonFineTune, 1, 1);
            criteriaTableLayoutPanel.Controls.Add(textBoxSearchTerms, 0, 2);
            criteriaTableLayoutPanel.Controls.Add(buttonClearSearch, 1, 2);
            criteriaTableLayoutPanel.Controls.Add(comboBoxSearchIn, 0, 3);
            criteriaTableLayoutPanel.SetColumnSpan(comboBoxSearchIn, 3);
            criteriaTableLayoutPanel.SetColumnSpan(buttonVisualSelect, 2);
            criteriaTableLayoutPanel.SetColumnSpan(buttonFineTune, 2);
            criteriaTableLayoutPanel.Controls.Add(panelVisualPreview, 0, 0);
            criteriaTableLayoutPanel.SetRowSpan(panelVisualPreview, 3);
            innerTable = new BBTableLayout()
            {
                ColumnCount = 2,
                RowCount = 1,
                AutoSize = false,
                Height = FormsUtil.ScaleUIHiRes(35),
                Margin = new System.Windows.Forms.Padding(FormsUtil.ScaleUIHiRes(2), FormsUtil.ScaleUIHiRes(0), FormsUtil.ScaleUIHiRes(2), FormsUtil.ScaleUIHiRes(0))
            };
            innerTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            innerTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, FormsUtil.ScaleUIHiRes(40)));
            innerTable.Controls.Add(textBoxFolder, 0, 0);
            innerTable.Controls.Add(buttonBrowse, 1, 0);
            innerTable.Anchor = (((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            criteriaTableLayoutPanel.Controls.Add(innerTable, 0, 4);
            criteriaTableLayoutPanel.SetColumnSpan(innerTable, 3);
            textBoxFolder.UpdateBackground();
            resources.ApplyResources(collapsePanelCriteria, "collapsePanelCriteria");
            collapsePanelCriteria.HeaderPaddingOffset = -5;
            collapsePanelCriteria.Name = "collapsePanelCriteria";
            collapsePanelCriteria.Height = Mirilix.Core.Utilities.UI.Support.FormsUtil.ScaleUIHiRes(200);
            collapsePanelCriteria.SkipSuspendResumeOnCollapseChange = false;
            // 
            // buttonFineTune
            // 
            resources.ApplyResources(buttonFineTune, "buttonFineTune");
            buttonFineTune.Name = "buttonFineTune";
            buttonFineTune.UseVisualStyleBackColor = false;
            buttonFineTune.Click += new System.EventHandler(this.buttonFineTune_Click);
            // 
            // panelVisualPreview
            // 
            resources.ApplyResources(panelVisualPreview, "panelVisualPreview");
            panelVisualPreview.Name = "panelVisualPreview";
            panelVisualPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.panelVisualPreview_Paint);
            panelVisualPreview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelVisualPreview_MouseClick);
            panelVisualPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelVisualPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // buttonVisualSelect
            //
            resources.ApplyResources(buttonVisualSelect, "buttonVisualSelect");
            buttonVisualSelect.Name = "buttonVisualSelect";
            buttonVisualSelect.UseVisualStyleBackColor = false;
            buttonVisualSelect.Click += new System.EventHandler(this.buttonVisualSelect_Click);
            // 
            // buttonSearch
            // 
            resources.ApplyResources(buttonSearch, "buttonSearch");
            buttonSearch.Name = "buttonSearch";
            buttonSearch.UseVisualStyleBackColor = false;
            buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // buttonBrowse
            //
            resources.ApplyResources(buttonBrowse, "buttonBrowse");
            buttonBrowse.Name = "buttonBrowse";
            buttonBrowse.UseVisualStyleBackColor = false;
            buttonBrowse.AutoSize = false;
            buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxFolder
            // 
            resources.ApplyResources(textBoxFolder, "textBoxFolder");
            textBoxFolder.Name = "textBoxFolder";
            //
            // checkBoxIncludeSubFolders
            // 
            resources.ApplyResources(checkBoxIncludeSubFolders, "checkBoxIncludeSubFolders");
            checkBoxIncludeSubFolders.Name = "checkBoxIncludeSubFolders";
            checkBoxIncludeSubFolders.UseVisualStyleBackColor = false;
            //
            // checkBoxIncludeSubFolders for VS
            resources.ApplyResources(checkBoxIncludeSubFoldersVisual, "checkBoxIncludeSubFolders");
            checkBoxIncludeSubFoldersVisual.Name = "checkBoxIncludeSubFoldersVisual";
            checkBoxIncludeSubFoldersVisual.UseVisualStyleBackColor = false;
            //
            // comboBoxSearchIn
            //
            resources.ApplyResources(comboBoxSearchIn, "comboBoxSearchIn");
            comboBoxSearchIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxSearchIn.FormattingEnabled = true;
            comboBoxSearchIn.Name = "comboBoxSearchIn";
            comboBoxSearchIn.SelectedIndexChanged += new System.EventHandler(this.comboBoxSearchIn_SelectedIndexChanged);
            comboBoxSearchIn.Margin = new System.Windows.Forms.Padding(Core.Utilities.UI.Support.FormsUtil.ScaleUIHiRes(3), 
                Core.Utilities.UI.Support.FormsUtil.ScaleUIHiRes(6), 
                Core.Utilities.UI.Support.FormsUtil.ScaleUIHiRes(3), 
                Core.Utilities.UI.Support.FormsUtil.ScaleUIHiRes(6));
            // 
            // textBoxSearchTerms
            //
            resources.ApplyResources(textBoxSearchTerms, "textBoxSearchTerms");
            textBoxSearchTerms.Name = "textBoxSearchTerms";
            textBoxSearchTerms.TextChanged += new System.EventHandler(this.textBoxSearchTerms_TextChanged);
            textBoxSearchTerms.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSearchTerms_KeyDown);
            // 
            // contextMenuStripBatchManage
            // 
            contextMenuStripBatchManage.Name = "contextMenuStripBatchManage";
            contextMenuStripBatchManage.ShowImageMargin = false;
            resources.ApplyResources(contextMenuStripBatchManage, "contextMenuStripBatchManage");
            //      
            // buttonAdvanced
            // 
            resources.ApplyResources(buttonAdvanced, "buttonAdvanced");
            buttonAdvanced.Name = "buttonAdvanced";
            buttonAdvanced.UseVisualStyleBackColor = false;
            buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // checkBoxWholeWordsOnly
            // 
            resources.ApplyResources(checkBoxWholeWordsOnly, "checkBoxWholeWordsOnly");
            checkBoxWholeWordsOnly.Name = "checkBoxWholeWordsOnly";
            checkBoxWholeWordsOnly.UseVisualStyleBackColor = false;
            // 
            // checkBoxCaseSensitive
            // 
            resources.ApplyResources(checkBoxCaseSensitive, "checkBoxCaseSensitive");
            checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            checkBoxCaseSensitive.UseVisualStyleBackColor = false;
            // 
            // checkBoxSearchMarkups
            // 
            resources.ApplyResources(checkBoxSearchMarkups, "checkBoxSearchMarkups");
            checkBoxSearchMarkups.Name = "checkBoxSearchMarkups";
            checkBoxSearchMarkups.UseVisualStyleBackColor = false;
            // 
            // checkBoxSearchPages
            //
            resources.ApplyResources(checkBoxSearchPages, "checkBoxSearchPages");
            checkBoxSearchPages.Checked = true;
            checkBoxSearchPages.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxSearchPages.Name = "checkBoxSearchPages";
            checkBoxSearchPages.UseVisualStyleBackColor = false;
            // 
            // tlView
            // 
            tlView.AutoNodeComparison = null;
            tlView.ChildrenSortComparison = null;
            resources.ApplyResources(tlView, "tlView");
            tlView.HighlightNode = null;
            tlView.Name = "tlView";
            tlView.ShowNodesWithNoChildren = false;
            tlView.SortChildren = false;
            tlView.SortItems = false;
            // 
            // labelStatus
            // 
            labelStatus.Name = "labelStatus";
            resources.ApplyResources(labelStatus, "labelStatus");
            labelStatus.Dock = System.Windows.Forms.DockStyle.Bottom;  
            labelStatus.Height = FormsUtil.ScaleUIHiRes(15);

            // 
            // collapsePanelOptions
            //
            collapsePanelOptions.Collapsed = false;
            resources.ApplyResources(collapsePanelOptions, "collapsePanelOptions");
            collapsePanelOptions.HeaderPaddingOffset = 8;
            collapsePanelOptions.Name = "collapsePanelOptions";
            collapsePanelOptions.SkipSuspendResumeOnCollapseChange = false;
            collapsePanelOptions.Height = FormsUtil.ScaleUIHiRes(300);

            // create options layout table
            optionsLayout = new BBTableLayout()
            {
                RowCount = 8,
                ColumnCount = 2,
                Dock = System.Windows.Forms.DockStyle.Fill
            };
            optionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, FormsUtil.ScaleUIHiRes(8)));
            optionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            // add controls to layout table
            optionsLayout.Controls.Add(checkBoxIncludeSubFolders, 1, 0);
            optionsLayout.Controls.Add(checkBoxSearchPages, 1, 1);
            optionsLayout.Controls.Add(checkBoxSearchFilenames, 1, 2);
            optionsLayout.Controls.Add(checkBoxSearchFileProperties, 1, 3);
            optionsLayout.Controls.Add(checkBoxSearchFormFields, 1, 4);
            optionsLayout.Controls.Add(checkBoxSearchMarkups, 1, 5);
            optionsLayout.Controls.Add(checkBoxCaseSensitive, 1, 6);
            optionsLayout.Controls.Add(checkBoxWholeWordsOnly, 1, 7);

            // add layout table to panel
            collapsePanelOptions.Controls.Add(optionsLayout);

            // 
            // checkBoxSearchFilenames
            // 
            resources.ApplyResources(checkBoxSearchFilenames, "checkBoxSearchFilenames");
            checkBoxSearchFilenames.Name = "checkBoxSearchFilenames";
            checkBoxSearchFilenames.UseVisualStyleBackColor = false;
            this.checkBoxSearchFilenames.CheckedChanged += new System.EventHandler(this.checkBoxSearchFilenames_CheckedChanged);
            // 
            // checkBoxSearchFileProperties
            // 
            resources.ApplyResources(checkBoxSearchFileProperties, "checkBoxSearchFileProperties");
            checkBoxSearchFileProperties.Name = "checkBoxSearchFileProperties";
            checkBoxSearchFileProperties.UseVisualStyleBackColor = false;
            // 
            // checkBoxSearchFormFields
            // 
            resources.ApplyResources(checkBoxSearchFormFields, "checkBoxSearchFormFields");
            checkBoxSearchFormFields.Checked = true;
            checkBoxSearchFormFields.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxSearchFormFields.Name = "checkBoxSearchFormFields";
            checkBoxSearchFormFields.UseVisualStyleBackColor = false;
            //
            // trackBarSensitivity
            //
            resources.ApplyResources(trackBarSensitivity, "trackBarSensitivity");
            trackBarSensitivity.Name = "trackBarSensitivity";
            trackBarSensitivity.Value = 1;

            //
            // label sensitivity
            //
            resources.ApplyResources(labelSensitivity, "labelSensitivity");
            labelSensitivity.Name = "labelSensitivity";

            //
            // collapsePanelOptionsVisualSearch
            //
            this.collapsePanelOptionsVisualSearch.Collapsed = false;
            resources.ApplyResources(collapsePanelOptionsVisualSearch, "collapsePanelOptionsVisualSearch");
            collapsePanelOptionsVisualSearch.Cursor = System.Windows.Forms.Cursors.Default;
            collapsePanelOptionsVisualSearch.HeaderPaddingOffset = Core.Utilities.UI.Support.FormsUtil.ScaleUIHiRes(-7);
            collapsePanelOptionsVisualSearch.Name = "collapsePanelOptionsVisualSearch";
            collapsePanelOptionsVisualSearch.SkipSuspendResumeOnCollapseChange = false;
            collapsePanelOptionsVisualSearch.Controls.Add(this.trackBarSensitivity);
            collapsePanelOptionsVisualSearch.Controls.Add(labelSensitivity);

            labelSensitivity.AutoSize = false;
            labelSensitivity.Left = FormsUtil.ScaleUIHiRes(3);
            trackBarSensitivity.AutoSize = false;
            trackBarSensitivity.Left = labelSensitivity.Right + FormsUtil.ScaleUIHiRes(5);
            trackBarSensitivity.Height = FormsUtil.ScaleUIHiRes(40);
            trackBarSensitivity.Top = collapsePanelOptionsVisualSearch.HeaderHeight + FormsUtil.ScaleUIHiRes(3);
            trackBarSensitivity.TrackOnColor = BBTheme.Theme.ControlFillColor;
            labelSensitivity.Top = trackBarSensitivity.Top + (trackBarSensitivity.Height - labelSensitivity.Height) / 2;


            visualOptionsLayout = new BBTableLayout()
            {
                RowCount = 7,
                ColumnCount = 2
            };
            visualOptionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, FormsUtil.ScaleUIHiRes(8)));
            visualOptionsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.collapsePanelOptionsVisualSearch.Controls.Add(visualOptionsLayout);
            visualOptionsLayout.Left = 0;
            visualOptionsLayout.Width = collapsePanelOptionsVisualSearch.Width;
            visualOptionsLayout.Top = trackBarSensitivity.Bottom + FormsUtil.ScaleUIHiRes(5);
            visualOptionsLayout.Height = collapsePanelOptionsVisualSearch.Height - visualOptionsLayout.Top;
            visualOptionsLayout.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            visualOptionsLayout.Controls.Add(checkBoxIncludeSubFoldersVisual, 1, 0);
            visualOptionsLayout.Controls.Add(checkBoxSearchRotated, 1, 1);
            visualOptionsLayout.Controls.Add(checkBoxFilterColors, 1, 2);
            visualOptionsLayout.Controls.Add(checkBoxFilterLargeObjects, 1, 3);
            visualOptionsLayout.Controls.Add(checkBoxVisualSearch2, 1, 4);
            visualOptionsLayout.Controls.Add(checkBoxVisualSearchMarkups, 1, 5);
            visualOptionsLayout.Controls.Add(checkBoxFineTune, 1, 6);
            this.collapsePanelOptionsVisualSearch.Height = visualOptionsLayout.Top + checkBoxFineTune.Bottom + FormsUtil.ScaleUIHiRes(5);
            // 
            // checkBoxVisualSearchMarkups
            // 
            resources.ApplyResources(checkBoxVisualSearchMarkups, "checkBoxVisualSearchMarkups");
            checkBoxVisualSearchMarkups.Checked = true;
            checkBoxVisualSearchMarkups.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxVisualSearchMarkups.Name = "checkBoxVisualSearchMarkups";
            checkBoxVisualSearchMarkups.UseVisualStyleBackColor = false;
            checkBoxVisualSearchMarkups.CheckedChanged += new System.EventHandler(this.checkBoxVisualSearchMarkups_CheckedChanged);
            // 
            // checkBoxFineTune
            // 
            resources.ApplyResources(checkBoxFineTune, "checkBoxFineTune");
            checkBoxFineTune.Name = "checkBoxFineTune";
            checkBoxFineTune.UseVisualStyleBackColor = false;
            checkBoxFineTune.CheckedChanged += new System.EventHandler(this.checkBoxFineTune_CheckedChanged);
            // 
            // checkBoxFilterLargeObjects
            // 
            resources.ApplyResources(checkBoxFilterLargeObjects, "checkBoxFilterLargeObjects");
            checkBoxFilterLargeObjects.Checked = true;
            checkBoxFilterLargeObjects.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxFilterLargeObjects.Name = "checkBoxFilterLargeObjects";
            checkBoxFilterLargeObjects.UseVisualStyleBackColor = false;
            checkBoxFilterLargeObjects.CheckedChanged += new System.EventHandler(this.checkBoxFilterLargeObjects_CheckedChanged);
            // 
            // checkBoxFilterColors
            // 
            resources.ApplyResources(checkBoxFilterColors, "checkBoxFilterColors");
            checkBoxFilterColors.Checked = true;
            checkBoxFilterColors.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxFilterColors.Name = "checkBoxFilterColors";
            checkBoxFilterColors.UseVisualStyleBackColor = false;
            checkBoxFilterColors.CheckedChanged += new System.EventHandler(this.checkBoxFilterColors_CheckedChanged);
            // 
            // checkBoxSearchRotated
            // 
            resources.ApplyResources(checkBoxSearchRotated, "checkBoxSearchRotated");
            checkBoxSearchRotated.Checked = true;
            checkBoxSearchRotated.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxSearchRotated.Name = "checkBoxSearchRotated";
            checkBoxSearchRotated.UseVisualStyleBackColor = false;
            checkBoxSearchRotated.CheckedChanged += new System.EventHandler(this.checkBoxSearchRotated_CheckedChanged);
            // 
            // checkBoxVisualSearch2
            // 
            resources.ApplyResources(checkBoxVisualSearch2, "checkBoxVisualSearch2");
            checkBoxVisualSearch2.Checked = true;
            checkBoxVisualSearch2.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBoxVisualSearch2.Name = "checkBoxVisualSearch2";
            checkBoxVisualSearch2.UseVisualStyleBackColor = false;
            checkBoxVisualSearch2.CheckedChanged += new System.EventHandler(this.checkBoxVisualSearch2_CheckedChanged);

            //
            // resultsCollapsePanel
            //
            this.resultCollapsePanel.Collapsed = false;
            resultCollapsePanel.Controls.Add(this.tlView);
            resultCollapsePanel.HeaderPaddingOffset = -5;
            resultCollapsePanel.Name = "resultCollapsePanel";
            resources.ApplyResources(resultCollapsePanel, "resultCollapsePanel");
            resultCollapsePanel.SkipSuspendResumeOnCollapseChange = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.resultCollapsePanel);
            this.Controls.Add(this.collapsePanelOptionsVisualSearch);
            this.Controls.Add(this.collapsePanelOptions);
            this.Controls.Add(this.labelStatus);  
            this.Controls.Add(this.collapsePanelCriteria);
            this.Name = "DockTabSearch2";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.collapsePanelCriteria.ResumeLayout(false);
            this.collapsePanelCriteria.PerformLayout();
            this.collapsePanelOptions.ResumeLayout(false);
            this.collapsePanelOptions.PerformLayout();
            this.collapsePanelOptionsVisualSearch.ResumeLayout(false);
            this.collapsePanelOptionsVisualSearch.PerformLayout();
            this.resultCollapsePanel.ResumeLayout(false);
            this.resultCollapsePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSensitivity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
            #endregion
        }

        
    }
}
