/*
 * Declares the base of a concrete 3D renderer, and leaves most of it abstract: viewport size and
 * depth range, factory and lighting objects, frame and pass hooks, offscreen buffers and image
 * output. The shared code it does hold is a load-status state machine guarded by SyncRoot. It also
 * holds an Invalidated event that is suppressed once the status is Disposed or Canceled, and a
 * helper that caps a render size at 3000 pixels on its longer side. Derived classes supply
 * Dispose(bool), which both Dispose() and the finalizer call.
 */
using System;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D.Scene;

namespace DradeZa.PDFGraphics3D.Rendering
{
	#region BBRenderer
	public abstract class A3DRenderer : IDisposable
	{
		// Lifetime Fields //
		public bool LoadCanceled = false;

		// Protected Fields //
		protected object m_oSyncRoot = new object();
		/// <summary>
		/// Backing field for LoadStatus. Writes go through the setter's lock, but the getter reads
		/// it without locking.
		/// </summary>
		protected A3DRenderer.Load3DStatus m_eLoadStatus_private;

		// Properties //
		public abstract int X { get; }
		public abstract int Y { get; }
		public abstract int Width { get; }
		public abstract int Height { get; }
		public abstract float MinZ { get; }
		public abstract float MaxZ { get; }
		public bool Disposed { get; protected set; }
		/// <summary>
		/// Raised by Invalidate, which only code in the same assembly can call.
		/// </summary>
		public event Action Invalidated;
		public object SyncRoot { get { return m_oSyncRoot; } }
		/// <summary>
		/// The setter applies these rules under m_oSyncRoot. LoadingCanceled replaces only Start or
		/// Loading, but it sets LoadCanceled every time. Loading is ignored once the status is
		/// LoadingCanceled. Every other value, Ready included, is stored as given.
		/// </summary>
		public Load3DStatus LoadStatus
		{
			get
			{
				return m_eLoadStatus_private;
			}
			set
			{
				lock (m_oSyncRoot)
				{
					switch (value)
					{
						case Load3DStatus.LoadingCanceled:
							if (m_eLoadStatus_private == Load3DStatus.Loading || m_eLoadStatus_private == Load3DStatus.Start)
							{
								m_eLoadStatus_private = Load3DStatus.LoadingCanceled;
							}
							// This runs even when the status is no longer Start or Loading, so the
							// flag records every cancel request.
							LoadCanceled = true;
							break;

						case Load3DStatus.Loading:
							if (m_eLoadStatus_private != Load3DStatus.LoadingCanceled)
							{
								m_eLoadStatus_private = Load3DStatus.Loading;
							}
							break;
						case Load3DStatus.Ready:
							if (m_eLoadStatus_private != Load3DStatus.Ready)
							{
								m_eLoadStatus_private = Load3DStatus.Ready;
							}
							break;
						default:
							m_eLoadStatus_private = value;
							break;

					}
				}
			}
		}

		/// <summary>
		/// Limit in pixels that AdjustWidthHeight applies to the longer side.
		/// </summary>
		private static readonly int RESOLUTION_LIMIT = 3000;

		/// <summary>
		/// Example: 6000 by 1500 gives an aspect of 0.25, so the result is 3000 by 750. 2000 by
		/// 4000 takes the second branch and gives 1500 by 3000. Sizes within the limit are only
		/// truncated to int, with zero raised to 1.
		/// </summary>
		public static void AdjustWidthHeight(float pWidth, float pHeight, out int newWidth, out int newHeight)
		{
			newWidth = (int)pWidth;
			newHeight = (int)pHeight;

			if (newWidth == 0)
				newWidth = 1;

			if (newHeight == 0)
				newHeight = 1;

			// Ties take this branch, so 4000 by 4000 becomes 3000 by 3000.
			if (pWidth > RESOLUTION_LIMIT && pWidth >= pHeight)
			{
				float aspect = pHeight == 0.0f ? 1.0f : pHeight / pWidth;
				newWidth = RESOLUTION_LIMIT;
				newHeight = (int)(RESOLUTION_LIMIT * aspect);
			}
			else if (pHeight > RESOLUTION_LIMIT && pHeight > pWidth)
			{
				float aspect = pHeight == 0.0f ? 1.0f : pWidth / pHeight;
				newHeight = RESOLUTION_LIMIT;
				newWidth = (int)(RESOLUTION_LIMIT * aspect);
			}
		}

		public string HoveredOverMarkupView { get; set; }

		public enum Load3DStatus
		{
			Start,
			Loading,
			LoadingCanceled,
			Canceled,
			Ready,
			ErrorLoading,
			Disposed,
			Parsing3DRIs, // appended (wave 3): named by Scene3D, which only compares it (the 3D representation items are being read)
			Empty, // appended (wave 3): named by ASharpDXRenderer, which only compares it (a scene with nothing to load)
		}
		public IBBFont Font { get; }

		public int Rotation { get; set; }
		public Scene3D Scene { get { return m_oScene; } }
		protected Scene3D m_oScene;

		// Late-initialization Properties //
		public abstract A3DFactory Factory { get; }
		public abstract A3DLighting Lighting { get; }

		// Public Functions //
		public A3DRenderer(Scene3D pScene, IBBFont font)
		{
			m_oScene = pScene;
			Font = font;	//used for text, may be null
		}

		public abstract bool IsInitialized { get; }
		public abstract bool InitDirect3D(int pWidth, int pHeight, bool pToBitmap, out bool pRemeshRequired);
		public abstract void Resize(int pWidth, int pHeight);
		public abstract void UpdateState(RenderState3D pRenderState);
		public abstract void UpdateLighting(Lighting3D.Lighting3DEnum pMode);
		public abstract void ClearDepthBuffer(RenderState3D pRenderState);
		public abstract void EnableDepthBuffer(bool pEnable);
		public abstract void SetModelVisibility(ModelVisible pVisibility);
		public abstract void EnableClipPlane(int pMask);
		public abstract void DisableClipPlane();
		public abstract void SetClipPlane(int pIndex, BBPlane pPlane);
		public abstract void BeginFrame(RenderState3D pRenderState);
		public abstract void FinalizeModel(RenderState3D pRenderState);
		public abstract void InitializeInSceneOverlay(RenderState3D pRenderState);
		public abstract void EndFrame(RenderState3D pRenderState, bool pToImage);
		public abstract PDFBitmap ToImage(bool pFlipImage = false);

		public abstract void UpdateRenderModePass1(SceneNode pPart, RenderState3D pRenderState);
		public abstract bool UpdateRenderModePass2(SceneNode pPart, RenderState3D pRenderState);
		public abstract void DrawSelectionMesh(SceneNode pSelectMesh, RenderState3D pRenderState);
		public abstract void DrawMarkupIndicators(SceneNode pPartMarkupIndicator, float pAspectRatio, RenderState3D pRenderState);
		public abstract void DrawUCS(SceneNode pPartUCS, RenderState3D pRenderState, float pAspectRatio);
		public abstract void DrawAsOverlay(SceneNode pPart, RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f);
		public abstract void DrawMessage(SceneNode pPartMessage, RenderState3D pRenderState, float pFontSize);

		public abstract void PrepareOffscreenBuffer(int pWidth, int pHeight);
		public abstract void CleanUpOffscreenBuffer();

		// Lifetime Management //
		~A3DRenderer()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// Implemented in Derived Classes //
		protected abstract void Dispose(bool disposing);

		// Event Handling //
		internal void Invalidate()
		{
			lock (m_oSyncRoot)
			{
				// The status check runs under the lock, but the event is raised after the lock is
				// released, so handlers run without holding SyncRoot.
				if ((LoadStatus == A3DRenderer.Load3DStatus.Disposed) || (LoadStatus == A3DRenderer.Load3DStatus.Canceled))
				{
					return;
				}
			}

			OnInvalidated();

		}

		// Dispatch of events to all subscribers //
		private void OnInvalidated()
		{
			// Copying the delegate first means an unsubscribe on another thread, between the null
			// check and the call, cannot leave it null.
			Action invalidated = Invalidated;
			if (invalidated != null)
			{
				invalidated();
			}
		}
	}
	#endregion
}
