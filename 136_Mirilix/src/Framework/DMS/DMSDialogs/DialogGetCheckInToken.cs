using System;
using System.Resources;
using System.Windows.Forms;
using Mirilix.Properties;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    /// <summary>
    /// Pops up a dialog box to ask the user what their comments are.
    /// </summary>
    public partial class DialogGetCheckInToken : Form
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        public DialogGetCheckInToken(int pFileCount)
        {
            // The file-count label is filled only after the designer layout exists.
            InitializeComponent();

            // The resource string must take the count as its {0} placeholder.
            labelFileCount.Text = string.Format(Resources.StrXFilesWillBeCheckedOutBatch, pFileCount);
        }

        /// <summary>
        /// Allows the caller to overrite the strings.
        /// </summary>
        public void SetMessage(string pTitle, string pMessage)
        {
            this.Text = pTitle;
            labelFileCount.Text = pMessage;
        }

        /// <summary>
        /// Setting DialogResult closes a modal dialog. The chosen mode is stored first so GetToken
        /// can read it afterwards.
        /// </summary>
        void buttonCheckIn_Click(object sender, EventArgs e)
        {
            CheckInMode = CheckInMode.CheckIn;
            this.DialogResult = DialogResult.OK;
        }

        void buttonUpdateServerCopy_Click(object sender, EventArgs e)
        {
            CheckInMode = CheckInMode.UpdateServerCopy;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Gets the token that was created by this operation
        /// </summary>
        public DMSCheckInToken GetToken()
        {
            // After Cancel, CheckInMode is still its default value, so callers should check
            // DialogResult before using the token.
            return new DMSCheckInToken(Comment, CheckInMode);
        }

        public CheckInMode CheckInMode { get; private set; }
        public string Comment => textBox1.Text;
    }
}
