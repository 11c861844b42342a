/*
 * Shows OCR results as text in two boxes, one for failures and one for processed items. Each line
 * is built from a report item's document name, an optional 1-based page and its message; callers
 * fill the boxes through SetErrorReportItems and SetSuccessReportItems.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities;
using ZenneTra;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.OCR
{
    public class DialogOCRReportMessage : Dialog
    {
        private System.ComponentModel.IContainer components;
        private TextBox textBoxErrorReport;
        private Label labelErrorReport;
        private Label labelProcessed;
        private TextBox textBoxProcessed;
        private PictureBox pictureBox1;

        /// <summary>
        /// Holds the last list passed to SetErrorReportItems, possibly null; the initial empty list
        /// is replaced on the first call.
        /// </summary>
        List<OCRReportItem> ErrorReportItems = new List<OCRReportItem>();

        List<OCRReportItem> SuccessReportItems = new List<OCRReportItem>();

        public DialogOCRReportMessage()
        {
            // Resource texts are set after InitializeComponent so they replace any designer text.
            this.InitializeComponent();
            this.labelErrorReport.Text = Resources.ErrStrErrorReport;
            this.labelProcessed.Text = Resources.StrSuccessReport;
            this.Text = Resources.StrOCRModule;
        }

        /// <summary>
        /// A null list is stored and leaves the text box unchanged. Each item becomes one line,
        /// with a page part only when PageIndex is not -1, shown 1-based, so PageIndex 0 prints as
        /// page 1.
        /// </summary>
        public void SetErrorReportItems(List<OCRReportItem> reportItems)
        {
            ErrorReportItems = reportItems;
            if (reportItems == null)
            {
                return;
            }
            string lErrorInformation = string.Empty;
            foreach (OCRReportItem item in reportItems)
            {
                string lDocumentPage = string.Empty;
                if (item.PageIndex != -1)
                {
                    lDocumentPage = String.Format(Resources.StrPageInfo, Resources.StrPage, item.PageIndex + 1);
                }
                string lErrorItem = String.Format(Resources.StrReportItemError, item.DocumentName, lDocumentPage, item.ErrorMessage);
                lErrorInformation += lErrorItem + Environment.NewLine;
            }
            this.textBoxErrorReport.Text = lErrorInformation;
            // Puts the caret at the start with nothing selected.
            this.textBoxErrorReport.Select(0, 0);
        }

        /// <summary>
        /// Formats items exactly as SetErrorReportItems does, but into the processed box.
        /// </summary>
        public void SetSuccessReportItems(List<OCRReportItem> reportItems)
        {
            SuccessReportItems = reportItems;
            if (reportItems == null)
            {
                return;
            }
            string lErrorInformation = string.Empty;
            foreach (OCRReportItem item in reportItems)
            {
                string lDocumentPage = string.Empty;
                if (item.PageIndex != -1)
                {
                    lDocumentPage = String.Format(Resources.StrPageInfo, Resources.StrPage, item.PageIndex + 1);
                }
                string lErrorItem = String.Format(Resources.StrReportItemError, item.DocumentName, lDocumentPage, item.ErrorMessage);
                lErrorInformation += lErrorItem + Environment.NewLine;
            }
            this.textBoxProcessed.Text = lErrorInformation;
            this.textBoxProcessed.Select(0, 0);
        }

        /// <summary>
        /// Disposes the designer component container when present, then the base dialog.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogOCRReportMessage));
            this.textBoxErrorReport = new System.Windows.Forms.TextBox();
            this.labelErrorReport = new System.Windows.Forms.Label();
            this.labelProcessed = new System.Windows.Forms.Label();
            this.textBoxProcessed = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // textBoxErrorReport
            // 
            resources.ApplyResources(this.textBoxErrorReport, "textBoxErrorReport");
            this.textBoxErrorReport.Name = "textBoxErrorReport";
            // 
            // labelErrorReport
            // 
            resources.ApplyResources(this.labelErrorReport, "labelErrorReport");
            this.labelErrorReport.Name = "labelErrorReport";
            // 
            // labelProcessed
            // 
            resources.ApplyResources(this.labelProcessed, "labelProcessed");
            this.labelProcessed.Name = "labelProcessed";
            // 
            // textBoxProcessed
            // 
            resources.ApplyResources(this.textBoxProcessed, "textBoxProcessed");
            this.textBoxProcessed.Name = "textBoxProcessed";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Mirilix.Windows.OCR.Properties.Resources.Warning_32x32_72;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // DialogOCRReportMessage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBoxProcessed);
            this.Controls.Add(this.labelProcessed);
            this.Controls.Add(this.labelErrorReport);
            this.Controls.Add(this.textBoxErrorReport);
            this.Name = "DialogOCRReportMessage";
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.textBoxErrorReport, 0);
            this.Controls.SetChildIndex(this.labelErrorReport, 0);
            this.Controls.SetChildIndex(this.labelProcessed, 0);
            this.Controls.SetChildIndex(this.textBoxProcessed, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
