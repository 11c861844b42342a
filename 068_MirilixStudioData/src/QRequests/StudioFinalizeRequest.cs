using System;

namespace Mirilix.Studio.Data.QRequests
{
    /// <summary>
    /// Encapsulates message to go on MSMQ to request a finalizing
    /// of a studio sessions.
    /// </summary>
    public class StudioFinalizeRequest
    {
        public int DocumentID { get; set; }
        public string SessionPublicID { get; set; }
        public int ProjectItemID { get; set; }
        public string ProjectPublicID { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Tells the receiver whether to check the document in as part of finalizing.
        /// </summary>
        public bool CheckIn { get; set; }
        /// <summary>
        /// Should the client backend delete the local files?  for most this
        /// will be true, but there are cases where this might need to be set
        /// to false, e.g. if they want to recover the session later.
        /// </summary>
        public bool DeleteLocalFiles { get; set; }
        /// <summary>
        /// Set by the sender when the message is queued.
        /// </summary>
        public DateTime SendTime { get; set; }
    }
}
