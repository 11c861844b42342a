using System.Windows.Forms;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Core.Utilities.UI.DropDown;
using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI;
using static Mirilix.Utilities.GUI.Support.ColorUtil;
using static Mirilix.Utilities.GUI.Support.FormsUtil;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    public partial class AnnotationShapePropertyPanel
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationShapePropertyPanel));
            this.panelStyleHolder = new System.Windows.Forms.Panel();
            this.toolStripFontStyle = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
            this.toolStripButtonFontBold = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontItalic = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontUnderline = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontStrikeThrough = new System.Windows.Forms.ToolStripButton();
            this.buttonTextColor = new System.Windows.Forms.Button();
            this.labelTextColor = new System.Windows.Forms.Label();
            this.labelFontStyle = new System.Windows.Forms.Label();
            this.checkBoxCaption = new System.Windows.Forms.CheckBox();
            this.labelHatch = new System.Windows.Forms.Label();
            this.comboBoxHatch = new Mirilix.Utilities.GUI.ComboBoxTallItems();
            this.buttonHatchColor = new System.Windows.Forms.Button();
            this.numericUpDownFillOpacity = new System.Windows.Forms.NumericUpDown();
            this.labelFillOpacity = new System.Windows.Forms.Label();
            this.numericUpDownHatchScale = new System.Windows.Forms.NumericUpDown();
            this.labelHatchScale = new System.Windows.Forms.Label();
            this.checkBoxShowAllMeasurements = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            this.panelMain.SuspendLayout();
            this.collapsePanelGeneral.SuspendLayout();
            this.collapsePanelAppearance.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.collapsePanelLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            this.panelGeneralLower.SuspendLayout();
            this.panelStyleHolder.SuspendLayout();
            this.toolStripFontStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFillOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHatchScale)).BeginInit();
            this.SuspendLayout();
            // 
            // labelFont
            // 
            resources.ApplyResources(this.labelFont, "labelFont");
            // 
            // labelFontSize
            // 
            resources.ApplyResources(this.labelFontSize, "labelFontSize");
            // 
            // comboBoxFont
            // 
            resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
            // 
            // comboBoxFontSize
            // 
            resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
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
            this.collapsePanelAppearance.Controls.Add(this.checkBoxShowAllMeasurements);
            this.collapsePanelAppearance.Controls.Add(this.labelHatchScale);
            this.collapsePanelAppearance.Controls.Add(this.numericUpDownHatchScale);
            this.collapsePanelAppearance.Controls.Add(this.labelFillOpacity);
            this.collapsePanelAppearance.Controls.Add(this.numericUpDownFillOpacity);
            this.collapsePanelAppearance.Controls.Add(this.buttonHatchColor);
            this.collapsePanelAppearance.Controls.Add(this.comboBoxHatch);
            this.collapsePanelAppearance.Controls.Add(this.labelHatch);
            this.collapsePanelAppearance.Controls.Add(this.checkBoxCaption);
            this.collapsePanelAppearance.Controls.Add(this.panelStyleHolder);
            this.collapsePanelAppearance.Controls.Add(this.buttonTextColor);
            this.collapsePanelAppearance.Controls.Add(this.labelTextColor);
            this.collapsePanelAppearance.Controls.Add(this.labelFontStyle);
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFontSize, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxFontSize, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxFont, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFont, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFontStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelTextColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonTextColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.panelStyleHolder, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.checkBoxCaption, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelHatch, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxHatch, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonHatchColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownFillOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownHatchScale, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelHatchScale, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.checkBoxShowAllMeasurements, 0);
            // 
            // collapsePanelOptions
            // 
            resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
            // 
            // collapsePanelLayout
            // 
            resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
            // 
            // panelStyleHolder
            // 
            this.panelStyleHolder.Controls.Add(this.toolStripFontStyle);
            resources.ApplyResources(this.panelStyleHolder, "panelStyleHolder");
            this.panelStyleHolder.Name = "panelStyleHolder";
            // 
            // toolStripFontStyle
            // 
            resources.ApplyResources(this.toolStripFontStyle, "toolStripFontStyle");
            this.toolStripFontStyle.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFontStyle.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripFontStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFontBold,
            this.toolStripButtonFontItalic,
            this.toolStripButtonFontUnderline,
            this.toolStripButtonFontStrikeThrough});
            this.toolStripFontStyle.Name = "toolStripFontStyle";
            this.toolStripFontStyle.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonFontBold
            // 
            this.toolStripButtonFontBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontBold.Image = global::Mirilix.Redline.Properties.Resources.FontBold;
            resources.ApplyResources(this.toolStripButtonFontBold, "toolStripButtonFontBold");
            this.toolStripButtonFontBold.Name = "toolStripButtonFontBold";
            this.toolStripButtonFontBold.Click += new System.EventHandler(this.toolStripButtonFontBold_Click);
            // 
            // toolStripButtonFontItalic
            // 
            this.toolStripButtonFontItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontItalic.Image = global::Mirilix.Redline.Properties.Resources.FontItalics;
            resources.ApplyResources(this.toolStripButtonFontItalic, "toolStripButtonFontItalic");
            this.toolStripButtonFontItalic.Name = "toolStripButtonFontItalic";
            this.toolStripButtonFontItalic.Click += new System.EventHandler(this.toolStripButtonFontItalic_Click);
            // 
            // toolStripButtonFontUnderline
            // 
            this.toolStripButtonFontUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontUnderline.Image = global::Mirilix.Redline.Properties.Resources.FontUnder;
            resources.ApplyResources(this.toolStripButtonFontUnderline, "toolStripButtonFontUnderline");
            this.toolStripButtonFontUnderline.Name = "toolStripButtonFontUnderline";
            this.toolStripButtonFontUnderline.Click += new System.EventHandler(this.toolStripButtonFontUnderline_Click);
            // 
            // toolStripButtonFontStrikeThrough
            // 
            this.toolStripButtonFontStrikeThrough.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontStrikeThrough.Image = global::Mirilix.Redline.Properties.Resources.FontStrike;
            resources.ApplyResources(this.toolStripButtonFontStrikeThrough, "toolStripButtonFontStrikeThrough");
            this.toolStripButtonFontStrikeThrough.Name = "toolStripButtonFontStrikeThrough";
            this.toolStripButtonFontStrikeThrough.Click += new System.EventHandler(this.toolStripButtonFontStrikeThrough_Click);
            // 
            // buttonTextColor
            // 
            resources.ApplyResources(this.buttonTextColor, "buttonTextColor");
            this.buttonTextColor.Name = "buttonTextColor";
            this.buttonTextColor.UseVisualStyleBackColor = true;
            // 
            // labelTextColor
            // 
            resources.ApplyResources(this.labelTextColor, "labelTextColor");
            this.labelTextColor.Name = "labelTextColor";
            // 
            // labelFontStyle
            // 
            resources.ApplyResources(this.labelFontStyle, "labelFontStyle");
            this.labelFontStyle.Name = "labelFontStyle";
            // 
            // checkBoxCaption
            // 
            resources.ApplyResources(this.checkBoxCaption, "checkBoxCaption");
            this.checkBoxCaption.Name = "checkBoxCaption";
            this.checkBoxCaption.UseVisualStyleBackColor = true;
            this.checkBoxCaption.CheckedChanged += new System.EventHandler(this.checkBoxCaption_CheckedChanged);
            // 
            // labelHatch
            // 
            resources.ApplyResources(this.labelHatch, "labelHatch");
            this.labelHatch.Name = "labelHatch";
            // 
            // comboBoxHatch
            // 
            resources.ApplyResources(this.comboBoxHatch, "comboBoxHatch");
            this.comboBoxHatch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHatch.FormattingEnabled = true;
            this.comboBoxHatch.ItemSizeFactor = 1;
            this.comboBoxHatch.Name = "comboBoxHatch";
            this.comboBoxHatch.SelectedIndexChanged += new System.EventHandler(this.comboBoxHatch_SelectedIndexChanged);
            // 
            // buttonHatchColor
            // 
            resources.ApplyResources(this.buttonHatchColor, "buttonHatchColor");
            this.buttonHatchColor.Name = "buttonHatchColor";
            this.buttonHatchColor.UseVisualStyleBackColor = true;
            // 
            // numericUpDownFillOpacity
            // 
            this.numericUpDownFillOpacity.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownFillOpacity, "numericUpDownFillOpacity");
            this.numericUpDownFillOpacity.Name = "numericUpDownFillOpacity";
            this.numericUpDownFillOpacity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownFillOpacity.ValueChanged += new System.EventHandler(this.numericUpDownFillOpacity_ValueChanged);
            // 
            // labelFillOpacity
            // 
            resources.ApplyResources(this.labelFillOpacity, "labelFillOpacity");
            this.labelFillOpacity.Name = "labelFillOpacity";
            // 
            // numericUpDownHatchScale
            // 
            this.numericUpDownHatchScale.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownHatchScale, "numericUpDownHatchScale");
            this.numericUpDownHatchScale.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownHatchScale.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownHatchScale.Name = "numericUpDownHatchScale";
            this.numericUpDownHatchScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDownHatchScale.ValueChanged += new System.EventHandler(this.numericUpDownHatchScale_ValueChanged);
            // 
            // labelHatchScale
            // 
            resources.ApplyResources(this.labelHatchScale, "labelHatchScale");
            this.labelHatchScale.Name = "labelHatchScale";
            // 
            // checkBoxShowAllMeasurements
            // 
            resources.ApplyResources(this.checkBoxShowAllMeasurements, "checkBoxShowAllMeasurements");
            this.checkBoxShowAllMeasurements.Name = "checkBoxShowAllMeasurements";
            this.checkBoxShowAllMeasurements.UseVisualStyleBackColor = true;
            this.checkBoxShowAllMeasurements.CheckedChanged += new System.EventHandler(this.checkBoxShowAllMeasurements_CheckedChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AnnotationShapePropertyPanel";
            this.Load += new System.EventHandler(this.AnnotationShapePropertyPanel_Load);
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
            this.panelStyleHolder.ResumeLayout(false);
            this.panelStyleHolder.PerformLayout();
            this.toolStripFontStyle.ResumeLayout(false);
            this.toolStripFontStyle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFillOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHatchScale)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
