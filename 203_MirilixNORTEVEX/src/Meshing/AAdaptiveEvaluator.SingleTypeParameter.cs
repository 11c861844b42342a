/*
 * Adaptively samples a parameterized curve into an ordered chain of points. EvaluateToNodes seeds
 * a linked list with the start, middle and end values, then takes neighbouring node pairs from a
 * queue in FIFO order. A caller-supplied Subdivider decides whether to insert a node between each
 * pair, and both halves go back on the queue. The other two methods run this refinement and copy
 * the chain into a node list or a position list.
 */
using System.Collections.Generic;
using System.Linq;

using Mirilix.NORTEVEX;

namespace Mirilix.NORTEVEX.Meshing
{
	public abstract class AAdaptiveEvaluator<T>
	{
		/// <summary>
		/// Return true with the node to insert between A and B, or false to stop refining that
		/// pair; evaluation only ends once every queued pair returns false.
		/// </summary>
		public delegate bool Subdivider (NodePair pPair, out Node pSubdividedNode);
		public delegate BBVector3 PointEvaluator (T pValue);

		public class Node
		{
			public BBVector3	Position;
			public T			ParameterValue;

			public Node (BBVector3 pPosition, T pParameter)
			{
				Position = pPosition;
				ParameterValue = pParameter;
			}
		}

		public class NodePair
		{
			public LinkedListNode<Node>	A;
			public LinkedListNode<Node>	B;

			public NodePair (LinkedListNode<Node> pA, LinkedListNode<Node> pB)
			{
				A = pA;
				B = pB;
			}
		}

		protected	T					m_oStartValue;
		protected	T					m_oMiddleValue;
		protected	T					m_oEndValue;
		protected	PointEvaluator		m_oPointEvaluator;
		protected	double				m_dTolerance;

		//---------- PUBLIC/PROTECTED INTERFACE [virtual] ------------
		//------------------------------------------------------------
		protected abstract T AverageParameterValue	(NodePair pair);

		//------------------------------------------------------------
		public	AAdaptiveEvaluator (PointEvaluator	pPointEvaluator, T	pStart, T pMiddleValue, T	pEnd, 
									double pTolerance)
		{
			m_oStartValue		= pStart;
			m_oMiddleValue		= pMiddleValue;
			m_oEndValue			= pEnd;
			m_oPointEvaluator	= pPointEvaluator;
			m_dTolerance		= pTolerance;
		}

		//------------------------------------------------------------
		// generic eval function, points are ordered 
		public LinkedList<Node> EvaluateToNodes (Subdivider pSubdivider)
		{
			var queue = new Queue<NodePair>();
			var res = new LinkedList<Node>();
			var first = res.AddLast(new Node(m_oPointEvaluator(m_oStartValue), m_oStartValue));
			var middle = res.AddLast(new Node(m_oPointEvaluator(m_oMiddleValue), m_oMiddleValue));
			var last = res.AddLast(new Node(m_oPointEvaluator(m_oEndValue), m_oEndValue));
			queue.Enqueue(new NodePair(first, middle));
			queue.Enqueue(new NodePair(middle, last));

			while (queue.Count > 0) {
				var pair = queue.Dequeue ();
				Node new_node;
				if (pSubdivider(pair, out new_node)) {
					// A queued pair is always adjacent, since inserts only split the pair just
					// dequeued, so adding after A keeps the list in parameter order.
					var new_node_node = pair.A.List.AddAfter(pair.A, new_node);
					queue.Enqueue (new NodePair (pair.A, new_node_node));
					queue.Enqueue (new NodePair (new_node_node, pair.B));
				}
			}

			return res;
		}

		//------------------------------------------------------------
		public	List<Node> EvaluateToList (Subdivider	pSubdivider)
		{
			var chain = EvaluateToNodes(pSubdivider);
			var listRes = chain.ToList();

			return listRes;
		}

		//------------------------------------------------------------
		public	List<BBVector3> EvaluateToVectorList (Subdivider	pSubdivider)
		{
			var chain = EvaluateToNodes(pSubdivider);
			// Preallocated to the chain length, as one position is copied per node.
			var listRes = new List<BBVector3>(chain.Count);
			foreach (var item in chain) {
				listRes.Add(item.Position);
			}

			return listRes;
		}
	}
}
