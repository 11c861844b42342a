/*
 * Edits one date-time value held in mDateTime. SetData parses the input string, converts it to UTC
 * unless it is already UTC, and fills the date picker and the hour and minute combo boxes while
 * mLoading keeps the change handlers quiet. After that, each handler rewrites only its own part of
 * mDateTime and sets the dirty flag. XmlDateTime then formats the final value for the caller.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs
{
  /// <summary>
  /// SharePoint Document Properties dialog: Date and Time handler
  /// </summary>
  public class DialogSharePointDocPropsDateTime : Mirilix.Framework.Dialogs.Dialog
  {
    /// <summary>
    /// Working value: the date picker supplies its date part and the two combo boxes supply its
    /// hour and minute.
    /// </summary>
    private DateTime mDateTime;
    private Boolean mIsDirty;
    /// <summary>
    /// True only inside SetData, so that filling the controls there neither marks the dialog dirty
    /// nor feeds control values back into mDateTime.
    /// </summary>
    private Boolean mLoading;

    private System.ComponentModel.IContainer components;
    private Label labelName;
    private ComboBox comboBoxHour;
    private ComboBox comboBoxMinute;
    private DateTimePicker dateTimePicker;

    public DialogSharePointDocPropsDateTime()
    { // interface designer constructor
      InitializeComponent();
    }

    public DialogSharePointDocPropsDateTime( 
      String pCaption, 
      String pName )
    {
      InitializeComponent();
      Text = pCaption;
      labelName.Text = pName;
      mIsDirty = false;
      mLoading = false;
    }

    public void SetData(
      String pDateTimeString,
      Boolean pDateOnly,
      Boolean bIsUtc )
    {
      // Null, empty or unparseable input falls back to the current time, in UTC when the input
      // is UTC.
      if( String.IsNullOrEmpty( pDateTimeString ) ||
        !DateTime.TryParse( pDateTimeString, out mDateTime ) )
      {
        mDateTime = bIsUtc ? DateTime.UtcNow : DateTime.Now;
      }

      if( !bIsUtc )
        mDateTime = mDateTime.ToUniversalTime();

      mLoading = true;
      dateTimePicker.Value = mDateTime;
      if ( pDateOnly )
      {
        comboBoxHour.Visible = false;
        comboBoxMinute.Visible = false;
      }
      else
      {
        // The hour combo holds 24 entries indexed by hour and the minute combo holds 12 entries in
        // 5-minute steps, so 14:37 selects hour 14 and minute entry 7 (35); mDateTime keeps 37
        // until the minute combo is changed.
        comboBoxHour.SelectedIndex = mDateTime.Hour;
        comboBoxMinute.SelectedIndex = mDateTime.Minute / 5;
      }
      mLoading = false;
    }

    public String XmlDateTime
    {
      // The Z in the pattern is written literally, not derived from the value's kind.
      get { return System.Xml.XmlConvert.ToString( mDateTime, "yyyy-MM-ddTHH:mm:ssZ" ); }
    }

    public Boolean IsDirty
    {
      get { return mIsDirty; }
    }

    private void comboBoxHour_SelectedIndexChanged( Object sender, EventArgs e )
    {
      if ( !mLoading )
      {
        mIsDirty = true;
        Int32 deltaHour = comboBoxHour.SelectedIndex - mDateTime.Hour;
        mDateTime = mDateTime.AddHours( deltaHour ); 
      }
    }

    private void comboBoxMinute_SelectedIndexChanged( Object sender, EventArgs e )
    {
      if ( !mLoading )
      {
        mIsDirty = true;
        // Snaps the minutes to the chosen step: with 14:37 stored and entry 7 picked, delta is 35
        // - 37 = -2, giving 14:35; the result stays within 0 to 55, so the hour and date never
        // change here.
        Int32 deltaMinute = comboBoxMinute.SelectedIndex * 5 - mDateTime.Minute;
        mDateTime = mDateTime.AddMinutes( deltaMinute ); 
      }
    }

    private void dateTimePicker_ValueChanged( Object sender, EventArgs e )
    {
      if ( !mLoading )
      {
        mIsDirty = true;
        // Keeps the stored time of day and takes only the date from the picker.
        mDateTime = dateTimePicker.Value.Date + mDateTime.TimeOfDay;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( Boolean disposing )
    {
      if ( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointDocPropsDateTime));
      this.labelName = new System.Windows.Forms.Label();
      this.comboBoxHour = new System.Windows.Forms.ComboBox();
      this.comboBoxMinute = new System.Windows.Forms.ComboBox();
      this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
      this.SuspendLayout();
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      // 
      // labelName
      // 
      resources.ApplyResources(this.labelName, "labelName");
      this.labelName.Name = "labelName";
      // 
      // comboBoxHour
      // 
      resources.ApplyResources(this.comboBoxHour, "comboBoxHour");
      this.comboBoxHour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxHour.FormattingEnabled = true;
      this.comboBoxHour.Items.AddRange(new object[] {
            resources.GetString("comboBoxHour.Items"),
            resources.GetString("comboBoxHour.Items1"),
            resources.GetString("comboBoxHour.Items2"),
            resources.GetString("comboBoxHour.Items3"),
            resources.GetString("comboBoxHour.Items4"),
            resources.GetString("comboBoxHour.Items5"),
            resources.GetString("comboBoxHour.Items6"),
            resources.GetString("comboBoxHour.Items7"),
            resources.GetString("comboBoxHour.Items8"),
            resources.GetString("comboBoxHour.Items9"),
            resources.GetString("comboBoxHour.Items10"),
            resources.GetString("comboBoxHour.Items11"),
            resources.GetString("comboBoxHour.Items12"),
            resources.GetString("comboBoxHour.Items13"),
            resources.GetString("comboBoxHour.Items14"),
            resources.GetString("comboBoxHour.Items15"),
            resources.GetString("comboBoxHour.Items16"),
            resources.GetString("comboBoxHour.Items17"),
            resources.GetString("comboBoxHour.Items18"),
            resources.GetString("comboBoxHour.Items19"),
            resources.GetString("comboBoxHour.Items20"),
            resources.GetString("comboBoxHour.Items21"),
            resources.GetString("comboBoxHour.Items22"),
            resources.GetString("comboBoxHour.Items23")});
      this.comboBoxHour.Name = "comboBoxHour";
      this.comboBoxHour.SelectedIndexChanged += new System.EventHandler(this.comboBoxHour_SelectedIndexChanged);
      // 
      // comboBoxMinute
      // 
      resources.ApplyResources(this.comboBoxMinute, "comboBoxMinute");
      this.comboBoxMinute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxMinute.FormattingEnabled = true;
      this.comboBoxMinute.Items.AddRange(new object[] {
            resources.GetString("comboBoxMinute.Items"),
            resources.GetString("comboBoxMinute.Items1"),
            resources.GetString("comboBoxMinute.Items2"),
            resources.GetString("comboBoxMinute.Items3"),
            resources.GetString("comboBoxMinute.Items4"),
            resources.GetString("comboBoxMinute.Items5"),
            resources.GetString("comboBoxMinute.Items6"),
            resources.GetString("comboBoxMinute.Items7"),
            resources.GetString("comboBoxMinute.Items8"),
            resources.GetString("comboBoxMinute.Items9"),
            resources.GetString("comboBoxMinute.Items10"),
            resources.GetString("comboBoxMinute.Items11")});
      this.comboBoxMinute.Name = "comboBoxMinute";
      this.comboBoxMinute.SelectedIndexChanged += new System.EventHandler(this.comboBoxMinute_SelectedIndexChanged);
      // 
      // dateTimePicker
      // 
      resources.ApplyResources(this.dateTimePicker, "dateTimePicker");
      this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dateTimePicker.Name = "dateTimePicker";
      this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
      // 
      // DialogSharePointDocPropsDateTime
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.dateTimePicker);
      this.Controls.Add(this.comboBoxMinute);
      this.Controls.Add(this.comboBoxHour);
      this.Controls.Add(this.labelName);
      this.Name = "DialogSharePointDocPropsDateTime";
      this.Controls.SetChildIndex(this.labelName, 0);
      this.Controls.SetChildIndex(this.comboBoxHour, 0);
      this.Controls.SetChildIndex(this.comboBoxMinute, 0);
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.Controls.SetChildIndex(this.dateTimePicker, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
