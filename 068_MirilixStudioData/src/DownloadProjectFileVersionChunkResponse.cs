/*
 * Holds one chunk of a file version download.
 */
namespace Mirilix.Studio.Data
{
    public class DownloadProjectFileVersionChunkResponse : StudioResponse
    {
        private byte[] blob;

        /// <summary>
        /// The offset for the next request: the request position plus the Blob length, or -1 with a
        /// null Blob when nothing was returned.
        /// </summary>
        private int chunkPosition;

        public byte[] Blob
        {
            get
            {
                return this.blob;
            }

            set
            {
                this.blob = value;
            }
        }

        public int ChunkPosition
        {
            get
            {
                return this.chunkPosition;
            }

            set
            {
                this.chunkPosition = value;
            }
        }
    }
}
