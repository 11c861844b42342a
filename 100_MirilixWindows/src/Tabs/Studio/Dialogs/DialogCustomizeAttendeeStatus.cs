using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Keeps the custom attendee statuses: the typed status is added to the stored list and becomes
    /// AttendeeStatus; a selected custom status can be removed. The three default statuses are not
    /// listed (the store never holds them).
    /// </summary>
    public class DialogCustomizeAttendeeStatus : Dialog
    {
        private Label labelStatus;
        private TextBox textBoxStatus;
        private ListBox listBoxStatuses;
        private Button buttonRemove;

        public DialogCustomizeAttendeeStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read after OK: the status the user chose.
        /// </summary>
        public string AttendeeStatus
        {
            get { return textBoxStatus.Text; }
        }

        /// <summary>
        /// Call before showing: lists the stored custom statuses.
        /// </summary>
        public void Initialize()
        {
            listBoxStatuses.Items.Clear();
            foreach (string status in SessionAttendee.SessionStatusesCache(false, false))
            {
                if (!string.IsNullOrEmpty(status))
                    listBoxStatuses.Items.Add(status);
            }
        }

        private void listBoxStatuses_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxStatuses.SelectedItem != null)
                textBoxStatus.Text = listBoxStatuses.SelectedItem.ToString();
            buttonRemove.Enabled = listBoxStatuses.SelectedItem != null;
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            if (listBoxStatuses.SelectedItem == null)
                return;

            if (SessionAttendee.RemoveStatusMessage(listBoxStatuses.SelectedItem.ToString()))
                Initialize();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxStatus.Text))
                SessionAttendee.UpdateSessionStatusCache(textBoxStatus.Text);
        }

        private void InitializeComponent()
        {
            labelStatus = new Label();
            textBoxStatus = new TextBox();
            listBoxStatuses = new ListBox();
            buttonRemove = new Button();
            SuspendLayout();

            labelStatus.AutoSize = true;
            labelStatus.Location = new Point(12, 15);
            labelStatus.Name = "labelStatus";
            labelStatus.Text = Properties.Resources.StrStatus;

            textBoxStatus.Location = new Point(12, 36);
            textBoxStatus.Name = "textBoxStatus";
            textBoxStatus.Size = new Size(219, 20);

            listBoxStatuses.Location = new Point(12, 64);
            listBoxStatuses.Name = "listBoxStatuses";
            listBoxStatuses.Size = new Size(219, 121);
            listBoxStatuses.SelectedIndexChanged += listBoxStatuses_SelectedIndexChanged;

            buttonRemove.Enabled = false;
            buttonRemove.Location = new Point(237, 64);
            buttonRemove.Name = "buttonRemove";
            buttonRemove.Size = new Size(75, 23);
            buttonRemove.Text = Properties.Resources.StrRemove;
            buttonRemove.Click += buttonRemove_Click;

            buttonOK.Location = new Point(156, 195);
            buttonOK.Click += buttonOK_Click;
            buttonCancel.Location = new Point(237, 195);

            ClientSize = new Size(324, 230);
            Controls.Add(labelStatus);
            Controls.Add(textBoxStatus);
            Controls.Add(listBoxStatuses);
            Controls.Add(buttonRemove);
            Name = "DialogCustomizeAttendeeStatus";
            Text = Properties.Resources.StrManageStatus;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
