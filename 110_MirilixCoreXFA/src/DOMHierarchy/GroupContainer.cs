/*
 * Declares an abstract container type whose only member is a copy constructor that passes the
 * template on to Container.
 */
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal abstract class GroupContainer : Container
    {
        /// <summary>
        /// Clone the object.
        /// </summary>
        public GroupContainer(GroupContainer pTemplate) : base(pTemplate) {}
    } // class GroupContainer
}
