namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    using System;
    using System.Windows.Forms;

    using Mirilix.Core.Graphics;
    using Mirilix.Framework.Dependencies;
    using DradeZa;


    /// <summary>
    /// The preference panel general.
    /// </summary>
    public partial class PreferencePanelGeneral : APreferencePanel
    {
        /// <summary>
        /// The _load flag.
        /// </summary>
        private bool mLoadFlag;

        /// <summary>
        /// Whether the icon size warning has already been shown.
        /// </summary>
        private bool mIconWarningShownFlag;

        /// <summary>
        /// The classic menu value last chosen by the user, or loaded from the preferences.
        /// </summary>
        private bool mClassicMenuChoice;

        /// <summary>
        /// The _brightness timer.
        /// </summary>
        private Timer mBrightnessTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencePanelGeneral" /> class.
        /// </summary>
        public PreferencePanelGeneral()
        {
            // The tab truncation items are added here, after InitializeComponent, so each item
            // keeps its enum value and shows a localized name through ToString.
            this.InitializeComponent();

            this.comboBoxTabTruncation.Items.Add(
                new TabTruncationItem(TabTruncationEnum.Start));
            this.comboBoxTabTruncation.Items.Add(
                new TabTruncationItem(TabTruncationEnum.End));

            // While mLoadFlag is true, the checkbox handlers return at once, so loading values
            // does not push live UI changes.
            this.mLoadFlag = false;
            this.mIconWarningShownFlag = false;

            // This timer delays brightness changes: each scroll restarts it, and the brightness is
            // applied only 50 ms after the last movement.
            this.mBrightnessTimer = new Timer();
            this.mBrightnessTimer.Interval = 50;
            this.mBrightnessTimer.Tick += this.Timer_Tick;
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        public override string Category
        {
            get
            {
                return Properties.Resources.StrPreferencePanelGeneral;
            }
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public override string Key
        {
            get
            {
                return "General";
            }
        }

        #region Overrides

        /// <summary>
        /// The load settings.
        /// </summary>
        public override void LoadSettings()
        {
            try
            {
                // Setting Checked below raises CheckedChanged, and this flag keeps those handlers
                // from acting. The finally block clears it even if a preference read throws.
                this.mLoadFlag = true;

                this.textBoxUserName.Text = APreferences.Keg.UserName;
                this.checkBoxEnableDocumentRecovery.Checked = APreferences.Keg.DocumentRecovery;
                this.checkBoxMultiRevu.Checked = APreferences.Keg.MultiRevu;
                this.checkBoxEnableAutoComplete.Checked = APreferences.Keg.AutoComplete;
                this.checkBoxShowSplashScreen.Checked = WinPreferences.Keg.ShowSplashScreen;

                // The setter clamps the stored brightness into the track bar's two bands, so
                // reading the value back may not return it exactly.
                this.Brightness = WinPreferences.Keg.UIBrightness;
                this.checkBoxClassicMode.Checked = WinPreferences.Keg.UIClassicMode;
                this.checkBoxUseLargeIcons.Checked = WinPreferences.Keg.UIUseLargeIcons;
                this.mClassicMenuChoice = WinPreferences.Keg.UIClassicMenu;

                // If no item matches the stored value, the combo box keeps its current selection.
                foreach (TabTruncationItem item in this.comboBoxTabTruncation.Items)
                {
                    if (item.Value == WinPreferences.Keg.TabTruncation)
                    {
                        this.comboBoxTabTruncation.SelectedItem = item;
                        break;
                    }
                }

                this.UpdateControls();
            }
            finally
            {
                this.mLoadFlag = false;
            }
        }

        /// <summary>
        /// The save settings.
        /// </summary>
        public override void SaveSettings()
        {
            APreferences.Keg.UserName = this.textBoxUserName.Text;
            APreferences.Keg.DocumentRecovery = this.checkBoxEnableDocumentRecovery.Checked;

            // Autocomplete is switched on or off only when the setting actually changes, so a save
            // with nothing changed does not call the manager.
            if (APreferences.Keg.AutoComplete != this.checkBoxEnableAutoComplete.Checked)
            {
                if (this.checkBoxEnableAutoComplete.Checked)
                {
                    Redline.Core.AutoCompleteManager.EnableAutoComplete();
                }
                else
                {
                    Redline.Core.AutoCompleteManager.DisableAutoComplete();
                }
            }

            APreferences.Keg.AutoComplete = this.checkBoxEnableAutoComplete.Checked;
            WinPreferences.Keg.ShowSplashScreen = this.checkBoxShowSplashScreen.Checked;
            WinPreferences.Keg.UIBrightness = this.Brightness;
            WinPreferences.Keg.UIClassicMode = this.checkBoxClassicMode.Checked;
            WinPreferences.Keg.UIUseLargeIcons = this.checkBoxUseLargeIcons.Checked;

            // Only save if false
            if (!this.checkBoxUseLargeIcons.Checked)
            {
                WinPreferences.Keg.UIForceLargeIconsTablet = false;
            }

            // This cast needs a selected item. LoadSettings provides one only when the stored
            // value matches a listed item.
            WinPreferences.Keg.TabTruncation = (this.comboBoxTabTruncation.SelectedItem as TabTruncationItem).Value;

            // Classic mode forces the classic menu box to checked and disabled. Saving it then
            // would overwrite the user's own menu choice.
            if (!this.checkBoxClassicMode.Checked)
            {
                // Don't save when chekbox is checked, the value won't have
                // been being modified
                WinPreferences.Keg.UIClassicMenu = this.checkBoxClassicMenu.Checked;
            }
        }

        /// <summary>
        /// The cancel settings.
        /// </summary>
        public override void CancelSettings()
        {
            this.mBrightnessTimer.Stop();

            // The brightness and the classic menu are previewed live while the panel is open.
            // Cancel restores the stored values, and only where the preview differs from them.
            if (this.checkBoxClassicMode.Checked != WinPreferences.Keg.UIClassicMode ||
                !BBMath.Equals(this.Brightness, WinPreferences.Keg.UIBrightness))
            {
                Redline.Core.SetUIBrightness(
                    WinPreferences.Keg.UIClassicMode, WinPreferences.Keg.UIBrightness);
            }

            if (this.checkBoxClassicMenu.Checked != WinPreferences.Keg.UIClassicMenu)
            {
                Redline.Core.SetUIClassMenu(WinPreferences.Keg.UIClassicMenu);
            }
        }

        #endregion

        /// <summary>
        /// Updates the enabled state of the controls based on the current settings.
        /// </summary>
        private void UpdateControls()
        {
            // The brightness controls do nothing in classic mode, so they are disabled while it is
            // checked.
            this.labelLight.Enabled = this.labelDark.Enabled = this.labelBrightness.Enabled =
                this.trackBar.Enabled = !this.checkBoxClassicMode.Checked;

            this.buttonResetShowAgainDialogs.Enabled = Redline.Core.DialogShowAgainManager.HasHiddenMessages;

            // The caller's flag value is saved and restored rather than cleared. A call from
            // LoadSettings then keeps suppressing handlers until the load ends.
            var loadFlag = this.mLoadFlag;

            try
            {
                // Setting checkBoxClassicMenu.Checked below would otherwise raise its handler and
                // apply a menu change immediately.
                this.mLoadFlag = true;

                if (this.checkBoxClassicMode.Checked)
                {
                    this.checkBoxClassicMenu.Checked = true;
                    this.checkBoxClassicMenu.Enabled = false;
                }
                else
                {
                    this.checkBoxClassicMenu.Checked = this.mClassicMenuChoice;
                    this.checkBoxClassicMenu.Enabled = true;
                }
            }
            finally
            {
                this.mLoadFlag = loadFlag;
            }
        }

        /// <summary>
        /// Occurs when the timer ticks.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An instance of an <see cref="EventArgs"/> expected by many event handlers.</param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // The timer fires once per burst of scrolling. Stopping it here prevents the
            // brightness from being applied again every 50 ms.
            this.mBrightnessTimer.Stop();
            Redline.Core.SetUIBrightness(this.checkBoxClassicMode.Checked, this.Brightness);
        }

        /// <summary>
        /// Occurs when the brightness track bar scrolls.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An instance of an <see cref="EventArgs"/> expected by many event handlers.</param>
        private void BrightnessTrackBar_Scroll(object sender, EventArgs e)
        {
            // Stop then Start restarts the 50 ms countdown, so fast scrolling produces one
            // brightness update.
            this.mBrightnessTimer.Stop();
            this.mBrightnessTimer.Start();
        }

        /// <summary>
        /// Gets or sets the brightness.
        /// </summary>
        private float Brightness
        {
            get
            {
                // The track bar runs from 0 to 100. Its lower half maps to 0–0.25 and its upper
                // half to 0.75–1, so brightness never falls between 0.25 and 0.75. For example, 40
                // gives 0.2 and 80 gives 1 − 0.2 × 0.5 = 0.9.
                float brightness = (float)this.trackBar.Value / (this.trackBar.Maximum - this.trackBar.Minimum);

                if (brightness < 0.5f)
                {
                    brightness *= 0.5f;
                }
                else
                {
                    brightness = 1.0f - ((1.0f - brightness) * 0.25f * 2f);
                }

                return brightness;
            }

            set
            {
                // This is the inverse of the getter. Values are clamped to the nearest band edge
                // first, so 0.4 becomes 0.25 and then the last track step below the midpoint, and
                // 0.6 becomes 0.75 and then track 50. For 0.9: (0.25 − 0.1) / 0.25 × 0.5 + 0.5 = 0.8,
                // which is track 80.
                bool lowerBand = value < .5f;
                if (lowerBand)
                {
                    // Limit
                    if (value > .25f)
                    {
                        value = .25f;
                    }

                    value /= (0.25f / 0.5f);
                }
                else
                {
                    // Limit
                    if (value < .75f)
                    {
                        value = .75f;
                    }

                    value = (.25f - (1 - value)) / 0.25f * 0.5f + 0.5f;
                }

                // The int cast truncates, so float rounding can land one step lower than expected.
                int track = (int)(value * (this.trackBar.Maximum - this.trackBar.Minimum));
                if (lowerBand)
                {
                    // The getter reads the midpoint as the upper band, so the lower band stays below it.
                    track = Math.Min(track, (this.trackBar.Maximum - this.trackBar.Minimum - 1) / 2);
                }

                this.trackBar.Value = track;
            }
        }

        /// <summary>
        /// Occurs when buttonManageAutoCompleteList click is clicked.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An instance of an <see cref="EventArgs"/> expected by many event handlers.</param>
        private void buttonManageAutoCompleteList_Click(object sender, EventArgs e)
        {
            Redline.Core.AutoCompleteManager.ShowManageAutocomplete();
        }

        /// <summary>
        /// Occurs when checkBoxClassicMode CheckedChanged.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An instance of an <see cref="EventArgs"/> expected by many event handlers.</param>
        private void checkBoxClassicMode_CheckedChanged(object sender, EventArgs e)
        {
            if (this.mLoadFlag)
            {
                return;
            }

            this.UpdateControls();
            // Toggling classic mode previews the change at once. CancelSettings reverts it.
            Redline.Core.SetUIBrightness(this.checkBoxClassicMode.Checked, this.Brightness);
        }

        /// <summary>
        /// The check box classic menu_ check changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An instance of an EventArgs expected by many event handlers.</param>
        private void checkBoxClassicMenu_CheckedChanged(object sender, EventArgs e)
        {
            if (this.mLoadFlag)
            {
                return;
            }
            
            // The menu change is applied live, and CancelSettings reverts it if the dialog is
            // cancelled.
            this.mClassicMenuChoice = this.checkBoxClassicMenu.Checked;
            Redline.Core.SetUIClassMenu(this.checkBoxClassicMenu.Checked);
        }

        /// <summary>
        /// Resets all settings that suppress a dialog box, so that
        /// the suppressed dialogs are shown again.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An instance of an EventArgs expected by many event handlers.</param>
        private void buttonResetShowAgainDialogs_Click(object sender, EventArgs e)
        {
            Redline.Core.DialogShowAgainManager.Reset();
            // The reset button is refreshed because after a reset there may be no hidden messages
            // left.
            this.UpdateControls();
        }

        /// <summary>
        /// Occurs when use large icons checkbox changes.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An instance of an <see cref="EventArgs"/> expected by many event handlers.</param>
        private void checkBoxUseLargeIcons_CheckedChanged(object sender, EventArgs e)
        {
            if (this.mLoadFlag)
            {
                return;
            }

            // Just give a warning first time this happens
            if (this.mIconWarningShownFlag)
            {
                return;
            }

            this.mIconWarningShownFlag = true;
            Redline.Core.DoWarningMessage(Properties.Resources.WarnStrIconSizeRestartNeeded);
        }

        private class TabTruncationItem
        {
            public TabTruncationItem(TabTruncationEnum pValue)
            {
                this.Value = pValue;
            }

            public TabTruncationEnum Value { get; private set; }

            public override string ToString()
            {
                switch (this.Value)
                {
                    case TabTruncationEnum.Start:
                        return Properties.Resources.StrStart;

                    case TabTruncationEnum.End:
                        return Properties.Resources.StrEnd;
                }

                // This is the fallback for any enum value not listed above.
                return Properties.Resources.StrStart;
            }
        }
    }
}
