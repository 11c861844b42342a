// Called by Filter.EncryptionMethods and proto's class table. <encryptionMethods type> with <encryptionMethod>*
// children; its body is OptionalRequiredList's (the shape of its sibling DigestMethods).
#region

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /*
     *  <encryptionMethods : OptionalRequired>
     *     <encryptionMethod : cs_string>*
     *   </encryptionMethods>
     */
    internal class EncryptionMethods : OptionalRequiredList
    {
        /// <summary>
        /// Maps each allowed repeated child element name to the node type built for it;
        /// encryptionMethod is the only one.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            {"encryptionMethod", typeof(EncryptionMethod)}
        };

        public override string className
        {
            get { return "encryptionMethods"; }
        }

        public EncryptionMethods()
        {
        }

        public EncryptionMethods(XElement pElem)
            : base(pElem)
        {
        }

        public EncryptionMethods(EncryptionMethods pEncryptionMethods)
            : base(pEncryptionMethods)
        {
        }

        public override XFANode Clone()
        {
            return new EncryptionMethods(this);
        }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }
    }
}
