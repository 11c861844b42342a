using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The documents explorer's "Upload Folder" item shown on an empty folder (EmptyUploadFolderMenuItemViewModel over
    // UploadFolderActionMenuItemViewModel): it uploads a folder into the explorer's current folder through the project
    // when the project allows it there, and is disabled (and hidden) where the project refuses or no folder is open.
    public class UploadFolderMenuJobs
    {
        [Fact]
        public void Upload_folder_uploads_into_the_current_folder_only_where_the_project_allows_it()
        {
            var folderNode = Fake<IProjectFolderNode>.Of();
            var current = new DirectoryViewModel(folderNode);
            IDocumentCollectionViewModel shown = current;
            var context = Fake<IDocumentItemSelectionContext>.Of(("get_CurrentFolder", _ => shown));
            var allowed = true;
            object uploadedInto = null;
            var project = Fake<IStudioProjectViewModel>.Of(
                ("get_Project", _ => Fake<IStudioProject>.Of()),
                ("CanUploadFolder", args => allowed && args[0] == folderNode),
                ("UploadFolder", args => { uploadedInto = args[0]; return null; }));
            var item = new EmptyUploadFolderMenuItemViewModel(project, context);

            Assert.Equal(CoreLoc.Translated.StrUploadFolder, item.Text);
            Assert.False(item.IsVisibleWhenDisabled);
            Assert.True(item.Command.CanExecute(null));
            item.Command.Execute(null);
            Assert.Same(folderNode, uploadedInto);

            allowed = false;
            Assert.False(item.Command.CanExecute(null));
            shown = null;
            allowed = true;
            Assert.False(item.Command.CanExecute(null));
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
