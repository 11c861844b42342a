/*
 * Shows the markup tab preferences: zoom fit, rich text, word wrap and a dim percentage stepped by
 * 5. LoadSettings copies the stored values into the controls, and SaveSettings writes them back.
 * Choosing rich text forces word wrap on and disables its check box, both on load and whenever the
 * box is toggled.
 */
using System;
using System.Windows.Forms;
using DradeZa;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    public class PreferencePanelMarkupsTab : APreferencePanel
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxMarkupTab;
        private CheckBox checkBoxUseRichText;
        private CheckBox checkBoxZoomFitMarkups;
        private CheckBox checkBoxWordWrap;
        private NumericUpDown numericUpDownDimmerMarkup;
        private Label labelDimmerMarkupPercentange;

        public PreferencePanelMarkupsTab()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public override string Category
        {
            get { return Properties.Resources.TextMarkupTab; }
        }

        internal override void LoadSettings()
        {
            checkBoxZoomFitMarkups.Checked = PreferenceKeg.MarkupTabZoomFit;
            checkBoxUseRichText.Checked = PreferenceKeg.MarkupTabUseRichText;
            // Setting the rich text box above fires its CheckedChanged handler, and this line then
            // overwrites word wrap with the stored value, so the rule is applied again after it.
            checkBoxWordWrap.Checked = PreferenceKeg.MarkupTabWordWrap;
            checkBoxWordWrap.Enabled = !checkBoxUseRichText.Checked;
            if (checkBoxUseRichText.Checked)
                checkBoxWordWrap.Checked = true;

            // NumericUpDown throws ArgumentOutOfRangeException when the stored value lies outside
            // the control's Minimum and Maximum.
            numericUpDownDimmerMarkup.Value = PreferenceKeg.MarkupDimPercent;
        }

        internal override void SaveSettings()
        {
            PreferenceKeg.MarkupTabZoomFit = checkBoxZoomFitMarkups.Checked;
            PreferenceKeg.MarkupTabUseRichText = checkBoxUseRichText.Checked;
            PreferenceKeg.MarkupTabWordWrap = checkBoxWordWrap.Checked;
            // The cast drops any fractional part of the control's decimal value.
            PreferenceKeg.MarkupDimPercent = (int)numericUpDownDimmerMarkup.Value;
        }

        /// <summary>
        /// Keeps word wrap checked and locked while rich text is on. Turning rich text off unlocks
        /// the box but leaves it checked.
        /// </summary>
        private void checkboxUseRichText_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxWordWrap.Enabled = !checkBoxUseRichText.Checked;
            if( checkBoxUseRichText.Checked )
                checkBoxWordWrap.Checked = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelMarkupsTab));
            this.groupBoxMarkupTab = new System.Windows.Forms.GroupBox();
            this.checkBoxUseRichText = new System.Windows.Forms.CheckBox();
            this.checkBoxZoomFitMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxWordWrap = new System.Windows.Forms.CheckBox();
            this.numericUpDownDimmerMarkup = new System.Windows.Forms.NumericUpDown();
            this.labelDimmerMarkupPercentange = new System.Windows.Forms.Label();
            this.groupBoxMarkupTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDimmerMarkup)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxMarkupTab
            // 
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxUseRichText);
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxZoomFitMarkups);
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxWordWrap);
            this.groupBoxMarkupTab.Controls.Add(this.numericUpDownDimmerMarkup);
            this.groupBoxMarkupTab.Controls.Add(this.labelDimmerMarkupPercentange);
            resources.ApplyResources(this.groupBoxMarkupTab, "groupBoxMarkupTab");
            this.groupBoxMarkupTab.Name = "groupBoxMarkupTab";
            this.groupBoxMarkupTab.TabStop = false;
            // 
            // checkBoxUseRichText
            // 
            resources.ApplyResources(this.checkBoxUseRichText, "checkBoxUseRichTextInMarkupTab");
            this.checkBoxUseRichText.Name = "checkBoxUseRichTextInMarkupTab";
            this.checkBoxUseRichText.UseVisualStyleBackColor = true;
            this.checkBoxUseRichText.CheckedChanged += new System.EventHandler(this.checkboxUseRichText_CheckedChanged);
            // 
            // checkBoxZoomFitMarkups
            // 
            resources.ApplyResources(this.checkBoxZoomFitMarkups, "checkBoxZoomFitMarkups");
            this.checkBoxZoomFitMarkups.Name = "checkBoxZoomFitMarkups";
            this.checkBoxZoomFitMarkups.UseVisualStyleBackColor = true;
            // 
            // checkBoxWordWrap
            // 
            resources.ApplyResources(this.checkBoxWordWrap, "checkBoxWordWrapInMarkupTab");
            this.checkBoxWordWrap.Name = "checkBoxWordWrapInMarkupTab";
            this.checkBoxWordWrap.UseVisualStyleBackColor = true;
            // 
            // numericUpDownDimmerMarkup
            // 
            this.numericUpDownDimmerMarkup.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownDimmerMarkup, "numericUpDownDimmerMarkup");
            this.numericUpDownDimmerMarkup.Name = "numericUpDownDimmerMarkup";
            // 
            // labelDimmerMarkupPercentange
            // 
            resources.ApplyResources(this.labelDimmerMarkupPercentange, "labelDimmerMarkupPercentange");
            this.labelDimmerMarkupPercentange.Name = "labelDimmerMarkupPercentange";
            // 
            // PreferencePanelMarkupsTab
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxMarkupTab);
            this.Name = "PreferencePanelMarkupsTab";
            this.groupBoxMarkupTab.ResumeLayout(false);
            this.groupBoxMarkupTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDimmerMarkup)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
