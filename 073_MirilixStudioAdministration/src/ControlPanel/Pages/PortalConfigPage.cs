using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Preferences;
using Mirilix.Studio.Data;

using Mirilix.Studio.Administration.Models;

namespace Mirilix.Studio.Administration.ControlPanel.Pages {
  /// <summary>
  /// This page edits the portal's items per page, the longest column text and the portal's time
  /// zone, then copies them to GlobalSettings.PortalSettings on apply.
  /// </summary>
  public class PortalConfigPage : UserControl, IPreferencePageEx {
    #region Private members
    private bool _dirty = false;
    private IContainer components;
    private GroupBox PortalGroupBox;
    private Label ItemsPerPageLabel;
    private Label MaxColumnLengthLabel;
    private Label TimeZoneLabel;
    private Label CharactersUnitLabel;
    private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown ItemsPerPage;
    private Mirilix.Studio.Administration.Controls.PersistentNumericUpDown MaxColumnLength;
    private ComboBox TimeZone;

    private PortalConfigModel m_Model = null;
    private String m_title;
    private IPreferences m_optionParent;
    #endregion

    #region Construction
    public PortalConfigPage ()
      : base() {
      this.InitializeComponent();
    }

    public PortalConfigPage (IPreferences pPreferences, PortalConfigModel pModel)
      : this() {
      this.Preferences = pPreferences;
      Title = Properties.Localization.PortalSettings;
      Model = pModel;

      _dirty = false;
    }
    #endregion

    #region Properties
    private PortalConfigModel Model {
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
      ItemsPerPage.Value = Math.Min(Math.Max(Model.ItemsPerPage, (int)ItemsPerPage.Minimum), (int)ItemsPerPage.Maximum);
      MaxColumnLength.Value = Math.Min(Math.Max(Model.MaxColumnLength, (int)MaxColumnLength.Minimum), (int)MaxColumnLength.Maximum);

      // A stored zone this machine does not know leaves the selection as it is
      TimeZoneInfo oZone = TimeZone.Items.OfType<TimeZoneInfo>().FirstOrDefault(z => z.Id == Model.TimeZoneId);
      if (oZone != null)
        TimeZone.SelectedItem = oZone;

      // The assignments above raise their change events; only the user's edits mark the page dirty.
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
      Model.ItemsPerPage = (int)ItemsPerPage.Value;
      Model.MaxColumnLength = (int)MaxColumnLength.Value;
      TimeZoneInfo oZone = TimeZone.SelectedItem as TimeZoneInfo;
      if (oZone != null) {
        Model.TimeZoneId = oZone.Id;
        Model.LocalTimeOffset = oZone.BaseUtcOffset.Hours;
      }
      Dirty = false;

      // Set Global Settings
      GlobalSettings.PortalSettings.ItemsPerPage = Model.ItemsPerPage;
      GlobalSettings.PortalSettings.MaxLengthColumnData = Model.MaxColumnLength;
      if (oZone != null) {
        GlobalSettings.PortalSettings.TimeZoneId = Model.TimeZoneId;
        GlobalSettings.PortalSettings.LocalTimeOffset = Model.LocalTimeOffset;
      }

      return true;
    }
    #endregion

    #region Helper Methods
    private void Setting_ValueChanged (object sender, EventArgs e) {
      Dirty = true;
    }
    #endregion

    #region Unused IPreferencePageEx Members
    /// <summary>
    /// The portal reads these settings from the database on each request.
    /// </summary>
    public bool RequiresRestart
    {
      get { return false; }
    }

    public bool RequiresJobQueueRestart
    {
      get { return false; }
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
        this.ItemsPerPage = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.MaxColumnLength = new Mirilix.Studio.Administration.Controls.PersistentNumericUpDown();
        this.TimeZone = new System.Windows.Forms.ComboBox();
        this.ItemsPerPageLabel = new System.Windows.Forms.Label();
        this.MaxColumnLengthLabel = new System.Windows.Forms.Label();
        this.CharactersUnitLabel = new System.Windows.Forms.Label();
        this.TimeZoneLabel = new System.Windows.Forms.Label();
        this.PortalGroupBox = new System.Windows.Forms.GroupBox();
        ((System.ComponentModel.ISupportInitialize)(this.ItemsPerPage)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.MaxColumnLength)).BeginInit();
        this.PortalGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // ItemsPerPage
        // 
        this.ItemsPerPage.Location = new System.Drawing.Point(256, 23);
        this.ItemsPerPage.Maximum = GlobalSettings.PortalSettings.MAX_ITEMS_PER_PAGE;
        this.ItemsPerPage.Minimum = GlobalSettings.PortalSettings.MIN_ITEMS_PER_PAGE;
        this.ItemsPerPage.Name = "ItemsPerPage";
        this.ItemsPerPage.Size = new System.Drawing.Size(75, 22);
        this.ItemsPerPage.TabIndex = 0;
        this.ItemsPerPage.ValueChanged += new System.EventHandler(this.Setting_ValueChanged);
        // 
        // ItemsPerPageLabel
        // 
        this.ItemsPerPageLabel.Location = new System.Drawing.Point(6, 25);
        this.ItemsPerPageLabel.Name = "ItemsPerPageLabel";
        this.ItemsPerPageLabel.Size = new System.Drawing.Size(244, 23);
        this.ItemsPerPageLabel.TabIndex = 1;
        this.ItemsPerPageLabel.Text = "Items Per Page:";
        this.ItemsPerPageLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // MaxColumnLength
        // 
        this.MaxColumnLength.Location = new System.Drawing.Point(256, 51);
        this.MaxColumnLength.Maximum = GlobalSettings.PortalSettings.MAX_LENGTH_COLUMN_DATA;
        this.MaxColumnLength.Minimum = GlobalSettings.PortalSettings.MIN_LENGTH_COLUMN_DATA;
        this.MaxColumnLength.Name = "MaxColumnLength";
        this.MaxColumnLength.Size = new System.Drawing.Size(75, 22);
        this.MaxColumnLength.TabIndex = 2;
        this.MaxColumnLength.ValueChanged += new System.EventHandler(this.Setting_ValueChanged);
        // 
        // MaxColumnLengthLabel
        // 
        this.MaxColumnLengthLabel.Location = new System.Drawing.Point(6, 53);
        this.MaxColumnLengthLabel.Name = "MaxColumnLengthLabel";
        this.MaxColumnLengthLabel.Size = new System.Drawing.Size(244, 23);
        this.MaxColumnLengthLabel.TabIndex = 3;
        this.MaxColumnLengthLabel.Text = "Longest Column Text:";
        this.MaxColumnLengthLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // CharactersUnitLabel
        // 
        this.CharactersUnitLabel.AutoSize = true;
        this.CharactersUnitLabel.Location = new System.Drawing.Point(337, 53);
        this.CharactersUnitLabel.Name = "CharactersUnitLabel";
        this.CharactersUnitLabel.TabIndex = 4;
        this.CharactersUnitLabel.Text = "characters";
        // 
        // TimeZoneLabel
        // 
        this.TimeZoneLabel.Location = new System.Drawing.Point(6, 81);
        this.TimeZoneLabel.Name = "TimeZoneLabel";
        this.TimeZoneLabel.Size = new System.Drawing.Size(244, 23);
        this.TimeZoneLabel.TabIndex = 5;
        this.TimeZoneLabel.Text = "Portal Time Zone:";
        this.TimeZoneLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // TimeZone
        // 
        this.TimeZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.TimeZone.DisplayMember = "DisplayName";
        this.TimeZone.Items.AddRange(TimeZoneInfo.GetSystemTimeZones().ToArray());
        this.TimeZone.Location = new System.Drawing.Point(256, 79);
        this.TimeZone.Name = "TimeZone";
        this.TimeZone.Size = new System.Drawing.Size(230, 24);
        this.TimeZone.TabIndex = 6;
        this.TimeZone.SelectedIndexChanged += new System.EventHandler(this.Setting_ValueChanged);
        // 
        // PortalGroupBox
        // 
        this.PortalGroupBox.Controls.Add(this.ItemsPerPageLabel);
        this.PortalGroupBox.Controls.Add(this.ItemsPerPage);
        this.PortalGroupBox.Controls.Add(this.MaxColumnLengthLabel);
        this.PortalGroupBox.Controls.Add(this.MaxColumnLength);
        this.PortalGroupBox.Controls.Add(this.CharactersUnitLabel);
        this.PortalGroupBox.Controls.Add(this.TimeZoneLabel);
        this.PortalGroupBox.Controls.Add(this.TimeZone);
        this.PortalGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.PortalGroupBox.Location = new System.Drawing.Point(0, 0);
        this.PortalGroupBox.Name = "PortalGroupBox";
        this.PortalGroupBox.Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
        this.PortalGroupBox.Size = new System.Drawing.Size(500, 387);
        this.PortalGroupBox.TabIndex = 7;
        this.PortalGroupBox.TabStop = false;
        this.PortalGroupBox.Text = "Portal Settings";
        // 
        // PortalConfigPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.PortalGroupBox);
        this.Name = "PortalConfigPage";
        this.Size = new System.Drawing.Size(500, 387);
        ((System.ComponentModel.ISupportInitialize)(this.ItemsPerPage)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.MaxColumnLength)).EndInit();
        this.PortalGroupBox.ResumeLayout(false);
        this.PortalGroupBox.PerformLayout();
        this.ResumeLayout(false);
    }
    #endregion
    #endregion
  }
}
