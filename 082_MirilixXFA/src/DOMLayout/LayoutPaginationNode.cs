using System;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.DOMLayout
{
    /// <summary>
    /// Pagination node class that will handle the process of pagination itself. Each level of nested
    /// PageSets will be handles by an instance of a derived class. This class is used by the
    /// LayoutPaginationManager.
    ///
    /// In the flow of logic, the first class used is the PaginationManager, which governs the pagination
    /// flow, and decides which ContentAreaNode to lay out next.
    ///
    /// Once it has chosen, it passes that knowledge to the LayoutElement tree.
    /// </summary>
    internal abstract class LayoutPaginationNode : LayoutElement
    {
        #region constructors
        internal LayoutPaginationNode(FormDOMElement fde)
            : base(fde)
        {
        }
        #endregion

        #region NonPublicMethods
        /// <summary>
        /// pStartNew asks for a new instance even when the target is already current.
        /// </summary>
        internal abstract Boolean GoToSpecifiedArea(FormDOMElement fde, Boolean pStartNew);
        #endregion
    }
}
