/*
 * Represents a set of individually colored 3D points as a scene part, keeps one point buffer per
 * renderer, draws those buffers with culling and selection handling, and exports the points as a
 * U3D point set. Constructors and InitRenderer build each renderer's buffer from m_oVertices
 * through that renderer's factory, and ReleaseGraphics disposes it. RemoveVertexColors and
 * RestoreVertexColors keep a stack of replacement colors: the first override saves the original
 * array and the last restore brings it back. Each color change rebuilds the buffer of every
 * registered renderer. BuildU3D clips the points against cross-section planes moved into the
 * part's local space, then registers the resource and node in the builder's palettes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.Util._3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using DradeZa.PDFGraphics3D.U3D;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace DradeZa.PDFGraphics3D.Scene
{
	/// <summary>
	/// Class for part 3D points
	/// </summary>
	public class Part3DPoint : APart3D
	{
        /// <summary>
        /// Local-space vertices whose positions drive drawing and export; their colors are replaced
        /// while a color override is active.
        /// </summary>
        protected PositionColored[] m_oVertices;
        /// <summary>
        /// Non-null only while at least one color override is on the stack; holds the array that
        /// the last restore puts back.
        /// </summary>
        private PositionColored[] _originalVertices = null;
        //To recover colors with the opacity handling
        private Stack<BBColor> _previousColors = new Stack<BBColor>();

        /// <summary>
        /// Holds one point buffer per initialized renderer; Draw does nothing for a renderer that
        /// has no entry here.
        /// </summary>
        protected Dictionary<A3DRenderer, A3DPoints> m_oPointDict;

		public Part3DPoint(A3DRenderer pRenderer, string pResourceName, PositionColored[] pVertices) : base(pRenderer.Scene, pResourceName, ModelVisible.FrontAndBack)
        {
            this.m_oVertices = pVertices;
            this.InitializeBoundingBox();

            m_oPointDict = new Dictionary<A3DRenderer, A3DPoints>();
            m_oPointDict.Add(pRenderer, pRenderer.Factory.CreatePoints(m_oVertices));
        }

		public Part3DPoint(A3DRenderer pRenderer, string pResourceName, PositionColored[] pVertices, ModelVisible pVisibility,
							List<Shader3D> pShaderList = null) : base(pRenderer.Scene, pResourceName, pVisibility, pShaderList)
		{
            this.m_oVertices = pVertices;
            this.InitializeBoundingBox();

            m_oPointDict = new Dictionary<A3DRenderer, A3DPoints>();
            m_oPointDict.Add(pRenderer, pRenderer.Factory.CreatePoints(m_oVertices));
        }

        /// <summary>
        /// The clone reuses this part's vertex array and builds a buffer only for the given
        /// renderer; it passes no shader list, so the clone's shader list is the default null.
        /// </summary>
        internal Part3DPoint Clone(A3DRenderer pRenderer, ModelVisible pVisibility)
        {
            return new Part3DPoint(pRenderer, m_sResourceName, m_oVertices, pVisibility);
        }

        /// <summary>
        /// Disposes this renderer's buffer and drops its entry before the base release; a renderer
        /// with no entry is skipped.
        /// </summary>
        public override void ReleaseGraphics(A3DRenderer pRenderer)
        {
            A3DPoints pPoints;
            if (m_oPointDict.TryGetValue(pRenderer, out pPoints))
            {
                pPoints.Dispose();
                m_oPointDict.Remove(pRenderer);
            }
            base.ReleaseGraphics(pRenderer);
        }

        public override bool HasVertexColors
        {
            get
            {
                return true;
            }
        }

        public override IEnumerable<BBVector3> GetLocalVertices()
        {
            return m_oVertices.Select(pc => pc.Position);
        }

        public override void Draw(int pPass, RenderState3D pRenderState, bool allowNonActiveSelection = false)
        {
            A3DPoints pPoints = null;
            // The part is skipped when the current renderer has no buffer or when
            // CheckOverrideRenderMode returns true.
            if (!m_oPointDict.TryGetValue(pRenderState.CurrentRenderer, out pPoints) || CheckOverrideRenderMode(pPass, pRenderState))
            {
                return;
            }

            if (pRenderState.ViewVolumePlanes != null && !m_oWorldBB.IsInBoundingPlanes(pRenderState.ViewVolumePlanes, true))
            {
                return;
            }
            // Only parts with more than one vertex face the small-projected-size test, so a single
            // point is not culled for covering few pixels.
            if (this.m_oVertices.Length > 1 && pRenderState.DoPixelSizeTest && pRenderState.CheckProjectedSizeIsSmall(m_oWorldBB))
            {
                return;
            }

            if (m_oParent.Selected && pRenderState.RenderingSelected)
            {
                pRenderState.CrossSectionManager.ActivateSelection(pRenderState.CurrentRenderer);
                if (APreferences.Keg.Annotation3DShowBBox)
                {
                    DrawBoundingBox(true, pRenderState);
                }
            }
            // A hidden part still pushes clipping info when selection clipping was activated
            // above, so the renderer's clipping matches the state.
            if (m_eModelVisible == ModelVisible.NotVisible || !this.m_oParent.Visible)
            {
                if (m_oParent.Selected && pRenderState.RenderingSelected)
                {
                    pRenderState.CrossSectionManager.PushClippingInfoToRenderer(pRenderState.CurrentRenderer);
                }
                return;
            }

            if (!this.m_oParent.Selected && this.m_oParent.DrawBoundingBoxOnly)
            {
                DrawBoundingBox(false, pRenderState);
            }

            // The bounding mesh takes precedence; the points themselves are drawn only when
            // neither bounding mode is set, placed with the parent's position matrix.
            if (this.m_oParent.DrawBoundingMeshOnly)
            {
                DrawBoundingBoxMesh(pRenderState, pRenderState.FaceColor);
            }
            else if (!this.m_oParent.DrawBoundingBoxOnly)
            {
                pPoints.Draw(this.m_oParent.GetPosition());
            }
            if (this.m_oParent.Selected && pRenderState.RenderingSelected)
            {
                // Update clipping info of the renderer to be the same as the state.
                pRenderState.CrossSectionManager.PushClippingInfoToRenderer(pRenderState.CurrentRenderer);
            }
        }

        /// <summary>
        /// Returns null when the resource was already exported, when the part lies wholly behind
        /// the cross-sections, when no vertex survives clipping, or when BuildU3DParent fails.
        /// </summary>
        public override U3DBlockNode BuildU3D(U3DFileBuilder pBuilder)
		{
            U3DBlockModelNode pNode;
            string sRenName = m_sResourceName;
            string sNodeName = m_oParent.Name;
            if (pBuilder.File.ModelResourcePalette.ContainsKey(sRenName))
            {
                return null;
            }

            PlaneIntersectionType pIntersect = PlaneIntersectionType.Intersecting;
            var pCrossSections = new List<BBPlane>(6);
            if (pBuilder.HasCrossSections)
            {
                // The cross-section planes are in world space; transforming them by the inverted
                // parent matrix brings them into the same local space as the vertex positions.
                BBMatrix44 mat = this.m_oParent.GetPosition();
                mat.Invert();
                foreach (var pPlane in pBuilder.CrossSections)
                {
                    pCrossSections.Add(BBPlane.Transform(pPlane, mat));
                }
                pIntersect = this.CheckIntersectWithPlanes(pCrossSections);
                if (pIntersect == PlaneIntersectionType.Back)
                {
                    return null;
                }
            }

            var pPosArray = new List<BBVector3>(m_oVertices.Length);
            var pColArray = new List<BBColor4>(m_oVertices.Length);
            // Per-vertex tests run only when the part straddles the planes; with no
            // cross-sections, or with the part wholly in front, every vertex is kept.
            if (pBuilder.HasCrossSections && pIntersect == PlaneIntersectionType.Intersecting)
            {
                for (int i = 0; i < m_oVertices.Length; i++)
                {
                    var pPos = m_oVertices[i].Position;
                    var pCol = new BBColor4(m_oVertices[i].DiffuseColor);
                    bool bInside = true;
                    foreach (var pPlane in pCrossSections)
                    {
                        // A vertex is dropped as soon as one plane gives a negative value; for a
                        // plane with normal (0,0,1) and distance 0, a vertex at z = -2 gives -2
                        // and is dropped, while z = 0 gives 0 and is kept.
                        if (BBPlane.DotCoordinate(pPlane, pPos) < 0.0)
                        {
                            bInside = false;
                            break;
                        }
                    }
                    if (bInside)
                    {
                        pPosArray.Add(pPos);
                        pColArray.Add(pCol);
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_oVertices.Length; i++)
                {
                    var pPos = m_oVertices[i].Position;
                    pPosArray.Add(pPos);

                    int nColor = m_oVertices[i].DiffuseColor;
                    pColArray.Add(new BBColor4(nColor));
                }
            }
            if (pPosArray.Count == 0)
            {
                return null;
            }

            pNode = new U3DBlockModelNode(sNodeName, sRenName);
            // The default point set for this file is named after the resource and receives a
            // single shading description with the diffuse flag.
            var pLineSet = U3DBlockPointSet.GetDefault(pBuilder.File);
            pLineSet.SetName(m_sResourceName);

            var pShader = new U3DShadingDescription();
            pShader.Attributes |= U3DShadingDescription.ShadingFlags.Diffuse;
            pLineSet.AddShadingDescription(pShader);
            // Each shader exports itself and returns a modifier name; the modifier is attached
            // only when at least one name was produced.
            if(this.m_oShaderList != null)
            {
                var pModifierNames = new List<string>(this.m_oShaderList.Count);
                foreach (var pShad in this.m_oShaderList)
                {
                    pModifierNames.Add(pShad.BuildU3D(pBuilder));
                }
                if (pModifierNames.Count > 0)
                {
                    pNode.SetShadingModifier(pModifierNames, ShaderAttribFlags.Point);
                }
            }
            
            // Positions and colors were appended together, so index i in both arrays describes the
            // same point.
            var pCont = new U3DBlockPointSetContinuation(pLineSet, m_sResourceName, pPosArray.ToArray(), pColArray.ToArray());
            pLineSet.SetContinuation(pCont);

            // The resource is registered before the parent is built; if BuildU3DParent fails, the
            // resource stays in the palette but the node is not added.
            pBuilder.File.ModelResourcePalette.Add(sRenName, pLineSet);
            if (!this.BuildU3DParent(pBuilder, pNode))
            {
                return null;
            }
            pBuilder.File.NodePalette.Add(sNodeName, pNode);
            return pNode;
        }

        /// <summary>
        /// Send this object to the PDF renderer
        /// </summary>
        /// <param name="pRenderer">Renderer to update</param>
        internal override void InitRenderer(A3DRenderer pRenderer)
        {
            // Dictionary.Add throws if this renderer already has a buffer, so each renderer must
            // be initialized only once.
            m_oPointDict.Add(pRenderer, pRenderer.Factory.CreatePoints(m_oVertices));
        }

		public override BBColor4? GetDisplayColor()
		{
			// Averages the vertex colors per channel with alpha ignored; two vertices with red
			// values 1.0 and 0.0 give a displayed red of 0.5.
			double r = 0, g = 0, b = 0;

			foreach (var v in m_oVertices)
			{
                BBColor4 c = BBColor4.FromArgb(255, v.DiffuseColor);
                r += c.Red;
				g += c.Green;
				b += c.Blue;
			}

			r /= m_oVertices.Length;
			g /= m_oVertices.Length;
			b /= m_oVertices.Length;

			return new BBColor4(new BBColor3((float)r, (float)g, (float)b));
		}

        /// <inheritdoc />
        public override void RemoveVertexColors(BBColor replacingColor)
        {
            // Only the first override saves the originals, so nested overrides can still return to
            // the true colors.
            if (_originalVertices == null)
            {
                _originalVertices = m_oVertices;
            }
            _previousColors.Push(replacingColor);
            // The new array is built from the originals, keeping every position and applying the
            // replacement color to all vertices.
            m_oVertices = (from v in _originalVertices
                           select new PositionColored(v.Position, replacingColor)).ToArray();
            // The values are copied to a list first because the loop writes into the dictionary,
            // and each buffer's own Renderer is used as the key.
            var renderers = m_oPointDict.Values.ToList();
            foreach (var render in renderers)
            {
                m_oPointDict[render.Renderer].Dispose();
                var points = render.Renderer.Factory.CreatePoints(m_oVertices);
                if (points != null)
                {
                    m_oPointDict[render.Renderer] = points;
                }
            }
        }

        /// <inheritdoc />
        public override void RestoreVertexColors()
        {
            // Popping discards the newest override; if others remain, the color below it is
            // reapplied, otherwise the saved originals return.
            _previousColors.Pop();
            if (!_previousColors.Any())
            {
                m_oVertices = _originalVertices;
                _originalVertices = null;
            }
            else
            {
                var color = _previousColors.Peek();
                // Only colors change here; positions are carried over from the current array.
                m_oVertices = (from v in m_oVertices
                    select new PositionColored(v.Position, color)).ToArray();
            }
            var renderers = m_oPointDict.Values.ToList();
            foreach (var render in renderers)
            {
                m_oPointDict[render.Renderer].Dispose();
                var points = render.Renderer.Factory.CreatePoints(m_oVertices);
                if (points != null)
                {
                    m_oPointDict[render.Renderer] = points;
                }
            }
        }
    }
}
