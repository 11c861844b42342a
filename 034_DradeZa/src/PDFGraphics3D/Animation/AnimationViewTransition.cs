/*
 * Moves the camera from the render state's previous view and projection to the current ones,
 * easing the progress with a cubic curve. At the same time it moves scene nodes from their
 * previous positions to the ones the new view gives them. The constructor captures both ends and
 * builds a table of node transitions, and each Step then blends the view, the projection and the
 * nodes from the eased percent. Only one transition at a time may move parts: it claims the
 * scene's IsAnimatingParts flag under a lock and releases it when it finishes or is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Properties;
using DradeZa.Util;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.Animation
{
    /// <summary>
    /// This class represents a view transition animation which is simply animated movement between
    /// two 3d view states.
    /// </summary>
    public class AnimationViewTransition : AAnimationBase
    {
        //----------------------------------------------------------------------
        public class TransitionNode3D
        {
            /// <summary>
            /// Null when the node comes from a reset to its default position rather than from a
            /// node of the next view.
            /// </summary>
            public ViewNode3D NextViewNode { get; private set; }

            /// <summary>
            /// Start and end matrices of this node's move.
            /// </summary>
            public BBMatrix44 PreviousPosition;
            public BBMatrix44 NextPosition;

            public TransitionNode3D(BBMatrix44 pPreviousPosition, BBMatrix44 pNextPosition)
            {
                NextViewNode = null;
                PreviousPosition = pPreviousPosition;
                NextPosition = pNextPosition;
            }

            /// <summary>
            /// Both ends come from the scene node's own previous and current positions; the view
            /// node is only carried along.
            /// </summary>
            public TransitionNode3D(ViewNode3D pNextViewNode, SceneNode node)
            {
                NextViewNode = pNextViewNode;
                PreviousPosition = node.GetPreviousPosition();
                NextPosition = node.GetPosition();
            }

            //----------------------------------------------------------------------
            /// <summary>
            /// This function interpolates between the given start matrix and end
            /// matrix given the current percentage of the transition
            /// </summary>
            /// <param name="pPercent">the current percent between 0.0f and 1.0f to interpolate the matrix</param>
            /// <param name="pStartMatrix">the beginning transition matrix</param>
            /// <param name="pEndMatrix">the ending transition matrix</param>
            public BBMatrix44 ComponentStepPercentForParts(float pPercent, BBMatrix44 pStartMatrix, BBMatrix44 pEndMatrix)
            {
                double fStartDistance;
                double fStartTranslationMatrixX;
                double fStartTranslationMatrixY;
                double fStartTranslationMatrixZ;
                BBQuaternion oStartRotationQuaternion;
                // Each matrix is split into a translation, a distance and a rotation quaternion so
                // that these can be blended separately instead of blending raw matrix entries.
                MatrixUtil.GetParts(pStartMatrix, out fStartTranslationMatrixX, out fStartTranslationMatrixY, out fStartTranslationMatrixZ, out fStartDistance, out oStartRotationQuaternion);

                double fEndDistance;
                double fEndTranslationMatrixX;
                double fEndTranslationMatrixY;
                double fEndTranslationMatrixZ;
                BBQuaternion oEndRotationQuaternion;
                MatrixUtil.GetParts(pEndMatrix, out fEndTranslationMatrixX, out fEndTranslationMatrixY, out fEndTranslationMatrixZ, out fEndDistance, out oEndRotationQuaternion);

                // The rotation is a linear blend of the two quaternions at the given percent.
                BBMatrix44 oRotationMatrix = BBMatrix44.RotationQuaternion(BBQuaternion.Lerp(oStartRotationQuaternion, oEndRotationQuaternion, pPercent));

                // The translation is blended as a point: from x 0 to x 10, a percent of 0.5 gives
                // x 5.
                BBMatrix44 oTranslationMatrix = BBMatrix44.Translation(
                                            BBVector3.Lerp(
                                                new BBVector3(fStartTranslationMatrixX, fStartTranslationMatrixY, fStartTranslationMatrixZ),
                                                new BBVector3(fEndTranslationMatrixX, fEndTranslationMatrixY, fEndTranslationMatrixZ),
                                                pPercent));

                // The distance becomes a uniform scale, which is blended between the start scale
                // and the end scale.
                BBMatrix44 oCameraScaleMatrix = BBMatrix44.Lerp(BBMatrix44.Scaling(fStartDistance, fStartDistance, fStartDistance), BBMatrix44.Scaling(fEndDistance, fEndDistance, fEndDistance), pPercent);

                // The parts are recombined as scale, then rotation, then translation.
                return oCameraScaleMatrix * oRotationMatrix * oTranslationMatrix;
            }
        }

        //----------------------------------------------------------------------
        public AnimationViewTransition(Scene3D pScene, long pTotalMilliseconds, bool pViewSelected)
            : base(pScene, pTotalMilliseconds)
        {
            m_sName = Resources.StrViewTransition;

            //our next view is the current view already loaded in the render state
            m_oNextView = m_oScene.RenderState.CurrentView;
            // The next view is the one already current in the render state; with no previous view
            // the transition starts from that same view.
            m_oPreviousView = m_oScene.RenderState.PreviousView;
            if (m_oPreviousView == null)
            {
                //we don't have a previous view, assume the viewport view before switching
                m_oPreviousView = m_oNextView;
            }
            m_bFinished = (m_oPreviousView == null);

            // Both end projections are built once here, so each step only blends two fixed
            // matrices.
            m_oPreviousProjection = m_oScene.RenderState.PreviousState.Projection.GetProjectionMatrix(1.0f, 0.0f, pScene, m_oScene.RenderState.Projection, null, null);
            m_oNextProjection = m_oScene.RenderState.Projection.GetProjectionMatrix(1.0f, 0.0f, pScene, m_oScene.RenderState.PreviousState.Projection, null, null);

            // The start and end view matrices and orbit distances come from the previous and
            // current render states.
            m_oStartingViewMatrix = m_oScene.RenderState.PreviousState.View;
            m_oEndingViewMatrix = m_oScene.RenderState.View;
            m_fStartingOrbitDistance = m_oScene.RenderState.PreviousState.CenterOfOrbitDistance;
            m_fEndingOrbitDistance = m_oScene.RenderState.CenterOfOrbitDistance;
            // ActiveView and Projection hold the starting values until the first Step.
            m_oActiveView = m_oStartingViewMatrix;
            m_oProjection = m_oPreviousProjection;

            Dictionary<string, ViewNode3D> m_oPreviousNodes = m_oPreviousView.ViewNodeDict;
            // The next view's nodes are copied into a new dictionary, while the previous view's
            // dictionary is used as it is; the table's capacity is the sum of both counts.
            Dictionary<string, ViewNode3D> m_oNextNodes = m_oNextView.ViewNodeDict == null ? null : new Dictionary<string, ViewNode3D>(m_oNextView.ViewNodeDict);
            var iCount = 0;
            if (m_oPreviousNodes != null)
            {
                iCount += m_oPreviousNodes.Values.Count;
            }
            if (m_oNextNodes != null)
            {
                iCount += m_oNextNodes.Values.Count;
            }
            m_oTransitionNodes = new Dictionary<string, TransitionNode3D>(iCount);
            // With no node data on either side and no reset, the table stays empty and the part
            // flag is not claimed, so only the camera moves.
            if (!m_oNextView.HasViewArrayReset && m_oPreviousNodes == null && m_oNextNodes == null)
            {
                //nothing to animate, return
                return;
            }

            // Testing and setting the flag under one lock keeps two transitions from both claiming
            // the parts. A transition that finds the flag already set moves only the camera and
            // never clears the flag.
            lock (m_oScene.Annotation3D)
            {
                if (m_oScene.IsAnimatingParts)
                {
                    //parts are already animating, return
                    return;
                }
                m_oScene.IsAnimatingParts = true;
                m_bOwnsPartAnimation = true;
            }
            // With pViewSelected false the flag is still claimed, but no node transitions are
            // added.
            if (pViewSelected)
            {
                if (m_oNextNodes != null)
                {
                    foreach (ViewNode3D viewNode in m_oNextNodes.Values)
                    {
                        // View nodes whose name matches no group node in the scene are skipped.
                        SceneNode sceneNode = m_oScene.FindGroupNode(viewNode.Name);
                        if (sceneNode != null)
                        {
                            m_oTransitionNodes.Add(viewNode.Name, new TransitionNode3D(viewNode, sceneNode));
                        }
                    }
                }

                // When the next view resets the node array, each part's parent node that is not
                // yet listed and whose previous position differs from its default is moved back to
                // the default.
                if (m_oNextView.HasViewArrayReset && m_oScene.PartGroup != null)
                {
                    foreach (APart3D part in m_oScene.PartGroup.AllParts)
                    {
                        SceneNode sceneNode = part.Parent;
                        if (!m_oTransitionNodes.ContainsKey(sceneNode.InternalName) && sceneNode.GetPreviousPosition() != sceneNode.GetDefaultPosition())
                        {
                            m_oTransitionNodes.Add(sceneNode.InternalName, new TransitionNode3D(sceneNode.GetPreviousPosition(), sceneNode.GetDefaultPosition()));
                        }
                    }
                }
            }
        }

        internal override void Dispose()
        {
            // The flag is released before base.Dispose, which clears the scene that
            // ReleasePartAnimation needs.
            ReleasePartAnimation();
            base.Dispose();
            m_oScene = null;
            m_oNextView = null;
            m_oPreviousView = null;
        }

        protected override BBMatrix44 ComputeActiveView(float pPercent, long pStepTime)
        {
            //ease the percentage in and out with a cubic curve
            m_fPercent *= 2.0f;
            // This rewrites the shared m_fPercent rather than pPercent, so ComputeProjection and
            // ApplyPartTransitions, which Step calls afterwards, use the eased value. Examples:
            // 0.25 becomes 0.0625, 0.5 stays 0.5, 0.75 becomes 0.9375 and 1 stays 1.
            if (m_fPercent < 1f)
            {
                m_fPercent = 0.5f * m_fPercent * m_fPercent * m_fPercent;
            }
            else
            {
                // Second half: a raw 0.75 doubles to 1.5 and becomes -0.5 here, and 0.5 * (-0.125
                // + 2) gives 0.9375.
                m_fPercent -= 2;
                m_fPercent = 0.5f * (m_fPercent * m_fPercent * m_fPercent + 2f);
            }

            // Once the eased value reaches 1, or the animation is finished, the exact end matrix
            // is returned instead of a blend.
            if (m_fPercent >= 1f || m_bFinished)
            {
                return m_oEndingViewMatrix;
            }
            else if (m_fPercent <= 0.0f)
            {
                return m_oStartingViewMatrix;
            }
            else
            {
                return ComponentStepPercent(m_fPercent);
            }
        }

        protected override BBMatrix44 ComputeProjection(float Percent, long pStepTime)
        {
            // The blend is driven by the eased m_fPercent that ComputeActiveView left in the
            // field.
            if (m_fPercent >= 1f || m_bFinished)
            {
                return m_oNextProjection;
            }
            else if (m_fPercent <= 0.0f)
            {
                return m_oPreviousProjection;
            }
            else
            {
                return BBMatrix44.Lerp(m_oPreviousProjection, m_oNextProjection, m_fPercent);
            }
        }

        protected override void ApplyPartTransitions(float pPercent)
        {
            // Nothing is moved when the table is empty or the scene has no part group.
            if (m_oTransitionNodes.Count > 0 && m_oScene.PartGroup != null)
            {
                if (Finished)
                {
                    // On the final step the next view's node array is applied directly, so parts
                    // land exactly on their targets instead of on the last blend.
                    m_oScene.ApplyNodeArray(m_oNextView, m_oScene.PartGroup);
                }
                else
                {
                    m_oScene.PartGroup.ApplyTransitionNodeArray(m_oTransitionNodes, pPercent, m_oPreviousView.HasViewArrayReset, m_oNextView.HasViewArrayReset);
                }
                // Cross sections are refreshed only when some node taken from the next view
                // carries its own node matrix.
                if (m_oTransitionNodes.Values.Any(n => n.NextViewNode != null && n.NextViewNode.HasNodeMatrix))
                {
                    m_oScene.RenderState.CrossSectionManager.Invalidate();
                }
            }

            // Finishing releases the part flag even when no parts were moved, so another
            // transition can claim it.
            if (Finished)
            {
                ReleasePartAnimation();
            }
        }

        /// <summary>
        /// Clears the part animation flag if this transition claimed it.
        /// </summary>
        private void ReleasePartAnimation()
        {
            // Only the transition that claimed the flag clears it, and only once; after release,
            // or with no scene, this returns at once.
            if (!m_bOwnsPartAnimation || m_oScene == null)
            {
                return;
            }
            lock (m_oScene.Annotation3D)
            {
                m_oScene.IsAnimatingParts = false;
            }
            m_bOwnsPartAnimation = false;
        }

        //----------------------------------------------------------------------
        /// <summary>
        /// This function interpolates between the given start matrix and end
        /// matrix given the current percentage of the transition
        /// </summary>
        /// <param name="pPercent">the current percent between 0.0f and 1.0f to interpolate the matrix</param>
        private BBMatrix44 ComponentStepPercent(float pPercent)
        {
            double fStartDistance;
            double fStartTranslationMatrixX;
            double fStartTranslationMatrixY;
            double fStartTranslationMatrixZ;
            BBQuaternion oStartRotationQuaternion;
            // This overload also takes the orbit distance, unlike the one used for parts.
            MatrixUtil.GetParts(m_oStartingViewMatrix, m_fStartingOrbitDistance, out fStartTranslationMatrixX, out fStartTranslationMatrixY, out fStartTranslationMatrixZ, out fStartDistance, out oStartRotationQuaternion);

            double fEndDistance;
            double fEndTranslationMatrixX;
            double fEndTranslationMatrixY;
            double fEndTranslationMatrixZ;
            BBQuaternion oEndRotationQuaternion;
            MatrixUtil.GetParts(m_oEndingViewMatrix, m_fEndingOrbitDistance, out fEndTranslationMatrixX, out fEndTranslationMatrixY, out fEndTranslationMatrixZ, out fEndDistance, out oEndRotationQuaternion);

            BBMatrix44 oRotationMatrix = BBMatrix44.RotationQuaternion(BBQuaternion.Lerp(oStartRotationQuaternion, oEndRotationQuaternion, pPercent));

            BBMatrix44 oTranslationMatrix = BBMatrix44.Lerp(BBMatrix44.Translation(fStartTranslationMatrixX, fStartTranslationMatrixY, fStartTranslationMatrixZ),
                                                             BBMatrix44.Translation(fEndTranslationMatrixX, fEndTranslationMatrixY, fEndTranslationMatrixZ),
                                                             pPercent);

            BBMatrix44 oCameraScaleMatrix = BBMatrix44.Lerp(BBMatrix44.Scaling(fStartDistance, fStartDistance, fStartDistance), BBMatrix44.Scaling(fEndDistance, fEndDistance, fEndDistance), pPercent);

            // The orbit-distance shift is itself blended: going from 10 to 20, a percent of 0.5
            // shifts by 15 along z.
            BBMatrix44 oCameraDistanceMatrix = BBMatrix44.Lerp(BBMatrix44.Translation(0, 0, m_fStartingOrbitDistance), BBMatrix44.Translation(0, 0, m_fEndingOrbitDistance), pPercent);

            return oTranslationMatrix * oCameraDistanceMatrix * oRotationMatrix * oCameraDistanceMatrix * oCameraScaleMatrix;
        }

        //----------------------------------------------------------------------

        private View3D m_oPreviousView;
        private View3D m_oNextView;
        private BBMatrix44 m_oPreviousProjection;
        private BBMatrix44 m_oNextProjection;

        private BBMatrix44 m_oStartingViewMatrix;
        private BBMatrix44 m_oEndingViewMatrix;

        private float m_fStartingOrbitDistance;
        private float m_fEndingOrbitDistance;

        /// <summary>
        /// Node transitions keyed by name; the table is empty when only the camera moves.
        /// </summary>
        private Dictionary<string, TransitionNode3D> m_oTransitionNodes;
        /// <summary>
        /// True only while this transition holds the scene's IsAnimatingParts flag.
        /// </summary>
        private bool m_bOwnsPartAnimation;
    }
}
