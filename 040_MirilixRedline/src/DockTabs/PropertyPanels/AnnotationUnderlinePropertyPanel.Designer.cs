namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    partial class AnnotationUnderlinePropertyPanel
    {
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationUnderlinePropertyPanel));
			this.comboBoxUnderlineStyle = new System.Windows.Forms.ComboBox();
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
			// buttonAddToMyTools
			// 
			resources.ApplyResources(this.buttonAddToMyTools, "buttonAddToMyTools");
			// 
			// buttonSetAsDefault
			// 
			resources.ApplyResources(this.buttonSetAsDefault, "buttonSetAsDefault");
			// 
			// collapsePanelAppearance
			// 
			this.collapsePanelAppearance.Controls.Add(this.comboBoxUnderlineStyle);
			resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxUnderlineStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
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
			// comboBoxUnderlineStyle
			// 
			this.comboBoxUnderlineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxUnderlineStyle.FormattingEnabled = true;
			this.comboBoxUnderlineStyle.Items.AddRange(new object[] {
            resources.GetString("comboBoxUnderlineStyle.Items"),
            resources.GetString("comboBoxUnderlineStyle.Items1")});
			resources.ApplyResources(this.comboBoxUnderlineStyle, "comboBoxUnderlineStyle");
			this.comboBoxUnderlineStyle.Name = "comboBoxUnderlineStyle";
			this.comboBoxUnderlineStyle.SelectedIndexChanged += new System.EventHandler(this.Style_IndexChanged);
			// 
			// AnnotationUnderlinePropertyPanel
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "AnnotationUnderlinePropertyPanel";
			PanelCaption = "Underline Properties";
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
