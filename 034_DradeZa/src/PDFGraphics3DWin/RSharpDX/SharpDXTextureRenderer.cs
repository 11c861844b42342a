/*
 * Off-screen Direct3D 11 renderer with no swap chain. It renders into a back buffer that uses the
 * chosen sample description, with a matching depth buffer. At each EndFrame it resolves or copies
 * that buffer into a single-sample texture that others read through ResourceView and
 * ResourceTexture. LoadDevice chooses the sample description before creating the device, and
 * LoadRenderTarget then builds all buffers from it. The immediate context is shared, and viewport
 * setup and extra back-buffer snapshots run under m_oSyncRoot.
 */
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;

using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;

using System;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    public class SharpDXTextureRenderer : ASharpDXRenderer
    {
        /// <summary>
        /// Single-sample target of every EndFrame resolve, bindable as a shader resource through
        /// m_oResourceView.
        /// </summary>
        private Texture2D                       m_oResolvedBackBuffer       = null;
        private ShaderResourceView              m_oResourceView             = null;
        /// <summary>
        /// Chosen in LoadDevice and used for both the back buffer and the depth buffer, so their
        /// sample counts match as Direct3D requires.
        /// </summary>
        private SampleDescription               m_oSampleDescription;

        /// <summary>
        /// Returns the same lock that LoadRenderTarget and GetBackBufferGPUTexture hold.
        /// </summary>
        public override object                  ImmediateSyncRoot 
        {
            get
            {
                return m_oSyncRoot;
            }
        }
        public ShaderResourceView               ResourceView                { get { return m_oResourceView; } }
        public Texture2D                        ResourceTexture             { get { return m_oResolvedBackBuffer; } }
        protected override SampleDescription    SampleDescription           { get { return m_oSampleDescription; } }

        public SharpDXTextureRenderer(Scene3D pScene, IBBFont font)
            : base (pScene, font)
        {
        }

        /// <summary>
        /// Returns false when a device already exists, when 3D annotation rendering is switched off
        /// in preferences, or when device creation throws; in that last case the error is reported
        /// silently.
        /// </summary>
        protected override Boolean LoadDevice()
        {
            if (m_oDevice != null)
            { 
                return false;
            }

            if (!APreferences.Keg.Annotation3DRenderingEnabled)
            {
                return false;
            }

            // Determined before the device exists, so LoadRenderTarget can size its multisampled
            // buffers from it.
            m_oSampleDescription        = CheckMultisampleAndDeviceTypeSupport();

            DeviceCreationFlags eFlags  = DeviceCreationFlags.BgraSupport;

            PDFUtil.Report.Msg("3D DriverType: " + m_eDriverType.ToString());

            // Create device
            try
            {
                m_oDevice               = new SharpDX.Direct3D11.Device(m_eDriverType, eFlags);
            }
            catch (Exception pExceptionObj)
            {
                PDFUtil.Report.ErrSilent(pExceptionObj);

                return false;
            }
            // All later drawing, resolving and copying go through this immediate context.
            m_oDeviceContext            = m_oDevice.ImmediateContext;

            return true;
        }

        /// <summary>
        /// The resolve happens first, so the shared texture already holds this frame by the time
        /// base.EndFrame runs.
        /// </summary>
        public override void EndFrame(RenderState3D pRenderState, bool pToImage)
        {
            ResolveBackbuffer(m_oResolvedBackBuffer);

            base.EndFrame(pRenderState, pToImage);
        }

        /// <summary>
        /// The resolved texture and its view are released before the base class tears down the
        /// rest, and the Disposed flag stops a second pass.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (Disposed)
            {
                return;
            }

            SharpDX.Utilities.Dispose(ref m_oResourceView);
            SharpDX.Utilities.Dispose(ref m_oResolvedBackBuffer);

            base.Dispose(disposing);

            Disposed                    = true;
        }

        /// <summary>
        /// The fields keep their references to the disposed objects until LoadRenderTarget assigns
        /// new ones.
        /// </summary>
        protected override void DisposeRenderTarget()
        {
            m_oBackBuffer.Dispose();
            m_oRenderView.Dispose();
            m_oResolvedBackBuffer.Dispose();
            m_oResourceView.Dispose();
            m_oDepthBuffer.Dispose();
            m_oDepthView.Dispose();
        }

        /// <summary>
        /// The back buffer and resolved texture share size and B8G8R8A8 format, which CopyResource
        /// and ResolveSubresource in ResolveBackbuffer depend on.
        /// </summary>
        protected override void LoadRenderTarget(int pWidth, int pHeight)
        {
            var backBufferDesc          = new Texture2DDescription
            {
                Width                   = pWidth,
                Height                  = pHeight,
                BindFlags               = BindFlags.RenderTarget,
                CpuAccessFlags          = CpuAccessFlags.None,
                Format                  = Format.B8G8R8A8_UNorm,
                OptionFlags             = ResourceOptionFlags.None,
                Usage                   = ResourceUsage.Default,
                SampleDescription       = m_oSampleDescription,
                MipLevels               = 1,
                ArraySize               = 1
            };
            m_oBackBuffer               = new Texture2D(Device, backBufferDesc);
            m_oRenderView               = new RenderTargetView(Device, m_oBackBuffer);

            var resolvedBackBufferDesc  = new Texture2DDescription
            {
                Width                   = pWidth,
                Height                  = pHeight,
                BindFlags               = BindFlags.ShaderResource,
                CpuAccessFlags          = CpuAccessFlags.None,
                Format                  = Format.B8G8R8A8_UNorm,
                OptionFlags             = ResourceOptionFlags.None,
                Usage                   = ResourceUsage.Default,
                SampleDescription       = new SampleDescription(1, 0),
                MipLevels               = 1,
                ArraySize               = 1
            };
            m_oResolvedBackBuffer       = new Texture2D(Device, resolvedBackBufferDesc);
            m_oResourceView             = new ShaderResourceView(Device, m_oResolvedBackBuffer);

            m_oDepthBuffer              = new Texture2D(Device, new Texture2DDescription
            {
                Format                  = m_bIsFeatureLevel9 ? Format.D24_UNorm_S8_UInt : Format.D32_Float_S8X24_UInt,
                ArraySize               = 1,
                MipLevels               = 1,
                Width                   = pWidth,
                Height                  = pHeight,
                SampleDescription       = m_oSampleDescription,
                Usage                   = ResourceUsage.Default,
                BindFlags               = BindFlags.DepthStencil,
                CpuAccessFlags          = CpuAccessFlags.None,
                OptionFlags             = ResourceOptionFlags.None
            });

            m_oDepthView                = new DepthStencilView(Device, m_oDepthBuffer);

            // The viewport and the render-target binding are set on the shared immediate context,
            // so they are guarded by the same lock as other context use.
            lock (m_oSyncRoot)
            {
                m_oViewport             = new SharpDX.ViewportF(0, 0, pWidth, pHeight, 0.0f, 1.0f);
                m_oDeviceContext.Rasterizer.SetViewport(m_oViewport);

                // Bind depth resources
                m_oDeviceContext.OutputMerger.SetTargets(m_oDepthView, m_oRenderView);
            }
        }

        /// <summary>
        /// Returns a new single-sample texture the size of ActiveBackBuffer, holding its current
        /// contents; the caller owns it and must dispose it.
        /// </summary>
        public override SharpDX.Direct3D11.Texture2D  GetBackBufferGPUTexture()
        {
            Texture2D pTexture2D            = null;
            lock (m_oSyncRoot)
            {
                SharpDX.Direct3D11.Texture2DDescription desc = new Texture2DDescription
                {
                    CpuAccessFlags          = CpuAccessFlags.None,
                    BindFlags               = BindFlags.ShaderResource,
                    Format                  = Format.B8G8R8A8_UNorm,
                    Width                   = ActiveBackBuffer.Description.Width,
                    Height                  = ActiveBackBuffer.Description.Height,
                    OptionFlags             = ResourceOptionFlags.None,
                    MipLevels               = 1,
                    ArraySize               = 1,
                    SampleDescription       =
                                            {
                                                                         Count = 1,
                                                                         Quality = 0
                                            },
                    Usage                   = ResourceUsage.Default
                };
                pTexture2D                  = new Texture2D(Device, desc);
                ResolveBackbuffer(pTexture2D);
            }
            return pTexture2D;
        }
        /// <summary>
        /// A multisampled source (Count above 1, such as 4) must be resolved, while a single-sample
        /// source is copied directly; both paths need the destination to match the source's size
        /// and format.
        /// </summary>
        private void ResolveBackbuffer(Texture2D resolvedTexture)
        {
            // Resolve multisampling into a binding texture
            if (m_oSampleDescription.Count > 1)
            {
                m_oDeviceContext.ResolveSubresource(ActiveBackBuffer, 0, resolvedTexture,
                    0, resolvedTexture.Description.Format);
            }
            else
            {
                m_oDeviceContext.CopyResource(ActiveBackBuffer, resolvedTexture);
            }
        }
    }
}
