/*
 * Breadth-first search over an XFANode tree for the first node whose TemplateRef is of type T. It
 * tests the node's TemplateRef rather than the node itself. Nodes are visited level by level from
 * the root, so a match nearer the root wins over a deeper one. FindFirst resets the queue and
 * seeds it with the root, then FindFirstRecur loops over the queue without recursion.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.XFA.DOMRoots
{
    internal class SearchNodesBFS<T> where T : XFATreeNode
    {
        /// <summary>
        /// The queue is a field, cleared at the start of each FindFirst.
        /// </summary>
        Queue<XFANode> searchQueue = new Queue<XFANode>();

        /// <summary>
        /// A null root throws ArgumentNullException. Otherwise the root's own TemplateRef is tested
        /// first.
        /// </summary>
        public XFANode FindFirst(XFANode searchRoot)
        {
            if (searchRoot == null)
            {
                throw new ArgumentNullException();
            }

            searchQueue.Clear();
            searchQueue.Enqueue(searchRoot);

            return FindFirstRecur();
        }

        private XFANode FindFirstRecur()
        {
            // The loop ends with a null result when the queue runs empty, and also when a null
            // node reaches the front of the queue.
            while (searchQueue.Count > 0 && searchQueue.Peek() != null)
            {
                XFANode dequeuedRoot = searchQueue.Dequeue();
                if (dequeuedRoot.TemplateRef is T)
                {
                    return dequeuedRoot;
                }

                // Checks DirectChildren for null but enqueues XFANodes.
                if (dequeuedRoot.DirectChildren != null)
                {
                    foreach (XFANode child in dequeuedRoot.XFANodes)
                    {
                        searchQueue.Enqueue(child);
                    }
                }
            }

            return null;
        }

    }
}
