/*
 * Base for stopwatch-driven camera animations. Start runs the stopwatch, and each Step turns
 * elapsed time into a fraction of the total duration plus the milliseconds since the previous
 * step. It then calls ComputeActiveView, ComputeProjection and ApplyPartTransitions in that order
 * and caches the two matrices for the ActiveView and Projection properties. Start must come before
 * Step, or elapsed time stays zero. Once the fraction reaches 1 without Loop, Finished becomes
 * true and a frames-per-second figure is published on each later step.
 */
using System.Diagnostics;

using SlimDX;

using Mirilix.Framework.View;

namespace DradeZa.PDFGraphics3D.Animation {
    public abstract class AAnimationBase {
        public AAnimationBase(BB3DControl pBB3DControl, long pTotalMilliseconds) {
            m_oBB3DControl = pBB3DControl;
            m_oStopwatch = new Stopwatch();
            m_lStepCount = 0;
            m_fTotalTime = pTotalMilliseconds;
            m_bFinished = false;
            m_bLoop = false;
        }

        protected abstract Matrix ComputeActiveView(float pPercent, long pStepTime);

        /// <summary>
        /// Sets the total time to -1 and drops the control and stopwatch, so the instance is not
        /// meant to be stepped again after this.
        /// </summary>
        internal virtual void Dispose() {
            m_oBB3DControl = null;
            if (m_oStopwatch != null) {
                m_oStopwatch.Stop();
            }
            m_oStopwatch = null;
            m_lStepCount = 0;
            m_fTotalTime = -1.0f;
            m_bFinished = false;
        }

        public virtual void Start() {
            m_oStopwatch.Start();
        }

        public virtual void Step() {
            ++m_lStepCount;
            long lElapsed = m_oStopwatch.ElapsedMilliseconds;
            // Float division because the total is a float: 1500 ms of a 3000 ms total gives 0.5. A
            // zero total makes any positive elapsed time infinite, so the animation finishes on
            // that step.
            m_fPercent = lElapsed / m_fTotalTime;
            m_lStepTime = lElapsed - m_lLastElapsed;
            m_lLastElapsed = lElapsed;

            // Looping keeps only the fractional part, so 2.25 becomes 0.25 and the fraction alone
            // never finishes a looping animation; only m_bFinished set by a subclass can.
            if (m_bLoop && m_fPercent >= 1.0f) {
                m_fPercent %= 1.0f;
            }

            // Finished is sticky: once set, every later step re-enters this branch and republishes
            // the statistic.
            if (m_fPercent >= 1.0f || m_bFinished) {
                m_bFinished = true;
                // Average steps per second over the whole run, for example 90 steps in 3000 ms
                // gives 30.
                double dFramesPerSecond = (double)m_lStepCount / (double)m_oStopwatch.ElapsedMilliseconds * 1000.0;
                Mirilix.Framework.Redline.Core.Documents.SetStatistic("fps", dFramesPerSecond.ToString());
            }

            m_oActiveView = ComputeActiveView(m_fPercent, m_lStepTime);
            m_oProjection = ComputeProjection(m_fPercent, m_lStepTime);
            ApplyPartTransitions(m_fPercent);
        }

        public virtual void Stop() {
            m_oStopwatch.Stop();
        }

        protected virtual void ApplyPartTransitions(float pPercent) {
        }

        /// <summary>
        /// The default projection follows the annotation's current view on every step, or identity
        /// when there is no annotation.
        /// </summary>
        protected virtual Matrix ComputeProjection(float pPercent, long pStepTime) {
            if (m_oBB3DControl != null && m_oBB3DControl.Annotation3D != null) {
                return m_oBB3DControl.Annotation3D.CurrentView.Projection;
            }
            return Matrix.Identity;
        }

        public bool Loop {
            get {
                return m_bLoop;
            }
            set {
                m_bLoop = value;
            }
        }

        public bool Finished {
            get {
                return m_bFinished;
            }
        }

        public Matrix ActiveView {
            get {
                return m_oActiveView;
            }
        }

        public Matrix Projection {
            get {
                return m_oProjection;
            }
        }

        public string Name {
            get {
                return m_sName;
            }
        }

        protected BB3DControl m_oBB3DControl;
        protected float m_fPercent;
        private Stopwatch m_oStopwatch;
        private long m_lStepTime;
        private long m_lLastElapsed;
        private long m_lStepCount;
        private bool m_bLoop;
        private Matrix m_oActiveView;
        private Matrix m_oProjection;
        protected float m_fTotalTime;
        protected bool m_bFinished;
        protected string m_sName;
    }
}
