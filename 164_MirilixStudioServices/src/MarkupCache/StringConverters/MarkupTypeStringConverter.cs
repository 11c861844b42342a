/*
 * Maps MarkupType values to and from the names IssueLink, Polygon, SheetLink, WebLink and
 * DocumentLink. MarkupDtoConverter.ToMarkup uses FromString to parse the type that the cache holds
 * as a raw string.
 */
namespace Mirilix.Studio.Services.MarkupCache.StringConverters
{
    public static class MarkupTypeStringConverter
    {
        private const string IssueLinkStr = "IssueLink";
        private const string PolygonStr = "Polygon";
        private const string SheetLinkStr = "SheetLink";
        private const string WebLinkStr = "WebLink";
        private const string DocumentLinkStr = "DocumentLink";

        /// <summary>
        /// A switch on a string uses ordinal, case-sensitive equality, so "polygon" or null matches
        /// no constant and throws ArgumentOutOfRangeException. The error surfaces when a cached
        /// markup row is converted.
        /// </summary>
        public static MarkupType FromString(string str)
        {
            switch (str)
            {
                case IssueLinkStr:
                    return MarkupType.IssueLink;
                case PolygonStr:
                    return MarkupType.Polygon;
                case SheetLinkStr:
                    return MarkupType.SheetLink;
                case WebLinkStr:
                    return MarkupType.WebLink;
                case DocumentLinkStr:
                    return MarkupType.DocumentLink;
                default:
                    throw new System.ArgumentOutOfRangeException($"Cannot convert from string '{str}' to a MarkupType enum type");
            }
        }

        /// <summary>
        /// Inverse of FromString for the five named members. Any other value, such as an undefined
        /// integer cast to MarkupType, reaches the default branch and throws.
        /// </summary>
        public static string ToString(MarkupType markupType)
        {
            switch (markupType)
            {
                case MarkupType.IssueLink:
                    return IssueLinkStr;
                case MarkupType.Polygon:
                    return PolygonStr;
                case MarkupType.SheetLink:
                    return SheetLinkStr;
                case MarkupType.WebLink:
                    return WebLinkStr;
                case MarkupType.DocumentLink:
                    return DocumentLinkStr;
                default:
                    throw new System.ArgumentOutOfRangeException($"Cannot convert from MarkupStatus enum '{markupType.ToString()}' to a string");
            }
        }
    }
}
