/*
 * Edits the properties of a form-field widget annotation in a WinForms panel that extends the
 * general annotation property panel. The designer code places name, tooltip, visibility,
 * orientation, read-only and required controls in the inherited General section, and border style,
 * font and text-color controls in the inherited Appearance section. RefreshDisplay copies the
 * active widget into these controls while m_bLoading is set, so their change handlers return early
 * instead of writing back. Outside loading, the handlers call the inherited UpdateAnnotation, and
 * UpdateAnnotationData maps the control values back onto the widget and its form field. SetRedline
 * has to run before the font list can be filled, because the fonts come from the redline's menu
 * list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.GUI.Support.FormsUtil;
using DradeZa.Annotations;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Redline.DropDown;
using DradeZa.Forms;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    /// <summary>
    /// Property panel for AnnotationWidget objects, which RefreshDisplay and UpdateAnnotationData
    /// read through ActiveAnnotation.
    /// </summary>
    public class AnnotationWidgetPropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>
        /// Designer component container; Dispose releases it only when it is not null and disposing
        /// is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ComboBox comboBoxFont;
        private Label labelFont;
        private Button buttonTextColor;
        private Label labelTextColor;
        private CheckBox checkBoxRequired;
        private CheckBox checkBoxReadonly;
        private ComboBox comboBoxField;
        private Label labelName;
        private Label labelTooltip;
        private Label labelField;
        private Label labelOrientation;
        private ComboBox comboBoxOrientation;
        private Label labelDegrees;
        private TextBox textBoxName;
        private TextBox textBoxTooltip;
        private ComboBox comboBoxWidgetStyle;
        protected Label labelFontStyle;
        private Panel panelStyleHolder;
        public ToolStrip toolStripFontStyle;
        public ToolStripButton toolStripButtonFontBold;
        public ToolStripButton toolStripButtonFontItalic;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout: sizes, positions and texts come from the resource file
        /// through ApplyResources, so layout changes belong there. Inherited controls only get
        /// their resources reapplied here. Each SetChildIndex(…, 0) moves a control to the front,
        /// so the last one set is frontmost. Every SuspendLayout and BeginInit at the top is
        /// matched by a ResumeLayout or EndInit at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationWidgetPropertyPanel));
            this.labelFont = new System.Windows.Forms.Label();
            this.labelTextColor = new System.Windows.Forms.Label();
            this.buttonTextColor = new System.Windows.Forms.Button();
            this.comboBoxFont = new System.Windows.Forms.ComboBox();
            this.labelName = new System.Windows.Forms.Label();
            this.labelTooltip = new System.Windows.Forms.Label();
            this.labelField = new System.Windows.Forms.Label();
            this.labelOrientation = new System.Windows.Forms.Label();
            this.labelDegrees = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.textBoxTooltip = new System.Windows.Forms.TextBox();
            this.comboBoxField = new System.Windows.Forms.ComboBox();
            this.comboBoxOrientation = new System.Windows.Forms.ComboBox();
            this.checkBoxReadonly = new System.Windows.Forms.CheckBox();
            this.checkBoxRequired = new System.Windows.Forms.CheckBox();
            this.comboBoxWidgetStyle = new System.Windows.Forms.ComboBox();
            this.labelFontStyle = new System.Windows.Forms.Label();
            this.panelStyleHolder = new System.Windows.Forms.Panel();
            this.toolStripFontStyle = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFontBold = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFontItalic = new System.Windows.Forms.ToolStripButton();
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
            this.SuspendLayout();
            // 
            // labelDate
            // 
            resources.ApplyResources(this.labelDate, "labelDate");
            // 
            // textBoxSubject
            // 
            resources.ApplyResources(this.textBoxSubject, "textBoxSubject");
            // 
            // textBoxAuthor
            // 
            resources.ApplyResources(this.textBoxAuthor, "textBoxAuthor");
            // 
            // labelModified
            // 
            resources.ApplyResources(this.labelModified, "labelModified");
            // 
            // labelSubject
            // 
            resources.ApplyResources(this.labelSubject, "labelSubject");
            // 
            // labelAuthor
            // 
            resources.ApplyResources(this.labelAuthor, "labelAuthor");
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
            // linkLabelReplies
            // 
            resources.ApplyResources(this.linkLabelReplies, "linkLabelReplies");
            // 
            // checkBoxLock
            // 
            resources.ApplyResources(this.checkBoxLock, "checkBoxLock");
            // 
            // richTextControlContents
            // 
            resources.ApplyResources(this.richTextControlContents, "richTextControlContents");
            // 
            // collapsePanelGeneral
            // 
            this.collapsePanelGeneral.Controls.Add(this.textBoxName);
            this.collapsePanelGeneral.Controls.Add(this.textBoxTooltip);
            this.collapsePanelGeneral.Controls.Add(this.labelName);
            this.collapsePanelGeneral.Controls.Add(this.labelTooltip);
            this.collapsePanelGeneral.Controls.Add(this.comboBoxOrientation);
            this.collapsePanelGeneral.Controls.Add(this.comboBoxField);
            this.collapsePanelGeneral.Controls.Add(this.labelDegrees);
            this.collapsePanelGeneral.Controls.Add(this.labelOrientation);
            this.collapsePanelGeneral.Controls.Add(this.labelField);
            this.collapsePanelGeneral.Controls.Add(this.checkBoxRequired);
            this.collapsePanelGeneral.Controls.Add(this.checkBoxReadonly);
            resources.ApplyResources(this.collapsePanelGeneral, "collapsePanelGeneral");
            this.collapsePanelGeneral.Controls.SetChildIndex(this.labelLabel, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.textBoxLabel, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.panelGeneralLower, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.checkBoxReadonly, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.checkBoxRequired, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.labelAuthor, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.labelField, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.labelOrientation, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.labelDegrees, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.labelSubject, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.textBoxSubject, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.comboBoxField, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.comboBoxOrientation, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.labelTooltip, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.labelName, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.textBoxTooltip, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.textBoxAuthor, 0);
            this.collapsePanelGeneral.Controls.SetChildIndex(this.textBoxName, 0);
            // 
            // collapsePanelAppearance
            // 
            this.collapsePanelAppearance.Controls.Add(this.labelFontStyle);
            this.collapsePanelAppearance.Controls.Add(this.panelStyleHolder);
            this.collapsePanelAppearance.Controls.Add(this.comboBoxFont);
            this.collapsePanelAppearance.Controls.Add(this.labelFont);
            this.collapsePanelAppearance.Controls.Add(this.buttonTextColor);
            this.collapsePanelAppearance.Controls.Add(this.labelTextColor);
            this.collapsePanelAppearance.Controls.Add(this.comboBoxWidgetStyle);
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxWidgetStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelTextColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonTextColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFont, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxFont, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.panelStyleHolder, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFontStyle, 0);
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
            // numericUpDownRotation
            // 
            resources.ApplyResources(this.numericUpDownRotation, "numericUpDownRotation");
            // 
            // textBoxLabel
            // 
            resources.ApplyResources(this.textBoxLabel, "textBoxLabel");
            // 
            // labelLabel
            // 
            resources.ApplyResources(this.labelLabel, "labelLabel");
            // 
            // panelGeneralLower
            // 
            resources.ApplyResources(this.panelGeneralLower, "panelGeneralLower");
            // 
            // labelFont
            // 
            resources.ApplyResources(this.labelFont, "labelFont");
            this.labelFont.Name = "labelFont";
            // 
            // labelTextColor
            // 
            resources.ApplyResources(this.labelTextColor, "labelTextColor");
            this.labelTextColor.Name = "labelTextColor";
            // 
            // buttonTextColor
            // 
            resources.ApplyResources(this.buttonTextColor, "buttonTextColor");
            this.buttonTextColor.Name = "buttonTextColor";
            this.buttonTextColor.UseVisualStyleBackColor = true;
            // 
            // comboBoxFont
            // 
            resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
            this.comboBoxFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFont.FormattingEnabled = true;
            this.comboBoxFont.Name = "comboBoxFont";
            this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // labelTooltip
            // 
            resources.ApplyResources(this.labelTooltip, "labelTooltip");
            this.labelTooltip.Name = "labelTooltip";
            // 
            // labelField
            // 
            resources.ApplyResources(this.labelField, "labelField");
            this.labelField.Name = "labelField";
            // 
            // labelOrientation
            // 
            resources.ApplyResources(this.labelOrientation, "labelOrientation");
            this.labelOrientation.Name = "labelOrientation";
            // 
            // labelDegrees
            // 
            resources.ApplyResources(this.labelDegrees, "labelDegrees");
            this.labelDegrees.Name = "labelDegrees";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // textBoxTooltip
            // 
            resources.ApplyResources(this.textBoxTooltip, "textBoxTooltip");
            this.textBoxTooltip.Name = "textBoxTooltip";
            // 
            // comboBoxField
            // 
            resources.ApplyResources(this.comboBoxField, "comboBoxField");
            this.comboBoxField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxField.FormattingEnabled = true;
            this.comboBoxField.Items.AddRange(new object[] {
            resources.GetString("comboBoxField.Items"),
            resources.GetString("comboBoxField.Items1"),
            resources.GetString("comboBoxField.Items2"),
            resources.GetString("comboBoxField.Items3")});
            this.comboBoxField.Name = "comboBoxField";
            this.comboBoxField.SelectedIndexChanged += new System.EventHandler(this.comboBoxField_SelectedIndexChanged);
            // 
            // comboBoxOrientation
            // 
            this.comboBoxOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOrientation.FormattingEnabled = true;
            this.comboBoxOrientation.Items.AddRange(new object[] {
            resources.GetString("comboBoxOrientation.Items"),
            resources.GetString("comboBoxOrientation.Items1"),
            resources.GetString("comboBoxOrientation.Items2"),
            resources.GetString("comboBoxOrientation.Items3")});
            resources.ApplyResources(this.comboBoxOrientation, "comboBoxOrientation");
            this.comboBoxOrientation.Name = "comboBoxOrientation";
            this.comboBoxOrientation.SelectedIndexChanged += new System.EventHandler(this.comboBoxOrientation_SelectedIndexChanged);
            // 
            // checkBoxReadonly
            // 
            resources.ApplyResources(this.checkBoxReadonly, "checkBoxReadonly");
            this.checkBoxReadonly.Name = "checkBoxReadonly";
            this.checkBoxReadonly.UseVisualStyleBackColor = true;
            this.checkBoxReadonly.CheckedChanged += new System.EventHandler(this.checkBoxReadonly_CheckedChanged);
            // 
            // checkBoxRequired
            // 
            resources.ApplyResources(this.checkBoxRequired, "checkBoxRequired");
            this.checkBoxRequired.Name = "checkBoxRequired";
            this.checkBoxRequired.UseVisualStyleBackColor = true;
            this.checkBoxRequired.CheckedChanged += new System.EventHandler(this.checkBoxRequired_CheckedChanged);
            // 
            // comboBoxWidgetStyle
            // 
            this.comboBoxWidgetStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWidgetStyle.FormattingEnabled = true;
            this.comboBoxWidgetStyle.Items.AddRange(new object[] {
            resources.GetString("comboBoxWidgetStyle.Items"),
            resources.GetString("comboBoxWidgetStyle.Items1"),
            resources.GetString("comboBoxWidgetStyle.Items2"),
            resources.GetString("comboBoxWidgetStyle.Items3"),
            resources.GetString("comboBoxWidgetStyle.Items4")});
            resources.ApplyResources(this.comboBoxWidgetStyle, "comboBoxWidgetStyle");
            this.comboBoxWidgetStyle.Name = "comboBoxWidgetStyle";
            this.comboBoxWidgetStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxWidgetStyle_SelectedIndexChanged);
            // 
            // labelFontStyle
            // 
            resources.ApplyResources(this.labelFontStyle, "labelFontStyle");
            this.labelFontStyle.Name = "labelFontStyle";
            // 
            // panelStyleHolder
            // 
            resources.ApplyResources(this.panelStyleHolder, "panelStyleHolder");
            this.panelStyleHolder.Controls.Add(this.toolStripFontStyle);
            this.panelStyleHolder.Name = "panelStyleHolder";
            // 
            // toolStripFontStyle
            // 
            resources.ApplyResources(this.toolStripFontStyle, "toolStripFontStyle");
            this.toolStripFontStyle.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFontStyle.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripFontStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFontBold,
            this.toolStripButtonFontItalic});
            this.toolStripFontStyle.Name = "toolStripFontStyle";
            this.toolStripFontStyle.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonFontBold
            // 
            this.toolStripButtonFontBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontBold.Image = global::Mirilix.Redline.Properties.Resources.FontStyleBold;
            resources.ApplyResources(this.toolStripButtonFontBold, "toolStripButtonFontBold");
            this.toolStripButtonFontBold.Name = "toolStripButtonFontBold";
            this.toolStripButtonFontBold.Click += new System.EventHandler(this.toolStripButtonFontBold_Click);
            // 
            // toolStripButtonFontItalic
            // 
            this.toolStripButtonFontItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontItalic.Image = global::Mirilix.Redline.Properties.Resources.FontStyleItalic;
            resources.ApplyResources(this.toolStripButtonFontItalic, "toolStripButtonFontItalic");
            this.toolStripButtonFontItalic.Name = "toolStripButtonFontItalic";
            this.toolStripButtonFontItalic.Click += new System.EventHandler(this.toolStripButtonFontItalic_Click);
            // 
            // AnnotationWidgetPropertyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AnnotationWidgetPropertyPanel";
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
            this.panelStyleHolder.ResumeLayout(false);
            this.panelStyleHolder.PerformLayout();
            this.toolStripFontStyle.ResumeLayout(false);
            this.toolStripFontStyle.PerformLayout();
            this.ResumeLayout(false);

        }


        /// <summary>
        /// InitializeComponent must run first, because every control field is null until it does.
        /// </summary>
        public AnnotationWidgetPropertyPanel()
	    {
            InitializeComponent();

            // Default caption; RefreshDisplay switches it to the signature caption when the field
            // is a signature field.
            PanelCaption = Properties.Resources.CAPTION_WIDGET;

		    // The border color button reports to the inherited OnColorSelection handler, while the
		    // text color button reports to this class's own handler. The two buttons also differ
		    // in the first boolean passed to AttachButton.
		    DropDown.ColorDropDown.AttachButton(buttonColor, true, true, true, new ColorDropDownControl.ColorHandler(this.OnColorSelection));
		    DropDown.ColorDropDown.AttachButton(buttonTextColor, false, true, true, new ColorDropDownControl.ColorHandler(buttonTextColor_ColorChanged));

		    // The name and tooltip boxes have no change handlers in this class, so committing
		    // their text depends on the inherited textBoxCache handlers for enter, leave and
		    // key-down.
		    textBoxName.Enter += new EventHandler(this.textBoxCache_Enter);
		    textBoxName.Leave += new EventHandler(this.textBoxCache_Leave);
		    textBoxName.KeyDown += new KeyEventHandler(this.textBoxCache_KeyDown);

            textBoxTooltip.Enter += new EventHandler(this.textBoxCache_Enter);
            textBoxTooltip.Leave += new EventHandler(this.textBoxCache_Leave);
            textBoxTooltip.KeyDown += new KeyEventHandler(this.textBoxCache_KeyDown);

            // Setup the tool strip
            toolStripFontStyle.Renderer = new NorraReltripRenderer();
            // Uses the Control system color as the strip background, after the custom renderer is
            // assigned.
            toolStripFontStyle.BackColor = System.Drawing.SystemColors.Control;
	    }

        /// <summary>
        /// Appends this panel's labels after the base class's labels, General section first and
        /// then Appearance.
        /// </summary>
        protected override void BuildLeftControls(List<Control> pLeftControls)
        {
            // General
            base.BuildLeftControls(pLeftControls);
            pLeftControls.Add(labelName);
            pLeftControls.Add(labelTooltip);
            pLeftControls.Add(labelField);
            pLeftControls.Add(labelOrientation);

            // Appearance
            pLeftControls.Add(labelFont);
            pLeftControls.Add(labelTextColor);
            pLeftControls.Add(labelFontStyle);
        }

        /// <summary>
        /// Appends this panel's value controls after the base class's controls; labelDegrees and
        /// the two check boxes are listed here, with no matching entries in the left list.
        /// </summary>
        protected override void BuildRightControls(List<Control> pRightControls)
        {
            base.BuildRightControls(pRightControls);

            // General
            pRightControls.Add(textBoxName);
            pRightControls.Add(textBoxTooltip);
            pRightControls.Add(comboBoxField);
            pRightControls.Add(comboBoxOrientation);
            pRightControls.Add(labelDegrees);
            pRightControls.Add(checkBoxReadonly);
            pRightControls.Add(checkBoxRequired);

            // Appearance
            pRightControls.Add(comboBoxWidgetStyle);
            pRightControls.Add(comboBoxFont);
            pRightControls.Add(buttonTextColor);
            pRightControls.Add(panelStyleHolder);
        }

        /// <summary>
        /// InitializeFontList reads m_oRedline.MenuList, so it runs only after base.SetRedline.
        /// </summary>
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);

            InitializeFontList();
        }

        /// <summary>
        /// Intentionally left empty, so the base class's display-label refresh does not apply to
        /// widgets.
        /// </summary>
        protected override void RefreshDisplayLabel()
        {
            // do nothing - no custom property in a widget annotation
        }

        /// <summary>
        /// Rebuilds the font combo with the standard fonts, then a separator, then the system
        /// fonts. For example, with 14 standard and 100 system fonts, the separator sits at index
        /// 14 and the system fonts occupy indices 15 to 114. OwnerDrawFixed makes each item paint
        /// itself through comboBoxFont_DrawItem.
        /// </summary>
        private void InitializeFontList()
        {
            comboBoxFont.Items.Clear();
            comboBoxFont.MaxDropDownItems = 16;
            comboBoxFont.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxFont.DrawItem += new DrawItemEventHandler(comboBoxFont_DrawItem);

            List<FontFamilyItem> standard = m_oRedline.MenuList.FontFamiliesStandard14;
            List<FontFamilyItem> system = m_oRedline.MenuList.FontFamiliesSystem;
            foreach (FontFamilyItem dropDownItem in standard)
                comboBoxFont.Items.Add(dropDownItem);
            comboBoxFont.Items.Add(FontFamilyItem.SEPARATOR_ITEM_STANDARD);

            foreach (FontFamilyItem dropDownItem in system)
                comboBoxFont.Items.Add(dropDownItem);
        }

        /// <summary>
        /// Index -1 means there is no item to draw, so only the background is filled. It uses the
        /// Control brush when the combo is disabled and the Window brush otherwise. Items that are
        /// not FontFamilyItem draw nothing.
        /// </summary>
        private void comboBoxFont_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index > -1)
            {
                FontFamilyItem item = comboBoxFont.Items[e.Index] as FontFamilyItem;
                if (item != null)
                    item.Draw(e);
            }
            else
            {
                Brush b = (e.State & DrawItemState.Disabled) == DrawItemState.Disabled
                              ? SystemBrushes.Control
                              : SystemBrushes.Window;

                e.Graphics.FillRectangle(b, e.Bounds);
            }
        }

        /// <summary>
        /// Fixed flags read by the inherited panel: options are not supported, while style and
        /// color are reported as handled by this panel.
        /// </summary>
        protected override bool SupportOptions
        {
            get { return false; }
        }
	    protected override bool StyleHandled
        {
		    get { return true; }
	    }
	    protected override bool ColorHandled
        {
		    get { return true; }
	    }

        /// <summary>
        /// m_bLoading suppresses the change handlers while controls are filled, and the finally
        /// block clears it even if an exception occurs. The visibility combo maps (Print, Hidden,
        /// NoView) as (T,F,F)→0, (T,T,F)→1, (F,F,F)→2 and (T,F,T)→3. Any other combination, for
        /// example Print false with Hidden true, clears the selection.
        /// </summary>
        public override void RefreshDisplay()
        {
            m_bLoading = true;
            try
            {
                RefreshEnabled();

                AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;
                if (widget != null)
                {
                    if (widget.FormField is AcroFormFieldSignature)
                        PanelCaption = Properties.Resources.CAPTION_WIDGET_SIGNATURE;
                    else
                        PanelCaption = Properties.Resources.CAPTION_WIDGET;
                    
                    // The widget counts as locked if it is annotation-locked or the widget itself
                    // is read-only. This is separate from FormField.ReadOnly, which only drives
                    // checkBoxReadonly.
                    bool bAnnotationLocked = widget.Locked || widget.ReadOnly;

                    // General info
                    textBoxName.Text = widget.FormField.NamePartial;
                    textBoxTooltip.Text = widget.FormField.NameAlternate;

                    // Field view options
                    if (widget.Print == true && widget.HiddenFlag == false && widget.NoViewFlag == false)
                        comboBoxField.SelectedIndex = 0;
                    else if (widget.Print == true && widget.HiddenFlag == true && widget.NoViewFlag == false)
                        comboBoxField.SelectedIndex = 1;
                    else if (widget.Print == false && widget.HiddenFlag == false && widget.NoViewFlag == false)
                        comboBoxField.SelectedIndex = 2;
                    else if (widget.Print == true && widget.HiddenFlag == false && widget.NoViewFlag == true)
                        comboBoxField.SelectedIndex = 3;
                    else
                        comboBoxField.SelectedItem = null;

                    // Orientation
                    comboBoxOrientation.Text = widget.Orientation.ToString();

                    // Other
                    checkBoxReadonly.Checked = widget.FormField.ReadOnly;
                    checkBoxRequired.Checked = widget.FormField.Required;

                    // Enabled General options
                    labelName.Enabled = textBoxName.Enabled = !bAnnotationLocked;
                    labelTooltip.Enabled = textBoxTooltip.Enabled = !bAnnotationLocked;
                    labelField.Enabled = comboBoxField.Enabled = !bAnnotationLocked;
                    labelDegrees.Enabled = labelOrientation.Enabled = comboBoxOrientation.Enabled = !bAnnotationLocked;
                    checkBoxReadonly.Enabled = !bAnnotationLocked;
                    checkBoxRequired.Enabled = !bAnnotationLocked;




                    // Appearance

                    // Field border color and background color
                    buttonColor.BackColor = widget.BorderColor;
                    buttonFillColor.BackColor = widget.BackgroundColor;

                    // A transparent border color disables the border thickness and border style
                    // controls, on top of the lock check.
                    bool bColorEnabled = !Annotation.IsColorTransparent(widget.BorderColor);

                    // Enabled state for border width and style options
                    numericUpDownThickness.Enabled = bColorEnabled && !bAnnotationLocked;
                    comboBoxWidgetStyle.Enabled = bColorEnabled && !bAnnotationLocked;

                    // View border with
                    numericUpDownThickness.Value = (decimal)widget.BorderWidth;

                    // Border style
                    switch (widget.BorderStyle)
                    {
                        // These indices follow the order of the comboBoxWidgetStyle items. A
                        // border style not listed here leaves the previous selection in place.
                        case Annotation.BorderStyleEnu.Solid:
                            comboBoxWidgetStyle.SelectedIndex = 0;
                            break;
                        case Annotation.BorderStyleEnu.Dashed:
                            comboBoxWidgetStyle.SelectedIndex = 1;
                            break;
                        case Annotation.BorderStyleEnu.Beveled:
                            comboBoxWidgetStyle.SelectedIndex = 2;
                            break;
                        case Annotation.BorderStyleEnu.Inset:
                            comboBoxWidgetStyle.SelectedIndex = 3;
                            break;
                        case Annotation.BorderStyleEnu.Underline:
                            comboBoxWidgetStyle.SelectedIndex = 4;
                            break;
                    }

                    buttonTextColor.BackColor = widget.TextColor;
                }

                base.RefreshDisplay();

                // Runs after base.RefreshDisplay, so for any widget whose field is not a signature
                // field, the whole panel ends up disabled.
                if (widget != null && !(widget.FormField is AcroFormFieldSignature))
                    Enabled = false;
            }
            finally
            {
                m_bLoading = false;
            }
        }

        /// <summary>
        /// Writes to ActiveAnnotation, not to pAnn; pAnn is only forwarded to the base class, which
        /// is called only when the active annotation is a widget. Int32.Parse throws a
        /// FormatException unless comboBoxOrientation.Text is an integer string, such as the one
        /// RefreshDisplay writes from widget.Orientation.
        /// </summary>
        protected override void UpdateAnnotationData(Annotation pAnn)
        {
            AnnotationWidget widget = ActiveAnnotation as AnnotationWidget;
            if (widget != null)
            {
                // General info
                widget.FormField.NamePartial = textBoxName.Text;
                widget.FormField.NameAlternate = textBoxTooltip.Text;

                // Field view options
                switch (comboBoxField.SelectedIndex)
                {
                    // Inverse of the mapping in RefreshDisplay. Index -1 (no selection) falls to
                    // default and leaves all three flags unchanged.
                    case 0:
                        widget.Print = true;
                        widget.HiddenFlag = false;
                        widget.NoViewFlag = false;
                        break;
                    case 1:
                        widget.Print = true;
                        widget.HiddenFlag = true;
                        widget.NoViewFlag = false;
                        break;
                    case 2:
                        widget.Print = false;
                        widget.HiddenFlag = false;
                        widget.NoViewFlag = false;
                        break;
                    case 3:
                        widget.Print = true;
                        widget.HiddenFlag = false;
                        widget.NoViewFlag = true;
                        break;
                    default:
                        break;
                }

                // Orientation
                widget.Orientation = Int32.Parse(comboBoxOrientation.Text);

                // Form field properties
                widget.FormField.ReadOnly = checkBoxReadonly.Checked;
                widget.FormField.Required = checkBoxRequired.Checked;

                // Appearance

                // Field border color, background color and border width
                widget.BorderColor = buttonColor.BackColor;
                widget.BackgroundColor = buttonFillColor.BackColor;
                // The spinner's decimal value is narrowed to float for BorderWidth.
                widget.BorderWidth = (float)Decimal.ToDouble(numericUpDownThickness.Value);
                
                switch (comboBoxWidgetStyle.SelectedIndex)
                {
                    case 0:
                        widget.BorderStyle = Annotation.BorderStyleEnu.Solid;
                        break;
                    case 1:
                        widget.BorderStyle = Annotation.BorderStyleEnu.Dashed;
                        // Only the dashed style assigns a border pattern, a single dash length of
                        // 3. The other styles leave any existing pattern as it is.
                        widget.BorderPattern = new float[] { 3 };
                        break;
                    case 2:
                        widget.BorderStyle = Annotation.BorderStyleEnu.Beveled;
                        break;
                    case 3:
                        widget.BorderStyle = Annotation.BorderStyleEnu.Inset;
                        break;
                    case 4:
                        widget.BorderStyle = Annotation.BorderStyleEnu.Underline;
                        break;
                }

                // Text color
                widget.SetTextColor(buttonTextColor.BackColor, true);

				// The base class update runs last, after the widget-specific fields are written.
				base.UpdateAnnotationData(pAnn);
			}
        }

        /// <summary>
        /// Each change handler below returns early while RefreshDisplay is filling controls;
        /// otherwise it commits all panel values through UpdateAnnotation.
        /// </summary>
        private void comboBoxField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;
            UpdateAnnotation();
        }

        private void comboBoxOrientation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;
            UpdateAnnotation();
        }

        private void checkBoxReadonly_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;
            UpdateAnnotation();
        }

        private void checkBoxRequired_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;
            UpdateAnnotation();
        }

        private void comboBoxWidgetStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;
            UpdateAnnotation();
        }

        /// <summary>
        /// Selecting a separator moves the selection to the next item. For example, a separator at
        /// index 14 moves the selection to 15. That change raises this event again with a real
        /// font, which then reaches UpdateAnnotation.
        /// </summary>
        private void comboBoxFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
                return;

            FontFamilyItem item = comboBoxFont.SelectedItem as FontFamilyItem;
            if (item == null)
                return;

            if (item == FontFamilyItem.SEPARATOR_ITEM_STANDARD | item == FontFamilyItem.SEPARATOR_ITEM_PDF)
            {
                comboBoxFont.SelectedIndex += 1;
                return;
            }

            UpdateAnnotation();
        }

        /// <summary>
        /// The color argument is not used; UpdateAnnotationData reads the text color from
        /// buttonTextColor.BackColor.
        /// </summary>
        private void buttonTextColor_ColorChanged(System.Drawing.Color c)
        {
            UpdateAnnotation();
        }

        private void toolStripButtonFontBold_Click(object sender, EventArgs e)
        {
        }

        private void toolStripButtonFontItalic_Click(object sender, EventArgs e)
        {
        }
    }
}
