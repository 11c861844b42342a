/*
 * Base class for a 3D renderer bound to a BB3DControl and a CommandCenter3D. It keeps a
 * load-status state machine whose writes are guarded by m_oSyncRoot. It leaves device setup, frame
 * handling, lighting, clipping and part drawing to derived classes. Work that must run on the
 * control's thread, a view refresh on reaching Ready or a repaint, is queued there with
 * BeginInvoke.
 */
using System.Drawing;

using Mirilix.NORTEVEX;
using DradeZa.PDFGraphics3D;

using Lighting3DEnum = DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum;

namespace Mirilix.Framework.View.BB3D.Renderers
{
	public abstract class A3DRenderer
	{
		/// <summary>
		/// Start is the initial value. The LoadStatus setter gives LoadingCanceled, Loading and
		/// Ready special handling and stores every other value directly.
		/// </summary>
		public enum Load3DStatus
		{
			Start,
			Loading,
			LoadingCanceled,
			Canceled,
			Ready,
			ErrorLoading,
			Disposed
		}

		internal object SyncRoot
		{
			get
			{
				return this.m_oSyncRoot;
			}
		}
		public Load3DStatus LoadStatus
		{
			get
			{
				return this.m_eLoadStatus_private;
			}
			set
			{
				// The lock serializes status writes, so each check-then-set cannot interleave with
				// another writer.
				lock (this.m_oSyncRoot)
				{
					switch (value)
					{
					case Load3DStatus.LoadingCanceled:
						// Cancellation only replaces Start or Loading, so a renderer that is
						// already Ready or in error keeps that status. LoadCanceled is raised
						// regardless.
						if (this.m_eLoadStatus_private == Load3DStatus.Start || this.m_eLoadStatus_private == Load3DStatus.Loading)
						{
							this.m_eLoadStatus_private = Load3DStatus.LoadingCanceled;
						}
						this.LoadCanceled = true;
						break;
					case Load3DStatus.Loading:
						// A late Loading update must not undo a cancel: from LoadingCanceled,
						// setting Loading leaves the status at LoadingCanceled.
						if (this.m_eLoadStatus_private != Load3DStatus.LoadingCanceled)
						{
							this.m_eLoadStatus_private = Load3DStatus.Loading;
						}
						break;
					case Load3DStatus.Ready:
						// Only the first transition to Ready posts a view refresh; setting Ready
						// again changes nothing.
						if (this.m_eLoadStatus_private != Load3DStatus.Ready)
						{
							this.m_eLoadStatus_private = Load3DStatus.Ready;
							// With no Redline.Core, the status still becomes Ready but no refresh
							// is posted.
							if (Redline.Core != null)
							{
								// BeginInvoke queues DoViewRefresh on the control's thread with
								// the current annotation document and returns without waiting,
								// while the lock is still held.
								this.m_oParentControl.BeginInvoke(new HandlerDocument(Redline.Core.DoViewRefresh), new object[]
								{
									this.m_oCommandCenter.Annotation3D.Document
								});
							}
						}
						break;
					default:
						// Start, Canceled, ErrorLoading and Disposed overwrite any prior status,
						// including LoadingCanceled.
						this.m_eLoadStatus_private = value;
						break;
					}
				}
			}
		}
		/// <summary>
		/// Set to true on every LoadingCanceled write, even when the status itself does not change.
		/// </summary>
		public bool LoadCanceled;
		protected BB3DControl m_oParentControl;
		public BB3DControl ParentControl
		{
			get
			{
				return this.m_oParentControl;
			}
		}

		protected CommandCenter3D m_oCommandCenter;
		public CommandCenter3D CommandCenter3D
		{
			get
			{
				return this.m_oCommandCenter;
			}
		}
		public int Width
		{
			get
			{
				return this.ParentControl.Width;
			}
		}

		public int Height
		{
			get
			{
				return this.ParentControl.Height;
			}
		}

		internal void InvalidateParentControl()
		{
			// The repaint is skipped after dispose or cancel and when the control is gone, since
			// BeginInvoke on a disposed control throws.
			if (this.LoadStatus == Load3DStatus.Disposed || this.LoadStatus == Load3DStatus.Canceled || this.m_oParentControl.IsDisposed)
			{
				return;
			}
			this.m_oParentControl.BeginInvoke(new Handler(this.m_oParentControl.Invalidate));
		}

		public abstract int X { get; }
		public abstract int Y { get; }
		public abstract float MinZ { get; }
		public abstract float MaxZ { get; }

		public abstract A3DFactory Factory { get; }

		public abstract A3DLighting Lighting { get; }

		public abstract bool InitDirect3D(bool pToBitmap, out bool pRemeshRequired);

		public abstract void OnResize(bool pForce);

		public abstract bool Disposed { get; }

		public abstract void Dispose();

		public abstract System.Drawing.Bitmap ToImage(int pWidth, int pHeight, bool pFlipImage = false);

		public abstract void CheckPreview();

		public abstract void UpdateState(RenderState3D pRenderState);

		public abstract void UpdateLighting(Lighting3DEnum pMode);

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

		public abstract void UpdateRenderModePass1(APart3D pPart, RenderState3D pRenderState);

		public abstract bool UpdateRenderModePass2(APart3D pPart, RenderState3D pRenderState);

		public abstract void DrawSelectionMesh(APart3D pSelectMesh, RenderState3D pRenderState);

		public abstract void DrawMarkupIndicators(APart3D pPartMarkupIndicator, string pLastOverMarkup2D, float pAspectRatio, RenderState3D pRenderState);

		public abstract void DrawUCS(APart3D pPartUCS, RenderState3D pRenderState, float pAspectRatio);

		public abstract void DrawAsOverlay(APart3D pPart, RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f);

		public abstract void DrawAsOverlay(Part3DGroup pPart, RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f);
		
		public	abstract void DrawMessage(APart3D pPartMessage, RenderState3D pRenderState, float pFontSize);
		/// <summary>
		/// Lock object for status writes, exposed internally as SyncRoot.
		/// </summary>
		protected object m_oSyncRoot = new object();
		protected A3DRenderer.Load3DStatus m_eLoadStatus_private = A3DRenderer.Load3DStatus.Start;
	}
}
