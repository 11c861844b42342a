/*
 * Adaptively samples a function of one parameter into an ordered chain of nodes. The constructor
 * fixes a start, a middle and an end parameter. EvaluateToNodes evaluates those three through the
 * point evaluator, then asks a caller-supplied subdivider whether each adjacent pair needs a node
 * between them. It inserts and re-queues both halves until every pair is declined. EvaluateToList
 * and EvaluateToValueList run the same refinement and only reshape its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public abstract class AAdaptiveEvaluator<INPUT, OUTPUT>
    {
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
        /// Pairs are processed breadth-first from a queue. A pair is still adjacent when it is
        /// dequeued, because each pair is the only one with its NodeA as left end, so
        /// AddAfter(NodeA) always lands between A and B. No depth limit is applied here: refinement
        /// ends only when the subdivider returns false for every remaining pair.
        /// </summary>
        public LinkedList<Node> EvaluateToNodes(Subdivider pSubdivider)
        {
            LinkedList<Node> oNodes = new LinkedList<Node>();
            LinkedListNode<Node> oStart = oNodes.AddLast(new Node(m_oPointEvaluator(m_oStartValue), m_oStartValue));
            LinkedListNode<Node> oMid = oNodes.AddLast(new Node(m_oPointEvaluator(m_oMiddleValue), m_oMiddleValue));
            LinkedListNode<Node> oEnd = oNodes.AddLast(new Node(m_oPointEvaluator(m_oEndValue), m_oEndValue));

            Queue<NodePair> oSubdivideableNodePairs = new Queue<NodePair>();

            oSubdivideableNodePairs.Enqueue(new NodePair(oStart, oMid));
            oSubdivideableNodePairs.Enqueue(new NodePair(oMid, oEnd));

            while (oSubdivideableNodePairs.Count > 0)
            {
                NodePair oNodePair = oSubdivideableNodePairs.Dequeue();
                Node oInnerNode;

                if (pSubdivider(oNodePair, out oInnerNode))
                {
                    LinkedListNode<Node> oNewNode = oNodePair.NodeA.List.AddAfter(oNodePair.NodeA,oInnerNode);

                    oSubdivideableNodePairs.Enqueue(new NodePair(oNodePair.NodeA, oNewNode));
                    oSubdivideableNodePairs.Enqueue(new NodePair(oNewNode, oNodePair.NodeB));
                }
            }

            return oNodes;
        }

        public List<Node> EvaluateToList(Subdivider pSubdivider)
        {
            return EvaluateToNodes(pSubdivider).ToList();
        }

        public List<OUTPUT> EvaluateToValueList(Subdivider pSubdivider)
        {
            LinkedList<Node> oNodes = EvaluateToNodes(pSubdivider);

            // The capacity is preset to the final node count, so the list never regrows while
            // values are copied in chain order.
            List<OUTPUT> oReturn = new List<OUTPUT>(oNodes.Count);

            foreach (Node oNode in oNodes)
            {
                oReturn.Add(oNode.OutValue);
            }

            return oReturn;
        }

        public delegate OUTPUT PointEvaluator(INPUT pValue);

        /// <summary>
        /// Returns true and sets the out node to insert between the pair, or returns false to leave
        /// the pair as it is; the out node is not read on false.
        /// </summary>
        public delegate bool Subdivider(NodePair pPair, out Node pSubdividedNode);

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

        public class NodePair
        {
            public LinkedListNode<Node> NodeA;

            public LinkedListNode<Node> NodeB;

            public Node A
            {
                get
                {
                    return NodeA.Value;
                }
            }

            public Node B
            {
                get
                {
                    return NodeB.Value;
                }
            }

            public NodePair(LinkedListNode<Node> pA, LinkedListNode<Node> pB)
            {
                NodeA = pA;
                NodeB = pB;
            }
        }
    }
}
