/*
 * Defines a date column that stores a default style and a display format in bua. The style is one
 * of None, Current or Custom and is kept as a PDF name of the enum member; None is stored by
 * removing the key. The XML constructor, SetData and the property setters share the same rules:
 * unknown style names map to None and a missing format falls back to "MM/dd/yy". The static
 * helpers convert between DateTime and date strings through PDFDate.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Columns
{
    public class BSIColumnItemDate : BSIColumnItem
    {
        public enum BSIColumnItemDateDefaultStyle
        {
            None,
            Current,
            Custom,
        }

        internal BSIColumnItemDate(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex) : base(pColumns, pDict, pRealIndex)
        {
        }

        /// <summary>
        /// A missing or empty DefaultStyle element leaves the style as None, which removes the key
        /// instead of storing a None name.
        /// </summary>
        internal BSIColumnItemDate(BSIColumns pColumns, XmlNode pXmlNode) : base(pColumns, pXmlNode)
        {
            var defaultStyle = BSIColumnItemDateDefaultStyle.None;

            XmlNode defaultStyleNode = pXmlNode.SelectSingleNode("DefaultStyle");
            if (defaultStyleNode != null && defaultStyleNode.FirstChild != null)
            {
                defaultStyle = BSIColumnItemDateStyleFromName(defaultStyleNode.FirstChild.Value);
            }

            if (defaultStyle != BSIColumnItemDateDefaultStyle.None)
            {
                bua["DefaultStyle"] = new PDFName(defaultStyle.ToString(), false);
            }
            else
            {
                bua.Remove("DefaultStyle");
            }

            // A Format element with no text falls back to the "MM/dd/yy" format, the same one the
            // Format getter returns when the key is missing.
            XmlNode formatStyleNode = pXmlNode.SelectSingleNode("Format");
            if (formatStyleNode != null && formatStyleNode.FirstChild != null)
            {
                bua["Format"] = new PDFString(formatStyleNode.FirstChild.Value);
            }
            else
            {
                bua["Format"] = new PDFString("MM/dd/yy");
            }
        }

        internal override void SaveToXml(XmlTextWriter pXmlTextWriter)
        {
            base.SaveToXml(pXmlTextWriter);

            // DefaultStyle is always written, even as "None", which a later load maps back to None
            // and removes.
            pXmlTextWriter.WriteElementString("DefaultStyle", DefaultStyle.ToString());
            pXmlTextWriter.WriteElementString("Format", Format);
        }

        protected override void GetData(Dictionary<string, string> pData)
        {
            base.GetData(pData);

            pData.Add("DefaultStyle", DefaultStyle.ToString());
            pData.Add("Format", Format);
        }

        /// <summary>
        /// The style and format are replaced from the dictionary; a missing key resets the style to
        /// None and the format to "MM/dd/yy" rather than keeping the current values.
        /// </summary>
        protected internal override void SetData(Dictionary<string, string> pData)
        {
            base.SetData(pData);

            var defaultStyle = BSIColumnItemDateDefaultStyle.None;
            string defaultStyleStr;
            if (pData.TryGetValue("DefaultStyle", out defaultStyleStr))
            {
                defaultStyle = BSIColumnItemDateStyleFromName(defaultStyleStr);
            }

            if (defaultStyle != BSIColumnItemDateDefaultStyle.None)
            {
                bua["DefaultStyle"] = new PDFName(defaultStyle.ToString(), false);
            }
            else
            {
                bua.Remove("DefaultStyle");
            }

            string formatStr;
            if (pData.TryGetValue("Format", out formatStr))
            {
                bua["Format"] = new PDFString(formatStr);
            }
            else
            {
                bua["Format"] = new PDFString("MM/dd/yy");
            }
        }

        internal override string Subtype { get { return "Date"; } }
        internal override Columns.BSIColumnItem.BSIColumnItemType Type { get { return BSIColumnItemType.Date; } }

        public BSIColumnItemDateDefaultStyle DefaultStyle
        {
            get
            {
                // A missing key or a value that is not a PDFName reads as None.
                var name = bua["DefaultStyle"] as PDFName;
                if (name != null)
                {
                    return BSIColumnItemDateStyleFromName(name.Value);
                }

                return BSIColumnItemDateDefaultStyle.None; 
            }
            set
            {
                m_oColumns.docInternal.Edit();

                if (value != BSIColumnItemDateDefaultStyle.None)
                {
                    bua["DefaultStyle"] = new PDFName(value.ToString(), false);
                }
                else
                {
                    bua.Remove("DefaultStyle");
                }
            }
        }

        /// <summary>
        /// True only for the Current and Custom styles.
        /// </summary>
        public override bool HasDefaultValue
        {
            get
            {
                return DefaultStyle != BSIColumnItemDateDefaultStyle.None;
            }
        }

        /// <summary>
        /// Enum.IsDefined matches member names exactly, so differently cased or unknown names give
        /// None instead of throwing.
        /// </summary>
        static internal BSIColumnItemDateDefaultStyle BSIColumnItemDateStyleFromName(string pName)
        {
            var enameT = typeof(BSIColumnItemDateDefaultStyle);
            if (Enum.IsDefined(enameT, pName))
            {
                return (BSIColumnItemDateDefaultStyle)Enum.Parse(enameT, pName);
            }

            return BSIColumnItemDateDefaultStyle.None;
        }

        static public string EncodeDate(DateTime pDate)
        {
            return new PDFDate(pDate).DateString.Value;
        }

        /// <summary>
        /// A null or empty string gives DateTime.MinValue without calling PDFDate.
        /// </summary>
        static public DateTime DecodeDate(string pDate)
        {
            if (String.IsNullOrEmpty(pDate))
            {
                return DateTime.MinValue;
            }

            return new PDFDate(pDate).DateTime;
        }

        public string Format
        {
            get
            {
                PDFString defaultFormat = bua["Format"] as PDFString;
                if (defaultFormat != null)
                {
                    return defaultFormat.Value;
                }

                return "MM/dd/yy";
            }
            set
            {
                m_oColumns.docInternal.Edit();

                bua["Format"] = new PDFString(value);
            }
        }
    }
}
