/*
 * Links the markup preferences in Keg to one group of check boxes, two combo boxes and a
 * popup-opacity spinner. LoadSettings copies Keg values into the controls and SaveSettings writes
 * them back, casting combo indices to and from enum values. The spinner and its label are enabled
 * only while the print-popups box is checked; the CheckedChanged handler keeps them in step, and
 * so does an explicit update at the end of LoadSettings.
 */
using Mirilix.Properties;
using static DradeZa.APreferences;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class PreferencePanelMarkup : APreferencePanel
    {
        private IContainer components;
        private GroupBox groupBoxMarkup;
        private CheckBox checkBoxAutoSetAsDefault;
        private CheckBox checkBoxCopySelectedTextIntoTextMarkups;
        private CheckBox checkBoxEmbedFonts;
        private CheckBox checkBoxShowAuthorAndDateInPopup;
        private Label labelCopySelectedTextDescription;
        private ComboBox comboBoxDefaultImageEncoding;
        private Label labelDefaultImageEncoding;
        private CheckBox checkBoxStickyInterractions;
        private CheckBox checkBoxAutoSizeFreeText;
        private ComboBox comboBoxDragBehaviorForShapes;
        private Label labelDragBehaviorForShapes;
        private CheckBox checkBoxRetainLayerInfo;
        private NumericUpDown numericUpDownPopupOpacity;
        private Label labelPopupOpacity;
        private CheckBox checkBoxScaleGroupProps;
        private CheckBox checkBoxPrintPopups;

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
        /// Runs only when the check state actually changes; it enables or disables the spinner and
        /// its label together.
        /// </summary>
        private void checkBoxPrintPopups_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownPopupOpacity.Enabled = labelPopupOpacity.Enabled = checkBoxPrintPopups.Checked;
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
        /// Builds the controls. The drag combo gets two items and the encoding combo five, which
        /// limits the indices LoadSettings may assign. The spinner's Increment and Minimum are set
        /// to 10 and its Value to 70 through decimal(int[]) with only the low 32-bit part filled.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(PreferencePanelMarkup));
            this.groupBoxMarkup = new GroupBox();
            this.checkBoxScaleGroupProps = new CheckBox();
            this.checkBoxRetainLayerInfo = new CheckBox();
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
            ((ISupportInitialize) this.numericUpDownPopupOpacity).BeginInit();
            base.SuspendLayout();
            this.groupBoxMarkup.Controls.Add(this.checkBoxScaleGroupProps);
            this.groupBoxMarkup.Controls.Add(this.checkBoxRetainLayerInfo);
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
            manager.ApplyResources(this.groupBoxMarkup, "groupBoxMarkup");
            this.groupBoxMarkup.Name = "groupBoxMarkup";
            this.groupBoxMarkup.TabStop = false;
            manager.ApplyResources(this.checkBoxScaleGroupProps, "checkBoxScaleGroupProps");
            this.checkBoxScaleGroupProps.Name = "checkBoxScaleGroupProps";
            this.checkBoxScaleGroupProps.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.checkBoxRetainLayerInfo, "checkBoxRetainLayerInfo");
            this.checkBoxRetainLayerInfo.Name = "checkBoxRetainLayerInfo";
            this.checkBoxRetainLayerInfo.UseVisualStyleBackColor = true;
            NumericUpDown down = this.numericUpDownPopupOpacity;
            int[] bits = new int[4];
            bits[0] = 10;
            down.Increment = new decimal(bits);
            manager.ApplyResources(this.numericUpDownPopupOpacity, "numericUpDownPopupOpacity");
            NumericUpDown down2 = this.numericUpDownPopupOpacity;
            bits = new int[4];
            bits[0] = 10;
            down2.Minimum = new decimal(bits);
            this.numericUpDownPopupOpacity.Name = "numericUpDownPopupOpacity";
            NumericUpDown down3 = this.numericUpDownPopupOpacity;
            bits = new int[4];
            bits[0] = 70;
            down3.Value = new decimal(bits);
            manager.ApplyResources(this.labelPopupOpacity, "labelPopupOpacity");
            this.labelPopupOpacity.Name = "labelPopupOpacity";
            manager.ApplyResources(this.checkBoxPrintPopups, "checkBoxPrintPopups");
            this.checkBoxPrintPopups.Name = "checkBoxPrintPopups";
            this.checkBoxPrintPopups.UseVisualStyleBackColor = true;
            this.checkBoxPrintPopups.CheckedChanged += new EventHandler(this.checkBoxPrintPopups_CheckedChanged);
            this.comboBoxDragBehaviorForShapes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDragBehaviorForShapes.FormattingEnabled = true;
            this.comboBoxDragBehaviorForShapes.Items.AddRange(new object[] { manager.GetString("comboBoxDragBehaviorForShapes.Items"), manager.GetString("comboBoxDragBehaviorForShapes.Items1") });
            manager.ApplyResources(this.comboBoxDragBehaviorForShapes, "comboBoxDragBehaviorForShapes");
            this.comboBoxDragBehaviorForShapes.Name = "comboBoxDragBehaviorForShapes";
            manager.ApplyResources(this.labelDragBehaviorForShapes, "labelDragBehaviorForShapes");
            this.labelDragBehaviorForShapes.Name = "labelDragBehaviorForShapes";
            manager.ApplyResources(this.checkBoxShowAuthorAndDateInPopup, "checkBoxShowAuthorAndDateInPopup");
            this.checkBoxShowAuthorAndDateInPopup.Name = "checkBoxShowAuthorAndDateInPopup";
            this.checkBoxShowAuthorAndDateInPopup.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.checkBoxEmbedFonts, "checkBoxEmbedFonts");
            this.checkBoxEmbedFonts.Name = "checkBoxEmbedFonts";
            this.checkBoxEmbedFonts.UseVisualStyleBackColor = true;
            this.comboBoxDefaultImageEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDefaultImageEncoding.FormattingEnabled = true;
            this.comboBoxDefaultImageEncoding.Items.AddRange(new object[] { manager.GetString("comboBoxDefaultImageEncoding.Items"), manager.GetString("comboBoxDefaultImageEncoding.Items1"), manager.GetString("comboBoxDefaultImageEncoding.Items2"), manager.GetString("comboBoxDefaultImageEncoding.Items3"), manager.GetString("comboBoxDefaultImageEncoding.Items4") });
            manager.ApplyResources(this.comboBoxDefaultImageEncoding, "comboBoxDefaultImageEncoding");
            this.comboBoxDefaultImageEncoding.Name = "comboBoxDefaultImageEncoding";
            manager.ApplyResources(this.labelDefaultImageEncoding, "labelDefaultImageEncoding");
            this.labelDefaultImageEncoding.Name = "labelDefaultImageEncoding";
            manager.ApplyResources(this.labelCopySelectedTextDescription, "labelCopySelectedTextDescription");
            this.labelCopySelectedTextDescription.Name = "labelCopySelectedTextDescription";
            manager.ApplyResources(this.checkBoxAutoSetAsDefault, "checkBoxAutoSetAsDefault");
            this.checkBoxAutoSetAsDefault.Name = "checkBoxAutoSetAsDefault";
            this.checkBoxAutoSetAsDefault.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.checkBoxCopySelectedTextIntoTextMarkups, "checkBoxCopySelectedTextIntoTextMarkups");
            this.checkBoxCopySelectedTextIntoTextMarkups.Name = "checkBoxCopySelectedTextIntoTextMarkups";
            this.checkBoxCopySelectedTextIntoTextMarkups.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.checkBoxStickyInterractions, "checkBoxStickyInterractions");
            this.checkBoxStickyInterractions.Name = "checkBoxStickyInterractions";
            this.checkBoxStickyInterractions.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.checkBoxAutoSizeFreeText, "checkBoxAutoSizeFreeText");
            this.checkBoxAutoSizeFreeText.Name = "checkBoxAutoSizeFreeText";
            this.checkBoxAutoSizeFreeText.UseVisualStyleBackColor = true;
            manager.ApplyResources(this, "$this");
            base.Controls.Add(this.groupBoxMarkup);
            base.Name = "PreferencePanelMarkup";
            this.groupBoxMarkup.ResumeLayout(false);
            this.groupBoxMarkup.PerformLayout();
            ((ISupportInitialize) this.numericUpDownPopupOpacity).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Every control is overwritten from Keg, so the designer defaults apply only when nothing
        /// is loaded.
        /// </summary>
        public override void LoadSettings()
        {
            checkBoxStickyInterractions.Checked = Keg.Reuse;
            checkBoxAutoSetAsDefault.Checked = Keg.DynamicDefault;
            checkBoxAutoSizeFreeText.Checked = Keg.AutoSizeFreeText;
            checkBoxScaleGroupProps.Checked = Keg.ScaleGroupProperties;
            checkBoxEmbedFonts.Checked = Keg.MarkupEmbedFonts;
            checkBoxShowAuthorAndDateInPopup.Checked = Keg.ShowAuthorAndDateInPopups;
            checkBoxPrintPopups.Checked = Keg.PrintPopups;
            // NumericUpDown rejects a Value outside Minimum to Maximum with
            // ArgumentOutOfRangeException, so a stored opacity below 10 throws here.
            numericUpDownPopupOpacity.Value = Keg.PrintPopupsOpacity;
            checkBoxCopySelectedTextIntoTextMarkups.Checked = Keg.CopyTextIntoTextMarkups;
            checkBoxRetainLayerInfo.Checked = Keg.MarkupRetainLayerInfoOnCopy;
            // The enum value becomes the list index, and a value past the last item throws.
            comboBoxDragBehaviorForShapes.SelectedIndex = (int)Keg.DragBehaviorForShapes;
            comboBoxDefaultImageEncoding.SelectedIndex = (int) Keg.DefaultImageEncoding;
            // Needed because assigning Checked raises CheckedChanged only when the state changes;
            // if the loaded value equals the current one, the handler never runs.
            numericUpDownPopupOpacity.Enabled = labelPopupOpacity.Enabled = checkBoxPrintPopups.Checked;
        }

        public override void SaveSettings()
        {
            Keg.Reuse = checkBoxStickyInterractions.Checked;
            Keg.DynamicDefault = checkBoxAutoSetAsDefault.Checked;
            Keg.AutoSizeFreeText = checkBoxAutoSizeFreeText.Checked;
            Keg.ScaleGroupProperties = checkBoxScaleGroupProps.Checked;
            Keg.MarkupEmbedFonts = checkBoxEmbedFonts.Checked;
            Keg.ShowAuthorAndDateInPopups = checkBoxShowAuthorAndDateInPopup.Checked;
            Keg.PrintPopups = checkBoxPrintPopups.Checked;
            // The cast to int drops any fractional part of the decimal Value.
            Keg.PrintPopupsOpacity = (int) this.numericUpDownPopupOpacity.Value;
            Keg.CopyTextIntoTextMarkups = checkBoxCopySelectedTextIntoTextMarkups.Checked;
            Keg.MarkupRetainLayerInfoOnCopy = checkBoxRetainLayerInfo.Checked;
            // Index to enum mirrors the casts in LoadSettings, so list order must match enum
            // numbering.
            Keg.DefaultImageEncoding = (DradeZa.PDFTypes.ImageTypeEnum) this.comboBoxDefaultImageEncoding.SelectedIndex;
            Keg.DragBehaviorForShapes = (DragBehaviorForShapesEnum)this.comboBoxDragBehaviorForShapes.SelectedIndex;
        }
    }
}
