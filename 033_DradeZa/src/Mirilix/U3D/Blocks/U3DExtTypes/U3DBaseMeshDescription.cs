/*
 * Holds the six element counts of a base mesh: faces, positions, normals, diffuse colors, specular
 * colors and texture coordinates. The counts are either read from a block or set in code, and are
 * written back as six U32 values in that same order. Corner info reads these counts to decide
 * which indices are present and passes them to the compressed reader.
 */
namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DBaseMeshDescription
    {
        private uint m_iFaceCount;
        public uint FaceCount
        {
            get { return m_iFaceCount; }
            private set { m_iFaceCount = value; }
        }
        private uint m_iPositionCount;
        public uint PositionCount
        {
            get { return m_iPositionCount; }
            private set { m_iPositionCount = value; }
        }
        private uint m_iNormalCount;
        public uint NormalCount
        {
            get { return m_iNormalCount; }
            private set { m_iNormalCount = value; }
        }
        private uint m_iDiffuseColorCount;
        public uint DiffuseColorCount
        {
            get { return m_iDiffuseColorCount; }
            private set { m_iDiffuseColorCount = value;  }
        }
        private uint m_iSpecularColorCount;
        public uint SpecularColorCount
        {
            get { return m_iSpecularColorCount; }
            private set { m_iSpecularColorCount = value; }
        }
        private uint m_iTextureCoordCount;
        public uint TextureCoordCount
        {
            get { return m_iTextureCoordCount; }
            private set { m_iTextureCoordCount = value; }
        }

        /// <summary>
        /// Reads six U32 values in a fixed order, and Write must keep the same order.
        /// </summary>
        public U3DBaseMeshDescription(U3DBlock pU3DBlock)
        {
            FaceCount = pU3DBlock.ReadU32();
            PositionCount = pU3DBlock.ReadU32();
            NormalCount = pU3DBlock.ReadU32();
            DiffuseColorCount = pU3DBlock.ReadU32();
            SpecularColorCount = pU3DBlock.ReadU32();
            TextureCoordCount = pU3DBlock.ReadU32();
        }

        public U3DBaseMeshDescription(int faceCount, int positionCount, int normalCount,
            int diffuseColorCount, int specularColorCount, int textureCoordCount)
        {
            // Delegates to SetValues so both this constructor and later updates share one casting
            // rule.
            SetValues(faceCount, positionCount, normalCount, diffuseColorCount, specularColorCount, textureCoordCount);
        }

        /// <summary>
        /// Casts each int to uint, so a negative value wraps: -1 becomes 4294967295.
        /// </summary>
        public void SetValues(int faceCount, int positionCount, int normalCount, 
            int diffuseColorCount, int specularColorCount, int textureCoordCount)
        {
            FaceCount = (uint)faceCount;
            PositionCount = (uint)positionCount;
            NormalCount = (uint)normalCount;
            DiffuseColorCount = (uint)diffuseColorCount;
            SpecularColorCount = (uint)specularColorCount;
            TextureCoordCount = (uint)textureCoordCount;
        }

        /// <summary>
        /// Emits the counts in the order the reading constructor expects.
        /// </summary>
        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(FaceCount);
            writer.WriteU32(PositionCount);
            writer.WriteU32(NormalCount);
            writer.WriteU32(DiffuseColorCount);
            writer.WriteU32(SpecularColorCount);
            writer.WriteU32(TextureCoordCount);
        }
    }
}
