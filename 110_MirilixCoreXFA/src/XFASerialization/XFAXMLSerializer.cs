using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.XFASerialization
{
    internal static class XFAXMLSerializer
    {
        #region XFA Namespace Names.
        public static readonly XNamespace XFA_DATA_NS = "http://www.xfa.org/schema/xfa-data/1.0/";
        public static readonly XNamespace XFA_FORM_NS = "http://www.xfa.org/schema/xfa-form/2.8/";
        #endregion XFA Namespace Names.

        #region Data Serialization.
        /// <summary>
        /// Walks a data group and its child groups, deciding whether each element is a data group
        /// or a data value and marking the XML to match.
        /// </summary>
        static void FixDataAmbiguities(DataGroup pParent)
        {
            XElement pElem = pParent.XMLDomNode as XElement;
            // First we deal with determining if this node belongs to dataValue or dataGroup namespaces.
            // If an element has no children, it can only be a dataValue.
            if (pElem.Elements().Count() == 0)
            {
                // If the dataNode attribute exists then we have nothing to do here. Otherwise, the element name indicates
                // data, so we don't want to add an attribute. This assumes the data XML coming in is normalized, either there are
                // no overlaps between dataGroup and dataValue nodes, or the namespace is properly indicated.
                if (pElem.Name.LocalName != "data" && pElem.Name.Namespace != XFA_DATA_NS && pElem.Attribute(XFA_DATA_NS + "dataNode") == null)
                {
                    // A childless element not named "data", outside the data namespace and without
                    // dataNode would otherwise read back as a data value, so it is marked as a
                    // group.
                    pElem.Add(new XAttribute(XFA_DATA_NS + "dataNode", "dataGroup"));
                }
            }
            else
            {
                // We have an element with children, and thus we must at least be dealing with a dataGroup.
                // Remove the dataNode attribute if it exists (this type of node must be dataGroup).
                if (pElem.Attribute(XFA_DATA_NS + "dataNode") != null)
                {
                    // An element with child elements can only be a group, so a leftover dataNode
                    // attribute is dropped so it cannot contradict that.
                    pElem.Attribute(XFA_DATA_NS + "dataNode").Remove();
                }
                // Now process all child element types, which are guaranteed to be sorted to be all groups followed by all values.
                var childDataGroups = pParent["dataGroup"].Cast<DataGroup>().ToList();
                // Only child groups are visited; child values never need the group marker, since
                // this recursion only adds it to childless group nodes.
                foreach (DataGroup childDataGrp in childDataGroups)
                {
                    FixDataAmbiguities(childDataGrp);
                }
            }
            return;
        }

        /// <summary>
        /// Returns the data XML after normalizing the dataNode markers; with no model or no XML it
        /// returns an empty datasets element holding one empty data element.
        /// </summary>
        public static string SerializeDataDOM(DataModel pDataModel)
        {
            if (pDataModel != null && pDataModel.XElementData != null)
            {
                // The list is copied first because FixDataAmbiguities edits attributes while the
                // groups are being walked.
                var childDataGroups = pDataModel["dataGroup"].Cast<DataGroup>().ToList();
                foreach (DataGroup childDataGrp in childDataGroups)
                {
                    FixDataAmbiguities(childDataGrp);
                }
                return pDataModel.XElementData.ToString();
            }
            else
            {
                var XDataSets = new XElement(XFA_DATA_NS + "datasets", new XAttribute(XNamespace.Xmlns + "xfa", XFA_DATA_NS));
                var XData = new XElement(XFA_DATA_NS + "data");
                XDataSets.Add(XData);
                return XDataSets.ToString();
            }
        }
        #endregion Data Serialization.

        #region Form Serialization.
        /// <summary>
        /// Serializes the specified Logical Form DOM and returns the results as an XML string.
        /// </summary>
        public static string SerializeFormDOM(XFANode rootDOMElement)
        {
            if (rootDOMElement == null)
            {
                // A null root is refused up front; the first direct child is read below, so an
                // empty root would throw an index error instead.
                throw new ArgumentNullException();
            }
            var rootFormNode = new XElement(XFA_FORM_NS + "form");
            var formNodes = (rootDOMElement.DirectChildren[0] as XFANode).SerializeRecur();
            // Per the XFA Spec and Output Schema, the default xmlns must be XFA_FORM_NS.
            // LC won't handle local or redefined xmlns better, so we can just remove it entirely.
            // We don't want the default for the subelements, but do want to preserve the serializer's wnamespacing logic.
            XAttribute nsAtt = formNodes.Attribute("xmlns");
            if (nsAtt != null)
            {
                // Only an empty default namespace is removed; a non-empty xmlns is left so the
                // serializer's namespacing is kept.
                if (string.IsNullOrEmpty(nsAtt.Value))
                {
                    // Get rid of the silly default xmlns="".
                    nsAtt.Remove();
                }
            }
            rootFormNode.Add(formNodes);
            return rootFormNode.ToString();
        }
        #endregion Form Serialization.

        #region Helpers.
        /// <summary>
        /// Makes sure the path of element names in newNodes exists below parentNode, reusing
        /// existing elements, and returns the deepest one. An empty sequence returns parentNode
        /// unchanged.
        /// </summary>
        static XElement AddNodes(XElement parentNode, IEnumerable<string> newNodes)
        {
            if (parentNode == null || newNodes == null)
            {
                throw new ArgumentNullException();
            }
            // Base cases.
            string newOneDeeperNode = newNodes.FirstOrDefault();
            IEnumerable<string> newNodesMinusFirst = newNodes.Skip(1);
            if (newOneDeeperNode == null)
            {
                // No more nodes to add. We're done.
                return parentNode;
            }
            // A leading name equal to the current element is taken as already present, so a path
            // that repeats the parent's name does not nest a duplicate.
            if (parentNode.Name.LocalName == newOneDeeperNode)
            {
                // We're already at the right node depth and don't need to add it. Try to add more to this node.
                return AddNodes(parentNode, newNodesMinusFirst);
            }
            // Add a new node at the next level, if it doesn't already exist.
            XElement nextLevelDown = parentNode.Element(newOneDeeperNode);
            if (nextLevelDown == null)
            {
                nextLevelDown = new XElement(newOneDeeperNode);
                parentNode.Add(nextLevelDown);
            }
            return AddNodes(nextLevelDown, newNodesMinusFirst);
        }
        #endregion Helpers.
    }
}
