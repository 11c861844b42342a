namespace Mirilix.Framework.View.BB3D.Animation
{
    using System;
    using System.Windows.Forms;
    using Mirilix.NORTEVEX;
    using DradeZa;
    using DradeZa.Annotations;

    /// <summary>
    /// This AnimationEngine class is used to control the animation of the 3DAnnotation.
    /// The class makes use of .NET's timer class to periodically invalidate the views, which
    /// advances the current animation through Step(). The GUI uses the Start methods and Stop().
    /// </summary>
    public class AnimationEngine
    {
        /// <summary>
        /// Command Center of the 3D annotation and it's associated graphics card.
        /// </summary>
        private CommandCenter3D m_oCommandCenter;

        /// <summary>
        /// The currently running animation.
        /// </summary>
        private AAnimationBase m_oAnimation;

        /// <summary>
        /// The cycle currently running for this animation recording.
        /// </summary>
        private AnimationCycleViews m_oCycle;

        /// <summary>
        /// Apply a timer to the animation loop.
        /// </summary>
        private Timer m_oTimer;

        /// <summary>
        /// Whether the preference FrameRate is set to -1.
        /// </summary>
        private bool m_bAnimateForever;

        /// <summary>
        /// Name of the currently running animation.
        /// </summary>
        private string m_sCurrentRunningAnimation;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationEngine"/> class.
        /// </summary>
        /// <param name="pCommandCenter">Command Center for the 3D Annotation.</param> 
        public AnimationEngine(CommandCenter3D pCommandCenter)
        {
            this.m_bAnimateForever = false;
            this.m_oCycle = null;
            m_oCommandCenter = pCommandCenter;
            m_oAnimation = null;
            this.m_sCurrentRunningAnimation = null;

            m_oTimer = new Timer();
            m_oTimer.Enabled = false;
            m_oTimer.Tick += new EventHandler(OnTimerTick);

            // Register to recieve switching events.
            if (Redline.Core != null)
                Redline.Core.OnAnnotation3DSwitch += new HandlerAnnotation3D(Redline_OnAnnotation3DSwitch);
        }

        /// <summary>
        /// Annotation has changed, this may or may not be 3D type.
        /// </summary>
        /// <param name="currAnn">The newly active annotation.</param>
        private void Redline_OnAnnotation3DSwitch(Annotation3D currAnn)
        {
            // Switching annotations fully resets the engine and drops any running cycle.
            Stop(true);
        }

        /// <summary>
        /// Cleanup when item is finished.
        /// </summary>
        public void Dispose()
        {
            if (Redline.Core != null)
                Redline.Core.OnAnnotation3DSwitch -= new HandlerAnnotation3D(Redline_OnAnnotation3DSwitch);

            if (m_oTimer != null)
            {
                m_oTimer.Stop();
                // A new delegate with the same target and method compares equal, so removing it
                // this way works.
                m_oTimer.Tick -= new EventHandler(OnTimerTick);
                m_oTimer.Dispose();
            }

            m_oTimer = null;
            m_oCommandCenter = null;

            // The command center is cleared first, so OnAnimationEnd and the GUI refresh are
            // skipped during disposal.
            Stop();
        }

        /// <summary>
        /// Events for timer tick.
        /// </summary>
        /// <param name="sender">Timer with signal.</param>
        /// <param name="e">CLR standard event parameters</param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            // The timer only triggers redraws. The actual stepping happens through Step, which the
            // drawing path calls, so a finished animation stops the timer here.
            if (m_oAnimation == null || m_oAnimation.Finished || m_oCommandCenter == null)
            {
                Stop(false);
                return;
            }

            m_oCommandCenter.InvalidateAll();
        }

        /// <summary>
        /// Update Module Gui controls.
        /// </summary>
        private void UpdateModuleGUI()
        {
            if (Redline.Core == null)
                return;

            Mirilix.Framework.Tabs.DockTabModel3DTree l3DModelTree = Redline.Core.DockTabs["3D Model tree"] as Mirilix.Framework.Tabs.DockTabModel3DTree;
            if (l3DModelTree != null)
                l3DModelTree.UpdateModuleGUI();

            if (BB3DControl.BB3DHoverBar != null)
                BB3DControl.BB3DHoverBar.RefreshToolStrip();
        }

        /// <summary>
        /// Gets the name of the animation running name.
        /// </summary>
        public string RunningName
        {
            get
            {
                if (m_oAnimation != null)
                    return m_oAnimation.Name;

                if (m_oCycle != null)
                    return m_oCycle.Name;

                return null;
            }
        }

        /// <summary>
        /// Starts a transition from one view to another.
        /// </summary>
        /// <param name="pViewSelected">Whether select view is used to change views</param>
        /// <returns>True if the animation was started.</returns>
        public bool StartViewTransition(bool pViewSelected = true)
        {
            // Stop(false) keeps a running view cycle alive, so a cycle can start transitions
            // between its views.
            this.Stop(false);

            if (m_oCommandCenter == null)
                return false;

            m_oCommandCenter.OnAnimationStart();

            // The preference is in seconds and is converted to milliseconds.
            this.m_oAnimation = new AnimationViewTransition(m_oCommandCenter, (long)(1000 * PreferenceKeg.Annotation3DViewTransitionTime), pViewSelected);
            
            return this.AnimationBootstrap();
        }

        /// <summary>
        /// Starts a continuous rotation of the model.
        /// </summary>
        /// <returns>True if the animation was started.</returns>
        public bool StartRotation()
        {
            // A full stop, which also discards any view cycle.
            this.Stop();

            if (m_oCommandCenter == null)
                return false;

            m_oCommandCenter.OnAnimationStart();

            this.m_oAnimation = new AnimationRotate(m_oCommandCenter, PreferenceKeg.Annotation3DAnimationRotateReverse, (long)(1000 * PreferenceKeg.Annotation3DAnimationRotateTime));
            this.m_oAnimation.Loop = PreferenceKeg.Annotation3DAnimationRotateLoop;
            this.m_sCurrentRunningAnimation = AnimationRotate.AnimationName;

            return AnimationBootstrap();
        }

        /// <summary>
        /// Starts to cycle all views.
        /// </summary>
        /// <returns>True if the animation was started</returns>
        public bool StartCycleView()
        {
            this.Stop();

            if (m_oCommandCenter == null)
                return false;

            m_oCommandCenter.OnAnimationStart();

            // Precalculation of all view possibilities required prior to animation
            this.m_oCycle = new AnimationCycleViews(m_oCommandCenter, PreferenceKeg.Annotation3DAnimationCycleViewsReverse, (int)(1000 * PreferenceKeg.Annotation3DAnimationCycleViewsTime));
            this.m_oCycle.Loop = PreferenceKeg.Annotation3DAnimationCycleViewsLoop;
            this.m_sCurrentRunningAnimation = AnimationCycleViews.AnimationName;

            // The cycle does not use the timer here, and this always reports success.
            return true;
        }

        /// <summary>
        /// Start the Animation by enabling timer and animation classes.
        /// </summary>
        /// <returns>True if the animation was started</returns>
        private bool AnimationBootstrap()
        {
            // If the animation is already finished, the timer is not started and this returns
            // false, yet OnAnimationStart has already been called.
            if (m_oAnimation != null && !m_oAnimation.Finished)
            {
                m_oAnimation.Start();

                int iFrameRate = PreferenceKeg.Annotation3DAnimationFrameRate;
                this.m_bAnimateForever = false;

                switch (iFrameRate)
                {
                    // Frame rates map to fixed timer intervals in milliseconds. Any value not
                    // listed uses 15 ms.
                    case 40:
                        m_oTimer.Interval = 16;
                        m_oTimer.Start();
                        break;
                    case 30:
                        m_oTimer.Interval = 31;
                        m_oTimer.Start();
                        break;
                    case 20:
                        m_oTimer.Interval = 45;
                        m_oTimer.Start();
                        break;
                    case 10:
                        m_oTimer.Interval = 94;
                        m_oTimer.Start();
                        break;
                    // With -1 there is no timer. Each Step invalidates again, so the redraws keep
                    // running as fast as drawing allows.
                    case -1:
                        this.m_bAnimateForever = true;

                        if (m_oCommandCenter != null)
                            m_oCommandCenter.InvalidateAll();

                        break;
                    default:
                        m_oTimer.Interval = 15;
                        m_oTimer.Start();
                        break;
                }

                UpdateModuleGUI();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Signal to the animation class to take a step to its expected result no matter how much time has passed.
        /// </summary>
        public void Step()
        {
            if (m_oAnimation != null)
            {
                m_oAnimation.Step();

                // Stop runs before the invalidate below. Because m_bAnimateForever is cleared
                // there, the last frame is not followed by another redraw.
                if (m_oAnimation.Finished)
                {
                    Stop(false);
                }

                if (this.m_bAnimateForever)
                {
                    if (m_oCommandCenter != null)
                    {
                        m_oCommandCenter.InvalidateAll();
                    }
                }
            }
        }

        /// <summary>
        /// Stop the current animation and cycle.
        /// </summary>
        public void Stop()
        {
            Stop(true);
        }

        /// <summary>
        /// Stop the current animation and cycle.
        /// </summary>
        /// <param name="pFullReset">True for a full reset of the 3D animation</param>
        private void Stop(bool pFullReset)
        {
            bool bWasCompleted = false;
            BBMatrix44 oView = BBMatrix44.Identity;
            BBMatrix44 oProjection = BBMatrix44.Identity;

            if (m_oAnimation != null) // Is animation playing
            {
                // Only an animation that finished hands its final view and projection to
                // OnAnimationEnd. An interrupted animation leaves the render state untouched.
                bWasCompleted = m_oAnimation.Finished; // Was the animation completed?
                oView = m_oAnimation.ActiveView; // Grab the current position in case it was stopped before end.
                oProjection = m_oAnimation.Projection; // Grab the projection calculation in case it was stopped before end.
                // The matrices are read first, because Dispose clears the animation's state.
                m_oAnimation.Dispose(); // Cleanup any instance variable in the animation.
            }

            m_oAnimation = null; // Is there an animation, no.

            if (m_oTimer != null)
                m_oTimer.Stop();

            if (bWasCompleted && m_oCommandCenter != null)
                m_oCommandCenter.OnAnimationEnd(oView, oProjection);

            if (m_oCycle != null)
            {
                // A partial stop keeps the cycle, so a finished transition inside a cycle does not
                // end the cycle.
                if (pFullReset)
                {
                    m_oCycle.Displose();
                    m_oCycle = null;
                }
            }

            this.m_bAnimateForever = false;

            if (m_oCommandCenter != null)
            {
                this.UpdateModuleGUI();
            }
        }

        /// <summary>
        /// Gets the model view transformation matrix, when animation is active. Is the render state view, when animation is not in progress.
        /// </summary>
        public BBMatrix44 ActiveView
        {
            get
            {
                if (m_oAnimation != null)
                {
                    return m_oAnimation.ActiveView;
                }

                if (m_oCommandCenter != null && m_oCommandCenter.Annotation3D != null)
                {
                    return m_oCommandCenter.RenderState.View;
                }

                return BBMatrix44.Identity; // default an identity matrix
            }
        }

        /// <summary>
        /// Gets the Projection transformation matrix, when animation is active. Is identity, when annotation 3D is not active.
        /// </summary>
        public BBMatrix44 Projection
        {
            get
            {
                if (m_oAnimation != null)
                {
                    return m_oAnimation.Projection;
                }

                if (m_oCommandCenter != null && m_oCommandCenter.Annotation3D != null)
                {
                    return m_oCommandCenter.RenderState.Projection.Matrix;
                }

                return BBMatrix44.Identity; // default an identity matrix
            }
        }

        /// <summary>
        /// Gets a value indicating whether an animation is running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return m_oCycle != null || m_oAnimation != null;
            }
        }

        internal void StartCurrentAnimation()
        {
            this.Stop(true);
            // With no remembered animation, rotation is the default. Any other name, such as a
            // view transition, starts nothing.
            if (String.IsNullOrEmpty(this.m_sCurrentRunningAnimation))
                StartRotation();
            else if (AnimationCycleViews.AnimationName == this.m_sCurrentRunningAnimation)
                StartCycleView();
            else if (AnimationRotate.AnimationName == this.m_sCurrentRunningAnimation)
                StartRotation();
        }
    }
}
