/*
 * Turns the form DOM into XML strings. The form document mirrors the serializable form elements,
 * each with a name attribute and an optional value override marker. The data document is an xfa
 * datasets/data tree built from each form element's binding; dataRef bindings may create
 * intermediate elements along their SOM path. XMLSerializer produces both from the same root
 * element. A second SerializeDataDOM overload writes a DataGroup tree directly.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractSerializer;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mirilix.XFA.Interfaces;
using Microsoft.FSharp.Core;



namespace Mirilix.XFA.DOMXDocumentSerializer
{
    internal class DOMXDocumentSerializer : DOMAbstractSerializer.DOMAbstractSerializer
    {

        /// <summary>
        /// Bound to the "xfa" prefix on the datasets root and reused for the contentType and
        /// dataNode marker attributes, so those attributes are written with that prefix.
        /// </summary>
        public static readonly XNamespace BaseDataNamespace = "http://www.xfa.org/schema/xfa-data/1.0/";

        /// <summary>
        /// Produces datasets &gt; data &gt; an element named after the root, in no namespace. The
        /// root's own binding is never checked; only its children are serialized into that element.
        /// A null root yields an empty string rather than an exception.
        /// </summary>
        public string SerializeDataDOM(FormDOMElement rootDOMElement)
        {
            if (rootDOMElement == null) return string.Empty;
            XElement xDataSetsRoot = new XElement(BaseDataNamespace + "datasets", new XAttribute(XNamespace.Xmlns + "xfa", BaseDataNamespace.NamespaceName));
            XElement xDataRoot = new XElement(BaseDataNamespace + "data");
            XElement xChildOfRoot = new XElement(rootDOMElement.Name);
            foreach (FormDOMElement childChildOfRoot in rootDOMElement.FormDOMElements)
            {
                SerializeXFADataFromFormElementRecur(xChildOfRoot, childChildOfRoot);
            }
            
            xDataSetsRoot.Add(xDataRoot);
            xDataRoot.Add(xChildOfRoot);
            return xDataSetsRoot.ToString();
        }

        public override string SerializeDataDOM(DataGroup dataDOM)
        {
            if (dataDOM == null) return string.Empty;
            // An XFAData with an empty name serializes to a text node, so a root like that fails
            // the cast and ends in InvalidOperationException.
            XElement rootElement = SerializeXFAData(dataDOM) as XElement;
            if (rootElement == null) throw new InvalidOperationException();
            StringWriter writer = new StringWriter();
            // Saving to a StringWriter writes an XML declaration with utf-16 encoding.
            // OmitDuplicateNamespaces drops namespace declarations that repeat an ancestor's.
            rootElement.Save(writer, SaveOptions.OmitDuplicateNamespaces);
            return writer.ToString();
        }

        public override string SerializeFormDOM(FormDOMElement rootDOMElement)
        {
            if (rootDOMElement == null) throw new ArgumentNullException();
            XNamespace dataNamespace = "http://www.xfa.org/schema/xfa-form/2.8/";
            XElement xFormRoot = new XElement(dataNamespace + "form");
            // The root's child carries the root element's XFA name in the form namespace, plus its
            // name attribute; every deeper level is added by SerializeFormDataRecur.
            XElement xChildOfRoot = new XElement(dataNamespace + rootDOMElement.XFAName, new XAttribute("name", rootDOMElement.Name));
            xFormRoot.Add(xChildOfRoot);
            foreach (FormDOMElement childChildOfRoot in rootDOMElement.FormDOMElements)
            {
                SerializeFormDataRecur(dataNamespace, xChildOfRoot, childChildOfRoot);
            }
            return xFormRoot.ToString();
        }
        
        public override void XMLSerializer(FormDOM formDOM, out string serializedFormDOM, out string serializedDataDOM)
        {
            if (formDOM == null) throw new ArgumentNullException();
            // The form document is serialized before the data document, and both start from the
            // same root element.
            serializedFormDOM = SerializeFormDOM(formDOM.RootFormDOMElement);
            serializedDataDOM = SerializeDataDOM(formDOM.RootFormDOMElement);
        }

        /// <summary>
        /// Finds or creates a chain of child elements in no namespace, one per name, and returns
        /// the deepest. The first existing child with a matching name is reused. Example: parent
        /// "form1" with names form1, address, city skips form1, finds or creates address, then
        /// city, and returns city.
        /// </summary>
        private XElement AddNodes(XElement parentNode, IEnumerable<string> newNodes)
        {
            if (parentNode == null) throw new ArgumentNullException();
            if (newNodes == null) throw new ArgumentNullException();
            string nextNode = newNodes.FirstOrDefault();
            IEnumerable<string> nextNodes = newNodes.Skip(1);
            // An empty sequence, or a null name, ends the walk and returns the current parent.
            if (nextNode == null) return parentNode;

            // This test is important for a node like "form1.form1.#subform"
            // To prevent creating an element
            if (parentNode.Name.LocalName == nextNode) return AddNodes(parentNode, nextNodes);

            XElement xNextNode = parentNode.Element(nextNode);
            if (xNextNode == null)
            {
                xNextNode = new XElement(nextNode);
                parentNode.Add(xNextNode);
            }
            return AddNodes(xNextNode, nextNodes);
        }

        private void SerializeFormDataRecur(XNamespace xNamespace, XElement parentNode, FormDOMElement formElement)
        {
            if (formElement == null || formElement.TemplateElement == null || parentNode == null) return;
            XElement formNode = parentNode;
            // Elements whose template is not form-serializable get no XML node; their children are
            // written into the current parent instead.
            if (formElement.TemplateElement.IsFormSerializable())
            {
                formNode = new XElement(xNamespace + formElement.XFAName, new XAttribute("name", formElement.Name.ToString()));
                if (formElement.TemplateElement is IValuable && formElement.RawValue != null)
                {
                    // The value element only records the override flag as "1" or "0"; it carries
                    // no text.
                    formNode.Add(new XElement(xNamespace + "value", new XAttribute("override", formElement.Override? "1" : "0")));
                }
                parentNode.Add(formNode);

            }
            if (formElement.ChildrenCount != 0)
            {
                foreach (FormDOMElement childFormElement in formElement.FormDOMElements)
                {
                    SerializeFormDataRecur(xNamespace, formNode, childFormElement);
                }
            }
        }

        /// <summary>
        /// An XFAData with an empty name becomes a bare text node holding its value. Otherwise it
        /// becomes an element in no namespace, and the method recurses over its children.
        /// </summary>
        private XNode SerializeXFAData(XFAData xfaData)
        {
            if (xfaData == null) return null;
            DataGroup dataGroup = xfaData as DataGroup;
            DataValue dataValue = xfaData as DataValue;
            string value = xfaData as DataValue != null ? (xfaData as DataValue).Value :  string.Empty;
            if (xfaData.Name == (CData)string.Empty) return new XText(value);

            XElement retVal = new XElement(xfaData.Name.ToString());
            IEnumerable<DOMElement> children = null;
            if (dataGroup != null) children = dataGroup.Children;
            else if (dataValue != null) children = dataValue.Children;
            else throw new InvalidOperationException();

            foreach (var child in children)
            {
                if (!(child is XFAData)) throw new InvalidOperationException();
                // A DataValue child whose Contains is data is written as an attribute of this
                // element rather than as a child element.
                if (child is DataValue && (child as DataValue).Contains == DataContains.data)
                {
                    retVal.Add(new XAttribute(child.Name.ToString(), (child as DataValue).Value));
                    continue;
                }
                // Children that are not data-serializable are skipped. Any child that is not
                // XFAData ends in InvalidOperationException.
                if (child.IsDataSerializable()) retVal.Add(SerializeXFAData(child as XFAData));
            }
            // Text is set only when there are no children at all. Example: a DataValue "city" with
            // value "Paris" and no children gives <city>Paris</city>. A DataGroup's value is
            // always empty.
            if (!children.Any()) retVal.SetValue(value);
            return retVal;
           
        }
 
        private void SerializeXFADataFromFormElementRecur(XElement parentNode, FormDOMElement formElement)
        {
            if (formElement == null || formElement.TemplateElement == null || parentNode == null) return;
            XElement formNode = parentNode;
            if (string.IsNullOrWhiteSpace(formElement.Name) && formElement == null)
            {
                parentNode.Add(new XText(formElement.BindValue));
                return;
            }
            // An element is written only when its template is data-serializable, it is not
            // transparent and its binding is not none. Otherwise formNode stays the parent, so its
            // descendants are written one level up.
            if (formElement.TemplateElement.IsDataSerializable() &&
                !((INameable)formElement).IsTransparent &&
                ((IBindable)formElement).Match != BindMatch.none)
            {
                // Rich text is parsed as XML and nested inside the element, so malformed markup
                // makes XElement.Parse throw. An empty or whitespace rich-text value leaves the
                // element empty.
                if (formElement.IsRichTextField)
                {
                    formNode = new XElement(formElement.Name);
                    if (!string.IsNullOrWhiteSpace(formElement.RichText))
                    formNode.AddFirst(XElement.Parse(formElement.RichText));
                }
                else
                {
                    formNode = new XElement(formElement.Name, formElement.BindValue);
                }
                // Image content gets an href taken from RawValue, if present, plus
                // xfa:contentType. Only when the content type is not an image is an empty data
                // group marked with xfa:dataNode="dataGroup", so it can be told apart from an
                // empty value.
                if (formElement.ContentType.StartsWith("image/"))
                {
                    if (formElement.RawValue != null)
                        formNode.Add(new XAttribute("href", formElement.RawValue));
                    formNode.Add(new XAttribute(BaseDataNamespace + "contentType", formElement.ContentType));
                }
                else if (formElement.IsDataGroup && formElement.ChildrenCount == 0)
                {
                    formNode.Add(new XAttribute(BaseDataNamespace + "dataNode", "dataGroup"));
                }
                switch (((IBindable)formElement).Match)
                {
                    case BindMatch.dataRef:
                        SOMExpression formSOMExpression = new SOMExpression(((IBindable)formElement).Ref.ToString());
                        // Drops the last SOM part and any "$" parts to get the path. Example: ref
                        // $.address.city gives the path [address]. AddNodes creates the path under
                        // parentNode, and the last part, city, renames the node.
                        IEnumerable<string> nodeNames = formSOMExpression.ExpressionParts.Reverse().Skip(1).Reverse().Select(a => a.PartSingleName).Where(a => a != "$");
                        XElement parentXFANodeFromRef = AddNodes(parentNode, nodeNames);
                        formNode.Name = formSOMExpression.ExpressionParts.Last().PartSingleName;
                        parentXFANodeFromRef.Add(formNode);
                        break;
                    case BindMatch.once:
                    case BindMatch.global:
                        parentNode.Add(formNode);
                        break;
                    // Not reached, because the enclosing condition already rules out
                    // BindMatch.none.
                    case BindMatch.none:
                        throw new InvalidOperationException();
                }
            }
            if (formElement.ChildrenCount != 0)
            {
                foreach (FormDOMElement childFormElement in formElement.FormDOMElements)
                {
                    // Children go into formNode: the new element, wherever a dataRef placed it, or
                    // the parent when this element was not written.
                    SerializeXFADataFromFormElementRecur(formNode, childFormElement);
                }
            }
        }
    }
}
