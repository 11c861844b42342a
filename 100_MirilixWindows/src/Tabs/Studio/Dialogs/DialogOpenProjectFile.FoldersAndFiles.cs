using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Picks project files to open: the folders of the project of the initial folder as a tree,
    /// opened at that folder, and the files of the chosen folder that the filter lets through (PDF,
    /// images, page sets and PDF, one custom extension, or all). OK needs a file; with MultiSelect
    /// several can be picked. The check box says whether they are checked out as they open.
    /// </summary>
    public class DialogOpenProjectFile : Dialog, IDialogOpenProjectFile
    {
        private static readonly string[] ImageExtensions = { ".png", ".tif", ".tiff", ".jpg", ".jpeg", ".jpe", ".jfif", ".gif", ".bmp" };

        private readonly string m_sCustomExtension;
        private TreeView treeViewFolders;
        private ListView listViewFiles;
        private CheckBox checkBoxCheckOut;

        public DialogOpenProjectFile(IProjectFolderNode pInitialFolder, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, string pCustomExtension, bool pCheckoutOnOpen, IShowMessage pMessageManager)
        {
            MultiSelect = pMultiSelect;
            DMSFileFilter = pDMSFileFilter;
            m_sCustomExtension = pCustomExtension ?? string.Empty;
            InitializeComponent();
            checkBoxCheckOut.Checked = pCheckoutOnOpen;
            if (pInitialFolder != null)
            {
                AddFolders(pInitialFolder);
            }
            UpdateOK();
        }

        public DialogOpenProjectFile(bool pMultiSelect, DMSFileFilterType pDMSFileFilter, string pCustomExtension, bool pCheckoutOnOpen, IShowMessage pMessageManager)
            : this(null, pMultiSelect, pDMSFileFilter, pCustomExtension, pCheckoutOnOpen, pMessageManager)
        {
        }

        public List<IProjectFileNode> SelectedFiles => listViewFiles.SelectedItems.Cast<ListViewItem>().Select(item => (IProjectFileNode)item.Tag).ToList();

        public bool CheckOutOnOpen => checkBoxCheckOut.Checked;

        public bool MultiSelect { get; }

        public DMSFileFilterType DMSFileFilter { get; }

        /// <summary>
        /// Shows the project from its root folder down to the initial folder, which is selected.
        /// </summary>
        private void AddFolders(IProjectFolderNode pInitialFolder)
        {
            IProjectFolderNode root = pInitialFolder;
            while (root.Parent is IProjectFolderNode parent)
            {
                root = parent;
            }
            TreeNode rootNode = CreateNode(root);
            treeViewFolders.Nodes.Add(rootNode);
            treeViewFolders.SelectedNode = FindNode(rootNode, pInitialFolder) ?? rootNode;
            treeViewFolders.SelectedNode.EnsureVisible();
            ListFiles((IProjectFolderNode)treeViewFolders.SelectedNode.Tag);
        }

        private static TreeNode CreateNode(IProjectFolderNode pFolder)
        {
            TreeNode node = new TreeNode(pFolder.Label) { Tag = pFolder };
            foreach (IProjectFolderNode child in pFolder.ChildFolders ?? new List<IProjectFolderNode>())
            {
                node.Nodes.Add(CreateNode(child));
            }
            return node;
        }

        private static TreeNode FindNode(TreeNode pNode, IProjectFolderNode pFolder)
        {
            if (pNode.Tag == pFolder)
                return pNode;
            foreach (TreeNode child in pNode.Nodes)
            {
                TreeNode found = FindNode(child, pFolder);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// A folder whose contents were not read yet is expanded through its project first; its
        /// sub folders then join the tree.
        /// </summary>
        private void LoadFolder(TreeNode pNode)
        {
            var folder = (IProjectFolderNode)pNode.Tag;
            if (folder.HasDummyChild && folder.ViewModel != null)
            {
                folder.ViewModel.ExpandFolderAndUpdateUI(folder, true);
                pNode.Nodes.Clear();
                foreach (IProjectFolderNode child in folder.ChildFolders ?? new List<IProjectFolderNode>())
                {
                    pNode.Nodes.Add(CreateNode(child));
                }
            }
            ListFiles(folder);
        }

        private void ListFiles(IProjectFolderNode pFolder)
        {
            listViewFiles.BeginUpdate();
            listViewFiles.Items.Clear();
            foreach (IProjectFileNode file in (pFolder.ChildFiles ?? new List<IProjectFileNode>()).Where(file => PassesFilter(file.Label)))
            {
                listViewFiles.Items.Add(new ListViewItem(file.Label) { Tag = file });
            }
            listViewFiles.EndUpdate();
            UpdateOK();
        }

        private bool PassesFilter(string pName)
        {
            string extension = Path.GetExtension(pName ?? string.Empty);
            switch (DMSFileFilter)
            {
                case DMSFileFilterType.PDF:
                    return string.Equals(extension, ".pdf", StringComparison.OrdinalIgnoreCase);
                case DMSFileFilterType.Image:
                    return ImageExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
                case DMSFileFilterType.SOLDAZA:
                    return string.Equals(extension, ".bex", StringComparison.OrdinalIgnoreCase) || string.Equals(extension, ".pdf", StringComparison.OrdinalIgnoreCase);
                case DMSFileFilterType.Custom:
                    return m_sCustomExtension.Length == 0 || string.Equals(extension, "." + m_sCustomExtension.TrimStart('*', '.'), StringComparison.OrdinalIgnoreCase);
                default:
                    return true;
            }
        }

        private void UpdateOK()
        {
            buttonOK.Enabled = listViewFiles.SelectedItems.Count > 0;
        }

        private void InitializeComponent()
        {
            treeViewFolders = new TreeView();
            listViewFiles = new ListView();
            checkBoxCheckOut = new CheckBox();
            SuspendLayout();
            ClientSize = new Size(560, 380);
            treeViewFolders.Location = new Point(12, 12);
            treeViewFolders.Name = "treeViewFolders";
            treeViewFolders.Size = new Size(200, 300);
            treeViewFolders.HideSelection = false;
            treeViewFolders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            treeViewFolders.AfterSelect += (sender, e) => LoadFolder(e.Node);
            listViewFiles.Location = new Point(220, 12);
            listViewFiles.Name = "listViewFiles";
            listViewFiles.Size = new Size(ClientSize.Width - 232, 300);
            listViewFiles.View = System.Windows.Forms.View.List;
            listViewFiles.MultiSelect = MultiSelect;
            listViewFiles.HideSelection = false;
            listViewFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewFiles.SelectedIndexChanged += (sender, e) => UpdateOK();
            listViewFiles.ItemActivate += (sender, e) => buttonOK.PerformClick();
            checkBoxCheckOut.AutoSize = true;
            checkBoxCheckOut.Location = new Point(12, 326);
            checkBoxCheckOut.Name = "checkBoxCheckOut";
            checkBoxCheckOut.Text = CoreLoc.Translated.StrCheckOutOpen;
            checkBoxCheckOut.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonCancel.Location = new Point(ClientSize.Width - 12 - buttonCancel.Width, 344);
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(buttonCancel.Left - 8 - buttonOK.Width, 344);
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(treeViewFolders);
            Controls.Add(listViewFiles);
            Controls.Add(checkBoxCheckOut);
            Name = "DialogOpenProjectFile";
            Text = CoreLoc.Translated.StrOpenProjectFile;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
