/*
 * Loads the general preferences from PreferenceKeg into checkboxes, a user-name text box and a
 * brightness trackbar, and writes them back on save. Brightness changes are previewed live through
 * m_oRedline.SetUIBrightness. A classic-mode toggle applies at once, while trackbar scrolls go
 * through a 50 ms timer so the UI is restyled only after scrolling pauses. LoadSettings raises a
 * loading flag so that filling the controls triggers no preview, and CancelSettings cancels any
 * pending preview and restores the stored brightness if the preview changed it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using Mirilix.Redline.Properties;
using Mirilix.Utilities;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    /// <summary>
    /// The preference panel for general preferences.
    /// </summary>
    public class PreferencePanelGeneral : APreferencePanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container stays null unless the designer adds components to it, so it
            // is disposed only when it exists and only on an explicit Dispose call.
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelGeneral));
            this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.checkBoxEnableJavaScript = new System.Windows.Forms.CheckBox();
            this.checkBoxFindHyperlinksInPDF = new System.Windows.Forms.CheckBox();
            this.checkBoxShowSplashScreen = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableSingleKeyShortcutsWithFormFields = new System.Windows.Forms.CheckBox();
            this.checkBoxClassicMode = new System.Windows.Forms.CheckBox();
            this.buttonClearAutoCompleteList = new System.Windows.Forms.Button();
            this.checkBoxEnableAutoComplete = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableDocumentRecovery = new System.Windows.Forms.CheckBox();
            this.labelBrightness = new System.Windows.Forms.Label();
            this.labelLight = new System.Windows.Forms.Label();
            this.labelDark = new System.Windows.Forms.Label();
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.groupBoxGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxGeneral
            // 
            this.groupBoxGeneral.Controls.Add(this.checkBoxEnableJavaScript);
            this.groupBoxGeneral.Controls.Add(this.checkBoxFindHyperlinksInPDF);
            this.groupBoxGeneral.Controls.Add(this.checkBoxShowSplashScreen);
            this.groupBoxGeneral.Controls.Add(this.checkBoxEnableSingleKeyShortcutsWithFormFields);
            this.groupBoxGeneral.Controls.Add(this.checkBoxClassicMode);
            this.groupBoxGeneral.Controls.Add(this.buttonClearAutoCompleteList);
            this.groupBoxGeneral.Controls.Add(this.checkBoxEnableAutoComplete);
            this.groupBoxGeneral.Controls.Add(this.checkBoxEnableDocumentRecovery);
            this.groupBoxGeneral.Controls.Add(this.labelBrightness);
            this.groupBoxGeneral.Controls.Add(this.labelLight);
            this.groupBoxGeneral.Controls.Add(this.labelDark);
            this.groupBoxGeneral.Controls.Add(this.trackBar);
            this.groupBoxGeneral.Controls.Add(this.labelUserName);
            this.groupBoxGeneral.Controls.Add(this.textBoxUserName);
            resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
            this.groupBoxGeneral.Name = "groupBoxGeneral";
            this.groupBoxGeneral.TabStop = false;
            // 
            // checkBoxEnableJavaScript
            // 
            resources.ApplyResources(this.checkBoxEnableJavaScript, "checkBoxEnableJavaScript");
            this.checkBoxEnableJavaScript.Name = "checkBoxEnableJavaScript";
            this.checkBoxEnableJavaScript.UseVisualStyleBackColor = true;
            // 
            // checkBoxFindHyperlinksInPDF
            // 
            resources.ApplyResources(this.checkBoxFindHyperlinksInPDF, "checkBoxFindHyperlinksInPDF");
            this.checkBoxFindHyperlinksInPDF.Name = "checkBoxFindHyperlinksInPDF";
            this.checkBoxFindHyperlinksInPDF.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowSplashScreen
            // 
            resources.ApplyResources(this.checkBoxShowSplashScreen, "checkBoxShowSplashScreen");
            this.checkBoxShowSplashScreen.Name = "checkBoxShowSplashScreen";
            this.checkBoxShowSplashScreen.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableSingleKeyShortcutsWithFormFields
            // 
            resources.ApplyResources(this.checkBoxEnableSingleKeyShortcutsWithFormFields, "checkBoxEnableSingleKeyShortcutsWithFormFields");
            this.checkBoxEnableSingleKeyShortcutsWithFormFields.Name = "checkBoxEnableSingleKeyShortcutsWithFormFields";
            this.checkBoxEnableSingleKeyShortcutsWithFormFields.UseVisualStyleBackColor = true;
            // 
            // checkBoxClassicMode
            // 
            resources.ApplyResources(this.checkBoxClassicMode, "checkBoxClassicMode");
            this.checkBoxClassicMode.Name = "checkBoxClassicMode";
            this.checkBoxClassicMode.UseVisualStyleBackColor = true;
            this.checkBoxClassicMode.CheckedChanged += new System.EventHandler(this.BrightnessClassicModeCheckedChanged);
            // 
            // buttonClearAutoCompleteList
            // 
            resources.ApplyResources(this.buttonClearAutoCompleteList, "buttonClearAutoCompleteList");
            this.buttonClearAutoCompleteList.Name = "buttonClearAutoCompleteList";
            this.buttonClearAutoCompleteList.UseVisualStyleBackColor = true;
            this.buttonClearAutoCompleteList.Click += new System.EventHandler(this.ButtonClearAutoCompleteListClick);
            // 
            // checkBoxEnableAutoComplete
            // 
            resources.ApplyResources(this.checkBoxEnableAutoComplete, "checkBoxEnableAutoComplete");
            this.checkBoxEnableAutoComplete.Name = "checkBoxEnableAutoComplete";
            this.checkBoxEnableAutoComplete.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableDocumentRecovery
            // 
            resources.ApplyResources(this.checkBoxEnableDocumentRecovery, "checkBoxEnableDocumentRecovery");
            this.checkBoxEnableDocumentRecovery.Name = "checkBoxEnableDocumentRecovery";
            this.checkBoxEnableDocumentRecovery.UseVisualStyleBackColor = true;
            // 
            // labelBrightness
            // 
            resources.ApplyResources(this.labelBrightness, "labelBrightness");
            this.labelBrightness.Name = "labelBrightness";
            // 
            // labelLight
            // 
            resources.ApplyResources(this.labelLight, "labelLight");
            this.labelLight.Name = "labelLight";
            // 
            // labelDark
            // 
            resources.ApplyResources(this.labelDark, "labelDark");
            this.labelDark.Name = "labelDark";
            // 
            // trackBar
            // 
            resources.ApplyResources(this.trackBar, "trackBar");
            this.trackBar.Maximum = 100;
            this.trackBar.Name = "trackBar";
            this.trackBar.TickFrequency = 10;
            this.trackBar.Scroll += new System.EventHandler(this.BrightnessTrackBarScroll);
            // 
            // labelUserName
            // 
            resources.ApplyResources(this.labelUserName, "labelUserName");
            this.labelUserName.Name = "labelUserName";
            // 
            // textBoxUserName
            // 
            resources.ApplyResources(this.textBoxUserName, "textBoxUserName");
            this.textBoxUserName.Name = "textBoxUserName";
            // 
            // PreferencePanelGeneral
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxGeneral);
            this.Name = "PreferencePanelGeneral";
            this.groupBoxGeneral.ResumeLayout(false);
            this.groupBoxGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            this.ResumeLayout(false);
        }
        private Label labelUserName;
        private TextBox textBoxUserName;
        private GroupBox groupBoxGeneral;
        private Label labelBrightness;
        private Label labelLight;
        private Label labelDark;
        private TrackBar trackBar;
        private Button buttonClearAutoCompleteList;
        private CheckBox checkBoxEnableAutoComplete;
        private CheckBox checkBoxEnableDocumentRecovery;
        private CheckBox checkBoxClassicMode;
        private CheckBox checkBoxEnableSingleKeyShortcutsWithFormFields;
        private CheckBox checkBoxEnableJavaScript;
        private CheckBox checkBoxFindHyperlinksInPDF;
        private CheckBox checkBoxShowSplashScreen;
        /// <summary>
        /// True only while LoadSettings fills the controls, so BrightnessClassicModeCheckedChanged
        /// skips its live preview for values that come from stored preferences.
        /// </summary>
        private bool m_bIsTrackBarLoading;
        #endregion

        /// <summary>
        /// A one-shot delay for trackbar previews: each scroll restarts it, and only its single
        /// tick applies the brightness.
        /// </summary>
        private Timer m_oUITimer;
        /// <summary>
        /// Initializes a new instance of the PreferencePanelGeneral class.
        /// </summary>
        public PreferencePanelGeneral()
        {
            InitializeComponent();
            m_bIsTrackBarLoading = false;

            // This is the Windows Forms timer, so Tick runs on the UI thread and can touch the
            // controls and call SetUIBrightness directly.
            m_oUITimer = new Timer();
            m_oUITimer.Interval = 50;
            m_oUITimer.Tick += new EventHandler( OnUIChangeTimerTick );
        }

        #region Event Handlers


        /// <summary>
        /// On UI change timer tick, stop the timer and run the new UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUIChangeTimerTick( object sender, EventArgs e )
        {
            // Stopping first makes the tick fire once per burst of scrolling; otherwise it would
            // reapply the brightness every 50 ms.
            m_oUITimer.Stop();
            m_oRedline.SetUIBrightness( checkBoxClassicMode.Checked, UIBrightnessValue );
        }

        /// <summary>
        /// The trackbar has been scrolled; restart the UI update timer.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event-specific data.</param>
        private void BrightnessTrackBarScroll(object sender, System.EventArgs e)
        {
            // Stop then Start resets the countdown, so scroll events at 0, 30 and 60 ms give one
            // tick at about 110 ms.
            m_oUITimer.Stop();
            m_oUITimer.Start();
        }

        /// <summary>
        /// Gets or Sets the Brightness value for the UI - ranges [0.0 - 1.0].
        /// </summary>
        private float UIBrightnessValue
        {
            get
            {
                // The value is divided by the track range, so with Maximum 100 and the default
                // Minimum 0 a position of 40 gives 0.4.
                return (float)trackBar.Value / (float)( trackBar.Maximum - trackBar.Minimum );
            }
            set
            {
                // The product is truncated toward zero, so 0.457 becomes position 45. A result
                // outside Minimum to Maximum, such as 1.2 giving 120, makes TrackBar.Value throw.
                trackBar.Value = (int)( value * ( trackBar.Maximum - trackBar.Minimum ) );
            }
        }

        /// <summary>
        /// The clear auto complete list button has been clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event-specific data.</param>
        private void ButtonClearAutoCompleteListClick(object sender, System.EventArgs e)
        {
            // The button is enabled only when the manager reports it is not read-only, as set in
            // LoadSettings.
            m_oRedline.GetAutoCompleteManager().ResetInfo();
        }

        /// <summary>
        /// Handle the change in the brightness mode
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event-specific data.</param>
        private void BrightnessClassicModeCheckedChanged(object sender, System.EventArgs e)
        {
            // When the checkbox is set during LoadSettings, the UI must not be restyled from
            // values that are still being loaded.
            if (m_bIsTrackBarLoading)
            {
                return;
            }

            // The controls are enabled or disabled first, then the new mode is applied with the
            // current trackbar position.
            SetBrightnessControls();
            m_oRedline.SetUIBrightness( checkBoxClassicMode.Checked, UIBrightnessValue );
        }

        #endregion Event Handlers

        #region Protected Methods

        /// <summary>
        /// Gets the preference category.
        /// </summary>
        public override string Category
        {
            get
            {
                return Resources.PreferenceCategoryGeneral;
            }
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        internal override void LoadSettings()
        {
            try
            {
                // The flag is raised inside the try block, so the finally block clears it even if
                // reading a preference throws.
                m_bIsTrackBarLoading = true;

                textBoxUserName.Text = PreferenceKeg.UserName;
                checkBoxEnableDocumentRecovery.Checked = PreferenceKeg.DocumentRecovery;
                checkBoxEnableAutoComplete.Checked = PreferenceKeg.AutoComplete;
                buttonClearAutoCompleteList.Enabled = !m_oRedline.GetAutoCompleteManager().IsReadOnly();
                checkBoxEnableSingleKeyShortcutsWithFormFields.Checked = PreferenceKeg.EnableSingleKeyShortcutsWithFormFields;

                //Uncheck and disable the JavaScript checkbox when the build is 64 bit.
                if (Win32Util.IsX64)
                {
                    this.checkBoxEnableJavaScript.Checked = false;
                    this.checkBoxEnableJavaScript.Enabled = false;
                }
                else
                {
                    this.checkBoxEnableJavaScript.Checked = PreferenceKeg.EnableJavaScript;
                }

                checkBoxShowSplashScreen.Checked = PreferenceKeg.ShowSplashScreen;
                checkBoxFindHyperlinksInPDF.Checked = PreferenceKeg.FindHyperlinksInPDF;

                // Setting Value in code does not raise the Scroll event, so loading starts no
                // preview timer.
                UIBrightnessValue = PreferenceKeg.UIBrightness;

                checkBoxClassicMode.Checked = PreferenceKeg.UIClassicMode;
                // Called explicitly because the CheckedChanged handler returns early while
                // loading, and it does not fire at all if the checked state is unchanged.
                SetBrightnessControls();
            }
            finally
            {
                m_bIsTrackBarLoading = false;
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        internal override void SaveSettings()
        {
            PreferenceKeg.UserName = textBoxUserName.Text;
            PreferenceKeg.DocumentRecovery = checkBoxEnableDocumentRecovery.Checked;
            PreferenceKeg.AutoComplete = checkBoxEnableAutoComplete.Checked;
            PreferenceKeg.EnableSingleKeyShortcutsWithFormFields = checkBoxEnableSingleKeyShortcutsWithFormFields.Checked;

            // On x64 the stored JavaScript preference is left as it was, because the checkbox
            // there is forced off and does not reflect the user's choice.
            if (!Win32Util.IsX64)
            {
                PreferenceKeg.EnableJavaScript = this.checkBoxEnableJavaScript.Checked;
            }
            PreferenceKeg.ShowSplashScreen = checkBoxShowSplashScreen.Checked;
            PreferenceKeg.FindHyperlinksInPDF = checkBoxFindHyperlinksInPDF.Checked;

            PreferenceKeg.UIBrightness = UIBrightnessValue;
            PreferenceKeg.UIClassicMode = checkBoxClassicMode.Checked;
        }

        /// <summary>
        /// Canceling the setting changes.
        /// </summary>
        internal override void CancelSettings()
        {
            // A tick that is still pending could otherwise apply a preview after the changes were
            // cancelled.
            m_oUITimer.Stop();

            // The stored brightness is reapplied only when the classic mode or the brightness
            // shown in the panel differs from what is stored, which avoids a needless restyle.
            if( checkBoxClassicMode.Checked != PreferenceKeg.UIClassicMode ||
                !PDFUtil.CompareFloat( UIBrightnessValue, PreferenceKeg.UIBrightness ) )
            {
                m_oRedline.SetUIBrightness( PreferenceKeg.UIClassicMode, PreferenceKeg.UIBrightness );
            }
        }

        /// <summary>
        /// Sets the brightness controls to enable/disable depending on if classic mode is checked
        /// </summary>
        private void SetBrightnessControls()
        {
            //Turn off UI Brightness if we're in classic mode
            labelBrightness.Enabled = 
            labelDark.Enabled = 
            labelLight.Enabled =
            trackBar.Enabled = ( !checkBoxClassicMode.Checked );

        }
        #endregion
    }
}
