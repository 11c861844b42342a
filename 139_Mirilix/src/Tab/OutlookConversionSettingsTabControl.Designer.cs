using System;
using System.Collections.Generic;

namespace Mirilix.Tab
{
    public partial class OutlookConversionSettingsTab
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxGeneral;
        private System.Windows.Forms.CheckBox checkBoxPromptForFileName;
        private System.Windows.Forms.Panel panelGraphic;
        private System.Windows.Forms.PictureBox pictureBoxGraphic;
        private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
        private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
        private System.Windows.Forms.Button buttonFolderOptions;
        private System.Windows.Forms.GroupBox groupBoxPlotQuality;
        private System.Windows.Forms.ComboBox comboBoxRasterImageQuality;
        private System.Windows.Forms.Label labeldpi;
        private System.Windows.Forms.Label labelImage;
        private System.Windows.Forms.CheckBox checkBoxLineMerge;
        private System.Windows.Forms.Button buttonAdvanced;
        private System.Windows.Forms.Label labelSort;
        private System.Windows.Forms.ComboBox comboBoxSort;
        private System.Windows.Forms.CheckBox checkBoxDescending;
        private System.Windows.Forms.CheckBox checkBoxSingleDigest;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutlookConversionSettingsTab));
            this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.checkBoxSingleDigest = new System.Windows.Forms.CheckBox();
            this.checkBoxDescending = new System.Windows.Forms.CheckBox();
            this.comboBoxSort = new System.Windows.Forms.ComboBox();
            this.buttonFolderOptions = new System.Windows.Forms.Button();
            this.labelSort = new System.Windows.Forms.Label();
            this.checkBoxPromptForFileName = new System.Windows.Forms.CheckBox();
            this.panelGraphic = new System.Windows.Forms.Panel();
            this.pictureBoxGraphic = new System.Windows.Forms.PictureBox();
            this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
            this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
            this.groupBoxPlotQuality = new System.Windows.Forms.GroupBox();
            this.checkBoxLineMerge = new System.Windows.Forms.CheckBox();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.comboBoxRasterImageQuality = new System.Windows.Forms.ComboBox();
            this.labeldpi = new System.Windows.Forms.Label();
            this.labelImage = new System.Windows.Forms.Label();
            this.groupBoxGeneral.SuspendLayout();
            this.panelGraphic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).BeginInit();
            this.groupBoxPlotQuality.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Controls.Add(this.checkBoxSingleDigest);
            this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
            this.groupBoxGeneral.Controls.Add(this.checkBoxDescending);
            this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
            this.groupBoxGeneral.Controls.Add(this.comboBoxSort);
            this.groupBoxGeneral.Controls.Add(this.buttonFolderOptions);
            this.groupBoxGeneral.Controls.Add(this.labelSort);
            this.groupBoxGeneral.Controls.Add(this.checkBoxPromptForFileName);
            resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.TabStop = false;
            // 
            // checkBoxSingleDigest
            // 
            resources.ApplyResources(this.checkBoxSingleDigest, "checkBoxSingleDigest");
            this.checkBoxSingleDigest.Name = "checkBoxSingleDigest";
            this.checkBoxSingleDigest.UseVisualStyleBackColor = true;
            // 
            // checkBoxDescending
            // 
            resources.ApplyResources(this.checkBoxDescending, "checkBoxDescending");
            this.checkBoxDescending.Name = "checkBoxDescending";
            this.checkBoxDescending.UseVisualStyleBackColor = true;
            // 
            // comboBoxSort
            // 
            this.comboBoxSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxSort, "comboBoxSort");
            this.comboBoxSort.Name = "comboBoxSort";
            // 
            // buttonFolderOptions
            // 
            resources.ApplyResources(this.buttonFolderOptions, "buttonFolderOptions");
            this.buttonFolderOptions.Name = "buttonFolderOptions";
            this.buttonFolderOptions.UseVisualStyleBackColor = true;
            this.buttonFolderOptions.Click += new System.EventHandler(this.buttonFolderOptions_Click);
            // 
            // labelSort
            // 
            resources.ApplyResources(this.labelSort, "labelSort");
            this.labelSort.Name = "labelSort";
            // 
            // checkBoxPromptForFileName
            // 
            resources.ApplyResources(this.checkBoxPromptForFileName, "checkBoxPromptForFileName");
            this.checkBoxPromptForFileName.Name = "checkBoxPromptForFileName";
            // 
            // panelGraphic
            // 
            this.panelGraphic.BackColor = System.Drawing.Color.White;
            this.panelGraphic.Controls.Add(this.pictureBoxGraphic);
            this.panelGraphic.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.panelGraphic, "panelGraphic");
            this.panelGraphic.Name = "panelGraphic";
            this.panelGraphic.Click += new System.EventHandler(this.panelGraphic_Click);
            // 
            // pictureBoxGraphic
            // 
            resources.ApplyResources(this.pictureBoxGraphic, "pictureBoxGraphic");
            this.pictureBoxGraphic.Name = "pictureBoxGraphic";
            this.pictureBoxGraphic.TabStop = false;
            // 
            // checkBoxViewResultsInPDFReader
            // 
            resources.ApplyResources(this.checkBoxViewResultsInPDFReader, "checkBoxViewResultsInPDFReader");
            this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
            // 
            // checkBoxDeleteTemporaryPostscriptFiles
            // 
            resources.ApplyResources(this.checkBoxDeleteTemporaryPostscriptFiles, "checkBoxDeleteTemporaryPostscriptFiles");
            this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
            // 
            // groupBoxPlotQuality
            // 
            this.groupBoxPlotQuality.Controls.Add(this.checkBoxLineMerge);
            this.groupBoxPlotQuality.Controls.Add(this.buttonAdvanced);
            this.groupBoxPlotQuality.Controls.Add(this.comboBoxRasterImageQuality);
            this.groupBoxPlotQuality.Controls.Add(this.labeldpi);
            this.groupBoxPlotQuality.Controls.Add(this.labelImage);
            resources.ApplyResources(this.groupBoxPlotQuality, "groupBoxPlotQuality");
            this.groupBoxPlotQuality.Name = "groupBoxPlotQuality";
            this.groupBoxPlotQuality.TabStop = false;
            // 
            // checkBoxLineMerge
            // 
            resources.ApplyResources(this.checkBoxLineMerge, "checkBoxLineMerge");
            this.checkBoxLineMerge.Name = "checkBoxLineMerge";
            // 
            // buttonAdvanced
            // 
            resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // comboBoxRasterImageQuality
            // 
            this.comboBoxRasterImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRasterImageQuality.Items.AddRange(new object[] {
            "comboBoxRasterImageQuality.Items",
            "comboBoxRasterImageQuality.Items1",
            "comboBoxRasterImageQuality.Items2",
            "comboBoxRasterImageQuality.Items3",
            "comboBoxRasterImageQuality.Items4",
            "comboBoxRasterImageQuality.Items5",
            "comboBoxRasterImageQuality.Items6"});
            resources.ApplyResources(this.comboBoxRasterImageQuality, "comboBoxRasterImageQuality");
            this.comboBoxRasterImageQuality.Name = "comboBoxRasterImageQuality";
            // 
            // labeldpi
            // 
            resources.ApplyResources(this.labeldpi, "labeldpi");
            this.labeldpi.Name = "labeldpi";
            // 
            // labelImage
            // 
            resources.ApplyResources(this.labelImage, "labelImage");
            this.labelImage.Name = "labelImage";
            // 
            // OutlookConversionSettingsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxPlotQuality);
            this.Controls.Add(this.panelGraphic);
            this.Controls.Add(this.groupBoxGeneral);
            this.Name = "OutlookConversionSettingsTab";
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxGeneral.PerformLayout();
            this.panelGraphic.ResumeLayout(false);
            this.panelGraphic.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxGraphic)).EndInit();
            this.groupBoxPlotQuality.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
