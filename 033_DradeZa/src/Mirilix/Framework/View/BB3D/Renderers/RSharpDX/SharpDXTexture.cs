/*
 * Turns encoded image bytes into an immutable Direct3D 11 texture with a full mip chain and a
 * shader resource view, and can read the texture back into a GDI+ bitmap or copy it to another
 * renderer. The public constructor decodes the first frame through WIC into 32-bit pixels, scales
 * it to power-of-two sides on feature level 9, and hands the pixels to GenerateMips, which
 * box-filters every smaller level on the CPU. FreeMips must run after the texture is created,
 * because only the levels built by GenerateMips are separately allocated. ToImage and Clone go
 * through a staging copy under the renderer's sync root and work only from level 0.
 */
using System;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.WIC;
using Device = SharpDX.Direct3D11.Device;
using MapFlags = SharpDX.Direct3D11.MapFlags;
using Utilities = SharpDX.Utilities;

namespace Mirilix.Framework.View.BB3D.Renderers.RSharpDX
{
    public class SharpDXTexture : A3DTexture
    {
        /// <summary>
        /// Created on first use by the public constructor and then shared by every instance.
        /// </summary>
        private static ImagingFactory s_imgFactory;

        private SharpDXRenderer m_pRenderer;

        /// <summary>
        /// Size after any power-of-two scaling; ToImage and GenerateMips both rely on it matching
        /// level 0 of the texture.
        /// </summary>
        private int m_iWidth;

        private int m_iHeight;

        /// <summary>
        /// Full chain count from GenerateMipmapCount, also passed on by Clone so the copy has the
        /// same number of levels.
        /// </summary>
        private int m_iNumMipmaps;

        private Texture2D m_texTexture;

        /// <summary>
        /// Null after Dispose, and never set when the renderer had no device at construction.
        /// </summary>
        public ShaderResourceView ShaderResourceView { get; private set; }

        /// <summary>
        /// Smears the highest set bit of value - 1 into every lower bit and adds one: 100 becomes
        /// 99, then 127, then 128; an exact power such as 64 stays 64, and 1 stays 1. Results above
        /// 2^30 do not fit in an int.
        /// </summary>
        public static int RoundToNextHighestPowerOfTwo(int pValue)
        {
            pValue--;
            pValue |= (pValue >> 1);
            pValue |= (pValue >> 2);
            pValue |= (pValue >> 4);
            pValue |= (pValue >> 8);
            pValue |= (pValue >> 16);
            pValue++;
            return pValue;
        }

        /// <summary>
        /// Decodes only the first frame and converts it to 32-bit RGBA, or BGRA on feature level 9,
        /// so every row is Width * 4 bytes.
        /// </summary>
        public SharpDXTexture(SharpDXRenderer pRenderer, byte[] pBytes)
        {
            m_pRenderer = pRenderer;
            // The factory is a static shared by all textures, so it is built only once.
            if (s_imgFactory == null)
            {
                s_imgFactory = new ImagingFactory();
            }
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(pBytes);
            // CacheOnDemand lets the converter and scaler below pull pixels lazily, which is why
            // CopyPixels runs before any WIC object is disposed.
            BitmapDecoder bitmapDecoder = new BitmapDecoder(s_imgFactory, memoryStream, DecodeOptions.CacheOnDemand);
            
            FormatConverter converter = new FormatConverter(s_imgFactory);
            BitmapFrameDecode frame = bitmapDecoder.GetFrame(0);
            converter.Initialize(
                frame,
                pRenderer.IsFeatureLevel9 ? PixelFormat.Format32bppBGRA : PixelFormat.Format32bppRGBA);
            BitmapSource bitmapSource = converter;
            // Feature level 9 targets get power-of-two sides, e.g. 300x200 is scaled to 512x256
            // with linear filtering.
            if (pRenderer.IsFeatureLevel9)
            {
                BitmapScaler scaler = new BitmapScaler(s_imgFactory);
                int width = RoundToNextHighestPowerOfTwo(bitmapSource.Size.Width);
                int height = RoundToNextHighestPowerOfTwo(bitmapSource.Size.Height);
                scaler.Initialize(bitmapSource, width, height, BitmapInterpolationMode.Linear);
                bitmapSource = scaler;
            }
            m_iWidth = bitmapSource.Size.Width;
            m_iHeight = bitmapSource.Size.Height;
            // Width and height are read from the final source so the mip count matches the scaled
            // size.
            m_iNumMipmaps = GenerateMipmapCount(m_iWidth, m_iHeight);
            Texture2DDescription description = default(Texture2DDescription);
            description.Width = bitmapSource.Size.Width;
            description.Height = bitmapSource.Size.Height;
            description.ArraySize = 1;
            description.BindFlags = BindFlags.ShaderResource;
            description.Usage = ResourceUsage.Immutable;
            description.CpuAccessFlags = CpuAccessFlags.None;
            
            description.Format = Format.R8G8B8A8_UNorm;
            if (pRenderer.IsFeatureLevel9)
            {
                description.Format = Format.B8G8R8A8_UNorm;
            }
            description.MipLevels = m_iNumMipmaps;
            description.OptionFlags = ResourceOptionFlags.None;
            description.SampleDescription.Count = 1;
            description.SampleDescription.Quality = 0;
            // Rows are packed tightly at Width * 4 bytes, and the DataRectangle below points
            // straight into this stream, so it must outlive texture creation.
            DataStream dataStream = new DataStream(bitmapSource.Size.Height * bitmapSource.Size.Width * 4, canRead: true, canWrite: true);
            bitmapSource.CopyPixels(bitmapSource.Size.Width * 4, dataStream);
            DataRectangle dataRectangle = new DataRectangle(dataStream.DataPointer, bitmapSource.Size.Width * 4);
            // The scaler exists only on feature level 9; the converter is always disposed on its
            // own right after.
            if (bitmapSource != converter)
            {
                bitmapSource.Dispose();
            }
            converter.Dispose();
            frame.Dispose();
            bitmapDecoder.Dispose();
            memoryStream.Dispose();
            // Without a device the texture is left empty and marked disposed, so ToImage and Clone
            // have nothing to copy.
            if (pRenderer.Device == null)
            {
                dataStream.Dispose();
                m_bDisposed = true;
                return;
            }
            DataRectangle[] mips = GenerateMips(dataRectangle, m_iNumMipmaps);
            m_texTexture = new Texture2D(pRenderer.Device, description, mips);
            // Direct3D copies initial data when the immutable texture is created, so the generated
            // levels and the stream can be freed right after.
            FreeMips(mips);
            dataStream.Dispose();
            ShaderResourceView = new ShaderResourceView(pRenderer.Device, m_texTexture);
            m_bDisposed = false;
        }

        /// <summary>
        /// Releases the memory of every level built by GenerateMips. Level 0 belongs to the caller.
        /// </summary>
        private static void FreeMips(DataRectangle[] mips)
        {
            for (int i = 1; i < mips.Length; i++)
            {
                Utilities.FreeMemory(mips[i].DataPointer);
            }
        }

        /// <summary>
        /// Counts halvings until both sides reach 1, clamping each side at 1: 256x64 gives 256,
        /// 128, 64, 32, 16, 8, 4, 2, 1 across, so 9 levels.
        /// </summary>
        private int GenerateMipmapCount(int width, int height)
        {
            int result = 1;
            while (width > 1 || height > 1)
            {
                width = Math.Max(width / 2, 1);
                height = Math.Max(height / 2, 1);
                result++;
            }
            return result;
        }

        /// <summary>
        /// Builds each level from the one before it by averaging 2x2 blocks of 4-byte pixels, with
        /// level 0 being the caller's rectangle. Every level after 0 is allocated here with tight
        /// Width * 4 pitch and must be released through FreeMips. The loop stops under the same
        /// rule as GenerateMipmapCount, so pNumMips has to equal that count.
        /// </summary>
        private unsafe DataRectangle[] GenerateMips(DataRectangle dataRectangle, int pNumMips)
        {
            DataRectangle[] mips = new DataRectangle[pNumMips];
            mips[0] = dataRectangle;
            int width = m_iWidth;
            int height = m_iHeight;
            int level = 1;
            int prevWidth = m_iWidth;
            int prevHeight = m_iHeight;
            while (width > 1 || height > 1)
            {
                width = Math.Max(width / 2, 1);
                height = Math.Max(height / 2, 1);
                IntPtr mipData = Utilities.AllocateMemory(width * height * 4);
                byte* dest = (byte*)(void*)mipData;
                DataRectangle source = mips[level - 1];
                byte* src = (byte*)(void*)source.DataPointer;
                for (int y = 0; y < height; y++)
                {
                    // Source rows are stepped by source.Pitch rather than width, since level 0
                    // from Clone may have padded rows.
                    byte* srcRow0 = (byte*)(src + 1L * source.Pitch * 2 * y);
                    byte* srcRow1 = srcRow0;
                    // With floor halving this fails only when the previous level is a single row,
                    // e.g. 4x1 to 2x1, where that row is averaged with itself.
                    if (y * 2 + 1 < prevHeight)
                    {
                        srcRow1 = (byte*)(src + 1L * source.Pitch * (2 * y + 1));
                    }
                    byte* destRow = (byte*)(dest + 1L * width * 4 * y);
                    for (int x = 0; x < width; x++)
                    {
                        // Likewise this fails only when the previous level is one pixel wide, e.g.
                        // 1x4 to 1x2, where just the vertical pair is averaged.
                        if (x * 2 + 1 < prevWidth)
                        {
                            // The sum of four bytes is at most 1020 in int arithmetic, and the
                            // division truncates, so 255, 255, 255 and 254 give 254.
                            byte c0 = (byte)((*srcRow0 + srcRow0[4] + *srcRow1 + srcRow1[4]) / 4);
                            byte c1 = (byte)((srcRow0[1] + srcRow0[5] + srcRow1[1] + srcRow1[5]) / 4);
                            byte c2 = (byte)((srcRow0[2] + srcRow0[6] + srcRow1[2] + srcRow1[6]) / 4);
                            byte c3 = (byte)((srcRow0[3] + srcRow0[7] + srcRow1[3] + srcRow1[7]) / 4);
                            *destRow++ = c0;
                            *destRow++ = c1;
                            *destRow++ = c2;
                            *destRow++ = c3;
                        }
                        else
                        {
                            byte c0 = (byte)((*srcRow0 + *srcRow1) / 2);
                            byte c1 = (byte)((srcRow0[1] + srcRow1[1]) / 2);
                            byte c2 = (byte)((srcRow0[2] + srcRow1[2]) / 2);
                            byte c3 = (byte)((srcRow0[3] + srcRow1[3]) / 2);
                            *destRow++ = c0;
                            *destRow++ = c1;
                            *destRow++ = c2;
                            *destRow++ = c3;
                        }
                        // Each destination pixel consumes two source pixels, eight bytes, on both
                        // rows.
                        srcRow0 += 8;
                        srcRow1 += 8;
                    }
                }
                DataRectangle mip = new DataRectangle(mipData, width * 4);
                mips[level++] = mip;
                prevWidth = width;
                prevHeight = height;
            }
            return mips;
        }

        /// <summary>
        /// Wraps a texture that Clone has already built and takes ownership of it, creating the
        /// view on the given renderer's device.
        /// </summary>
        private SharpDXTexture(SharpDXRenderer pRenderer, Texture2D pTexture, int pWidth, int pHeight, int pNumMips)
        {
            m_pRenderer = pRenderer;
            m_texTexture = pTexture;
            ShaderResourceView = new ShaderResourceView(pRenderer.Device, m_texTexture);
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_iNumMipmaps = pNumMips;
            m_bDisposed = false;
        }

        /// <summary>
        /// Copies level 0 into a CPU-readable staging texture and writes it into a 32-bit ARGB
        /// bitmap. If the renderer has no device or context, the bitmap comes back at full size but
        /// unfilled.
        /// </summary>
        public override System.Drawing.Bitmap ToImage()
        {
            Texture2DDescription description = default(Texture2DDescription);
            description.Width = m_iWidth;
            description.Height = m_iHeight;
            description.ArraySize = 1;
            description.BindFlags = BindFlags.None;
            description.Usage = ResourceUsage.Staging;
            description.CpuAccessFlags = CpuAccessFlags.Read;

            description.Format = Format.R8G8B8A8_UNorm;
            if (m_pRenderer.IsFeatureLevel9)
            {
                description.Format = Format.B8G8R8A8_UNorm;
            }
            description.MipLevels = 1;
            description.OptionFlags = ResourceOptionFlags.None;
            description.SampleDescription.Count = 1;
            description.SampleDescription.Quality = 0;
            System.Drawing.Bitmap result = new System.Drawing.Bitmap(m_iWidth, m_iHeight);
            // The renderer's sync root guards use of its context for the copy, map and unmap.
            lock (m_pRenderer.GetSyncRoot())
            {
                if (m_pRenderer.Device != null && m_pRenderer.Context != null)
                {
                    Texture2D texture2D = new Texture2D(m_pRenderer.Device, description);
                    // Only subresource 0, the full-size level, is copied; the staging texture has
                    // a single level.
                    m_pRenderer.Context.CopySubresourceRegion(m_texTexture, 0, null, texture2D, 0, 0, 0, 0);
                    DataBox dataBox = m_pRenderer.Context.MapSubresource(texture2D, 0, MapMode.Read, MapFlags.None, out DataStream stream);
                    byte[] array = new byte[stream.Length];
                    for (int i = 0; i < m_iHeight; i++)
                    {
                        // The mapped RowPitch can exceed Width * 4, so each row is sought at its
                        // pitch and packed tightly into the array.
                        stream.Position = (long)dataBox.RowPitch * i;
                        stream.Read(array, m_iWidth * 4 * i, m_iWidth * 4);
                        // GDI+ 32bppArgb stores bytes as B, G, R, A, so RGBA rows swap bytes 0 and
                        // 2; feature level 9 textures are already BGRA.
                        if (!m_pRenderer.IsFeatureLevel9)
                        {
                            for (int j = 0; j < m_iWidth; j++)
                            {
                                byte b = array[m_iWidth * 4 * i + 4 * j];
                                array[m_iWidth * 4 * i + 4 * j] = array[m_iWidth * 4 * i + 4 * j + 2];
                                array[m_iWidth * 4 * i + 4 * j + 2] = b;
                            }
                        }
                    }
                    System.Drawing.Imaging.BitmapData bitmapData = result.LockBits(new System.Drawing.Rectangle(0, 0, m_iWidth, m_iHeight), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    for (int i = 0; i < m_iHeight; i++)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(array, m_iWidth * 4 * i, bitmapData.Scan0 + bitmapData.Stride * i, m_iWidth * 4);
                    }
                    result.UnlockBits(bitmapData);
                    // Unmapping comes after the bitmap is filled, because the stream read above
                    // belongs to the mapping.
                    m_pRenderer.Context.UnmapSubresource(texture2D, 0);
                    texture2D.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// References are nulled after release, so a second call does nothing more than set the
        /// flag.
        /// </summary>
        public override void Dispose()
        {
            if (m_texTexture != null)
            {
                m_texTexture.Dispose();
            }
            m_texTexture = null;
            if (ShaderResourceView != null)
            {
                ShaderResourceView.Dispose();
            }
            ShaderResourceView = null;
            m_bDisposed = true;
        }

        public override A3DRenderer Renderer
        {
            get
            {
                return m_pRenderer;
            }
        }

        /// <summary>
        /// Reads the texture back through a staging copy on the source device, rebuilds the smaller
        /// levels on the CPU from level 0, and creates a new immutable texture on the target
        /// renderer's device.
        /// </summary>
        internal override A3DTexture Clone(A3DRenderer pRenderer)
        {
            SharpDXRenderer sharpDXRenderer = pRenderer as SharpDXRenderer;

            lock (m_pRenderer.GetSyncRoot())
            {
                // The staging description keeps the source's size, format and level count but
                // drops bindings so the CPU can read it.
                Texture2DDescription description = m_texTexture.Description;
                description.BindFlags = BindFlags.None;
                description.CpuAccessFlags = CpuAccessFlags.Read;
                description.Usage = ResourceUsage.Staging;
                Texture2D texture2D = new Texture2D(m_texTexture.Device, description);
                m_texTexture.Device.ImmediateContext.CopyResource(m_texTexture, texture2D);
                // Only level 0 is mapped; the other levels copied into staging are not read, since
                // GenerateMips rebuilds them.
                DataBox dataBox = m_texTexture.Device.ImmediateContext.MapSubresource(texture2D, 0, MapMode.Read, MapFlags.None, out DataStream stream);
                DataRectangle dataRectangle = new DataRectangle(stream.DataPointer, dataBox.RowPitch);
                // Level 0 here points into the mapped staging memory with its RowPitch, so
                // FreeMips leaves it alone and the unmap must wait until the new texture has its
                // data.
                DataRectangle[] mips = GenerateMips(dataRectangle, m_iNumMipmaps);
                Texture2D texture2D2 = new Texture2D(sharpDXRenderer.Device, m_texTexture.Description, mips);
                FreeMips(mips);
                m_texTexture.Device.ImmediateContext.UnmapSubresource(texture2D, 0);
                texture2D.Dispose();
                return new SharpDXTexture(sharpDXRenderer, texture2D2, m_iWidth, m_iHeight, m_iNumMipmaps);
            }
        }
    }
}
