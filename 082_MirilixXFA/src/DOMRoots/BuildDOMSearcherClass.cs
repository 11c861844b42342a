namespace Mirilix.XFA.DOMRoots
{
    using DOMForm;
    using System;
    using System.Collections.Generic;

    internal class OrderedChildren : System.Collections.ObjectModel.Collection<DOMElement>
    {
    }

    /// <summary>
    /// Depth-first search for the first form element whose template element is a T. The stack is a
    /// field, cleared at the start of each call, so an instance is not for concurrent use.
    /// </summary>
    internal class SearchNodesDFS<T> where T : DOMElement
    {
        private Stack<FormDOMElement> searchStack = new Stack<FormDOMElement>();

        public FormDOMElement FindFirst(FormDOMElement searchRoot)
        {
            if (searchRoot == null)
                throw new ArgumentNullException();

            searchStack.Clear();
            searchStack.Push(searchRoot);
            return FindFirstRecur();
        }

        /// <summary>
        /// Loops once per visited node, so call stack use does not grow with node count.
        /// </summary>
        private FormDOMElement FindFirstRecur()
        {
            while (searchStack.Count > 0)
            {
                var curNode = searchStack.Pop();
                var match = (curNode.TemplateElement as T);
                if (match != null)
                    return curNode;

                // Checks Children for null but enumerates FormDOMElements; the two are assumed to be
                // present together.
                if (curNode.Children != null)
                {
                    // Children are pushed onto a temporary stack first so that the search stack pops
                    // them in document order, giving a left-to-right preorder.
                    Stack<FormDOMElement> pushOrder = new Stack<FormDOMElement>();

                    foreach (var child in curNode.FormDOMElements)
                        pushOrder.Push(child);

                    foreach (var child in pushOrder)
                        searchStack.Push(child);
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Breadth-first counterpart: returns the shallowest match, and among matches at one depth the
    /// first in document order.
    /// </summary>
    internal class SearchNodesBFS<T> where T : DOMElement
    {
        private Queue<FormDOMElement> searchQueue = new Queue<FormDOMElement>();
        public FormDOMElement FindFirst(FormDOMElement searchRoot)
        {
            if (searchRoot == null)
                throw new ArgumentNullException();

            searchQueue.Clear();
            searchQueue.Enqueue(searchRoot);
            return FindFirstRecur();
        }

        /// <summary>
        /// Loops once per dequeued node, so call stack use does not grow with node count or tree
        /// depth.
        /// </summary>
        private FormDOMElement FindFirstRecur()
        {
            while (searchQueue.Count > 0)
            {
                var curNode = searchQueue.Dequeue();
                var match = (curNode.TemplateElement as T);
                if (match != null)
                    return curNode;

                if (curNode.Children != null)
                {
                    foreach (var child in curNode.FormDOMElements)
                        searchQueue.Enqueue(child);
                }
            }

            return null;
        }
    }
}
