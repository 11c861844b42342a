/*
 * Shows a fixed-size dialog for entering one line of text, and lets it close with OK only after
 * two checks passed in by the caller accept the text. The OK and Cancel buttons are also the
 * form's accept and cancel buttons, so Enter and Escape trigger them. Clicking OK runs the name
 * check first and the duplicate check second. On the first failure it cancels the close and shows
 * a localized message.
 */
using Mirilix.Plugin.Localization;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace SelviDex.GUI
{
	public class InputForm : Form
	{
		/// <summary>
		/// Both delegates return true when the text is acceptable; a false result keeps the dialog
		/// open.
		/// </summary>
		public delegate bool ValidateDuplicate(string pName);
		public delegate bool ValidateName(string pName);

		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxText;
		private System.ComponentModel.Container components;

		private ValidateName m_oValidateName;
		private ValidateDuplicate m_oValidateDuplicates;

		/// <summary>
		/// Constructor for for validating a name after OK has been pressed.
		/// </summary>
		/// <param name="pValidateName">Function for validating the inputted text.</param>
		/// <param name="pValidateDuplicates">Function for validating if the inputted text already exists somewhere.</param>
		public InputForm(ValidateName pValidateName, ValidateDuplicate pValidateDuplicates)
		{
			InitializeComponent();
			// Runs after InitializeComponent so the localized button texts and title replace the
			// ones applied from resources.
			LocalizeTextContent();

			this.m_oValidateName = pValidateName;
			m_oValidateDuplicates = pValidateDuplicates;
		}

		#region Properties

		public string Caption
		{
			set
			{
				this.Text = value;
			}
			get
			{
				return this.Text;
			}
		}


		#endregion
		public string InputText
		{
			set
			{
				textBoxText.Text = value;
			}
			get
			{
				return textBoxText.Text;
			}
		}
		protected override void Dispose(bool disposing)
		{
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InputForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			// 
			// textBoxText
			// 
			resources.ApplyResources(this.textBoxText, "textBoxText");
			this.textBoxText.Name = "textBoxText";
			// 
			// InputForm
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.textBoxText);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputForm";
			this.ShowInTaskbar = false;
			this.Load += new EventHandler(this.InputForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void LocalizeTextContent()
		{
			this.buttonOK.Text = CoreLoc.Translated.StrOK;
			this.buttonCancel.Text = CoreLoc.Translated.StrCancelAmp;

			this.Text = CoreLoc.Translated.Text_InputForm;
		}
		

		private void InputForm_Load(object sender, EventArgs e)
		{
			// Gives the text box focus when the dialog opens, so the user can type at once.
			textBoxText.Select();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// The duplicate check only runs once the name check has passed, so at most one message
			// is shown per click.
			if (!m_oValidateName(InputText))
			{
				// The OK button's own DialogResult would close the form; None keeps it open so the
				// user can correct the text.
				this.DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_MGSPS_INVALID_NAME);
			}
			else if (!m_oValidateDuplicates(InputText))
			{
				this.DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(this.Handle, CoreLoc.Translated.MSG_ERR_MGSPS_UNIQUE_NAME);
			}
			else
			{
				this.DialogResult = DialogResult.OK;
			}
		}
		
	}
}
