/*
 * Animates from the annotation's previous view to its current one. The constructor captures both
 * views and their projections relative to each other, then fills a buffer of per-part transition
 * nodes. Each step eases the fraction with a cubic ease-in-out curve. It then interpolates the
 * camera by splitting both view matrices into translation, scale and rotation quaternion, lerps
 * the projection and passes the buffer to the parts. The annotation's IsAnimatingParts flag is
 * claimed under a lock; when it is already set, this transition moves only the camera.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SlimDX;
using Mirilix.Framework.View;
using DradeZa.Annotations;
using Mirilix.Util._3D;
using GdipColor = System.Drawing.Color;

namespace DradeZa.PDFGraphics3D.Animation {
    public class AnimationViewTransition : AAnimationBase {
        private View3D prevView;
        private View3D nextView;

        private Matrix pPrevViewProjection;
        private Matrix pPrevViewProjectionNextView;
        /// <summary>
        /// Keyed by view-node name or part InternalName; an empty buffer turns part transitions
        /// off.
        /// </summary>
        private Dictionary<string, TransitionNode3D> m_oTransitionBuffer;
        #region TransitionNode3D
        /// <summary>
        /// Start and end matrices for one part; the Set flags mark which of the two positions hold
        /// real values.
        /// </summary>
        public class TransitionNode3D {
            public Matrix PreviousPosition;
            public bool PreviousPositionSet;

            public Matrix NextPosition;
            public bool NextPositionSet;

            private ViewNode3D m_NextViewNode;
            public ViewNode3D NextViewNode {
                get {
                    return m_NextViewNode;
                }
                private set {
                    m_NextViewNode = value;
                }
            }

            /// <summary>
            /// used when something was visible 
            /// </summary>
            public TransitionNode3D(Matrix pPreviousPosition, ViewNode3D pNextViewNode) {
                NextViewNode = pNextViewNode;

                PreviousPositionSet = true;
                PreviousPosition = pPreviousPosition;

                NextPositionSet = false;
                NextPosition = Matrix.Identity;
            }

            /// <summary>
            /// used when something was not visible 
            /// </summary>
            public TransitionNode3D(ViewNode3D pNextViewNode) {
                NextViewNode = pNextViewNode;

                PreviousPositionSet = false;
                PreviousPosition = Matrix.Identity;

                NextPositionSet = false;
                NextPosition = Matrix.Identity;
            }
            /// <summary>
            /// Decomposes both matrices and interpolates translation, uniform scale and rotation
            /// separately before recombining them. In the DirectX row-vector order, scale * rot *
            /// tran scales first, then rotates, then translates.
            /// </summary>
            public Matrix ComponentStepPercentForParts(float pPercent, Matrix pStartMatrix, Matrix pEndMatrix) {
                float x0, y0, z0, s0, x1, y1, z1, s1;
                Quaternion q0, q1;
                MatrixUtil.GetParts(pStartMatrix, out x0, out y0, out z0, out s0, out q0);
                MatrixUtil.GetParts(pEndMatrix, out x1, out y1, out z1, out s1, out q1);

                Matrix rot = Matrix.RotationQuaternion(Quaternion.Lerp(q0, q1, pPercent));

                Matrix tran = Matrix.Translation(Vector3.Lerp(new Vector3(x0, y0, z0), new Vector3(x1, y1, z1), pPercent));

                Matrix scale = Matrix.Lerp(Matrix.Scaling(s0, s0, s0), Matrix.Scaling(s1, s1, s1), pPercent);

                return scale * rot * tran;
            }
        }
        #endregion

        public AnimationViewTransition(BB3DControl pBB3DControl, long pTotalMilliseconds) : base(pBB3DControl, pTotalMilliseconds) {
            m_sName = Mirilix.Properties.Resources.StrViewTransition;

            // Without a previous view both ends are the current view, so the camera does not move.
            nextView = m_oBB3DControl.Annotation3D.CurrentView;
            prevView = m_oBB3DControl.Annotation3D.PreviousView;
            if (prevView == null) {
                prevView = nextView;
            }

            m_bFinished = prevView == null;
            // These two projections are the endpoints that ComputeProjection blends between.
            pPrevViewProjection = prevView.projection(m_oBB3DControl, nextView);
            pPrevViewProjectionNextView = nextView.projection(m_oBB3DControl, prevView);

            Dictionary<string, ViewNode3D> pPrevViewDict = prevView.ViewNodeDict;
            // A copy is made so the loop below iterates over its own dictionary, not the view's.
            Dictionary<string, ViewNode3D> pCurrentViewDict = nextView.ViewNodeDict == null ? null : new Dictionary<string, ViewNode3D>(nextView.ViewNodeDict);

            int pBufferSize = 0;

            if (pPrevViewDict != null) {
                pBufferSize += pPrevViewDict.Values.Count;
            }
            if (pCurrentViewDict != null) {
                pBufferSize += pCurrentViewDict.Values.Count;
            }
            // The capacity is the sum of both node counts, an upper bound for this buffer.
            m_oTransitionBuffer = new Dictionary<string, TransitionNode3D>(pBufferSize);

            // Nothing to transition on the part side, so the buffer stays empty.
            if (!nextView.HasViewArrayReset &&
                    pPrevViewDict == null &&
                    pCurrentViewDict == null) {
                return;
            }

            lock (m_oBB3DControl.Annotation3D) {
                bool activeViewHasBeenReplaced = m_oBB3DControl.Annotation3D.IsAnimatingParts;
                if (activeViewHasBeenReplaced) {
                    return;
                }
                m_oBB3DControl.Annotation3D.IsAnimatingParts = true;
            }

            if (pCurrentViewDict != null) {
                // Nodes of the new view start with no previous position.
                foreach (ViewNode3D nextViewNode in pCurrentViewDict.Values) {
                    m_oTransitionBuffer.Add(nextViewNode.Name, new TransitionNode3D(nextViewNode));
                }
            }

            // On a view-array reset, each part is mapped to its parent when it has one. A part is
            // added only when its previous reset node differs from its current one. ContainsKey
            // prevents a second Add when several children share a parent.
            if (nextView.HasViewArrayReset && m_oBB3DControl.Parts != null) {
                foreach (APart3D p in m_oBB3DControl.Parts) {
                    APart3D o_p = p;
                    if (p.Parent != null) {
                        o_p = p.Parent;
                    }
                    if (!m_oTransitionBuffer.ContainsKey(o_p.InternalName)) {
                        if (o_p.PreviousResetNode() != o_p.ResetNode()) {
                            m_oTransitionBuffer.Add(o_p.InternalName, new TransitionNode3D(o_p.PreviousResetNode(), null));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After this, m_oBB3DControl and both views are null.
        /// </summary>
        internal override void Dispose() {
            base.Dispose();
            m_oBB3DControl = null;
            nextView = null;
            prevView = null;
        }
        /// <summary>
        /// Overwrites the inherited field, not the parameter, with a cubic ease-in-out. For
        /// example, 0.25 becomes 0.0625, 0.5 stays 0.5, and 0.75 becomes 0.9375. The base
        /// recomputes the raw fraction on each step, so the easing never compounds.
        /// </summary>
        protected override Matrix ComputeActiveView(float pPercent, long pStepTime) {
            //Acceleration time.
            m_fPercent *= 2;
            if (m_fPercent < 1.0f) {
                m_fPercent = 0.5f * m_fPercent * m_fPercent * m_fPercent;
            } else {
                m_fPercent -= 2;
                m_fPercent = 0.5f * (m_fPercent * m_fPercent * m_fPercent + 2);
            }

            // The exact end matrices are returned at the ends instead of interpolated ones.
            if (m_fPercent >= 1 || m_bFinished) {
                return nextView.ActiveView;
            }
            if (m_fPercent <= 0) {
                return prevView.ActiveView;
            }

            return pComputeNextView(m_fPercent);
        }

        /// <summary>
        /// Ignores its parameter and reads the eased field written by ComputeActiveView, which the
        /// base calls first.
        /// </summary>
        protected override Matrix ComputeProjection(float Percent, long pStepTime) {
            if (m_fPercent >= 1 || m_bFinished) {
                return nextView.Projection;
            }
            if (m_fPercent <= 0) {
                return pPrevViewProjection;
            }

            return Matrix.Lerp(pPrevViewProjection, pPrevViewProjectionNextView, m_fPercent);
        }

        /// <summary>
        /// Receives the eased fraction. Once finished, it clears every previous flag and applies
        /// the final state; otherwise the parts interpolate from the buffer. In both cases the node
        /// state is applied last.
        /// </summary>
        protected override void ApplyPartTransitions(float pPercent) {
            if (m_oTransitionBuffer.Count > 0) {
                if (Finished) {
                    foreach (var item in m_oTransitionBuffer.Values) {
                        item.PreviousPositionSet = false;
                    }
                    m_oBB3DControl.CurrentView.applyTransitionNucleus(m_oBB3DControl.Parts);
                } else {
                    m_oBB3DControl.Parts.ApplyTransitionNodeArray(m_oTransitionBuffer, pPercent, prevView.HasViewArrayReset, nextView.HasViewArrayReset);
                }

                m_oBB3DControl.CurrentView.applyAllTransitionNodeState(m_oBB3DControl.Parts, false);
            }
        }

        /// <summary>
        /// Like ComponentStepPercentForParts, except the decomposition also takes each view's
        /// center-of-orbit distance, which is lerped as well: distances 10 and 20 give 15 at 0.5.
        /// </summary>
        private Matrix pComputeNextView(float percent) {
            float d, i, q, ff, gg, ii, qq, ffff;
            Quaternion q0, q1;
            MatrixUtil.GetParts(prevView.ActiveView, prevView.ActiveView_CenterOfOrbitDistance, out d, out i, out q, out ff, out q0);

            MatrixUtil.GetParts(nextView.ActiveView, nextView.ActiveView_CenterOfOrbitDistance, out gg, out ii, out qq, out ffff, out q1);

            Matrix rot = Matrix.RotationQuaternion(Quaternion.Lerp(q0, q1, percent));

            Matrix tran = Matrix.Lerp(Matrix.Translation(d, i, q), Matrix.Translation(gg, ii, qq), percent);

            Matrix scale = Matrix.Lerp(Matrix.Scaling(ff, ff, ff), Matrix.Scaling(ffff, ffff, ffff), percent);

            Matrix centerOfOrbit = Matrix.Lerp(Matrix.Translation(0, 0, prevView.ActiveView_CenterOfOrbitDistance),
                Matrix.Translation(0, 0, nextView.ActiveView_CenterOfOrbitDistance), percent);

            return tran * centerOfOrbit * rot * centerOfOrbit * scale;
        }
    }
}
