extern alias revu100;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Tests.CollabClient;
using revu100::Mirilix.Windows.Tabs.Studio.Specifications;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The collaboration tabs' readiness rules over a project (Specifications): whether a project file may be checked
    /// out, and whether its changes may be reverted.
    /// </summary>
    public class StudioSpecificationsTests
    {
        private readonly List<object[]> calls = new List<object[]>();

        [Fact]
        public void An_available_file_the_user_may_revise_is_ready_for_checkout_once_its_folder_is_refreshed()
        {
            var ready = new ProjectFileCheckoutReadySpecification(Project(true)).IsSpecifiedBy(ProjectFile(ProjectFileState.Available));

            Assert.True(ready);
            Assert.Equal(new[] { "FindParentOf", "RefreshFolderContents", "UpdateProjectFileInfo", "get_Privileges", "DetectConflictFor", "IsFeatureSupported" },
                Names());
            Assert.Equal(Feature.BeginCheckoutToExistingPath, calls.Last()[0]);
        }

        [Fact]
        public void A_file_checked_out_by_another_is_not_ready_and_no_conflict_or_feature_is_asked()
        {
            var ready = new ProjectFileCheckoutReadySpecification(Project(true)).IsSpecifiedBy(ProjectFile(ProjectFileState.CheckedOut));

            Assert.False(ready);
            Assert.DoesNotContain("DetectConflictFor", Names());
            Assert.DoesNotContain("IsFeatureSupported", Names());
        }

        [Fact]
        public void Without_the_return_project_file_feature_a_revert_waits_for_the_local_project_copy()
        {
            var file = ProjectFile(ProjectFileState.CheckedOutByMe);

            Assert.False(new RevertChangesReadySpecification(Project(false)).IsSpecifiedBy(file));
            Assert.Equal(new[] { "IsFeatureSupported", "GetFileSystem", "IsProjectCopyReady" }, Names());
            Assert.Equal(Feature.V2_1_1_ReturnProjectFile, calls[0][0]);
        }

        private string[] Names()
        {
            return calls.Select(c => (string)c[c.Length - 1]).ToArray();
        }

        // a project whose user may revise files (as the server's permission list gives it) and whose server supports
        // the features asked only when pFeatures is set
        private IProjectContext Project(bool pFeatures)
        {
            var privileges = new ProjectPrivileges();
            var permissions = new UserPermissions();
            permissions.Permissions.Add(new Permission { Type = (int)ProjectPermissionType.ReviseFiles, Allow = true });
            privileges.UpdatePropertiesFrom(permissions);
            var fileSystem = ServiceFake<IStudioProjectFileSystem>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "IsProjectCopyReady", args => false },
            });
            return ServiceFake<IProjectContext>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "RefreshFolderContents", args => true },
                { "get_Privileges", args => privileges },
                { "DetectConflictFor", args => false },
                { "IsFeatureSupported", args => pFeatures },
                { "GetFileSystem", args => fileSystem },
            });
        }

        private static IStudioProjectFile ProjectFile(ProjectFileState pState)
        {
            return ServiceFake<IStudioProjectFile>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "get_ID", args => 5 },
                { "get_Name", args => "a.pdf" },
                { "get_Path", args => "/Plans/a.pdf" },
                { "get_State", args => pState },
            });
        }
    }
}
