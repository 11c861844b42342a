/*
 * Stores the per-corner indices of a base mesh face: position, normal, diffuse color, specular
 * color, and one texture coordinate per texture layer. It reads and writes them as compressed
 * values through a CLOD mesh continuation block. The continuation's mesh description decides which
 * indices are present, and an index whose count is zero is skipped on both read and write. Reading
 * and writing must see the same description and texture layer count, or the compressed stream goes
 * out of step.
 */
namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DBaseCornerInfo
    {
        private uint m_iPositionIndex;
        public uint PositionIndex
        {
            get { return m_iPositionIndex; }
            set { m_iPositionIndex = value; }
        }
        private uint m_iNormalIndex;
        public uint NormalIndex
        {
            get { return m_iNormalIndex; }
            set { m_iNormalIndex = value; }
        }
        private uint m_iDiffuseColorIndex;
        public uint DiffuseColorIndex
        {
            get { return m_iDiffuseColorIndex; }
            set { m_iDiffuseColorIndex = value; }
        }
        private uint m_iSpecularColorIndex;
        public uint SpecularColorIndex
        {
            get { return m_iSpecularColorIndex; }
            set { m_iSpecularColorIndex = value; }
        }
        private uint[] m_arrTextureCoordIndex; 
        public uint[] TextureCoordIndex
        {
            get { return m_arrTextureCoordIndex; }
            set { m_arrTextureCoordIndex = value; }
        }

        /// <summary>
        /// Builds a corner with every index 0 and no texture coordinates, as used when a face is
        /// built from new position info.
        /// </summary>
        public U3DBaseCornerInfo()
        {
            PositionIndex = 0;
            NormalIndex = 0;
            DiffuseColorIndex = 0;
            SpecularColorIndex = 0;
            TextureCoordIndex = new uint[]{};
        }

        public U3DBaseCornerInfo(U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation)
        {
            U3DBaseMeshDescription meshDescription = pU3DBlockCLODBaseMeshContinuation.MeshDescription;
            // Each index is read with the matching count from the mesh description passed to the
            // compressed reader.
            PositionIndex = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(meshDescription.PositionCount);
            // A zero count means the attribute is absent, so nothing is read and the index stays
            // 0.
            if (meshDescription.NormalCount > 0)
            {
                NormalIndex = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(meshDescription.NormalCount);
            }
            if (meshDescription.DiffuseColorCount > 0)
            {
                DiffuseColorIndex = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(meshDescription.DiffuseColorCount);
            }
            if (meshDescription.SpecularColorCount > 0)
            {
                SpecularColorIndex = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(meshDescription.SpecularColorCount);
            }
            U3DBlockCLODMesh clodMeshBlock = pU3DBlockCLODBaseMeshContinuation.CLODMesh;
            // When the continuation has no CLOD mesh, no texture indices are read and
            // TextureCoordIndex stays null.
            if (clodMeshBlock != null)
            {
                uint numTexLayers = clodMeshBlock.TextureLayerCount;
                TextureCoordIndex = new uint[numTexLayers];
                for (int i = 0; i < numTexLayers; i++)
                {
                    TextureCoordIndex[i] = pU3DBlockCLODBaseMeshContinuation.ReadCompressedStaticU32(meshDescription.TextureCoordCount);
                }
            }
        }

        /// <summary>
        /// Writes in the same order, and under the same conditions, as the reading constructor.
        /// TextureCoordIndex must hold at least TextureLayerCount entries; a default-built corner
        /// has an empty array and throws once the mesh has any texture layer.
        /// </summary>
        public void Write(U3DBlockCLODMeshContinuation pU3DBlockCLODBaseMeshContinuation)
        {
            U3DBaseMeshDescription meshDescription = pU3DBlockCLODBaseMeshContinuation.MeshDescription;
            pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(meshDescription.PositionCount, PositionIndex);
            if (meshDescription.NormalCount > 0)
            {
                pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(meshDescription.NormalCount, NormalIndex);
            }
            if (meshDescription.DiffuseColorCount > 0)
            {
                pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(meshDescription.DiffuseColorCount, DiffuseColorIndex);
            }
            if (meshDescription.SpecularColorCount > 0)
            {
                pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(meshDescription.SpecularColorCount, SpecularColorIndex);
            }
            U3DBlockCLODMesh clodMeshBlock = pU3DBlockCLODBaseMeshContinuation.CLODMesh;
            if (clodMeshBlock != null)
            {
                uint numTexLayers = clodMeshBlock.TextureLayerCount;
                for (int i = 0; i < numTexLayers; i++)
                {
                    pU3DBlockCLODBaseMeshContinuation.WriteCompressedStaticU32(meshDescription.TextureCoordCount, TextureCoordIndex[i]);
                }
            }
        }
    }
}
