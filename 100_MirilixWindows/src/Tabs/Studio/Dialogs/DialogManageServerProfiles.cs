/*
 * Lists the server profiles held by the resolved server provider and lets the user add, edit,
 * delete, reorder and sort them. Each action calls the provider first and then rebuilds the whole
 * list through PopulateServerList, which also refreshes oldServers and the button states. Add and
 * edit run DialogEditServerConfig on a separate ServerConfig and hand its values to the provider
 * only after rejecting a blank address or a duplicate one, compared ignoring case.
 */
using static DradeZa.APreferences;
using Mirilix.Studio.Client;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Views.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    public partial class DialogManageServerProfiles : Form
    {
        /// <summary>
        /// The provider's Servers as read at the last rebuild; add and edit check new addresses
        /// against it for duplicates.
        /// </summary>
        private List<ServerConfig> oldServers;

        public DialogManageServerProfiles()
        {
            InitializeComponent();

            PopulateServerList();
        }

        /// <summary>
        /// selectedURL chooses the row to select after rebuilding, matched ignoring case. The
        /// default empty string selects nothing unless a row's address is empty.
        /// </summary>
        private void PopulateServerList(string selectedURL = "")
        {
            this.ServersList.Items.Clear();

            IServersProvider serverProvider = StudioContainer.Instance.ResolveServerProvider();
            this.oldServers = serverProvider.Servers;

            foreach (ServerConfig c in this.oldServers)
            {
                int numPass = 0;

                // Any non-empty password shows exactly eight bullets, so a 3-character and a
                // 20-character password look the same and the length stays hidden.
                if (!string.IsNullOrEmpty(c.ServerPassword))
                {
                    numPass = 8;
                }

                ListViewItem i = new ListViewItem(new string[] { c.ServerURL, c.ServerUserName, new string('●', numPass) });

                if (c.ServerURL.ToLower() == Keg.StudioURL.ToLower())
                {
                    // Sub-item fonts are ignored while UseItemStyleForSubItems is true, so it must
                    // be cleared before the address cell can be bolded.
                    i.UseItemStyleForSubItems = false;
                    i.SubItems[0].Font = new Font(this.Font, FontStyle.Bold);
                }

                this.ServersList.Items.Add(i);

                if (selectedURL.ToLower() == i.Text.ToLower())
                {
                    i.Selected = true;
                }
            }

            this.EnableDisableControls();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // MultiSelect is off in the designer, so this collection holds at most one row.
            System.Windows.Forms.ListView.SelectedListViewItemCollection items = this.ServersList.SelectedItems;

            foreach (ListViewItem i in items)
            {
                // Before the server currently in use is removed, the provider switches to the
                // first other profile in its order. If no other profile exists, it switches to a
                // fixed default address instead.
                if (i.Text.ToLower() == StudioContainer.Instance.ResolveServerProvider().URL.ToLower())
                {
                    IServersProvider serverProvider = StudioContainer.Instance.ResolveServerProvider();

                    ServerConfig oldServer = serverProvider.Servers.FirstOrDefault(f => f.ServerURL.ToLower() != serverProvider.URL.ToLower());

                    if (oldServer != null)
                    {
                        StudioManager.ChangeServers(oldServer.ServerURL);
                    }
                    else
                    {
                        StudioManager.ChangeServers("studio.example");
                    }
                }

                StudioContainer.Instance.ResolveServerProvider().RemoveServer(i.Text);
                // The list is rebuilt with no selection, which disables the delete, move and edit
                // buttons again.
                PopulateServerList();
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            ServerConfig config = new ServerConfig();
            // The dialog fills the new ServerConfig in place; it is passed true here and false
            // when editing.
            using (DialogEditServerConfig d = new DialogEditServerConfig(config, true))
            {
                if (d.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(config.ServerURL))
                {
                    Core.DoErrorMessage(Resources.StrCannotCreateAServerWithoutAnAddress);
                    return;
                }
            }

            // The duplicate check ignores case, so an address differing from an existing one only
            // in letter case is rejected.
            if (this.oldServers.Any(s => s.ServerURL.ToLower() == config.ServerURL.ToLower()))
            {
                Core.DoErrorMessage(Resources.StrAServerWithThatAddressAlreadyExists);
                return;
            }

            // If CreateNewServer throws UriFormatException, the error is reported and the list is
            // left as it was.
            try
            {
                StudioContainer.Instance.ResolveServerProvider().CreateNewServer(config.ServerURL, config.ServerUserName, config.ServerPassword);
                PopulateServerList(config.ServerURL);
            }
            catch (UriFormatException)
            {
                Core.DoErrorMessage(Resources.ErrStrPleaseCheckYourServerNameAndTryAgain);
            }
        }

        private void buttonMoveDown_Click(object sender, EventArgs e)
        {
        }

        private void ServersListSelectionChanged(object sender, EventArgs e)
        {
            this.EnableDisableControls();
        }

        /// <summary>
        /// Move, delete and edit need a selected row. Delete is further blocked when the only
        /// remaining profile is the fixed default address, and when the selection includes the
        /// Keg.StudioURL profile.
        /// </summary>
        private void EnableDisableControls()
        {
            int selectionCount = this.ServersList.SelectedItems.Count;

            this.moveUpButton.Enabled = selectionCount > 0;
            this.moveDownButton.Enabled = selectionCount > 0;
            this.deleteButton.Enabled = selectionCount > 0;
            this.buttonEditProfile.Enabled = selectionCount > 0;

            if (this.ServersList.Items.Count == 1 && this.ServersList.Items[0].Text.ToLower() == "studio.example")
            {
                this.deleteButton.Enabled = false;
            }

            if (this.ServersList.SelectedItems.Cast<ListViewItem>().Any(i => i.Text.ToLower() == Keg.StudioURL.ToLower()))
            {
                this.deleteButton.Enabled = false;
            }

            // When the provider cannot change server addresses, adding and deleting are switched
            // off on top of the checks above.
            bool edittable = StudioContainer.Instance.ResolveServerProvider().SupportsModifyingServerURLs;

            this.buttonAdd.Enabled &= edittable;
            this.deleteButton.Enabled &= edittable;
        }

        private void buttonMoveUp_Click(object sender, EventArgs e)
        {
            // The move buttons are enabled only while a row is selected, so index 0 exists here.
            // Rebuilding with the moved address keeps that row selected in its new position.
            ListViewItem item = this.ServersList.SelectedItems[0];

            StudioContainer.Instance.ResolveServerProvider().MoveServerUp(item.Text);
            PopulateServerList(item.Text);
        }

        private void moveDownButton_Click(object sender, EventArgs e)
        {
            ListViewItem item = this.ServersList.SelectedItems[0];

            StudioContainer.Instance.ResolveServerProvider().MoveServerDown(item.Text);
            PopulateServerList(item.Text);
        }

        private void DialogManageProfiles_Load(object sender, EventArgs e)
        {
            // Positions the buttons beside the list and sizes its columns once the form has
            // loaded.
            FormsUtil.LayoutVerticalButtons(this.ServersList, this.sortButton, this.moveUpButton, this.moveDownButton, this.buttonAdd, this.buttonEditProfile, this.deleteButton);
            FormsUtil.LayoutListViewColumns(this.ServersList);
        }

        private void buttonSort_Click(object sender, EventArgs e)
        {
            // The sort button lives inside groupBox1, so its location is converted from group-box
            // to screen coordinates. The menu then opens at the button's top-right corner.
            this.contextMenuStripSort.Show(groupBox1.PointToScreen(new Point(this.sortButton.Location.X + this.sortButton.Size.Width, this.sortButton.Location.Y)));
        }

        private void serverURLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StudioContainer.Instance.ResolveServerProvider().SortByURL();
            PopulateServerList();
        }

        private void messageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StudioContainer.Instance.ResolveServerProvider().SortByEmail();
            PopulateServerList();
        }

        private void buttonEditProfile_Click(object sender, EventArgs e)
        {
            // SingleOrDefault yields null when nothing is selected, and with MultiSelect off it
            // never sees more than one row.
            ListViewItem item = this.ServersList.SelectedItems.Cast<ListViewItem>().SingleOrDefault();

            if (item != null)
            {
                HandleEditServerProfile(item);
            }
        }

        private void ServersList_DoubleClick(object sender, EventArgs e)
        {
            ListViewItem item = this.ServersList.SelectedItems.Cast<ListViewItem>().SingleOrDefault();

            if (item != null)
            {
                HandleEditServerProfile(item);
            }
        }

        /// <summary>
        /// Edits a copy so that the provider's object stays unchanged until UpdateServer is called.
        /// The copy starts from the active server and is replaced when the selected row holds a
        /// different address.
        /// </summary>
        private void HandleEditServerProfile(ListViewItem selectedItem)
        {
            ServerConfig origActiveServer = StudioContainer.Instance.ResolveServerProvider().Active;
            ServerConfig configServer = CloneServerConfig(origActiveServer);

            if (configServer.ServerURL.ToLower() != selectedItem.SubItems[0].Text.ToLower())
            {
                // Single throws if no profile, or more than one profile, matches the row's address
                // ignoring case.
                configServer = CloneServerConfig(StudioContainer.Instance.ResolveServerProvider().Servers.Single(f => f.ServerURL.ToLower() == selectedItem.SubItems[0].Text.ToLower()));
            }

            // The pre-edit address identifies the record to update, because the dialog may change
            // ServerURL.
            string oldURL = configServer.ServerURL;

            using (DialogEditServerConfig d = new DialogEditServerConfig(configServer, false))
            {
                if (d.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(configServer.ServerURL))
                {
                    Core.DoErrorMessage(Resources.StrCannotCreateAServerWithoutAnAddress);
                    return;
                }
            }

            if (string.IsNullOrWhiteSpace(configServer.ServerUserName))
            {
                // A profile with a blank user name is saved without a password.
                configServer.ServerPassword = "";
            }

            // The duplicate check runs only when the address changed ignoring case. Saving new
            // credentials, or changing only the letter case of the address, is therefore allowed.
            if (oldURL.ToLower() != configServer.ServerURL.ToLower() && this.oldServers.Any(k => k.ServerURL.ToLower() == configServer.ServerURL.ToLower()))
            {
                Core.DoErrorMessage(Resources.StrAServerWithThatAddressAlreadyExists);
                return;
            }

            try
            {
                StudioContainer.Instance.ResolveServerProvider().UpdateServer(oldURL, configServer.ServerURL, configServer.ServerUserName, configServer.ServerPassword, configServer.RequestedAuthMode);

                PopulateServerList(configServer.ServerURL);
            }
            catch (UriFormatException)
            {
                Core.DoErrorMessage(Resources.ErrStrPleaseCheckYourServerNameAndTryAgain);
            }
        }

        /// <summary>
        /// Copies all five settings into a new object, so edits made in the dialog never touch the
        /// provider's instance.
        /// </summary>
        private static ServerConfig CloneServerConfig(ServerConfig pConfig)
        {
            return new ServerConfig()
            {
                RequestedAuthMode = pConfig.RequestedAuthMode,
                ServerEmail = pConfig.ServerEmail,
                ServerPassword = pConfig.ServerPassword,
                ServerURL = pConfig.ServerURL,
                ServerUserName = pConfig.ServerUserName,
            };
        }
    }
}
