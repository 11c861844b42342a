/*
 * Lays out the comparison report CSV dialog: a group box with a file name label, path text box,
 * browse button and the open-after and column-header check boxes, and an open-file dialog that
 * accepts a file that does not yet exist and defaults to csv.
 */
namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DradeZa;
    using Properties;
    public partial class DialogCompareReportCSV
    {
        private IContainer _components;
        private GroupBox _groupBoxCSVOptions;
        private CheckBox _checkBoxOpenFileAfterCreation;
        private CheckBox _checkBoxIncludeColumnHeaders;
        private Label _labelFilename;
        private Button _buttonBrowse;
        private TextBox _textBoxSaveReportFile;
        private OpenFileDialog _openFileDialogCSVReport;
        protected override void Dispose(bool disposing)
        {
            if (disposing && this._components != null)
            {
                this._components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogCompareReportCSV));
            _groupBoxCSVOptions = new System.Windows.Forms.GroupBox();
            _labelFilename = new System.Windows.Forms.Label();
            _buttonBrowse = new System.Windows.Forms.Button();
            _textBoxSaveReportFile = new System.Windows.Forms.TextBox();
            _checkBoxOpenFileAfterCreation = new System.Windows.Forms.CheckBox();
            _checkBoxIncludeColumnHeaders = new System.Windows.Forms.CheckBox();
            _openFileDialogCSVReport = new System.Windows.Forms.OpenFileDialog();
            _groupBoxCSVOptions.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.buttonOK, "buttonOK"); this.buttonOK.Click += new System.EventHandler(this._OK_Click); resources.ApplyResources(this.buttonCancel, "buttonCancel");
            _groupBoxCSVOptions.Controls.Add(this._labelFilename); _groupBoxCSVOptions.Controls.Add(this._buttonBrowse); _groupBoxCSVOptions.Controls.Add(this._textBoxSaveReportFile); _groupBoxCSVOptions.Controls.Add(this._checkBoxOpenFileAfterCreation); _groupBoxCSVOptions.Controls.Add(this._checkBoxIncludeColumnHeaders);
            resources.ApplyResources(this._groupBoxCSVOptions, "groupBoxCSVOptions"); this._groupBoxCSVOptions.Name = "groupBoxCSVOptions";
            this._groupBoxCSVOptions.TabStop = false;
            resources.ApplyResources(this._labelFilename, "labelFilename");
            this._labelFilename.Name = "labelFilename";
            resources.ApplyResources(this._buttonBrowse, "buttonBrowseSaveMarkupFolder"); this._buttonBrowse.Name = "buttonBrowseSaveMarkupFolder"; this._buttonBrowse.UseVisualStyleBackColor = true; this._buttonBrowse.Click += new System.EventHandler(this._BrowseFileLoc_Click);
            resources.ApplyResources(this._textBoxSaveReportFile, "textBoxSaveReportFile");
            this._textBoxSaveReportFile.Name = "textBoxSaveReportFile";
            this._textBoxSaveReportFile.KeyDown += new System.Windows.Forms.KeyEventHandler(this._SoundTone_KeyDown);
            resources.ApplyResources(this._checkBoxOpenFileAfterCreation, "checkBoxOpenFileAfterCreation");
            this._checkBoxOpenFileAfterCreation.Name = "checkBoxOpenFileAfterCreation"; this._checkBoxOpenFileAfterCreation.UseVisualStyleBackColor = true;
            resources.ApplyResources(this._checkBoxIncludeColumnHeaders, "checkBoxIncludeColumnHeaders");
            this._checkBoxIncludeColumnHeaders.Checked = true; this._checkBoxIncludeColumnHeaders.CheckState = System.Windows.Forms.CheckState.Checked;
            this._checkBoxIncludeColumnHeaders.Name = "checkBoxIncludeColumnHeaders";
            this._checkBoxIncludeColumnHeaders.UseVisualStyleBackColor = true;
            this._openFileDialogCSVReport.CheckFileExists = false; this._openFileDialogCSVReport.DefaultExt = "csv";
            resources.ApplyResources(this._openFileDialogCSVReport, "openFileDialogCSVReport");
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._groupBoxCSVOptions);
            this.Name = "DialogCompareReportCSV";
            this.Controls.SetChildIndex(this.buttonOK, 0); this.Controls.SetChildIndex(this.buttonCancel, 0); this.Controls.SetChildIndex(this._groupBoxCSVOptions, 0);
            this._groupBoxCSVOptions.ResumeLayout(false);
            this._groupBoxCSVOptions.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
