/*
 * Depth-first, pre-order search for the first XFATreeNode that is itself of type T. Each node is
 * tested before its DirectChildren, and the children are searched in the order they are
 * enumerated. The search recurses once per tree level.
 */
using System;

namespace Mirilix.Core.XFA.DOMRoots
{
    internal class SearchNodesDFS<T> where T : XFATreeNode
    {
        public XFATreeNode FindFirst( XFATreeNode pRoot )
        {
            if( pRoot == null )
            {
                throw new ArgumentNullException();
            }

            if( pRoot is T )
            {
                return pRoot;
            }

            XFATreeNode node = null;
            if( pRoot.DirectChildren != null )
            {
                foreach( XFATreeNode child in pRoot.DirectChildren )
                {
                    // If a child is null, the recursive call throws ArgumentNullException and the
                    // whole search stops.
                    if( ( node = FindFirst(child) ) != null )
                    {
                        return node;
                    }
                }
            }

            return null;
        }
    }
}
