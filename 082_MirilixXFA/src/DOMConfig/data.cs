using System;
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Tokenizer;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;
using Mirilix.XFA.DOMData;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA data Details
    /// </summary>
    [DOMXFAName("data")]
    class Data : ConfigurationElement
    {
        /// <summary>
        /// Data import settings. A missing single child stays null. ExcludeNS and transform may
        /// repeat, so they are collections.
        /// </summary>
        [XFAXMLElement("adjustData")]
        private AdjustData adjustData;
        [XFAXMLElement("attributes")]
        private Attributes attributes;
        [XFAXMLElement("incrementalLoad")]
        private IncrementalLoad incrementalLoad;
        [XFAXMLElement("outputXSL")]
        private OutputXSL outputXSL;
        [XFAXMLElement("range")]
        private Range range;
        [XFAXMLElement("record")]
        private Record record;
        [XFAXMLElement("startNode")]
        private StartNode startNode;
        /// <summary>
        /// Uri here is the configuration element type declared in this namespace, not System.Uri.
        /// </summary>
        [XFAXMLElement("uri")]
        private Uri uri;
        /// <summary>
        /// This field is public, unlike the others, so it can also be reached without the Window
        /// property.
        /// </summary>
        [XFAXMLElement("window")]
        public Window window;
        [XFAXMLElement("xsl")]
        private Xsl xsl;
        [XFAXMLChild("excludeNS")]
        private Children<ExcludeNS> excludeNS = new Children<ExcludeNS>();
        [XFAXMLChild("transform")]
        private Children<Transform> transform = new Children<Transform>();
     
        public Data(ConfigurationElement parent) : base(parent) { }
        public Data() : this(null) { }

        /// <summary>
        /// Return the AdjustData object
        /// </summary>
        public AdjustData AdjustData
        {
            get
            {
                return adjustData;
            }
        }
        /// <summary>
        /// Return the Attributes object
        /// </summary>
        public Attributes Attributes
        {
            get
            {
                return attributes;
            }
        }
        /// <summary>
        /// Return the IncrementalLoad object
        /// </summary>
        public IncrementalLoad IncrementalLoad
        {
            get
            {
                return incrementalLoad;
            }
        }
        /// <summary>
        /// Return the outputXSL object
        /// </summary>
        public OutputXSL OutputXSL
        {
            get
            {
                return outputXSL;
            }
        }
        /// <summary>
        /// Return the Range object
        /// </summary>
        public Range Range
        {
            get
            {
                return range;
            }
        }
        /// <summary>
        /// Return the Record object
        /// </summary>
        public Record Record
        {
            get
            {
                return record;
            }
        }
        /// <summary>
        /// Return the StartNode object
        /// </summary>
        public StartNode StartNode
        {
            get
            {
                return startNode;
            }
        }
        /// <summary>
        /// Return the Uri object
        /// </summary>
        public Uri Uri
        {
            get
            {
                return uri;
            }
        }
        /// <summary>
        /// Return the Window object
        /// </summary>
        public Window Window
        {
            get
            {
                return window;
            }
        }
        /// <summary>
        /// Return the xsl object
        /// </summary>
        public Xsl Xsl
        {
            get
            {
                return xsl;
            }
        }

        /// <summary>
        /// Return the ExcludeNS Collection object
        /// </summary>
        public Children<ExcludeNS> ExcludeNS
        {
            get
            {
                return excludeNS;
            }
        }
        /// <summary>
        /// Return the Transform Collection object
        /// </summary>
        public Children<Transform> Transform
        {
            get
            {
                return transform;
            }
        }
    }
}
