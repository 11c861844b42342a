/*
 * Represents an italic span of rich text: it always reports implicit italic and, when it has text,
 * saves its children inside an "i" tag.
 */
namespace DradeZa.Fonts.RichText.Elements
{
    using System.Xml;

    public class ItalicElement : AElement
    {
        internal ItalicElement(PDFRichText pRichText, AElement pParent, XmlNode pNode)
            : base(pRichText, pParent, pNode)
        {
        }

        public override bool ImplicitItalic
        {
            get { return true; }
        }

        internal override void SaveXML(XmlWriter pWriter)
        {
            // When HasText is false nothing is written, not even an empty "i" tag.
            if (HasText)
            {
                // write element
                pWriter.WriteStartElement("i");

                // write child
                foreach (AElement oObject in m_oObjects)
                {
                    oObject.SaveXML(pWriter);
                }

                // finish element
                pWriter.WriteEndElement();
            }
        }
    }
}
