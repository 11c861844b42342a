/*
 * Holds a texture resource block: its name, an image format and one compression-format entry per
 * picture, read and written in that order. The pixel data comes from a separate continuation block
 * that registers itself through SetContinuationBlock. GetTexture decodes those bytes once into a
 * Direct3D texture and caches it along with an alpha flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Framework;
using Mirilix.U3D.Blocks.U3DExtTypes;
using DradeZa.Util;

using SlimDX; 
using SlimDX.Direct3D9;

namespace Mirilix.U3D.Blocks
{
    public class U3DBlockTextureResource : U3DBlock
    {
        private U3DImateFormat m_structImageFormat;

        private uint m_iPictureCount;

        private List<U3DImageCompressionFormat> m_lstImageCompressionFormats;

        private U3DBlockTextureContinuation m_oTextContinuation;
        /// <summary>
        /// Cached texture built by GetTexture; ParseData resets it to null.
        /// </summary>
        private Texture m_oTexture = null;

        private Boolean m_bHasAlpha = false;

        internal static U3DBlockTextureResource AddBlock_TextureResource1(U3DFile pU3DFile)
        {
            U3DBlockTextureResource resource = new U3DBlockTextureResource(pU3DFile,
                BLOCK_Texture_Resource1, null);
            return resource;
        }

        public U3DBlockTextureResource(
            U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            m_bHasAlpha = false;
            m_oTexture = null;
            // A null reader means the block is being built for writing, so the fields WriteData
            // needs get defaults: an empty name and a single picture.
            if (pU3DReader == null)
            {
                Name = String.Empty;
                m_structImageFormat = new U3DImateFormat();
                m_iPictureCount = 1;
                m_lstImageCompressionFormats = new List<U3DImageCompressionFormat>();
                m_lstImageCompressionFormats.Add(new U3DImageCompressionFormat());
            }
        }

        protected override void WriteData()
        {
            WriteString(Name);
            m_structImageFormat.Write(this);
            WriteU32(m_iPictureCount);
            // The list must hold at least m_iPictureCount entries, because this loop indexes it by
            // that count.
            for (int i = 0; i < m_iPictureCount; i++)
            {
                m_lstImageCompressionFormats[i].Write(this);
            }
        }

        protected override void ParseData()
        {
            Name = ReadString();
            m_structImageFormat = new U3DImateFormat(this);
            m_iPictureCount = ReadU32();

            m_lstImageCompressionFormats = new List<U3DImageCompressionFormat>();
            for (int i = 0; i < m_iPictureCount; i++)
            {
                m_lstImageCompressionFormats.Add(new U3DImageCompressionFormat(this));
            }

            m_oTexture = null;
        }

        internal void SetContinuationBlock(U3DBlockTextureContinuation pU3DBlockLitTextureShaderContinuation)
        {
            // Only the first continuation is kept; a later one is ignored after a debug message.
            if (m_oTextContinuation != null)
            {
                Redline.DoMessageDebug("U3DBlockTextureContinuation already set!");
                return;
            }

            m_oTextContinuation = pU3DBlockLitTextureShaderContinuation;
        }

        /// <summary>
        /// Returns the cached texture if one exists, so later calls reuse it whatever device is
        /// passed. Otherwise it decodes the continuation's image bytes with GDI+, flips them,
        /// re-encodes them as BMP and builds the texture from that memory. Returns null when no
        /// continuation is attached or when any step throws.
        /// </summary>
        internal Texture GetTexture(SlimDX.Direct3D9.Device pDevice, out bool pHasAlpha)
        {
            // On the cached path the caller gets the alpha flag found when the texture was first
            // built.
            pHasAlpha = m_bHasAlpha;
            try
            {
                if(m_oTexture != null)
                {
                    return m_oTexture;
                }

                if (m_oTextContinuation != null)
                {                    
                    using (MemoryStream mstream = new MemoryStream(m_oTextContinuation.ImageData))
                    using (Bitmap bmp = new Bitmap(mstream))
                    using (MemoryStream mstream2 = new MemoryStream())
                    {
                    // Rotating by 180 degrees and then flipping horizontally has the net effect of
                    // a vertical flip.
                    bmp.RotateFlip(RotateFlipType.Rotate180FlipX);

                    bmp.Save(mstream2, ImageFormat.Bmp);
                    // Only a decoded 32-bit ARGB bitmap counts as having alpha.
                    if (bmp.PixelFormat == PixelFormat.Format32bppArgb)
                    {
                        pHasAlpha = m_bHasAlpha = true;
                    }
                    bmp.Dispose();

                    byte[] tpByte = mstream2.GetBuffer();
                    m_oTexture = Texture.FromMemory(pDevice, tpByte);
                    mstream2.Dispose();

                    return m_oTexture;
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return null;
            }

            return null;
        }

        public override string ToString()
        {
            return "Block TextureResource";
        }
    }
}
