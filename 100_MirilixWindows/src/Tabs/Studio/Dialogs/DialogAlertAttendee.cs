using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Lets an attendee pick the attendees and groups to alert to markups. OK sends the alert
    /// through the view model's SendAlertCommand to everyone selected.
    /// </summary>
    public class DialogAlertAttendee : Dialog
    {
        private Label labelMessage;
        private ListView listViewRecipients;
        private ColumnHeader columnName;
        private ColumnHeader columnType;

        private readonly AlertAttendeeOrGroupViewModel m_oViewModel;

        /// <summary>
        /// Over the attendees and groups of the Studio tab's view model.
        /// </summary>
        public DialogAlertAttendee() : this(new AlertAttendeeOrGroupViewModel(StudioManager.Instance.StudioViewModel))
        {
        }

        public DialogAlertAttendee(AlertAttendeeOrGroupViewModel pViewModel)
        {
            InitializeComponent();
            m_oViewModel = pViewModel;
            FillRecipients();
            buttonOK.Enabled = false;
            // The view model loads its attendees and groups after it is built, so the list is
            // filled again when either arrives.
            m_oViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        /// <summary>
        /// Shows the dialog over the view model and, on OK, alerts the selected attendees and groups
        /// to the markups of pSelectedMarkUpAndPendingGuids (the alert DTOs, then their pending guids).
        /// </summary>
        public static async void SendAlert(AlertAttendeeOrGroupViewModel pViewModel, object pSelectedMarkUpAndPendingGuids)
        {
            using (DialogAlertAttendee dialog = new DialogAlertAttendee(pViewModel))
            {
                if (dialog.ShowDialog(Redline.Core.ParentControl) != DialogResult.OK)
                    return;
            }
            await pViewModel.SendAlertCommand.ExecuteAsync(pSelectedMarkUpAndPendingGuids, true);
        }

        private void FillRecipients()
        {
            listViewRecipients.BeginUpdate();
            listViewRecipients.Items.Clear();
            foreach (StudioSessionAttendee attendee in m_oViewModel.Attendees)
            {
                ListViewItem item = new ListViewItem(new[] { attendee.Name, Resources.StrAttendee });
                item.Tag = attendee;
                listViewRecipients.Items.Add(item);
            }
            foreach (StudioGroup group in m_oViewModel.Groups)
            {
                ListViewItem item = new ListViewItem(new[] { group.Name, Resources.StrGroup });
                item.Tag = group;
                listViewRecipients.Items.Add(item);
            }
            listViewRecipients.EndUpdate();
            UpdateSelection();
        }

        private void UpdateSelection()
        {
            m_oViewModel.SelectedItems = listViewRecipients.SelectedItems.Cast<ListViewItem>().Select(item => item.Tag).ToList();
            buttonOK.Enabled = m_oViewModel.SendAlertCommandCanExecute(null);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(AlertAttendeeOrGroupViewModel.Attendees) && e.PropertyName != nameof(AlertAttendeeOrGroupViewModel.Groups))
                return;
            if (InvokeRequired)
                BeginInvoke(new Action(FillRecipients));
            else
                FillRecipients();
        }

        private void listViewRecipients_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSelection();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_oViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            labelMessage = new Label();
            listViewRecipients = new ListView();
            columnName = new ColumnHeader();
            columnType = new ColumnHeader();
            SuspendLayout();
            labelMessage.AutoSize = true;
            labelMessage.Location = new Point(12, 12);
            labelMessage.Name = "labelMessage";
            labelMessage.Text = Resources.StrAlertAttendee;
            columnName.Text = Resources.StrName;
            columnName.Width = 220;
            columnType.Text = string.Empty;
            columnType.Width = 100;
            listViewRecipients.Columns.AddRange(new[] { columnName, columnType });
            listViewRecipients.FullRowSelect = true;
            listViewRecipients.HideSelection = false;
            listViewRecipients.Location = new Point(12, 32);
            listViewRecipients.Name = "listViewRecipients";
            listViewRecipients.Size = new Size(340, 180);
            listViewRecipients.View = System.Windows.Forms.View.Details;
            listViewRecipients.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewRecipients.SelectedIndexChanged += new EventHandler(listViewRecipients_SelectedIndexChanged);
            buttonOK.Location = new Point(196, 225);
            buttonCancel.Location = new Point(277, 225);
            ClientSize = new Size(364, 260);
            Controls.Add(labelMessage);
            Controls.Add(listViewRecipients);
            Name = "DialogAlertAttendee";
            Text = Resources.StrAlertAttendee;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
