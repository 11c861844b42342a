#pragma warning disable IDE0079
#pragma warning disable IDE1006, SYSLIB1054

using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    public partial class AnnotationMultiPropertyPanel: AnnotationPropertyPanel, IAnnotationPropertyProvider, ILineStyleComboContainer, IHatchComboContainer
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationMultiPropertyPanel));
            this.labelColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonColor = new Mirilix.Windows.UI.WinForms.Controls.BBColorPickerButton();
            this.buttonFillColor = new Mirilix.Windows.UI.WinForms.Controls.BBColorPickerButton();
            this.labelFillColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.numericUpDownOpacity = new Mirilix.Windows.UI.WinForms.Controls.BBNumericUpDown();
            this.labelOpacity = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.numericUpDownThickness = new Mirilix.Windows.Tabs.PropertyPanels.UserControls.AnnotationBorderThicknessNumericUpDown();
            this.labelThickness = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonTransparentColor = new Mirilix.Windows.UI.WinForms.Controls.BBColorPickerButton();
            this.labelTransparentColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxStart = new Mirilix.Windows.UI.WinForms.Controls.BBDropDown();
            this.labelStart = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxEnd = new Mirilix.Windows.UI.WinForms.Controls.BBDropDown();
            this.labelEnd = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.labelFontStyle = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.toolStripFontStyle = new Mirilix.Windows.UI.WinForms.Controls.NorraReltrip();
            this.toolStripButtonFontBold = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrBold, "", "");
            this.toolStripButtonFontItalic = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrItalic, "", "");
            this.toolStripButtonFontUnderline = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrUnderline, "", "");
            this.toolStripButtonFontStrikeThrough = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrStrikethrough, "", "");
            this.toolStripSeparatorFont = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator();
            this.toolStripButtonFontSuperscript = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrSuperscript, "", "");
            this.toolStripButtonFontSubscript = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrSubscript, "", "");
            this.labelJustify = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.toolStripTextAlign = new Mirilix.Windows.UI.WinForms.Controls.NorraReltrip();
            this.toolStripButtonAlignLeft = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrLeftAlignment, "", "");
            this.toolStripButtonAlignCenter = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrCenterAlignment, "", "");
            this.toolStripButtonAlignRight = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrRightAlignment, "", "");
            this.toolStripSeparatorAlignment = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator();
            this.toolStripButtonVAlignTop = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrAlignTop, "", "");
            this.toolStripButtonVAlignMiddle = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrAlignMiddle, "", "");
            this.toolStripButtonVAlignBottom = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton(Core.Localization.CoreLoc.Translated.StrAlignBottom, "", "");
            this.labelFont = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxFont = new Mirilix.Windows.UI.WinForms.Controls.BBDropDown();
            this.comboBoxFontSize = new Mirilix.Windows.Tabs.PropertyPanels.UserControls.ComboBoxFontSize();
            this.labelFontSize = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonGroup = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.labelTextColor = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.buttonTextColor = new Mirilix.Windows.UI.WinForms.Controls.BBColorPickerButton();
            this.panelAlignmentHolder = new Mirilix.Windows.UI.WinForms.Controls.BBPanel();
            this.panelStyleHolder = new Mirilix.Windows.UI.WinForms.Controls.BBPanel();
            this.buttonChangeMultipleColors = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.numericUpDownMaskTolerance = new Mirilix.Windows.UI.WinForms.Controls.BBNumericUpDown();
            this.labelMaskPlusMinus = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.numericUpDownFillOpacity = new Mirilix.Windows.UI.WinForms.Controls.BBNumericUpDown();
            this.labelFillOpacity = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.checkBoxShowCaption = new Mirilix.Windows.UI.WinForms.Controls.BBCheckBox();
            this.checkBoxBlendMode = new Mirilix.Windows.UI.WinForms.Controls.BBCheckBox();
            this.comboBoxLineStyle = new Mirilix.Windows.UI.WinForms.Controls.ComboBoxTallItems();
            this.labelLineStyle = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.comboBoxHatch = new Mirilix.Windows.UI.WinForms.Controls.ComboBoxTallItems();
            this.labelHatch = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.labelHatchScale = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.numericUpDownHatchScale = new Mirilix.Windows.UI.WinForms.Controls.BBNumericUpDown();
            this.buttonHatchColor = new Mirilix.Windows.UI.WinForms.Controls.BBColorPickerButton();
            this.checkBoxAutoFontSize = new Mirilix.Windows.UI.WinForms.Controls.BBCheckBox();
            this.checkBoxCloudInvert = new Mirilix.Windows.UI.WinForms.Controls.BBCheckBox();
            this.labelCloudSize = new Mirilix.Windows.UI.WinForms.Controls.BBLabel();
            this.numericUpDownCloudSize = new Mirilix.Windows.UI.WinForms.Controls.BBNumericUpDown();
            this.comboBoxEndScale = new Mirilix.Windows.UI.WinForms.Controls.BBDropDown();
            this.comboBoxStartScale = new Mirilix.Windows.UI.WinForms.Controls.BBDropDown();
            this.buttonEdit = new Mirilix.Windows.UI.WinForms.Controls.BBButton();
            this.contextMenuStripShowCaption = new Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip(this.components);
            this.labelToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.lengthToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.areaToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.volumeToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.depthToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.wallAreaToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.widthToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.heightToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.diameterToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.slopeToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.riseDropToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.angleToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.arcToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this.radioButtonAlignHorizontal = new Mirilix.Windows.UI.WinForms.Controls.BBRadioButton();
            this.radioButtonAlignOnSegment = new Mirilix.Windows.UI.WinForms.Controls.BBRadioButton();
            this.checkBoxShowSegmentValues = new Mirilix.Windows.UI.WinForms.Controls.BBCheckBox();
            this.bbTableLayout1 = new Mirilix.Windows.UI.WinForms.Controls.BBTableLayout();
#pragma warning disable CA1303
            this.panelMain.SuspendLayout();
            this.collapsePanelAppearance.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
            this.toolStripFontStyle.SuspendLayout();
            this.toolStripTextAlign.SuspendLayout();
            this.panelAlignmentHolder.SuspendLayout();
            this.panelStyleHolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaskTolerance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFillOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHatchScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCloudSize)).BeginInit();
            this.contextMenuStripShowCaption.SuspendLayout();
            this.bbTableLayout1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            // 
            // buttonSetAsDefault
            // 
            resources.ApplyResources(this.buttonSetAsDefault, "buttonSetAsDefault");
            // 
            // collapsePanelGeneral
            // 
            resources.ApplyResources(this.collapsePanelGeneral, "collapsePanelGeneral");
            // 
            // collapsePanelAppearance
            // 
            this.collapsePanelAppearance.Controls.Add(this.bbTableLayout1);
            this.collapsePanelAppearance.Controls.Add(this.buttonHatchColor);
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            // 
            // collapsePanelOptions
            // 
            resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
            // 
            // collapsePanelLayout
            // 
            resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
            // 
            // labelColor
            // 
            resources.ApplyResources(this.labelColor, "labelColor");
			this.labelColor.Name = "labelColor";
			// 
			// buttonColor
			// 
			resources.ApplyResources(this.buttonColor, "buttonColor");
			this.buttonColor.Name = "buttonColor";
			// 
			// buttonFillColor
			// 
			resources.ApplyResources(this.buttonFillColor, "buttonFillColor");
			this.buttonFillColor.Name = "buttonFillColor";
            this.buttonFillColor.AllowTransparent = true;
            // 
            // labelFillColor
            // 
            resources.ApplyResources(this.labelFillColor, "labelFillColor");
            this.labelFillColor.Name = "labelFillColor";
            // 
            // numericUpDownOpacity
            // 
            resources.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
            this.bbTableLayout1.SetColumnSpan(this.numericUpDownOpacity, 3);
            this.numericUpDownOpacity.DecimalPlaces = 0;
            this.numericUpDownOpacity.Increment = new decimal(new int[] {
                        1,
                        0,
                        0,
                        0
                        });
                this.numericUpDownOpacity.Maximum = new decimal(new int[] {
                        100,
                        0,
                        0,
                        0
                        });
                this.numericUpDownOpacity.Minimum = new decimal(new int[] {
                        0,
                        0,
                        0,
                        0
                        });
                this.numericUpDownOpacity.Name = "numericUpDownOpacity";
                this.numericUpDownOpacity.Value = new decimal(new int[] {
                        0,
                        0,
                        0,
                        0
                        });
                // 
                // labelOpacity
                // 
                resources.ApplyResources(this.labelOpacity, "labelOpacity");
                this.labelOpacity.Name = "labelOpacity";
                // 
                // numericUpDownThickness
                // 
                resources.ApplyResources(this.numericUpDownThickness, "numericUpDownThickness");
            this.bbTableLayout1.SetColumnSpan(this.numericUpDownThickness, 3);
            this.numericUpDownThickness.Name = "numericUpDownThickness";
				this.numericUpDownThickness.PropertyPanel = this;
				this.numericUpDownThickness.ValueChangeCommitted += new System.Action(this.numericUpDownThickness_ValueChanged);
                this.numericUpDownThickness.Maximum = new decimal(new int[] {
                        72,
                        0,
                        0,
                        0
#pragma warning restore CA1303
                });
                this.numericUpDownThickness.Value = new decimal(new int[] {
                        0,
                        0,
                        0,
                        0
                });
                // 
                // labelThickness
                // 
                resources.ApplyResources(this.labelThickness, "labelThickness");
                this.labelThickness.Name = "labelThickness";
                // 
                // buttonTransparentColor
                // 
                resources.ApplyResources(this.buttonTransparentColor, "buttonTransparentColor");
                this.buttonTransparentColor.Name = "buttonTransparentColor";
                // 
                // labelTransparentColor
                // 
                resources.ApplyResources(this.labelTransparentColor, "labelTransparentColor");
                this.labelTransparentColor.Name = "labelTransparentColor";
                // 
                // comboBoxStart
                // 
            this.bbTableLayout1.SetColumnSpan(this.comboBoxStart, 3);
            this.comboBoxStart.Command = null;
                this.comboBoxStart.CommandParameter = null;
                this.comboBoxStart.FormattingEnabled = true;
                this.comboBoxStart.Items.AddRange(new object[] {
            resources.GetString("comboBoxStart.Items"),
            resources.GetString("comboBoxStart.Items1"),
            resources.GetString("comboBoxStart.Items2"),
            resources.GetString("comboBoxStart.Items3"),
            resources.GetString("comboBoxStart.Items4"),
            resources.GetString("comboBoxStart.Items5"),
            resources.GetString("comboBoxStart.Items6"),
            resources.GetString("comboBoxStart.Items7"),
            resources.GetString("comboBoxStart.Items8"),
            resources.GetString("comboBoxStart.Items9")});
                this.comboBoxStart.ItemsSource = null;
                resources.ApplyResources(this.comboBoxStart, "comboBoxStart");
                this.comboBoxStart.Name = "comboBoxStart";
                this.comboBoxStart.SelectedIndexChanged += new System.EventHandler(this.comboBoxStart_SelectedIndexChanged);
                // 
                // labelStart
                // 
                resources.ApplyResources(this.labelStart, "labelStart");
                this.labelStart.Name = "labelStart";
                // 
                // comboBoxEnd
                // 
            this.bbTableLayout1.SetColumnSpan(this.comboBoxEnd, 3);
            this.comboBoxEnd.Command = null;
                this.comboBoxEnd.CommandParameter = null;
                this.comboBoxEnd.FormattingEnabled = true;
                this.comboBoxEnd.Items.AddRange(new object[] {
            resources.GetString("comboBoxEnd.Items"),
            resources.GetString("comboBoxEnd.Items1"),
            resources.GetString("comboBoxEnd.Items2"),
            resources.GetString("comboBoxEnd.Items3"),
            resources.GetString("comboBoxEnd.Items4"),
            resources.GetString("comboBoxEnd.Items5"),
            resources.GetString("comboBoxEnd.Items6"),
            resources.GetString("comboBoxEnd.Items7"),
            resources.GetString("comboBoxEnd.Items8"),
            resources.GetString("comboBoxEnd.Items9")});
                this.comboBoxEnd.ItemsSource = null;
                resources.ApplyResources(this.comboBoxEnd, "comboBoxEnd");
                this.comboBoxEnd.Name = "comboBoxEnd";
                this.comboBoxEnd.SelectedIndexChanged += new System.EventHandler(this.comboBoxEnd_SelectedIndexChanged);
                // 
                // labelEnd
                // 
                resources.ApplyResources(this.labelEnd, "labelEnd");
                this.labelEnd.Name = "labelEnd";
                // 
                // labelFontStyle
                // 
                resources.ApplyResources(this.labelFontStyle, "labelFontStyle");
                this.labelFontStyle.Name = "labelFontStyle";
                // 
                // toolStripFontStyle
                // 
                resources.ApplyResources(this.toolStripFontStyle, "toolStripFontStyle");
                this.toolStripFontStyle.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
                this.toolStripFontStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFontBold,
            this.toolStripButtonFontItalic,
            this.toolStripButtonFontUnderline,
            this.toolStripButtonFontStrikeThrough,
            this.toolStripSeparatorFont,
            this.toolStripButtonFontSuperscript,
            this.toolStripButtonFontSubscript});
                this.toolStripFontStyle.Name = "toolStripFontStyle";
                // 
                // toolStripButtonFontBold
                // 
                this.toolStripButtonFontBold.Command = null;
                this.toolStripButtonFontBold.CommandParameter = null;
                this.toolStripButtonFontBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonFontBold, "toolStripButtonFontBold");
                this.toolStripButtonFontBold.ImageName = null;
                this.toolStripButtonFontBold.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonFontBold.Name = "toolStripButtonFontBold";
                this.toolStripButtonFontBold.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonFontBold.Click += new System.EventHandler(this.toolStripButtonFontBold_Click);
                // 
                // toolStripButtonFontItalic
                // 
                this.toolStripButtonFontItalic.Command = null;
                this.toolStripButtonFontItalic.CommandParameter = null;
                this.toolStripButtonFontItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonFontItalic, "toolStripButtonFontItalic");
                this.toolStripButtonFontItalic.ImageName = null;
                this.toolStripButtonFontItalic.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonFontItalic.Name = "toolStripButtonFontItalic";
                this.toolStripButtonFontItalic.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonFontItalic.Click += new System.EventHandler(this.toolStripButtonFontItalic_Click);
                // 
                // toolStripButtonFontUnderline
                // 
                this.toolStripButtonFontUnderline.Command = null;
                this.toolStripButtonFontUnderline.CommandParameter = null;
                this.toolStripButtonFontUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonFontUnderline, "toolStripButtonFontUnderline");
                this.toolStripButtonFontUnderline.ImageName = null;
                this.toolStripButtonFontUnderline.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonFontUnderline.Name = "toolStripButtonFontUnderline";
                this.toolStripButtonFontUnderline.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonFontUnderline.Click += new System.EventHandler(this.toolStripButtonFontUnderline_Click);
                // 
                // toolStripButtonFontStrikeThrough
                // 
                this.toolStripButtonFontStrikeThrough.Command = null;
                this.toolStripButtonFontStrikeThrough.CommandParameter = null;
                this.toolStripButtonFontStrikeThrough.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonFontStrikeThrough, "toolStripButtonFontStrikeThrough");
                this.toolStripButtonFontStrikeThrough.ImageName = null;
                this.toolStripButtonFontStrikeThrough.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonFontStrikeThrough.Name = "toolStripButtonFontStrikeThrough";
                this.toolStripButtonFontStrikeThrough.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonFontStrikeThrough.Click += new System.EventHandler(this.toolStripButtonFontStrikeThrough_Click);
                // 
                // toolStripSeparatorFont
                // 
                this.toolStripSeparatorFont.IsActive = true;
                this.toolStripSeparatorFont.IsMarkupModeOnly = false;
                this.toolStripSeparatorFont.Name = "toolStripSeparatorFont";
                resources.ApplyResources(this.toolStripSeparatorFont, "toolStripSeparatorFont");
                // 
                // toolStripButtonFontSuperscript
                // 
                this.toolStripButtonFontSuperscript.Command = null;
                this.toolStripButtonFontSuperscript.CommandParameter = null;
                this.toolStripButtonFontSuperscript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonFontSuperscript, "toolStripButtonFontSuperscript");
                this.toolStripButtonFontSuperscript.ImageName = null;
                this.toolStripButtonFontSuperscript.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonFontSuperscript.Name = "toolStripButtonFontSuperscript";
                this.toolStripButtonFontSuperscript.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonFontSuperscript.Click += new System.EventHandler(this.toolStripButtonFontSuperscript_Click);
                // 
                // toolStripButtonFontSubscript
                // 
                this.toolStripButtonFontSubscript.Command = null;
                this.toolStripButtonFontSubscript.CommandParameter = null;
                this.toolStripButtonFontSubscript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonFontSubscript, "toolStripButtonFontSubscript");
                this.toolStripButtonFontSubscript.ImageName = null;
                this.toolStripButtonFontSubscript.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonFontSubscript.Name = "toolStripButtonFontSubscript";
                this.toolStripButtonFontSubscript.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonFontSubscript.Click += new System.EventHandler(this.toolStripButtonFontSubscript_Click);
                // 
                // labelJustify
                // 
                resources.ApplyResources(this.labelJustify, "labelJustify");
                this.labelJustify.Name = "labelJustify";
                // 
                // toolStripTextAlign
                // 
                resources.ApplyResources(this.toolStripTextAlign, "toolStripTextAlign");
                this.toolStripTextAlign.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
                this.toolStripTextAlign.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAlignLeft,
            this.toolStripButtonAlignCenter,
            this.toolStripButtonAlignRight,
            this.toolStripSeparatorAlignment,
            this.toolStripButtonVAlignTop,
            this.toolStripButtonVAlignMiddle,
            this.toolStripButtonVAlignBottom});
                this.toolStripTextAlign.Name = "toolStripTextAlign";
                // 
                // toolStripButtonAlignLeft
                // 
                this.toolStripButtonAlignLeft.Command = null;
                this.toolStripButtonAlignLeft.CommandParameter = null;
                this.toolStripButtonAlignLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonAlignLeft, "toolStripButtonAlignLeft");
                this.toolStripButtonAlignLeft.ImageName = null;
                this.toolStripButtonAlignLeft.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonAlignLeft.Name = "toolStripButtonAlignLeft";
                this.toolStripButtonAlignLeft.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonAlignLeft.Click += new System.EventHandler(this.toolStripButtonAlignLeft_Click);
                // 
                // toolStripButtonAlignCenter
                // 
                this.toolStripButtonAlignCenter.Command = null;
                this.toolStripButtonAlignCenter.CommandParameter = null;
                this.toolStripButtonAlignCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonAlignCenter, "toolStripButtonAlignCenter");
                this.toolStripButtonAlignCenter.ImageName = null;
                this.toolStripButtonAlignCenter.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonAlignCenter.Name = "toolStripButtonAlignCenter";
                this.toolStripButtonAlignCenter.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonAlignCenter.Click += new System.EventHandler(this.toolStripButtonAlignCenter_Click);
                // 
                // toolStripButtonAlignRight
                // 
                this.toolStripButtonAlignRight.Command = null;
                this.toolStripButtonAlignRight.CommandParameter = null;
                this.toolStripButtonAlignRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonAlignRight, "toolStripButtonAlignRight");
                this.toolStripButtonAlignRight.ImageName = null;
                this.toolStripButtonAlignRight.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonAlignRight.Name = "toolStripButtonAlignRight";
                this.toolStripButtonAlignRight.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonAlignRight.Click += new System.EventHandler(this.toolStripButtonAlignRight_Click);
                // 
                // toolStripSeparatorAlignment
                // 
                this.toolStripSeparatorAlignment.IsActive = true;
                this.toolStripSeparatorAlignment.IsMarkupModeOnly = false;
                this.toolStripSeparatorAlignment.Name = "toolStripSeparatorAlignment";
                resources.ApplyResources(this.toolStripSeparatorAlignment, "toolStripSeparatorAlignment");
                // 
                // toolStripButtonVAlignTop
                // 
                this.toolStripButtonVAlignTop.Command = null;
                this.toolStripButtonVAlignTop.CommandParameter = null;
                this.toolStripButtonVAlignTop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonVAlignTop, "toolStripButtonVAlignTop");
                this.toolStripButtonVAlignTop.ImageName = null;
                this.toolStripButtonVAlignTop.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonVAlignTop.Name = "toolStripButtonVAlignTop";
                this.toolStripButtonVAlignTop.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonVAlignTop.Click += new System.EventHandler(this.toolStripButtonVAlignTop_Click);
                // 
                // toolStripButtonVAlignMiddle
                // 
                this.toolStripButtonVAlignMiddle.Command = null;
                this.toolStripButtonVAlignMiddle.CommandParameter = null;
                this.toolStripButtonVAlignMiddle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonVAlignMiddle, "toolStripButtonVAlignMiddle");
                this.toolStripButtonVAlignMiddle.ImageName = null;
                this.toolStripButtonVAlignMiddle.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonVAlignMiddle.Name = "toolStripButtonVAlignMiddle";
                this.toolStripButtonVAlignMiddle.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonVAlignMiddle.Click += new System.EventHandler(this.toolStripButtonVAlignMiddle_Click);
                // 
                // toolStripButtonVAlignBottom
                // 
                this.toolStripButtonVAlignBottom.Command = null;
                this.toolStripButtonVAlignBottom.CommandParameter = null;
                this.toolStripButtonVAlignBottom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                resources.ApplyResources(this.toolStripButtonVAlignBottom, "toolStripButtonVAlignBottom");
                this.toolStripButtonVAlignBottom.ImageName = null;
                this.toolStripButtonVAlignBottom.Margin = new System.Windows.Forms.Padding(0);
                this.toolStripButtonVAlignBottom.Name = "toolStripButtonVAlignBottom";
                this.toolStripButtonVAlignBottom.Padding = new System.Windows.Forms.Padding(6);
                this.toolStripButtonVAlignBottom.Click += new System.EventHandler(this.toolStripButtonVAlignBottom_Click);
                // 
                // labelFont
                // 
                resources.ApplyResources(this.labelFont, "labelFont");
                this.labelFont.Name = "labelFont";
                // 
                // comboBoxFont
                // 
                resources.ApplyResources(this.comboBoxFont, "comboBoxFont");
            this.bbTableLayout1.SetColumnSpan(this.comboBoxFont, 4);
            this.comboBoxFont.Command = null;
                this.comboBoxFont.CommandParameter = null;
                this.comboBoxFont.FormattingEnabled = true;
                this.comboBoxFont.Items.AddRange(new object[] {
            resources.GetString("comboBoxFont.Items"),
            resources.GetString("comboBoxFont.Items1"),
            resources.GetString("comboBoxFont.Items2"),
            resources.GetString("comboBoxFont.Items3"),
            resources.GetString("comboBoxFont.Items4")});
                this.comboBoxFont.ItemsSource = null;
                this.comboBoxFont.Name = "comboBoxFont";
                this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
                // 
                // comboBoxFontSize
                // 
            this.bbTableLayout1.SetColumnSpan(this.comboBoxFontSize, 3);
            this.comboBoxFontSize.Command = null;
                this.comboBoxFontSize.CommandParameter = null;
                this.comboBoxFontSize.FormattingEnabled = true;
                resources.ApplyResources(this.comboBoxFontSize, "comboBoxFontSize");
                this.comboBoxFontSize.Name = "comboBoxFontSize";
                this.comboBoxFontSize.PropertyPanel = this;
                this.comboBoxFontSize.SelectionStart = 0;
                // 
                // labelFontSize
                // 
                resources.ApplyResources(this.labelFontSize, "labelFontSize");
                this.labelFontSize.Name = "labelFontSize";
                // 
                // buttonGroup
                // 
                this.buttonGroup.Command = null;
                this.buttonGroup.CommandParameter = null;
                this.buttonGroup.ImageName = null;
                resources.ApplyResources(this.buttonGroup, "buttonGroup");
                this.buttonGroup.Name = "buttonGroup";
                this.buttonGroup.ToolTipText = "";
                this.buttonGroup.UseVisualStyleBackColor = false;
                this.buttonGroup.Click += new System.EventHandler(this.buttonGroup_Click);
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
                // 
                // panelAlignmentHolder
                // 
            this.bbTableLayout1.SetColumnSpan(this.panelAlignmentHolder, 4);
            this.panelAlignmentHolder.Controls.Add(this.toolStripTextAlign);
                resources.ApplyResources(this.panelAlignmentHolder, "panelAlignmentHolder");
                this.panelAlignmentHolder.Name = "panelAlignmentHolder";
                // 
                // panelStyleHolder
                // 
            this.bbTableLayout1.SetColumnSpan(this.panelStyleHolder, 4);
            this.panelStyleHolder.Controls.Add(this.toolStripFontStyle);
                resources.ApplyResources(this.panelStyleHolder, "panelStyleHolder");
                this.panelStyleHolder.Name = "panelStyleHolder";
                // 
                // buttonChangeMultipleColors
                // 
            this.bbTableLayout1.SetColumnSpan(this.buttonChangeMultipleColors, 3);
            this.buttonChangeMultipleColors.Command = null;
                this.buttonChangeMultipleColors.CommandParameter = null;
                this.buttonChangeMultipleColors.ImageName = null;
                resources.ApplyResources(this.buttonChangeMultipleColors, "buttonChangeMultipleColors");
                this.buttonChangeMultipleColors.Name = "buttonChangeMultipleColors";
                this.buttonChangeMultipleColors.ToolTipText = "";
                this.buttonChangeMultipleColors.UseVisualStyleBackColor = false;
                this.buttonChangeMultipleColors.Click += new System.EventHandler(this.buttonChangeMultipleColors_Click);
                // 
                // numericUpDownMaskTolerance
                // 
                resources.ApplyResources(this.numericUpDownMaskTolerance, "numericUpDownMaskTolerance");
            this.bbTableLayout1.SetColumnSpan(this.numericUpDownMaskTolerance, 2);
            this.numericUpDownMaskTolerance.DecimalPlaces = 0;
                this.numericUpDownMaskTolerance.Increment = new decimal(new int[] {
                        1,
                        0,
                        0,
                        0
                        });
                this.numericUpDownMaskTolerance.Maximum = new decimal(new int[] {
                        20,
                        0,
                        0,
                        0
                        });
                this.numericUpDownMaskTolerance.Minimum = new decimal(new int[] {
                        0,
                        0,
                        0,
                        0
                        });
                this.numericUpDownMaskTolerance.Name = "numericUpDownMaskTolerance";
                this.numericUpDownMaskTolerance.Value = new decimal(new int[] {
                        0,
                        0,
                        0,
                        0
                        });
                this.numericUpDownMaskTolerance.ValueChanged += new System.EventHandler(this.numericUpDownMaskTolerance_ValueChanged);
                // 
                // labelMaskPlusMinus
                // 
                resources.ApplyResources(this.labelMaskPlusMinus, "labelMaskPlusMinus");
                this.labelMaskPlusMinus.Name = "labelMaskPlusMinus";
                // 
                // numericUpDownFillOpacity
                // 
                resources.ApplyResources(this.numericUpDownFillOpacity, "numericUpDownFillOpacity");
            this.bbTableLayout1.SetColumnSpan(this.numericUpDownFillOpacity, 3);
            this.numericUpDownFillOpacity.DecimalPlaces = 0;
                this.numericUpDownFillOpacity.Increment = new decimal(new int[] {
                        10,
                        0,
                        0,
                        0
                        });
                this.numericUpDownFillOpacity.Maximum = new decimal(new int[] {
                                                           100,
                                                           0,
                                                           0,
                                                           0
                                                           });
                this.numericUpDownFillOpacity.Minimum = new decimal(new int[] {
                                                           0,
                                                           0,
                                                           0,
                                                           0
                                                           });
                this.numericUpDownFillOpacity.Name = "numericUpDownFillOpacity";
                this.numericUpDownFillOpacity.Value = new decimal(new int[] {
                        100,
                        0,
                        0,
                        0
                });
                this.numericUpDownFillOpacity.ValueChanged += new System.EventHandler(this.numericUpDownFillOpacity_ValueChanged);
                // 
                // labelFillOpacity
                // 
                resources.ApplyResources(this.labelFillOpacity, "labelFillOpacity");
                this.labelFillOpacity.Name = "labelFillOpacity";
                // 
                // checkBoxShowCaption
                // 
            this.bbTableLayout1.SetColumnSpan(this.checkBoxShowCaption, 3);
            this.checkBoxShowCaption.Command = null;
                this.checkBoxShowCaption.CommandParameter = null;
                resources.ApplyResources(this.checkBoxShowCaption, "checkBoxShowCaption");
                this.checkBoxShowCaption.Name = "checkBoxShowCaption";
                this.checkBoxShowCaption.UseVisualStyleBackColor = false;
                this.checkBoxShowCaption.AutoSize = true;
                this.checkBoxShowCaption.CheckedChanged += new System.EventHandler(this.checkBoxShowCaption_CheckedChanged);
                // 
                // checkBoxBlendMode
                // 
            this.bbTableLayout1.SetColumnSpan(this.checkBoxBlendMode, 3);
            this.checkBoxBlendMode.Command = null;
                this.checkBoxBlendMode.CommandParameter = null;
                resources.ApplyResources(this.checkBoxBlendMode, "checkBoxBlendMode");
                this.checkBoxBlendMode.Name = "checkBoxBlendMode";
                this.checkBoxBlendMode.UseVisualStyleBackColor = false;
                this.checkBoxBlendMode.AutoSize = true;
                this.checkBoxBlendMode.CheckedChanged += new System.EventHandler(this.checkBoxBlendMode_CheckedChanged);
                // 
                // comboBoxLineStyle
                // 
                resources.ApplyResources(this.comboBoxLineStyle, "comboBoxLineStyle");
            this.bbTableLayout1.SetColumnSpan(this.comboBoxLineStyle, 4);
            this.comboBoxLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxLineStyle.FormattingEnabled = true;
                this.comboBoxLineStyle.ItemSizeFactor = 1;
                this.comboBoxLineStyle.Name = "comboBoxLineStyle";
                this.comboBoxLineStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxLineStyle_SelectedIndexChanged);
                // 
                // labelLineStyle
                // 
                resources.ApplyResources(this.labelLineStyle, "labelLineStyle");
                this.labelLineStyle.Name = "labelLineStyle";
                // 
                // comboBoxHatch
                // 
                resources.ApplyResources(this.comboBoxHatch, "comboBoxHatch");
            this.bbTableLayout1.SetColumnSpan(this.comboBoxHatch, 4);
            this.comboBoxHatch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxHatch.FormattingEnabled = true;
                this.comboBoxHatch.ItemSizeFactor = 1;
                this.comboBoxHatch.Name = "comboBoxHatch";
                this.comboBoxHatch.SelectedIndexChanged += new System.EventHandler(this.comboBoxHatch_SelectedIndexChanged);
                // 
                // labelHatch
                // 
                resources.ApplyResources(this.labelHatch, "labelHatch");
                this.labelHatch.Name = "labelHatch";
                // 
                // labelHatchScale
                // 
                resources.ApplyResources(this.labelHatchScale, "labelHatchScale");
                this.labelHatchScale.Name = "labelHatchScale";
                // 
                // numericUpDownHatchScale
                // 
                resources.ApplyResources(this.numericUpDownHatchScale, "numericUpDownHatchScale");
            this.bbTableLayout1.SetColumnSpan(this.numericUpDownHatchScale, 3);
            this.numericUpDownHatchScale.DecimalPlaces = 0;
                this.numericUpDownHatchScale.Increment = new decimal(new int[] {
                        10,
                        0,
                        0,
                        0
                        });
                this.numericUpDownHatchScale.Maximum = new decimal(new int[] {
                        200,
                        0,
                        0,
                        0
                        });
                this.numericUpDownHatchScale.Minimum = new decimal(new int[] {
                        50,
                        0,
                        0,
                        0
                });
                this.numericUpDownHatchScale.Name = "numericUpDownHatchScale";
                this.numericUpDownHatchScale.Value = new decimal(new int[] {
                        100,
                        0,
                        0,
                        0
                });
                this.numericUpDownHatchScale.ValueChanged += new System.EventHandler(this.numericUpDownHatchScale_ValueChanged);
                // 
                // buttonHatchColor
                // 
                resources.ApplyResources(this.buttonHatchColor, "buttonHatchColor");
                this.buttonHatchColor.Name = "buttonHatchColor";
                // 
                // checkBoxAutoFontSize
                // 
                this.checkBoxAutoFontSize.Command = null;
                this.checkBoxAutoFontSize.CommandParameter = null;
                resources.ApplyResources(this.checkBoxAutoFontSize, "checkBoxAutoFontSize");
                this.checkBoxAutoFontSize.Name = "checkBoxAutoFontSize";
                this.checkBoxAutoFontSize.UseVisualStyleBackColor = false;
                this.checkBoxAutoFontSize.AutoSize = true;
                this.checkBoxAutoFontSize.CheckedChanged += new System.EventHandler(this.checkBoxAutoFontSize_CheckedChanged);
                // 
                // checkBoxCloudInvert
                // 
                this.checkBoxCloudInvert.Command = null;
                this.checkBoxCloudInvert.CommandParameter = null;
                resources.ApplyResources(this.checkBoxCloudInvert, "checkBoxCloudInvert");
                this.checkBoxCloudInvert.Name = "checkBoxCloudInvert";
                this.checkBoxCloudInvert.UseVisualStyleBackColor = false;
                this.checkBoxCloudInvert.AutoSize = true;
                this.checkBoxCloudInvert.CheckedChanged += new System.EventHandler(this.checkBoxCloudInvert_CheckedChanged);
                // 
                // labelCloudSize
                // 
                resources.ApplyResources(this.labelCloudSize, "labelCloudSize");
                this.labelCloudSize.Name = "labelCloudSize";
                // 
                // numericUpDownCloudSize
                // 
                resources.ApplyResources(this.numericUpDownCloudSize, "numericUpDownCloudSize");
            this.bbTableLayout1.SetColumnSpan(this.numericUpDownCloudSize, 3);
            this.numericUpDownCloudSize.DecimalPlaces = 2;
                this.numericUpDownCloudSize.Increment = new decimal(new int[] {
                        25,
                        0,
                        0,
                        131072
                        });
                this.numericUpDownCloudSize.Maximum = new decimal(new int[] {
                        10,
                        0,
                        0,
                        0
                        });
                this.numericUpDownCloudSize.Minimum = new decimal(new int[] {
                        0,
                        0,
                        0,
                        0
                });
                this.numericUpDownCloudSize.Name = "numericUpDownCloudSize";
                this.numericUpDownCloudSize.Value = new decimal(new int[] {
                        1,
                        0,
                        0,
                        0
                });
                this.numericUpDownCloudSize.ValueChanged += new System.EventHandler(this.numericUpDownCloudSize_ValueChanged);
                // 
                // comboBoxEndScale
                // 
                this.comboBoxEndScale.Command = null;
                this.comboBoxEndScale.CommandParameter = null;
                this.comboBoxEndScale.FormattingEnabled = true;
                this.comboBoxEndScale.ItemsSource = null;
                resources.ApplyResources(this.comboBoxEndScale, "comboBoxEndScale");
                this.comboBoxEndScale.Name = "comboBoxEndScale";
                // 
                // comboBoxStartScale
                // 
                this.comboBoxStartScale.Command = null;
                this.comboBoxStartScale.CommandParameter = null;
                this.comboBoxStartScale.FormattingEnabled = true;
                this.comboBoxStartScale.ItemsSource = null;
                resources.ApplyResources(this.comboBoxStartScale, "comboBoxStartScale");
                this.comboBoxStartScale.Name = "comboBoxStartScale";
                // 
                // buttonEdit
                // 
                this.buttonEdit.Command = null;
                this.buttonEdit.CommandParameter = null;
                this.buttonEdit.ImageName = null;
                resources.ApplyResources(this.buttonEdit, "buttonEdit");
                this.buttonEdit.Name = "buttonEdit";
                this.buttonEdit.ToolTipText = "";
                this.buttonEdit.UseVisualStyleBackColor = false;
                this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
                // 
                // contextMenuStripShowCaption
                // 
#pragma warning disable CA1303
                this.contextMenuStripShowCaption.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                    this.labelToolStripMenuItem,
                    this.lengthToolStripMenuItem,
                    this.areaToolStripMenuItem,
                    this.volumeToolStripMenuItem,
                    this.depthToolStripMenuItem,
                    this.wallAreaToolStripMenuItem,
                    this.widthToolStripMenuItem,
                    this.heightToolStripMenuItem,
                    this.diameterToolStripMenuItem,
                    this.slopeToolStripMenuItem,
                    this.riseDropToolStripMenuItem,
                    this.angleToolStripMenuItem,
                    this.arcToolStripMenuItem});
#pragma warning restore CA1303
                this.contextMenuStripShowCaption.Name = "contextMenuStripShowCaption";
                resources.ApplyResources(this.contextMenuStripShowCaption, "contextMenuStripShowCaption");
                this.contextMenuStripShowCaption.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.contextMenuStripShowCaption_Closing);
                this.contextMenuStripShowCaption.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripShowCaption_Opening);
                this.contextMenuStripShowCaption.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStripShowCaption_ItemClicked);
                // 
                // labelToolStripMenuItem
                // 
                this.labelToolStripMenuItem.AllowMultiSelect = false;
                this.labelToolStripMenuItem.CheckOnClick = true;
                this.labelToolStripMenuItem.Command = null;
                this.labelToolStripMenuItem.CommandParameter = null;
                this.labelToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.labelToolStripMenuItem, "labelToolStripMenuItem");
                this.labelToolStripMenuItem.ImageName = null;
                this.labelToolStripMenuItem.IsActive = true;
                this.labelToolStripMenuItem.IsMarkupModeOnly = false;
                this.labelToolStripMenuItem.Key = null;
                this.labelToolStripMenuItem.Name = "labelToolStripMenuItem";
                this.labelToolStripMenuItem.Tag = "128";
                // 
                // lengthToolStripMenuItem
                // 
                this.lengthToolStripMenuItem.AllowMultiSelect = false;
                this.lengthToolStripMenuItem.CheckOnClick = true;
                this.lengthToolStripMenuItem.Command = null;
                this.lengthToolStripMenuItem.CommandParameter = null;
                this.lengthToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.lengthToolStripMenuItem, "lengthToolStripMenuItem");
                this.lengthToolStripMenuItem.ImageName = null;
                this.lengthToolStripMenuItem.IsActive = true;
                this.lengthToolStripMenuItem.IsMarkupModeOnly = false;
                this.lengthToolStripMenuItem.Key = null;
                this.lengthToolStripMenuItem.Name = "lengthToolStripMenuItem";
                this.lengthToolStripMenuItem.Tag = "2";
                // 
                // areaToolStripMenuItem
                // 
                this.areaToolStripMenuItem.AllowMultiSelect = false;
                this.areaToolStripMenuItem.CheckOnClick = true;
                this.areaToolStripMenuItem.Command = null;
                this.areaToolStripMenuItem.CommandParameter = null;
                this.areaToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.areaToolStripMenuItem, "areaToolStripMenuItem");
                this.areaToolStripMenuItem.ImageName = null;
                this.areaToolStripMenuItem.IsActive = true;
                this.areaToolStripMenuItem.IsMarkupModeOnly = false;
                this.areaToolStripMenuItem.Key = null;
                this.areaToolStripMenuItem.Name = "areaToolStripMenuItem";
                this.areaToolStripMenuItem.Tag = "1";
                // 
                // volumeToolStripMenuItem
                // 
                this.volumeToolStripMenuItem.AllowMultiSelect = false;
                this.volumeToolStripMenuItem.CheckOnClick = true;
                this.volumeToolStripMenuItem.Command = null;
                this.volumeToolStripMenuItem.CommandParameter = null;
                this.volumeToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.volumeToolStripMenuItem, "volumeToolStripMenuItem");
                this.volumeToolStripMenuItem.ImageName = null;
                this.volumeToolStripMenuItem.IsActive = true;
                this.volumeToolStripMenuItem.IsMarkupModeOnly = false;
                this.volumeToolStripMenuItem.Key = null;
                this.volumeToolStripMenuItem.Name = "volumeToolStripMenuItem";
                this.volumeToolStripMenuItem.Tag = "4";
                // 
                // depthToolStripMenuItem
                // 
                this.depthToolStripMenuItem.AllowMultiSelect = false;
                this.depthToolStripMenuItem.CheckOnClick = true;
                this.depthToolStripMenuItem.Command = null;
                this.depthToolStripMenuItem.CommandParameter = null;
                this.depthToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.depthToolStripMenuItem, "depthToolStripMenuItem");
                this.depthToolStripMenuItem.ImageName = null;
                this.depthToolStripMenuItem.IsActive = true;
                this.depthToolStripMenuItem.IsMarkupModeOnly = false;
                this.depthToolStripMenuItem.Key = null;
                this.depthToolStripMenuItem.Name = "depthToolStripMenuItem";
                this.depthToolStripMenuItem.Tag = "8";
                // 
                // wallAreaToolStripMenuItem
                // 
                this.wallAreaToolStripMenuItem.AllowMultiSelect = false;
                this.wallAreaToolStripMenuItem.CheckOnClick = true;
                this.wallAreaToolStripMenuItem.Command = null;
                this.wallAreaToolStripMenuItem.CommandParameter = null;
                this.wallAreaToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.wallAreaToolStripMenuItem, "wallAreaToolStripMenuItem");
                this.wallAreaToolStripMenuItem.ImageName = null;
                this.wallAreaToolStripMenuItem.IsActive = true;
                this.wallAreaToolStripMenuItem.IsMarkupModeOnly = false;
                this.wallAreaToolStripMenuItem.Key = null;
                this.wallAreaToolStripMenuItem.Name = "wallAreaToolStripMenuItem";
                this.wallAreaToolStripMenuItem.Tag = "16";
                // 
                // widthToolStripMenuItem
                // 
                this.widthToolStripMenuItem.AllowMultiSelect = false;
                this.widthToolStripMenuItem.CheckOnClick = true;
                this.widthToolStripMenuItem.Command = null;
                this.widthToolStripMenuItem.CommandParameter = null;
                this.widthToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.widthToolStripMenuItem, "widthToolStripMenuItem");
                this.widthToolStripMenuItem.ImageName = null;
                this.widthToolStripMenuItem.IsActive = true;
                this.widthToolStripMenuItem.IsMarkupModeOnly = false;
                this.widthToolStripMenuItem.Key = null;
                this.widthToolStripMenuItem.Name = "widthToolStripMenuItem";
                this.widthToolStripMenuItem.Tag = "32";
                // 
                // heightToolStripMenuItem
                // 
                this.heightToolStripMenuItem.AllowMultiSelect = false;
                this.heightToolStripMenuItem.CheckOnClick = true;
                this.heightToolStripMenuItem.Command = null;
                this.heightToolStripMenuItem.CommandParameter = null;
                this.heightToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.heightToolStripMenuItem, "heightToolStripMenuItem");
                this.heightToolStripMenuItem.ImageName = null;
                this.heightToolStripMenuItem.IsActive = true;
                this.heightToolStripMenuItem.IsMarkupModeOnly = false;
                this.heightToolStripMenuItem.Key = null;
                this.heightToolStripMenuItem.Name = "heightToolStripMenuItem";
                this.heightToolStripMenuItem.Tag = "64";
                // 
                // diameterToolStripMenuItem
                // 
                this.diameterToolStripMenuItem.AllowMultiSelect = false;
                this.diameterToolStripMenuItem.CheckOnClick = true;
                this.diameterToolStripMenuItem.Command = null;
                this.diameterToolStripMenuItem.CommandParameter = null;
                this.diameterToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.diameterToolStripMenuItem, "diameterToolStripMenuItem");
                this.diameterToolStripMenuItem.ImageName = null;
                this.diameterToolStripMenuItem.IsActive = true;
                this.diameterToolStripMenuItem.IsMarkupModeOnly = false;
                this.diameterToolStripMenuItem.Key = null;
                this.diameterToolStripMenuItem.Name = "diameterToolStripMenuItem";
                this.diameterToolStripMenuItem.Tag = "256";
                // 
                // slopeToolStripMenuItem
                // 
                this.slopeToolStripMenuItem.AllowMultiSelect = false;
                this.slopeToolStripMenuItem.CheckOnClick = true;
                this.slopeToolStripMenuItem.Command = null;
                this.slopeToolStripMenuItem.CommandParameter = null;
                this.slopeToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.slopeToolStripMenuItem, "slopeToolStripMenuItem");
                this.slopeToolStripMenuItem.ImageName = null;
                this.slopeToolStripMenuItem.IsActive = true;
                this.slopeToolStripMenuItem.IsMarkupModeOnly = false;
                this.slopeToolStripMenuItem.Key = null;
                this.slopeToolStripMenuItem.Name = "slopeToolStripMenuItem";
                this.slopeToolStripMenuItem.Tag = "2048";
                // 
                // riseDropToolStripMenuItem
                // 
                this.riseDropToolStripMenuItem.AllowMultiSelect = false;
                this.riseDropToolStripMenuItem.CheckOnClick = true;
                this.riseDropToolStripMenuItem.Command = null;
                this.riseDropToolStripMenuItem.CommandParameter = null;
                this.riseDropToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.riseDropToolStripMenuItem, "riseDropToolStripMenuItem");
                this.riseDropToolStripMenuItem.ImageName = null;
                this.riseDropToolStripMenuItem.IsActive = true;
                this.riseDropToolStripMenuItem.IsMarkupModeOnly = false;
                this.riseDropToolStripMenuItem.Key = null;
                this.riseDropToolStripMenuItem.Name = "riseDropToolStripMenuItem";
                this.riseDropToolStripMenuItem.Tag = "512";
                // 
                // angleToolStripMenuItem
                // 
                this.angleToolStripMenuItem.AllowMultiSelect = false;
                this.angleToolStripMenuItem.CheckOnClick = true;
                this.angleToolStripMenuItem.Command = null;
                this.angleToolStripMenuItem.CommandParameter = null;
                this.angleToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.angleToolStripMenuItem, "angleToolStripMenuItem");
                this.angleToolStripMenuItem.ImageName = null;
                this.angleToolStripMenuItem.IsActive = true;
                this.angleToolStripMenuItem.IsMarkupModeOnly = false;
                this.angleToolStripMenuItem.Key = null;
                this.angleToolStripMenuItem.Name = "angleToolStripMenuItem";
                this.angleToolStripMenuItem.Tag = "1024";
                // 
                // arcToolStripMenuItem
                // 
                this.arcToolStripMenuItem.AllowMultiSelect = false;
                this.arcToolStripMenuItem.CheckOnClick = true;
                this.arcToolStripMenuItem.Command = null;
                this.arcToolStripMenuItem.CommandParameter = null;
                this.arcToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                resources.ApplyResources(this.arcToolStripMenuItem, "arcToolStripMenuItem");
                this.arcToolStripMenuItem.ImageName = null;
                this.arcToolStripMenuItem.IsActive = true;
                this.arcToolStripMenuItem.IsMarkupModeOnly = false;
                this.arcToolStripMenuItem.Key = null;
                this.arcToolStripMenuItem.Name = "arcToolStripMenuItem";
                this.arcToolStripMenuItem.Tag = "4096";
                // 
                // radioButtonAlignHorizontal
                // 
            this.bbTableLayout1.SetColumnSpan(this.radioButtonAlignHorizontal, 3);
            this.radioButtonAlignHorizontal.Command = null;
                this.radioButtonAlignHorizontal.CommandParameter = null;
                resources.ApplyResources(this.radioButtonAlignHorizontal, "radioButtonAlignHorizontal");
                this.radioButtonAlignHorizontal.Name = "radioButtonAlignHorizontal";
                this.radioButtonAlignHorizontal.TabStop = true;
                this.radioButtonAlignHorizontal.UseVisualStyleBackColor = false;
                this.radioButtonAlignHorizontal.AutoSize = true;
                this.radioButtonAlignHorizontal.CheckedChanged += new System.EventHandler(this.radioButtonAlignHorizontal_CheckedChanged);
                // 
                // radioButtonAlignOnSegment
                // 
            this.bbTableLayout1.SetColumnSpan(this.radioButtonAlignOnSegment, 3);
            this.radioButtonAlignOnSegment.Command = null;
                this.radioButtonAlignOnSegment.CommandParameter = null;
                resources.ApplyResources(this.radioButtonAlignOnSegment, "radioButtonAlignOnSegment");
                this.radioButtonAlignOnSegment.Name = "radioButtonAlignOnSegment";
                this.radioButtonAlignOnSegment.TabStop = true;
                this.radioButtonAlignOnSegment.UseVisualStyleBackColor = false;
                this.radioButtonAlignOnSegment.CheckedChanged += new System.EventHandler(this.radioButtonAlignOnSegment_CheckedChanged);
                this.radioButtonAlignOnSegment.AutoSize = true;
                // 
                // checkBoxShowSegmentValues
                // 
            this.bbTableLayout1.SetColumnSpan(this.checkBoxShowSegmentValues, 4);
            this.checkBoxShowSegmentValues.Command = null;
                this.checkBoxShowSegmentValues.CommandParameter = null;
                resources.ApplyResources(this.checkBoxShowSegmentValues, "checkBoxShowSegmentValues");
                this.checkBoxShowSegmentValues.Name = "checkBoxShowSegmentValues";
                this.checkBoxShowSegmentValues.UseVisualStyleBackColor = false;
                this.checkBoxShowSegmentValues.AutoSize = true;
                this.checkBoxShowSegmentValues.CheckedChanged += new System.EventHandler(this.checkBoxShowSegmentValues_CheckedChanged);
                // 
                // bbTableLayout1
                // 
                resources.ApplyResources(this.bbTableLayout1, "bbTableLayout1");
                this.bbTableLayout1.Controls.Add(this.labelColor, 0, 0);
                this.bbTableLayout1.Controls.Add(this.panelStyleHolder, 1, 20);
                this.bbTableLayout1.Controls.Add(this.panelAlignmentHolder, 1, 19);
                this.bbTableLayout1.Controls.Add(this.numericUpDownThickness, 1, 7);
                this.bbTableLayout1.Controls.Add(this.buttonTextColor, 1, 18);
                this.bbTableLayout1.Controls.Add(this.radioButtonAlignHorizontal, 2, 14);
                this.bbTableLayout1.Controls.Add(this.comboBoxFontSize, 1, 17);
                this.bbTableLayout1.Controls.Add(this.numericUpDownOpacity, 1, 5);
                this.bbTableLayout1.Controls.Add(this.numericUpDownCloudSize, 1, 9);
                this.bbTableLayout1.Controls.Add(this.buttonColor, 1, 0);
                this.bbTableLayout1.Controls.Add(this.comboBoxEnd, 1, 11);
                this.bbTableLayout1.Controls.Add(this.radioButtonAlignOnSegment, 2, 13);
                this.bbTableLayout1.Controls.Add(this.comboBoxStart, 1, 10);
                this.bbTableLayout1.Controls.Add(this.comboBoxLineStyle, 1, 8);
                this.bbTableLayout1.Controls.Add(this.buttonChangeMultipleColors, 2, 0);
                this.bbTableLayout1.Controls.Add(this.checkBoxShowSegmentValues, 1, 12);
                this.bbTableLayout1.Controls.Add(this.buttonFillColor, 1, 1);
                this.bbTableLayout1.Controls.Add(this.numericUpDownFillOpacity, 1, 6);
                this.bbTableLayout1.Controls.Add(this.labelThickness, 0, 7);
                this.bbTableLayout1.Controls.Add(this.numericUpDownHatchScale, 1, 4);
                this.bbTableLayout1.Controls.Add(this.labelFillColor, 0, 1);
                this.bbTableLayout1.Controls.Add(this.comboBoxHatch, 1, 3);
                this.bbTableLayout1.Controls.Add(this.checkBoxBlendMode, 2, 1);
                this.bbTableLayout1.Controls.Add(this.labelOpacity, 0, 5);
                this.bbTableLayout1.Controls.Add(this.buttonTransparentColor, 1, 2);
                this.bbTableLayout1.Controls.Add(this.labelMaskPlusMinus, 2, 2);
                this.bbTableLayout1.Controls.Add(this.checkBoxShowCaption, 1, 15);
                this.bbTableLayout1.Controls.Add(this.labelCloudSize, 0, 9);
                this.bbTableLayout1.Controls.Add(this.comboBoxFont, 1, 16);
                this.bbTableLayout1.Controls.Add(this.numericUpDownMaskTolerance, 3, 2);
                this.bbTableLayout1.Controls.Add(this.labelTransparentColor, 0, 2);
                this.bbTableLayout1.Controls.Add(this.labelTextColor, 0, 18);
                this.bbTableLayout1.Controls.Add(this.labelHatch, 0, 3);
                this.bbTableLayout1.Controls.Add(this.labelFontStyle, 0, 20);
                this.bbTableLayout1.Controls.Add(this.labelFont, 0, 16);
                this.bbTableLayout1.Controls.Add(this.labelJustify, 0, 19);
                this.bbTableLayout1.Controls.Add(this.labelHatchScale, 0, 4);
                this.bbTableLayout1.Controls.Add(this.labelFontSize, 0, 17);
                this.bbTableLayout1.Controls.Add(this.labelFillOpacity, 0, 6);
                this.bbTableLayout1.Controls.Add(this.labelLineStyle, 0, 8);
                this.bbTableLayout1.Controls.Add(this.labelStart, 0, 10);
                this.bbTableLayout1.Controls.Add(this.labelEnd, 0, 11);
                this.bbTableLayout1.Controls.Add(this.checkBoxCloudInvert, 4, 9);
                this.bbTableLayout1.Controls.Add(this.comboBoxStartScale, 4, 10);
                this.bbTableLayout1.Controls.Add(this.comboBoxEndScale, 4, 11);
                this.bbTableLayout1.Controls.Add(this.buttonEdit, 4, 15);
                this.bbTableLayout1.Controls.Add(this.checkBoxAutoFontSize, 4, 17);
                this.bbTableLayout1.Name = "bbTableLayout1";
                // 
                // AnnotationMultiPropertyPanel
                // 
                resources.ApplyResources(this, "$this");
                this.Name = "AnnotationMultiPropertyPanel";
                this.Controls.SetChildIndex(this.panelMain, 0);
                this.panelMain.ResumeLayout(false);
                this.collapsePanelAppearance.ResumeLayout(false);
                this.collapsePanelOptions.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
                this.toolStripFontStyle.ResumeLayout(false);
                this.toolStripFontStyle.PerformLayout();
                this.toolStripTextAlign.ResumeLayout(false);
                this.toolStripTextAlign.PerformLayout();
                this.panelAlignmentHolder.ResumeLayout(false);
                this.panelAlignmentHolder.PerformLayout();
                this.panelStyleHolder.ResumeLayout(false);
                this.panelStyleHolder.PerformLayout();
                ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaskTolerance)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFillOpacity)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHatchScale)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCloudSize)).EndInit();
                this.contextMenuStripShowCaption.ResumeLayout(false);
                this.bbTableLayout1.ResumeLayout(false);
                this.bbTableLayout1.PerformLayout();
                this.ResumeLayout(false);
            }
        }
    }
