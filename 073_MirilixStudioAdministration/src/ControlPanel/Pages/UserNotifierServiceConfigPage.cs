/*
 * Edits three user notifier settings, a configuration polling interval in seconds and two hour
 * values, on a preferences page, and moves them between a UserNotifierServiceConfigModel and
 * GlobalSettings.UserNotifierSettings. The parameterized constructor stores the preferences parent
 * and the model. OnSetup copies the model into the controls, and OnApply copies the controls back
 * into the model and then into the global settings. Values pass through unconverted in both
 * directions. Any control change sets Dirty, which enables the parent's Apply button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Mirilix.Utilities.GUI.Preferences;
using Mirilix.Studio.Data;
using Mirilix.Registration;
using Mirilix.Studio.Management;
using Mirilix.Utilities;

using Mirilix.Studio.Administration.Models;

namespace Mirilix.Studio.Administration.ControlPanel.Pages {
  /// <summary>
  /// Implements IPreferencePageEx; only OnSetup and OnApply touch the model, and the other
  /// lifecycle hooks are empty.
  /// </summary>
  public class UserNotifierServiceConfigPage : UserControl, IPreferencePageEx {
    #region Private members
    /// <summary>
    /// True after a control change since the last load or apply.
    /// </summary>
    private bool _dirty = false;
    private IContainer components;
	private Label label1;
	private Label PollingIntervalLabel;
	private Label label2;
	private Label HourLabel;
	private GroupBox UserNotifierGroupBox;
	private Label label4;
	/// <summary>
	/// Holds seconds, as the unit label beside it shows; ElapsedHour and Hour hold hour values.
	/// </summary>
	private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown PollingInterval;
	private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown Hour;
	private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown ElapsedHour;

    /// <summary>
    /// Null after the parameterless constructor; OnSetup and OnApply dereference it without a
    /// check.
    /// </summary>
    private UserNotifierServiceConfigModel m_Model = null;
    private String m_title;
    /// <summary>
    /// Read by Dirty when the flag is set to true.
    /// </summary>
    private IPreferences m_optionParent;
    #endregion

    #region Construction
    public UserNotifierServiceConfigPage ()
      : base() {
      this.InitializeComponent();
      
      // Repeats the designer bounds, and the designer defaults of 1 already lie inside them.
      // Preferences is still null here, so a change that set Dirty during construction would throw
      // when reaching PreferencesApplyButton.
      ElapsedHour.Maximum = 24;
      ElapsedHour.Minimum = 1;
      Hour.Maximum = 24;
      Hour.Minimum = 1;
      PollingInterval.Maximum = 3600;
      PollingInterval.Minimum = 1;
    }

    /// <summary>
    /// Stores the parent and model; the controls keep their designer defaults until OnSetup.
    /// </summary>
    public UserNotifierServiceConfigPage (IPreferences pPreferences, UserNotifierServiceConfigModel pModel)
      : this() {
      this.Preferences = pPreferences;
      Title = Properties.Localization.UserNotifierSettings;
      Model = pModel;

      _dirty = false;
    }
    #endregion

    #region Properties
    private UserNotifierServiceConfigModel Model {
      get { return m_Model; }
      set { m_Model = value; }
    }

    public String Title {
      get {
        return m_title;
      }
      set {
        m_title = value;
      }
    }

    /// <summary>
    /// Setting true enables the parent's Apply button; setting false only clears the flag.
    /// </summary>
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

    /// <summary>
    /// Assigns model values as they are, with no clamping or exception handling, so they are not
    /// adjusted into 1..24 or 1..3600 here.
    /// </summary>
    public void OnSetup () {
      ElapsedHour.Value = Model.ElapsedHour;
      Hour.Value = Model.Hour;
      PollingInterval.Value = Model.PollingInterval;
      
      // Clears the flag that the assignments above may have set through ValueChanged; if the Apply
      // button was enabled, it stays enabled.
      Dirty = false;
    }

    public void OnActivate () {
    }

    public void OnShow () {
    }

    public void OnHide () {
    }

    /// <summary>
    /// The model is written only in OnApply, so cancelling has nothing to undo.
    /// </summary>
    public bool OnCancel () {
      return true;
    }

    /// <summary>
    /// The model is written first and the global settings are then read from it, so both end with
    /// the same values; ElapsedHour maps to ElapsedHours and PollingInterval to
    /// PollingIntervalSeconds.
    /// </summary>
    public bool OnApply () {
      // Set model
      Model.ElapsedHour = (int)ElapsedHour.Value;
      Model.Hour = (int)Hour.Value;
      Model.PollingInterval = (int)PollingInterval.Value;
      Dirty = false;

      // Set Global Settings
      GlobalSettings.UserNotifierSettings.ElapsedHours = Model.ElapsedHour;
      GlobalSettings.UserNotifierSettings.Hour = Model.Hour;
      GlobalSettings.UserNotifierSettings.PollingIntervalSeconds = Model.PollingInterval;

      return true;
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Each ValueChanged handler only marks the page dirty.
    /// </summary>
    private void Hour_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }
    private void ElapsedHour_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }
    private void PollingInterval_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }
    #endregion

    #region Unused IPreferencePageEx Members
    /// <summary>
    /// Constant false, while RequiresJobQueueRestart is constant true.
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
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent () {
        this.PollingInterval = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.PollingIntervalLabel = new System.Windows.Forms.Label();
        this.Hour = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.label2 = new System.Windows.Forms.Label();
        this.ElapsedHour = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.HourLabel = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.UserNotifierGroupBox = new System.Windows.Forms.GroupBox();
        this.label1 = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.PollingInterval)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.Hour)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.ElapsedHour)).BeginInit();
        // The BeginInit and EndInit calls bracket the numeric controls' property setting, and
        // layout stays suspended until the controls are added.
        this.UserNotifierGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // PollingInterval
        // 
        this.PollingInterval.Location = new System.Drawing.Point(256, 23);
        // Polling interval accepts 1..3600 seconds, with a default of 1; the decimal(int[]) form
        // puts the value in the low 32 bits with zero scale.
        this.PollingInterval.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
        this.PollingInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.PollingInterval.Name = "PollingInterval";
        this.PollingInterval.Size = new System.Drawing.Size(75, 22);
        this.PollingInterval.TabIndex = 0;

        this.PollingInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
        // Attached after the default Value is set, so construction does not set Dirty while
        // Preferences is null.
        this.PollingInterval.ValueChanged += new System.EventHandler(this.PollingInterval_ValueChanged);
        // 
        // PollingIntervalLabel
        // 
        this.PollingIntervalLabel.Location = new System.Drawing.Point(6, 25);
        this.PollingIntervalLabel.Name = "PollingIntervalLabel";
        this.PollingIntervalLabel.Size = new System.Drawing.Size(244, 23);
        this.PollingIntervalLabel.TabIndex = 1;
        this.PollingIntervalLabel.Text = "Configuration Polling Interval:";
        this.PollingIntervalLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // Hour
        // 
        this.Hour.Location = new System.Drawing.Point(256, 79);
        // Hour accepts 1..24 with a default of 1, so 0 cannot be entered.
        this.Hour.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
        this.Hour.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.Hour.Name = "Hour";
        this.Hour.Size = new System.Drawing.Size(75, 22);
        this.Hour.TabIndex = 2;

        this.Hour.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.Hour.ValueChanged += new System.EventHandler(this.Hour_ValueChanged);
        // 
        // label2
        // 
        this.label2.Location = new System.Drawing.Point(6, 81);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(244, 23);
        this.label2.TabIndex = 3;
        this.label2.Text = "Send Notifications Around This Hour:";
        this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // ElapsedHour
        // 
        this.ElapsedHour.Location = new System.Drawing.Point(256, 51);
        // ElapsedHour accepts 1..24 with a default of 1, and the constructor sets the same bounds
        // again.
        this.ElapsedHour.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
        this.ElapsedHour.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.ElapsedHour.Name = "ElapsedHour";
        this.ElapsedHour.Size = new System.Drawing.Size(75, 22);
        this.ElapsedHour.TabIndex = 4;

        this.ElapsedHour.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.ElapsedHour.ValueChanged += new System.EventHandler(this.ElapsedHour_ValueChanged);
        // 
        // HourLabel
        // 
        this.HourLabel.Location = new System.Drawing.Point(6, 53);
        this.HourLabel.Name = "HourLabel";
        this.HourLabel.Size = new System.Drawing.Size(244, 23);
        this.HourLabel.TabIndex = 5;
        this.HourLabel.Text = "Consider Session Elapsed At This Hour:";
        this.HourLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        // A unit label on the polling interval row; label1 at y 53 shows "hours" beside
        // ElapsedHour.
        this.label4.Location = new System.Drawing.Point(337, 25);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(61, 17);
        this.label4.TabIndex = 6;
        this.label4.Text = "seconds";
        // 
        // UserNotifierGroupBox
        // 
        this.UserNotifierGroupBox.Controls.Add(this.label1);
        this.UserNotifierGroupBox.Controls.Add(this.label4);
        this.UserNotifierGroupBox.Controls.Add(this.PollingIntervalLabel);
        this.UserNotifierGroupBox.Controls.Add(this.HourLabel);
        this.UserNotifierGroupBox.Controls.Add(this.PollingInterval);
        this.UserNotifierGroupBox.Controls.Add(this.ElapsedHour);
        this.UserNotifierGroupBox.Controls.Add(this.Hour);
        this.UserNotifierGroupBox.Controls.Add(this.label2);
        // Docked to fill the page, so the group box resizes with it.
        this.UserNotifierGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.UserNotifierGroupBox.Location = new System.Drawing.Point(0, 0);
        this.UserNotifierGroupBox.Name = "UserNotifierGroupBox";
        this.UserNotifierGroupBox.Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
        this.UserNotifierGroupBox.Size = new System.Drawing.Size(500, 387);
        this.UserNotifierGroupBox.TabIndex = 7;
        this.UserNotifierGroupBox.TabStop = false;
        this.UserNotifierGroupBox.Text = "User Notifier Settings";
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(337, 53);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(44, 17);
        this.label1.TabIndex = 7;
        this.label1.Text = "hours";
        // 
        // UserNotifierServiceConfigPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.UserNotifierGroupBox);
        this.Name = "UserNotifierServiceConfigPage";
        this.Size = new System.Drawing.Size(500, 387);
        ((System.ComponentModel.ISupportInitialize)(this.PollingInterval)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.Hour)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.ElapsedHour)).EndInit();
        // ResumeLayout(false) skips an immediate layout; PerformLayout on the group box then
        // arranges its children once.
        this.UserNotifierGroupBox.ResumeLayout(false);
        this.UserNotifierGroupBox.PerformLayout();
        this.ResumeLayout(false);

    }
    #endregion
    #endregion
  }
}
