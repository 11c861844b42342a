using System;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.U3D;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFGraphics3D.Scene
{
    /// <summary>
    /// A scene part that wraps a markup scene node.
    /// </summary>
    public class Part3DMarkup : APart3D
    {
        private SceneNode _node;

        private bool _hasInitializedLocalBBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="Part3DMarkup"/> class.
        /// </summary>
        /// <param name="pScene">The p scene.</param>
        /// <param name="pResourceName">Name of the p resource.</param>
        /// <param name="node">The node.</param>
        public Part3DMarkup(Scene3D pScene, String pResourceName, SceneNode node) : base(pScene, pResourceName, ModelVisible.FrontAndBack)
        {
            _node = node;

            // The bounding box follows the wrapped node; the handler is removed in Dispose so the
            // node does not keep this part alive.
            _node.BoundingBoxUpdated += UpdateBoundingBox;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name = "disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Dispose can run more than once; only the first call unhooks the handler and calls
            // the base.
            if (this._disposed)
                return;

            if (disposing && _node != null)
            {
                _node.BoundingBoxUpdated -= UpdateBoundingBox;
            }
            base.Dispose(disposing);
            this._disposed = true;
        }

        /// <summary>
        /// Updates the bounding box.
        /// </summary>
        void UpdateBoundingBox()
        {
            UpdateBB(BBUpdateMode.Accurate, false);
    }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public override void SetParent(SceneNode parent)
        {
        base.SetParent(parent);
        // The wrapped node shares this part's parent, so its transforms and visibility follow the
        // same node.
        _node.Parent = parent;
        }

        /// <summary>
        /// Builds the U3D.
        /// </summary>
        /// <param name="pBuilder">The builder.</param>
        /// <returns>U3D block node.</returns>
        public override U3DBlockNode BuildU3D(U3DFileBuilder pBuilder)
        {
            // Markup parts add nothing to U3D export.
            return null;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has vertex colors.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has vertex colors; otherwise, <c>false</c>.
        /// </value>
        public override Boolean HasVertexColors
        {
            get { return false; }
        }

        /// <summary>
        /// Finds the closest part.
        /// </summary>
        /// <param name="pViewSelectRay">The p view select ray.</param>
        /// <param name="pRightClick">if set to <c>true</c> [p right click].</param>
        /// <param name="pDistance">The p distance.</param>
        /// <param name="pToIgnore">The p to ignore.</param>
        /// <returns>Closest part.</returns>
        public override APart3D FindClosestPart(View3DSelectRay pViewSelectRay, bool pRightClick, out double pDistance, HashSet<APart3D> pToIgnore = null)
        {
            // Make sure the closest APart3D is set to this instead of dynamically the scene node.
            if (this._node.FindClosestPart(pViewSelectRay, pRightClick, out pDistance, pToIgnore) != null)
            {
                // A hit anywhere in the wrapped node is reported as this part, with the distance
                // the node gave.
                return this;
            }

            // On a miss, the distance is set to the largest value so this part never wins a
            // nearest-hit comparison.
            pDistance = Double.MaxValue;
            return null;
        }

        /// <summary>
        /// Draws the specified p pass.
        /// </summary>
        /// <param name="pPass">The p pass.</param>
        /// <param name="pRenderState">State of the p render.</param>
        /// <param name="allowNonActiveSelection">if set to <c>true</c> [allow non active selection].</param>
        public override void Draw(int pPass, RenderState3D pRenderState, bool allowNonActiveSelection = false)
        {
            if (!this.m_oParent.Visible)
                return;

            // These node flags are set again on every draw, so changes made to the node elsewhere
            // are overwritten.
            this._node.IgnoreDiffuse = true;

            // Markup 3D annotations will never render their own bounding box.
            this._node.DrawBoundingBox = false;

            this._node.Selected = this.m_oParent.Selected;

            // Only a transparent override is passed on; any other parent override is reset so the
            // node picks its own mode.
            if (this.m_oParent.OverrideRenderMode == RenderMode3D.RenderModeEnum.Transparent)
            {
                // Allow state change to higher rendering modes.
                this._node.OverrideRenderMode = RenderMode3D.RenderModeEnum.Transparent;
            }
            else
            {
                // This annotation is allowed to control its own draw mode.
                this._node.OverrideRenderMode = RenderMode3D.RenderModeEnum.None;
            }
            // Draw the node.
            this._node.DrawParts(pPass, pRenderState, false);
            
            // The bounding box is set up on the first draw, after the node has drawn once, and
            // then refined in the background; later updates come through the node's event.
            if (!_hasInitializedLocalBBox)
            {
                InitializeBoundingBox();
                _hasInitializedLocalBBox = true;

                // Asynchronously load and calculate accurate bounding box.
                UpdateBB(BBUpdateMode.Accurate, true);
            }

            // Our parent's bounding box is our own
            if (_node.SpecialMode == SpecialMode.SelectionOptimizedMesh && this.m_oParent.Selected)
            {
                this.DrawBoundingBox(true, pRenderState);
            }
        }

        /// <summary>
        /// Gets the local vertices.
        /// </summary>
        /// <returns>Enumerarion of the vertices.</returns>
        public override IEnumerable<BBVector3> GetLocalVertices()
        {
            // The node's world box corners are moved into the parent's local frame, so callers get
            // local vertices like other parts.
            BBMatrix44 invertParent = BBMatrix44.Invert(m_oParent.GetPosition());
            return _node.WorldBB.Vertices.Select(v => BBVector3.TransformCoordinate(v, invertParent));
        }

        /// <summary>
        /// Initializes the renderer.
        /// </summary>
        /// <param name="pRenderer">The renderer.</param>
        internal override void InitRenderer(A3DRenderer pRenderer)
        {
            this._node.InitRenderer(pRenderer);
        }

        /// <summary>
        /// Removes the vertex colors.
        /// </summary>
        /// <param name="replacingColor">Color of the replacing.</param>
        public override void RemoveVertexColors(BBColor replacingColor)
        {
        }

        /// <summary>
        /// Restores the vertex colors.
        /// </summary>
        public override void RestoreVertexColors()
        {
        }
    }
}
