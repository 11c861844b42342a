using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Sequence whose payload travels as embedded XML under DATA, while Data holds that same XML as
    /// a string.
    /// </summary>
    public class Sequence
    {
        /// <summary>
        /// Gets or sets the sequence ID.
        /// </summary>
        /// <value>
        /// The sequence ID.
        /// </value>
        [XmlElement("ID")]
        public int SequenceID { get; set; }
        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        /// <value>
        /// The user ID.
        /// </value>
        [XmlElement("UID")]
        public int UserID { get; set; }
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        [XmlIgnore]
        public string Data { get; set; }
        /// <summary>
        /// Xmls the node of the data.
        /// </summary>
        /// <value>
        /// Used only by Studio.
        /// </value>
        [XmlElement("DATA")]
        public XmlNode DataXmlNode
        {
            // Data must hold a well-formed XML document when this is read, otherwise LoadXml
            // throws.
            get
            {
                // A fresh document on every read, so changes made to the returned node are not
                // written back to Data.
                XmlDocument temp = new XmlDocument();
                temp.LoadXml(Data);
                return temp.DocumentElement;
            }
            set
            {
                // Keeps the whole element including its own tag, so a later read returns an
                // element with the same root.
                Data = value.OuterXml;
            }
        }
    }
}
