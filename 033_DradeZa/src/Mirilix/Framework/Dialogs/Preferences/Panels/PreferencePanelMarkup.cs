/*
 * Shows the markup preferences as check boxes, two drop-down lists and a popup opacity spinner,
 * and copies values between these controls and the static PreferenceKeg settings. LoadSettings
 * fills each control from PreferenceKeg, and SaveSettings writes each control's current state
 * back. Between those two calls the controls are the only state this panel holds, so calling
 * SaveSettings without a prior LoadSettings stores the designer defaults. The print-popups check
 * box decides whether the opacity spinner and its label are enabled, both at load and later
 * through its CheckedChanged handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix;
using DradeZa;
using DradeZa.PDFTypes;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    public class PreferencePanelMarkup : APreferencePanel
    {
        private IContainer   components;
        private GroupBox     groupBoxMarkup;
        private CheckBox     checkBoxAutoSetAsDefault;
        private CheckBox     checkBoxCopySelectedTextIntoTextMarkups;
        private CheckBox     checkBoxStickyInterractions;
        private CheckBox     checkBoxAutoSizeFreeText;
        private Label        labelCopySelectedTextDescription;
        private ComboBox     comboBoxDefaultImageEncoding;
        private Label        labelDefaultImageEncoding;
        private CheckBox     checkBoxEmbedFonts;
        private CheckBox     checkBoxShowAuthorAndDateInPopup;
        private ComboBox     comboBoxDragBehaviorForShapes;
        private Label        labelDragBehaviorForShapes;
        private CheckBox     checkBoxPrintPopups;
        private NumericUpDown numericUpDownPopupOpacity;
        private Label        labelPopupOpacity;
        private CheckBox     checkBoxUseRelativePathsForHyperlinks;
        private CheckBox     checkBoxRetainLayerInfo;
        private CheckBox     checkBoxActionSetNewWindow;
        
        public PreferencePanelMarkup()
        {
            this.InitializeComponent();
        }
        
        public override string Category
        {
            get
            {
                return Resources.StrPreferencePanelMarkup;
            }
        }
        
        public override string Key
        {
            get
            {
                return "Markup";
            }
        }

        /// <summary>
        /// Setting NumericUpDown.Value outside the spinner's Minimum..Maximum range throws
        /// ArgumentOutOfRangeException, and the Minimum here is 10. Setting a ComboBox
        /// SelectedIndex outside -1..Count-1 also throws. PreferenceKeg must therefore hold values
        /// inside these bounds.
        /// </summary>
        public override void LoadSettings()
        {
            this.checkBoxStickyInterractions.Checked = PreferenceKeg.Reuse;
            this.checkBoxAutoSetAsDefault.Checked = PreferenceKeg.DynamicDefault;
            this.checkBoxAutoSizeFreeText.Checked = PreferenceKeg.AutoSizeFreeText;
            this.checkBoxEmbedFonts.Checked = PreferenceKeg.MarkupEmbedFonts;
            this.checkBoxShowAuthorAndDateInPopup.Checked = PreferenceKeg.ShowAuthorAndDateInPopups;

            this.checkBoxPrintPopups.Checked = PreferenceKeg.PrintPopups;
            this.numericUpDownPopupOpacity.Value = PreferenceKeg.PrintPopupsOpacity;

            this.checkBoxCopySelectedTextIntoTextMarkups.Checked = PreferenceKeg.CopyTextIntoTextMarkups;
            this.checkBoxRetainLayerInfo.Checked = PreferenceKeg.MarkupRetainLayerInfoOnCopy;
            this.checkBoxUseRelativePathsForHyperlinks.Checked = PreferenceKeg.UseRelativePaths;
            this.checkBoxActionSetNewWindow.Checked = PreferenceKeg.ActionSetNewWindow;

            // The encoding is stored as an ImageTypeEnum and shown by list position. For example,
            // enum value 2 selects the third entry, the resource string Items2. SaveSettings casts
            // the position back the same way, so the list order must match the enum.
            this.comboBoxDefaultImageEncoding.SelectedIndex = (int)PreferenceKeg.DefaultImageEncoding;
            this.comboBoxDragBehaviorForShapes.SelectedIndex = PreferenceKeg.DragBehaviorForShapes;

            // CheckedChanged fires only when Checked actually changes. If the loaded value equals
            // the box's current state, the handler does not run, so the enabled state is synced
            // here explicitly.
            this.numericUpDownPopupOpacity.Enabled = this.labelPopupOpacity.Enabled = this.checkBoxPrintPopups.Checked;
        }
        
        /// <summary>
        /// Each control is written back as it stands. A list with nothing selected gives
        /// SelectedIndex -1, and that -1 is stored, cast to ImageTypeEnum for the encoding.
        /// </summary>
        public override void SaveSettings()
        {
            PreferenceKeg.Reuse = this.checkBoxStickyInterractions.Checked;
            PreferenceKeg.DynamicDefault = this.checkBoxAutoSetAsDefault.Checked;
            PreferenceKeg.AutoSizeFreeText = this.checkBoxAutoSizeFreeText.Checked;
            PreferenceKeg.MarkupEmbedFonts = this.checkBoxEmbedFonts.Checked;
            PreferenceKeg.ShowAuthorAndDateInPopups = this.checkBoxShowAuthorAndDateInPopup.Checked;

            PreferenceKeg.PrintPopups = this.checkBoxPrintPopups.Checked;
            // decimal.ToInt32 truncates toward zero. The spinner steps by 10 from its starting
            // Value of 70 (60, 70, 80), so in practice whole numbers convert exactly.
            PreferenceKeg.PrintPopupsOpacity = decimal.ToInt32(this.numericUpDownPopupOpacity.Value);

            PreferenceKeg.CopyTextIntoTextMarkups = this.checkBoxCopySelectedTextIntoTextMarkups.Checked;
            PreferenceKeg.MarkupRetainLayerInfoOnCopy = this.checkBoxRetainLayerInfo.Checked;
            PreferenceKeg.UseRelativePaths = this.checkBoxUseRelativePathsForHyperlinks.Checked;
            PreferenceKeg.ActionSetNewWindow = this.checkBoxActionSetNewWindow.Checked;

            PreferenceKeg.DefaultImageEncoding = (ImageTypeEnum)this.comboBoxDefaultImageEncoding.SelectedIndex;
            PreferenceKeg.DragBehaviorForShapes = this.comboBoxDragBehaviorForShapes.SelectedIndex;
        }
        
        /// <summary>
        /// Unchecking print popups greys out the opacity spinner and its label without changing the
        /// spinner's value, so SaveSettings still stores that opacity.
        /// </summary>
        private void checkBoxPrintPopups_CheckedChanged(object sender, EventArgs e)
        {
          this.numericUpDownPopupOpacity.Enabled = this.labelPopupOpacity.Enabled = this.checkBoxPrintPopups.Checked;
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Builds every control inside one group box and gives the opacity spinner Increment 10,
        /// Minimum 10 and Value 70. It fills both lists from resource strings in a fixed order,
        /// which the index mapping in LoadSettings and SaveSettings relies on. It also wires the
        /// print-popups handler, which is why LoadSettings can change that box after construction.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(PreferencePanelMarkup));
            this.groupBoxMarkup = new GroupBox();
            this.checkBoxActionSetNewWindow = new CheckBox();
            this.checkBoxRetainLayerInfo = new CheckBox();
            this.checkBoxUseRelativePathsForHyperlinks = new CheckBox();
            this.numericUpDownPopupOpacity = new NumericUpDown();
            this.labelPopupOpacity = new Label();
            this.checkBoxPrintPopups = new CheckBox();
            this.comboBoxDragBehaviorForShapes = new ComboBox();
            this.labelDragBehaviorForShapes = new Label();
            this.checkBoxShowAuthorAndDateInPopup = new CheckBox();
            this.checkBoxEmbedFonts = new CheckBox();
            this.comboBoxDefaultImageEncoding = new ComboBox();
            this.labelDefaultImageEncoding = new Label();
            this.labelCopySelectedTextDescription = new Label();
            this.checkBoxAutoSetAsDefault = new CheckBox();
            this.checkBoxCopySelectedTextIntoTextMarkups = new CheckBox();
            this.checkBoxStickyInterractions = new CheckBox();
            this.checkBoxAutoSizeFreeText = new CheckBox();
            this.groupBoxMarkup.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownPopupOpacity).BeginInit();
            this.SuspendLayout();
            this.groupBoxMarkup.Controls.Add(this.checkBoxActionSetNewWindow);
            this.groupBoxMarkup.Controls.Add(this.checkBoxRetainLayerInfo);
            this.groupBoxMarkup.Controls.Add(this.checkBoxUseRelativePathsForHyperlinks);
            this.groupBoxMarkup.Controls.Add(this.numericUpDownPopupOpacity);
            this.groupBoxMarkup.Controls.Add(this.labelPopupOpacity);
            this.groupBoxMarkup.Controls.Add(this.checkBoxPrintPopups);
            this.groupBoxMarkup.Controls.Add(this.comboBoxDragBehaviorForShapes);
            this.groupBoxMarkup.Controls.Add(this.labelDragBehaviorForShapes);
            this.groupBoxMarkup.Controls.Add(this.checkBoxShowAuthorAndDateInPopup);
            this.groupBoxMarkup.Controls.Add(this.checkBoxEmbedFonts);
            this.groupBoxMarkup.Controls.Add(this.comboBoxDefaultImageEncoding);
            this.groupBoxMarkup.Controls.Add(this.labelDefaultImageEncoding);
            this.groupBoxMarkup.Controls.Add(this.labelCopySelectedTextDescription);
            this.groupBoxMarkup.Controls.Add(this.checkBoxAutoSetAsDefault);
            this.groupBoxMarkup.Controls.Add(this.checkBoxCopySelectedTextIntoTextMarkups);
            this.groupBoxMarkup.Controls.Add(this.checkBoxStickyInterractions);
            this.groupBoxMarkup.Controls.Add(this.checkBoxAutoSizeFreeText);
            componentResourceManager.ApplyResources(this.groupBoxMarkup, "groupBoxMarkup");
            this.groupBoxMarkup.Name = "groupBoxMarkup";
            this.groupBoxMarkup.TabStop = false;
            componentResourceManager.ApplyResources(this.checkBoxActionSetNewWindow, "checkBoxActionSetNewWindow");
            this.checkBoxActionSetNewWindow.Name = "checkBoxActionSetNewWindow";
            this.checkBoxActionSetNewWindow.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxRetainLayerInfo, "checkBoxRetainLayerInfo");
            this.checkBoxRetainLayerInfo.Name = "checkBoxRetainLayerInfo";
            this.checkBoxRetainLayerInfo.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxUseRelativePathsForHyperlinks, "checkBoxUseRelativePathsForHyperlinks");
            this.checkBoxUseRelativePathsForHyperlinks.Name = "checkBoxUseRelativePathsForHyperlinks";
            this.checkBoxUseRelativePathsForHyperlinks.UseVisualStyleBackColor = true;
            this.numericUpDownPopupOpacity.Increment = new decimal(new int[4]
            {
                10,
                0,
                0,
                0
            });
            componentResourceManager.ApplyResources(this.numericUpDownPopupOpacity, "numericUpDownPopupOpacity");
            this.numericUpDownPopupOpacity.Minimum = new decimal(new int[4]
            {
                10,
                0,
                0,
                0
            });
            this.numericUpDownPopupOpacity.Name = "numericUpDownPopupOpacity";
            this.numericUpDownPopupOpacity.Value = new decimal(new int[4]
            {
                70,
                0,
                0,
                0
            });
            componentResourceManager.ApplyResources(this.labelPopupOpacity, "labelPopupOpacity");
            this.labelPopupOpacity.Name = "labelPopupOpacity";
            componentResourceManager.ApplyResources(this.checkBoxPrintPopups, "checkBoxPrintPopups");
            this.checkBoxPrintPopups.Name = "checkBoxPrintPopups";
            this.checkBoxPrintPopups.UseVisualStyleBackColor = true;
            this.checkBoxPrintPopups.CheckedChanged += new EventHandler(this.checkBoxPrintPopups_CheckedChanged);
            this.comboBoxDragBehaviorForShapes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDragBehaviorForShapes.FormattingEnabled = true;
            this.comboBoxDragBehaviorForShapes.Items.AddRange(new object[2]
            {
                componentResourceManager.GetString("comboBoxDragBehaviorForShapes.Items"),
                componentResourceManager.GetString("comboBoxDragBehaviorForShapes.Items1")
            });
            componentResourceManager.ApplyResources(this.comboBoxDragBehaviorForShapes, "comboBoxDragBehaviorForShapes");
            this.comboBoxDragBehaviorForShapes.Name = "comboBoxDragBehaviorForShapes";
            componentResourceManager.ApplyResources(this.labelDragBehaviorForShapes, "labelDragBehaviorForShapes");
            this.labelDragBehaviorForShapes.Name = "labelDragBehaviorForShapes";
            componentResourceManager.ApplyResources(this.checkBoxShowAuthorAndDateInPopup, "checkBoxShowAuthorAndDateInPopup");
            this.checkBoxShowAuthorAndDateInPopup.Name = "checkBoxShowAuthorAndDateInPopup";
            this.checkBoxShowAuthorAndDateInPopup.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxEmbedFonts, "checkBoxEmbedFonts");
            this.checkBoxEmbedFonts.Name = "checkBoxEmbedFonts";
            this.checkBoxEmbedFonts.UseVisualStyleBackColor = true;
            this.comboBoxDefaultImageEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDefaultImageEncoding.FormattingEnabled = true;
            this.comboBoxDefaultImageEncoding.Items.AddRange(new object[5]
            {
                componentResourceManager.GetString("comboBoxDefaultImageEncoding.Items"),
                componentResourceManager.GetString("comboBoxDefaultImageEncoding.Items1"),
                componentResourceManager.GetString("comboBoxDefaultImageEncoding.Items2"),
                componentResourceManager.GetString("comboBoxDefaultImageEncoding.Items3"),
                componentResourceManager.GetString("comboBoxDefaultImageEncoding.Items4")
            });
            componentResourceManager.ApplyResources(this.comboBoxDefaultImageEncoding, "comboBoxDefaultImageEncoding");
            this.comboBoxDefaultImageEncoding.Name = "comboBoxDefaultImageEncoding";
            componentResourceManager.ApplyResources(this.labelDefaultImageEncoding, "labelDefaultImageEncoding");
            this.labelDefaultImageEncoding.Name = "labelDefaultImageEncoding";
            componentResourceManager.ApplyResources(this.labelCopySelectedTextDescription, "labelCopySelectedTextDescription");
            this.labelCopySelectedTextDescription.Name = "labelCopySelectedTextDescription";
            componentResourceManager.ApplyResources(this.checkBoxAutoSetAsDefault, "checkBoxAutoSetAsDefault");
            this.checkBoxAutoSetAsDefault.Name = "checkBoxAutoSetAsDefault";
            this.checkBoxAutoSetAsDefault.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxCopySelectedTextIntoTextMarkups, "checkBoxCopySelectedTextIntoTextMarkups");
            this.checkBoxCopySelectedTextIntoTextMarkups.Name = "checkBoxCopySelectedTextIntoTextMarkups";
            this.checkBoxCopySelectedTextIntoTextMarkups.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxStickyInterractions, "checkBoxStickyInterractions");
            this.checkBoxStickyInterractions.Name = "checkBoxStickyInterractions";
            this.checkBoxStickyInterractions.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxAutoSizeFreeText, "checkBoxAutoSizeFreeText");
            this.checkBoxAutoSizeFreeText.Name = "checkBoxAutoSizeFreeText";
            this.checkBoxAutoSizeFreeText.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this, "$this");
            this.Controls.Add((Control)this.groupBoxMarkup);
            this.Name = "PreferencePanelMarkup";
            this.groupBoxMarkup.ResumeLayout(false);
            this.groupBoxMarkup.PerformLayout();
            ((ISupportInitialize)this.numericUpDownPopupOpacity).EndInit();
            this.ResumeLayout(false);
        }
    }
}
