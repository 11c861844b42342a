/*
 * Acts as a composite node in a tree of 3D parts. It holds child parts and forwards most display,
 * visibility, selection, render mode and position changes down to them, and it builds its own
 * bounding box from its children's world boxes. The constructor sets each child's Parent to this
 * group, which lets UpdateBB push box changes up the tree. DrawPass walks nested groups
 * recursively and, instead of drawing transparent and line parts, collects them into lists the
 * caller supplies. Enumerating a group flattens nested groups, so it yields only non-group parts.
 * Dispose and ReleaseGraphics handle the children first and then call the base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Animation;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.U3D;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.Scene
{
    /// <summary>
    /// Implementing IEnumerable together with the public Add method lets a foreach over a group
    /// visit its flattened parts, and it also allows a group to be filled with a collection
    /// initializer.
    /// </summary>
    public class Part3DGroup : APart3D, IEnumerable<APart3D>
    {
        /// <summary>
        /// Holds the direct children; this is the same list object that was passed to the
        /// constructor, so Add, Remove and Dispose also change the caller's list. It is null after
        /// Dispose.
        /// </summary>
        private List<APart3D> m_oParts;
        /// <summary>
        /// The mesh linked through Friend: Draw skips this group while that mesh reports
        /// IsVisibleOverride, and Dispose calls NullifyFriend on it.
        /// </summary>
        protected Part3DMesh m_oFriend;
        /// <summary>
        /// A set, so a renderer added more than once by the constructor or InitRenderer is stored
        /// only once.
        /// </summary>
        private HashSet<A3DRenderer> m_oRenderers;

        /// <summary>
        /// Returns the live list, so code that changes it directly skips the Parent link that Add
        /// and Remove keep.
        /// </summary>
        public List<APart3D> Parts
        {
            get { return m_oParts; }
        }

        public override IEnumerable<A3DRenderer> Renderers
        {
            get { return m_oRenderers; }
        }

        #region Constructors

        /// <summary>
        /// Uses the display name as the internal name too; ApplyNodeArray and
        /// ApplyTransitionNodeArray look up nodes by that internal name.
        /// </summary>
        public Part3DGroup(A3DRenderer pRenderer, Annotation3D pAnnotation3D, string pName,
                           List<APart3D> pParts, BBMatrix44 pMatrix)
            : this(pRenderer, pAnnotation3D, pName, pName, pParts, pMatrix)
        { }

        /// <summary>
        /// pParts must not be null: its Count is read when pRenderer is null, and the list is
        /// enumerated in every case.
        /// </summary>
        public Part3DGroup(A3DRenderer pRenderer, Annotation3D pAnnotation3D, string pName, string pInternalName,
                           List<APart3D> pParts, BBMatrix44 pMatrix)
            : base(pAnnotation3D, pName, pInternalName, pMatrix, ModelVisible.FrontAndBack, null)
        {
            m_oRenderers = new HashSet<A3DRenderer>();

            // An explicit renderer wins; otherwise the renderers are copied from the first child
            // only. Intersect passes a null renderer, so the groups it builds inherit their
            // renderers this way.
            if (pRenderer != null)
            {
                m_oRenderers.Add(pRenderer);
            }
            else if (pParts.Count > 0)
            {
                // Merge the children renderers into this parent's and all its direct parent's list...
                foreach (A3DRenderer renderer in pParts.First().Renderers)
                {
                    m_oRenderers.Add(renderer);
                }
            }
            // Must be assigned before ComputeBoundingBox, which reads this list.
            m_oParts = pParts;

            // Setup parent link. We couldn't do it yet in Part3DMesh because the parent object
            // was still under contruction
            foreach (var part in m_oParts)
            {
                // Add and Remove keep this link up to date later, and UpdateBB follows it upward.
                part.Parent = this;
            }

            // Reads each child's WorldBB, so the children's boxes must already be computed; an
            // empty list leaves m_oBoundingVertices null.
            ComputeBoundingBox();
        }
        #endregion Constructors

        #region Disposal

        /// <summary>
        /// Indicates whether this Part3DGroup is finished being disposed.
        /// </summary>
        public override Boolean Disposed
        {
            // True only after Dispose has set the child list to null and the base also reports
            // that it is disposed.
            get { return m_oParts == null && base.Disposed; }
        }

        /// <summary>
        /// Removes references to the SubParts, friends, and renderers
        /// so this Part3DGroup can be completely disposed. Primary code to trigger SubPart3D
        /// destructors to free unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // Unlinks the friend mesh first, so it no longer points at a group that is being torn
            // down.
            if (m_oFriend != null)
            {
                m_oFriend.NullifyFriend();
            }
            if(m_oParts != null)
            {
                foreach (APart3D child in m_oParts)
                {
                    // Children that already report Disposed are skipped, so Dispose is not run
                    // twice on them.
                    if (child != null && !child.Disposed)
                    {
                        child.Dispose();
                    }
                }
                // Clearing before dropping the reference also empties the list the constructor
                // received, because both names refer to the same object.
                m_oParts.Clear();
                m_oParts = null;
            }
            // The base is disposed last, after every child has been handled.
            base.Dispose();
        }

        /// <summary>
        /// Releases the graphics held for the given renderer by this group and its subparts,
        /// keeping the subparts themselves in memory.
        /// </summary>
        public override void ReleaseGraphics(A3DRenderer pRenderer)
        {
            // Removes the renderer from this group's set only; each child removes it from its own
            // set through the recursive call below.
            if (m_oRenderers.Contains(pRenderer))
            {
                m_oRenderers.Remove(pRenderer);
            }
            if (m_oParts != null)
            {
                foreach (APart3D child in m_oParts)
                {
                    if (child != null)
                    {
                        child.ReleaseGraphics(pRenderer);
                    }
                }
            }
            base.ReleaseGraphics(pRenderer);
        }
        #endregion Disposal

        #region SpecialityCloneOperations
        /// <summary>
        /// Migrates every child first and then switches this group's own annotation.
        /// </summary>
        internal override void ApplyAnn3DMigration(Annotation3D pNewAnnotation3D)
        {
            foreach (APart3D part in m_oParts)
            {
                part.ApplyAnn3DMigration(pNewAnnotation3D);
            }
            m_oAnnotation3D = pNewAnnotation3D;
        }
        #endregion SpecialityCloneOperations

        #region Enumerator
        /// <summary>
        /// Flattens nested groups recursively and never yields a group itself. Example: group A
        /// holding [mesh1, group B [mesh2, lines3]] yields mesh1, mesh2, lines3, and an empty
        /// nested group yields nothing.
        /// </summary>
        public override IEnumerator<APart3D> GetEnumerator()
        {
            foreach (var part in m_oParts)
            {
                var nested = part as Part3DGroup;
                if (nested != null)
                {
                    foreach (var inner in nested)
                    {
                        yield return inner;
                    }
                }
                else
                {
                    yield return part;
                }
            }
        }

        /// <summary>
        /// The non-generic version walks the tree the same way and in the same order as the generic
        /// enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var part in m_oParts)
            {
                Part3DGroup p = part as Part3DGroup;
                if (p != null)
                {
                    foreach(var partInner in p)
                    {
                        yield return partInner;
                    }
                }
                else
                {
                    yield return part;
                }
            }
        }
        #endregion Enumerator

        /// <summary>
        /// The group itself adds nothing; the result is the sum of the children's counts, so an
        /// empty group returns 0.
        /// </summary>
        public override int CountDrawableParts()
        {
            int parts = 0;
            foreach (var annotationPart in m_oParts)
            {
                parts += annotationPart.CountDrawableParts();
            }
            return parts;
        }


        /// <summary>
        /// Links the new child to this group but does not recompute the bounding box; call UpdateBB
        /// afterwards if the box must reflect the new child.
        /// </summary>
        public void Add(APart3D pPart)
        {
            m_oParts.Add(pPart);
            pPart.Parent = this;
        }

        /// <summary>
        /// Clears the Parent link even when pPart was not in the list.
        /// </summary>
        public void Remove(APart3D pPart)
        {
            m_oParts.Remove(pPart);
            pPart.Parent = null;
        }

        /// <summary>
        /// Uses LINQ First, which throws InvalidOperationException when the group has no children.
        /// </summary>
        public APart3D First
        {
            get { return m_oParts.First(); }
        }

        /// <summary>
        /// Builds an axis-aligned box that encloses the world boxes of every child that has
        /// bounding vertices.
        /// </summary>
        public override void ComputeBoundingBox()
        {
            if (m_oParts == null || m_oParts.Count == 0)
            {
                m_oBoundingVertices = null;
            }
            else
            {
                // Starting the minimum at MaxValue and the maximum at MinValue makes the first
                // child's box replace both values.
                BBVector3 bboxMin = BBVector3.MaxValue, bboxMax = BBVector3.MinValue;

                bool bboxIsSet = false;
                foreach (APart3D part in m_oParts)
                {
                    // Children without bounding vertices, such as empty groups, add nothing to the
                    // box.
                    if (part.BoundingVertices != null) // Only for mesh parts
                    {
                        bboxIsSet = true;
                        bboxMin = BBVector3.Minimize(bboxMin, part.WorldBB.Minimum);
                        bboxMax = BBVector3.Maximize(bboxMax, part.WorldBB.Maximum);
                    }
                }

                // When no child contributed, the box fields keep their earlier values instead of
                // being reset.
                if (bboxIsSet) // if false, we don't want to change the current BB
                {
                    // Corners 0 to 3 lie on the minimum-Y face and corners 4 to 7 on the maximum-Y
                    // face. For example, with min (0,0,0) and max (2,4,6), corner 2 is (2,0,6) and
                    // the center is (1,2,3).
                    m_oBoundingVertices = new PositionColored[8];
                    m_oBoundingVertices[0] = new PositionColored(new BBVector3(bboxMin.X, bboxMin.Y, bboxMin.Z));
                    m_oBoundingVertices[1] = new PositionColored(new BBVector3(bboxMin.X, bboxMin.Y, bboxMax.Z));
                    m_oBoundingVertices[2] = new PositionColored(new BBVector3(bboxMax.X, bboxMin.Y, bboxMax.Z));
                    m_oBoundingVertices[3] = new PositionColored(new BBVector3(bboxMax.X, bboxMin.Y, bboxMin.Z));

                    m_oBoundingVertices[4] = new PositionColored(new BBVector3(bboxMax.X, bboxMax.Y, bboxMax.Z));
                    m_oBoundingVertices[5] = new PositionColored(new BBVector3(bboxMax.X, bboxMax.Y, bboxMin.Z));
                    m_oBoundingVertices[6] = new PositionColored(new BBVector3(bboxMin.X, bboxMax.Y, bboxMin.Z));
                    m_oBoundingVertices[7] = new PositionColored(new BBVector3(bboxMin.X, bboxMax.Y, bboxMax.Z));

                    m_oCenter = (bboxMin + bboxMax) / 2;
                    // The local and world boxes are identical because they come from the
                    // children's world boxes, which are already in world space.
                    m_oLocalBB = new BBBoundingBox(bboxMin, bboxMax);
                    m_oWorldBB = new BBBoundingBox(bboxMin, bboxMax);
                }
            }
        }

        /// <summary>
        /// This setter and the ones that follow only forward the value to the children; they leave
        /// this group's own PartInfo flags unchanged.
        /// </summary>
        public override void DoDrawBoundingBox(Boolean pValue)
        {
            foreach (APart3D part in m_oParts)
            {
                part.DoDrawBoundingBox(pValue);
            }
        }

        public override void DrawBoundingBoxOnly(Boolean pValue)
        {
            foreach (APart3D part in m_oParts)
            {
                part.DrawBoundingBoxOnly(pValue);
            }
        }

        public override void DrawBoundingMeshOnly(Boolean pValue)
        {
            foreach (APart3D part in m_oParts)
            {
                part.DrawBoundingMeshOnly(pValue);
            }
        }

        public override void DrawOutline(Boolean pValue)
        {
            foreach (APart3D part in m_oParts)
            {
                part.DrawOutline(pValue);
            }
        }

        public override void DrawShadedOutline(Boolean pValue, BBColor4 pBackgroundColor)
        {
            foreach (APart3D part in m_oParts)
            {
                part.DrawShadedOutline(pValue, pBackgroundColor);
            }
        }

        public override void IgnoreDiffuse(Boolean pValue)
        {
            foreach (APart3D part in m_oParts)
            {
                part.IgnoreDiffuse(pValue);
            }
        }

        public override void SetColorOverride(BBColor pOverideColor)
        {
            foreach (APart3D part in m_oParts)
            {
                part.SetColorOverride(pOverideColor);
            }
        }

        public override void SetTransparency(float pFactor)
        {
            foreach (APart3D part in m_oParts)
            {
                part.SetTransparency(pFactor);
            }
        }

        public override void ResetTransparency()
        {
            foreach (APart3D part in m_oParts)
            {
                part.ResetTransparency();
            }
        }

        public override RenderMode3D.RenderModeEnum OverrideRenderMode
        {
            get
            {
                return m_oPartInfo.OverrideRenderMode;
            }
            set
            {
                // The check guards only this group's own field; the children are assigned the
                // value every time, even when it has not changed.
                if (m_oPartInfo.OverrideRenderMode != value)
                {
                    m_oPartInfo.OverrideRenderMode = value;
                }

                foreach (APart3D part in m_oParts)
                {
                    part.OverrideRenderMode = value;
                }
            }
        }

        /// <summary>
        /// Resets the children before this group's own state.
        /// </summary>
        public override void Reset(bool pResetOverrides, bool pUpdateBB = true)
        {
            foreach (APart3D part in m_oParts)
            {
                part.Reset(pResetOverrides, pUpdateBB);
            }
            base.Reset(pResetOverrides, pUpdateBB);
        }

        /// <summary>
        /// The Part Group receives some additional optimization hints that it can pass on to
        /// its children. The draw order for this group's parts can also matter in some cases,
        /// such as Models without a 3DA component and no explicit 2-Sided flags on any
        /// Shading or Material properties.
        /// </summary>
        /// <param name="pPass"></param>
        /// <param name="pRenderState"></param>
        /// <param name="pTransparentList"></param>
        /// <param name="pLineList"></param>
        public void DrawPass(int pPass,
                             RenderState3D pRenderState,
                             List<APart3D> pTransparentList,
                             List<APart3D> pLineList)
        {
            // When the render state requests the pixel-size test and CheckProjectedSizeIsSmall
            // returns true, the whole subtree is skipped, including its transparent and line
            // parts. Unlike Draw, this method does not check visibility.
            if (pRenderState.DoPixelSizeTest && CheckProjectedSizeIsSmall(pRenderState.CameraWorldPos,
                                                                          pRenderState.CameraWorldDir,
                                                                          pRenderState.Projection.ClipNear,
                                                                          pRenderState.Projection.ClipFar,
                                                                          pRenderState.PixelWidthMin,
                                                                          pRenderState.PixelWidthMax))
            {
                return;
            }
            // The order of checks matters: nested groups recurse; transparent parts are deferred
            // unless the mode is Illustration; a transparent line part goes to the transparent
            // list, not the line list; everything else is drawn at once.
            foreach (APart3D part in m_oParts)
            {
                var group = part as Part3DGroup;
                if (group != null)
                {
                    group.DrawPass(pPass,
                                   pRenderState,
                                   pTransparentList,
                                   pLineList);
                }
                else if (part.HasTransparency &&
                         pRenderState.RenderMode != RenderMode3D.RenderModeEnum.Illustration)
                {
                    pTransparentList.Add(part);
                }
                else if (part is Part3DLines)
                {
                    pLineList.Add(part);
                }
                else
                {
                    part.Draw(pPass, pRenderState);
                }
            }
        }

        /// <summary>
        /// Calls all the SubParts' draw functions.
        /// </summary>
        /// <param name="pPass"></param>
        /// <param name="pRenderState"></param>
        public override void Draw(int pPass,
                                  RenderState3D pRenderState)
        {
            // Skips the whole subtree when the model is set to None, when the visibility override
            // is off, or when the friend mesh reports IsVisibleOverride.
            if (m_eModelVisible == ModelVisible.None ||
                !m_oPartInfo.VisibleOverride ||
                (m_oFriend != null && m_oFriend.IsVisibleOverride))
            {
                return;
            }

            // Draws the children directly, nested groups included, without the transparent and
            // line sorting that DrawPass does.
            foreach (APart3D part in m_oParts)
            {
                part.Draw(pPass, pRenderState);
            }
        }

        /// <summary>
        /// Associates an intersected Part3DMesh with this Part3DGroup, so that they may become visible
        /// and invisible together.
        /// </summary>
        /// <param name="pIntersectedMesh">The Part3DMesh which we want to be disabled with us</param>
        internal void Friend(Part3DMesh pIntersectedMesh)
        {
            // Replaces any earlier friend; only one mesh can be linked to a group at a time.
            m_oFriend = pIntersectedMesh;
        }

        public override void SetPosition(BBMatrix44 pPositionMatrix, bool pUpdateBB = true)
        {
            // Each child's new matrix is its current matrix times the inverse of this group's
            // current matrix times the new group matrix, so children keep their offset from the
            // group. Example with translations only: group at x=5, child at x=6, group moved to
            // x=10 gives the child x=11.
            BBMatrix44 invPrevPos = BBMatrix44.Invert(m_oPartInfo.PositionMatrix);
            foreach (var part in Parts)
            {
                part.SetPosition((part.GetPosition() * invPrevPos * pPositionMatrix), pUpdateBB);
            }

            base.SetPosition(pPositionMatrix, pUpdateBB);
        }

        /// <summary>
        /// Requests that the subpart recompute its bbox and send the change upward to its parent,
        /// if any.
        /// This function will either recompute the bounding box immediately, or mark it as no longer
        /// up-to-date.
        /// </summary>
        /// <param name="pPropagateUpTree">Whether the Parent (if it exists) should have its bounding box
        /// recomputed</param>
        public override void UpdateBB(bool pPropagateUpTree = true)
        {
            // Children are updated with false so that none of them triggers a recompute of this
            // group; the group then recomputes once from the children's fresh boxes.
            foreach (APart3D part in Parts)
            {
                part.UpdateBB(false);
            }
            ComputeBoundingBox();
            // reset flag to update buffers
            m_bBBVBUpToDate = false;

            // The parent is called with the default true, so the update keeps climbing until it
            // reaches the root.
            if (pPropagateUpTree && Parent != null)
            {
                Parent.UpdateBB();
            }
        }

        /// <summary>
        /// Provides a hook for external queries and sets about visibility.
        /// </summary>
        public override Boolean Visible
        {
            // The getter reports only this group's override, while the setter writes the value
            // through every child's setter and so reaches the whole subtree.
            get { return m_oPartInfo.VisibleOverride; }
            set
            {
                m_oPartInfo.VisibleOverride = value;
                foreach (APart3D oPart in m_oParts)
                {
                    oPart.Visible = value;
                }
            }
        }

        /// <summary>
        /// Provides a one stop shop to set ALL parts in the tree to the Selected state when set
        /// </summary>
        public override Boolean Selected
        {
            // Like Visible, the getter reads only this group's flag, while the setter spreads the
            // value through the whole subtree.
            get { return m_oPartInfo.Selected; }
            set
            {
                m_oPartInfo.Selected = value;
                foreach (APart3D oPart in m_oParts)
                {
                    oPart.Selected = value;
                }
            }
        }

        /// <summary>
        /// Returns true only when every child reports true, so a group with no children returns
        /// true.
        /// </summary>
        public override Boolean RenderModeOverriddenAs(RenderMode3D.RenderModeEnum pRenderMode)
        {
            foreach (APart3D part in m_oParts)
            {
                if (!part.RenderModeOverriddenAs(pRenderMode))
                {
                    return false;
                }
            }
            return true;
        }

        #region Animation
        /// <summary>
        /// Applies a Scene's View Node Array information onto this Part3DGroup.
        /// </summary>
        /// <param name="pViewNodeDict"></param>
        /// <param name="pParentViewNode"></param>
        /// <param name="pParentTransform"></param>
        internal override void ApplyNodeArray(Dictionary<String, ViewNode3D> pViewNodeDict,
                                              ViewNode3D pParentViewNode,
                                              BBMatrix44 pParentTransform,
                                              bool pViewNodeArrayReset)
        {
            // Falls back to null when the dictionary has no node under this group's internal name;
            // in that case the branches below use the parent's node or a reset.
            ViewNode3D viewNode = null;
            bool hasViewNode = pViewNodeDict.TryGetValue(m_sInternalName, out viewNode);

            // With its own node: visibility comes from that node or, if it has none, from the
            // parent node. An opacity of 0.5 selects Transparent and 1.0 selects None, and the
            // OverrideRenderMode setter passes that choice to the children.
            if (hasViewNode)
            {
                //if ViewNode3D doesn't have a visibility value, then it uses its parent's visibility
                if (viewNode.Visible != null)
                {
                    m_oPartInfo.VisibleOverride = viewNode.Visible.Value;
                }
                else if (pParentViewNode != null && pParentViewNode.Visible != null)
                {
                    m_oPartInfo.VisibleOverride = pParentViewNode.Visible.Value;
                }
                if (viewNode.Opacity != null)
                {
                    OverrideRenderMode = viewNode.Opacity.Value < 1 ? RenderMode3D.RenderModeEnum.Transparent
                                                                    : RenderMode3D.RenderModeEnum.None;
                }
                if (viewNode.HasNodeMatrix)
                {
                    ApplyNodeMatrix(viewNode, pViewNodeArrayReset);
                }
            }
            // If no viewnode has been passed down but a parent's viewnode has, look for a
            // visibility (only attribute to pass on to child groups).
            else if (pParentViewNode != null)
            {
                // Without its own node, only the parent's visibility is taken over, and the parent
                // node is what gets passed down to the children.
                viewNode = pParentViewNode;
                if (viewNode.Visible != null)
                {
                    m_oPartInfo.VisibleOverride = viewNode.Visible.Value;
                }
            }
            // There is no viewnode for this group, set to visible and default position.
            // Signaled only a View Change
            else if (pViewNodeArrayReset)
            {
                // No node anywhere during a view reset: the group is made visible, its override is
                // cleared, and its position is reset without updating the bounding box.
                m_oPartInfo.VisibleOverride = true;
                OverrideRenderMode = RenderMode3D.RenderModeEnum.None;
                base.ResetPosition(false);
            }

            bool somePartVisible = false;
            foreach (APart3D part in m_oParts)
            {
                // Each child receives this group's node, or the inherited one, as its parent node;
                // pParentTransform is passed down unchanged.
                part.ApplyNodeArray(pViewNodeDict, viewNode, pParentTransform, pViewNodeArrayReset);
                somePartVisible = somePartVisible || part.Visible;
            }
            // When no child ends up visible, which includes an empty group, the Visible setter
            // hides this group and writes false to every child, even if this group's own node said
            // it was visible.
            if (!somePartVisible)
            {
                Visible = false;
            }
        }

        /// <summary>
        /// Applies Scene View Transition Node Array information onto this Part3DGroup.
        /// </summary>
        /// <param name="pTransitionNodeDict"></param>
        /// <param name="pPercent"></param>
        internal override void ApplyTransitionNodeArray(Dictionary<String, AnimationViewTransition.TransitionNode3D>
                                                            pTransitionNodeDict, float pPercent,
                                                        bool pStartViewNodeArrayReset, bool pEndViewNodeArrayReset)
        {
            AnimationViewTransition.TransitionNode3D transition = null;
            // When the group has a transition node it moves as one unit and its children follow
            // through SetPosition; otherwise the lookup passes down to each child.
            bool hasTransitionNode = pTransitionNodeDict.TryGetValue(m_sInternalName, out transition);
            if (hasTransitionNode)
            {
                // The start matrix is cached on the node on the first call, so later calls with
                // other percentages reuse it. It is the current position unless an end node exists
                // or the end view resets, in which case it is PreviousPositionMatrix.
                if (!transition.PreviousPositionSet)
                {
                    transition.PreviousPosition = GetPosition();
                    //this model part is visible in ending ViewNode, or ending positions are default
                    if (transition.NextViewNode != null ||
                        pEndViewNodeArrayReset)
                    {
                        transition.PreviousPosition = m_oPartInfo.PreviousPositionMatrix;
                    }
                    transition.PreviousPositionSet = true;
                }

                // The end matrix is cached in the same way: it starts as the current position,
                // becomes the default position on an end reset, and is replaced by the matrix
                // computed from the end node whenever that node carries one.
                if (!transition.NextPositionSet)
                {
                    transition.NextPosition = GetPosition();

                    if (transition.NextViewNode != null || pEndViewNodeArrayReset)
                    {
                        if (pEndViewNodeArrayReset)
                        {
                            transition.NextPosition = GetDefaultPosition();
                        }
                    }
                    if (transition.NextViewNode != null && transition.NextViewNode.HasNodeMatrix)
                    {
                        transition.NextPosition = GetNewPosition(transition.NextViewNode, pEndViewNodeArrayReset);
                    }
                    transition.NextPositionSet = true;
                }

                //create properly scaled interpolated transform matrix
                BBMatrix44 start = transition.PreviousPosition;
                BBMatrix44 end = transition.NextPosition;
                BBMatrix44 interpolatedTransform;
                interpolatedTransform = transition.ComponentStepPercentForParts(pPercent, start, end);

                // Passes false, so bounding boxes are not refreshed on each transition step.
                SetPosition(interpolatedTransform, false);
            }
            else
            {
                foreach (APart3D part in m_oParts)
                {
                    part.ApplyTransitionNodeArray(pTransitionNodeDict, pPercent,
                                                  pStartViewNodeArrayReset, pEndViewNodeArrayReset);
                }
            }
        }
        #endregion Animation

        #region Selection
        /// <summary>
        /// Finds the closest part through the view select ray, even if the part is marked invisible
        /// </summary>
        /// <param name="pViewSelectRay"></param>
        /// <param name="pRightClick"></param>
        /// <param name="pDistance"></param>
        /// <returns>The closest intersected part, giving meshes preference over lines</returns>
        public override APart3D FindClosestPart(View3DSelectRay pViewSelectRay, Boolean pRightClick, out Double pDistance)
        {
            // The ray is first tested against this group's world box; only on a hit are the
            // children searched, and each child's call overwrites pDistance while tempDistance
            // keeps the best result.
            pDistance = Double.MaxValue;
            // World Bounding Box test
            BBRay worldBBRay = pViewSelectRay.GetRay(true);

            // If we can't hit the BBox, don't waste time checking each part.
            if (worldBBRay.Intersect(m_oWorldBB, out pDistance))
            {
                APart3D closestPart;
                APart3D part = null;
                Double tempDistance = Double.MaxValue;
                foreach (APart3D oPart in m_oParts)
                {
                    // The first hit is always kept, because a null best is neither a mesh nor
                    // lines and so falls to the distance check against MaxValue.
                    closestPart = oPart.FindClosestPart(pViewSelectRay, pRightClick, out pDistance);
                    if (closestPart != null)
                    {
                        // Give preference to Mesh over Lines
                        // this checks prevents us overriding a late mesh with an early Line if we
                        // come upon them while recursing the Model heiarchy
                        if (closestPart is Part3DMesh && part is Part3DLines)
                        {
                            // A mesh replaces a stored line whatever the distances, and a later
                            // line never replaces a stored mesh. Example: a line at 2 and then a
                            // mesh at 5 returns the mesh at 5.
                            part = closestPart;
                            tempDistance = pDistance;
                        }
                        else if (closestPart is Part3DLines && part is Part3DMesh)
                        {
                            continue;
                        }
                        else
                        {
                            // Otherwise, we may have seen this mesh before already (OnIsAppearance=false)
                            // if that is the case, don't over ride
                            if (pDistance < tempDistance)
                            {
                                part = closestPart;
                                tempDistance = pDistance;
                            }
                        }
                    }
                }
                // When no child is hit, the method returns null with pDistance at MaxValue.
                pDistance = tempDistance;
                return part;
            }
            // On a miss of the group box, pDistance keeps whatever Intersect wrote.
            return null;
        }

        public List<APart3D> GetSelectedParts()
        {
            var selectedparts = new List<APart3D>();
            GetSelectedParts(selectedparts);
            return selectedparts;
        }

        /// <summary>
        /// Adds this group if it is selected and recurses only into nested groups, so non-group
        /// children are never added even when they are selected.
        /// </summary>
        private void GetSelectedParts(List<APart3D> pSelectedparts)
        {
            if (m_oPartInfo.Selected)
            {
                pSelectedparts.Add(this);
            }
            foreach (APart3D part in m_oParts)
            {
                var group = part as Part3DGroup;
                if (group != null)
                {
                    group.GetSelectedParts(pSelectedparts);
                }
            }
        }

        /// <summary>
        /// Follows mouse hit detection for SCC selection
        /// </summary>
        /// <param name="pViewVolumePlanes"></param>
        /// <param name="pAllowPartialEnclosure"></param>
        /// <returns>List of selected parts in the FOV/SCC</returns>
        public List<APart3D> SelectPartsInBoundingPlanes(BBPlane[] pViewVolumePlanes, Boolean pAllowPartialEnclosure)
        {
            var selectedParts = new List<APart3D>();
            SelectPartsInBoundingPlanes(selectedParts, pViewVolumePlanes, pAllowPartialEnclosure);
            return selectedParts;
        }

        /// <summary>
        /// Each child appends its matches to the shared list, so the results follow the tree order.
        /// </summary>
        internal override void SelectPartsInBoundingPlanes(List<APart3D> pSelectedParts, BBPlane[] pViewVolumePlanes,
                                                         Boolean pAllowPartialEnclosure)
        {
            foreach (APart3D part in m_oParts)
            {
                part.SelectPartsInBoundingPlanes(pSelectedParts, pViewVolumePlanes, pAllowPartialEnclosure);
            }
        }

        /// <summary>
        /// Optimized wander of part tree for SCC selection
        /// </summary>
        /// <param name="pBoundingSphere"></param>
        /// <param name="pAllowPartialEnclosure"></param>
        /// <returns>List of selected parts in the SCC</returns>
        public List<APart3D> SelectPartsInBoundingSphere(BBBoundingSphere pBoundingSphere, Boolean pAllowPartialEnclosure)
        {
            var selectedParts = new List<APart3D>();
            SelectPartsInBoundingSphere(selectedParts, pBoundingSphere, pAllowPartialEnclosure);
            return selectedParts;
        }

        /// <summary>
        /// Works like the plane version: each child appends its matches to the one list passed
        /// down.
        /// </summary>
        internal override void SelectPartsInBoundingSphere(List<APart3D> pSelectedParts, BBBoundingSphere pBoundingSphere,
                                                         Boolean pAllowPartialEnclosure)
        {
            foreach (APart3D part in m_oParts)
            {
                part.SelectPartsInBoundingSphere(pSelectedParts, pBoundingSphere, pAllowPartialEnclosure);
            }
        }
        #endregion Selection

        #region Intersect Operations
        /// <summary>
        /// Gathers the children's results into a new group named "X" with no renderer or
        /// annotation; that constructor then copies the first result's renderers and sets each
        /// result's Parent to the new group.
        /// </summary>
        internal override APart3D Intersect(BBBoundingBox pBBox, BBColor pColor)
        {
            var parts = new List<APart3D>();

            foreach (APart3D part in m_oParts)
            {
                var subPart = part.Intersect(pBBox, pColor);

                if (subPart != null)
                {
                    parts.Add(subPart);
                }
            }
            if (parts.Count > 0)
            {
                return new Part3DGroup(null, null, "X", parts, m_oPositionMatrixDefault);
            }
            return null;
        }

        internal override APart3D Intersect(BBPlane pPlane, BBColor pColor, Boolean pAddIntersectionLines,
                                            Boolean pAddSectionCaps)
        {
            // Returns before visiting any child when neither intersection lines nor section caps
            // are requested.
            if (!pAddIntersectionLines && !pAddSectionCaps)
            {
                return null;
            }

            var parts = new List<APart3D>();

            foreach (APart3D part in m_oParts)
            {
                var subPart = part.Intersect(pPlane, pColor, pAddIntersectionLines, pAddSectionCaps);

                if (subPart != null)
                {
                    parts.Add(subPart);
                }
            }

            if (parts.Count > 0)
            {
                return new Part3DGroup(null, null, "X", parts, m_oPositionMatrixDefault);
            }

            return null;
        }
        #endregion Intersect Operations

        /// <summary>
        /// Resets the children before this group's own position.
        /// </summary>
        public override void ResetPosition(bool pUpdateBB = true)
        {
            foreach (var part in Parts)
            {
                part.ResetPosition(pUpdateBB);
            }
            base.ResetPosition(pUpdateBB);
        }
        
        public override IEnumerable<APart3D> GetLeafParts()
        {
            // Capacity is only a starting size; each child contributes its own leaf parts, so
            // nested groups are flattened.
            var leafParts = new List<APart3D>(m_oParts.Count);
            foreach (var subPart in m_oParts)
            {
                leafParts.AddRange(subPart.GetLeafParts());
            }
            return leafParts;
        }

        public override U3DBlockNode BuildU3D(U3DFileBuilder pBuilder)
        {
            // The local matrix is relative to the parent: identity when both matrices are equal,
            // the position times the inverse of the parent when the parent's determinant is
            // non-zero, and no node at all when the parent is singular.
            string parentName = String.Empty;
            var localMatrix = BBMatrix44.Identity;
            if (m_oParent != null)
            {
                parentName = m_oParent.Name;
                var parentMatrix = m_oParent.GetPosition();
                var localMatrix2 = GetPosition();
                if (parentMatrix == localMatrix2)
                {
                    localMatrix = BBMatrix44.Identity;
                }
                else if (parentMatrix.Determinant() != 0)
                {
                    localMatrix = localMatrix2 * BBMatrix44.Invert(parentMatrix);
                }
                else
                {
                    return null;
                }

                // A named parent whose modifier chain is not yet in the file is built first.
                if (pBuilder.File.GetResource(U3DResourceType.ModifierChain, parentName) == null &&
                    parentName != String.Empty)
                {
                    m_oParent.BuildU3D(pBuilder);
                }
            }
            // Requires at least one child. A group holding a single non-group child collapses into
            // that child's node; otherwise only the non-group children are built here.
            if (m_oParts.Count > 1 || m_oParts[0] is Part3DGroup)
            {
                var subParts = new List<U3DBlockNode>(m_oParts.Count);
                foreach (var subPart in m_oParts)
                {
                    if (subPart is Part3DGroup)
                    {
                        continue;
                    }
                    var partNode = subPart.BuildU3D(pBuilder);
                    if (partNode != null)
                    {
                        subParts.Add(partNode);
                    }
                }
                // When no child produced a node, a group node is registered in NodePalette under
                // this name, unless the name is already taken, in which case the result is null.
                if (subParts.Count == 0)
                {
                    var name = m_sName;
                    if (pBuilder.File.NodePalette.ContainsKey(name))
                    {
                        return null;
                    }
                    var groupNode = new U3DBlockGroupNode(name, parentName, localMatrix);
                    BuildMetaData(groupNode);
                    pBuilder.File.NodePalette.Add(name, groupNode);
                    return groupNode;
                }
                else
                {
                    U3DBlockNode node;
                    // When some children produced nodes, returns whatever NodePalette holds under
                    // this name, which can be null.
                    pBuilder.File.NodePalette.TryGetValue(m_sName, out node);
                    return node;
                }
            }
            else
            {
                return m_oParts[0].BuildU3D(pBuilder);
            }
        }

        internal override void InitRenderer(A3DRenderer pRenderer)
        {
            m_oRenderers.Add(pRenderer);
            // Iterates the flattened parts, so nested groups do not get the renderer in their own
            // set and their InitRenderer is never called.
            foreach (var part in this)
            {
                part.InitRenderer(pRenderer);
            }
        }
    }
}
