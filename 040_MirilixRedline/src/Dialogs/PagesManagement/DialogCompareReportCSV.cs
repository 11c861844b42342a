/*
 * Collects CSV report options for a document comparison. The constructor loads the caller's
 * values, the properties read the controls back, Browse picks a path, and OK writes all three to
 * PreferenceKeg.
 */
namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using DradeZa;
    using Properties;

    public partial class DialogCompareReportCSV : Dialog
    {
        public DialogCompareReportCSV(Redline pRedline, Boolean pHeaders, Boolean pOpen, String pFilename)
        {
            this.SetRedline(pRedline); InitializeComponent();
            this._checkBoxIncludeColumnHeaders.Checked = pHeaders; this._checkBoxOpenFileAfterCreation.Checked = pOpen; this._textBoxSaveReportFile.Text = pFilename;
        }

        public Boolean ColumnHeaders { get { return this._checkBoxIncludeColumnHeaders.Checked; } }
        public Boolean OpenAfter { get { return this._checkBoxOpenFileAfterCreation.Checked; } }
        public String ReportSavePath { get { return this._textBoxSaveReportFile.Text; } }

        private void _BrowseFileLoc_Click(object sender, EventArgs e)
        {
            // The typed path seeds the browse dialog only when its folder exists. If the path is
            // invalid, GetDirectoryName can throw; this is ignored, so the dialog still opens.
            try { if (Directory.Exists(Path.GetDirectoryName(this._textBoxSaveReportFile.Text))) { this._openFileDialogCSVReport.FileName = this._textBoxSaveReportFile.Text; } }
            catch { }
            if (this._openFileDialogCSVReport.ShowDialog(this) == DialogResult.OK) { this._textBoxSaveReportFile.Text = this._openFileDialogCSVReport.FileName; }
        }

        private void _OK_Click(object sender, EventArgs e)
        {
            // Nothing is validated here; an empty path is stored as it is.
            PreferenceKeg.CompareReportOpenFile = this._checkBoxOpenFileAfterCreation.Checked;
            PreferenceKeg.CompareReportUseHeaders = this._checkBoxIncludeColumnHeaders.Checked;
            PreferenceKeg.CompareReportFilename = this._textBoxSaveReportFile.Text;
        }

        /// <summary>
        /// Suppressing every key keeps typing out of the box, so the path is normally set by
        /// Browse.
        /// </summary>
        private void _SoundTone_KeyDown(object sender, KeyEventArgs e) { e.SuppressKeyPress = true; }
    }
}
