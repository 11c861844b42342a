/*
 * Keeps the 3D display hidden and inert while rendering is switched off in preferences, and tracks
 * the conditions it needs to pick the next state. OnStateActivated seeds the flags from
 * PreviousState, and later bounds and selectability events keep them current. OnPreferencesUpdated
 * uses them once rendering is enabled again.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    /// <summary>
    /// Display state which is active when the enable 3D flag is disabled or the 
    /// markup has lost its ability to display a 3D model due to other constraints.
    /// </summary>
    public class BB3DStateDisabled : ABB3DState
    {
        private bool _inBounds      = false;
        private bool _selectable    =  false;
        private bool _inMarkup      = false;
        private bool _modelError    = false;

        public override bool SceneVisible       => false;
        public override bool ShowSnapshot       => false;
        public override bool SceneEnabled       => false;
        public override bool HoverBarAllowed    => false;

        public BB3DStateDisabled(VisibleSceneContext displayContext) : base(displayContext) { }

        internal override void OnStateActivated()
        {
            base.OnStateActivated();

            // Only an OffScreen predecessor counts as out of bounds. Any other predecessor,
            // including none, is treated as on screen until a bounds update says otherwise.
            _inBounds   = PreviousState != BB3DState.OffScreen;
            _selectable = PreviousState == BB3DState.Selectable;
            _inMarkup   = PreviousState == BB3DState.MarkupView;
        }

        public override void OnSelectabilityChanged(bool allowed)
        {
            // Only records the flag; a disabled display does not switch to Selectable until
            // rendering is enabled again.
            _selectable = allowed;
        }

        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)
        {
            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            _inBounds   = parentBounds.IntersectsWith(bb3DBounds) && !bb3DBounds.IsEmpty;
            _inMarkup   = inMarkup;
        }

        internal override void OnPreferencesUpdated()
        {
            base.OnPreferencesUpdated();

            if (APreferences.Keg.Annotation3DRenderingEnabled)
            {
                // The checks run in priority order: model error, lost focus, off screen,
                // selectable, then markup. For example, with no error, focus held, in bounds, not
                // selectable, and PreviousState MarkupView with the indicator position set, the
                // result is MarkupView.
                if (_modelError && !_displayContext.Scene.Initialized)
                    _displayContext.Transition3DState(BB3DState.Error);
                else if (!_displayContext.HasFocus)
                    _displayContext.Transition3DState(BB3DState.OutOfFocus);
                else if (!_inBounds)
                    _displayContext.Transition3DState(BB3DState.OffScreen);
                else if (_selectable)
                    _displayContext.Transition3DState(BB3DState.Selectable);
                else if (_inMarkup || (PreviousState == BB3DState.MarkupView && _displayContext.Scene.RenderState.CurrentView.MarkupIndicatorPositionSet))
                    _displayContext.Transition3DState(BB3DState.MarkupView);
                else
                    _displayContext.Transition3DState(BB3DState.ActiveDefault);
            }
        }

        internal override void OnModelBuildError()
        {
            // The error is remembered only if the scene never initialized, and nothing in this
            // class clears _modelError.
            if (!_displayContext.Scene.Initialized)
            {
                _modelError = true;
            }
        }
    }
}
