using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Picks a project folder through the selection model: the model lists either the projects of
    /// the server or the sub folders of its current folder, opening an entry goes into it and Up
    /// goes back to the parent folder or to the projects. OK takes the current folder, or the sub
    /// folders selected in it (several only when the model allows it), and is offered only while
    /// a folder is listed.
    /// </summary>
    public class DialogSelectProjectFolder : Dialog, IDialog
    {
        private readonly ISelectProjectFolderModel m_oModel;
        private bool m_bFolderListing;
        private Label labelLocation;
        private ListView listViewItems;
        private Button buttonUp;

        public DialogSelectProjectFolder(ISelectProjectFolderModel pModel, IShowMessage pMessageManager)
        {
            m_oModel = pModel;
            InitializeComponent();
            listViewItems.MultiSelect = pModel.AllowMultiselect;
            pModel.ProjectListingEvent += Model_ProjectListing;
            pModel.ProjectFolderListingEvent += Model_ProjectFolderListing;
            Load += (sender, e) => m_oModel.Load();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_oModel.ProjectListingEvent -= Model_ProjectListing;
                m_oModel.ProjectFolderListingEvent -= Model_ProjectFolderListing;
            }
            base.Dispose(disposing);
        }

        private void Model_ProjectListing(object sender, ProjectListingEventArgs e)
        {
            m_bFolderListing = false;
            Fill(e.Uri, false, (e.Projects ?? Enumerable.Empty<StudioProjectInfo>()).Select(project => new ListViewItem(project.Name) { Tag = project }));
        }

        private void Model_ProjectFolderListing(object sender, ProjectFolderListingEventArgs e)
        {
            m_bFolderListing = true;
            Fill(e.Uri, e.EnableCollapseToProjectListing, (e.ProjectFolders ?? Enumerable.Empty<IProjectFolderNode>()).Select(folder => new ListViewItem(folder.Label) { Tag = folder }));
        }

        private void Fill(string pLocation, bool pCanGoUp, IEnumerable<ListViewItem> pItems)
        {
            labelLocation.Text = pLocation;
            buttonUp.Enabled = pCanGoUp;
            listViewItems.BeginUpdate();
            listViewItems.Items.Clear();
            listViewItems.Items.AddRange(pItems.ToArray());
            listViewItems.EndUpdate();
            buttonOK.Enabled = m_bFolderListing;
        }

        private void listViewItems_ItemActivate(object sender, EventArgs e)
        {
            if (listViewItems.SelectedItems.Count != 1)
                return;
            object item = listViewItems.SelectedItems[0].Tag;
            if (item is StudioProjectInfo project)
            {
                m_oModel.Expand(project);
            }
            else if (item is IProjectFolderNode folder)
            {
                m_oModel.Expand(folder);
            }
        }

        /// <summary>
        /// The selected sub folders are handed to the model by name: one as it is, several each in
        /// double quotes, none as an empty name (the current folder itself).
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            List<string> names = listViewItems.SelectedItems.Cast<ListViewItem>().Select(item => ((IProjectFolderNode)item.Tag).Label).ToList();
            m_oModel.SpecifiedSubFolderName = names.Count == 1 ? names[0] : string.Join(" ", names.Select(name => "\"" + name + "\""));
        }

        private void InitializeComponent()
        {
            labelLocation = new Label();
            listViewItems = new ListView();
            buttonUp = new Button();
            SuspendLayout();
            ClientSize = new Size(400, 360);
            int width = ClientSize.Width - 24;
            buttonUp.Size = new Size(100, 23);
            buttonUp.Location = new Point(ClientSize.Width - 12 - buttonUp.Width, 10);
            buttonUp.Name = "buttonUp";
            buttonUp.Text = CoreLoc.Translated.StrUpOneLevel;
            buttonUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonUp.Click += (sender, e) => m_oModel.Collapse();
            labelLocation.AutoEllipsis = true;
            labelLocation.Location = new Point(12, 14);
            labelLocation.Name = "labelLocation";
            labelLocation.Size = new Size(buttonUp.Left - 20, 20);
            labelLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            listViewItems.Location = new Point(12, 42);
            listViewItems.Name = "listViewItems";
            listViewItems.Size = new Size(width, 270);
            listViewItems.View = System.Windows.Forms.View.List;
            listViewItems.HideSelection = false;
            listViewItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewItems.ItemActivate += new EventHandler(listViewItems_ItemActivate);
            buttonCancel.Location = new Point(ClientSize.Width - 12 - buttonCancel.Width, 324);
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(buttonCancel.Left - 8 - buttonOK.Width, 324);
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Enabled = false;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            Controls.Add(labelLocation);
            Controls.Add(buttonUp);
            Controls.Add(listViewItems);
            Name = "DialogSelectProjectFolder";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
