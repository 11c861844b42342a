using System;
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.Utils;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.Tokenizer;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMInterfaceAspects;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA attributes details
    /// </summary>
    [DOMXFAName("attributes")]
    class Attributes : ConfigurationElement
    {
        /// <summary>
        /// Attributes setting inside the data configuration element.
        /// </summary>
        public Attributes(ConfigurationElement parent) : base(parent) { }
        public Attributes() : this(null) { }

        /// <summary>
        /// Return the parsed attributes setting, or unknown if it cannot be parsed
        /// </summary>
        public AttributesContent Content
        {
            get
            {
                // Enum.TryParse here is case-sensitive. Null or unmatched content yields unknown
                // instead of an exception.
                AttributesContent value = AttributesContent.unknown;
                if (Enum.TryParse(content, out value))
                {
                    return value;
                }
                return AttributesContent.unknown;
            }
        }
    }
}
