using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Asks for the ID of a project or session to join. The caller cleanses the ID and looks it up.
    /// </summary>
    public class DialogJoin : Dialog
    {
        private Label labelID;
        private TextBox textBoxID;

        public DialogJoin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read after the dialog closes: the box text as typed.
        /// </summary>
        public string ID
        {
            get { return textBoxID.Text; }
        }

        private void InitializeComponent()
        {
            labelID = new Label();
            textBoxID = new TextBox();
            SuspendLayout();

            labelID.AutoSize = true;
            labelID.Location = new Point(12, 15);
            labelID.Name = "labelID";
            labelID.Text = Properties.Resources.StrEnterSessionID;

            textBoxID.Location = new Point(12, 36);
            textBoxID.Name = "textBoxID";
            textBoxID.Size = new Size(300, 20);

            buttonOK.Location = new Point(156, 70);
            buttonCancel.Location = new Point(237, 70);

            ClientSize = new Size(324, 105);
            Controls.Add(labelID);
            Controls.Add(textBoxID);
            Name = "DialogJoin";
            Text = Properties.Resources.StrJoin;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
