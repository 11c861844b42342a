/*
 * Meshes a sphere, or a trimmed patch of one, over a (u, v) grid where u is the azimuth about the
 * Z axis and v the latitude from -π/2 to π/2, with point = center + r(cos v cos u, cos v sin u,
 * sin v). ConvertToUV and ConvertFromUV map between the spaces, the FillEdge methods densify loop
 * edges by sampling circles, and the degenerate-segment methods split pole vertices, where a whole
 * u range collapses to one point.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;

#pragma warning disable 1591
namespace Mirilix.Core.NORTEVEX.Meshing
{
	public class SphereBuilder : MeshBuilder
	{
		public static Stopwatch timer = new Stopwatch();
		public static int BuildCount = 0;

		BBVector3 m_oCenter;
		double m_fRadius;

		public override double UnperiodicMinV
		{
			get
			{
				return -HalfPI;
			}
		}

		/// <summary>
		/// In the slots where SurfaceBuilder passes UIsPeriodic and VIsPeriodic, this passes true
		/// and false: u wraps while v stops at the poles. LengthV of π spans UnperiodicMinV, -π/2,
		/// up to π/2.
		/// </summary>
		public SphereBuilder(BBVector3 pCenter, double pRadius, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
			: base(true, false, false, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.DELAUNAY_3D, pTolerance)
		{
			m_oCenter = pCenter;
			m_fRadius = pRadius;
			this.LengthV = System.Math.PI;
		}

		/// <summary>
		/// Tolerance is a tenth of the face's, so 0.01 meshes at 0.001.
		/// </summary>
		public SphereBuilder(double pRadius, PRCTopoFace pTrimmingFace, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
			: base(true, false, true, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.DELAUNAY_3D, pTrimmingFace.Tolerance/10)
		{
			var sphere = pTrimmingFace.Surface as PRCSurfaceSphere;
			m_fRadius = pRadius;
			m_oCenter = sphere.Transform.TransformVector(BBVector3.Zero);
			this.LengthV = System.Math.PI;
		}

		public SphereBuilder(PRCAnaSphere pSphere)
			: base(true, false, false, pSphere.Boundary.OrientationSurfaceWithShell, pSphere.Shell.CyrariaData.Context.OuterLoopFirst, true, MeshTriangulator.FlipMode.DELAUNAY_3D, pSphere.Shell.CyrariaData.Context.Tolerance)
		{
			m_oCenter = pSphere.Center.Position;
			m_fRadius = pSphere.Radius;
			this.LengthV = System.Math.PI;
		}

		/// <summary>
		/// Densifies an edge of constant latitude v; that parallel is a circle of radius r·cos v at
		/// height r·sin v, so r = 2, v = π/6 gives radius about 1.73 at height 1.
		/// </summary>
		public override void FillEdge_AlongU(EdgeSegment pEdge, bool pIncreasingValues)
		{
			PositionNormalUV first = m_oLoopSet.Points[pEdge.First.Value];
			PositionNormalUV last = m_oLoopSet.Points[pEdge.Last.Value];

			double v = first.UV.Y;
			// At a pole the parallel is a single point, so nothing is inserted; the endpoints only
			// get the axial normal, +Z at v = π/2 for outward normals.
			if (FloatUtil.Equals(System.Math.Abs(v), HalfPI))
			{
				first.Normal = new BBVector3(0, 0, (OutwardFacingNormals ? 1 : -1) * v / System.Math.Abs(v));
				last.Normal = new BBVector3(0, 0, (OutwardFacingNormals ? 1 : -1) * v / System.Math.Abs(v));
				return;
			}

			double min = System.Math.Min(first.UV.X, last.UV.X);
			double max = System.Math.Max(first.UV.X, last.UV.X);

			BBVector3 localUDir = new BBVector3(0, 0, 1);
			BBVector3 circleCenter = m_oCenter + (localUDir*m_fRadius*System.Math.Sin(v));
			
			BBVector3 localX = new BBVector3(1, 0, 0) * (m_fRadius * System.Math.Cos(v));
			// Flipped only after circleCenter is computed, so a decreasing edge reverses the
			// circle without moving its center to the other hemisphere.
			if(!pIncreasingValues)
				localUDir = -localUDir;

			var curve = PRCCompressedCircle.CreateFullCircle(circleCenter, localX, localUDir, m_fTolerance);

			List<BBVector3> points = curve.GetPointsAdaptive(m_fTolerance, false);
			List<PositionNormalUV> intermediatePoints = m_oLoopSet.ConvertPoints(points, false, new BBVector2(min, 0));
			pEdge.InsertPointList_AlongU(intermediatePoints, pIncreasingValues, min, max, v);
		}

		/// <summary>
		/// Densifies an edge of constant u along the pole-to-pole half circle through the equator
		/// point at azimuth u.
		/// </summary>
		public override void FillEdge_AlongV(EdgeSegment pEdge, bool pIncreasingValues)
		{
			PositionNormalUV first = m_oLoopSet.Points[pEdge.First.Value];
			PositionNormalUV last = m_oLoopSet.Points[pEdge.Last.Value];

			double u = first.UV.X;
			double min = System.Math.Min(first.UV.Y, last.UV.Y);
			double max = System.Math.Max(first.UV.Y, last.UV.Y);
			BBVector3 localX = BBVector3.RotateAxisAngle(new BBVector3(0, 1, 0), new BBVector3(0, 0, 1), u);
			BBVector3 vCenter = m_oCenter;
			BBVector3 midPointOfCutout = vCenter + BBVector3.RotateAxisAngle((new BBVector3(1, 0, 0) * m_fRadius), new BBVector3(0, 0, 1), u);
			BBVector3 poleMin = vCenter + new BBVector3(0, 0, -m_fRadius);
			BBVector3 poleMax = vCenter + new BBVector3(0, 0, m_fRadius);

			// Poles and in-plane direction are reversed together so the half circle still bends
			// through midPointOfCutout.
			if (!pIncreasingValues)
			{
				(poleMin, poleMax) = (poleMax, poleMin);
				localX = -localX;
			}
			var curve = PRCCompressedCircle.CreateHalfCircle(vCenter, poleMin, poleMax, localX, midPointOfCutout, m_fTolerance);
			List<BBVector3> points = curve.GetPointsAdaptive(m_fTolerance, false);
			List<PositionNormalUV> intermediatePoints = m_oLoopSet.ConvertPoints(points, false, BBVector2.Zero);

			pEdge.InsertPointList_AlongV(intermediatePoints, pIncreasingValues, min, max, u);
		}

		/// <summary>
		/// Samples one meridian through the +Y equator point, converts and sorts the samples by
		/// ascending v, then hands them with the loops to the ray-bucket method.
		/// </summary>
		protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
		{
			List<BBVector3> pointsOnHalfCircle = PRCCompressedCircle.CreateHalfCircle(m_oCenter, m_oCenter + new BBVector3(0, 0, m_fRadius), m_oCenter - new BBVector3(0, 0, m_fRadius), new BBVector3(1, 0, 0), m_oCenter + new BBVector3(0, m_fRadius, 0), m_fTolerance).GetPointsAdaptive(m_fTolerance, false);
			List<PositionNormalUV> normalizedPoints = m_oLoopSet.ConvertPoints(pointsOnHalfCircle, true, BBVector2.Zero);

			//sort by v
			normalizedPoints.Sort(new PNUVSorter_IncreasingV());
			return CreateInteriorPoints_RayBucketMethod(normalizedPoints, pIndexLoops, pTotalPoints);
		}

		PositionNormalUV NewPNUVFromUV(BBVector2 pUV)
		{
			PositionNormalUV newPnuv = new PositionNormalUV(this.MeshInfo);
			newPnuv.UV = pUV;
			newPnuv.Position = ConvertFromUV(pUV);
			BBVector3 v = newPnuv.Position - m_oCenter;
			v.Normalize();
			newPnuv.Normal = OutwardFacingNormals ? v : -v;
			return newPnuv;
		}

		#region ConvertToUV and ConvertFromUV
		public override BBVector3 ConvertFromUV(BBVector2 pPoint)
		{
			double v = pPoint.Y;
			// Adding 2π first keeps u in [0, 2π) for inputs down to -2π; -π/2 becomes 3π/2.
			double u = (pPoint.X + TwoPI) % TwoPI;

			return m_oCenter + new BBVector3(m_fRadius * System.Math.Cos(v) * System.Math.Cos(u),
			m_fRadius * System.Math.Cos(v) * System.Math.Sin(u),
			m_fRadius * System.Math.Sin(v));
		}

		public override PositionNormalUV ConvertToUV(BBVector3 pPosition)
		{
			PositionNormalUV retVal = new PositionNormalUV(this.MeshInfo);

			retVal.Position = pPosition;
			BBVector3 worldVDir = retVal.Position - m_oCenter;
			BBVector3 v = OutwardFacingNormals ? worldVDir : -worldVDir;
			v.Normalize();
			retVal.Normal = v;


			double x_p = 0;
			// Near-zero X leaves Atan undefined: on the axis the point maps to u = 0 at latitude
			// ±π/2 by Z's sign, otherwise u is π/2 or 3π/2 by Y's sign.
			if (FloatUtil.Equals(worldVDir.X, 0))
			{
				if (FloatUtil.Equals(worldVDir.Y, 0))
				{
					retVal.UV = new BBVector2(0, HalfPI);
					if (worldVDir.Z < 0)
						retVal.UV.Y = -retVal.UV.Y;
					return retVal;
				}
				else if (worldVDir.Y > 0)
					x_p = HalfPI;
				else
					x_p = 3 * HalfPI;
			}
			else
			{
				// Atan yields (-π/2, π/2); adding π for negative X gives u in (-π/2, 3π/2), e.g.
				// (-1, -1) gives 5π/4 and (1, -1) gives -π/4.
				x_p = System.Math.Atan(worldVDir.Y / worldVDir.X);
				if (worldVDir.X < 0)
					x_p += System.Math.PI;
			}

			// Z is divided by the radius, not the offset length, so rounding can push past ±1; the
			// NaN from Asin is clamped to the pole on Z's side.
			double y_p = System.Math.Asin(worldVDir.Z / m_fRadius);

			if (double.IsNaN(y_p))
				y_p = worldVDir.Z > 0 ? HalfPI : -HalfPI;

			retVal.UV = new BBVector2(x_p, y_p);
			return retVal;
		}
		#endregion

		public override BBVector3 GetNormal(BBVector3 pPosition)
		{
			BBVector3 v = pPosition - m_oCenter;
			v.Normalize();
			if(!OutwardFacingNormals)
				return -v;
			return v;
		}

		public override BBVector3 GetNormal(BBVector2 pUV)
		{
			//Takes the azimuth and inclination and rotates the normal up to match
			BBVector3 v = new BBVector3(0, 0, 1);
			// At v = π/2 the first rotation is zero, so the normal is +Z for every u.
			v = BBVector3.RotateAxisAngle(v, new BBVector3(0, -1, 0), pUV.Y - HalfPI);
			v = BBVector3.RotateAxisAngle(v, new BBVector3(0, 0, 1), pUV.X);

			if (!OutwardFacingNormals)
				return -v;
			return v;
		}

		public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
		{
			return FloatUtil.Equals(System.Math.Abs(pnuv.UV.Y), HalfPI);
		}

		internal override void PreProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
		{
			//change the x uv value for the closing value of this segment to be the average of the min and max x values
			ParameterizedLoopSet set = segmentNode.Value.Loop.LoopSet;
			// With MinU = 0 and MaxU = 2π the closing vertex gets u = π.
			set.Points[segmentNode.Value.Last.Value].UV.X = (set.MinU + set.MaxU) / 2;
		}

		/// <summary>
		/// Splits the pole into two UV vertices at one position: the existing one takes the
		/// previous vertex's u, and a second built from it takes the next vertex's u and is
		/// appended to the segment.
		/// </summary>
		internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
		{
			DegenerateSegment segment = segmentNode.Value as DegenerateSegment;
			ParameterizedLoop.LoopIterator it = segment.GetIterator();

			m_oLoopSet.Points[it.Value.Value].UV.X = m_oLoopSet.Points[it.Previous.Value].UV.X;
			PositionNormalUV pnuv = new PositionNormalUV(m_oLoopSet.Points[it.Value.Value]);
			pnuv.UV.X = m_oLoopSet.Points[it.Next.Value].UV.X;

			segment.AddVertex(m_oLoopSet.AddVertex(pnuv), m_oLoopSet.Points);
		}

		/// <summary>
		/// Uses the pole on the previous vertex's side (south when Z equals the center's) and
		/// reports a crossing when the vectors from it to both vertices are over 90 degrees apart;
		/// offsets (1, 0, 0.9) and (-1, 0, 0.9) with r = 1 give dot -0.99, so true.
		/// </summary>
		internal bool EdgeCrossesPole(PositionNormalUV previousVertex, PositionNormalUV pnuv, out BBVector3 polePosition, out BBVector3 poleNormal)
		{
			if (previousVertex.Position.Z > m_oCenter.Z)
			{
				polePosition = m_oCenter + new BBVector3(0, 0, m_fRadius);
				poleNormal = OutwardFacingNormals ? new BBVector3(0, 0, 1) : new BBVector3(0, 0, -1);
			}
			else
			{
				polePosition = m_oCenter - new BBVector3(0, 0, m_fRadius);
				poleNormal = OutwardFacingNormals ? new BBVector3(0, 0, -1) : new BBVector3(0, 0, 1);
			}

			BBVector3 v1 = previousVertex.Position - polePosition;
			BBVector3 v2 = pnuv.Position - polePosition;

			return BBVector3.Dot(v1, v2) < -1e-10;
		}
	}
}
