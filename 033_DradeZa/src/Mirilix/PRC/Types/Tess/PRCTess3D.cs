/*
 * Holds a PRC 3D tessellation. It can be read from a PRCReader, written back to a PRCWriter and
 * turned into a Direct3D9 mesh wrapped in a Part3DMesh. ReadPRCTess3D fills the flat coordinate,
 * normal, index, face and texture arrays and derives the Positions and Normals vectors from them.
 * BuildPart gives each face a shader slot, picks a vertex layout through GetMeshType and calls one
 * of three mesh builders. Each builder merges triangle corners that share a combined index key,
 * fills the vertex, attribute and index buffers, and stores the result in theMesh so later
 * BuildPart calls reuse it. Read and Write handle the fields in the same order, so a change to one
 * must be mirrored in the other.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa;
using Mirilix.PRC.Content.Data;
using Mirilix.Framework;
using DradeZa.FileStructure;

namespace Mirilix.PRC.Types.Tess
{
    /// <summary>
    /// A general 3D tessellated structure.
    /// </summary>
    public class PRCTess3D : APRCTessBase
    {
        /// <summary>
        /// The vertex layout of the mesh built from this tessellation.
        /// </summary>
        internal enum MeshType
        {
            /// <summary>
            /// GetMeshType only ever returns none, PN, PNT or PND. BuildPart sends PNTD, PNTDS and
            /// any unlisted value to the PN builder.
            /// </summary>
            none = 0, //No positions.
            PN = 1, //Position, normal.
            PNT = 2, //Position, normal, texture coordinates.
            PNTD = 3, //Position, normal, texture coordinates, color.
            PNTDS = 4, //Position, normal, texture coordinates, color, specular.
            PND = 5, //Position, normal, color.
            PNDS = 6, //Position, normal, color, specular.
        }

        /// <summary>
        /// Gets A value indicating whether or not this tessellation has faces.
        /// </summary>
        public bool HasFaces { get; private set; }
        /// <summary>
        /// Gets A value indicating whether or not this tessellation has loops.
        /// </summary>
        public bool HasLoops { get; private set; }

        /// <summary>
        /// Gets A value indicating whether or not this tessellation needs normals.
        /// </summary>
        public bool MustCalculateNormals { get; private set; }
        /// <summary>Gets a byte mask describing what we need to recalculate 
        /// (if we <see cref="HasFaces"/>.</summary><remarks>
        /// The field is independent from mustCalculateNormals because the normals 
        /// might be in the file, but the flags can ask for recalculation.
        /// <para>bit 0 = recalculate normals</para>
        /// <para>bit 1 = recalculate normals for facets with normals</para>
        /// <para>bit 2 = recalculate normals for facets with normals but created by the merge</para>
        /// <para>bit 3 = recalculate normals using crease angle for facets:</para>
        /// <para>bit 4 = recalculate normals for facets coming from other algorithms like tessellators</para>
        /// </remarks>
        public byte NormalRecalculationFlags { get; private set; }
        /// <summary>
        /// Gets The crease angle, <see cref="Math.PI"/> represents 180° (smooth), any values below are harder edges.
        /// </summary>
        public double CreaseAngle { get; private set; }

        /// <summary>
        /// Gets The count of normals, this will either be 0 (has no normals) or the <see cref="BasePos3DTess.CoordinatesCount"/>.
        /// </summary>
        public uint NormalCoordCount { get; private set; }
        /// <summary>
        /// Gets The normal data.
        /// </summary>
        public double[] NormalCoords { get; private set; }

        /// <summary>
        /// Gets the count of wire indices this tessellation has.
        /// </summary>
        public uint WireIndexCount { get; private set; }
        /// <summary>
        /// Gets The wire indices stream is index into coordinates array taking 3 values per wire Indexation vertex.
        /// </summary>
        public uint[] WireIndices { get; private set; }

        /// <summary>
        /// Gets The count of all unsiged indices referring to the main coordinate array.
        /// </summary>
        public uint TriangulatedIndexCount { get; private set; }
        /// <summary>
        /// Gets The unsigned indices referring to the main coordinate array (meaning these can be shared across triangles).
        /// </summary>
        public uint[] TriangulatedIndices { get; private set; }

        /// <summary>
        /// Get the count of each face (or loop) on this tessellation.
        /// </summary>
        public uint FaceTessellationCount { get; private set; }
        /// <summary>
        /// All faces in this tessellation.
        /// </summary>
        public PRCTessFace[] FaceTessellations { get; private set; }

        /// <summary>
        /// Gets the count of texture cordinates this tessellation has.
        /// </summary>
        public uint TextureCoordCount { get; private set; }
        /// <summary>
        /// Get the textures on the tessellation.
        /// </summary>
        public double[] TextureCoords { get; private set; }

        /// <summary>
        /// All positions in the tessellation (stored as an array of <see cref="Vector3"/> but from a <see cref="PRCReaderSub"/>
        /// the positions will be accessed via a <see cref="BasePos3DTess.CoordinatesCount"/>) divided by three.
        /// </summary>
        public Vector3[] Positions { get; private set; }
        /// <summary>
        /// All normals in the tessellation (stored as an array of <see cref="Vector3"/> but from a <see cref="PRCReaderSub"/>
        /// the normals will be accessed via a <see cref="BasePos3DTess.CoordinatesCount"/>) divided by three.
        /// </summary>
        public Vector3[] Normals { get; private set; }

        /// <summary>
        /// Shared by every instance. BuildPart increments it once per call to make part names such
        /// as "tess3d1", "tess3d2".
        /// </summary>
        private static int nextIndex = 0;
        /// <summary>
        /// Set by each mesh builder once it finishes. While it is non-null, BuildPart reuses it
        /// without rebuilding, so changes to the arrays after the first build do not reach the
        /// mesh.
        /// </summary>
        private Mesh theMesh = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="PRCTess3D" /> class.
        /// </summary>
        public PRCTess3D()
            : base((uint)PRCType.TYPE_TESS_3D)
        {
            // Leaves the tessellation empty for ReadPRCTess3D to fill. Positions and Normals stay
            // null here, and Coordinates are filled later by ReadBase.
            HasFaces = false;
            HasLoops = false;
            MustCalculateNormals = false;
            NormalRecalculationFlags = 0;
            CreaseAngle = 0;
            NormalCoordCount = 0;
            NormalCoords = null;
            WireIndexCount = 0;
            WireIndices = null;
            TriangulatedIndexCount = 0;
            TriangulatedIndices = null;
            FaceTessellationCount = 0;
            FaceTessellations = null;
            TextureCoordCount = 0;
            TextureCoords = null;

            theMesh = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PRCTess3D" /> class with the specified mesh.
        /// </summary>
        /// <param name="pMesh">The mesh to build a <see cref="PRCTess3D"/> out of.</param>
        public PRCTess3D(Part3DMesh pMesh)
            : base((uint)PRCType.TYPE_TESS_3D)
        {
            // Builds the tessellation from an existing mesh's vertex list and triangle index list,
            // producing one face and no normals, wires or texture coordinates.
            List<Vector3> vertices = pMesh.GetVertices();
            int[] trisIndices = pMesh.GetIndices();

            // Three doubles per vertex, stored as X, Y, Z in sequence. For example, 4 vertices
            // give a count of 12.
            CoordinatesCount = (uint)(vertices.Count * 3);
            Coordinates = new double[CoordinatesCount];
            for (int trisIndex = 0; trisIndex < vertices.Count; trisIndex++)
            {
                Coordinates[trisIndex * 3 + 0] = vertices[trisIndex].X;
                Coordinates[trisIndex * 3 + 1] = vertices[trisIndex].Y;
                Coordinates[trisIndex * 3 + 2] = vertices[trisIndex].Z;
            }

            TriangulatedIndexCount = (uint)trisIndices.Length;
            TriangulatedIndices = new uint[TriangulatedIndexCount];

            for (int trisIndex = 0; trisIndex < trisIndices.Length; trisIndex++)
            {
                // Each index is multiplied by 3 so that it points at the vertex's first double in
                // Coordinates rather than at the vertex number. For example, triangle 0, 1, 2
                // becomes 0, 3, 6.
                TriangulatedIndices[trisIndex] = (uint)trisIndices[trisIndex] * 3;
            }

            FaceTessellationCount = 1;
            FaceTessellations = new PRCTessFace[1];
            // The single face is built from this tessellation, so all triangles share one face and
            // one shader slot.
            FaceTessellations[0] = new PRCTessFace(this);

            IsCalculated = false;
            HasFaces = false;
            HasLoops = false;
            NormalCoordCount = 0;
            MustCalculateNormals = true; //To be safe, always calculate normals.
            // This value is written together with NormalRecalculationFlags, because
            // MustCalculateNormals is true.
            CreaseAngle = 25.8419;
            WireIndexCount = 0;
            TextureCoordCount = 0;

            theMesh = null;
        }

        /// <summary>
        /// When pCheckTypeFirst is true, the type tag is consumed and compared first. On a mismatch
        /// it returns null before Indent, so the Indent/Dedent pair stays balanced. Callers that
        /// have already read the tag pass false. After the tag, the fields are read in the fixed
        /// order that Write uses.
        /// </summary>
        internal static PRCTess3D ReadPRCTess3D(PRCReader pReader, bool pCheckTypeFirst = true)
        {
            if (pCheckTypeFirst && pReader.ReadUnsignedInteger() != (uint)PRCType.TYPE_TESS_3D)
                return null;

            pReader.Indent("Tess3D");

            PRCTess3D theTess = new PRCTess3D();
            theTess.FileStructure = pReader.CurrentFileStructure;

            // ReadBase must run before the Positions loop, because it fills Coordinates and
            // CoordinatesCount.
            theTess.ReadBase(pReader);

            // One Vector3 per three doubles, each narrowed to float.
            theTess.Positions = new Vector3[theTess.CoordinatesCount/3];

            for (int a = 0; a < theTess.CoordinatesCount; )
            {
                Vector3 v = new Vector3();
                v.X = (float)theTess.Coordinates[a++];
                v.Y = (float)theTess.Coordinates[a++];
                v.Z = (float)theTess.Coordinates[a++];
                // After the three increments, a is three past the vertex's first double, so a/3-1
                // is the vertex number. For example, reading doubles 3, 4 and 5 leaves a at 6 and
                // stores vertex 1.
                theTess.Positions[a/3-1] = v;
            }

            theTess.HasFaces = pReader.ReadBoolean("HasFaces");
            theTess.HasLoops = pReader.ReadBoolean("HasLoops");
            theTess.MustCalculateNormals = pReader.ReadBoolean("MustCalculateNormals");
            
            // The flags and the crease angle are in the stream only when MustCalculateNormals is
            // true. Otherwise they keep the constructor's zeros. Write tests the same flag.
            if (theTess.MustCalculateNormals)
            {
                theTess.NormalRecalculationFlags = pReader.ReadCharacter("NormalRecalculationFlags");
                theTess.CreaseAngle = pReader.ReadDouble("CreaseAngle");
            }
            
            theTess.NormalCoordCount = pReader.ReadUnsignedInteger("NormalCoordCount");

            // Normals are read as triples. NormalCoords keeps the doubles for Write, and Normals
            // holds the same values as float vectors indexed by corner NormalIndex.
            if (theTess.NormalCoordCount > 0)
            {
                theTess.NormalCoords = new double[theTess.NormalCoordCount];
                theTess.Normals = new Vector3[theTess.NormalCoordCount/3];

                for (uint trisIndex = 0; trisIndex < theTess.NormalCoordCount; trisIndex += 3)
                {
                    theTess.NormalCoords[trisIndex + 0] = pReader.ReadDouble();
                    theTess.NormalCoords[trisIndex + 1] = pReader.ReadDouble();
                    theTess.NormalCoords[trisIndex + 2] = pReader.ReadDouble();

                    Vector3 v1 = new Vector3();
                    v1.X = (float)theTess.NormalCoords[trisIndex + 0];
                    v1.Y = (float)theTess.NormalCoords[trisIndex + 1];
                    v1.Z = (float)theTess.NormalCoords[trisIndex + 2];

                    theTess.Normals[trisIndex / 3] = v1;
                }
            }
            else
            {
                // With no normals in the stream, Normals holds a single zero vector so that
                // Normals[0] exists. BuildMeshPN writes this placeholder for every vertex and then
                // overwrites it with computed normals.
                theTess.Normals = new Vector3[1];
                theTess.Normals[0] = Vector3.Zero;
            }

            // Wire indices are kept only so that Write can emit them again. None of the mesh
            // builders reads them.
            theTess.WireIndexCount = pReader.ReadUnsignedInteger("WireIndexCount");
            theTess.WireIndices = new uint[theTess.WireIndexCount];

            for (uint trisIndex = 0; trisIndex < theTess.WireIndexCount; trisIndex++)
                theTess.WireIndices[trisIndex] = pReader.ReadUnsignedInteger();

            // These indices are also kept for Write only. The builders take their corners from
            // each face's TriangleFaces instead.
            theTess.TriangulatedIndexCount = pReader.ReadUnsignedInteger("TriangulatedIndexCount");
            theTess.TriangulatedIndices = new uint[theTess.TriangulatedIndexCount];

            for (uint trisIndex = 0; trisIndex < theTess.TriangulatedIndexCount; trisIndex++)
                theTess.TriangulatedIndices[trisIndex] = pReader.ReadUnsignedInteger();

            theTess.FaceTessellationCount = pReader.ReadUnsignedInteger("FaceTessellationCount");
            theTess.FaceTessellations = new PRCTessFace[theTess.FaceTessellationCount];

            // Faces are read after the coordinate, normal, wire and triangle arrays are in place,
            // and each face receives theTess.
            for (uint trisIndex = 0; trisIndex < theTess.FaceTessellationCount; trisIndex++)
            {
                pReader.WriteString("TessFace " + trisIndex);
                theTess.FaceTessellations[trisIndex] = PRCTessFace.ReadPRCTessFace(pReader, theTess);
            }

            // A non-zero count here makes GetMeshType choose the PNT layout, which takes priority
            // over vertex colors.
            theTess.TextureCoordCount = pReader.ReadUnsignedInteger("TextureCoordCount");
            theTess.TextureCoords = new double[theTess.TextureCoordCount];

            for (uint trisIndex = 0; trisIndex < theTess.TextureCoordCount; trisIndex++)
                theTess.TextureCoords[trisIndex] = pReader.ReadDouble("TextureCoord[" + trisIndex + "]");

            pReader.Dedent("Tess3D");

            return theTess;
        }

        /// <summary>
        /// Emits the type tag unconditionally, so the output is meant to be read back with
        /// pCheckTypeFirst true. Each array is written with its count first. NormalCoords,
        /// WireIndices, TriangulatedIndices, FaceTessellations and TextureCoords must each hold at
        /// least as many entries as their counts.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)PRCType.TYPE_TESS_3D);

            this.WriteBase(pWriter);

            pWriter.WriteBoolean(this.HasFaces);
            pWriter.WriteBoolean(this.HasLoops);
            pWriter.WriteBoolean(this.MustCalculateNormals);

            if (this.MustCalculateNormals)
            {
                // Written as one byte, matching ReadCharacter on the read side.
                pWriter.WriteByte(this.NormalRecalculationFlags);
                pWriter.WriteDouble(this.CreaseAngle);
            }

            pWriter.WriteUnsignedInteger(this.NormalCoordCount);

            for (uint trisIndex = 0; trisIndex < this.NormalCoordCount; trisIndex++)
                pWriter.WriteDouble(NormalCoords[trisIndex]);

            pWriter.WriteUnsignedInteger(this.WireIndexCount);

            for (uint trisIndex = 0; trisIndex < this.WireIndexCount; trisIndex++)
                pWriter.WriteUnsignedInteger(this.WireIndices[trisIndex]);

            pWriter.WriteUnsignedInteger(this.TriangulatedIndexCount);

            for (uint trisIndex = 0; trisIndex < this.TriangulatedIndexCount; trisIndex++)
                pWriter.WriteUnsignedInteger(this.TriangulatedIndices[trisIndex]);

            pWriter.WriteUnsignedInteger(this.FaceTessellationCount);

            for (uint trisIndex = 0; trisIndex < this.FaceTessellationCount; trisIndex++)
                this.FaceTessellations[trisIndex].Write(pWriter);

            pWriter.WriteUnsignedInteger(this.TextureCoordCount);

            for (uint trisIndex = 0; trisIndex < this.TextureCoordCount; trisIndex++)
                pWriter.WriteDouble(TextureCoords[trisIndex]);
        }

        /// <summary>
        /// First pass: a face with no line attributes gets slot 0. Any other face is keyed by its
        /// first line attribute, and each new key gets the next slot and a new shader. For example,
        /// faces with attributes 5, 5, 7 get slots 0, 0, 1 and shaders [style 5, style 7]. The
        /// chosen builder then writes each face's slot into the mesh attribute buffer, so slot
        /// numbers must index into the shader list handed to Part3DMesh.
        /// </summary>
        internal override APart3D BuildPart(Device pDevice, Annotation3D pAnnotation3D, string pParentName, Matrix pParentTransform, ModelVisible pVisibility, List<Shader3D> pShaders = null)
        {
            var nameToIndex = new Dictionary<uint, int>();
            int aShaderIndex;
            var shaders = new List<Shader3D>();
            int lAttrK = 0;

            foreach (PRCTessFace face in this.FaceTessellations)
            {
                if (face.LineAttributeCount == 0)
                { face.AttributeIndex = 0; continue; }
                else if (face.LineAttributeCount > 0)
                    lAttrK = (int)face.LineAttributes[0];

                // A key already seen reuses its slot, so faces sharing a style share one shader.
                if (nameToIndex.TryGetValue((uint)lAttrK, out aShaderIndex))
                    face.AttributeIndex = aShaderIndex;
                else
                {
                    nameToIndex.Add((uint)lAttrK, shaders.Count);
                    face.AttributeIndex = shaders.Count;

                    Shader3D aShader = new Shader3D();
                    // A key of -1 takes the caller's first shader when one exists, or otherwise
                    // keeps the default Shader3D. Any other key indexes the global style table.
                    if (lAttrK != -1)
                        aShader = FileStructureGlobals.GlobalData.Styles[lAttrK].GetShader3D(pDevice);
                    else if (pShaders.Count > 0)
                        aShader = pShaders[0];
                    shaders.Add(aShader);
                }
            }
            // When no face carried a line attribute, nothing was added, and the caller's shaders
            // are used as they are.
            if (shaders.Count == 0)
                shaders = pShaders;

            PRCTess3D.MeshType meshType = this.GetMeshType();

            Mesh localMesh;
            
            // A cached mesh skips the switch completely, but the shader list above is still
            // rebuilt on every call.
            if (theMesh != null)
                localMesh = theMesh;
            else
            {
                // The layout chooses the builder. The none layout returns at once with no part.
                switch (meshType)
                {
                    case PRCTess3D.MeshType.none:
                        return null;

                    case PRCTess3D.MeshType.PN:
                    case PRCTess3D.MeshType.PNTD:
                    case PRCTess3D.MeshType.PNTDS:
                    default:
                        localMesh = this.BuildMeshPN(pDevice);
                        break;

                    case PRCTess3D.MeshType.PNT:
                        localMesh = this.BuildMeshPNT(pDevice, shaders);
                        break;

                    case PRCTess3D.MeshType.PND:
                        localMesh = this.BuildMeshPND(pDevice, shaders);
                        break;
                }
            }
            // The counter advances before the null check, so a build that yields no mesh still
            // uses up a name.
            string localName = "tess3d" + ++nextIndex;
            // Check for null mesh
            if (localMesh != null)
            {
                // The part gets the mesh, the parent transform, the visibility and the per-slot
                // shader list that matches the face attribute indices.
                APart3D localPart = new Part3DMesh(pAnnotation3D, localName, localMesh, pParentTransform, pVisibility, shaders);
                return localPart;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Priority order: texture coordinates, then vertex colors on any face, then plain. For
        /// example, a tessellation with texture coordinates and colored faces gets PNT. An empty
        /// Positions array gives none whatever the other data holds.
        /// </summary>
        private PRCTess3D.MeshType GetMeshType()
        {
            bool lHasVertexColors = false;

            for (uint a = 0; a < this.FaceTessellationCount; ++a)
            {
                if (this.FaceTessellations[a].HasVertexColors == true)
                { lHasVertexColors = true; break; }
            }

            if (this.Positions.Length > 0)
            {
                if (this.TextureCoordCount > 0)
                    return PRCTess3D.MeshType.PNT;
                else if (lHasVertexColors == true)
                    return PRCTess3D.MeshType.PND;
                else
                    return PRCTess3D.MeshType.PN;
            }
            else
                return PRCTess3D.MeshType.none;
        }

        /// <summary>
        /// Each distinct pair of position index and normal index becomes one vertex. The key is
        /// NormalIndex * positionCount + PositionIndex. For example, with 100 positions, position 7
        /// with normal 3 gives key 307. vData interleaves position and normal, so vertex i sits at
        /// vData[2i] and vData[2i+1]. ibData gets three entries per triangle, and attrData gets one
        /// per triangle.
        /// </summary>
        private Mesh BuildMeshPN(Device pDevice)
        {
            var positionCount = (uint)this.Positions.Length;
            var normalCount = this.NormalCoordCount;
            uint triangleCount = 0;
            uint sharedCornerCount = 0;

            UInt64 cornerIndex = 0;
            var vMap = new Dictionary<UInt64, uint>();
            var vData = new List<Vector3>();
            var ibData = new List<uint>();
            var attrData = new List<int>();

            foreach (PRCTessFace face in this.FaceTessellations)
            {
                triangleCount += (uint)face.TriangleFaces.Count;

                foreach (PRCTriangleFace triFace in face.TriangleFaces)
                {
                    foreach (PRCTriangleCorner corner in triFace.Corners)
                    {
                        // The key is distinct for each pair as long as PositionIndex is below
                        // positionCount.
                        cornerIndex = corner.NormalIndex * positionCount + corner.PositionIndex;
                        if (!vMap.ContainsKey(cornerIndex))
                        {
                            vMap[cornerIndex] = sharedCornerCount++;

                            vData.Add(this.Positions[corner.PositionIndex]);
                            if (normalCount == 0)
                                vData.Add(this.Normals[0]); //***normalCount = 0, normals have not been included for the mesh.
                            else
                                vData.Add(this.Normals[corner.NormalIndex]);
                        }
                        // Every corner adds an index, including corners that reuse an existing
                        // vertex, so ibData length is three times triangleCount.
                        ibData.Add(vMap[cornerIndex]);
                    }
                    // One attribute per triangle, taken from the face's slot assigned in
                    // BuildPart, in the same order as the triangles in ibData.
                    attrData.Add((int)face.AttributeIndex);
                }
            }

            int vertexCount = vMap.Count;
            vMap.Clear();

            // No normals were read, so each triangle's normal comes from a normalized cross
            // product of two of its edges. Each corner's SharedCorner receives the triangle's
            // index-buffer slot and that normal. The loops below then take the resulting normals
            // back out of the SharedCorner objects.
            if (normalCount == 0)
            {
                SharedCorner[] cornerData = new SharedCorner[vertexCount];

                for (int a = 0; a < vertexCount; a++)
                    cornerData[a] = new SharedCorner(a);

                for (int a = 0; a < triangleCount; a++)
                {
                    // b is the triangle's first index-buffer entry, and f1..f3 are vertex numbers
                    // whose positions sit at vData[f * 2].
                    int b = a * 3;
                    int f1 = (int)ibData[b + 0];
                    int f2 = (int)ibData[b + 1];
                    int f3 = (int)ibData[b + 2];

                    Vector3 edge1 = vData[f2 * 2] - vData[f1 * 2];
                    Vector3 edge2 = vData[f2 * 2] - vData[f3 * 2];

                    Vector3 normal = Vector3.Cross(edge1, edge2);
                    normal.Normalize();

                    cornerData[f1].AddTriIndex(b + 0, normal, 0.9f);
                    cornerData[f2].AddTriIndex(b + 1, normal, 0.9f);
                    cornerData[f3].AddTriIndex(b + 2, normal, 0.9f);
                }

                foreach (SharedCorner t in cornerData)
                {
                    // Replaces the zero placeholder in the vertex's normal slot with the normal
                    // gathered for it.
                    vData[t.OriginalVBIndex * 2 + 1] = t.Normal;

                    for (SharedCorner sCorner = t.GetSharedcornerFriend(); sCorner != null; sCorner = sCorner.GetSharedcornerFriend())
                    {
                        // Each vertex takes two entries, so half the current count is the number
                        // the appended vertex will get.
                        int b = vData.Count / 2;

                        // The extra vertex copies the original position but carries the friend's
                        // own normal.
                        vData.Add(vData[sCorner.OriginalVBIndex * 2]);
                        vData.Add(sCorner.Normal);

                        vertexCount++;

                        // Index-buffer entries recorded for the friend are redirected to the new
                        // vertex. This splits the original vertex where its triangles were handed
                        // to a separate SharedCorner.
                        foreach (SharedCorner.Corner c in sCorner.Corners)
                            ibData[c.IBIndex] = (uint)b;
                    }
                }
            }

            // No corners at all means no mesh, and BuildPart then returns null.
            if (vertexCount == 0)
                return null;

            VertexFormat localFVF = VertexFormat.None | VertexFormat.Position | VertexFormat.Normal;
            MeshFlags localOptions = MeshFlags.Managed;

            // When either count exceeds 65535, the mesh uses 32-bit indices and ibData is written
            // as uint. Otherwise each index is narrowed to UInt16. The same test guards the index
            // write below and must stay identical to this one.
            if (vertexCount > 65535 || triangleCount > 65535)
                localOptions |= MeshFlags.Use32Bit;

            Mesh localMesh = new Mesh(pDevice, (int)triangleCount, vertexCount, localOptions, localFVF);
            DataStream localStream = localMesh.LockVertexBuffer(LockFlags.None);
            
            int localIndex = 0;
            // Writes position then normal for each vertex, matching the Position | Normal order of
            // the vertex format.
            while (localIndex < vData.Count)
            {
                localStream.Write(vData[localIndex++]); // Position
                localStream.Write(vData[localIndex++]); // Normal
            }

            localStream.Close();
            localMesh.UnlockVertexBuffer();
            
            DataStream attrStream = localMesh.LockAttributeBuffer(LockFlags.None);
            // One uint per triangle in attrData order. Each value selects which shader in the
            // part's list draws that triangle.
            foreach (int a in attrData)
            {
                uint i = (uint)a;
                attrStream.Write(i);
            }

            attrStream.Close();
            localMesh.UnlockAttributeBuffer();
            localStream = localMesh.LockIndexBuffer(LockFlags.None);

            if (vertexCount > 65535 || triangleCount > 65535)
                localStream.WriteRange(ibData.ToArray());
            else
            {
                foreach (uint a in ibData)
                    localStream.Write((UInt16)a);
            }

            localStream.Close();
            localMesh.UnlockIndexBuffer();

            // This runs only when the stream had no normals, and recomputes the mesh's normals
            // after the buffers are filled. localFVF always includes Normal here, so the second
            // test always passes.
            if (normalCount == 0 && (localFVF & VertexFormat.Normal) > 0)
                localMesh.ComputeNormals();

            // Cached, so later BuildPart calls return this mesh without rebuilding.
            this.theMesh = localMesh;
            return localMesh;
        }

        /// <summary>
        /// The number of texture sets comes from the first shader's index dimension. One to eight
        /// sets add the matching TextureN format, and any other count falls back to BuildMeshPN, so
        /// pShaders must hold at least one shader. A vertex is a unique combination of position,
        /// normal and texture indices. lVData stores 2 + indexDim indices per vertex, and real
        /// values are looked up only when the vertex buffer is written.
        /// </summary>
        private Mesh BuildMeshPNT(Device pDevice, List<Shader3D> pShaders)
        {
            var positionCount = (uint)this.Positions.Length;
            var normalCount = this.NormalCoordCount;
            var textureCoordCount = this.TextureCoordCount;
            uint triangleCount = 0;

            #region Load Indices
            var indexDim = pShaders[0].GetIndexDimension();
            // Entry a is the number of floats each vertex takes from TextureCoords for texture set
            // a.
            var textureDimensions = new int[indexDim];
            for (int a = 0; a < indexDim;a++)
                textureDimensions[a] = pShaders[0].GetIndexDescriptor(a).Dimension;
            
            VertexFormat localFVF = VertexFormat.None | VertexFormat.Position | VertexFormat.Normal;
            switch (indexDim)
            {
                case 1:
                    localFVF |= VertexFormat.Texture1;
                    break;

                case 2:
                    localFVF |= VertexFormat.Texture2;
                    Framework.Redline.DoMessageDebug("PRCBuildMeshPNT.Textures: Found 2");
                    break;

                case 3:
                    localFVF |= VertexFormat.Texture3;
                    Framework.Redline.DoMessageDebug("PRCBuildMeshPNT.Textures: Found 3");
                    break;

                case 4:
                    localFVF |= VertexFormat.Texture4;
                    Framework.Redline.DoMessageDebug("PRCBuildMeshPNT.Textures: Found 4");
                    break;

                case 5:
                    localFVF |= VertexFormat.Texture5;
                    Framework.Redline.DoMessageDebug("PRCBuildMeshPNT.Textures: Found 5");
                    break;

                case 6:
                    localFVF |= VertexFormat.Texture6;
                    Framework.Redline.DoMessageDebug("PRCBuildMeshPNT.Textures: Found 6");
                    break;

                case 7:
                    localFVF |= VertexFormat.Texture7;
                    Framework.Redline.DoMessageDebug("PRCBuildMeshPNT.Textures: Found 7");
                    break;

                case 8:
                    localFVF |= VertexFormat.Texture8;
                    Framework.Redline.DoMessageDebug("PRCBuildMeshPNT.Textures: Found 8");
                    break;

                default:
                    return BuildMeshPN(pDevice);
            }
            #endregion

            uint lAcceptedCornerCount = 0; // whenever we find a new position/normal/index combo, we increase this count and that corner is unique.
            UInt64 lVMapIndex = 0; // Temp holder for the double index information.
            // The base multiplier for the first texture index: normalCount * positionCount when
            // normals exist, otherwise just positionCount.
            UInt64 lIndexTestBase = normalCount > 0 ? normalCount * positionCount : positionCount;
            UInt64 lIndexBase = 0;
            var lVMap = new Dictionary<UInt64, uint>(); // Temp map for faster comparisons of indices, since repetition is highly likely.
            var lVData = new List<uint>(); // This list is how many unique corners we have, stored as an array of index components.
            var lProvisionalIBData = new List<uint>(); // Actual Index buffer, which will change when <= 16bit represent index.
            var lAttrData = new List<int>(); // Attribute buffer, which will produce the actual shader to use for each face.

            foreach (PRCTessFace lFace in this.FaceTessellations)
            {
                triangleCount += (uint)lFace.TriangleFaces.Count;
                
                foreach (PRCTriangleFace lTriFace in lFace.TriangleFaces)
                {
                    foreach (PRCTriangleCorner lCorner in lTriFace.Corners)
                    {
                        lIndexBase = lIndexTestBase;
                        // Starts from the same position-and-normal key as BuildMeshPN.
                        lVMapIndex = lCorner.NormalIndex * (UInt64)positionCount + lCorner.PositionIndex;

                        // Each texture index is multiplied by the base times another power of
                        // textureCoordCount. For example, with 10 positions, no normals, 4 texture
                        // coordinates and one set, position 3 with texture index 2 gives 3 + 2 *
                        // 40 = 83.
                        for (int a = 0; a < indexDim; a++)
                        {
                            lIndexBase *= textureCoordCount;
                            lVMapIndex += lCorner.TextureIndex[a] * lIndexBase;
                        }

                        if (!lVMap.ContainsKey(lVMapIndex))
                        {
                            lVMap[lVMapIndex] = lAcceptedCornerCount++;

                            lVData.Add(lCorner.PositionIndex);
                            lVData.Add(lCorner.NormalIndex);
                            
                            for (int a = 0; a < indexDim; a++)
                                lVData.Add(lCorner.TextureIndex[a]);
                        }
                        // One index per corner, pointing at the corner's unique vertex, so three
                        // entries per triangle.
                        lProvisionalIBData.Add(lVMap[lVMapIndex]);
                    }
                    lAttrData.Add(lFace.AttributeIndex);
                }
            }

            int lSharedCornerCount2 = lVMap.Count;
            lVMap.Clear();
            // With normals from the stream, the vertex normal indices point into this copy of
            // Normals. Without them, it starts empty and receives only the normals computed below.
            var lNormalData = normalCount > 0 ? new List<Vector3>(this.Normals) : new List<Vector3>();

            if (normalCount == 0)
            {
                // This is the same face-normal pass as BuildMeshPN, except positions are found
                // through each vertex's stored position index at stride a3. The normal is the
                // negated cross product.
                int lSCCount = (int)triangleCount;
                SharedCorner[] lSCData = new SharedCorner[lAcceptedCornerCount];

                for (int a = 0; a < lAcceptedCornerCount; a++)
                    lSCData[a] = new SharedCorner(a);

                int a3 = 2 + indexDim;
                for (int a = 0; a < lSCCount; a++)
                {
                    int b = a * 3;
                    int f1 = (int)lProvisionalIBData[b + 0];
                    int f2 = (int)lProvisionalIBData[b + 1];
                    int f3 = (int)lProvisionalIBData[b + 2];
                    Vector3 v1 = this.Positions[(int)lVData[f1 * a3]];
                    Vector3 v2 = this.Positions[(int)lVData[f2 * a3]];
                    Vector3 v3 = this.Positions[(int)lVData[f3 * a3]];

                    Vector3 q = v2 - v1;
                    Vector3 d = v2 - v3;

                    Vector3 n = -Vector3.Cross(q, d);
                    n.Normalize();

                    lSCData[f1].AddTriIndex(b + 0, n, 0.9f);
                    lSCData[f2].AddTriIndex(b + 1, n, 0.9f);
                    lSCData[f3].AddTriIndex(b + 2, n, 0.9f);
                }

                foreach (SharedCorner t in lSCData)
                {
                    // The vertex's normal index now points at the newly appended computed normal.
                    lVData[t.OriginalVBIndex * a3 + 1] = (uint)lNormalData.Count;
                    lNormalData.Add(t.Normal);

                    for (SharedCorner sCorner = t.GetSharedcornerFriend(); sCorner != null; sCorner = sCorner.GetSharedcornerFriend())
                    {
                        // The vertex number is the entry count divided by a3, taken before the new
                        // entries are appended.
                        int b = lVData.Count / a3;

                        // The split vertex keeps the original position and texture indices and
                        // gets its own new normal.
                        lVData.Add(lVData[sCorner.OriginalVBIndex * a3 + 0]);
                        lVData.Add((uint)lNormalData.Count);
                        lNormalData.Add(sCorner.Normal);

                        for (int c = 0; c < indexDim; c++)
                            lVData.Add(lVData[sCorner.OriginalVBIndex * a3 + 2 + c]);

                        lSharedCornerCount2++;

                        foreach (SharedCorner.Corner c in sCorner.Corners)
                            lProvisionalIBData[c.IBIndex] = (uint)b;
                    }
                }
            }
            

            // Create our mesh, ensure we can use TINY indices (32-bit indices is WAY slower!)
            MeshFlags lOptions = MeshFlags.Managed;

            // The same 16-bit versus 32-bit index test as in BuildMeshPN. It is repeated before
            // the index write below.
            if ((ulong)lSharedCornerCount2 > 65535 || triangleCount > 65535)
                lOptions |= MeshFlags.Use32Bit;

            Mesh lMesh = new Mesh(pDevice, (int)triangleCount, lSharedCornerCount2, lOptions, localFVF);
            DataStream lStream = lMesh.LockVertexBuffer(LockFlags.None);

            var lTCoords = this.TextureCoords;
            int lVBIndex = 0;
            while (lVBIndex < lVData.Count)
            {
                // For each vertex this writes the position, then the normal from lNormalData, then
                // textureDimensions[a] floats per set starting at the stored texture index. For
                // example, index 6 with dimension 2 writes TextureCoords[6] and [7].
                lStream.Write(this.Positions[lVData[lVBIndex++]]); // Position
                lStream.Write(lNormalData[(int)lVData[lVBIndex++]]); // Normal

                for (int a = 0; a < indexDim; a++)
                {
                    for (int b = 0; b < textureDimensions[a]; b++)
                    {
                        lStream.Write((float)lTCoords[(ulong)lVData[lVBIndex] + (uint)b]);
                    }
                    // Steps past the texture index only after all floats of that set are written,
                    // so the stride stays 2 + indexDim.
                    lVBIndex++;
                }
            }

            lStream.Close();
            lMesh.UnlockVertexBuffer();

            DataStream lAttrStream = lMesh.LockAttributeBuffer(LockFlags.None);
            foreach (int a in lAttrData)
            {
                uint i = (uint)a;
                lAttrStream.Write(i);
            }

            lAttrStream.Close();
            lMesh.UnlockAttributeBuffer();
            lStream = lMesh.LockIndexBuffer(LockFlags.None);

            if ((ulong)lSharedCornerCount2 > 65535 || triangleCount > 65535)
                lStream.WriteRange(lProvisionalIBData.ToArray());
            else
            {
                foreach (uint a in lProvisionalIBData)
                    lStream.Write((UInt16)a);
            }

            lStream.Close();
            lMesh.UnlockIndexBuffer();
            // Cached for reuse by BuildPart. Unlike the PN and PND builders, this one does not
            // call ComputeNormals.
            theMesh = lMesh;
            return lMesh;
        }

        /// <summary>
        /// The colors of every face with VertexColorData are joined into lColorList. lColorOffset
        /// is the list length before the current face's colors, so a face-local DiffuseIndex
        /// becomes a list index. For example, if face 0 adds 4 colors, diffuse index 1 in face 1
        /// reads lColorList[5]. Each vertex stores position, normal and color indices, three
        /// entries in all.
        /// </summary>
        internal Mesh BuildMeshPND(Device pDevice, List<Shader3D> pShaders)
        {
            var positionCount = (uint)this.Positions.Length;
            var normalCount = this.NormalCoordCount;
            uint triangleCount = 0;
            uint sharedCornerCount = 0;
            UInt64 cornerIndex = 0;
            var vMap = new Dictionary<UInt64, uint>();
            // The multiplier that places DiffuseIndex above the position-and-normal part of the
            // key.
            UInt64 indexTestBase = normalCount > 0 ? normalCount * positionCount : positionCount;
            List<SlimDX.Color4> lColorList = new List<Color4>();
            uint lColorOffset = 0;
            var vData = new List<uint>();
            var ibData = new List<uint>();
            var attrData = new List<int>();

            foreach (PRCTessFace lFace in this.FaceTessellations)
            {
                triangleCount += (uint)lFace.TriangleFaces.Count;
                if (lFace.VertexColorData != null)
                {
                    foreach (Color4 c4 in lFace.VertexColorData.ColorData)
                        lColorList.Add(c4);
                }
                foreach (PRCTriangleFace triFace in lFace.TriangleFaces)
                {
                    foreach (PRCTriangleCorner corner in triFace.Corners)
                    {
                        // The key combines the face-local diffuse index with the normal and
                        // position indices, using the same layering as the PNT key.
                        cornerIndex = corner.DiffuseIndex * indexTestBase + corner.NormalIndex * positionCount + corner.PositionIndex;
                        if (!vMap.ContainsKey(cornerIndex))
                        {
                            vMap[cornerIndex] = sharedCornerCount++;
                            vData.Add(corner.PositionIndex);
                            vData.Add(corner.NormalIndex);
                            // The stored color index includes the face's offset into lColorList.
                            vData.Add(lColorOffset + corner.DiffuseIndex);
                        }
                        ibData.Add(vMap[cornerIndex]);
                    }
                    attrData.Add((int)lFace.AttributeIndex);
                }
                // The offset is advanced only after all of this face's corners are handled, so
                // every corner of a face uses the same offset.
                lColorOffset = (uint)lColorList.Count;
            }

            int vertexCount = vMap.Count;
            vMap.Clear();

            VertexFormat fvf = VertexFormat.None | VertexFormat.Position | VertexFormat.Normal | VertexFormat.Diffuse;
            MeshFlags options = MeshFlags.Managed;
            if (vertexCount > 65535 || triangleCount > 65535)
                options |= MeshFlags.Use32Bit;
            Mesh localMesh = new Mesh(pDevice, (int)triangleCount, vertexCount, options, fvf);
            DataStream stream = localMesh.LockVertexBuffer(LockFlags.None);

            int index = 0;
            while (index < vData.Count)
            {
                stream.Write(this.Positions[vData[index++]]); // Position
                // Normals are taken straight from Normals by index. There is no shared-corner pass
                // in this builder.
                stream.Write(this.Normals[vData[index++]]); // Normal
                Color4 c4 = lColorList[(int)vData[index++]];
                // Diffuse is written as a packed ARGB integer, following position and normal as
                // the vertex format orders them.
                stream.Write(c4.ToArgb()); // Diffuse
            }

            stream.Close();
            localMesh.UnlockVertexBuffer();

            DataStream attrStream = localMesh.LockAttributeBuffer(LockFlags.None);
            foreach (int a in attrData)
            {
                uint i = (uint)a;
                attrStream.Write(i);
            }

            attrStream.Close();
            localMesh.UnlockAttributeBuffer();

            stream = localMesh.LockIndexBuffer(LockFlags.None);
            // The same 16-bit versus 32-bit test as at mesh creation decides the width of each
            // index written.
            if (vertexCount > 65535 || triangleCount > 65535)
                stream.WriteRange(ibData.ToArray());
            else
            {
                foreach (uint i in ibData)
                    stream.Write((UInt16)i);
            }

            stream.Close();
            localMesh.UnlockIndexBuffer();
            // When the stream had no normals, the normal slots written above are recomputed on the
            // finished mesh.
            if (normalCount == 0 && (fvf & VertexFormat.Normal) > 0)
                localMesh.ComputeNormals();
            theMesh = localMesh;
            return localMesh;
        }
    }
}
