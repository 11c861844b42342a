/*
 * Holds one node of a 3D scene tree, where each node owns an optional drawable part and a list of
 * child nodes, and most operations recurse from a node down through its subtree. Position changes
 * on a node are carried into its children as relative moves. Each change then triggers a
 * bounding-box rebuild that runs bottom-up and climbs back to the root. Display settings such as
 * visibility, selection and render-mode overrides are pushed down the tree by their setters. Named
 * view nodes, keyed by the internal name, drive visibility, opacity and placement for saved views
 * and animated transitions. The same tree is also used for ray picking, region selection, section
 * cuts and writing U3D node blocks, while name, color and metadata edits go through the scene's
 * editor as transactions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Animation;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.U3D;
using DradeZa.Util._3D;
using Document = DradeZa.Document;

namespace DradeZa.PDFGraphics3D.Scene
{
    /// <summary>
    /// A node of the scene tree: a group when it has children, a drawable part holder when it has a
    /// part, or both.
    /// </summary>
    [DebuggerDisplay("SceneNode ({m_sInternalName})")]
    public class SceneNode
    {
        private Scene3D m_oScene;
        private SceneNode m_oParent;
        /// <summary>
        /// The drawable content of this node; it may be null for pure group nodes, and SetPart
        /// links it back to this node as its parent.
        /// </summary>
        private APart3D m_oPart;
        /// <summary>
        /// Metadata entries keyed by string; BuildMetaData copies only the values into exported U3D
        /// nodes.
        /// </summary>
        protected Dictionary<string, U3DMetaData> m_oMetaData;
        /// <summary>
        /// When set, the own part is skipped during ray picking and is asked to re-check its
        /// transparency.
        /// </summary>
        private bool _forceTransparent;

        /// <summary>
        /// Display and export name; it is the key into the U3D node palette and can be changed
        /// later by SetName.
        /// </summary>
        private string m_sName;
        /// <summary>
        /// Stable key used to look up view nodes, transition nodes and edit targets; no member of
        /// this class changes it after construction.
        /// </summary>
        private string m_sInternalName;

        /// <summary>
        /// Position given at construction; ResetPosition returns to it and IsPositionChanged
        /// compares against it.
        /// </summary>
        private BBMatrix44 m_oPositionMatrixDefault;
        /// <summary>
        /// The position held before the last SetPosition or ResetPosition call, kept for
        /// transitions that interpolate from the old placement.
        /// </summary>
        private BBMatrix44 m_oPreviousPosition;
        /// <summary>
        /// Current world placement; children's positions are kept in world space and moved together
        /// with this one.
        /// </summary>
        private BBMatrix44 m_oPosition;

        /// <summary>
        /// Selects how the node is re-placed whenever the scene's view or projection changes
        /// between frames; None means no automatic updates.
        /// </summary>
        private SpecialMode _specialMode;

        public Scene3D Scene
        {
            get
            {
                return m_oScene;
            }
        }

        public Annotation3D Annotation
        {
            get
            {
                // Reaches the annotation through the owning scene, so the scene passed to the
                // constructor must not be null.
                return m_oScene.Annotation3D;
            }
        }

        public Document Document
        {
            get
            {
                return Annotation.Document;
            }
        }

        public Dictionary<string, U3DMetaData> MetaData
        {
            get
            {
                return m_oMetaData;
            }
            set
            {
                m_oMetaData = value;
            }
        }

        /// <summary>
        /// Child nodes; their Parent is set to this node only when they are added through Add or
        /// AddChildren.
        /// </summary>
        private List<SceneNode> m_oChildren = new List<SceneNode>();
        public List<SceneNode> Children
        {
            get
            {
                return m_oChildren;
            }
        }

        public APart3D Part
        {
            get
            {
                return m_oPart;
            }
        }

        /// <summary>
        /// Leaf constructor; the name doubles as the internal name, and SetPart runs an accurate
        /// bounding-box update right away.
        /// </summary>
        public SceneNode(Scene3D scene, string pName, BBMatrix44 pMatrix, APart3D pPart)
            : this(scene, pName, pName, pMatrix)
        {
            SetPart(pPart);
        }

        /// <summary>
        /// Group constructor; adds the given children and computes the bounding box from theirs.
        /// </summary>
        public SceneNode(Scene3D scene, string pName, BBMatrix44 pMatrix, IEnumerable<SceneNode> pChildren)
            : this(scene, pName, pName, pMatrix)
        {
            AddChildren(pChildren);
        }

        public SceneNode(Scene3D scene, string pName, BBMatrix44 pMatrix)
            : this(scene, pName, pName, pMatrix)
        {

        }

        /// <summary>
        /// Default, previous and current positions all start equal, so IsPositionChanged is false
        /// until the node is moved.
        /// </summary>
        public SceneNode(Scene3D scene, string pName, string pInternalName, BBMatrix44 pMatrix)
        {
            m_oScene = scene;
            m_sName = pName;
            m_sInternalName = pInternalName;
            m_oPositionMatrixDefault = pMatrix;
            m_oPreviousPosition = pMatrix;
            m_oPosition = pMatrix;
        }

        /// <summary>
        /// Tears down the subtree recursively and detaches the camera-change handler that
        /// SetSpecialMode may have attached.
        /// </summary>
        public void Dispose()
        {
            if (_specialMode != SpecialMode.None)
            {
                Scene.ViewProjectionChangedBetweenFrames -= SceneOnViewProjectionChangedBetweenFrames;
            }

            if (m_oChildren != null)
            {
                foreach (var child in m_oChildren)
                {
                    child.Dispose();
                }
            }

            if (m_oPart != null)
            {
                m_oPart.Dispose();
            }
        }

        /// <summary>
        /// Releases renderer resources for this node's part and then for every descendant's part.
        /// </summary>
        public void ReleaseGraphics(A3DRenderer pRenderer)
        {
            if (m_oPart != null)
            {
                m_oPart.ReleaseGraphics(pRenderer);
            }

            if (m_oChildren != null)
            {
                foreach (SceneNode part in m_oChildren)
                {
                    part.ReleaseGraphics(pRenderer);
                }
            }
        }

        public SceneNode Parent
        {
            get
            {
                return m_oParent;
            }
            set
            {
                m_oParent = value;
            }
        }

        private BBBoundingBox m_oWorldBB;
        public BBBoundingBox WorldBB
        {
            get
            {
                return m_oWorldBB;
            }
        }
        /// <summary>
        /// Only meaningful after a bounding-box update has filled in the world box.
        /// </summary>
        public BBVector3 Center
        {
            get
            {
                return m_oWorldBB.Center;
            }
        }
        public string Name
        {
            get
            {
                return m_sName;
            }
        }
        public string InternalName
        {
            get
            {
                return m_sInternalName;
            }
        }

        /// <summary>
        /// Walks the subtree in pre-order, yielding this node's part before the parts of its
        /// children, depth first.
        /// </summary>
        public IEnumerable<APart3D> AllParts
        {
            get
            {
                if (m_oPart != null)
                {
                    yield return m_oPart;
                }
                foreach (SceneNode child in m_oChildren)
                {
                    foreach (var part in child.AllParts)
                        yield return part;
                }
            }
        }

        /// <summary>
        /// Yields every descendant node in pre-order but never this node itself.
        /// </summary>
        public IEnumerable<SceneNode> AllGroups
        {
            get
            {
                foreach (SceneNode child in m_oChildren)
                {
                    yield return child;
                    foreach (var group in child.AllGroups)
                        yield return group;
                }
            }
        }

        /// <summary>
        /// Yields parts only from nodes without children, so a part attached to a group node is
        /// skipped.
        /// </summary>
        public IEnumerable<APart3D> LeafParts
        {
            get
            {
                if (m_oChildren.Count == 0 && m_oPart != null)
                {
                    yield return m_oPart;
                }
                foreach (SceneNode child in m_oChildren)
                {
                    foreach (var part in child.LeafParts)
                        yield return part;
                }
            }
        }

        /// <summary>
        /// Throws if there are no children, because Enumerable.First requires a non-empty sequence.
        /// </summary>
        public SceneNode First
        {
            get
            {
                return m_oChildren.First();
            }
        }

        /// <summary>
        /// Counts nodes that hold a part anywhere in the subtree, which matches the number of items
        /// AllParts yields.
        /// </summary>
        public int CountDrawableParts()
        {
            int count = 0;
            if (m_oPart != null)
            {
                ++count;
            }
            foreach (SceneNode child in m_oChildren)
            {
                count += child.CountDrawableParts();
            }
            return count;
        }

        public SpecialMode SpecialMode
        {
            get
            {
                return _specialMode;
            }
        }

        /// <summary>
        /// Offset applied in the parent's frame before the special-mode rotation or scaling; see
        /// UpdatePositionForSpecialMode.
        /// </summary>
        private BBVector3 _specialOrigin = BBVector3.Zero;
        /// <summary>
        /// Attaches the handler when a mode other than None is chosen and detaches it for None, so
        /// the position is recomputed on each view or projection change.
        /// </summary>
        public void SetSpecialMode(SpecialMode specialMode, BBVector3 origin)
        {
            _specialMode = specialMode;
            _specialOrigin = origin;
            if (specialMode != SpecialMode.None)
            {
                Scene.ViewProjectionChangedBetweenFrames += SceneOnViewProjectionChangedBetweenFrames;
            }
            else
            {
                Scene.ViewProjectionChangedBetweenFrames -= SceneOnViewProjectionChangedBetweenFrames;
            }
        }

        /// <summary>
        /// Runs on the scene's view or projection change with the scene's current render state.
        /// </summary>
        private void SceneOnViewProjectionChangedBetweenFrames()
        {
            UpdatePositionForSpecialMode(Scene.RenderState);
        }

        /// <summary>
        /// Merges the world boxes of the children and of the own part into one box; min starts at
        /// MaxValue and max at MinValue, so the first box merged replaces them. Example: children
        /// boxes (0,0,0)-(1,1,1) and (-2,0,0)-(0,3,0) give (-2,0,0)-(1,3,1). A node with neither
        /// part nor children keeps its previous box.
        /// </summary>
        private void InitializeBoundingBox()
        {
            // Without this early return the box would be built from the untouched MaxValue and
            // MinValue start values.
            if (m_oPart == null && m_oChildren.Count == 0)
            {
                return;
            }
            BBVector3 min = BBVector3.MaxValue;
            BBVector3 max = BBVector3.MinValue;
            foreach (SceneNode child in m_oChildren)
            {
                min = BBVector3.Minimize(min, child.WorldBB.Minimum);
                max = BBVector3.Maximize(max, child.WorldBB.Maximum);
            }
            if (m_oPart != null)
            {
                min = BBVector3.Minimize(min, m_oPart.WorldBB.Minimum);
                max = BBVector3.Maximize(max, m_oPart.WorldBB.Maximum);
            }
            m_oWorldBB = new BBBoundingBox(min, max);
        }

        /// <summary>
        /// Visibility flag; ApplyNodeArray writes it directly without pushing the value down, while
        /// the Visible setter cascades it.
        /// </summary>
        private bool m_bVisible = true;

        private bool m_bDrawBoundingMeshOnly;
        /// <summary>
        /// Mutually exclusive with DrawBoundingBoxOnly: setting this clears that flag on this node
        /// and, through each child's setter, on the whole subtree.
        /// </summary>
        public bool DrawBoundingMeshOnly
        {
            get
            {
                return m_bDrawBoundingMeshOnly;
            }
            set
            {
                m_bDrawBoundingBoxOnly = false;
                m_bDrawBoundingMeshOnly = value;
                foreach (SceneNode child in m_oChildren)
                {
                    child.DrawBoundingMeshOnly = value;
                }
            }
        }

        private bool m_bDrawBoundingBoxOnly;
        /// <summary>
        /// Mutually exclusive with DrawBoundingMeshOnly: each node in the subtree clears the
        /// mesh-only flag before taking the new value.
        /// </summary>
        public bool DrawBoundingBoxOnly
        {
            get
            {
                return m_bDrawBoundingBoxOnly;
            }
            set
            {
                m_bDrawBoundingMeshOnly = false;
                m_bDrawBoundingBoxOnly = value;
                foreach (SceneNode child in m_oChildren)
                {
                    child.DrawBoundingBoxOnly = value;
                }
            }
        }

        private bool m_bDrawBoundingBox;
        public bool DrawBoundingBox
        {
            get
            {
                return m_bDrawBoundingBox;
            }
            set
            {
                m_bDrawBoundingBox = value;
                foreach (SceneNode child in m_oChildren)
                {
                    child.DrawBoundingBox = value;
                }
            }
        }

        public bool m_bIgnoreDiffuse;
        public bool IgnoreDiffuse
        {
            get
            {
                return m_bIgnoreDiffuse;
            }
            set
            {
                m_bIgnoreDiffuse = value;
                foreach (SceneNode child in m_oChildren)
                {
                    child.IgnoreDiffuse = value;
                }
            }
        }

        /// <summary>
        /// Passes the override color to every part in the subtree; nodes without a part only
        /// forward it.
        /// </summary>
        public void SetColorOverride(BBColor pOverideColor)
        {
            if (m_oPart != null)
            {
                m_oPart.SetColorOverride(pOverideColor);
            }
            foreach (SceneNode child in m_oChildren)
            {
                child.SetColorOverride(pOverideColor);
            }
        }

        /// <summary>
        /// Applies the same transparency factor to every part in the subtree; ResetTransparency
        /// undoes it.
        /// </summary>
        public void SetTransparency(float pFactor)
        {
            if (m_oPart != null)
            {
                m_oPart.SetTransparency(pFactor);
            }

            foreach (SceneNode child in m_oChildren)
            {
                child.SetTransparency(pFactor);
            }
        }

        public void ResetTransparency()
        {
            if (m_oPart != null)
            {
                m_oPart.ResetTransparency();
            }
            foreach (SceneNode child in m_oChildren)
            {
                child.ResetTransparency();
            }
        }

        /// <summary>
        /// True when the node has a render-mode override, is hidden, or sits away from its default
        /// position; used to tell whether the node differs from its default state.
        /// </summary>
        public bool HasOverrides
        {
            get
            {
                return IsRenderModeOverridden || IsVisibleOverridden || IsPositionChanged;
            }
        }

        /// <summary>
        /// After storing the flag, the part re-checks its transparency so a draw-list change takes
        /// effect, and the flag cascades to all children.
        /// </summary>
        public bool ForceTransparent
        {
            get { return _forceTransparent; }
            set
            {
                _forceTransparent = value;
                if (m_oPart != null)
                {
                    m_oPart.CheckTransparency();
                }
                foreach (SceneNode child in m_oChildren)
                {
                    child.ForceTransparent = value;
                }
            }
        }

        private bool IsVisibleOverridden
        {
            get
            {
                return !Visible;
            }
        }

        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                foreach (SceneNode child in m_oChildren)
                {
                    child.Visible = value;
                }
            }
        }

        private bool m_bSelected;
        public bool Selected
        {
            get
            {
                return m_bSelected;
            }
            set
            {
                m_bSelected = value;
                foreach (SceneNode child in m_oChildren)
                {
                    child.Selected = value;
                }
            }
        }

        /// <summary>
        /// True only when this node and every descendant carry exactly the given override mode; one
        /// differing node anywhere makes it false.
        /// </summary>
        public bool RenderModeOverriddenAs(RenderMode3D.RenderModeEnum pRenderMode)
        {
            if (m_oOverrideRenderMode != pRenderMode)
                return false;
            foreach (SceneNode child in m_oChildren)
            {
                if (!child.RenderModeOverriddenAs(pRenderMode))
                    return false;
            }
            return true;
        }

        public bool IsRenderModeOverridden
        {
            get
            {
                return OverrideRenderMode != RenderMode3D.RenderModeEnum.None;
            }
        }

        private RenderMode3D.RenderModeEnum m_oOverrideRenderMode;
        /// <summary>
        /// Setting the override makes the part re-evaluate its transparency, since the Transparent
        /// mode changes which draw list it lands in, and the value is pushed to all descendants.
        /// </summary>
        public RenderMode3D.RenderModeEnum OverrideRenderMode
        {
            get
            {
                return m_oOverrideRenderMode;
            }
            set
            {
                m_oOverrideRenderMode = value;
                if (m_oPart != null)
                {
                    m_oPart.CheckTransparency();
                }
                foreach (SceneNode child in m_oChildren)
                {
                    child.OverrideRenderMode = value;
                }
            }
        }

        /// <summary>
        /// Restores draw flags through the fields rather than the cascading setters, because the
        /// recursion at the end handles each child itself. With pResetOverrides, the render-mode
        /// override is cleared, transparency is restored only if an override was active, and
        /// positions go back to their defaults.
        /// </summary>
        public void Reset(bool pResetOverrides, bool pUpdateBB = true)
        {
            m_bDrawBoundingBox = true;
            m_bDrawBoundingBoxOnly = false;
            m_bDrawBoundingMeshOnly = false;
            m_bIgnoreDiffuse = false;
            if (m_oPart != null)
            {
                m_oPart.Reset(pResetOverrides, pUpdateBB);
            }
            if (pResetOverrides)
            {
                if (OverrideRenderMode != RenderMode3D.RenderModeEnum.None)
                {
                    OverrideRenderMode = RenderMode3D.RenderModeEnum.None;
                    ResetTransparency();
                }
                ResetPosition(pUpdateBB);
            }
            foreach (SceneNode child in m_oChildren)
            {
                child.Reset(pResetOverrides, pUpdateBB);
            }
        }

        /// <summary>
        /// Sorts every part of the subtree into draw lists for one render mode.
        /// </summary>
        public DrawLists GetDrawLists(RenderMode3D.RenderModeEnum renderMode)
        {
            var drawLists = new DrawLists();
            GetDrawLists(ref drawLists, renderMode);
            return drawLists;
        }

        /// <summary>
        /// Each part goes into exactly one of the transparent, line or normal lists, checked in
        /// that order, and may also go into the selected list. In Illustration mode transparent
        /// parts are not treated as transparent, so a transparent line part goes to the line list
        /// there. Selection is read from the part's parent node, so a part counts as selected when
        /// its owning node is.
        /// </summary>
        private void GetDrawLists(ref DrawLists drawLists, RenderMode3D.RenderModeEnum renderMode)
        {
            foreach (APart3D part in AllParts)
            {
                if (part.HasTransparency && renderMode != RenderMode3D.RenderModeEnum.Illustration)
                {
                    drawLists.TransparentList.Add(part);
                }
                else if (part is Part3DLines)
                {
                    drawLists.LineList.Add(part);
                }
                else
                {
                    drawLists.NormalList.Add(part);
                }

                if (part.Parent.Selected)
                {
                    drawLists.SelectedList.Add(part);
                }
            }
        }

        /// <summary>
        /// Result buckets filled by GetDrawLists; a selected part appears both in SelectedList and
        /// in one of the other three.
        /// </summary>
        public class DrawLists
        {
            public List<APart3D> TransparentList = new List<APart3D>();
            public List<APart3D> LineList = new List<APart3D>();
            public List<APart3D> SelectedList = new List<APart3D>();
            public List<APart3D> NormalList = new List<APart3D>();
        }

        /// <summary>
        /// Composes, in row-vector order, a half-turn about Y, the camera's rotation taken from the
        /// inverted view matrix, and the inverse of the current rotation before the current
        /// transform. The current rotation cancels out, so the result keeps the current translation
        /// while its orientation follows the camera.
        /// </summary>
        private BBMatrix44 RotateToFaceCamera(BBMatrix44 currentPosition, BBMatrix44 viewMatrix)
        {
            // get camera position
            BBMatrix44 cameraTransform = MatrixUtil.GetRotationOnly(BBMatrix44.Invert(viewMatrix));

            // rotate back
            BBMatrix44 objectTransform = MatrixUtil.GetRotationOnly(BBMatrix44.Invert(currentPosition));

            return BBMatrix44.RotationY(Math.PI) * cameraTransform * objectTransform * currentPosition;
        }

        /// <summary>
        /// Builds a uniform scale and applies it before the current transform, so the object scales
        /// about its own origin.
        /// </summary>
        private BBMatrix44 ScaleToFixedSize(BBMatrix44 currentPosition, RenderState3D renderState)
        {
            BBMatrix44 scale;
            if (renderState.Projection.Type == Projection3D.ProjectionTypeEnum.Perspective)
            {
                // scale based on world distance from 0 (near plane) to far plane (pixel width max)
                var eyeZ = BBVector3.TransformCoordinate(BBVector3.Zero, currentPosition * renderState.View).Z;
                // Fraction of the way from the near to the far clip plane. Example: ClipNear 1,
                // ClipFar 101 and an eye-space Z of 51 give 0.5.
                var scaleFactorPct = (eyeZ - renderState.Projection.ClipNear) / (renderState.Projection.ClipFar - renderState.Projection.ClipNear);

                // Linear blend between the pixel widths; with PixelWidthMin 2, PixelWidthMax 10
                // and a fraction of 0.5, the scale is 6 on every axis.
                double uniformScale = renderState.PixelWidthMin + scaleFactorPct * (renderState.PixelWidthMax - renderState.PixelWidthMin);
                scale = BBMatrix44.Scaling(uniformScale, uniformScale, uniformScale);
            }
            else
            {
                // just use pixel width max for ortho views
                var uniformScale = renderState.PixelWidthMax;
                scale = BBMatrix44.Scaling(uniformScale, uniformScale, uniformScale);
            }

            return scale * currentPosition;
        }

        /// <summary>
        /// A hidden node skips its own part and its entire subtree, so hiding a group hides all
        /// descendants for drawing even if their own flags are true.
        /// </summary>
        public void DrawParts(int pPass, RenderState3D pRenderState, bool allowNonActiveSelection = false)
        {
            if (!m_bVisible)
            {
                return;
            }

            if (m_oPart != null)
            {
                m_oPart.Draw(pPass, pRenderState, allowNonActiveSelection);
            }

            if (m_oChildren != null)
            {
                // draw all child parts
                foreach (SceneNode child in m_oChildren)
                {
                    child.DrawParts(pPass, pRenderState, allowNonActiveSelection);
                }
            }
        }

        /// <summary>
        /// Recomputes this node's placement from the parent's current position, so it requires a
        /// parent; the origin offset is applied in the parent's frame first. The chosen mode adds
        /// camera facing, fixed-size scaling or both, and SetPosition then moves the children with
        /// it and refreshes the bounding boxes.
        /// </summary>
        private void UpdatePositionForSpecialMode(RenderState3D pRenderState)
        {
            switch (_specialMode)
            {
                default:
                    return;

                case SpecialMode.FixedToCamera:
                {
                    var parentPositionMatrix = m_oParent.GetPosition();
                    // first move to specified origin offset
                    parentPositionMatrix = BBMatrix44.Translation(_specialOrigin) * parentPositionMatrix;
                    BBMatrix44 pos = RotateToFaceCamera(parentPositionMatrix, pRenderState.View);
                    SetPosition(pos, true);
                    break;
                }
                case SpecialMode.FixedToCameraFixedSize:
                {
                    var parentPositionMatrix = m_oParent.GetPosition();
                    // first move to specified origin offset
                    parentPositionMatrix = BBMatrix44.Translation(_specialOrigin) * parentPositionMatrix;
                    parentPositionMatrix = RotateToFaceCamera(parentPositionMatrix, pRenderState.View);
                    parentPositionMatrix = ScaleToFixedSize(parentPositionMatrix, pRenderState);
                    SetPosition(parentPositionMatrix, true);
                    break;
                }
                case SpecialMode.FixedSize:
                {
                    var parentPositionMatrix = m_oParent.GetPosition();
                    // first move to specified origin offset
                    parentPositionMatrix = BBMatrix44.Translation(_specialOrigin) * parentPositionMatrix;
                    parentPositionMatrix = ScaleToFixedSize(parentPositionMatrix, pRenderState);
                    SetPosition(parentPositionMatrix, true);
                    break;
                }
            }
        }

        /// <summary>
        /// Compares the current matrix with the construction-time matrix, so any move away from the
        /// default counts, including one made by a view node.
        /// </summary>
        public bool IsPositionChanged
        {
            get
            {
                return m_oPositionMatrixDefault != m_oPosition;
            }
        }

        public IEnumerable<A3DRenderer> Renderers
        {
            get
            {
                // Collects renderers from all parts in the subtree and drops duplicates, so a
                // renderer shared by several parts appears once.
                return AllParts.SelectMany(p => p.Renderers).Distinct();
            }
        }

        /// <summary>
        /// Replaces the whole position with a pure translation, dropping any rotation or scale.
        /// Unlike SetPosition it neither moves the children nor records the previous position.
        /// </summary>
        public void SetLocation(BBVector3 pPosition, bool pUpdateBB = true)
        {
            m_oPosition = BBMatrix44.Translation(pPosition);
            if (pUpdateBB)
            {
                UpdateBB(APart3D.BBUpdateMode.Quick);
            }
        }

        public BBMatrix44 GetPosition()
        {
            return m_oPosition;
        }

        internal BBMatrix44 GetDefaultPosition()
        {
            return m_oPositionMatrixDefault;
        }

        internal BBMatrix44 GetPreviousPosition()
        {
            return m_oPreviousPosition;
        }

        /// <summary>
        /// Moves the children first, while m_oPosition still holds the old matrix, by removing the
        /// old transform and applying the new one, so each child keeps its offset relative to this
        /// node. Example with translations only: moving this node from (1,0,0) to (3,0,0) takes a
        /// child at (5,0,0) to 5 - 1 + 3 = (7,0,0). This needs m_oPosition to be invertible.
        /// </summary>
        public void SetPosition(BBMatrix44 pPositionMatrix, bool pUpdateBB = true)
        {
            var inverseMatrix = BBMatrix44.Invert(m_oPosition);
            foreach (SceneNode child in m_oChildren)
            {
                child.SetPosition(child.GetPosition() * inverseMatrix * pPositionMatrix, pUpdateBB);
            }

            // The old position is saved before it is overwritten, for use by GetPreviousPosition.
            m_oPreviousPosition = m_oPosition;
            m_oPosition = pPositionMatrix;

            if (pUpdateBB)
            {
                UpdateBB(APart3D.BBUpdateMode.Quick);
            }
        }

        /// <summary>
        /// Children reset to their own defaults rather than following this node; pUpdateChildren
        /// false lets ApplyNodeArray reset one node at a time while its own recursion reaches the
        /// children.
        /// </summary>
        public void ResetPosition(bool pUpdateBB = true, bool pUpdateChildren = true)
        {
            if (pUpdateChildren)
            {
                foreach (SceneNode child in m_oChildren)
                {
                    child.ResetPosition(pUpdateBB);
                }
            }

            m_oPreviousPosition = m_oPosition;
            m_oPosition = m_oPositionMatrixDefault;

            if (pUpdateBB)
            {
                UpdateBB(APart3D.BBUpdateMode.Quick);
            }
        }

        /// <summary>
        /// Refreshes the own part and the children first without letting them climb the tree, then
        /// rebuilds this node's box and raises the event. It then walks up the parents with
        /// pUpdateChildrenFirst false, so each ancestor only re-merges existing child boxes instead
        /// of recomputing siblings.
        /// </summary>
        public void UpdateBB(APart3D.BBUpdateMode updateMode, bool pPropagateUpTree = true, bool pUpdateChildrenFirst = true)
        {
            if (pUpdateChildrenFirst)
            {
                if (m_oPart != null)
                {
                    m_oPart.UpdateBB(updateMode, false);
                }
                foreach (SceneNode child in m_oChildren)
                {
                    child.UpdateBB(updateMode, false);
                }
            }
            InitializeBoundingBox();

            OnBoundingBoxUpdated();

            if (pPropagateUpTree && Parent != null)
                Parent.UpdateBB(updateMode, true, false);
        }

        public event Action BoundingBoxUpdated;
        /// <summary>
        /// Copying the delegate to a local first means a handler removed during the check cannot
        /// leave a null delegate to be invoked.
        /// </summary>
        protected virtual void OnBoundingBoxUpdated()
        {
            var handler = BoundingBoxUpdated;
            handler?.Invoke();
        }

        /// <summary>
        /// Applies single view node transforms to a scene node.
        /// </summary>
        /// <param name="pNode">View node of this scene node</param>
        protected void ApplyNodeMatrix(ViewNode3D pNode, bool pDoReset)
        {
            BBMatrix44 pos = GetNewPosition(pNode, pDoReset);
            // The bounding box is left stale here; callers walking a whole view refresh the boxes
            // afterwards.
            SetPosition(pos, false); // don't update BB
        }

        /// <summary>
        /// Returns the position of this view node. If <paramref name="pDoReset"/> is true, returns
        /// ViewNode default position, otherwise the ViewNode position is multiplied to  current position
        /// to produce a new position.
        /// </summary>
        /// <param name="pNode">View node to get the position of</param>
        /// <param name="pDoReset">Whether to use view node original position</param>
        protected BBMatrix44 GetNewPosition(ViewNode3D pNode, bool pDoReset)
        {
            if (pDoReset)
            {
                return pNode.NodeMatrix;
            }

            return pNode.NodeMatrix * m_oPosition;
        }

        /// <summary>
        /// Applies view node transforms to this scene node and all child scene nodes.
        /// </summary>
        internal void ApplyNodeArray(Dictionary<string, ViewNode3D> pViewNodeDict, ViewNode3D pParentViewNode, BBMatrix44 pParentTransform, bool pViewNodeArrayReset)
        {
            ViewNode3D viewNode = null;

            // The out variable is set to null when the lookup fails, which the parent-view-node
            // branch below replaces.
            if (pViewNodeDict.TryGetValue(m_sInternalName, out viewNode))
            {
                if (viewNode.Visible.HasValue)
                {
                    m_bVisible = viewNode.Visible.Value;
                }
                else if (pParentViewNode != null && pParentViewNode.Visible.HasValue)
                {
                    m_bVisible = pParentViewNode.Visible.Value;
                }
                else if (pViewNodeArrayReset)
                {
                    m_bVisible = true;
                }

                if (viewNode.Opacity.HasValue)
                {
                    m_oOverrideRenderMode = viewNode.Opacity.Value < 1 ? RenderMode3D.RenderModeEnum.Transparent : RenderMode3D.RenderModeEnum.None;
                }
                else if (pViewNodeArrayReset)
                {
                    m_oOverrideRenderMode = RenderMode3D.RenderModeEnum.None;
                }

                if (viewNode.HasNodeMatrix)
                {
                    ApplyNodeMatrix(viewNode, pViewNodeArrayReset);
                }
                else if (pViewNodeArrayReset)
                {
                    // Resets only this node's position without a box update; children are handled
                    // by the recursion below.
                    ResetPosition(false, false);
                }
            }
            else if (pParentViewNode != null)
            {
                viewNode = pParentViewNode;
                if (viewNode.Visible.HasValue)
                {
                    m_bVisible = viewNode.Visible.Value;
                }
                else if (pViewNodeArrayReset)
                {
                    m_bVisible = true;
                }
                if (pViewNodeArrayReset)
                {
                    m_oOverrideRenderMode = RenderMode3D.RenderModeEnum.None;
                    ResetPosition(false, false);
                }
            }
            else if (pViewNodeArrayReset)
            {
                m_bVisible = true;
                m_oOverrideRenderMode = RenderMode3D.RenderModeEnum.None;
                ResetPosition(false, false);
            }

            // The loop does not stop at the first visible child, because each child still has to
            // have the view applied.
            if (m_oChildren.Any())
            {
                bool mightBeVisible = false;
                foreach (SceneNode child in m_oChildren)
                {
                    child.ApplyNodeArray(pViewNodeDict, viewNode, pParentTransform, pViewNodeArrayReset);
                    mightBeVisible = mightBeVisible || child.Visible;
                }
                if (!mightBeVisible)
                {
                    // Uses the cascading setter, so the node and its whole subtree end up hidden.
                    Visible = false;
                }
            }
        }

        /// <summary>
        /// Moves each node that has a transition entry to the interpolated position for the given
        /// percentage, using the entry's previous and next positions. Nodes without an entry are
        /// left where they are but still pass the call to their children. Boxes are not updated
        /// here.
        /// </summary>
        internal void ApplyTransitionNodeArray(Dictionary<string, AnimationViewTransition.TransitionNode3D> pTransitionNodeDict, float pPercent, bool pStartViewNodeArrayReset, bool pEndViewNodeArrayReset)
        {
            AnimationViewTransition.TransitionNode3D viewNode = null;

            if (pTransitionNodeDict.TryGetValue(m_sInternalName, out viewNode))
            {
                BBMatrix44 startPosition = viewNode.PreviousPosition;
                BBMatrix44 endPosition = viewNode.NextPosition;

                BBMatrix44 newPosition = viewNode.ComponentStepPercentForParts(pPercent, startPosition, endPosition);
                SetPosition(newPosition, false);
            }

            foreach (SceneNode child in m_oChildren)
            {
                child.ApplyTransitionNodeArray(pTransitionNodeDict, pPercent, pStartViewNodeArrayReset, pEndViewNodeArrayReset);
            }
        }

        /// <summary>
        /// Returns the nearest hit part in the subtree, or null when the ray misses this node's
        /// world box, which prunes whole branches. A mesh hit always beats a line hit whatever the
        /// distances: a mesh at 10 replaces a line at 2, and a line never replaces a mesh.
        /// Otherwise the nearer hit wins, and the winning distance is written to pDistance.
        /// </summary>
        public APart3D FindClosestPart(View3DSelectRay pViewSelectRay, bool pRightClick, out double pDistance, HashSet<APart3D> pToIgnore = null)
        {
            pDistance = double.MaxValue;
            if (pViewSelectRay.GetRay(true).Intersect(m_oWorldBB, out pDistance))
            {
                APart3D part = null, tempPart;
                double minDistance = double.MaxValue;
                foreach (SceneNode node in m_oChildren)
                {
                    tempPart = node.FindClosestPart(pViewSelectRay, pRightClick, out pDistance, pToIgnore);
                    if (tempPart != null)
                    {
                        // When no part has been picked yet, neither type test matches and the
                        // distance check below accepts the first hit, because minDistance starts
                        // at MaxValue.
                        if (tempPart is Part3DMesh && part is Part3DLines)
                        {
                            part = tempPart;
                            minDistance = pDistance;
                        }
                        else if (tempPart is Part3DLines && part is Part3DMesh)
                            continue;

                        else if (pDistance < minDistance)
                        {
                            part = tempPart;
                            minDistance = pDistance;
                        }
                    }
                }
                // A force-transparent node's own part cannot be picked, though its children still
                // can.
                if (m_oPart != null && !ForceTransparent)
                {
                    tempPart = m_oPart.FindClosestPart(pViewSelectRay, pRightClick, out pDistance, pToIgnore);
                    if (tempPart != null)
                    {
                        if (tempPart is Part3DMesh && part is Part3DLines)
                        {
                            part = tempPart;
                            minDistance = pDistance;
                        }
                        else if (tempPart is Part3DLines && part is Part3DMesh)
                        {}
                        else if (pDistance < minDistance)
                        {
                            part = tempPart;
                            minDistance = pDistance;
                        }
                    }
                }
                pDistance = minDistance;
                return part;
            }
            return null;
        }

        /// <summary>
        /// Collects selected nodes in pre-order; the Selected setter cascades, so selecting a group
        /// also lists all its descendants.
        /// </summary>
        public List<SceneNode> GetSelectedParts()
        {
            List<SceneNode> selectedparts = new List<SceneNode>();
            GetSelectedParts(selectedparts);
            return selectedparts;
        }

        private void GetSelectedParts(List<SceneNode> pSelectedparts)
        {
            if (m_bSelected)
            {
                pSelectedparts.Add(this);
            }

            foreach (SceneNode node in m_oChildren)
            {
                node.GetSelectedParts(pSelectedparts);
            }
        }

        public List<SceneNode> SelectPartsInBoundingSphere(BBBoundingSphere pBoundingSphere, bool pAllowPartialEnclosure)
        {
            List<SceneNode> selectedparts = new List<SceneNode>();
            SelectPartsInBoundingSphere(selectedparts, pBoundingSphere, pAllowPartialEnclosure);
            return selectedparts;
        }

        /// <summary>
        /// With partial enclosure a node qualifies when the sphere touches its part's world box.
        /// Otherwise every corner of that box must lie within the radius, compared in squared
        /// distances: with radius 2 the limit is 4, so a corner at squared distance 5 fails. Only
        /// visible nodes that have a part qualify. Setting Selected marks the whole subtree, but
        /// each child is added to the list only if it passes its own test.
        /// </summary>
        internal void SelectPartsInBoundingSphere(List<SceneNode> pSelectedParts, BBBoundingSphere pBoundingSphere, bool pAllowPartialEnclosure)
        {
            if (Part != null)
            {
                if (pAllowPartialEnclosure)
                {
                    if (BBBoundingSphere.Intersects(pBoundingSphere, Part.WorldBB) && Visible)
                    {
                        Selected = true;
                        pSelectedParts.Add(this);
                    }
                }
                else
                {
                    bool enclosed = true;
                    double radiusSquared = pBoundingSphere.Radius * pBoundingSphere.Radius;
                    foreach (BBVector3 vertex in Part.WorldBB.Vertices)
                    {
                        if (BBVector3.DistanceSquared(vertex, pBoundingSphere.Center) > radiusSquared)
                        {
                            enclosed = false;
                            break;
                        }
                    }
                    if (enclosed && Visible)
                    {
                        Selected = true;
                        pSelectedParts.Add(this);
                    }
                }
            }

            foreach (SceneNode node in m_oChildren)
            {
                node.SelectPartsInBoundingSphere(pSelectedParts, pBoundingSphere, pAllowPartialEnclosure);
            }
        }

        public List<SceneNode> SelectPartsInBoundingPlanes(BBPlane[] pViewVolumePlanes, bool pAllowPartialEnclosure)
        {
            List<SceneNode> selectedparts = new List<SceneNode>();
            SelectPartsInBoundingPlanes(selectedparts, pViewVolumePlanes, pAllowPartialEnclosure);
            return selectedparts;
        }

        /// <summary>
        /// Selects visible nodes whose part's world box passes the plane test, using the same
        /// partial or full enclosure choice as the sphere variant.
        /// </summary>
        internal void SelectPartsInBoundingPlanes(List<SceneNode> pSelectedParts, BBPlane[] pViewVolumePlanes,
            bool pAllowPartialEnclosure)
        {
            if (m_oPart != null && m_oPart.WorldBB.IsInBoundingPlanes(pViewVolumePlanes, pAllowPartialEnclosure) && Visible)
            {
                Selected = true;
                pSelectedParts.Add(this);
            }

            foreach (SceneNode node in m_oChildren)
            {
                node.SelectPartsInBoundingPlanes(pSelectedParts, pViewVolumePlanes, pAllowPartialEnclosure);
            }
        }

        /// <summary>
        /// Builds a parallel tree named "X" that holds only the section results of the parts cut by
        /// the plane, placed at this node's default position. Branches that produce nothing are
        /// dropped, and null is returned when nothing in the subtree was cut or when neither lines
        /// nor caps were requested.
        /// </summary>
        internal SceneNode Intersect(BBPlane pPlane, BBColor pColor, bool pAddIntersectionLines, bool pAddSectionCaps)
        {
            if (!pAddIntersectionLines && !pAddSectionCaps)
                return null;

            SceneNode node = new SceneNode(m_oScene, "X", m_oPositionMatrixDefault);
            List<SceneNode> children = new List<SceneNode>();

            if (m_oPart != null)
            {
                var child = m_oPart.Intersect(pPlane, pColor, pAddIntersectionLines, pAddSectionCaps);
                if (child != null)
                    children.Add(child);
            }
            foreach (var c in m_oChildren)
            {
                var child = c.Intersect(pPlane, pColor, pAddIntersectionLines, pAddSectionCaps);
                if (child != null)
                    children.Add(child);
            }

            if (children.Count > 0)
            {
                node.AddChildren(children);
            }

            if (node.Part != null || node.Children.Any())
                return node;

            return null;
        }

        /// <summary>
        /// Writes this node into the builder's U3D node palette with its transform relative to its
        /// parent, building the parent first when the file has no node resource for it. A singular
        /// parent matrix makes the relative transform impossible, so null is returned. For a part
        /// node, the part writes itself and the node is then looked up by name. A group node whose
        /// name is already in the palette also returns null.
        /// </summary>
        public U3DBlockNode BuildU3D(U3DFileBuilder pBuilder)
        {
            string parent = "";
            //get parent
            var transform = BBMatrix44.Identity;
            if (m_oParent != null)
            {

                parent = m_oParent.Name;
                BBMatrix44 parentMatrix = m_oParent.GetPosition();
                BBMatrix44 thisMatrix = GetPosition();

                if (parentMatrix == thisMatrix)
                    transform = BBMatrix44.Identity;
                else if (parentMatrix.Determinant() != 0)
                    transform = thisMatrix * BBMatrix44.Invert(parentMatrix);
                else
                    return null;
                if (pBuilder.File.GetResource(U3DResourceType.Node, parent) == null && parent != "")
                {
                    m_oParent.BuildU3D(pBuilder);
                }

            }
            if (m_oPart != null)
            {
                m_oPart.BuildU3D(pBuilder);
                U3DBlockNode part;
                // TryGetValue leaves part null when the part did not register a node under this
                // name.
                pBuilder.File.NodePalette.TryGetValue(m_sName, out part);
                return part;
            }
            string name = m_sName;

            if (pBuilder.File.NodePalette.ContainsKey(name))
            {
                return null; // already created node
            }
            U3DBlockGroupNode node = new U3DBlockGroupNode(name, parent, transform);
            BuildMetaData(node);
            pBuilder.File.NodePalette.Add(name, node);
            return node;
        }

        /// <summary>
        /// Initializes the renderer for every part in the subtree, in AllParts order.
        /// </summary>
        internal void InitRenderer(A3DRenderer pRenderer)
        {
            foreach (var part in AllParts)
            {
                part.InitRenderer(pRenderer);
            }
        }

        /// <summary>
        /// Changes only the display name; the internal name used for view lookups and edits stays
        /// the same.
        /// </summary>
        public void SetName(string newName)
        {
            m_sName = newName;
        }

        /// <summary>
        /// The edit is built against the scene's file before it is submitted as a transaction, and
        /// it is keyed by the internal name so later renames do not affect it.
        /// </summary>
        public void EditColor(BBColor color)
        {
            U3DPartColorEdit edit = new U3DPartColorEdit(InternalName, color);
            edit.BuildFileChange(Scene);
            Scene.Editor.CreateTransaction(edit, true);
        }

        public void EditName(string newName)
        {
            U3DPartNameEdit edit = new U3DPartNameEdit(InternalName, newName);
            edit.BuildFileChange(Scene);
            Scene.Editor.CreateTransaction(edit, true);
        }

        public void EditMetadata(string key, string value)
        {
            U3DPartMetadataEdit edit = new U3DPartMetadataEdit(InternalName, key, value);
            edit.BuildFileChange(Scene);
            Scene.Editor.CreateTransaction(edit, true);
        }

        /// <summary>
        /// Adds every metadata value to the given U3D node; the dictionary keys are not passed on.
        /// </summary>
        internal void BuildMetaData(U3DBlockNode pNode)
        {
            if (MetaData != null)
            {
                foreach (var kvp in MetaData)
                {
                    pNode.AddMetaData(kvp.Value);
                }
            }
        }

        /// <summary>
        /// Requires a non-null part. The accurate box update climbs to the ancestors, so the whole
        /// branch reflects the new part.
        /// </summary>
        public void SetPart(APart3D part3D)
        {
            m_oPart = part3D;
            m_oPart.SetParent(this);
            m_oPart.UpdateBB(APart3D.BBUpdateMode.Accurate, true);
        }

        /// <summary>
        /// Links every child first and then runs a single accurate bounding-box update, unlike
        /// calling Add once per child.
        /// </summary>
        public void AddChildren(IEnumerable<SceneNode> children)
        {
            foreach (SceneNode child in children)
            {
                m_oChildren.Add(child);
                child.Parent = this;
            }
            UpdateBB(APart3D.BBUpdateMode.Accurate);
        }

        public void Add(SceneNode child)
        {
            m_oChildren.Add(child);
            child.Parent = this;
            UpdateBB(APart3D.BBUpdateMode.Accurate);
        }

        /// <summary>
        /// Clears the child's parent link and recomputes this node's box without it; the child's
        /// own subtree is left intact.
        /// </summary>
        public void Remove(SceneNode child)
        {
            m_oChildren.Remove(child);
            child.Parent = null;
            UpdateBB(APart3D.BBUpdateMode.Accurate);
        }

        /// <summary>
        /// A part node reports its part's display color converted through ARGB, or null when the
        /// part has none. A group reports the color shared by all its children: children red and
        /// red give red, red and blue give null, and the first child having no color gives null. A
        /// node with neither part nor children gives null.
        /// </summary>
        public BBColor? GetColor()
        {
            if (m_oPart != null)
            {
                BBColor4? color = m_oPart.GetDisplayColor();
                if (color != null)
                {
                    return BBColor.FromArgb(color.Value.ToArgb());
                }
            }
            else if (m_oChildren.Any())
            {
                var color = m_oChildren.First().GetColor();
                if (color == null)
                    return null;
                foreach (SceneNode child in m_oChildren.Skip(1))
                {
                    var childColor = child.GetColor();
                    if (childColor != color)
                    {
                        color = null;
                        break;
                    }
                }
                
                return color;
            }
            return null;
        }
    }
}
