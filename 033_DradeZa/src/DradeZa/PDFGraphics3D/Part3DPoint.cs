/*
 * Holds a set of colored vertices and shows them as a point set, both on screen and in a U3D
 * export. Each constructor stores the vertices, computes the local and world bounding boxes from
 * them, and creates a points object for its first renderer; InitRenderer adds one for each later
 * renderer. Draw uses the points object stored for the current renderer, and ReleaseGraphics
 * disposes it and removes it from the dictionary. BuildU3D reads the same vertices again, drops
 * those cut away by cross sections, and registers a model node and its geometry in the builder's
 * file.
 */
namespace DradeZa.PDFGraphics3D
{
	using Mirilix.Framework.View.BB3D;
	using Mirilix.Framework.View.BB3D.Renderers;
	using DradeZa.Annotations;
	using BB3D;
	using BB3D.U3D;
	using BB3D.U3D.Blocks;
	using System.Collections.Generic;
	using Util._3D;
	using Mirilix.U3D;

	/// <summary>
	/// A 3D part that draws one or more points.
	/// </summary>
	public class Part3DPoint : APart3D
	{
		#region Constructors

		/// <summary>
		/// Creates a new part from the specified annotation.
		/// </summary>
		/// <param name="pAnnotation3D">The annotation associated with this part.</param>
		/// <param name="pName">The name of this part.</param>
		/// <param name="pVertices">Array of vertices that define the point(s).</param>
		/// <param name="pPosition">The transform for this part.</param>
		/// <param name="pRenderer">Renderer used to create the faces.</param>
		public Part3DPoint(A3DRenderer pRenderer, Annotation3D pAnnotation3D, string pName, PositionColored[] pVertices, BBMatrix44 pPosition)
			: base(pAnnotation3D, pName, pPosition, ModelVisible.FrontAndBack, null)
		{
			// The vertices must be stored before ComputeBoundingBox runs, because it reads them; a
			// null array would throw at its Length check.
			m_oVertices = pVertices;

			ComputeBoundingBox();

			// The dictionary keeps one points object per renderer, so the same part can be drawn
			// by several renderers at once.
			m_oPointDict = new Dictionary<A3DRenderer, A3DPoints>();
			m_oPointDict.Add(pRenderer, pRenderer.Factory.CreatePoints(m_oVertices));
		}

		public Part3DPoint(A3DRenderer pRenderer, Annotation3D pAnnotation3D, string pName, PositionColored[] pVertices, BBMatrix44 pPosition, ModelVisible pVisibility)
			: base(pAnnotation3D, pName, pPosition, pVisibility, null)
		{
			m_oVertices = pVertices;

			ComputeBoundingBox();

			m_oPointDict = new Dictionary<A3DRenderer, A3DPoints>();
			m_oPointDict.Add(pRenderer, pRenderer.Factory.CreatePoints(m_oVertices));
		}

		internal Part3DPoint CreateCopy(A3DRenderer pRenderer, BBMatrix44 pPosition, ModelVisible pVisibility)
		{
			// The copy is given the same vertex array reference, not a cloned array, and builds
			// its own points object for the given renderer.
			return new Part3DPoint(pRenderer, m_oAnnotation3D, m_sName, m_oVertices, pPosition, pVisibility);
		}

		#endregion

		#region Getters/Setters

		public override bool Disposed
		{
			get
			{
				// The part counts as disposed only once every renderer's points object has been
				// released through ReleaseGraphics and the base part is disposed too.
				return m_oPointDict.Count == 0 && base.Disposed;
			}
		}

		#endregion

		/// <summary>
		/// Disposes resources of the part.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		public override void ReleaseGraphics(A3DRenderer pRenderer)
		{
			base.ReleaseGraphics(pRenderer);

			A3DPoints vPointsObj;
			if (m_oPointDict.TryGetValue(pRenderer, out vPointsObj) && !vPointsObj.Disposed)
				vPointsObj.Dispose();

			// The entry is removed even when it was already disposed, so the Disposed property can
			// still reach an empty dictionary.
			m_oPointDict.Remove(pRenderer);
		}

		public override int CountDrawableParts()
		{
			// The whole point set counts as a single drawable part, however many vertices it has.
			return 1;
		}

		/// <summary>
		/// Computes bounding box for points from given vertices in local and world space.
		/// </summary>
		public override void ComputeBoundingBox()
		{
			// With no vertices, the existing boxes, corners and center are kept unchanged.
			if (m_oVertices.Length > 0)
			{
				// The minimums start at float.MaxValue and the maximums at its negative, so the
				// first vertex always replaces both.
				BBVector3 vLocalMin = new BBVector3(float.MaxValue, float.MaxValue, float.MaxValue);
				BBVector3 vLocalMax = new BBVector3(-float.MaxValue, -float.MaxValue, -float.MaxValue);

				BBVector3 vWorldMin = new BBVector3(float.MaxValue, float.MaxValue, float.MaxValue);
				BBVector3 vWorldMax = new BBVector3(-float.MaxValue, -float.MaxValue, -float.MaxValue);
				BBMatrix44 vMatrix = PositionMatrix;
				BBVector3 vTransformedVertex = BBVector3.Zero;

				foreach (PositionColored vPositionedColored in m_oVertices)
				{
					// The world box is built from each vertex moved by PositionMatrix, and the
					// local box from the raw vertex positions.
					vTransformedVertex = BBVector3.TransformCoordinate(vPositionedColored.Position, ref vMatrix);
					vLocalMin = BBVector3.Minimize(vLocalMin, vPositionedColored.Position);
					vLocalMax = BBVector3.Maximize(vLocalMax, vPositionedColored.Position);
					vWorldMin = BBVector3.Minimize(vWorldMin, vTransformedVertex);
					vWorldMax = BBVector3.Maximize(vWorldMax, vTransformedVertex);
				}

				m_oLocalBoundingVertices = new BBVector3[8];
				m_oBoundingVertices = new PositionColored[8];

				// Corners 0 to 3 lie on the minimum Y face and corners 4 to 7 on the maximum Y
				// face.
				m_oLocalBoundingVertices[0] = new BBVector3(vLocalMin.X, vLocalMin.Y, vLocalMin.Z);
				m_oLocalBoundingVertices[1] = new BBVector3(vLocalMin.X, vLocalMin.Y, vLocalMax.Z);
				m_oLocalBoundingVertices[2] = new BBVector3(vLocalMax.X, vLocalMin.Y, vLocalMax.Z);
				m_oLocalBoundingVertices[3] = new BBVector3(vLocalMax.X, vLocalMin.Y, vLocalMin.Z);
				m_oLocalBoundingVertices[4] = new BBVector3(vLocalMax.X, vLocalMax.Y, vLocalMax.Z);
				m_oLocalBoundingVertices[5] = new BBVector3(vLocalMax.X, vLocalMax.Y, vLocalMin.Z);
				m_oLocalBoundingVertices[6] = new BBVector3(vLocalMin.X, vLocalMax.Y, vLocalMin.Z);
				m_oLocalBoundingVertices[7] = new BBVector3(vLocalMin.X, vLocalMax.Y, vLocalMax.Z);

				ProcessBoundingPosition();

				// The center is the middle of the world box: if world X runs from -1 to 3, the
				// center X is 1.
				m_oCenter = (vWorldMax + vWorldMin) / 2;
				m_oLocalBB = new BBBoundingBox(vLocalMin, vLocalMax);
				m_oWorldBB = new BBBoundingBox(vWorldMin, vWorldMax);
			}
		}

		public override void Draw(int pPass, RenderState3D pRenderState)
		{
			A3DPoints vPointsObj = null;

			if (m_oPointDict.TryGetValue(pRenderState.Renderer, out vPointsObj)
				&& !CheckOverrideRenderMode(pPass, pRenderState))
				{
					if (pRenderState.ViewVolumePlanes != null)
					{
						bool vIsPartClipped = IsPartClipped(pRenderState.ViewVolumePlanes, true);

						if (!vIsPartClipped)
							return;
					}

					// The pixel size test is skipped for a single point, so a lone point is not
					// dropped for looking too small.
					if (m_oVertices.Length > 1 && pRenderState.DoPixelSizeTest
						&& CheckProjectedSizeIsSmall(pRenderState.CameraWorldPos, pRenderState.CameraWorldDir, pRenderState.Projection.ClipNear, pRenderState.Projection.ClipFar, pRenderState.PixelWidthMin, pRenderState.PixelWidthMax))
						return;

					if (m_oPartInfo.Selected && pRenderState.RenderingSelected)
					{
						// Once the selection state is switched on, every later exit restores it
						// with Activate, as the branches below do.
						pRenderState.CrossSectionManager.ActivateSelection(pRenderState.Renderer);

						if (PreferenceKeg.Annotation3DShowBBox)
							DrawBoundingBox(true, pRenderState);
					}

					// A part that is hidden, or whose visibility override is off, draws nothing
					// past this point, although its selection bounding box may already have been
					// drawn.
					if (m_eModelVisible == ModelVisible.DoNotVisible || !m_oPartInfo.VisibleOverride)
					{
						if (m_oPartInfo.Selected && pRenderState.RenderingSelected)
							pRenderState.CrossSectionManager.Activate(pRenderState.Renderer);
						return;
					}

					if (!m_oPartInfo.Selected && m_oPartInfo.DrawBoundingBoxOnly)
						DrawBoundingBox(false, pRenderState);

					// Drawing the bounding mesh takes priority over the points; with neither flag
					// set, the points are drawn with the PartInfo position matrix.
					if (m_oPartInfo.DrawBoundingMeshOnly)
						DrawBoundingBoxMesh(pRenderState, pRenderState.FaceColor);
					else if (!m_oPartInfo.DrawBoundingBoxOnly)
						vPointsObj.Draw(m_oPartInfo.PositionMatrix);

					if (m_oPartInfo.Selected && pRenderState.RenderingSelected)
						pRenderState.CrossSectionManager.Activate(pRenderState.Renderer);
				}
		}

		public override U3DBlockNode BuildU3D(U3DFileBuilder pBuilder)
		{
			string vNodeName = m_sName;
			string vModelName = m_sName;
			// With a parent, the node takes the parent's name, while the model resource keeps this
			// part's name.
			if (m_oParent != null) vNodeName = m_oParent.Name;

			// A model name that is already in the palette is not written again, so each part name
			// gives at most one geometry block.
			if (pBuilder.File.ModelResourcePalette.ContainsKey(vModelName))
				return null;

			PlaneIntersectionType vCrossSectionTest = PlaneIntersectionType.Inside;
			List<BBPlane> vTestingPlanes = new List<BBPlane>(6);

			if (pBuilder.HasCrossSections)
			{
				// The inverted position matrix moves the cross-section planes into local space, so
				// raw vertex positions can be tested without transforming each one.
				BBMatrix44 vTransform = PositionMatrix;
				vTransform.Invert();

				foreach (BBPlane vPlane in pBuilder.CrossSections)
					vTestingPlanes.Add(BBPlane.Transform(vPlane, vTransform));

				vCrossSectionTest = CheckIntersectWithPlanes(vTestingPlanes);

				if (vCrossSectionTest == PlaneIntersectionType.Outside)
					return null;
			}

			List<BBVector3> vPoints = new List<BBVector3>(m_oVertices.Length);
			List<BBColor4> vColors = new List<BBColor4>(m_oVertices.Length);
			int vIndex = 0;

			// Only a part that crosses a plane is filtered point by point; a part fully inside
			// keeps all of its vertices.
			if (pBuilder.HasCrossSections && vCrossSectionTest == PlaneIntersectionType.Intersecting)
			{
				for (int i = 0; i < m_oVertices.Length; i++)
				{
					BBVector3 vCurrentPoint = m_oVertices[i].Position;
					BBColor4 vPointColor = new BBColor4(m_oVertices[i].DiffuseColor);
					bool vInside = true;

					foreach (BBPlane vPlane in vTestingPlanes)
					{
						double vPlaneDistance = BBPlane.DotCoordinate(vPlane, vCurrentPoint);

						// A negative distance puts the point on the cut side of that plane: a
						// distance of -0.5 drops the point, while 0 keeps it.
						if (vPlaneDistance < 0)
						{
							vInside = false;
							break;
						}
					}

					if (vInside)
					{
						vPoints.Add(vCurrentPoint);
						vColors.Add(vPointColor);
					}
				}
			}
			else
			{
				for (int i = 0; i < m_oVertices.Length; i++)
				{
					BBVector3 vCurrentPoint = m_oVertices[i].Position;
					vPoints.Add(vCurrentPoint);

					int vVertexDiffuseColor = m_oVertices[i].DiffuseColor;
					vColors.Add(new BBColor4(vVertexDiffuseColor));
				}
			}

			// When every point was cut away, nothing is added to the file.
			if (vPoints.Count == 0)
				return null;

			// Model Node for this point cloud
			U3DBlockModelNode vModelNode = new U3DBlockModelNode(vNodeName, vModelName);

			// Geometry definition (Points/Vertices)
			U3DBlockPointSet vGeometryData = U3DBlockPointSet.GetDefault(pBuilder.File);
			vGeometryData.SetName(m_sName);

			// Create shading description
			U3DExtTypes.U3DShadingDescription vShadeDesc = new U3DExtTypes.U3DShadingDescription();

			// The point set is given the Line shading flag.
			vShadeDesc.Attributes |= U3DExtTypes.U3DShadingDescription.ShadingFlags.Line;

			// Add the description to geometry definition
			vGeometryData.AddShadingDescription(vShadeDesc);

			// Create a shading modifier and give it the shader names
			if (m_oShaderList != null)
			{
				List<string> vShaderNames = new List<string>(m_oShaderList.Count);
				foreach (Shader3D vShaderCfg in m_oShaderList)
					vShaderNames.Add(vShaderCfg.BuildU3D(pBuilder));

				if (vShaderNames.Count > 0)
				{
					U3DBlockShadingModifier vShadingMod = new U3DBlockShadingModifier("shaderModifier_" + vNodeName, vShaderNames);
					vModelNode.ShadingModifier = vShadingMod;
				}
			}

			// Now create the mesh continuation with the data to initialize the mesh
			U3DBlockPointSetContinuation vContinuation = new U3DBlockPointSetContinuation(vGeometryData, m_sName, vPoints.ToArray(), vColors.ToArray());

			// Add the mesh continuation block for this mesh
			vGeometryData.SetContinuation(vContinuation);
			// The geometry is registered before the parent node is built, and it stays in the
			// palette even if BuildU3DParent fails.
			pBuilder.File.ModelResourcePalette.Add(vModelName, vGeometryData); // Add the geometry to the file

			// Meta data
			BuildMetaData(vModelNode);

			// Parent node
			if (!BuildU3DParent(pBuilder, vModelNode))
				return null;

			// Add the model to the file
			pBuilder.File.NodePalette.Add(vNodeName, vModelNode);

			return vModelNode;
		}

		internal override void InitRenderer(A3DRenderer pRenderer)
		{
			// Calling this again for a renderer that already has a points object does nothing.
			if (!m_oPointDict.ContainsKey(pRenderer))
				m_oPointDict.Add(pRenderer, pRenderer.Factory.CreatePoints(m_oVertices));
		}

		#region Variables

		/// <summary>
		/// These vertices are shared by the bounding box, the points objects and the U3D export.
		/// </summary>
		protected PositionColored[] m_oVertices;

		protected Dictionary<A3DRenderer, A3DPoints> m_oPointDict;

		#endregion
	}
}
