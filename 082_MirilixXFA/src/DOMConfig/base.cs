/*
 * Configuration element whose Content returns the inherited raw content text as it is, with no
 * parsing, trimming or default, so an absent or blank value reaches the caller unchanged.
 */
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
    /// This class provides the application XFA base details
    /// </summary>
    [DOMXFAName("base")]
    class Base : ConfigurationElement
    {
        public Base(ConfigurationElement parent) : base(parent) { }
        public Base() : this(null) { }
        public string Content
        {
            get
            {
                return this.content;
            }
        }
    }
}
