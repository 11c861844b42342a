using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class SessionPermissionTypeExtensions
    {
        /// <summary>
        /// Root permissions use RootPermissionSetting; the overload below sets the same four fields
        /// with PermissionSetting. Offline maps to SaveCopy and Upload to AddDocuments.
        /// </summary>
        public static void Update(this SessionPermissionType pSessionPermissionType, RootSessionPermissionsDTO pRootSessionPermissions, bool pAllow)
        {
            switch (pSessionPermissionType)
            {
                case SessionPermissionType.Markup:
                    pRootSessionPermissions.Markup = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Disallow;
                    break;
                case SessionPermissionType.Printing:
                    pRootSessionPermissions.PrintCopy = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Disallow;
                    break;
                case SessionPermissionType.Offline:
                    pRootSessionPermissions.SaveCopy = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Disallow;
                    break;
                case SessionPermissionType.Upload:
                    pRootSessionPermissions.AddDocuments = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Disallow;
                    break;
                // Other permission types leave the DTO unchanged.
                default:
                    break;
            }
        }

        public static void Update(this SessionPermissionType pSessionPermissionType, SessionPermissionsDTO pSessionPermissions, bool pAllow)
        {
            switch (pSessionPermissionType)
            {
                case SessionPermissionType.Markup:
                    pSessionPermissions.Markup = pAllow ? PermissionSetting.Allow : PermissionSetting.Disallow;
                    break;
                case SessionPermissionType.Printing:
                    pSessionPermissions.PrintCopy = pAllow ? PermissionSetting.Allow : PermissionSetting.Disallow;
                    break;
                case SessionPermissionType.Offline:
                    pSessionPermissions.SaveCopy = pAllow ? PermissionSetting.Allow : PermissionSetting.Disallow;
                    break;
                case SessionPermissionType.Upload:
                    pSessionPermissions.AddDocuments = pAllow ? PermissionSetting.Allow : PermissionSetting.Disallow;
                    break;
                default:
                    break;
            }
        }
    }
}
