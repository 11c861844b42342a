/*
 * Provides the shared base for PRC curves: reading of the common header fields, dispatch from a
 * numeric curve-type code to the matching concrete curve reader, and adaptive sampling of a curve
 * into a polyline. A caller reads a curve through the static Read, which consumes the type code
 * and hands the rest of the record to the subclass reader. ReadBase is protected for subclass
 * readers and loads the geometry, Extend and Is3D fields. GetPointsAdaptive builds on the abstract
 * GetPoint, refining a parameter interval breadth-first and keeping the sampled points in
 * parameter order in a linked list.
 */
#region libaries

using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

#endregion

namespace Mirilix.Core.NORTEVEX.PRC.Types.Curve
{
    public abstract class APRCCurve : PRCDataType
    {
        #region public Properties

        /// <summary>
        ///     Gets or sets the base geometry.
        /// </summary>
        /// <value></value>
        public PRCBaseGeometry BaseGeometry { get; protected set; }

        /// <summary>
        ///     Defautl: 0
        ///     Gets or sets the type of the extend curve is used for double types.
        ///     If extend is true, the intervall of the curveparameter is double the intervall of the parameter interval ( [a,b] -> [2a,2b] )
        /// </summary>
        /// <value>uint</value>
        public uint Extend { get; protected set; }

        /// <summary>
        ///     If curve is 3D or 2D
        /// </summary>
        public bool Is3D { get; protected set; }

        public bool DoTransform = true;

        #endregion

        #region Constructors

        public APRCCurve(uint pType) : base(pType, false)
        {
        }

        #endregion

        #region internal methods

        internal abstract double Parameterize(BBVector3 pPoint);

        internal abstract APRCCurve GetDerivativeCurve();

        /// <summary>
        ///     Gets the point.
        ///     aka FUNCTION
        /// </summary>
        /// <param name="pParam">The p parameter.</param>
        internal abstract BBVector3 GetPoint(double pParam);

        internal abstract BBVector3 GetTangent(double pParam);

        internal abstract BBVector3 GetStartPoint();
        internal abstract BBVector3 GetEndPoint();

        internal abstract List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength);

        #endregion

        #region public methods

        /// <summary>
        /// Field order here is the stream order: base geometry, then the Extend unsigned integer,
        /// then the Is3D flag. A subclass reader must call it where these fields sit in its record,
        /// or every later read is misaligned.
        /// </summary>
        protected void ReadBase(PRCReader prcReader)
        {
            BaseGeometry = PRCBaseGeometry.Read(prcReader);
            Extend = prcReader.ReadUnsignedInteger("Extend");
            Is3D = prcReader.ReadBoolean("Is3D");
        }

        /// <summary>
        ///     Reads the specified prc reader.
        ///     Returns NULL in case of error.
        ///     aka _U3dPutCurve
        /// </summary>
        /// <param name="prcReader">The prc reader.</param>
        /// <param name="pContext">The p context.</param>
        internal static APRCCurve Read(PRCReader prcReader, PRCTopoContext pContext)
        {
            // The type code is consumed here, before dispatch, so each concrete reader is called
            // with the stream already positioned at the curve's own contents.
            var curveType = prcReader.ReadUnsignedInteger("curve type");

            // Codes 15 to 17 all go to the ellipse reader, and only codes 12 and 21 also receive
            // the topology context. Codes 18 to 20, 23, 24 and 26 throw NotImplementedException
            // instead of returning null, so a caller gets an exception for those but null for code
            // 0 or an unknown code.
            switch (curveType)
            {
                case 12:
                    return PRCCurveBlend02Boundary.Read(prcReader, pContext, false);

                case 13:
                    return PRCCurveNURBS.Read(prcReader, false);

                case 14:
                    return PRCCurveCircle.Read(prcReader, false);

                case 15:
                case 16:
                case 17:
                    return PRCCurveEllipse.Read(prcReader, false);

                case 18:
                case 19:
                case 20:
                    throw new NotImplementedException("curve type not implemented");

                case 21:
                    return PRCCurveIntersection.Read(prcReader, pContext, false);

                case 22:
                    return PRCCurveLine.Read(prcReader, false);

                case 23:
                case 24:
                    throw new NotImplementedException("curve type not implemented");

                case 25:
                    return PRCCurvePolyLine.Read(prcReader, false);

                case 26:
                    throw new NotImplementedException("curve type not implemented");

                // Code 0 encodes an absent curve: a message is recorded through the reader and
                // null is returned, so callers must handle null.
                case 0: // nullptr
                    prcReader.WriteString("NULL curve pointer");
                    return null;

                default:
                    prcReader.WriteString("curve type: " + curveType + " not found");
                    return null;
            }
        }

        /// <summary>
        /// Default parameter range of one full turn, about 6.283; subclasses with a different
        /// parameter span override it.
        /// </summary>
        internal virtual double GetRange()
        {
            return 2 * Math.PI;
        }

        /// <summary>
        ///     Gets the in space discretized points.
        /// </summary>
        /// <param name="pTolerance">The p tolerance.</param>
        /// <param name="pMinimumEdgeLength">Minimum length of the twin edge.</param>
        /// <param name="pIntervalMin">The p interval min.</param>
        /// <param name="pIntervalMax">The p interval max.</param>
        internal virtual List<BBVector3> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength,
            double pIntervalMin, double pIntervalMax)
        {
            //Just in this scope
            var doubleComparer = new DoubleComparer();
            // The points are held in a linked list so a new sample can be inserted between two
            // neighbours in constant time; the list always stays in increasing parameter order.
            var uList = new LinkedList<BBVector3>();
            var tMin = pIntervalMin;
            var tMax = pIntervalMax;
            var tHalf = (tMin + tMax)/2.0;
            // Seeds the result with both interval ends and the parameter midpoint, so the output
            // always has at least three points even if no segment is refined. For example, for [0,
            // 1] the seeds are at t = 0, 0.5 and 1.
            var nodeLeft = uList.AddLast(GetPoint(tMin));
            var nodeMid = uList.AddLast(GetPoint(tHalf));
            var nodeRight = uList.AddLast(GetPoint(tMax));
            // Each queued pair is two adjacent list nodes with their parameters. Processing them
            // first-in first-out refines the curve breadth-first, coarse segments before fine
            // ones.
            var queue = new Queue<NodePair>();
            queue.Enqueue(new NodePair(nodeLeft, tMin, nodeMid, tHalf));
            queue.Enqueue(new NodePair(nodeMid, tHalf, nodeRight, tMax));
            var processed = new List<NodePair>();
            while (queue.Count > 0)
            {
                var currentNodePair = queue.Dequeue();
                // Splits the pair's parameter span in half and compares the curve point there with
                // the straight-line midpoint of the chord. For example, for the pair (0, 0.5) the
                // curve is evaluated at t = 0.25.
                var newT = (currentNodePair.tA + currentNodePair.tB)/2.0;
                var newVertex = GetPoint(newT);
                var checkVertex = (currentNodePair.nodeA.Value + currentNodePair.nodeB.Value)/2.0;
                // Both length tests and the tolerance test compare squared distances against the
                // raw arguments, so a pTolerance of 0.01 accepts a deviation of up to 0.1. A
                // segment whose new point would lie too close to either end is left as it is and
                // not split further.
                if ((currentNodePair.nodeA.Value - newVertex).LengthSquared() < pMinimumEdgeLength)
                {
                    continue;
                }
                if ((currentNodePair.nodeB.Value - newVertex).LengthSquared() < pMinimumEdgeLength)
                {
                    continue;
                }
                // The chord lies close enough to the curve here, so the segment is kept unrefined.
                if ((newVertex - checkVertex).LengthSquared() <= pTolerance)
                {
                    continue;
                }
                // Inserting directly after nodeA places the point between nodeA and nodeB, which
                // are adjacent, so parameter order is preserved.
                var newNode = currentNodePair.nodeA.List.AddAfter(currentNodePair.nodeA, newVertex);
                // A half is queued only if its two parameters differ under DoubleComparer, which
                // ends the loop once the interval can no longer be split.
                if (!doubleComparer.Equals(currentNodePair.tA, newT))
                    queue.Enqueue(new NodePair(currentNodePair.nodeA, currentNodePair.tA, newNode, newT));
                if (!doubleComparer.Equals(newT, currentNodePair.tB))
                    queue.Enqueue(new NodePair(newNode, newT, currentNodePair.nodeB, currentNodePair.tB));
                processed.Add(currentNodePair);
            }
            // Copies the linked list into a list in parameter order, from the point at
            // pIntervalMin to the point at pIntervalMax.
            var list = new List<BBVector3>(uList);
            return list;
        }

        #endregion

        #region Nested-Types

        /// <summary>
        /// One segment awaiting refinement: two neighbouring nodes of the sample list, each with
        /// the curve parameter it was evaluated at.
        /// </summary>
        internal class NodePair
        {
            public System.Collections.Generic.LinkedListNode<BBVector3> nodeA;
            public double tA;
            public System.Collections.Generic.LinkedListNode<BBVector3> nodeB;
            public double tB;

            public NodePair(System.Collections.Generic.LinkedListNode<BBVector3> pA, double pTA,
                System.Collections.Generic.LinkedListNode<BBVector3> pB, double pTB)
            {
                this.nodeA = pA;
                this.tA = pTA;
                this.nodeB = pB;
                this.tB = pTB;
            }
        }

        #endregion
    }
}
