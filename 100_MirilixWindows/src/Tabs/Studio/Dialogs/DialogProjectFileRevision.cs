using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// The version history of a project file: its revisions as the model lists them (newest
    /// first, a pending local change at the head), the latest in bold and those whose content is
    /// not available in gray. Open opens the selected revision; Restore makes it the file's content
    /// again, offered only for a restorable revision while the file has no pending change. Both
    /// list the revisions again when done.
    /// </summary>
    public class DialogProjectFileRevision : Dialog
    {
        private readonly IProjectFileRevisionModel m_oModel;
        private ListView listViewRevisions;
        private Button buttonOpen;
        private Button buttonRestore;
        private Font m_oBoldFont;

        public DialogProjectFileRevision(IProjectFileRevisionModel pModel)
        {
            m_oModel = pModel;
            InitializeComponent();
            pModel.RevisionRefreshEvent += Model_RevisionRefresh;
            Load += (sender, e) => m_oModel.UpdateRevisions();
            UpdateButtons();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_oModel.RevisionRefreshEvent -= Model_RevisionRefresh;
                m_oBoldFont?.Dispose();
            }
            base.Dispose(disposing);
        }

        private IProjectFileRevision SelectedRevision => listViewRevisions.SelectedItems.Count == 1 ? (IProjectFileRevision)listViewRevisions.SelectedItems[0].Tag : null;

        private void Model_RevisionRefresh(object sender, RevisionRefreshEventArgs e)
        {
            listViewRevisions.BeginUpdate();
            listViewRevisions.Items.Clear();
            foreach (IProjectFileRevision revision in e.ProjectItemRevisions ?? Enumerable.Empty<IProjectFileRevision>())
            {
                listViewRevisions.Items.Add(CreateFrom(revision));
            }
            listViewRevisions.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            listViewRevisions.EndUpdate();
            UpdateButtons();
        }

        private ListViewItem CreateFrom(IProjectFileRevision pRevision)
        {
            var item = new ListViewItem(pRevision.RevisionNumber.ToString()) { Tag = pRevision };
            item.SubItems.Add(pRevision.Timestamp.ToLocalTime().ToString());
            item.SubItems.Add(string.IsNullOrEmpty(pRevision.UserName) ? pRevision.UserEmail : pRevision.UserName);
            item.SubItems.Add(pRevision.Comment ?? string.Empty);
            if (pRevision.IsLatestRevision)
            {
                if (m_oBoldFont == null)
                {
                    m_oBoldFont = new Font(listViewRevisions.Font, FontStyle.Bold);
                }
                item.Font = m_oBoldFont;
            }
            if (!pRevision.RevisionAvailable)
            {
                item.ForeColor = SystemColors.GrayText;
            }
            return item;
        }

        private void UpdateButtons()
        {
            IProjectFileRevision revision = SelectedRevision;
            buttonOpen.Enabled = revision != null && revision.RevisionAvailable;
            buttonRestore.Enabled = revision != null && revision.RevisionAvailable && revision.RevisionRestorable
                && !m_oModel.ProjectContext.HasPendingChange(revision);
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            IProjectFileRevision revision = SelectedRevision;
            if (revision != null)
            {
                m_oModel.OpenRevision(revision);
            }
        }

        private void buttonRestore_Click(object sender, EventArgs e)
        {
            IProjectFileRevision revision = SelectedRevision;
            if (revision != null)
            {
                m_oModel.RestoreRevision(revision);
            }
        }

        private void InitializeComponent()
        {
            listViewRevisions = new ListView();
            buttonOpen = new Button();
            buttonRestore = new Button();
            SuspendLayout();
            ClientSize = new Size(560, 360);
            listViewRevisions.Location = new Point(12, 12);
            listViewRevisions.Name = "listViewRevisions";
            listViewRevisions.Size = new Size(ClientSize.Width - 24, 300);
            listViewRevisions.View = System.Windows.Forms.View.Details;
            listViewRevisions.FullRowSelect = true;
            listViewRevisions.MultiSelect = false;
            listViewRevisions.HideSelection = false;
            listViewRevisions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewRevisions.Columns.Add(CoreLoc.Translated.StrRevision);
            listViewRevisions.Columns.Add(CoreLoc.Translated.StrDate);
            listViewRevisions.Columns.Add(CoreLoc.Translated.StrUser);
            listViewRevisions.Columns.Add(CoreLoc.Translated.StrComment);
            listViewRevisions.SelectedIndexChanged += (sender, e) => UpdateButtons();
            buttonOpen.Location = new Point(12, 324);
            buttonOpen.Name = "buttonOpen";
            buttonOpen.Text = CoreLoc.Translated.StrOpen;
            buttonOpen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonOpen.Click += new EventHandler(buttonOpen_Click);
            buttonRestore.Location = new Point(buttonOpen.Right + 8, 324);
            buttonRestore.Name = "buttonRestore";
            buttonRestore.Text = CoreLoc.Translated.StrRestore;
            buttonRestore.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonRestore.Click += new EventHandler(buttonRestore_Click);
            buttonOK.Visible = false;
            buttonCancel.Location = new Point(ClientSize.Width - 12 - buttonCancel.Width, 324);
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Text = CoreLoc.Translated.StrClose;
            Controls.Add(listViewRevisions);
            Controls.Add(buttonOpen);
            Controls.Add(buttonRestore);
            Name = "DialogProjectFileRevision";
            Text = CoreLoc.Translated.StrVersionHistory;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
