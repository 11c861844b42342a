/*
 * Converts each of the six MarkupLinkType values to a fixed string and back, so link types written
 * as text can be read again unchanged. Both directions share the same six constants, and anything
 * outside them throws ArgumentOutOfRangeException instead of falling back to a default type, so
 * adding a link type means a new constant plus a case in each method.
 */
using System;

namespace Mirilix.Studio.Services.MarkupCache.StringConverters
{
    public static class MarkupLinkTypeStringConverter
    {
        const string IssueStr = "issue";
        const string MarkupStr = "markup";
        const string SheetStr = "sheet";
        /// <summary>
        /// The two multi-word constants are camel case, "sheetVersion" and "projectDocument", and
        /// matching is case-sensitive, so "sheetversion" or "SheetVersion" would not match and
        /// would throw.
        /// </summary>
        const string SheetversionStr = "sheetVersion";
        const string UrlStr = "url";
        const string ProjectDocumentStr = "projectDocument";
        public static MarkupLinkType FromString(string str)
        {
            // A null string or any spelling not listed goes to the default branch and throws;
            // there is no lenient parse.
            switch (str)
            {
                case IssueStr:
                    return MarkupLinkType.Issue;
                case MarkupStr:
                    return MarkupLinkType.Markup;
                case SheetStr:
                    return MarkupLinkType.Sheet;
                case SheetversionStr:
                    return MarkupLinkType.SheetVersion;
                case UrlStr:
                    return MarkupLinkType.Url;
                case ProjectDocumentStr:
                    return MarkupLinkType.ProjectDocument;
                default:
                    throw new ArgumentOutOfRangeException($"Cannot convert from string '{str}' to a MarkupLinkType enum type");
            }
        }

        public static string ToString(MarkupLinkType markupLinkType)
        {
            // Each case returns the same constant that FromString matches, so ToString followed by
            // FromString gives back every named member unchanged.
            switch (markupLinkType)
            {
                case MarkupLinkType.Issue:
                    return IssueStr;
                case MarkupLinkType.Markup:
                    return MarkupStr;
                case MarkupLinkType.Sheet:
                    return SheetStr;
                case MarkupLinkType.SheetVersion:
                    return SheetversionStr;
                case MarkupLinkType.Url:
                    return UrlStr;
                case MarkupLinkType.ProjectDocument:
                    return ProjectDocumentStr;
                default:
                    throw new ArgumentOutOfRangeException($"Cannot convert from MarkupStatus enum '{markupLinkType}' to a string");
            }
        }
    }
}
