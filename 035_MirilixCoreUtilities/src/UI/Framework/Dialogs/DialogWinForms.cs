// The base of the programs' WinForms dialogs: a fixed dialog frame with an OK and a Cancel button at
// the bottom right, which the derived dialog lays out (from its resources) and wires up.
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Framework
{
    public class DialogWinForms : Form
    {
        public enum DialogBoxImageEnu
        {
            eImageNone,
            eImageWarning,
            QUESTION,
            Secured,
            validationFailed
        }

        protected Button buttonOK;
        protected Button buttonCancel;

        public DialogWinForms()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            AnchorStyles eAnchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK = new Button
            {
                Name = "buttonOK", Text = "OK", Size = new Size(75, 24), Anchor = eAnchor,
                Location = new Point(ClientSize.Width - 174, ClientSize.Height - 36)
            };
            buttonCancel = new Button
            {
                Name = "buttonCancel", Text = "Cancel", Size = new Size(75, 24), Anchor = eAnchor,
                Location = new Point(ClientSize.Width - 87, ClientSize.Height - 36)
            };
            Controls.AddRange(new Control[] { buttonOK, buttonCancel });
        }
    }
}
