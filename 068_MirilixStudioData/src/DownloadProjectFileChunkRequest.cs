namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Defines the request for the DownloadProjectFileChunk operation.
    /// </summary>
    public class DownloadProjectFileChunkRequest
    {
        /// <summary>
        /// The user session token of the requester.
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// The public ID of the Studio project.
        /// </summary>
        public string PublicProjectID { get; set; }

        /// <summary>
        /// The ID of the document to download.
        /// </summary>
        public int ProjectItemID { get; set; }

        /// <summary>
        /// A key associated with the download, unique to the combination of user, file ID, and file version.
        /// </summary>
        public string DownloadKey { get; set; }

        /// <summary>
        /// The size in bytes of the chunk to download.
        /// </summary>
        public int ChunkSize { get; set; }

        /// <summary>
        /// The absolute position in bytes of the resource at which to perform the operation.
        /// </summary>
        public int ChunkPosition { get; set; }
    }
}
