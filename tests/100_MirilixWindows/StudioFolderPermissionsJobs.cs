extern alias revu100;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using System.Windows.Forms;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Tests.CollabClient;
using Xunit;
using DialogSessionSettings = revu100::Mirilix.Windows.Tabs.Studio.Dialogs.DialogSessionSettings;
using PageProjectFolderPermissions = revu100::Mirilix.Windows.Tabs.Studio.Dialogs.Pages.PageProjectFolderPermissions;
using PermissionsGroupItem = revu100::Mirilix.Windows.Tabs.Studio.Dialogs.Pages.PermissionsGroupItem;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// A project's settings dialog, as the program's dialog service shows it for a project: its
    /// folder permissions page lists who has folder permissions on the server, the grid's root folder
    /// row changes the everyone level, and OK sends it to the server.
    /// </summary>
    [Collection("Redline.Core")]
    public class StudioFolderPermissionsJobs
    {
        // The host's descriptor: its invoker runs the view model's notifications at once; its open documents.
        private sealed class Descriptor : RealProxy
        {
            private readonly DradeZa.Documents m_oDocuments = new DradeZa.Documents();

            public Descriptor() : base(typeof(IStudioDescriptor)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                object answer = call.MethodName == "get_MainThreadInvoker" ? new MainThreadInvokerDefault() : call.MethodName == "get_Documents" ? m_oDocuments : null;
                return new ReturnMessage(answer, null, 0, call.LogicalCallContext, call);
            }
        }

        private static IStudioProjectFolder Folder(List<object[]> calls, StudioProjectId project, int id, string name, params IStudioProjectFolder[] folders)
        {
            var info = new StudioProjectFolderInfo { Name = name, Id = new StudioProjectItemId(project, id) };
            return ServiceFake<IStudioProjectFolder>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "get_Info", args => info },
                { "GetContents", args => Task.CompletedTask },
                { "GetFolders", args => folders },
            });
        }

        [Fact]
        public void The_everyone_level_of_the_root_folder_changed_in_the_project_settings_goes_to_the_server()
        {
            var calls = new List<object[]>();
            var id = new StudioProjectId(new StudioEndpoint("https://studio.example.com/"), "111-222-333");
            var info = new StudioProjectInfo(id, "Tower", "ann@example.com", new DateTime(2026, 1, 2), null, null, null, UserAccessControlModeEnum.ClosedAccess);
            var drawings = Folder(calls, id, 7, "Drawings");
            var root = Folder(calls, id, 0, "", drawings);
            var server = new ProjectFolderPermissionDto
            {
                FolderPermissions = new List<FolderPermissionDto> { new FolderPermissionDto { FolderID = 0, Permission = 2 }, new FolderPermissionDto { FolderID = 7, Permission = 1 } },
                GroupFolderPermissions = new List<GroupFolderPermissionDto> { new GroupFolderPermissionDto { Name = "Reviewers", FolderPermissions = new List<FolderPermissionDto> { new FolderPermissionDto { FolderID = 7, Permission = 3 } } } },
                UserFolderPermissions = new List<UserFolderPermissionDto>(),
            };
            var connection = ServiceFake<IStudioProjectConnection>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "GetProjectGroups", args => Task.FromResult(Enumerable.Empty<StudioGroup>()) },
                { "GetProjectFolderPermissions", args => Task.FromResult(server) },
                { "UpdateProjectFolderPermissions", args => Task.CompletedTask },
                { "UpdateProjectName", args => Task.CompletedTask },
            });
            var permissions = new ProjectPermissions();
            permissions.FinalUserPermissions[RESTProjectPermissionType.FullControl] = true;
            IStudioProject project = null;
            project = ServiceFake<IStudioProject>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "get_Info", args => info },
                { "get_Connection", args => connection },
                { "get_Permissions", args => permissions },
                { "GetProjectFolders", args => new List<IStudioProjectFolder> { root, drawings } },
                { "GetRootFolder", args => Task.FromResult(root) },
                { "GetUpdatedProjectFolderPermissions", args =>
                    {
                        var read = new ProjectFolderPermissions { Project = project };
                        read.ReadPermissionsFromServer().Wait();
                        return Task.FromResult(read);
                    } },
            });

            var studio = new StudioViewModel((IStudioDescriptor)new Descriptor().GetTransparentProxy(), null, new StudioLogger(m => { }));
            studio.ActiveProjects[id.Value] = new StudioProjectViewModel(studio, project);
            var settings = new SessionSettingsViewModel(studio, new ProjectModel(project, new StatisticsDto()));

            using (var dialog = new DialogSessionSettings(settings))
            {
                dialog.Show();
                var page = dialog.Controls.OfType<PageProjectFolderPermissions>().Single();
                var groups = (ListBox)page.Controls["listBoxGroups"];
                Assert.Equal(new[] { CoreLoc.Translated.StrAttendees, "Reviewers" }, groups.Items.Cast<object>().Select(i => i.ToString()));

                // the grid's row of the project root for everyone: Read on the server, made ReadWriteDelete
                groups.SelectedIndex = 0;
                var everyone = (PermissionsGroupItem)groups.SelectedItem;
                var rootRow = TypeDescriptor.GetConverter(everyone).GetProperties(everyone).Cast<PropertyDescriptor>().Single(r => r.DisplayName == CoreLoc.Translated.StrProjectRoot);
                Assert.Equal(RESTProjectFolderPermissionLevel.Read, rootRow.GetValue(everyone));
                calls.Clear();
                rootRow.SetValue(everyone, RESTProjectFolderPermissionLevel.ReadWriteDelete);
                Assert.DoesNotContain(calls, c => (string)c.Last() == "UpdateProjectFolderPermissions");

                ((Button)dialog.AcceptButton).PerformClick();

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                var sent = calls.Where(c => (string)c.Last() == "UpdateProjectFolderPermissions").ToList();
                Assert.Single(sent);
                Assert.Equal(id, sent[0][0]);
                Assert.Equal(new Dictionary<int, RESTProjectFolderPermissionLevel> { { 0, RESTProjectFolderPermissionLevel.ReadWriteDelete } }, ((UpdateProjectFolderPermissionDto)sent[0][1]).Permissions);
                dialog.Close();
            }
        }
    }
}
