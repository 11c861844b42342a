/*
 * Holds the root data group and an optional data-description DOM, and resolves SOM expressions
 * against the data tree. For absolute paths, the indexer checks that the expression is rooted at
 * the data root. It returns the root group for the bare root, for an expression with no parts or
 * for the root plus the root group's name. It returns an empty list when the first part names some
 * other node. Everything else goes to the root group's own indexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.SOM;

namespace Mirilix.XFA.DOMRoots
{
    internal class DataDOM : DOM
    {
        #region Properties of the DataDOM class

        private DataDescriptionDOM dataDescriptionDOM;
        private DataGroup rootDataGroup;

        public DataDescriptionDOM DataDescriptionDOM
        {
            get { return this.dataDescriptionDOM; }
            set { this.dataDescriptionDOM = value; }
        }

        /// <summary>
        /// The setter rejects null, but the field starts out null until something assigns it.
        /// </summary>
        public DataGroup RootDataGroup
        {
            get { return this.rootDataGroup; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                this.rootDataGroup = value;
            }
        }

        #endregion

        #region DOMElement members of the DataDOM class

        protected override DOMElement RootDOMElement
        {
            get { return this.RootDataGroup; }
        }

        protected override SOMExpression RootSOMAddress
        {
            get { return SOMExpression.DataRootNodeName; }
        }

        public override IEnumerable<DOMElement> this[SOMExpression somExpression]
        {
            get
            {
                if (somExpression == null)
                {
                    // A null expression raises ArgumentException rather than
                    // ArgumentNullException.
                    throw new ArgumentException();
                }

                // Only expressions that are not "this" paths are checked here, and the rest go
                // straight to the root group.
                if (somExpression.IsNot_This_Path)
                {
                    if (somExpression.IsRelativePath)
                    {
                        throw new ArgumentException();
                    }

                    // The expression must share the root group's root node, or it is rejected.
                    if (somExpression.RootNode != this.RootDataGroup.RootSOMExpression.RootNode)
                    {
                        throw new ArgumentException();
                    }

                    if (somExpression == SOMExpression.DataRootNodeName)
                    {
                        return new List<DOMElement> { this.RootDataGroup };
                    }

                    if (!somExpression.ExpressionParts.Any())
                    {
                        return new List<DOMElement> { this.RootDataGroup };
                    }

                    if (!string.IsNullOrWhiteSpace(this.RootDataGroup.Name))
                    {
                        // For example, if the root group is named "form1", the data root with
                        // "form1" appended returns that group directly.
                        if (somExpression == SOMExpression.DataRootNodeName.Append(this.RootDataGroup.Name))
                        {
                            return new List<DOMElement> { this.RootDataGroup };
                        }
                    }

                    // A first part that names a different node yields an empty result instead of
                    // an exception.
                    if (somExpression.ExpressionParts.First().PartSingleName != this.RootDataGroup.Name)
                    {
                        return new List<DOMElement>();
                    }
                }

                return this.RootDataGroup[somExpression];
            }
        }
        #endregion
    }
}
