namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Class representing an abort of the operation to add a project file from S3.
    /// </summary>
    public class AbortS3AddProjectFileRequest
    {
        /// <summary>
        /// Request data for aborting an S3 project file add; the operation that consumes it rejects
        /// every abort as unsupported.
        /// </summary>
        private string _userToken;

        /// <summary>
        /// User token given to the client after it begins adding a project file to an S3 content host.
        /// </summary>
        public string UserToken
        {
            get
            {
                return this._userToken;
            }
            set
            {
                this._userToken = value;
            }
        }

        private string _publicProjectID;

        /// <summary>
        /// Public identifier for the Project.
        /// </summary>
        public string PublicProjectID
        {
            get
            {
                return this._publicProjectID;
            }
            set
            {
                this._publicProjectID = value;
            }
        }

        /// <summary>
        /// Defaults to zero when the client omits it; nothing here checks that the item exists.
        /// </summary>
        private int _projectItemID;

        /// <summary>
        /// ProjectItem that would contain the project file.
        /// </summary>
        public int ProjectItemID
        {
            get
            {
                return this._projectItemID;
            }
            set
            {
                this._projectItemID = value;
            }
        }
    }
}
