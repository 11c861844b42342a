extern alias revu100;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using DradeZa;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.DataTransferObjects;
using Mirilix.Tests.CollabClient;
using Mirilix.Tests.Framework;
using Xunit;
using RevuStudioContainer = revu100::Mirilix.Windows.Tabs.Studio.RevuStudioContainer;
using RevuStudioDialogs = revu100::Mirilix.Windows.Tabs.Studio.RevuStudioDialogs;
using ProjectContext = revu100::Mirilix.Windows.Tabs.Studio.Projects.ProjectContext;
using Resources = revu100::Mirilix.Windows.Properties.Resources;
using RevuProgram = revu100::Mirilix.Windows.Revu;
using NamedUserTokenCache = revu100::Mirilix.Windows.Support.NamedUserTokenCache;
using RevuStudioManager = revu100::Mirilix.Windows.Tabs.Studio.StudioManager;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The program's host of 223's session layer, made by the Studio manager's start as the
    /// program's start calls it: what that layer asks its host (texts, dialogs, the context of a
    /// project it joins, as StudioClient.JoinProject does) the program answers, and the program's
    /// project context sends permission changes to the server.
    /// </summary>
    [Collection("Redline.Core")]
    public class StudioContainerStartJobs
    {
        [Fact]
        public void The_session_layer_joins_a_project_through_the_programs_container_and_its_permissions_go_to_the_server()
        {
            Assert.NotNull(RedlineContainer.Host);
            var before = StudioContainer.Instance;
            // the running program, as far as the Studio manager reads it: its main thread (the host's)
            // and its named-user token cache, made as Revu's constructor makes it
            var program = (RevuProgram)FormatterServices.GetUninitializedObject(typeof(RevuProgram));
            GC.SuppressFinalize(program);
            void Set(string field, object value) => typeof(RevuProgram).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(program, value);
            Set("m_oInvoker", Mirilix.Framework.Redline.Core.GetInvoker());
            Set("<NamedUserTokenCache>k__BackingField", new NamedUserTokenCache(UtilitiesFactory.Worker.GetLogger(), UtilitiesFactory.Worker.GetEntitlementService()));
            RevuProgram.Application = program;
            // the preferences loaded, as the program's start loads the user's (none saved here)
            if (!APreferences.Keg.Loaded)
                APreferences.Keg.LoadUserSettings(new XElement("Preferences"), true, true);
            try
            {
                RevuStudioManager.Instance.Initialize();

                // the product name the session layer sends is the brand's short one
                Assert.Equal("Mirilix-Revu", LegacyStudioContainer.ProductName);

                Assert.IsType<RevuStudioContainer>(StudioContainer.Instance);
                Assert.Equal(Resources.StrStudioRecordAddedDocument, StudioContainer.Instance.Strings.StrStudioRecordAddedDocument);
                Assert.IsType<RevuStudioDialogs>(StudioContainer.Instance.Dialogs);

                var calls = new List<object[]>();
                var credentials = ServiceFake<ICredentialsProvider>.Make(calls, new Dictionary<string, Func<object[], object>> { { "get_Email", args => "ann@example.com" } });
                var project = ServiceFake<IStudioProject>.Make(calls, new Dictionary<string, Func<object[], object>> { { "get_Name", args => "Tower" }, { "get_PublicID", args => "111-222-333" } });
                var webService = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>());

                var context = Assert.IsType<ProjectContext>(StudioContainer.Instance.BuildProjectContext(credentials, project, webService));
                Assert.Equal("ann@example.com", context.Email);
                Assert.Equal("Tower", context.Name);

                // a group's changed settings are all sent; a removed user's go back to Default; a clean entry is not sent
                var group = new OrganizationUnit { Name = "Reviewers", Type = OrganizationUnitType.Group, State = UIState.MarkedForUpdate };
                var user = new OrganizationUnit { Name = "bob@example.com", Type = OrganizationUnitType.User, State = UIState.MarkedForDelete };
                var clean = new OrganizationUnit { Name = "cy@example.com", Type = OrganizationUnitType.User, State = UIState.Clean };
                calls.Clear();
                Assert.True(context.UpdatePermissions(new Dictionary<OrganizationUnit, object>
                {
                    { group, new ProjectPermissionsDTO { Invite = PermissionSetting.Allow, CreateSessions = PermissionSetting.Deny } },
                    { user, new ProjectPermissionsDTO() },
                    { clean, new ProjectPermissionsDTO { Invite = PermissionSetting.Allow } },
                }));

                var sent = calls.Where(c => c.Last() is string name && name.StartsWith("UpdateProject")).ToList();
                Assert.Equal(16, sent.Count);
                Assert.All(sent.Take(8), c => Assert.Equal(new object[] { "111-222-333", "Reviewers" }, c.Take(2)));
                Assert.Contains(sent, c => (string)c[1] == "Reviewers" && c[2].ToString() == "Invite" && (PermissionSetting)c[3] == PermissionSetting.Allow);
                Assert.Contains(sent, c => (string)c[1] == "Reviewers" && c[2].ToString() == "CreateSessions" && (PermissionSetting)c[3] == PermissionSetting.Deny);
                Assert.All(sent.Skip(8), c => Assert.Equal(new object[] { "111-222-333", "bob@example.com", PermissionSetting.Default }, new[] { c[0], c[1], c[3] }));
                Assert.Equal(new[] { "UpdateProjectGroupPermission", "UpdateProjectUserPermission" }, sent.Select(c => (string)c.Last()).Distinct());
            }
            finally
            {
                StudioContainer.SetInstance(before);
                RevuProgram.Application = null;
            }
        }
    }
}
