/*
 * A dialog for editing text that can contain field tokens. The user types in a text box, and any
 * of eight toolbar buttons puts a fixed token such as &[Date] in place of the current selection.
 * Callers set and read the text through DynamicText and can switch Multiline. OK and Cancel close
 * the dialog with the matching DialogResult. Captions and button tags come from the translation
 * table after the designer layout is built, and the toolbar handler chooses the token by tag. The
 * Help button only raises OnHelp.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CoreLoc = Mirilix.Plugin.Localization.CoreLoc;

namespace SelviDex.GUI
{
  public class FormDynamicText : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.TextBox textBoxDynamicText;
    private System.Windows.Forms.ImageList imageListIcons;
    private System.Windows.Forms.ToolStrip toolBarIcons;
    private System.Windows.Forms.ToolStripButton toolBarButton1;
    private System.Windows.Forms.ToolStripButton toolBarButton2;
    private System.Windows.Forms.ToolStripButton toolBarButton3;
    private System.Windows.Forms.ToolStripButton toolBarButton4;
    private System.Windows.Forms.ToolStripButton toolBarButton5;
    private System.Windows.Forms.ToolStripButton toolBarButton6;
    private System.Windows.Forms.ToolStripButton toolBarButton7;
    private System.Windows.Forms.ToolStripButton toolBarButton8;
    private System.Windows.Forms.Label labelInsert;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button buttonHelp;

    public delegate void DynamicTextHandler();

    /// <summary>
    /// Raised by the Help button when at least one handler is attached; an exception thrown by a
    /// handler is caught and dropped in buttonHelp_Click.
    /// </summary>
    public event DynamicTextHandler OnHelp;

    public FormDynamicText()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Runs after InitializeComponent so the translated texts and tags replace whatever
      // ApplyResources assigned; the toolbar handler depends on those tags.
      LocalizeTextContent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only an explicit dispose releases the designer container, and that also disposes the image
      // list created with it.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDynamicText));
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.textBoxDynamicText = new System.Windows.Forms.TextBox();
      this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
      this.toolBarIcons = new System.Windows.Forms.ToolStrip();
      this.toolBarButton1 = new System.Windows.Forms.ToolStripButton();
      this.toolBarButton2 = new System.Windows.Forms.ToolStripButton();
      this.toolBarButton3 = new System.Windows.Forms.ToolStripButton();
      this.toolBarButton4 = new System.Windows.Forms.ToolStripButton();
      this.toolBarButton5 = new System.Windows.Forms.ToolStripButton();
      this.toolBarButton6 = new System.Windows.Forms.ToolStripButton();
      this.toolBarButton7 = new System.Windows.Forms.ToolStripButton();
      this.toolBarButton8 = new System.Windows.Forms.ToolStripButton();
      this.labelInsert = new System.Windows.Forms.Label();
      this.buttonHelp = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Name = "buttonOK";
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      // 
      // textBoxDynamicText
      // 
      this.textBoxDynamicText.AcceptsReturn = true;
      this.textBoxDynamicText.AcceptsTab = true;
      resources.ApplyResources(this.textBoxDynamicText, "textBoxStampText");
      this.textBoxDynamicText.Name = "textBoxStampText";
      // 
      // imageListIcons
      // 
      this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
      this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
      this.imageListIcons.Images.SetKeyName(0, "");
      this.imageListIcons.Images.SetKeyName(1, "");
      this.imageListIcons.Images.SetKeyName(2, "");
      this.imageListIcons.Images.SetKeyName(3, "");
      this.imageListIcons.Images.SetKeyName(4, "");
      this.imageListIcons.Images.SetKeyName(5, "");
      this.imageListIcons.Images.SetKeyName(6, "");
      this.imageListIcons.Images.SetKeyName(7, "");
      // 
      // toolBarIcons
      // 
      resources.ApplyResources(this.toolBarIcons, "toolBarIcons");
      this.toolBarIcons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolBarButton1,
            this.toolBarButton2,
            this.toolBarButton3,
            this.toolBarButton4,
            this.toolBarButton5,
            this.toolBarButton6,
            this.toolBarButton7,
            this.toolBarButton8});
      this.toolBarIcons.ImageList = this.imageListIcons;
      this.toolBarIcons.Name = "toolBarIcons";
      this.toolBarIcons.ItemClicked += new ToolStripItemClickedEventHandler(toolBarIcons_ButtonClick);
      // 
      // toolBarButton1
      // 
      resources.ApplyResources(this.toolBarButton1, "toolBarButton1");
      // 
      // toolBarButton2
      // 
      resources.ApplyResources(this.toolBarButton2, "toolBarButton2");
      // 
      // toolBarButton3
      // 
      resources.ApplyResources(this.toolBarButton3, "toolBarButton3");
      // 
      // toolBarButton4
      // 
      resources.ApplyResources(this.toolBarButton4, "toolBarButton4");
      // 
      // toolBarButton5
      // 
      resources.ApplyResources(this.toolBarButton5, "toolBarButton5");
      // 
      // toolBarButton6
      // 
      resources.ApplyResources(this.toolBarButton6, "toolBarButton6");
      // 
      // toolBarButton7
      // 
      resources.ApplyResources(this.toolBarButton7, "toolBarButton7");
      // 
      // toolBarButton8
      // 
      resources.ApplyResources(this.toolBarButton8, "toolBarButton8");
      // 
      // labelInsert
      // 
      resources.ApplyResources(this.labelInsert, "labelInsert");
      this.labelInsert.Name = "labelInsert";
      // 
      // buttonHelp
      // 
      resources.ApplyResources(this.buttonHelp, "buttonHelp");
      this.buttonHelp.Name = "buttonHelp";
      this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
      // 
      // FormDynamicText
      // 
      this.AcceptButton = this.buttonOK;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.toolBarIcons);
      this.Controls.Add(this.buttonHelp);
      this.Controls.Add(this.labelInsert);
      this.Controls.Add(this.textBoxDynamicText);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Name = "FormCustomizeStamp";
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Each toolbar button's Tag also comes from the translation table, and
    /// toolBarIcons_ButtonClick switches on those strings, so a tag that is not one of "1" to "8"
    /// leaves that button inserting nothing.
    /// </summary>
    void LocalizeTextContent()
    {
      this.Text = CoreLoc.Translated.Text_FormDynamicText;
      labelInsert.Text = CoreLoc.Translated.LabelInsert;
      toolBarButton1.Tag = CoreLoc.Translated.ToolBarButton1Tag;
      toolBarButton1.Text = CoreLoc.Translated.ToolBarButton1;
      toolBarButton2.Tag = CoreLoc.Translated.ToolBarButton2Tag;
      toolBarButton2.Text = CoreLoc.Translated.ToolBarButton2;
      toolBarButton3.Tag = CoreLoc.Translated.ToolBarButton3Tag;
      toolBarButton3.Text = CoreLoc.Translated.ToolBarButton3;
      toolBarButton4.Tag = CoreLoc.Translated.ToolBarButton4Tag;
      toolBarButton4.Text = CoreLoc.Translated.ToolBarButton4;
      toolBarButton5.Tag = CoreLoc.Translated.ToolBarButton5Tag;
      toolBarButton5.Text = CoreLoc.Translated.StrColumnDate;
      toolBarButton6.Tag = CoreLoc.Translated.ToolBarButton6Tag;
      toolBarButton6.Text = CoreLoc.Translated.ToolBarButton6;
      toolBarButton7.Tag = CoreLoc.Translated.ToolBarButton7Tag;
      toolBarButton7.Text = CoreLoc.Translated.ToolBarButton7;
      toolBarButton8.Tag = CoreLoc.Translated.ToolBarButton8Tag;
      toolBarButton8.Text = CoreLoc.Translated.ToolBarButton8;
      buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
      buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
      buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
      buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
    }

    public bool Multiline
    {
      get { return textBoxDynamicText.Multiline; }
      set { textBoxDynamicText.Multiline = value; }
    }

    private void toolBarIcons_ButtonClick(object sender, ToolStripItemClickedEventArgs e)
    {
      // A Tag that is not a string becomes null through the as cast and falls to the default
      // branch.
      switch (e.ClickedItem.Tag as string)
      {
        case "1":
          InsertField("&[User]");
          break;
        case "2":
          InsertField("&[File]");
          break;
        case "3":
          InsertField("&[Path]");
          break;
        case "4":
          InsertField("&[Time]");
          break;
        case "5":
          InsertField("&[Date]");
          break;
        case "6":
          InsertField("&[dd]");
          break;
        case "7":
          InsertField("&[mm]");
          break;
        case "8":
          InsertField("&[yyyy]");
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Replaces the current selection with the token and puts the caret right after it. Example:
    /// text "ab12cd" with SelectionStart 2 and SelectionLength 2 gives txtLeft "ab", txtRight "cd",
    /// new text "ab&amp;[File]cd" and caret 2 + 7 = 9. Any exception is caught and ignored.
    /// </summary>
    private void InsertField(string text)
    {
      try
      {
        string txtLeft;
        if (textBoxDynamicText.SelectionStart > 0)
        {
          txtLeft = textBoxDynamicText.Text.Substring(0, textBoxDynamicText.SelectionStart);
        }
        else
        {
          txtLeft = "";
        }

        string txtRight;
        // When the selection runs to the end of the text, nothing follows it.
        if (textBoxDynamicText.SelectionStart + textBoxDynamicText.SelectionLength < textBoxDynamicText.Text.Length)
        {
          txtRight = textBoxDynamicText.Text.Substring(textBoxDynamicText.SelectionStart + textBoxDynamicText.SelectionLength);
        }
        else
        {
          txtRight = "";
        }

        int PosStart = txtLeft.Length + text.Length;

        // Assigning Text resets the selection, so the caret position computed above is applied
        // again on the next line.
        textBoxDynamicText.Text = txtLeft + text + txtRight;
        textBoxDynamicText.SelectionStart = PosStart;
        // Set the Focus back to the edit box
        textBoxDynamicText.Focus();
      }
      catch (Exception)
      {
      }
    }

    private void buttonHelp_Click(object sender, System.EventArgs e)
    {
      try
      {
        if (OnHelp != null)
        {
          OnHelp();
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Callers read this after the dialog closes; it is the raw text box contents with the tokens
    /// left as typed.
    /// </summary>
    public string DynamicText
    {
      get { return textBoxDynamicText.Text; }
      set { textBoxDynamicText.Text = value; }
    }
  }

}
