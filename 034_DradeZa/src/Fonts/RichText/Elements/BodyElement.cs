/*
 * Represents the top-level body of a rich-text tree. Parsing reads an API version from an
 * attribute in the XFA data namespace. Saving writes an XHTML body element with fixed XFA
 * attributes, the body styles and every child, even when there is no text. Style lookups that miss
 * the body fall back to the rich-text defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using DradeZa.Dependencies;


namespace DradeZa.Fonts.RichText.Elements
{
    public class BodyElement : AElement
    {
        private const string KEY_XMLNS = "xmlns";
        private const string KEY_XFA = "xfa";
        private const string KEY_CONTENTTYPE = "contentType";
        private const string KEY_APIVERSION = "APIVersion";
        private const string KEY_SPEC = "spec";

        private const string XMLNS_VALUE = "http://www.w3.org/1999/xhtml";
        private const string XMLNS_XFA_VALUE = "http://www.xfa.org/schema/xfa-data/1.0/";
        private const string XFA_CONTENTTYPE = "text/html";
        private const string XFA_APIVERSION_PREFIX = "DradeZaRevu:";
        private const string XFA_SPEC_VERSION = "2.2.0";

        private const string XML_SERIALIZATION_VERSION_NUMBER = "2018";

        internal BodyElement(PDFRichText pRichText, XElement pElement) : base(pRichText, null, pElement)
        {
            ParseIndividualStyles();
        }

        internal BodyElement(PDFRichText pRichText) : base(pRichText, null)
        {
        }

        public string ApiVersion { get; private set; }

        /// <summary>
        /// Builds a copy item holding the body's copy styles with vertical-align removed, so a
        /// vertical alignment never becomes part of the default group.
        /// </summary>
        internal IRichTextCopyItemItem GenerateDefaultGroup()
        {
            var padLine = PDFFactory.Internal.CreateRichTextCopyItemItem(null);
            var styles = GetStylesForCopy();
            styles.Remove("vertical-align");
            padLine.Styles = styles;
            return padLine;
        }

        /// <summary>
        /// Adopts the group's style dictionary as the body's own after dropping vertical-align,
        /// then re-parses the individual styles so the values derived from them match the new set.
        /// </summary>
        internal void SetDefaultGroup(IRichTextCopyItemItem pGroup)
        {
            var styles = pGroup.Styles;
            styles.Remove("vertical-align");
            m_oStyles = styles;
            ParseIndividualStyles();
        }

        /// <summary>
        /// Distance counts lookup levels: one for the body itself and a second when the key is
        /// absent and the rich-text default is returned. A body hit adds 1 and a miss adds 2.
        /// </summary>
        protected override string GetStyleHelper(string pKey, ref int pDistance)
        {
            pDistance ++;
            string value = null;
            if (m_oStyles.TryGetValue(pKey, out value))
                return value;

            pDistance ++;
            return m_oPDFRichText.GetDefaultStyle(pKey);
        }

        protected override void Parse(XElement pElement)
        {
            base.Parse(pElement);
            var apiV = pElement.Attribute(XName.Get(KEY_APIVERSION, XMLNS_XFA_VALUE));
            if (apiV != null)
            {
                var apiVstring = apiV.Value;
                if (!string.IsNullOrEmpty(apiVstring))
                {
                    // For a value such as "DradeZaRevu:2018", the split yields two parts and
                    // ApiVersion becomes "2018". A value with no colon leaves ApiVersion
                    // unchanged.
                    var vers = apiVstring.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (vers.Length > 1)
                        ApiVersion = vers[1];
                    // Margin is zeroed only when the host asks for margin migration and the
                    // version text contains "acrobat" in any letter case.
                    if (m_oPDFRichText.Host.CheckForMarginMigration && apiVstring.ToLower().Contains("acrobat"))
                        Margin = 0;
                }
            }
        }

        internal override void SaveXML(XmlWriter pWriter)
        {
            pWriter.WriteStartElement("body", XMLNS_VALUE);
            pWriter.WriteAttributeString(KEY_XMLNS, KEY_XFA, null, XMLNS_XFA_VALUE);
            pWriter.WriteAttributeString(KEY_CONTENTTYPE, XMLNS_XFA_VALUE, XFA_CONTENTTYPE);
            // The written version is always the fixed prefix plus the serialization number, not
            // the ApiVersion read while parsing.
            var apiVersion = XFA_APIVERSION_PREFIX + XML_SERIALIZATION_VERSION_NUMBER;
            pWriter.WriteAttributeString(KEY_APIVERSION, XMLNS_XFA_VALUE, apiVersion);
            pWriter.WriteAttributeString(KEY_SPEC, XMLNS_XFA_VALUE, XFA_SPEC_VERSION);

            m_oPDFRichText.SaveXMLStyles(m_oStyles, pWriter);

            foreach (var pObject in m_oObjects)
                pObject.SaveXML(pWriter);

            pWriter.WriteEndElement();
        }
    }
}
