namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The keys of an alert subject's data, as the clients send them with a markup alert.
    /// </summary>
    internal static class AlertSubjectDataType
    {
        internal const string AlertSubjectDocumentName = "DocumentName";
        internal const string AlertSubjectMarkupComment = "MarkupComment";
        internal const string AlertSubjectMarkupStatus = "MarkupStatus";
        internal const string AlertSubjectMarkupSpace = "MarkupSpace";
        internal const string AlertSubjectMarkupLayer = "MarkupLayer";
        internal const string AlertSubjectPageLabel = "PageLabel";
    }

    /// <summary>
    /// The kinds of alert subject (AlertSubject.Type).
    /// </summary>
    internal static class ASubjectType
    {
        /// <summary>
        /// The subject is a markup; its Value is the markup's ID.
        /// </summary>
        internal const string MARKUP = "MarkupID";
    }
}
