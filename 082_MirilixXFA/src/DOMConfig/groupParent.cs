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
    /// This class provides the application XFA groupParent details
    /// </summary>
    [DOMXFAName("groupParent")]
    class GroupParent : ConfigurationElement
    {
        /// <summary>
        /// Content is returned raw, possibly null.
        /// </summary>
        public GroupParent(ConfigurationElement parent) : base(parent) { }
        public GroupParent() : this(null) { }
        /// <summary>
        /// Return the content of the element
        /// </summary>
        public string Content
        { 
            get
            {
                return this.content;
            }
        }
    }
}
