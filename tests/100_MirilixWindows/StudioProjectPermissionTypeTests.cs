extern alias revu100;
using Mirilix.Studio.Client;
using Mirilix.Utilities.Collaboration;
using revu100::Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using revu100::Mirilix.Windows.Tabs.Studio.Extensions;
using Xunit;
using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;
using ProjectPermissionType = Mirilix.Utilities.Collaboration.ProjectPermissionType;

namespace Mirilix.Tests.Part100
{
    public class StudioProjectPermissionTypeTests
    {
        /// <summary>
        /// The permissions a server sends for a project (type, allowed) land on the property grid's
        /// fields: a user's or group's set takes Allow/Deny for the type named and keeps Default for
        /// the rest; the root set does the same over its own settings.
        /// </summary>
        [Fact]
        public void ServerPermissionsLandOnTheirFields()
        {
            var user = new ProjectPermissionsDTO();
            ProjectPermissionType.ReviseFiles.Update(user, false);
            ProjectPermissionType.Invite.Update(user, true);

            Assert.Equal(PermissionSetting.Deny, user.ReviseFiles);
            Assert.Equal(PermissionSetting.Allow, user.Invite);
            Assert.Equal(PermissionSetting.Default, user.AddItems);

            var root = new RootProjectPermissionsDTO();
            ProjectPermissionType.UndoCheckouts.Update(root, true);
            ProjectPermissionType.DeleteItems.Update(root, false);

            Assert.Equal(RootPermissionSetting.Allow, root.UndoCheckouts);
            Assert.Equal(RootPermissionSetting.Deny, root.DeleteItems);
        }
    }
}
