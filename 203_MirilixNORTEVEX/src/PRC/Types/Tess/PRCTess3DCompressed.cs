/*
 * Reads, writes and builds a compressed triangle-mesh record of the PRC format, and holds the
 * machinery that decodes its streams into vertices, normals and triangles. Read fills the public
 * arrays field by field, Write emits them in the same order, and the list constructor derives them
 * from plain points and indices through PRCTess3DCompressedMeshProcessor. For decoding, a
 * NewTriangleTask reads a seed triangle, then pushes an ExtendTriangleTask onto a shared stack for
 * each neighbor edge flagged in EdgeStatus. Each extension reads one new point in a frame built on
 * the shared edge. Every task reads and advances the cursors in one TaskState, so tasks must run
 * in the order the streams were written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX.Meshing;

namespace Mirilix.NORTEVEX.PRC.Types.Tess
{
    /// <summary>
    /// Compressed tessellation: the public properties hold the stream fields, and the nested types
    /// rebuild geometry from them.
    /// </summary>
    public class PRCTess3DCompressed : APRCTessBase
    {
        /// <summary>
        /// Length below which a vector counts as degenerate in ReadThirdPoint and MakeOrthoRep, so
        /// that a near-zero cross product falls back to a fixed helper axis rather than being
        /// normalized.
        /// </summary>
        public static double
            PRC_FLOAT_EPSILON = 0.000001;

        public static int tess3DCount = 0;

        #region Internal helper classes and structs

        /// <summary>
        /// One decoding step that shares a TaskState with every other task. Execute returns 0 when
        /// a triangle was added, 1 when an ExtendTriangleTask finds its edge already extended, and
        /// -1 when the triangle it would build repeats a vertex.
        /// </summary>
        private abstract class ACreateTriangleTask
        {
            protected TaskState m_oState;

            protected ACreateTriangleTask(TaskState pState)
            {
                this.m_oState = pState;
            }

            public abstract int Execute();

            /// <summary>
            /// Pushes a task that extends across the edge joining the higher-index and third
            /// vertices, but only when bit value 1 of EdgeStatus at the current TriangleIndex is
            /// set. The corner permutation depends on which stored corner holds the lower index.
            /// For example, with corners at positions 7, 3, 9 and no reversal, vPoint0 is 3 and
            /// touchPointA is true. That gives corners (0,2,1): edge 7 to 9, with corner 1 (vertex
            /// 3) opposite.
            /// </summary>
            protected void PushRightNeighbor(TriangleFace pTriangle, bool pNormalReversed)
            {
                int vIndex0 = (int)pTriangle.Corners[0].PositionIndex;
                int vIndex1 = (int)pTriangle.Corners[1].PositionIndex;
                int vPoint0 = Math.Min(vIndex0, vIndex1);
                int vPoint1 = Math.Max(vIndex0, vIndex1);
                int vPoint2 = (int)pTriangle.Corners[2].PositionIndex;
                // A reversed normal swaps which endpoint of the first edge is treated as the lower
                // one, and so flips the chosen permutation.
                if (pNormalReversed) { int vTmp = vPoint0; vPoint0 = vPoint1; vPoint1 = vTmp; }


                int vCorner0; int vCorner1; int vCorner2;
                bool touchPointA = vPoint0 != vIndex0;
                vCorner0 = touchPointA ? 0 : 2;
                vCorner1 = touchPointA ? 2 : 1;
                vCorner2 = touchPointA ? 1 : 0;

                BBVector3 vCenter = m_oState.VertexList[vPoint0] +
                    m_oState.VertexList[vPoint1] +
                    m_oState.VertexList[vPoint2];
                vCenter /= 3.0;


                BBVector3 vCenter2 = m_oState.VertexList[vPoint1] +
                            m_oState.VertexList[vPoint2];
                vCenter2 /= 2.0;

                // TriangleIndex still points at the triangle just built, because Execute advances
                // it only after both pushes.
                if ((m_oState.Tess3D.EdgeStatus[m_oState.TriangleIndex] & 1) > 0)
                {
                    m_oState.Tasks.Push(
                        new ExtendTriangleTask(
                            m_oState,
                            pTriangle,
                            vCorner0,
                            vCorner1,
                            vCorner2));
                }
            }

            /// <summary>
            /// Mirror of PushRightNeighbor for bit value 2: it extends across the edge joining the
            /// third vertex and the lower-index vertex. For corners 3, 7, 9 with no reversal,
            /// touchPointA is false. That gives corners (0,2,1): edge 3 to 9, with vertex 7
            /// opposite. Because Tasks is a stack and this push follows the right-neighbor push,
            /// the left task sits on top.
            /// </summary>
            protected void PushLeftNeighbor(TriangleFace pTriangle, bool pNormalReversed)
            {
                int vIndex0 = (int)pTriangle.Corners[0].PositionIndex;
                int vIndex1 = (int)pTriangle.Corners[1].PositionIndex;
                int vPoint0 = Math.Min(vIndex0, vIndex1);
                int vPoint1 = Math.Max(vIndex0, vIndex1);
                int vPoint2 = (int)pTriangle.Corners[2].PositionIndex;
                if (pNormalReversed) { int vTmp = vPoint0; vPoint0 = vPoint1; vPoint1 = vTmp; }

                int vCorner0; int vCorner1; int vCorner2;
                bool touchPointA = vPoint0 != vIndex0;
                vCorner0 = touchPointA ? 2 : 0;
                vCorner1 = touchPointA ? 1 : 2;
                vCorner2 = touchPointA ? 0 : 1;


                BBVector3 vCenter = m_oState.VertexList[vPoint0] +
                    m_oState.VertexList[vPoint1] +
                    m_oState.VertexList[vPoint2];
                vCenter /= 3.0;


                BBVector3 vCenter2 = m_oState.VertexList[vPoint2] +
                            m_oState.VertexList[vPoint0];
                vCenter2 /= 2.0;
                if ((m_oState.Tess3D.EdgeStatus[m_oState.TriangleIndex] & 2) > 0)
                {
                    m_oState.Tasks.Push(
                        new ExtendTriangleTask(
                            m_oState,
                            pTriangle,
                            vCorner0,
                            vCorner1,
                            vCorner2));
                }
            }
        }

        /// <summary>
        /// Starts a new strip of triangles: it reads all three corners from the streams rather than
        /// taking two from a neighbor.
        /// </summary>
        private class NewTriangleTask : ACreateTriangleTask
        {
            public NewTriangleTask(TaskState pState) : base(pState) { }

            /// <summary>
            /// Consumes one PointIsReferenced flag. When the flag is set, the corner is a vertex
            /// decoded earlier: the next PointReferences entry gives its index, and the corner is
            /// rebuilt from the template stored in CornerDict, which must already hold that index.
            /// When the flag is clear, a new position is appended to VertexList and the corner
            /// becomes the template for that vertex index.
            /// </summary>
            private void ReadCorner(int pCorner, TriangleFace pTriangle, out int pVertexIndex, out bool pIsReferenced)
            {
                // Read PointIsReferenced
                pIsReferenced = this.m_oState.Tess3D.PointIsReferenced[this.m_oState.PointIndex++];
                if (pIsReferenced)
                {
                    //vertex is known
                    // Read PointReferences
                    pVertexIndex = this.m_oState.Tess3D.PointReferences[this.m_oState.ReferenceIndex++];

                    // Set corner to old values
                    pTriangle.Corners[pCorner] = new TriangleCorner(m_oState.CornerDict[(uint)pVertexIndex]);
                }
                else
                {
                    //we have to read at least one vertex here
                    pVertexIndex = this.m_oState.VertexList.Count;
                    // The new vertex index is VertexList.Count taken before the append, so indices
                    // grow by one for each unreferenced point.
                    this.m_oState.VertexList.Add(ReadCornerPosition(pCorner, pTriangle));

                    // Set default values for corner data
                    pTriangle.Corners[pCorner].PositionIndex = (uint)pVertexIndex;

                    if (!this.m_oState.CornerDict.ContainsKey((uint)pVertexIndex))
                        this.m_oState.CornerDict.Add((uint)pVertexIndex, pTriangle.Corners[pCorner]);
                    else
                    {
                        // Set corner to old values
                        pTriangle.Corners[pCorner] = new TriangleCorner(m_oState.CornerDict[(uint)pVertexIndex]);
                    }
                }
            }

            /// <summary>
            /// Positions are predictive: corner 0 is absolute, corner 1 is a delta from corner 0,
            /// and corner 2 is a delta from the midpoint of corners 0 and 1. For example, corner 0
            /// at (1,0,0) with delta (2,0,0) gives corner 1 at (3,0,0). The midpoint is then
            /// (2,0,0), and delta (0,1,0) gives (2,1,0). Corners must therefore be read in order 0,
            /// 1, 2.
            /// </summary>
            private BBVector3 ReadCornerPosition(int pCorner, TriangleFace pTriangle)
            {
                switch (pCorner)
                {
                    case 0:
                        return this.m_oState.Tess3D.vPoints[this.m_oState.VPointIndex++];

                    case 1:
                        return this.m_oState.VertexList[(int)pTriangle.Corners[0].PositionIndex] + this.m_oState.Tess3D.vPoints[this.m_oState.VPointIndex++];

                    case 2:
                        BBVector3 vCenterOfGravity = (this.m_oState.VertexList[(int)pTriangle.Corners[0].PositionIndex] + this.m_oState.VertexList[(int)pTriangle.Corners[1].PositionIndex]) * 0.5;
                        return vCenterOfGravity + this.m_oState.Tess3D.vPoints[this.m_oState.VPointIndex++];

                    default:
                        break;
                }

                // Any other corner number returns the origin without consuming a vPoints entry.
                return BBVector3.Zero;
            }

            /// <summary>
            /// Decodes the seed triangle in stream order: the three corners, then normals (when
            /// stored), then texture indices. It then registers the triangle, records its edges,
            /// queues its flagged neighbors and advances TriangleIndex.
            /// </summary>
            public override int Execute()
            {
                PRCTess3DCompressed vTess3D = this.m_oState.Tess3D;
                List<BBVector3> vVertexList = this.m_oState.VertexList;

                TriangleFace vTriangle = new TriangleFace();
                int vStartIndex, vEndIndex, vThirdIndex;
                bool vPointStartRead, vPointEndRead, vPointThirdRead;
                ReadCorner(0, vTriangle, out vStartIndex, out vPointStartRead);
                ReadCorner(1, vTriangle, out vEndIndex, out vPointEndRead);
                ReadCorner(2, vTriangle, out vThirdIndex, out vPointThirdRead);




                // Get and save face index here to avoid multiple retrievals
                int vFaceIndex = vTess3D.TriangleFaces[this.m_oState.TriangleIndex];
                // CurrentFaceIndex must be set before any ReadNormal call, because
                // SaveVertexNormal files each normal under this face.
                this.m_oState.CurrentFaceIndex = vFaceIndex;

                // Normals are decoded here only when the stream carries them; otherwise no normal
                // data is consumed for this triangle.
                if (!vTess3D.MustRecalculateNormals)
                {
                    

                    BBVector3 vX, vY, vZ;
                    // The local frame depends only on the unordered first edge and the third
                    // point, so the encoded spherical angles are read relative to it.
                    this.m_oState.CalculateLocalAxes(vStartIndex, vEndIndex, vThirdIndex, out vX, out vY, out vZ);

                    

                    // On a planar face all triangles share one normal, which is read from the
                    // stream only for the first triangle of that face.
                    if (vTess3D.IsFacePlanar[vFaceIndex])
                    {
                        int vP0 = Math.Min(vStartIndex, vEndIndex);
                        int vP1 = Math.Max(vStartIndex, vEndIndex);
                        int vP2 = vThirdIndex;
                        // Geometric normal of the triangle with the first edge sorted by index, so
                        // its sign does not depend on corner order.
                        BBVector3 vTriangleNormal = BBVector3.Cross(m_oState.VertexList[vP1] - m_oState.VertexList[vP0], m_oState.VertexList[vP2] - m_oState.VertexList[vP1]);
                        vTriangleNormal.PRCNormalize();

                        uint NormalIndex;
                        // For a later triangle of the face, the stored reversal flag is reused. It
                        // is flipped when this triangle's geometric normal points against the
                        // face's first triangle normal (negative dot product).
                        if (m_oState.FaceNormalRead[vFaceIndex])
                        {
                            NormalIndex = m_oState.FaceNormalIndices[vFaceIndex];
                            m_oState.Tess3D.NormalIsReversed[this.m_oState.TriangleIndex] = m_oState.FaceNormalReversed[vFaceIndex];

                            if (BBVector3.Dot(m_oState.FaceNormals[vFaceIndex], vTriangleNormal) < 0)
                                m_oState.Tess3D.NormalIsReversed[this.m_oState.TriangleIndex] = !m_oState.Tess3D.NormalIsReversed[this.m_oState.TriangleIndex];
                        }
                        else
                        {
                            // First triangle of the face: its geometric normal becomes the
                            // reference, and the normal is read for the lower index of the first
                            // edge. The reversal flag that ReadNormal may have set is cached for
                            // the face.
                            m_oState.FaceNormals[vFaceIndex] = vTriangleNormal;
                            NormalIndex = this.m_oState.ReadNormal(Math.Min(vStartIndex, vEndIndex), vX, vY, vZ);
                            m_oState.FaceNormalReversed[vFaceIndex] = m_oState.Tess3D.NormalIsReversed[this.m_oState.TriangleIndex];
                            m_oState.FaceNormalIndices[vFaceIndex] = NormalIndex;
                            m_oState.FaceNormalRead[vFaceIndex] = true;
                        }
                        vTriangle.Corners[0].NormalIndex = NormalIndex;
                        vTriangle.Corners[1].NormalIndex = NormalIndex;
                        vTriangle.Corners[2].NormalIndex = NormalIndex;
                    }
                    else
                    {
                        // Set normal indices
                        if (!vPointStartRead)
                            vTriangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(vStartIndex, vX, vY, vZ);
                        if (!vPointEndRead)
                            vTriangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(vEndIndex, vX, vY, vZ);
                        if (!vPointThirdRead)
                            vTriangle.Corners[2].NormalIndex = this.m_oState.ReadNormal(vThirdIndex, vX, vY, vZ);
                    }
                }
                else
                {
                    bool NormalIsReversed = vTess3D.NormalIsReversed[this.m_oState.TriangleIndex];
                }


                // Set face's texture coordinate indices
                if (!vTess3D.HasNoTexture
                    && (vTess3D.AllFacesHaveTexture || vTess3D.FaceHasTexture[vFaceIndex])
                    )
                {
                    bool bIsTextureReference = false;

                    bIsTextureReference = vTess3D.CompressedTextureParameter.ReadBool();
                    if(bIsTextureReference)
                    {
                        // A reference picks an earlier texture index of this vertex by position.
                        // For example, if vertex 5 recorded texture indices 0 and 4, a reference
                        // value of 1 yields 4.
                        vTriangle.Corners[0].TextureIndex[0] = this.m_oState.VertexTextures[vStartIndex][(int)vTess3D.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                    }
                    else
                    {
                        // A new texture index is the running TextureParameterIndex, which is
                        // recorded for the vertex so later corners can refer back to it.
                        this.m_oState.AddVertexTexture(vStartIndex, this.m_oState.TextureParameterIndex);
                        vTriangle.Corners[0].TextureIndex[0] = this.m_oState.TextureParameterIndex++;
                    }
                    
                        bIsTextureReference = vTess3D.CompressedTextureParameter.ReadBool();
                    if(bIsTextureReference)
                    {
                        vTriangle.Corners[1].TextureIndex[0] = this.m_oState.VertexTextures[vEndIndex][(int)vTess3D.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                    }
                    else
                    {
                        this.m_oState.AddVertexTexture(vEndIndex, this.m_oState.TextureParameterIndex);
                        vTriangle.Corners[1].TextureIndex[0] = this.m_oState.TextureParameterIndex++;
                    }
                    
                        bIsTextureReference = vTess3D.CompressedTextureParameter.ReadBool();
                    if(bIsTextureReference)
                    {
                        vTriangle.Corners[2].TextureIndex[0] = this.m_oState.VertexTextures[vThirdIndex][(int)vTess3D.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                    }
                    else
                    {
                        this.m_oState.AddVertexTexture(vThirdIndex, this.m_oState.TextureParameterIndex);
                        vTriangle.Corners[2].TextureIndex[0] = this.m_oState.TextureParameterIndex++;
                    }
                }

				// Add face
				int vTriangleIndex = this.m_oState.TriangleList.Count;
				// The triangle's index in TriangleList is taken before the add, and that index is
				// the one stored on its edges.
				this.m_oState.Add(vTriangle);

                // Update triangle edge information
                this.m_oState.CreateOrExtendTriangleEdge(vStartIndex, vEndIndex, vTriangleIndex);
                this.m_oState.CreateOrExtendTriangleEdge(vEndIndex, vThirdIndex, vTriangleIndex);
                this.m_oState.CreateOrExtendTriangleEdge(vThirdIndex, vStartIndex, vTriangleIndex);

                int vEdgeStatus = vTess3D.EdgeStatus[this.m_oState.TriangleIndex];
                // True when exactly one of the two flags is set. For example, recomputed normals
                // with a stored reversal of false give true, while stored normals whose decoded
                // reversal is false give false.
                bool vNormalReversed = (vTess3D.MustRecalculateNormals ^ vTess3D.NormalIsReversed[this.m_oState.TriangleIndex]);

                // Both pushes read EdgeStatus at the current TriangleIndex, so they must come
                // before the increment below.
                PushRightNeighbor(vTriangle, vNormalReversed);
                PushLeftNeighbor(vTriangle, vNormalReversed);

                // Advance to next face
                this.m_oState.TriangleIndex++;
                // ExtendTriangleTask compares this with CurrentFaceIndex to decide whether edge
                // vertices can reuse normals already read for the same face.
                this.m_oState.PreviousFaceIndex = vFaceIndex;

                return 0;
            }
        }

        /// <summary>
        /// Builds a triangle on an edge of an already decoded neighbor. The three stored corner
        /// numbers select, within that neighbor, the edge start, the edge end and the vertex
        /// opposite the edge. That opposite vertex orients the frame in which the new point is
        /// read.
        /// </summary>
        private class ExtendTriangleTask : ACreateTriangleTask
        {
            private int vEdgeStartCorner, vEdgeEndCorner, vThirdPointCorner;
            private TriangleFace vNeighborTriangle;

            public ExtendTriangleTask(
                TaskState pState,
                TriangleFace pNeighborTriangle,
                int pEdgeStartCorner,
                int pEdgeEndCorner,
                int pThirdPointCorner)
                : base(pState)
            {
                this.vEdgeStartCorner = pEdgeStartCorner;
                this.vEdgeEndCorner = pEdgeEndCorner;
                this.vThirdPointCorner = pThirdPointCorner;
                vNeighborTriangle = pNeighborTriangle;
            }

            /// <summary>
            /// Reuses the two edge vertices and reads only the third point, then follows the same
            /// normal, texture, edge and push steps as NewTriangleTask.
            /// </summary>
            public override int Execute()
            {
                PRCTess3DCompressed vTess3D = this.m_oState.Tess3D;
                List<BBVector3> vVertexList = this.m_oState.VertexList;

                TriangleFace vTriangle = new TriangleFace();

                // Get or add first point
                int vPoint0 = (int)vNeighborTriangle.Corners[this.vEdgeStartCorner].PositionIndex;
                // Both edge vertices were registered by the neighbor, so their CornerDict
                // templates exist and supply position and any per-corner normal and texture data.
                vTriangle.Corners[0] = new TriangleCorner(m_oState.CornerDict[(uint)vPoint0]);

                // Get or add second point
                int vPoint1 = (int)vNeighborTriangle.Corners[this.vEdgeEndCorner].PositionIndex;
                vTriangle.Corners[1] = new TriangleCorner(m_oState.CornerDict[(uint)vPoint1]);

                int vPoint2;
                bool vPoint2IsReferenced;
                TriangleEdge vEdge = m_oState.GetTriangleEdge(vPoint0, vPoint1);
                // If another triangle already extends this edge, the task returns 1 without
                // consuming any stream data and without advancing TriangleIndex.
                if (vEdge == null || vEdge.ExtendTriangleIndex == -1)
                {
                    // Fetch third point
                    vPoint2IsReferenced = vTess3D.PointIsReferenced[this.m_oState.PointIndex++];
                    if (vPoint2IsReferenced)
                    {
                        // Read point index from references
                        vPoint2 = vTess3D.PointReferences[this.m_oState.ReferenceIndex++];
                        vTriangle.Corners[2] = new TriangleCorner(m_oState.CornerDict[(uint)vPoint2]);
                    }
                    else
                    {
                        // Read point coordinate
                        vPoint2 = vVertexList.Count;
                        // ReadThirdPoint consumes one vPoints entry and needs vThirdPointCorner of
                        // the neighbor to orient its frame.
                        vVertexList.Add(ReadThirdPoint(vPoint0, vPoint1));

                        // Add point to triangle
                        vTriangle.Corners[2].PositionIndex = (uint)vPoint2;

                        if (!this.m_oState.CornerDict.ContainsKey((uint)vPoint2))
                        {
                            this.m_oState.CornerDict.Add((uint)vPoint2, vTriangle.Corners[2]);
                        }
                    }

                    // A triangle that repeats a vertex is dropped with -1 after its point data has
                    // been consumed, so TriangleIndex is not advanced and no triangle or edge is
                    // recorded.
                    if (vPoint0 == vPoint2 || vPoint0 == vPoint1 || vPoint1 == vPoint2)
                    {
                        return -1;
                    }
                }
                else
                {
                    return 1;
                }

                // Get and save face index here to avoid multiple retrievals
                int vFaceIndex = vTess3D.TriangleFaces[this.m_oState.TriangleIndex];
                // Set before any ReadNormal or SetVertexNormal call, because both file normals
                // under the current face.
                this.m_oState.CurrentFaceIndex = vFaceIndex;

                if (!vTess3D.MustRecalculateNormals)
                {
                    // Read normal
                    BBVector3 vX, vY, vZ;
                    this.m_oState.CalculateLocalAxes(vPoint0, vPoint1, vPoint2, out vX, out vY, out vZ);

                    int vP0 = Math.Min(vPoint0, vPoint1);
                    int vP1 = Math.Max(vPoint0, vPoint1);
                    int vP2 = vPoint2;
                    // Geometric normal with the edge sorted by index; only the planar branch below
                    // compares it against the face reference.
                    BBVector3 vTriangleNormal = BBVector3.Cross(m_oState.VertexList[vP1] - m_oState.VertexList[vP0], m_oState.VertexList[vP2] - m_oState.VertexList[vP1]);
                    vTriangleNormal.PRCNormalize();

                    // Planar handling matches NewTriangleTask, except that the first normal of the
                    // face is read for the new third point.
                    if (vTess3D.IsFacePlanar[vFaceIndex])
                    {
                        uint NormalIndex;
                        if (m_oState.FaceNormalRead[vFaceIndex])
                        {
                            NormalIndex = m_oState.FaceNormalIndices[vFaceIndex];
                            m_oState.Tess3D.NormalIsReversed[this.m_oState.TriangleIndex] = m_oState.FaceNormalReversed[vFaceIndex];

                            if (BBVector3.Dot(m_oState.FaceNormals[vFaceIndex], vTriangleNormal) < 0)
                                m_oState.Tess3D.NormalIsReversed[this.m_oState.TriangleIndex] = !m_oState.Tess3D.NormalIsReversed[this.m_oState.TriangleIndex];
                        }
                        else
                        {
                            m_oState.FaceNormals[vFaceIndex] = vTriangleNormal;
                            NormalIndex = this.m_oState.ReadNormal(vPoint2, vX, vY, vZ);
                            m_oState.FaceNormalReversed[vFaceIndex] = m_oState.Tess3D.NormalIsReversed[this.m_oState.TriangleIndex];
                            m_oState.FaceNormalIndices[vFaceIndex] = NormalIndex;
                            m_oState.FaceNormalRead[vFaceIndex] = true;
                        }
                        vTriangle.Corners[0].NormalIndex = NormalIndex;
                        vTriangle.Corners[1].NormalIndex = NormalIndex;
                        vTriangle.Corners[2].NormalIndex = NormalIndex;

                        // Registers the face normal for each vertex under this face without adding
                        // it to VertexNormals_ReadAt. As a result, HasVertexNormal sees it, while
                        // the bit width ReadNormal uses for references is unchanged.
                        m_oState.SetVertexNormal(vPoint0, NormalIndex);
                        m_oState.SetVertexNormal(vPoint1, NormalIndex);
                        m_oState.SetVertexNormal(vPoint2, NormalIndex);
                    }
                    else
                    {
                        // Set normal indices
                        if (!vPoint2IsReferenced) vTriangle.Corners[2].NormalIndex = this.m_oState.ReadNormal(vPoint2, vX, vY, vZ);


                        // Produce the right normals: If the point was part of this face last time then use the existing normal. Otherwise read new normals for it.
                        // We have to be careful because of the read order: First Point2 then Point0 and Point1 separately. Normals from Point0/1 have to look homogenous.
                        if (vPoint1 < vPoint0)
                        {
                            // When the face changed since the previous triangle, both edge
                            // vertices read a normal, lower index first. Within the same face, a
                            // vertex that already has a normal for this face reads nothing and
                            // keeps its template's NormalIndex.
                            if (m_oState.CurrentFaceIndex != m_oState.PreviousFaceIndex)
                            {
                                vTriangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(vPoint1, vX, vY, vZ);
                                vTriangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(vPoint0, vX, vY, vZ);
                            }
                            else
                            {
                                if (!m_oState.HasVertexNormal(vPoint1, vFaceIndex))
                                    vTriangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(vPoint1, vX, vY, vZ);
                                if (!m_oState.HasVertexNormal(vPoint0, vFaceIndex))
                                    vTriangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(vPoint0, vX, vY, vZ);
                            }
                        }
                        else
                        {
                            // Same rule when the edge start has the lower index; equal indices
                            // cannot reach here because that case returned -1.
                            if (m_oState.CurrentFaceIndex != m_oState.PreviousFaceIndex)
                            {
                                vTriangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(vPoint0, vX, vY, vZ);
                                vTriangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(vPoint1, vX, vY, vZ);
                            } else
                            {
                                if (!m_oState.HasVertexNormal(vPoint0, vFaceIndex))
                                    vTriangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(vPoint0, vX, vY, vZ);
                                if (!m_oState.HasVertexNormal(vPoint1, vFaceIndex))
                                    vTriangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(vPoint1, vX, vY, vZ);
                            }
                        }
                    }

                }

                // Set face's texture coordinate indices
                if (!vTess3D.HasNoTexture
                    && (vTess3D.AllFacesHaveTexture || vTess3D.FaceHasTexture[vFaceIndex])
                    )
                {
                    bool bIsTextureReference = false;

                    // Texture indices are read per corner exactly as in NewTriangleTask, in order
                    // edge start, edge end, third point.
                    bIsTextureReference = vTess3D.CompressedTextureParameter.ReadBool();
                    if(bIsTextureReference)
                    {
                        vTriangle.Corners[0].TextureIndex[0] = this.m_oState.VertexTextures[vPoint0][(int)vTess3D.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                    }
                    else
                    {
                        this.m_oState.AddVertexTexture(vPoint0, this.m_oState.TextureParameterIndex);
                        vTriangle.Corners[0].TextureIndex[0] = this.m_oState.TextureParameterIndex++;
                    }
                    
                     bIsTextureReference = vTess3D.CompressedTextureParameter.ReadBool();
                    if(bIsTextureReference)
                    {
                        vTriangle.Corners[1].TextureIndex[0] = this.m_oState.VertexTextures[vPoint1][(int)vTess3D.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                    }
                    else
                    {
                        this.m_oState.AddVertexTexture(vPoint1, this.m_oState.TextureParameterIndex);
                        vTriangle.Corners[1].TextureIndex[0] = this.m_oState.TextureParameterIndex++;
                    }
                    
                    bIsTextureReference = vTess3D.CompressedTextureParameter.ReadBool();
                    if(bIsTextureReference)
                    {
                        vTriangle.Corners[2].TextureIndex[0] = this.m_oState.VertexTextures[vPoint2][(int)vTess3D.CompressedTextureParameter.References[this.m_oState.TextureReferenceIndex++]];
                    }
                    else
                    {
                        this.m_oState.AddVertexTexture(vPoint2, this.m_oState.TextureParameterIndex);
                        vTriangle.Corners[2].TextureIndex[0] = this.m_oState.TextureParameterIndex++;
                    }
                }
                // Add face
                int vTriangleIndex = this.m_oState.TriangleList.Count;
                // Registered at TriangleList.Count, so triangle indices follow the order in which
                // tasks execute.
                this.m_oState.Add(vTriangle);

                // Update triangle edge information
                this.m_oState.CreateOrExtendTriangleEdge(vPoint0, vPoint1, vTriangleIndex);
                this.m_oState.CreateOrExtendTriangleEdge(vPoint1, vPoint2, vTriangleIndex);
                this.m_oState.CreateOrExtendTriangleEdge(vPoint2, vPoint0, vTriangleIndex);

                int vEdgeStatus = vTess3D.EdgeStatus[this.m_oState.TriangleIndex];
                // If the vertex order (p0, p1, p2) should be reversed due to supplied normal data
                bool vNormalReversed = (vTess3D.MustRecalculateNormals ^ vTess3D.NormalIsReversed[this.m_oState.TriangleIndex]);

                #region Prepare virtual neighbors
                BBVector3 vCenter = m_oState.VertexList[vPoint0] +
                    m_oState.VertexList[vPoint1] +
                    m_oState.VertexList[vPoint2];
                vCenter /= 3.0;

                BBVector3 vCenter2 = (m_oState.VertexList[vPoint0] + m_oState.VertexList[vPoint1]) / 2.0;

                int pMinI = Math.Min(vPoint0, vPoint1);
                int pMaxI = Math.Max(vPoint0, vPoint1);
                int pOther = vPoint2;

                BBVector3 vTriangleNormal2 = BBVector3.Cross(m_oState.VertexList[pMaxI] - m_oState.VertexList[pMinI], m_oState.VertexList[pOther] - m_oState.VertexList[pMaxI]);
                vTriangleNormal2.PRCNormalize();
                #endregion
                // Neighbors of the new triangle are queued from the current TriangleIndex before
                // it is advanced.
                PushRightNeighbor(vTriangle, vNormalReversed);
                PushLeftNeighbor(vTriangle, vNormalReversed);


                // Advance to next face
                this.m_oState.TriangleIndex++;
                this.m_oState.PreviousFaceIndex = vFaceIndex;
                return 0;
            }

            /// <summary>
            /// Builds a frame on the edge and adds the stored offset in it. O is the edge midpoint,
            /// vZ is the unit vector from the higher-index endpoint toward the lower, and vX is
            /// perpendicular to both vZ and the direction to the neighbor's opposite vertex. Taking
            /// Cross as the standard cross product: with the lower endpoint at (0,0,0), the higher
            /// at (2,0,0) and the opposite vertex at (1,1,0), O is (1,0,0), vZ is (-1,0,0), vX is
            /// (0,0,-1) and vY is (0,1,0). A stored (0,-1,0) then gives (1,-1,0), across the edge
            /// from the neighbor.
            /// </summary>
            private BBVector3 ReadThirdPoint(int pPoint0, int pPoint1)
            {
                BBVector3 vP, vQ;
                // Ordering the endpoints by index makes the frame the same whichever direction the
                // neighbor's edge was stored in.
                if (pPoint1 > pPoint0)
                {
                    vP = m_oState.VertexList[pPoint0];
                    vQ = m_oState.VertexList[pPoint1];
                }
                else
                {
                    vP = m_oState.VertexList[pPoint1];
                    vQ = m_oState.VertexList[pPoint0];
                }

                BBVector3 vS = m_oState.VertexList[(int)vNeighborTriangle.Corners[this.vThirdPointCorner].PositionIndex];
                BBVector3 vO = (vQ + vP) * 0.5;
                BBVector3 vZ = -(vQ - vP);
                vZ.PRCNormalize();
                BBVector3 vYv = (vS - vO);

                BBVector3 vTempCross;

                BBVector3 vY, vX;
                vTempCross = -(BBVector3.Cross(vYv, vZ));
                // A near-zero cross product means the opposite vertex lies on the edge line, so
                // the frame falls back to fixed helper axes around the edge direction.
                if (vTempCross.PRCLength() < PRC_FLOAT_EPSILON)
                {
                    // MakeOrthoRep's second output lands in vY and its third in vX, both
                    // perpendicular to vZ.
                    MakeOrthoRep(vZ, out vY, out vX);
                }
                else
                {
                    vX = vTempCross;
                    vX.PRCNormalize();
                    vY = BBVector3.Cross(vX, vZ);
                    if (vY.PRCLength() < PRC_FLOAT_EPSILON)
                    {
                        MakeOrthoRep(vZ, out vY, out vX);
                    }
                    else
                    {
                        vY.PRCNormalize();
                    }
                }

                // Read point coordinate
                BBVector3 vW = m_oState.Tess3D.vPoints[this.m_oState.VPointIndex++];
                BBVector3 vX2 = vZ * vW.X;
                BBVector3 vY2 = vY * vW.Y;
                BBVector3 vZ2 = vX * vW.Z;
                BBVector3 vPoint2Vector = vO + vX2 + vY2 + vZ2;

                return vPoint2Vector;
            }
        }

        #endregion

        /// <summary>
        /// Decoder state shared by every task: read cursors into each stream, the growing vertex,
        /// normal and triangle lists, per-vertex and per-face normal caches, and the edge table.
        /// </summary>
        private class TaskState
        {
            /// <summary>
            /// PointIndex walks PointIsReferenced, VPointIndex walks vPoints, TriangleIndex walks
            /// TriangleFaces, EdgeStatus and NormalIsReversed, and ReferenceIndex walks
            /// PointReferences. Each is advanced only by the read that consumes it.
            /// </summary>
            public int
                PointIndex,
                VPointIndex,
                TriangleIndex,
                ReferenceIndex;
            /// <summary>
            /// TextureParameterIndex is the next texture index handed to a new corner, and
            /// TextureReferenceIndex walks CompressedTextureParameter.References.
            /// </summary>
            public uint
                TextureParameterIndex,
                TextureReferenceIndex;

            #region Task list

            /// <summary>
            /// Pending neighbor extensions; being a stack, the most recently pushed task is on top.
            /// </summary>
            public Stack<ACreateTriangleTask> Tasks;

            #endregion

            #region De/compressor state

            public PRCTess3DCompressed
                Tess3D;

            /// <summary>
            /// Count of normals read from the stream for each vertex. Every new vertex consumes one
            /// PointIsReferenced flag, so vertex indices stay below PointIsReferencedCount, which
            /// sizes these arrays.
            /// </summary>
            public uint[]
                NumberOfStoredNormals;
            public bool[]
                HasMultipleNormals;
            /// <summary>
            /// For each vertex, maps a face index to the first normal index recorded for that
            /// vertex on that face.
            /// </summary>
            public Dictionary<int, uint>[]
                VertexNormals_PerFace;
            /// <summary>
            /// For each vertex, the normal indices in the order they were read. A reuse in
            /// ReadNormal selects one of them by position.
            /// </summary>
            public List<uint>[]
                VertexNormals_ReadAt;
            /// <summary>
            /// For each vertex, the texture indices assigned to it in order; a texture reference
            /// selects one by position.
            /// </summary>
            public List<uint>[]
                VertexTextures;

            /// <summary>
            /// Per-face cache for planar faces: the shared normal index, whether it has been read,
            /// the reversal flag of the first triangle, and that triangle's geometric normal.
            /// </summary>
            public uint[]
                FaceNormalIndices;
            public bool[]
                FaceNormalRead,
                FaceNormalReversed;
            public BBVector3[]
                FaceNormals;

            /// <summary>
            /// Cursors into NormalBinaryData and NormalAngles, advanced only by the two private
            /// readers.
            /// </summary>
            private int
                m_iBoolNormalBinaryDataIndex,
                m_iAngleIndex;

            /// <summary>
            /// Face of the triangle being decoded and face of the last triangle completed.
            /// </summary>
            public int CurrentFaceIndex;
            public int PreviousFaceIndex;


            public bool DrawNormalInfo = true;
            public bool DrawExtendInfo = true;


            /// <summary>
            /// Decoded positions, indexed by the vertex indices used throughout the tasks.
            /// </summary>
            public List<BBVector3>
                VertexList;
            public List<BBVector3>
                NormalList;
            public List<TriangleFace>
                TriangleList;

            /// <summary>
            /// For each vertex index, the corner first built for it. Later corners on that vertex
            /// are constructed from this template.
            /// </summary>
            public Dictionary<uint, TriangleCorner>
                CornerDict;

            /// <summary>
            /// Edge records keyed by CreateTriangleCornerEdgeKey, so both directions of an edge
            /// share one entry.
            /// </summary>
            private Dictionary<long, TriangleEdge>
                CornerEdges;

            #endregion

            /// <summary>
            /// Allocates the normal caches only when normals are stored, and the texture table only
            /// when textures exist. It also replaces Tess3D.NormalIsReversed with a fresh array
            /// sized to the triangle count, which decoding then fills.
            /// </summary>
            public TaskState(PRCTess3DCompressed pTess3D)
            {
                this.Tess3D = pTess3D;
                this.Tasks = new Stack<ACreateTriangleTask>();

                if (!Tess3D.MustRecalculateNormals)
                {
                    this.NumberOfStoredNormals = new uint[Tess3D.PointIsReferencedCount];
                    HasMultipleNormals = new bool[Tess3D.PointIsReferencedCount];
                    this.VertexNormals_ReadAt = new List<uint>[Tess3D.PointIsReferencedCount];
                    this.VertexNormals_PerFace = new Dictionary<int, uint>[Tess3D.PointIsReferencedCount];

                    this.FaceNormalIndices = new uint[Tess3D.IsFacePlanar.Length];
                    this.FaceNormalRead = new bool[Tess3D.IsFacePlanar.Length];

                    this.NormalList = new List<BBVector3>();
                    Tess3D.NormalIsReversed = new bool[pTess3D.TriangleFaces.Length];
                    this.FaceNormalReversed = new bool[pTess3D.IsFacePlanar.Length];
                    this.FaceNormals = new BBVector3[pTess3D.IsFacePlanar.Length];
                }

                if (!Tess3D.HasNoTexture)
                {
                    this.VertexTextures = new List<uint>[Tess3D.vPoints.Count];
                }

                // Capacity from Points.Length, which holds three integers per point, so it is
                // generous rather than exact.
                this.VertexList = new List<BBVector3>(pTess3D.Points.Length);
                this.TriangleList = new List<TriangleFace>(pTess3D.TriangleFaces.Length);

                this.CornerDict = new Dictionary<uint, TriangleCorner>(pTess3D.TriangleFaces.Length * 3);
                this.CornerEdges = new Dictionary<long, TriangleEdge>();

                // -2 differs from every real face index and from the -1 placed in
                // CurrentFaceIndex, so the two never compare equal before a triangle has been
                // decoded.
                this.PreviousFaceIndex = -2;
                //Setup dummy value that marks the triangle as invalid (may not be disabled!)
                this.CurrentFaceIndex = -1;
            }

            /// <summary>
            /// Returns the next normal flag and throws once NormalBinaryDataCount flags have been
            /// consumed.
            /// </summary>
            public bool ReadBoolNormalBinaryData()
            {
                if (this.m_iBoolNormalBinaryDataIndex >= this.Tess3D.NormalBinaryDataCount)
                {
                    throw new Exception("normal binary data index out of range: " + m_iBoolNormalBinaryDataIndex + " > " + Tess3D.NormalBinaryDataCount);
                }
                return this.Tess3D.NormalBinaryData[this.m_iBoolNormalBinaryDataIndex++];
            }

            /// <summary>
            /// Maps a quantized angle onto the range from 0 to pi/2 as (pi/2) times the value
            /// divided by (2^bits - 1). With 4 bits, 15 gives pi/2 and 5 gives pi/6, about 0.5236.
            /// </summary>
            private double ReadNormalAngle()
            {
                if (this.m_iAngleIndex >= this.Tess3D.NormalAngles.Length)
                {
                    throw new Exception("normal angle index out of range: " + m_iAngleIndex + " > " + Tess3D.NormalAngles.Length);
                }
                short vAngle = this.Tess3D.NormalAngles[this.m_iAngleIndex++];

                double vAngleValue = ((Math.PI / 2.0) * vAngle);
                vAngleValue /= (Math.Pow(2.0, this.Tess3D.NormalAngleBitCount) - 1);

                return vAngleValue;
            }

            /// <summary>
            /// Consumes three flags (reverse normal, reverse X, reverse Y) and then two angles, in
            /// that fixed order. The normal is cos(theta)sin(phi) times X plus sin(theta)sin(phi)
            /// times Y plus cos(phi) times Z. For example, phi 0 yields the Z axis, while theta 0
            /// with phi pi/2 yields the X axis. The axes are negated first as the flags say.
            /// </summary>
            private uint ReadNewNormal(int pVertexIndex, BBVector3 pX, BBVector3 pY, BBVector3 pZ)
            {
                bool bReverseNormal = ReadBoolNormalBinaryData();
                bool bReverseX = ReadBoolNormalBinaryData();
                bool bReverseY = ReadBoolNormalBinaryData();
                double vTheta = ReadNormalAngle();
                double vPhi = ReadNormalAngle();

                // Side effect: the triangle's reversal flag takes the first flag read, which
                // callers copy into the planar-face cache.
                this.Tess3D.NormalIsReversed[this.TriangleIndex] = bReverseNormal;

                // Handle co-ordinate inversion
                if (bReverseX)
                {
                    pX = -pX;
                }

                if (bReverseY)
                {
                    pY = -pY;
                }

                if (bReverseNormal)
                {
                    pZ = -pZ;
                }

                // Calculate normal vector
                BBVector3 vNormalVector = Math.Cos(vTheta) * Math.Sin(vPhi) * pX + Math.Sin(vTheta) * Math.Sin(vPhi) * pY + Math.Cos(vPhi) * pZ;

                // Register new normal
                uint vNormalIndex = (uint)this.NormalList.Count;
                this.NormalList.Add(vNormalVector);
                SaveVertexNormal(pVertexIndex, vNormalIndex);

                return vNormalIndex;
            }

            /// <summary>
            /// Returns a normal index for a vertex. On the vertex's first normal, it reads the
            /// HasMultipleNormals flag and then a new normal. Afterwards, a true flag means reuse:
            /// one bit is read per normal already stored for the vertex, least significant first,
            /// and the bits form a position into VertexNormals_ReadAt. For example, with three
            /// stored normals and bits 0,1,0, the position is 2. A false flag reads a new normal.
            /// </summary>
            public uint ReadNormal(int pVertexIndex, BBVector3 pX, BBVector3 pY, BBVector3 pZ)
            {
                uint vNormalIndex;

                if (NumberOfStoredNormals[pVertexIndex] == 0)
                {
                    HasMultipleNormals[pVertexIndex] = ReadBoolNormalBinaryData();
                    vNormalIndex = this.ReadNewNormal(pVertexIndex, pX, pY, pZ);
                }
                else
                {
                    // Read specific normal from set
                    if (ReadBoolNormalBinaryData())
                    {
                        uint vNormalIndexPosition = 0;
                        for (int i = 0; i < this.VertexNormals_ReadAt[pVertexIndex].Count; i++)
                        {
                            if (ReadBoolNormalBinaryData())
                            {
                                // Set bit
                                vNormalIndexPosition |= ((uint)1 << i);
                            }
                        }
                        // A position beyond the stored list prints the exception message and
                        // yields normal index 0, so decoding continues.
                        try
                        {
                            vNormalIndex = this.VertexNormals_ReadAt[pVertexIndex][(int)vNormalIndexPosition];
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                            vNormalIndex = 0;
                        }
                    }
                    else
                    {
                        // Read new normal
                        vNormalIndex = this.ReadNewNormal(pVertexIndex, pX, pY, pZ);
                    }
                }

                return vNormalIndex;
            }

            /// <summary>
            /// Builds the frame in which normal angles are read. The first two indices are sorted,
            /// so swapping them gives the same axes. u, w and v are unit vectors from low to high,
            /// from low to the third point, and from high to the third point. For unit vectors the
            /// absolute dot product is at most 1, so each score equals pi/2 minus that value, and
            /// the smallest score marks the pair closest to parallel. The chosen branch sets x and
            /// z, z is normalized, and y is z cross x.
            /// </summary>
            public void CalculateLocalAxes(int i0, int i1, int i2, out BBVector3 x, out BBVector3 y, out BBVector3 z)
            {

                int l, h, j;

                l = i0;
                h = i1;
                j = i2;

                int vTmp;

                if (h < l)
                {
                    vTmp = h;
                    h = l;
                    l = vTmp;
                }

                {
                    BBVector3 u = this.VertexList[h] - this.VertexList[l];
                    u.PRCNormalize();

                    BBVector3 w = this.VertexList[j] - this.VertexList[l];
                    w.PRCNormalize();

                    BBVector3 v = this.VertexList[j] - this.VertexList[h];
                    v.PRCNormalize();

                    double PI_2 = Math.PI / 2.0;

                    double vAngleUW = Math.Abs(Math.Abs(BBVector3.Dot(u, w)) - PI_2);
                    double vAngleVHPU = Math.Abs(Math.Abs(BBVector3.Dot(v, -u)) - PI_2);
                    double vAngleMinWV = Math.Abs(Math.Abs(BBVector3.Dot(-w, -v)) - PI_2);

                    // Ties fall through to the later branches, so equal scores choose the third
                    // case.
                    if (vAngleUW < vAngleVHPU && vAngleUW < vAngleMinWV)
                    {
                        x = v;
                        z = BBVector3.Cross(u, w);
                    }
                    else if (vAngleUW < vAngleMinWV)
                    {
                        x = v;
                        z = BBVector3.Cross(-v, u);
                    }
                    else
                    {
                        x = -w;
                        z = BBVector3.Cross(w, v);
                    }

                    z.PRCNormalize();
                    y = BBVector3.Cross(z, x);
                }


            }

            /// <summary>
            /// Files a normal read from the stream. Lists are created on first use, the per-face
            /// map keeps only the first normal for each face, and every call appends to
            /// VertexNormals_ReadAt and raises the count that ReadNormal uses for its bit width.
            /// </summary>
            internal void SaveVertexNormal(int pVertexIndex, uint pNormalIndex)
            {
                if (VertexNormals_ReadAt[pVertexIndex] == null)
                {
                    VertexNormals_ReadAt[pVertexIndex] = new List<uint>();
                    VertexNormals_PerFace[pVertexIndex] = new Dictionary<int, uint>();
                }

                if (!VertexNormals_PerFace[pVertexIndex].ContainsKey(CurrentFaceIndex))
                {
                    VertexNormals_PerFace[pVertexIndex].Add(CurrentFaceIndex, pNormalIndex);
                }

	
                VertexNormals_ReadAt[pVertexIndex].Add(pNormalIndex);

                this.NumberOfStoredNormals[pVertexIndex]++;
            }

            /// <summary>
            /// Like SaveVertexNormal but for planar faces: it only fills the per-face map, so it
            /// neither lengthens VertexNormals_ReadAt nor changes how many reference bits
            /// ReadNormal reads.
            /// </summary>
            internal void SetVertexNormal(int pVertexIndex, uint pNormalIndex)
            {

                if (VertexNormals_ReadAt[pVertexIndex] == null)
                {
                    VertexNormals_ReadAt[pVertexIndex] = new List<uint>();
                    VertexNormals_PerFace[pVertexIndex] = new Dictionary<int, uint>();
                }

                if (!VertexNormals_PerFace[pVertexIndex].ContainsKey(CurrentFaceIndex))
                {
                    VertexNormals_PerFace[pVertexIndex].Add(CurrentFaceIndex, pNormalIndex);
                }
            }



            /// <summary>
            /// Appends a texture index to the vertex's list, creating it on first use; positions in
            /// this list are what texture references select.
            /// </summary>
            internal void AddVertexTexture(int pVertexIndex, uint pTextureParameterIndex)
            {
                if (VertexTextures[pVertexIndex] == null)
                {
                    VertexTextures[pVertexIndex] = new List<uint>();
                }

                VertexTextures[pVertexIndex].Add(pTextureParameterIndex);
            }

            /// <summary>
            /// Key built from the lower index times vPoints.Count plus the higher index, so both
            /// directions map to one key. With 100 points, (7,3) and (3,7) both give 307. Computing
            /// in long keeps the product from overflowing int.
            /// </summary>
            private long CreateTriangleCornerEdgeKey(int pPointAIndex, int pPointBIndex)
            {
                long vKey;
                if (pPointAIndex < pPointBIndex)
                {
                    vKey = (long)pPointAIndex * Tess3D.vPoints.Count + pPointBIndex;
                }
                else
                {
                    vKey = (long)pPointBIndex * Tess3D.vPoints.Count + pPointAIndex;
                }
                return vKey;
            }

            /// <summary>
            /// Returns null when no triangle has registered this edge yet.
            /// </summary>
            public TriangleEdge GetTriangleEdge(int pStartIndex, int pEndIndex)
            {
                TriangleEdge vEdge;
                CornerEdges.TryGetValue(CreateTriangleCornerEdgeKey(pStartIndex, pEndIndex), out vEdge);
                return vEdge;
            }

            /// <summary>
            /// The first triangle on an edge becomes its creator. Any later call overwrites
            /// ExtendTriangleIndex with the newest triangle, and that value no longer being -1 is
            /// what ExtendTriangleTask tests.
            /// </summary>
            public void CreateOrExtendTriangleEdge(int pStartIndex, int pEndIndex, int pCreatorTriangleIndex)
            {
                // Try finding existing edge
                TriangleEdge vEdge;
                if (CornerEdges.TryGetValue(CreateTriangleCornerEdgeKey(pStartIndex, pEndIndex), out vEdge))
                {
                    vEdge.ExtendTriangleIndex = pCreatorTriangleIndex;
                }
                else
                {
                    vEdge = new TriangleEdge();

                    vEdge.CreatorTriangleIndex = pCreatorTriangleIndex;
                    // Register edge
                    CornerEdges.Add(
                        CreateTriangleCornerEdgeKey(pStartIndex, pEndIndex),
                        vEdge);
                }
            }

            internal void Add(TriangleFace pTriangle)
            {
                this.TriangleList.Add(pTriangle);
            }

            /// <summary>
            /// False when the vertex has no normals yet, as well as when none was filed for the
            /// given face.
            /// </summary>
            internal bool HasVertexNormal(int pVertexIndex, int pFaceIndex)
            {
                return (VertexNormals_PerFace[pVertexIndex] != null && VertexNormals_PerFace[pVertexIndex].ContainsKey(pFaceIndex));
            }
        }

        #region Private members

        /// <summary>
        /// Ownership of an edge by triangle index; -1 in either field means no such triangle yet.
        /// </summary>
        private class TriangleEdge
        {
            public int CreatorTriangleIndex;
            public int ExtendTriangleIndex;
            public TriangleEdge()
            {
                CreatorTriangleIndex = -1;
                ExtendTriangleIndex = -1;
            }
        }

        private int m_iHeight;
        /// <summary>
        /// Highest face index plus one, as computed in Read; Write uses it for its per-face flag
        /// loops.
        /// </summary>
        private int m_iNumberOfFaces;
        /// <summary>
        /// One reversal flag per triangle. Read fills it from the stream when normals are
        /// recomputed, and a TaskState replaces it when normals are stored.
        /// </summary>
        public bool[] NormalIsReversed;
        /// <summary>
        /// Crease angle written when normals are recomputed: read from the stream in Read, set to
        /// 45 by the mesh constructor.
        /// </summary>
        private double m_dNormalAngle;

        #endregion

        #region Public members

        public bool
            HasFaces
        { get; private set; }

        /// <summary>
        /// Quantization step: the integer Points are multiplied by it to obtain vPoints in model
        /// units.
        /// </summary>
        public double
            Tolerance { get; private set; }
        public float[]//   Origin
            Origin { get; private set; }
        /// <summary>
        /// Raw integer coordinates, three per point, as stored in the stream.
        /// </summary>
        public int[]//   Points
            Points { get; private set; }
        /// <summary>
        /// Points scaled by Tolerance, one vector per triple, consumed by VPointIndex as absolute
        /// positions or as offsets.
        /// </summary>
        public List<BBVector3>//   Points
            vPoints { get; private set; }
        /// <summary>
        /// Per-triangle neighbor flags read with two bits each: value 1 queues the right neighbor
        /// and value 2 the left one.
        /// </summary>
        public byte[]//   EdgeStatus
            EdgeStatus { get; private set; }
        /// <summary>
        /// Face index of each triangle; its length is the triangle count used for NormalIsReversed.
        /// </summary>
        public int[]//  TriangleFaces
            TriangleFaces { get; private set; }
        public uint
            PointIsReferencedCount { get; private set; }
        /// <summary>
        /// One flag per point read: set means the point repeats an earlier vertex given by the next
        /// PointReferences entry.
        /// </summary>
        public bool[]//    PointIsReferenced
              PointIsReferenced { get; private set; }
        /// <summary>
        /// Number of set PointIsReferenced flags, and so the number of entries PointReferences
        /// supplies.
        /// </summary>
        public uint// ReferencedPointCount
            ReferencedPointCount { get; private set; }
        public byte[]//    CharacterArray
            CharacterArrayCompressed { get; private set; }
        public byte[]//    CharacterArray
            CharacterArray { get; private set; }
        public int[]//   PointReferences
            PointReferences { get; private set; }
        /// <summary>
        /// When true, normals are not stored: only per-triangle reversal flags and a crease angle
        /// are written.
        /// </summary>
        public bool//  MustRecalculateNormals
            MustRecalculateNormals { get; private set; }
        public byte//  NormalAngleBitCount
             NormalAngleBitCount { get; private set; }
        public uint//   NormalBinaryDataCount
              NormalBinaryDataCount { get; private set; }
        public bool[]//    NormalBinaryData
              NormalBinaryData { get; private set; }
        public short[]//   NormalAngles
               NormalAngles { get; private set; }
        /// <summary>
        /// One flag per face: a planar face stores a single normal shared by all its triangles.
        /// </summary>
        public bool[]
               IsFacePlanar { get; private set; }
        public bool//     IsPointColor
            IsPointColor { get; private set; }
        public bool[]//    IsPointColorOnFace
                IsPointColorOnFace { get; private set; }
        public byte[]//    PointColors
                PointColors { get; private set; }
        public bool// IsMultipleLineAttribute
            IsMultipleLineAttribute { get; private set; }
        public bool[]// IsMultipleLineAttributeOnFace
                IsMultipleLineAttributeOnFace { get; private set; }
        public short[]//    LineAttributes
                 LineAttributes { get; private set; }
        /// <summary>
        /// When false, CompressedTextureParameter supplies one reference-or-new boolean per
        /// textured corner during decoding.
        /// </summary>
        public bool//  HasNoTexture
             HasNoTexture { get; private set; }
        public PRCCompressedTextureParameter//   CompressedTextureParameter
            CompressedTextureParameter { get; private set; }
        public bool//  AllFacesHaveTexture
            AllFacesHaveTexture { get; private set; }
        public bool[]//    FaceHasTexture
                FaceHasTexture { get; private set; }
        public bool//    HasBehaviors
            HasBehaviors { get; private set; }
        public byte[]//   Behaviors
           Behaviors { get; private set; }

        #endregion

        /// <summary>
        /// Empty instance that Read fills field by field.
        /// </summary>
        public PRCTess3DCompressed()
            : base((uint)PRCTypes.Tess3DCompressed)
        {
           
        }

        /// <summary>
        /// Builds the record from a point list and triangle indices. The tolerance is one millionth
        /// of the bounding-box diagonal; for a box from (0,0,0) to (3,4,0) the diagonal is 5,
        /// giving 5e-6. The processor then quantizes and orders the mesh into the compressed
        /// arrays.
        /// </summary>
        public PRCTess3DCompressed(List<BBVector3> pPoints, int[] pIndices)
            : base((uint)PRCTypes.Tess3DCompressed)
        {
            this.IsCalculated = false;
            //
            // Calculate bounding box
            //

            BBVector3 vMax = BBVector3.MinValue, vMin = BBVector3.MaxValue;

            foreach (BBVector3 vPoint in pPoints)
            {
                vMax = BBVector3.Maximize(vPoint, vMax);
                vMin = BBVector3.Minimize(vPoint, vMin);
            }

            // Calculate a feasible tolerance
            this.Tolerance = (vMax - vMin).Length() / 1e+6;

            //
            // Rebuild the triangle mesh
            //
            this.Origin = new float[3];

	#region Mesh Compressor

			// The processor receives the tolerance, the points and a copy of the index array, and
			// Process must run before its lists are read.
			PRCTess3DCompressedMeshProcessor prcTess3DCompressedMeshProcessor =
				new PRCTess3DCompressedMeshProcessor(
					this.Tolerance,
					pPoints,
					new List<int>(pIndices)
				);
			// Process the mesh to be compressed
			prcTess3DCompressedMeshProcessor.Process();

			this.Points = prcTess3DCompressedMeshProcessor.Points.ToArray();

			this.EdgeStatus = prcTess3DCompressedMeshProcessor.EdgeStatus.ToArray();

			this.HasFaces = true;

			// One face entry per EdgeStatus entry, all zero, so every triangle belongs to face 0.
			this.TriangleFaces = new int[this.EdgeStatus.Length];

			this.PointIsReferencedCount = (uint)prcTess3DCompressedMeshProcessor.PointIsReferenced.Count;
			this.PointIsReferenced = prcTess3DCompressedMeshProcessor.PointIsReferenced.ToArray();
			this.PointReferences = prcTess3DCompressedMeshProcessor.PointReferences.ToArray();
			this.ReferencedPointCount = (uint)this.PointReferences.Length;

			// Per-triangle reversal flags from the processor, written as they stand because
			// normals are marked for recomputation.
			this.NormalIsReversed = prcTess3DCompressedMeshProcessor.NormalIsReversed.ToArray();

			// No original normals to restore from, let's recalculate the normals!
			this.MustRecalculateNormals = true;
			this.m_dNormalAngle = 45.0;

			// Colors and line attributes are off, so Write skips its per-face loops, which use
			// m_iNumberOfFaces (still 0 here).
			this.IsPointColor = false;
			this.IsMultipleLineAttribute = false;
			this.LineAttributes = new short[] { -1 };
			this.HasNoTexture = true;
			this.HasBehaviors = false;
	#endregion


}

        /// <summary>
        /// Reads the fields in stream order. When pReadType is set, it first checks the type tag
        /// and returns null on a mismatch. Counts read earlier size later arrays, so the order of
        /// these reads cannot change.
        /// </summary>
        public static PRCTess3DCompressed Read(PRCReader prcReader, bool pReadType)
        {
            if (pReadType &&
                prcReader.ReadUnsignedInteger("Tess3DCompressed (==" + (uint)PRCTypes.Tess3DCompressed + ")") != (uint)PRCTypes.Tess3DCompressed)
                return null;

            prcReader.Indent("Tess3DCompressed");
            PRCTess3DCompressed prcTess3DCompressed = new PRCTess3DCompressed();
            prcTess3DCompressed.FileStructure = prcReader.CurrentFileStructure;

            prcTess3DCompressed.IsCalculated = prcReader.ReadBoolean("IsCalculated");

            prcTess3DCompressed.HasFaces = prcReader.ReadBoolean("HasFaces");



            prcTess3DCompressed.Tolerance = prcReader.ReadDouble("Tolerance");

            //Origin (float[3])
            prcTess3DCompressed.Origin = new float[3];
            for (int i = 0; i < 3; i++)
            {
                // The three origin floats are read as raw bytes, matching WriteFloatAsBytes in
                // Write.
                prcTess3DCompressed.Origin[i] = prcReader.ReadFloatAsBytes("Origin[" + i + "]");
            }


            //Points
            prcTess3DCompressed.Points = prcReader.ReadCompressedIntegerArray();
            prcTess3DCompressed.vPoints = new List<BBVector3>(prcTess3DCompressed.Points.Length);
            // Each integer triple becomes one vector scaled by Tolerance. For example, with
            // Tolerance 0.001, (1000, -2, 5) becomes (1, -0.002, 0.005).
            for (int i = 0; i < prcTess3DCompressed.Points.Length / 3; i++)
            {
                prcTess3DCompressed.vPoints.Add(new BBVector3(
                    prcTess3DCompressed.Points[i * 3] * prcTess3DCompressed.Tolerance,
                    prcTess3DCompressed.Points[i * 3 + 1] * prcTess3DCompressed.Tolerance,
                    prcTess3DCompressed.Points[i * 3 + 2] * prcTess3DCompressed.Tolerance
                    ));
            }
            //EdgeStatus
            prcTess3DCompressed.EdgeStatus = prcReader.ReadCharacterArray(2);

            //TriangleFaces
            prcTess3DCompressed.TriangleFaces = prcReader.ReadCompressedIndiceArray();

            // Stores the triangle count taken from EdgeStatus.
            prcTess3DCompressed.m_iHeight = prcTess3DCompressed.EdgeStatus.Length;

            prcTess3DCompressed.ReferencedPointCount = 0;
            prcTess3DCompressed.PointIsReferencedCount = prcReader.ReadUnsignedInteger("PointIsReferencedCount");

            prcTess3DCompressed.PointIsReferenced = new bool[prcTess3DCompressed.PointIsReferencedCount];
            // Counts the set flags, and that count tells the following read how many references to
            // expect.
            for (int i = 0; i < prcTess3DCompressed.PointIsReferencedCount; i++)
            {
                prcTess3DCompressed.PointIsReferenced[i] = prcReader.ReadBoolean();
                if (prcTess3DCompressed.PointIsReferenced[i])
                {
                    prcTess3DCompressed.ReferencedPointCount += 1;
                }
            }

            prcReader.WriteString("ReferencedPointCount: " + prcTess3DCompressed.ReferencedPointCount);


            try
            {
                // More than three references switches the array reader to its compressed form;
                // Write applies the same condition. A failure is logged to the reader output and
                // rethrown.
                prcTess3DCompressed.PointReferences = prcReader.ReadCompressedIndiceArrayCompressedOverride(prcTess3DCompressed.ReferencedPointCount > 3);
            }
            catch (System.Exception ex)
            { prcReader.WriteString(ex.Message); throw; }


            // Face count is the largest face index plus one; for example, [0,0,2,1] gives 3. An
            // empty array still gives 1.
            int vNumberOfFaces = 0;
            for (int i = 0; i < prcTess3DCompressed.TriangleFaces.Length; i++)
            {
                if (prcTess3DCompressed.TriangleFaces[i] > vNumberOfFaces)
                {
                    vNumberOfFaces = prcTess3DCompressed.TriangleFaces[i];
                }
            }
            vNumberOfFaces += 1;
            prcTess3DCompressed.m_iNumberOfFaces = vNumberOfFaces;


            // Sized for every triangle but filled here only when normals are recomputed.
            prcTess3DCompressed.NormalIsReversed = new bool[prcTess3DCompressed.TriangleFaces.Length];
            prcTess3DCompressed.MustRecalculateNormals = prcReader.ReadBoolean("MustRecalculateNormals");
            if (prcTess3DCompressed.MustRecalculateNormals)
            {
                for (int i = 0; i < prcTess3DCompressed.TriangleFaces.Length; i++)
                {
                    prcTess3DCompressed.NormalIsReversed[i] = prcReader.ReadBoolean();
                }
                prcTess3DCompressed.m_dNormalAngle = prcReader.ReadDouble("CreaseAngle");

                // The recalculation flags byte is read and discarded; Write emits 0 in its place.
                prcReader.ReadCharacter("NormalRecalculationFlags");
            }
            else
            {
                // Stored normals: the bit width of each angle, the flag stream, the angles, then
                // one planar flag per face.
                prcTess3DCompressed.NormalAngleBitCount = prcReader.ReadCharacter("NormalAngleBitCount");

                //CompressedNormalDataCount == NormalBinaryData.Count
                prcTess3DCompressed.NormalBinaryDataCount = prcReader.ReadUnsignedInteger("NormalBinaryDataCount");
                prcTess3DCompressed.NormalBinaryData = new bool[prcTess3DCompressed.NormalBinaryDataCount];
                for (int i = 0; i < prcTess3DCompressed.NormalBinaryDataCount; i++)
                {
                    prcTess3DCompressed.NormalBinaryData[i] = prcReader.ReadBoolean();
                }

                prcTess3DCompressed.NormalAngles = prcReader.ReadShortArray(prcTess3DCompressed.NormalAngleBitCount);

                prcTess3DCompressed.IsFacePlanar = new bool[vNumberOfFaces];
                for (int i = 0; i < vNumberOfFaces; i++)
                {
                    prcTess3DCompressed.IsFacePlanar[i] = prcReader.ReadBoolean();
                }

            }

            prcTess3DCompressed.IsPointColor = prcReader.ReadBoolean("IsPointColor");
            if (prcTess3DCompressed.IsPointColor)
            {
                // One flag per face, followed by the colors packed eight bits each.
                prcTess3DCompressed.IsPointColorOnFace = new bool[vNumberOfFaces];
                for (int i = 0; i < vNumberOfFaces; i++)
                {
                    prcTess3DCompressed.IsPointColorOnFace[i] = prcReader.ReadBoolean();
                }
                prcTess3DCompressed.PointColors =
                prcReader.ReadCharacterArray(8); //n*8 bit colors
            }

            prcTess3DCompressed.IsMultipleLineAttribute = prcReader.ReadBoolean("IsMultipleLineAttribute");
            if (prcTess3DCompressed.IsMultipleLineAttribute)
            {
                prcTess3DCompressed.IsMultipleLineAttributeOnFace = new bool[vNumberOfFaces];
                for (int i = 0; i < vNumberOfFaces; i++)
                {
                    prcTess3DCompressed.IsMultipleLineAttributeOnFace[i] = prcReader.ReadBoolean();
                }
            }
            // Line attributes are always read, as 16-bit values.
            prcTess3DCompressed.LineAttributes = prcReader.ReadShortArray(16);

            prcTess3DCompressed.HasNoTexture = prcReader.ReadBoolean("HasNoTexture");
            if (!prcTess3DCompressed.HasNoTexture)
            {
                // The texture parameter block and the per-face texture flags are read only when
                // textures exist.
                prcTess3DCompressed.CompressedTextureParameter = PRCCompressedTextureParameter.Read(prcReader);
                prcTess3DCompressed.AllFacesHaveTexture = prcReader.ReadBoolean("AllFacesHaveTexture");
                if (!prcTess3DCompressed.AllFacesHaveTexture)
                {
                    prcTess3DCompressed.FaceHasTexture = new bool[vNumberOfFaces];
                    for (int i = 0; i < vNumberOfFaces; i++)
                    {
                        prcTess3DCompressed.FaceHasTexture[i] = prcReader.ReadBoolean();
                    }
                }
            }

            prcTess3DCompressed.HasBehaviors = prcReader.ReadBoolean("HasBehaviors");
            if (prcTess3DCompressed.HasBehaviors)
            {
                // Behaviors are packed eight bits each.
                prcTess3DCompressed.Behaviors = prcReader.ReadCharacterArray(8);
            }
            prcReader.Dedent("Tess3DCompressed");

            return prcTess3DCompressed;
        }

        /// <summary>
        /// Emits the fields in the order Read expects them, beginning with the type tag that Read
        /// checks when pReadType is set.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            // Write object type
            pWriter.WriteUnsignedInteger((uint)PRCTypes.Tess3DCompressed);

            pWriter.Write(this.IsCalculated);
            pWriter.Write(HasFaces);

            pWriter.Write(this.Tolerance);

            for (int i = 0; i < 3; i++)
                pWriter.WriteFloatAsBytes(this.Origin[i]);

            pWriter.Write(Points);
            pWriter.Write(EdgeStatus, 2);
            pWriter.WriteCompressedIndiceArray(TriangleFaces);

            pWriter.WriteUnsignedInteger(PointIsReferencedCount);

            for (int i = 0; i < this.PointIsReferencedCount; i++)
                pWriter.Write(this.PointIsReferenced[i]);

            // Same more-than-three condition that Read uses to choose the compressed form of
            // PointReferences.
            pWriter.Write(PointReferences, ReferencedPointCount > 3);

            pWriter.Write(this.MustRecalculateNormals);

            if (MustRecalculateNormals)
            {
                // One flag per NormalIsReversed entry, followed by the crease angle and a zero
                // flags byte.
                for (int i = 0; i < this.NormalIsReversed.Length; i++)
                    pWriter.Write(this.NormalIsReversed[i]);
                pWriter.Write(this.m_dNormalAngle);
                pWriter.WriteByte(0);
            }
            else
            {
                pWriter.WriteByte(this.NormalAngleBitCount);
                pWriter.WriteUnsignedInteger(this.NormalBinaryDataCount);
                for (int i = 0; i < this.NormalBinaryDataCount; i++)
                    pWriter.Write(this.NormalBinaryData[i]);
                pWriter.Write(this.NormalAngles, this.NormalAngleBitCount);
                // One planar flag per entry of IsFacePlanar, after the flag stream and angles.
                for (int i = 0; i < this.IsFacePlanar.Length; i++)
                    pWriter.Write(this.IsFacePlanar[i]);
            }

            pWriter.Write(IsPointColor);
            if (IsPointColor)
            {
                // Writes m_iNumberOfFaces false flags, then the packed colors.
                for (int i = 0; i < this.m_iNumberOfFaces; i++)
                    pWriter.Write(false);
                pWriter.Write(PointColors, 8);
            }

            pWriter.Write(IsMultipleLineAttribute);
            if (IsMultipleLineAttribute)
            {
                for (int i = 0; i < this.m_iNumberOfFaces; i++)
                    pWriter.Write(false);
            }

            // Always written, 16 bits each, matching Read.
            pWriter.Write(LineAttributes, 16);

            pWriter.Write(HasNoTexture);

            pWriter.Write(HasBehaviors);
            if (HasBehaviors)
            {
                pWriter.Write(Behaviors, 8);
            }
        }

        #region Helpers (MakeOrthoRep)

        /// <summary>
        /// Builds two unit axes perpendicular to pX. It crosses pX with the Y axis, or with the X
        /// axis when that is near parallel. It returns false, leaving default or partial vectors in
        /// the outputs, when pX is near zero or no helper gives a usable cross product. For pX
        /// (0,1,0), the Y helper fails, the X helper gives pZ (0,0,-1), and pY becomes (1,0,0).
        /// </summary>
        public static bool MakeOrthoRep(BBVector3 pX, out BBVector3 pY, out BBVector3 pZ)
        {
            // Outputs are assigned first so the early returns leave them defined.
            pY = new BBVector3();
            pZ = new BBVector3();

            if (pX.PRCLength() < PRC_FLOAT_EPSILON)
                return false;

            pX.PRCNormalize();
            pY = new BBVector3(0.0, 1.0, 0.0);
            pZ = BBVector3.Cross(pX, pY);

            if (pZ.PRCLength() < PRC_FLOAT_EPSILON)
            {
                pY = new BBVector3(1.0, 0.0, 0.0);
                pZ = BBVector3.Cross(pX, pY);
                if (pZ.PRCLength() < PRC_FLOAT_EPSILON)
                {
                    return false;
                }
            }

            pZ.PRCNormalize();
            // pY is recomputed from pZ and pX so all three axes end up mutually perpendicular.
            pY = BBVector3.Cross(pZ, pX);

            if (pY.PRCLength() < PRC_FLOAT_EPSILON)
            {
                return false;
            }

            pY.PRCNormalize();

            return true;
        }

        #endregion
    }
}
