/*
 * A WinForms control that shows the live Direct3D scene of a 3D annotation on the document canvas
 * and turns mouse, keyboard, wheel, pointer and touch-gesture input into scene commands.
 * Initialize binds it to a scene and document context and creates a swap-chain renderer for it.
 * InitializeRenderer then sets up Direct3D and the scene before any rendering. OnPaint renders
 * under renderLock, the same lock that GetImage holds for offscreen snapshots and
 * BackgroundDispose holds while disposing. When the live control is hidden (markups shown,
 * annotations selectable, or off the parent), the canvas draws a cached bitmap through
 * Draw2DPreview instead. One static hover bar is shared by all instances and attached to whichever
 * control the mouse rests on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using Mirilix.Core.Graphics;
using Mirilix.Utilities.Interop;

using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D.Rendering;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Framework.View
{
	public class BB3DControl : Control, IBB3DControl
	{
		/// <summary>
		/// Windows touch-gesture messages handled in WndProc; the GID values are compared against
		/// GESTUREINFO.dwID to pick zoom, pan or rotate.
		/// </summary>
		private const int WM_GESTURE = 0x0119;
		private const int WM_GESTURENOTIFY = 0x011A;
		private const int GID_ZOOM = 3;
		private const int GID_PAN = 4;
		private const int GID_ROTATE = 5;

		/// <summary>
		/// Shared by every instance: ShowHoverToolbar creates it on first use and moves it to the
		/// hovered control, and Dispose and OnVisibleChanged detach it.
		/// </summary>
		public static BB3DHoverBar BB3DHoverBar;
		/// <summary>
		/// Each constructor takes the next value, giving the instance a distinct controlID for its
		/// Name and Text.
		/// </summary>
		private static int iControlID = 0;
		/// <summary>
		/// Largest side, in pixels, that GetImage renders; a larger request is scaled down keeping
		/// its aspect ratio.
		/// </summary>
		private static readonly int iSNAPSHOT_TEXTURE_SIZE = 3000;
		/// <summary>
		/// Images for the three close-button states that Draw2DPreview picks between by
		/// closeButtonState.
		/// </summary>
		private static PDFBitmap closeButtonImage = Mirilix.Properties.Resources.exit_3d_mode.ToPDFBitmap();
		private static PDFBitmap closeButtonHoverImage = Mirilix.Properties.Resources.exit_3d_mode_hover.ToPDFBitmap();
		private static PDFBitmap closeButtonDownImage = Mirilix.Properties.Resources.exit_3d_mode_down.ToPDFBitmap();
		/// <summary>
		/// Baseline argument of a zoom gesture. -1 means the next non-start update captures a new
		/// baseline.
		/// </summary>
		private int iMouseStart;
		/// <summary>
		/// Angle of the previous rotate-gesture update, so each update applies only the change
		/// since the last one.
		/// </summary>
		private float rotateAngle;
		private RectangleF closeButtonRectangle = new RectangleF();
		private Mirilix.Framework.View.MarkupButtons.ButtonStateEnu closeButtonState = Mirilix.Framework.View.MarkupButtons.ButtonStateEnu.Normal;
		private BB3DControlPreview preview;
		/// <summary>
		/// Set by GetImage when the snapshot had to shrink to fit iSNAPSHOT_TEXTURE_SIZE;
		/// Draw2DPreview then keeps the caller's interpolation instead of nearest neighbour.
		/// </summary>
		private bool previewDownscaled;
		private DocumentContext documentContext;
		private Annotation3D annotation3D;
		private int controlID;
		private A3DRenderer renderer;
		private Scene3D scene;
		private BB3D.CommandCenter3D commandCenter;
		private List<SceneNode> selectedNodes;
		/// <summary>
		/// Interaction key that was active before this control switched to "SelectView3DControl";
		/// OnMouseLeave switches back to it.
		/// </summary>
		private string originalInteractionMode;
		/// <summary>
		/// Whether the last UpdatePosition rectangle overlaps the parent bounds; one term of the
		/// visibility rule used throughout.
		/// </summary>
		private bool intersectsParent;
		/// <summary>
		/// Time the preview with its close button was last drawn; ResetPreview drops the cached
		/// image only when this is more than a minute old.
		/// </summary>
		private DateTime lastPreviewTime;
		private ToolTip toolTip;
		private bool toolTipShown;
		/// <summary>
		/// Keeps OnPaint, GetImage and BackgroundDispose from using the renderer at the same time.
		/// </summary>
		private object renderLock = new object();
		/// <summary>
		/// Position requested before the model was ready; OnAnnotation3DModelLoaded applies it when
		/// the model loads.
		/// </summary>
		private string requested3DPosition;
		private bool requested3DPositionAnimate;
		private bool isActive;
		/// <summary>
		/// Set by Annotation3DSelectabilityChanged; while true the live control stays hidden.
		/// </summary>
		private bool annotationSelectable;
		public DocumentContext DocumentContext { get { return documentContext; } }
		public A3DRenderer Renderer { get { return renderer; } }
		public Scene3D Scene { get { return scene; } }
		public BB3D.CommandCenter3D CommandCenter { get { return commandCenter; } }

		private enum FixDirectionEnum : int
		{
			None = 0,
			PitchOnly = 1,
			RotationOnly = 2,
		}

		private delegate Bitmap GetImageHandler(Annotation3D pAnnoation3D, BBSizeF pSize, bool pFlipImage, bool pAttachEvents);
		
		
		// Methods
		#region Methods

		#region Initialization

		public BB3DControl()
		{
			lastPreviewTime = DateTime.Today;
			// The static counter gives this instance its id and moves on for the next one.
			controlID = iControlID++;
			IsActive = false;
			
			this.Name = "BB3DControl" + controlID.ToString();
			this.Text = "BB3DControl" + controlID.ToString();

			this.Location = new System.Drawing.Point(0, 0);
			this.Size = new System.Drawing.Size(20, 20);
			this.TabIndex = 0;

			// Opaque and AllPaintingInWmPaint keep WinForms from painting a background under the
			// rendered frame, and ResizeRedraw repaints on every size change.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.FixedWidth | ControlStyles.FixedHeight | ControlStyles.SupportsTransparentBackColor, true);
			// With OptimizedDoubleBuffer off, painting is not redirected into a GDI back buffer,
			// leaving the window surface to the renderer.
			this.SetStyle(ControlStyles.ContainerControl | ControlStyles.Selectable | ControlStyles.OptimizedDoubleBuffer, false);
			this.BackColor = Color.White;
			// The preview is created with the control; it becomes null only in Dispose.
			preview = new BB3DControlPreview(this);
			toolTip = new ToolTip();
			toolTip.ReshowDelay = 500;
			toolTip.AutomaticDelay = 500;
			toolTipShown = false;
		}

		/// <summary>
		/// Returns without doing anything when both the scene and the document context are the ones
		/// already held, so repeated calls from GetImage cost nothing. On a change it takes the
		/// command center and annotation from the scene and creates a new renderer bound to this
		/// control. Every handler is removed before it may be added again, so calling this twice
		/// never subscribes twice, and pAttachEvents false leaves the control with no
		/// subscriptions. An exception is reported, not rethrown, and can leave the fields only
		/// partly assigned.
		/// </summary>
		public void Initialize(Scene3D pScene, DocumentContext pDocumentContext, bool pAttachEvents)
		{
			try {
				if (scene != pScene || documentContext != pDocumentContext) {
					documentContext = pDocumentContext;
					scene = pScene;
					// The as cast yields null when the scene's command center is of another type.
					commandCenter = scene.CommandCenter as BB3D.CommandCenter3D;
					annotation3D = scene.Annotation3D;

					renderer = new Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX.SharpDXSwapChainRenderer(scene, this);

					if (annotation3D != null) {
						// Removing a handler that was never added has no effect, so these removals
						// pair with the additions below to leave at most one subscription.
						annotation3D.Document.Documents.OnAnnotation3DModelLoaded -= new DradeZa.HandlerAnnotation3DRenderer(OnAnnotation3DModelLoaded);
						annotation3D.Document.Documents.OnAnnotation3DUpdateView -= new DradeZa.HandlerAnnotation3DBool(OnAnnotation3DViewChanged);
						annotation3D.Document.Documents.OnAnnotation3DMarkupChanged -= new DradeZa.HandlerAnnotation3DAnnotation(OnAnnotation3DMarkupChanged);
						annotation3D.Document.Documents.OnAnnotationDelete -= new DradeZa.HandlerAnnotation(OnAnnotationDelete);

						if (Redline.Core != null) {
							Redline.Core.InputManager.OnAfterInteractionModeSwitch -= new DradeZa.HandlerString(OnAfterInteractionModeSwitch);
							Redline.Core.OnBeforeDocumentContextSwitch -= new HandlerDocumentContext2(OnBeforeDocumentContextSwitch);
						}

						if (pAttachEvents) {
							annotation3D.Document.Documents.OnAnnotation3DModelLoaded += new DradeZa.HandlerAnnotation3DRenderer(OnAnnotation3DModelLoaded);
							annotation3D.Document.Documents.OnAnnotation3DUpdateView += new DradeZa.HandlerAnnotation3DBool(OnAnnotation3DViewChanged);
							annotation3D.Document.Documents.OnAnnotation3DMarkupChanged += new DradeZa.HandlerAnnotation3DAnnotation(OnAnnotation3DMarkupChanged);
							annotation3D.Document.Documents.OnAnnotationDelete += new DradeZa.HandlerAnnotation(OnAnnotationDelete);
							if (Redline.Core != null) {
								Redline.Core.InputManager.OnAfterInteractionModeSwitch += new DradeZa.HandlerString(OnAfterInteractionModeSwitch);
								Redline.Core.OnBeforeDocumentContextSwitch += new HandlerDocumentContext2(OnBeforeDocumentContextSwitch);
							}
						}
					}
				}
			}
			catch (Exception e) {
				PDFUtil.Report.Err(e);
			}
		}

		public void SafeDispose()
		{
			// Returns at once; the thread-pool task runs BackgroundDispose, which moves the work
			// back onto the UI thread.
			System.Threading.Tasks.Task.Factory.StartNew(BackgroundDispose);
		}

		/// <summary>
		/// Stops the scene's view transition, so a view still settling no longer redraws this control.
		/// </summary>
		public void StopSettlingTimer()
		{
			if (scene != null && scene.AnimationEngine != null) {
				scene.AnimationEngine.Stop();
			}
		}

		/// <summary>
		/// Moves this control and its scene state (current view, parts) over to the annotation that
		/// replaced the one it shows.
		/// </summary>
		public void LinkToAnnotation(Annotation3D pAnnotation3D)
		{
			if (scene != null) {
				// The scene is migrated while the field still holds the old annotation; without a
				// scene only the reference changes.
				scene.ApplyAnn3DMigration(pAnnotation3D);
				scene.UpdateCurrentView(false);
			}
			annotation3D = pAnnotation3D;
		}

		/// <summary>
		/// Lets go of the closing document: its events and the selected parts.
		/// </summary>
		public void DisposeReferences()
		{
			// Only the document's events are removed here; the Redline.Core handlers stay until
			// Dispose.
			if (annotation3D != null) {
				annotation3D.Document.Documents.OnAnnotation3DModelLoaded -= new DradeZa.HandlerAnnotation3DRenderer(OnAnnotation3DModelLoaded);
				annotation3D.Document.Documents.OnAnnotation3DUpdateView -= new DradeZa.HandlerAnnotation3DBool(OnAnnotation3DViewChanged);
				annotation3D.Document.Documents.OnAnnotation3DMarkupChanged -= new DradeZa.HandlerAnnotation3DAnnotation(OnAnnotation3DMarkupChanged);
				annotation3D.Document.Documents.OnAnnotationDelete -= new DradeZa.HandlerAnnotation(OnAnnotationDelete);
			}
			// The selection list is dropped entirely; AddSelectedNode creates a new one on demand.
			ClearSelectedNodes();
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribing runs on every call, disposing or not, before the guarded block below.
			if (annotation3D != null) {
				annotation3D.Document.Documents.OnAnnotation3DModelLoaded -= new DradeZa.HandlerAnnotation3DRenderer(OnAnnotation3DModelLoaded);
				annotation3D.Document.Documents.OnAnnotation3DUpdateView -= new DradeZa.HandlerAnnotation3DBool(OnAnnotation3DViewChanged);
				annotation3D.Document.Documents.OnAnnotation3DMarkupChanged -= new DradeZa.HandlerAnnotation3DAnnotation(OnAnnotation3DMarkupChanged);
				annotation3D.Document.Documents.OnAnnotationDelete -= new DradeZa.HandlerAnnotation(OnAnnotationDelete);
			}
			if (Redline.Core != null) {
				Redline.Core.InputManager.OnAfterInteractionModeSwitch -= new DradeZa.HandlerString(OnAfterInteractionModeSwitch);
				Redline.Core.OnBeforeDocumentContextSwitch -= new HandlerDocumentContext2(OnBeforeDocumentContextSwitch);
			}

			// Through the LoadStatus setter this marks an unfinished load Canceled on the
			// renderer; without a renderer the write has no effect.
			if (LoadStatus == A3DRenderer.Load3DStatus.Loading || LoadStatus == A3DRenderer.Load3DStatus.Start) {
				LoadStatus = A3DRenderer.Load3DStatus.Canceled;
			}
			// The Disposed status, or IsDisposed when there is no renderer, guards against a
			// second disposal. It is set first, so a re-entrant call skips this block.
			if (disposing && (LoadStatus != A3DRenderer.Load3DStatus.Disposed || (renderer == null && !IsDisposed))) {
				try {
					// Order from here: preview cleaned up, hover bar detached, window destroyed,
					// tooltip disposed, selection cleared, scene graphics released, and the
					// renderer disposed last. Any exception in this block is swallowed.
					LoadStatus = A3DRenderer.Load3DStatus.Disposed;

					if (preview != null) {
						preview.Cleanup();
					}
					preview = null;
					if (BB3DHoverBar != null) {
						BB3DHoverBar.Detach(this);
					}
					IsActive = false;
					// The window handle is destroyed here, before the scene releases its graphics
					// and the renderer is disposed below.
					base.Dispose(disposing);
					if (toolTip != null) {
						toolTip.Dispose();
					}

					if (selectedNodes != null) {
						selectedNodes.Clear();
					}
					selectedNodes = null;

					if (scene != null) {
						try {
							// A failure while releasing scene graphics is reported, and the
							// renderer is still disposed after it.
							scene.ReleaseGraphics(renderer, true);
						}
						catch (Exception e) {
							PDFUtil.Report.Err(e);
						}
					}
					if (renderer != null && !renderer.Disposed) {
						renderer.Dispose();
					}
					renderer = null;
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// Builds a new font object from the base control's font name and size on each read.
		/// </summary>
		public IBBFont Font { get { return DradeZa.Dependencies.PDFGraphicsFactoryGDI.Instance.CreateFont(base.Font.Name, base.Font.Size); } }

		/// <summary>
		/// True while the mouse is over the control in 3D mode or after a click entered it;
		/// OnBeforeDocumentContextSwitch reads it.
		/// </summary>
		public bool IsActive
		{
			get { return isActive; } 
			set
			{
				isActive = value;
			}
		}

		public A3DRenderer.Load3DStatus LoadStatus
		{
			get
			{
				// With no renderer, which is also the state before Initialize, the status reads
				// Disposed and the setter below does nothing.
				if (renderer == null) {
					return A3DRenderer.Load3DStatus.Disposed;
				}
				else {
					return renderer.LoadStatus;
				}
			}
			set {
				if (renderer != null) {
					renderer.LoadStatus = value;
				}
			}
		}

		public Annotation3D Annotation3D { get { return annotation3D; } }

		internal bool InitializeRenderer(bool pInitializeRst, bool pAttachEvents)
		{
			// Returns true only when InitDirect3D succeeds, reports reset as true, and InitScene
			// then also succeeds. A successful InitDirect3D that reports no reset returns false
			// without calling InitScene. Needs renderer and scene, so it must follow Initialize;
			// callers in this class ignore the result.
			bool reset = false;
			if (renderer.InitDirect3D(this.Width, this.Height, pInitializeRst, out reset) && reset == true) {
				if (scene.InitScene(renderer, pInitializeRst, pAttachEvents) == false) {
					return false;
				}
			}
			else {
				return false;
			}
			return true;
		}
		
		#endregion

		#region Events

		protected override void WndProc(ref Message m)
		{
			// Set when a gesture message is fully processed here; it decides below whether the
			// base handler runs and what result is returned.
			bool handled = false;

			switch (m.Msg) {
				#region touch support
				// This message arrives before a gesture starts; the handler registers pan, zoom
				// and rotate configurations for this window.
				case WM_GESTURENOTIFY:
					User32.GESTURECONFIG[] gc = new User32.GESTURECONFIG[3];
					gc[0] = new User32.GESTURECONFIG();
					var gcSize = Marshal.SizeOf(gc[0]);
					///enable all of the gestures we want 
					gc[0].dwID = 4;///GID_PAN
					gc[0].dwWant = 1;///GC_PAN
					gc[0].dwBlock = 30;
					gc[1] = new User32.GESTURECONFIG();
					gc[1].dwID = 3;///GID_ZOOM
					gc[1].dwWant = 1;///GC_ZOOM=0x00000001
					gc[1].dwBlock = 0;///Dont Block
					gc[2] = new User32.GESTURECONFIG();
					gc[2].dwID = 5;///GID_ROTATE
					gc[2].dwWant = 1;///GC_ROTATE=0x00000001
					gc[2].dwBlock = 0;
					// One unmanaged block holds the three structures end to end; each is copied in
					// at its offset, passed to SetGestureConfig, then freed.
					IntPtr gcpointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.GESTURECONFIG)) * gc.Length);
					// A second pointer walks the block so gcpointer still marks its start for
					// SetGestureConfig and FreeHGlobal.
					IntPtr gcptr = new IntPtr(gcpointer.ToInt64());
					for (int i = 0; i < gc.Length; i++) {
						Marshal.StructureToPtr(gc[i], gcptr, true);
						gcptr = new IntPtr(gcptr.ToInt64() + Marshal.SizeOf(typeof(User32.GESTURECONFIG)));                    
					}
					// The last argument is the size of one GESTURECONFIG, and 3 is the count of
					// structures in the block.
					User32.SetGestureConfig(this.Handle, 0, 3, gcpointer, gcSize);
					Marshal.FreeHGlobal(gcpointer);

					handled = true;
					break;
				case WM_GESTURE:

					var gi = new User32.GESTUREINFO();
					var cbSize = Marshal.SizeOf(gi);
					// cbSize must hold the structure's size before GetGestureInfo fills it.
					gi.cbSize = cbSize;

					if (User32.GetGestureInfo(m.LParam, ref gi)) {
						handled = true;
						switch (gi.dwID) {
							case GID_ZOOM:
								
								// A flag value of 1 starts the gesture, as in the rotate case: the
								// baseline is cleared and the command center's mouse point reset
								// to the origin.
								if (gi.dwFlags == 1) {
									iMouseStart = -1;
									commandCenter.SetMousePoint(0, 0);
								}
								else {
									if (iMouseStart == -1) {
										// The low 32 bits of ullArguments are captured at the
										// first update; each later update zooms by baseline minus
										// current. With a baseline of 200 and a current value of
										// 260, dY is -60.
										iMouseStart = (Int32)(gi.ullArguments & 0xFFFFFFFF);
									}
									int dY = iMouseStart - (Int32)(gi.ullArguments & 0xFFFFFFFF);
									
									commandCenter.InteractionZoom(new Point(0, dY));
								}
								
								break;
							case GID_PAN:
								if (gi.dwFlags == 1) {
									// A starting pan sets the reference point; later updates pan
									// from it through InteractionPan.
									commandCenter.SetMousePoint(gi.ptsLocation.x, gi.ptsLocation.y);
								}
								else {
									commandCenter.InteractionPan(new Point((Int32)(gi.ptsLocation.x), (Int32)(gi.ptsLocation.y)));
								}
								break;
							case GID_ROTATE:
								if (gi.dwFlags == 1) {
									///start.
									rotateAngle = 0;
								}
								else {
									// Previous angle minus current angle is applied as roll only,
									// then stored; going from 0.2 to 0.5 gives a delta of -0.3.
									float percentage = User32.GID_ROTATE_ANGLE_FROM_ARGUMENT(gi.ullArguments);								
									float delta = (rotateAngle - percentage);
									rotateAngle = percentage;
									scene.RenderState.RotationYawPitchRoll(0,0,delta,true);		
					
									InvalidateAll();
								}
								break;
						}

						// The gesture handle is closed only when GetGestureInfo succeeded.
						User32.CloseGestureInfoHandle(m.LParam);
					}

					break;
				#endregion
			}

			// The base handler runs for every message except a handled gesture, whose handle is
			// already closed. The result is set to 1 afterwards so it is not overwritten for
			// handled gesture messages.
			if (!(handled && m.Msg == WM_GESTURE))
				base.WndProc(ref m);
			if (handled)
				m.Result = (IntPtr)1;
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Cancels keyboard accelerators first. Unless the current interaction already entered
			// 3D mode on mouse enter, a click enters it here and remembers the previous key.
			Redline.Core.Container.CancelKeyboardAccelerators();
			var currentInteraction = Redline.Core.InputManager.CurrentInteraction;

			if (!currentInteraction.SwitchTo3DModeOnEnter) {
				IsActive = true;
				originalInteractionMode = Redline.Core.InputManager.CurrentInteraction.Key;
				Redline.Core.InputManager.SetCurrentInteraction("SelectView3DControl");
				if (BB3DHoverBar != null) {
					BB3DHoverBar.HideTimerStop();
				}
			}

			if (toolTip.Active) {
				toolTip.SetToolTip(this, null);
				toolTip.Active = false;
			}

			// Focuses the control, activates its document if another one is active, and makes this
			// scene the document's active 3D scene before the command center sees the press.
			if (documentContext != null) {
				Redline.Core.GetFocusedControl();
				Focus();
				if (Redline.Core.ActiveDocumentContext != documentContext) {
					Redline.Core.DoActivate(documentContext.DocumentView);
				}

				documentContext.ActiveScene3D = scene;
			}

			scene.SetSelectedRenderer(renderer);
			
			commandCenter.OnMouseDown(e);
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Only the command center sees the release; base.OnMouseUp is not called, so the
			// control's MouseUp event is not raised.
			commandCenter.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			commandCenter.OnMouseMove(e);
			base.OnMouseMove(e);
		}

		public void ShowContextMenu(Point pPoint, SceneNode pPart, Mirilix.Core.NORTEVEX.BBVector3 pIntersection)
		{
			// The context menu belongs to the 3D model tree dock tab, which shows it for this
			// control, the hit part and the intersection point.
			Tabs.DockTabModel3DTree modelTreeTab = Redline.Core.DockTabs["3D Model tree"] as Tabs.DockTabModel3DTree;
			modelTreeTab.ShowBB3DControlContextMenu(this, pPoint, pPart, pIntersection);
		}

		public void ShowToolTip(String pText, Int32 pXLocation, Int32 pYLocation)
		{
			toolTip.Active = true;
			toolTip.Show(pText, this, pXLocation, pYLocation);
			// toolTipShown lets HideToolTip do nothing when no tooltip was shown.
			toolTipShown = true;
		}
		
		

		public void HideToolTip()
		{
			if (toolTipShown) {
				toolTip.Hide(this);
				toolTip.SetToolTip(this, null);
				toolTip.Active = false;
				toolTipShown = false;
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs pEventArgs)
		{
			base.OnMouseDoubleClick(pEventArgs);

			// Only the middle button acts: with Ctrl it zooms the canvas to the annotation,
			// otherwise it restores the current view. Every button ends in InvalidateAll.
			switch (pEventArgs.Button) {
				case MouseButtons.Left:

					break;
				case MouseButtons.Right:

					break;
				case MouseButtons.Middle:

					if (Redline.Core.InputManager.CTRLDown) {
						DoubleClickZoomToFit();
					}
					else {
						DoubleClickHome();
					}

					break;
			}
			InvalidateAll();
		}

		private void DoubleClickZoomToFit()
		{

			if (documentContext != null && annotation3D != null) {
				// Zooms the 2D document canvas, not the 3D camera, to the annotation's rectangle
				// converted to screen coordinates.
				documentContext.DocumentCanvas.ZoomToRectangle(documentContext.DocumentCanvas.PDFToScreen(annotation3D.Rect));
			}

			InvalidateAll();
		}

		private void DoubleClickHome()
		{
			// Re-applies the render state's current view, not the annotation's default view that
			// RestoreInitialView uses. Without a render state or part group it only repaints.
			if (scene.RenderState != null && scene.PartGroup != null) {
				scene.SetAsCurrentView(scene.RenderState.CurrentView, true);
			}

			InvalidateAll();
		}

		internal void ForceHideHoverToolbar()
		{
			if (BB3DHoverBar != null) {
				BB3DHoverBar.HideTimerStop();
				BB3DHoverBar.Hide();
			}
		}

		internal void CloseContextMenu()
		{
			// Hides the hover bar and closes this control's own menu and the model tree's menu; a
			// missing tree tab is skipped.
			ForceHideHoverToolbar();
			if (ContextMenuStrip != null) {
				ContextMenuStrip.Close();
			}

			Tabs.DockTabModel3DTree modelTreeTab = Redline.Core.DockTabs["3D Model tree"] as Tabs.DockTabModel3DTree;
			if (modelTreeTab != null) {
				modelTreeTab.CloseBB3DControlContextMenu();
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			Mirilix.Framework.View.Input.AInteraction currentInteraction = Redline.Core.InputManager.CurrentInteraction;

			// Only interactions flagged SwitchTo3DModeOnEnter switch to 3D mode on hover; the
			// others wait for a click in OnMouseDown.
			if (!currentInteraction.SwitchTo3DModeOnEnter) {
				return;
			}
			IsActive = true;


			scene.SetActiveRenderer(renderer);
			
			originalInteractionMode = Redline.Core.InputManager.CurrentInteraction.Key;
			Redline.Core.InputManager.SetCurrentInteraction("SelectView3DControl");
			if (BB3DHoverBar != null) {
				BB3DHoverBar.HideTimerStop();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Switches back only when the 3D interaction is still current, so a mode chosen
			// meanwhile is kept; the hover bar starts its hide timer.
			IsActive = false;
			scene.SetActiveRenderer(null);
			if (Redline.Core.InputManager.CurrentInteraction.Key == "SelectView3DControl") {
				Redline.Core.InputManager.SetCurrentInteraction(originalInteractionMode);
			}
			
			if (BB3DHoverBar != null) {
				BB3DHoverBar.HideTimerStart();
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			// base.OnVisibleChanged is not called, so the VisibleChanged event is not raised.
			// Showing refreshes lighting and repaints the scene. Hiding detaches the hover bar
			// and, once a handle exists, hides the tooltip.
			if (!Visible && BB3DHoverBar != null) {
				BB3DHoverBar.Detach(this);
			}

			if (Visible) {
				scene.UpdateLighting();
				scene.InvalidateAll();
			}
			else {
				if (IsHandleCreated) {
					toolTip.Hide(this);
				}
			}
		}
		
		protected override void OnMouseHover(EventArgs e)
		{
			try {
				ShowHoverToolbar();
				commandCenter.OnMouseHover(this.PointToClient(Cursor.Position));
			}
			finally {
				// WinForms raises MouseHover once per entry; resetting it in finally re-arms it
				// for the next pause, even when the toolbar or command center throws.
				Utilities.GUI.Support.FormsUtil.ResetMouseHover(this.Handle);
			}
		}

		public void ShowHoverToolbar()
		{
			// The preference gates the toolbar; the single shared bar is created once and then
			// moved to this control.
			if (DradeZa.APreferences.Keg.Annotation3DShowToolbar) {
				if (BB3DHoverBar == null) {
					BB3DHoverBar = new BB3DHoverBar();
				}
				BB3DHoverBar.Attach(this);
				if (BB3DHoverBar.Visible == false) {
					BB3DHoverBar.Show(this);
				}
			}
		}
		
		internal void ProcessPointerWheelChanged(MouseEventArgs pEventArgs)
		{
		}

		internal void ProcessMouseWheelChanged(MouseEventArgs a)
		{
			// delta ends with the same sign and size as a.Delta.
			Int32 delta = Math.Abs(a.Delta);
			if (a.Delta < 0) {
				delta *= -1;
			}

			float scaler = 0;
			float stepMod = 1.0f;
			if (Redline.Core.InputManager.CTRLDown) {
				stepMod = 0.1f;
			}
			
			// Perspective multiplies the projection by 1 + delta / 1200: one notch of 120 gives
			// 1.1, or 1.01 with Ctrl, and -120 gives 0.9. Orthographic zooms by -delta / 120, so
			// -1 per forward notch, scaled by stepMod; Shift passes false as the second argument.
			switch (scene.RenderState.Projection.Type) {
				case Projection3D.ProjectionTypeEnum.Perspective:
					
					scaler = delta / 1200f * stepMod;
					scaler++;
					scene.RenderState.ScaleProjection(scaler, null, commandCenter.TransformingParts);
					
					break;
				case Projection3D.ProjectionTypeEnum.Orthographic:
					
					scaler = (-delta / 120f);
					scene.RenderState.ScaledZoom(scaler * stepMod, !Redline.Core.InputManager.SHIFTDown, null, commandCenter.TransformingParts);
					
					break;
			}
			InvalidateAll();
		}

		internal void ProcessPointerMovedInfo(double pPanX, double pPanY, double pDeltaZ, double pRotationPitch, double pRotationRoll, double pRotationYaw)
		{
			const float MOUSE_SENSITIVITY = 3200;
			const int PAN_DIVISOR = 30;
			// pDeltaZ is divided by 2010 and negated. In perspective, 201 becomes -0.1, then 0.01
			// after the -0.1 factor, and the projection is multiplied by 1.01.
			float scaler = (float)(-pDeltaZ / (PAN_DIVISOR * 67f));

			switch (scene.RenderState.Projection.Type) {
				case Projection3D.ProjectionTypeEnum.Perspective:
					scaler *= -0.1f;
					scaler++;
					scene.RenderState.ScaleProjection(scaler, null, commandCenter.TransformingParts);
					break;
				case Projection3D.ProjectionTypeEnum.Orthographic:
					scene.RenderState.ScaledZoom(scaler, true, null, commandCenter.TransformingParts);
					break;
			}

				// Pan input is divided by 30 and then taken as a fraction of the control size,
				// doubled: pPanX 300 on a 500-pixel width gives -10, then -0.04.
				float panX = (float)(-pPanX / PAN_DIVISOR);
				float panY = (float)(pPanY / PAN_DIVISOR);
				scene.RenderState.Pan(((panX / this.Width) * 2f), ((panY / this.Height) * 2f));
				// Rotation inputs are divided by 3200; roll goes in the first slot, then negated
				// pitch, then negated yaw.
				scene.RenderState.RotationYawPitchRollCenterObjects((float)(pRotationRoll / MOUSE_SENSITIVITY), (float)(-pRotationPitch / MOUSE_SENSITIVITY), (float)(-pRotationYaw / MOUSE_SENSITIVITY));

			InvalidateAll();
		}

		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			//We are supporting pan operations so the arrow key state can be saved in SCInputManager bulk input handling.
			if (e.Modifiers == Keys.None || e.Modifiers == Keys.Shift) {
				switch (e.KeyCode) {
					case Keys.Up:
						commandCenter.InteractionPan(0f, -10f);
						return;
					case Keys.Down:
						commandCenter.InteractionPan(0f, 10f);
						return;
					case Keys.Left:
						commandCenter.InteractionPan(-10f, 0f);
						return;
					case Keys.Right:
						commandCenter.InteractionPan(10f, 0f);
						return;
					case Keys.Escape:
						scene.UnSelectParts();
						return;
					case Keys.Home:
						DoubleClickHome();
						return;
					case Keys.Oemplus:
					case Keys.Add:
						DoubleClickZoomToFit();
						return;
					default:
						break;
				}
				base.OnPreviewKeyDown(e);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// Keys already handled in OnPreviewKeyDown are kept from the input manager. All others
			// go to it, and Shift is also reported to the command center.
			if ((e.KeyCode == Keys.Escape
				|| e.KeyCode == Keys.Home
				|| e.KeyCode == Keys.Left
				|| e.KeyCode == Keys.Up
				|| e.KeyCode == Keys.Right
				|| e.KeyCode == Keys.Down
				|| e.KeyCode == Keys.Oemplus
				|| e.KeyCode == Keys.Add) && (e.Modifiers == Keys.None || e.Modifiers == Keys.Shift)) {
				return;
			}
			else {
				Redline.Core.InputManager.KeyDown(e);
				if (e.KeyCode == Keys.ShiftKey) {
					commandCenter.OnShiftDown();
				}
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			// Escape and the characters for the plus key are kept from the input manager, matching
			// the keys handled in OnPreviewKeyDown.
			if ((e.KeyChar == '\x1B'
				|| e.KeyChar == '+'
				|| e.KeyChar == '=')) {
				return;
			}
			else {
				Redline.Core.InputManager.KeyPress(e);
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);

			if ((e.KeyCode == Keys.Escape
				|| e.KeyCode == Keys.Home
				|| e.KeyCode == Keys.Left
				|| e.KeyCode == Keys.Up
				|| e.KeyCode == Keys.Right
				|| e.KeyCode == Keys.Down
				|| e.KeyCode == Keys.Oemplus
				|| e.KeyCode == Keys.Add) && (e.Modifiers == Keys.None || e.Modifiers == Keys.Shift)) {
				return;
			}
			else {
				Redline.Core.InputManager.KeyUp(e);
				if (e.KeyCode == Keys.ShiftKey) {
					commandCenter.OnShiftUp();
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The back buffer is resized first, then the projection is rebuilt and clipping is
			// pushed to the renderer, so both run after the new size is set.
			if (renderer != null) {
				renderer.Resize(this.Width, this.Height);
				if (scene != null) {
					scene.UpdateProjection(null, commandCenter.TransformingParts, true);
					scene.RenderState.CrossSectionManager.PushClippingInfoToRenderer(renderer);
				}
			}
		}

		public void FitModel()
		{
			if (scene != null) {
				scene.FitModel();
			}
		}

		/// <summary>
		/// Looks at the model from the front (along +Y, Z up) and fits it to the control.
		/// </summary>
		public void ViewFront()
		{
			if (scene != null && scene.PartGroup != null) {
				Mirilix.Core.NORTEVEX.BBVector3 center = scene.PartGroup.Center;
				Mirilix.Core.NORTEVEX.BBVector3 eye = center;
				// The eye sits 1000 units from the center toward -Y; FitModel then frames the
				// model from that direction.
				eye.Y -= 1000;
				scene.RenderState.View = Mirilix.Core.NORTEVEX.BBMatrix44.LookAtLH(eye, center, Mirilix.Core.NORTEVEX.BBVector3.UnitZ);
				scene.FitModel();
				InvalidateAll();
			}
		}

		/// <summary>
		/// Goes back to the view the annotation opens with.
		/// </summary>
		public void RestoreInitialView()
		{
			if (scene != null && annotation3D != null) {
				scene.SetAsCurrentView(annotation3D.DefaultView);
			}
		}

		private void OnBeforeDocumentContextSwitch(DocumentContext pDocument, DocumentContext newDocument)
		{
			// Leaving for another document while active drops 3D mode and resets input to the
			// default interaction. The tooltip is hidden on any switch once a handle exists.
			if (IsActive) {
				if (newDocument != documentContext) {
					IsActive = false;
					Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags();
				}
			}
			if (IsHandleCreated && toolTip != null) {
				toolTip.Hide(this);
			}
		}

		#region 3D Annotation event handlers

		private void OnAnnotationDelete(Annotation pAnnotation)
		{
			// Only a markup tied to this control's annotation triggers a repaint.
			if (annotation3D != null && pAnnotation is AnnotationMarkup && (pAnnotation as AnnotationMarkup).Annotation3D == annotation3D) {
				this.Invalidate();
			}
		}

		private void OnAnnotation3DMarkupChanged(Annotation3D pAnn3D, Annotation pAnnotation)
		{
			// send message to everyone else that the annotation's view changed
			if (pAnn3D == annotation3D && pAnnotation is AnnotationMarkup && (pAnnotation as AnnotationMarkup).Annotation3D == annotation3D) {
				// Setting the scene's flag directly bypasses the ShowMarkups property, so the mode
				// broadcast below is made by hand.
				scene.ShowMarkups = true;
				if (annotation3D != null) {
					annotation3D.Document.Documents.DoAnnotation3DUpdate2DMarkupMode(pAnn3D, scene.ShowMarkups);
				}
			}
		}
		
		private void OnAnnotation3DViewChanged(Annotation3D pAn3D, bool pAnimate)
		{
			if (pAn3D == annotation3D) {
				// Nothing happens until the scene has a current renderer.
				if (scene.RenderState.CurrentRenderer == null) {
					return;
				}

				//We just wanted to "select" the annotations that are in this 3D Annotation View
				List<Annotation> AnnotAnnots = this.DocumentContext.ActiveAnnotations;
				// Keeps every non-markup annotation and every markup that has no 3D annotation or
				// belongs to this annotation's view, then selects that set.
				List<Annotation> AnnotsInThisView = new List<Annotation>();
				foreach (Annotation ann in AnnotAnnots) {
					if (ann is AnnotationMarkup) {
						if ((ann as AnnotationMarkup).Annotation3D == null
							|| (ann as AnnotationMarkup).InAnnotation3DView(annotation3D)) {
							AnnotsInThisView.Add(ann);
						}
					}
					else {
						AnnotsInThisView.Add(ann);
					}
				}
				this.DocumentContext.SelectAnnotations(AnnotsInThisView);
			}
		}
		
		private void OnAfterInteractionModeSwitch(string a)
		{
			// May be raised on another thread; Invoke runs it on the UI thread and waits.
			if (IsDisposed) {
				return;
			}
			else if (InvokeRequired) {
				Invoke(new Action<string>(OnAfterInteractionModeSwitch), a);
				return;
			}
			bool lastV = Visible;
			// Shown only when overlapping the parent, with markups off, annotations not selectable
			// and a non-zero size; it repaints only when visibility changes.
			Visible = intersectsParent && !scene.ShowMarkups && !annotationSelectable && Size.Width > 0 && Size.Height > 0;
			if (lastV != Visible) {
				InvalidateAll();
			}
		}

		/// <summary>
		/// While 3D annotations are to be selectable (an interaction that works on them is active),
		/// the live scene is hidden and the canvas draws its preview in its place, so that a click
		/// reaches the annotation; the scene shows again when they are no longer selectable.
		/// </summary>
		public void Annotation3DSelectabilityChanged(bool allowed)
		{
			if (IsDisposed) {
				return;
			}
			else if (InvokeRequired) {
				Invoke(new Action<bool>(Annotation3DSelectabilityChanged), allowed);
				return;
			}
			// The canvas is also invalidated so it draws or drops the preview in the control's
			// place.
			annotationSelectable = allowed;
			bool lastV = Visible;
			Visible = intersectsParent && !scene.ShowMarkups && !annotationSelectable && Size.Width > 0 && Size.Height > 0;
			if (lastV != Visible) {
				InvalidateAll();
				InvalidateCanvas();
			}
		}

		public void CheckPreview()
		{
			if (preview != null) {
				preview.Draw();
			}
		}

		public void Apply3DPosition(string p3DPosition, bool pAnimate)
		{
			// Renderer setup runs first, so a position can be applied as soon as the model is
			// ready.
			InitializeRenderer(false, true);
			// A ready scene applies the position and, on success, refreshes the hover bar and the
			// model tree. An apply that fails on a ready scene is not queued.
			if (commandCenter != null && scene.RenderState != null && scene.PartGroup != null) {
				bool result = scene.Apply3DPosition(p3DPosition, pAnimate);
				if (result) {
					if (BB3DHoverBar != null) {
						BB3DHoverBar.RefreshToolStrip();
					}

					Tabs.DockTabModel3DTree modelTreeTab = Redline.Core.DockTabs["3D Model tree"] as Tabs.DockTabModel3DTree;

					modelTreeTab.Update();
					
					return;
				}
			}
			else {
				// Load up this position when the 3D Model loads if its not loaded now!
				requested3DPosition = p3DPosition;
				requested3DPositionAnimate = pAnimate;
			}
		}

		private void OnAnnotation3DModelLoaded(Annotation3D pAnnotation3D, A3DRenderer pRenderer)
		{
			// Only a load of this control's annotation with a pending position applies it.
			if (pAnnotation3D == annotation3D && requested3DPosition != null) {
				string position = requested3DPosition;
				// The pending position is cleared before it is applied, so a re-queue keeps it.
				requested3DPosition = null;
				Apply3DPosition(position, requested3DPositionAnimate);
			}
		}
		#endregion

		public void UpdatePosition(BBRectangleF pRectangle, BBRectangleF pParentBounds)
		{
			//Needed if you interupt the opening of a document while we try to layout the view with 3DAnnots
			if (InvokeRequired) {
				// Invoke runs the layout on the UI thread and waits for it.
				Invoke(new DradeZa.HandlerRectangleFRectangleF(UpdatePosition), pRectangle, pParentBounds);
				return;
			}
			InitializeRenderer(false, true);

			// The size check is left out here; a non-positive size is hidden further down.
			intersectsParent = pParentBounds.IntersectsWith(pRectangle);
			Visible = intersectsParent && !scene.ShowMarkups && !annotationSelectable;

			if (!Visible) {
				return;
			}

			bool moved = false;

			// The location is truncated and the size rounded up, so a width of 10.7 becomes 11.
			Point location = new Point((Int32)(pRectangle.X), (Int32)(pRectangle.Y));

			// The assignment inside the condition records whether the location changed.
			if (moved = location != Location) {
				Location = location;
			}

			int newWidth = (Int32)Math.Ceiling(pRectangle.Width);
			int newhHeight = (Int32)Math.Ceiling(pRectangle.Height);

			if (newWidth != this.Width || newhHeight != this.Height) {
				if (newWidth <= 0 || newhHeight <= 0) {
					Visible = false;
				}
				else {
					moved = true;
					Size = new Size((Int32)newWidth, (Int32)newhHeight);
				}
			}
			if (!Visible) {
				return;
			}
			if (moved) {
				// Refresh paints at once, and only after a move or resize.
				Refresh();
			}
		}

		public void InvalidateCanvas()
		{
			if (documentContext != null && documentContext.DocumentCanvas != null) {
				documentContext.DocumentCanvas.Invalidate();
			}
		}

		/// <summary>
		/// Invalidate this Control and any 3DControl using this Scene that holds on to the preview BitMap
		/// so that they dont rendering the control with the cached preview bitmap
		/// </summary>
		public void InvalidateAll(bool pForcePreviewReset = false)
		{
			// Safe to call from any thread: BeginInvoke posts the call to the UI thread and
			// returns without waiting.
			if (InvokeRequired) {
				BeginInvoke(new DradeZa.HandlerBool(InvalidateAll), pForcePreviewReset);
				return;
			}
			if (Redline.Core != null) {
				List<DocumentContext> documentContexts = Redline.Core.GetDocumentContexts(annotation3D.Document);

				// With zero or one context this control is invalidated. With several, the control
				// of each context whose active scene is this scene is invalidated instead, which
				// covers this one only if its own context has it active.
				if (documentContexts == null || documentContexts.Count == 1) { //if there are no document contexts or only 1 context with 3D, invalidate this control
					if (preview != null) {
						if (pForcePreviewReset) {
							preview.InvalidateImage();
						}
					}
					this.Invalidate();
				}
				else {//if there are many, invalidate the others
					BB3DControl control3D;
					foreach (DocumentContext dc in documentContexts) {
						if (dc.ActiveScene3D == scene) {
							control3D = dc.DocumentCanvas.Get3DControl(annotation3D);
							if (control3D != null) {
								if (control3D.preview != null) {
									if (pForcePreviewReset) {
										control3D.preview.InvalidateImage();
									}
								}
								control3D.Invalidate();
							}
						}
					}
				}
			}
			else {
				this.Invalidate();
			}

		}

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// Hidden because markups are on: the preview is redrawn and the parent repaint is
			// posted, and base is skipped so no Invalidated event is raised. Hidden otherwise:
			// TryToShow is posted and may show the control again.
			if (!Visible && scene.ShowMarkups) {
				preview.Draw();
				if (Parent != null) {
					BeginInvoke(new DradeZa.Handler(Parent.Invalidate));
				}
			}
			else {
				if (!Visible) {
					BeginInvoke(new DradeZa.Handler(TryToShow));
				}
				base.OnInvalidated(e);
			}
		}
		
		protected override void OnPaint(PaintEventArgs pPaintEventArgs)
		{
			// Held during the whole render, so disposal or a snapshot waits for it.
			lock (renderLock) {
				try {
					if (scene != null) {
						scene.Render(renderer, false);
					}
					else {
						base.OnPaint(pPaintEventArgs);
					}
					// The renderer presents its own frame; the canvas settles after it.
					documentContext.DocumentCanvas.DrawBuffer.RestartSettlingTimer();
				}
				catch (Exception e) {
					// A lost device unloads this annotation's 3D control from the canvas; any
					// other error is reported and painting goes on.
					if (e.Message.StartsWith("D3DERR_DEVICELOST")) {
						documentContext.DocumentCanvas.Unload3DControl(annotation3D);
					}
					else {
						PDFUtil.Report.Err(e);
					}
				}
			}
		}
		
		internal void CopySnapShotToClipboard()
		{
			try {
				// Snapshot resolution in dots per inch over 72 points per inch: at 150 it is about
				// 2.08, so a 288 by 144 point annotation becomes 600 by 300 pixels.
				float aRes = DradeZa.APreferences.Keg.SnapshotResolution / 72f;
				BBRectangleF bounds = annotation3D.Rect;
				bounds.Location = BBPointF.Empty;
				Image image = null;
				Int32 rotation = annotation3D.Page.Rotate;

				// On a page rotated 90 or 270 degrees the width and height are swapped before
				// scaling.
				if (rotation == 90 || rotation == 270) {
					bounds = PDFRectangle.FlipWH(bounds);
				}

				bounds.Height *= aRes;
				bounds.Width *= aRes;

				image = GetImage(annotation3D, bounds.Size, false, true);

				if (image != null) {
					// The clipboard keeps its own copy, so the image is disposed right after.
					Clipboard.SetImage(image);
					image.Dispose();
				}
			}
			catch (Exception e) {
				PDFUtil.Report.Err(e);
			}
		}
		
		
		internal Bitmap GetImage(Annotation3D pAnn3D, BBSizeF pSize, bool pFlipImage, bool pAttachEvents)
		{
			// Uses the active document context, and Initialize does nothing when the scene and
			// context are unchanged.
			DocumentContext documentContext = null;
			if (Redline.Core != null) {
				documentContext = Redline.Core.ActiveDocumentContext;
			}

			Initialize(pAnn3D.Scene, documentContext, pAttachEvents);
			try {
				int width = (int)Math.Ceiling(pSize.Width);
				int height = (int)Math.Ceiling(pSize.Height);

				// 6000 by 4000 gives a ratio of 0.5 and 3000 by 2000; 2000 by 4500 goes to the
				// height branch and gives 1333 by 3000; 4000 by 4000 also takes the height branch
				// and gives 3000 by 3000.
				if (width > height && width > iSNAPSHOT_TEXTURE_SIZE) {
					float ratio = (float)iSNAPSHOT_TEXTURE_SIZE / (float)width;
					width = iSNAPSHOT_TEXTURE_SIZE;
					height = (int)(ratio * height);
					previewDownscaled = true;
				}
				else if (height > iSNAPSHOT_TEXTURE_SIZE) {
					float ratio = (float)iSNAPSHOT_TEXTURE_SIZE / (float)height;
					height = iSNAPSHOT_TEXTURE_SIZE;
					width = (int)(ratio * width);
					previewDownscaled = true;
				}
				else {
					previewDownscaled = false;
				}
				
				lock (renderLock) {
					// Event attachment is off for snapshot setup. An offscreen buffer is made only
					// when the size differs from the renderer's current one, and is cleaned up
					// after the image is read.
					InitializeRenderer(false, false);
					if (renderer == null) {
						return null;
					}
					bool resetProjection = renderer.Width != width || renderer.Height != height;
					if (resetProjection) {
						renderer.PrepareOffscreenBuffer(width, height);
					}

					scene.RenderState.CrossSectionManager.PushClippingInfoToRenderer(renderer);
					scene.Render(renderer, true);

					Bitmap image = new DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI(renderer.ToImage(pFlipImage)).Bitmap;

					if (resetProjection) {
						renderer.CleanUpOffscreenBuffer();
					}
					return image;
				}
			}
			catch (Exception e) {
				PDFUtil.Report.Err(e);
			}
			return null;
		}

		public bool ShowMarkups
		{
			get
			{
				return scene.ShowMarkups;
			}
			set
			{
				// Acts only on a real change. Turning markups off reselects annotations in 2D,
				// then the new mode is broadcast and the whole view refreshed.
				if (scene.ShowMarkups != value) {
					scene.ShowMarkups = value;
					if (!scene.ShowMarkups) {
						HandleResetSelectedMarkupsOutside3D();
					}
					if (annotation3D != null) {
						annotation3D.Document.Documents.DoAnnotation3DUpdate2DMarkupMode(annotation3D, scene.ShowMarkups);
					}
					Redline.Core.DoViewRefresh();
				}
			}
		}

		/// <summary>
		/// Get the selected annotations in the 3d markup mode and selected them in 2D.
		/// </summary>
		private void HandleResetSelectedMarkupsOutside3D()
		{
			// Same filter as OnAnnotation3DViewChanged: non-markups and markups with no 3D
			// annotation or in this annotation's view.
			List<Annotation> Annotations = documentContext.ActiveAnnotations;
			List<Annotation> selectTheseAnnotations = new List<Annotation>();
			foreach (Annotation ann in Annotations) {
				if (ann is AnnotationMarkup) {
					if ((ann as AnnotationMarkup).Annotation3D == null || (ann as AnnotationMarkup).InAnnotation3DView(annotation3D)) {
						selectTheseAnnotations.Add(ann);
					}
				}
				else {
					selectTheseAnnotations.Add(ann);
				}
			}
			documentContext.SelectAnnotations(selectTheseAnnotations);
		}

		
		#region Properties

		internal MarkupButtons.ButtonStateEnu CloseButtonState { get { return closeButtonState; } set { closeButtonState = value; } }
		internal RectangleF CloseButtonRectangle { get { return closeButtonRectangle; } }

		#endregion
		
		internal void OnControlVisibilityChanged()
		{
			// When hidden, the parent repaints the area the control covered.
			if (!Visible) {
				Parent.Invalidate();
			}
		}

		internal void CheckTransparentBackgroundMode()
		{
			// Only in markup mode does this refresh the view of the annotation's document.
			if (scene.ShowMarkups) {
				Redline.Core.DoViewRefresh(annotation3D.Document);
			}
		}

		public void ProcessLockedImagePreview(Action<IPDFBitmap> pImageProcessor)
		{
			// Renders at the control's current size and hands the caller a new bitmap built from
			// the frame's pixel bytes.
			ProcessLockedImagePreview(Size.ToBB(), (p) => { pImageProcessor(DradeZa.Dependencies.Factory.Worker.CreatePDFBitmap(p.Width, p.Height, p.PDFPixelFormat, p.GetBytes(), null)); });
		}

		public void ProcessLockedImagePreview(BBSize pSize, Action<PDFBitmap> pImageProcessor)
		{
			// Part and cross-section selection are cleared before the frame and stay cleared
			// afterwards.
			if (preview != null && scene.PartGroup != null) {
				scene.PartGroup.Selected = false;
				scene.RenderState.CrossSectionManager.Deselect();
				preview.PerformFrame(pImageProcessor, pSize);
			}
		}

		public void ResetPreview()
		{
			if (preview != null) {
				// The cached image is dropped only when the preview was last drawn more than a
				// minute ago.
				if (lastPreviewTime < DateTime.Now.AddMinutes(-1)) {
					preview.InvalidateImage();
				}
			}
		}

		public void Draw2DPreview(APDFGraphics g, BBRectangleF pRect)
		{
			// The box is snapped to device pixels: the location rounds down, the size up, so
			// (10.6, 20.2, 99.1 by 50.5) becomes (10, 20, 100 by 51).
			BBRectangleF controlBox = PDFRectangle.TransformRectangle(g.Transform, pRect);
			controlBox.Location = new BBPointF((float)((int)(controlBox.Location.X)), (float)((int)(controlBox.Location.Y)));
			controlBox.Size = new BBSizeF((int)(Math.Ceiling(controlBox.Size.Width)), (int)Math.Ceiling(controlBox.Size.Height));

			PDFInterpolationMode savedInterpolation = g.InterpolationMode;
			PDFPixelOffsetMode savedPixelOffsetMode = g.PixelOffsetMode;
			BBMatrix savedTransform = g.Transform;
			// Nearest neighbour keeps a full-size preview sharp; a downscaled one keeps the
			// caller's interpolation mode.
			if (!previewDownscaled) {
				g.InterpolationMode = PDFInterpolationMode.NearestNeighbor;
			}
			g.PixelOffsetMode = PDFPixelOffsetMode.None;
			
			// Mirrors vertically inside the box: y maps to 2Y + H - 1 - y, so the top row Y lands
			// on Y + H - 1.
			g.Transform = new BBMatrix(1, 0, 0, -1, 0, (2 * controlBox.Location.Y) + controlBox.Size.Height - 1);
			ProcessLockedImagePreview(BBSize.Round(controlBox.Size), (p) => { DrawBitmap(g, p, controlBox); });
			
			g.InterpolationMode = savedInterpolation;
			g.PixelOffsetMode = savedPixelOffsetMode;
			g.Transform = savedTransform;


			// The button rectangle is in device pixels and cropped to the background, and the
			// button sits in its top-right corner inside the margin.
			if (Annotation3D.SHOW_CLOSE_BUTTON) {
				BBRectangleF rect = PDFRectangle.TransformRectangle(g.TransformElements, pRect);//convert to device points
				rect.Intersect(g.BackgroundRectangle); //crop the button to the image bounds

				Size s = Utilities.GUI.Support.FormsUtil.ImageScalingSize;
				int margin = Utilities.GUI.Support.FormsUtil.ScaleUIHiRes(10);

				Point p = new Point((int)(rect.X + rect.Width - s.Width - margin), (int)(rect.Y + margin));
				// Under 100 pixels on either side the margin is divided by 101 minus the smaller
				// side: at 60 the divisor is 41 and a margin of 10 shrinks to about 0.24.
				if (rect.Width < 100 || rect.Height < 100) {
					float MultiplierPercentage = 101f - Math.Min(rect.Width, rect.Height);
					p = new Point((int)(rect.X + rect.Width - s.Width - (margin / MultiplierPercentage)), (int)(rect.Y + (margin / MultiplierPercentage)));
				}

				g.ResetClip();
				g.ResetTransform();

				switch (closeButtonState) {
					case Mirilix.Framework.View.MarkupButtons.ButtonStateEnu.Normal:
						DrawBitmap(g, closeButtonImage, new BBRectangleF(p.X, p.Y, s.Width, s.Height));
						break;
					case Mirilix.Framework.View.MarkupButtons.ButtonStateEnu.MouseDown:
						DrawBitmap(g, closeButtonDownImage, new BBRectangleF(p.X, p.Y, s.Width, s.Height));
						break;
					case Mirilix.Framework.View.MarkupButtons.ButtonStateEnu.MouseOver:
						DrawBitmap(g, closeButtonHoverImage, new BBRectangleF(p.X, p.Y, s.Width, s.Height));
						break;
				}

				// The stored rectangle is what CloseButtonRectangle returns; the preview time is
				// updated only when the close button is drawn.
				closeButtonRectangle = new RectangleF(p, s);
				lastPreviewTime = DateTime.Now;

				g.Transform = savedTransform;
			}
		}

		internal void UpgradeAnnotation3DToRaster(Annotation3D pAnnotation3D)
		{
			// Like LinkToAnnotation but the field changes before the migration, and a scene is
			// required.
			annotation3D = pAnnotation3D;
			scene.ApplyAnn3DMigration(pAnnotation3D);
			scene.UpdateCurrentView(false);
		}

		internal void AddSelectedNode(SceneNode pNode)
		{
			// The list is created on first use and takes duplicates.
			if (selectedNodes == null) {
				selectedNodes = new List<SceneNode>();
			}
			selectedNodes.Add(pNode);
		}

		internal void ClearSelectedNodes()
		{
			if (selectedNodes != null) {
				selectedNodes.Clear();
				selectedNodes = null;
			}
		}

		internal void OnSelectedNodesChanged(List<SceneNode> pSelParts)
		{
			commandCenter.OnSelectedNodesChanged(pSelParts);
		}

		/// <summary>
		/// Draws the bitmap stretched over pRect through the graphics' own renderable form of it.
		/// </summary>
		private static void DrawBitmap(APDFGraphics g, PDFBitmap pBitmap, BBRectangleF pRect)
		{
			// The renderable form is disposed as soon as the image is drawn.
			using (IRenderableBitmap renderable = g.PDFGraphicsFactory.CreateRenderableBitmap(pBitmap)) {
				g.DrawImage(renderable, pRect);
			}
		}

		#region Interface methods
		void IBB3DControl.Invalidate() { Invalidate(); }
		bool IBB3DControl.IsDisposed { get { return IsDisposed; } }
		#endregion

		/// <summary>
		/// Used for thread-safe dispose operations
		/// </summary>
		private void BackgroundDispose()
		{
			// Disposal is marshalled to the UI thread before the render lock is taken, so the
			// worker never waits on the UI thread while holding it. The render lock is held while
			// disposing, so disposal never overlaps a paint or snapshot render. Monitor.Enter with
			// lockTaken makes sure Exit only runs if the lock was acquired.
			if (InvokeRequired) {
				Invoke(new System.Action(BackgroundDispose));
				return;
			}
			bool lockTaken = false;
			try {
				System.Threading.Monitor.Enter(renderLock, ref lockTaken);

				Dispose();
			} finally {
				if (lockTaken) { System.Threading.Monitor.Exit(renderLock); }
			}
		}

		private void TryToShow()
		{
			// Posted by OnInvalidated only when markups are off, so this rule leaves ShowMarkups
			// out.
			Visible = intersectsParent && !annotationSelectable && Size.Width > 0 && Size.Height > 0;
		}
		#endregion
		#endregion
	}
}
