using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Format = SharpDX.DXGI.Format;
using Bitmap = System.Drawing.Bitmap;
using Rectangle = System.Drawing.Rectangle;
using Buffer = SharpDX.Direct3D11.Buffer;
using MapFlags = SharpDX.Direct3D11.MapFlags;
using Matrix = SharpDX.Matrix;
using Vector2 = SharpDX.Vector2;
using Vector3 = SharpDX.Vector3;
using Vector4 = SharpDX.Vector4;
using Color4 = SharpDX.Color4;

using BBMatrix44 = Mirilix.NORTEVEX.BBMatrix44;
using BBColor4 = Mirilix.NORTEVEX.BBColor4;
using BBVector2 = Mirilix.NORTEVEX.BBVector2;
using BBVector3 = Mirilix.NORTEVEX.BBVector3;
using BBPlane = Mirilix.NORTEVEX.BBPlane;
using Device=SharpDX.Direct3D11.Device;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using DradeZa.Util._3D;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Lighting3D;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using BB3D = Mirilix.NORTEVEX;
using Mirilix.Utilities.GUI.Support;


namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// Abstract render class for the SharpDX rendering module
    /// </summary>
    public abstract class ASharpDXRenderer : A3DRenderer  
    {
        /// <summary>
        /// Render target view of the final render image
        /// </summary>
        protected Texture2D m_oBackBuffer;

        /// <summary>
        /// Render target view that points to the back buffer
        /// </summary>
        protected RenderTargetView m_oRenderView;

        /// <summary>
        /// Texture that holds the depth buffer
        /// </summary>
        protected Texture2D m_oDepthBuffer;

        /// <summary>
        /// Depth stencil view that points to the depth buffer
        /// </summary>
        protected DepthStencilView m_oDepthView;

        /// <summary>
        /// The viewport area where the scene will be rendered
        /// </summary>
        protected ViewportF m_oViewport;

        /// <summary>
        /// The back buffer for off screen rendering
        /// </summary>
        protected Texture2D m_oOffscreenBackBuffer;

        /// <summary>
        /// Render target view that points to the back buffer for offscreen rendering
        /// </summary>
        protected RenderTargetView m_oOffscreenRenderView;

        /// <summary>
        /// Texture that holds the depth buffer for offscreen rendering
        /// </summary>
        protected Texture2D m_oOffscreenDepthBuffer;

        /// <summary>
        /// Depth stencil view that points to the depth buffer for the off screen render target
        /// </summary>
        protected DepthStencilView m_oOffscreenDepthView;

        /// <summary>
        /// Direct3D device
        /// </summary>
        protected SharpDX.Direct3D11.Device m_oDevice;

        /// <summary>
        /// Direct3D device context
        /// </summary>
        protected DeviceContext m_oDeviceContext;

        /// <summary>
        /// Driver type used to create the device
        /// </summary>
        protected SharpDX.Direct3D.DriverType m_eDriverType;

        /// <summary>
        /// Back buffer width
        /// </summary>
        private int m_iBBWidth;

        /// <summary>
        /// Back buffer height
        /// </summary>
        private int m_iBBHeight;

        /// <summary>
        /// SharpDX direct3D wrappper for BB3D lighting objects
        /// </summary>
        protected SharpDXLighting m_oLighting;

        /// <summary>
        /// SharpDX wrapper class for BB3D factory creation  
        /// </summary>
        protected SharpDXFactory m_oFactory;

        /// <summary>
        /// Class responsible for device setting utilities
        /// </summary>
        protected SharpDXDeviceSettings m_oDeviceSettings;

        /// <summary>
        /// Responsible for rendering a 3D model's edges; since in SharpDX a geometry shader is not used
        /// </summary>
        protected SharpDXEdgeRenderer m_oEdgeRenderer;

        /// <summary>
        /// Camera position vector
        /// </summary>
        protected Vector4 m_oCamPos;

        /// <summary>
        /// Viewprojection matrix
        /// </summary>
        protected Matrix m_oViewProj;

        /// <summary>
        /// Buffer that holds the matrices in use
        /// </summary>
        protected Buffer m_oMatrixBuffer;

        /// <summary>
        /// Buffer that holds the materials in use
        /// </summary>
        protected Buffer m_oMaterialBuffer;
        
        /// <summary>
        /// Texture sampler state
        /// </summary>
        protected SamplerState m_oSamplerState;

        /// <summary>
        /// Store the shaders to be used
        /// </summary>
        protected SharpDXShaderBank m_oShaderBank;

        /// <summary>
        /// Maximum resolution
        /// </summary>
        protected static int RESOLUTION_LIMIT = 3000;

        #region Structures

        /// <summary>
        /// Structure that represents the material in use
        /// </summary>
        protected struct Material
        {
            /// <summary>
            /// Diffuse coefficient
            /// </summary>
            public Color4 Diffuse;
            /// <summary>
            /// Specular coefficient
            /// </summary>
            public Color4 Specular;
            /// <summary>
            /// Emissive coefficient
            /// </summary>
            public Color4 Emissive;
            /// <summary>
            /// Ambient coefficient
            /// </summary>
            public Color4 Ambient;
            /// <summary>
            /// Specular term power
            /// </summary>
            public float Power;
            /// <summary>
            /// Backface lighting
            /// </summary>
            public float BackfaceLightingEnabled; // BackfaceLightingEnabled is BOOL which has 4 bytes
            /// <summary>
            /// Texture enabled flag where 1 = enabled and 0 = disabled
            /// </summary>
            public float TextureEnabled; // same here
            /// <summary>
            /// Texture replace flag where 1 = replace and 0 = modulate
            /// </summary>
            public float TextureReplace; // same here
        }

        /// <summary>
        /// Matrix buffer definition
        /// </summary>
        protected struct MatrixBuffer
        {
            /// <summary>
            /// World view projection matrix
            /// </summary>
            public Matrix WorldViewProj;
            /// <summary>
            /// World tansfer matrix
            /// </summary>
            public Matrix World;
            /// <summary>
            /// Camera position
            /// </summary>
            public Vector4 CamPos;
        }
        #endregion

        #region Abstract members

        /// <summary>
        /// Synchronization object of the immediate context
        /// </summary>
        public abstract object ImmediateSyncRoot { get; }

        /// <summary>
        /// Multisampling description used for the render targets
        /// </summary>
        protected abstract SampleDescription SampleDescription { get; }

        /// <summary>
        /// Creates the device and its context
        /// </summary>
        /// <returns>True if the device was loaded; otherwise false.</returns>
        protected abstract bool LoadDevice();

        /// <summary>
        /// Releases the render target and its buffers
        /// </summary>
        protected abstract void DisposeRenderTarget();

        /// <summary>
        /// Creates the render target and its buffers
        /// </summary>
        /// <param name="pWidth">Render image width</param>
        /// <param name="pHeight">Render image height</param>
        protected abstract void LoadRenderTarget(int pWidth, int pHeight);

        /// <summary>
        /// Gets a texture holding the back buffer content
        /// </summary>
        /// <returns></returns>
        internal abstract Texture2D GetBackBufferGPUTexture();

        #endregion

        #region Properties

        /// <summary>
        /// The active back buffer
        /// </summary>
        protected Texture2D ActiveBackBuffer
        {
            // The offscreen resources take priority while they exist. CleanUpOffscreenBuffer nulls
            // them, which switches these getters back to the on-screen buffers.
            get { return m_oOffscreenBackBuffer ?? m_oBackBuffer; }
        }

        /// <summary>
        /// The active render target view
        /// </summary>
        protected RenderTargetView ActiveRenderView
        {
            get { return m_oOffscreenRenderView ?? m_oRenderView; }
        }

        /// <summary>
        /// The active depth buffer
        /// </summary>
        protected Texture2D ActiveDepthBuffer
        {
            get { return m_oOffscreenDepthBuffer ?? m_oDepthBuffer; }
        }

        /// <summary>
        /// The active depth stencil view
        /// </summary>
        protected DepthStencilView ActiveDepthView
        {
            // Like the other Active* getters, this one prefers the offscreen depth view and falls
            // back to the on-screen one when m_oOffscreenDepthView is null.
            get { return m_oOffscreenDepthView ?? m_oDepthView; }
        }

        /// <summary>
        /// Current camera position vector
        /// </summary>
        internal Vector4 CamPos
        {
            get
            {
                return m_oCamPos;
            }
            set
            {
                m_oCamPos = value;
            }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pScene">The 3d scene object to render</param>
        /// <param name="pParentControl">The interface to the parent 3D form/control</param>
        public ASharpDXRenderer(Scene3D pScene, IBB3DControl pParentControl)
            : base(pScene, pParentControl)
        {
            // Default driver
            m_eDriverType = SharpDX.Direct3D.DriverType.Warp;

            // Factory
            m_oFactory = new SharpDXFactory(this);

            // Lighting
            m_oLighting = new SharpDXLighting(this);

            // Device settings
            m_oDeviceSettings = new SharpDXDeviceSettings(this);

            // Disposed flag
            m_bDisposed = false;
        }

        #region A3Drenderer members
        #region Properties

        /// <summary>
        /// Accessor to renderer's Device
        /// </summary>
        public SharpDX.Direct3D11.Device Device
        {
            get 
            {
                return m_oDevice; 
            }
        }

        /// <summary>
        /// Accessor to renderer's device
        /// </summary>
        public DeviceContext Context
        {
            get 
            {
                return m_oDeviceContext; 
            }
        }

        /// <summary>
        /// ImmediateContext
        /// </summary>
        public virtual DeviceContext ImmediateContext
        {
            get { return m_oDeviceContext; }
        }

        /// <summary>
        /// X Coordinate of rendering surface
        /// </summary>
        public override int X
        {
            get { return (int)m_oViewport.X; }
        }

        /// <summary>
        /// Y Coordinate of rendering surface
        /// </summary>
        public override int Y
        {
            get { return (int)m_oViewport.Y; }
        }

        /// <summary>
        /// Width of rendering surface
        /// </summary>
        public override int Width
        {
            get { return m_iBBWidth; }
        }

        /// <summary>
        /// Height of rendering surface
        /// </summary>
        public override int Height
        {
            get { return m_iBBHeight; }
        }

        /// <summary>
        /// Minimum depth range for geometry.
        /// </summary>
        public override float MinZ
        {
            get { return m_oViewport.MinDepth; }
        }

        /// <summary>
        /// Maximum depth range for geometry.
        /// </summary>
        public override float MaxZ
        {
            get { return m_oViewport.MaxDepth; }
        }

        /// <summary>
        /// Lighting Object
        /// </summary>
        public override A3DLighting Lighting
        {
            get { return m_oLighting; }
        }

        /// <summary>
        /// Factory object
        /// </summary>
        public override A3DFactory Factory
        {
            get { return m_oFactory; }
        }

        #region Properties
        /// <summary>
        /// Whether the device runs at feature level 9
        /// </summary>
        protected bool m_bIsFeatureLevel9;

        /// <summary>
        /// IsFeatureLevel9
        /// </summary>
        public bool IsFeatureLevel9
        {
            get { return m_bIsFeatureLevel9; }
        }

        /// <summary>
        /// MaxVertexCountPerBuffer
        /// </summary>
        public uint MaxVertexCountPerBuffer
        {
            get
            {
                uint maxSize = UInt32.MaxValue;
                if (Device != null && Device.FeatureLevel == SharpDX.Direct3D.FeatureLevel.Level_9_1)
                {
                    maxSize = 65535;
                }

                return maxSize;
            }
        }

        /// <summary>
        /// MaxPrimitiveCount
        /// </summary>
        public int MaxPrimitiveCount
        {
            get
            {
                int maxSize = -1;
                if (Device != null && Device.FeatureLevel == SharpDX.Direct3D.FeatureLevel.Level_9_1)
                {
                    maxSize = 65535;
                }

                return maxSize;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Whether this Renderer has been disposed
        /// </summary>
        protected bool m_bDisposed;
        /// <summary>
        /// Whether this Renderer has been disposed
        /// </summary>
        public override bool Disposed
        {
            get 
            { 
                return m_bDisposed; 
            }
        }

        /// <summary>
        /// Discards all the resources of the renderer
        /// </summary>
        public override void Dispose()
        {
            // Lock
            lock (m_oSyncRoot)
            {
                // First we need to release the preview it self
                PDFUtil.Report.MsgSilent("Disposing 3D render");

                // Shaders
                if(m_oShaderBank != null)
                    m_oShaderBank.Dispose();
                m_oShaderBank = null;

                // Lighting
                if (m_oLighting != null) 
                    m_oLighting.Dispose();
                m_oLighting = null;

                // Device settings
                if (m_oDeviceSettings != null) 
                    m_oDeviceSettings.Dispose();
                m_oDeviceSettings = null;

                // Edge renderer
				if(m_oEdgeRenderer != null)
					m_oEdgeRenderer.Dispose();
				m_oEdgeRenderer = null;

                // We release the buffers
                if(m_oMaterialBuffer != null)
                    m_oMaterialBuffer.Dispose();
                m_oMaterialBuffer = null;

                if (m_oMatrixBuffer != null)
                    m_oMatrixBuffer.Dispose();
                m_oMatrixBuffer = null;

                // Sampler state
                if (m_oSamplerState != null)
                    m_oSamplerState.Dispose();
                m_oSamplerState = null;

                // Render target
                DisposeRenderTarget();

                // notify the scene so that it resets renderer if necessary
                if (m_oScene != null && m_oScene.RenderState != null)
                {
                    m_oScene.RenderState.RendererDisposed(this);
                }

                m_bDisposed = true;
                LoadStatus = Load3DStatus.Disposed;
                PDFUtil.Report.MsgSilent("Disposed 3D render");
            }    // lock
        }

        /// <summary>
        /// Initializes device, resources, and states
        /// </summary>
        /// <param name="pWidth">Render image width</param>
        /// <param name="pHeight">Render image height</param>
        /// <param name="pToBitmap">True if rendered to bitmap otherwise false</param>
        /// <param name="pRemeshRequired">Set to true when the model should be meshed again</param>
        /// <returns></returns>
        public override bool InitDirect3D(int pWidth, int pHeight, bool pToBitmap, out bool pRemeshRequired)
        {
            pRemeshRequired = false;

            try
            {
                // Lock
                lock (m_oSyncRoot)
                {
                    // Do not initialize if we already did and did not dispose
                    if (m_oDevice != null && !m_oDevice.IsDisposed)
                        return true;

                    m_iBBWidth = pWidth;
                    m_iBBHeight = pHeight;

                    // mesh needs to be built again to use new now newly initialized device
                    pRemeshRequired = true;

                    if (LoadDevice() == false)
                        return false;

                    PDFUtil.Report.Msg("3D Device Feature Level: " + m_oDevice.FeatureLevel);
                    // Any level below 10.0 counts as level 9. That choice selects the editing
                    // shaders, the CPU edge renderer, a 24-bit depth format and a different
                    // constant-buffer binding layout.
                    m_bIsFeatureLevel9 = m_oDevice.FeatureLevel < FeatureLevel.Level_10_0;

                    // if we already timed out waiting for this device to be created, just exit so that we don't
                    // continue to wait for it on the main run loop
                    if (LoadStatus == Load3DStatus.TimedOut)
                        return false;

                    // initialize any shaders necessary
                    m_oShaderBank = new SharpDXShaderBank(m_oDevice);
                    if (m_bIsFeatureLevel9)
                        m_oShaderBank.InitializeEditingShaders();
                    else
                        m_oShaderBank.InitializeShaders();

                    // Matrix
                    m_oMatrixBuffer = new Buffer(m_oDevice, SharpDX.Utilities.SizeOf<MatrixBuffer>(), ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
                    m_oMaterialBuffer = new Buffer(m_oDevice, SharpDX.Utilities.SizeOf<Material>(), ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);

                    // Some parameters
                    m_oLighting.InitializeConfiguration();

                    // Some properties
                    m_oDeviceSettings.InitializeSettings();

                    // Constant-buffer slots follow one numbering: 0 holds matrices, 1 materials, 2
                    // lights and 3 clip planes. On level 9 the vertex shader does the lighting, so
                    // materials and lights are bound there as well as to the pixel shader.
                    if (m_bIsFeatureLevel9)
                    {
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
                        // On level 10 and above, materials and lights go to the geometry and pixel
                        // shaders instead, and the vertex shader only needs the matrices and clip
                        // planes.
                        m_oDeviceContext.VertexShader.SetConstantBuffer(0, m_oMatrixBuffer);
                        m_oDeviceContext.VertexShader.SetConstantBuffer(3, m_oDeviceSettings.ClipPlaneBuffer);

                        m_oDeviceContext.GeometryShader.SetConstantBuffer(1, m_oMaterialBuffer);
                        m_oDeviceContext.GeometryShader.SetConstantBuffer(2, m_oLighting.LightsBuffer);

                        m_oDeviceContext.PixelShader.SetConstantBuffer(1, m_oMaterialBuffer);
                        m_oDeviceContext.PixelShader.SetConstantBuffer(2, m_oLighting.LightsBuffer);
                    }


                    // Sampler state
                    SamplerStateDescription oDesc = new SamplerStateDescription();
                    oDesc.Filter = Filter.MinMagMipLinear;
                    oDesc.AddressU = TextureAddressMode.Wrap;
                    oDesc.AddressV = TextureAddressMode.Wrap;
                    oDesc.AddressW = TextureAddressMode.Wrap;
                    // A negative bias selects a finer mip level than the default, which sharpens
                    // minified textures.
                    oDesc.MipLodBias = -1.0f;
                    oDesc.MaximumAnisotropy = 1;
                    oDesc.ComparisonFunction = Comparison.Always;
                    oDesc.BorderColor[0] = 0.0f;
                    oDesc.BorderColor[1] = 0.0f;
                    oDesc.BorderColor[2] = 0.0f;
                    oDesc.BorderColor[3] = 0.0f;
                    oDesc.MinimumLod = 0.0f;
                    oDesc.MaximumLod = float.MaxValue;
                    m_oSamplerState = new SamplerState(m_oDevice, oDesc);
                    m_oDeviceContext.PixelShader.SetSampler(0, m_oSamplerState);

                    // Initialize the render target and back buffers (display view)
                    LoadRenderTarget(m_iBBWidth, m_iBBHeight);
                }    // lock

                // Successfull rendering?
                switch (LoadStatus)
                {
                    // Failure and NoRender still count as an initialized renderer and return true.
                    // Only TimedOut, Aborted and any other status fall through to return false.
                    case Load3DStatus.Success:
                    case Load3DStatus.Failure:
                    case Load3DStatus.NoRender:
                        return true;

                    case Load3DStatus.TimedOut:
                    case Load3DStatus.Aborted:
                    default:
                        break;
                }
            }
            finally
            {
                // if the renderer timed out, mark it as Aborted
                if (LoadStatus == Load3DStatus.TimedOut)
                    LoadStatus = Load3DStatus.Aborted;
            }

            // Nope
            return false;
        }

        /// <summary>
        /// Checks image quality, driver type for multisampling
        /// </summary>
        /// <returns>A Multisampling Descriptor Structure</returns>
        protected SampleDescription CheckMultisampleAndDeviceTypeSupport()
        {
            // temporary device
            SharpDX.Direct3D11.Device tempDevice = null;

            // Create hardware device
            try 
            {
                // 0 = hardware rendering engine
                if (DradeZa.APreferences.Keg.Annotation3DRenderingEngine == 0)
                {
                    m_eDriverType = SharpDX.Direct3D.DriverType.Hardware;
                    // This temporary device only probes multisample support and is disposed before
                    // returning. The chosen m_eDriverType is the lasting result.
                    tempDevice = new Device(m_eDriverType);
                }
            }
            catch (Exception) 
            { 
                PDFUtil.Report.MsgSilent("Failed to create hardware device");
            }
           

            // Create warp device if necessary
            if (tempDevice == null)
            {
                try
                {
                    // 1 = warp rendering engine
                    if (DradeZa.APreferences.Keg.Annotation3DRenderingEngine <= 1)
                    {
                        m_eDriverType = SharpDX.Direct3D.DriverType.Warp;
                        tempDevice = new Device(m_eDriverType);
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.MsgSilent("Failed to create warp device");
                    PDFUtil.Report.ErrSilent(e);
                }
            }

            // Falls back to 1 sample at quality 0, so targets stay non-multisampled when no level
            // below passes the checks.
            SampleDescription sampleDescriptor = new SampleDescription(1, 0);
            if (tempDevice == null)
                return sampleDescriptor;

            // Choose best rendering quality available
            int res = tempDevice.CheckMultisampleQualityLevels(Format.B8G8R8A8_UNorm, 8);
            // A return of 0 means the sample count is not supported for this format, so the next
            // lower count is tried: 8, then 4, then 2.
            if (res != 0)
            {
                sampleDescriptor.Count = 8;
                // CheckMultisampleQualityLevels returns the number of quality levels, so the
                // highest valid index is one less; for example 4 levels gives Quality 3. Max keeps
                // it at 0 or above.
                sampleDescriptor.Quality = Math.Max(0, res - 1);
            }
            else
            {
                res = tempDevice.CheckMultisampleQualityLevels(Format.B8G8R8A8_UNorm, 4);
                if (res != 0)
                {
                    sampleDescriptor.Count = 4;
                    sampleDescriptor.Quality = Math.Max(0, res - 1);
                }
                else
                {
                    // WINDOWS 8: Enforce the use of 2x MSAA
                    res = tempDevice.CheckMultisampleQualityLevels(Format.B8G8R8A8_UNorm, 2);
                    if (res != 0)
                    {
                        sampleDescriptor.Count = 2;
                        sampleDescriptor.Quality = System.Math.Max(0, res - 1);
                    }
                }
            }

            // The probe device is released here, so it must not be kept past this method.
            tempDevice.Dispose();
            tempDevice = null;
            return sampleDescriptor;
        }

        /// <summary>
        /// Prepares off-screen rendering buffer for texture creation
        /// </summary>
        /// <param name="pWidth">Width of the off-screen buffer</param>
        /// <param name="pHeight">Height of the off-screen buffer</param>
        public override void PrepareOffscreenBuffer(int pWidth, int pHeight)
        {
            Texture2DDescription backDesc = new Texture2DDescription()
            {
                Width = pWidth,
                Height = pHeight,
                BindFlags = BindFlags.RenderTarget,
                CpuAccessFlags = CpuAccessFlags.None,
                Format = Format.B8G8R8A8_UNorm,
                OptionFlags = ResourceOptionFlags.None,
                Usage = ResourceUsage.Default,
                SampleDescription = this.SampleDescription,
                MipLevels = 1,
                ArraySize = 1
            };

            // The offscreen targets use the same SampleDescription as the on-screen ones, so they
            // are multisampled whenever multisampling is enabled.
            m_oOffscreenBackBuffer = new Texture2D(this.Device, backDesc);
            m_oOffscreenRenderView = new RenderTargetView(this.Device, m_oOffscreenBackBuffer);


            Texture2DDescription depthDesc = new Texture2DDescription
            {
                Format = m_bIsFeatureLevel9 ? Format.D24_UNorm_S8_UInt : Format.D32_Float_S8X24_UInt,
                ArraySize = 1,
                MipLevels = 1,
                Width = pWidth,
                Height = pHeight,
                SampleDescription = this.SampleDescription,
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.DepthStencil,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            };

            m_oOffscreenDepthBuffer = new Texture2D(Device, depthDesc);
            m_oOffscreenDepthView = new DepthStencilView(Device, m_oOffscreenDepthBuffer);


            // setting up to render to new offscreen buffer
            lock (m_oSyncRoot)
            {
                m_iBBWidth = pWidth;
                m_iBBHeight = pHeight;
                // The viewport is resized to the offscreen size. CleanUpOffscreenBuffer must later
                // restore the on-screen size.
                m_oViewport = new ViewportF(0, 0, m_iBBWidth, m_iBBHeight, 0.0f, 1.0f);
                m_oDeviceContext.Rasterizer.SetViewport(m_oViewport);
                m_oDeviceContext.OutputMerger.SetTargets(m_oOffscreenDepthView, m_oOffscreenRenderView);
            }
        }

        /// <summary>
        /// Discards an offcsreen buffer set to null so when UseReduceLOD is called again it will be recreated
        /// </summary>
        public override void CleanUpOffscreenBuffer()
        {
            lock (m_oSyncRoot)
            {
                // Width and height are taken from the on-screen back buffer, so m_oBackBuffer must
                // exist when this method is called.
                m_iBBWidth = m_oBackBuffer.Description.Width;
                m_iBBHeight = m_oBackBuffer.Description.Height;
                m_oViewport = new ViewportF(0, 0, m_iBBWidth, m_iBBHeight, 0.0f, 1.0f);
                m_oDeviceContext.Rasterizer.SetViewport(m_oViewport);
                m_oDeviceContext.OutputMerger.SetTargets(m_oDepthView, m_oRenderView);
            }

            // The offscreen resources are released only after the on-screen targets have been
            // bound again, so no disposed view is left bound to the output merger.
            SharpDX.Utilities.Dispose(ref m_oOffscreenBackBuffer);
            SharpDX.Utilities.Dispose(ref m_oOffscreenRenderView);
            SharpDX.Utilities.Dispose(ref m_oOffscreenDepthBuffer);
            SharpDX.Utilities.Dispose(ref m_oOffscreenDepthView);
        }

        /// <summary>
        /// Convert BB Color4 to SharpDX color
        /// </summary>
        /// <param name="pColor">BBColor Color</param>
        /// <returns></returns>
        protected Color4 ToColor4(BBColor pColor)
        {
            // BBColor channels are bytes from 0 to 255, and Color4 expects 0 to 1; for example R =
            // 128 gives about 0.502.
            return new Color4(pColor.R / 255.0f, pColor.G / 255.0f, pColor.B / 255.0f, pColor.A / 255.0f);
        }

        /// <summary>
        /// Sets the output targets to the active depth stencil view and render target view
        /// </summary>
        internal void UpdateOutputTarget()
        {
            lock (m_oSyncRoot)
            {
                m_oDeviceContext.OutputMerger.SetTargets(this.ActiveDepthView, this.ActiveRenderView);
            }
        }

        /// <summary>
        /// Locking the shaders
        /// </summary>
        /// <param name="pLock">True to lock or false to unlock</param>
        internal void EnableShaderLocking(bool pLock)
        {
            if (pLock)
                m_oShaderBank.LockShaders();
            else
                m_oShaderBank.UnlockShaders();
        }

		/// <summary>
        /// Sets the main shader
        /// </summary>
        /// <param name="pShaderType">Shader type to set to</param>	
        internal void SetShader(SharpDXShaderBank.ShaderType pShaderType)
        {
            lock (m_oSyncRoot)
            {
                m_oShaderBank.SetShader(m_oDeviceContext, pShaderType);
            }
        }

        /// <summary>
        /// Sets the outline shaders
        /// </summary>
        /// <param name="pShaderType">Shader type to set to</param>
        internal void SetOutlineShader(SharpDXShaderBank.ShaderType pShaderType)
        {
            lock (m_oSyncRoot)
            {
                m_oShaderBank.SwitchToOutlineShader(m_oDeviceContext, pShaderType);
            }
        }

        /// <summary>
        /// Sets the point shaders
        /// </summary>
        /// <param name="pShaderType">Shader type to set to</param>
        internal void SetPointShader(SharpDXShaderBank.ShaderType pShaderType)
        {
            lock (m_oSyncRoot)
            {
                m_oShaderBank.SetPointShader(m_oDeviceContext, pShaderType);
            }
        }

        /// <summary>
        /// Clear Depth Buffer, prepares the model for rendering by setting up render and depth targets and clearing the scene.
        /// </summary>
        public override void BeginFrame(RenderState3D pRenderState)
        {
            //Convert a few things needed to work with SharpDX
            Matrix BBViewM = ConvertToSharpDX(pRenderState.View);
            Matrix BBProjM = ConvertToSharpDX(pRenderState.Projection.Matrix);
            Matrix v;
            Matrix.Multiply(ref BBViewM, ref BBProjM, out v);

            m_oViewProj = v;
            // The camera position is the view-space origin taken back to world space through the
            // inverse view matrix.
            m_oCamPos = Vector3.Transform(Vector3.Zero, Matrix.Invert(BBViewM));

            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    //	Clears buffers
                    m_oDeviceContext.ClearDepthStencilView(this.ActiveDepthView, DepthStencilClearFlags.Depth, 1.0f, 0);
                    m_oDeviceContext.ClearRenderTargetView(this.ActiveRenderView, ToColor4(pRenderState.BackgroundColorForClear));
                }
            }
            //	Update lighting
            m_oLighting.UpdateHeadLight(pRenderState);

            // Clip planes
            m_oDeviceSettings.UpdateClipPlanes(m_oViewProj);
        }

        /// <summary>
        /// Called after rendering the entire model. World and View matrix are identity.
        /// </summary>
        /// <param name="pRenderState">Render state of the model.</param>
        public override void FinalizeModel(RenderState3D pRenderState)
        {
            if (pRenderState.InOutlineMode)
            {
                if (m_bIsFeatureLevel9)
                {
                    // Level 9 devices have no geometry-shader edges, so their outlines are drawn
                    // by the separate edge renderer before the scene finalizes the outline pass.
                    m_oEdgeRenderer?.RenderEdges(pRenderState);
                }

                pRenderState.Scene.FinalizeOutlineRendering(pRenderState);
            }
        }

        /// <summary>
        /// Updates the render mode for rendering pass 1.
        /// </summary>
        /// <param name="pPart">Part in pPartGroup.</param>
        /// <param name="pRenderState">Render State of the model.</param>
        public override void UpdateRenderModePass1(APart3D pPart, RenderState3D pRenderState)
        {
            m_oDeviceSettings.SetRenderPropertiesPass1(pPart, pRenderState);
        }

        /// <summary>
        /// Updates the render mode for rendering pass 2.
        /// </summary>
        /// <param name="pPart">Part in pPartGroup.</param>
        /// <param name="pRenderState">Render State of the model.</param>
        /// <returns>True if the part needs to be rendered in 2nd pass; otherwise false.</returns>
        public override bool UpdateRenderModePass2(APart3D pPart, RenderState3D pRenderState)
        {
            return m_oDeviceSettings.SetRenderPropertiesPass2(pPart, pRenderState);
        }

        /// <summary>
        /// Prepares the renderer for rendering overlay scene.
        /// </summary>
        /// <param name="pRenderState">Render state of the current 3D scene.</param>
        public override void InitializeInSceneOverlay(RenderState3D pRenderState)
        {
            m_oLighting.SetAmbientLight(0);

            // Device options
            m_oDeviceSettings.InitializeInSceneOverlay(pRenderState);
        }

        /// <summary>
        /// Enables or disables the depth buffer
        /// </summary>
        /// <param name="pEnable">True to enable; otherwise false.</param>
        public override void EnableDepthBuffer(bool pEnable)
        {
            m_oDeviceSettings.EnableDepthStencil(pEnable);
        }

        /// <summary>
        /// Enables or disables writing to the depth buffer
        /// </summary>
        /// <param name="pEnable">True to enable; otherwise false.</param>
        public void EnableDepthWrite(bool pEnable)
        {
            m_oDeviceSettings.EnableDepthWrite(pEnable);
        }

        /// <summary>
        /// Enables or disables blending
        /// </summary>
        /// <param name="pEnable">True to enable; otherwise false.</param>
        public void EnableBlending(bool pEnable)
        {
            m_oDeviceSettings.EnableBlending(pEnable);
        }

        /// <summary>
        /// Initializes material buffer with a solid color.
        /// </summary>
        /// <param name="pColor">The color to use as solid color.</param>
        public void SetMaterialBuffer(BBColor pColor)
        {
            BBColor4 color = new BBColor4(pColor.ToArgb());

            Material material = new Material();
            material.Diffuse = new Color4(color.Red, color.Green, color.Blue, color.Alpha);
            // Buffer
            lock (m_oSyncRoot)
            {
                m_oDeviceContext.UpdateSubresource(ref material, m_oMaterialBuffer);
            }
        }

        /// <summary>
        /// Clear Depth Buffer
        /// </summary>
        public override void ClearDepthBuffer(RenderState3D pRenderState)
        {
            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    m_oDeviceContext.ClearDepthStencilView(this.ActiveDepthView, DepthStencilClearFlags.Depth, 1.0f, 0);
                }
            }
        }

        /// <summary>
        /// Clears the render target with the given color
        /// </summary>
        /// <param name="pColor">Clear color</param>
        public void ClearRenderTarget(BBColor4 pColor)
        {
            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    m_oDeviceContext.ClearRenderTargetView(this.ActiveRenderView, new Color4(pColor.ToRgba()));
                }
            }
        }

        /// <summary>
        /// Prepares the scene for presentation, i.e. restore device settings. 
        /// </summary>
        /// <param name="pRenderState">Render state of the model.</param>
        /// <param name="pToImage">True if rendered to bitmap otherwise false</param>
        public override void EndFrame(RenderState3D pRenderState, bool pToImage)
        {
            if (m_oDeviceContext != null)
            {
                // restore device seetings
                m_oDeviceSettings.SetRasterFillMode(m_oDeviceSettings.CurrentFillMode);
            }
        }

        /// <summary>
        /// Render the message indicator on the top-left corner.
        /// </summary>
        /// <param name="pPartMessage">Message part to render.</param>
        /// <param name="pRenderState">Render state of the model.</param>
        /// <param name="pFontSize">Font size of the message to render.</param>
        public override void DrawMessage(APart3D pPartMessage, RenderState3D pRenderState, float pFontSize)
        {
            if (m_oDevice != null && pPartMessage != null)
            {
                // The scale is inversely proportional to the surface height and proportional to
                // the font size. For example, a height of 800 and an effective size of 12 gives
                // 400 / 800 * 12 = 6.
                float width = 400.0f / Height * (pFontSize * FormsUtil.ScaleFactorHiRes);
                float aspect = (float)Width / (float)Height;

                // Global settings
                m_oDeviceSettings.SetRasterFillMode(FillMode.Solid);
                Lighting.UCSLightingOn();
                pRenderState.CrossSectionManager.Deactivate(this);
                // turn off clipping planes
                var clipPlanes = pRenderState.ViewVolumePlanes;
                // View-volume clip planes are cleared so the overlay is not clipped by the model's
                // planes, then restored once drawing is done.
                pRenderState.ViewVolumePlanes = null;

                // Back Scaling and Translation
                var m = Matrix.Scaling(width, width, 1) * Matrix.Translation(200 * aspect - 10, 172, 25);
                // The view-projection and camera position are saved because the overlay swaps in a
                // fixed screen-space projection. They must be restored before any later model
                // drawing.
                var backPos = m_oCamPos;
                var backV = m_oViewProj;
                var p = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
                m_oViewProj = Matrix.Multiply(m, p);
                // The camera is placed 2000 units behind the overlay along -Z, giving lighting a
                // consistent view direction regardless of the model camera.
                m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000, Matrix.Invert(m));

                // Drawing
                if (pPartMessage != null)
                    pPartMessage.Draw(1, pRenderState);

                //Reset others

                pRenderState.ViewVolumePlanes = clipPlanes;
                m_oViewProj = backV;
                m_oCamPos = backPos;

                m_oDeviceSettings.SetRasterFillMode(m_oDeviceSettings.CurrentFillMode);
                Lighting.LightingReset();
                pRenderState.CrossSectionManager.Activate(this);
            }
        }

        /// <summary>
        /// Render UCS
        /// </summary>
        /// <param name="pPartUCS">Part that represents UCS.</param>
        /// <param name="pRenderState"></param>
        /// <param name="pAspect"></param>
        public override void DrawUCS(APart3D pPartUCS, RenderState3D pRenderState, float pAspect)
        {
            if (pPartUCS != null)
            {
                // Clear the scene
                ClearDepthBuffer(pRenderState);

                // Global settings
                m_oDeviceSettings.SetRasterFillMode(FillMode.Solid);
                m_oLighting.UCSLightingOn();
                pRenderState.CrossSectionManager.Deactivate(this);

                // Modify view and pos matrices
                float UCS_SIZE = 400;
                float UCS_OFFSET = 25;

                // Back Scaling and Translation
                var v = MatrixUtil.GetRotationOnly(pRenderState.View);
                // The indicator is moved to a corner of the 400-unit UCS space. With an aspect of
                // 1.5 the offset is (275, -175, 25).
                var m = v * (BBMatrix44.Translation(UCS_SIZE / 2 * pAspect - UCS_OFFSET, -UCS_SIZE / 2 + UCS_OFFSET, UCS_OFFSET));

                var backPos = m_oCamPos;
                var backV = m_oViewProj;

                var x = ConvertToSharpDX(m);
                var p = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
                Matrix.Multiply(ref x, ref p, out m_oViewProj);
                m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000, Matrix.Invert(x));

                // Drawing
                pPartUCS.Draw(1, pRenderState);

                // Reset others
                m_oViewProj = backV;
                m_oCamPos = backPos;

                // Revert to rendering model
                m_oDeviceSettings.SetRasterFillMode(m_oDeviceSettings.CurrentFillMode);
                m_oLighting.LightingReset();
                pRenderState.CrossSectionManager.Activate(this);
            }
        }

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="pWidth">Render image width</param>
        /// <param name="pHeight">Render image height</param>
        public override void Resize(int pWidth, int pHeight)
        {
            try
            {
                if (m_oDevice != null)
                {
                    // Target size
                    var aspect = pHeight == 0 ? 1.0f : pWidth / (float)pHeight;
                    int width, height;
                    // Only the width is checked against RESOLUTION_LIMIT, and the height keeps the
                    // aspect. For example, 6000 x 3000 becomes 3000 x 1500.
                    if (pWidth > RESOLUTION_LIMIT)
                    {
                        width = RESOLUTION_LIMIT;
                        height = (int)(RESOLUTION_LIMIT / aspect);
                    }
                    else
                    {
                        width = pWidth;
                        height = pHeight;
                    }

                    // Update resources
                    if (width != m_oBackBuffer.Description.Width || height != m_oBackBuffer.Description.Height)
                    {
                        ReloadOutputBuffers(width, height);

                        // Update recurring settings
                        UpdateLighting(m_oScene.RenderState.LightingMode);
                        // Recreating the target resets the lighting and culling, so they are
                        // applied again here.
                        m_oDeviceSettings.SetCullMode(CullMode.None);
                    }

                    // Update edge render when available
                    if (m_oEdgeRenderer != null)
                        m_oEdgeRenderer.InitializeSize();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Recreates the render target and buffers with a new size
        /// </summary>
        /// <param name="bbwidth">Back buffer width</param>
        /// <param name="bbheight">Back buffer height</param>
        protected void ReloadOutputBuffers(int bbwidth, int bbheight)
        {
            // update buffers
            this.DisposeRenderTarget();

            // set new back buffer size
            m_iBBWidth = bbwidth;
            m_iBBHeight = bbheight;

            // reload render target and buffers
            LoadRenderTarget(bbwidth, bbheight);
        }

        #region Render Pieces

        /// <summary>
        /// Render Overlay
        /// </summary>
        /// <param name="pPart">Part to render.</param>
        /// <param name="pRenderState">Render state of the model.</param>
        /// <param name="pAspect">Screen aspect ratio</param>
        /// <param name="pZDepthRange">Z depth range of the overlay</param>
        public override void DrawAsOverlay(APart3D pPart, RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f)
        {
            if (pPart == null || !pPart.Visible) return;

            // Global settings
            m_oDeviceSettings.SetRasterFillMode(FillMode.Solid);
            m_oLighting.UCSLightingOn();
            pRenderState.CrossSectionManager.Deactivate(this);

            // Modify view and pos matrices
            double DEPTH_ADJUST = 25;
            double UCS_SIZE = 400;

            // Back Scaling and Translation
            var backV = m_oViewProj;
            var backPos = m_oCamPos;
            var v = MatrixUtil.GetRotationOnly(pRenderState.View);
            // The overlay's depth is compressed to pZDepthRange and pushed to z = 25 so it stays
            // inside the UCS projection's depth range.
            var m = BBMatrix44.Scaling(1, 1, pZDepthRange) * BBMatrix44.Translation(0, 0, DEPTH_ADJUST);
            var p = ConvertToSharpDX(m);
            var projUCS = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
            Matrix.Multiply(ref p, ref projUCS, out m_oViewProj);
            m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000, Matrix.Invert(p));

            // Transformation
            var size = UCS_SIZE * pAspect / 2;
            var sizeH = UCS_SIZE / 2;
            // This maps a model-space point through the model view and projection into UCS screen
            // units. X is scaled by -size and Y by sizeH, and z is flattened to 0.
            var t = pRenderState.View * pRenderState.Projection.Matrix * BBMatrix44.Scaling(-size, sizeH, 0);
            m = pPart.GetPosition();
            double px, py, pz, rx, ry, rz, s;
            // GetParts returns yaw into ry and pitch into rx. RotationYawPitchRoll below takes rx
            // first, so this order must be kept.
            MatrixUtil.GetParts(m, out px, out py, out pz, out s, out ry, out rx, out rz);

            var translation = BBMatrix44.Translation(BBVector3.TransformCoordinate(new BBVector3(px, py, pz), ref t));
            // The part is placed temporarily for the overlay and restored right after drawing.
            // ResetPosition must follow Draw.
            pPart.SetPosition(BBMatrix44.RotationYawPitchRoll(rx, ry, rz) * v * translation, true);
            pPart.Draw(0, pRenderState);
            pPart.ResetPosition(true);

            // Reset others
            m_oViewProj = backV;
            m_oCamPos = backPos;

            // Revert to rendering model
            m_oDeviceSettings.SetRasterFillMode(m_oDeviceSettings.CurrentFillMode);
            m_oLighting.LightingReset();
            pRenderState.CrossSectionManager.Activate(this);
        }

        /// <summary>
        /// Render Overlay
        /// </summary>
        /// <param name="pParts">Part group to render</param>
        /// <param name="pRenderState">Render state of the model.</param>
        /// <param name="pAspect">Screen aspect ratio</param>
        /// <param name="pZDepthRange">Z depth range of the overlay</param>
        public override void DrawAsOverlay(Part3DGroup pParts, RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f)
        {
            if (pParts == null || !pParts.Visible) return;

            // Global settings
            m_oDeviceSettings.SetRasterFillMode(FillMode.Solid);
            Lighting.UCSLightingOn();
            pRenderState.CrossSectionManager.Deactivate(this);

            // Modify view and pos matrices
            double DEPTH_ADJUST = 25;
            double UCS_SIZE = 400;

            // Back Scaling and Translation
            var v = MatrixUtil.GetRotationOnly(pRenderState.View);
            var backV = m_oViewProj;
            var backPos = m_oCamPos;
            var m = Matrix.Scaling(1, 1, pZDepthRange) * Matrix.Translation(0, 0, (float)DEPTH_ADJUST);
            var p = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
            Matrix.Multiply(ref m, ref p, out m_oViewProj);
            m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000, Matrix.Invert(m));

            // Transformation
            var size = UCS_SIZE * pAspect / 2;
            var sizeH = UCS_SIZE / 2;
            var t = pRenderState.View * pRenderState.Projection.Matrix * BBMatrix44.Scaling(-size, sizeH, 0);
            BBMatrix44 pos = pParts.GetPosition();
            double px, py, pz, rx, ry, rz, s;
            MatrixUtil.GetParts(pos, out px, out py, out pz, out s, out ry, out rx, out rz);
            var translation = BBMatrix44.Translation(BBVector3.TransformCoordinate(new BBVector3(px, py, pz), ref t));

            // The group position is inverted so that each part's own transform is drawn relative
            // to the group, with the group transform replaced by the overlay placement.
            pos.Invert();
            foreach (var part in pParts.Parts)
            {
                var origPos = part.GetPosition();
                part.SetPosition(origPos * pos * BBMatrix44.RotationYawPitchRoll(rx, ry, rz) * v * translation, true);
                part.Draw(0, pRenderState);
                // Each part's original position is written back right after drawing, so the group
                // is left unchanged.
                part.SetPosition(origPos, true);
            }

            // Reset others
            m_oViewProj = backV;
            m_oCamPos = backPos;

            // Revert to rendering model
            m_oDeviceSettings.SetRasterFillMode(m_oDeviceSettings.CurrentFillMode);
            Lighting.LightingReset();
            pRenderState.CrossSectionManager.Activate(this);
        }

        /// <summary>
        /// Renders the markup indicators of all views that have markups
        /// </summary>
        /// <param name="pPartMarkupIndicator">Part that represents a markup indicator</param>
        /// <param name="pSelectedView">Internal name of the selected view</param>
        /// <param name="pAspect">Screen aspect ratio</param>
        /// <param name="pRenderState">Render state of the model.</param>
        public override void DrawMarkupIndicators(APart3D pPartMarkupIndicator, string pSelectedView, float pAspect, RenderState3D pRenderState)
        {
            if (pPartMarkupIndicator != null)
            {
                var views = m_oScene.Annotation3D.ViewsWithDefault;

                // Don't render if there are no markups
                if (views.Any(v => v.HasMarkups()))
                {
                    // Global settings
                    m_oDeviceSettings.EnableDepthStencil(false);
                    m_oDeviceSettings.SetRasterFillMode(FillMode.Solid);
                    // The raster state is saved after switching to solid fill, and
                    // RestoreRasterState below undoes it after drawing.
                    m_oDeviceSettings.SaveRasterState();
                    Lighting.MarkupLightingOn();
                    pRenderState.CrossSectionManager.Deactivate(this);

                    // Modify view and pos matrices
                    double DEPTH_ADJUST = 25;

                    // Back Scaling and Translation
                    var backV = m_oViewProj;
                    var backPos = m_oCamPos;
                    var m = Matrix.Translation(0, 0, (float)DEPTH_ADJUST);
                    var p = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
                    Matrix.Multiply(ref m, ref p, out m_oViewProj);
                    m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000, Matrix.Invert(m));

                    // Compute transformation parameters
                    float width = 400 * pAspect / 2;
                    float height = 400 / 2;

                    // Keep transforms around to apply back to positions
                    var t = pRenderState.View * pRenderState.Projection.Matrix * BBMatrix44.Scaling(-width, height, 0);

                    foreach (var v in m_oScene.Annotation3D.ViewsWithDefault)
                    {
                        // ignore the view if there are no markups
                        if (!v.HasMarkups()) continue;

                        // compute the orginal cetners for all views
                        v.UpdateCenter();

                        BBVector3 viewIndicatorPosition = BBVector3.TransformCoordinate(v.MarkupIndicatorPosition, ref t);

                        // clamp coordinates to new scale
                        if (Math.Abs(viewIndicatorPosition.X) > width || Math.Abs(viewIndicatorPosition.Y) > height)
                        {
                            // A ratio below the aspect means the point leaves through the top or
                            // bottom edge. If Y is 0 the ratio is infinite and the else branch
                            // runs.
                            if (Math.Abs(viewIndicatorPosition.X / viewIndicatorPosition.Y) < pAspect)
                            {
                                // set the Y to the max, and scale the X accordingly
                                var Y = Math.Abs(viewIndicatorPosition.Y * pAspect);

                                viewIndicatorPosition.Y = height * (viewIndicatorPosition.Y > 0 ? 1 : -1);
                                // A zero scaled Y is guarded to give X = 0 instead of a division
                                // by zero.
                                viewIndicatorPosition.X = Y == 0 ? 0: (width * (viewIndicatorPosition.X / Y));
                            }
                            else
                            {
                                // set the X to the max, and scale the Y accordingly
                                var X = Math.Abs(viewIndicatorPosition.X / pAspect);

                                viewIndicatorPosition.X = width * (viewIndicatorPosition.X > 0 ? 1 : -1);
                                viewIndicatorPosition.Y = X == 0 ? 0: (height * (viewIndicatorPosition.Y / X));
                            }
                        }

                        // Update Position
                        pPartMarkupIndicator.SetLocation(viewIndicatorPosition);

                        // selected?
                        pPartMarkupIndicator.Selected = (v.InternalName == pSelectedView);

                        // Draw
                        pPartMarkupIndicator.Draw(0, pRenderState);
                    }

                    // Reset others
                    m_oDeviceSettings.EnableDepthStencil(true);
                    m_oDeviceSettings.SetRasterFillMode(m_oDeviceSettings.CurrentFillMode);
                    m_oDeviceSettings.RestoreRasterState();
                    m_oViewProj = backV;
                    m_oCamPos = backPos;

                    // Revert to rendering model
                    Lighting.LightingReset();
                    pRenderState.CrossSectionManager.Activate(this);
                }
            }
        }

        #endregion

        /// <summary>
        /// Renders the selection mesh
        /// </summary>
        /// <param name="pSelectMesh">Selection mesh part</param>
        /// <param name="pRenderState">Render state of the model.</param>
        public override void DrawSelectionMesh(APart3D pSelectMesh, RenderState3D pRenderState)
        {
            // Global settings
            m_oDeviceSettings.EnableDepthStencil(false);
            m_oDeviceSettings.SetRasterFillMode(FillMode.Solid);
            Lighting.SelectionMeshLightingOn();
            pRenderState.CrossSectionManager.Deactivate(this);

            // Modify view and pos matrices
            float DEPTH_ADJUST = 25;

            var backV = m_oViewProj;
            var backPos = m_oCamPos;
            var m = Matrix.Translation(0, 0, DEPTH_ADJUST);

            var p = ConvertToSharpDX(pRenderState.Projection.MatrixUCS);
            Matrix.Multiply(ref m, ref p, out m_oViewProj);
            m_oCamPos = Vector3.Transform(-Vector3.UnitZ * 2000, Matrix.Invert(m));

            pSelectMesh.Draw(0, pRenderState);

            // Reset others
            m_oViewProj = backV;
            m_oCamPos = backPos;

            m_oDeviceSettings.EnableDepthStencil(true);
            m_oDeviceSettings.SetRasterFillMode(m_oDeviceSettings.CurrentFillMode);
            Lighting.LightingReset();
            pRenderState.CrossSectionManager.Activate(this);
        }

        /// <summary>
        /// Updates lighting type
        /// </summary>
        /// <param name="pLightingType">Lighting type</param>
        public override void UpdateLighting(Lighting3DEnum pLightingType)
        {
            m_oLighting.UpdateLighting(pLightingType);
            Invalidate();
        }

        /// <summary>
        /// Converts BBVector3 to Vector3
        /// </summary>
        /// <param name="pVector">BBVector3 to convert</param>
        /// <returns></returns>
        internal static Vector3 ToVector3(BBVector3 pVector)
        {
            return new Vector3((float)pVector.X, (float)pVector.Y, (float)pVector.Z);
        }

        /// <summary>
        /// Converts Vector3 to BBVector3
        /// </summary>
        /// <param name="pVector">Vector3 to convert</param>
        /// <returns></returns>
        internal static BBVector3 ToBBVector3(Vector3 pVector)
        {
            return new BBVector3(pVector.X, pVector.Y, pVector.Z);
        }

        /// <summary>
        /// Capture the state of render
        /// </summary>
        /// <param name="pRenderState">Current 3D object render state.</param>
        public override void UpdateState(RenderState3D pRenderState)
        {
            UpdateLighting(pRenderState.LightingMode);
        }

        /// <summary>
        /// Set the Model Back Face Visibility Flags 
        /// </summary>
        /// <param name="pVisibility">Model Visibility Set to BothSides, FrontOnly or BackOnly.</param>
        public override void SetModelVisibility(ModelVisible pVisibility)
        {            
            // Front is the fallback for any unlisted value. Auto returns without touching the cull
            // state.
            CullMode iMode = CullMode.Front;

            switch (pVisibility)
            {
                case ModelVisible.Auto:
                    return;
                case ModelVisible.BackOnly:
                    // Culling front faces leaves only back faces visible, so the culled side is
                    // the opposite of the visibility name.
                    iMode = CullMode.Front;
                    break;
                case ModelVisible.FrontOnly:
                    iMode = CullMode.Back;
                    break;
                case ModelVisible.BothSides:
                    iMode = CullMode.None;
                    break;
                default:
                    break;
            }

            if (m_oDeviceSettings.CurrentFillMode == FillMode.Wireframe)
            {
                // In wireframe mode culling is always turned off, whatever visibility was
                // requested.
                iMode = CullMode.None;
            }

            m_oDeviceSettings.SetCullMode(iMode);
         }

        /// <summary>
        /// Set Clip Plane
        /// </summary>
        /// <param name="pIndex">Clip Plane Index</param>
        /// <param name="pPlane">Clip Plane</param>
        public override void SetClipPlane(int pIndex, BBPlane pPlane)
        {
            SharpDX.Plane oPlane = new SharpDX.Plane(ToVector3(pPlane.Normal), (float)pPlane.Distance);
            // The plane is passed with the current view-projection, so a plane set before
            // BeginFrame updates m_oViewProj is transformed with the previous frame's matrix.
            m_oDeviceSettings.SetClipPlane(pIndex, oPlane, m_oViewProj);
        }

        /// <summary>
        /// Enable Clip Plane
        /// </summary>
        /// <param name="mask">up to 8 bits to enable up to 8 clipping planes</param>
        public override void EnableClipPlane(int mask)
        {
            // A zero or negative mask disables all clip planes.
            if (mask > 0)
            {
                m_oDeviceSettings.SetClipPlaneMask(mask, m_oViewProj);
            }
            else
            {
                DisableClipPlane();
            }
        }

        /// <summary>
        /// Disable clip plane
        /// </summary>
        public override void DisableClipPlane()
        {
            m_oDeviceSettings.SetClipPlaneMask(0, m_oViewProj);
        }

        /// <summary>
        /// Convert to shaderx material structure
        /// </summary>
        /// <param name="pMaterial">Scene material</param>
        /// <returns></returns>
        protected Material ConvertMaterial(Material3D pMaterial)
        {
            Material mat = new Material();
            mat.Diffuse = new Color4(pMaterial.Diffuse.Red, pMaterial.Diffuse.Green, pMaterial.Diffuse.Blue, pMaterial.Diffuse.Alpha);
            mat.Specular = new Color4(pMaterial.Specular.Red, pMaterial.Specular.Green, pMaterial.Specular.Blue, pMaterial.Specular.Alpha);
            mat.Emissive = new Color4(pMaterial.Emissive.Red, pMaterial.Emissive.Green, pMaterial.Emissive.Blue, pMaterial.Emissive.Alpha);
            mat.Ambient = new Color4(pMaterial.Ambient.Red, pMaterial.Ambient.Green, pMaterial.Ambient.Blue, pMaterial.Ambient.Alpha);
            mat.Power = pMaterial.Power;
            // This is stored as a float because the shader reads it as a 4-byte BOOL; 1 means
            // true.
            mat.BackfaceLightingEnabled = DradeZa.APreferences.Keg.Annotation3DBackfaceLighting ? 1 : 0;

            return mat;
        }

        /// <summary>
        /// Begin to render the 3D object with the provided shader.
        /// </summary>
        /// <param name="pShader">Shader to render 3D object with.</param>
        public void BeginShader(Shader3D pShader)
        {
            // Material
            Material3D material = pShader.GetMaterial();
            Material mat = ConvertMaterial(material);

            // Texture
            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {

                    // Texture
                    if (pShader.GetTextureItemCount() > 0 && pShader.RenderTexture)
                    {
                        TextureItem item = pShader.GetTextureItem(0);
                        SharpDXTexture sdxTexture = item.GetTexture(this) as SharpDXTexture;

                        // If the item gives no SharpDX texture, slot 0 keeps whatever was bound
                        // before, and TextureEnabled stays 0 so the shader ignores it.
                        if (sdxTexture != null)
                        {
                            m_oDeviceContext.PixelShader.SetShaderResource(0, sdxTexture.ShaderResourceView);
                            mat.TextureEnabled = 1.0f;
                            mat.TextureReplace = item.BlendFunction == TextureBlendFunction.Replace ? 1 : 0;
                        }
                    }
                    else
                    {
                        m_oDeviceContext.PixelShader.SetShaderResource(0, null);
                        mat.TextureEnabled = 0.0f;
                    }

                    // Buffer
                    m_oDeviceContext.UpdateSubresource(ref mat, m_oMaterialBuffer);
                }
            }
        }

        /// <summary>
        /// End the rendering the 3D object with the provided shader.
        /// </summary>
        /// <param name="pShader">Shader to render 3D object with.</param>
        public void EndShader(Shader3D pShader)
        {
            lock (m_oSyncRoot)
            {
                // Slot 0 is unbound only when there is exactly one texture item.
                if (pShader.GetTextureItemCount() == 1)
                {
                    if (m_oDeviceContext != null)
                        m_oDeviceContext.PixelShader.SetShaderResource(0, null);
                }
            }
        }

        /// <summary>
        /// Prepares the 3D controls from unnecessary allocations when this form becomes inactive
        /// </summary>
        public override void CheckPreview()
        {
            m_oParentControl.CheckPreview();
        }

        #endregion

        #region Capture
        /// <summary>
        /// Convert current frame into bitmap
        /// </summary>
        /// <param name="pFlipImage">Flip input image</param>
        /// <returns></returns>
        public override IPDFBitmap ToImage(bool pFlipImage = false)
        {
            Bitmap image = null;

            // Texture2D from the render target
            Texture2D textureFromRenderTarget = this.GetBackBufferGPUTexture();
            int width = textureFromRenderTarget.Description.Width;
            int height = textureFromRenderTarget.Description.Height;
            // The bitmap is created before the lock. If the context is null, an empty bitmap of
            // that size is returned.
            image = new System.Drawing.Bitmap(width, height, PixelFormat.Format32bppArgb);

            // Create a temporary texture. It will serve as a CPU readable surface to copy the texture data to.
            lock (m_oSyncRoot)
            {
                if (m_oDeviceContext != null)
                {
                    #region Create Texture from render target with CPURead flags
                    /*  The original dimensions of the texture are maintained.
                     *  Rather than bind the texture as a shader resource (DeviceContext.PixelShader.SetShaderResource) 
                     *  or a render target (DeviceContext.OutputMerger.SetTargets) the BindFlags value None is specified.
                     *  This is required for a texture that will be created to serve only as a temporary container for 
                     *  the same texture data from another source.
                     *  The texture must have the usage value down-cast to Staging where the texture will be used only 
                     *  to copy render target texture data.
                     *  The format of this copy destination texture must be the same as the source texture. In this case,
                     *  it is Format.B8G8R8A8_UNorm.
                     *  The most important specification is to identify the device as CpuAccessFlags.Read because you must copy 
                     *  the texture data to a location where the CPU can read it.
                     */
                    // setup description and create texture
                    var d = new Texture2DDescription()
                    {
                        CpuAccessFlags = CpuAccessFlags.Read,
                        BindFlags = BindFlags.None,
                        Format = Format.B8G8R8A8_UNorm,
                        Width = width,
                        Height = height,
                        OptionFlags = ResourceOptionFlags.None,
                        MipLevels = 1,
                        ArraySize = 1,
                        SampleDescription = { Count = 1, Quality = 0 },
                        Usage = ResourceUsage.Staging
                    };
                    var textureGPU = new Texture2D(m_oDevice, d);
                    #endregion

                    #region Copy GPU backbuffer to CPU readable texture
                    /*  The texture must then be mapped to another temporary texture (not to be confused with the one
                     * mentioned above) for CPU access in order to be read. Like the render target texture, the 
                     * temporary texture will need the same specifications of format and dimensions. However, its 
                     * BindFlags value must be None to reflect that the temporary texture will not be set as a 
                     * shader resource or render target. Other BindFlag values, for instance, BindFlags.ShaderResource,
                     * would cause the mapping operation to fail. 
                     * As with the first temporary texture, the Texture2D must be identified with the CpuAccessFlags.Read
                     * flag to indicate that its texture data can later be transferred to the CPU. The 
                     * ResourceUsage.Staging flag is especially critical because this usage is identified in the source 
                     * texture of the copy operation, namely, the first temporary texture created. 
                     */
                    // copy the data to the texture
                    m_oDeviceContext.CopyResource(textureFromRenderTarget, textureGPU);
                    #endregion

                    #region Map CPU Texture and Create Bitmap
                    // map the duplicated resource so that we can copy it's data later.        
                    DataBox db = m_oDeviceContext.MapSubresource(textureGPU, 0, MapMode.Read, MapFlags.None);

                    // define image area
                    var rect = new Rectangle(0, 0, width, height);

                    // copy pixels from screen capture Texture to GDI bitmap
                    var bmpData = image.LockBits(rect, ImageLockMode.WriteOnly, image.PixelFormat);
                    var sourcePtr = db.DataPointer;
                    var destPtr = bmpData.Scan0;
                    // Rows are copied one at a time because the mapped RowPitch can be wider than
                    // width * 4 and can differ from the bitmap Stride.
                    for (int y = 0; y < height; y++)
                    {
                        // Copy a single line 
                        SharpDX.Utilities.CopyMemory(destPtr, sourcePtr, width * 4);

                        // Advance pointers
                        sourcePtr = IntPtr.Add(sourcePtr, db.RowPitch);
                        destPtr = IntPtr.Add(destPtr, bmpData.Stride);
                    }

                    // Release source and dest locks
                    image.UnlockBits(bmpData);
                    m_oDeviceContext.UnmapSubresource(textureGPU, 0);

                    textureGPU.Dispose();
                    // GetBackBufferGPUTexture returns a texture this method owns, so it is
                    // disposed here; a shared back buffer must not be returned.
                    textureFromRenderTarget.Dispose(); // original copy

                    // just for the render to PNG so that it comes out naturally
                    if (pFlipImage)
                    {
                        // Rotate180FlipX is the same as a vertical flip, which turns the image
                        // upside down.
                        image.RotateFlip(RotateFlipType.Rotate180FlipX);
                    }
                    #endregion
                }
            }

            return new PDFBitmapGDI(image);
        }

		/// <summary>
		/// Copies a texture into a bitmap
		/// </summary>
		/// <param name="pTexture">Texture to copy</param>
		/// <returns></returns>
		public Bitmap TextureToImage(Texture2D pTexture)
		{

			Bitmap image;

			// Create a temporary texture. It will serve as a CPU readable surface to copy the texture data to.
			lock (m_oSyncRoot)
			{
				image = new System.Drawing.Bitmap(pTexture.Description.Width, pTexture.Description.Height, PixelFormat.Format32bppArgb);
				if (m_oDeviceContext != null)
				{
					#region Create Texture from render target with CPURead flags
					/*  The original dimensions of the texture are maintained.
                        *  Rather than bind the texture as a shader resource (DeviceContext.PixelShader.SetShaderResource) 
                        *  or a render target (DeviceContext.OutputMerger.SetTargets) the BindFlags value None is specified.
                        *  This is required for a texture that will be created to serve only as a temporary container for 
                        *  the same texture data from another source.
                        *  The texture must have the usage value down-cast to Staging where the texture will be used only 
                        *  to copy render target texture data.
                        *  The format of this copy destination texture must be the same as the source texture. In this case,
                        *  it is Format.B8G8R8A8_UNorm.
                        *  The most important specification is to identify the device as CpuAccessFlags.Read because you must copy 
                        *  the texture data to a location where the CPU can read it.
                        */
				// setup description and create texture
					var d = new Texture2DDescription()
					{
						CpuAccessFlags = CpuAccessFlags.Read,
						BindFlags = BindFlags.None,
						Format = Format.B8G8R8A8_UNorm,
						Width = pTexture.Description.Width,
						Height = pTexture.Description.Height,
						OptionFlags = ResourceOptionFlags.None,
						MipLevels = 1,
						ArraySize = 1,
						SampleDescription = { Count = 1, Quality = 0 },
						Usage = ResourceUsage.Staging
					};
					var textureGPU = new Texture2D(m_oDevice, d);
					#endregion

				#region Copy GPU backbuffer to CPU readable texture
					/*  The texture must then be mapped to another temporary texture (not to be confused with the one
                        * mentioned above) for CPU access in order to be read. Like the render target texture, the 
                        * temporary texture will need the same specifications of format and dimensions. However, its 
                        * BindFlags value must be None to reflect that the temporary texture will not be set as a 
                        * shader resource or render target. Other BindFlag values, for instance, BindFlags.ShaderResource,
                        * would cause the mapping operation to fail. 
                        * As with the first temporary texture, the Texture2D must be identified with the CpuAccessFlags.Read
                        * flag to indicate that its texture data can later be transferred to the CPU. The 
                        * ResourceUsage.Staging flag is especially critical because this usage is identified in the source 
                        * texture of the copy operation, namely, the first temporary texture created. 
                        */

					// copy the data to the texture
					m_oDeviceContext.CopyResource(pTexture, textureGPU);
					#endregion

				#region Map CPU Texture and Create Bitmap
					// map the duplicated resource so that we can copy it's data later.        
					DataBox db = m_oDeviceContext.MapSubresource(textureGPU, 0, MapMode.Read, MapFlags.None);

					// define image area
					var rect = new Rectangle(0, 0, pTexture.Description.Width, pTexture.Description.Height);

					// copy pixels from screen capture Texture to GDI bitmap
					var bmpData = image.LockBits(rect, ImageLockMode.WriteOnly, image.PixelFormat);
					var sourcePtr = db.DataPointer;
					var destPtr = bmpData.Scan0;
					for (int y = 0; y < pTexture.Description.Height; y++)
					{
						// Copy a single line 
						SharpDX.Utilities.CopyMemory(destPtr, sourcePtr, pTexture.Description.Width * 4);

						// Advance pointers
						sourcePtr = IntPtr.Add(sourcePtr, db.RowPitch);
						destPtr = IntPtr.Add(destPtr, bmpData.Stride);
					}

					// Release source and dest locks
					image.UnlockBits(bmpData);
					m_oDeviceContext.UnmapSubresource(textureGPU, 0);

					textureGPU.Dispose();
				#endregion
					// Unlike ToImage, this always flips vertically and never disposes pTexture,
					// which stays owned by the caller.
					image.RotateFlip(RotateFlipType.Rotate180FlipX);
				}

			}
			return image;
		}
		#endregion
		#region XNA Movement in SharpDX terms

		/// <summary>
		/// Converts from BBMatrix44 to SharpDX Matrix
		/// </summary>
		/// <param name="pMatrix">Input Matrix44</param>
		/// <returns></returns>
		public static Matrix ConvertToSharpDX(BBMatrix44 pMatrix)
		{
			// The elements are copied one for one with no transpose, so both types share the same
			// row-vector layout. Doubles are narrowed to float here.
			return new Matrix()
			{
				M11 = (float)pMatrix.M11,
				M12 = (float)pMatrix.M12,
				M13 = (float)pMatrix.M13,
				M14 = (float)pMatrix.M14,
				M21 = (float)pMatrix.M21,
				M22 = (float)pMatrix.M22,
				M23 = (float)pMatrix.M23,
				M24 = (float)pMatrix.M24,
				M31 = (float)pMatrix.M31,
				M32 = (float)pMatrix.M32,
				M33 = (float)pMatrix.M33,
				M34 = (float)pMatrix.M34,
				M41 = (float)pMatrix.M41,
				M42 = (float)pMatrix.M42,
				M43 = (float)pMatrix.M43,
				M44 = (float)pMatrix.M44
			};
		
		}

		/// <summary>
		/// Converts from matrix to matrix44.
		/// </summary>
		/// <param name="pMatrix">SharpDX Matrix</param>
		/// <returns></returns>
		public static BBMatrix44 ConvertToBB3D(Matrix pMatrix)
		{
			return new BBMatrix44()
			{
				M11 = pMatrix.M11,
				M12 = pMatrix.M12,
				M13 = pMatrix.M13,
				M14 = pMatrix.M14,
				M21 = pMatrix.M21,
				M22 = pMatrix.M22,
				M23 = pMatrix.M23,
				M24 = pMatrix.M24,
				M31 = pMatrix.M31,
				M32 = pMatrix.M32,
				M33 = pMatrix.M33,
				M34 = pMatrix.M34,
				M41 = pMatrix.M41,
				M42 = pMatrix.M42,
				M43 = pMatrix.M43,
				M44 = pMatrix.M44
			};

		}

		/// <summary>
		/// Updates the matrix buffer only when needed.
		/// </summary>
		internal void UpdateMatrixBuffer(Matrix pWorld)
		{
			// The shader reads matrices in column-major order, so each matrix is transposed before
			// upload.
			pWorld.Transpose();

			var M = new MatrixBuffer();
			// pWorld must already be a complete world-view-projection matrix, since the World slot
			// is set to identity instead.
			M.WorldViewProj = pWorld;
			M.World = Matrix.Identity;
			M.CamPos = m_oCamPos;

			lock (m_oSyncRoot)
			{
				if (m_oDeviceContext != null)
				{
					m_oDeviceContext.UpdateSubresource(ref M, m_oMatrixBuffer);
				}
			}
		}

		/// <summary>
		/// Updates the matrix buffer with the world matrix combined with the view projection.
		/// </summary>
		internal void UpdateWorldMatrixBuffer(Matrix pWorld)
		{
			// Transpose the matrix to work with shader
			Matrix wV = pWorld * m_oViewProj;

			wV.Transpose();
			pWorld.Transpose();

			// fill out the matrix
			var M = new MatrixBuffer();
			M.WorldViewProj = wV;
			M.World = pWorld;
			M.CamPos = m_oCamPos;

			// update the buffer
			lock (m_oSyncRoot)
			{
				if (m_oDeviceContext != null)
				{
					m_oDeviceContext.UpdateSubresource(ref M, m_oMatrixBuffer);
				}
			}
		}


		/// <summary>
		/// Converts from BBVector2 to Vector2
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		internal static Vector2 ToVector2(BBVector2 point)
		{
			return new Vector2((float)point.X, (float)point.Y);
		}

		#endregion
    }
}
