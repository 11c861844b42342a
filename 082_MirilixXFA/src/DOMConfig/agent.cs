/*
 * Configuration element for one agent, whose Name override returns the value held in the field
 * mapped to the 'name' XML property.
 */
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Tokenizer;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.UserAgent;
using Mirilix.XFA.DOMPublic;
using System.Diagnostics.Contracts;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the agent name access
    /// </summary>
    class Agent : ConfigurationElement
    {
        /// <summary>
        /// Stays null when no 'name' value was assigned, and Name then returns null.
        /// </summary>
        [XFAXMLProperty("name")]
        private CData name;
        public Agent(ConfigurationElement parent) : base(parent) { }
        public Agent() : this(null) { }


        public override CData Name
        {
            get { return name; }
        }
    }
}
