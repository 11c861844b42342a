using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.Util._3D;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using DradeZa.PDFGraphics3D.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using System.Linq;

namespace DradeZa.PDFGraphics3D.Scene
{
    /// <summary>
    ///  This graphics primitive is used to representing 3D Lines and Line strips. It inherits from <see cref="APart3D"/> as defines
    ///  it self as a Part 
    ///  in the scene.
    /// </summary>
    public class Part3DLines : APart3D
    {
        #region Members

        /// <summary>
        /// The list of vertices.
        /// </summary>    
        protected PositionColored[] m_oVertices;
        /// <summary>
        /// A flag indicating whether the vertices define a line or a line strip.
        /// </summary>
        protected Boolean m_bIsLineStrip;
        /// <summary>
        ///   A dictionary map for each renderer to its unique instance of part graphics.
        /// </summary>
        protected Dictionary<A3DRenderer, A3DLines> m_oLinesDict;

        #endregion
        #region Properties
        /// <summary>
        /// Gets a list of renderers...
        /// </summary>
        public override IEnumerable<A3DRenderer> Renderers { get { return m_oLinesDict.Keys; } }
        /// <summary>
        /// Gets the vertices that define this part.
        /// </summary>
        public PositionColored[] Vertices { get { return m_oVertices; } }
        #endregion
        #region Constructors

        /// <summary>
        /// A simple constructor for <see cref="Part3DLines"/>.
        /// </summary>
        public Part3DLines(A3DRenderer pRenderer, String pResourceName, PositionColored[] pVertices)
          : base(pRenderer.Scene, pResourceName, ModelVisible.FrontAndBack)
        {
            // The array is kept by reference, so later changes by the caller show up in the
            // bounding box, drawing and export.
            m_oVertices = pVertices;

            m_bIsLineStrip = false;

            // The bounding box is built from the vertices, so it must come after they are stored.
            InitializeBoundingBox();

            m_oLinesDict = new Dictionary<A3DRenderer, A3DLines>();
            // Only the creating renderer gets graphics here; other renderers are added later
            // through InitRenderer.
            m_oLinesDict.Add(pRenderer, pRenderer.Factory.CreateLines(m_oVertices, false));
        }

        /// <summary>
        /// A simple constructor for <see cref="Part3DLines"/>.
        /// </summary>
        public Part3DLines(A3DRenderer pRenderer, String pResourceName, PositionColored[] pVertices, ModelVisible pVisibility, List<Shader3D> pShaderList = null)
          : base(pRenderer.Scene, pResourceName, pVisibility, pShaderList)
        {
            m_oVertices = pVertices;

            m_bIsLineStrip = false;

            InitializeBoundingBox();

            m_oLinesDict = new Dictionary<A3DRenderer, A3DLines>();
            m_oLinesDict.Add(pRenderer, pRenderer.Factory.CreateLines(m_oVertices, false));
        }

        /// <summary>
        /// A simple constructor for <see cref="Part3DLines"/>.
        /// </summary>
        public Part3DLines(A3DRenderer pRenderer, String pResourceName, PositionColored[] pVertices, ModelVisible pVisibility, bool pIsLineStrip)
          : base(pRenderer.Scene, pResourceName, pVisibility)
        {
            m_oVertices = pVertices;

            m_bIsLineStrip = pIsLineStrip;

            InitializeBoundingBox();

            m_oLinesDict = new Dictionary<A3DRenderer, A3DLines>();
            m_oLinesDict.Add(pRenderer, pRenderer.Factory.CreateLines(m_oVertices, pIsLineStrip));
        }

        #endregion

        /// <summary>
        /// Creates a copy of this part for the given renderer and visibility.
        /// </summary>
        /// <param name="pRenderer">The renderer.</param>
        /// <param name="pVisibility">The visibility.</param>
        /// <returns>The copied part.</returns>
        internal Part3DLines Clone(A3DRenderer pRenderer, ModelVisible pVisibility)
        {
            List<Shader3D> lNoShaders = null;
            // The clone shares the vertex array and is always built as a plain line list without
            // shaders, whatever this part's strip flag or shader list.
            return new Part3DLines(pRenderer, m_sResourceName, m_oVertices, pVisibility, lNoShaders);
        }

        #region Graphics Lifetime (DISPOSE)
        /// <summary>
        /// Dispose of all Renderer dependent graphics.
        /// </summary>
        /// <param name="pRenderer">The renderer that is being disposed.</param>
        public override void ReleaseGraphics(A3DRenderer pRenderer)
        {
            A3DLines lMesh = null;
            // A renderer that never had graphics for this part is skipped, but the base release
            // still runs.
            if (m_oLinesDict.TryGetValue(pRenderer, out lMesh) && lMesh != null)
            {
                lMesh.Dispose();
                // The key comes from the mesh's own renderer, which is assumed to be the same as
                // the renderer passed in.
                m_oLinesDict.Remove(lMesh.Renderer);
            }

            base.ReleaseGraphics(pRenderer);
        }
        #endregion

        /// <summary>
        /// Gets the value indicating whether the vertices have colors.
        /// </summary>
        public override Boolean HasVertexColors => true;

        /// <summary>
        /// Gets the local vertices.
        /// </summary>
        /// <returns>Enumertion of all the local vertices.</returns>
        public override IEnumerable<BBVector3> GetLocalVertices()
        {
            return m_oVertices.Select(pc => pc.Position);
        }

        /// <summary>
        /// Draw this Part.
        /// </summary>
        /// <param name="pPass">
        /// The pass.
        /// </param>
        /// <param name="pRenderState">
        /// The render state.
        /// </param>
        /// <param name="allowNonActiveSelection">
        /// The allow non-active selection.
        /// </param>
        public override void Draw(int pPass, RenderState3D pRenderState, bool allowNonActiveSelection = false)
        {
            A3DLines lMyLines;
            // Renderers not set up through the constructor or InitRenderer draw nothing for this
            // part.
            if (!m_oLinesDict.TryGetValue(pRenderState.CurrentRenderer, out lMyLines))
            {
                return;
            }
            if (m_oVertices == null || CheckOverrideRenderMode(pPass, pRenderState))
                return;

            // Culling against the view volume uses the world bounding box, so it must be current
            // before drawing.
            if (pRenderState.ViewVolumePlanes != null && !m_oWorldBB.IsInBoundingPlanes(pRenderState.ViewVolumePlanes, true))
                return;

            // If part too small, return.
            if (pRenderState.DoPixelSizeTest && pRenderState.CheckProjectedSizeIsSmall(m_oWorldBB))
                return;

            // Selection set-up runs before the visibility check, so a hidden selected part can
            // still activate cross-section selection and draw its selection box.
            if (m_oParent.Selected && pRenderState.RenderingSelected)
            {
                if (pRenderState != null && pRenderState.DoCrossSection)
                    pRenderState.CrossSectionManager.ActivateSelection(pRenderState.CurrentRenderer);

                if (pPass > 0 && APreferences.Keg.Annotation3DShowBBox && m_oParent.DrawBoundingBox)
                    DrawBoundingBox(true, pRenderState);
            }

            if (m_eModelVisible == ModelVisible.NotVisible || !m_oParent.Visible)
            {
                if (m_oParent.Selected && pRenderState.RenderingSelected && pRenderState.DoCrossSection)
                    pRenderState.CrossSectionManager.PushClippingInfoToRenderer(pRenderState.CurrentRenderer);
                return;
            }

            // An unselected part in box-only mode draws a plain box; a selected one gets its box
            // from the selection branch above.
            if (!m_oParent.Selected && m_oParent.DrawBoundingBoxOnly)
                DrawBoundingBox(false, pRenderState);

            if (m_oParent.DrawBoundingMeshOnly)
                DrawBoundingBoxMesh(pRenderState, pRenderState.FaceColor);
            else if (!m_oParent.DrawBoundingBoxOnly)
                lMyLines.Draw(m_oParent.GetPosition(), pRenderState.InVertexMode);

            // This pairs with ActivateSelection above and uses the same conditions, so clipping
            // state is handed back to the renderer only when it was taken.
            if (m_oParent.Selected && pRenderState.RenderingSelected && pRenderState.DoCrossSection)
                pRenderState.CrossSectionManager.PushClippingInfoToRenderer(pRenderState.CurrentRenderer);
        }

        /// <summary>
        /// Builds the U3D.
        /// </summary>
        /// <param name="pBuilder">The builder.</param>
        /// <returns>U3D block node.</returns>
        public override U3DBlockNode BuildU3D(U3DFileBuilder pBuilder)
        {
            String lResourceName = m_sResourceName;
            String lNodeName = m_oParent.Name;

            // A resource already in the palette is written only once; later parts with the same
            // resource name add no node.
            if (pBuilder.File.ModelResourcePalette.ContainsKey(lResourceName))
            {
                //This Model already exists.
                return null;
            }

            PlaneIntersectionType lIntersecType = PlaneIntersectionType.Front;
            List<BBPlane> lClippedPlanes = new List<BBPlane>(6);

            if (pBuilder.HasCrossSections)
            {
                // U3D does not accept cross section keep absolute position information.
                // We need to apply the parent's transformation to the planes.
                BBMatrix44 lInvertedPosition = m_oParent.GetPosition();
                // The planes are moved into the part's local frame by the inverse of its position,
                // so they can be tested against local vertices.
                lInvertedPosition.Invert();

                foreach (BBPlane iCrossSection in pBuilder.CrossSections)
                {
                    lClippedPlanes.Add(BBPlane.Transform(iCrossSection, lInvertedPosition));
                }

                lIntersecType = this.CheckIntersectWithPlanes(lClippedPlanes);

                // This mesh does not intersect the cross-section planes at all.
                // Completely clipped.
                if (lIntersecType == PlaneIntersectionType.Back)
                    return null;
            }


            List<BBVector3> lNewVertices = new List<BBVector3>(m_oVertices.Length);
            List<BBColor4> lVertexColor = new List<BBColor4>(m_oVertices.Length);

            if (pBuilder.HasCrossSections && lIntersecType == PlaneIntersectionType.Intersecting)
            {
                // Clipping reads vertices in pairs: a line list's segments are its pairs, and a
                // strip's segments are each vertex with the next.
                for (int lVertIndex = 0; lVertIndex + 1 < m_oVertices.Length; lVertIndex += m_bIsLineStrip ? 1 : 2)
                {
                    BBVector3 lVertA = m_oVertices[lVertIndex].Position;
                    BBVector3 lVertB = m_oVertices[lVertIndex + 1].Position;
                    
                    BBColor4 lColorA = new BBColor4(m_oVertices[lVertIndex].DiffuseColor);
                    BBColor4 lColorB = new BBColor4(m_oVertices[lVertIndex + 1].DiffuseColor);

                    Boolean lIsVisible = true;
                    BBVector3 lIntersection;

                    // Clip the vertex pair against each cross-section plane.
                    foreach (BBPlane iCrossSectionPlane in lClippedPlanes)
                    {
                        // A negative distance means the vertex is on the clipped side of the
                        // plane.
                        Double lDistA = BBPlane.DotCoordinate(iCrossSectionPlane, lVertA);
                        Double lDistB = BBPlane.DotCoordinate(iCrossSectionPlane, lVertB);

                        // Both vertices are behind this plane.
                        if (lDistA < 0 && lDistB < 0)
                        {
                            lIsVisible = false;
                            break;
                        }

                        // Both vertices are in front of this plane.
                        if (lDistA >= 0 && lDistB >= 0)
                            continue;

                        // A segment that crosses the plane but gives no intersection point is left
                        // whole.
                        if (!BBPlane.Intersects(iCrossSectionPlane, lVertA, lVertB, out lIntersection))
                            continue;

                        // The parameter is the intersection's place along A to B, from 0 at A to 1
                        // at B; for a crossing at the midpoint it is 0.5, so the new end colour is
                        // halfway between the two.
                        Double lParam = new BBRay(lVertA, lVertB - lVertA).GetProjectedParameterValue(lIntersection);
                        // The end with the positive distance is kept and the other end is moved to
                        // the intersection; each plane narrows the segment left by the planes
                        // before it.
                        if (lDistA > 0)
                        {
                            lColorB = BBColor4.Lerp(lColorA, lColorB, lParam);
                            lVertB = lIntersection;
                        }
                        else
                        {
                            lColorA = BBColor4.Lerp(lColorA, lColorB, lParam);
                            lVertA = lIntersection;
                        }
                    }

                    // A pair is kept or dropped whole, so the vertex and colour lists always stay
                    // the same length and in step.
                    if (lIsVisible)
                    {
                        lNewVertices.Add(lVertA);
                        lNewVertices.Add(lVertB);
                        lVertexColor.Add(lColorA);
                        lVertexColor.Add(lColorB);
                    }
                }
            }
            else
            {
                // U3D models always require a diffuse color.
                // We already have diffuse colors so just copy them over.
                for (Int32 lVertIndex = 0; lVertIndex < m_oVertices.Length; ++lVertIndex)
                {
                    BBVector3 lVert = m_oVertices[lVertIndex].Position;
                    lNewVertices.Add(lVert);

                    Int32 lDiffuseColor = m_oVertices[lVertIndex].DiffuseColor;
                    lVertexColor.Add(new BBColor4(lDiffuseColor));

                    // The line set reads positions in pairs, so a strip's inner vertices, which end
                    // one segment and start the next, are written twice.
                    if (m_bIsLineStrip && lVertIndex > 0 && lVertIndex < m_oVertices.Length - 1)
                    {
                        lNewVertices.Add(lVert);
                        lVertexColor.Add(new BBColor4(lDiffuseColor));
                    }
                }
            }

            // If clipping removed every segment, no model is written.
            if (lNewVertices.Count == 0)
            {
                return null;
            }

            U3DBlockModelNode lMeshNode = new U3DBlockModelNode(lNodeName, lResourceName);

            // Build the Line Set
            U3DBlockLineSet lLineSet = (U3DBlockLineSet)U3DBlockLineSet.GetDefault(pBuilder.File);
            lLineSet.SetName(m_sResourceName);

            // Turn on Vertex Colors:
            U3DShadingDescription lDesc = new U3DShadingDescription();
            lDesc.Attributes |= U3DShadingDescription.ShadingFlags.Diffuse;

            // Add the shader to the shading description
            lLineSet.AddShadingDescription(lDesc);

            // Build the Continuation with the U3DShadingDescription passed in.
            // We're not enforcing which models should have what shaders style,
            // only what types of shaders the continuation expects.
            if (m_oShaderList != null)
            {
                List<String> lShadersList = new List<string>(m_oShaderList.Count);
                foreach (Shader3D iShader in m_oShaderList)
                {
                    lShadersList.Add(iShader.BuildU3D(pBuilder));
                }
                if (lShadersList.Count > 0)
                {
                    // The shading modifier is set only if at least one shader produced a name.
                    lMeshNode.SetShadingModifier(lShadersList, ShaderAttribFlags.Line);
                }
            }

            U3DBlockLineSetContinuation lLineSetContinuation =
                new U3DBlockLineSetContinuation(lLineSet,
                    m_sResourceName,
                    lNewVertices.ToArray(),
                    lVertexColor.ToArray());
            lLineSet.SetContinuation(lLineSetContinuation);

            // The resource is registered before the parent check, so it stays in the palette even
            // when no node is returned.
            pBuilder.File.ModelResourcePalette.Add(lResourceName, lLineSet);

            // Relative frame transformations still need to be applied.
            if (!BuildU3DParent(pBuilder, lMeshNode))
            {
                return null;
            }

            pBuilder.File.NodePalette.Add(lNodeName, lMeshNode);
            return lMeshNode;
        }

        /// <summary>
        /// Initializes the renderer.
        /// </summary>
        /// <param name="pRenderer">The renderer.</param>
        internal override void InitRenderer(A3DRenderer pRenderer)
        {
            if (!m_oLinesDict.ContainsKey(pRenderer))
            {
                // Each renderer gets its own graphics once; repeat calls for a known renderer do
                // nothing.
                m_oLinesDict.Add(pRenderer, pRenderer.Factory.CreateLines(this.m_oVertices, this.m_bIsLineStrip));
            }
        }


        /// <summary>
        /// Gets the display color.
        /// </summary>
        /// <returns>The <see cref="BBColor4"/>.</returns>
        public override BBColor4? GetDisplayColor()
        {
            Double lAvgRed = 0;
            Double lAvgGreen = 0;
            Double lAvgBlue = 0;

            foreach (PositionColored iVert in m_oVertices)
            {
                // Alpha is forced to 255, so only the colour channels count toward the average.
                BBColor4 lTempColor = BBColor4.FromArgb((byte)255, iVert.DiffuseColor);
                lAvgRed += lTempColor.Red;
                lAvgGreen += lTempColor.Green;
                lAvgBlue += lTempColor.Blue;
            }

            // The average is over all vertices; for an empty array the division gives NaN
            // channels.
            lAvgRed /= m_oVertices.Length;
            lAvgGreen /= m_oVertices.Length;
            lAvgBlue /= m_oVertices.Length;

            var meanColor = new BBColor3((Single)lAvgRed, (Single)lAvgGreen, (Single)lAvgBlue);

            return new BBColor4(meanColor);
        }

        Stack<BBColor> _previousColors = new Stack<BBColor>();
        PositionColored[] _originalVertices;

        /// <summary>
        /// Removes the vertex colors.
        /// </summary>
        /// <param name="replacingColor">The replacing color.</param>
        public override void RemoveVertexColors(BBColor replacingColor)
        {
            if (_originalVertices == null)
            {
                // Only the first override saves the original array, so nested overrides always
                // restore the true colours at the end.
                _originalVertices = m_oVertices;
            }

            // The stack holds one colour per active override; its top is the colour now shown.
            _previousColors.Push(replacingColor);

            // Colours are always rebuilt from the original vertices, so earlier overrides do not
            // pile up.
            m_oVertices = _originalVertices.Select(v => new PositionColored(v.Position, replacingColor)).ToArray();

            // The values are copied to a list first because the loop writes back into the
            // dictionary.
            foreach (var line in m_oLinesDict.Values.ToList())
            {
                // Dispose the old renderer directly so we do not have to wait for GC.
                m_oLinesDict[line.Renderer].Dispose();
                var lines = line.Renderer.Factory.CreateLines(m_oVertices, m_bIsLineStrip);
                // If the factory returns nothing, the disposed graphics stay in the dictionary for
                // that renderer.
                if (lines != null)
                {
                    m_oLinesDict[line.Renderer] = lines;
                }
            }
        }

        /// <summary>
        /// Restores the vertex colors.
        /// </summary>
        public override void RestoreVertexColors()
        {
            // Each restore must match an earlier RemoveVertexColors; on an empty stack Pop throws.
            _previousColors.Pop();

            // When the last override is removed, the saved original array comes back and the saved
            // copy is cleared for the next override.
            if (!_previousColors.Any())
            {
                m_oVertices = _originalVertices;
                _originalVertices = null;
            }
            else
            {
                // With overrides still active, the colour of the one below is shown again.
                var color = _previousColors.Peek();
                m_oVertices = m_oVertices.Select(v => new PositionColored(v.Position, color)).ToArray();
            }

            foreach (var line in m_oLinesDict.Values.ToList())
            {
                // Dispose the old renderer directly so we do not have to wait for GC.
                m_oLinesDict[line.Renderer].Dispose();
                var lines = line.Renderer.Factory.CreateLines(m_oVertices, m_bIsLineStrip);
                if (lines != null)
                {
                    m_oLinesDict[line.Renderer] = lines;
                }
            }
        }
    }
}
