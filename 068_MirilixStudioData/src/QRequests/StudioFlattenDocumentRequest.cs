using System;

namespace Mirilix.Studio.Data.QRequests
{
    /// <summary>
    /// Encapsulates message to go on MSMQ to request a session to be generated 
    /// on a client's machine for flattening a project file.
    /// </summary>
    public class StudioFlattenDocumentRequest
    {
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
        public int UserID { get; set; }
        /// <summary>
        /// The SharedItem.ID of a view.
        /// </summary>
        public int SharedItemID { get; set; }
        /// <summary>
        /// Name of the project file to flatten.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Set by the sender when the message is queued.
        /// </summary>
        public DateTime SendTime { get; set; }
    }
}
