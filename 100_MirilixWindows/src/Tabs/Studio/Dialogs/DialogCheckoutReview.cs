using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Lists the files under a project folder (its subfolders included) that are checked out, with
    /// who holds each one.
    /// </summary>
    public class DialogCheckoutReview : Dialog
    {
        private ListView listViewFiles;
        private ColumnHeader columnName;
        private ColumnHeader columnPath;
        private ColumnHeader columnOwner;

        public DialogCheckoutReview(IProjectContext pProjectContext, int pFolderID)
        {
            InitializeComponent();

            foreach (IStudioProjectFile file in CheckedOutFiles(pProjectContext, pFolderID))
            {
                var item = new ListViewItem(file.Name);
                item.SubItems.Add(file.Path);
                item.SubItems.Add(file.State == ProjectFileState.InSession ? file.SessionName : file.LockOwner);
                listViewFiles.Items.Add(item);
            }
        }

        private static IEnumerable<IStudioProjectFile> CheckedOutFiles(IProjectContext pProjectContext, int pFolderID)
        {
            var folders = new Stack<int>();
            folders.Push(pFolderID);

            while (folders.Count > 0)
            {
                IStudioProjectFolder folder = pProjectContext.LoadProjectFolderByID(folders.Pop());
                if (folder == null)
                    continue;

                foreach (int fileID in folder.FileIds)
                {
                    IStudioProjectFile file = pProjectContext.LoadProjectFileByID(fileID);
                    if (file != null && file.State != ProjectFileState.Available)
                        yield return file;
                }

                foreach (int folderID in folder.FolderIds)
                    folders.Push(folderID);
            }
        }

        private void InitializeComponent()
        {
            listViewFiles = new ListView();
            columnName = new ColumnHeader();
            columnPath = new ColumnHeader();
            columnOwner = new ColumnHeader();
            SuspendLayout();

            columnName.Text = Properties.Resources.StrName;
            columnName.Width = 160;
            columnPath.Text = Properties.Resources.StrLocation;
            columnPath.Width = 200;
            columnOwner.Text = Properties.Resources.StrCheckedOutBy;
            columnOwner.Width = 150;

            listViewFiles.Columns.AddRange(new[] { columnName, columnPath, columnOwner });
            listViewFiles.FullRowSelect = true;
            listViewFiles.Location = new Point(12, 12);
            listViewFiles.Name = "listViewFiles";
            listViewFiles.Size = new Size(520, 240);
            listViewFiles.View = System.Windows.Forms.View.Details;

            buttonOK.Visible = false;
            buttonCancel.Location = new Point(457, 262);
            buttonCancel.Text = Properties.Resources.StrClose;

            ClientSize = new Size(544, 297);
            Controls.Add(listViewFiles);
            Name = "DialogCheckoutReview";
            Text = Properties.Resources.StrShowCheckoutReview;
            ResumeLayout(false);
        }
    }
}
