/*
 * Spins the camera around the centre of orbit about the y axis, making one full turn over the
 * animation's duration in the chosen direction. Each step turns by the change in percent since the
 * previous step and applies that turn on top of the render state's current view.
 */
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics3D.Animation
{
    /// <summary>
    /// This class represents a rotate animation. The animated object rotates
    /// around its local y-axis until total + additional degrees has been accumulated.
    /// </summary>
    public class AnimationRotate : AAnimationBase
    {
        public AnimationRotate(Scene3D pScene, bool pReverse, long pTotalMilliseconds)
            : base(pScene, pTotalMilliseconds)
        {
            m_sName = AnimationName;
            m_fPreviousPercent = 0f;
            m_bReverse = pReverse;
            // The starting matrices come from the render state so that ActiveView and Projection
            // are valid before the first Step; the scene must not be null here.
            m_oActiveView = m_oScene.RenderState.View;
            m_oProjection = m_oScene.RenderState.Projection.Matrix;
        }

        protected override BBMatrix44 ComputeActiveView(float pPercent, long pStepTime)
        {
            if (m_oScene != null && m_oScene.Annotation3D != null)
            {
                // Only the change since the last step is turned: going from 0.25 to 0.5 gives 0.25
                // of 2π, a quarter turn. After a looping wrap from 0.95 to 0.05 the difference is
                // -0.9, and -0.9 of a turn lands on the same angle as 0.1.
                float fPercentDiff = pPercent - m_fPreviousPercent;
                m_fPreviousPercent = pPercent;

                RenderState3D oRenderState = m_oScene.RenderState;

                BBMatrix44 oViewMatrix = oRenderState.View;

                float fDir = m_bReverse ? -1 : 1;

                // Shifting by the orbit distance, rotating and then shifting back makes the turn
                // pivot on the centre of orbit rather than on the camera.
                BBMatrix44 oTranslationMatrix = BBMatrix44.Translation(0, 0, -oRenderState.CenterOfOrbitDistance);
                BBMatrix44 oRotationMatrix = BBMatrix44.RotationYawPitchRoll(fDir * (float)(System.Math.PI * (fPercentDiff * 2)), 0, 0);
                BBMatrix44 oTranslationMatrixInverted = BBMatrix44.Translation(0, 0, oRenderState.CenterOfOrbitDistance);

                BBMatrix44 oRotationViewMatrix = oTranslationMatrix * oRotationMatrix;
                oRotationViewMatrix = oRotationViewMatrix * oTranslationMatrixInverted;

                // Apply rotation to current view

                return oViewMatrix * oRotationViewMatrix;
            }

            return BBMatrix44.Identity;
        }

        private float m_fPreviousPercent;

        public static readonly string AnimationName = DradeZa.Properties.Resources.StrRotate;

        private bool m_bReverse;
    }
}
