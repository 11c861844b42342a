using System;
using System.Collections.Generic;
using Mirilix;
using Mirilix.Core.NORTEVEX.U3D.Blocks.Compression;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /**
     * This block contains information about two-dimensional textures
     * that one or more of the shading modifiers can apply for texture mapping.
     */
    public partial class U3DBlockTextureResource : U3DBlock
    {
         /**
         * U3D file format.
         */
        private U3DImateFormat m_ImageFormat;
        /**
         * Number of alternative compression formats .
         */
        private uint m_uiAlternativeTextureCount;
        /**
         * List of the alternative element.
         */
        private List<U3DImageCompressionFormat> m_alImageCompressionFormats;
        /**
         * ContinuationTexture for U3DBlockTextureResource.
         * (Only one level texture is currently supported.
         */
        private U3DBlockTextureContinuation m_u3dTextureContinuation;
        private bool m_bHasTrasparency;
        public bool HasTransparency { get { return m_bHasTrasparency; } set { m_bHasTrasparency = value; } }

        public U3DBlockTextureContinuation TextureContinuation { get { return m_u3dTextureContinuation; } }

        /**
         * The method returns a new texture resource block which is an empty texture
         * that can be used when no name is specified for a material shader.
         * @return a texture resource block.
         */
        public static U3DBlockTextureResource GetDefault(U3DFile pU3DFile)
        {
            return new U3DBlockTextureResource(pU3DFile, BLOCK_Texture_Resource1, null);
        }

        /**
         * Contructor for the U3DBlockTextureResource.
         *
         * @param pU3DFile
         *            U3D file.
         * @param pType
         *            Type of this block.
         * @param pU3DData
         *            Data read from the U3D file.
         */
        public  U3DBlockTextureResource(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader):base( pU3DFile,  pType,  pU3DReader)
        {
            // A reader-built block starts without transparency; the flag is only ever changed
            // through the property.
            m_bHasTrasparency = false;
            // With no reader the block is built in memory, so every field WriteData touches is
            // filled here: one alternative format to match the count of one.
            if (pU3DReader == null)
            {
                Name = string.Empty;
                m_ImageFormat = new U3DImateFormat();
                m_uiAlternativeTextureCount = 1;
                m_alImageCompressionFormats = new List<U3DImageCompressionFormat>();
                m_alImageCompressionFormats.Add(new U3DImageCompressionFormat());

            }
        }

        public void SetName(string pName)
        {
            Name = pName;
        }

        protected override void WriteData()
        {
            WriteString(Name);
            m_ImageFormat.Write(this);
            WriteU32(m_uiAlternativeTextureCount);
            // The loop runs to the stored count, not the list length, so the count and the list
            // must be kept the same size before writing.
            for (int i = 0; i < m_uiAlternativeTextureCount; ++i)
            {
                m_alImageCompressionFormats[i].Write(this);
            }
        }

        /// <summary>
        /// Fields are read in the same order WriteData writes them: name, image format, count, then
        /// one compression format per count.
        /// </summary>
        protected override void ParseData()
        {
            Name = ReadString();
            m_ImageFormat = new U3DImateFormat(this);
            m_uiAlternativeTextureCount = ReadU32();
            m_alImageCompressionFormats = new List<U3DImageCompressionFormat>();
            for (int i = 0; i < m_uiAlternativeTextureCount; ++i)
            {
                m_alImageCompressionFormats.Add(new U3DImageCompressionFormat(this));
            }
        }

        /// <summary>
        /// Only the first continuation is kept; a second call is logged and ignored, leaving the
        /// first in place.
        /// </summary>
        public void SetContinuation(U3DBlockTextureContinuation pU3DBlockTextureContinuation)
        {
            if (m_u3dTextureContinuation != null)
            {
                Logging.DoMessageDebug("U3DBlockTextureContinuation already set!");
            }
            else
            {
                m_u3dTextureContinuation = pU3DBlockTextureContinuation;
            }
        }

        public override string ToString()
        {
            return "Block TextureResource";
        }
    }
}
