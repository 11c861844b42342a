namespace Mirilix.Framework.View.BB3D.Animation
{
    using System.Diagnostics;
    using Mirilix.NORTEVEX;

    /// <summary>
    /// This class is the base class to all animations. The base provides a framework for executing an
    /// animation which extends to a 3D view.
    /// </summary>
    public abstract class AAnimationBase
    {
        /// <summary>
        /// Command Center of the 3D Annotation and its graphic cards.
        /// </summary>
        protected CommandCenter3D m_oCommandCenter;

        /// <summary>
        /// Percent the animation has completed.
        /// </summary>
        protected float m_fPercent;

        /// <summary>
        /// True total time passed since animation began.
        /// </summary>
        private Stopwatch m_oSW;

        /// <summary>
        /// Milliseconds value passed on to the view computations.
        /// </summary>
        private long m_lLastMS;

        /// <summary>
        /// Stopwatch milliseconds at the previous step.
        /// </summary>
        private long m_lLastElapsed;

        /// <summary>
        /// How many steps the animation has gone through.
        /// </summary>
        private long m_lStepCount;

        /// <summary>
        /// Should the animation repeat, once it's completed.
        /// </summary>
        private bool m_bLoop;

        /// <summary>
        /// Model View Matrix.
        /// </summary>
        private BBMatrix44 m_mView;

        /// <summary>
        /// Projection Matrix.
        /// </summary>
        private BBMatrix44 m_mProjection;

        /// <summary>
        /// Total time the animation will take to complete one cycle.
        /// </summary>
        protected float m_fTotalTime;

        /// <summary>
        /// Has the animation reached a 100% completion percentage.
        /// </summary>
        protected bool m_bFinished;

        /// <summary>
        /// Name of the animation.
        /// </summary>
        protected string m_sName;

        /// <summary>
        /// Initializes a new instance of the <see cref="AAnimationBase"/> class.
        /// </summary>
        /// <param name="pCommandCenter">Command Center for the 3D Annotation.</param>
        /// <param name="pTotalMilliseconds">Total time it will take to complete an animation cycle.</param>
        public AAnimationBase(CommandCenter3D pCommandCenter, long pTotalMilliseconds)
        {
            this.m_oCommandCenter = pCommandCenter;
            this.m_oSW = new Stopwatch();
            this.m_lStepCount = 0;
            this.m_fTotalTime = pTotalMilliseconds;
            this.m_bFinished = false;
            this.m_bLoop = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the animation should loop over.
        /// </summary>
        public bool Loop
        {
            get { return this.m_bLoop; }
            set { this.m_bLoop = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this animation has reached 100% completion percentage.
        /// </summary>
        public bool Finished
        {
            get { return this.m_bFinished; }
        }

        /// <summary>
        /// Gets the model view matrix computed by the last call to Step().
        /// </summary>
        public BBMatrix44 ActiveView
        {
            get { return this.m_mView; }
        }

        /// <summary>
        /// Gets the projection matrix computed by the last call to Step().
        /// </summary>
        public BBMatrix44 Projection
        {
            get { return this.m_mProjection; }
        }

        /// <summary>
        /// Gets the name of the animation.
        /// </summary>
        public string Name
        {
            get { return this.m_sName; }
        }

        /// <summary>
        /// Internal Dispose of 3D View Animation. Used to setup any remaining state between animations.
        /// </summary>
        internal virtual void Dispose()
        {
            // After Dispose the stopwatch is null, so calling Start, Step or Stop would throw. The
            // instance must not be reused.
            m_oCommandCenter = null;

            if (m_oSW != null)
                m_oSW.Stop();

            m_oSW = null;
            m_lStepCount = 0;
            this.m_fTotalTime = -1f;
            this.m_bFinished = false;
        }

        /// <summary>
        /// Start the 3D animation.
        /// </summary>
        public virtual void Start()
        {
            // The stopwatch resumes without a reset, so a Stop followed by Start continues from
            // the elapsed time already counted.
            this.m_oSW.Start();
        }

        /// <summary>
        /// Step to the next frame of 3D animation.
        /// </summary>
        public virtual void Step()
        {
            long lSWElapsed;
            this.m_lStepCount++; // Count of total steps the animation has gone through.

            // The elapsed time is never reset here, so with looping on, the percent is taken
            // modulo one cycle; for example 2500 ms over a 1000 ms cycle gives 2.5 and then 0.5.
            lSWElapsed = m_oSW.ElapsedMilliseconds;
            // The float division gives a fraction of one cycle. If the total time is zero the
            // result is infinity or NaN, and Dispose sets it to -1, which makes every percent
            // negative.
            this.m_fPercent = lSWElapsed / this.m_fTotalTime;

            // The step time is the time passed since the previous step.
            this.m_lLastMS = lSWElapsed - this.m_lLastElapsed;
            this.m_lLastElapsed = lSWElapsed;

            // With Looping enbaled, reset percentage when it reaches 100%.
            if (this.m_bLoop && this.m_fPercent >= 1)
            {
                this.m_fPercent = this.m_fPercent % 1f;
            }

            // Once finished is set, it stays set, so later steps keep producing the final view
            // even if the percent is lower.
            if (this.m_fPercent >= 1 || this.m_bFinished)
            {
                this.m_bFinished = true;

                // Steps through the last iteration to allow the animation to set up the final view.
                double fps = ((double)this.m_lStepCount / (double)this.m_oSW.ElapsedMilliseconds) * 1000;
                Redline.Core.Documents.Trace("fps", fps.ToString());
            }

            // Calculate the view based on the amount of time that has passed.
            this.m_mView = this.ComputeActiveView(this.m_fPercent, this.m_lLastMS);
            // The view is computed before the projection, so subclasses can change m_fPercent in
            // ComputeActiveView and ComputeProjection will then see the adjusted value.
            this.m_mProjection = this.ComputeProjection(this.m_fPercent, this.m_lLastMS);

            // Apply the animation to any parts currently loaded.
            this.ApplyPartTransitions(this.m_fPercent);
        }

        /// <summary>
        /// Stop the 3D animation.
        /// </summary>
        public virtual void Stop()
        {
            this.m_oSW.Stop();
        }

        /// <summary>
        /// Apply any animations to loaded parts. This method only works if the animation is interacting with a pre
        /// created array of parts. The GUI will not display this as an animation, but instant placements of all parts.
        /// This is handled by the command center apply methods.
        /// </summary>
        /// <param name="pPercent">Percentage that has been completed through the animation.</param>
        protected virtual void ApplyPartTransitions(float pPercent)
        {
        }

        /// <summary>
        /// Retireve and apply the projection model.
        /// </summary>
        /// <param name="pPercent">Percentage that has been completed through the animation.</param>
        /// <param name="pStepTime">The amount of time the animation has been animating.</param>
        /// <returns>Computed active version of the current projection.</returns>
        protected virtual BBMatrix44 ComputeProjection(float pPercent, long pStepTime)
        {
            // Without an annotation the identity matrix is used, so a step never dereferences a
            // missing render state.
            if (m_oCommandCenter == null || m_oCommandCenter.Annotation3D == null)
                return BBMatrix44.Identity;

            return m_oCommandCenter.RenderState.Projection.Matrix;
        }

        /// <summary>
        /// Apply the animation to the current view matrix.
        /// </summary>
        /// <param name="pPercent">Percentage that has been completed through the animation.</param>
        /// <param name="pStepTime">The amount of time the animation has been animating.</param>
        /// <returns>Computed active version of the current model view.</returns>
        protected abstract BBMatrix44 ComputeActiveView(float pPercent, long pStepTime);
    }
}
