using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
    using StudioServerVersions = Mirilix.Utilities.Collaboration.StudioServerVersions;
    using RootPermissionSetting = Mirilix.Studio.Client.RootPermissionSetting;
    using RootSessionPermissionsDTO = Mirilix.Studio.Client.RootSessionPermissionsDTO;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Creates a session with the given name and settings, joins it and adds the given files to it.
    /// A status other than 0 from the client is shown and keeps the dialog open.
    /// </summary>
    public class DialogCreateSession : Dialog
    {
        private Label labelName;
        private TextBox textBoxName;
        private CheckBox checkBoxNotifications;
        private CheckBox checkBoxRestrictAttendees;
        private CheckBox checkBoxSaveAs;
        private CheckBox checkBoxPrint;
        private CheckBox checkBoxMarkup;
        private CheckBox checkBoxAddDocuments;
        private ListBox listBoxFiles;
        private readonly List<string> _files;

        public DialogCreateSession(string pSessionName, bool pNotifications, bool pRestrictAttendees, bool pSaveAs, bool pPrint, bool pMarkup, bool pAddDoc, List<string> pFiles)
        {
            InitializeComponent();

            textBoxName.Text = pSessionName;
            checkBoxNotifications.Checked = pNotifications;
            checkBoxRestrictAttendees.Checked = pRestrictAttendees;
            checkBoxSaveAs.Checked = pSaveAs;
            checkBoxPrint.Checked = pPrint;
            checkBoxMarkup.Checked = pMarkup;
            checkBoxAddDocuments.Checked = pAddDoc;

            _files = pFiles ?? new List<string>();
            foreach (string file in _files)
                listBoxFiles.Items.Add(System.IO.Path.GetFileName(file));
        }

        /// <summary>
        /// The session permissions mask: 0x01 SaveAs, 0x02 Print, 0x04 Markup.
        /// </summary>
        private int Permissions
        {
            get
            {
                int permissions = 0;
                if (checkBoxSaveAs.Checked)
                    permissions |= 0x01;
                if (checkBoxPrint.Checked)
                    permissions |= 0x02;
                if (checkBoxMarkup.Checked)
                    permissions |= 0x04;
                return permissions;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(textBoxName.Text))
            {
                Redline.Core.DoErrorMessage(Properties.Resources.StrEnterNameForSession);
                DialogResult = DialogResult.None;
                return;
            }

            int status = StudioManager.Client.CreateSessionAndJoin(textBoxName.Text, checkBoxRestrictAttendees.Checked, Permissions, checkBoxNotifications.Checked, StudioServerVersions.Version2_0);
            if (status != 0)
            {
                Redline.Core.DoErrorMessage(string.IsNullOrEmpty(StudioManager.Client.LastError) ? CErrorCodes.Lookup(status) : StudioManager.Client.LastError);
                DialogResult = DialogResult.None;
                return;
            }

            ISession session = StudioManager.Client.ActiveSession;

            // Only V1 sessions take the permissions mask at creation; later ones get them here.
            if (session.Version != StudioServerVersions.Version1_0)
            {
                session.UpdateSessionPermissions(new RootSessionPermissionsDTO
                {
                    SaveCopy = Setting(checkBoxSaveAs.Checked),
                    PrintCopy = Setting(checkBoxPrint.Checked),
                    Markup = Setting(checkBoxMarkup.Checked),
                    AddDocuments = Setting(checkBoxAddDocuments.Checked)
                });
            }

            foreach (string file in _files)
            {
                var document = Redline.Core.DMSManager.Open(file, false, true, out var openResult);
                if (document != null)
                    session.SessionDocuments.AddDocument(document);
            }
        }

        private static RootPermissionSetting Setting(bool pAllow)
        {
            return pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
        }

        private void InitializeComponent()
        {
            labelName = new Label();
            textBoxName = new TextBox();
            checkBoxNotifications = new CheckBox();
            checkBoxRestrictAttendees = new CheckBox();
            checkBoxSaveAs = new CheckBox();
            checkBoxPrint = new CheckBox();
            checkBoxMarkup = new CheckBox();
            checkBoxAddDocuments = new CheckBox();
            listBoxFiles = new ListBox();
            SuspendLayout();

            labelName.AutoSize = true;
            labelName.Location = new Point(12, 15);
            labelName.Name = "labelName";
            labelName.Text = Properties.Resources.StrSessionName;

            textBoxName.Location = new Point(12, 36);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new Size(360, 20);

            int y = 66;
            foreach (var checkBox in new[] {
                Tuple.Create(checkBoxNotifications, Properties.Resources.StrNotifications),
                Tuple.Create(checkBoxRestrictAttendees, Properties.Resources.StrRestricted),
                Tuple.Create(checkBoxSaveAs, Properties.Resources.StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments),
                Tuple.Create(checkBoxPrint, Properties.Resources.StrAttendeesCanPrintAllSessionDocuments),
                Tuple.Create(checkBoxMarkup, Properties.Resources.StrAttendeesCanMarkupAllSessionDocuments),
                Tuple.Create(checkBoxAddDocuments, Properties.Resources.StrAttendeesCanUploadDocumentsToASession) })
            {
                checkBox.Item1.AutoSize = true;
                checkBox.Item1.Location = new Point(12, y);
                checkBox.Item1.Text = checkBox.Item2;
                Controls.Add(checkBox.Item1);
                y += 24;
            }

            listBoxFiles.Location = new Point(12, y + 4);
            listBoxFiles.Name = "listBoxFiles";
            listBoxFiles.Size = new Size(360, 82);

            buttonOK.Location = new Point(216, y + 96);
            buttonOK.Click += buttonOK_Click;
            buttonCancel.Location = new Point(297, y + 96);

            ClientSize = new Size(384, y + 131);
            Controls.Add(labelName);
            Controls.Add(textBoxName);
            Controls.Add(listBoxFiles);
            Name = "DialogCreateSession";
            Text = Properties.Resources.StrCreateSession;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
