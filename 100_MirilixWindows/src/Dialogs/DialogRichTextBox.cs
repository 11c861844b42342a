using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs
{
	/// <summary>
	/// Shows a report under a title in a read-only text box filling the dialog; the text is taken
	/// as RTF when pRtf is set, as plain text otherwise.
	/// </summary>
	public class DialogRichTextBox : Form
	{
		private RichTextBox richTextBox;

		public DialogRichTextBox(string pTitle, string pText, bool pRtf)
		{
			richTextBox = new RichTextBox();
			richTextBox.Name = "richTextBox";
			richTextBox.Dock = DockStyle.Fill;
			richTextBox.ReadOnly = true;

			if (pRtf)
			{
				richTextBox.Rtf = pText;
			}
			else
			{
				richTextBox.Text = pText;
			}

			Controls.Add(richTextBox);
			Text = pTitle;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
		}
	}
}
