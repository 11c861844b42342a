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
using System.Diagnostics.Contracts;


namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA ifEmpty details
    /// </summary>
    [DOMXFAName("ifEmpty")]
    class IfEmpty : ConfigurationElement
    {
        /// <summary>
        /// IfEmpty setting in the data configuration.
        /// </summary>
        public IfEmpty(ConfigurationElement parent) : base(parent) { }
        public IfEmpty() : this(null) { }

        /// <summary>
        /// Return the parsed ifEmpty setting, or unknown if it cannot be parsed
        /// </summary>
        public IfEmptyContent Content
        {
            get
            {
                // A case-sensitive parse. Blank or unknown content yields unknown rather than an
                // error.
                IfEmptyContent value = IfEmptyContent.unknown;
                if (Enum.TryParse(content, out value))
                {
                    return value;
                }
                return IfEmptyContent.unknown;
            }
        }
    }
}
