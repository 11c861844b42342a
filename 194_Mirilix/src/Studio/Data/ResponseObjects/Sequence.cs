/*
 * Holds a sequence record whose Data string is embedded in the XML as a child element rather than
 * as escaped text.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
	public class Sequence
	{
		[XmlElement("ID")]
		public int SequenceID { get; set; }
        [XmlElement("UID")]
        public int UserID { get; set; }
        [XmlIgnore]
        public string Data { get; set; }
		[XmlElement("DATA")]
		public XmlNode DataXmlNode
		{
			// Data must hold well-formed XML with a single root element, or LoadXml throws.
			get
			{
                XmlDocument document = new XmlDocument();
				document.LoadXml(this.Data);
				return document.DocumentElement;
			}
			set
			{
				this.Data = value.OuterXml;
			}
		}
	}
}
