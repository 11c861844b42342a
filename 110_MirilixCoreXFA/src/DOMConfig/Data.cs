using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the data element that provides a wrapper for data for specific interchange operations.
    /// </summary>
    class Data : ConfigurationElement
    {
        public override string className
        {
            get { return "data"; }
        }

        /// <summary>
        /// Single-occurrence child elements. Each key must match the string passed to GetNode in
        /// the accessors below.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
        {
            {"adjustData", typeof(AdjustData)},
            {"attributes", typeof(Attributes)},
            {"incrementalLoad", typeof(IncrementalLoad)},
            {"outputXSL", typeof(OutputXSL)},
            {"range", typeof(Range)},
            {"record", typeof(Record)},
            {"startNode", typeof(StartNode)},
            {"uri", typeof(Uri)},
            {"window", typeof(Window)},
            {"xsl", typeof(Xsl)}            
        };
        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        /// <summary>
        /// excludeNS and transform may repeat, so they are exposed as lists built from GetNodes.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>
        {
            {"excludeNS", typeof(ExcludeNS)},
            {"transform", typeof(Transform)}
        };
        public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }

        protected override DOMRoots.XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public Data(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Gets the element that causes adjustments to be performed on importing XML data.
        /// </summary>
        public AdjustData AdjustData
        {
            get { return (AdjustData)GetNode("adjustData"); }
        }

        /// <summary>
        /// Gets the element that provides access to settings that specify how to interpret the attributes of the XML data being loaded.
        /// </summary>
        public Attributes Attributes
        {
            get { return (Attributes)GetNode("attributes"); }
        }

        /// <summary>
        /// Gets the element that determines when data is loaded from an external source.
        /// </summary>
        public IncrementalLoad IncrementalLoad
        {
            get { return (IncrementalLoad)GetNode("incrementalLoad"); }
        }

        /// <summary>
        /// Gets the element that specifies the URI of the XSL transform to use when extracting data from an XFA data DOM.
        /// </summary>
        public OutputXSL OutputXSL
        {
            get { return (OutputXSL)GetNode("outputXSL"); }
        }

        /// <summary>
        /// Gets the element that restricts import or export operations to a subset of the total data.
        /// </summary>
        public Range Range
        {
            get { return (Range)GetNode("range"); }
        }

        /// <summary>
        /// Gets the element that provides access to settings that specify how to interpret portions of data with respect to records.
        /// </summary>
        public Record Record
        {
            get { return (Record)GetNode("record"); }
        }

        /// <summary>
        /// Gets the element that specifies the starting element or node for all import or export operations.
        /// </summary>
        public StartNode StartNode
        {
            get { return (StartNode)GetNode("startNode"); }
        }

        /// <summary>
        /// Gets the element to specify the URI of an XML-based data file that is to be loaded into the form data model.
        /// </summary>
        public Uri Uri
        {
            get { return (Uri)GetNode("uri"); }
        }

        /// <summary>
        /// Gets the element that specifies the browsing window into which data is to be placed during import or export.
        /// </summary>
        public Window Window
        {
            get { return (Window)GetNode("window"); }
        }

        /// <summary>
        /// Gets the element that specifies settings for transformations to be applied during import or export of XML-based data.
        /// </summary>
        public Xsl Xsl
        {
            get { return (Xsl)GetNode("xsl"); }
        }

        /// <summary>
        /// Gets the element that specifies the namespaces to be removed during import or export of XML-based data.
        /// </summary>
        public IReadOnlyList<ExcludeNS> ExcludeNS
        {
            get { return GetNodes("excludeNS").Cast<ExcludeNS>().ToList(); }
        }

        /// <summary>
        /// Gets the elements that provide the transform configuration data for import and export operations.
        /// </summary>
        public IReadOnlyList<Transform> Transform
        {
            get { return GetNodes("transform").Cast<Transform>().ToList(); }
        }        
    }
}
