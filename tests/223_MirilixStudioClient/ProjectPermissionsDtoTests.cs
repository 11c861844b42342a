using System.ComponentModel;
using Mirilix.Core.Localization;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.DataTransferObjects;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;

namespace Mirilix.Tests.Part223
{
    public class ProjectPermissionsDtoTests
    {
        /// <summary>
        /// The project's root permissions as the server lists them: each listed type is set to Allow
        /// or Deny, and a type with no root setting (save a copy) changes nothing.
        /// </summary>
        [Fact]
        public void The_servers_root_permissions_are_set_allow_or_deny_and_save_copy_is_skipped()
        {
            var root = new RootProjectPermissionsDTO { Invite = RootPermissionSetting.Deny, ManageDrawings = RootPermissionSetting.Allow };

            root.Update(ProjectPermissionType.Invite, true);
            root.Update(ProjectPermissionType.ManageDrawings, false);
            root.Update(ProjectPermissionType.SaveCopy, true);

            Assert.Equal(RootPermissionSetting.Allow, root.Invite);
            Assert.Equal(RootPermissionSetting.Deny, root.ManageDrawings);
            Assert.Equal(RootPermissionSetting.Deny, root.FullControl);
        }

        /// <summary>
        /// The permissions grid shows each permission under its translated name and help text.
        /// </summary>
        [Fact]
        public void The_permissions_grid_names_each_permission_in_the_users_language()
        {
            var permissions = new ProjectPermissionsDTO();
            PropertyDescriptor invite = TypeDescriptor.GetProperties(permissions)["Invite"];

            Assert.Equal(CoreLoc.Translated.StrSendInvitations, invite.DisplayName);
            Assert.Equal(CoreLoc.Translated.StrUsersCanInviteOthersToThisProject, invite.Description);
        }
    }
}
