/*
 * Hides and disables the 3D display while the scene cannot be built, and tracks bounds,
 * selectability and markup presence so it can pick the right state once a model loads. Within this
 * class, only OnModelLoaded leaves the state, and only after the scene reports Initialized.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    /// <summary>
    /// Display state which is active when the 3D scene is not buildable.
    /// </summary>
    public class BB3DStateError : ABB3DState
    {
        private bool _inBounds = false;
        private bool _selectable = false;
        private bool _inMarkup = false;

        public override bool SceneVisible => false;
        public override bool ShowSnapshot => false;
        public override bool SceneEnabled => false;
        public override bool HoverBarAllowed => false;

        public BB3DStateError(VisibleSceneContext displayContext  ) : base(displayContext) { }

        internal override void OnStateActivated()
        {
            base.OnStateActivated();

            // Seeds the flags from PreviousState: any predecessor except OffScreen, including
            // none, counts as in bounds.
            _inBounds = PreviousState != BB3DState.OffScreen;
            _selectable = PreviousState == BB3DState.Selectable;
            _inMarkup = PreviousState == BB3DState.MarkupView;
        }

        public override void OnSelectabilityChanged(bool allowed)
        {
            _selectable = allowed;
        }

        internal override void OnBoundsUpdated( BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)
        {
            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            _inBounds = parentBounds.IntersectsWith(bb3DBounds) && !bb3DBounds.IsEmpty;
            _inMarkup = inMarkup;
        }

        internal override void OnModelLoaded()
        {
            base.OnModelLoaded();

            // If a load still leaves the scene uninitialized, the display stays in Error.
            if (_displayContext.Scene.Initialized)
            {
                // The checks run in order: preferences, focus, bounds, selectability, then markup.
                // Preferences come first so a loaded model is not shown while 3D rendering is
                // switched off. For example, with rendering enabled, focus held and out of bounds,
                // the result is OffScreen even when selectable.
                if (!APreferences.Keg.Annotation3DRenderingEnabled)
                {
                    _displayContext.Transition3DState(BB3DState.Disabled);
                }
                else if (!_displayContext.HasFocus)
                {
                    _displayContext.Transition3DState(BB3DState.OutOfFocus);
                }
                else if (!_inBounds)
                {
                    _displayContext.Transition3DState(BB3DState.OffScreen);
                }
                else if (_selectable)
                {
                    _displayContext.Transition3DState(BB3DState.Selectable);
                }
                else if (_inMarkup || (PreviousState == BB3DState.MarkupView && _displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet))
                {
                    _displayContext.Transition3DState(BB3DState.MarkupView);
                }
                else
                {
                    _displayContext.Transition3DState(BB3DState.ActiveDefault);
                }
            }
        }
    }
}
