/*
 * Exports a markup summary as a CSV file. Init titles the dialog and picks all pages when no
 * selection is passed. LoadSettings and SaveSettings keep the open-after-creation choice in
 * PreferenceKeg. The OK handler asks for a target file, checks the page list, builds a
 * CSVSummarizer from the check boxes and calls ProcessSummary.
 */
namespace Mirilix.Redline.Dialogs.Markup
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using DradeZa;
    using Mirilix.Redline.DockTabs.Markup.Summary;
    using Properties;
    public partial class DialogCSVSummary : DialogMarkupSummary
    {
        public DialogCSVSummary()
        {
            this.InitializeComponent();
        }

        internal override bool Init(Redline pRedline, Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
        {
            base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages);

            this.Text = Resources.ExportMarkupsSheetText;

            // A null selection checks the all-pages option; a list, even an empty one, leaves the
            // choice as it was.
            if (pSelectedPages == null)
            {
                this.radioButtonAllPages2.Checked = true;
            }
            return true;
        }

        protected override void LoadSettings()
        {
            base.LoadSettings();
            this._checkBoxOpenFileAfterCreation.Checked = DradeZa.PreferenceKeg.MarkupSummaryOpenFile;
        }

        protected override void SaveSettings()
        {
            base.SaveSettings(); DradeZa.PreferenceKeg.MarkupSummaryOpenFile = this._checkBoxOpenFileAfterCreation.Checked;
        }
        protected override string ProgressMessage
        {
            get
            {
                return Resources.preparingMarkupSummary;
            }
        }
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            Document pdoc = this.m_oCurrentDocItem.Document;
            string defaultFileName = null;
            // A remote document keeps only its file name, e.g. plan.pdf gives plan.csv; a local
            // one keeps its folder, so C:\docs\plan.pdf gives C:\docs\plan.csv.
            if (pdoc.IsRemote)
            {
                defaultFileName = Path.ChangeExtension(Path.GetFileName(pdoc.FileName), ".csv");
            }
            else
            {
                defaultFileName = Path.ChangeExtension(pdoc.FileName, ".csv");
            }
            this._saveFileDialog.FileName = defaultFileName;

            this._saveFileDialog.RestoreDirectory = true;
            this._saveFileDialog.SupportMultiDottedExtensions = true;

            // Setting DialogResult to None keeps this dialog open, so cancelling the file prompt
            // or giving an empty page list returns the user to the options.
            if (this._saveFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            defaultFileName = this._saveFileDialog.FileName;
            List<int> pagesList = this.GetPagesList();

            if (pagesList.Count == 0)
            {
                DialogMessage msg = new DialogMessage(this.m_oRedline, DialogMessage.DialogMessageEnum.Msg); 
                msg.Statement = Resources.pleaseTypeAValidPageRange;
                msg.ShowDialog(this); msg.Dispose(); this.DialogResult = DialogResult.None;
                return;
            }

            // The casts reach the CSV-only options on the summarizer held in the shared
            // m_oSummarizer field.
            this.m_oSummarizer = new CSVSummarizer(defaultFileName, pagesList);
            this.m_oSummarizer.ExcludeFilteredMarkups = this.checkBoxExcludeFilteredMarkups.Checked; 
            this.m_oSummarizer.ExcludeHiddenColumns = this.checkBoxExcludeHiddenColumns.Checked;
            ((CSVSummarizer)(this.m_oSummarizer)).IncludeColumnHeaders = _checkBoxIncludeColumnHeaders.Checked;
            ((CSVSummarizer)(this.m_oSummarizer)).OpenFile = this._checkBoxOpenFileAfterCreation.Checked;
            // Settings are saved before the summary runs.
            this.SaveSettings();
            this.ProcessSummary();
        }
    }
}
