/*
 * Holds the fields for asking for one chunk of a download (token, session, view, download key,
 * chunk size and position). The response sends back the chunk's bytes and its position, along with
 * the shared response fields.
 */
namespace Mirilix.Studio.Data
{

    /// <summary>
    /// Studio API Download3DViewChunkRequest class.
    /// </summary>
    public class Download3DViewChunkRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int ViewID { get; set; }
        public string DownloadKey { get; set; }
        public int ChunkSize { get; set; }
        public int ChunkPosition { get; set; }
    }

    public class Download3DViewChunkResponse : StudioResponse
    {
        public byte[] Blob { get; set; }

        public int ChunkPosition { get; set; }
    }
}
