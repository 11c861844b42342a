// A message window with an OK button, shown by 248's converter program (Program.cs), the core's
// DialogQuestionWinForms and 191's ScriptDocument.
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Framework
{
    public class DialogMessageWinForms : Form
    {
        public enum DialogMessageEnum
        {
            Warning,
            Error
        }

        public DialogMessageWinForms(DialogMessageEnum pType, string pMessage)
        {
            Text = pType == DialogMessageEnum.Error ? "Error" : "Warning";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(380, 120);
            PictureBox oIcon = new PictureBox
            {
                Image = (pType == DialogMessageEnum.Error ? SystemIcons.Error : SystemIcons.Warning).ToBitmap(),
                Location = new Point(12, 12), Size = new Size(32, 32)
            };
            Label oText = new Label { Text = pMessage, Location = new Point(56, 12), Size = new Size(312, 64) };
            Button oOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(293, 86), Size = new Size(75, 24) };
            Controls.AddRange(new Control[] { oIcon, oText, oOK });
            AcceptButton = oOK;
        }
    }
}
