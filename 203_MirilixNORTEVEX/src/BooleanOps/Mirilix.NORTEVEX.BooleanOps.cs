/*
 * Splits, labels and re-emits the triangles of two meshes for a boolean operation. MakeFaces turns
 * index buffers into PartFace triangles. CheckBounds scales the static tolerances and box padding
 * to the larger mesh. FractureFaces splits the faces of one list along each face of another.
 * MarkEdgesInterior labels faces that meet at an edge as Interior or Exterior, then floods those
 * labels through an adjacency graph and merges coplanar neighbours along the way. Merge and
 * MakeVertices pick faces out by label, and since every tolerance is a static field shared by all
 * faces, values set by CheckBounds apply to each later step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public class PartFace
    {
        /// <summary>
        /// Bit flags on a face. Bit 0 is the Cut bit, and both labels include it: Interior is 3 and
        /// Exterior is 5. A mask test such as (flags &amp; Interior) == Interior therefore needs
        /// bits 0 and 1 together. A face holding only Cut (1) counts as neither label, and Normal
        /// (0) is a face nothing has touched.
        /// </summary>
        [Flags]
        public enum FaceFlags
        {
            Normal = 0,
            Cut = 0x01,
            Interior = 0x01 | 0x02,
			Exterior = 0x01 | 0x04
        }

        /// <summary>
        /// Flags on a TrianglePoint in FractureAdaptiveWedge: Corner marks a triangle corner,
        /// Intersection a point where the two outlines touch. MakeTrianglePoint and Intersect OR
        /// flags into an existing node, so a corner lying on the other triangle's outline ends up
        /// with both bits (3).
        /// </summary>
        private enum PointFlag
        {
            Corner = 1,
            Intersection = 2
        }

        /// <summary>
        /// Names an edge by its two corner indices, E01 being corner 0 to corner 1. It keys
        /// m_oCutAdjacent, and CalculateEdgeInteriorForEdge maps it to the opposite corner: E01 to
        /// 2, E12 to 0, E20 to 1.
        /// </summary>
        private enum EdgeID
        {
            E01, E12, E20,
        }

        /// <summary>
        /// Edge pairing found by CheckAdjacency. In adjXXYY, XX is the edge of the face
        /// CheckAdjacency runs on and YY the edge of the other face, so adj1201 means edge 1–2 here
        /// lies along edge 0–1 there. CheckAdjacencyOptimization returns the same form for a
        /// second, collinear pair of edges, which OptimizeAdjacency reads. None means no pairing;
        /// it is also the type reported for faces that are already linked.
        /// </summary>
        private enum AdjacencyType
        {
            adj0101, adj0112, adj0120, adj1201, adj1212, adj1220, adj2001, adj2012, adj2020, None,
        }

        /// <summary>
        /// Records, for one edge of a face, the neighbour that first colored it: that neighbour's
        /// corner off the shared edge, and its plane normal. CalculateEdgeInteriorForEdge compares
        /// a later neighbour on the same edge against these two values.
        /// </summary>
        private struct AdjacentCut
        {
            public BBVector3 ThirdPoint;

            public BBVector3 FaceNormal;

            public AdjacentCut(BBVector3 pThirdPoint, BBVector3 pFaceNormal)
            {
                this.ThirdPoint = pThirdPoint;
                this.FaceNormal = pFaceNormal;
            }
        }

        /// <summary>
        /// Padding added on every side of each face's tight box to form its relaxed box. Faces that
        /// only touch, or sit apart by less than the padding, still pass the box test in
        /// CheckAdjacency. CheckBounds sets the padding to one hundredth of the larger mesh
        /// diagonal on all three axes, and VolumeTranslateScalar holds that same number. Each face
        /// keeps whatever padding was in force when its box was last built.
        /// </summary>
        static BBVector3 VolumeTranslateEpsilon = new BBVector3(0.01f, 0.01f, 0.01f);
        static Double VolumeTranslateScalar = 0.01;

        /// <summary>
        /// Length tolerances shared by all faces. s_dMinDistanceSmall is the shortest edge
        /// CheckForDegenerates keeps. s_dMinDistance is the tolerance for ApproxEquals, vertex
        /// comparisons, PointInTriangle, LinesIntersect and coordinate snapping. CheckBounds resets
        /// them to 1e-5 and 1e-6 of the larger mesh diagonal; a diagonal of 200 gives 0.002 and
        /// 0.0002.
        /// </summary>
        private static double s_dMinDistanceSmall = 1.0E-5;
        private static double s_dMinDistance = 1.0E-6;
        /// <summary>
        /// Selects the label given to coplanar overlaps in FractureAdaptiveWedge, which uses
        /// bSameOrientation XOR this flag. With false, a same-facing cut face yields Interior and
        /// an opposite-facing one Exterior; true swaps them.
        /// </summary>
        public static bool OppositeCoplanarOrientation = false;
		
		public static int Counter = 0;
		public static int MarkerSrc = -1;
		public static int MarkerCut = -1;
		
        
        #region Constructors

        /// <summary>
        /// The three corners in winding order. The first constructor stores the caller's array
        /// itself. OptimizeAdjacency, DuplicateByPlane, ReverseOrientation and CheckForDegenerates
        /// all write into it in place. Only the constructors and OptimizeAdjacency rebuild the
        /// bounding boxes from it.
        /// </summary>
        BBVector3[] m_p3Verts;
        /// <summary>
        /// The vertices of the triangle
        /// </summary>
        public BBVector3[] Vertices
        {
            get { return m_p3Verts; }
        }

        /// <summary>
        /// Average of the three corners; (0,0,0), (3,0,0) and (0,3,0) give (1,1,0).
        /// </summary>
        public BBVector3 Center
        {
            get { return (m_p3Verts[0] + m_p3Verts[1] + m_p3Verts[2]) / 3.0; }
        }

        /// <summary>
        /// The adjacent faces of the triangle.
        /// </summary>
        public HashSet<PartFace> m_oAdjacent;

        /// <summary>
        /// Per-edge record of the neighbour that first colored this face through that edge.
        /// CalculateEdgeInteriorForEdge adds the entry in the same step that colors the face. Later
        /// calls on the now colored face only read it.
        /// </summary>
        Dictionary<EdgeID, AdjacentCut> m_oCutAdjacent = new Dictionary<EdgeID, AdjacentCut>();

        /// <summary>
        /// Label voted by the best-scoring colored neighbour, and that neighbour's score.
        /// AddEdgeEntry and OptimizeAdjacency replace both only with a higher score, and the start
        /// value -1 means no vote yet. ForwardCommit refuses a flooded color that differs from an
        /// Interior or Exterior vote held here.
        /// </summary>
        private FaceFlags m_eTreeFlags;

        private double m_dTreeTightness;

        public FaceFlags m_eFaceType;

        /// <summary>
        /// Tight box of the corners; FractureFaces tests each cutter's plane against it.
        /// </summary>
        private BBBoundingBox m_p3BoundingBox;

        /// <summary>
        /// Tight box grown by VolumeTranslateEpsilon; CheckAdjacency's overlap test reads this box.
        /// </summary>
        private BBBoundingBox m_p3RelaxedBounds;

        /// <summary>
        /// Holds the face's index in the source list, written by MarkEdgesInterior.
        /// </summary>
        private int m_nCache;

        /// <summary>
        /// Cut faces this face has already been resolved against; FractureFaces skips the face for
        /// any cutter listed here. FractureAdaptiveWedge adds the cutter to overlap fragments and
        /// to faces it labels whole, so the same cutter does not split those again.
        /// </summary>
        private HashSet<PartFace> m_hsAlreadyCut;

        /// <summary>
        /// Builds an unlabeled face on the given corners. A tree score of -1 means no neighbour
        /// vote yet. The relaxed box is the tight box grown on every side by the current
        /// VolumeTranslateEpsilon.
        /// </summary>
        public PartFace(BBVector3[] pVeritices)
        {
            m_p3Verts = pVeritices;

            m_eFaceType = FaceFlags.Normal;

            m_eTreeFlags = FaceFlags.Normal;

            m_dTreeTightness = -1;

            m_p3BoundingBox = BBBoundingBox.FromPoints(m_p3Verts);

            m_p3RelaxedBounds = m_p3BoundingBox;

            m_p3RelaxedBounds.Maximum += VolumeTranslateEpsilon;

            m_p3RelaxedBounds.Minimum -= VolumeTranslateEpsilon;

            m_hsAlreadyCut = new HashSet<PartFace>();
        }

        /// <summary>
        /// Builds a labeled face from three corners in a new array. Fragments are made this way and
        /// receive their label at creation.
        /// </summary>
        public PartFace(BBVector3 v0, BBVector3 v1, BBVector3 v2, FaceFlags pFaceFlags)
        {
            m_p3Verts = new BBVector3[] { v0, v1, v2 };

            m_eFaceType = pFaceFlags;

            m_eTreeFlags = FaceFlags.Normal;

            m_dTreeTightness = -1;

            m_p3BoundingBox = BBBoundingBox.FromPoints(m_p3Verts);

            m_p3RelaxedBounds = m_p3BoundingBox;

            m_p3RelaxedBounds.Maximum += VolumeTranslateEpsilon;

            m_p3RelaxedBounds.Minimum -= VolumeTranslateEpsilon;

            m_hsAlreadyCut = new HashSet<PartFace>();
        }

        #endregion

        #region Static Functions

        /// <summary>
        /// Sets the shared tolerances from the larger of the two meshes' box diagonals, then
        /// reports whether the boxes overlap. A source box from (0,0,0) to (3,4,0) has diagonal 5;
        /// with a smaller cut box the tolerances become 5e-5 and 5e-6 and the padding 0.05 per
        /// axis. The result is true only when BBBoundingBox.Contains(cut box, source box) reports
        /// Intersects or Contains; any other result gives false.
        /// </summary>
        public static bool CheckBounds(BBVector3[] pSrcVerts, BBVector3[] pCutVerts)
        {
            BBBoundingBox p3SrcBB = BBBoundingBox.FromPoints(pSrcVerts);
            BBBoundingBox p3CutBB = BBBoundingBox.FromPoints(pCutVerts);

            double dDistSrc = BBVector3.Distance(p3SrcBB.Minimum, p3SrcBB.Maximum);
            double dDistCut = BBVector3.Distance(p3CutBB.Minimum, p3CutBB.Maximum);

            double dSizeOfEverythin = Math.Max(dDistSrc, dDistCut);

            s_dMinDistanceSmall = dSizeOfEverythin / 1E5;
            s_dMinDistance = dSizeOfEverythin / 1E6;

            VolumeTranslateScalar = dSizeOfEverythin / 100;
            VolumeTranslateEpsilon = new BBVector3(VolumeTranslateScalar, VolumeTranslateScalar, VolumeTranslateScalar);

            switch (BBBoundingBox.Contains(p3CutBB, p3SrcBB))
            {
                case ContainmentType.Intersects:
                case ContainmentType.Contains:
                    return true;
                default:
                    return false;
            }
        }
		
		/// <summary>
		/// Builds one face per group of three indices, each face with its own corner array, so an
		/// in-place edit of one face never moves another face's vertex. An index count that is not
		/// a multiple of three makes the last group read past the array and throw.
		/// </summary>
		public static List<PartFace> MakeFaces(BBVector3[] pSrcVerts, int[] pSrcIndexs)
		{
			List<PartFace> p3SrcFaces = new List<PartFace>(pSrcIndexs.Length / 3);

            for (int i = 0; i < pSrcIndexs.Length; i += 3)
            {
                p3SrcFaces.Add( new PartFace(new BBVector3[] { pSrcVerts[pSrcIndexs[i]], pSrcVerts[pSrcIndexs[i + 1]], pSrcVerts[pSrcIndexs[i + 2]] }) );
			}
			
			return p3SrcFaces;
		}

        /// <summary>
        /// Writes the faces of one class back out as an unindexed triangle list. With pInterior
        /// true it keeps faces whose flags hold both Interior bits; with false it keeps every other
        /// face, whether Exterior, Cut-only or Normal. Each kept face adds three new vertices and
        /// the next three indices, so two kept faces give six vertices and indices 0 to 5. Both ref
        /// arrays are replaced, not appended to.
        /// </summary>
        public static void MakeVertices(List<PartFace> pFaces, bool pInterior, ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs)
        {
            List<int> wletIndexs = new List<int>(pFaces.Count * 3);
            List<BBVector3> wletVerts = new List<BBVector3>(pFaces.Count * 3);

            int nCount = 0;
            foreach (PartFace p3Face in pFaces)
            {
                if ( (pInterior && (p3Face.m_eFaceType & FaceFlags.Interior) == FaceFlags.Interior) || !pInterior && (p3Face.m_eFaceType & FaceFlags.Interior) != FaceFlags.Interior )
                {
                    wletIndexs.Add(nCount);
                    wletVerts.Add(p3Face.m_p3Verts[0]);
                    ++nCount;

                    wletIndexs.Add(nCount);
                    wletVerts.Add(p3Face.m_p3Verts[1]);
                    ++nCount;

                    wletIndexs.Add(nCount);
                    wletVerts.Add(p3Face.m_p3Verts[2]);
                    ++nCount;
                }
            }

            pSrcVerts = wletVerts.ToArray();
            pSrcIndexs = wletIndexs.ToArray();
        }
		
		/// <summary>
		/// Appends the faces of one class to pDestFaces, selected the same way as in MakeVertices,
		/// and can swap labels and reverse winding. Faces move by reference, so these changes also
		/// show in pSrcFaces. With pInvertInterior the Interior test runs first, so a face holding
		/// both label bits becomes Exterior; faces with neither label keep theirs.
		/// </summary>
		public static void Merge(List<PartFace> pSrcFaces, bool pInterior, bool pInvertInterior, bool pReverse, List<PartFace> pDestFaces )
		{
			foreach (PartFace p3Face3 in pSrcFaces)
            {
                if ((pInterior && (p3Face3.m_eFaceType & FaceFlags.Interior) == FaceFlags.Interior) || !pInterior && (p3Face3.m_eFaceType & FaceFlags.Interior) != FaceFlags.Interior)
                {
                    if (pInvertInterior)
                    {
                        if ((p3Face3.m_eFaceType & FaceFlags.Interior) == FaceFlags.Interior)
                        {
                            p3Face3.m_eFaceType = FaceFlags.Exterior;
                        }
                        else if ((p3Face3.m_eFaceType & FaceFlags.Exterior) == FaceFlags.Exterior)
                        {
                            p3Face3.m_eFaceType = FaceFlags.Interior;
                        }
                    }
					
					if (pReverse)
					{
						p3Face3.ReverseOrientation();
					}
                    pDestFaces.Add(p3Face3);
                }
            }
		}

        /// <summary>
        /// Labels faces where the two meshes meet, then floods those labels over each mesh. Every
        /// cut face is paired with every source face, so there are cut count times source count
        /// calls. When a pair shares part of an edge, each uncolored face is colored by the side of
        /// the other face's plane on which its own third corner lies. Each list then gets its own
        /// pass in ApplyAdjacency, which can merge faces and so shrink the list.
        /// </summary>
        public static void MarkEdgesInterior(List<PartFace> pCutFaces, List<PartFace> pSrcFaces)
        {
            int nCache;

            foreach (PartFace p3CutFace in pCutFaces)
            {
                nCache = 0;
                foreach (PartFace p3SrcFace in pSrcFaces)
                {                    
                    PartFace.CalculateEdgeInteriorForBoth(p3CutFace, p3SrcFace);					
                    // Stores the source face's position in pSrcFaces. The counter restarts with
                    // each cut face, so the stored value ends the same after every pass.
                    p3SrcFace.m_nCache = nCache++;
                }
            }

            ApplyAdjacency(pSrcFaces);
            ApplyAdjacency(pCutFaces);
        }

        /// <summary>
        /// When false, adjacent faces are only linked, never merged.
        /// </summary>
        private static bool s_bOptimizeAdjacency = true;
        /// <summary>
        /// Builds the adjacency graph of one mesh and floods labels through it. Each unordered pair
        /// is tested once, since j starts after i. An adjacent pair is merged when
        /// CheckAdjacencyOptimization allows it and s_bOptimizeAdjacency is on; otherwise
        /// AddEdgeEntry links it both ways. The list is edited in place, and merged faces are
        /// removed. Commit pushes labels only after the whole graph exists.
        /// </summary>
        public static void ApplyAdjacency(List<PartFace> pFaces)
        {
            double dIntersect = -1;
            AdjacencyType wletIntersectType;            
            PartFace p3LeftFace, p3RightFace;

            #region Build Adjacency Graph

            for (int i = 0; i < pFaces.Count; i++)
            {
                p3LeftFace = pFaces[i];

                for (int j = i + 1; j < pFaces.Count; j++)
                {
                    p3RightFace = pFaces[j];

                    // Faces that are already linked also return true, with type None and score -1.
                    // CheckAdjacencyOptimization returns None for them, so the pair is simply
                    // linked again, which AddEdgeEntry leaves unchanged.
                    if ( (p3LeftFace != p3RightFace) && p3LeftFace.CheckAdjacency(p3RightFace, out dIntersect, out wletIntersectType) )
                    {                        
                        AdjacencyType wletOptimized = CheckAdjacencyOptimization(p3LeftFace, p3RightFace, wletIntersectType);
                        if (s_bOptimizeAdjacency && wletOptimized != AdjacencyType.None)
                        {
							// The left face grows to cover the right one and takes over its links,
							// so the right face leaves the list. Decrementing j keeps the loop
							// from skipping the face that RemoveAt shifts into slot j.
							p3LeftFace.OptimizeAdjacency(p3RightFace, wletIntersectType, wletOptimized);
							
                            pFaces.RemoveAt(j--);
							
							// If triangle in for() loop was deleted, start at beginning of this for() loop.
							if (j > i)
							{
                                // The grown left face has new corners and bounds, so faces after i
                                // that it was already tested against must be tested again. Setting
                                // j = i lets the loop's j++ resume at i+1. When the removed face
                                // was at i+1, j already equals i and the scan resumes there
                                // anyway.
                                j = i;
								continue;
							}
                        }
                        else
                        {
                            // Not mergeable: link both ways and let each colored side vote its
                            // label with this score.
                            p3LeftFace.AddEdgeEntry(p3RightFace, dIntersect);
                        }
                    }
                }                
            }

            #endregion

            #region Apply Exterior/Interior Flags

            // The flood runs after the graph is complete. ForwardCommit recursion carries each
            // label along chains of uncolored faces. Faces it colors are also visited by this loop
            // later and push the same label again.
            foreach (PartFace p3Face in pFaces)			
            {
                p3Face.Commit();				
            }
            #endregion
        }

        /// <summary>
        /// Merges pAdjFace into this face. pIntersectType names the shared edges and pResolveType
        /// the collinear pair; together they pick one corner here, which moves to pAdjFace's corner
        /// off the shared edge. Take this face as (1,0,0),(0,1,0),(0,0,0) and the neighbour as
        /// (0,1,0),(1,0,0),(2,0,0): they give adj0101 with resolve adj2012. Corner 0 moves to
        /// (2,0,0), and the result (2,0,0),(0,1,0),(0,0,0) covers both with the same winding.
        /// Links, tree vote and bounds are then updated.
        /// </summary>
        private void OptimizeAdjacency(PartFace pAdjFace, AdjacencyType pIntersectType, AdjacencyType pResolveType)
        {
			#region Join Vertecies

			// Essentially, the 2 triangles merge into one, and this merge is defined by the
			// pIntersectType which tells us where the old triangles overlap, and the pResolveType,
			// which tells us how to anchor them.
			
            switch (pIntersectType)
            {
                #region EDGE 01
                case AdjacencyType.adj0101:
                    if (pResolveType == AdjacencyType.adj2012)
                    {
                        m_p3Verts[0] = pAdjFace.Vertices[2];
                    }
                    else
                    {
                        m_p3Verts[1] = pAdjFace.Vertices[2];
                    }
                    break;

                case AdjacencyType.adj0112:                    
                    if (pResolveType == AdjacencyType.adj2020)
                    {
                        m_p3Verts[0] = pAdjFace.Vertices[0];
                    }
                    else
                    {
                        m_p3Verts[1] = pAdjFace.Vertices[0];
                    }
                    break;

                case AdjacencyType.adj0120:
                    if (pResolveType == AdjacencyType.adj2001)
                    {
                        m_p3Verts[0] = pAdjFace.Vertices[1];
                    }
                    else
                    {
                        m_p3Verts[1] = pAdjFace.Vertices[1];
                    }
                    break;
                #endregion

                #region EDGE 12
                case AdjacencyType.adj1201:
                    if (pResolveType == AdjacencyType.adj0112)
                    {
                        m_p3Verts[1] = pAdjFace.Vertices[2];
                    }
                    else
                    {
                        m_p3Verts[2] = pAdjFace.Vertices[2];
                    }
                    break;

                case AdjacencyType.adj1212:
                    if (pResolveType == AdjacencyType.adj0120)
                    {
                        m_p3Verts[1] = pAdjFace.Vertices[0];
                    }
                    else
                    {
                        m_p3Verts[2] = pAdjFace.Vertices[0];
                    }                    
                    break;

                case AdjacencyType.adj1220:
                    if (pResolveType == AdjacencyType.adj0101)
                    {
                        m_p3Verts[1] = pAdjFace.Vertices[1];
                    }
                    else
                    {
                        m_p3Verts[2] = pAdjFace.Vertices[1];
                    }
                    break;
                #endregion

                #region EDGE 20
                case AdjacencyType.adj2001:
                    if (pResolveType == AdjacencyType.adj1212)
                    {
                        m_p3Verts[2] = pAdjFace.Vertices[2];
                    }
                    else
                    {
                        m_p3Verts[0] = pAdjFace.Vertices[2];
                    }
                    break;

                case AdjacencyType.adj2012:
                    if (pResolveType == AdjacencyType.adj1220)
                    {
                        m_p3Verts[2] = pAdjFace.Vertices[0];
                    }
                    else
                    {
                        m_p3Verts[0] = pAdjFace.Vertices[0];
                    }
                    break;

                case AdjacencyType.adj2020:
                    if (pResolveType == AdjacencyType.adj1201)
                    {
                        m_p3Verts[2] = pAdjFace.Vertices[1];
                    }
                    else
                    {
                        m_p3Verts[0] = pAdjFace.Vertices[1];
                    }
                    break;
                #endregion
            }
            #endregion

            #region Join Adjacency Edges

            // The links of pAdjFace move to this face. This face is first removed from pAdjFace's
            // set so it never becomes its own neighbour. Each remaining neighbour then swaps
            // pAdjFace for this face. pAdjFace is left with no links, so the flood cannot pass
            // through it.
            if (pAdjFace.m_oAdjacent != null)
            {
                // Counts merges whose removed face had a link set.
                ++triCount;
                pAdjFace.m_oAdjacent.Remove(this);
                foreach (PartFace p3AdjFace in pAdjFace.m_oAdjacent)
                {
                    if (m_oAdjacent == null)
                    {
                        m_oAdjacent = new HashSet<PartFace>();
                    }
                    
                    m_oAdjacent.Add(p3AdjFace);                    
                    p3AdjFace.m_oAdjacent.Remove(pAdjFace);
                    p3AdjFace.m_oAdjacent.Add(this);
                }
                pAdjFace.m_oAdjacent.Clear();
            }
            #endregion

            #region Update Internals

            // The merged face keeps the higher-scoring of the two tree votes, so a vote held only
            // by the removed face is not lost.
            if (pAdjFace.m_dTreeTightness > m_dTreeTightness)
            {
                m_dTreeTightness = pAdjFace.m_dTreeTightness;
                m_eTreeFlags = pAdjFace.m_eTreeFlags;
            }

            // A corner moved, so both boxes are rebuilt. Later CheckAdjacency calls in the same
            // pass read the relaxed box.
            m_p3BoundingBox = BBBoundingBox.FromPoints(m_p3Verts);
            m_p3RelaxedBounds = m_p3BoundingBox;
            m_p3RelaxedBounds.Maximum += VolumeTranslateEpsilon;
            m_p3RelaxedBounds.Minimum -= VolumeTranslateEpsilon;

            #endregion
        }

        static int triCount = 0;

        #endregion

        #region Translation

        /// <summary>
        /// Splits the faces in pFaces against each cut face in turn, in place. For one cutter, its
        /// plane is tested against each face's tight box. A box wholly on one side goes to
        /// PlaneStandingFracture, which splits only faces coplanar with the cutter; a straddling
        /// box goes to CutAgainstFace. A split face is removed and its fragments appended, so they
        /// are reached later in the same pass. They are tested against the same cutter unless they
        /// already list it in m_hsAlreadyCut.
        /// </summary>
        public static void FractureFaces(List<PartFace> pCutFaces, List<PartFace> pFaces)
        {
            PartFace p3CutFace;
            BBPlane p3CutPlane;
            int nCount;
            int nStartTracker;
            BBBoundingBox p3Target;
            PartFace[] wletFrags;

            foreach (PartFace p3Face in pCutFaces)
            {
                p3CutFace = p3Face;
                p3CutPlane = p3CutFace.GetContainingPlane();
                nCount = pFaces.Count;
                
                for (nStartTracker = 0; nStartTracker < pFaces.Count; nStartTracker++)
                {
                    if (!pFaces[nStartTracker].m_hsAlreadyCut.Contains(p3CutFace) )
                    {
                        p3Target = pFaces[nStartTracker].GetBoundingBox();
                        
                        wletFrags = null;
                        
                        switch (BBPlane.Intersects(p3CutPlane, p3Target))
                        {
                            case PlaneIntersectionType.Front:
                            case PlaneIntersectionType.Back:
                                // Plane Standing
                                wletFrags = PlaneStandingFracture(pFaces[nStartTracker], p3CutFace);
                                break;

                            case PlaneIntersectionType.Intersecting:
                                // Normal Case
                                wletFrags = pFaces[nStartTracker].CutAgainstFace(p3CutFace);
                                break;

                            default:
                                // Do Nothing you are not intersecting me vro
                                break;
                        }
                        
                        if (wletFrags != null)
                        {
                            pFaces.RemoveAt(nStartTracker);
                            pFaces.AddRange(wletFrags);
                            // Stepping back compensates for RemoveAt shifting the next face into
                            // this slot, so no face is skipped.
                            nStartTracker--;
                            nCount--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles faces whose box the cutter's plane does not cross. Only matching planes proceed:
        /// normals within 1e-8 of dot ±1, and distances equal up to sign, because flipping a normal
        /// negates the distance of the same plane. In that case the cut face is snapped onto this
        /// plane and FractureAdaptiveWedge resolves the overlap. Any other face stays whole (null).
        /// </summary>
        private static PartFace[] PlaneStandingFracture(PartFace pFace, PartFace pCutFace)
        {
            BBPlane p3SrcPlane = pFace.GetContainingPlane();
            BBPlane p3CutPlane = pCutFace.GetContainingPlane();
            double p3DotP = BBVector3.Dot(p3SrcPlane.Normal, p3CutPlane.Normal);
            if ((p3DotP > 0.99999999 && ApproxEquals(p3SrcPlane.Distance, p3CutPlane.Distance)) ||
                (p3DotP < -0.99999999 && ApproxEquals(p3SrcPlane.Distance, -p3CutPlane.Distance)))
            {
                // This moves the cut face's own corners, so the cutter stays snapped onto this
                // plane for every later face it is tested against.
                pCutFace.DuplicateByPlane(p3SrcPlane);
                bool wletOrientation = p3DotP > 0;
                return FractureAdaptiveWedge(pCutFace, pFace, wletOrientation);
            }

            return null;
        }
		
		/// <summary>
		/// Drops fragments that fail the per-face CheckForDegenerates, which may also snap
		/// near-zero coordinates. If exactly one fragment survives and it has p3Cutter's corners in
		/// some order, the split achieved nothing. In that case p3Cutter gets the Cut bit, and
		/// false tells the caller to keep it whole; CutAgainstFace passes the face being split
		/// here. Otherwise the result is true when any fragment remains, and pFragments holds the
		/// survivors.
		/// </summary>
		private static bool CheckForDegenerates(ref PartFace[] pFragments, PartFace p3Cutter)
		{
			List<PartFace> wletPurged = new List<PartFace>( pFragments.Length );
			
			foreach (PartFace p3Fragment in pFragments)
			{
				if ( p3Fragment.CheckForDegenerates() )
				{
					wletPurged.Add(p3Fragment);
				}
			}
			
			pFragments = wletPurged.ToArray();
			
			if ( pFragments.Length == 1 && CheckForDegenerateEquivalency(pFragments[0], p3Cutter) )
			{
				p3Cutter.m_eFaceType = p3Cutter.m_eFaceType | FaceFlags.Cut;
				return false;
			}
			
			return pFragments.Length > 0; 
		}
		
		/// <summary>
		/// True when the two triangles share all three corners within s_dMinDistance, in any of the
		/// six orders. The corner of p3A that matches p3B's corner 0 picks a branch, and that
		/// branch tries both ways of matching the other two corners.
		/// </summary>
		private static bool CheckForDegenerateEquivalency(PartFace p3A, PartFace p3B)
		{
			if ( BBVector3.Compare(p3A.m_p3Verts[0], p3B.m_p3Verts[0], s_dMinDistance) )
			{
				if (BBVector3.Compare(p3A.m_p3Verts[1], p3B.m_p3Verts[1], s_dMinDistance ))
				{
					return BBVector3.Compare(p3A.m_p3Verts[2], p3B.m_p3Verts[2], s_dMinDistance );
				}
				else if (BBVector3.Compare(p3A.m_p3Verts[2], p3B.m_p3Verts[1], s_dMinDistance ) )
				{
					return BBVector3.Compare(p3A.m_p3Verts[1], p3B.m_p3Verts[2], s_dMinDistance );
				}
			}
			else if (BBVector3.Compare(p3A.m_p3Verts[1], p3B.m_p3Verts[0], s_dMinDistance ))
			{
				if (BBVector3.Compare(p3A.m_p3Verts[2], p3B.m_p3Verts[1], s_dMinDistance ))
				{
					return BBVector3.Compare(p3A.m_p3Verts[0], p3B.m_p3Verts[2], s_dMinDistance );
				}
				else if (BBVector3.Compare(p3A.m_p3Verts[0], p3B.m_p3Verts[1], s_dMinDistance ))
				{
					return BBVector3.Compare(p3A.m_p3Verts[2], p3B.m_p3Verts[2], s_dMinDistance );
				}
			}
			else if (BBVector3.Compare(p3A.m_p3Verts[2], p3B.m_p3Verts[0], s_dMinDistance ))
			{
				if (BBVector3.Compare(p3A.m_p3Verts[0], p3B.m_p3Verts[1], s_dMinDistance ))
				{
					return BBVector3.Compare(p3A.m_p3Verts[1], p3B.m_p3Verts[2], s_dMinDistance );
				}
				else if (BBVector3.Compare(p3A.m_p3Verts[1], p3B.m_p3Verts[1], s_dMinDistance ))
				{
					return BBVector3.Compare(p3A.m_p3Verts[0], p3B.m_p3Verts[2], s_dMinDistance );
				}
			}
			
			return false;
		}
        #endregion
		
		#region Private Helpers

        /// <summary>
        /// Projects each corner onto the plane along its normal, in place. For a unit normal,
        /// Normal * -Distance lies on the plane, since its dot with the normal is -Distance. Each
        /// corner then moves back by its signed distance from that point. With normal (0,0,1) and
        /// distance -2 (the plane z = 2), the corner (1,1,2.3) has signed distance 0.3 and becomes
        /// (1,1,2).
        /// </summary>
        private void DuplicateByPlane(BBPlane p3Plane)
        {
            BBVector3 wletPlaneLocation = p3Plane.Normal * -p3Plane.Distance;
            BBVector3 wletVecTmp = m_p3Verts[0] - wletPlaneLocation;
            m_p3Verts[0] -= BBVector3.Dot(wletVecTmp,p3Plane.Normal) * p3Plane.Normal;
            wletVecTmp = m_p3Verts[1] - wletPlaneLocation;
            m_p3Verts[1] -= BBVector3.Dot(wletVecTmp, p3Plane.Normal) * p3Plane.Normal;
            wletVecTmp = m_p3Verts[2] - wletPlaneLocation;
            m_p3Verts[2] -= BBVector3.Dot(wletVecTmp, p3Plane.Normal) * p3Plane.Normal;
        }

        /// <summary>
        /// Barycentric test. u is the weight along A→C and v the weight along A→B, both solved from
        /// dot products. The point is inside when u and v are each above -s_dMinDistance and u+v is
        /// below 1+s_dMinDistance, so points on an edge count as inside. With A=(0,0,0), B=(1,0,0),
        /// C=(0,1,0) and P=(0.25,0.25,0), u=0.25 and v=0.25, so P is inside. An exactly zero
        /// denominator makes u infinite or NaN, and the test then fails.
        /// </summary>
        private static bool PointInTriangle(BBVector3 pP, BBVector3 pA, BBVector3 pB, BBVector3 pC)
        {
            BBVector3 v0 = pC - pA;
            BBVector3 v1 = pB - pA;
            BBVector3 v2 = pP - pA;

            double dot00 = BBVector3.Dot(v0, v0);
            double dot01 = BBVector3.Dot(v0, v1);
            double dot02 = BBVector3.Dot(v0, v2);
            double dot11 = BBVector3.Dot(v1, v1);
            double dot12 = BBVector3.Dot(v1, v2);

            double invDenom = 1 / (dot00 * dot11 - dot01 * dot01);
            double u = (dot11 * dot02 - dot01 * dot12) * invDenom;
            double v = (dot00 * dot12 - dot01 * dot02) * invDenom;

            return (u > -s_dMinDistance) && (v > -s_dMinDistance) && (u + v < 1 + s_dMinDistance);
        }

        private bool PointInTriangle(BBVector3 pP)
        {
            return PointInTriangle(pP, m_p3Verts[0], m_p3Verts[1], m_p3Verts[2]);
        }

        #region Adaptive Wedge Fracturing Method

        /// <summary>
        /// Splits the source face p3FacetFace by a cut face that already lies in its plane. Corners
        /// and outline crossings become shared TrianglePoint nodes, deduplicated by approximate
        /// position in p3TriangleHash. The six edges are split at every crossing, which yields one
        /// planar graph of both outlines. A walk from a crossing collects the overlap polygon,
        /// walks from unvisited source corners collect the leftover regions, and each polygon is
        /// ear-clipped into triangles. Overlap triangles get the orientation label and leftovers
        /// get Cut. Null means keep the face whole, sometimes after labeling it.
        /// </summary>
        private static PartFace[] FractureAdaptiveWedge(PartFace p3CutFace, PartFace p3FacetFace, bool bSameOrientation)
        {
            Dictionary<TrianglePoint, TrianglePoint> p3TriangleHash = new Dictionary<TrianglePoint, TrianglePoint>();

            // EDGE Vertices
            TrianglePoint p3SrcP0;
            TrianglePoint p3SrcP1;
            TrianglePoint p3SrcP2;

            // FACE Vertices
            TrianglePoint p3CutP0;
            TrianglePoint p3CutP1;
            TrianglePoint p3CutP2;

            p3SrcP0 = MakeTrianglePoint(p3FacetFace.Vertices[0], PointFlag.Corner, p3TriangleHash);
            p3SrcP1 = MakeTrianglePoint(p3FacetFace.Vertices[1], PointFlag.Corner, p3TriangleHash);
            p3SrcP2 = MakeTrianglePoint(p3FacetFace.Vertices[2], PointFlag.Corner, p3TriangleHash);

            // An opposite-facing cutter has its corners reversed, so both outlines wind the same
            // way around the source normal and the walks' turn rule treats them alike.
            if (bSameOrientation)
            {
                p3CutP0 = MakeTrianglePoint(p3CutFace.Vertices[0], PointFlag.Corner, p3TriangleHash);
                p3CutP1 = MakeTrianglePoint(p3CutFace.Vertices[1], PointFlag.Corner, p3TriangleHash);
                p3CutP2 = MakeTrianglePoint(p3CutFace.Vertices[2], PointFlag.Corner, p3TriangleHash);
            }
            else
            {
                p3CutP0 = MakeTrianglePoint(p3CutFace.Vertices[2], PointFlag.Corner, p3TriangleHash);
                p3CutP1 = MakeTrianglePoint(p3CutFace.Vertices[1], PointFlag.Corner, p3TriangleHash);
                p3CutP2 = MakeTrianglePoint(p3CutFace.Vertices[0], PointFlag.Corner, p3TriangleHash);
            }

            // p3E20 runs from corner 0 to 1, p3E01 from 1 to 2 and p3E12 from 2 to 0, and the F
            // edges do the same on the cut face. Each edge enters itself in its endpoints'
            // departing and incoming sets, forming two closed loops through shared nodes.
            TriangleEdge p3E20 = new TriangleEdge(p3SrcP0, p3SrcP1, p3FacetFace);
            TriangleEdge p3E01 = new TriangleEdge(p3SrcP1, p3SrcP2, p3FacetFace);
            TriangleEdge p3E12 = new TriangleEdge(p3SrcP2, p3SrcP0, p3FacetFace);
            TriangleEdge p3F20 = new TriangleEdge(p3CutP0, p3CutP1, p3CutFace);
            TriangleEdge p3F01 = new TriangleEdge(p3CutP1, p3CutP2, p3CutFace);
            TriangleEdge p3F12 = new TriangleEdge(p3CutP2, p3CutP0, p3CutFace);

            // WatchEdge looks for a cut edge lying on a source edge's line together with a
            // crossing of the edges that follow. On any hit the pair is left unsplit.
            if (WatchEdge(p3E20, p3E01, p3E12, p3F20, p3F01, p3F12))
            {
                return null;
            }

            // All nine edge pairings are intersected. A collinear overlap flags and records the
            // endpoints that lie on the other edge; any other crossing creates or reuses a node
            // through the hash. Each point is recorded on both edges, and one node can end up
            // recorded on the same edge more than once.
            p3E20.Intersect(p3F20, p3TriangleHash);
            p3E20.Intersect(p3F01, p3TriangleHash);
            p3E20.Intersect(p3F12, p3TriangleHash);

            p3E01.Intersect(p3F20, p3TriangleHash);
            p3E01.Intersect(p3F01, p3TriangleHash);
            p3E01.Intersect(p3F12, p3TriangleHash);

            p3E12.Intersect(p3F20, p3TriangleHash);
            p3E12.Intersect(p3F01, p3TriangleHash);
            p3E12.Intersect(p3F12, p3TriangleHash);

            // Counts distinct nodes carrying the Intersection bit, including corners that touch
            // the other outline. Zero means the outlines never meet; one means they touch at a
            // single node.
            int nIntersectionCounter = 0;
            foreach (KeyValuePair<TrianglePoint, TrianglePoint> wletPair in p3TriangleHash)
            {
                if ((wletPair.Value.Flag & PointFlag.Intersection) > 0)
                {
                    ++nIntersectionCounter;
                }
            }
			
			// Label for overlap pieces. The source normal orients both the polygon walks and the
			// ear clipping.
			PartFace.FaceFlags wletFlags = bSameOrientation ^ PartFace.OppositeCoplanarOrientation ? FaceFlags.Interior : FaceFlags.Exterior;
            BBVector3 wletNrm = p3FacetFace.GetContainingPlane().Normal;
			
			// With no crossings the faces are nested or apart. A source face inside the cutter is
			// labeled whole and marked done. A cutter inside the source face is split out by
			// DoSpecialCoplanarRoutine. Apart faces, and the labeled-whole case, return null.
			if (nIntersectionCounter == 0 )
			{
				if ( p3CutFace.PointInTriangle(p3SrcP0.Position) && p3CutFace.PointInTriangle(p3SrcP1.Position) && p3CutFace.PointInTriangle(p3SrcP2.Position))
				{
					p3FacetFace.m_eFaceType = p3FacetFace.m_eFaceType | wletFlags;
					p3FacetFace.m_hsAlreadyCut.Add(p3CutFace);
				}
				else if (p3FacetFace.PointInTriangle(p3CutP0.Position) && p3FacetFace.PointInTriangle(p3CutP1.Position) && p3FacetFace.PointInTriangle(p3CutP2.Position))
				{
					return DoSpecialCoplanarRoutine(p3SrcP0, p3SrcP1, p3SrcP2, p3CutP0, p3CutP1, p3CutP2, p3CutFace, wletNrm, wletFlags);
				}
				
				return null;
			}

            #region Vertex Processing

            // Every edge is replaced by pieces between its sorted crossing nodes. Each crossing
            // then has departing and incoming edges from both triangles, so a walk can turn from
            // one outline onto the other there.
            p3E20.SplitIntersections();
            p3E01.SplitIntersections();
            p3E12.SplitIntersections();

            p3F20.SplitIntersections();
            p3F01.SplitIntersections();
            p3F12.SplitIntersections();

			// With a single touching node, CheckCoplanarMixedEdges tests the turns at crossings on
			// the source edges. When it finds a clockwise pair, the first polygon's pieces are
			// labeled Cut instead of Interior or Exterior.
			if (nIntersectionCounter == 1 )
			{
				if ( CheckCoplanarMixedEdges(p3E20, p3E01, p3E12, p3F20, p3F01, p3F12, wletNrm, p3FacetFace, p3CutFace) )
				{
					wletFlags = PartFace.FaceFlags.Cut;
				}
			}

            // Finding a start. From corner 0, step along the source outline past nodes flagged as
            // crossings. Returning to corner 0 means every source node lies on the cut outline, so
            // the face is labeled whole and marked done. More than 7 steps without reaching a
            // plain node gives up.
            TrianglePoint p3Initial = p3SrcP0;
            int watchCount = 0;
            while ((p3Initial.Flag & PointFlag.Intersection) > 0)
            {
                p3Initial = p3Initial.GetNext(p3FacetFace);
				if (p3Initial == p3SrcP0)
				{
					p3FacetFace.m_eFaceType = wletFlags;
					p3FacetFace.m_hsAlreadyCut.Add(p3CutFace);
					
					return null;
				}
                if (++watchCount > 7)
                {
                    return null;
                }
            }

            // Then step forward to the first crossing after that plain node; the first walk starts
            // there, from its incoming source edge.
            while ((p3Initial.Flag & PointFlag.Intersection) == 0)
            {
                p3Initial = p3Initial.GetNext(p3FacetFace);
            }
            #endregion

            #region Intersecting Polygon Processing

            List<LinkedList<TrianglePoint>> wletVertexLists = new List<LinkedList<TrianglePoint>>();
            // The first walk follows GetNaturalMovePoint's turn rule over both outlines and marks
            // every node it visits Assigned. A null result (no closure within seven nodes) or
            // fewer than three nodes means there is no usable polygon, so the face stays whole.
            wletVertexLists.Add( p3Initial.GetVertexListFromHere_A(p3Initial.GetIncomingEdge(p3FacetFace), p3FacetFace, p3CutFace) );
			
			if (wletVertexLists[0] == null || wletVertexLists[0].Count < 3)
			{
				return null;
			}

            // A source corner the first walk did not visit lies in a leftover region. A walk from
            // that corner, along source edges and reversed cut edges, collects the region. Corners
            // already visited by an earlier leftover walk are Assigned and skipped, so each region
            // is collected once.
            if (!p3SrcP0.Assigned)
            {
                LinkedList<TrianglePoint> wletAdd = p3SrcP0.GetVertexListFromHere_B(p3SrcP0.GetIncomingEdge(p3FacetFace), p3FacetFace, p3CutFace);
                if (wletAdd != null)
                {
                    wletVertexLists.Add(wletAdd);
                }
            }

            if (!p3SrcP1.Assigned)
            {
                LinkedList<TrianglePoint> wletAdd = p3SrcP1.GetVertexListFromHere_B(p3SrcP1.GetIncomingEdge(p3FacetFace), p3FacetFace, p3CutFace);
                if (wletAdd != null)
                {
                    wletVertexLists.Add(wletAdd);
                }
            }

            if (!p3SrcP2.Assigned)
            {
                LinkedList<TrianglePoint> wletAdd = p3SrcP2.GetVertexListFromHere_B(p3SrcP2.GetIncomingEdge(p3FacetFace), p3FacetFace, p3CutFace);
                if (wletAdd != null)
                {
                    wletVertexLists.Add(wletAdd);
                }
            }

            List<PartFace> wletFrags = new List<PartFace>();

            // Ear-clip the first polygon against the source normal. Its triangles take wletFlags,
            // and only those that pass CheckForDegenerates are kept.
            List<TrianglePoint> wletTempList = wletVertexLists[0].ToList();
            List<int> wletTempIndexs = ParsePolygonAsFanTriangles(wletTempList, wletNrm);

            PartFace p3FracFace;
            for (int i = 0; i < wletTempIndexs.Count; i += 3)
            {
                p3FracFace = new PartFace(wletTempList[wletTempIndexs[i]].Position, wletTempList[wletTempIndexs[i + 1]].Position, wletTempList[wletTempIndexs[i + 2]].Position, wletFlags);

                if (p3FracFace.CheckForDegenerates())
                {
                    wletFrags.Add(p3FracFace);
                }
            }

            // If no triangle of the first polygon survived, the split yields nothing usable, so
            // the face stays whole and any leftovers are discarded.
            if (wletFrags.Count == 0)
            {
                return null;
            }

            // Only first-polygon pieces record the cutter. Leftover pieces below do not, so
            // FractureFaces tests them against this cutter again.
            foreach (PartFace p3Face in wletFrags)
            {
                p3Face.m_hsAlreadyCut.Add(p3CutFace);
            }

            // Leftover polygons become Cut pieces, which the later edge coloring and flood treat
            // as unlabeled.
            for (int i = 1; i < wletVertexLists.Count; i++)
            {
                wletTempList = wletVertexLists[i].ToList();
                wletTempIndexs = ParsePolygonAsFanTriangles(wletTempList, wletNrm);

                for (int j = 0; j < wletTempIndexs.Count; j += 3)
                {
                    p3FracFace = new PartFace(wletTempList[wletTempIndexs[j]].Position, wletTempList[wletTempIndexs[j + 1]].Position, wletTempList[wletTempIndexs[j + 2]].Position, FaceFlags.Cut);
                    
                    if (p3FracFace.CheckForDegenerates())
                    {
                        wletFrags.Add(p3FracFace);
                    }
                }
            }
   
			// A piece equal to the whole source face means nothing was split. In that case the
			// face is labeled and marked done only when all its corners lie in the cutter, and
			// null keeps it whole either way.
			foreach (PartFace p3Face in wletFrags)
			{
				if ( CheckForDegenerateEquivalency(p3Face, p3FacetFace) )
				{
					if ( p3CutFace.PointInTriangle(p3SrcP0.Position) && p3CutFace.PointInTriangle(p3SrcP1.Position) && p3CutFace.PointInTriangle(p3SrcP2.Position))
					{
						p3FacetFace.m_eFaceType = p3FacetFace.m_eFaceType | wletFlags;
						p3FacetFace.m_hsAlreadyCut.Add(p3CutFace);
					}
					
					return null;
				}
			}
			
            return wletFrags.ToArray();
            #endregion
        }

        #region Helper functions for the Adaptive Wedge Fracture Algorithm

        /// <summary>
        /// Tests the crossing nodes recorded on the three source edges. At each node it forms two
        /// corners: the source edge coming in followed by the cut edge going out, and the cut edge
        /// coming in followed by the source edge going out. The result is true when both corners
        /// turn clockwise about pNrm, meaning both cross products point against it.
        /// </summary>
        private static bool CheckCoplanarMixedEdges(TriangleEdge p3A, TriangleEdge p3B, TriangleEdge p3C, TriangleEdge p3D, TriangleEdge p3E, TriangleEdge p3F, BBVector3 pNrm, PartFace p3FacetFace, PartFace p3CutFace )
		{
			foreach (TrianglePoint wletInter in p3A.Intersections)
			{
				BBVector3 wletA = wletInter.GetIncomingEdge(p3FacetFace).P1.Position;
				BBVector3 wletB = wletInter.GetDepartingEdge(p3CutFace).P2.Position;
				BBVector3 wletC = wletInter.GetIncomingEdge(p3CutFace).P1.Position;
				BBVector3 wletD = wletInter.GetDepartingEdge(p3FacetFace).P2.Position;
								
				if ( BBVector3.Dot(pNrm, BBVector3.Cross(wletInter.Position - wletA, wletB - wletInter.Position)) < 0 && 
					 BBVector3.Dot(pNrm, BBVector3.Cross(wletInter.Position - wletC, wletD - wletInter.Position)) < 0 )
					
				{
					return true;
				}
			}
			
			foreach (TrianglePoint wletInter in p3B.Intersections)
			{
				BBVector3 wletA = wletInter.GetIncomingEdge(p3FacetFace).P1.Position;
				BBVector3 wletB = wletInter.GetDepartingEdge(p3CutFace).P2.Position;
				BBVector3 wletC = wletInter.GetIncomingEdge(p3CutFace).P1.Position;
				BBVector3 wletD = wletInter.GetDepartingEdge(p3FacetFace).P2.Position;
								
				if ( BBVector3.Dot(pNrm, BBVector3.Cross(wletInter.Position - wletA, wletB - wletInter.Position)) < 0 && 
					 BBVector3.Dot(pNrm, BBVector3.Cross(wletInter.Position - wletC, wletD - wletInter.Position)) < 0 )
					
				{
					return true;
				}
			}
			
			foreach (TrianglePoint wletInter in p3C.Intersections)
			{
				BBVector3 wletA = wletInter.GetIncomingEdge(p3FacetFace).P1.Position;
				BBVector3 wletB = wletInter.GetDepartingEdge(p3CutFace).P2.Position;
				BBVector3 wletC = wletInter.GetIncomingEdge(p3CutFace).P1.Position;
				BBVector3 wletD = wletInter.GetDepartingEdge(p3FacetFace).P2.Position;
								
				if ( BBVector3.Dot(pNrm, BBVector3.Cross(wletInter.Position - wletA, wletB - wletInter.Position)) < 0 && 
					 BBVector3.Dot(pNrm, BBVector3.Cross(wletInter.Position - wletC, wletD - wletInter.Position)) < 0 )
					
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Checks the nine source/cut edge pairings. A pairing counts when PointOnEdge finds the
		/// cut edge parallel to the source edge and starting on its line, but not at its start. The
		/// infinite line through the source edge is then intersected with a segment: from the far
		/// end of the next source edge to the far end of the cut edge after the collinear one. Any
		/// such meeting returns true.
		/// </summary>
		private static bool WatchEdge(TriangleEdge p3A, TriangleEdge p3B, TriangleEdge p3C, TriangleEdge p3D, TriangleEdge p3E, TriangleEdge p3F)
		{
			BBVector3 wletVec;
			if ( PointOnEdge( p3A.P1.Position, p3A.P2.Position, p3D.P1.Position, p3D.P2.Position) && LinesIntersect(p3A.P1.Position, p3A.P2.Position, p3B.P2.Position, p3E.P2.Position, out wletVec, false, true ) )
			{
				return true;
			}
			
			if ( PointOnEdge( p3A.P1.Position, p3A.P2.Position, p3E.P1.Position, p3E.P2.Position) && LinesIntersect(p3A.P1.Position, p3A.P2.Position, p3B.P2.Position, p3F.P2.Position, out wletVec, false, true ) )
			{
				return true;
			}
			
			if ( PointOnEdge( p3A.P1.Position, p3A.P2.Position, p3F.P1.Position, p3F.P2.Position) && LinesIntersect(p3A.P1.Position, p3A.P2.Position, p3B.P2.Position, p3D.P2.Position, out wletVec, false, true ) )
			{
				return true;
			}
			
			if ( PointOnEdge( p3B.P1.Position, p3B.P2.Position, p3D.P1.Position, p3D.P2.Position) && LinesIntersect(p3B.P1.Position, p3B.P2.Position, p3C.P2.Position, p3E.P2.Position, out wletVec, false, true ) )
			{
				return true;
			}
			
			if ( PointOnEdge( p3B.P1.Position, p3B.P2.Position, p3E.P1.Position, p3E.P2.Position) && LinesIntersect(p3B.P1.Position, p3B.P2.Position, p3C.P2.Position, p3F.P2.Position, out wletVec, false, true ) )
			{
				return true;
			}
			
			if ( PointOnEdge( p3B.P1.Position, p3B.P2.Position, p3F.P1.Position, p3F.P2.Position) && LinesIntersect(p3B.P1.Position, p3B.P2.Position, p3C.P2.Position, p3D.P2.Position, out wletVec, false, true ) )
			{
				return true;
			}
			
			if ( PointOnEdge( p3C.P1.Position, p3C.P2.Position, p3D.P1.Position, p3D.P2.Position) && LinesIntersect(p3C.P1.Position, p3C.P2.Position, p3A.P2.Position, p3E.P2.Position, out wletVec, false, true ) )
			{
				return true;
			}
			
			if ( PointOnEdge( p3C.P1.Position, p3C.P2.Position, p3E.P1.Position, p3E.P2.Position) && LinesIntersect(p3C.P1.Position, p3C.P2.Position, p3A.P2.Position, p3F.P2.Position, out wletVec, false, true ) )
			{
				return true;
			}
			
			if ( PointOnEdge( p3C.P1.Position, p3C.P2.Position, p3F.P1.Position, p3F.P2.Position) && LinesIntersect(p3C.P1.Position, p3C.P2.Position, p3A.P2.Position, p3D.P2.Position, out wletVec, false, true ) )
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Splits a source face that wholly contains the cutter. The cut triangle itself is the
		/// labeled piece and is marked done. The ring around it is ear-clipped as one eight-entry
		/// polygon joined by a slit: source corner 0, the nearest cut corner, the other two cut
		/// corners in reverse order, the nearest cut corner and source corner 0 again, then source
		/// corners 1 and 2. With cut corner 1 nearest, the order is S0, C1, C0, C2, C1, S0, S1, S2.
		/// Ring pieces are labeled Cut.
		/// </summary>
		private static PartFace[] DoSpecialCoplanarRoutine(TrianglePoint p3SrcP0, TrianglePoint p3SrcP1, TrianglePoint p3SrcP2, TrianglePoint p3CutP0, TrianglePoint p3CutP1, TrianglePoint p3CutP2,
														   PartFace p3CutFace, BBVector3 pNrm, PartFace.FaceFlags wletFaceFlags)
		{
			List<TrianglePoint> points = new List<TrianglePoint>(3);
			points.Add(p3CutP0);
			points.Add(p3CutP1);
			points.Add(p3CutP2);
			
			int winner = -1;
			double winnerDistance = Double.MaxValue;
			double testDist;
			for (int i = 0; i < 3; i++)
			{
				testDist = (points[i].Position - p3SrcP0.Position).LengthSquared();
				if (testDist < winnerDistance)
				{
					winner = i;
					winnerDistance = testDist;
				}
			}
			
			List<TrianglePoint> wletTempList = new List<TrianglePoint>(8);
			wletTempList.Add(p3SrcP0);
			wletTempList.Add(points[winner]);
			wletTempList.Add(points[(winner + 2) % 3]);
			wletTempList.Add(points[(winner + 1) % 3]);
			wletTempList.Add(points[winner]);
			wletTempList.Add(p3SrcP0);
			wletTempList.Add(p3SrcP1);
			wletTempList.Add(p3SrcP2);
			
			List<int> wletTempIndexs = ParsePolygonAsFanTriangles(wletTempList, pNrm);
			
			List<PartFace> frags = new List<PartFace>();
			frags.Add(new PartFace(p3CutP0.Position, p3CutP1.Position, p3CutP2.Position, wletFaceFlags));
			frags[0].m_hsAlreadyCut.Add(p3CutFace);
			
			for (int i = 0; i < wletTempIndexs.Count; i += 3)
            {
				frags.Add(new PartFace(wletTempList[wletTempIndexs[i]].Position, wletTempList[wletTempIndexs[i+1]].Position, wletTempList[wletTempIndexs[i+2]].Position, PartFace.FaceFlags.Cut));
			}
			return frags.ToArray();
		}
		
		/// <summary>
		/// True when both triangles consist of the same nodes in the same cyclic order. Here ==
		/// compares references, which is enough because MakeTrianglePoint hands out one node per
		/// approximate position.
		/// </summary>
		private static bool CheckForEdgeEncapsulation(TrianglePoint p3SrcP0, TrianglePoint p3SrcP1, TrianglePoint p3SrcP2, TrianglePoint p3CutP0, TrianglePoint p3CutP1, TrianglePoint p3CutP2)
		{
	        if ((p3SrcP0 == p3CutP0 && p3SrcP1 == p3CutP1 && p3SrcP2 == p3CutP2) ||
	            (p3SrcP0 == p3CutP1 && p3SrcP1 == p3CutP2 && p3SrcP2 == p3CutP0) ||
	            (p3SrcP0 == p3CutP2 && p3SrcP1 == p3CutP0 && p3SrcP2 == p3CutP1) )
	        {
				return true;
			}
			return false;
		}
		
        /// <summary>
        /// Cyclic neighbours on the ear-clipping ring. Prev returns the node after pNode in list
        /// order, wrapping from Last to First; Next returns the node before it, wrapping from First
        /// to Last. The ear code always uses them as a pair, with a = Next and c = Prev, so the
        /// turn signs all follow that direction.
        /// </summary>
        private static LinkedListNode<int> Prev(LinkedListNode<int> pNode)
        {
            if (pNode == pNode.List.Last)
            {
                return pNode.List.First;
            }
            else
            {
                return pNode.Next;
            }
        }

        private static LinkedListNode<int> Next(LinkedListNode<int> pNode)
        {
            if (pNode == pNode.List.First)
            {
                return pNode.List.Last;
            }
            else
            {
                return pNode.Previous;
            }
        }

        /// <summary>
        /// Triangulates a closed planar polygon by ear clipping and returns index triples into
        /// pPolygon; a triangle returns 0, 1, 2 at once. Points are projected to 2D, with X along
        /// the first edge's direction and Y along lookAt × that direction. lookAt thus becomes the
        /// viewing axis, and every 2D point has Z zero.
        /// </summary>
        private static List<int> ParsePolygonAsFanTriangles(List<TrianglePoint> pPolygon, BBVector3 lookAt)
        {
            if (pPolygon.Count == 3)
            {
                return new List<int>(3) { 0, 1, 2 };
            }

            // Using Ear Clipping
            LinkedList<int> wletIndexs = new LinkedList<int>();
            List<BBVector3> wletProj = new List<BBVector3>(pPolygon.Count);

            BBVector3 norm = (pPolygon[1].Position - pPolygon[0].Position);
            norm.Normalize();
            BBVector3 cro = BBVector3.Cross(lookAt, norm);
            
            BBVector3 vec;

            // With a first edge along (1,0,0) and lookAt (0,0,1), cro is (0,1,0), so the point
            // (2,3,5) maps to (2,3,0).
            foreach (TrianglePoint p3Point in pPolygon)
            {
                vec = new BBVector3();
                vec.X = BBVector3.Dot(p3Point.Position, norm);
                vec.Y = BBVector3.Dot(p3Point.Position, cro);
                wletIndexs.AddLast(wletProj.Count);
                wletProj.Add(vec);
            }

            List<int> wletRet = new List<int>(wletIndexs.Count * 3);

            LinkedList<LinkedListNode<int>> wletIn = new LinkedList<LinkedListNode<int>>();
            LinkedList<LinkedListNode<int>> wletOut = new LinkedList<LinkedListNode<int>>();
            LinkedList<LinkedListNode<int>> wletCut = new LinkedList<LinkedListNode<int>>();

            // Each node is classed convex (wletIn) when the 2D cross product of a→b and b→c at it
            // has positive Z; otherwise it is reflex (wletOut), collinear nodes included. For the
            // square (0,0),(1,0),(1,1),(0,1) in that order, every corner gives +1 and is convex.
            LinkedListNode<int> wletNode = wletIndexs.First;
            do
            {
                var a = wletProj[Next(wletNode).Value];
                var b = wletProj[wletNode.Value];
                var c = wletProj[Prev(wletNode).Value];

                if (BBVector3.Cross(b - a, c - b).Z > 0)
                {
                    wletIn.AddLast(wletNode);
                }
                else
                {
                    wletOut.AddLast(wletNode);
                }

                wletNode = Prev(wletNode);
            }
            while (wletNode != wletIndexs.First);

            bool winning;

            // SEARCH 1
            LinkedListNode<LinkedListNode<int>> wletTest = wletIn.First;
            while (wletTest != null)
            {
                wletNode = wletTest.Value;

                var a = wletProj[Next(wletNode).Value];
                var b = wletProj[wletNode.Value];
                var c = wletProj[Prev(wletNode).Value];

                winning = true;
                foreach (LinkedListNode<int> wletOtherNode in wletOut)
                {
                    if ((wletOtherNode == Next(wletNode)) || (wletOtherNode == Prev(wletNode)))
                    {
                        // shared edge is NO good..
                        continue;
                    }

                    if (PointInTriangle(wletProj[wletOtherNode.Value], a, b, c))
                    {
                        winning = false;
                        break;
                    }
                }

                if (winning)
                {
                    wletCut.AddLast(wletNode);
                }

                wletTest = wletTest.Next;
            }

            // Clips ears in queue order. Each ear emits its triangle and leaves the ring, and its
            // following node becomes the pivot. When three nodes remain, they form the last
            // triangle; the square gives (3,0,1) and then (1,2,3). Otherwise both neighbours of
            // the clipped ear are rechecked, because losing a node can make a reflex neighbour
            // convex and can make or break ears. The processed queue head is removed, and the loop
            // ends when the queue runs out, returning whatever triangles were emitted.
            wletTest = wletCut.First;
            while (wletTest != null)
            {
                wletNode = wletTest.Value;
                wletRet.Add(Next(wletNode).Value);
                wletRet.Add(wletNode.Value);
                wletRet.Add(Prev(wletNode).Value);

                wletNode = Prev(wletNode);

                wletNode.List.Remove(Next(wletNode));
                if (wletNode.List.Count == 3)
                {
                    wletRet.Add(wletNode.List.First.Value);
                    wletRet.Add(wletNode.List.First.Next.Value);
                    wletRet.Add(wletNode.List.Last.Value);
                    break;
                }

                RecheckIn(wletProj, wletIn, wletOut, wletCut, Next(wletNode));
                RecheckIn(wletProj, wletIn, wletOut, wletCut, wletNode);

                wletTest = wletTest.Next;
                if (wletTest != null)
                {
                    wletTest.List.RemoveFirst();
                }
            }

            return wletRet;
        }

        /// <summary>
        /// Re-evaluates one node after a neighbouring ear was clipped. A convex node is retested as
        /// an ear and added to or removed from pCut. A reflex node that now turns convex moves to
        /// pIn, and joins pCut if no reflex node lies in its triangle. No node moves from pIn back
        /// to pOut. Membership tests on these linked lists are linear scans.
        /// </summary>
        private static void RecheckIn(List<BBVector3> pVertexs, LinkedList<LinkedListNode<int>> pIn, LinkedList<LinkedListNode<int>> pOut, LinkedList<LinkedListNode<int>> pCut, LinkedListNode<int> pPivot)
        {
            BBVector3 a = pVertexs[Next(pPivot).Value];
            BBVector3 b = pVertexs[pPivot.Value];
            BBVector3 c = pVertexs[Prev(pPivot).Value];

            bool bIsIn;

            if (pIn.Contains(pPivot))
            {
                bIsIn = true;
                foreach (LinkedListNode<int> wletNode in pOut)
                {
                    if (wletNode == Next(pPivot) || wletNode == Prev(pPivot))
                    {
                        // shared edge is NO good..
                        continue;
                    }

                    if (PointInTriangle(pVertexs[wletNode.Value], a, b, c))
                    {
                        bIsIn = false;
                        break;
                    }
                }

                if (pCut.Contains(pPivot))
                {
                    if (!bIsIn)
                    {
                        pCut.Remove(pPivot);
                    }
                }
                else if (bIsIn)
                {
                    pCut.AddLast(pPivot);
                }
            }
            // MOVE From OUT To IN
            else if (pOut.Contains(pPivot))
            {
                // Only if Convex
                if (BBVector3.Cross(b - a, c - b).Z > 0)
                {
                    pOut.Remove(pPivot);
                    pIn.AddLast(pPivot);

                    bIsIn = true;
                    foreach (LinkedListNode<int> wletNode in pOut)
                    {
                        if (wletNode == Next(pPivot) || wletNode == Prev(pPivot))
                        {
                            // shared edge is NO good..
                            continue;
                        }

                        if (PointInTriangle(pVertexs[wletNode.Value], a, b, c))
                        {
                            bIsIn = false;
                            break;
                        }
                    }

                    if (bIsIn)
                    {
                        pCut.AddLast(pPivot);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Orientation Helpers
        /// <summary>
        /// Returns the one shared node for a position. If an approximately equal point is already
        /// in pDict, its flags gain pFlag and that node is returned, so a cut corner on a source
        /// corner becomes a single node carrying both histories. Because TrianglePoint hashes to a
        /// constant, each lookup compares against every stored point with the tolerant Equals.
        /// </summary>
        private static TrianglePoint MakeTrianglePoint(BBVector3 pPosition, PointFlag pFlag, Dictionary<TrianglePoint, TrianglePoint> pDict)
        {
            TrianglePoint wletNewPoint = new TrianglePoint(pPosition, pFlag);
            if (pDict.ContainsKey(wletNewPoint))
            {
                pDict[wletNewPoint].Flag = pDict[wletNewPoint].Flag | pFlag;
                return pDict[wletNewPoint];
            }

            pDict.Add(wletNewPoint, wletNewPoint);
            return wletNewPoint;
        }

        /// <summary>
        /// A node of the planar graph built in FractureAdaptiveWedge. It holds a position, flags,
        /// and the edges of either triangle that leave and enter it. Assigned is set once a polygon
        /// walk visits the node.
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
            /// Returns the first departing edge of pParent found in set order, or null. GetNext
            /// follows that edge to its end node.
            /// </summary>
            public TriangleEdge GetDepartingEdge(PartFace pParent)
            {
                foreach (TriangleEdge p3Edge in DepartingEdges)
                {
                    if (p3Edge.ParentTriangle == pParent)
                    {
                        return p3Edge;
                    }
                }

                return null;
            }

            public TriangleEdge GetIncomingEdge(PartFace pParent)
            {
                foreach (TriangleEdge p3Edge in IncomingEdges)
                {
                    if (p3Edge.ParentTriangle == pParent)
                    {
                        return p3Edge;
                    }
                }

                return null;
            }

            public TrianglePoint GetNext(PartFace pParent)
            {
                var wletEdge = GetDepartingEdge(pParent);
                if (wletEdge != null)
                {
                    return wletEdge.P2;
                }

                return null;
            }

            public TrianglePoint GetNext(PartFace pParent, out TriangleEdge pDeparting)
            {
                pDeparting = GetDepartingEdge(pParent);
                if (pDeparting != null)
                {
                    return pDeparting.P2;
                }

                return null;
            }

            public TrianglePoint GetPrevious(PartFace pParent)
            {
                var wletEdge = GetIncomingEdge(pParent);
                if (wletEdge != null)
                {
                    return wletEdge.P1;
                }

                return null;
            }

            /// <summary>
            /// Picks the departing edge that turns most sharply left from pIncoming about pRefNrm.
            /// A left turn (cross product along the normal positive) scores its cosine, from -1 to
            /// 1, so the sharpest left scores lowest. A straight or right turn scores 2 minus the
            /// cosine, from 1 to 3. The lowest score wins, and ties within 1e-7 go to the shorter
            /// edge. For an incoming edge along +x with normal +z, +y scores 0, straight +x scores
            /// 1 and -y scores 2, so +y is taken.
            /// </summary>
            private TrianglePoint GetNaturalMovePoint(TriangleEdge pIncoming, BBVector3 pRefNrm, out TriangleEdge pStepEdge)
            {
                BBVector3 wletV1 = pIncoming.Vector;
                wletV1.Normalize();
                double wletAngle = Double.MaxValue;
                double wletDist = Double.MaxValue;

                TriangleEdge p3Natural = null;

                BBVector3 testEdge;
                BBVector3 testEdgeN;
                double wletTestAngle;
                double wletTestDist;
                foreach (TriangleEdge p3Edge in DepartingEdges)
                {
                    testEdge = p3Edge.Vector;
                    testEdgeN = testEdge.Normalized();

                    wletTestAngle = BBVector3.Dot(wletV1, testEdgeN);
                    if (wletTestAngle < -1)
                    {
                        continue;
                    }

                    if (BBVector3.Dot(BBVector3.Cross(wletV1, testEdgeN), pRefNrm) <= 0)
                    {
                        wletTestAngle = 1 + (1 - wletTestAngle);
                    }
                    if (wletTestAngle < wletAngle - 1E-7)
                    {
                        wletTestDist = testEdge.LengthSquared();
                        wletAngle = wletTestAngle;
                        p3Natural = p3Edge;
                        wletDist = wletTestDist;
                    }
                    else if (Math.Abs(wletTestAngle - wletAngle) < 1E-7)
                    {
                        wletTestDist = testEdge.LengthSquared();
                        if (wletTestDist <= wletDist)
                        {
                            wletAngle = wletTestAngle;
                            p3Natural = p3Edge;
                            wletDist = wletTestDist;
                        }
                    }
                }

                pStepEdge = p3Natural;
                return p3Natural.P2;
            }

            /// <summary>
            /// Same scoring, used for the leftover walks. It considers departing edges of
            /// pTargetFace and incoming edges of the other triangle walked backwards, with the
            /// vector negated and the walk landing on P1. The chosen step vector goes out through
            /// pStepEdge for the next call, and the result is null when no edge qualifies.
            /// </summary>
            private TrianglePoint GetNaturalMovePoint(BBVector3 pInEdge, BBVector3 pRefNrm, PartFace pTargetFace, out BBVector3 pStepEdge)
            {
                BBVector3 wletV1 = pInEdge;
                wletV1.Normalize();
                double wletAngle = Double.MaxValue;
                pStepEdge = BBVector3.Zero;
                double wletDist = Double.MaxValue;
                TrianglePoint p3Desire = null;

                BBVector3 wletV2;
                BBVector3 v2;
                double wletTestAngle;
                double wletTestDist;
                foreach (TriangleEdge p3Edge in DepartingEdges)
                {
                    if (p3Edge.ParentTriangle == pTargetFace)
                    {
                        wletV2 = p3Edge.Vector;
                        v2 = wletV2.Normalized();

                        wletTestAngle = BBVector3.Dot(wletV1, v2);
                        if (wletTestAngle < -1)
                        {
                            continue;
                        }
                        
                        if (BBVector3.Dot(BBVector3.Cross(wletV1, v2), pRefNrm) <= 0)
                        {
                            wletTestAngle = 1 + (1-wletTestAngle);
                        }
                        
                        if (wletTestAngle < wletAngle - 1E-7)
                        {
                            wletTestDist = wletV2.LengthSquared();
                            wletAngle = wletTestAngle;
                            pStepEdge = wletV2;
                            p3Desire = p3Edge.P2;
                            wletDist = wletTestDist;
                        }
                        else if (Math.Abs(wletTestAngle - wletAngle) < 1E-7)
                        {
                            wletTestDist = wletV2.LengthSquared();
                            if (wletTestDist <= wletDist)
                            {
                                wletAngle = wletTestAngle;
                                pStepEdge = wletV2;
                                p3Desire = p3Edge.P2;
                                wletDist = wletTestDist;
                            }
                        }
                    }
                }

                foreach (TriangleEdge p3Edge in IncomingEdges)
                {
                    if (p3Edge.ParentTriangle == pTargetFace)
                    {
                        continue;
                    }

                    wletV2 = -p3Edge.Vector;
                    v2 = wletV2.Normalized();

                    wletTestAngle = BBVector3.Dot(wletV1, v2);
                    if (wletTestAngle < -1)
                    {
                        continue;
                    }

                    if (BBVector3.Dot(BBVector3.Cross(wletV1, v2), pRefNrm) <= 0)
                    {
                        wletTestAngle = 1 + (1 - wletTestAngle);
                    }

                    if (wletTestAngle < wletAngle - 1E-7)
                    {
                        wletTestDist = wletV2.LengthSquared();
                        wletAngle = wletTestAngle;
                        pStepEdge = wletV2;
                        p3Desire = p3Edge.P1;
                        wletDist = wletTestDist;
                    }
                    else if (Math.Abs(wletTestAngle - wletAngle) < 1E-7)
                    {
                        wletTestDist = wletV2.LengthSquared();
                        if (wletTestDist <= wletDist)
                        {
                            wletAngle = wletTestAngle;
                            pStepEdge = wletV2;
                            p3Desire = p3Edge.P1;
                            wletDist = wletTestDist;
                        }
                    }
                }

                return p3Desire;
            }
            
            /// <summary>
            /// Walks one closed polygon from this node. Each step takes the edge
            /// GetNaturalMovePoint picks after the edge just used, over both triangles' edges, and
            /// marks each node Assigned. The walk ends when it returns to the start; a polygon not
            /// closed within seven nodes gives null.
            /// </summary>
            public LinkedList<TrianglePoint> GetVertexListFromHere_A(TriangleEdge pIncomingEdge, PartFace pStartFace, PartFace pOtherFace)
            {
                LinkedList<TrianglePoint> p3List = new LinkedList<TrianglePoint>();

                TrianglePoint p3Current = this;
                p3List.AddFirst(p3Current);
                p3Current.Assigned = true;
                BBVector3 wletRefNormal = pStartFace.GetContainingPlane().Normal;

                int watchCount = 1;
                TrianglePoint p3LastPoint = p3Current;
                TriangleEdge p3Edge = null;
                p3Current = p3Current.GetNaturalMovePoint(pIncomingEdge, wletRefNormal, out p3Edge);

                while (p3Current != p3LastPoint)
                {
                    p3List.AddLast(p3Current);
                    p3Current.Assigned = true;

                    TriangleEdge wletE;
                    p3Current = p3Current.GetNaturalMovePoint(p3Edge, wletRefNormal, out wletE);
                    p3Edge = wletE;
                    if (++watchCount > 7)
                    {
                        return null;
                    }
                }

                return p3List;

            }
            
            /// <summary>
            /// Like the A walk, but it steps through the vector form, so only source edges forward
            /// and cut edges backward are followed. The same seven-node limit applies.
            /// </summary>
            public LinkedList<TrianglePoint> GetVertexListFromHere_B(TriangleEdge pIncomingEdge, PartFace pStartFace, PartFace pOtherFace)
            {
                LinkedList<TrianglePoint> p3List = new LinkedList<TrianglePoint>();

                TrianglePoint p3Current = this;
                p3List.AddFirst(p3Current);
                p3Current.Assigned = true;
                BBVector3 wletRefNormal = pStartFace.GetContainingPlane().Normal;

                TrianglePoint p3LastPoint = p3Current;
                BBVector3 wletEdger;
                p3Current = p3Current.GetNaturalMovePoint(pIncomingEdge.Vector, wletRefNormal, pStartFace, out wletEdger);

                int watchCount = 1;
                while (p3Current != p3LastPoint)
                {
                    p3List.AddLast(p3Current);
                    p3Current.Assigned = true;

                    p3Current = p3Current.GetNaturalMovePoint(wletEdger, wletRefNormal, pStartFace, out wletEdger);
                    if (++watchCount > 7)
                    {
                        return null;
                    }
                }
				
                return p3List;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as TrianglePoint);
            }

            /// <summary>
            /// Nearly equal positions would usually hash differently, so a constant hash is what
            /// keeps the approximate Equals usable in hash tables: every lookup falls through to
            /// Equals. The cost is that lookups become linear in the table size.
            /// </summary>
            public override int GetHashCode()
            {
                return 1; // Ensures Triangle Edges are hashed properly.
            }

            /// <summary>
            /// Compares the positions coordinate by coordinate with ApproxEquals; this is the
            /// tolerance MakeTrianglePoint relies on when merging nodes.
            /// </summary>
            public bool Equals(TrianglePoint other)
            {
                return ApproxEquals(this.Position.X, other.Position.X)
                       && ApproxEquals(this.Position.Y, other.Position.Y)
                       && ApproxEquals(this.Position.Z, other.Position.Z);
            }
			
			public override string ToString()
			{
				return "TrianglePoint[" + Position + "]";
			}
        }

        /// <summary>
        /// Orders points by their projection onto the edge vector, which is not normalized, scaled
        /// by 100000 and truncated to int. For an edge from (0,0,0) to (2,0,0), points at x=0.5 and
        /// x=1.5 project to 1 and 3; the comparison gives -200000, so the first point sorts
        /// earlier. Projections that differ by less than 1e-5 truncate to 0 and compare as equal.
        /// </summary>
        private class IntersectionSorter : Comparer<TrianglePoint>
        {
            private BBVector3 m_vecStart;
            private BBVector3 m_vecU;

            public IntersectionSorter(BBVector3 pStart, BBVector3 pEnd)
            {
                m_vecStart = pStart;
                m_vecU = pEnd - pStart;
            }

            public override int Compare(TrianglePoint x, TrianglePoint y)
            {
                return (int)Math.Min(Int32.MaxValue, 100000 * BBVector3.Dot(x.Position - m_vecStart, m_vecU)
                                        - 100000 * BBVector3.Dot(y.Position - m_vecStart, m_vecU));
            }

        }

        /// <summary>
        /// Directed edge from P1 to P2 of one triangle. The constructor links it into both
        /// endpoints' edge sets. Intersections collects the nodes Intersect finds on it, which
        /// SplitIntersections later sorts.
        /// </summary>
        private class TriangleEdge : IEquatable<TriangleEdge>
        {
            public TrianglePoint P1;
            public TrianglePoint P2;
            public PartFace ParentTriangle;
            public List<TrianglePoint> Intersections;

            public BBVector3 Vector { get { return P2.Position - P1.Position; } }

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
            /// Finds where this edge meets pEdge and records each point on both edges. If the edges
            /// lie on one line (both parallel tests within 1e-7 of |cos| 1, with a zero-length
            /// offset counting as parallel), every endpoint of either edge that falls within the
            /// other's span is flagged and recorded. Otherwise LinesIntersect looks for a single
            /// crossing. Returns the number of points recorded.
            /// </summary>
            public int Intersect(TriangleEdge pEdge, Dictionary<TrianglePoint, TrianglePoint> pDict)
            {
                int intersections = 0;

                BBVector3 parallel = this.P2.Position - this.P1.Position;
                BBVector3 v1 = parallel.Normalized();
                double p1length = (this.P2.Position - this.P1.Position).LengthSquared();
                BBVector3 v2 = pEdge.P2.Position - pEdge.P1.Position;
                BBVector3 p2 = v2.Normalized();
                double p2length = (pEdge.P2.Position - pEdge.P1.Position).LengthSquared();
                bool dummy = false;
                if (PartFace.AreAcuteParallelNormalVectors(v1, p2, out dummy) > -0.5 && PartFace.AreAcuteParallelNormalVectors(v1, pEdge.P1.Position - this.P1.Position, out dummy) > -0.5)
                {
                    double distTest = BBVector3.Dot(v1, pEdge.P1.Position - this.P1.Position);
                    // distTest is the endpoint's signed projection along this edge. It must exceed
                    // -s_dMinDistance, and its square must stay below the squared length plus
                    // tolerance. Take this edge from (0,0,0) to (4,0,0) and pEdge from (2,0,0) to
                    // (6,0,0). pEdge.P1 projects to 2 (kept) and P2 to 6 (36 > 16, dropped).
                    // this.P1 projects onto pEdge at -2 (dropped) and this.P2 at 2 (kept).
                    if (distTest > -s_dMinDistance && distTest * distTest < p1length + s_dMinDistance)
                    {
                        pEdge.P1.Flag = pEdge.P1.Flag | PointFlag.Intersection;
                        Intersections.Add(pEdge.P1);
                        pEdge.Intersections.Add(pEdge.P1);
                        intersections++;
                    }
                    distTest = BBVector3.Dot(v1, pEdge.P2.Position - this.P1.Position);
                    if (distTest > -s_dMinDistance && distTest * distTest < p1length + s_dMinDistance)
                    {
                        pEdge.P2.Flag = pEdge.P2.Flag | PointFlag.Intersection;
                        Intersections.Add(pEdge.P2);
                        pEdge.Intersections.Add(pEdge.P2);
                        intersections++;
                    }

                    distTest = BBVector3.Dot(p2, this.P1.Position - pEdge.P1.Position);
                    if (distTest > -s_dMinDistance && distTest * distTest < p2length + s_dMinDistance)
                    {
                        this.P1.Flag = this.P1.Flag | PointFlag.Intersection;
                        Intersections.Add(this.P1);
                        pEdge.Intersections.Add(this.P1);
                        intersections++;
                    }
                    distTest = BBVector3.Dot(p2, this.P2.Position - pEdge.P1.Position);
                    if (distTest > -s_dMinDistance && distTest * distTest < p2length + s_dMinDistance)
                    {
                        this.P2.Flag = this.P2.Flag | PointFlag.Intersection;
                        Intersections.Add(this.P2);
                        pEdge.Intersections.Add(this.P2);
                        intersections++;
                    }
                    
                    return intersections;
                }

                // Not Parallel, use classic intersection method...
                BBVector3 v;

                // Otherwise the two segments must meet within tolerance. The crossing is merged
                // with any existing node at that spot and flagged as an Intersection.
                if (LinesIntersect(this.P1.Position, this.P2.Position, pEdge.P1.Position, pEdge.P2.Position, out v))
                {
                    var p3Inter = MakeTrianglePoint(v, PointFlag.Intersection, pDict);
                    Intersections.Add(p3Inter);
                    pEdge.Intersections.Add(p3Inter);
                    intersections++;
                }

                return intersections;
            }

            /// <summary>
            /// Replaces this edge in the node graph with a chain through its sorted intersections.
            /// It unlinks itself from P1 and P2, then links P1, each distinct node, and P2 with new
            /// edges of the same triangle. A node equal to the previous one, including one equal to
            /// P1, is skipped, and the closing edge is skipped when the last node is P2, so no
            /// zero-length link appears. New edges link themselves in their constructor, so the
            /// explicit Adds find an equal entry already present.
            /// </summary>
            public void SplitIntersections()
            {
                if (Intersections.Count > 1)
                {
                    Intersections.Sort(new IntersectionSorter(P1.Position, P2.Position));
                }

                P1.DepartingEdges.Remove(this);
                P2.IncomingEdges.Remove(this);

                TrianglePoint p3Previous = P1;

                TriangleEdge p3Edge;
                foreach (TrianglePoint pPoint in Intersections)
                {
                    if (p3Previous == pPoint)
                    {
                        continue;
                    }

                    p3Edge = new TriangleEdge(p3Previous, pPoint, ParentTriangle);
                    p3Previous.DepartingEdges.Add(p3Edge);
                    pPoint.IncomingEdges.Add(p3Edge);
                    p3Previous = pPoint;
                }

                if (p3Previous != P2)
                {
                    p3Edge = new TriangleEdge(p3Previous, P2, ParentTriangle);
                    p3Previous.DepartingEdges.Add(p3Edge);
                    P2.IncomingEdges.Add(p3Edge);
                }
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as TriangleEdge);
            }

            /// <summary>
            /// TrianglePoint always hashes to 1, so this reduces to 11 plus 100 times the parent
            /// face's hash. Edges of one triangle therefore share a hash, and set membership is
            /// decided by Equals: same node objects and same parent.
            /// </summary>
            public override int GetHashCode()
            {
                return (P1.GetHashCode() * 10) + P2.GetHashCode() + (ParentTriangle.GetHashCode() * 100);
            }

            public bool Equals(TriangleEdge other)
            {
                return this.P1 == other.P1 && this.P2 == other.P2 && this.ParentTriangle == other.ParentTriangle;
            }
        }

        /// <summary>
        /// Closest points of two lines: r_numer is the parameter along A→B and r_denom the
        /// parameter along C→D. A segment whose squared length is below 1e-7, or lines with a
        /// denominator below 1e-6 (near-parallel), give false. The two flags confine each parameter
        /// to [0,1] with a 1e-6 margin, clamping values inside that margin. The result is true when
        /// the closest points' squared distance is below s_dMinDistance. For A=(0,0,0), B=(2,0,0),
        /// C=(1,-1,0), D=(1,1,0), both parameters are 0.5 and the intersection is (1,0,0).
        /// </summary>
        private static bool LinesIntersect(BBVector3 pA, BBVector3 pB, BBVector3 pC, BBVector3 pD, out BBVector3 pIntersection, bool pSegmentIP = true, bool pSegmentEP = true)
        {
            pIntersection = BBVector3.Zero;

            BBVector3 vecV1 = pA - pC;
            BBVector3 vecV2 = pD - pC;

            if (vecV2.LengthSquared() < 1E-7)
            {
                return false;
            }

            BBVector3 vecV3 = pB - pA;

            if (vecV3.LengthSquared() < 1E-7)
            {
                return false;
            }

            double dot1 = vecV1.X * vecV2.X + vecV1.Y * vecV2.Y + vecV1.Z * vecV2.Z;
            double dot2 = vecV2.X * vecV3.X + vecV2.Y * vecV3.Y + vecV2.Z * vecV3.Z;
            double dot3 = vecV1.X * vecV3.X + vecV1.Y * vecV3.Y + vecV1.Z * vecV3.Z;
            double dot4 = vecV2.X * vecV2.X + vecV2.Y * vecV2.Y + vecV2.Z * vecV2.Z;
            double dot5 = vecV3.X * vecV3.X + vecV3.Y * vecV3.Y + vecV3.Z * vecV3.Z;
            double thresh = 0.000001;

            double denom = dot5 * dot4 - dot2 * dot2;

            if (Math.Abs(denom) < thresh)
            {
                //collinear or parallel
                return false;
            }

            double numer = dot1 * dot2 - dot3 * dot4;

            double r_numer = numer / denom;

            double r_denom = (dot1 + dot2 * r_numer) / dot4;


            if (pSegmentIP)
            {
                if (r_numer < -thresh || r_numer > 1 + thresh)
                {
                    return false;
                }
                if (r_numer < thresh || r_numer > 1 - thresh)
                {
                    r_numer = Math.Max(0, Math.Min(r_numer, 1));
                }
            }

            if (pSegmentEP)
            {
                if (r_denom < -thresh || r_denom > 1 + thresh)
                {
                    return false;
                }
                if (r_denom < thresh || r_denom > 1 - thresh)
                {
                    r_denom = Math.Max(0, Math.Min(r_denom, 1));
                }
            }

            pIntersection = pA + vecV3 * r_numer;

            BBVector3 v1 = pC + vecV2 * r_denom;

            return (pIntersection - v1).LengthSquared() < s_dMinDistance;
        }
        #endregion

        #endregion

        #region Cut Methods

        /// <summary>
        /// Splits this face along the plane of pFace, first giving this face the Cut bit. Coplanar
        /// faces go to FractureAdaptiveWedge. Otherwise the plane must cross two of this face's
        /// edges at distinct points v0 and v1. pFace's own crossing with this face's plane (p3CutA,
        /// p3CutB) must also overlap v0–v1 on one line, checked by CanExtrudeOntoTriangle. If so,
        /// the face becomes three pieces: the cut-off corner and two triangles covering the
        /// remaining quad. Any failed test returns null, leaving the face whole but carrying the
        /// Cut bit.
        /// </summary>
        private PartFace[] CutAgainstFace(PartFace pFace)
        {
            BBVector3 v0;
            BBVector3 v1;
            BBVector3 p3CutA;
            BBVector3 p3CutB;
            double v2 = 0;
            m_eFaceType |= FaceFlags.Cut;
            BBPlane p3SrcPlane = GetContainingPlane();
            BBPlane p3CutPlane = pFace.GetContainingPlane();
            double p3DotP = BBVector3.Dot(p3SrcPlane.Normal, p3CutPlane.Normal);
            if ((p3DotP > 0.99999999 && ApproxEquals(p3SrcPlane.Distance, p3CutPlane.Distance)) ||
                (p3DotP < -0.99999999 && ApproxEquals(p3SrcPlane.Distance, -p3CutPlane.Distance)))
            {
                pFace.DuplicateByPlane(p3SrcPlane);
                bool wletOrientation = p3DotP > 0;
                var wletVal = FractureAdaptiveWedge(pFace, this, wletOrientation);
                if (wletVal != null)
                {
                    return wletVal;
                }
            }
            else if (MeshUtility.IntersectsBetween(p3CutPlane, m_p3Verts[0], m_p3Verts[1], out v0))
            {
                if (MeshUtility.IntersectsBetween(p3CutPlane, m_p3Verts[1], m_p3Verts[2], out v1))
                {
                    if (IsDistinct(v0, v1) && pFace.IsPointInTriangle(p3SrcPlane, out p3CutA, out p3CutB) && CanExtrudeOntoTriangle(v0, v1, p3CutA, p3CutB, ref v2))
                    {
                        // The plane crosses edges 0–1 and 1–2, cutting off corner 1. With corners
                        // (0,0,0), (2,0,0), (0,2,0) and the plane x = 1, v0 = (1,0,0) and v1 =
                        // (1,1,0). The pieces (1,0,0),(2,0,0),(1,1,0), then
                        // (0,0,0),(1,0,0),(0,2,0), then (1,0,0),(1,1,0),(0,2,0) have areas 0.5, 1
                        // and 0.5, adding up to the whole 2. All keep the original winding and
                        // copy the label, which now includes Cut.
                        PartFace[] p3FracFaces = new PartFace[3];
						p3FracFaces[0] = new PartFace(v0, m_p3Verts[1], v1, m_eFaceType);
						p3FracFaces[1] = new PartFace(m_p3Verts[0], v0, m_p3Verts[2], m_eFaceType);
						p3FracFaces[2] = new PartFace(v0, v1, m_p3Verts[2], m_eFaceType);
                        
                        if (CheckForDegenerates(ref p3FracFaces, this))
                        {
							return p3FracFaces;
						}
					}
                }
                else
                {
                    if (!MeshUtility.IntersectsBetween(p3CutPlane, m_p3Verts[2], m_p3Verts[0], out v1))
                    {
                        return null;
                    }

                    if (IsDistinct(v0, v1) && pFace.IsPointInTriangle(p3SrcPlane, out p3CutA, out p3CutB) && CanExtrudeOntoTriangle(v0, v1, p3CutA, p3CutB, ref v2))
                    {
						// The plane crosses edges 0–1 and 2–0, cutting off corner 0. The remaining
						// quad v0, corner 1, corner 2, v1 is split along v0–corner 2.
						PartFace[] p3FracFaces = new PartFace[3];
						p3FracFaces[0] = new PartFace(m_p3Verts[0], v0, v1, m_eFaceType);
						p3FracFaces[1] = new PartFace(m_p3Verts[1], m_p3Verts[2], v0, m_eFaceType);
						p3FracFaces[2] = new PartFace(v0, m_p3Verts[2], v1, m_eFaceType);
						
						if (CheckForDegenerates(ref p3FracFaces, this))
						{
							return p3FracFaces;
						}
                    }
                }
            }
            else if (MeshUtility.IntersectsBetween(p3CutPlane, m_p3Verts[1], m_p3Verts[2], out v1))
            {
                if (!MeshUtility.IntersectsBetween(p3CutPlane, m_p3Verts[2], m_p3Verts[0], out v0))
                {
                    return null;
                }

                if (IsDistinct(v0, v1) && pFace.IsPointInTriangle(p3SrcPlane, out p3CutA, out p3CutB) && CanExtrudeOntoTriangle(v0, v1, p3CutA, p3CutB, ref v2))
                {
					// The plane crosses edges 1–2 and 2–0, cutting off corner 2. The quad corner
					// 0, corner 1, v1, v0 is split along corner 0–v1.
					PartFace[] p3FracFaces = new PartFace[3];
					p3FracFaces[0] = new PartFace(v1, m_p3Verts[2], v0, m_eFaceType);
					p3FracFaces[1] = new PartFace(m_p3Verts[0], m_p3Verts[1], v1, m_eFaceType);
					p3FracFaces[2] = new PartFace(m_p3Verts[0], v1, v0, m_eFaceType);
					
					if (CheckForDegenerates(ref p3FracFaces, this))
					{
						return p3FracFaces;
					}
                }
            }
			else
			{
				m_eFaceType |= FaceFlags.Cut;
			}

            return null;
        }
		#endregion	
	
        #region Color Section
        /// <summary>
        /// Colors two faces that share part of an edge, each from the other. Pairs where both are
        /// already colored are skipped, and so are pairs with matching planes, for which the side
        /// test would give zero. The nine edge pairings are tried in order, and the first
        /// overlapping one decides. The last argument names the other face's corner that is off the
        /// shared edge. When pFace0's edge 0–1 matches pFace1's edge 1–2, pFace1 receives pFace0's
        /// corner 2 and pFace0 receives pFace1's corner 0.
        /// </summary>
        private static void CalculateEdgeInteriorForBoth(PartFace pFace0, PartFace pFace1)
        {
            if ( ( ( (pFace0.m_eFaceType & FaceFlags.Exterior) == FaceFlags.Exterior ||
                   (pFace0.m_eFaceType & FaceFlags.Interior) == FaceFlags.Interior  ) &&
                   ( (pFace1.m_eFaceType & FaceFlags.Exterior) == FaceFlags.Exterior ||
                   (pFace1.m_eFaceType & FaceFlags.Interior) == FaceFlags.Interior  ) ) ||
                   ApproxEquals(pFace0.GetContainingPlane(), pFace1.GetContainingPlane()) )
            {
                return;
            }
            double dCache = 0;

            if ( CanExtrudeOntoTriangle(pFace0.m_p3Verts[0], pFace0.m_p3Verts[1], pFace1.m_p3Verts[0], pFace1.m_p3Verts[1], ref dCache) )
            {
                CalculateEdgeInteriorForEdge(pFace1, pFace0, EdgeID.E01, 2);
                CalculateEdgeInteriorForEdge(pFace0, pFace1, EdgeID.E01, 2);

                return;
            }

            if (CanExtrudeOntoTriangle(pFace0.m_p3Verts[0], pFace0.m_p3Verts[1], pFace1.m_p3Verts[1], pFace1.m_p3Verts[2], ref dCache))
            {
                CalculateEdgeInteriorForEdge(pFace1, pFace0, EdgeID.E12, 2);
                CalculateEdgeInteriorForEdge(pFace0, pFace1, EdgeID.E01, 0);

                return;
            }

            if (CanExtrudeOntoTriangle(pFace0.m_p3Verts[0], pFace0.m_p3Verts[1], pFace1.m_p3Verts[2], pFace1.m_p3Verts[0], ref dCache))
            {
                CalculateEdgeInteriorForEdge( pFace1, pFace0, EdgeID.E20, 2 );
                CalculateEdgeInteriorForEdge(pFace0, pFace1, EdgeID.E01, 1);

                return;
            }

            if (CanExtrudeOntoTriangle(pFace0.m_p3Verts[1], pFace0.m_p3Verts[2], pFace1.m_p3Verts[0], pFace1.m_p3Verts[1], ref dCache))
            {
                CalculateEdgeInteriorForEdge(pFace1, pFace0, EdgeID.E01, 0);
                CalculateEdgeInteriorForEdge(pFace0, pFace1, EdgeID.E12, 2);

                return;
            }

            if (CanExtrudeOntoTriangle(pFace0.m_p3Verts[1], pFace0.m_p3Verts[2], pFace1.m_p3Verts[1], pFace1.m_p3Verts[2], ref dCache))
            {
                CalculateEdgeInteriorForEdge(pFace1, pFace0, EdgeID.E12, 0);
                CalculateEdgeInteriorForEdge(pFace0, pFace1, EdgeID.E12, 0);

                return;
            }

            if (CanExtrudeOntoTriangle(pFace0.m_p3Verts[1], pFace0.m_p3Verts[2], pFace1.m_p3Verts[2], pFace1.m_p3Verts[0], ref dCache))
            {
                CalculateEdgeInteriorForEdge(pFace1, pFace0, EdgeID.E20, 0);
                CalculateEdgeInteriorForEdge(pFace0, pFace1, EdgeID.E12, 1);

                return;
            }

            if (CanExtrudeOntoTriangle(pFace0.m_p3Verts[2], pFace0.m_p3Verts[0], pFace1.m_p3Verts[0], pFace1.m_p3Verts[1], ref dCache))
            {
                CalculateEdgeInteriorForEdge(pFace1, pFace0, EdgeID.E01, 1);
                CalculateEdgeInteriorForEdge(pFace0, pFace1, EdgeID.E20, 2);

                return;
            }

            if (CanExtrudeOntoTriangle(pFace0.m_p3Verts[2], pFace0.m_p3Verts[0], pFace1.m_p3Verts[1], pFace1.m_p3Verts[2], ref dCache))
            {
                CalculateEdgeInteriorForEdge(pFace1, pFace0, EdgeID.E12, 1);
                CalculateEdgeInteriorForEdge(pFace0, pFace1, EdgeID.E20, 0);

                return;
            }

            if (CanExtrudeOntoTriangle(pFace0.m_p3Verts[2], pFace0.m_p3Verts[0], pFace1.m_p3Verts[2], pFace1.m_p3Verts[0], ref dCache))
            {
                CalculateEdgeInteriorForEdge(pFace1, pFace0, EdgeID.E20, 1);
                CalculateEdgeInteriorForEdge(pFace0, pFace1, EdgeID.E20, 1);

                return;
            }
        }

        /// <summary>
        /// Decides whether segments A–B and C–D lie on one line and overlap with positive length,
        /// and scores the match. Four parallel tests between the segment directions and their cross
        /// connections must each return above -0.5. A zero-length A–B or C–D ends the test at the
        /// first call. A zero-length connector in a later call counts as parallel, so shared
        /// endpoints pass.
        /// </summary>
        private static bool CanExtrudeOntoTriangle(BBVector3 pA, BBVector3 pB, BBVector3 pC, BBVector3 pD, ref double pCache)
        {
            bool bCoIncident = false;

            double wletTest = AreAcuteParallelNormalVectors(pA - pB, pC - pD, out bCoIncident);
            if (bCoIncident)
            {
                return false;
            }

            if (wletTest < -0.5)
            {
                return false;
            }

            wletTest += AreAcuteParallelNormalVectors(pA - pC, pB - pD, out bCoIncident);
            if (wletTest < -0.5)
            {
                return false;
            }

            wletTest += AreAcuteParallelNormalVectors(pA - pD, pB - pC, out bCoIncident);
            if (wletTest < -0.5)
            {
                return false;
            }

            wletTest += AreAcuteParallelNormalVectors(pA - pB, pB - pD, out bCoIncident);
            if (wletTest < -0.5)
            {
                return false;
            }

            // The overlap is measured on one axis: X when the two segments together span most
            // along X, else Y when its span exceeds Z, else Z. Segments along y = x in the XY
            // plane tie on X and Y and are measured on Y. Ends that only meet, one maximum
            // approximately equal to the other's minimum, do not count as overlap.
            double wletAMIN, wletAMAX, wletBMIN, wletBMAX;

            double dx = Math.Abs(pA.X - pB.X) + Math.Abs(pC.X - pD.X);
            double dy = Math.Abs(pA.Y - pB.Y) + Math.Abs(pC.Y - pD.Y);
            double dz = Math.Abs(pA.Z - pB.Z) + Math.Abs(pC.Z - pD.Z);

            if (dx > dy && dx > dz)
            {
                wletAMIN = pA.X < pB.X ? pA.X : pB.X;
                wletAMAX = pA.X > pB.X ? pA.X : pB.X;

                wletBMIN = (pC.X < pD.X ? pC.X : pD.X);
                wletBMAX = (pC.X > pD.X ? pC.X : pD.X);
            }
            else if (dy > dz && dy > dz)
            {
                wletAMIN = (pA.Y < pB.Y ? pA.Y : pB.Y);
                wletAMAX = (pA.Y > pB.Y ? pA.Y : pB.Y);

                wletBMIN = (pC.Y < pD.Y ? pC.Y : pD.Y);
                wletBMAX = (pC.Y > pD.Y ? pC.Y : pD.Y);
            }
            else
            {
                wletAMIN = (pA.Z < pB.Z ? pA.Z : pB.Z);
                wletAMAX = (pA.Z > pB.Z ? pA.Z : pB.Z);

                wletBMIN = (pC.Z < pD.Z ? pC.Z : pD.Z);
                wletBMAX = (pC.Z > pD.Z ? pC.Z : pD.Z);
            }

            if (ApproxEquals(wletAMAX, wletBMIN) || ApproxEquals(wletBMAX, wletAMIN))
            {
                return false;
            }

            double wletFinalRanking;

            // Score: the parallel terms (0 or just below) minus how much longer the longer segment
            // is than the shorter; lengths 2 and 1 give a ratio of 2 and a score near -1. pCache
            // keeps the highest score of any overlapping call. CheckAdjacency hands that score to
            // AddEdgeEntry as the strength of the tree vote.
            BBVector3 v2 = (pB - pA);
            wletFinalRanking = v2.Length();
            double wletLenV = (pD - pC).Length();
            double wletDiv = Math.Max(wletFinalRanking/wletLenV, wletLenV/wletFinalRanking);
            wletTest -= wletDiv - 1;
            
            if ((wletAMIN < wletBMAX && wletBMIN < wletAMAX))
            {
                if (wletTest > pCache)
                {
                    pCache = wletTest;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the absolute tolerance s_dMinDistance when either value is exactly zero. Otherwise
        /// it uses the larger of s_dMinDistance and 5e-6 of |pFirst|, so large values compare
        /// relatively. With s_dMinDistance at 1e-6, 1000 and 1000.004 differ by 0.004, which is
        /// below 0.005, so they count as equal. The relative bound scales with pFirst only.
        /// </summary>
        internal static bool ApproxEquals(double pFirst, double pSecond)
        {
            if (pFirst == 0)
            {
                return Math.Abs(pSecond) < s_dMinDistance;
            }
            else if (pSecond == 0)
            {
                return Math.Abs(pFirst) < s_dMinDistance;
            }
            return pFirst == pSecond || Math.Abs(pFirst - pSecond) < Math.Max(s_dMinDistance, Math.Abs(pFirst) * 0.000005);
        }

        /// <summary>
        /// Planes match when their normals are within 1e-6 of dot 1 and their distances agree. They
        /// also match when the normals are antiparallel and the distances are opposite, because
        /// flipping a normal negates the distance of the same plane.
        /// </summary>
        private static bool ApproxEquals(BBPlane pFirst, BBPlane pSecond)
        {
            double wletDot = BBVector3.Dot(pFirst.Normal, pSecond.Normal);
            return (wletDot > 0.999999 && ApproxEquals(pFirst.Distance, pSecond.Distance)) ||
                   (wletDot < -0.999999 && ApproxEquals(pFirst.Distance, -pSecond.Distance));
        }

        /// <summary>
        /// True when the endpoints match within s_dMinDistance in either direction.
        /// </summary>
        private static bool EdgesEqual(BBVector3 pA, BBVector3 pB, BBVector3 pC, BBVector3 pD)
        {
            return (BBVector3.Compare(pA, pC, s_dMinDistance) && BBVector3.Compare(pB, pD, s_dMinDistance)) ||
                   (BBVector3.Compare(pA, pD, s_dMinDistance) && BBVector3.Compare(pB, pC, s_dMinDistance));
        }

        /// <summary>
        /// True when C–D is parallel to A–B and C lies on the line through A–B but not at A. The
        /// last call's coincident flag is set when C–A is no longer than s_dMinDistance. Only the
        /// line is tested, not the span, so C may lie beyond B.
        /// </summary>
        private static bool PointOnEdge(BBVector3 pA, BBVector3 pB, BBVector3 pC, BBVector3 pD)
        {
            bool wl;
            return AreAcuteParallelNormalVectors(pB - pA, pD - pC, out wl) > -0.5 &&
                   AreAcuteParallelNormalVectors(pB - pA, pC - pA, out wl) > -0.5 && !wl;
        }

        /// <summary>
        /// Returns 0 when the vectors are parallel or antiparallel (|cos| rounds to 1 or above), a
        /// small negative value when |cos| is within 1e-7 below 1, and -1 otherwise; callers
        /// compare the result with -0.5. When either vector is no longer than s_dMinDistance, it
        /// sets pCoIncident and returns 0. (1,0,0) with (-3,0,0) gives 0; (1,0,0) with (1,1,0) has
        /// |cos| ≈ 0.707 and gives -1.
        /// </summary>
        private static double AreAcuteParallelNormalVectors(BBVector3 pO, BBVector3 pX, out bool pCoIncident)
        {
            double wletO = pO.Length();
            double wletX = pX.Length();

            if (wletO > s_dMinDistance && wletX > s_dMinDistance)
            {
                double wletDenom = wletO * wletX;
                pCoIncident = false;
                double wletRet = Math.Abs(BBVector3.Dot(pO, pX) / (wletDenom)) - 1;
                if (wletRet >= 0)
                {
                    return 0;
                }
                else if (wletRet < -0.0000001)
                {
                    return -1;
                }
                else
                {
                    return wletRet;
                }
            }

            pCoIncident = true;
            return 0;
        }

        #endregion

        #region Public surface area

        internal BBBoundingBox GetBoundingBox()
        {
            return m_p3BoundingBox;
        }

        internal BBBoundingBox GetRelaxedBounds()
        {
            return m_p3RelaxedBounds;
        }

        /// <summary>
        /// Built from the current corners on every call, so it reflects in-place edits.
        /// </summary>
        internal BBPlane GetContainingPlane()
        {
            return new BBPlane(m_p3Verts[0], m_p3Verts[1], m_p3Verts[2]);
        }

        internal FaceFlags GetFaceFlags()
        {
            return m_eFaceType;
        }

        internal void SetFaceFlags(FaceFlags pFlags)
        {
            m_eFaceType = pFlags;
        }

        /// <summary>
        /// Swaps corners 0 and 2 to reverse the winding. The point set is unchanged, so both boxes
        /// stay valid.
        /// </summary>
        private void ReverseOrientation()
        {
            BBVector3 wletTmp = m_p3Verts[0];
            m_p3Verts[0] = m_p3Verts[2];
            m_p3Verts[2] = wletTmp;
        }
        #endregion

        #region Adjacency Section

        /// <summary>
        /// Prints a letter only for an exact flag match: Interior (3), Exterior (5) or Cut (1). Any
        /// other value, including Normal or both labels together, prints N.
        /// </summary>
        public override string ToString()
		{
			string wletVal = "PartFace[";
			wletVal += this.m_eFaceType == FaceFlags.Interior ? "I" : this.m_eFaceType == FaceFlags.Exterior ? "E" : this.m_eFaceType == FaceFlags.Cut ? "C" : "N";
			return wletVal + "] : " + m_p3Verts[0] + " " + m_p3Verts[1] + " " + m_p3Verts[2];
		}
		
		/// <summary>
		/// Links the two faces both ways, creating their sets on first use. Each colored face then
		/// votes its label to the other, and the vote replaces the receiver's tree label only when
		/// pTightness beats the score it already holds. A repeat link arrives with score -1 and so
		/// changes nothing.
		/// </summary>
		private void AddEdgeEntry(PartFace pEdge, double pTightness)
        {
            if (m_oAdjacent == null)
            {
                m_oAdjacent = new HashSet<PartFace>();
            }
            if (!m_oAdjacent.Contains(pEdge))
            {
                m_oAdjacent.Add(pEdge);
            }
            if (pEdge.m_oAdjacent == null)
            {
                pEdge.m_oAdjacent = new HashSet<PartFace>();
            }
            if (!pEdge.m_oAdjacent.Contains(this))
            {
                pEdge.m_oAdjacent.Add(this);
            }

            if ( (pEdge.m_eFaceType & FaceFlags.Exterior) == FaceFlags.Exterior ||
                 (pEdge.m_eFaceType & FaceFlags.Interior) == FaceFlags.Interior )
            {
                if (m_dTreeTightness < pTightness)
                {
                    m_eTreeFlags = pEdge.m_eFaceType;
                    m_dTreeTightness = pTightness;
                }
            }

            if ((m_eFaceType & FaceFlags.Exterior) == FaceFlags.Exterior ||
                (m_eFaceType & FaceFlags.Interior) == FaceFlags.Interior)
            {
                if (pEdge.m_dTreeTightness < pTightness)
                {
                    pEdge.m_eTreeFlags = m_eFaceType;
                    pEdge.m_dTreeTightness = pTightness;
                }
            }
        }

        /// <summary>
        /// Treats two faces as adjacent when they are already linked. They also count when their
        /// relaxed boxes overlap and some edge of pEdge lies along some edge of this face with
        /// overlap. The nine pairings are tried in order, and the first hit wins. pAdjacency
        /// returns its score (-1 when only the existing link matched), and pAdjacencyType returns
        /// the pairing.
        /// </summary>
        private bool CheckAdjacency(PartFace pEdge, out double pAdjacency, out AdjacencyType pAdjacencyType)
        {
            pAdjacencyType = AdjacencyType.None;
            pAdjacency = -1;

            if (m_oAdjacent != null && m_oAdjacent.Contains(pEdge))
            {
                return true;
            }

            // Axis-separation test on the padded boxes: any axis where one box ends before the
            // other starts rules the pair out.
            if (m_p3RelaxedBounds.Minimum.X > pEdge.m_p3RelaxedBounds.Maximum.X ||
                m_p3RelaxedBounds.Minimum.Y > pEdge.m_p3RelaxedBounds.Maximum.Y ||
                m_p3RelaxedBounds.Minimum.Z > pEdge.m_p3RelaxedBounds.Maximum.Z ||
                m_p3RelaxedBounds.Maximum.X < pEdge.m_p3RelaxedBounds.Minimum.X ||
                m_p3RelaxedBounds.Maximum.Y < pEdge.m_p3RelaxedBounds.Minimum.Y ||
                m_p3RelaxedBounds.Maximum.Z < pEdge.m_p3RelaxedBounds.Minimum.Z)
            {
                return false;
            }

            if( CanExtrudeOntoTriangle(pEdge.m_p3Verts[0], pEdge.m_p3Verts[1], m_p3Verts[0], m_p3Verts[1], ref pAdjacency)) // EDGE01 -E01
            {
                pAdjacencyType = AdjacencyType.adj0101;
                return true;
            }

            if (CanExtrudeOntoTriangle(pEdge.m_p3Verts[0], pEdge.m_p3Verts[1], m_p3Verts[1], m_p3Verts[2], ref pAdjacency)) // EDGE01 -E12
            {
                pAdjacencyType = AdjacencyType.adj1201;
                return true;
            }

            if (CanExtrudeOntoTriangle(pEdge.m_p3Verts[0], pEdge.m_p3Verts[1], m_p3Verts[2], m_p3Verts[0], ref pAdjacency)) //EDGE01 - E20
            {
                pAdjacencyType = AdjacencyType.adj2001;
                return true;
            }

            if (CanExtrudeOntoTriangle(pEdge.m_p3Verts[1], pEdge.m_p3Verts[2], m_p3Verts[0], m_p3Verts[1], ref pAdjacency))  // EDGE12 - E01
            {
				pAdjacencyType = AdjacencyType.adj0112;
                return true;
            }

            if (CanExtrudeOntoTriangle(pEdge.m_p3Verts[1], pEdge.m_p3Verts[2], m_p3Verts[1], m_p3Verts[2], ref pAdjacency))  // EDGE12 - E12
            {
                pAdjacencyType = AdjacencyType.adj1212;
                return true;
            }

            if (CanExtrudeOntoTriangle(pEdge.m_p3Verts[1], pEdge.m_p3Verts[2], m_p3Verts[2], m_p3Verts[0], ref pAdjacency))  // EDGE12 - E20
            {
				pAdjacencyType = AdjacencyType.adj2012;
                return true;
            }

            if (CanExtrudeOntoTriangle(pEdge.m_p3Verts[2], pEdge.m_p3Verts[0], m_p3Verts[0], m_p3Verts[1], ref pAdjacency))  // EDGE20 - E01
            {
                pAdjacencyType = AdjacencyType.adj0120;
                return true;
            }

            if (CanExtrudeOntoTriangle(pEdge.m_p3Verts[2], pEdge.m_p3Verts[0], m_p3Verts[1], m_p3Verts[2], ref pAdjacency))  // EDGE20 - E12
            {
				pAdjacencyType = AdjacencyType.adj1220;
                return true;
            }

            if (CanExtrudeOntoTriangle(pEdge.m_p3Verts[2], pEdge.m_p3Verts[0], m_p3Verts[2], m_p3Verts[0], ref pAdjacency))  // EDGE20 - E20
            {
				pAdjacencyType = AdjacencyType.adj2020;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decides whether two adjacent faces can merge into one triangle. They must share a plane
        /// and have identical flags, and their matched edges must have the same endpoints. One of
        /// this face's other edges must also continue in line with one of the neighbour's other
        /// edges. The result names that collinear pair in adjXXYY form for OptimizeAdjacency; None
        /// blocks the merge.
        /// </summary>
        private static AdjacencyType CheckAdjacencyOptimization(PartFace pSrcFace, PartFace pCompareFace, AdjacencyType pAdjacencyType)
        {
            if ( !PartFace.ApproxEquals(pSrcFace.GetContainingPlane(), pCompareFace.GetContainingPlane()) )
            {
                return AdjacencyType.None;
            }
            else
            {
                if ( pSrcFace.GetFaceFlags() != pCompareFace.GetFaceFlags() )
                {
                    return AdjacencyType.None;
                }
            }

            switch (pAdjacencyType)
            {
                case AdjacencyType.adj0101:
                    // Both cases below require the shared edges to match end to end. If this
                    // face's edge 2–0 runs along the neighbour's edge 1–2, corner 0 can move out
                    // to the neighbour's corner 2 (adj2012). If edge 2–1 runs along its edge 0–2,
                    // corner 1 moves there instead (adj1220).
                    if (EdgesEqual(pSrcFace.m_p3Verts[0], pSrcFace.m_p3Verts[1], pCompareFace.m_p3Verts[0], pCompareFace.m_p3Verts[1]))
                    {
                        if (PointOnEdge(pSrcFace.m_p3Verts[2], pSrcFace.m_p3Verts[0], pCompareFace.m_p3Verts[1], pCompareFace.m_p3Verts[2]))
                        {
                            return AdjacencyType.adj2012;
                        }

                        if (PointOnEdge(pSrcFace.m_p3Verts[2], pSrcFace.m_p3Verts[1], pCompareFace.m_p3Verts[0], pCompareFace.m_p3Verts[2]))
                        {
                            return AdjacencyType.adj1220;
                        }
                    }
                    break;

                case AdjacencyType.adj0112:
                    if (EdgesEqual(pSrcFace.m_p3Verts[0], pSrcFace.m_p3Verts[1], pCompareFace.m_p3Verts[1], pCompareFace.m_p3Verts[2]))
                    {
                        if (PointOnEdge(pSrcFace.m_p3Verts[2], pSrcFace.m_p3Verts[0], pCompareFace.m_p3Verts[2], pCompareFace.m_p3Verts[0]))
                        {
                            return AdjacencyType.adj2020;
                        }

                        if (PointOnEdge(pSrcFace.m_p3Verts[2], pSrcFace.m_p3Verts[1], pCompareFace.m_p3Verts[1], pCompareFace.m_p3Verts[0]))
                        {
                            return AdjacencyType.adj1201;
                        }
                    }          
                    break;

                case AdjacencyType.adj0120:
                    if (EdgesEqual(pSrcFace.m_p3Verts[0], pSrcFace.m_p3Verts[1], pCompareFace.m_p3Verts[2], pCompareFace.m_p3Verts[0]))
                    {
                        if (PointOnEdge(pSrcFace.m_p3Verts[2], pSrcFace.m_p3Verts[0], pCompareFace.m_p3Verts[0], pCompareFace.m_p3Verts[1]))
                        {
                            return AdjacencyType.adj2001;
                        }

                        if (PointOnEdge(pSrcFace.m_p3Verts[2], pSrcFace.m_p3Verts[1], pCompareFace.m_p3Verts[2], pCompareFace.m_p3Verts[1]))
                        {
                            return AdjacencyType.adj1212;
                        }
                    }                    
                    break;

                case AdjacencyType.adj1201:
                    if (EdgesEqual(pSrcFace.m_p3Verts[1], pSrcFace.m_p3Verts[2], pCompareFace.m_p3Verts[0], pCompareFace.m_p3Verts[1]))
                    {
                        if (PointOnEdge(pSrcFace.m_p3Verts[0], pSrcFace.m_p3Verts[1], pCompareFace.m_p3Verts[1], pCompareFace.m_p3Verts[2]))
                        {
                            return AdjacencyType.adj0112;
                        }
                        if (PointOnEdge(pSrcFace.m_p3Verts[0], pSrcFace.m_p3Verts[2], pCompareFace.m_p3Verts[0], pCompareFace.m_p3Verts[2]))
                        {
                            return AdjacencyType.adj2020;
                        }
                    }
                    break;

                case AdjacencyType.adj1212:
                    if (EdgesEqual(pSrcFace.m_p3Verts[1], pSrcFace.m_p3Verts[2], pCompareFace.m_p3Verts[1], pCompareFace.m_p3Verts[2]))
                    {
                        if (PointOnEdge(pSrcFace.m_p3Verts[0], pSrcFace.m_p3Verts[1], pCompareFace.m_p3Verts[2], pCompareFace.m_p3Verts[0]))
                        {
                            return AdjacencyType.adj0120;
                        }

                        if (PointOnEdge(pSrcFace.m_p3Verts[0], pSrcFace.m_p3Verts[2], pCompareFace.m_p3Verts[1], pCompareFace.m_p3Verts[0]))
                        {
                            return AdjacencyType.adj2001;
                        }
                    }
                    break;

                case AdjacencyType.adj1220:
                    if (EdgesEqual(pSrcFace.m_p3Verts[1], pSrcFace.m_p3Verts[2], pCompareFace.m_p3Verts[2], pCompareFace.m_p3Verts[0]))
                    {
                        if (PointOnEdge(pSrcFace.m_p3Verts[0], pSrcFace.m_p3Verts[1], pCompareFace.m_p3Verts[0], pCompareFace.m_p3Verts[1]))
                        {
                            return AdjacencyType.adj0101;
                        }

                        if (PointOnEdge(pSrcFace.m_p3Verts[0], pSrcFace.m_p3Verts[2], pCompareFace.m_p3Verts[2], pCompareFace.m_p3Verts[1]))
                        {
                            return AdjacencyType.adj2012;
                        }
                    }                    
                    break;

                case AdjacencyType.adj2001:
                    if (EdgesEqual(pSrcFace.m_p3Verts[2], pSrcFace.m_p3Verts[0], pCompareFace.m_p3Verts[0], pCompareFace.m_p3Verts[1]))
                    {
                        if (PointOnEdge(pSrcFace.m_p3Verts[1], pSrcFace.m_p3Verts[2], pCompareFace.m_p3Verts[1], pCompareFace.m_p3Verts[2]))
                        {
                            return AdjacencyType.adj1212;
                        }

                        if (PointOnEdge(pSrcFace.m_p3Verts[1], pSrcFace.m_p3Verts[0], pCompareFace.m_p3Verts[0], pCompareFace.m_p3Verts[2]))
                        {
                            return AdjacencyType.adj0120;
                        }
                    }
                    break;

                case AdjacencyType.adj2012:
                    if (EdgesEqual(pSrcFace.m_p3Verts[2], pSrcFace.m_p3Verts[0], pCompareFace.m_p3Verts[1], pCompareFace.m_p3Verts[2]))
                    {
                        if (PointOnEdge(pSrcFace.m_p3Verts[1], pSrcFace.m_p3Verts[2], pCompareFace.m_p3Verts[2], pCompareFace.m_p3Verts[0]))
                        {
                            return AdjacencyType.adj1220;
                        }

                        if (PointOnEdge(pSrcFace.m_p3Verts[1], pSrcFace.m_p3Verts[0], pCompareFace.m_p3Verts[1], pCompareFace.m_p3Verts[0]))
                        {
                            return AdjacencyType.adj0101;
                        }
                    }
                    break;

                case AdjacencyType.adj2020:
                    if (EdgesEqual(pSrcFace.m_p3Verts[2], pSrcFace.m_p3Verts[0], pCompareFace.m_p3Verts[2], pCompareFace.m_p3Verts[0]))
                    {
                        if (PointOnEdge(pSrcFace.m_p3Verts[1], pSrcFace.m_p3Verts[2], pCompareFace.m_p3Verts[0], pCompareFace.m_p3Verts[1]))
                        {
                            return AdjacencyType.adj1201;
                        }

                        if (PointOnEdge(pSrcFace.m_p3Verts[1], pSrcFace.m_p3Verts[0], pCompareFace.m_p3Verts[2], pCompareFace.m_p3Verts[1]))
                        {
                            return AdjacencyType.adj0112;
                        }
                    }
                    break;
            }

            return AdjacencyType.None;
        }
        #endregion

        #region Interior Exterior Edge Calculation
        /// <summary>
        /// True when all bits of either label are set; a face with only the Cut bit is uncolored.
        /// </summary>
        private static bool IsColored(FaceFlags pFlags)
        {
            return HasFlags(pFlags, FaceFlags.Interior) || HasFlags(pFlags, FaceFlags.Exterior);
        }

        /// <summary>
        /// Colors p3SrcFace from neighbour p3CompFace across edge pID. wletIndex0 is the corner of
        /// p3SrcFace opposite that edge, and pPtID is the neighbour's corner off the shared edge.
        /// </summary>
        private static void CalculateEdgeInteriorForEdge(PartFace p3SrcFace, PartFace p3CompFace, EdgeID pID, int pPtID)
        {
            int wletIndex0 = 0;
            switch (pID)
            {
                case EdgeID.E01:
                    wletIndex0 = 2;
                    break;
                case EdgeID.E12:
                    wletIndex0 = 0;
                    break;
                case EdgeID.E20:
                    wletIndex0 = 1;
                    break;
            }

            // An uncolored face becomes Exterior when its opposite corner gives a positive
            // DotCoordinate against the neighbour's plane, and Interior otherwise; a value of 0.5
            // gives Exterior, -0.5 gives Interior. The neighbour's far corner and normal are
            // stored for this edge.
            if ((p3SrcFace.m_eFaceType & FaceFlags.Exterior) != FaceFlags.Exterior && (p3SrcFace.m_eFaceType & FaceFlags.Interior) != FaceFlags.Interior)
            {
                p3SrcFace.m_eFaceType = (double)BBPlane.DotCoordinate(p3CompFace.GetContainingPlane(), p3SrcFace.m_p3Verts[wletIndex0]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                p3SrcFace.m_oCutAdjacent.Add(pID, new AdjacentCut(p3CompFace.m_p3Verts[pPtID], p3CompFace.GetContainingPlane().Normal));
                return;
            }

            AdjacentCut wletTrio;
            // A colored face is re-decided only against a second neighbour on the same recorded
            // edge that is not parallel to the first. If the two far corners lie on the same side
            // of this face's plane, the new corner's side decides: positive gives Interior,
            // otherwise Exterior. A face colored without a record for this edge is left alone.
            if (p3SrcFace.m_oCutAdjacent.TryGetValue(pID, out wletTrio))
            {
                if ( BBVector3.Dot(wletTrio.FaceNormal, p3CompFace.GetContainingPlane().Normal) > 0.999999 )
                {
                    return;
                }

                double a = (double)BBPlane.DotCoordinate(p3SrcFace.GetContainingPlane(), wletTrio.ThirdPoint);
                double b = (double)BBPlane.DotCoordinate(p3SrcFace.GetContainingPlane(), p3CompFace.m_p3Verts[pPtID]);
                if ( (a * b) > 0)
                {
                    p3SrcFace.m_eFaceType = (double)BBPlane.DotCoordinate(p3SrcFace.GetContainingPlane(), p3CompFace.m_p3Verts[pPtID]) > 0 ? FaceFlags.Interior : FaceFlags.Exterior;
                }
            }            
        }
        #endregion
		
        #region Commit Colors

        /// <summary>
        /// Starts the flood from a colored face. Exterior is tested first, so a face with both
        /// label bits pushes Exterior. Uncolored or unlinked faces push nothing.
        /// </summary>
        private void Commit()
        {
            if (m_oAdjacent == null)
            {
                return;
            }

            if ( (m_eFaceType & FaceFlags.Exterior) == FaceFlags.Exterior )
            {
                foreach (PartFace p3Face in m_oAdjacent)
                {
                    p3Face.ForwardCommit(FaceFlags.Exterior);
                }
            }
            else
            {
                if ((m_eFaceType & FaceFlags.Interior) == FaceFlags.Interior)
                {
                    foreach (PartFace p3Face in m_oAdjacent)
                    {
                        p3Face.ForwardCommit(FaceFlags.Interior);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively paints uncolored faces. A face refuses the color when its tree vote is a
        /// different label, and the walk stops at faces that are already colored or have no links.
        /// Otherwise the face takes the color and passes it to every neighbour. Painting before
        /// recursing ends cycles, because a painted face stops the next visit.
        /// </summary>
        private void ForwardCommit(FaceFlags pColor)
        {
            if ((m_eTreeFlags & FaceFlags.Exterior) == FaceFlags.Exterior || (m_eTreeFlags & FaceFlags.Interior) == FaceFlags.Interior)
            {
                if (pColor != m_eTreeFlags)
                {
                    return;
                }
            }

            if (m_oAdjacent == null || (m_eFaceType & FaceFlags.Exterior) == FaceFlags.Exterior || (m_eFaceType & FaceFlags.Interior) == FaceFlags.Interior)
            {
                return;
            }
            else
            {                
                m_eFaceType = pColor;
                foreach (PartFace p3Face in m_oAdjacent)
                {
                    p3Face.ForwardCommit(pColor);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns false for a face that should be dropped. That covers a NaN or infinite
        /// coordinate, an edge shorter than s_dMinDistanceSmall, and corners 1 and 2 seen from
        /// corner 0 in directions within 1e-8 of parallel (|cos| &gt; 0.99999999). With
        /// s_dMinDistanceSmall at 1e-5, the corners (0,0,0), (0.000004,0,0), (0,1,0) fail on the
        /// first edge.
        /// </summary>
        private bool CheckForDegenerates()
        {
            for (int i = 0; i < m_p3Verts.Length; i++)
            {
                BBVector3 wletVert = m_p3Verts[i];
                
                if (Double.IsNaN(wletVert.X) || Double.IsNaN(wletVert.Y) || Double.IsNaN(wletVert.Z) ||
                    Double.IsInfinity(wletVert.X) || Double.IsInfinity(wletVert.Y) || Double.IsInfinity(wletVert.Z))
                {
                    return false;
                }

                // Before the length tests, a corner with any nonzero coordinate smaller than
                // s_dMinDistance has all such tiny coordinates snapped to exactly zero, written
                // back into the array.
                if ((wletVert.X != 0.0f && Math.Abs(wletVert.X) < s_dMinDistance) ||
                    (wletVert.Y != 0.0f && Math.Abs(wletVert.Y) < s_dMinDistance) ||
                    (wletVert.Z != 0.0f && Math.Abs(wletVert.Z) < s_dMinDistance))
                {
                    if (Math.Abs(wletVert.X) < s_dMinDistance)
                    {
                        wletVert.X = 0.0f;
                    }

                    if (Math.Abs(wletVert.Y) < s_dMinDistance)
                    {
                        wletVert.Y = 0.0f;
                    }

                    if (Math.Abs(wletVert.Z) < s_dMinDistance)
                    {
                        wletVert.Z = 0.0f;
                    }

                    m_p3Verts[i] = wletVert;
                }
            }
            
            if (BBVector3.Distance(m_p3Verts[0], m_p3Verts[1]) < s_dMinDistanceSmall ||
                BBVector3.Distance(m_p3Verts[1], m_p3Verts[2]) < s_dMinDistanceSmall ||
                BBVector3.Distance(m_p3Verts[2], m_p3Verts[0]) < s_dMinDistanceSmall)
            {
                return false;
            }
			
			if ( Math.Abs(BBVector3.Dot((m_p3Verts[2] - m_p3Verts[0]).Normalized(), (m_p3Verts[1] - m_p3Verts[0]).Normalized())) > 0.99999999 )
			{
				return false;
			}
			
            return true;
        }

        /// <summary>
        /// Uses the two-argument BBVector3.Compare, not the s_dMinDistance overload used elsewhere.
        /// </summary>
        private bool IsDistinct(BBVector3 pA, BBVector3 pB)
        {
            return !BBVector3.Compare(pA, pB);
        }

        private bool IsValidPoint(BBVector3 pP)
        {
            if (Double.IsNaN(pP.X) || Double.IsNaN(pP.Y) || Double.IsNaN(pP.Z) ||
                Double.IsInfinity(pP.X) || Double.IsInfinity(pP.Y) || Double.IsInfinity(pP.Z))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when every bit of pTest is set; Exterior (5) is in 7 but not in 3.
        /// </summary>
        private static bool HasFlags(FaceFlags pFlags, FaceFlags pTest)
        {
            return (pFlags & pTest) == pTest;
        }

        /// <summary>
        /// Looks for the points where plane p3P crosses this face's edges: edge 0–1 with 1–2 or
        /// else 2–0, or edge 1–2 with 2–0. It returns true when the pair it ends up with is
        /// distinct and finite, and false when neither 0–1 nor 1–2 is crossed. CutAgainstFace uses
        /// this pair as the cut face's segment in the source plane.
        /// </summary>
        private bool IsPointInTriangle(BBPlane p3P, out BBVector3 p3A, out BBVector3 p3B)
        {
            if (MeshUtility.IntersectsBetween(p3P, m_p3Verts[0], m_p3Verts[1], out p3A))
            {
                if (MeshUtility.IntersectsBetween(p3P, m_p3Verts[1], m_p3Verts[2], out p3B))
                {
                    return IsDistinct(p3A, p3B) && IsValidPoint(p3A) && IsValidPoint(p3B);
                }
                
                MeshUtility.IntersectsBetween(p3P, m_p3Verts[2], m_p3Verts[0], out p3B);
                return IsDistinct(p3A, p3B) && IsValidPoint(p3A) && IsValidPoint(p3B);
            }
            
            if (MeshUtility.IntersectsBetween(p3P, m_p3Verts[1], m_p3Verts[2], out p3B))
            {
                MeshUtility.IntersectsBetween(p3P, m_p3Verts[2], m_p3Verts[0], out p3A);
                return IsDistinct(p3A, p3B) && IsValidPoint(p3A) && IsValidPoint(p3B);
            }
            
            return false;
        }

        private void ScreenVerts(string color, int nline)
        {
            
        }
    }
}
