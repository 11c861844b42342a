/*
 * Shows a modal dialog with a statement label above a text box, both laid out from the form's
 * resources next to the OK and Cancel buttons inherited from Dialog. Callers set the caption and
 * statement through the three-argument constructor, show the dialog, and then read the entered
 * text through Value, which reads and writes the text box directly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Redline.Dialogs
{
	public class DialogMultilineInputBox : Dialog
	{
		private IContainer components;

		private TextBox textBoxInput;

		protected Label labelStatement;

		public string Statement
		{
			get
			{
				return this.labelStatement.Text;
			}
			set
			{
				this.labelStatement.Text = value;
			}
		}

		public string Value
		{
			get
			{
				return this.textBoxInput.Text;
			}
			set
			{
				this.textBoxInput.Text = value;
			}
		}

		public DialogMultilineInputBox()
		{
			this.InitializeComponent();
		}

		public DialogMultilineInputBox(Redline pRedline, string pCaption, string pStatement)
		{
			this.InitializeComponent();
			this.SetRedline(pRedline);
			this.Text = pCaption;
			this.Statement = pStatement;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogMultilineInputBox));
			this.textBoxInput = new TextBox();
			this.labelStatement = new Label();
			base.SuspendLayout();
			this.buttonOK.AccessibleDescription = null;
			this.buttonOK.AccessibleName = null;
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackgroundImage = null;
			this.buttonOK.Font = null;
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.Font = null;
			this.textBoxInput.AccessibleDescription = null;
			this.textBoxInput.AccessibleName = null;
			componentResourceManager.ApplyResources(this.textBoxInput, "textBoxInput");
			this.textBoxInput.BackgroundImage = null;
			this.textBoxInput.Font = null;
			this.textBoxInput.Name = "textBoxInput";
			this.labelStatement.AccessibleDescription = null;
			this.labelStatement.AccessibleName = null;
			componentResourceManager.ApplyResources(this.labelStatement, "labelStatement");
			this.labelStatement.Font = null;
			this.labelStatement.Name = "labelStatement";
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			componentResourceManager.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			base.Controls.Add(this.labelStatement);
			base.Controls.Add(this.textBoxInput);
			this.Font = null;
			this.Icon = null;
			base.Name = "DialogMultilineInputBox";
			base.Load += new EventHandler(this.DialogMultilineInputBox_Load);
			base.Controls.SetChildIndex(this.textBoxInput, 0);
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			base.Controls.SetChildIndex(this.labelStatement, 0);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void DialogMultilineInputBox_Load(object sender, EventArgs e)
		{
		}
	}
}
