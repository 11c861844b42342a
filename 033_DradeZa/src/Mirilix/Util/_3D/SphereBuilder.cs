/*
 * Tessellates a sphere, or a trimmed patch of one, for the base MeshBuilder by mapping points to a
 * (u, v) parameterization where u is longitude about the z axis through the center and v is
 * latitude from -π/2 to π/2. Boundary edges are filled with points sampled from circles: parallels
 * for edges along u and meridians for edges along v. Interior points come from one meridian half
 * circle. At each pole a whole parallel collapses to a point, so degenerate segments there are
 * split and given the pole normal. The static timer and BuildCount are shared by all instances and
 * accumulate over each BuildMesh and AddToMesh call.
 */
using SlimDX.Direct3D9;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Types.Pdf;
using Mirilix.PRC.ToolClasses;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Geometry;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.PRC.Types.Topology.Loops;
using Mirilix.Util._3D.ParameterizedLoops;
using Mirilix.Util.Sorting;
using SlimDX;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Mirilix.Util._3D
{
	public class SphereBuilder : MeshBuilder
	{
		/// <summary>
		/// Started and stopped around each build, so Elapsed is the total over all calls and
		/// instances, not the time of the last call.
		/// </summary>
		public static Stopwatch timer = new Stopwatch();
		public static int BuildCount = 0;

		private double m_fRadius;
		private PRCVector3d m_vCenter;

		/// <summary>
		/// Together with LengthV = π, which each constructor sets, v runs from the south pole at
		/// -π/2 to the north pole at π/2.
		/// </summary>
		public override double UnperiodicMinV => -Math.PI / 2;

		public SphereBuilder(PRCVector3d pCenter, double pRadius, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false) :
			base(true, false, false, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.DELAUNAY_3D, pTolerance)
		{
			m_vCenter = pCenter;
			m_fRadius = pRadius;
			LengthV = Math.PI;
		}

		/// <summary>
		/// The center is the sphere's transform applied to the origin, the radius comes from the
		/// argument rather than the surface, and the tolerance is a tenth of the face's. The face's
		/// surface must be a PRCSurfaceSphere; otherwise the cast yields null and reading its
		/// Transform throws.
		/// </summary>
		public SphereBuilder(double pRadius, PRCTopoFace pTrimmingFace, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false) : 
			base(true, false, true, pOutwardFacingNormals, pOuterLoopFirst, true, MeshTriangulator.FlipMode.DELAUNAY_3D, pTrimmingFace.Tolerance / 10)
		{
			PRCSurfaceSphere zSphere = pTrimmingFace.Surface as PRCSurfaceSphere;
			m_fRadius = pRadius;
			m_vCenter = zSphere.Transform.TransformVector(PRCVector3d.Zero);

			LengthV = Math.PI;
		}

		/// <summary>
		/// Normal orientation, loop order and tolerance come from the sphere's boundary and its
		/// shell's context rather than from arguments.
		/// </summary>
		public SphereBuilder(PRCAnaSphere pSphere) :
			base(true, false, false, pSphere.Boundary.OrientationSurfaceWithShell, pSphere.Shell.CyrariaData.Context.OuterLoopFirst, true,
				MeshTriangulator.FlipMode.DELAUNAY_3D, pSphere.Shell.CyrariaData.Context.Tolerance)
		{
			m_vCenter = pSphere.Center.Position;
			m_fRadius = pSphere.Radius;
			LengthV = Math.PI;
		}

		/// <summary>
		/// Fills an edge of constant latitude v by sampling the full parallel circle at that height
		/// and letting the edge insert the samples whose u lies between its endpoints' u values.
		/// </summary>
		public override void FillEdge_AlongU(ParameterizedLoops.EdgeSegment pEdge, bool pIncreasingValues)
		{
			PositionNormalUV pnuv1 = m_oLoopSet.Points[pEdge.First.Value];
			PositionNormalUV pnuv2 = m_oLoopSet.Points[pEdge.Last.Value];

			double v = pnuv1.UV.V;

			// At a pole the parallel has zero radius, so there is nothing to sample. v / |v| gives
			// the pole's sign, so at v = -π/2 with outward normals both ends get (0, 0, -1).
			if (m_oDC.Equals(Math.Abs(v), Math.PI / 2))
			{
				//very degenerate edge along u
				pnuv1.Normal = new PRCVector3d(0, 0, (OutwardFacingNormals ? 1 : -1) * v / Math.Abs(v));
				pnuv2.Normal = new PRCVector3d(0, 0, (OutwardFacingNormals ? 1 : -1) * v / Math.Abs(v));
				return;
			}
			double minU = Math.Min(pnuv1.UV.U, pnuv2.UV.U);
			double maxU = Math.Max(pnuv1.UV.U, pnuv2.UV.U);

			//get a full circle about our sphere at this level
			PRCVector3d normal = new PRCVector3d(0, 0, 1);

			// The circle's height uses Sin(v) and its radius uses Cos(v), as in ConvertFromUV.
			PRCVector3d center = m_vCenter + normal * m_fRadius * Math.Sin(v);
			// For v = π/3 the parallel sits 0.866·r above the center and has radius 0.5·r.
			PRCVector3d xaxis = new PRCVector3d(1, 0, 0) * (m_fRadius * Math.Cos(v));

			// Negating the circle's normal reverses its orientation, to match an edge traversed
			// with decreasing u.
			if (!pIncreasingValues)
				normal = -normal;

			PRCCompressedCircle circle = PRCCompressedCircle.CreateFullCircle(center, xaxis, normal, m_fTolerance);
			List<PRCVector3d> middlePoints = circle.GetPointList(m_fTolerance, false);
			List<PositionNormalUV> pnuvs = m_oLoopSet.ConvertPoints(middlePoints, false, new UVPair(minU, 0));

			//need to ensure that our PNUVs match our segmentUV
			pEdge.InsertPointList_AlongU(pnuvs, pIncreasingValues, minU, maxU, v);
		}

		/// <summary>
		/// Fills an edge of constant longitude u by sampling the meridian half circle between the
		/// poles that passes through the equator point at angle u. It then inserts the samples
		/// whose v falls between the endpoints' v values.
		/// </summary>
		public override void FillEdge_AlongV(ParameterizedLoops.EdgeSegment pEdge, bool pIncreasingValues)
		{
			PositionNormalUV pnuv1 = m_oLoopSet.Points[pEdge.First.Value];
			PositionNormalUV pnuv2 = m_oLoopSet.Points[pEdge.Last.Value];
			double u = pnuv1.UV.U;

			double minV = Math.Min(pnuv1.UV.V, pnuv2.UV.V);
			double maxV = Math.Max(pnuv1.UV.V, pnuv2.UV.V);
			PRCVector3d xaxis = PRCVector3d.RotateAboutNormal(new PRCVector3d(0, 1, 0), new PRCVector3d(0, 0, 1), u);

			PRCVector3d center = m_vCenter;
			PRCVector3d start = center + PRCVector3d.RotateAboutNormal(new PRCVector3d(1, 0, 0) * m_fRadius, new PRCVector3d(0, 0, 1), u);
			// tempEnd is the south pole and end2 the north pole, which is the order used for
			// increasing v.
			PRCVector3d tempEnd = center + new PRCVector3d(0, 0, -m_fRadius);
			PRCVector3d end2 = center + new PRCVector3d(0, 0, m_fRadius);
			PRCVector3d tempEnd2;

			// For decreasing v the poles are swapped and the axis is negated, which reverses the
			// half circle's direction.
			if (!pIncreasingValues)
			{
				tempEnd2 = tempEnd;
				tempEnd = end2;
				end2 = tempEnd2;

				xaxis = -xaxis;
			}

			PRCCompressedCircle circle = PRCCompressedCircle.CreateHalfCircle(center, tempEnd, end2, xaxis, start, m_fTolerance);
			List<PRCVector3d> middlePoints = circle.GetPointList(m_fTolerance, false);
			List<PositionNormalUV> pnuvs = m_oLoopSet.ConvertPoints(middlePoints, false, UVPair.Zero);

			pEdge.InsertPointList_AlongV(pnuvs, pIncreasingValues, minV, maxV, u);
		}

		public override APart3D BuildMesh(List<List<PositionNormalUV>> pTrimLoops, Device pDevice, Annotation3D pAnnotation3D, Matrix pParentTransform, Shader3D pShader, string pName, bool pOutwardFacingNormals)
		{
			timer.Start();
			APart3D pPart = base.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
			timer.Stop();
			BuildCount++;
			return pPart;
		}

		public override APart3D BuildMesh(List<List<PRCVector3d>> pTrimLoops, Device pDevice, Annotation3D pAnnotation3D, Matrix pParentTransform, Shader3D pShader, string pName, bool pOutwardFacingNormals)
		{
			timer.Start();
			APart3D pPart = base.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
			timer.Stop();
			BuildCount++;
			return pPart;
		}

		public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
		{
			timer.Start();
			base.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
			timer.Stop();
			BuildCount++;
		}

		/// <summary>
		/// Takes interior points from the meridian at u = π/2, because the half circle between the
		/// poles passes through center + (0, r, 0). The samples are sorted by v, so
		/// MergeInteriorPoints receives them in order of latitude whatever order the circle
		/// produced.
		/// </summary>
		protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
		{
			PRCCompressedCircle circle = PRCCompressedCircle.CreateHalfCircle(m_vCenter, m_vCenter + new PRCVector3d(0, 0, m_fRadius), m_vCenter - new PRCVector3d(0, 0, m_fRadius), 
				new PRCVector3d(1, 0, 0), m_vCenter + new PRCVector3d(0, m_fRadius, 0), m_fTolerance);
			List<PRCVector3d> middlePoints = circle.GetPointList(m_fTolerance, false);
			List<PositionNormalUV> pnuvs = m_oLoopSet.ConvertPoints(middlePoints, true, UVPair.Zero);
			pnuvs.Sort(new PNUVSorter_IncreasingV());

			return MergeInteriorPoints(pnuvs, pIndexLoops, pTotalPoints);
		}

		/// <summary>
		/// Builds a vertex from a UV point. Its position comes from ConvertFromUV and its normal is
		/// the unit radial direction, flipped for inward normals.
		/// </summary>
		private PositionNormalUV CreatePNUV(Vector2 pPoint)
		{
			PositionNormalUV pnuv = new PositionNormalUV(MeshInfo);
			pnuv.UV = (UVPair)pPoint;
			pnuv.Position = ConvertFromUV((UVPair)pPoint);
			PRCVector3d pVect = pnuv.Position - m_vCenter;
			pVect.Normalize();
			pnuv.Normal = OutwardFacingNormals ? pVect : -pVect;
			return pnuv;
		}

		public override PRCVector3d ConvertFromUV(UVPair pPoint)
		{
			double v = pPoint.V;
			// Wraps negative longitudes once, so u = -π/2 becomes 3π/2. With u = 3π/2 and v = 0
			// the point is center + (0, -r, 0).
			double u = (pPoint.U + TwoPI) % TwoPI; //this is to ensure that we properly convert u
			PRCVector3d points = m_vCenter + new PRCVector3d(m_fRadius * Math.Cos(v) * Math.Cos(u), m_fRadius * Math.Cos(v) * Math.Sin(u), m_fRadius * Math.Sin(v));
			return points;
		}

		/// <summary>
		/// Inverts ConvertFromUV: u comes from the direction's projection onto the xy plane and v
		/// from its height over the radius. The normal is the radial direction, normalized and
		/// flipped for inward normals.
		/// </summary>
		public override PositionNormalUV ConvertToUV(PRCVector3d pPosition)
		{
			PositionNormalUV pnuv = new PositionNormalUV(MeshInfo);
			pnuv.Position = pPosition;
			PRCVector3d pVect = pnuv.Position - m_vCenter;
			PRCVector3d normal = OutwardFacingNormals ? pVect : -pVect;
			normal.Normalize();

			pnuv.Normal = normal;
			double angleU = 0;
			// When x is near zero, Atan would divide by zero, so u is set to π/2 or 3π/2 from the
			// sign of y. If y is also near zero, the point is a pole and returns at once with u =
			// 0 and v = ±π/2.
			if (m_oDC.Equals(pVect.X, 0))
			{
				if (m_oDC.Equals(pVect.Y, 0))
				{
					pnuv.UV = new UVPair(0, Math.PI / 2);
					if (pVect.Z < 0)
						pnuv.UV.V = -pnuv.UV.V;
					return pnuv;
				}
				else if (pVect.Y > 0)
				{
					angleU = Math.PI / 2;
				}
				else
				{
					angleU = 3 * Math.PI / 2;
				}
			}
			else
			{
				// Atan only covers -π/2 to π/2, so π is added when x < 0: (-1, 1) gives -π/4 + π =
				// 3π/4. The result lies in (-π/2, 3π/2), so (1, -1) gives -π/4 rather than 7π/4.
				angleU = Math.Atan(pVect.Y / pVect.X);

				if (pVect.X < 0)
				{
					angleU += Math.PI;
				}
			}
			

			// Divides by the stored radius, not the vector's length, so a point slightly off the
			// sphere can push |z / r| above 1. Asin then returns NaN, which is replaced by the
			// nearer pole.
			double angleV = Math.Asin(pVect.Z / m_fRadius);

			if (double.IsNaN(angleV))
			{
				angleV = pVect.Z > 0 ? Math.PI / 2 : -Math.PI / 2;
			}

			pnuv.UV = new UVPair(angleU, angleV);
			return pnuv;
		}

		public override PRCVector3d GetNormal(PRCVector3d pPosition)
		{
			PRCVector3d pVect = pPosition - m_vCenter;
			pVect.Normalize();
			return OutwardFacingNormals ? pVect : -pVect;
		}

		/// <summary>
		/// Builds the normal from the angles alone: +z is rotated by v - π/2 about -y and then by u
		/// about z. At v = π/2 the first rotation is zero, so the result is ±z for every u.
		/// </summary>
		public override PRCVector3d GetNormal(UVPair pUV)
		{
			PRCVector3d pVect = new PRCVector3d(0, 0, 1);
			pVect = PRCVector3d.RotateAboutNormal(pVect, new PRCVector3d(0, -1, 0), pUV.V - Math.PI/2);
			pVect = PRCVector3d.RotateAboutNormal(pVect, new PRCVector3d(0, 0, 1), pUV.U);
			return OutwardFacingNormals ? pVect : -pVect;
		}

		/// <summary>
		/// A vertex counts as on a collapsed edge when |v| equals π/2 under m_oDC.Equals, that is,
		/// when it sits at a pole.
		/// </summary>
		public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
		{
			return m_oDC.Equals(Math.Abs(pnuv.UV.V), Math.PI / 2);
		}

		/// <summary>
		/// Moves the segment's last point to the middle of the loop set's u range; for example,
		/// MinU 0 and MaxU 2π give u = π.
		/// </summary>
		internal override void PreProcessDegenerateSegment(LinkedListNode<ParameterizedLoops.ALoopSegment> segmentNode)
		{
			ParameterizedLoopSet set = segmentNode.Value.Loop.LoopSet;
			set.Points[segmentNode.Value.Last.Value].UV.U = (set.MinU + set.MaxU) / 2;
		}

		/// <summary>
		/// Splits a pole vertex in two. The existing vertex takes the u of the point before it, and
		/// a new vertex built from it takes the u of the point after it, so the degenerate segment
		/// runs along the pole between its neighbours' u values.
		/// </summary>
		internal override void ProcessDegenerateSegment(LinkedListNode<ParameterizedLoops.ALoopSegment> segmentNode)
		{
			//process both verticles at the same time.
			DegenerateSegment dSegment = segmentNode.Value as DegenerateSegment;
			ParameterizedLoop.LoopIterator iter = dSegment.GetIterator();

			m_oLoopSet.Points[iter.Value.Value].UV.U = m_oLoopSet.Points[iter.Previous.Value].UV.U;
			PositionNormalUV pnuv = new PositionNormalUV(m_oLoopSet.Points[iter.Value.Value]);
			pnuv.UV.U = m_oLoopSet.Points[iter.Next.Value].UV.U;
			// The new vertex is added to the loop set first, and the index that returns is
			// appended to the segment.
			dSegment.AddVertex(m_oLoopSet.AddVertex(pnuv), m_oLoopSet.Points);
		}

		/// <summary>
		/// Picks the pole on the left point's side of the center; a point exactly at the center's
		/// height goes to the south pole. It outputs that pole's position and the axis normal for
		/// the current orientation. It returns true only when the vectors from that pole to the two
		/// points are more than 90 degrees apart; the -1e-10 threshold keeps perpendicular or
		/// rounding-level results false.
		/// </summary>
		internal bool GetPoleCenterAndNormal(PositionNormalUV pLeftPNUV, PositionNormalUV pRightPNUV, out PRCVector3d pCenter, out PRCVector3d pNormal)
		{
			if (pLeftPNUV.Position.Z > m_vCenter.Z)
			{
				pCenter = m_vCenter + new PRCVector3d(0, 0, m_fRadius);
				pNormal = OutwardFacingNormals ? new PRCVector3d(0, 0, 1) : new PRCVector3d(0, 0, -1);
			}
			else
			{
				pCenter = m_vCenter - new PRCVector3d(0, 0, m_fRadius);
				pNormal = OutwardFacingNormals ? new PRCVector3d(0, 0, -1) : new PRCVector3d(0, 0, 1);
			}

			PRCVector3d pVect1 = pLeftPNUV.Position - pCenter;
			PRCVector3d pVect2 = pRightPNUV.Position - pCenter;

			return PRCVector3d.Dot(pVect1, pVect2) < -1.0E-10;
		}
	}
}
