using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// This is a struct, so assigning or passing a Markup copies it; setting IsPendingUpload or
    /// other fields on an element read from a List changes only the copy. The short element names
    /// such as S, PN and RC are the wire names, and changing them breaks reading and writing of
    /// existing data.
    /// </summary>
    public struct Markup
    {
        /// <summary>
        /// The GUID for this markup
        /// </summary>
        [XmlElement("ID")]
        public long MarkupID { get; set; }

        /// <summary>
        /// The size of this markup in bytes
        /// </summary>
        [XmlElement("S")]
        public int Size { get; set; }

        /// <summary>
        /// The CRC of the markup.  Hash is not modified so should not be trusted for anything, other than party line grouping.
        /// </summary>
        [XmlElement("CRC")]
        public string CRC { get; set; }

        /// <summary>
        /// The last modified ticks
        /// </summary>
        [XmlElement("Mod")]
        public DateTime Modified { get; set; }

        /// <summary>
        /// The UserID of the user who made this markup
        /// </summary>
        [XmlElement("UID")]
        public int UserID { get; set; }

        /// <summary>
        /// The page that the markup is on
        /// </summary>
        [XmlElement("PN")]
        public int PageNumber { get; set; }

        /// <summary>
        /// The markup type
        /// </summary>
        [XmlElement("T")]
        public string Type { get; set; }

        /// <summary>
        /// The number of resources associated with this markup
        /// </summary>
        [XmlElement("RC")]
        public int ResourceCount { get; set; }

        /// <summary>
        /// The total size of all resources for this markup in bytes
        /// </summary>
        [XmlElement("RS")]
        public int ResourceSize { get; set; }

        /// <summary>
        /// The markup sort key
        /// </summary>
        [XmlElement("SK")]
        public double SortKey { get; set; }

        /// <summary>
        /// The popup data for this markup
        /// </summary>
        [XmlElement("PP")]
        public string Popup { get; set; }

        /// <summary>
        /// The list of markup resources for this markup
        /// </summary>
        [XmlElement("MRN")]
        public List<MarkupResource> MarkupResources { get; set; }

        /// <summary>
        /// The max size of the markup in bytes, a markup that exceeds this size is deemed to large and will be disallowed
        /// </summary>
        [XmlElement("BLOB")]
        public string Blob { get; set; }

        /// <summary>
        /// The type of markup that is represented by this data, this value is always NULL except for stamp markups where it is
        /// set to BASE, or GRD.
        /// </summary>
        public string IconType { get; set; }

        /// <summary>
        /// Flag indicating if the markup requires an additional upload for it's markup resource.
        /// </summary>
        [XmlIgnore]
        public bool IsPendingUpload { get; set; }
    }
}
