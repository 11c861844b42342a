using System;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics3D.Scene;

namespace DradeZa.PDFGraphics3D.Animation
{
    /// <summary>
    /// This class is responsible for running and managing 3d animations for
    /// a given annotation.
    /// </summary>
    public class AnimationEngine
    {
        /// <summary>
        /// The constructor for an animation engine
        /// </summary>
        public AnimationEngine(Scene3D pScene)
        {
            m_bContinuousFrameRate = false;
            m_oAnimationCycleViews = null;
            m_oScene = pScene;
            m_oCurrentAnimation = null;
            m_sCurrentAnimationName = null;
            m_oTimer = new WinSynchronousTimer();
            m_oTimer.Enabled = false;
            m_oTimer.Tick += TimerTick;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// Dispose of this annotation animation engine
        /// </summary>
        public void Dispose()
        {
            if (m_oTimer != null)
            {
                m_oTimer.Stop();
                m_oTimer.Tick -= TimerTick;
                m_oTimer.Dispose();
            }
            m_oTimer = null;
            m_oScene = null;

            // The timer and scene are cleared first, so this stop disposes the animation without
            // applying the final view or raising events.
            Stop();
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This callback is called when our SynchronousTimer causes an event
        /// to occur.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            // The timer only asks for a redraw; the animation itself advances in Step, which the
            // redraw is expected to call.
            if( m_oCurrentAnimation == null || m_oCurrentAnimation.Finished || m_oScene == null )
            {
                Stop(false);
                return;
            }

            m_oScene.InvalidateAll();
        }

        public string RunningName
        {
            get
            {
                if (m_oCurrentAnimation != null)
                {
                    return m_oCurrentAnimation.Name;
                }
                else if( m_oAnimationCycleViews != null )
                {
                    return m_oAnimationCycleViews.Name;
                }
                return null;
            }
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This function creates an animation of type AnimationViewTransition
        /// and begins its transition to the target view
        /// </summary>
        public bool StartViewTransition(bool pViewSelected = true)
        {
            // Cycling views is kept running so a view transition started by the cycle does not end
            // the cycle itself.
            Stop(false);

            if (m_oScene != null)
            {
                if (null != AnimationBegun)
                {
                    AnimationBegun();
                }

                // The preference is in seconds, so 0.5 becomes 500 ms; with transitions off the
                // view changes at once.
                float transitionTime = APreferences.Keg.Annotation3DViewtransitions ? APreferences.Keg.Annotation3DViewTransitionTime : 0f;
                m_oCurrentAnimation = new AnimationViewTransition(m_oScene, (long)(transitionTime * 1000.0f), pViewSelected );

                return StartTimer();
            }

            return false;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This function creates an animation of type AnimationRotate
        /// and begins its transition to the target (next) view
        /// </summary>
        public bool StartRotation()
        {
            Stop();

            if (m_oScene != null)
            {
                if (null != AnimationBegun)
                {
                    AnimationBegun();
                }

                m_oCurrentAnimation = new AnimationRotate(m_oScene, APreferences.Keg.Annotation3DAnimationRotateReverse, (long)(APreferences.Keg.Annotation3DAnimationRotateTime * 1000.0f));
                m_oCurrentAnimation.Loop = APreferences.Keg.Annotation3DAnimationRotateLoop;

                m_sCurrentAnimationName = AnimationRotate.AnimationName;

                return StartTimer();
            }

            return false;
        }

        public bool StartCycleView()
        {
            Stop();

            if( m_oScene != null )
            {
                if (null != AnimationBegun)
                {
                    AnimationBegun();
                }

                // The cycle owns its own timer, so StartTimer is not used here and the result is
                // always true.
                m_oAnimationCycleViews = new AnimationCycleViews(m_oScene, APreferences.Keg.Annotation3DAnimationCycleViewsReverse, (int)(APreferences.Keg.Annotation3DAnimationCycleViewsTime*1000.0f));
                m_oAnimationCycleViews.Loop = APreferences.Keg.Annotation3DAnimationCycleViewsLoop;

                m_sCurrentAnimationName = AnimationCycleViews.AnimationName;

                return true;
            }

            return false;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This function starts the repeating timer (if the animation wasn't done already)
        /// </summary>
        /// <returns>true if the timer plays a part in playing our animation</returns>
        private bool StartTimer()
        {
            //do we need to start the timer?
            if (m_oCurrentAnimation != null && !m_oCurrentAnimation.Finished)
            {
                //this gets the animation off its little face...
                m_oCurrentAnimation.Start();
                // Intervals are milliseconds per frame, for example 16 ms for about 60 frames per
                // second; Match_Monitor uses no timer and redraws after each step instead.
                int frameRate = (int)(APreferences.Keg.Annotation3DAnimationFrameRate);
                m_bContinuousFrameRate = false;
                switch (frameRate)
                {
                    case (int)E3DAnimationFramerate.Match_Monitor: //-1:
                        m_bContinuousFrameRate = true;
                        m_oScene.InvalidateAll();
                        break;
                    case (int)E3DAnimationFramerate.Frames60PerSecond: //40
                        m_oTimer.Interval = 16;
                        m_oTimer.Start();
                        break;
                    case (int)E3DAnimationFramerate.Frames30PerSecond: //30
                        m_oTimer.Interval = 31;
                        m_oTimer.Start();
                        break;
                    case (int)E3DAnimationFramerate.Frames22PerSecond: //20
                        m_oTimer.Interval = 45;
                        m_oTimer.Start();
                        break;
                    case (int)E3DAnimationFramerate.Frames10PerSecond: //10
                        m_oTimer.Interval = 94;
                        m_oTimer.Start();
                        break;
                    case (int)E3DAnimationFramerate.Frames15PerSecond:
                        m_oTimer.Interval = 1000 / 15;
                        m_oTimer.Start();
                        break;
                    default:
                        m_oTimer.Interval = 15; //default 15
                        m_oTimer.Start();
                        break;
                }

                if( null != AnimationStarted )
                {
                    AnimationStarted();
                }

                return true;
            }

            return false;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This function steps one iteration in time through the current animation
        /// </summary>
        public void Step()
        {
            if (m_oCurrentAnimation != null)
            {
                m_oCurrentAnimation.Step();
                if( m_oCurrentAnimation.Finished )
                {
                    // Stopping here with the animation still set lets Stop read its final view
                    // before disposing it.
                    Stop(false);
                }
                // In continuous mode each step requests the next redraw, so frames keep coming
                // only while an animation exists.
                if (m_bContinuousFrameRate && m_oScene != null)
                {
                    m_oScene.InvalidateAll();
                }
            }
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This function performs cleanup and resets our engine's state
        /// </summary>
        public void Stop()
        {
            Stop(true);
        }

        void Stop(bool pStopCycle)
        {
            bool bWasFinished = false;
            BBMatrix44 oFinalView = BBMatrix44.Identity;
            BBMatrix44 oFinalProjection = BBMatrix44.Identity;
            if (m_oCurrentAnimation != null)
            {
                // Final view and projection are read before Dispose, which clears the animation's
                // state.
                bWasFinished = m_oCurrentAnimation.Finished;
                oFinalView = m_oCurrentAnimation.ActiveView;
                oFinalProjection = m_oCurrentAnimation.Projection;
                m_oCurrentAnimation.Dispose();
            }
            m_oCurrentAnimation = null;
            if (m_oTimer != null)
            {
                m_oTimer.Stop();
            }

            // The final matrices are written back only when the animation ended on its own, not
            // when it was interrupted.
            if (bWasFinished && m_oScene != null)
            {
                m_oScene.RenderState.View = oFinalView;
                m_oScene.RenderState.Projection.Matrix = oFinalProjection;
                m_oScene.Annotation3D.Document.Documents.DoAnnotation3DAnimationEnd( m_oScene.Annotation3D );
                if( null != AnimationFinished )
                {
                    AnimationFinished( oFinalView, oFinalProjection );
                }
            }

            // Single & evaluates both sides; the result is the same as && here since both are
            // bools without side effects.
            if (null != m_oAnimationCycleViews & pStopCycle)
            {
                m_oAnimationCycleViews.Displose();
                m_oAnimationCycleViews = null;
            }

            // The stopped event fires even when nothing was running, as long as a scene is
            // attached.
            m_bContinuousFrameRate = false;
            if( null != m_oScene && null != AnimationStopped )
            {
                AnimationStopped();
            }
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// Property 'ActiveView'
        /// Returns the current matrix used by the scene3d computed by the current animation.
        /// If there is no current animation, and the scene has a valid annotation3d,
        /// this will return the same matrix that the annotation3d is using.
        /// Otherwise, this will simply return the identity matrix.
        /// </summary>
        public BBMatrix44 ActiveView
        {
            get
            {
                if (m_oCurrentAnimation != null)
                {
                    return m_oCurrentAnimation.ActiveView;
                }
                if (m_oScene != null && m_oScene.Annotation3D != null)
                {
                    return m_oScene.RenderState.View;
                }
                return BBMatrix44.Identity;
            }
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This function is closely based on ActiveView.  It supports animating
        /// both View and Projection.
        /// </summary>
        public BBMatrix44 Projection
        {
            get
            {
                if (m_oCurrentAnimation != null)
                {
                    return m_oCurrentAnimation.Projection;
                }
                if (m_oScene != null && m_oScene.Annotation3D != null)
                {
                    return m_oScene.RenderState.Projection.Matrix;
                }
                return BBMatrix44.Identity;
            }
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This function starts or continues the last animation.
        /// </summary>
        public void Start()
        {
            // Any running animation and cycle are stopped before restarting; with no remembered
            // name rotation is the default.
            Stop(true);

            if (string.IsNullOrEmpty(m_sCurrentAnimationName))
            {
                StartRotation();
            }
            else if (AnimationCycleViews.AnimationName == m_sCurrentAnimationName)
            {
                StartCycleView();
            }
            else if (AnimationRotate.AnimationName == m_sCurrentAnimationName)
            {
                StartRotation();
            }
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This function allows query to determien if some animation is currently running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // A cycle counts as running even between its ticks, when no transition animation
                // exists.
                return null != m_oAnimationCycleViews || null != m_oCurrentAnimation;
            }
        }

        public event Action<BBMatrix44, BBMatrix44> AnimationFinished;

        // Raised just before a new animation is created.
        public event Action AnimationBegun;
        public event Action AnimationStarted;
        public event Action AnimationStopped;

        //----------------------------------------------------------------------
        #region Private Variables

        private bool m_bContinuousFrameRate;

        private Scene3D m_oScene;

        private AAnimationBase m_oCurrentAnimation;
        private AnimationCycleViews m_oAnimationCycleViews;
        private ISynchronousTimer m_oTimer;
        private string m_sCurrentAnimationName; 

        #endregion
    }
}
