/*
 * A paragraph that reads right-to-left direction from its dir attribute and writes it back as a p
 * element, followed by the paragraph styles and children. Unlike the bold, italic and span runs,
 * it is written even when it has no text.
 */
using System.Xml;
using System.Xml.Linq;


namespace DradeZa.Fonts.RichText.Elements
{
    public class ParagraphElement : AElement
    {
        private bool m_bRightToLeft;
        public const string DIR = "dir";
        public const string DIR_RTL = "rtl";


        internal ParagraphElement(PDFRichText pRichText , AElement pParent, XElement pElement) : base(pRichText, pParent, pElement)
        {
        }

        internal ParagraphElement(PDFRichText pRichText, AElement pParent)
            : base(pRichText, pParent)
        {
        }

        /// <summary>
        /// The flag is reset first, so a missing or empty dir gives left-to-right. The comparison
        /// ignores case, so "RTL" also counts. Direction is read before the base parses the rest of
        /// the element.
        /// </summary>
        protected override void Parse(XElement pElement)
        {
            m_bRightToLeft = false;
            var dir = pElement.Attribute(DIR);
            if (dir != null)
            {
                var pstr = dir.Value;
                if (!string.IsNullOrEmpty(pstr))
                    m_bRightToLeft = pstr.ToLower() == DIR_RTL;
            }
            base.Parse(pElement);
        }


        internal override void SaveXML(XmlWriter pWriter)
        {
            pWriter.WriteStartElement("p");
            // The dir attribute is written only for right-to-left, so left-to-right relies on the
            // attribute being absent.
            if (m_bRightToLeft)
                pWriter.WriteAttributeString(DIR, DIR_RTL);

            m_oPDFRichText.SaveXMLStyles(m_oStyles, pWriter);

            foreach (var pObject in m_oObjects)
                pObject.SaveXML(pWriter);

            pWriter.WriteEndElement();
        }

        public bool RightToLeft
        {
            get { return m_bRightToLeft; }
            set { m_bRightToLeft = value; }
        }
    }
}
