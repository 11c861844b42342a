// Called by Certificates.Encryption and proto's class table. <encryption type> with <certificate>* children; its body
// is OptionalRequiredList's (the shape of its sibling DigestMethods).
#region

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /*
     *  <encryption : OptionalRequired>
     *     <certificate : cs_string>*
     *   </encryption>
     */
    internal class Encryption : OptionalRequiredList
    {
        /// <summary>
        /// Maps each allowed repeated child element name to the node type built for it;
        /// certificate is the only one.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            {"certificate", typeof(Certificate)}
        };

        public override string className
        {
            get { return "encryption"; }
        }

        public Encryption()
        {
        }

        public Encryption(XElement pElem)
            : base(pElem)
        {
        }

        public Encryption(Encryption pEncryption)
            : base(pEncryption)
        {
        }

        public override XFANode Clone()
        {
            return new Encryption(this);
        }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }
    }
}
