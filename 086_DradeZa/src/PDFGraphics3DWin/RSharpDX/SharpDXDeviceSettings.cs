using System;
using System.Linq;
using SharpDX;
using SharpDX.DXGI;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
	/// <summary>
	/// Represents the device and state settings
	/// </summary>

	public class SharpDXDeviceSettings : IDisposable
	{
		#region member variables
		
		private ASharpDXRenderer m_oRenderer;
		private bool _disposed;

		/// <summary>
		/// The descriptions hold the current settings. Each setter compares against them to skip
		/// rebuilding a state when nothing changes.
		/// </summary>
		private DepthStencilStateDescription m_oDepthStencilStateDescription;
		private RasterizerStateDescription m_oRasterizerStateDescription;
		private SharpDX.Direct3D11.DepthStencilState m_oDepthStencilState;
		private SharpDX.Direct3D11.RasterizerState m_oRasterizerState;
		private SharpDX.Direct3D11.BlendStateDescription m_oBlendStateDescription;
		private SharpDX.Direct3D11.BlendState m_oBlendState;

		private SharpDX.Plane[] m_oClipPlanes;
		private bool[] m_oClipPlanesEnabled;
		private SharpDX.Direct3D11.Buffer m_oClipPlaneBuffer;
		#endregion

		#region properties

		/// <summary>
		/// Gets the current fill mode
		/// </summary>

		public FillMode CurrentFillMode { get; private set; }

		/// <summary>
		/// Buffer for clip planes.
		/// </summary>
		public SharpDX.Direct3D11.Buffer ClipPlaneBuffer { get { return m_oClipPlaneBuffer; } }

		#endregion

		#region constructor / destructor

		/// <summary>
		/// Constructor
		/// </summary>

		public SharpDXDeviceSettings(ASharpDXRenderer pRenderer)
		{
			m_oRenderer = pRenderer;
			CurrentFillMode = FillMode.Solid;

			// Fixed at six entries, matching the clip buffer size and the mask loop in
			// EnableClipPlane.
			m_oClipPlanes = new SharpDX.Plane[6];
			m_oClipPlanesEnabled = new bool[6];
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~SharpDXDeviceSettings()
		{
			Dispose(false);
		}

		#endregion

		#region Public functions

		/// <summary>
		/// Initializes the device state settings.
		/// <remarks>Must be called after device is valid</remarks>
		/// </summary>
		internal void Initialize()
		{
			// With no renderer, or a disposed one, no state objects or clip buffer are created,
			// and the setters below then do nothing.
			if (m_oRenderer != null && !m_oRenderer.Disposed)
			{
				// The device context is shared with the renderer, so every call on it is made
				// under the renderer's SyncRoot.
				lock (m_oRenderer.SyncRoot)
				{
					//default own depth stencil state
					m_oDepthStencilStateDescription = DepthStencilStateDescription.Default();
					m_oDepthStencilState = new DepthStencilState(m_oRenderer.Device, m_oDepthStencilStateDescription);
					m_oRenderer.Context.OutputMerger.SetDepthStencilState(m_oDepthStencilState);

					//default own rasterize state
					m_oRasterizerStateDescription = RasterizerStateDescription.Default();
					// Both faces are drawn by default; only SetFillTransparent turns on culling.
					m_oRasterizerStateDescription.CullMode = CullMode.None;
					m_oRasterizerStateDescription.FillMode = FillMode.Solid;
					m_oRasterizerStateDescription.IsMultisampleEnabled = true;
					m_oRasterizerState = new RasterizerState(m_oRenderer.Device, m_oRasterizerStateDescription);
					m_oRenderer.Context.Rasterizer.State = m_oRasterizerState;

					//blend state for transparency
					m_oBlendStateDescription = new BlendStateDescription();
					// Alpha to coverage is switched on only above feature level 9.
					// ResetAlphaToCoverage later restores this same rule.
					m_oBlendStateDescription.AlphaToCoverageEnable = !m_oRenderer.IsFeatureLevel9; //aa not supported for fl9.1
					m_oBlendStateDescription.RenderTarget[0].IsBlendEnabled = true;
					// Colour result = source * srcAlpha + target * (1 - srcAlpha). For example,
					// alpha 0.5 mixes source and target half and half.
					m_oBlendStateDescription.RenderTarget[0].SourceBlend = BlendOption.SourceAlpha;
					m_oBlendStateDescription.RenderTarget[0].DestinationBlend = BlendOption.InverseSourceAlpha;
					m_oBlendStateDescription.RenderTarget[0].BlendOperation = BlendOperation.Add;
					m_oBlendStateDescription.RenderTarget[0].SourceAlphaBlend = BlendOption.One;
					m_oBlendStateDescription.RenderTarget[0].DestinationAlphaBlend = BlendOption.Zero;
					// With Maximum the alpha blend factors above are ignored, so the stored alpha
					// is the larger of source and target. For example, 0.5 drawn over 1.0 stays
					// 1.0.
					m_oBlendStateDescription.RenderTarget[0].AlphaBlendOperation = BlendOperation.Maximum;
					m_oBlendStateDescription.RenderTarget[0].RenderTargetWriteMask = ColorWriteMaskFlags.All;
					m_oBlendState = new BlendState(m_oRenderer.Device, m_oBlendStateDescription);
					m_oRenderer.Context.OutputMerger.SetBlendState(m_oBlendState);

					//buffer for the clip planes
					m_oClipPlaneBuffer = new SharpDX.Direct3D11.Buffer(m_oRenderer.Device, Utilities.SizeOf<Vector4>() * 6, ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
				}
			}
		}

		#endregion

		#region protected functions

		/// <summary>
		/// Releases the device state resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Deallocates the device state resources.
		/// </summary>
		/// <param name="disposing">Indicates that the override 
		/// is being called by the user rather than by the destructor.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Makes repeated Dispose calls harmless. Each field is also set to null after release.
			if (_disposed)
			{
				return;
			}

			if (m_oClipPlaneBuffer != null)
				m_oClipPlaneBuffer.Dispose();
			m_oClipPlaneBuffer = null;

			if (m_oDepthStencilState != null)
				m_oDepthStencilState.Dispose();
			m_oDepthStencilState = null;

			if (m_oRasterizerState != null)
				m_oRasterizerState.Dispose();
			m_oRasterizerState = null;

			if (m_oBlendState != null)
				m_oBlendState.Dispose();
			m_oBlendState = null;

			_disposed = true;
		}

		/// <summary>
		/// Enables or disables depth testing
		/// </summary>
		/// <param name="pEnable">new value</param>
		internal void EnableDepthTesting(bool pEnable)
		{
			// State objects cannot be changed once created. Each change edits the stored
			// description, then replaces the old state object with a new one. Initialize must have
			// run first, so that a state object exists to dispose.
			if (m_oRenderer != null && !m_oRenderer.Disposed && m_oDepthStencilStateDescription.IsDepthEnabled != pEnable)
			{
				m_oDepthStencilStateDescription.IsDepthEnabled = pEnable;
				m_oDepthStencilState.Dispose();
				m_oDepthStencilState = new DepthStencilState(m_oRenderer.Device, m_oDepthStencilStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.OutputMerger.SetDepthStencilState(m_oDepthStencilState);
				}
			}
		}

		/// <summary>
		/// Enables or disables depth writing
		/// </summary>
		/// <param name="pEnable">new value</param>
		internal void EnableDepthWrite(bool pEnable)
		{
			// All writes depth values; Zero keeps the depth test but leaves the depth buffer
			// unchanged.
			DepthWriteMask iDepthWriteMask = pEnable ? DepthWriteMask.All : DepthWriteMask.Zero;
			if (m_oRenderer != null && !m_oRenderer.Disposed && m_oDepthStencilStateDescription.DepthWriteMask != iDepthWriteMask)
			{
				m_oDepthStencilStateDescription.DepthWriteMask = iDepthWriteMask;
				m_oDepthStencilState.Dispose();
				m_oDepthStencilState = new DepthStencilState(m_oRenderer.Device, m_oDepthStencilStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.OutputMerger.SetDepthStencilState(m_oDepthStencilState);
				}
			}
		}

		/// <summary>
		/// Disables alpha to coverage if not supported
		/// </summary>
		internal void DisableAlphaToCoverage()
		{
			//aa not supported for fl9.1
			if (m_oRenderer != null && !m_oRenderer.Disposed && m_oBlendStateDescription.AlphaToCoverageEnable == true)
			{
				m_oBlendStateDescription.AlphaToCoverageEnable = false; //aa not supported for fl9.1
				m_oBlendState.Dispose();
				m_oBlendState = new BlendState(m_oRenderer.Device, m_oBlendStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.OutputMerger.SetBlendState(m_oBlendState);
				}
			}
		}

		/// <summary>
		/// Resets the alpha to coverage if needed
		/// </summary>
		internal void ResetAlphaToCoverage()
		{
			// Equality with IsFeatureLevel9 means the current flag disagrees with the rule set in
			// Initialize. Only then is the blend state rebuilt.
			if (m_oRenderer != null && !m_oRenderer.Disposed && m_oBlendStateDescription.AlphaToCoverageEnable == m_oRenderer.IsFeatureLevel9)
			{
				m_oBlendStateDescription.AlphaToCoverageEnable = !m_oRenderer.IsFeatureLevel9;
				m_oBlendState.Dispose();
				m_oBlendState = new BlendState(m_oRenderer.Device, m_oBlendStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.OutputMerger.SetBlendState(m_oBlendState);
				}
			}
		}

		/// <summary>
		/// Enables or disables blending
		/// </summary>
		/// <param name="pEnable">new value</param>
		internal void EnableBlending(bool pEnable)
		{
			if (m_oRenderer != null && !m_oRenderer.Disposed && m_oBlendStateDescription.RenderTarget[0].IsBlendEnabled != pEnable)
			{
				m_oBlendStateDescription.RenderTarget[0].IsBlendEnabled = pEnable;
				m_oBlendState.Dispose();
				m_oBlendState = new BlendState(m_oRenderer.Device, m_oBlendStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.OutputMerger.SetBlendState(m_oBlendState);
				}
			}
		}
		/// <summary>
		/// Sets the fill mode, either wireframe or solid
		/// </summary>
		/// <param name="pMode">new fill mode</param>
		internal void SetFillMode(FillMode pMode)
		{
			if (m_oRenderer != null && !m_oRenderer.Disposed && m_oRasterizerStateDescription.FillMode != pMode)
			{
				m_oRasterizerStateDescription.FillMode = pMode;
				m_oRasterizerState.Dispose();
				m_oRasterizerState = new RasterizerState(m_oRenderer.Device, m_oRasterizerStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.Rasterizer.State = m_oRasterizerState;
				}
				this.CurrentFillMode = pMode;
			}
		}

		/// <summary>
		/// Sets the cull mode, either none, or front or back
		/// </summary>
		/// <param name="pMode">new cull mode</param>
		internal void SetCullMode(CullMode pMode)
		{
			if (m_oRenderer != null && !m_oRenderer.Disposed && m_oRasterizerStateDescription.CullMode != pMode)
			{
				m_oRasterizerStateDescription.CullMode = pMode;
				m_oRasterizerState.Dispose();
				m_oRasterizerState = new RasterizerState(m_oRenderer.Device, m_oRasterizerStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.Rasterizer.State = m_oRasterizerState;
				}
			}
		}

		/// <summary>
		/// Initializes the device state settings for in-scene overlaying.
		/// </summary>
		public void InitializeInSceneOverlay(RenderState3D pRenderState)
		{
			// Requires a rasterizer state from Initialize; before that nothing changes.
			if (m_oRenderer != null && !m_oRenderer.Disposed && m_oRasterizerState != null)
			{
				m_oRasterizerStateDescription.CullMode = CullMode.None;
				m_oRasterizerStateDescription.FillMode = FillMode.Solid;
				m_oRasterizerState.Dispose();
				m_oRasterizerState = new RasterizerState(m_oRenderer.Device, m_oRasterizerStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.Rasterizer.State = m_oRasterizerState;
				}
				// CurrentFillMode must follow the rasterizer description, because callers read the
				// fill mode from it.
				this.CurrentFillMode = FillMode.Solid;
			}
		}

		/// <summary>
		/// Sets the given clip plane
		/// </summary>
		/// <param name="pIndex">index if the clip plane</param>
		/// <param name="pPlane">new clip plane</param>
		/// <param name="pViewProj">viewprojection matrix for fl9.1</param>
		internal void SetClipPlane(int pIndex, SharpDX.Plane pPlane, Matrix pViewProj)
		{
			// pIndex must be 0 to 5. The new plane reaches the GPU now only if it is enabled;
			// otherwise it waits for the next upload.
			m_oClipPlanes[pIndex] = pPlane;
			if (m_oClipPlanesEnabled[pIndex])
				UpdateClipPlanes(pViewProj);
		}

		/// <summary>
		/// Sets the enabled state of clip planes using the given mask
		/// </summary>
		/// <param name="mask">mask, 1 enabled 0 disabled for each clip plane starting with the first</param>
		/// <param name="pViewProj">viewprojection matrix for fl9.1</param>
		internal void EnableClipPlane(int mask, Matrix pViewProj)
		{
			// Bit i of the mask enables plane i. For example, mask 5 (binary 101) enables planes 0
			// and 2; bits above bit 5 are ignored.
			var testBit = 1;
			for (int i = 0; i < 6; i++)
			{
				m_oClipPlanesEnabled[i] = (mask & testBit) > 0;
				testBit <<= 1;
			}
			// Always uploads, so planes stored while disabled take effect here.
			UpdateClipPlanes(pViewProj);
		}

		/// <summary>
		/// Updates the clip plane buffer, disabled clip planes will be set to 0
		/// </summary>
		/// <param name="pViewProj">viewprojection matrix for fl9.1</param>
		internal void UpdateClipPlanes(Matrix pViewProj)
		{
			if (m_oRenderer != null && !m_oRenderer.Disposed && m_oClipPlaneBuffer != null)
			{
				SharpDX.Plane[] arrClipPlanes;
				if (this.m_oRenderer.IsFeatureLevel9) //needs to be transformed to clipspace if fl9.1
				{
					// On feature level 9 the planes are moved into clip space with the
					// view-projection matrix before upload; otherwise they go up as given. In both
					// cases a disabled slot is written as an all-zero plane, so the buffer always
					// holds exactly six entries.
					arrClipPlanes = m_oClipPlanes.Select((x, i) => m_oClipPlanesEnabled[i] ? SharpDX.Plane.Transform(x, pViewProj) : new SharpDX.Plane(0, 0, 0, 0)).ToArray();
				}
				else
				{
					arrClipPlanes = m_oClipPlanes.Select((x, i) => m_oClipPlanesEnabled[i] ? x : new SharpDX.Plane(0, 0, 0, 0)).ToArray();
				}
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.UpdateSubresource<SharpDX.Plane>(arrClipPlanes, m_oClipPlaneBuffer);
				}
			}
		}

		/// <summary>
		/// Updates the fill mode of the given part
		/// </summary>
		/// <param name="pPart">part to change</param>
		/// <param name="pRenderState">state of the render mode</param>
		internal void UpdateRenderModePass1(SceneNode pPart, RenderState3D pRenderState)
		{
			// Clears earlier overrides before the mode applies its own, so settings from a
			// previous mode do not carry over.
			if(pPart != null)
				pPart.Reset(false, true);
			
			switch (pRenderState.RenderMode)
			{
				case RenderMode3D.RenderModeEnum.Solid:
				case RenderMode3D.RenderModeEnum.SolidWireframe:
					this.SetFillSolid(pPart);
					break;
				case RenderMode3D.RenderModeEnum.Transparent:
					this.SetFillTransparent(pPart);
					break;
				case RenderMode3D.RenderModeEnum.Wireframe:
				case RenderMode3D.RenderModeEnum.TransparentWireframe:
					this.SetFillWireframe(pPart);
					if (pPart != null)
					{
						pPart.SetColorOverride(pRenderState.LineColor);
						pPart.IgnoreDiffuse = true;
					}
					break;
				case RenderMode3D.RenderModeEnum.ShadedWireframe:
					this.SetFillWireframe(pPart);
					break;
				case RenderMode3D.RenderModeEnum.HiddenWireframe:
					if (pPart != null)
					{
						pPart.SetColorOverride(pRenderState.BackgroundColor);
						pPart.IgnoreDiffuse = true;
					}
					this.SetFillSolid(pPart);
					break;
				// Vertex modes leave the rasterizer and transparency as the previous call left
				// them.
				case RenderMode3D.RenderModeEnum.Vertices:
					if (pPart != null)
						pPart.SetColorOverride(pRenderState.LineColor);
					break;
				case RenderMode3D.RenderModeEnum.ShadedVertices:
					break;
				case RenderMode3D.RenderModeEnum.Illustration:
					this.SetFillSolid(pPart);
					if (pPart != null)
					{
						pPart.SetColorOverride(pRenderState.BackgroundColor);
						pPart.IgnoreDiffuse = true;
						pPart.DrawBoundingBox = false;
					}
					break;
				case RenderMode3D.RenderModeEnum.ShadedIllustration:
					this.SetFillSolid(pPart);
					if (pPart != null)
					{
						pPart.DrawBoundingBox = false;
					}
					break;
				case RenderMode3D.RenderModeEnum.SolidOutline:
					this.SetFillSolid(pPart);
					if (pPart != null)
					{
						pPart.DrawBoundingBox = false;
					}
					break;
				case RenderMode3D.RenderModeEnum.BoundingBox:
					if(pPart != null)
						pPart.DrawBoundingBoxOnly = true;
					this.SetFillSolid(pPart);
					break;
				case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
					if (pPart != null)
						pPart.DrawBoundingMeshOnly = true;
					this.SetFillSolid(pPart);
					break;
				// The fill mode is left unchanged here. Pass 2 sets it to solid for the bounding
				// mesh.
				case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
					if (pPart != null)
						pPart.DrawBoundingBoxOnly = true;
					break;
				default:
					// Modes not listed fall back to solid fill.
					this.SetFillSolid(pPart);
					break;
			}
		}

		/// <summary>
		/// Updates the fill mode of the given part
		/// </summary>
		/// <param name="pPart">part to change</param>
		/// <param name="pRenderState">state of the render mode</param>
		/// <returns>true, if the color of the node is handled in pass2</returns>
		internal bool UpdateRenderModePass2(SceneNode pPart, RenderState3D pRenderState)
		{
			// Returns true only for modes that need a second draw of the part. In those cases the
			// fill mode, colour and transparency set here replace the pass 1 settings.
			switch (pRenderState.RenderMode)
			{
				// Pass 1 filled these solid, using the background colour for HiddenWireframe. This
				// pass adds the edges in the line colour on top.
				case RenderMode3D.RenderModeEnum.SolidWireframe:
				case RenderMode3D.RenderModeEnum.HiddenWireframe:
					this.SetFillWireframe(pPart);
					if (pPart != null)
					{
						pPart.SetColorOverride(pRenderState.LineColor);
						pPart.IgnoreDiffuse = true;
					}
					return true;
				case RenderMode3D.RenderModeEnum.TransparentWireframe:
					// Pass 1 drew this mode as coloured lines. The overrides are cleared first so
					// that the transparent fill does not keep the line colour.
					if (pPart != null)
						pPart.Reset(false, true);
					this.SetFillTransparent(pPart);
					return true;
				case RenderMode3D.RenderModeEnum.Solid:
				case RenderMode3D.RenderModeEnum.Transparent:
				case RenderMode3D.RenderModeEnum.Wireframe:
				case RenderMode3D.RenderModeEnum.ShadedWireframe:
				case RenderMode3D.RenderModeEnum.Vertices:
				case RenderMode3D.RenderModeEnum.ShadedVertices:
				case RenderMode3D.RenderModeEnum.Illustration:
				case RenderMode3D.RenderModeEnum.SolidOutline:
				case RenderMode3D.RenderModeEnum.ShadedIllustration:
					return false;
				case RenderMode3D.RenderModeEnum.BoundingBox:
				case RenderMode3D.RenderModeEnum.TransparentBoundingBox:
					return false;
				case RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline:
					// Pass 1 drew only the bounding box outline. This pass adds the bounding mesh
					// as a solid fill.
					if (pPart != null)
						pPart.DrawBoundingMeshOnly = true;
					this.SetFillSolid(pPart);
					return true;
					
				default:
					return false;
			}
		}
		#endregion

		#region private functions

		/// <summary>
		/// Updates the member values and the used structures to set the fill mode to solid
		/// </summary>
		private void SetFillSolid(SceneNode pPart)
		{
			if (m_oRenderer != null && !m_oRenderer.Disposed)
			{
				m_oRasterizerStateDescription.CullMode = CullMode.None;
				m_oRasterizerStateDescription.FillMode = FillMode.Solid;
				m_oRasterizerState.Dispose();
				m_oRasterizerState = new RasterizerState(m_oRenderer.Device, m_oRasterizerStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.Rasterizer.State = m_oRasterizerState;
				}
				this.CurrentFillMode = FillMode.Solid;
				this.ResetTransparency(pPart);
			}
		}

		/// <summary>
		/// Updates the member values and the used structures to set the fill mode to transparent
		/// </summary>
		private void SetFillTransparent(SceneNode pPart)
		{
			if (m_oRenderer != null && !m_oRenderer.Disposed)
			{
				// Transparent parts are drawn with front faces culled and at 0.5 transparency.
				// Solid and wireframe fills use no culling and reset the transparency.
				m_oRasterizerStateDescription.CullMode = CullMode.Front;
				m_oRasterizerStateDescription.FillMode = FillMode.Solid;	//it does not really make sense to make a transparent mesh wireframe
				m_oRasterizerState.Dispose();
				m_oRasterizerState = new RasterizerState(m_oRenderer.Device, m_oRasterizerStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.Rasterizer.State = m_oRasterizerState;
				}
				this.CurrentFillMode = FillMode.Solid;
				this.SetTransparency(pPart);
			}
		}

		/// <summary>
		/// Updates the member values and the used structures to set the fill mode to wireframe
		/// </summary>
		private void SetFillWireframe(SceneNode pPart)
		{
			if (m_oRenderer != null && !m_oRenderer.Disposed)
			{
				m_oRasterizerStateDescription.CullMode = CullMode.None;
				m_oRasterizerStateDescription.FillMode = FillMode.Wireframe;
				m_oRasterizerState.Dispose();
				m_oRasterizerState = new RasterizerState(m_oRenderer.Device, m_oRasterizerStateDescription);
				lock (m_oRenderer.SyncRoot)
				{
					m_oRenderer.Context.Rasterizer.State = m_oRasterizerState;
				}
				this.CurrentFillMode = FillMode.Wireframe;
				this.ResetTransparency(pPart);
			}
		}

		/// <summary>
		/// Updates the transparency of the given node
		/// </summary>
		private void SetTransparency(SceneNode pPart)
		{
			// Parts drawn in transparent mode always get 0.5.
			if (pPart != null)
				pPart.SetTransparency(0.5f);
		}

		/// <summary>
		/// Resets the transparency of the given node
		/// </summary>
		private void ResetTransparency(SceneNode pPart)
		{
			if (pPart != null)
				pPart.ResetTransparency();
		}
		#endregion
	}
}
