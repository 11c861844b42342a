using System;
using Mirilix.XFA.DOM;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMAbstractFactory;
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
    /// This class provides the application XFA adjust data details
    /// </summary>
    [DOMXFAName("adjustData")]
    class AdjustData : ConfigurationElement
    {
        /// <summary>
        /// Whether imported data is adjusted, stored as the text 0 or 1.
        /// </summary>
        public AdjustData(ConfigurationElement parent) : base(parent) { }
        public AdjustData() : this(null) { }

        /// <summary>
        /// Return the true if content equals 1 and false if it equals 0
        /// Otherwise throw FormatException
        /// </summary>
        public bool Content
        {
            get
            {
                // Only the exact strings 0 and 1 are accepted. Any other content, including blank
                // or padded text such as " 1", throws FormatException.
                if (content == "0")
                {
                    return false;
                }
                if (content == "1")
                {
                    return true;
                }
                throw new FormatException(); 
            }
        }
    }
}
