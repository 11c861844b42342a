/*
 * Element for a "b" tag: it forces bold during font resolution and saves itself as a "b" element
 * wrapping its children's XML, writing nothing when no text lies below it.
 */
using System.Xml;

namespace DradeZa.Fonts.RichText.Elements
{
    public class BoldElement: AElement
    {
        public BoldElement(PDFRichText pRichText, AElement pParent, XmlNode pNode)
            : base(pRichText, pParent, pNode)
        {
        }

        public override bool ImplicitBold
        {
            get
            {
                return true;
            }
        }

        internal override void SaveXML(XmlWriter pWriter)
        {
            if (!this.HasText) return;
            pWriter.WriteStartElement("b");
            foreach (AElement pdElement in m_oObjects)
            {
                pdElement.SaveXML(pWriter);
            }
            pWriter.WriteEndElement();
           
        }
    }
}
