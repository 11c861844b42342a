/*
 * A plain List of XFATreeNode that adds no members of its own.
 */
using System.Collections.Generic;

namespace Mirilix.Core.XFA.DOMRoots
{
    internal class OrderedChildren : List<XFATreeNode>
    {
    }
}
