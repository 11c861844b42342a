/*
 * Keeps the XML element of the datasets packet and mirrors changes in the model's child list onto
 * that element's direct children. The constructors either adopt a given datasets element in the
 * xfa-data namespace or create an empty one that declares the xfa prefix. NodeListChanged maps the
 * changed node, and for inserts the anchor node, to their XML elements. It then adds, positions or
 * removes the element under the root.
 */
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMRoots
{
	class XFADatasets : XFAModel
	{
		/// <summary>
		/// The tree walker accepts only data and dataDescription elements as children.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>
		{
			{"data", typeof(DataModel) },
			{"dataDescription", typeof(DataDescription) }
		};

		private XElement _xElementRoot;

		/// <summary>
		/// The Class Name
		/// </summary>
		public override string className => "datasets";

		/// <summary>
		/// As an instance field initializer, it is set before either constructor body runs and can
		/// be used there.
		/// </summary>
		private readonly XNamespace XFA_DATA_NS = "http://www.xfa.org/schema/xfa-data/1.0/";

		/// <summary>
		/// Default constructor.
		/// </summary>
		public XFADatasets ()
		{
			_xElementRoot = new XElement(XFA_DATA_NS + "datasets", new XAttribute(XNamespace.Xmlns + "xfa", XFA_DATA_NS));
		}

		/// <summary>
		/// Datasets Element XFA Constructor
		/// </summary>
		/// <param name="pRootData">Datasets Element</param>
		public XFADatasets(XElement pRootData)
		{
			// An element is adopted only if both its local name and its namespace match. Null or
			// any other element is replaced by a new empty root, so _xElementRoot is never null
			// after construction.
			if (pRootData == null || pRootData.Name.LocalName != "datasets" || pRootData.Name.Namespace != XFA_DATA_NS)
			{
                _xElementRoot = new XElement(XFA_DATA_NS + "datasets", new XAttribute(XNamespace.Xmlns + "xfa", XFA_DATA_NS));
            }
			else
			{
				_xElementRoot = pRootData;
			}
		}

		/// <summary>
		/// Allows tree walker to populate Datasets children appropriately
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes => _childrenClassKeys;

		/// <summary>
		/// The XFA Datasets root element
		/// </summary>
		public XElement XElementData => _xElementRoot;

		/// <summary>
		/// The Data Description
		/// </summary>
		public DataDescription DataDescription => (DataDescription)GetNode("dataDescription");

		public override SOMExpression SOMExpression => SOMExpression.DatasetsRootNodeName;

		protected override SOMExpression RootSOMAddress => SOMExpression.DatasetsRootNodeName;

        internal override void NodeListChanged(object pSender, System.EventArgs e)
        {
            NodeListChangedEventArgs args = e as NodeListChangedEventArgs;
            XElement sourceData = null;
            XElement targetData = null;
            // An XFAData node contributes its underlying XML node only when that node is an
            // element, while a DataModel contributes its own element. For any other target,
            // sourceData stays null and the change is ignored.
            if (args.Target is XFAData)
            {
                sourceData = (args.Target as XFAData).XMLDomNode as XElement;
            }
            else if (args.Target is DataModel)
            {
                sourceData = (args.Target as DataModel).XElementData;
            }

            if (args.InsertAnchor is XFAData)
            {
                targetData = (args.InsertAnchor as XFAData).XMLDomNode as XElement;
            }
            else if (args.InsertAnchor is DataModel)
            {
                targetData = (args.InsertAnchor as DataModel).XElementData;
            }

            if (_xElementRoot != null && sourceData != null)
            {
                switch (args.Type)
                {
                    case NodeListChangeType.append:
                        {
                            // Containment is checked among direct children only, so an event for
                            // an element already under the root adds nothing.
                            if (!_xElementRoot.Elements().Contains(sourceData))
                            {
                                _xElementRoot.Add(sourceData);
                            }
                            break;
                        }
                    case NodeListChangeType.insert:
                        {
                            // The anchor must already be a direct child of the root. If it is not,
                            // the node is appended to the root instead.
                            if (!_xElementRoot.Elements().Contains(sourceData))
                            {
                                if (targetData != null && _xElementRoot.Elements().Contains(targetData))
                                {
                                    targetData.AddBeforeSelf(sourceData);
                                }
                                else
                                {
                                    _xElementRoot.Add(sourceData);
                                }
                            }
                            break;
                        }
                    case NodeListChangeType.insertAfter:
                        {
                            // Unlike insert, this case does nothing when the anchor is not a
                            // direct child of the root.
                            if (targetData != null && _xElementRoot.Elements().Contains(targetData) && !_xElementRoot.Elements().Contains(sourceData))
                            {
                                targetData.AddAfterSelf(sourceData);
                            }
                            break;
                        }
                    case NodeListChangeType.remove:
                        {
                            // XNode.Remove throws on a node with no parent, so a detached element
                            // is skipped. The element is removed from wherever it sits, not only
                            // from the root.
                            if (sourceData.Parent != null || sourceData.Document != null)
                            {
                                sourceData.Remove();
                            }
                            break;
                        }
                }
            }
        }
    }
}
