namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Class representing an abort of the operation to check in a project file from S3.
    /// </summary>
    public class AbortS3CheckinProjectFileRequest
    {
        /// <summary>
        /// Request data for aborting an S3 project file check-in; the matching operation always
        /// rejects it.
        /// </summary>
        private string _userToken;

        /// <summary>
        /// User token given to the client after it begins checking in a project file to an S3 content host.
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
        /// Zero when omitted; the ID is not checked against the project here.
        /// </summary>
        private int _projectItemID;

        /// <summary>
        /// ProjectItem that is being checked in.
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
