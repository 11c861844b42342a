namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Where a session document's content is kept (Document.Location, Session.ContentHost) and
    /// where a document came from (Document.Source).
    /// </summary>
    public static class DocumentUtils
    {
        /// <summary>
        /// The content is the document's Blob in the database.
        /// </summary>
        public const string LOCATION_DB = "DB";

        /// <summary>
        /// The content is in cloud storage; the database keeps no Blob.
        /// </summary>
        public const string LOCATION_CS_AWS = ".studio";

        /// <summary>
        /// The document was checked out from a project into the session.
        /// </summary>
        public const string SOURCE_CLIENT_SESSION = "ClientSession";
    }
}
