using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Waits for the session host to let this user in. BeginWait starts listening for the host's
    /// answer and EndWait stops; ShowDialog shows the wait for SessionID and closes with OK once the
    /// answer for that session comes, or with Cancel when the user gives up (Access stays 0).
    /// </summary>
    public class DialogPendingWait : Dialog
    {
        private Label labelMessage;
        private bool _waiting;
        private string _answeredSessionID;
        private int _answeredAccess;

        public DialogPendingWait()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The session whose host is asked.
        /// </summary>
        public string SessionID { get; set; }

        /// <summary>
        /// The host's answer (the attendee access value), 0 while none has come.
        /// </summary>
        public int Access { get; private set; }

        public void BeginWait()
        {
            if (_waiting)
                return;

            _answeredSessionID = null;
            _answeredAccess = 0;
            StudioManager.Client.OnAttendeeAccessChanged += OnAttendeeAccessChanged;
            _waiting = true;
        }

        public void EndWait()
        {
            if (!_waiting)
                return;

            StudioManager.Client.OnAttendeeAccessChanged -= OnAttendeeAccessChanged;
            _waiting = false;
        }

        /// <summary>
        /// An answer that came before the dialog was shown closes it at once.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            Access = 0;
            if (_answeredSessionID != null && _answeredSessionID == SessionID)
                Answer(_answeredAccess);
        }

        private void OnAttendeeAccessChanged(string pSessionID, int pAccess)
        {
            _answeredSessionID = pSessionID;
            _answeredAccess = pAccess;

            if (Visible && pSessionID == SessionID)
                Answer(pAccess);
        }

        private void Answer(int pAccess)
        {
            Access = pAccess;
            _answeredSessionID = null;
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                EndWait();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            labelMessage = new Label();
            SuspendLayout();

            labelMessage.Location = new Point(12, 12);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new Size(300, 50);
            labelMessage.Text = Properties.Resources.StrYouNeedPermissionFromTheHostToJoinThisSession;

            buttonOK.Visible = false;
            buttonCancel.Location = new Point(237, 70);

            ClientSize = new Size(324, 105);
            Controls.Add(labelMessage);
            Name = "DialogPendingWait";
            ResumeLayout(false);
        }
    }
}
