namespace WindowSelector {

	using System.Windows.Forms;

	/// <summary>
	/// A small modal editor for one line of text: shows the message above the current value and,
	/// on OK, gives back what was typed.
	/// </summary>
	public static class StringEditMessageBox {

		public static DialogResult ShowMessageBox(IWin32Window owner, string title, string message, ref string value) {
			using (Form form = new Form()) {
				Label label = new Label();
				label.Text = message;
				label.SetBounds(12, 9, 360, 32);
				TextBox textBox = new TextBox();
				textBox.Text = value;
				textBox.SetBounds(12, 44, 360, 20);
				Button buttonOK = new Button();
				buttonOK.Text = "OK";
				buttonOK.DialogResult = DialogResult.OK;
				buttonOK.SetBounds(216, 74, 75, 23);
				Button buttonCancel = new Button();
				buttonCancel.Text = "Cancel";
				buttonCancel.DialogResult = DialogResult.Cancel;
				buttonCancel.SetBounds(297, 74, 75, 23);
				form.Text = title;
				form.ClientSize = new System.Drawing.Size(384, 108);
				form.Controls.AddRange(new Control[] { label, textBox, buttonOK, buttonCancel });
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MaximizeBox = false;
				form.MinimizeBox = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.AcceptButton = buttonOK;
				form.CancelButton = buttonCancel;
				DialogResult result = form.ShowDialog(owner);
				if (result == DialogResult.OK) {
					value = textBox.Text;
				}
				return result;
			}
		}
	}
}
