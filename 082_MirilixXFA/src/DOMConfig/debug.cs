/*
 * Configuration element for debug settings. It holds at most one uri child, mapped by its XML name
 * and returned by Uri, which is null when that child was never set.
 */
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
    /// This class provides the application XFA debug details
    /// </summary>
    [DOMXFAName("debug")]
    class Debug : ConfigurationElement
    {
        [XFAXMLElement("uri")]
        private Uri uri;
        public Debug(ConfigurationElement parent) : base(parent) { }
        public Debug() : this(null) { }

        public Uri Uri
        {
            get
            {
                return uri;
            }
        }
    }
}
