/*
 * Writes one permission flag onto a session permissions DTO in place, chosen by the
 * SessionPermissionType value. One overload targets the root DTO with RootPermissionSetting
 * values, the other the plain session DTO with PermissionSetting values; both map true to Allow
 * and false to Deny. Each call changes at most one property and returns nothing.
 */
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    using RootSessionPermissionsDTO = Mirilix.Studio.Client.RootSessionPermissionsDTO;
    using SessionPermissionsDTO = Mirilix.Studio.Client.SessionPermissionsDTO;
    using RootPermissionSetting = Mirilix.Studio.Client.RootPermissionSetting;
    using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;

    public static class SessionPermissionTypeExtensions
    {
        /// <summary>
        /// Example: Update(SaveCopy, dto, false) sets dto.SaveCopy to Deny and leaves Markup,
        /// PrintCopy and AddDocuments as they were.
        /// </summary>
        public static void Update(this SessionPermissionType pSessionPermissionType, RootSessionPermissionsDTO pRootSessionPermissions, bool pAllow)
        {
            switch (pSessionPermissionType)
            {
                case SessionPermissionType.Markup:
                    pRootSessionPermissions.Markup = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case SessionPermissionType.PrintCopy:
                    pRootSessionPermissions.PrintCopy = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case SessionPermissionType.SaveCopy:
                    pRootSessionPermissions.SaveCopy = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case SessionPermissionType.AddDocuments:
                    pRootSessionPermissions.AddDocuments = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                // Any permission type other than the four handled leaves the DTO untouched without
                // an error.
                default:
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the root overload, but the values written are PermissionSetting rather
        /// than RootPermissionSetting.
        /// </summary>
        public static void Update(this SessionPermissionType pSessionPermissionType, SessionPermissionsDTO pSessionPermissions, bool pAllow)
        {
            switch (pSessionPermissionType)
            {
                case SessionPermissionType.Markup:
                    pSessionPermissions.Markup = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
                    break;
                case SessionPermissionType.PrintCopy:
                    pSessionPermissions.PrintCopy = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
                    break;
                case SessionPermissionType.SaveCopy:
                    pSessionPermissions.SaveCopy = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
                    break;
                case SessionPermissionType.AddDocuments:
                    pSessionPermissions.AddDocuments = pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
                    break;
                // Unhandled permission types are ignored here as well.
                default:
                    break;
            }
        }
    }
}
