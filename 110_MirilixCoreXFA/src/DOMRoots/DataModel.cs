/*
 * Wraps the XFA datasets element and gives access to the nested data groups that sit on "data"
 * elements in the xfa-data namespace. The constructor only stores the element, and child nodes are
 * reached later through the indexers. assignNode resolves a SOM expression to a data value,
 * creates one through DataBinder when the action code calls for it, and writes the text.
 * NodeListChanged turns an event's target and anchor into XML elements and appends, inserts or
 * removes them directly under the stored datasets element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMFormCreation;


namespace Mirilix.Core.XFA.DOMRoots
{
    /// <summary>
    /// Wrapper node corresponding to "data" root node
    /// in an XFA document.
    /// Provides methods for accessing member XFAData nodes
    /// </summary>
    internal class DataModel : XFAModel
    {
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys =
          new Dictionary<string, Type>() {
            { "dataGroup", typeof(DataGroup) } };
        /// <summary>
        /// Datasets element given to the constructor; NodeListChanged edits its direct children,
        /// and while it is null that handler does nothing.
        /// </summary>
        XElement _XDataset = null;

        /// <summary>
        /// A data group counts as a root only when its local name is "data" and its namespace is
        /// this one; a "data" element in any other namespace is skipped.
        /// </summary>
        readonly XNamespace XFA_DATA_NS = "http://www.xfa.org/schema/xfa-data/1.0/";

        public override string className
        {
            get { return "dataModel"; }
        }

        /// <summary>
        /// This assumes that the 'datasets' passed has a single child - the 'data' element, which
        /// in turn most likely has one or more 'dataGroup' 'dataValue' leaf nodes
        /// </summary>
        internal DataModel(XElement pElem)
        {
            _name = "datasets";
            _XDataset = pElem;
            // we do not want to enumerate the contents here. 
        }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get
            { return _childrenClassKeys; }
        }

        public XElement XElementData => _XDataset;

        public IReadOnlyList<DataGroup> RootDataNodes
        {
            get
            {
                // A new list is built on every read, so each access walks the data groups again.
                List<DataGroup> dgs = new List<DataGroup>();
                FindAllDataRoots(dgs);
                return dgs;
            }
        }

        /// <summary>
        /// build or return datasets/data element for form app default scoping
        /// data.parent.this.parent.this.bx[index]
        /// </summary>
        internal DataGroup DefaultRootDataGroup
        {
            get
            {
                // Takes the first root found (depth-first order puts the top-level one first) and
                // returns its first child data group, e.g. datasets/data/form1 yields form1; null
                // when there is no root or the first root has no child groups.
                List<DataGroup> dgs = new List<DataGroup>();
                FindAllDataRoots(dgs);
                if (dgs.Count > 0)
                {
                    DataGroup dg = dgs[0] as DataGroup;
                    if (dg["dataGroup"].Count > 0)
                    {
                        return dg["dataGroup"][0] as DataGroup;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Only direct children that wrap a namespaced data element are kept, and the search goes
        /// deeper only beneath such a match, so the list is in depth-first order with each parent
        /// before its descendants.
        /// </summary>
        private void FindAllDataRoots(List<DataGroup> pList)
        {
            foreach(DataGroup dg in this["dataGroup"].Cast<DataGroup>().ToList())
            {
                XElement pDataElement = dg.XMLDomNode as XElement;

                if (pDataElement.Name.LocalName == "data" && pDataElement.Name.Namespace == XFA_DATA_NS)
                {
                    pList.Add(dg);
                    FindAllDataRoots(dg, pList);
                }
            }
        }

        private void FindAllDataRoots(DataGroup pDG, List<DataGroup> pList)
        {
            foreach (DataGroup dg in pDG["dataGroup"].Cast<DataGroup>().ToList())
            {
                XElement pDataElement = dg.XMLDomNode as XElement;

                if (pDataElement.Name.LocalName == "data" && pDataElement.Name.Namespace == XFA_DATA_NS)
                {
                    pList.Add(dg);
                    FindAllDataRoots(dg, pList);
                }
            }
        }

        protected  override SOMExpression RootSOMAddress
        { get { return SOMExpression.DataRootNodeName; } }
                
        protected override XFANode assignNode(SOMExpression pSOM, string pValue = "", int pAction = 0)
        {
            // The lookup uses the expression as given; only afterwards is a relative path prefixed
            // with this model's own SOM address, so any binding created below gets the absolute
            // form.
            DataValue dv = this[pSOM] as DataValue;
            if (pSOM.IsRelativePath)
            {
                // A relative "a.b" becomes this model's somExpression followed by ".a.b".
                pSOM = new SOMExpression(somExpression + "." + pSOM.RawExpressionText);
            }
            // assign
            if (pAction == 0)
            {
                // Action 0 assigns: a missing value is created, and the text is written whether
                // the value was found or created.
                if (dv == null)
                {
                    dv = DataBinder.CreateBinding(pSOM, XFARoot, true) as DataValue;
                }
                if (dv != null)
                {
                    dv.SetFlatTextValue(pValue, false);
                }
            }
            // assign-once
            else if (pAction == 1)
            {
                // Action 1 allows a single assignment: an existing value throws
                // InvalidOperationException instead of being overwritten.
                if (dv == null)
                {
                    dv = DataBinder.CreateBinding(pSOM, XFARoot, true) as DataValue;
                }
                else throw new InvalidOperationException();
                
                if (dv != null)
                {
                    dv.SetFlatTextValue(pValue, false);
                }
            }
            // merge -- if there is an existing node, leave it, otherwise, create
            else if (pAction == 2)
            {
                // Action 2 merges: an existing value is left as it is and pValue is ignored; only
                // a newly created value receives the text.
                if (dv == null)
                {
                    dv = DataBinder.CreateBinding(pSOM, XFARoot, true) as DataValue;

                    if (dv != null)
                    {
                        dv.SetFlatTextValue(pValue, false);
                    }
                }
            }
            // ignore
            else 
            { }

            // Returns the found or created value, or null when creation yields nothing; any other
            // action code returns the existing value, if one was found, without writing.
            return dv;
        }
        
        /// <summary>
        /// default placement strategy appends node to the end of specified location
        /// </summary>
        internal override void NodeListChanged(object pSender, EventArgs e)
        {
            // XDataset is at the front of the XFA-Data ASG. The true root element 
            // is parented by XDataset, so the first element in the XFA-Data ASG
            NodeListChangedEventArgs nceArgs = e as NodeListChangedEventArgs;
            XElement target = null;
            XElement placementAnchor = null;
            // Data nodes map to their wrapped XML element and a DataModel to its datasets element;
            // any other sender type leaves target null, and then nothing is changed.
            if (nceArgs.Target is XFAData)
            {
                target = ((nceArgs.Target as XFAData).XMLDomNode as XElement);
            }
            else if (nceArgs.Target is DataModel)
            {
                target = (nceArgs.Target as DataModel).XElementData;
            }
            if (nceArgs.InsertAnchor is XFAData)
            {
                placementAnchor = ((nceArgs.InsertAnchor as XFAData).XMLDomNode as XElement);
            }
            else if (nceArgs.InsertAnchor is DataModel)
            {
                placementAnchor = (nceArgs.InsertAnchor as DataModel).XElementData;
            }
            // append, insert, insertAfter, remove
            
            if (_XDataset != null && target != null)
            {
                switch (nceArgs.Type)
                {
                    case NodeListChangeType.append:
                        // XElement equality is by reference, so this skips an element that is
                        // already a direct child, and a repeated append event does not add it
                        // twice.
                        if (_XDataset.Elements().Contains(target)) break;
                        _XDataset.Add(target);
                        break;
                    case NodeListChangeType.insert:
                        if (_XDataset.Elements().Contains(target)) break;
                        // The target goes before the anchor only when the anchor is a direct child
                        // of datasets; otherwise it falls back to being appended at the end.
                        if (placementAnchor != null && _XDataset.Elements().Contains(placementAnchor))
                        {
                            placementAnchor.AddBeforeSelf(target);
                        }
                        else
                        {
                            _XDataset.Add(target);
                        }
                        break;
                    case NodeListChangeType.insertAfter:
                        if (_XDataset.Elements().Contains(target)) break;
                        if (placementAnchor != null && _XDataset.Elements().Contains(placementAnchor))
                        {
                            placementAnchor.AddAfterSelf(target);
                        }
                        else
                        {
                            _XDataset.Add(target);
                        }
                        break;
                    case NodeListChangeType.remove:
                        // Remove detaches the target from whatever parent it has, even when that
                        // parent is not the datasets element.
                        target.Remove();
                        break;
                }
            }
        }
    }
}
