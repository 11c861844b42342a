extern alias revu100;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework.DMS;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Tests.CollabClient;
using revu100::Mirilix.Windows.Tabs.Studio.Dialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The project save dialog of the collaboration tab's DMS (DialogSaveProjectFile): where in the
    /// project a document is saved, and under which name.
    /// </summary>
    public class DialogSaveProjectFileTests
    {
        private static IProjectFolderNode Folder(string pLabel, IProjectFolderNode pParent, List<IProjectFolderNode> pChildren, List<IProjectFileNode> pFiles)
        {
            return ServiceFake<IProjectFolderNode>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "get_Label", args => pLabel },
                { "get_Parent", args => pParent },
                { "get_ChildFolders", args => pChildren },
                { "get_ChildFiles", args => pFiles },
            });
        }

        private static IProjectFileNode File(string pLabel)
        {
            return ServiceFake<IProjectFileNode>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>> { { "get_Label", args => pLabel } });
        }

        [Fact]
        public void The_project_opens_at_the_initial_folder_and_the_folder_and_name_picked_are_read_back_after_OK()
        {
            var rootChildren = new List<IProjectFolderNode>();
            var root = Folder("Tower B", null, rootChildren, new List<IProjectFileNode>());
            var specs = Folder("Specs", root, new List<IProjectFolderNode>(), new List<IProjectFileNode>());
            var plans = Folder("Plans", root, new List<IProjectFolderNode>(), new List<IProjectFileNode> { File("A-101.pdf") });
            rootChildren.Add(plans);
            rootChildren.Add(specs);

            using (var dialog = new DialogSaveProjectFile(plans, "A-102.pdf", DMSFileFilterType.PDF, "", null, null))
            {
                Assert.Same(plans, dialog.ProjectFolder);
                Assert.Equal("A-102", dialog.FileName);

                dialog.Shown += (s, e) =>
                {
                    var tree = (TreeView)dialog.Controls.Find("treeViewFolders", true)[0];
                    tree.SelectedNode = tree.Nodes[0].Nodes[1];
                    ((TextBox)dialog.Controls.Find("textBoxName", true)[0]).Text = "Door schedule";
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Same(specs, dialog.ProjectFolder);
                Assert.Equal("Door schedule", dialog.FileName);
                Assert.False(dialog.Overwrite);
            }
        }

        [Fact]
        public void Without_a_project_folder_or_a_name_the_dialog_cannot_be_confirmed()
        {
            using (var dialog = new DialogSaveProjectFile("A-102.pdf", DMSFileFilterType.PDF, "", null, null))
            {
                Assert.Null(dialog.ProjectFolder);
                Assert.False(((Button)dialog.Controls.Find("buttonOK", true)[0]).Enabled);
            }

            var plans = Folder("Plans", null, new List<IProjectFolderNode>(), new List<IProjectFileNode>());
            using (var dialog = new DialogSaveProjectFile(plans, "A-102.pdf", DMSFileFilterType.PDF, "", null, null))
            {
                var ok = (Button)dialog.Controls.Find("buttonOK", true)[0];
                Assert.True(ok.Enabled);
                ((TextBox)dialog.Controls.Find("textBoxName", true)[0]).Text = "  ";
                Assert.False(ok.Enabled);
            }
        }
    }
}
