/*
 * Holds one markup record exchanged as XML, with each property mapped to a short element name;
 * Modified is a DateTime here, while MarkupResource keeps its Modified as a long.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    public class Markup
    {
        [XmlElement("ID")] public int MarkupID { get; set; }
        [XmlElement("S")] public int Size { get; set; }
        [XmlElement("CRC")] public string CRC { get; set; }
        [XmlElement("Mod")] public DateTime Modified { get; set; }
        [XmlElement("UID")] public int UserID { get; set; }
        [XmlElement("PN")] public int PageNumber { get; set; }
        [XmlElement("T")] public string Type { get; set; }
        [XmlElement("RC")] public int ResourceCount { get; set; }
        [XmlElement("RS")] public int ResourceSize { get; set; }
        [XmlElement("SK")] public double SortKey { get; set; }
        [XmlElement("PP")] public string Popup { get; set; }
        /// <summary>
        /// With XmlElement on a list, each resource is written as a repeated MRN element directly
        /// inside the markup, with no wrapping element around them.
        /// </summary>
        [XmlElement("MRN")] public List<MarkupResource> MarkupResources { get; set; }
        [XmlElement("BLOB")] public string Blob { get; set; }
    }
}
