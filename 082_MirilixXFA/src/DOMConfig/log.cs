using System;
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Tokenizer;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;


namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA log details
    /// </summary>
    [DOMXFAName("log")]
    class Log : ConfigurationElement
    {
        /// <summary>
        /// Log settings. Each child stays null when its element is absent. Uri is the configuration
        /// Uri element, not System.Uri.
        /// </summary>
        [XFAXMLElement("to")]
        private To to;
        [XFAXMLElement("uri")]
        private Uri uri;
        [XFAXMLElement("mode")]
        private Mode mode;
        [XFAXMLElement("threshold")]
        private Threshold threshold;
        public Log(ConfigurationElement parent) : base(parent) { }
        public Log() : this(null) { }
       
        /// <summary>
        /// Return the Mode object
        /// </summary>
        public Mode Mode
        {
            get
            {
                return mode; 
            }
        }
        /// <summary>
        /// Return the Threshold object
        /// </summary>
        public Threshold Threshold
        {
            get
            {
                return threshold; 
            }
        }
        /// <summary>
        /// Return the To object
        /// </summary>
        public To To
        {
            get
            {
                return to; 
            }
        }
        /// <summary>
        /// Return the Uri
        /// </summary>
        public Uri Uri
        {
            get
            {
                return uri; 
            }
        }
    }
}
