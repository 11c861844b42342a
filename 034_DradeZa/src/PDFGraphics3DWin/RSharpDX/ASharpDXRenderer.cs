/*
 * Provides an abstract Direct3D 11 renderer built on SharpDX, and leaves device creation, the main
 * render target and back-buffer access to derived classes. InitDirect3D runs under m_oSyncRoot: it
 * disposes any old device and calls LoadDevice, then picks the feature-level 9 or full shader set.
 * It goes on to create the matrix and material constant buffers, initialize lighting and device
 * settings, bind buffers and a sampler to fixed slots, and finally call LoadRenderTarget. Each
 * frame, BeginFrame stores the view-projection matrix and camera position and clears the active
 * targets; per-object draws then upload matrices through SetWorldMatrix, which reads those stored
 * values. The overlay methods swap m_oViewProj and m_oCamPos for a projection of their own, draw,
 * restore both, and push the clip planes back. While PrepareOffscreenBuffer's textures exist, the
 * Active properties send clears and targets to them, and ToImage and TextureToImage read pixels
 * back through a staging copy.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using MapFlags = SharpDX.Direct3D11.MapFlags;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using static DradeZa.PDFGraphics3D.Lighting3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// Shared Direct3D 11 logic for the 3D renderers. Derived classes must implement LoadDevice,
    /// LoadRenderTarget, DisposeRenderTarget, GetBackBufferGPUTexture, SampleDescription and
    /// ImmediateSyncRoot. Most calls on the device context in this class are wrapped in lock
    /// (m_oSyncRoot), so a caller from another thread must take the same lock.
    /// </summary>
    public abstract class ASharpDXRenderer : A3DRenderer
    {
       
        #region Member Variables
        // main device and context
        protected SharpDX.Direct3D11.Device m_oDevice;
        /// <summary>
        /// This is the context every draw state is set on, and ImmediateContext returns it unless a
        /// derived class overrides that property. Dispose releases it before m_oDevice.
        /// </summary>
        protected DeviceContext m_oDeviceContext;

        // target texture
        protected Texture2D m_oBackBuffer;
        protected RenderTargetView m_oRenderView;
        protected Texture2D m_oDepthBuffer;
        protected DepthStencilView m_oDepthView;
        /// <summary>
        /// X, Y, MinZ and MaxZ are read from this viewport. PrepareOffscreenBuffer replaces it with
        /// one sized to the offscreen target, and CleanUpOffscreenBuffer with one sized to the main
        /// back buffer.
        /// </summary>
        protected ViewportF m_oViewport;

        // offscreen texture
        protected Texture2D m_oOffscreenBackBuffer;
        /// <summary>
        /// These four fields are non-null only between PrepareOffscreenBuffer and
        /// CleanUpOffscreenBuffer. While they are set, the Active properties return them in place
        /// of the main target fields.
        /// </summary>
        protected RenderTargetView m_oOffscreenRenderView;
        protected Texture2D m_oOffscreenDepthBuffer;
        protected DepthStencilView m_oOffscreenDepthView;

        // camera
        protected Vector4 m_oCamPos;
        /// <summary>
        /// Set to view times projection in BeginFrame (row-vector order). The overlay draw methods
        /// swap it out for a while, and SetWorldMatrix and the clip plane calls read whatever value
        /// it holds at the time.
        /// </summary>
        protected Matrix m_oViewProj;

        // constant buffers
        protected SharpDX.Direct3D11.Buffer m_oMatrixBuffer;
        /// <summary>
        /// Bound to pixel shader sampler slot 0, the slot whose texture BeginShader sets or clears.
        /// </summary>
        protected SamplerState m_oSamplerState;
        /// <summary>
        /// Bound to constant buffer slot 1 in every stage that InitDirect3D binds it to.
        /// SetMaterialBuffer and BeginShader overwrite the whole buffer on each call.
        /// </summary>
        protected SharpDX.Direct3D11.Buffer m_oMaterialBuffer;

        // shaders
        protected SharpDXShaderBank m_oShaderBank;

        /// <summary>
        /// The istance Driver of the Device
        /// </summary>
        protected DriverType m_eDriverType = DriverType.Warp;

        protected static int RESOLUTION_LIMIT = 3000;
        #endregion

        #region Structures
        /// <summary>
        /// Structuure for the material buffer
        /// </summary>
        protected struct Material
        {
            public Color4 Diffuse;
            public Color4 Specular;
            public Color4 Emissive;
            public Color4 Ambient;
            public float Power;
            /// <summary>
            /// This field and the two after Power are floats that the code sets only to 1 or 0,
            /// used as flags the shader can read.
            /// </summary>
            public float BackfaceLightingEnabled;

            public float TextureEnabled;
            public float TextureReplace;
            /// <summary>
            /// Filled in BeginShader from the texture item's transform only when a texture is
            /// bound; otherwise it stays all zeros.
            /// </summary>
            public Matrix TextureTransform;
        }
        
        /// <summary>
        /// Written by SetWorldMatrix and SetWorldViewProjection. Two Matrix fields and a Vector4
        /// make 144 bytes, so the size again fits the 16-byte unit.
        /// </summary>
        protected struct MatrixBuffer
        {
            public Matrix WorldViewProj;
            public Matrix World;
            public Vector4 CamPos;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets resource used for locking
        /// </summary>
        public abstract object ImmediateSyncRoot { get; }

        /// <summary>
        /// The offscreen color texture and its depth texture both take this value, so their sample
        /// counts match, as a render target and depth view bound together must.
        /// </summary>
        protected abstract SampleDescription SampleDescription { get; }

        /// <summary>
        /// Must leave m_oDevice and m_oDeviceContext set when it returns true, because InitDirect3D
        /// reads m_oDevice.FeatureLevel and binds buffers on the context right afterwards. A false
        /// return makes InitDirect3D return false before anything else is created.
        /// </summary>
        protected abstract bool LoadDevice();

        protected abstract void DisposeRenderTarget();

        /// <summary>
        /// InitDirect3D calls this last, with the stored width and height. ReloadOutputBuffers
        /// calls it after DisposeRenderTarget, with the new size.
        /// </summary>
        protected abstract void LoadRenderTarget(int pWidth, int pHeight);

        /// <summary>
        /// ToImage wraps the returned texture in a using block and disposes it, so each call must
        /// hand back a texture the caller may dispose. CopyResource into the staging copy also
        /// needs it to be single-sampled B8G8R8A8 at its reported size.
        /// </summary>
        public abstract Texture2D GetBackBufferGPUTexture();

        /// <summary>
        /// This property and the three below it fall back to the main target fields once
        /// Utilities.Dispose has set the offscreen fields to null in CleanUpOffscreenBuffer.
        /// </summary>
        protected Texture2D ActiveBackBuffer
        {
            get { return (m_oOffscreenBackBuffer != null) ? m_oOffscreenBackBuffer : m_oBackBuffer; }
        }

        protected RenderTargetView ActiveRenderView
        {
            get { return (m_oOffscreenRenderView != null) ? m_oOffscreenRenderView : m_oRenderView; }
        }

        protected Texture2D ActiveDepthBuffer
        {
            get { return (m_oOffscreenDepthBuffer != null) ? m_oOffscreenDepthBuffer : m_oDepthBuffer; }
        }

        protected DepthStencilView ActiveDepthView
        {
            get { return (m_oOffscreenDepthView != null) ? m_oOffscreenDepthView : m_oDepthView; }
        }
        #endregion

        internal Vector4 CamPos
        {
            get { return this.m_oCamPos; }
            set { this.m_oCamPos = value; }
        }
        /// <summary>
        /// Set by InitDirect3D and ReloadOutputBuffers, and moved between the offscreen size and
        /// the main back buffer size by PrepareOffscreenBuffer and CleanUpOffscreenBuffer. Width
        /// and Height therefore follow whichever target is active.
        /// </summary>
        private int m_iWidth;
        private int m_iHeight;
        protected SharpDXLighting m_oLighting;
        protected SharpDXFactory m_oFactory;
        protected SharpDXDeviceSettings m_oDeviceSettings;
        protected SharpDXEdgeRenderer m_oEdgeRenderer;
        /// <summary>
        /// True for any feature level below 10_0. It selects the level-9 shaders, the edge
        /// renderer, the constant buffer slot layout and the D24S8 depth format.
        /// </summary>
        protected bool m_bIsFeatureLevel9;
        /// <summary>
        /// Set only at the end of InitDirect3D's locked setup, after LoadRenderTarget succeeds. The
        /// early-return test also needs a live device, so after Dispose nulls m_oDevice the next
        /// InitDirect3D runs the full setup.
        /// </summary>
        private bool _isInitialized;

        public SharpDX.Direct3D11.Device Device
        {
            get { return m_oDevice; }
        }

        public DeviceContext Context
        {
            get { return m_oDeviceContext; }
        }

        public virtual DeviceContext ImmediateContext
        {
            get { return m_oDeviceContext; }
        }

        public override int X
        {
            get { return (int)m_oViewport.X; }
        }

        public override int Y
        {
            get { return (int)m_oViewport.Y; }
        }

        public override int Width
        {
            get { return m_iWidth; }
        }

        public override int Height
        {
            get { return m_iHeight; }
        }

        public override float MinZ
        {
            get { return m_oViewport.MinDepth; }
        }

        public override float MaxZ
        {
            get { return m_oViewport.MaxDepth; }
        }

        public override A3DLighting Lighting
        {
            get { return m_oLighting; }
        }

        public override A3DFactory Factory
        {
            get { return m_oFactory; }
        }

        public bool IsFeatureLevel9 { get { return m_bIsFeatureLevel9; } }

        /// <summary>
        /// Only a device at exactly Level_9_1 is limited to 65535 vertices per buffer. Levels 9_2
        /// and 9_3, a missing device and all higher levels return uint.MaxValue.
        /// </summary>
        public uint MaxVertexCountPerBuffer
        {
            get
            {
                uint result = uint.MaxValue;
                if (this.Device != null && this.Device.FeatureLevel == FeatureLevel.Level_9_1)
                {
                    result = UInt16.MaxValue;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns 65535 only for a Level_9_1 device. Every other case, including a missing device,
        /// returns -1, so callers must treat a negative value separately from a count.
        /// </summary>
        public int MaxPrimitiveCount
        {
            get
            {
                int result = -1;
                if (this.Device != null && this.Device.FeatureLevel == FeatureLevel.Level_9_1)
                {
                    result = UInt16.MaxValue;
                }
                return result;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pScene">Associated 3D scene</param>
        /// <param name="font">font to use for 3D text</param>
        public ASharpDXRenderer(Scene3D pScene, IBBFont font) : base(pScene, font)
        {
            m_oFactory = new SharpDXFactory(this);
            m_oLighting = new SharpDXLighting(this);
            m_oDeviceSettings = new SharpDXDeviceSettings(this);
        }

        /// <summary>
        /// The method is idempotent, since the Disposed flag is checked inside the lock. Views go
        /// before the textures they reference, helpers and constant buffers go next, and the
        /// context goes before the device. Utilities.Dispose sets each field to null, so later null
        /// checks such as m_oDeviceContext != null see the renderer as gone.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            lock (m_oSyncRoot)
            {
                if (Disposed)
                    return;

                PDFUtil.Report.Msg("Disposing 3D render");

                SharpDX.Utilities.Dispose(ref m_oSamplerState);
                SharpDX.Utilities.Dispose(ref m_oDepthView);
                SharpDX.Utilities.Dispose(ref m_oDepthBuffer);
                SharpDX.Utilities.Dispose(ref m_oRenderView);
                SharpDX.Utilities.Dispose(ref m_oBackBuffer);

                SharpDX.Utilities.Dispose(ref m_oEdgeRenderer);

                SharpDX.Utilities.Dispose(ref m_oDeviceSettings);

                SharpDX.Utilities.Dispose(ref m_oLighting);

                SharpDX.Utilities.Dispose(ref m_oShaderBank);

                SharpDX.Utilities.Dispose(ref m_oMaterialBuffer);
                SharpDX.Utilities.Dispose(ref m_oMatrixBuffer);

                m_oDeviceSettings?.Dispose();
                m_oDeviceSettings = null;

                SharpDX.Utilities.Dispose(ref m_oDeviceContext);
                SharpDX.Utilities.Dispose(ref m_oDevice);

                // The scene's render state is told only after the GPU objects are released, so it
                // sees a renderer whose device fields are already null.
                if (m_oScene?.RenderState != null)
                {
                    m_oScene.RenderState.RendererDisposed(this);
                }

                Disposed = true;
                // LoadStatus becomes Disposed even when the renderer never finished loading.
                LoadStatus = Load3DStatus.Disposed;

                PDFUtil.Report.Msg("Disposed 3D render");
            }
        }
        public override bool IsInitialized => _isInitialized;

        /// <summary>
        /// Initializes the device context 
        /// </summary>
        /// <param name="pWidth">Pixel width of device</param>
        /// <param name="pHeight">Pixel height of device</param>
        public override bool InitDirect3D(int pWidth, int pHeight, bool pToBitmap, out bool pRemeshRequired)
        {
            // If the renderer is not loading, a remesh is needed when there is no scene, no part
            // group, or this renderer is not in the scene's renderer list. The null checks
            // short-circuit, so a null scene never reaches SceneData.
            pRemeshRequired = (LoadStatus != Load3DStatus.Loading &&
                               (m_oScene == null || m_oScene.PartGroup == null ||
                                !m_oScene.SceneData.Renderers.Contains(this)));
            try
            {
                lock (m_oSyncRoot)
                {
                    // On this early return, pRemeshRequired keeps the value computed above.
                    if (m_oDevice != null && !m_oDevice.IsDisposed && _isInitialized)
                    {
                        //already initialized
                        return true;
                    }

                    m_iWidth = pWidth;
                    m_iHeight = pHeight;
                    pRemeshRequired = true; //we have to re-mesh every time when we change the renderer or we're going to lose content

                    // A device left by a cancelled or failed setup is released, so LoadDevice
                    // builds a new one.
                    SharpDX.Utilities.Dispose(ref m_oDeviceContext);
                    SharpDX.Utilities.Dispose(ref m_oDevice);
                    if (!LoadDevice())
                    {
                        return false;
                    }

                    PDFUtil.Report.Msg("3D Device Feature Level: " + m_oDevice.FeatureLevel);

                    // Level 9_1, 9_2 and 9_3 all count as feature level 9 here.
                    m_bIsFeatureLevel9 = m_oDevice.FeatureLevel < FeatureLevel.Level_10_0;
                    // Checked after the device exists, so a cancel requested during LoadDevice
                    // stops setup here. The finally block then turns LoadingCanceled into
                    // Canceled.
                    if (LoadStatus == Load3DStatus.LoadingCanceled)
                    {
                        return false;
                    }

                    // Load shaders
                    m_oShaderBank = new SharpDXShaderBank(m_oDevice);
                    // The shader bank must be initialized with the set that matches the feature
                    // level just read, before any SetShader call can bind from it.
                    if (m_bIsFeatureLevel9)
                    {
                        m_oShaderBank.InitializeFL9();
                    }
                    else
                    {
                        m_oShaderBank.Initialize();
                    }

                    // creation of buffers
                    m_oMatrixBuffer = new SharpDX.Direct3D11.Buffer(m_oDevice, SharpDX.Utilities.SizeOf<MatrixBuffer>(), ResourceUsage.Default, BindFlags.ConstantBuffer,CpuAccessFlags.None, ResourceOptionFlags.None, 0);
                    // Both constant buffers use Default usage with no CPU access, so their
                    // contents change only through UpdateSubresource. Their sizes come from the
                    // structs, so a change to a struct resizes its buffer.
                    m_oMaterialBuffer = new SharpDX.Direct3D11.Buffer(m_oDevice, SharpDX.Utilities.SizeOf<Material>(), ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);

                    // Lighting and device settings are initialized here because the bindings below
                    // read their LightsBuffer and ClipPlaneBuffer.
                    m_oLighting.Initialize();

                    m_oDeviceSettings.Initialize();

                    // Feature level 9 has no geometry shader stage, so material and lights go to
                    // the vertex and pixel shaders. From level 10 up, the vertex shader gets only
                    // the matrix and clip plane buffers, and the geometry and pixel shaders get
                    // material and lights. Slots stay fixed either way: 0 matrix, 1 material, 2
                    // lights, 3 clip planes.
                    if (m_bIsFeatureLevel9)
                    {
                        // The edge renderer is created only on this path. FinalizeModel and Resize
                        // use it only when it is non-null.
                        m_oEdgeRenderer = new SharpDXEdgeRenderer(this);
                        m_oDeviceContext.VertexShader.SetConstantBuffer(0, m_oMatrixBuffer);
                        m_oDeviceContext.VertexShader.SetConstantBuffer(1, m_oMaterialBuffer);
                        m_oDeviceContext.VertexShader.SetConstantBuffer(2, m_oLighting.LightsBuffer);
                        m_oDeviceContext.VertexShader.SetConstantBuffer(3, m_oDeviceSettings.ClipPlaneBuffer);
                    
                        m_oDeviceContext.PixelShader.SetConstantBuffer(0, m_oMatrixBuffer);
                        m_oDeviceContext.PixelShader.SetConstantBuffer(1, m_oMaterialBuffer);
                        m_oDeviceContext.PixelShader.SetConstantBuffer(2, m_oLighting.LightsBuffer);
                    }
                    else
                    {
                        m_oDeviceContext.VertexShader.SetConstantBuffer(0, m_oMatrixBuffer);
                        m_oDeviceContext.VertexShader.SetConstantBuffer(3, m_oDeviceSettings.ClipPlaneBuffer);
                        
                        m_oDeviceContext.GeometryShader.SetConstantBuffer(1, m_oMaterialBuffer);
                        m_oDeviceContext.GeometryShader.SetConstantBuffer(2, m_oLighting.LightsBuffer);

                        m_oDeviceContext.PixelShader.SetConstantBuffer(1, m_oMaterialBuffer);
                        m_oDeviceContext.PixelShader.SetConstantBuffer(2, m_oLighting.LightsBuffer);
                    }

                    // Trilinear filtering with wrapping on all axes. The -1 LOD bias makes
                    // sampling pick one mip level finer than the default choice, and MaximumLod
                    // float.MaxValue leaves every mip level reachable.
                    var oSamplerDesc = new SamplerStateDescription
                                       {
                                           Filter = Filter.MinMagMipLinear,
                                           AddressU = TextureAddressMode.Wrap,
                                           AddressV = TextureAddressMode.Wrap,
                                           AddressW = TextureAddressMode.Wrap,
                                           MipLodBias = -1f,
                                           MaximumAnisotropy = 1,
                                           ComparisonFunction = Comparison.Always,
                                           BorderColor = new RawColor4(0, 0, 0, 0),
                                           MinimumLod = 0,
                                           MaximumLod = float.MaxValue
                                       };
                    m_oSamplerState = new SamplerState(m_oDevice, oSamplerDesc);
                    m_oDeviceContext.PixelShader.SetSampler(0, m_oSamplerState);

                    // The render target is built last, with the size stored above. If it throws,
                    // _isInitialized stays false, so the next call retries the full setup.
                    LoadRenderTarget(m_iWidth, m_iHeight);
                    _isInitialized = true;
                }

                // Any LoadStatus other than Ready, Loading or Empty gives false here, even after
                // the setup above completed.
                if (LoadStatus == Load3DStatus.Ready || LoadStatus == Load3DStatus.Loading || LoadStatus == Load3DStatus.Empty)
                {
                    //All good, we can continue on
                    return true;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns and exceptions, which are not
                // caught and so reach the caller. A cancel seen during setup ends as Canceled.
                if (LoadStatus == Load3DStatus.LoadingCanceled)
                    LoadStatus = Load3DStatus.Canceled;
            }
            return false;
        }

        /// <summary>
        /// Checks the highest MSAA level (8x, 4x or 2x) the device supports
        /// After it check the driver type, and if is unknow try to create a Hardware or Warp Device
        /// </summary>
        /// <returns>A SampleDescription </returns>
        protected SampleDescription CheckMultisampleAndDeviceTypeSupport()
        {
            SharpDX.Direct3D11.Device d = null;

            if (APreferences.Keg.Annotation3DRenderingEngine == APreferences.RenderingEngine3D.DirectX11Hardware)
            {
                //If the driver type is set to Automatic, we given an order to set 
                //The Hardware driver type
                try
                {
                    this.m_eDriverType = DriverType.Hardware;
                    d = new SharpDX.Direct3D11.Device(m_eDriverType);
                }
                catch (Exception)
                {
                    PDFUtil.Report.Msg("Failed to create hardware device");
                }
            }
            //We try for the Warp
            if (d == null)
            {
                try
                {
                    if (APreferences.Keg.Annotation3DRenderingEngine <= APreferences.RenderingEngine3D.DirectX11Software)
                    {
                        this.m_eDriverType = DriverType.Warp;
                        d = new SharpDX.Direct3D11.Device(m_eDriverType);
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Msg("Failed to create warp device");
                    PDFUtil.Report.ErrSilent(e);
                }
            }

            //We switch to the default value of the Sample Description
            SampleDescription sampleDesc = new SampleDescription(1, 0);
            //Checking for AntiAlliasing support
            if (d != null)
            {
                // A nonzero level count means the sample count is supported, and the highest
                // usable quality is that count minus one. For example, 17 quality levels at 8
                // samples give Count 8 and Quality 16; if 8 returns 0 the code tries 4 and then 2,
                // and stays at 1 sample when none works.
                int q = d.CheckMultisampleQualityLevels(Format.B8G8R8A8_UNorm, 8);
                if (q != 0)
                {
                    sampleDesc.Count = 8;
                    sampleDesc.Quality = Math.Max(0, q - 1);
                }
                else
                {
                    q = d.CheckMultisampleQualityLevels(Format.B8G8R8A8_UNorm, 4);
                    if (q != 0)
                    {
                        sampleDesc.Count = 4;
                        sampleDesc.Quality = Math.Max(0, q - 1);
                    }
                    else
                    {
                        q = d.CheckMultisampleQualityLevels(Format.B8G8R8A8_UNorm, 2);
                        if (q != 0)
                        {
                            sampleDesc.Count = 2;
                            sampleDesc.Quality = Math.Max(0, q - 1);
                        }
                    }
                }
                d?.Dispose();
            }
            return sampleDesc;
        }
        
        /// <summary>
        /// Creates a B8G8R8A8 color texture and a depth texture of the given size, then binds them
        /// with a matching viewport. Until CleanUpOffscreenBuffer runs, Width and Height report
        /// this size. It needs an initialized device, since it reads Device and m_bIsFeatureLevel9.
        /// </summary>
        public override void PrepareOffscreenBuffer(int pWidth, int pHeight)
        {
            var texDesc = new Texture2DDescription()
                          {
                              Width = pWidth,
                              Height = pHeight,
                              BindFlags = BindFlags.RenderTarget,
                              CpuAccessFlags = CpuAccessFlags.None,
                              Format = SharpDX.DXGI.Format.B8G8R8A8_UNorm,
                              OptionFlags = ResourceOptionFlags.None,
                              Usage = ResourceUsage.Default,
                              SampleDescription = SampleDescription,
                              MipLevels = 1,
                              ArraySize = 1
                          };
            m_oOffscreenBackBuffer = new Texture2D(Device, texDesc);
            m_oOffscreenRenderView = new RenderTargetView(Device, m_oOffscreenBackBuffer);

            // prepare depth buffer
            m_oOffscreenDepthBuffer = new Texture2D(Device, new Texture2DDescription()
                                                            {
                                                                Format = (m_bIsFeatureLevel9) ? SharpDX.DXGI.Format.D24_UNorm_S8_UInt : SharpDX.DXGI.Format.D32_Float_S8X24_UInt,
                                                                ArraySize = 1,
                                                                MipLevels = 1,
                                                                Width = pWidth,
                                                                Height = pHeight,
                                                                SampleDescription = SampleDescription,
                                                                Usage = ResourceUsage.Default,
                                                                BindFlags = BindFlags.DepthStencil,
                                                                CpuAccessFlags = CpuAccessFlags.None,
                                                                OptionFlags = ResourceOptionFlags.None
                                                            });
            // The depth texture above uses D24_UNorm_S8_UInt at feature level 9 and
            // D32_Float_S8X24_UInt otherwise. It copies the color texture's size and sample
            // description so the output merger can bind the two together.
            m_oOffscreenDepthView = new DepthStencilView(Device, m_oOffscreenDepthBuffer);
            // The textures are created outside the lock, and only the size fields and the context
            // bindings are changed inside it.
            lock (m_oSyncRoot)
            {
                m_iWidth = pWidth;
                m_iHeight = pHeight;
                m_oViewport = new ViewportF(0, 0, m_iWidth, m_iHeight);
                m_oDeviceContext.Rasterizer.SetViewport(m_oViewport);
                m_oDeviceContext.OutputMerger.SetTargets(m_oOffscreenDepthView, m_oOffscreenRenderView);
            }
        }
        
        /// <summary>
        /// Takes its size back from the main back buffer's description, so m_oBackBuffer must
        /// exist. The main targets are rebound before the offscreen resources are disposed, so the
        /// context no longer points at views that are being released.
        /// </summary>
        public override void CleanUpOffscreenBuffer()
        {
            //reset targets
            lock (m_oSyncRoot)
            {
                m_iWidth = m_oBackBuffer.Description.Width;
                m_iHeight = m_oBackBuffer.Description.Height;
                
                m_oViewport = new ViewportF(0, 0, m_iWidth, m_iHeight);
                m_oDeviceContext.Rasterizer.SetViewport(m_oViewport);
                m_oDeviceContext.OutputMerger.SetTargets(m_oDepthView, m_oRenderView);
            }
            //Clear old targets
            SharpDX.Utilities.Dispose(ref m_oOffscreenBackBuffer);
            SharpDX.Utilities.Dispose(ref m_oOffscreenRenderView);
            SharpDX.Utilities.Dispose(ref m_oOffscreenDepthBuffer);
            SharpDX.Utilities.Dispose(ref m_oOffscreenDepthView);
            
        }

        #region Conversion functions
        /// <summary>
        /// Convert BB color to SharpDX color
        /// </summary>
        /// <param name="pColor"></param>
        /// <returns></returns>
        protected Color4 ToColor4(BBColor pColor)
        {
            return new Color4(((float)pColor.R) / 255, ((float)pColor.G) / 255, ((float)pColor.B) / 255, ((float)pColor.A) / 255);
        }
        #endregion

        #region Render Mode

        /// <summary>
        /// Rebinds whichever targets are active, offscreen if prepared and main otherwise, after
        /// code that bound targets of its own.
        /// </summary>
        internal void ResetRenderTarget()
        {
            lock (m_oSyncRoot)
            {
                m_oDeviceContext.OutputMerger.SetTargets(ActiveDepthView, ActiveRenderView);
            }
        }
        /// <summary>
        /// Unlike SetShader, this takes no lock on m_oSyncRoot before calling the shader bank.
        /// </summary>
        internal void LockShaders(bool pLock)
        {
            if (pLock)
            {
                m_oShaderBank.LockShaders();
            }
            else
            {
                m_oShaderBank.UnlockShaders();
            }
        }
        internal void SetShader(SharpDXShaderBank.ShaderType pType)
        {
            lock (m_oSyncRoot)
            {
                m_oShaderBank.SetShader(m_oDeviceContext, pType);
            }
        }

        internal void SwitchToOutlineShader(SharpDXShaderBank.ShaderType pType)
        {
            lock (m_oSyncRoot)
            {
                m_oShaderBank.SwitchToOutlineShader(m_oDeviceContext, pType);
            }
        }
        
        internal void SetPointShader(SharpDXShaderBank.ShaderType pType)
        {
            lock (m_oSyncRoot)
            {
                m_oShaderBank.SetPointShader(m_oDeviceContext, pType);
            }
        }
        #endregion
        /// <summary>
        /// The camera position is found by passing the origin through the inverse view matrix,
        /// which gives the eye point in world space. m_oViewProj is assigned before
        /// UpdateClipPlanes runs, because the clip planes are transformed with it.
        /// </summary>
        public override void BeginFrame(RenderState3D pRenderState)
        {
            Matrix lViewMatrix = ConvertToSharpDX(pRenderState.View);
            Matrix lProjectionMatrix = ConvertToSharpDX(pRenderState.Projection.Matrix);

            Matrix lViewProj;
            Matrix.Multiply(ref lViewMatrix, ref lProjectionMatrix, out lViewProj);

            m_oViewProj = lViewProj;
            m_oCamPos = Vector3.Transform(Vector3.Zero, Matrix.Invert(lViewMatrix));

            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    // Only depth is cleared, to 1.0; the stencil flag is not passed, so stencil
                    // contents stay as they were.
                    m_oDeviceContext.ClearDepthStencilView(ActiveDepthView, DepthStencilClearFlags.Depth, 1f, 0);
                    m_oDeviceContext.ClearRenderTargetView(ActiveRenderView, ToColor4(pRenderState.BackgroundColorForClear));
                }
            }
            m_oLighting.UpdateHeadLight(pRenderState);
            m_oDeviceSettings.UpdateClipPlanes(m_oViewProj);
        }

        /// <summary>
        /// Does nothing outside outline mode. In outline mode, feature level 9 draws edges through
        /// the edge renderer, and the scene's outline finish step runs for every feature level.
        /// </summary>
        public override void FinalizeModel(RenderState3D pRenderState)
        {
            if (pRenderState.InOutlineMode)
            {
                if (m_bIsFeatureLevel9 && m_oEdgeRenderer != null)
                {
                    m_oEdgeRenderer.RenderEdges(pRenderState);
                }
                pRenderState.Scene.FinalizeOutlineRendering(pRenderState);
            }
        }

        public override void UpdateRenderModePass1(SceneNode pPart, RenderState3D pRenderState)
        {
            m_oDeviceSettings.UpdateRenderModePass1(pPart, pRenderState);
        }

        public override bool UpdateRenderModePass2(SceneNode pPart, RenderState3D pRenderState)
        {
            return m_oDeviceSettings.UpdateRenderModePass2(pPart, pRenderState);
        }

        /// <summary>
        /// Turns ambient light off before the overlay settings are applied.
        /// </summary>
        public override void InitializeInSceneOverlay(RenderState3D pRenderState)
        {
            m_oLighting.SetAmbientLight(0);
            m_oDeviceSettings.InitializeInSceneOverlay(pRenderState);
        }

        public override void EnableDepthBuffer(bool pEnable)
        {
            m_oDeviceSettings.EnableDepthTesting(pEnable);
        }

        public void EnableDepthWrite(bool pEnable)
        {
            m_oDeviceSettings.EnableDepthWrite(pEnable);
        }

        public void EnableBlending(bool pEnable)
        {
            m_oDeviceSettings.EnableBlending(pEnable);
        }

        /// <summary>
        /// Only Diffuse is set, so every other material field uploads as zero, including
        /// TextureEnabled, Power and BackfaceLightingEnabled. The whole material buffer is
        /// overwritten.
        /// </summary>
        public void SetMaterialBuffer(BBColor pColor)
        { 
            var lMaterial = new Material();
            var colour = new BBColor4(pColor.ToArgb());
            lMaterial.Diffuse = new Color4(colour.Red, colour.Green, colour.Blue, colour.Alpha);
            lock (m_oSyncRoot)
            {
                m_oDeviceContext.UpdateSubresource(ref lMaterial, m_oMaterialBuffer);
            }
        }

        public override void ClearDepthBuffer(RenderState3D pRenderState)
        {
            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    m_oDeviceContext.ClearDepthStencilView(ActiveDepthView, DepthStencilClearFlags.Depth, 1f, 0);
                }
            }
        }

        /// <summary>
        /// The color is packed with ToRgba and unpacked by the Color4 constructor that takes a
        /// packed integer.
        /// </summary>
        public void ClearRenderTarget(BBColor4 pColor)
        {
            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    m_oDeviceContext.ClearRenderTargetView(ActiveRenderView, new Color4(pColor.ToRgba()));
                }
            }
        }

        /// <summary>
        /// Reapplies the stored fill mode, because the overlay methods may have set Solid during
        /// the frame.
        /// </summary>
        public override void EndFrame(RenderState3D pRenderState, Boolean pToImage)
        {
            // Restore Rasterizer State
            if (m_oDeviceContext != null)
            {
                m_oDeviceSettings.SetFillMode(m_oDeviceSettings.CurrentFillMode);
            }
        }

        /// <summary>
        /// Draws a message in a fixed screen position by swapping in a UCS projection. With Height
        /// 800, a font size of 12 and a scale factor of 1, lScale = 400/800*12 = 6. The view volume
        /// planes, camera and clip state are all restored before it returns.
        /// </summary>
        public override void DrawMessage(SceneNode pPartMessage, RenderState3D pRenderState, float pFontSize)
        {
            if (m_oDevice != null && pPartMessage != null)
            {
                //Take message parts and place in flow at a fixed location in pixels
                float lScale = (400f / Height) * (pFontSize * FormsUtil.ScaleFactorHiRes);
                float lWidthHeightAspect = (float)Width / Height;
                // The matrix scales first and then translates, in row-vector order. At 1600x800
                // the aspect is 2, so the translation is (200*2-10, 172, 25) = (390, 172, 25).
                Matrix lLoc = Matrix.Scaling(lScale, lScale, 1) * Matrix.Translation(200 * lWidthHeightAspect - 10, 172, 25);  //place message near the top left corner of the camera

                // Disable culling while drawing texts
                m_oDeviceSettings.SetFillMode(FillMode.Solid);
                Lighting.UCSLightingOn();
                // Clip planes are turned off so the message cannot be cut away;
                // PushClippingInfoToRenderer at the end reapplies them.
                DisableClipPlane();

                // The render state's view volume planes are set to null while the message parts
                // draw and put back right after.
                var lastPlanes = pRenderState.ViewVolumePlanes;
                pRenderState.ViewVolumePlanes = null;

                // Save current 3D view
                Vector4 lCamPos = m_oCamPos;
                Matrix lViewProj = m_oViewProj;

                Matrix lUCSProj = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);

                // SetWorldMatrix multiplies by m_oViewProj, so while this value is in place every
                // part drawn is placed by lLoc and the UCS projection.
                m_oViewProj = Matrix.Multiply(lLoc, lUCSProj);
                // The point (0, 0, -2000) is mapped through the inverse of lLoc to give the camera
                // position the shaders see during this draw.
                m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000.0f, Matrix.Invert(lLoc));

                if (pPartMessage != null)
                    pPartMessage.DrawParts(1, pRenderState, false);

                pRenderState.ViewVolumePlanes = lastPlanes;

                // Restore Current view
                m_oViewProj = lViewProj;
                m_oCamPos = lCamPos;

                // Restore Rasterizer State
                m_oDeviceSettings.SetFillMode(m_oDeviceSettings.CurrentFillMode);
                Lighting.LightingReset();

                //Have to update the clip plane state again as it might have been reset during the UCS
                pRenderState.CrossSectionManager.PushClippingInfoToRenderer(this);
            }
        }

        /// <summary>
        /// Clears depth first so the UCS triad draws over the scene instead of being hidden by it.
        /// It keeps only the rotation of the view, so the triad turns with the camera but stays in
        /// one place on screen.
        /// </summary>
        public override void DrawUCS(SceneNode pPartUCS, RenderState3D pRenderState, float pAspect)
        {
            if (pPartUCS != null)
            {
                ClearDepthBuffer(pRenderState);
                // Disable culling while drawing texts
                m_oDeviceSettings.SetFillMode(FillMode.Solid);
                m_oLighting.UCSLightingOn();
                DisableClipPlane();

                // Save current 3D view
                var camPos = m_oCamPos;
                var viewProj = m_oViewProj;

                float s = 400;
                float size = 25;

                // With s = 400 and size = 25 the offset is (200*aspect - 25, -175, 25); for aspect
                // 1.5 that is (275, -175, 25).
                BBMatrix44 rot = MatrixUtil.GetRotationOnly(pRenderState.View) * BBMatrix44.Translation((s / 2) * pAspect - size, -s / 2 + size, size);
                Matrix tmp = ConvertToSharpDX(rot);
                Matrix lUCSProj = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);

                Matrix.Multiply(ref tmp, ref lUCSProj, out m_oViewProj);
                m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000.0f, Matrix.Invert(tmp));

                pPartUCS.DrawParts(1, pRenderState, false);
                // Restore Current view
                m_oViewProj = viewProj;
                m_oCamPos = camPos;

                // Restore Rasterizer State
                m_oDeviceSettings.SetFillMode(m_oDeviceSettings.CurrentFillMode);
                m_oLighting.LightingReset();
                
                pRenderState.CrossSectionManager.PushClippingInfoToRenderer(this);
            }
        }

        /// <summary>
        /// A zero width or height throws before the try block, so that ArgumentException reaches
        /// the caller. Other errors are reported and swallowed. Buffers are rebuilt only when the
        /// adjusted size differs from the main back buffer's, which must exist whenever a device
        /// does.
        /// </summary>
        public override void Resize(int pWidth, int pHeight)
        {
            if (pWidth == 0 || pHeight == 0)
            {
                throw new ArgumentException("pWidth and pHeight parameters must be non-zero");
            }

            try
            {
                if (m_oDevice != null)
                {
                    int bbwidth, bbheight;
                    AdjustWidthHeight(pWidth, pHeight, out bbwidth, out bbheight);

                    if (bbwidth != m_oBackBuffer.Description.Width || bbheight != m_oBackBuffer.Description.Height)
                    {
                        ReloadOutputBuffers(bbwidth, bbheight);
                    }

                    if (m_oEdgeRenderer != null)
                    {
                        m_oEdgeRenderer.OnResize();
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

        }

        /// <summary>
        /// Takes no lock. The new size is stored before LoadRenderTarget runs, so Width and Height
        /// already hold it during the reload.
        /// </summary>
        protected void ReloadOutputBuffers(int bbwidth, int bbheight)
        {
            DisposeRenderTarget();
            m_iWidth = bbwidth;
            m_iHeight = bbheight;
            LoadRenderTarget(bbwidth, bbheight);
        }
 
        /// <summary>
        /// Draws each part of the group at its projected screen location in the UCS space. Each
        /// item's parent position is changed for the draw and put back afterwards. A null or
        /// invisible group returns before any state is changed.
        /// </summary>
        public override void DrawAsOverlay(SceneNode pParts, RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f)
        {
            if (pParts == null || !pParts.Visible)
            {
                return;
            }
            // Disable culling while drawing texts
            m_oDeviceSettings.SetFillMode(FillMode.Solid);
           
            Lighting.UCSLightingOn();
            DisableClipPlane();

            // Save current 3D view
            double dz = 25;
            double heightCam = 400;
            BBMatrix44 rot = MatrixUtil.GetRotationOnly(pRenderState.View);
            Matrix origViewProj = m_oViewProj;
            Vector4 origCamPos = m_oCamPos;

            // Z is squashed by pZDepthRange and then moved 25 units; with the default 0.1, a depth
            // span of 10 becomes 1.
            Matrix translate = Matrix.Scaling(1, 1, pZDepthRange) * Matrix.Translation(0, 0, (float)dz);
            Matrix lUCSProj = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
            Matrix.Multiply(ref translate, ref lUCSProj, out m_oViewProj);

            m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000.0f, Matrix.Invert(translate));

            double areaWidth = heightCam * pAspect / 2;
            double areaHeight = heightCam / 2;
            // This matrix maps world points through view and projection, then scales x by
            // -areaWidth, y by areaHeight and z by 0. With aspect 2, areaWidth is 400, so the
            // projected point (0.5, -0.5) lands at (-200, -100, 0).
            BBMatrix44 origMatrix = pRenderState.View * pRenderState.Projection.Matrix *
                                    BBMatrix44.Scaling(-areaWidth, areaHeight, 0);

            BBMatrix44 partPosition = pParts.GetPosition();
            double x, y, z, r, p, w;
            double rz;
            // Only the translation x, y, z and the outputs w, p and rz are used below; the
            // translation is projected to a screen offset and the others feed
            // RotationYawPitchRoll.
            MatrixUtil.GetParts(partPosition, out x, out y, out z, out r, out p, out w, out rz);
            BBMatrix44 translateScreenPosition = BBMatrix44.Translation(BBVector3.TransformCoordinate(new BBVector3(x, y, z), ref origMatrix));
            // Inverted in place, after its translation was taken out, so multiplying by it removes
            // the group's own transform from each item.
            partPosition.Invert();
            // Individually draw any APart3D with the new transform in place of the 3D context projection and context position.
            foreach (APart3D item in pParts.AllParts)
            {
                BBMatrix44 origItemPosition = item.Parent.GetPosition();
                var lItemPosMatrix = BBMatrix44.RotationYawPitchRoll(w, p, rz);
                // The order is the item's original position, minus the group transform, the
                // group's yaw-pitch-roll, the view rotation, and finally the screen offset. The
                // parent's position is restored right after Draw, so the scene graph is left
                // unchanged.
                item.Parent.SetPosition(origItemPosition * partPosition * lItemPosMatrix * rot * translateScreenPosition, true);
                item.Draw(0, pRenderState, false);
                item.Parent.SetPosition(origItemPosition, true);
            }
            // Restore Current view
            m_oViewProj = origViewProj;
            m_oCamPos = origCamPos;

            // Restore Rasterizer State
            m_oDeviceSettings.SetFillMode(m_oDeviceSettings.CurrentFillMode);
            Lighting.LightingReset();

            //Have to update the clip plane state again as it might have been reset during the UCS
            pRenderState.CrossSectionManager.PushClippingInfoToRenderer(this);
        }

        /// <summary>
        /// Places one indicator part at each markup view's projected position, clamped to the
        /// screen edges, and draws it with depth testing and alpha-to-coverage off. It returns
        /// before changing any state when no view has markups.
        /// </summary>
        public override void DrawMarkupIndicators(SceneNode pPartMarkupIndicator, float pAspect, RenderState3D pRenderState)
        {
            if (pPartMarkupIndicator != null)
            {
                //only draw markup indicators if there's at least one view with markups, we don't want to waste time drawing nothing
                var anyViewsWithMarkup = m_oScene.Annotation3D.ViewsWithDefault.Any(v => v.HasMarkups());
                if (!anyViewsWithMarkup)
                    return;

                // Disable depth test for markup indicators so they aren't occluded by content
                m_oDeviceSettings.EnableDepthTesting(false);

                // Disable culling while drawing indicators
                m_oDeviceSettings.SetFillMode(FillMode.Solid);
                m_oDeviceSettings.DisableAlphaToCoverage();
                Lighting.MarkupLightingOn();
                DisableClipPlane();

                // Save current 3D view
                Matrix origViewProj = m_oViewProj;
                Vector4 origCamPos = m_oCamPos;

                Matrix translate = Matrix.Translation(0, 0, 25);
                Matrix lUCSProj = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
                Matrix.Multiply(ref translate, ref lUCSProj, out m_oViewProj);
                m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000.0f, Matrix.Invert(translate));

                // The drawing area is 200*aspect units on each side of center across and 200 up
                // and down; for aspect 1.5, x runs from -300 to 300 and y from -200 to 200.
                float width = 400 * pAspect/2;
                float height = 200;
                BBMatrix44 screenToWorldMatrix = pRenderState.View * pRenderState.Projection.Matrix * BBMatrix44.Scaling(-width, height, 0);

                foreach (var view in m_oScene.Annotation3D.ViewsWithDefault)
                {
                    // calculate render pos
                    if (view.HasMarkups())
                    {
                        view.UpdateCenter();
                        var pos = BBVector3.TransformCoordinate(view.MarkupIndicatorPosition, ref screenToWorldMatrix);

                        // keep indicators of views outside the screen on its border
                        if (Math.Abs(pos.X) > width || Math.Abs(pos.Y) > height)
                        {
                            // An off-screen position is scaled toward the center until it meets
                            // the border it would cross first. With aspect 1.5, (600, 100) has
                            // |x/y| = 6, so scale = 400 and the result is (300, 50); (100, 400)
                            // has |x/y| ≈ 0.25, so scale = 600 and the result is (50, 200). When y
                            // is 0, x/y is infinite and the else branch runs.
                            if (Math.Abs(pos.X / pos.Y) < pAspect)
                            {
                                double scale = Math.Abs(pos.Y * pAspect);
                                pos.Y = height * (pos.Y > 0 ? 1 : -1);
                                pos.X = scale != 0 ? width * (pos.X / scale) : 0;
                            }
                            else
                            {
                                double scale = Math.Abs(pos.X / pAspect);
                                pos.X = width * (pos.X > 0 ? 1 : -1);
                                pos.Y = scale != 0 ? height * (pos.Y / scale) : 0;
                            }
                        }

                        pPartMarkupIndicator.SetLocation(pos, true);

                        // The shared indicator part is marked selected only for the view whose
                        // InternalName equals HoveredOverMarkupView, and that state is reset on
                        // every loop pass.
                        pPartMarkupIndicator.Selected = view.InternalName == HoveredOverMarkupView;
                        pPartMarkupIndicator.DrawParts(0, pRenderState, true);
                    }
                }

                //And restore the depth state
                m_oDeviceSettings.EnableDepthTesting(true);

                // Restore Rasterizer State
                m_oDeviceSettings.SetFillMode(m_oDeviceSettings.CurrentFillMode);
                // Depth testing is set back to enabled here, not to a saved earlier value, and
                // alpha-to-coverage goes back through ResetAlphaToCoverage.
                m_oDeviceSettings.ResetAlphaToCoverage();

                // Restore Current view
                m_oViewProj = origViewProj;
                m_oCamPos = origCamPos;
                Lighting.LightingReset();

                //Have to update the clip plane state again as it might have been reset during the UCS
                pRenderState.CrossSectionManager.PushClippingInfoToRenderer(this);
            }
        }

        /// <summary>
        /// Draws the selection mesh in the same UCS space as the markup indicators, with depth
        /// testing off so scene content cannot hide it. Camera, fill mode, lighting and clip planes
        /// are restored afterwards.
        /// </summary>
        public override void DrawSelectionMesh(SceneNode pSelectMesh, RenderState3D pRenderState)
        {
            // Disable depth test for markup indicators so they aren't occluded by content
            m_oDeviceSettings.EnableDepthTesting(false);

            m_oDeviceSettings.SetFillMode(FillMode.Solid);
            Lighting.SelectionMeshLightingOn();
            DisableClipPlane();

            // Save current 3D view
            Matrix origViewProj = m_oViewProj;
            Vector4 origCamPos = m_oCamPos;

            Matrix translate = Matrix.Translation(0, 0, 25);
            Matrix lUCSProj = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
            Matrix.Multiply(ref translate, ref lUCSProj, out m_oViewProj);
            m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000.0f, Matrix.Invert(translate));

            pSelectMesh.DrawParts(0, pRenderState, false);
            m_oViewProj = origViewProj;
            m_oCamPos = origCamPos;

            //And restore the depth state
            m_oDeviceSettings.EnableDepthTesting(true);

            m_oDeviceSettings.SetFillMode(m_oDeviceSettings.CurrentFillMode);
            Lighting.LightingReset();

            //Have to update the clip plane state again as it might have been reset during the UCS
            pRenderState.CrossSectionManager.PushClippingInfoToRenderer(this);
        }

        /// <summary>
        /// Skipped when the renderer is disposed or has no lighting; otherwise the lighting mode is
        /// updated and Invalidate is called.
        /// </summary>
        public override void UpdateLighting(Lighting3DEnum pLightingType)
        {
            //Check if the device and the lightning are Disposed
            if (!Disposed && m_oLighting != null)
            {
                m_oLighting.UpdateLighting(pLightingType);
                Invalidate();
            }
        }

        #region Mesh functions

        /// <summary>
        /// Each component is narrowed from double to float, so precision beyond float range is
        /// lost.
        /// </summary>
        internal static Vector3 ConvertVector(BBVector3 pVector)
        {
            return new Vector3((float)pVector.X, (float)pVector.Y, (float)pVector.Z);
        }

        internal static BBVector3 ConvertVector(Vector3 pVector)
        {
            return new BBVector3(pVector.X, pVector.Y, pVector.Z);
        }
        #endregion

        public override void UpdateState(RenderState3D pRenderState)
        {
            UpdateLighting(pRenderState.LightingMode);
        }

        /// <summary>
        /// NotVisible returns without touching the cull mode. Front maps to CullMode.Front, Back to
        /// CullMode.Back and FrontAndBack to None, and any other value keeps the initial Front.
        /// Wireframe fill always forces None.
        /// </summary>
        public override void SetModelVisibility(ModelVisible pVisibility)
        {
            CullMode lNewCullMode = CullMode.Front;
            switch (pVisibility)
            {
                case ModelVisible.NotVisible:
                    return;
                case ModelVisible.Front:
                    lNewCullMode = CullMode.Front;
                    break;
                case ModelVisible.Back:
                    lNewCullMode = CullMode.Back;
                    break;
                case ModelVisible.FrontAndBack:
                    lNewCullMode = CullMode.None;
                    break;
            }
            if (m_oDeviceSettings.CurrentFillMode == FillMode.Wireframe)
            {
                lNewCullMode = CullMode.None;
            }
            m_oDeviceSettings.SetCullMode(lNewCullMode);
        }
        
        /// <summary>
        /// The plane is transformed with whatever m_oViewProj holds at the time of the call, so a
        /// plane set during an overlay swap uses the overlay projection.
        /// </summary>
        public override void SetClipPlane(int pIndex, BBPlane pPlane)
        {
            var lPlane = new Plane(ConvertVector(pPlane.Normal), (float)pPlane.Distance);

            m_oDeviceSettings.SetClipPlane(pIndex, lPlane, m_oViewProj);
        }

        /// <summary>
        /// Any mask of zero or less, including negative values, disables all clip planes.
        /// </summary>
        public override void EnableClipPlane(int mask)
        {
            if (mask > 0)
            {
                m_oDeviceSettings.EnableClipPlane(mask, m_oViewProj);
            }
            else
            {
                DisableClipPlane();
            }
        }

        public override void DisableClipPlane()
        {
            m_oDeviceSettings.EnableClipPlane(0, m_oViewProj);
        }

        /// <summary>
        /// The texture fields are left at zero here, and BeginShader fills them in.
        /// BackfaceLightingEnabled reads the preference on every call, so a changed preference
        /// applies to the next material upload.
        /// </summary>
        protected Material ConvertMaterial(Material3D pMaterial)
        {
            var lRet = new Material
                           {
                               Diffuse = new Color4(pMaterial.Diffuse.Red, pMaterial.Diffuse.Green, pMaterial.Diffuse.Blue, pMaterial.Diffuse.Alpha),
                               Specular = new Color4(pMaterial.Specular.Red, pMaterial.Specular.Green, pMaterial.Specular.Blue, pMaterial.Specular.Alpha),
                               Emissive = new Color4(pMaterial.Emissive.Red, pMaterial.Emissive.Green, pMaterial.Emissive.Blue, pMaterial.Emissive.Alpha),
                               Ambient = new Color4(pMaterial.Ambient.Red, pMaterial.Ambient.Green, pMaterial.Ambient.Blue, pMaterial.Ambient.Alpha),
                               Power = pMaterial.Power,
                               BackfaceLightingEnabled = APreferences.Keg.Annotation3DBackfaceLighting ? 1 : 0
                           };
            return lRet;
        }
       
        /// <summary>
        /// The material is converted outside the lock, and slot 0 and the buffer are updated inside
        /// it. A texture binds only when the shader has one, RenderTexture is set and the texture
        /// resolves to a SharpDXTexture. In every other case the material uploads with
        /// TextureEnabled 0.
        /// </summary>
        public void BeginShader(Shader3D pShader)
        {
            var currentMaterial = pShader.GetCurrentMaterial();
            var material = ConvertMaterial(currentMaterial);
            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    if (pShader.GetTextureItemCount() > 0 && pShader.RenderTexture)
                    {
                        var lTexture = pShader.GetTextureItem(0);
                        var lSharpTexture = lTexture.GetTexture(this) as SharpDXTexture;
                        if (lSharpTexture != null)
                        {
                            m_oDeviceContext.PixelShader.SetShaderResource(0, lSharpTexture.ShaderResourceView);
                            material.TextureEnabled = 1;
                            // TextureReplace is 1 only for the Replace blend function and 0 for
                            // every other blend function.
                            material.TextureReplace = (lTexture.BlendFunction == TextureBlendFunction.Replace) ? 1 : 0;
                            material.TextureTransform = ConvertToSharpDX(lTexture.TextureTransform);
                        }
                    }
                    else
                    {
                        m_oDeviceContext.PixelShader.SetShaderResource(0, null);
                        material.TextureEnabled = 0;
                    }

                    m_oDeviceContext.UpdateSubresource(ref material, m_oMaterialBuffer);
                }
            }
        }
        /// <summary>
        /// Unbinds the texture only when the shader has exactly one texture item.
        /// </summary>
        public void EndShader(Shader3D pShader)
        {
            lock (m_oSyncRoot)
            {
                if (pShader.GetTextureItemCount() == 1 && m_oDeviceContext != null)
                {
                    m_oDeviceContext.PixelShader.SetShaderResource(0, null);
                }
            }
        }
        /// <summary>
        /// Copies the back buffer into a CPU-readable staging texture, maps it, and copies it row
        /// by row into a 32-bit bitmap. When the context is null, a blank bitmap of the right size
        /// is returned.
        /// </summary>
        public override unsafe DradeZa.PDFGraphics.Rendering.PDFBitmap ToImage(bool pFlipImage = false)
        {
            DateTime start = DateTime.Now;
            try
            {
                using (Texture2D lBackBuffer = GetBackBufferGPUTexture())
                {
                    int lBackBufferWidth = lBackBuffer.Description.Width;
                    int lBackBufferHeight = lBackBuffer.Description.Height;
                    DradeZa.PDFGraphics.Rendering.PDFBitmap lImage = new DradeZa.PDFGraphics.Rendering.PDFBitmap(lBackBufferWidth, lBackBufferHeight, PDFPixelFormat.Format32bppArgb);
                    lock (m_oSyncRoot)
                    {
                        if (m_oDeviceContext != null)
                        {
                            Texture2DDescription copyTextureDescription = new Texture2DDescription()
                                                                          {
                                                                              CpuAccessFlags = CpuAccessFlags.Read,
                                                                              BindFlags = BindFlags.None,
                                                                              Format = Format.B8G8R8A8_UNorm,
                                                                              Width = lBackBufferWidth,
                                                                              Height = lBackBufferHeight,
                                                                              OptionFlags = ResourceOptionFlags.None,
                                                                              MipLevels = 1,
                                                                              ArraySize = 1,
                                                                              SampleDescription = { Count = 1, Quality = 0 },
                                                                              Usage = ResourceUsage.Staging,
                                                                          };
                            Texture2D lTempBackBufferTexture = new Texture2D(m_oDevice, copyTextureDescription);
                            // CopyResource needs matching size and format and cannot resolve
                            // multisampling, so the source texture must already be single-sampled
                            // B8G8R8A8.
                            m_oDeviceContext.CopyResource(lBackBuffer, lTempBackBufferTexture);

                            DataBox mappedResource = m_oDeviceContext.MapSubresource(lTempBackBufferTexture, 0, MapMode.Read, MapFlags.None);
                            byte[] oBytes = lImage.GetBytes();
                            IntPtr pData = mappedResource.DataPointer;
                            fixed (byte* pImage = oBytes)
                            {
                                IntPtr destPtr = new IntPtr(pImage);
                                int stride = lImage.Stride;

                                if (pFlipImage)
                                {
                                    // To flip, writing starts at the last row and the stride is
                                    // made negative. With a height of 3 and a stride of 400, rows
                                    // land at byte offsets 800, 400 and 0.
                                    destPtr = IntPtr.Add(destPtr, (lImage.Stride * (lBackBufferHeight - 1)));
                                    stride = -stride;
                                }
                                
                                for (Int32 Y = 0; Y < lBackBufferHeight; ++Y)
                                {
                                    // Each row copies width*4 bytes. The source pointer moves by
                                    // RowPitch, which can be larger than width*4 because of GPU
                                    // row padding, and the destination moves by the bitmap's
                                    // stride.
                                    SharpDX.Utilities.CopyMemory(destPtr, pData, lBackBufferWidth * 4);
                                    pData = IntPtr.Add(pData, mappedResource.RowPitch);
                                    destPtr = IntPtr.Add(destPtr, stride);
                                }
                            }
                            m_oDeviceContext.UnmapSubresource(lTempBackBufferTexture, 0);
                            lTempBackBufferTexture.Dispose();
                        }
                        return lImage;
                    }
                }
            }
            finally
            {
                DateTime finish = DateTime.Now;
                TimeSpan duration = finish - start;
            }
        }
        /// <summary>
        /// Reads any texture back into a new GDI+ bitmap that the caller owns, through the same
        /// staging copy as ToImage. The result is flipped vertically at the end, since
        /// Rotate180FlipX gives the same result as a flip on the Y axis.
        /// </summary>
        public Bitmap TextureToImage(Texture2D pTexture)
        {
            lock (m_oSyncRoot)
            {
                Bitmap lRet = new Bitmap(pTexture.Description.Width, pTexture.Description.Height, PixelFormat.Format32bppArgb);
                if (m_oDeviceContext != null)
                {
                    Texture2DDescription lTextDescr = new Texture2DDescription()
                                                      {
                                                          CpuAccessFlags = CpuAccessFlags.Read,
                                                          BindFlags = BindFlags.None,
                                                          Format = Format.B8G8R8A8_UNorm,
                                                          Width = pTexture.Description.Width,
                                                          Height = pTexture.Description.Height,
                                                          OptionFlags = ResourceOptionFlags.None,
                                                          MipLevels = 1,
                                                          ArraySize = 1,
                                                          SampleDescription = {Count = 1, Quality = 0},
                                                          Usage = ResourceUsage.Staging,
                                                      };
                    Texture2D tempTextImage = new Texture2D(m_oDevice, lTextDescr);
                    m_oDeviceContext.CopyResource(pTexture, tempTextImage);

                    DataBox dataBox =  m_oDeviceContext.MapSubresource(tempTextImage, 0, MapMode.Read, MapFlags.None);
                    var boundsRect = new System.Drawing.Rectangle(0, 0, pTexture.Description.Width, pTexture.Description.Height);

                    // Format32bppArgb keeps bytes in B, G, R, A order in memory, matching
                    // B8G8R8A8_UNorm, so rows copy with no channel swap.
                    var lockedBitmapData = lRet.LockBits(boundsRect, ImageLockMode.WriteOnly, lRet.PixelFormat);

                    var sourcePtr = dataBox.DataPointer;
                    var destPtr = lockedBitmapData.Scan0;

                    for (var y = 0; y < pTexture.Description.Height; y++)
                    {
                        // Copy a single line 
                        SharpDX.Utilities.CopyMemory(destPtr, sourcePtr, pTexture.Description.Width * 4);

                        // Advance pointers
                        sourcePtr = IntPtr.Add(sourcePtr, dataBox.RowPitch);
                        destPtr = IntPtr.Add(destPtr, lockedBitmapData.Stride);
                    }

                    lRet.UnlockBits(lockedBitmapData);

                    m_oDeviceContext.UnmapSubresource(tempTextImage, 0);
                    tempTextImage.Dispose();

                    lRet.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
                return lRet;
            }
            
        }
        /// <summary>
        /// Copies element by element with no transpose, narrowing each double to float.
        /// </summary>
        public static SharpDX.Matrix ConvertToSharpDX(BBMatrix44 pMatrix)
        {
            var lRet = new SharpDX.Matrix();
            lRet.M11 = (float)pMatrix.M11;
            lRet.M12 = (float)pMatrix.M12;
            lRet.M13 = (float)pMatrix.M13;
            lRet.M14 = (float)pMatrix.M14;
            lRet.M21 = (float)pMatrix.M21;
            lRet.M22 = (float)pMatrix.M22;
            lRet.M23 = (float)pMatrix.M23;
            lRet.M24 = (float)pMatrix.M24;
            lRet.M31 = (float)pMatrix.M31;
            lRet.M32 = (float)pMatrix.M32;
            lRet.M33 = (float)pMatrix.M33;
            lRet.M34 = (float)pMatrix.M34;
            lRet.M41 = (float)pMatrix.M41;
            lRet.M42 = (float)pMatrix.M42;
            lRet.M43 = (float)pMatrix.M43;
            lRet.M44 = (float)pMatrix.M44;
            return lRet;
        }
        /// <summary>
        /// Copies element by element with no transpose; this is the inverse of ConvertToSharpDX.
        /// </summary>
        public static BBMatrix44 ConvertToBB3D(SharpDX.Matrix pMatrix)
        {
            var lRet = new BBMatrix44();
            lRet.M11 = (float)pMatrix.M11;
            lRet.M12 = (float)pMatrix.M12;
            lRet.M13 = (float)pMatrix.M13;
            lRet.M14 = (float)pMatrix.M14;
            lRet.M21 = (float)pMatrix.M21;
            lRet.M22 = (float)pMatrix.M22;
            lRet.M23 = (float)pMatrix.M23;
            lRet.M24 = (float)pMatrix.M24;
            lRet.M31 = (float)pMatrix.M31;
            lRet.M32 = (float)pMatrix.M32;
            lRet.M33 = (float)pMatrix.M33;
            lRet.M34 = (float)pMatrix.M34;
            lRet.M41 = (float)pMatrix.M41;
            lRet.M42 = (float)pMatrix.M42;
            lRet.M43 = (float)pMatrix.M43;
            lRet.M44 = (float)pMatrix.M44;
            return lRet;
        }
        
        /// <summary>
        /// The caller supplies the full world-view-projection matrix. The parameter is a struct
        /// copy, so Transpose does not change the caller's value. World is set to identity, and
        /// CamPos takes whatever camera position is current.
        /// </summary>
        internal void SetWorldViewProjection(Matrix pWorldViewProjection)
        {
           pWorldViewProjection.Transpose();
           MatrixBuffer lBuffer = new MatrixBuffer();
           
            lBuffer.WorldViewProj = pWorldViewProjection;
            lBuffer.World = Matrix.Identity;
            lBuffer.CamPos = m_oCamPos;
            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    m_oDeviceContext.UpdateSubresource(ref lBuffer, m_oMatrixBuffer);
                }
            }
        }
        /// <summary>
        /// Combines the object's world matrix with the current m_oViewProj, which is how the
        /// overlay methods send ordinary part draws through their own projection. Both matrices are
        /// transposed before upload, matching SetWorldViewProjection, so the shader sees one
        /// layout. For example, a world translation by (1,0,0) goes into the fourth row before the
        /// transpose and the fourth column after it.
        /// </summary>
        internal void SetWorldMatrix(Matrix pWorldPos)
        {
            Matrix lWorldViewProjection;
            Matrix.Multiply(ref pWorldPos, ref m_oViewProj, out lWorldViewProjection);

            lWorldViewProjection.Transpose();
            pWorldPos.Transpose();

            // Matrix buffer
            var lBuffer = new MatrixBuffer();
            lBuffer.WorldViewProj = lWorldViewProjection;
            lBuffer.World = pWorldPos;
            lBuffer.CamPos = m_oCamPos;

            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    m_oDeviceContext.UpdateSubresource(ref lBuffer, m_oMatrixBuffer);
                }
            }
        }

        internal static Vector2 ConvertVector(BBVector2 pVector2)
        {
            return new Vector2((float)pVector2.X, (float)pVector2.Y);
        }
    }
}
