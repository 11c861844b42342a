/*
 * Wraps one Scene3D and relays its events under the same shapes, sometimes after updating local
 * state first. The constructor attaches handlers to ten scene events and to the animation engine's
 * AnimationFinished event, and Dispose detaches the same set. Camera commands such as
 * Apply3DPosition, Scale and CenterPoint pass WorldSelectMesh and PartsBeingTransformed to the
 * render state, then either start a view transition or invalidate the scene. The selection list
 * recorded from PartSelected feeds those commands only while TransformerEnabled is true. The
 * spin-mode flag links OnViewSelected to OnAnimationEnd across a view transition.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Logger;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Animation;
using static DradeZa.PDFGraphics3D.Lighting3D;
using static DradeZa.PDFGraphics3D.Projection3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    public class GlobalSceneContext
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; nearly every member here reads or
        /// forwards to it.
        /// </summary>
        private Scene3D _scene;
        private ILogger _logger;
        /// <summary>
        /// Set by OnViewSelected when the scene asked for an upright view, then read and cleared by
        /// OnAnimationEnd.
        /// </summary>
        private bool _wasInSpinMode;
        /// <summary>
        /// Gates whether the recorded selection is handed to camera operations through
        /// PartsBeingTransformed.
        /// </summary>
        private bool _transformationEnabled;
        /// <summary>
        /// Holds the same list object the scene passed to PartSelected, not a copy, so the in-place
        /// Clear in OnPartSelectionCleared empties that shared list.
        /// </summary>
        List<SceneNode> _selectedParts;
        /// <summary>
        /// True only once the scene has loaded SceneData.
        /// </summary>
        public bool Initialized
        {
            get { return _scene?.SceneData != null; }
        }
        /// <summary>
        /// True while either selection mesh is assigned; both are public fields that this class
        /// only reads, forwards and releases graphics from.
        /// </summary>
        public bool IsMidSelectionInteraction
        {
            get { return SelectMesh != null || WorldSelectMesh != null; }
        }

        public event Action PartsReset;

        public SceneNode SelectMesh;

        /// <summary>
        /// Passed to every render-state camera operation and to UpdateProjection.
        /// </summary>
        public SceneNode WorldSelectMesh;

        public bool WasInSpinMode
        {
            get
            {
                return _wasInSpinMode;
            }
            set
            {
                _wasInSpinMode = value;
            }
        }
        /// <summary>
        /// Throws ArgumentException on a null scene; the logger is stored without a check.
        /// </summary>
        public GlobalSceneContext(Scene3D scene, ILogger logger)
        {
            if (scene == null)
            {
                throw new ArgumentException("Scene cannot be null");
            }
            _scene = scene;
            _logger = logger;
            _selectedParts = new List<SceneNode>();
            _wasInSpinMode = false;
            _transformationEnabled = false;

            // Each subscription here has a matching removal in Dispose; adding one without its
            // removal leaves the scene holding this wrapper and invoking it after disposal.
            _scene.RenderMetaStateChanged += OnRenderMetaStateChanged;
            _scene.RenderViewProjectionChanged += OnRenderViewProjectionChanged;
            _scene.ViewSelected += OnViewSelected;
            _scene.PartEdited += OnPartEdited;
            _scene.ReleasingGraphics += OnReleasingGraphics;
            _scene.CrossSectionActivated += OnCrossSectionActivated;
            _scene.CrossSectionUpdated += OnCrossSectionUpdated;
            _scene.CrossSectionReset += OnCrossSectionReset;
            _scene.PartSelected += OnPartSelected;
            _scene.PartSelectionCleared += OnPartSelectionCleared;
            AnimationEngine.AnimationFinished += OnAnimationEnd;
        }
        /// <summary>
        /// Only detaches the handlers attached in the constructor; the wrapped scene itself is not
        /// disposed.
        /// </summary>
        internal void Dispose()
        {
            _scene.RenderMetaStateChanged -= OnRenderMetaStateChanged;
            _scene.RenderViewProjectionChanged -= OnRenderViewProjectionChanged;
            _scene.ViewSelected -= OnViewSelected;
            _scene.PartEdited -= OnPartEdited;
            _scene.ReleasingGraphics -= OnReleasingGraphics;
            _scene.CrossSectionActivated -= OnCrossSectionActivated;
            _scene.CrossSectionUpdated -= OnCrossSectionUpdated;
            _scene.CrossSectionReset -= OnCrossSectionReset;
            _scene.PartSelected -= OnPartSelected;
            _scene.PartSelectionCleared -= OnPartSelectionCleared;
            AnimationEngine.AnimationFinished -= OnAnimationEnd;
        }

        public event Action<SectionPlane, A3DRenderer, SceneNode, CrossSectionManager.CrossSectionType> CrossSectionActivated;
        private void OnCrossSectionActivated(SectionPlane pCrossSection, A3DRenderer pRenderer, SceneNode pParts, CrossSectionManager.CrossSectionType pMode)
        {
            CrossSectionActivated?.Invoke(pCrossSection, pRenderer, pParts, pMode);
        }
        
        public event Action<SectionPlane, CrossSectionManager.UpdateType, BBVector3, float> CrossSectionUpdated;
        private void OnCrossSectionUpdated(SectionPlane section, CrossSectionManager.UpdateType type, BBVector3 direction, float magnitude)
        {
            CrossSectionUpdated?.Invoke(section, type, direction, magnitude);
        }

        public event Action<SectionPlane> CrossSectionReset;
        private void OnCrossSectionReset(SectionPlane section)
        {
            CrossSectionReset?.Invoke(section);
        }

        public bool SectionPlaneEnabled
        {
            // CurrentType holds one value, so at most one of SectionPlaneEnabled and
            // SectionBoxEnabled is true at a time.
            get { return RenderState?.CrossSectionManager != null && RenderState.CrossSectionManager.IsCrossSectionEnabled && RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane; }
        }

        public bool SectionBoxEnabled
        {
            get { return RenderState?.CrossSectionManager != null && RenderState.CrossSectionManager.IsCrossSectionEnabled && RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionBox; }
        }

        /// <summary>
        /// Does nothing without a cross-section manager or part group; the plane is placed at the
        /// centre of the part group's world bounding box, then the projection is refreshed and
        /// listeners are notified.
        /// </summary>
        public void EnableSectionPlane(bool pEnable)
        {
            if (RenderState?.CrossSectionManager != null && PartGroup != null)
            {
                RenderState.CrossSectionManager.EnableSectionPlane(PartGroup.WorldBB.Center, pEnable);
                UpdateProjection();
                RenderMetaStateChanged?.Invoke();
            }
        }
        /// <summary>
        /// Same flow as EnableSectionPlane, but the box is given the whole world bounding box
        /// rather than its centre.
        /// </summary>
        public void EnableSectionBox(bool pEnable)
        {
            if (RenderState?.CrossSectionManager != null && PartGroup != null)
            {
                RenderState.CrossSectionManager.EnableSectionBox(PartGroup.WorldBB, pEnable);
                UpdateProjection();
                RenderMetaStateChanged?.Invoke();
            }
        }

        public AnimationEngine AnimationEngine
        {
            get { return _scene.AnimationEngine; }
        }

        /// <summary>
        /// Recomputes accurate part-group bounds, then re-arms MakeUprightView only if the
        /// transition began in spin mode and the final view still keeps Z upright; the next
        /// OnViewSelected turns that back into WasInSpinMode.
        /// </summary>
        private void OnAnimationEnd(BBMatrix44 pViewMatrix, BBMatrix44 pProjectionMatrix)
        {
            if (PartGroup != null) PartGroup.UpdateBB(APart3D.BBUpdateMode.Accurate, false, true);
            if (WasInSpinMode && ViewHasZVerticallyAligned(pViewMatrix * pProjectionMatrix))
            {
                BB3DNavigate = Annotation3D.BB3DNavigateType.MakeUprightView;
            }

            WasInSpinMode = false;
            _scene.IsAnimatingParts = false;
        }
        public void AlignCameraWithCuttingPlane()
        {
            RenderState.AlignCameraWithCuttingPlane(WorldSelectMesh, PartsBeingTransformed);
            if (AnimationEngine != null) AnimationEngine.StartViewTransition(pViewSelected: false);
        }

        public void FitModel()
        {
            FitParts(null);
            InvalidateAll();
        }
        public void CenterPoint(BBVector3 pPoint)
        {
            RenderState.CenterPoint(pPoint, WorldSelectMesh, PartsBeingTransformed);
            AnimationEngine.StartViewTransition(pViewSelected: false);
            InvalidateAll();
        }
        /// <summary>
        /// Transforms the unit Z direction, so translation is ignored, and tests only its X
        /// component against 0.001; with an identity matrix Z stays (0,0,1) and the result is true,
        /// while a 90-degree turn about Y moves Z onto X and gives false.
        /// </summary>
        public bool ViewHasZVerticallyAligned(BBMatrix44 viewProj)
        {
            return Math.Abs(BBVector3.TransformNormal(BBVector3.UnitZ, viewProj).X) < 0.001;
        }
        /// <summary>
        /// Returns false when there is no render state or part group; otherwise it returns true if
        /// any of the four change flags is set.
        /// </summary>
        public bool Apply3DPosition(string p3DPosition, bool pAnimate)
        {
            if (RenderState != null && PartGroup != null)
            {
                // Saving the previous state first gives the transition a starting point to animate
                // from.
                if (pAnimate) RenderState.SavePrevious();
                bool positionChange;
                bool lightingChange;
                bool backgroundChange;
                bool propertiesChange;
                RenderState.Apply3DPosition(p3DPosition, WorldSelectMesh, PartsBeingTransformed,
                    out positionChange, out lightingChange, out backgroundChange, out propertiesChange);
                bool needRedraw = false;
                if (positionChange) needRedraw = true;

                if (backgroundChange) needRedraw = true;

                // A lighting change is pushed to each renderer, because the position string alone
                // does not redraw them with the new mode.
                if (lightingChange)
                {
                    foreach (var r in _scene.RenderersCopy) r.UpdateLighting(RenderState.LightingMode);
                    needRedraw = true;
                }
                if (propertiesChange) needRedraw = true;

                // The scene is redrawn or animated whether or not anything changed; the return
                // value only reports change.
                if (pAnimate) AnimationEngine.StartViewTransition(pViewSelected: false);
                else InvalidateAll();
                return needRedraw;
            }
            return false;
        }
        // Create contexts and persist until closed by view
        private HashSet<VisibleSceneContext> _displayContexts = new HashSet<VisibleSceneContext>();
        /// <summary>
        /// Each call builds a new context for the renderer and keeps it in the set until
        /// DestroyVisibleContext is called with it.
        /// </summary>
        public VisibleSceneContext GenerateViewContext(A3DRenderer renderer, bool startingInFocus, Func<bool> viewIsVisible)
        {
            var context = new VisibleSceneContext(this, renderer, startingInFocus, viewIsVisible);
            _displayContexts.Add(context);
            return context;
        }

        /// <summary>
        /// Disposes the context before dropping it from the set.
        /// </summary>
        public void DestroyVisibleContext(VisibleSceneContext context)
        {
            context.Dispose();
            _displayContexts.Remove(context);
        }

        public void ApplyAnn3DMigration(Annotation3D pAnn3D)
        {
            _scene.ApplyAnn3DMigration(pAnn3D);
        }

        /// <summary>
        /// Only raises PartsSelected; neither the recorded selection nor the scene's selection is
        /// changed here.
        /// </summary>
        public void SelectParts(IEnumerable<SceneNode> parts)
        {
            PartsSelected?.Invoke(parts);
        }

        /// <summary>
        /// Listeners are notified only when the value actually changes, so repeating the same value
        /// raises nothing.
        /// </summary>
        public bool TransformerEnabled
        {
            get { return _transformationEnabled; }
            set
            {
                if (value != _transformationEnabled)
                {
                    _transformationEnabled = value;
                    RenderMetaStateChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// When disabled, each read returns a new empty list, so camera operations see no parts as
        /// being transformed.
        /// </summary>
        private IEnumerable<SceneNode> PartsBeingTransformed
        {
            get { return TransformerEnabled ? _selectedParts : new List<SceneNode>(); }
        }

        public event Action<IEnumerable<SceneNode>> PartsSelected;
        public event Scene3D.Handle3DPartSelected PartSelected;
        /// <summary>
        /// Records the selection before relaying, so handlers of PartSelected already see it
        /// through PartsBeingTransformed.
        /// </summary>
        private void OnPartSelected(SceneNode pPart, List<SceneNode> pSelectedParts, BBPoint pScreenPoint, BBVector3 pClickedPoint, bool pRightClick)
        {
            _selectedParts = pSelectedParts;
            PartSelected?.Invoke(pPart, pSelectedParts, pScreenPoint, pClickedPoint, pRightClick);
        }

        public event Action PartSelectionCleared;
        private void OnPartSelectionCleared()
        {
            _selectedParts.Clear();
            PartSelectionCleared?.Invoke();
        }

        public void SetActiveRenderer(A3DRenderer pRenderer)
        {
            if (RenderState != null) RenderState.ActiveRenderer = pRenderer;
        }

        public void SetSelectedRenderer(A3DRenderer pRenderer)
        {
            if (RenderState != null) RenderState.SelectedRenderer = pRenderer;
        }

        /// <summary>
        /// Pushes the render state's current lighting mode to each renderer.
        /// </summary>
        public void UpdateLighting()
        {
            foreach (var r in _scene.RenderersCopy) r.UpdateLighting(RenderState.LightingMode);
        }

        public void SetLightingMode(Lighting3DEnum pMode)
        {
            if (RenderState != null)
            {
                RenderState.LightingMode = pMode;
                UpdateLighting();
            }
        }

        /// <summary>
        /// Pushes the render state to the renderers before the optional reload of the current view,
        /// then redraws.
        /// </summary>
        public void UpdateCurrentView(bool pUpdateView)
        {
            _logger.Debug("Scene3DWrapper", "updatecurrentview");
            UpdateRenderers();
            if (pUpdateView && RenderState != null)
            {
                RenderState.LoadView(RenderState.CurrentView);
            }
            InvalidateAll();
        }

        /// <summary>
        /// Consumes a pending MakeUprightView request by resetting the scene's navigation to None
        /// and recording it in WasInSpinMode, so OnAnimationEnd can restore it; markups are always
        /// switched on before the event is relayed.
        /// </summary>
        private void OnViewSelected(Annotation3D pAnnotation3D, View3D view, bool pTransition, bool settleOnMarkup)
        {
            UpdateRenderers();
            if (_scene.BB3DNavigate == Annotation3D.BB3DNavigateType.MakeUprightView)
            {
                _scene.BB3DNavigate = Annotation3D.BB3DNavigateType.None;
                WasInSpinMode = true;
            }
            else
            {
                WasInSpinMode = false;
            }
            if (AnimationEngine != null && pTransition)
            {
                AnimationEngine.StartViewTransition(pViewSelected: true);
            }
            _scene.ShowMarkups = true;
            ViewSelected?.Invoke(pAnnotation3D, view, pTransition, settleOnMarkup);
        }

        private void UpdateRenderers()
        {
            foreach (var r in _scene.RenderersCopy) r.UpdateState(RenderState);
        }

        public event Action<Annotation3D, View3D, bool, bool> ViewSelected;

        /// <summary>
        /// Passes null where other camera operations pass PartsBeingTransformed.
        /// </summary>
        public void RevealParts(List<SceneNode> pSelectedParts)
        {
            RenderState.RevealParts(pSelectedParts, WorldSelectMesh, null);
            AnimationEngine.StartViewTransition(pViewSelected: false);
            InvalidateAll();
        }

        /// <summary>
        /// Order matters: parts are reset, bounds recomputed, listeners told, and only then is the
        /// cross-section snapped to the new bounds and invalidated, so it fits the reset geometry.
        /// </summary>
        public void ResetParts()
        {
            if (PartGroup != null)
            {
                PartGroup.Reset(true, false);
                PartGroup.UpdateBB(APart3D.BBUpdateMode.Accurate, false, true);
                PartsReset?.Invoke();
                RenderState?.CrossSectionManager?.SnapToMaxOffset(PartGroup.WorldBB);
                RenderState?.CrossSectionManager?.Invalidate();
                InvalidateAll();
            }
        }

        /// <summary>
        /// Resets only the listed parts but recomputes bounds for the whole group; a null list does
        /// nothing at all.
        /// </summary>
        public void ResetParts(List<SceneNode> pParts)
        {
            if (pParts != null)
            {
                foreach (SceneNode part in pParts)
                    part.Reset(true, false);
                PartGroup.UpdateBB(APart3D.BBUpdateMode.Accurate, false, true);

                PartsReset?.Invoke();
                RenderState?.CrossSectionManager?.SnapToMaxOffset(PartGroup.WorldBB);
                RenderState?.CrossSectionManager?.Invalidate();

                InvalidateAll();
            }
        }
        /// <summary>
        /// Saves the previous state, and falls back to an empty bounding box when no part group is
        /// loaded.
        /// </summary>
        public void SetProjectionType(ProjectionTypeEnum pProjectionType)
        {
            RenderState.SavePrevious();
            var bb = PartGroup?.WorldBB ?? BBBoundingBox.Empty;
            RenderState.Projection.SetProjectionType(bb, pProjectionType);
            RenderMetaStateChanged?.Invoke();
        }

        /// <summary>
        /// Static, so one subscription hears preference changes made through any instance; the four
        /// setters below raise it only when a value actually changes.
        /// </summary>
        public static event Action Annotation3DPreferenceChanged;
        /// <summary>
        /// Markup indicators and occlusion autohide change what is drawn, so those two setters also
        /// redraw; the toolbar and zoom-on-selection setters do not.
        /// </summary>
        public void SetShowMarkupIndicator(bool show)
        {
            if (APreferences.Keg.Annotation3DShowMarkupIndicators != show)
            {
                APreferences.Keg.Annotation3DShowMarkupIndicators = show;
                InvalidateAll();
                Annotation3DPreferenceChanged?.Invoke();
            }
        }
        public void SetHoverBarEnabled(bool enabled)
        {
            if (APreferences.Keg.Annotation3DShowToolbar != enabled)
            {
                APreferences.Keg.Annotation3DShowToolbar = enabled;
                Annotation3DPreferenceChanged?.Invoke();
            }
        }
        public void SetAutohideOcclusions(bool enabled)
        {
            if (APreferences.Keg.Annotation3DAutohideOcclusions != enabled)
            {
                APreferences.Keg.Annotation3DAutohideOcclusions = enabled;
                InvalidateAll();
                Annotation3DPreferenceChanged?.Invoke();
            }
        }

        public void SetZoomOnSelection(bool enabled)
        {
            if (APreferences.Keg.Annotation3DZoomOnSelection != enabled)
            {
                APreferences.Keg.Annotation3DZoomOnSelection = enabled;
                Annotation3DPreferenceChanged?.Invoke();
            }
        }

        /// <summary>
        /// Orthographic projections are multiplied by one plus the value, so 0.1 gives a factor of
        /// 1.1; perspective views zoom by the negated, scaled value, so 0.1 with a factor of 2
        /// gives -0.2; other projection types are ignored.
        /// </summary>
        public void Scale(float scaleValue, float persectiveScaleFactor, bool pChangeCenterDistance)
        {
            switch (RenderState.Projection.Type)
            {
                case ProjectionTypeEnum.Orthographic:
                    RenderState.ScaleProjection(1.0f + scaleValue, WorldSelectMesh, PartsBeingTransformed);
                    break;
                case ProjectionTypeEnum.Perspective:
                    RenderState.ScaledZoom(-scaleValue * persectiveScaleFactor, pChangeCenterDistance, WorldSelectMesh, PartsBeingTransformed);
                    break;
            }
        }

        public void SetAsCurrentView(View3D pView3D, bool pDoAnnotation3DUpdateView = true)
        {
            _scene.SetAsCurrentView(pView3D, pDoAnnotation3DUpdateView);
        }
        public void UpdateProjection(bool pInvalidate = true)
        {
            _scene.UpdateProjection(WorldSelectMesh, PartsBeingTransformed);
        }

        public bool InitScene(A3DRenderer pRenderer, bool pToBitmap, bool pLoadOnThread)
        {
            return _scene.InitScene(pRenderer, pToBitmap, pLoadOnThread);
        }

        public void OnSelectNavigation(bool pAnimate)
        {
            _scene.OnSelectNavigation(pAnimate);
        }

        public void InvalidateAll()
        {
            _scene.InvalidateAll();
        }

        public bool CrossSectionEnabled
        {
            get { return _scene.CrossSectionEnabled; }
            set { _scene.CrossSectionEnabled = value; }
        }

        public void ReleaseGraphics(A3DRenderer pRenderer, bool pRemoveRenderer = true)
        {
            _scene.ReleaseGraphics(pRenderer, pRemoveRenderer);
        }
        public event Action<A3DRenderer> ReleasingGraphics;
        /// <summary>
        /// Releases the selection meshes' graphics for that renderer before relaying, so listeners
        /// run after those meshes have let go.
        /// </summary>
        private void OnReleasingGraphics(A3DRenderer renderer)
        {
            SelectMesh?.ReleaseGraphics(renderer);
            WorldSelectMesh?.ReleaseGraphics(renderer);
            ReleasingGraphics?.Invoke(renderer);
        }

        public void CenterParts(List<SceneNode> pSelectedParts)
        {
            _scene.CenterParts(pSelectedParts, WorldSelectMesh, PartsBeingTransformed);
        }

        public void FitParts(List<SceneNode> pSelectedParts)
        {
            _scene.FitParts(pSelectedParts, WorldSelectMesh, PartsBeingTransformed);
        }
        public void Render(A3DRenderer pRenderer, bool pToImage,
            bool isMidTransform = false, System.Action renderUI = null, System.Action renderOverlay = null,
            Action<SectionPlane, RenderState3D> drawCSTransformer = null)
        {
            _scene.Render(pRenderer, pToImage, isMidTransform, renderUI, renderOverlay, drawCSTransformer);
        }

        public event Action<SceneNode> PartEdited;
        private void OnPartEdited(SceneNode obj)
        {
            PartEdited?.Invoke(obj);
        }

        public void UnSelectParts()
        {
            _scene.UnSelectParts();
        }

        public void SelectPart(BBPoint screenPoint, bool pRightClick, bool ctrlDown, bool pShiftDown, bool pAltDown)
        {
            _scene.SelectPart(screenPoint, pRightClick, ctrlDown, pShiftDown, pAltDown);
        }

        public bool IsDisposed
        {
            get { return _scene.IsDisposed; }
        }

        public bool ShowRotationCenter
        {
            get { return _scene.ShowRotationCenter; }
            set { _scene.ShowRotationCenter = value; }
        }

        public void CheckOverMarkupIndicator(BBPoint point, out View3D view)
        {
            _scene.CheckOverMarkupIndicator(point, out view);
        }
        public List<Light3D> ArtWorkLights
        {
            get { return _scene.ArtWorkLights; }
        }

        public SceneNode PartGroup
        {
            get { return _scene.PartGroup; }
        }

        public RenderState3D RenderState
        {
            get { return _scene.RenderState; }
        }

        public Annotation3D Annotation3D
        {
            get { return _scene.Annotation3D; }
        }

        public bool IsReadOnly
        {
            get { return _scene.IsReadOnly; }
        }
        public Annotation3D.BB3DNavigateType BB3DNavigate
        {
            get { return _scene.BB3DNavigate; }
            set { _scene.BB3DNavigate = value; }
        }

        public bool ShowMarkups
        {
            get { return _scene.ShowMarkups; }
            set { _scene.ShowMarkups = value; }
        }

        /// <summary>
        /// Raised when relayed from the scene and also directly by the section toggles,
        /// TransformerEnabled and SetProjectionType.
        /// </summary>
        public event Action RenderMetaStateChanged;
        public event Action RenderViewProjectionChanged;

        private void OnRenderMetaStateChanged()
        {
            RenderMetaStateChanged?.Invoke();
        }

        private void OnRenderViewProjectionChanged()
        {
            RenderViewProjectionChanged?.Invoke();
        }
    }
}
