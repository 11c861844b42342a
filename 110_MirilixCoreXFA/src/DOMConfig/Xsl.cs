/*
 * A configuration element with class name "xsl" that declares debug and uri as child properties.
 * Each is exposed through GetNode and cast to its type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    internal class Xsl : ConfigurationElement
    {
        public override string className => "xsl";

        /// <summary>
        /// This map is static and shared by all instances. Each key is the name the matching
        /// property passes to GetNode.
        /// </summary>
        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys =
         new Dictionary<string, System.Type>()
     {
            {"debug", typeof(Debug)},
            {"uri", typeof(Uri)}
     };

        public Xsl(XElement pElem) : base(pElem) { }

        protected override DOMRoots.XFAList _xfaList => nodes;

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;

        /// <summary>
        /// Each getter looks the child up on every call, and the as-cast returns null for a null or
        /// mismatched node.
        /// </summary>
        public Debug Debug { get { return GetNode("debug") as Debug; } }
        public Uri Uri { get { return GetNode("uri") as Uri; } }
    }
}
