namespace Mirilix.Windows.Dialogs.Redaction
{
    partial class DialogApplyRedactions
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogApplyRedactions));
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.labelPreviewFileName = new System.Windows.Forms.Label();
            this.linkLabelPreviewPageRange = new System.Windows.Forms.LinkLabel();
            this.panelNavigation = new System.Windows.Forms.Panel();
            this.toolStripNavigation = new Mirilix.Windows.UI.WinForms.Controls.BBDialogToolStrip();
            this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
            this.groupBoxRedactionOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxDeleteIntersectingFormFields = new System.Windows.Forms.CheckBox();
            this.groupBoxAdditionalItems = new System.Windows.Forms.GroupBox();
            this.checkBoxAllFormFields = new System.Windows.Forms.CheckBox();
            this.checkBoxAllDocumentInfo = new System.Windows.Forms.CheckBox();
            this.checkBoxAllHyperlinks = new System.Windows.Forms.CheckBox();
            this.checkBoxAllBookmarks = new System.Windows.Forms.CheckBox();
            this.checkBoxAllMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxAllMetadata = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteAdditionalCheckedItemsFromPDF = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteIntersectingAnnotations = new System.Windows.Forms.CheckBox();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.labelWarning = new System.Windows.Forms.Label();
            this.labelWarning2 = new System.Windows.Forms.Label();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.buttonBatch = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxPageRange.SuspendLayout();
            this.panelNavigation.SuspendLayout();
            this.toolStripNavigation.SuspendLayout();
            this.groupBoxRedactionOptions.SuspendLayout();
            this.groupBoxAdditionalItems.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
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
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Controls.Add(this.labelPreviewFileName);
            this.groupBoxPageRange.Controls.Add(this.linkLabelPreviewPageRange);
            this.groupBoxPageRange.Controls.Add(this.panelNavigation);
            this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            this.groupBoxPageRange.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.panelNavigation, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.linkLabelPreviewPageRange, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.labelPreviewFileName, 0);
            // 
            // labelPreviewFileName
            // 
            this.labelPreviewFileName.AutoEllipsis = true;
            resources.ApplyResources(this.labelPreviewFileName, "labelPreviewFileName");
            this.labelPreviewFileName.Name = "labelPreviewFileName";
            // 
            // linkLabelPreviewPageRange
            // 
            resources.ApplyResources(this.linkLabelPreviewPageRange, "linkLabelPreviewPageRange");
            this.linkLabelPreviewPageRange.Name = "linkLabelPreviewPageRange";
            this.linkLabelPreviewPageRange.TabStop = true;
            this.linkLabelPreviewPageRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // panelNavigation
            // 
            this.panelNavigation.Controls.Add(this.toolStripNavigation);
            resources.ApplyResources(this.panelNavigation, "panelNavigation");
            this.panelNavigation.Name = "panelNavigation";
            // 
            // toolStripNavigation
            // 
            resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
            this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
            this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFirst,
            this.toolStripButtonLast});
            this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripNavigation.Name = "toolStripNavigation";
            this.toolStripNavigation.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonFirst
            // 
            this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFirst.Image = global::Mirilix.Windows.Properties.Resources.nav_begin;
            resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButtonLast
            // 
            this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLast.Image = global::Mirilix.Windows.Properties.Resources.nav_end;
            resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
            this.toolStripButtonLast.Name = "toolStripButtonLast";
            this.toolStripButtonLast.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // groupBoxRedactionOptions
            // 
            resources.ApplyResources(this.groupBoxRedactionOptions, "groupBoxRedactionOptions");
            this.groupBoxRedactionOptions.Controls.Add(this.checkBoxDeleteIntersectingFormFields);
            this.groupBoxRedactionOptions.Controls.Add(this.groupBoxAdditionalItems);
            this.groupBoxRedactionOptions.Controls.Add(this.checkBoxDeleteAdditionalCheckedItemsFromPDF);
            this.groupBoxRedactionOptions.Controls.Add(this.checkBoxDeleteIntersectingAnnotations);
            this.groupBoxRedactionOptions.Name = "groupBoxRedactionOptions";
            this.groupBoxRedactionOptions.TabStop = false;
            // 
            // checkBoxDeleteIntersectingFormFields
            // 
            resources.ApplyResources(this.checkBoxDeleteIntersectingFormFields, "checkBoxDeleteIntersectingFormFields");
            this.checkBoxDeleteIntersectingFormFields.Name = "checkBoxDeleteIntersectingFormFields";
            this.checkBoxDeleteIntersectingFormFields.UseVisualStyleBackColor = true;
            this.checkBoxDeleteIntersectingFormFields.CheckedChanged += new System.EventHandler(this.checkBoxDeleteIntersectingFormFields_CheckedChanged);
            // 
            // groupBoxAdditionalItems
            // 
            resources.ApplyResources(this.groupBoxAdditionalItems, "groupBoxAdditionalItems");
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllFormFields);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllDocumentInfo);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllHyperlinks);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllBookmarks);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllMarkups);
            this.groupBoxAdditionalItems.Controls.Add(this.checkBoxAllMetadata);
            this.groupBoxAdditionalItems.Name = "groupBoxAdditionalItems";
            this.groupBoxAdditionalItems.TabStop = false;
            // 
            // checkBoxAllFormFields
            // 
            resources.ApplyResources(this.checkBoxAllFormFields, "checkBoxAllFormFields");
            this.checkBoxAllFormFields.Name = "checkBoxAllFormFields";
            this.checkBoxAllFormFields.UseVisualStyleBackColor = true;
            this.checkBoxAllFormFields.CheckedChanged += new System.EventHandler(this.checkBoxAllFormFields_CheckedChanged);
            // 
            // checkBoxAllDocumentInfo
            // 
            resources.ApplyResources(this.checkBoxAllDocumentInfo, "checkBoxAllDocumentInfo");
            this.checkBoxAllDocumentInfo.Name = "checkBoxAllDocumentInfo";
            this.checkBoxAllDocumentInfo.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllHyperlinks
            // 
            resources.ApplyResources(this.checkBoxAllHyperlinks, "checkBoxAllHyperlinks");
            this.checkBoxAllHyperlinks.Name = "checkBoxAllHyperlinks";
            this.checkBoxAllHyperlinks.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllBookmarks
            // 
            resources.ApplyResources(this.checkBoxAllBookmarks, "checkBoxAllBookmarks");
            this.checkBoxAllBookmarks.Name = "checkBoxAllBookmarks";
            this.checkBoxAllBookmarks.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllMarkups
            // 
            resources.ApplyResources(this.checkBoxAllMarkups, "checkBoxAllMarkups");
            this.checkBoxAllMarkups.Name = "checkBoxAllMarkups";
            this.checkBoxAllMarkups.UseVisualStyleBackColor = true;
            this.checkBoxAllMarkups.CheckedChanged += new System.EventHandler(this.checkBoxAllMarkups_CheckedChanged);
            // 
            // checkBoxAllMetadata
            // 
            resources.ApplyResources(this.checkBoxAllMetadata, "checkBoxAllMetadata");
            this.checkBoxAllMetadata.Name = "checkBoxAllMetadata";
            this.checkBoxAllMetadata.UseVisualStyleBackColor = true;
            // 
            // checkBoxDeleteAdditionalCheckedItemsFromPDF
            // 
            resources.ApplyResources(this.checkBoxDeleteAdditionalCheckedItemsFromPDF, "checkBoxDeleteAdditionalCheckedItemsFromPDF");
            this.checkBoxDeleteAdditionalCheckedItemsFromPDF.Name = "checkBoxDeleteAdditionalCheckedItemsFromPDF";
            this.checkBoxDeleteAdditionalCheckedItemsFromPDF.UseVisualStyleBackColor = true;
            this.checkBoxDeleteAdditionalCheckedItemsFromPDF.CheckedChanged += new System.EventHandler(this.checkBoxDeleteAdditionalCheckedItemsFromPDF_CheckedChanged);
            // 
            // checkBoxDeleteIntersectingAnnotations
            // 
            resources.ApplyResources(this.checkBoxDeleteIntersectingAnnotations, "checkBoxDeleteIntersectingAnnotations");
            this.checkBoxDeleteIntersectingAnnotations.Name = "checkBoxDeleteIntersectingAnnotations";
            this.checkBoxDeleteIntersectingAnnotations.UseVisualStyleBackColor = true;
            this.checkBoxDeleteIntersectingAnnotations.CheckedChanged += new System.EventHandler(this.checkBoxDeleteIntersectingAnnotations_CheckedChanged);
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = global::Mirilix.Properties.Resources.warning;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            // 
            // labelWarning
            // 
            resources.ApplyResources(this.labelWarning, "labelWarning");
            this.labelWarning.Name = "labelWarning";
            // 
            // labelWarning2
            // 
            resources.ApplyResources(this.labelWarning2, "labelWarning2");
            this.labelWarning2.Name = "labelWarning2";
            // 
            // buttonAdvanced
            // 
            resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // buttonBatch
            // 
            resources.ApplyResources(this.buttonBatch, "buttonBatch");
            this.buttonBatch.Name = "buttonBatch";
            this.buttonBatch.UseVisualStyleBackColor = true;
            this.buttonBatch.Click += new System.EventHandler(this.buttonBatch_Click);
            // 
            // DialogApplyRedactions
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonBatch);
            this.Controls.Add(this.labelWarning);
            this.Controls.Add(this.pictureBoxWarning);
            this.Controls.Add(this.labelWarning2);
            this.Controls.Add(this.groupBoxRedactionOptions);
            this.Controls.Add(this.buttonAdvanced);
            this.Controls.Add(this.groupBoxPageRange);
            this.Name = "DialogApplyRedactions";
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.buttonAdvanced, 0);
            this.Controls.SetChildIndex(this.groupBoxRedactionOptions, 0);
            this.Controls.SetChildIndex(this.labelWarning2, 0);
            this.Controls.SetChildIndex(this.pictureBoxWarning, 0);
            this.Controls.SetChildIndex(this.labelWarning, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.comboBoxPages, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelPages, 0);
            this.Controls.SetChildIndex(this.buttonBatch, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.panelNavigation.ResumeLayout(false);
            this.panelNavigation.PerformLayout();
            this.toolStripNavigation.ResumeLayout(false);
            this.toolStripNavigation.PerformLayout();
            this.groupBoxRedactionOptions.ResumeLayout(false);
            this.groupBoxRedactionOptions.PerformLayout();
            this.groupBoxAdditionalItems.ResumeLayout(false);
            this.groupBoxAdditionalItems.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxPageRange;
        private System.Windows.Forms.GroupBox groupBoxRedactionOptions;
        private System.Windows.Forms.CheckBox checkBoxDeleteIntersectingAnnotations;
        private System.Windows.Forms.GroupBox groupBoxAdditionalItems;
        private System.Windows.Forms.CheckBox checkBoxDeleteAdditionalCheckedItemsFromPDF;
        private System.Windows.Forms.CheckBox checkBoxAllBookmarks;
        private System.Windows.Forms.CheckBox checkBoxAllMarkups;
        private System.Windows.Forms.CheckBox checkBoxAllMetadata;
        private System.Windows.Forms.PictureBox pictureBoxWarning;
        private System.Windows.Forms.Label labelWarning;
        private System.Windows.Forms.Label labelWarning2;
        private System.Windows.Forms.CheckBox checkBoxAllHyperlinks;
        private System.Windows.Forms.Button buttonAdvanced;
        private System.Windows.Forms.CheckBox checkBoxAllDocumentInfo;
        private System.Windows.Forms.Button buttonBatch;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.LinkLabel linkLabelPreviewPageRange;
        private System.Windows.Forms.Panel panelNavigation;
        private System.Windows.Forms.Label labelPreviewFileName;
        private UI.WinForms.Controls.BBDialogToolStrip toolStripNavigation;
        private System.Windows.Forms.ToolStripButton toolStripButtonFirst;
        private System.Windows.Forms.ToolStripButton toolStripButtonLast;
        private System.Windows.Forms.CheckBox checkBoxDeleteIntersectingFormFields;
        private System.Windows.Forms.CheckBox checkBoxAllFormFields;
    }
}
