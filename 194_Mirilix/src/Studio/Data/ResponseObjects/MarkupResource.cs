/*
 * Describes one resource belonging to a markup, serialized under short element names; it refers to
 * its markup, document and user only by integer IDs, and Modified is a long rather than a
 * DateTime.
 */
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    public class MarkupResource
    {
        [XmlElement("ID")] public int MarkupResourceID { get; set; }
        [XmlElement("S")] public int Size { get; set; }
        [XmlElement("CRC")] public string CRC { get; set; }
        [XmlElement("N")] public string Name { get; set; }
        [XmlElement("Mod")] public long Modified { get; set; }
        [XmlElement("MID")] public int MarkupID { get; set; }
        [XmlElement("DID")] public int DocumentID { get; set; }
        [XmlElement("UID")] public int UserID { get; set; }
    }
}
