using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Common;
using System;
using Mirilix.XFA.SOM;

namespace Mirilix.XFA.DOMDataDescription
{
    /// <summary>
    /// A data-description node; asking it for its root SOM expression always throws.
    /// </summary>
    internal class DataDescriptionElement : DOMElement
    {
        #region Override Functions

        #region Override Properties

        /// <summary>
        /// Gets the root SOM expression.
        /// </summary>
        /// <value>
        /// The root som expression.
        /// </value>
        public override SOMExpression RootSOMExpression
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #endregion
    }
}
