/*
 * Abstract base for a DOM whose elements are addressed by SOM expressions. InitializeSOMsAndIndex
 * takes the subclass's RootSOMAddress and RootDOMElement. It stamps the root with index 0 and an
 * address of the root expression plus the root's name. It then walks the tree depth-first, parent
 * before children. Each element gets a class index, an index and an address appended to the
 * address of its non-transparent parent. Because each address is derived from the parent's, the
 * parent must be addressed before its children are visited.
 */
using System;
using System.Collections.Generic;
using Mirilix.XFA.SOM;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMRoots
{
    internal abstract class DOM
    {
        #region Abstract Members

        #region Abstract Properties
        /// <summary>
        /// Subclasses resolve a SOM expression to zero or more matching elements.
        /// </summary>
        public abstract IEnumerable<DOMElement> this[SOMExpression address] { get; }
        #endregion

        #endregion

        #region Protected Members

        #region Protected Fields

        #region Protected Static Fields

        #region Protected Constant Fields
        #endregion

        #endregion

        #region Protected Instance Fields
        #endregion

        #endregion

        #region Protected Constructors
        protected DOM() { }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Creates the som and index from root.
        /// </summary>
        /// <param name="pRootExpression">The p root expression.</param>
        /// <param name="pRoot">The p root.</param>
        protected void CreateSOMAndIndexFromRoot(SOMExpression pRootExpression, DOMElement pRoot)
        {
            if (pRootExpression == null || pRoot == null)
                throw new ArgumentNullException();

            // A root that is INameable and transparent is rejected, also with
            // ArgumentNullException.
            if (pRoot is INameable && (pRoot as INameable).IsTransparent)
                throw new ArgumentNullException();

            SOMExpression rootSOM;
            // Name is preferred, with XFAName used when Name is blank. For example, a root whose
            // Name is whitespace and whose XFAName is "config" is appended as "config" at index 0.
            string rootName = string.IsNullOrWhiteSpace((string)pRoot.Name) ?
                                                        pRoot.XFAName :
                                                        pRoot.Name.ToString();
            if (string.IsNullOrWhiteSpace(rootName))
                throw new InvalidOperationException();

            rootSOM = pRootExpression.Append(rootName, 0);
            // The root always gets index 0 and class index 0.
            pRoot.Index = 0;
            pRoot.ClassIndex = 0;
            pRoot.SOMAddress = rootSOM;

            // Children are visited only after the root's SOMAddress is set, because each child
            // reads its parent's address.
            if (pRoot.Children != null)
            {
                foreach (DOMElement childDOM in pRoot.Children)
                {
                    CreateSOMAndIndexRecur(childDOM);
                }
            }
        }


        /// <summary>
        /// Creates the som and index recur.
        /// </summary>
        /// <param name="pElement">The p element.</param>
        internal void CreateSOMAndIndexRecur(DOMElement pElement)
        {
            // Transparent elements never get a SOMAddress below, so anchoring to
            // NonTransparentParent keeps parentAddress from being null for their children.
            DOMElement parent = pElement.NonTransparentParent;

            if (parent == null)
                throw new InvalidOperationException();

            int index = 0;
            int classIndex = 0;

            SOMExpression parentAddress = parent.SOMAddress;

            SOMExpression som = parentAddress;

            // find self index
            classIndex = parent.FindClassIndexOfChild(pElement);

            // This fires if the parent was never addressed, for example if it returned early for
            // lack of a name or the walk was not parent-first.
            if (parentAddress == null)
                throw new InvalidOperationException();

            if (index == -1)
                throw new InvalidOperationException();

            //Initializing our ClassIndex
            pElement.ClassIndex = classIndex;

            //Step 3 - Confirming that our index can be named.
            if (!(pElement is INameable) || !(pElement as INameable).IsTransparent)
            {
                string name = null;

                // An unnamed element is addressed by its XFA class name at its class index. For
                // example, if FindClassIndexOfChild returns 2 for an unnamed element whose XFAName
                // is "field", it is appended as field with index 2. A named element uses its Name
                // with the index from FindIndexOfChild.
                if (string.IsNullOrWhiteSpace((string)pElement.Name))
                {
                    name = pElement.XFAName;
                    index = classIndex;
                }
                else
                {
                    name = (string)pElement.Name;
                    index = parent.FindIndexOfChild(pElement);

                    // -1 from FindIndexOfChild means the element was not found under that parent.
                    if (index == -1)
                        throw new InvalidOperationException();
                }

                // This return also skips the recursion below, so the element and its whole subtree
                // keep no Index or SOMAddress from this pass.
                if (string.IsNullOrWhiteSpace(name))
                    return;

                pElement.Index = index;
                som = parentAddress.Append(name, index);

                pElement.SOMAddress = som;
            }

            //Step 4 - Recursing down the children
            if (pElement.Children != null)
            {
                // Transparent elements still reach this point, so their children are addressed
                // too, relative to the nearest non-transparent ancestor.
                foreach (DOMElement childDOM in pElement.Children)
                {
                    CreateSOMAndIndexRecur(childDOM);
                }
            }
        }

        /// <summary>
        /// Initializes the S OMs and index.
        /// </summary>
        internal virtual void InitializeSOMsAndIndex()
        {
            // This is the entry point; because it is virtual, subclasses may override it.
            // CreateSOMAndIndexFromRoot throws ArgumentNullException if either abstract property
            // yields null.
            CreateSOMAndIndexFromRoot(RootSOMAddress, RootDOMElement);
        }
        #endregion

        #region Protected Properties
        protected TwoKeyDictionary<DOMElement, SOMExpression> ElementAddressMap
                = new TwoKeyDictionary<DOMElement, SOMExpression>();

        protected abstract SOMExpression RootSOMAddress { get; }

        protected abstract DOMElement RootDOMElement { get; }
        #endregion

        #endregion
    }
}
