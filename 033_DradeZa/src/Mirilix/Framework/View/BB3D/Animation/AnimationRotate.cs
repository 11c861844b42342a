namespace Mirilix.Framework.View.BB3D.Animation
{
    using Mirilix.NORTEVEX;
    using Mirilix.Util._3D;

    /// <summary>
    /// This AnimationRotate class derives from AAnimationBase.  It animates the 3D
    /// model by cycling the rotation angles of the view matrix.
    /// </summary>
    public class AnimationRotate : AAnimationBase
    {
        private float m_fPrevAngle;
        private bool m_bCounter;
        public static readonly string AnimationName = Mirilix.Properties.Resources.StrRotate;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationRotate"/> class.
        /// </summary>
        /// <param name="pCommandCenter">Command Center for the 3D Annotation.</param>
        /// <param name="pReverse">Whether or not to rotate the animation in reverse.</param>
        /// <param name="pTotalMilliseconds">Total time it will take to complete an animation cycle.</param>
        public AnimationRotate(CommandCenter3D pCommandCenter, bool pReverse, long pTotalMilliseconds)
            : base(pCommandCenter, pTotalMilliseconds)
        {
            this.m_sName = AnimationName;
            this.m_fPrevAngle = 0;
            this.m_bCounter = pReverse;
        }

        /// <summary>
        /// Computes the current model transformation matrix.
        /// </summary>
        /// <param name="pPercent">Relative amount of elapsed time animating.</param>
        /// <param name="pStepTime">The amount of time the animation has been animating</param>
        /// <returns>Animated model transformation matrix.</returns>
        protected override BBMatrix44 ComputeActiveView(float pPercent, long pStepTime)
        {
            if (m_oCommandCenter == null || m_oCommandCenter.Annotation3D == null)
                return BBMatrix44.Identity;

            // The rotation is applied incrementally to the current render view. Only the change in
            // percent since the last step is turned into an angle.
            float fDiff = pPercent - this.m_fPrevAngle; // Difference since last animation.

            // When the percent wraps from near 1 back to near 0 while looping, the difference
            // becomes negative, which takes back almost a full turn. That equals a small forward
            // step modulo one revolution.
            this.m_fPrevAngle = pPercent; // Save current percent, so stopping and starting the animation doesn't allow the view to jump

            RenderState3D oState = m_oCommandCenter.RenderState;

            // Make a rotation matrix about the current center of orbit.
            float angle = this.m_bCounter ? -1 : 1;
            // The model is moved to the orbit center before the yaw, and moved back afterwards in
            // the next statement, so it rotates about the center of orbit rather than the eye.
            BBMatrix44 oMatrix = BBMatrix44.Translation(0.0, 0.0, -oState.CenterOfOrbitDistance) * BBMatrix44.RotationYawPitchRoll(angle * (float)(System.Math.PI * fDiff * 2), 0.0, 0.0); // rotate!

            // The product order is view, then rotation at the orbit center, then translation back.
            // Changing the order changes the pivot.
            oMatrix = oState.View * oMatrix * BBMatrix44.Translation(0.0, 0.0, oState.CenterOfOrbitDistance);

            return oMatrix;
        }
    }
}
