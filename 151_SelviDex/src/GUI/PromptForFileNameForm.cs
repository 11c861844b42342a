/*
 * A dialog that asks for a bare file name in a given folder and, on OK, checks that the file can
 * be created there before closing. Characters barred from file names are dropped as they are
 * typed. OK rejects any name with a path separator and tests the rest by creating and deleting the
 * file. Callers set Title and Caption and read FileName after an OK result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Plugin.Localization;

namespace SelviDex.GUI
{
	public class PromptForFileNameForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelCaption;
		private System.Windows.Forms.TextBox textBoxFile;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Folder the name is tested in; only the OK check uses it.
		/// </summary>
		private string m_sInitDir;

		public PromptForFileNameForm(string pInitDir)
		{
			InitializeComponent();
			LocalizeTextContent();
			m_sInitDir = pInitDir;
		}

		public string Title
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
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
				this.labelCaption.Text = value;
			}
		}

		public string FileName
		{
			get
			{
				return this.textBoxFile.Text;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (PromptForFileNameForm));
			this.labelCaption = new System.Windows.Forms.Label();
			this.textBoxFile = new System.Windows.Forms.TextBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelCaption
			// 
			this.labelCaption.AccessibleDescription = null;
			this.labelCaption.AccessibleName = null;
			resources.ApplyResources(this.labelCaption, "labelCaption");
			this.labelCaption.Font = null;
			this.labelCaption.Name = "labelCaption";
			// 
			// textBoxFile
			// 
			this.textBoxFile.AccessibleDescription = null;
			this.textBoxFile.AccessibleName = null;
			resources.ApplyResources(this.textBoxFile, "textBoxFile");
			this.textBoxFile.BackgroundImage = null;
			this.textBoxFile.Font = null;
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFile_KeyPress);
			// 
			// buttonOk
			// 
			this.buttonOk.AccessibleDescription = null;
			this.buttonOk.AccessibleName = null;
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.BackgroundImage = null;
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Font = null;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Font = null;
			this.buttonCancel.Name = "buttonCancel";
			// 
			// PromptForFileNameForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.textBoxFile);
			this.Controls.Add(this.labelCaption);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PromptForFileNameForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.PromptForFileNameForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private void LocalizeTextContent()
		{
			this.buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
			this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
		}
		/// <summary>
		/// Leaving DialogResult at None keeps the form open after an error; only the success path
		/// sets OK.
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				string fname = m_sInitDir+"\\"+this.textBoxFile.Text;

				// Create and then delete a file to test the name. (If no folders hierarchy is specified)
				if(this.textBoxFile.Text.IndexOf("\\") == -1 && this.textBoxFile.Text.IndexOf("/") == -1)
				{
					// An existing file counts as proof that the name is valid and is left
					// untouched.
					if(!System.IO.File.Exists(fname))
					{
						System.IO.FileStream oFS = System.IO.File.Create(fname);
						oFS.Close();
						System.IO.File.Delete(fname);
					}
				}
				else
				{
					PushbuttonPub.MsgBox( this.Handle, CoreLoc.Translated.MSG_ERR_FILENAME_INVALID);
					this.DialogResult = DialogResult.None;
					return;
				}
			}
			catch(Exception)
			{
				PushbuttonPub.MsgBox( this.Handle, CoreLoc.Translated.MSG_ERR_FILENAME_INVALID);
				this.DialogResult = DialogResult.None;
				return;
			}

			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Setting Handled drops the key before it reaches the text box.
		/// </summary>
		private void textBoxFile_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Bad file name chars
			switch(e.KeyChar)
			{
				case '\\':
				case '/':
				case '*':
				case '?':
				case '"':
				case '<':
				case '>':
				case '|':
					e.Handled = true;
					break;

				default:
					e.Handled = false;
					break;

			}
		}

		private void PromptForFileNameForm_Load(object sender, System.EventArgs e)
		{

		}
	}
}
