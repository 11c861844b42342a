/*
 * Lets the user pick one action: either a web hyperlink typed into a text box or a file chosen
 * through an open-file dialog, with a relative-path check box. Typing a hyperlink or browsing for
 * a file checks the matching radio button, so the chosen option follows the last field the user
 * touched. The OK handler checks the chosen option before the dialog may close. Callers then read
 * Action, Hyperlink, FilePath and Relative, which report the control states exactly as they are.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Actions;
using DradeZa;
using DradeZa.Fonts.Cache;

using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs.Actions
{
	/// <summary>
	/// Dialog to choose a hyperlink or a file to open as an action.
	/// </summary>
	public class DialogActionsGeneric : Dialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxAction;
		private System.Windows.Forms.CheckBox checkBoxRelativePath;
		private System.Windows.Forms.Button buttonFileBrowse;
		private System.Windows.Forms.TextBox textBoxHyperlink;
		private System.Windows.Forms.RadioButton radioButtonHyperlink;
		private System.Windows.Forms.RadioButton radioButtonOpenFile;
		private System.Windows.Forms.TextBox textBoxFilePath;
		private System.Windows.Forms.OpenFileDialog openFileDialog;

		public DialogActionsGeneric()
		{
			// The controls must exist before any property or handler touches them, so this runs
			// first.
			InitControls();
		}

		public AAction.ActionTypeEnu Action
		{
			get
			{
				// Anything other than the hyperlink option maps to launching a file, including the
				// state where neither radio button is checked.
				if (radioButtonHyperlink.Checked)
				{
					return AAction.ActionTypeEnu.WEB_ACTION;
				}
				return AAction.ActionTypeEnu.LAUNCH_ACTION;
			}
		}

		public string Hyperlink
		{
			get
			{
				// Returned as typed, with no trimming or URL check; only emptiness is tested, in
				// ButtonOK_Click.
				return textBoxHyperlink.Text;
			}
		}

		public string FilePath
		{
			get
			{
				// The box is read-only, so this holds either its initial text or the last file
				// name accepted in the browse dialog.
				return textBoxFilePath.Text;
			}
		}

		public bool Relative
		{
			get
			{
				// Only the check box state is reported; nothing here converts a path to a relative
				// one.
				return checkBoxRelativePath.Checked;
			}
		}

		private void ButtonFileBrowse_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Choosing a file also checks the open-file option, and radio buttons in the same
				// group box uncheck each other, so the hyperlink option is cleared.
				textBoxFilePath.Text = openFileDialog.FileName;
				radioButtonOpenFile.Checked = true;
			}
		}

		private void TextBoxHyperlink_TextChanged(object sender, System.EventArgs e)
		{
			// Any edit, including clearing the text, checks the hyperlink option; the guard skips
			// setting it again when it is already checked.
			if (!radioButtonHyperlink.Checked)
			{
				radioButtonHyperlink.Checked = true;
			}
		}

		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			// Each failing branch sets DialogResult back to None so the form stays open after this
			// click and the user can correct the entry; reaching the end unchanged lets the dialog
			// close.
			if (radioButtonHyperlink.Checked)
			{
				string sHyperlink = textBoxHyperlink.Text;
				// A hyperlink made only of spaces passes this test.
				if (string.IsNullOrEmpty(sHyperlink))
				{
					this.DialogResult = DialogResult.None;
					m_oRedline.DoErrorMessage(Resources.ER_MANUAL_ACTION_HYPERLINK_IS_EMPTY_);
					return;
				}
			}
			else if (radioButtonOpenFile.Checked)
			{
				string sFilePath = this.textBoxFilePath.Text;
				// File.Exists is false for an empty path, for a directory and for a file removed
				// after browsing, so each of these is refused here.
				if (!File.Exists(sFilePath))
				{
					this.DialogResult = DialogResult.None;
					m_oRedline.DoErrorMessage(Resources.ER_MANUAL_ACTION_SEE_NOTES_LOCATION_INVALID_);
					return;
				}

			}
			else
			{
				// Reached when neither radio button is checked.
				this.DialogResult = DialogResult.None;
				m_oRedline.DoErrorMessage(Resources.ER_MANUAL_ACTION_HYPERLINK_NOT_CHECKED_);
				return;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit Dispose, not on the
			// finalizer path; the base call always runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		
		private void InitControls()
		{
			// The text, size and position of each control come from this form's resources, applied
			// by control name below.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogActionsGeneric));
			this.groupBoxAction = new System.Windows.Forms.GroupBox();
			this.checkBoxRelativePath = new System.Windows.Forms.CheckBox();
			this.buttonFileBrowse = new System.Windows.Forms.Button();
			this.textBoxHyperlink = new System.Windows.Forms.TextBox();
			this.radioButtonHyperlink = new System.Windows.Forms.RadioButton();
			this.radioButtonOpenFile = new System.Windows.Forms.RadioButton();
			this.textBoxFilePath = new System.Windows.Forms.TextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			// Layout is suspended while the controls are configured and resumed at the end, so the
			// form lays out once.
			this.groupBoxAction.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			// buttonOK and buttonCancel are not created here, only given resources, and OK is
			// wired to the validation handler.
			this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// groupBoxAction
			// 
			resources.ApplyResources(this.groupBoxAction, "groupBoxAction");
			this.groupBoxAction.Controls.Add(this.checkBoxRelativePath);
			this.groupBoxAction.Controls.Add(this.buttonFileBrowse);
			this.groupBoxAction.Controls.Add(this.textBoxHyperlink);
			this.groupBoxAction.Controls.Add(this.radioButtonHyperlink);
			this.groupBoxAction.Controls.Add(this.radioButtonOpenFile);
			this.groupBoxAction.Controls.Add(this.textBoxFilePath);
			this.groupBoxAction.Name = "groupBoxAction";
			this.groupBoxAction.TabStop = false;
			// 
			// checkBoxRelativePath
			// 
			resources.ApplyResources(this.checkBoxRelativePath, "checkBoxRelativePath");
			this.checkBoxRelativePath.Name = "checkBoxRelativePath";
			this.checkBoxRelativePath.UseVisualStyleBackColor = true;
			// 
			// buttonFileBrowse
			// 
			resources.ApplyResources(this.buttonFileBrowse, "buttonFileBrowse");
			this.buttonFileBrowse.Name = "buttonFileBrowse";
			this.buttonFileBrowse.UseVisualStyleBackColor = true;
			this.buttonFileBrowse.Click += new System.EventHandler(this.ButtonFileBrowse_Click);
			// 
			// textBoxHyperlink
			// 
			resources.ApplyResources(this.textBoxHyperlink, "textBoxHyperlink");
			this.textBoxHyperlink.Name = "textBoxHyperlink";
			this.textBoxHyperlink.TextChanged += new System.EventHandler(this.TextBoxHyperlink_TextChanged);
			// 
			// radioButtonHyperlink
			// 
			resources.ApplyResources(this.radioButtonHyperlink, "radioButtonHyperlink");
			this.radioButtonHyperlink.Name = "radioButtonHyperlink";
			this.radioButtonHyperlink.TabStop = true;
			this.radioButtonHyperlink.UseVisualStyleBackColor = true;
			// 
			// radioButtonOpenFile
			// 
			resources.ApplyResources(this.radioButtonOpenFile, "radioButtonOpenFile");
			this.radioButtonOpenFile.Name = "radioButtonOpenFile";
			this.radioButtonOpenFile.TabStop = true;
			this.radioButtonOpenFile.UseVisualStyleBackColor = true;
			// 
			// textBoxFilePath
			// 
			resources.ApplyResources(this.textBoxFilePath, "textBoxFilePath");
			this.textBoxFilePath.Name = "textBoxFilePath";
			// Read-only, so the path can only come from the browse dialog.
			this.textBoxFilePath.ReadOnly = true;
			// 
			// openFileDialog
			// 
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			// 
			// DialogActionsGeneric
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxAction);
			this.Name = "DialogActionsGeneric";
			// Each SetChildIndex to 0 moves that control to the front, so after these three calls
			// the group box is frontmost, then Cancel, then OK.
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.groupBoxAction, 0);
			this.groupBoxAction.ResumeLayout(false);
			this.groupBoxAction.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
