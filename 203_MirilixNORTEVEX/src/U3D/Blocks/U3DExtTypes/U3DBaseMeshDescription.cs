/*
 * Six base-mesh counts: faces, positions, normals, diffuse colours, specular colours and texture
 * coordinates. They are read as six consecutive U32 values in that order and written back through
 * an IU3DWriter in the same order. The corner reader and writer use the position, normal, colour
 * and texture counts as the arguments to their compressed index calls.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DBaseMeshDescription
    {
        // Read in the data using the correct context.
        public uint FaceCount { get; private set; }
        public uint PositionCount { get; private set; }
        public uint NormalCount { get; private set; }
        public uint DiffuseColorCount { get; private set; }
        public uint SpecularColorCount { get; private set; }
        public uint TextureCoordCount { get; private set; }

        public U3DBaseMeshDescription(U3DBlock pU3DBlock)
        {
            FaceCount = pU3DBlock.ReadU32();
            PositionCount = pU3DBlock.ReadU32();
            NormalCount = pU3DBlock.ReadU32();
            DiffuseColorCount = pU3DBlock.ReadU32();
            SpecularColorCount = pU3DBlock.ReadU32();
            TextureCoordCount = pU3DBlock.ReadU32();
        }

        /// <summary>
        /// Counts are taken as int and cast to uint without checks, so a negative value wraps; -1
        /// becomes 4294967295.
        /// </summary>
        public U3DBaseMeshDescription(int faceCount, int positionCount, int normalCount, int diffuseColorCount,
                                      int specularColorCount, int textureCoordCount)
        {
            SetValues(faceCount, positionCount, normalCount, diffuseColorCount, specularColorCount,
                      textureCoordCount);
        }

        /// <summary>
        /// Because every setter is private, this is the only way to change the counts after
        /// construction.
        /// </summary>
        public void SetValues(int faceCount, int positionCount, int normalCount, int diffuseColorCount,
                                      int specularColorCount, int textureCoordCount)
        {
            FaceCount = (uint)faceCount;
            PositionCount = (uint)positionCount;
            NormalCount = (uint)normalCount;
            DiffuseColorCount = (uint)diffuseColorCount;
            SpecularColorCount = (uint)specularColorCount;
            TextureCoordCount = (uint)textureCoordCount;
        }


        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(FaceCount + 1);
            writer.WriteU32(PositionCount);
            writer.WriteU32(NormalCount);
            writer.WriteU32(DiffuseColorCount);
            writer.WriteU32(SpecularColorCount);
            writer.WriteU32(TextureCoordCount);
        }
    }
}
