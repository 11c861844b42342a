/*
 * Hosts one 3D annotation's scene as a Windows Forms control: a swap-chain renderer draws the
 * scene, and mouse, keyboard, touch-gesture and six-axis sensor input become camera moves, part
 * selection and transformer-handle drags. Initialize binds the control to an Annotation3D and a
 * document context. It gets the scene wrapper, tears down any previous renderer, visible context
 * and handlers, then builds new ones, registers with the input manager and subscribes to scene,
 * document and core events. Mouse down records the press point, mouse move routes the drag to a
 * part transformer, a cross-section handle, a selection box or shape, or a navigation mode, and
 * mouse up ends that action or treats a near-stationary release as a click. Painting, image
 * capture and SafeDispose share the m_oSyncRoot lock, and resizes are merged through one pending
 * task guarded by _resizeSyncRoot. Initialize has to run before the input and paint handlers,
 * which use the scene context directly.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

using Mirilix.Core;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics3D;
using DradeZa.Util._3D;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.Tabs;

using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.View.BB3D;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows.View
{
    /// <summary>
    /// Each instance owns at most one renderer and one visible scene context at a time; both are
    /// replaced when Initialize sees a different scene wrapper or document context, and released in
    /// Dispose.
    /// </summary>
    public class BB3DControl : Control
    {
        /// <summary>
        /// Sets up window styles, the tooltip and the input references only; no renderer or scene
        /// exists until Initialize runs, and the control starts hidden until the scene state makes
        /// it visible.
        /// </summary>
        public BB3DControl(InputManager inputManager)
        {
            m_dUpdateTime = DateTime.Today;
            // Post-increment of the static counter gives each instance its own number, starting at
            // 0, which appears in Name and Text.
            m_iID = BB3DCONTROL_ID++;

            IsActive = false;
            this.Name = "BB3DControl" + m_iID;
            this.Text = "BB3DControl" + m_iID;
            this.Location = new System.Drawing.Point(0, 0);
            this.Size = new System.Drawing.Size(20, 20);
            this.TabIndex = 0;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // Double buffering is off, and Opaque with AllPaintingInWmPaint stops WinForms from
            // erasing the background, so the client area is filled by what the renderer presents
            // to this window handle.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            this.SetStyle(ControlStyles.Selectable, false);
            this.SetStyle(ControlStyles.ContainerControl, false);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.Opaque, true);
            // Fixed width and height keep WinForms auto-scaling from resizing the control; its
            // size here comes from UpdatePosition and the parent layout.
            this.SetStyle(ControlStyles.FixedHeight, true);
            this.SetStyle(ControlStyles.FixedWidth, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            this.BackColor = System.Drawing.Color.White;

            // The tooltip is shown by hand through ShowToolTip; m_bToolTipResetButton records that
            // it is showing, so HideToolTip acts once per show.
            m_oToolTip = new ToolTip();
            m_oToolTip.ReshowDelay = 500;
            m_oToolTip.AutomaticDelay = 500;
            m_bToolTipResetButton = false;

            _inputManager = inputManager;
            // The core object is also kept as the message sink that the hover bar is built with.
            _messageManager = Redline.Core;

            this.Visible = false;
        }
		
        /// <summary>
        /// Subscribes once per type, not per instance, so a model load or a 3D view update
        /// refreshes the owning document's view even for documents with no initialized control. If
        /// the core does not exist when the type is first used, these handlers are never attached.
        /// </summary>
        static BB3DControl()
        {
            if (Redline.Core != null)
            {
                Redline.Core.Documents.OnAnnotation3DModelLoaded += Documents_OnAnnotation3DModelLoadedStatic;
                Redline.Core.Documents.OnAnnotation3DUpdateView += Documents_OnAnnotation3DUpdateViewStatic;
            }
        }

        /// <summary>
        /// An active rich-text edit is ended first, resetting input to the default interaction and
        /// clearing its flags, and then the document that owns the annotation is refreshed.
        /// </summary>
        private static void Documents_OnAnnotation3DUpdateViewStatic(Annotation3D pAnnotation3D, bool pBool)
        {
            if (Redline.Core.InputManager.CurrentInteraction is AEditRichText)
                Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags();

            if (Redline.Core != null)
                ((IRefreshView)Redline.Core).DoViewRefresh(pAnnotation3D.Document);
        }

        private static void Documents_OnAnnotation3DModelLoadedStatic(Annotation3D pAnnotation3D, A3DRenderer renderer)
        {
            ((IRefreshView)Redline.Core).DoViewRefresh(pAnnotation3D.Document);
        }

        /// <summary>
        /// Rebuilds state only when the scene wrapper from the factory or the document context
        /// differs from the current one; a repeated call with the same pair does nothing. The old
        /// renderer is torn down before a new one is created on the same window handle. Any
        /// exception is reported and swallowed, so a failure part way through leaves whatever was
        /// set up so far.
        /// </summary>
        public void Initialize(Annotation3D annotation3D, DocumentContext pDocumentContext, bool pAttachEvents)
        {
            try
            {
                // The factory hands back a wrapper for the annotation's scene, and the reference
                // comparison below on this wrapper is what decides whether anything is rebuilt.
                var newscenecontext = GlobalSceneContextFactory.GetWrapper(annotation3D.Scene, PDFUtil.Report);

                if (_sceneDataContext != newscenecontext || _documentContext != pDocumentContext)
                {
                    // Remove existing handler
                    if (_documentContext?.DocumentView?.WorkspaceControl != null)
                        _documentContext.DocumentView.WorkspaceControl.OnActiveTabChanged -= OnWorkspaceActiveTabChanged;

                    // The tab handler moves from the old context's workspace to the new one, so
                    // the control holds one such subscription at a time.
                    _documentContext = pDocumentContext;

                    // Attach new handler
                    if (_documentContext?.DocumentView?.WorkspaceControl != null)
                        _documentContext.DocumentView.WorkspaceControl.OnActiveTabChanged += OnWorkspaceActiveTabChanged;

                    // The first control to initialize for a document context sets that context's
                    // active scene; later ones leave it, and OnMouseDown makes the clicked
                    // control's scene active.
                    if (_documentContext != null && _documentContext.ActiveScene3D == null)
                        _documentContext.ActiveScene3D = newscenecontext;

                    // Old scene handlers are removed before _sceneDataContext is replaced, because
                    // DetachSceneHandlers acts on whatever the field currently holds.
                    if (_sceneDataContext != null)
                    {
                        DetachSceneHandlers();
                    }

                    // Renderer invalidation, the input registration and the state handler are
                    // detached and the visible context destroyed before graphics are released and
                    // the renderer disposed, so these are cut off before the renderer they use
                    // goes away.
                    if (_renderer != null)
                    {
                        _renderer.Invalidated -= Invalidate;
                        _inputManager.Unregister3DContext(SceneDisplayContext);
                        SceneDisplayContext.BB3DStateChanged -= OnBB3DStateChanged;
                        _sceneDataContext?.DestroyVisibleContext(SceneDisplayContext);

                        m_oPartTransformer?.ReleaseParts();
                        m_oPartTransformer = null;
                        // Cross-section transformers release their parts here, while the
                        // dictionary that holds them is swapped for an empty one further down.
                        foreach (CrossSectionTransformer csTransformer in m_oCSTransformerDict.Values)
                            csTransformer.ReleaseParts();

                        _sceneDataContext?.ReleaseGraphics(_renderer, true);
                        _renderer.Dispose();
                        _renderer = null;
                    }

                    _sceneDataContext = newscenecontext;
                    // This captured setting is what OnRenderMetaStateChanged compares against to
                    // notice the scene turning transformers on or off.
                    _transformersEnabled = _sceneDataContext.TransformerEnabled;

                    // These scene handlers are added each time the scene or context changes,
                    // after the previous ones are removed above. Dispose removes one
                    // subscription of each.
                    _sceneDataContext.PartSelected += OnPartSelected;
                    _sceneDataContext.PartSelectionCleared += OnPartsUnselected;
                    _sceneDataContext.PartsReset += ReorientPartTransformer;
                    _sceneDataContext.CrossSectionActivated += CreateCSTransformer;

                    _sceneDataContext.RenderMetaStateChanged += OnRenderMetaStateChanged;
                    _sceneDataContext.RenderViewProjectionChanged += Invalidate;

                    _sceneDataContext.PartsSelected += OnSelectedNodesChanged;

                    // A new dictionary for the new scene: its keys are that scene's section
                    // planes, added by CreateCSTransformer as cross sections activate.
                    m_oCSTransformerDict = new Dictionary<SectionPlane, CrossSectionTransformer>();
                    m_oActiveCSTransformer = null;

                    // (-1, -1) means no press yet; OnMouseMove returns at once while the point
                    // holds this value, so moves before the first mouse down or gesture begin are
                    // ignored.
                    m_oMousePoint = new BBPoint(-1, -1);
                    m_oMouseDownPoint = new BBPoint(-1, -1);

                    m_eFixDirection = FixDirectionEnum.None;

                    // One-shot 500 ms timer used by InteractionCamera: while it is enabled the
                    // camera up axis from the start of the drag is kept. The Elapsed handler
                    // restarts it while a camera drag is marked ongoing and stops it otherwise, so
                    // the axis is recomputed on the next drag after mouse up.
                    m_oCameraTimer = new System.Timers.Timer();
                    m_oCameraTimer.Enabled = false;
                    m_oCameraTimer.AutoReset = false;
                    m_oCameraTimer.Interval = 500;
                    // With no synchronizing object set, Elapsed fires on a thread-pool thread; the
                    // handler only restarts or stops the timer.
                    m_oCameraTimer.Elapsed += delegate (Object sender, System.Timers.ElapsedEventArgs e)
                    {
                        if (m_bMidInteractionCamera)
                            (sender as System.Timers.Timer).Start();
                        else
                            (sender as System.Timers.Timer).Stop();
                    };

                    m_bMidInteractionCamera = false;

                    // Removing before adding keeps one static subscription per instance even when
                    // Initialize rebuilds many times.
                    GlobalSceneContext.Annotation3DPreferenceChanged -= Invalidate;
                    GlobalSceneContext.Annotation3DPreferenceChanged += Invalidate;

                    m_oAnnotation3D = annotation3D;

                    // The renderer draws into this control's window handle, and reading Handle
                    // creates the window if needed. Rotation starts from the document context, or
                    // 0 without one, and DocumentContextUpdated keeps it in step afterwards.
                    _renderer = new SharpDXSwapChainRenderer(annotation3D.Scene, Font, Handle)
                    {
                        Rotation = _documentContext?.Rotation ?? 0
                    };

                    // The visible context is told whether this control's document is the active
                    // one, and gets a callback that reports whether the document canvas is
                    // currently showing this control's context.
                    SceneDisplayContext = _sceneDataContext.GenerateViewContext(_renderer, Redline.Core.ActiveDocumentContext == DocumentContext, () => IsDocumentViewVisible);
                    SceneDisplayContext.BB3DStateChanged += OnBB3DStateChanged;
                    // Called once by hand so Visible and _enabled match the starting state without
                    // waiting for a change event.
                    OnBB3DStateChanged(SceneDisplayContext, SceneDisplayContext.ActiveState);

                    _inputManager.Register3DContext(SceneDisplayContext);

                    _renderer.Invalidated += Invalidate;

                    // Document and core handlers are first removed and then added back only when
                    // pAttachEvents is true, so a call with false leaves this control without them
                    // while keeping a repeated true call from adding duplicates.
                    if (m_oAnnotation3D != null)
                    {
                        m_oAnnotation3D.Document.Documents.OnAnnotation3DModelLoaded -= Documents_OnAnnotation3DModelLoaded;
                        m_oAnnotation3D.Document.Documents.OnAnnotation3DMarkupChanged -= Documents_OnAnnotation3DMarkupChanged;
                        m_oAnnotation3D.Document.Documents.OnAnnotationDelete -= Documents_OnAnnotationDelete;

                        if (Redline.Core != null)
                        {
                            Redline.Core.OnBeforeDocumentContextSwitch -= Core_OnBeforeDocumentContextSwitch;
                            Redline.Core.OnDocumentContextSwitch -= Core_OnDocumentContextSwitch;
                            Redline.Core.OnDocumentContextUpdate -= DocumentContextUpdated;
                            Redline.Core.OnAnnotation3DSwitch -= OnAnnotation3DSwitch;
                        }

                        if (pAttachEvents)
                        {
                            m_oAnnotation3D.Document.Documents.OnAnnotation3DModelLoaded += Documents_OnAnnotation3DModelLoaded;
                            m_oAnnotation3D.Document.Documents.OnAnnotation3DMarkupChanged += Documents_OnAnnotation3DMarkupChanged;
                            m_oAnnotation3D.Document.Documents.OnAnnotationDelete += Documents_OnAnnotationDelete;

                            if (Redline.Core != null)
                            {
                                Redline.Core.OnBeforeDocumentContextSwitch += Core_OnBeforeDocumentContextSwitch;
                                Redline.Core.OnDocumentContextSwitch += Core_OnDocumentContextSwitch;
                                Redline.Core.OnDocumentContextUpdate += DocumentContextUpdated;
                                Redline.Core.OnAnnotation3DSwitch += OnAnnotation3DSwitch;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors here go through the normal reporter, while the teardown in Dispose
                // reports them silently.
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Returns at once; disposal happens later on a worker, and Invoke holds that worker until
        /// the UI thread has run it. base.Dispose() here is the component's Dispose, which calls
        /// this class's Dispose(true).
        /// </summary>
        public void SafeDispose()
        {
            // Disposal is posted to a worker, which marshals base.Dispose to the UI thread, where
            // it takes the paint lock. This keeps disposal from running in the middle of a
            // paint or an image capture that holds m_oSyncRoot.
            Task.Factory.StartNew(delegate
            {
                // InvokeRequired is read on the worker thread, so it is true once a window handle
                // exists; the else path covers a control with no handle, which runs the disposal
                // on the worker itself.
                if (InvokeRequired)
                    Invoke(new Action(() => { lock (m_oSyncRoot) { base.Dispose(); } }));
                else
                {
                    lock (m_oSyncRoot)
                    {
                        base.Dispose();
                    }
                }
            });
        }

        /// <summary>
        /// Removes the handlers this control attaches to the current scene context.
        /// </summary>
        private void DetachSceneHandlers()
        {
            // Must match the scene additions in Initialize one for one, since Initialize and
            // Dispose both rely on this method to remove exactly what was added.
            _sceneDataContext.PartSelected -= OnPartSelected;
            _sceneDataContext.PartSelectionCleared -= OnPartsUnselected;
            _sceneDataContext.PartsReset -= ReorientPartTransformer;
            _sceneDataContext.CrossSectionActivated -= CreateCSTransformer;

            _sceneDataContext.RenderMetaStateChanged -= OnRenderMetaStateChanged;
            _sceneDataContext.RenderViewProjectionChanged -= Invalidate;
            _sceneDataContext.PartsSelected -= OnSelectedNodesChanged;
        }

        /// <summary>
        /// Works in three stages. Event unsubscription runs whether or not disposing is true. Scene
        /// and input teardown runs once, because LoadStatus is set to Disposed first. Releasing the
        /// hover bar, tooltip, transformers and renderer has its own exception guard, so
        /// base.Dispose is still reached when a stage fails.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_oAnnotation3D != null)
            {
                m_oAnnotation3D.Document.Documents.OnAnnotation3DModelLoaded -= Documents_OnAnnotation3DModelLoaded;
                m_oAnnotation3D.Document.Documents.OnAnnotation3DMarkupChanged -= Documents_OnAnnotation3DMarkupChanged;
                m_oAnnotation3D.Document.Documents.OnAnnotationDelete -= Documents_OnAnnotationDelete;
            }
            if (Redline.Core != null)
            {
                Redline.Core.OnBeforeDocumentContextSwitch -= Core_OnBeforeDocumentContextSwitch;
                Redline.Core.OnDocumentContextSwitch -= Core_OnDocumentContextSwitch;
                Redline.Core.OnDocumentContextUpdate -= DocumentContextUpdated;
            }

            // A load that has not started is marked cancelled. LoadStatus reads Disposed once
            // _renderer is null, so after one full disposal this check and the next block do
            // nothing.
            if (LoadStatus == A3DRenderer.Load3DStatus.NotLoaded || LoadStatus == A3DRenderer.Load3DStatus.ReadyToLoad)
                LoadStatus = A3DRenderer.Load3DStatus.CancelLoad;

            if (disposing && LoadStatus != A3DRenderer.Load3DStatus.Disposed)
            {
                try
                {
                    // Set before any teardown so that a repeated or nested call skips this block.
                    LoadStatus = A3DRenderer.Load3DStatus.Disposed;

                    // _sceneDataContext is assigned in Initialize just before the renderer and
                    // visible context are created, so this block expects both to be present.
                    if (_sceneDataContext != null)
                    {
                        _renderer.Invalidated -= Invalidate;

                        DetachSceneHandlers();

                        if (Redline.Core != null)
                        {
                            Redline.Core.OnAnnotation3DSwitch -= OnAnnotation3DSwitch;
                        }

                        _inputManager.Unregister3DContext(SceneDisplayContext);
                        SceneDisplayContext.BB3DStateChanged -= OnBB3DStateChanged;
                        _sceneDataContext.DestroyVisibleContext(SceneDisplayContext);
                    }

                    GlobalSceneContext.Annotation3DPreferenceChanged -= Invalidate;
                    IsActive = false;
                }
                catch (Exception e)
                {
                    PDFUtil.Report.ErrSilent(e);
                }
            }

            // This stage runs even when disposing is false, so owned graphics are released on
            // either path.
            try
            {
                _bb3DHoverBar?.Dispose();
                _bb3DHoverBar = null;
                m_oToolTip?.Dispose();

                m_oPartTransformer?.ReleaseParts();

                foreach (CrossSectionTransformer csTransformer in m_oCSTransformerDict.Values)
                {
                    csTransformer.ReleaseParts();
                }

                // Graphics are released from the scene before the renderer itself is disposed, the
                // same order Initialize uses.
                _sceneDataContext?.ReleaseGraphics(_renderer, true);

                _renderer.Dispose();
                _renderer = null;
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
            }

            base.Dispose(disposing);
        }

        #region Properties

        /// <summary>
        /// Hides Control.Font with a renderer font built from the WinForms font's family name and
        /// size; every read calls the factory again.
        /// </summary>
        public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IBBFont Font
        {
            get
            {
                return PDFGraphicsFactoryGDI.Instance.CreateFont(base.Font.FontFamily.Name, base.Font.Size);
            }
        }

        /// <summary>
        /// Set when the pointer enters with an interaction that switches to 3D, or on mouse down;
        /// cleared on mouse leave, on a switch to another document context and on disposal.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// True only while the document canvas is showing this control's own document context;
        /// handed to the visible context as a callback so it can query this later.
        /// </summary>
        private bool IsDocumentViewVisible
        {
            get
            {
                if (_documentContext != null)
                    return _documentContext.DocumentCanvas?.DocumentContext == _documentContext;

                return false;
            }
        }

        /// <summary>
        /// Forwards to the renderer; with no renderer the status reads Disposed and writes are
        /// dropped, which makes the checks in Dispose safe to repeat.
        /// </summary>
        public A3DRenderer.Load3DStatus LoadStatus
        {
            get
            {
                if (_renderer == null)
                    return A3DRenderer.Load3DStatus.Disposed;

                return _renderer.LoadStatus;
            }
            set
            {
                if (_renderer != null)
                    _renderer.LoadStatus = value;
            }
        }

        public Annotation3D Annotation3D => m_oAnnotation3D;

        public A3DRenderer Renderer => _renderer;

        public VisibleSceneContext SceneDisplayContext { get; private set; }

        public GlobalSceneContext Scene => _sceneDataContext;

        /// <summary>
        /// Holds the transformer for the current part selection; null when nothing is selected or
        /// transformers are off.
        /// </summary>
        private PartTransformer m_oPartTransformer { get; set; }
        /// <summary>
        /// Initializes the renderer at the control's current size and then the scene; because
        /// &amp;&amp; short-circuits, the scene step runs only when the renderer reports both
        /// success and a loaded state. pToBitmap goes to both steps, pLoadOnThread to the scene
        /// step.
        /// </summary>
        internal bool InitDirect3D(bool pToBitmap, bool pLoadOnThread)
        {
            bool loaded = false;

            bool rendererGood = _renderer.InitDirect3D(this.Width, this.Height, pToBitmap, out loaded) && loaded;

            return rendererGood && _sceneDataContext.InitScene(_renderer, pToBitmap, pLoadOnThread);
        }

        /// <summary>
        /// Reacts only to rotation changes of this control's own context; other contexts and an
        /// unchanged rotation are ignored.
        /// </summary>
        private void DocumentContextUpdated(IDocumentContextCore pDocumentContext, bool pFollowing)
        {
            if (pDocumentContext == _documentContext && _renderer.Rotation != pDocumentContext.Rotation)
            {
                _renderer.Rotation = pDocumentContext.Rotation;
                Invalidate();
            }
        }

        #endregion

        #region Annotation3D Events

        public void Annotation3DSelectabilityChanged(bool allowed)
        {
            SceneDisplayContext.OnSelectabilityChanged(allowed);
        }

        /// <summary>
        /// Acts only when visibility or the enabled flag would change. Visibility also needs a
        /// non-zero size, so a 0 by 0 control stays hidden even in a visible state until OnResize
        /// sees a real size. Off the UI thread the update is posted with BeginInvoke and runs
        /// later.
        /// </summary>
        private void OnBB3DStateChanged(VisibleSceneContext changedContext, ABB3DState newState)
        {
            if (Visible != newState.SceneVisible || (_enabled != newState.SceneEnabled))
            {
                IMainThreadInvoker ctr = Redline.Core.GetInvoker();

                if (ctr.InvokeRequired)
                {
                    ctr.BeginInvoke(() =>
                    {
                        Visible = newState.SceneVisible && Width != 0 && Height != 0;
                        _enabled = newState.SceneEnabled;
                        ((IRefreshView)Redline.Core).DoViewRefresh(_documentContext?.Document);
                    });
                }
                else
                {
                    Visible = newState.SceneVisible && Width != 0 && Height != 0;
                    _enabled = newState.SceneEnabled;
                    ((IRefreshView)Redline.Core).DoViewRefresh(_documentContext?.Document);
                }
            }
        }

        #endregion

        #region Mouse Events

        /// <summary>
        /// Handles Windows touch gestures: WM_GESTURENOTIFY sets which gestures the window
        /// receives, and WM_GESTURE reads each gesture and maps zoom, pan and rotate onto the same
        /// interactions the mouse uses.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool handled = false;

            switch (m.Msg)
            {
                case User32.WM_GESTURE:
                    User32.GESTUREINFO gid = new User32.GESTUREINFO();

                    // GetGestureInfo needs cbSize set to the struct's marshalled size before the
                    // call.
                    int cbSize = Marshal.SizeOf(gid);
                    gid.cbSize = cbSize;

                    if (User32.GetGestureInfo(m.LParam, ref gid))
                    {
                        handled = true;
                        switch (gid.dwID)
                        {
                            case User32.GID_ZOOM:
                                // At zoom begin the reference distance is cleared to -1 and the
                                // mouse point moved to the origin, so InteractionZoom measures its
                                // first step from Y = 0.
                                if (gid.dwFlags == User32.GF_BEGIN)
                                {
                                    m_iGestureZoomStartDistance = -1;
                                    m_oMousePoint.X = 0;
                                    m_oMousePoint.Y = 0;
                                }
                                else
                                {
                                    // The first update after begin stores the finger distance as
                                    // the reference; later ones pass start minus current as a Y
                                    // value. InteractionZoom takes the old Y minus the new one and
                                    // stores the new Y, so spreading from 200 to 260 then 270
                                    // gives steps of 60 and 10.
                                    if (m_iGestureZoomStartDistance == -1)
                                        m_iGestureZoomStartDistance = (int)gid.ullArguments;

                                    int distance = m_iGestureZoomStartDistance - (int)gid.ullArguments;

                                    InteractionZoom(new System.Drawing.Point(0, distance));
                                }
                                break;
                            case User32.GID_PAN:
                                // Begin stores the gesture point as the mouse point, and updates
                                // pass the new point to InteractionPan, which pans by the
                                // difference and stores it; both ends use the gesture's own
                                // coordinates, so only the difference counts.
                                if (gid.dwFlags == User32.GF_BEGIN)
                                {
                                    m_oMousePoint.X = gid.ptsLocation.x;
                                    m_oMousePoint.Y = gid.ptsLocation.y;
                                }
                                else
                                    InteractionPan(new System.Drawing.Point((int)gid.ptsLocation.x, (int)gid.ptsLocation.y));
                                break;
                            case User32.GID_ROTATE:
                                // The gesture reports the angle since begin, so each step applies
                                // the previous angle minus the new one as roll: angles 0.2 and
                                // then 0.5 radians apply rolls of -0.2 and -0.3.
                                if (gid.dwFlags == User32.GF_BEGIN)
                                    m_fGestureRotation = 0;
                                else
                                {
                                    float radians = User32.GID_ROTATE_ANGLE_FROM_ARGUMENT(gid.ullArguments);
                                    float diffRotation = m_fGestureRotation - radians;
                                    m_fGestureRotation = radians;

                                    _sceneDataContext.RenderState.RotationYawPitchRoll(0, 0, diffRotation, true);
                                }
                                break;
                        }

                        // The gesture handle is closed here once its info has been read, which is
                        // why a handled gesture is not passed to the base below.
                        User32.CloseGestureInfoHandle(m.LParam);
                    }
                    break;
                case User32.WM_GESTURENOTIFY:
                    // Pan is wanted but single-finger pans, gutter and inertia are blocked; rotate
                    // and zoom are wanted with nothing blocked.
                    User32.GESTURECONFIG[] gestureConfig =
                    {
                        new User32.GESTURECONFIG()
                        {  // camera pan
                            dwID = User32.GID_PAN,
                            dwWant = User32.GC_PAN,
                            dwBlock = User32.GC_PAN_WITH_SINGLE_FINGER_VERTICALLY | User32.GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY | User32.GC_PAN_WITH_GUTTER | User32.GC_PAN_WITH_INERTIA
                        },
                        new User32.GESTURECONFIG()
                        {  // camera rotate
                            dwID = User32.GID_ROTATE,
                            dwWant = User32.GC_ROTATE,
                            dwBlock = 0
                        },
                        new User32.GESTURECONFIG()
                        {  // camera zoom
                            dwID = User32.GID_ZOOM,
                            dwWant = User32.GC_ZOOM,
                            dwBlock = 0
                        }
                    };

                    int gestureConfigSize = Marshal.SizeOf(gestureConfig[0]);
                    // SetGestureConfig takes a pointer to structs laid out one after another, so
                    // the array is copied into unmanaged memory in order and the block is freed
                    // right after the call.
                    IntPtr gestureConfigPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(User32.GESTURECONFIG)) * gestureConfig.Length);
                    IntPtr gcptr = new IntPtr(gestureConfigPtr.ToInt64());

                    for (int i = 0; i < gestureConfig.Length; i++)
                    {
                        Marshal.StructureToPtr(gestureConfig[i], gcptr, true);
                        gcptr = new IntPtr(gcptr.ToInt64() + Marshal.SizeOf(typeof(User32.GESTURECONFIG)));
                    }

                    User32.SetGestureConfig(Handle, 0, gestureConfig.Length, gestureConfigPtr, gestureConfigSize);

                    Marshal.FreeHGlobal(gestureConfigPtr);

                    handled = true;
                    break;
                default:
                    break;
            }

            // A handled gesture is not passed on, as its handle is already closed.
            if (!(handled && m.Msg == User32.WM_GESTURE))
                base.WndProc(ref m);

            // A non-zero result tells Windows the message was processed.
            if (handled)
                m.Result = new IntPtr(1);
        }

        /// <summary>
        /// Makes this control and its scene current, then prepares the drag: finds a cross-section
        /// handle under the pointer, lets the part transformer pick a handle, and records the press
        /// point that moves, axis locks and the click test in OnMouseUp measure from.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Interactions that switch to 3D on mouse enter were already handled in OnMouseEnter;
            // others are switched here, and the previous key is kept so OnMouseLeave can put it
            // back.
            if (!_inputManager.CurrentInteraction.SwitchTo3DModeOnEnter)
            {
                IsActive = true;
                m_sLastInteractionKey = _inputManager.CurrentInteraction.Key;
                _inputManager.SetCurrentInteraction("SelectView3DControl");

                if (_bb3DHoverBar != null)
                    _bb3DHoverBar.HideTimerStop();
            }

            if (m_oToolTip.Active)
            {
                m_oToolTip.SetToolTip(this, null);
                m_oToolTip.Active = false;
            }

            if (_documentContext != null)
            {
                Revu.Application.GetFocusedControl();
                Focus();

                // Clicking a 3D view inside an inactive document activates that document first.
                if (Redline.Core.ActiveDocumentContext != _documentContext)
                    Redline.Core.DoActivate(_documentContext.DocumentView);

                _documentContext.ActiveScene3D = _sceneDataContext;
            }

            _sceneDataContext.SetSelectedRenderer(_renderer);

            // m_oLastRendererClicked is static, so it tracks the last renderer clicked across
            // every 3D control; the very first click only seeds it.
            if (m_oLastRendererClicked == null)
                m_oLastRendererClicked = _sceneDataContext.RenderState.SelectedRenderer;

            // Clicking a different renderer without Ctrl or Shift clears the selection left in the
            // other one; with either modifier that selection is kept so it can be extended.
            if (m_oLastRendererClicked != _sceneDataContext.RenderState.SelectedRenderer && !_inputManager.CTRLDown && !_inputManager.SHIFTDown)
            {
                _sceneDataContext.UnSelectParts(); // Because we have clicked on a different view I need to unselect all the parts of the other render.
                OnPartsUnselected();
            }
            m_oLastRendererClicked = _sceneDataContext.RenderState.SelectedRenderer;

            // A cross-section handle can become active only when sectioning is on; otherwise any
            // previously active handle is dropped.
            m_oActiveCSTransformer = _sceneDataContext.RenderState.CrossSectionManager.IsCrossSectionEnabled ? GetCSTransformer(e.Location, true) : null;

            // Points are scaled from control pixels to renderer pixels before hit tests, because
            // the renderer buffer can be smaller than the control.
            if (m_oPartTransformer != null)
                m_oPartTransformer.SelectManipulation(_sceneDataContext.RenderState, ScaleScreenPointToRenderer(e.Location.ToBB()).ToGDI(), true);

            // Both points start at the press location: m_oMouseDownPoint stays fixed for the drag,
            // while m_oMousePoint advances with each interaction step.
            m_oMouseDownPoint = new BBPoint(e.Location.X, e.Location.Y);
            m_oMousePoint = new BBPoint(e.Location.X, e.Location.Y);

            // The Shift axis lock is chosen fresh for every drag.
            m_eFixDirection = FixDirectionEnum.None;

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Ends the drag's action in this order: an active cross-section handle returns at once;
        /// the part transformer updates bounds and projection and carries on; a screen selection
        /// box or a world selection shape each finish and return. Only then, if the pointer moved
        /// under 4 pixels on both axes from the press, is the release a click that picks a part.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // _last3DControl is static; OnPartSelected opens the right-click menu on the control
            // that saw the last release.
            _last3DControl = this;
            m_bMidInteractionCamera = false;

            // The rotation centre marker shown during rotate, pan and camera moves is hidden, with
            // a repaint if it was showing.
            if (_sceneDataContext.ShowRotationCenter)
                _sceneDataContext.InvalidateAll();
            _sceneDataContext.ShowRotationCenter = false;

            if (HasActiveCSTransformer && m_oActiveCSTransformer is CrossSectionTransformer)
            {
                m_oActiveCSTransformer.OnMouseUp();
                m_oActiveCSTransformer = null;
                _sceneDataContext.InvalidateAll();
                return;
            }

            if (m_oPartTransformer != null)
            {
                m_oPartTransformer.OnMouseUp();
                // A finished transform changes the parts' bounds, the projection and the section
                // caps, so each is updated before the repaint.
                _sceneDataContext.PartGroup.UpdateBB(APart3D.BBUpdateMode.Safe, false, true);
                _sceneDataContext.UpdateProjection(false);
                _sceneDataContext.RenderState.CrossSectionManager.Invalidate();
                _sceneDataContext.InvalidateAll();
            }

            // The selection box is discarded but the parts it selected stay selected; a
            // transformer is built for them when enabled, and the core is told the final
            // selection.
            if (_sceneDataContext.SelectMesh != null)
            {
                _sceneDataContext.SelectMesh.Dispose();
                _sceneDataContext.SelectMesh = null;
                _sceneDataContext.InvalidateAll();
                Focus();

                if (_sceneDataContext.TransformerEnabled)
                    SetupPartTransformer();

                List<SceneNode> nodes = null;
                if (_sceneDataContext.PartGroup != null)
                    nodes = _sceneDataContext.PartGroup.GetSelectedParts();

                Redline.Core.DoAnnotation3DPartSelected(null, nodes);
                return;
            }
            else if (_sceneDataContext.WorldSelectMesh != null)
            {
                // Clearing the anchor and shape makes the next multi-select drag pick a new anchor
                // and a new shape.
                m_oMultiselectWorldStartCoordinate = null;
                m_eMutliselectShape = MultiSelectShape.None;

                _sceneDataContext.WorldSelectMesh.Dispose();
                _sceneDataContext.WorldSelectMesh = null;
                _sceneDataContext.InvalidateAll();
                Focus();

                if (_sceneDataContext.TransformerEnabled)
                    SetupPartTransformer();

                List<SceneNode> nodes = null;
                if (_sceneDataContext.PartGroup != null)
                    nodes = _sceneDataContext.PartGroup.GetSelectedParts();

                Redline.Core.DoAnnotation3DPartSelected(null, nodes);
                return;
            }

            // Clear an issue where right clicking and moving slightly may bring up the context menu in a drag/panning situation
            if (System.Math.Abs(e.Location.X - m_oMouseDownPoint.X) < 4 && System.Math.Abs(e.Location.Y - m_oMouseDownPoint.Y) < 4)
            {
                // A press at (100, 100) released at (103, 98) counts as a click; released at (104,
                // 100) it counts as a drag and nothing is picked here.
                BBPoint screenPoint = e.Location.ToBB();
                BBPoint scaledScreenPoint = ScaleScreenPointToRenderer(screenPoint);

                switch (e.Button)
                {
                    // A markup indicator under the point takes priority: CheckOverMarkup2D
                    // switches to its saved view and returns true, which skips part selection.
                    case MouseButtons.Left:
                        //Check markups
                        if (CheckOverMarkup2D(screenPoint, true, false)) { return; }

                        // With Alt the pick uses the unscaled screen point, then Ctrl fits the
                        // view to the selected parts and no Ctrl centres them; without Alt the
                        // point scaled to the renderer is used.
                        if (_inputManager.ALTDown)
                        {
                            _sceneDataContext.SelectPart(screenPoint, false, _inputManager.CTRLDown, _inputManager.SHIFTDown, _inputManager.ALTDown);

                            List<SceneNode> selectedParts = _sceneDataContext.PartGroup.GetSelectedParts();
                            if (selectedParts.Count > 0)
                            {
                                if (_inputManager.CTRLDown)
                                    _sceneDataContext.FitParts(selectedParts);
                                else
                                    _sceneDataContext.CenterParts(selectedParts);
                            }
                        }
                        else
                            _sceneDataContext.SelectPart(scaledScreenPoint, false, _inputManager.CTRLDown, _inputManager.SHIFTDown, _inputManager.ALTDown);
                        break;
                    case MouseButtons.Right:
                        // Right click picks with the context-menu flag set; the menu itself opens
                        // from OnPartSelected.
                        _sceneDataContext.SelectPart(scaledScreenPoint, true, _inputManager.CTRLDown, _inputManager.SHIFTDown, _inputManager.ALTDown);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Ignores moves until a press or gesture begin has set m_oMousePoint, and while the scene
        /// has no annotation or render state. A left drag goes, in order, to a part handle in use,
        /// a selection box (Alt without Ctrl, or a box already open), an active cross-section
        /// handle, then the scene's navigation mode. Middle drags pan, right drags move the camera,
        /// and moves with no button run the hover checks.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_oMousePoint.X == -1 &&
                m_oMousePoint.Y == -1)
                return;

            if (_sceneDataContext.Annotation3D == null ||
                _sceneDataContext.RenderState == null)
                return;

            // currentPoint holds the stored previous position and lastPoint the new mouse
            // position, both in renderer pixels, and the transformers take them in that order.
            BBPoint currentPoint = ScaleScreenPointToRenderer(m_oMousePoint);
            BBPoint lastPoint = ScaleScreenPointToRenderer(e.Location.ToBB());

            switch (e.Button)
            {
                case MouseButtons.Left:
                    if (_sceneDataContext.TransformerEnabled && m_oPartTransformer != null && m_oPartTransformer.CurrentTransformationType != APart3DTransformer.TransformationType.None)
                    {
                        _sceneDataContext.RenderState.CrossSectionManager.Invalidate();
                        m_oPartTransformer.OnMouseMove(_sceneDataContext.RenderState, currentPoint.ToGDI(), lastPoint.ToGDI());
                        _sceneDataContext.UpdateProjection(true);
                        _sceneDataContext.InvalidateAll();
                    }
                    else if ((_inputManager.ALTDown && !_inputManager.CTRLDown && _sceneDataContext.WorldSelectMesh == null) || _sceneDataContext.SelectMesh != null)
                        InteractionMultiSelectBox(e.Location);
                    else if (HasActiveCSTransformer && m_oActiveCSTransformer is CrossSectionTransformer)
                    {
                        m_oActiveCSTransformer.OnMouseMove(_sceneDataContext.RenderState, currentPoint.ToGDI(), lastPoint.ToGDI());
                        _sceneDataContext.RenderState.CrossSectionManager.Invalidate();

                        // This path stores the new position itself; the navigation methods store
                        // it inside each call.
                        m_oMousePoint = e.Location.ToBB();
                        _sceneDataContext.UpdateProjection(true);
                        _sceneDataContext.InvalidateAll();
                    }
                    else
                    {
                        switch (_sceneDataContext.BB3DNavigate)
                        {
                            case Annotation3D.BB3DNavigateType.Orbit: InteractionRotate(e.Location); break;
                            case Annotation3D.BB3DNavigateType.Spin:
                                // Spin turns about the world Z axis carried into camera space by
                                // the view matrix.
                                BBVector3 axis = BBVector3.TransformNormal(BBVector3.UnitZ, _sceneDataContext.RenderState.View);
                                InteractionSpin(e.Location, axis);
                                break;
                            case Annotation3D.BB3DNavigateType.Pan: InteractionPan(e.Location); break;
                            case Annotation3D.BB3DNavigateType.Zoom: InteractionZoom(e.Location); break;
                            case Annotation3D.BB3DNavigateType.Camera:
                                InteractionCamera(e.Location);
                                // Marks the camera drag as ongoing so the camera timer keeps the
                                // up axis until mouse up clears the flag.
                                m_bMidInteractionCamera = true;
                                break;
                            case Annotation3D.BB3DNavigateType.MultiSelect: InterationMultiSelect(e.Location); break;
                        }
                    }
                    break;
                case MouseButtons.Middle:
                    InteractionPan(e.Location);
                    break;
                case MouseButtons.Right:
                    InteractionCamera(e.Location);
                    m_bMidInteractionCamera = true;
                    break;
                // With no button held, the markup indicator highlight and the transformer handle
                // highlight follow the pointer.
                case MouseButtons.None:
                    CheckOverMarkup2D(e.Location.ToBB(), false, false);
                    CheckOverTransformers(e.Location);
                    break;
            }

            // Real pointer movement hides a showing tooltip, but only while the scene has an
            // active renderer, which OnMouseEnter sets.
            if (m_oMouseMovePoint != e.Location.ToBB())
            {
                if (_sceneDataContext.RenderState.ActiveRenderer != null)
                    HideToolTip();
            }

            m_oMouseMovePoint = e.Location.ToBB();

            base.OnMouseMove(e);
        }

        #endregion

        #region Context Menus, Tooltips & Hover
        /// <summary>
        /// The menu belongs to the model tree dock tab, looked up by its key; this control passes
        /// itself, the point, the part and the hit position.
        /// </summary>
        public void ShowContextMenu(System.Drawing.Point pPoint, SceneNode pPart, BBVector3 pIntersection)
        {
            (Redline.Core.DockTabs["3D Model tree"] as DockTabModelTable).ShowBB3DControlContextMenu(this, pPoint, pPart, pIntersection);
        }

        public void ShowToolTip(string pText, int pXLocation, int pYLocation)
        {
            m_oToolTip.Active = true;
            m_oToolTip.Show(pText, this, pXLocation, pYLocation);
            m_bToolTipResetButton = true;
        }

        /// <summary>
        /// Does nothing unless ShowToolTip ran since the last hide, so the many calls from mouse
        /// moves hide once.
        /// </summary>
        public void HideToolTip()
        {
            if (m_bToolTipResetButton)
            {
                m_oToolTip.Hide(this);
                m_oToolTip.SetToolTip(this, null);
                m_oToolTip.Active = false;
                m_bToolTipResetButton = false;
            }
        }

        /// <summary>
        /// Only the middle button acts: Ctrl with a double-click zooms the page to the annotation,
        /// otherwise the scene goes back to its current view.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            switch (e.Button)
            {
                case MouseButtons.Left:
                    break;

                case MouseButtons.Right:
                    break;

                case MouseButtons.Middle:
                    if (_inputManager.CTRLDown)
                        FitToWindow();
                    else
                        Home();
                    break;
            }
        }

        /// <summary>
        /// Zooms the document so the annotation rectangle, converted from PDF to screen space,
        /// fills the window; needs both a canvas and an annotation.
        /// </summary>
        private void FitToWindow()
        {
            if (_documentContext?.DocumentCanvas != null && m_oAnnotation3D != null)
                _documentContext.ZoomToRectangle(_documentContext.DocumentCanvas.PDFToScreen(m_oAnnotation3D.Rect));
        }

        /// <summary>
        /// Re-applies the render state's current view with the animate flag set; needs a render
        /// state and a part group.
        /// </summary>
        private void Home()
        {
            if (_sceneDataContext.RenderState != null && _sceneDataContext.PartGroup != null)
            {
                _sceneDataContext.SetAsCurrentView(_sceneDataContext.RenderState.CurrentView, true);
            }
        }

        private void HideHover()
    {
            _bb3DHoverBar?.HideTimerStop();
            _bb3DHoverBar?.Hide();
        }

    /// <summary>
    /// Closes the popups tied to this control: the hover bar, its own context menu strip and the
    /// model tree's 3D context menu.
    /// </summary>
    internal void HideMenus()
    {
      HideHover();

            if (ContextMenuStrip != null)
                ContextMenuStrip.Close();

            var tab = Redline.Core.DockTabs["3D Model tree"] as DockTabModelTable;

            if (tab != null)
                tab.CloseBB3DControlContextMenu();
    }

        /// <summary>
        /// Only interactions flagged to switch to 3D on enter take effect here; others wait for
        /// mouse down. The scene's active renderer is set, which mouse moves use before hiding
        /// tooltips, and the previous interaction key is saved for OnMouseLeave.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            if (!_inputManager.CurrentInteraction.SwitchTo3DModeOnEnter)
                return;

            IsActive = true;
            _sceneDataContext.SetActiveRenderer(_renderer);
            m_sLastInteractionKey = _inputManager.CurrentInteraction.Key;
            _inputManager.SetCurrentInteraction("SelectView3DControl");

            if (_bb3DHoverBar != null)
                _bb3DHoverBar.HideTimerStop();

            _inputManager.MouseEnter(this);
        }

        /// <summary>
        /// Leaving clears IsActive and the active renderer, but puts back the saved interaction
        /// only if the 3D selection interaction is still current, so one chosen meanwhile is kept.
        /// The hover bar starts its hide timer rather than closing at once.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            IsActive = false;
            _sceneDataContext.SetActiveRenderer(null);

            if (_inputManager.CurrentInteraction.Key == "SelectView3DControl")
                _inputManager.SetCurrentInteraction(m_sLastInteractionKey);

            if (_bb3DHoverBar != null)
                _bb3DHoverBar.HideTimerStart();
        }

        /// <summary>
        /// Skipped during disposal, when the scene may already be torn down. Becoming visible
        /// refreshes lighting and repaints; hiding hides the tooltip only when a window handle
        /// exists.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Disposing || this.IsDisposed)
                return;

            if (Visible == true)
            {
                _sceneDataContext.UpdateLighting();
                _sceneDataContext.InvalidateAll();
            }
            else
            {
                if (this.IsHandleCreated)
                    m_oToolTip.Hide(this);
            }
        }

        /// <summary>
        /// Shows the hover bar, then checks markup and transformer hovers at the cursor converted
        /// to client coordinates; the finally block runs ResetMouseHover even when a check throws.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            try
            {
                ShowHoverToolbar();

                // hovering over Markup? // do hover
                System.Drawing.Point screenpoint = PointToClient(System.Windows.Forms.Cursor.Position);
                CheckOverMarkup2D(screenpoint.ToBB(), false, true);
                CheckOverTransformers(screenpoint);
            }
            finally { FormsUtil.ResetMouseHover(Handle); }
        }

        /// <summary>
        /// The hover bar is created on first hover and reused after; it appears only when both the
        /// preference and the current scene state allow it.
        /// </summary>
        private void ShowHoverToolbar()
        {
            if (APreferences.Keg.Annotation3DShowToolbar && SceneDisplayContext.ActiveState.HoverBarAllowed)
            {
                if (_bb3DHoverBar == null)
                    _bb3DHoverBar = new BB3DHoverBar(_messageManager, this, SceneDisplayContext);

                if (!_bb3DHoverBar.Visible)
                    _bb3DHoverBar.Show(this);
            }
        }

        #endregion

        #region Draw

        internal void DoHMouseWheel(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Keeps the wheel delta's sign and scales it by 1/1200, with Ctrl dividing by ten more:
        /// one notch of 120 gives 0.1, or 0.01 with Ctrl. Holding Shift passes false as the last
        /// Scale argument.
        /// </summary>
        internal void DoMouseWheel(MouseEventArgs e)
        {
            int delta = System.Math.Abs(e.Delta);

            if (e.Delta < 0)
                delta = -delta;

            float scale = _inputManager.CTRLDown ? 0.1f : 1.0f;
            scale *= delta / 1200.0f;

            _sceneDataContext.Scale(scale, 10f, !_inputManager.SHIFTDown);
            _sceneDataContext.InvalidateAll();
        }

        /// <summary>
        /// Maps six-axis sensor input: Z movement to zoom, X and Y movement to pan, and the three
        /// rotations to yaw, pitch and roll about the objects' centre. PITCH_SCALE divides the
        /// movements and PAN_SCALE the rotations; for example pZ of 670 gives Scale(1/30), and pX
        /// of 300 on a 500-pixel-wide control pans by -0.04.
        /// </summary>
        internal void Do3DSensorInput(double pX, double pY, double pZ, double pRX, double pRY, double pRZ)
        {
            float PAN_SCALE = 3200;
            float PITCH_SCALE = 30;

            float fDistanceZInML = (float)(-pZ / (PITCH_SCALE * 670));

            _sceneDataContext.Scale(-fDistanceZInML, 10, true);

            float fRotateXInML = (float)(-pX / PITCH_SCALE);
            float fRotateYInML = (float)(pY / PITCH_SCALE);

            _sceneDataContext.RenderState.Pan(fRotateXInML / Width * 2, fRotateYInML / Height * 2);
            _sceneDataContext.RenderState.RotationYawPitchRollCenterObjects((float)(pRY / PAN_SCALE),
                                                                                (float)(-pRX / PAN_SCALE),
                                                                                (float)(-pRZ / PAN_SCALE));
        }

        /// <summary>
        /// With no modifier or only Shift, arrows pan by PAN_SPEED pixels, Escape clears the
        /// selection, Home restores the current view and plus fits the page to the annotation;
        /// handled keys return without the base call. OnKeyDown and OnKeyUp keep these same keys
        /// from the input manager.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.Modifiers == Keys.None || e.Modifiers == Keys.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        // Up gives a negative Y shift, and the float pan overload scales by 2 over
                        // the renderer size: 10 pixels on a 500-pixel-high renderer pans by 0.04.
                        InteractionPan(0, -PAN_SPEED);
                        return;
                    case Keys.Down:
                        InteractionPan(0, +PAN_SPEED);
                        return;
                    case Keys.Left:
                        InteractionPan(-PAN_SPEED, 0);
                        return;
                    case Keys.Right:
                        InteractionPan(+PAN_SPEED, 0);
                        return;
                    case Keys.Escape:
                        _sceneDataContext.UnSelectParts();
                        OnPartsUnselected();
                        return;
                    case Keys.Home:
                        Home();
                        return;
                    case Keys.Add:
                    case Keys.Oemplus:
                        FitToWindow();
                        return;
                }
                base.OnPreviewKeyDown(e);
            }
        }

        /// <summary>
        /// Keys other than the view keys handled in preview go to the input manager; a Shift press
        /// also updates transformer handles through OnShiftDown.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Modifiers == Keys.None || e.Modifiers == Keys.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Escape:
                    case Keys.Home:
                    case Keys.Add:
                    case Keys.Oemplus:
                        // Do not pass up these keystrokes
                        return;
                }
            }

            _inputManager.KeyDown(e);

            if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey)
                OnShiftDown();
        }

        /// <summary>
        /// Escape, '+' and '=' characters stay in this control, matching the keys handled in
        /// preview; any other character goes to the input manager.
        /// </summary>
        protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
          base.OnKeyPress(e);

            switch (e.KeyChar)
            {
                case (char)Keys.Escape:
                case '+':
                case '=':
                    // Do not pass up these keystrokes
                    break;
                default:
                    _inputManager.KeyPress(e);
                    break;
            }
        }

        /// <summary>
        /// Mirrors OnKeyDown so the input manager sees key-ups for the same keys it saw go down,
        /// and a Shift release updates the handles again.
        /// </summary>
        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (e.Modifiers == Keys.None || e.Modifiers == Keys.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Escape:
                    case Keys.Home:
                    case Keys.Add:
                    case Keys.Oemplus:
                        // Do not pass up these keystrokes
                        return;
                }
            }

            _inputManager.KeyUp(e);

            if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey)
                OnShiftUp();
        }

        /// <summary>
        /// With a renderer, a non-zero size takes visibility from the scene state and queues a
        /// renderer resize; a zero width or height hides the control.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (_renderer != null)
            {
                if (Width != 0 && Height != 0)
                {
                    Visible = SceneDisplayContext.ActiveState.SceneVisible;
                    ResizeRenderer(Width, Height);
                }
                else
                    Visible = false;
            }
        }

        public void FitModel()
        {
            if (_sceneDataContext != null)
                _sceneDataContext.FitModel();
        }

        /// <summary>
        /// Skipped when the global event fired. Otherwise the visible context is told whether the
        /// workspace's active tab header belongs to this control's document, so focus follows tab
        /// changes inside the workspace.
        /// </summary>
        private void OnWorkspaceActiveTabChanged(bool globalEventFired)
        {
            // This ensures that the control isn't active and will update correctly when switching to a different from control
            if (!globalEventFired && this.DocumentCanvas?.DocumentView?.WorkspaceControl?.ActiveTabHeader != null)
            {
                PDFTabHeaderControl header = null;
                header = this.DocumentCanvas?.DocumentView?.WorkspaceControl?.ActiveTabHeader as PDFTabHeaderControl;
                var tabFromContext = header?.DocumentContext == _documentContext && _documentContext != null;

                SceneDisplayContext.OnFocusChanging(tabFromContext);
            }
        }

        /// <summary>
        /// Before switching to another document an active control goes inactive and resets input to
        /// the default, so the 3D interaction is not carried over; the tooltip is hidden on any
        /// switch once a handle exists.
        /// </summary>
        private void Core_OnBeforeDocumentContextSwitch(IDocumentContextCore pOldDocumentContext, IDocumentContextCore pNewDocumentContext)
        {
            if (this.IsActive && pNewDocumentContext != _documentContext)
            {
                this.IsActive = false;
                _inputManager.SetDefaultInteractionAndClearInputFlags();
            }

            if (this.IsHandleCreated && m_oToolTip != null)
                m_oToolTip.Hide(this);
        }

        /// <summary>
        /// Focus is reported only on gaining it: when the new active context is this control's, or
        /// when the workspace's active tab belongs to it. A switch away makes no call.
        /// </summary>
        private void Core_OnDocumentContextSwitch(IDocumentContextCore pActiveContext)
        {
            var tabFromContext = pActiveContext == _documentContext ? true : (this.DocumentCanvas?.DocumentView.WorkspaceControl.ActiveTabHeader as PDFTabHeaderControl)?.DocumentContext == _documentContext;

            if (tabFromContext)
            {
                SceneDisplayContext.OnFocusChanging(tabFromContext);
            }
        }

        #endregion

        #region Annotation3D Document events

        /// <summary>
        /// Repaints when the deleted annotation was a markup attached to this control's annotation,
        /// so it stops being drawn.
        /// </summary>
        void Documents_OnAnnotationDelete(Annotation pAnnotation)
        {
            if (m_oAnnotation3D != null && pAnnotation is AnnotationMarkup && (pAnnotation as AnnotationMarkup).Annotation3D == m_oAnnotation3D)
                Invalidate();
        }

        /// <summary>
        /// A markup change on this annotation turns markups on and tells the document the new 2D
        /// markup mode.
        /// </summary>
        private void Documents_OnAnnotation3DMarkupChanged(DradeZa.Annotations.Annotation3D pAnnotation3D, Annotation pAnnotation)
        {
            if (pAnnotation3D == m_oAnnotation3D && pAnnotation is AnnotationMarkup && (pAnnotation as AnnotationMarkup).Annotation3D == m_oAnnotation3D)
            {
                _sceneDataContext.ShowMarkups = true;
                if (m_oAnnotation3D != null)
                    m_oAnnotation3D.Document.Documents.DoAnnotation3DUpdate2DMarkupMode(pAnnotation3D, _sceneDataContext.ShowMarkups);
            }
        }

        /// <summary>
        /// Initializes the renderer and scene first. When render state and part group exist the
        /// position is applied and, on success, the model tree refreshed; otherwise the position
        /// and animate flag are cached and applied when the model loads.
        /// </summary>
        public void Apply3DPosition(string p3DPosition, bool pAnimate)
        {
            this.InitDirect3D(false, true);

            if (_sceneDataContext.RenderState != null && _sceneDataContext.PartGroup != null)
            {
                if (_sceneDataContext.Apply3DPosition(p3DPosition, pAnimate))
                {
                    var tab = Redline.Core.DockTabs["3D Model tree"] as DockTabModelTable;
                    tab.RefreshDisplay();
                }
            }
            else
            {
                cached3DPosition = p3DPosition;
                cached3DAnimate = pAnimate;
            }
        }

        /// <summary>
        /// Reacts only to this control's own annotation and renderer, and posts to the UI thread,
        /// where a cached position is applied at most once.
        /// </summary>
        private void Documents_OnAnnotation3DModelLoaded(Annotation3D pAnnotation3D, A3DRenderer renderer)
        {
            if (pAnnotation3D == Annotation3D && Renderer == renderer)
                Redline.Core.GetInvoker().BeginInvoke(() =>
                {
                    if (cached3DPosition != null)
                    {
                        // Cleared before it is applied, so a re-queue keeps it.
                        string position = cached3DPosition;
                        cached3DPosition = null;
                        Apply3DPosition(position, cached3DAnimate);
                    }
                });
        }
        #endregion

        #region Draw

        /// <summary>
        /// Position waiting for the model to load, with its animate flag; null when none is
        /// pending.
        /// </summary>
        private string cached3DPosition;
        private bool cached3DAnimate;

        /// <summary>
        /// _resizeTask is the single pending or running resize and _newSize the latest requested
        /// size; both are read and written under _resizeSyncRoot.
        /// </summary>
        private Task _resizeTask;
        private readonly object _resizeSyncRoot = new object();
        private System.Drawing.Size _newSize = System.Drawing.Size.Empty;
        /// <summary>
        /// The task takes and clears the latest size under the lock, then resizes the renderer
        /// outside it and updates the projection. Its continuation bgc starts another task if a
        /// newer size arrived meanwhile, so a burst of resizes ends in a few renderer resizes, the
        /// last at the final size.
        /// </summary>
        private Task GenerateResizeTask()
        {
            _resizeTask = new Task(delegate
            {
                int width = 0;
                int height = 0;

                lock (_resizeSyncRoot)
                {
                    width = _newSize.Width;
                    height = _newSize.Height;

                    _newSize = System.Drawing.Size.Empty;
                }

                // An empty size means the request was already taken, so this run resizes nothing.
                if (width != 0 && height != 0)
                {
                    _renderer.Resize(width, height);
                    _sceneDataContext?.UpdateProjection(true);
                }
            });

            _resizeTask.ContinueWith(bgc);

            return _resizeTask;
        }

        /// <summary>
        /// Non-positive sizes are ignored. A new size overwrites any still waiting, and a task is
        /// started only when none exists: requests of 300x200, 310x200 and 320x200 during one
        /// resize leave 320x200 for the next run.
        /// </summary>
        private void ResizeRenderer(int width, int height)
        {
            if (width <= 0 || height <= 0)
                return;

            // This does a variance calc to clean up offset when resize is triggered.
            A3DRenderer.AdjustWidthHeight(width, height, out width, out height);

            lock (_resizeSyncRoot)
            {
                _newSize = new System.Drawing.Size(width, height);

                if (_resizeTask == null)
                {
                    _resizeTask = GenerateResizeTask();
                    _resizeTask.Start();
                }
            }
        }
        /// <summary>
        /// Re-entry guard: setting Location or Size here can raise events that call UpdatePosition
        /// again.
        /// </summary>
        private bool _updatingPosition;
        /// <summary>
        /// Places the control on the annotation's screen rectangle. The visible context gets the
        /// new bounds before the empty check, even when the control then hides or nothing moves.
        /// Sizes round up, so a 99.2 by 50.6 pixel rectangle gives a 100 by 51 control, while the
        /// location truncates.
        /// </summary>
        internal void UpdatePosition(Mirilix.Types.Core.Interfaces.IPDFToScreen view, BBRectangleF pParentBounds)
        {
            if (_updatingPosition)
                return;

            int newWidth = 0;
            int newHeight = 0;
            // Without a view the rectangle is empty, and the control is hidden just below.
            BBRectangleF pdfRect = view != null ? view.PDFToScreen(m_oAnnotation3D.Rect) : BBRectangleF.Empty;


            newHeight = (int)Math.Ceiling(pdfRect.Height);
            newWidth = (int)Math.Ceiling(pdfRect.Width);

            SceneDisplayContext.UpdateBounds(pParentBounds, pdfRect, _inputManager.CurrentInteraction.IsMarkupIn3DContent(pdfRect));

            if (pdfRect.IsEmpty)
            {
                Visible = false;
                return;
            }

            bool sizeChanged = newWidth != Width || newHeight != Height;
            System.Drawing.Point newLocation = new System.Drawing.Point((int)pdfRect.X, (int)pdfRect.Y);
            bool locationChanged = newLocation != Location;

            if (!sizeChanged && !locationChanged) return;

            _updatingPosition = true;   // Because I use size changes here, it fires the active document contexts position changed event, which causes the embedded controls to generate window message observers
            try
            {
                if (locationChanged)
                    Location = newLocation;
                if (sizeChanged)
                {
                    Size = new System.Drawing.Size(newWidth, newHeight);
                    ResizeRenderer(newWidth, newHeight);
                }
            }
            finally
            {
                _updatingPosition = false;
            }

            // Refresh repaints at once after a move or resize.
            Refresh();
        }

        /// <summary>
        /// isPainting and m_oSyncRoot guard painting together; m_oSyncRoot is also taken by
        /// GetImage and SafeDispose, so rendering to an image and disposal never overlap a paint.
        /// </summary>
        private bool isPainting = false;
        private object m_oSyncRoot = new object();

        /// <summary>
        /// A missing scene context, or a hidden or disabled scene, paints with the base control
        /// only; otherwise the visible context's state draws the scene with callbacks for overlays
        /// and cross-section handles. isPainting is cleared in finally so a failed paint does not
        /// block later ones.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The lock is re-entrant on the same thread, so isPainting is what turns away a paint
            // nested inside another on the UI thread.
            lock (m_oSyncRoot)
            {
                // Overly simple expression to bypass overlapping Paint() calls.
                if (isPainting)
                    return;
                else
                    isPainting = true;
                try
                {
                    if (_sceneDataContext == null || !SceneDisplayContext.ActiveState.SceneVisible || !SceneDisplayContext.ActiveState.SceneEnabled)
                        base.OnPaint(e);
                    else
                    {
                        SceneDisplayContext.ActiveState?.Draw(IsMidTransform, () => OverlayDraw(false), (SectionPlane sp, RenderState3D rs) => DrawCSTransformer(sp, rs));
                    }

                    // Give our swapchain a chance to get painted
                    // Some single threaded pages allow us to return before the paint occurs, within this paint call
                    (_documentContext?.DocumentCanvas as DocumentCanvas)?.StartSettler();
                }
                catch (Exception ex)
                {

                    // A lost Direct3D device makes the canvas unload this annotation's control;
                    // any other error is reported.
                    if (ex.Message.StartsWith("D3DERR_DEVICELOST"))
                        (_documentContext.DocumentCanvas as DocumentCanvas)?.UnloadAnnotation3DControl(m_oAnnotation3D);
                    else
                        PDFUtil.Report.Err(ex);
                }
                finally
                {
                    isPainting = false;
                }
            }
        }

        /// <summary>
        /// Sizes the copy from the annotation rectangle at the snapshot resolution, with scale
        /// equal to dpi over 72: a 200 by 100 point rectangle at 150 dpi gives about 416.7 by
        /// 208.3, rounded up in GetImage to 417 by 209. On pages rotated 90 or 270 width and height
        /// are swapped first.
        /// </summary>
        internal void CopyAsImage()
        {
            try
            {
                float scale = APreferences.Keg.SnapshotResolution / 72.0f;

                BBRectangleF rect = m_oAnnotation3D.Rect;
                rect.Location = BBPointF.Empty;

                int pageRotation = m_oAnnotation3D.Page.Rotate;
                if (pageRotation == 90 || pageRotation == 270)
                    rect = PDFRectangle.FlipWH(rect);

                rect.Height *= scale;
                rect.Width *= scale;

                PDFBitmap image = GetImage(m_oAnnotation3D, rect.Size, false, true);
                if (image != null)
                    System.Windows.Forms.Clipboard.SetImage(new PDFBitmapGDI(image).Bitmap);
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Calls Initialize against the active document context, which does nothing when scene and
        /// context are unchanged, then renders offscreen under the paint lock. Returns null when no
        /// renderer exists or anything throws.
        /// </summary>
        internal PDFBitmap GetImage(Annotation3D pAnnoation3D, BBSizeF pSize, bool pFlipImage, bool pAttachEvents)
        {
            DocumentContext view = null;

            if (Redline.Core != null)
            {
                view = Redline.Core.ActiveDocumentContext;
            }

            Initialize(pAnnoation3D, view, pAttachEvents);

            try
            {
                int newWidth = (int)Math.Ceiling(pSize.Width);
                int newHeight = (int)Math.Ceiling(pSize.Height);

                // ----- JIRA ----- BD-5094
                // enforce a maximum image resolution
                const int RESOLUTION_LIMIT = 3000;
                // Caps the longer side at 3000 pixels and scales the other by the same ratio: 6000
                // by 2000 becomes 3000 by 1000. When width is the larger side only width is
                // tested, so 2500 by 2400 passes unchanged.
                if (newWidth > newHeight && newWidth > RESOLUTION_LIMIT)
                {
                    float ratio = (float)RESOLUTION_LIMIT / (float)newWidth;

                    newWidth = RESOLUTION_LIMIT;
                    newHeight = (int)(ratio * newHeight);
                }
                else if (newHeight > RESOLUTION_LIMIT)
                {
                    float ratio = (float)RESOLUTION_LIMIT / (float)newHeight;

                    newHeight = RESOLUTION_LIMIT;
                    newWidth = (int)(ratio * newWidth);
                }

                lock (m_oSyncRoot)
                {
                    this.InitDirect3D(false, false);

                    if (_renderer == null)
                        return null;

                    // resize is true when the renderer already has the requested size; only a
                    // mismatch gets a temporary offscreen buffer, removed after the image is
                    // taken.
                    bool resize = _renderer.Width == newWidth && _renderer.Height == newHeight;
                    if (!resize)
                        _renderer.PrepareOffscreenBuffer(newWidth, newHeight);

                    // The draw callbacks get pToImage true, so selection meshes, transformer
                    // handles and the selection box are left out of the image.
                    _sceneDataContext.Render(_renderer, true, false, () => SelectionDraw(true), () => OverlayDraw(true), delegate (SectionPlane sp, RenderState3D rs) { DrawCSTransformer(sp, rs); });

                    PDFBitmap image = _renderer.ToImage(pFlipImage);

                    if (!resize)
                        _renderer.CleanUpOffscreenBuffer();

                    return image;
                }
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            return null;
        }
        #endregion

        #region Control Preferences

        /// <summary>
        /// Acts only on a real change. Turning markups off narrows the selected annotations to
        /// those still valid for this view, the document is told the new mode, and a scene that
        /// left spin mode for markups goes back to spin. The document view is refreshed last.
        /// </summary>
        public bool ShowMarkups
        {
            get { return _sceneDataContext.ShowMarkups; }
            set
            {
                if (_sceneDataContext.ShowMarkups != value)
                {
                    _sceneDataContext.ShowMarkups = value;

                    if (!_sceneDataContext.ShowMarkups)
                        RefreshSelectedAnnotations();

                    if (m_oAnnotation3D != null)
                        m_oAnnotation3D.Document.Documents.DoAnnotation3DUpdate2DMarkupMode(m_oAnnotation3D, _sceneDataContext.ShowMarkups);

                    if (_sceneDataContext.WasInSpinMode && !value)
                    {
                        _sceneDataContext.BB3DNavigate = Annotation3D.BB3DNavigateType.Spin;
                        _sceneDataContext.OnSelectNavigation(true);
                        _sceneDataContext.WasInSpinMode = false;
                    }
                    ((IRefreshView)Redline.Core).DoViewRefresh(_sceneDataContext.Annotation3D.Document);
                }
            }
        }

        /// <summary>
        /// Keeps non-markups, markups with no 3D annotation, and markups inside this annotation's
        /// view; any other selected annotation is dropped from the selection.
        /// </summary>
        private void RefreshSelectedAnnotations()
        {
            List<Annotation> activeAnnotations = _documentContext.ActiveAnnotations;
            List<Annotation> newAnnotations = new List<Annotation>();

            foreach (Annotation annotation in activeAnnotations)
            {
                if (!(annotation is AnnotationMarkup) || (annotation as AnnotationMarkup).Annotation3D == null || (annotation as AnnotationMarkup).InAnnotation3DView(m_oAnnotation3D))
                    newAnnotations.Add(annotation);
            }

            _documentContext.SelectAnnotations(newAnnotations);
        }

        /// <summary>
        /// Points the control and its scene at a replacement annotation and updates the current
        /// view, keeping the existing renderer.
        /// </summary>
        internal void ApplyAnn3DMigration(Annotation3D pNewAnnotation3D)
        {
            m_oAnnotation3D = pNewAnnotation3D;
            _sceneDataContext.ApplyAnn3DMigration(pNewAnnotation3D);
            _sceneDataContext.UpdateCurrentView(false);
        }

        private void OnRenderMetaStateChanged()
        {
            // The transformer is rebuilt when the scene's transformer setting differs from the
            // last captured value. That captured value is then updated to match.
            if (_transformersEnabled != _sceneDataContext.TransformerEnabled)
            {
                _transformersEnabled = _sceneDataContext.TransformerEnabled;
                EnableTransformer(_transformersEnabled);
            }
            // Repaints on every meta state change, whether or not the transformer was rebuilt.
            Invalidate();
        }

        /// <summary>
        /// Stops any running view animation when the core switches 3D annotations.
        /// </summary>
        private void OnAnnotation3DSwitch()
        {
            _sceneDataContext.AnimationEngine?.Stop();
        }
        #endregion

        #region Interactions

        /// <summary>
        /// Scales only downwards: when the renderer is smaller than the control on an axis, that
        /// coordinate is multiplied by renderer size over control size and truncated; a larger
        /// renderer leaves it as is. With the control 400 wide and the renderer 380, x = 200
        /// becomes 190.
        /// </summary>
        private BBPoint ScaleScreenPointToRenderer(BBPoint pScreenPoint)
        {
            float widthScale = ((float)Renderer.Width / (float)Width);

            float heightScale = ((float)Renderer.Height / (float)Height);

            BBPoint rendererPoint = pScreenPoint;

            if (widthScale < 1.0f)
                rendererPoint.X = (int)(rendererPoint.X * widthScale);
            if (heightScale < 1.0f)
                rendererPoint.Y = (int)(rendererPoint.Y * heightScale);

            return rendererPoint;
        }

        /// <summary>
        /// Whether the pointer was over a markup indicator at the last check, and which view, so
        /// cursor and highlight change only on transitions.
        /// </summary>
        private bool m_bLastOverMarkup2D = false;
        private View3D _lastOverMarkupView = null;
        /// <summary>
        /// Returns true only when an indicator was hit and pGoToView applied its view, which tells
        /// OnMouseUp to stop there. The cursor and renderer highlight change on entering, leaving
        /// or moving between indicators, and a tooltip appears 16 pixels right of and 32 above the
        /// point when asked.
        /// </summary>
        private bool CheckOverMarkup2D(BBPoint pScreenPoint, bool pGoToView, bool pToolTip)
        {
            if (_sceneDataContext.Annotation3D == null || _sceneDataContext.PartGroup == null || !APreferences.Keg.Annotation3DShowMarkupIndicators)
                return false;

            View3D markupView = null;
            _sceneDataContext.CheckOverMarkupIndicator(ScaleScreenPointToRenderer(pScreenPoint), ref markupView);
            bool newMarkupView = markupView != null;

            // Redraws when the hover state flips or when the hovered indicator's internal name
            // differs from the one highlighted.
            if (newMarkupView != m_bLastOverMarkup2D || (newMarkupView && Renderer.HoveredOverMarkupView != markupView.InternalName))
            {
                if (newMarkupView)
                {
                    _lastOverMarkupView = markupView;
                    Renderer.HoveredOverMarkupView = markupView.InternalName;
                    _inputManager.SetDocumentViewCursor(Cursors.Hand);
                }
                else
                {
                    _lastOverMarkupView = null;
                    Renderer.HoveredOverMarkupView = null;
                    _inputManager.SetDocumentViewCursor(Cursors.Arrow);
                }

                m_bLastOverMarkup2D = markupView != null;
                Invalidate();
            }

            if (newMarkupView)
            {
                if (pToolTip)
                {
                    ShowToolTip(_lastOverMarkupView.ExternalName, pScreenPoint.X + 16, pScreenPoint.Y - 32);
                }

                if (pGoToView)
                {
                    _sceneDataContext.SetAsCurrentView(_lastOverMarkupView, true);
                    _sceneDataContext.InvalidateAll();
                }
            }

            return newMarkupView && pGoToView;
        }

        /// <summary>
        /// Needs a selected renderer; a change in cross-section or part handle hover repaints the
        /// scene.
        /// </summary>
        private void CheckOverTransformers(System.Drawing.Point pScreenPoint)
        {
            if (_sceneDataContext.RenderState.SelectedRenderer == null)
                return;

            if (CheckOverCSTransformers(pScreenPoint))
                _sceneDataContext.InvalidateAll();

            if (m_oPartTransformer != null)
            {
                BBPoint scaledScreenPoint = ScaleScreenPointToRenderer(pScreenPoint.ToBB());
                if (m_oPartTransformer.SelectManipulation(_sceneDataContext.RenderState, scaledScreenPoint.ToGDI(), false))
                    _sceneDataContext.InvalidateAll();
            }
        }

        /// <summary>
        /// Shift switches to spinning about the camera Y axis. Otherwise the mouse delta gives yaw
        /// and pitch near the centre, and the angle swept around the centre gives roll near the
        /// edge; fudgeNum weights the two, going from 1 at the centre to 0 at 90% of half the
        /// renderer height.
        /// </summary>
        private void InteractionRotate(System.Drawing.Point pMouseLocation)
        {
            _sceneDataContext.ShowRotationCenter = true;

            if (_inputManager.SHIFTDown)
            {
                InteractionSpin(pMouseLocation, BBVector3.UnitY);
                return;
            }

            float xDiff = 0;
            float yDiff = 0;
            float zDiff = 0;

            // Fudge factor to stop bad rotation values around the mouse editmode radius.
            BBPoint rendererCenter = new BBPoint(_sceneDataContext.RenderState.SelectedRenderer.Width / 2, _sceneDataContext.RenderState.SelectedRenderer.Height / 2);

            float distanceFromCenter = GraphicUtil.LineLength((BBPointF)rendererCenter, (BBPointF)pMouseLocation.ToBB());
            float fudgeNum = 1;

            // With half height 200, a point 100 pixels from the centre gives fudgeNum sin(π/4) ≈
            // 0.71, so yaw and pitch come from the full delta and roll from 0.29 of the swept
            // angle; past 180 pixels fudgeNum is 0 and only roll applies.
            if (distanceFromCenter > (rendererCenter.Y * 0.9f))
                fudgeNum = 0.0f;
            else
                fudgeNum = (float)Math.Sin((Math.PI / 2.0f) * (1.0f - distanceFromCenter / rendererCenter.Y));

            if (fudgeNum > 0.0f)
            {
                xDiff = pMouseLocation.X - m_oMousePoint.X;
                yDiff = m_oMousePoint.Y - pMouseLocation.Y;
            }

            switch (CheckFixedDirection(pMouseLocation))
            {
                case FixDirectionEnum.PitchOnly: xDiff = 0; break;
                case FixDirectionEnum.RotationOnly: yDiff = 0; break;
            }

            BBVector2 shiftPosition = new BBVector2(pMouseLocation.X - rendererCenter.X, pMouseLocation.Y - rendererCenter.Y);
            BBVector2 shiftLast = new BBVector2(m_oMousePoint.X - rendererCenter.X, m_oMousePoint.Y - rendererCenter.Y);


            // Where the pointer crosses the horizontal line through the centre on the left, atan2
            // wraps between π and -π; adding the two angles there keeps the roll step small
            // instead of near 2π.
            if ((shiftLast.Y < 0 && shiftPosition.Y >= 0) || (shiftLast.Y >= 0 && shiftPosition.Y < 0))
            {
                if (shiftLast.X < 0)
                    zDiff = (float)(Math.Atan2(shiftLast.Y, shiftLast.X) + Math.Atan2(shiftPosition.Y, shiftPosition.X)) * (1.0f - fudgeNum);
                else
                    zDiff = (float)(Math.Atan2(shiftPosition.Y, shiftPosition.X) - Math.Atan2(shiftLast.Y, shiftLast.X)) * (1.0f - fudgeNum);
            }
            else
                zDiff = (float)(Math.Atan2(shiftPosition.Y, shiftPosition.X) - Math.Atan2(shiftLast.Y, shiftLast.X)) * (1.0f - fudgeNum);

            // Yaw and pitch use a quarter degree per pixel, while roll is already in radians; Ctrl
            // slows all three to a tenth.
            float scale = (float)Math.PI / 180.0f / 4.0f;
            float fSpeedScale = 1.0f;
            if (_inputManager.CTRLDown)
                fSpeedScale = 0.1f;

            _sceneDataContext.RenderState.RotationYawPitchRoll(scale * xDiff * fSpeedScale, scale * yDiff * fSpeedScale, zDiff * fSpeedScale, true);
            m_oMousePoint = pMouseLocation.ToBB();
            _sceneDataContext.InvalidateAll();
        }

        /// <summary>
        /// Horizontal movement spins a quarter degree per pixel about the given axis and vertical
        /// movement tilts half a degree per pixel. A vertical step that would bring the view's
        /// nadir angle within 0.01 radians of zero is dropped, so the tilt stops there rather than
        /// passing through.
        /// </summary>
        private void InteractionSpin(System.Drawing.Point pMouseLocation, BBVector3 pAxisInCameraSpace)
        {
            _sceneDataContext.ShowRotationCenter = true;

            float xDiff = 0;
            float yDiff = 0;
            double alpha, nadir;
            // Only the nadir angle is used; its sign decides which side of zero the tilt limit
            // lies on.
            MatrixUtil.GetRotationParts(_sceneDataContext.RenderState.View, out nadir, out alpha, out _);

            float scale = (float)Math.PI / 180.0f;
            xDiff = (pMouseLocation.X - m_oMousePoint.X) * scale / 4.0f;
            yDiff = (m_oMousePoint.Y - pMouseLocation.Y) * scale / 2.0f;

            switch (CheckFixedDirection(pMouseLocation))
            {
                case FixDirectionEnum.PitchOnly: xDiff = 0; break;
                case FixDirectionEnum.RotationOnly: yDiff = 0; break;
            }

            BBVector3 axis = pAxisInCameraSpace;

            if (nadir > 0)
            {
                if ((axis.Z < 0 && yDiff > 0 && (nadir - yDiff) < 0.01f) || (axis.Z > 0 && yDiff < 0 && (nadir + yDiff) < 0.01f))
                    yDiff = 0;
            }
            else
            {
                if ((axis.Z > 0 && yDiff > 0 && (nadir + yDiff) > -0.01f) || (axis.Z < 0 && yDiff < 0 && (nadir - yDiff) > -0.01f))
                    yDiff = 0;
            }

            float fSpeedScale = 1.0f;
            if (_inputManager.CTRLDown)
                fSpeedScale = 0.1f;

            _sceneDataContext.RenderState.RotationSpin(yDiff * fSpeedScale, xDiff * fSpeedScale, axis, true);
            m_oMousePoint = pMouseLocation.ToBB();
            _sceneDataContext.InvalidateAll();
        }

        /// <summary>
        /// Turns the camera a quarter degree per pixel on both axes. The up axis is taken at the
        /// start of a drag, world Z in spin navigation and otherwise the camera's Y axis carried
        /// into world space by the inverted rotation, and kept while the camera timer runs; each
        /// call carries it back into view space for RotationSpin.
        /// </summary>
        private void InteractionCamera(System.Drawing.Point pMouseLocation)
        {
            _sceneDataContext.ShowRotationCenter = true;

            float scale = (float)Math.PI / 180.0f;
            float xDiff = (pMouseLocation.X - m_oMousePoint.X) * scale / 4.0f;
            float yDiff = -(pMouseLocation.Y - m_oMousePoint.Y) * scale / 4.0f;

            switch (CheckFixedDirection(pMouseLocation))
            {
                case FixDirectionEnum.PitchOnly: xDiff = 0; break;
                case FixDirectionEnum.RotationOnly: yDiff = 0; break;
            }

            double alpha, nadir, torsion;
            BBMatrix44 rotationParts = MatrixUtil.GetRotationParts(_sceneDataContext.RenderState.View, out nadir, out alpha, out torsion);

            if (m_oCameraTimer.Enabled)
                m_oCameraTimer.Stop();
            else if (_sceneDataContext.BB3DNavigate == Annotation3D.BB3DNavigateType.Spin)
                m_oCameraUpAxis = BBVector3.UnitZ;
            else
            {
                BBMatrix44 inverse = rotationParts;
                inverse.Invert();
                m_oCameraUpAxis = BBVector3.TransformCoordinate(BBVector3.UnitY, ref inverse);
            }
            m_oCameraTimer.Start();

            BBVector3 axis = BBVector3.TransformCoordinate(m_oCameraUpAxis, ref rotationParts);

            float fSpeedScale = _inputManager.CTRLDown ? 0.1f : 1.0f;

            _sceneDataContext.RenderState.RotationSpin(yDiff * fSpeedScale, xDiff * fSpeedScale, axis, false);
            m_oMousePoint = pMouseLocation.ToBB();
            _sceneDataContext.InvalidateAll();
        }

        /// <summary>
        /// Once Ctrl is held in a drag the shape is chosen, a cube with Alt and a sphere without,
        /// and kept until OnMouseUp clears it with the world selection mesh; with no shape the drag
        /// rotates instead.
        /// </summary>
        private void InterationMultiSelect(System.Drawing.Point pMouseLocation)
        {
            if (m_eMutliselectShape == MultiSelectShape.None)
            {
                if (_inputManager.CTRLDown)
                {
                    if (_inputManager.ALTDown)
                        m_eMutliselectShape = MultiSelectShape.Cube;
                    else
                        m_eMutliselectShape = MultiSelectShape.Sphere;
                }
            }

            if (m_eMutliselectShape != MultiSelectShape.None)
            {
                if (_sceneDataContext.PartGroup == null)
                    return;

                InteractionMultiSelect3DShape(pMouseLocation);
            }
            else
                InteractionRotate(pMouseLocation);
        }

        private MultiSelectShape m_eMutliselectShape = MultiSelectShape.None;
        private BBVector3? m_oMultiselectWorldStartCoordinate = null;
        /// <summary>
        /// Rebuilds the selection mesh on each move. The anchor is set once per drag: the hit on
        /// the part under the press point, or, with no part hit, where the press ray meets a
        /// camera-facing plane through the model centre. The current point is the mouse ray's hit
        /// on a camera-facing plane through the anchor, and the distance between them sizes the
        /// cube or sphere around the anchor.
        /// </summary>
        private void InteractionMultiSelect3DShape(System.Drawing.Point pMouseLocation)
        {
            if (_sceneDataContext.WorldSelectMesh != null)
                _sceneDataContext.WorldSelectMesh.Dispose();

            BBMatrix44 camMatrix = BBMatrix44.Invert(_sceneDataContext.RenderState.View);
            // Inverting the view matrix gives camera-to-world, so its Z axis is the camera's
            // viewing direction in world space, used as the normal of the camera-facing planes.
            BBVector3 camInCameraSpaceNormal = BBVector3.TransformNormal(BBVector3.UnitZ, ref camMatrix);

            if (!m_oMultiselectWorldStartCoordinate.HasValue)
            {
                View3DSelectRay selectRay = _sceneDataContext.RenderState.GetProjectionRay(_sceneDataContext.RenderState.SelectedRenderer, m_oMouseDownPoint, true);
                BBRay ray = selectRay.GetRay(false);
                double distance;

                if (_sceneDataContext.PartGroup.FindClosestPart(selectRay, false, out distance) == null)
                {
                    selectRay = _sceneDataContext.RenderState.GetProjectionRay(_sceneDataContext.RenderState.SelectedRenderer, m_oMouseDownPoint, false);
                    ray = selectRay.GetRay(false);

                    BBPlane plane = new BBPlane(_sceneDataContext.PartGroup.Center, camInCameraSpaceNormal);
                    ray.Intersect(plane, out distance);
                }

                m_oMultiselectWorldStartCoordinate = selectRay.GetNear() + ray.Direction * distance;
            }

            BBRay projectionRay = _sceneDataContext.RenderState.GetProjectionRay(_sceneDataContext.RenderState.SelectedRenderer, pMouseLocation.ToBB(), false).GetRay(false);
            BBPlane camForwardPlane = new BBPlane(m_oMultiselectWorldStartCoordinate.Value, camInCameraSpaceNormal);
            double forwardDistance;
            projectionRay.Intersect(camForwardPlane, out forwardDistance);

            BBVector3 currentWorldCoord = projectionRay.Origin + projectionRay.Direction * forwardDistance;

            bool wasSelected = _sceneDataContext.PartGroup.GetSelectedParts().Count > 0;
            if (!_inputManager.SHIFTDown)
                _sceneDataContext.PartGroup.Selected = false;

            List<SceneNode> nodes = null;

            if (m_eMutliselectShape == MultiSelectShape.Cube)
            {
                BBVector3 dif = currentWorldCoord - m_oMultiselectWorldStartCoordinate.Value;
                // The cube size is the largest single-axis offset: an offset of (3, -5, 1) gives
                // 5, and the six planes below bound anchor ± 5 on each world axis.
                float maxDiff = (float)Math.Max(Math.Abs(dif.X), Math.Max(Math.Abs(dif.Y), Math.Abs(dif.Z)));

                _sceneDataContext.WorldSelectMesh = Part3DMesh.CreateCube(_sceneDataContext.RenderState.SelectedRenderer, "SelectCube", BBMatrix44.Translation(m_oMultiselectWorldStartCoordinate.Value), maxDiff, BBTheme.Theme.MirilixBlueColor.ToBBColor4());

                // Creates a volume/Box
                List<BBPlane> weightingPlanes = new List<BBPlane>(10);
                weightingPlanes.Add(new BBPlane(m_oMultiselectWorldStartCoordinate.Value + BBVector3.UnitX * maxDiff, -BBVector3.UnitX));
                weightingPlanes.Add(new BBPlane(m_oMultiselectWorldStartCoordinate.Value - BBVector3.UnitX * maxDiff, BBVector3.UnitX));
                weightingPlanes.Add(new BBPlane(m_oMultiselectWorldStartCoordinate.Value + BBVector3.UnitY * maxDiff, -BBVector3.UnitY));
                weightingPlanes.Add(new BBPlane(m_oMultiselectWorldStartCoordinate.Value - BBVector3.UnitY * maxDiff, BBVector3.UnitY));
                weightingPlanes.Add(new BBPlane(m_oMultiselectWorldStartCoordinate.Value + BBVector3.UnitZ * maxDiff, -BBVector3.UnitZ));
                weightingPlanes.Add(new BBPlane(m_oMultiselectWorldStartCoordinate.Value - BBVector3.UnitZ * maxDiff, BBVector3.UnitZ));

                if (_sceneDataContext.CrossSectionEnabled)
                {
                    foreach (SectionPlane sectionPlane in _sceneDataContext.RenderState.CrossSectionManager.SectionPlaneList)
                        weightingPlanes.Add(sectionPlane.Plane);
                }

                // The last argument is true when the pointer is left of the press point, the same
                // rule the box selection uses.
                nodes = _sceneDataContext.PartGroup.SelectPartsInBoundingPlanes(weightingPlanes.ToArray(), pMouseLocation.X < m_oMouseDownPoint.X);
            }
            else
            {
                // Sphere radius
                double maxDiff = BBVector3.Distance(currentWorldCoord, m_oMultiselectWorldStartCoordinate.Value);

                _sceneDataContext.WorldSelectMesh = Part3DMesh.CreateSphereShiny(_sceneDataContext.RenderState.SelectedRenderer, "SelectSphere", maxDiff, 32, 32, BBTheme.Theme.MirilixBlueColor.ToBBColor4()).CreateParentNode(BBMatrix44.Translation(m_oMultiselectWorldStartCoordinate.Value));

                nodes = _sceneDataContext.PartGroup.SelectPartsInBoundingSphere(new BBBoundingSphere(m_oMultiselectWorldStartCoordinate.Value, maxDiff), pMouseLocation.X < m_oMouseDownPoint.X);

                // Sphere will create a round weighted object
                if (_sceneDataContext.CrossSectionEnabled)
                {
                    // With sectioning on, only parts whose world bounds pass the test against the
                    // first section plane stay selected; the rest are unselected one by one.
                    List<SceneNode> clippedSelection = new List<SceneNode>(nodes.Count);
                    BBPlane[] weightingPlane = new BBPlane[] { _sceneDataContext.RenderState.CrossSectionManager.GetSectionPlane(0).Plane };
                    foreach(SceneNode node in nodes)
                    {
                        if (node.WorldBB.IsInBoundingPlanes(weightingPlane, true))
                        {
                            clippedSelection.Add(node);
                            continue;
                        }
                        node.Selected = false;
                    }
                    nodes = clippedSelection;
                }
            }

            _sceneDataContext.UpdateProjection(true);

            if (nodes != null && nodes.Count > 0)
                wasSelected = true;

            // wasSelected is also true when parts were selected before this step, so clearing an
            // earlier selection is reported as well.
            if (wasSelected)
            {
                if (_sceneDataContext.PartGroup != null)
                    ShowSelectedModelNode(null, _sceneDataContext.PartGroup.GetSelectedParts());

                if (_sceneDataContext.Annotation3D != null)
                {
                    List<SceneNode> selectedNodes = null;
                    if (_sceneDataContext.PartGroup != null)
                        selectedNodes = _sceneDataContext.PartGroup.GetSelectedParts();

                    Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
                    Redline.Core.DoAnnotation3DPartSelected(null, selectedNodes);
                }
            }
        }

        /// <summary>
        /// Draws a screen rectangle from the press point to the pointer, and once it is 4 pixels or
        /// more on both axes, selects parts inside four planes through its corner rays plus any
        /// section planes. Orthographic views use planes aligned with the camera axes; perspective
        /// views use planes spanned by neighbouring corner rays.
        /// </summary>
        private void InteractionMultiSelectBox(System.Drawing.Point pMouseLocation)
        {
            if (_sceneDataContext.SelectMesh != null)
                _sceneDataContext.SelectMesh.Dispose();

            BBVector3 screenMin = new BBVector3(Math.Min(m_oMouseDownPoint.X, pMouseLocation.X),
                                                Math.Min(m_oMouseDownPoint.Y, pMouseLocation.Y),
                                                0);

            BBVector3 screenMax = new BBVector3(Math.Max(m_oMouseDownPoint.X, pMouseLocation.X),
                                                Math.Max(m_oMouseDownPoint.Y, pMouseLocation.Y),
                                                0);

            // The rectangle corners are unprojected at depth 0 through the selected renderer's
            // viewport to size the drawn selection plane.
            BBVector3 unprojectedMin = BBVector3.Unproject(screenMin, _sceneDataContext.RenderState.SelectedRenderer.X, _sceneDataContext.RenderState.SelectedRenderer.Y, _sceneDataContext.RenderState.SelectedRenderer.Width, _sceneDataContext.RenderState.SelectedRenderer.Height, _sceneDataContext.RenderState.SelectedRenderer.MinZ, _sceneDataContext.RenderState.SelectedRenderer.MaxZ, _sceneDataContext.RenderState.Projection.MatrixUCS);
            BBVector3 unprojectedMax = BBVector3.Unproject(screenMax, _sceneDataContext.RenderState.SelectedRenderer.X, _sceneDataContext.RenderState.SelectedRenderer.Y, _sceneDataContext.RenderState.SelectedRenderer.Width, _sceneDataContext.RenderState.SelectedRenderer.Height, _sceneDataContext.RenderState.SelectedRenderer.MinZ, _sceneDataContext.RenderState.SelectedRenderer.MaxZ, _sceneDataContext.RenderState.Projection.MatrixUCS);

            _sceneDataContext.SelectMesh = Part3DMesh.CreateSelectionPlane(_sceneDataContext.RenderState.SelectedRenderer, "SelectPlane", new BBPlane(BBVector3.Zero, BBVector3.UnitZ), unprojectedMin, unprojectedMax, new BBColor4(0.3f, 0, 0.513f, 0.858f), true, new BBColor4(0, 0.513f, 0.858f));
            Invalidate();

            BBVector2 mouseDif = new BBVector2(pMouseLocation.X - m_oMouseDownPoint.X, pMouseLocation.Y - m_oMouseDownPoint.Y);

            // A drag of 50 by 3 pixels draws the box but selects nothing yet.
            if (Math.Abs(mouseDif.X) < 4 || Math.Abs(mouseDif.Y) < 4)
                return;

            BBPoint topLeft = new BBPoint(Math.Min(m_oMouseDownPoint.X, pMouseLocation.X), Math.Min(m_oMouseDownPoint.Y, pMouseLocation.Y));  // WinForm point
            BBPoint botRight = new BBPoint(Math.Max(m_oMouseDownPoint.X, pMouseLocation.X), Math.Max(m_oMouseDownPoint.Y, pMouseLocation.Y));
            BBPoint botLeft = new BBPoint(Math.Min(m_oMouseDownPoint.X, pMouseLocation.X), Math.Max(m_oMouseDownPoint.Y, pMouseLocation.Y));
            BBPoint topRight = new BBPoint(Math.Max(m_oMouseDownPoint.X, pMouseLocation.X), Math.Min(m_oMouseDownPoint.Y, pMouseLocation.Y));

            View3DSelectRay tlRay = _sceneDataContext.RenderState.GetProjectionRay(_sceneDataContext.RenderState.SelectedRenderer, topLeft, true);
            View3DSelectRay brRay = _sceneDataContext.RenderState.GetProjectionRay(_sceneDataContext.RenderState.SelectedRenderer, botRight, true);
            View3DSelectRay blRay = _sceneDataContext.RenderState.GetProjectionRay(_sceneDataContext.RenderState.SelectedRenderer, botLeft, true);
            View3DSelectRay trRay = _sceneDataContext.RenderState.GetProjectionRay(_sceneDataContext.RenderState.SelectedRenderer, topRight, true);

            BBRay tl = tlRay.GetRay(false);
            BBRay br = brRay.GetRay(false);
            BBRay bl = blRay.GetRay(false);
            BBRay tr = trRay.GetRay(false);

            _sceneDataContext.AnimationEngine.ActiveView = _sceneDataContext.RenderState.View;
            _sceneDataContext.AnimationEngine.Projection = _sceneDataContext.RenderState.Projection.MatrixUCS;

            BBMatrix44 matty = _sceneDataContext.AnimationEngine.ActiveView * _sceneDataContext.AnimationEngine.Projection;

            List<BBPlane> weightingPlanes = new List<BBPlane>(10);

            if (!_sceneDataContext.RenderState.Projection.Type.HasFlag(Projection3D.ProjectionTypeEnum.Perspective))
            {
                BBMatrix44 cameraMatrix = BBMatrix44.Invert(_sceneDataContext.RenderState.View);
                weightingPlanes.Add(new BBPlane(tl.Origin, BBVector3.TransformNormal(-BBVector3.UnitX, ref cameraMatrix)));
                weightingPlanes.Add(new BBPlane(br.Origin, BBVector3.TransformNormal(BBVector3.UnitX, ref cameraMatrix)));
                weightingPlanes.Add(new BBPlane(tr.Origin, BBVector3.TransformNormal(BBVector3.UnitY, ref cameraMatrix)));
                weightingPlanes.Add(new BBPlane(bl.Origin, BBVector3.TransformNormal(-BBVector3.UnitY, ref cameraMatrix)));
            }
            else
            {
                // In perspective each side plane contains two adjacent corner rays, and the cross
                // product of their directions gives its normal.
                weightingPlanes.Add(new BBPlane(tl.Origin, BBVector3.Normalize(BBVector3.Cross(tl.Direction, bl.Direction))));
                weightingPlanes.Add(new BBPlane(br.Origin, BBVector3.Normalize(BBVector3.Cross(br.Direction, tr.Direction))));
                weightingPlanes.Add(new BBPlane(tr.Origin, BBVector3.Normalize(BBVector3.Cross(tr.Direction, tl.Direction))));
                weightingPlanes.Add(new BBPlane(bl.Origin, BBVector3.Normalize(BBVector3.Cross(bl.Direction, br.Direction))));
            }

            if (_sceneDataContext.RenderState.CrossSectionManager.IsCrossSectionEnabled)
            {
                foreach (SectionPlane sectionPlane in _sceneDataContext.RenderState.CrossSectionManager.SectionPlaneList)
                    weightingPlanes.Add(sectionPlane.Plane);
            }

            if (_sceneDataContext.PartGroup != null)
            {
                bool anySelected = false;

                if (_sceneDataContext.PartGroup.GetSelectedParts().Count > 0)
                    anySelected = true;

                if (!_inputManager.SHIFTDown && _sceneDataContext.PartGroup != null)
                    _sceneDataContext.PartGroup.Selected = false;

                // Without Shift the earlier selection is cleared first, so the box replaces it;
                // with Shift it adds to it.
                if (_sceneDataContext.PartGroup.SelectPartsInBoundingPlanes(weightingPlanes.ToArray(), (m_oMouseDownPoint.X > pMouseLocation.X)).Count > 0)
                    anySelected = true;

                if (anySelected)
                {
                    if (_sceneDataContext.PartGroup != null)
                        ShowSelectedModelNode(null, _sceneDataContext.PartGroup.GetSelectedParts());

                    if (_sceneDataContext.Annotation3D != null)
                    {
                        List<SceneNode> nodes = null;
                        if (_sceneDataContext.PartGroup != null)
                            nodes = _sceneDataContext.PartGroup.GetSelectedParts();

                        Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
                        Redline.Core.DoAnnotation3DPartSelected(null, nodes);
                    }
                }
            }
        }

        /// <summary>
        /// Updates position and visible handles of the transformers of selected section planes,
        /// except for cube sectioning, and the part transformer, repainting after each that
        /// changed.
        /// </summary>
        public void OnShiftDown()
        {
            CrossSectionManager csManager = _sceneDataContext.RenderState.CrossSectionManager;

            if (csManager.SectionPlaneList != null && csManager.CurrentType != CrossSectionManager.CrossSectionType.Cube)
            {
                bool updateGraphics = false;
                foreach (SectionPlane sectionPlane in csManager.SectionPlaneList.Where(cs => cs.Selected))
                {
                    CrossSectionTransformer csTransform = null;
                    if (m_oCSTransformerDict.TryGetValue(sectionPlane, out csTransform))
                    {
                        csTransform.UpdatePosition();
                        csTransform.UpdateVisibleHandles();
                    }
                    updateGraphics = true;
                }

                if (updateGraphics)
                    _sceneDataContext.InvalidateAll();
            }

            if (m_oPartTransformer != null)
            {
                m_oPartTransformer.UpdatePosition();
                _sceneDataContext.InvalidateAll();
            }
        }

        /// <summary>
        /// Same refresh as OnShiftDown, run when Shift is released.
        /// </summary>
        public void OnShiftUp()
        {
            CrossSectionManager csManager = _sceneDataContext.RenderState.CrossSectionManager;

            if (csManager.SectionPlaneList != null && csManager.CurrentType != CrossSectionManager.CrossSectionType.Cube)
            {
                bool updateGraphics = false;
                foreach (SectionPlane sectionPlane in csManager.SectionPlaneList.Where(cs => cs.Selected))
                {
                    CrossSectionTransformer csTransform = null;
                    if (m_oCSTransformerDict.TryGetValue(sectionPlane, out csTransform))
                    {
                        csTransform.UpdatePosition();
                        csTransform.UpdateVisibleHandles();
                    }
                    updateGraphics = true;
                }

                if (updateGraphics)
                    _sceneDataContext.InvalidateAll();
            }

            if (m_oPartTransformer != null)
            {
                m_oPartTransformer.UpdatePosition();
                _sceneDataContext.InvalidateAll();
            }
        }

        /// <summary>
        /// Pans by the pointer delta as a fraction of the renderer: dragging 50 pixels right on a
        /// 500-pixel-wide renderer gives xDiff -50 and a pan of -0.2, or -0.02 with Ctrl. Shift
        /// locks the pan to one axis.
        /// </summary>
        public void InteractionPan(System.Drawing.Point pMouseLocation)
        {
            _sceneDataContext.ShowRotationCenter = true;

            float xDiff = m_oMousePoint.X - pMouseLocation.X;
            float yDiff = m_oMousePoint.Y - pMouseLocation.Y;

            float fSpeedScale = _inputManager.CTRLDown ? 0.1f : 1.0f;

            switch (CheckFixedDirection(pMouseLocation))
            {
                case FixDirectionEnum.PitchOnly: xDiff = 0; break;
                case FixDirectionEnum.RotationOnly: yDiff = 0; break;
            }

            _sceneDataContext.RenderState.Pan((xDiff / (float)_sceneDataContext.RenderState.SelectedRenderer.Width) * 2 * fSpeedScale,
                                              (yDiff / (float)_sceneDataContext.RenderState.SelectedRenderer.Height) * 2 * fSpeedScale);
            m_oMousePoint = pMouseLocation.ToBB();
            _sceneDataContext.InvalidateAll();
        }

        /// <summary>
        /// Keyboard pan: no speed scaling or axis lock, and the stored mouse point is left
        /// untouched.
        /// </summary>
        public void InteractionPan(float pDX, float pDY)
        {
            _sceneDataContext.RenderState.Pan(pDX / (float)_sceneDataContext.RenderState.SelectedRenderer.Width * 2,
                                              pDY / (float)_sceneDataContext.RenderState.SelectedRenderer.Height * 2);
            _sceneDataContext.InvalidateAll();
        }

        /// <summary>
        /// Zooms by the vertical movement as a fraction of renderer height, times 4: moving up 50
        /// pixels on a 400-pixel renderer gives 0.5, or 0.05 with Ctrl. Shift passes false as
        /// Scale's last argument, as the wheel handler does.
        /// </summary>
        public void InteractionZoom(System.Drawing.Point pMouseLocation)
        {
            float diffY = m_oMousePoint.Y - pMouseLocation.Y;
            float speedMult = _inputManager.CTRLDown ? 0.1f : 1.0f;
            speedMult *= diffY / (float)_sceneDataContext.RenderState.SelectedRenderer.Height * 4;
            _sceneDataContext.Scale(speedMult, INTERACTION_ZOOM_SCALE, !_inputManager.SHIFTDown);
            m_oMousePoint = pMouseLocation.ToBB();
            _sceneDataContext.InvalidateAll();
        }

        private enum MultiSelectShape
        {
            Sphere,
            Cube,
            None
        }

        private FixDirectionEnum m_eFixDirection;
        /// <summary>
        /// PitchOnly zeroes horizontal movement and RotationOnly zeroes vertical movement in the
        /// interaction methods.
        /// </summary>
        private enum FixDirectionEnum
        {
            None,
            PitchOnly,
            RotationOnly
        }

        /// <summary>
        /// With Shift the lock follows the larger of the horizontal and vertical distances from the
        /// press point, and stays fixed once the pointer is 10 pixels or more away on an axis; ties
        /// choose PitchOnly. Without Shift the lock is cleared. Moving 15 right and 3 down locks to
        /// RotationOnly.
        /// </summary>
        private FixDirectionEnum CheckFixedDirection(System.Drawing.Point pMouseLocation)
        {
            if (_inputManager.SHIFTDown)
            {
                int xDif = Math.Abs(m_oMouseDownPoint.X - pMouseLocation.X);
                int yDif = Math.Abs(m_oMouseDownPoint.Y - pMouseLocation.Y);
                if ((xDif < 10 && yDif < 10) || m_eFixDirection == FixDirectionEnum.None)
                    m_eFixDirection = xDif > yDif ? FixDirectionEnum.RotationOnly : FixDirectionEnum.PitchOnly;
            }
            else
                m_eFixDirection = FixDirectionEnum.None;
            return m_eFixDirection;
        }
        #endregion

        #region Cross Sectioning

        /// <summary>
        /// One transformer per section plane for the current scene; a repeat activation on another
        /// renderer rebuilds its parts with that renderer's factory rather than creating a new one.
        /// </summary>
        private void CreateCSTransformer(SectionPlane pCrossSection, A3DRenderer pRenderer, SceneNode pParts, CrossSectionManager.CrossSectionType pMode)
        {
            CrossSectionTransformer transformer = null;

            if (m_oCSTransformerDict.TryGetValue(pCrossSection, out transformer))
            {
                if (transformer.Renderer != pRenderer)
                    transformer.RebuildParts(pRenderer.Factory);
            }
            else
            {
                transformer = new CrossSectionTransformer(pRenderer, pParts, pCrossSection, pMode, _inputManager);
                m_oCSTransformerDict.Add(pCrossSection, transformer);
            }
        }

        private Dictionary<SectionPlane, CrossSectionTransformer> m_oCSTransformerDict;
        private CrossSectionTransformer m_oActiveCSTransformer;

        private bool HasActiveCSTransformer => m_oActiveCSTransformer != null;

        /// <summary>
        /// Re-picks the hovered handle and returns true whenever one was hovered before or is
        /// hovered now, so the caller repaints on both entering and leaving.
        /// </summary>
        internal bool CheckOverCSTransformers(System.Drawing.Point pScreenPoint)
        {
            if (m_oActiveCSTransformer is CrossSectionTransformer)
            {
                m_oActiveCSTransformer = GetCSTransformer(pScreenPoint, false);
                return true;
            }

            m_oActiveCSTransformer = GetCSTransformer(pScreenPoint, false);
            return m_oActiveCSTransformer != null;
        }

        /// <summary>
        /// Walks section planes in list order, taking selected planes, or every plane for cube
        /// sectioning, and returns the first transformer whose handle is hit at the scaled point;
        /// null when none is.
        /// </summary>
        private CrossSectionTransformer GetCSTransformer(System.Drawing.Point pScreenpoint, bool pLeftClick)
        {
            CrossSectionManager csManager = _sceneDataContext.RenderState.CrossSectionManager;

            if (csManager.SectionPlaneList != null)
            {
                foreach (SectionPlane cs in csManager.SectionPlaneList)
                {
                    if (cs.Selected || csManager.CurrentType == CrossSectionManager.CrossSectionType.Cube)
                    {
                        CrossSectionTransformer csTransform = null;

                        System.Drawing.Point p = ScaleScreenPointToRenderer(pScreenpoint.ToBB()).ToGDI();
                        if (m_oCSTransformerDict.TryGetValue(cs, out csTransform) && csTransform.SelectManipulation(_sceneDataContext.RenderState, p, pLeftClick))
                            return csTransform;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Planes without a transformer draw nothing.
        /// </summary>
        private void DrawCSTransformer(SectionPlane pSectionPlane, RenderState3D pRenderState)
        {
            CrossSectionTransformer csTransform = null;
            if (m_oCSTransformerDict.TryGetValue(pSectionPlane, out csTransform))
                csTransform.Draw(pRenderState);
        }

        #endregion

        #region Tranformers

        /// <summary>
        /// Repaints only when a transformer existed to release.
        /// </summary>
        private void ReleasePartTransformer()
        {
            if (m_oPartTransformer != null)
            {
                m_oPartTransformer.ReleaseParts();
                m_oPartTransformer = null;
                _sceneDataContext.InvalidateAll();
            }
        }

        private void ReorientPartTransformer()
        {
            if (m_oPartTransformer != null)
                m_oPartTransformer.ResetOrientation();
        }

        /// <summary>
        /// True while a cross-section handle or a part handle drag is under way; OnPaint passes it
        /// to the scene draw.
        /// </summary>
        public bool IsMidTransform
        {
            get
            {
                return CSIsMidTransform() || PartIsMidTransform();
            }
        }

        private bool CSIsMidTransform()
        {
            return HasActiveCSTransformer && m_oActiveCSTransformer.MidInteraction;
        }

        private bool PartIsMidTransform()
        {
            if (m_oPartTransformer != null)
            {
                if (m_oPartTransformer.MidInteraction)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the part transformer for the current selection on the selected renderer, or
        /// leaves none when nothing is selected; an existing one releases its parts first. Returns
        /// without change when there is no part group.
        /// </summary>
        private void SetupPartTransformer()
        {
            if (_sceneDataContext.PartGroup == null)
                return;

            List<SceneNode> selectedParts = _sceneDataContext.PartGroup.GetSelectedParts();

            if (selectedParts.Count > 0)
            {
                if (m_oPartTransformer != null)
                    m_oPartTransformer.ReleaseParts();

                m_oPartTransformer = PartTransformer.CreateFromList(_sceneDataContext.RenderState.SelectedRenderer, selectedParts, _inputManager);
                return;
            }

            if (m_oPartTransformer != null)
                m_oPartTransformer.ReleaseParts();

            m_oPartTransformer = null;
        }

        /// <summary>
        /// Drops the current transformer and builds one again from the selection when the scene has
        /// transformers turned on.
        /// </summary>
        private void EnableTransformer(bool pEnable)
        {
            if (m_oPartTransformer != null)
                m_oPartTransformer.ReleaseParts();
            m_oPartTransformer = null;

            if (_sceneDataContext.TransformerEnabled)
                SetupPartTransformer();
        }

        /// <summary>
        /// Draws the world selection shape with selection lighting and clipping off, then pushes
        /// the section clipping back to the renderer and resets lighting; nothing is drawn into
        /// images.
        /// </summary>
        internal void SelectionDraw(bool pToImage)
        {
            if (!pToImage)
            {
                if (_sceneDataContext.WorldSelectMesh != null)
                {
                    A3DRenderer renderer = _sceneDataContext.RenderState.CurrentRenderer;

                    renderer.Lighting.SelectionMeshLightingOn();
                    renderer.DisableClipPlane();
                    _sceneDataContext.WorldSelectMesh.DrawParts(0, _sceneDataContext.RenderState, false);
                    _sceneDataContext.RenderState.CrossSectionManager.PushClippingInfoToRenderer(renderer);

                    renderer.Lighting.LightingReset();
                }
            }
        }

        /// <summary>
        /// Transformer handles and the selection box are screen aids, so they are drawn only when
        /// not rendering to an image.
        /// </summary>
        private void OverlayDraw(bool pToImage)
        {
            if (!pToImage && m_oPartTransformer != null)
                m_oPartTransformer.Draw(_sceneDataContext.RenderState);

            // Draw the selection box
            if (!pToImage && _sceneDataContext.SelectMesh != null)
                _sceneDataContext.RenderState.CurrentRenderer.DrawSelectionMesh(_sceneDataContext.SelectMesh, _sceneDataContext.RenderState);
        }
        #endregion

        #region Selection

        /// <summary>
        /// With transformers on, the new selection list replaces the transformer after the old one
        /// releases its parts.
        /// </summary>
        private void OnSelectedNodesChanged(IEnumerable<SceneNode> pSelectedParts)
        {
            if (_sceneDataContext.TransformerEnabled)
            {
                if (m_oPartTransformer != null)
                    m_oPartTransformer.ReleaseParts();

                m_oPartTransformer = PartTransformer.CreateFromList(_sceneDataContext.RenderState.SelectedRenderer, pSelectedParts, _inputManager);
            }
        }

        /// <summary>
        /// Updates the model tree, rebuilds the transformer for a non-empty selection when
        /// transformers are on, clears the document's active annotation and notifies the core. A
        /// right click opens the menu on _last3DControl, the control that saw the last release.
        /// </summary>
        private void OnPartSelected(SceneNode pPart, List<SceneNode> pSelectedParts, BBPoint pScreenPoint, BBVector3 pClickedPoint, bool pRightClick)
        {
            ShowSelectedModelNode(pPart, pSelectedParts);

            if (m_oPartTransformer != null)
                ReleasePartTransformer();

            if (_sceneDataContext.TransformerEnabled && pSelectedParts.Count > 0)
                m_oPartTransformer = PartTransformer.CreateFromList(_sceneDataContext.RenderState.SelectedRenderer, pSelectedParts, _inputManager);

            if (_sceneDataContext.Annotation3D != null)
            {
                Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
                Redline.Core.DoAnnotation3DPartSelected(pPart, pSelectedParts);
            }

            if (pRightClick)
                _last3DControl?.ShowContextMenu(pScreenPoint.ToGDI(), pPart, pClickedPoint);
        }

        private void OnPartsUnselected()
        {
            ShowSelectedModelNode(null, new List<SceneNode>());
            ReleasePartTransformer();
        }

        private static BB3DControl _last3DControl;

        private void ShowSelectedModelNode(SceneNode pPart, IEnumerable<SceneNode> pSelectedParts)
        {
            DockTabModelTable dockTab = Redline.Core.DockTabs["3D Model tree"] as DockTabModelTable;

            if (dockTab != null)
                dockTab.ShowSelectedModelNode(pPart, pSelectedParts);
        }

        private static A3DRenderer m_oLastRendererClicked = null;

        #endregion
        /// <summary>
        /// Continuation of each resize task, run under the same lock as ResizeRenderer. After the
        /// task ends in any way, a new one starts if a size arrived meanwhile; otherwise
        /// _resizeTask becomes null so the next ResizeRenderer starts one.
        /// </summary>
        private void bgc(Task task)
        {
            lock (_resizeSyncRoot)
            {
                switch (_resizeTask.Status)
                {
                    //should be able to redo the task after it gets thrown cancelled, or interrupted
                    case TaskStatus.Canceled:
                    case TaskStatus.Faulted:
                    case TaskStatus.RanToCompletion:
                        _resizeTask = _newSize != System.Drawing.Size.Empty ? GenerateResizeTask() : null;
                        _resizeTask?.Start();
                        break;
                }
            }
        }
        private DocumentContext _documentContext;
        public DocumentContext DocumentContext => _documentContext;
        private DocumentCanvas DocumentCanvas => _documentContext?.DocumentCanvas as DocumentCanvas;
        private Annotation3D m_oAnnotation3D;
        private int m_iID;
        private static int BB3DCONTROL_ID = 0;
        private A3DRenderer _renderer = null;
        private GlobalSceneContext _sceneDataContext = null;
        /// <summary>
        /// Interaction key saved before switching to the 3D selection interaction, restored on
        /// mouse leave.
        /// </summary>
        private string m_sLastInteractionKey;
        private DateTime m_dUpdateTime = DateTime.Today;
        private ToolTip m_oToolTip;
        private bool m_bToolTipResetButton;
        private BB3DHoverBar _bb3DHoverBar = null;
        private readonly InputManager _inputManager;
        private readonly IShowMessage _messageManager;

        /// <summary>
        /// Mirrors the scene state's enabled flag, updated in OnBB3DStateChanged.
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// m_oMousePoint is the last position used by an interaction step, m_oMouseMovePoint the
        /// last raw move position used to decide tooltip hiding, and m_oMouseDownPoint the press
        /// position.
        /// </summary>
        private BBPoint m_oMousePoint;
        private BBPoint m_oMouseMovePoint;
        private BBPoint m_oMouseDownPoint;

        #region // Sloppy code for handling mouse actions to fit or move object to middle of screen....
        /// <summary>
        /// Keyboard pan step in pixels.
        /// </summary>
        private const float PAN_SPEED = 10.0f;
        private const float PERIPHERAL_ZOOM_SCALE = 10.0f;
        /// <summary>
        /// Zoom step passed to Scale by drag and gesture zoom; the wheel and the sensor pass 10.
        /// </summary>
        private const float INTERACTION_ZOOM_SCALE = 12.5f;

        /// <summary>
        /// Reference finger distance for a zoom gesture, -1 until the first update after begin.
        /// </summary>
        private int m_iGestureZoomStartDistance;
        /// <summary>
        /// Gesture angle at the last rotate update, in radians.
        /// </summary>
        private float m_fGestureRotation;

        private System.Timers.Timer m_oCameraTimer;
        private bool m_bMidInteractionCamera;
        private BBVector3 m_oCameraUpAxis;

        /// <summary>
        /// Last transformer setting seen from the scene, compared in OnRenderMetaStateChanged.
        /// </summary>
        private bool _transformersEnabled;
        #endregion
    }
}
