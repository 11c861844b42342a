/*
 * Base for PRC curve types: holds the header fields shared by curve records, passes a curve record
 * to the subclass reader chosen by its numeric type code, and declares the evaluation, tangent,
 * inverse-parameterization and mesh-building operations that subclasses supply. The interval
 * overload of GetPointsAdaptive turns any curve that implements GetPoint into an ordered polyline
 * by midpoint subdivision.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Topology;
using SlimDX;
using SlimDX.Direct3D9;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Curve
{
    public abstract class APRCCurve :PRCDataType
    {

        public PRCBaseGeometry BaseGeometry { get; protected set; }
        public UInt32 Extend { get; protected set; }
        public bool Is3D { get; protected set; }

        public bool DoTransform = true;
        
        /// <summary>
        /// Reads the shared header in the stream order base geometry, extend, is-3D. Subclass
        /// readers call it before reading their own fields, or every later read would be
        /// misaligned.
        /// </summary>
        protected void ReadBase(PRCReader prcReader)
        {
            this.BaseGeometry = PRCBaseGeometry.Read(prcReader);
            this.Extend = (UInt32)prcReader.ReadUnsignedInteger("Extend");
            this.Is3D = prcReader.ReadBoolean("Is3D");
        }

        public APRCCurve(UInt32 pType) :base(pType,false)
        {   
        }

        internal static APRCCurve Read(PRCReader reader, PRCTopoContext context)
        {
            // The type code is consumed here, so each subclass reader is called with readType
            // false and does not read the code a second time.
            var t = reader.ReadUnsignedInteger("curve type");

            switch (t)
            {
                case 12:
                    return PRCCurveBlend02Boundary.Read(reader, context, false);
                case 13:
                    return PRCCurveNURBS.Read(reader, false);
                case 14:
                    return PRCCurveCircle.Read(reader, false);
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                    throw new NotImplementedException("curve type not implemented");
                case 21:
                    return PRCCurveIntersection.Read(reader, context, false);
                case 22:
                    return PRCCurveLine.Read(reader, false);
                case 23:
                case 24:
                    throw new NotImplementedException("curve type not implemented");
                case 25:
                    return PRCCurvePolyLine.Read(reader, false);
                case 26:
                    throw new NotImplementedException("curve type not implemented");
                // Code 0 marks an absent curve. Like any unlisted code, it is logged through the
                // reader and yields null rather than an exception, so callers must handle a null
                // curve.
                case 0:
                    reader.WriteString("NULL curve pointer");
                    return null;
                default:
                    reader.WriteString("curve type: " + t + " not found");
                    return null;
            }
        }

        internal abstract double Parameterize(PRCVector3d pPoint);
        internal abstract APRCCurve GetDerivativeCurve();
        internal abstract PRCVector3d GetPoint(double pParam);
        internal abstract PRCVector3d GetTangent(double pParam);

        /// <summary>
        /// One full turn by default; PRCCurveCircle overrides this with the span of its own
        /// parameterization.
        /// </summary>
        internal virtual double GetRange()
        {
            return Math.PI*2;
        }
        internal abstract APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, Color4 pColor);
        internal abstract APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, double pIntervalMin, double pIntervalMax);

        internal abstract List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength);

        /// <summary>
        /// Seeds the list with the points at both interval ends and at the interval midpoint, then
        /// splits segments breadth-first from a queue. A segment is split when the curve point at
        /// its parameter midpoint lies farther from its chord midpoint than pTolerance, compared as
        /// squared distance. Example: the interval 0 to 2π first queues [0,π] and [π,2π]; if the
        /// point at π/2 is off the chord of [0,π], then [0,π/2] and [π/2,π] are queued next.
        /// </summary>
        internal virtual List<PRCVector3d> GetPointsAdaptive(double pTolerance, double pMinimumEdgeLength, double pIntervalMin, double pIntervalMax)
        {
            DoubleComparer tComparer = new DoubleComparer(1e11f);
            LinkedList<PRCVector3d> rPoints = new LinkedList<PRCVector3d>();
            double tTA = pIntervalMin;
            double tTB = pIntervalMax;
            double tTMid = (tTA + tTB)/2.0;
            var tStart = rPoints.AddLast(GetPoint(tTA));
            var tMid = rPoints.AddLast(GetPoint(tTMid));
            var tEnd = rPoints.AddLast(GetPoint(tTB));

            Queue<NodePair> tQueue = new Queue<NodePair>();
            tQueue.Enqueue(new NodePair(tStart, tTA, tMid, tTMid));
            tQueue.Enqueue(new NodePair(tMid, tTMid, tEnd, tTB));

            var tLastPass = new List<NodePair>();
            while (tQueue.Count > 0)
            {
                NodePair I = tQueue.Dequeue();
                double tTMiddle = (I.tA + I.tB)/2.0;
                PRCVector3d tMiddle = GetPoint(tTMiddle);

                PRCVector3d tPrevEval = (I.nodeA.Value + I.nodeB.Value)/2.0;

                var tA = I.nodeA.Value - tMiddle;
                // A segment is not refined further when either of its ends lies within
                // pMinimumEdgeLength of the midpoint, measured as squared distance.
                if (tA.LengthSquared() < pMinimumEdgeLength)
                    continue;

                var tB = I.nodeB.Value - tMiddle;
                if (tB.LengthSquared() < pMinimumEdgeLength)
                    continue;

                if ((tMiddle - tPrevEval).LengthSquared() > pTolerance)
                {
                    var tNode = I.nodeA.List.AddAfter(I.nodeA, tMiddle);

                    // Halves whose end parameters already compare equal under the comparer are not
                    // queued, which ends the subdivision once an interval can no longer be split.
                    if(!tComparer.Equals(I.tA,tTMiddle))
                        tQueue.Enqueue(new NodePair(I.nodeA, I.tA, tNode, tTMiddle)); //left side
                    if (!tComparer.Equals(tTMiddle, I.tB))
                        tQueue.Enqueue(new NodePair(tNode, tTMiddle, I.nodeB, I.tB)); //right side

                    tLastPass.Add(I);
                }
            }

            return new List<PRCVector3d>(rPoints);
        }

        /// <summary>
        /// Two adjacent nodes of the output list with their curve parameters. Holding the nodes
        /// lets a new point be inserted between them in place, which keeps the list in parameter
        /// order, because only this pair ever splits its own gap.
        /// </summary>
        internal class NodePair
        {
            public LinkedListNode<PRCVector3d> nodeA;
            public double tA;
            public LinkedListNode<PRCVector3d> nodeB;
            public double tB;

            public NodePair(LinkedListNode<PRCVector3d> pA, double pTA,
                LinkedListNode<PRCVector3d> pB, double pTB)
            {
                this.nodeA = pA;
                this.tA = pTA;
                this.nodeB = pB;
                this.tB = pTB;
            }

        }

        internal abstract PRCVector3d GetStartPoint();
        internal abstract PRCVector3d GetEndPoint();
    }
}
