/*
 * Decodes image bytes with WIC into 32-bit pixels and builds a Direct3D 11 texture with a full mip
 * chain computed on the CPU. On feature level 9 the image is also scaled up to power-of-two sides
 * and kept in BGRA order; otherwise it is kept as RGBA. Mip levels are made by an alpha-weighted
 * 2x2 average in GenerateMips, which reads m_iWidth and m_iHeight, so those must be set first.
 * ToImage reads level 0 back through a staging texture into a GDI bitmap. Clone reads level 0 the
 * same way, rebuilds the mips and creates the copy on another renderer's device. Both hold the
 * renderer's SyncRoot while they use the device context.
 */
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.Util;

using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.IO;
using SharpDX.WIC;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Buffer = SharpDX.Direct3D11.Buffer;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    public class SharpDXTexture : A3DTexture
    {
        /// <summary>
        /// The mip loops stop once neither side exceeds twice this value, so the smallest level has
        /// both sides at most 2 and 1x1 is never reached. For example, 8x8 gives three levels: 8x8,
        /// 4x4 and 2x2.
        /// </summary>
        private static int                  MIN_MIPS_DIM = 1;
        /// <summary>
        /// Shared by all instances and created on the first construction.
        /// </summary>
        private static SharpDX.WIC.ImagingFactory m_ImageFactory;
        private ASharpDXRenderer            m_oRenderer;

        private Texture2D                   m_oTexture;
        /// <summary>
        /// Set only when a device existed at construction, and set to null by Dispose.
        /// </summary>
        public ShaderResourceView           ShaderResourceView { get; private set; }

        /// <summary>
        /// Size of level 0 after any power-of-two scaling; GenerateMips starts its chain from
        /// these.
        /// </summary>
        private int                         m_iWidth;
        private int                         m_iHeight;
        private int                         m_iNumMips;

        /// <summary>
        /// Sets every bit below the highest set bit of value-1, then adds one. For 100: 99 smears
        /// to 127, giving 128. For an exact power such as 64: 63 stays 63, giving 64. An input of 0
        /// gives -1, which stays -1, so the result is 0.
        /// </summary>
        public  static int                  RoundToNextHighestPowerOfTwo(int pValue)
        {
            pValue --;
            pValue = pValue | (pValue >> 1);
            pValue = pValue | (pValue >> 2);
            pValue = pValue | (pValue >> 4);
            pValue = pValue | (pValue >> 8);
            pValue = pValue | (pValue >> 16);
            ++pValue;
            return pValue;
        }

        public SharpDXTexture(ASharpDXRenderer pRenderer, Byte[] pBytes)
        {
            m_oRenderer = pRenderer;

            if (m_ImageFactory == null)
            {
                m_ImageFactory = new ImagingFactory();
            }

            // Only frame 0 of the decoded image is used.
            BitmapDecoder oDecoder = new BitmapDecoder(m_ImageFactory, new MemoryStream(pBytes), ((DecodeOptions)(0)));
            FormatConverter pConverter = new FormatConverter(m_ImageFactory);
            // The converter's byte order matches the texture format chosen below: RGBA pairs with
            // R8G8B8A8 and BGRA pairs with B8G8R8A8.
            pConverter.Initialize(oDecoder.GetFrame(0), pRenderer.IsFeatureLevel9 ? global::SharpDX.WIC.PixelFormat.Format32bppBGRA : global::SharpDX.WIC.PixelFormat.Format32bppRGBA);

            BitmapSource pSource = pConverter;
            BitmapScaler pScaler = null;

            // On level 9 each side is rounded up independently and resampled linearly, so 300x200
            // becomes 512x256.
            if (pRenderer.IsFeatureLevel9)
            {
                pScaler                 = new BitmapScaler(m_ImageFactory);
                Int32 iWidth            = RoundToNextHighestPowerOfTwo(pSource.Size.Width);
                Int32 iHeight           = RoundToNextHighestPowerOfTwo(pSource.Size.Height);
                pScaler.Initialize(pSource, iWidth, iHeight, BitmapInterpolationMode.Linear);
                pSource = pScaler;
            }

            m_iWidth                    = pSource.Size.Width;
            m_iHeight                   = pSource.Size.Height;
            // This count must equal the number of levels GenerateMips produces, because it sizes
            // both the stream array and the array of mip rectangles.
            m_iNumMips                  = GetNumMipLevels(m_iWidth, m_iHeight);

            Texture2DDescription texDesc= default(Texture2DDescription);
            texDesc.Width               = pSource.Size.Width;
            texDesc.Height              = pSource.Size.Height;
            texDesc.ArraySize           = 1;
            texDesc.BindFlags           = BindFlags.ShaderResource;
            // An immutable texture takes all of its data at creation, which is why the whole mip
            // chain is built in memory before the Texture2D call.
            texDesc.Usage               = ResourceUsage.Immutable;
            texDesc.CpuAccessFlags      = 0;
            texDesc.Format              = SharpDX.DXGI.Format.R8G8B8A8_UNorm;

            // The level-9 path declares the texture as BGRA and the converter gives the pixels in
            // BGRA order; ToImage leaves bytes unswapped on this path.
            if (pRenderer.IsFeatureLevel9)
            {
                texDesc.Format          = SharpDX.DXGI.Format.B8G8R8A8_UNorm;
            }

            texDesc.MipLevels           = m_iNumMips;
            texDesc.OptionFlags         = ResourceOptionFlags.None;
            texDesc.SampleDescription.Count     = 1;
            texDesc.SampleDescription.Quality   = 0;

            // Holds the memory behind every level; GenerateMips fills slots 1 and up, and all of
            // them stay alive until the texture has been created.
            DataStream[] mipstreams = new DataStream[m_iNumMips];
            mipstreams[0] = new DataStream(pSource.Size.Height * pSource.Size.Width * 4, true, true);

            // Level 0 is tightly packed, with a stride of width*4 bytes.
            pSource.CopyPixels(pSource.Size.Width * 4, mipstreams[0]);
            DataRectangle dr = new DataRectangle(mipstreams[0].DataPointer, pSource.Size.Width * 4);

            // Without a device, no texture or view is created and the object is marked disposed,
            // so Dispose does nothing later.
            if (pRenderer.Device != null)
            {
                m_oTexture                  = new Texture2D(pRenderer.Device, texDesc, GenerateMips(dr, m_iNumMips, mipstreams));
                ShaderResourceView          = new ShaderResourceView(pRenderer.Device, m_oTexture);
                _disposed                   = false;
            }
            else
            {
                _disposed                   = true;
            }

            // Direct3D copies initial data during resource creation, so the CPU-side streams can
            // be released here.
            foreach(DataStream iStream in mipstreams)
                iStream?.Dispose();

            oDecoder.Dispose();
            pConverter.Dispose();
            pScaler?.Dispose();
        }

        /// <summary>
        /// Worked example for 300x200: 150x100, 75x50, 37x25, 18x12, 9x6, 4x3, then 2x1, which
        /// stops the loop. That gives 8 levels. A side never drops below 1.
        /// </summary>
        private Int32   GetNumMipLevels(Int32 width, Int32 height)
        {
            Int32 iNumMips              = 1;
            while (width > MIN_MIPS_DIM * 2 || height > MIN_MIPS_DIM * 2)
            {
                width = Math.Max(width / 2, 1);
                height = Math.Max(height / 2, 1);

                ++iNumMips;
            }

            return iNumMips;
        }

        /// <summary>
        /// Each level is built from the previous one by averaging 2x2 blocks, weighting the colour
        /// bytes by alpha. Bytes 0 to 2 are written back in their own positions, so the result is
        /// correct for both RGBA and BGRA data. Rows of the previous level are read using its
        /// Pitch, which may be larger than width*4. pNumMips must match GetNumMipLevels(m_iWidth,
        /// m_iHeight), because streams and mipMaps are indexed up to that count.
        /// </summary>
        unsafe private DataRectangle[] GenerateMips(DataRectangle pBaseData, Int32 pNumMips, DataStream[] streams)
        {
            DataRectangle[] mipMaps     = new DataRectangle[pNumMips];
            mipMaps[0] = pBaseData;

            Int32 uWidth                = m_iWidth;
            Int32 uHeight               = m_iHeight;
            Int32 uMipLevel             = 1;
            Int32 uPrevWidth            = m_iWidth;
            Int32 uPrevHeight           = m_iHeight;

            // Uses the same halving rule and stop condition as GetNumMipLevels, so the two counts
            // agree.
            while (uWidth > MIN_MIPS_DIM * 2 || uHeight > MIN_MIPS_DIM * 2)
            {
                uWidth                  = Math.Max(uWidth / 2, 1);
                uHeight                 = Math.Max(uHeight / 2, 1);

                DataStream pMipStream   = new DataStream(uWidth * uHeight * 4, true, true);
                streams[uMipLevel]      = pMipStream;

                byte* pNextMipData      = (byte*)pMipStream.DataPointer.ToPointer();
                DataRectangle pPrevMip  = mipMaps[uMipLevel - 1];
                byte* pData             = (byte*)pPrevMip.DataPointer.ToPointer();

                for (int iRow = 0; iRow < uHeight; ++iRow)
                {
                    // Source rows are 2*iRow and 2*iRow+1. When the second row does not exist, as
                    // with a previous height of 1, the first row is used twice.
                    byte* pPixel0       = pData + pPrevMip.Pitch * (2 * iRow);
                    byte* pPixel1       = pPixel0;

                    if ((iRow * 2 + 1) < uPrevHeight && uPrevHeight > 1)
                    {
                        pPixel1         = pData + pPrevMip.Pitch * (2 * iRow + 1);
                    }

                    byte* pCurrent      = pNextMipData + uWidth * 4 * iRow;
                    for (int iCol = 0; iCol < uWidth; ++iCol)
                    {
                        //Filter
                        if ((iCol * 2 + 1) < uPrevWidth && uPrevWidth > 1)
                        {
                            int a0 = pPixel0[3];
                            int a1 = pPixel0[3 + 4];
                            int a2 = pPixel1[3];
                            int a3 = pPixel1[3 + 4];

                            int b0 = pPixel0[0];
                            int b1 = pPixel0[0 + 4];
                            int b2 = pPixel1[0];
                            int b3 = pPixel1[0 + 4];

                            int c0 = pPixel0[1];
                            int c1 = pPixel0[1 + 4];
                            int c2 = pPixel1[1];
                            int c3 = pPixel1[1 + 4];

                            int d0 = pPixel0[2];
                            int d1 = pPixel0[2 + 4];
                            int d2 = pPixel1[2];
                            int d3 = pPixel1[2 + 4];

                            // Alpha weighting keeps transparent pixels from bleeding their colour
                            // into the result. For alphas 255, 255, 0, 0 with channel values 100,
                            // 100, 0, 0, the colour is 100*510/510 = 100. If the total alpha is 0,
                            // the output pixel is all zeros.
                            float weights = a0 + a1 + a2 + a3;
                            int r = 0, g = 0, b = 0, a = 0;

                            if (weights > 0.0f)
                            {
                                r = (int)( (b0 * a0 + b1 * a1 + b2 * a2 + b3 * a3) / weights);
                                g = (int)( (c0 * a0 + c1 * a1 + c2 * a2 + c3 * a3) / weights);
                                b = (int)( (d0 * a0 + d1 * a1 + d2 * a2 + d3 * a3) / weights);

                                a = (a0 + a1 + a2 + a3) / 4;

                                int t = 0;
                                int n = 0;
                                // Continuing the example: two alphas are above 250, so n=2 and the
                                // alpha becomes 510/2 = 255 instead of the plain average of 127.
                                if (a0 > 250) { t += a0; n++; }
                                if (a1 > 250) { t += a1; n++; }
                                if (a2 > 250) { t += a2; n++; }
                                if (a3 > 250) { t += a3; n++; }

                                // For dds, generally there are two mip slots, but only one of them has alpha
                                // this can happen when some antialiased pixels were lost during compression
                                // we can restore those antialiased pixels
                                if (n > 1)
                                {
                                    a = t / n;
                                }
                            }

                            *(pCurrent++) = (byte)r;
                            *(pCurrent++) = (byte)g;
                            *(pCurrent++) = (byte)b;
                            *(pCurrent++) = (byte)a;
                        }
                        else
                        {
                            int a0 = pPixel0[3];
                            int a2 = pPixel1[3];

                            int b0 = pPixel0[0];
                            int b2 = pPixel1[0];

                            int c0 = pPixel0[1];
                            int c2 = pPixel1[1];

                            int d0 = pPixel0[2];
                            int d2 = pPixel1[2];

                            // Vertical-only path. Unlike the four-sample path, a single
                            // near-opaque sample (n>0) is enough to replace the averaged alpha.
                            float weights   = a0 + a2;
                            int r           = 0, g = 0, b = 0, a = 0;

                            if (weights > 0.0f)
                            {
                                r           = (int)( (b0 * a0 + b2 * a2) / weights);
                                g           = (int)( (c0 * a0 + c2 * a2) / weights);
                                b           = (int)( (d0 * a0 + d2 * a2) / weights);
                                a           = (pPixel0[3] + pPixel1[3]) / 2;
                                // Solves the same problem with above when data is transparent
                                int n       = 0;
                                int t       = 0;
                                if (a0 > 250) { n += 1; t += a0; }
                                if (a2 > 250) { n += 1; t += a2; }
                                if (n > 0)
                                {
                                    a = t / n;
                                }
                            }

                            *(pCurrent++) = (byte)r;
                            *(pCurrent++) = (byte)g;
                            *(pCurrent++) = (byte)b;
                            *(pCurrent++) = (byte)a;
                        }

                        // Moves past two source pixels, 8 bytes, for each output pixel.
                        pPixel0         += 8;
                        pPixel1         += 8;
                    }
                }

                // The new level is tightly packed, and its pitch drives how the next iteration
                // reads rows.
                DataRectangle pMipRectangle = new DataRectangle(pMipStream.DataPointer, uWidth * 4);

                mipMaps[uMipLevel++]    = pMipRectangle;

                // The next level checks for pair availability against these sizes.
                uPrevWidth              = uWidth;
                uPrevHeight             = uHeight;
            }

            return mipMaps;
        }

        /// <summary>
        /// Used by Clone to wrap a texture that already exists on pRenderer's device; the view is
        /// created on that device.
        /// </summary>
        private SharpDXTexture(ASharpDXRenderer pRenderer, Texture2D pTexture, Int32 pWidth, Int32 pHeight, Int32 pNumMips)
        {
            m_oRenderer                 
                                        = pRenderer;
            m_oTexture                  
                                        = pTexture;
            ShaderResourceView          
                                        = new ShaderResourceView(pRenderer.Device, m_oTexture);
            m_iWidth                    
                                        = pWidth;
            m_iHeight                   
                                        = pHeight;
            m_iNumMips                  
                                        = pNumMips;
            _disposed                   
                                        = false;
        }

        /// <summary>
        /// If the device or context is missing, returns a blank bitmap of the texture's size.
        /// </summary>
        public override INativeBitmap ToImage()
        {
            Texture2DDescription desc   = new Texture2DDescription()
            {
                Width                   = m_iWidth,
                Height                  = m_iHeight,
                ArraySize               = 1,
                BindFlags               = BindFlags.None,
                Usage                   = ResourceUsage.Staging,
                CpuAccessFlags          = CpuAccessFlags.Read,
                Format                  = Format.R8G8B8A8_UNorm,
                MipLevels               = 1,
                OptionFlags             = ResourceOptionFlags.None,
                SampleDescription       = new SampleDescription(1, 0)
            };

            // The staging format must match the source texture's format for the subresource copy.
            if (m_oRenderer.IsFeatureLevel9)
            {
                desc.Format             = Format.B8G8R8A8_UNorm;
            }

            System.Drawing.Bitmap pBMP  = new System.Drawing.Bitmap(m_iWidth, m_iHeight);

            lock (m_oRenderer.SyncRoot)
            {
                if (m_oRenderer.Device != null && m_oRenderer.Context != null)
                {
                    Texture2D pStagingTexture
                                        = new Texture2D(m_oRenderer.Device, desc);

                    // Copies only subresource 0, which is mip level 0.
                    m_oRenderer.Context.CopySubresourceRegion(m_oTexture, 0, null, pStagingTexture, 0);

                    global::SharpDX.DataStream pData;
                    DataBox oBox        = m_oRenderer.Context.MapSubresource(pStagingTexture, 0, MapMode.Read, SharpDX.Direct3D11.MapFlags.None, out pData);

                    // The mapped length covers at least height times the row pitch, so rows packed
                    // at width*4 bytes each always fit.
                    Byte[] pImageData   = new Byte[pData.Length];

                    // Each row starts at the mapped row pitch and is read width*4 bytes at a time.
                    for (Int32 iRow = 0; iRow < m_iHeight; ++iRow)
                    {
                        pData.Position  = (long)oBox.RowPitch * iRow;
                        pData.Read(pImageData, m_iWidth * 4 *iRow, m_iWidth * 4);

                        // RGBA textures have bytes 0 and 2 swapped into the BGRA memory order that
                        // GDI's Format32bppArgb uses.
                        if (!m_oRenderer.IsFeatureLevel9)
                        {
                            for (Int32 iBlock = 0; iBlock < m_iWidth; ++iBlock)
                            {
                                Byte bTmp   = pImageData[m_iWidth * 4 * iRow + 4 * iBlock];
                                pImageData[m_iWidth * 4 * iRow + 4 * iBlock]        = pImageData[m_iWidth * 4 * iRow + 4 * iBlock + 2];
                                pImageData[m_iWidth * 4 * iRow + 4 * iBlock + 2]    = bTmp;
                            }
                        }
                    }

                    unsafe
                    {
                        // A bitmap built on a raw pointer does not copy the pixels, so a copy is
                        // taken while the array is still pinned.
                        fixed (Byte* pData4B = pImageData)
                        {
                            using (System.Drawing.Bitmap pPinned = new System.Drawing.Bitmap(m_iWidth, m_iHeight,  m_iWidth * 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb, new IntPtr(pData4B)))
                            {
                                pBMP.Dispose();
                                pBMP    = new System.Drawing.Bitmap(pPinned);
                            }
                        }
                    }

                    // Unmapped only after the pixel bytes have been copied out.
                    m_oRenderer.Context.UnmapSubresource(pStagingTexture, 0);
                    pStagingTexture.Dispose();
                }
            }

            return new PDFBitmapGDI(pBMP);
        }

        /// <summary>
        /// The _disposed guard makes repeated calls, and calls on an instance created without a
        /// device, do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            Utilities.Dispose(ref m_oTexture);
            ShaderResourceView?.Dispose();
            ShaderResourceView          = null;

            _disposed                   = true;
        }

        public override A3DRenderer Renderer
        {
            get { return m_oRenderer; }
        }

        /// <summary>
        /// pRenderer must be an ASharpDXRenderer; otherwise pRendererDX is null when the new
        /// texture is created. The read-back runs on the source texture's own device, and the copy
        /// is created on the target device with the source description.
        /// </summary>
        public override A3DTexture Clone(A3DRenderer pRenderer)
        {
            ASharpDXRenderer pRendererDX = pRenderer as ASharpDXRenderer;

            lock (m_oRenderer.SyncRoot)
            { 
                // CopyResource copies every mip level, but only subresource 0 is mapped and used.
                Texture2DDescription pRefDesc = m_oTexture.Description;
                pRefDesc.BindFlags = BindFlags.None;
                pRefDesc.CpuAccessFlags = CpuAccessFlags.Read;
                pRefDesc.Usage = ResourceUsage.Staging;
                global::SharpDX.Direct3D11.Device pD3DDevice = m_oTexture.Device;
                Texture2D pTexture = new Texture2D(pD3DDevice, pRefDesc);
                pD3DDevice.ImmediateContext.CopyResource(m_oTexture, pTexture);

                global::SharpDX.DataStream[] oStreams = new global::SharpDX.DataStream[m_iNumMips];

                // Slot 0 receives the mapped stream, and GenerateMips fills the remaining slots.
                DataBox oBox = pD3DDevice.ImmediateContext.MapSubresource(pTexture, 0, MapMode.Read, SharpDX.Direct3D11.MapFlags.None, out oStreams[0]);

                // The mapped row pitch may exceed width*4, and GenerateMips respects it when
                // reading level 0.
                DataRectangle pData = new DataRectangle(oStreams[0].DataPointer, oBox.RowPitch); 

                // Created before unmapping because level 0's initial data points into the mapped
                // staging memory.
                Texture2D pNewTexture           = new Texture2D(pRendererDX.Device, m_oTexture.Description, GenerateMips(pData, m_iNumMips, oStreams));

                pD3DDevice.ImmediateContext.UnmapSubresource(pTexture,0);

                pTexture.Dispose();

                // Includes the mapped stream in slot 0 as well as the generated levels.
                foreach (DataStream pStream in oStreams)
                    pStream?.Dispose();

                return new SharpDXTexture(pRendererDX, pNewTexture, m_iWidth, m_iHeight, m_iNumMips);
            }

        }
    }
}
