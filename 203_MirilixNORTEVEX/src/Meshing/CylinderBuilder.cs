/*
 * Maps points of a cylinder to and from a (U, V) plane for meshing. U is the angle around the axis
 * from the reference direction m_v1, and V is the signed distance along the axis from
 * m_bbPointOnMajorAxis. The constructors only fix the axis, so SetTrimLoops must run before the UV
 * conversions, since it derives m_v1 and the radius from the first trim-loop point. VertexAdded
 * records the largest |V|, VertexAddedToFinalIndexLoop scales V by it into [-5, 5], and
 * ConvertFromUV undoes that scaling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;

namespace Mirilix.NORTEVEX.Meshing
{
	public class CylinderBuilder : MeshBuilder
	{
		public CylinderBuilder(BBVector3 pAxisDirection, BBVector3 pAxisPoint, float pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
			: base(true, false, false, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pTolerance)
		{
			// The direction is stored as given here and in the PRCAnaCylinder constructor; the
			// projections below treat it as a unit vector.
			m_bbMajorAxis = pAxisDirection;
			m_bbPointOnMajorAxis = pAxisPoint;
		}

		public CylinderBuilder(PRCIsoCylinder pCylinder)
			: base(true, false, !pCylinder.Boundary.OrientationLoopWithSurface, pCylinder.Boundary.OrientationSurfaceWithShell, pCylinder.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pCylinder.Shell.CyrariaData.Context.Tolerance)
		{
			PRCCompressedCircle firstCircle;
			PRCCompressedLine line;

			// The boundary must start with a circle followed by a line, at either the first or the
			// second trim curve. The line gives the axis direction and the circle centre gives a
			// point on the axis.
			if (pCylinder.Boundary.FirstTrimCurve is PRCCompressedCircle)
			{
				firstCircle = (PRCCompressedCircle)pCylinder.Boundary.FirstTrimCurve;
				line = (PRCCompressedLine)pCylinder.Boundary.SecondTrimCurve;
			}
			else
			{
				firstCircle = (PRCCompressedCircle)pCylinder.Boundary.SecondTrimCurve;
				line = (PRCCompressedLine)pCylinder.Boundary.ThirdTrimCurve;
			}

			BBVector3 axisDirection = line.End - line.Start;
			BBVector3 axisLocation = firstCircle.Center;
			axisDirection.Normalize();
			m_bbMajorAxis = axisDirection;
			m_bbPointOnMajorAxis = axisLocation;
		}

		public CylinderBuilder(PRCAnaCylinder pCylinder)
			: base(true, false, false, pCylinder.Boundary.OrientationSurfaceWithShell, pCylinder.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pCylinder.Shell.CyrariaData.Context.Tolerance)
		{
			m_bbMajorAxis = pCylinder.AxisDirection;
			m_bbPointOnMajorAxis = pCylinder.AxisPoint;
		}

		public CylinderBuilder(BBVector3 pAxisDirection, BBVector3 pAxisPoint, PRCTopoFace pTrimmingFace,
		                       bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
			: base(true, false, true, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.MOST_VERTICAL, pTrimmingFace.Tolerance)
		{
			m_bbMajorAxis = pAxisDirection;
			m_bbPointOnMajorAxis = pAxisPoint;
		}

		public override BBVector3 GetNormal(BBVector3 pPoint)
		{
			//Find authoritative perpendicular bisector of axis and point
			BBVector3 vPoint = (pPoint - m_bbPointOnMajorAxis);
			// dist is the point's signed position along the axis, and intPt is the foot of the
			// perpendicular, so the result is the radial direction.
			double dist = BBVector3.Dot(vPoint, m_bbMajorAxis);
			BBVector3 intPt = m_bbPointOnMajorAxis + m_bbMajorAxis*dist;

			//Rotate back to centerline and normalize
			BBVector3 normal = pPoint - intPt;
			normal.Normalize();

			if (!OutwardFacingNormals)
			{
				return -normal;
			}
			return normal;
		}

		public override BBVector3 GetNormal(BBVector2 pUV)
		{
			return BBVector3.Rotate(OutwardFacingNormals ? m_v1 : -(m_v1), m_bbMajorAxis, pUV.X);
		}

		/// <summary>
		/// Adds the position to MeshInfo, then returns U as the angle from m_v1 around the axis, in
		/// [0, 2π), and V as the signed distance along the axis.
		/// </summary>
		public override PositionNormalUV ConvertToUV(BBVector3 pPosition)
		{
			PositionNormalUV p = new PositionNormalUV(MeshInfo);

			//Find authoritative perpendicular bisector of axis and point
			p.PositionIndex = MeshInfo.AddVertex(pPosition);
			BBVector3 vPoint = (p.Position - m_bbPointOnMajorAxis);
			double dist = BBVector3.Dot(vPoint, m_bbMajorAxis);
			BBVector3 intPt = m_bbPointOnMajorAxis + m_bbMajorAxis*dist;

			//Rotate back to centerline and normalize
			BBVector3 normal = p.Position - intPt;
			normal.Normalize();

			p.Normal = OutwardFacingNormals ? normal : (-normal);

			double dotProd = BBVector3.Dot(normal, m_v1);

			double angleToX;
			// Clamping near ±1 avoids NaN from Math.Acos when rounding pushes the dot product past
			// 1.
			if (dotProd >= (1 - 1e-12))
			{
				angleToX = 0.0;
			}
			else if (dotProd <= (-1 + 1e-12))
			{
				angleToX = Math.PI;
			}
			else
			{
				angleToX = Math.Acos(dotProd);
			}

			// With the axis along Z and m_v1 along X, a point toward -Y gives 2π - π/2 = 3π/2, and
			// one toward +Y stays at π/2.
			if ((BBVector3.Dot(BBVector3.Cross(normal, m_v1), m_bbMajorAxis)) > 10e-6)
			{
				angleToX = MeshBuilder.TwoPI - angleToX;
			}

			p.UV = new BBVector2(angleToX, dist);

			return p;
		}

		/// <summary>
		/// Tracks the largest |V| for VertexAddedToFinalIndexLoop; for example, with a maximum of
		/// 10, V = 4 is scaled to 2.
		/// </summary>
		internal override void VertexAdded(PositionNormalUV pnuv)
		{
			if (Math.Abs(pnuv.UV.Y) > m_dMaxRadSq)
			{
				m_dMaxRadSq = Math.Abs(pnuv.UV.Y);
			}
		}

		internal override void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
		{
			pnuv.UV.Y = (pnuv.UV.Y/m_dMaxRadSq)*5.0;
		}

		/// <summary>
		/// Derives m_v1, the U = 0 direction, and the radius from the first point of the first loop
		/// before the base class processes the loops. For example, with the axis along Z through
		/// the origin, a first point of (3, 0, 5) gives m_v1 = (1, 0, 0) and radius 3.
		/// </summary>
		protected override void SetTrimLoops(List<List<PositionNormalUV>> pParameterizedTrimLoops)
		{
			m_dMaxRadSq = double.MinValue;
			//try to grab a single point from mesh on surface to determine rotation
			var meshPt = pParameterizedTrimLoops[0][0].Position;
			//find min for rotation
			var ptDistFromAxis = meshPt - m_bbPointOnMajorAxis;
			m_v1 = meshPt - (m_bbPointOnMajorAxis + (m_bbMajorAxis*BBVector3.Dot(m_bbMajorAxis, ptDistFromAxis)));
			m_dRadius = m_v1.Length();
			m_v1.Normalize();
			base.SetTrimLoops(pParameterizedTrimLoops);
		}

		/// <summary>
		/// Same as the other overload, reading the first point through MeshInfo.Points.
		/// </summary>
		protected override void SetTrimLoops(List<List<int>> pTrimLoops)
		{
			m_dMaxRadSq = double.MinValue;
			//try to grab a single point from mesh on surface to determine rotation
			var meshPt = MeshInfo.Points[pTrimLoops[0][0]];
			//find min for rotation
			var ptDistFromAxis = meshPt - m_bbPointOnMajorAxis;
			m_v1 = meshPt - (m_bbPointOnMajorAxis + (m_bbMajorAxis*BBVector3.Dot(m_bbMajorAxis, ptDistFromAxis)));
			m_dRadius = m_v1.Length();
			m_v1.Normalize();
			base.SetTrimLoops(pTrimLoops);
		}

		public override BBVector3 ConvertFromUV(BBVector2 pUV)
		{
			// The unit m_v1 is scaled by the cylinder radius, so the points returned lie on the
			// cylinder; V is scaled back by the largest |V| / 5.
			var _center = m_bbPointOnMajorAxis + (BBVector3.Rotate(m_v1, m_bbMajorAxis, pUV.X)*m_dRadius) + (((pUV.Y*m_dMaxRadSq)/5.0)*m_bbMajorAxis);
			return _center;
		}

		/// <summary>
		/// A cylinder has no apex, so no vertex counts as lying on a collapsed edge.
		/// </summary>
		public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
		{
			return false;
		}

		double m_dMaxRadSq = 0.0;
		BBVector3 m_bbPointOnMajorAxis;
		BBVector3 m_bbMajorAxis;
		BBVector3 m_v1;
		double m_dRadius;

		public static Stopwatch timer = new Stopwatch();
		public static int BuildCount = 0;
	}
}
