/*
 * A span run written as a span element with its styles and children, and skipped entirely when it
 * has no text. Its tab indent comes from its own tab count instead of from a parent.
 */
using System.Xml;
using System.Xml.Linq;


namespace DradeZa.Fonts.RichText.Elements
{
    public class SpanElement : AElement
    {
        internal SpanElement(PDFRichText pRichText, AElement pParent, XElement pElement) : base(pRichText, pParent, pElement)
        {
        }

        internal SpanElement(PDFRichText pRichText, AElement pParent) : base(pRichText, pParent)
        {
        }

        internal override void SaveXML(XmlWriter pWriter)
        {
            if (!HasText)
                return;
            
            pWriter.WriteStartElement("span");

            m_oPDFRichText.SaveXMLStyles(m_oStyles, pWriter);

            foreach (var pObject in m_oObjects)
                pObject.SaveXML(pWriter);
            pWriter.WriteEndElement();
        }

        public override float TabIndent
        {
            // For example, 2 tabs at an interval of 20 give an indent of 40.
            get { return _tabCount * _tabInterval; }
        }

        protected override void ParseTab()
        {
            base.ParseTab();

            // When tabs were counted and the first child is text, Clear reduces that text to a
            // single space.
            if (_tabCount > 0 && 
                m_oObjects.Count > 0 &&
                m_oObjects[0] is TextElement)
                (m_oObjects[0] as TextElement).Clear();
        }
    }
}
