/*
 * Holds one chat entry that XmlSerializer reads and writes under short element names. The message
 * text lives in ChatText, which the serializer skips, and travels as a CDATA section through
 * ChatTextCData instead, so markup characters in it are not escaped.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Mirilix.Studio.Data.ResponseObjects
{
	public class Chat
	{
		[XmlElement("TS")]
		public long TimeStamp { get; set; }

		[XmlIgnore]
		public string ChatText { get; set; }
		[XmlElement("T")]
		public XmlCDataSection ChatTextCData
		{
			// Each read builds a throwaway XmlDocument only to create the CDATA node.
			get
			{
                XmlDocument document = new XmlDocument();
				return document.CreateCDataSection(ChatText);
			}
			set
			{
				this.ChatText = value.Value;
			}
		}

		[XmlElement("N")]
		public string UserName { get; set; }
		[XmlElement("DID")]
		public int DocumentID { get; set; }
		[XmlElement("PP")]
		public string PagePosition { get; set; }
		[XmlElement("UID")]
		public int UserID { get; set; }
		[XmlElement("TP")]
		public int Type { get; set; }
		[XmlElement("MID")]
		public string MarkupIDs { get; set; }
		[XmlElement("CID")]
		public int HistoryID { get; set; }
        [XmlElement("SEQ")]
        public int SequenceID { get; set; }
        [XmlElement("TDP")]
        public string ThreeDPosition { get; set; }
        [XmlElement("IT")]
        public string IconType { get; set; }
	}
}
