using System.ComponentModel;
using Mirilix.Core.Localization;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;
using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;

namespace Mirilix.Tests.Part223
{
    public class SessionPermissionsDtoTests
    {
        /// <summary>
        /// A session's root permissions as the server lists them: printing is set with the others, and
        /// a type with no root setting (invite) changes nothing.
        /// </summary>
        [Fact]
        public void The_servers_root_session_permissions_set_printing_and_an_invite_changes_nothing()
        {
            var root = new RootSessionPermissionsDTO { Markup = RootPermissionSetting.Allow };

            root.Update(SessionPermissionType.PrintCopy, true);
            root.Update(SessionPermissionType.Markup, false);
            root.Update(SessionPermissionType.Invite, true);

            Assert.Equal(RootPermissionSetting.Allow, root.PrintCopy);
            Assert.Equal(RootPermissionSetting.Deny, root.Markup);
            Assert.Equal(default(RootPermissionSetting), root.FullControl);
        }

        /// <summary>
        /// A group's session permissions start unset; the permissions grid names printing in the user's
        /// language.
        /// </summary>
        [Fact]
        public void A_groups_session_permissions_start_unset_and_the_grid_names_printing_in_the_users_language()
        {
            var group = new SessionPermissionsDTO();
            group.Update(SessionPermissionType.SaveCopy, false);
            PropertyDescriptor print = TypeDescriptor.GetProperties(group)["PrintCopy"];

            Assert.Equal(PermissionSetting.Default, group.PrintCopy);
            Assert.Equal(PermissionSetting.Deny, group.SaveCopy);
            Assert.Equal(CoreLoc.Translated.StrFeaturePrint, print.DisplayName);
        }
    }
}
