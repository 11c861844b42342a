/*
 * Wraps a node of an integer linked list; ToString prints that node's value.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Util._3D
{
    public class Crossing
    {
        public LinkedListNode<int> Node;

        public Crossing(LinkedListNode<int> pCrossing)
        {
            Node = pCrossing;
        }

        public override String ToString()
        {
            return Node.Value.ToString();
        }
    }
}
