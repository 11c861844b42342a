/*
 * Rotates the annotation's current view by one full turn over the total duration. On each step it
 * applies in place only the rotation for the fraction elapsed since the previous step, with the
 * direction negated when reversed.
 */
using System;

using SlimDX;

using DradeZa.Annotations;
using Mirilix.Framework.View;
using Mirilix.Util._3D;

using GdipColor = System.Drawing.Color;
using Mirilix.Properties;

namespace DradeZa.PDFGraphics3D.Animation {
    public class AnimationRotate : AAnimationBase {
        public AnimationRotate(BB3DControl pBB3DControl, bool pReverse, long pTotalMilliseconds) : base(pBB3DControl, pTotalMilliseconds) {
            m_sName = AnimationName;

            m_fLastPercent = 0;
            m_bReverse = pReverse;
        }
        public static readonly string AnimationName = Mirilix.Properties.Resources.StrRotate;
        protected override Matrix ComputeActiveView(float pPercent, long pStepTime) {
            if (m_oBB3DControl != null && m_oBB3DControl.Annotation3D != null) {
                // The increment drives the rotation: going from 0.25 to 0.30 gives 0.05, or 0.1π
                // radians. A loop wrap from 0.95 to 0.05 gives -0.9, a turn of -1.8π that lands
                // where +0.2π would.
                float step = pPercent - m_fLastPercent;
                m_fLastPercent = pPercent;

                View3D vNext = m_oBB3DControl.Annotation3D.CurrentView;

                float multiplier = m_bReverse ? -1 : 1;

                vNext.rotateMatrixInPlace(m_oBB3DControl, multiplier * (float)(Math.PI * step * 2.0), 0, 0, true);

                return vNext.ActiveView;
            }
            return Matrix.Identity;
        }

        private float m_fLastPercent;
        private bool m_bReverse;
    }
}
