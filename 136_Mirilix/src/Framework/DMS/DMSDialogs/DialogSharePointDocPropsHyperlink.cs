/*
 * Edits a hyperlink as a URL text box and a description text box, and exchanges both as one string
 * through XmlHyperlink. The getter joins them with ", " and the setter splits at the first ", ",
 * so a value written by the getter round-trips as long as the URL itself contains no ", ".
 */
using System;

namespace Mirilix.Framework.DMS.DMSDialogs
{
  /// <summary>
  /// SharePoint Document Properties dialog: Hyperlink handler
  /// </summary>
  public class DialogSharePointDocPropsHyperlink : Mirilix.Framework.Dialogs.Dialog
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelName;
    private System.Windows.Forms.Label labelURL;
    private System.Windows.Forms.Label labelDescription;
    private System.Windows.Forms.TextBox textBoxHyperlink;
    private System.Windows.Forms.TextBox textBoxDescription;

    public DialogSharePointDocPropsHyperlink()
    { // interface designer constructor
      InitializeComponent();
    }

    public DialogSharePointDocPropsHyperlink( 
      String pCaption, 
      String pName )
    {
      InitializeComponent();
      Text = pCaption;
      labelName.Text = pName;
    }

    // xml mapping is url, description
    internal String XmlHyperlink
    {
      get
      {
        // A blank URL yields an empty string even when a description was typed.
        if ( String.IsNullOrWhiteSpace( textBoxHyperlink.Text ) )
        {
          return "";
        }

        String description = "";
        if ( !String.IsNullOrWhiteSpace( textBoxDescription.Text ) )
        {
          description = textBoxDescription.Text;
        }

        // URL "a" with a blank description gives "a, ", keeping the separator.
        return String.Format( "{0}, {1}", textBoxHyperlink.Text, description );
      }
      set
      {
        // Null or empty input leaves both text boxes as they were.
        if ( String.IsNullOrEmpty( value ) )
        {
          return;
        }

        // The URL ends at the first ", " separator written by the getter; everything after it is
        // the description.
        int separator = value.IndexOf( ", ", StringComparison.Ordinal );
        if ( separator >= 0 )
        {
          textBoxHyperlink.Text = value.Substring( 0, separator );
          textBoxDescription.Text = value.Substring( separator + 2 );
          return;
        }
        // Without ", ", splits at the first bare comma only: "a,b,c" gives URL "a" and description
        // "b,c"; with no comma at all, the whole value goes to the URL and the description is
        // cleared.
        String[] items = value.Split( new[] { ',' }, 2 );
        textBoxHyperlink.Text = items[0];
        textBoxDescription.Text = items.Length > 1 ? items[1] : "";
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointDocPropsHyperlink));
      this.labelName = new System.Windows.Forms.Label();
      this.labelURL = new System.Windows.Forms.Label();
      this.labelDescription = new System.Windows.Forms.Label();
      this.textBoxHyperlink = new System.Windows.Forms.TextBox();
      this.textBoxDescription = new System.Windows.Forms.TextBox();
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
      // labelURL
      // 
      resources.ApplyResources(this.labelURL, "labelURL");
      this.labelURL.Name = "labelURL";
      // 
      // labelDescription
      // 
      resources.ApplyResources(this.labelDescription, "labelDescription");
      this.labelDescription.Name = "labelDescription";
      // 
      // textBoxHyperlink
      // 
      resources.ApplyResources(this.textBoxHyperlink, "textBoxHyperlink");
      this.textBoxHyperlink.Name = "textBoxHyperlink";
      // 
      // textBoxDescription
      // 
      resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
      this.textBoxDescription.Name = "textBoxDescription";
      // 
      // DialogSharePointDocPropsHyperlink
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.textBoxDescription);
      this.Controls.Add(this.textBoxHyperlink);
      this.Controls.Add(this.labelDescription);
      this.Controls.Add(this.labelURL);
      this.Controls.Add(this.labelName);
      this.Name = "DialogSharePointDocPropsHyperlink";
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.Controls.SetChildIndex(this.labelName, 0);
      this.Controls.SetChildIndex(this.labelURL, 0);
      this.Controls.SetChildIndex(this.labelDescription, 0);
      this.Controls.SetChildIndex(this.textBoxHyperlink, 0);
      this.Controls.SetChildIndex(this.textBoxDescription, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
