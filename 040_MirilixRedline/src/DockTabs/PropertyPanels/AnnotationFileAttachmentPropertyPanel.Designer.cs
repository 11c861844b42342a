using System;
using System.Windows.Forms;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    partial class AnnotationFileAttachmentPropertyPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationFileAttachmentPropertyPanel));
            this.labelIcon = new System.Windows.Forms.Label();
            this.listBoxIcon = new System.Windows.Forms.ListBox();
            this.checkBoxShowFilename = new System.Windows.Forms.CheckBox();
            this.buttonExtract = new System.Windows.Forms.Button();
            this.labelSizeValue = new System.Windows.Forms.Label();
            this.labelDateFileAttachment = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.textBoxFilename = new System.Windows.Forms.TextBox();
            this.labelSize = new System.Windows.Forms.Label();
            this.labelModifiedFileAttachment = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelFilename = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            this.panelMain.SuspendLayout();
            this.collapsePanelGeneral.SuspendLayout();
            this.collapsePanelAppearance.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.collapsePanelLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            this.panelGeneralLower.SuspendLayout();
            this.SuspendLayout();
            // 
            // numericUpDownThickness
            // 
            resources.ApplyResources(this.numericUpDownThickness, "numericUpDownThickness");
            // 
            // labelThickness
            // 
            resources.ApplyResources(this.labelThickness, "labelThickness");
            // 
            // numericUpDownOpacity
            // 
            resources.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
            // 
            // labelOpacity
            // 
            resources.ApplyResources(this.labelOpacity, "labelOpacity");
            // 
            // buttonFillColor
            // 
            resources.ApplyResources(this.buttonFillColor, "buttonFillColor");
            // 
            // labelFillColor
            // 
            resources.ApplyResources(this.labelFillColor, "labelFillColor");
            // 
            // comboBoxStyle
            // 
            resources.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
            // 
            // labelStyle
            // 
            resources.ApplyResources(this.labelStyle, "labelStyle");
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            // 
            // collapsePanelAppearance
            // 
            this.collapsePanelAppearance.Controls.Add(this.buttonExtract);
            this.collapsePanelAppearance.Controls.Add(this.labelSizeValue);
            this.collapsePanelAppearance.Controls.Add(this.labelDateFileAttachment);
            this.collapsePanelAppearance.Controls.Add(this.checkBoxShowFilename);
            this.collapsePanelAppearance.Controls.Add(this.textBoxDescription);
            this.collapsePanelAppearance.Controls.Add(this.labelIcon);
            this.collapsePanelAppearance.Controls.Add(this.textBoxFilename);
            this.collapsePanelAppearance.Controls.Add(this.listBoxIcon);
            this.collapsePanelAppearance.Controls.Add(this.labelSize);
            this.collapsePanelAppearance.Controls.Add(this.labelModifiedFileAttachment);
            this.collapsePanelAppearance.Controls.Add(this.labelDescription);
            this.collapsePanelAppearance.Controls.Add(this.labelFilename);
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFilename, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelDescription, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelModifiedFileAttachment, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelSize, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.listBoxIcon, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.textBoxFilename, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelIcon, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.textBoxDescription, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.checkBoxShowFilename, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelDateFileAttachment, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelSizeValue, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonExtract, 0);
            // 
            // collapsePanelOptions
            // 
            resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
            // 
            // collapsePanelLayout
            // 
            resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
            // 
            // labelRotation
            // 
            resources.ApplyResources(this.labelRotation, "labelRotation");
            // 
            // labelHeight
            // 
            resources.ApplyResources(this.labelHeight, "labelHeight");
            // 
            // labelWidth
            // 
            resources.ApplyResources(this.labelWidth, "labelWidth");
            // 
            // numericUpDownRotation
            // 
            resources.ApplyResources(this.numericUpDownRotation, "numericUpDownRotation");
            // 
            // textBoxHeight
            // 
            resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
            // 
            // textBoxWidth
            // 
            resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
            // 
            // labelLayoutHeightUnits
            // 
            resources.ApplyResources(this.labelLayoutHeightUnits, "labelLayoutHeightUnits");
            // 
            // labelLayoutWidthUnits
            // 
            resources.ApplyResources(this.labelLayoutWidthUnits, "labelLayoutWidthUnits");
            // 
            // labelIcon
            // 
            resources.ApplyResources(this.labelIcon, "labelIcon");
            this.labelIcon.Name = "labelIcon";
            // 
            // listBoxIcon
            // 
            resources.ApplyResources(this.listBoxIcon, "listBoxIcon");
            this.listBoxIcon.FormattingEnabled = true;
            this.listBoxIcon.Items.AddRange(new object[] {
            resources.GetString("listBoxIcon.Items"),
            resources.GetString("listBoxIcon.Items1"),
            resources.GetString("listBoxIcon.Items2"),
            resources.GetString("listBoxIcon.Items3"),
            resources.GetString("listBoxIcon.Items4")});
            this.listBoxIcon.Name = "listBoxIcon";
            this.listBoxIcon.SelectedIndexChanged += new System.EventHandler(listBoxIcon_SelectedIndexChanged);
            // 
            // checkBoxShowFilename
            // 
            resources.ApplyResources(this.checkBoxShowFilename, "checkBoxShowFilename");
            this.checkBoxShowFilename.Name = "checkBoxShowFilename";
            this.checkBoxShowFilename.UseVisualStyleBackColor = true;
            this.checkBoxShowFilename.CheckedChanged += new System.EventHandler(checkBoxShowFilename_CheckedChanged);
            // 
            // buttonExtract
            // 
            resources.ApplyResources(this.buttonExtract, "buttonExtract");
            this.buttonExtract.Name = "buttonExtract";
            this.buttonExtract.UseVisualStyleBackColor = true;
            this.buttonExtract.Click += new System.EventHandler(buttonExtract_Click);
            // 
            // labelSizeValue
            // 
            resources.ApplyResources(this.labelSizeValue, "labelSizeValue");
            this.labelSizeValue.AutoEllipsis = true;
            this.labelSizeValue.Name = "labelSizeValue";
            // 
            // labelDateFileAttachment
            // 
            resources.ApplyResources(this.labelDateFileAttachment, "labelDateFileAttachment");
            this.labelDateFileAttachment.AutoEllipsis = true;
            this.labelDateFileAttachment.Name = "labelDateFileAttachment";
            // 
            // textBoxDescription
            // 
            resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
            this.textBoxDescription.Name = "textBoxDescription";
            // 
            // textBoxFilename
            // 
            resources.ApplyResources(this.textBoxFilename, "textBoxFilename");
            this.textBoxFilename.Name = "textBoxFilename";
            // 
            // labelSize
            // 
            resources.ApplyResources(this.labelSize, "labelSize");
            this.labelSize.Name = "labelSize";
            // 
            // labelModifiedFileAttachment
            // 
            resources.ApplyResources(this.labelModifiedFileAttachment, "labelModifiedFileAttachment");
            this.labelModifiedFileAttachment.Name = "labelModifiedFileAttachment";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // labelFilename
            // 
            resources.ApplyResources(this.labelFilename, "labelFilename");
            this.labelFilename.Name = "labelFilename";
            // 
            // AnnotationFileAttachmentPropertyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AnnotationFileAttachmentPropertyPanel";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.collapsePanelGeneral.ResumeLayout(false);
            this.collapsePanelGeneral.PerformLayout();
            this.collapsePanelAppearance.ResumeLayout(false);
            this.collapsePanelAppearance.PerformLayout();
            this.collapsePanelOptions.ResumeLayout(false);
            this.collapsePanelLayout.ResumeLayout(false);
            this.collapsePanelLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            this.panelGeneralLower.ResumeLayout(false);
            this.panelGeneralLower.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label labelIcon;
        private System.Windows.Forms.ListBox listBoxIcon;
        private System.Windows.Forms.CheckBox checkBoxShowFilename;
        private System.Windows.Forms.Button buttonExtract;
        private System.Windows.Forms.Label labelSizeValue;
        private System.Windows.Forms.Label labelDateFileAttachment;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.TextBox textBoxFilename;
        private System.Windows.Forms.Label labelSize;
        private System.Windows.Forms.Label labelModifiedFileAttachment;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelFilename;
    }
}
