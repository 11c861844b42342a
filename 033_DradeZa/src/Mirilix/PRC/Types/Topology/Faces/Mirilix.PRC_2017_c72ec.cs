/*
 * Reads analytic sphere and torus faces and two kinds of compressed curve from a PRC stream, then
 * exposes them for meshing and for walking boundaries. Each Read consumes fields in a fixed stream
 * order and wraps them in matching reader Indent/Dedent calls, so a change to that order shifts
 * every later field read. The face types hand their boundary triangulation to a sphere or torus
 * builder in AddToMesh. The curve types supply length, sampled points, end tangents and reversed
 * or inverted copies. Static counters shared by all instances number each face in the order it is
 * read.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.PRC.UncompressedTypes.Geometry;
using Mirilix.Util._3D;
using SlimDX;

namespace Mirilix.PRC.Types.Topology.Faces
{
	public class PRCAnaSphere : APRCCompressedFace
	{
		/// <summary>
		/// Incremented on every successful Read and never reset here, so the values keep growing
		/// across reads in the same process.
		/// </summary>
		public static int m_iAnaSphereCount;
		private int m_iId;
		private PRCContentCompressedAnaFace m_oBoundary;
		private PRCCompressedPoint m_oCenter;
		private double m_dRadius;
		public PRCContentCompressedAnaFace Boundary { get => m_oBoundary; private set => m_oBoundary = value; }
		public PRCCompressedPoint Center { get => m_oCenter; private set => m_oCenter = value; }
		public double Radius { get => m_dRadius; private set => m_dRadius = value; }
		public PRCAnaSphere(PRCCompressedShell pShell)
			: base(11u, pShell)
		{
			Boundary = null;
		}
		/// <summary>
		/// Returns null without reading further when the entity-type tag is read and is not 11.
		/// When pReadEntityType is false the caller has already consumed the tag.
		/// </summary>
		internal static PRCAnaSphere Read(PRCReader pReader, PRCCompressedShell pShell, bool pReadEntityType = true)
		{
			if (pReadEntityType && pReader.ReadCompressedEntityType(null) != 11u)
			{
				return null;
			}
			pReader.Indent("AnaSphere");
			PRCAnaSphere pRCAnaSphere = new PRCAnaSphere(pShell);
			pRCAnaSphere.m_iCount = m_iAnaSphereCount++;
			// The boundary is read with its own entity-type tag skipped, unlike the torus, which
			// reads it.
			pRCAnaSphere.Boundary = PRCContentCompressedAnaFace.Read(pReader, pShell.CyrariaData.BodyData, pReadEntityType: false);
			pRCAnaSphere.Center = PRCCompressedPoint.Read(pReader, pShell.CyrariaData.CompressedTolerance);
			// The radius is not stored in the stream. It is the distance from the centre to the
			// start of the first curve of the first trim loop, so the boundary must hold at least
			// one loop with at least one curve. Example: a centre at (0,0,0) and a curve start at
			// (3,4,0) give a radius of 5.
			pRCAnaSphere.Radius = (pRCAnaSphere.Boundary.TrimLoops[0].Curves[0].Start - pRCAnaSphere.Center.Position).Length();
			pReader.Dedent("AnaSphere");
			return pRCAnaSphere;
		}
		internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex)
		{
			// The boundary's counter-clockwise triangle indices are computed first and passed in,
			// so the builder fills only the trimmed region.
			List<List<int>> boundaryCCWTriIndices = Boundary.GetCCWTriangleIndices(pMeshInfo);
			SphereBuilder sphereBuilder = new SphereBuilder(this);
			sphereBuilder.AddToMesh(pMeshInfo, boundaryCCWTriIndices, pShaderIndex);
		}
	}
	public class PRCAnaTorus : APRCCompressedFace
	{
		public static int m_iAnaTorusCount;
		private int m_iId;
		private PRCContentCompressedAnaFace m_oBoundary;
		private PRCCompressedPoint m_oCenter;
		private Vector3 m_vXaxis;
		private Vector3 m_vYaxis;
		public PRCContentCompressedAnaFace Boundary { get => m_oBoundary; private set => m_oBoundary = value; }
		public PRCCompressedPoint Center { get => m_oCenter; private set => m_oCenter = value; }
		public Vector3 Xaxis { get => m_vXaxis; private set => m_vXaxis = value; }
		public Vector3 Yaxis { get => m_vYaxis; private set => m_vYaxis = value; }
		public PRCAnaTorus(PRCCompressedShell pShell)
			: base(10u, pShell)
		{
			Boundary = null;
			Center = null;
			Xaxis = Vector3.Zero;
			Yaxis = Vector3.Zero;
		}
		/// <summary>
		/// Returns null when the tag is read and is not 10. Here the boundary is read with its own
		/// entity-type tag, which the sphere's Read does not do.
		/// </summary>
		internal static PRCAnaTorus Read(PRCReader pReader, PRCCompressedShell pShell, bool pReadEntityType = true)
		{
			if (pReadEntityType && pReader.ReadCompressedEntityType(null) != 10u)
			{
				return null;
			}
			pReader.Indent("AnaTorus");
			PRCAnaTorus pRCAnaTorus = new PRCAnaTorus(pShell);
			pRCAnaTorus.m_iCount = m_iAnaTorusCount++;
			pRCAnaTorus.Boundary = PRCContentCompressedAnaFace.Read(pReader, pShell.CyrariaData.BodyData, pReadEntityType: true);
			pReader.WriteString("Center:");
			pRCAnaTorus.Center = PRCCompressedPoint.Read(pReader, pShell.CyrariaData.CompressedTolerance);
			pReader.WriteString("xAxis:");
			// The x axis is stored as a compressed point quantised by the shell's tolerance, and
			// only its position is kept. The y axis that follows is a plain full-precision vector.
			pRCAnaTorus.Xaxis = (Vector3)PRCCompressedPoint.Read(pReader, pShell.CyrariaData.CompressedTolerance).Position;
			pRCAnaTorus.Yaxis = PRCVector3d.Read(pReader, "yAxis").ToVector3();
			pReader.Dedent("AnaTorus");
			return pRCAnaTorus;
		}
		internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex)
		{
			try
			{
				TorusBuilder torusBuilder = new TorusBuilder(this);
				// A trimmed boundary meshes only its triangulated region. Otherwise the whole
				// torus is meshed over u and v each running from 0 to 2π.
				if (Boundary.IsTrimmed)
				{
					torusBuilder.AddToMesh(pMeshInfo, Boundary.GetCCWTriangleIndices(pMeshInfo), pShaderIndex);
				}
				else
				{
					torusBuilder.AddToMesh(pMeshInfo, new Mirilix.PRC.Types.Surface.PRCDomain(new UVPair(0.0, 0.0), new UVPair(MeshBuilder.TwoPI, MeshBuilder.TwoPI)), pShaderIndex);
				}
			}
			catch (Exception ex)
			{
				// Any builder failure is only written to the console and is not rethrown, so the
				// caller does not learn that this torus produced no mesh or only part of one.
				Console.WriteLine("anatorus: " + ex.Message);
			}
		}
	}
	public class PRCCompositeCurve : APRCCompressedCurve
	{
		private uint m_uDimension;
		private bool m_bIsClosed;
		private uint m_uCurveCount;
		private APRCCompressedCurve[] m_oCurves;
		public uint Dimension { get => m_uDimension; private set => m_uDimension = value; }
		public bool IsClosed { get => m_bIsClosed; private set => m_bIsClosed = value; }
		public uint CurveCount { get => m_uCurveCount; private set => m_uCurveCount = value; }
		public APRCCompressedCurve[] Curves { get => m_oCurves; private set => m_oCurves = value; }
		public PRCCompositeCurve()
			: base(13u)
		{
		}
		/// <summary>
		/// When pReadEntityType is set, the tag is consumed but not checked. The same flags are
		/// passed to every sub-curve read.
		/// </summary>
		internal static PRCCompositeCurve Read(PRCReader pReader, TopoBodyData pTopo, bool pBounds, bool pReadEntityType, bool pIsNurbs, bool pOrientWithSurface)
		{
			if (pReadEntityType)
			{
				pReader.ReadCompressedEntityType(null);
			}
			pReader.Indent("CompositeCurve");
			PRCCompositeCurve pRCCompositeCurve = new PRCCompositeCurve();
			pRCCompositeCurve.m_oStartEndData = PRCStartEndData.Read(pReader, pTopo, pBounds, pIsNurbs);
			pRCCompositeCurve.Dimension = pReader.ReadUnsignedInteger("Dimension");
			pRCCompositeCurve.IsClosed = pReader.ReadBoolean("IsClosed");
			pRCCompositeCurve.CurveCount = pReader.ReadUnsignedInteger("CurvesCount");
			// Counts above 2000 are rejected before the array is allocated, which bounds the
			// allocation a corrupt count could request.
			if (pRCCompositeCurve.CurveCount > 2000)
			{
				throw new Exception("composite curve: curve count > 2000");
			}
			pRCCompositeCurve.Curves = new APRCCompressedCurve[pRCCompositeCurve.CurveCount];
			for (int i = 0; i < pRCCompositeCurve.CurveCount; i++)
			{
				pRCCompositeCurve.Curves[i] = APRCCompressedCurve.Read(pReader, pTopo, pBounds, pReadEntityType, pIsNurbs, pOrientWithSurface);
			}
			pRCCompositeCurve.OrientationWithSurface = pOrientWithSurface;
			pReader.Dedent("CompositeCurve");
			return pRCCompositeCurve;
		}
		/// <summary>
		/// The total length is the sum of the sub-curve lengths, and it is 0 when there are no
		/// sub-curves.
		/// </summary>
		internal override double GetLength()
		{
			double num = 0.0;
			for (int i = 0; i < CurveCount; i++)
			{
				num += Curves[i].GetLength();
			}
			return num;
		}
		internal override List<PRCVector3d> GetPoints(bool pReverse = false)
		{
			List<PRCVector3d> list = new List<PRCVector3d>();
			if (pReverse)
			{
				// With a count of zero, the cast gives -1 in an unchecked context, so the loop
				// does not run. Otherwise the sub-curves are visited last to first, and each one
				// is itself reversed.
				for (int num = (int)(CurveCount - 1); num >= 0; num--)
				{
					list.AddRange(Curves[num].GetPoints(pReverse: true));
				}
			}
			else
			{
				for (int i = 0; i < CurveCount; i++)
				{
					list.AddRange(Curves[i].GetPoints());
				}
			}
			return list;
		}
		/// <summary>
		/// Builds the reverse of this curve. The sub-curves are taken last to first, and each one's
		/// inverted clone starts where the previous clone ended, keeping the chain connected from
		/// pNewStart.
		/// </summary>
		internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(PRCVector3d pNewStart)
		{
			PRCCompositeCurve pRCCompositeCurve = new PRCCompositeCurve();
			pRCCompositeCurve.Dimension = Dimension;
			pRCCompositeCurve.IsClosed = IsClosed;
			pRCCompositeCurve.CurveCount = CurveCount;
			pRCCompositeCurve.Curves = new APRCCompressedCurve[CurveCount];
			PRCVector3d pNewStart2 = pNewStart;
			for (int i = 0; i < CurveCount; i++)
			{
				pRCCompositeCurve.Curves[i] = Curves[(int)CurveCount - 1 - i].GetInvertedCloneWithNewStartPosition(pNewStart2);
				pNewStart2 = pRCCompositeCurve.Curves[i].End;
			}
			return pRCCompositeCurve;
		}
		internal override APRCCompressedCurve GetReversedClone()
		{
			throw new NotImplementedException("aprcCompressedcurve.getreversedclone");
		}
		internal override PRCVector3d GetEndTangent()
		{
			// Delegates to the last sub-curve, and below to the first, so both need at least one
			// sub-curve.
			return Curves[Curves.Length - 1].GetEndTangent();
		}
		internal override PRCVector3d GetStartTangent()
		{
			return Curves[0].GetStartTangent();
		}
		public override string ToString()
		{
			return "Composite: Start<" + m_oStartEndData.Start.ToString() + "> End<" + m_oStartEndData.End.ToString() + ">";
		}
	}
	public class PRCCompressedBSplineHermite : APRCCompressedCurve
	{
		private Mirilix.PRC.Types.Curve.PRCCurveNURBS m_oNurbs;
		private double m_dTolerance;
		private double m_dGranularity;
		private PRCVector3d m_oStartTangent;
		private PRCVector3d m_oEndTangent;
		private List<PRCVector3d> m_oPoints;
		private uint m_uNumberPoints;
		private bool m_bReversed;
		public uint NumberPoints { get => m_uNumberPoints; private set => m_uNumberPoints = value; }
		public bool Reversed { get => m_bReversed; private set => m_bReversed = value; }
		public PRCCompressedBSplineHermite()
			: base(2u)
		{
			Reversed = false;
		}
		/// <summary>
		/// Builds the curve from a decompressed iso NURBS rather than from the stream. Start and
		/// end are the first and last control points. Each end tangent is the normalised difference
		/// of the two control points at that end, so at least two control points are required.
		/// </summary>
		public PRCCompressedBSplineHermite(PRCIsoNurbs nurbs, int pIndex)
			: base(2u)
		{
			Reversed = false;
			m_dTolerance = nurbs.Shell.CyrariaData.Context.Tolerance;
			// The granularity is scaled by 10 in both constructors, and it is passed with the
			// tolerance to the adaptive sampling in GetPoints.
			m_dGranularity = nurbs.Shell.CyrariaData.Context.Grandularity * 10.0;
			int edgeId = nurbs.GetEdgeId(pIndex);
			m_oNurbs = new Mirilix.PRC.Types.Curve.PRCCurveNURBS(nurbs.CompressedNurbs.Decompress(), edgeId, nurbs.SenseArray[2]);
			m_oStartEndData = new PRCStartEndData(m_oNurbs.ControlPoints[0].ToPoint3d(), m_oNurbs.ControlPoints[m_oNurbs.ControlPointCount - 1].ToPoint3d());
			NumberPoints = m_oNurbs.ControlPointCount;
			uint last = m_oNurbs.ControlPointCount - 1;
			m_oStartTangent = m_oNurbs.ControlPoints[1].ToPoint3d() - m_oNurbs.ControlPoints[0].ToPoint3d();
			m_oEndTangent = m_oNurbs.ControlPoints[last].ToPoint3d() - m_oNurbs.ControlPoints[last - 1].ToPoint3d();
			m_oStartTangent.Normalize();
			m_oEndTangent.Normalize();
		}
		internal static APRCCompressedCurve Read(PRCReader pReader, TopoBodyData pTopo, bool pBounds, bool pIsNurbs, bool pOrientWithSurface)
		{
			pReader.Indent("CompressedBSplineHermite");
			PRCCompressedBSplineHermite pRCCompressedBSplineHermite = new PRCCompressedBSplineHermite();
			pRCCompressedBSplineHermite.m_dTolerance = pTopo.Tolerance;
			pRCCompressedBSplineHermite.m_dGranularity = pTopo.Grandularity * 10.0;
			// Half the compressed tolerance is the quantisation step for every variable-bit point
			// and tangent read below.
			double num = pTopo.CompressedTolerance / 2.0;
			pRCCompressedBSplineHermite.m_oStartEndData = PRCStartEndData.Read(pReader, pTopo, pBounds, pIsNurbs);
			// The bit width of the point count is itself stored in 4 bits, so the count field can
			// be at most 15 bits wide.
			uint pNumberOfBits = pReader.ReadUnsignedIntegerWithVariableBitNumber(4u, "NumberBits");
			pRCCompressedBSplineHermite.NumberPoints = pReader.ReadUnsignedIntegerWithVariableBitNumber(pNumberOfBits, "NumberPoints");
			if (pRCCompressedBSplineHermite.NumberPoints < 2)
			{
				throw new Exception("compressed bspline hermite: number of points < 2");
			}
			// Only the NumberPoints - 2 interior points are stored, because start and end come
			// from the start/end data. A width above 30 bits means the values are stored as full
			// vectors rather than quantised.
			uint pNumberOfBits2 = pReader.ReadUnsignedIntegerWithVariableBitNumber(6u, "PointNumberBits");
			PRCVector3d[] array = new PRCVector3d[pRCCompressedBSplineHermite.NumberPoints - 2];
			int i;
			if (pNumberOfBits2 > 30)
			{
				for (i = 0; i < pRCCompressedBSplineHermite.NumberPoints - 2; i++)
				{
					array[i] = PRCVector3d.Read(pReader, "Point[" + i + "]");
				}
			}
			else
			{
				int j;
				for (j = 0; j < pRCCompressedBSplineHermite.NumberPoints - 2; j++)
				{
					array[j] = pReader.ReadPoint3DWithVariableBitNumber(num, pNumberOfBits2, "Point[" + j + "]");
				}
			}
			// The interior points are stored as deltas and are accumulated here from the start
			// point. Example: a start of (1,0,0) and deltas (1,0,0) and (0,2,0) give (2,0,0) and
			// (2,2,0). The NURBS built below still receives the raw delta array, not this list.
			pRCCompressedBSplineHermite.m_oPoints = new List<PRCVector3d>();
			if (array.Length != 0)
			{
				pRCCompressedBSplineHermite.m_oPoints.Add(array[0] + pRCCompressedBSplineHermite.Start);
				int j;
				for (j = 1; j < array.Length; j++)
				{
					pRCCompressedBSplineHermite.m_oPoints.Add(pRCCompressedBSplineHermite.m_oPoints[j - 1] + array[j]);
				}
			}
			// One tangent is read per point, including both ends.
			uint pNumberOfBits3 = pReader.ReadUnsignedIntegerWithVariableBitNumber(6u, "TangentNumberBits");
			PRCVector3d[] array2 = new PRCVector3d[pRCCompressedBSplineHermite.NumberPoints];
			int k;
			if (pNumberOfBits3 > 30)
			{
				for (k = 0; k < pRCCompressedBSplineHermite.NumberPoints; k++)
				{
					array2[k] = PRCVector3d.Read(pReader, "Tangent[" + k + "]");
				}
			}
			else
			{
				int j;
				for (j = 0; j < pRCCompressedBSplineHermite.NumberPoints; j++)
				{
					array2[j] = pReader.ReadPoint3DWithVariableBitNumber(num, pNumberOfBits3, "Tangent[" + j + "]");
					// Quantised non-zero tangents are normalised and then scaled to a third of
					// unit length. Zero tangents are left unchanged, which avoids normalising a
					// zero vector. Full-precision tangents are not scaled.
					if (array2[j].LengthSquared() != 0.0)
					{
						array2[j].Normalize();
						array2[j] /= 3.0;
					}
				}
			}
			// The end tangents are normalised again, so the one-third scaling does not reach
			// GetStartTangent or GetEndTangent.
			pRCCompressedBSplineHermite.m_oStartTangent = array2[0];
			pRCCompressedBSplineHermite.m_oEndTangent = array2[array2.Length - 1];
			pRCCompressedBSplineHermite.m_oStartTangent.Normalize();
			pRCCompressedBSplineHermite.m_oEndTangent.Normalize();
			pRCCompressedBSplineHermite.OrientationWithSurface = pOrientWithSurface;
			pReader.WriteString("building PRCCurveNURBS from bspline data");
			pRCCompressedBSplineHermite.m_oNurbs = new Mirilix.PRC.Types.Curve.PRCCurveNURBS(pRCCompressedBSplineHermite, array, array2);
			// The control points and knots are only written to the reader's log output and are not
			// read back.
			for (i = 0; i < pRCCompressedBSplineHermite.m_oNurbs.ControlPointCount; i++)
			{
				pReader.WriteString("CP[" + i + "]: " + pRCCompressedBSplineHermite.m_oNurbs.ControlPoints[i]);
			}
			for (i = 0; i < pRCCompressedBSplineHermite.m_oNurbs.KnotCount; i++)
			{
				pReader.WriteString("Knot[" + i + "]: " + pRCCompressedBSplineHermite.m_oNurbs.Knots[i]);
			}
			pReader.Dedent("CompressedBSplineHermite");
			return pRCCompressedBSplineHermite;
		}
		internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(PRCVector3d pNewStart)
		{
			throw new Exception("I dont think compressedbsplinehermite is used in an iso face");
		}
		/// <summary>
		/// Approximates the length as a polyline through the adaptively sampled points returned by
		/// GetPoints.
		/// </summary>
		internal override double GetLength()
		{
			double num = 0.0;
			List<PRCVector3d> points = GetPoints();
			for (int i = 1; i < points.Count; i++)
			{
				num += (points[i] - points[i - 1]).Length();
			}
			return num;
		}
		/// <summary>
		/// The first and last adaptive samples are replaced with the exact start and end, so the
		/// curve meets its neighbours exactly. A reversed clone walks the shared samples backwards
		/// between its swapped ends. pReverse then reverses the finished list as a whole.
		/// </summary>
		internal override List<PRCVector3d> GetPoints(bool pReverse = false)
		{
			List<PRCVector3d> list = new List<PRCVector3d>();
			List<PRCVector3d> list2 = m_oNurbs.GetPointsAdaptive(m_dTolerance, m_dGranularity);
			if (Reversed)
			{
				list.Add(m_oStartEndData.Start);
				for (int i = 1; i < list2.Count - 1; i++)
				{
					list.Add(list2[list2.Count - 1 - i]);
				}
				list.Add(m_oStartEndData.End);
			}
			else
			{
				list.Add(m_oStartEndData.Start);
				for (int i = 1; i < list2.Count - 1; i++)
				{
					list.Add(list2[i]);
				}
				list.Add(m_oStartEndData.End);
			}
			if (pReverse)
			{
				list.Reverse();
			}
			return list;
		}
		/// <summary>
		/// The clone swaps start and end, swaps and negates the tangents, and flips Reversed. It
		/// assigns the same point list and NURBS instance instead of copying them.
		/// </summary>
		internal override APRCCompressedCurve GetReversedClone()
		{
			PRCCompressedBSplineHermite pRCCompressedBSplineHermite = new PRCCompressedBSplineHermite();
			pRCCompressedBSplineHermite.m_oStartEndData = new PRCStartEndData(m_oStartEndData.End, m_oStartEndData.Start);
			pRCCompressedBSplineHermite.NumberPoints = NumberPoints;
			pRCCompressedBSplineHermite.m_oPoints = m_oPoints;
			pRCCompressedBSplineHermite.m_oNurbs = m_oNurbs;
			pRCCompressedBSplineHermite.Reversed = !Reversed;
			pRCCompressedBSplineHermite.m_dTolerance = m_dTolerance;
			pRCCompressedBSplineHermite.m_dGranularity = m_dGranularity;
			pRCCompressedBSplineHermite.m_oStartTangent = -m_oEndTangent;
			pRCCompressedBSplineHermite.m_oEndTangent = -m_oStartTangent;
			return pRCCompressedBSplineHermite;
		}
		internal override PRCVector3d GetEndTangent()
		{
			return m_oEndTangent;
		}
		internal override PRCVector3d GetStartTangent()
		{
			return m_oStartTangent;
		}
		public override string ToString()
		{
			return "BSpline: Start<" + m_oStartEndData.Start.ToString() + "> End<" + m_oStartEndData.End.ToString() + ">";
		}
	}
}
