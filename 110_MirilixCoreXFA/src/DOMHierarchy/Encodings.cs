// Called by Filter.Encodings and proto's class table. <encodings type> with <encoding>* children; its body is
// OptionalRequiredList's (the shape of its sibling DigestMethods).
#region

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /*
     *  <encodings : OptionalRequired>
     *     <encoding : cs_string>*
     *   </encodings>
     */
    internal class Encodings : OptionalRequiredList
    {
        /// <summary>
        /// Maps each allowed repeated child element name to the node type built for it;
        /// encoding is the only one.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            {"encoding", typeof(Encoding)}
        };

        public override string className
        {
            get { return "encodings"; }
        }

        public Encodings()
        {
        }

        public Encodings(XElement pElem)
            : base(pElem)
        {
        }

        public Encodings(Encodings pEncodings)
            : base(pEncodings)
        {
        }

        public override XFANode Clone()
        {
            return new Encodings(this);
        }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }
    }
}
