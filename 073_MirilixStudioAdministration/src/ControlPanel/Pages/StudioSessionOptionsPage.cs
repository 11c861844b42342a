/*
 * Shows four session limits (attendees, stored file count, and file and markup size caps) as
 * numeric controls on a preferences page, and moves them between a StudioSessionOptionsModel and
 * GlobalSettings. The page reads the model only in OnSetup and writes it only in OnApply, so
 * between those calls the controls are the only pending state. The model holds the two sizes in
 * bytes but they are edited in megabytes: OnSetup shifts right by 20 and OnApply shifts left by
 * 20. Any control change sets Dirty, which enables the parent's Apply button, and loading or
 * applying clears the flag.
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
  /// Implements IPreferencePageEx for the session limits; most lifecycle hooks are empty, and only
  /// OnSetup and OnApply touch the model.
  /// </summary>
  public class StudioSessionOptionsPage : UserControl, IPreferencePageEx {
    #region Private members
    /// <summary>
    /// True once a control value changes after a load; OnSetup and OnApply clear it.
    /// </summary>
    private bool _dirty = false;
    private IContainer components;
    private Label MaxAttendeesLabel;
    private Label MaxStoredFileCountLabel;
    private Label MaxStoredFileSizeLabel;
    private Label MaxStoredMarkupSizeLabel;
    private Label label1;
    private Label label2;
    private GroupBox StudioSessionGroupBox;
    /// <summary>
    /// Edited in megabytes, while the model keeps the same limit in bytes; the same holds for
    /// MaxStoredFileSize.
    /// </summary>
    private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown MaxStoredMarkupSize;
    private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown MaxStoredFileSize;
    private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown MaxStoredFileCount;
    private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown MaxAttendees;

    /// <summary>
    /// Set only by the parameterized constructor; while it is null, OnSetup's reads throw into its
    /// empty catch and OnApply throws a NullReferenceException.
    /// </summary>
    private StudioSessionOptionsModel m_Model = null;
    private String m_title;
    /// <summary>
    /// The host preferences object; Dirty reaches its PreferencesApplyButton, so it must be
    /// assigned before any change marks the page dirty.
    /// </summary>
    private IPreferences m_optionParent;
    #endregion

    #region Construction
    /// <summary>
    /// Builds the controls only; Preferences and Model stay null until the other constructor
    /// assigns them.
    /// </summary>
    public StudioSessionOptionsPage ()
      : base() {
      this.InitializeComponent();
    }

    /// <summary>
    /// The title comes from localized resources; the model is not read here, so the controls show
    /// designer defaults until OnSetup runs.
    /// </summary>
    public StudioSessionOptionsPage (IPreferences pPreferences, StudioSessionOptionsModel pModel)
      : this() {
      Preferences = pPreferences;
      Title = Properties.Localization.StudioMeetingSettings;
      Model = pModel;

      _dirty = false;
    }
    #endregion

    #region Properties
    private StudioSessionOptionsModel Model {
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
    /// Setting true enables the parent's Apply button; setting false only clears the flag and
    /// leaves the button's state unchanged.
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

    public void OnSetup () {
      // A model value outside the control's Minimum..Maximum is brought to the nearest bound, so
      // every control is loaded and the Value setter does not throw.
      try {
        // If Model is null or a read throws, the catch swallows it, and this control and the ones
        // after it keep their earlier values.
        MaxAttendees.Value = InRange(MaxAttendees, Model.MaxAttendees);
        MaxStoredFileCount.Value = InRange(MaxStoredFileCount, Model.MaxFileCount);
        // Converts bytes to whole megabytes: shifting right by 20 divides by 1,048,576 and drops
        // the remainder, so 262,144,000 >> 20 = 250; anything under 1 MB gives 0, which InRange
        // raises to the minimum of 1.
        MaxStoredFileSize.Value = InRange(MaxStoredFileSize, (Model.MaxFileSize >> 20));
        MaxStoredMarkupSize.Value = InRange(MaxStoredMarkupSize, (Model.MaxMarkupSize >> 20));
      }
      catch { }

      // Loading may raise ValueChanged and set Dirty; this clears the flag afterwards, even when a
      // read above threw, but does not disable the Apply button.
      Dirty = false;
    }

    public void OnActivate () {
    }

    public void OnShow () {
    }

    public void OnHide () {
    }

    /// <summary>
    /// The model is written only in OnApply, so there is nothing to roll back and cancelling
    /// reports success.
    /// </summary>
    public bool OnCancel () {
      return true;
    }

    /// <summary>
    /// Writes the controls into the model first, then copies the model's fields into
    /// GlobalSettings, so both end with the same byte counts.
    /// </summary>
    public bool OnApply () {
      Model.MaxAttendees = (int)MaxAttendees.Value;
      Model.MaxFileCount = (int)MaxStoredFileCount.Value;
      // The cast binds before the shift, so the megabyte count becomes bytes: 250 << 20 =
      // 262,144,000, and the control maximum of 1024 gives 1,073,741,824, which still fits in an
      // int.
      Model.MaxFileSize = ((int)MaxStoredFileSize.Value << 20);
      Model.MaxMarkupSize = ((int)MaxStoredMarkupSize.Value << 20);
      // Clears the flag before the global copy; the Apply button's enabled state is not changed
      // here.
      Dirty = false;

      // Set Global Settings
      GlobalSettings.StudioSessionSettings.MaxAttendeesPerSession = Model.MaxAttendees;
      GlobalSettings.StudioSessionSettings.MaxFileCount = Model.MaxFileCount;
      GlobalSettings.StudioSessionSettings.MaxFileSize = Model.MaxFileSize;
      GlobalSettings.StudioSessionSettings.MaxMarkupSize = Model.MaxMarkupSize;

      return true;
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Clamps value into the control's Minimum..Maximum. For MaxAttendees (2..1000), 0 becomes 2,
    /// 5000 becomes 1000 and 100 stays 100.
    /// </summary>
    private static decimal InRange (Mirilix.Studio.Administration.Controls.PersistentNumericUpDown control, decimal value) {
      return Math.Max(control.Minimum, Math.Min(control.Maximum, value));
    }

    /// <summary>
    /// Each ValueChanged handler only marks the page dirty and holds no logic for its own control.
    /// </summary>
    private void MaxAttendees_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }
    private void MaxStoredFileCount_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }
    private void MaxStoredFileSize_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }

    private void MaxStoredMarkupSize_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }
    #endregion

    #region Unused IPreferencePageEx Members
    /// <summary>
    /// Constant true for this page, whatever values changed.
    /// </summary>
    public bool RequiresRestart
    {
      get { return true; }
    }

    /// <summary>
    /// Also constant true, whatever values changed.
    /// </summary>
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
        this.MaxStoredFileSizeLabel = new System.Windows.Forms.Label();
        this.MaxStoredFileCountLabel = new System.Windows.Forms.Label();
        this.MaxStoredMarkupSizeLabel = new System.Windows.Forms.Label();
        this.MaxAttendeesLabel = new System.Windows.Forms.Label();
        this.MaxStoredMarkupSize = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.MaxStoredFileSize = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.MaxStoredFileCount = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.MaxAttendees = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.label1 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.StudioSessionGroupBox = new System.Windows.Forms.GroupBox();
        ((System.ComponentModel.ISupportInitialize)(this.MaxStoredMarkupSize)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.MaxStoredFileSize)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.MaxStoredFileCount)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.MaxAttendees)).BeginInit();
        // The BeginInit calls above and the EndInit calls at the end bracket the numeric controls'
        // property setting, and suspended layout keeps the child additions below from laying out
        // one by one.
        this.StudioSessionGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // MaxStoredFileSizeLabel
        // 
        this.MaxStoredFileSizeLabel.Location = new System.Drawing.Point(6, 25);
        this.MaxStoredFileSizeLabel.Name = "MaxStoredFileSizeLabel";
        this.MaxStoredFileSizeLabel.Size = new System.Drawing.Size(244, 23);
        this.MaxStoredFileSizeLabel.TabIndex = 1;
        this.MaxStoredFileSizeLabel.Text = "Maximum Markup Allowed Per Session:";
        this.MaxStoredFileSizeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // MaxStoredFileCountLabel
        // 
        this.MaxStoredFileCountLabel.Location = new System.Drawing.Point(6, 53);
        this.MaxStoredFileCountLabel.Name = "MaxStoredFileCountLabel";
        this.MaxStoredFileCountLabel.Size = new System.Drawing.Size(244, 23);
        this.MaxStoredFileCountLabel.TabIndex = 5;
        this.MaxStoredFileCountLabel.Text = "Maximum File Size Allowed Per Session:";
        this.MaxStoredFileCountLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // MaxStoredMarkupSizeLabel
        // 
        this.MaxStoredMarkupSizeLabel.Location = new System.Drawing.Point(6, 81);
        this.MaxStoredMarkupSizeLabel.Name = "MaxStoredMarkupSizeLabel";
        this.MaxStoredMarkupSizeLabel.Size = new System.Drawing.Size(244, 23);
        this.MaxStoredMarkupSizeLabel.TabIndex = 6;
        this.MaxStoredMarkupSizeLabel.Text = "Maximum Files Allowed Per Session:";
        this.MaxStoredMarkupSizeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // MaxAttendeesLabel
        // 
        this.MaxAttendeesLabel.Location = new System.Drawing.Point(6, 109);
        this.MaxAttendeesLabel.Name = "MaxAttendeesLabel";
        this.MaxAttendeesLabel.Size = new System.Drawing.Size(244, 23);
        this.MaxAttendeesLabel.TabIndex = 7;
        this.MaxAttendeesLabel.Text = "Maximum Attendees Allowed Per Session:";
        this.MaxAttendeesLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // MaxStoredMarkupSize
        // 
        this.MaxStoredMarkupSize.Location = new System.Drawing.Point(256, 23);
        // new decimal(int[]) takes the low, middle and high 32 bits and then a flags word, so this
        // is 1024 with no scale; the markup control accepts 1..1024 MB, with a default of 50.
        this.MaxStoredMarkupSize.Maximum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
        this.MaxStoredMarkupSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.MaxStoredMarkupSize.Name = "MaxStoredMarkupSize";
        this.MaxStoredMarkupSize.Size = new System.Drawing.Size(75, 22);
        this.MaxStoredMarkupSize.TabIndex = 8;

        this.MaxStoredMarkupSize.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
        // Attached after Value is assigned, so the designer default does not set Dirty while
        // Preferences is still null.
        this.MaxStoredMarkupSize.ValueChanged += new System.EventHandler(this.MaxStoredFileCount_ValueChanged);
        // 
        // MaxStoredFileSize
        // 
        this.MaxStoredFileSize.Location = new System.Drawing.Point(256, 51);
        // File size accepts 1..1024 MB, with a default of 250; OnSetup clamps model values into
        // this range.
        this.MaxStoredFileSize.Maximum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
        this.MaxStoredFileSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.MaxStoredFileSize.Name = "MaxStoredFileSize";
        this.MaxStoredFileSize.Size = new System.Drawing.Size(75, 22);
        this.MaxStoredFileSize.TabIndex = 9;

        this.MaxStoredFileSize.Value = new decimal(new int[] {
            250,
            0,
            0,
            0});
        this.MaxStoredFileSize.ValueChanged += new System.EventHandler(this.MaxStoredFileSize_ValueChanged);
        // 
        // MaxStoredFileCount
        // 
        this.MaxStoredFileCount.Location = new System.Drawing.Point(256, 79);
        // File count accepts 1..5000, with a default of 500, and unlike the size controls it
        // passes to the model unconverted.
        this.MaxStoredFileCount.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
        this.MaxStoredFileCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.MaxStoredFileCount.Name = "MaxStoredFileCount";
        this.MaxStoredFileCount.Size = new System.Drawing.Size(75, 22);
        this.MaxStoredFileCount.TabIndex = 10;

        this.MaxStoredFileCount.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
        this.MaxStoredFileCount.ValueChanged += new System.EventHandler(this.MaxStoredMarkupSize_ValueChanged);
        // 
        // MaxAttendees
        // 
        this.MaxAttendees.Location = new System.Drawing.Point(256, 107);
        // Attendees accept 2..1000, with a default of 100, so a model value of 0 or 1 loads as 2.
        this.MaxAttendees.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
        this.MaxAttendees.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
        this.MaxAttendees.Name = "MaxAttendees";
        this.MaxAttendees.Size = new System.Drawing.Size(75, 22);
        this.MaxAttendees.TabIndex = 11;

        this.MaxAttendees.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
        this.MaxAttendees.ValueChanged += new System.EventHandler(this.MaxAttendees_ValueChanged);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        // A unit label on the row at y 23; it matches the megabyte conversion done in OnSetup and
        // OnApply.
        this.label1.Location = new System.Drawing.Point(337, 25);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(28, 17);
        this.label1.TabIndex = 12;
        this.label1.Text = "Mb";
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(337, 53);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(28, 17);
        this.label2.TabIndex = 13;
        this.label2.Text = "Mb";
        // 
        // StudioSessionGroupBox
        // 
        this.StudioSessionGroupBox.Controls.Add(this.label2);
        this.StudioSessionGroupBox.Controls.Add(this.MaxStoredFileSizeLabel);
        this.StudioSessionGroupBox.Controls.Add(this.label1);
        this.StudioSessionGroupBox.Controls.Add(this.MaxStoredFileCountLabel);
        this.StudioSessionGroupBox.Controls.Add(this.MaxAttendees);
        this.StudioSessionGroupBox.Controls.Add(this.MaxStoredMarkupSizeLabel);
        this.StudioSessionGroupBox.Controls.Add(this.MaxStoredFileCount);
        this.StudioSessionGroupBox.Controls.Add(this.MaxAttendeesLabel);
        this.StudioSessionGroupBox.Controls.Add(this.MaxStoredFileSize);
        this.StudioSessionGroupBox.Controls.Add(this.MaxStoredMarkupSize);
        // Fills the page, so the group box resizes with the area the host gives the page.
        this.StudioSessionGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.StudioSessionGroupBox.Location = new System.Drawing.Point(0, 0);
        this.StudioSessionGroupBox.Name = "StudioSessionGroupBox";
        this.StudioSessionGroupBox.Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
        this.StudioSessionGroupBox.Size = new System.Drawing.Size(500, 387);
        this.StudioSessionGroupBox.TabIndex = 14;
        this.StudioSessionGroupBox.TabStop = false;
        this.StudioSessionGroupBox.Text = "Studio Session Settings";
        // 
        // StudioSessionOptionsPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.StudioSessionGroupBox);
        this.Name = "StudioSessionOptionsPage";
        this.Size = new System.Drawing.Size(500, 387);
        ((System.ComponentModel.ISupportInitialize)(this.MaxStoredMarkupSize)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.MaxStoredFileSize)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.MaxStoredFileCount)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.MaxAttendees)).EndInit();
        // ResumeLayout(false) skips an immediate layout; PerformLayout on the group box then lays
        // out its children once.
        this.StudioSessionGroupBox.ResumeLayout(false);
        this.StudioSessionGroupBox.PerformLayout();
        this.ResumeLayout(false);

    }
    #endregion
    #endregion
  }
}
