/*
 * Builds a data model tree from an XFA datasets element. BuildDataRoot checks the root and sorts
 * each child into a data group or a data value. An explicit xfa:dataNode attribute decides that.
 * Otherwise, an empty element, an element whose single child is rich text, or an element with any
 * direct text node becomes a value, and anything else becomes a group. LoadDataGroup and
 * LoadDataValue recurse through BuildDataGroupChildren and BuildDataValueChildren. These turn
 * non-excluded attributes into value children before handling element or text content.
 * HoldsRichText and IsAttributeExcluded are shared by every level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMData
{
    class DataLoader
    {
        private Config _config;
        /// <summary>
        /// Default namespace that HoldsRichText looks for on a lone child element.
        /// </summary>
        private static XNamespace _xHTMLNamespace = XNamespace.Get("http://www.w3.org/1999/xhtml");
        private static XNamespace EXCLUDE_NS_XFA_PACKAGE_COM = XNamespace.Get("http://www.xfa.com/schema/xfa-package/");
        private static XNamespace EXCLUDE_NS_XFA_PACKAGE_ORG = XNamespace.Get("http://www.xfa.org/schema/xfa-package/");
        private static XNamespace EXCLUDE_NS_XML_INSTANCE = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
        /// <summary>
        /// Attribute namespaces that IsAttributeExcluded filters out; the xfa-data namespace is
        /// checked there separately.
        /// </summary>
        private HashSet<XNamespace> EXCLUDED_NS = new HashSet<XNamespace>() {
            EXCLUDE_NS_XFA_PACKAGE_COM,
            EXCLUDE_NS_XFA_PACKAGE_ORG,
            EXCLUDE_NS_XML_INSTANCE
        };
        /// <summary>
        /// Serves both as the namespace the datasets root must have and as the namespace of the
        /// dataNode override attribute.
        /// </summary>
        private static XNamespace XFA_DATA_NS = XNamespace.Get("http://www.xfa.org/schema/xfa-data/1.0/");
            
        internal DataLoader()
        {
            _config = null;
        }

        internal DataLoader(Config pConfigRoot)
        {
            _config = pConfigRoot;
        }

        /// <summary>
        /// Always returns a DataModel; input that is missing or misnamed gets a fresh, empty model
        /// in place of being loaded.
        /// </summary>
        internal DataModel BuildDataRoot(XElement pDatasets)
        {
            XElement xelemDataset = pDatasets;
            DataModel datasets = null;

            // The name and the namespace must both match, so an element named "datasets" with no
            // namespace fails and none of its content is loaded.
            if (xelemDataset == null || xelemDataset.Name.LocalName != "datasets" || xelemDataset.Name.Namespace != XFA_DATA_NS)
            {
                datasets = new DataModel(
                    new XElement(XFA_DATA_NS + "datasets", new XAttribute(XNamespace.Xmlns + "xfa", XFA_DATA_NS))
                );

                // The fresh model still holds one empty "data" group, so callers have a group to
                // bind against even without supplied datasets.
                var data = new DataGroup(new XElement(XFA_DATA_NS + "data"));

                datasets.nodes.append(data);
            }
            else
            {
                datasets = new DataModel(xelemDataset);

                // Only element children become dataset children; the root's own attributes and
                // text are not loaded here.
                foreach (XElement child in xelemDataset.Elements())
                {
                    XFAData datasetChild = null;
                    // An explicit dataNode attribute takes precedence over the content-based guess
                    // below.
                    var att = child.Attribute(XFA_DATA_NS + "dataNode");
                    if (att != null)
                    {
                        if (att.Value == "dataGroup")
                        {
                            datasetChild = LoadDataGroup(child);
                        }
                        else if (att.Value == "dataValue")
                        {
                            datasetChild = LoadDataValue(child);
                        }
                    }
                    else 
                    {
                        var nodes = child.Nodes();

                        bool ambiguous = false;

                        // An empty element such as <a/> becomes a data value.
                        if (nodes.Count() == 0)
                        {
                            ambiguous = true;
                        }
                        else if (child.Elements().Count() == 1 && HoldsRichText(child))
                        {
                            ambiguous = true;
                        }
                        else if (nodes.Where(c => c.NodeType == XmlNodeType.Text).Select(c => (XText)c).Count() > 0)
                        {
                            ambiguous = true;
                        }


                        if (ambiguous)
                        {
                            datasetChild = LoadDataValue(child);
                        }
                        else
                        {
                            // Only element-only content such as <a><b/></a> reaches this branch
                            // and becomes a group.
                            datasetChild = LoadDataGroup(child);
                        }
                    }

                    datasets.nodes.append(datasetChild);
                }
            }

            return datasets;
        }

        /// <summary>
        /// Creates the group node first and then fills it recursively; recursion ends at elements
        /// with no element children.
        /// </summary>
        internal DataGroup LoadDataGroup(XElement pXElem)
        {
            DataGroup en = new DataGroup(pXElem);

            BuildDataGroupChildren(en, pXElem);

            return en;
        }

        internal DataValue LoadDataValue(XElement pXElem)
        {
            DataValue en = new DataValue(pXElem);

            BuildDataValueChildren(en, pXElem);

            return en;
        }

        /// <summary>
        /// Attribute and text values are leaves and get no children.
        /// </summary>
        internal DataValue LoadDataValue(XAttribute pXAttr)
        {
            DataValue en = new DataValue(pXAttr);
            return en;
        }

        internal DataValue LoadDataValue(XText pXText)
        {
            DataValue en = new DataValue(pXText);
            return en;
        }

        private void BuildDataGroupChildren(DataGroup pParent, XElement pXElem)
        {
            if (pXElem.NodeType != XmlNodeType.Element)
            {
                return;
            }

            XElement cxElem = pXElem;

            // Attributes are appended before element children, so attribute values come first in
            // the group's node order.
            foreach (XAttribute att in cxElem.Attributes())
            {
                if (!IsAttributeExcluded(att))
                {
                    pParent.nodes.append(LoadDataValue(att));
                }
            }

            // Uses the same dataNode-then-content classification as BuildDataRoot.
            foreach (XElement child in cxElem.Elements())
            {
                XFAData datagroupChild = null;
                var att = child.Attribute(XFA_DATA_NS + "dataNode");
                if (att != null)
                {
                    if (att.Value == "dataGroup")
                    {
                        datagroupChild = LoadDataGroup(child);
                    }
                    else if (att.Value == "dataValue")
                    {
                        datagroupChild = LoadDataValue(child);
                    }
                }
                else
                {
                    var nodes = child.Nodes();

                    bool ambiguous = false; 
                    if (nodes.Count() == 0)
                    {
                        datagroupChild = LoadDataValue(child);
                        // Here an empty element is also flagged IsAmbiguous, which BuildDataRoot
                        // does not do for its own empty children.
                        datagroupChild.IsAmbiguous = true;
                    }
                    else
                    {
                        if (child.Elements().Count() == 1 && HoldsRichText(child))
                        {
                            ambiguous = true;
                        }
                        else if (nodes.Where(c => c.NodeType == XmlNodeType.Text).Select(c => (XText)c).Count() > 0)
                        {
                            ambiguous = true;
                        }

                        if (ambiguous)
                        {
                            datagroupChild = LoadDataValue(child);
                        }
                        else
                        {
                            datagroupChild = LoadDataGroup(child);
                        }
                    }
                }
                
                pParent.nodes.append(datagroupChild);
            }

        }

        /// <summary>
        /// Loads a value's attributes, then either flags rich text or loads its text and element
        /// children.
        /// </summary>
        private void BuildDataValueChildren(DataValue pParent, XElement pXElem)
        {
            foreach (XAttribute att in pXElem.Attributes())
            {
                if (!IsAttributeExcluded(att))
                {
                    pParent.nodes.append(LoadDataValue(att));
                }
            }

            // When the content is rich text, only the flag is set and none of the element's child
            // nodes are loaded as children.
            if (HoldsRichText(pXElem))
            {
                pParent.IsRichTextValue = true;
            }
            else
            {
                // Only text and element nodes are handled; comments and processing instructions
                // are skipped.
                foreach (XNode child in pXElem.Nodes())
                {
                    if (child.NodeType == XmlNodeType.Text)
                    {
                        pParent.nodes.append(LoadDataValue(child as XText));
                    }
                    else if (child.NodeType == XmlNodeType.Element)
                    {
                        XFAData text = null;
                        XElement textChildElem = child as XElement;

                        var att = textChildElem.Attribute(XFA_DATA_NS + "dataNode");

                        //n.b. not required by the specification, extending loader since apparently dataNodes are not enfores by parsers
                        if (att != null)
                        {
                            if (att.Value == "dataGroup")
                            {
                                // A nested element marked as a dataGroup is dropped from the value
                                // and never appended.
                                continue;
                            }
                            else if (att.Value == "dataValue")
                            {
                                text = LoadDataValue(textChildElem);
                            }
                        }
                        else
                        {
                            // Both branches load a value, so every nested element without a
                            // dataNode attribute becomes a nested data value, whatever its
                            // content.
                            var nodes = textChildElem.Nodes();

                            if (nodes.Count() == 0 || (textChildElem.Elements().Count() == 1 && HoldsRichText(textChildElem)))
                            {
                                text = LoadDataValue(textChildElem);
                            }
                            else
                            {
                                text = LoadDataValue(textChildElem);
                            }
                        }

                        pParent.nodes.append(text);
                    }
                }
            }
        }

        /// <summary>
        /// Namespace declarations and attributes in the xfa-data, xfa-package and XML Schema
        /// instance namespaces, such as xsi:nil, are not turned into data values.
        /// </summary>
        private bool IsAttributeExcluded(XAttribute att)
        {
            // Declarations such as xmlns:xfa are never loaded as data values.
            if (att.IsNamespaceDeclaration)
            {
                return true;
            }

            // The xfa:dataNode attribute itself falls in the xfa-data namespace, so it is excluded
            // too.
            return att.Name.Namespace == XFA_DATA_NS || EXCLUDED_NS.Contains(att.Name.Namespace);
        }

        private bool HoldsRichText(XElement pElem)
        {
            if (pElem.Elements().Count() == 1 && pElem.Elements().First().GetDefaultNamespace() == _xHTMLNamespace)
            {
                return true;
            }

            // The contentType attribute is matched by local name in any namespace, and its value
            // must equal "text/html" exactly, so "text/html; charset=utf-8" does not count.
            var contentType = pElem.Attributes().Where(a => a.Name.LocalName == "contentType").FirstOrDefault();
            if (contentType != null && contentType.Value.Equals("text/html"))
            {
                return true;
            }

            return false;
        }
    }
} //EOF
