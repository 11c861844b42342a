/*
 * Shows a PDF document in a Windows Forms control and draws each frame through one of three 2D
 * engines chosen from preferences: legacy GDI, Skia on the CPU, or Skia on an OpenGL context
 * created on the control's own window handle. It converts points and rectangles between screen
 * pixels and PDF page coordinates using the document context's scale, screen offset and rotation.
 * Mouse, keyboard, Windows gesture and pointer messages become InputManager calls, and touch and
 * pen input is mapped to pan, zoom, selection, erase, lasso and long-press menus. It also keeps
 * one child 3D control per 3D annotation in step with the document, updates a banner for hidden
 * markups, and raises a settled event once painting stops. A document context must be assigned
 * through UpdateDocumentContext, which loads the engine, before anything is painted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.MeasurementDataWidget;
using Mirilix.Windows.View.Input.SketchToScale;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.Skia;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows;
using Mirilix.Windows.Dialogs.PreferencePanels;
using SkiaSharp;
using Control = System.Windows.Forms.Control;
using Screen = System.Windows.Forms.Screen;
using WindowsSystem = System.Windows.Forms.SystemInformation;
using WindowsForms = System.Windows.Forms;
using Size = System.Drawing.Size;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using OpenTK.Platform;
using Cursor = System.Windows.Forms.Cursor;
using RenderingEngine2D = DradeZa.APreferences.RenderingEngine2D;
using ContextMenuEnu = Mirilix.Framework.ContextMenuEnu;

namespace Mirilix.Windows.View
{
    /// <summary>
    /// Represents a control for displaying a document context.
    /// </summary>
    public sealed class DocumentCanvas : UserControl, IDocumentCanvasCore, IPDFToScreen, IUserResizeListener
    {
        /// <summary>
        /// Signature of OnPaintDoneCallback, which OnPaint invokes at the end of every paint that
        /// reaches an engine without throwing.
        /// </summary>
        public delegate void OnPaintDone(DocumentCanvas canvas);

        /// <summary>
        /// True between OnBeginUserResize and OnEndUserResize. While it is set, OnPaint keeps
        /// accumulating refresh flags instead of consuming them, and on the GPU path it blits to
        /// the screen instead of swapping buffers.
        /// </summary>
        public bool IsResizing { get; private set; }

		#region Variables

		/// <summary>
		/// Taken from Redline.Core in the constructor and left null when no core exists. Every
		/// input path forwards to this shared manager, so it must not be replaced while events are
		/// attached.
		/// </summary>
		private readonly InputManager _inputManager;
		/// <summary>
		/// Debounce timer: each completed paint restarts it through StartSettler. It raises
		/// DocumentContextSettled only after SETTLER_WAIT milliseconds pass with no further paint.
		/// It stays null when the constructor returns early, and BBDispose uses that null as its
		/// signal to skip cleanup.
		/// </summary>
		private readonly System.Timers.Timer _settleTimer;

		/// <summary>
		/// Client-pixel position of the crosshair. The value (-1, -1) means there is no crosshair,
		/// and both Skia paths test for it before drawing.
		/// </summary>
		private BBPoint _crosshairLocation;
        private DimmerViewModel _dimmerViewModel;
        private ControlPoint _activeControlPoint;

        /// <summary>
        /// One child 3D control per 3D annotation shown on this canvas. Every change to this
        /// dictionary is matched by a change to _bb3DDrawStates under the same key, and OnPaint
        /// indexes this dictionary with each key from that one.
        /// </summary>
        private readonly Dictionary<Annotation3D, BB3DControl> _bb3DControlDict;
        /// <summary>
        /// Per-annotation instruction telling the engine whether to render, show a thumbnail of, or
        /// hide the 3D content. OnPaint recomputes it every frame from the control's active scene
        /// state.
        /// </summary>
        private readonly Dictionary<Annotation3D, Annotation3DDrawState> _bb3DDrawStates;

        /// <summary>
        /// At most one of the two engine fields is non-null at a time. LoadRenderEngine creates one
        /// of them and ReleaseRenderEngine disposes both and sets them to null.
        /// </summary>
        private LegacyRenderingEngine _legacyEngine;
        private SkiaRenderingEngine _skiaEngine;

        // GPU resources
        private GRContext _grContext;
        /// <summary>
        /// Skia render target that wraps the OpenGL framebuffer that was bound when the GPU context
        /// was created. GPUScreenDrawer receives it and draws into it.
        /// </summary>
        private GRBackendRenderTarget _renderTarget;
        /// <summary>
        /// Drawer that receives the engine's output: BitBlitScreenDrawer for CPU Skia,
        /// GPUScreenDrawer for GPU Skia, and unused by the legacy engine. Code that needs the
        /// GPU-only queues checks for GPUScreenDrawer with an `as` cast.
        /// </summary>
        private IScreenDrawer _screenDrawer;
        
        /// <summary>
        /// The -1 sentinel means no engine is loaded. Refresh returns early on it, and the
        /// preference handler only swaps engines when a real engine was loaded before.
        /// </summary>
        private RenderingEngine2D _loadedRenderEngine = (RenderingEngine2D)(-1);

        /// <summary>
        /// Key of the interaction that was active before a pen's eraser end or barrel button
        /// switched to EraseInk or LassoSelect, so it can be restored. It holds an empty string
        /// when no such switch happened, and the stylus-up path relies on that to tell a long press
        /// apart from a press that switched interaction.
        /// </summary>
        public string CachedInteractionDuringErase { get; private set; } = string.Empty;

        /// <summary>
        /// Accumulates reasons to repaint from DoViewRefresh, Refresh, layout changes and hover
        /// changes. OnPaint passes them into the FrameState and then clears them, unless a user
        /// resize is in progress.
        /// </summary>
        private RefreshFlags _refreshFlags;

	    /// <summary>
	    /// OpenTK context and window info created on this control's handle for GPU rendering. They
	    /// are null under the CPU engines and after OnHandleDestroyed.
	    /// </summary>
	    private IGraphicsContext _context;
        private IWindowInfo _windowsInfo;

        /// <summary>
        /// Created once and then reused, so that repeated GPU failures never open a second copy of
        /// the warning dialog.
        /// </summary>
        private MessageBoxViewModel _fallbackViewModel;

	    /// <summary>
	    /// Result of the first GPU initialisation attempt: a usable OpenGL context of version 3.2
	    /// or later. The checked flag stops LoadRenderEngine from trying again after a failure.
	    /// </summary>
	    private bool _hasValidContext;
	    private bool _hasCheckedForValidContext;
	    /// <summary>
	    /// Guard against re-entrant OnPaint. It also tells DrawToScreen that a paint is already
	    /// running, so it skips a new invalidation.
	    /// </summary>
	    private bool _isPainting;

        /// <summary>
        /// Last value of the 3D rendering preference that was seen. The preference handler rebuilds
        /// the 3D controls only when the value goes from off to on.
        /// </summary>
        private bool _rendering3DEnabled;

		public OnPaintDone OnPaintDoneCallback;
		/// <summary>
		/// Static, so setting it makes OnPaint return early on every canvas in the process.
		/// </summary>
		public static bool SuspendDraw;

        private System.ComponentModel.IContainer components;
        private Panel panelHideMarkups;
        private Button buttonShowHidden;

		#endregion

        #region User Resize

        /// <summary>
        /// Size captured when a user resize begins. OnEndUserResize compares against it and skips
        /// RefreshSize when the size ended up the same.
        /// </summary>
        private Size _resizingStartSize;

        #endregion

        /// <summary>
        /// Quiet period in milliseconds that the settle timer waits after the last paint.
        /// </summary>
        public const int SETTLER_WAIT = 250;

        private DocumentContext _documentContext;

        /// <summary>
        /// Markup filter state fetched from the Markups dock tab for the current document context.
        /// Its two events feed the hidden-markup banner.
        /// </summary>
        private MarkupTabFilterInfo filterInfo;
        /// <summary>
        /// True while the pointer is over the hidden-markups button. OnPaint passes it into every
        /// FrameState.
        /// </summary>
        private bool _mouseOverHiddenButton;

        public int Rotation => DocumentContext.Rotation;
        /// <summary>
        /// Document zoom multiplied by the global horizontal base scale. This is the same X factor
        /// that ScreenToPDF and PDFToScreen divide or multiply by.
        /// </summary>
        public float CurrentScale => DocumentContext.Scale * Redline.BaseScaleX;
        /// <summary>
        /// Assigned once from UniqueID.Get in the constructor, before the early return, so even a
        /// canvas built without a core has an ID.
        /// </summary>
        public int ProgressID { get; }
        BBSize IDocumentCanvasCore.Size => new BBSize(Width, Height);
        /// <summary>
        /// The setter only invalidates when the reference actually changes, so assigning the same
        /// point repeatedly causes no repaint. Mouse leave and focus loss reset it to null.
        /// </summary>
        public ControlPoint ActiveControlPoint 
        {  
            get
            {
                return _activeControlPoint;
            }
            internal set
            {
                if (_activeControlPoint != value)
                {
                    _activeControlPoint = value;
                    this.Invalidate(); // Repaint
                }
            }
        }
        /// <summary>
        /// Gets or sets the document view that hosts the canvas.
        /// </summary>
        public DocumentView DocumentView { get; set; }

        /// <summary>
        /// When set, every input handler and WndProc return before reaching InputManager. WndProc
        /// still passes messages on to the base window procedure.
        /// </summary>
        public bool SuppressInteraction { get; set; }

        /// <summary>
        /// Created on first access with a callback that refreshes all views. Repeated reads return
        /// the same instance.
        /// </summary>
        public DimmerViewModel DimmerViewModel => _dimmerViewModel ?? (_dimmerViewModel = new DimmerViewModel(APreferences.Keg, () => Redline.Core.DoViewRefreshAllViews(RefreshFlags.PaintNow | RefreshFlags.UpdateDocumentPageViews)));

        public bool Dimmer
        {
            get => DimmerViewModel.Enabled;
            set => DimmerViewModel.Enabled = value;
        }

        IDocumentContextCore IDocumentCanvasCore.DocumentContext => DocumentContext;

        /// <summary>
        /// Gets the document context for this view.
        /// </summary>
        public DocumentContext DocumentContext
        {
            // Only UpdateDocumentContext and ProcessDocClose assign this property. The setter's
            // side effects (filter event wiring and the banner) therefore run exactly when the
            // displayed document changes.
            get
            {
                return _documentContext;
            }
            private set
            {
                // Handlers are removed only when a previous context existed. The field is then
                // cleared and fetched again for the new context, even when the new value is null.
                if (_documentContext != null && filterInfo != null)
                {
                    filterInfo.OnFilterAllChanged -= OnFilterAllChanged;
                    filterInfo.OnAnnotationHiddenUnhidden -= UpdateShowHiddenButtonHandler;
                }

                filterInfo = null;
                _documentContext = value;

                // The Markups dock tab is looked up by key on every assignment, and a filter info
                // is requested for this canvas's new context, which can be null.
                DockTabMarkup dockBinding = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
                filterInfo = dockBinding.GetMarkupFilterInfo(this.DocumentContext);

                if (filterInfo != null)
                {
                    filterInfo.OnFilterAllChanged += OnFilterAllChanged;
                    filterInfo.OnAnnotationHiddenUnhidden += UpdateShowHiddenButtonHandler;
                }

                // The banner is updated only when both the new context and the hosting
                // DocumentView are present.
                if (value != null && DocumentView != null)
                {
                    DocumentView.ShowBanner(value.ShowBanner);
                }
            }
        }

        /// <summary>
        /// Runs when the markup filter's global flag changes. Only when everything is unfiltered
        /// and no markup stays hidden does it clear TempHidden on every annotation, including
        /// remote ones. The banner is refreshed in every case.
        /// </summary>
        private void OnFilterAllChanged(object sender, EventArgs e)
        {
            if (filterInfo != null && !filterInfo.FilterAll && !filterInfo.HasHiddenMarkups)
            {
                var annotations = DocumentContext?.Document?.Annotations;
                if (annotations != null)
                {
                    foreach (var ann in annotations.GetWithRemote())
                    {
                        ann.TempHidden = false;
                    }
                }
            }

            // Reads DocumentContext.ActivePage without a null check, so this handler assumes a
            // context is set while the filter events are subscribed.
            this.UpdateShowHiddenButton(this.DocumentContext.ActivePage);
        }

        private void UpdateShowHiddenButtonHandler(object sender, EventArgs e)
        {
            UpdateShowHiddenButton(this.DocumentContext.ActivePage);
        }

        #region Trigonometry

        /// <summary>
        /// Gets the visible rectangle of the document view in PDF coordinates.
        /// </summary>
        public BBRectangleF PDFDisplayRectangle => ScreenToPDF(new BBRectangleF(0, 0, Width, Height));

        #endregion

        /// <summary>
        /// CS_OWNDC gives the window a private device context that survives between paints, which
        /// the OpenGL context created on this handle depends on. CS_HREDRAW and CS_VREDRAW
        /// invalidate the whole client area whenever the width or height changes.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                const int CS_VREDRAW = 0x1;
                const int CS_HREDRAW = 0x2;
                const int CS_OWNDC = 0x20;
                var cp = base.CreateParams;
                cp.ClassStyle |= CS_OWNDC | CS_HREDRAW | CS_VREDRAW;
                return cp;
            }
        }

        /// <summary>
        /// Whether this is the active view
        /// </summary>
        private bool IsActive => Redline.Core.ActiveDocumentCanvas == this;
        
        #region Multitouch support
        
        /// <summary>
        /// Pointer IDs currently held down, one list per input type. Touch handling ignores all
        /// touch pointers while any mouse pointer is tracked.
        /// </summary>
        private readonly List<uint> _trackedTouchPointers = new List<uint>();
        private readonly List<uint> _trackedStylusPointers = new List<uint>();
        private readonly List<uint> _trackedMousePointers = new List<uint>();
        /// <summary>
        /// One-shot 100 ms timer that delivers a deferred right-button MouseUp at _tapPoint after a
        /// long press. Its Tag says whether that MouseUp should also be treated as a mouse down and
        /// up.
        /// </summary>
        private readonly WindowsForms.Timer _longClickDelayTimer = new WindowsForms.Timer();
        private Point _prevMousePointerPoint = Point.Empty;
        private Point _prevPanPoint = Point.Empty;
        /// <summary>
        /// Time and client point of the last pointer press. Double-tap detection (radius 10 px,
        /// system double-click time) and long-press detection (radius 5 px, more than 800 ms) both
        /// compare against them.
        /// </summary>
        private DateTime _pointerDownTime = DateTime.Now;
        private Point _tapPoint = Point.Empty;
        private Point _holdTestPoint = Point.Empty;
        /// <summary>
        /// Interaction key to restore when touch selection mode ends. An empty string means nothing
        /// has been stored.
        /// </summary>
        private string _cachedInteractionDuringSelect = string.Empty;

        /// <summary>
        /// Last gesture location in client pixels and the starting finger distance for the current
        /// zoom gesture. _gestureArgs is set to -1 at GF_BEGIN so the next message records a
        /// baseline.
        /// </summary>
        private Point _gestureP1;
        private Point _gestureP2;
        private int _gestureArgs;
        private int _zoomOffset;
        private bool _redirectTouchToMouse;
        private bool _touchSelectionMode;
        /// <summary>
        /// Last pointer frame IDs that were processed, so repeated update messages for the same
        /// frame are skipped. The stylus field is also reused by the mouse pointer update path.
        /// </summary>
        private uint _touchInteractionFrameID;
        private uint _stylusInteractionFrameID;

        /// <summary>
        /// Hooks a caller can attach to pointer traffic. Each returns true to consume the event,
        /// and WndProc then skips the canvas's own processing for that pointer.
        /// </summary>
        public event MousePointerDown OnMousePointerDown;
        public event StylusPointerDown OnStylusPointerDown;
        public event MousePointerUp OnMousePointerUp;
        public event StylusPointerUp OnStylusPointerUp;
        public event ProcessMousePointerFrames OnProcessMousePointerFrames;
        public event ProcessStylusPointerFrames OnProcessStylusPointerFrames;
        #endregion


        /// <summary>
        /// Static page cache and active-page set shared by every canvas. ActivePages tracks which
        /// pages are visible in the active view; ReleaseRenderEngine on any canvas clears it.
        /// </summary>
        private static readonly FullPageCache FullPageCache = new FullPageCache(Revu.Application.RenderService);
        private static readonly HashSet<Page> ActivePages = new HashSet<Page>();
        
        /// <summary>
        /// Wires the canvas to the application core, preferences and input. With no core available
        /// it returns right after InitializeComponent, leaving the timer, dictionaries and input
        /// manager null, and BBDispose then does nothing.
        /// </summary>
        public DocumentCanvas()
        {
            ProgressID = UniqueID.Get();
            InitializeComponent();

            if (Redline.Core == null)
            {
                return;
            }

            // create the settling timer
            _settleTimer = new System.Timers.Timer(SETTLER_WAIT) {Enabled = false};
            _settleTimer.Elapsed += SettleTimerElapsed;

            _bb3DControlDict = new Dictionary<Annotation3D, BB3DControl>();
            _bb3DDrawStates  = new Dictionary<Annotation3D, Annotation3DDrawState>();

            // Opaque together with AllPaintingInWmPaint and UserPaint, and DoubleBuffered off,
            // means the background is never erased and WinForms adds no back buffer. Each engine
            // must therefore cover the whole clip rectangle itself.
            SetStyle(ControlStyles.Opaque, true);

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            DoubleBuffered = false;

            // register events
            if (Redline.Core != null)
            {
                // These subscriptions keep the canvas alive for as long as the core lives.
                // BBDispose removes exactly this set, and any handler added here must also be
                // removed there.
                Redline.Core.OnDocumentContextSwitch += OnDocumentContextSwitch;
                Redline.Core.OnDocumentContextPageSwitch += OnDocumentContextPageSwitch;
                Redline.Core.OnDocumentContextClosed += Core_OnDocumentContextClosed;
                Redline.Core.OnAnnotationsRebuild += Core_OnAnnotationsRebuild;
                Redline.Core.Documents.OnAnnotationDelete += Documents_OnAnnotationDelete;
                Redline.Core.OnAnnotationsLoaded += Core_OnAnnotationsLoaded;
                _inputManager = Redline.Core.InputManager;
            }
            
			APreferences.Keg.OnPreferencesUpdated += PreferenceKeg_OnPreferencesUpdated;
			
            MouseWheel += DocumentView_MouseWheel;
            GotFocus += DocumentView_GotFocus;
            LostFocus += DocumentView_LostFocus;
            
            // UsePointerApi is static, so constructing any canvas re-evaluates the tablet mode for
            // all of them.
            UsePointerApi = UseTabletTouchToPanZoom;
            _longClickDelayTimer.Interval = 100;
            _longClickDelayTimer.Tick += LongClickDelayTimer_Tick;
            if (IsWin8Tablet)
            {
                // On a pen-and-touch tablet, mouse input is turned into WM_POINTER messages as
                // well. This lets WndProc see mouse pointers alongside pen and touch.
                User32.EnableMouseInPointer(true);
            }

            _rendering3DEnabled = APreferences.Keg.Annotation3DRenderingEnabled;

            buttonShowHidden.BackColor = Color.DarkOrange;
            // The banner font takes its family name from the standard-14 Helvetica bold oblique
            // entry in the PDF font cache, and builds a 10-point bold italic GDI font from it.
            var hideMarkupsFont = PDFFactory.Worker.GetFontCache().Standard14Fonts["Helvetica-BoldOblique"];
            buttonShowHidden.Font = new Font(new FontFamily(hideMarkupsFont.FamilyName), 10, FontStyle.Bold | FontStyle.Italic);
            buttonShowHidden.Image = (System.Drawing.Image)BBTheme.Theme.Images.GetImageFromName("HideMarkups");
			
        }

        /// <summary>
        /// Handles disposal of internal data
        /// </summary>
        private void BBDispose()
        {
            // A null settle timer means the constructor returned early and nothing below was set
            // up.
            if (_settleTimer == null)
                return;

            ReleaseRenderEngine();
            // The keys are copied to a list first because UnloadAnnotation3DControl removes
            // entries from the dictionary being walked.
            foreach (var key in _bb3DControlDict.Keys.ToList())
            {
                UnloadAnnotation3DControl(key);
            }

            // Unregister events
            if (Redline.Core != null)
            {
				// Clean Up
                _inputManager?.HideToolTip(this);
                Redline.Core.OnDocumentContextSwitch -= OnDocumentContextSwitch;
                Redline.Core.OnDocumentContextPageSwitch -= OnDocumentContextPageSwitch;
                Redline.Core.OnDocumentContextClosed -= Core_OnDocumentContextClosed;
                Redline.Core.OnAnnotationsRebuild -= Core_OnAnnotationsRebuild;
                Redline.Core.Documents.OnAnnotationDelete -= Documents_OnAnnotationDelete;
                Redline.Core.OnAnnotationsLoaded -= Core_OnAnnotationsLoaded;

                // Dropping the paint callback here prevents a paint that is still queued from
                // calling into a listener that is being torn down.
                OnPaintDoneCallback = null;

                if (_inputManager != null)
                {
                    _inputManager.MouseMoveEvent -= InputManager_OnMouseMove;
                }
            }
            APreferences.Keg.OnPreferencesUpdated -= PreferenceKeg_OnPreferencesUpdated;
        }

        /// <summary>
        /// In .NET Framework this attribute lets a catch block in the method see corrupted-state
        /// exceptions such as AccessViolationException. The GPU initialisation reached from here
        /// may raise those.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void OnHandleCreated(EventArgs eventArgs)
        {
            // The GPU context needs a real window handle, so it is created here when GPU rendering
            // is already preferred. LoadRenderEngine creates it lazily if the preference changes
            // later.
            if (APreferences.Keg.RenderEngine == RenderingEngine2D.SkiaGpu)
                InitializeGpuContext();
            
            // The base call comes after GPU setup, so HandleCreated listeners see the context
            // ready.
            base.OnHandleCreated(eventArgs);
        }

        /// <summary>
        /// Creates the OpenGL context, checks its version, and builds the Skia GPU context.
        /// Whatever happens, _hasCheckedForValidContext ends up true, so LoadRenderEngine makes at
        /// most one attempt per context lifetime.
        /// </summary>
        private void InitializeGpuContext()
        {
            try
            {
                InitializeOpenTK();

                string versionString = GL.GetString(StringName.Version);
                // The major and minor numbers are read from the first and third characters of the
                // version string. For a string beginning "4.6", that gives major 4 and minor 6,
                // which passes the 3.2 check.
                var majorVersion = int.Parse(versionString[0].ToString());
                var minorVersion = int.Parse(versionString[2].ToString());

                PDFUtil.Report.Log("OpenGL version: " + versionString);

                // Example: 3.1 fails on the minor check, 3.2 passes, and 2.x fails on the major
                // check. On failure the method leaves _hasValidContext false, and LoadRenderEngine
                // then falls back to CPU rendering.
                if (majorVersion < 3 || (majorVersion == 3 && minorVersion < 2))
                {
                    PDFUtil.Report.Warn("An OpenGL version 3.2 or above is required to use hardware rendering. Falling back to software");
                    _hasValidContext = false;
                    _hasCheckedForValidContext = true;
                    return;
                }

                InitializeSkiaGpuContext();
                _hasValidContext = true;
            }
            catch (Exception e)
            {
                // Any exception, including a corrupted-state exception, is logged and turned into
                // an invalid context instead of crashing handle creation.
                PDFUtil.Report.ErrSilent(e);
                _hasValidContext = false;
            }

            _hasCheckedForValidContext = true;
        }
        
        /// <summary>
        /// Must run while the OpenTK context created by InitializeOpenTK is current, because the
        /// Skia GL interface and all the GL queries use the current context.
        /// </summary>
        private void InitializeSkiaGpuContext()
        {
            // The interface object is only needed to create the GRContext, so it is disposed right
            // away.
            using (var glInterface = GRGlInterface.Create())
            {
                _grContext = GRContext.CreateGl(glInterface);
            }

            // get the framebuffer, stencil size and sample count as a destination
            GL.GetInteger(GetPName.FramebufferBinding, out var framebuffer);
            GL.GetFramebufferAttachmentParameter(FramebufferTarget.DrawFramebuffer, FramebufferAttachment.Stencil, FramebufferParameterName.FramebufferAttachmentStencilSize, out int stencil);
            GL.GetInteger(GetPName.Samples, out var samples);

            // create the skia render target
            var glInfo = new GRGlFramebufferInfo((uint)(IntPtr)framebuffer, SKColorType.Rgba8888.ToGlSizedFormat());

            // Width and height are given as 0 here. Only the framebuffer, sample count and stencil
            // come from the live GL state.
            _renderTarget = new GRBackendRenderTarget(0, 0, samples, stencil, glInfo);
        }
        
        private void InitializeOpenTK()
        {
            // Binds OpenTK to this control's HWND. Accessing Handle creates the handle if it does
            // not exist yet.
            _windowsInfo = OpenTK.Platform.Utilities.CreateWindowsWindowInfo(this.Handle);

            GraphicsMode mode = OpenGLHelper.CreateGraphicsMode();
            _context = new GraphicsContext(mode, _windowsInfo);
            // LoadAll resolves the OpenGL entry points for the new context. The GL.GetString call
            // that follows depends on this.
            _context.LoadAll(); // load the OpenGL context.
        }


        /// <summary>
        /// The GL context is tied to this handle, so it and the Skia context are torn down when the
        /// handle goes away. base.OnHandleDestroyed is called afterwards.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs eventArgs)
        {
            // The GL context is disposed first and the Skia context second. DisposeSkiaGpuContext
            // abandons the Skia context without releasing resources, so it makes no GL calls
            // against the context that is already gone.
            DisposeOpenTK();
            DisposeSkiaGpuContext();
            base.OnHandleDestroyed(eventArgs);
        }

        private void DisposeSkiaGpuContext()
        {
            // AbandonContext(false) tells Skia its GPU objects are no longer valid and not to
            // issue GL calls to free them.
            _grContext?.AbandonContext(false);
            _grContext?.Dispose();
            _grContext = null;
        }

        private void DisposeOpenTK()
        {
            // Disposal order mirrors creation in reverse: the context, then the window info it was
            // built on.
            _context?.Dispose();
            _context = null;
            _windowsInfo?.Dispose();
            _windowsInfo = null;
        }

        /// <summary>
        /// Reinitialize the OpenGL context in case it becomes invalidated.
        /// </summary>
        public void ResetOpenGL()
        {
            // Only a canvas that currently runs the GPU engine rebuilds anything. The engine is
            // released before the contexts and loaded again after, so no drawer holds a GL object
            // from the old context.
            if (_loadedRenderEngine == RenderingEngine2D.SkiaGpu)
            {
                ReleaseRenderEngine();
                DisposeOpenTK();
                DisposeSkiaGpuContext();
                InitializeGpuContext();
                LoadRenderEngine();
            }
        }

        /// <summary>
        /// Runs on every preference change and also directly from FallbackToCpuRendering. The
        /// engine is swapped only when one is loaded and the preferred engine now differs, so a
        /// canvas with no document loads nothing here.
        /// </summary>
        private void PreferenceKeg_OnPreferencesUpdated()
        {
            var engine = APreferences.Keg.RenderEngine;
            if (_loadedRenderEngine != (RenderingEngine2D)(-1) && engine != _loadedRenderEngine)
            {
                // Unload the old renderer and load the new one
                ReleaseRenderEngine();
                LoadRenderEngine();
            }

            var showPreviewWhenPanning = APreferences.Keg.EnableRenderPreviewWhenPanning;
            var renderWhenPossible = APreferences.Keg.RenderStyle == 1;
            
            // Both engines receive the new options; whichever field is null is skipped.
            _skiaEngine?.SetRenderOptions(showPreviewWhenPanning, renderWhenPossible);
            _legacyEngine?.SetRenderOptions(showPreviewWhenPanning, renderWhenPossible, APreferences.Keg.RenderRate);

            // The tablet mode preference may have changed, so the static pointer-mode switch is
            // recomputed.
            UsePointerApi = UseTabletTouchToPanZoom;
            LogRenderingEngineState();

            // 3D controls are only rebuilt when the preference goes from off to on. Turning it off
            // leaves the existing controls in place, and CreateBBControl refuses to create new
            // ones.
            if (_rendering3DEnabled != APreferences.Keg.Annotation3DRenderingEnabled)
            {
                _rendering3DEnabled = APreferences.Keg.Annotation3DRenderingEnabled;

                if (_rendering3DEnabled && this.DocumentContext?.Document != null)
                {
                    Consolidate3DAnnotations(this.DocumentContext.Document);
                }
            }

            this.Invalidate();
        }
        
        /// <summary>
        /// Writes one status line describing the chosen 2D engine, render style and 3D engine. For
        /// example, Skia with style 1 and hardware 3D gives "2DEngine: Software (skia), Mode:
        /// Default, DirectX: Hardware".
        /// </summary>
        private static void LogRenderingEngineState()
        {
            var the2DEngine = APreferences.Keg.RenderEngine;
            var theStyle = APreferences.Keg.RenderStyle;
            var the3DEngine = APreferences.Keg.Annotation3DRenderingEngine;

            var message = "2DEngine: ";

            if (the2DEngine == PreferencePanelRendering2DViewModel.RenderingEngineEnum.Skia)
                message += "Software (skia)";
            else if (the2DEngine == PreferencePanelRendering2DViewModel.RenderingEngineEnum.SkiaGpu)
                message += "Hardware (skia)";
            else
                message += "Legacy (GDI)";

            message += ", Mode: ";

            if (theStyle == 1)
                message += "Default";
            else
                message += "Wait";

            message += ", DirectX: ";

            if (the3DEngine == APreferences.RenderingEngine3D.Hardware)
                message += "Hardware";
            else if (the3DEngine == APreferences.RenderingEngine3D.Software)
                message += "Software";
            else
                message += "Disabled";

            PDFUtil.Report.Msg("Rendering State", message);
        }

        #region Rendering

        /// <summary>
        /// Lets the catch block below see AccessViolationException from the GPU driver, so the
        /// canvas can fall back to CPU rendering instead of the process ending.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void OnPaint(PaintEventArgs e)
        {
            // An empty clip rectangle is widened to the whole client area, and the result is then
            // clipped to the client bounds. For example, a 0x0 clip on an 800x600 canvas becomes
            // (0,0,800,600).
            var cr = WinExtentions.ToBB(e.ClipRectangle);
            if (cr.IsEmpty)
            {
                cr = new BBRectangle(0, 0, Width, Height);
            }

            cr = BBRectangle.Intersect(cr, new BBRectangle(0, 0, Width, Height));

            // Returns before any state changes when the canvas is already painting, drawing is
            // suspended, the application is closing, or there is no live document or active page.
            // The engines are not touched in these cases.
            if (_isPainting || SuspendDraw || Redline.Core.Closing ||
                DocumentContext == null || DocumentContext.Document.IsClosing || DocumentContext.ActivePage == null)
            {
                return;
            }

            _isPainting = true;
            try
            {
                // Idle drawing in the core is paused for the length of the paint, and the settle
                // countdown is cancelled. Both are restarted after the engine has drawn.
                Redline.Core.DrawIdleStop(false);
                StopSettlingTimer();

                // The page layout fitted to the current client size. Both the 3D controls and the
                // frame state depend on it.
                var pageViews = DocumentContext.GetFitPages(Width, Height);

                // Make sure the 3D controls are in sync with the page views
                foreach (var bb3DControl in _bb3DControlDict.Values)
                {
                    // A 3D control whose page is not visible gets a null page view. UpdatePosition
                    // receives the canvas bounds too, so it can place or hide the control.
                    var pageView = pageViews.FirstOrDefault(tempView => tempView.Page == bb3DControl.Annotation3D.Page);

                    bb3DControl.UpdatePosition(pageView, WinExtentions.ToBB(Bounds));
                }

                // Set the 3D drawing states that will be used to paint the 3D annotations on the canvas
                foreach (var annotation3D in _bb3DDrawStates.Keys.ToList())
                {
                    // The keys are copied to a list because entries in _bb3DDrawStates are
                    // overwritten while walking it.
                    var pContext = _bb3DControlDict[annotation3D].SceneDisplayContext;

                    // A scene in print-layout state is hidden at once, before the scene-enabled
                    // and snapshot checks are made.
                    if (_bb3DControlDict[annotation3D].SceneDisplayContext.GetActive3DStateEnum() == BB3DState.PrintLayout)
                    {
                        _bb3DDrawStates[annotation3D] = Annotation3DDrawState.Hidden;
                        continue;
                    }
                    if (!pContext.ActiveState.SceneEnabled)
                    {
                        _bb3DDrawStates[annotation3D] = Annotation3DDrawState.Hidden;
                    }
                    else if (pContext.ActiveState.ShowSnapshot)
                    {
                        _bb3DDrawStates[annotation3D] = Annotation3DDrawState.Thumbnail;
                    }
                    else
                    {
                        _bb3DDrawStates[annotation3D] = Annotation3DDrawState.Render;
                    }    
                }

                // Snapshot of everything the engine needs for this frame. The refresh flags are
                // captured here before they are cleared below.
                var fs = new FrameState(DocumentContext, cr, _refreshFlags, pageViews, _bb3DDrawStates, _mouseOverHiddenButton);

                // During a user resize the flags are left in place and the Skia engine is not
                // given the new frame. After the resize, the first paint therefore still sees
                // every flag that was raised during it.
                if (!IsResizing)
                {
                    _refreshFlags = RefreshFlags.None;
                    _skiaEngine?.UpdateFrame(fs);
                }

                // Only the active canvas reports which pages came into and out of view. That keeps
                // the shared ActivePages set describing one view.
                if (IsActive)
                    TrackPageChanges(fs.PageViews);

                // The engine chosen for this frame comes from the current preference, not from
                // _loadedRenderEngine. If the preference changed and the matching engine field is
                // still null, that case returns without drawing.
                var elemZise = WinExtentions.ToBB(Size);
                switch (APreferences.Keg.RenderEngine)
                {
                    case RenderingEngine2D.Skia:
                        if (_skiaEngine == null)
                            return;

                        // Make sure the size is current
                        var screenSurface = _screenDrawer.ScreenSurface;
                        // The CPU screen surface is rebuilt whenever it is missing or its size
                        // differs from the control's size, before the engine draws into it.
                        if (screenSurface == null || screenSurface.Size != elemZise)
                            _screenDrawer.SetScreenSize(elemZise);

                        // The engine draws into the drawer's surface, and the blit copies that
                        // surface onto the window DC.
                        _skiaEngine.Paint(e);
                        _screenDrawer.BlitToScreen(e);

                        // Standard painting
                        // Draw this one last for visibility
                        if (Revu.Application.DrawCrosshairs && _crosshairLocation != new BBPoint(-1, -1))
                            DrawCrosshair(e.Graphics);
                        
                        break;

                    // The GPU path requires the drawer to be a GPUScreenDrawer. That holds only
                    // when LoadRenderEngine succeeded with a valid context.
                    case RenderingEngine2D.SkiaGpu:
                        var drawer = _screenDrawer as GPUScreenDrawer;
                        if (_skiaEngine == null || drawer == null)
                            return;

                        // GL calls go to whichever context is current on the thread, so this
                        // canvas's context is made current before any drawing.
                        if (!_context.IsCurrent)
                            _context.MakeCurrent(_windowsInfo);
                        
                        // Make sure the size is current
                        var currentScreenSurface = _screenDrawer.ScreenSurface;
                        if (currentScreenSurface == null || currentScreenSurface.Size != elemZise)
                        {
                            // After a size change, the surface is resized, OpenTK updates the
                            // context for the new window size, and pending Skia work is flushed.
                            _screenDrawer.SetScreenSize(elemZise);
                            _context.Update(_windowsInfo);
                            _grContext.Flush();
                        }

                        _skiaEngine.Paint(e);

                        // Standard painting
                        // Draw this one last for visibility
                        if (Revu.Application.DrawCrosshairs && _crosshairLocation != new BBPoint(-1, -1))
                            drawer.DrawCrosshair(_crosshairLocation);

                        // Unlike the CPU paths, input overlays here are drawn before supplemental
                        // surfaces and before the buffer swap, so they land in the same GL frame.
                        _inputManager.Paint(this, e.Graphics);
                        drawer.DrawSupplementalSurfaces();
                        
                        // Push the rendered buffer to the UI
                        if(!IsResizing)
                             _context.SwapBuffers();
                        else
                            _screenDrawer.BlitToScreen(e);

                        break;

                    case RenderingEngine2D.Legacy:

                        if (_legacyEngine == null)
                            return;

                        _legacyEngine.Paint(e, fs);

                        // Standard painting
                        // Draw this one last for visibility
                        if (Revu.Application.DrawCrosshairs)
                            DrawCrosshair(e.Graphics);

                        break;

                    // An engine value outside the three known cases draws nothing and skips the
                    // settle timer and the paint-done callback.
                    default:
                        return;
                }

                // Restarts the settle countdown, then resumes core idle drawing through
                // BeginInvoke, so it runs after the current paint message has finished.
                StartSettler();
                BeginInvoke(new HandlerBool(Redline.Core.DrawIdleStart), new object[] { false });

                // The GPU path already drew the input overlay inside its GL frame, so it is drawn
                // here only for the two CPU engines.
                if (APreferences.Keg.RenderEngine != RenderingEngine2D.SkiaGpu)
                {
                    _inputManager.Paint(this, e.Graphics);
                }

                OnPaintDoneCallback?.Invoke(this);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
                // Every exception is logged. The switch to CPU rendering happens only for GPU
                // drawers that hit an access violation, lost their Skia context, or report invalid
                // buffers.
                if (_screenDrawer is GPUScreenDrawer drawer && (ex is AccessViolationException || _grContext == null || !drawer.HasValidBuffers()))
                {
                    FallbackToCpuRendering();
                }
            }
            finally
            {
                _isPainting = false;
                
                // While frame counting is on, each finished paint adds one to the count and
                // records the longest time between consecutive paint completions. The Stopwatch is
                // created stopped, so the first frame adds 0 ms.
                if (_countingFrames)
                {
                    _frameCount++;
                    _maxFrameTime = Math.Max(_maxFrameTime, _frameTimer.ElapsedMilliseconds);
                    _frameTimer.Restart();
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Attached only while the mouse is inside the canvas (see OnMouseEnter and OnMouseLeave).
        /// It reads the cursor position directly instead of using the event arguments.
        /// </summary>
        private void InputManager_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!Revu.Application.DrawCrosshairs)
                return;

            var pos = WinExtentions.ToBB(PointToClient(Cursor.Position));

            // The legacy crosshair is drawn with an XOR-style raster operation, so drawing it
            // twice at the same spot erases it. The first call removes the crosshair at the old
            // position and the second draws it at the new one.
            if (_loadedRenderEngine == RenderingEngine2D.Legacy)
            {
                var graph = CreateGraphics();
                // create attached line
                DrawCrosshair(graph);
                _crosshairLocation = pos;
                // draw new line
                DrawCrosshair(graph);
                graph.Dispose();
            }
            else
            {
                // The Skia paths draw the crosshair as part of each frame, so storing the position
                // and invalidating is enough.
                _crosshairLocation = pos;
                Invalidate();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // The handler is removed before it is added, so repeated enter events never attach it
            // twice.
            _inputManager.MouseMoveEvent -= InputManager_OnMouseMove;
            _inputManager.MouseMoveEvent += InputManager_OnMouseMove;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _inputManager.MouseMoveEvent -= InputManager_OnMouseMove;

            // Erase the crosshair when legacy rendering
            if (Revu.Application.DrawCrosshairs && _loadedRenderEngine == RenderingEngine2D.Legacy)
            {
                var graph = CreateGraphics();
                DrawCrosshair(graph);
                graph.Dispose();
            }

            _crosshairLocation = new BBPoint(-1, -1);
            this.Invalidate();
        }

        /// <summary>
        /// Compares the pages visible this frame with the static ActivePages set. Example: active
        /// {1,2}, visible {2,3} gives an in-view event for 3, removes 2 from the unmatched list,
        /// and sends a not-in-view event for 1, leaving {2,3}.
        /// </summary>
        private static void TrackPageChanges(List<PageView> contextPageViews)
        {
            // Starts as a copy of every previously active page. Each page still seen is removed
            // from it, so what remains at the end has left the view.
            var unmatchedPages = ActivePages.ToList();

            // go through the PageViews that are currently in view
            foreach (var pageView in contextPageViews)
            {
                if (!ActivePages.Contains(pageView.Page))
                {
                    // if a view was called by DoViewRefresh and not by DocumentView_Paint then we must to catch this
                    Redline.Core.DoPageInActiveView(pageView.Page);
                    ActivePages.Add(pageView.Page);
                }
                else
                {
                    // remove it from our list to find all pages that weren't in view
                    unmatchedPages.Remove(pageView.Page);
                }
            }

            // go through pages that are no longer in view
            foreach (var page in unmatchedPages)
            {
                Redline.Core.DoPageNotInActiveView(page);
                ActivePages.Remove(page);
            }
        }

        /// <summary>
        /// Clears the legacy page buffers and flags the view for a full update.
        /// </summary>
        public void ClearPageBufferCache()
        {
            // Refresh flags are raised even under the Skia engine, which has no page buffer cache
            // to clear here, so the next paint still rebuilds the page views.
            _legacyEngine?.ClearPageBufferCache();
            _refreshFlags |= RefreshFlags.PaintNow | RefreshFlags.UpdateDocumentPageViews;
        }
        
        #region Pan & Zoom

        /// <summary>
        /// Activates the page under a mouse point, using the fit pages with the default size. Only
        /// the first page view containing the point is considered, and the view refreshes only when
        /// SetPage reports a change.
        /// </summary>
        public void PageClick(WindowsForms.MouseEventArgs e)
        {
            var pageViews = DocumentContext.GetFitPages();

            var pt = e.Location.ToBB();
            foreach (PageView pv in pageViews)
            {
                if (pv.BoundsInScreen.Contains(pt))
                {
                    if (DocumentContext.SetPage(pv))
                    {
                        LightRefresh(true);
                        break;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Repaints the view and updates the rulers, banner and scroll bars.
        /// </summary>
        public void LightRefresh(bool updateScale)
        {
            // The current interaction is told first, so it can adjust its state before the frame
            // is redrawn.
            _inputManager.CurrentInteraction.OnBeforeLightRefresh();

            var drawer = _screenDrawer as GPUScreenDrawer;
            if (drawer != null)
            {
                // On the GPU path both queued surface lists get a clear action, so the next frame
                // starts from empty action and inverted surfaces.
                drawer.ActionActions.Add(surface => surface.Canvas.Clear());
                drawer.InvertedActions.Add(surface => surface.Canvas.Clear());
            }

            Invalidate();

            // Ruler, banner and scroll bar updates touch UI controls, so they are marshalled onto
            // the UI thread when this is called from another thread. In that case they run after
            // this method returns.
            var invoker = Redline.Core.GetInvoker();
            if (invoker.InvokeRequired)
            {
                invoker.BeginInvoke(new Action(() =>
                {
                    DocumentView.UpdateRulers();
                    DocumentView.UpdateInfoBanner();
                    DocumentView.UpdateScrollBars();
                }));
            }
            else
            {
                DocumentView.UpdateRulers();
                DocumentView.UpdateInfoBanner();
                DocumentView.UpdateScrollBars();
            }

            // Scale listeners are notified only when the caller says the zoom may have changed.
            // Panning passes false.
            if (updateScale)
            {
                Redline.Core.DoScaleUpdated(DocumentContext);
            }
        }

        #endregion

        #region Crosshairs

        /// <summary>
        /// Draws a one-pixel full-width and full-height crosshair through _crosshairLocation in the
        /// snap colour, using raw GDI. R2_NOTXORPEN inverts the pixels it covers, so a second call
        /// with the same location restores them.
        /// </summary>
        private void DrawCrosshair(Graphics g)
        {
            var pen = GDI32.CreatePen(0, 1, ColorTranslator.ToWin32(APreferences.Keg.SnapColor.ToGDIColor()));
            var hDC = g.GetHdc();
            var oldObj = GDI32.SelectObject(hDC, pen);

            GDI32.SetROP2(hDC, GDI32.R2_NOTXORPEN);
            GDI32.MoveToEx(hDC, _crosshairLocation.X, 0, IntPtr.Zero);
            GDI32.LineTo(hDC, _crosshairLocation.X, Height);
            GDI32.MoveToEx(hDC, 0, _crosshairLocation.Y, IntPtr.Zero);
            GDI32.LineTo(hDC, Width, _crosshairLocation.Y);

            // The previous pen is selected back and the HDC released before the pen is deleted.
            // GDI objects must not be deleted while still selected into a DC.
            GDI32.SelectObject(hDC, oldObj);
            g.ReleaseHdc(hDC);

            GDI32.DeleteObject(pen);
        }

        #endregion
        
        /// <summary>
        /// Draw to the screen before any other graphics are drawn
        /// </summary>
        /// <param name="drawAction"></param>
        /// <param name="invertColor"></param>
        public void DrawToScreen(Action<SKSurface> drawAction, bool invertColor = false)
        {
            var drawer = _screenDrawer as GPUScreenDrawer;
            if (drawer == null)
                return;

            if(!invertColor)
                drawer.ActionActions.Add(drawAction);
            else
                drawer.InvertedActions.Add(drawAction);

            if(!_isPainting)
                Invalidate();
        }

        #region Document and Render Engine State Management
        
        /// <summary>
        /// Update the document the canvas represents
        /// </summary>
        public void UpdateDocumentContext(DocumentContext documentContext)
        {
            if (!ReferenceEquals(DocumentContext, documentContext))
            {
                ReleaseRenderEngine();

                if (DocumentContext != null)
                {
                    DocumentContext.DocumentContextModel.PropertyChanged -= DocumentContextModelOnPropertyChanged;
                }

                DocumentContext = documentContext;

                if (DocumentContext != null)
                {
                    DocumentContext.DocumentContextModel.PropertyChanged += DocumentContextModelOnPropertyChanged;

                    // The engine is only loaded for a non-null context. Clearing the context
                    // leaves the canvas with no engine, and Refresh then returns early.
                    LoadRenderEngine();
                    LightRefresh(true);
                }
            }
        }

        /// <summary>
        /// Only a change to the page layout (for example single page versus continuous) forces the
        /// page views to be rebuilt on the next paint.
        /// </summary>
        private void DocumentContextModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DocumentContext.PageLayout))
            {
                _refreshFlags |= RefreshFlags.UpdateDocumentPageViews;
                Invalidate();
            }
        }

        /// <summary>
        /// Loads the user's preferred rendering engine
        /// </summary>
        private void LoadRenderEngine()
        {
            _loadedRenderEngine = APreferences.Keg.RenderEngine;

            // Note: This need to be stored locally and passed to the rendering engine
            //       because the user can change the rendering state before we call PaintPage
            var showPreviewWhenPanning = APreferences.Keg.EnableRenderPreviewWhenPanning;
            var renderWhenPossible = APreferences.Keg.RenderStyle == 1;

            switch (APreferences.Keg.RenderEngine)
            {
                case RenderingEngine2D.Skia:

                    // The CPU Skia engine draws to an off-screen surface that BitBlitScreenDrawer
                    // copies to the window on each paint.
                    _screenDrawer = new BitBlitScreenDrawer();

                    _skiaEngine = new SkiaRenderingEngine(this, _inputManager, FullPageCache, _screenDrawer);
                    _skiaEngine.SetRenderOptions(showPreviewWhenPanning, renderWhenPossible);
                    PDFFactory.Worker.SetActiveGraphicsFactory(GraphicsFactory.Skia);
                    break;

                case RenderingEngine2D.SkiaGpu:

                    // The handle may have been created while a CPU engine was preferred, in which
                    // case OnHandleCreated never tried GPU setup. It is tried once here.
                    if (!_hasCheckedForValidContext)
                        InitializeGpuContext();

                    if (!_hasValidContext) //Unable to render on GPU
                    {
                        // FallbackToCpuRendering stores Skia as the preference and runs the
                        // preference handler. That handler sees the recorded SkiaGpu engine
                        // differs from the new preference, releases it and calls this method
                        // again, which then takes the Skia branch.
                        FallbackToCpuRendering();
                    }
                    else
                    {
                        _screenDrawer = new GPUScreenDrawer(_grContext, _renderTarget);

                        _skiaEngine = new SkiaRenderingEngine(this, _inputManager, FullPageCache, _screenDrawer);
                        _skiaEngine.SetRenderOptions(showPreviewWhenPanning, renderWhenPossible);
                        PDFFactory.Worker.SetActiveGraphicsFactory(GraphicsFactory.Skia);
                    }
                    break;

                default:
                    // Every other value, including Legacy, loads the GDI engine, and the PDF
                    // graphics factory is switched to the Windows implementation.
                    _legacyEngine = new LegacyRenderingEngine(this, _inputManager);
                    _legacyEngine.SetRenderOptions(showPreviewWhenPanning, renderWhenPossible, APreferences.Keg.RenderRate);
                    PDFFactory.Worker.SetActiveGraphicsFactory(GraphicsFactory.Windows);
                    break;
            }
        }


        /// <summary>
        /// Displays a warning that GPU rendering failed and falls back to CPU rendering
        /// </summary>
        private void FallbackToCpuRendering()
        {
            var okButtons = new string[] { CoreLoc.Translated.StrOK1 };
            if (_fallbackViewModel == null)
            {
                _fallbackViewModel = new MessageBoxViewModel(UtilitiesFactory.Worker.GetBrand().ProductName,
                    CoreLoc.Translated.StrGpuDriverErrorHeader, CoreLoc.Translated.StrGpuDriverError,
                    AlertIcons.Warning, false, okButtons, null, okButtons[0]);
            }
            // ShowModal blocks until the user closes the dialog. The preference change happens
            // afterwards.
            if(!_fallbackViewModel.IsOpen)
                _fallbackViewModel.DialogService.ShowModal(_fallbackViewModel, null);

            UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.GraphicsError, "RenderingFallback");
            APreferences.Keg.RenderEngine = RenderingEngine2D.Skia;

            PreferenceKeg_OnPreferencesUpdated();
        }

        /// <summary>
        /// Releases resources used by the rendering engine
        /// </summary>
        private void ReleaseRenderEngine()
        {
            StopSettlingTimer();

            if (_legacyEngine != null)
            {
                _legacyEngine.Dispose();
                _legacyEngine = null;
            }

            if (_skiaEngine != null)
            {
                _skiaEngine.Dispose();
                _skiaEngine = null;
                _screenDrawer.Dispose();
            }

            ActivePages.Clear();

            // Marks that no engine is loaded, which Refresh and the preference handler both test.
            _loadedRenderEngine = unchecked((RenderingEngine2D)(-1));
        }

        #endregion

        #region Annotation 3D

        /// <summary>
        /// Removes one annotation's 3D control from the dictionaries and the child controls, clears
        /// it as the active scene when it is active, and disposes it. Null or unknown annotations
        /// are ignored, and any exception is logged instead of being thrown.
        /// </summary>
        public void UnloadAnnotation3DControl(Annotation3D annotation3D)
        {
            try
            {
                if (annotation3D != null && _bb3DControlDict.TryGetValue(annotation3D, out var bb3DControl) && bb3DControl != null)
                {
                    // If this canvas has an active 3D scene, make it inactive
                    if (DocumentContext?.ActiveScene3D != null && DocumentContext.ActiveScene3D.Annotation3D == annotation3D)
                    {
                        DocumentContext.ActiveScene3D = null;
                    }

                    _bb3DControlDict.Remove(annotation3D);
                    _bb3DDrawStates.Remove(annotation3D);

                    this.Controls.Remove(bb3DControl);

                    // The load status is reset and menus hidden before disposal, so the control
                    // ends in an idle state.
                    bb3DControl.LoadStatus = A3DRenderer.Load3DStatus.NoProgress;
                    bb3DControl.HideMenus();
                    bb3DControl.SafeDispose();
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
            }
        }

        public void Annotation3DSelectabilityChanged(bool allowed)
        {
            foreach (var control3D in _bb3DControlDict.Values)
            {
                control3D.Annotation3DSelectabilityChanged(allowed);
            }
        }

        /// <summary>
        /// Fired for every document context switch in the core, not only this canvas's. The 3D
        /// control reconciliation still limits itself to annotations of this canvas's document.
        /// </summary>
        private void OnDocumentContextSwitch(IDocumentContextCore documentContext)
        {
            if (documentContext?.Document != null)
            {
                Consolidate3DAnnotations(documentContext.Document);
                UpdateShowHiddenButton(documentContext.ActivePage);
            }
        }

        /// <summary>
        /// Orders 3D annotations by UniqueID. Consolidate3DAnnotations depends on both lists being
        /// sorted by this key.
        /// </summary>
        private static int CompareAnnotations(Annotation3D ann1, Annotation3D ann2)
        {
            return ann1.UniqueID.CompareTo(ann2.UniqueID);
        }

        /// <summary>
        /// Reconciles this canvas's 3D controls with the document's 3D annotations. It walks two
        /// ID-sorted lists in parallel, creating, migrating or unloading controls. A document with
        /// no annotations at all returns at once and leaves existing controls as they are.
        /// </summary>
        private void Consolidate3DAnnotations(Document document)
        {
            // there are no annotations that can have bb3d objects
            if (document.Annotations.Count == 0)
                return;

            // We have to do a two pass here to avoid iterating over a modifying collection
            // The first pass detects missing controls.
            var newAnnotations3D = document.Annotations.OfType<Annotation3D>().ToList();
            // the second pass detects annotation in canvas that should be removed
            var canvasAnnotations3D = _bb3DControlDict.Keys.Where(ann => ann.Document == document).ToList();

            // We sort them because we can then be sure that the order is consistent between annotation lists (UI thread and render thread)
            newAnnotations3D.Sort(CompareAnnotations);
            // Example of the walk below: document IDs [1,3,4] and canvas IDs [1,2,4]. 1 matches, 3
            // > 2 unloads 2, 3 < 4 creates 3, and 4 matches. Nothing is left over for the trailing
            // loops.
            canvasAnnotations3D.Sort(CompareAnnotations);

            // set two dedicated counters that we are going to use to iterate in parallel and discover changes between lists
            int newAnnIndex = 0, currentAnnIndex = 0;

            // iteration in parallel thanks to the fact that both lists are sorted and share the same properties (ID)
            while (newAnnIndex < newAnnotations3D.Count && currentAnnIndex < canvasAnnotations3D.Count)
            {
                var newAnnotation = newAnnotations3D[newAnnIndex];
                var currentAnnotation = canvasAnnotations3D[currentAnnIndex];

                var comparisonResult = CompareAnnotations(newAnnotation, currentAnnotation);

                // A smaller ID on the document side means that annotation has no control yet, so
                // only the document-side index moves forward.
                if (comparisonResult < 0) // new annotation has been added to annotation list
                {
                    CreateBBControl(newAnnotation);
                    newAnnIndex++;
                }
                else if (comparisonResult == 0) // annotation already existed
                {
                    // If this is a new version of an existing annotation, migrate the 3D scene from the old to the new
                    if (!ReferenceEquals(newAnnotation, currentAnnotation))
                    {
                        _bb3DControlDict[currentAnnotation].ApplyAnn3DMigration(newAnnotation);
                        _bb3DControlDict[newAnnotation]  = _bb3DControlDict[currentAnnotation];
                        _bb3DControlDict.Remove(currentAnnotation);
                        _bb3DDrawStates[newAnnotation] = _bb3DDrawStates[currentAnnotation];
                        _bb3DDrawStates.Remove(currentAnnotation);
                    }

                    newAnnIndex++;
                    currentAnnIndex++;
                }
                else // annotation has been removed
                {
                    // A smaller canvas-side ID is no longer in the document, so its control is
                    // unloaded.
                    UnloadAnnotation3DControl(currentAnnotation);
                    currentAnnIndex++;
                }
            }

            // one of the lists reached the total count before the other one so we iterate on what is left in both lists
            for (int i = newAnnIndex; i < newAnnotations3D.Count; i++)
            {
                CreateBBControl(newAnnotations3D[i]);
            }

            for (int i = currentAnnIndex; i < canvasAnnotations3D.Count; i++)
            {
                UnloadAnnotation3DControl(canvasAnnotations3D[i]);
            }
        }

        /// <summary>
        /// Page switches in continuous layout change the screen mapping, so the zoom fit is
        /// recomputed. In every layout the banner is updated for the new active page, but only when
        /// the event belongs to this canvas.
        /// </summary>
        private void OnDocumentContextPageSwitch(IDocumentContextCore documentContext)
        {

            // Continuous only, refresh the screen mapping
            if (documentContext?.DocumentCanvas == this && documentContext.PageLayout == PageLayoutEnum.Continuous)
            {
                RefreshSize();
            }

            if (documentContext?.DocumentCanvas == this)
                UpdateShowHiddenButton(documentContext.ActivePage);
        }

        /// <summary>
        /// When a context shown on this canvas closes, it unloads the 3D controls for that
        /// document, or every control when the context has no document. The keys are copied first
        /// because unloading changes the dictionary.
        /// </summary>
        private void Core_OnDocumentContextClosed(IDocumentContextCore documentContext)
        {
            if (documentContext?.DocumentCanvas == this && _bb3DControlDict.Count > 0)
            {
                var ann3DToRemove = new List<Annotation3D>(_bb3DControlDict.Keys);
                foreach (var ann3D in ann3DToRemove)
                {
                    if (documentContext.Document == null || documentContext.Document == ann3D.Document)
                    {
                        this.UnloadAnnotation3DControl(ann3D);
                    }
                }
            }
        }

        /// <summary>
        /// Reconciles 3D controls for any loaded document. The banner is updated only when that
        /// document is the one shown here.
        /// </summary>
        private void Core_OnAnnotationsLoaded(Document document)
        {
            if (Document.IsLoaded(document))
            {
                Consolidate3DAnnotations(document);

                if (document == DocumentContext?.Document)
                {
                    UpdateShowHiddenButton(DocumentContext?.ActivePage);
                }
            }
        }

        /// <summary>
        /// After annotations are rebuilt for this canvas's document, the page views are marked for
        /// rebuild and every annotation, including remote ones, whose NameID the filter lists as
        /// hidden is marked TempHidden. 3D reconciliation then runs for whatever document was
        /// passed.
        /// </summary>
        private void Core_OnAnnotationsRebuild(Document document, string text)
        {
            if (document == DocumentContext?.Document)
            {
                _refreshFlags |= RefreshFlags.UpdateDocumentPageViews;
                foreach (var annotation in document.Annotations.GetWithRemote())
                {
                    // The filter info is fetched again for each annotation and stored in the
                    // field. That field is the one read by IsNameIDHidden on the next line.
                    DockTabMarkup dockBinding = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
                    filterInfo = dockBinding.GetMarkupFilterInfo(this.DocumentContext);

                    if (filterInfo.IsNameIDHidden(annotation.NameID))
                    {
                        annotation.TempHidden = true;
                    }
                }

                UpdateShowHiddenButton(DocumentContext?.ActivePage);
            }
            Consolidate3DAnnotations(document);
        }

        /// <summary>
        /// A deleted 3D annotation of this canvas's document has its control removed. Any deletion
        /// in that document refreshes the hidden-markup banner.
        /// </summary>
        private void Documents_OnAnnotationDelete(Annotation annotation)
        {
            if (annotation is Annotation3D annotation3D && DocumentContext != null && annotation3D.Document == DocumentContext.Document)
            {
                UnloadAnnotation3DControl(annotation3D);
            }

            if (DocumentContext != null && annotation.Document == DocumentContext.Document)
            {
                UpdateShowHiddenButton(DocumentContext.ActivePage);
            }
        }

        /// <summary>
        /// Hides the menus of every 3D control whatever document is closing. Only when the closing
        /// document is the one shown here does it clear the active and focused annotations, detach
        /// the layout listener, drop the context and release the engine.
        /// </summary>
        public void ProcessDocClose(Document document)
        {
            foreach (var control3D in _bb3DControlDict.Values)
            {
                control3D.HideMenus();
            }

            if (DocumentContext != null && DocumentContext.Document == document)
            {
                DocumentContext.ActiveAnnotation = null;
                DocumentContext.ClearFocusedAnnotation();
                // The property handler is detached before the context is cleared. After that, the
                // setter no longer has the old context to detach from.
                DocumentContext.DocumentContextModel.PropertyChanged -= DocumentContextModelOnPropertyChanged;
                DocumentContext = null;
                ReleaseRenderEngine();
            }
        }
        #endregion

        /// <summary>
        /// Forces a refresh on the active view without changing screen scale
        /// </summary>
        public void DoViewRefresh(RefreshFlags refreshFlags)
        {
            _refreshFlags |= refreshFlags;
            
            var drawer = _screenDrawer as GPUScreenDrawer;
            if (drawer != null)
            {
                drawer.ActionActions.Add(surface => surface.Canvas.Clear());
                drawer.InvertedActions.Add(surface => surface.Canvas.Clear());
            }

            Invalidate(); //Rerender
        }

        #region Input

        /// <summary>
        /// Processes mouse down event.
        /// </summary>
        private void DocumentView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (SuppressInteraction)
                return;

            // If some control (e.g. the 3D context menu) is active, before we set the focus to this control, we must deactivate the context control.
            if (ActiveControl != null &&
                !(ActiveControl is MeasurementDataExpandedHeaderControl) &&
                !(ActiveControl is MeasurementDataCollapsedControl) &&
                !(ActiveControl is SketchToScaleWidget))
            {
                ActiveControl = null;
            }

                        
            // Activation happens even when there is no document context or the pointer API handles
            // the press, so clicking an empty view still makes it active.
            Redline.Core.DoActivate(DocumentView);

            // In pointer-API mode WndProc forwards presses from WM_POINTER messages. Forwarding
            // the WinForms event as well would give InputManager each press twice.
            if (DocumentContext != null && !UsePointerApi)
            {
                _inputManager.MouseDown(e);
            }
        }

        /// <summary>
        /// Processes mouse up event.
        /// </summary>
        private void DocumentView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (SuppressInteraction)
                return;

            if (DocumentContext != null && !UsePointerApi)
            {
                _inputManager.MouseUp(e);
            }
        }

        /// <summary>
        /// Processes mouse move event.
        /// </summary>
        private void DocumentView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (SuppressInteraction)
                return;

            if (DocumentContext != null && !UsePointerApi)
            {
                _inputManager.MouseMove(this, e);
            }
        }

        /// <summary>
        /// Processes mouse wheel event.
        /// </summary>
        private void DocumentView_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (SuppressInteraction)
                return;

            var container = DocumentView.Parent as WorkspaceControl;
            if (container != null && Revu.Application.MainWorkspaceContainerControl.ActiveWorkspaceControl != container)
            {
                Revu.Application.MainWorkspaceContainerControl.DoActivate(container);
            }

            if (DocumentContext != null)
            {
                if (!UsePointerApi || _inputManager.CurrentInteraction is PanZoomInteraction)
                    _inputManager.MouseWheel(this, e);
            }
        }

        /// <summary>
        /// Preprocesses messages for key messages.
        /// </summary>
        /// <param name="msg">The <see cref="Message"/> to process.</param>
        /// <returns>True if the message was eaten, false otherwise.</returns>
        public override bool PreProcessMessage(ref Message msg)
        {
            if (Redline.Core.EditTextManager.ActiveEditor != null)
            {
                var km = Redline.Core.EditTextManager.TextStore.KeystrokeMgr;
                if (km != null)
                {
                    if (msg.Msg == 0x100) // WM_KEYDOWN
                    {
                        bool eaten;
                        km.TestKeyDown(msg.WParam, msg.LParam, out eaten);
                        if (eaten)
                        {
                            km.KeyDown(msg.WParam, msg.LParam, out eaten);
                            return eaten;
                        }
                    }
                    else if (msg.Msg == 0x101) // WM_KEYUP
                    {
                        bool eaten;
                        km.TestKeyUp(msg.WParam, msg.LParam, out eaten);
                        if (eaten)
                        {
                            km.KeyUp(msg.WParam, msg.LParam, out eaten);
                            return eaten;
                        }
                    }
                }
            }

            // Messages the text editor did not claim go through standard WinForms preprocessing,
            // such as mnemonics and dialog keys.
            var res = base.PreProcessMessage(ref msg);
            return res;
        }

        /// <summary>
        /// Processes mouse hover event.
        /// </summary>
        private void DocumentView_MouseHover(object sender, EventArgs e)
        {
            if (SuppressInteraction)
                return;

            if (DocumentContext != null && !UsePointerApi)
            {
                _inputManager.MouseHover(e);
            }
        }

        /// <summary>
        /// Process keydown in this view.
        /// </summary>
        private void DocumentView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (SuppressInteraction)
                return;

            if (DocumentContext != null)
            {
                _inputManager.KeyDown(e);
            }
        }

        /// <summary>
        /// Process keyup in this view.
        /// </summary>
        private void DocumentView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (SuppressInteraction)
                return;

            if (DocumentContext != null)
            {
                _inputManager.KeyUp(e);
            }
        }

        /// <summary>
        /// Process keypress in this view.
        /// </summary>
        private void DocumentView_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (SuppressInteraction)
                return;

            if (DocumentContext != null)
            {
                _inputManager.KeyPress(e);
            }
        }

        /// <summary>
        /// Process input key presses.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool IsInputKey(Keys keyData) { return true; }

        /// <summary>
        /// Processes mouse enter event.
        /// </summary>
        private void DocumentView_MouseEnter(object sender, EventArgs e)
        {
            if (SuppressInteraction)
                return;

            _inputManager.MouseEnter(this);
        }

        /// <summary>
        /// Processes mouse leave event.
        /// </summary>
        private void DocumentView_MouseLeave(object sender, EventArgs e)
        {
            if (SuppressInteraction)
                return;

            // Leaving the canvas clears the hovered control point, which repaints when one was
            // set, and resets the units manager for this canvas.
            ActiveControlPoint = null;
            _inputManager.MouseLeave(this);
            Redline.Core.UnitsManager.Reset(this);
        }

        private void DocumentView_GotFocus(object sender, EventArgs e)
        {
            // Focus changes are forwarded to the current interaction. Losing focus also clears the
            // hovered control point and InputManager's input flags.
            _inputManager.CurrentInteraction.GotFocus();
        }

        private void DocumentView_LostFocus(object sender, EventArgs e)
        {
            ActiveControlPoint = null;
            _inputManager.CurrentInteraction.LostFocus();
            _inputManager.ClearInputFlags();
        }

        #endregion

        void IDocumentCanvasCore.Repaint()
        {
            Invalidate();
        }

        /// <summary>
        /// Forces an update of the DocumentView.
        /// Use this to force a repaint after altering the document.
        /// </summary>
        public void Refresh(bool forceReload)
        {
            if (_loadedRenderEngine == (RenderingEngine2D)(-1))
                return;

            if (forceReload)
            {
                _legacyEngine?.ClearPageBufferCache();
                _skiaEngine?.ClearAllCaches();
            }

            _refreshFlags |= RefreshFlags.PaintNow | RefreshFlags.UpdateDocumentPageViews;
            base.Refresh();
        }

        #region User Resize
        /// <summary>
        /// Called by the resize host at the start and end of a live user resize. OnResize skips
        /// RefreshSize during such a resize, and the end call refits once if the size changed.
        /// </summary>
        public void OnBeginUserResize()
        {
            IsResizing = true;
            _resizingStartSize = Size;
        }
        
        public void OnEndUserResize()
        {
            IsResizing = false;
            if (Size != _resizingStartSize)
                RefreshSize();
        }
        #endregion

        /// <summary>
        /// Every size change refits the page, except those from a user resize of the main workspace
        /// container, which OnEndUserResize handles.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            var mwc = Revu.Application.MainWorkspaceContainerControl;
            if (mwc != null && mwc.IsUserResizing)
            {
                // Our resize sets will handle this
            }
            else
            {
                RefreshSize();
            }
        }

        /// <summary>
        /// Refits the view to the new client size according to the context's zoom mode. It is
        /// skipped while the form is minimised, because the client size there is not the real
        /// viewing size, and when there is no context.
        /// </summary>
        public void RefreshSize()
        {
            var docForm = FindForm();
            if (docForm?.WindowState == FormWindowState.Minimized || DocumentContext == null)
                return;

            switch (DocumentContext.ScaleType)
            {
                // NoFit keeps the current zoom (the second argument is false), while FitHeight and
                // FitWidth recompute it and keep the centre of the view. FitPage and MarkupFit go
                // through a full view refresh.
                case ZoomFitEnu.NoFit:
                    DocumentContext.ZoomFit(DocumentContext.ScaleType, false);
                    break;

                case ZoomFitEnu.FitHeight:
                case ZoomFitEnu.FitWidth:
                    DocumentContext.ZoomFit(DocumentContext.ScaleType, preserveCenter: true);
                    break;

                case ZoomFitEnu.FitPage:
                case ZoomFitEnu.MarkupFit:
                    ((IRefreshView)Redline.Core).DoViewRefresh(DocumentView);
                    break;

                default:
                    // Any zoom mode outside the five handled here is treated as an error.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region Trigonometry

        /// <summary>
        /// Maps a client pixel to PDF coordinates on the active page: remove the screen offset,
        /// divide by zoom times base scale, handle rotation (90 swaps axes, 180 and 270 mirror
        /// against the page width or height), then apply the page's own PDF conversion. The integer
        /// overload truncates before that last step.
        /// </summary>
        public BBPoint ScreenToPDF(BBPoint screenPoint)
        {
            var pageToTransformFrom = DocumentContext?.ActivePage;
            if (pageToTransformFrom == null)
                return BBPoint.Empty;

            float x, y;

            switch (DocumentContext.Rotation % 360)
            {
                case 90:
                    y = (screenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Redline.BaseScaleX);
                    x = (screenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Redline.BaseScaleY);
                    break;

                case 180:
                    x = pageToTransformFrom.Width - ((screenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Redline.BaseScaleX));
                    y = (screenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Redline.BaseScaleY);
                    break;

                case 270:
                    y = pageToTransformFrom.Height - ((screenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Redline.BaseScaleX));
                    x = pageToTransformFrom.Width - ((screenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Redline.BaseScaleY));
                    break;

                // Example at rotation 0 with offset (100,50), Scale*BaseScale 2 and page height
                // 792: screen (300,250) gives x=(300-100)/2=100 and y=792-(250-50)/2=692, so the
                // vertical axis is flipped to PDF's bottom-up origin.
                default:
                    x = (screenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Redline.BaseScaleX);
                    y = pageToTransformFrom.Height - ((screenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Redline.BaseScaleY));
                    break;
            }

            return pageToTransformFrom.ConvertToPDF((int)x, (int)y);
        }

        /// <summary>
        /// Same transform as the integer overload, but the float results go to ConvertToPDF
        /// unrounded.
        /// </summary>
        public BBPointF ScreenToPDF(BBPointF screenPoint)
        {
            var pageToTransformFrom = DocumentContext?.ActivePage;
            if (pageToTransformFrom == null)
                return BBPointF.Empty;

            float x, y;

            switch (DocumentContext.Rotation % 360)
            {
                case 90:
                    y = (screenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Redline.BaseScaleX);
                    x = (screenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Redline.BaseScaleY);
                    break;

                case 180:
                    x = pageToTransformFrom.Width - ((screenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Redline.BaseScaleX));
                    y = (screenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Redline.BaseScaleY);
                    break;

                case 270:
                    y = pageToTransformFrom.Height - ((screenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Redline.BaseScaleX));
                    x = pageToTransformFrom.Width - ((screenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Redline.BaseScaleY));
                    break;

                default:
                    x = (screenPoint.X - DocumentContext.ScreenOffset.X) / (DocumentContext.Scale * Redline.BaseScaleX);
                    y = pageToTransformFrom.Height - ((screenPoint.Y - DocumentContext.ScreenOffset.Y) / (DocumentContext.Scale * Redline.BaseScaleY));
                    break;
            }

            return pageToTransformFrom.ConvertToPDF(x, y);
        }

        /// <summary>
        /// Converts the two opposite corners separately and normalises them. Under rotation or the
        /// vertical flip the top-left corner can become any corner in PDF space.
        /// </summary>
        public BBRectangleF ScreenToPDF(BBRectangleF screenRect)
        {
            var p1 = ScreenToPDF(screenRect.Location);
            var p2 = ScreenToPDF(new BBPointF(screenRect.Right, screenRect.Bottom));

            return NormalizeRect(p1, p2);
        }

        /// <summary>
        /// Builds a rectangle from two corners in any order. Example: (50,700) and (10,600) give
        /// x=10, y=600, width 40, height 100.
        /// </summary>
        private static BBRectangleF NormalizeRect(BBPointF p1, BBPointF p2)
        {
            var x = Math.Min(p1.X, p2.X);
            var y = Math.Min(p1.Y, p2.Y);

            var width = Math.Abs(p1.X - p2.X);
            var height = Math.Abs(p1.Y - p2.Y);

            return new BBRectangleF(x, y, width, height);
        }

        public BBPointF PDFToScreen(BBPointF pdfPoint)
        {
            return PDFToScreen(pdfPoint, DocumentContext);
        }

        /// <summary>
        /// Inverse of ScreenToPDF: undo the page's PDF conversion, rotate or mirror against the
        /// page size, multiply by zoom times base scale, and add the screen offset. With no active
        /// page it returns an empty point.
        /// </summary>
        private static BBPointF PDFToScreen(BBPointF pdfPoint, DocumentContext documentContext)
        {
            var pageToTransformFrom = documentContext?.ActivePage;
            if (pageToTransformFrom == null)
                return BBPointF.Empty;
            
            pdfPoint = pageToTransformFrom.ConvertFromPDF(pdfPoint.X, pdfPoint.Y);

            switch (documentContext.Rotation % 360)
            {
                case 90:
                    return new BBPointF((pdfPoint.Y * documentContext.Scale * Redline.BaseScaleY) + documentContext.ScreenOffset.X,
                        (pdfPoint.X * documentContext.Scale * Redline.BaseScaleX) + documentContext.ScreenOffset.Y);

                case 180:
                    return new BBPointF(((pageToTransformFrom.Width - pdfPoint.X) * documentContext.Scale * Redline.BaseScaleX) + documentContext.ScreenOffset.X,
                        (pdfPoint.Y * documentContext.Scale * Redline.BaseScaleY) + documentContext.ScreenOffset.Y);

                case 270:
                    return new BBPointF(((pageToTransformFrom.Height - pdfPoint.Y) * documentContext.Scale * Redline.BaseScaleY) + documentContext.ScreenOffset.X,
                        ((pageToTransformFrom.Width - pdfPoint.X) * documentContext.Scale * Redline.BaseScaleX) + documentContext.ScreenOffset.Y);

                // Example at rotation 0, offset (100,50), Scale*BaseScale 2, page height 792: PDF
                // (100,692) gives screen x=100*2+100=300 and y=(792-692)*2+50=250, which undoes
                // the ScreenToPDF example.
                default:
                    return new BBPointF((pdfPoint.X * documentContext.Scale * Redline.BaseScaleX) + documentContext.ScreenOffset.X,
                        ((pageToTransformFrom.Height - pdfPoint.Y) * documentContext.Scale * Redline.BaseScaleY) + documentContext.ScreenOffset.Y);
            }
        }

        public BBPoint PDFToScreen(BBPoint pdfPoint)
        {
            return PDFToScreen(pdfPoint, DocumentContext);
        }

        /// <summary>
        /// Integer variant of the transform. It truncates each screen coordinate toward zero, and
        /// unlike the float overload it only checks the context, not the active page, for null.
        /// </summary>
        private static BBPoint PDFToScreen(BBPoint pdfPoint, DocumentContext documentContext)
        {
            if (documentContext == null)
                return BBPoint.Empty;

            var pageToTransformFrom = documentContext.ActivePage;
            pdfPoint = pageToTransformFrom.ConvertFromPDF(pdfPoint.X, pdfPoint.Y);

            switch (documentContext.Rotation % 360)
            {
                case 90:
                {
                    var y = (pdfPoint.X * documentContext.Scale * Redline.BaseScaleX) + documentContext.ScreenOffset.Y;
                    return new BBPoint((int)((pdfPoint.Y * documentContext.Scale * Redline.BaseScaleY) + documentContext.ScreenOffset.X), (int)y);
                }

                case 180:
                {
                    var x = ((pageToTransformFrom.Width - pdfPoint.X) * documentContext.Scale * Redline.BaseScaleX) + documentContext.ScreenOffset.X;
                    var y = (pdfPoint.Y * documentContext.Scale * Redline.BaseScaleY) + documentContext.ScreenOffset.Y;
                    return new BBPoint((int)x, (int)y);
                }

                case 270:
                {
                    var y = ((pageToTransformFrom.Width - pdfPoint.X) * documentContext.Scale * Redline.BaseScaleX) + documentContext.ScreenOffset.Y;
                    return new BBPoint((int)(((pageToTransformFrom.Height - pdfPoint.Y) * documentContext.Scale * Redline.BaseScaleY) + documentContext.ScreenOffset.X), (int)y);
                }

                default:
                {
                    var x = (pdfPoint.X * documentContext.Scale * Redline.BaseScaleX) + documentContext.ScreenOffset.X;
                    var y = ((pageToTransformFrom.Height - pdfPoint.Y) * documentContext.Scale * Redline.BaseScaleY) + documentContext.ScreenOffset.Y;
                    return new BBPoint((int)x, (int)y);
                }
            }
        }

        /// <summary>
        /// Converts against an explicit context instead of this canvas's own, so a rectangle can be
        /// mapped with another view's scale and offset.
        /// </summary>
        public BBRectangleF PDFToScreen(BBRectangleF pdfRect, DocumentContext documentContext)
        {
            var p1 = PDFToScreen(pdfRect.Location, documentContext);
            var p2 = PDFToScreen(new BBPointF(pdfRect.Right, pdfRect.Bottom), documentContext);

            return NormalizeRect(p1, p2);
        }

        public BBRectangleF PDFToScreen(BBRectangleF pdfRect)
        {
            var p1 = PDFToScreen(pdfRect.Location, DocumentContext);
            var p2 = PDFToScreen(new BBPointF(pdfRect.Right, pdfRect.Bottom), DocumentContext);

            return NormalizeRect(p1, p2);
        }

        /// <summary>
        /// Gets the visible part of the active page in PDF coordinates.
        /// </summary>
        public BBRectangleF GetPDFPageViewRectangle()
        {
            if (DocumentContext == null)
                return BBRectangleF.Empty;

            var activePage = DocumentContext.ActivePage;
            var rect = PDFDisplayRectangle;
            foreach (var pageView in DocumentContext.GetFitPages())
            {
                if (pageView.Page == activePage)
                {
                    rect.Intersect(ScreenToPDF(pageView.BoundsInScreen));
                    return rect;
                }
            }

            return BBRectangleF.Empty;
        }

        /// <summary>
        /// Gets the visible part of the active page in unrotated page coordinates without the page offset.
        /// </summary>
        public BBRectangleF GetPDFPageViewRectangleNoOffset()
        {
            if (DocumentContext == null)
                return BBRectangleF.Empty;

            var activePage = DocumentContext.ActivePage;
            var rect = PDFDisplayRectangle;
            foreach (var pageView in DocumentContext.GetFitPages())
            {
                if (pageView.Page == activePage)
                {
                    rect.Intersect(ScreenToPDF(pageView.BoundsInScreen));

                    var pageOffset = activePage.PageOffset;
                    switch (activePage.Rotate)
                    {
                        case 90:
                        {
                            var location = rect.Location;
                            rect.X = location.Y - pageOffset.X;
                            rect.Y = location.X - pageOffset.Y;
                            var width = rect.Width;
                            rect.Width = rect.Height;
                            rect.Height = width;
                            break;
                        }

                        case 180:
                            rect.X = pageOffset.X + activePage.Width - rect.X - rect.Width;
                            rect.Y -= pageOffset.Y;
                            break;

                        case 270:
                        {
                            var width = rect.Width;
                            rect.Width = rect.Height;
                            rect.Height = width;
                            var location = rect.Location;
                            rect.X = pageOffset.X + activePage.Width - location.Y - rect.Width;
                            rect.Y = pageOffset.Y + activePage.Height - location.X - rect.Height;
                            break;
                        }

                        // Example for rotation 0 with page offset (0,0), page height 792 and
                        // visible rect y=600, h=100: new y=0+792-600-100=92, which turns the
                        // bottom-up PDF y into a top-down page y.
                        default:
                            rect.X -= pageOffset.X;
                            rect.Y = pageOffset.Y + activePage.Height - rect.Y - rect.Height;
                            break;
                    }

                    return rect;
                }
            }

            return BBRectangleF.Empty;
        }

        /// <summary>
        /// Sets up graphics to draw a rotated, possibly mirrored and scaled annotation so that the
        /// given anchor point stays at its own screen position. The same transform is first applied
        /// to a matrix to find where the anchor would land, then that offset is removed by a
        /// leading translation.
        /// </summary>
        public void SetupGraphicsForAnnotationRotation(APDFGraphics graphics, AnnotationMarkup annotation, ControlPoint anchorPoint, float scaleX = 1f, float scaleY = 1f, bool includePageRotation = false)
        {
            var screenPoint = PDFToScreen(anchorPoint.PointF);
            var angle = annotation.Rotation;
            // With includePageRotation the page's own rotation is subtracted, so the angle is
            // relative to the rotated page.
            if (includePageRotation)
                angle -= annotation.Page.Rotate;

            var stampMirrorX = 1f;
            var stampMirrorY = 1f;
            var stamp = annotation as AnnotationBRXStamp;
            // A stamp mirrored horizontally or vertically gets -1 on that axis, which flips the
            // drawing about the annotation's centre.
            if (stamp != null)
            {
                if (stamp.MirrorHorizontal)
                    stampMirrorX = -1;
                if (stamp.MirrorVertical)
                    stampMirrorY = -1;
            }

            var rect = PDFToScreen(annotation.Rect);
            // Translate screen point to annotation center, rotate, then draw image at specified point
            var centerX = rect.X + (rect.Width / 2);
            var centerY = rect.Y + (rect.Height / 2);

            // The matrix repeats the graphics operations below after the initial translation. The
            // anchor's transformed position is compared with where the anchor belongs on screen,
            // and the difference becomes that translation.
            var matrix = BBMatrix.Identity;
            matrix.Rotate(angle);
            matrix.Scale(stampMirrorX, stampMirrorY);
            matrix.Translate(-centerX, -centerY);
            matrix.Scale(scaleX, scaleY);
            // The anchor first goes back through the annotation's appearance matrix, then to
            // screen, so it lines up with the content that the rotation applies to.
            var anchorTransform = new[] { PDFToScreen(annotation.BackThroughTheAAMatrix(anchorPoint.PointF)) };
            matrix.TransformPoints(anchorTransform);

            var anchorTransformed = anchorTransform[0];
            var translateX = screenPoint.X - anchorTransformed.X;
            var translateY = screenPoint.Y - anchorTransformed.Y;

            graphics.TranslateTransform(translateX, translateY);
            graphics.RotateTransform(angle);
            graphics.ScaleTransform(stampMirrorX, stampMirrorY);
            graphics.TranslateTransform(-centerX, -centerY);
            graphics.ScaleTransform(scaleX, scaleY);
        }
        
        /// <summary>
        /// Plain rotation about the annotation's screen-space centre: translate to the centre,
        /// rotate, translate back. There is no mirroring, scaling or anchor correction.
        /// </summary>
        public void SetupGraphicsForAnnotationRotation(APDFGraphics graphics, AnnotationMarkup annotation)
        {
            var angle = annotation.Rotation;
            var rect = PDFToScreen(annotation.Rect);

            // Translate screen point to annotation center, rotate, then draw image at specified point
            var centerX = rect.X + (rect.Width / 2);
            var centerY = rect.Y + (rect.Height / 2);
            
            graphics.TranslateTransform(centerX, centerY);
            graphics.RotateTransform(angle);
            graphics.TranslateTransform(-centerX, -centerY);
        }


        /// <summary>
        /// Rotates the graphics by the view's rotation about the rectangle's centre and returns the
        /// axis-aligned bounding box of the rotated corners. Example: a 100x50 rectangle at 90
        /// degrees gives a 50x100 box with the same centre. Without a context it returns the
        /// rectangle unchanged and does not touch the graphics.
        /// </summary>
        public BBRectangleF SetupRectangleForPageRotation(APDFGraphics graphics, Page page, BBRectangleF rectangle)
        {
            if (DocumentContext == null)
                return rectangle;

            var angle = DocumentContext.Rotation;
            var center = GraphicUtil.FindCenter(rectangle);

            var matrix = BBMatrix.Identity;
            matrix.Translate(center.X, center.Y);
            matrix.Rotate(angle);
            matrix.Translate(-center.X, -center.Y);

            graphics.MultiplyTransform(matrix);

            // Calculate a new rectangle that will have only straight lines
            var pointArray = GraphicUtil.RectangleFToPointFArray(rectangle);
            matrix.TransformPoints(pointArray);
            return GraphicUtil.FindBoundingBoxPoints(pointArray);
        }

        #endregion

        

        #region Performance
        /// <summary>
        /// Result of a frame-count session: number of completed paints and the longest time between
        /// two consecutive paint completions, in milliseconds.
        /// </summary>
        public class FrameCounterResults
        {
            public int FrameCount;
            public double MaxFrameTime;
        }

        private bool _countingFrames;
        private int _frameCount;
        private double _maxFrameTime;
        private Stopwatch _frameTimer;

        /// <summary>
        /// Starts counting in OnPaint's finally block. Calling it again restarts the count and the
        /// maximum from zero.
        /// </summary>
        public void BeginFrameCounter()
        {
            _countingFrames = true;
            _frameCount = 0;
            _maxFrameTime = 0;
            _frameTimer = new Stopwatch();
        }

        /// <summary>
        /// Stops counting, returns what was collected and resets the counters. Paints after this
        /// call are not counted.
        /// </summary>
        public FrameCounterResults EndFrameCounter()
        {
            _countingFrames = false;

            var results = new FrameCounterResults
            {
                FrameCount = _frameCount,
                MaxFrameTime = _maxFrameTime
            };

            _frameCount = 0;
            _maxFrameTime = 0;
            _frameTimer = null;

            return results;
        }

        /// <summary>
        /// Blocks until both engines have finished page buffers for the fitted pages. The loop
        /// condition compares two sequences of fitted pages in both directions and repeats while
        /// either holds a page the other lacks.
        /// </summary>
        public void WaitForPageBuffersToBeGenerated()
        {
            var latestPages = DocumentContext.GetFitPages().Select(pv => pv.Page);
            IEnumerable<Page> waitingPages = latestPages;

            // Locking the UI thread could trigger page renders which could cause new pages to appear in the view
            // as such we need to prevent it from happening while we wait
            do
            {
                // Both sequences are deferred LINQ queries over GetFitPages, so each use re-runs
                // the query against the current layout.
                var waitingOn = latestPages;
                waitingPages = waitingOn;
                _legacyEngine?.WaitForPageBuffersToBeGenerated(waitingOn);
                _skiaEngine?.WaitForPageBuffersToBeGenerated(waitingOn);
                latestPages = DocumentContext.GetFitPages().Select(pv => pv.Page);
            } while (!latestPages.All(p=>waitingPages.Contains(p)) || !waitingPages.All(p=>latestPages.Contains(p)));
        }

        #endregion

        #region Refresh Flags

        private List<RefreshFlags> _collectedRefreshFlags;

        /// <summary>
        /// Records the value of _refreshFlags at every Invalidated event until
        /// StopCollectingRefreshFlags, which detaches the handler and returns the list. Start must
        /// be called first, or the handler has no list to add to.
        /// </summary>
        public void StartCollectingRefreshFlags()
        {
            _collectedRefreshFlags = new List<RefreshFlags>();
            Invalidated += CollectRefreshFlags;
        }

        public List<RefreshFlags> StopCollectingRefreshFlags()
        {
            Invalidated -= CollectRefreshFlags;
            return _collectedRefreshFlags;
        }

        private void CollectRefreshFlags(object sender, InvalidateEventArgs e)
        {
            _collectedRefreshFlags.Add(_refreshFlags);
        }

        #endregion

        #region Touch

        /// <summary>
        /// True only on Windows 8 (version 6.2) or later when the digitizer reports ready and both
        /// an integrated pen and integrated touch. A touch-only or pen-only device returns false.
        /// </summary>
        public static bool IsWin8Tablet
        {
            get
            {
                if (Environment.OSVersion.Version >= new Version(6, 2))
                {
                    var digMetric = (User32.Digitizer) User32.GetSystemMetrics(User32.SystemMetrics.SM_DIGITIZER);
                    if (!digMetric.HasFlag(User32.Digitizer.NID_READY))
                        return false;
                    if (digMetric.HasFlag(User32.Digitizer.NID_INTEGRATED_PEN) &&
                        digMetric.HasFlag(User32.Digitizer.NID_INTEGRATED_TOUCH))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Routes pointer input through WM_POINTER handling only on such tablets: always with the
        /// Always setting, or with WhenUsed once a pen event has been seen. Every other case uses
        /// the normal mouse events.
        /// </summary>
        public static bool UseTabletTouchToPanZoom
        {
            get
            {
                if (IsWin8Tablet)
                {
                    if (WinPreferencesBase.Keg.TabletTouchPanZoom == WinPreferencesBase.TabletTouchMode.Always)
                    {
                        return true;
                    }

                    if (WinPreferencesBase.Keg.TabletTouchPanZoom == WinPreferencesBase.TabletTouchMode.WhenUsed)
                    {
                        if (_stylusEventHasOccured)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Static switch, shared by all canvases, that picks between WinForms mouse events and
        /// WM_POINTER handling. It is recomputed by the constructor, by the preference handler and
        /// when the first pen event arrives.
        /// </summary>
        public static bool UsePointerApi { get; private set; }

        private static bool _stylusEventHasOccured;

        /// <summary>
        /// One-way latch: only the first true assignment has an effect. It recomputes the pointer
        /// mode and asks the core to reset pen plugins, and later assignments, including false, are
        /// ignored.
        /// </summary>
        public static bool StylusEventHasOccured
        {
            get
            {
                return _stylusEventHasOccured;
            }
            set
            {
                if (!_stylusEventHasOccured)
                {
                    if (value)
                    {
                        _stylusEventHasOccured = true;
                        UsePointerApi = UseTabletTouchToPanZoom;
                        Redline.Core.RaiseResetPenPlugins();
                    }
                }
            }
        }

        public static bool MustResetPenPlugins { get; set; }

        /// <summary>
        /// This function returns true if a touchpointer is active.
        /// </summary>
        public bool TouchPointerActive
        {
            get
            {
                return UsePointerApi && _trackedTouchPointers.Count > 0;
            }
        }

        /// <summary>
        /// Custom message handling for horizontal wheel, gestures and WM_POINTER input. Anything
        /// not marked as eaten still reaches base.WndProc. Messages before the handle exists, while
        /// interaction is suppressed, or addressed to another window go straight to the base.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (!IsHandleCreated || SuppressInteraction)
            {
                base.WndProc(ref m);
                return;
            }

            if (m.HWnd != Handle)
            {
                base.WndProc(ref m);
                return;
            }

            // The flag value is returned without calling base.WndProc, so the default system
            // gesture status is never used.
            if (m.Msg == 0x02CC) // 0x02CC = WM_TABLET_QUERYSYSTEMGESTURESTATUS
            {
                // Disable flicks
                m.Result = new IntPtr(65536);
                return;
            }

            var eaten = false;
            
            // For WM_MOUSEHWHEEL the signed high word of wParam is the wheel delta and lParam
            // carries screen coordinates. For example, a high word of 0xFF88 casts through short
            // to -120, a one-notch tilt to the left, which is passed as the delta argument of
            // MouseEventArgs.
            if (m.Msg == 0x020E && DocumentContext != null) // 0x020E = WM_MOUSEHWHEEL
            {
                var wParam = m.WParam.ToInt64();
                var lParam = m.LParam.ToInt64();
                var mouseState = (int)(short) ((wParam >> 16) & 0xffff);
                var x = (int)(short) (lParam & 0xFFFF);
                var y = (int)(short) ((lParam >> 16) & 0xFFFF);

                var me = new MouseEventArgs(MouseButtons.None, 0, x, y, mouseState);
                _inputManager.HMouseWheel(this, me);
                eaten = true;
            }

            uint pointerID;
            bool continueProcessing;

            // Until the first pen is seen, pointer update messages are checked for pen input so
            // that WhenUsed mode can switch on. Either of the two message IDs can trigger the
            // check.
            if (!StylusEventHasOccured)
            {
                if (m.Msg == 0x2490 || m.Msg == 0x0245) // 0x0245 = WM_POINTERUPDATE
                {
                    pointerID = User32.GET_POINTERID_WPARAM(m.WParam, out continueProcessing);
                    if (continueProcessing && User32.GetPointerType(pointerID, out var inputType) && inputType == User32.POINTER_INPUT_TYPE.PT_PEN)
                    {
                        StylusEventHasOccured = true;
                    }
                }
            }

            // Outside pointer-API mode, WM_POINTER messages only mark whether input is touch and
            // send a hover move on touch-down. The actual clicks still come from the promoted
            // mouse messages, so eaten stays false here.
            if (!UsePointerApi)
            {
                switch (m.Msg)
                {
                    // 0x0246 = WM_POINTERDOWN
                    case 0x0246:
                        pointerID = User32.GET_POINTERID_WPARAM(m.WParam, out continueProcessing);
                        if (continueProcessing && User32.GetPointerType(pointerID, out var inputType))
                        {
                            if (inputType == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                            {
                                ControlPoint.InputIsTouch = true;
                                if (User32.GetPointerInfo(pointerID, out var info) && DocumentContext != null)
                                {
                                    var p = new Point(info.ptPixelLocation.x, info.ptPixelLocation.y);
                                    p = PointToClient(p);
                                    _inputManager.MouseMove(this, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                                }
                            }
                        }
                        break;

                    // 0x0247 = WM_POINTERUP
                    case 0x0247:
                        pointerID = User32.GET_POINTERID_WPARAM(m.WParam, out continueProcessing);
                        if (continueProcessing && User32.GetPointerType(pointerID, out var inputTypeUp))
                        {
                            if (inputTypeUp == User32.POINTER_INPUT_TYPE.PT_TOUCH)
                            {
                                ControlPoint.InputIsTouch = false;
                            }
                        }
                        break;
                }
            }

            // In pointer-API mode each pointer message goes, by device type, to a subscriber hook
            // and then to this class's handler unless the hook consumed it. Every recognised
            // pointer type is marked eaten, so the system does not also turn it into mouse
            // messages.
            if (UsePointerApi)
            {
                bool eatenForModal = false;

                switch (m.Msg)
                {
                    // 0x0246 = WM_POINTERDOWN
                    case 0x0246:
                        pointerID = User32.GET_POINTERID_WPARAM(m.WParam, out continueProcessing);
                        if (continueProcessing && User32.GetPointerType(pointerID, out var inputType))
                        {
                            switch (inputType)
                            {
                                case User32.POINTER_INPUT_TYPE.PT_PEN:
                                    if (OnStylusPointerDown != null)
                                        eatenForModal = OnStylusPointerDown(pointerID);
                                    // A pen press consumed by a subscriber also clears the cached
                                    // erase interaction, so the later pen-up is not treated as one
                                    // that followed an eraser switch.
                                    if(!eatenForModal)
                                        ProcessStylusPointerDown(pointerID);
                                    else
                                        CachedInteractionDuringErase = "";
                                    eaten = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_TOUCH:
                                    ProcessTouchPointerDown(pointerID);
                                    eaten = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_MOUSE:

                                    if (OnMousePointerDown != null)
                                        eatenForModal = OnMousePointerDown(pointerID);
                                    if (!eatenForModal)
                                        ProcessMousePointerDown(pointerID);
                                    eaten = true;
                                    break;
                            }
                        }
                        break;

                    // 0x0245 = WM_POINTERUPDATE
                    case 0x0245:
                        pointerID = User32.GET_POINTERID_WPARAM(m.WParam, out continueProcessing);
                        if (continueProcessing && User32.GetPointerType(pointerID, out var inputType2))
                        {
                            switch (inputType2)
                            {
                                case User32.POINTER_INPUT_TYPE.PT_PEN:
                                    if (OnProcessStylusPointerFrames != null)
                                        eatenForModal = OnProcessStylusPointerFrames(pointerID);
                                    if (!eatenForModal)
                                        ProcessStylusPointerUpdate(pointerID);
                                    eaten = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_TOUCH:
                                    ProcessTouchPointerUpdate(pointerID);
                                    eaten = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_MOUSE:
                                    if (OnProcessMousePointerFrames != null)
                                        eatenForModal = OnProcessMousePointerFrames(pointerID);
                                    if (!eatenForModal)
                                        ProcessMousePointerUpdate(pointerID);
                                    eaten = true;
                                    break;
                            }

                        }
                        break;

                    // 0x0247 = WM_POINTERUP
                    case 0x0247:
                        pointerID = User32.GET_POINTERID_WPARAM(m.WParam, out continueProcessing);
                        if (continueProcessing && User32.GetPointerType(pointerID, out var inputType3))
                        {
                            switch (inputType3)
                            {
                                case User32.POINTER_INPUT_TYPE.PT_PEN:
                                    if (OnStylusPointerUp != null)
                                        eatenForModal = OnStylusPointerUp(pointerID);
                                    if (!eatenForModal)
                                        ProcessStylusPointerUp(pointerID);
                                    eaten = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_TOUCH:
                                    ProcessTouchPointerUp(pointerID);
                                    eaten = true;
                                    break;
                                case User32.POINTER_INPUT_TYPE.PT_MOUSE:
                                    if (OnMousePointerUp != null)
                                        eatenForModal = OnMousePointerUp(pointerID);
                                    if (!eatenForModal)
                                        ProcessMousePointerUp(pointerID);
                                    eaten = true;
                                    break;
                            }
                        }
                        break;
                }
            }


            switch (m.Msg)
            {
                // Before a gesture starts, the gesture set is chosen from the current interaction.
                // When touch is redirected to mouse, only plain two-finger pan is allowed.
                // Otherwise single-finger pan and zoom are enabled, and gutter and inertia stay
                // blocked.
                case 0x011A: // WM_GESTURENOTIFY
                    if (DocumentContext != null)
                    {
                        _redirectTouchToMouse = _inputManager.CurrentInteraction.RedirectTouchToMouse;
                        if (_redirectTouchToMouse)
                        {
                            // Only allow plain panning, block all the other pan modes
                            var gestureConfigPanOnly = new User32.GESTURECONFIG
                            {
                                dwID = (int)User32.GestureConfigType.GID_PAN,
                                dwWant = (int)User32.GestureConfigFlags.GC_PAN,
                                dwBlock = (int)(User32.GestureConfigFlags.GC_PAN_WITH_SINGLE_FINGER_VERTICALLY | User32.GestureConfigFlags.GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY | User32.GestureConfigFlags.GC_PAN_WITH_GUTTER | User32.GestureConfigFlags.GC_PAN_WITH_INERTIA)
                            };

                            // SetGestureConfig takes the size of one GESTURECONFIG together with
                            // the count of entries, and the unmanaged buffer holds a single struct
                            // here.
                            var sizeOfConfig = Marshal.SizeOf(gestureConfigPanOnly);
                            var gestureConfigPtrPanOnly = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.GESTURECONFIG)));
                            Marshal.StructureToPtr(gestureConfigPanOnly, gestureConfigPtrPanOnly, false);
                            User32.SetGestureConfig(Handle, 0, (uint)1, gestureConfigPtrPanOnly, sizeOfConfig);
                            Marshal.FreeHGlobal(gestureConfigPtrPanOnly);
                            eaten = true;
                        }
                        else
                        {
                            var gestureConfigAllowDrag = new[]
                            {
                                new User32.GESTURECONFIG
                                {
                                    dwID = (int)User32.GestureConfigType.GID_PAN,
                                    dwWant = (int)(User32.GestureConfigFlags.GC_PAN | User32.GestureConfigFlags.GC_PAN_WITH_SINGLE_FINGER_VERTICALLY | User32.GestureConfigFlags.GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY),
                                    dwBlock = (int)(User32.GestureConfigFlags.GC_PAN_WITH_GUTTER | User32.GestureConfigFlags.GC_PAN_WITH_INERTIA)
                                },
                                new User32.GESTURECONFIG
                                {
                                    dwID = (int)User32.GestureConfigType.GID_ZOOM,
                                    dwWant = (int)User32.GestureConfigFlags.GC_ZOOM,
                                    dwBlock = 0
                                }
                            };

                            // The array is copied into one contiguous unmanaged block, one struct
                            // size apart, and freed once the call returns.
                            var sizeOfConfig = Marshal.SizeOf(gestureConfigAllowDrag[1]);
                            var gestureConfigPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.GESTURECONFIG)) * gestureConfigAllowDrag.Length);
                            var temp = new IntPtr(gestureConfigPtr.ToInt64());
                            for (var i = 0; i < gestureConfigAllowDrag.Length; ++i)
                            {
                                Marshal.StructureToPtr(gestureConfigAllowDrag[i], temp, true);
                                temp = new IntPtr(temp.ToInt64() + Marshal.SizeOf(typeof(User32.GESTURECONFIG)));
                            }

                            User32.SetGestureConfig(Handle, 0, (uint)2, gestureConfigPtr, sizeOfConfig);
                            Marshal.FreeHGlobal(gestureConfigPtr);
                            eaten = true;
                        }

                        
                    }
                    break;

                case 0x0119: // WM_GESTURE
                    if (DocumentContext != null)
                    {
                        var gic = new User32.GESTUREINFO();
                        var giSize = Marshal.SizeOf(gic);
                        gic.cbSize = giSize;
                        // GetGestureInfo fills the structure from the gesture handle in lParam.
                        // When it fails, the message is not marked eaten and passes on to the base
                        // procedure.
                        if (User32.GetGestureInfo(m.LParam, ref gic))
                        {
                            eaten = true;
                            switch (gic.dwID)
                            {
                                // Zoom tracks the finger distance in the low 32 bits of
                                // ullArguments. The first message after GF_BEGIN stores the
                                // baseline; each later one zooms about the midpoint by the ratio
                                // to the previous distance. Example: a distance going from 200 to
                                // 250 zooms by 1.25 and 250 becomes the new baseline.
                                case (uint)User32.GestureConfigType.GID_ZOOM:
                                    if (gic.dwFlags == User32.GF_BEGIN)
                                    {
                                        _gestureArgs = -1;
                                        _zoomOffset = 0;
                                    }
                                    else
                                    {
                                        if (_gestureArgs == -1)
                                        {
                                            _gestureArgs = (int)(gic.ullArguments & 0xFFFFFFFF);
                                            _gestureP1.X = unchecked((int)gic.ptsLocation.x);
                                            _gestureP1.Y = unchecked((int)gic.ptsLocation.y);
                                            _gestureP1 = PointToClient(_gestureP1);
                                            // On a multi-monitor setup the left edge of the
                                            // control's screen is subtracted from both the
                                            // baseline and every later distance value, so the
                                            // ratio is taken on the adjusted values.
                                            if (Screen.AllScreens.Length > 1)
                                            {
                                                var sc = Screen.FromControl(this);
                                                _zoomOffset = sc.Bounds.Left;
                                                _gestureArgs -= _zoomOffset;
                                            }
                                        }
                                        else
                                        {
                                            _gestureP2.X = unchecked((int)gic.ptsLocation.x);
                                            _gestureP2.Y = unchecked((int)gic.ptsLocation.y);
                                            _gestureP2 = PointToClient(_gestureP2);
                                            var gestureCenter = (BBPointF)GraphicUtil.MidPoint(_gestureP1.ToBB(), _gestureP2.ToBB());
                                            var tempArgs = (int)(gic.ullArguments & 0xFFFFFFFF) - _zoomOffset;
                                            var gestureDelta = (float)tempArgs / (float)_gestureArgs;
                                            DocumentContext.ZoomToPoint(gestureCenter, gestureDelta);

                                            _gestureP1 = _gestureP2;
                                            _gestureArgs = tempArgs;
                                        }
                                    }
                                    break;

                                // Pan gestures are only acted on outside pointer-API mode.
                                // Redirected pans become a mouse down, moves and a mouse up, and
                                // other pans move the document by the pixel delta since the last
                                // message.
                                case (uint)User32.GestureConfigType.GID_PAN: // We no longer use Windows gesture for panning, this is handled by pointer APIs
                                    if (!UsePointerApi)
                                    {
                                        if (gic.dwFlags == User32.GF_BEGIN)
                                        {
                                            _gestureP1.X = unchecked((int)gic.ptsLocation.x);
                                            _gestureP1.Y = unchecked((int)gic.ptsLocation.y);
                                            _gestureP1 = PointToClient(_gestureP1);

                                            if (_redirectTouchToMouse)
                                            {
                                                var me = new MouseEventArgs(MouseButtons.Left, 1, _gestureP1.X, _gestureP1.Y, 0);
                                                _inputManager.MouseDown(me, true);
                                            }
                                        }
                                        else
                                        {
                                            _gestureP2.X = unchecked((int)gic.ptsLocation.x);
                                            _gestureP2.Y = unchecked((int)gic.ptsLocation.y);
                                            _gestureP2 = PointToClient(_gestureP2);
                                            var deltaX = _gestureP2.X - _gestureP1.X;
                                            var deltaY = _gestureP2.Y - _gestureP1.Y;
                                            _gestureP1 = _gestureP2;

                                            if (_redirectTouchToMouse)
                                            {
                                                if (gic.dwFlags != User32.GF_END)
                                                {
                                                    var me = new MouseEventArgs(MouseButtons.Left, 0, _gestureP2.X, _gestureP2.Y, 0);
                                                    _inputManager.MouseMove(this, me, true);
                                                }
                                                else
                                                {
                                                    var me = new MouseEventArgs(MouseButtons.Left, 1, _gestureP2.X, _gestureP2.Y, 0);
                                                    _inputManager.MouseUp(me, true);
                                                }
                                            }
                                            else
                                            {
                                                DocumentContext.MoveRelative(deltaX, deltaY);
                                                LightRefresh(false);
                                            }

                                            
                                        }
                                    }
                                    break;
                            }
                            // The gesture info handle is closed only when GetGestureInfo
                            // succeeded. The result is set to 1 for eaten messages, and
                            // base.WndProc is then skipped for this gesture.
                            User32.CloseGestureInfoHandle(m.LParam);
                        }
                    }
                    break;
            }

            // A result of 1 tells the caller the message was handled. Only WM_GESTURE additionally
            // skips the base procedure, because its gesture handle has already been closed above.
            if (eaten)
                m.Result = (IntPtr)1;

            if (!(eaten && m.Msg == 0x0119)) // WM_GESTURE
                base.WndProc(ref m);
        }

        /// <summary>
        /// Handles a pen press in pointer-API mode. It leaves touch selection mode when not over an
        /// annotation, switches to the eraser or lasso interaction for the eraser end or barrel
        /// button, and sends a single or double left-button press to InputManager.
        /// </summary>
        private void ProcessStylusPointerDown(uint pPointerID)
        {
            if (_touchSelectionMode && _inputManager.MouseOverAnnotation == null)
            {
                // Set current interaction back to pan zoom.
                if (_inputManager.CurrentInteraction.Key == "PanZoom")
                {
                    _inputManager.SetCurrentInteraction(_cachedInteractionDuringSelect);
                }

                _cachedInteractionDuringSelect = string.Empty;
                _touchSelectionMode = false;

                // Check if something else has eaten this touch pointer. If so, return no matter what.
                if (OnStylusPointerDown != null)
                {
                    if (OnStylusPointerDown(pPointerID))
                    {
                        return;
                    }
                }
            }

            // A pointer that is already tracked is ignored, so a repeated down message for the
            // same pen contact does not press twice.
            if (!_trackedStylusPointers.Contains(pPointerID))
            {
                _trackedStylusPointers.Add(pPointerID);

                if (User32.GetPointerPenInfo(pPointerID, out User32.POINTER_PEN_INFO info))
                {
                    if ((info.penFlags & 2) != 0) // inverted pen (eraser end)
                    {
                        // The interaction is switched before the hook is offered the press, so the
                        // hook sees the eraser interaction. If the hook does not consume it, the
                        // previous interaction is restored but stays cached, which keeps
                        // long-press detection off on pen-up.
                        CachedInteractionDuringErase = _inputManager.CurrentInteraction.Key;
                        _inputManager.SetCurrentInteraction("EraseInk");
                        if (OnStylusPointerDown != null)
                        {
                            if (OnStylusPointerDown(pPointerID))
                            {
                                return;
                            }

                            _inputManager.SetCurrentInteraction(CachedInteractionDuringErase);
                        }
                    }
                    else if ((info.penFlags & 1) != 0 && WinPreferencesBase.Keg.EnableRightClickLasso) // barrel button
                    {
                        CachedInteractionDuringErase = _inputManager.CurrentInteraction.Key;
                        _inputManager.SetCurrentInteraction("LassoSelect");
                        if (OnStylusPointerDown != null)
                        {
                            if (OnStylusPointerDown(pPointerID))
                            {
                                return;
                            }

                            _inputManager.SetCurrentInteraction(CachedInteractionDuringErase);
                        }
                    }
                    else
                    {
                        CachedInteractionDuringErase = string.Empty;
                    }

                    var pt = new Point(info.pointerInfo.ptPixelLocation.x, info.pointerInfo.ptPixelLocation.y);
                    pt = PointToClient(pt);

                    // A second press within 10 px and the system double-click time becomes a
                    // double click. The time and hold point are not updated then, so a third quick
                    // tap is compared with the first press.
                    if (Math.Abs(_holdTestPoint.X - pt.X) < 10 && Math.Abs(_holdTestPoint.Y - pt.Y) < 10)
                    {
                        if ((DateTime.Now - _pointerDownTime).TotalMilliseconds < WindowsSystem.DoubleClickTime)
                        {
                            _inputManager.MouseDown(new WindowsForms.MouseEventArgs(MouseButtons.Left, 2, pt.X, pt.Y, 0));
                            return;
                        }
                    }

                    _inputManager.MouseDown(new WindowsForms.MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
                    _pointerDownTime = DateTime.Now;
                    _holdTestPoint = pt;
                }
            }
        }

        /// <summary>
        /// On pen-up, the pointer is released and a left-button up is sent. A still press held over
        /// 800 ms with no interaction switch instead schedules a deferred right-button up through
        /// the long-click timer. A still barrel-button press shows a context menu after a 100 ms
        /// delay.
        /// </summary>
        private void ProcessStylusPointerUp(uint pPointerID)
        {
            if (_trackedStylusPointers.Contains(pPointerID))
            {
                _trackedStylusPointers.Remove(pPointerID);

                if (User32.GetPointerPenInfo(pPointerID, out User32.POINTER_PEN_INFO info))
                {
                    var pt = new Point(info.pointerInfo.ptPixelLocation.x, info.pointerInfo.ptPixelLocation.y);
                    pt = PointToClient(pt);

                    // If you held pen down for more than 0.8 seconds without moving, show context menu.
                    var doRightClick = false;
                    // A pen counts as still when it moved less than 5 px in both axes, compared
                    // with the 10 px radius used for double-click detection on press.
                    if (Math.Abs(_holdTestPoint.X - pt.X) < 5 && Math.Abs(_holdTestPoint.Y - pt.Y) < 5)
                    {
                        if (CachedInteractionDuringErase == string.Empty)
                        {
                            if ((DateTime.Now - _pointerDownTime).TotalMilliseconds > 800)
                            {
                                _tapPoint = pt;
                                // Tag false tells the timer handler to send the right-button up
                                // without treating it as a press as well.
                                _longClickDelayTimer.Tag = false;
                                _longClickDelayTimer.Enabled = true;
                                return;
                            }
                        }

                        // Holding the barrel button without moving shows the context menu.
                        if ((info.penFlags & 1) != 0)
                        {
                            doRightClick = true;
                        }
                    }


                    _inputManager.MouseUp(new WindowsForms.MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));


                    if (doRightClick)
                    {
                        // The menu is shown by a continuation on the UI synchronization context
                        // 100 ms after the left-button up, so the release has been processed
                        // first. An annotation under input gets the annotation menu; otherwise the
                        // interaction shows its own.
                        var context = TaskScheduler.FromCurrentSynchronizationContext();
                        Task.Factory.StartNew(() => Thread.Sleep(100)).ContinueWith(_ =>
                        {
                            if (_inputManager.CurrentInputAnnotation != null)
                                Revu.Application.ShowContextMenu(ContextMenuEnu.Annotation, pt);
                            else
                                _inputManager.CurrentInteraction.ShowContextMenu(new MouseEventArgs(
                                    MouseButtons.Right, 1, pt.X, pt.Y, 0));
                        }, context);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards pen movement as mouse moves, once per pointer frame. It uses the two-call
        /// pattern: the first call with a null buffer gets the entry count, the second fills a
        /// buffer of that many POINTER_PEN_INFO structs.
        /// </summary>
        private void ProcessStylusPointerUpdate(uint pPointerID)
        {
            if (User32.GetPointerInfo(pPointerID, out User32.POINTER_INFO info))
            {
                if (info.frameID != _stylusInteractionFrameID)
                {
                    _stylusInteractionFrameID = info.frameID;

                    uint entries = 0;
                    var p = IntPtr.Zero; // Query for size

                    if (User32.GetPointerFramePenInfo(pPointerID, ref entries, p))
                    {
                        try
                        {
                            p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.POINTER_PEN_INFO)) * (int)entries);

                            if (User32.GetPointerFramePenInfo(pPointerID, ref entries, p))
                            {
                                var d = p;

                                // Entries are read from the last index to the first, while the
                                // read pointer advances one struct at a time from the start of the
                                // buffer.
                                for (var i = ((int)entries) - 1; i >= 0; i--)
                                {
                                    var pInfo = (User32.POINTER_PEN_INFO)Marshal.PtrToStructure(d, typeof(User32.POINTER_PEN_INFO));
                                    var pt = new Point(pInfo.pointerInfo.ptPixelLocation.x, pInfo.pointerInfo.ptPixelLocation.y);
                                    pt = PointToClient(pt);

                                    // A tracked pen (touching the screen) moves with the left
                                    // button down and click count 1. An untracked one is hovering
                                    // and moves with no button.
                                    if (_trackedStylusPointers.Contains(pPointerID))
                                    {
                                        _inputManager.MouseMove(this, new WindowsForms.MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
                                    }
                                    else
                                    {
                                        _inputManager.MouseMove(this, new WindowsForms.MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, 0));
                                    }

                                    d += Marshal.SizeOf(typeof(User32.POINTER_PEN_INFO));
                                }
                            }
                        }
                        finally
                        {
                            // Always runs when the size query succeeded. If allocation never
                            // happened, p is still IntPtr.Zero, which FreeHGlobal accepts.
                            Marshal.FreeHGlobal(p);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a new finger while no mouse pointer is held. The first finger may enter touch
        /// selection mode when an annotation is active or EditSpace is current, and a second finger
        /// leaves it. Selection mode sends a left-button press; otherwise the finger joins pan
        /// tracking.
        /// </summary>
        private void ProcessTouchPointerDown(uint pPointerID)
        {
            if (!_trackedTouchPointers.Contains(pPointerID) && _trackedMousePointers.Count == 0)
            {
                if (User32.GetPointerTouchInfo(pPointerID, out User32.POINTER_TOUCH_INFO info))
                {
                    var pt = new Point(info.pointerInfo.ptPixelLocation.x, info.pointerInfo.ptPixelLocation.y);
                    pt = PointToClient(pt);
                    
                    // Only in selection mode can a quick second tap within 10 px become a double
                    // click, and that finger is then not added to the tracked list.
                    if (_touchSelectionMode && Math.Abs(_holdTestPoint.X - pt.X) < 10 && Math.Abs(_holdTestPoint.Y - pt.Y) < 10)
                    {
                        if ((DateTime.Now - _pointerDownTime).TotalMilliseconds < WindowsSystem.DoubleClickTime)
                        {
                            _inputManager.MouseDown(new WindowsForms.MouseEventArgs(MouseButtons.Left, 2, pt.X, pt.Y, 0));
                            return;
                        }
                    }

                    _trackedTouchPointers.Add(pPointerID);
                    if (_trackedTouchPointers.Count == 1)
                    {
                        _pointerDownTime = DateTime.Now;
                        _holdTestPoint = pt;

                        if ((DocumentContext.ActiveAnnotation != null && !_touchSelectionMode) || _inputManager.CurrentInteraction.Key == "EditSpace")
                        {
                            _cachedInteractionDuringSelect = _inputManager.CurrentInteraction.Key;
                            _touchSelectionMode = true;
                        }
                    }
                    else if (_trackedTouchPointers.Count == 2)
                    {
                        if (_touchSelectionMode)
                        {
                            _inputManager.SetCurrentInteraction(_cachedInteractionDuringSelect);
                            _cachedInteractionDuringSelect = "";
                            _touchSelectionMode = false;
                        }
                    }

                    // Selection mode is only kept for the PanZoom and EditSpace interactions. With
                    // any other interaction the touch falls through to panning.
                    if (_touchSelectionMode && _inputManager.CurrentInteraction.Key != "PanZoom" && _inputManager.CurrentInteraction.Key != "EditSpace")
                    {
                        _cachedInteractionDuringSelect = "";
                        _touchSelectionMode = false;
                    }

                    if (_touchSelectionMode)
                    {
                        _inputManager.MouseDown(new WindowsForms.MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
                    }
                    else
                    {
                        UpdatePanZoomPointers();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a finger lift. In selection mode it sends a left-button up, or a deferred right
        /// click after a still hold over 800 ms. Otherwise it refreshes pan tracking, and a still
        /// tap becomes a PanZoom click. Selection mode stays on only while an annotation is under
        /// input.
        /// </summary>
        private void ProcessTouchPointerUp(uint pPointerID)
        {
            if (_trackedTouchPointers.Contains(pPointerID) && _trackedMousePointers.Count == 0)
            {
                _trackedTouchPointers.Remove(pPointerID);
                if (User32.GetPointerTouchInfo(pPointerID, out User32.POINTER_TOUCH_INFO info))
                {
                    var pt = new Point(info.pointerInfo.ptPixelLocation.x, info.pointerInfo.ptPixelLocation.y);
                    pt = PointToClient(pt);

                    if (_touchSelectionMode)
                    {
                        var pointerDownTimeSpan = (DateTime.Now - _pointerDownTime);

                        if (Math.Abs(_holdTestPoint.X - pt.X) < 5 && Math.Abs(_holdTestPoint.Y - pt.Y) < 5 && pointerDownTimeSpan.TotalMilliseconds > 800)
                        {
                            // OnMouseUp might get caught, so we queue it and then fire it back into screen coordinates.
                            _tapPoint = pt;
                            // Tag true tells the timer handler to treat the deferred right-button
                            // up as a press as well.
                            _longClickDelayTimer.Tag = true; // True if we should do the mouseDown/up also
                            _longClickDelayTimer.Enabled = true;
                            return;
                        }

                        _inputManager.MouseUp(new WindowsForms.MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));

                        // Check if we selected an annotation, if so, keep touch selection.
                        if (_inputManager.CurrentInputAnnotation != null)
                        {
                            _touchSelectionMode = true;
                        }
                        else
                        {
                            _inputManager.SetCurrentInteraction(_cachedInteractionDuringSelect);
                            _cachedInteractionDuringSelect = "";
                            _touchSelectionMode = false;
                        }
                    }
                    else
                    {
                        UpdatePanZoomPointers();

                        // To simplify measuring and continue markup we now do the mouse down/up regardless of _touchSelectionMode as long as you didn't move.
                        if (Math.Abs(_holdTestPoint.X - pt.X) < 5 && Math.Abs(_holdTestPoint.Y - pt.Y) < 5)
                        {
                            var pointerDownTimeSpan = (DateTime.Now - _pointerDownTime);
                            if (pointerDownTimeSpan.TotalMilliseconds > 800)
                            {
                                _tapPoint = pt;
                                _longClickDelayTimer.Tag = true;
                                _longClickDelayTimer.Enabled = true;
                                return;
                            }

                            // Store the current interaction key and switch to pan zoom.
                            var currentInteractionKey = _inputManager.CurrentInteraction.Key;
                            // The interaction in use is cached and PanZoom is made current for the
                            // tap only when nothing is cached yet, so an earlier cached key is not
                            // overwritten.
                            if (_cachedInteractionDuringSelect == "")
                            {
                                _cachedInteractionDuringSelect = currentInteractionKey;
                                _inputManager.SetCurrentInteraction("PanZoom");
                            }

                            // Mousedown and mouseup is done regardless of current interaction.
                            _inputManager.MouseDown(new WindowsForms.MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
                            _inputManager.MouseUp(new WindowsForms.MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));

                            // Check if we selected an annotation, if so, keep touch selection.
                            if (_inputManager.CurrentInputAnnotation != null)
                            {
                                _touchSelectionMode = true;
                            }
                            else
                            {
                                _inputManager.SetCurrentInteraction(_cachedInteractionDuringSelect);
                                _cachedInteractionDuringSelect = "";
                                _touchSelectionMode = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the deferred long-press as a single right-button MouseUp at the stored tap point
        /// and disables the timer, so it fires once. The second argument is taken from Tag and is
        /// false when Tag is null.
        /// </summary>
        private void LongClickDelayTimer_Tick(object sender, EventArgs e)
        {
            _longClickDelayTimer.Enabled = false;
            bool mouseDown = false;
            if (_longClickDelayTimer.Tag != null)
            {
                mouseDown = (bool)_longClickDelayTimer.Tag;
            }
            _inputManager.MouseUp(new WindowsForms.MouseEventArgs(MouseButtons.Right, 1, _tapPoint.X, _tapPoint.Y, 0), mouseDown);
        }

        /// <summary>
        /// Handles finger movement. In selection mode the first tracked finger's position is sent
        /// as a left-button drag. Otherwise, with exactly one finger, the document is panned by the
        /// pixel delta from the previous position, once per pointer frame.
        /// </summary>
        private void ProcessTouchPointerUpdate(uint pPointerID)
        {
            if (_trackedTouchPointers.Contains(pPointerID) && _trackedMousePointers.Count == 0)
            {
                // The first tracked finger's info is read even when the update came from another
                // finger, so that finger alone drives panning and dragging.
                if (User32.GetPointerTouchInfo(_trackedTouchPointers[0], out User32.POINTER_TOUCH_INFO info))
                {
                    if (_touchSelectionMode)
                    {
                        var pt = new Point(info.pointerInfo.ptPixelLocation.x, info.pointerInfo.ptPixelLocation.y);
                        pt = PointToClient(pt);
                        _inputManager.MouseMove(this, new WindowsForms.MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
                    }
                    else
                    {
                        if (info.pointerInfo.frameID != _touchInteractionFrameID)
                        {
                            if (_trackedTouchPointers.Count == 1)
                            {
                                _touchInteractionFrameID = info.pointerInfo.frameID;
                                // Deltas are in screen pixels from the last position. Example:
                                // from (400,300) to (410,295) pans by (10,-5) and stores (410,295)
                                // as the new reference.
                                var deltaX = info.pointerInfo.ptPixelLocation.x - _prevPanPoint.X;
                                var deltaY = info.pointerInfo.ptPixelLocation.y - _prevPanPoint.Y;
                                _prevPanPoint = new Point(info.pointerInfo.ptPixelLocation.x, info.pointerInfo.ptPixelLocation.y);
                                DocumentContext.MoveRelative(deltaX, deltaY);
                                LightRefresh(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops tracked touch pointers the system can no longer resolve, then resets the pan
        /// reference to the first remaining finger. This stops the next update from producing a
        /// jump when fingers are added or lifted.
        /// </summary>
        private void UpdatePanZoomPointers()
        {
            var i = 0;
            while (i < _trackedTouchPointers.Count)
            {
                // Attempt to resolve pointer
                if (!User32.GetPointerTouchInfo(_trackedTouchPointers[i], out User32.POINTER_TOUCH_INFO info))
                {
                    // Pointer does not exist or can not be resolved, remove this pointerID
                    _trackedTouchPointers.RemoveAt(i);
                }
                else
                {
                    // Advance the next tracked pointer
                    ++i;
                }
            }

            if (_trackedTouchPointers.Count > 0 && User32.GetPointerTouchInfo(_trackedTouchPointers[0], out User32.POINTER_TOUCH_INFO tInfo))
            {
                _prevPanPoint = new Point(tInfo.pointerInfo.ptPixelLocation.x, tInfo.pointerInfo.ptPixelLocation.y);
            }
        }

        /// <summary>
        /// Maps a mouse pointer press to the first, second or third button. A press within 20 px
        /// and the double-click time of the last one becomes a double click. Other presses with a
        /// known button are tracked and sent as single clicks; any other button change is ignored.
        /// </summary>
        private void ProcessMousePointerDown(uint pPointerID)
        {
            if (!_trackedMousePointers.Contains(pPointerID))
            {
                if (User32.GetPointerInfo(pPointerID, out User32.POINTER_INFO info))
                {
                    var pt = new Point(info.ptPixelLocation.x, info.ptPixelLocation.y);
                    pt = PointToClient(pt);

                    var button = MouseButtons.None;
                    if (info.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_FIRSTBUTTON_DOWN)
                    {
                        button = MouseButtons.Left;
                    }
                    else if (info.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_SECONDBUTTON_DOWN)
                    {
                        button = MouseButtons.Right;
                    }
                    else if (info.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_THIRDBUTTON_DOWN)
                    {
                        button = MouseButtons.Middle;
                    }

                    // The double-click test runs before the button check, so even a press whose
                    // button is None can become a double click and is then not tracked.
                    if (Math.Abs(_prevMousePointerPoint.X - pt.X) < 20 && Math.Abs(_prevMousePointerPoint.Y - pt.Y) < 20)
                    {
                        if ((DateTime.Now - _pointerDownTime).TotalMilliseconds < WindowsSystem.DoubleClickTime)
                        {
                            _inputManager.MouseDown(new WindowsForms.MouseEventArgs(button, 2, pt.X, pt.Y, 0));
                            return;
                        }
                    }

                    if (button != MouseButtons.None)
                    {
                        _trackedMousePointers.Add(pPointerID);
                        _inputManager.MouseDown(new WindowsForms.MouseEventArgs(button, 1, pt.X, pt.Y, 0));
                        _pointerDownTime = DateTime.Now;
                        _prevMousePointerPoint = pt;
                    }
                }
            }
        }

        /// <summary>
        /// Only tracked mouse pointers send a button up. The second button maps to Right, the first
        /// to Left, and any other change type to Middle.
        /// </summary>
        private void ProcessMousePointerUp(uint pPointerID)
        {
            if (_trackedMousePointers.Contains(pPointerID))
            {
                _trackedMousePointers.Remove(pPointerID);
                if (User32.GetPointerInfo(pPointerID, out User32.POINTER_INFO info))
                {
                    var pt = new Point(info.ptPixelLocation.x, info.ptPixelLocation.y);
                    pt = PointToClient(pt);

                    MouseButtons button;
                    if (info.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_FIRSTBUTTON_UP)
                    {
                        button = MouseButtons.Left;
                    }
                    else if (info.ButtonChangeType == User32.POINTER_BUTTON_CHANGE_TYPE.POINTER_CHANGE_SECONDBUTTON_UP)
                    {
                        button = MouseButtons.Right;
                    }
                    else
                    {
                        button = MouseButtons.Middle;
                    }

                    _inputManager.MouseUp(new WindowsForms.MouseEventArgs(button, 1, pt.X, pt.Y, 0));
                }
            }
        }

        /// <summary>
        /// Forwards mouse pointer movement with the two-call frame pattern used for pens. It stores
        /// its frame ID in the same field as the stylus path, so a frame ID already handled by
        /// either path is skipped.
        /// </summary>
        private void ProcessMousePointerUpdate(uint pPointerID)
        {
            if (User32.GetPointerInfo(pPointerID, out User32.POINTER_INFO info))
            {
                if (info.frameID != _stylusInteractionFrameID)
                {
                    _stylusInteractionFrameID = info.frameID;

                    uint entries = 0;
                    var p = IntPtr.Zero; // Query for size

                    if (User32.GetPointerFrameInfo(pPointerID, ref entries, p))
                    {
                        try
                        {
                            p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.POINTER_INFO)) * (int)entries);

                            if (User32.GetPointerFrameInfo(pPointerID, ref entries, p))
                            {
                                var d = p;

                                for (var i = ((int)entries) - 1; i >= 0; i--)
                                {
                                    var pInfo = (User32.POINTER_INFO)Marshal.PtrToStructure(d, typeof(User32.POINTER_INFO));
                                    var pt = new Point(pInfo.ptPixelLocation.x, pInfo.ptPixelLocation.y);
                                    pt = PointToClient(pt);
                                    // Buttons come from the static Control.MouseButtons state at
                                    // this moment. The click count is 1 only while this pointer is
                                    // tracked as pressed.
                                    _inputManager.MouseMove(this,
                                        new WindowsForms.MouseEventArgs(
                                            MouseButtons,
                                            _trackedMousePointers.Contains(pPointerID) ? 1 : 0, pt.X, pt.Y, 0));
                                    d += Marshal.SizeOf(typeof(User32.POINTER_INFO));
                                }
                            }
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(p);
                        }
                    }
                }
            }
        }
        #endregion

        #region 3D PDF

        /// <summary>
        /// Creates and registers a 3D control for one annotation of this canvas's document, unless
        /// 3D rendering is off or the control already exists. The work runs synchronously through
        /// the core's invoker, so the child control is created on the UI thread even when this is
        /// reached from elsewhere.
        /// </summary>
        private void CreateBBControl(Annotation3D annotation3D)
        {
            if (!APreferences.Keg.Annotation3DRenderingEnabled)
                return;
            var documentContext = DocumentContext;
            if (annotation3D == null || annotation3D.Document != documentContext?.Document)
            {
                return;
            }

            BB3DControl bb3DControl = null;
            Redline.Core.GetInvoker().Invoke(() =>
            {
                if (!_bb3DControlDict.TryGetValue(annotation3D, out bb3DControl))
                {
                    bb3DControl = new BB3DControl(_inputManager);
                    bb3DControl.Initialize(annotation3D, documentContext, true);

                    // We have to initialize DX before we make the control visible when the rendering engine requires it since it can stall the ui thread for x seconds
                    bb3DControl.InitDirect3D(false, true);

                    Controls.Add(bb3DControl);

                    _bb3DControlDict[annotation3D] = bb3DControl;
                    _bb3DDrawStates[annotation3D] = Annotation3DDrawState.Render;
                }
            });

            // When the context already has an active 3D scene, it is replaced with this control's
            // scene.
            if (documentContext?.ActiveScene3D != null)
            {
                documentContext.ActiveScene3D = bb3DControl.Scene;
            }
        }

        /// <summary>
        /// Lookup by annotation key; an annotation without a control returns null.
        /// </summary>
        internal BB3DControl Get3DControl(Annotation3D annotation3D)
        {
            BB3DControl bb3DControl;

            if (_bb3DControlDict.TryGetValue(annotation3D, out bb3DControl))
            {
                return bb3DControl;
            }
            return null;
        }

        /// <summary>
        /// Linear search comparing each annotation's GetMD5() result with the given string. The
        /// first match is returned, or null.
        /// </summary>
        internal Annotation3D Get3DAnnotation(string md5Code)
        {
            foreach (var annotation3D in _bb3DControlDict.Keys)
            {
                if (annotation3D.GetMD5() == md5Code)
                {
                    return annotation3D;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the 3D controls whose annotation lies on the given page. A null page returns an
        /// empty list.
        /// </summary>
        internal List<BB3DControl> Get3DControls(Page page)
        {
            var result = new List<BB3DControl>();

            if (page != null)
            {
                foreach (var control in _bb3DControlDict.Values)
                {
                    if (control.Annotation3D.Page == page)
                    {
                        result.Add(control);
                    }
                }
            }

            return result;
        }

        internal BB3DControl GetActive3DControl()
        {
            foreach (var control in _bb3DControlDict.Values)
            {
                if (control.IsActive)
                {
                    return control;
                }
            }

            return null;
        }

        /// <summary>
        /// True when one of this canvas's 3D controls owns the given scene display context,
        /// compared by reference.
        /// </summary>
        internal bool Is3DContextPartOfCanvas(VisibleSceneContext pContext)
        {
            return _bb3DControlDict.Values.Any(control => control.SceneDisplayContext == pContext);
        }

        #endregion
        /// <summary>
        /// Stopping and then starting restarts the countdown. Example: paints every 100 ms keep
        /// postponing it, and the settled event fires 250 ms after the last paint.
        /// </summary>
        internal void StartSettler()
        {
            _settleTimer.Stop();
            _settleTimer.Start();
        }

        public void StopSettlingTimer()
        {
            _settleTimer.Enabled = false;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the settled notification
        /// is made off the UI thread.
        /// </summary>
        private void SettleTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // only run the timer once until your next draw
            _settleTimer.Enabled = false;

            Redline.Core.DoDocumentContextSettled(DocumentContext);
        }

        /// <summary>
        /// Returns false when the page is not fully drawn, but is in the render queue
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public bool PageIsDrawn(Page page)
        {
            if (_skiaEngine?.HasPageBuffer(page) == true)
                return true;

            return _legacyEngine?.HasPageBuffer(page) == true;
        }

        /// <summary>
        /// Rebuilds one annotation's 3D control by unloading it and reconciling its document again,
        /// which creates a fresh control for it.
        /// </summary>
        public void ReInitialize3DControl(Annotation3D pAnnotation3D)
        {
            UnloadAnnotation3DControl(pAnnotation3D);
            Consolidate3DAnnotations(pAnnotation3D.Document);
        }

        #region Hidden Annotations
        /// <summary>
        /// Counts the page's temporarily hidden annotations, excluding form widgets, and shows the
        /// banner when there are any or when the filter hides everything. The text says all hidden,
        /// one hidden, or the formatted count. Example: 3 hidden with no global filter shows the
        /// N-markups text with 3.
        /// </summary>
        private void UpdateShowHiddenButton(Page p)
        {
            // Reads p.Annotations directly, so callers must pass a non-null page.
            int hiddenAnnotCount = p.Annotations.AnnotationsWithRemote.Count(a => !(a is AnnotationWidget) && a.TempHidden);

            DockTabMarkup dockBinding = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
            if (dockBinding == null)
                return;

            bool filterHidden = dockBinding.GetMarkupFilterInfo(this.DocumentContext)?.FilterAll ?? false;

            var show = hiddenAnnotCount > 0 || filterHidden;
            string text = filterHidden ? CoreLoc.Translated.StrAllMarkupsHidden : hiddenAnnotCount == 1 ? CoreLoc.Translated.StrOneMarkupHidden : string.Format(CoreLoc.Translated.StrNMarkupsHidden, hiddenAnnotCount);

            // The text is only written while the banner is shown. Hiding leaves the previous text,
            // which is compared again on the next call.
            if (show != panelHideMarkups.Visible || buttonShowHidden.Text != text)
            {
                if (show)
                {
                    buttonShowHidden.Text = text;
                }

                panelHideMarkups.Visible = show;
            }
        }
        
        /// <summary>
        /// Enter and hover both set the hover flag, but only the first transition to hovered
        /// rebuilds page views and repaints. Leave does the opposite, so repeated events cause no
        /// extra frames.
        /// </summary>
        private void buttonShowHidden_MouseEnter(object sender, EventArgs e)
        {
            bool mouseOver = _mouseOverHiddenButton;
            _mouseOverHiddenButton = true;
            if (!mouseOver)
            {
                _refreshFlags |= RefreshFlags.UpdateDocumentPageViews;
                this.Invalidate();
            }
        }

        private void buttonShowHidden_MouseHover(object sender, EventArgs e)
        {
            bool mouseOver = _mouseOverHiddenButton;
            _mouseOverHiddenButton = true;
            if (!mouseOver)
            {
                _refreshFlags |= RefreshFlags.UpdateDocumentPageViews;
                this.Invalidate();
            }
        }

        private void buttonShowHidden_MouseLeave(object sender, EventArgs e)
        {
            bool mouseOver = _mouseOverHiddenButton;
            _mouseOverHiddenButton = false;
            if (mouseOver)
            {
                _refreshFlags |= RefreshFlags.UpdateDocumentPageViews;
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// The click handler calls the hide feature's unhide command for the page; it does not
        /// update the banner itself.
        /// </summary>
        private void buttonShowHidden_Click(object sender, EventArgs e)
        {
            FeatureHide feature = new FeatureHide(Revu.Application);
            feature.UnhidePageButton();
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Builds the hidden-markup panel and button from resources and connects the key, mouse and
        /// button events used above. The constructor calls it before its no-core early return, so
        /// these handlers exist on every instance.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentCanvas));
            this.panelHideMarkups = new System.Windows.Forms.Panel();
            this.buttonShowHidden = new System.Windows.Forms.Button();
            this.panelHideMarkups.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHideMarkups
            // 
            resources.ApplyResources(this.panelHideMarkups, "panelHideMarkups");
            this.panelHideMarkups.BackColor = System.Drawing.Color.Transparent;
            this.panelHideMarkups.CausesValidation = false;
            this.panelHideMarkups.Controls.Add(this.buttonShowHidden);
            this.panelHideMarkups.Name = "panelHideMarkups";
            // 
            // buttonShowHidden
            // 
            resources.ApplyResources(this.buttonShowHidden, "buttonShowHidden");
            this.buttonShowHidden.CausesValidation = false;
            this.buttonShowHidden.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonShowHidden.FlatAppearance.BorderSize = 0;
            this.buttonShowHidden.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGoldenrod;
            this.buttonShowHidden.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Orange;
            this.buttonShowHidden.Name = "buttonShowHidden";
            this.buttonShowHidden.TabStop = false;
            this.buttonShowHidden.UseMnemonic = false;
            this.buttonShowHidden.UseVisualStyleBackColor = false;
            this.buttonShowHidden.Click += new System.EventHandler(this.buttonShowHidden_Click);
            this.buttonShowHidden.MouseEnter += new System.EventHandler(this.buttonShowHidden_MouseEnter);
            this.buttonShowHidden.MouseLeave += new System.EventHandler(this.buttonShowHidden_MouseLeave);
            this.buttonShowHidden.MouseHover += new System.EventHandler(this.buttonShowHidden_MouseHover);
            // 
            // DocumentCanvas
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelHideMarkups);
            this.Name = "DocumentCanvas";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DocumentView_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DocumentView_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DocumentView_KeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DocumentView_MouseDown);
            this.MouseEnter += new System.EventHandler(this.DocumentView_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.DocumentView_MouseLeave);
            this.MouseHover += new System.EventHandler(this.DocumentView_MouseHover);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DocumentView_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DocumentView_MouseUp);
            this.panelHideMarkups.ResumeLayout(false);
            this.panelHideMarkups.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        /// <summary>
        /// BBDispose runs whether or not disposing is true, which unhooks the static and core
        /// events before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            BBDispose();

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #endregion

    }
}
