/*
 * Shows and edits the properties of a redaction annotation: fill color, optional overlay text, and
 * how that text is chosen (typed freely or picked from a redaction code set) and styled (font
 * family, bold and italic, size or auto-size, repeat, color, alignment). RefreshDisplay copies the
 * active AnnotationRedact into the controls while m_bLoading is set, so the change handlers ignore
 * those programmatic changes. When the user changes a control, its handler calls UpdateAnnotation,
 * which leads to UpdateAnnotationData writing every control back into the annotation. SetRedline
 * must run before the first refresh, because it fills the font lists from the Redline and
 * RefreshDisplay reads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Annotations;
using DradeZa.Documents;
using DradeZa.Operators;
using DradeZa.Objects;
using DradeZa.Texts;
using DradeZa.Util;

using Mirilix.Utilities.GUI.Support.ColorUtil;
using Mirilix.Utilities.GUI.Support.FormsUtil;

using Mirilix.Redline.Support;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Redline.DockTabs.PropertyPanels.Redaction;
using Mirilix.Redline.DropDown;

using AFontItem = DradeZa.Fonts.Cache.FontItem.AFontItem;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    public class AnnotationRedactPropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>
        /// Designer container for non-visual components; it is disposed with the panel in Dispose.
        /// </summary>
        private IContainer components;
        private CheckBox checkBoxUseOverlayText;
        private GroupBox groupBoxOverlayText;
        private RadioButton radioButtonCustomText;
        private TextBox textBoxOverlayText;
        private RadioButton radioButtonRedactionCode;
        private ListBox listBoxEntries;
        private Button buttonEditCodes;
        private Label labelEntries;
        private Label labelSets;
        private CheckBox checkBoxRepeatText;
        private CheckBox checkBoxAutoSizeText;
        private Label labelTextColor;
        private Label labelFontSize;
        private Label labelFont;
        private ComboBox comboBoxFontSize;
        private ComboBox comboBoxFont;
        private Button buttonTextColor;
        private Panel panelAlignment;
        private MirilixToolStrip toolStripTextAlign;
        private ToolStripButton toolStripButtonAlignLeft;
        private ToolStripButton toolStripButtonAlignCenter;
        private ToolStripButton toolStripButtonAlignRight;
        private Label labelAlignment;
        private ComboBox comboBoxSets;
        protected Label labelFontStyle;
        private Panel panelStyleHolder;
        public MirilixToolStrip toolStripFontStyle;
        public ToolStripButton toolStripButtonFontBold;
        public ToolStripButton toolStripButtonFontItalic;

        /// <summary>
        /// When false, RefreshDisplay reloads the set list from m_oRedline.RedactionCodes;
        /// buttonEditCodes_Click clears it so edits made in the code editor appear.
        /// </summary>
        private bool ManualFontNameCache;

        /// <summary>
        /// Releases the designer components only on an explicit dispose, then lets the base panel
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the overlay-text group and adds it to the base class's appearance panel. Each
        /// SetChildIndex(…, 0) moves a control to the front, so the last one listed ends topmost.
        /// It also wires the change and click handlers defined below.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnnotationRedactPropertyPanel));
            this.checkBoxUseOverlayText = new CheckBox();
            this.groupBoxOverlayText = new GroupBox();
            this.labelFontStyle = new Label();
            this.panelStyleHolder = new Panel();
            this.toolStripFontStyle = new MirilixToolStrip();
            this.toolStripButtonFontBold = new ToolStripButton();
            this.toolStripButtonFontItalic = new ToolStripButton();
            this.comboBoxSets = new ComboBox();
            this.panelAlignment = new Panel();
            this.toolStripTextAlign = new MirilixToolStrip();
            this.toolStripButtonAlignLeft = new ToolStripButton();
            this.toolStripButtonAlignCenter = new ToolStripButton();
            this.toolStripButtonAlignRight = new ToolStripButton();
            this.labelAlignment = new Label();
            this.buttonTextColor = new Button();
            this.labelTextColor = new Label();
            this.labelFontSize = new Label();
            this.labelFont = new Label();
            this.comboBoxFontSize = new ComboBox();
            this.comboBoxFont = new ComboBox();
            this.checkBoxRepeatText = new CheckBox();
            this.checkBoxAutoSizeText = new CheckBox();
            this.buttonEditCodes = new Button();
            this.labelEntries = new Label();
            this.labelSets = new Label();
            this.listBoxEntries = new ListBox();
            this.radioButtonRedactionCode = new RadioButton();
            this.textBoxOverlayText = new TextBox();
            this.radioButtonCustomText = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            this.panelMain.SuspendLayout();
            this.collapsePanelGeneral.SuspendLayout();
            this.collapsePanelAppearance.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.collapsePanelLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            this.panelGeneralLower.SuspendLayout();
            this.groupBoxOverlayText.SuspendLayout();
            this.panelStyleHolder.SuspendLayout();
            this.toolStripFontStyle.SuspendLayout();
            this.panelAlignment.SuspendLayout();
            this.toolStripTextAlign.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelColor
            // 
            resources.ApplyResources(this.labelColor, "labelColor");
            // 
            // buttonColor
            // 
            resources.ApplyResources(this.buttonColor, "buttonColor");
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
            this.collapsePanelAppearance.Controls.Add(this.checkBoxUseOverlayText);
            this.collapsePanelAppearance.Controls.Add(this.groupBoxOverlayText);
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.groupBoxOverlayText, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.checkBoxUseOverlayText, 0);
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
            // checkBoxUseOverlayText
            // 
            resources.ApplyResources(this.checkBoxUseOverlayText, "checkBoxUseOverlayText");
            this.checkBoxUseOverlayText.Name = "checkBoxUseOverlayText";
            this.checkBoxUseOverlayText.UseVisualStyleBackColor = true;
            this.checkBoxUseOverlayText.CheckedChanged += new EventHandler(checkBoxUseCode_CheckedChanged);
            // 
            // groupBoxOverlayText
            // 
            resources.ApplyResources(this.groupBoxOverlayText, "groupBoxOverlayText");
            this.groupBoxOverlayText.Controls.Add(this.labelFontStyle);
            this.groupBoxOverlayText.Controls.Add(this.panelStyleHolder);
            this.groupBoxOverlayText.Controls.Add(this.comboBoxSets);
            this.groupBoxOverlayText.Controls.Add(this.panelAlignment);
            this.groupBoxOverlayText.Controls.Add(this.labelAlignment);
            this.groupBoxOverlayText.Controls.Add(this.buttonTextColor);
            this.groupBoxOverlayText.Controls.Add(this.labelTextColor);
            this.groupBoxOverlayText.Controls.Add(this.labelFontSize);
            this.groupBoxOverlayText.Controls.Add(this.labelFont);
            this.groupBoxOverlayText.Controls.Add(this.comboBoxFontSize);
            this.groupBoxOverlayText.Controls.Add(this.comboBoxFont);
            this.groupBoxOverlayText.Controls.Add(this.checkBoxRepeatText);
            this.groupBoxOverlayText.Controls.Add(this.checkBoxAutoSizeText);
            this.groupBoxOverlayText.Controls.Add(this.buttonEditCodes);
            this.groupBoxOverlayText.Controls.Add(this.labelEntries);
            this.groupBoxOverlayText.Controls.Add(this.labelSets);
            this.groupBoxOverlayText.Controls.Add(this.listBoxEntries);
            this.groupBoxOverlayText.Controls.Add(this.radioButtonRedactionCode);
            this.groupBoxOverlayText.Controls.Add(this.textBoxOverlayText);
            this.groupBoxOverlayText.Controls.Add(this.radioButtonCustomText);
            this.groupBoxOverlayText.Name = "groupBoxOverlayText";
            this.groupBoxOverlayText.TabStop = false;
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
            this.toolStripFontStyle.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripFontStyle.ImageScalingSize = new Size(20, 20);
            this.toolStripFontStyle.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonFontBold,
            this.toolStripButtonFontItalic});
            this.toolStripFontStyle.Name = "toolStripFontStyle";
            this.toolStripFontStyle.RenderMode = ToolStripRenderMode.System;
            // 
            // toolStripButtonFontBold
            // 
            this.toolStripButtonFontBold.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontBold.Image = global::Mirilix.Redline.Properties.Resources.bold_24;
            resources.ApplyResources(this.toolStripButtonFontBold, "toolStripButtonFontBold");
            this.toolStripButtonFontBold.Name = "toolStripButtonFontBold";
            this.toolStripButtonFontBold.Click += new EventHandler(ToolStripButtonFontBold_Click);
            // 
            // toolStripButtonFontItalic
            // 
            this.toolStripButtonFontItalic.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFontItalic.Image = global::Mirilix.Redline.Properties.Resources.italic_24;
            resources.ApplyResources(this.toolStripButtonFontItalic, "toolStripButtonFontItalic");
            this.toolStripButtonFontItalic.Name = "toolStripButtonFontItalic";
            this.toolStripButtonFontItalic.Click += new EventHandler(ToolStripButtonFontItalic_Click);
            // 
            // comboBoxSets
            // 
            resources.ApplyResources(this.comboBoxSets, "comboBoxSets");
            this.comboBoxSets.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSets.FormattingEnabled = true;
            this.comboBoxSets.Name = "comboBoxSets";
            this.comboBoxSets.SelectedIndexChanged += new EventHandler(comboBoxSets_SelectedIndexChanged);
            // 
            // panelAlignment
            // 
            resources.ApplyResources(this.panelAlignment, "panelAlignment");
            this.panelAlignment.Controls.Add(this.toolStripTextAlign);
            this.panelAlignment.Name = "panelAlignment";
            // 
            // toolStripTextAlign
            // 
            resources.ApplyResources(this.toolStripTextAlign, "toolStripTextAlign");
            this.toolStripTextAlign.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripTextAlign.ImageScalingSize = new Size(20, 20);
            this.toolStripTextAlign.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonAlignLeft,
            this.toolStripButtonAlignCenter,
            this.toolStripButtonAlignRight});
            this.toolStripTextAlign.Name = "toolStripTextAlign";
            this.toolStripTextAlign.RenderMode = ToolStripRenderMode.System;
            // 
            // toolStripButtonAlignLeft
            // 
            this.toolStripButtonAlignLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAlignLeft.Image = global::Mirilix.Redline.Properties.Resources.justify_left_24;
            resources.ApplyResources(this.toolStripButtonAlignLeft, "toolStripButtonAlignLeft");
            this.toolStripButtonAlignLeft.Name = "toolStripButtonAlignLeft";
            this.toolStripButtonAlignLeft.Click += new EventHandler(toolStripButtonAlignLeft_Click);
            // 
            // toolStripButtonAlignCenter
            // 
            this.toolStripButtonAlignCenter.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAlignCenter.Image = global::Mirilix.Redline.Properties.Resources.justify_center_24;
            resources.ApplyResources(this.toolStripButtonAlignCenter, "toolStripButtonAlignCenter");
            this.toolStripButtonAlignCenter.Name = "toolStripButtonAlignCenter";
            this.toolStripButtonAlignCenter.Click += new EventHandler(toolStripButtonAlignCenter_Click);
            // 
            // toolStripButtonAlignRight
            // 
            this.toolStripButtonAlignRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAlignRight.Image = global::Mirilix.Redline.Properties.Resources.justify_right_24;
            resources.ApplyResources(this.toolStripButtonAlignRight, "toolStripButtonAlignRight");
            this.toolStripButtonAlignRight.Name = "toolStripButtonAlignRight";
            this.toolStripButtonAlignRight.Click += new EventHandler(toolStripButtonAlignRight_Click);
            // 
            // labelAlignment
            // 
            resources.ApplyResources(this.labelAlignment, "labelAlignment");
            this.labelAlignment.Name = "labelAlignment";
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
            // labelFontSize
            // 
            resources.ApplyResources(this.labelFontSize, "labelFontSize");
            this.labelFontSize.Name = "labelFontSize";
            // 
            // labelFont
            // 
            resources.ApplyResources(this.labelFont, "labelFont");
            this.labelFont.Name = "labelFont";
            // 
            // comboBoxFontSize
            // 
            resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
            this.comboBoxFontSize.FormattingEnabled = true;
            this.comboBoxFontSize.Items.AddRange(new object[] {
            resources.GetString("comboBoxFontSize.Items"),
            resources.GetString("comboBoxFontSize.Items1"),
            resources.GetString("comboBoxFontSize.Items2"),
            resources.GetString("comboBoxFontSize.Items3"),
            resources.GetString("comboBoxFontSize.Items4"),
            resources.GetString("comboBoxFontSize.Items5"),
            resources.GetString("comboBoxFontSize.Items6"),
            resources.GetString("comboBoxFontSize.Items7"),
            resources.GetString("comboBoxFontSize.Items8"),
            resources.GetString("comboBoxFontSize.Items9"),
            resources.GetString("comboBoxFontSize.Items10"),
            resources.GetString("comboBoxFontSize.Items11"),
            resources.GetString("comboBoxFontSize.Items12"),
            resources.GetString("comboBoxFontSize.Items13"),
            resources.GetString("comboBoxFontSize.Items14"),
            resources.GetString("comboBoxFontSize.Items15")});
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.SelectedIndexChanged += new EventHandler(comboBoxFontSize_SelectedIndexChanged);
            this.comboBoxFontSize.KeyPress += new KeyPressEventHandler(comboBoxFontSize_KeyPress);
            this.comboBoxFontSize.KeyUp += new KeyEventHandler(comboBoxFontSize_KeyUp);
            // 
            // comboBoxFont
            // 
            resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
            this.comboBoxFont.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFont.FormattingEnabled = true;
            this.comboBoxFont.Name = "comboBoxFont";
            this.comboBoxFont.SelectedIndexChanged += new EventHandler(comboBoxFont_SelectedIndexChanged);
            // 
            // checkBoxRepeatText
            // 
            resources.ApplyResources(this.checkBoxRepeatText, "checkBoxRepeatText");
            this.checkBoxRepeatText.Name = "checkBoxRepeatText";
            this.checkBoxRepeatText.UseVisualStyleBackColor = true;
            this.checkBoxRepeatText.CheckedChanged += new EventHandler(checkBoxRepeatText_CheckedChanged);
            // 
            // checkBoxAutoSizeText
            // 
            resources.ApplyResources(this.checkBoxAutoSizeText, "checkBoxAutoSizeText");
            this.checkBoxAutoSizeText.Name = "checkBoxAutoSizeText";
            this.checkBoxAutoSizeText.UseVisualStyleBackColor = true;
            this.checkBoxAutoSizeText.CheckedChanged += new EventHandler(checkBoxAutoSizeText_CheckedChanged);
            // 
            // buttonEditCodes
            // 
            resources.ApplyResources(this.buttonEditCodes, "buttonEditCodes");
            this.buttonEditCodes.Name = "buttonEditCodes";
            this.buttonEditCodes.UseVisualStyleBackColor = true;
            this.buttonEditCodes.Click += new EventHandler(buttonEditCodes_Click);
            // 
            // labelEntries
            // 
            resources.ApplyResources(this.labelEntries, "labelEntries");
            this.labelEntries.Name = "labelEntries";
            // 
            // labelSets
            // 
            resources.ApplyResources(this.labelSets, "labelSets");
            this.labelSets.Name = "labelSets";
            // 
            // listBoxEntries
            // 
            resources.ApplyResources(this.listBoxEntries, "listBoxEntries");
            this.listBoxEntries.FormattingEnabled = true;
            this.listBoxEntries.Name = "listBoxEntries";
            this.listBoxEntries.SelectedIndexChanged += new EventHandler(listBoxEntries_SelectedIndexChanged);
            // 
            // radioButtonRedactionCode
            // 
            resources.ApplyResources(this.radioButtonRedactionCode, "radioButtonRedactionCode");
            this.radioButtonRedactionCode.Name = "radioButtonRedactionCode";
            this.radioButtonRedactionCode.TabStop = true;
            this.radioButtonRedactionCode.UseVisualStyleBackColor = true;
            this.radioButtonRedactionCode.CheckedChanged += new EventHandler(radioButtonRedactionCode_CheckedChanged);
            // 
            // textBoxOverlayText
            // 
            resources.ApplyResources(this.textBoxOverlayText, "textBoxOverlayText");
            this.textBoxOverlayText.Name = "textBoxOverlayText";
            // 
            // radioButtonCustomText
            // 
            resources.ApplyResources(this.radioButtonCustomText, "radioButtonCustomText");
            this.radioButtonCustomText.Name = "radioButtonCustomText";
            this.radioButtonCustomText.TabStop = true;
            this.radioButtonCustomText.UseVisualStyleBackColor = true;
            this.radioButtonCustomText.CheckedChanged += new EventHandler(radioButtonCustomText_CheckedChanged);
            // 
            // AnnotationRedactPropertyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AnnotationRedactPropertyPanel";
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
            this.groupBoxOverlayText.ResumeLayout(false);
            this.groupBoxOverlayText.PerformLayout();
            this.panelStyleHolder.ResumeLayout(false);
            this.panelStyleHolder.PerformLayout();
            this.toolStripFontStyle.ResumeLayout(false);
            this.toolStripFontStyle.PerformLayout();
            this.panelAlignment.ResumeLayout(false);
            this.panelAlignment.PerformLayout();
            this.toolStripTextAlign.ResumeLayout(false);
            this.toolStripTextAlign.PerformLayout();
            this.ResumeLayout(false);
        }

        public AnnotationRedactPropertyPanel()
        {
            InitializeComponent();

            // Both tool strips get the control background color and a custom renderer.
            this.toolStripTextAlign.BackColor = SystemColors.Control;
            this.toolStripTextAlign.Renderer = new NorraReltripRenderer();
            this.toolStripFontStyle.BackColor = SystemColors.Control;
            this.toolStripFontStyle.Renderer = new NorraReltripRenderer();

            this.PanelCaption = Properties.Resources.String01;
            this.ManualFontNameCache = false;

            this.textBoxOverlayText.Enter += new EventHandler(textBoxCache_Enter);
            this.textBoxOverlayText.Leave += new EventHandler(textBoxCache_Leave);
            this.textBoxOverlayText.KeyDown += new KeyEventHandler(textBoxCache_KeyDown);

            // Attaches the color drop-down to the text color button; StampTextColorChanged runs
            // when a color is chosen, which pushes the new button color into the annotation.
            ColorDropDown.AttachButton(this.buttonTextColor, false, true, true, StampTextColorChanged);
        }

        /// <summary>
        /// Appends this panel's labels after the base labels, in the same order as the controls in
        /// BuildRightControls, so the two lists stay parallel (labelSets with comboBoxSets,
        /// labelEntries with listBoxEntries, and so on).
        /// </summary>
        protected override void BuildLeftControls(List<Control> pLeftControls)
        {
            base.BuildLeftControls(pLeftControls);
            pLeftControls.Add(this.labelSets);
            pLeftControls.Add(this.labelEntries);
            pLeftControls.Add(this.labelFont);
            pLeftControls.Add(this.labelFontSize);
            pLeftControls.Add(this.labelTextColor);
            pLeftControls.Add(this.labelAlignment);
            pLeftControls.Add(this.labelFontStyle);
        }

        /// <summary>
        /// Appends the value controls in the same order as the labels added in BuildLeftControls.
        /// </summary>
        protected override void BuildRightControls(List<Control> pRightControls)
        {
            base.BuildRightControls(pRightControls);
            pRightControls.Add(this.comboBoxSets);
            pRightControls.Add(this.listBoxEntries);
            pRightControls.Add(this.comboBoxFont);
            pRightControls.Add(this.comboBoxFontSize);
            pRightControls.Add(this.buttonTextColor);
            pRightControls.Add(this.panelAlignment);
            pRightControls.Add(this.panelStyleHolder);
        }

        /// <summary>
        /// The base call must come first, because PrepareFontSize reads the fonts through
        /// m_oRedline.
        /// </summary>
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);

            PrepareFontSize();
        }

        /// <summary>
        /// Refills the size list with the standard sizes. It then builds the font list as the
        /// standard-14 families, the SEPARATOR_ITEM_STANDARD entry, then the system families.
        /// RefreshDisplay later puts the annotation's own families and SEPARATOR_ITEM_PDF in front
        /// of this list.
        /// </summary>
        private void PrepareFontSize()
        {
            this.comboBoxFontSize.Items.Clear();
            this.comboBoxFontSize.Items.AddRange(AnnotationToolbarManager.STANDARD_FONTSIZES);

            this.comboBoxFont.Items.Clear();
            this.comboBoxFont.MaxDropDownItems = 16;
            // Owner drawing lets each FontFamilyItem paint itself, including the separator
            // entries.
            this.comboBoxFont.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboBoxFont.DrawItem += new DrawItemEventHandler(comboBoxFont_DrawItem);

            List<FontFamilyItem> standard = m_oRedline.Font.FontFamiliesStandard14;
            List<FontFamilyItem> system = m_oRedline.Font.FontFamiliesSystem;

            foreach (FontFamilyItem item in standard)
            {
                this.comboBoxFont.Items.Add(item);
            }

            this.comboBoxFont.Items.Add(FontFamilyItem.SEPARATOR_ITEM_STANDARD);

            foreach (FontFamilyItem item in system)
            {
                this.comboBoxFont.Items.Add(item);
            }
        }

        /// <summary>
        /// Each FontFamilyItem draws its own row. An index of -1 means there is no item to draw, so
        /// only the background is filled: control color when disabled, window color otherwise. Rows
        /// whose item is not a FontFamilyItem are left unpainted.
        /// </summary>
        private void comboBoxFont_DrawItem(object pSender, DrawItemEventArgs e)
        {
            if (e.Index > -1)
            {
                FontFamilyItem item = this.comboBoxFont.Items[e.Index] as FontFamilyItem;

                if (item != null)
                {
                    item.OwnerDrawItem(e);
                }
            }
            else
            {
                Brush brush = ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                                  ? SystemBrushes.Control
                                  : SystemBrushes.Window;

                e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }

        /// <summary>
        /// Loads the active redaction annotation into the controls. The m_bLoading flag is set for
        /// the whole pass and cleared in finally, even if an exception is thrown, so handlers
        /// triggered by these assignments do not write half-loaded values back. Nothing is loaded,
        /// and base.RefreshDisplay is not called, when the active annotation is not an
        /// AnnotationRedact.
        /// </summary>
        public override void RefreshDisplay()
        {
            m_bLoading = true;

            try
            {
                this.RefreshEnabled();

                if (!this.ManualFontNameCache)
                {
                    this.comboBoxSets.Items.Clear();
                    this.comboBoxSets.Items.AddRange(m_oRedline.RedactionCodes.Sets.ToArray());
                    this.ManualFontNameCache = false;
                }

                AnnotationRedact a = this.ActiveAnnotation as AnnotationRedact;
                if (a != null)
                {
                    this.buttonFillColor.BackColor = a.InteriorColor;

                    string cs = a.OverlayText;
                    // Any non-null overlay text, including an empty string, counts as having
                    // overlay text and turns the overlay group on.
                    bool hasCS = (cs != null);

                    int[] c = a.OverlayCode;
                    bool hasC = (c != null);

                    bool custom = true;

                    // OverlayCode is a pair of set index and entry index, the same indexes
                    // UpdateAnnotationData stores. It only counts as a code when GetCode resolves
                    // it and the entry's value still equals the overlay text. Example: code {1, 2}
                    // whose entry value is "B6" but overlay text "B6 (edited)" falls back to
                    // custom text with no entry selected.
                    if ((c != null) && (c.Length == 2))
                    {
                        RedactionCodeSet set;
                        RedactionCodeEntry code;

                        if (m_oRedline.RedactionCodes.GetCode(c[0], c[1], out set, out code))
                        {
                            this.comboBoxSets.SelectedItem = set;

                            // The entry list is rebuilt only when it does not already hold this
                            // set's entries, so an unchanged list keeps its current state.
                            if (!this.listBoxEntries.Items.Contains(code))
                            {
                                this.listBoxEntries.Items.Clear();
                                this.listBoxEntries.Items.AddRange(set.Entries.ToArray());
                            }

                            if (code.Value == cs)
                            {
                                this.listBoxEntries.SelectedItem = code;
                                custom = false;
                            }
                            else
                            {
                                hasC = false;
                                this.listBoxEntries.SelectedItem = null;
                            }
                        }
                        else
                        {
                            hasC = false;
                        }
                    }

                    // With custom text, the first set is shown with its entries loaded but none
                    // selected. An empty set or no sets at all leaves the entry list empty, which
                    // also disables the redaction-code radio button below.
                    if (custom)
                    {
                        if (this.comboBoxSets.Items.Count > 0)
                        {
                            this.comboBoxSets.SelectedIndex = 0;

                            RedactionCodeSet set = this.comboBoxSets.SelectedItem as RedactionCodeSet;

                            if (set.Entries.Count > 0)
                            {
                                if (!this.listBoxEntries.Items.Contains(set.Entries[0]))
                                {
                                    this.listBoxEntries.Items.Clear();
                                    this.listBoxEntries.Items.AddRange(set.Entries.ToArray());
                                }
                            }
                            else
                            {
                                this.listBoxEntries.Items.Clear();
                            }
                        }
                        else
                        {
                            this.listBoxEntries.Items.Clear();
                        }
                    }

                    this.checkBoxUseOverlayText.Checked = hasCS;
                    this.groupBoxOverlayText.Enabled = hasCS;

                    this.radioButtonCustomText.Checked = !hasC;
                    this.radioButtonRedactionCode.Checked = hasC;
                    this.radioButtonRedactionCode.Enabled = (this.listBoxEntries.Items.Count > 0);
                    this.textBoxOverlayText.Enabled = !hasC;

                    // The set and entry controls are usable only when a code is in effect. The
                    // Edit Codes button follows whether overlay text is used at all.
                    this.labelEntries.Enabled = this.comboBoxSets.Enabled = hasC;
                    this.labelSets.Enabled = this.listBoxEntries.Enabled = hasC;
                    this.buttonEditCodes.Enabled = hasCS;

                    this.textBoxOverlayText.Text = cs;

                    bool repeat = a.Repeat;
                    this.checkBoxRepeatText.Checked = repeat;
                    // Repeat and auto-size cannot both be on, so auto-size is greyed out while
                    // repeat is set.
                    this.checkBoxAutoSizeText.Enabled = !repeat;

                    float fontSize = a.FontSize;
                    // A stored size of 0 means auto-size. Repeated text needs a fixed size, so an
                    // auto size with repeat on is shown as 10 and auto-size is left unchecked.
                    bool auto = (fontSize == 0.0f);

                    if (auto)
                    {
                        if (repeat)
                        {
                            fontSize = 10.0f;
                            auto = false;
                        }
                    }

                    if (auto)
                    {
                        this.comboBoxFontSize.SelectedItem = null;
                        this.comboBoxFontSize.Enabled = false;
                    }
                    else
                    {
                        string val;

                        // Whole sizes are shown without decimals and others with one. Example:
                        // 12.0 shows "12" and 10.25 shows "10.3".
                        if (PDFUtil.CompareFloat((fontSize - (float)Math.Round(fontSize)), 0.0f))
                        {
                            val = fontSize.ToString("0");
                        }
                        else
                        {
                            val = fontSize.ToString("0.0");
                        }

                        this.comboBoxFontSize.Text = val;
                        this.comboBoxFontSize.Enabled = true;
                    }

                    this.checkBoxAutoSizeText.Checked = auto;

                    // With no font on the annotation, the Redline's default font item is used to
                    // choose the family and style buttons.
                    AFontItem ft = a.FontItem;

                    if (ft == null)
                    {
                        ft = m_oRedline.Font.DefaultFontItem;
                    }

                    List<AFontItem> fts = new List<AFontItem>();

                    if (ft != null)
                    {
                        fts.Add(ft);
                    }

                    List<FontFamilyItem> families = m_oRedline.Font.GetCurrentFontFamilies(fts);
                    // The list may still start with the previous annotation's families followed by
                    // SEPARATOR_ITEM_PDF. The loop removes those entries, leaving the separator at
                    // index 0, and the separator is removed too when there are no new families. If
                    // there was no separator before, one is added only when there are families to
                    // show above it.
                    int separatorPdf = this.comboBoxFont.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);

                    if (separatorPdf < 0)
                    {
                        if (families.Count > 0)
                        {
                            this.comboBoxFont.Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < separatorPdf; ++i)
                        {
                            this.comboBoxFont.Items.RemoveAt(0);
                        }

                        if (families.Count == 0)
                        {
                            this.comboBoxFont.Items.RemoveAt(0);
                        }
                    }

                    // Inserting at index 0 from the last family to the first keeps their order.
                    // Example: families [A, B] give A, B, SEPARATOR_ITEM_PDF, then the standard
                    // fonts.
                    for (int i = (families.Count - 1); i >= 0; --i)
                    {
                        this.comboBoxFont.Items.Insert(0, families[i]);
                    }

                    FontFamilyItem fft = null;

                    if (ft != null)
                    {
                        fft = m_oRedline.Font.FindFamily(families, ft);
                    }

                    bool additalic = false;
                    bool addbold = false;
                    bool addstyle = false;

                    if (fft != null)
                    {
                        fft.CheckSupportedStyles(out additalic, out addbold, out addstyle);
                    }

                    // Bold is offered only when the family has a bold face and, if the font is
                    // already italic, also a bold-italic face. Italic follows the same rule. When
                    // no family was found, addbold and additalic stay false, so the && stops
                    // before ft is read.
                    this.toolStripButtonFontBold.Enabled = (addbold && (!ft.Italic || addstyle));
                    this.toolStripButtonFontItalic.Enabled = (additalic && (!ft.Bold || addstyle));

                    // A disabled style button is shown unchecked, so UpdateAnnotationData never
                    // asks the family for a style it lacks.
                    if (!this.toolStripButtonFontBold.Enabled)
                    {
                        this.toolStripButtonFontBold.Checked = false;
                    }
                    else
                    {
                        this.toolStripButtonFontBold.Checked = ft.Bold;
                    }

                    if (!this.toolStripButtonFontItalic.Enabled)
                    {
                        this.toolStripButtonFontItalic.Checked = false;
                    }
                    else
                    {
                        this.toolStripButtonFontItalic.Checked = ft.Italic;
                    }

                    this.comboBoxFont.SelectedItem = fft;

                    this.buttonTextColor.BackColor = a.TextColor;

                    AnnotationRedact.JustificationEnu align = a.Justification;

                    // Any other justification value leaves the alignment buttons as they were.
                    switch (align)
                    {
                        case AnnotationRedact.JustificationEnu.Left:
                            this.toolStripButtonAlignLeft.Checked = true;
                            this.toolStripButtonAlignCenter.Checked = false;
                            this.toolStripButtonAlignRight.Checked = false;
                            break;

                        case AnnotationRedact.JustificationEnu.Center:
                            this.toolStripButtonAlignLeft.Checked = false;
                            this.toolStripButtonAlignCenter.Checked = true;
                            this.toolStripButtonAlignRight.Checked = false;
                            break;

                        case AnnotationRedact.JustificationEnu.Right:
                            this.toolStripButtonAlignLeft.Checked = false;
                            this.toolStripButtonAlignCenter.Checked = false;
                            this.toolStripButtonAlignRight.Checked = true;
                            break;
                    }

                    base.RefreshDisplay();
                }
            }
            finally
            {
                m_bLoading = false;
            }
        }

        /// <summary>
        /// Writes the controls into ActiveAnnotation; pAnn is only passed on to the base class.
        /// With overlay text off, the text and code are cleared, while the font, size, color and
        /// alignment stored on the annotation keep their earlier values.
        /// </summary>
        protected override void UpdateAnnotationData(Annotation pAnn)
        {
            AnnotationRedact a = this.ActiveAnnotation as AnnotationRedact;
            if (a != null)
            {
                a.InteriorColor = this.buttonFillColor.BackColor;

                if (this.checkBoxUseOverlayText.Checked)
                {
                    a.OverlayText = this.textBoxOverlayText.Text;

                    if (this.radioButtonRedactionCode.Checked)
                    {
                        // The combo and list indexes are stored directly as the code pair, which
                        // RefreshDisplay turns back into a set and entry with GetCode. If either
                        // selection is missing, no code is stored and the text stays as typed.
                        int s = this.comboBoxSets.SelectedIndex;
                        int c = this.listBoxEntries.SelectedIndex;

                        if ((s >= 0) && (c >= 0))
                        {
                            a.OverlayCode = new int[] { s, c };
                        }
                        else
                        {
                            a.OverlayCode = null;
                        }
                    }
                    else
                    {
                        a.OverlayCode = null;
                    }

                    // Auto-size is stored as size 0. An empty size box falls back to 10.
                    if (this.checkBoxAutoSizeText.Checked)
                    {
                        a.FontSize = 0.0f;
                    }
                    else
                    {
                        string fs = this.comboBoxFontSize.Text;

                        if ((fs != null) && (fs.Length > 0))
                        {
                            a.FontSize = float.Parse(fs);
                        }
                        else
                        {
                            a.FontSize = 10.0f;
                        }
                    }

                    a.Repeat = this.checkBoxRepeatText.Checked;

                    FontFamilyItem fam = this.comboBoxFont.SelectedItem as FontFamilyItem;

                    if (fam != null)
                    {
                        // The family picks the face matching the current bold and italic buttons.
                        // With no family selected the font is cleared.
                        AFontItem ft = fam.Lookup(this.toolStripButtonFontItalic.Checked, this.toolStripButtonFontBold.Checked);
                        a.FontItem = ft;
                    }
                    else
                    {
                        a.FontItem = null; //auto select default font
                    }

                    a.TextColor = this.buttonTextColor.BackColor;

                    // Left is checked first and Right is the fallback, so with no alignment button
                    // checked the text is stored as right-aligned.
                    AnnotationRedact.JustificationEnu align = AnnotationRedact.JustificationEnu.Left;

                    if (this.toolStripButtonAlignLeft.Checked)
                    {
                        align = AnnotationRedact.JustificationEnu.Left;
                    }
                    else if (this.toolStripButtonAlignCenter.Checked)
                    {
                        align = AnnotationRedact.JustificationEnu.Center;
                    }
                    else
                    {
                        align = AnnotationRedact.JustificationEnu.Right;
                    }

                    a.Justification = align;
                }
                else
                {
                    a.OverlayText = null;
                    a.OverlayCode = null;
                }

                base.UpdateAnnotationData(pAnn);
            }
        }

        private void checkBoxUseCode_CheckedChanged(object pSender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            this.UpdateAnnotation();
        }

        /// <summary>
        /// Only switches the text box on or off. Nothing is written to the annotation until another
        /// control changes.
        /// </summary>
        private void radioButtonCustomText_CheckedChanged(object pSender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            this.textBoxOverlayText.Enabled = this.radioButtonCustomText.Checked;
        }

        /// <summary>
        /// Turning on code mode selects the entry whose value matches the current text, or else the
        /// first entry. Selecting an entry fires listBoxEntries_SelectedIndexChanged, which copies
        /// its value into the text box and updates the annotation. With no entries, custom text is
        /// forced back on.
        /// </summary>
        private void radioButtonRedactionCode_CheckedChanged(object pSender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            bool hasRC = this.radioButtonRedactionCode.Checked;

            this.labelEntries.Enabled = this.comboBoxSets.Enabled = hasRC;
            this.labelSets.Enabled = this.listBoxEntries.Enabled = hasRC;
            this.buttonEditCodes.Enabled = hasRC;

            if (hasRC)
            {
                if (this.listBoxEntries.Items.Count > 0)
                {
                    foreach (RedactionCodeEntry re in this.listBoxEntries.Items)
                    {
                        if (re.Value == this.textBoxOverlayText.Text)
                        {
                            this.listBoxEntries.SelectedItem = re;
                            return;
                        }
                    }

                    this.listBoxEntries.SelectedIndex = 0;
                }
                else
                {
                    this.radioButtonCustomText.Checked = true;
                }
            }
            else
            {
                this.listBoxEntries.SelectedItem = null;
            }
        }

        /// <summary>
        /// Switching sets reloads the entry list and selects the first entry. That selection fires
        /// the list handler, so the annotation gets that entry's text. An empty set switches back
        /// to custom text.
        /// </summary>
        private void comboBoxSets_SelectedIndexChanged(object pSender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            RedactionCodeSet set = this.comboBoxSets.SelectedItem as RedactionCodeSet;

            this.listBoxEntries.Items.Clear();
            this.listBoxEntries.Items.AddRange(set.Entries.ToArray());

            if (set.Entries.Count > 0)
            {
                this.listBoxEntries.SelectedItem = set.Entries[0];
            }
            else
            {
                this.radioButtonCustomText.Checked = true;
            }
        }

        /// <summary>
        /// The chosen code's value replaces the text box contents before the annotation is updated,
        /// so OverlayText and OverlayCode stay consistent.
        /// </summary>
        private void listBoxEntries_SelectedIndexChanged(object pSender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            RedactionCodeEntry re = this.listBoxEntries.SelectedItem as RedactionCodeEntry;

            if (re != null)
            {
                this.textBoxOverlayText.Text = re.Value;
            }

            this.UpdateAnnotation();
        }

        /// <summary>
        /// Checking auto-size unchecks repeat and disables it. Unchecking auto-size only makes
        /// repeat available again.
        /// </summary>
        private void checkBoxAutoSizeText_CheckedChanged(object pSender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            if (this.checkBoxAutoSizeText.Checked)
            {
                this.checkBoxRepeatText.Checked = false;
                this.checkBoxRepeatText.Enabled = false;
            }
            else
            {
                this.checkBoxRepeatText.Enabled = true;
            }

            this.UpdateAnnotation();
        }

        /// <summary>
        /// The mirror of the auto-size rule: repeat turns auto-size off and greys it out.
        /// </summary>
        private void checkBoxRepeatText_CheckedChanged(object pSender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            if (this.checkBoxRepeatText.Checked)
            {
                this.checkBoxAutoSizeText.Checked = false;
                this.checkBoxAutoSizeText.Enabled = false;
            }
            else
            {
                this.checkBoxAutoSizeText.Enabled = true;
            }

            this.UpdateAnnotation();
        }

        #region FONT

        private void comboBoxFont_SelectedIndexChanged(object pSender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            // Separator rows cannot be chosen. Picking one moves the selection to the next row,
            // and that change runs this handler again, which then updates the annotation.
            FontFamilyItem fam = this.comboBoxFont.SelectedItem as FontFamilyItem;
            if ((fam == FontFamilyItem.SEPARATOR_ITEM_STANDARD) || (fam == FontFamilyItem.SEPARATOR_ITEM_PDF))
            {
                this.comboBoxFont.SelectedIndex = this.comboBoxFont.SelectedIndex + 1;
            }
            else
            {
                this.UpdateAnnotation();
            }
        }

        private void comboBoxFontSize_SelectedIndexChanged(object pSender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            this.UpdateAnnotation();
        }

        private void comboBoxFontSize_KeyPress(object pSender, KeyPressEventArgs e)
        {
            // Each keystroke is checked against the current text by the annotation manager's font
            // size validation.
            m_oRedline.Annotations.ValidateFontSize(this.comboBoxFontSize.Text, e);
        }

        private void comboBoxFontSize_KeyUp(object pSender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;

            switch (key)
            {
                // Enter commits a typed size. Text that does not parse is ignored. Sizes below 1
                // become 8 and sizes above 144 become 144. Example: 0.5 becomes 8 and 200 becomes
                // 144.
                case Keys.Return:
                    float fontSize;
                    if (!float.TryParse(this.comboBoxFontSize.Text, out fontSize))
                    {
                        break;
                    }

                    if (fontSize < 1.0f)
                    {
                        fontSize = 8.0f;
                    }
                    if (fontSize > 144.0f)
                    {
                        fontSize = 144.0f;
                    }

                    this.comboBoxFontSize.Text = fontSize.ToString();
                    this.UpdateAnnotation();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The chosen color argument is not used here, because UpdateAnnotationData reads
        /// buttonTextColor.BackColor instead.
        /// </summary>
        private void StampTextColorChanged(Color pColor)
        {
            this.UpdateAnnotation();
        }

        /// <summary>
        /// The three alignment buttons act as a radio group. Clicking the one already checked does
        /// nothing and does not update the annotation.
        /// </summary>
        private void toolStripButtonAlignLeft_Click(object pSender, EventArgs e)
        {
            if (!this.toolStripButtonAlignLeft.Checked)
            {
                this.toolStripButtonAlignLeft.Checked = true;
                this.toolStripButtonAlignCenter.Checked = false;
                this.toolStripButtonAlignRight.Checked = false;
                this.UpdateAnnotation();
            }
        }

        private void toolStripButtonAlignCenter_Click(object pSender, EventArgs e)
        {
            if (!this.toolStripButtonAlignCenter.Checked)
            {
                this.toolStripButtonAlignLeft.Checked = false;
                this.toolStripButtonAlignCenter.Checked = true;
                this.toolStripButtonAlignRight.Checked = false;
                this.UpdateAnnotation();
            }
        }

        private void toolStripButtonAlignRight_Click(object pSender, EventArgs e)
        {
            if (!this.toolStripButtonAlignRight.Checked)
            {
                this.toolStripButtonAlignLeft.Checked = false;
                this.toolStripButtonAlignCenter.Checked = false;
                this.toolStripButtonAlignRight.Checked = true;
                this.UpdateAnnotation();
            }
        }

        #endregion

        /// <summary>
        /// Opens the code editor as a modal dialog on the shared code sets. After it closes, the
        /// set list is marked for reload and the display is refreshed so edited sets and entries
        /// appear.
        /// </summary>
        private void buttonEditCodes_Click(object pSender, EventArgs e)
        {
            DialogRedactionCodeEditor d = new DialogRedactionCodeEditor(m_oRedline.RedactionCodes);

            d.ShowDialog(m_oRedline);
            d.Dispose();

            this.ManualFontNameCache = false;
            this.RefreshDisplay();
        }

        /// <summary>
        /// Bold and italic toggle on their own. UpdateAnnotationData then looks up the family face
        /// for the combined state.
        /// </summary>
        private void ToolStripButtonFontBold_Click(object pSender, EventArgs e)
        {
            this.toolStripButtonFontBold.Checked = !this.toolStripButtonFontBold.Checked;
            this.UpdateAnnotation();
        }

        private void ToolStripButtonFontItalic_Click(object pSender, EventArgs e)
        {
            this.toolStripButtonFontItalic.Checked = !this.toolStripButtonFontItalic.Checked;
            this.UpdateAnnotation();
        }

        /// <summary>
        /// After layout, the text box is placed just right of the custom-text radio button, with
        /// both margins between them, and stretched to the right edge of the Edit Codes button.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.textBoxOverlayText.Left = this.radioButtonCustomText.Right + this.radioButtonCustomText.Margin.Right + this.textBoxOverlayText.Margin.Left;
            this.textBoxOverlayText.Width = this.buttonEditCodes.Right - this.textBoxOverlayText.Left;
        }
    }
}
