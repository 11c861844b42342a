using System;
using System.Windows.Forms;
using System.Drawing;
using static Mirilix.Utilities.GUI.Support.ColorUtil;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    public partial class AnnotationMeasureCountPropertyPanel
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			this.labelScale = new System.Windows.Forms.Label();
			this.panelStyle = new System.Windows.Forms.Panel();
			this.toolStripStyle = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
			this.toolStripButtonCheckmark = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonTriangle = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSquare = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonCircle = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonDiamond = new System.Windows.Forms.ToolStripButton();
			this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
			this.panelMain.SuspendLayout();
			this.collapsePanelGeneral.SuspendLayout();
			this.collapsePanelAppearance.SuspendLayout();
			this.collapsePanelOptions.SuspendLayout();
			this.collapsePanelLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
			this.panelGeneralLower.SuspendLayout();
			this.panelStyle.SuspendLayout();
			this.toolStripStyle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
			this.SuspendLayout();
			// 
			// numericUpDownThickness
			// 
			this.numericUpDownThickness.Location = new System.Drawing.Point(285, 59);
			this.numericUpDownThickness.Visible = false;
			// 
			// labelThickness
			// 
			this.labelThickness.Location = new System.Drawing.Point(190, 59);
			this.labelThickness.Visible = false;
			// 
			// numericUpDownOpacity
			// 
			this.numericUpDownOpacity.Location = new System.Drawing.Point(99, 59);
			// 
			// labelOpacity
			// 
			this.labelOpacity.Location = new System.Drawing.Point(3, 58);
			// 
			// buttonFillColor
			// 
			this.buttonFillColor.Location = new System.Drawing.Point(286, 30);
			this.buttonFillColor.Visible = false;
			// 
			// labelFillColor
			// 
			this.labelFillColor.Location = new System.Drawing.Point(199, 30);
			this.labelFillColor.Visible = false;
			// 
			// comboBoxStyle
			// 
			this.comboBoxStyle.Location = new System.Drawing.Point(285, 87);
			this.comboBoxStyle.Visible = false;
			// 
			// labelStyle
			// 
			this.labelStyle.Location = new System.Drawing.Point(3, 94);
			// 
			// collapsePanelAppearance
			// 
			this.collapsePanelAppearance.Controls.Add(this.panelStyle);
			this.collapsePanelAppearance.Controls.Add(this.numericUpDownScale);
			this.collapsePanelAppearance.Controls.Add(this.labelScale);
			this.collapsePanelAppearance.Size = new System.Drawing.Size(360, 166);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelScale, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownScale, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.panelStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
			this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
			// 
			// collapsePanelOptions
			// 
			this.collapsePanelOptions.Location = new System.Drawing.Point(0, 617);
			// 
			// collapsePanelLayout
			// 
			this.collapsePanelLayout.Location = new System.Drawing.Point(0, 418);
			this.collapsePanelLayout.Visible = false;
			// 
			// labelScale
			// 
			this.labelScale.Location = new System.Drawing.Point(3, 127);
			this.labelScale.Name = "labelScale";
			this.labelScale.Size = new System.Drawing.Size(90, 23);
			this.labelScale.TabIndex = 10;
			this.labelScale.Text = "Scale:";
			this.labelScale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panelStyle
			// 
			this.panelStyle.Controls.Add(this.toolStripStyle);
			this.panelStyle.Location = new System.Drawing.Point(98, 94);
			this.panelStyle.Name = "panelStyle";
			this.panelStyle.Size = new System.Drawing.Size(166, 34);
			this.panelStyle.TabIndex = 11;
			// 
			// toolStripStyle
			// 
			this.toolStripStyle.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStripStyle.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripStyle.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStripStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonCheckmark,
            this.toolStripButtonTriangle,
            this.toolStripButtonSquare,
            this.toolStripButtonCircle,
            this.toolStripButtonDiamond});
			this.toolStripStyle.Location = new System.Drawing.Point(0, 0);
			this.toolStripStyle.Name = "toolStripStyle";
			this.toolStripStyle.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStripStyle.Size = new System.Drawing.Size(123, 27);
			this.toolStripStyle.TabIndex = 0;
			this.toolStripStyle.Text = "toolStripStyle";
			// 
			// toolStripButtonCheckmark
			// 
			this.toolStripButtonCheckmark.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonCheckmark.Image = global::Mirilix.Redline.Properties.Resources.countStyleCheckmark;
			this.toolStripButtonCheckmark.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonCheckmark.Name = "toolStripButtonCheckmark";
			this.toolStripButtonCheckmark.Size = new System.Drawing.Size(24, 24);
			this.toolStripButtonCheckmark.Text = "Checkmark";
			this.toolStripButtonCheckmark.Click += new System.EventHandler(this.toolStripButtonCheckmark_Click);
			// 
			// toolStripButtonTriangle
			// 
			this.toolStripButtonTriangle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonTriangle.Image = global::Mirilix.Redline.Properties.Resources.countStyleTriangle;
			this.toolStripButtonTriangle.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonTriangle.Name = "toolStripButtonTriangle";
			this.toolStripButtonTriangle.Size = new System.Drawing.Size(24, 24);
			this.toolStripButtonTriangle.Text = "Triangle";
			this.toolStripButtonTriangle.Click += new System.EventHandler(this.toolStripButtonTriangle_Click);
			// 
			// toolStripButtonSquare
			// 
			this.toolStripButtonSquare.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonSquare.Image = global::Mirilix.Redline.Properties.Resources.countStyleSquare;
			this.toolStripButtonSquare.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonSquare.Name = "toolStripButtonSquare";
			this.toolStripButtonSquare.Size = new System.Drawing.Size(24, 24);
			this.toolStripButtonSquare.Text = "Square";
			this.toolStripButtonSquare.Click += new System.EventHandler(this.toolStripButtonSquare_Click);
			// 
			// toolStripButtonCircle
			// 
			this.toolStripButtonCircle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonCircle.Image = global::Mirilix.Redline.Properties.Resources.countStyleCircle;
			this.toolStripButtonCircle.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonCircle.Name = "toolStripButtonCircle";
			this.toolStripButtonCircle.Size = new System.Drawing.Size(24, 24);
			this.toolStripButtonCircle.Text = "Circle";
			this.toolStripButtonCircle.Click += new System.EventHandler(this.toolStripButtonCircle_Click);
			// 
			// toolStripButtonDiamond
			// 
			this.toolStripButtonDiamond.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonDiamond.Image = global::Mirilix.Redline.Properties.Resources.countStyleDiamond;
			this.toolStripButtonDiamond.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonDiamond.Name = "toolStripButtonDiamond";
			this.toolStripButtonDiamond.Size = new System.Drawing.Size(24, 24);
			this.toolStripButtonDiamond.Text = "Diamond";
			this.toolStripButtonDiamond.Click += new System.EventHandler(this.toolStripButtonDiamond_Click);
			// 
			// numericUpDownScale
			// 
			this.numericUpDownScale.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownScale.Location = new System.Drawing.Point(98, 128);
			this.numericUpDownScale.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.numericUpDownScale.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDownScale.Name = "numericUpDownScale";
			this.numericUpDownScale.Size = new System.Drawing.Size(112, 22);
			this.numericUpDownScale.TabIndex = 12;
			this.numericUpDownScale.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numericUpDownScale.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
			this.numericUpDownScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.numericUpDownScale.ValueChanged += new System.EventHandler(this.numericUpDownScale_ValueChanged);
			// 
			// AnnotationMeasureCountPropertyPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.Name = "AnnotationMeasureCountPropertyPanel";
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
			this.panelStyle.ResumeLayout(false);
			this.panelStyle.PerformLayout();
			this.toolStripStyle.ResumeLayout(false);
			this.toolStripStyle.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion

		private Label labelScale;
		private Panel panelStyle;
		private NumericUpDown numericUpDownScale;
		private MirilixToolStrip toolStripStyle;
		private ToolStripButton toolStripButtonCheckmark;
		private ToolStripButton toolStripButtonTriangle;
		private ToolStripButton toolStripButtonSquare;
		private ToolStripButton toolStripButtonCircle;
		private ToolStripButton toolStripButtonDiamond;
    }
}
