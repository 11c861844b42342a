using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element that sets caching options for templates.
    /// </summary>
    class Cache : ConfigurationElement
    {
        public override string className
        {
            get { return "cache"; }
        }

        /// <summary>
        /// Maps the single allowed child property name to its wrapper type; it is shared by every
        /// Cache instance.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
        {
            {"templateCache", typeof(TemplateCache)}
        };

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        /// <summary>
        /// Child lookups through GetNode use the same node list.
        /// </summary>
        protected override DOMRoots.XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public Cache(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Gets the element that contains settings for the caching of grammar attributes.
        /// </summary>
        public TemplateCache TemplateCache
        {
            // Throws InvalidCastException if the node stored under this key is not a
            // TemplateCache.
            get { return (TemplateCache)GetNode("templateCache"); }
        }
    }
}
