using System;
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.Utils;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.Tokenizer;
using System.Diagnostics.Contracts;


namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA incrementalLoad Details
    /// </summary>
    [DOMXFAName("incrementalLoad")]
    class IncrementalLoad : ConfigurationElement
    {
        /// <summary>
        /// IncrementalLoad setting in the data configuration.
        /// </summary>
        public IncrementalLoad(ConfigurationElement parent) : base(parent) { }
        public IncrementalLoad() : this(null) { }

        /// <summary>
        /// Return the parsed incrementalLoad setting, or unknown if it cannot be parsed
        /// </summary>
        public IncrementalLoadContent Content
        {
            get
            {
                // Names not matching an enum member, including differently cased text, map to
                // unknown. Null content also maps to unknown.
                IncrementalLoadContent value = IncrementalLoadContent.unknown;
                if (Enum.TryParse(content, out value))
                {
                    return value;
                }
                return IncrementalLoadContent.unknown;
            }
        }
    }
}
