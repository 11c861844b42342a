/*
 * A configuration element with class name "xdp" whose only declared child property is packets,
 * read back through the Packets property.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    internal class Xdp : ConfigurationElement
    {
        public override string className => "xdp";

        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys =
          new Dictionary<string, System.Type>()
      {
            {"packets", typeof(Packets)}
      };

        public Xdp(XElement pElem) : base(pElem) { }

        protected override DOMRoots.XFAList _xfaList => nodes;

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;

        /// <summary>
        /// GetNode is called with the same "packets" key, and the as-cast gives null when the
        /// result is null or not a Packets.
        /// </summary>
        public Packets Packets  { get { return GetNode("packets") as Packets; } }
    }
}
