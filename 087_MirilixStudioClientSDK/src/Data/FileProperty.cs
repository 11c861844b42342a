using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// Contains document properties when an invitee has joined a session.
    /// </summary>
    public class FileProperty
    {
        /// <summary>
        /// The document's ID (returned in the invite response only)
        /// </summary>
        [XmlElement("ID")] 
        public int DocumentID { get; set; }

        /// <summary>
        /// The name of the document
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Timestamp when the file was Uploaded
        /// </summary>
        public long Uploaded { get; set; }

        /// <summary>
        /// The file's size in bytes.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// The url of the document
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Timestamp when the file was created
        /// </summary>
        public long Created { get; set; }

        /// <summary>
        /// The file's full CRC hash
        /// </summary>
        public string CRC { get; set; }

        /// <summary>
        /// The source of the document
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// The file's downloaded size in bytes.  If this value is less than the total amount, this means that the documents
        /// is being uploaded by the host and not available to attendees.
        /// </summary>
        public int RSize { get; set; }

        /// <summary>
        /// The uploader's user ID
        /// </summary>
        public int UploaderID { get; set; }

        /// <summary>
        /// The uploader's name
        /// </summary>
        public string UploaderName { get; set; }

        /// <summary>
        /// The Project Item ID, this is only set to a value when a session is hosted from a Studio project
        /// and the file was opened from that project.
        /// </summary>
        public int? ProjectItemID { get; set; }
    }
}
