using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The Studio documents explorer (DocumentExplorerViewModel over ExplorerViewModel, its menus from
    // DocumentMenuItemFactory): the folder opened in it is listed by name (the Type column always shown), the search
    // text narrows the list, and files dropped on it are uploaded into that folder while the project is online.
    public class DocumentExplorerJobs
    {
        [Fact]
        public async Task The_open_folder_is_listed_by_name_and_dropped_files_are_uploaded_into_it()
        {
            var folderNode = Fake<IProjectFolderNode>.Of(
                ("ExpandFolderFirstTime", _ => Task.CompletedTask),
                ("get_ChildFolders", _ => new List<IProjectFolderNode>()),
                ("get_ChildFiles", _ => new List<IProjectFileNode> { FileNode("section.pdf"), FileNode("plan.pdf") }),
                ("get_ChildUploads", _ => new List<IProjectUploadNode>()));
            var online = true;
            var studioProject = Fake<IStudioProject>.Of(("Online", _ => online));
            object uploadedInto = null;
            IEnumerable<string> uploaded = null;
            var project = Fake<IStudioProjectViewModel>.Of(
                ("get_Project", _ => studioProject),
                ("CanUploadFiles", args => args[0] == folderNode),
                ("UploadFiles", args => { uploadedInto = args[0]; uploaded = (IEnumerable<string>)args[1]; return Task.CompletedTask; }));
            var preferences = new DocumentsExplorerPreferences(null);

            var explorer = new DocumentExplorerViewModel(project, preferences);
            explorer.CurrentFolder = new DirectoryViewModel(folderNode);
            await explorer.RefreshItems();

            Assert.Equal(ColumnKeys.Type, explorer.VisibleColumns.First());
            Assert.True(explorer.NameColumn.IsSortedBy);
            Assert.Equal(new[] { "plan.pdf", "section.pdf" }, explorer.Items.Select(i => i.Name).ToArray());
            Assert.Null(explorer.ContextMenuSelectionContext.GetSelectedItems().FirstOrDefault());

            explorer.SearchText = "SEC";
            await explorer.RefreshItems();
            Assert.Equal(new[] { "section.pdf" }, explorer.Items.Select(i => i.Name).ToArray());

            Assert.True(explorer.AllowDrop);
            explorer.DropFilesCommand.Execute(new[] { "/tmp/detail.pdf" });
            Assert.Same(folderNode, uploadedInto);
            Assert.Equal(new[] { "/tmp/detail.pdf" }, uploaded.ToArray());

            online = false;
            Assert.False(explorer.AllowDrop);
        }

        [Fact]
        public void A_renamed_folder_shows_its_new_clean_name()
        {
            var label = "Plans";
            PropertyChangedEventHandler changed = null;
            var folderNode = Fake<IProjectFolderNode>.Of(
                ("get_Label", _ => label),
                ("add_PropertyChanged", args => { changed += (PropertyChangedEventHandler)args[0]; return null; }));
            var folder = new DirectoryViewModel(folderNode);
            Assert.Equal("Plans", folder.CleanName);

            label = "Sections";
            changed(folderNode, new PropertyChangedEventArgs("Label"));

            Assert.Equal("Sections", folder.CleanName);
        }

        private static IProjectFileNode FileNode(string pName)
        {
            var info = new StudioProjectFileInfo { Name = pName };
            var file = Fake<IStudioProjectFile>.Of(("get_Info", _ => info));
            return Fake<IProjectFileNode>.Of(("get_ProjectFile", _ => file));
        }

        private class Fake<T> : RealProxy
        {
            private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

            private Fake() : base(typeof(T)) { }

            public static T Of(params (string Name, Func<object[], object> Answer)[] answers)
            {
                var fake = new Fake<T>();
                foreach (var answer in answers)
                {
                    fake._answers[answer.Name] = answer.Answer;
                }
                return (T)fake.GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                var result = _answers.TryGetValue(call.MethodName, out var answer) ? answer(call.Args) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
