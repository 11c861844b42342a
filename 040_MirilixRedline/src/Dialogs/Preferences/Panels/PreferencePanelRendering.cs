/*
 * Moves rendering preferences between the PreferenceKeg store and the panel's controls.
 * LoadSettings fills every control from the stored values and rebuilds the print DPI list, and
 * SaveSettings writes the control values back, so the host must call LoadSettings before showing
 * the panel and SaveSettings only after that. The two event handlers keep dependent controls
 * enabled or disabled: the refresh rate follows the render style, and the resolution box follows
 * the custom radio button. Stored resolutions below 50 mean "use the system resolution", and
 * SaveSettings writes 0 for that case so the value reads back the same way.
 */
namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    using System;
    using System.Windows.Forms;
    using DradeZa;
    using Mirilix.Redline.Properties;

    /// <summary>
    /// Panel for editing rendering preferences.
    /// </summary>
    public partial class PreferencePanelRendering : APreferencePanel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencePanelRendering"/> class.
        /// </summary>
        public PreferencePanelRendering()
        {
            ////
            //// Initialize
            ////
           
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets category name.
        /// </summary>
        public override string Category
        {
            // Text comes from the localized resources, so the category name changes with the UI
            // culture.
            get { return Resources.PreferencePanelCategoryRendering; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the settings.
        /// </summary>
        internal override void LoadSettings()
        {
            ////
            //// Refresh rates
            ////

            this.comboBoxRenderStyle.SelectedIndex = PreferenceKeg.RenderStyle;
            // Setting SelectedIndex raises SelectedIndexChanged only when the index actually
            // changes, so the handler is called directly to enable or disable the refresh-rate
            // controls even when the stored style equals the current one.
            this.ComboBoxRenderStyle_SelectedIndexChanged(null, null);
            this.comboBoxContinuousDrawRefreshRate.SelectedIndex = PreferenceKeg.RenderRate;
            this.checkBoxBlendModes.Checked = PreferenceKeg.BlendModes;
            this.checkBoxFillAntiAlias.Checked = PreferenceKeg.FillAntialiasing;
            this.checkBoxCMYKColorCalibrations.Checked = PreferenceKeg.CMYKColorCalibration;
            this.checkBoxUseLineWeights.Checked = PreferenceKeg.LineWeightsOn;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside its
            // Minimum..Maximum, so the stored percentage must lie within the range set from
            // resources.
            this.numericUpDownDimmerPage.Value = (decimal)PreferenceKeg.PageDimPercent;
            
            ////
            //// Print dpi
            ////

            this.comboBoxMaximumPrintDPI.Items.Clear();
            // The items are boxed ints, and SaveSettings casts SelectedItem straight back to int.
            this.comboBoxMaximumPrintDPI.Items.Add(72);
            this.comboBoxMaximumPrintDPI.Items.Add(96);
            this.comboBoxMaximumPrintDPI.Items.Add(120);
            this.comboBoxMaximumPrintDPI.Items.Add(150);
            this.comboBoxMaximumPrintDPI.Items.Add(200);
            this.comboBoxMaximumPrintDPI.Items.Add(300);
            this.comboBoxMaximumPrintDPI.Items.Add(400);
            this.comboBoxMaximumPrintDPI.Items.Add(500);
            this.comboBoxMaximumPrintDPI.Items.Add(600);
            // The item is matched by equality with these boxed ints. If the stored value is not
            // one of them, nothing is selected after the Clear, and SaveSettings then leaves
            // PrintingMaxDPI unchanged.
            this.comboBoxMaximumPrintDPI.SelectedItem = PreferenceKeg.PrintingMaxDPI;

            ////
            //// Resolution
            ////

            float sResolution = PreferenceKeg.Resolution;
            float sSystemResolution = Redline.kLogicalUnitsPerInch * 72;
            this.radioButtonResolutionSystem.Text = string.Format(Resources.PreferenceRenderingResolutionSystem, sSystemResolution.ToString("0"));
            // The threshold equals the spinner's Minimum of 50. Any value below it, including the
            // 0 that SaveSettings writes, is read as "system".
            if (sResolution < 50)
            {
                this.radioButtonResolutionSystem.Checked = true;

                this.radioButtonResolutionCustom.Checked = false;
                // The system value is clamped into the spinner's 50..300 range so setting Value
                // cannot throw. A computed 400 shows as 300, and a computed 40 shows as 50.
                this.numericUpDownRenderResolution.Value = Math.Min(Math.Max((decimal)sSystemResolution,
                    this.numericUpDownRenderResolution.Minimum), this.numericUpDownRenderResolution.Maximum);
                // Set explicitly because CheckedChanged does not fire when Checked already had
                // this value.
                this.numericUpDownRenderResolution.Enabled = false;
            }
            else
            {
                this.radioButtonResolutionSystem.Checked = false;
                this.radioButtonResolutionCustom.Checked = true;
                // No clamp on this branch, so a stored custom value must be from 50 to 300.
                this.numericUpDownRenderResolution.Value = (decimal)sResolution;
                this.numericUpDownRenderResolution.Enabled = true;
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        internal override void SaveSettings()
        {
            ////
            //// Refresh rates
            ////

            PreferenceKeg.RenderStyle = this.comboBoxRenderStyle.SelectedIndex;
            PreferenceKeg.RenderRate = this.comboBoxContinuousDrawRefreshRate.SelectedIndex;
            PreferenceKeg.BlendModes = this.checkBoxBlendModes.Checked;
            PreferenceKeg.FillAntialiasing = this.checkBoxFillAntiAlias.Checked;
            PreferenceKeg.CMYKColorCalibration = this.checkBoxCMYKColorCalibrations.Checked;
            PreferenceKeg.LineWeightsOn = this.checkBoxUseLineWeights.Checked;
            // DecimalPlaces is 0 here, so the truncation done by ToInt32 loses nothing.
            PreferenceKeg.PageDimPercent = Decimal.ToInt32(this.numericUpDownDimmerPage.Value);
           
            ////
            //// Print DPI
            ////

            if (this.comboBoxMaximumPrintDPI.SelectedItem != null)
                PreferenceKeg.PrintingMaxDPI = (int)this.comboBoxMaximumPrintDPI.SelectedItem;

            ////
            //// Resolution
            ////

            if (this.radioButtonResolutionSystem.Checked)
            {
                // 0 falls below the 50 threshold in LoadSettings, so it is read back as "system".
                PreferenceKeg.Resolution = 0;
            }
            else
            {
                // The spinner keeps one decimal place, so a value such as 72.5 is stored as a
                // float.
                PreferenceKeg.Resolution = Decimal.ToSingle(this.numericUpDownRenderResolution.Value);
            }
        }

        #endregion

        #region Events handling

        private void ComboBoxRenderStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only indices 1 and 2 enable the refresh-rate controls. Index 0, or -1 when nothing
            // is selected, disables them.
            if (this.comboBoxRenderStyle.SelectedIndex == 1 || this.comboBoxRenderStyle.SelectedIndex == 2)
            {
                this.labelContinuousDrawRefreshRate.Enabled = this.comboBoxContinuousDrawRefreshRate.Enabled = true;
            }
            else
            {
                this.labelContinuousDrawRefreshRate.Enabled = this.comboBoxContinuousDrawRefreshRate.Enabled = false;
            }
        }

        /// <summary>
        /// Only the custom radio button is wired. Because checking one radio button unchecks the
        /// other, this single handler covers both directions.
        /// </summary>
        private void RadioButtonResolutionCustom_CheckedChanged(object sender, EventArgs e)
        {
            this.numericUpDownRenderResolution.Enabled = this.radioButtonResolutionCustom.Checked;
        }

        #endregion
    }
}
