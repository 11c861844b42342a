/*
 * Edits a text column's multiline flag and default text. It converts between the lone
 * carriage-return line breaks kept in the dictionary and the CR-LF pairs a TextBox uses. Ticking
 * the multiline box switches the default text box between one line and a stretched multi-line
 * field.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows.Forms;

#endregion

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
  public class ColumnPanelText : AColumnPanel
  {
    #region Class Data

    private IContainer _Container;
    private CheckBox checkBoxMultiline;
    private Label labelDefault;
    private TextBox textBoxDefault;

    #endregion Class Data

    #region Constructor
    //Constructor
    public ColumnPanelText()
    {
      this.InitializeComponent();

      // The default box starts single-line; only the multiline handler switches it.
      this.textBoxDefault.Multiline = false;
    }
    #endregion

    #region Methods
    public override void LoadData(Dictionary<string, string> pData)
    {
      // A missing Multiline key means single-line and a missing DefaultValue means an empty box; a
      // Multiline value other than True or False, in any case, makes bool.Parse throw.
      string data;

      //Multiline
      if (pData.TryGetValue("Multiline", out data))
        this.checkBoxMultiline.Checked = bool.Parse(data);
      else
        this.checkBoxMultiline.Checked = false;

      //Default
      if (pData.TryGetValue("DefaultValue", out data))
        this.textBoxDefault.Text = data.Replace("\r", "\r\n");
      else
        this.textBoxDefault.Text = String.Empty;
    }

    public override bool SaveData(Dictionary<string, string> pData)
    {
      // bool.ToString writes True or False, which LoadData reads back with bool.Parse.
      pData["Multiline"] = this.checkBoxMultiline.Checked.ToString();

      // An empty default removes the key; otherwise CR-LF pairs collapse to a lone CR, so "a\r\nb"
      // is stored as "a\rb", which LoadData expands again.
      if (!string.IsNullOrEmpty(this.textBoxDefault.Text))
        pData["DefaultValue"] = this.textBoxDefault.Text.Replace("\r\n", "\r");
      else
        pData.Remove("DefaultValue");

      return true;
    }

    /// <summary>
    /// Wired to CheckedChanged, so it runs on every tick change, including those made by LoadData.
    /// </summary>
    private void multiLine_Validated(object sender, EventArgs e)
    {
      this.textBoxDefault.Multiline = checkBoxMultiline.Checked;
      this.textBoxDefault.AcceptsReturn = checkBoxMultiline.Checked;

      // In multi-line mode the box grows down to the panel's bottom edge less its bottom margin: a
      // panel 200 high, a box at Y 60 and a margin of 3 give a height of 137.
      if (checkBoxMultiline.Checked)
        this.textBoxDefault.Height = this.Height - this.textBoxDefault.Margin.Bottom - this.textBoxDefault.Location.Y;
    }
    #endregion
    #region Dispose

    protected override void Dispose(bool disposing)
    {
      if (disposing && (_Container != null))
        _Container.Dispose();

      base.Dispose(disposing);
    }

    #endregion Dispose

    #region Component Designer
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPanelText));
      this.checkBoxMultiline = new System.Windows.Forms.CheckBox();
      this.labelDefault = new System.Windows.Forms.Label();
      this.textBoxDefault = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      //
      // checkBoxMultiline
      // 
      resources.ApplyResources(this.checkBoxMultiline, "checkBoxMultiline");
      this.checkBoxMultiline.Name = "checkBoxMultiline";
      this.checkBoxMultiline.UseVisualStyleBackColor = true;
      this.checkBoxMultiline.CheckedChanged += new System.EventHandler(this.multiLine_Validated);
      // 
      // labelDefault
      // 
      resources.ApplyResources(this.labelDefault, "labelDefault");
      this.labelDefault.Name = "labelDefault";
      //
      // textBoxDefault
      // 
      resources.ApplyResources(this.textBoxDefault, "textBoxDefault");
      this.textBoxDefault.Name = "textBoxDefault";
      // 
      // ColumnPanelText
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.textBoxDefault);
      this.Controls.Add(this.labelDefault);
      this.Controls.Add(this.checkBoxMultiline);
      this.Name = "ColumnPanelText";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
