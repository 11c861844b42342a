/*
 * Shows the results of a batch hyperlink run in a fixed-size dialog. The constructor builds the
 * controls, stores the summary, and writes its created, deleted, skipped-page and unopened counts
 * into four labels as plain numbers. The Details button opens a rich-text dialog with the
 * summary's full text. Back returns DialogResult.No, while Finish returns OK and is also the Enter
 * and Escape button.
 */
using Mirilix.Core.Localization.Properties;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.Search;
using Mirilix.Framework.Support.Search;
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.BatchHyperlink
{
    /// <summary>
    /// This dialog provides the batch hyperlink summary information.
    /// </summary>
    public class DialogBatchLinkSummary : Form
    {
        /// <summary>
        /// Kept so the Details handler can build the full text later; it is set only once, in the
        /// constructor.
        /// </summary>
        private BatchSearchSummary m_oSummary;
        private System.ComponentModel.IContainer components = null;
        private Button buttonBack;
        private Button buttonFinishAndClose;
        private Button buttonDetails;
        private Label labelCompleted;
        private GroupBox groupBoxResults;
        private Label labelFilesWereSkipped;
        private Label labelHyperlinksDeleted;
        private Label labelHyperlinksCreated;
        private Label labelNumberPagesSkipped;
        private Label labelNumberHyperlinksDeleted;
        private Label labelNumberHyperlinksCreated;
        private Label labelNumberFilesUnopened;
        private Label labelFilesUnopened;

        /// <summary>
        /// Creates a dialog to show the results of the batch hyperlink results
        /// </summary>
        /// <param name="pSummary">The results via the batch search summary</param>
        public DialogBatchLinkSummary(BatchSearchSummary pSummary)
        {
            // This must run before the label assignments below, because the labels are created
            // here.
            InitializeComponent();
            m_oSummary = pSummary;
            labelNumberHyperlinksCreated.Text = m_oSummary.CreatedCount.ToString();
            labelNumberHyperlinksDeleted.Text = m_oSummary.DeletedCount.ToString();
            labelNumberPagesSkipped.Text = m_oSummary.SkippedPageCount.ToString();
            labelNumberFilesUnopened.Text = m_oSummary.UnopenedCount.ToString();
        }

        private void buttonDetails_Click(object sender, EventArgs e)
        {
            // The size is set in the object initializer before ShowDialog, so the details window
            // opens at 800 by 600. The using block disposes it after the user closes it.
            using (DialogRichTextBox oRTB = new DialogRichTextBox(Resources.StrBatchSearchSummary, m_oSummary.GetString(), true) { Size = new System.Drawing.Size(800, 600) })
            {
                oRTB.ShowDialog();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose call, not during
            // finalization.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBatchLinkSummary));
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonFinishAndClose = new System.Windows.Forms.Button();
            this.buttonDetails = new System.Windows.Forms.Button();
            this.labelCompleted = new System.Windows.Forms.Label();
            this.groupBoxResults = new System.Windows.Forms.GroupBox();
            this.labelNumberFilesUnopened = new System.Windows.Forms.Label();
            this.labelNumberPagesSkipped = new System.Windows.Forms.Label();
            this.labelFilesUnopened = new System.Windows.Forms.Label();
            this.labelFilesWereSkipped = new System.Windows.Forms.Label();
            this.labelNumberHyperlinksDeleted = new System.Windows.Forms.Label();
            this.labelHyperlinksDeleted = new System.Windows.Forms.Label();
            this.labelNumberHyperlinksCreated = new System.Windows.Forms.Label();
            this.labelHyperlinksCreated = new System.Windows.Forms.Label();
            this.groupBoxResults.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.DialogResult = System.Windows.Forms.DialogResult.No;
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            // 
            // buttonFinishAndClose
            // 
            resources.ApplyResources(this.buttonFinishAndClose, "buttonFinishAndClose");
            this.buttonFinishAndClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonFinishAndClose.Name = "buttonFinishAndClose";
            this.buttonFinishAndClose.UseVisualStyleBackColor = true;
            // 
            // buttonDetails
            // 
            resources.ApplyResources(this.buttonDetails, "buttonDetails");
            this.buttonDetails.Name = "buttonDetails";
            this.buttonDetails.UseVisualStyleBackColor = true;
            this.buttonDetails.Click += new System.EventHandler(this.buttonDetails_Click);
            // 
            // labelCompleted
            // 
            resources.ApplyResources(this.labelCompleted, "labelCompleted");
            this.labelCompleted.Name = "labelCompleted";
            // 
            // groupBoxResults
            // 
            resources.ApplyResources(this.groupBoxResults, "groupBoxResults");
            this.groupBoxResults.Controls.Add(this.labelNumberFilesUnopened);
            this.groupBoxResults.Controls.Add(this.labelNumberPagesSkipped);
            this.groupBoxResults.Controls.Add(this.labelFilesUnopened);
            this.groupBoxResults.Controls.Add(this.labelFilesWereSkipped);
            this.groupBoxResults.Controls.Add(this.labelNumberHyperlinksDeleted);
            this.groupBoxResults.Controls.Add(this.labelHyperlinksDeleted);
            this.groupBoxResults.Controls.Add(this.labelNumberHyperlinksCreated);
            this.groupBoxResults.Controls.Add(this.labelHyperlinksCreated);
            this.groupBoxResults.Name = "groupBoxResults";
            this.groupBoxResults.TabStop = false;
            // 
            // labelNumberFilesUnopened
            // 
            resources.ApplyResources(this.labelNumberFilesUnopened, "labelNumberFilesUnopened");
            this.labelNumberFilesUnopened.Name = "labelNumberFilesUnopened";
            // 
            // labelNumberPagesSkipped
            // 
            resources.ApplyResources(this.labelNumberPagesSkipped, "labelNumberPagesSkipped");
            this.labelNumberPagesSkipped.Name = "labelNumberPagesSkipped";
            // 
            // labelFilesUnopened
            // 
            resources.ApplyResources(this.labelFilesUnopened, "labelFilesUnopened");
            this.labelFilesUnopened.Name = "labelFilesUnopened";
            // 
            // labelFilesWereSkipped
            // 
            resources.ApplyResources(this.labelFilesWereSkipped, "labelFilesWereSkipped");
            this.labelFilesWereSkipped.Name = "labelFilesWereSkipped";
            // 
            // labelNumberHyperlinksDeleted
            // 
            resources.ApplyResources(this.labelNumberHyperlinksDeleted, "labelNumberHyperlinksDeleted");
            this.labelNumberHyperlinksDeleted.Name = "labelNumberHyperlinksDeleted";
            // 
            // labelHyperlinksDeleted
            // 
            resources.ApplyResources(this.labelHyperlinksDeleted, "labelHyperlinksDeleted");
            this.labelHyperlinksDeleted.Name = "labelHyperlinksDeleted";
            // 
            // labelNumberHyperlinksCreated
            // 
            resources.ApplyResources(this.labelNumberHyperlinksCreated, "labelNumberHyperlinksCreated");
            this.labelNumberHyperlinksCreated.Name = "labelNumberHyperlinksCreated";
            // 
            // labelHyperlinksCreated
            // 
            resources.ApplyResources(this.labelHyperlinksCreated, "labelHyperlinksCreated");
            this.labelHyperlinksCreated.Name = "labelHyperlinksCreated";
            // 
            // DialogBatchLinkSummary
            // 
            this.AcceptButton = this.buttonFinishAndClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonFinishAndClose;
            this.Controls.Add(this.groupBoxResults);
            this.Controls.Add(this.labelCompleted);
            this.Controls.Add(this.buttonFinishAndClose);
            this.Controls.Add(this.buttonDetails);
            this.Controls.Add(this.buttonBack);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogBatchLinkSummary";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBoxResults.ResumeLayout(false);
            this.groupBoxResults.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
