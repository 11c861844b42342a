/*
 * Represents the sourceSet model root. It reports the class name "sourceSet" and uses
 * SourceSetRootNodeName both as its SOM expression and as its root address. Its child property map
 * and its children map are both empty, so no child element name is linked to a type here. The
 * constructor passes the XElement straight to XFAModel.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMRoots
{
	internal class SourceSet : XFAModel
	{
        /// <summary>
        /// This map is empty, so a lookup of any child property name finds no type.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys =
        new Dictionary<string, Type>() {  };

        /// <summary>
        /// This map is empty, so a lookup of any child element name finds no type.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys =
            new Dictionary<string, Type>() { };


        public override string className
        {
            get
            {
                return "sourceSet";
            }
        }
        
        internal SourceSet(XElement pElem) : base(pElem)
        {
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get
            {
                return _childPropertyClassKeys;
            }
        }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get
            {
                return _childrenClassKeys;
            }
        }

        /// <summary>
        /// The value is the same as RootSOMAddress, so this model is addressed by its root node
        /// name.
        /// </summary>
        public override SOMExpression SOMExpression
        {
            get { return SOMExpression.SourceSetRootNodeName; }
        }

        protected override SOMExpression RootSOMAddress
        {
            get { return SOMExpression.SourceSetRootNodeName; }
        }

    }
}
