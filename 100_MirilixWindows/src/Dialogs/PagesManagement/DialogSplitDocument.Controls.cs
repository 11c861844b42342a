/*
 * Builds the split dialog's controls: InitializeComponent creates each control, applies localized
 * layout and text from the form resources, groups them into the split, page-range and output
 * boxes, and connects their events to handlers in the dialog logic; Dispose releases the component
 * container.
 */
using Mirilix.Framework.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public partial class DialogSplitDocument
    {
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBoxSplitBy;
        private GroupBox groupBoxPageRange;
        private NumericUpDown numericUpDownMaximumLimit;
        private GroupBox groupBoxOuput;
        private TextBox textBoxLabel;
        private Label labelNote;
        private Label labelLabel;
        private ComboBox comboBoxFileName;
        private Label labelFileName;
        private Button buttonFolder;
        private TextBox textBoxFolderPath;
        private Label labelFolder;
        private Label labelMaximumLimit;
        private Label labelType;
        private ComboBox comboBoxSplitType;
        private LinkLabel linkLabelPageRange;
        private CheckBox checkBoxCreateSubfolder;
        private CheckBox checkBoxUpdateHyperLinksRelativePath;
        private CheckBox checkBoxExcludeLayersWithoutMarkup;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended while controls are added, and BeginInit/EndInit lets the numeric
        /// box take its Minimum and Value together.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSplitDocument));
            this.groupBoxSplitBy = new System.Windows.Forms.GroupBox();
            this.checkBoxExcludeLayersWithoutMarkup = new System.Windows.Forms.CheckBox();
            this.numericUpDownMaximumLimit = new System.Windows.Forms.NumericUpDown();
            this.labelMaximumLimit = new System.Windows.Forms.Label();
            this.labelType = new System.Windows.Forms.Label();
            this.comboBoxSplitType = new System.Windows.Forms.ComboBox();
            this.checkBoxUpdateHyperLinksRelativePath = new System.Windows.Forms.CheckBox();
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.linkLabelPageRange = new System.Windows.Forms.LinkLabel();
            this.groupBoxOuput = new System.Windows.Forms.GroupBox();
            this.checkBoxCreateSubfolder = new System.Windows.Forms.CheckBox();
            this.textBoxLabel = new System.Windows.Forms.TextBox();
            this.labelNote = new System.Windows.Forms.Label();
            this.labelLabel = new System.Windows.Forms.Label();
            this.comboBoxFileName = new System.Windows.Forms.ComboBox();
            this.labelFileName = new System.Windows.Forms.Label();
            this.buttonFolder = new System.Windows.Forms.Button();
            this.textBoxFolderPath = new System.Windows.Forms.TextBox();
            this.labelFolder = new System.Windows.Forms.Label();
            this.groupBoxSplitBy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumLimit)).BeginInit();
            this.groupBoxPageRange.SuspendLayout();
            this.groupBoxOuput.SuspendLayout();
            this.SuspendLayout();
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
            this.buttonOK.Click += new System.EventHandler(this.OnOK);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxSplitBy
            // 
            this.groupBoxSplitBy.Controls.Add(this.checkBoxExcludeLayersWithoutMarkup);
            this.groupBoxSplitBy.Controls.Add(this.numericUpDownMaximumLimit);
            this.groupBoxSplitBy.Controls.Add(this.labelMaximumLimit);
            this.groupBoxSplitBy.Controls.Add(this.labelType);
            this.groupBoxSplitBy.Controls.Add(this.comboBoxSplitType);
            this.groupBoxSplitBy.Controls.Add(this.checkBoxUpdateHyperLinksRelativePath);
            resources.ApplyResources(this.groupBoxSplitBy, "groupBoxSplitBy");
            this.groupBoxSplitBy.Name = "groupBoxSplitBy";
            this.groupBoxSplitBy.TabStop = false;
            // 
            // checkBoxExcludeLayersWithoutMarkup
            // 
            this.checkBoxExcludeLayersWithoutMarkup.AutoEllipsis = true;
            resources.ApplyResources(this.checkBoxExcludeLayersWithoutMarkup, "checkBoxExcludeLayersWithoutMarkup");
            this.checkBoxExcludeLayersWithoutMarkup.Name = "checkBoxExcludeLayersWithoutMarkup";
            this.checkBoxExcludeLayersWithoutMarkup.UseVisualStyleBackColor = true;
            this.checkBoxExcludeLayersWithoutMarkup.CheckedChanged += new System.EventHandler(this.OnCheckBoxExcludeLayersWithoutMarkup);
            // 
            // numericUpDownMaximumLimit
            // 
            resources.ApplyResources(this.numericUpDownMaximumLimit, "numericUpDownMaximumLimit");
            this.numericUpDownMaximumLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMaximumLimit.Name = "numericUpDownMaximumLimit";
            this.numericUpDownMaximumLimit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMaximumLimit.ValueChanged += new System.EventHandler(this.OnNumericUpDownMaximumLimitValueChanged);
            // 
            // labelMaximumLimit
            // 
            resources.ApplyResources(this.labelMaximumLimit, "labelMaximumLimit");
            this.labelMaximumLimit.Name = "labelMaximumLimit";
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.labelType.Name = "labelType";
            // 
            // comboBoxSplitType
            // 
            this.comboBoxSplitType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSplitType.FormattingEnabled = true;
            this.comboBoxSplitType.Items.AddRange(new object[] {
            resources.GetString("comboBoxSplitType.Items"),
            resources.GetString("comboBoxSplitType.Items1"),
            resources.GetString("comboBoxSplitType.Items2")});
            resources.ApplyResources(this.comboBoxSplitType, "comboBoxSplitType");
            this.comboBoxSplitType.Name = "comboBoxSplitType";
            this.comboBoxSplitType.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSplitTypeSelectedIndexChanged);
            // 
            // checkBoxUpdateHyperLinksRelativePath
            // 
            this.checkBoxUpdateHyperLinksRelativePath.AutoEllipsis = true;
            this.checkBoxUpdateHyperLinksRelativePath.Checked = true;
            this.checkBoxUpdateHyperLinksRelativePath.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxUpdateHyperLinksRelativePath, "checkBoxUpdateHyperLinksRelativePath");
            this.checkBoxUpdateHyperLinksRelativePath.Name = "checkBoxUpdateHyperLinksRelativePath";
            this.checkBoxUpdateHyperLinksRelativePath.UseVisualStyleBackColor = true;
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Controls.Add(this.linkLabelPageRange);
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            // 
            // linkLabelPageRange
            // 
            resources.ApplyResources(this.linkLabelPageRange, "linkLabelPageRange");
            this.linkLabelPageRange.Name = "linkLabelPageRange";
            this.linkLabelPageRange.TabStop = true;
            this.linkLabelPageRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelPageRangeLinkClicked);
            // 
            // groupBoxOuput
            // 
            this.groupBoxOuput.Controls.Add(this.checkBoxCreateSubfolder);
            this.groupBoxOuput.Controls.Add(this.textBoxLabel);
            this.groupBoxOuput.Controls.Add(this.labelNote);
            this.groupBoxOuput.Controls.Add(this.labelLabel);
            this.groupBoxOuput.Controls.Add(this.comboBoxFileName);
            this.groupBoxOuput.Controls.Add(this.labelFileName);
            this.groupBoxOuput.Controls.Add(this.buttonFolder);
            this.groupBoxOuput.Controls.Add(this.textBoxFolderPath);
            this.groupBoxOuput.Controls.Add(this.labelFolder);
            resources.ApplyResources(this.groupBoxOuput, "groupBoxOuput");
            this.groupBoxOuput.Name = "groupBoxOuput";
            this.groupBoxOuput.TabStop = false;
            // 
            // checkBoxCreateSubfolder
            // 
            this.checkBoxCreateSubfolder.AutoEllipsis = true;
            resources.ApplyResources(this.checkBoxCreateSubfolder, "checkBoxCreateSubfolder");
            this.checkBoxCreateSubfolder.Name = "checkBoxCreateSubfolder";
            this.checkBoxCreateSubfolder.UseVisualStyleBackColor = true;
            // 
            // textBoxLabel
            // 
            resources.ApplyResources(this.textBoxLabel, "textBoxLabel");
            this.textBoxLabel.Name = "textBoxLabel";
            this.textBoxLabel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextBoxLabelKeyPress);
            // 
            // labelNote
            // 
            resources.ApplyResources(this.labelNote, "labelNote");
            this.labelNote.Name = "labelNote";
            // 
            // labelLabel
            // 
            resources.ApplyResources(this.labelLabel, "labelLabel");
            this.labelLabel.Name = "labelLabel";
            // 
            // comboBoxFileName
            // 
            resources.ApplyResources(this.comboBoxFileName, "comboBoxFileName");
            this.comboBoxFileName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFileName.FormattingEnabled = true;
            this.comboBoxFileName.Items.AddRange(new object[] {
            resources.GetString("comboBoxFileName.Items"),
            resources.GetString("comboBoxFileName.Items1"),
            resources.GetString("comboBoxFileName.Items2")});
            this.comboBoxFileName.Name = "comboBoxFileName";
            this.comboBoxFileName.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxFileNameSelectedIndexChanged);
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Name = "labelFileName";
            // 
            // buttonFolder
            // 
            resources.ApplyResources(this.buttonFolder, "buttonFolder");
            this.buttonFolder.Name = "buttonFolder";
            this.buttonFolder.UseVisualStyleBackColor = true;
            this.buttonFolder.Click += new System.EventHandler(this.OnButtonFolderClick);
            // 
            // textBoxFolderPath
            // 
            resources.ApplyResources(this.textBoxFolderPath, "textBoxFolderPath");
            this.textBoxFolderPath.Name = "textBoxFolderPath";
            this.textBoxFolderPath.ReadOnly = true;
            // 
            // labelFolder
            // 
            resources.ApplyResources(this.labelFolder, "labelFolder");
            this.labelFolder.Name = "labelFolder";
            // 
            // DialogSplitDocument
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxSplitBy);
            this.Controls.Add(this.groupBoxOuput);
            this.Controls.Add(this.groupBoxPageRange);
            this.Name = "DialogSplitDocument";
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.groupBoxOuput, 0);
            this.Controls.SetChildIndex(this.groupBoxSplitBy, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.comboBoxPages, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.labelPages, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxSplitBy.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumLimit)).EndInit();
            this.groupBoxPageRange.ResumeLayout(false);
            this.groupBoxPageRange.PerformLayout();
            this.groupBoxOuput.ResumeLayout(false);
            this.groupBoxOuput.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
