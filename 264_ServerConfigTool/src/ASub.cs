using System;
using System.Windows.Forms;

namespace Server_Config_Tool
{
	/// <summary>
	/// The base of the configuration tool's sub-dialogs: OK and Cancel in the bottom right corner,
	/// anchored there, so a dialog that sets a smaller client size keeps them in its corner (as it
	/// keeps its own bottom-anchored entries). OK runs buttonOK_Click, which a dialog overrides to
	/// check its entries; setting DialogResult to None there keeps the dialog open.
	/// </summary>
	public class ASub : Form
	{
		protected Button buttonOK;
		protected Button buttonCancel;

		public ASub()
		{
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(250, 362);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 21;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(333, 362);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 22;
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(418, 395);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		protected virtual void buttonOK_Click(object sender, EventArgs e)
		{
		}
	}
}
