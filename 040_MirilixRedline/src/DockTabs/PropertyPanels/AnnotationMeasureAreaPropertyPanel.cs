/*
 * Property panel for an area or volume measurement annotation that adds fill opacity, a caption
 * switch, text color and bold, italic, underline and strike-through buttons to the inherited text
 * panel. RefreshDisplay copies the annotation's values into the controls while m_bLoading is set,
 * and UpdateAnnotationData copies them back, converting opacities between fractions and
 * percentages. Each text-style button and the text color picker send their change to the rich-text
 * editor that EditTextManager reports as active. When no editor is active, they send it to
 * base.UpdateAnnotationRichText for the annotation instead. At each refresh the annotation's
 * Caption flag enables or disables every font and text-color control.
 */
namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using DradeZa.Annotations;
    using DradeZa.Fonts.RichText;
    using DradeZa.Fonts.Type1.Standard14;
    using Mirilix.Core.Localization;
    using Mirilix.Framework.Support.Annotations.RichText;
    using Mirilix.Utilities.GUI.DropDown;
    using Mirilix.Windows.Utilities.UI.DropDown;
    using Mirilix.Windows.Tabs.PropertyPanels;
    using static Mirilix.Utilities.GUI.Support.FormsUtil;
    using Redline = Mirilix.Framework.Redline;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using FontStyleEnu = DradeZa.Fonts.Type1.Standard14.Standard14.FontStyleEnu;

    public class AnnotationMeasureAreaPropertyPanel : AnnotationBaseTextPropertyPanel
    {
        private IContainer components;
        protected NumericUpDown numericUpDownFillOpacity;
        protected Label labelFillOpacity;
        private Panel panelStyleHolder;
        public ToolStrip toolStripFontStyle;
        public ToolStripButton toolStripButtonFontBold;
        public ToolStripButton toolStripButtonFontItalic;
        private ToolStripButton toolStripButtonFontUnderline;
        private ToolStripButton toolStripButtonFontStrikeThrough;
        private Button buttonTextColor;
        private Label labelTextColor;
        protected Label labelFontStyle;
        private CheckBox checkBoxCaption;

        public AnnotationMeasureAreaPropertyPanel()
        {
            this.InitializeComponent();
            // Set after InitializeComponent because that call creates the tool strip; assigning a
            // Renderer replaces the system rendering chosen by RenderMode in the designer code.
            this.toolStripFontStyle.Renderer = new NorraReltripRenderer();
            this.toolStripFontStyle.BackColor = SystemColors.Control;
            // Wires buttonTextColor to a color drop-down, and every pick from it arrives in
            // buttonTextColor_OnSelection.
            ColorDropDown.AttachButton(this.buttonTextColor, false, true, false, new ColorDropDownControl.ColorHandler(this.buttonTextColor_OnSelection));
        }

        /// <summary>
        /// With a rich-text editor active, the picked color goes to that editor and FocusJump is
        /// called on its container. With none active, the color is written into the annotation's
        /// rich text instead. Both paths convert the GDI color with ToBBColor.
        /// </summary>
        private void buttonTextColor_OnSelection(Color pColor)
        {
            RichTextEditor activeEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;
            if (activeEditor != null)
            {
                Redline.Core.EditTextManager.SetTextColor(pColor.ToBBColor());
                activeEditor.RichTextContainer.FocusJump();
            }
            else
            {
                base.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.TextColor, pColor.ToBBColor());
            }
        }

        /// <summary>
        /// Any caption toggle reaches UpdateAnnotation, including the one raised when
        /// RefreshDisplay sets Checked.
        /// </summary>
        private void checkBoxCaption_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateAnnotation();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Every BeginInit and SuspendLayout here is matched by EndInit and ResumeLayout at the
        /// end. The fill opacity starts at 100 and steps by 10. SetChildIndex(…, 0) brings each
        /// control to the front in turn, so the last one set ends frontmost. PanelCaption here is
        /// only a default that RefreshDisplay replaces for the two known measure intents.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mirilix.Redline.DockTabs.PropertyPanels.AnnotationMeasureAreaPropertyPanel));
            this.numericUpDownFillOpacity = new System.Windows.Forms.NumericUpDown();
            this.labelFillOpacity = new System.Windows.Forms.Label();
            this.panelStyleHolder = new System.Windows.Forms.Panel();
            this.toolStripFontStyle = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFontBold = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontItalic = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontUnderline = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontStrikeThrough = new System.Windows.Forms.ToolStripButton();
            this.buttonTextColor = new System.Windows.Forms.Button();
            this.labelTextColor = new System.Windows.Forms.Label();
            this.labelFontStyle = new System.Windows.Forms.Label();
            this.checkBoxCaption = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            this.panelMain.SuspendLayout();
            this.collapsePanelGeneral.SuspendLayout();
            this.collapsePanelAppearance.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.collapsePanelLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFillOpacity)).BeginInit();
            this.panelStyleHolder.SuspendLayout();
            this.toolStripFontStyle.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.labelFont, "labelFont");
            resources.ApplyResources(this.labelFontSize, "labelFontSize");
            resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
            resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
            resources.ApplyResources(this.textBoxSubject, "textBoxSubject");
            resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
            resources.ApplyResources(this.numericUpDownThickness, "numericUpDownThickness");
            resources.ApplyResources(this.labelThickness, "labelThickness");
            resources.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
            resources.ApplyResources(this.labelStyle, "labelStyle");
            resources.ApplyResources(this.panelMain, "panelMain");
            this.collapsePanelAppearance.Controls.Add(this.checkBoxCaption);
            this.collapsePanelAppearance.Controls.Add(this.panelStyleHolder);
            this.collapsePanelAppearance.Controls.Add(this.buttonTextColor);
            this.collapsePanelAppearance.Controls.Add(this.labelTextColor);
            this.collapsePanelAppearance.Controls.Add(this.labelFontStyle);
            this.collapsePanelAppearance.Controls.Add(this.numericUpDownFillOpacity);
            this.collapsePanelAppearance.Controls.Add(this.labelFillOpacity);
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFontSize, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxFontSize, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxFont, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFont, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownFillOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFontStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelTextColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonTextColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.panelStyleHolder, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.checkBoxCaption, 0);
            resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
            resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
            this.numericUpDownFillOpacity.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            resources.ApplyResources(this.numericUpDownFillOpacity, "numericUpDownFillOpacity");
            this.numericUpDownFillOpacity.Name = "numericUpDownFillOpacity";
            this.numericUpDownFillOpacity.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownFillOpacity.ValueChanged += new System.EventHandler(this.numericUpDownFillOpacity_ValueChanged);
            resources.ApplyResources(this.labelFillOpacity, "labelFillOpacity");
            this.labelFillOpacity.Name = "labelFillOpacity";
            this.panelStyleHolder.Controls.Add(this.toolStripFontStyle);
            resources.ApplyResources(this.panelStyleHolder, "panelStyleHolder");
            this.panelStyleHolder.Name = "panelStyleHolder";
            resources.ApplyResources(this.toolStripFontStyle, "toolStripFontStyle");
            this.toolStripFontStyle.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFontStyle.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripFontStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripButtonFontBold, this.toolStripButtonFontItalic, this.toolStripButtonFontUnderline, this.toolStripButtonFontStrikeThrough });
            this.toolStripFontStyle.Name = "toolStripFontStyle";
            this.toolStripFontStyle.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripButtonFontBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontBold.Image = global::Mirilix.Redline.Properties.Resources.ToolStripButtonBoldImage;
            resources.ApplyResources(this.toolStripButtonFontBold, "toolStripButtonFontBold");
            this.toolStripButtonFontBold.Name = "toolStripButtonFontBold";
            this.toolStripButtonFontBold.Click += new System.EventHandler(this.toolStripButtonFontBold_Click);
            this.toolStripButtonFontItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontItalic.Image = global::Mirilix.Redline.Properties.Resources.ToolStripButtonItalicImage;
            resources.ApplyResources(this.toolStripButtonFontItalic, "toolStripButtonFontItalic");
            this.toolStripButtonFontItalic.Name = "toolStripButtonFontItalic";
            this.toolStripButtonFontItalic.Click += new System.EventHandler(this.toolStripButtonFontItalic_Click);
            this.toolStripButtonFontUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontUnderline.Image = global::Mirilix.Redline.Properties.Resources.ToolStripButtonUnderlineImage;
            resources.ApplyResources(this.toolStripButtonFontUnderline, "toolStripButtonFontUnderline");
            this.toolStripButtonFontUnderline.Name = "toolStripButtonFontUnderline";
            this.toolStripButtonFontUnderline.Click += new System.EventHandler(this.toolStripButtonFontUnderline_Click);
            this.toolStripButtonFontStrikeThrough.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontStrikeThrough.Image = global::Mirilix.Redline.Properties.Resources.FontStrike;
            resources.ApplyResources(this.toolStripButtonFontStrikeThrough, "toolStripButtonFontStrikeThrough");
            this.toolStripButtonFontStrikeThrough.Name = "toolStripButtonFontStrikeThrough";
            this.toolStripButtonFontStrikeThrough.Click += new System.EventHandler(this.toolStripButtonFontStrikeThrough_Click);
            resources.ApplyResources(this.buttonTextColor, "buttonTextColor");
            this.buttonTextColor.Name = "buttonTextColor";
            this.buttonTextColor.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.labelTextColor, "labelTextColor");
            this.labelTextColor.Name = "labelTextColor";
            resources.ApplyResources(this.labelFontStyle, "labelFontStyle");
            this.labelFontStyle.Name = "labelFontStyle";
            resources.ApplyResources(this.checkBoxCaption, "checkBoxCaption");
            this.checkBoxCaption.Name = "checkBoxCaption";
            this.checkBoxCaption.UseVisualStyleBackColor = true;
            this.checkBoxCaption.CheckedChanged += new System.EventHandler(this.checkBoxCaption_CheckedChanged);
            resources.ApplyResources(this, "$this");
            base.Name = "AnnotationMeasureAreaPropertyPanel";
            this.PanelCaption = "Area Measurement Properties";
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
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFillOpacity)).EndInit();
            this.panelStyleHolder.ResumeLayout(false);
            this.panelStyleHolder.PerformLayout();
            this.toolStripFontStyle.ResumeLayout(false);
            this.toolStripFontStyle.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Every step of the fill opacity spinner writes the whole panel back through
        /// UpdateAnnotation.
        /// </summary>
        private void numericUpDownFillOpacity_ValueChanged(object sender, EventArgs e)
        {
            this.UpdateAnnotation();
        }

        /// <summary>
        /// When the active annotation is not an AnnotationMeasureArea, only m_bLoading is set and
        /// cleared, and base.RefreshDisplay is skipped too.
        /// </summary>
        public override void RefreshDisplay()
        {
            try
            {
                // Stays true across every control assignment below, whose ValueChanged and
                // CheckedChanged handlers fire. The finally block clears it even if a setter
                // throws.
                this.m_bLoading = true;
                RefreshEnabledStatusEnu enabled = this.RefreshEnabled();
                AnnotationMeasureArea activeAnnotation = this.ActiveAnnotation as AnnotationMeasureArea;
                if (activeAnnotation != null)
                {
                    // Intents other than these two keep the caption already shown.
                    switch (activeAnnotation.MeasureIntent)
                    {
                        case PolygonMeasureIntentEnum.MeasureArea:
                            this.PanelCaption = CoreLoc.Translated.StrAreaMeasurementProperties;
                            break;

                        case PolygonMeasureIntentEnum.MeasureVolume:
                            this.PanelCaption = CoreLoc.Translated.StrVolumeMeasurementProperties;
                            break;
                    }
                    // Opacities are stored as fractions and shown as percentages, so 0.4 becomes
                    // 40. A result outside the spinner's Minimum..Maximum makes the Value setter
                    // throw ArgumentOutOfRangeException.
                    this.numericUpDownOpacity.Value = ((decimal)activeAnnotation.Opacity) * 100M;
                    this.numericUpDownFillOpacity.Value = ((decimal)activeAnnotation.OpacityFill) * 100M;
                    this.buttonFillColor.BackColor = activeAnnotation.InteriorColor.ToGDIColor();
                    this.numericUpDownThickness.Value = (decimal)activeAnnotation.BorderWidth;
                    // May be null. Each Refresh helper gets this editor, the annotation and the
                    // status returned by RefreshEnabled.
                    RichTextEditor activeEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;
                    this.RefreshFont(activeEditor, activeAnnotation, enabled);
                    this.RefreshFontSize(activeEditor, activeAnnotation, enabled);
                    this.RefreshFontStyle(activeEditor, activeAnnotation, this.toolStripButtonFontItalic, this.toolStripButtonFontBold, enabled);
                    this.RefreshTextColor(activeEditor, activeAnnotation, this.buttonTextColor, enabled);
                    this.RefreshFontUnderline(activeEditor, activeAnnotation, this.toolStripButtonFontUnderline, enabled);
                    this.RefreshFontStrikeThrough(activeEditor, activeAnnotation, this.toolStripButtonFontStrikeThrough, enabled);
                    // The enabled state of the font and text-color controls follows the
                    // annotation's Caption as read here, not the check box directly.
                    this.checkBoxCaption.Checked = activeAnnotation.Caption;
                    this.labelFont.Enabled = activeAnnotation.Caption;
                    this.labelFontSize.Enabled = activeAnnotation.Caption;
                    this.labelFontStyle.Enabled = activeAnnotation.Caption;
                    this.comboBoxFont.Enabled = activeAnnotation.Caption;
                    this.comboBoxFontSize.Enabled = activeAnnotation.Caption;
                    this.toolStripFontStyle.Enabled = activeAnnotation.Caption;
                    this.labelTextColor.Enabled = activeAnnotation.Caption;
                    this.buttonTextColor.Enabled = activeAnnotation.Caption;
                    base.RefreshDisplay();
                }
            }
            finally
            {
                this.m_bLoading = false;
            }
        }

        /// <summary>
        /// Builds flags from bold and italic only, since underline and strike-through travel as
        /// separate booleans. For example, both checked gives Bold | Italic, and neither checked
        /// gives None.
        /// </summary>
        protected override FontStyleEnu SelectedFontStyle
        {
            get
            {
                FontStyleEnu regular = FontStyleEnu.None;
                if (this.toolStripButtonFontBold.Checked)
                {
                    regular |= FontStyleEnu.Bold;
                }
                if (this.toolStripButtonFontItalic.Checked)
                {
                    regular |= FontStyleEnu.Italic;
                }
                return regular;
            }
        }

        /// <summary>
        /// Flips its own Checked state, then sends the combined style so the current italic setting
        /// goes along with the new bold one.
        /// </summary>
        private void toolStripButtonFontBold_Click(object sender, EventArgs e)
        {
            this.toolStripButtonFontBold.Checked = !this.toolStripButtonFontBold.Checked;
            FontStyleEnu fStyle = this.SelectedFontStyle;
            RichTextEditor activeEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;
            if (activeEditor != null)
            {
                Redline.Core.EditTextManager.SetFontStyle(fStyle);
            }
            else
            {
                base.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontStyle, fStyle);
            }
        }

        /// <summary>
        /// Same flow as the bold handler: flips italic and resends both flags together.
        /// </summary>
        private void toolStripButtonFontItalic_Click(object sender, EventArgs e)
        {
            this.toolStripButtonFontItalic.Checked = !this.toolStripButtonFontItalic.Checked;
            FontStyleEnu fStyle = this.SelectedFontStyle;
            RichTextEditor activeEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;
            if (activeEditor != null)
            {
                Redline.Core.EditTextManager.SetFontStyle(fStyle);
            }
            else
            {
                base.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.FontStyle, fStyle);
            }
        }

        /// <summary>
        /// The new state is computed once and used for both the button and the target, so the two
        /// cannot disagree.
        /// </summary>
        private void toolStripButtonFontStrikeThrough_Click(object sender, EventArgs e)
        {
            bool fStrikeThrough = !this.toolStripButtonFontStrikeThrough.Checked;
            this.toolStripButtonFontStrikeThrough.Checked = fStrikeThrough;
            RichTextEditor activeEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;
            if (activeEditor != null)
            {
                Redline.Core.EditTextManager.SetFontStrikeThrough(fStrikeThrough);
            }
            else
            {
                base.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.StrikeThrough, fStrikeThrough);
            }
        }

        /// <summary>
        /// Same flow as strike-through, for underline.
        /// </summary>
        private void toolStripButtonFontUnderline_Click(object sender, EventArgs e)
        {
            bool fUnderline = !this.toolStripButtonFontUnderline.Checked;
            this.toolStripButtonFontUnderline.Checked = fUnderline;
            RichTextEditor activeEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;
            if (activeEditor != null)
            {
                Redline.Core.EditTextManager.SetFontUnderline(fUnderline);
            }
            else
            {
                base.UpdateAnnotationRichText(PDFRichText.RichTextStyleSetEnu.Underline, fUnderline);
            }
        }

        /// <summary>
        /// Reverses RefreshDisplay: percentages become fractions (40 → 0.4) and the fill button's
        /// back color becomes InteriorColor. Annotations of other types are left untouched, and
        /// base.UpdateAnnotationData is not called for them.
        /// </summary>
        protected override void UpdateAnnotationData(Annotation pAnn)
        {
            AnnotationMeasureArea area = pAnn as AnnotationMeasureArea;
            if (area != null)
            {
                area.Opacity = ((float)this.numericUpDownOpacity.Value) / 100f;
                area.OpacityFill = ((float)this.numericUpDownFillOpacity.Value) / 100f;
                area.InteriorColor = this.buttonFillColor.BackColor.ToBBColor();
                area.BorderWidth = (float)this.numericUpDownThickness.Value;
                area.Caption = this.checkBoxCaption.Checked;
                base.UpdateAnnotationData(pAnn);
            }
        }
    }
}
