using System;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// A class representing a Chat sent between attendees
    /// </summary>
    public class Chat
    {
        /// <summary>
        /// The chat timestamp.
        /// </summary>
        [XmlElement("TS")]
        public long TimeStamp { get; set; }

        /// <summary>
        /// The chat text
        /// </summary>
        [XmlElement("T")]
        public string ChatText { get; set; }

        /// <summary>
        /// The user name
        /// </summary>
        [XmlElement("N")]
        public string UserName { get; set; }

        /// <summary>
        /// The document ID, this will be 0 if this chat is not attached to a document.
        /// </summary>
        [XmlElement("DID")]
        public int DocumentID { get; set; }

        /// <summary>
        /// The page position Or Chat attachment position
        /// </summary>
        [XmlElement("PP")]
        public string PagePosition { get; set; }

        /// <summary>
        /// The UID of the user that sent this chat
        /// </summary>
        [XmlElement("UID")]
        public int UserID { get; set; }

        /// <summary>
        /// The chat type, this is a <see cref="SDK.Enumerations.ChatType"/> value.
        /// </summary>
        [XmlElement("TP")]
        public int Type { get; set; }

        /// <summary>
        /// A comma seperated list of markup IDs associated with this chat
        /// </summary>
        [XmlElement("MID")]
        public string MarkupIDs { get; set; }

        /// <summary>
        /// The Comment History ID in the document history table
        /// </summary>
        [XmlElement("CID")]
        public int HistoryID { get; set; }

        /// <summary>
        /// The Sequence ID associated with this chat
        /// </summary>
        [XmlElement("SEQ")]
        public int SequenceID { get; set; }

        /// <summary>
        /// A csv value of 3 doubles representing the 3D position of this chat in the current 3D view.
        /// </summary>
        [XmlElement("TDP")]
        public string ThreeDPosition { get; set; }

        /// <summary>
        /// If this chat is tied to a stamp markup, this value will contain the icon type of the stamp:
        /// GRD (guideline), BASE (baseline), or NULL
        /// </summary>
        [XmlElement("IT")]
        public string IconType { get; set; }
    }
}
