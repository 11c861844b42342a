/*
 * Reads, sizes and writes one mesh declaration block, which holds a name, a metadata word and four
 * description objects, always in the same order. It also turns the geometry of an attached
 * continuation into a Direct3D 9 mesh. ToPart3D is the entry point for display: it clones a live
 * cached Part3DMesh, or calls GetMesh, which picks one of six builders from the attribute counts
 * the continuation reports. Each builder merges face corners with identical attribute indices into
 * shared vertices and recomputes normals when its normal count is zero. It then fills the vertex
 * and index buffers, choosing 16- or 32-bit indices by size.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Mirilix.U3D.Blocks.U3DExtTypes;
using DradeZa.PDFGraphics3D;

using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.Framework;
using DradeZa.Util;

namespace Mirilix.U3D.Blocks
{
    /// <summary>
    /// Block object for a mesh declaration. Its own MeshDescription supplies the face count and
    /// shading layout, while baseContinuation supplies positions, normals, colours, texture
    /// coordinates and faces. The builders size the index array from the former and fill it from
    /// the latter.
    /// </summary>
    public class U3DBlockCLODMesh : U3DBlock
    {
        /// <summary>
        /// Vertex layouts GetMeshType can choose. Each value other than none maps to exactly one
        /// BuildMesh method in GetMesh, and none makes GetMesh return null.
        /// </summary>
        enum MeshType
        {
            none,
            PN,
            PNT,
            PNTD,
            PNTDS,
            PND,
            PNDS,
        }
        #region Static Methods
        /// <summary>
        /// Creates a block with no reader, so the constructor's null-reader branch fills in an
        /// empty name, zero metadata and fresh description objects.
        /// </summary>
        public static U3DBlock GetDefault(U3DFile pU3DFile)
        {
            return new U3DBlockCLODMesh(
                pU3DFile, BLOCK_CLOD_Mesh_Generator1, null);
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Unsigned 32-bit word read right after the name and written back unchanged; it is 0 for
        /// blocks created without a reader.
        /// </summary>
        private uint metaData = 0;
        /// <summary>
        /// Declaration-side description. Its FaceCount sizes every index array and mesh, and
        /// ShadingDescriptions[0] decides how many texture layers the textured builders emit.
        /// </summary>
        public U3DMeshDescription MeshDescription;
        /// <summary>
        /// Read and written between the mesh and resource descriptions; its GetSize contributes to
        /// the block size.
        /// </summary>
        private U3DCLODDescription clodDescription;
        public U3DCLODDescription CLODDescription { get { return clodDescription; } set { clodDescription = value; } }
        private U3DSkeletonDescription skeletonDescription;
        private U3DResourceDescription resourceDescription;
        public U3DResourceDescription ResourceDescription { get { return resourceDescription; } private set { resourceDescription = value; } }

        /// <summary>
        /// Continuation holding the geometry arrays and the base faces. GetMesh and ToPart3D return
        /// null while it is unset.
        /// </summary>
        private AU3DBlockCLODMeshBaseContinuation baseContinuation;
        public AU3DBlockCLODMeshBaseContinuation CLODMeshBaseContinuation { get { return baseContinuation; } set { baseContinuation = value; } }

        /// <summary>
        /// Set by ToPart3D to the last part it built or cloned. It is dropped when that part is
        /// disposed or belongs to a different device.
        /// </summary>
        private Part3DMesh cachedPart = null;	// Cache this, only build one per mesh
        #endregion //Member Variables
        #region Constructor
        /// <summary>
        /// With a reader, nothing beyond the base constructor happens here, and ParseData fills the
        /// fields. Without one, the block starts with an empty name and empty descriptions so it
        /// can be populated and written.
        /// </summary>
        public U3DBlockCLODMesh(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                Name = string.Empty;
                this.metaData = 0;
                this.MeshDescription = new U3DMeshDescription();
                this.clodDescription = new U3DCLODDescription();
                this.ResourceDescription = new U3DResourceDescription();
                this.skeletonDescription = new U3DSkeletonDescription();
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Appends to the declaration's shading list, then recomputes m_iDataSize so the stored
        /// size keeps matching what WriteData emits.
        /// </summary>
        public void AddShadingDescription(U3DShadingDescription shadingDescription)
        {
            MeshDescription.AddShadingDescription(shadingDescription);
            m_iDataSize = GetSize();
        }
        /// <summary>
        /// The name length feeds GetSize, so the cached data size is refreshed immediately after
        /// renaming.
        /// </summary>
        public void SetName(string newName)
        {
            Name = newName;
            m_iDataSize = GetSize();
        }

        /// <summary>
        /// Reads fields in the exact order WriteData writes them. Each description constructor
        /// receives this block and consumes its own section from the stream, so reordering these
        /// lines would misalign every section after the change.
        /// </summary>
        protected override void ParseData()
        {
             Name = ReadString();
            metaData = ReadU32();
            MeshDescription = new U3DMeshDescription(this);
            clodDescription = new U3DCLODDescription(this);
            ResourceDescription = new U3DResourceDescription(this);
            skeletonDescription = new U3DSkeletonDescription(this);
        }

        /// <summary>
        /// Adds the fixed header, the name characters and the four descriptions' own sizes,
        /// skipping any that are null. Example: name "Box" with descriptions of 40, 12, 8 and 4
        /// bytes gives 6 + 3 + 64 = 73.
        /// </summary>
        public int GetSize()
        {
            int iSize = 6; // 2 byte name str len, 4 byte meta data
            // Name.Length counts characters, so each name character is counted as one byte.
            if (Name != null)
                iSize += Name.Length;
            if (MeshDescription != null)
                iSize += MeshDescription.GetSize();
            if (clodDescription != null)
                iSize += clodDescription.GetSize();
            if (ResourceDescription != null)
                iSize += ResourceDescription.GetSize();
            if (skeletonDescription != null)
                iSize += skeletonDescription.GetSize();

            return iSize;
        }
        /// <summary>
        /// Mirror of ParseData: the name, the metadata word, then the mesh, CLOD, resource and
        /// skeleton descriptions in that order.
        /// </summary>
        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32(metaData); // Meta data
            MeshDescription.Write(this);
            clodDescription.Write(this);
            ResourceDescription.Write(this);
            skeletonDescription.Write(this);
        }
        #endregion //Methods

        /// <summary>
        /// Number of texture layers declared by the first shading description, or 0 when there is
        /// no description or no shading entry. The textured builders use this same count to pick
        /// the TextureN vertex flag.
        /// </summary>
        public uint TextureLayerCount
        {
            get
            {
                if (MeshDescription != null && MeshDescription.ShadingCount > 0)
                    return (uint)MeshDescription.ShadingDescriptions[0].TextureCoordDimensions.Count;
                return 0;
            }
        }

        /// <summary>
        /// Attaches the continuation that carries this mesh's geometry. A second call emits a debug
        /// message but still replaces the earlier continuation.
        /// </summary>
        internal void AddU3DBlockCLODMeshContinuationDeclaration(AU3DBlockCLODMeshBaseContinuation pU3DBlockCLODMeshContinuation)
        {
            if (this.baseContinuation != null)
                Redline.DoMessageDebug("U3DBlockCLODMeshBaseContinuation already set!");
            this.baseContinuation = pU3DBlockCLODMeshContinuation;
        }

        /// <summary>
        /// Swaps the continuation without any message; later GetMesh calls build from the new one.
        /// </summary>
        internal void ReplaceU3DBlockCLODMeshContinuationDeclaration(AU3DBlockCLODMeshBaseContinuation pU3DBlockCLODMeshContinuation)
        {
            this.baseContinuation = pU3DBlockCLODMeshContinuation;
        }

        /// <summary>
        /// Classifies the continuation's vertex layout by testing counts in a fixed order:
        /// positions, then texture coordinates, then diffuse colours, then specular colours.
        /// Example: 100 positions, 0 texture coordinates, 50 diffuse and 0 specular colours give
        /// PND.
        /// </summary>
        private MeshType GetMeshType(U3DBaseMeshDescription pU3DBaseMeshDescription)
        {
            // With no positions nothing can be built, so none is returned whatever the other
            // counts are.
            if (pU3DBaseMeshDescription.PositionCount > 0)
            {
                if (pU3DBaseMeshDescription.TextureCoordCount > 0)
                {
                    if (pU3DBaseMeshDescription.DiffuseColorCount > 0)
                    {
                        if (pU3DBaseMeshDescription.SpecularColorCount > 0)
                            return MeshType.PNTDS;
                        return MeshType.PNTD;
                    }
                    else
                    {
                        // Specular colours without diffuse ones are only reported. The layout
                        // falls back to PNT and the specular data is not used.
                        if (pU3DBaseMeshDescription.SpecularColorCount > 0)
                            PDFUtil.Report.MsgSilent("Secular Color w/o diffuse color");
                        return MeshType.PNT;
                    }
                }
                else
                {
                    if (pU3DBaseMeshDescription.DiffuseColorCount > 0)
                    {
                        if (pU3DBaseMeshDescription.SpecularColorCount > 0)
                            return MeshType.PNDS;
                        return MeshType.PND;
                    }
                    else
                    {
                        // As in the textured branch, specular-only colour data is reported and
                        // ignored, giving PN.
                        if (pU3DBaseMeshDescription.SpecularColorCount > 0)
                            PDFUtil.Report.MsgSilent("Secular Color w/o diffuse color");
                        return MeshType.PN;
                    }
                }
            }
            return MeshType.none;
        }

        /// <summary>
        /// Dispatches to the builder matching GetMeshType. It returns null when no continuation is
        /// attached, when the layout is none, or when the chosen builder returns null, for example
        /// when there is no shading description. The builders with colours read shaders[0]'s
        /// material, so the list needs at least one entry for those layouts.
        /// </summary>
        internal SlimDX.Direct3D9.Mesh GetMesh(SlimDX.Direct3D9.Device device, List<Shader3D> shaders)
        {
            if (baseContinuation == null)
                return null;

            switch (GetMeshType(baseContinuation.MeshDescription))
            {
                case MeshType.PN:
                    return BuildMeshPN(device);
                case MeshType.PNT:
                    return BuildMeshPNT(device);
                case MeshType.PNTD:
                    return BuildMeshPNTD(device, shaders);
                case MeshType.PNTDS:
                    return BuildMeshPNTDS(device, shaders);
                case MeshType.PND:
                    return BuildMeshPND(device, shaders);
                case MeshType.PNDS:
                    return BuildMeshPNDS(device, shaders);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Builds a position-plus-normal mesh. Corners are merged by their (normal index, position
        /// index) pair. Verticies stores the actual Vector3 values, two per vertex, in the
        /// interleaved order the vertex buffer needs.
        /// </summary>
        internal Mesh BuildMeshPN(Device device)
        {
            U3DBaseMeshDescription desc = baseContinuation.MeshDescription;
            uint positionCount = desc.PositionCount;
            uint normalCount = desc.NormalCount;

            uint newIndex = 0;
            uint vbIndex = 0;
            UInt64 key = 0;
            // Maps each unique corner key to the vertex number first assigned to it.
            Dictionary<UInt64, uint> keys = new Dictionary<UInt64, uint>();
            List<Vector3> Verticies = new List<Vector3>();
            // Three index slots per face. Every face is treated as a triangle; the array is sized
            // from the declaration's FaceCount, while the loop below walks the continuation's
            // faces.
            uint[] newArr = new uint[(uint)MeshDescription.FaceCount * 3];

            int faceCount = 0;
            // faceCount counts the continuation's faces, so the normal pass visits the triangles
            // that were written into newArr.
            foreach (U3DBaseFace face in baseContinuation.BaseFaces)
            {
                faceCount++;
                foreach (U3DBaseCornerInfo cornerInfo in face.CornerInfoArr)
                {
                    // Combines both indices into one number. Because PositionIndex is below
                    // positionCount, distinct pairs give distinct keys. Example: positionCount
                    // 100, normal 2 and position 7 give 2*100 + 7 = 207.
                    key = ((UInt64)cornerInfo.NormalIndex * positionCount) + cornerInfo.PositionIndex;
                    // The first sighting of a corner creates a new vertex, numbered in order of
                    // appearance; later identical corners reuse it.
                    if (!keys.ContainsKey(key))
                    {
                        keys[key] = vbIndex++;
                        Verticies.Add(baseContinuation.Positions[cornerInfo.PositionIndex]);
                        Verticies.Add(baseContinuation.Normals[cornerInfo.NormalIndex]);
                    }
                    // Index buffer entry for this corner: either the vertex just created or the
                    // earlier shared one.
                    newArr[newIndex++] = keys[key];
                }
            }
            // Unique vertex count before any splitting; the normal pass below can increase it.
            int newVertexCount = keys.Count;

            // The key map is no longer needed once every corner has its vertex number.
            keys.Clear();
            SharedCorner[] sharedList;
            // Recompute vertex normals
            if (normalCount == 0)
            {
                // One SharedCorner per unique vertex, created with that vertex's number so results
                // can be written back to its slot.
                sharedList = new SharedCorner[newVertexCount];
                for (int i = 0; i < newVertexCount; i++)
                {
                    sharedList[i] = new SharedCorner(i);
                }
                for (int i = 0; i < faceCount; i++)
                {
                    // Triangle i occupies newArr slots 3i, 3i+1 and 3i+2. These slot numbers are
                    // what SharedCorner records, so a corner can later be redirected to another
                    // vertex.
                    int faceIndex = i * 3;
                    int index1 = (int)newArr[faceIndex];
                    int index2 = (int)newArr[faceIndex + 1];
                    int index3 = (int)newArr[faceIndex + 2];

                    // Positions sit at the even entries of Verticies (2 * vertex), and each normal
                    // sits at the odd entry right after its position.
                    Vector3 pos1 = Verticies[index1 * 2];
                    Vector3 pos2 = Verticies[index2 * 2];
                    Vector3 pos3 = Verticies[index3 * 2];

                    Vector3 edge1 = pos2 - pos1;
                    Vector3 edge2 = pos2 - pos3;
                    // Negating cross(p2 - p1, p2 - p3) equals cross(p2 - p1, p3 - p1), the face
                    // normal for winding p1, p2, p3. Example: p1 = (0,0,0), p2 = (1,0,0), p3 =
                    // (0,1,0) give edge1 = (1,0,0) and edge2 = (1,-1,0). Their cross product is
                    // (0,0,-1), negated to (0,0,1).
                    Vector3 normal = -Vector3.Cross(edge1, edge2);
                    normal.Normalize();

                    // Each vertex records the face normal together with the index-buffer slot that
                    // uses it. The 0.9f value is handed to SharedCorner unchanged.
                    sharedList[index1].Add(faceIndex, normal, 0.9f);
                    sharedList[index2].Add(faceIndex + 1, normal, 0.9f);
                    sharedList[index3].Add(faceIndex + 2, normal, 0.9f);
                }
                // Writes the results back: every vertex gets sc.Normal, and each additional group
                // returned through GetSharedcornerFriend becomes a duplicate vertex with its own
                // normal.
                foreach (SharedCorner sc in sharedList)
                {
                    // Overwrites the original vertex's normal at the odd slot after its position.
                    Verticies[sc.OriginalVBIndex * 2 + 1] = sc.Normal;
                    // The chain is followed until it returns null, and each friend produces one
                    // extra vertex.
                    for (SharedCorner friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        // The new vertex's number is the current record count, taken before its
                        // two entries are appended.
                        int vertexIndex = Verticies.Count / 2;
                        // Copies the original position, so the split vertex differs only in its
                        // normal.
                        Verticies.Add(Verticies[friend.OriginalVBIndex * 2]);
                        Verticies.Add(friend.Normal);
                        newVertexCount++;

                        // Each corner listed for this group is repointed from the original vertex
                        // to the duplicate by writing the new number into its recorded
                        // index-buffer slot.
                        foreach (SharedCorner.Corner corner in friend.Corners)
                        {
                            newArr[corner.IBIndex] = (uint)vertexIndex;
                        }
                    }
                }
            }
            // Uses the managed pool. 32-bit indices are requested only when either count exceeds
            // 65535. Example: 70,000 vertices or 70,000 faces set Use32Bit, while 60,000 of each
            // keep 16-bit indices.
            MeshFlags usage = MeshFlags.Managed;
            if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                usage |= MeshFlags.Use32Bit;

            // The vertex count passed here includes the duplicates created by the normal split,
            // matching the number of Vector3 pairs written next.
            Mesh mesh = new Mesh(device, (Int32)MeshDescription.FaceCount, newVertexCount, usage, VertexFormat.PositionNormal);
            DataStream dataStream = mesh.LockVertexBuffer(LockFlags.None);
            // Verticies already alternates position and normal, the layout PositionNormal expects,
            // so it is copied in one range write.
            dataStream.WriteRange<Vector3>(Verticies.ToArray());
            // The stream is closed before the buffer is unlocked. The index buffer follows the
            // same lock, write, close and unlock order.
            dataStream.Close();
            mesh.UnlockVertexBuffer();

            {
                DataStream indexStream = mesh.LockIndexBuffer(LockFlags.None);
                // This must use the same condition as the Use32Bit flag; otherwise the written
                // index width would not match the buffer's format.
                if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                    indexStream.WriteRange<uint>(newArr);
                else
                {
                    // The 16-bit path narrows each index. The flag test above ensures every vertex
                    // number fits in a ushort.
                    foreach (uint ind in newArr)
                        indexStream.Write<ushort>((ushort)ind);
                }
                indexStream.Close();
                mesh.UnlockIndexBuffer();
            }

            return mesh;
        }

        /// <summary>
        /// Builds a position, normal and texture mesh. Here Verticies holds attribute indices
        /// rather than values, one record of 2 + texCoordDim entries per vertex: the position
        /// index, the normal index, then one texture coordinate index per layer. Values are looked
        /// up only when the vertex buffer is written.
        /// </summary>
        internal Mesh BuildMeshPNT(Device device)
        {
            U3DBaseMeshDescription desc = baseContinuation.MeshDescription;
            uint positionCount = desc.PositionCount;
            uint normalCount = desc.NormalCount;
            uint texCount = desc.TextureCoordCount;

            // Without a shading description there is no texture layout, so no mesh is built.
            if (MeshDescription.ShadingCount == 0)
                return null;
            VertexFormat fvf = VertexFormat.PositionNormal;

            // The layer count comes from the declaration's first shading description. Each entry
            // is that layer's coordinate width, which later decides how many floats are written.
            List<uint> texArr = this.MeshDescription.ShadingDescriptions[0].TextureCoordDimensions;
            int texCoordDim = texArr.Count;
            // Sets the TextureN vertex flag for 0 to 8 layers; cases 2 and above also emit a debug
            // message.
            switch (texCoordDim)
            {
                case 0:
                    break;
                case 1:
                    fvf |= VertexFormat.Texture1;
                    break;
                case 2:
                    fvf |= VertexFormat.Texture2;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 2");
                    break;
                case 3:
                    fvf |= VertexFormat.Texture3;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 3");
                    break;
                case 4:
                    fvf |= VertexFormat.Texture4;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 4");
                    break;
                case 5:
                    fvf |= VertexFormat.Texture5;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 5");
                    break;
                case 6:
                    fvf |= VertexFormat.Texture6;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 6");
                    break;
                case 7:
                    fvf |= VertexFormat.Texture7;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 7");
                    break;
                case 8:
                    fvf |= VertexFormat.Texture8;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 8");
                    break;
                // More than 8 layers cannot be expressed by these flags, so the mesh is built
                // without texture coordinates instead.
                default:
                    return BuildMeshPN(device);
            }

            uint newIndex = 0;
            uint vbIndex = 0;
            UInt64 key = 0;
            Dictionary<UInt64, uint> keys = new Dictionary<UInt64, uint>();
            List<uint> Verticies = new List<uint>();
            uint[] newArr = new uint[(uint)MeshDescription.FaceCount * 3];

            // Weight for the first texture layer: the number of distinct (normal, position)
            // combinations, or just positionCount when there are no normals.
            UInt64 tc = (normalCount > 0) ? normalCount * positionCount : positionCount;
            UInt64 dTemp = 0;
            foreach (U3DBaseFace face in baseContinuation.BaseFaces)
            {
                foreach (U3DBaseCornerInfo cornerInfo in face.CornerInfoArr)
                {
                    // dTemp restarts at tc for every corner, so each corner's layer weights begin
                    // from the same base.
                    dTemp = tc;
                    // Mixed-radix key: the position, plus the normal scaled by positionCount, plus
                    // each layer's index scaled by tc times texCount for every preceding layer.
                    // Example: 10 positions, 4 normals and 5 coordinates with corner (position 3,
                    // normal 2, layers 1 and 4) give 23 + 1*40 + 4*200 = 863.
                    key = ((UInt64)cornerInfo.NormalIndex * positionCount) + cornerInfo.PositionIndex;
                    for (int i = 0; i < texCoordDim; ++i)
                    {
                        key += cornerInfo.TextureCoordIndex[i] * dTemp;
                        dTemp *= texCount;
                    }
                    if (!keys.ContainsKey(key))
                    {
                        keys[key] = vbIndex++;
                        // Records indices only. The texCoordDim slots after the normal follow the
                        // layer order of texArr.
                        Verticies.Add(cornerInfo.PositionIndex);
                        Verticies.Add(cornerInfo.NormalIndex);
                        for (int i = 0; i < texCoordDim; ++i)
                        {
                            Verticies.Add(cornerInfo.TextureCoordIndex[i]);
                        }
                    }
                    newArr[newIndex++] = keys[key];
                }
            }
            int newVertexCount = keys.Count;
            keys.Clear();
            Vector3[] positions = baseContinuation.Positions;
            // The normal list starts as a copy of the stored normals when there are any. Otherwise
            // it starts empty, and the recompute pass appends one entry per vertex and stores that
            // entry's position in the record's normal slot.
            List<Vector3> normals = (normalCount > 0) ? new List<Vector3>(baseContinuation.Normals) : new List<Vector3>();
            int faceCount;
            SharedCorner[] sharedList;
            // recompute normals
            if (normalCount == 0)
            {
                // Unlike BuildMeshPN, the triangle count here comes from the declaration's
                // FaceCount.
                faceCount = (int)MeshDescription.FaceCount;
                sharedList = new SharedCorner[newVertexCount];
                for (int i = 0; i < newVertexCount; i++)
                {
                    sharedList[i] = new SharedCorner(i);
                }
                // tc is reused as the record stride. Example: one texture layer gives 3, so vertex
                // 5's record starts at Verticies[15] with its position index.
                tc = (UInt64)(2 + texCoordDim);
                for (int i = 0; i < faceCount; i++)
                {
                    int faceIndex = i * 3;
                    int index1 = (int)newArr[faceIndex];
                    int index2 = (int)newArr[faceIndex + 1];
                    int index3 = (int)newArr[faceIndex + 2];

                    Vector3 pos1 = positions[Verticies[index1 * (int)tc]];
                    Vector3 pos2 = positions[Verticies[index2 * (int)tc]];
                    Vector3 pos3 = positions[Verticies[index3 * (int)tc]];

                    Vector3 edge1 = pos2 - pos1;
                    Vector3 edge2 = pos2 - pos3;
                    Vector3 normal = -Vector3.Cross(edge1, edge2);
                    normal.Normalize();

                    sharedList[index1].Add(faceIndex, normal, 0.9f);
                    sharedList[index2].Add(faceIndex + 1, normal, 0.9f);
                    sharedList[index3].Add(faceIndex + 2, normal, 0.9f);
                }

                foreach (SharedCorner sc in sharedList)
                {
                    // The normal slot becomes an index into normals, pointing at the entry
                    // appended on the next line.
                    Verticies[sc.OriginalVBIndex * (int)tc + 1] = (uint)normals.Count;
                    normals.Add(sc.Normal);
                    for (SharedCorner friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        // Dividing the current length by the stride gives the number the duplicate
                        // record will have.
                        int vertexIndex = Verticies.Count / (int)tc;
                        // The duplicate keeps the original's position index and texture indices
                        // but gets a fresh normal entry.
                        Verticies.Add(Verticies[(int)friend.OriginalVBIndex * (int)tc]);
                        Verticies.Add((uint)normals.Count);
                        normals.Add(friend.Normal);
                        for (int i = 0; i < texCoordDim; ++i)
                        {
                            Verticies.Add(Verticies[(int)friend.OriginalVBIndex * (int)tc + 2 + i]);
                        }
                        newVertexCount++;

                        foreach (SharedCorner.Corner corner in friend.Corners)
                        {
                            newArr[corner.IBIndex] = (uint)vertexIndex;
                        }
                    }
                }
            }
            MeshFlags usage = MeshFlags.Managed;
            if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                usage |= MeshFlags.Use32Bit;

            Mesh mesh = new Mesh(device, (Int32)MeshDescription.FaceCount, newVertexCount, usage, fvf);
            DataStream dataStream = mesh.LockVertexBuffer(LockFlags.None);
            U3DTextureCoord[] tcList = baseContinuation.TextureCoords;
            // Walks the records by advancing i by hand: one step each for position and normal,
            // then one per texture layer, so i lands on the start of the next record.
            for (int i = 0; i < Verticies.Count; )
            {
                dataStream.Write<Vector3>(positions[Verticies[i]]);
                i++;  // normal index
                // Normals are read from the local list, which holds either the stored normals or
                // the recomputed ones.
                dataStream.Write<Vector3>(normals[(int)Verticies[i]]);
                i++;
                for (int j = 0; j < texCoordDim; ++j)
                {
                    U3DTextureCoord tc2 = tcList[Verticies[i]];
                    i++;	// skip to next textcoord or beyond
                    // Writes 1 to 4 floats from the coordinate's U, V, S and T, in that order,
                    // according to the declared width; any other width writes nothing for that
                    // layer.
                    switch (texArr[j])
                    {
                        case 1:	// <float>
                            dataStream.Write<float>(tc2.U);
                            break;
                        case 2:	// <float, float>
                            dataStream.Write<float>(tc2.U);
                            dataStream.Write<float>(tc2.V);
                            break;
                        case 3:	// <float, float, float>
                            dataStream.Write<float>(tc2.U);
                            dataStream.Write<float>(tc2.V);
                            dataStream.Write<float>(tc2.S);
                            break;
                        case 4:	// <float, float, float, float>
                            dataStream.Write<float>(tc2.U);
                            dataStream.Write<float>(tc2.V);
                            dataStream.Write<float>(tc2.S);
                            dataStream.Write<float>(tc2.T);
                            break;
                    }
                }
            }
            dataStream.Close();
            mesh.UnlockVertexBuffer();

            {
                // The attribute buffer receives each continuation face's ShadingID in face order.
                // Among the builders, only this one writes attributes.
                DataStream attributeStream = mesh.LockAttributeBuffer(LockFlags.None);
                foreach (U3DBaseFace face in baseContinuation.BaseFaces)
                {
                    attributeStream.Write<uint>(face.ShadingID);
                }
                attributeStream.Close();
                mesh.UnlockAttributeBuffer();
            }

            {
                // Index width follows the same test as the Use32Bit flag above.
                DataStream indexStream = mesh.LockIndexBuffer(LockFlags.None);
                if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                    indexStream.WriteRange<uint>(newArr);
                else
                {
                    foreach (uint ind in newArr)
                        indexStream.Write<ushort>((ushort)ind);
                }
                indexStream.Close();
                mesh.UnlockIndexBuffer();
            }
            return mesh;
        }

        /// <summary>
        /// Same pipeline as BuildMeshPNT with a diffuse colour added. Records are the position,
        /// normal and diffuse indices followed by the texture indices, a stride of 3 + texCoordDim.
        /// No attribute buffer is written here.
        /// </summary>
        internal Mesh BuildMeshPNTD(Device device, List<Shader3D> shaders)
        {
            U3DBaseMeshDescription desc = baseContinuation.MeshDescription;
            uint positionCount = desc.PositionCount;
            uint normalCount = desc.NormalCount;
            uint texCount = desc.TextureCoordCount;
            uint diffuseCount = desc.DiffuseColorCount;

            if (MeshDescription.ShadingCount == 0)
                return null;
            // Diffuse is part of the format from the start; the switch adds the texture flags.
            VertexFormat fvf = VertexFormat.PositionNormal | VertexFormat.Diffuse;

            List<uint> texArr = this.MeshDescription.ShadingDescriptions[0].TextureCoordDimensions;
            int texCoordDim = texArr.Count;
            switch (texCoordDim)
            {
                case 0:
                    break;
                case 1:
                    fvf |= VertexFormat.Texture1;
                    break;
                case 2:
                    fvf |= VertexFormat.Texture2;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 2");
                    break;
                case 3:
                    fvf |= VertexFormat.Texture3;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 3");
                    break;
                case 4:
                    fvf |= VertexFormat.Texture4;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 4");
                    break;
                case 5:
                    fvf |= VertexFormat.Texture5;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 5");
                    break;
                case 6:
                    fvf |= VertexFormat.Texture6;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 6");
                    break;
                case 7:
                    fvf |= VertexFormat.Texture7;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 7");
                    break;
                case 8:
                    fvf |= VertexFormat.Texture8;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 8");
                    break;
                default:
                    // With too many layers, textures are dropped but diffuse colours are kept by
                    // switching to the PND builder.
                    return BuildMeshPND(device, shaders);
            }

            uint newIndex = 0;
            uint vbIndex = 0;
            // Keys here are strings of the indices joined by ':' rather than a packed number, and
            // the separator keeps 1,23 apart from 12,3. Example: position 3, normal 2, diffuse 5
            // and one layer at 1 give "3:2:5:1:".
            StringBuilder keyBuilder = new StringBuilder();
            string key = null;
            Dictionary<string, uint> keys = new Dictionary<string, uint>();
            List<uint> Verticies = new List<uint>();
            uint[] newArr = new uint[MeshDescription.FaceCount * 3];

            foreach (U3DBaseFace face in baseContinuation.BaseFaces)
            {
                foreach (U3DBaseCornerInfo cornerInfo in face.CornerInfoArr)
                {
                    keyBuilder.Append(cornerInfo.PositionIndex);
                    keyBuilder.Append(':');
                    keyBuilder.Append(cornerInfo.NormalIndex);
                    keyBuilder.Append(':');
                    keyBuilder.Append(cornerInfo.DiffuseColorIndex);
                    keyBuilder.Append(':');
                    for (int i = 0; i < texCoordDim; ++i)
                    {
                        keyBuilder.Append(cornerInfo.TextureCoordIndex[i]);
                        keyBuilder.Append(':');
                    }
                    key = keyBuilder.ToString();
                    // Resetting the length lets one builder serve every corner instead of
                    // allocating a new one each time.
                    keyBuilder.Length = 0;
                    if (!keys.ContainsKey(key))
                    {
                        keys[key] = vbIndex++;
                        Verticies.Add(cornerInfo.PositionIndex);
                        Verticies.Add(cornerInfo.NormalIndex);
                        Verticies.Add(cornerInfo.DiffuseColorIndex);
                        for (int i = 0; i < texCoordDim; ++i)
                        {
                            Verticies.Add(cornerInfo.TextureCoordIndex[i]);
                        }
                    }
                    newArr[newIndex++] = keys[key];
                }
            }
            int newVertexCount = keys.Count;
            keys.Clear();
            Vector3[] positions = baseContinuation.Positions;
            List<Vector3> normals = (normalCount > 0) ? new List<Vector3>(baseContinuation.Normals) : new List<Vector3>();
            int faceCount;
            SharedCorner[] sharedList;
            // recompute normals
            if (normalCount == 0)
            {
                faceCount = (int)MeshDescription.FaceCount;
                sharedList = new SharedCorner[newVertexCount];
                for (int i = 0; i < newVertexCount; i++)
                {
                    sharedList[i] = new SharedCorner(i);
                }
                // Record stride: three fixed entries plus one per texture layer. Example: two
                // layers give 5.
                uint tc = 3 + (uint)texCoordDim;
                for (int i = 0; i < faceCount; i++)
                {
                    int faceIndex = i * 3;
                    int index1 = (int)newArr[faceIndex];
                    int index2 = (int)newArr[faceIndex + 1];
                    int index3 = (int)newArr[faceIndex + 2];

                    Vector3 pos1 = positions[Verticies[index1 * (int)tc]];
                    Vector3 pos2 = positions[Verticies[index2 * (int)tc]];
                    Vector3 pos3 = positions[Verticies[index3 * (int)tc]];

                    Vector3 edge1 = pos2 - pos1;
                    Vector3 edge2 = pos2 - pos3;
                    Vector3 normal = -Vector3.Cross(edge1, edge2);
                    normal.Normalize();

                    sharedList[index1].Add(faceIndex, normal, 0.9f);
                    sharedList[index2].Add(faceIndex + 1, normal, 0.9f);
                    sharedList[index3].Add(faceIndex + 2, normal, 0.9f);
                }

                foreach (SharedCorner sc in sharedList)
                {
                    // The normal slot is turned into an index into the local normals list, which
                    // the recompute pass fills from empty.
                    Verticies[sc.OriginalVBIndex * (int)tc + 1] = (uint)normals.Count;
                    normals.Add(sc.Normal);
                    for (SharedCorner friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int vertexIndex = Verticies.Count / (int)tc;
                        Verticies.Add(Verticies[(int)friend.OriginalVBIndex * (int)tc]);
                        Verticies.Add((uint)normals.Count);
                        normals.Add(friend.Normal);
                        // Copies the diffuse index from slot 2, then the texture indices from slot
                        // 3 onward, preserving record order.
                        Verticies.Add(Verticies[(int)friend.OriginalVBIndex * (int)tc + 2]);
                        for (int i = 0; i < texCoordDim; ++i)
                        {
                            Verticies.Add(Verticies[(int)friend.OriginalVBIndex * (int)tc + 3 + i]);
                        }
                        newVertexCount++;

                        foreach (SharedCorner.Corner corner in friend.Corners)
                        {
                            newArr[corner.IBIndex] = (uint)vertexIndex;
                        }
                    }
                }
            }

            MeshFlags usage = MeshFlags.Managed;
            if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                usage |= MeshFlags.Use32Bit;

            Mesh mesh = new Mesh(device, (Int32)MeshDescription.FaceCount, newVertexCount, usage, fvf);
            // Only shaders[0]'s material is consulted; its alpha replaces the alpha of every
            // vertex colour.
            Material material = shaders[0].GetMaterial();
            DataStream dataStream = mesh.LockVertexBuffer(LockFlags.None);
            Color4[] diffuseList = baseContinuation.DiffuseColors;
            U3DTextureCoord[] tcList = baseContinuation.TextureCoords;
            for (int i = 0; i < Verticies.Count; )
            {
                dataStream.Write<Vector3>(positions[Verticies[i]]);
                i++;  // normal index
                dataStream.Write<Vector3>(normals[(int)Verticies[i]]);
                i++;
                // The colour is read by its diffuse index and given the material's diffuse alpha
                // before ToArgb packs it into one 32-bit value. Example: a colour with alpha 1.0
                // and a material alpha of 0.5 is written half transparent.
                Color4 color4 = diffuseList[Verticies[i]];
                color4.Alpha = material.Diffuse.Alpha;
                dataStream.Write<int>(color4.ToArgb());
                i++;
                for (int j = 0; j < texCoordDim; ++j)
                {
                    U3DTextureCoord tc2 = tcList[Verticies[i]];
                    i++;	// skip to next textcoord or beyond
                    switch (texArr[j])
                    {
                        case 1:	// <float>
                            dataStream.Write<float>(tc2.U);
                            break;
                        case 2:	// <float, float>
                            dataStream.Write<float>(tc2.U);
                            dataStream.Write<float>(tc2.V);
                            break;
                        case 3:	// <float, float, float>
                            dataStream.Write<float>(tc2.U);
                            dataStream.Write<float>(tc2.V);
                            dataStream.Write<float>(tc2.S);
                            break;
                        case 4:	// <float, float, float, float>
                            dataStream.Write<float>(tc2.U);
                            dataStream.Write<float>(tc2.V);
                            dataStream.Write<float>(tc2.S);
                            dataStream.Write<float>(tc2.T);
                            break;
                    }
                }
            }
            dataStream.Close();
            mesh.UnlockVertexBuffer();

            {
                DataStream indexStream = mesh.LockIndexBuffer(LockFlags.None);
                if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                    indexStream.WriteRange<uint>(newArr);
                else
                {
                    foreach (uint ind in newArr)
                        indexStream.Write<ushort>((ushort)ind);
                }
                indexStream.Close();
                mesh.UnlockIndexBuffer();
            }
            return mesh;
        }

        /// <summary>
        /// Adds a specular colour after the diffuse one. Records are the position, normal, diffuse
        /// and specular indices followed by the texture indices, a stride of 4 + texCoordDim.
        /// </summary>
        internal Mesh BuildMeshPNTDS(Device device, List<Shader3D> shaders)
        {
            U3DBaseMeshDescription desc = baseContinuation.MeshDescription;
            uint positionCount = desc.PositionCount;
            uint normalCount = desc.NormalCount;
            uint texCount = desc.TextureCoordCount;
            uint diffuseCount = desc.DiffuseColorCount;
            uint secularCount = desc.SpecularColorCount;

            if (MeshDescription.ShadingCount == 0)
                return null;
            VertexFormat fvf = VertexFormat.PositionNormal | VertexFormat.Diffuse | VertexFormat.Specular;

            List<uint> texArr = this.MeshDescription.ShadingDescriptions[0].TextureCoordDimensions;
            int texCoordDim = texArr.Count;
            switch (texCoordDim)
            {
                case 0:
                    break;
                case 1:
                    fvf |= VertexFormat.Texture1;
                    break;
                case 2:
                    fvf |= VertexFormat.Texture2;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 2");
                    break;
                case 3:
                    fvf |= VertexFormat.Texture3;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 3");
                    break;
                case 4:
                    fvf |= VertexFormat.Texture4;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 4");
                    break;
                case 5:
                    fvf |= VertexFormat.Texture5;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 5");
                    break;
                case 6:
                    fvf |= VertexFormat.Texture6;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 6");
                    break;
                case 7:
                    fvf |= VertexFormat.Texture7;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 7");
                    break;
                case 8:
                    fvf |= VertexFormat.Texture8;
                    Redline.DoMessageDebug("BuildMeshPNT.Textures: Found 8");
                    break;
                default:
                    // With more than 8 layers, the colours are kept and textures dropped through
                    // BuildMeshPNDS.
                    return BuildMeshPNDS(device, shaders);
            }

            uint newIndex = 0;
            uint vbIndex = 0;
            StringBuilder keyBuilder = new StringBuilder();
            string key = null;
            Dictionary<string, uint> keys = new Dictionary<string, uint>();
            List<uint> Verticies = new List<uint>();
            uint[] newArr = new uint[MeshDescription.FaceCount * 3];

            foreach (U3DBaseFace face in baseContinuation.BaseFaces)
            {
                foreach (U3DBaseCornerInfo cornerInfo in face.CornerInfoArr)
                {
                    // Example key: position 3, normal 2, diffuse 5, specular 0 and one layer at 1
                    // give "3:2:5:0:1:".
                    keyBuilder.Append(cornerInfo.PositionIndex);
                    keyBuilder.Append(':');
                    keyBuilder.Append(cornerInfo.NormalIndex);
                    keyBuilder.Append(':');
                    keyBuilder.Append(cornerInfo.DiffuseColorIndex);
                    keyBuilder.Append(':');
                    keyBuilder.Append(cornerInfo.SpecularColorIndex);
                    keyBuilder.Append(':');
                    for (int i = 0; i < texCoordDim; ++i)
                    {
                        keyBuilder.Append(cornerInfo.TextureCoordIndex[i]);
                        keyBuilder.Append(':');
                    }
                    key = keyBuilder.ToString();
                    keyBuilder.Length = 0;
                    if (!keys.ContainsKey(key))
                    {
                        keys[key] = vbIndex++;
                        Verticies.Add(cornerInfo.PositionIndex);
                        Verticies.Add(cornerInfo.NormalIndex);
                        Verticies.Add(cornerInfo.DiffuseColorIndex);
                        Verticies.Add(cornerInfo.SpecularColorIndex);
                        for (int i = 0; i < texCoordDim; ++i)
                        {
                            Verticies.Add(cornerInfo.TextureCoordIndex[i]);
                        }
                    }
                    newArr[newIndex++] = keys[key];
                }
            }
            int newVertexCount = keys.Count;
            keys.Clear();
            Vector3[] positions = baseContinuation.Positions;
            List<Vector3> normals = (normalCount > 0) ? new List<Vector3>(baseContinuation.Normals) : new List<Vector3>();
            int faceCount;
            SharedCorner[] sharedList;
            // recompute normals
            if (normalCount == 0)
            {
                faceCount = (int)MeshDescription.FaceCount;
                sharedList = new SharedCorner[newVertexCount];
                for (int i = 0; i < newVertexCount; i++)
                {
                    sharedList[i] = new SharedCorner(i);
                }

                // Stride: four fixed entries plus one per layer, so with one layer vertex 5 starts
                // at Verticies[20].
                uint tc = 4 + (uint)texCoordDim;
                for (int i = 0; i < faceCount; i++)
                {
                    int faceIndex = i * 3;
                    int index1 = (int)newArr[faceIndex];
                    int index2 = (int)newArr[faceIndex + 1];
                    int index3 = (int)newArr[faceIndex + 2];

                    Vector3 pos1 = positions[Verticies[index1 * (int)tc]];
                    Vector3 pos2 = positions[Verticies[index2 * (int)tc]];
                    Vector3 pos3 = positions[Verticies[index3 * (int)tc]];

                    Vector3 edge1 = pos2 - pos1;
                    Vector3 edge2 = pos2 - pos3;
                    Vector3 normal = -Vector3.Cross(edge1, edge2);
                    normal.Normalize();

                    sharedList[index1].Add(faceIndex, normal, 0.9f);
                    sharedList[index2].Add(faceIndex + 1, normal, 0.9f);
                    sharedList[index3].Add(faceIndex + 2, normal, 0.9f);
                }

                foreach (SharedCorner sc in sharedList)
                {
                    Verticies[sc.OriginalVBIndex * (int)tc + 1] = (uint)normals.Count;
                    normals.Add(sc.Normal);
                    for (SharedCorner friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int vertexIndex = Verticies.Count / (int)tc;
                        Verticies.Add(Verticies[(int)friend.OriginalVBIndex * (int)tc]);
                        Verticies.Add((uint)normals.Count);
                        normals.Add(friend.Normal);
                        // Slots 2 and 3 hold the diffuse and specular indices, which are copied
                        // unchanged to the duplicate.
                        Verticies.Add(Verticies[(int)friend.OriginalVBIndex * (int)tc + 2]);
                        Verticies.Add(Verticies[(int)friend.OriginalVBIndex * (int)tc + 3]);
                        for (int i = 0; i < texCoordDim; ++i)
                        {
                            Verticies.Add(Verticies[(int)friend.OriginalVBIndex * (int)tc + 4 + i]);
                        }
                        newVertexCount++;

                        foreach (SharedCorner.Corner corner in friend.Corners)
                        {
                            newArr[corner.IBIndex] = (uint)vertexIndex;
                        }
                    }
                }
            }

            MeshFlags usage = MeshFlags.Managed;
            if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                usage |= MeshFlags.Use32Bit;
            Mesh mesh = new Mesh(device, (Int32)MeshDescription.FaceCount, newVertexCount, usage, fvf);
            Material material = shaders[0].GetMaterial();
            Color4[] diffuseList = baseContinuation.DiffuseColors;
            Color4[] specularList = baseContinuation.SpecularColors;
            DataStream dataStream = mesh.LockVertexBuffer(LockFlags.None);
            U3DTextureCoord[] tcList = baseContinuation.TextureCoords;
            for (int i = 0; i < Verticies.Count; )
            {
                dataStream.Write<Vector3>(positions[Verticies[i]]);
                i++;  // normal index
                dataStream.Write<Vector3>(normals[(int)Verticies[i]]);
                i++;
                // The diffuse colour takes the material's diffuse alpha and is written before the
                // specular colour, as the vertex format orders them.
                Color4 color4 = diffuseList[Verticies[i]];
                color4.Alpha = material.Diffuse.Alpha;
                dataStream.Write<int>(color4.ToArgb());
                i++;
                // The specular colour takes the material's specular alpha instead, and is also
                // packed as an ARGB int.
                color4 = specularList[Verticies[i]];
                color4.Alpha = material.Specular.Alpha;
                dataStream.Write<int>(color4.ToArgb());
                i++;
                for (int j = 0; j < texCoordDim; ++j)
                {
                    U3DTextureCoord tc2 = tcList[Verticies[i]];
                    i++;	// skip to next textcoord or beyond
                    switch (texArr[j])
                    {
                        case 1:	// <float>
                            dataStream.Write<float>(tc2.U);
                            break;
                        case 2:	// <float, float>
                            dataStream.Write<float>(tc2.U);
                            dataStream.Write<float>(tc2.V);
                            break;
                        case 3:	// <float, float, float>
                            dataStream.Write<float>(tc2.U);
                            dataStream.Write<float>(tc2.V);
                            dataStream.Write<float>(tc2.S);
                            break;
                        case 4:	// <float, float, float, float>
                            dataStream.Write<float>(tc2.U);
                            dataStream.Write<float>(tc2.V);
                            dataStream.Write<float>(tc2.S);
                            dataStream.Write<float>(tc2.T);
                            break;
                    }
                }
            }
            dataStream.Close();
            mesh.UnlockVertexBuffer();

            {
                DataStream indexStream = mesh.LockIndexBuffer(LockFlags.None);
                if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                    indexStream.WriteRange<uint>(newArr);
                else
                {
                    foreach (uint ind in newArr)
                        indexStream.Write<ushort>((ushort)ind);
                }
                indexStream.Close();
                mesh.UnlockIndexBuffer();
            }
            return mesh;
        }

        /// <summary>
        /// Position, normal and diffuse mesh with fixed three-entry records and a numeric key;
        /// there is no texture handling.
        /// </summary>
        internal Mesh BuildMeshPND(Device device, List<Shader3D> shaders)
        {
            U3DBaseMeshDescription desc = baseContinuation.MeshDescription;
            uint positionCount  = desc.PositionCount;
            uint normalCount    = desc.NormalCount;
            uint diffuseCount   = desc.DiffuseColorCount;

            if (MeshDescription.ShadingCount == 0)
                return null;
            VertexFormat fvf = VertexFormat.PositionNormal | VertexFormat.Diffuse;

            uint newIndex = 0;
            uint vbIndex = 0;
            UInt64 key = 0;
            Dictionary<UInt64, uint> keys = new Dictionary<UInt64, uint>();
            List<uint> Verticies = new List<uint>();
            uint[] newArr = new uint[(uint)MeshDescription.FaceCount * 3];

            // tc is the number of (normal, position) combinations, used as the weight for the
            // diffuse index.
            UInt64 tc = normalCount > 0 ? normalCount * positionCount : positionCount;
            foreach (U3DBaseFace face in baseContinuation.BaseFaces)
            {
                foreach (U3DBaseCornerInfo cornerInfo in face.CornerInfoArr)
                {
                    // Example: 10 positions and 4 normals give tc 40, so diffuse 1, normal 2 and
                    // position 3 give 40 + 20 + 3 = 63.
                    key = (cornerInfo.DiffuseColorIndex * tc) + (cornerInfo.NormalIndex * positionCount) + cornerInfo.PositionIndex;
                    if (!keys.ContainsKey(key))
                    {
                        keys[key] = vbIndex++;
                        Verticies.Add(cornerInfo.PositionIndex);
                        Verticies.Add(cornerInfo.NormalIndex);
                        Verticies.Add(cornerInfo.DiffuseColorIndex);
                    }
                    newArr[newIndex++] = keys[key];
                }
            }
            int newVertexCount = keys.Count;
            keys.Clear();
            Vector3[] positions = baseContinuation.Positions;
            List<Vector3> normals = (normalCount > 0) ? new List<Vector3>(baseContinuation.Normals) : new List<Vector3>();
            int faceCount;
            SharedCorner[] sharedList;
            // recompute normals
            if (normalCount == 0)
            {
                faceCount = (int)MeshDescription.FaceCount;
                sharedList = new SharedCorner[newVertexCount];
                for (int i = 0; i < newVertexCount; i++)
                {
                    sharedList[i] = new SharedCorner(i);
                }
                // Fixed record stride of three: the position, normal and diffuse indices.
                int m = 3;
                for (int i = 0; i < faceCount; i++)
                {
                    int faceIndex = i * 3;
                    int index1 = (int)newArr[faceIndex];
                    int index2 = (int)newArr[faceIndex + 1];
                    int index3 = (int)newArr[faceIndex + 2];

                    Vector3 pos1 = positions[Verticies[index1 * m]];
                    Vector3 pos2 = positions[Verticies[index2 * m]];
                    Vector3 pos3 = positions[Verticies[index3 * m]];

                    Vector3 edge1 = pos2 - pos1;
                    Vector3 edge2 = pos2 - pos3;
                    Vector3 normal = -Vector3.Cross(edge1, edge2);
                    normal.Normalize();

                    sharedList[index1].Add(faceIndex, normal, 0.9f);
                    sharedList[index2].Add(faceIndex + 1, normal, 0.9f);
                    sharedList[index3].Add(faceIndex + 2, normal, 0.9f);
                }

                foreach (SharedCorner sc in sharedList)
                {
                    Verticies[sc.OriginalVBIndex * m + 1] = (uint)normals.Count;
                    normals.Add(sc.Normal);
                    for (SharedCorner friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int vertexIndex = Verticies.Count / m;
                        Verticies.Add(Verticies[friend.OriginalVBIndex * m]);
                        Verticies.Add((uint)normals.Count);
                        normals.Add(friend.Normal);
                        // The duplicate copies the diffuse index from slot 2 of the original
                        // record.
                        Verticies.Add(Verticies[friend.OriginalVBIndex * m + 2]);
                        newVertexCount++;

                        foreach (SharedCorner.Corner corner in friend.Corners)
                        {
                            newArr[corner.IBIndex] = (uint)vertexIndex;
                        }
                    }
                }
            }
            MeshFlags usage = MeshFlags.Managed;
            if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                usage |= MeshFlags.Use32Bit;
            Mesh mesh = new Mesh(device, (Int32)MeshDescription.FaceCount, newVertexCount, usage, fvf);
            Material material = shaders[0].GetMaterial();
            DataStream dataStream = mesh.LockVertexBuffer(LockFlags.None);
            Color4[] diffuseColors = baseContinuation.DiffuseColors;

            // The for-increment plus the two inner increments advance i by three per record,
            // matching the stride.
            for (int i = 0; i < Verticies.Count; ++i)
            {
                dataStream.Write<Vector3>(positions[Verticies[i]]);
                i++;  // normal
                dataStream.Write<Vector3>(normals[(int)Verticies[i]]);
                i++;
                // The diffuse colour is written with the material's diffuse alpha.
                Color4 color4 = diffuseColors[Verticies[i]];
                color4.Alpha = material.Diffuse.Alpha;
                dataStream.Write<int>(color4.ToArgb());
            }
            dataStream.Close();
            mesh.UnlockVertexBuffer();

            {
                DataStream indexStream = mesh.LockIndexBuffer(LockFlags.None);
                if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                    indexStream.WriteRange<uint>(newArr);
                else
                {
                    foreach (uint ind in newArr)
                        indexStream.Write<ushort>((ushort)ind);
                }
                indexStream.Close();
                mesh.UnlockIndexBuffer();
            }
            return mesh;
        }

        /// <summary>
        /// Position, normal, diffuse and specular mesh with four-entry records and string keys;
        /// there is no texture handling.
        /// </summary>
        internal Mesh BuildMeshPNDS(Device device, List<Shader3D> shaders)
        {
            U3DBaseMeshDescription desc = baseContinuation.MeshDescription;
            uint positionCount = desc.PositionCount;
            uint normalCount = desc.NormalCount;
            uint diffuseCount = desc.DiffuseColorCount;
            uint secularCount = desc.SpecularColorCount;
            // Forcing the count to zero means the stored normals are never copied and the
            // recompute pass below always runs, so every vertex receives a computed normal.
            normalCount = 0;
            if (MeshDescription.ShadingCount == 0)
                return null;
            VertexFormat fvf = VertexFormat.PositionNormal | VertexFormat.Diffuse | VertexFormat.Specular;

            uint newIndex = 0;
            uint vbIndex = 0;
            StringBuilder keyBuilder = new StringBuilder();
            string key = null;
            Dictionary<string, uint> keys = new Dictionary<string, uint>();
            List<uint> Verticies = new List<uint>();
            uint[] newArr = new uint[MeshDescription.FaceCount * 3];

            foreach (U3DBaseFace face in baseContinuation.BaseFaces)
            {
                foreach (U3DBaseCornerInfo cornerInfo in face.CornerInfoArr)
                {
                    // Example key: position 3, normal 2, diffuse 5 and specular 0 give "3:2:5:0:".
                    keyBuilder.Append(cornerInfo.PositionIndex);
                    keyBuilder.Append(':');
                    keyBuilder.Append(cornerInfo.NormalIndex);
                    keyBuilder.Append(':');
                    keyBuilder.Append(cornerInfo.DiffuseColorIndex);
                    keyBuilder.Append(':');
                    keyBuilder.Append(cornerInfo.SpecularColorIndex);
                    keyBuilder.Append(':');
                    key = keyBuilder.ToString();
                    keyBuilder.Length = 0;
                    if (!keys.ContainsKey(key))
                    {
                        keys[key] = vbIndex++;
                        Verticies.Add(cornerInfo.PositionIndex);
                        Verticies.Add(cornerInfo.NormalIndex);
                        Verticies.Add(cornerInfo.DiffuseColorIndex);
                        Verticies.Add(cornerInfo.SpecularColorIndex);
                    }
                    newArr[newIndex++] = keys[key];
                }
            }
            int newVertexCount = keys.Count;
            keys.Clear();
            Vector3[] positions = baseContinuation.Positions;
            List<Vector3> normals = (normalCount > 0) ? new List<Vector3>(baseContinuation.Normals) : new List<Vector3>();
            int faceCount;
            SharedCorner[] sharedList;
            // recompute normals
            if (normalCount == 0)
            {
                faceCount = (int)MeshDescription.FaceCount;
                sharedList = new SharedCorner[newVertexCount];
                for (int i = 0; i < newVertexCount; i++)
                {
                    sharedList[i] = new SharedCorner(i);
                }
                // Stride of four: the position, normal, diffuse and specular indices.
                int m = 4;
                for (int i = 0; i < faceCount; i++)
                {
                    int faceIndex = i * 3;
                    int index1 = (int)newArr[faceIndex];
                    int index2 = (int)newArr[faceIndex + 1];
                    int index3 = (int)newArr[faceIndex + 2];

                    Vector3 pos1 = positions[Verticies[index1 * m]];
                    Vector3 pos2 = positions[Verticies[index2 * m]];
                    Vector3 pos3 = positions[Verticies[index3 * m]];

                    Vector3 edge1 = pos2 - pos1;
                    Vector3 edge2 = pos2 - pos3;
                    Vector3 normal = -Vector3.Cross(edge1, edge2);
                    normal.Normalize();

                    sharedList[index1].Add(faceIndex, normal, 0.9f);
                    sharedList[index2].Add(faceIndex + 1, normal, 0.9f);
                    sharedList[index3].Add(faceIndex + 2, normal, 0.9f);
                }

                foreach (SharedCorner sc in sharedList)
                {
                    Verticies[sc.OriginalVBIndex * m + 1] = (uint)normals.Count;
                    normals.Add(sc.Normal);
                    for (SharedCorner friend = sc.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        int vertexIndex = Verticies.Count / m;
                        Verticies.Add(Verticies[friend.OriginalVBIndex * m]);
                        Verticies.Add((uint)normals.Count);
                        normals.Add(friend.Normal);
                        // The duplicate keeps the original's diffuse and specular indices from
                        // slots 2 and 3.
                        Verticies.Add(Verticies[friend.OriginalVBIndex * m + 2]);
                        Verticies.Add(Verticies[friend.OriginalVBIndex * m + 3]);
                        newVertexCount++;

                        foreach (SharedCorner.Corner corner in friend.Corners)
                        {
                            newArr[corner.IBIndex] = (uint)vertexIndex;
                        }
                    }
                }
            }
            MeshFlags usage = MeshFlags.Managed;
            if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                usage |= MeshFlags.Use32Bit;
            Mesh mesh = new Mesh(device, (Int32)MeshDescription.FaceCount, newVertexCount, usage, fvf);
            Material material = shaders[0].GetMaterial();
            DataStream dataStream = mesh.LockVertexBuffer(LockFlags.None);
            Color4[] diffuseColors = baseContinuation.DiffuseColors;
            Color4[] secularColors = baseContinuation.SpecularColors;

            // The for-increment plus the three inner increments move i by four per record.
            for (int i = 0; i < Verticies.Count; ++i)
            {
                dataStream.Write<Vector3>(positions[Verticies[i]]);
                i++;  // normal
                dataStream.Write<Vector3>(normals[(int)Verticies[i]]);
                i++;
                Color4 color4 = diffuseColors[Verticies[i]];
                color4.Alpha = material.Diffuse.Alpha;
                dataStream.Write<int>(color4.ToArgb());
                i++;
                // The specular colour is written with the material's specular alpha.
                color4 = secularColors[Verticies[i]];
                color4.Alpha = material.Specular.Alpha;
                dataStream.Write<int>(color4.ToArgb());
            }
            dataStream.Close();
            mesh.UnlockVertexBuffer();

            {
                DataStream indexStream = mesh.LockIndexBuffer(LockFlags.None);
                if (newVertexCount > ushort.MaxValue || MeshDescription.FaceCount > ushort.MaxValue)
                    indexStream.WriteRange<uint>(newArr);
                else
                {
                    foreach (uint ind in newArr)
                        indexStream.Write<ushort>((ushort)ind);
                }
                indexStream.Close();
                mesh.UnlockIndexBuffer();
            }
            return mesh;
        } // PNDS end

        #region U3DBlock Overrides
        /// <summary>
        /// Display text: a fixed label followed by the block name.
        /// </summary>
        public override string ToString()
        {
            return "Block CLODMeshDeclaration : " + Name;
        }
        #endregion // END U3DBlock Overrides

        #region Part3D
        /// <summary>
        /// Returns a displayable part for this mesh. A live cached part on the same device is
        /// cloned rather than rebuilding the Direct3D mesh; otherwise the mesh is built and the new
        /// part is cached. Returns null when no continuation is attached or no mesh could be built.
        /// </summary>
        internal APart3D ToPart3D(Device device, DradeZa.Annotations.Annotation3D annotation3D, Matrix inheritedTransform, ModelVisible parentalFlags, List<Shader3D> shaders)
        {
            if (cachedPart != null)
            {
                // A disposed part, or one tied to another device, cannot be reused, so the cache
                // is cleared and a fresh build follows.
                if (cachedPart.Disposed)				// cached part went away
                    cachedPart = null;
                else if (cachedPart.Device != device)	// device programmatically changed
                    cachedPart = null;

                // The clone is named from the block name plus the source model's GUID. It replaces
                // the cached part, so the next call clones from this clone.
                if (cachedPart != null)
                    return cachedPart = cachedPart.ToPart3DClone(Name + "-Clone(" + annotation3D.GetGuidOfSourceModel().ToString() + ")", inheritedTransform, parentalFlags, shaders);
            }

            if (baseContinuation == null) return null;

            Mesh mesh = GetMesh(device, shaders);
            if (mesh == null) return null;

            // The cache is set only after a successful build, so a failed build leaves a cleared
            // cache empty.
            return cachedPart = new Part3DMesh(annotation3D, Name, mesh, inheritedTransform, parentalFlags, shaders);
        }
        #endregion
    }
}
