using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.Controls;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
  /// -----------------------------------------------------------------------------------------------------------------
  /// <summary>
  /// Implements the Save Header/Footer Setting dialog
  /// </summary>
  /// -----------------------------------------------------------------------------------------------------------------
  public class DialogHeaderFooterSave : Dialog
  {
    #region Data Members

    /// <summary>
    /// Whether to take care of Text Changed events
    /// </summary>
    bool mbHandleTextChanged = false;

    /// <summary>
    /// The original name of the saved header / footer setting
    /// </summary>
    String msOriginalName;

    /// <summary>
    /// List of Header Footer items
    /// </summary>
    Dictionary<String, HeaderFooterItem> moSettingNames;

    #endregion

    #region Constructor

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Initializes a new instance of the <see cref="DialogHeaderFooterSave"/> class.
    /// </summary>
    /// -----------------------------------------------------------------------------------------------------------------
    public DialogHeaderFooterSave()
        : base()
    {
      this.InitializeComponent();
    }

    #endregion

    #region Event Handlers

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Initializes the dialog with pages management setting names.
    /// </summary>
    /// <param name="pSettingsDict">Dictionary of Settings</param>
    /// <param name="pName">The original/default name of the setting</param>
    /// -----------------------------------------------------------------------------------------------------------------
    public void SetSaveSettingDictionary(Redline pRedline, Dictionary<String, HeaderFooterItem> pSettingsDict, 
      String pName)
    {
      // Clearing the guard first lets the assignment below raise TextChanged and validate pName,
      // so illegal characters in the initial name are reported and stripped at once.
      mbHandleTextChanged = false;

      //set the document and the settings list
      this.m_oRedline = pRedline;

      // The dictionary is only read here, for the duplicate-name check on OK.
      moSettingNames = pSettingsDict;

      // and the edit box
      this.textBoxSave.Text = pName;

      // remember it
      msOriginalName = pName;
    }

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Gets the name of the header footer setting.
    /// </summary>
    /// <value>The name of the header footer setting.</value>
    /// -----------------------------------------------------------------------------------------------------------------
    public String HeaderFooterName
    {
      // After a successful OK this is the trimmed name with illegal characters removed.
      get { return this.textBoxSave.Text; }
    }

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Handles the Click event of the ButtonOK control.
    /// </summary>
    /// <param name="sender">The source of the event</param>
    /// <param name="e">The  event data.</param>
    /// -----------------------------------------------------------------------------------------------------------------
    private void OnButtonOK(object sender, EventArgs e)
    {
      // Setting DialogResult to None keeps the dialog open so the user can correct the name.
      if (!ValidateAndRemoveIllegalChars(true))
      {
        this.DialogResult = DialogResult.None;
        return;
      }

      // Only a changed name that matches another saved setting asks for confirmation; keeping the
      // original name never asks. Any answer but Yes keeps the dialog open.
      if (msOriginalName != textBoxSave.Text && moSettingNames.ContainsKey(textBoxSave.Text))
      {
        DialogQuestion oDialogQuestion = new DialogQuestion();
        oDialogQuestion.SetupQuestion(Properties.Resources.dlgQuestionHeaderFooterNameDuplicated_Title, 
          Properties.Resources.dlgQuestionHeaderFooterNameDuplicated_Message, DialogQuestion.DialogQuestionEnum.Yes_No);
        DialogResult dr = oDialogQuestion.ShowDialog(this);
        oDialogQuestion.Dispose();
        if (dr != System.Windows.Forms.DialogResult.Yes)
          this.DialogResult = DialogResult.None;
      }
    }

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Handles the TextChanged event of the textBoxSave control.
    /// </summary>
    /// <param name="sender">The source of the event</param>
    /// <param name="e">The  event data.</param>
    /// -----------------------------------------------------------------------------------------------------------------
    private void OnTextBoxSave(object sender, EventArgs e)
    {
      // Runs on every edit without the empty-name check, so an illegal character is reported and
      // removed as soon as it is typed.
      this.ValidateAndRemoveIllegalChars(false);
    }

    #endregion

    #region Methods

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Validates the user input and removes invalid chars
    /// </summary>
    /// <param name="bEmptyInputForInvalid">if set to <c>true</c> [b empty input for invalid].</param>
    /// <returns><b>True</b>if the user input is valid, <b>False</b> otherwise</returns>
    /// -----------------------------------------------------------------------------------------------------------------
    private bool ValidateAndRemoveIllegalChars(bool bEmptyInputForInvalid)
    {
      bool bInvalid = false;

      // Reentrancy guard: the Trim and Replace assignments below raise TextChanged, which calls
      // back here, and the nested call returns true at once instead of validating and showing a
      // message again.
      if (mbHandleTextChanged)
        return true;
      mbHandleTextChanged = true;

      // The finally clears the guard on every exit, including the early return for an empty name.
      try
      {
        if (bEmptyInputForInvalid)
        {
          this.textBoxSave.Text = this.textBoxSave.Text.Trim();
          if (this.textBoxSave.Text.Length == 0)
          {
            DialogMessage oMsg = new DialogMessage(this.m_oRedline, DialogMessage.DialogMessageEnum.Err,
              Properties.Resources.dlgMessageHeaderFooterSettingNameEmpty);
            oMsg.ShowDialog(this);
            oMsg.Dispose();
            // An empty name counts as invalid and the dialog reports it before any character
            // check.
            return false;
          }
        }

        // Allowed are letters, digits, Unicode separators such as space, and the punctuation
        // listed in the switch; every other character is invalid. Each bad character is collected
        // once, so "a/b/c." shows one message and becomes "abc".
        List<char> oBadString = new List<char>();
        foreach (char c in this.textBoxSave.Text)
          if (!char.IsLetterOrDigit(c) && !char.IsSeparator(c))
          {
            switch (c)
            {
              case ':':
              case '{':
              case '}':
              case ';':
              case '!':
              case '-':
              case '+':
              case '(':
              case ')':
              case '#':
              case ']':
              case '[':
              case '|':
              case '_':
              case '@':
              case '=':
              continue;
            }

            bInvalid = true;

            if (!oBadString.Contains(c))
              oBadString.Add(c);
          }

        if (bInvalid)
        {
          DialogMessage oMsg = new DialogMessage(this.m_oRedline, DialogMessage.DialogMessageEnum.Err, 
            Properties.Resources.dlgMessageHeaderFooterSettingNameError);
          oMsg.ShowDialog(this);
          oMsg.Dispose();

          foreach (char c in oBadString)
            this.textBoxSave.Text = this.textBoxSave.Text.Replace(new String(c, 1), "");
        }
      }
      finally
      {
        mbHandleTextChanged = false;
      }

      return !bInvalid;
    }

    #endregion

    #region Dispose

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; 
    /// <c>false</c> to release only unmanaged resources.</param>
    /// -----------------------------------------------------------------------------------------------------------------
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer generated code

    /// -----------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    /// -----------------------------------------------------------------------------------------------------------------
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(
        typeof(DialogHeaderFooterSave));
      this.labelSave = new System.Windows.Forms.Label();
      this.textBoxSave = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Click += new System.EventHandler(this.OnButtonOK);
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      // 
      // labelSave
      // 
      resources.ApplyResources(this.labelSave, "labelSave");
      this.labelSave.Name = "labelSave";
      // 
      // textBoxSave
      // 
      resources.ApplyResources(this.textBoxSave, "textBoxSave");
      this.textBoxSave.Name = "textBoxSave";
      this.textBoxSave.TextChanged += new System.EventHandler(this.OnTextBoxSave);
      // 
      // DialogHeaderFooterSave
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.labelSave);
      this.Controls.Add(this.textBoxSave);
      this.Name = "DialogHeaderFooterSave";
      this.Controls.SetChildIndex(this.textBoxSave, 0);
      this.Controls.SetChildIndex(this.labelSave, 0);
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private IContainer components;
    private Label labelSave;
    private TextBox textBoxSave;

    #endregion
  }
}
