using System;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Preferences;
using Mirilix.Studio.Data;

using Mirilix.Studio.Administration.Models;

namespace Mirilix.Studio.Administration.ControlPanel.Pages {
  /// <summary>
  /// This page edits how long the job queue keeps deleted sessions and how often it polls, then
  /// copies them to GlobalSettings.JobQueueSettings on apply.
  /// </summary>
  public class JobQueueConfigPage : UserControl, IPreferencePageEx {
    #region Private members
    private bool _dirty = false;
    private IContainer components;
    private GroupBox JobQueueGroupBox;
    private Label DaysToRetainLabel;
    private Label PollingIntervalLabel;
    private Label DaysUnitLabel;
    private Label MinutesUnitLabel;
    private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown DaysToRetainDeletedSession;
    private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown PollingInterval;

    private JobQueueConfigModel m_Model = null;
    private String m_title;
    private IPreferences m_optionParent;
    #endregion

    #region Construction
    public JobQueueConfigPage ()
      : base() {
      this.InitializeComponent();
    }

    public JobQueueConfigPage (IPreferences pPreferences, JobQueueConfigModel pModel)
      : this() {
      this.Preferences = pPreferences;
      Title = Properties.Localization.JobQueueSettings;
      Model = pModel;

      _dirty = false;
    }
    #endregion

    #region Properties
    private JobQueueConfigModel Model {
      get { return m_Model; }
      set { m_Model = value; }
    }

    public String Title {
      get { return m_title; }
      set { m_title = value; }
    }

    public bool Dirty {
      get { return _dirty; }
      set {
        _dirty = value;
        if (_dirty) {
          Preferences.PreferencesApplyButton.Enabled = true;
        }
      }
    }

    public IPreferences Preferences {
      get { return m_optionParent; }
      private set { m_optionParent = value; }
    }
    #endregion

    #region IPreferencePageEx Members
    public UserControl GetUserControl () {
      return this;
    }

    public void OnSetup () {
      DaysToRetainDeletedSession.Value = Math.Min(Math.Max(Model.DaysToRetainDeletedSession, (int)DaysToRetainDeletedSession.Minimum), (int)DaysToRetainDeletedSession.Maximum);
      PollingInterval.Value = Math.Min(Math.Max(Model.PollingIntervalSeconds, (int)PollingInterval.Minimum), (int)PollingInterval.Maximum);

      // The assignments above raise ValueChanged; only the user's edits mark the page dirty.
      Dirty = false;
    }

    public void OnActivate () {
    }

    public void OnShow () {
    }

    public void OnHide () {
    }

    public bool OnCancel () {
      return true;
    }

    public bool OnApply () {
      // Set model
      Model.DaysToRetainDeletedSession = (int)DaysToRetainDeletedSession.Value;
      Model.PollingIntervalSeconds = (int)PollingInterval.Value;
      Dirty = false;

      // Set Global Settings: the model's interval is the stored minutes value, as Model.LoadDatabaseSettings reads it
      GlobalSettings.JobQueueSettings.DaysToRetainDeletedSession = Model.DaysToRetainDeletedSession;
      GlobalSettings.JobQueueSettings.PollingIntervalMinutes = Model.PollingIntervalSeconds;

      return true;
    }
    #endregion

    #region Helper Methods
    private void DaysToRetainDeletedSession_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }
    private void PollingInterval_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }
    #endregion

    #region Unused IPreferencePageEx Members
    /// <summary>
    /// The job queue reads these settings when it starts, so it is restarted after a change.
    /// </summary>
    public bool RequiresRestart
    {
      get { return false; }
    }

    public bool RequiresJobQueueRestart
    {
      get { return true; }
    }

    public void OnAppliedChanges () { }
    #endregion

    #region Auto Generated Methods
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose (bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent () {
        this.DaysToRetainDeletedSession = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.PollingInterval = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.DaysToRetainLabel = new System.Windows.Forms.Label();
        this.PollingIntervalLabel = new System.Windows.Forms.Label();
        this.DaysUnitLabel = new System.Windows.Forms.Label();
        this.MinutesUnitLabel = new System.Windows.Forms.Label();
        this.JobQueueGroupBox = new System.Windows.Forms.GroupBox();
        ((System.ComponentModel.ISupportInitialize)(this.DaysToRetainDeletedSession)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.PollingInterval)).BeginInit();
        this.JobQueueGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // DaysToRetainDeletedSession
        // 
        this.DaysToRetainDeletedSession.Location = new System.Drawing.Point(256, 23);
        this.DaysToRetainDeletedSession.Maximum = GlobalSettings.JobQueueSettings.MAX_DAYS_TO_RETAIN_DELETED_SESSION;
        this.DaysToRetainDeletedSession.Minimum = GlobalSettings.JobQueueSettings.MIN_DAYS_TO_RETAIN_DELETED_SESSION;
        this.DaysToRetainDeletedSession.Name = "DaysToRetainDeletedSession";
        this.DaysToRetainDeletedSession.Size = new System.Drawing.Size(75, 22);
        this.DaysToRetainDeletedSession.TabIndex = 0;
        this.DaysToRetainDeletedSession.ValueChanged += new System.EventHandler(this.DaysToRetainDeletedSession_ValueChanged);
        // 
        // DaysToRetainLabel
        // 
        this.DaysToRetainLabel.Location = new System.Drawing.Point(6, 25);
        this.DaysToRetainLabel.Name = "DaysToRetainLabel";
        this.DaysToRetainLabel.Size = new System.Drawing.Size(244, 23);
        this.DaysToRetainLabel.TabIndex = 1;
        this.DaysToRetainLabel.Text = "Keep Deleted Sessions For:";
        this.DaysToRetainLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // DaysUnitLabel
        // 
        this.DaysUnitLabel.AutoSize = true;
        this.DaysUnitLabel.Location = new System.Drawing.Point(337, 25);
        this.DaysUnitLabel.Name = "DaysUnitLabel";
        this.DaysUnitLabel.TabIndex = 2;
        this.DaysUnitLabel.Text = "days";
        // 
        // PollingInterval
        // 
        this.PollingInterval.Location = new System.Drawing.Point(256, 51);
        this.PollingInterval.Maximum = GlobalSettings.JobQueueSettings.MAX_POLLING_INTERVAL_MINUTES;
        this.PollingInterval.Minimum = GlobalSettings.JobQueueSettings.MIN_POLLING_INTERVAL_MINUTES;
        this.PollingInterval.Name = "PollingInterval";
        this.PollingInterval.Size = new System.Drawing.Size(75, 22);
        this.PollingInterval.TabIndex = 3;
        this.PollingInterval.ValueChanged += new System.EventHandler(this.PollingInterval_ValueChanged);
        // 
        // PollingIntervalLabel
        // 
        this.PollingIntervalLabel.Location = new System.Drawing.Point(6, 53);
        this.PollingIntervalLabel.Name = "PollingIntervalLabel";
        this.PollingIntervalLabel.Size = new System.Drawing.Size(244, 23);
        this.PollingIntervalLabel.TabIndex = 4;
        this.PollingIntervalLabel.Text = "Job Queue Polling Interval:";
        this.PollingIntervalLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // MinutesUnitLabel
        // 
        this.MinutesUnitLabel.AutoSize = true;
        this.MinutesUnitLabel.Location = new System.Drawing.Point(337, 53);
        this.MinutesUnitLabel.Name = "MinutesUnitLabel";
        this.MinutesUnitLabel.TabIndex = 5;
        this.MinutesUnitLabel.Text = "minutes";
        // 
        // JobQueueGroupBox
        // 
        this.JobQueueGroupBox.Controls.Add(this.DaysToRetainLabel);
        this.JobQueueGroupBox.Controls.Add(this.DaysToRetainDeletedSession);
        this.JobQueueGroupBox.Controls.Add(this.DaysUnitLabel);
        this.JobQueueGroupBox.Controls.Add(this.PollingIntervalLabel);
        this.JobQueueGroupBox.Controls.Add(this.PollingInterval);
        this.JobQueueGroupBox.Controls.Add(this.MinutesUnitLabel);
        this.JobQueueGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.JobQueueGroupBox.Location = new System.Drawing.Point(0, 0);
        this.JobQueueGroupBox.Name = "JobQueueGroupBox";
        this.JobQueueGroupBox.Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
        this.JobQueueGroupBox.Size = new System.Drawing.Size(500, 387);
        this.JobQueueGroupBox.TabIndex = 6;
        this.JobQueueGroupBox.TabStop = false;
        this.JobQueueGroupBox.Text = "Job Queue Settings";
        // 
        // JobQueueConfigPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.JobQueueGroupBox);
        this.Name = "JobQueueConfigPage";
        this.Size = new System.Drawing.Size(500, 387);
        ((System.ComponentModel.ISupportInitialize)(this.DaysToRetainDeletedSession)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.PollingInterval)).EndInit();
        this.JobQueueGroupBox.ResumeLayout(false);
        this.JobQueueGroupBox.PerformLayout();
        this.ResumeLayout(false);
    }
    #endregion
    #endregion
  }
}
