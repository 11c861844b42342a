/*
 * Reads, writes and decodes a compressed triangle tessellation. Read pulls quantized points,
 * per-triangle edge flags, face indices, vertex reference flags, normal bits and angles, and
 * optional colour, line-attribute, texture and behaviour sections from a PRCReader; Write emits
 * the same fields in the same order. Decoding goes through TaskState, which keeps forward-only
 * cursors into those arrays. NewTriangleTask and ExtendTriangleTask objects each consume their
 * share of the stream and rebuild vertices, normals, texture indices and triangles, and each built
 * triangle pushes extension tasks for its neighbours onto a stack according to its EdgeStatus
 * bits. The mesh constructor builds an instance from plain points and indices through
 * PRCTess3DCompressedMeshProcessor, with recalculated normals and no texture.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
#pragma warning disable 1522
    #region Imports

    using System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading;
    using Mirilix.Core.NORTEVEX.Meshing;

    #endregion

    /// <summary>
    /// The CompressedTessData stores all of the 3D graphics content on a Tess3D. It is compressed significantly
    /// to minimize the effect on the output file size.
    ///
    /// When reading a PRC file, this class processes incoming data and reconsitutes the points, normals, and triangle indices which
    /// comprise the TriangleList.
    /// </summary>
    public class PRCTess3DCompressed : APRCTessBase
    {
        /// <summary>
        /// Length threshold below which a vector counts as zero in EvaluateNewVertex and
        /// MakeOrthoRep, so a frame falls back to a fixed-axis basis instead of normalizing a
        /// near-zero vector.
        /// </summary>
        public static double PRC_FLOAT_EPSILON = 0.000001;

        /// <summary>
        /// A global counter for the number of Tess3Ds found on a PRC. This is simply be a useful debug counter.
        /// </summary>
        public static int tess3DCount = 0;

        private int m_iTriangleCount;
        /// <summary>
        /// Number of faces, set by Read to one more than the highest entry of TriangleFaces; Write
        /// uses it as the length of every per-face boolean array it emits, so it has to agree with
        /// IsFacePlanar and the other per-face arrays. The mesh constructor leaves it at zero.
        /// </summary>
        private int m_iFaceCount;
        /// <summary>
        /// Only read and written in the MustRecalculateNormals branch; the mesh constructor sets 45
        /// and Read takes it from the stream.
        /// </summary>
        private double m_dCreaseAngle;

        /// <summary>
        /// Records which decoded triangles share an undirected edge, with -1 meaning no triangle
        /// yet. The first triangle that registers the edge becomes its creator and any later one
        /// overwrites ExtendTriangleIndex; ExtendTriangleTask will not build across an edge that
        /// already has an extender.
        /// </summary>
        private class TriangleEdge
        {
            public int CreatorTriangleIndex;
            public int ExtendTriangleIndex;

            public TriangleEdge()
            {
                this.CreatorTriangleIndex = -1;
                this.ExtendTriangleIndex = -1;
            }
        }

        /// <summary>
        /// Shared decoding context. PointIndex walks PointIsReferenced, VPointIndex walks vPoints,
        /// ReferenceIndex walks PointReferences, and TriangleIndex walks the per-triangle arrays
        /// TriangleFaces, EdgeStatus and NormalIsReversed, with two more cursors for texture data.
        /// The cursors only move forward, so tasks must run in the order the data was encoded. The
        /// decoded output collects in VertexList, NormalList, TriangleList and CornerDict.
        /// </summary>
        private class TaskState
        {
            public bool DrawNormalInfo = true;
            public bool DrawExtendInfo = true;
            public int PointIndex;
            public int VPointIndex;
            public int TriangleIndex;
            public int ReferenceIndex;
            public uint TextureParameterIndex;
            public uint TextureReferenceIndex;
            /// <summary>
            /// Pending triangle tasks; being a stack, the task pushed last is the next one taken
            /// off.
            /// </summary>
            public Stack<ACreateTriangleTask> Tasks;
            public PRCTess3DCompressed Tess3D;
            /// <summary>
            /// Count of normals decoded from the stream for each vertex; ReadNormal tests it for
            /// zero to decide whether a vertex is seen for the first time.
            /// </summary>
            public uint[] NumberOfStoredNormals;
            public bool[] HasMultipleNormals;
            /// <summary>
            /// For each vertex, the first normal index seen on each face, including normals noted
            /// without reading; ExtendTriangleTask asks it whether a vertex already has a normal on
            /// the current face.
            /// </summary>
            public Dictionary<int, uint>[] VertexNormals_PerFace;
            /// <summary>
            /// For each vertex, the indices of normals decoded from the stream in read order, so a
            /// reuse reference can select one by position.
            /// </summary>
            public List<uint>[] VertexNormals_ReadAt;
            public List<uint>[] VertexTextures;
            /// <summary>
            /// Per-face cache used for planar faces: the normal index read for the first triangle
            /// of the face, whether it was read, its reversed flag and its geometric normal, so
            /// later triangles of that face reuse the index and only compare orientation.
            /// </summary>
            public uint[] FaceNormalIndices;
            public bool[] FaceNormalRead;
            public bool[] FaceNormalReversed;
            public BBVector3[] FaceNormals;
            public int CurrentFaceIndex;
            public int PreviousFaceIndex;
            public List<BBVector3> VertexList;
            public List<BBVector3> NormalList;
            public List<TriangleFace> TriangleList;
            /// <summary>
            /// Maps a vertex position index to the corner created when that vertex was first
            /// decoded; referenced vertices and extension edges copy their corners from here.
            /// </summary>
            public Dictionary<uint, TriangleCorner> CornerDict;

            /// <summary>
            /// Read cursors into NormalBinaryData and NormalAngles, advanced only by
            /// ReadBoolNormalBinaryData and ReadNormalAngle.
            /// </summary>
            private int m_iNormalBinaryIndex;
            private int m_iNormalAngleIndex;
            private Dictionary<long, TriangleEdge> m_oTriangleEdges;

            /// <summary>
            /// Normal bookkeeping exists only when normals are stored (MustRecalculateNormals
            /// false) and VertexTextures only when textures exist, so every use of them has to sit
            /// behind the same flags. Per-vertex arrays have one slot per PointIsReferenced flag or
            /// per vPoint; each new vertex consumes one of each, which bounds the vertex indices.
            /// </summary>
            public TaskState(PRCTess3DCompressed pTess3D)
            {
                this.Tess3D = pTess3D;
                this.Tasks = new Stack<ACreateTriangleTask>();
                if (!Tess3D.MustRecalculateNormals)
                {
                    this.NumberOfStoredNormals = new uint[Tess3D.PointIsReferencedCount];
                    this.HasMultipleNormals = new bool[Tess3D.PointIsReferencedCount];
                    this.VertexNormals_ReadAt = new List<uint>[Tess3D.PointIsReferencedCount];
                    this.VertexNormals_PerFace = new Dictionary<int, uint>[Tess3D.PointIsReferencedCount];
                    this.FaceNormalIndices = new uint[Tess3D.IsFacePlanar.Length];
                    this.FaceNormalRead = new bool[Tess3D.IsFacePlanar.Length];
                    this.NormalList = new List<BBVector3>();
                    // Replaces the owner's NormalIsReversed array, so the reversal flags decoded
                    // for normals are written into the Tess3D itself, one per triangle.
                    this.Tess3D.NormalIsReversed = new bool[pTess3D.TriangleFaces.Length];
                    this.FaceNormalReversed = new bool[pTess3D.IsFacePlanar.Length];
                    this.FaceNormals = new BBVector3[pTess3D.IsFacePlanar.Length];
                }
                if (!Tess3D.HasNoTexture)
                {
                    this.VertexTextures = new List<uint>[Tess3D.vPoints.Count];
                }
                this.VertexList = new List<BBVector3>(pTess3D.Points.Length);
                this.TriangleList = new List<TriangleFace>(pTess3D.TriangleFaces.Length);
                this.CornerDict = new Dictionary<uint, TriangleCorner>(pTess3D.TriangleFaces.Length * 3);
                this.m_oTriangleEdges = new Dictionary<long, TriangleEdge>();
                // Neither start value is a valid face and they differ, so the first extension
                // triangle sees a face change and reads normals for both edge endpoints.
                this.PreviousFaceIndex = -2;
                this.CurrentFaceIndex = -1;
            }

            /// <summary>
            /// Returns the next bit of NormalBinaryData and advances, throwing once
            /// NormalBinaryDataCount bits are used. Reversal flags, the multiple-normal flag, the
            /// reuse flag and the reuse index bits all come from this one stream, so the order of
            /// calls must match the encoder exactly.
            /// </summary>
            public bool ReadBoolNormalBinaryData()
            {
                if (m_iNormalBinaryIndex >= Tess3D.NormalBinaryDataCount)
                {
                    throw new Exception("normal binary data index out of range: " + m_iNormalBinaryIndex + " > "
                                         + Tess3D.NormalBinaryDataCount);
                }
                return Tess3D.NormalBinaryData[m_iNormalBinaryIndex++];
            }

            /// <summary>
            /// Maps the next quantized angle onto [0, π/2] by dividing by the largest
            /// NormalAngleBitCount-bit value. Example: with 8 bits the divisor is 255, so 0 gives
            /// 0, 255 gives π/2 and 51 gives π/10.
            /// </summary>
            private double ReadNormalAngle()
            {
                if (m_iNormalAngleIndex >= Tess3D.NormalAngles.Length)
                {
                    throw new Exception("normal angle index out of range: " + m_iNormalAngleIndex + " > "
                                         + Tess3D.NormalAngles.Length);
                }
                short nAngle = Tess3D.NormalAngles[m_iNormalAngleIndex++];
                return (Math.PI / 2) * nAngle / (Math.Pow(2.0, Tess3D.NormalAngleBitCount) - 1);
            }

            /// <summary>
            /// Consumes three bits and then two angles, in that fixed order. The normal is built in
            /// spherical coordinates in the local frame: dSister is the angle from pZ and dArgument
            /// the angle around pZ from pX toward pY. Since both angles lie in [0, π/2], the three
            /// flips choose the octant. Example: dSister 0 gives pZ itself; dArgument 0 with
            /// dSister π/2 gives pX. The result is appended to NormalList and counted as read for
            /// the vertex.
            /// </summary>
            private uint ReadNewNormal(int pVertexIndex, BBVector3 pX, BBVector3 pY, BBVector3 pZ)
            {
                bool bNormalIsReversed = ReadBoolNormalBinaryData();
                bool bArgumentIsReversed = ReadBoolNormalBinaryData();
                bool bSisterIsReversed = ReadBoolNormalBinaryData();
                double dArgument = ReadNormalAngle();
                double dSister = ReadNormalAngle();

                // The reversal bit is stored per triangle, at the triangle cursor, not per vertex.
                Tess3D.NormalIsReversed[TriangleIndex] = bNormalIsReversed;

                if (bArgumentIsReversed)
                {
                    pX = -pX;
                }
                if (bSisterIsReversed)
                {
                    pY = -pY;
                }
                if (bNormalIsReversed)
                {
                    pZ = -pZ;
                }

                BBVector3 vNormal = Math.Cos(dArgument) * Math.Sin(dSister) * pX + Math.Sin(dArgument) * Math.Sin(dSister) * pY
                                     + Math.Cos(dSister) * pZ;

                uint iNormalIndex = (uint)NormalList.Count;
                NormalList.Add(vNormal);
                AddVertexNormal(pVertexIndex, iNormalIndex);

                return iNormalIndex;
            }

            /// <summary>
            /// A vertex with no stored normal reads its HasMultipleNormals flag and then a new
            /// normal. Otherwise one bit chooses reuse or a new normal. Reuse reads one bit per
            /// normal already listed for the vertex, least significant first, and uses the value as
            /// a position in VertexNormals_ReadAt. Example: three listed normals and bits 0, 1, 0
            /// give uIndex 2, the third normal read for that vertex. A reused normal is neither
            /// appended again nor counted.
            /// </summary>
            public uint ReadNormal(int pVertexIndex, BBVector3 pX, BBVector3 pY, BBVector3 pZ)
            {
                uint iNormalIndex;
                if (NumberOfStoredNormals[pVertexIndex] == 0)
                {
                    HasMultipleNormals[pVertexIndex] = ReadBoolNormalBinaryData();
                    iNormalIndex = ReadNewNormal(pVertexIndex, pX, pY, pZ);
                }
                else if (ReadBoolNormalBinaryData()) // = this is one of the already referenced normals. Pos is how many bits necessary to count number of normals on this vertex
                {
                    uint uIndex = 0;
                    for (int i = 0; i < VertexNormals_ReadAt[pVertexIndex].Count; i++)
                    {

                        if (ReadBoolNormalBinaryData())
                        {
                            uIndex |= (uint)1 << i;
                        }

                    }

                    try
                    {
                        iNormalIndex = VertexNormals_ReadAt[pVertexIndex][(int)uIndex];
                    }
                    catch (Exception)
                    {
                        iNormalIndex = 0;
                    }
                }
                else
                {
                    iNormalIndex = ReadNewNormal(pVertexIndex, pX, pY, pZ);
                }
                return iNormalIndex;
            }

            /// <summary>
            /// Builds the frame that ReadNewNormal decodes in. The first two vertices are ordered
            /// by index, lower first, so the frame does not depend on which of them is corner 0.
            /// The corner furthest from a right angle is chosen; x becomes a unit edge direction, z
            /// the normalized cross product of two edges, and y = z × x completes the frame.
            /// </summary>
            public void CalculateLocalAxes(int i0, int i1, int i2, out BBVector3 x, out BBVector3 y, out BBVector3 z)
            {
                int iMinPos;
                int iPosFirst;
                int iThird;
                iPosFirst = i0;
                iMinPos = i1;
                iThird = i2;

                if (iMinPos < iPosFirst)
                {
                    int iTemp = iMinPos;
                    iMinPos = iPosFirst;
                    iPosFirst = iTemp;
                }

                BBVector3 a = VertexList[iMinPos] - VertexList[iPosFirst];
                a.PRCNormalize();

                BBVector3 b = VertexList[iThird] - VertexList[iPosFirst];
                b.PRCNormalize();

                BBVector3 c = VertexList[iThird] - VertexList[iMinPos];
                c.PRCNormalize();

                double pif2 = Math.PI / 2;
                // Dot products of unit vectors lie in [-1, 1], so each value is π/2 minus the
                // absolute cosine at one corner: angle0 at the lower-index vertex, angle1 at the
                // higher-index vertex and angle2 at the third. Example: a right angle gives π/2
                // and a 60° corner gives π/2 − 0.5.
                double angle0 = Math.Abs(Math.Abs(BBVector3.Dot(a, b)) - pif2);
                double angle1 = Math.Abs(Math.Abs(BBVector3.Dot(c, -a)) - pif2);
                double angle2 = Math.Abs(Math.Abs(BBVector3.Dot(-b, -c)) - pif2);

                if (angle0 < angle1 && angle0 < angle2)
                {
                    x = c;
                    z = BBVector3.Cross(a, b);
                }
                else if (angle0 < angle2)
                {
                    x = c;
                    z = BBVector3.Cross(-c, a);
                }
                else
                {
                    x = -b;
                    z = BBVector3.Cross(b, c);
                }

                z.PRCNormalize();

                // x is a unit edge direction lying in the triangle and z is normalized, so y comes
                // out of unit length without another normalize.
                y = BBVector3.Cross(z, x);
            }

            /// <summary>
            /// Records a normal decoded from the stream: it goes to the vertex's read list and
            /// count, and is filed under the current face only if that face has no entry yet, so
            /// the first normal on a face wins. CurrentFaceIndex must be set before this is called.
            /// </summary>
            internal void AddVertexNormal(int pVertexIndex, uint pNormalIndex)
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
                NumberOfStoredNormals[pVertexIndex]++;
            }

            /// <summary>
            /// Notes a normal as present on the current face without touching the read list or
            /// count. ReadNormal's first-normal test and the number of reuse bits are therefore
            /// unaffected; planar faces use this for corners that share the face normal.
            /// </summary>
            internal void AddVertexNormalNoRead(int pVertexIndex, uint pNormalIndex)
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
            /// Appends a new texture parameter index for a vertex; reuse references later select
            /// from this list by the order in which entries were added.
            /// </summary>
            internal void AddVertexTexture(int pVertexIndex, uint pTextureIndex)
            {
                if (VertexTextures[pVertexIndex] == null)
                {
                    VertexTextures[pVertexIndex] = new List<uint>();
                }
                VertexTextures[pVertexIndex].Add(pTextureIndex);
            }

            /// <summary>
            /// Builds a symmetric key: the smaller index times vPoints.Count plus the larger index,
            /// so both directions of an edge map to one key. Example: with 100 vPoints, (7, 3) and
            /// (3, 7) both give 307. Keys stay distinct while indices are below vPoints.Count.
            /// </summary>
            private long GetKey(int pStartIndex, int pEndIndex)
            {
                long key;
                if (pStartIndex < pEndIndex)
                {
                    key = (long)pStartIndex*Tess3D.vPoints.Count + pEndIndex;
                }
                else
                {
                    key = (long)pEndIndex*Tess3D.vPoints.Count + pStartIndex;
                }
                return key;
            }

            /// <summary>
            /// Returns null when no triangle has registered the edge.
            /// </summary>
            public TriangleEdge GetTriangleEdge(int pStartIndex, int pEndIndex)
            {
                long key = GetKey(pStartIndex, pEndIndex);
                TriangleEdge oTriangleEdge;
                m_oTriangleEdges.TryGetValue(key, out oTriangleEdge);
                return oTriangleEdge;
            }

            /// <summary>
            /// The first registration makes the triangle the edge's creator; any later call,
            /// including a third triangle on the same edge, overwrites ExtendTriangleIndex.
            /// </summary>
            public void CreateOrExtendTriangleEdge(int pStartIndex, int pEndIndex, int pCreatorTriangleIndex)
            {
                TriangleEdge oTriangleEdge;
                if (m_oTriangleEdges.TryGetValue(GetKey(pStartIndex, pEndIndex), out oTriangleEdge))
                {
                    oTriangleEdge.ExtendTriangleIndex = pCreatorTriangleIndex;
                    return;
                }
                oTriangleEdge = new TriangleEdge();
                oTriangleEdge.CreatorTriangleIndex = pCreatorTriangleIndex;
                m_oTriangleEdges.Add(GetKey(pStartIndex, pEndIndex), oTriangleEdge);
            }

            internal void AddTriangle(TriangleFace triangle)
            {
                TriangleList.Add(triangle);
            }

            internal bool VertexNormalExistsOnFace(int pVertexIndex, int faceIndex)
            {
                return VertexNormals_PerFace[pVertexIndex] != null &&
                        VertexNormals_PerFace[pVertexIndex].ContainsKey(faceIndex);
            }
        }

        /// <summary>
        /// One decoding step. Execute builds at most one triangle from the shared state and returns
        /// 0 when it did; ExtendTriangleTask also returns 1 or -1 when it builds none.
        /// </summary>
        private abstract class ACreateTriangleTask
        {
            protected TaskState m_oState;

            public abstract int Execute();

            protected ACreateTriangleTask( TaskState pState)
            {
                this.m_oState = pState;
            }

            /// <summary>
            /// Queues an extension when bit 0x1 of the current triangle's EdgeStatus is set, so it
            /// must run before TriangleIndex advances. The edge is one of the two that do not join
            /// corners 0 and 1. Take the lower of those two corners' indices, or the higher when
            /// reversed; if that is not corner 0 the edge is corner 0 → 2 with corner 1 opposite,
            /// otherwise corner 2 → 1 with corner 0 opposite. Example: positions 5, 9, 12, not
            /// reversed: the edge is 12 → 9, opposite 5.
            /// </summary>
            protected void PushRightNeighbor(TriangleFace pTriangle, bool pNormalReversed)
            {
                int iPosLeft32 = (int)pTriangle.Corners[0].PositionIndex;
                int iPosRight32 = (int)pTriangle.Corners[1].PositionIndex;
                int iMinPos = Math.Min(iPosLeft32, iPosRight32);
                int iPosRight = Math.Max(iPosLeft32, iPosRight32);
                int iPosThird = (int)pTriangle.Corners[2].PositionIndex;
                if (pNormalReversed)
                {
                    int iTemp = iMinPos;
                    iMinPos = iPosRight;
                    iPosRight = iTemp;
                }

                bool bRightBackwards = iMinPos != iPosLeft32;
                int iRightMinPos = bRightBackwards ? 0 : 2;
                int iRightMaxPos = bRightBackwards ? 2 : 1;
                int iRightThird = bRightBackwards ? 1 : 0;

                _ = (m_oState.VertexList[iMinPos] + m_oState.VertexList[iPosRight] + m_oState.VertexList[iPosThird]) / 3;
                _ = (m_oState.VertexList[iPosRight] + m_oState.VertexList[iPosThird]) / 2;
                if ((m_oState.Tess3D.EdgeStatus[m_oState.TriangleIndex] & 0x1) > 0)
                {
                    m_oState.Tasks.Push(new ExtendTriangleTask(m_oState, pTriangle, iRightMinPos, iRightMaxPos, iRightThird));
                }
            }

            /// <summary>
            /// Mirror of PushRightNeighbor, tested against bit 0x2, choosing the other of the two
            /// edges. In the example with positions 5, 9, 12 not reversed, it is corner 0 → corner
            /// 2, so 5 → 12 with 9 opposite.
            /// </summary>
            protected void PushLeftNeighbor(TriangleFace pTriangle, bool pNormalReversed)
            {
                int iPosLeft32 = (int)pTriangle.Corners[0].PositionIndex;
                int iPosRight32 = (int)pTriangle.Corners[1].PositionIndex;
                int iMinPos = Math.Min(iPosLeft32, iPosRight32);
                int iPosRight = Math.Max(iPosLeft32, iPosRight32);
                int iPosThird = (int)pTriangle.Corners[2].PositionIndex;
                if (pNormalReversed)
                {
                    int iTemp = iMinPos;
                    iMinPos = iPosRight;
                    iPosRight = iTemp;
                }

                bool bLeftBackwards = iMinPos != iPosLeft32;
                int iLeftMinPos = bLeftBackwards ? 2 : 0;
                int iLeftMaxPos = bLeftBackwards ? 1 : 2;
                int iLeftThird = bLeftBackwards ? 0 : 1;

                _ = (m_oState.VertexList[iMinPos] + m_oState.VertexList[iPosRight] + m_oState.VertexList[iPosThird]) / 3;
                _ = (m_oState.VertexList[iPosThird] + m_oState.VertexList[iMinPos]) / 2;
                if ((m_oState.Tess3D.EdgeStatus[m_oState.TriangleIndex] & 0x2) > 0)
                {
                    m_oState.Tasks.Push(new ExtendTriangleTask(m_oState, pTriangle, iLeftMinPos, iLeftMaxPos, iLeftThird));
                }
            }
        }

        /// <summary>
        /// Decodes a triangle that has no decoded neighbour: all three vertices come from the
        /// stream, followed by normals, texture indices, edge registration and the neighbour tasks.
        /// </summary>
        private class NewTriangleTask : ACreateTriangleTask
        {
            public NewTriangleTask(TaskState pState)
                : base(pState)
            {
            }

            /// <summary>
            /// Consumes one PointIsReferenced flag. If it is set, the next PointReferences entry is
            /// the position index of an earlier vertex and the corner is copied from CornerDict. If
            /// it is clear, the position is built from the next vPoint and appended to VertexList,
            /// its index is the old count, and the corner is registered so later references find
            /// it.
            /// </summary>
            private void ReadVertex(int pSubIndex, TriangleFace pTriangle, out int pIndex, out bool pIsReference)
            {
                pIsReference = m_oState.Tess3D.PointIsReferenced[m_oState.PointIndex++];
                if (pIsReference)
                {
                    pIndex = m_oState.Tess3D.PointReferences[m_oState.ReferenceIndex++];
                    pTriangle.Corners[pSubIndex] = new TriangleCorner(m_oState.CornerDict[(uint)pIndex]);
                }
                else
                {
                    pIndex = m_oState.VertexList.Count;
                    var GetNextPoint = GetNextVPoint(pSubIndex, pTriangle);
                    m_oState.VertexList.Add(GetNextPoint);
                    pTriangle.Corners[pSubIndex].PositionIndex = (uint)pIndex;
                    if (!m_oState.CornerDict.ContainsKey((uint)pIndex))
                    {
                        m_oState.CornerDict.Add((uint)pIndex, pTriangle.Corners[pSubIndex]);
                    }
                    else
                    {
                        pTriangle.Corners[pSubIndex] = new TriangleCorner(m_oState.CornerDict[((uint)pIndex)]);
                    }
                }
            }

            /// <summary>
            /// Corner 0 is absolute, corner 1 is an offset from corner 0 and corner 2 an offset
            /// from the midpoint of corners 0 and 1, so the corners must be read in order 0, 1, 2.
            /// Example: vPoints (1,0,0), (2,0,0), (0,3,0) give (1,0,0), (3,0,0) and (2,3,0).
            /// </summary>
            private BBVector3 GetNextVPoint(int pSubIndex, TriangleFace pTriangle)
            {
                switch (pSubIndex)
                {
                    case 0:
                        return m_oState.Tess3D.vPoints[m_oState.VPointIndex++];

                    case 1:
                        return m_oState.VertexList[(int)pTriangle.Corners[0].PositionIndex] + m_oState.Tess3D.vPoints[m_oState.VPointIndex++];

                    case 2:
                        return (m_oState.VertexList[(int)pTriangle.Corners[0].PositionIndex]
                                + m_oState.VertexList[(int)pTriangle.Corners[1].PositionIndex]) / 2 + m_oState.Tess3D.vPoints[m_oState.VPointIndex++];

                    default:
                        return BBVector3.Zero;
                }
            }

            public override int Execute()
            {
                PRCTess3DCompressed tess3D = m_oState.Tess3D;
                List<BBVector3> vertexList = m_oState.VertexList;
                TriangleFace triangle = new TriangleFace();
                int iPos0;
                int iPos1;
                int iPos2;
                bool bPointIsReference0;
                bool bPointIsReference1;
                bool bPointIsReference2;
                ReadVertex(0, triangle, out iPos0, out bPointIsReference0);
                ReadVertex(1, triangle, out iPos1, out bPointIsReference1);
                ReadVertex(2, triangle, out iPos2, out bPointIsReference2);
                // The face comes from TriangleFaces at the triangle cursor. CurrentFaceIndex must
                // be set before any ReadNormal, because AddVertexNormal files normals under it.
                int iFaceIndex = tess3D.TriangleFaces[m_oState.TriangleIndex];
                m_oState.CurrentFaceIndex = iFaceIndex;
                if (!tess3D.MustRecalculateNormals)
                {
                    BBVector3 vX;
                    BBVector3 vY;
                    BBVector3 vZ;
                    m_oState.CalculateLocalAxes(iPos0, iPos1, iPos2, out vX, out vY, out vZ);
                    // On a planar face all three corners share one normal. The first triangle of
                    // the face reads it, anchored at the lower of iPos0 and iPos1. Later triangles
                    // reuse the cached index and flip their reversal flag when their geometric
                    // normal points against the cached face normal (negative dot product).
                    if (tess3D.IsFacePlanar[iFaceIndex])
                    {
                        int iMinPos0;
                        int iPosFirstMin;
                        int iThird;
                        iPosFirstMin = iPos0;
                        iMinPos0 = iPos1;
                        iThird = iPos2;

                        if (iMinPos0 < iPosFirstMin)
                        {
                            int iMinPosTemp = iMinPos0;
                            iMinPos0 = iPosFirstMin;
                            iPosFirstMin = iMinPosTemp;
                        }

                        // Edges run lower-index vertex → higher-index vertex → third, so a given
                        // triple of positions gives the same direction whichever of the first two
                        // is corner 0.
                        BBVector3 vFaceNormal = BBVector3.Cross(m_oState.VertexList[iMinPos0] - m_oState.VertexList[iPosFirstMin],
                                                                 m_oState.VertexList[iThird] - m_oState.VertexList[iMinPos0]);
                        vFaceNormal.PRCNormalize();

                        uint iNormal;
                        if (m_oState.FaceNormalRead[iFaceIndex])
                        {
                            iNormal = m_oState.FaceNormalIndices[iFaceIndex];
                            m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex] = m_oState.FaceNormalReversed[iFaceIndex];
                            if (BBVector3.Dot(m_oState.FaceNormals[iFaceIndex], vFaceNormal) < 0)
                            {
                                m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex] =
                                    !m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex];
                            }
                        }
                        else
                        {
                            m_oState.FaceNormals[iFaceIndex] = vFaceNormal;
                            iNormal = m_oState.ReadNormal(Math.Min(iPos0, iPos1), vX, vY, vZ);
                            m_oState.FaceNormalReversed[iFaceIndex] = m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex];
                            m_oState.FaceNormalIndices[iFaceIndex] = iNormal;
                            m_oState.FaceNormalRead[iFaceIndex] = true;
                        }
                        triangle.Corners[0].NormalIndex = iNormal;
                        triangle.Corners[1].NormalIndex = iNormal;
                        triangle.Corners[2].NormalIndex = iNormal;
                    }
                    else
                    {
                        // On a curved face a normal is read only for newly decoded corners;
                        // referenced vertices read none here.
                        if (!bPointIsReference0)
                        {
                            triangle.Corners[0].NormalIndex = m_oState.ReadNormal(iPos0, vX, vY, vZ);
                        }
                        if (!bPointIsReference1)
                        {
                            triangle.Corners[1].NormalIndex = m_oState.ReadNormal(iPos1, vX, vY, vZ);
                        }
                        if (!bPointIsReference2)
                        {
                            triangle.Corners[2].NormalIndex = m_oState.ReadNormal(iPos2, vX, vY, vZ);
                        }
                    }
                }
                else
                {
                    _ = m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex];
                }

                if (!tess3D.HasNoTexture)
                {
                    // Texture indices are decoded only when this face has one, either because all
                    // faces do or because of its FaceHasTexture flag. Each corner reads one bit:
                    // set selects, through the next References entry, an index from that vertex's
                    // VertexTextures list; clear assigns the current TextureParameterIndex,
                    // records it and advances the counter by two. Example: counter 4 gives the
                    // corner 4 and leaves 6.
                    if (tess3D.AllFacesHaveTexture || tess3D.FaceHasTexture[iFaceIndex])
                    {
                        if (tess3D.CompressedTextureParameter.ReadBool())
                        {
                            triangle.Corners[0].TextureIndex[0] = m_oState.VertexTextures[iPos0][
                                                                      (int)
                                                                      tess3D.CompressedTextureParameter.References[
                                                                          (int)m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            m_oState.AddVertexTexture(iPos0, m_oState.TextureParameterIndex);
                            triangle.Corners[0].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex += 1; // = so there is a jump in the vPointTexture array
                        }
                        if (tess3D.CompressedTextureParameter.ReadBool())
                        {
                            triangle.Corners[1].TextureIndex[0] = m_oState.VertexTextures[iPos1][
                                                                      (int)
                                                                      tess3D.CompressedTextureParameter.References[
                                                                          (int)m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            m_oState.AddVertexTexture(iPos1, m_oState.TextureParameterIndex);
                            triangle.Corners[1].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex += 1;
                        }
                        if (tess3D.CompressedTextureParameter.ReadBool())
                        {
                            triangle.Corners[2].TextureIndex[0] = m_oState.VertexTextures[iPos2][
                                                                      (int)
                                                                      tess3D.CompressedTextureParameter.References[
                                                                          (int)m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            m_oState.AddVertexTexture(iPos2, m_oState.TextureParameterIndex);
                            triangle.Corners[2].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex += 1;
                        }
                    }
                }

                // iTriangleIndex is the position in TriangleList and names the edge owner;
                // TriangleIndex is the cursor into the per-triangle stream arrays and only
                // advances after the neighbours are pushed.
                int iTriangleIndex = m_oState.TriangleList.Count;
                m_oState.AddTriangle(triangle);

                // All three edges are registered so an extension can tell when an edge already has
                // two triangles.
                m_oState.CreateOrExtendTriangleEdge(iPos0, iPos1, iTriangleIndex);
                m_oState.CreateOrExtendTriangleEdge(iPos1, iPos2, iTriangleIndex);
                m_oState.CreateOrExtendTriangleEdge(iPos2, iPos0, iTriangleIndex);
                _ = m_oState.Tess3D.EdgeStatus[m_oState.TriangleIndex];
                // With stored normals the value is the inverse of the triangle's reversal flag;
                // with recalculated normals it equals the flag.
                bool bNormalIsReversed = !m_oState.Tess3D.MustRecalculateNormals
                                          ^ m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex];

                // Right is pushed before left, so the left extension sits above it on the stack.
                PushRightNeighbor(triangle, bNormalIsReversed);
                PushLeftNeighbor(triangle, bNormalIsReversed);
                m_oState.TriangleIndex++;
                m_oState.PreviousFaceIndex = iFaceIndex;
                return 0;
            }
        }

        /// <summary>
        /// Builds the triangle across one edge of an already decoded neighbour. The corner numbers
        /// given at construction pick the edge endpoints and the neighbour's opposite vertex; only
        /// the third vertex of the new triangle comes from the stream.
        /// </summary>
        private class ExtendTriangleTask : ACreateTriangleTask
        {
            private int m_iEdgeStartIndex;
            private int m_iEdgeEndIndex;
            private int m_iThirdPointIndex;
            private TriangleFace m_oNeighbor;

            public ExtendTriangleTask(TaskState pState, TriangleFace pNeighborTriangle, int pEdgeStartCorner,
                                      int pEdgeEndCorner, int pThirdPointCorner)
                : base(pState)
            {
                m_iEdgeStartIndex = pEdgeStartCorner;
                m_iEdgeEndIndex = pEdgeEndCorner;
                m_iThirdPointIndex = pThirdPointCorner;
                m_oNeighbor = pNeighborTriangle;
            }

            public override int Execute()
            {
                PRCTess3DCompressed tess3D = m_oState.Tess3D;
                List<BBVector3> vertexList = m_oState.VertexList;
                TriangleFace triangle = new TriangleFace();
                int iPos0 = (int)m_oNeighbor.Corners[m_iEdgeStartIndex].PositionIndex;

                // Edge endpoints are copied from CornerDict in the neighbour's corner order, so
                // the new triangle runs along the edge in the direction Push*Neighbor chose.
                triangle.Corners[0] = new TriangleCorner(m_oState.CornerDict[(uint)iPos0]);

                int iPos1 = (int)m_oNeighbor.Corners[m_iEdgeEndIndex].PositionIndex;
                triangle.Corners[1] = new TriangleCorner(m_oState.CornerDict[(uint)iPos1]);

                int iPos2;
                var edge = m_oState.GetTriangleEdge(iPos0, iPos1);
                // Returns 1 before consuming any stream data when the edge already has an
                // extending triangle, meaning two triangles already share it.
                if (edge != null && edge.ExtendTriangleIndex != -1)
                {
                    return 1;
                }

                // The third vertex uses the same flag-and-reference scheme as
                // NewTriangleTask.ReadVertex, but a new vertex is placed by EvaluateNewVertex
                // relative to the edge.
                bool bPointIsReference = tess3D.PointIsReferenced[m_oState.PointIndex++];
                if (bPointIsReference)
                {
                    iPos2 = tess3D.PointReferences[m_oState.ReferenceIndex++];
                    triangle.Corners[2] = new TriangleCorner(m_oState.CornerDict[(uint)iPos2]);
                }
                else
                {
                    iPos2 = vertexList.Count;
                    vertexList.Add(EvaluateNewVertex(iPos0, iPos1));
                    triangle.Corners[2].PositionIndex = (uint)iPos2;
                    if (!m_oState.CornerDict.ContainsKey((uint)iPos2))
                    {
                        m_oState.CornerDict.Add((uint)iPos2, triangle.Corners[2]);
                    }
                }
                // Returns -1 when two corners share a position index. By then the point flag and
                // any reference or vPoint have been consumed, while TriangleIndex does not
                // advance.
                if (iPos0 == iPos2 || iPos0 == iPos1 || iPos1 == iPos2)
                {
                    return -1;
                }

                int iFaceIndex = tess3D.TriangleFaces[m_oState.TriangleIndex];
                m_oState.CurrentFaceIndex = iFaceIndex;
                if (!tess3D.MustRecalculateNormals)
                {
                    BBVector3 vX;
                    BBVector3 vY;
                    BBVector3 vZ;
                    m_oState.CalculateLocalAxes(iPos0, iPos1, iPos2, out vX, out vY, out vZ);

                    int iMinPos0;
                    int iPosFirstMin;
                    int iThird;
                    iPosFirstMin = iPos0;
                    iMinPos0 = iPos1;
                    iThird = iPos2;

                    if (iMinPos0 < iPosFirstMin)
                    {
                        int iMinPosTemp = iMinPos0;
                        iMinPos0 = iPosFirstMin;
                        iPosFirstMin = iMinPosTemp;
                    }

                    BBVector3 vFaceNormal = BBVector3.Cross(m_oState.VertexList[iMinPos0] - m_oState.VertexList[iPosFirstMin],
                                                             m_oState.VertexList[iThird] - m_oState.VertexList[iMinPos0]);
                    vFaceNormal.PRCNormalize();

                    // Planar faces use the same cache as in NewTriangleTask, except that the first
                    // read is anchored at the new vertex iPos2. All three corners are then noted
                    // on the face without counting as reads.
                    if (tess3D.IsFacePlanar[iFaceIndex])
                    {
                        uint iNormal;
                        if (m_oState.FaceNormalRead[iFaceIndex])
                        {
                            iNormal = m_oState.FaceNormalIndices[iFaceIndex];
                            m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex] = m_oState.FaceNormalReversed[iFaceIndex];
                            if (BBVector3.Dot(m_oState.FaceNormals[iFaceIndex], vFaceNormal) < 0)
                            {
                                m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex] =
                                    !m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex];
                            }
                        }
                        else
                        {
                            m_oState.FaceNormals[iFaceIndex] = vFaceNormal;
                            iNormal = m_oState.ReadNormal(iPos2, vX, vY, vZ);
                            m_oState.FaceNormalReversed[iFaceIndex] = m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex];
                            m_oState.FaceNormalIndices[iFaceIndex] = iNormal;
                            m_oState.FaceNormalRead[iFaceIndex] = true;
                        }
                        triangle.Corners[0].NormalIndex = iNormal;
                        triangle.Corners[1].NormalIndex = iNormal;
                        triangle.Corners[2].NormalIndex = iNormal;
                        m_oState.AddVertexNormalNoRead(iPos0, iNormal);
                        m_oState.AddVertexNormalNoRead(iPos1, iNormal);
                        m_oState.AddVertexNormalNoRead(iPos2, iNormal);
                    }
                    else
                    {
                        // On a curved face a new third vertex reads its normal. The edge endpoints
                        // are handled in ascending index order: after a face change both read a
                        // normal, otherwise only those with no normal on this face yet. Example:
                        // iPos0 8 and iPos1 3 read vertex 3 first.
                        if (!bPointIsReference)
                        {
                            triangle.Corners[2].NormalIndex = m_oState.ReadNormal(iPos2, vX, vY, vZ);
                        }
                        if (iPos1 < iPos0)
                        {
                            if (m_oState.CurrentFaceIndex != m_oState.PreviousFaceIndex)
                            {
                                triangle.Corners[1].NormalIndex = m_oState.ReadNormal(iPos1, vX, vY, vZ);
                                triangle.Corners[0].NormalIndex = m_oState.ReadNormal(iPos0, vX, vY, vZ);
                            }
                            else
                            {
                                if (!m_oState.VertexNormalExistsOnFace(iPos1, iFaceIndex))
                                {
                                    triangle.Corners[1].NormalIndex = m_oState.ReadNormal(iPos1, vX, vY, vZ);
                                }
                                if (!m_oState.VertexNormalExistsOnFace(iPos0, iFaceIndex))
                                {
                                    triangle.Corners[0].NormalIndex = m_oState.ReadNormal(iPos0, vX, vY, vZ);
                                }
                            }
                        }
                        else
                        {
                            if (m_oState.CurrentFaceIndex != m_oState.PreviousFaceIndex)
                            {
                                triangle.Corners[0].NormalIndex = m_oState.ReadNormal(iPos0, vX, vY, vZ);
                                triangle.Corners[1].NormalIndex = m_oState.ReadNormal(iPos1, vX, vY, vZ);
                            }
                            else
                            {
                                if (!m_oState.VertexNormalExistsOnFace(iPos0, iFaceIndex))
                                {
                                    triangle.Corners[0].NormalIndex = m_oState.ReadNormal(iPos0, vX, vY, vZ);
                                }
                                if (!m_oState.VertexNormalExistsOnFace(iPos1, iFaceIndex))
                                {
                                    triangle.Corners[1].NormalIndex = m_oState.ReadNormal(iPos1, vX, vY, vZ);
                                }
                            }
                        }
                    }
                }

                if (!tess3D.HasNoTexture)
                {
                    // Same per-corner texture decoding as in NewTriangleTask, corners 0, 1 and 2
                    // in order, sharing the same cursors.
                    if (tess3D.AllFacesHaveTexture || tess3D.FaceHasTexture[iFaceIndex])
                    {
                        if (tess3D.CompressedTextureParameter.ReadBool())
                        {
                            triangle.Corners[0].TextureIndex[0] = m_oState.VertexTextures[iPos0][
                                                                      (int)
                                                                      tess3D.CompressedTextureParameter.References[
                                                                          (int)m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            m_oState.AddVertexTexture(iPos0, m_oState.TextureParameterIndex);
                            triangle.Corners[0].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex += 1;
                        }
                        if (tess3D.CompressedTextureParameter.ReadBool())
                        {
                            triangle.Corners[1].TextureIndex[0] = m_oState.VertexTextures[iPos1][
                                                                      (int)
                                                                      tess3D.CompressedTextureParameter.References[
                                                                          (int)m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            m_oState.AddVertexTexture(iPos1, m_oState.TextureParameterIndex);
                            triangle.Corners[1].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex += 1;
                        }
                        if (tess3D.CompressedTextureParameter.ReadBool())
                        {
                            triangle.Corners[2].TextureIndex[0] = m_oState.VertexTextures[iPos2][
                                                                      (int)
                                                                      tess3D.CompressedTextureParameter.References[
                                                                          (int)m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            m_oState.AddVertexTexture(iPos2, m_oState.TextureParameterIndex);
                            triangle.Corners[2].TextureIndex[0] = m_oState.TextureParameterIndex++;
                            m_oState.TextureParameterIndex += 1;
                        }
                    }
                }

                int iTriangleIndex = m_oState.TriangleList.Count;
                m_oState.AddTriangle(triangle);

                // Registering the shared edge again turns this triangle into its extender, so a
                // later task on the same edge returns 1.
                m_oState.CreateOrExtendTriangleEdge(iPos0, iPos1, iTriangleIndex);
                m_oState.CreateOrExtendTriangleEdge(iPos1, iPos2, iTriangleIndex);
                m_oState.CreateOrExtendTriangleEdge(iPos2, iPos0, iTriangleIndex);
                _ = m_oState.Tess3D.EdgeStatus[m_oState.TriangleIndex];

                bool bNormalIsReversed = !m_oState.Tess3D.MustRecalculateNormals
                                          ^ m_oState.Tess3D.NormalIsReversed[m_oState.TriangleIndex];

                _ = (m_oState.VertexList[iPos0] + m_oState.VertexList[iPos1] + m_oState.VertexList[iPos2]) / 3;
                _ = (m_oState.VertexList[iPos0] + m_oState.VertexList[iPos1]) / 2;

                int iMinPos;
                int iPosFirst;
                int iThirdPoint;
                iPosFirst = iPos0;
                iMinPos = iPos1;
                iThirdPoint = iPos2;

                if (iMinPos < iPosFirst)
                {
                    int iMinPosTemp = iMinPos;
                    iMinPos = iPosFirst;
                    iPosFirst = iMinPosTemp;
                }

                BBVector3 vFaceNormalExtended = BBVector3.Cross(m_oState.VertexList[iMinPos] - m_oState.VertexList[iPosFirst],
                                                                 m_oState.VertexList[iThirdPoint] - m_oState.VertexList[iMinPos]);
                vFaceNormalExtended.PRCNormalize();

                PushRightNeighbor(triangle, bNormalIsReversed);
                PushLeftNeighbor(triangle, bNormalIsReversed);
                // The triangle cursor and previous face advance only when a triangle was actually
                // built.
                m_oState.TriangleIndex++;
                m_oState.PreviousFaceIndex = iFaceIndex;

                return 0;
            }

            /// <summary>
            /// Builds a frame at the edge midpoint. X runs from the higher-index endpoint to the
            /// lower, Z is perpendicular to the neighbour's plane and Y = Z × X; the next vPoint
            /// gives local coordinates in this frame. With the usual cross product, endpoints
            /// (0,0,0) and (2,0,0) and neighbour point (1,1,0) give centre (1,0,0), X (-1,0,0), Z
            /// (0,0,-1) and Y (0,1,0), so vPoint (0,-1,0) yields (1,-1,0), the mirror image across
            /// the edge.
            /// </summary>
            private BBVector3 EvaluateNewVertex(int i0, int i1)
            {
                BBVector3 vPos0, vPos1;
                if (i1 > i0)
                {
                    vPos0 = m_oState.VertexList[i0];
                    vPos1 = m_oState.VertexList[i1];
                }
                else
                {
                    vPos0 = m_oState.VertexList[i1];
                    vPos1 = m_oState.VertexList[i0];
                }

                BBVector3 vThirdPoint = m_oState.VertexList[(int)m_oNeighbor.Corners[m_iThirdPointIndex].PositionIndex];

                BBVector3 vCenter = (vPos1 + vPos0) / 2;
                BBVector3 vX = -(vPos1 - vPos0);
                vX.PRCNormalize();

                BBVector3 vY;
                BBVector3 vZ = -BBVector3.Cross(vThirdPoint - vCenter, vX);
                // Degenerate cases, such as a neighbour point on the edge line, fall back to a
                // fixed-axis frame built around X.
                if (vZ.PRCLength() < PRC_FLOAT_EPSILON)
                {
                    PRCTess3DCompressed.MakeOrthoRep(vX, out vY, out vZ);
                }
                else
                {
                    vZ.PRCNormalize();
                    vY = BBVector3.Cross(vZ, vX);
                    if (vY.PRCLength() < PRC_FLOAT_EPSILON)
                    {
                        PRCTess3DCompressed.MakeOrthoRep(vX, out vY, out vZ);
                    }
                    else
                    {
                        vY.PRCNormalize();
                    }
                }

                BBVector3 vTriPoint = m_oState.Tess3D.vPoints[m_oState.VPointIndex++];
                BBVector3 vXTemp = vX * vTriPoint.X;
                BBVector3 vYTemp = vY * vTriPoint.Y;
                BBVector3 vZTemp = vZ * vTriPoint.Z;

                return vCenter + vXTemp + vYTemp + vZTemp;
            }
        }

        /// <summary>
        /// Empty instance for Read to fill; 173 is the type code that Read checks and Write emits.
        /// </summary>
        public PRCTess3DCompressed() : base((uint)173u)
        { }

        /// <summary>
        /// Builds a tessellation from a plain mesh. The processor supplies quantized points, edge
        /// flags, reference flags and reversal flags; every triangle is placed on face 0, normals
        /// are marked for recalculation with a crease angle of 45, and colours, textures and
        /// behaviours are switched off. vPoints is not set here.
        /// </summary>
        public PRCTess3DCompressed(List<BBVector3> pPoints, int[] pIndices) : base((uint)173u)
        {
            IsCalculated = false;

            Origin = new float[3];
            // The two accumulators start at opposite extremes and end at opposite corners of the
            // bounding box, so their difference is the box diagonal. Dividing by one million gives
            // Tolerance; example: box (0,0,0)–(3,4,0) has diagonal 5, giving 5e-6.
            var lMinPoint = BBVector3.MinValue;
            var lMaxPoint = BBVector3.MaxValue;
            foreach (var point in pPoints )
            {
                lMinPoint = BBVector3.Maximize(point, lMinPoint);
                lMaxPoint = BBVector3.Minimize(point, lMaxPoint);
            }
            Tolerance = (lMinPoint - lMaxPoint).Length() / 1000000d;
            var lProcessor = new PRCTess3DCompressedMeshProcessor(Tolerance, pPoints, new List<int>(pIndices));
            lProcessor.ProcessMesh();
            Points = lProcessor.Points.ToArray();
            EdgeStatus = lProcessor.EdgeStatus.ToArray();

            HasFaces = true;
            // One face entry per EdgeStatus byte, all zero, so every triangle lies on face 0.
            TriangleFaces = new int[EdgeStatus.Length];
            PointIsReferencedCount = (uint)lProcessor.PointIsReferenced.Count;
            PointIsReferenced = lProcessor.PointIsReferenced.ToArray();
            PointReferences = lProcessor.PointReferences.ToArray();
            ReferencedPointCount = (uint)PointReferences.Length;
            NormalIsReversed = lProcessor.NormalIsReversed.ToArray();
            MustRecalculateNormals = true;
            m_dCreaseAngle = 45;

            IsPointColor = false;
            IsMultipleLineAttribute = false;
            LineAttributes = new short[] { -1 };
            HasNoTexture = true;
            HasBehaviors = false;
        }


        #region props

        public bool HasFaces { get; private set; }

        public double Tolerance { get; private set; }

        public float[] Origin { get; private set; }

        public int[] Points { get; private set; }

        public List<BBVector3> vPoints { get; private set; }

        public byte[] EdgeStatus { get; private set; }

        public int[] TriangleFaces { get; private set; }

        public uint PointIsReferencedCount { get; private set; }

        public bool[] PointIsReferenced { get; private set; }

        public uint ReferencedPointCount { get; private set; }

        public byte[] CharacterArrayCompressed { get; private set; }

        public byte[] CharacterArray { get; private set; }

        public int[] PointReferences { get; private set; }

        public bool MustRecalculateNormals { get; private set; }

        public byte NormalAngleBitCount { get; private set; }

        public uint NormalBinaryDataCount { get; private set; }

        public bool[] NormalBinaryData { get; private set; }

        public short[] NormalAngles { get; private set; }

        public bool[] IsFacePlanar { get; private set; }

        public bool IsPointColor { get; private set; }

        public bool[] IsPointColorOnFace { get; private set; }

        public bool[] NormalIsReversed;

        public byte[] PointColors { get; private set; }

        public bool IsMultipleLineAttribute { get; private set; }

        public bool[] IsMultipleLineAttributeOnFace { get; private set; }

        public short[] LineAttributes { get; private set; }

        public bool HasNoTexture { get; private set; }

        public PRCCompressedTextureParameter CompressedTextureParameter { get; private set; }

        public bool AllFacesHaveTexture { get; private set; }

        public bool[] FaceHasTexture { get; private set; }

        public bool HasBehaviors { get; private set; }

        public byte[] Behaviors { get; private set; }

        #endregion

        #region methods

        /// <summary>
        /// With pReadType the type code is consumed first, and a mismatch returns null. Fields are
        /// read in exactly the order Write writes them, and optional sections follow only when
        /// their flag is set.
        /// </summary>
        public static PRCTess3DCompressed Read(PRCReader prcReader, bool pReadType)
        {
            if (pReadType && prcReader.ReadUnsignedInteger("Tess3DCompressed (==" + (uint)173u + ")") != (uint)173u)
            {
                return null;
            }

            prcReader.Indent("Tess3DCompressed");
            PRCTess3DCompressed tess3d = new PRCTess3DCompressed();
            tess3d.FileStructure = prcReader.CurrentFileStructure;
            tess3d.IsCalculated = prcReader.ReadBoolean("IsCalculated");
            tess3d.HasFaces = prcReader.ReadBoolean("HasFaces");
            tess3d.Tolerance = prcReader.ReadDouble("Tolerance");

            tess3d.Origin = new float[3];
            for (int i = 0; i < 3; i++)
            {
                tess3d.Origin[i] = prcReader.ReadFloatAsBytes("Origin[" + i + "]");
            }

            // Points holds quantized integers, three per point, scaled by Tolerance into vPoints.
            // Example: [10, -5, 2] with Tolerance 0.001 gives (0.01, -0.005, 0.002); values left
            // over after the last full triple are dropped.
            tess3d.Points = prcReader.ReadCompressedIntegerArray();

            tess3d.vPoints = new List<BBVector3>(tess3d.Points.Length);

            for (int i = 0; i < tess3d.Points.Length / 3; i++)
            {
                tess3d.vPoints.Add(new BBVector3(tess3d.Points[i * 3] * tess3d.Tolerance,
                                                 tess3d.Points[i * 3 + 1] * tess3d.Tolerance,
                                                 tess3d.Points[i * 3 + 2] * tess3d.Tolerance));
            }

            // One EdgeStatus byte per triangle, so its length is the triangle count.
            tess3d.EdgeStatus = prcReader.ReadCharacterArray(2);
            tess3d.TriangleFaces = prcReader.ReadCompressedIndiceArray();
            tess3d.m_iTriangleCount = tess3d.EdgeStatus.Length;

            tess3d.ReferencedPointCount = 0;
            tess3d.PointIsReferencedCount = prcReader.ReadUnsignedInteger("PointIsReferencedCount");
            tess3d.PointIsReferenced = ReadBooleanArray(prcReader, tess3d.PointIsReferencedCount);

            // ReferencedPointCount is the number of set flags, meaning the number of
            // PointReferences entries; whether it exceeds 3 selects the compression mode, the same
            // switch Write uses.
            for (int i = 0; i < tess3d.PointIsReferenced.Length; i++)
            {
                if (tess3d.PointIsReferenced[i])
                {
                    tess3d.ReferencedPointCount++;
                }
            }
            prcReader.WriteString("ReferencedPointCount: " + tess3d.ReferencedPointCount);
            // On failure the message goes to the reader's log output before the exception is
            // rethrown.
            try
            {
                tess3d.PointReferences = prcReader.ReadCompressedIndiceArrayCompressedOverride(tess3d.ReferencedPointCount > 3);
            }
            catch (Exception ex)
            {
                prcReader.WriteString(ex.Message);
                throw;
            }

            // Face count is the highest face index plus one and sizes every per-face flag array.
            // Example: [0, 0, 2, 1] gives 3; an empty TriangleFaces gives 1.
            int maxIndex = 0;
            for (int i = 0; i < tess3d.TriangleFaces.Length; i++)
            {
                if (tess3d.TriangleFaces[i] > maxIndex)
                {
                    maxIndex = tess3d.TriangleFaces[i];
                }
            }
            maxIndex++; // = m_iFaceCount

            tess3d.m_iFaceCount = maxIndex;
            tess3d.NormalIsReversed = new bool[tess3d.TriangleFaces.Length];

            tess3d.MustRecalculateNormals = prcReader.ReadBoolean("MustRecalculateNormals");
            // Recalculated normals need only one reversal flag per triangle, a crease angle and a
            // flag byte, which is read and dropped. Stored normals bring the angle bit width, the
            // bit stream, the quantized angles and one planarity flag per face.
            if (tess3d.MustRecalculateNormals)
            {
                for (int i = 0; i < tess3d.TriangleFaces.Length; i++)
                {
                    tess3d.NormalIsReversed[i] = prcReader.ReadBoolean();
                }
                tess3d.m_dCreaseAngle = prcReader.ReadDouble("CreaseAngle");
                _ = prcReader.ReadCharacter("NormalRecalculationFlags");
            }
            else
            {
                tess3d.NormalAngleBitCount = prcReader.ReadCharacter("NormalAngleBitCount");
                tess3d.NormalBinaryDataCount = prcReader.ReadUnsignedInteger("NormalBinaryDataCount");
                tess3d.NormalBinaryData = ReadBooleanArray(prcReader, tess3d.NormalBinaryDataCount);
                tess3d.NormalAngles = prcReader.ReadShortArray(tess3d.NormalAngleBitCount);
                tess3d.IsFacePlanar = ReadBooleanArray(prcReader, maxIndex);
            }

            tess3d.IsPointColor = prcReader.ReadBoolean("IsPointColor");
            if (tess3d.IsPointColor)
            {
                tess3d.IsPointColorOnFace = ReadBooleanArray(prcReader, maxIndex);
                tess3d.PointColors = prcReader.ReadCharacterArray(8);
            }

            tess3d.IsMultipleLineAttribute = prcReader.ReadBoolean("IsMultipleLineAttribute");
            if (tess3d.IsMultipleLineAttribute)
            {
                tess3d.IsMultipleLineAttributeOnFace = ReadBooleanArray(prcReader, maxIndex);
            }
            tess3d.LineAttributes = prcReader.ReadShortArray(16);
            tess3d.HasNoTexture = prcReader.ReadBoolean("HasNoTexture");
            if (!tess3d.HasNoTexture)
            {
                tess3d.CompressedTextureParameter = PRCCompressedTextureParameter.Read(prcReader);
                tess3d.AllFacesHaveTexture = prcReader.ReadBoolean("AllFacesHaveTexture");
                if (!tess3d.AllFacesHaveTexture)
                {
                    tess3d.FaceHasTexture = ReadBooleanArray(prcReader, maxIndex);
                }
            }

            tess3d.HasBehaviors = prcReader.ReadBoolean("HasBehaviors");
            if (tess3d.HasBehaviors)
            {
                tess3d.Behaviors = prcReader.ReadCharacterArray(8);
            }

            prcReader.Dedent("Tess3DCompressed");
            return tess3d;
        }

        /// <summary>
        /// Reads pCount booleans one by one; a count of zero gives an empty array.
        /// </summary>
        private static bool[] ReadBooleanArray(PRCReader pReader, long pCount)
        {
            List<bool> lValues = new List<bool>();
            for (long i = 0; i < pCount; i++)
            {
                lValues.Add(pReader.ReadBoolean());
            }
            return lValues.ToArray();
        }

        /// <summary>
        /// Mirrors Read field by field. In the recalculated-normals branch a zero byte is written
        /// where Read drops the flag byte.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)173u);
            pWriter.WriteBoolean(this.IsCalculated);
            pWriter.WriteBoolean(this.HasFaces);
            pWriter.WriteDouble(this.Tolerance);

            for (int i = 0; i < 3; i++)
            {
                pWriter.WriteFloatAsBytes(this.Origin[i]);
            }

            pWriter.WriteCompressedIntegerArray(this.Points);
            pWriter.WriteCharacterArray(this.EdgeStatus, 2);
            pWriter.WriteCompressedIndiceArray(this.TriangleFaces);

            pWriter.WriteUnsignedInteger(this.PointIsReferencedCount);
            for (int i = 0; i < this.PointIsReferencedCount; i++)
            {
                pWriter.WriteBoolean(this.PointIsReferenced[i]);
            }
            // The same ReferencedPointCount > 3 switch as in Read selects the compression mode of
            // the reference array.
            pWriter.WriteCompressedIndiceArrayCompressedOverride(this.PointReferences, this.ReferencedPointCount > 3);

            pWriter.WriteBoolean(this.MustRecalculateNormals);
            if (this.MustRecalculateNormals)
            {
                for (int i = 0; i < NormalIsReversed.Length; i++)
                {
                    pWriter.WriteBoolean(this.NormalIsReversed[i]);
                }
                pWriter.WriteDouble(this.m_dCreaseAngle);
                pWriter.WriteByte(0);
            }
            else
            {
                pWriter.WriteByte(this.NormalAngleBitCount);
                pWriter.WriteUnsignedInteger(this.NormalBinaryDataCount);
                for (int i = 0; i < this.NormalBinaryDataCount; i++)
                {
                    pWriter.WriteBoolean(this.NormalBinaryData[i]);
                }
                pWriter.WriteShortArray(this.NormalAngles, this.NormalAngleBitCount);
                // Per-face arrays are written with m_iFaceCount entries, so their lengths must be
                // at least that.
                for (int i = 0; i < this.m_iFaceCount; i++)
                {
                    pWriter.WriteBoolean(this.IsFacePlanar[i]);
                }
            }

            pWriter.WriteBoolean(this.IsPointColor);
            if (this.IsPointColor)
            {
                for (int i = 0; i < this.m_iFaceCount; i++)
                {
                    pWriter.WriteBoolean(this.IsPointColorOnFace[i]);
                }
                pWriter.WriteCharacterArray(this.PointColors, 8);
            }

            pWriter.WriteBoolean(this.IsMultipleLineAttribute);
            if (this.IsMultipleLineAttribute)
            {
                for (int i = 0; i < this.m_iFaceCount; i++)
                {
                    pWriter.WriteBoolean(this.IsMultipleLineAttributeOnFace[i]);
                }
            }
            pWriter.WriteShortArray(this.LineAttributes, 16);
            pWriter.WriteBoolean(this.HasNoTexture);
            pWriter.WriteBoolean(this.HasBehaviors);
            if (this.HasBehaviors)
            {
                pWriter.WriteCharacterArray(this.Behaviors, 8);
            }
        }

        /// <summary>
        /// Completes a unit X into a right-handed orthonormal frame. It tries (0,1,0) as helper and
        /// then (1,0,0) when X is parallel to it, takes Z = X × helper and Y = Z × X. It returns
        /// false when X or a cross product is shorter than PRC_FLOAT_EPSILON. Example: X (0,1,0)
        /// falls back to (1,0,0), giving Z (0,0,-1) and Y (1,0,0).
        /// </summary>
        public static bool MakeOrthoRep(BBVector3 pX, out BBVector3 pY, out BBVector3 pZ)
        {
            pY = new BBVector3();
            pZ = new BBVector3();

            if (pX.PRCLength() < PRC_FLOAT_EPSILON)
            {
                return false;
            }

            pX.PRCNormalize();
            pY = new BBVector3(0, 1.0, 0);

            pZ = BBVector3.Cross(pX, pY);
            if (pZ.PRCLength() < PRC_FLOAT_EPSILON)
            {
                pY = new BBVector3(1.0, 0, 0);
                pZ = BBVector3.Cross(pX, pY);
                if (pZ.PRCLength() < PRC_FLOAT_EPSILON)
                {
                    return false;
                }
            }

            pZ.PRCNormalize();
            pY = BBVector3.Cross(pZ, pX);
            if (pY.PRCLength() < PRC_FLOAT_EPSILON)
            { // Should not happen
                return false;
            }

            pY.PRCNormalize();
            return true;
        }

        #endregion
    }
}
