/*
 * Splits the triangles of two meshes where they cross and marks the pieces as lying inside or
 * outside the other mesh, and holds per-part display state in PartInfo. CreateFromMeshData turns
 * indexed vertices into one PartFace per triangle. AreFacesCoplanar rescales static tolerances
 * from the meshes' box sizes; every face built or cleaned afterwards uses them.
 * CutIntersectingFaces splits faces of one list along the planes of the other and gives the pieces
 * the Cut bit. CutOverlappingFaces classifies Cut faces that share a collinear edge with the other
 * list and spreads those flags to faces with overlapping edges, before ConvertFacesToMeshData
 * selects faces by the Interior flag.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using Mirilix.Util._3D;
using Mirilix.Util;


namespace DradeZa.PDFGraphics3D
{
    class PartFace
    {
        /// <summary>
        /// Values act as bit sets: Interior (3) and Exterior (5) both contain the Cut bit, so
        /// HasFlag(Cut) is true for Cut, Interior and Exterior faces. HasFlag(Interior) needs bits
        /// 1 and 2, so an Exterior face does not match it. HasFlag(Normal) is true for every value
        /// because Normal is 0.
        /// </summary>
        public enum FaceFlags
        {
            Normal = 0,
            Cut = 1,
            Interior = 1 + 2,
            Exterior = 1 + 4
        }

        /// <summary>
        /// Always three corners; the first constructor stores the caller's array itself, and
        /// InvertVertexList and CleanData write into it.
        /// </summary>
        private Vector3[] mVeritices;
        /// <summary>
        /// Faces of the same list that share an overlapping collinear edge with this one;
        /// RegisterIntersection adds entries on both sides, so the relation is mutual.
        /// </summary>
        private HashSet<PartFace> cutFaces;
        /// <summary>
        /// Side flag taken from the classified partner with the best overlap score, kept in
        /// cutArea; cutArea stays -1 while no classified partner was recorded.
        /// </summary>
        private FaceFlags cutFlag;
        private float cutArea;
        private FaceFlags flags;
        private BoundingBox boundingBox;
        /// <summary>
        /// The bounding box widened by BOUNDING_BOX_OFFSET on every side at construction;
        /// OverlapCheckByArea uses it so faces that only touch still pass the box test.
        /// </summary>
        private BoundingBox boundingBoxSelect;
        private int countmeh = 0;

        /// <summary>
        /// These tolerances are shared by all faces and are overwritten by AreFacesCoplanar, so
        /// faces built before and after that call can use different values.
        /// </summary>
        private static Vector3 BOUNDING_BOX_OFFSET = new Vector3(0.01f, 0.01f, 0.01f);
        private static float BOUNDING_BOX_OFFSET_SIZE = 0.01f;
        private static float EDGE_LENGTH_TOLERANCE_SIZE = 0.00001f; // the smallest allowed edge length
        private static float ZERO_VERTEX_TOLERANCE_SIZE = 0.000001f; // the smallest allowed coordinate value component

        public static int Counter = 0;
        public static int MarkerSrc = -1;
        public static int MarkerCut = -1;

        /// <summary>
        /// Computes the larger box diagonal of the two point sets and rescales the shared
        /// tolerances from it, then returns whether the two boxes overlap; no plane test is made.
        /// </summary>
        internal static bool AreFacesCoplanar(Vector3[] verts1, Vector3[] verts2)
        {
            BoundingBox bBox1 = BoundingBox.FromPoints(verts1);
            BoundingBox bBox2 = BoundingBox.FromPoints(verts2);

            float size1 = Vector3.Distance(bBox1.Minimum, bBox1.Maximum);
            float size2 = Vector3.Distance(bBox2.Minimum, bBox2.Maximum);
            float size = Math.Max(size1, size2);

            // Example: a largest diagonal of 10 gives a zero tolerance of 0.00001, a minimum edge
            // length of 0.001 and a box offset of 0.1.
            ZERO_VERTEX_TOLERANCE_SIZE = (size / 1000000f);
            EDGE_LENGTH_TOLERANCE_SIZE = (size / 10000f);
            BOUNDING_BOX_OFFSET_SIZE = (size / 100f);
            BOUNDING_BOX_OFFSET = new Vector3(BOUNDING_BOX_OFFSET_SIZE, BOUNDING_BOX_OFFSET_SIZE, BOUNDING_BOX_OFFSET_SIZE);

            // Contains and Intersects both count, so any overlap, including one box inside the
            // other, gives true; only disjoint boxes give false.
            switch (BoundingBox.Contains(bBox2, bBox1))
            {
                case ContainmentType.Contains:
                case ContainmentType.Intersects:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// pIndices must hold whole triples; a trailing partial triple reads past the array and
        /// throws. Each face gets its own new three-element array.
        /// </summary>
        internal static List<PartFace> CreateFromMeshData(Vector3[] pVertices, int[] pIndices)
        {
            List<PartFace> faceList = new List<PartFace>(pIndices.Length / 3);
            for (int i = 0; i < pIndices.Length; i += 3)
            {
                PartFace face = new PartFace(new Vector3[] { pVertices[pIndices[i]], pVertices[pIndices[i + 1]], pVertices[pIndices[i + 2]] });
                faceList.Add(face);
            }
            return faceList;
        }

        /// <summary>
        /// The output arrays are sized for all faces, and matching faces are written from the
        /// start, each corner getting its own vertex and an index equal to its position, so no
        /// vertices are shared.
        /// </summary>
        internal static void ConvertFacesToMeshData(List<PartFace> pFaces, bool pInterior, ref Vector3[] pVertices, ref int[] pIndices)
        {
            pIndices = new int[pFaces.Count * 3];
            pVertices = new Vector3[pFaces.Count * 3];

            int meshvertexcount = 0;

            foreach (PartFace p in pFaces)
            {
                // With pInterior set only faces whose flags include Interior are taken; otherwise
                // every other face is taken, including Normal, Cut and Exterior ones.
                if (pInterior && p.flags.HasFlag(FaceFlags.Interior) ||
                    !pInterior && !(p.flags.HasFlag(FaceFlags.Interior)))
                {
                    pIndices[meshvertexcount] = meshvertexcount;
                    pVertices[meshvertexcount] = p.mVeritices[0];
                    ++meshvertexcount;
                    pIndices[meshvertexcount] = meshvertexcount;
                    pVertices[meshvertexcount] = p.mVeritices[1];
                    ++meshvertexcount;
                    pIndices[meshvertexcount] = meshvertexcount;
                    pVertices[meshvertexcount] = p.mVeritices[2];
                    ++meshvertexcount;
                }
            }
        }

        /// <summary>
        /// Unlike the array overload, this changes the selected faces in place and adds the same
        /// objects to pFacesResult.
        /// </summary>
        internal static void ConvertFacesToMeshData(List<PartFace> pFaces, bool pInterior, bool pInverseNormal, bool pInverseIndex, List<PartFace> pFacesResult)
        {
            foreach (PartFace p in pFaces)
            {
                if (pInterior && p.flags.HasFlag(FaceFlags.Interior) ||
                    !pInterior && !(p.flags.HasFlag(FaceFlags.Interior)))
                {
                    // Interior is tested first; faces that are neither Interior nor Exterior keep
                    // their flags.
                    if (pInverseNormal)
                    {
                        if (p.flags.HasFlag(FaceFlags.Interior))
                            p.flags = (FaceFlags.Exterior);
                        else if (p.flags.HasFlag(FaceFlags.Exterior))
                            p.flags = (FaceFlags.Interior);
                    }
                    // Swapping corners 0 and 2 reverses the winding, which flips the normal that
                    // GetPlane derives.
                    if (pInverseIndex)
                        p.InvertVertexList();
                    pFacesResult.Add(p);
                }
            }
        }

        /// <summary>
        /// Each pair of Cut-flagged faces, one from each list, is tested for a shared collinear
        /// edge, which sets their Interior or Exterior flags. Then the flags are spread inside each
        /// list, pListFace1 first.
        /// </summary>
        internal static void CutOverlappingFaces(List<PartFace> pListFace0, List<PartFace> pListFace1)
        {
            foreach (PartFace p0 in pListFace0)
            {
                // HasFlag(Cut) is also true for faces already marked Interior or Exterior, since
                // both contain the Cut bit.
                if (p0.flags.HasFlag(FaceFlags.Cut))
                { //cut pf0 by all pListFace1
                    int counter1 = 0;
                    foreach (PartFace p1 in pListFace1)
                    {
                        if (p1.flags.HasFlag(FaceFlags.Cut))
                        {
                            RegisterFaceCutting(p0, p1);
                        }
                        p1.countmeh = counter1++;
                    }
                }
            }

            DetectSameFaceByListfAndCut(pListFace1);
            DetectSameFaceByListfAndCut(pListFace0);
        }
        /// <summary>
        /// Tests every unordered pair of faces in the list once (j starts after i). Each
        /// overlapping pair is recorded as partners, and then every classified face pushes its flag
        /// to unclassified partners.
        /// </summary>
        private static void DetectSameFaceByListfAndCut(List<PartFace> listf)
        {
            float cutAreaResult = -1;
            for (int i = 0; i < listf.Count; i++)
            {
                PartFace p0 = listf[i];

                for (int j = i + 1; j < listf.Count; j++)
                {
                    PartFace p1 = listf[j];
                    // The p0 != p1 test only matters when the same face object appears twice in
                    // the list.
                    if (p0 != p1 && p0.OverlapCheckByArea(p1, out cutAreaResult))
                        p0.RegisterIntersection(p1, cutAreaResult);
                }
            }

            //Prepare overlaps for next step
            foreach (PartFace p0 in listf)
                p0.ProcessIntersectionPartners();
        }

        /// <summary>
        /// Looks for the first of the nine edge pairs that lie on a common line and overlap. It
        /// then classifies each face by which side of the other face's plane its remaining corner
        /// lies on.
        /// </summary>
        private static void RegisterFaceCutting(PartFace pf0, PartFace pf1)
        {
            float cutArea = 0;

            // Nothing is done when both faces already carry Interior or Exterior; if only one
            // does, a match below overwrites both flags.
            if (pf0.flags.HasFlag(FaceFlags.Exterior) ||
               pf0.flags.HasFlag(FaceFlags.Interior))
            {
                if (pf1.flags.HasFlag(FaceFlags.Exterior) ||
                   pf1.flags.HasFlag(FaceFlags.Interior))
                    return;
            }
            // In each branch the corner tested against the other plane is the one not on the
            // matched edge; for edges 0-1 and 0-1 that is corner 2 of both faces.
            if (FaceIntersectsAndGetIntersectLength(pf0.mVeritices[0], pf0.mVeritices[1], pf1.mVeritices[0], pf1.mVeritices[1], ref cutArea))
            {
                // A positive signed distance from the other face's plane, on the side its normal
                // points to, gives Exterior; zero or negative gives Interior.
                pf1.flags = Plane.DotCoordinate(pf0.GetPlane(), pf1.mVeritices[2]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                pf0.flags = Plane.DotCoordinate(pf1.GetPlane(), pf0.mVeritices[2]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
            }
            else
                if (FaceIntersectsAndGetIntersectLength(pf0.mVeritices[0], pf0.mVeritices[1], pf1.mVeritices[1], pf1.mVeritices[2], ref cutArea))
                {
                    pf1.flags = Plane.DotCoordinate(pf0.GetPlane(), pf1.mVeritices[0]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                    pf0.flags = Plane.DotCoordinate(pf1.GetPlane(), pf0.mVeritices[2]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                }
                else
                    if (FaceIntersectsAndGetIntersectLength(pf0.mVeritices[0], pf0.mVeritices[1], pf1.mVeritices[2], pf1.mVeritices[0], ref cutArea))
                    {
                        pf1.flags = Plane.DotCoordinate(pf0.GetPlane(), pf1.mVeritices[1]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                        pf0.flags = Plane.DotCoordinate(pf1.GetPlane(), pf0.mVeritices[2]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                    }
                    else
                        if (FaceIntersectsAndGetIntersectLength(pf0.mVeritices[1], pf0.mVeritices[2], pf1.mVeritices[0], pf1.mVeritices[1], ref cutArea))
                        {
                            pf1.flags = Plane.DotCoordinate(pf0.GetPlane(), pf1.mVeritices[2]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                            pf0.flags = Plane.DotCoordinate(pf1.GetPlane(), pf0.mVeritices[0]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                        }
                        else
                            if (FaceIntersectsAndGetIntersectLength(pf0.mVeritices[1], pf0.mVeritices[2], pf1.mVeritices[1], pf1.mVeritices[2], ref cutArea))
                            {
                                pf1.flags = Plane.DotCoordinate(pf0.GetPlane(), pf1.mVeritices[0]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                                pf0.flags = Plane.DotCoordinate(pf1.GetPlane(), pf0.mVeritices[0]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                            }
                            else
                                if (FaceIntersectsAndGetIntersectLength(pf0.mVeritices[1], pf0.mVeritices[2], pf1.mVeritices[2], pf1.mVeritices[0], ref cutArea))
                                {
                                    pf1.flags = Plane.DotCoordinate(pf0.GetPlane(), pf1.mVeritices[1]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                                    pf0.flags = Plane.DotCoordinate(pf1.GetPlane(), pf0.mVeritices[0]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                                }
                                else
                                    if (FaceIntersectsAndGetIntersectLength(pf0.mVeritices[2], pf0.mVeritices[0], pf1.mVeritices[0], pf1.mVeritices[1], ref cutArea))
                                    {
                                        pf1.flags = Plane.DotCoordinate(pf0.GetPlane(), pf1.mVeritices[2]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                                        pf0.flags = Plane.DotCoordinate(pf1.GetPlane(), pf0.mVeritices[1]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                                    }
                                    else
                                        if (FaceIntersectsAndGetIntersectLength(pf0.mVeritices[2], pf0.mVeritices[0], pf1.mVeritices[1], pf1.mVeritices[2], ref cutArea))
                                        {
                                            pf1.flags = Plane.DotCoordinate(pf0.GetPlane(), pf1.mVeritices[0]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                                            pf0.flags = Plane.DotCoordinate(pf1.GetPlane(), pf0.mVeritices[1]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                                        }
                                        else
                                            if (FaceIntersectsAndGetIntersectLength(pf0.mVeritices[2], pf0.mVeritices[0], pf1.mVeritices[2], pf1.mVeritices[0], ref cutArea))
                                            {
                                                pf1.flags = Plane.DotCoordinate(pf0.GetPlane(), pf1.mVeritices[1]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                                                pf0.flags = Plane.DotCoordinate(pf1.GetPlane(), pf0.mVeritices[1]) > 0 ? FaceFlags.Exterior : FaceFlags.Interior;
                                            }
         }

        /// <summary>
        /// Returns true when the two segments lie on one line and overlap by more than a touch. The
        /// returned score is not a length: it is the sum of three parallelism values, each between
        /// -0.0001 and 0, with 0 meaning exactly collinear.
        /// </summary>
        private static bool FaceIntersectsAndGetIntersectLength(Vector3 pSrc0, Vector3 pSrc1, Vector3 pTgt0, Vector3 pTgt1, ref float pOutCut)
        {
            bool failedflag = false;
            // The first check tests whether the two segment directions are parallel; a zero-length
            // edge fails at once.
            float cutLength = VectorCutVectorLength(pSrc0 - pSrc1, pTgt0 - pTgt1, out failedflag);
            if (failedflag) // zero-length vector, no cut
                return false;
            if (cutLength < -0.5f) // vectors are not parallel, no cut
                return false;

            // The endpoint difference vectors are only parallel when both segments lie on one
            // line, not just side by side. The failure flag is not read here, so a shared
            // endpoint, giving a zero vector, scores 0 and passes.
            cutLength += VectorCutVectorLength(pSrc0 - pTgt0, pSrc1 - pTgt1, out failedflag);
            if (cutLength < -0.5f) // check vector is not parallel, no cut
                return false;
            cutLength += VectorCutVectorLength(pSrc0 - pTgt1, pSrc1 - pTgt0, out failedflag);
            if (cutLength < -0.5f) // check vector is not parallel, no cut
                return false;

            float beginSrc, endSrc, beginChk, endChk;

            // The overlap is measured on the axis where the segments spread most, so segments
            // nearly perpendicular to one axis are not compared on it. On ties, Y wins over X, and
            // Z wins when all spreads are equal.
            float absdifX = Math.Abs(pSrc0.X - pSrc1.X) + Math.Abs(pTgt0.X - pTgt1.X);
            float absdifY = Math.Abs(pSrc0.Y - pSrc1.Y) + Math.Abs(pTgt0.Y - pTgt1.Y);
            float absdifZ = Math.Abs(pSrc0.Z - pSrc1.Z) + Math.Abs(pTgt0.Z - pTgt1.Z);
            if (absdifX > absdifY && absdifX > absdifZ)
            {
                beginSrc = pSrc0.X < pSrc1.X ? pSrc0.X : pSrc1.X;
                endSrc = pSrc0.X > pSrc1.X ? pSrc0.X : pSrc1.X;
                beginChk = pTgt0.X < pTgt1.X ? pTgt0.X : pTgt1.X;
                endChk = pTgt0.X > pTgt1.X ? pTgt0.X : pTgt1.X;
            }
            else if (absdifY > absdifZ)
            {
                beginSrc = pSrc0.Y < pSrc1.Y ? pSrc0.Y : pSrc1.Y;
                endSrc = pSrc0.Y > pSrc1.Y ? pSrc0.Y : pSrc1.Y;
                beginChk = pTgt0.Y < pTgt1.Y ? pTgt0.Y : pTgt1.Y;
                endChk = pTgt0.Y > pTgt1.Y ? pTgt0.Y : pTgt1.Y;
            }
            else
            {
                beginSrc = pSrc0.Z < pSrc1.Z ? pSrc0.Z : pSrc1.Z;
                endSrc = pSrc0.Z > pSrc1.Z ? pSrc0.Z : pSrc1.Z;
                beginChk = pTgt0.Z < pTgt1.Z ? pTgt0.Z : pTgt1.Z;
                endChk = pTgt0.Z > pTgt1.Z ? pTgt0.Z : pTgt1.Z;
            }


            // Intervals that only meet at an end, within the relative tolerance, do not count as
            // overlapping.
            if (AreNumbersNearlyEqual(endSrc, beginChk) ||
               AreNumbersNearlyEqual(endChk, beginSrc))
                return false;

            if (endSrc > beginChk && endChk > beginSrc)
            {
                // Because the score is never above 0, pOutCut only changes when it starts below
                // it, such as the -1 set by OverlapCheckByArea; callers that start it at 0 keep 0.
                if (cutLength > pOutCut)
                    pOutCut = cutLength;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The tolerance is 0.1% of |pA|, so the test is not symmetric: 100 and 100.05 match (0.05
        /// &lt; 0.1), but pA = 0 matches only an exact 0.
        /// </summary>
        internal static bool AreNumbersNearlyEqual(float pA, float pB)
        {
            if (pA == pB)
                return true;

            double diff = Math.Abs(pA - pB);
            return (diff < Math.Abs(pA) * 0.001);
        }

        //returns 0 for parallel vectors, -1 for vectors that are not parallel,
        //and a small negative value for vectors that are nearly parallel
        private static float VectorCutVectorLength(Vector3 pSrc, Vector3 pTgt, out bool failedflag)
        {
            // The threshold applies to the product of the lengths, so two vectors of length 0.005
            // each (product 0.000025) already count as having no length.
            float modlen = pSrc.Length() * pTgt.Length();
            if (modlen > 0.0001)
            {
                failedflag = false;
                // Example: an absolute cosine of 0.99995 gives -0.00005, returned as is; a cosine
                // of 0.99 gives -0.01, returned as -1.
                float result = Math.Abs(Vector3.Dot(pSrc, pTgt) / modlen) - 1;
                if (result >= 0)
                    return 0; //avoid rounding between 0 and 1
                if (result < -0.0001f) //avoid rounding between -1 and 0
                    return -1;
                return result;
            }

            //vector has no length
            failedflag = true;
            return 0;
        }

        /// <summary>
        /// For every source face, splits each destination face that its plane crosses and that the
        /// source face really reaches. pDestFaces is changed while looping, so it must not be the
        /// same list as pSrcFaces, whose foreach would then throw.
        /// </summary>
        internal static void CutIntersectingFaces(List<PartFace> pSrcFaces, List<PartFace> pDestFaces)
        {
            foreach (PartFace facesrc in pSrcFaces)
            {
                Plane planesrc = facesrc.GetPlane();

                for (int counterdest = 0; counterdest < pDestFaces.Count; counterdest++)
                {
                    BoundingBox bboxdest = pDestFaces[counterdest].GetBoundingBox();
                    // Faces whose box lies wholly on one side of the plane are skipped without the
                    // more costly cut test.
                    switch (Plane.Intersects(planesrc, bboxdest))
                    {
                        case PlaneIntersectionType.Front:
                            continue;
                        case PlaneIntersectionType.Back:
                            continue;
                        case PlaneIntersectionType.Intersecting:
                            break;// do intersections
                        default:
                            continue;
                    }
                    PartFace[] pfResult = pDestFaces[counterdest].CutWithPlane(facesrc);
                    if (pfResult != null)
                    {
                        // The split face is replaced by its pieces at the end of the list. The
                        // decrement makes the face that moved into this index get tested. The
                        // appended pieces are also tested against the same plane later in the
                        // pass.
                        pDestFaces.RemoveAt(counterdest);
                        pDestFaces.AddRange(pfResult);
                        --counterdest;
                    }
                }
            }
        }


        /// <summary>
        /// Cleans each piece in turn and stops at the first one that has invalid or too-short data,
        /// so earlier pieces may already have been snapped when false is returned.
        /// </summary>
        private static bool ReplaceWithNewFaces(PartFace[] pfResult)
        {
            foreach (PartFace pf in pfResult)
            {
                if (!pf.CleanData())
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Flags start as Normal and cutArea at -1. The selection box uses the shared offset as it
        /// is at construction time.
        /// </summary>
        public PartFace(Vector3[] pVeritices)
        {
            mVeritices = pVeritices;
            flags = FaceFlags.Normal;
            cutFlag = FaceFlags.Normal;
            cutArea = -1;
            boundingBox = BoundingBox.FromPoints(mVeritices);
            boundingBoxSelect = boundingBox;
            boundingBoxSelect.Maximum += BOUNDING_BOX_OFFSET;
            boundingBoxSelect.Minimum -= BOUNDING_BOX_OFFSET;
        }

        /// <summary>
        /// The only shown path that gives faces a flag other than Normal at construction, used by
        /// CutWithPlane to create Cut pieces.
        /// </summary>
        public PartFace(Vector3 v0, Vector3 v1, Vector3 v2, FaceFlags pFaceFlags)
        {
            mVeritices = new Vector3[] { v0, v1, v2 };
            flags = pFaceFlags;
            cutFlag = FaceFlags.Normal;
            cutArea = -1;
            boundingBox = BoundingBox.FromPoints(mVeritices);
            boundingBoxSelect = boundingBox;
            boundingBoxSelect.Maximum += BOUNDING_BOX_OFFSET;
            boundingBoxSelect.Minimum -= BOUNDING_BOX_OFFSET;
        }


        /// <summary>
        /// Cut this face with the plane of another face.
        /// Returns the resulting faces, or null if no cut was made.
        /// </summary>
        /// <param name="plane">Given face</param>
        /// <returns>Cutted faces result</returns>
        private PartFace[] CutWithPlane(PartFace plane)
        {
            Vector3 pos00, pos01;
            Vector3 pos10, pos11;
            // Three cases depend on which two edges the plane crosses: edges 0-1 and 1-2 isolate
            // corner 1, edges 0-1 and 2-0 isolate corner 0, and edges 1-2 and 2-0 isolate corner
            // 2. In each case one small triangle and two forming the rest result.
            Plane p = plane.GetPlane();
            float cutArea = 0;
            if (Part3DMesh.IntersectsBetween(p, this.mVeritices[0], this.mVeritices[1], out pos10))
            {
                if (Part3DMesh.IntersectsBetween(p, this.mVeritices[1], this.mVeritices[2], out pos11))
                {
                    // A cut needs two distinct crossing points away from the corners, a valid
                    // crossing segment of this face's plane through the other face, and that
                    // segment collinear with and overlapping this face's cut. The third test is
                    // what makes the other face actually reach this face rather than only its
                    // infinite plane.
                    if (AbleToCut(pos10, pos11) && plane.GetFacesByPlane(this.GetPlane(), out pos00, out pos01) && FaceIntersectsAndGetIntersectLength(pos10, pos11, pos00, pos01, ref cutArea))
                    {
                        // Every piece lists its corners in the same turning order as the original,
                        // so the winding and the normal direction are kept.
                        PartFace[] pfresult = 
                        {
                            new PartFace(pos10, this.mVeritices[1], pos11, FaceFlags.Cut),
                            new PartFace(this.mVeritices[0], pos10, this.mVeritices[2], FaceFlags.Cut),
                            new PartFace(pos10, pos11, this.mVeritices[2], FaceFlags.Cut)
                        };
                        if (ReplaceWithNewFaces(pfresult))
                            return pfresult;
                    }
                }
                else
                {
                    // The result of this call is not read; edge 2-0 is taken as the second
                    // crossing because edge 1-2 was not crossed, and AbleToCut and the later
                    // checks reject unusable points.
                    Part3DMesh.IntersectsBetween(p, this.mVeritices[2], this.mVeritices[0], out pos11);
                    if (AbleToCut(pos10, pos11) && plane.GetFacesByPlane(this.GetPlane(), out pos00, out pos01) && FaceIntersectsAndGetIntersectLength(pos10, pos11, pos00, pos01, ref cutArea))
                    {
                        PartFace[] pfresult =  {
                            new PartFace(this.mVeritices[0], pos10, pos11, FaceFlags.Cut),
                            new PartFace(this.mVeritices[1], this.mVeritices[2], pos10, FaceFlags.Cut),
                            new PartFace(pos10, this.mVeritices[2], pos11, FaceFlags.Cut)
                         };
                        if (ReplaceWithNewFaces(pfresult))
                            return pfresult;
                    }
                }
            }
            else
            {
                if (Part3DMesh.IntersectsBetween(p, this.mVeritices[1], this.mVeritices[2], out pos11))
                {
                    Part3DMesh.IntersectsBetween(p, this.mVeritices[2], this.mVeritices[0], out pos10);
                    if (AbleToCut(pos10, pos11) && plane.GetFacesByPlane(this.GetPlane(), out pos00, out pos01) && FaceIntersectsAndGetIntersectLength(pos10, pos11, pos00, pos01, ref cutArea))
                    {
                        PartFace[] pfresult =  {  
                            new PartFace(pos11, this.mVeritices[2], pos10, FaceFlags.Cut),
                            new PartFace(this.mVeritices[0], this.mVeritices[1], pos11, FaceFlags.Cut),
                            new PartFace(this.mVeritices[0], pos11, pos10, FaceFlags.Cut)
                        };
                        if (ReplaceWithNewFaces(pfresult))
                            return pfresult;
                    }
                }
            }
            // Also reached when every crossing was found but a piece failed cleaning, so the face
            // stays whole.
            return null;
        }


        /// <summary>
        /// Finds the two points where pPlane crosses this face's edges, using the same edge order
        /// as CutWithPlane. It returns false when no edge pair is crossed or when the points
        /// coincide, sit on a corner, or contain NaN or infinity.
        /// </summary>
        private bool GetFacesByPlane(Plane pPlane, out Vector3 pPos0, out Vector3 pPos1)
        {
            if (Part3DMesh.IntersectsBetween(pPlane, this.mVeritices[0], this.mVeritices[1], out pPos0))
            {
                if (Part3DMesh.IntersectsBetween(pPlane, this.mVeritices[1], this.mVeritices[2], out pPos1))
                    return AbleToCut(pPos0, pPos1) && IsValuesValid(pPos0) && IsValuesValid(pPos1);
                else
                {
                    Part3DMesh.IntersectsBetween(pPlane, this.mVeritices[2], this.mVeritices[0], out pPos1);
                    return AbleToCut(pPos0, pPos1) && IsValuesValid(pPos0) && IsValuesValid(pPos1);
                }
            }
            if (Part3DMesh.IntersectsBetween(pPlane, this.mVeritices[1], this.mVeritices[2], out pPos1))
            {
                Part3DMesh.IntersectsBetween(pPlane, this.mVeritices[2], this.mVeritices[0], out pPos0);
                return AbleToCut(pPos0, pPos1) && IsValuesValid(pPos0) && IsValuesValid(pPos1);
            }
            return false;
        }

        //check if we need to express a Same as b. in a plane every vert is the same vert. therefore this needs to be dealt with.
        private bool AbleToCut(Vector3 a, Vector3 b)
        {
            // A crossing on a corner would produce a piece with a zero-length edge, and equal
            // points give no cut line, so both cases are refused.
            return (!MatrixUtil.AreVectorsEqual(a, b)
                && !MatrixUtil.AreVectorsEqual(a, mVeritices[0])
                && !MatrixUtil.AreVectorsEqual(a, mVeritices[1])
                && !MatrixUtil.AreVectorsEqual(a, mVeritices[2])
                && !MatrixUtil.AreVectorsEqual(b, mVeritices[0])
                && !MatrixUtil.AreVectorsEqual(b, mVeritices[1])
                && !MatrixUtil.AreVectorsEqual(b, mVeritices[2]));
        }


        private void InvertVertexList()
        {
            Vector3 tmpvert = mVeritices[0];
            mVeritices[0] = mVeritices[2];
            mVeritices[2] = tmpvert;
        }

        internal BoundingBox GetBoundingBox()
        {
            return boundingBox;
        }
        internal BoundingBox GetBoundingBoxSelect()
        {
            return boundingBoxSelect;
        }

        /// <summary>
        /// The plane is rebuilt on each call from the current corners, so its normal follows the
        /// winding order.
        /// </summary>
        internal Plane GetPlane()
        {
            return new Plane(mVeritices[0], mVeritices[1], mVeritices[2]);
        }

        internal FaceFlags GetFlags()
        {
            return flags;
        }
        internal void SetFlags(FaceFlags pFlags)
        {
            flags = pFlags;
        }

        /// <summary>
        /// Registers both faces as intersection partners of each other
        /// and takes over the partner's side flag for the largest overlap.
        /// </summary>
        /// <param name="pPartner"></param>
        private void RegisterIntersection(PartFace pPartner, float pOverlapLength)
        {
            // The partner sets are created lazily, so a face with no partners keeps cutFaces null,
            // which ProcessIntersectionPartners relies on to skip it.
            if (cutFaces == null)
                cutFaces = new HashSet<PartFace>();
            if (!cutFaces.Contains(pPartner))
                cutFaces.Add(pPartner);
            if (pPartner.cutFaces == null)
                pPartner.cutFaces = new HashSet<PartFace>();
            if (!pPartner.cutFaces.Contains(this))
                pPartner.cutFaces.Add(this);
            // Example: a classified partner met with score -0.0002 replaces cutArea -1 and sets
            // cutFlag. A later call with -1, given for already-registered pairs, changes nothing
            // since -1 is not less than -1.
            if (pPartner.flags.HasFlag(FaceFlags.Exterior) ||
               pPartner.flags.HasFlag(FaceFlags.Interior))
            {
                if (cutArea < pOverlapLength)
                {
                    cutFlag = pPartner.flags;
                    cutArea = pOverlapLength;
                }
            }
            if (flags.HasFlag(FaceFlags.Exterior) ||
               flags.HasFlag(FaceFlags.Interior))
            {
                if (pPartner.cutArea < pOverlapLength)
                {
                    pPartner.cutFlag = this.flags;
                    pPartner.cutArea = pOverlapLength;
                }
            };
        }

        /// <summary>
        /// Returns true with score -1 for faces already registered as partners. Otherwise it
        /// rejects pairs whose widened boxes are apart, then tries the nine edge pairs.
        /// </summary>
        private bool OverlapCheckByArea(PartFace pPartner, out float pOverlapLength)
        {
            pOverlapLength = -1;
            if (this.cutFaces != null && cutFaces.Contains(pPartner))
                return true;

            if (boundingBoxSelect.Minimum.X > pPartner.boundingBoxSelect.Maximum.X ||
               boundingBoxSelect.Minimum.Y > pPartner.boundingBoxSelect.Maximum.Y ||
               boundingBoxSelect.Minimum.Z > pPartner.boundingBoxSelect.Maximum.Z ||
               boundingBoxSelect.Maximum.X < pPartner.boundingBoxSelect.Minimum.X ||
               boundingBoxSelect.Maximum.Y < pPartner.boundingBoxSelect.Minimum.Y ||
               boundingBoxSelect.Maximum.Z < pPartner.boundingBoxSelect.Minimum.Z)
                return false;

            // The || chain stops at the first matching pair, so pOverlapLength holds that pair's
            // score; calls that do not match leave it unchanged.
            bool registerflag = FaceIntersectsAndGetIntersectLength(pPartner.mVeritices[0], pPartner.mVeritices[1], mVeritices[0], mVeritices[1], ref pOverlapLength) ||
                             FaceIntersectsAndGetIntersectLength(pPartner.mVeritices[0], pPartner.mVeritices[1], mVeritices[1], mVeritices[2], ref pOverlapLength) ||
                             FaceIntersectsAndGetIntersectLength(pPartner.mVeritices[0], pPartner.mVeritices[1], mVeritices[2], mVeritices[0], ref pOverlapLength) ||
                             FaceIntersectsAndGetIntersectLength(pPartner.mVeritices[1], pPartner.mVeritices[2], mVeritices[0], mVeritices[1], ref pOverlapLength) ||
                             FaceIntersectsAndGetIntersectLength(pPartner.mVeritices[1], pPartner.mVeritices[2], mVeritices[1], mVeritices[2], ref pOverlapLength) ||
                             FaceIntersectsAndGetIntersectLength(pPartner.mVeritices[1], pPartner.mVeritices[2], mVeritices[2], mVeritices[0], ref pOverlapLength) ||
                             FaceIntersectsAndGetIntersectLength(pPartner.mVeritices[2], pPartner.mVeritices[0], mVeritices[0], mVeritices[1], ref pOverlapLength) ||
                             FaceIntersectsAndGetIntersectLength(pPartner.mVeritices[2], pPartner.mVeritices[0], mVeritices[1], mVeritices[2], ref pOverlapLength) ||
                             FaceIntersectsAndGetIntersectLength(pPartner.mVeritices[2], pPartner.mVeritices[0], mVeritices[2], mVeritices[0], ref pOverlapLength);
            return registerflag;
        }

        /// <summary>
        /// Only classified faces spread their flag, Exterior taking precedence; Normal and plain
        /// Cut faces do nothing here.
        /// </summary>
        private void ProcessIntersectionPartners()
        {
            if (cutFaces != null)
            {
                if (flags.HasFlag(FaceFlags.Exterior))
                {
                    foreach (PartFace p in cutFaces)
                        p.ProcessIntersectionPartner(FaceFlags.Exterior);
                }
                else
                    if (flags.HasFlag(FaceFlags.Interior))
                {
                    foreach (PartFace p in cutFaces)
                        p.ProcessIntersectionPartner(FaceFlags.Interior);
                }
            }
        }

        /// <summary>
        /// Gives this unclassified face the passed flag and passes it on to all its partners.
        /// Recursion ends at faces that are already classified or whose recorded cutFlag disagrees.
        /// </summary>
        private void ProcessIntersectionPartner(FaceFlags pInverse)
        {
            // A face whose best-overlapping classified partner had the other side refuses the
            // flag, which stops the spread through it.
            if (cutFlag.HasFlag(FaceFlags.Exterior) || cutFlag.HasFlag(FaceFlags.Interior))
            {
                if (pInverse != cutFlag)
                    return;
            }

            // Registration is mutual, so any face reached through a partner set has its own set;
            // setting flags before recursing keeps cycles from looping.
            if (cutFaces != null && !flags.HasFlag(FaceFlags.Exterior) && !flags.HasFlag(FaceFlags.Interior))
            {
                flags = pInverse;

                foreach (PartFace p in cutFaces)
                    p.ProcessIntersectionPartner(pInverse);
            }
        }

        /// <summary>
        /// Returns false for any NaN or infinite coordinate, or an edge shorter than the shared
        /// edge tolerance. Before the edge test, tiny nonzero components are snapped to exactly
        /// zero in place.
        /// </summary>
        private bool CleanData()
        {
            for (int i = 0; i < mVeritices.Length; ++i)
            {
                Vector3 vert = mVeritices[i];
                if (float.IsNaN(vert.X) || float.IsNaN(vert.Y) || float.IsNaN(vert.Z) ||
                   float.IsInfinity(vert.X) || float.IsInfinity(vert.Y) || float.IsInfinity(vert.Z))
                    return false;

                // Example: with a zero tolerance of 0.00001, a component of 0.000004 becomes 0,
                // while 0.00002 is kept. The write-back is needed because vert is a copy of the
                // struct.
                if ((vert.X != 0 && Math.Abs(vert.X) < ZERO_VERTEX_TOLERANCE_SIZE) ||
                  (vert.Y != 0 && Math.Abs(vert.Y) < ZERO_VERTEX_TOLERANCE_SIZE) ||
                   (vert.Z != 0 && Math.Abs(vert.Z) < ZERO_VERTEX_TOLERANCE_SIZE))
                {
                    if (Math.Abs(vert.X) < ZERO_VERTEX_TOLERANCE_SIZE)
                        vert.X = 0;
                    if (Math.Abs(vert.Y) < ZERO_VERTEX_TOLERANCE_SIZE)
                        vert.Y = 0;
                    if (Math.Abs(vert.Z) < ZERO_VERTEX_TOLERANCE_SIZE)
                        vert.Z = 0;
                    this.mVeritices[i] = vert;
                }
            }
            // The edge test runs on the snapped corners, so snapping can itself make a piece fail.
            if (Vector3.Distance(mVeritices[0], mVeritices[1]) < EDGE_LENGTH_TOLERANCE_SIZE ||
                  Vector3.Distance(mVeritices[1], mVeritices[2]) < EDGE_LENGTH_TOLERANCE_SIZE ||
                  Vector3.Distance(mVeritices[2], mVeritices[0]) < EDGE_LENGTH_TOLERANCE_SIZE)
                return false;
            return true;
        }

        private bool IsValuesValid(Vector3 pV3)
        {
            if (float.IsNaN(pV3.X) || float.IsNaN(pV3.Y) || float.IsNaN(pV3.Z) ||
                  float.IsInfinity(pV3.X) || float.IsInfinity(pV3.Y) || float.IsInfinity(pV3.Z))
                return false;

            return true;
        }

        /// <summary>
        /// Logs the value and the three corners under keys beginning with "3D " and the given name.
        /// </summary>
        private void Debug(string pVariable, int pValue)
        {
            Framework.Redline.Log("3D " + pVariable, pValue.ToString());
            Framework.Redline.Log("3D " + pVariable + " 0", mVeritices[0].ToString());
            Framework.Redline.Log("3D " + pVariable + " 1", mVeritices[1].ToString());
            Framework.Redline.Log("3D " + pVariable + " 2", mVeritices[2].ToString());
        }
    }

    /// <summary>
    /// Display state for one part: current and previous placement, selection, visibility override,
    /// bounding-box and outline drawing options, diffuse suppression and a render-mode override.
    /// </summary>
    public class PartInfo
    {
        private Matrix previousPositionMatrix;

        public Matrix PreviousPositionMatrix
        {
            get { return previousPositionMatrix; }
            set { previousPositionMatrix = value; }
        }

        private Matrix positionMatrix;

        public Matrix PositionMatrix
        {
            get { return positionMatrix; }
            set { positionMatrix = value; }
        }

        private bool selected;

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        private bool visibleOverride;

        public bool VisibleOverride
        {
            get { return visibleOverride; }
            set { visibleOverride = value; }
        }

        private bool drawBoundingBox;

        public bool DrawBoundingBox
        {
            get { return drawBoundingBox; }
            set { drawBoundingBox = value; }
        }

        private bool drawBoundingBoxOnly;

        public bool DrawBoundingBoxOnly
        {
            get { return drawBoundingBoxOnly; }
            set { drawBoundingBoxOnly = value; }
        }

        private bool drawBoundingMeshOnly;

        public bool DrawBoundingMeshOnly
        {
            get { return drawBoundingMeshOnly; }
            set { drawBoundingMeshOnly = value; }
        }

        private bool drawOutline;

        public bool DrawOutline
        {
            get { return drawOutline; }
            set { drawOutline = value; }
        }

        private bool ignoreDiffuse;

        public bool IgnoreDiffuse
        {
            get { return ignoreDiffuse; }
            set { ignoreDiffuse = value; }
        }

        private RenderMode3D.RenderModeEnum overrideRenderMode;

        public RenderMode3D.RenderModeEnum OverrideRenderMode
        {
            get { return overrideRenderMode; }
            set { overrideRenderMode = value; }
        }

        /// <summary>
        /// The previous matrix starts equal to the current one; only bounding-box drawing starts
        /// enabled, and the render mode override starts at None.
        /// </summary>
        public PartInfo(Matrix pPositionMatrix, bool pVisible)
        {
            PreviousPositionMatrix = pPositionMatrix;
            PositionMatrix = pPositionMatrix;
            Selected = false;
            VisibleOverride = pVisible;
            DrawBoundingBox = true;
            DrawBoundingBoxOnly = false;
            DrawBoundingMeshOnly = false;
            DrawOutline = false;
            IgnoreDiffuse = false;
            OverrideRenderMode = RenderMode3D.RenderModeEnum.None;
        }
    }
}
