/*
 * Defines the common base of the 3D annotation display states. Each subclass reports, through four
 * flags, whether the live scene is drawn, whether a snapshot is shown, whether the scene is
 * enabled and whether the hover bar may appear. Each subclass also reacts to event callbacks,
 * mostly by asking the shared VisibleSceneContext to switch state, and every callback here does
 * nothing, so a subclass overrides only the events it needs.
 */
using System;






using Mirilix.Core.Graphics;

using DradeZa.PDFGraphics3D;

using DradeZa.PDFGraphics3D.Scene;

using DradeZa.PDFGraphics3D.Rendering;

using Mirilix.Core.NORTEVEX;



namespace Mirilix.Core.Application.Rendering.BB3D

{
    public abstract class ABB3DState

    {

        protected readonly VisibleSceneContext _displayContext;



        public abstract bool SceneVisible { get; }

        public abstract bool ShowSnapshot { get; }



        public abstract bool SceneEnabled { get; }



        public abstract bool HoverBarAllowed { get; }



        /// <summary>
        /// Subclasses compare this against BB3DState values when activated, to carry over
        /// selectability, bounds and markup information from the state that was left.
        /// </summary>
        public BB3DState? PreviousState { get; internal set; }



        public ABB3DState(VisibleSceneContext displayContext)

        {

            _displayContext = displayContext;

        }



        public virtual void OnSelectabilityChanged(bool allowed) { }



        internal virtual void OnBoundsUpdated(BBRectangleF parentBounds, BBRectangleF bb3DBounds, bool inMarkup)

        { }



        internal virtual void OnViewUpdated(View3D view, bool transitioning, bool settleOnMarkup) { }

        internal virtual void OnStateDeactivated() { }

        internal virtual void OnStateActivated() { }



        internal virtual void OnPreferencesUpdated() { }



        internal virtual void OnFocusChanging(bool willAcquireFocus)

        { }



        internal virtual void OnModelLoaded() { }

        internal virtual void OnModelBuildError() { }



        /// <summary>
        /// Draws nothing by default; only the states whose scene can be visible override it.
        /// </summary>
        public virtual void Draw(bool isMidTransform = false, Action drawOverlay = null, Action<SectionPlane, RenderState3D> drawCSTransformer = null)

        {

        }

    }

}
