using System;
using System.Linq;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3DWin.RSharpDX;
using SharpDX.DXGI;
using SharpDX.Direct3D11;
using SharpDX.Direct3D;
using SharpDX;
using DradeZa.Util;

namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// A DirectX11 Renderer that uses a swap chain to do its drawing.  This is the type of renderer
    /// that is used when drawing normally.
    /// </summary>
    public class SharpDXSwapChainRenderer : ASharpDXRenderer
    {
        //member variables
        private SwapChain m_oSwapChain = null; //the swap chain for D3D11
        /// <summary>
        /// Kept so LoadRenderTarget can rebuild the back buffer and depth buffer with the same
        /// buffer count and sample settings after a resize.
        /// </summary>
        private SwapChainDescription m_oSwapChainDescription;
        /// <summary>
        /// Window size captured by PrepareOffscreenBuffer, so CleanUpOffscreenBuffer can restore
        /// it; still zero if cleanup runs before any prepare.
        /// </summary>
        private int m_iWidthBeforeOffscreen = 0;
        private int m_iHeightBeforeOffscreen = 0;

        /// <summary>
        /// Initializes a SharpDXSwapChainRenderer with the provided Scene3D and control
        /// </summary>
        /// <param name="pScene">The Scene3D to be rendererd by this renderer.</param>
        /// <param name="pParentControl">The control into which to render.</param>
        public SharpDXSwapChainRenderer(Scene3D pScene, IBB3DControl pParentControl)
            : base(pScene, pParentControl.Font)
        {
            m_oParentControl = pParentControl;
        }

        /// <summary>
        /// The control whose window the swap chain presents to.
        /// </summary>
        private IBB3DControl m_oParentControl;

        /// <summary>
        /// Disposes the SwapChain and all other DirectX objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs under the render lock so no frame can Present or copy the back buffer while the
            // swap chain and device are torn down.
            lock (m_oSyncRoot)
            {
                if (m_oSwapChain != null)
                {
                    m_oSwapChain.Dispose();
                }
                m_oSwapChain = null;

                if (m_oDeviceContext != null)
                {
                    m_oDeviceContext.Dispose();
                }
                m_oDeviceContext = null;

                // The device can already be disposed through another path, so it is checked before
                // a second Dispose.
                if (m_oDevice != null && !m_oDevice.IsDisposed)
                {
                    m_oDevice.Dispose();
                }
                m_oDevice = null;
            }
            // Base cleanup runs after the device is gone, outside the lock.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Prepares an offscreen buffer for rendering.
        /// </summary>
        /// <param name="pWidth">The width of the offscreen buffer.</param>
        /// <param name="pHeight">The height of the offscreen buffer.</param>
        public override void PrepareOffscreenBuffer(int pWidth, int pHeight)
        {
            // Must be read before DisposeRenderTarget, which releases m_oBackBuffer and sets it to
            // null.
            m_iWidthBeforeOffscreen = m_oBackBuffer.Description.Width;
            m_iHeightBeforeOffscreen = m_oBackBuffer.Description.Height;
            DisposeRenderTarget();
            LoadRenderTarget(pWidth, pHeight);
        }

        /// <summary>
        /// Cleans up the offscreen buffer used in PrepareOffscreenBuffer.
        /// </summary>
        public override void CleanUpOffscreenBuffer()
        {
            // The offscreen size is replaced by resizing the same swap chain back to the saved
            // window size; no separate offscreen texture exists.
            DisposeRenderTarget();
            LoadRenderTarget(m_iWidthBeforeOffscreen, m_iHeightBeforeOffscreen);
        }

        /// <summary>
        /// Loads the DirectX11 device.  Called from Initialize.
        /// </summary>
        /// <returns>True on success, false on failure.</returns>
        protected override bool LoadDevice()
        {
            //set to null so they can be null checked
            m_oDevice = null;

            // The sample description picked here is reused for the depth buffer and by
            // GetBackBufferGPUTexture to choose between resolve and copy, so they always match the
            // swap chain.
            SampleDescription oSampleDescription = CheckMultisampleAndDeviceTypeSupport();
            m_oSwapChainDescription = new SwapChainDescription()
            {
                BufferCount = 2,
                ModeDescription = new ModeDescription(Width, Height,
                    new Rational(60, 1), Format.B8G8R8A8_UNorm),
                IsWindowed = true,
                OutputHandle = m_oParentControl.Handle,
                SampleDescription = oSampleDescription,
                SwapEffect = SwapEffect.Discard,
                Usage = Usage.RenderTargetOutput,                
            };

            // BGRA support is required because the swap chain and the copied back buffers use
            // B8G8R8A8.
            DeviceCreationFlags pDevFlags = DeviceCreationFlags.BgraSupport;

            PDFUtil.Report.MsgSilent("3D DriverType: " + m_eDriverType.ToString());
            try
            {
                // Failure is reported and turned into a false return, leaving m_oDevice and
                // m_oSwapChain unset for the caller to check.
                SharpDX.Direct3D11.Device.CreateWithSwapChain(m_eDriverType, pDevFlags,
                    m_oSwapChainDescription, out m_oDevice, out m_oSwapChain);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                return false;
            }
            m_oDeviceContext = m_oDevice.ImmediateContext;
            return true;
        }

        /// <summary>
        /// Ends the frame and presents the back buffer to the screen.
        /// </summary>
        /// <param name="pRenderState">The RenderState in which drawing was done in this frame.</param>
        /// <param name="pToImage"> A bool.  
        /// True means that no image will be displayed, and that EndFrameToImage has been called after the scene has been drawn.  
        /// In case of SwapChainRenderer, this means that the swap chain is not changed.</param>
        public override void EndFrame(RenderState3D pRenderState, bool pToImage)
        {
            lock (m_oSyncRoot)
            {
                // When rendering to an image the frame stays in the back buffer for capture, so
                // nothing is presented.
                if (!pToImage && m_oSwapChain != null)
                {
                    // Sync interval 0 presents without waiting for vertical blank.
                    m_oSwapChain.Present(0, PresentFlags.None);
                }
            }
            base.EndFrame(pRenderState, pToImage);
        }

        /// <summary>
        /// Disposes the offscreen buffer.
        /// </summary>
        protected override void DisposeRenderTarget()
        {
            // All back buffer views must be released before ResizeBuffers, which fails while
            // references to the swap chain buffers remain.
            SharpDX.Utilities.Dispose(ref m_oBackBuffer);
            SharpDX.Utilities.Dispose(ref m_oRenderView);
            SharpDX.Utilities.Dispose(ref m_oDepthBuffer);
            SharpDX.Utilities.Dispose(ref m_oDepthView);
        }

        /// <summary>
        /// Loads the offscreen buffer.
        /// </summary>
        /// <param name="pWidth">The width of the offscreen buffer.</param>
        /// <param name="pHeight">The height of the offscreen buffer.</param>
        protected override void LoadRenderTarget(int pWidth, int pHeight)
        {
            // Reuses the original buffer count; the format must match the B8G8R8A8 used when the
            // swap chain was created.
            m_oSwapChain.ResizeBuffers(m_oSwapChainDescription.BufferCount, pWidth, pHeight,
                Format.B8G8R8A8_UNorm, SwapChainFlags.None);
            // Buffer 0 is the only buffer the application may draw to with SwapEffect.Discard.
            m_oBackBuffer = SharpDX.Direct3D11.Resource.FromSwapChain<Texture2D>(m_oSwapChain, 0);
            m_oRenderView = new RenderTargetView(m_oDevice, m_oBackBuffer);

            // Create Depth Buffer & Target
            m_oDepthBuffer = new Texture2D(m_oDevice, new Texture2DDescription()
            {
                //careful reading this.  The featurelevel9 section seems to have some of this backwards,
                //but that is because of our shader binding point choices.  Rather than binding our depth buffer to
                //t1 register, we bind it t0, but then shift all of our other registers up by one register so that we spend
                //one  more register in the vertex register for resources (ugghh).  See the vertex shader for a more full
                //explanation of this, and go through the full discussion in our notes about it.
                Format = m_bIsFeatureLevel9 ? Format.D24_UNorm_S8_UInt : Format.D32_Float_S8X24_UInt,
                ArraySize = 1,
                MipLevels = 1,
                Width = pWidth,
                Height = pHeight,
                SampleDescription = m_oSwapChainDescription.SampleDescription,
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.DepthStencil,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            });

            // Viewport and targets are rebound on every reload because the old views were disposed
            // and the size may have changed.
            m_oDepthView = new DepthStencilView(m_oDevice, m_oDepthBuffer);
            m_oViewport = new ViewportF(0, 0, pWidth, pHeight, 0.0f, 1.0f);
            m_oDeviceContext.Rasterizer.SetViewport(m_oViewport);
            m_oDeviceContext.OutputMerger.SetTargets(m_oDepthView, m_oRenderView);
        }

        /// <summary>
        /// Returns a texture that has been copied from the ActiveBackBuffer
        /// </summary>
        /// <returns></returns>
        public override Texture2D GetBackBufferGPUTexture()
        {
            Texture2D oTempTexture;

            lock (m_oSyncRoot)
            {
                Texture2D pActive = ActiveBackBuffer;
                Texture2DDescription temp = new Texture2DDescription()
                {
                    CpuAccessFlags = CpuAccessFlags.None,
                    BindFlags = BindFlags.ShaderResource,
                    Format = Format.B8G8R8A8_UNorm,
                    Width = pActive.Description.Width,
                    Height = pActive.Description.Height,
                    OptionFlags = ResourceOptionFlags.None,
                    MipLevels = 1,
                    ArraySize = 1,
                    SampleDescription = { Count = 1, Quality = 0 },
                    Usage = ResourceUsage.Default
                };
                oTempTexture = new Texture2D(m_oDevice, temp);

                // A multisampled buffer cannot be copied straight into the single-sample texture
                // and has to be resolved; a single-sample buffer is copied as is.
                if (m_oSwapChainDescription.SampleDescription.Count > 1)
                {
                    this.m_oDeviceContext.ResolveSubresource(pActive, 0, oTempTexture, 0, temp.Format);
                }
                else
                {
                    this.m_oDeviceContext.CopyResource(pActive, oTempTexture);
                }
            }

            // The caller owns the returned texture and must dispose it.
            return (oTempTexture);
        }

        /// <summary>
        /// Gets an object to use to synchronize rendering to the graphics device.  Used for the toImage method to do the drawing.  
        /// Override to maintian thread saftey, as needed.
        /// </summary>
        public override object ImmediateSyncRoot
        {
            get
            {
                return m_oImmediateSyncRoot;
            }
        }

        /// <summary>
        /// Kept apart from m_oSyncRoot so image drawing can be serialised without holding the
        /// render lock.
        /// </summary>
        protected object m_oImmediateSyncRoot = new object();

        /// <summary>
        /// Holds the sampler description used to create the shader resource views.
        /// </summary>
        protected override SampleDescription SampleDescription
        {
            get { return m_oSwapChainDescription.SampleDescription; }
        }
    }
}
