/*
 * Lays out the CSV summary dialog from localized resources and adds a CSV options group, holding
 * an open-after-creation check box and a column-headers check box that starts checked, plus the
 * save-file dialog.
 */
namespace Mirilix.Redline.Dialogs.Markup
{
    using System.ComponentModel;
    using System.Windows.Forms;
    partial class DialogCSVSummary
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogCSVSummary));
            this.groupBoxPageRange.SuspendLayout();
            this.groupBoxSummaryOptions.SuspendLayout();
            this._groupBoxCSVOptions = new GroupBox();
            this._checkBoxOpenFileAfterCreation = new CheckBox();
            this._checkBoxIncludeColumnHeaders = new CheckBox();
            this._saveFileDialog = new SaveFileDialog();
            this._groupBoxCSVOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPageRange
            // 
            this.groupBoxPageRange.AccessibleDescription = null;
            this.groupBoxPageRange.AccessibleName = null;
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.BackgroundImage = null;
            this.groupBoxPageRange.Font = null;
            // 
            // groupBoxSummaryOptions
            // 
            this.groupBoxSummaryOptions.AccessibleDescription = null;
            this.groupBoxSummaryOptions.AccessibleName = null;
            resources.ApplyResources(this.groupBoxSummaryOptions, "groupBoxSummaryOptions");
            this.groupBoxSummaryOptions.BackgroundImage = null;
            this.groupBoxSummaryOptions.Font = null;
            // 
            // checkBoxExcludeFilteredMarkups
            // 
            this.checkBoxExcludeFilteredMarkups.AccessibleDescription = null;
            this.checkBoxExcludeFilteredMarkups.AccessibleName = null;
            resources.ApplyResources(this.checkBoxExcludeFilteredMarkups, "checkBoxExcludeFilteredMarkups");
            this.checkBoxExcludeFilteredMarkups.BackgroundImage = null;
            this.checkBoxExcludeFilteredMarkups.Font = null;
            // 
            // checkBoxExcludeHiddenColumns
            // 
            this.checkBoxExcludeHiddenColumns.AccessibleDescription = null;
            this.checkBoxExcludeHiddenColumns.AccessibleName = null;
            resources.ApplyResources(this.checkBoxExcludeHiddenColumns, "checkBoxExcludeHiddenColumns");
            this.checkBoxExcludeHiddenColumns.BackgroundImage = null;
            this.checkBoxExcludeHiddenColumns.Font = null;
            // 
            // labelPagesOf
            // 
            this.labelPagesOf.AccessibleDescription = null;
            this.labelPagesOf.AccessibleName = null;
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            this.labelPagesOf.Font = null;
            // 
            // textBoxEndPage
            // 
            this.textBoxEndPage.AccessibleDescription = null;
            this.textBoxEndPage.AccessibleName = null;
            resources.ApplyResources(this.textBoxEndPage, "textBoxEndPage");
            this.textBoxEndPage.BackgroundImage = null;
            this.textBoxEndPage.Font = null;
            // 
            // labelPageTo
            // 
            this.labelPageTo.AccessibleDescription = null;
            this.labelPageTo.AccessibleName = null;
            resources.ApplyResources(this.labelPageTo, "labelPageTo");
            this.labelPageTo.Font = null;
            // 
            // textBoxStartPage
            // 
            this.textBoxStartPage.AccessibleDescription = null;
            this.textBoxStartPage.AccessibleName = null;
            resources.ApplyResources(this.textBoxStartPage, "textBoxStartPage");
            this.textBoxStartPage.BackgroundImage = null;
            this.textBoxStartPage.Font = null;
            // 
            // radioButtonPages
            // 
            this.radioButtonPages.AccessibleDescription = null;
            this.radioButtonPages.AccessibleName = null;
            resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
            this.radioButtonPages.BackgroundImage = null;
            this.radioButtonPages.Font = null;
            // 
            // radioButtonSelectedPages
            // 
            this.radioButtonSelectedPages.AccessibleDescription = null;
            this.radioButtonSelectedPages.AccessibleName = null;
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            this.radioButtonSelectedPages.BackgroundImage = null;
            this.radioButtonSelectedPages.Font = null;
            // 
            // buttonOK
            // 
            this.buttonOK.AccessibleDescription = null;
            this.buttonOK.AccessibleName = null;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackgroundImage = null;
            this.buttonOK.Font = null;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.Font = null;
            // 
            // _groupBoxCSVOptions
            // 
            this._groupBoxCSVOptions.AccessibleDescription = null;
            this._groupBoxCSVOptions.AccessibleName = null;
            resources.ApplyResources(this._groupBoxCSVOptions, "groupBoxCSVOptions");
            this._groupBoxCSVOptions.BackgroundImage = null;
            this._groupBoxCSVOptions.Controls.Add(this._checkBoxOpenFileAfterCreation);
            this._groupBoxCSVOptions.Controls.Add(this._checkBoxIncludeColumnHeaders);
            this._groupBoxCSVOptions.Font = null;
            this._groupBoxCSVOptions.Name = "groupBoxCSVOptions";
            this._groupBoxCSVOptions.TabStop = false;
            // 
            // _checkBoxOpenFileAfterCreation
            // 
            this._checkBoxOpenFileAfterCreation.AccessibleDescription = null;
            this._checkBoxOpenFileAfterCreation.AccessibleName = null;
            resources.ApplyResources(this._checkBoxOpenFileAfterCreation, "checkBoxOpenFileAfterCreation");
            this._checkBoxOpenFileAfterCreation.BackgroundImage = null;
            this._checkBoxOpenFileAfterCreation.Font = null;
            this._checkBoxOpenFileAfterCreation.Name = "checkBoxOpenFileAfterCreation";
            this._checkBoxOpenFileAfterCreation.UseVisualStyleBackColor = true;
            // 
            // _checkBoxIncludeColumnHeaders
            // 
            this._checkBoxIncludeColumnHeaders.AccessibleDescription = null;
            this._checkBoxIncludeColumnHeaders.AccessibleName = null;
            resources.ApplyResources(this._checkBoxIncludeColumnHeaders, "checkBoxIncludeColumnHeaders");
            this._checkBoxIncludeColumnHeaders.BackgroundImage = null;
            this._checkBoxIncludeColumnHeaders.Checked = true;
            this._checkBoxIncludeColumnHeaders.CheckState = System.Windows.Forms.CheckState.Checked;
            this._checkBoxIncludeColumnHeaders.Font = null;
            this._checkBoxIncludeColumnHeaders.Name = "checkBoxIncludeColumnHeaders";
            this._checkBoxIncludeColumnHeaders.UseVisualStyleBackColor = true;
            // 
            // _saveFileDialog
            // 
            resources.ApplyResources(this._saveFileDialog, "saveFileDialog");
            // 
            // DialogCSVSummary
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this._groupBoxCSVOptions);
            this.Font = null;
            this.Icon = null;
            this.Name = "DialogCSVSummary";
            this.Controls.SetChildIndex(this._groupBoxCSVOptions, 0);
            this.Controls.SetChildIndex(this.groupBoxSummaryOptions, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.groupBoxPageRange.PerformLayout();
            this.groupBoxSummaryOptions.ResumeLayout(false);
            this.groupBoxSummaryOptions.PerformLayout();
            this._groupBoxCSVOptions.ResumeLayout(false);
            this._groupBoxCSVOptions.PerformLayout();
            this.ResumeLayout(false);
        }

        private GroupBox _groupBoxCSVOptions;
        private CheckBox _checkBoxOpenFileAfterCreation;
        private SaveFileDialog _saveFileDialog;
        private CheckBox _checkBoxIncludeColumnHeaders;
    }
}
