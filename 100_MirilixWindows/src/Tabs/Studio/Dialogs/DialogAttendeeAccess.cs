using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using Redline = Mirilix.Framework.Redline;
    using RestrictedUser = Mirilix.Windows.Tabs.Studio.Models.RestrictedUser;

    /// <summary>
    /// Lets the host of a session allow or deny the users who asked to attend it. OK sends the
    /// access of every user whose access was changed.
    /// </summary>
    public class DialogAttendeeAccess : Dialog
    {
        private Label labelMessage;
        private ListView listViewUsers;
        private ColumnHeader columnEmail;
        private ColumnHeader columnAccess;
        private Button buttonAllow;
        private Button buttonDeny;

        private readonly List<RestrictedUser> m_oUsers;
        private readonly Dictionary<RestrictedUser, RestrictedStatusEnum> m_oChanged = new Dictionary<RestrictedUser, RestrictedStatusEnum>();

        public DialogAttendeeAccess(IEnumerable<RestrictedUser> pUsers)
        {
            InitializeComponent();
            m_oUsers = pUsers.ToList();
            foreach (RestrictedUser user in m_oUsers)
            {
                ListViewItem item = new ListViewItem(new[] { user.Name, AccessText(user.Access) });
                item.Tag = user;
                listViewUsers.Items.Add(item);
            }
        }

        /// <summary>
        /// The users whose access was changed, with the access chosen for each.
        /// </summary>
        public IDictionary<RestrictedUser, RestrictedStatusEnum> ChangedAccess
        {
            get { return m_oChanged; }
        }

        /// <summary>
        /// Shows the dialog to the host only when a user waits for an answer.
        /// </summary>
        public static void CheckPending(ISession pSession)
        {
            if (pSession == null || !pSession.HostOfSession)
                return;
            List<RestrictedUser> users = pSession.GetRestrictedUsers().ToList();
            if (users.Any(user => user.Access == RestrictedStatusEnum.Pending))
                ShowAttendeeAccess(users);
        }

        public static void ShowAttendeeAccess(ISession pSession)
        {
            if (pSession == null || !pSession.HostOfSession)
                return;
            ShowAttendeeAccess(pSession.GetRestrictedUsers());
        }

        private static void ShowAttendeeAccess(IEnumerable<RestrictedUser> pUsers)
        {
            using (DialogAttendeeAccess dialog = new DialogAttendeeAccess(pUsers))
            {
                if (dialog.ShowDialog(Redline.Core.ParentControl) != DialogResult.OK)
                    return;
                foreach (KeyValuePair<RestrictedUser, RestrictedStatusEnum> change in dialog.ChangedAccess)
                {
                    StudioManager.Client.UpdateAttendeeAccess(change.Key.Name, (int)change.Value);
                }
            }
        }

        /// <summary>
        /// Gives every selected user the access; choosing a user's current access again is no change.
        /// </summary>
        public void SetSelectedAccess(RestrictedStatusEnum pAccess)
        {
            foreach (ListViewItem item in listViewUsers.SelectedItems)
            {
                RestrictedUser user = (RestrictedUser)item.Tag;
                if (user.Access == pAccess)
                    m_oChanged.Remove(user);
                else
                    m_oChanged[user] = pAccess;
                item.SubItems[1].Text = AccessText(pAccess);
            }
        }

        private static string AccessText(RestrictedStatusEnum pAccess)
        {
            switch (pAccess)
            {
                case RestrictedStatusEnum.Pending:
                    return Resources.StrPending;
                case RestrictedStatusEnum.Allow:
                    return Resources.StrAllow;
                case RestrictedStatusEnum.Deny:
                    return Resources.StrDeny;
                default:
                    return Resources.StrUnknownAccess;
            }
        }

        private void buttonAllow_Click(object sender, EventArgs e)
        {
            SetSelectedAccess(RestrictedStatusEnum.Allow);
        }

        private void buttonDeny_Click(object sender, EventArgs e)
        {
            SetSelectedAccess(RestrictedStatusEnum.Deny);
        }

        private void listViewUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool selected = listViewUsers.SelectedItems.Count > 0;
            buttonAllow.Enabled = selected;
            buttonDeny.Enabled = selected;
        }

        private void InitializeComponent()
        {
            labelMessage = new Label();
            listViewUsers = new ListView();
            columnEmail = new ColumnHeader();
            columnAccess = new ColumnHeader();
            buttonAllow = new Button();
            buttonDeny = new Button();
            SuspendLayout();
            labelMessage.AutoSize = true;
            labelMessage.Location = new Point(12, 12);
            labelMessage.Name = "labelMessage";
            labelMessage.Text = Resources.StrAttendeeAccessMessage;
            columnEmail.Text = Resources.StrEmail;
            columnEmail.Width = 220;
            columnAccess.Text = Resources.StrAttendeeAccess;
            columnAccess.Width = 100;
            listViewUsers.Columns.AddRange(new[] { columnEmail, columnAccess });
            listViewUsers.FullRowSelect = true;
            listViewUsers.HideSelection = false;
            listViewUsers.Location = new Point(12, 32);
            listViewUsers.Name = "listViewUsers";
            listViewUsers.Size = new Size(330, 160);
            listViewUsers.View = System.Windows.Forms.View.Details;
            listViewUsers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewUsers.SelectedIndexChanged += new EventHandler(listViewUsers_SelectedIndexChanged);
            buttonAllow.Location = new Point(350, 32);
            buttonAllow.Name = "buttonAllow";
            buttonAllow.Text = Resources.StrAllow;
            buttonAllow.Enabled = false;
            buttonAllow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonAllow.Click += new EventHandler(buttonAllow_Click);
            buttonDeny.Location = new Point(350, 62);
            buttonDeny.Name = "buttonDeny";
            buttonDeny.Text = Resources.StrDeny;
            buttonDeny.Enabled = false;
            buttonDeny.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonDeny.Click += new EventHandler(buttonDeny_Click);
            ClientSize = new Size(440, 240);
            Controls.Add(labelMessage);
            Controls.Add(listViewUsers);
            Controls.Add(buttonAllow);
            Controls.Add(buttonDeny);
            Name = "DialogAttendeeAccess";
            Text = Resources.StrAttendeeAccess;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
