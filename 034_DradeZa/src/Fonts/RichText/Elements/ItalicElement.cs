/*
 * An italic run that reports ImplicitItalic as true whatever its styles say. Saving writes an i
 * element that holds only its children, with no style attributes. Nothing is written when HasText
 * is false.
 */
using System.Xml;
using System.Xml.Linq;


namespace DradeZa.Fonts.RichText.Elements
{
    public class ItalicElement : AElement
    {
        internal ItalicElement(PDFRichText pRichText, AElement pParent, XElement pElement) : base(pRichText, pParent, pElement)
        {
        }

        public ItalicElement(PDFRichText pRichText, AElement pParent) : base(pRichText, pParent)
        {
        }

        public override bool ImplicitItalic
        {
            get { return true; }
        }

        internal override void SaveXML(XmlWriter pWriter)
        {
            if (!HasText)
                return;

            pWriter.WriteStartElement("i");
            foreach (var pObject in m_oObjects)
                pObject.SaveXML(pWriter);
            pWriter.WriteEndElement();
        }
    }
}
