namespace Mirilix.Framework.View.BB3D.Animation
{
    using System.Collections.Generic;
    using Mirilix.NORTEVEX;
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics3D;
    using Mirilix.Util._3D;

    /// <summary>
    /// This AnimationViewTransition class derives from AAnimationBase.  It animates the view changes
    /// between the previous and the current view with a cubic distrbuted animation.
    /// </summary>
    public class AnimationViewTransition : AAnimationBase
    {
        private View3D m_oPreviousView3D;
        private View3D m_oCurrentView3D;

        private BBMatrix44 m_mProjectionA;
        private BBMatrix44 m_mProjectionB;
        private BBMatrix44 m_mViewA;
        private BBMatrix44 m_mViewB;

        private float m_fCenterOfOrbitA;
        private float m_fCenterOfOrbitB;
        private System.Collections.Generic.Dictionary<string, TransitionNode3D> m_dTransitionDict;
        private bool m_bOwnsPartAnimation;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationViewTransition"/> class.
        /// </summary>
        /// <param name="pCommandCenter">Command Center for the 3D Annotation.</param> 
        /// <param name="pTotalMilliseconds">Total time it will take to complete an animation</param>
        /// <param name="pViewSelected">True if view select is called t switch</param>
        public AnimationViewTransition(CommandCenter3D pCommandCenter, long pTotalMilliseconds, bool pViewSelected)
            : base(pCommandCenter, pTotalMilliseconds)
        {
            this.m_sName = Mirilix.Properties.Resources.StrViewTransition;

            RenderState3D oRenderState = this.m_oCommandCenter.RenderState; // get the render state holding both views
            
            View3D oCurrentView = oRenderState.CurrentView; // get and hold reference to current view (more importantly the following are needed)
            this.m_oCurrentView3D = oCurrentView;
            
            View3D oPreviousView3D = oRenderState.PreviousView; // get and hold reference to previous view

            if (oPreviousView3D == null)
                oPreviousView3D = oCurrentView;

            this.m_oPreviousView3D = oPreviousView3D;

            // This is always false after the fallback above, so the transition never starts out
            // finished.
            this.m_bFinished = oPreviousView3D == null;

            // Each projection is computed against the other one, so both ends of the blend are
            // expressed in comparable terms before they are interpolated.
            this.m_mProjectionA = oRenderState.PreviousState.Projection.ComputeProjectionValue(1, 0, pCommandCenter, oRenderState.Projection); // Converted view one
            this.m_mProjectionB = oRenderState.Projection.ComputeProjectionValue(1, 0, pCommandCenter, oRenderState.PreviousState.Projection); // Converted view two

            this.m_mViewA = oRenderState.PreviousState.View;
            this.m_mViewB = oRenderState.View;

            this.m_fCenterOfOrbitA = oRenderState.PreviousState.CenterOfOrbitDistance;
            this.m_fCenterOfOrbitB = oRenderState.CenterOfOrbitDistance;

            // Transition Node Setup
            Dictionary<string, ViewNode3D> oPreviousNodes = oPreviousView3D.ViewNodeDict;
            // The current nodes are copied, so adding or removing entries in the view's own
            // dictionary during the animation does not affect the iteration below.
            Dictionary<string, ViewNode3D> oCurrentNodes = oCurrentView.ViewNodeDict == null ? null : new Dictionary<string, ViewNode3D>((IDictionary<string, ViewNode3D>)oCurrentView.ViewNodeDict);

            int iTotalNodes = 0;
            if (oPreviousNodes != null)
                iTotalNodes += oPreviousNodes.Values.Count;

            if (oCurrentNodes != null)
                iTotalNodes += oCurrentNodes.Values.Count;

            // The capacity is only a sizing hint. Only nodes from the current view and changed
            // parts are added.
            this.m_dTransitionDict = new Dictionary<string, TransitionNode3D>(iTotalNodes); // To hold all nodes for both views.

            if (oCurrentView.HasViewArrayReset == false && (oPreviousNodes == null && oCurrentNodes == null))
            {
                return; // No nodes for either we're done.
            }

            // The annotation is used as the lock, so only one transition at a time claims the part
            // animation flag. The later ones leave their dictionary empty and skip part movement.
            lock (m_oCommandCenter.Annotation3D)
            {
                // Only setup transition if nodes are available for the target view, otherwise
                // animation will fall back to single step transition.
                if (m_oCommandCenter.IsAnimatingParts)
                {
                    return;
                }

                m_oCommandCenter.IsAnimatingParts = true;
                m_bOwnsPartAnimation = true;
            }


            if (pViewSelected == false)
            {
                // When the view change did not come from view selection, parts are not
                // interpolated. Note that the part animation flag has already been set by this
                // point.
                return; // Target view wasn't called by select view method, we will skip previous nodes to target nodes as a single step.
            }

            // Create a transition node for every node in the target view.
            if (oCurrentNodes != null)
            {
                foreach (ViewNode3D oNode in oCurrentNodes.Values)
                {
                    // All of these transition nodes will have a null for the previous matrux and at position 0,
                    // this allows parts which were not in the origianl view to animate in from whereever the
                    // altered part is.
                    m_dTransitionDict.Add(oNode.Name, new TransitionNode3D(oNode));
                }
            }

            if (oCurrentView.HasViewArrayReset == false || m_oCommandCenter.PartGroup == null)
            {
                return;
            }

            // For each loaded part, if it doesn't have a transition node yet with the same name then
            // it should have one, otherwise there would have been a step to p1 from p0 to move the part.
            foreach (APart3D oPart in m_oCommandCenter.PartGroup)
            {
                APart3D oTop = oPart;
                // Only the top-level parent is keyed, so a parent and its children share one
                // transition entry.
                if (oPart.Parent != null)
                    oTop = oPart.Parent;

                if (m_dTransitionDict.ContainsKey(oTop.InternalName) == false)
                {
                    // Parts that are already at rest are skipped, as are parts whose top is
                    // already keyed by a view node.
                    if (oTop.CurrentWorldTransform() != oTop.APartRestPosition())
                        m_dTransitionDict.Add(oTop.InternalName, new TransitionNode3D(oTop.CurrentWorldTransform(), null));
                }
            }
        }

        /// <summary>
        /// Dispose of this object.
        /// </summary>
        internal override void Dispose()
        {
            ReleasePartAnimation();
            base.Dispose();
            this.m_oCommandCenter = null;
            this.m_oCurrentView3D = null;
            this.m_oPreviousView3D = null;
        }

        /// <summary>
        /// Clears the part animation flag if this transition claimed it.
        /// </summary>
        private void ReleasePartAnimation()
        {
            if (!m_bOwnsPartAnimation || m_oCommandCenter == null)
                return;

            lock (m_oCommandCenter.Annotation3D)
            {
                m_oCommandCenter.IsAnimatingParts = false;
            }

            m_bOwnsPartAnimation = false;
        }

        /// <summary>
        /// Computes the model transformation matrix.
        /// </summary>
        /// <param name="pPercent">Relative amount of elapsed time animating.</param>
        /// <param name="pStepTime">The amount of time the animation has been animating.</param>
        /// <returns>Animated model transformation matrix.</returns>
        protected override BBMatrix44 ComputeActiveView(float pPercent, long pStepTime)
        {
            // animating is slow at start and end and fast in the middle
            this.m_fPercent *= 2;
            if (m_fPercent < 1)
            {
                this.m_fPercent = 0.5f * m_fPercent * m_fPercent * m_fPercent;
            }
            else
            {
                this.m_fPercent -= 2;
                this.m_fPercent = 0.5f * (m_fPercent * m_fPercent * m_fPercent + 2);
            }

            // Returning the exact end matrix avoids drift from blending at the boundaries.
            if (m_fPercent >= 1 || m_bFinished) // Update the animation by going to the result of the required previous view.
                return m_mViewB;

            if (m_fPercent <= 0) // Animation is starting update to the required view.
                return m_mViewA;

            // Make animation cycle between two views
            return BlendTwoViews(m_fPercent);
        }

        /// <summary>
        /// Retireve and apply the projection model.
        /// </summary>
        /// <param name="Percent">Percentage that has been completed through the animation.</param>
        /// <param name="pStepTime">The amount of time the animation has been animating.</param>
        /// <returns>Computed active version of the current projection.</returns>
        protected override BBMatrix44 ComputeProjection(float Percent, long pStepTime)
        {
            // The field is used here instead of the parameter, so this reads the value that
            // ComputeActiveView has already eased.
            if (m_fPercent >= 1 || m_bFinished) // Update the animation by going to the result of the required previous view.
                return m_mProjectionB;

            if (m_fPercent <= 0) // Animation is starting update to the required view.
                return m_mProjectionA;

            // Make animation cycle between two views
            return BBMatrix44.Lerp(m_mProjectionA, m_mProjectionB, m_fPercent);
        }

        /// <summary>
        /// Apply the animation to any loaded parts. Only works with pre created array of parts.
        /// </summary>
        /// <param name="pPercent">Percentage that has been completed through the animation.</param>
        protected override void ApplyPartTransitions(float pPercent)
        {
            // An empty dictionary means there is no part animation to apply, including when
            // another transition owns the parts.
            if (m_dTransitionDict.Count > 0)
            {
                if (Finished)
                {
                    // This is the last step in the animation so clear the previous position flag in the nodes
                    // to avoid any problems with a stale set of data.
                    foreach (TransitionNode3D oTransitionNode in m_dTransitionDict.Values)
                    {
                        oTransitionNode.PreviousPositionSet = false;
                    }

                    // Apply the current views to the parts for the last time.
                    m_oCommandCenter.ApplyViewToParts(m_oCurrentView3D, m_oCommandCenter.PartGroup);
                }
                else
                {
                    // Update the parts in the animation according to the pecentage completed.
                    m_oCommandCenter.PartGroup.ApplyTransitionNodeArray(m_dTransitionDict, pPercent, this.m_oPreviousView3D.HasViewArrayReset, this.m_oCurrentView3D.HasViewArrayReset);
                }

                // Cross sections depend on where the parts are, so they are rebuilt after every
                // part update.
                m_oCommandCenter.RenderState.CrossSectionManager.Rebuild(m_oCommandCenter.RenderState.CommandCenter, m_oCommandCenter.PartGroup, true);
            }

            if (Finished)
                ReleasePartAnimation();
        }

        /// <summary>
        /// Blends between the two views matricies in A and B and out put to another matrix
        /// </summary>
        /// <param name="pPercent">Percantage that has been animated</param>
        /// <returns>New matrix between view A and B</returns>
        private BBMatrix44 BlendTwoViews(float pPercent)
        {
            // transformation by transformation so you can actually parse the ret
            double pTranslationAX, pTranslationAY, pTranslationAZ;
            double pScaleA;
            BBQuaternion pQuatA;
            // The view is split into translation, scale and rotation relative to its orbit
            // distance, so each can be interpolated on its own rather than lerping the raw
            // matrices.
            MatrixUtil.GetParts(this.m_mViewA, this.m_fCenterOfOrbitA, out pTranslationAX, out pTranslationAY, out pTranslationAZ, out pScaleA, out pQuatA);

            double pTranslationBX, pTranslationBY, pTranslationBZ;
            double pScaleB;
            BBQuaternion pQuatB;
            MatrixUtil.GetParts(this.m_mViewB, this.m_fCenterOfOrbitB, out pTranslationBX, out pTranslationBY, out pTranslationBZ, out pScaleB, out pQuatB);

            // do transformations
            BBMatrix44 pRot = BBMatrix44.RotationQuaternion(BBQuaternion.Lerp(pQuatA, pQuatB, pPercent));
            BBMatrix44 pPos = BBMatrix44.Lerp(BBMatrix44.Translation(pTranslationAX, pTranslationAY, pTranslationAZ),
                                            BBMatrix44.Translation(pTranslationBX, pTranslationBY, pTranslationBZ), pPercent);
            BBMatrix44 pScale = BBMatrix44.Lerp(BBMatrix44.Scaling(pScaleA, pScaleA, pScaleA),
                                              BBMatrix44.Scaling(pScaleB, pScaleB, pScaleB), pPercent);

            // Note: Translation and view need to happen at the center of orbit.
            BBMatrix44 pTransZ = BBMatrix44.Lerp(BBMatrix44.Translation(0, 0, this.m_fCenterOfOrbitA), BBMatrix44.Translation(0, 0, this.m_fCenterOfOrbitB), pPercent);

            // build composite matrix
            return pPos * (pTransZ * (pRot * (pTransZ * pScale)));
        }

        /// <summary>
        /// Class for holding transition nodes.
        /// </summary>
        public class TransitionNode3D
        {
            // This class holds a number of variable to represent a pattern of the view. If the previous value flag is false, then it should be assumed
            // that's part don't have a known position in the previous view and should appear to decend similar to loading parts.
            public BBMatrix44 PreviousPosition;
            public bool PreviousPositionSet;
            public BBMatrix44 NextPosition;
            public bool NextPositionSet;
            
            private ViewNode3D m_oNextViewNode;

            public ViewNode3D NextViewNode
            {
                get { return m_oNextViewNode; }
                private set { m_oNextViewNode = value; }
            }

            /// <summary>
            /// For a loaded part whose start pose is known and whose target comes from no view
            /// node.
            /// </summary>
            public TransitionNode3D(BBMatrix44 pPreviousPosition, ViewNode3D pNextViewNode)
            {
                this.NextViewNode = pNextViewNode;
                this.PreviousPositionSet = true;
                this.PreviousPosition = pPreviousPosition;
                this.NextPositionSet = false;
                this.NextPosition = BBMatrix44.Identity;
            }

            /// <summary>
            /// For a target view node whose previous pose is not yet known.
            /// </summary>
            public TransitionNode3D(ViewNode3D pNextViewNode)
            {
                this.NextViewNode = pNextViewNode;
                this.PreviousPositionSet = false;
                this.PreviousPosition = BBMatrix44.Identity;
                this.NextPositionSet = false;
                this.NextPosition = BBMatrix44.Identity;
            }

            // These method recompute the transition to matrix for a node with the set percentage of completion for the animation.
            public BBMatrix44 ComponentStepPercentForParts(float pPercent, BBMatrix44 pStartMatrix, BBMatrix44 pEndMatrix)
            {
                double tx, ty, tz, sx;
                BBQuaternion qA;
                MatrixUtil.GetParts(pStartMatrix, out tx, out ty, out tz, out sx, out qA);

                double uy, uz, sy1, uy1;
                BBQuaternion qB;
                MatrixUtil.GetParts(pEndMatrix, out uy, out uz, out sy1, out uy1, out qB);

                // do transformations
                BBMatrix44 pRot = BBMatrix44.RotationQuaternion(BBQuaternion.Lerp(qA, qB, pPercent));
                BBMatrix44 pPos = BBMatrix44.Translation(BBVector3.Lerp(new BBVector3(tx, ty, tz), new BBVector3(uy, uz, sy1), pPercent));
                BBMatrix44 pSca = BBMatrix44.Lerp(BBMatrix44.Scaling(sx, sx, sx), BBMatrix44.Scaling(uy1, uy1, uy1), pPercent);

                // build composite matrix
                return pSca * (pRot * pPos);
            }
        }
    }
}
