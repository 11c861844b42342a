namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    partial class AnnotationNotePropertyPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListBox listBoxIcon;
        private System.Windows.Forms.Label labelIcon;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationNotePropertyPanel));
            this.listBoxIcon = new System.Windows.Forms.ListBox();
            this.labelIcon = new System.Windows.Forms.Label();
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
            this.collapsePanelAppearance.Controls.Add(this.labelIcon);
            this.collapsePanelAppearance.Controls.Add(this.listBoxIcon);
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.listBoxIcon, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelIcon, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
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
            // listBoxIcon
            // 
            resources.ApplyResources(this.listBoxIcon, "listBoxIcon");
            this.listBoxIcon.FormattingEnabled = true;
            this.listBoxIcon.Items.AddRange(new object[] {
            resources.GetString("listBoxIcon.Items"),
            resources.GetString("listBoxIcon.Items1"),
            resources.GetString("listBoxIcon.Items2"),
            resources.GetString("listBoxIcon.Items3"),
            resources.GetString("listBoxIcon.Items4"),
            resources.GetString("listBoxIcon.Items5"),
            resources.GetString("listBoxIcon.Items6")});
            this.listBoxIcon.Name = "listBoxIcon";
            this.listBoxIcon.SelectedIndexChanged += new System.EventHandler(this.listBoxIcon_SelectedIndexChanged);
            // 
            // labelIcon
            // 
            resources.ApplyResources(this.labelIcon, "labelIcon");
            this.labelIcon.Name = "labelIcon";
            // 
            // AnnotationNotePropertyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AnnotationNotePropertyPanel";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.collapsePanelGeneral.ResumeLayout(false);
            this.collapsePanelGeneral.PerformLayout();
            this.collapsePanelAppearance.ResumeLayout(false);
            this.collapsePanelOptions.ResumeLayout(false);
            this.collapsePanelLayout.ResumeLayout(false);
            this.collapsePanelLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            this.panelGeneralLower.ResumeLayout(false);
            this.panelGeneralLower.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
