/*
 * Maps MarkupStatus values to and from the lowercase strings active, deleted and archived. Each
 * direction throws ArgumentOutOfRangeException for any value it does not know.
 */
namespace Mirilix.Studio.Services.MarkupCache.StringConverters
{
    public static class MarkupStatusStringConverter
    {
        private const string ActiveStr = "active";
        private const string DeletedStr = "deleted";
        private const string ArchivedStr = "archived";

        /// <summary>
        /// Matching is exact and case-sensitive, so "Active" or a null string falls to the default
        /// branch and throws.
        /// </summary>
        public static MarkupStatus FromString(string str)
        {
            switch (str)
            {
                case ActiveStr:
                    return MarkupStatus.Active;
                case DeletedStr:
                    return MarkupStatus.Deleted;
                case ArchivedStr:
                    return MarkupStatus.Archived;
                default:
                    throw new System.ArgumentOutOfRangeException($"Cannot convert from string '{str}' to a MarkupStatus enum type");
            }
        }

        /// <summary>
        /// The default branch catches enum values outside the three named members, such as an
        /// integer cast to MarkupStatus.
        /// </summary>
        public static string ToString(MarkupStatus markupStatus)
        {
            switch (markupStatus)
            {
                case MarkupStatus.Active:
                    return ActiveStr;
                case MarkupStatus.Archived:
                    return ArchivedStr;
                case MarkupStatus.Deleted:
                    return DeletedStr;
                default:
                    throw new System.ArgumentOutOfRangeException($"Cannot convert from MarkupStatus enum '{markupStatus.ToString()}' to a string");
            }
        }
    }
}
