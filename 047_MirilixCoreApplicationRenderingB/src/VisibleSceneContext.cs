/*
 * Holds one state object for each BB3DState value and forwards focus, selectability,
 * view-selection, preference, model-load, build-error and bounds events to whichever state is
 * active. Transition3DState switches states by deactivating the current one, recording its enum as
 * the new state's PreviousState, activating the new one and raising BB3DStateChanged. The
 * constructor subscribes to preference, scene and document events, and Dispose removes those
 * handlers after deactivating the active state. The starting state is Disabled or ActiveDefault,
 * chosen by the 3D rendering preference.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    public class VisibleSceneContext
    {
        internal GlobalSceneContext Scene { get; }
        internal A3DRenderer Renderer { get; }

        public event Action<VisibleSceneContext, ABB3DState> BB3DStateChanged;

        public bool HasFocus { get; set; }
        /// <summary>
        /// Calls the supplied delegate on every read, so the value is never cached.
        /// </summary>
        public bool DocumentViewIsVisible => _docViewIsVisibleFunc.Invoke();
        public ABB3DState ActiveState { get; private set; }

        public BBRectangleF Bounds { get; private set; }

        /// <summary>
        /// Filled in the constructor with one instance per enum value; Transition3DState indexes it
        /// directly, so a value without an entry would throw KeyNotFoundException.
        /// </summary>
        private Dictionary<BB3DState, ABB3DState> _bb3DStateDict = new Dictionary<BB3DState, ABB3DState>();

        private readonly Func<bool> _docViewIsVisibleFunc;
        /// <summary>
        /// Read once when the object is created, so later preference changes do not update it.
        /// </summary>
        private bool _render3DEnabled = APreferences.Keg.Annotation3DRenderingEnabled;

        private object _viewSyncLock = new object();

        public VisibleSceneContext(GlobalSceneContext scene, A3DRenderer renderer, bool startingInFocus, Func<bool> viewIsVisible)
        {
            Scene = scene;
            Renderer = renderer;
            HasFocus = startingInFocus;
            _docViewIsVisibleFunc = viewIsVisible;

            _bb3DStateDict.Add(BB3DState.ActiveDefault, new BB3DStateActiveDefault(this));
            _bb3DStateDict.Add(BB3DState.MarkupView, new BB3DStateMarkupView(this));
            _bb3DStateDict.Add(BB3DState.Transition, new BB3DStateTransition(this));
            _bb3DStateDict.Add(BB3DState.Disabled, new BB3DStateDisabled(this));
            _bb3DStateDict.Add(BB3DState.Selectable, new BB3DStateSelectable(this));
            _bb3DStateDict.Add(BB3DState.OffScreen, new BB3DStateOffScreen(this));
            _bb3DStateDict.Add(BB3DState.OutOfFocus, new BB3DStateOutOfFocus(this));
            _bb3DStateDict.Add(BB3DState.Error, new BB3DStateError(this));

            // The starting state is assigned directly, so OnStateActivated is not called and
            // BB3DStateChanged is not raised for it.
            if (!APreferences.Keg.Annotation3DRenderingEnabled)
            {
                ActiveState = _bb3DStateDict[BB3DState.Disabled];
            }
            else
            {
                ActiveState = _bb3DStateDict[BB3DState.ActiveDefault];
            }

            // These handlers keep this object referenced by the preference, scene and document
            // sources until Dispose removes them.
            APreferences.Keg.OnPreferencesUpdated += OnPreferencesUpdated;
            Scene.ViewSelected += OnViewSelected;
            Scene.Annotation3D.Document.Documents.OnAnnotation3DModelLoaded += OnModelLoaded;
            Scene.Annotation3D.Document.Documents.OnAnnotation3DModelBuildError += OnModelBuildError;
        }

        public void Dispose()
        {
            // Lets the active state finish its work while the event handlers are still attached.
            ActiveState?.OnStateDeactivated();

            APreferences.Keg.OnPreferencesUpdated -= OnPreferencesUpdated;
            Scene.ViewSelected -= OnViewSelected;
            Scene.Annotation3D.Document.Documents.OnAnnotation3DModelLoaded -= OnModelLoaded;
            Scene.Annotation3D.Document.Documents.OnAnnotation3DModelBuildError -= OnModelBuildError;
        }

        public void OnSelectabilityChanged(bool allowed)
        {
            ActiveState.OnSelectabilityChanged(allowed);
        }

        public void OnFocusChanging(bool willAcquireFocus)
        {
            // A repeated notification with the same value is ignored, so the state only hears
            // about real changes.
            if (HasFocus == willAcquireFocus)
            {
                return;
            }

            // HasFocus is set before the state is told, so the state sees the new value if it
            // reads HasFocus.
            HasFocus = willAcquireFocus;
            ActiveState?.OnFocusChanging(willAcquireFocus);
        }

        private void OnViewSelected(Annotation3D annotation, View3D view, bool transitioning, bool settleOnMarkup)
        {
            ActiveState?.OnViewUpdated(view, transitioning, settleOnMarkup);
        }

        public void Transition3DState(BB3DState bb3DState)
        {
            // Asking for the state that is already active does nothing: no deactivation, no
            // reactivation and no event.
            if (GetActive3DStateEnum() != bb3DState)
            {
                ActiveState?.OnStateDeactivated();
                // Read before ActiveState is reassigned, so it captures the outgoing state; moving
                // from ActiveDefault to MarkupView stores ActiveDefault on the MarkupView
                // instance.
                _bb3DStateDict[bb3DState].PreviousState = GetActive3DStateEnum();
                ActiveState = _bb3DStateDict[bb3DState];
                ActiveState?.OnStateActivated();
                // Subscribers receive the new state only after its OnStateActivated has run.
                BB3DStateChanged?.Invoke(this, ActiveState);
            }
        }

        /// <summary>
        /// Maps the active instance back to its enum by type test; a Disabled instance, a null
        /// ActiveState or any other type all fall through to Disabled.
        /// </summary>
        public BB3DState GetActive3DStateEnum()
        {
            if (ActiveState is BB3DStateActiveDefault)
            {
                return BB3DState.ActiveDefault;
            }
            else if (ActiveState is BB3DStateMarkupView)
            {
                return BB3DState.MarkupView;
            }
            else if (ActiveState is BB3DStateTransition)
            {
                return BB3DState.Transition;
            }
            else if (ActiveState is BB3DStateOffScreen)
            {
                return BB3DState.OffScreen;
            }
            else if (ActiveState is BB3DStateOutOfFocus)
            {
                return BB3DState.OutOfFocus;
            }
            else if (ActiveState is BB3DStateSelectable)
            {
                return BB3DState.Selectable;
            }
            else if (ActiveState is BB3DStateError)
            {
                return BB3DState.Error;
            }
            else
            {
                return BB3DState.Disabled;
            }
        }

        private void OnPreferencesUpdated()
        {
            ActiveState.OnPreferencesUpdated();
        }

        private void OnModelLoaded(Annotation3D pAnnotation3D, A3DRenderer renderer)
        {
            // The event comes from the document's collection, so it is filtered to this scene's
            // annotation and this renderer.
            if (pAnnotation3D == Scene.Annotation3D && renderer == Renderer)
                ActiveState.OnModelLoaded();
        }

        private void OnModelBuildError(Annotation3D pAnnotation3D)
        {
            // Build errors are matched by annotation only, so a failure is reported to every
            // context for that annotation, whatever its renderer.
            if (pAnnotation3D == Scene.Annotation3D)
                ActiveState.OnModelBuildError();
        }

        public void UpdateBounds(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)
        {
            // Bounds is stored first, so the state sees the new rectangle if it reads Bounds while
            // handling the update.
            this.Bounds = bb3DBounds;
            ActiveState.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);
        }
    }
}
