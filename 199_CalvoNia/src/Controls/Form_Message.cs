using System.Windows.Forms;

namespace CalvoNia.Controls
{
    /// <summary>
    /// The add-in's message box: one line of text and an OK button that closes it.
    /// </summary>
    public class Form_Message : Form
    {
        private Label messageLabel;
        private Button okButton;

        public Form_Message()
        {
            this.messageLabel = new Label();
            this.okButton = new Button();

            this.messageLabel.Dock = DockStyle.Fill;
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            this.okButton.Text = "OK";
            this.okButton.Dock = DockStyle.Bottom;
            this.okButton.DialogResult = DialogResult.OK;

            this.Text = "CalvoNia";
            this.ClientSize = new System.Drawing.Size(400, 120);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.AcceptButton = this.okButton;
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.okButton);
        }

        public void SetMessasge(string message)
        {
            this.messageLabel.Text = message;
        }
    }
}
