/*
 * Defines a text column whose only extra setting is a multiline flag stored in bua. The flag
 * defaults to true in the XML constructor and in the getter when the key is missing, so only an
 * explicit false turns it off. GetData always writes the flag and SetData requires it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using DradeZa.PDFTypes;

namespace DradeZa.Columns
{
    public class BSIColumnItemText : BSIColumnItem
    {
        internal BSIColumnItemText(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex) : base(pColumns, pDict, pRealIndex)
        {
        }

        internal BSIColumnItemText(BSIColumns pColumns, XmlNode pXmlNode) : base(pColumns, pXmlNode)
        {
            XmlNode formatStyleNode = pXmlNode.SelectSingleNode("Multiline");
            // A missing or empty Multiline element gives true; text that is neither true nor false
            // makes Boolean.Parse throw.
            bool multiline = (formatStyleNode != null && formatStyleNode.FirstChild != null) ? Boolean.Parse(formatStyleNode.FirstChild.Value) : true;
            bua["Multiline"] = new PDFBool(multiline);
        }

        internal override void SaveToXml(XmlTextWriter pXmlTextWriter)
        {
            base.SaveToXml(pXmlTextWriter);

            pXmlTextWriter.WriteElementString("Multiline", Multiline.ToString());
        }

        protected override void GetData(Dictionary<string, string> pData)
        {
            base.GetData(pData);

            pData.Add("Multiline", Multiline.ToString());
        }

        protected internal override void SetData(Dictionary<string, string> pData)
        {
            base.SetData(pData);

            // The Multiline key must be present and hold a boolean string, or the lookup or
            // Boolean.Parse throws.
            bool multiline = Boolean.Parse(pData["Multiline"]);
            bua["Multiline"] = new PDFBool(multiline);
        }

        internal override string Subtype { get { return "Text"; } }
        internal override Columns.BSIColumnItem.BSIColumnItemType Type { get { return BSIColumnItemType.Text; } }

        public bool Multiline
        {
            get
            {
                PDFBool check = bua["Multiline"] as PDFBool;
                // A missing key or a value that is not a PDFBool reads as true.
                return ((check == null) || check.Value);
            }
            set
            {
                m_oColumns.docInternal.Edit();

                bua["Multiline"] = new PDFBool(value);
            }
        }
    }
}
