using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// Markups represent an annotation on a PDF file which may be purely graphical (such as a red freehand highlight),
    /// functional (such as an "in-place" text amount), or even URL (such as a link to a webpage).
    /// Markups are saved in Studio as a BLOB xml element. The inner XML of this element is Base64 encoded, and this 
    /// encoded data is the Blob property of this class. 
    /// </summary>
    public struct Markup
    {
        /// <summary>
        /// Gets or sets the markup ID.
        /// </summary>
        /// <value>
        /// The markup ID.
        /// </value>
        [XmlElement("ID")]
        public int MarkupID { get; set; }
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
        /// Gets or sets the modified.
        /// </summary>
        /// <value>
        /// The modified.
        /// </value>
        [XmlElement("Mod")]
        public DateTime Modified { get; set; }
        /// <summary>
        /// Gets or sets the ID of the user who created the markup.
        /// </summary>
        /// <value>
        /// The user ID.
        /// </value>
        [XmlElement("UID")]
        public int UserID { get; set; }
        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        /// <value>
        /// The page number.
        /// </value>
        [XmlElement("PN")]
        public int PageNumber { get; set; }
        /// <summary>
        /// Gets or sets the type (ellipse, polygon, cloud, callout, text, etc...)
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [XmlElement("T")]
        public string Type { get; set; }
        /// <summary>
        /// Gets or sets the resource count.
        /// </summary>
        /// <value>
        /// The resource count.
        /// </value>
        [XmlElement("RC")]
        public int ResourceCount { get; set; }
        /// <summary>
        /// Gets or sets the resource size.
        /// </summary>
        /// <value>
        /// The resource size.
        /// </value>
        [XmlElement("RS")]
        public int ResourceSize { get; set; }
        /// <summary>
        /// Gets or sets the sort key.
        /// </summary>
        /// <value>
        /// The sort key.
        /// </value>
        [XmlElement("SK")]
        public double SortKey { get; set; }
        /// <summary>
        /// Gets or sets the popup.
        /// </summary>
        /// <value>
        /// The popup.
        /// </value>
        [XmlElement("PP")]
        public string Popup { get; set; }
        /// <summary>
        /// Gets or sets the resources.
        /// </summary>
        /// <value>
        /// The resources.
        /// </value>
        [XmlElement("MRN")]
        public List<MarkupResource> MarkupResources { get; set; }
        /// <summary>
        /// Gets or sets the blob.
        /// </summary>
        /// <value>
        /// The blob.
        /// </value>
        [XmlElement("BLOB")]
        public string Blob { get; set; }// Base64 encoded
        /// <summary>
        /// Gets or sets the icon used. Only used for Stamps.
        /// </summary>
        public string IconType { get; set; }
        /// <summary>
        /// Used only by client as placeholder. Not returned by API.
        /// </summary>
        [XmlIgnore]
        public bool IsPendingUpload { get; set; }
    }
}
