extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Mirilix.Studio.Client;
using revu100::Mirilix.Windows.Tabs.Studio;
using revu100::Mirilix.Windows.Tabs.Studio.Models;
using Xunit;
using SdkData = Mirilix.Studio.Client.SDK.Data;
using IProject = revu100::Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProject;
using IProjectFile = revu100::Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile;
using IProjectFolder = revu100::Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFolder;
using ProjectItemRepository = revu100::Mirilix.Windows.Tabs.Studio.Models.ProjectItemRepository;
using StudioClientUtil = revu100::Mirilix.Windows.Tabs.Studio.StudioClientUtil;

namespace Mirilix.Tests.Part100
{
    // The collaboration tab's transfer models (download a file or a folder's copy, upload files)
    // and its project item repository, run over fakes of the project context.
    public class StudioTransferModelTests
    {
        [Fact]
        public void A_file_copy_download_hands_the_file_and_its_destination_to_the_project_context()
        {
            var context = new Fake(typeof(IProjectContext));
            var file = new Fake(typeof(IStudioProjectFile)).Proxy<IStudioProjectFile>();
            var model = new DownloadProjectFileCopyModel(context.Proxy<IProjectContext>(), file, "/tmp/copy.pdf");

            model.Execute(CancellationToken.None);

            model.ThrowIfFailed();

            Assert.True(model.DownloadSuccessful);
            var call = Assert.Single(context.Calls, c => c.MethodName == "DownloadProjectFileTo");
            Assert.Equal("/tmp/copy.pdf", call.Args[0]);
            Assert.Same(file, call.Args[1]);
        }

        [Fact]
        public void A_file_copy_download_follows_the_project_contexts_progress_only_while_it_runs()
        {
            var handlers = new List<Delegate>();
            int handlersDuringDownload = -1;
            var context = new Fake(typeof(IProjectContext));
            context.Answers["add_DownloadProgressEvent"] = a => { handlers.Add((Delegate)a[0]); return null; };
            context.Answers["remove_DownloadProgressEvent"] = a => { handlers.Remove((Delegate)a[0]); return null; };
            context.Answers["DownloadProjectFileTo"] = a => { handlersDuringDownload = handlers.Count; return null; };
            var file = new Fake(typeof(IStudioProjectFile)).Proxy<IStudioProjectFile>();
            var model = new DownloadProjectFileCopyModel(context.Proxy<IProjectContext>(), file, "/tmp/copy.pdf");

            model.Execute(CancellationToken.None);

            model.ThrowIfFailed();
            Assert.Equal(1, handlersDuringDownload);
            Assert.Empty(handlers);
        }

        [Fact]
        public void A_folder_copy_download_makes_the_folder_and_downloads_its_files_into_it()
        {
            string target = Path.Combine(Path.GetTempPath(), "studio-copy-" + Guid.NewGuid().ToString("N"));
            var folder = new Fake(typeof(IStudioProjectFolder));
            folder.Answers["get_Name"] = a => "Plans";
            folder.Answers["get_ID"] = a => 7;
            var file = new Fake(typeof(IStudioProjectFile));
            file.Answers["get_Name"] = a => "a.pdf";
            file.Answers["DownloadRequired"] = a => true;
            var context = new Fake(typeof(IProjectContext));
            context.Answers["GetFirstLevelOf"] = a => (int)a[0] == 7 ? new List<IStudioProjectItem> { file.Proxy<IStudioProjectFile>() } : new List<IStudioProjectItem>();
            var model = new DownloadProjectFolderCopyModel(context.Proxy<IProjectContext>(), folder.Proxy<IStudioProjectFolder>(), target);
            try
            {
                model.Execute(CancellationToken.None);

                model.ThrowIfFailed();
                Assert.True(Directory.Exists(Path.Combine(target, "Plans")));
                var call = Assert.Single(context.Calls, c => c.MethodName == "DownloadProjectFileTo");
                Assert.Equal(Path.Combine(target, "Plans", "a.pdf"), call.Args[0]);
            }
            finally
            {
                if (Directory.Exists(target))
                    Directory.Delete(target, true);
            }
        }

        [Fact]
        public void Uploaded_files_take_the_unique_name_the_folder_gives_and_are_listed_as_new()
        {
            string source = Path.Combine(Path.GetTempPath(), "studio-upload-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(source, "x");
            var folder = new Fake(typeof(IStudioProjectFolder)).Proxy<IStudioProjectFolder>();
            var added = new Fake(typeof(IStudioProjectFile)).Proxy<IStudioProjectFile>();
            var context = new Fake(typeof(IProjectContext));
            context.Answers["GetFirstLevelOf"] = a => new List<IStudioProjectItem>();
            context.Answers["GetUniqueFileName"] = a => "plan (1).pdf";
            context.Answers["AddFileToFolder"] = a => added;
            var model = new UploadProjectFilesModel(context.Proxy<IProjectContext>(), folder, source);
            try
            {
                model.Execute(CancellationToken.None);

                model.ThrowIfFailed();
                var call = Assert.Single(context.Calls, c => c.MethodName == "AddFileToFolder");
                Assert.Equal(source, call.Args[0]);
                Assert.Equal("plan (1).pdf", call.Args[1]);
                Assert.Same(added, Assert.Single(model.NewProjectFiles));
            }
            finally
            {
                File.Delete(source);
            }
        }

        [Fact]
        public void A_local_folder_upload_makes_the_project_folder_and_skips_thumbnail_caches()
        {
            string source = Path.Combine(Path.GetTempPath(), "studio-folder-" + Guid.NewGuid().ToString("N"), "Docs");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "a.pdf"), "x");
            File.WriteAllText(Path.Combine(source, "Thumbs.db"), "x");
            var existing = new Fake(typeof(IStudioProjectFolder)).Proxy<IStudioProjectFolder>();
            var made = new Fake(typeof(IStudioProjectFolder)).Proxy<IStudioProjectFolder>();
            var context = new Fake(typeof(IProjectContext));
            context.Answers["GetFirstLevelOf"] = a => new List<IStudioProjectItem>();
            context.Answers["AddFolderToFolder"] = a => made;
            context.Answers["GetUniqueFileName"] = a => a[1];
            var model = new UploadProjectFolderModel(context.Proxy<IProjectContext>(), source, existing);
            try
            {
                model.Execute(CancellationToken.None);

                model.ThrowIfFailed();
                var folderCall = Assert.Single(context.Calls, c => c.MethodName == "AddFolderToFolder");
                Assert.Equal("Docs", folderCall.Args[0]);
                Assert.Same(existing, folderCall.Args[1]);
                var fileCall = Assert.Single(context.Calls, c => c.MethodName == "AddFileToFolder");
                Assert.Equal("a.pdf", fileCall.Args[1]);
                Assert.Same(made, fileCall.Args[2]);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(source), true);
            }
        }

        [Fact]
        public void A_clashing_file_name_gets_the_counter_before_its_extension()
        {
            var root = new Fake(typeof(IProjectFolder));
            root.Answers["get_FolderIds"] = a => new HashSet<int>();
            root.Answers["get_FileIds"] = a => new HashSet<int> { 5 };
            var project = new Fake(typeof(IProject));
            project.Answers["CreateRootFolder"] = a => root.Proxy<IProjectFolder>();
            var file = new Fake(typeof(IProjectFile));
            file.Answers["get_ID"] = a => 5;
            file.Answers["get_Name"] = a => "Plan.pdf";
            var repository = new ProjectItemRepository(project.Proxy<IProject>());
            repository.Add(file.Proxy<IProjectFile>());

            Assert.Equal("plan (1).pdf", repository.GetUniqueFileName(0, "plan.pdf"));
            Assert.Equal("other.pdf", repository.GetUniqueFileName(0, "other.pdf"));
        }

        [Fact]
        public void A_copied_folder_is_made_again_under_the_target_with_its_subfolders_and_files()
        {
            var source = new Fake(typeof(IStudioProjectFolder));
            source.Answers["get_ID"] = a => 3;
            source.Answers["get_Name"] = a => "Plans";
            var target = new Fake(typeof(IStudioProjectFolder));
            target.Answers["get_ID"] = a => 9;
            var made = new Dictionary<string, IStudioProjectFolder>();
            var context = new Fake(typeof(IProjectContext));
            context.Answers["FindFolderByID"] = a => (int)a[0] == 3 ? source.Proxy<IStudioProjectFolder>() : target.Proxy<IStudioProjectFolder>();
            context.Answers["GetFirstLevelOf"] = a => new List<IStudioProjectItem>();
            context.Answers["GetUniqueFileName"] = a => a[1];
            context.Answers["GetAllProjectItems"] = a => new SdkData.MirilixCollaborationResponse
            {
                ProjectFolders = new List<SdkData.ProjectFolder>
                {
                    new SdkData.ProjectFolder { Name = "Old", ProjectFiles = { new SdkData.ProjectFile { ID = 41, Name = "a.pdf" } } }
                },
                ProjectFiles = new List<SdkData.ProjectFile> { new SdkData.ProjectFile { ID = 42, Name = "b.pdf" } }
            };
            context.Answers["AddFolderToFolder"] = a =>
            {
                int id = 20 + made.Count;
                var folder = new Fake(typeof(IStudioProjectFolder));
                folder.Answers["get_ID"] = b => id;
                folder.Answers["get_Name"] = b => a[0];
                return made[(string)a[0]] = folder.Proxy<IStudioProjectFolder>();
            };
            var model = new CopyProjectItemsModel(context.Proxy<IProjectContext>(), new List<IStudioProjectFile>(),
                                                  new List<IStudioProjectFolder> { source.Proxy<IStudioProjectFolder>() }, target.Proxy<IStudioProjectFolder>());

            model.Execute(CancellationToken.None);

            model.ThrowIfFailed();
            var adds = context.Calls.Where(c => c.MethodName == "AddFolderToFolder").ToList();
            Assert.Equal(new object[] { "Plans", "Old" }, adds.Select(c => c.Args[0]).ToArray());
            Assert.Same(made["Plans"], adds[1].Args[1]);
            var copies = context.Calls.Where(c => c.MethodName == "CopyFileToFolder").Select(c => string.Join("|", c.Args)).ToList();
            Assert.Equal(new[] { "a.pdf|41|21", "b.pdf|42|20" }, copies);
        }

        [Fact]
        public void A_copy_whose_unique_name_is_over_160_characters_stops_before_copying()
        {
            var file = new Fake(typeof(IStudioProjectFile));
            file.Answers["get_Name"] = a => "plan.pdf";
            var target = new Fake(typeof(IStudioProjectFolder)).Proxy<IStudioProjectFolder>();
            var context = new Fake(typeof(IProjectContext));
            context.Answers["GetUniqueFileName"] = a => new string('p', 157) + ".pdf";
            var model = new CopyProjectItemsModel(context.Proxy<IProjectContext>(), new List<IStudioProjectFile> { file.Proxy<IStudioProjectFile>() },
                                                  new List<IStudioProjectFolder>(), target);

            model.Execute(CancellationToken.None);

            Assert.Throws<NotSupportedException>(() => model.ThrowIfFailed());
            Assert.DoesNotContain(context.Calls, c => c.MethodName == "CopyFileToFolder");
        }

        [Fact]
        public void Removing_a_folder_removes_it_and_its_files_when_a_file_has_the_folders_id()
        {
            var repository = RepositoryWithRoot();
            repository.Add(RepositoryFolder(3, 0, 4));
            repository.Add(RepositoryFile(3, 0));
            repository.Add(RepositoryFile(4, 3));

            repository.Remove(repository.FindFolderByID(3));

            Assert.Null(repository.FindFolderByID(3));
            Assert.Null(repository.FindFileByID(4));
            Assert.NotNull(repository.FindFileByID(3));
        }

        [Fact]
        public void The_ancestors_of_a_file_are_its_folders_when_a_file_has_a_folders_id()
        {
            var repository = RepositoryWithRoot();
            repository.Add(RepositoryFolder(3, 0, 5));
            repository.Add(RepositoryFolder(7, 0));
            repository.Add(RepositoryFile(3, 7));
            repository.Add(RepositoryFile(5, 3));

            Assert.Equal(new[] { 3, 0 }, repository.ParentTraversal(5).Select(f => f.ID).ToArray());
        }

        private static ProjectItemRepository RepositoryWithRoot()
        {
            var project = new Fake(typeof(IProject));
            project.Answers["CreateRootFolder"] = a => RepositoryFolder(0, 0);
            return new ProjectItemRepository(project.Proxy<IProject>());
        }

        private static IProjectFolder RepositoryFolder(int pID, int pParentID, params int[] pFileIDs)
        {
            var folder = new Fake(typeof(IProjectFolder));
            folder.Answers["get_ID"] = a => pID;
            folder.Answers["get_ParentFolderID"] = a => pParentID;
            folder.Answers["get_FolderIds"] = a => new HashSet<int>();
            folder.Answers["get_FileIds"] = a => new HashSet<int>(pFileIDs);
            return folder.Proxy<IProjectFolder>();
        }

        private static IProjectFile RepositoryFile(int pID, int pParentID)
        {
            var file = new Fake(typeof(IProjectFile));
            file.Answers["get_ID"] = a => pID;
            file.Answers["get_ParentFolderID"] = a => pParentID;
            return file.Proxy<IProjectFile>();
        }

        [Fact]
        public void A_byte_size_is_written_in_the_largest_unit_it_passes()
        {
            Assert.Equal("1.50 KB", StudioClientUtil.FormatByteSize(1536));
        }

        // Stands for the interface it is made for: records the calls and answers each from
        // Answers by method name, else with the default value of its return type.
        private class Fake : RealProxy
        {
            public readonly List<IMethodCallMessage> Calls = new List<IMethodCallMessage>();
            public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();

            public Fake(Type pType) : base(pType) { }

            public T Proxy<T>() { return (T)GetTransparentProxy(); }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                Calls.Add(call);
                Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                Func<object[], object> answer;
                object result = Answers.TryGetValue(call.MethodName, out answer) ? answer(call.Args)
                    : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
