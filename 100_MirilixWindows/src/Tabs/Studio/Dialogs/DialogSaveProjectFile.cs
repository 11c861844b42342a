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
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Asks where in a project a document is saved: the folders of the project of the initial
    /// folder as a tree, opened at that folder, and the name, shown and returned without its
    /// extension. OK needs a folder and a name; a name a file of the folder already has is taken
    /// only after the user agrees to replace that file, and then Overwrite is true.
    /// </summary>
    public class DialogSaveProjectFile : Dialog, IDialogSaveProjectFile
    {
        private readonly string m_sExtension;
        private IProjectFolderNode m_oFolder;
        private TreeView treeViewFolders;
        private Label labelName;
        private TextBox textBoxName;

        public DialogSaveProjectFile(IProjectFolderNode pInitialFolder, string pFileName, DMSFileFilterType pFilterType, string pCustomExtension, IShowMessage pMessageManager, IWinDMSManager pDMSManager)
        {
            InitializeComponent();
            m_sExtension = pFilterType == DMSFileFilterType.Custom && !string.IsNullOrEmpty(pCustomExtension)
                ? pCustomExtension
                : Path.GetExtension(pFileName ?? string.Empty);
            textBoxName.Text = Path.GetFileNameWithoutExtension(pFileName ?? string.Empty);
            if (pInitialFolder != null)
            {
                AddFolders(pInitialFolder);
            }
            UpdateOK();
        }

        public DialogSaveProjectFile(string pFileName, DMSFileFilterType pFilterType, string pCustomExtension, IShowMessage pMessageManager, IWinDMSManager pDMSManager)
            : this(null, pFileName, pFilterType, pCustomExtension, pMessageManager, pDMSManager)
        {
        }

        public IProjectFolderNode ProjectFolder => m_oFolder;

        public string FileName => textBoxName.Text.Trim();

        public bool Overwrite { get; private set; }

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
            TreeNode initialNode = FindNode(rootNode, pInitialFolder);
            treeViewFolders.SelectedNode = initialNode ?? rootNode;
            treeViewFolders.SelectedNode.EnsureVisible();
            m_oFolder = (IProjectFolderNode)treeViewFolders.SelectedNode.Tag;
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

        private void UpdateOK()
        {
            buttonOK.Enabled = ProjectFolder != null && FileName.Length > 0;
        }

        /// <summary>
        /// The name with the extension the document is saved with, as the folder's files are
        /// named.
        /// </summary>
        private string FullFileName => string.IsNullOrEmpty(Path.GetExtension(FileName)) ? FileName + m_sExtension : FileName;

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string fullName = FullFileName;
            bool exists = (ProjectFolder.ChildFiles ?? new List<IProjectFileNode>()).Any(file => string.Equals(file.Label, fullName, StringComparison.OrdinalIgnoreCase));
            if (exists)
            {
                using (DialogQuestion question = new DialogQuestion())
                {
                    question.SetupQuestion(Text, string.Format(Properties.Resources.StrAreYouSureReplaceFile, fullName), DialogQuestion.DialogQuestionEnum.Yes_No);
                    if (question.ShowDialog(this) != DialogResult.Yes)
                    {
                        DialogResult = DialogResult.None;
                        return;
                    }
                }
            }
            Overwrite = exists;
        }

        private void InitializeComponent()
        {
            treeViewFolders = new TreeView();
            labelName = new Label();
            textBoxName = new TextBox();
            SuspendLayout();
            ClientSize = new Size(360, 360);
            int width = ClientSize.Width - 24;
            treeViewFolders.Location = new Point(12, 12);
            treeViewFolders.Name = "treeViewFolders";
            treeViewFolders.Size = new Size(width, 250);
            treeViewFolders.HideSelection = false;
            treeViewFolders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            treeViewFolders.AfterSelect += (sender, e) =>
            {
                m_oFolder = e.Node.Tag as IProjectFolderNode;
                UpdateOK();
            };
            labelName.AutoSize = true;
            labelName.Location = new Point(12, 272);
            labelName.Name = "labelName";
            labelName.Text = CoreLoc.Translated.StrName;
            labelName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            textBoxName.Location = new Point(12, 292);
            textBoxName.Name = "textBoxName";
            textBoxName.Width = width;
            textBoxName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBoxName.TextChanged += (sender, e) => UpdateOK();
            buttonCancel.Location = new Point(ClientSize.Width - 12 - buttonCancel.Width, 324);
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(buttonCancel.Left - 8 - buttonOK.Width, 324);
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            Controls.Add(treeViewFolders);
            Controls.Add(labelName);
            Controls.Add(textBoxName);
            Name = "DialogSaveProjectFile";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
