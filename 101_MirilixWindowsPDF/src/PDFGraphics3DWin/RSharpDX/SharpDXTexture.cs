using System;
using System.Linq;
using System.IO;
using System.Drawing;
using SharpDX;
using SharpDX.WIC;
using SharpDX.Direct3D11;
using SharpDX.Direct3D;
using SharpDX.DXGI;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;


namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// Represents a texture to be used for 3D rendering.
    /// </summary>
    public class SharpDXTexture : A3DTexture
    {
        /// <summary>
        /// Gets the renderer that owns this texture.
        /// </summary>
        public override A3DRenderer Renderer { get { return m_oRenderer; } }
        
        //static variables
        static ImagingFactory m_ImagingFactory = null;
        /// <summary>
        /// With 1 the chain keeps halving until both sides are at most 2 pixels.
        /// </summary>
        static int g_iMinWidthAndHeightToCreateMipMap = 1;

        //member variables
        private ASharpDXRenderer m_oRenderer = null;
        private int m_iWidth;
        private int m_iHeight;
        private int m_iMipLevels;
        private Texture2D m_oTexture2D = null;
        private ShaderResourceView m_oShaderResourceView = null;

        //properties
        /// <summary>
        /// Gets the shader resource view.
        /// </summary>
        public ShaderResourceView ShaderResourceView
        {
            get { return m_oShaderResourceView; }
            private set { m_oShaderResourceView = value; }
        }

        /// <summary>
        /// Rounds the supplied value to the next highest power of two.
        /// </summary>
        /// <param name="pValue">The value to round.</param>
        /// <returns>The input value rounded to the next highest power of two.</returns>
        static public int RoundToNextHighestPowerOfTwo(int pValue)
        {
            // Smears the highest set bit down into all lower bits, then adds one. Example: 300
            // becomes 299, then 511, then 512; an exact power like 256 stays 256. Zero or negative
            // input does not give a power of two.
            pValue--;
            pValue |= pValue >> 1;
            pValue |= pValue >> 2;
            pValue |= pValue >> 4;
            pValue |= pValue >> 8;
            pValue |= pValue >> 16;
            pValue++;
            return pValue;
        }


        /// <summary>
        /// Constructs a SharpDX texture out of the provided bytes.
        /// </summary>
        /// <remarks>
        /// For FeatureLevel 9 cards, this method scales the texture to power-of-2 dimensions.
        /// </remarks>
        /// <param name="pRenderer">The renderer used to create the texture.</param>
        /// <param name="pBytes">The texture contents to construct the texture from.</param>
        public SharpDXTexture(ASharpDXRenderer pRenderer, byte[] pBytes)
        {
            m_oRenderer = pRenderer;
            // One WIC factory is shared by all textures; this check is not locked.
            if (m_ImagingFactory == null)
            {
                m_ImagingFactory = new ImagingFactory();
            }

            // Only frame 0 of the image is used.
            BitmapDecoder pDecoder = new BitmapDecoder(m_ImagingFactory, new MemoryStream(pBytes), DecodeOptions.CacheOnDemand);
            BitmapSource pCurrentBitmapSource = new FormatConverter(m_ImagingFactory);
            ((FormatConverter)pCurrentBitmapSource).Initialize(pDecoder.GetFrame(0),
                pRenderer.IsFeatureLevel9 ? SharpDX.WIC.PixelFormat.Format32bppBGRA : SharpDX.WIC.PixelFormat.Format32bppRGBA);
            
            // Feature level 9 devices get power-of-two sizes, for example 300x200 is stretched to
            // 512x256.
            if (pRenderer.IsFeatureLevel9)
            {
                BitmapScaler oScaler = new BitmapScaler(m_ImagingFactory);
                int iScaledWidth = RoundToNextHighestPowerOfTwo(pCurrentBitmapSource.Size.Width);
                int iScaledHeight = RoundToNextHighestPowerOfTwo(pCurrentBitmapSource.Size.Height);
                oScaler.Initialize(pCurrentBitmapSource, iScaledWidth, iScaledHeight, BitmapInterpolationMode.Linear);
                pCurrentBitmapSource = oScaler;
            }

            m_iWidth = pCurrentBitmapSource.Size.Width;
            m_iHeight = pCurrentBitmapSource.Size.Height;

            // Must be taken from the possibly scaled size, since the mip chain and texture
            // description depend on it.
            m_iMipLevels = MipLevelCount(m_iWidth, m_iHeight);

            Texture2DDescription oTextureDesc = new Texture2DDescription()
            {
                Width = pCurrentBitmapSource.Size.Width,
                Height = pCurrentBitmapSource.Size.Height,
                ArraySize = 1,
                BindFlags = BindFlags.ShaderResource,
                Usage = ResourceUsage.Immutable,
                CpuAccessFlags = CpuAccessFlags.None,
                Format = Format.R8G8B8A8_UNorm,
                MipLevels = m_iMipLevels,
                OptionFlags = ResourceOptionFlags.None,
                SampleDescription = { Count = 1, Quality = 0 },
            };
            // The pixel bytes come from WIC as BGRA on feature level 9 to match the BGRA texture
            // format; ToImage uses the same rule when it reads back.
            if (pRenderer.IsFeatureLevel9)
            {
                oTextureDesc.Format = Format.B8G8R8A8_UNorm;
            }

            //Allocate memory for CopyPixels
	        DataStream oBuffer = new DataStream(pCurrentBitmapSource.Size.Height *
                pCurrentBitmapSource.Size.Width * 4, true, true);

	        //Provide WIC with the DataStream to copy its whole 
	        //pixel buffer to the chunk of memory we allocated before
	        pCurrentBitmapSource.CopyPixels(pCurrentBitmapSource.Size.Width * 4, (DataPointer)oBuffer);
            // Tight rows: the pitch is width times 4 with no padding.
            DataRectangle pData = new DataRectangle(oBuffer.DataPointer, pCurrentBitmapSource.Size.Width * 4);

            if (pRenderer.Device != null)
            {
                // The texture is immutable, so every mip level has to be filled in at creation.
                DataRectangle[] pMips = SetUpMips(pData, m_iMipLevels);
                m_oTexture2D = new Texture2D(m_oRenderer.Device, oTextureDesc, pMips);
                FreeMips(pMips);
                this.ShaderResourceView = new ShaderResourceView(m_oRenderer.Device, m_oTexture2D);

                // Without a device no GPU objects exist, and the texture is marked disposed so it
                // is not used.
                m_bDisposed = false;
            }
            else
            {
                //should never happen, but may happen in development if the texture
                //is created before the device has been created
                m_bDisposed = true;
            }
            oBuffer.Dispose();
        }

        /// <summary>
        /// Calculates the number of mip levels needed based on the provided width and height.
        /// </summary>
        /// <param name="pWidth">The width.</param>
        /// <param name="pHeight">The height.</param>
        /// <returns>The number of mip levels.</returns>
        private int MipLevelCount(int pWidth, int pHeight)
        {
            // Counts halvings until both sides are at most 2. Example: 8x4 gives 8x4, 4x2, 2x1, so
            // 3 levels; 2x2 gives 1 level.
            int iNumLvl = 1;
            while (pWidth > g_iMinWidthAndHeightToCreateMipMap * 2 ||
                pHeight > g_iMinWidthAndHeightToCreateMipMap * 2)
            {
                pWidth = Math.Max(pWidth / 2, 1);
                pHeight = Math.Max(pHeight / 2, 1);
                iNumLvl++;
            }
            return iNumLvl;
        }

        /// <summary>
        /// Takes the provided DataRectangle and sets up the mip chain through that width and height.
        /// </summary>
        /// <param name="pData">The DataRectangle that has the memory applicable to the base width and height.</param>
        /// <param name="pLevels">The number of mip levels to create memory for.</param>
        /// <returns>An array of DataRectangles representing the mip levels.</returns>
        private unsafe DataRectangle[] SetUpMips(DataRectangle pData, int pLevels)
        {
            DataRectangle[] pReturn = new DataRectangle[pLevels];
            pReturn[0] = pData;
            int iWidth = m_iWidth;
            int iHeight = m_iHeight;

            int iPrevWidth = m_iWidth;
            int iPrevHeight = m_iHeight;


            int iDestWidth, iDestHeight;
            float fWeightedAlpha;
            int iAvgR, iAvgG, iAvgB, iTemp;
            int iA1, iA2, iA3, iA4, iAvgA;
            int iAlphaCount, iAlphaSum;

            for (int iCurLvl = 1; iCurLvl < pLevels; iCurLvl++)
            {
                // Each level is built from the level above, not from the base image.
                DataRectangle pRect = pReturn[iCurLvl - 1];
                iWidth = Math.Max(iWidth / 2, 1);
                iHeight = Math.Max(iHeight / 2, 1);
                IntPtr oBuffer = Utilities.AllocateMemory(iWidth * iHeight * 4);

                byte* pStream = (byte*)oBuffer.ToPointer();
                byte* pPrev = (byte*)pRect.DataPointer.ToPointer();
                for (int iY = 0; iY < iHeight; iY++)
                {
                    // Two source rows per output row; on an odd last row the single row is used
                    // twice.
                    byte* pPrevLine1 = pPrev + pRect.Pitch * 2 * iY;
                    byte* pPrevLine2 = pPrevLine1;
                    // A source 1 pixel high has no second row, for example.
                    if (iY * 2 + 1 < iPrevHeight)
                    {
                        pPrevLine2 = pPrev + pRect.Pitch * (2 * iY + 1);
                    }
                    byte* pStreamLine = pStream + iWidth * 4 * iY;
                    for (int iX = 0; iX < iWidth; iX++)
                    {
                        // A 2x2 block when a second source column exists; otherwise only the left
                        // column, as for an odd or 1-pixel-wide source.
                        if (iX * 2 + 1 < iPrevWidth)
                        {
                            iA1 = *(pPrevLine1 + 3);
                            iA2 = *(pPrevLine1 + 7);
                            iA3 = *(pPrevLine2 + 3);
                            iA4 = *(pPrevLine2 + 7);

                            // Colour is weighted by alpha, so fully transparent pixels do not
                            // darken the average. Example: alphas 255,0,0,0 return the colour of
                            // the first pixel unchanged.
                            fWeightedAlpha = iA1 + iA2 + iA3 + iA4;

                            iAvgR = 0;
                            iAvgG = 0;
                            iAvgB = 0;
                            iAvgA = 0;
                            // When all four alphas are zero the output pixel is fully transparent
                            // black.
                            if (fWeightedAlpha > 0)
                            {
                                iAvgR = (int)((*(pPrevLine1) * iA1 + *(pPrevLine1 + 4) * iA2 + *(pPrevLine2) * iA3 + *(pPrevLine2 + 4) * iA4) / fWeightedAlpha);
                                iAvgG = (int)((*(pPrevLine1 + 1) * iA1 + *(pPrevLine1 + 5) * iA2 + *(pPrevLine2 + 1) * iA3 + *(pPrevLine2 + 5) * iA4) / fWeightedAlpha);
                                iAvgB = (int)((*(pPrevLine1 + 2) * iA1 + *(pPrevLine1 + 6) * iA2 + *(pPrevLine2 + 2) * iA3 + *(pPrevLine2 + 6) * iA4) / fWeightedAlpha);

                                iAvgA = (*(pPrevLine1 + 3) + *(pPrevLine1 + 7) + *(pPrevLine2 + 3) + *(pPrevLine2 + 7)) / 4;

                                //this section works around a ragged alpha that sometimes shows up from compression artifacts in png
                                iAlphaCount = 0;
                                iAlphaSum = 0;

                                // When at least two samples are nearly opaque (over 250), alpha is
                                // their mean, so a ragged edge stays opaque instead of fading
                                // through the plain average.
                                if (iA1 > 250)
                                {
                                    iAlphaSum += iA1;
                                    iAlphaCount++;
                                }
                                if (iA2 > 250)
                                {
                                    iAlphaSum += iA2;
                                    iAlphaCount++;
                                }
                                if (iA3 > 250)
                                {
                                    iAlphaSum += iA3;
                                    iAlphaCount++;
                                }
                                if (iA4 > 250)
                                {
                                    iAlphaSum += iA4;
                                    iAlphaCount++;
                                }
                                if (iAlphaCount > 1)
                                {
                                    iAvgA = iAlphaSum / iAlphaCount;
                                }
                            }
                            
                            *pStreamLine++ = (byte)iAvgR;
                            *pStreamLine++ = (byte)iAvgG;
                            *pStreamLine++ = (byte)iAvgB;
                            *pStreamLine++ = (byte)iAvgA;
                        }
                        else
                        {
                            iA1 = *(pPrevLine1 + 3);
                            iA2 = *(pPrevLine2 + 3);

                            fWeightedAlpha = iA1 + iA2;

                            iAvgR = 0;
                            iAvgG = 0;
                            iAvgB = 0;
                            iAvgA = 0;
                            if (fWeightedAlpha > 0)
                            {
                                iAvgR = (int)((*(pPrevLine1) * iA1 + *(pPrevLine2) * iA2) / fWeightedAlpha);
                                iAvgG = (int)((*(pPrevLine1 + 1) * iA1 + *(pPrevLine2 + 1) * iA2) / fWeightedAlpha);
                                iAvgB = (int)((*(pPrevLine1 + 2) * iA1 + *(pPrevLine2 + 2) * iA2) / fWeightedAlpha);
                                iAvgA = (*(pPrevLine1 + 3) + *(pPrevLine2 + 3)) / 2;

                                //this section works around a ragged alpha that sometimes shows up from compression artifacts in png
                                iAlphaCount = 0;
                                iAlphaSum = 0;

                                if (iA1 > 250)
                                {
                                    iAlphaCount++;
                                    iAlphaSum += iA1;
                                }
                                if (iA2 > 250)
                                {
                                    iAlphaCount++;
                                    iAlphaSum += iA2;
                                }
                                // In this two-sample case a single nearly opaque sample is already
                                // enough to override the plain average.
                                if (iAlphaCount > 0)
                                {
                                    iAvgA = iAlphaSum / iAlphaCount;
                                }
                            }         
                            *pStreamLine++ = (byte)iAvgR;
                            *pStreamLine++ = (byte)iAvgG;
                            *pStreamLine++ = (byte)iAvgB;
                            *pStreamLine++ = (byte)iAvgA;
                        }
                        // Moves on 2 source pixels of 4 bytes each.
                        pPrevLine1 += 8;
                        pPrevLine2 += 8;
                    }
                }
                // Each level's stream is tightly packed at width times 4 bytes.
                DataRectangle oRect = new DataRectangle(oBuffer, iWidth * 4);
                pReturn[iCurLvl] = oRect;
                // The next level needs this level's size to know where a second row or column
                // exists.
                iPrevWidth = iWidth;
                iPrevHeight = iHeight;
            }
            return pReturn;
        }

        /// <summary>
        /// Releases the memory of the mip levels allocated by SetUpMips; level 0 belongs to the caller.
        /// </summary>
        /// <param name="pMips">The mip levels returned by SetUpMips.</param>
        private static void FreeMips(DataRectangle[] pMips)
        {
            for (int i = 1; i < pMips.Length; i++)
            {
                Utilities.FreeMemory(pMips[i].DataPointer);
            }
        }
        
        
        /// <summary>
        /// Constructs a texture from a preexisting SharpDX texture.  Is used when cloning textures.
        /// </summary>
        /// <param name="pRenderer"></param>
        /// <param name="pTexture"></param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pNumMips"></param>
        private SharpDXTexture(ASharpDXRenderer pRenderer, Texture2D pTexture, int pWidth, int pHeight, int pNumMips)
        {
            m_oRenderer = pRenderer;
            m_oTexture2D = pTexture;
            // Ownership of pTexture passes to this instance and is released in Dispose.
            this.ShaderResourceView = new ShaderResourceView(m_oRenderer.Device, m_oTexture2D);
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_iMipLevels = pNumMips;
            m_bDisposed = false;
        }

        /// <summary>
        /// Converts the SharpDX texture into an image.
        /// </summary>
        /// <returns>A System.Image that represents the texture as set up in SharpDX.</returns>
        public override IPDFBitmap ToImage()
        {
            // Only mip 0 is copied into a CPU-readable staging texture.
            Texture2DDescription oTextDesc = new Texture2DDescription()
            {
                Width = m_iWidth,
                Height = m_iHeight,
                ArraySize = 1,
                BindFlags = BindFlags.None,
                Usage = ResourceUsage.Staging,
                CpuAccessFlags = CpuAccessFlags.Read,
                Format = Format.R8G8B8A8_UNorm,
                MipLevels = 1,
                OptionFlags = ResourceOptionFlags.None,
                SampleDescription = { Count = 1, Quality = 0 },
            };
            if (m_oRenderer.IsFeatureLevel9)
            {
                oTextDesc.Format = Format.B8G8R8A8_UNorm;
            }

            // If there is no device or context this empty bitmap of the right size is returned.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(m_iWidth, m_iHeight);

            lock (m_oRenderer.SyncRoot)
            {
                if (m_oRenderer.Device != null && m_oRenderer.Context != null)
                {
                    Texture2D pGpuTexture2D = new Texture2D(m_oRenderer.Device, oTextDesc);

                    // A null box copies the whole of mip 0.
                    m_oRenderer.Context.CopySubresourceRegion(m_oTexture2D, 0, null, pGpuTexture2D, 0, 0, 0, 0);
                    DataStream oDataStream;
                    DataBox oBox = m_oRenderer.Context.MapSubresource(pGpuTexture2D, 0, MapMode.Read, SharpDX.Direct3D11.MapFlags.None, out oDataStream);
                    byte[] pByteArray = new byte[oDataStream.Length];
                    for (int i = 0; i < m_iHeight; i++)
                    {
                        // Each row starts at the mapped row pitch and is read m_iWidth*4 bytes at
                        // a time.
                        oDataStream.Position = (long)oBox.RowPitch * i;
                        oDataStream.Read(pByteArray, ((m_iWidth * 4 * i)), m_iWidth * 4);
                        // GDI Format32bppArgb is BGRA in memory, so RGBA data has its red and blue
                        // swapped; feature level 9 textures are already BGRA.
                        if (!m_oRenderer.IsFeatureLevel9)
                        {
                            //if not feature level 9, then we need to flip red and blue
                            for (int iPixVal = 0; iPixVal < m_iWidth; iPixVal++)
                            {
                                byte pTemp = pByteArray[m_iWidth * 4 * i + iPixVal * 4];
                                pByteArray[m_iWidth * 4 * i + iPixVal * 4] = pByteArray[m_iWidth * 4 * i + iPixVal * 4 + 2];
                                pByteArray[m_iWidth * 4 * i + iPixVal * 4 + 2] = pTemp;
                            }
                        }
                    }
                    unsafe
                    {
                        fixed (byte* p = pByteArray)
                        {
                            // This Bitmap constructor wraps the array rather than copying it, and
                            // the array is only pinned inside this block.
                            using (System.Drawing.Bitmap oWrapped = new System.Drawing.Bitmap(m_iWidth, m_iHeight, m_iWidth * 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb,
                                (IntPtr)p))
                            {
                                bitmap.Dispose();
                                bitmap = new System.Drawing.Bitmap(oWrapped);
                            }
                        }
                    }
                    m_oRenderer.Context.UnmapSubresource(pGpuTexture2D, 0);
                    pGpuTexture2D.Dispose();
                }
            }
            return new Mirilix.Windows.PDF.PDFGraphicsWin.GDI.PDFBitmapGDI(bitmap, 1f);
        }

        /// <summary>
        /// Disposes of the SharpDXTexture.
        /// </summary>
        public override void Dispose()
        {
            if (m_oTexture2D != null)
            {
                m_oTexture2D.Dispose();
            }
            m_oTexture2D = null;

            if (ShaderResourceView != null)
            {
                ShaderResourceView.Dispose();
            }
            this.ShaderResourceView = null;
            m_bDisposed = true;
        }

        /// <summary>
        /// Clones the texture across renderers.
        /// </summary>
        /// <param name="pRenderer">The renderer in which to use the cloned texture.</param>
        /// <returns>A cloned texture.</returns>
        public override A3DTexture Clone(A3DRenderer pRenderer)
        {
            // A non-SharpDX renderer gives null here.
            ASharpDXRenderer pNewRend = pRenderer as ASharpDXRenderer;

            Texture2D pNewTexture;
            lock (m_oRenderer.SyncRoot)
            {                
                Texture2DDescription oTextDesc = m_oTexture2D.Description;
                // Mip 0 of the source is read back through a staging copy, because the immutable
                // source cannot be mapped.
                oTextDesc.BindFlags = BindFlags.None;
                oTextDesc.CpuAccessFlags = CpuAccessFlags.Read;
                oTextDesc.Usage = ResourceUsage.Staging;
                Texture2D pNoDeviceText = new Texture2D(m_oTexture2D.Device, oTextDesc);
                m_oTexture2D.Device.ImmediateContext.CopyResource(m_oTexture2D, pNoDeviceText);

                DataStream oDataStream;
                DataBox oBox = m_oTexture2D.Device.ImmediateContext.MapSubresource(pNoDeviceText, 0, MapMode.Read, SharpDX.Direct3D11.MapFlags.None, out oDataStream);
                // Mip 0 is taken at the mapped row pitch; the smaller levels are rebuilt from it
                // rather than copied.
                DataRectangle pDataRect = new DataRectangle(oDataStream.DataPointer, oBox.RowPitch);
                // The new texture keeps the source description, including Immutable usage and
                // format, so every level is supplied now.
                DataRectangle[] pMips = SetUpMips(pDataRect, m_iMipLevels);
                pNewTexture = new Texture2D(pNewRend.Device, m_oTexture2D.Description, pMips);
                FreeMips(pMips);
                // Unmapped only after the new texture is created, since SetUpMips reads the mapped
                // memory directly.
                m_oTexture2D.Device.ImmediateContext.UnmapSubresource(pNoDeviceText, 0);
                pNoDeviceText.Dispose();
            }
            return new SharpDXTexture(pNewRend, pNewTexture, m_iWidth, m_iHeight, m_iMipLevels);
        }
    }
}
