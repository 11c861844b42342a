/*
 * A settings panel for markup-tab preferences, which copies values from DradeZa.APreferences.Keg
 * into four checkboxes and a numeric spinner in LoadSettings, and writes them back in
 * SaveSettings. Rich text and word wrap are linked: while rich text is checked, word wrap is
 * forced on and its checkbox is disabled. Both LoadSettings and the rich-text CheckedChanged
 * handler apply that rule. InitializeComponent places all controls in one group box and takes text
 * and layout from resources.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Core.Graphics;        
using DradeZa;
using Mirilix.Properties;
using Mirilix.Core.Utilities;


namespace Mirilix.Framework.Dialogs.Preferences.Panels {
    public class PreferencePanelMarkupsTab : APreferencePanel {

        public PreferencePanelMarkupsTab()
        {
            InitializeComponent();
        }

        public override string Category {
            get {
                return Resources.StrPreferencePanelMarkupsTab;
            }
        }
        public override string Key {
            get {
                return "MarkupsTab";
            }
        }
        public override void LoadSettings() {
            checkBoxZoomFit.Checked = DradeZa.APreferences.Keg.MarkupTabZoomFit;
            checkBoxUseRichText.Checked = DradeZa.APreferences.Keg.MarkupTabUseRichText;
            checkBoxWordWrap.Checked = DradeZa.APreferences.Keg.MarkupTabWordWrap;
            checkBoxWordWrap.Enabled = !checkBoxUseRichText.Checked;
            if (checkBoxUseRichText.Checked) {
                checkBoxWordWrap.Checked = true;
            }
            // Assigning NumericUpDown.Value throws ArgumentOutOfRangeException when the value
            // falls outside Minimum..Maximum, which come from resources in InitializeComponent.
            numericUpDownDimmerMarkup.Value = (decimal)DradeZa.APreferences.Keg.MarkupDimPercent;
            checkBoxExcludeFilteredMarkups.Checked = DradeZa.APreferences.Keg.MarkupExportExcludeFilteredMarkups;
            checkBoxGroupColumnsFromDominant.Checked = DradeZa.APreferences.Keg.MarkupGroupColumnsFromDominant;
        }
        public override void SaveSettings() {
            DradeZa.APreferences.Keg.MarkupTabZoomFit = checkBoxZoomFit.Checked;
            DradeZa.APreferences.Keg.MarkupTabUseRichText = checkBoxUseRichText.Checked;
            DradeZa.APreferences.Keg.MarkupTabWordWrap = checkBoxWordWrap.Checked;
            // The int cast drops any fractional part of the spinner value.
            DradeZa.APreferences.Keg.MarkupDimPercent = (int)numericUpDownDimmerMarkup.Value;
            DradeZa.APreferences.Keg.MarkupExportExcludeFilteredMarkups = checkBoxExcludeFilteredMarkups.Checked;
            DradeZa.APreferences.Keg.MarkupGroupColumnsFromDominant = checkBoxGroupColumnsFromDominant.Checked;
        }

        /// <summary>
        /// Unchecking rich text only re-enables word wrap and leaves its checked state as it was.
        /// </summary>
        private void checkBoxUseRichText_CheckedChanged(object sender, EventArgs e) {
            checkBoxWordWrap.Enabled = !checkBoxUseRichText.Checked;
            if (checkBoxUseRichText.Checked) {
                checkBoxWordWrap.Checked = true;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Layout is suspended and BeginInit is called while controls are added and resources
        /// applied; both are resumed at the end. The dim spinner steps by 5.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new  System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelMarkupsTab));
            this.groupBoxMarkupTab = new System.Windows.Forms.GroupBox();
            this.checkBoxExcludeFilteredMarkups = new System.Windows.Forms.CheckBox();
            this.checkBoxUseRichText = new System.Windows.Forms.CheckBox();
            this.checkBoxZoomFit = new System.Windows.Forms.CheckBox();
            this.checkBoxWordWrap = new System.Windows.Forms.CheckBox();
            this.numericUpDownDimmerMarkup = new System.Windows.Forms.NumericUpDown();
            this.labelDimmerMarkupPercentange = new System.Windows.Forms.Label();
            this.checkBoxGroupColumnsFromDominant = new System.Windows.Forms.CheckBox();
            this.groupBoxMarkupTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDimmerMarkup)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxMarkupTab
            // 
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxGroupColumnsFromDominant);
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxExcludeFilteredMarkups);
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxUseRichText);
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxZoomFit);
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxWordWrap);
            this.groupBoxMarkupTab.Controls.Add(this.numericUpDownDimmerMarkup);
            this.groupBoxMarkupTab.Controls.Add(this.labelDimmerMarkupPercentange);
            resources.ApplyResources(this.groupBoxMarkupTab, "groupBoxMarkupTab");
            this.groupBoxMarkupTab.Name = "groupBoxMarkupTab";
            this.groupBoxMarkupTab.TabStop = false;
            // 
            // checkBoxExcludeFilteredMarkups
            // 
            resources.ApplyResources(this.checkBoxExcludeFilteredMarkups, "checkBoxExcludeFilteredMarkups");
            this.checkBoxExcludeFilteredMarkups.Name = "checkBoxExcludeFilteredMarkups";
            this.checkBoxExcludeFilteredMarkups.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseRichText
            // 
            resources.ApplyResources(this.checkBoxUseRichText, "checkBoxUseRichTextInMarkupTab");
            this.checkBoxUseRichText.Name = "checkBoxUseRichTextInMarkupTab";
            this.checkBoxUseRichText.UseVisualStyleBackColor = true;
            this.checkBoxUseRichText.CheckedChanged += new System.EventHandler(this.checkBoxUseRichText_CheckedChanged);
            // 
            // checkBoxZoomFit
            // 
            resources.ApplyResources(this.checkBoxZoomFit, "checkBoxZoomFitMarkups");
            this.checkBoxZoomFit.Name = "checkBoxZoomFitMarkups";
            this.checkBoxZoomFit.UseVisualStyleBackColor = true;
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
            // checkBoxGroupColumnsFromDominant
            // 
            resources.ApplyResources(this.checkBoxGroupColumnsFromDominant, "checkBoxGroupColumnsFromDominant");
            this.checkBoxGroupColumnsFromDominant.Name = "checkBoxGroupColumnsFromDominant";
            this.checkBoxGroupColumnsFromDominant.UseVisualStyleBackColor = true;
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

        private IContainer components;
        private GroupBox groupBoxMarkupTab;
        private CheckBox checkBoxUseRichText;
        private CheckBox checkBoxZoomFit;
        private CheckBox checkBoxWordWrap;
        private NumericUpDown numericUpDownDimmerMarkup;
        private Label labelDimmerMarkupPercentange;
        private CheckBox checkBoxExcludeFilteredMarkups;
        private CheckBox checkBoxGroupColumnsFromDominant;
    }
}
