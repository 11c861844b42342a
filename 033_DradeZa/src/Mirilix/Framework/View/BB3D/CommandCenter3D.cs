/*
 * Coordinates one 3D annotation's scene across one or more A3DRenderer instances. The model is
 * loaded once, optionally on a worker task, into a shared part group, and each further renderer
 * calls InitRenderer on those same parts. RenderFrame draws each frame in a fixed order: model
 * passes, cross sections, then overlays. Mouse handlers turn drags into rotate, spin, pan, zoom,
 * camera, box or shape selection, or transformer moves on the shared RenderState3D, then call
 * InvalidateAll, which calls ojb on every registered renderer. Renderers join through LoadParts
 * and AddRenderer and leave through ReleaseGraphics, which saves the view when the last one leaves
 * and then disposes all meshes; loadLock keeps loading and releasing apart.
 */
using Mirilix.NORTEVEX;
using Mirilix.Fonts;
using Mirilix.Framework.View.BB3D.Animation;
using Mirilix.Framework.View.BB3D.Renderers;
using Mirilix.Framework.View.Input.Edit;
using Mirilix.Properties;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Undo;
using DradeZa.Util;
using Mirilix.U3D;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace Mirilix.Framework.View.BB3D
{
    public class CommandCenter3D
    {
        /// <summary>
        /// Set by ReleaseGraphics from BuildView3D when the last renderer is removed. The next
        /// first load in LoadParts consumes it once: it applies it, puts CurrentView back, and sets
        /// it to null.
        /// </summary>
        private DradeZa.PDFGraphics3D.View3D savedView;

        /// <summary>
        /// The owning annotation, which supplies the 3D stream, the default view and the document;
        /// ApplyAnn3DMigration replaces it.
        /// </summary>
        private DradeZa.Annotations.Annotation3D annotation;

        private RenderState3D renderState;

        private Mirilix.Framework.View.BB3D.Animation.AnimationEngine animationEngine;

        /// <summary>
        /// Every renderer currently sharing this scene. Add and Remove happen under a lock on the
        /// set itself, and GetRendererSnapshot copies it under the same lock. When the count falls
        /// to zero in ReleaseGraphics, the whole scene is disposed.
        /// </summary>
        private HashSet<Mirilix.Framework.View.BB3D.Renderers.A3DRenderer> renderers;

        /// <summary>
        /// Line part built on the first load in LoadParts from six blue vertices at plus and minus
        /// 3 on each axis. DrawOrbitCenter moves it to the orbit center each time it is shown.
        /// </summary>
        private DradeZa.PDFGraphics3D.Part3DLines orbitCenterIndicator;

        /// <summary>
        /// Root of the loaded model, null until the first LoadParts builds it. LoadParts treats a
        /// null value as a first load, so after Dispose the next load rebuilds everything.
        /// </summary>
        private DradeZa.PDFGraphics3D.Part3DGroup partGroup;

        /// <summary>
        /// Axis triad created by CreateOverlayParts; RenderFrame passes it to DrawUCS as the last
        /// overlay when the orientation-axis preference is on.
        /// </summary>
        private DradeZa.PDFGraphics3D.Part3DGroup ucsGroup;

        /// <summary>
        /// Sphere passed to DrawMarkupIndicators for drawing and to the renderState hit test in
        /// CheckOverMarkup2D. Its size comes from PreferenceKeg.Annotation3DMarkupIndicatorSize.
        /// </summary>
        private DradeZa.PDFGraphics3D.APart3D markupIndicator;

        /// <summary>
        /// Text mesh drawn by RenderFrame while the renderer status is Start or Loading. It is
        /// created only when LoadParts is not rendering to a bitmap.
        /// </summary>
        private DradeZa.PDFGraphics3D.APart3D loadingText;

        /// <summary>
        /// Manipulator for the current selection, built from renderState.cvx and the selected
        /// parts. Whenever it is replaced or dropped, ᐃ is called on the old instance first.
        /// </summary>
        private DradeZa.PDFGraphics3D.PartTransformer partTransformer;

        /// <summary>
        /// One entry per view node of the U3D file, filled by BuildModel. It stays null until a
        /// model has been built, and HasFileViews checks for that.
        /// </summary>
        private List<DradeZa.PDFGraphics3D.View3DData> view3DDataList;

        /// <summary>
        /// Rectangle shown during a box selection. While it exists, further left drags continue the
        /// box, and OnMouseUp disposes it and ends the gesture.
        /// </summary>
        private DradeZa.PDFGraphics3D.APart3D selectBoxMesh;

        /// <summary>
        /// Cube or sphere shown during a shape selection. UpdateShapeSelection rebuilds it on every
        /// move, and OnMouseUp disposes it.
        /// </summary>
        private DradeZa.PDFGraphics3D.APart3D selectShapeMesh;

        /// <summary>
        /// World-space center of the shape selection. It is fixed on the first move of a drag and
        /// cleared on mouse up, so the next drag picks a new center.
        /// </summary>
        private BBVector3? selectShapeCenter;

        /// <summary>
        /// Held by LoadParts for the whole load and by ReleaseGraphics, so one renderer's graphics
        /// are not released while a load is changing the shared parts. A C# lock is re-entrant, so
        /// BuildModel and the error path of LoadParts can call ReleaseGraphics on the same thread
        /// while holding it.
        /// </summary>
        private object loadLock = new object();

        /// <summary>
        /// Cleared by SetAsCurrentView and OnAnimationEnd. While it is true, RenderFrame passes a
        /// mid-interaction flag to the cross-section draw.
        /// </summary>
        public bool IsAnimatingParts;

        /// <summary>
        /// Forced to true on every view change in OnViewChanged. In the ordinary case
        /// CanShowMarkups also requires it.
        /// </summary>
        private bool showMarkups;

        /// <summary>
        /// Last hover result of CheckOverMarkup2D. Comparing the new result with this flag and
        /// overMarkupName limits cursor changes and invalidation to moments when the hovered marker
        /// actually changes.
        /// </summary>
        private bool overMarkup;

        private string overMarkupName;

        /// <summary>
        /// Set by the rotate, spin, pan and camera drags and cleared on mouse up. RenderFrame draws
        /// the orbit center only while this flag and the preference are both true.
        /// </summary>
        private bool showRotationCenter;

        /// <summary>
        /// Up axis captured when a camera drag starts, stored through the inverse of the view
        /// rotation at that moment. Each later move rotates it back with the current rotation.
        /// </summary>
        private BBVector3 cameraUpAxis;

        /// <summary>
        /// One-shot 500 ms timer that marks a camera drag as ongoing. While it is enabled,
        /// InteractionCamera reuses cameraUpAxis instead of capturing it again.
        /// </summary>
        private System.Timers.Timer cameraTimer;

        private bool cameraDragging;

        /// <summary>
        /// Previous mouse position, used for drag deltas. (-1,-1) means no position yet, and
        /// OnMouseMove ignores every move until OnMouseDown or SetMousePoint sets it.
        /// </summary>
        private Point lastMousePoint;

        private Point lastMoveLocation;

        /// <summary>
        /// Position of the last press. It feeds the click tolerance, the box corners, the
        /// shape-selection start ray, the drag-direction flag and the axis lock.
        /// </summary>
        private Point mouseDownPoint;

        /// <summary>
        /// Axis lock chosen by GetFixDirection while SHIFT is held; every mouse down resets it to
        /// None.
        /// </summary>
        private CommandCenter3D.FixDirectionEnum fixDirection;

        /// <summary>
        /// Set to None explicitly because None is the last enum member, so the field's default
        /// value would be Sphere.
        /// </summary>
        private CommandCenter3D.MultiSelectShape currentShape = CommandCenter3D.MultiSelectShape.None;

        /// <summary>
        /// Renderer that received the previous mouse down. OnMouseDown compares against it to clear
        /// the selection when the user clicks into a different renderer.
        /// </summary>
        private Mirilix.Framework.View.BB3D.Renderers.A3DRenderer lastSelectedRenderer;

        /// <summary>
        /// Unsorted list from the most recent DrawPass, kept in a field so DrawBoundingBoxes can
        /// draw the same list again.
        /// </summary>
        private List<DradeZa.PDFGraphics3D.APart3D> unsortedParts;

        /// <summary>
        /// Counted after each load and used only as the starting capacity of the per-frame part
        /// lists.
        /// </summary>
        private int drawablePartCount;

        private bool transformerEnabled;

        /// <summary>
        /// Marker view under the cursor from the latest CheckOverMarkup2D, or null. It supplies the
        /// tooltip text and the view to go to.
        /// </summary>
        private DradeZa.PDFGraphics3D.View3D lastOverMarkupView;

        /// <summary>
        /// The navigation mode is stored on the annotation. With no annotation the getter reports
        /// Rotate and the setter does nothing.
        /// </summary>
        public Annotation3D.BB3DNavigateType BB3DNavigate
        {
            get
            {
                if (this.annotation != null) {
                    return this.annotation.BB3DNavigate;
                }
                return Annotation3D.BB3DNavigateType.Rotate;
            }
            set
            {
                if (this.annotation != null) {
                    this.annotation.BB3DNavigate = value;
                }
            }
        }

        public bool CrossSectionEnabled
        {
            get
            {
                if (this.RenderState.CrossSectionManager == null)
                {
                    return false;
                }
                return this.RenderState.CrossSectionManager.IsCrossSectionEnabled;
            }
            // Invalidates every renderer even when there is no cross-section manager; the part
            // group is passed to SetEnabled.
            set
            {
                if (this.RenderState.CrossSectionManager != null)
                {
                    this.RenderState.CrossSectionManager.SetEnabled(this.partGroup, value);
                }
                this.InvalidateAll();
            }
        }

        public Mirilix.Framework.View.BB3D.Animation.AnimationEngine AnimationEngine
        {
            get
            {
                return this.animationEngine;
            }
        }

        public Annotation3D Annotation3D
        {
            get
            {
                return this.annotation;
            }
        }

        public RenderState3D RenderState
        {
            get
            {
                return this.renderState;
            }
        }

        public bool TransformerEnabled
        {
            get
            {
                return this.transformerEnabled;
            }
            private set
            {
                this.transformerEnabled = value;
            }
        }

        public List<DradeZa.PDFGraphics3D.View3DData> View3DDataList
        {
            get
            {
                return this.view3DDataList;
            }
        }

        /// <summary>
        /// False both before BuildModel has run and when the file contained no views.
        /// </summary>
        public bool HasFileViews
        {
            get
            {
                if (this.view3DDataList == null)
                {
                    return false;
                }
                return this.view3DDataList.Count > 0;
            }
        }

        public bool ShowMarkups
        {
            get
            {
                return this.showMarkups;
            }
            set
            {
                this.showMarkups = value;
            }
        }

        public DradeZa.PDFGraphics3D.View3D LastOverMarkupView
        {
            get
            {
                return lastOverMarkupView;
            }
            private set
            {
                lastOverMarkupView = value;
            }
        }

        public DradeZa.PDFGraphics3D.Part3DGroup PartGroup
        {
            get
            {
                return this.partGroup;
            }
        }

        /// <summary>
        /// Sets up the state shared by all renderers. No renderer or parts exist yet, so partGroup
        /// stays null until LoadParts builds it. The camera timer is created disabled, one-shot and
        /// at 500 ms, and only InteractionCamera starts it.
        /// </summary>
        internal CommandCenter3D(Annotation3D pAnnotation3D)
        {
            this.annotation = pAnnotation3D;
            this.renderState = new RenderState3D(this);
            this.animationEngine = new AnimationEngine(this);
            this.partGroup = null;
            this.ucsGroup = null;
            this.renderers = new HashSet<Mirilix.Framework.View.BB3D.Renderers.A3DRenderer>();
            this.lastMousePoint = new Point(-1, -1);
            this.mouseDownPoint = new Point(-1, -1);
            this.fixDirection = Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.None;
            this.cameraTimer = new System.Timers.Timer();
            this.cameraTimer.Enabled = false;
            this.cameraTimer.AutoReset = false;
            this.cameraTimer.Interval = 500;
            this.cameraTimer.Elapsed += new ElapsedEventHandler(this.OnCameraTimerElapsed);
            this.cameraDragging = false;
        }

        /// <summary>
        /// Moves this controller to another annotation while keeping the current place. The current
        /// and previous views are looked up in the new annotation by InternalName and replaced only
        /// when a match is found; otherwise the old view objects stay. Both views must be non-null
        /// here because their InternalName is read directly.
        /// </summary>
        public void ApplyAnn3DMigration(Annotation3D pAnn3D)
        {
            View3D view = pAnn3D.ᐁ(this.RenderState.CurrentView.InternalName, null);
            if (view != null) {
                this.RenderState.CurrentView = view;
            }
            view = pAnn3D.ᐁ(this.RenderState.PreviousView.InternalName, null);
            if (view != null) {
                this.RenderState.PreviousView = view;
            }
            this.annotation = pAnn3D;
        }

        /// <summary>
        /// Calls ojb on a copy of the renderer set taken under its lock. A renderer added or
        /// released on the loading task during the loop therefore does not disturb the iteration.
        /// </summary>
        public void InvalidateAll()
        {
            foreach (Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer in this.GetRendererSnapshot()) {
                renderer.ojb();
            }
        }

        /// <summary>
        /// Fills the cvw slot directly; AddRenderer fills it only when it is empty.
        /// </summary>
        public void SetActiveRenderer(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer pRenderer)
        {
            this.renderState.cvw = pRenderer;
        }

        /// <summary>
        /// Fills the cvx slot directly; mouse handling, hit testing and transformer creation read
        /// this slot.
        /// </summary>
        public void SetSelectedRenderer(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer pRenderer)
        {
            this.renderState.cvx = pRenderer;
        }

        /// <summary>
        /// Stores the mode first, because UpdateLighting reads it back from renderState for each
        /// renderer.
        /// </summary>
        public void SetLightingMode(Lighting3D.Lighting3DEnum pMode)
        {
            this.renderState.LightingMode = pMode;
            this.UpdateLighting();
        }

        public void UpdateLighting()
        {
            foreach (Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer in this.GetRendererSnapshot()) {
                renderer.UpdateLighting(this.renderState.LightingMode);
            }
        }

        public void OnAnimationStart()
        {
        }

        /// <summary>
        /// Lets a caller seed the drag origin. Any value other than (-1,-1) also lifts the block at
        /// the top of OnMouseMove.
        /// </summary>
        public void SetMousePoint(int x, int y)
        {
            this.lastMousePoint.X = x;
            this.lastMousePoint.Y = y;
        }

        /// <summary>
        /// Acts only while the transformer is enabled: ᐃ is called on the old transformer and a new
        /// one is built from the given list on cvx. With the transformer disabled, a selection
        /// change leaves partTransformer as it is.
        /// </summary>
        public void OnSelectedNodesChanged(List<DradeZa.PDFGraphics3D.APart3D> pSelectedParts)
        {
            if (this.TransformerEnabled) {
                if (this.partTransformer != null) {
                    this.partTransformer.ᐃ();
                }
                this.partTransformer = PartTransformer.CreateFromList(this.renderState.cvx, pSelectedParts);
            }
        }

        /// <summary>
        /// Always drops the transformer first. Only Spin mode does more, and that work must run on
        /// the UI thread of cvy's control. A call from another thread posts itself again with
        /// BeginInvoke; the posted call then saves the previous state, calls ᐁ(false), and
        /// optionally starts a transition.
        /// </summary>
        internal void OnSelectNavigation(bool animate)
        {
            Redline.DoMessageDebug("onselectnavigation");
            if (this.partTransformer != null) {
                this.partTransformer.ᐃ();
                this.InvalidateAll();
            }
            this.partTransformer = null;
            if (this.BB3DNavigate == Annotation3D.BB3DNavigateType.Spin) {
                if (this.renderState.cvy.ParentControl.InvokeRequired) {
                    this.renderState.cvy.ParentControl.BeginInvoke(new HandlerBool(this.OnSelectNavigation), new object[] { animate });
                }
                else {
                    if (this.RenderState != null) {
                        // SavePrevious runs before the state is changed, the same order
                        // SetProjectionType and Apply3DPosition use.
                        this.RenderState.SavePrevious();
                        this.RenderState.ᐁ(false);
                    }
                    if (animate && this.animationEngine != null) {
                        this.animationEngine.StartViewTransition(false);
                    }
                }
            }
        }

        /// <summary>
        /// The first renderer added fills all three slots, cvy, cvx and cvw; later ones fill only
        /// slots that ReleaseGraphics has emptied. LoadParts calls this on every load, and adding
        /// the same renderer again keeps a single entry because the set ignores duplicates.
        /// </summary>
        internal void AddRenderer(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer)
        {
            if (this.renderState.cvy == null) {
                this.renderState.cvy = renderer;
            }
            if (this.renderState.cvx == null) {
                this.renderState.cvx = renderer;
            }
            if (this.renderState.cvw == null) {
                this.renderState.cvw = renderer;
            }
            lock (this.renderers) {
                this.renderers.Add(renderer);
            }
        }

        private Mirilix.Framework.View.BB3D.Renderers.A3DRenderer[] GetRendererSnapshot()
        {
            lock (this.renderers) {
                return this.renderers.ToArray();
            }
        }

        /// <summary>
        /// Rebuilds the transformer from the group's current selection. With nothing selected it
        /// only calls ᐃ and clears the field; otherwise ᐃ is called on the old one and a fresh one
        /// is built on cvx. Callers check TransformerEnabled before calling.
        /// </summary>
        private void UpdateTransformer()
        {
            if (this.partGroup == null) {
                return;
            }
            List<DradeZa.PDFGraphics3D.APart3D> selectedParts = this.partGroup.ᐁ();
            if (selectedParts.Count <= 0) {
                if (this.partTransformer != null) {
                    this.partTransformer.ᐃ();
                }
                this.partTransformer = null;
            }
            else {
                if (this.partTransformer != null) {
                    this.partTransformer.ᐃ();
                }
                this.partTransformer = PartTransformer.CreateFromList(this.renderState.cvx, selectedParts);
            }
        }

        /// <summary>
        /// Returns true when the renderer's status just after starting is Start, Loading or Ready.
        /// On the threaded path the status read here is whatever the worker has set by then. A
        /// renderer already marked LoadingCanceled returns false without loading, and the finally
        /// block turns LoadingCanceled into Canceled on every exit.
        /// </summary>
        public bool InitScene(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer pRenderer, bool pToBitmap, bool pLoadOnThread)
        {
            try {
                if (pRenderer.LoadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.LoadingCanceled) {
                    return false;
                }
                if (!pLoadOnThread) {
                    this.LoadParts(pRenderer, pToBitmap);
                }
                else {
                    // Queues LoadParts on the thread pool and does not wait. LoadParts catches its
                    // own exceptions inside its try block.
                    Task.Factory.StartNew(() => this.LoadParts(pRenderer, pToBitmap));
                }
                Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus loadStatus = pRenderer.LoadStatus;
                if (loadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Start || loadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Loading || loadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Ready) {
                    return true;
                }
            }
            finally {
                if (pRenderer.LoadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.LoadingCanceled) {
                    pRenderer.LoadStatus = Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Canceled;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the whole load under loadLock. The first load (partGroup null) builds the model and
        /// the indicator meshes; every later renderer calls InitRenderer on the existing parts, so
        /// all renderers share one model. The status goes to Loading, then Ready at the end, or
        /// ErrorLoading if anything throws. Early returns for cancel, disposal or IFC loading still
        /// run the finally block, which calls ojb unless the load was canceled and otherwise marks
        /// the renderer Canceled.
        /// </summary>
        private void LoadParts(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer, bool toBitmap)
        {
            Redline.DoMessageDebug("loadpartsthread");
            lock (this.loadLock)
            {
                try {
                    try {
                        renderer.LoadStatus = Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Loading;
                        // A renderer arriving with no current view starts from the annotation's
                        // DefaultView.
                        if (this.renderState.CurrentView == null) {
                            this.renderState.ᐁ(this.Annotation3D.DefaultView);
                        }
                        // Read before BuildModel, which assigns partGroup itself while reading the
                        // views, so this flag stays true for the whole first load.
                        bool firstLoad = this.partGroup == null;
                        if (!toBitmap) {
                            // The loading text and axis triad are created only for on-screen
                            // rendering.
                            this.CreateOverlayParts(renderer);
                        }
                        // Registered before the slow model build, so loops over the renderer set
                        // already reach this renderer while its status is Loading; for that status
                        // RenderFrame draws the loading text.
                        this.AddRenderer(renderer);
                        renderer.ojb();
                        if (renderer.LoadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.LoadingCanceled) {
                            return;
                        }
                        // While the annotation reports IsLoadingIFC, no model is built and the
                        // status is left at Loading.
                        if (this.annotation.IsLoadingIFC) {
                            return;
                        }
                        if (firstLoad) {
                            // BuildModel returns null on cancel or failure, and the as cast also
                            // gives null for a result that is not a group; the null check further
                            // down reports that case.
                            this.partGroup = this.BuildModel(renderer) as DradeZa.PDFGraphics3D.Part3DGroup;
                        } else {
                            this.partGroup.InitRenderer(renderer);
                        }
                        if (renderer.LoadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Disposed) {
                            return;
                        }
                        if (firstLoad) {
                            // Indicator sphere with 32 by 32 subdivisions, its size taken from the
                            // preference.
                            this.markupIndicator = Part3DMesh.CreateSphereShiny(renderer, "Blue Ball", BBMatrix44.Identity, PreferenceKeg.Annotation3DMarkupIndicatorSize, 32, 32, (BBColor4)ColorUtil.BB_BLUE10);
                        } else {
                            this.markupIndicator.InitRenderer(renderer);
                        }
                        if (firstLoad) {
                            int size = 3;
                            PositionColored[] vertices = new PositionColored[] { new PositionColored(new BBVector3((double)size, 0, 0), ColorUtil.BB_BLUE10), new PositionColored(new BBVector3((double)(-size), 0, 0), ColorUtil.BB_BLUE10), new PositionColored(new BBVector3(0, (double)size, 0), ColorUtil.BB_BLUE10), new PositionColored(new BBVector3(0, (double)(-size), 0), ColorUtil.BB_BLUE10), new PositionColored(new BBVector3(0, 0, (double)size), ColorUtil.BB_BLUE10), new PositionColored(new BBVector3(0, 0, (double)(-size)), ColorUtil.BB_BLUE10) };
                            this.orbitCenterIndicator = new Part3DLines(renderer, (Annotation3D)null, "OrbitCenterIndicator", vertices, BBMatrix44.Identity);
                        }
                        else {
                            this.orbitCenterIndicator.InitRenderer(renderer);
                        }
                        if (renderer.LoadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.LoadingCanceled || renderer.LoadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Disposed) {
                            return;
                        }
                        // A null group after loading means the build failed or was canceled. The
                        // error is shown and the method goes on to the cross-section steps and
                        // Ready.
                        if (this.partGroup == null) {
                            Redline.DoErrorMessageStatic("Error Parsing 3D Parts", null, false);
                        }
                        else {
                            this.drawablePartCount = this.partGroup.CountDrawableParts();
                        }
                        if (renderer.LoadStatus == Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.LoadingCanceled) {
                            return;
                        }
                        // Steps done only once per model: make sure cvy is set, leave navigation
                        // state through OnSelectNavigation(false), post ᐂ for this annotation to
                        // the UI thread, then apply a view again.
                        if (firstLoad) {
                            if (this.renderState.cvy == null) {
                                this.renderState.cvy = renderer;
                            }
                            this.OnSelectNavigation(false);
                            // BeginInvoke posts to the control's UI thread because this method may
                            // be running on the loading task.
                            renderer.ParentControl.BeginInvoke(new HandlerAnnotation3D(this.annotation.Document.Documents.ᐂ), new Object[] { this.annotation });
                            if (this.renderState.CurrentView != null) {
                                // With no saved view, the current view is applied again through ᐁ.
                                // With a view saved by ReleaseGraphics, the saved state is applied
                                // and then CurrentView is set back to the object that was current
                                // before, so CurrentView keeps naming that view.
                                if (this.savedView == null) {
                                    this.renderState.ᐁ(this.renderState.CurrentView);
                                } else {
                                    var currentView = this.renderState.CurrentView;
                                    this.renderState.ᐁ(this.savedView);
                                    this.renderState.CurrentView = currentView;
                                    this.savedView = null;
                                }
                            }
                        }
                        // Runs on every load, first or not, so each renderer gets its cross
                        // sections rebuilt and activated before it is marked Ready.
                        this.renderState.CrossSectionManager.Rebuild(renderer, this.partGroup, false);
                        this.renderState.CrossSectionManager.Activate(this.partGroup, true);
                        renderer.UpdateState(this.renderState);
                        renderer.LoadStatus = Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Ready;
                    }
                    catch (Exception exception) {
                        // On failure this renderer's graphics are released and it leaves the set.
                        // If it was the only renderer, ReleaseGraphics also disposes the whole
                        // scene.
                        renderer.LoadStatus = Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.ErrorLoading;
                        this.ReleaseGraphics(renderer, true);
                        PDFUtil.Report.Err(exception);
                    }
                }
                finally {
                    if (renderer.LoadStatus != Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.LoadingCanceled) {
                        renderer.ojb();
                    } else {
                        renderer.LoadStatus = Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Canceled;
                    }
                }
                Redline.DoMessageDebug("end loadpartsthread");
            }
        }

        /// <summary>
        /// Builds the model from the annotation's 3D stream, reading only the U3D subtype. The
        /// renderer's graphics are released first without removing it. The file is parsed and the
        /// model built, then the file is passed through ᐁ to the stream's default view, the
        /// annotation and each stream view, and one View3DData is made per view node. Cancellation
        /// is passed by ref and checked after each slow step; a cancel, a missing stream, another
        /// subtype or any exception gives null.
        /// </summary>
        private DradeZa.PDFGraphics3D.APart3D BuildModel(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer pRenderer)
        {
            DradeZa.PDFGraphics3D.APart3D result;
            try {
                if (this.annotation.Stream3D != null) {
                    this.ReleaseGraphics(pRenderer, false);
                    // A subtype other than U3D is logged here and then also reported as
                    // unsupported in the else branch below.
                    if (this.annotation.Stream3D.SubType != "U3D") {
                        PDFUtil.Report.Err("Invalid 3D Stream");
                    }
                    DradeZa.PDFGraphics3D.APart3D model = null;
                    string subType = this.annotation.Stream3D.SubType;
                    if (subType == "U3D") {
                        var u3dFile = this.annotation.Stream3D.GetU3DFile(ref pRenderer.LoadCanceled);
                        var u3DBuilder = new U3DBuilder(u3dFile, pRenderer, this.annotation);
                        model = !pRenderer.LoadCanceled ? u3DBuilder.BuildModel(ref pRenderer.LoadCanceled) : null;
                        if (!pRenderer.LoadCanceled) {
                            if (this.annotation.Stream3D.DefaultView != null) {
                                this.annotation.Stream3D.DefaultView.ᐁ(u3dFile);
                            }
                            this.annotation.ᐁ(u3dFile);
                            foreach (DradeZa.PDFGraphics3D.View3D view in this.annotation.Stream3D.View3DList) {
                                view.ᐁ(u3dFile);
                            }
                            this.view3DDataList = new List<DradeZa.PDFGraphics3D.View3DData>();
                            foreach (var blockViewNode in u3dFile.GetViews()) {
                                // With no DefaultView yet, the first file view becomes it, so this
                                // branch runs for one node at most. partGroup is set here, before
                                // LoadParts assigns it, because ComputeCenterOfOrbitDistance aims
                                // at the model. The resulting distance is stored on the view and
                                // the view is applied.
                                if (this.annotation.DefaultView == null) {
                                    this.annotation.ᐁ(new DradeZa.PDFGraphics3D.View3D(this.annotation, blockViewNode));
                                    this.partGroup = model as DradeZa.PDFGraphics3D.Part3DGroup;
                                    this.annotation.DefaultView.ᐁ((float)this.ComputeCenterOfOrbitDistance(pRenderer, this.annotation.DefaultView.CameraView));
                                    this.renderState.ᐁ(this.annotation.DefaultView);
                                }
                                this.view3DDataList.Add(new DradeZa.PDFGraphics3D.View3DData(blockViewNode));
                            }
                        }
                        // Cleared after the views have read from it, whether or not the build was
                        // canceled.
                        u3dFile.Clear();
                    }
                    else {
                        Redline.DoErrorMessageStatic(string.Format(Mirilix.Properties.Resources.StrUnsupported3DSubType, this.annotation.Stream3D.SubType), null, true);
                        result = null;
                        return result;
                    }
                    if (pRenderer.LoadCanceled) {
                        result = null;
                    } else {
                        result = model;
                    }
                }
                else {
                    result = null;
                }
            }
            catch (Exception exception) {
                PDFUtil.Report.Err(exception);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Creates the loading text and the axis triad on the first call and calls InitRenderer on
        /// them for later renderers. Each axis is a cylinder with radii 0.5 and length 16
        /// translated by 8, a piece with radii 1 and 0 and length 2 at 17, and a letter mesh at 20,
        /// so the pieces line up end to end. The X and Y pieces reuse the Z layout with a rotation
        /// after the translation. Errors are reported and swallowed.
        /// </summary>
        private void CreateOverlayParts(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer)
        {
            try {
                if (this.renderState != null) {
                    if (this.loadingText == null) {
                        // Uses the control's font and the current line color. The -1 X scale
                        // matches the -textScale factor on the axis letters.
                        this.loadingText = Part3DMesh.CreateText(renderer, "Loading Model", BBMatrix44.Scaling(-1, 1, 1), renderer.ParentControl.Font, Resources.StrLoadingModel, this.renderState.LineColor);
                    }
                    else {
                        this.loadingText.InitRenderer(renderer);
                    }
                }
                if (this.ucsGroup == null) {
                    List<DradeZa.PDFGraphics3D.APart3D> list = new List<DradeZa.PDFGraphics3D.APart3D>();
                    float cylinderRadius = 0.5f;
                    float arrowRadius = 1f;
                    float textScale = 4f;
                    list.Add(Part3DMesh.CreateCylinder(renderer.Factory, "UCS X Cylindar", BBMatrix44.Translation(0, 0, 8) * BBMatrix44.RotationY(1.5707964f), cylinderRadius, cylinderRadius, 16f, 36, 1, Color.Red));
                    list.Add(Part3DMesh.CreateCylinder(renderer.Factory, "UCS X Arrow", BBMatrix44.Translation(0, 0, 17) * BBMatrix44.RotationY(1.5707964f), arrowRadius, 0f, arrowRadius * 2f, 36, 1, Color.Red));
                    list.Add(Part3DMesh.CreateMesh(renderer, "UCS Y Text", BBMatrix44.Scaling((double)(-textScale), (double)textScale, (double)textScale) * BBMatrix44.RotationZ(-1.5707964f) * BBMatrix44.Translation(20, (double)(-0.3f * textScale), 0), Resources.X_MESH, Color.Red));
                    list.Add(Part3DMesh.CreateCylinder(renderer.Factory, "UCS Y Cylindar", BBMatrix44.Translation(0, 0, 8) * BBMatrix44.RotationX(-1.5707964f), cylinderRadius, cylinderRadius, 16f, 36, 1, Color.LightGreen));
                    list.Add(Part3DMesh.CreateCylinder(renderer.Factory, "UCS Y Arrow", BBMatrix44.Translation(0, 0, 17) * BBMatrix44.RotationX(-1.5707964f), arrowRadius, 0f, arrowRadius * 2f, 36, 1, Color.LightGreen));
                    list.Add(Part3DMesh.CreateMesh(renderer, "UCS Y Text", BBMatrix44.Scaling((double)(-textScale), (double)textScale, (double)textScale) * BBMatrix44.Translation((double)(0.3f * textScale), 20, 0), Resources.Y_MESH, Color.LightGreen));
                    list.Add(Part3DMesh.CreateCylinder(renderer.Factory, "UCS Z Cylindar", BBMatrix44.Translation(0, 0, 8), cylinderRadius, cylinderRadius, 16f, 36, 1, Color.Blue));
                    list.Add(Part3DMesh.CreateCylinder(renderer.Factory, "UCS Z Arrow", BBMatrix44.Translation(0, 0, 17), arrowRadius, 0f, arrowRadius * 2f, 36, 1, Color.Blue));
                    list.Add(Part3DMesh.CreateMesh(renderer, "UCS Z Text", BBMatrix44.Scaling((double)(-textScale), (double)textScale, (double)textScale) * BBMatrix44.RotationX(-1.5707964f) * BBMatrix44.Translation((double)(0.3f * textScale), 0, 20), Resources.X_MESH, Color.Blue));
                    this.ucsGroup = new Part3DGroup(renderer, (Annotation3D)null, "UCS", list, BBMatrix44.Identity);
                }
                else {
                    this.ucsGroup.InitRenderer(renderer);
                }
            }
            catch (Exception exception) {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Draws one frame for a renderer in a fixed order. PrepareFrame sets matrices and pixel
        /// sizes, then come BeginFrame, the loading message while loading, the model with cross
        /// sections active, an optional transparent repeat, FinalizeModel, and the overlays. The
        /// render mode is saved before the model passes and restored just before EndFrame, because
        /// the transparent repeat and the overlay stage overwrite it. A disposed renderer draws
        /// nothing.
        /// </summary>
        internal void RenderFrame(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer, bool toBitmap)
        {
            if (renderer.Disposed) {
                return;
            }
            if (this.renderState != null) {
                this.PrepareFrame(renderer);
                // PrepareFrame has just set cvy to this renderer, so every cvy call during this
                // frame goes to it.
                this.renderState.cvy.BeginFrame(this.renderState);
                this.renderState.DoPixelSizeTest = false;
                // Only Start and Loading draw anything here; every other status falls through, so
                // the model passes below still run.
                switch (renderer.LoadStatus) {
                    case Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Start:
                    case Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Loading:
                        this.renderState.cvy.DrawMessage(this.loadingText, this.renderState, 24);
                        break;
                    case Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.LoadingCanceled:
                        break;
                    case Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Canceled:
                        break;
                    case Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Ready:
                        break;
                    case Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.ErrorLoading:
                        break;
                    case Mirilix.Framework.View.BB3D.Renderers.A3DRenderer.Load3DStatus.Disposed:
                        break;
                    default:
                        break;
                }
                this.renderState.DoPixelSizeTest = true;
                this.renderState.DoCrossSection = true;
                this.renderState.CrossSectionManager.Activate(renderer);
                this.RenderParts(this.renderState);
                RenderMode3D.RenderModeEnum renderModeEnum = this.renderState.RenderMode;
                // When the manager's ᐁ returns true, the parts are drawn again in Transparent
                // mode, and onu is called afterwards on the same renderer.
                if (this.renderState.CrossSectionManager.ᐁ(this.renderState.cvy)) {
                    this.renderState.RenderMode = RenderMode3D.RenderModeEnum.Transparent;
                    this.RenderParts(this.renderState);
                    this.renderState.CrossSectionManager.onu(this.renderState.cvy);
                }
                this.renderState.cvy.FinalizeModel(this.renderState);
                // The view-volume planes and the pixel-size test are cleared after the model, so
                // the overlays are drawn without them.
                this.renderState.ViewVolumePlanes = null;
                this.renderState.DoPixelSizeTest = false;
                this.renderState.CrossSectionManager.Deactivate(renderer);
                this.renderState.DoCrossSection = false;
                this.renderState.cvy.InitializeInSceneOverlay(this.renderState);
                // For an 800 by 600 renderer this is 1.333; it is passed to the overlay draws
                // below.
                float aspectRatio = (float)this.renderState.cvy.Width / (float)this.renderState.cvy.Height;
                // The selection shape is drawn with its own lighting, and cross sections are
                // deactivated around this one draw and activated again right after.
                if (!toBitmap && this.selectShapeMesh != null) {
                    renderer.Lighting.SelectionMeshLightingOn();
                    this.renderState.CrossSectionManager.Deactivate(renderer);
                    this.selectShapeMesh.Draw(0, this.renderState);
                    this.renderState.CrossSectionManager.Activate(renderer);
                    renderer.Lighting.LightingReset();
                }
                this.renderState.RenderMode = RenderMode3D.RenderModeEnum.Solid;
                this.renderState.CrossSectionManager.Draw(this.partGroup, this.renderState, this.IsTransformerMidInteraction() || this.renderState.CrossSectionManager.MidInteraction || this.IsAnimatingParts);
                // Depth is cleared here, so the orbit center, transformer, box, markers and axis
                // triad drawn after it are not hidden behind model geometry.
                this.renderState.cvy.ClearDepthBuffer(this.renderState);
                if (PreferenceKeg.Annotation3DShowRotationCenter && this.showRotationCenter) {
                    this.DrawOrbitCenter(this.renderState, aspectRatio, 0.1f);
                }
                if (!toBitmap && this.partTransformer != null) {
                    this.partTransformer.Draw(this.renderState);
                }
                if (!toBitmap && this.selectBoxMesh != null) {
                    this.renderState.cvy.DrawSelectionMesh(this.selectBoxMesh, this.renderState);
                }
                if (!toBitmap && this.markupIndicator != null && PreferenceKeg.Annotation3DShowMarkupIndicators) {
                    this.renderState.cvy.DrawMarkupIndicators(this.markupIndicator, this.overMarkupName, aspectRatio, this.renderState);
                }
                if (PreferenceKeg.Annotation3DShowOrientationAxis && this.ucsGroup != null) {
                    this.renderState.cvy.DrawUCS(this.ucsGroup, this.renderState, aspectRatio);
                }
                this.renderState.RenderMode = renderModeEnum;
                this.renderState.cvy.EndFrame(this.renderState, toBitmap);
            }
        }

        private bool IsTransformerMidInteraction()
        {
            if (this.partTransformer != null && this.partTransformer.MidInteraction) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws the model in up to two passes. In each pass the group's DrawPass fills a sorted
        /// list and an unsorted list. The unsorted list is drawn in list order (skipped in outline
        /// mode); the other list is depth-sorted against view times projection and drawn after it.
        /// The second pass runs only when UpdateRenderModePass2 returns true, and it clears and
        /// reuses both lists.
        /// </summary>
        public void RenderParts(RenderState3D pRenderState)
        {
            if (this.partGroup != null) {
                BBMatrix44 viewProjection = pRenderState.View * pRenderState.Projection.Matrix;
                List<DradeZa.PDFGraphics3D.APart3D> sortedParts = new List<DradeZa.PDFGraphics3D.APart3D>(this.drawablePartCount);
                // Kept in the field so DrawBoundingBoxes can reuse the list from the last pass
                // drawn.
                this.unsortedParts = new List<DradeZa.PDFGraphics3D.APart3D>(this.drawablePartCount);

                this.renderState.cvy.UpdateRenderModePass1(this.partGroup, pRenderState);
                this.partGroup.DrawPass(1, pRenderState, sortedParts, this.unsortedParts);
                if (!pRenderState.InOutlineMode) {
                    this.DrawParts(1, pRenderState, this.unsortedParts);
                }
                this.DrawSortedParts(1, pRenderState, sortedParts, ref viewProjection);
                if (this.renderState.cvy.UpdateRenderModePass2(this.partGroup, pRenderState)) {
                    sortedParts.Clear();
                    this.unsortedParts.Clear();
                    this.partGroup.DrawPass(2, pRenderState, sortedParts, this.unsortedParts);
                    if (!pRenderState.InOutlineMode) {
                        this.DrawParts(2, pRenderState, this.unsortedParts);
                    }
                    this.DrawSortedParts(2, pRenderState, sortedParts, ref viewProjection);
                }
            }
        }

        private void DrawParts(int pass, RenderState3D state, List<DradeZa.PDFGraphics3D.APart3D> parts)
        {
            if (parts != null && parts.Count > 0) {
                foreach (DradeZa.PDFGraphics3D.APart3D part in parts) {
                    part.Draw(pass, state);
                }
            }
        }

        /// <summary>
        /// BuildSortInfo runs on every part before List.Sort, which orders the parts with APart3D's
        /// own comparison.
        /// </summary>
        private void DrawSortedParts(int pass, RenderState3D state, List<DradeZa.PDFGraphics3D.APart3D> parts, ref BBMatrix44 viewProjection)
        {
            if (parts != null && parts.Count > 0) {
                foreach (DradeZa.PDFGraphics3D.APart3D part in parts) {
                    part.BuildSortInfo(viewProjection);
                }
                parts.Sort();
                foreach (DradeZa.PDFGraphics3D.APart3D part in parts) {
                    part.Draw(pass, state);
                }
            }
        }

        /// <summary>
        /// Places the indicator at CenterOfOrbitDistance along the camera's +Z axis: the view-space
        /// point (0,0,d) is taken to world space with the inverse view, and the part is translated
        /// there. Depth testing is off during the draw and turned back on afterwards; size is
        /// passed unchanged to DrawAsOverlay.
        /// </summary>
        internal void DrawOrbitCenter(RenderState3D state, float aspectRatio, float size = 0.1f)
        {
            if (this.orbitCenterIndicator == null) {
                return;
            }
            state.cvy.EnableDepthBuffer(false);
            BBMatrix44 view = state.View;
            this.orbitCenterIndicator.SetPosition(BBMatrix44.Translation(BBVector3.TransformCoordinate(new BBVector3(0, 0, (double)state.CenterOfOrbitDistance), BBMatrix44.Invert(view))), true);
            state.cvy.DrawAsOverlay(this.orbitCenterIndicator, state, aspectRatio, size);
            state.cvy.EnableDepthBuffer(true);
        }

        /// <summary>
        /// Applies a view, or the default view when null. A transition is wanted when ook returns
        /// false or either view carries view nodes. It is never used while
        /// Annotation3D.UsingPreview is set or when the view-transition preference is off. pPart is
        /// not read. With pDoAnnotation3DUpdateView false, only the render state changes.
        /// </summary>
        public void SetAsCurrentView(DradeZa.PDFGraphics3D.View3D pView3D, DradeZa.PDFGraphics3D.APart3D pPart, bool pDoAnnotation3DUpdateView = true)
        {
            if (pView3D == null) {
                pView3D = this.Annotation3D.DefaultView;
            }
            if (pView3D != null) {
                this.IsAnimatingParts = false;
                bool animate = !this.RenderState.ook(pView3D) || (this.renderState.CurrentView.HasViewNodes || pView3D.HasViewNodes);
                animate = animate && !Annotation3D.UsingPreview;
                this.renderState.ᐁ(pView3D);
                if (pDoAnnotation3DUpdateView) {
                    this.OnViewChanged((!PreferenceKeg.Annotation3DViewtransitions ? false : animate));
                    this.annotation.Document.Documents.ᐁ(this.annotation, (!PreferenceKeg.Annotation3DViewtransitions ? false : animate));
                }
            }
        }

        /// <summary>
        /// Calls ᐄ on the render state, then starts a view transition with false, unlike the true
        /// that OnViewChanged passes.
        /// </summary>
        internal void StartStateTransition()
        {
            this.RenderState.ᐄ();
            if (AnimationEngine != null) {
                AnimationEngine.StartViewTransition(false);
            }
        }

        /// <summary>
        /// Applies the view's node dictionary to the part tree starting from identity, then
        /// recomputes bounds. Afterwards cross sections are activated on the part when enabled, or
        /// deactivated on cvy. Nothing happens for a null part.
        /// </summary>
        internal void ApplyViewNodes(DradeZa.PDFGraphics3D.View3D view, DradeZa.PDFGraphics3D.APart3D part)
        {
            if (part != null) {
                if (view.ViewNodeDict != null) {
                    part.ApplyNodeArray(view.ViewNodeDict, null, BBMatrix44.Identity, view.HasViewArrayReset);
                    part.UpdateBB(false);
                }
                if (this.RenderState.CrossSectionManager.IsCrossSectionEnabled) {
                    this.RenderState.CrossSectionManager.Activate(part, true);
                }
                else {
                    this.RenderState.CrossSectionManager.Deactivate(this.renderState.cvy);
                }
            }
        }

        /// <summary>
        /// Steps after a view switch, in this order. It ends a rich-text edit, pushes the new state
        /// to every renderer, and drops Spin back to Rotate when RenderState.ᐁ(true) returns false.
        /// It then starts the transition, refreshes the document, and checks previews when the
        /// view's opd returns true. Last, it reselects only the annotations belonging to this view
        /// and reports to the document collection through ᐂ.
        /// </summary>
        private void OnViewChanged(bool animate)
        {
            if (Redline.Core.InputManager.CurrentInteraction is AEditRichText) {
                Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags();
            }
            this.UpdateRenderers();
            if (this.BB3DNavigate == Annotation3D.BB3DNavigateType.Spin && !this.RenderState.ᐁ(true)) {
                this.BB3DNavigate = Annotation3D.BB3DNavigateType.Rotate;
            }
            if (this.animationEngine != null && animate) {
                this.animationEngine.StartViewTransition(true);
            }
            this.showMarkups = true;
            if (Redline.Core != null) {
                Redline.Core.DoViewRefresh(this.annotation.Document);
            }
            if (this.RenderState.CurrentView.opd()) {
                this.CheckPreview();
            }
            this.FilterActiveAnnotations();
            if (this.annotation != null) {
                this.annotation.Document.Documents.ᐂ(this.annotation, this.showMarkups);
            }
        }

        /// <summary>
        /// Iterates the renderer set directly rather than a snapshot.
        /// </summary>
        public void CheckPreview()
        {
            foreach (Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer in this.renderers) {
                renderer.CheckPreview();
            }
        }

        public void UpdateRenderers()
        {
            foreach (Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer in this.renderers) {
                renderer.UpdateState(this.renderState);
            }
        }

        /// <summary>
        /// Keeps every active annotation except markups that carry an Annotation3D and for which
        /// InAnnotation3DView reports false for this annotation, then makes that list the
        /// selection. A plain text annotation stays, for example, while a 3D markup outside this
        /// view is dropped.
        /// </summary>
        private void FilterActiveAnnotations()
        {
            if (this.RenderState.cvy == null) {
                return;
            }
            List<Annotation> activeAnnotations = this.RenderState.cvy.ParentControl.DocumentContext.ActiveAnnotations;
            List<Annotation> visibleAnnotations = new List<Annotation>();
            foreach (Annotation annotationItem in activeAnnotations) {
                if (!(annotationItem is AnnotationMarkup) || (annotationItem as AnnotationMarkup).Annotation3D == null || (annotationItem as AnnotationMarkup).InAnnotation3DView(this.annotation)) {
                    visibleAnnotations.Add(annotationItem);
                }
            }
            this.RenderState.cvy.ParentControl.DocumentContext.SelectAnnotations(visibleAnnotations);
        }

        /// <summary>
        /// Takes the animation's final matrices as the render state, refreshes markups if they can
        /// show, recomputes the model bounds, and clears IsAnimatingParts.
        /// </summary>
        public void OnAnimationEnd(BBMatrix44 pViewMatrix, BBMatrix44 pProjectionMatrix)
        {
            this.renderState.View = pViewMatrix;
            this.renderState.Projection.Matrix = pProjectionMatrix;
            this.RefreshIfMarkupsVisible();
            if (this.partGroup != null) {
                this.partGroup.UpdateBB(false);
            }
            this.IsAnimatingParts = false;
        }

        /// <summary>
        /// Always removes the existing transformer first, so enabling rebuilds it from the current
        /// selection and disabling leaves none.
        /// </summary>
        internal void EnableTransformer(bool enable)
        {
            this.TransformerEnabled = enable;
            if (this.partTransformer != null)
                this.partTransformer.ᐃ();
            this.partTransformer = null;
            if (enable) {
                this.UpdateTransformer();
            }
        }

        internal void RefreshIfMarkupsVisible()
        {
            if (this.CanShowMarkups()) {
                Redline.Core.DoViewRefresh(this.annotation.Document);
            }
        }

        /// <summary>
        /// Markups are hidden while an animation runs or no model is loaded. Otherwise, outside
        /// outline mode and when the current interaction is not placing a markup inside this
        /// annotation's rectangle, they show only if showMarkups is set and RenderState.ooj()
        /// returns true. In outline mode or during such an interaction they show. For a remote
        /// document, a true result is further gated by Enable3DMarkupViews.
        /// </summary>
        internal bool CanShowMarkups()
        {
            bool canShow;
            if (this.AnimationEngine.IsRunning || this.partGroup == null) {
                canShow = false;
            }
            else if (!Annotation3D.SHOW_OUTLINE_MODE && (Redline.Core == null || !Redline.Core.InputManager.CurrentInteraction.IsMarkupIn3DContent(this.annotation.Rect))) {
                canShow = (!this.showMarkups || this.RenderState == null ? false : this.RenderState.ooj());
            }
            else {
                canShow = true;
            }
            if (canShow && this.annotation.Document.IsRemote) {
                return this.annotation.Document.RemoteDocument.Enable3DMarkupViews;
            }
            return canShow;
        }

        /// <summary>
        /// Starts every drag. A press in a different renderer than last time clears the selection
        /// unless CTRL or SHIFT is held. The cross-section manager and the transformer then get the
        /// press point, with cvx's size, and the press point, last point and axis lock are reset.
        /// </summary>
        public void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (this.lastSelectedRenderer == null) {
                this.lastSelectedRenderer = this.renderState.cvx;
            }
            if (this.lastSelectedRenderer != this.renderState.cvx && !Redline.Core.InputManager.CTRLDown && !Redline.Core.InputManager.SHIFTDown) {
                this.UnSelectParts();
            }
            this.lastSelectedRenderer = this.renderState.cvx;
            this.renderState.CrossSectionManager.ᐁ(e.Location, (float)this.renderState.cvx.Width, (float)this.renderState.cvx.Height, true);
            if (this.partTransformer != null)
                this.partTransformer.ᐁ(this.renderState, e.Location, true);
            this.mouseDownPoint = e.Location;
            this.lastMousePoint = e.Location;
            this.fixDirection = Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.None;
        }

        /// <summary>
        /// Ends a drag. A cross-section drag finishes and returns at once. An active transformer is
        /// finished and bounds, projection and sections are updated, but processing goes on. Then a
        /// box selection or a shape selection ends, disposing its mesh and returning focus to cvw's
        /// control. Only when none of these returns does the release count as a click.
        /// </summary>
        public void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            this.cameraDragging = false;
            if (this.showRotationCenter) {
                this.InvalidateAll();
            }
            this.showRotationCenter = false;
            if (this.renderState.CrossSectionManager.MidInteraction) {
                this.renderState.CrossSectionManager.ᐁ(new List<DradeZa.PDFGraphics3D.APart3D>(1)
                {
                    this.partGroup
                });
                this.InvalidateAll();
                return;
            }
            if(this.partTransformer != null) {
                this.partTransformer.ᐄ();
                this.partGroup.UpdateBB(false);
                this.UpdateProjection(false);
                if (this.CrossSectionEnabled) {
                    this.renderState.CrossSectionManager.Rebuild(this.renderState.cvw, this.partGroup, this.renderState.CrossSectionManager.MidInteraction);
                }
                this.InvalidateAll();
            }
            if (this.selectBoxMesh != null) {
                this.selectBoxMesh.Dispose();
                this.selectBoxMesh = null;
                this.InvalidateAll();
                this.renderState.cvw.ParentControl.Focus();
                return;
            }
            if (this.selectShapeMesh != null) {
                this.selectShapeCenter = null;
                this.currentShape = Mirilix.Framework.View.BB3D.CommandCenter3D.MultiSelectShape.None;
                this.selectShapeMesh.Dispose();
                this.selectShapeMesh = null;
                this.InvalidateAll();
                this.renderState.cvw.ParentControl.Focus();
                return;
            }
            switch (e.Button) {
                case System.Windows.Forms.MouseButtons.Left: {
                        Point location = e.Location;
                        // Click tolerance is an offset below 4 pixels on both axes: a press at
                        // (100,100) and release at (103,97) is a click, while (104,100) is not. A
                        // click on a markup marker goes to its view and skips part selection.
                        if (Math.Abs(location.X - this.mouseDownPoint.X) < 4) {
                            location = e.Location;
                            if (Math.Abs(location.Y - this.mouseDownPoint.Y) < 4 && !this.CheckOverMarkup2D(e.Location, true, false)) {
                                // An ALT click also selects; then, if parts are selected, it zooms
                                // to them with CTRL or focuses on them without CTRL.
                                if (!Redline.Core.InputManager.ALTDown) {
                                    this.SelectPartAt(e.Location, false);
                                }
                                else {
                                    this.SelectPartAt(e.Location, false);
                                    List<DradeZa.PDFGraphics3D.APart3D> selectedParts = this.partGroup.ᐁ();
                                    if (selectedParts.Count <= 0) {
                                        break;
                                    }
                                    if (Redline.Core.InputManager.CTRLDown)
                                    {
                                        this.ZoomToParts(selectedParts);
                                        break;
                                    }
                                    this.FocusOnParts(selectedParts);
                                }
                            }
                        }
                        break;
                    }
                // A right click within the same tolerance selects with the context-menu flag set.
                case System.Windows.Forms.MouseButtons.Right: {
                        Point location = e.Location;
                        if (Math.Abs(location.X - this.mouseDownPoint.X) < 4) {
                            location = e.Location;
                            if (Math.Abs(location.Y - this.mouseDownPoint.Y) < 4) {
                                this.SelectPartAt(e.Location, true);
                            }
                        }
                        break;
                    }
                default: {
                        break;
                    }
            }
        }

        /// <summary>
        /// Dispatches a move by button. With no button it runs the hover checks. With the left
        /// button, an active transformer takes the move first, then a box selection, then a
        /// cross-section drag, then navigation by BB3DNavigate. The right button always drives the
        /// camera and the middle button always pans. Moves are ignored until a start point exists.
        /// </summary>
        public void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if ((this.lastMousePoint.X == -1 && this.lastMousePoint.Y == -1 || this.annotation == null) || this.RenderState == null) {
                return;
            }
            switch (e.Button) {
                case System.Windows.Forms.MouseButtons.None: {
                        this.CheckOverMarkup2D(e.Location, false, false);
                        this.UpdateHover(e.Location);
                        break;
                    }
                case System.Windows.Forms.MouseButtons.Left: {
                        if (!this.TransformerEnabled || this.partTransformer == null || this.partTransformer.CurrentTransformationType == DradeZa.PDFGraphics3D.APart3DTransformer.TransformationType.None) {
                            // Takes the navigation branch unless a box already exists, or ALT is
                            // held without CTRL and no shape selection is running; those cases
                            // draw the box instead.
                            if ((!Redline.Core.InputManager.ALTDown || Redline.Core.InputManager.CTRLDown || this.selectShapeMesh != null) && this.selectBoxMesh == null) {
                                if (this.renderState.CrossSectionManager.MidInteraction) {
                                    this.renderState.CrossSectionManager.ᐁ(new List<DradeZa.PDFGraphics3D.APart3D>(1)
                                    {
                                        this.partGroup
                                    }, this.lastMousePoint, e.Location, this.renderState);
                                    this.lastMousePoint = e.Location;
                                    this.UpdateProjection(true);
                                    this.InvalidateAll();
                                    break;
                                } else {
                                    switch (this.BB3DNavigate) {
                                        case Annotation3D.BB3DNavigateType.Rotate:
                                            this.InteractionRotate(e.Location);
                                            break;
                                        case Annotation3D.BB3DNavigateType.Spin:
                                            // The spin axis is world Z carried into camera space
                                            // by the view matrix.
                                            this.InteractionSpin(e.Location, BBVector3.TransformNormal(BBVector3.UnitZ, this.renderState.View));
                                            break;
                                        case Annotation3D.BB3DNavigateType.Pan:
                                            this.InteractionPan(e.Location);
                                            break;
                                        case Annotation3D.BB3DNavigateType.Zoom:
                                            this.InteractionZoom(e.Location);
                                            break;
                                        case Annotation3D.BB3DNavigateType.Camera:
                                            this.InteractionCamera(e.Location);
                                            this.cameraDragging = true;
                                            break;
                                        case Annotation3D.BB3DNavigateType.Select:
                                            this.InterationMultiSelect(e.Location);
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                this.InteractionMultiSelectBox(e.Location);
                                break;
                            }
                        } else {
                            // onw is called on the cross-section manager before each transformer
                            // drag step.
                            this.renderState.CrossSectionManager.onw();
                            this.partTransformer.ᐁ(this.renderState, this.lastMousePoint, e.Location);
                            this.UpdateProjection(true);
                            this.InvalidateAll();
                        }
                        break;
                    }
                case System.Windows.Forms.MouseButtons.Right: {
                        this.InteractionCamera(e.Location);
                        this.cameraDragging = true;
                        break;
                    }
                case System.Windows.Forms.MouseButtons.Middle: {
                        this.InteractionPan(e.Location);
                        break;
                    }
                default: {
                        break;
                    }
            }
            // The tooltip is hidden only when the position actually changed since the previous
            // move.
            if (this.lastMoveLocation != e.Location && this.renderState.cvw != null) {
                this.renderState.cvw.ParentControl.HideToolTip();
            }
            this.lastMoveLocation = e.Location;
        }

        /// <summary>
        /// Same checks as a move with no button pressed, but with pToolTip true, so hovering a
        /// marker shows its name.
        /// </summary>
        public void OnMouseHover(Point pScreenPoint)
        {
            this.CheckOverMarkup2D(pScreenPoint, false, true);
            this.UpdateHover(pScreenPoint);
        }

        /// <summary>
        /// Invalidates when the cross-section manager's ᐁ(location) or the transformer's ᐁ with
        /// false returns true.
        /// </summary>
        private void UpdateHover(Point location)
        {
            if (this.renderState.cvx == null) {
                return;
            }
            if (this.RenderState.CrossSectionManager.ᐁ(location)) {
                this.InvalidateAll();
            }
            if (this.partTransformer != null && this.partTransformer.ᐁ(this.renderState, location, false)) {
                this.InvalidateAll();
            }
        }

        /// <summary>
        /// Rotates from mouse movement using a weight that falls from 1 at the view center to 0
        /// near the edge. When the weight is above 0, the full pitch and yaw deltas apply; roll
        /// around the center is scaled by 1 minus the weight. SHIFT hands the move to
        /// InteractionSpin about UnitY instead, and CTRL cuts all amounts to a tenth.
        /// </summary>
        public void InteractionRotate(Point pMouseLocation)
        {
            this.showRotationCenter = true;
            if (Redline.Core.InputManager.SHIFTDown) {
                this.InteractionSpin(pMouseLocation, BBVector3.UnitY);
                return;
            }
            float deltaX = 0f;
            float deltaY = 0f;
            float roll = 0f;
            Point center = new Point(this.renderState.cvx.Width / 2, this.renderState.cvx.Height / 2);
            float distanceFromCenter = GraphicUtil.LineLength(center, pMouseLocation);
            float rotateWeight = 1f;
            // The distance is compared with 0.9 of center.Y. For a view 600 pixels high, center.Y
            // is 300: at 0 pixels the weight is 1, at 150 about 0.707, at 270 about 0.156, and
            // beyond 270 it is 0, leaving only roll.
            if (center.Y * 0.9f < distanceFromCenter)
            {
                rotateWeight = 0f;
            }
            else
            {
                rotateWeight = (float)Math.Sin(1.5707963267948966 * (double)(1f - (distanceFromCenter / (float)center.Y)));
            }
            if (rotateWeight > 0f)
            {
                deltaX = (float)(pMouseLocation.X - this.lastMousePoint.X);
                deltaY = (float)(this.lastMousePoint.Y - pMouseLocation.Y);
            }
            switch (this.GetFixDirection(pMouseLocation))
            {
                case Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.PitchOnly:
                    {
                        deltaX = 0f;
                        break;
                    }
                case Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.RotationOnly:
                    {
                        deltaY = 0f;
                        break;
                    }
            }
            var current = new BBVector2(pMouseLocation.X - center.X, pMouseLocation.Y - center.Y);
            var previous = new BBVector2(this.lastMousePoint.X - center.X, this.lastMousePoint.Y - center.Y);
            // Atan2 jumps between +π and -π on the negative X axis. When the pointer crosses the
            // horizontal line through the center on the left side, the two angles are added
            // instead of subtracted. For previous (-100,-1) and current (-100,1), the difference
            // would be about 6.26 radians while the sum is 0.
            if (previous.Y < 0 && current.Y >= 0 || previous.Y >= 0 && current.Y < 0)
            {
                if (previous.X < 0)
                {
                    roll = (float)(Math.Atan2(previous.Y, previous.X) + Math.Atan2(current.Y, current.X)) * (1f - rotateWeight);
                }
                else
                {
                    roll = (float)(Math.Atan2(current.Y, current.X) - Math.Atan2(previous.Y, previous.X)) * (1f - rotateWeight);
                }
            }
            else
            {
                roll = (float)(Math.Atan2(current.Y, current.X) - Math.Atan2(previous.Y, previous.X)) * (1f - rotateWeight);
            }
            // For 100 pixels of movement this gives about 0.436 radians, or 0.0436 with CTRL.
            float radiansPerPixel = 0.004363323f;
            float speed = 1f;
            if (Redline.Core.InputManager.CTRLDown) {
                speed = 0.1f;
            }
            this.renderState.ᐁ(radiansPerPixel * deltaX * speed, radiansPerPixel * deltaY * speed, roll * speed, true);
            this.lastMousePoint = pMouseLocation;
            this.InvalidateAll();
        }

        /// <summary>
        /// Turns about the given camera-space axis. Horizontal motion gives spin at
        /// degreesToRadians/4 per pixel and vertical motion gives tilt at degreesToRadians/2 per
        /// pixel; 10 pixels up gives about 0.087 radians of tilt. The SHIFT axis lock and the CTRL
        /// slow-down apply.
        /// </summary>
        public void InteractionSpin(Point pMouseLocation, BBVector3 pAxisInCameraSpace)
        {
            this.showRotationCenter = true;
            float spin = 0f;
            float tilt = 0f;
            double pitch;
            double yaw;
            double roll;
            Mirilix.Util._3D.MatrixUtil.GetRotationParts(this.renderState.View, out pitch, out yaw, out roll);
            float degreesToRadians = 0.017453292f;
            spin = (pMouseLocation.X - this.lastMousePoint.X) * degreesToRadians / 4f;
            tilt = (this.lastMousePoint.Y - pMouseLocation.Y) * degreesToRadians / 2f;
            switch (this.GetFixDirection(pMouseLocation))
            {
                case Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.PitchOnly:
                    {
                        spin = 0f;
                        break;
                    }
                case Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.RotationOnly:
                    {
                        tilt = 0f;
                        break;
                    }
            }
            BBVector3 axis = pAxisInCameraSpace;
            // Tilt is dropped when it would carry the pitch read from the view to within 0.01 of
            // zero or across it, with the direction depending on the sign of axis.Z. For example,
            // pitch 0.05, axis.Z negative and tilt 0.05 give 0.05 - 0.05 = 0, which is below 0.01,
            // so tilt becomes 0.
            if (pitch > 0) {
                if (axis.Z < 0 && tilt > 0f && pitch - tilt < 0.01f || axis.Z > 0 && tilt < 0f && pitch + tilt < 0.01f)
                {
                    tilt = 0f;
                }
            } else if (axis.Z > 0 && tilt > 0f && pitch + tilt > -0.01f || axis.Z < 0 && tilt < 0f && pitch - tilt > -0.01f) {
                tilt = 0f;
            }
            float speed = 1f;
            if (Redline.Core.InputManager.CTRLDown) {
                speed = 0.1f;
            }
            this.renderState.ᐁ(tilt * speed, spin * speed, axis, true);
            this.lastMousePoint = pMouseLocation;
            this.InvalidateAll();
        }

        /// <summary>
        /// Pan amounts are normalized: the pixel delta (last minus current) is divided by the width
        /// or height and doubled. Dragging 50 pixels left across a view 500 wide passes 0.2. The
        /// SHIFT axis lock and CTRL slow-down apply.
        /// </summary>
        public void InteractionPan(Point pMouseLocation)
        {
            this.showRotationCenter = true;
            float deltaX = this.lastMousePoint.X - pMouseLocation.X;
            float deltaY = (float)(this.lastMousePoint.Y - pMouseLocation.Y);
            float speed = (!Redline.Core.InputManager.CTRLDown ? 1f : 0.1f);
            switch (this.GetFixDirection(pMouseLocation)) {
                case Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.PitchOnly: {
                        deltaX = 0f;
                        break;
                    }
                case Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.RotationOnly: {
                        deltaY = 0f;
                        break;
                    }
            }
            this.renderState.ᐁ(deltaX / (float)this.renderState.cvx.Width * 2f * speed, deltaY / (float)this.renderState.cvx.Height * 2f * speed);
            this.lastMousePoint = pMouseLocation;
            this.InvalidateAll();
        }

        /// <summary>
        /// Same scaling for a pixel offset from the caller, without slow-down, axis lock, or any
        /// change to lastMousePoint.
        /// </summary>
        public void InteractionPan(float pDX, float pDY)
        {
            this.renderState.ᐁ(pDX / (float)this.renderState.cvx.Width * 2f, pDY / (float)this.renderState.cvx.Height * 2f);
            this.InvalidateAll();
        }

        /// <summary>
        /// Uses vertical motion only. Orthographic: the factor is 1 + 4·dy/height, so 60 pixels up
        /// in a view 600 high gives 1.4 and 60 down gives 0.6. Perspective: the amount is
        /// -50·dy/height, so 60 up gives -5, passed with the inverse of SHIFT as the second
        /// argument. Any other projection type changes nothing.
        /// </summary>
        public void InteractionZoom(Point pMouseLocation)
        {
            float deltaY = this.lastMousePoint.Y - pMouseLocation.Y;
            float zoom = 0f;
            float speed = (!Redline.Core.InputManager.CTRLDown ? 1f : 0.1f);
            switch (this.renderState.Projection.Type) {
                case Projection3D.ProjectionTypeEnum.Orthographic: {
                        zoom = 1f + deltaY / (float)this.renderState.cvx.Height * 4f * speed;
                        this.renderState.ᐂ(zoom);
                        break;
                    }
                case Projection3D.ProjectionTypeEnum.Perspective: {
                        zoom = -deltaY / (float)this.renderState.cvx.Height * 50f * speed;
                        this.renderState.ᐁ(zoom, !Redline.Core.InputManager.SHIFTDown);
                        break;
                    }
            }
            this.lastMousePoint = pMouseLocation;
            this.InvalidateAll();
        }

        /// <summary>
        /// Turns the camera by yaw and pitch at degreesToRadians/4 per pixel, with the vertical
        /// sign inverted so upward motion is positive. The up axis is held across the drag:
        /// OnCameraTimerElapsed keeps the timer running while cameraDragging is true and stops it
        /// on the first elapse after mouse up. A new drag within about 500 ms reuses the stored
        /// axis; a later one captures it again from the current view rotation.
        /// </summary>
        public void InteractionCamera(Point pMouseLocation)
        {
            this.showRotationCenter = true;
            float degreesToRadians = 0.017453292f;
            float yawDelta = (pMouseLocation.X - this.lastMousePoint.X) * degreesToRadians / 4f;
            float pitchDelta = -(pMouseLocation.Y - this.lastMousePoint.Y) * degreesToRadians / 4f;
            switch (this.GetFixDirection(pMouseLocation))
            {
                case Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.PitchOnly:
                    {
                        yawDelta = 0f;
                        break;
                    }
                case Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.RotationOnly:
                    {
                        pitchDelta = 0f;
                        break;
                    }
            }
            double pitch;
            double yaw;
            double roll;
            BBMatrix44 rotation = Mirilix.Util._3D.MatrixUtil.GetRotationParts(this.renderState.View, out yaw, out pitch, out roll);
            if (this.cameraTimer.Enabled) {
                this.cameraTimer.Stop();
            } else {
                var inverseRotation = rotation;
                inverseRotation.Invert();
                this.cameraUpAxis = BBVector3.TransformCoordinate(BBVector3.UnitY, ref inverseRotation);
            }
            this.cameraTimer.Start();
            // The stored axis is rotated by the current view rotation, so at capture time it
            // equals UnitY and it then turns with the view.
            BBVector3 upAxis = BBVector3.TransformCoordinate(this.cameraUpAxis, ref rotation);
            float speed = (!Redline.Core.InputManager.CTRLDown ? 1f : 0.1f);
            this.renderState.ᐁ(pitchDelta * speed, yawDelta * speed, upAxis, false);
            this.lastMousePoint = pMouseLocation;
            this.InvalidateAll();
        }

        /// <summary>
        /// In Select mode, the first move with CTRL held fixes a shape for the drag: a cube with
        /// ALT, a sphere without. OnMouseUp resets it. With no shape, the drag rotates instead.
        /// </summary>
        public void InterationMultiSelect(Point pMouseLocation)
        {
            if (this.currentShape == Mirilix.Framework.View.BB3D.CommandCenter3D.MultiSelectShape.None && Redline.Core.InputManager.CTRLDown) {
                if (Redline.Core.InputManager.ALTDown) {
                    this.currentShape = Mirilix.Framework.View.BB3D.CommandCenter3D.MultiSelectShape.Cube;
                }
                else {
                    this.currentShape = Mirilix.Framework.View.BB3D.CommandCenter3D.MultiSelectShape.Sphere;
                }
            }
            if (this.currentShape != Mirilix.Framework.View.BB3D.CommandCenter3D.MultiSelectShape.None) {
                if (this.partGroup == null) {
                    return;
                }
                this.UpdateShapeSelection(pMouseLocation);
                return;
            }
            this.InteractionRotate(pMouseLocation);
        }

        /// <summary>
        /// Rebuilds the selection shape on each move. The center is found once per drag: the press
        /// ray is tested against the parts, and on a miss a second ray is intersected with a plane
        /// through the model center facing the camera. The current mouse ray meets a camera-facing
        /// plane through that center at an edge point, which sets the size. The selection is
        /// cleared first unless SHIFT is held; dragging left of the press passes true to the group
        /// query.
        /// </summary>
        private void UpdateShapeSelection(Point location)
        {
            if (this.selectShapeMesh != null) {
                this.selectShapeMesh.Dispose();
            }
            BBMatrix44 inverseView = BBMatrix44.Invert(this.renderState.View);
            // Camera viewing direction in world space, used as the normal of both helper planes.
            BBVector3 viewNormal = BBVector3.TransformNormal(BBVector3.UnitZ, ref inverseView);
            double distance;
            BBPlane plane;
            if (!this.selectShapeCenter.HasValue) {
                View3DSelectRay startSelectRay = this.renderState.ᐁ(this.renderState.cvx, this.mouseDownPoint, true);
                BBRay startRay = startSelectRay.ᐁ(false);
                DradeZa.PDFGraphics3D.APart3D closestPart = null;
                closestPart = this.partGroup.FindClosestPart(startSelectRay, false, out distance);
                if (closestPart == null) {
                    startSelectRay = this.renderState.ᐁ(this.renderState.cvx, this.mouseDownPoint, false);
                    startRay = startSelectRay.ᐁ(false);
                    plane = new BBPlane(this.partGroup.Center, viewNormal);
                    startRay.Intersect(plane, out distance);
                }
                // On a part hit, distance is the hit distance along the first ray; on a miss, both
                // the ray and the distance come from the second ray and the plane.
                this.selectShapeCenter = new BBVector3?(startSelectRay.ᐁ() + startRay.Direction * distance);
            }

            View3DSelectRay selectRay = this.renderState.ᐁ(this.renderState.cvx, location, false);
            BBRay ray = selectRay.ᐁ(false);

            plane = new BBPlane(this.selectShapeCenter.Value, viewNormal);
            ray.Intersect(plane, out distance);
            BBVector3 edgePoint = ray.Origin + ray.Direction * distance;
            bool selectionChanged = false;
            // A selection that existed before counts as a change, so clearing it still updates the
            // tree and the document.
            if (this.partGroup.ᐁ().Count > 0) {
                selectionChanged = true;
            }
            if (!Redline.Core.InputManager.SHIFTDown) {
                this.partGroup.Selected = false;
            }
            List<DradeZa.PDFGraphics3D.APart3D> selectedParts = null;
            if (this.currentShape == Mirilix.Framework.View.BB3D.CommandCenter3D.MultiSelectShape.Cube) {
                BBVector3 offset = edgePoint - this.selectShapeCenter.Value;
                // The half size is the largest absolute offset component: an offset of (2,-5,1)
                // gives 5. The cube is therefore aligned to the world axes, not the camera.
                float halfSize = (float)Math.Max(Math.Abs(offset.X), Math.Max(Math.Abs(offset.Y), Math.Abs(offset.Z)));
                this.selectShapeMesh = Part3DMesh.CreateCube(this.renderState.cvx, "SelectCube", BBMatrix44.Translation(this.selectShapeCenter.Value), halfSize, (BBColor4)ColorUtil.BB_BLUE10);
                // Six planes at plus and minus halfSize on each world axis, with normals facing
                // the center. When cross sections are on, the section planes are added to the same
                // list.
                List<BBPlane> planes = new List<BBPlane>(10)
                {
                    new BBPlane(this.selectShapeCenter.Value + BBVector3.UnitX * (double)halfSize, -BBVector3.UnitX),
                    new BBPlane(this.selectShapeCenter.Value - BBVector3.UnitX * (double)halfSize, BBVector3.UnitX),
                    new BBPlane(this.selectShapeCenter.Value + BBVector3.UnitY * (double)halfSize, -BBVector3.UnitY),
                    new BBPlane(this.selectShapeCenter.Value - BBVector3.UnitY * (double)halfSize, BBVector3.UnitY),
                    new BBPlane(this.selectShapeCenter.Value + BBVector3.UnitZ * (double)halfSize, -BBVector3.UnitZ),
                    new BBPlane(this.selectShapeCenter.Value - BBVector3.UnitZ * (double)halfSize, BBVector3.UnitZ)
                };
                if (this.CrossSectionEnabled) {
                    foreach (DradeZa.PDFGraphics3D.SectionPlane sectionPlane in this.RenderState.CrossSectionManager.SectionPlaneList) {
                        planes.Add(sectionPlane.Plane);
                    }
                }
                selectedParts = this.partGroup.ᐁ(planes.ToArray(), location.X < this.mouseDownPoint.X);
            } else {
                // The radius is the distance from the center to the edge point. With cross
                // sections on, only section plane 0 is checked, and parts for which part.ᐁ returns
                // false are deselected and dropped from the list.
                double radius = BBVector3.Distance(edgePoint, this.selectShapeCenter.Value);
                this.selectShapeMesh = Part3DMesh.CreateSphereShiny(this.renderState.cvx, "SelectSphere", BBMatrix44.Translation(this.selectShapeCenter.Value), radius, 32, 32, (BBColor4)ColorUtil.BB_BLUE10);
                selectedParts = this.partGroup.ᐁ(new BBBoundingSphere(this.selectShapeCenter.Value, radius), location.X < this.mouseDownPoint.X);
                if (this.CrossSectionEnabled) {
                    var visibleParts = new List<DradeZa.PDFGraphics3D.APart3D>(selectedParts.Count);
                    var sectionPlanes = new BBPlane[] { this.RenderState.CrossSectionManager.onq(0).Plane };
                    foreach (DradeZa.PDFGraphics3D.APart3D part in selectedParts) {
                        if (!part.ᐁ(sectionPlanes, true)){
                            part.Selected = false;
                        } else {
                            visibleParts.Add(part);
                        }
                    }
                    selectedParts = visibleParts;
                }
            }
            this.UpdateProjection(true);
            if (selectedParts != null && selectedParts.Count > 0) {
                selectionChanged = true;
            }
            // When anything changed, the tree shows the selection, the active annotation is
            // cleared, Redline.Core.ᐁ receives all selected parts, and the transformer follows the
            // selection when enabled.
            if (selectionChanged) {
                if (this.partGroup != null) {
                    this.renderState.cvx.ParentControl.ShowSelectedModelNode(null, this.partGroup.ᐁ());
                }
                if (this.annotation != null) {
                    List<DradeZa.PDFGraphics3D.APart3D> allSelectedParts = null;
                    if (this.partGroup != null) {
                        allSelectedParts = this.partGroup.ᐁ();
                    }
                    Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
                    Redline.Core.ᐁ((DradeZa.PDFGraphics3D.APart3D)null, allSelectedParts);
                }
                if (this.TransformerEnabled) {
                    this.UpdateTransformer();
                }
            }
        }

        /// <summary>
        /// Draws the rectangle between the press and the mouse, unprojected through MatrixUCS. When
        /// the drag spans at least 4 pixels on both axes, it builds four side planes from rays at
        /// the rectangle corners and selects the parts the group reports for them. Dragging right
        /// to left passes true.
        /// </summary>
        public void InteractionMultiSelectBox(Point pMouseLocation)
        {
            if (this.selectBoxMesh != null) {
                this.selectBoxMesh.Dispose();
            }
            BBVector3 minScreen = new BBVector3((double)Math.Min(this.mouseDownPoint.X, pMouseLocation.X), (double)Math.Min(this.mouseDownPoint.Y, pMouseLocation.Y), 0);
            BBVector3 maxScreen = new BBVector3((double)Math.Max(this.mouseDownPoint.X, pMouseLocation.X), (double)Math.Max(this.mouseDownPoint.Y, pMouseLocation.Y), 0);
            BBVector3 minWorld = BBVector3.Unproject(minScreen, this.renderState.cvx.X, this.renderState.cvx.Y, this.renderState.cvx.ParentControl.Bounds.Width, this.renderState.cvx.ParentControl.Bounds.Height, this.renderState.cvx.MinZ, this.renderState.cvx.MaxZ, this.renderState.Projection.MatrixUCS);
            BBVector3 maxWorld = BBVector3.Unproject(maxScreen, this.renderState.cvx.X, this.renderState.cvx.Y, this.renderState.cvx.ParentControl.Bounds.Width, this.renderState.cvx.ParentControl.Bounds.Height, this.renderState.cvx.MinZ, this.renderState.cvx.MaxZ, this.renderState.Projection.MatrixUCS);
            this.selectBoxMesh = Part3DMesh.ᐁ(this.renderState.cvx, this.annotation, "SelectPlane", new BBPlane(0, 0, 1, 0), minWorld, maxWorld, new BBColor4(0.3f, 0f, 0.513f, 0.858f), true, new BBColor4(0, 0.513f, 0.858f));
            this.renderState.cvx.ParentControl.Invalidate();
            BBVector2 dragSize = new BBVector2((double)(pMouseLocation.X - this.mouseDownPoint.X), (double)(pMouseLocation.Y - this.mouseDownPoint.Y));
            // Below 4 pixels on either axis only the rectangle is drawn, so a drag of 10 by 2
            // pixels selects nothing.
            if (Math.Abs(dragSize.X) < 4 || Math.Abs(dragSize.Y) < 4)
            {
                return;
            }

            // _nw and _ne take the larger screen Y, _sw and _se the smaller.
            Point _nw = new Point(Math.Min(this.mouseDownPoint.X, pMouseLocation.X), Math.Max(this.mouseDownPoint.Y, pMouseLocation.Y));
            Point _ne = new Point(Math.Max(this.mouseDownPoint.X, pMouseLocation.X), Math.Max(this.mouseDownPoint.Y, pMouseLocation.Y));
            Point _sw = new Point(Math.Min(this.mouseDownPoint.X, pMouseLocation.X), Math.Min(this.mouseDownPoint.Y, pMouseLocation.Y));
            Point _se = new Point(Math.Max(this.mouseDownPoint.X, pMouseLocation.X), Math.Min(this.mouseDownPoint.Y, pMouseLocation.Y));

            View3DSelectRay nwSelectRay = this.renderState.ᐁ(this.renderState.cvx, _nw, true);
            View3DSelectRay neSelectRay = this.renderState.ᐁ(this.renderState.cvx, _ne, true);
            View3DSelectRay swSelectRay = this.renderState.ᐁ(this.renderState.cvx, _sw, true);
            View3DSelectRay seSelectRay = this.renderState.ᐁ(this.renderState.cvx, _se, true);

            BBRay nwRay = nwSelectRay.ᐁ(false);
            BBRay neRay = neSelectRay.ᐁ(false);
            BBRay swRay = swSelectRay.ᐁ(false);
            BBRay seRay = seSelectRay.ᐁ(false);
            List<BBPlane> planes = new List<BBPlane>(10);
            // Orthographic corner rays are parallel, so the planes use the camera's X and Y axes
            // in world space. In perspective, each plane normal is the cross product of two
            // neighboring corner ray directions.
            if (this.renderState.Projection.Type == Projection3D.ProjectionTypeEnum.Orthographic) {
                BBMatrix44 inverseView = BBMatrix44.Invert(this.renderState.View);
                planes.Add(new BBPlane(nwRay.Origin, BBVector3.TransformNormal(-BBVector3.UnitX, ref inverseView)));
                planes.Add(new BBPlane(seRay.Origin, BBVector3.TransformNormal(BBVector3.UnitX, ref inverseView)));
                planes.Add(new BBPlane(neRay.Origin, BBVector3.TransformNormal(BBVector3.UnitY, ref inverseView)));
                planes.Add(new BBPlane(swRay.Origin, BBVector3.TransformNormal(-BBVector3.UnitY, ref inverseView)));
            }
            else
            {
                planes.Add(new BBPlane(nwRay.Origin, BBVector3.Normalize(BBVector3.Cross(nwRay.Direction, swRay.Direction))));
                planes.Add(new BBPlane(seRay.Origin, BBVector3.Normalize(BBVector3.Cross(seRay.Direction, neRay.Direction))));
                planes.Add(new BBPlane(neRay.Origin, BBVector3.Normalize(BBVector3.Cross(neRay.Direction, nwRay.Direction))));
                planes.Add(new BBPlane(swRay.Origin, BBVector3.Normalize(BBVector3.Cross(swRay.Direction, seRay.Direction))));
            }
            // Active section planes are appended, as in the cube selection.
            if (this.renderState.CrossSectionManager.IsCrossSectionEnabled) {
                foreach (DradeZa.PDFGraphics3D.SectionPlane sectionPlane in this.renderState.CrossSectionManager.SectionPlaneList) {
                    planes.Add(sectionPlane.Plane);
                }
            }
            if (this.partGroup != null) {
                bool flag = false;
                if (this.partGroup.ᐁ().Count > 0) {
                    flag = true;
                }
                if (!Redline.Core.InputManager.SHIFTDown && this.partGroup != null) {
                    this.partGroup.Selected = false;
                }
                List<DradeZa.PDFGraphics3D.APart3D> selectedParts = this.partGroup.ᐁ(planes.ToArray(), this.mouseDownPoint.X > pMouseLocation.X);
                if (selectedParts.Count > 0) {
                    flag = true;
                }
                if (flag) {
                    if (this.partGroup != null) {
                        this.renderState.cvx.ParentControl.ShowSelectedModelNode(null, this.partGroup.ᐁ());
                    }
                    if (this.annotation != null) {
                        List<DradeZa.PDFGraphics3D.APart3D> allSelectedParts = null;
                        if (this.partGroup != null) {
                            allSelectedParts = this.partGroup.ᐁ();
                        }
                        Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
                        Redline.Core.ᐁ((DradeZa.PDFGraphics3D.APart3D)null, allSelectedParts);
                    }
                    if (this.TransformerEnabled) {
                        this.UpdateTransformer();
                    }
                }
            }
        }

        /// <summary>
        /// Axis lock for SHIFT drags. With SHIFT held, the lock is chosen when none is set and
        /// chosen again while the pointer stays within 10 pixels of the press on both axes; after
        /// that it stays fixed. For a press at (100,100) and current point (103,115), dx 3 is not
        /// above dy 15, so PitchOnly, and callers zero their horizontal delta. Releasing SHIFT
        /// resets the lock to None.
        /// </summary>
        private Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum GetFixDirection(Point location)
        {
            if (Redline.Core.InputManager.SHIFTDown) {
                int deltaX = Math.Abs(this.mouseDownPoint.X - location.X);
                int deltaY = Math.Abs(this.mouseDownPoint.Y - location.Y);
                if ((deltaX < 10 && deltaY < 10) || this.fixDirection == Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.None) {
                    this.fixDirection = (deltaX <= deltaY ? Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.PitchOnly : Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.RotationOnly);
                }
            }
            else {
                this.fixDirection = Mirilix.Framework.View.BB3D.CommandCenter3D.FixDirectionEnum.None;
            }
            return this.fixDirection;
        }

        /// <summary>
        /// Resets the whole group and recomputes bounds, passes the group to the cross-section
        /// manager's ᐁ, rebuilds sections on cvx, and calls ᐁ on the transformer when there is one.
        /// Does nothing without a model.
        /// </summary>
        internal void ResetAllParts()
        {
            if (this.partGroup != null) {
                this.partGroup.Reset(true, false);
                this.partGroup.UpdateBB(false);
                this.renderState.CrossSectionManager.ᐁ(this.partGroup);
                this.renderState.CrossSectionManager.Rebuild(this.renderState.cvx, this.partGroup, false);
                if (this.partTransformer != null)
                    this.partTransformer.ᐁ();
                this.InvalidateAll();
            }
        }

        /// <summary>
        /// Resets only the given parts, then recomputes bounds and rebuilds sections for the whole
        /// group. A null list does nothing.
        /// </summary>
        internal void ResetParts(List<DradeZa.PDFGraphics3D.APart3D> parts)
        {
            if (parts != null) {
                foreach (DradeZa.PDFGraphics3D.APart3D part in parts) {
                    part.Reset(true, false);
                }
                this.partGroup.UpdateBB(false);
                this.renderState.CrossSectionManager.Rebuild(this.renderState.cvx, this.partGroup, false);
                if (this.partTransformer != null)
                    this.partTransformer.ᐁ();
                this.InvalidateAll();
            }
        }

        /// <summary>
        /// Distance from the camera to the orbit center along the ray through the renderer's middle
        /// pixel. It is the hit distance of the closest part when the ray hits one, otherwise the
        /// distance to a camera-facing plane through the model center. Without a model, an
        /// intersection or a valid number it is 0; pViewMatrix is used only for the plane normal.
        /// </summary>
        public double ComputeCenterOfOrbitDistance(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer pRenderer, BBMatrix44 pViewMatrix)
        {
            if (this.partGroup != null) {
                double distance = 0;
                var selectRay = this.renderState.ᐁ(pRenderer, new Point(pRenderer.Width / 2, pRenderer.Height / 2), true);
                var closestPart = this.partGroup.FindClosestPart(selectRay, false, out distance);
                if (closestPart != null) {
                    return distance;
                }
                BBRay ray = selectRay.ᐁ(false);
                BBPlane plane = new BBPlane(this.partGroup.Center, BBVector3.TransformNormal(BBVector3.UnitZ, BBMatrix44.Invert(pViewMatrix)));
                if (ray.Intersect(plane, out distance) && !double.IsNaN(distance)) {
                    return distance;
                }
            }
            return 0;
        }

        /// <summary>
        /// Gives a view-space center and a radius meant to cover everything drawn. It starts from
        /// the model center and half the diagonal of the model's view-space bounds; min (-3,-4,0)
        /// and max (3,4,0) give 5. The radius then grows to include each transformer part, the
        /// section extent when the manager reports one, and the selection shape. Returns false with
        /// zero values when there is no state or model.
        /// </summary>
        public bool GetClippingCenterAndDistance(RenderState3D pRenderState, out BBVector3 center, out double distance)
        {
            center = BBVector3.Zero;
            distance = 0;
            if (pRenderState == null || this.partGroup == null) {
                return false;
            }
            this.partGroup.GetBoundingLimits(pRenderState.View, out BBVector3 minimum, out BBVector3 maximum);
            center = BBVector3.TransformCoordinate(this.partGroup.Center, pRenderState.View);
            distance = BBVector3.Distance(maximum, minimum) / 2;
            if (this.partTransformer != null) {
                foreach (DradeZa.PDFGraphics3D.APart3D part in this.partTransformer.Parts) {
                    part.GetBoundingLimits(pRenderState.View, out minimum, out maximum);
                    distance = Math.Max(distance, Math.Max(BBVector3.Distance(minimum, center), BBVector3.Distance(maximum, center)));
                }
            }
            if (this.CrossSectionEnabled && pRenderState.CrossSectionManager.ᐁ(pRenderState.View, center, out double sectionDistance)) {
                distance = Math.Max(distance, sectionDistance);
            }
            if (this.selectShapeMesh != null) {
                this.selectShapeMesh.GetBoundingLimits(pRenderState.View, out minimum, out maximum);
                double shapeDistance = Math.Max(BBVector3.Distance(maximum, center), BBVector3.Distance(minimum, center));
                if (shapeDistance > distance) {
                    distance = shapeDistance;
                }
            }
            return true;
        }

        /// <summary>
        /// Hit-tests a click, decides which part to select, updates the selection, tree,
        /// transformer and document, and optionally opens the context menu. Exceptions are
        /// reported, not rethrown.
        /// </summary>
        private void SelectPartAt(Point location, bool showContextMenu)
        {
            View3DSelectRay selectRay;
            try {
                selectRay = this.renderState.ᐁ(this.renderState.cvx, location, true);
                double distance = double.MaxValue;
                DradeZa.PDFGraphics3D.APart3D part = (this.partGroup == null ? null : this.partGroup.FindClosestPart(selectRay, showContextMenu, out distance));
                if (part != null) {
                    Redline.Core.Documents.ᐃ("Part.Name", part.Name);
                    Redline.Core.Documents.ᐃ("Part.InternalName", part.InternalName);
                }
                // A hit on a part that is not a group and has a parent is replaced by that parent.
                if (part != null && !(part is DradeZa.PDFGraphics3D.Part3DGroup) && part.Parent != null) {
                    part = part.Parent;
                }
                // With no model hit, a second ray is tried against the cross sections: a hit
                // clears the model selection and a miss clears the section selection. A model hit
                // also clears the section selection.
                if (part == null) {
                    selectRay = this.renderState.ᐁ(this.renderState.cvx, location, false);
                    part = this.renderState.CrossSectionManager.SelectPart(selectRay, out distance);
                    if (part != null) {
                        this.partGroup.Selected = false;
                    }
                    else {
                        this.renderState.CrossSectionManager.Deselect();
                    }
                }
                else {
                    this.renderState.CrossSectionManager.Deselect();
                }

                // A plain left click on an already selected part walks up the parents. If an
                // ancestor is not selected, that ancestor becomes the target, so repeated clicks
                // widen the selection one level at a time. If every ancestor is selected, the walk
                // from the part ends at the root, which is deselected before the part is set
                // selected below. Any other plain click clears the selection first unless SHIFT is
                // held.
                if (!Redline.Core.InputManager.CTRLDown && !Redline.Core.InputManager.ALTDown) {
                    if (part != null && part.Selected) {
                        if (!showContextMenu) {
                            DradeZa.PDFGraphics3D.APart3D parent = part.Parent;
                            for (; parent != null && parent.Selected; parent = parent.Parent) {
                            }
                            if (parent == null) {
                                var ancestor = part;
                                for (; ancestor.Parent != null && ancestor.Selected; ancestor = ancestor.Parent) {
                                }
                                ancestor.Selected = false;
                            }
                            else if (!parent.Selected) {
                                part = parent;
                            }
                        }
                    }
                    else if (!Redline.Core.InputManager.SHIFTDown && this.partGroup != null) {
                        this.partGroup.Selected = false;
                    }
                }
                if (part != null) {
                    // CTRL without ALT toggles the part; otherwise the part is selected.
                    if (Redline.Core.InputManager.CTRLDown && !Redline.Core.InputManager.ALTDown) {
                        part.Selected = !part.Selected;
                    }
                    else {
                        part.Selected = true;
                    }
                }
                if (this.partGroup != null) {
                    this.renderState.cvx.ParentControl.ShowSelectedModelNode(part, this.partGroup.ᐁ());
                }
                List<DradeZa.PDFGraphics3D.APart3D> selectedParts = null;
                if (this.partGroup != null) {
                    selectedParts = this.partGroup.ᐁ();
                }
                if (this.partTransformer != null) {
                    this.partTransformer.ᐃ();
                    this.partTransformer = null;
                    this.InvalidateAll();
                }
                if (this.TransformerEnabled && selectedParts.Count > 0) {
                    this.partTransformer = PartTransformer.CreateFromList(this.renderState.cvx, selectedParts);
                }
                if (this.annotation != null) {
                    Redline.Core.ActiveDocumentContext.ActiveAnnotation = null;
                    Redline.Core.ᐁ(part, selectedParts);
                }
                // The context-menu point is the ray origin plus the direction times the hit
                // distance; it stays at Zero when nothing was hit.
                if (showContextMenu) {
                    BBVector3 hitPoint = BBVector3.Zero;
                    if (part != null) {
                        BBRay ray = selectRay.ᐁ(part.Selected);
                        hitPoint = selectRay.ᐁ() + ray.Direction * distance;
                    }
                    this.renderState.cvx.ParentControl.ShowContextMenu(location, part, hitPoint);
                }
                this.renderState.cvx.ParentControl.Invalidate();
            }
            catch (Exception exception) {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Invalidates when the cross-section manager's ont returns true, and updates the
        /// transformer's position. OnShiftUp does the same.
        /// </summary>
        public void OnShiftDown()
        {
            if (this.RenderState.CrossSectionManager.ont()) {
                this.InvalidateAll();
            }
            if (this.partTransformer != null) {
                this.partTransformer.UpdatePosition();
                this.InvalidateAll();
            }
        }

        public void OnShiftUp()
        {
            if (this.RenderState.CrossSectionManager.ont()) {
                this.InvalidateAll();
            }
            if (this.partTransformer != null) {
                this.partTransformer.UpdatePosition();
                this.InvalidateAll();
            }
        }

        /// <summary>
        /// Saves the previous state before switching projection. The group passed to
        /// SetProjectionType comes from the given control's command center, or is null when there
        /// is no control.
        /// </summary>
        public void SetProjectionType(BB3DControl pBB3DControl, DradeZa.PDFGraphics3D.Projection3D.ProjectionTypeEnum pProjectionType)
        {
            this.renderState.SavePrevious();
            this.renderState.Projection.SetProjectionType((pBB3DControl != null ? pBB3DControl.CommandCenter.PartGroup : null), pProjectionType);
        }

        /// <summary>
        /// Clears the selection, the tree highlight, the transformer and the section selection
        /// together; does nothing without a model.
        /// </summary>
        public void UnSelectParts()
        {
            if (this.partGroup != null) {
                this.partGroup.Selected = false;
                this.renderState.cvx.ParentControl.ShowSelectedModelNode(null, this.partGroup.ᐁ());
                if (this.partTransformer != null)
                {
                    this.partTransformer.ᐃ();
                    this.partTransformer = null;
                }
                this.renderState.CrossSectionManager.Deselect();
                this.InvalidateAll();
            }
        }

        /// <summary>
        /// Releases every renderer first. ReleaseGraphics removes each one from the set, which ends
        /// the loop, and calls Dispose from inside when the last one goes. Each scene mesh is then
        /// disposed, and partGroup is nulled, so the next LoadParts rebuilds from scratch.
        /// </summary>
        public void Dispose()
        {
            while (this.renderers.Count > 0) {
                this.ReleaseGraphics(this.renderers.First(), true);
            }
            if (this.orbitCenterIndicator != null) {
                this.orbitCenterIndicator.Dispose();
            }
            if (this.ucsGroup != null) {
                this.ucsGroup.Dispose();
            }
            this.ucsGroup = null;
            if (this.markupIndicator != null) {
                this.markupIndicator.Dispose();
            }
            this.markupIndicator = null;
            if (this.loadingText != null) {
                this.loadingText.Dispose();
            }
            this.loadingText = null;
            if (this.partGroup != null) {
                this.partGroup.Dispose();
            }
            this.partGroup = null;
            if (this.selectBoxMesh != null) {
                this.selectBoxMesh.Dispose();
            }
            this.selectBoxMesh = null;
            if (this.selectShapeMesh != null) {
                this.selectShapeMesh.Dispose();
            }
            this.selectShapeMesh = null;
            if (this.partTransformer != null)
            {
                this.partTransformer.ᐃ();
            }
            this.partTransformer = null;
        }

        /// <summary>
        /// Frees one renderer's graphics for every scene part under loadLock. If this is the last
        /// renderer and a view is current, the view state is first saved into savedView, so a later
        /// load can restore it. The axis triad and loading text are released only when the renderer
        /// is being removed. With pRemoveRenderer, the renderer leaves the set and any of the cvx,
        /// cvw and cvy slots it held; an empty set disposes the scene.
        /// </summary>
        public void ReleaseGraphics(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer pRenderer, bool pRemoveRenderer = true)
        {
            lock (this.loadLock)
            {
                if (pRemoveRenderer && this.renderers.Count == 1 && this.renderState.CurrentView != null) {
                    this.savedView = this.renderState.BuildView3D(this.partGroup);
                }
                this.renderState.CrossSectionManager.ReleaseGraphics();
                if (pRemoveRenderer) {
                    if (this.ucsGroup != null) {
                        this.ucsGroup.ReleaseGraphics(pRenderer);
                    }
                    if (this.loadingText != null) {
                        this.loadingText.ReleaseGraphics(pRenderer);
                    }
                }
                if (this.orbitCenterIndicator != null) {
                    this.orbitCenterIndicator.ReleaseGraphics(pRenderer);
                }
                if (this.markupIndicator != null) {
                    this.markupIndicator.ReleaseGraphics(pRenderer);
                }
                if (this.selectBoxMesh != null) {
                    this.selectBoxMesh.ReleaseGraphics(pRenderer);
                }
                if (this.selectShapeMesh != null) {
                    this.selectShapeMesh.ReleaseGraphics(pRenderer);
                }
                if (this.partGroup != null) {
                    this.partGroup.ReleaseGraphics(pRenderer);
                }
                if (pRemoveRenderer) {
                    lock (this.renderers) {
                        this.renderers.Remove(pRenderer);
                    }
                    // Compared as object references, so no overloaded equality on the renderer
                    // type takes part.
                    if ((object)this.renderState.cvx == (object)pRenderer) {
                        this.renderState.cvx = null;
                    }
                    if ((object)this.renderState.cvw == (object)pRenderer) {
                        this.renderState.cvw = null;
                    }
                    if ((object)this.renderState.cvy == (object)pRenderer) {
                        this.renderState.cvy = null;
                    }
                    if (this.renderers.Count == 0) {
                        this.Dispose();
                    }
                }
            }
        }

        internal void ZoomToAll()
        {
            this.ZoomToParts(null);
            this.InvalidateAll();
        }

        internal void CenterOn(BBVector3 point)
        {
            this.renderState.ᐁ(point);
            this.animationEngine.StartViewTransition(false);
            this.InvalidateAll();
        }

        /// <summary>
        /// Sets the target state with a ᐁ overload and then moves to it with
        /// StartViewTransition(false); CenterOn and FocusOnParts follow the same pattern.
        /// </summary>
        internal void ZoomToParts(List<DradeZa.PDFGraphics3D.APart3D> parts)
        {
            this.renderState.ᐁ(parts, 1f);
            this.animationEngine.StartViewTransition(false);
            this.InvalidateAll();
        }

        internal void FocusOnParts(List<DradeZa.PDFGraphics3D.APart3D> parts)
        {
            this.renderState.ᐁ(parts);
            this.animationEngine.StartViewTransition(false);
            this.InvalidateAll();
        }

        /// <summary>
        /// Hit-tests the markup markers at a screen point. The cursor, LastOverMarkupView and
        /// invalidation change only when the hover state or the hovered marker's InternalName
        /// changes. While over a marker it can show the view's ExternalName 16 pixels right and 32
        /// up, and with pGoToView it switches to that view and selects its node. Returns true only
        /// when over a marker with pGoToView set; OnMouseUp uses that to skip part selection.
        /// </summary>
        public bool CheckOverMarkup2D(Point pScreenPoint, bool pGoToView, bool pToolTip)
        {
            if (this.annotation == null || this.partGroup == null || !PreferenceKeg.Annotation3DShowMarkupIndicators) {
                return false;
            }
            DradeZa.PDFGraphics3D.View3D markupView = null;
            this.renderState.ᐁ(this.markupIndicator, pScreenPoint, out markupView);
            bool isOver = !(markupView == null);
            if ((isOver != this.overMarkup ? true : isOver && this.overMarkupName != markupView.InternalName)) {
                if (isOver) {
                    this.LastOverMarkupView = markupView;
                    this.overMarkupName = markupView.InternalName;
                    this.renderState.cvx.ParentControl.Cursor = System.Windows.Forms.Cursors.Hand;
                }
                else {
                    this.LastOverMarkupView = null;
                    this.overMarkupName = null;
                    this.renderState.cvx.ParentControl.Cursor = System.Windows.Forms.Cursors.Default;
                }
                this.overMarkup = !(markupView == null);
                this.InvalidateAll();
            }
            if (isOver) {
                if (pToolTip) {
                    this.renderState.cvx.ParentControl.ShowToolTip(this.LastOverMarkupView.ExternalName, pScreenPoint.X + 16, pScreenPoint.Y - 32);
                }
                if (pGoToView) {
                    this.SetAsCurrentView(this.LastOverMarkupView, this.partGroup, true);
                    this.renderState.cvx.ParentControl.SelectViewNode(this.LastOverMarkupView);
                    this.InvalidateAll();
                }
            }
            if (isOver) {
                return pGoToView;
            }
            return false;
        }

        /// <summary>
        /// Calls ᐁ(false) on the projection only when a model exists; invalidation happens either
        /// way when requested.
        /// </summary>
        public void UpdateProjection(bool pInvalidate = true)
        {
            if (this.renderState != null && this.partGroup != null) {
                this.renderState.Projection.ᐁ(false);
            }
            if (pInvalidate) {
                this.InvalidateAll();
            }
        }

        /// <summary>
        /// Applies a position string to the render state and returns whether the view, projection,
        /// lighting or render mode changed. Lighting changes are also pushed to each renderer. With
        /// pAnimate the previous state is saved first and a transition is started; otherwise the
        /// renderers are only invalidated. Without a model it returns false.
        /// </summary>
        public bool Apply3DPosition(string p3DPosition, bool pAnimate)
        {
            if (this.renderState != null && this.partGroup != null) {
                if (pAnimate) {
                    this.renderState.SavePrevious();
                }
                this.RenderState.Apply3DPosition(this.renderState.cvy.ParentControl, p3DPosition, out bool viewChanged, out bool lightingChanged, out bool projectionChanged, out bool renderModeChanged);
                bool changed = false;
                if (viewChanged) {
                    changed = true;
                }
                if (projectionChanged) {
                    changed = true;
                }
                if (lightingChanged) {
                    foreach (Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer in this.renderers) {
                        renderer.UpdateLighting(this.renderState.LightingMode);
                    }
                    changed = true;
                }
                if (renderModeChanged) {
                    changed = true;
                }
                if (pAnimate) {
                    this.animationEngine.StartViewTransition(false);
                }
                else {
                    this.InvalidateAll();
                }
                return changed;
            }
            return false;
        }

        /// <summary>
        /// Clears the manual nodes and fills the tree from the model. Returns true only when a
        /// model exists; an exception is reported and gives false.
        /// </summary>
        internal bool BuildNodeTree(TLView treeView)
        {
            bool result;
            try {
                treeView.ClearManualNodes(false);
                if (this.partGroup != null) {
                    this.partGroup.BuildNodeTree(treeView);
                }
                if (this.partGroup == null) {
                    result = false;
                }
                else {
                    result = true;
                }
            }
            catch (Exception exception) {
                PDFUtil.Report.Err(exception);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Makes this renderer cvy, advances the animation one step and takes its view and
        /// projection. From these it derives the frame's view-volume planes, the world size of a
        /// pixel step at the near and far depths, and the camera position and direction in world
        /// space.
        /// </summary>
        private void PrepareFrame(Mirilix.Framework.View.BB3D.Renderers.A3DRenderer renderer)
        {
            if (this.renderState == null) {
                this.renderState = new RenderState3D(this);
            }
            this.renderState.cvy = renderer;
            this.animationEngine.Step();
            this.renderState.View = this.animationEngine.ActiveView;
            this.renderState.Projection.Matrix = this.animationEngine.Projection;
            this.renderState.Projection.MatrixUCS = this.renderState.Projection.ooh();
            this.renderState.ViewVolumePlanes = Mirilix.Framework.View.BB3D.CommandCenter3D.BuildViewVolumePlanes(this.renderState.View, this.renderState.Projection.Matrix);
            int _X = this.renderState.cvy.X;
            int _Y = this.renderState.cvy.Y;
            int _Width = this.renderState.cvy.Width;
            int _Height = this.renderState.cvy.Height;
            float _MinZ = this.renderState.cvy.MinZ;
            float _MaxZ = this.renderState.cvy.MaxZ;
            BBMatrix44 viewProjection = this.renderState.View * this.renderState.Projection.Matrix;
            // Pixel step is min(width, height)/400, but at least 1, so 1200 by 800 gives 2 and 300
            // by 300 gives 1. Two points that far apart are unprojected at MinZ to give
            // PixelWidthMin, and in perspective at MaxZ to give PixelWidthMax. Orthographic uses
            // one value for both, since pixel size does not change with depth there.
            float pixelStep = Math.Max(1f, (float)Math.Min(_Width, _Height) / 400f);
            BBVector3 nearOrigin = BBVector3.Unproject(new BBVector3(0, 0, _MinZ), _X, _Y, _Width, _Height, _MinZ, _MaxZ, viewProjection);
            BBVector3 nearStep = BBVector3.Unproject(new BBVector3(0, (double)pixelStep, _MinZ), _X, _Y, _Width, _Height, _MinZ, _MaxZ, viewProjection);
            this.renderState.PixelWidthMin = (nearOrigin - nearStep).Length();
            if (this.RenderState.Projection.Type == Projection3D.ProjectionTypeEnum.Perspective) {
                BBVector3 farOrigin = BBVector3.Unproject(new BBVector3(0, 0, _MaxZ), _X, _Y, _Width, _Height, _MinZ, _MaxZ, viewProjection);
                BBVector3 farStep = BBVector3.Unproject(new BBVector3(0, (double)pixelStep, _MaxZ), _X, _Y, _Width, _Height, _MinZ, _MaxZ, viewProjection);
                this.renderState.PixelWidthMax = (farOrigin - farStep).Length();
            } else {
                this.renderState.PixelWidthMax = this.renderState.PixelWidthMin;
            }
            BBMatrix44 inverseView = BBMatrix44.Invert(this.renderState.View);
            // The camera origin and its +Z axis are taken to world space with the inverse view.
            this.renderState.CameraWorldPos = BBVector3.TransformCoordinate(BBVector3.Zero, ref inverseView);
            this.renderState.CameraWorldDir = BBVector3.TransformNormal(BBVector3.UnitZ, ref inverseView);
        }

        /// <summary>
        /// Builds four side planes of the view volume from sums and differences of the fourth
        /// column of view times projection with the first and second columns. No near or far plane
        /// is built, and the coefficients are used without normalizing.
        /// </summary>
        private static BBPlane[] BuildViewVolumePlanes(BBMatrix44 view, BBMatrix44 projection)
        {
            BBMatrix44 m = view * projection;
            return new BBPlane[] { new BBPlane(m[0, 3] - m[0, 0], m[1, 3] - m[1, 0], m[2, 3] - m[2, 0], m[3, 3] - m[3, 0]), new BBPlane(m[0, 3] + m[0, 0], m[1, 3] + m[1, 0], m[2, 3] + m[2, 0], m[3, 3] + m[3, 0]), new BBPlane(m[0, 3] + m[0, 1], m[1, 3] + m[1, 1], m[2, 3] + m[2, 1], m[3, 3] + m[3, 1]), new BBPlane(m[0, 3] - m[0, 1], m[1, 3] - m[1, 1], m[2, 3] - m[2, 1], m[3, 3] - m[3, 1]) };
        }

        /// <summary>
        /// Turns on bounding-box drawing on the group and draws the unsorted list from the last
        /// RenderParts call. Then, for each visible part in the group, it calls ᐁ(state) on meshes
        /// and ᐁ(1, state) on selected parts.
        /// </summary>
        internal void DrawBoundingBoxes(RenderState3D state)
        {
            if (this.partGroup != null) {
                this.partGroup.DoDrawBoundingBox(true);
                this.DrawParts(1, state, this.unsortedParts);
                foreach (DradeZa.PDFGraphics3D.APart3D part in this.partGroup) {
                    if (!part.Visible) {
                        continue;
                    }
                    if (part is DradeZa.PDFGraphics3D.Part3DMesh) {
                        (part as DradeZa.PDFGraphics3D.Part3DMesh).ᐁ(state);
                    }
                    if (!part.Selected) {
                        continue;
                    }
                    part.ᐁ(1, state);
                }
            }
        }

        /// <summary>
        /// With AutoReset false the timer has stopped by the time Elapsed fires. A continuing
        /// camera drag restarts it, so InteractionCamera keeps the stored up axis; otherwise it
        /// stays stopped.
        /// </summary>
        private void OnCameraTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (!this.cameraDragging) {
                (sender as System.Timers.Timer).Stop();
            }
            else {
                (sender as System.Timers.Timer).Start();
            }
        }

        /// <summary>
        /// PitchOnly zeroes the horizontal delta and RotationOnly the vertical delta in the
        /// interaction methods.
        /// </summary>
        private enum FixDirectionEnum
        {
            None,
            PitchOnly,
            RotationOnly
        }

        /// <summary>
        /// Sphere and Cube are chosen in InterationMultiSelect; None means no shape drag is in
        /// progress.
        /// </summary>
        private enum MultiSelectShape
        {
            Sphere,
            Cube,
            None
        }
    }
}
