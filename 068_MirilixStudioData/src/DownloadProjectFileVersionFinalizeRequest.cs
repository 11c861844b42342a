/*
 * Identifies the user, project, item and transfer to close once a chunked download is done. The
 * finalize operation checks project access and Read folder permission, then resolves the item,
 * then wipes the transfer's cache.
 */
namespace Mirilix.Studio.Data
{
    public class DownloadProjectFileVersionFinalizeRequest
    {
        private string userToken;
        private string publicProjectID;
        /// <summary>
        /// Checked for Read folder permission and resolved as a project item before the cache is
        /// wiped.
        /// </summary>
        private int projectItemID;
        private int revsionID;
        /// <summary>
        /// Must match the key used for the chunk requests, since it selects which transfer's cache
        /// is wiped.
        /// </summary>
        private string downloadKey;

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

        public int RevsionID
        {
            get
            {
                return this.revsionID;
            }

            set
            {
                this.revsionID = value;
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
    }
}
