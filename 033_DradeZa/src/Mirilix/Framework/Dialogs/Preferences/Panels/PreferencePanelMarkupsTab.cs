/*
 * Shows the markups-tab preferences as check boxes and a dimming-percentage spinner, and copies
 * them to and from the static PreferenceKeg settings. LoadSettings fills the controls and
 * SaveSettings writes them back. Turning on the rich-text option forces word wrap on and locks
 * that box, both at load and through the rich-text CheckedChanged handler, so the saved settings
 * never pair rich text with word wrap off.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    public class PreferencePanelMarkupsTab : APreferencePanel
    {
        private IContainer   components;
        private GroupBox     groupBoxMarkupTab;
        private CheckBox     checkBoxExcludeFilteredMarkups;
        private CheckBox     checkBoxUseRichTextInMarkupTab;
        private CheckBox     checkBoxZoomFitMarkups;
        private CheckBox     checkBoxWordWrapInMarkupTab;
        private NumericUpDown numericUpDownDimmerMarkup;
        private Label        labelDimmerMarkupPercentange;
        private CheckBox	 checkBoxGroupColumnsFromDominant;

        public PreferencePanelMarkupsTab()
        {
            this.InitializeComponent();
        }
        
        public override string Category
        {
            get
            {
                return Resources.StrPreferencePanelMarkupsTab;
            }
        }
        
        public override string Key
        {
            get
            {
                return "MarkupsTab";
            }
        }

        /// <summary>
        /// The rich-text box is set before the word-wrap rule is applied, so the rule sees the
        /// loaded value.
        /// </summary>
        public override void LoadSettings()
        {
            this.checkBoxZoomFitMarkups.Checked = PreferenceKeg.MarkupTabZoomFit;
            this.checkBoxUseRichTextInMarkupTab.Checked = PreferenceKeg.MarkupTabUseRichText;
            this.checkBoxWordWrapInMarkupTab.Checked = PreferenceKeg.MarkupTabWordWrap;
            // This repeats the handler's rule because setting Checked raises no event when the
            // value is unchanged. For example, stored RichText true and WordWrap false yields a
            // checked, disabled word-wrap box, and SaveSettings then stores WordWrap as true.
            this.checkBoxWordWrapInMarkupTab.Enabled = !this.checkBoxUseRichTextInMarkupTab.Checked;
            if (this.checkBoxUseRichTextInMarkupTab.Checked)
            {
                this.checkBoxWordWrapInMarkupTab.Checked = true;
            }
            // The stored percent must lie within the spinner's Minimum..Maximum range, or the
            // Value setter throws ArgumentOutOfRangeException.
            this.numericUpDownDimmerMarkup.Value = PreferenceKeg.MarkupDimPercent;
            this.checkBoxExcludeFilteredMarkups.Checked = PreferenceKeg.MarkupExportExcludeFilteredMarkups;
            this.checkBoxGroupColumnsFromDominant.Checked = PreferenceKeg.MarkupGroupColumnsFromDominant;
        }
        
        /// <summary>
        /// Word wrap is saved even while its box is disabled, which is how a forced true reaches
        /// PreferenceKeg.
        /// </summary>
        public override void SaveSettings()
        {
            PreferenceKeg.MarkupTabZoomFit = this.checkBoxZoomFitMarkups.Checked;
            PreferenceKeg.MarkupTabUseRichText = this.checkBoxUseRichTextInMarkupTab.Checked;
            PreferenceKeg.MarkupTabWordWrap = this.checkBoxWordWrapInMarkupTab.Checked;
            // The cast drops any fraction. The spinner steps by 5, so values such as 35 or 40 pass
            // through unchanged.
            PreferenceKeg.MarkupDimPercent = (int)this.numericUpDownDimmerMarkup.Value;
            PreferenceKeg.MarkupExportExcludeFilteredMarkups = this.checkBoxExcludeFilteredMarkups.Checked;
            PreferenceKeg.MarkupGroupColumnsFromDominant = this.checkBoxGroupColumnsFromDominant.Checked;
        }
        
        /// <summary>
        /// Unchecking rich text enables word wrap again but leaves it checked, so the user must
        /// clear it by hand.
        /// </summary>
        private void checkBoxUseRichTextInMarkupTab_CheckedChanged(object sender, EventArgs e)
        {
            this.checkBoxWordWrapInMarkupTab.Enabled = !this.checkBoxUseRichTextInMarkupTab.Checked;
            if (this.checkBoxUseRichTextInMarkupTab.Checked)
            {
                this.checkBoxWordWrapInMarkupTab.Checked = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(PreferencePanelMarkupsTab));
            this.groupBoxMarkupTab = new GroupBox();
            this.checkBoxExcludeFilteredMarkups = new CheckBox();
            this.checkBoxUseRichTextInMarkupTab = new CheckBox();
            this.checkBoxZoomFitMarkups = new CheckBox();
            this.checkBoxWordWrapInMarkupTab = new CheckBox();
            this.numericUpDownDimmerMarkup = new NumericUpDown();
            this.labelDimmerMarkupPercentange = new Label();
            this.checkBoxGroupColumnsFromDominant = new CheckBox();
            this.groupBoxMarkupTab.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownDimmerMarkup).BeginInit();
            this.SuspendLayout();
            this.groupBoxMarkupTab.Controls.Add((Control)this.checkBoxGroupColumnsFromDominant);
            this.groupBoxMarkupTab.Controls.Add((Control)this.checkBoxExcludeFilteredMarkups);
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxUseRichTextInMarkupTab);
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxZoomFitMarkups);
            this.groupBoxMarkupTab.Controls.Add(this.checkBoxWordWrapInMarkupTab);
            this.groupBoxMarkupTab.Controls.Add(this.numericUpDownDimmerMarkup);
            this.groupBoxMarkupTab.Controls.Add(this.labelDimmerMarkupPercentange);
            componentResourceManager.ApplyResources(this.groupBoxMarkupTab, "groupBoxMarkupTab");
            this.groupBoxMarkupTab.Name = "groupBoxMarkupTab";
            this.groupBoxMarkupTab.TabStop = false;
            componentResourceManager.ApplyResources(this.checkBoxExcludeFilteredMarkups, "checkBoxExcludeFilteredMarkups");
            this.checkBoxExcludeFilteredMarkups.Name = "checkBoxExcludeFilteredMarkups";
            this.checkBoxExcludeFilteredMarkups.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxUseRichTextInMarkupTab, "checkBoxUseRichTextInMarkupTab");
            this.checkBoxUseRichTextInMarkupTab.Name = "checkBoxUseRichTextInMarkupTab";
            this.checkBoxUseRichTextInMarkupTab.UseVisualStyleBackColor = true;
            this.checkBoxUseRichTextInMarkupTab.CheckedChanged += new EventHandler(this.checkBoxUseRichTextInMarkupTab_CheckedChanged);
            componentResourceManager.ApplyResources(this.checkBoxZoomFitMarkups, "checkBoxZoomFitMarkups");
            this.checkBoxZoomFitMarkups.Name = "checkBoxZoomFitMarkups";
            this.checkBoxZoomFitMarkups.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxWordWrapInMarkupTab, "checkBoxWordWrapInMarkupTab");
            this.checkBoxWordWrapInMarkupTab.Name = "checkBoxWordWrapInMarkupTab";
            this.checkBoxWordWrapInMarkupTab.UseVisualStyleBackColor = true;
            this.numericUpDownDimmerMarkup.Increment = new decimal(new int[4]
            {
                5,
                0,
                0,
                0
            });
            componentResourceManager.ApplyResources(this.numericUpDownDimmerMarkup, "numericUpDownDimmerMarkup");
            this.numericUpDownDimmerMarkup.Name = "numericUpDownDimmerMarkup";
            componentResourceManager.ApplyResources(this.labelDimmerMarkupPercentange, "labelDimmerMarkupPercentange");
            this.labelDimmerMarkupPercentange.Name = "labelDimmerMarkupPercentange";
            componentResourceManager.ApplyResources(this.checkBoxGroupColumnsFromDominant, "checkBoxGroupColumnsFromDominant");
            this.checkBoxGroupColumnsFromDominant.Name = "checkBoxGroupColumnsFromDominant";
            this.checkBoxGroupColumnsFromDominant.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this, "$this");
            this.Controls.Add((Control)this.groupBoxMarkupTab);
            this.Name = "PreferencePanelMarkupsTab";
            this.groupBoxMarkupTab.ResumeLayout(false);
            this.groupBoxMarkupTab.PerformLayout();
            ((ISupportInitialize)this.numericUpDownDimmerMarkup).EndInit();
            this.ResumeLayout(false);
        }
    }
}
