/*
 * Holds a list of font records that all belong to one font file, with that file's name and time
 * stamp, and converts the list to and from XML. Parse rebuilds the list from the child "Record"
 * elements of a node, and WriteXml writes the list back out as a "RecordCollection" element. Items
 * added through AddItem are written only if they are SystemFontItem instances.
 */
namespace DradeZa.Fonts.Cache.FontItem
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    
    using Mirilix.Fonts;
    using DradeZa.Util;
    
    public class SystemFontItemCollection : SystemFontItem, IFontMatchCollectionItem
    {
        private List<AFontItem> _FontItems;
        
        internal SystemFontItemCollection(string pFileName, DateTime pTimeStamp)
            : base(pFileName, pTimeStamp)
        {
            this._FontItems = new List<AFontItem>();
        }
        
        /// <summary>
        /// _FontItems is assigned only in Parse, not in this constructor.
        /// </summary>
        internal SystemFontItemCollection(XmlNode pXmlNode)
            : base(pXmlNode)
        {
        }
        
        public List<AFontItem> FontItems
        {
            get
            {
                return this._FontItems;
            }
        }
        
        protected override void Parse(XmlNode pNode)
        {
            this._FontItems = new List<AFontItem>();
            XmlNode xmlNode = pNode.Attributes.GetNamedItem("FileName");
            this.m_sFileName = xmlNode.Value;
            xmlNode = pNode.Attributes.GetNamedItem("TimeStamp");
            // The time stamp is read with the same English culture that WriteXml uses for its "G"
            // format, so a written value parses back the same way.
            this.m_oTimeStamp = DateTime.Parse(xmlNode.Value, PDFUtil.ENGLISH_CULTURE_INFO);
            // Each "Record" child becomes one SystemFontItem, kept in document order.
            XmlNodeList records = pNode.SelectNodes("Record");
            if (records != null)
            {
                foreach (XmlNode node in records)
                {
                    SystemFontItem item = new SystemFontItem(node);
                    this._FontItems.Add(item);
                }
            }
        }
        
        internal override void WriteXml(XmlTextWriter pXmlWriter)
        {
            // An empty collection writes nothing at all, not even an empty RecordCollection
            // element.
            if (this._FontItems.Count == 0)
            {
                return;
            }
            pXmlWriter.WriteStartElement("RecordCollection");
            pXmlWriter.WriteAttributeString("FileName", this.m_sFileName);
            pXmlWriter.WriteAttributeString("TimeStamp", this.m_oTimeStamp.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
            foreach (AFontItem m_FontItem in this._FontItems)
            {
                // Items that are not SystemFontItem, including null entries, are skipped without
                // any error.
                SystemFontItem fontItem = m_FontItem as SystemFontItem;
                if (fontItem == null)
                {
                    continue;
                }
                fontItem.WriteXml(pXmlWriter);
            }
            pXmlWriter.WriteEndElement();
        }
        
        public void AddItem(IFontMatchItem pItem)
        {
            // Because of the as-cast, an item that is not an AFontItem is stored as null, and
            // WriteXml later skips it.
            this._FontItems.Add(pItem as AFontItem);
        }
    }
}
