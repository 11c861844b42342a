using Mirilix.U3D;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Contains the quantization information for Model Resource Blocks & definition for inverse quantization.<p/>
    /// Can be found in the ModelResourceData structure <p/>
    /// 
    /// This structure contains all needed information for un-quantizing a model, such as how the data was compressed.<p/>
    /// This will be passed around to other U3D Blocks that need this information 
    /// </summary>
    public class U3DQualityFactors
    {
        private uint m_oPositionQualityFactor;
        private uint m_oNormalQualityFactor;
        private uint m_oTextureCoordQualityFactor;

        public uint PositionQualityFactor
        {
            get { return m_oPositionQualityFactor; }
            set { m_oPositionQualityFactor = value; }
        }

        public uint NormalQualityFactor
        {
            get { return m_oNormalQualityFactor; }
            set { m_oNormalQualityFactor = value; }
        }

        public uint TextureCoordQualityFactor
        {
            get { return m_oTextureCoordQualityFactor; }
            set { m_oTextureCoordQualityFactor = value; }
        }

        public U3DQualityFactors( U3DBlock pU3DBlock )
        {
            this.PositionQualityFactor = pU3DBlock.ReadU32();
            this.NormalQualityFactor = pU3DBlock.ReadU32();
            this.TextureCoordQualityFactor = pU3DBlock.ReadU32();
        }

        public int GetSize()
        {
            return 12; // For 3 32 bit int's
        }

        public U3DQualityFactors()
        {
            m_oPositionQualityFactor = 0;
            m_oNormalQualityFactor = 0;
            m_oTextureCoordQualityFactor = 0;
        }

        public void Writer( IU3DWriter writer )
        {
            writer.WriteU32( this.PositionQualityFactor );
            writer.WriteU32( this.NormalQualityFactor );
            writer.WriteU32( this.TextureCoordQualityFactor );
        }


    }
}
