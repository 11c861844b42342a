/*
 * Builds the CSV form of the markup summary dialog on top of DialogMarkupSummary, adding CSV
 * options to the shared page range and summary options. The options are loaded from and saved to
 * the preferences. On OK the handler picks a target file, configures a CSVSummarizer and runs it
 * through the base class's ProcessSummary. The include-column-headers state is mirrored in
 * m_bIncludeColHeaders so that changing the totals choice restores the user's last setting. Init
 * must follow construction, because the base Init calls LoadSettings, which this class overrides
 * to fill its own controls.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Util.Report;
using Mirilix.Properties;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.View;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Tabs.Markup.Summary;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
    /// <summary>
    /// CSV Summary.
    /// </summary>
    public class DialogCSVSummary : DialogMarkupSummary
    {
        #region Members

        /// <summary>Keeps track of the layout state.</summary>
        private bool m_bIncludeColHeaders;

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public DialogCSVSummary() : base()
        {
            // Creates the CSV controls, including checkBoxFormatNumbers, before the base Init and
            // LoadSettings touch them.
            InitializeComponent();

            // Seeds the mirrored header state so the first SelectedIndexChanged of the totals
            // combo, raised in Init, applies the stored preference.
            m_bIncludeColHeaders = DradeZa.APreferences.Keg.MarkupSummaryIncludeColHeaders;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Initialize method called from base class.
        /// </summary>
        public override bool Init(Document pActiveDocument, int pActivePage, List<int> pSelectedPages) 
        {
            // The base Init ends with the virtual LoadSettings, so this class's override fills the
            // CSV checkboxes before the combo is set up below.
            base.Init(pActiveDocument, pActivePage, pSelectedPages);

            this.Text = Resources.StrCSVSummary;

            // Add combo box items.
            comboBoxIncludeTotals.Items.Add(Resources.StrMarkups);
            // The order of these three items defines the index stored as
            // MarkupSummaryIncludeTotalsStyle and passed as IncludeTotals: 0 markups, 1 totals, 2
            // markups and totals.
            comboBoxIncludeTotals.Items.Add(Resources.StrTotals);
            comboBoxIncludeTotals.Items.Add(Resources.StrMarkupsAndTotals);
            // The stored value must be -1 to 2, or ComboBox throws ArgumentOutOfRangeException; a
            // change of index raises ComboBoxIncludeTotalsSelectedIndexChanged.
            comboBoxIncludeTotals.SelectedIndex = DradeZa.APreferences.Keg.MarkupSummaryIncludeTotalsStyle;
            return true;
        }
        #endregion

        #region Overrides


        /// <summary>
        /// Loads settings from the preferences.
        /// </summary>
        protected override void LoadSettings()
        {
            // The base loads the shared exclude options and, since this dialog creates it, the
            // format-numbers checkbox.
            base.LoadSettings();

            // Load summary preferences.
            checkBoxOpenFileAfterCreation.Checked   = DradeZa.APreferences.Keg.MarkupSummaryOpenFile;
            // Setting Checked raises CheckedChanged, which copies the value into
            // m_bIncludeColHeaders.
            checkBoxIncludeColumnHeaders.Checked    = DradeZa.APreferences.Keg.MarkupSummaryIncludeColHeaders;
            checkBoxIncludeIDColumns.Checked        = DradeZa.APreferences.Keg.MarkupSummaryIncludeIDColumns;
        }

        /// <summary>Saves Preference.</summary>
        protected override void SaveSettings()
        {
            base.SaveSettings();

            DradeZa.APreferences.Keg.MarkupSummaryOpenFile              = checkBoxOpenFileAfterCreation.Checked;
            DradeZa.APreferences.Keg.MarkupSummaryIncludeColHeaders     = checkBoxIncludeColumnHeaders.Checked ;
            DradeZa.APreferences.Keg.MarkupSummaryIncludeIDColumns      = checkBoxIncludeIDColumns.Checked;
            // Stores the combo's index, read back as SelectedIndex in Init.
            DradeZa.APreferences.Keg.MarkupSummaryIncludeTotalsStyle    = comboBoxIncludeTotals.SelectedIndex;
        }

        #endregion

        #region Events

        /// <summary>
        /// Event callback.
        /// </summary>
        private void DialogCSVSummaryButtonOK_Click(object sender, EventArgs e)
        {
            Document doc = this.CurrentDocItem.Document;
            string strFilePath = null;

            if (doc.IsRemote)
            {
                // A remote document's name is reduced to its file name, so the suggestion has no
                // folder, e.g. "plans.pdf" becomes "plans.csv".
                strFilePath = Path.ChangeExtension(Path.GetFileName(doc.FileName), ".csv");
            }
            else
            {
                // A local path keeps its folder and only swaps the last extension, e.g.
                // "C:\docs\plan.v2.pdf" becomes "C:\docs\plan.v2.csv".
                strFilePath = Path.ChangeExtension(doc.FileName, ".csv");
            }

            // The standard save dialog is prepared here but only shown in the Retry case below.
            saveFileDialog.FileName = strFilePath;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.SupportMultiDottedExtensions = true;

            ADMSDocument pOut;
            // OK with a document takes that document's local name with a .csv extension, Retry
            // falls back to the standard save dialog, and Cancel keeps this dialog open by setting
            // DialogResult to None; any other result keeps the suggested path.
            switch (Redline.Core.DMSManager.SaveAsDialog(null, strFilePath, true, false, false, DMSFileFilterType.Custom, out pOut))
            {
                case DialogResult.OK:
                    if (pOut != null)
                    {
                        strFilePath = Path.ChangeExtension(pOut.LocalFileName, ".csv");
                    }
                    break;
                case DialogResult.Retry:
                {
                    if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                    {
                        DialogResult = DialogResult.None;
                        return;
                    }
                    strFilePath = saveFileDialog.FileName;
                    break;
                }
                case DialogResult.Cancel:
                    DialogResult = DialogResult.None;
                    return;
            }

            // With no pages to summarize the user is told so, pOut is checked in as on the success
            // path, and the dialog stays open.
            List<int> oPages = GetPagesList();
            if (oPages.Count == 0)
            {
                DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Msg);
                dlg.Statement = Resources.StrErrNoPagesToSummarize;
                dlg.ShowDialog(this);
                dlg.Dispose();

                if (pOut != null)
                {
                    pOut.CheckInCommentDlg(-1);
                }

                DialogResult = DialogResult.None;
                return;
            }
            // Passes this dialog, which implements IReportTracker through the base class, together
            // with the chosen path and pages.
            CSVSummarizer oSummarizer = new CSVSummarizer(this, strFilePath, oPages);

            // Setup Summarizer.
            oSummarizer.ExcludeFilteredMarkups   = checkBoxExcludeFilteredMarkups.Checked;
            oSummarizer.ExcludeHiddenColumns     = checkBoxExcludeHiddenColumns.Checked;
            oSummarizer.FormatNumbers            = checkBoxFormatNumbers.Checked;

            oSummarizer.IncludeColumnHeaders = checkBoxIncludeColumnHeaders.Checked;
            oSummarizer.IncludeIDColumns     = checkBoxIncludeIDColumns.Checked;
            oSummarizer.IncludeTotals        = comboBoxIncludeTotals.SelectedIndex;
            
            // ProgressHandle in the base class reads the summarizer from m_oSummarizer, and
            // ShowSummaryDialog hands it out through Summarizer.
            m_oSummarizer = oSummarizer;
            
            // Save Preferences.
            SaveSettings();

            // Runs the summary under the modal progress dialog; m_bSuccess afterwards holds the
            // outcome set by the base class's progress handler.
            ProcessSummary();
            if (pOut != null)
            {
                pOut.CheckInCommentDlg(-1);
            }

            // Try to open file.
            if (m_bSuccess && checkBoxOpenFileAfterCreation.Checked)
            {
                try
                {
                    if (pOut != null)
                    {
                        // A DMS document is opened from its remote path; a local file is opened by
                        // the shell with its associated program.
                        pOut.DMS.OpenNonPDFFile(pOut.RemoteFilePath, false);
                    }
                    else
                    {
                        System.Diagnostics.Process.Start(strFilePath);
                    }
                }
                catch { /* Will Fail if no CSV viewer installed.*/ }
            }
        }

        /// <summary>
        /// Event callback.
        /// </summary>
        private void ComboBoxIncludeTotalsSelectedIndexChanged(object sender, EventArgs e)
        {
            // Whenever the totals choice changes, the headers checkbox is restored to the
            // remembered state and enabled again.
            checkBoxIncludeColumnHeaders.Checked = m_bIncludeColHeaders;
            checkBoxIncludeColumnHeaders.Enabled = true;
        }

        /// <summary>
        /// Event callback.
        /// </summary>
        private void CheckBoxIncludeColumnHeadersCheckedChanged(object sender, EventArgs e)
        {
            // Keeps the remembered header state in step with the user's own changes.
            m_bIncludeColHeaders = checkBoxIncludeColumnHeaders.Checked;
        }

        #endregion

        #region Dispose

        /// <summary>Clean up any resources beint used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components, then lets the base dispose its progress dialog.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    
        #region Windows Form Designer generated code

        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCSVSummary));
            this.groupBoxCSVOptions = new System.Windows.Forms.GroupBox();
            this.comboBoxIncludeTotals = new System.Windows.Forms.ComboBox();
            this.labelInclude = new System.Windows.Forms.Label();
            this.checkBoxIncludeIDColumns = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenFileAfterCreation = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeColumnHeaders = new System.Windows.Forms.CheckBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.checkBoxFormatNumbers = new System.Windows.Forms.CheckBox();
            groupBoxPageRange.SuspendLayout();
            this.groupBoxSummaryOptions.SuspendLayout();
            this.groupBoxCSVOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            // 
            // groupBoxSummaryOptions
            // 
            resources.ApplyResources(this.groupBoxSummaryOptions, "groupBoxSummaryOptions");
            this.groupBoxSummaryOptions.Controls.Add(this.checkBoxFormatNumbers);
            this.groupBoxSummaryOptions.Controls.SetChildIndex(this.checkBoxExcludeFilteredMarkups, 0);
            this.groupBoxSummaryOptions.Controls.SetChildIndex(this.checkBoxExcludeHiddenColumns, 0);
            this.groupBoxSummaryOptions.Controls.SetChildIndex(this.checkBoxFormatNumbers, 0);
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // comboBoxPages
            // 
            resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
            // 
            // labelPages
            // 
            resources.ApplyResources(this.labelPages, "labelPages");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.DialogCSVSummaryButtonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxCSVOptions
            // 
            resources.ApplyResources(this.groupBoxCSVOptions, "groupBoxCSVOptions");
            this.groupBoxCSVOptions.Controls.Add(this.comboBoxIncludeTotals);
            this.groupBoxCSVOptions.Controls.Add(this.labelInclude);
            this.groupBoxCSVOptions.Controls.Add(this.checkBoxIncludeIDColumns);
            this.groupBoxCSVOptions.Controls.Add(this.checkBoxOpenFileAfterCreation);
            this.groupBoxCSVOptions.Controls.Add(this.checkBoxIncludeColumnHeaders);
            this.groupBoxCSVOptions.Name = "groupBoxCSVOptions";
            this.groupBoxCSVOptions.TabStop = false;
            // 
            // comboBoxIncludeTotals
            // 
            this.comboBoxIncludeTotals.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxIncludeTotals.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxIncludeTotals, "comboBoxIncludeTotals");
            this.comboBoxIncludeTotals.Name = "comboBoxIncludeTotals";
            this.comboBoxIncludeTotals.SelectedIndexChanged += new System.EventHandler(this.ComboBoxIncludeTotalsSelectedIndexChanged);
            // 
            // labelInclude
            // 
            resources.ApplyResources(this.labelInclude, "labelInclude");
            this.labelInclude.Name = "labelInclude";
            // 
            // checkBoxIncludeIDColumns
            // 
            resources.ApplyResources(this.checkBoxIncludeIDColumns, "checkBoxIncludeIDColumns");
            this.checkBoxIncludeIDColumns.Name = "checkBoxIncludeIDColumns";
            this.checkBoxIncludeIDColumns.UseVisualStyleBackColor = true;
            // 
            // checkBoxOpenFileAfterCreation
            // 
            resources.ApplyResources(this.checkBoxOpenFileAfterCreation, "checkBoxOpenFileAfterCreation");
            this.checkBoxOpenFileAfterCreation.Name = "checkBoxOpenFileAfterCreation";
            this.checkBoxOpenFileAfterCreation.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeColumnHeaders
            // 
            resources.ApplyResources(this.checkBoxIncludeColumnHeaders, "checkBoxIncludeColumnHeaders");
            this.checkBoxIncludeColumnHeaders.Checked = true;
            this.checkBoxIncludeColumnHeaders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIncludeColumnHeaders.Name = "checkBoxIncludeColumnHeaders";
            this.checkBoxIncludeColumnHeaders.UseVisualStyleBackColor = true;
            this.checkBoxIncludeColumnHeaders.CheckedChanged += new System.EventHandler(this.CheckBoxIncludeColumnHeadersCheckedChanged);
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // checkBoxFormatNumbers
            // 
            resources.ApplyResources(this.checkBoxFormatNumbers, "checkBoxFormatNumbers");
            this.checkBoxFormatNumbers.Checked = true;
            this.checkBoxFormatNumbers.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFormatNumbers.Name = "checkBoxFormatNumbers";
            this.checkBoxFormatNumbers.UseVisualStyleBackColor = true;
            // 
            // DialogCSVSummary
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxCSVOptions);
            this.Name = "DialogCSVSummary";
            this.Controls.SetChildIndex(this.groupBoxCSVOptions, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.groupBoxSummaryOptions, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.comboBoxPages, 0);
            this.Controls.SetChildIndex(this.labelPages, 0);
            groupBoxPageRange.ResumeLayout(false);
            this.groupBoxSummaryOptions.ResumeLayout(false);
            this.groupBoxSummaryOptions.PerformLayout();
            this.groupBoxCSVOptions.ResumeLayout(false);
            this.groupBoxCSVOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Properties

        /// <summary>Progress Message property for base.</summary>
        protected override string ProgressMessage { get { return Mirilix.Properties.Resources.StrGeneratingCSVSummary; } }

        #endregion

        /// <summary>
        /// Designer-created CSV controls; saveFileDialog is only shown in the Retry case of the OK
        /// handler.
        /// </summary>
        private GroupBox groupBoxCSVOptions;
        private CheckBox checkBoxIncludeColumnHeaders;
        private CheckBox checkBoxOpenFileAfterCreation;
        private ComboBox comboBoxIncludeTotals;
        private Label labelInclude;
        private SaveFileDialog saveFileDialog;
        private CheckBox checkBoxIncludeIDColumns;
    }
}
