namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Encapsulation of Copy request.
    /// </summary>
    public class BeginCopyProjectFileRequest
    {
        /// <summary>
        /// Request to copy a project file into a folder under a new name, on a background thread.
        /// </summary>
        private string _userToken;

        /// <summary>
        /// User token given to the client after it begins a session.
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
        /// Public project identifier.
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

        private int _projectItemID;

        /// <summary>
        /// ProjectItem ID.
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

        /// <summary>
        /// Checked for ReadWrite permission and also used as the parent when building the new path.
        /// </summary>
        private int _destinationFolderID;

        /// <summary>
        /// Destination folder ID.
        /// </summary>
        public int DestinationFolderID
        {
            get
            {
                return this._destinationFolderID;
            }
            set
            {
                this._destinationFolderID = value;
            }
        }

        /// <summary>
        /// Combined with the destination path and checked against linked PDF names in that folder.
        /// </summary>
        private string _newFileName;

        /// <summary>
        /// New file name.
        /// </summary>
        public string NewFileName
        {
            get
            {
                return this._newFileName;
            }
            set
            {
                this._newFileName = value;
            }
        }

        /// <summary>
        /// The async result is supplied by the caller; the worker reports success or failure only
        /// through this object.
        /// </summary>
        private CopyProjectFileAsyncResult _statusAsyncResult;

        /// <summary>
        /// Local caller's async result to update with progress.
        /// </summary>
        public CopyProjectFileAsyncResult ClientAsyncResult
        {
            get
            {
                return this._statusAsyncResult;
            }
            set
            {
                this._statusAsyncResult = value;
            }
        }
    }
}
