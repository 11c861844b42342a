/*
 * Wraps one node of a linked list of int indices and prints its value.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing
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
