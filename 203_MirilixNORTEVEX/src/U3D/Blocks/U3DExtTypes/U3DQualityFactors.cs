namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    public class U3DQualityFactors
    {
        public uint PositionQualityFactor { get; set; }   // 32bit integer quality factor that controls the quantization and inverse quantization of the vertex positions used in the model
        public uint NormalQualityFactor { get; set; }     // 32bit integer quality factor that controls the quantization and inverse quantization of the normalized normals used in the model.
        public uint TextureCoordQualityFactor { get; set; } // 32bit integer quality factor that controls the quantization and inverse quantization of the texture coordinates used in the model.

        public U3DQualityFactors(U3DBlock pU3DBlock)
        {
            PositionQualityFactor = pU3DBlock.ReadU32();
            NormalQualityFactor = pU3DBlock.ReadU32();
            TextureCoordQualityFactor = pU3DBlock.ReadU32();
        }

        public int GetSize()
        {
            return 12; //This is a constant size
        }

        public U3DQualityFactors()
        {
            PositionQualityFactor = 0;
            NormalQualityFactor = 0;
            TextureCoordQualityFactor = 0;
        }

        public void Writer(IU3DWriter writer)
        {
            writer.WriteU32(PositionQualityFactor);
            writer.WriteU32(NormalQualityFactor);
            writer.WriteU32(TextureCoordQualityFactor);
        }
    }
}
