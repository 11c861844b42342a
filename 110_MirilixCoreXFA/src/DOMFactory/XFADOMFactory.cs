using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMFormCreation;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMFactory
{
    internal static class XFADOMFactory
    {
        public static readonly XNamespace XFA_DATA_NS = "http://www.xfa.org/schema/xfa-data/1.0/";
        public static readonly XNamespace XFA_DATA_DESCRIPTION_NS = "http://ns.adobe.com/data-description/";

        /// <summary>
        /// Returns the index of the last '&gt;' so trailing text after the closing tag can be cut
        /// off before parsing. With no '&gt;' past index 0 it returns 0, keeping just the first
        /// character.
        /// </summary>
        static int GetXMLEnd(string xmlTextStream)
        {
            int pos = xmlTextStream.Length - 1;
            while (pos > 0 && xmlTextStream[pos] != '>')
            {
                pos--;
            }
            return pos;
        }

        /// <summary>
        /// Creates a Template subtree set of nodes.
        /// </summary>
        public static void CreateTemplateDOM(XFARoot pXFA, string xmlTextStream)
        {
            // Text after the root element's closing tag would make XElement.Load throw, so the
            // stream is trimmed first.
            xmlTextStream = xmlTextStream.Substring(0, GetXMLEnd(xmlTextStream) + 1);
            using (StringReader textReader = new StringReader(xmlTextStream))
            {
                XElement templateXElem = XElement.Load(textReader);
                var xfaNamespace = templateXElem.GetDefaultNamespace();
                Template templateDOM = new Template(templateXElem);
                pXFA.nodes.append(templateDOM);
                BuildXChildren(templateDOM, templateXElem);
                // References are resolved only after the whole tree has been built, so a reference
                // can point at any node in the template; validation then runs on the resolved
                // tree.
                templateDOM.ResolveReferences();
                templateDOM.ValidateDOM();
            }
        }

        /// <summary>
        /// Builds typed child nodes for every element whose local name the parent lists as a
        /// property or child type; elements with no listed type are skipped along with their whole
        /// subtree.
        /// </summary>
        private static void BuildXChildren(XFATreeNode pParent, XElement pParentXElement)
        {
            foreach (var element in pParentXElement.Elements())
            {
                Type childType = null;
                if (pParent.ChildPropertyClassTypes.ContainsKey(element.Name.LocalName))
                {
                    childType = pParent.ChildPropertyClassTypes[element.Name.LocalName];
                }
                else if (pParent.ChildrenClassTypes.ContainsKey(element.Name.LocalName))
                {
                    childType = pParent.ChildrenClassTypes[element.Name.LocalName];
                }
                // Instance managers are never built from XML here, so an instanceManager element
                // and everything below it are skipped.
                if (childType != null && childType != typeof(InstanceManager))
                {
                    XFATreeNode child = Activator.CreateInstance(childType, element) as XFATreeNode;
                    pParent.nodes.append(child);
                    BuildXChildren(child, element);
                }
            }
        }

        /// <summary>
        /// Creates a Form subtree set of nodes.
        /// </summary>
        public static void CreateFormDOM(XFARoot pXFA, bool isDynamicXFA, string xmlTextStream, bool pNormalize = true)
        {
            FormNodeBuilder.CreateFormDOM(pXFA, isDynamicXFA, pNormalize);

            // Data is re-normalized only after the form tree exists and only in consumeData mode,
            // because it is bound against that tree.
            if (pNormalize && pXFA.Form.MergeMode == MergeMode.consumeData)
            {
                DataBinder.ReNormalizeData(pXFA, pXFA.Form.FormDataRoot, pXFA.Form);
            }

            // If there is no diff stream then DO NOT CONTINUE!
            if (!string.IsNullOrEmpty(xmlTextStream))
            {
                // If we have a valid xml diff stream. Apply to the current Form DOM Tree.
                ApplyFormDiff(pXFA, xmlTextStream);
            }
        }

        /// <summary>
        /// Creates a Config subtree set of nodes.
        /// </summary>
        public static void CreateConfigDOM(XFARoot pXFA, string xmlTextStream)
        {
            xmlTextStream = xmlTextStream.Substring(0, GetXMLEnd(xmlTextStream) + 1);
            using (StringReader textReader = new StringReader(xmlTextStream))
            {
                XElement configXElem = XElement.Load(textReader);
                var xfaNamespace = configXElem.GetDefaultNamespace();
                Config configDOM = new Config(configXElem);
                pXFA.nodes.append(configDOM);
                BuildXChildren(configDOM, configXElem);
            }
        }

        /// <summary>
        /// Creates a SourceSet subtree set of nodes.
        /// </summary>
        public static void CreateSourceSetDOM(XFARoot pXFA, string xmlTextStream)
        {
            xmlTextStream = xmlTextStream.Substring(0, GetXMLEnd(xmlTextStream) + 1);
            using (StringReader textReader = new StringReader(xmlTextStream))
            {
                XElement sourceSetXElem = XElement.Load(textReader);
                var xfaNamespace = sourceSetXElem.GetDefaultNamespace();
                SourceSet sourceSetDOM = new SourceSet(sourceSetXElem);
                pXFA.nodes.append(sourceSetDOM);
                BuildXChildren(sourceSetDOM, sourceSetXElem);
            }
        }

        /// <summary>
        /// Creates a LocaleSet subtree set of nodes.
        /// </summary>
        public static void CreateLocaleSetDOM(XFARoot pXFA, string xmlTextStream)
        {
            xmlTextStream = xmlTextStream.Substring(0, GetXMLEnd(xmlTextStream) + 1);
            using (StringReader textReader = new StringReader(xmlTextStream))
            {
                XElement localeSetXElem = XElement.Load(textReader);
                var xfaNamespace = localeSetXElem.GetDefaultNamespace();
                LocaleSet localeSetDOM = new LocaleSet(localeSetXElem);
                pXFA.nodes.append(localeSetDOM);
                BuildXChildren(localeSetDOM, localeSetXElem);
            }
        }

        /// <summary>
        /// Creates a Datasets subtree set of nodes.
        /// </summary>
        public static void CreateDatasetsDOM(XFARoot pXFA, DataLoader pDataLoader, string xmlTextStream)
        {
            DataModel datasetsDOM = null;
            // Blank or whitespace-only text builds the data root from null rather than failing to
            // parse.
            if (string.IsNullOrWhiteSpace(xmlTextStream))
            {
                // If no existing XML Data stream is available then we use an existing data model.
                datasetsDOM = pDataLoader.BuildDataRoot(null);
            }
            else
            {
                xmlTextStream = xmlTextStream.Substring(0, GetXMLEnd(xmlTextStream) + 1);
                using (StringReader textReader = new StringReader(xmlTextStream))
                {
                    // Otherwise we use the XML stream to build a new data model.
                    XElement datasetsXElem = XElement.Load(textReader);
                    datasetsDOM = pDataLoader.BuildDataRoot(datasetsXElem);
                }
            }
            // Add the Data Model to the Top of the XFA DOM for registration of the data model elements.
            pXFA.nodes.append(datasetsDOM);
        }

        #region Apply Diff
        /// <summary>
        /// Types that are not created from a diff element when no existing node matches it.
        /// </summary>
        static public readonly IList<Type> IgnoreNoMatch = new ReadOnlyCollection<Type>(new List<Type>
        {
            typeof(InstanceManager),
            typeof(Area),
            typeof(Draw),
            typeof(Field),
            typeof(ExclusionGroup),
            typeof(PageArea),
            typeof(PageSet),
            typeof(SubForm),
            typeof(SubFormSet)
        });

        /// <summary>
        /// Applies a saved form diff onto the existing Form tree; it does nothing when there is no
        /// form or the diff root is not named "form".
        /// </summary>
        public static void ApplyFormDiff(XFARoot pXFA, string xmlTextStream)
        {
            var pForm = pXFA.Form;

            xmlTextStream = xmlTextStream.Substring(0, GetXMLEnd(xmlTextStream) + 1);
            using (StringReader textReader = new StringReader(xmlTextStream))
            {
                XElement rootDiffXElement = XElement.Load(textReader);
                if (pForm != null && rootDiffXElement != null)
                {
                    if (rootDiffXElement.Name.LocalName == "form")
                    {
                        ApplyDiffRecur(pForm, rootDiffXElement);
                    }
                }
            }
        }

        static void ApplyDiffRecur(XFANode pParent, XElement pXParent)
        {
            string fallbackLastMatchXName = null;
            int fallbackLastMatchIndex = 0;

            // When the class name and element name differ, nothing is applied for this node or
            // anything under it.
            if (pParent.className != pXParent.Name.LocalName)
            {
                // This is indicative of a serious diff mismatch so return out!
                return;
            }
            // Must baseline apply the attributes for this XFANode against the
            // current XElement parent (wherever we are in the tree).
            pParent.ApplyXAttributes(pXParent);

            // Process all XElements that are children of pXParent and match them
            // up accordingly to the existing XFANode children of pParent. But
            // if the have a subform or subformSet child we need to handle their
            // parent instance managers with matching logic similar to path search.
            foreach (XElement pElement in pXParent.Elements())
            {
                bool wasMatchFound = false;

                // If the current parent is not just the XFA root then we can process some
                // special cases. For instance, looking up the hierarchy using instanceIndex
                // for subforms and subformsets helps to narrow down the target parent we should
                // be using for the match and then apply process.
                if (pParent.className != "form" && (pElement.Name.LocalName == "subform" || pElement.Name.LocalName == "subformSet"))
                {
                    // Need to index the XElement's position in its subtree.
                    int myIndex = pXParent.Elements().ToList().IndexOf(pElement);
                    // Names of subform and subformset subfoms: Name or if "_", then what's in the instanceManager name.
                    string subName = "";
                    if (pElement.Attribute("name") != null)
                    {
                        subName = pElement.Attribute("name").Value;
                    }
                    // Counts the instance managers named "_" plus the subform name that come
                    // before this element, minus one, giving the zero-based index of its manager.
                    // Example: two such managers before it gives 1; none gives -1, and the element
                    // is skipped.
                    int myInst = pXParent.Elements().ToList().GetRange(0, myIndex).Where(e => e.Name.LocalName == "instanceManager" && e.Attribute("name") != null && e.Attribute("name").Value == "_" + subName).ToList().Count - 1;
                    // We need to index the XFANode's position in its subtree.
                    if (myInst >= 0)
                    {
                        var instMgrList = pParent.DirectChildren.Where(child => child is InstanceManager && child.name == "_" + subName);
                        if (instMgrList != null && instMgrList.Count() > myInst)
                        {
                            var myInstmgr = instMgrList.ToList()[myInst];
                            // Be careful in what we pick out in this process. Some XFA forms will have weird overlaps.
                            int instIndex = pParent.DirectChildren.ToList().IndexOf(myInstmgr);
                            // Searches only the siblings after the chosen instance manager, up to
                            // the next one, which keeps the match within that manager's instances.
                            foreach (XFATreeNode xfaChild in pParent.DirectChildren.ToList().GetRange(instIndex+1, pParent.DirectChildren.Count - (instIndex+1)))
                            {
                                if (xfaChild is InstanceManager)
                                {
                                    // we just got to the next instancemanager which means stop looking.
                                    break;
                                }
                                wasMatchFound = MatchAndApplyDiffRecur(xfaChild as XFANode, pElement, pParent, pXParent);
                                if (wasMatchFound)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // Subforms and subformSets below the form root are only matched through their instance manager.
                    continue;
                }
                // We now present the plain old match search for everything else.
                {
                    // The search resumes at the last match index for the same element name, so
                    // repeated siblings in serialized order are not each searched from the start.
                    var pParentNodes = pParent.DirectChildren.Cast<XFANode>().ToList();
                    // Save the last position we matched at in the hopes that the diff comes in the same order as the pForm is serialized.
                    if (!pElement.Name.ToString().Equals(fallbackLastMatchXName))
                    {
                        // Reset the fallback indexing since we have a new element name to start at. 
                        // We want to start from the beginning.
                        fallbackLastMatchIndex = 0;
                    }
                    // Iterate from the last place matched (or the beginning.)
                    for (int i = fallbackLastMatchIndex; i < pParent.DirectChildren.Count; i++)
                    {
                        XFANode xfaChild = pParentNodes.ElementAt(i);
                        wasMatchFound = MatchAndApplyDiffRecur(xfaChild, pElement, pParent, pXParent);
                        if (wasMatchFound)
                        {
                            // Keep track of our fallback so if we get a mismatch that isn't weird, we just accept it gracefully.
                            fallbackLastMatchXName = pElement.Name.ToString();
                            // The matched index is kept rather than index + 1; the next element of
                            // the same name still matches by instance index inside
                            // MatchAndApplyDiffRecur.
                            fallbackLastMatchIndex = i;
                            break;
                        }
                    }
                    if (!wasMatchFound)
                    {
                        // Build the node and register it.
                        Type childType = null;
                        if (pParent.ChildPropertyClassTypes.ContainsKey(pElement.Name.LocalName))
                        {
                            childType = pParent.ChildPropertyClassTypes[pElement.Name.LocalName];
                        }
                        else if (pParent.ChildrenClassTypes.ContainsKey(pElement.Name.LocalName))
                        {
                            childType = pParent.ChildrenClassTypes[pElement.Name.LocalName];
                        }
                        // Unmatched elements are built only for types that are not in
                        // IgnoreNoMatch and are not instance managers.
                        if (childType != null && childType != typeof(InstanceManager) && !IgnoreNoMatch.Contains(childType))
                        {
                            // If building the node fails, that element is dropped and the rest of
                            // the diff is still applied.
                            try
                            {
                                XFANode child = Activator.CreateInstance(childType, pElement) as XFANode;
                                pParent.nodes.append(child);
                                BuildXChildren(child, pElement);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }       // End foreach child.
        }

        /// <summary>
        /// Helper to match nodes during the diff apply process.
        /// Checks the names and the instance index among equally named siblings.
        /// </summary>
        static bool MatchAndApplyDiffRecur(XFANode pNode, XElement pElem, XFANode pParent, XElement pXParent)
        {
            bool matchFound = false;
            // A named node is compared only to an element whose name attribute is the same; an
            // element with no name attribute cannot match a named node.
            if (pNode.name != null && pElem.Attribute("name") != null && pNode.name == pElem.Attribute("name").Value)
            {
                var instNodeList = pParent.DirectChildren.Where(n => n.name == pElem.Attribute("name").Value).ToList();
                int nodeInst = instNodeList.IndexOf(pNode);

                // Also, need to get an index into those with the same name for the XElement.
                var instElemList = pXParent.Elements().Where(e => e.Attribute("name") != null && e.Attribute("name").Value == pNode.name).ToList();
                int elemInst = instElemList.IndexOf(pElem);

                if (nodeInst == elemInst)
                {
                    // We've exactly matched a node's name and instance index.
                    // NOTE: This does not account for between diff instance insert/delete. Only
                    // in-place diffs. Also, this assumes the serialized form outputs the same order!
                    matchFound = true;
                    ApplyDiffRecur(pNode, pElem);
                }
            }
            else if (pNode.name == null && pNode.className == pElem.Name.LocalName)
            {
                var instNodeList = pParent.DirectChildren.Where(n => n.className == pElem.Name.LocalName && string.IsNullOrEmpty(n.name)).ToList();
                int nodeInst = instNodeList.IndexOf(pNode);

                // Also, need to get an index into those with the same name for the XElement.
                var instElemList = pXParent.Elements().Where(e => e.Name.LocalName == pNode.className && (e.Attribute("name") == null || string.IsNullOrEmpty(e.Attribute("name").Value))).ToList();
                int elemInst = instElemList.IndexOf(pElem);

                if (nodeInst == elemInst)
                {
                    // We've exactly matched a node's name and instance index.
                    // NOTE: This does not account for between diff instance insert/delete. Only
                    // in-place diffs. Also, this assumes the serialized form outputs the same order!
                    matchFound = true;
                    ApplyDiffRecur(pNode, pElem);
                }
            }
            return matchFound;
        }
        #endregion Apply Diff
    }
}
