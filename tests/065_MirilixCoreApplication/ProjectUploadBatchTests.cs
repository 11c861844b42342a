using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The project's folder upload (ProjectUploadBatch, with its activity entry): each local file is queued as an
    // upload of its folder, the files are uploaded one after another into the project folder, each uploaded file
    // becomes a file node, a failed upload is counted, and the batch reports its end.
    public class ProjectUploadBatchTests
    {
        [Fact]
        public void Queued_files_are_uploaded_in_turn_and_a_failed_one_is_reported()
        {
            var uploaded = new List<string>();
            var projectFolder = Fake<IStudioProjectFolder>.Of(
                ("CreateUploadFile", args => new Upload((string)args[0], (string)args[1])),
                ("UploadFile", args =>
                {
                    var upload = (Upload)args[0];
                    if (upload.FileName == "broken.pdf")
                    {
                        upload.UploadState = ProjectUploadState.Failed;
                        return Task.FromException<IStudioProjectFile>(new InvalidOperationException("refused"));
                    }
                    upload.UploadState = ProjectUploadState.Complete;
                    uploaded.Add(upload.FileName);
                    return Task.FromResult(Fake<IStudioProjectFile>.Of());
                }));
            var folder = Fake<IProjectFolderNode>.Of(
                ("get_Id", _ => 7),
                ("get_Label", _ => "Plans"),
                ("get_ProjectFolder", _ => projectFolder),
                ("AddChild", args => Fake<IProjectUploadNode>.Of(("get_ProjectUpload", _ => args[0]))),
                ("CompleteUpload", _ => Fake<IProjectFileNode>.Of()));

            using (var batch = new ProjectUploadBatch(folder, null, TimeSpan.FromMinutes(1), new List<string> { @"C:\local\Plans" }))
            {
                var activity = new ProjectActivityUploadProgressItemViewModel(batch.Description, batch, batch.ID);
                int filesAdded = 0;
                var completed = new ManualResetEventSlim();
                batch.FileAdded += (s, e) => filesAdded++;
                batch.UploadBatchCompleted += (s, e) => completed.Set();

                Assert.Empty(batch.PruneExisitingUploads(folder, new List<string> { @"C:\local\Plans" }));
                Assert.True(batch.AddFoldersToBatch(new List<Tuple<IProjectFolderNode, string>>
                {
                    Tuple.Create(folder, @"C:\local\Plans\a1.pdf"),
                    Tuple.Create(folder, @"C:\local\Plans\broken.pdf"),
                }));
                batch.StartUpload();

                Assert.True(completed.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(new[] { "a1.pdf" }, uploaded);
                Assert.Equal(1, filesAdded);
                Assert.True(activity.HasErrors);
                Assert.Equal(0.5f, activity.Progress);
            }
        }

        private class Upload : IProjectFileUpload
        {
            public Upload(string pFileName, string pSourcePath)
            {
                FileName = pFileName;
                SourcePath = pSourcePath;
                UploadState = ProjectUploadState.Queued;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public IStudioProject Project => null;

            public string FileName { get; set; }

            public string SourcePath { get; set; }

            public ProjectUploadState UploadState { get; set; }

            public string UploadError { get; set; }

            public CancellationToken Cancellation => CancellationToken.None;

            public float Progress { get; set; }

            public bool IsPaused => false;

            public void Cancel()
            {
            }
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
