/*
 * Configuration element whose text content is returned as a parsed System.Uri. It is built with an
 * optional parent, and the parameterless constructor passes null.
 */
using System;
using System.Linq;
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
using System.Diagnostics.Contracts;



namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA excludeNS details
    /// </summary>
    [DOMXFAName("excludeNS")]
    class ExcludeNS : ConfigurationElement
    {
        public ExcludeNS(ConfigurationElement parent) : base(parent) { }
        public ExcludeNS() : this(null) { }

        /// <summary>
        /// Return the Uri from the content
        /// </summary>
        public System.Uri Content
        {
            get
            {
                // Null, empty or whitespace content gives null instead of a parse failure. Any
                // other text must form an absolute URI, or the System.Uri constructor throws
                // UriFormatException. Each read builds a new Uri.
                if (string.IsNullOrWhiteSpace(content))
                {
                    return null;
                }
                return new System.Uri(content);
            }
        }
    }
}
