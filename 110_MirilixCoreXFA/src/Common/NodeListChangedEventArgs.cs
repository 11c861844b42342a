/*
 * Describes one change to an XFA node list. It records the kind of change, the affected node and,
 * optionally, an anchor node.
 */
using Mirilix.Core.XFA.DOMRoots;
using System;

namespace Mirilix.Core.XFA.Common
{
    /// <summary>
    /// Event args used for an XFA IList NodeListChanged event
    /// </summary>
    internal class NodeListChangedEventArgs : EventArgs
    {
        internal NodeListChangeType Type { get; private set; }
        internal XFATreeNode Target { get; private set; }
        /// <summary>
        /// Null unless the three-argument constructor supplied an anchor.
        /// </summary>
        internal XFATreeNode InsertAnchor { get; private set; }

        public NodeListChangedEventArgs(NodeListChangeType pType, XFATreeNode pTarget)
        {
            Type = pType;
            Target = pTarget;
            InsertAnchor = null;
        }

        public NodeListChangedEventArgs(NodeListChangeType pType, XFATreeNode pTarget, XFATreeNode pInsertAnchor)
        {
            Type = pType;
            Target = pTarget;
            InsertAnchor = pInsertAnchor;
        }
    }
}
