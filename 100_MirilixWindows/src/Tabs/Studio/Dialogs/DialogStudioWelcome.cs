using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// The Studio welcome, shown before the first sign-in; OK accepts it, Cancel stops the setup.
    /// </summary>
    public class DialogStudioWelcome : Dialog
    {
        private Label labelMessage;

        public DialogStudioWelcome()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            labelMessage = new Label();
            SuspendLayout();

            labelMessage.Location = new Point(12, 12);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new Size(360, 120);
            labelMessage.Text = Properties.Resources.StrStudioWelcomeMessage;

            buttonOK.Location = new Point(216, 145);
            buttonCancel.Location = new Point(297, 145);

            ClientSize = new Size(384, 180);
            Controls.Add(labelMessage);
            Name = "DialogStudioWelcome";
            ResumeLayout(false);
        }
    }
}
