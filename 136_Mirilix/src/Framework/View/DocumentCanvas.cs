/*
 * A Windows Forms control that paints the active page of a document context through a DrawBuffer
 * and passes every input source (mouse, keyboard, pen, touch and gestures) to the shared
 * InputManager. Conversions between screen and PDF points use the context's Offset, its Scale
 * times the base scale, and the view rotation. The zoom and pan methods change that Offset and
 * Scale, then ask the application core to refresh. A dictionary keeps one 3D child control per 3D
 * annotation; it is filled on demand, relinked when annotations are rebuilt, and emptied when
 * pages leave view, documents close or 3D rendering is turned off. BeginRefresh and EndRefresh
 * bracket batches so that refreshes and resizes wait, and static flags decide whether pen, touch
 * and mouse arrive as WM_POINTER messages or as the ordinary mouse events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.TSF;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View.Input;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.Util;

using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.GUI.Support;

using Mirilix.Windows.PDF;
using GDI32 = Mirilix.Core.Utilities.Interop.GDI32;
using User32 = Mirilix.Core.Utilities.Interop.User32;
using SD = System.Drawing;

namespace Mirilix.Framework.View
{
	public partial class DocumentCanvas : UserControl
	{
		#region declarations
		#region Events
		/// <summary>
		/// Signature for handlers that replace an annotation's text; UpdateAnnotationContents has
		/// the same shape.
		/// </summary>
		public delegate void UpdateAnnotationContentsHandler(Annotation pAnnotation, string pText);

		/// <summary>
		/// These nine events are raised only from WndProc while UsePointerApi is true, one per
		/// pointer type and phase. Each receives the pointer id, and a true result from the
		/// listener stops the canvas's own Process method for that message.
		/// </summary>
		public event MousePointerDown OnMousePointerDown;
		public event TouchPointerDown OnTouchPointerDown;
		public event StylusPointerDown OnStylusPointerDown;
		public event MousePointerUp OnMousePointerUp;
		public event TouchPointerUp OnTouchPointerUp;
		public event StylusPointerUp OnStylusPointerUp;
		public event ProcessMousePointerFrames OnProcessMousePointerFrames;
		public event ProcessTouchPointerFrames OnProcessTouchPointerFrames;
		public event ProcessStylusPointerFrames OnProcessStylusPointerFrames;
		#endregion
		internal delegate void DocumentCanvasHandler(DocumentCanvas pDocumentCanvas);
		/// <summary>
		/// Counts the canvases made in the process; each constructor takes the next value as
		/// mCanvasIndex, so the first canvas gets 0.
		/// </summary>
		private static int sCanvasCount = 0;
		internal int mCanvasIndex = 0;
		/// <summary>
		/// Id taken once from UniqueID.Get and exposed read-only through ProgressID.
		/// </summary>
		private int mProgressID;
		internal delegate void InvalidateHandler(Region pRegion);

		internal delegate void RefreshHandler();
		/// <summary>
		/// The context being shown. It is null until UpdateDocumentContext and becomes null again
		/// after ProcessDocClose, and most conversion and zoom methods return early or return Empty
		/// while it is null.
		/// </summary>
		private DocumentContext mDocumentContext = null;
		private DocumentView mDocumentView = null;

		/// <summary>
		/// One 3D child control per 3D annotation. Relink3DControls can move an entry to a new
		/// annotation instance, so loops that may remove entries first copy the keys into a list.
		/// </summary>
		private Dictionary<Annotation3D, BB3DControl> m3DControls = null;
		/// <summary>
		/// Set by BeginRefresh and OnRedlineClosing. While it is set, zoom and context changes skip
		/// their view refresh, and a single-page switch only marks mRefreshSizePending.
		/// </summary>
		private bool mRefreshSuspended = false;
		/// <summary>
		/// Records that a page switch wanted a size refresh while refreshes were suspended;
		/// EndRefresh then runs RefreshSize(true) in place of its normal view refresh.
		/// </summary>
		private bool mRefreshSizePending = false;
		/// <summary>
		/// Render options shared by all canvases, read from the RenderStyle preference: 2 sets both
		/// flags, 1 sets only smooth, and 0 sets neither. Each new draw buffer is built with them.
		/// </summary>
		private static bool sRenderBest = false;
		private static bool sRenderSmooth = false;
		/// <summary>
		/// While set, no canvas paints (callers set it around batch edits that rebuild many markups).
		/// </summary>
		public static bool SuspendDraw;
		/// <summary>
		/// Renders the pages. It is made per document context in UpdateDocumentContext and disposed
		/// when the context changes or its document closes, and OnPaint only clears the canvas
		/// while it is null.
		/// </summary>
		private DrawBuffer mDrawBuffer = null;
		/// <summary>
		/// Dimmer state, kept in step with mDimmerViewModel by the Dimmer setter and by the view
		/// model's callback.
		/// </summary>
		private bool mDimmer = false;
		private Mirilix.Revu.ViewModel.Core.DimmerViewModel mDimmerViewModel = null;
		/// <summary>
		/// Last gesture location in client coordinates. Pan and zoom changes are measured from it,
		/// and it takes the value of mGesturePoint2 after each update.
		/// </summary>
		private System.Drawing.Point mGesturePoint1 = System.Drawing.Point.Empty;
		private System.Drawing.Point mGesturePoint2;
		private Version mOSVersion = Environment.OSVersion.Version;
		private Version mWin8Version = new Version(6, 2);
		/// <summary>
		/// Finger distance at the previous zoom gesture message; the value -1, set at GF_BEGIN,
		/// tells the next message to store a baseline instead of zooming.
		/// </summary>
		private int mLastZoomDistance = 0;
		/// <summary>
		/// Read from the current interaction at each WM_GESTURENOTIFY; when true, pan gestures
		/// become mouse down, move and up calls instead of scrolling.
		/// </summary>
		private bool mRedirectTouchToMouse = false;
		/// <summary>
		/// Pointer ids that are currently down, one list per input type: fingers, pens in contact
		/// and mouse buttons. Touch handling ignores fingers while any mouse pointer is listed.
		/// </summary>
		private List<uint> mTouchPointers = new List<uint>();
		private List<uint> mPenPointers = new List<uint>();
		private List<uint> mMousePointers = new List<uint>();
		/// <summary>
		/// Screen-pixel position of the first finger at the last pan step; single-finger panning
		/// moves by the change from it.
		/// </summary>
		private System.Drawing.Point mLastPanPoint = System.Drawing.Point.Empty;
		/// <summary>
		/// Frame ids already handled, so a frame reported again is skipped. mLastPointerFrameID is
		/// shared by the pen and mouse frame handlers.
		/// </summary>
		private uint mLastTouchFrameID = 0;
		private uint mLastPointerFrameID = 0;
		/// <summary>
		/// True between OnMouseEnter and OnMouseLeave; crosshairs are drawn only while it is set.
		/// </summary>
		private bool mMouseInside = false;
		/// <summary>
		/// Client point where the crosshair lines currently cross.
		/// </summary>
		private System.Drawing.Point mCrosshairPoint;

		/// <summary>
		/// Time and place of the last down, used to detect double clicks. Touch and pen store the
		/// point here, mouse stores it in mLastMouseDownPoint, and all three share this time; touch
		/// and pen count a down within 10 pixels as near.
		/// </summary>
		private DateTime mLastDownTime = DateTime.Now;
		/// <summary>
		/// Set by the first pen pointer message that any canvas sees and never cleared; in Auto
		/// tablet mode it switches the pointer path on.
		/// </summary>
		private static bool sStylusEventHasOccured = false;
		/// <summary>
		/// Where a touch or pen hold ended; OnHoldTimerTick sends its right-button mouse up there.
		/// </summary>
		private System.Drawing.Point mHoldPoint = System.Drawing.Point.Empty;
		private System.Drawing.Point mLastDownPoint = System.Drawing.Point.Empty;
		/// <summary>
		/// Interaction key saved when the eraser end or the barrel button swaps in another
		/// interaction. An empty string means no swap, and ProcessStylusUp checks for it before
		/// treating a long press as a hold.
		/// </summary>
		private string mCachedInteraction = "";
		/// <summary>
		/// Interaction key to restore when touch editing, or a tap handled under PanZoom, ends;
		/// empty when nothing is saved.
		/// </summary>
		private string mSavedInteraction = "";
		/// <summary>
		/// True while touch input goes to the input manager as mouse actions for editing instead of
		/// panning.
		/// </summary>
		private bool mTouchEditing = false;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Groups resizes into one refit: RefreshSize restarts it, and its tick refits the zoom
		/// once after the 250 ms interval set in InitializeComponent.
		/// </summary>
		private Timer mResizeTimer;
		/// <summary>
		/// Shared by all canvases. When true, mouse, pen and touch come from WM_POINTER messages in
		/// WndProc, and the ordinary mouse handlers stand aside.
		/// </summary>
		private static bool sUsePointerApi;
		private static bool sMustResetPenPlugins;
		/// <summary>
		/// One-shot timer for long presses with a 100 ms interval; its Tag carries the
		/// allow-double-click flag for the right-button mouse up.
		/// </summary>
		private System.Windows.Forms.Timer mHoldTimer = new Timer();
		/// <summary>
		/// Last mouse down point on the pointer path, used for double-click detection with a
		/// 20-pixel tolerance.
		/// </summary>
		private System.Drawing.Point mLastMouseDownPoint = System.Drawing.Point.Empty;

		/// <summary>
		/// Window message ids handled in PreProcessMessage and WndProc.
		/// </summary>
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int WM_GESTURE = 0x0119;
		private const int WM_GESTURENOTIFY = 0x011A;
		private const int WM_MOUSEHWHEEL = 0x020E;
		private const int WM_POINTERUPDATE = 0x0245;
		private const int WM_POINTERDOWN = 0x0246;
		private const int WM_POINTERUP = 0x0247;
		private const int WM_TABLET_QUERYSYSTEMGESTURESTATUS = 0x02CC;
		#endregion

		#region constructors
		/// <summary>
		/// The designer-built parts come first. When no core exists the constructor stops there, so
		/// the 3D dictionary stays null and no styles or subscriptions are set.
		/// </summary>
		public DocumentCanvas() 
		{
			mCanvasIndex = sCanvasCount++;
			mProgressID = UniqueID.Get();

			InitializeComponent();

			if (Redline.Core == null) { return; }

			this.mDocumentContext = null;
			this.mDocumentView = null;
			this.mRefreshSuspended = false;
			this.mRefreshSizePending = false;
			this.mDrawBuffer = null;
			this.mDimmer = false;
			this.mGesturePoint1 = Point.Empty;
			this.mGesturePoint1 = System.Drawing.Point.Empty;
			this.mLastZoomDistance = 0;
			this.mRedirectTouchToMouse = false;
			this.m3DControls = new Dictionary<Annotation3D, BB3DControl>();

			// Opaque together with AllPaintingInWmPaint and UserPaint means WinForms erases no
			// background and all drawing happens in OnPaint.
			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);

			if (Redline.Core != null)
			{
				// Core and document events drive the lifetime of the 3D controls and the
				// single-page size refresh. Detach removes the same handlers, so each new
				// subscription here needs a matching removal there.
				Redline.Core.OnDocumentContextPageSwitch += new HandlerDocumentContext(OnPageChange);
				Redline.Core.OnDocumentContextClosed += new HandlerDocumentContext(OnDocumentContextClosed);
				Redline.Core.OnAnnotationsRebuild += new HandlerDocumentString(OnAnnotationsRebuild);
				Redline.Core.Documents.OnPageNotVisible += new HandlerPage(OnPageNotVisible);
				Redline.Core.Documents.OnAnnotationDelete += new HandlerAnnotation(OnAnnotationDelete);
				Redline.Core.OnRedlineClosing += new Handler(OnRedlineClosing);
				Redline.Core.OnAnnotationsLoaded += new HandlerDocument(OnAnnotationsLoaded);
				Redline.Core.InputManager.MouseMoveEvent += new MouseEventHandler(OnCrosshairsMouseMove);
			}
			APreferences.Keg.OnPreferencesUpdated += new Handler(OnPreferenceUpdated);
			
			MouseWheel += new MouseEventHandler(OnCanvasMouseWheel);

			GotFocus += new EventHandler(OnCanvasGotFocus);
			LostFocus += new EventHandler(OnCanvasLostFocus);

			// The pointer path is chosen here; OnPreferenceUpdated and the first stylus event
			// choose it again.
			UsePointerApi = UseTabletTouchToPanZoom;

			this.mHoldTimer.Interval = 100;
			this.mHoldTimer.Tick += new EventHandler(OnHoldTimerTick);

            // On a pen-and-touch tablet, mouse input is set to arrive as WM_POINTER messages as
            // well, so ProcessMouseDown and the other mouse pointer handlers receive it.
            if (IsWin8Tablet)
            {
                User32.EnableMouseInPointer(true);
            }

		}

		/// <summary>
		/// Detach removes the Core, input manager and preferences subscriptions made in the
		/// constructor, but not the own-control handlers.
		/// </summary>
		public void	Detach()
		{
			if (Redline.Core != null)
			{
				Redline.Core.OnDocumentContextPageSwitch -= new HandlerDocumentContext(OnPageChange);
				Redline.Core.OnDocumentContextClosed -= new HandlerDocumentContext(OnDocumentContextClosed);
				Redline.Core.OnAnnotationsRebuild -= new HandlerDocumentString(OnAnnotationsRebuild);
				Redline.Core.Documents.OnPageNotVisible -= new HandlerPage(OnPageNotVisible);
				Redline.Core.Documents.OnAnnotationDelete -= new HandlerAnnotation(OnAnnotationDelete);
				Redline.Core.OnRedlineClosing -= new Handler(OnRedlineClosing);
				Redline.Core.OnAnnotationsLoaded -= new HandlerDocument(OnAnnotationsLoaded);
				Redline.Core.InputManager.MouseMoveEvent -= new MouseEventHandler(OnCrosshairsMouseMove);
				APreferences.Keg.OnPreferencesUpdated -= new Handler(OnPreferenceUpdated);
			}
		}
		#endregion

		public int ProgressID
		{
			get {return mProgressID;}
		}


		public DocumentView DocumentView
		{
			get {return mDocumentView;}
		}

		internal void SetDocumentView(DocumentView pDocumentView)
		{
			mDocumentView = pDocumentView;
		}




		#region methods
		#region public methods
		/// <summary>
		/// Reads the render and tablet preferences again. It updates the shared render flags,
		/// passes them with the render rate to this canvas's draw buffer, and recomputes the
		/// pointer path.
		/// </summary>
		private void OnPreferenceUpdated()
		{
			int renderStyle = APreferences.Keg.RenderStyle;
			sRenderBest = renderStyle == 2;
			sRenderSmooth = renderStyle > 0;
			if (mDrawBuffer != null)
			{
				mDrawBuffer.SetRenderOptions(sRenderBest, sRenderSmooth, APreferences.Keg.RenderRate);
			}

			UsePointerApi = UseTabletTouchToPanZoom;
		}

		/// <summary>
		/// Lets the input manager draw straight onto a fresh Graphics for the canvas without a full
		/// paint. When called from another thread, it blocks on Invoke and runs itself again on the
		/// UI thread.
		/// </summary>
		public void QuickDraw()
		{
			if (InvokeRequired)
			{
				Invoke(new Handler(QuickDraw));
			}
			else
			{
				Graphics g = CreateGraphics();
				Redline.Core.InputManager.QuickPaint(g);
				g.Dispose();
			}
		}

		/// <summary>
		/// Setting the same value does nothing. On a change, the setter either passes the value to
		/// the view model, or refreshes the document itself when there is no model or the model
		/// already agrees.
		/// </summary>
		public bool Dimmer
		{
			get { return this.mDimmer; }
			set
			{ 
				if (this.mDimmer != value)
				{
					this.mDimmer = value;
					if (this.mDimmerViewModel != null && this.mDimmerViewModel.Enabled != value)
					{
						// The view model follows; its refresh redraws the document.
						this.mDimmerViewModel.Enabled = value;
					}
					else
					{
						Redline.Core.RefreshDocument(false);
					}
				}
			}
		}

		/// <summary>
		/// The dimmer as the toolbars show it: turning it on or off sets Dimmer, and a new dim percent
		/// (kept in the preferences) redraws the document.
		/// </summary>
		public Mirilix.Revu.ViewModel.Core.DimmerViewModel DimmerViewModel
		{
			// Made on first use. When the model calls back with a state that differs from mDimmer,
			// the callback sets Dimmer; the setter then finds the model already agreeing and
			// refreshes once. When the states already agree, the callback just refreshes.
			get
			{
				if (this.mDimmerViewModel == null)
				{
					this.mDimmerViewModel = new Mirilix.Revu.ViewModel.Core.DimmerViewModel(APreferences.Keg, () =>
					{
						if (this.mDimmer != this.mDimmerViewModel.Enabled)
						{
							this.Dimmer = this.mDimmerViewModel.Enabled;
						}
						else
						{
							Redline.Core.RefreshDocument(false);
						}
					});
					// Gives the new model the current state once it has been built.
					this.mDimmerViewModel.Enabled = this.mDimmer;
				}
				return this.mDimmerViewModel;
			}
		}

		/// <summary>
		/// Wraps the text change in Edit and Rebuild, so the annotation is marked as edited and its
		/// appearance is rebuilt; a null annotation or null text changes nothing.
		/// </summary>
		public void UpdateAnnotationContents(Annotation pAnnotation, string pText) 
		{
			if (pAnnotation != null && pText != null) 
			{
				pAnnotation.Edit();
				pAnnotation.Contents = pText;
				pAnnotation.Rebuild();
			}
		}

		/// <summary>
		/// Returns the control for the annotation, making one if needed. Relinking first lets an
		/// annotation that replaced an older instance keep that instance's control. A new control
		/// is added to Controls through Invoke when called off the UI thread, and an empty box
		/// leaves the control where it is. If the context has no active 3D scene, the returned
		/// control's scene becomes that scene.
		/// </summary>
		private BB3DControl Create3DControl(Annotation3D pAnnotation3D, BBRectangleF pControlBox) 
		{
			BB3DControl control3D = null;
			this.Relink3DControls(pAnnotation3D.Document);

			if (!this.m3DControls.TryGetValue(pAnnotation3D, out control3D)) 
			{
				control3D = new BB3DControl();
				control3D.Initialize(pAnnotation3D.Scene, mDocumentContext, true);
				if (InvokeRequired) 
				{
					Invoke(new Action<Control>(Controls.Add), new object[] {control3D});
				} 
				else 
				{
					Controls.Add(control3D);
				}

				m3DControls[pAnnotation3D] = control3D;
			}
			if (!pControlBox.IsEmpty)
				control3D.UpdatePosition(pControlBox, (BBRectangleF)Bounds.ToBB());

			if (mDocumentContext.ActiveScene3D == null) 
			{
				mDocumentContext.ActiveScene3D = control3D.Scene;
			}

			return control3D;
		}

		/// <summary>
		/// With 3D rendering turned off in the preferences, every 3D control is removed and null is
		/// returned. pResetControl discards an existing control so that a new one is built;
		/// otherwise an existing control is only moved to the given box.
		/// </summary>
		public IBB3DControl Update3DControl(Annotation3D pAnnoation3D, BBRectangleF pControlBox, bool pResetControl) 
		{
			if (!APreferences.Keg.Annotation3DRenderingEnabled) 
			{
				// The keys are copied because Remove3DControl changes the dictionary, and a
				// Dictionary cannot be changed while it is being enumerated.
				List<Annotation3D> lstCheck = new List<Annotation3D>(m3DControls.Keys);
				foreach (Annotation3D annotation3D in lstCheck)
					this.Remove3DControl(annotation3D);
				return null;
			}

			BB3DControl control3D = null;
			if (pResetControl &&  m3DControls.TryGetValue(pAnnoation3D, out control3D)) 
			{
				this.Remove3DControl(pAnnoation3D);
				control3D = null;
			}

			if (m3DControls.TryGetValue(pAnnoation3D, out control3D)) 
			{
				control3D.UpdatePosition(pControlBox, (BBRectangleF)Bounds.ToBB());
			} 
			else 
			{
				control3D = this.Create3DControl(pAnnoation3D, pControlBox);
			}
            
			return control3D;
		}

		/// <summary>
		/// Tells every 3D control of the canvas whether 3D annotations are to be selectable: while
		/// they are, the controls give way to their previews.
		/// </summary>
		public void Annotation3DSelectabilityChanged(bool allowed)
		{
			foreach (BB3DControl control3D in m3DControls.Values)
			{
				control3D.Annotation3DSelectabilityChanged(allowed);
			}
		}

		/// <summary>
		/// Lookup only: it never creates a control, and it returns null for a null annotation or
		/// for one without a control.
		/// </summary>
		public BB3DControl TryGet3DControl(Annotation3D pAnnotation3D) 
		{
			BB3DControl control3D = null;

			if (pAnnotation3D != null) 
			{
				m3DControls.TryGetValue(pAnnotation3D, out control3D);
				return control3D;
			}

			return control3D;
		}

		/// <summary>
		/// Like Update3DControl but without a box: it creates a missing control and leaves its
		/// position for a later update. It returns null for a null annotation, and also when 3D
		/// rendering is off, after removing every control.
		/// </summary>
		public BB3DControl Get3DControl(Annotation3D pAnnoation3D) 
		{
			BB3DControl control3D = null;
			if (pAnnoation3D != null) 
			{
				if (!APreferences.Keg.Annotation3DRenderingEnabled) 
				{
					List<Annotation3D> lstCheck = new List<Annotation3D>(m3DControls.Keys);
					foreach (Annotation3D annotation3D in lstCheck)
						this.Remove3DControl(annotation3D);
					return null;
				}

				if (m3DControls.TryGetValue(pAnnoation3D, out control3D)) 
				{
					return control3D;
				}

				control3D = this.Create3DControl(pAnnoation3D, BBRectangleF.Empty);
			}
			return control3D;
		}

		/// <summary>
		/// Linear search that compares each key's GetMD5 text with the code and returns the first
		/// match's control, or null.
		/// </summary>
		public BB3DControl Get3DControl(string pMD5Code) 
		{
			BB3DControl control3D = null;
			foreach (Annotation3D annotation3D in m3DControls.Keys) 
			{
				if (annotation3D.GetMD5() == pMD5Code && m3DControls.TryGetValue(annotation3D, out control3D))
					return control3D;
			}
			return control3D;
		}

		public Annotation3D Get3DAnnotation(string pMD5Code) 
		{
			foreach (Annotation3D annotation3D in m3DControls.Keys) 
			{
				if (annotation3D.GetMD5() == pMD5Code)
					return annotation3D;
			}

			return null;
		}

		/// <summary>
		/// Collects the controls whose annotation is on the page, compared by reference; a null
		/// page gives an empty list.
		/// </summary>
		public List<BB3DControl> Get3DControls(Page pPage) 
		{
			List<BB3DControl> lstControls = new List<BB3DControl>();
			if (pPage != null) 
			{
				foreach (BB3DControl pBB3DControl in m3DControls.Values) 
				{
					if (pBB3DControl.Annotation3D.Page == pPage)
						lstControls.Add(pBB3DControl);
				}
			}
			return lstControls;
		}

		/// <summary>
		/// The first control that reports IsActive, or null.
		/// </summary>
		internal BB3DControl Active3DControl 
		{
			get 
			{
				foreach (BB3DControl pBB3DControl in m3DControls.Values) 
				{
					if (pBB3DControl.IsActive)
						return pBB3DControl;
				}
				return null;
			}
		}

		/// <summary>
		/// BeginRefresh and EndRefresh bracket a batch of view changes. ResetRefresh lifts the
		/// suspension without refreshing, while EndRefresh also refreshes and runs a pending size
		/// refresh in place of the view refresh.
		/// </summary>
		public void BeginRefresh()
		{
			mRefreshSuspended = true;
		}

		public void ResetRefresh()
		{
			mRefreshSuspended = false;
		}

		public void EndRefresh()
		{
			mRefreshSuspended = false;
			if (mRefreshSizePending)
			{
				mRefreshSizePending = false;
				RefreshSize(true);
				return;
			}
			Redline.Core.DoViewRefresh(this.DocumentView);
		}
		/// <summary>
		/// Stops the draw buffer's settling timer; does nothing when there is no buffer.
		/// </summary>
		public void StopSettlingTimer()
		{
			if (mDrawBuffer != null)
				mDrawBuffer.StopSettlingTimer();
		}


		#region Properties
		public DocumentContext DocumentContext
		{
			get {return mDocumentContext;}
		}
		public DrawBuffer DrawBuffer
		{
			get {return mDrawBuffer;}
		}

		#endregion
		/// <summary>
		/// Repaints from the current buffer and brings the scroll bars and rulers up to date. The
		/// current interaction is told before the invalidation is queued, and pUpdateScale also
		/// raises the core's context-changing notice.
		/// </summary>
		public void LightRefresh(bool pUpdateScale = false)
		{
			Redline.Core.InputManager.CurrentInteraction.OnBeforeLightRefresh();

			Invalidate();
			mDocumentView.syncScrollBars();
			mDocumentView.DoRefreshRulers();
			if (pUpdateScale)
				Redline.Core.DoDocumentContextChanging(mDocumentContext);
		}

		internal bool RefreshSuspended
		{
			get { return mRefreshSuspended; }
		}

		/// <summary>
		/// Pans the view by pX and pY screen pixels by moving the context offset. In fit-width with
		/// the panning lock on, the vertical move is clamped to the document's extent, and the
		/// horizontal move holds or pulls the page back to the left margin.
		/// </summary>
		public void MoveRelative(float pX, float pY)
		{
			if (mDocumentContext == null)
			{
				return;
			}

			// Keep the left/right margins consistent when at fit width
			if (mDocumentContext.ScaleType == ZoomFitEnu.Width && APreferences.Keg.LockPanningInFitWidth)
			{
				if (mDocumentContext.PageLayout == PageLayoutEnum.OneColumn || mDocumentContext.PageLayout == PageLayoutEnum.TwoColumnRight || mDocumentContext.PageLayout == PageLayoutEnum.TwoColumnLeft)
				{
					// For column layouts the limits come from the pages laid out around the active
					// page, with 10 units of spacing between pages.
					float scale = mDocumentContext.Scale * Redline.BaseScaleY;
					Page activePage = mDocumentContext.ActivePage;
					BBSizeF summedSize = mDocumentContext.Document.Pages.GetSummedSize(activePage, 10f, scale, mDocumentContext.PageLayout, mDocumentContext.Rotation);
					BBPointF pageOffset = mDocumentContext.Document.Pages.GetPageOffset(activePage, 10f, scale, mDocumentContext.PageLayout, mDocumentContext.Rotation);

					// Moving up past the bottom cuts the move so it ends exactly at the end.
					// Example: pageOffset.Y 0, Offset.Y -1000, Height 800, summed height 2000 and
					// pY -300 give 0+1000+800+300 = 2100 ≥ 2000, so pY becomes 0+1000+800-2000 =
					// -200 and the view's bottom lands on 2000. A positive result is set to 0, so
					// the clamp never moves the view the other way.
					if (pY < 0 && pageOffset.Y - mDocumentContext.Offset.Y + this.Height - pY >= summedSize.Height)
					{
						pY = pageOffset.Y - mDocumentContext.Offset.Y + this.Height - summedSize.Height;
						if (pY > 0)
						{
							pY = 0;
						}
					}
					else if (pY > 0 && pageOffset.Y - mDocumentContext.Offset.Y - pY < 0)
					{
						pY = -mDocumentContext.Offset.Y + pageOffset.Y;
						if (pY < 0)
						{
							pY = 0;
						}
					}
				}
				else
				{
					// Other layouts clamp against the whole scaled document height, with a 5-pixel
					// margin at the top and the bottom.
					if (pY < 0 && -5 - mDocumentContext.Offset.Y + this.Height - pY >= mDocumentContext.GetScaledHeight())
					{
						pY = -5 - mDocumentContext.Offset.Y + this.Height - mDocumentContext.GetScaledHeight();
						if (pY > 0)
						{
							pY = 0;
						}
					}
					else if (pY > 0 && 5 - mDocumentContext.Offset.Y - pY < 0)
					{
						pY = -mDocumentContext.Offset.Y + 5;
						if (pY < 0)
						{
							pY = 0;
						}
					}
				}
				
				// evenPage stays true for single-column layouts. Two-page and two-column layouts
				// set it from the parity of the active page index, with opposite parity for the
				// Right and Left variants.
				float x = mDocumentContext.Offset.X;
				bool evenPage = true;
				switch (mDocumentContext.PageLayout)
				{
					case PageLayoutEnum.TwoPageRight:
					case PageLayoutEnum.TwoColumnRight:
						evenPage = (mDocumentContext.ActivePageIndex % 2) == 0 ? true : false;
						break;

					case PageLayoutEnum.TwoPageLeft:
					case PageLayoutEnum.TwoColumnLeft:
						evenPage = (mDocumentContext.ActivePageIndex % 2) == 1 ? true : false;
						break;
				}

				// With evenPage and x exactly 5, or without it and x exactly (Width + 10) / 2,
				// horizontal movement is stopped. After that, any x from 0 to 10 sets pX to 5 - x,
				// so x 8 gives -3 and the offset returns to 5.
				if (evenPage && x == 5 || !evenPage && x == (this.Width + 10f) / 2f)
				{
					pX = 0;
				}

				if (x >= 0 && x <= 10)
				{
					pX = 5 - x;
				}
			}
			// The offset is set without a refresh; the gesture and touch pans follow it with
			// LightRefresh.
			mDocumentContext.SetOffset(new BBPointF(mDocumentContext.Offset.X + pX, mDocumentContext.Offset.Y + pY), false);
		}

		/// <summary>
		/// Shorthand with no extra scale and no page-rotation correction.
		/// </summary>
		public void SetupGraphicsForAnnotationRotation(APDFGraphics pGraphics, AnnotationMarkup pAnnotation, ControlPoint pAnchorPoint)
		{
			SetupGraphicsForAnnotationRotation(pGraphics, pAnnotation, pAnchorPoint, 1, 1, false);
		}

		/// <summary>
		/// Sets up pGraphics so that later drawing in unrotated annotation space appears rotated
		/// about the anchor. The anchor's screen point is compared with where its unrotated form
		/// (BackThroughTheAAMatrix) lands under the same rotate, mirror, move-to-centre and scale
		/// steps. The difference (a, b) is applied first, so the anchor keeps its place on screen.
		/// </summary>
		public void SetupGraphicsForAnnotationRotation(APDFGraphics pGraphics, AnnotationMarkup pAnnotation, ControlPoint pAnchorPoint, float pScaleX, float pScaleY, bool pIncludePageRotation)
		{
			#region Get the transformed rotation anchor in local coordinates

			BBPointF transformedPoint = PDFToScreen(pAnchorPoint.PointF);

			// we have to apply the page rotation back in because the rotation anchor
			// doesn't really respect it
			float rotation = pAnnotation.Rotation;
			if (pIncludePageRotation)
				rotation -= pAnnotation.Page.Rotate;

			#endregion

			#region Scale Translation

			float mirrorHorizontal = 1.0f; 
			float mirrorVertical = 1.0f;

			// Only BRX stamps can be mirrored; -1 on an axis flips that axis in both the matrix
			// and the graphics transform.
			if (pAnnotation is AnnotationBRXStamp)
			{
				AnnotationBRXStamp stamp = pAnnotation as AnnotationBRXStamp;
				if (stamp.MirrorHorizontal)
					mirrorHorizontal = -1.0f;
				if (stamp.MirrorVertical)
					mirrorVertical = -1.0f;
			}
			#endregion

			#region Transform the matrix to get the local coordinate of rotation anchor
			BBRectangleF annRect = PDFToScreen(pAnnotation.Rect);

			float centerX = annRect.X + annRect.Width / 2;
			float centerY = annRect.Y + annRect.Height / 2;

			BBMatrix matrix = BBMatrix.Identity;
			matrix.Rotate(rotation);
			matrix.Scale(mirrorHorizontal, mirrorVertical);
			matrix.Translate(-centerX, -centerY);
			matrix.Scale(pScaleX, pScaleY);

			// The matrix holds the same steps as the graphics transform set at the end, so
			// transforming the anchor through it gives where the anchor would be drawn without the
			// correcting translation.
			BBPointF[] transformPoints = new BBPointF[]{ PDFToScreen(pAnnotation.BackThroughTheAAMatrix(pAnchorPoint.PointF))};
			matrix.TransformPoints(transformPoints);
			BBPointF point = transformPoints[0];

			#endregion
			#region Reset Graphics so that subsequent drawing is done after rotation has been applied
			float a = transformedPoint.X - point.X;
			float b = transformedPoint.Y - point.Y;
			pGraphics.TranslateTransform(a, b);

			pGraphics.RotateTransform(rotation);

			
			pGraphics.ScaleTransform(mirrorHorizontal, mirrorVertical);
			pGraphics.TranslateTransform(-centerX, -centerY);
			pGraphics.ScaleTransform(pScaleX, pScaleY);
			#endregion
		}

		/// <summary>
		/// Rotates about the centre of the annotation's screen rectangle by its Rotation alone: the
		/// centre is moved to the origin, the rotation applied, and the centre moved back.
		/// </summary>
		public void SetupGraphicsForAnnotationRotation(APDFGraphics pGraphics, AnnotationMarkup pAnnotation)
		{
			float rotation = pAnnotation.Rotation;

			BBRectangleF annRect = PDFToScreen(pAnnotation.Rect);
			float centerX = annRect.X + annRect.Width / 2;
			float centerY = annRect.Y + annRect.Height / 2;

			pGraphics.TranslateTransform(centerX, centerY);
			pGraphics.RotateTransform(rotation);
			pGraphics.TranslateTransform(-centerX, -centerY);

		}

		/// <summary>
		/// Rotates pGraphics about the rectangle's centre by the view rotation and returns the
		/// axis-aligned box around the rotated corners; a 100x40 rectangle at 90 gives a 40x100 box
		/// on the same centre. Without a context, the rectangle comes back unchanged and the
		/// graphics are left as they were.
		/// </summary>
		public BBRectangleF SetupRectangleForPageRotation(APDFGraphics pGraphics, Page pPage, BBRectangleF pRect)
		{
			if (mDocumentContext == null)
			{
				return pRect;
			}

			float rotation = mDocumentContext.Rotation;

			BBPointF center = GraphicUtil.FindCenter(pRect);
			BBMatrix matrix = BBMatrix.Identity;
			matrix.Translate(center.X, center.Y);
			matrix.Rotate(rotation);
			matrix.Translate(-center.X, -center.Y);
			pGraphics.MultiplyTransform(matrix);

			BBPointF[] screenPoints = GraphicUtil.RectangleFToPointFArray(pRect);
			matrix.TransformPoints(screenPoints);

			return GraphicUtil.FindBoundingBoxPoints(screenPoints);
		}

		/// <summary>
		/// Converts a screen point to PDF space of the active page. It subtracts the view offset,
		/// divides by the zoom (context Scale times the base scale), undoes the view rotation and
		/// lets the page apply its own conversion. This integer overload truncates x and y before
		/// that conversion and returns Empty without a context or active page.
		/// </summary>
		public BBPoint ScreenToPDF(BBPoint pScreenPoint)
		{
			if (mDocumentContext == null)
			{
				return BBPoint.Empty;
			}

			Page page = mDocumentContext.ActivePage;

			if (page == null)
			{
				return BBPoint.Empty;
			}

			float x, y;

			// The rotation is reduced modulo 360, and any value other than 90, 180 or 270 uses the
			// unrotated case.
			switch (mDocumentContext.Rotation % 360)
			{
				case 90: // X, Y to Y, -X
				{
					 y = (pScreenPoint.X - mDocumentContext.Offset.X) / (mDocumentContext.Scale * Redline.BaseScaleX);
					x =  (pScreenPoint.Y - mDocumentContext.Offset.Y) / (mDocumentContext.Scale * Redline.BaseScaleY);
				 }
					 break;

				case 180: // X, Y to -X, -Y
					x = page.Width - (pScreenPoint.X - mDocumentContext.Offset.X) / (mDocumentContext.Scale * Redline.BaseScaleX);
					y = (pScreenPoint.Y - mDocumentContext.Offset.Y) / (mDocumentContext.Scale * Redline.BaseScaleY);
					break;

				case 270: // X, Y to -X, -Y
				{
					y = page.Height - (pScreenPoint.X - mDocumentContext.Offset.X) / (mDocumentContext.Scale * Redline.BaseScaleX);
					x = page.Width - (pScreenPoint.Y - mDocumentContext.Offset.Y) / (mDocumentContext.Scale * Redline.BaseScaleY);
				}
					break;

				default:
					// X, Y to X, Y
					x = (pScreenPoint.X - mDocumentContext.Offset.X) / (mDocumentContext.Scale * Redline.BaseScaleX);
					y = page.Height - (pScreenPoint.Y - mDocumentContext.Offset.Y) / (mDocumentContext.Scale * Redline.BaseScaleY);
					break;
			}

			return page.ConvertToPDF((int)x, (int)y);
		}

		public List<BBPointF> ScreenToPDF(List<BBPointF> pPoints)
		{
			List<BBPointF> points = new List<BBPointF>();
			foreach (BBPointF point in pPoints)
			{
				points.Add(ScreenToPDF(point));
			}
			return points;
		}

		/// <summary>
		/// Same mapping as the integer overload, without truncation. Example at rotation 0 with
		/// zoom 2, offset (10, 20) and page height 792: screen (110, 220) gives x = 100/2 = 50 and
		/// y = 792 - 200/2 = 692, because PDF y grows upward.
		/// </summary>
		public BBPointF ScreenToPDF(BBPointF pScreenPoint)
		{
			if (mDocumentContext == null)
			{
				return BBPointF.Empty;
			}

			Page page = mDocumentContext.ActivePage;

			if (page == null)
			{
				return BBPointF.Empty;
			}

			float x, y;

			switch (mDocumentContext.Rotation % 360)
			{
				case 90:
					y = (pScreenPoint.X - mDocumentContext.Offset.X) / (mDocumentContext.Scale * Redline.BaseScaleX);
					x = (pScreenPoint.Y - mDocumentContext.Offset.Y) / (mDocumentContext.Scale * Redline.BaseScaleY);
					break;

				case 180:
					x = page.Width - (pScreenPoint.X - mDocumentContext.Offset.X) / (mDocumentContext.Scale * Redline.BaseScaleX);
					y = (pScreenPoint.Y - mDocumentContext.Offset.Y) / (mDocumentContext.Scale * Redline.BaseScaleY);
					break;

				case 270:
					y = page.Height - (pScreenPoint.X - mDocumentContext.Offset.X) / (mDocumentContext.Scale * Redline.BaseScaleX);
					x = page.Width - (pScreenPoint.Y - mDocumentContext.Offset.Y) / (mDocumentContext.Scale * Redline.BaseScaleY);
					break;

				default:
					x = (pScreenPoint.X - mDocumentContext.Offset.X) / (mDocumentContext.Scale * Redline.BaseScaleX);
					y = page.Height - (pScreenPoint.Y - mDocumentContext.Offset.Y) / (mDocumentContext.Scale * Redline.BaseScaleY);
					break;
			}

			return page.ConvertToPDF(x, y);
		}

		/// <summary>
		/// Maps two opposite corners and rebuilds the rectangle with SetupRect, because a rotated
		/// or flipped mapping can swap which corner is the minimum.
		/// </summary>
		public BBRectangle ScreenToPDF(BBRectangle pScreenRect)
		{
			BBPoint p1 = ScreenToPDF(pScreenRect.Location);
			BBPoint p2 = ScreenToPDF(new BBPoint(pScreenRect.Right, pScreenRect.Bottom));
			return SetupRect(p1, p2);
		}

		public BBRectangleF ScreenToPDF(BBRectangleF pScreenRect)
		{
			BBPointF p1 = ScreenToPDF(pScreenRect.Location);
			BBPointF p2 = ScreenToPDF(new BBPointF(pScreenRect.Right, pScreenRect.Bottom));
			return SetupRect(p1, p2);
		}

		/// <summary>
		/// Turns two corners into a rectangle with positive size: (100, 500) and (300, 200) give x
		/// 100, y 200, width 200 and height 300.
		/// </summary>
		private BBRectangleF SetupRect(BBPointF p1, BBPointF p2) 
		{
			float x = Math.Min(p1.X, p2.X);
			float y = Math.Min(p1.Y, p2.Y);
			float width = Math.Abs(p1.X - p2.X);
			float height = Math.Abs(p1.Y - p2.Y);

			BBRectangleF rt = new BBRectangleF(x, y, width, height);

			return rt;
		}

		private BBRectangle SetupRect(BBPoint p1, BBPoint p2) 
		{
			int x = Math.Min(p1.X, p2.X);
			int y = Math.Min(p1.Y, p2.Y);
			int width = Math.Abs(p1.X - p2.X);
			int height = Math.Abs(p1.Y - p2.Y);
			BBRectangle rt = new BBRectangle(x, y, width, height);
			return rt;
		}

		public BBPointF PDFToScreen(BBPointF pPDFPoint)
		{
			return PDFToScreen(pPDFPoint, mDocumentContext);
		}

		/// <summary>
		/// Reverses ScreenToPDF: the page converts the point out of PDF space, then the coordinates
		/// are scaled by the zoom, turned by the view rotation and shifted by the offset. With the
		/// earlier numbers, PDF (50, 692) gives (50*2+10, (792-692)*2+20) = (110, 220). A null
		/// context gives Empty.
		/// </summary>
		public BBPointF PDFToScreen(BBPointF pPDFPoint, DocumentContext pDocumentContext)
		{
			if (pDocumentContext == null)
			{
				return BBPointF.Empty;
			}

			Page page = pDocumentContext.ActivePage;

			pPDFPoint = page.ConvertFromPDF(pPDFPoint.X, pPDFPoint.Y);
			float x, y;
			switch (pDocumentContext.Rotation % 360)
			{
				case 90: // Y, X
					y = pPDFPoint.X * pDocumentContext.Scale * Redline.BaseScaleX + pDocumentContext.Offset.Y;
					x = pPDFPoint.Y * pDocumentContext.Scale * Redline.BaseScaleY + pDocumentContext.Offset.X;
					return new BBPointF(x, y);

				case 180: // -X, Y
					x = (page.Width - pPDFPoint.X) * pDocumentContext.Scale * Redline.BaseScaleX + pDocumentContext.Offset.X;
					y = pPDFPoint.Y * pDocumentContext.Scale * Redline.BaseScaleY + pDocumentContext.Offset.Y;
					return new BBPointF(x, y);

				case 270:
					y = (page.Width - pPDFPoint.X) * pDocumentContext.Scale * Redline.BaseScaleX + pDocumentContext.Offset.Y;
					x = (page.Height - pPDFPoint.Y) * pDocumentContext.Scale * Redline.BaseScaleY + pDocumentContext.Offset.X;
					return new BBPointF(x, y);

				default: // X, Y to X, Y
					x = pPDFPoint.X * pDocumentContext.Scale * Redline.BaseScaleX + pDocumentContext.Offset.X;
					y = (page.Height - pPDFPoint.Y) * pDocumentContext.Scale * Redline.BaseScaleY + pDocumentContext.Offset.Y;
					return new BBPointF(x, y);
			}
		}

		public BBPoint PDFToScreen(BBPoint pPDFPoint)
		{
			return PDFToScreen(pPDFPoint, mDocumentContext);
		}

		/// <summary>
		/// Integer version: the arithmetic is done in floats and both results are truncated.
		/// </summary>
		public BBPoint PDFToScreen(BBPoint pPDFPoint, DocumentContext pDocumentContext)
		{
			if (pDocumentContext == null)
			{
				return BBPoint.Empty;
			}

			Page page = pDocumentContext.ActivePage;

			pPDFPoint = page.ConvertFromPDF(pPDFPoint.X, pPDFPoint.Y);
			float x, y;
			switch (pDocumentContext.Rotation % 360)
			{
				case 90:
					y = pPDFPoint.X * pDocumentContext.Scale * Redline.BaseScaleX + pDocumentContext.Offset.Y;
					x = pPDFPoint.Y * pDocumentContext.Scale * Redline.BaseScaleY + pDocumentContext.Offset.X;
					return new BBPoint((int)x, (int)y);

				case 180:
					x = (page.Width - pPDFPoint.X) * pDocumentContext.Scale * Redline.BaseScaleX + pDocumentContext.Offset.X;
					y = pPDFPoint.Y * pDocumentContext.Scale * Redline.BaseScaleY + pDocumentContext.Offset.Y;
					return new BBPoint((int)x, (int)y);

				case 270:
					y = (page.Width - pPDFPoint.X) * pDocumentContext.Scale * Redline.BaseScaleX + pDocumentContext.Offset.Y;
					x = (page.Height - pPDFPoint.Y) * pDocumentContext.Scale * Redline.BaseScaleY + pDocumentContext.Offset.X;
					return new BBPoint((int)x, (int)y);

				default:
					x = pPDFPoint.X * pDocumentContext.Scale * Redline.BaseScaleX + pDocumentContext.Offset.X;
					y = (page.Height - pPDFPoint.Y) * pDocumentContext.Scale * Redline.BaseScaleY + pDocumentContext.Offset.Y;
					return new BBPoint((int)x, (int)y);
			}
		}

		/// <summary>
		/// The rectangle conversions map the two corners and normalise them with SetupRect, for the
		/// given context or for the canvas's own.
		/// </summary>
		public BBRectangleF PDFToScreen(BBRectangleF pPDFRect, DocumentContext pDocumentContext)
		{
			BBPointF p1 = PDFToScreen(pPDFRect.Location, pDocumentContext);
			BBPointF p2 = PDFToScreen(new BBPointF(pPDFRect.Right, pPDFRect.Bottom), pDocumentContext);
			return SetupRect(p1, p2);
		}

		public BBRectangleF PDFToScreen(BBRectangleF pPDFRect)
		{
			BBPointF p1 = PDFToScreen(pPDFRect.Location, mDocumentContext);
			BBPointF p2 = PDFToScreen(new BBPointF(pPDFRect.Right, pPDFRect.Bottom), mDocumentContext);
			return SetupRect(p1, p2);
		}

		public BBRectangle PDFToScreen(BBRectangle pPDFRect, DocumentContext pDocumentContext)
		{
			BBPoint p1 = PDFToScreen(pPDFRect.Location, pDocumentContext);
			BBPoint p2 = PDFToScreen(new BBPoint(pPDFRect.Right, pPDFRect.Bottom), pDocumentContext);
			return SetupRect(p1, p2);
		}

		public BBRectangle PDFToScreen(BBRectangle pPDFRect)
		{
			BBPoint p1 = PDFToScreen(pPDFRect.Location, mDocumentContext);
			BBPoint p2 = PDFToScreen(new BBPoint(pPDFRect.Right, pPDFRect.Bottom), mDocumentContext);
			return SetupRect(p1, p2);
		}

		/// <summary>
		/// The whole client area mapped into PDF space of the active page.
		/// </summary>
		public BBRectangleF PDFDisplayRectangle
		{
			get { return ScreenToPDF(new BBRectangleF(0, 0, Width, Height)); }
		}

		/// <summary>
		/// The part of the active page that is on screen, in PDF space: the display rectangle
		/// intersected with the active page's display rectangle from the fit pages. It is Empty
		/// without a context, or when the active page is not among the pages laid out for the
		/// current height.
		/// </summary>
		public BBRectangleF PDFPageViewRectangle
		{
			get
			{
				if (mDocumentContext == null)
				{
					return BBRectangleF.Empty;
				}

				Page page = mDocumentContext.ActivePage;
				BBRectangleF ret = PDFDisplayRectangle;

				List<PageView> pageViews = mDocumentContext.GetFitPages(this.Height);
				foreach (PageView pageView in pageViews)
				{
					if (pageView.Page == page)
					{
						ret.Intersect(ScreenToPDF(pageView.DisplayRectangleF));
						return ret;
					}
				}

				return BBRectangleF.Empty;
			}
		}

		// taken from PDFPageViewRectangle but without the page offsets applied
		// needed for annotation editors
		public BBRectangleF PDFPageViewRectangleNoOffset
		{
			get
			{
				if (mDocumentContext == null)
				{
					return BBRectangleF.Empty;
				}

				Page page = mDocumentContext.ActivePage;
				BBRectangleF ret = PDFDisplayRectangle;

				List<PageView> pageViews = mDocumentContext.GetFitPages(this.Height);
				foreach (PageView pageView in pageViews)
				{
					if (pageView.Page == page)
					{
						ret.Intersect(ScreenToPDF(pageView.DisplayRectangleF));
						// The visible rectangle is then moved back by the page's PageOffset and
						// turned out of the page's own Rotate. Width and height are swapped for 90
						// and 270, and for 0 the y is flipped against the page height.
						BBPointF offset = page.PageOffset;
						switch (page.Rotate)
						{
							case 90:
							{
								BBPointF p = ret.Location;
								ret.X = p.Y - offset.X;
								ret.Y = p.X - offset.Y;
								float lastWidth = ret.Width;
								ret.Width = ret.Height;
								ret.Height = lastWidth;
							}
								break;
							case 180:
								ret.X = offset.X + page.Width - ret.X - ret.Width;
								ret.Y = ret.Y - offset.Y;
								break;
							case 270:
							{
								float lastWidth = ret.Width;
								ret.Width = ret.Height;
								ret.Height = lastWidth;
								BBPointF p = ret.Location;
								ret.X = offset.X + page.Width - p.Y - ret.Width;
								ret.Y = offset.Y + page.Height - p.X - ret.Height;
							}
								break;
							default:
								ret.X = ret.X - offset.X;
								ret.Y = offset.Y + page.Height - ret.Y - ret.Height;
								break;
						}
						return ret;
					}
				}

				return BBRectangleF.Empty;
			}
		}

		/// <summary>
		/// Scrolls so a markup of the shown document can be seen; an annotation of a temp-remote
		/// document counts when its RealDocument is the shown one. Replies are followed up the
		/// InReplyTo chain to the root, stopping at a grouped child, and a grouped child is
		/// replaced by its group parent. The target is the bounding box of that markup's display
		/// path, and other annotations use their rectangle.
		/// </summary>
		public void JumpToMarkup(Annotation pAnnotation)
		{
			if (mDocumentContext == null)
			{
				return;
			}

			bool sameDoc = mDocumentContext.Document == pAnnotation.Document || pAnnotation.Document.IsTempRemote && ((PhantomDocument)pAnnotation.Document).RealDocument == mDocumentContext.Document;

			if (!sameDoc)
			{
				return;
			} 

			BBRectangleF rect = BBRectangleF.Empty;

			AnnotationMarkup am = pAnnotation as AnnotationMarkup;
			while (am != null &&
				!am.IsGroupedChild &&
				am.InReplyTo != null)
			{
				am = am.InReplyTo;
			}

			if (am != null)
			{
				if (am.IsGroupedChild)
				{
					am = am.GroupParent as AnnotationMarkup;
				}

				pAnnotation = am;

				BBPointF[] points = mDocumentContext.GetAnnotationDisplayPath(am);
				rect = GraphicUtil.FindBoundingBoxPoints(points);
			}
			else
			{
				rect = mDocumentContext.GetAnnotationRect(pAnnotation);
			}

			// Centring is used only for markups and not in fit-width; otherwise JumpToRectangle
			// shifts the offset just enough. The markup's 3D view, if any, is made current
			// afterwards.
			bool center = mDocumentContext.ScaleType != ZoomFitEnu.Width && pAnnotation is AnnotationMarkup;
			JumpToRectangle(pAnnotation.Page, rect, center, false);
			TryJumpToMarkupInAnnotation3DView(am);
		}

		/// <summary>
		/// Makes the markup's saved 3D view current in its annotation's control; returns false when
		/// the markup has no 3D view or its 3D annotation has no control.
		/// </summary>
		public bool TryJumpToMarkupInAnnotation3DView(AnnotationMarkup pAnnMarkup) 
		{
			if (pAnnMarkup != null && pAnnMarkup.View3D != null) 
			{
				BB3DControl control;
				if (m3DControls.TryGetValue(pAnnMarkup.Annotation3D, out control)) 
				{
					control.Scene.SetAsCurrentView(pAnnMarkup.View3D, true);
					return true;
				}
			}
			return false;
		}

		public bool TryJumpToAnnotaton3DView(DradeZa.Annotations.Annotation3D pAnn3D, DradeZa.PDFGraphics3D.View3D pView3D) 
		{
			BB3DControl control;
			if (m3DControls.TryGetValue(pAnn3D, out control)) 
			{
				control.Scene.SetAsCurrentView(pView3D, true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Switches to the page if needed. When the rectangle is already fully on screen it does
		/// nothing more, apart from the optional refresh. A rectangle larger than the canvas is
		/// zoomed to, and pCenter re-centres at the current scale. Otherwise each overflowing edge
		/// is brought in with a margin of 36 times the base scale.
		/// </summary>
		public void JumpToRectangle(Page pPage, BBRectangleF pRectangle, bool pCenter, bool pRefresh)
		{
			if (mDocumentContext == null) return;

			if (pPage != mDocumentContext.ActivePage)
			{
				mDocumentContext.SetPage(pPage.Index, false);
			}

			BBRectangleF screenRect = PDFToScreen(pRectangle);

			BBRectangleF bounds = new BBRectangleF(0, 0, Width , Height);

			// Check if the rectangle is already on the screen.
			if (bounds.Contains(screenRect)) 
			{
				if (pRefresh) 
				{
					Redline.Core.DoViewRefresh(Redline.Core.ActiveDocument);
				}
				return;
			}

			float diffWidth = bounds.Width - screenRect.Width;
			float diffHeight = bounds.Height - screenRect.Height;

			// Check if the screenRect is too large to fit on the screen
			// Try to zoom to the screenRect
			if (diffWidth < 0 || diffHeight < 0) 
			{
				ZoomToRectangle(screenRect);
				return;
			}
			// keep existing zoom and only re-center
			if (pCenter)
			{
				mDocumentContext.PageCenterPoint(new BBPointF(pRectangle.X + pRectangle.Width / 2f, pRectangle.Y + pRectangle.Height / 2f), mDocumentContext.Scale, pRefresh);
				return;				
			}

			//Check and adjust the offset
			BBPointF offset = mDocumentContext.Offset;
			// Example with base scale 1: screenRect.X of -50 adds 86 to offset.X, so the
			// rectangle's left edge lands at 36.
			if (screenRect.X < 0) 
			{
				offset.X += (-screenRect.X + 36 * Redline.BaseScaleX);
			}
			if (screenRect.Y < 0) 
			{
				offset.Y += (-screenRect.Y + 36 * Redline.BaseScaleY);
			}

			if (screenRect.X + screenRect.Width > bounds.Width) 
			{
				offset.X -= (screenRect.X + screenRect.Width - bounds.Width + 36 * Redline.BaseScaleX);
			}

			if (screenRect.Y + screenRect.Height > bounds.Height) 
			{
				offset.Y -= (screenRect.Y + screenRect.Height - bounds.Height + 36 * Redline.BaseScaleY);
			}
			mDocumentContext.SetOffset(offset, pRefresh);
		}

		/// <summary>
		/// Zooms so the markup fills the view with padding, together with its popup when that is
		/// open. The markup is resolved to its root or group parent as in JumpToMarkup, but here
		/// the page switch comes before that.
		/// </summary>
		public void ZoomFitMarkup(Annotation pAnnotation, bool pRefresh)
		{
			if (mDocumentContext == null) 
			{
				return;
			}

			bool sameDoc = mDocumentContext.Document == pAnnotation.Document || pAnnotation.Document.IsTempRemote && ((PhantomDocument)pAnnotation.Document).RealDocument == mDocumentContext.Document;

			if (!sameDoc) 
			{
				return;
			}

			if (pAnnotation.Page != mDocumentContext.ActivePage) 
			{
				mDocumentContext.SetPage(pAnnotation.Page.Index, false);
			}

			BBRectangleF rect = BBRectangleF.Empty;

			AnnotationMarkup am = pAnnotation as AnnotationMarkup;

			while (am != null && !am.IsGroupedChild && am.InReplyTo != null)
			{
				am = am.InReplyTo;
			}

			if (am != null)
			{
				if (am.IsGroupedChild)
				{
					am = am.GroupParent as AnnotationMarkup;
				}

				BBPointF[] points = mDocumentContext.GetAnnotationDisplayPath(am);

				// The corners of an open popup are added to the path, so the zoom keeps the popup
				// in view as well.
				if (am.Popup != null && am.Popup.Open)
				{
					BBRectangleF popupRect = mDocumentContext.GetAnnotationRect(am.Popup);

					List<BBPointF> ps = new List<BBPointF>(points);

					ps.Add(new BBPointF(popupRect.Left, popupRect.Top));
					ps.Add(new BBPointF(popupRect.Right, popupRect.Bottom));

					points = ps.ToArray();

				}

				rect = GraphicUtil.FindBoundingBoxPoints(points);
			}
			else
			{
				rect = mDocumentContext.GetAnnotationRect(pAnnotation);
			}

			BBRectangleF screenRect = PDFToScreen(rect);

			// One third of the screen width and height is passed to Inflate before zooming, which
			// keeps the markup off the canvas edges.
			float padX = screenRect.Width / 3f;
			float padY = screenRect.Height / 3f;
			screenRect.Inflate(padX, padY);

			ZoomToRectangle(screenRect);

			TryJumpToMarkupInAnnotation3DView(am);
		}

		/// <summary>
		/// These three short overloads return when the canvas has no context and otherwise pass on;
		/// the second one still fits the context it is given.
		/// </summary>
		public void ZoomFit(ZoomFitEnu pZoomFit)
		{
			if (mDocumentContext == null) return;
			ZoomFit(pZoomFit, mDocumentContext, false);
		}

		public void ZoomFit(ZoomFitEnu pZoomFit, DocumentContext pDocumentContext)
		{
			if (mDocumentContext == null) return;
			ZoomFit(pZoomFit, pDocumentContext, false);
		}

		public void ZoomFit(ZoomFitEnu pZoomFit, bool pKeepOffset)
		{
			if (mDocumentContext == null) return;		
			ZoomFit(pZoomFit, mDocumentContext, pKeepOffset);
		}

		/// <summary>
		/// Works out the scale for the fit type from the laid-out document size, then the offset,
		/// and applies both without refresh. The view is refreshed only when refresh is not
		/// suspended and the context is the canvas's own; Custom changes nothing.
		/// </summary>
		public void ZoomFit(ZoomFitEnu pZoomFit, DocumentContext pDocumentContext, bool pKeepOffset)
		{
			Page page = pDocumentContext.ActivePage;
			float documentWidth = 0;
			float documentHeight = 0;

			float offsetX = 5;
			float offsetY = 5;
			float pageViewPadding = 10;
			float paddingY = 10;
			float facingPageExtraPaddingX = 0;

			switch (pDocumentContext.PageLayout)
			{
				case PageLayoutEnum.SinglePage:
				case PageLayoutEnum.OneColumn:
				case PageLayoutEnum.None:
					// Single-page and one-column layouts use the context's whole width and height.
					documentWidth = pDocumentContext.Width * Redline.BaseScaleX;
					documentHeight = pDocumentContext.Height * Redline.BaseScaleY;
					break;

				case PageLayoutEnum.TwoPageRight:
				case PageLayoutEnum.TwoColumnRight:
				case PageLayoutEnum.TwoPageLeft:
				case PageLayoutEnum.TwoColumnLeft:
				{
					// Facing layouts use twice the largest page width and the largest height,
					// swapped for 90 and 270, with 20 pixels of horizontal padding and 10 more
					// between the pages. Starting at a tiny value instead of 0 keeps the size
					// above zero even with no fit pages.
					float maxPageWidth = 0.0001f;
					float maxPageHeight = 0.0001f;
					List<PageView> lstPageView = pDocumentContext.GetFitPages();
					foreach (PageView pageView in lstPageView)
					{
						Page lstPage = pageView.Page;
						if (lstPage.Width > maxPageWidth)
							maxPageWidth = lstPage.Width;
						if (lstPage.Height > maxPageHeight)
							maxPageHeight = lstPage.Height;
					}

					switch (pDocumentContext.Rotation)
					{
						case 0:
						case 180:
							documentWidth = maxPageWidth * Redline.BaseScaleX * 2;
							documentHeight = maxPageHeight * Redline.BaseScaleY;
							break;

						case 90:
						case 270:
							documentHeight = maxPageWidth * Redline.BaseScaleX;
							documentWidth = maxPageHeight * Redline.BaseScaleY * 2;
							break;
					}

					pageViewPadding = 20;
					facingPageExtraPaddingX = 10;
				}             
					break;
			}

			// Guard against divide by 0
			if (documentWidth == 0 || documentHeight == 0) { return; }

			float scale = 1.0f; 
			// Example for one column on a 1000x800 canvas with a 600x3000 document: scaleW =
			// 990/600 = 1.65 and scaleH = 790/3000 ≈ 0.263. Fit page takes 0.263, so the
			// 158-pixel-wide content is centred at offsetX ≈ 421, and offsetY = (800 - 790)/2 = 5.
			// Fit width takes 1.65 and keeps the offsets at 5, 5.
			float scaleW = (Width - pageViewPadding) / documentWidth;
			float scaleH = (Height - paddingY) / documentHeight;

			// Determine the scale based on ZoomFitEnu
			switch (pZoomFit)
			{
				case ZoomFitEnu.Page:
					scale = Math.Min(scaleW, scaleH);
					float contentWidth = scale * documentWidth + facingPageExtraPaddingX;
					offsetX = (Width - contentWidth) / 2;

					float contentHeight = scale * documentHeight;
					offsetY = (Height - contentHeight) / 2;
					break;

				case ZoomFitEnu.Width:
					scale = scaleW;
					break;

				case ZoomFitEnu.Height:
					scale = scaleH;
					break;

				case ZoomFitEnu.Actual:
					scale = 1.0f;
					break;

				case ZoomFitEnu.Custom:
					return;
			}

			//Set a padding offset between facing pages here
			//because we need to know the scale
			int pad = 0;
			
			// In facing layouts the offset is moved so the active page takes its slot. pad is 1
			// for the Right variants and 0 for the Left ones, and when the page index parity
			// equals pad, offsetX grows by half the two-page width plus 10. Otherwise actual size
			// puts offsetX at 5, and the other fits centre the content and then shift it by half
			// the content width minus the active page's scaled width.
			if (pDocumentContext.PageLayout == PageLayoutEnum.TwoPageRight || pDocumentContext.PageLayout == PageLayoutEnum.TwoPageLeft || 
				pDocumentContext.PageLayout == PageLayoutEnum.TwoColumnRight || pDocumentContext.PageLayout == PageLayoutEnum.TwoColumnLeft)
			{
				if (pDocumentContext.PageLayout == PageLayoutEnum.TwoPageRight || pDocumentContext.PageLayout == PageLayoutEnum.TwoColumnRight)
				{
					pad = 1;
				}	

				if (page.Index % 2 == pad)
				{
					float pageWidth = scale * documentWidth;
					offsetX += (pageWidth / 2) + 10;
				}
				else if (pZoomFit == ZoomFitEnu.Actual)
				{
					offsetX = 5;
				}
				else
				{
					switch (pDocumentContext.Rotation)
					{
						case 0:
						case 180:
						{
							float previousPageWidth = scale * documentWidth / 2;
							float pagewidth = scale * page.Width * Redline.BaseScaleX;
							float contentWidth2 = scale * documentWidth + facingPageExtraPaddingX;
							offsetX = (Width - contentWidth2) / 2;
							offsetX += (previousPageWidth - pagewidth);
						}
							break;

						case 90:
						case 270:
						{
							float previousPageWidth = scale * documentWidth / 2;
							float pagewidth = scale * page.Height * Redline.BaseScaleX;
							float contentWidth2 = scale * documentWidth + facingPageExtraPaddingX;
							offsetX = (Width - contentWidth2) / 2;
							offsetX += previousPageWidth - pagewidth;
						}
							break;
					}
				}
			}

			// Keeping the offset rescales the vertical position in proportion to the new scale,
			// unless it is exactly at the 5-pixel top; offset.Y -400 at scale 1 becomes -600 at
			// scale 1.5. The horizontal offset is always worked out again.
			if (pKeepOffset)
			{
				switch (pZoomFit)
				{
					case ZoomFitEnu.Page:
					case ZoomFitEnu.Width:
					case ZoomFitEnu.Height:
					{
						BBPointF offset = pDocumentContext.Offset;
						if (!BBMath.Equals(offset.Y, 5))
						{
							float lastScale = pDocumentContext.Scale;
							offsetY = offset.Y / lastScale * scale;
						}
					}
						break;
				}
			}

			pDocumentContext.SetOffset(new BBPointF(offsetX, offsetY), false);
			pDocumentContext.SetScale(scale, pZoomFit, false);
			if (!mRefreshSuspended && mDocumentContext == pDocumentContext)
			{
				Redline.Core.DoViewRefresh(DocumentView);
			}
		}

		/// <summary>
		/// Dividing by the current scale turns pFactor into an absolute target scale. At scale 2, a
		/// pFactor of 1.5 becomes 0.75 and the result is scale 1.5, within the zoom limits.
		/// </summary>
		public void ZoomToCenterScreen(float pFactor)
		{
			if (mDocumentContext == null) return;
			BBPointF p = new BBPointF(Width / 2f, Height / 2f);
			// Protect against excessive zoom ins when cumulative factors make it to see the actual size of the document
			// (caused by a zoomCenter call followed by a ZoomRefresh call)
			// To do so, divide pFactor by the current level of zoom
			// since the way this method works is to zoom IN
			pFactor /= mDocumentContext.Scale;
			ZoomToPoint(p, pFactor);
		}

		/// <summary>
		/// Zoom to an absolute level within a factor of the current zoom
		/// Example: pFactor = 2 indicates that the zoomed level will be twice the current level.
		/// 
		/// This therefore hides the level of zoom at which this function
		/// is successfully called
		/// </summary>
		/// <param name="pPoint"></param>
		/// <param name="pFactor"></param>
		public void ZoomToPoint(BBPointF pPoint, float pFactor)
		{
			if (mDocumentContext == null) return;

			// The zoom range is enforced on the way in (the MaximumZoom preference) and on the way
			// out (0.0625), and the factor is worked out again from the clamped scale. Example:
			// scale 0.1 with factor 0.5 would give 0.05, so the scale becomes 0.0625 and the
			// factor 0.625.
			float newScale = mDocumentContext.Scale * pFactor;
			// Max control
			// Protect against excessive zoom ins (causes straight line to appear as a zig zag)
			if (newScale > APreferences.Keg.MaximumZoom && pFactor > 1)
			{
				newScale = APreferences.Keg.MaximumZoom;
				pFactor = newScale / mDocumentContext.Scale;
			}
			// Min control
			// Protect against excessive zoom outs (causes page to infinitely get smaller and smaller)
			if (newScale < 0.0625f && pFactor < 1)
			{
				newScale = 0.0625f;
				pFactor = newScale / mDocumentContext.Scale;
			}
			//Compute the offset that make the given point centering

			float pX = (float)pPoint.X - mDocumentContext.Offset.X;
			float pY = (float)pPoint.Y - mDocumentContext.Offset.Y;
			BBPointF offset = new BBPointF(mDocumentContext.Offset.X - (pX * pFactor - pX),
				mDocumentContext.Offset.Y - (pY * pFactor - pY));

			mDocumentContext.SetOffset(offset, false);
			mDocumentContext.SetScale(newScale, ZoomFitEnu.Custom, false);

			if (!mRefreshSuspended)
				LightRefresh(true);
		}

		public void ZoomToRectangle(BBRectangleF pRectangle, DocumentContext pDocumentContext)
		{
			ZoomToRectangle(pRectangle, pDocumentContext, true);
		}

		public void ZoomToRectangle(BBRectangleF pRectangle)
		{
			ZoomToRectangle(pRectangle, mDocumentContext, true);
		}

		/// <summary>
		/// Zoom to an absolute size (taking current zoom into account)
		/// Example: pointA in rectangle, pointB diagonal to pointA, 
		/// pRectangle contains area of pointA and pointB
		/// 
		/// This therefore hides the level of zoom at which this function
		/// is successfully called
		/// </summary>
		public void ZoomToRectangle(BBRectangle pRectangle)
		{
			ZoomToRectangle((BBRectangleF)pRectangle, mDocumentContext);
		}

		/// <summary>
		/// Scales by the smaller of the two canvas-to-rectangle ratios, works the factor out again
		/// from the scale the context reports afterwards, and centres the rectangle. Example:
		/// canvas 800x600, rectangle 200x100 at (100, 100), offset 0 and scale 1 give factor 4, a
		/// new size of 800x400 and offset (-400, -300), so the rectangle spans x 0 to 800 and y 100
		/// to 500.
		/// </summary>
		public void ZoomToRectangle(BBRectangleF pRectangle, DocumentContext pDocumentContext, bool pRefresh) 
		{
			if (pDocumentContext == null) { return; }

			float screenRatioW = Width / pRectangle.Width;
			float screenRatioH = Height / pRectangle.Height;
			float factor = Math.Min(screenRatioW, screenRatioH);

			float previousScale = pDocumentContext.Scale;

			pDocumentContext.SetScale(pDocumentContext.Scale * factor, ZoomFitEnu.Custom, false);

			factor = pDocumentContext.Scale / previousScale;

			float newWidth = pRectangle.Width * factor;
			float newHeight = pRectangle.Height * factor;

			//Compute the offset based on two variable move of the center of rectangle
			//and to guarantee the rectangle can be showed fully, keep two directions' margin space are equal
			float offsetX = (pRectangle.X - pDocumentContext.Offset.X) * factor - (Width - newWidth) / 2;
			float offsetY = (pRectangle.Y - pDocumentContext.Offset.Y) * factor - (Height - newHeight) / 2;

			pDocumentContext.SetOffset(new BBPointF(-offsetX, -offsetY), pRefresh);
		}

		#endregion public methods
		#region protected/private methods
		/// <summary>
		/// When a visible 3D control covers the whole canvas, a repaint of the canvas itself is
		/// posted with BeginInvoke and runs after the current message.
		/// </summary>
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);

			bool repaintCanvas = false;
			foreach (BB3DControl pControl in m3DControls.Values) 
			{
				if (pControl.Visible && pControl.Left <= 0 && pControl.Top <= 0
					&& pControl.Right >= Width && pControl.Bottom >= Height)
				{
					repaintCanvas = true;
					break;
				}
			}

			if (repaintCanvas)
			{
				BeginInvoke(new MethodInvoker(RepaintCanvas));
			}
		}

		/// <summary>
		/// Calls OnPaint directly on a fresh Graphics, with an empty clip rectangle in the event
		/// arguments.
		/// </summary>
		private void RepaintCanvas()
		{
			using (Graphics g = CreateGraphics())
			{
				OnPaint(new PaintEventArgs(g, Rectangle.Empty));
			}
		}

		/// <summary>
		/// Raised at the end of each paint that draws a page, over the page and the interaction's
		/// marks, for the layers drawn over the canvas.
		/// </summary>
		public event PaintEventHandler PaintOverlay;

		/// <summary>
		/// Paints in this order: buffer, crosshairs, the input manager's marks, then the
		/// PaintOverlay listeners. Without a buffer, context or active page, or while the core or
		/// the document is closing, the canvas is only cleared to the panel background. Exceptions
		/// are reported and not rethrown.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (SuspendDraw)
				return;
			try
			{
				if (mDrawBuffer != null && !Redline.Core.Closing && mDocumentContext != null && !mDocumentContext.Document.IsClosing && mDocumentContext.ActivePage != null)
				{
					mDrawBuffer.Paint(e);
					// Draw Crosshairs?
					if (Redline.Core.Container.DrawCrosshairs && mMouseInside)
					{
						DrawCrosshairs(e.Graphics);
					}
					Redline.Core.InputManager.Paint(this, e.Graphics);
					PaintOverlay?.Invoke(this, e);
				}
				else
				{
					e.Graphics.Clear(ColorUtil.BB_COLOR_TABLE.PanelBackground);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Left empty: OnPaint covers every pixel, either from the buffer or with Clear, so no
		/// background is erased first.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) { }

		/// <summary>
		/// Each crosshair position is drawn a second time before the point changes or the mouse
		/// leaves. DrawCrosshairs draws in the raster mode marked Invert, so the second pass takes
		/// the lines off again.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			mMouseInside = true;
			if (Redline.Core.Container.DrawCrosshairs)
			{
				Graphics g = CreateGraphics();
				DrawCrosshairs(g);
				g.Dispose();
			}
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			mMouseInside = false;
			if (Redline.Core.Container.DrawCrosshairs)
			{
				Graphics g = CreateGraphics();
				DrawCrosshairs(g);
				g.Dispose();
			}
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Handles the input manager's mouse moves, not the control's own. It draws at the old
		/// point, stores the new point and draws there.
		/// </summary>
		private void OnCrosshairsMouseMove(object pSender, MouseEventArgs pE)
		{
			if (Redline.Core.Container.DrawCrosshairs && mMouseInside)
			{
				Graphics g = CreateGraphics();
				DrawCrosshairs(g);
				mCrosshairPoint = pE.Location;
				DrawCrosshairs(g);
				g.Dispose();
			}
		}

		/// <summary>
		/// Draws a vertical and a horizontal line through mCrosshairPoint across the whole canvas,
		/// straight onto the device context, with a one-pixel pen in the snap colour. The old pen
		/// is selected back before the device context is released and the new pen deleted, because
		/// GDI should not delete an object still selected into a device context.
		/// </summary>
		private void DrawCrosshairs(Graphics pGraphics)
		{
			IntPtr pen = GDI32.CreatePen(0, 1, System.Drawing.ColorTranslator.ToWin32(APreferences.Keg.SnapColor.ToGDIColor()));
			IntPtr hdc = pGraphics.GetHdc();
			IntPtr oldPen = GDI32.SelectObject(hdc, pen);
			GDI32.SetROP2(hdc, 10); //Invert
			GDI32.MoveToEx(hdc, mCrosshairPoint.X, 0, IntPtr.Zero);
			GDI32.LineTo(hdc, mCrosshairPoint.X, Height);
			GDI32.MoveToEx(hdc, 0, mCrosshairPoint.Y, IntPtr.Zero);
			GDI32.LineTo(hdc, Width, mCrosshairPoint.Y);
			GDI32.SelectObject(hdc, oldPen);
			pGraphics.ReleaseHdc(hdc);
			GDI32.DeleteObject(pen);
		}

		/// <summary>
		/// Does nothing when the context is unchanged. Otherwise it disposes the old draw buffer,
		/// unloads the 3D controls whose annotations are not in the new document (all of them for
		/// null), builds a buffer for the new context with the shared render options, and refreshes
		/// unless suspended.
		/// </summary>
		public void UpdateDocumentContext(DocumentContext pDocumentContext)
		{
			if (mDocumentContext != pDocumentContext)
			{
				if (mDrawBuffer != null)
				{
					mDrawBuffer.Dispose();
					mDrawBuffer = null;
				}
				List<Annotation3D> lstCheck = new List<Annotation3D>(m3DControls.Keys);
				foreach (Annotation3D annotation3D in lstCheck) 
				{
					if (pDocumentContext == null || pDocumentContext.Document != annotation3D.Document) 
					{
						this.Unload3DControlIfHidden(annotation3D, true);
					}
				}

				mDocumentContext = pDocumentContext;
				if (mDocumentContext != null)
				{
					mDrawBuffer = new DrawBuffer(this, sRenderBest, sRenderSmooth, APreferences.Keg.RenderRate);
					if (!mRefreshSuspended)
					{
						Redline.Core.DoViewRefresh(mDocumentView);
					}
				}
			}
		}

		/// <summary>
		/// Removes and disposes a 3D control unless its page is among the laid-out pages; a forced
		/// unload skips that check. If the control's annotation owns the active scene, the scene is
		/// cleared first. Any exception is swallowed, so a failed unload leaves whatever state it
		/// had reached.
		/// </summary>
		private void Unload3DControlIfHidden(Annotation3D pAnnotation3D, bool pForceUnload) 
		{
			try
			{
				BB3DControl pControl = null;
				if (m3DControls.TryGetValue(pAnnotation3D, out pControl)) 
				{
					bool pageVisible = false;
					if (mDocumentContext != null && !pForceUnload) 
					{
						List<PageView> pageViews = mDocumentContext.GetFitPages(Height);
						foreach (PageView pageView in pageViews) 
						{
							// The assignment inside the condition both records and tests the
							// match, and the loop stops at the first page that matches.
							if (pageVisible = pageView.Page == pAnnotation3D.Page) break;
						}
					}

					if (!pageVisible) 
					{
						if (mDocumentContext != null && mDocumentContext.ActiveScene3D != null && mDocumentContext.ActiveScene3D.Annotation3D == pAnnotation3D)
							mDocumentContext.ActiveScene3D = null;

						m3DControls.Remove(pAnnotation3D);
						Controls.Remove(pControl);
						pControl.LoadStatus = A3DRenderer.Load3DStatus.Start;
						pControl.StopSettlingTimer();
						pControl.SafeDispose();
						pControl = null;
					}
				}
			} 
			catch 
			{
			}
		}

		/// <summary>
		/// Removal without checks, used when 3D rendering is off or a control is reset. Unlike
		/// Unload3DControlIfHidden, it leaves the active scene as it is and lets exceptions
		/// through.
		/// </summary>
		private void Remove3DControl(Annotation3D pAnnotation3D) 
		{
			BB3DControl pControl = null;
			if (pAnnotation3D != null && m3DControls.TryGetValue(pAnnotation3D, out pControl) && pControl != null) 
			{
				m3DControls.Remove(pAnnotation3D);
				Controls.Remove(pControl);
				pControl.LoadStatus = A3DRenderer.Load3DStatus.Start;
				pControl.StopSettlingTimer();
				pControl.SafeDispose();
				pControl = null;
			}
		}

		/// <summary>
		/// In single-page layout each page switch refits the size, or marks the refit for
		/// EndRefresh while suspended. The 3D controls of the switched document are queued for a
		/// visibility check with BeginInvoke, so the check runs after the current message.
		/// </summary>
		private void OnPageChange(DocumentContext pDocumentContext)
		{
			if (pDocumentContext != null && pDocumentContext.PageLayout == PageLayoutEnum.SinglePage)
			{
				if (mRefreshSuspended)
				{
					mRefreshSizePending = true;
				}
				else
				{
					RefreshSize(true);
				}
			}
			if (m3DControls.Count > 0)
			{
				List<Annotation3D> lstCheck = new List<Annotation3D>(m3DControls.Keys);
				foreach (Annotation3D annotation3D in lstCheck)
				{
					if (pDocumentContext == null || pDocumentContext.Document == annotation3D.Document)
					{
						this.BeginInvoke(new UnloadAnnotation3DControlHandler(this.Unload3DControlIfHidden), new object[] { annotation3D, false });
					}
				}
			}
		}

		/// <summary>
		/// Only the canvas showing the closed context reacts; it force-unloads the controls of that
		/// context's document.
		/// </summary>
		private void OnDocumentContextClosed(DocumentContext pDocumentContext)
		{
			if (pDocumentContext == mDocumentContext && m3DControls.Count > 0)
			{
				List<Annotation3D> lstCheck = new List<Annotation3D>(m3DControls.Keys);
				foreach (Annotation3D annotation3D in lstCheck)
				{
					if (pDocumentContext == null || pDocumentContext.Document == annotation3D.Document)
					{
						this.Unload3DControlIfHidden(annotation3D, true);
					}
				}
			}
		}

		/// <summary>
		/// Queues a forced unload; BeginInvoke needs the control's window handle to exist.
		/// </summary>
		public void Unload3DControl(Annotation3D pAnnotation3D)
		{
			this.BeginInvoke(new UnloadAnnotation3DControlHandler(Unload3DControlIfHidden), new object[] { pAnnotation3D, true });
		}

		private delegate void UnloadAnnotation3DControlHandler(Annotation3D pAnnotation3D, bool pForceUnload);

		/// <summary>
		/// After annotations load or are rebuilt, the existing controls are moved onto the new
		/// annotation instances.
		/// </summary>
		private void OnAnnotationsLoaded(Document pDocument)
		{
			if (Document.IsLoaded(pDocument))
			{
				Relink3DControls(pDocument);
			}
		}

		private void OnAnnotationsRebuild(Document pDocument, string pLegacyFilepath) 
		{
			Relink3DControls(pDocument);
		}

		/// <summary>
		/// Deleting a 3D annotation of the shown document queues the unload of its control.
		/// </summary>
		private void OnAnnotationDelete(Annotation pAnnotation)
		{
			if (pAnnotation is Annotation3D && mDocumentContext != null && pAnnotation.Document == mDocumentContext.Document) 
			{
				Unload3DControl(pAnnotation as Annotation3D);
			}
		}

		/// <summary>
		/// For each control of the shown document, Find looks up the matching annotation on the
		/// same page index in the document catalog. If a different instance is found, it takes over
		/// the control: any control already under the new key is removed and disposed, the control
		/// is relinked and moved to the new key, and it becomes the active scene if its old
		/// annotation was active. A missing annotation or an out-of-range page unloads the control.
		/// </summary>
		private void Relink3DControls(Document pDocument) 
		{
			if (mDocumentContext != null && pDocument == mDocumentContext.Document && m3DControls.Count > 0)
			{
				List<Annotation3D> lstCheck = new List<Annotation3D>(m3DControls.Keys);
				foreach (Annotation3D annotation3D in lstCheck)
				{
					if (pDocument != null && pDocument.DocCatalog != null && annotation3D != null 
						&& annotation3D.Page != null && pDocument.DocCatalog.Pages.Count > annotation3D.Page.Index 
						&& annotation3D.Page.Index >= 0) 
					{
						Page pPage = pDocument.DocCatalog.Pages[annotation3D.Page.Index];
						Annotation3D pAnnotation3D = pPage.Annotations.Find(annotation3D) as Annotation3D;
						if (pAnnotation3D != null) 
						{
							if (pAnnotation3D != annotation3D) 
							{
								BB3DControl pControl;
								if (m3DControls.TryGetValue(pAnnotation3D, out pControl)) 
								{
									Controls.Remove(pControl);
									pControl.LoadStatus = A3DRenderer.Load3DStatus.Start;
									pControl.SafeDispose();
									pControl = null;
								}
								BB3DControl pControl3D = m3DControls[annotation3D];
								pControl3D.LinkToAnnotation(pAnnotation3D);
								m3DControls[pAnnotation3D] = m3DControls[annotation3D];
								m3DControls.Remove(annotation3D);
								if (mDocumentContext.ActiveAnnotation3D == annotation3D)
									mDocumentContext.ActiveScene3D = pControl3D.Scene;
							}
						}
						else
						{
							this.Unload3DControlIfHidden(annotation3D, true);
						}
					}
					else 
					{
						this.Unload3DControlIfHidden(annotation3D, true);
					}
				}
			}
		}

		/// <summary>
		/// A page leaving view force-unloads every control whose annotation is on that page object.
		/// </summary>
		private void OnPageNotVisible(Page pPage)
		{
			if (pPage != null && m3DControls.Count > 0)
			{
				List<Annotation3D> lstCheck = new List<Annotation3D>(m3DControls.Keys);
				foreach (Annotation3D annotation3D in lstCheck)
				{
					if (pPage == annotation3D.Page)
					{
						this.Unload3DControlIfHidden(annotation3D, true);
					}
				}
			}
		}

		/// <summary>
		/// DisposeReferences runs on every 3D control, even when the closing document is not the
		/// one shown. Only for the shown document are the active and focused annotations cleared,
		/// the context dropped and the draw buffer disposed.
		/// </summary>
		public void ProcessDocClose(Document pDocument)
		{
			foreach (BB3DControl pBB3DControl in m3DControls.Values)
			{
				pBB3DControl.DisposeReferences();
			}
			if (mDocumentContext != null && mDocumentContext.Document == pDocument)
			{
				mDocumentContext.ActiveAnnotation = null;
				mDocumentContext.ClearFocusedAnnotation();
				mDocumentContext = null;
				if (mDrawBuffer != null)
				{
					mDrawBuffer.Dispose();
					mDrawBuffer = null;
				}
			}
		}

		/// <summary>
		/// Applies the opening zoom preference, where 1 means fit width, 2 actual size and any
		/// other value fit page. One-column and two-column layouts read DocumentContinuousDisplay,
		/// and every other layout reads DocumentSingleDisplay.
		/// </summary>
		public void ProcessZoomOpen(DocumentContext pDocumentContext)
		{
			if (pDocumentContext != null)
			{
				// Restore the last zoom level if the setting is on.
				// 0: fit page, 1: fit width, 2: actual size
				switch (pDocumentContext.PageLayout)
				{
					case PageLayoutEnum.OneColumn:
					case PageLayoutEnum.TwoColumnRight:
					case PageLayoutEnum.TwoColumnLeft:
						switch ((int)APreferences.Keg.DocumentContinuousDisplay)
						{
							case 1:
								ZoomFit(ZoomFitEnu.Width, pDocumentContext, false);
								break;
							case 2:
								ZoomFit(ZoomFitEnu.Actual, pDocumentContext, false);
								break;
							default:
								ZoomFit(ZoomFitEnu.Page, pDocumentContext, false);
								break;
						}
						break;
					default:
						switch ((int)APreferences.Keg.DocumentSingleDisplay)
						{
							case 1:
								ZoomFit(ZoomFitEnu.Width, pDocumentContext, false);
								break;
							case 2:
								ZoomFit(ZoomFitEnu.Actual, pDocumentContext, false);
								break;
							default:
								ZoomFit(ZoomFitEnu.Page, pDocumentContext, false);
								break;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Suspends refresh; within this class only ResetRefresh and EndRefresh clear it again.
		/// </summary>
		private void OnRedlineClosing()
		{
			this.mRefreshSuspended = true;
		}

		internal void InvalidateIfNotSuspended()
		{
			if (mRefreshSuspended) return;
			Invalidate();
		}
		#endregion



		#region Event Handlers
		/// <summary>
		/// Clearing ActiveControl takes focus away from any child control, such as a 3D control,
		/// before the view is activated. The mouse event goes to the input manager only on the
		/// ordinary path; on the pointer path, mouse input arrives as pointer messages in WndProc.
		/// </summary>
		private void OnCanvasMouseDown(object pSender, MouseEventArgs pE) 
		{
			ActiveControl = null;

			Redline.Core.GetFocusedControl();
			Redline.Core.DoActivate(mDocumentView);

			if (mDocumentContext == null) { return; }
			if (!UsePointerApi)
			{
				Redline.Core.InputManager.MouseDown(pE);
			}
		}

		private void OnCanvasMouseUp(object pSender, MouseEventArgs pE)
		{
			if (mDocumentContext == null) { return; }
			if (!UsePointerApi)
			{
				Redline.Core.InputManager.MouseUp(pE);
			}
		}

		private void OnCanvasMouseMove(object pSender, MouseEventArgs pE)
		{
			if (mDocumentContext == null)
			{
				return;
			}
			if (!UsePointerApi)
			{
				Redline.Core.InputManager.MouseMove(this, pE);
			}
		}

		private void OnCanvasMouseWheel(object pSender, MouseEventArgs pE)
		{
			if (mDocumentContext == null)
			{
				return;
			}
            // The wheel is the exception: on the pointer path it still goes through while the
            // pan/zoom interaction is current.
            if (!UsePointerApi || Redline.Core.InputManager.CurrentInteraction is PanZoomInteraction)
			{
				Redline.Core.InputManager.MouseWheel(this, pE);
			}
		}

		private void OnCanvasMouseHover(object pSender, EventArgs pE)
		{
			if (mDocumentContext != null && !UsePointerApi)
			{
				Redline.Core.InputManager.MouseHover(pE);
			}
		}

		private void OnCanvasKeyDown(object pSender, KeyEventArgs pE)
		{
			if (mDocumentContext != null)
			{
				Redline.Core.InputManager.KeyDown(pE);
			}
		}

		private void OnCanvasKeyUp(object pSender, KeyEventArgs pE)
		{
			if (mDocumentContext != null)
			{
				Redline.Core.InputManager.KeyUp(pE);
			}
		}

		private void OnCanvasKeyPress(object pSender, KeyPressEventArgs pE)
		{
			if (mDocumentContext != null)
			{
				Redline.Core.InputManager.KeyPress(pE);
			}
		}

		/// <summary>
		/// Every key, including the arrows and Tab, reaches the key events instead of being used to
		/// move focus.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			return true;
		}

		/// <summary>
		/// While a text editor is active, key down and key up messages go first to the text
		/// services keystroke manager. It is asked whether it wants the key, is given the key only
		/// if it does, and its answer decides whether the message counts as handled. Keys it does
		/// not want go on through normal preprocessing.
		/// </summary>
		public override bool PreProcessMessage(ref Message msg)
		{
			if (Redline.Core.EditTextManager.ActiveEditor != null)
			{
                Mirilix.Framework.Support.Annotations.RichText.RichTextStore textStore = Redline.Core.EditTextManager.TextStore;
                ITfKeystrokeMgr keystrokeMgr = textStore.KeystrokeMgr;

				if (keystrokeMgr != null)
				{
					if (msg.Msg == WM_KEYDOWN)
					{
						bool eaten;
						keystrokeMgr.TestKeyDown(msg.WParam, msg.LParam, out eaten);
						if (eaten)
						{
							keystrokeMgr.KeyDown(msg.WParam, msg.LParam, out eaten);
							return eaten;
						}
					}
					else if (msg.Msg == WM_KEYUP)
					{
						bool eaten;
						keystrokeMgr.TestKeyUp(msg.WParam, msg.LParam, out eaten);
						if (eaten)
						{
							keystrokeMgr.KeyUp(msg.WParam, msg.LParam, out eaten);
							return eaten;
						}
					}
				}
			}

			return base.PreProcessMessage(ref msg);
		}

        /// <summary>
        /// Always allows an IME on the canvas.
        /// </summary>
        protected override bool CanEnableIme
        {
            get { return true; }
        }

        #region Pointer handling
        /// <summary>
        /// True only on Windows NT 6.2 or later when the digitizer reports that it is ready and has
        /// both an integrated pen and integrated touch.
        /// </summary>
        public static bool IsWin8Tablet
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 2))
                {
                    User32.Digitizer flags = (User32.Digitizer)User32.GetSystemMetrics(User32.SystemMetrics.SM_DIGITIZER);
                    if (!flags.HasFlag(User32.Digitizer.NID_READY)) { return false; }
                    if (flags.HasFlag(User32.Digitizer.NID_INTEGRATED_PEN) && flags.HasFlag(User32.Digitizer.NID_INTEGRATED_TOUCH))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// On such a tablet, PanZoom mode always uses the pointer path, and Auto uses it only after
        /// a pen has been seen. Any other mode, or a machine that is not such a tablet, gives
        /// false.
        /// </summary>
        public static bool UseTabletTouchToPanZoom
        {
            get
            {
                if( IsWin8Tablet)
                {
                    if (WinPreferencesBase.Keg.TabletTouchPanZoom == WinPreferencesBase.TabletTouchMode.PanZoom)
                    {
                        return true;
                    }
                    if (WinPreferencesBase.Keg.TabletTouchPanZoom == WinPreferencesBase.TabletTouchMode.Auto)
                    {
                        if (sStylusEventHasOccured)
                        {
                            return true;
                        }
                        return false;

                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Plain static flag; in this class the constructor, OnPreferenceUpdated and
        /// StylusEventHasOccured set it.
        /// </summary>
        public static bool UsePointerApi
        {
            get
            {
                return sUsePointerApi;
            }

            set
            {
                sUsePointerApi = value;
            }
        }

        /// <summary>
        /// Setting true the first time sets the flag, works out the pointer path again and asks the
        /// core to reset the pen plugins. Later sets, and any set to false, change nothing.
        /// </summary>
        public static bool StylusEventHasOccured
        {
            get { return sStylusEventHasOccured; }
            set
            {
                // set once, then never reset
                if (!sStylusEventHasOccured)
                {
                    if (value)
                    {
                        sStylusEventHasOccured = true;
                        UsePointerApi = UseTabletTouchToPanZoom;
                        Redline.Core.RaiseResetPenPlugins();
                    }
                }
            }
        }

        public static bool MustResetPenPlugins
        {
            get
            {
                return sMustResetPenPlugins;
            }

            set
            {
                sMustResetPenPlugins = value;
            }
        }

        /// <summary>
        /// Messages for other windows, or that arrive before the handle exists, go straight to the
        /// base procedure. The rest pass through these steps in order: the flick query answer, the
        /// horizontal wheel, first-pen detection, touch hints on the ordinary path, pointer routing
        /// on the pointer path, then gesture setup and gestures.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
			if (!IsHandleCreated)
			{
                base.WndProc(ref m);
				return;
			}

			if (m.HWnd != this.Handle)
			{
                base.WndProc(ref m);
				return;
			}

			if (m.Msg == WM_TABLET_QUERYSYSTEMGESTURESTATUS)
			{
				// disable flicks
				m.Result = new IntPtr(65536);
				return;
			}

            bool processed = false;

            // The wheel delta is the signed high word of wParam. The position, also read as signed
            // shorts from lParam, is in screen coordinates and is passed on in those coordinates.
            if (m.Msg == WM_MOUSEHWHEEL && mDocumentContext != null) //Handle horizontal mouse wheel scroll
            {
                long dwValue = m.WParam.ToInt64();
                long dwValue2 = m.LParam.ToInt64();
                int fwKeys = (short)((dwValue >> 16) & 0xffff); //The high word indicates the distance the wheel has been tilted. The 1.0 delta for a wheel tilt is defined as a multiple of WHEEL_DELTA. A positive value indicates that the wheel was tilted to the right, and a negative value indicates that the wheel was tilted to the left.
                int xPos = (short)(dwValue2 & 0xffff); //The low-order word specifies the x-coordinate of the cursor in screen coordinates. 
                int yPos = (short)((dwValue2 >> 16) & 0xffff); //The high-order word specifies the y-coordinate of cursor in screen coordinates. y-coordinate is relative the upper-left corner of the screen.
                MouseEventArgs twheel = new MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, xPos, yPos, fwKeys);
                Redline.Core.InputManager.HMouseWheel(this, twheel);
                processed = true;
            }

            // Detect the first stylus input
            if (!StylusEventHasOccured)
            {
                // A pen pointer on either message sets StylusEventHasOccured, which can switch the
                // pointer path on for the messages that follow.
                if (m.Msg == 9360 || m.Msg == WM_POINTERUPDATE)
                {
                    User32.POINTER_INPUT_TYPE pointerType = User32.POINTER_INPUT_TYPE.PT_POINTER;
                    uint pointerId = User32.GET_POINTERID_WPARAM((uint)(int)m.WParam);
                    if (User32.GetPointerType(pointerId, out pointerType) && pointerType == User32.POINTER_INPUT_TYPE.PT_PEN)
                    {
                        StylusEventHasOccured = true;
                    }
                }
            }

            // Use touch handling without the pointer api when UsePointerApi is false
            if (!UsePointerApi)
            {
                // On the ordinary path, a touch down sets ControlPoint.InputIsTouch and sends a
                // buttonless mouse move to the touch point in client coordinates; a touch up
                // clears the flag.
                if (m.Msg == WM_POINTERDOWN)
                {
                    User32.POINTER_INPUT_TYPE pointerType = User32.POINTER_INPUT_TYPE.PT_POINTER;
                    uint pointerId = User32.GET_POINTERID_WPARAM((uint)(int)m.WParam);
                    if (User32.GetPointerType(pointerId, out pointerType) && pointerType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                    {
                        ControlPoint.InputIsTouch = true;
                        User32.POINTER_INFO pointerInfo;
                        if (User32.GetPointerInfo(pointerId, out pointerInfo) && mDocumentContext != null)
                        {
                            Point pt = new Point(pointerInfo.ptPixelLocation.x, pointerInfo.ptPixelLocation.y);
                            pt = PointToClient(pt);
                            Redline.Core.InputManager.MouseMove(this, new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, 0));
                        }
                    }
                }
                else if (m.Msg == WM_POINTERUP)
                {
                    User32.POINTER_INPUT_TYPE pointerType = User32.POINTER_INPUT_TYPE.PT_POINTER;
                    uint pointerId = User32.GET_POINTERID_WPARAM((uint)(int)m.WParam);
                    if (User32.GetPointerType(pointerId, out pointerType) && pointerType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                    {
                        ControlPoint.InputIsTouch = false;
                    }
                }
            }

            // On the pointer path, each pointer type and phase is offered to its event first, and
            // if no listener handles it the matching Process method runs. Pen, touch and mouse
            // pointers all mark the message as processed.
            if (UsePointerApi)
            {
                bool handled = false;
                User32.POINTER_INPUT_TYPE pointerType = User32.POINTER_INPUT_TYPE.PT_POINTER;
                uint pointerId;
                switch (m.Msg)
                {
                    case WM_POINTERDOWN:
                        pointerId = User32.GET_POINTERID_WPARAM((uint)(int)m.WParam);
                        if (User32.GetPointerType(pointerId, out pointerType))
                        {
                            switch (pointerType)
                            {
                                case User32.POINTER_INPUT_TYPE.PT_PEN:
                                    if (OnStylusPointerDown != null)
                                        handled = OnStylusPointerDown(pointerId);
                                    if (!handled)
                                        ProcessStylusDown(pointerId);
                                    processed = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_TOUCH:
                                    if (OnTouchPointerDown != null)
                                        handled = OnTouchPointerDown(pointerId);
                                    if (!handled)
                                        ProcessTouchDown(pointerId);
                                    processed = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_MOUSE:
                                    if (OnMousePointerDown != null)
                                        handled = OnMousePointerDown(pointerId);
                                    if (!handled)
                                        ProcessMouseDown(pointerId);
                                    processed = true;
                                    break;
                            }
                        }
                        break;
                    case WM_POINTERUPDATE:
                        pointerId = User32.GET_POINTERID_WPARAM((uint)(int)m.WParam);
                        if (User32.GetPointerType(pointerId, out pointerType))
                        {
                            switch (pointerType)
                            {
                                case User32.POINTER_INPUT_TYPE.PT_PEN:
                                    if (OnProcessStylusPointerFrames != null)
                                        handled = OnProcessStylusPointerFrames(pointerId);
                                    if (!handled)
                                        ProcessStylusFrames(pointerId);
                                    processed = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_TOUCH:
                                    if (OnProcessTouchPointerFrames != null)
                                        handled = OnProcessTouchPointerFrames(pointerId);
                                    if (!handled)
                                        ProcessTouchFrames(pointerId);
                                    processed = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_MOUSE:
                                    if (OnProcessMousePointerFrames != null)
                                        handled = OnProcessMousePointerFrames(pointerId);
                                    if (!handled)
                                        ProcessMouseFrames(pointerId);
                                    processed = true;
                                    break;
                            }
                        }
                        break;
                    case WM_POINTERUP:
                        pointerId = User32.GET_POINTERID_WPARAM((uint)(int)m.WParam);
                        if (User32.GetPointerType(pointerId, out pointerType))
                        {
                            switch (pointerType)
                            {
                                case User32.POINTER_INPUT_TYPE.PT_PEN:
                                    if (OnStylusPointerUp != null)
                                        handled = OnStylusPointerUp(pointerId);
                                    if (!handled)
                                        ProcessStylusUp(pointerId);
                                    processed = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_TOUCH:
                                    if (OnTouchPointerUp != null)
                                        handled = OnTouchPointerUp(pointerId);
                                    if (!handled)
                                        ProcessTouchUp(pointerId);
                                    processed = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_MOUSE:
                                    if (OnMousePointerUp != null)
                                        handled = OnMousePointerUp(pointerId);
                                    if (!handled)
                                        ProcessMouseUp(pointerId);
                                    processed = true;
                                    break;
                            }
                        }
                        break;
                }
            }

            switch (m.Msg)
            {
                // Before a gesture starts, the current interaction decides which gestures are
                // allowed. With redirection only one pan setting is set; otherwise a pan and a
                // zoom setting are copied one after the other into unmanaged memory for
                // SetGestureConfig, and the memory is then freed.
                case WM_GESTURENOTIFY:
                    if (mDocumentContext != null)
                    {
                        mRedirectTouchToMouse = Redline.Core.InputManager.CurrentInteraction.RedirectTouchToMouse;
                        if (mRedirectTouchToMouse)
                        {
                            User32.GESTURECONFIG gestureConfig = new User32.GESTURECONFIG();
                            int gestureConfigSize = Marshal.SizeOf(gestureConfig);

                            // Configure GID_PAN: allow GC_PAN, block single finger vertical/horizontal, gutter and inertia
                            gestureConfig.dwID = 4;
                            gestureConfig.dwWant = 1;
                            gestureConfig.dwBlock = 30;

                            // Allocate memory to hold structure
                            IntPtr handle = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.GESTURECONFIG)));

                            // Get memory pointer from handle
                            Marshal.StructureToPtr(gestureConfig, handle, false);

                            User32.SetGestureConfig(Handle, 0, 1, handle, gestureConfigSize);

                            // Free memory
                            Marshal.FreeHGlobal(handle);
                            processed = true;
                        }
                        else {
                            // We need to handle panning
                            User32.GESTURECONFIG[] gestureConfig = new User32.GESTURECONFIG[2];
                            // Configure GID_PAN: allow GC_PAN and single finger vertical/horizontal, block gutter and inertia
                            gestureConfig[0] = new User32.GESTURECONFIG();
                            int gestureConfigSize = Marshal.SizeOf(gestureConfig[0]);
                            gestureConfig[0].dwID = 4;
                            gestureConfig[0].dwWant = 7;
                            gestureConfig[0].dwBlock = 24;

                            // Configure GID_ZOOM
                            gestureConfig[1] = new User32.GESTURECONFIG();
                            gestureConfigSize = Marshal.SizeOf(gestureConfig[1]);
                            gestureConfig[1].dwID = 3;
                            gestureConfig[1].dwWant = 1;
                            gestureConfig[1].dwBlock = 0;

                            // Allocate memory to hold structures
                            IntPtr handle = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.GESTURECONFIG)) * gestureConfig.Length);

                            // Get memory pointer from handle
                            IntPtr mem = new IntPtr(handle.ToInt64());

                            for (int i = 0; i < gestureConfig.Length; i++)
                            {
                                // Copy gestureConfig[i] to memory
                                Marshal.StructureToPtr(gestureConfig[i], mem, true);
                                mem = new IntPtr(mem.ToInt64() + Marshal.SizeOf(typeof(User32.GESTURECONFIG)));
                            }

                            // Enable the configurations we have defined
                            User32.SetGestureConfig(Handle, 0, 2, handle, gestureConfigSize);

                            // Free memory
                            Marshal.FreeHGlobal(handle);

                            processed = true;
                        }
                    }
                    break;
                case WM_GESTURE:
                    if (mDocumentContext != null)
                    {
                        // Define a structure to receive the information about the gesture.
                        User32.GESTUREINFO gestureInfo = new User32.GESTUREINFO();
                        int gestureInfoSize = Marshal.SizeOf(gestureInfo);
                        gestureInfo.cbSize = gestureInfoSize;
            
                        if (User32.GetGestureInfo(m.LParam, ref gestureInfo))
                        {
                            processed = true;

                            // For zoom gestures, GF_BEGIN clears the baseline and the next message
                            // stores the finger distance and the point. Each later message zooms
                            // about the midpoint of the previous and current points by the ratio
                            // of the distances, so 200 then 220 gives factor 1.1. The low 32 bits
                            // of ullArguments hold the distance.
                            switch (gestureInfo.dwID)
                            {
                                case 3: // GID_ZOOM
                                    if (gestureInfo.dwFlags == 1) // GF_BEGIN
                                    {
                                        mLastZoomDistance = -1;
                                    }
                                    else if (mLastZoomDistance == -1)
                                    {
                                        mLastZoomDistance = (int)(gestureInfo.ullArguments & 0xFFFFFFFF);

                                        mGesturePoint1.X = (int)gestureInfo.ptsLocation.x;
                                        mGesturePoint1.Y = (int)gestureInfo.ptsLocation.y;

                                        mGesturePoint1 = PointToClient(mGesturePoint1); //need to convert because zoom is computated using document context points
                                    }
                                    else {
                                        mGesturePoint2.X = (int)gestureInfo.ptsLocation.x;
                                        mGesturePoint2.Y = (int)gestureInfo.ptsLocation.y;

                                        mGesturePoint2 = PointToClient(mGesturePoint2); //need to convert because zoom is computated using document context points

                                        BBPointF p = (BBPointF)GraphicUtil.MidPoint(mGesturePoint1.ToBB(), mGesturePoint2.ToBB());

                                        int distance = (int)(gestureInfo.ullArguments & 0xFFFFFFFF);

                                        float f = (float)distance / (float)mLastZoomDistance;
                                        ZoomToPoint(p, f);

                                        mGesturePoint1 = mGesturePoint2;
                                        mLastZoomDistance = distance;
                                    }
                                    break;
                                // Pan gestures act only on the ordinary path. GF_BEGIN stores the
                                // start point, and sends a mouse down when redirecting. Later
                                // messages move by the change from the previous point, either as
                                // mouse moves ending in a mouse up at GF_END, or as a scroll
                                // followed by LightRefresh.
                                case 4: // GID_PAN
                                    if (!UsePointerApi)
                                    {
                                        int flags = gestureInfo.dwFlags;

                                        if (flags == 1) // GF_BEGIN
                                        {
                                            //put the location of the touch into the first gesture point
                                            mGesturePoint1.X = (int)gestureInfo.ptsLocation.x;
                                            mGesturePoint1.Y = (int)gestureInfo.ptsLocation.y;

                                            mGesturePoint1 = PointToClient(mGesturePoint1);

                                            //if the interaction wants touch as mouse input we need to 
                                            //pass the mouse down event back to the view
                                            if (mRedirectTouchToMouse)
                                            {
                                                Mirilix.Framework.View.Input.InputManager pManager = Redline.Core.InputManager;
                                                MouseEventArgs mouseDown = new MouseEventArgs(MouseButtons.Left, 1, mGesturePoint1.X, mGesturePoint1.Y, 0);
                                                pManager.MouseDown(mouseDown, true);
                                            }
                                        }
                                        else //handle pan
                                        {
                                            mGesturePoint2.X = (int)gestureInfo.ptsLocation.x;
                                            mGesturePoint2.Y = (int)gestureInfo.ptsLocation.y;

                                            mGesturePoint2 = PointToClient(mGesturePoint2);

                                            //subtract the previous location from the current location to get the deltas
                                            int deltaX = mGesturePoint2.X - mGesturePoint1.X;
                                            int deltaY = mGesturePoint2.Y - mGesturePoint1.Y;

                                            mGesturePoint1 = mGesturePoint2;

                                            if (mRedirectTouchToMouse)
                                            {
                                                int mouseFlag = gestureInfo.dwFlags;

                                                if (mouseFlag != 4) // GF_END
                                                {
                                                    MouseEventArgs mouseUp = new MouseEventArgs(MouseButtons.Left, 0, mGesturePoint2.X, mGesturePoint2.Y, 0);
                                                    Redline.Core.InputManager.MouseMove(this, mouseUp, true);
                                                }
                                                else
                                                {
                                                    MouseEventArgs mouseUp = new MouseEventArgs(MouseButtons.Left, 1, mGesturePoint2.X, mGesturePoint2.Y, 0);
                                                    Redline.Core.InputManager.MouseUp(mouseUp, true);
                                                }
                                            }
                                            else
                                            {
                                                MoveRelative(deltaX, deltaY);
                                                LightRefresh(false);
                                            }

                                        }
                                    }
                                    break;
                            }

                            // The gesture handle is closed only after GetGestureInfo has
                            // succeeded, and processed gestures then skip the base procedure.
                            User32.CloseGestureInfoHandle(m.LParam);
                        }
                    }
                    break;
            }

            // Result 1 marks the message as handled, but the base procedure is still called, so
            // default processing also sees every message except a handled gesture, whose handle
            // is already closed.
            if (processed)
                m.Result = (IntPtr)1;

            if (!(processed && m.Msg == WM_GESTURE))
                base.WndProc(ref m);
        }


		/// <summary>
		/// Interaction key cached while the eraser end or the barrel button is in use; empty
		/// otherwise.
		/// </summary>
		public string CachedInteractionDuringErase
		{
			get { return mCachedInteraction; }
		}

		/// <summary>
		/// Turns a pen down into a mouse down; a pen id already listed is ignored. The eraser end
		/// swaps in EraseInk, and the barrel button swaps in LassoSelect when the preference allows
		/// it, each caching the old key. A listener that handles the down ends it there; otherwise
		/// the old interaction is restored and the down goes on.
		/// </summary>
		private void ProcessStylusDown(uint pTouchId)
		{
			if (mTouchEditing && Redline.Core.InputManager.MouseOverAnnotation == null)
			{
				// Restore the previous interaction, but double check that
				// the pan/zoom didn't set it if it should have been the edit text.
				if (Redline.Core.InputManager.CurrentInteraction.Key == "PanZoom")
				{
					Redline.Core.InputManager.SetCurrentInteraction(mSavedInteraction);
				}
				mSavedInteraction = "";
				mTouchEditing = false;
				// After touch editing ends, a stylus listener gets the down first and can end it
				// there.
				if (OnStylusPointerDown != null && OnStylusPointerDown(pTouchId)) return;
			}
			if (!mPenPointers.Contains(pTouchId))
			{
				mPenPointers.Add(pTouchId);
				User32.POINTER_PEN_INFO penInfo;
				if (User32.GetPointerPenInfo(pTouchId, out penInfo))
				{
					if ((penInfo.penFlags & 2) != 0) // inverted pen (eraser end)
					{
						mCachedInteraction = Redline.Core.InputManager.CurrentInteraction.Key;
						Redline.Core.InputManager.SetCurrentInteraction("EraseInk");
						if (OnStylusPointerDown != null)
						{
							if (OnStylusPointerDown(pTouchId))
							{
								return;
							}
							else
							{
								Redline.Core.InputManager.SetCurrentInteraction(mCachedInteraction);
							}
						}
					}
                    else if ((penInfo.penFlags & 1) != 0 && WinPreferencesBase.Keg.EnableRightClickLasso) // barrel button
                    {
                        mCachedInteraction = Redline.Core.InputManager.CurrentInteraction.Key;
                        Redline.Core.InputManager.SetCurrentInteraction("LassoSelect");
                        if (OnStylusPointerDown != null)
                        {
                            if (OnStylusPointerDown(pTouchId))
                            {
                                return;
                            }
                            else
                            {
                                Redline.Core.InputManager.SetCurrentInteraction(mCachedInteraction);
                            }
                        }
                    }
                    else
					{
						mCachedInteraction = "";
					}

					Point p = new Point(penInfo.pointerInfo.ptPixelLocation.x, penInfo.pointerInfo.ptPixelLocation.y);
					p = PointToClient(p);

					// A second down within 10 pixels and the system double-click time is sent as a
					// double click, and the stored time and point stay those of the first down.
					if (Math.Abs(mLastDownPoint.X - p.X) < 10 && Math.Abs(mLastDownPoint.Y - p.Y) < 10)
					{
						if ((DateTime.Now - mLastDownTime).TotalMilliseconds < SystemInformation.DoubleClickTime)
						{
							Redline.Core.InputManager.MouseDown(new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
							return;
						}
					}
					Redline.Core.InputManager.MouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
					mLastDownTime = DateTime.Now;
					mLastDownPoint = p;
				}
			}
		}

		/// <summary>
		/// Turns a pen lift into a mouse up for a listed pen. A lift within 5 pixels of the down
		/// after more than 800 ms, with no eraser or barrel swap, is a hold: the mouse up is left
		/// to the hold timer, which sends a right-button up without double click. A barrel-button
		/// lift near the down point that is not a hold shows a context menu 100 ms after the mouse
		/// up.
		/// </summary>
		private void ProcessStylusUp(uint pTouchId)
		{
			if (mPenPointers.Contains(pTouchId))
			{
				mPenPointers.Remove(pTouchId);
				User32.POINTER_PEN_INFO penInfo;
				if (User32.GetPointerPenInfo(pTouchId, out penInfo))
				{
					Point pt = new Point(penInfo.pointerInfo.ptPixelLocation.x, penInfo.pointerInfo.ptPixelLocation.y);
					pt = PointToClient(pt);
					bool doAltContextAction = false;
					if (Math.Abs(mLastDownPoint.X - pt.X) < 5 && Math.Abs(mLastDownPoint.Y - pt.Y) < 5)
					{
						if (mCachedInteraction == "") //no eraser/flip action
						{
							TimeSpan holdTime = DateTime.Now - mLastDownTime;
							if (holdTime.TotalMilliseconds > 800)
							{
								mHoldPoint = pt;
								mHoldTimer.Tag = false;
								mHoldTimer.Enabled = true;
								return;
							}
						}
						if ((penInfo.penFlags & 1) != 0) // barrel button
						{
							doAltContextAction = true;
						}
					}
					Redline.Core.InputManager.MouseUp(new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
					if (doAltContextAction)
					{
						// The delay runs on the thread pool, and the continuation is scheduled on
						// the UI synchronization context captured here, so the menu is shown on
						// the UI thread. An input annotation under edit gets the annotation menu;
						// otherwise the interaction shows its own menu.
						Task.Factory.StartNew(() => System.Threading.Thread.Sleep(100)).ContinueWith((_) =>
						{
							if (Redline.Core.InputManager.CurrentInputAnnotation != null)
							{
								Redline.Core.Container.ShowContextMenu(ContextMenuEnu.Annotation, pt);
							}
							else
							{
								Redline.Core.InputManager.CurrentInteraction.ShowContextMenu(new MouseEventArgs(MouseButtons.Right, 1, pt.X, pt.Y, 0));
							}
						}, TaskScheduler.FromCurrentSynchronizationContext());
					}
				}
			}
		}

		/// <summary>
		/// Replays the pen's frame history as mouse moves, once per frame id. The first history
		/// call, with no buffer, returns the counts. A buffer of historyCount × pointerCount pen
		/// records is then allocated, the second call fills it, the records are read in buffer
		/// order, and the buffer is freed in finally. A listed pen in contact moves with the left
		/// button, and a hovering pen moves with no button.
		/// </summary>
		private void ProcessStylusFrames(uint pTouchId)
		{
			User32.POINTER_INFO pointerInfo;
			if (User32.GetPointerInfo(pTouchId, out pointerInfo))
			{
				if (pointerInfo.frameID != mLastPointerFrameID)
				{
					mLastPointerFrameID = pointerInfo.frameID;

					uint historyCount = 0;
					uint pointerCount = 0;
					IntPtr pointsArrayPtr = IntPtr.Zero;

					if (User32.GetPointerFramePenInfoHistory(pTouchId, ref historyCount, ref pointerCount, IntPtr.Zero))
					{
						try
						{
							pointsArrayPtr = Marshal.AllocHGlobal((Marshal.SizeOf(typeof(User32.POINTER_PEN_INFO)) * (int)historyCount * (int)pointerCount));

							if (User32.GetPointerFramePenInfoHistory(pTouchId, ref historyCount, ref pointerCount, pointsArrayPtr))
							{
								IntPtr current = pointsArrayPtr;
								for (int i = (int)historyCount - 1; i >= 0; --i)
								{
									for (int j = (int)pointerCount - 1; j >= 0; --j)
									{
										User32.POINTER_PEN_INFO penInfo = (User32.POINTER_PEN_INFO)Marshal.PtrToStructure(current, typeof(User32.POINTER_PEN_INFO));
										Point p = new Point(penInfo.pointerInfo.ptPixelLocation.x, penInfo.pointerInfo.ptPixelLocation.y);
										p = PointToClient(p);
										if (mPenPointers.Contains(pTouchId))
										{
											Redline.Core.InputManager.MouseMove(this, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
										}
										else
										{
											Redline.Core.InputManager.MouseMove(this, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
										}
										current += Marshal.SizeOf(typeof(User32.POINTER_PEN_INFO));
									}
								}
							}
						}
						finally
						{
							Marshal.FreeHGlobal(pointsArrayPtr);
						}
					}
				}
			}
		}


		/// <summary>
		/// Starts touch handling for a new finger; it is ignored while a mouse pointer is down or
		/// the id is already known. A quick second tap near the first is sent as a double click
		/// without tracking the finger. The first finger records time and point, and starts touch
		/// editing when an annotation is active or EditSpace is current. A second finger ends
		/// editing and restores the saved interaction.
		/// </summary>
		private void ProcessTouchDown(uint pPointerId)
		{
			User32.POINTER_TOUCH_INFO touchInfo;

			if (!mTouchPointers.Contains(pPointerId) && mMousePointers.Count == 0 && User32.GetPointerTouchInfo(pPointerId, out touchInfo))
			{
				Point p = new Point(touchInfo.pointerInfo.ptPixelLocation.x, touchInfo.pointerInfo.ptPixelLocation.y);
				p = PointToClient(p);
				if (Math.Abs(mLastDownPoint.X - p.X) < 10 && Math.Abs(mLastDownPoint.Y - p.Y) < 10)
				{
					if ((DateTime.Now - mLastDownTime).TotalMilliseconds < SystemInformation.DoubleClickTime)
					{
						Redline.Core.InputManager.MouseDown(new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
						return;
					}
				}
				mTouchPointers.Add(pPointerId);
				if (mTouchPointers.Count == 1)
				{
					mLastDownTime = DateTime.Now;
					mLastDownPoint = p;
					if ((DocumentContext.ActiveAnnotation != null && !mTouchEditing) || Redline.Core.InputManager.CurrentInteraction.Key == "EditSpace")
					{
						mSavedInteraction = Redline.Core.InputManager.CurrentInteraction.Key;
						mTouchEditing = true;
					}
				}
				else if (mTouchPointers.Count == 2 && mTouchEditing)
				{
					Redline.Core.InputManager.SetCurrentInteraction(mSavedInteraction);
					mSavedInteraction = "";
					mTouchEditing = false;
				}

				// Editing only continues under PanZoom or EditSpace; otherwise the saved key is
				// dropped. While editing, a mouse down is sent; when not editing, the finger list
				// and the pan anchor are refreshed for panning.
				if (mTouchEditing && Redline.Core.InputManager.CurrentInteraction.Key != "PanZoom" && Redline.Core.InputManager.CurrentInteraction.Key != "EditSpace")
				{
					mSavedInteraction = "";
					mTouchEditing = false;
				}

				if (mTouchEditing)
				{
					Redline.Core.InputManager.MouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
				}
				else
				{
					ResetTouchPointers();
				}
			}
		}

		/// <summary>
		/// Ends a tracked finger. While editing, a hold of more than 800 ms within 5 pixels leaves
		/// a right-button up, with double click allowed, to the hold timer. Otherwise a mouse up is
		/// sent, and editing stays on only while an input annotation exists. Without editing, a tap
		/// becomes a click under PanZoom, saving the previous interaction if nothing is saved yet,
		/// and the same keep-or-restore rule follows.
		/// </summary>
		private void ProcessTouchUp(uint pPointerId)
		{
			if (mTouchPointers.Contains(pPointerId) && mMousePointers.Count == 0)
			{
				mTouchPointers.Remove(pPointerId);
				User32.POINTER_TOUCH_INFO touchInfo;
				if (User32.GetPointerTouchInfo(pPointerId, out touchInfo))
				{
					Point p = new Point(touchInfo.pointerInfo.ptPixelLocation.x, touchInfo.pointerInfo.ptPixelLocation.y);
					p = PointToClient(p);
					if (mTouchEditing)
					{
						TimeSpan clickInterval = DateTime.Now - mLastDownTime;
						// touch and hold shows the context menu
						if (Math.Abs(mLastDownPoint.X - p.X) < 5 && Math.Abs(mLastDownPoint.Y - p.Y) < 5 && clickInterval.TotalMilliseconds > 800)
						{
							mHoldPoint = p;
							mHoldTimer.Tag = true;
							mHoldTimer.Enabled = true;
							return;
						}

						Redline.Core.InputManager.MouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                        // We're possibly editing text that requires touch input - so we'll keep editing
						if (Redline.Core.InputManager.CurrentInputAnnotation != null)
						{
							mTouchEditing = true;
						}
						else
						{
							Redline.Core.InputManager.SetCurrentInteraction(mSavedInteraction);
							mSavedInteraction = "";
							mTouchEditing = false;
						}
					}
					else
					{
						ResetTouchPointers();
                        // Check for Tap
						if (Math.Abs(mLastDownPoint.X - p.X) < 5 && Math.Abs(mLastDownPoint.Y - p.Y) < 5)
						{
							TimeSpan clickInterval = DateTime.Now - mLastDownTime;
                            if (clickInterval.TotalMilliseconds > 800)
							{
								mHoldPoint = p;
								mHoldTimer.Tag = true;
								mHoldTimer.Enabled = true;
								return;
							}
							else
							{
								string oldInteraction = Redline.Core.InputManager.CurrentInteraction.Key;
								if (mSavedInteraction == "")
								{
									mSavedInteraction = oldInteraction;
									Redline.Core.InputManager.SetCurrentInteraction("PanZoom");
								}
								Redline.Core.InputManager.MouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
								Redline.Core.InputManager.MouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
							}
                            if (Redline.Core.InputManager.CurrentInputAnnotation != null)
							{
								mTouchEditing = true;
							}
							else
							{
								Redline.Core.InputManager.SetCurrentInteraction(mSavedInteraction);
								mSavedInteraction = "";
								mTouchEditing = false;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Stops itself so it fires once per hold, then sends the right-button mouse up at the hold
		/// point. The Tag set by whichever handler started the timer says whether double click is
		/// allowed, and a missing Tag means false.
		/// </summary>
		private void OnHoldTimerTick(object pSender, EventArgs pEvent)
		{
			mHoldTimer.Enabled = false;
			bool allow_double_click = false;

			if (mHoldTimer.Tag != null)
			{
				allow_double_click = (bool)mHoldTimer.Tag;
			}
			Redline.Core.InputManager.MouseUp(new MouseEventArgs(MouseButtons.Right, 1, mHoldPoint.X, mHoldPoint.Y, 0), allow_double_click);
		}

		/// <summary>
		/// Uses the first listed finger, whichever finger reported the frame. While editing, that
		/// finger is sent as a left-button mouse move. Otherwise only a lone finger pans, once per
		/// frame, by its change in screen pixels since mLastPanPoint, and a second finger stops
		/// panning.
		/// </summary>
		private void ProcessTouchFrames(uint pPointerId)
		{
			User32.POINTER_TOUCH_INFO touchInfo;

            if (mTouchPointers.Contains(pPointerId) && mMousePointers.Count == 0 && User32.GetPointerTouchInfo(mTouchPointers[0], out touchInfo))
			{
				if (mTouchEditing)
				{
					Point p = new Point(touchInfo.pointerInfo.ptPixelLocation.x, touchInfo.pointerInfo.ptPixelLocation.y);
					p = PointToClient(p);
					Redline.Core.InputManager.MouseMove(this, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
					return;
				}
				if (touchInfo.pointerInfo.frameID != mLastTouchFrameID && mTouchPointers.Count == 1)
				{
					mLastTouchFrameID = touchInfo.pointerInfo.frameID;

					int deltaX = touchInfo.pointerInfo.ptPixelLocation.x - mLastPanPoint.X;
					int deltaY = touchInfo.pointerInfo.ptPixelLocation.y - mLastPanPoint.Y;
					mLastPanPoint = new Point(touchInfo.pointerInfo.ptPixelLocation.x, touchInfo.pointerInfo.ptPixelLocation.y);

					MoveRelative(deltaX, deltaY);
					LightRefresh(false);
				}
			}
		}

		/// <summary>
		/// Drops ids the system no longer reports and moves the pan anchor to the first remaining
		/// finger, so the next frame pans from there without a jump.
		/// </summary>
		private void ResetTouchPointers()
		{
			int index = 0;
			User32.POINTER_TOUCH_INFO touchInfo;
			while (index < mTouchPointers.Count)
			{
				if (!User32.GetPointerTouchInfo(mTouchPointers[index], out touchInfo))
				{
					mTouchPointers.RemoveAt(index);
				}
				else
				{
					index++;
				}
			}
			User32.POINTER_TOUCH_INFO firstTouchInfo;
			if (mTouchPointers.Count > 0 && User32.GetPointerTouchInfo(mTouchPointers[0], out firstTouchInfo))
			{
				mLastPanPoint = new Point(firstTouchInfo.pointerInfo.ptPixelLocation.x, firstTouchInfo.pointerInfo.ptPixelLocation.y);
			}
		}

		public int ActiveTouchPointerCount
		{
			get { return mTouchPointers.Count; }
		}

		/// <summary>
		/// True only on the pointer path with at least one tracked finger.
		/// </summary>
		public bool TouchPointerActive
		{
			get
			{
				if (UsePointerApi && ActiveTouchPointerCount > 0)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Maps the pointer's button change to left, right or middle. A down within 20 pixels and
		/// the double-click time sends a double click without tracking the pointer. A change that
		/// is none of the three is not tracked and sends nothing.
		/// </summary>
		private void ProcessMouseDown(uint pPointerId)
		{
			User32.POINTER_INFO pointerInfo;
			if (!mMousePointers.Contains(pPointerId) && User32.GetPointerInfo(pPointerId, out pointerInfo))
			{
				Point p = new Point(pointerInfo.ptPixelLocation.x, pointerInfo.ptPixelLocation.y);
				p = PointToClient(p);
				MouseButtons button = MouseButtons.None;
				if (pointerInfo.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_FIRSTBUTTON_DOWN)
				{
					button = MouseButtons.Left;
				}
				else if (pointerInfo.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_SECONDBUTTON_DOWN)
				{
					button = MouseButtons.Right;
				}
				else if (pointerInfo.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_THIRDBUTTON_DOWN)
				{
					button = MouseButtons.Middle;
				}

				if (Math.Abs(mLastMouseDownPoint.X - p.X) < 20 && Math.Abs(mLastMouseDownPoint.Y - p.Y) < 20)
				{
					if ((DateTime.Now - mLastDownTime).TotalMilliseconds < SystemInformation.DoubleClickTime)
					{
						Redline.Core.InputManager.MouseDown(new MouseEventArgs(button, 2, p.X, p.Y, 0));
						return;
					}
				}

				if (button != MouseButtons.None)
				{
					mMousePointers.Add(pPointerId);
					Redline.Core.InputManager.MouseDown(new MouseEventArgs(button, 1, p.X, p.Y, 0));
					mLastDownTime = DateTime.Now;
					mLastMouseDownPoint = p;
				}
			}
		}

		/// <summary>
		/// Any button-up change other than the first or second button is reported as middle.
		/// </summary>
		private void ProcessMouseUp(uint pPointerId)
		{
			if (mMousePointers.Contains(pPointerId))
			{
				mMousePointers.Remove(pPointerId);
				User32.POINTER_INFO pointerInfo;
				if (User32.GetPointerInfo(pPointerId, out pointerInfo))
				{
					Point p = new Point(pointerInfo.ptPixelLocation.x, pointerInfo.ptPixelLocation.y);
					p = PointToClient(p);
					MouseButtons button;
					if (pointerInfo.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_FIRSTBUTTON_UP)
					{
						button = MouseButtons.Left;
					}
					else if (pointerInfo.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_SECONDBUTTON_UP)
					{
						button = MouseButtons.Right;
					}
					else
					{
						button = MouseButtons.Middle;
					}
					Redline.Core.InputManager.MouseUp(new MouseEventArgs(button, 1, p.X, p.Y, 0));
				}
			}
		}

		/// <summary>
		/// Same two-call history read as for the pen, but only for tracked mouse pointers and once
		/// per frame id; each move carries the buttons held at that moment (Control.MouseButtons).
		/// </summary>
		private void ProcessMouseFrames(uint pPointerId)
		{
			User32.POINTER_INFO pointerInfo;
			if (mMousePointers.Contains(pPointerId) && User32.GetPointerInfo(pPointerId, out pointerInfo) && pointerInfo.frameID != mLastPointerFrameID)
			{
				mLastPointerFrameID = pointerInfo.frameID;

				uint historyCount = 0;
				uint pointerCount = 0;
				IntPtr pointsArrayPtr = IntPtr.Zero;

				if (User32.GetPointerFrameInfoHistory(pPointerId, ref historyCount, ref pointerCount, IntPtr.Zero))
				{
					try
					{
						pointsArrayPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.POINTER_INFO)) * (int)historyCount * (int)pointerCount);

						if (User32.GetPointerFrameInfoHistory(pPointerId, ref historyCount, ref pointerCount, pointsArrayPtr))
						{
							IntPtr current = pointsArrayPtr;
							for (int i = (int)historyCount - 1; i >= 0; --i)
							{
								for (int j = (int)pointerCount - 1; j >= 0; --j)
								{
									User32.POINTER_INFO info = (User32.POINTER_INFO)Marshal.PtrToStructure(current, typeof(User32.POINTER_INFO));
									Point p = new Point(info.ptPixelLocation.x, info.ptPixelLocation.y);
									p = PointToClient(p);
									Redline.Core.InputManager.MouseMove(this, new MouseEventArgs(Control.MouseButtons, 1, p.X, p.Y, 0));
									current += Marshal.SizeOf(typeof(User32.POINTER_INFO));
								}
							}
						}
					}
					finally
					{
						Marshal.FreeHGlobal(pointsArrayPtr);
					}
				}
			}
		}
        #endregion

        /// <summary>
        /// Asks the Markups dock tab, when there is one, to rebuild its list for this context.
        /// </summary>
        public void RebuildMarkupList()
		{
			DockTabMarkup markup = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
			if (markup != null)
			{
				markup.RebuildMarkupList(mDocumentContext);
			}
		}

		/// <summary>
		/// pForceReload resets the draw buffer so the next paint renders everything again, and
		/// Refresh then paints at once; nothing happens without a buffer.
		/// </summary>
		public void Refresh(bool pForceReload)
		{
			if (mDrawBuffer != null)
			{
				if (pForceReload)
					mDrawBuffer.Reset();
				Refresh();
			}
		}

		/// <summary>
		/// Redraws the view without changing its scale: the draw buffer is reset whatever the flags
		/// name, so the next paint renders the pages and markups again.
		/// </summary>
		public void DoViewRefresh(Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags pFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.All)
		{
			Refresh(true);
		}
		private void OnCanvasResize(object pSender, EventArgs pE)
		{
			RefreshSize(false);
		}

		/// <summary>
		/// Immediate runs the tick handler now. Otherwise the timer is stopped and started again,
		/// which restarts its 250 ms wait, so a burst of resizes leads to one refit.
		/// </summary>
		public void RefreshSize(bool pImediate)
		{
			if (pImediate)
			{
				OnResizeTimerTick(null, null);
				return;
			}
			mResizeTimer.Enabled = false;
			mResizeTimer.Enabled = true;
		}

		/// <summary>
		/// Skips a minimized form. Fit page refits with new offsets, fit width and fit height refit
		/// while keeping the vertical position, and actual or custom scale only refresh.
		/// </summary>
		private void OnResizeTimerTick(object pSender, EventArgs pE)
		{
			mResizeTimer.Enabled = false;
			Form form = FindForm();
			FormWindowState state = (form != null) ? form.WindowState : FormWindowState.Normal;
			switch (state)
			{
				case FormWindowState.Normal:
				case FormWindowState.Maximized:
					break;
				case FormWindowState.Minimized:
					return;
			}

			if (mDocumentContext != null)
			{
				switch (mDocumentContext.ScaleType)
				{
					case ZoomFitEnu.Page:
						ZoomFit(ZoomFitEnu.Page, false);
						break;
					case ZoomFitEnu.Width:
					case ZoomFitEnu.Height:
						ZoomFit(mDocumentContext.ScaleType, true);
						break;
					case ZoomFitEnu.Actual:
					case ZoomFitEnu.Custom:
						Redline.Core.DoViewRefresh(mDocumentView);
						break;
				}
			}
		}

		private void OnCanvasMouseEnter(object pSender, EventArgs pE)
		{
			Redline.Core.InputManager.MouseEnter(this);
		}

		/// <summary>
		/// Leaving also clears the ruler tracking and resets the units manager for this canvas.
		/// </summary>
		private void OnCanvasMouseLeave(object pSender, EventArgs pE)
		{
			Mirilix.Framework.View.Input.InputManager pManager = Redline.Core.InputManager;
			pManager.MouseLeave(this);
			mDocumentView.DoMouseLeaveRulers(this);
			Redline.Core.UnitsManager.Reset(this);
		}

		/// <summary>
		/// Focus changes are passed on to the current interaction.
		/// </summary>
		private void OnCanvasGotFocus(object pSender, EventArgs pE)
		{
			Redline.Core.InputManager.CurrentInteraction.GotFocus();
		}

		private void OnCanvasLostFocus(object pSender, EventArgs pE)
		{
			Redline.Core.InputManager.CurrentInteraction.LostFocus();
		}
		#endregion

		#region helper methods
		internal BBRectangle GetClientBBRectangle()
		{
			return new BBRectangle(0, 0, Width, Height);
		}

		internal void SetDoubleBuffered(bool value)
		{
			DoubleBuffered = value;
		}
		#endregion helper methods
		#endregion methods

		#region Component Designer generated code
		/// <summary>
		/// Disposing removes the constructor's outside subscriptions before the components, which
		/// hold the resize timer, are disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Detach();
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the 250 ms resize timer and attaches the key, mouse and resize handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentCanvas));
			this.mResizeTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// mResizeTimer
			// 
			this.mResizeTimer.Interval = 250;
			this.mResizeTimer.Tick += new System.EventHandler(this.OnResizeTimerTick);
			// 
			// DocumentCanvas
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Name = "DocumentCanvas";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnCanvasKeyDown);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnCanvasKeyPress);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnCanvasKeyUp);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnCanvasMouseDown);
			this.MouseEnter += new System.EventHandler(this.OnCanvasMouseEnter);
			this.MouseLeave += new System.EventHandler(this.OnCanvasMouseLeave);
			this.MouseHover += new System.EventHandler(this.OnCanvasMouseHover);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnCanvasMouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnCanvasMouseUp);
			this.Resize += new System.EventHandler(this.OnCanvasResize);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// True while pages are drawn with their colours inverted (the rendering preference), so what
		/// is drawn over them picks colours that stay visible.
		/// </summary>
		public bool InvertColors => APreferences.Keg.InvertColors;
	}
}
