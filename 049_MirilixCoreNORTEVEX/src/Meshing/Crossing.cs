/*
 * Wraps a node of a linked list of integer indices so it can be passed around as a crossing; its
 * text form is the node's value.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public class Crossing
    {
        public LinkedListNode<int> Node;
        public Crossing(LinkedListNode<int> pLoopNode)
        {
            Node = pLoopNode;
        }
        public override string ToString()
        {
            return Node.Value.ToString();
        }
    }
}
