/*
 * Describes one read in a chunked file version download. The operation checks the user's project
 * access and Read folder permission, then asks the transfer named by DownloadKey for a chunk at
 * ChunkPosition of ChunkSize.
 */
namespace Mirilix.Studio.Data
{
    public class DownloadProjectFileVersionChunkRequest
    {
        private string userToken;
        private string publicProjectID;
        /// <summary>
        /// Checked for Read folder permission before any bytes are returned.
        /// </summary>
        private int projectItemID;
        private int revisionID;
        /// <summary>
        /// Names the DownloadChunkTransfer to read from; the finalize request passes the same key
        /// so that transfer's cache can be wiped.
        /// </summary>
        private string downloadKey;
        private int chunkSize;
        /// <summary>
        /// The client sends back the ChunkPosition from each response: position 0 with a 4096-byte
        /// blob gives 4096 next, and -1 means no more data.
        /// </summary>
        private int chunkPosition;

        public string UserToken
        {
            get
            {
                return this.userToken;
            }

            set
            {
                this.userToken = value;
            }
        }

        public string PublicProjectID
        {
            get
            {
                return this.publicProjectID;
            }

            set
            {
                this.publicProjectID = value;
            }
        }

        public int ProjectItemID
        {
            get
            {
                return this.projectItemID;
            }

            set
            {
                this.projectItemID = value;
            }
        }

        public int RevisionID
        {
            get
            {
                return this.revisionID;
            }

            set
            {
                this.revisionID = value;
            }
        }

        public string DownloadKey
        {
            get
            {
                return this.downloadKey;
            }

            set
            {
                this.downloadKey = value;
            }
        }

        public int ChunkSize
        {
            get
            {
                return this.chunkSize;
            }

            set
            {
                this.chunkSize = value;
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
