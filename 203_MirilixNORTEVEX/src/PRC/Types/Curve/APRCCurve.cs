using System;
using System.Collections;
using System.Collections.Generic;

using Mirilix.NORTEVEX.PRC.Content.Data;

namespace Mirilix.NORTEVEX.PRC.Types.Curve
{
	#region APRCCurve
	/// <summary>
	/// abstract curve class
	/// </summary>
	public abstract class APRCCurve : PRCDataType
	{
		/// <summary>
		/// A NodePair is a segment of the result list that still needs checking: the two end nodes
		/// and their curve parameters.
		/// </summary>
		internal class NodePair
		{
			public LinkedListNode<BBVector3> nodeA;
			public LinkedListNode<BBVector3> nodeB;
			public double tA;
			public double tB;

			public NodePair(LinkedListNode<BBVector3> pA, double pTA, LinkedListNode<BBVector3> pB, double pTB)
			{
				nodeA = pA;
				tA = pTA;
				nodeB = pB;
				tB = pTB;
			}
		}

		#region Properties
		public PRCBaseGeometry BaseGeometry
		{
			get { return this.m_oBaseGeometry; }
			protected set { this.m_oBaseGeometry = value; }
		}
		
		public uint Extend
		{
			get { return this.m_uiExtend; }
			protected set { this.m_uiExtend = value; }
		}
		
		public bool Is3D
		{
			get { return this.m_bIs3D; }
			protected set { this.m_bIs3D = value; }
		}
		#endregion

		public bool DoTransform = true;

		/// <summary>
		/// Constructor of APRCCurve
		/// </summary>
		/// <param name="pType">the type of the curve</param>
		public APRCCurve(uint pType) : base(pType, false)
		{

		}

		/// <summary>
		/// Read curve base
		/// </summary>
		/// <param name="prcReader">the reading stream owned by the file read</param>
		protected void ReadBase(PRCReader prcReader)
		{
			BaseGeometry = PRCBaseGeometry.Read(prcReader);
			
			Extend = prcReader.ReadUnsignedInteger("Extend");
			Is3D = prcReader.ReadBoolean("Is3D");
		}

		/// <summary>
		/// Parsing method which uses argument o_prcReader to determine which curve
		/// </summary>
		/// <param name="prcReader">the reading stream owned by the file read</param>
		/// <param name="context">the topocontext the curve belongs</param>
		/// <returns>the created APRCCurve</returns>
		internal static APRCCurve Read(PRCReader prcReader, Topology.PRCTopoContext context)
		{
			uint type = prcReader.ReadUnsignedInteger("curve type");

			// Several known types throw NotImplementedException instead of returning null, so
			// callers must handle both outcomes.
			switch (type)
			{
				case Constants.PRCTypes.PRC_TYPE_CRV_Blend02Boundary:
					return PRCCurveBlend02Boundary.Read(prcReader, context);
				case Constants.PRCTypes.PRC_TYPE_CRV_NURBS:
					return PRCCurveNURBS.Read(prcReader);
				case Constants.PRCTypes.PRC_TYPE_CRV_Circle:
					return PRCCurveCircle.Read(prcReader);
				case Constants.PRCTypes.PRC_TYPE_CRV_Composite:
				case Constants.PRCTypes.PRC_TYPE_CRV_OnSurf:
				case Constants.PRCTypes.PRC_TYPE_CRV_Equation:
				case Constants.PRCTypes.PRC_TYPE_CRV_Ellipse:
				case Constants.PRCTypes.PRC_TYPE_CRV_Helix:
				case Constants.PRCTypes.PRC_TYPE_CRV_Hyperbola:
					throw new NotImplementedException("curve type not implemented");
				case Constants.PRCTypes.PRC_TYPE_CRV_Intersection:
					return PRCCurveIntersection.Read(prcReader,context);
				case Constants.PRCTypes.PRC_TYPE_CRV_Line:
					return PRCCurveLine.Read(prcReader);
				case Constants.PRCTypes.PRC_TYPE_CRV_Offset:
				case Constants.PRCTypes.PRC_TYPE_CRV_Parabola:
					throw new NotImplementedException("curve type not implemented");
				case Constants.PRCTypes.PRC_TYPE_CRV_PolyLine:
					return PRCCurvePolyLine.Read(prcReader);
				case Constants.PRCTypes.PRC_TYPE_CRV_Transform:
					throw new NotImplementedException("curve type not implemented");
				// A type of 0 stands for a null curve reference and yields null, like an unknown
				// type.
				case 0:
					prcReader.WriteString("NULL curve pointer");
					return null;
				default:
					prcReader.WriteString("curve type: " + type + " not found");
					return null;
			}
		}

		/// <summary>
		/// Gets the range of the specific curve.
		/// </summary>
		/// <returns>the range of the specific curve</returns>
		internal virtual double GetRange()
		{
			// The default range is one full turn; curves with a different parameter span override
			// this.
			return 2 * System.Math.PI;
		}
		
		/// <summary>
		/// Returns a point on the the specific curve for a parameter
		/// </summary>
		/// <param name="param">the parameter</param>
		/// <returns>the point on the curve</returns>
		internal abstract BBVector3 GetPoint(double param);

		/// <summary>
		/// Returns a tangent on the the specific curve for a parameter
		/// </summary>
		/// <param name="param">the parameter</param>
		/// <returns>the tangent on the curve</returns>
		internal abstract BBVector3 GetTangent(double param);

		/// <summary>
		/// Calculates the points where the curve is divided according to specified tolerance for chordal deviation.
		/// The adaptive subdivision starts at the specified intervals. 
		/// </summary>
		/// <param name="tolerance">the value for chordal deviation</param>
		/// <param name="minimumEdgeLength">the value of the minimum edge length. 
		/// Points regards as similar when ((point1-point2).LengthSquared() &lt; minimumEdgeLength)</param>
		/// <param name="intervalMin">the minimum interval limit for the tessellation</param>
		/// <param name="intervalMax">the maximum interval limit for the tessellation</param>
		/// <returns>list of points which define the discretized curve (first and last point included)</returns>
		internal virtual List<BBVector3> GetPointsAdaptive(double tolerance, double minimumEdgeLength, double intervalMin,
		                                                   double intervalMax)
		{
			DoubleComparer doubleComparer = new DoubleComparer();
			LinkedList<BBVector3> result = new LinkedList<BBVector3>();

			double tA = intervalMin;
			double tB = intervalMax;
			// The midpoint is seeded up front because a curve whose ends coincide, such as a
			// closed circle over 0..2π, would have a zero chord and stop at once.
			double tM = (tA + tB)/2;

			LinkedListNode<BBVector3> nodeA = result.AddLast(GetPoint(tA));
			LinkedListNode<BBVector3> nodeM = result.AddLast(GetPoint(tM));
			LinkedListNode<BBVector3> nodeB = result.AddLast(GetPoint(tB));

			Queue<NodePair> workqueue = new Queue<NodePair>();
			workqueue.Enqueue(new NodePair(nodeA, tA, nodeM, tM));
			workqueue.Enqueue(new NodePair(nodeM, tM, nodeB, tB));

			// The work is processed breadth first, and each new point is inserted right after
			// nodeA, so the list stays in parameter order.
			while (workqueue.Count > 0)
			{
				NodePair pair = workqueue.Dequeue();
				double t = (pair.tA + pair.tB)/2;

				BBVector3 newPoint = GetPoint(t);

				BBVector3 halfPoint = (pair.nodeA.Value + pair.nodeB.Value)/2;

				// do not overstep minimum limit
				if((pair.nodeA.Value - newPoint).LengthSquared() < minimumEdgeLength)
					continue;
				if((pair.nodeB.Value - newPoint).LengthSquared() < minimumEdgeLength)
					continue;

				// if maximum tolerance is crashed
				if(((newPoint - halfPoint).LengthSquared() > tolerance))
				{
					// subdivide this curve segment
					LinkedListNode<BBVector3> middleNode = pair.nodeA.List.AddAfter(pair.nodeA, newPoint);
					
					// This parameter comparison keeps the loop finite once the interval can no
					// longer be split in double precision.
					if(!doubleComparer.Equals(pair.tA, t))
						workqueue.Enqueue(new NodePair(pair.nodeA, pair.tA, middleNode, t));
					
					if(!doubleComparer.Equals(t, pair.tB))
						workqueue.Enqueue(new NodePair(middleNode, t, pair.nodeB, pair.tB));
				}
			}

			// The result includes both end points and follows the curve from intervalMin to
			// intervalMax.
			return new List<BBVector3>(result);
		}

		/// <summary>
		/// Calculates the points where the curve is divided according to specified tolerance for chordal deviation.
		/// The adaptive subdivision starts at the specified intervals. 
		/// </summary>
		/// <param name="tolerance">the value for chordal deviation</param>
		/// <param name="minimumEdgeLength">the value of the minimum edge length. 
		/// Points regards as similar when ((point1-point2).LengthSquared() &lt; minimumEdgeLength)</param>
		/// <returns>list of points which define the discretized curve (first and last point included)</returns>
		internal abstract List<BBVector3> GetPointsAdaptive(double tolerance, double minimumEdgeLength);

		/// <summary>
		/// delivers a new curve that is the derivative of the specific curve.
		/// </summary>
		/// <returns>the derivate of the specific curve</returns>
		internal abstract APRCCurve GetDerivativeCurve();
		
		/// <summary>
		/// delivers a point that is the start-point of the specific curve.
		/// </summary>
		/// <returns>the point that is the start-point of the specific curve</returns>
		internal abstract BBVector3 GetStartPoint();

		/// <summary>
		/// delivers a point that is the end-point of the specific curve.
		/// </summary>
		/// <returns>the point that is the end-point of the specific curve</returns>
		internal abstract BBVector3 GetEndPoint();

		/// <summary>
		/// Parameterizes a point on the curve, with error of no more than dMaxError.
		/// Used for example for the points, returned by DoIntersect, so that these
		/// points can be specified in terms of point and curve parameter instead
		/// of Cartesian coordinates. Parameterization is needed to be able to do
		/// some operations on imported models such as connecting two curves
		/// </summary>
		/// <param name="ptPoint">the point that should be parameterized</param>
		/// <returns>the parameter</returns>
		internal abstract double Parameterize(BBVector3 ptPoint);

		#region Private members
		private PRCBaseGeometry m_oBaseGeometry;

		private uint m_uiExtend;

		private bool m_bIs3D;
		#endregion
	}
	#endregion
}
