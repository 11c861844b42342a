/*
 * Samples a parametric function adaptively, where a point evaluator maps a parameter value to a 3D
 * position. EvaluateToNodes seeds samples at the start, middle and end values. It then refines
 * them breadth-first through a queue of adjacent pairs, asking a caller-supplied subdivider
 * whether each pair needs a new sample between them. The samples stay in parameter order in a
 * linked list, and the other Evaluate methods run the same refinement and only reshape its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.PRC.Types;

namespace Mirilix.Util._3D
{
	/// <summary>
	/// Evaluates a function iteratively until accuracy tolerance is reached.
	/// </summary>
	/// <typeparam name="T">Type of parameter.</typeparam>
	public abstract class AAdaptiveEvaluator<T>
	{
		#region Member Data

		protected T m_oStartValue;
		protected T m_oMiddleValue;
		protected T m_oEndValue;
		protected AAdaptiveEvaluator<T>.PointEvaluator m_oPointEvaluator;
		/// <summary>
		/// The derived subdividers compare this with a squared distance, so a tolerance of 0.01
		/// allows a gap of 0.1.
		/// </summary>
		protected double m_dTolerance;

		#endregion

		#region Delegates

		public delegate PRCVector3d PointEvaluator(T pValue);

		/// <summary>
		/// Returning true supplies the node to insert between the pair's two nodes; returning false
		/// leaves that pair final, and the out node is then ignored.
		/// </summary>
		public delegate bool Subdivider(NodePair pPair, out Node pSubdividedNode);

		#endregion

		#region Node Classes

		public class Node
		{
			public PRCVector3d Position;
			public T ParameterValue;

			public Node(PRCVector3d pPosition, T pParameter)
			{
				Position = pPosition;
				ParameterValue = pParameter;
			}
		}

		public class NodePair
		{
			/// <summary>
			/// B remains A's successor in the list until this pair is subdivided, because only that
			/// subdivision inserts after A.
			/// </summary>
			public LinkedListNode<Node> A;
			public LinkedListNode<Node> B;

			public NodePair(LinkedListNode<Node> pA, LinkedListNode<Node> pB)
			{
				A = pA;
				B = pB;
			}
		}

		#endregion

		#region Constructor

		public AAdaptiveEvaluator(
			AAdaptiveEvaluator<T>.PointEvaluator pPointEvaluator, 
			T pStart, 
			T pMiddleValue,
			T pEnd, 
			double pTolerance)
		{
			m_oStartValue = pStart;
			m_oMiddleValue = pMiddleValue;
			m_oEndValue = pEnd;
			m_oPointEvaluator = pPointEvaluator;
			m_dTolerance = pTolerance;
		}

		#endregion

		#region Evaluation

		/// <summary>
		/// Evaluates the function at entered points, delegating to a subdivider function
		/// to determine if another step is needed.
		/// </summary>
		/// <param name="pSubdivider">Function to determine if points are far enough apart</param>
		/// <returns>List of evaluated points and their original parameter values</returns>
		public LinkedList<Node> EvaluateToNodes(Subdivider pSubdivider)
		{
			LinkedList<Node> oNodes = new LinkedList<Node>();

			LinkedListNode<Node> oA = oNodes.AddLast(new Node(m_oPointEvaluator(m_oStartValue), m_oStartValue));
			LinkedListNode<Node> oB = oNodes.AddLast(new Node(m_oPointEvaluator(m_oMiddleValue), m_oMiddleValue)); 
			LinkedListNode<Node> oC = oNodes.AddLast(new Node(m_oPointEvaluator(m_oEndValue), m_oEndValue));

			Queue<NodePair> oNodesQueue = new Queue<NodePair>();
			oNodesQueue.Enqueue(new NodePair(oA, oB));
			oNodesQueue.Enqueue(new NodePair(oB, oC));

			// The loop ends only once the subdivider has declined every pair; each accepted split
			// adds one node and two new pairs, so a subdivider that keeps accepting keeps the list
			// growing.
			while (oNodesQueue.Count > 0)
			{
				NodePair oPair = oNodesQueue.Dequeue();
				Node oNewNode;
				if (!pSubdivider(oPair, out oNewNode)) continue;

				// Inserting after A places the new node between A and B, which keeps the list
				// ordered by parameter.
				LinkedListNode<Node> oNew = oPair.A.List.AddAfter(oPair.A, oNewNode);
				oNodesQueue.Enqueue(new NodePair(oPair.A, oNew));
				oNodesQueue.Enqueue(new NodePair(oNew, oPair.B));
			}

			return oNodes;
		}

		public List<Node> EvaluateToList(Subdivider pSubdivider)
		{
			LinkedList<Node> oNodes = EvaluateToNodes(pSubdivider);
			return oNodes.ToList();
		}

		public List<PRCVector3d> EvaluateToPRCVectorList(Subdivider pSubdivider)
		{
			LinkedList<Node> oNodes = EvaluateToNodes(pSubdivider);

			List<PRCVector3d> oReturn = new List<PRCVector3d>(oNodes.Count);

			foreach (Node n in oNodes)
			{
				oReturn.Add(n.Position);
			}

			return oReturn;
		}

		public List<SlimDX.Vector3> EvaluateToVector3List(Subdivider pSubdivider)
		{
			LinkedList<Node> oNodes = EvaluateToNodes(pSubdivider);

			List<SlimDX.Vector3> oReturn = new List<SlimDX.Vector3>(oNodes.Count);

			foreach (Node n in oNodes)
			{
				oReturn.Add((SlimDX.Vector3)n.Position);
			}

			return oReturn;
		}

		#endregion

		protected abstract T AverageParameterValue(AAdaptiveEvaluator<T>.NodePair pair);
	}
}
