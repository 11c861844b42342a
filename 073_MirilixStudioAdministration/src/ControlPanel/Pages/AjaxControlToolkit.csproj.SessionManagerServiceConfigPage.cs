/*
 * Edits six session manager service settings on a preferences page: four day counts, a polling
 * interval in seconds and a weekend-break flag. OnSetup copies the model's values into the
 * controls and then clears Dirty. Every value-change handler sets Dirty, and setting it true
 * enables the host's Apply button. OnApply writes the control values back into the model, clears
 * Dirty and then copies the model's values into GlobalSettings.SessionManagerSettings. The model,
 * the Preferences host and the dirty flag are the state these members share.
 */
namespace Mirilix.Studio.Administration.ControlPanel.Pages
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Mirilix.Studio.Administration.Controls;
    using Mirilix.Studio.Administration.Models;
    using Mirilix.Studio.Data;
    using Mirilix.Utilities;
    using Mirilix.Utilities.GUI.Preferences;

    /// <summary>
    /// The page that handles configuration of the session manager service settings.
    /// </summary>
    public class SessionManagerServiceConfigPage : UserControl, IPreferencePageEx
    {
        /// <summary>
        /// True, if settings on this page have been changed.
        /// </summary>
        private bool dirty;

        /// <summary>
        /// The caption label for the days before archiving notifications.
        /// </summary>
        private System.Windows.Forms.Label daysUntilArchivingLabel;

        /// <summary>
        /// The measurement unit label for the days before archiving notifications.
        /// </summary>
        private System.Windows.Forms.Label daysUntilArchivingMeasurementLabel;

        /// <summary>
        /// Number editing control for the days before archiving notifications.
        /// </summary>
        private PersistentNumericUpDown daysUntilArchivingtNumericUpDown;

        /// <summary>
        /// Number editing control for the days before deleting notifications.
        /// </summary>
        private PersistentNumericUpDown daysUntilDeletingtNumericUpDown;

        /// <summary>
        /// Number editing control for the polling interval in seconds.
        /// </summary>
        private PersistentNumericUpDown daysUntilArchivingNotificationtNumericUpDown;

        /// <summary>
        /// Number editing control for the days before deleting sessions.
        /// </summary>
        private PersistentNumericUpDown daysUntilDeletingNotificationtNumericUpDown;

        /// <summary>
        /// Number editing control for the days before archiving sessions.
        /// </summary>
        private PersistentNumericUpDown daysBeforeArchivingSessionNumericUpDown;

        /// <summary>
        /// The components of this page.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// A checkbox for whether the session manager takes a weekend break.
        /// </summary>
        private CheckBox weekendBreakCheckBox;

        /// <summary>
        /// The caption label for the days before archiving sessions.
        /// </summary>
        private System.Windows.Forms.Label daysUntilDeletingLabel;

        /// <summary>
        /// The caption label for the days before deleting sessions.
        /// </summary>
        private System.Windows.Forms.Label daysUntilDeletingMeasurementLabel;

        /// <summary>
        /// The caption label for the polling interval.
        /// </summary>
        private System.Windows.Forms.Label daysUntilNotificationDeletingLabel;

        /// <summary>
        /// The measurement unit label for the days before deleting sessions.
        /// </summary>
        private System.Windows.Forms.Label daysUntilNotificationDeletingMeasurementLabel;

        /// <summary>
        /// The caption label for the days before deleting notifications.
        /// </summary>
        private System.Windows.Forms.Label daysUntilNotificationArchivingLabel;

        /// <summary>
        /// The measurement unit label for the days before deleting notifications.
        /// </summary>
        private System.Windows.Forms.Label daysUntilNotificationArchivingMeasurementLabel;

        /// <summary>
        /// The measurement unit label for the polling interval.
        /// </summary>
        private System.Windows.Forms.Label secondsMeasurementLabel;

        /// <summary>
        /// The measurement unit label for the days before archiving sessions.
        /// </summary>
        private System.Windows.Forms.Label measurementLabel;

        /// <summary>
        /// The group box for session settings.
        /// </summary>
        private GroupBox sessionGroupBox;

        /// <summary>
        /// Backing field for the private model property, assigned once by the two-argument
        /// constructor and read by OnSetup and OnApply.
        /// </summary>
        private SessionManagerServiceConfigModel _model;

        /// <summary>
        /// Initializes a new instance of the SessionManagerServiceConfigPage class.
        /// </summary>
        public SessionManagerServiceConfigPage()
        {
            // InitializeComponent creates the numeric controls and caps each one at 90, so the
            // range lines below must follow it: before it the fields are null, and after it they
            // raise the caps to 5000. For example, a stored value of 120 days is accepted only
            // because of this raise.
            this.InitializeComponent();
            this.daysUntilArchivingtNumericUpDown.Maximum = 5000;
            this.daysUntilArchivingtNumericUpDown.Minimum = 1;
            this.daysBeforeArchivingSessionNumericUpDown.Maximum = 5000;
            this.daysBeforeArchivingSessionNumericUpDown.Minimum = 1;
            this.daysUntilDeletingtNumericUpDown.Maximum = 5000;
            this.daysUntilDeletingtNumericUpDown.Minimum = 1;
            this.daysUntilDeletingNotificationtNumericUpDown.Maximum = 5000;
            this.daysUntilDeletingNotificationtNumericUpDown.Minimum = 1;
            // This control carries PollingInterval, as OnSetup and OnApply show, so its cap of
            // 3600 is in seconds, one hour.
            this.daysUntilArchivingNotificationtNumericUpDown.Maximum = 3600;
            this.daysUntilArchivingNotificationtNumericUpDown.Minimum = 1;
        }
        
        /// <summary>
        /// Initializes a new instance of the SessionManagerServiceConfigPage class.
        /// </summary>
        /// <param name="pPreferences">preferences reference</param>
        /// <param name="pModel">model reference</param>
        public SessionManagerServiceConfigPage(IPreferences pPreferences, SessionManagerServiceConfigModel pModel)
             : this()
        {
            // Preferences must be set before anything sets Dirty to true, because that setter
            // dereferences it; the parameterless constructor leaves it null.
            this.Preferences = pPreferences;
            this.Title = "Конфигурация процесса управлением сессий";
            this.model = pModel;
            // Writes the field rather than the Dirty property, so the Apply button is not touched
            // during construction.
            this.dirty = false;
        }

        /// <summary>
        /// Gets or sets the session manager configuration model.
        /// </summary>
        private SessionManagerServiceConfigModel model
        {
            get
            {
                return this._model;
            }

            set
            {
                this._model = value;
            }
        }

        #region IPreferencePageEx Members

        /// <summary>
        /// Gets or sets page title (displayed in the list box)
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether settings on this page have been changed.
        /// </summary>
        public bool Dirty
        {
            get
            {
                return this.dirty;
            }

            set
            {
                this.dirty = value;

                // Only the true branch touches the button, so clearing Dirty never disables Apply
                // again.
                if (this.dirty)
                {
                    this.Preferences.PreferencesApplyButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Gets the preferences.
        /// </summary>
        public IPreferences Preferences { get; private set; }

        /// <summary>
        /// Gets the modifiable user control for this pane.
        /// </summary>
        /// <returns>user control</returns>
        public UserControl GetUserControl()
        {
            // The page is itself the control the host displays.
            return this;
        }

        /// <summary>
        /// Called when page will be added.
        /// </summary>
        public void OnSetup()
        {
            // A NumericUpDown Value setter throws ArgumentOutOfRangeException outside
            // Minimum..Maximum, so each model value must lie in 1..5000 (1..3600 for the polling
            // interval); a stored 0 would throw here. Any assignment that changes a value raises
            // ValueChanged and so sets Dirty to true through the handlers.
            this.daysUntilArchivingtNumericUpDown.Value = this.model.DaysBeforeArchivingNotifications;
            this.daysBeforeArchivingSessionNumericUpDown.Value = this.model.DaysBeforeArchivingSession;
            // daysUntilDeletingtNumericUpDown holds notification deletion days and
            // daysUntilDeletingNotificationtNumericUpDown holds session deletion days; OnApply
            // reads them back in the same pairing.
            this.daysUntilDeletingtNumericUpDown.Value = this.model.DaysBeforeDeletingNotifications;
            this.daysUntilDeletingNotificationtNumericUpDown.Value = this.model.DaysBeforeDeletingSession;
            this.daysUntilArchivingNotificationtNumericUpDown.Value = this.model.PollingInterval;
            this.weekendBreakCheckBox.Checked = this.model.WeekendBreak;
            // Clears the flag that the ValueChanged events above may have set while loading, so
            // the page starts unchanged.
            this.Dirty = false;
        }

        /// <summary>
        /// Called once after this page has initialized.
        /// </summary>
        public void OnActivate()
        {
        }

        /// <summary>
        /// Called when page will be shown.
        /// </summary>
        public void OnShow()
        {
        }

        /// <summary>
        /// Called before page will be hidden.
        /// </summary>
        public void OnHide()
        {
        }

        /// <summary>
        /// Called when user presses the cancel button.
        /// </summary>
        /// <returns>false, if the page cannot be canceled</returns>
        public bool OnCancel()
        {
            // Always allows cancelling; it neither restores the controls nor touches the model.
            return true;
        }

        /// <summary>
        /// Called when user presses the apply button.
        /// </summary>
        /// <returns>false, if the page cannot be applied</returns>
        public bool OnApply()
        {
            // The decimal-to-int cast truncates any fraction; with values held to 1..5000 it
            // cannot overflow.
            this.model.DaysBeforeArchivingNotifications = (int)this.daysUntilArchivingtNumericUpDown.Value;
            this.model.DaysBeforeArchivingSession = (int)this.daysBeforeArchivingSessionNumericUpDown.Value;
            this.model.DaysBeforeDeletingNotifications = (int)this.daysUntilDeletingtNumericUpDown.Value;
            this.model.DaysBeforeDeletingSession = (int)this.daysUntilDeletingNotificationtNumericUpDown.Value;
            this.model.PollingInterval = (int)this.daysUntilArchivingNotificationtNumericUpDown.Value;
            this.model.WeekendBreak = this.weekendBreakCheckBox.Checked;
            // The flag is cleared once the model holds the edited values, before the global
            // settings are updated.
            this.Dirty = false;
            // The globals are read from the model after it has been updated, so both end up
            // holding the same six values.
            GlobalSettings.SessionManagerSettings.ArchiveSessionAfterDays = this.model.DaysBeforeArchivingSession;
            GlobalSettings.SessionManagerSettings.ArchivingNotificationDays = this.model.DaysBeforeArchivingNotifications;
            GlobalSettings.SessionManagerSettings.DeleteSessionAfterDays = this.model.DaysBeforeDeletingSession;
            GlobalSettings.SessionManagerSettings.DeletingNotificationDays = this.model.DaysBeforeDeletingNotifications;
            GlobalSettings.SessionManagerSettings.PollingIntervalSeconds = this.model.PollingInterval;
            GlobalSettings.SessionManagerSettings.WeekendBreak = this.model.WeekendBreak;

            // Always reports success; no value is validated beyond the controls' own ranges.
            return true;
        }

        /// <summary>
        /// Each handler below only sets Dirty, so any change, whether the user's or a programmatic
        /// one from OnSetup, enables Apply.
        /// </summary>
        private void daysUntilArchivingtNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            this.Dirty = true;
        }

        /// <summary>
        /// InitializeComponent attaches this handler to
        /// daysUntilDeletingNotificationtNumericUpDown, and the handler below to
        /// daysUntilDeletingtNumericUpDown; both bodies are identical.
        /// </summary>
        private void daysUntilDeletingtNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            this.Dirty = true;
        }

        private void daysUntilArchivingNotificationtNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            this.Dirty = true;
        }

        private void daysUntilDeletingNotificationtNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            this.Dirty = true;
        }

        private void daysBeforeArchivingSessionNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            this.Dirty = true;
        }

        private void weekendBreakCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.Dirty = true;
        }

        /// <summary>
        /// Gets a value indicating whether changes on this page require restart.
        /// </summary>
        public bool RequiresRestart
        {
            get
            {
                // Applying these settings never asks for an application restart.
                return false;
            }
        }
        
        public bool RequiresJobQueueRestart
        {
            // Always reports that the job queue must be restarted after these settings change.
            get { return true; }
        }

        /// <summary>
        /// Called immediately after new settings have been applied.
        /// </summary>
        public void OnAppliedChanges()
        {
        }

        /// <summary>
        /// Dispose of the unmanaged memory and other stuff.
        /// </summary>
        /// <param name="disposing">true to release managed and unmanaged memory.</param>
        protected override void Dispose(bool disposing)
        {
            // The disposing flag is false when called from a finalizer, and only then are the
            // managed components skipped.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // The base class disposes the child controls, including the group box and everything
            // inside it.
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Initialize the components of this page.
        /// </summary>
        private void InitializeComponent()
        {
            this.daysUntilArchivingLabel = new System.Windows.Forms.Label();
            this.daysUntilArchivingtNumericUpDown = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
            this.daysUntilNotificationArchivingLabel = new System.Windows.Forms.Label();
            this.daysUntilDeletingtNumericUpDown = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
            this.weekendBreakCheckBox = new System.Windows.Forms.CheckBox();
            this.daysUntilNotificationDeletingLabel = new System.Windows.Forms.Label();
            this.daysUntilArchivingNotificationtNumericUpDown = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
            this.daysUntilDeletingMeasurementLabel = new System.Windows.Forms.Label();
            this.daysUntilDeletingNotificationtNumericUpDown = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
            this.daysBeforeArchivingSessionNumericUpDown = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
            this.daysUntilDeletingLabel = new System.Windows.Forms.Label();
            this.measurementLabel = new System.Windows.Forms.Label();
            this.daysUntilNotificationDeletingMeasurementLabel = new System.Windows.Forms.Label();
            this.daysUntilArchivingMeasurementLabel = new System.Windows.Forms.Label();
            this.daysUntilNotificationArchivingMeasurementLabel = new System.Windows.Forms.Label();
            this.secondsMeasurementLabel = new System.Windows.Forms.Label();
            this.sessionGroupBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.daysUntilArchivingtNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysUntilDeletingtNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysUntilArchivingNotificationtNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysUntilDeletingNotificationtNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysBeforeArchivingSessionNumericUpDown)).BeginInit();
            this.sessionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // daysUntilArchivingLabel
            // 
            this.daysUntilArchivingLabel.Location = new System.Drawing.Point(6, 53);
            this.daysUntilArchivingLabel.Name = "daysUntilArchivingLabel";
            this.daysUntilArchivingLabel.Size = new System.Drawing.Size(244, 23);
            this.daysUntilArchivingLabel.TabIndex = 22;
            this.daysUntilArchivingLabel.Text = "Дней до архивирования уведомлений: ";
            this.daysUntilArchivingLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // daysUntilArchivingtNumericUpDown
            // 
            this.daysUntilArchivingtNumericUpDown.Location = new System.Drawing.Point(256, 51);
            this.daysUntilArchivingtNumericUpDown.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.daysUntilArchivingtNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysUntilArchivingtNumericUpDown.Name = "daysUntilArchivingtNumericUpDown";
            this.daysUntilArchivingtNumericUpDown.Size = new System.Drawing.Size(75, 22);
            this.daysUntilArchivingtNumericUpDown.TabIndex = 21;
            this.daysUntilArchivingtNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysUntilArchivingtNumericUpDown.ValueChanged += new System.EventHandler(this.daysUntilArchivingtNumericUpDown_ValueChanged);
            // 
            // daysUntilNotificationArchivingLabel
            // 
            this.daysUntilNotificationArchivingLabel.Location = new System.Drawing.Point(6, 122);
            this.daysUntilNotificationArchivingLabel.Name = "daysUntilNotificationArchivingLabel";
            this.daysUntilNotificationArchivingLabel.Size = new System.Drawing.Size(244, 23);
            this.daysUntilNotificationArchivingLabel.TabIndex = 20;
            this.daysUntilNotificationArchivingLabel.Text = "Дней до удаления уведомлений: ";
            this.daysUntilNotificationArchivingLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // daysUntilDeletingtNumericUpDown
            // 
            this.daysUntilDeletingtNumericUpDown.Location = new System.Drawing.Point(256, 120);
            this.daysUntilDeletingtNumericUpDown.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.daysUntilDeletingtNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysUntilDeletingtNumericUpDown.Name = "daysUntilNotificationDeletingtNumericUpDown";
            this.daysUntilDeletingtNumericUpDown.Size = new System.Drawing.Size(75, 22);
            this.daysUntilDeletingtNumericUpDown.TabIndex = 19;
            this.daysUntilDeletingtNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysUntilDeletingtNumericUpDown.ValueChanged += new System.EventHandler(this.daysUntilDeletingNotificationtNumericUpDown_ValueChanged);
            // 
            // weekendBreakCheckBox
            // 
            this.weekendBreakCheckBox.AutoSize = true;
            this.weekendBreakCheckBox.Location = new System.Drawing.Point(6, 360);
            this.weekendBreakCheckBox.Name = "weekendBreakCheckBox";
            this.weekendBreakCheckBox.Size = new System.Drawing.Size(311, 21);
            this.weekendBreakCheckBox.TabIndex = 18;
            this.weekendBreakCheckBox.Text = "Не удалять сессии в выходные/праздничные дни";
            this.weekendBreakCheckBox.UseVisualStyleBackColor = true;
            this.weekendBreakCheckBox.CheckedChanged += new System.EventHandler(this.weekendBreakCheckBox_CheckedChanged);
            // 
            // daysUntilNotificationDeletingLabel
            // 
            this.daysUntilNotificationDeletingLabel.Location = new System.Drawing.Point(6, 165);
            this.daysUntilNotificationDeletingLabel.Name = "daysUntilNotificationDeletingLabel";
            this.daysUntilNotificationDeletingLabel.Size = new System.Drawing.Size(244, 23);
            this.daysUntilNotificationDeletingLabel.TabIndex = 17;
            this.daysUntilNotificationDeletingLabel.Text = "Интервал опроса: ";
            this.daysUntilNotificationDeletingLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // daysUntilArchivingNotificationtNumericUpDown
            // 
            this.daysUntilArchivingNotificationtNumericUpDown.Location = new System.Drawing.Point(256, 163);
            this.daysUntilArchivingNotificationtNumericUpDown.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.daysUntilArchivingNotificationtNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysUntilArchivingNotificationtNumericUpDown.Name = "daysUntilArchivingNotificationtNumericUpDown";
            this.daysUntilArchivingNotificationtNumericUpDown.Size = new System.Drawing.Size(75, 22);
            this.daysUntilArchivingNotificationtNumericUpDown.TabIndex = 16;
            this.daysUntilArchivingNotificationtNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysUntilArchivingNotificationtNumericUpDown.ValueChanged += new System.EventHandler(this.daysUntilArchivingNotificationtNumericUpDown_ValueChanged);
            // 
            // daysUntilDeletingMeasurementLabel
            // 
            this.daysUntilDeletingMeasurementLabel.Location = new System.Drawing.Point(6, 94);
            this.daysUntilDeletingMeasurementLabel.Name = "daysUntilDeletingMeasurementLabel";
            this.daysUntilDeletingMeasurementLabel.Size = new System.Drawing.Size(244, 23);
            this.daysUntilDeletingMeasurementLabel.TabIndex = 15;
            this.daysUntilDeletingMeasurementLabel.Text = "Дней до удаления сессий: ";
            this.daysUntilDeletingMeasurementLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // daysUntilDeletingNotificationtNumericUpDown
            // 
            this.daysUntilDeletingNotificationtNumericUpDown.Location = new System.Drawing.Point(256, 92);
            this.daysUntilDeletingNotificationtNumericUpDown.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.daysUntilDeletingNotificationtNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysUntilDeletingNotificationtNumericUpDown.Name = "daysUntilDeletingNotificationtNumericUpDown";
            this.daysUntilDeletingNotificationtNumericUpDown.Size = new System.Drawing.Size(75, 22);
            this.daysUntilDeletingNotificationtNumericUpDown.TabIndex = 14;
            this.daysUntilDeletingNotificationtNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysUntilDeletingNotificationtNumericUpDown.ValueChanged += new System.EventHandler(this.daysUntilDeletingtNumericUpDown_ValueChanged);
            // 
            // daysBeforeArchivingSessionNumericUpDown
            // 
            this.daysBeforeArchivingSessionNumericUpDown.Location = new System.Drawing.Point(256, 23);
            this.daysBeforeArchivingSessionNumericUpDown.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.daysBeforeArchivingSessionNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysBeforeArchivingSessionNumericUpDown.Name = "persistentNumericUpDown1";
            this.daysBeforeArchivingSessionNumericUpDown.Size = new System.Drawing.Size(75, 22);
            this.daysBeforeArchivingSessionNumericUpDown.TabIndex = 13;
            this.daysBeforeArchivingSessionNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysBeforeArchivingSessionNumericUpDown.ValueChanged += new System.EventHandler(this.daysBeforeArchivingSessionNumericUpDown_ValueChanged);
            // 
            // daysUntilDeletingLabel
            // 
            this.daysUntilDeletingLabel.Location = new System.Drawing.Point(6, 25);
            this.daysUntilDeletingLabel.Name = "daysUntilDeletingLabel";
            this.daysUntilDeletingLabel.Size = new System.Drawing.Size(244, 23);
            this.daysUntilDeletingLabel.TabIndex = 12;
            this.daysUntilDeletingLabel.Text = "Дней до архивирования сессий: ";
            this.daysUntilDeletingLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // measurementLabel
            // 
            this.measurementLabel.AutoSize = true;
            this.measurementLabel.Location = new System.Drawing.Point(337, 25);
            this.measurementLabel.Name = "measurementLabel";
            this.measurementLabel.Size = new System.Drawing.Size(38, 17);
            this.measurementLabel.TabIndex = 23;
            this.measurementLabel.Text = "дней";
            // 
            // daysUntilNotificationDeletingMeasurementLabel
            // 
            this.daysUntilNotificationDeletingMeasurementLabel.AutoSize = true;
            this.daysUntilNotificationDeletingMeasurementLabel.Location = new System.Drawing.Point(337, 94);
            this.daysUntilNotificationDeletingMeasurementLabel.Name = "daysUntilNotificationDeletingMeasurementLabel";
            this.daysUntilNotificationDeletingMeasurementLabel.Size = new System.Drawing.Size(38, 17);
            this.daysUntilNotificationDeletingMeasurementLabel.TabIndex = 24;
            this.daysUntilNotificationDeletingMeasurementLabel.Text = "дней";
            // 
            // daysUntilArchivingMeasurementLabel
            // 
            this.daysUntilArchivingMeasurementLabel.AutoSize = true;
            this.daysUntilArchivingMeasurementLabel.Location = new System.Drawing.Point(337, 53);
            this.daysUntilArchivingMeasurementLabel.Name = "daysUntilArchivingMeasurementLabel";
            this.daysUntilArchivingMeasurementLabel.Size = new System.Drawing.Size(71, 17);
            this.daysUntilArchivingMeasurementLabel.TabIndex = 25;
            this.daysUntilArchivingMeasurementLabel.Text = "дней";
            // 
            // daysUntilNotificationArchivingMeasurementLabel
            // 
            this.daysUntilNotificationArchivingMeasurementLabel.AutoSize = true;
            this.daysUntilNotificationArchivingMeasurementLabel.Location = new System.Drawing.Point(337, 122);
            this.daysUntilNotificationArchivingMeasurementLabel.Name = "daysUntilNotificationArchivingMeasurementLabel";
            this.daysUntilNotificationArchivingMeasurementLabel.Size = new System.Drawing.Size(71, 17);
            this.daysUntilNotificationArchivingMeasurementLabel.TabIndex = 26;
            this.daysUntilNotificationArchivingMeasurementLabel.Text = "дней";
            // 
            // secondsMeasurementLabel
            // 
            this.secondsMeasurementLabel.AutoSize = true;
            this.secondsMeasurementLabel.Location = new System.Drawing.Point(337, 165);
            this.secondsMeasurementLabel.Name = "label1";
            this.secondsMeasurementLabel.Size = new System.Drawing.Size(61, 17);
            this.secondsMeasurementLabel.TabIndex = 27;
            this.secondsMeasurementLabel.Text = "секунды";
            // 
            // sessionGroupBox
            // 
            this.sessionGroupBox.Controls.Add(this.secondsMeasurementLabel);
            this.sessionGroupBox.Controls.Add(this.daysUntilDeletingLabel);
            this.sessionGroupBox.Controls.Add(this.daysUntilNotificationArchivingMeasurementLabel);
            this.sessionGroupBox.Controls.Add(this.daysBeforeArchivingSessionNumericUpDown);
            this.sessionGroupBox.Controls.Add(this.daysUntilArchivingMeasurementLabel);
            this.sessionGroupBox.Controls.Add(this.daysUntilDeletingNotificationtNumericUpDown);
            this.sessionGroupBox.Controls.Add(this.daysUntilNotificationDeletingMeasurementLabel);
            this.sessionGroupBox.Controls.Add(this.daysUntilDeletingMeasurementLabel);
            this.sessionGroupBox.Controls.Add(this.measurementLabel);
            this.sessionGroupBox.Controls.Add(this.daysUntilArchivingNotificationtNumericUpDown);
            this.sessionGroupBox.Controls.Add(this.daysUntilArchivingLabel);
            this.sessionGroupBox.Controls.Add(this.daysUntilNotificationDeletingLabel);
            this.sessionGroupBox.Controls.Add(this.daysUntilArchivingtNumericUpDown);
            this.sessionGroupBox.Controls.Add(this.weekendBreakCheckBox);
            this.sessionGroupBox.Controls.Add(this.daysUntilNotificationArchivingLabel);
            this.sessionGroupBox.Controls.Add(this.daysUntilDeletingtNumericUpDown);
            this.sessionGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sessionGroupBox.Location = new System.Drawing.Point(0, 0);
            this.sessionGroupBox.Name = "sessionGroupBox";
            this.sessionGroupBox.Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.sessionGroupBox.Size = new System.Drawing.Size(500, 387);
            this.sessionGroupBox.TabIndex = 28;
            this.sessionGroupBox.TabStop = false;
            this.sessionGroupBox.Text = "Конфигурация процесса управлением сессий";
            // 
            // SessionManagerServiceConfigPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sessionGroupBox);
            this.Name = "SessionManagerServiceConfigPage";
            this.Size = new System.Drawing.Size(500, 387);
            ((System.ComponentModel.ISupportInitialize)(this.daysUntilArchivingtNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysUntilDeletingtNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysUntilArchivingNotificationtNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysUntilDeletingNotificationtNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysBeforeArchivingSessionNumericUpDown)).EndInit();
            this.sessionGroupBox.ResumeLayout(false);
            this.sessionGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
