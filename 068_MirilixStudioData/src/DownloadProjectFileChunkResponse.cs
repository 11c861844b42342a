namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Defines the response for the DownloadProjectFileChunk operation.
    /// </summary>
    public class DownloadProjectFileChunkResponse : StudioResponse
    {
        /// <summary>
        /// The data blob representing the document chunk requested.
        /// </summary>
        public byte[] Blob { get; set; }

        /// <summary>
        /// The absolute position in bytes of the resource at which to perform the operation for the next request.
        /// </summary>
        public int ChunkPosition { get; set; }
    }
}
