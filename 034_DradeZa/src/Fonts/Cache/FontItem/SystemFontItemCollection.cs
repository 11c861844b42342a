/*
 * Stores several system font records that share one font file name and timestamp, and reads and
 * writes them as cache XML. Parse rebuilds the list from each "Record" element found under the
 * given element. WriteXml writes a "RecordCollection" element with the same attributes, followed
 * by each item's own XML. AddNewItem creates an item that takes over the collection's file name
 * and timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DradeZa.Util;

using Mirilix.Fonts;

namespace DradeZa.Fonts.Cache.FontItem
{
	public class SystemFontItemCollection : SystemFontItem, IFontMatchCollectionItem
	{
		private List<SystemFontItem> m_oFontItems;

        public SystemFontItemCollection(String pFileName, DateTime pTimeStamp)
            : base(pFileName, pTimeStamp)
        {
			m_oFontItems = new List<SystemFontItem>();
		}

        /// <summary>
        /// This constructor does not create m_oFontItems, which is why Parse creates the list
        /// itself.
        /// </summary>
        internal SystemFontItemCollection(XElement pXElement)
            : base(pXElement)
        {
		}

		public List<SystemFontItem> FontItems
		{
			get { return m_oFontItems; }
		}

		protected override void Parse(XElement pXElement)
		{
			m_oFontItems = new List<SystemFontItem>();
			XAttribute oAttr = pXElement.Attribute("FileName");
			m_sFileName = oAttr.Value;
			oAttr = pXElement.Attribute("TimeStamp");
			// This uses the same English culture as WriteXml, so the written "G" timestamp reads
			// back the same on any machine.
			m_oTimeStamp = DateTime.Parse(oAttr.Value, PDFUtil.ENGLISH_CULTURE_INFO);

			List<XElement> oRecords = pXElement.Descendants("Record").ToList();
			if (oRecords != null)
			{
				foreach (XElement oFontXML in oRecords)
				{
                	SystemFontItem oFont = new SystemFontItem(oFontXML);
					m_oFontItems.Add(oFont);
				}
			}
		}

		internal override void WriteXml(XmlWriter pXmlWriter)
		{
			// An empty collection writes no element at all, not even the file name or timestamp.
			if (m_oFontItems.Count == 0)
			{
				return;
			}
			pXmlWriter.WriteStartElement("RecordCollection");
			pXmlWriter.WriteAttributeString("FileName", m_sFileName);
			pXmlWriter.WriteAttributeString("TimeStamp", m_oTimeStamp.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
			foreach (object oItem in m_oFontItems)
			{
				SystemFontItem oXMLItem = oItem as SystemFontItem;
				if (oXMLItem != null)
				{
					oXMLItem.WriteXml(pXmlWriter);
				}
			}
			pXmlWriter.WriteEndElement();
		}

        public IFontMatchItem AddNewItem()
        {
            // The new item gets the collection's file name and timestamp, is added to the list,
            // and is returned for the caller to fill in.
            SystemFontItem oNewItem = new SystemFontItem(m_sFileName, m_oTimeStamp);
            FontItems.Add(oNewItem);
            return oNewItem;
        }
	}
}
