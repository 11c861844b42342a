/*
 * A configuration element with class name "xdc" that declares uri and xsl as child properties.
 * Each is exposed through GetNode and cast to its type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    internal class Xdc : ConfigurationElement
    {
        public override string className => "xdc";

        public Xdc(XElement pElem) : base(pElem) { }

        /// <summary>
        /// This map is static and shared by all instances. Its keys are the names the typed
        /// properties below pass to GetNode.
        /// </summary>
        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys =
           new Dictionary<string, System.Type>()
       {
            {"uri", typeof(Uri)},
            {"xsl", typeof(Xsl)}
       };

        protected override DOMRoots.XFAList _xfaList => nodes;

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;

        /// <summary>
        /// The as-cast makes these getters return null, rather than throw, when GetNode yields null
        /// or a node of another type.
        /// </summary>
        public Uri Uri { get { return GetNode("uri") as Uri; } }
        public Xsl Xsl { get { return GetNode("xsl") as Xsl; } }
    }
}
