/*
 * Shows a snapshot instead of the live scene while the 3D display is selectable, with the scene
 * enabled and no hover bar. Losing selectability returns it to ActiveDefault. Preference, bounds,
 * view and focus events hand it to Disabled, OffScreen, Transition or OutOfFocus.
 */
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    /// <summary>
    /// Display state active when the 3D scene is selectable, but not selected.
    /// </summary>
    public class BB3DStateSelectable :  ABB3DState
    {
        private bool _inMarkup;

        public override bool SceneVisible       => false;
        public override bool ShowSnapshot       => true;
        public override bool SceneEnabled       => true;
        public override bool HoverBarAllowed    => false;

        public BB3DStateSelectable(VisibleSceneContext displayContext) : base(displayContext) { }

        public override void OnSelectabilityChanged(bool allowed)
        {
            base.OnSelectabilityChanged(allowed);

            // Regaining selectability is ignored, because the display is already in the selectable
            // state.
            if (!allowed)
            {
                _displayContext.Transition3DState(BB3DState.ActiveDefault);
            }
        }

        internal override void OnStateActivated()
        {
            base.OnStateActivated();

            // Seeded from PreviousState, then overwritten by each bounds update.
            _inMarkup = PreviousState == BB3DState.MarkupView;
        }

        internal override void OnPreferencesUpdated()
        {
            base.OnPreferencesUpdated();

            if (!APreferences.Keg.Annotation3DRenderingEnabled)
            {
                _displayContext.Transition3DState(BB3DState.Disabled);
            }
        }

        internal override void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)
        {
            base.OnBoundsUpdated(parentBounds, bb3DBounds, inMarkup);

            // An empty 3D rectangle counts as off screen even when it intersects the annotation
            // bounds.
            if (!parentBounds.IntersectsWith(bb3DBounds) || bb3DBounds.IsEmpty)
            {
                _displayContext.Transition3DState(BB3DState.OffScreen);
            }

            // Stored even when the transition to OffScreen was requested earlier in the same call.
            _inMarkup = inMarkup;
        }

        internal override void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup)
        {
            base.OnViewUpdated(view, transitioning, settleOnMarkup);

            // A transition that does not settle on the markup leaves this state unchanged; for
            // example, transitioning true with settleOnMarkup false stays Selectable.
            if (transitioning && settleOnMarkup)
            {
                _displayContext.Transition3DState(BB3DState.Transition);
            }
        }

        internal override void OnFocusChanging(bool willAcquireFocus)
        {
            base.OnFocusChanging(willAcquireFocus);

            if (!willAcquireFocus)
            {
                _displayContext.Transition3DState(BB3DState.OutOfFocus);
            }
        }
    }
}
