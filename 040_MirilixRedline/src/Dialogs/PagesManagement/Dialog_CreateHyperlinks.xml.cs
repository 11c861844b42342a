/*
 * Designer part of the hyperlink dialog. It creates the page-range group box, applies localized
 * resources to the box, its controls and the buttons, and moves the page-range controls into the
 * box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    partial class DialogCreateHyperlinks
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, when disposing is true, and
            // only if it was created.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCreateHyperlinks));
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.groupBoxPageRange.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // textBoxEndPage
            // 
            resources.ApplyResources(this.textBoxEndPage, "textBoxEndPage");
            // 
            // labelPageTo
            // 
            resources.ApplyResources(this.labelPageTo, "labelPageTo");
            // 
            // textBoxStartPage
            // 
            resources.ApplyResources(this.textBoxStartPage, "textBoxStartPage");
            // 
            // radioButtonPages
            // 
            resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonAllPages2
            // 
            resources.ApplyResources(this.radioButtonAllPages2, "radioButtonAllPages2");
            // 
            // radioButtonCurrentPage
            // 
            resources.ApplyResources(this.radioButtonCurrentPage, "radioButtonCurrentPage");
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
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
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Controls.Add(this.labelPagesOf);
            this.groupBoxPageRange.Controls.Add(this.textBoxEndPage);
            this.groupBoxPageRange.Controls.Add(this.labelPageTo);
            this.groupBoxPageRange.Controls.Add(this.textBoxStartPage);
            this.groupBoxPageRange.Controls.Add(this.radioButtonPages);
            this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
            this.groupBoxPageRange.Controls.Add(this.radioButtonAllPages2);
            this.groupBoxPageRange.Controls.Add(this.radioButtonCurrentPage);
            this.groupBoxPageRange.Controls.Add(this.radioButtonCurrentView);
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            // 
            // DialogCreateHyperlinks
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxPageRange);
            this.Name = "DialogCreateHyperlinks";
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.groupBoxPageRange.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components = null;
        private GroupBox groupBoxPageRange;
    }
}
