/*
 * Maps MarkupLinkStatus to and from the lowercase strings held in the three constants, so a stored
 * status round-trips. Input that matches no constant, or a status without a case, throws
 * ArgumentOutOfRangeException, so a new status needs a constant and a case in both methods.
 */
using System;

namespace Mirilix.Studio.Services.MarkupCache.StringConverters
{
    public static class MarkupLinkStatusStringConverter
    {
        const string ActiveStr = "active";
        const string ArchivedStr = "archived";
        const string DeletedStr = "deleted";
        public static MarkupLinkStatus FromString(string str)
        {
            // Matching is exact and case-sensitive, so "Active" or a null string falls to the
            // default and throws.
            switch (str)
            {
                case ActiveStr:
                    return MarkupLinkStatus.Active;
                case ArchivedStr:
                    return MarkupLinkStatus.Archived;
                case DeletedStr:
                    return MarkupLinkStatus.Deleted;
                default:
                    throw new ArgumentOutOfRangeException($"Cannot convert from string '{str}' to a MarkupLinkStatus enum type");
            }
        }

        public static string ToString(MarkupLinkStatus markupLinkStatus)
        {
            // Only the three named members map; a value cast from another integer reaches the
            // default and throws.
            switch (markupLinkStatus)
            {
                case MarkupLinkStatus.Active:
                    return ActiveStr;
                case MarkupLinkStatus.Archived:
                    return ArchivedStr;
                case MarkupLinkStatus.Deleted:
                    return DeletedStr;
                default:
                    throw new ArgumentOutOfRangeException($"Cannot convert from MarkupLinkStatus enum '{markupLinkStatus}' to a string");
            }
        }
    }
}
