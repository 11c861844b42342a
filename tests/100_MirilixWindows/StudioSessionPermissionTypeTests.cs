extern alias revu100;
using Mirilix.Studio.Client;
using Mirilix.Utilities.Collaboration;
using revu100::Mirilix.Windows.Tabs.Studio.Extensions;
using Xunit;
using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;

namespace Mirilix.Tests.Part100
{
    public class StudioSessionPermissionTypeTests
    {
        /// <summary>
        /// The permissions a session's settings carry (type, allowed) land on the session's fields:
        /// an attendee's set takes Allow/Deny for the type named and keeps Default for the rest; the
        /// root set does the same over its own settings.
        /// </summary>
        [Fact]
        public void SessionPermissionsLandOnTheirFields()
        {
            var attendee = new SessionPermissionsDTO();
            SessionPermissionType.PrintCopy.Update(attendee, false);
            SessionPermissionType.AddDocuments.Update(attendee, true);

            Assert.Equal(PermissionSetting.Deny, attendee.PrintCopy);
            Assert.Equal(PermissionSetting.Allow, attendee.AddDocuments);
            Assert.Equal(PermissionSetting.Default, attendee.Markup);

            var root = new RootSessionPermissionsDTO();
            SessionPermissionType.Markup.Update(root, true);
            SessionPermissionType.SaveCopy.Update(root, false);

            Assert.Equal(RootPermissionSetting.Allow, root.Markup);
            Assert.Equal(RootPermissionSetting.Deny, root.SaveCopy);
        }

        /// <summary>
        /// A permission the session's fields have no place for (inviting) leaves them as they were.
        /// </summary>
        [Fact]
        public void APermissionWithoutAFieldLeavesTheSessionUnchanged()
        {
            var attendee = new SessionPermissionsDTO();
            SessionPermissionType.Invite.Update(attendee, true);

            Assert.Equal(PermissionSetting.Default, attendee.SaveCopy);
            Assert.Equal(PermissionSetting.Default, attendee.PrintCopy);
            Assert.Equal(PermissionSetting.Default, attendee.Markup);
            Assert.Equal(PermissionSetting.Default, attendee.AddDocuments);
        }
    }
}
