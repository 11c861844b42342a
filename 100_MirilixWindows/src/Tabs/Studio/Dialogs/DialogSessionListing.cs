using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Lists a project's sessions; OK (or a double click) picks the selected one as SelectedSession.
    /// </summary>
    public class DialogSessionListing : Dialog
    {
        private ListView listViewSessions;
        private ColumnHeader columnName;
        private ColumnHeader columnID;
        private ColumnHeader columnOwner;

        public DialogSessionListing(List<SessionDTO> pSessions)
        {
            InitializeComponent();

            foreach (SessionDTO session in pSessions)
            {
                var item = new ListViewItem(session.Name) { Tag = session };
                item.SubItems.Add(session.PublicID);
                item.SubItems.Add(session.OwnerEmail);
                listViewSessions.Items.Add(item);
            }

            buttonOK.Enabled = false;
        }

        /// <summary>
        /// Read after OK: the session the user picked.
        /// </summary>
        public SessionDTO SelectedSession
        {
            get
            {
                return listViewSessions.SelectedItems.Count > 0 ? (SessionDTO)listViewSessions.SelectedItems[0].Tag : null;
            }
        }

        private void listViewSessions_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonOK.Enabled = SelectedSession != null;
        }

        private void listViewSessions_DoubleClick(object sender, EventArgs e)
        {
            if (SelectedSession != null)
                DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            listViewSessions = new ListView();
            columnName = new ColumnHeader();
            columnID = new ColumnHeader();
            columnOwner = new ColumnHeader();
            SuspendLayout();

            columnName.Text = Properties.Resources.StrSessionName;
            columnName.Width = 180;
            columnID.Text = Properties.Resources.StrSessionID;
            columnID.Width = 120;
            columnOwner.Text = Properties.Resources.StrSessionOwner;
            columnOwner.Width = 150;

            listViewSessions.Columns.AddRange(new[] { columnName, columnID, columnOwner });
            listViewSessions.FullRowSelect = true;
            listViewSessions.HideSelection = false;
            listViewSessions.Location = new Point(12, 12);
            listViewSessions.MultiSelect = false;
            listViewSessions.Name = "listViewSessions";
            listViewSessions.Size = new Size(460, 220);
            listViewSessions.View = System.Windows.Forms.View.Details;
            listViewSessions.SelectedIndexChanged += listViewSessions_SelectedIndexChanged;
            listViewSessions.DoubleClick += listViewSessions_DoubleClick;

            buttonOK.Location = new Point(316, 242);
            buttonOK.Text = Properties.Resources.StrJoin;
            buttonCancel.Location = new Point(397, 242);

            ClientSize = new Size(484, 277);
            Controls.Add(listViewSessions);
            Name = "DialogSessionListing";
            Text = Properties.Resources.StrSessions;
            ResumeLayout(false);
        }
    }
}
