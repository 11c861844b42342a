/*
 * Parses a texture continuation block, which carries the raw image bytes for a texture resource
 * with the same name. During parsing it looks that resource up and attaches itself to it, so the
 * link forms only if the resource is already in the file. The image index and the bytes are read
 * whether or not the lookup succeeds.
 */
using Mirilix.Framework;
using DradeZa;

namespace Mirilix.U3D.Blocks
{
    public class U3DBlockTextureContinuation : U3DBlock
    {
        private uint m_iImageIndex;
        public uint ImageIndex
        {
            get { return m_iImageIndex; }
            private set { m_iImageIndex = value; }
        }

        private byte[] m_arrImageData;
        public byte[] ImageData
        {
            get { return m_arrImageData; }
            private set { m_arrImageData = value; }
        }
        
        private U3DBlockTextureResource m_oTextResource;
        public U3DBlockTextureResource TextResource
        {
            get { return m_oTextResource; }
            private set { m_oTextResource = value; }
        }


        public U3DBlockTextureContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        protected override void ParseData()
        {
            ushort length = 0;
            Name = ReadString(out length);
            U3DBlock textureBlock = 
                m_oU3DFile.GetResource(U3DResourceType.TextureRes, Name);
            // if a texture resource, set the texture resource's continuation
            if (textureBlock is U3DBlockTextureResource)
            {
                TextResource = textureBlock as U3DBlockTextureResource;
                TextResource.SetContinuationBlock(this);
            }
            else
            {
                Redline.DoMessageDebug("Not U3DBlockTextureResource");
            }
            ImageIndex = ReadU32();
            // The byte count is what remains after the name (its 2-byte length plus the length
            // ReadString returned) and the 4-byte image index. Example: a data size of 1000 with a
            // 4-character name leaves 1000-2-4-4 = 990 bytes.
            ImageData = ReadBytes(m_iDataSize - 2 - length - 4);
        }

        public override string ToString()
        {
            return "Block TextureContinuation";
        }
    }
}
