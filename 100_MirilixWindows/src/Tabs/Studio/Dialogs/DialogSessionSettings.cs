using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Tabs.Studio.Dialogs.Pages;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// The settings dialog of a project: its folder permissions page. OK sends the changed folder
    /// permissions to the server (the view model's SaveSettings) before the dialog closes.
    /// </summary>
    public class DialogSessionSettings : Dialog
    {
        private readonly SessionSettingsViewModel m_oViewModel;
        private PageProjectFolderPermissions m_oFolderPermissionsPage;

        public DialogSessionSettings(SessionSettingsViewModel pViewModel)
        {
            m_oViewModel = pViewModel;
            InitializeComponent();
        }

        private async void buttonOK_Click(object sender, EventArgs e)
        {
            var permissions = m_oViewModel.FolderPermissionViewModel;
            if (permissions.NeedsSave())
            {
                buttonOK.Enabled = false;
                try
                {
                    await permissions.SaveSettings();
                }
                finally
                {
                    buttonOK.Enabled = true;
                }
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            m_oFolderPermissionsPage = new PageProjectFolderPermissions(m_oViewModel, true);
            SuspendLayout();
            ClientSize = new Size(584, 420);
            m_oFolderPermissionsPage.Location = new Point(12, 12);
            m_oFolderPermissionsPage.Size = new Size(ClientSize.Width - 24, 360);
            m_oFolderPermissionsPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            buttonOK.DialogResult = DialogResult.None;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            buttonOK.Location = new Point(ClientSize.Width - 24 - buttonOK.Width - buttonCancel.Width, 384);
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Location = new Point(ClientSize.Width - 12 - buttonCancel.Width, 384);
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(m_oFolderPermissionsPage);
            Name = "DialogSessionSettings";
            Text = CoreLoc.Translated.StrProjectSettings;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
