/*
 * Shows a small modal dialog with a caption label and a single text box. Password hands back
 * whatever was typed once the caller sees DialogResult.OK, and Caption lets the caller replace the
 * localized prompt text.
 */
namespace SelviDex.GUI;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

/// <summary>
/// Dialog asking the user for a password.
/// </summary>
public class PromptForPassword : Form
{
	private TextBox textBoxEnterPassword;
	private Button buttonOk;
	private Button buttonCancel;
	private Label labelCaption;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private Container components = null;

	public PromptForPassword()
	{
		this.InitializeComponent();
		LocalizeTextContent();
	}

	protected override void Dispose( bool disposing )
	{
		if(disposing && this.components!=null)
		{
			this.components.Dispose();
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
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PromptForPassword));
                this.textBoxEnterPassword = new TextBox();
                this.buttonOk = new Button();
                this.buttonCancel = new Button();
                this.labelCaption = new Label();
                base.SuspendLayout();
                this.textBoxEnterPassword.AccessibleDescription = null;
                this.textBoxEnterPassword.AccessibleName = null;
                resources.ApplyResources(this.textBoxEnterPassword, "textBoxEnterPassword");
                this.textBoxEnterPassword.BackgroundImage = null;
                this.textBoxEnterPassword.Font = null;
                this.textBoxEnterPassword.Name = "textBoxEnterPassword";
                this.textBoxEnterPassword.KeyPress += new KeyPressEventHandler(this.textBoxEnterPassword_KeyPress);
                this.buttonOk.AccessibleDescription = null;
                this.buttonOk.AccessibleName = null;
                resources.ApplyResources(this.buttonOk, "buttonOk");
                this.buttonOk.BackgroundImage = null;
                this.buttonOk.DialogResult = DialogResult.OK;
                this.buttonOk.Font = null;
                this.buttonOk.Name = "buttonOk";
                this.buttonCancel.AccessibleDescription = null;
                this.buttonCancel.AccessibleName = null;
                resources.ApplyResources(this.buttonCancel, "buttonCancel");
                this.buttonCancel.BackgroundImage = null;
                this.buttonCancel.DialogResult = DialogResult.Cancel;
                this.buttonCancel.Font = null;
                this.buttonCancel.Name = "buttonCancel";
                this.labelCaption.AccessibleDescription = null;
                this.labelCaption.AccessibleName = null;
                resources.ApplyResources(this.labelCaption, "labelCaption");
                
                this.labelCaption.Font = null;
                this.labelCaption.Name = "labelCaption";
                base.AcceptButton = this.buttonOk;
                this.AccessibleDescription = null;
                this.AccessibleName = null;
                resources.ApplyResources(this, "$this");
                this.BackgroundImage = null;
                base.CancelButton = this.buttonCancel;
                base.Controls.Add(this.labelCaption);
                base.Controls.Add(this.buttonCancel);
                base.Controls.Add(this.buttonOk);
                base.Controls.Add(this.textBoxEnterPassword);
                base.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.Icon = null;
                base.MaximizeBox = false;
                base.MinimizeBox = false;
                base.Name = "PromptForPassword";
                base.ShowInTaskbar = false;
                base.Load += new EventHandler(this.PromptForPassword_Load);
                base.ResumeLayout(false);
                base.PerformLayout();
        }
        #endregion
        private void LocalizeTextContent()
        {
            this.Text                       = CoreLoc.Translated.Text_PromptForPassword;
            this.labelCaption.Text          = CoreLoc.Translated.LabelCaption_PromptForPassword;
            this.buttonOk.Text              = CoreLoc.Translated.M_oButtonOK;
            this.buttonCancel.Text          = CoreLoc.Translated.ButtonCancel;
        }

        private void textBoxEnterPassword_KeyPress(object sender, KeyPressEventArgs e)
	{
		// Enter is marked handled, so the text box does not process the carriage return itself,
		// and the dialog closes with OK.
		if(e.KeyChar == '\r')
		{
			e.Handled = true;
			this.DialogResult = DialogResult.OK;
		}
		else e.Handled = false;
	}

	public string Password
	{
		get 
		{ 
			// Returns the text exactly as typed, which is empty if nothing was entered.
			return this.textBoxEnterPassword.Text; 
		}
	}

	public string Caption
	{
		get 
		{ 
			return this.labelCaption.Text; 
		}

		set 
		{ 
			// Overrides the localized caption, because the constructor already ran
			// LocalizeTextContent before the caller can set this.
			this.labelCaption.Text = value; 
		}
	}

	private void PromptForPassword_Load(object sender, EventArgs e)
	{
	}
}
