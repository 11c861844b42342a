using System.Diagnostics;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.Windows
{
    /// <summary>
    /// Base of the add-in's dialogs shown inside Navisworks: a modal form that the host's main
    /// window owns, so it stays in front of the host and is centred on it.
    /// </summary>
    public class NavisworksAddinDialog : Form
    {
        protected Button buttonOK;
        protected Button buttonCancel;

        /// <summary>
        /// OK and Cancel close the dialog with their DialogResult; Enter and Esc press them.
        /// </summary>
        public NavisworksAddinDialog()
        {
            this.buttonOK = new Button();
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonCancel = new Button();
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Shows the dialog owned by the host's main window (or with no owner when the host has none).
        /// </summary>
        public new DialogResult ShowDialog()
        {
            System.IntPtr hWnd = Process.GetCurrentProcess().MainWindowHandle;
            if (hWnd == System.IntPtr.Zero)
            {
                return base.ShowDialog();
            }

            return base.ShowDialog(new Mirilix.Core.Utilities.WinWrapper(hWnd));
        }
    }
}
