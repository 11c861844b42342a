/*
 * Renders a 3D scene off screen with Direct3D 11 through SharpDX into a back buffer that may be
 * multisampled. At each frame's end it copies or resolves that buffer into a single-sample
 * texture, which it exposes through a shader resource view. LoadDevice must run before
 * LoadRenderTarget, because it sets the sample description that the back and depth buffers use.
 * Work on shared device context state is done under m_oSyncRoot. CalculateImage follows this whole
 * path for one picture: it clamps the size, renders the annotation's scene through a placeholder
 * control and returns the bitmap.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Text;
using DradeZa.Util;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    public class SharpDXTextureRenderer : ASharpDXRenderer
    {
        /// <summary>
        /// Lets the renderer run without a window: it only reports the width and height given to
        /// its constructor, and every other member returns null, zero or false or does nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1064:ExceptionsShouldBePublic", Justification = "Dummy")]
        private class Dummy3DControl : IBB3DControl
        {
            int m_iWidth;
            int m_iHeight;

            public Dummy3DControl( int pWidth, int pHeight )
            {
                m_iWidth = pWidth;
                m_iHeight = pHeight;
            }


            #region IBB3DControl Members


            public void ProcessLockedImagePreview( Action<IPDFBitmap> pImageProcessor )
            {
            }

            public void Draw2DPreview( DradeZa.PDFGraphics.Rendering.APDFGraphics g, Mirilix.Core.Graphics.BBRectangleF pRect )
            {
            }

            public void ResetPreview()
            {

            }

            public int Width
            {
                get { return m_iWidth; }
            }

            public int Height
            {
                get { return m_iHeight; }
            }

            public IBBFont Font
            {
                get { return null; }
            }

            public bool IsDisposed
            {
                get { return false; }
            }

            public void Invalidate()
            {
            }

            public void CheckPreview()
            {
            }

            [SuppressMessage("Microsoft.Portability", "CA1901:PInvokeDeclarationsShouldBePortable", MessageId = "return", Justification = "Dummy")]
            public IntPtr Handle
            {
                get { return IntPtr.Zero; }
            }

            #endregion
        }

        #region Private Members
        /// <summary>
        /// Single-sample copy of the back buffer, filled by CopyBackBuffer in EndFrame and bound as
        /// a shader resource read through textureRender.
        /// </summary>
        Texture2D m_oTextureBackBuffer;
        ShaderResourceView textureRender;
        /// <summary>
        /// Set in LoadDevice; the back and depth buffers are created with it, and a Count above 1
        /// makes CopyBackBuffer resolve instead of copy.
        /// </summary>
        SampleDescription msDesc;
        #endregion

        #region Properties
        public ShaderResourceView ResourceView
        {
            get { return textureRender; }
        }

        public Texture2D ResourceTexture
        {
            get { return m_oTextureBackBuffer; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Exposes the same lock this class takes around device context calls, so outside callers
        /// can serialize with them.
        /// </summary>
        public override object ImmediateSyncRoot
        {
            get { return m_oSyncRoot; }
        }

        #region Constructors
        public SharpDXTextureRenderer( Scene3D pScene, IBB3DControl pParentControl )
            : base( pScene, pParentControl )
        { }
        #endregion

        /// <summary>
        /// Base cleanup runs first; then the context and device are released under the lock and
        /// nulled, so a later LoadDevice creates a fresh device.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            lock ( m_oSyncRoot )
            {
                if ( m_oDeviceContext != null )
                    m_oDeviceContext.Dispose();
                m_oDeviceContext = null;
                if ( m_oDevice != null )
                    m_oDevice.Dispose();
                m_oDevice = null;
            }
        }

        protected override bool LoadDevice()
        {
            // With a device already present, the renderer is torn down through Dispose and failure
            // is reported instead of a second device being created.
            if ( m_oDevice != null )
            {   // If some device exists it raises an exception while creating new one
                Dispose();
                return false;
            }
            // Must be set before LoadRenderTarget, whose back and depth buffer descriptions read
            // msDesc.
            msDesc = CheckMultisampleAndDeviceTypeSupport();

            // Requests BGRA format support, matching the B8G8R8A8_UNorm textures created in
            // LoadRenderTarget.
            SharpDX.Direct3D11.DeviceCreationFlags flags = DeviceCreationFlags.BgraSupport;
            PDFUtil.Report.MsgSilent( "3D DriverType: " + m_eDriverType );
            try
            {
                m_oDevice = new SharpDX.Direct3D11.Device( m_eDriverType, flags );
            }
            catch ( Exception ex )
            {
                // A creation failure is logged silently and reported as false, and m_oDevice stays
                // null.
                PDFUtil.Report.ErrSilent( ex );
                return false;
            }

            m_oDeviceContext = m_oDevice.ImmediateContext;
            return true;
        }
        /// <summary>
        /// The copy runs before the base EndFrame, so the shader resource texture already holds
        /// this frame when the base call proceeds.
        /// </summary>
        public override void EndFrame( RenderState3D pRenderState, bool pToImage )
        {
            CopyBackBuffer( m_oTextureBackBuffer );
            base.EndFrame( pRenderState, pToImage );
        }

        protected override void DisposeRenderTarget()
        {
            m_oBackBuffer.Dispose();
            m_oRenderView.Dispose();
            m_oTextureBackBuffer.Dispose();
            textureRender.Dispose();
            m_oDepthBuffer.Dispose();
            m_oDepthView.Dispose();
        }

        /// <summary>
        /// Builds three textures of one size: a render target using msDesc, a single-sample shader
        /// resource copy target and a depth-stencil buffer. The depth buffer shares msDesc because
        /// Direct3D 11 requires render and depth targets bound together to have the same sample
        /// count.
        /// </summary>
        protected override void LoadRenderTarget( int pWidth, int pHeight )
        {
            var bufferDescription = new Texture2DDescription
                {
                    Width = pWidth,
                    Height = pHeight,
                    BindFlags = BindFlags.RenderTarget,
                    CpuAccessFlags = CpuAccessFlags.None,
                    Format = Format.B8G8R8A8_UNorm,
                    OptionFlags = ResourceOptionFlags.None,
                    Usage = ResourceUsage.Default,
                    SampleDescription = msDesc,
                    MipLevels = 1,
                    ArraySize = 1
                };
            m_oBackBuffer = new Texture2D( Device, bufferDescription );
            m_oRenderView = new RenderTargetView( Device, m_oBackBuffer );

            // Stays single-sample because ResolveSubresource needs a single-sample destination,
            // and CopyResource needs a matching description when msDesc.Count is 1.
            var textBufferDescription = new Texture2DDescription
                {
                    Width = pWidth,
                    Height = pHeight,
                    BindFlags = BindFlags.ShaderResource,
                    CpuAccessFlags = CpuAccessFlags.None,
                    Format = Format.B8G8R8A8_UNorm,
                    OptionFlags = ResourceOptionFlags.None,
                    Usage = ResourceUsage.Default,
                    SampleDescription =  new SampleDescription(1,0),
                    MipLevels = 1,
                    ArraySize = 1
                };
            m_oTextureBackBuffer = new Texture2D( Device, textBufferDescription );
            textureRender = new ShaderResourceView( Device, m_oTextureBackBuffer );

            // Feature level 9 gets 24-bit depth with 8-bit stencil; higher levels get 32-bit float
            // depth with 8-bit stencil.
            m_oDepthBuffer = new Texture2D( Device, new Texture2DDescription
            {
                Format = m_bIsFeatureLevel9 ? SharpDX.DXGI.Format.D24_UNorm_S8_UInt : SharpDX.DXGI.Format.D32_Float_S8X24_UInt,
                ArraySize = 1,
                MipLevels = 1,
                Width = pWidth,
                Height = pHeight,
                SampleDescription = msDesc,
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.DepthStencil,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None
            } );
            m_oDepthView = new DepthStencilView( Device, m_oDepthBuffer );

            // The viewport and targets change shared context state, so they are set under the same
            // lock as the copies.
            lock ( m_oSyncRoot )
            {
                m_oViewport = new SharpDX.ViewportF( 0, 0, pWidth, pHeight, 0.0f, 1.0f );
                m_oDeviceContext.Rasterizer.SetViewport( m_oViewport );
                m_oDeviceContext.OutputMerger.SetTargets( m_oDepthView, m_oRenderView );
            }
        }

        protected override SampleDescription SampleDescription
        {
            get { return msDesc; }
        }

        /// <summary>
        /// Returns a new single-sample snapshot of the active back buffer; the renderer keeps no
        /// reference to it, so the caller must dispose it. Creation and copy share one lock, so no
        /// other locked context work runs in between.
        /// </summary>
        internal override Texture2D GetBackBufferGPUTexture()
        {
            Texture2D textureFrameBuffer;
           
            lock( m_oSyncRoot )
            {
              
                var textureDescription = new Texture2DDescription
                {
                    CpuAccessFlags = CpuAccessFlags.None,
                    BindFlags = BindFlags.ShaderResource,
                    Format = Format.B8G8R8A8_UNorm,
                    Width = ActiveBackBuffer.Description.Width,
                    Height = ActiveBackBuffer.Description.Height,
                    OptionFlags = ResourceOptionFlags.None,
                    MipLevels = 1,
                    ArraySize = 1,
                    SampleDescription = { Count = 1, Quality = 0 },
                    Usage = ResourceUsage.Default
                };

                textureFrameBuffer = new Texture2D( Device, textureDescription );

                CopyBackBuffer( textureFrameBuffer );
            }

            return textureFrameBuffer;
         }

        /// <summary>
        /// When multisampled, the samples are resolved into pTexture; otherwise a plain copy is
        /// made, which requires pTexture to match the source size and format.
        /// </summary>
        private void CopyBackBuffer(Texture2D pTexture)
        {
            if (msDesc.Count > 1)
                m_oDeviceContext.ResolveSubresource(ActiveBackBuffer, 0, pTexture, 0, pTexture.Description.Format);
            else
                m_oDeviceContext.CopyResource(ActiveBackBuffer, pTexture);
        }
        #endregion

		/// <summary>
		/// Any exception is reported and null is returned, and the inner finally still disposes the
		/// renderer.
		/// </summary>
		internal static IPDFBitmap CalculateImage( Annotation3D pAnnot3D,int pWidth, int pHeight, bool pIncludeAlpha )
		{
            try
            {
                // Caps the longer side at RESOLUTION_LIMIT and scales the other side by the same
                // ratio, truncating. With a limit of 2048, 4096x1000 becomes 2048x500. A square
                // 3000x3000 fails the first test and is scaled through the height branch.
                if ( pWidth > pHeight && pWidth > RESOLUTION_LIMIT )
                {
                    float redratio = ( (float)RESOLUTION_LIMIT ) / pWidth;
                    pWidth = RESOLUTION_LIMIT;
                    pHeight = (int)( redratio * pHeight );
                }
                else 
                {
                    if ( pHeight > RESOLUTION_LIMIT )
                    {
                        float redratio = ( (float)RESOLUTION_LIMIT ) / pHeight;
                        pHeight = RESOLUTION_LIMIT;
                        pWidth = (int)( redratio * pWidth );
                    }
                }
                    
				Dummy3DControl dummyControl = new Dummy3DControl( pWidth, pHeight );
				SharpDXTextureRenderer renderer = new SharpDXTextureRenderer( pAnnot3D.Scene, dummyControl );
                try
                {
                    bool resized;
					// The scene is reinitialised for this renderer only when initialisation
					// succeeded and reported a resize. Rendering and ToImage still run when
					// InitDirect3D returns false.
					if ( renderer.InitDirect3D( pWidth, pHeight, true, out resized ) )
					{
                        if ( resized )
                        {
                            pAnnot3D.Scene.InitScene( renderer, true, false );
                        }
					}
                    //Pass always true to create cross section again
                    pAnnot3D.Scene.RenderState.CrossSectionManager.Activate( pAnnot3D.Scene.PartGroup, true );
					pAnnot3D.Scene.Render( renderer, true );
					return renderer.ToImage( pIncludeAlpha );
                }
                finally
                {
                    // Runs after ToImage has produced the bitmap, so the image is taken before the
                    // device is released.
                    renderer.Dispose();
                }
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
			}
			return null;
		}
	}
}
