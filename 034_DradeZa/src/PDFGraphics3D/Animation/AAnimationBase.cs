/*
 * Provides the shared timing loop for animations that drive a 3D scene's view and projection. A
 * stopwatch measures elapsed time, and each Step turns it into a fraction of the total duration.
 * Step wraps that fraction when looping and marks the animation finished once it reaches 1. It
 * then asks the subclass for the view matrix, then the projection, then the part updates, in that
 * order. Start and Stop pause and resume the stopwatch without resetting it, and Dispose must be
 * the last call because it drops the stopwatch and the scene.
 */
using Mirilix.Core.NORTEVEX;
using DradeZa.Properties;
using System.Diagnostics;

namespace DradeZa.PDFGraphics3D.Animation
{
    /// <summary>
    /// This class represents a collection of animation implementations which
    /// can be used to animate an annotation3D
    /// </summary>
    public abstract class AAnimationBase
    {
        //----------------------------------------------------------------------
        /// <summary>
        /// The constructor for an animation base
        /// </summary>
        public AAnimationBase(Scene.Scene3D pScene, long pTotalMilliseconds)
        {
            m_oScene = pScene;
            m_oStopwatch = new Stopwatch();
            m_iStepCount = 0;
            // The duration is kept as a float so the division in Step yields a fraction: 500 ms
            // elapsed of a 2000 ms total gives 0.25.
            m_fTotalTime = pTotalMilliseconds;
            m_bFinished = false;
            m_bLoop = false;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// call this to clean up any used memory
        /// </summary>
        internal virtual void Dispose()
        {
            m_oScene = null;
            // The null check lets Dispose run twice; a second call finds no stopwatch and only
            // resets the counters.
            if (m_oStopwatch != null)
            {
                m_oStopwatch.Stop();
            }
            m_oStopwatch = null;
            m_iStepCount = 0;
            m_fTotalTime = -1f;
            m_bFinished = false;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// Start (or continue) the animation
        /// </summary>
        public virtual void Start()
        {
            // Stopwatch.Start resumes from the time already counted, so Stop followed by Start
            // continues the animation rather than restarting it.
            m_oStopwatch.Start();
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// advance the animation one frame in time.
        /// </summary>
        public virtual void Step()
        {
            // The step count feeds only the frames-per-second figure reported when the animation
            // finishes.
            m_iStepCount++;

            // Percent and step time both come from this one clock reading, so they describe the
            // same instant. The first step measures from zero, so its step time is all the time
            // since Start.
            long lMilliseconds = m_oStopwatch.ElapsedMilliseconds;

            // Percent has no upper bound here: 1500 ms into a 1000 ms animation gives 1.5, which
            // the loop check below wraps or the finished check catches.
            m_fPercent = ((float)lMilliseconds) / m_fTotalTime;
            // The step time is the time passed since the previous step.
            m_iStepTime = lMilliseconds - m_iLastMilliseconds;
            m_iLastMilliseconds = lMilliseconds;

            // When looping, only the fractional part is kept: 2500 ms of a 1000 ms loop gives 2.5,
            // which becomes 0.5. A looping animation therefore never reaches the finished branch
            // through its percent.
            if (m_bLoop && m_fPercent >= 1f)
            {
                m_fPercent = m_fPercent % 1f;
            }
            // Once the finished flag is set it stays set, so later steps keep taking this branch;
            // a subclass may also set the flag itself.
            if (m_fPercent >= 1f || m_bFinished)
            {
                m_bFinished = true;
                // Example: 90 steps over 1500 ms gives 90 / 1500 * 1000 = 60 frames per second.
                double FPS = ((double)m_iStepCount) / ((double)m_oStopwatch.ElapsedMilliseconds) * 1000d;
                m_oScene.Annotation3D.Document.Documents.DoDebug( "fps", FPS.ToString() );
            }
            // Order matters: a subclass may rewrite m_fPercent inside ComputeActiveView. The
            // projection and the part updates see that rewritten value because both read the field
            // afterwards.
            m_oActiveView = ComputeActiveView(m_fPercent, m_iStepTime);
            m_oProjection = ComputeProjection(m_fPercent, m_iStepTime);

            ApplyPartTransitions(m_fPercent);
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// Pause the animation
        /// </summary>
        public virtual void Stop()
        {
            m_oStopwatch.Stop();
        }

        //----------------------------------------------------------------------
        protected virtual void ApplyPartTransitions(float pPercent) { }

        //----------------------------------------------------------------------
        protected virtual BBMatrix44 ComputeProjection(float pPercent, long pStepTime)
        {
            // Without a scene or annotation the identity is returned; otherwise the scene's
            // current projection is returned, so an animation that does not override this leaves
            // the projection as it is.
            if (m_oScene == null || m_oScene.Annotation3D == null)
            {
                return BBMatrix44.Identity;
            }
            else
            {
                return m_oScene.RenderState.Projection.Matrix;
            }
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// in subclasses, you should alter this function such that
        /// the value of m_oActiveView at the end of the percent
        /// is the desired result view matrix
        /// </summary>
        /// <param name="pPercent">a value from 0.0f through 1.0f</param>
        protected abstract BBMatrix44 ComputeActiveView(float pPercent, long pStepTime);

        //----------------------------------------------------------------------
        public bool Loop
        {
            get { return m_bLoop; }
            set { m_bLoop = value; }
        }

        //----------------------------------------------------------------------
        public bool Finished
        {
            get { return m_bFinished; }
        }

        //----------------------------------------------------------------------
        public BBMatrix44 ActiveView
        {
            // AnimationEngine reads ActiveView and Projection when it stops a finished animation
            // and writes them into the scene's render state.
            get { return m_oActiveView; }
        }

        //----------------------------------------------------------------------
        public BBMatrix44 Projection
        {
            get { return m_oProjection; }
        }

        //----------------------------------------------------------------------
        public string Name
        {
            // The base class never assigns the name; the subclasses shown set m_sName in their
            // constructors.
            get { return m_sName; }
        }

        //----------------------------------------------------------------------
        #region Protected Variables
        protected Scene.Scene3D m_oScene;
        /// <summary>
        /// Fraction of the duration from the latest Step, after any looping wrap; a subclass may
        /// overwrite it during a step.
        /// </summary>
        protected float m_fPercent;
        #endregion

        //----------------------------------------------------------------------
        #region Private Variables
        private Stopwatch m_oStopwatch;
        /// <summary>
        /// Milliseconds between the two latest steps, passed to both Compute methods.
        /// </summary>
        private long m_iStepTime;
        private long m_iLastMilliseconds;
        private long m_iStepCount;
        private bool m_bLoop;
        #endregion

        //----------------------------------------------------------------------
        #region Protected Variables
        protected BBMatrix44 m_oActiveView;
        protected BBMatrix44 m_oProjection;
        protected float m_fTotalTime;
        protected bool m_bFinished;
        protected string m_sName;
        #endregion
    }
}
