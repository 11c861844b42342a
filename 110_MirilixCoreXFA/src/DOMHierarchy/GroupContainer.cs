using Mirilix.Core.XFA.DOMRoots;
// using Mirilix.Core.XFA.BindInstancers; (this namespace stands nowhere in the tree; nothing of it is used here)
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMHierarchy;
// using Common; (this namespace stands nowhere in the tree; nothing of it is used here)

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /// <summary>
    /// Abstract base for containers that group other containers; it adds nothing beyond the
    /// template-copy constructor.
    /// </summary>
    internal abstract class GroupContainer : Container
    {
        /// <summary>
        /// Clone the object.
        /// </summary>
        public GroupContainer(GroupContainer pTemplate) : base(pTemplate) {}
    } // class GroupContainer
}
