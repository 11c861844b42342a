/*
 * Holds one XElement, which must be non-null when constructed, and reports the namespace URI of
 * that element's parent through Namespace.
 */
using System;
using System.Collections.Generic;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Common;
using Mirilix.XFA.SOM;
using System.Xml.Linq;

namespace Mirilix.XFA.DOMData
{
    internal class DataDescriptionDOM : DOM
    {
        private XElement xElement;

        public DataDescriptionDOM(XElement xElement)
        {
            // Null is rejected here so that Namespace never dereferences a missing element; the
            // ArgumentNullException carries no parameter name.
            if (xElement == null)
                throw new ArgumentNullException();

            this.xElement = xElement;
        }

        public string Namespace
        {
            // This is the parent's namespace, not the element's own. For an element with no
            // parent, Parent is null and this getter throws NullReferenceException.
            get { return xElement.Parent.Name.Namespace.NamespaceName; }
        }

        #region Override Functions

        protected override DOMElement RootDOMElement
        {
            get { throw new NotImplementedException(); }
        }

        protected override SOMExpression RootSOMAddress
        {
            get { throw new NotImplementedException();  }
        }

        /// <summary>
        /// Gets the <see cref="DOMElement" /> at the specified som.
        /// </summary>
        /// <param name="address">The som.</param>
        /// <returns></returns>
        public override IEnumerable<DOMElement> this[SOMExpression address]
        {
            get { throw new NotImplementedException(); }
        }
        #endregion
    }
}
