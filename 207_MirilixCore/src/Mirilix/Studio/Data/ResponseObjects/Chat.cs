using System;
using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Chat message; text travels as a CDATA section so markup characters in it reach the service
    /// without escaping.
    /// </summary>
    public class Chat
    {
        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        [XmlElement("TS")]
        public long TimeStamp { get; set; }
        /// <summary>
        /// Gets or sets the chat text.
        /// </summary>
        /// <value>
        /// The chat text.
        /// </value>
        [XmlIgnore]
        public string ChatText { get; set; }
        /// <summary>
        /// Gets or sets the chat text CData.
        /// </summary>
        /// <value>
        /// The chat text C data.
        /// </value>
        [XmlElement("T")]
        public XmlCDataSection ChatTextCData
        {
            // Builds a new CDATA node on each read; writing to that node does not change ChatText.
            get
            {
                // The document only serves as a factory for the node and is thrown away.
                XmlDocument temp = new XmlDocument();
                return temp.CreateCDataSection(ChatText);
            }
            // Only the node's text is kept, so the serializer's node is not retained.
            set
            {
                ChatText = value.Data;
            }
        }
        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        [XmlElement("N")]
        public string UserName { get; set; }
        /// <summary>
        /// Gets or sets the document ID.
        /// </summary>
        /// <value>
        /// The document ID.
        /// </value>
        [XmlElement("DID")]
        public int DocumentID { get; set; }
        /// <summary>
        /// Gets or sets the page position.
        /// </summary>
        /// <value>
        /// The page position.
        /// </value>
        [XmlElement("PP")]
        public string PagePosition { get; set; }
        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        /// <value>
        /// The user ID.
        /// </value>
        [XmlElement("UID")]
        public int UserID { get; set; }
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [XmlElement("TP")]
        public int Type { get; set; }
        /// <summary>
        /// Gets or sets the markup I ds.
        /// </summary>
        /// <value>
        /// The markup I ds.
        /// </value>
        [XmlElement("MID")]
        public string MarkupIDs { get; set; }
        /// <summary>
        /// Gets or sets the history ID.
        /// </summary>
        /// <value>
        /// The history ID.
        /// </value>
        [XmlElement("CID")]
        public int HistoryID { get; set; }
        /// <summary>
        /// Gets or sets the sequence ID.
        /// </summary>
        /// <value>
        /// The sequence ID.
        /// </value>
        [XmlElement("SEQ")]
        public int SequenceID { get; set; }
        /// <summary>
        /// Gets or sets the 3D position.
        /// </summary>
        /// <value>
        /// The 3D position.
        /// </value>
        [XmlElement("TDP")]
        public string ThreeDPosition { get; set; }
        /// <summary>
        /// Gets or sets the type of the icon.
        /// </summary>
        /// <value>
        /// The type of the icon.
        /// </value>
        [XmlElement("IT")]
        public string IconType { get; set; }
    }
}
