using System;

using System.Windows.Forms;

using System.Resources;

using Mirilix.Properties;
using Redline.Core;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    public partial class PreferencePanelGeneral : APreferencePanel
    {
        /// <summary>
        /// Combo box entry that pairs a tab truncation value with its localized display text.
        /// </summary>
        class TabTruncationItem
        {
            private TabTruncationEnum m_tabTrunc;

            public TabTruncationItem(TabTruncationEnum pValue)
            {
                this.Value = pValue;
            }

            public TabTruncationEnum Value
            {
                get { return m_tabTrunc; }
                private set { m_tabTrunc = value; }
            }
            /// <summary>
            /// The combo box shows this text. Any value other than End falls back to the Start
            /// text.
            /// </summary>
            public override string ToString()
            {
                switch (this.Value)
                {
                    case TabTruncationEnum.Start:
                        return Resources.StrStart;
                    case TabTruncationEnum.End:
                        return Resources.StrEnd;
                }
                return Resources.StrStart;
            }
        }

        #region Member Variables
        /// <summary>
        /// While true, the CheckedChanged handlers return early, so loading values into the
        /// controls doesn't trigger a live preview or a warning.
        /// </summary>
        bool m_initializing;
        /// <summary>
        /// Makes the large-icon restart warning appear at most once for each panel instance.
        /// </summary>
        bool m_shownRestartMessage;
        /// <summary>
        /// The classic menu value last chosen by the user, or loaded from PreferenceKeg.
        /// </summary>
        bool m_classicMenuChoice;
        System.Windows.Forms.Timer m_settingUpdateTimer;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs the PreferencePanelGeneral panel.
        /// </summary>
        public PreferencePanelGeneral()
        {
            this.InitializeComponent();

            this.comboBoxTabTruncation.Items.Add(new TabTruncationItem(TabTruncationEnum.Start));
            this.comboBoxTabTruncation.Items.Add(new TabTruncationItem(TabTruncationEnum.End));

            m_initializing = false;
            m_shownRestartMessage = false;

            // A 50 ms one-shot timer that delays the brightness preview while the slider is being
            // dragged.
            m_settingUpdateTimer = new Timer();
            m_settingUpdateTimer.Interval = 50;
            m_settingUpdateTimer.Tick += new System.EventHandler(this.OnSettingUpdate);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Returns the category to which this preferences panel reflects.
        /// </summary>
        public override string Category { get { return Resources.StrPreferencePanelGeneral; } }
        /// <summary>
        /// The Unique "key" of this panel, is used to identify it.
        /// </summary>
        public override string Key { get { return "General"; } }
        #endregion
        #region Methods
        /// <summary>
        /// Loads the Preferences from PreferenceKeg.
        /// </summary>
        public override void LoadSettings()
        {
            try
            {
                // The finally block clears this flag even if reading a preference throws.
                m_initializing = true;

                //recall the previously saved general settings
                this.textBoxUserName.Text = PreferenceKeg.UserName;

                this.checkBoxEnableDocumentRecovery.Checked = PreferenceKeg.DocumentRecovery;
                this.checkBoxMultiRevu.Checked = PreferenceKeg.MultiRevu;
                this.checkBoxEnableAutoComplete.Checked = PreferenceKeg.AutoComplete;
                this.checkBoxShowSplashScreen.Checked = PreferenceKeg.ShowSplashScreen;

                // Goes through the inverse mapping because the stored brightness is not a raw
                // slider position.
                SetUIBrightnessSettingValue(PreferenceKeg.UIBrightness);

                this.checkBoxClassicMode.Checked = PreferenceKeg.UIClassicMode;
                this.checkBoxUseLargeIcons.Checked = PreferenceKeg.UIUseLargeIcons;
                m_classicMenuChoice = PreferenceKeg.UIClassicMenu;

                // If no entry matches the stored value, the combo box keeps no selection, and
                // SaveSettings then dereferences a null SelectedItem.
                foreach (TabTruncationItem item in this.comboBoxTabTruncation.Items)
                {
                    if (item.Value == PreferenceKeg.TabTruncation)
                    {
                        this.comboBoxTabTruncation.SelectedItem = item;
                        break;
                    }
                }

                // Runs while the flag is still true, so forcing the classic menu box here doesn't
                // call SetUIClassMenu.
                UpdateEnabledProperties();
            }
            finally
            {
                m_initializing = false;
            }
        }

        /// <summary>
        /// Saves the Preferences to PreferenceKeg.
        /// </summary>
        public override void SaveSettings()
        {
            //save our general settings
            PreferenceKeg.UserName = this.textBoxUserName.Text;
            PreferenceKeg.DocumentRecovery = this.checkBoxEnableDocumentRecovery.Checked;
            PreferenceKeg.MultiRevu = this.checkBoxMultiRevu.Checked;
            // Compares against the stored value before overwriting it, so AutoCompleteManager is
            // switched only when the setting actually changes.
            if (PreferenceKeg.AutoComplete != this.checkBoxEnableAutoComplete.Checked)
            {
                if (this.checkBoxEnableAutoComplete.Checked)
                {
                    AutoCompleteManager.EnableAutoComplete();
                }
                else
                {
                    AutoCompleteManager.DisableAutoComplete();
                }
            }
            PreferenceKeg.AutoComplete = this.checkBoxEnableAutoComplete.Checked;
            PreferenceKeg.ShowSplashScreen = this.checkBoxShowSplashScreen.Checked;
            PreferenceKeg.UIBrightness = this.GetUIBrightnessSettingValue();
            PreferenceKeg.UIClassicMode = this.checkBoxClassicMode.Checked;
            PreferenceKeg.UIUseLargeIcons = this.checkBoxUseLargeIcons.Checked;
            // Requires a selected item; the cast to TabTruncationItem yields null otherwise.
            PreferenceKeg.TabTruncation = (this.comboBoxTabTruncation.SelectedItem as TabTruncationItem).Value;

            // In classic mode the menu box is forced to checked. Skipping the save keeps that
            // forced value from overwriting the user's own classic-menu choice.
            if (!this.checkBoxClassicMode.Checked)
                PreferenceKeg.UIClassicMenu = this.checkBoxClassicMenu.Checked;
        }

        /// <summary>
        /// Resets the application to the state before the Preferences dialog was opened.
        /// </summary>
        public override void CancelSettings()
        {
            m_settingUpdateTimer.Stop();

            //Revert the UI to initial settings if we changed them
            if (this.checkBoxClassicMode.Checked != PreferenceKeg.UIClassicMode ||
                (!PDFUtil.CompareFloat(this.GetUIBrightnessSettingValue(), PreferenceKeg.UIBrightness)))
            {
                // Brightness and classic mode are previewed live and never saved unless OK is
                // pressed, so Cancel must undo the preview from the stored values.
                SetUIBrightness(PreferenceKeg.UIClassicMode, PreferenceKeg.UIBrightness);
            }
            if (this.checkBoxClassicMenu.Checked != PreferenceKeg.UIClassicMenu)
            {
                SetUIClassMenu(PreferenceKeg.UIClassicMenu);
            }      
        }

        /// <summary>
        /// Enables/Disables UI controls based on the current UI state.
        /// </summary>
        private void UpdateEnabledProperties()
        {
            // Brightness has no effect in classic mode, so the slider and its labels are disabled
            // there.
            this.labelBrightness.Enabled = this.labelDark.Enabled = this.labelLight.Enabled = this.trackBar.Enabled = (!this.checkBoxClassicMode.Checked);
            this.buttonResetShowAgainDialogs.Enabled = DialogShowAgainManager.HasHiddenMessages;

            // Saves and restores the caller's flag instead of clearing it, so a call made from
            // LoadSettings stays suppressed until LoadSettings finishes.
            bool oldInitializing = m_initializing;
            try
            {
                m_initializing = true;
                if (this.checkBoxClassicMode.Checked)
                {
                    // Classic mode always implies the classic menu. The box is locked on, and the
                    // user's own choice comes back when classic mode is turned off.
                    this.checkBoxClassicMenu.Checked = true;
                    this.checkBoxClassicMenu.Enabled = false;
                }
                else
                {
                    this.checkBoxClassicMenu.Checked = m_classicMenuChoice;
                    this.checkBoxClassicMenu.Enabled = true;
                }
            }
            finally
            {
                m_initializing = oldInitializing;
            }

        }
        /// <summary>
        /// Applies the current update for the UI brightness after some time has elapsed
        /// </summary>
        private void OnSettingUpdate(object sender, EventArgs e)
        {
            // Stops first so the timer behaves as a one-shot and the preview is applied once per
            // pause.
            m_settingUpdateTimer.Stop();
            SetUIBrightness(this.checkBoxClassicMode.Checked, this.GetUIBrightnessSettingValue());
        }
        /// <summary>
        /// Starts the timer to delay the update of the UI brightness settings
        /// </summary>
        private void OnUIBrightnessTrackBarScroll(object sender, EventArgs e)
        {
            // Restarting on every scroll pushes the preview back until the slider has been still
            // for 50 ms.
            m_settingUpdateTimer.Stop();
            m_settingUpdateTimer.Start();
        }
        /// <summary>
        /// Gets the UI brightness from the trackbar control
        /// </summary>
        /// <returns>Returns the brightness as a percentage</returns>
        private float GetUIBrightnessSettingValue()
        {
            // The slider runs 0..100, so the fraction is 0..1. The lower half maps to brightness
            // 0..0.25 and the upper half to 0.75..1. For example, slider 40 gives 0.4, then 0.2;
            // slider 80 gives 0.8, then 1 - 0.2 * 0.5 = 0.9.
            float brightness = (float)this.trackBar.Value / (this.trackBar.Maximum - this.trackBar.Minimum);
            if (brightness < 0.50f)
            {
                brightness *= .5f;
            }
            else
            {
                brightness = 1.0f - (1.0f - brightness) * (25.0f / 100.0f) * 2.0f;
            }
            return brightness;
        }
        /// <summary>
        /// Sets the UI brightness trackbar setting value
        /// </summary>
        private void SetUIBrightnessSettingValue(float brightness)
        {
            // This inverts GetUIBrightnessSettingValue. Values in the gap 0.25..0.75 are clamped
            // to the nearer band edge. For example, 0.2 becomes 0.2 / 0.25 * 0.5 = 0.4, which is
            // slider 40. And 0.9 becomes (0.25 - 0.1) / 0.25 * 0.5 + 0.5 = 0.8, which is slider
            // 80.
            bool lowerBand = brightness < 0.50f;
            if (lowerBand)
            {
                if (brightness > 0.25f)
                    brightness = 0.25f;

                brightness = brightness / .25f * .5f;
            }
            else
            {
                if (brightness < 0.75f)
                    brightness = 0.75f;

                brightness = ((0.25f - (1.0f - brightness)) / 0.25f * .5f) + .5f;
            }
            // The cast truncates, so a float result just below a whole number lands one step lower
            // on the slider.
            int track = (int)(brightness * (this.trackBar.Maximum - this.trackBar.Minimum));
            if (lowerBand)
            {
                // The getter reads the midpoint as the upper band, so the lower band stays below it.
                track = Math.Min(track, (this.trackBar.Maximum - this.trackBar.Minimum - 1) / 2);
            }
            this.trackBar.Value = track;
        }
        #endregion
        #region Event Handlers
        private void buttonManageAutoCompleteList_Click(object sender, EventArgs e)
        {
            AutoCompleteManager.ShowAutoCompleteSettings();
        }
        private void OnAlternateSliderValueMoved(object sender, EventArgs e)
        {
            // This handler also serves the classic mode checkbox, so it is skipped during loading.
            if (m_initializing)
                return;

            UpdateEnabledProperties();

            //we don't save the color settings but we do want to update the program live as we slide the color to give
            //the user a visual cue for the color as well as their monitor's display ability
            SetUIBrightness(this.checkBoxClassicMode.Checked, this.GetUIBrightnessSettingValue());
        }
        /// <summary>
        /// This event fires when the classic menu checkbox is changed, causing an immediate update of the UI.
        /// </summary>
        private void OnClassicMenuCheckBoxChanged(object sender, EventArgs e)
        {
            if (m_initializing)
                return;

            m_classicMenuChoice = this.checkBoxClassicMenu.Checked;
            SetUIClassMenu(this.checkBoxClassicMenu.Checked);
        }
        /// <summary>
        /// Clears out the list of dialogs that have been shown again.
        /// </summary>
        private void OnResetShowAgainDialogs(object sender, EventArgs e)
        {
            DialogShowAgainManager.Reset();
            // Refreshes the reset button, which stays enabled only while hidden messages remain.
            this.UpdateEnabledProperties();
        }
        private void OnIconSizeCheckedChanged(object sender, EventArgs e)
        {
            if (m_initializing)
                return;

            if (m_shownRestartMessage)
                return;

            m_shownRestartMessage = true;

            DoWarningMessage(Resources.WarnStrIconSizeRestartNeeded);
        }
        #endregion
    }
}
