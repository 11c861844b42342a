/*
 * A bold run that reports ImplicitBold as true whatever its styles say. Saving writes a b element
 * that holds only its children, with no style attributes. Nothing is written when HasText is
 * false.
 */
using System.Xml;
using System.Xml.Linq;


namespace DradeZa.Fonts.RichText.Elements
{
    public class BoldElement : AElement
    {
        public BoldElement(PDFRichText pRichText, AElement pParent, XElement pElement) : base(pRichText, pParent, pElement)
        {
        }

        public BoldElement(PDFRichText pRichText, AElement pParent) : base(pRichText, pParent)
        {
        }

        public override bool ImplicitBold
        {
            get { return true; }
        }

        internal override void SaveXML(XmlWriter pWriter)
        {
            if (!HasText)
                return;

            pWriter.WriteStartElement("b");
            foreach (var pObject in m_oObjects)
                pObject.SaveXML(pWriter);
            pWriter.WriteEndElement();
        }
    }
}
