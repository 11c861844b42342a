/*
 * Rebuilds a triangle mesh (vertex positions, normals, texture indices and triangles) from a
 * PRCTess3DCompressed record by walking its flag and value arrays in a fixed order. Build keeps a
 * stack of tasks over one shared TaskState. A NewTriangleTask reads three corners, and each built
 * triangle may push ExtendTriangleTasks that grow a neighbour across one of its edges by reading
 * only a third corner. Every read advances a cursor in TaskState, so the order in which tasks run
 * and read must match the order in which the data was written. Decoding stops at the triangle
 * count, when the data runs out, or at the first failure, and TriangleCount then reports how many
 * triangles were finished.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;
using System;
using System.Collections.Generic;

namespace Mirilix.PRC
{
    /// <summary>
    /// Holds the decoding state in State after Build and the final triangle count in TriangleCount;
    /// the nested task classes do the decoding work.
    /// </summary>
    internal class Tess3DCompressedBuilder
    {
        /// <summary>
        /// Only a positive value replaces the triangle count taken from EdgeStatus; at -90 the
        /// constructor ignores it.
        /// </summary>
        static int TRICOUNTOVERRIDE = -90;

        /// <summary>
        /// Records which triangles use an undirected edge; -1 means no triangle yet. The first
        /// triangle to register the edge is the creator and a later one is the extender, which
        /// stops a second extension across the same edge.
        /// </summary>
        internal class TriangleEdge
        {
            public int CreatorTriangleIndex;
            public int ExtendTriangleIndex;
            public TriangleEdge() { this.CreatorTriangleIndex = -1; this.ExtendTriangleIndex = -1; }
        }
        /// <summary>
        /// State shared by all tasks of one Build call: read cursors into the compressed arrays,
        /// the output lists, and per-vertex and per-face records for normals and textures.
        /// </summary>
        internal class TaskState
        {
            public bool DrawNormalInfo = true;
            public bool DrawExtendInfo = true;
            /// <summary>
            /// PointIndex walks PointIsReferenced, VPointIndex walks vPoints, TriangleIndex walks
            /// TriangleFaces and EdgeStatus, and ReferenceIndex walks PointReferences; each only
            /// moves forward.
            /// </summary>
            public int PointIndex;
            public int VPointIndex;
            public int TriangleIndex;
            public int ReferenceIndex;
            /// <summary>
            /// Grows by two for every corner that gets a new texture parameter, so the values
            /// handed out are 0, 2, 4 and so on; TextureReferenceIndex walks
            /// CompressedTextureParameter.References.
            /// </summary>
            public uint TextureParameterIndex;
            public uint TextureReferenceIndex;
            private int m_iNormalBinaryIndex;
            private int m_iNormalAngleIndex;
            public Stack<ACreateTriangleTask> Tasks;
            public PRCTess3DCompressed Tess3D;
            public uint[] NumberOfStoredNormals;
            public bool[] HasMultipleNormals;
            /// <summary>
            /// Per vertex: the first normal index recorded for each face, and the list of read
            /// normals that a later back-reference bit pattern picks from.
            /// </summary>
            public Dictionary<int, uint>[] VertexNormals_PerFace;
            public List<uint>[] VertexNormals_ReadAt;
            public List<uint>[] VertexTextures;
            /// <summary>
            /// Per face (indexed by the TriangleFaces value): the shared normal index of a planar
            /// face, whether it was read, its reversal flag, and the geometric normal of the
            /// triangle where it was read.
            /// </summary>
            public uint[] FaceNormalIndices;
            public bool[] FaceNormalRead;
            public bool[] FaceNormalReversed;
            public bool[] NormalIsReversed;
            public BBVector3[] FaceNormals;
            /// <summary>
            /// Face of the triangle being decoded and of the last finished triangle;
            /// ExtendTriangleTask compares them to decide which edge normals to read.
            /// </summary>
            public int CurrentFaceIndex;
            public int PreviousFaceIndex;
            public List<BBVector3> VertexList;
            public List<BBVector3> NormalList;
            public List<TriangleFace> TriangleList;
            /// <summary>
            /// Maps a vertex index to the corner where that vertex was first placed, so later
            /// triangles that reuse the vertex start from that corner's normal and texture indices.
            /// </summary>
            public Dictionary<uint, TriangleCorner> CornerDict;
            /// <summary>
            /// Keyed by GetKey, so both directions of an edge share one entry.
            /// </summary>
            private Dictionary<long, TriangleEdge> m_oTriangleEdges;
            public TaskState(PRCTess3DCompressed tess3D)
            {
                this.Tess3D = tess3D;
                this.Tasks = new Stack<ACreateTriangleTask>();
                // The normal arrays exist only when normals are read from the data; when they must
                // be recalculated, the reversal flags come directly from the record and the normal
                // code paths are skipped.
                if (!this.Tess3D.MustRecalculateNormals)
                {
                    this.NumberOfStoredNormals = new uint[this.Tess3D.PointIsReferencedCount];
                    this.HasMultipleNormals = new bool[this.Tess3D.PointIsReferencedCount];
                    this.VertexNormals_ReadAt = new List<uint>[this.Tess3D.PointIsReferencedCount];
                    this.VertexNormals_PerFace = new Dictionary<int, uint>[this.Tess3D.PointIsReferencedCount];
                    this.FaceNormalIndices = new uint[this.Tess3D.IsFacePlanar.Length];
                    this.FaceNormalRead = new bool[this.Tess3D.IsFacePlanar.Length];
                    this.NormalList = new List<BBVector3>();
                    this.NormalIsReversed = new bool[tess3D.TriangleFaces.Length];
                    this.FaceNormalReversed = new bool[tess3D.IsFacePlanar.Length];
                    this.FaceNormals = new BBVector3[tess3D.IsFacePlanar.Length];
                }
                else
                {
                    this.NormalIsReversed = tess3D.NormalIsReversed;
                }

                // VertexTextures stays null when there is no texture, and the texture code paths
                // check HasNoTexture before touching it.
                if (!this.Tess3D.HasNoTexture)
                {
                    VertexTextures = new List<uint>[this.Tess3D.vPoints.Count];
                }

                this.VertexList = new List<BBVector3>(tess3D.Points.Length);
                this.TriangleList = new List<TriangleFace>(tess3D.TriangleFaces.Length);
                this.CornerDict = new Dictionary<uint, TriangleCorner>(tess3D.TriangleFaces.Length * 3);
                this.m_oTriangleEdges = new Dictionary<long, TriangleEdge>();
                // The two start values differ from each other and from any face index used as an
                // array index.
                this.PreviousFaceIndex = -2;
                this.CurrentFaceIndex = -1;
            }

            /// <summary>
            /// Returns the next flag of the normal bit stream; reading past NormalBinaryDataCount
            /// throws, which Build catches and treats as the end of decoding.
            /// </summary>
            public bool ReadBoolNormalBinaryData()
            {
                if (this.m_iNormalBinaryIndex >= this.Tess3D.NormalBinaryDataCount)
                    throw new Exception("normal binary data index out of range: " + this.m_iNormalBinaryIndex + " > " + this.Tess3D.NormalBinaryDataCount);
                return this.Tess3D.NormalBinaryData[this.m_iNormalBinaryIndex++];
            }

            private double ReadNormalAngle()
            {
                if (this.m_iNormalAngleIndex >= this.Tess3D.NormalAngles.Length)
                    throw new Exception("normal angle index out of range: " + this.m_iNormalAngleIndex + " > " + this.Tess3D.NormalAngles.Length);
                short readAngle = this.Tess3D.NormalAngles[this.m_iNormalAngleIndex++];
                // Maps the quantized value onto a quarter turn: with NormalAngleBitCount 4, a
                // value of 15 gives π/2 and a value of 5 gives π/6.
                return Math.PI / 2.0 * (double)readAngle / (Math.Pow(2.0, (double)this.Tess3D.NormalAngleBitCount) - 1.0);
            }

            /// <summary>
            /// Reads three sign flags and then two angles, in that order, and builds a normal in
            /// the local frame x, y, z given by CalculateLocalAxes.
            /// </summary>
            private uint ReadNewNormal(int pVertexIndex, BBVector3 pX, BBVector3 pY, BBVector3 pZ)
            {
                var normalX = this.ReadBoolNormalBinaryData();
                var normalY = this.ReadBoolNormalBinaryData();
                var normalZ = this.ReadBoolNormalBinaryData();
                var angle0 = this.ReadNormalAngle();
                var angle1 = this.ReadNormalAngle();

                // The first flag also marks the current triangle as reversed, besides flipping the
                // z axis; the second flips x and the third flips y.
                this.NormalIsReversed[TriangleIndex] = normalX;
                if (normalY)
                    pX = -pX;
                if (normalZ)
                    pY = -pY;
                if (normalX)
                    pZ = -pZ;
                // Spherical coordinates: angle1 tilts away from z and angle0 turns around z, so
                // angle1 = 0 gives z and angle0 = 0 with angle1 = π/2 gives x.
                BBVector3 readnormal = (Math.Cos(angle0) * Math.Sin(angle1)) * pX
                    + (Math.Sin(angle0) * Math.Sin(angle1)) * pY
                    + (Math.Cos(angle1)) * pZ;
                // The new normal's index is its position in NormalList, and it is also registered
                // with the vertex so later back-references can select it.
                var normalIndex = (uint)this.NormalList.Count;
                this.NormalList.Add(readnormal);
                this.AddVertexNormal(pVertexIndex, normalIndex);
                return normalIndex;
            }

            /// <summary>
            /// Returns a normal index for a vertex. The first normal of a vertex is always read
            /// new; later ones start with a flag choosing between reusing a stored normal and
            /// reading a new one.
            /// </summary>
            public uint ReadNormal(int pVertexIndex, BBVector3 pX, BBVector3 pY, BBVector3 pZ)
            {
                var normalIndex = 0u;
                if (this.NumberOfStoredNormals[pVertexIndex] == 0)
                {
                    // This extra flag is read only for a vertex's first normal, before the normal
                    // itself.
                    this.HasMultipleNormals[pVertexIndex] = this.ReadBoolNormalBinaryData();
                    normalIndex = this.ReadNewNormal(pVertexIndex, pX, pY, pZ);
                }
                else
                {
                    if (this.ReadBoolNormalBinaryData())
                    {
                        var readIndex = 0u;
                        // One bit is read per normal already stored for the vertex, least
                        // significant first: with three stored normals and bits 0, 1, 0 the index
                        // is 2, the third stored normal.
                        for (int i = 0; i < this.VertexNormals_ReadAt[pVertexIndex].Count; i++)
                        {
                            if (this.ReadBoolNormalBinaryData())
                                readIndex |= 1u << i;
                        }
                        // A bit pattern that points past the stored list yields normal index 0
                        // instead of failing.
                        try
                        {
                            normalIndex = this.VertexNormals_ReadAt[pVertexIndex][(int)readIndex];
                        }
                        catch (Exception)
                        {
                            normalIndex = 0;
                        }
                    }
                    else
                    {
                        normalIndex = this.ReadNewNormal(pVertexIndex, pX, pY, pZ);
                    }
                }
                return normalIndex;
            }

            /// <summary>
            /// Builds the orthonormal-style frame that stored normals are expressed in, from a
            /// triangle's three vertex positions. The result depends on which of i0 and i1 is
            /// smaller, so callers must pass vertices in the same roles the encoder used.
            /// </summary>
            public void CalculateLocalAxes(int i0, int i1, int i2, out BBVector3 x, out BBVector3 y, out BBVector3 z)
            {
                var v3 = i0;
                var v1 = i1;
                var v2 = i2;
                // v3 becomes the smaller and v1 the larger of i0 and i1; i2 always stays in the v2
                // role.
                if (v1 < v3)
                {
                    var tmp = v1;
                    v1 = v3;
                    v3 = tmp;
                }
                var e12 = (this.VertexList[v1] - this.VertexList[v3]);
                e12.PRCNormalize();
                var e13 = (this.VertexList[v2] - this.VertexList[v3]);
                e13.PRCNormalize();
                var e23 = (this.VertexList[v2] - this.VertexList[v1]);
                e23.PRCNormalize();
                const double pio2 = Math.PI / 2.0;
                // For each corner a score is taken from the dot product of its two normalized
                // edges; the three scores pick which edge serves as x and which pair gives z.
                var e12e13 = Math.Abs((Math.Abs(BBVector3.Dot(e12, e13)) - pio2));
                var e23e12 = Math.Abs((Math.Abs(BBVector3.Dot(e23, -e12)) - pio2));
                var e13e23 = Math.Abs((Math.Abs(BBVector3.Dot(-e13, -e23)) - pio2));
                // When e12e13 is strictly smallest x is e23; when e23e12 is smallest x is still
                // e23 with a different cross product for z; otherwise, including ties, x is the
                // reversed e13.
                if (e12e13 < e23e12 && e12e13 < e13e23)
                {
                    x = e23;
                    z = BBVector3.Cross(e12, e13);
                }
                else if (e12e13 < e13e23)
                {
                    x = e23;
                    z = BBVector3.Cross(-e23, e12);
                }
                else
                {
                    x = -e13;
                    z = BBVector3.Cross(e13, e23);
                }
                z.PRCNormalize();
                // y is the cross of the normalized z with x, completing the frame.
                y = BBVector3.Cross(z, x);
            }
            /// <summary>
            /// Records a normal that was read for a vertex: it joins the back-reference list,
            /// raising the count that sets how many bits ReadNormal reads, and becomes the vertex's
            /// normal for the current face if that face has none yet.
            /// </summary>
            internal void AddVertexNormal(int pVertexIndex, uint pNormalIndex)
            {
                if (this.VertexNormals_ReadAt[pVertexIndex] == null)
                {
                    this.VertexNormals_ReadAt[pVertexIndex] = new List<uint>();
                    this.VertexNormals_PerFace[pVertexIndex] = new Dictionary<int, uint>();
                }
                // When a face already has a normal for this vertex, the first one is kept and the
                // new one only joins the list.
                if (!this.VertexNormals_PerFace[pVertexIndex].ContainsKey(this.CurrentFaceIndex))
                    this.VertexNormals_PerFace[pVertexIndex].Add(this.CurrentFaceIndex, pNormalIndex);
                this.VertexNormals_ReadAt[pVertexIndex].Add(pNormalIndex);
                this.NumberOfStoredNormals[pVertexIndex] += 1;
            }
            /// <summary>
            /// Records a planar face's shared normal against a vertex for the current face only; it
            /// does not join the back-reference list or change the stored count, so later
            /// ReadNormal calls read the same number of bits.
            /// </summary>
            internal void AddVertexNormalNoRead(int pVertexIndex, uint pNormalIndex)
            {
                if (this.VertexNormals_ReadAt[pVertexIndex] == null)
                {
                    this.VertexNormals_ReadAt[pVertexIndex] = new List<uint>();
                    this.VertexNormals_PerFace[pVertexIndex] = new Dictionary<int, uint>();
                }
                if (!this.VertexNormals_PerFace[pVertexIndex].ContainsKey(this.CurrentFaceIndex))
                    this.VertexNormals_PerFace[pVertexIndex].Add(this.CurrentFaceIndex, pNormalIndex);
            }

            /// <summary>
            /// Texture parameter indices accumulate per vertex in order; a back-reference in the
            /// data is a position in this list.
            /// </summary>
            internal void AddVertexTexture(int pVertexIndex, uint pTextureIndex)
            {
                if (this.VertexTextures[pVertexIndex] == null)
                {
                    this.VertexTextures[pVertexIndex] = new List<uint>();
                }
                this.VertexTextures[pVertexIndex].Add(pTextureIndex);
            }

            /// <summary>
            /// Gives an edge a key that ignores direction. For example, with 10 vPoints, edge (3,7)
            /// and edge (7,3) both give 37. The key is a long, so large vPoints.Count values still
            /// give distinct keys.
            /// </summary>
            private long GetKey(int pStartIndex, int pEndIndex)
            {
                if (pStartIndex < pEndIndex)
                    return (long)pStartIndex * this.Tess3D.vPoints.Count + pEndIndex;
                else
                    return (long)pEndIndex * this.Tess3D.vPoints.Count + pStartIndex;
            }

            /// <summary>
            /// Returns null when no triangle has registered the edge yet.
            /// </summary>
            internal TriangleEdge GetTriangleEdge(int pStartIndex, int pEndIndex)
            {
                var key = this.GetKey(pStartIndex, pEndIndex);
                TriangleEdge edge = null;
                this.m_oTriangleEdges.TryGetValue(key, out edge);
                return edge;
            }

            /// <summary>
            /// The first call for an edge makes the triangle its creator; every later call
            /// overwrites the extender, so after three triangles share an edge only the last one is
            /// kept there.
            /// </summary>
            internal void CreateOrExtendTriangleEdge(int pStartIndex, int pEndIndex, int pCreatorTriangleIndex)
            {
                var key = this.GetKey(pStartIndex, pEndIndex);
                TriangleEdge edge = null;
                if (this.m_oTriangleEdges.TryGetValue(key, out edge))
                {
                    edge.ExtendTriangleIndex = pCreatorTriangleIndex;
                }
                else
                {
                    edge = new TriangleEdge();
                    edge.CreatorTriangleIndex = pCreatorTriangleIndex;
                    this.m_oTriangleEdges.Add(key, edge);
                }
            }

            internal void AddTriangle(TriangleFace triangle)
            {
                this.TriangleList.Add(triangle);
            }

            /// <summary>
            /// False when the vertex has no normals at all, as well as when it has none on this
            /// face.
            /// </summary>
            internal bool VertexNormalExistsOnFace(int pVertexIndex, int faceIndex)
            {
                return this.VertexNormals_PerFace[pVertexIndex] != null && this.VertexNormals_PerFace[pVertexIndex].ContainsKey(faceIndex);
            }
        }
        /// <summary>
        /// Base of the decoding steps; each task builds at most one triangle and may push further
        /// tasks for its neighbours.
        /// </summary>
        internal abstract class ACreateTriangleTask
        {
            protected TaskState m_oState;

            /// <summary>
            /// 0 means a triangle was built, 1 means the step was skipped because the edge already
            /// has two triangles, and -1 means the data ended or was inconsistent, which stops
            /// Build.
            /// </summary>
            public abstract int Execute();

            public ACreateTriangleTask(TaskState pState) { this.m_oState = pState; }

            /// <summary>
            /// Pushes a task that grows a neighbour across the triangle's right edge, when bit 1 of
            /// its EdgeStatus is set. The edge's corners come from comparing the positions of
            /// corners 0 and 1, flipped by pNormalReversed.
            /// </summary>
            protected void PushRightNeighbor(TriangleFace pTriangle, bool pNormalReversed)
            {
                var v1 = (int)pTriangle.Corners[0].PositionIndex;
                var v2 = (int)pTriangle.Corners[1].PositionIndex;
                var v1local = Math.Min(v1, v2);
                var v2local = Math.Max(v1, v2);
                if (pNormalReversed)
                {
                    var tmp = v1local;
                    v1local = v2local;
                    v2local = tmp;
                }
                // Example: corner 0 at vertex 5 and corner 1 at vertex 3, not reversed, gives
                // v1local 3, so the flag is true and the right edge runs from corner 0 to corner 2
                // with corner 1 opposite; positions 3 and 5 instead give corners 2 to 1 with
                // corner 0 opposite.
                var listeningon2local = v1local != v1;
                var referencecorner = listeningon2local ? 0 : 2;
                var notreference = listeningon2local ? 2 : 1;
                var pointoppositeofedgeincorner = listeningon2local ? 1 : 0;
                // TriangleIndex is still the index of the triangle just built here, because both
                // Execute methods advance it only after pushing neighbours.
                if ((this.m_oState.Tess3D.EdgeStatus[this.m_oState.TriangleIndex] & 1) > 0)
                {
                    this.m_oState.Tasks.Push(new ExtendTriangleTask(this.m_oState, pTriangle, referencecorner, notreference, pointoppositeofedgeincorner));
                }
            }

            /// <summary>
            /// Same corner test as PushRightNeighbor, but it takes the triangle's other side: when
            /// the flag is true the edge runs from corner 2 to corner 1 with corner 0 opposite,
            /// otherwise from corner 0 to corner 2 with corner 1 opposite.
            /// </summary>
            protected void PushLeftNeighbor(TriangleFace pTriangle, bool pNormalReversed)
            {
                var v1 = (int)pTriangle.Corners[0].PositionIndex;
                var v2 = (int)pTriangle.Corners[1].PositionIndex;
                var v1local = Math.Min(v1, v2);
                var v2local = Math.Max(v1, v2);
                if (pNormalReversed)
                {
                    var tmp = v1local;
                    v1local = v2local;
                    v2local = tmp;
                }
                var listeningon2local = v1local != v1;
                var referencecorner = listeningon2local ? 2 : 0;
                var notreference = listeningon2local ? 1 : 2;
                var pointoppositeofedgeincorner = listeningon2local ? 0 : 1;
                // Bit 2 gates the left edge. Being pushed after the right neighbour, the left one
                // is popped first, so decoding goes depth-first down the left side.
                if ((this.m_oState.Tess3D.EdgeStatus[this.m_oState.TriangleIndex] & 2) > 0)
                {
                    this.m_oState.Tasks.Push(new ExtendTriangleTask(this.m_oState, pTriangle, referencecorner, notreference, pointoppositeofedgeincorner));
                }
            }
        }
        /// <summary>
        /// Starts a new patch by reading a triangle whose three corners all come from the data.
        /// </summary>
        internal class NewTriangleTask : ACreateTriangleTask
        {
            public NewTriangleTask(TaskState pState) : base(pState) { }

            /// <summary>
            /// Reads one corner: a flag says whether it reuses an earlier vertex or carries a new
            /// position. Returns false once the flags are used up.
            /// </summary>
            private bool ReadVertex(int pSubIndex, TriangleFace pTriangle, out int pIndex, out bool pIsReference)
            {
                // All flags consumed: no corner can be read, which makes Execute return -1.
                if (this.m_oState.PointIndex >= this.m_oState.Tess3D.PointIsReferenced.Length)
                {
                    pIndex = 0;
                    pIsReference = false;
                    return false;
                }
                pIsReference = this.m_oState.Tess3D.PointIsReferenced[this.m_oState.PointIndex++];
                // A reused vertex takes its index from PointReferences and its corner from
                // CornerDict; an index with no entry there throws, and Build catches it.
                if (pIsReference)
                {
                    pIndex = this.m_oState.Tess3D.PointReferences[this.m_oState.ReferenceIndex++];
                    pTriangle.Corners[pSubIndex] = new TriangleCorner(this.m_oState.CornerDict[(uint)pIndex]);
                }
                else
                {
                    // A new vertex gets the next index in VertexList, and its corner is registered
                    // in CornerDict unless that index is already present.
                    pIndex = this.m_oState.VertexList.Count;
                    this.m_oState.VertexList.Add(this.GetNextVPoint(pSubIndex, pTriangle));
                    pTriangle.Corners[pSubIndex].PositionIndex = (uint)pIndex;


                    if (!this.m_oState.CornerDict.ContainsKey((uint)pIndex))
                        this.m_oState.CornerDict.Add((uint)pIndex, pTriangle.Corners[pSubIndex]);
                    else
                        pTriangle.Corners[pSubIndex] = new TriangleCorner(this.m_oState.CornerDict[(uint)pIndex]);
                }
                return true;
            }
            /// <summary>
            /// Decodes a position: corner 0 is absolute, corner 1 is an offset from corner 0, and
            /// corner 2 is an offset from the midpoint of corners 0 and 1. Example: values (1,0,0),
            /// (2,0,0), (0,1,0) give (1,0,0), (3,0,0) and (2,1,0). Each call consumes one vPoints
            /// entry.
            /// </summary>
            private BBVector3 GetNextVPoint(int pSubIndex, TriangleFace pTriangle)
            {
                var state = this.m_oState;
                switch (pSubIndex)
                {
                    case 0:
                        return state.Tess3D.vPoints[state.VPointIndex++];
                    case 1:
                        return state.VertexList[(int)pTriangle.Corners[0].PositionIndex] + state.Tess3D.vPoints[state.VPointIndex++];
                    case 2:
                        return (state.VertexList[(int)pTriangle.Corners[0].PositionIndex] + state.VertexList[(int)pTriangle.Corners[1].PositionIndex]) * 0.5 + state.Tess3D.vPoints[state.VPointIndex++];
                }
                // Reached only for a sub-index other than 0, 1 or 2, which ReadVertex never
                // passes.
                return BBVector3.Zero;
            }

            /// <summary>
            /// Builds the triangle, then reads its normals and texture indices, registers its edges
            /// and queues neighbours. Returns -1 when a corner cannot be read or a texture
            /// back-reference has no list to point into.
            /// </summary>
            public override int Execute()
            {
                var result = true;
                var state = this.m_oState;
                var tess = state.Tess3D;
                TriangleFace triangle = new TriangleFace();
                // The non-short-circuit & makes all three reads run even after one fails; the
                // later ones also return false since the flags are already exhausted.
                result = result & ReadVertex(0, triangle, out var i0, out var i0isreference);
                result = result & ReadVertex(1, triangle, out var i1, out var i1isreference);
                result = result & ReadVertex(2, triangle, out var i2, out var i2isreference);
                if (!result)
                    return -1;
                // The face the triangle belongs to must be set as CurrentFaceIndex before any
                // normal is read, because AddVertexNormal files normals under it.
                var facecolor = tess.TriangleFaces[state.TriangleIndex];
                state.CurrentFaceIndex = facecolor;
                if (!tess.MustRecalculateNormals)
                {
                    BBVector3 x, y, z;
                    // The frame is computed even for planar faces because a planar face's first
                    // normal is also read in it.
                    state.CalculateLocalAxes(i0, i1, i2, out x, out y, out z);
                    if (tess.IsFacePlanar[facecolor])
                    {

                        // Geometric normal of the triangle, built from the edge between the lower
                        // and higher of the first two vertices and the edge on to the third
                        // vertex.
                        var minidx = Math.Min(i0, i1);
                        var maxidx = Math.Max(i0, i1);
                        var lowidx = i2;
                        BBVector3 edgecross = BBVector3.Cross(state.VertexList[maxidx] - state.VertexList[minidx], state.VertexList[lowidx] - state.VertexList[maxidx]);
                        edgecross.PRCNormalize();
                        var normalIndex = 0U;
                        // Later triangles of a planar face reuse the face's normal index and
                        // inherit its reversal flag, flipping it when their own geometric normal
                        // points against the stored one.
                        if (state.FaceNormalRead[facecolor])
                        {
                            normalIndex = state.FaceNormalIndices[facecolor];
                            state.NormalIsReversed[state.TriangleIndex] = state.FaceNormalReversed[facecolor];
                            if (BBVector3.Dot(state.FaceNormals[facecolor], edgecross) < 0)
                                state.NormalIsReversed[state.TriangleIndex] = !state.NormalIsReversed[state.TriangleIndex];
                        }
                        else
                        {
                            // The first triangle of a planar face reads the face's only normal, at
                            // the lower of the first two vertices, and stores it with its reversal
                            // flag and geometric normal for the rest of the face.
                            state.FaceNormals[facecolor] = edgecross;
                            normalIndex = state.ReadNormal(Math.Min(i0, i1), x, y, z);
                            state.FaceNormalReversed[facecolor] = state.NormalIsReversed[state.TriangleIndex];
                            state.FaceNormalIndices[facecolor] = normalIndex;
                            state.FaceNormalRead[facecolor] = true;
                        }
                        triangle.Corners[0].NormalIndex = normalIndex;
                        triangle.Corners[1].NormalIndex = normalIndex;
                        triangle.Corners[2].NormalIndex = normalIndex;
                    }
                    else
                    {
                        // On a curved face only new corners read a normal; reused corners keep the
                        // normal index copied from CornerDict.
                        if (!i0isreference)
                            triangle.Corners[0].NormalIndex = state.ReadNormal(i0, x, y, z);
                        if (!i1isreference)
                            triangle.Corners[1].NormalIndex = state.ReadNormal(i1, x, y, z);
                        if (!i2isreference)
                            triangle.Corners[2].NormalIndex = state.ReadNormal(i2, x, y, z);
                    }
                }
                if (!tess.HasNoTexture)
                {
                    if (tess.AllFacesHaveTexture || tess.FaceHasTexture[facecolor])
                    {
                        // Per corner, a flag chooses between reusing a texture index already given
                        // to the vertex, selected by the next reference, and handing out a new
                        // one.
                        if (tess.CompressedTextureParameter.ReadBool())
                        {
                            if (state.VertexTextures[i0] == null)
                                return -1;
                            triangle.Corners[0].TextureIndex[0] = state.VertexTextures[i0][(int)tess.CompressedTextureParameter.References[(int)state.TextureReferenceIndex++]];
                        }
                        else
                        {
                            // New texture parameter: stored on the vertex for later references,
                            // then the counter moves on by two.
                            state.AddVertexTexture(i0, state.TextureParameterIndex);
                            triangle.Corners[0].TextureIndex[0] = state.TextureParameterIndex;
                            state.TextureParameterIndex += 1;
                            state.TextureParameterIndex += 1;
                        }
                        if (tess.CompressedTextureParameter.ReadBool())
                        {
                            if (state.VertexTextures[i1] == null)
                                return -1;
                            triangle.Corners[1].TextureIndex[0] = state.VertexTextures[i1][(int)tess.CompressedTextureParameter.References[(int)state.TextureReferenceIndex++]];
                        }
                        else
                        {
                            state.AddVertexTexture(i1, state.TextureParameterIndex);
                            triangle.Corners[1].TextureIndex[0] = state.TextureParameterIndex;
                            state.TextureParameterIndex += 1;
                            state.TextureParameterIndex += 1;
                        }
                        if (tess.CompressedTextureParameter.ReadBool())
                        {
                            if (state.VertexTextures[i2] == null)
                                return -1;
                            triangle.Corners[2].TextureIndex[0] = state.VertexTextures[i2][(int)tess.CompressedTextureParameter.References[(int)state.TextureReferenceIndex++]];
                        }
                        else
                        {
                            state.AddVertexTexture(i2, state.TextureParameterIndex);
                            triangle.Corners[2].TextureIndex[0] = state.TextureParameterIndex;
                            state.TextureParameterIndex += 1;
                            state.TextureParameterIndex += 1;
                        }
                    }
                }
                // The triangle's index is its position in TriangleList; all three edges are
                // registered with it so an extension across a used edge can be refused later.
                var cidx = state.TriangleList.Count;
                state.AddTriangle(triangle);
                state.CreateOrExtendTriangleEdge(i0, i1, cidx);
                state.CreateOrExtendTriangleEdge(i1, i2, cidx);
                state.CreateOrExtendTriangleEdge(i2, i0, cidx);
                // With normals read from the data this is true when the triangle is not reversed;
                // with recalculated normals it equals the stored reversal flag. It decides which
                // side is right or left in the push methods.
                var usePreviousVertexnormal = !state.Tess3D.MustRecalculateNormals ^ state.NormalIsReversed[state.TriangleIndex];
                this.PushRightNeighbor(triangle, usePreviousVertexnormal);
                this.PushLeftNeighbor(triangle, usePreviousVertexnormal);
                // Advancing only now keeps TriangleIndex on this triangle's EdgeStatus while
                // neighbours are pushed.
                state.TriangleIndex += 1;
                state.PreviousFaceIndex = facecolor;
                return 0;
            }
        }
        /// <summary>
        /// Grows a triangle across an edge of an already built triangle, reading only the third
        /// corner.
        /// </summary>
        internal class ExtendTriangleTask : ACreateTriangleTask
        {
            private int m_iEdgeStartIndex;
            private int m_iEdgeEndIndex;
            private int m_iThirdPointIndex;
            private TriangleFace m_oNeighbor;
            /// <summary>
            /// The three arguments are corner positions 0 to 2 inside the neighbour: the shared
            /// edge's start and end, and the corner opposite the edge.
            /// </summary>
            public ExtendTriangleTask(TaskState pState, TriangleFace pNeighborTriangle, int pEdgeStartCorner, int pEdgeEndCorner, int pThirdPointCorner) : base(pState)
            {
                this.m_iEdgeStartIndex = pEdgeStartCorner;
                this.m_iEdgeEndIndex = pEdgeEndCorner;
                this.m_iThirdPointIndex = pThirdPointCorner;
                this.m_oNeighbor = pNeighborTriangle;
            }
            /// <summary>
            /// Returns 1 without reading anything when the edge already has two triangles, -1 when
            /// the data ends or the triangle would be degenerate, and 0 after building one.
            /// </summary>
            public override int Execute()
            {
                var tess = this.m_oState.Tess3D;
                var vertlist = this.m_oState.VertexList;
                TriangleFace triangle = new TriangleFace();
                var edgestart = (int)this.m_oNeighbor.Corners[m_iEdgeStartIndex].PositionIndex;
                triangle.Corners[0] = new TriangleCorner(this.m_oState.CornerDict[(uint)edgestart]);
                var edgeend = (int)this.m_oNeighbor.Corners[m_iEdgeEndIndex].PositionIndex;
                triangle.Corners[1] = new TriangleCorner(this.m_oState.CornerDict[(uint)edgeend]);
                // Checked before any data is read, so a skipped task leaves every cursor
                // unchanged.
                var edge = this.m_oState.GetTriangleEdge(edgestart, edgeend);
                if (edge != null && edge.ExtendTriangleIndex != -1)
                {
                    return 1;
                }
                // Flags used up: no third corner can be read.
                if (this.m_oState.PointIndex >= tess.PointIsReferenced.Length)
                    return -1;
                var isreference = tess.PointIsReferenced[this.m_oState.PointIndex++];
                var extendindex2 = 0;
                if (isreference)
                {
                    extendindex2 = tess.PointReferences[this.m_oState.ReferenceIndex++];
                    triangle.Corners[2] = new TriangleCorner(this.m_oState.CornerDict[(uint)extendindex2]);
                }
                else
                {
                    // A new third vertex is placed relative to the shared edge and the neighbour's
                    // opposite vertex, not as a plain offset.
                    extendindex2 = vertlist.Count;
                    vertlist.Add(this.EvaluateNewVertex(edgestart, edgeend, 0b11, 0, 0, 0b111));
                    triangle.Corners[2].PositionIndex = (uint)extendindex2;
                    if (!this.m_oState.CornerDict.ContainsKey((uint)extendindex2))
                        this.m_oState.CornerDict.Add((uint)extendindex2, triangle.Corners[2]);
                }
                // Any two equal vertex indices stop decoding; the flag and value already read stay
                // consumed.
                if (edgestart == extendindex2 || edgestart == edgeend || edgeend == extendindex2)
                    return -1;
                var facecolor = tess.TriangleFaces[this.m_oState.TriangleIndex];

                this.m_oState.CurrentFaceIndex = facecolor;



                if (!tess.MustRecalculateNormals)
                {
                    BBVector3 x, y, z;

                    this.m_oState.CalculateLocalAxes(edgestart, edgeend, extendindex2, out x, out y, out z);
                    var minidx = Math.Min(edgestart, edgeend);
                    var maxidx = Math.Max(edgestart, edgeend);
                    var lowidx = extendindex2;
                    BBVector3 edgecross = BBVector3.Cross(vertlist[maxidx] - vertlist[minidx], vertlist[lowidx] - vertlist[maxidx]);
                    edgecross.PRCNormalize();
                    // Planar faces follow the same rules as in NewTriangleTask, but the face's
                    // first normal is read at the third vertex.
                    if (tess.IsFacePlanar[facecolor])
                    {
                        var normalIndex = 0U;
                        if (this.m_oState.FaceNormalRead[facecolor])
                        {
                            normalIndex = this.m_oState.FaceNormalIndices[facecolor];
                            this.m_oState.NormalIsReversed[this.m_oState.TriangleIndex] = this.m_oState.FaceNormalReversed[facecolor];
                            if (BBVector3.Dot(this.m_oState.FaceNormals[facecolor], edgecross) < 0)
                                this.m_oState.NormalIsReversed[this.m_oState.TriangleIndex] = !this.m_oState.NormalIsReversed[this.m_oState.TriangleIndex];
                        }
                        else
                        {
                            this.m_oState.FaceNormals[facecolor] = edgecross;
                            normalIndex = this.m_oState.ReadNormal(extendindex2, x, y, z);
                            this.m_oState.FaceNormalReversed[facecolor] = this.m_oState.NormalIsReversed[this.m_oState.TriangleIndex];
                            this.m_oState.FaceNormalIndices[facecolor] = normalIndex;
                            this.m_oState.FaceNormalRead[facecolor] = true;
                        }
                        triangle.Corners[0].NormalIndex = normalIndex;
                        triangle.Corners[1].NormalIndex = normalIndex;
                        triangle.Corners[2].NormalIndex = normalIndex;
                        // Filing the planar normal on all three vertices for this face lets
                        // VertexNormalExistsOnFace find it if a curved-face triangle later asks.
                        this.m_oState.AddVertexNormalNoRead(edgestart, normalIndex);
                        this.m_oState.AddVertexNormalNoRead(edgeend, normalIndex);
                        this.m_oState.AddVertexNormalNoRead(extendindex2, normalIndex);
                    }
                    else
                    {
                        // Curved faces: the new corner reads a normal, and the edge corners may
                        // read theirs too.
                        if (!isreference)
                            triangle.Corners[2].NormalIndex = this.m_oState.ReadNormal(extendindex2, x, y, z);
                        // Edge normals are read for the lower vertex index first; swapping the
                        // order would desynchronize the normal bit stream.
                        if (edgeend < edgestart)
                        {
                            // Entering a different face from the previous triangle, both edge
                            // corners read a normal for this face.
                            if (this.m_oState.CurrentFaceIndex != this.m_oState.PreviousFaceIndex)
                            {
                                triangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(edgeend, x, y, z);
                                triangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(edgestart, x, y, z);
                            }
                            else
                            {
                                // Staying on the same face, an edge corner reads a normal only if
                                // its vertex has none on this face yet; otherwise it keeps the one
                                // copied from CornerDict.
                                if (!this.m_oState.VertexNormalExistsOnFace(edgeend, facecolor))
                                    triangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(edgeend, x, y, z);
                                if (!this.m_oState.VertexNormalExistsOnFace(edgestart, facecolor))
                                    triangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(edgestart, x, y, z);
                            }
                        }
                        else
                        {
                            if (this.m_oState.CurrentFaceIndex != this.m_oState.PreviousFaceIndex)
                            {
                                triangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(edgestart, x, y, z);
                                triangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(edgeend, x, y, z);
                            }
                            else
                            {
                                if (!this.m_oState.VertexNormalExistsOnFace(edgestart, facecolor))
                                    triangle.Corners[0].NormalIndex = this.m_oState.ReadNormal(edgestart, x, y, z);
                                if (!this.m_oState.VertexNormalExistsOnFace(edgeend, facecolor))
                                    triangle.Corners[1].NormalIndex = this.m_oState.ReadNormal(edgeend, x, y, z);
                            }
                        }
                    }
                }
                if (!tess.HasNoTexture)
                {
                    if (tess.AllFacesHaveTexture || tess.FaceHasTexture[facecolor])
                    {
                        // Same texture rules as NewTriangleTask, but without the null check: a
                        // back-reference for a vertex with no texture list throws, and Build
                        // catches it.
                        if (tess.CompressedTextureParameter.ReadBool())
                        {
                            triangle.Corners[0].TextureIndex[0] = this.m_oState.VertexTextures[edgestart][(int)tess.CompressedTextureParameter.References[(int)this.m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            this.m_oState.AddVertexTexture(edgestart, this.m_oState.TextureParameterIndex);
                            triangle.Corners[0].TextureIndex[0] = this.m_oState.TextureParameterIndex;
                            this.m_oState.TextureParameterIndex += 1;
                            this.m_oState.TextureParameterIndex += 1;
                        }
                        if (tess.CompressedTextureParameter.ReadBool())
                        {
                            triangle.Corners[1].TextureIndex[0] = this.m_oState.VertexTextures[edgeend][(int)tess.CompressedTextureParameter.References[(int)this.m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            this.m_oState.AddVertexTexture(edgeend, this.m_oState.TextureParameterIndex);
                            triangle.Corners[1].TextureIndex[0] = this.m_oState.TextureParameterIndex;
                            this.m_oState.TextureParameterIndex += 1;
                            this.m_oState.TextureParameterIndex += 1;
                        }
                        if (tess.CompressedTextureParameter.ReadBool())
                        {
                            triangle.Corners[2].TextureIndex[0] = this.m_oState.VertexTextures[extendindex2][(int)tess.CompressedTextureParameter.References[(int)this.m_oState.TextureReferenceIndex++]];
                        }
                        else
                        {
                            this.m_oState.AddVertexTexture(extendindex2, this.m_oState.TextureParameterIndex);
                            triangle.Corners[2].TextureIndex[0] = this.m_oState.TextureParameterIndex;
                            this.m_oState.TextureParameterIndex += 1;
                            this.m_oState.TextureParameterIndex += 1;
                        }
                    }
                }
                // Same bookkeeping as NewTriangleTask; registering the shared edge again sets this
                // triangle as its extender.
                var cidx = this.m_oState.TriangleList.Count;
                this.m_oState.AddTriangle(triangle);
                this.m_oState.CreateOrExtendTriangleEdge(edgestart, edgeend, cidx);
                this.m_oState.CreateOrExtendTriangleEdge(edgeend, extendindex2, cidx);
                this.m_oState.CreateOrExtendTriangleEdge(extendindex2, edgestart, cidx);
                var usePreviousVertexnormal = !this.m_oState.Tess3D.MustRecalculateNormals ^ this.m_oState.NormalIsReversed[this.m_oState.TriangleIndex];
                this.PushRightNeighbor(triangle, usePreviousVertexnormal);
                this.PushLeftNeighbor(triangle, usePreviousVertexnormal);
                this.m_oState.TriangleIndex += 1;
                this.m_oState.PreviousFaceIndex = facecolor;
                return 0;
            }
            /// <summary>
            /// Places the new third vertex in a frame built on the shared edge: origin at the edge
            /// midpoint, X along the edge, Y perpendicular to the edge within the neighbour's
            /// plane, Z across that plane. The integer arguments only pick equivalent forms of each
            /// product and the order of the final sum.
            /// </summary>
            private BBVector3 EvaluateNewVertex(int i0, int i1, int crossProductIntChoice, int NormalizationOrder, int Line1010Order, int Line1049Order)
            {
                BBVector3 lowpoint, highpoint;
                // The roles depend on vertex index, not on edge direction, so both directions of
                // an edge give the same frame.
                if (i1 > i0)
                {
                    lowpoint = this.m_oState.VertexList[i0];
                    highpoint = this.m_oState.VertexList[i1];
                }
                else
                {
                    lowpoint = this.m_oState.VertexList[i1];
                    highpoint = this.m_oState.VertexList[i0];
                }
                var oppositeVertex = this.m_oState.VertexList[(int)this.m_oNeighbor.Corners[m_iThirdPointIndex].PositionIndex];
                // Both forms are the midpoint; they can differ only by floating-point rounding.
                // Example: vertices (0,0,0) and (2,0,0) give (1,0,0).
                BBVector3 line1010;
                if (Line1010Order == 0)
                    line1010 = (highpoint + lowpoint) * 0.5;
                else
                    line1010 = highpoint * 0.5 + lowpoint * 0.5;
                // The edge direction runs from the higher-indexed vertex to the lower one; for the
                // example above it is (-1,0,0) once normalized.
                var line1100 = -(highpoint - lowpoint);
                line1100.PRCNormalize();
                var cross1049 = oppositeVertex - line1010;
                BBVector3 orthogonalVector, between;
                // Both branches give the same product; bit 0 only selects the form of the
                // expression.
                if ((crossProductIntChoice & 0b1) == 0b1)
                {
                    between = -BBVector3.Cross(cross1049, line1100);
                }
                else
                {
                    between = BBVector3.Cross(line1100, cross1049);
                }
                // When the opposite vertex lies on the edge's line the product has almost no
                // length, so MakeOrthoRep builds the two perpendicular directions from the edge
                // direction alone.
                if (between.PRCLength() < PRCTess3DCompressed.PRC_FLOAT_EPSILON)
                    PRCTess3DCompressed.MakeOrthoRep(line1100, out orthogonalVector, out between);
                else
                {
                    between.PRCNormalize();
                    // Bit 1 again only selects between two forms of the same product.
                    if ((crossProductIntChoice & 0b10) == 0b10)
                    {
                        orthogonalVector = BBVector3.Cross(between, line1100);
                    }
                    else
                    {
                        orthogonalVector = -BBVector3.Cross(line1100, between);
                    }
                    if (orthogonalVector.PRCLength() < PRCTess3DCompressed.PRC_FLOAT_EPSILON)
                        PRCTess3DCompressed.MakeOrthoRep(line1100, out orthogonalVector, out between);
                    else
                        orthogonalVector.PRCNormalize();
                }
                // Consumes one vPoints entry as coordinates along the edge, in-plane and
                // across-plane directions.
                var tmpVPoint = this.m_oState.Tess3D.vPoints[this.m_oState.VPointIndex++];
                var a = line1100 * tmpVPoint.X;
                var b = orthogonalVector * tmpVPoint.Y;
                var c = between * tmpVPoint.Z;
                // With order 7 the sum is grouped as between*Z + (edge*X + (midpoint + ortho*Y)).
                return add4(line1010, a, b, c, (int)Line1049Order);
            }
        }

        /// <summary>
        /// Adds four vectors in an order coded by choice: the low two bits pick the term added
        /// last, and choice / 4 orders the rest. Example: 7 gives d + (b + (a + c)). Only
        /// floating-point rounding depends on it.
        /// </summary>
        public static BBVector3 add4(BBVector3 a, BBVector3 b, BBVector3 c, BBVector3 d, int choice)
        {
            switch (choice & 0b11)
            {
                case 0: return a + add3(b, c, d, choice / 4);
                case 1: return b + add3(a, c, d, choice / 4);
                case 2: return c + add3(a, b, d, choice / 4);
                case 3: return d + add3(a, b, c, choice / 4);
                default: throw new Exception("wtf!");
            }
        }
        /// <summary>
        /// choice % 3 picks which of the three terms is added last and choice / 3 orders the other
        /// two; a negative choice gives a negative remainder and reaches the throw.
        /// </summary>
        public static BBVector3 add3(BBVector3 a, BBVector3 b, BBVector3 c, int choice)
        {
            switch (choice % 3)
            {
                case 0: return a + add2(b, c, choice / 3);
                case 1: return b + add2(a, c, choice / 3);
                case 2: return c + add2(a, b, choice / 3);
                default: throw new Exception("wtf!");
            }
        }
        /// <summary>
        /// Only the lowest bit of choice matters.
        /// </summary>
        public static BBVector3 add2(BBVector3 a, BBVector3 b, int choice)
        {
            switch (choice & 1)
            {
                case 0: return a + b;
                case 1: return b + a;
                default: throw new Exception("wtf!");
            }
        }

        /// <summary>
        /// Starts as the number of EdgeStatus entries, one per triangle, and after Build holds the
        /// number of triangles finished.
        /// </summary>
        private int m_iTriangleCount;
        private PRCTess3DCompressed m_oTess3D;
        internal TaskState State { get; private set; }
        internal int TriangleCount { get { return this.m_iTriangleCount; } }
        /// <summary>
        /// The triangle count comes from EdgeStatus.Length unless TRICOUNTOVERRIDE is positive.
        /// </summary>
        public Tess3DCompressedBuilder(PRCTess3DCompressed pTess3DCompressed)
        {
            this.m_oTess3D = pTess3DCompressed;
            this.m_iTriangleCount = this.m_oTess3D.EdgeStatus.Length;
            if (TRICOUNTOVERRIDE > 0)
            {
                this.m_iTriangleCount = TRICOUNTOVERRIDE;
            }
        }

        /// <summary>
        /// Decodes from the start with a fresh TaskState each time it is called, so all cursors
        /// restart at zero.
        /// </summary>
        internal void Build()
        {
            this.State = new TaskState(this.m_oTess3D);
            this.State.Tasks.Push(new NewTriangleTask(this.State));
            try
            {
                // Tasks still queued when the count is reached are dropped.
                while (this.State.Tasks.Count > 0 && this.State.TriangleIndex < this.m_iTriangleCount)
                {
                    var rt = this.State.Tasks.Pop().Execute();
                    // The first failure truncates the count to the triangles already finished and
                    // stops.
                    if (rt == -1)
                    {
                        this.m_iTriangleCount = this.State.TriangleIndex;
                        break;
                    }

                    // When no neighbour task is left and triangles remain, the next data describes
                    // a new patch starting with three explicit corners.
                    if (this.State.Tasks.Count == 0 && this.State.TriangleIndex < this.m_iTriangleCount)
                    {
                        this.State.Tasks.Push(new NewTriangleTask(this.State));
                    }
                }
            }
            catch (Exception)
            {
                // Any exception thrown while decoding, such as a read past the end of an array or
                // a missing corner, ends decoding the same way a -1 result does.
                this.m_iTriangleCount = this.State.TriangleIndex;
            }
        }
    }
}
