/*
 * Represents the root body of a rich-text string, holding its own styles and child elements. It
 * reads them from XML and writes them back as an XHTML body with XFA attributes. Style lookup
 * checks the body before deferring to the owning rich text, and copy items move body styles
 * between texts without vertical alignment.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

using DradeZa.Annotations;
using DradeZa.Forms.JavaScript;
using DradeZa.Fonts.RichText.Elements.Implementation;

namespace DradeZa.Fonts.RichText.Elements
{
    public class BodyElement : AElement
    {
        internal BodyElement(PDFRichText pRichText, XmlNode pNode) : base(pRichText, null, pNode) {}
        internal BodyElement(PDFRichText pRichText) : base(pRichText, null) {}

        /// <summary>
        /// Builds a copy item from the body's copy styles, with vertical-align removed so the copy
        /// never carries it.
        /// </summary>
        internal RichTextCopyItem.RichTextCopyItemItem GetCopyItem()
        {
            var item = new RichTextCopyItem.RichTextCopyItemItem(null);

            var localStyles = this.GetStylesForCopy();
            localStyles.Remove("vertical-align");

            item.Styles = localStyles;

            return item;
        }

        /// <summary>
        /// Replaces the body's styles with the item's, minus vertical-align, then reparses the
        /// individual style values from them.
        /// </summary>
        internal void LoadCopyItem(RichTextCopyItem.RichTextCopyItemItem item)
        {
            var newStyles = item.Styles;
            newStyles.Remove("vertical-align");
            m_oStyles = newStyles;

            this.ParseIndividualStyles();
        }
        
        /// <summary>
        /// pDistance grows by one for the body's own styles and by two when the key falls through
        /// to the rich text.
        /// </summary>
        protected override string GetStyleHelper(string pKey, ref int pDistance)
        {
            pDistance++;
            string value;
            if (this.m_oStyles.TryGetValue(pKey, out value)) return value;

            pDistance++;
            return this.m_oPDFRichText.GetStyleHelper(pKey);
        }
        protected override void Parse(XmlNode pNode)
        {
            base.Parse(pNode);
            var freeText = this.m_oPDFRichText.Annotation as AnnotationFreeText;

            if (freeText != null)
            {
                // Only free-text annotations are checked. An APIVersion containing "acrobat" in
                // any letter case sets the margin to zero.
                var nodeAPIVersion = pNode.Attributes.GetNamedItem("APIVersion", "http://www.xfa.org/schema/xfa-data/1.0/");
                if (nodeAPIVersion != null)
                {
                    var strAPIVersion = nodeAPIVersion.Value;
                    if (!string.IsNullOrEmpty(strAPIVersion))
                    {
                        var bIsAdobe = strAPIVersion.ToLower().Contains("acrobat");
                        if (bIsAdobe)
                        {
                            // Acrobat has an XFA spec which adds the BodyElement's margin twice, so fudge it.
                            this.Margin = 0;
                        }
                    }
                }
            }
        }

        internal override void SaveXML(XmlWriter pWriter)
        {
            pWriter.WriteStartElement("body", "http://www.w3.org/1999/xhtml");
            pWriter.WriteAttributeString("xmlns", "xfa", null, "http://www.xfa.org/schema/xfa-data/1.0/");
            pWriter.WriteAttributeString("contentType", "http://www.xfa.org/schema/xfa-data/1.0/", "text/html");
            
            // Records this writer's API version in the same attribute that Parse inspects.
            var strAPIVersion = "DradeZaRevu:" + this.m_oPDFRichText.Annotation.Document.Documents.GetAPIVersion();
            pWriter.WriteAttributeString("APIVersion", "http://www.xfa.org/schema/xfa-data/1.0/", strAPIVersion);
            
            pWriter.WriteAttributeString("spec", "http://www.xfa.org/schema/xfa-data/1.0/", "2.2.0");
            
            this.m_oPDFRichText.SaveStyles(this.m_oStyles, pWriter);

            // Children are written after the styles, nested inside the body element.
            foreach(var element in this.m_oObjects)
                element.SaveXML(pWriter);

            pWriter.WriteEndElement();
        }
    }
}
