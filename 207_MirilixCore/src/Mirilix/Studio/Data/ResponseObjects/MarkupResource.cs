using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// One resource attached to a markup; the short element names used by the service come from the
    /// XmlElement attributes, so renaming a property is safe but changing an attribute breaks the
    /// wire format.
    /// </summary>
    public class MarkupResource
    {
        /// <summary>
        /// Gets or sets the markup resource ID.
        /// </summary>
        /// <value>
        /// The markup resource ID.
        /// </value>
        [XmlElement("ID")]
        public int MarkupResourceID { get; set; }
        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        [XmlElement("S")]
        public int Size { get; set; }
        /// <summary>
        /// Gets or sets the CRC.
        /// </summary>
        /// <value>
        /// The CRC.
        /// </value>
        [XmlElement("CRC")]
        public string CRC { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [XmlElement("N")]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the modified.
        /// </summary>
        /// <value>
        /// The modified.
        /// </value>
        [XmlElement("Mod")]
        public long Modified { get; set; }
        /// <summary>
        /// Gets or sets the markup ID.
        /// </summary>
        /// <value>
        /// The markup ID.
        /// </value>
        [XmlElement("MID")]
        public int MarkupID { get; set; }
        /// <summary>
        /// Gets or sets the document ID.
        /// </summary>
        /// <value>
        /// The document ID.
        /// </value>
        [XmlElement("DID")]
        public int DocumentID { get; set; }
        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        /// <value>
        /// The user ID.
        /// </value>
        [XmlElement("UID")]
        public int UserID { get; set; }
    }
}
