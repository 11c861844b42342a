/*
 * Refines a one-dimensional sampling of a function adaptively. It evaluates the start, middle and
 * end inputs, then works through a queue of adjacent node pairs. For each pair it asks a
 * caller-supplied subdivider whether a point is needed between them. Each new point is spliced
 * into the linked list between its pair, and both halves are queued, so the list keeps the seeds'
 * order with refinements in between.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.Meshing
{
    public abstract class AAdaptiveEvaluator<INPUT, OUTPUT>
    {
        /// <summary>
        /// Maps one input to an output; here it is called once for each of the three seed inputs.
        /// </summary>
        public delegate OUTPUT PointEvaluator(INPUT pValue);

        /// <summary>
        /// Returns true and a node to insert between the pair, or false to leave the pair alone;
        /// refinement ends only once it returns false for every queued pair.
        /// </summary>
        public delegate Boolean Subdivider(NodePair pPair, out Node pSubdividedNode);

        protected INPUT m_oStartValue;
        protected INPUT m_oMiddleValue;
        protected INPUT m_oEndValue;
        protected PointEvaluator m_oPointEvaluator;

        public AAdaptiveEvaluator(PointEvaluator pPointEvaluator, INPUT pStart, INPUT pMiddleValue, INPUT pEnd)
        {
            m_oStartValue = pStart;
            m_oMiddleValue = pMiddleValue;
            m_oEndValue = pEnd;
            m_oPointEvaluator = pPointEvaluator;
        }

        /// <summary>
        /// Pairs are processed first in, first out, so a whole refinement level is checked before
        /// the halves it produces; with no splits the result holds exactly the three seeds.
        /// </summary>
        public LinkedList<Node> EvaluateToNodes(Subdivider pSubdivider)
        {
            LinkedList<Node> oList = new LinkedList<Node>();
            LinkedListNode<Node> oStart = oList.AddLast(new Node(m_oPointEvaluator(m_oStartValue), m_oStartValue));
            LinkedListNode<Node> oMiddle = oList.AddLast(new Node(m_oPointEvaluator(m_oMiddleValue), m_oMiddleValue));
            LinkedListNode<Node> oEnd = oList.AddLast(new Node(m_oPointEvaluator(m_oEndValue), m_oEndValue));
            Queue<NodePair> oQueue = new Queue<NodePair>();

            oQueue.Enqueue(new NodePair(oStart, oMiddle));
            oQueue.Enqueue(new NodePair(oMiddle, oEnd));
            while (oQueue.Count > 0)
            {
                NodePair oPair = oQueue.Dequeue();
                Node oSubResult;
                if (pSubdivider(oPair, out oSubResult))
                {
                    // NodeA.List is oList, and only this pair ever inserts between its two nodes,
                    // so AddAfter puts the new node directly between NodeA and NodeB.
                    LinkedListNode<Node> oMid = oPair.NodeA.List.AddAfter(oPair.NodeA, oSubResult);
                    oQueue.Enqueue(new NodePair(oPair.NodeA, oMid));
                    oQueue.Enqueue(new NodePair(oMid, oPair.NodeB));
                }
            }
            return oList;
        }

        public List<Node> EvaluateToList(Subdivider pSubdivider)
        {
            LinkedList<Node> oResult = EvaluateToNodes(pSubdivider);
            return oResult.ToList();
        }

        public List<OUTPUT> EvaluateToValueList(Subdivider pSubdivider)
        {
            LinkedList<Node> oResult = EvaluateToNodes(pSubdivider);
            // Capacity is set to the node count so filling the list never resizes it.
            List<OUTPUT> oList = new List<OUTPUT>(oResult.Count);
            foreach (Node oNode in oResult)
            {
                oList.Add(oNode.OutValue);
            }
            return oList;
        }

        /// <summary>
        /// One sample: the input parameter and the output the evaluator produced for it.
        /// </summary>
        public class Node
        {
            public OUTPUT OutValue;
            public INPUT ParameterValue;

            public Node(OUTPUT pPosition, INPUT pParameter)
            {
                OutValue = pPosition;
                ParameterValue = pParameter;
            }
        }

        /// <summary>
        /// Holding LinkedListNode rather than Node lets the evaluator insert between the pair in
        /// constant time.
        /// </summary>
        public class NodePair
        {
            public LinkedListNode<Node> NodeA;
            public LinkedListNode<Node> NodeB;

            public Node A
            {
                get { return NodeA.Value; }
            }

            public Node B
            {
                get { return NodeB.Value; }
            }

            public NodePair(LinkedListNode<Node> pA, LinkedListNode<Node> pB)
            {
                NodeA = pA;
                NodeB = pB;
            }
        }
    }
}
