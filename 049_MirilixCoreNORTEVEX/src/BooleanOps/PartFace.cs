/*
 * Splits, classifies and recombines the triangles of two meshes for a boolean operation, each held
 * as a PartFace with a FaceFlags type, bounding boxes and neighbour links. MakeFaces builds faces
 * from an index buffer. FractureFaces splits source faces along cut faces, with a point-and-edge
 * graph for coplanar overlaps. MarkEdgesInterior types faces that meet a cut face along an edge,
 * then merges or links neighbours and floods types over the links. Merge and MakeVertices pick
 * faces by their Interior flag. All tolerances are static fields that CheckBounds rescales, so
 * every face and call shares them, and vertex arrays, types and links change in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
	public class PartFace
	{
		/// <summary>
		/// Padding added to each side of a face's box to form m_oBigBBox. CheckBounds replaces it
		/// with one percent of the larger mesh diagonal on every axis, and faces built or combined
		/// afterwards use the new value.
		/// </summary>
		private static BBVector3 ONE_PERCENT_VECTOR = new BBVector3(0.009999999776482582, 0.009999999776482582, 0.009999999776482582);
		private static double ONE_PERCENT = 0.01;
		/// <summary>
		/// Minimum edge length a face may keep in CheckVertices. CheckBounds sets it to the larger
		/// mesh diagonal divided by 100000.
		/// </summary>
		private static double LARGE_EPSILON = 1e-5;
		/// <summary>
		/// Base tolerance for Compare, point matching, barycentric slack and near-zero snapping.
		/// CheckBounds sets it to the larger diagonal divided by 1000000, so a diagonal of 200
		/// gives 2e-4.
		/// </summary>
		private static double EPSILON = 1e-6;

		/// <summary>
		/// IntersectCoPlanarTriangles XORs this with the coplanar pair's orientation. Setting it
		/// swaps which of Interior and Exterior the overlapping region receives.
		/// </summary>
		public static bool OppositeCoplanarOrientation = false;
		public static int Counter = 0;
		public static int MarkerSrc = -1;
		public static int MarkerCut = -1;
		public BBVector3[] Vertices { get { return m_oVertices; } }

		/// <summary>
		/// Recomputed on each read as the mean of the three corners. For example, (0,0,0), (3,0,0)
		/// and (0,3,0) give (1,1,0).
		/// </summary>
		public BBVector3 Center { get { return ((m_oVertices[0] + m_oVertices[1] + m_oVertices[2]) / 3); } }

		/// <summary>
		/// Holds the array passed to the first constructor by reference, so CombineWithFace,
		/// ProjectOntoPlane, Reverse and CheckVertices write into the caller's array.
		/// </summary>
		private BBVector3[] m_oVertices;

		/// <summary>
		/// Stays null until the first link. AddAdjacent and CombineWithFace keep it symmetric: if A
		/// lists B, then B lists A.
		/// </summary>
		public HashSet<PartFace> m_oAdjacent;

		/// <summary>
		/// Holds the type of the typed neighbour with the highest adjacency score.
		/// ApplyAdjacentFaceType(FaceFlags) refuses a flooded type that disagrees with it.
		/// </summary>
		private FaceFlags m_eBestAdjFaceType;
		/// <summary>
		/// Score of that best neighbour. It starts at -1, so any score from AdjacentEdge that is
		/// above -1 replaces it.
		/// </summary>
		private double m_fBestAdjFactor;

		public FaceFlags m_eFaceType;

		private BBBoundingBox m_oBBox;
		/// <summary>
		/// The face box grown by ONE_PERCENT_VECTOR on every side. IsAdjacent uses it to reject
		/// distant pairs before any edge test.
		/// </summary>
		private BBBoundingBox m_oBigBBox;
		private int m_iIndex;

		/// <summary>
		/// Cut faces this face has already been resolved against as a coplanar overlap.
		/// FractureFaces skips these pairs, so an overlap is not split a second time.
		/// </summary>
		private HashSet<PartFace> m_oCoplanarCutFaces;
		/// <summary>
		/// Maps one of this face's edges to the third corner and normal of the first cut face that
		/// typed it across that edge. MarkFace compares later cut faces on the same edge against
		/// this entry.
		/// </summary>
		private Dictionary<EdgeID, AdjacentCut> m_oCuttingFaceOtherPoint = new Dictionary<EdgeID, AdjacentCut>();

		/// <summary>
		/// When false, ApplyAdjacency only links neighbouring faces and never merges them.
		/// </summary>
		private static bool DoCombine = true;
		private static int DoCombineCount = 0;


		/// <summary>
		/// Builds the plain box and the padded box from the corners as they are now. The type
		/// starts as Normal and the best-neighbour score as -1.
		/// </summary>
		public PartFace(BBVector3[] pVeritices)
		{
			m_oVertices = pVeritices;
			m_eFaceType = FaceFlags.Normal;
			m_eBestAdjFaceType = FaceFlags.Normal;
			m_fBestAdjFactor = -1;
			m_oBBox = BBBoundingBox.FromPoints(m_oVertices);
			m_oBigBBox = m_oBBox;
			m_oBigBBox.Maximum += ONE_PERCENT_VECTOR;
			m_oBigBBox.Minimum -= ONE_PERCENT_VECTOR;
			m_oCoplanarCutFaces = new HashSet<PartFace>();
		}

		/// <summary>
		/// Copies the three corners into a new array, so the face owns its vertices, and takes the
		/// given type. Fracture and the coplanar code use it to create pieces.
		/// </summary>
		public PartFace(BBVector3 v0, BBVector3 v1, BBVector3 v2, FaceFlags pFaceFlags)
		{
			m_oVertices = new BBVector3[3] { v0, v1, v2 };
			m_eFaceType = pFaceFlags;
			m_eBestAdjFaceType = FaceFlags.Normal;
			m_fBestAdjFactor = -1;
			m_oBBox = BBBoundingBox.FromPoints(m_oVertices);
			m_oBigBBox = m_oBBox;
			m_oBigBBox.Maximum += ONE_PERCENT_VECTOR;
			m_oBigBBox.Minimum -= ONE_PERCENT_VECTOR;
			m_oCoplanarCutFaces = new HashSet<PartFace>();
		}

		/// <summary>
		/// Short tag for the type: I, E or C only on an exact match, N otherwise. A combined value
		/// such as Interior|Exterior (7) prints as N.
		/// </summary>
		public override string ToString()
		{
			var ret = "PartFace[";
			ret += (m_eFaceType == FaceFlags.Interior ? "I" : (m_eFaceType == FaceFlags.Exterior ? "E" : (m_eFaceType == FaceFlags.Cut ? "C" : "N")));
			return ret + "] : " + m_oVertices[0] + " " + m_oVertices[1] + " " + m_oVertices[2];
		}

		/// <summary>
		/// Rescales all tolerances from the larger of the two box diagonals before the containment
		/// test. For example, a diagonal of 50 gives EPSILON 5e-5, LARGE_EPSILON 5e-4 and padding
		/// 0.5. Returns true when the cut box contains or intersects the source box.
		/// </summary>
		public static bool CheckBounds(BBVector3[] pSrcVerts, BBVector3[] pCutVerts)
		{
			BBBoundingBox oBB0 = BBBoundingBox.FromPoints(pSrcVerts);
			BBBoundingBox oBB1 = BBBoundingBox.FromPoints(pCutVerts);

			var fach0 = BBVector3.Distance(oBB0.Minimum, oBB0.Maximum);
			var fach1 = BBVector3.Distance(oBB1.Minimum, oBB1.Maximum);
			var fachMax = Math.Max(fach0, fach1);

			EPSILON = fachMax / 1000000;
			LARGE_EPSILON = fachMax / 100000;
			ONE_PERCENT = fachMax / 100;
			ONE_PERCENT_VECTOR = new BBVector3(ONE_PERCENT, ONE_PERCENT, ONE_PERCENT);

			// The argument order asks whether the cut box contains the source box. Both Contains
			// and Intersects count as overlap, and Disjoint or any other result returns false.
			switch (BBBoundingBox.Contains(oBB1, oBB0))
			{
				case ContainmentType.Contains:
				case ContainmentType.Intersects:
					return true;
				case ContainmentType.Disjoint:
				default:
					return false;
			}
		}

		/// <summary>
		/// Reads the indices three at a time, and each triple becomes one face with its own
		/// three-corner array. The index count must therefore be a multiple of three, or the last
		/// triple reads past the end.
		/// </summary>
		public static List<PartFace> MakeFaces(BBVector3[] pSrcVerts, int[] pSrcIndexs)
		{
			List<PartFace> resultList = new List<PartFace>(pSrcIndexs.Length / 3);

			for (int i = 0; i < pSrcIndexs.Length; i += 3)
			{
				resultList.Add(new PartFace(new BBVector3[3] { pSrcVerts[pSrcIndexs[i]], pSrcVerts[pSrcIndexs[i + 1]], pSrcVerts[pSrcIndexs[i + 2]] }));
			}

			return resultList;
		}

		/// <summary>
		/// Writes the chosen faces out unwelded: each face adds three corners and three consecutive
		/// indices. For example, two chosen faces give six vertices and the indices 0 to 5. Both
		/// ref arrays are replaced, not filled.
		/// </summary>
		public static void MakeVertices(List<PartFace> pFaces, bool pInterior, ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs)
		{
			var oIndexs = new List<int>(pFaces.Count * 3);
			var oVerts = new List<BBVector3>(pFaces.Count * 3);

			var index = 0;

			foreach (var face in pFaces)
			{
				// With pInterior true, keeps faces whose type holds every Interior bit (3).
				// Otherwise keeps the rest. Exterior (5) shares only the Cut bit with Interior, so
				// it falls into the second group, and so do Normal and Cut.
				if ((pInterior && HasFlag(face.m_eFaceType, FaceFlags.Interior))
					|| (!pInterior && !HasFlag(face.m_eFaceType, FaceFlags.Interior)))
				{
					oIndexs.Add(index);
					oVerts.Add(face.m_oVertices[0]);
					index++;

					oIndexs.Add(index);
					oVerts.Add(face.m_oVertices[1]);
					index++;

					oIndexs.Add(index);
					oVerts.Add(face.m_oVertices[2]);
					index++;
				}
			}

			pSrcVerts = oVerts.ToArray();
			pSrcIndexs = oIndexs.ToArray();
		}

		/// <summary>
		/// With pInvertInterior, Interior faces become Exterior and Exterior faces Interior. Faces
		/// that were Normal or only Cut keep their type.
		/// </summary>
		public static void Merge(List<PartFace> pSrcFaces, bool pInterior, bool pInvertInterior, bool pReverse, List<PartFace> pDestFaces)
		{
			// Uses the same Interior selection as MakeVertices. Faces are moved by reference, so
			// the retyping and reversal below are also visible through pSrcFaces.
			foreach (var face in pSrcFaces)
			{
				if ((pInterior && HasFlag(face.m_eFaceType, FaceFlags.Interior)) || (!pInterior && !HasFlag(face.m_eFaceType, FaceFlags.Interior)))
				{
					if (pInvertInterior)
					{
						// Interior is tested first, so a face carrying both bits (7) becomes
						// Exterior.
						if (HasFlag(face.m_eFaceType, FaceFlags.Interior))
							face.m_eFaceType = FaceFlags.Exterior;
						else if (HasFlag(face.m_eFaceType, FaceFlags.Exterior))
							face.m_eFaceType = FaceFlags.Interior;
					}

					if (pReverse)
						face.Reverse();

					pDestFaces.Add(face);
				}
			}
		}

		/// <summary>
		/// Tests every cut face against every source face for a shared edge, typing both from each
		/// other. Then it merges or links neighbours within each list and floods the types.
		/// m_iIndex is rewritten with the list position on each outer pass.
		/// </summary>
		public static void MarkEdgesInterior(List<PartFace> pCutFaces, List<PartFace> pSrcFaces)
		{
			foreach (var oCutFace in pCutFaces)
			{
				var i = 0;

				foreach (var oSrcFace in pSrcFaces)
				{
					MarkEdgesInterior(oCutFace, oSrcFace);
					oSrcFace.m_iIndex = i++;
				}
			}

			// Both lists may shrink here, because faces that merge into a neighbour are removed.
			ApplyAdjacency(pSrcFaces);
			ApplyAdjacency(pCutFaces);
		}

		/// <summary>
		/// Compares every pair once. When two adjacent faces are coplanar, share a type and
		/// together form one triangle, face1 is merged into face0 and removed. Otherwise the pair
		/// is linked. After the pairing, each typed face floods its type across its links.
		/// </summary>
		public static void ApplyAdjacency(List<PartFace> pFaces)
		{
			double dist = -1;

			for (int i = 0; i < pFaces.Count; i++)
			{
				var face0 = pFaces[i];

				for (int j = i + 1; j < pFaces.Count; j++)
				{
					var face1 = pFaces[j];

					AdjacencyType adjType;
					// The reference check keeps a face that appears twice in the list from being
					// paired with itself.
					if (!ReferenceEquals(face0, face1) && face0.IsAdjacent(face1, out dist, out adjType))
					{
						var colType = FormOneTriangle(face0, face1, adjType);

						if (DoCombine && colType != AdjacencyType.None)
						{
							face0.CombineWithFace(face1, adjType, colType);
							// After removing j, the scan for face0 restarts just after i, because
							// face0 now has a new shape and new edges. For example, i=2 and j=5
							// become j=2, and the loop step makes it 3.
							pFaces.RemoveAt(j--);
							if (j > i)
								j = i;
						}
						else
							face0.AddAdjacent(face1, dist);
					}
				}
			}

			// Runs only after all links exist, so flooding reaches every connected face.
			foreach (var item in pFaces)
				item.ApplyAdjacentFaceType();
		}

		/// <summary>
		/// Grows this face over fy, which shares one full edge with it. The shared corner where two
		/// colinear edges meet is replaced by fy's corner opposite the shared edge. Example: this
		/// (A,B,C), fy (B,A,D) with C, A, D on one line gives adj0101 with adj2012, so corner 0
		/// becomes D and the face is (D,B,C), covering both. In the names, the first two digits
		/// give this face's edge and the last two fy's.
		/// </summary>
		private void CombineWithFace(PartFace fy, AdjacencyType pAdjType, AdjacencyType pColinearType)
		{
			// Step 1.) Change my verticies

			switch (pAdjType)
			{
				case AdjacencyType.adj0101:
					{
						if (pColinearType == AdjacencyType.adj2012)
							m_oVertices[0] = fy.Vertices[2];
						else
							m_oVertices[1] = fy.Vertices[2];

						break;
					}
				case AdjacencyType.adj0112:
					{
						if (pColinearType == AdjacencyType.adj2020)
							m_oVertices[0] = fy.Vertices[0];
						else
							m_oVertices[1] = fy.Vertices[0];

						break;
					}
				case AdjacencyType.adj0120:
					{
						if (pColinearType == AdjacencyType.adj2001)
							m_oVertices[0] = fy.Vertices[1];
						else
							m_oVertices[1] = fy.Vertices[1];

						break;
					}
				case AdjacencyType.adj1201:
					{
						if (pColinearType == AdjacencyType.adj0112)
							m_oVertices[1] = fy.Vertices[2];
						else
							m_oVertices[2] = fy.Vertices[2];

						break;
					}
				case AdjacencyType.adj1212:
					{
						if (pColinearType == AdjacencyType.adj0120)
							m_oVertices[1] = fy.Vertices[0];
						else
							m_oVertices[2] = fy.Vertices[0];

						break;
					}
				case AdjacencyType.adj1220:
					{
						if (pColinearType == AdjacencyType.adj0101)
							m_oVertices[1] = fy.Vertices[1];
						else
							m_oVertices[2] = fy.Vertices[1];

						break;
					}
				case AdjacencyType.adj2001:
					{
						if (pColinearType == AdjacencyType.adj1212)
							m_oVertices[2] = fy.Vertices[2];
						else
							m_oVertices[0] = fy.Vertices[2];

						break;
					}
				case AdjacencyType.adj2012:
					{
						if (pColinearType == AdjacencyType.adj1220)
							m_oVertices[2] = fy.Vertices[0];
						else
							m_oVertices[0] = fy.Vertices[0];

						break;
					}
				case AdjacencyType.adj2020:
					{
						if (pColinearType == AdjacencyType.adj1201)
							m_oVertices[2] = fy.Vertices[1];
						else
							m_oVertices[0] = fy.Vertices[1];

						break;
					}
			}

			// Step 2.) Reconnect all my adjacents

			if (fy.m_oAdjacent != null)
			{
				// fy's neighbours are moved onto this face, and each neighbour swaps its link from
				// fy to this, keeping links symmetric. fy is left with an empty set.
				DoCombineCount++;

				fy.m_oAdjacent.Remove(this);

				foreach (var newAdj in fy.m_oAdjacent)
				{
					if (m_oAdjacent == null)
						m_oAdjacent = new HashSet<PartFace>();

					m_oAdjacent.Add(newAdj);

					newAdj.m_oAdjacent.Remove(fy);
					newAdj.m_oAdjacent.Add(this);
				}

				fy.m_oAdjacent.Clear();
			}

			// The merged face keeps whichever best-neighbour score was higher.
			if (fy.m_fBestAdjFactor > m_fBestAdjFactor)
			{
				m_fBestAdjFactor = fy.m_fBestAdjFactor;
				m_eBestAdjFaceType = fy.m_eBestAdjFaceType;
			}

			// Both boxes are rebuilt because a corner moved. The padding is the current
			// ONE_PERCENT_VECTOR.
			m_oBBox = BBBoundingBox.FromPoints(m_oVertices);
			m_oBigBBox = m_oBBox;
			m_oBigBBox.Maximum += ONE_PERCENT_VECTOR;
			m_oBigBBox.Minimum -= ONE_PERCENT_VECTOR;
		}

		/// <summary>
		/// True when the two segments have matching ends within EPSILON, in either direction.
		/// </summary>
		private static bool CoincidentEdge(BBVector3 Astart, BBVector3 Aend, BBVector3 Bstart, BBVector3 Bend)
		{
			return ((BBVector3.Compare(Astart, Bstart, EPSILON) && BBVector3.Compare(Aend, Bend, EPSILON)) ||
					(BBVector3.Compare(Astart, Bend, EPSILON) && BBVector3.Compare(Aend, Bstart, EPSILON)));
		}

		/// <summary>
		/// Returns AdjacencyType.None unless the faces are coplanar, have the same type, and the
		/// edge named by pAdjType matches exactly (AdjacentEdge only required overlap). Then, at
		/// each end of the shared edge, it checks whether fx's remaining edge and fy's remaining
		/// edge lie on one line. It returns the first colinear pair found, named fx edge then fy
		/// edge, or None.
		/// </summary>
		private static AdjacencyType FormOneTriangle(PartFace fx, PartFace fy, AdjacencyType pAdjType)
		{
			if (!IsCoplanar(fx.Plane, fy.Plane) || fx.FaceType != fy.FaceType)
				return AdjacencyType.None;

			switch (pAdjType)
			{
				case AdjacencyType.adj0101:
					if (CoincidentEdge(fx.Vertices[0], fx.Vertices[1], fy.Vertices[0], fy.Vertices[1]))
					{
						if (IsColinearCoincident(fx.Vertices[2], fx.Vertices[0], fy.Vertices[1], fy.Vertices[2]))
							return AdjacencyType.adj2012;
						if (IsColinearCoincident(fx.Vertices[2], fx.Vertices[1], fy.Vertices[0], fy.Vertices[2]))
							return AdjacencyType.adj1220;
					}
					break;
				case AdjacencyType.adj0112:
					if (CoincidentEdge(fx.Vertices[0], fx.Vertices[1], fy.Vertices[1], fy.Vertices[2]))
					{
						if (IsColinearCoincident(fx.Vertices[2], fx.Vertices[0], fy.Vertices[2], fy.Vertices[0]))
							return AdjacencyType.adj2020;
						if (IsColinearCoincident(fx.Vertices[2], fx.Vertices[1], fy.Vertices[1], fy.Vertices[0]))
							return AdjacencyType.adj1201;
					}
					break;
				case AdjacencyType.adj0120:
					if (CoincidentEdge(fx.Vertices[0], fx.Vertices[1], fy.Vertices[2], fy.Vertices[0]))
					{
						if (IsColinearCoincident(fx.Vertices[2], fx.Vertices[0], fy.Vertices[0], fy.Vertices[1]))
							return AdjacencyType.adj2001;
						if (IsColinearCoincident(fx.Vertices[2], fx.Vertices[1], fy.Vertices[2], fy.Vertices[1]))
							return AdjacencyType.adj1212;
					}
					break;
				case AdjacencyType.adj1201:
					if (CoincidentEdge(fx.Vertices[1], fx.Vertices[2], fy.Vertices[0], fy.Vertices[1]))
					{
						if (IsColinearCoincident(fx.Vertices[0], fx.Vertices[1], fy.Vertices[1], fy.Vertices[2]))
							return AdjacencyType.adj0112;
						if (IsColinearCoincident(fx.Vertices[0], fx.Vertices[2], fy.Vertices[0], fy.Vertices[2]))
							return AdjacencyType.adj2020;
					}
					break;
				case AdjacencyType.adj1212:
					if (CoincidentEdge(fx.Vertices[1], fx.Vertices[2], fy.Vertices[1], fy.Vertices[2]))
					{
						if (IsColinearCoincident(fx.Vertices[0], fx.Vertices[1], fy.Vertices[2], fy.Vertices[0]))
							return AdjacencyType.adj0120;
						if (IsColinearCoincident(fx.Vertices[0], fx.Vertices[2], fy.Vertices[1], fy.Vertices[0]))
							return AdjacencyType.adj2001;
					}
					break;
				case AdjacencyType.adj1220:
					if (CoincidentEdge(fx.Vertices[1], fx.Vertices[2], fy.Vertices[2], fy.Vertices[0]))
					{
						if (IsColinearCoincident(fx.Vertices[0], fx.Vertices[1], fy.Vertices[0], fy.Vertices[1]))
							return AdjacencyType.adj0101;
						if (IsColinearCoincident(fx.Vertices[0], fx.Vertices[2], fy.Vertices[2], fy.Vertices[1]))
							return AdjacencyType.adj2012;
					}
					break;
				case AdjacencyType.adj2001:
					if (CoincidentEdge(fx.Vertices[2], fx.Vertices[0], fy.Vertices[0], fy.Vertices[1]))
					{
						if (IsColinearCoincident(fx.Vertices[1], fx.Vertices[2], fy.Vertices[1], fy.Vertices[2]))
							return AdjacencyType.adj1212;
						if (IsColinearCoincident(fx.Vertices[1], fx.Vertices[0], fy.Vertices[0], fy.Vertices[2]))
							return AdjacencyType.adj0120;
					}
					break;
				case AdjacencyType.adj2012:
					if (CoincidentEdge(fx.Vertices[2], fx.Vertices[0], fy.Vertices[1], fy.Vertices[2]))
					{
						if (IsColinearCoincident(fx.Vertices[1], fx.Vertices[2], fy.Vertices[2], fy.Vertices[0]))
							return AdjacencyType.adj1220;
						if (IsColinearCoincident(fx.Vertices[1], fx.Vertices[0], fy.Vertices[1], fy.Vertices[0]))
							return AdjacencyType.adj0101;
					}
					break;
				case AdjacencyType.adj2020:
					if (CoincidentEdge(fx.Vertices[2], fx.Vertices[0], fy.Vertices[2], fy.Vertices[0]))
					{
						if (IsColinearCoincident(fx.Vertices[1], fx.Vertices[2], fy.Vertices[0], fy.Vertices[1]))
							return AdjacencyType.adj1201;
						if (IsColinearCoincident(fx.Vertices[1], fx.Vertices[0], fy.Vertices[2], fy.Vertices[1]))
							return AdjacencyType.adj0112;
					}
					break;
			}

			return AdjacencyType.None;
		}

		/// <summary>
		/// Accepts planes whose normals are parallel (dot above .999999) with equal distances, or
		/// anti-parallel with opposite distances, using Compare for the distances.
		/// </summary>
		private static bool IsCoplanar(BBPlane pPlaneA, BBPlane pPlaneB)
		{
			var dot = BBVector3.Dot(pPlaneA.Normal, pPlaneB.Normal);
			return dot > .999999 && Compare(pPlaneA.Distance, pPlaneB.Distance) || dot < -.999999 && Compare(pPlaneA.Distance, -pPlaneB.Distance);
		}

		/// <summary>
		/// True when the type carries all the bits of Interior or of Exterior. Cut (1) alone or
		/// Normal (0) count as untyped.
		/// </summary>
		private static bool IsTyped(FaceFlags pFlags)
		{
			return HasFlag(pFlags, FaceFlags.Interior) || HasFlag(pFlags, FaceFlags.Exterior);
		}

		/// <summary>
		/// Types pSrcFace from a cut face that shares its edge pSrcAdjacentID. pCutOtherIndex is
		/// the cut corner off that edge. An untyped face takes Exterior when its own opposite
		/// corner is on the positive side of the cut plane, else Interior, and the cut face is
		/// recorded for that edge.
		/// </summary>
		private static void MarkFace(PartFace pSrcFace, PartFace pCutFace, EdgeID pSrcAdjacentID, int pCutOtherIndex)
		{
			int oppositeIndex = 0;
			switch (pSrcAdjacentID)
			{
				case EdgeID.E01: oppositeIndex = 2; break;
				case EdgeID.E12: oppositeIndex = 0; break;
				case EdgeID.E20: oppositeIndex = 1; break;
			}

			if (!IsTyped(pSrcFace.FaceType))
			{
				// Maps the shared edge to the corner not on it: E01 to 2, E12 to 0, E20 to 1.
				pSrcFace.FaceType = ((BBPlane.DotCoordinate(pCutFace.Plane, pSrcFace.m_oVertices[oppositeIndex]) > 0) ? FaceFlags.Exterior : FaceFlags.Interior);

				pSrcFace.m_oCuttingFaceOtherPoint.Add(pSrcAdjacentID, new AdjacentCut(pCutFace.m_oVertices[pCutOtherIndex], pCutFace.Plane.Normal));
			}
			else
			{
				AdjacentCut otherPnt;

				// An already typed face is reconsidered only against the cut face recorded on the
				// same edge. A cut face almost parallel to the recorded one (dot above .999999)
				// changes nothing.
				if (pSrcFace.m_oCuttingFaceOtherPoint.TryGetValue(pSrcAdjacentID, out otherPnt))
				{
					if (BBVector3.Dot(otherPnt.FaceNormal, pCutFace.Plane.Normal) > .999999)
						return;

					var dotSrc = BBPlane.DotCoordinate(pSrcFace.Plane, otherPnt.ThirdPoint);
					var dotCut = BBPlane.DotCoordinate(pSrcFace.Plane, pCutFace.Vertices[pCutOtherIndex]);

					// When the recorded third point and the new cut's third point lie on the same
					// side of this face's plane, the type is reset from that side: positive gives
					// Interior, negative Exterior. Points on opposite sides, or on the plane,
					// leave the type as it is.
					if (dotSrc * dotCut > 0)
						pSrcFace.FaceType = (dotCut > 0) ? FaceFlags.Interior : FaceFlags.Exterior;
				}
			}
		}

		/// <summary>
		/// Does nothing when both faces are already typed or when they are coplanar. Otherwise it
		/// tries the nine pairings of a cut edge with a source edge. The first overlapping pair
		/// types each face from the other, using the opposite corner of the other face, and
		/// returns.
		/// </summary>
		private static void MarkEdgesInterior(PartFace pCutFace, PartFace pSrcFace)
		{
			if ((HasFlag(pCutFace.m_eFaceType, FaceFlags.Exterior) || HasFlag(pCutFace.m_eFaceType, FaceFlags.Interior)) && (HasFlag(pSrcFace.m_eFaceType, FaceFlags.Exterior) || HasFlag(pSrcFace.m_eFaceType, FaceFlags.Interior)) || IsCoplanar(pCutFace.Plane, pSrcFace.Plane))
				return;

			var colinear = 0.0;

			if (AdjacentEdge(pCutFace.m_oVertices[0], pCutFace.m_oVertices[1], pSrcFace.m_oVertices[0], pSrcFace.m_oVertices[1], ref colinear))
			{
				MarkFace(pSrcFace, pCutFace, EdgeID.E01, 2);
				MarkFace(pCutFace, pSrcFace, EdgeID.E01, 2);
				return;
			}

			if (AdjacentEdge(pCutFace.m_oVertices[0], pCutFace.m_oVertices[1], pSrcFace.m_oVertices[1], pSrcFace.m_oVertices[2], ref colinear))
			{
				MarkFace(pSrcFace, pCutFace, EdgeID.E12, 2);
				MarkFace(pCutFace, pSrcFace, EdgeID.E01, 0);
				return;
			}

			if (AdjacentEdge(pCutFace.m_oVertices[0], pCutFace.m_oVertices[1], pSrcFace.m_oVertices[2], pSrcFace.m_oVertices[0], ref colinear))
			{
				MarkFace(pSrcFace, pCutFace, EdgeID.E20, 2);
				MarkFace(pCutFace, pSrcFace, EdgeID.E01, 1);
				return;
			}

			if (AdjacentEdge(pCutFace.m_oVertices[1], pCutFace.m_oVertices[2], pSrcFace.m_oVertices[0], pSrcFace.m_oVertices[1], ref colinear))
			{
				MarkFace(pSrcFace, pCutFace, EdgeID.E01, 0);
				MarkFace(pCutFace, pSrcFace, EdgeID.E12, 2);
				return;
			}

			if (AdjacentEdge(pCutFace.m_oVertices[1], pCutFace.m_oVertices[2], pSrcFace.m_oVertices[1], pSrcFace.m_oVertices[2], ref colinear))
			{
				MarkFace(pSrcFace, pCutFace, EdgeID.E12, 0);
				MarkFace(pCutFace, pSrcFace, EdgeID.E12, 0);
				return;
			}

			if (AdjacentEdge(pCutFace.m_oVertices[1], pCutFace.m_oVertices[2], pSrcFace.m_oVertices[2], pSrcFace.m_oVertices[0], ref colinear))
			{
				MarkFace(pSrcFace, pCutFace, EdgeID.E20, 0);
				MarkFace(pCutFace, pSrcFace, EdgeID.E12, 1);
				return;
			}

			if (AdjacentEdge(pCutFace.m_oVertices[2], pCutFace.m_oVertices[0], pSrcFace.m_oVertices[0], pSrcFace.m_oVertices[1], ref colinear))
			{
				MarkFace(pSrcFace, pCutFace, EdgeID.E01, 1);
				MarkFace(pCutFace, pSrcFace, EdgeID.E20, 2);
				return;
			}

			if (AdjacentEdge(pCutFace.m_oVertices[2], pCutFace.m_oVertices[0], pSrcFace.m_oVertices[1], pSrcFace.m_oVertices[2], ref colinear))
			{
				MarkFace(pSrcFace, pCutFace, EdgeID.E12, 1);
				MarkFace(pCutFace, pSrcFace, EdgeID.E20, 0);
				return;
			}

			if (AdjacentEdge(pCutFace.m_oVertices[2], pCutFace.m_oVertices[0], pSrcFace.m_oVertices[2], pSrcFace.m_oVertices[0], ref colinear))
			{
				MarkFace(pSrcFace, pCutFace, EdgeID.E20, 1);
				MarkFace(pCutFace, pSrcFace, EdgeID.E20, 1);
				return;
			}
		}

		/// <summary>
		/// True when segments c0c1 and s0s1 lie on one line and overlap by more than a touching
		/// point. It also raises pColinearfactor to this pair's score when the score is higher. Any
		/// of the four parallel tests scoring -1 rejects the pair at once. A first segment shorter
		/// than EPSILON is rejected through lenZero.
		/// </summary>
		private static bool AdjacentEdge(BBVector3 c0, BBVector3 c1, BBVector3 s0, BBVector3 s1, ref double pColinearfactor)
		{
			bool lenZero;
			var colinear = IsColinear(c0 - c1, s0 - s1, out lenZero);

			if (lenZero)
				return false;

			if (colinear < -0.5)
				return false;

			colinear += IsColinear(c0 - s0, c1 - s1, out lenZero);
			if (colinear < -0.5)
				return false;

			colinear += IsColinear(c0 - s1, c1 - s0, out lenZero);
			if (colinear < -0.5)
				return false;

			colinear += IsColinear(c0 - c1, c1 - s1, out lenZero);
			if (colinear < -0.5)
				return false;

			double cmin;
			double cmax;
			double smin;
			double smax;

			// Both segments are projected onto one coordinate axis, chosen from their summed
			// extents per axis, so overlap becomes a test of two intervals.
			var axisLengthAdd0 = Math.Abs(c0.X - c1.X) + Math.Abs(s0.X - s1.X);
			var axisLengthAdd1 = Math.Abs(c0.Y - c1.Y) + Math.Abs(s0.Y - s1.Y);
			var axisLengthAdd2 = Math.Abs(c0.Z - c1.Z) + Math.Abs(s0.Z - s1.Z);

			if (axisLengthAdd0 > axisLengthAdd1 && axisLengthAdd0 > axisLengthAdd2)
			{
				cmin = c0.X < c1.X ? c0.X : c1.X;
				cmax = c0.X > c1.X ? c0.X : c1.X;
				smin = s0.X < s1.X ? s0.X : s1.X;
				smax = s0.X > s1.X ? s0.X : s1.X;
			}
			else if (axisLengthAdd1 > axisLengthAdd2 && axisLengthAdd1 > axisLengthAdd2)
			{
				cmin = c0.Y < c1.Y ? c0.Y : c1.Y;
				cmax = c0.Y > c1.Y ? c0.Y : c1.Y;
				smin = s0.Y < s1.Y ? s0.Y : s1.Y;
				smax = s0.Y > s1.Y ? s0.Y : s1.Y;
			}
			else
			{
				cmin = c0.Z < c1.Z ? c0.Z : c1.Z;
				cmax = c0.Z > c1.Z ? c0.Z : c1.Z;
				smin = s0.Z < s1.Z ? s0.Z : s1.Z;
				smax = s0.Z > s1.Z ? s0.Z : s1.Z;
			}

			// Intervals that only touch are rejected. For example, [0,2] and [2,3] share just the
			// value 2, so the result is false; [0,2] and [1,3] go on.
			if (Compare(cmax, smin) || Compare(smax, cmin))
				return false;

			var len1 = (c1 - c0).Length();
			var len2 = (s1 - s0).Length();
			// The length ratio is at least 1. For lengths 2 and 1 it is 2, so the score drops by
			// 1, and equal lengths on a perfect line score 0. Zero lengths were rejected earlier,
			// so neither division is by zero.
			var len = Math.Max(len1 / len2, len2 / len1);

			colinear -= len - 1;

			if (cmax > smin && smax > cmin)
			{
				if (colinear > pColinearfactor)
					pColinearfactor = colinear;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Zero is compared with an absolute EPSILON. Other values may differ by EPSILON or by 5e-6
		/// times the size of pF1, whichever is larger. With EPSILON 1e-6 and pF1 = 1000, the
		/// allowance is 0.005. Only pF1 scales the allowance, so swapping the arguments can change
		/// the result.
		/// </summary>
		internal static bool Compare(double pF1, double pF2)
		{
			if (pF1 == 0.0)
			{
				return Math.Abs(pF2) < EPSILON;
			}

			if (pF2 == 0.0)
			{
				return Math.Abs(pF1) < EPSILON;
			}

			return pF1 == pF2 || Math.Abs(pF1 - pF2) < Math.Max(EPSILON, Math.Abs(pF1) * 5e-06);
		}

		/// <summary>
		/// True when v0→v1 is parallel to v2→v3 and v2 also lies on the line through v0 and v1. The
		/// final flag, from the second test, rejects v2 equal to v0 or v0 equal to v1 within
		/// EPSILON.
		/// </summary>
		private static bool IsColinearCoincident(BBVector3 v0, BBVector3 v1, BBVector3 v2, BBVector3 v3)
		{
			bool lenothZero;
			return IsColinear(v1 - v0, v3 - v2, out lenothZero) > -.5 && IsColinear(v1 - v0, v2 - v0, out lenothZero) > -.5 && !lenothZero;
		}

		/// <summary>
		/// Scores how parallel two vectors are, ignoring direction. Exactly parallel or
		/// anti-parallel scores 0, a deficit in |cos| up to 1e-7 is returned as is, and anything
		/// larger scores -1. For example, |cos| 0.99999995 returns -5e-8 and 0.9999 returns -1. A
		/// vector of length EPSILON or less sets pLenZero and scores 0.
		/// </summary>
		private static double IsColinear(BBVector3 v0, BBVector3 v1, out bool pLenZero)
		{
			var l0 = v0.Length();
			var l1 = v1.Length();

			if (l0 > EPSILON && l1 > EPSILON)
			{
				var lengh = l0 * l1;
				pLenZero = false;

				var colinear = Math.Abs(BBVector3.Dot(v0, v1) / lengh) - 1;

				if (colinear >= 0.0)
					return 0.0;

				if (colinear < -0.0000001)
					return -1.0;

				return colinear;
			}
			else
			{
				pLenZero = true;
				return 0.0;
			}
		}

		/// <summary>
		/// Used when the cut plane does not cross the face's box. It uses the tighter .99999999
		/// normal test, and on a match it snaps the cut face's corners onto the source plane in
		/// place before intersecting the two triangles in that plane.
		/// </summary>
		private static PartFace[] CheckFractureCoplanar(PartFace pSrcFace, PartFace pCutFace)
		{
			BBPlane oSrcPlane = pSrcFace.Plane;
			BBPlane oCutPlane = pCutFace.Plane;
			var dot = BBVector3.Dot(oSrcPlane.Normal, oCutPlane.Normal);

			if (dot > .99999999 && Compare(oSrcPlane.Distance, oCutPlane.Distance) || dot < -.99999999 && Compare(oSrcPlane.Distance, -oCutPlane.Distance))
			{
				// if the planes are EXACTLY the same, we need to make sure that we don't have
				// small floats instead fo 0 distances.

				pCutFace.ProjectOntoPlane(oSrcPlane);

				var coOriented = dot > 0;

				var cab = IntersectCoPlanarTriangles(pCutFace, pSrcFace, coOriented);

				if (cab != null)
					return cab;
			}

			return null;
		}

		/// <summary>
		/// For each cut face, tests every source face not already resolved against it. Faces the
		/// plane crosses go to Fracture, the rest to the coplanar check. A split face is removed
		/// and its pieces are appended, so later pieces are tested against the same cut face in the
		/// same pass.
		/// </summary>
		public static void FractureFaces(List<PartFace> pCutFaces, List<PartFace> pFaces)
		{
			foreach (var oCutFace in pCutFaces)
			{
				var oCutPlane = oCutFace.Plane;
				var length = pFaces.Count;

				for (int i = 0; i < pFaces.Count; i++)
				{
					if (!pFaces[i].m_oCoplanarCutFaces.Contains(oCutFace))
					{
						BBBoundingBox oFaceBox = pFaces[i].BoundingBox;
						PartFace[] pFracturedFaces = null;

						switch (BBPlane.Intersects(oCutPlane, oFaceBox))
						{
							case PlaneIntersectionType.Intersecting:
								{
									pFracturedFaces = pFaces[i].Fracture(oCutFace);
									break;
								}
							default:
								pFracturedFaces = CheckFractureCoplanar(pFaces[i], oCutFace);
								break;
						}

						if (pFracturedFaces != null)
						{
							pFaces.RemoveAt(i);
							pFaces.AddRange(pFracturedFaces);
							// Stepping back re-reads index i, which now holds the face that
							// followed the removed one.
							i--;
							length--;
						}
					}
				}
			}
		}



		/// <summary>
		/// Keeps only pieces that pass CheckVertices, which may also snap their coordinates. A
		/// single survivor equal to the source means no real split: the source is marked Cut and
		/// false is returned. Otherwise the result is true when any piece remains, and pFaces is
		/// replaced by the survivors.
		/// </summary>
		private static bool ValidateFaces(ref PartFace[] pFaces, PartFace pSrcFace)
		{
			var cab = new List<PartFace>(pFaces.Length);
			foreach (var item in pFaces)
			{
				if (item.CheckVertices())
					cab.Add(item);
			}

			pFaces = cab.ToArray();

			if (pFaces.Length == 1 && SameTriangle(pFaces[0], pSrcFace))
			{
				pSrcFace.FaceType |= FaceFlags.Cut;
				return false;
			}

			return pFaces.Length != 0;
		}

		/// <summary>
		/// True when the two faces have the same three corners within EPSILON in any order, so a
		/// face with reversed winding also matches.
		/// </summary>
		private static bool SameTriangle(PartFace partFace, PartFace pSrcFace)
		{
			if (BBVector3.Compare(partFace.Vertices[0], pSrcFace.Vertices[0], EPSILON))
			{
				if (BBVector3.Compare(partFace.Vertices[1], pSrcFace.Vertices[1], EPSILON))
					return BBVector3.Compare(partFace.Vertices[2], pSrcFace.Vertices[2], EPSILON);
				else if (BBVector3.Compare(partFace.Vertices[2], pSrcFace.Vertices[1], EPSILON))
					return BBVector3.Compare(partFace.Vertices[1], pSrcFace.Vertices[2], EPSILON);
			}
			else if (BBVector3.Compare(partFace.Vertices[1], pSrcFace.Vertices[0], EPSILON))
			{
				if (BBVector3.Compare(partFace.Vertices[2], pSrcFace.Vertices[1], EPSILON))
					return BBVector3.Compare(partFace.Vertices[0], pSrcFace.Vertices[2], EPSILON);
				else if (BBVector3.Compare(partFace.Vertices[0], pSrcFace.Vertices[1], EPSILON))
					return BBVector3.Compare(partFace.Vertices[2], pSrcFace.Vertices[2], EPSILON);
			}
			else if (BBVector3.Compare(partFace.Vertices[2], pSrcFace.Vertices[0], EPSILON))
			{
				if (BBVector3.Compare(partFace.Vertices[0], pSrcFace.Vertices[1], EPSILON))
					return BBVector3.Compare(partFace.Vertices[1], pSrcFace.Vertices[2], EPSILON);
				else if (BBVector3.Compare(partFace.Vertices[1], pSrcFace.Vertices[1], EPSILON))
					return BBVector3.Compare(partFace.Vertices[0], pSrcFace.Vertices[2], EPSILON);
			}

			return false;
		}

		/// <summary>
		/// Remembers, for one edge, the corner of the typing cut face that lies off that edge and
		/// that face's normal.
		/// </summary>
		private struct AdjacentCut
		{
			public BBVector3 ThirdPoint;
			public BBVector3 FaceNormal;

			public AdjacentCut(BBVector3 pThirdPoint, BBVector3 pFaceNormal)
			{
				ThirdPoint = pThirdPoint;
				FaceNormal = pFaceNormal;
			}
		}

		/// <summary>
		/// Node of the planar graph built for two coplanar triangles. It holds edges of both
		/// triangles, each tagged with its parent, plus Corner and Intersection flags, and
		/// Assigned, which is set once a traced loop has used the point. Equality allows for
		/// tolerance on each axis.
		/// </summary>
		private class TrianglePoint : IEquatable<TrianglePoint>
		{
			public BBVector3 Position;
			public HashSet<TriangleEdge> DepartingEdges;
			public HashSet<TriangleEdge> IncomingEdges;
			public PointFlag Flag;
			public bool Assigned;

			public TrianglePoint(BBVector3 pPosition, PointFlag pFlag = 0)
			{
				Position = pPosition;
				DepartingEdges = new HashSet<TriangleEdge>();
				IncomingEdges = new HashSet<TriangleEdge>();
				Flag = pFlag;
				Assigned = false;
			}

			/// <summary>
			/// Returns the first departing edge owned by pParent, or null when there is none.
			/// </summary>
			public TriangleEdge GetDepartingEdge(PartFace pParent)
			{
				foreach (var edge in DepartingEdges)
					if (ReferenceEquals(edge.ParentTriangle, pParent))
						return edge;

				return null;
			}

			public TriangleEdge GetIncomingEdge(PartFace pParent)
			{
				foreach (var edge in IncomingEdges)
					if (ReferenceEquals(edge.ParentTriangle, pParent))
						return edge;

				return null;
			}

			public TrianglePoint GetNext(PartFace pParent)
			{
				var dep = GetDepartingEdge(pParent);

				if (dep == null)
					return null;

				return dep.P2;
			}

			public TrianglePoint GetNext(PartFace pParent, out TriangleEdge pDeparting)
			{
				pDeparting = GetDepartingEdge(pParent);

				if (pDeparting == null)
					return null;

				return pDeparting.P2;
			}

			public TrianglePoint GetPrevious(PartFace pParent)
			{
				var inc = GetIncomingEdge(pParent);

				if (inc == null)
					return null;

				return inc.P1;
			}

			/// <summary>
			/// Chooses among all departing edges, whatever their parent. A left turn about pNormal
			/// scores its dot product, in the range -1 to 1; straight or right turns score 2 minus
			/// the dot, from 1 to 3. The lowest score wins, so the sharpest left turn is taken
			/// first. Example: incoming +x with normal +z scores +y at 0, +x at 1 and -y at 2, so
			/// +y is chosen. Ties within 1e-7 go to the shorter edge.
			/// </summary>
			private TrianglePoint GetNextClosest(TriangleEdge pIncomingEdge, BBVector3 pNormal, out TriangleEdge pDeparting)
			{
				var cba = pIncomingEdge.Vector;
				cba.Normalize();

				double closest = Double.MaxValue;
				double closestMag = Double.MaxValue;
				TriangleEdge returnEdge = null;

				foreach (var item in this.DepartingEdges)
				{
					var oDepartVec = item.Vector;
					var oDepaerting = oDepartVec.Normalized();
					var attempt = BBVector3.Dot(cba, oDepaerting);

					if (attempt >= -1.0)
					{
						if (BBVector3.Dot(BBVector3.Cross(cba, oDepaerting), pNormal) <= 0)
							attempt = (1 + (1 - attempt));

						if (attempt < closest - 1e-7)
						{
							var attemptMag = oDepartVec.LengthSquared();
							closest = attempt;
							returnEdge = item;
							closestMag = attemptMag;
						}
						else if (Math.Abs(attempt - closest) < 1e-7)
						{
							var attemptMag = oDepartVec.LengthSquared();
							if (attemptMag <= closestMag)
							{
								closest = attempt;
								returnEdge = item;
								closestMag = attemptMag;
							}
						}
					}
				}

				pDeparting = returnEdge;

				return returnEdge.P2;
			}

			/// <summary>
			/// Same scoring as GetNextClosest, but it may follow pParentFace's departing edges
			/// forwards and the other triangle's incoming edges backwards. This traces source
			/// regions that lie outside the overlap. Returns null when no candidate exists.
			/// </summary>
			private TrianglePoint GetNextClosest_B(BBVector3 pIncomingEdge, BBVector3 pNormal, PartFace pParentFace, out BBVector3 pDeparting)
			{
				var cba = pIncomingEdge;
				cba.Normalize();

				double closest = Double.MaxValue;
				pDeparting = BBVector3.Zero;
				double closestMag = Double.MaxValue;
				TrianglePoint returnPoint = null;

				foreach (var item in this.DepartingEdges)
				{
					if (ReferenceEquals(item.ParentTriangle, pParentFace))
					{
						var oDepartVec = item.Vector;
						var oDepaerting = oDepartVec.Normalized();
						var attempt = BBVector3.Dot(cba, oDepaerting);

						if (attempt >= -1.0)
						{
							if (BBVector3.Dot(BBVector3.Cross(cba, oDepaerting), pNormal) <= 0)
								attempt = (1 + (1 - attempt));

							if (attempt < closest - 1e-7)
							{
								var attemptMag = oDepartVec.LengthSquared();
								closest = attempt;
								pDeparting = oDepartVec;
								closestMag = attemptMag;
								returnPoint = item.P2;
							}
							else if (Math.Abs(attempt - closest) < 1e-7)
							{
								var attemptMag = oDepartVec.LengthSquared();
								if (attemptMag <= closestMag)
								{
									closest = attempt;
									pDeparting = oDepartVec;
									closestMag = attemptMag;
									returnPoint = item.P2;
								}
							}
						}
					}
				}

				foreach (var item in this.IncomingEdges)
				{
					if (!ReferenceEquals(item.ParentTriangle, pParentFace))
					{
						var oDepartVec = -item.Vector;
						var oDepaerting = oDepartVec.Normalized();
						var attempt = BBVector3.Dot(cba, oDepaerting);

						if (attempt >= -1.0)
						{
							if (BBVector3.Dot(BBVector3.Cross(cba, oDepaerting), pNormal) <= 0)
								attempt = (1 + (1 - attempt));

							if (attempt < closest - 1e-7)
							{
								var attemptMag = oDepartVec.LengthSquared();
								closest = attempt;
								pDeparting = oDepartVec;
								closestMag = attemptMag;
								returnPoint = item.P1;
							}
							else if (Math.Abs(attempt - closest) < 1e-7)
							{
								var attemptMag = oDepartVec.LengthSquared();
								if (attemptMag <= closestMag)
								{
									closest = attempt;
									pDeparting = oDepartVec;
									closestMag = attemptMag;
									returnPoint = item.P1;
								}
							}
						}
					}
				}

				return returnPoint;

			}

			/// <summary>
			/// Traces a closed loop from this point by repeated sharpest left turns about the start
			/// face's normal, and marks each visited point Assigned. It returns null instead of
			/// looping when the loop would exceed seven points.
			/// </summary>
			public LinkedList<TrianglePoint> GetVertexListFromHere_A(TriangleEdge pIncomingEdge, PartFace pStartFace, PartFace pOtherFace)
			{
				var returnList = new LinkedList<TrianglePoint>();
				var returnValue = this;

				returnList.AddFirst(returnValue);
				returnValue.Assigned = true;

				var startNormal = pStartFace.Plane.Normal;
				var debug = 1;

				var start = returnValue;
				TriangleEdge dep;
				returnValue = returnValue.GetNextClosest(pIncomingEdge, startNormal, out dep);

				while (!ReferenceEquals(returnValue, start))
				{
					returnList.AddLast(returnValue);
					returnValue.Assigned = true;
					TriangleEdge next;
					returnValue = returnValue.GetNextClosest(dep, startNormal, out next);
					dep = next;

					if ((++debug) > 7)
						return null; // In infinit loop 
				}

				return returnList;
			}

			/// <summary>
			/// Like GetVertexListFromHere_A, but steps with GetNextClosest_B, and the same
			/// seven-point limit applies.
			/// </summary>
			public LinkedList<TrianglePoint> GetVertexListFromHere_B(TriangleEdge pIncomingEdge, PartFace pStartFace, PartFace pOtherFace)
			{
				var returnList = new LinkedList<TrianglePoint>();
				var returnValue = this;

				returnList.AddFirst(returnValue);
				returnValue.Assigned = true;

				var startNormal = pStartFace.Plane.Normal;

				var start = returnValue;
				BBVector3 dep;
				returnValue = returnValue.GetNextClosest_B(pIncomingEdge.Vector, startNormal, pStartFace, out dep);

				var debug = 1;

				while (!ReferenceEquals(returnValue, start))
				{
					returnList.AddLast(returnValue);
					returnValue.Assigned = true;
					returnValue = returnValue.GetNextClosest_B(dep, startNormal, pStartFace, out dep);

					if ((++debug) > 7)
						return null; // In infinit loop 
				}

				return returnList;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as TrianglePoint);
			}

			/// <summary>
			/// A constant hash keeps hashing consistent with the tolerant Equals, since points
			/// within tolerance must collide. Every point falls into one bucket, so lookups in
			/// MakePoint compare against each stored point.
			/// </summary>
			public override int GetHashCode()
			{
				return 1;
			}

			/// <summary>
			/// Equal when every axis matches under PartFace.Compare, so points a rounding error
			/// apart become one node.
			/// </summary>
			public bool Equals(TrianglePoint other)
			{
				return PartFace.Compare(Position.X, other.Position.X) && PartFace.Compare(Position.Y, other.Position.Y) && PartFace.Compare(Position.Z, other.Position.Z);
			}

			public override string ToString()
			{
				return "TrianglePoint[" + Position + "]";
			}
		}

		private class IntersectionSorter : Comparer<TrianglePoint>
		{
			private BBVector3 m_oStart;
			private BBVector3 m_oDir;

			public IntersectionSorter(BBVector3 pStart, BBVector3 pEnd)
			{
				m_oStart = pStart;
				m_oDir = pEnd - pStart;
			}

			/// <summary>
			/// Orders points by their projection on the unnormalised edge direction, scaled by
			/// 100000 and cut to an int. For an edge of length 2, points 0.5 and 1.0 along it
			/// project to 1 and 2, so the result is -100000 and x comes first. Differences below
			/// 1e-5 in the projection count as equal.
			/// </summary>
			public override int Compare(TrianglePoint x, TrianglePoint y)
			{
				return (int)Math.Min(int.MaxValue, (100000 * BBVector3.Dot(x.Position - m_oStart, m_oDir) - 100000 * BBVector3.Dot(y.Position - m_oStart, m_oDir)));
			}
		}

		/// <summary>
		/// Directed edge P1→P2 of one parent triangle. It registers itself with both endpoints when
		/// created, and it collects crossing points that SplitIntersections later turns into a
		/// chain of shorter edges.
		/// </summary>
		private class TriangleEdge : IEquatable<TriangleEdge>
		{
			public TrianglePoint P1;
			public TrianglePoint P2;

			public PartFace ParentTriangle;

			public List<TrianglePoint> Intersections;

			public BBVector3 Vector { get { return (P2.Position - P1.Position); } }

			public TriangleEdge(TrianglePoint p1, TrianglePoint p2, PartFace pParent)
			{
				ParentTriangle = pParent;
				P1 = p1;
				P2 = p2;
				p1.DepartingEdges.Add(this);
				p2.IncomingEdges.Add(this);
				Intersections = new List<TrianglePoint>();
			}

			/// <summary>
			/// Records where this edge and pEdge meet in both edges' Intersections lists and
			/// returns how many points it added. Colinear edges add each endpoint lying within the
			/// other segment. For an edge of squared length 4, an endpoint projecting at 1
			/// qualifies because 1² &lt; 4. Non-colinear edges add one crossing point, merged with
			/// any existing point through MakePoint.
			/// </summary>
			public int Intersect(TriangleEdge pEdge, Dictionary<TrianglePoint, TrianglePoint> pDict)
			{
				var numInter = 0;
				BBVector3 cab = (P2.Position - P1.Position).Normalized();
				double cmag = (P2.Position - P1.Position).LengthSquared();

				BBVector3 uda = (pEdge.P2.Position - pEdge.P1.Position).Normalized();
				double udamag = (pEdge.P2.Position - pEdge.P1.Position).LengthSquared();

				bool test = false;
				// add this edge endpoints it it TP1 lies within my distance envolope
				if (PartFace.IsColinear(cab, uda, out test) > -.5 && PartFace.IsColinear(cab, pEdge.P1.Position - P1.Position, out test) > -.5)
				{
					var cdot = BBVector3.Dot(cab, pEdge.P1.Position - P1.Position);
					if (cdot > -PartFace.EPSILON && (cdot * cdot) < cmag + PartFace.EPSILON)
					{
						pEdge.P1.Flag |= PointFlag.Intersection;
						Intersections.Add(pEdge.P1);
						pEdge.Intersections.Add(pEdge.P1);
						numInter++;
					}

					cdot = BBVector3.Dot(cab, pEdge.P2.Position - P1.Position);
					if (cdot > -PartFace.EPSILON && (cdot * cdot) < cmag + PartFace.EPSILON)
					{
						pEdge.P2.Flag |= PointFlag.Intersection;
						Intersections.Add(pEdge.P2);
						pEdge.Intersections.Add(pEdge.P2);
						numInter++;
					}


					var udot = BBVector3.Dot(uda, P1.Position - pEdge.P1.Position);
					if (udot > -PartFace.EPSILON && (udot * udot) < udamag + PartFace.EPSILON)
					{
						P1.Flag |= PointFlag.Intersection;
						Intersections.Add(P1);
						pEdge.Intersections.Add(P1);
						numInter++;
					}

					udot = BBVector3.Dot(uda, P2.Position - pEdge.P1.Position);
					if (udot > -PartFace.EPSILON && (udot * udot) < udamag + PartFace.EPSILON)
					{
						P2.Flag |= PointFlag.Intersection;
						Intersections.Add(P2);
						pEdge.Intersections.Add(P2);
						numInter++;
					}
				}
				else
				{
					BBVector3 cma;
					if (PartFace.Intersect(P1.Position, P2.Position, pEdge.P1.Position, pEdge.P2.Position, out cma))
					{
						var interPnt = PartFace.MakePoint(cma, PointFlag.Intersection, pDict);
						Intersections.Add(interPnt);
						pEdge.Intersections.Add(interPnt);
						numInter++;
					}
				}

				return numInter;
			}

			/// <summary>
			/// Sorts the crossing points from P1 towards P2, then detaches this edge from its
			/// endpoints and replaces it with the chain P1→i1→…→P2. A point identical to the
			/// current start, such as an endpoint listed as a crossing or a repeat, adds no edge.
			/// </summary>
			public void SplitIntersections()
			{
				if (Intersections.Count > 1)
					Intersections.Sort(new IntersectionSorter(P1.Position, P2.Position));

				P1.DepartingEdges.Remove(this);
				P2.IncomingEdges.Remove(this);

				var start = this.P1;

				foreach (var item in this.Intersections)
				{
					if (!ReferenceEquals(start, item))
					{
						var cab = new TriangleEdge(start, item, this.ParentTriangle);
						start.DepartingEdges.Add(cab);
						item.IncomingEdges.Add(cab);
						start = item;
					}
				}

				if (!ReferenceEquals(start, this.P2))
				{
					var cabm = new TriangleEdge(start, this.P2, this.ParentTriangle);
					start.DepartingEdges.Add(cabm);
					this.P2.IncomingEdges.Add(cabm);
				}
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as TriangleEdge);
			}

			/// <summary>
			/// Point hashes are constant, so edges in one set differ in hash only through their
			/// parent triangle.
			/// </summary>
			public override int GetHashCode()
			{
				return (int)(10 * P1.GetHashCode() + P2.GetHashCode() + 100 * ParentTriangle.GetHashCode());
			}

			public bool Equals(TriangleEdge other)
			{
				return ReferenceEquals(P1, other.P1) && ReferenceEquals(P2, other.P2) && ReferenceEquals(ParentTriangle, other.ParentTriangle);
			}
		}

		/// <summary>
		/// Interior (3) and Exterior (5) both contain the Cut bit. So a typed face also tests as
		/// Cut, and Interior|Exterior (7) tests as both types.
		/// </summary>
		[Flags]
		public enum FaceFlags
		{
			Normal = 0,
			Cut = 1,
			Interior = 3,
			Exterior = 5,

		}

		private enum EdgeID
		{
			E01 = 0, E12 = 1, E20 = 2
		}

		/// <summary>
		/// The first two digits name an edge of the face doing the test and the last two the
		/// matching edge of the other face. In CombineWithFace the second value names the pair of
		/// colinear edges instead.
		/// </summary>
		private enum AdjacencyType
		{
			adj0101 = 0, adj0112 = 1, adj0120 = 2,
			adj1201 = 3, adj1212 = 4, adj1220 = 5,
			adj2001 = 6, adj2012 = 7, adj2020 = 8,

			None = 9
		}

		/// <summary>
		/// MakePoint combines these, so a point can be both Corner and Intersection.
		/// </summary>
		private enum PointFlag
		{
			Corner = 1,
			Intersection = 2,
		}

		/// <summary>
		/// Splits this face where the cut face crosses it, marking it Cut first. The two crossed
		/// edges give the points va and vb. The cut triangle must itself cross this plane along a
		/// segment overlapping va–vb, so a plane crossing outside the cut triangle splits nothing.
		/// The corner between the crossed edges becomes one triangle, and the remaining quad
		/// becomes two, all keeping the winding and type.
		/// </summary>
		private PartFace[] Fracture(PartFace pCutFace)
		{
			BBVector3 va, vb, vc, vd;
			var oCutPlane = pCutFace.Plane;
			var coplanarFactor = 0.0;

			m_eFaceType |= FaceFlags.Cut;

			var oSrcPlane = this.Plane;

			var dot = BBVector3.Dot(oSrcPlane.Normal, oCutPlane.Normal);

			if (dot > .99999999 && Compare(oSrcPlane.Distance, oCutPlane.Distance) || dot < -.99999999 && Compare(oSrcPlane.Distance, -oCutPlane.Distance))
			{
				// if the planes are EXACTLY the same, we need to make sure that we don't have
				// small floats instead fo 0 distances.

				pCutFace.ProjectOntoPlane(oSrcPlane);

				var coOriented = dot > 0;

				var cab = IntersectCoPlanarTriangles(pCutFace, this, coOriented);

				if (cab != null)
					return cab;
			}
			else if (MeshUtility.IntersectsBetween(oCutPlane, m_oVertices[0], m_oVertices[1], out va))
			{
				if (MeshUtility.IntersectsBetween(oCutPlane, m_oVertices[1], m_oVertices[2], out vb))
				{
					if (CheckIntersects(va, vb) && pCutFace.IntersectsPlane(Plane, out vc, out vd) && AdjacentEdge(va, vb, vc, vd, ref coplanarFactor))
					{
						var cab = new PartFace[3];
						// Edges 01 and 12 are crossed, so corner 1 is cut off, and the quad v0,
						// va, vb, v2 becomes two triangles sharing va–v2.
						cab[0] = new PartFace(va, m_oVertices[1], vb, m_eFaceType);
						cab[1] = new PartFace(m_oVertices[0], va, m_oVertices[2], m_eFaceType);
						cab[2] = new PartFace(va, vb, m_oVertices[2], m_eFaceType);

						if (ValidateFaces(ref cab, this))
							return cab;
					}
				}
				else
				{
					if (MeshUtility.IntersectsBetween(oCutPlane, m_oVertices[2], m_oVertices[0], out vb) && CheckIntersects(va, vb) && pCutFace.IntersectsPlane(Plane, out vc, out vd) && AdjacentEdge(va, vb, vc, vd, ref coplanarFactor))
					{
						var cab = new PartFace[3];
						// Edges 01 and 20 are crossed, so corner 0 is cut off, and the quad va,
						// v1, v2, vb becomes two triangles sharing va–v2.
						cab[0] = new PartFace(m_oVertices[0], va, vb, m_eFaceType);
						cab[1] = new PartFace(m_oVertices[1], m_oVertices[2], va, m_eFaceType);
						cab[2] = new PartFace(va, m_oVertices[2], vb, m_eFaceType);

						if (ValidateFaces(ref cab, this))
							return cab;
					}
				}
			}
			else if (MeshUtility.IntersectsBetween(oCutPlane, m_oVertices[1], m_oVertices[2], out vb))
			{
				if (MeshUtility.IntersectsBetween(oCutPlane, m_oVertices[2], m_oVertices[0], out va) && CheckIntersects(va, vb) && pCutFace.IntersectsPlane(Plane, out vc, out vd) && AdjacentEdge(va, vb, vc, vd, ref coplanarFactor))
				{
					var cab = new PartFace[3];
					// Edges 12 and 20 are crossed, so corner 2 is cut off, and the quad v0, v1,
					// vb, va becomes two triangles sharing v0–vb.
					cab[0] = new PartFace(vb, m_oVertices[2], va, m_eFaceType);
					cab[1] = new PartFace(m_oVertices[0], m_oVertices[1], vb, m_eFaceType);
					cab[2] = new PartFace(m_oVertices[0], vb, va, m_eFaceType);

					if (ValidateFaces(ref cab, this))
						return cab;
				}
			}
			else
			{
				m_eFaceType |= FaceFlags.Cut;
			}

			return null;
		}

		/// <summary>
		/// Moves each corner of this face along the plane normal by its offset from the point
		/// Normal × (−Distance). The corners are written back into this face's own array.
		/// </summary>
		private void ProjectOntoPlane(BBPlane plane)
		{
			var avgPnt = plane.Normal * -plane.Distance;
			var vec = Vertices[0] - avgPnt;
			var dist = BBVector3.Dot(vec, plane.Normal);
			Vertices[0] -= dist * plane.Normal;

			vec = Vertices[1] - avgPnt;
			dist = BBVector3.Dot(vec, plane.Normal);
			Vertices[1] -= dist * plane.Normal;

			vec = Vertices[2] - avgPnt;
			dist = BBVector3.Dot(vec, plane.Normal);
			Vertices[2] -= dist * plane.Normal;
		}

		/// <summary>
		/// Barycentric test of whether pVec lies in triangle A, B, C, with EPSILON slack, so points
		/// on an edge or corner count as inside.
		/// </summary>
		private static bool ContainsPoint(BBVector3 pVec, BBVector3 pA, BBVector3 pB, BBVector3 pC)
		{
			BBVector3 v0 = pC - pA;
			BBVector3 v1 = pB - pA;
			BBVector3 v2 = pVec - pA;

			var dot00 = BBVector3.Dot(v0, v0);
			var dot01 = BBVector3.Dot(v0, v1);
			var dot02 = BBVector3.Dot(v0, v2);
			var dot11 = BBVector3.Dot(v1, v1);
			var dot12 = BBVector3.Dot(v1, v2);

			var invDeno = 1.0 / (dot00 * dot11 - dot01 * dot01);

			var u = (dot11 * dot02 - dot01 * dot12) * invDeno;
			var v = (dot00 * dot12 - dot01 * dot02) * invDeno;

			return u > -EPSILON && v > -EPSILON && u + v < 1.0 + EPSILON;
		}

		private bool ContainsPoint(BBVector3 pVec)
		{
			return ContainsPoint(pVec, m_oVertices[0], m_oVertices[1], m_oVertices[2]);
		}

		/// <summary>
		/// Overlays two triangles in one plane. It builds a shared graph of corners, crossings and
		/// edges, then traces the overlap loop and the leftover source loops. Each loop is
		/// triangulated, giving overlap pieces typed Interior or Exterior and leftovers typed Cut.
		/// It returns null when nothing needs splitting, after typing the source when it lies
		/// wholly inside the cut.
		/// </summary>
		private static PartFace[] IntersectCoPlanarTriangles(PartFace pCutFace, PartFace pSrcFace, bool pCoOriented)
		{
			var verts = new Dictionary<TrianglePoint, TrianglePoint>();

			var sp0 = MakePoint(pSrcFace.Vertices[0], PointFlag.Corner, verts);
			var sp1 = MakePoint(pSrcFace.Vertices[1], PointFlag.Corner, verts);
			var sp2 = MakePoint(pSrcFace.Vertices[2], PointFlag.Corner, verts);

			TrianglePoint cp0, cp1, cp2;

			if (pCoOriented)
			{
				cp0 = MakePoint(pCutFace.Vertices[0], PointFlag.Corner, verts);
				cp1 = MakePoint(pCutFace.Vertices[1], PointFlag.Corner, verts);
				cp2 = MakePoint(pCutFace.Vertices[2], PointFlag.Corner, verts);
			}
			else
			{
				// An oppositely oriented cut face has its corners reversed, so both boundaries
				// wind the same way around the source normal.
				cp0 = MakePoint(pCutFace.Vertices[2], PointFlag.Corner, verts);
				cp1 = MakePoint(pCutFace.Vertices[1], PointFlag.Corner, verts);
				cp2 = MakePoint(pCutFace.Vertices[0], PointFlag.Corner, verts);
			}

			var se01 = new TriangleEdge(sp0, sp1, pSrcFace);
			var se12 = new TriangleEdge(sp1, sp2, pSrcFace);
			var se20 = new TriangleEdge(sp2, sp0, pSrcFace);

			var ce01 = new TriangleEdge(cp0, cp1, pCutFace);
			var ce12 = new TriangleEdge(cp1, cp2, pCutFace);
			var ce20 = new TriangleEdge(cp2, cp0, pCutFace);

			// Triangles that lie on opposite sides of a shared edge line only touch, so no split
			// is made.
			if (SplitOverColinearEdge(se01, se12, se20, ce01, ce12, ce20))
				return null;

			se01.Intersect(ce01, verts);
			se01.Intersect(ce12, verts);
			se01.Intersect(ce20, verts);
			se12.Intersect(ce01, verts);
			se12.Intersect(ce12, verts);
			se12.Intersect(ce20, verts);
			se20.Intersect(ce01, verts);
			se20.Intersect(ce12, verts);
			se20.Intersect(ce20, verts);

			var numIntersections = 0;
			foreach (var item in verts)
				if ((item.Value.Flag & PointFlag.Intersection) > 0)
				{
					numIntersections++;
				}

			// Co-oriented faces with the flag false give Interior, while opposite orientation
			// gives Exterior. Setting OppositeCoplanarOrientation swaps the two.
			var oppositeCo = pCoOriented ^ OppositeCoplanarOrientation;

			var result = oppositeCo ? FaceFlags.Interior : FaceFlags.Exterior;

			var usingSrc = pSrcFace.Plane.Normal;

			if (numIntersections == 0)
			{
				// Without crossings, either the source lies inside the cut, in which case it is
				// typed and recorded without splitting, or the cut lies inside the source, in
				// which case the source is cut around it.
				if (pCutFace.ContainsPoint(sp0.Position) && pCutFace.ContainsPoint(sp1.Position) && pCutFace.ContainsPoint(sp2.Position))
				{
					pSrcFace.FaceType |= result;
					pSrcFace.m_oCoplanarCutFaces.Add(pCutFace);
					return null;
				}
				else if (pSrcFace.ContainsPoint(cp0.Position) && pSrcFace.ContainsPoint(cp1.Position) && pSrcFace.ContainsPoint(cp2.Position))
					return CutEnclosedFace(sp0, sp1, sp2, cp0, cp1, cp2, pCutFace, usingSrc, result);

				return null;
			}

			se01.SplitIntersections();
			se12.SplitIntersections();
			se20.SplitIntersections();
			ce01.SplitIntersections();
			ce12.SplitIntersections();
			ce20.SplitIntersections();

			// A single crossing where the triangles only touch at a corner gives pieces typed just
			// Cut.
			if (numIntersections == 1 && OneCornerIntersectsOneEdgeWithoutOverlap(se01, se12, se20, ce01, ce12, ce20, usingSrc, pSrcFace, pCutFace))
				result = FaceFlags.Cut;

			var start = sp0;
			var debug = 0;

			// When sp0 is itself a crossing, the walk moves along the source boundary to a point
			// that is not. If it comes back to sp0, every boundary point is a crossing, and the
			// whole source takes the result type.
			while ((start.Flag & PointFlag.Intersection) > 0)
			{
				start = start.GetNext(pSrcFace);

				if (ReferenceEquals(start, sp0))
				{
					pSrcFace.m_eFaceType = result;
					pSrcFace.m_oCoplanarCutFaces.Add(pCutFace);
					return null;
				}

				if ((++debug) > 7)
				{
					return null;
				}
			}


			// From a point that is not a crossing, the walk moves on to the first crossing, where
			// the overlap loop starts.
			while ((start.Flag & PointFlag.Intersection) == 0)
				start = start.GetNext(pSrcFace);

			var L_Ret = new List<LinkedList<TrianglePoint>>();

			L_Ret.Add(start.GetVertexListFromHere_A(start.GetIncomingEdge(pSrcFace), pSrcFace, pCutFace));

			if (L_Ret[0] == null || L_Ret[0].Count < 3)
				return null;

			// Source corners not used by the overlap loop begin leftover loops. Their pieces carry
			// no coplanar record, so FractureFaces may test them against this cut face again.
			if (!sp0.Assigned)
			{
				var adds = sp0.GetVertexListFromHere_B(sp0.GetIncomingEdge(pSrcFace), pSrcFace, pCutFace);
				if (adds != null)
					L_Ret.Add(adds);
			}
			if (!sp1.Assigned)
			{
				var adds = sp1.GetVertexListFromHere_B(sp1.GetIncomingEdge(pSrcFace), pSrcFace, pCutFace);
				if (adds != null)
					L_Ret.Add(adds);
			}
			if (!sp2.Assigned)
			{
				var adds = sp2.GetVertexListFromHere_B(sp2.GetIncomingEdge(pSrcFace), pSrcFace, pCutFace);
				if (adds != null)
					L_Ret.Add(adds);
			}

			var ret = new List<PartFace>();
			var nextList = L_Ret[0].ToList();
			var tris = Triangulate(nextList, usingSrc);

			for (int i = 0; i < tris.Count; i += 3)
			{
				var t1 = new PartFace(nextList[tris[i]].Position, nextList[tris[i + 1]].Position, nextList[tris[i + 2]].Position, result);
				if (t1.CheckVertices())
					ret.Add(t1);
			}

			if (ret.Count == 0)
				return null;

			foreach (var item in ret)
				item.m_oCoplanarCutFaces.Add(pCutFace);

			for (int i = 1; i < L_Ret.Count; i++)
			{
				var nextList2 = L_Ret[i].ToList();
				var tris2 = Triangulate(nextList2, usingSrc);

				for (int j = 0; j < tris2.Count; j += 3)
				{
					var t1x = new PartFace(nextList2[tris2[j]].Position, nextList2[tris2[j + 1]].Position, nextList2[tris2[j + 2]].Position, FaceFlags.Cut);
					if (t1x.CheckVertices())
						ret.Add(t1x);
				}
			}

			// A piece equal to the whole source means the split changed nothing, so no pieces are
			// returned. The source is still typed when all its corners lie inside the cut.
			foreach (var item in ret)
			{
				if (SameTriangle(item, pSrcFace))
				{
					// small coordinit problem -- just keep the orig face
					if (pCutFace.ContainsPoint(sp0.Position) && pCutFace.ContainsPoint(sp1.Position) && pCutFace.ContainsPoint(sp2.Position))
					{
						pSrcFace.FaceType |= result;
						pSrcFace.m_oCoplanarCutFaces.Add(pCutFace);
					}
					return null;
				}
			}

			return ret.ToArray();
		}

		/// <summary>
		/// For each crossing on a source edge, checks both turns made there: source-in to cut-out
		/// and cut-in to source-out. Both turning clockwise about pNormal means the two triangles
		/// meet at that point without overlapping.
		/// </summary>
		private static bool OneCornerIntersectsOneEdgeWithoutOverlap(TriangleEdge se1, TriangleEdge se2, TriangleEdge se3, TriangleEdge ce1, TriangleEdge ce2, TriangleEdge ce3, BBVector3 pNormal, PartFace pSrcFace, PartFace pCutFace)
		{
			foreach (var item in se1.Intersections)
			{
				var one = item.GetIncomingEdge(pSrcFace).P1.Position;
				var interPnt = item.Position;
				var two = item.GetDepartingEdge(pCutFace).P2.Position;

				var three = item.GetIncomingEdge(pCutFace).P1.Position;
				var four = item.GetDepartingEdge(pSrcFace).P2.Position;

				if (BBVector3.Dot(pNormal, BBVector3.Cross(interPnt - one, two - interPnt)) < 0.0 && BBVector3.Dot(pNormal, BBVector3.Cross(interPnt - three, four - interPnt)) < 0.0)
					return true;
			}

			foreach (var item in se2.Intersections)
			{
				var one = item.GetIncomingEdge(pSrcFace).P1.Position;
				var interPnt = item.Position;
				var two = item.GetDepartingEdge(pCutFace).P2.Position;

				var three = item.GetIncomingEdge(pCutFace).P1.Position;
				var four = item.GetDepartingEdge(pSrcFace).P2.Position;

				if (BBVector3.Dot(pNormal, BBVector3.Cross(interPnt - one, two - interPnt)) < 0.0 && BBVector3.Dot(pNormal, BBVector3.Cross(interPnt - three, four - interPnt)) < 0.0)
					return true;
			}

			foreach (var item in se3.Intersections)
			{
				var one = item.GetIncomingEdge(pSrcFace).P1.Position;
				var interPnt = item.Position;
				var two = item.GetDepartingEdge(pCutFace).P2.Position;

				var three = item.GetIncomingEdge(pCutFace).P1.Position;
				var four = item.GetDepartingEdge(pSrcFace).P2.Position;

				if (BBVector3.Dot(pNormal, BBVector3.Cross(interPnt - one, two - interPnt)) < 0.0 && BBVector3.Dot(pNormal, BBVector3.Cross(interPnt - three, four - interPnt)) < 0.0)
					return true;
			}

			return false;
		}

		/// <summary>
		/// For each source edge lying on the same line as a cut edge, tests whether the segment
		/// joining the two corners opposite those edges crosses that line. If it does, the
		/// triangles sit on opposite sides of the line, and true is returned.
		/// </summary>
		private static bool SplitOverColinearEdge(TriangleEdge se1, TriangleEdge se2, TriangleEdge se3, TriangleEdge ce1, TriangleEdge ce2, TriangleEdge ce3)
		{
			BBVector3 hack;

			if (IsColinearCoincident(se1.P1.Position, se1.P2.Position, ce1.P1.Position, ce1.P2.Position) && Intersect(se1.P1.Position, se1.P2.Position, se2.P2.Position, ce2.P2.Position, out hack, false, true))
				return true;

			if (IsColinearCoincident(se1.P1.Position, se1.P2.Position, ce2.P1.Position, ce2.P2.Position) && Intersect(se1.P1.Position, se1.P2.Position, se2.P2.Position, ce3.P2.Position, out hack, false, true))
				return true;

			if (IsColinearCoincident(se1.P1.Position, se1.P2.Position, ce3.P1.Position, ce3.P2.Position) && Intersect(se1.P1.Position, se1.P2.Position, se2.P2.Position, ce1.P2.Position, out hack, false, true))
				return true;

			if (IsColinearCoincident(se2.P1.Position, se2.P2.Position, ce1.P1.Position, ce1.P2.Position) && Intersect(se2.P1.Position, se2.P2.Position, se3.P2.Position, ce2.P2.Position, out hack, false, true))
				return true;

			if (IsColinearCoincident(se2.P1.Position, se2.P2.Position, ce2.P1.Position, ce2.P2.Position) && Intersect(se2.P1.Position, se2.P2.Position, se3.P2.Position, ce3.P2.Position, out hack, false, true))
				return true;

			if (IsColinearCoincident(se2.P1.Position, se2.P2.Position, ce3.P1.Position, ce3.P2.Position) && Intersect(se2.P1.Position, se2.P2.Position, se3.P2.Position, ce1.P2.Position, out hack, false, true))
				return true;

			if (IsColinearCoincident(se3.P1.Position, se3.P2.Position, ce1.P1.Position, ce1.P2.Position) && Intersect(se3.P1.Position, se3.P2.Position, se1.P2.Position, ce2.P2.Position, out hack, false, true))
				return true;

			if (IsColinearCoincident(se3.P1.Position, se3.P2.Position, ce2.P1.Position, ce2.P2.Position) && Intersect(se3.P1.Position, se3.P2.Position, se1.P2.Position, ce3.P2.Position, out hack, false, true))
				return true;

			if (IsColinearCoincident(se3.P1.Position, se3.P2.Position, ce3.P1.Position, ce3.P2.Position) && Intersect(se3.P1.Position, se3.P2.Position, se1.P2.Position, ce1.P2.Position, out hack, false, true))
				return true;

			return false;
		}

		/// <summary>
		/// Cuts the source triangle around a cut triangle that lies fully inside it. The polygon
		/// runs from s1 to the nearest cut corner, around the cut triangle in reverse order, back
		/// to that corner, back to s1, and then around the source corners. Triangulating it fills
		/// the ring, typed Cut, and the cut triangle itself is added with pFlags.
		/// </summary>
		private static PartFace[] CutEnclosedFace(TrianglePoint s1, TrianglePoint s2, TrianglePoint s3, TrianglePoint c1, TrianglePoint c2, TrianglePoint c3, PartFace pCutFace, BBVector3 pNormal, FaceFlags pFlags)
		{
			var CutPoints = new List<TrianglePoint>(3);
			CutPoints.Add(c1);
			CutPoints.Add(c2);
			CutPoints.Add(c3);

			var indextToStart = -1;
			var distTo = double.MaxValue;

			for (int i = 0; i < 3; i++)
			{
				var cmag = (CutPoints[i].Position - s1.Position).LengthSquared();
				if (cmag < distTo)
				{
					indextToStart = i;
					distTo = cmag;
				}
			}

			var pointsList = new List<TrianglePoint>(8);
			// core middle
			pointsList.Add(s1);
			pointsList.Add(CutPoints[indextToStart]);
			pointsList.Add(CutPoints[(indextToStart + 2) % 3]);
			pointsList.Add(CutPoints[(indextToStart + 1) % 3]);
			pointsList.Add(CutPoints[indextToStart]);

			pointsList.Add(s1);
			pointsList.Add(s2);
			pointsList.Add(s3);

			var tris = Triangulate(pointsList, pNormal);

			var adds = new List<PartFace>();
			adds.Add(new PartFace(c1.Position, c2.Position, c3.Position, pFlags));
			adds[0].m_oCoplanarCutFaces.Add(pCutFace);

			for (int i = 0; i < tris.Count; i += 3)
				adds.Add(new PartFace(pointsList[tris[i]].Position, pointsList[tris[i + 1]].Position, pointsList[tris[i + 2]].Position, FaceFlags.Cut));

			return adds.ToArray();
		}

		private static bool SamePoints(TrianglePoint t1, TrianglePoint t2, TrianglePoint t3, TrianglePoint s1, TrianglePoint s2, TrianglePoint s3)
		{
			return ReferenceEquals(t1, s1) && ReferenceEquals(t2, s2) && ReferenceEquals(t3, s3)
				|| ReferenceEquals(t1, s2) && ReferenceEquals(t2, s3) && ReferenceEquals(t3, s1)
				|| ReferenceEquals(t1, s3) && ReferenceEquals(t2, s1) && ReferenceEquals(t3, s2)
				;
		}

		/// <summary>
		/// Successor in the circular list, wrapping from the last node to the first.
		/// </summary>
		private static LinkedListNode<int> nextNode(LinkedListNode<int> node)
		{
			if (ReferenceEquals(node, node.List.Last))
				return node.List.First;

			return node.Next;
		}

		/// <summary>
		/// Predecessor in the circular list, wrapping from the first node to the last.
		/// </summary>
		private static LinkedListNode<int> prevNode(LinkedListNode<int> node)
		{
			if (ReferenceEquals(node, node.List.First))
				return node.List.Last;

			return node.Previous;
		}

		/// <summary>
		/// Ear-clipping triangulation of a polygon given in winding order, returning triples of
		/// indices into pPointsList. The points are mapped to 2D along the first edge and along the
		/// normal crossed with it. Counter-clockwise turns mark convex corners, and a convex corner
		/// is an ear when its triangle holds no reflex point except its neighbours. Example: the
		/// unit square 0,1,2,3 yields (3,0,1) and then (1,2,3).
		/// </summary>
		private static List<int> Triangulate(List<TrianglePoint> pPointsList, BBVector3 pNormal)
		{
			if (pPointsList.Count == 3)
				return new List<int>(3) { 0, 1, 2 };

			var convertedPointsList = new LinkedList<int>();
			var indexVertices = new List<BBVector3>(pPointsList.Count);

			//2D Transformed    
			var v = pPointsList[1].Position - pPointsList[0].Position; v.Normalize();

			var cross = BBVector3.Cross(pNormal, v);

			foreach (var pn in pPointsList)
			{
				var v1 = new BBVector3();

				v1.X = BBVector3.Dot(pn.Position, v);
				v1.Y = BBVector3.Dot(pn.Position, cross);

				convertedPointsList.AddLast(indexVertices.Count);
				indexVertices.Add(v1);
			}
			var indexResult = new List<int>(convertedPointsList.Count * 3);

			var convexPoints = new LinkedList<LinkedListNode<int>>();
			var reflexPoints = new LinkedList<LinkedListNode<int>>();
			var earPoints = new LinkedList<LinkedListNode<int>>();

			var node = convertedPointsList.First;
			do
			{
				var v1 = indexVertices[prevNode(node).Value];
				var v2 = indexVertices[node.Value];
				var v3 = indexVertices[nextNode(node).Value];

				if (BBVector3.Cross(v2 - v1, v3 - v2).Z > 0)
					convexPoints.AddLast(node);
				else
					reflexPoints.AddLast(node);

				node = nextNode(node);
			} while (!ReferenceEquals(node, convertedPointsList.First));

			foreach (var cvnode in convexPoints)
			{
				node = cvnode;

				var v1 = indexVertices[prevNode(node).Value];
				var v2 = indexVertices[node.Value];
				var v3 = indexVertices[nextNode(node).Value];

				var isEar = true;

				foreach (var rfnode in reflexPoints)
				{
					if (!ReferenceEquals(rfnode, prevNode(node)) && !ReferenceEquals(rfnode, nextNode(node)))
						if (ContainsPoint(indexVertices[rfnode.Value], v1, v2, v3))
						{
							isEar = false;
							break;
						}
				}

				if (isEar)
					earPoints.AddLast(cvnode);
			}

			var earNode = earPoints.First;

			while (earNode != null)
			{
				var value = earNode.Value;

				indexResult.Add(prevNode(value).Value);
				indexResult.Add(value.Value);
				indexResult.Add(nextNode(value).Value);

				// The ear's node is removed through its successor. Its two neighbours then become
				// adjacent and are reassessed below.
				value = nextNode(value);


				value.List.Remove(prevNode(value));

				// When three nodes remain, they form the last triangle and the loop ends.
				if (value.List.Count == 3)
				{
					indexResult.Add(value.List.First.Value);
					indexResult.Add(value.List.First.Next.Value);
					indexResult.Add(value.List.Last.Value);
					break;
				}


				ReAssessNode(indexVertices, convexPoints, reflexPoints, earPoints, prevNode(value));
				ReAssessNode(indexVertices, convexPoints, reflexPoints, earPoints, value);

				// The consumed ear is still the first entry and is removed only after the next ear
				// has been taken. If the ear list runs empty first, the triangles found so far are
				// returned.
				earNode = earNode.Next;
				if (earNode != null)
					earNode.List.RemoveFirst();
			}

			return indexResult;
		}

		/// <summary>
		/// Updates one node after a neighbour was clipped. A convex node is rechecked and added to
		/// or removed from the ear list. A reflex node that now turns counter-clockwise moves to
		/// the convex list and is added as an ear if no reflex point lies inside it.
		/// </summary>
		private static void ReAssessNode(List<BBVector3> convertedPointsList, LinkedList<LinkedListNode<int>> convexPoints, LinkedList<LinkedListNode<int>> reflexPoints, LinkedList<LinkedListNode<int>> earPoints, LinkedListNode<int> enode)
		{
			var v1 = convertedPointsList[prevNode(enode).Value];
			var v2 = convertedPointsList[enode.Value];
			var v3 = convertedPointsList[nextNode(enode).Value];

			if (convexPoints.Contains(enode))
			{
				var isEar = true;

				foreach (var rfnode in reflexPoints)
				{
					if (!ReferenceEquals(rfnode, prevNode(enode)) && !ReferenceEquals(rfnode, nextNode(enode)))
						if (ContainsPoint(convertedPointsList[rfnode.Value], v1, v2, v3))
						{
							isEar = false;
							break;
						}
				}

				if (earPoints.Contains(enode))
				{
					if (!isEar)
						earPoints.Remove(enode);
				}
				else
				{
					if (isEar)
						earPoints.AddLast(enode);
				}
			}
			else if (reflexPoints.Contains(enode))
			{
				var cross = BBVector3.Cross(v2 - v1, v3 - v2);
				if (cross.Z > 0)
				{
					reflexPoints.Remove(enode);
					convexPoints.AddLast(enode);

					var isEar = true;

					foreach (var rfnode in reflexPoints)
					{
						if (!ReferenceEquals(rfnode, prevNode(enode)) && !ReferenceEquals(rfnode, nextNode(enode)))
							if (ContainsPoint(convertedPointsList[rfnode.Value], v1, v2, v3))
							{
								isEar = false;
								break;
							}
					}

					if (isEar)
						earPoints.AddLast(enode);
				}
			}
		}

		/// <summary>
		/// Returns the stored point equal within tolerance to pVec and adds pFlag to its flags, or
		/// stores a new one. For example, a corner found again as a crossing becomes
		/// Corner|Intersection.
		/// </summary>
		private static TrianglePoint MakePoint(BBVector3 pVec, PointFlag pFlag, Dictionary<TrianglePoint, TrianglePoint> pDict)
		{
			var cab = new TrianglePoint(pVec, pFlag);

			if (pDict.ContainsKey(cab))
			{
				pDict[cab].Flag |= pFlag;
				return pDict[cab];
			}
			else
			{
				pDict.Add(cab, cab);
				return cab;
			}
		}

		/// <summary>
		/// Finds the closest points of the lines p1→p2 and p3→p4, at mua and mub along each. It
		/// rejects short segments (squared length below 1e-7), near-parallel lines (denominator
		/// below 1e-6) and, when bounded, parameters outside [−1e-6, 1+1e-6]. Near-end values are
		/// clamped to [0,1]. Succeeds when the two points are within squared distance EPSILON,
		/// which is 1e-3 apart when EPSILON is 1e-6.
		/// </summary>
		private static bool Intersect(BBVector3 p1, BBVector3 p2, BBVector3 p3, BBVector3 p4, out BBVector3 pResult, bool pCheckABounded = true, bool pCHeckBBounded = true)
		{
			pResult = BBVector3.Zero;

			var p13 = p1 - p3;
			var p43 = p4 - p3;

			if (p43.LengthSquared() < 0.0000001)
				return false;

			BBVector3 p21 = p2 - p1;

			if (p21.LengthSquared() < 0.0000001)
				return false;

			var d1343 = p13.X * p43.X + p13.Y * p43.Y + p13.Z * p43.Z;
			var d4321 = p43.X * p21.X + p43.Y * p21.Y + p43.Z * p21.Z;
			var d1321 = p13.X * p21.X + p13.Y * p21.Y + p13.Z * p21.Z;
			var d4343 = p43.X * p43.X + p43.Y * p43.Y + p43.Z * p43.Z;
			var d2121 = p21.X * p21.X + p21.Y * p21.Y + p21.Z * p21.Z;

			double b = 0.000001;

			double denom = d2121 * d4343 - d4321 * d4321;

			if (Math.Abs(denom) < b)
				return false;

			double numer = d1343 * d4321 - d1321 * d4343;

			double mua = numer / denom;
			double mub = (d1343 + d4321 * (mua)) / d4343;

#region CheckGuts
			if (pCheckABounded)
			{
				if (mua < -b || mua > 1 + b)
				{
					return false;
				}
				else if (mua < b || mua > 1 - b)
				{
					mua = Math.Max(0.0, Math.Min(mua, 1.0));
				}
			}

			if (pCHeckBBounded)
			{
				if (mub < -b || mub > 1 + b)
				{

					return false;
				}
				else if (mub < b || mub > 1 - b)
				{
					mub = Math.Max(0.0, Math.Min(mub, 1.0));
				}
			}
#endregion CheckGuts

			pResult = p1 + p21 * mua;
			BBVector3 hack = p3 + p43 * mub;

			return (pResult - hack).LengthSquared() < EPSILON;

		}

		/// <summary>
		/// Gives the segment where pCutPlane crosses this face, taking its ends from two crossed
		/// edges. It succeeds only when the ends differ and both are finite.
		/// </summary>
		private bool IntersectsPlane(BBPlane pCutPlane, out BBVector3 cm0, out BBVector3 cm1)
		{
			if (MeshUtility.IntersectsBetween(pCutPlane, this.m_oVertices[0], this.m_oVertices[1], out cm0))
			{
				if (MeshUtility.IntersectsBetween(pCutPlane, this.m_oVertices[1], this.m_oVertices[2], out cm1))
					return CheckIntersects(cm0, cm1) && CheckVertice(cm0) && CheckVertice(cm1);

				MeshUtility.IntersectsBetween(pCutPlane, this.m_oVertices[2], this.m_oVertices[0], out cm1);
				return CheckIntersects(cm0, cm1) && CheckVertice(cm0) && CheckVertice(cm1);
			}

			if (MeshUtility.IntersectsBetween(pCutPlane, this.m_oVertices[1], this.m_oVertices[2], out cm1))
			{
				MeshUtility.IntersectsBetween(pCutPlane, this.m_oVertices[2], this.m_oVertices[0], out cm0);
				return CheckIntersects(cm0, cm1) && CheckVertice(cm0) && CheckVertice(cm1);
			}

			return false;
		}



		/// <summary>
		/// True when the two points differ under BBVector3.Compare, so a crossing that collapses to
		/// one point does not count.
		/// </summary>
		private bool CheckIntersects(BBVector3 cx0, BBVector3 cx1)
		{
			return !BBVector3.Compare(cx0, cx1);
		}

		internal BBBoundingBox BoundingBox
		{
			get
			{
				return m_oBBox;
			}
		}

		internal BBBoundingBox BigBoundingBox
		{
			get
			{
				return m_oBigBBox;
			}
		}

		/// <summary>
		/// A new plane built from the current corners on each read, so it follows any vertex
		/// change. Loops read it once into a local.
		/// </summary>
		internal BBPlane Plane
		{
			get
			{
				return new BBPlane(m_oVertices[0], m_oVertices[1], m_oVertices[2]);
			}
		}

		#region Other Helpers
		internal FaceFlags FaceType
		{
			get { return m_eFaceType; }
			set
			{
				m_eFaceType = value;
			}
		}

		/// <summary>
		/// Swapping corners 0 and 2 reverses the winding and leaves both boxes valid.
		/// </summary>
		private void Reverse()
		{
			var wasd = m_oVertices[0];
			m_oVertices[0] = m_oVertices[2];
			m_oVertices[2] = wasd;
		}

		/// <summary>
		/// Links the two faces both ways. Each side updates the other's best-neighbour score only
		/// when it is itself typed and the score beats the stored one.
		/// </summary>
		private void AddAdjacent(PartFace pAdjFace, double pAdjFactor)
		{
			if (m_oAdjacent == null)
				m_oAdjacent = new HashSet<PartFace>();

			if (!m_oAdjacent.Contains(pAdjFace))
				m_oAdjacent.Add(pAdjFace);

			if (pAdjFace.m_oAdjacent == null)
				pAdjFace.m_oAdjacent = new HashSet<PartFace>();

			if (!pAdjFace.m_oAdjacent.Contains(this))
				pAdjFace.m_oAdjacent.Add(this);

			if (HasFlag(pAdjFace.m_eFaceType, FaceFlags.Exterior) || HasFlag(pAdjFace.m_eFaceType, FaceFlags.Interior))
			{
				if (m_fBestAdjFactor < pAdjFactor)
				{
					m_eBestAdjFaceType = pAdjFace.m_eFaceType;
					m_fBestAdjFactor = pAdjFactor;
				}
			}

			if (HasFlag(m_eFaceType, FaceFlags.Exterior) || HasFlag(m_eFaceType, FaceFlags.Interior))
			{
				if (pAdjFace.m_fBestAdjFactor < pAdjFactor)
				{
					pAdjFace.m_eBestAdjFaceType = m_eFaceType;
					pAdjFace.m_fBestAdjFactor = pAdjFactor;
				}
			}
		}

		/// <summary>
		/// A pair that is already linked returns true with type None and score -1, so
		/// ApplyAdjacency only links it again. Otherwise the padded boxes must overlap, and the
		/// nine pairings of this face's edges with pAdjFace's edges are tried in turn; the first
		/// overlapping pair sets the type.
		/// </summary>
		private bool IsAdjacent(PartFace pAdjFace, out double pAdjacencyfactor, out AdjacencyType pAdjType)
		{
			pAdjType = AdjacencyType.None;
			pAdjacencyfactor = -1;

			if (m_oAdjacent != null && m_oAdjacent.Contains(pAdjFace))
				return true;

			if (m_oBigBBox.Minimum.X > pAdjFace.m_oBigBBox.Maximum.X ||
				m_oBigBBox.Minimum.Y > pAdjFace.m_oBigBBox.Maximum.Y ||
				m_oBigBBox.Minimum.Z > pAdjFace.m_oBigBBox.Maximum.Z ||
				m_oBigBBox.Maximum.X < pAdjFace.m_oBigBBox.Minimum.X ||
				m_oBigBBox.Maximum.Y < pAdjFace.m_oBigBBox.Minimum.Y ||
				m_oBigBBox.Maximum.Z < pAdjFace.m_oBigBBox.Minimum.Z)
				return false;

			if (AdjacentEdge(pAdjFace.m_oVertices[0], pAdjFace.m_oVertices[1], m_oVertices[0], m_oVertices[1], ref pAdjacencyfactor))
			{
				pAdjType = AdjacencyType.adj0101;
				return true;
			}

			if (AdjacentEdge(pAdjFace.m_oVertices[0], pAdjFace.m_oVertices[1], m_oVertices[1], m_oVertices[2], ref pAdjacencyfactor))
			{
				pAdjType = AdjacencyType.adj1201;
				return true;
			}

			if (AdjacentEdge(pAdjFace.m_oVertices[0], pAdjFace.m_oVertices[1], m_oVertices[2], m_oVertices[0], ref pAdjacencyfactor))
			{
				pAdjType = AdjacencyType.adj2001;
				return true;
			}

			if (AdjacentEdge(pAdjFace.m_oVertices[1], pAdjFace.m_oVertices[2], m_oVertices[0], m_oVertices[1], ref pAdjacencyfactor))
			{
				pAdjType = AdjacencyType.adj0112;
				return true;
			}

			if (AdjacentEdge(pAdjFace.m_oVertices[1], pAdjFace.m_oVertices[2], m_oVertices[1], m_oVertices[2], ref pAdjacencyfactor))
			{
				pAdjType = AdjacencyType.adj1212;
				return true;
			}

			if (AdjacentEdge(pAdjFace.m_oVertices[1], pAdjFace.m_oVertices[2], m_oVertices[2], m_oVertices[0], ref pAdjacencyfactor))
			{
				pAdjType = AdjacencyType.adj2012;
				return true;
			}

			if (AdjacentEdge(pAdjFace.m_oVertices[2], pAdjFace.m_oVertices[0], m_oVertices[0], m_oVertices[1], ref pAdjacencyfactor))
			{
				pAdjType = AdjacencyType.adj0120;
				return true;
			}

			if (AdjacentEdge(pAdjFace.m_oVertices[2], pAdjFace.m_oVertices[0], m_oVertices[1], m_oVertices[2], ref pAdjacencyfactor))
			{
				pAdjType = AdjacencyType.adj1220;
				return true;
			}

			if (AdjacentEdge(pAdjFace.m_oVertices[2], pAdjFace.m_oVertices[0], m_oVertices[2], m_oVertices[0], ref pAdjacencyfactor))
			{
				pAdjType = AdjacencyType.adj2020;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Floods this face's type to its neighbours when it is typed. Exterior is checked first.
		/// </summary>
		private void ApplyAdjacentFaceType()
		{
			if (m_oAdjacent != null)
				if (HasFlag(m_eFaceType, FaceFlags.Exterior))
				{
					foreach (var item in m_oAdjacent)
						item.ApplyAdjacentFaceType(FaceFlags.Exterior);
				}
				else if (HasFlag(m_eFaceType, FaceFlags.Interior))
				{
					foreach (var item in m_oAdjacent)
						item.ApplyAdjacentFaceType(FaceFlags.Interior);
				}
		}

		/// <summary>
		/// A face whose best typed neighbour has another type refuses the flood. An untyped face
		/// takes the type and passes it on; it is typed before recursing, so each face is changed
		/// at most once and the recursion ends.
		/// </summary>
		private void ApplyAdjacentFaceType(FaceFlags pFaceFlags)
		{
			if (HasFlag(m_eBestAdjFaceType, FaceFlags.Exterior) || HasFlag(m_eBestAdjFaceType, FaceFlags.Interior))
				if (pFaceFlags != m_eBestAdjFaceType)
					return;

			if (m_oAdjacent != null)
				if (!HasFlag(m_eFaceType, FaceFlags.Exterior) && !HasFlag(m_eFaceType, FaceFlags.Interior))
				{
					m_eFaceType = pFaceFlags;
					foreach (var item in m_oAdjacent)
						item.ApplyAdjacentFaceType(pFaceFlags);
				}
		}

		/// <summary>
		/// Rejects non-finite corners. Any coordinate nonzero but smaller than EPSILON is snapped
		/// to 0 and written back, for example (3e-7, 2, 5) becomes (0, 2, 5) when EPSILON is 1e-6.
		/// It then rejects edges shorter than LARGE_EPSILON and nearly colinear corners, where
		/// |cos| at corner 0 is above .99999999.
		/// </summary>
		private bool CheckVertices()
		{
			for (int i = 0; i < m_oVertices.Length; i++)
			{
				BBVector3 cmv = m_oVertices[i];

				if (double.IsNaN(cmv.X) || double.IsNaN(cmv.Y) || double.IsNaN(cmv.Z) ||
					double.IsInfinity(cmv.X) || double.IsInfinity(cmv.Y) || double.IsInfinity(cmv.Z))
				{
					return false;
				}

				// validate my verts
				if ((cmv.X != 0 && Math.Abs(cmv.X) < PartFace.EPSILON) ||
					(cmv.Y != 0 && Math.Abs(cmv.Y) < PartFace.EPSILON) ||
					(cmv.Z != 0 && Math.Abs(cmv.Z) < PartFace.EPSILON))
				{
					if (Math.Abs(cmv.X) < PartFace.EPSILON)
						cmv.X = 0;

					if (Math.Abs(cmv.Y) < PartFace.EPSILON)
						cmv.Y = 0;

					if (Math.Abs(cmv.Z) < PartFace.EPSILON)
						cmv.Z = 0;

					m_oVertices[i] = cmv;
				}
			}

			if (BBVector3.Distance(m_oVertices[0], m_oVertices[1]) < PartFace.LARGE_EPSILON ||
				BBVector3.Distance(m_oVertices[1], m_oVertices[2]) < PartFace.LARGE_EPSILON ||
				BBVector3.Distance(m_oVertices[2], m_oVertices[0]) < PartFace.LARGE_EPSILON ||
				Math.Abs(BBVector3.Dot((m_oVertices[2] - m_oVertices[0]).Normalized(), (m_oVertices[1] - m_oVertices[0]).Normalized())) > .99999999)
				return false;

			return true;
		}

		/// <summary>
		/// True only when all three coordinates are finite.
		/// </summary>
		private bool CheckVertice(BBVector3 pV)
		{
			if (double.IsNaN(pV.X) || double.IsNaN(pV.Y) || double.IsNaN(pV.Z) ||
				double.IsInfinity(pV.X) || double.IsInfinity(pV.Y) || double.IsInfinity(pV.Z))
			{
				return false;
			}

			return true;
		}
		#endregion

		#region Flags Helpers
		/// <summary>
		/// True when every bit of pFlag is set. For example, HasFlag(Exterior, Interior) is 5 &amp;
		/// 3 = 1, so it is false, while HasFlag(Interior, Cut) is true.
		/// </summary>
		static bool HasFlag(FaceFlags pInstance, FaceFlags pFlag)
		{
			return ((pInstance & pFlag) == pFlag);
		}
		#endregion

		private void Debug(string pName, int pIndex)
		{
		}
	}
}
