/*
 * Wraps a single LINQ to XML attribute, element or text node as XMLData. Children, name, value and
 * text-content checks are computed live from that node on each call, with no caching. Namespace
 * declarations and xsi:nil attributes are left out of Children. GetAttribute looks only in the XML
 * Schema instance namespace. SetChildren replaces the wrapped element's whole content.
 */
using Mirilix.XFA.DOMData;
using Mirilix.XFA.Native;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.XFA.DOMXDocumentFactory
{
    internal class XDocumentXMLData : XMLData
    {
        /// <summary>
        /// Names here are matched only within the XML Schema instance namespace by
        /// IsAttributeExcluded, so xsi:nil is dropped from Children while a plain "nil" attribute
        /// with no namespace is kept.
        /// </summary>
        private readonly IList<string> ExcludedAttributes = new List<string> { "nil" }; 
        
        /// <summary>
        /// The three casts are over disjoint LINQ to XML types, so at most one of Attribute,
        /// Element and Text is set; any other XObject, such as a comment or processing instruction,
        /// ends in ArgumentException. XCData derives from XText, so CDATA sections are accepted as
        /// text.
        /// </summary>
        public XDocumentXMLData(XObject xData)
        {
            if (xData == null) throw new ArgumentNullException();
            Attribute = xData as XAttribute;
            Element = xData as XElement;
            Text = xData as XText;
            XObject = xData;
            if (Attribute == null && Element == null && Text == null) throw new ArgumentException();
        }

        /// <summary>
        /// A new list is built on every read: attributes come first, then child nodes in document
        /// order. Attributes and text nodes have no children and yield an empty list.
        /// </summary>
        public override IEnumerable<XMLData> Children
        {
            get
            {
                IList<XMLData> retVal = new List<XMLData>();
                if (IsAttribute || IsText) return retVal;
                if (IsElement)
                {
                    foreach (XAttribute att in Element.Attributes())
                    {
                        if (!IsAttributeExcluded(att)) retVal.Add(new XDocumentXMLData(att));
                    }
                    foreach (XNode childNode in Element.Nodes())
                    {
                        retVal.Add(new XDocumentXMLData(childNode));
                    }
                    return retVal;
                }
                // Not reached in practice, because the constructor rejects any node that is none
                // of the three kinds.
                throw new InvalidOperationException(); // is neither an attribute nor an element nor a text node?
            }
        }
        public override string DataName
        {
            get
            {
                if (Attribute != null) return Attribute.Name.LocalName;
                if (Element != null) return Element.Name.LocalName;
                if (Text != null) return string.Empty;
                throw new InvalidOperationException();
            }
        }
        public override string DataValue
        {
            get
            {
                if (Attribute != null) return Attribute.Value;
                // For an element, XElement.Value concatenates the text of all descendants, not
                // only direct text children.
                if (Element != null) return Element.Value;
                if (Text != null) return Text.Value;
                throw new InvalidOperationException();
            }
        }
        public override bool HasTextContent
        {
            get
            {
                if (Element == null) return false;
                // Only direct children whose NodeType is Text are counted, so nested text and
                // CDATA sections (NodeType CDATA) do not make this true; the loop returns on the
                // first match.
                IEnumerable<XText> textNodes = Element.Nodes().Where(c => c.NodeType == XmlNodeType.Text).Select(c => (XText)c);
                foreach (XText textNode in textNodes)
                {                    
                  return true;
                }
                return false;
            }
        }
        public override bool IsAttribute
        {
            get { return Attribute != null; }
        }
        public override bool IsElement
        {
            get { return Element != null; }
        }
        public override bool IsText
        {
            get { return Text != null; }
        }
        
        /// <summary>
        /// Shared by GetAttribute and IsAttributeExcluded, so both resolve names in the same
        /// namespace.
        /// </summary>
        public override string NullElementNamespace
        {
            get { return "http://www.w3.org/2001/XMLSchema-instance"; }
        }

        
        public override string ContentType
        {
            get
            {
                if (!IsElement) return string.Empty;
                // The attribute is matched by local name in any namespace, so both contentType and
                // xfa:contentType are found; the first match in document order wins.
                XAttribute att = Element.Attributes().Where(a => a.Name.LocalName == "contentType").FirstOrDefault();
                if (att == null) return string.Empty;
                return att.Value;
            }
        }
        
        private XAttribute Attribute { get; set; }
        private XElement Element { get; set; }
        private XText Text { get; set; }
        private XObject XObject { get; set; }

        public override string GetAttribute(XName attributeName)
        {
            if (attributeName == null) return string.Empty;
            XNamespace nullEleNamespace = (XNamespace)NullElementNamespace;
            // The given name becomes a local name inside the XML Schema instance namespace, so
            // GetAttribute("nil") reads xsi:nil. A null name, a wrapped attribute or text node, or
            // a missing attribute all return an empty string.
            XName name = nullEleNamespace + attributeName.ToString();
            if (Element != null)
            {
                XAttribute att = Element.Attribute(name);
                if (att != null) return att.Value;
            }
            return string.Empty;
        }
        
        public override string ToString()
        {
            if (Attribute != null) return Attribute.Value;
            // Elements are returned as their full markup without indentation; attributes and text
            // return only their value.
            if (Element != null) return Element.ToString(SaveOptions.DisableFormatting);
            if (Text != null) return Text.Value;
            throw new InvalidOperationException();
        }

        private bool IsAttributeExcluded(XAttribute att)
        {
            //exclude namespace declarations
            if (att.IsNamespaceDeclaration) return true;
    
            //exclude attribute defined in exludedAttributes   
            foreach (string excludedAttribute in ExcludedAttributes)
            {
                XNamespace nullEleNamespace = (XNamespace)NullElementNamespace;
                XName name = nullEleNamespace + excludedAttribute;
                if (att.Name == name) return true;
            }
            return false;
        }

        /// <summary>
        /// Precondition: the argument must be an XElement and this object must wrap an element.
        /// RemoveAll clears attributes as well as child nodes, so the result is an element with no
        /// attributes whose single child is the given element. LINQ to XML clones an element that
        /// already has a parent when it is added.
        /// </summary>
        public override void SetChildren(object rootChild)
        {
            XElement XRootChild = rootChild as XElement;
            if (XRootChild == null) throw new ArgumentException();
            if (!IsElement) throw new InvalidOperationException();
            Element.RemoveAll();
            Element.AddFirst(XRootChild);
        }
    }
}
