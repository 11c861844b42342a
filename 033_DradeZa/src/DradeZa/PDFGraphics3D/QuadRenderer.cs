using System.IO;
using SlimDX.Direct3D9;
using SlimDX;
using System.Drawing;

namespace DradeZa.PDFGraphics3D
{
	/// <summary>
	/// Draws the depth extractions utilizing the programmable pipeline.
	/// </summary>
	public class QuadRenderer
	{
		#region Data Members

		private Device mDevice;

		private Effect mDepthPass;
		private Effect mDepthEdge;
		private Effect mDepthEdge2;
		private MultisampleType mMultiSampling;
		private Effect mDepthCombine;
		private bool mDepthPassEnabled=false;
		/// <summary>
		/// These handles are created by parameter name and are shared across the four effects. Each
		/// effect must declare a parameter with the matching name.
		/// </summary>
		private EffectHandle mScreenTexture, mDepthMap, mIllustration, mBGAlpha, mBGColorHandle, mRezWidth, mRezHeight, mLineColor, mClipNear, mClipFar;
		/// <summary>
		/// This is true only when the adapter can render to R32F with a D24S8 depth buffer. It
		/// selects which depth-capture path is used.
		/// </summary>
		private bool mSafeSurface=false;
		private Color mBGColor;

		private Surface mSelectedBuffer;
		private Surface mDepthEffectBuffer;
		private Surface mCaptureBuffer;
		private Texture mCaptureTexture;
		private Texture mDepthPassTexture;
		private Texture mDepthEdgeTexture;
		private Texture mIllustrationTexture;

		/// <summary>
		/// Vertices for tri list for a quad. (2 tris)
		/// </summary>
		private VertexBuffer mVertexBuffer;

		/// <summary>
		/// Indicies for tri list for a quad. (2 tris)
		/// </summary>
		private IndexBuffer	mIndexBuffer;

		/// <summary>
		/// Vertex format for tri list for a quad. (2 tris)
		/// </summary>
		private VertexDeclaration mQuadVertDeclaration;

		/// <summary>
		/// DrawPrimitive(...) based on the IndexBuffer.
		/// </summary>
		private int mPrimitiveCount = 2;

		/// <summary>
		/// Two tris.
		/// </summary>
		private static readonly short [] mQuadMask = new short[] {
			0, 1, 2,
			2, 3, 0 };
 
		#endregion

		#region Constructor

		/// <summary>
		/// pToBitmap disables multisampling. The viewport size read here fixes the half-texel
		/// offset for the life of this object.
		/// </summary>
		public QuadRenderer( Device pDevice, bool pToBitmap )
		{
			mDevice = pDevice;

			#region Define Quad Verts

			PositionTextured [] m_quadVerts = new PositionTextured[4];

			m_quadVerts[0].Position = new Vector3(-1, 1, 0);
			m_quadVerts[1].Position = new Vector3( 1, 1, 0);
			m_quadVerts[2].Position = new Vector3( 1,-1, 0);
			m_quadVerts[3].Position = new Vector3(-1,-1, 0);
			// Direct3D 9 puts pixel centres half a texel away from texel centres, so the UVs are
			// shifted by half a texel to map each pixel 1:1. At width 800 the shift is 0.5 / 800 =
			// 0.000625.
			float xFix = 0.5f / mDevice.Viewport.Width;
            float yFix = 0.5f / mDevice.Viewport.Height;
			m_quadVerts[0].UV = new Vector2(0 + xFix, 0 + yFix);
			m_quadVerts[1].UV = new Vector2(1 + xFix, 0 + yFix);
			m_quadVerts[2].UV = new Vector2(1 + xFix, 1 + yFix);
			m_quadVerts[3].UV = new Vector2(0 + xFix, 1 + yFix);
			
			#endregion
			
			#region Define Quad VB, IB, QVD
			
			// vertices for tri list for a quad. (2 tris)
			mVertexBuffer = new VertexBuffer(mDevice, 4 * PositionTextured.Stride, Usage.WriteOnly | Usage.Dynamic, PositionTextured.Format, Pool.Default);
 			mVertexBuffer.Lock(0,0, LockFlags.None).WriteRange<PositionTextured>(m_quadVerts);
			mVertexBuffer.Unlock();

			// indices for tri list for a quad. (2 tris)
			mIndexBuffer = new IndexBuffer( mDevice, 2*mQuadMask.Length, Usage.WriteOnly, Pool.Managed, true );
			mIndexBuffer.Lock(0, 2*mQuadMask.Length, LockFlags.None).WriteRange<short>(mQuadMask);
			mIndexBuffer.Unlock();
			
			// 6(verts) / 3 (vertices per primitive [tri list])
			mPrimitiveCount = mQuadMask.Length / 3;

			// This declaration must match PositionTextured: a float3 at offset 0 and a float2 at
			// offset 12.
			mQuadVertDeclaration = new VertexDeclaration( mDevice, PositionTextured.vElems );
			
			#endregion


			#region DepthPass
			mDepthPass = Effect.FromStream( mDevice, new System.IO.MemoryStream( Mirilix.Properties.Resources.DepthMap ), ShaderFlags.None );

			#endregion

			#region DepthEdge
			mDepthEdge  = Effect.FromStream(mDevice, new System.IO.MemoryStream( Mirilix.Properties.Resources.DepthEdge ), ShaderFlags.None);
			mDepthEdge2 = Effect.FromStream(mDevice, new System.IO.MemoryStream( Mirilix.Properties.Resources.DepthEdge2 ), ShaderFlags.None);
			mDepthCombine = Effect.FromStream( mDevice, new System.IO.MemoryStream( Mirilix.Properties.Resources.Combine ), ShaderFlags.None );
			mScreenTexture = new EffectHandle("ScreenTexture");
			mBGColorHandle = new EffectHandle( "bgColor" );
			mBGAlpha = new EffectHandle( "bgAlpha" );
			mRezWidth = new EffectHandle( "renderRezWidth" );
			mRezHeight = new EffectHandle( "renderRezHeight" );
			mDepthMap = new EffectHandle("DepthMap");
			mIllustration = new EffectHandle("Illustration");
			mLineColor = new EffectHandle( "LineColor" );
			mClipNear = new EffectHandle( "clipNear" );
			mClipFar = new EffectHandle( "clipFar" );

			#endregion
			Device dev = mDevice;
			DeviceType devType = dev.CreationParameters.DeviceType;
			Direct3D d3d = dev.Direct3D;
			Format displayFormat = d3d.GetAdapterDisplayMode( 0 ).Format;

			//Determine whether the current Direct3D device supports a high dynamic range format (R32F required for depth-based ISR)
			mSafeSurface = d3d.CheckDeviceFormat( 0, devType, displayFormat, Usage.RenderTarget, ResourceType.Surface, Format.R32F )
			            && d3d.CheckDepthStencilMatch( 0, devType, displayFormat, Format.R32F, Format.D24S8 );

			// default not to multi sample for bitmapping.
			mMultiSampling = MultisampleType.None;

			// Multisampling is tried from 8 samples down to 2, and the first the R32F format
			// supports is used. It applies only to the R32F depth target.
			if( !pToBitmap )
			{	// Attempt to determine a multisampling value that is supported by the Direct3D device and R32F format combination
				if( d3d.CheckDeviceMultisampleType( 0, devType, Format.R32F, true, MultisampleType.EightSamples ) )
				{	// allows anti-aliasing
					mMultiSampling = MultisampleType.EightSamples;
				}
				else if( d3d.CheckDeviceMultisampleType(0, devType, Format.R32F, true, MultisampleType.FourSamples ) )
				{	// allows anti-aliasing
					mMultiSampling = MultisampleType.FourSamples;
				}
				else if(d3d.CheckDeviceMultisampleType(0, devType, Format.R32F, true, MultisampleType.TwoSamples ) )
				{	// allows anti-aliasing
					mMultiSampling = MultisampleType.TwoSamples;
				}
			}

		}
		#endregion
		/// <summary>
		/// The effects, the handles and the quad buffers are always created in the constructor. The
		/// textures and surfaces exist only after the capture calls, hence the null checks.
		/// </summary>
		public void Dispose()
		{
			mDepthPass.Dispose();

			mDepthEdge.Dispose();
			mDepthEdge2.Dispose();
			mDepthCombine.Dispose();
			mScreenTexture.Dispose();
			mDepthMap.Dispose();
			mIllustration.Dispose();

			mBGColorHandle.Dispose();
			mBGAlpha.Dispose();
			mRezHeight.Dispose();
			mRezWidth.Dispose();
			mLineColor.Dispose();
			mClipFar.Dispose();
			mClipNear.Dispose();

			if( mDepthEffectBuffer != null )
				mDepthEffectBuffer.Dispose();
			if( mCaptureBuffer != null )
				mCaptureBuffer.Dispose();
			if( mSelectedBuffer != null )
				mSelectedBuffer.Dispose();
			if( mCaptureTexture != null )
				mCaptureTexture.Dispose();
			if( mDepthPassTexture!= null )
				mDepthPassTexture.Dispose();
			if( mDepthEdgeTexture!= null )
				mDepthEdgeTexture.Dispose();
			if( mIllustrationTexture!= null )
				mIllustrationTexture.Dispose();

			mVertexBuffer.Dispose();
			mIndexBuffer.Dispose();

			mQuadVertDeclaration.Dispose();
		}

		#region Depth effect
		public void EnableDepth( bool pEnable )
		{
			mDepthPassEnabled = pEnable;
		}
		public bool DepthIsEnabled()
		{
			return mDepthPassEnabled;
		}

		/// <summary>
		/// Generates a depthmap from the perspective of mDevice.  The depthmap is captured for future processing by calling EndDepthCapture.
		/// </summary>
		/// <param name="pClipNear">Near clipping plane distance to the camera in world space</param>
		/// <param name="pClipFar">Far clipping plane distance to the camera in world space</param>
		public void BeginDepthCapture( float pClipNear, float pClipFar )
		{
			// The current target is remembered so EndDepthCapture can restore it after rendering
			// into the R32F surface.
			mSelectedBuffer = mDevice.GetRenderTarget( 0 );

			// dispose of our previous textures
			if( mDepthPassTexture!=null )
				mDepthPassTexture.Dispose();
			if( mDepthEffectBuffer!=null )
				mDepthEffectBuffer.Dispose();

			// setup the clipping planes values for the depthmap
			mDepthPass.SetValue<float>( mClipNear, pClipNear );
			mDepthPass.SetValue<float>( mClipFar, pClipFar );

			if( mSafeSurface )
			{	// the hardware supports 32 bits pixels
				// create the render target
				mDepthEffectBuffer = Surface.CreateRenderTarget( mDevice, mSelectedBuffer.Description.Width, mSelectedBuffer.Description.Height, Format.R32F, mMultiSampling, 0, false );

				// create the backing texture for the render target
				mDepthPassTexture = new Texture( mDevice,// device
				                                 mSelectedBuffer.Description.Width, mSelectedBuffer.Description.Height,// size of the matching surface
				                                 1,// levels
				                                 Usage.RenderTarget,// is a render target
				                                 Format.R32F,// 32-bit pixel format
				                                 Pool.Default );

				// From here until EndDepthCapture, drawing goes to the R32F surface. On the other
				// path, drawing stays on the original target and is copied out later.
				mDevice.SetRenderTarget( 0, mDepthEffectBuffer );
			}
			else
			{	// else the hardware does not support 32 bit pixels, use 8 bit pixels instead
				mDepthPassTexture = new Texture( mDevice,// device
				                                 mSelectedBuffer.Description.Width, mSelectedBuffer.Description.Height,// size of the matching surface
				                                 1,// levels
				                                 Usage.RenderTarget,// is a render target
				                                 Format.A8R8G8B8,// 8-bit pixel format
				                                 Pool.Default );
			}

			// clear the selected buffer to white so the GPU can see the polygons that are drawn
			mDevice.Clear( ClearFlags.Target | ClearFlags.ZBuffer, Color.White, 1.0f, 0 );
		}
		/// <summary>
		/// Copies the buffer captured based on the pDevice's current view.
		/// </summary>
		/// <param name="pBGColor">Color to use for the background.</param>
		public void EndDepthCapture( Color pBGColor )
		{
			mBGColor = pBGColor;
			// GetSurfaceLevel adds a reference, which is released by the Dispose below.
			Surface destSurface = mDepthPassTexture.GetSurfaceLevel(0);

			// StretchRectangle also resolves a multisampled surface into the single-sample
			// texture, which cannot be sampled directly otherwise.
			if( mSafeSurface )
				mDevice.StretchRectangle(mDepthEffectBuffer, destSurface, TextureFilter.None); 
			else
				mDevice.StretchRectangle(mSelectedBuffer, destSurface, TextureFilter.None); 
			
			destSurface.Dispose();

			// The original target is restored only if BeginDepthCapture replaced it.
			if( mSafeSurface )
				mDevice.SetRenderTarget( 0, mSelectedBuffer );
			mDevice.SetRenderState(RenderState.CullMode, Cull.None);
		}
		/// <summary>
		/// Prepares the GPU for subsequent model renderings that are to contribute to a depth effect.
		/// </summary>
		/// <param name="worldPosition">Cumulative matrix of all the nested positionings that result in the renderable being placed in the final worldspace.  Position = Node1.World * Node2.World * ... * THIS.World</param>
		public void BeginDepthEffect( Matrix worldPosition )
		{
			// When depth is disabled, Begin and End do nothing, so callers can always pair them.
			// ViewMatrix and ProjectionMatrix must be set before this call.
			if( mDepthPassEnabled )
			{
				mDepthPass.SetValue<Matrix>( "World",	worldPosition );
				mDepthPass.SetValue<Matrix>( "View",	ViewMatrix );
				mDepthPass.SetValue<Matrix>( "Projection", ProjectionMatrix );

				// Every call here must be matched by EndDepthEffect before the effect is begun
				// again.
				mDepthPass.Begin();
				mDepthPass.BeginPass(0);
			}
		}
		public void EndDepthEffect()
		{
			if( mDepthPassEnabled )
			{
				mDepthPass.EndPass();
				mDepthPass.End();
			}
		}
		#endregion

		#region Canvas

		public void CaptureRender( Color pBGColor )
		{
			mBGColor = pBGColor;
			// The current render target is copied as-is into an 8-bit texture, which Combine later
			// samples as ScreenTexture.
			mSelectedBuffer = mDevice.GetRenderTarget( 0 );

			int width, height;
			width = mSelectedBuffer.Description.Width; height = mSelectedBuffer.Description.Height;

			// always 8 bits per channel.  Capture the selected buffer.
			if( mCaptureTexture!=null )
				mCaptureTexture.Dispose();
			if( mCaptureBuffer!=null )
				mCaptureBuffer.Dispose();

			mCaptureTexture = new Texture( mDevice,// device
			                                 width, height,// size of the matching surface
			                                 1,// levels
			                                 Usage.RenderTarget,// is a render target
			                                 Format.A8R8G8B8,// 8-bit pixel format
			                                 Pool.Default );

			mCaptureBuffer = mCaptureTexture.GetSurfaceLevel(0);

			mDevice.StretchRectangle(mSelectedBuffer, mCaptureBuffer, TextureFilter.None); 
			mDevice.SetRenderState(RenderState.CullMode, Cull.None);
		}

		#endregion

		#region Depth Drawing
		
		/// <summary>
		///		Sets the Shaders for creating the Edge buffer
		/// </summary>
		public void DepthProcessing1()
		{
			mSelectedBuffer = mDevice.GetRenderTarget( 0 );

			int width, height;
			width = mSelectedBuffer.Description.Width; height = mSelectedBuffer.Description.Height;

			// make this itteration the new referenced texture
			mDevice.BeginScene();
			// The clear is black, so pixels the edge shader leaves untouched stay black in the
			// edge texture.
			mDevice.Clear(ClearFlags.Target, Color.Black, 1.0f, 0 );

			//Sets the shader width and height to that of the device width and height
			mDepthEdge.SetValue<int>( mRezWidth, width );
			mDepthEdge.SetValue<int>( mRezHeight, height );

			//Sets the depth shader to that of the depthbuffer that was rendered prior
			mDepthEdge.SetTexture( mScreenTexture, mDepthPassTexture );

			//Perform the edge shader rendering to the new frame buffer
			mDepthEdge.Begin();
			mDepthEdge.BeginPass(0);

			mDevice.Indices = mIndexBuffer;
			mDevice.SetStreamSource(0, mVertexBuffer, 0, PositionTextured.Stride );
			mDevice.VertexDeclaration = mQuadVertDeclaration;
			
			// Verts of Quad are in normalized coords.
			//
			mDevice.VertexFormat	= PositionTextured.Format;
			mDevice.SetTexture( 0, mDepthPassTexture );
			mDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, mPrimitiveCount );

			mDepthEdge.EndPass();
			mDepthEdge.End();

			mDevice.EndScene();

			// capture the render of the edges
			if( mDepthEdgeTexture!=null )
				mDepthEdgeTexture.Dispose();
			if( mCaptureBuffer!=null )
				mCaptureBuffer.Dispose();

			mDepthEdgeTexture = new Texture( mDevice,// device
			                                 width, height,// size of the matching surface
			                                 1,// levels
			                                 Usage.RenderTarget,// is a render target
			                                 Format.A8R8G8B8,// 8-bit pixel format
			                                 Pool.Default );

			mCaptureBuffer = mDepthEdgeTexture.GetSurfaceLevel(0);

			// mSelectedBuffer holds the edge render at this point. It becomes the input to
			// DepthProcessing2.
			mDevice.StretchRectangle(mSelectedBuffer, mCaptureBuffer, TextureFilter.None); 
		}
		/// <summary>
		/// This is the final step in setting the second edge shader.  This shader will overlay the outlines to save doing execution time.
		/// </summary>
		public void DepthProcessing2()
		{
			mSelectedBuffer = mDevice.GetRenderTarget( 0 );

			int width, height;
			width = mSelectedBuffer.Description.Width; height = mSelectedBuffer.Description.Height;

			// make this itteration the new referenced texture
			mDevice.BeginScene();
			// The background colour is the one stored by the latest EndDepthCapture or
			// CaptureRender.
			mDevice.Clear(ClearFlags.Target, mBGColor, 1.0f, 0 );

			//Sets the shader width and height to that of the device width and height
			mDepthEdge2.SetValue<int>( mRezWidth, width );
			mDepthEdge2.SetValue<int>( mRezHeight, height );

			//Sets the shader to that of the depthbuffer that was rendered prior
			mDepthEdge2.SetTexture( mScreenTexture, mDepthEdgeTexture );

			mDepthEdge2.SetTexture( mDepthMap, mDepthPassTexture );

			//Perform the edge shader rendering to the new frame buffer
			mDepthEdge2.Begin();
			mDepthEdge2.BeginPass(0);

			mDevice.SetStreamSource(0, mVertexBuffer, 0, PositionTextured.Stride );
			mDevice.VertexDeclaration = mQuadVertDeclaration;
			
			// Verts of Quad are in normalized coords.
			//
			mDevice.VertexFormat	= PositionTextured.Format;
			// The index buffer bound in DepthProcessing1 is still in use here, because this method
			// does not rebind it.
			mDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, mPrimitiveCount );

			mDepthEdge2.EndPass();
			mDepthEdge2.End();

			mDevice.EndScene();
		}
		/// <summary>
		/// This copies the current target, expected to be the DepthProcessing2 result, into
		/// mIllustrationTexture for Combine.
		/// </summary>
		public void CaptureDepthIllustration()
		{
			mSelectedBuffer = mDevice.GetRenderTarget( 0 );

			int width, height;
			width = mSelectedBuffer.Description.Width; height = mSelectedBuffer.Description.Height;

			if( mIllustrationTexture!=null )
				mIllustrationTexture.Dispose();

			mIllustrationTexture = new Texture( mDevice,// device
			                                 width, height,// size of the matching surface
			                                 1,// levels
			                                 Usage.RenderTarget,// is a render target
			                                 Format.A8R8G8B8,// 8-bit pixel format
			                                 Pool.Default );

			if( mCaptureBuffer!=null )
				mCaptureBuffer.Dispose();
			mCaptureBuffer = mIllustrationTexture.GetSurfaceLevel(0);

			mDevice.StretchRectangle(mSelectedBuffer, mCaptureBuffer, TextureFilter.None); 
		}
		#endregion

		#region Combining

		/// <summary>
		/// This needs both CaptureRender (ScreenTexture) and CaptureDepthIllustration (DepthMap).
		/// pShadedIllustrationAlpha is passed to the shader as bgAlpha.
		/// </summary>
		public void Combine( float pShadedIllustrationAlpha, Color pLineColor )
		{
			mSelectedBuffer = mDevice.GetRenderTarget( 0 );

			int width, height;
			width = mSelectedBuffer.Description.Width; height = mSelectedBuffer.Description.Height;

			// make this itteration the new referenced texture
			mDevice.BeginScene();
			mDevice.Clear(ClearFlags.Target, mBGColor, 1.0f, 0 );

			mDepthCombine.SetTexture( mScreenTexture, mCaptureTexture );
			mDepthCombine.SetTexture( mDepthMap, mIllustrationTexture );
			mDepthCombine.SetValue<float>( mBGAlpha, pShadedIllustrationAlpha );
			mDepthCombine.SetValue<int>( mRezWidth, width );
			mDepthCombine.SetValue<int>( mRezHeight, height );
			// Colours are passed as packed ARGB ints, so the shader must unpack them.
			mDepthCombine.SetValue<int>( mBGColorHandle, mBGColor.ToArgb() );
			mDepthCombine.SetValue<int>( mLineColor, pLineColor.ToArgb() );

			mDepthCombine.Begin();
			mDepthCombine.BeginPass(0);
			
			mDevice.SetStreamSource(0, mVertexBuffer, 0, PositionTextured.Stride );
			mDevice.VertexDeclaration = mQuadVertDeclaration;
			
			// Verts of Quad are in normalized coords.
			//
			mDevice.VertexFormat	= PositionTextured.Format;
			mDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, mPrimitiveCount );

			mDepthCombine.EndPass();
			mDepthCombine.End();

			mDevice.EndScene();
		}
		#endregion
		#region Properties
		public Matrix ViewMatrix		//The view matrix
		{
			get{ return mLocalView;}
			set{ mLocalView = value; }
		}
		public Matrix ProjectionMatrix	// The projection matrix
		{
			get{ return mLocalProj;}
			set{ mLocalProj = value; }
		}
		#endregion

		#region Misc

		#region Data Members
		private Matrix mLocalView;
		private Matrix mLocalProj;
		#endregion

		#region Defines
		public struct PositionTextured
		{
			public Vector3 Position;
			public Vector2 UV;
			public static readonly VertexFormat Format = ( VertexFormat.Position | VertexFormat.Texture1 );
			/// <summary>
			/// 12 bytes of position plus 8 bytes of UV gives 20. This must agree with vElems and
			/// Format.
			/// </summary>
			public static int Stride = 20;
			public static VertexElement[] vElems = new VertexElement[] {
				new VertexElement((short)0 ,(short)0 ,DeclarationType.Float3 ,DeclarationMethod.Default ,DeclarationUsage.Position ,0),
				new VertexElement((short)0 ,(short)12 ,DeclarationType.Float2 ,DeclarationMethod.Default ,DeclarationUsage.TextureCoordinate ,0)
			};
		}
		#endregion

		#endregion
	}
}
