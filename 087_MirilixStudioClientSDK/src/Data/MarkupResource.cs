using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// Contains information about a markup resource.
    /// </summary>
    public class MarkupResource
    {
        /// <summary>
        /// The GUID for this markup resource.
        /// </summary>
        [XmlElement("ID")]
        public long MarkupResourceID { get; set; }

        /// <summary>
        /// The size of the data for this markup resource in bytes.
        /// </summary>
        [XmlElement("S")]
        public int Size { get; set; }

        /// <summary>
        /// The CRC of the resource.
        /// </summary>
        [XmlElement("CRC")]
        public string CRC { get; set; }

        /// <summary>
        /// The name or description of the resource.
        /// </summary>
        [XmlElement("N")]
        public string Name { get; set; }

        /// <summary>
        /// The modified time of the resource in UTC Ticks.
        /// </summary>
        [XmlElement("Mod")]
        public long Modified { get; set; }

        /// <summary>
        /// The ID of the markup that this resource is associated with.
        /// </summary>
        [XmlElement("MID")]
        public int MarkupID { get; set; }

        /// <summary>
        /// The ID of the document that this markup is associated with (from the markup that is associated with this resource).
        /// </summary>
        [XmlElement("DID")]
        public int DocumentID { get; set; }

        /// <summary>
        /// The user that added this markup resource.
        /// </summary>
        [XmlElement("UID")]
        public int UserID { get; set; }
    }
}
