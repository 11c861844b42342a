// Called by DataLoader (from an element, attribute or text node), DataGroup / DataModel / DataBinder / Form /
// InstanceManager (SetFlatTextValue, SetRichTextValue), Field / ExclusionGroup / XFAImage (FlatTextValue,
// RichTextValue, DataValues, FlatTextAsRichText) and FieldLayoutContent (IsNull). The value is read from and written
// to the XML node the value was loaded from, so the datasets packet stays current; rich text is one XHTML element.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.PictureClause;

namespace Mirilix.Core.XFA.DOMData
{
    internal class DataValue : XFAData
    {
        private static XNamespace _xHTMLNamespace = XNamespace.Get("http://www.w3.org/1999/xhtml");
        private static XNamespace _xsiNamespace = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
        private static IReadOnlyDictionary<String, Type> _childrenClassKeys = new Dictionary<String, Type>() {
            { "dataValue", typeof(DataValue) }
        };

        public override String className
        {
            get { return "dataValue"; }
        }

        public override IReadOnlyDictionary<String, Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }

        public DataValue(String pName) : base(pName) { }

        public DataValue(XElement pElem) : base(pElem) { }

        public DataValue(XAttribute pAttr) : base(pAttr, pAttr.Name.LocalName) { }

        public DataValue(XText pText) : base(pText, string.Empty) { }

        public override Boolean IsAttribute
        {
            get { return XMLDomNode is XAttribute; }
        }

        /// <summary>
        /// The element holds one XHTML element (set by DataLoader or SetRichTextValue).
        /// </summary>
        public Boolean IsRichTextValue { get; set; }

        public IReadOnlyList<DataValue> DataValues
        {
            get { return DirectChildren.OfType<DataValue>().ToList(); }
        }

        /// <summary>
        /// Null: marked xsi:nil="true", or holding no text.
        /// </summary>
        public Boolean IsNull
        {
            get
            {
                var elem = XMLDomNode as XElement;
                if (elem != null && (string)elem.Attribute(_xsiNamespace + "nil") == "true")
                    return true;
                return !IsRichTextValue && string.IsNullOrEmpty(FlatTextValue);
            }
        }

        public String FlatTextValue
        {
            get
            {
                if (XMLDomNode is XElement) return (XMLDomNode as XElement).Value;
                if (XMLDomNode is XAttribute) return (XMLDomNode as XAttribute).Value;
                if (XMLDomNode is XText) return (XMLDomNode as XText).Value;
                return string.Empty;
            }
        }

        public String RichTextValue
        {
            get
            {
                var elem = XMLDomNode as XElement;
                if (IsRichTextValue && elem != null && elem.Elements().Any())
                    return elem.Elements().First().ToString(SaveOptions.DisableFormatting);
                return FlatTextAsRichText(FlatTextValue);
            }
        }

        /// <summary>
        /// Plain text as the XHTML body that rich text fields hold.
        /// </summary>
        public static String FlatTextAsRichText(String pText)
        {
            return new XElement(_xHTMLNamespace + "body", new XElement(_xHTMLNamespace + "p", pText ?? string.Empty)).ToString(SaveOptions.DisableFormatting);
        }

        public void SetFlatTextValue(String pValue, Boolean pBroadcastChange = true)
        {
            pValue = pValue ?? string.Empty;
            if (XMLDomNode is XElement) (XMLDomNode as XElement).Value = pValue;
            else if (XMLDomNode is XAttribute) (XMLDomNode as XAttribute).Value = pValue;
            else if (XMLDomNode is XText) (XMLDomNode as XText).Value = pValue;
            IsRichTextValue = false;
            OnValueChanged(new ValueChangedEventArgs(pBroadcastChange));
        }

        /// <summary>
        /// Text that is not one XML element is kept as flat text.
        /// </summary>
        public void SetRichTextValue(String pValue, Boolean pBroadcastChange = true)
        {
            var elem = XMLDomNode as XElement;
            XElement rich = null;
            try
            {
                if (!string.IsNullOrEmpty(pValue)) rich = XElement.Parse(pValue);
            }
            catch (System.Xml.XmlException)
            {
            }
            if (elem == null || rich == null)
            {
                SetFlatTextValue(pValue, pBroadcastChange);
                return;
            }
            elem.ReplaceNodes(rich);
            IsRichTextValue = true;
            OnValueChanged(new ValueChangedEventArgs(pBroadcastChange));
        }

        /// <summary>
        /// A value in the bind picture's form becomes canonical, as Field does with its ui picture.
        /// </summary>
        public override void ConvertToCanonical(PictureClauseParser pParser)
        {
            if (pParser == null || IsRichTextValue)
                return;
            string value = FlatTextValue;
            if (!string.IsNullOrEmpty(value) && pParser.Validate(value))
                SetFlatTextValue(pParser.InputParse(value), false);
        }
    }
}
