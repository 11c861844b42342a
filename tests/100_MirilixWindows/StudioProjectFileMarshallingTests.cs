extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Mirilix.Tests.CollabClient;
using revu100::Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using revu100::Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using revu100::Mirilix.Windows.Tabs.Studio.Services;
using Xunit;
using IProjectFileNode = Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode;
using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
using IStudioLogger = Mirilix.Core.Utilities.Studio.Log.IStudioLogger;
using IStudioProjectFile = Mirilix.Studio.Client.SDK.Projects.IStudioProjectFile;

namespace Mirilix.Tests.Part100
{
    // The project file's local copies (Services.ProjectFileMarshallingService): the project copy
    // taken from the working copy is kept read-only, and extracting it to a path gives a writable
    // file even over a read-only one already there.
    public class StudioProjectFileMarshallingTests : IDisposable
    {
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "studioa-marshalling-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            foreach (string file in Directory.GetFiles(m_sFolder))
                File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(m_sFolder, true);
        }

        [Fact]
        public void The_project_copy_is_read_only_and_an_extracted_copy_is_writable()
        {
            Directory.CreateDirectory(m_sFolder);
            string working = Path.Combine(m_sFolder, "working.pdf");
            string project = Path.Combine(m_sFolder, "project.pdf");
            string target = Path.Combine(m_sFolder, "target.pdf");
            File.WriteAllText(working, "edited");
            File.WriteAllText(target, "old");
            File.SetAttributes(target, FileAttributes.ReadOnly);

            var paths = (IProjectPathProvider)new Paths(working, project).GetTransparentProxy();
            var file = (IProjectFile)new Item().GetTransparentProxy();
            var service = new ProjectFileMarshallingService(paths);

            Assert.False(service.IsProjectCopyReady(file));
            service.ReplaceProjectCopyWithWorkingCopy(file);
            Assert.True(service.IsProjectCopyReady(file));
            Assert.True((File.GetAttributes(project) & FileAttributes.ReadOnly) != 0);

            service.ExtractProjectCopytoSpecifiedPath(file, target);
            Assert.Equal("edited", File.ReadAllText(target));
            Assert.True((File.GetAttributes(target) & FileAttributes.ReadOnly) == 0);
        }

        [Fact]
        public void A_check_out_from_a_temp_file_that_is_the_working_copy_keeps_the_working_copy()
        {
            Directory.CreateDirectory(m_sFolder);
            string working = Path.Combine(m_sFolder, "working.pdf");
            string project = Path.Combine(m_sFolder, "project.pdf");
            File.WriteAllText(working, "edited");

            var calls = new List<object[]>();
            var file = ServiceFake<IStudioProjectFile>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "GetProjectCopyPath", args => Task.FromResult(project) },
                { "GetWorkingCopyPath", args => Task.FromResult(working) },
                { "BackupWorkingCopy", args => Task.FromResult(0) },
            });
            var node = ServiceFake<IProjectFileNode>.Make(calls, new Dictionary<string, Func<object[], object>> { { "get_ProjectFile", args => file } });
            var token = ServiceFake<IProjectFileToken>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "get_ProjectFile", args => node },
                { "get_AltTempFilePath", args => working },
            });
            var logger = ServiceFake<IStudioLogger>.Make(calls, new Dictionary<string, Func<object[], object>>());

            Internals.Call(new ActiveCheckoutFileTransition(null, logger), "TaskSpecificWork", token);

            Assert.Equal("edited", File.ReadAllText(working));
            Assert.Equal("edited", File.ReadAllText(project));
        }

        // The project file: only handed to the path provider.
        private class Item : RealProxy
        {
            public Item() : base(typeof(IProjectFile)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                throw new NotSupportedException(((IMethodCallMessage)pMessage).MethodName);
            }
        }

        // The path provider: the working and project copy paths of the one file.
        private class Paths : RealProxy
        {
            private readonly string m_sWorking;
            private readonly string m_sProject;

            public Paths(string pWorking, string pProject) : base(typeof(IProjectPathProvider))
            {
                m_sWorking = pWorking;
                m_sProject = pProject;
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                string result;
                if (call.MethodName == "GetWorkingCopyPathFor")
                    result = m_sWorking;
                else if (call.MethodName == "GetProjectCopyPathFor")
                    result = m_sProject;
                else
                    throw new NotSupportedException(call.MethodName);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
