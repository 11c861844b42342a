using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using System;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    /// <summary>
    /// Abstract class for 3D display states that the <see cref="VisibleSceneContext"/> can have, used to determine how visible the display will be to the user.
    /// </summary>
    /// <remarks>The states are prioritized in dependency, with the most important states being in charge of the transition to other states.</remarks>
    public abstract class ABB3DState
    {
        /// <summary>
        /// The context that owns this state; states never swap themselves, they ask this context to
        /// transition.
        /// </summary>
        protected readonly VisibleSceneContext _displayContext;

        /// <summary>
        /// Each state answers these four flags, and the context reads them to decide whether the
        /// live scene, a snapshot or nothing is shown.
        /// </summary>
        public abstract bool SceneVisible { get; }
        public abstract bool ShowSnapshot { get; }
        public abstract bool SceneEnabled { get; }
        public abstract bool HoverBarAllowed { get; }

        /// <summary>
        /// The setter is internal, so code outside this class sets it. Subclasses compare it in
        /// OnStateActivated to carry facts over from the state they replaced. When it is null,
        /// every == test is false and every != test is true, so a null previous state counts as in
        /// bounds, not selectable and not in the markup.
        /// </summary>
        public BB3DState? PreviousState { get; internal set; }

        public ABB3DState(VisibleSceneContext displayContext)
        {
            this._displayContext = displayContext;
        }

        /// <summary>
        /// Performed when the selectability of the scene changes, will change the states
        /// of the current object according to this state's rules.
        /// </summary>
        /// <param name="allowed">The new selectability.</param>
        public virtual void OnSelectabilityChanged(bool allowed) { }

        /// <summary>
        /// Performed when any of the bounds change due to the repositioning or resizing of the annotation
        /// holding the object reference.
        /// </summary>
        /// <param name="parentBounds">Current bounds of the annotation.</param>
        /// <param name="bb3DBounds">Bounds of the 3D display.</param>
        /// <param name="inMarkup">Whether or not the mouse is within the annotation bounds.</param>
        internal virtual void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup) { }

        /// <summary>
        /// Performed when the current 3D view is updated.
        /// </summary>
        /// <param name="view">The updated view.</param>
        /// <param name="transitioning">Whether or not the view is transitioning.</param>
        /// <param name="settleOnMarkup">Whether or not the view should settle on the markup.</param>
        internal virtual void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup) { }

        /// <summary>
        /// Performed before entering a new state, any cleanup before another state
        /// becomes active occurs here.
        /// </summary>
        internal virtual void OnStateDeactivated() { }

        /// <summary>
        /// Performed when a new state becomes active, any setup required for the new
        /// state occurs here.
        /// </summary>
        internal virtual void OnStateActivated() { }

        /// <summary>
        /// Performed when the application preferences are updated.
        /// </summary>
        internal virtual void OnPreferencesUpdated() { }

        /// <summary>
        /// Performed when out of focus state should change
        /// </summary>
        internal virtual void OnFocusChanging(bool willAcquireFocus) { }

        /// <summary>
        /// Does nothing by default; among these states only the error state reacts to a finished
        /// load.
        /// </summary>
        internal virtual void OnModelLoaded() { }

        /// <summary>
        /// Does nothing by default; only the disabled state records a build error.
        /// </summary>
        internal virtual void OnModelBuildError() { }

        /// <summary>
        /// Perform any draw actions specific to the state the <see cref="VisibleSceneContext"/> belongs in.
        /// </summary>
        public virtual void Draw(bool isMidTransform = false, Action drawOverlay = null, Action<SectionPlane, RenderState3D> drawCSTransformer = null) { }
    }
}
