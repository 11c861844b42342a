using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.SDK.Data
{
    /// <summary>
    /// A class containing sequence data.  This is used to store sequence data to the cloud.
    /// </summary>
    public class Sequence
    {
        /// <summary>
        /// The Sequence Identifier, if set to 0 it is treated as a new sequence.
        /// </summary>
        [XmlElement("ID")]
        public int SequenceID { get; set; }

        /// <summary>
        /// The UID of the user that started this sequence    
        /// </summary>
        [XmlElement("UID")]
        public int UserID { get; set; }

        /// <summary>
        /// The xml formatted sequence data represented as a string.  This is the data that is uploaded to studio cloud.
        /// </summary>
        [XmlIgnore]
        public String Data { get; set; }
    
        /// <summary>
        /// The actual Xml node for the sequence.  This is used for serialization into an Xml document.
        /// </summary>
        [XmlElement("DATA")]
        public XElement DataXmlNode
        {
            // Data must hold a well-formed XML document with exactly one root element.
            // XDocument.Parse throws on null, empty or malformed text, and serializing a Sequence
            // then fails while it reads this property.
            get
            {
                //Convert the XML Dump to an actual Xml Node to serialize it.  This avoids XmlNodes escaping all of their data.  This is a hack since the node needs to be known ahead of time.
                XDocument xmlRoot = XDocument.Parse(Data);
                // The element is embedded as real XML under DATA rather than as escaped text.
                return xmlRoot.Root;
            }
            set
            {
                // Round-trips the element back into Data; a null value throws here.
                Data = value.ToString();
            }
        }
    }
}
