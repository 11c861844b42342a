/*
 * Configuration element for the locale setting, reached through Common.Locale and built with an
 * optional parent configuration element. The parameterless constructor passes null as that parent.
 */
using System;
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.Tokenizer;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;
using System.Diagnostics.Contracts;


namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA Locale details
    /// </summary>
    [DOMXFAName("locale")]
    class Locale : ConfigurationElement
    {
        public Locale(ConfigurationElement parent) : base(parent) { }
        public Locale() : this(null) { }
        public string Content
        {
            get
            {

                throw new System.NotImplementedException();
            }
        } 
    }
}
