/*
 * Specializes the PDF markup summary dialog for printing. Init runs the base setup and then sets
 * the print title. LoadSettings and SaveSettings call their base versions first and then handle
 * the page-content and preview-size preferences. The dialog creates a PrintSummarizer for the
 * current document, and OverridePDFSummaryOptions then turns off appending to the current PDF and
 * hyperlinks.
 */
using Mirilix.Redline.DockTabs.Markup.Summary;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Redline.Dialogs.Markup
{
    /// <summary>
    /// A dialog for printing a markup summary PDF.
    /// </summary>
    public class DialogPrintSummary : DialogPDFSummary
    {
        private IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        public DialogPrintSummary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the object with the parameters given
        /// </summary>
        /// <param name="pRedline">Redline object</param>
        /// <param name="pActiveDocument">active document</param>
        /// <param name="pActivePage">current page the user is on</param>
        /// <param name="pSelectedPages">any selected pages</param>
        /// <returns>true if initialized successfully</returns>
        internal override bool Init(
            Redline pRedline,
            DradeZa.Document pActiveDocument,
            int pActivePage,
            List<int> pSelectedPages)
        {
            base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages);

            // Set after base.Init, so this title is the one shown.
            Text = Properties.Resources.PrintMarkupSummaryTitle;
            
            // Returns true whatever base.Init returned.
            return true;
        }

        protected override string ProgressMessage
        {
            get { return Properties.Resources.PrintMarkupSummaryMessage; }
        }

        protected override void LoadSettings()
        {
            BaseLoadSettings();

            checkBoxIncludePageContent.Checked = PDF.PreferenceKeg.MarkupSummaryIncludePageContent;
            comboBoxPreviewSize.SelectedIndex = PDF.PreferenceKeg.MarkupSummaryPreviewSize;

            // The page size index is derived from the application units each time, 0 for inches
            // and 4 otherwise; SaveSettings does not store it.
            comboBoxPageSize.SelectedIndex = PDF.PreferenceKeg.ApplicationUnits == PDF.PreferenceKeg.UnitsEnu.Inch ? 0 : 4;
        }

        protected override void SaveSettings()
        {
            BaseSaveSettings();

            PDF.PreferenceKeg.MarkupSummaryIncludePageContent = checkBoxIncludePageContent.Checked;
            PDF.PreferenceKeg.MarkupSummaryPreviewSize = comboBoxPreviewSize.SelectedIndex;
        }

        protected override PDFSummarizer CreatePDFSummarizer(string pFileName, List<int> pPages)
        {
            // Passes the current document item's document, the chosen file name and the pages to
            // the print summarizer.
            return new PrintSummarizer(m_oRedline, m_oDockTabMarkup, m_oCurrentDocItem.Document, pFileName, pPages);
        }

        protected override void OverridePDFSummaryOptions(PDFSummarizer pSummarizer)
        {
            // Both options are forced off on every summarizer this dialog produces, whatever the
            // checkboxes show.
            pSummarizer.AppendToCurrentPDF = false;
            pSummarizer.CreateHyperlinks = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPrintSummary));
            this.groupBoxPDFOptions.SuspendLayout();
            this.groupBoxPageRange.SuspendLayout();
            this.groupBoxSummaryOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxCreateHyperlinks
            // 
            resources.ApplyResources(this.checkBoxCreateHyperlinks, "checkBoxCreateHyperlinks");
            // 
            // checkBoxAppendToCurrentPDF
            // 
            resources.ApplyResources(this.checkBoxAppendToCurrentPDF, "checkBoxAppendToCurrentPDF");
            // 
            // groupBoxPDFOptions
            // 
            resources.ApplyResources(this.groupBoxPDFOptions, "groupBoxPDFOptions");
            // 
            // comboBoxPageSize
            // 
            resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
            // 
            // labelPageSize
            // 
            resources.ApplyResources(this.labelPageSize, "labelPageSize");
            // 
            // radioButtonLandscape
            // 
            resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
            // 
            // radioButtonPortrait
            // 
            resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            // 
            // checkBoxIncludePageContent
            // 
            resources.ApplyResources(this.checkBoxIncludePageContent, "checkBoxIncludePageContent");
            // 
            // labelPreviewSize
            // 
            resources.ApplyResources(this.labelPreviewSize, "labelPreviewSize");
            // 
            // comboBoxPreviewSize
            // 
            resources.ApplyResources(this.comboBoxPreviewSize, "comboBoxPreviewSize");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "DialogPrintSummary";
            this.groupBoxPDFOptions.ResumeLayout(false);
            this.groupBoxPDFOptions.PerformLayout();
            this.groupBoxPageRange.ResumeLayout(false);
            this.groupBoxPageRange.PerformLayout();
            this.groupBoxSummaryOptions.ResumeLayout(false);
            this.groupBoxSummaryOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
