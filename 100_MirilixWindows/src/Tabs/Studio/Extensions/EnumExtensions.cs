/*
 * Turns Studio enum values into display text by handing each value to an EnumDescriptionConverter
 * built for that enum's type. Every overload creates a new converter on each call and returns its
 * ConvertToString result. The only special case is a file state of CheckedOut, which shows the
 * lock owner.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class EnumExtensions
    {
        public static string ToDisplayString(this StorageLocationType pEnumeration)
        {
            var converter = new EnumDescriptionConverter(typeof(StorageLocationType));

            return converter.ConvertToString(pEnumeration);
        }

        public static string ToDisplayString(this ProjectItemHistoryRecordType pEnumeration)
        {
            var converter = new EnumDescriptionConverter(typeof(ProjectItemHistoryRecordType));

            return converter.ConvertToString(pEnumeration);
        }

        /// <summary>
        /// pLockOwner is read only when the state is CheckedOut; for every other state it is
        /// ignored.
        /// </summary>
        public static string ToDisplayString(this ProjectFileState pEnumeration, string pLockOwner)
        {
            if (pEnumeration == ProjectFileState.CheckedOut)
            {
                // The StrLockedBy resource is used as a format string with the owner as its first
                // argument; a null owner formats as an empty string.
                return string.Format(Properties.Resources.StrLockedBy, pLockOwner);
            }

            // All states other than CheckedOut, including CheckedOutByMe and InSession, go through
            // the converter like the other overloads.
            var converter = new EnumDescriptionConverter(typeof(ProjectFileState));

            return converter.ConvertToString(pEnumeration);
        }

        public static string ToDisplayString(this ProjectType pEnumeration)
        {
            var converter = new EnumDescriptionConverter(typeof(ProjectType));

            return converter.ConvertToString(pEnumeration);
        }

        public static string ToDisplayString(this RootPermissionSetting pEnumeration)
        {
            var converter = new EnumDescriptionConverter(typeof(RootPermissionSetting));

            return converter.ConvertToString(pEnumeration);
        }

        public static string ToDisplayString(this OrganizationUnitType pEnumeration)
        {
            var converter = new EnumDescriptionConverter(typeof(OrganizationUnitType));

            return converter.ConvertToString(pEnumeration);
        }

        public static string ToDisplayString(this PermissionSetting pEnumeration)
        {
            var converter = new EnumDescriptionConverter(typeof(PermissionSetting));

            return converter.ConvertToString(pEnumeration);
        }
    }
}
