namespace Mirilix.Framework.DMS
{
    /// <summary>
    /// This class is a container for information you need to check files in.  The actual content
    /// is assumed by the Session, and might be different depending on how the remote service is 
    /// implemented.  This token should be provided to the BeginCheckInFile() method, to indicate
    /// what type of check in you're doing.
    /// </summary>
    public class DMSCheckInToken
    {
        /// <summary>
        /// Optional comments to check in with the file
        /// </summary>
        public string Comment 
        { 
            get { return _comment; }
            private set { _comment = value; }
        }
        private string _comment;

        /// <summary>
        /// Kind of checkin you're doing
        /// </summary>
        public CheckInMode CheckInMode 
        { 
            get { return _checkInMode; }
            private set { _checkInMode = value; }
        }
        private CheckInMode _checkInMode;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pComment">Comments to associate with the checkin, not supported by all session</param>
        /// <param name="pMode">Determines when a check in occurs</param>
        public DMSCheckInToken(string pComment, CheckInMode pMode)
        {
            // Both values are fixed here because the setters are private. Any change needs a new
            // token.
            Comment = pComment;
            CheckInMode = pMode;
        }
    }
}
